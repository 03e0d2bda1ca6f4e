/*
 * Handles the browser's return from a payment gateway and records a verified payment. Page_Load
 * reads the callback's token, merchant, result code, invoice and reference values, then loads the
 * matching order through GetStdInfoByOrderID into ViewState. For gateway type "8" it verifies the
 * payment with Tejarat_Verify.VerifyClient and accepts it only when the amount, invoice number and
 * token all match the stored order. After std.Confirm_EPayments succeeds, FillReqFlds fills page
 * fields that the insert_Payments call reads, and then a series of std calls updates the
 * registration and notifies an admin. ViewState NCode and SchoolID must be set before FillReqFlds
 * or GetEPaymentTypeCode run.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Caching;
using System.Web.Configuration;
using System.Web.Profile;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

public class Students_TejaratCallBack : System.Web.UI.Page {

    protected Literal FailureText;
    protected Label lblMessage;
    protected Label lblResult;
    protected Label lblAuthority;
    protected Label lblID;
    protected HyperLink HyperLink1;

    /// <summary>
    /// Shared by Page_Load and GetEPaymentTypeCode, which both assign a new connection to this
    /// field. FillReqFlds uses its own local connection and command instead.
    /// </summary>
    private SqlConnection conn;
    private SqlCommand Cmd;
    /// <summary>
    /// SchlCode through TermCode are set only by FillReqFlds, and only when its query finds a row.
    /// The insert_Payments parameters in Page_Load read them, so FillReqFlds must run first.
    /// </summary>
    private string SchlCode;
    private int PeymentTypeCode;
    private DateTime PaymentDate;
    private int GroupID;
    private string stdCode;
    private int TermCode;

    private Students std = new Students();
    private MyWebSite myweb = new MyWebSite();

    private string Description = "پرداخت اینترنتی شهریه";

    protected void Page_Load(object sender, EventArgs e)
    {
        string token;
        string merchantId;
        string resultCode;
        string invoiceNumber;
        string referenceNumber;
        // Request[...] searches the query string, form, cookies and server variables, so the
        // gateway may send these values by GET or POST.
        token = Request["token"];
        merchantId = Request["merchantId"];
        resultCode = Request["resultCode"];
        invoiceNumber = Request["InvoiceNumber"];
        referenceNumber = Request["referenceId"];
        // Defaults to 0 until the order lookup replaces it with the stored RegisterCode.
        ViewState["RegCode"] = 0;
        // The order id defaults to the gateway's invoice number. A non-empty OrderID query string
        // value takes precedence.
        ViewState["PayOrderId"] = invoiceNumber;
        if (Request.QueryString["OrderID"] != null && Request.QueryString["OrderID"] != "")
        {
            ViewState["PayOrderId"] = Request.QueryString["OrderID"];
        }
        string strConn = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        conn = new SqlConnection(strConn);
        SqlDataReader dr;

        try
        {
            Cmd = new SqlCommand("GetStdInfoByOrderID", conn);
            Cmd.CommandType = CommandType.StoredProcedure;

            // The order is looked up by PayOrderId, so an OrderID override changes which order is
            // verified and confirmed.
            Cmd.Parameters.AddWithValue("@OrderID", ViewState["PayOrderId"]);
            conn.Open();
            dr = Cmd.ExecuteReader();
            // Only the first returned row is used. Its columns are copied into ViewState, so later
            // steps and helper methods can read them without another query.
            if (dr.Read())
            {
                ViewState["NCode"] = dr["NCode"];
                ViewState["SchoolID"] = dr["SchoolID"];
                ViewState["RegCode"] = dr["RegisterCode"];
                ViewState["Amount"] = dr["Amount"];
                ViewState["GetID"] = dr["GetID"];
                ViewState["Token"] = dr["Token"];
                dr.Close();
            }
            else
            {
                // With no matching order, the page shows the message and stops before any gateway
                // call.
                lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
                lblMessage.Visible = true;
                conn.Close();
                return;
            }

            conn.Close();
        }
        catch (SqlException ex)
        {
            lblMessage.Text = "خطاي پايگاه داده: " + ex.Message;
        }
        catch (Exception ex)
        {
            lblMessage.Text = ex.Message;
        }
        // The label is made visible on every path, including success, where its text may still be
        // empty.
        lblMessage.Visible = true;
        conn.Close();

        // A DBNull in any required order column stops processing, because the later conversions
        // and the insert need real values.
        if (ViewState["NCode"] == System.DBNull.Value || ViewState["SchoolID"] == System.DBNull.Value || ViewState["RegCode"] == System.DBNull.Value || ViewState["Amount"] == System.DBNull.Value || ViewState["GetID"] == System.DBNull.Value)
        {
            lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
            lblMessage.Visible = true;
            return ;
        }


        try
        {
            if (ViewState["GetID"] != null)
            {
                // The gateway type returned for GetID decides the branch below. Errors here are
                // shown together with GetID and the order id.
                ViewState["GetwayType"] = myweb.GetSchoolGetwayType(Convert.ToInt32(ViewState["GetID"]));
            }
        }
        catch (Exception ex)
        {
            lblMessage.Text = "خطایی رخ داده است: " + ex.Message + "--" + ViewState["GetID"].ToString() + "--" + ViewState["PayOrderId"].ToString();
            lblMessage.Visible = true;
            return;
        }
        // Only gateway type "8" is processed. For any other value the page does nothing more.
        if (ViewState["GetwayType"].ToString() == "8")
        {
            #region Tejarat
            string AcceptorCode="";

            string GetwayProps = myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"]));
            // Props is a '%'-separated list of name=value pairs. For example,
            // "MerchantID=M1%SHA1=K9" sets merchantId to "M1" (text after the last '=') and
            // AcceptorCode to "K9". A matching pair overrides the merchantId taken from the
            // request.
            string[] Props = GetwayProps.Split('%');
            foreach (string prop in Props)
            {
                if (prop.IndexOf("MerchantID") >= 0)
                {
                    merchantId = prop.Substring(prop.LastIndexOf('=') + 1);
                }
                if (prop.IndexOf("SHA1") >= 0)
                {
                    AcceptorCode = prop.Substring(prop.LastIndexOf('=') + 1);
                }
            }

            Tejarat_Verify.VerifyClient clientTejarat = new Tejarat_Verify.VerifyClient();
            try
            {
                // Verification is requested only when the gateway reports result code "100". Any
                // other code is passed to RetTejaratErrorMessage for display.
                if (!String.IsNullOrEmpty(resultCode) && resultCode == "100")
                {
                    long res = clientTejarat.KicccPaymentsVerification(token, merchantId, referenceNumber, AcceptorCode);
                    // All four checks must pass. For example, if the stored Amount is 1500000, the
                    // verification must return exactly 1500000, InvoiceNumber must equal
                    // PayOrderId, and token must equal the stored Token. A positive but different
                    // amount goes to the error branch.
                    if (res > 0 && res == Convert.ToInt64(ViewState["Amount"].ToString()) && invoiceNumber == ViewState["PayOrderId"].ToString() && token == ViewState["Token"].ToString())
                    {
                        // If Confirm_EPayments returns false, no payment row is inserted and no
                        // message is set.
                        if (std.Confirm_EPayments(Convert.ToInt32(ViewState["PayOrderId"]), referenceNumber.ToString()))
                        {
                            //Update or Insert PaymentStatuse in Database
                            strConn = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
                            conn = new SqlConnection(strConn);

                            try
                            {
                                Guid SchoolIDGuid = new Guid(ViewState["SchoolID"].ToString());
                                // Each inserted payment gets a freshly generated WebID.
                                Guid WebIDGuid = System.Guid.NewGuid();
                                // Called before the parameters are built, because it sets
                                // ViewState PaymentCode and the SchlCode, PeymentTypeCode,
                                // PaymentDate, GroupID, stdCode and TermCode fields read below.
                                FillReqFlds(ViewState["NCode"].ToString(), Convert.ToInt32(ViewState["RegCode"].ToString()));
                                Cmd = new SqlCommand("insert_Payments", conn);
                                Cmd.CommandType = CommandType.StoredProcedure;

                                Cmd.Parameters.AddWithValue("@PaymentCode", ViewState["PaymentCode"]);
                                Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                                Cmd.Parameters.AddWithValue("@SchlCode", SchlCode);
                                Cmd.Parameters.AddWithValue("@PeymentTypeCode", PeymentTypeCode);

                                Cmd.Parameters.AddWithValue("@PaymentAmount", Convert.ToInt32(ViewState["Amount"].ToString()) );
                                
                                Cmd.Parameters.AddWithValue("@DocNumber", referenceNumber.ToString());
                                Cmd.Parameters.AddWithValue("@PaymentDate", PaymentDate);
                                Cmd.Parameters.AddWithValue("@Description", Description);
                                Cmd.Parameters.AddWithValue("@Sent", 3);
                                Cmd.Parameters.AddWithValue("@IsLone", 0);
                                Cmd.Parameters.AddWithValue("@GroupID", GroupID);
                                Cmd.Parameters.AddWithValue("@stdCode", stdCode);
                                Cmd.Parameters.AddWithValue("@TermCode", TermCode);
                                Cmd.Parameters.AddWithValue("@RegisterCode", Convert.ToInt32(ViewState["RegCode"].ToString()));
                                Cmd.Parameters.AddWithValue("@ReferenceBank", referenceNumber.ToString());
                                //for ePayment
                                Cmd.Parameters.AddWithValue("@ConfirmPayment", 1);
                                Cmd.Parameters.AddWithValue("@FromWeb", 1);
                                // The account reference comes from the school's account for this
                                // gateway id.
                                Cmd.Parameters.AddWithValue("@Account_Ref", std.GetAccountIDForGetway(SchoolIDGuid, Convert.ToInt32(ViewState["GetID"])));
                                Cmd.Parameters.AddWithValue("@WebID", WebIDGuid);

                                conn.Open();

                                Cmd.ExecuteNonQuery();

                                // The success labels and the std.OK_* updates run only after
                                // ExecuteNonQuery returns without throwing. An exception skips all
                                // of them and shows only lblMessage.
                                lblAuthority.Text = "كد مرجع تراكنش: " + referenceNumber.ToString();

                                lblResult.Text = "پرداخت شما با موفقيت انجام شد.";
                                // These calls take the school id parsed from ViewState and do not
                                // use this method's connection.
                                std.OK_StudentsWithNCode(ViewState["NCode"].ToString(), Guid.Parse(ViewState["SchoolID"].ToString()));
                                std.OK_Registration(Convert.ToInt32(ViewState["RegCode"]), Guid.Parse(ViewState["SchoolID"].ToString()));
                                std.OK_DiscountWithRegCode(Convert.ToInt32(ViewState["RegCode"]), Guid.Parse(ViewState["SchoolID"].ToString()));
                                std.OK_DocumentsWithRegCode(Convert.ToInt32(ViewState["RegCode"]), Guid.Parse(ViewState["SchoolID"].ToString()));
                                std.SendRegNotifyToAdmin(ViewState["SchoolID"].ToString(), ViewState["RegCode"].ToString(), referenceNumber, ViewState["Amount"].ToString());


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
                        // Here res holds the verification result even if it was positive, so the
                        // error text is looked up from that number.
                        lblMessage.Text = TejaratPayment.RetTejaratErrorMessage(res.ToString());

                        lblMessage.Visible = true;
                    }
                }
                else
                {
                    lblMessage.Text = TejaratPayment.RetTejaratErrorMessage(resultCode.ToString());
                    lblMessage.Visible = true;
                }
            }
            finally
            {
                ((IDisposable)clientTejarat).Dispose();
            }
            #endregion

        }
    }
    /// <summary>
    /// Returns std.GetLastTableID("WPayments") unchanged. FillReqFlds uses it as the new
    /// PaymentCode.
    /// </summary>
    public int GetMinPaymentCode()
    {
        int ret = 0;
        ret = std.GetLastTableID("WPayments");
        return ret;
    }

    /// <summary>
    /// Sets the payment code, e-payment type and today's date, then reads one row of registration
    /// fields. The query filters by ViewState NCode and SchoolID together with the RegisterCode
    /// argument.
    /// </summary>
    public void FillReqFlds(string NCode, int RegisterCode)
    {

        ViewState["PaymentCode"] = GetMinPaymentCode();
        PeymentTypeCode = GetEPaymentTypeCode();
        // .Date keeps only the day, with the time set to midnight.
        PaymentDate = System.DateTime.Now.Date;
        string strConn = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(strConn);
        try
        {
            SqlCommand Cmd = new SqlCommand("Select SchlCode,GroupID,stdCode,TermCode From RegisterReportView  where (NCode=@NCode) and (RegisterCode=@RegisterCode) and (SchoolID=@SchoolID) ", conn);
            Cmd.CommandType = CommandType.Text;
            Cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            Cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

            conn.Open();
            SqlDataReader dr = Cmd.ExecuteReader();
            // When no row matches, SchlCode and stdCode stay null and GroupID and TermCode stay 0,
            // and those values are what gets inserted.
            if (dr.Read())
            {
                SchlCode = dr.GetString(0);
                GroupID = dr.GetInt32(1);
                stdCode = dr.GetString(2);
                TermCode = dr.GetInt32(3);
            }
            dr.Close();
        }
        
        catch (SqlException ex)
        {
            // Errors only set lblMessage. Page_Load still goes on to build and run the insert.
            lblMessage.Text = "خطای پایگاه داده" + ex.Message;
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
    /// Returns the PeymentTypeCode of the first payment type marked EPayment = 1 for the ViewState
    /// school. It returns 0 when no such type exists or the query fails.
    /// </summary>
    public int GetEPaymentTypeCode()
    {
        string strConn = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int E_PeymentTypeCode = 0;
        // Replaces the shared conn field, which Page_Load creates again before its insert.
        conn = new SqlConnection(strConn);

        SqlCommand com = new SqlCommand("Select PeymentTypeCode From PaymentTypes Where (EPayment = 1) And (SchoolID=@SchoolID) ", conn);
        com.CommandType = CommandType.Text;
        com.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            conn.Open();
            SqlDataReader dr = com.ExecuteReader();
            if (dr.Read())
            {
                E_PeymentTypeCode = dr.GetInt32(0);
            }
            dr.Close();
        }

        catch
        {
            // Every exception is discarded, so a failed query returns 0 like a missing row.
            ;
        }
        finally
        {
            conn.Close();
        }
        return E_PeymentTypeCode;
    }
}
