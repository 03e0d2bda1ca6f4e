/*
 * Handles the browser's return from the ZarinPal payment gateway after an exam-fee payment.
 * Page_Load reads Status, Authority and OrderID from the query string and loads the order through
 * the GetStdInfoByOrderID stored procedure into ViewState. It calls the gateway's
 * PaymentVerification only when Status is OK and Authority equals the stored Token. A verified
 * payment is confirmed through Students, written with SetExamPayment using the code from
 * GetEPaymentTypeCode, and then the exam registration is marked done. ViewState carries the order
 * values between these steps, and each exit path reports its outcome in lblMessage or the result
 * labels.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using System.Web.Configuration;

/// <summary>
/// Students_ZarinCallbackExam class.
/// </summary>
public class Students_ZarinCallbackExam : global::System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
    
    /// <summary>
    /// FailureText control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Literal FailureText;
    /// <summary>
    /// lblMessage control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label lblMessage;
    /// <summary>
    /// lblResult control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label lblResult;
    /// <summary>
    /// lblAuthority control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label lblAuthority;
    /// <summary>
    /// lblID control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Label lblID;
    /// <summary>
    /// HyperLink1 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.HyperLink HyperLink1;

    /// <summary>
    /// Connection used only by GetEPaymentTypeCode; it is reassigned on each call.
    /// </summary>
    private SqlConnection conn;
    private SqlCommand Cmd;
    /// <summary>
    /// Filled from GetEPaymentTypeCode just before the SetExamPayment insert, and 0 when no
    /// e-payment type was found.
    /// </summary>
    private int PeymentTypeCode;

    private string Description = "پرداخت اینترنتی هزینه آزمون";
    private Students std = new Students();
    /// <summary>
    /// Stays empty unless the gateway's property string holds a MerchantID entry;
    /// PaymentVerification receives whatever value is left here.
    /// </summary>
    private string MerchantID = "";
    private MyWebSite myweb = new MyWebSite();
    private Zarin ZarinPayment = new Zarin();

    /// <summary>
    /// Profile property.
    /// </summary>
    protected global::System.Web.Profile.DefaultProfile Profile {
        get {
            return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    /// <summary>
    /// ApplicationInstance property.
    /// </summary>
    protected global::ASP.global_asax ApplicationInstance {
        get {
            return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }

    protected void Page_Load(object sender, EventArgs e) {
        // These defaults are set on every load, so earlier values do not carry over into a new
        // callback.
        this.ViewState["RefID"] = "";
        this.ViewState["FactorID"] = "0";
        long refId = 0;
        // Status and Authority must be non-null and non-empty, while OrderID only has to be
        // present. An empty OrderID still reaches the stored procedure.
        if (Request.QueryString["Status"] != "" && Request.QueryString["Status"] != null && Request.QueryString["Authority"] != "" && Request.QueryString["Authority"] != null && Request.QueryString["OrderID"] != null) {
            this.ViewState["OrederID"] = Request.QueryString["OrderID"];
            string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
            SqlConnection connection = new SqlConnection(connectionString);
            try {
                SqlCommand command = new SqlCommand("GetStdInfoByOrderID", connection);
                command.CommandType = CommandType.StoredProcedure;
                command.Parameters.AddWithValue("@OrderID", this.ViewState["OrederID"]);
                connection.Open();
                SqlDataReader reader = command.ExecuteReader();
                // Only the first row is used. A missing row ends the request with the
                // incomplete-order message and no gateway call is made.
                if (reader.Read()) {
                    this.ViewState["NCode"] = reader["NCode"];
                    this.ViewState["SchoolID"] = reader["SchoolID"];
                    this.ViewState["RegCode"] = reader["RegisterCode"];
                    this.ViewState["Amount"] = reader["Amount"];
                    this.ViewState["GetID"] = reader["GetID"];
                    this.ViewState["Token"] = reader["Token"];
                    reader.Close();
                } else {
                    lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
                    lblMessage.Visible = true;
                    connection.Close();
                    return;
                }
                connection.Close();
            } catch (SqlException sqlEx) {
                lblMessage.Text = "خطاي پايگاه داده: " + sqlEx.Message;
                lblMessage.Visible = true;
                connection.Close();
                return;
            } catch (Exception ex) {
                lblMessage.Text = ex.Message;
                lblMessage.Visible = true;
                connection.Close();
                return;
            }
            // The label is made visible even though no text was set on this path.
            lblMessage.Visible = true;
            connection.Close();

            // A column that came back as SQL NULL is held as DBNull in ViewState, so these checks
            // stop orders that lack school, registration code, amount or gateway data before any
            // payment work. Token is not part of this check.
            if (this.ViewState["SchoolID"] == DBNull.Value || this.ViewState["RegCode"] == DBNull.Value || this.ViewState["Amount"] == DBNull.Value || this.ViewState["GetID"] == DBNull.Value) {
                lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
                lblMessage.Visible = true;
                return;
            }

            // The Status comparison is case-sensitive ("ok" fails). Authority must match the token
            // saved for this order, which ties the callback to the order it claims.
            if (Request.QueryString["Status"].ToString().Equals("OK") && Request.QueryString["Authority"] == this.ViewState["Token"].ToString()) {
                if (this.ViewState["GetID"] != null) {
                    string gatewayProps = myweb.GetGetwayProp(Convert.ToInt32(this.ViewState["GetID"]));
                    // The property string is split on '%', and any piece containing "MerchantID"
                    // supplies the text after its last '='. For example, "Name=A%MerchantID=x1"
                    // gives "x1". If several pieces match, the last one wins.
                    string[] props = gatewayProps.Split(new char[] { '%' });
                    foreach (string prop in props) {
                        if (prop.IndexOf("MerchantID") >= 0) {
                            MerchantID = prop.Substring(prop.LastIndexOf('=') + 1);
                        }
                    }
                }
                string orderId = this.ViewState["OrederID"].ToString();
                // Guid.Parse throws on a malformed SchoolID, and this call sits outside any try
                // block.
                Guid.Parse(this.ViewState["SchoolID"].ToString());
                int totalAmount = Convert.ToInt32(this.ViewState["Amount"].ToString());
                ServicePointManager.Expect100Continue = false;

                zarinpal.PaymentGatewayImplementationService gateway = new zarinpal.PaymentGatewayImplementationService();
                // This is integer division, so the stored amount is truncated. For example, 125005
                // becomes 12500. The result is the amount passed to verification.
                int amount = totalAmount / 10;
                // refId is set by the gateway through the out parameter. Only status 100 is
                // treated as a verified payment.
                int status = gateway.PaymentVerification(MerchantID, Request.QueryString["Authority"].ToString(), amount, out refId);
                if (status == 100) {
                    this.ViewState["RefID"] = refId;
                    // The SetExamPayment insert runs only after Confirm_EPayments returns true.
                    // Otherwise control falls through to the message saying the payment succeeded
                    // but portal registration failed.
                    if (std.Confirm_EPayments(Convert.ToInt32(orderId), refId.ToString())) {
                        string paymentConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
                        connection = new SqlConnection(paymentConnectionString);
                        try {
                            // The ViewState SchoolID must be loaded before this call, because
                            // GetEPaymentTypeCode filters on it.
                            PeymentTypeCode = GetEPaymentTypeCode();
                            Guid schoolId = new Guid(this.ViewState["SchoolID"].ToString());
                            Cmd = new SqlCommand("SetExamPayment", connection);
                            Cmd.CommandType = CommandType.StoredProcedure;
                            Cmd.Parameters.AddWithValue("@StdCode", this.ViewState["RegCode"]);
                            Cmd.Parameters.AddWithValue("@SchoolID", this.ViewState["SchoolID"]);
                            Cmd.Parameters.AddWithValue("@Cost", this.ViewState["Amount"]);
                            Cmd.Parameters.AddWithValue("@PaymentTypeCode", PeymentTypeCode);
                            // The gateway reference id is stored both as the document number and
                            // as the bank reference.
                            Cmd.Parameters.AddWithValue("@DocNumber", refId.ToString());
                            Cmd.Parameters.AddWithValue("@ReferenceBank", refId.ToString());
                            Cmd.Parameters.AddWithValue("@ConfirmPayment", true);
                            Cmd.Parameters.AddWithValue("@Description", Description);
                            Cmd.Parameters.AddWithValue("@PaymentDate", DateTime.Now.Date);
                            // The account is looked up from the school and the gateway id of this
                            // order.
                            Cmd.Parameters.AddWithValue("@Account_Ref", std.GetAccountIDForGetway(schoolId, Convert.ToInt32(this.ViewState["GetID"])));
                            connection.Open();
                            Cmd.ExecuteNonQuery();
                            connection.Close();
                            lblAuthority.Text = "كد مرجع تراكنش: " + refId.ToString();
                            lblResult.Text = "پرداخت شما با موفقيت انجام شد.";
                            // This runs only if the insert did not throw. An exception in the
                            // insert skips the success labels and this registration step, and
                            // shows the error text instead.
                            std.OK_ExamRegistration(Convert.ToInt32(this.ViewState["RegCode"]), Guid.Parse(this.ViewState["SchoolID"].ToString()));
                        } catch (SqlException sqlEx) {
                            lblMessage.Text = "خطاي پايگاه داده" + sqlEx.Message;
                        } catch (Exception ex) {
                            lblMessage.Text = ex.Message;
                        }
                        lblMessage.Visible = true;
                        connection.Close();
                        return;
                    }
                    lblMessage.Text = "پرداخت شما با موفقيت انجام شد.<br />کد تراکنش: " + refId.ToString() + "<br /> مشکلی در ثبت و تایید پرداخت شما در پورتال بوجود آمده است";
                    lblMessage.Visible = true;
                    return;
                }
                // Any status other than 100 is mapped to readable text by Zarin.ZarinError.
                this.ViewState["RefID"] = "تراکنش ناموفق!";
                lblMessage.Text = "خطایی در پرداخت رخ داده است: " + ZarinPayment.ZarinError(status);
                lblMessage.Visible = true;
                return;
            }
            this.ViewState["RefID"] = "تراکنش ناموفق!";
            // The Status value is HTML-encoded because it comes straight from the query string
            // into the label.
            lblMessage.Text = "خطایی در پرداخت رخ داده است:  Status: " + Server.HtmlEncode(Request.QueryString["Status"].ToString());
            lblMessage.Visible = true;
            return;
        }
        // This branch is reached when any of the required query string values is missing.
        this.ViewState["RefID"] = "تراکنش ناموفق!";
        lblMessage.Text = "پارامترهای پرداخت صحیح نمی باشد";
        lblMessage.Visible = true;
    }

    /// <summary>
    /// Returns the PeymentTypeCode of the first PaymentTypes row marked EPayment for the school in
    /// ViewState. It returns 0 when no row matches or when any exception occurs, because the catch
    /// block discards errors.
    /// </summary>
    public int GetEPaymentTypeCode() {
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int paymentTypeCode = 0;
        conn = new SqlConnection(connectionString);
        SqlCommand command = new SqlCommand("Select PeymentTypeCode From PaymentTypes Where (EPayment = 1) And (SchoolID=@SchoolID) ", conn);
        command.CommandType = CommandType.Text;
        command.Parameters.AddWithValue("@SchoolID", this.ViewState["SchoolID"]);
        try {
            conn.Open();
            SqlDataReader reader = command.ExecuteReader();
            if (reader.Read()) {
                // GetInt32 requires the column to be an int. A different type throws, and the
                // empty catch turns that into a result of 0.
                paymentTypeCode = reader.GetInt32(0);
            }
            reader.Close();
        } catch {
        } finally {
            // The finally block closes the connection whether the query succeeded or failed.
            conn.Close();
        }
        return paymentTypeCode;
    }
}
