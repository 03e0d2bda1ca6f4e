/*
 * Handles the return request from an online payment gateway for a due-date payment: it reads the
 * token, merchant, result code, invoice and reference values from the request and loads the order
 * through the GetStdInfoByOrderID procedure into ViewState. For gateway type "8" it reads the
 * gateway's stored properties and calls Tejarat_Verify.VerifyClient. A payment is recorded only if
 * the verified amount, invoice and token match the stored order and std.Confirm_EPayments
 * succeeds. Recording marks the due date paid, fills registration fields through FillReqFlds, then
 * inserts a row with insert_Payments. The helpers share ViewState and private fields, so SchoolID
 * and NCode must already be in ViewState when they run.
 */
using System;
using System.Data;

using System.Web;
using System.Data.SqlClient;
using System.Web.Configuration;
using System.Web.UI.WebControls;


public class Students_TejaratCallBackDue : System.Web.UI.Page
{
    protected Literal FailureText;
    protected Label lblMessage;
    protected Label lblResult;
    protected Label lblAuthority;
    protected Label lblID;
    protected HyperLink HyperLink1;

    /// <summary>
    /// Shared connection field; Page_Load, GetEPaymentTypeCode and UpdatePaymentDue each assign a
    /// new connection to it, while FillReqFlds uses a local one.
    /// </summary>
    private SqlConnection conn;
    private SqlCommand Cmd;
    /// <summary>
    /// SchlCode, GroupID, stdCode, TermCode, PeymentTypeCode and PaymentDate are set by FillReqFlds
    /// and only later read as insert_Payments parameters, so FillReqFlds must run before that
    /// command is built.
    /// </summary>
    private string SchlCode;
    private int PeymentTypeCode;
    private DateTime PaymentDate;
    private int GroupID;
    private string stdCode;
    private int TermCode;

    protected void Page_Load(object sender, EventArgs e)
    {
        string token = Request["token"];
        string merchantId = Request["merchantId"];
        string resultCode = Request["resultCode"];
        string invoiceNumber = Request["InvoiceNumber"];
        string referenceId = Request["referenceId"];

        // RegCode defaults to 0 until the order row supplies DueRegCode.
        ViewState["RegCode"] = 0;
        // The order id defaults to the gateway's InvoiceNumber; a non-empty OrderID query string
        // value replaces it, and the invoice must still equal it later for the payment to be
        // accepted.
        ViewState["PayOrderId"] = invoiceNumber;
        if (Request.QueryString["OrderID"] != null & Request.QueryString["OrderID"] != "")
        {
            ViewState["PayOrderId"] = Request.QueryString["OrderID"];
        }
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        conn = new SqlConnection(connectionString);
        try
        {
            Cmd = new SqlCommand("GetStdInfoByOrderID", conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@OrderID", ViewState["PayOrderId"]);
            conn.Open();
            SqlDataReader rd = Cmd.ExecuteReader();
            // Only the first row returned for the order is used.
            if (rd.Read())
            {
                ViewState["NCode"] = rd["NCode"];
                ViewState["SchoolID"] = rd["SchoolID"];
                ViewState["DueID"] = rd["RegisterCode"];
                ViewState["Amount"] = rd["Amount"];
                ViewState["GetID"] = rd["GetID"];
                ViewState["RegCode"] = rd["DueRegCode"];
                ViewState["Token"] = rd["Token"];
                rd.Close();
            } else
            {
                lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
                lblMessage.Visible = true;
                rd.Close();
                conn.Close();
                return;
            }
            conn.Close();
        } catch (SqlException sqlEx)
        {
            lblMessage.Text = "خطاي پايگاه داده: " + sqlEx.Message;
        } catch (Exception ex)
        {
            lblMessage.Text = ex.Message;
        }
        lblMessage.Visible = true;
        conn.Close();

        // A SQL NULL column arrives as DBNull rather than null, so this only catches keys that
        // were never set. Token is not part of this check.
        if ((ViewState["NCode"] == null) || (ViewState["SchoolID"] == null) || (ViewState["DueID"] == null) || (ViewState["Amount"] == null) || (ViewState["GetID"] == null) || (ViewState["RegCode"] == null))
        {
            lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
            lblMessage.Visible = true;
            return;
        }
        if (ViewState["GetID"] != null)
        {
            ViewState["GetwayType"] = myweb.GetSchoolGetwayType(Convert.ToInt32(ViewState["GetID"]));
        }

        // Only gateway type "8" is verified here; any other type ends the request with no payment
        // recorded.
        if (ViewState["GetwayType"].ToString() == "8")
        {
            string PIN = "";
            string MerchantID = "";
            string GetwayProps = myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"]));
            // The properties are '%'-separated entries, and each value is taken after the last
            // '='. For example, "MerchantID=ABC" yields "ABC". When several entries match, the
            // last one wins.
            string[] Props = GetwayProps.Split('%');
            foreach (string prop in Props)
            {
                if ((prop.IndexOf("MerchantID") >= 0))
                {
                    MerchantID = prop.Substring(prop.LastIndexOf('=') + 1);
                }
                if ((prop.IndexOf("SHA1") >= 0))
                {
                    PIN = prop.Substring(prop.LastIndexOf('=') + 1);
                }

            }
            // A merchant id from the stored properties replaces the one sent in the request;
            // otherwise the request value is used.
            if (!string.IsNullOrEmpty(MerchantID))
            {
                merchantId = MerchantID;
            }
            Tejarat_Verify.VerifyClient PaymentVerify = new Tejarat_Verify.VerifyClient();
            try
            {
                // Verification is attempted only when resultCode is exactly "100"; any other code
                // is turned into a message by TejaratPayment.RetTejaratErrorMessage.
                if (!(string.IsNullOrEmpty(resultCode)) && resultCode == "100")
                {
                    long result = PaymentVerify.KicccPaymentsVerification(token, merchantId, referenceId, PIN);

                    // Four conditions must all hold: the returned value is positive, equals the
                    // stored Amount, the invoice equals PayOrderId, and the token equals the
                    // stored Token. For example, with a stored Amount of 50000, a result of 50000
                    // passes, while 49000 fails and is shown through the error-message lookup.
                    if (result > 0 && result == Convert.ToInt64(ViewState["Amount"].ToString()) && invoiceNumber == ViewState["PayOrderId"].ToString() && token == ViewState["Token"].ToString())
                    {

                        // If confirmation returns false, no message is set and nothing is
                        // inserted.
                        if (std.Confirm_EPayments(Convert.ToInt32(ViewState["PayOrderId"]), referenceId.ToString()))
                        {
                            string paymentConnectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
                            conn = new SqlConnection(paymentConnectionString);
                            try
                            {

                                // SchoolID must be GUID text; otherwise the FormatException is
                                // caught below and its message is shown.
                                Guid mySchoolID = new Guid(ViewState["SchoolID"].ToString());
                                Guid PayMentID = Guid.NewGuid();

                                // The due date is marked paid before the registration fields are
                                // read and the payment row is inserted.
                                UpdatePaymentDue(Convert.ToInt32(ViewState["DueID"].ToString()));
                                FillReqFlds(ViewState["NCode"].ToString(), Convert.ToInt32(ViewState["RegCode"].ToString()));

                                Cmd = new SqlCommand("insert_Payments", conn);
                                Cmd.CommandType = CommandType.StoredProcedure;
                                Cmd.Parameters.AddWithValue("@PaymentCode", ViewState["PaymentCode"]);
                                Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                                Cmd.Parameters.AddWithValue("@SchlCode", SchlCode);
                                Cmd.Parameters.AddWithValue("@PeymentTypeCode", PeymentTypeCode);
                                // Amount was compared as Int64 above but is converted to Int32 for
                                // the insert.
                                Cmd.Parameters.AddWithValue("@PaymentAmount", Convert.ToInt32(ViewState["Amount"].ToString()));
                                Cmd.Parameters.AddWithValue("@DocNumber", referenceId.ToString());
                                Cmd.Parameters.AddWithValue("@PaymentDate", PaymentDate);
                                Cmd.Parameters.AddWithValue("@Description", Description );
                                Cmd.Parameters.AddWithValue("@Sent", 3);
                                Cmd.Parameters.AddWithValue("@IsLone", 1);
                                Cmd.Parameters.AddWithValue("@GroupID", GroupID);
                                Cmd.Parameters.AddWithValue("@stdCode", stdCode);
                                Cmd.Parameters.AddWithValue("@TermCode", TermCode);
                                Cmd.Parameters.AddWithValue("@RegisterCode", Convert.ToInt32(ViewState["RegCode"].ToString()));
                                Cmd.Parameters.AddWithValue("@ReferenceBank", referenceId.ToString());
                                Cmd.Parameters.AddWithValue("@ConfirmPayment",1);
                                Cmd.Parameters.AddWithValue("@FromWeb",1);


                                Cmd.Parameters.AddWithValue("@Account_Ref", std.GetAccountIDForGetway(mySchoolID, Convert.ToInt32(ViewState["GetID"])));
                                Cmd.Parameters.AddWithValue("@WebID", PayMentID );


                                conn.Open();

                                Cmd.ExecuteNonQuery();
                                // The success texts are set only after the insert has executed.
                                lblAuthority.Text = "كد مرجع تراكنش: " + referenceId.ToString();
                                lblResult.Text = "پرداخت شما با موفقيت انجام شد.";

                                conn.Close();

                            }
                            catch (SqlException)
                            {
                                lblMessage.Text = "خطاي پايگاه داده";
                            }
                            catch (Exception ex)
                            {
                                lblMessage.Text = ex.Message;
                            }
                            lblMessage.Visible = true;
                            conn.Close();

                        }
                    }
                    else
                    {
                        lblMessage.Text = TejaratPayment.RetTejaratErrorMessage(result.ToString());
                        lblMessage.Visible = true;
                    }
                } else
                {
                    lblMessage.Text = TejaratPayment.RetTejaratErrorMessage(resultCode.ToString());
                    lblMessage.Visible = true;
                }
            } finally
            {
                // The verify client is disposed even when verification throws.
                if (PaymentVerify != null)
                    ((IDisposable)PaymentVerify).Dispose();
            }
        }
    }

    /// <summary>
    /// Used as the description of every payment row this page inserts.
    /// </summary>
    string Description = "پرداخت اینترنتی شهریه";

    Students std = new Students ();
    MyWebSite myweb = new MyWebSite();

    /// <summary>
    /// Returns whatever std.GetLastTableID reports for "WPayments"; FillReqFlds stores it as the
    /// PaymentCode.
    /// </summary>
    public int GetMinPaymentCode()
    {

        int Result = 0;

        Result = std.GetLastTableID("WPayments");

        return Result;

    }
    /// <summary>
    /// Sets PaymentCode, the e-payment type code and today's date, then reads school code, group,
    /// student code and term from RegisterReportView for the student, registration and school. The
    /// NCode filter comes from ViewState. If no row matches, the fields keep their earlier values.
    /// </summary>
    public void FillReqFlds(string NCode, int RegisterCode)
    {
        ViewState["PaymentCode"] = GetMinPaymentCode();
        PeymentTypeCode = GetEPaymentTypeCode();
        PaymentDate = DateTime.Now.Date;
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection conn = new SqlConnection(connectionString);
        try
        {
            SqlCommand Cmd = new SqlCommand("Select SchlCode,GroupID,stdCode,TermCode From RegisterReportView  where (NCode=@NCode) and (RegisterCode=@RegisterCode) and (SchoolID=@SchoolID) ", conn);
            Cmd.CommandType = CommandType.Text;
            Cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            Cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

            conn.Open();

            SqlDataReader rd = Cmd.ExecuteReader();

            if (rd.Read())
            {
                // These typed getters need non-null columns of these types; otherwise the
                // exception is caught and its message is shown.
                SchlCode = rd.GetString(0);
                GroupID = rd.GetInt32(1);
                stdCode = rd.GetString(2);
                TermCode = rd.GetInt32(3);
            }
            rd.Close();
        }
        catch (SqlException sqlEx)
        {
            lblMessage.Text = "خطای پایگاه داده" + sqlEx.Message;
        }
        catch (Exception ex)
        {
            lblMessage.Text = ex.Message;
        }
        finally
        {
            conn.Close();
        }
    }


    /// <summary>
    /// Returns the first PeymentTypeCode flagged EPayment = 1 for the school, or 0 when there is no
    /// such row or any error occurs, since the catch is empty.
    /// </summary>
    public int GetEPaymentTypeCode()
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int retVal = 0;
        conn = new SqlConnection(connectionString);
        SqlCommand comA = new SqlCommand("Select PeymentTypeCode From PaymentTypes Where (EPayment = 1) And (SchoolID=@SchoolID) ", conn);
        comA.CommandType = CommandType.Text;
        comA.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            conn.Open();
            SqlDataReader rdA = comA.ExecuteReader();
            if (rdA.Read())
            {
                retVal = rdA.GetInt32(0);
            }
            rdA.Close();
        }
        catch
        {
        }
        finally
        {
            conn.Close();
        }
        return retVal;
    }




    /// <summary>
    /// Sets payoffDate to today's date on the due row that matches both the id and the school; a
    /// non-matching id changes no rows, and errors are ignored.
    /// </summary>
    public void UpdatePaymentDue(int DueID)
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        conn = new SqlConnection(connectionString);
        SqlCommand comA = new SqlCommand("Update paymentDueDates Set payoffDate=@payoffDate  Where (paymentDueDatesID=@paymentDueDatesID) And (SchoolID=@SchoolID) ", conn);
        comA.CommandType = CommandType.Text;
        comA.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        comA.Parameters.AddWithValue("@paymentDueDatesID", DueID);
        comA.Parameters.AddWithValue("@payoffDate", System.DateTime.Now.Date);
        try
        {
            conn.Open();
            comA.ExecuteReader();
        }
        catch
        {
        }
        finally
        {
            conn.Close();
        }
    }
}
