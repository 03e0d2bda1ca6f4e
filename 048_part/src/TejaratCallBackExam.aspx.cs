/*
 * Handles the return from an online exam-fee payment. Page_Load reads the gateway's callback
 * values from the request, looks up the pending order with the GetStdInfoByOrderID procedure and
 * keeps the order's fields in ViewState. When the school's gateway type is "8", it reads the
 * merchant ID and SHA1 values from the gateway properties and asks the Tejarat_Verify service to
 * verify the transaction. On a matching amount, invoice and token, it confirms the e-payment,
 * records it with SetExamPayment and marks the exam registration as paid. GetEPaymentTypeCode
 * reads SchoolID from ViewState, so it only works after the order lookup has stored it.
 */
using System;
using System.Data ;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

public partial class Guest_TejaratCallBackExam : System.Web.UI.Page
{
    private string Description = "پرداخت اینترنتی هزینه آزمون" ;
    private Students std = new Students();
    private MyWebSite myweb = new MyWebSite();

    /// <summary>
    /// Assigned by GetEPaymentTypeCode, and each call replaces it with a new connection.
    /// </summary>
    private SqlConnection conn;
    private SqlCommand Cmd;
    /// <summary>
    /// These four fields are filled only by FillReqFlds from RegisterReportView, and they keep
    /// their defaults if no row matches.
    /// </summary>
    private string SchlCode;
    private int PeymentTypeCode;
    private DateTime PaymentDate;
    private int GroupID;
    private string stdCode;
    private int TermCode;
 
    protected void Page_Load(object sender, EventArgs e)
    {
        string Token = Request["token"];
        string MerchantID = Request["merchantId"];
        string ResultCode = Request["resultCode"];
        // The gateway's InvoiceNumber serves as the order id, and it must later equal PayOrderId
        // for the payment to be accepted.
        string Authority = Request["InvoiceNumber"];
        string ReferenceId = Request["referenceId"];

        // Seeds RegCode with 0 so the key holds a value before the order lookup overwrites it.
        ViewState["RegCode"] = 0;

        ViewState["PayOrderId"] = Authority;
        // A non-empty OrderID in the query string takes precedence over InvoiceNumber as the order
        // to look up.
        if (Request.QueryString["OrderID"] != null && Request.QueryString["OrderID"] != "")
        {
            ViewState["PayOrderId"] = Request.QueryString["OrderID"];
        }

        string strProvider = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString ;
        SqlConnection sqlcon = new SqlConnection(strProvider);
        try
        {
            SqlCommand command = new SqlCommand("GetStdInfoByOrderID", sqlcon);
            command.CommandType = CommandType.StoredProcedure ;
            command.Parameters.AddWithValue("@OrderID", ViewState["PayOrderId"]);
            sqlcon.Open();
            SqlDataReader rd = command.ExecuteReader();
            // Only the first row is read. With no row, the page shows the incomplete-order message
            // and stops.
            if (rd.Read())
            {
                ViewState["NCode"] = rd["NCode"];
                ViewState["SchoolID"] = rd["SchoolID"];
                ViewState["RegCode"] = rd["RegisterCode"];
                ViewState["Amount"] = rd["Amount"];
                ViewState["GetID"] = rd["GetID"];
                ViewState["Token"] = rd["Token"];
                rd.Close() ;
            }
            else
            {
                lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
                lblMessage.Visible = true;
                sqlcon.Close();
                return;
            }
            sqlcon.Close();
        }
        catch (System.Data.SqlClient.SqlException SQLExc)
        {
            lblMessage.Text = "خطاي پايگاه داده: " + SQLExc.Message;
        }
        catch (Exception Exc)
        {
            lblMessage.Text = Exc.Message;
        }

        // Reached after a successful read or a caught exception, and the message label is shown in
        // either case.
        lblMessage.Visible = true;

        sqlcon.Close();
        // A DBNull in any of these columns means the order row exists but lacks data needed to
        // verify and record the payment.
        if (ViewState["SchoolID"] == DBNull.Value || ViewState["RegCode"] == DBNull.Value || ViewState["Amount"] == DBNull.Value || ViewState["GetID"] == DBNull.Value)
        {
            lblMessage.Text = "اطلاعات این سفارش ناقص می باشد -- OrderID=" + ViewState["PayOrderId"].ToString();
            lblMessage.Visible = true;
            return;
        }

        try
        {
            // The gateway type returned here decides whether the verification branch below runs,
            // and only type "8" is handled.
            if (ViewState["GetID"] != null)
                ViewState["GetwayType"] = myweb.GetSchoolGetwayType(Convert.ToInt32(ViewState["GetID"]));
        }
        catch (System.Exception Exc)
        {
            lblMessage.Text = "خطایی رخ داده است: " + Exc.Message + "--" + ViewState["GetID"].ToString() + "--" + ViewState["PayOrderId"].ToString();
            lblMessage.Visible = true;
            return;
        }

        if (ViewState["GetwayType"].ToString() == "8")
        {
            string PasswordVerify = "";

            // Gateway properties come as one string split on '%'. Each piece containing MerchantID
            // or SHA1 yields the text after its last '=', so a piece "MerchantID=123" gives "123".
            // The merchant ID taken from here replaces the one sent in the request.
            string[] props = myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"])).Split('%');
            foreach (string prop in props)
            {
                if (prop.IndexOf("MerchantID") >= 0)
                {
                    MerchantID = prop.Substring(prop.LastIndexOf('=') + 1);
                }
                if (prop.IndexOf("SHA1") >= 0)
                {
                    PasswordVerify = prop.Substring(prop.LastIndexOf('=') + 1);
                }
            }

            Tejarat_Verify.VerifyClient ws_Verify = new Tejarat_Verify.VerifyClient();
            try
            {
                // A resultCode of "100" is the only value that goes on to verification. Any other
                // code, or none, is passed to RetTejaratErrorMessage for the displayed message.
                if (!String.IsNullOrEmpty(ResultCode) && ResultCode == "100")
                {
                    long verifyResult = ws_Verify.KicccPaymentsVerification(Token, MerchantID, ReferenceId, PasswordVerify);
                    // All checks must hold: a positive result equal to the stored Amount, an
                    // invoice number equal to the order id, and a returned token equal to the
                    // token stored for the order. For an order of 50000, verification must return
                    // exactly 50000. Any failure shows the message for the returned value and
                    // stops.
                    if (verifyResult > 0 && verifyResult == Convert.ToInt64(ViewState["Amount"].ToString()) && Authority == ViewState["PayOrderId"].ToString() && Token == ViewState["Token"].ToString())
                    {
                        // Confirm_EPayments runs before the payment row is written. If it returns
                        // false, nothing is recorded and no result text is set.
                        if (std.Confirm_EPayments(Convert.ToInt32(ViewState["PayOrderId"]), ReferenceId.ToString()))
                        {
                            strProvider = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
                            sqlcon = new SqlConnection(strProvider);
                            try
                            {
                                // Needs SchoolID in ViewState, because GetEPaymentTypeCode filters
                                // PaymentTypes by it. It yields 0 when the school has no e-payment
                                // type.
                                PeymentTypeCode = GetEPaymentTypeCode();

                                // A SchoolID that is not a valid Guid throws here, and the catch
                                // below shows the message before any row is written.
                                Guid schoolId = new Guid(ViewState["SchoolID"].ToString());
                                Cmd = new SqlCommand("SetExamPayment", sqlcon);
                                Cmd.CommandType = CommandType.StoredProcedure;
                                Cmd.Parameters.AddWithValue("@StdCode", ViewState["RegCode"]);
                                Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                                Cmd.Parameters.AddWithValue("@Cost", ViewState["Amount"]);
                                Cmd.Parameters.AddWithValue("@PaymentTypeCode", PeymentTypeCode);
                                // The bank reference id is stored as both the document number and
                                // the bank reference.
                                Cmd.Parameters.AddWithValue("@DocNumber", ReferenceId.ToString());
                                Cmd.Parameters.AddWithValue("@ReferenceBank", ReferenceId.ToString());
                                Cmd.Parameters.AddWithValue("@ConfirmPayment", true);
                                Cmd.Parameters.AddWithValue("@Description", Description);
                                Cmd.Parameters.AddWithValue("@PaymentDate", DateTime.Now.Date);
                                Cmd.Parameters.AddWithValue("@Account_Ref", std.GetAccountIDForGetway(schoolId, Convert.ToInt32(ViewState["GetID"])));

                                sqlcon.Open();
                                Cmd.ExecuteNonQuery();
                                sqlcon.Close();
                                lblAuthority.Text = "كد مرجع تراكنش: " + ReferenceId.ToString() ;
                                lblResult.Text = "پرداخت شما با موفقيت انجام شد.";

                                // Registration is marked OK only after SetExamPayment has run
                                // without an exception, since any exception jumps past this call.
                                std.OK_ExamRegistration(Convert.ToInt32(ViewState["RegCode"]), System.Guid.Parse(ViewState["SchoolID"].ToString()));
                            }
                            catch (System.Data.SqlClient.SqlException SQLExc)
                            {
                                lblMessage.Text = "خطاي پايگاه داده" + SQLExc.Message;
                            }
                            catch (Exception Exc)
                            {
                                lblMessage.Text = Exc.Message;
                            }

                            lblMessage.Visible = true;

                            sqlcon.Close();
                        }
                    }
                    else
                    {
                        lblMessage.Text = TejaratPayment.RetTejaratErrorMessage(verifyResult.ToString());
                        lblMessage.Visible = true;
                        return;
                    }

                }
                else
                {
                    lblMessage.Text = TejaratPayment.RetTejaratErrorMessage(ResultCode);
                    lblMessage.Visible = true;
                    return;
                }
            }
            finally
            {
                // Disposes the service client on every path out of verification, including the
                // early returns.
                if (ws_Verify != null)
                     ((IDisposable)ws_Verify).Dispose();
            }
        }
    }

    /// <summary>
    /// Returns whatever std.GetLastTableID reports for the WPayments table.
    /// </summary>
    public int GetMinPaymentCode()
    {
        return std.GetLastTableID("WPayments");
    }

    /// <summary>
    /// Stores a payment code and payment type in the page state. It then reads the school code,
    /// group, student code and term from RegisterReportView, matched on the NCode and SchoolID held
    /// in ViewState and the given RegisterCode.
    /// </summary>
    public void FillReqFlds(string NCode, int RegisterCode)
    {
        ViewState["PaymentCode"] = GetMinPaymentCode();

        PeymentTypeCode = GetEPaymentTypeCode();
        PaymentDate = DateTime.Now.Date;

        string strProvider = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection sqlcon = new SqlConnection(strProvider);
        try
        {
            SqlCommand Cmd = new SqlCommand("Select SchlCode,GroupID,stdCode,TermCode From RegisterReportView  where (NCode=@NCode) and (RegisterCode=@RegisterCode) and (SchoolID=@SchoolID) ", sqlcon);
            Cmd.CommandType = CommandType.Text;
            Cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            Cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            sqlcon.Open();
            SqlDataReader rd = Cmd.ExecuteReader();
            if (rd.Read())
            {
                // GetString and GetInt32 require non-null columns of those types. Otherwise the
                // exception is caught and its message is shown.
                SchlCode = rd.GetString(0);
                GroupID = rd.GetInt32(1);
                stdCode = rd.GetString(2);
                TermCode = rd.GetInt32(3);
            }
            rd.Close();
        }
        catch (System.Data.SqlClient.SqlException SQLExc)
        {
            lblMessage.Text = "خطای پایگاه داده" + SQLExc.Message;
        }
        catch (Exception Exc)
        {
            lblMessage.Text = Exc.Message;
        }
        finally
        {
            sqlcon.Close();
        }
    }

    /// <summary>
    /// Returns the first e-payment type code defined for the SchoolID in ViewState, or 0 when none
    /// exists or any exception occurs, because the empty catch swallows it.
    /// </summary>
    public int GetEPaymentTypeCode()
    {
        string strProvider = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int Ret = 0;
        conn = new SqlConnection(strProvider);
        SqlCommand Cmd = new SqlCommand("Select PeymentTypeCode From PaymentTypes Where (EPayment = 1) And (SchoolID=@SchoolID) ", conn);
        Cmd.CommandType = CommandType.Text;
        Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            conn.Open();
            SqlDataReader rd = Cmd.ExecuteReader();
            if (rd.Read())
            {
                Ret = rd.GetInt32(0);
            }
            rd.Close();
        }
        catch
        {
        }
        finally
        {
            // Closing in finally releases the connection whether or not the read succeeded.
            conn.Close();
        }
        return Ret;
    }
}
