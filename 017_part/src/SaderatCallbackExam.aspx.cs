/*
 * Handles the bank's return to the site after a card payment for an exam fee. Page_Load reads the
 * bank's result from the request and loads the order's details into ViewState using the payment
 * id. It then reads the gateway's merchant settings and, only for result "100", asks the merchant
 * service to verify the transaction and checks that the verified amount matches the order. On
 * success it confirms the e-payment, writes the exam payment record and completes the exam
 * registration. GetEPaymentTypeCode and FillReqFlds read order fields from ViewState, so they only
 * work after Page_Load has stored them.
 */
using System;
using System.Data;
using System.Net;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Mail;
using System.Data.SqlClient;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Saderat;

public partial class Guest_SaderatCallbackExam : System.Web.UI.Page
{
    #region Fields

    private const string Description = "پرداخت اینترنتی هزینه آزمون";

    /// <summary>
    /// std confirms the payment, picks the account for the gateway and completes registration;
    /// myweb supplies the gateway property string.
    /// </summary>
    private Students std = new Students();
    private MyWebSite myweb = new MyWebSite();

    public string message = string.Empty;

    /// <summary>
    /// These fields are only filled by FillReqFlds, from the first matching RegisterReportView row.
    /// </summary>
    string SchlCode;
    int PaymentTypeCode;
    DateTime PaymentDate;
    int GroupID;
    string stdCode;
    int TermCode;

    /// <summary>
    /// Order amount parsed from ViewState. It is cast to long before being compared with the verify
    /// result, so any fraction is dropped: 150000.75 compares as 150000.
    /// </summary>
    public double t_lAmount = 0;

    /// <summary>
    /// Raw request values; each is null when the bank did not send that parameter.
    /// </summary>
    public string RefNum; 
    public string ResNum;
    public string Status;

    public string t_strRefNum = string.Empty;
    public string t_strResNum = string.Empty;

    SaderatPayment saderatpayment = new SaderatPayment();

    //بانک صادرات
    public string MerchantID = "";
    /// <summary>
    /// Both start empty and are filled from the gateway properties in Page_Load; if a key is absent
    /// the value stays empty.
    /// </summary>
    public string SADPass = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        RefNum = Request.Params["referenceId"];
        ResNum = Request.Params["paymentId"];
        Status = Request.Params["resultCode"];

        // Cached in ViewState so that later helpers and postbacks can read them without going back
        // to the request.
        ViewState["referenceId"] = RefNum;
        ViewState["paymentId"] = ResNum;

        ViewState["PayOrderID"] = ResNum;

        string connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection cnn = new SqlConnection(connectionString);
        try
        {
            // Looks up the order by the bank's paymentId; only the first row returned is used.
            SqlCommand cmd = new SqlCommand("GetStdInfoByOrderID", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@OrderID", ResNum);
            cnn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                ViewState["NCode"] = dr["NCode"];
                ViewState["SchoolID"] = dr["SchoolID"];
                ViewState["RegCode"] = dr["RegisterCode"];
                ViewState["Amount"] = dr["Amount"];
                ViewState["GetID"] = dr["GetID"];
                dr.Close();
            }
            else
            {
                // No order row means nothing can be verified or recorded, so the page stops here.
                lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
                lblMessage.Visible = true;
                cnn.Close();
                return;
            }
            cnn.Close();
        }
        catch (SqlException ex)
        {
            lblMessage.Text = "خطاي پايگاه داده: " + ex.Message;
        }
        catch (Exception ex)
        {
            lblMessage.Text = ex.Message;
        }
        // After a caught exception the ViewState fields were never set, so the guard below ends
        // the page with the incomplete-order message.
        lblMessage.Visible = true;
        cnn.Close();
        // NCode is not required here; only the fields needed for verification and recording are.
        if ((ViewState["SchoolID"] == null) 
            || (ViewState["RegCode"] == null)
            ||(ViewState["Amount"] == null)
            || (ViewState["GetID"] == null))
        {
            lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
            lblMessage.Visible = true;
            return;
        }
        #region "دریافت مشخصات بانک صادرات"
        if (ViewState["GetID"] != null)
        {
            // The property string is a '%'-separated list of key=value pieces. Any piece
            // containing the key text takes everything after its last '=':
            // "MerchantID=12%Password=ab" gives "12" and "ab". A later piece containing the same
            // text overwrites an earlier one.
            string[] prps = myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"])).Split('%');
            foreach (string prp in prps)
            {
                if (prp.IndexOf("MerchantID") >= 0)
                    MerchantID = prp.Substring(prp.LastIndexOf('=') + 1);
                if (prp.IndexOf("Password") >= 0)
                    SADPass = prp.Substring(prp.LastIndexOf('=') + 1);
            }
        }
        #endregion
        // Double.Parse uses the current culture, so the decimal separator follows the server's
        // settings.
        t_lAmount = Double.Parse(ViewState["Amount"].ToString());
        // The flag starts true, so a status outside the switch (the default case) records nothing
        // and leaves the message empty.
        bool t_boolIsError = true;
        string message = String.Empty;
        try
        {
            // Only result "100" leads to a server-side check with the bank; every other code just
            // selects a message.
            switch (Status)
            {
                case "100":
                    // Sets a process-wide certificate callback, so it affects every later HTTPS
                    // call in the application, not just this verify.
                    BypassCertificateError();
                    verifyRequest request = new verifyRequest();
                    request.merchantId = MerchantID;
                    request.referenceNumber = RefNum;
                    MerchantService service = new MerchantService();
                    // A non-negative result is the verified amount and must equal the order
                    // amount: 500000 against 500000 succeeds, while 499000 gives the mismatch
                    // message. Negative results are error codes; a code not listed below leaves
                    // the error flag set with an empty message.
                    long t_long_verifyResult = service.verify(request);
                    if (t_long_verifyResult >= 0 && t_long_verifyResult == (long)t_lAmount)
                    {
                        t_boolIsError = false;
                        message = "تراکنش پرداخت شما با موفقیت انجام شد";
                    }
                    else if (t_long_verifyResult >= 0)
                    {
                        t_boolIsError = true;
                        message = "مبلغ پرداختی با مبلغ سفارش مطابقت ندارد";
                    }
                    #region "سایر حالات"
                    else if (t_long_verifyResult == -20)
                    {
                        t_boolIsError = true;
                        message = "وجود کاراکترهای غیر مجاز در درخواست";
                    }
                    else if (t_long_verifyResult == -30)
                    {
                        t_boolIsError = true;
                        message = "تراکنش قبلا برگشت خورده است";
                    }
                    else if (t_long_verifyResult == -50)
                    {
                        t_boolIsError = true;
                        message = "طول رشته درخواست غیر مجاز است";
                    }
                    else if (t_long_verifyResult == -51)
                    {
                        t_boolIsError = true;
                        message = "خطا در درخواست";
                    }
                    else if (t_long_verifyResult == -80)
                    {
                        t_boolIsError = true;
                        message = "تراکنش مورد نظر یافت نشد";
                    }
                    else if (t_long_verifyResult == -81)
                    {
                        t_boolIsError = true;
                        message = "خطای داخلی بانک";
                    }
                    else if (t_long_verifyResult == -90)
                    {
                        t_boolIsError = true;
                        message = "تراکنش قبلا تائید شده است";
                    }
                    #endregion

                    break;
                case "110":
                    t_boolIsError = true;
                    message = "انصراف دارنده کارت";
                    break;
                case "120":
                    t_boolIsError = true;
                    message = "موجودی حساب کافی نیست";
                    break;
                case "130":
                    t_boolIsError = true;
                    message = "اطلاعات کارت اشتباه است";
                    break;
                case "131":
                    t_boolIsError = true;
                    message = "رمز کارت اشتباه است";
                    break;
                case "132":
                    t_boolIsError = true;
                    message = "کارت مسدود شده است";
                    break;
                case "133":
                    t_boolIsError = true;
                    message = "کارت منقضی شده است";
                    break;
                case "140":
                    t_boolIsError = true;
                    message = "زمان مورد نظر به پایان رسیده است";
                    break;
                case "150":
                    t_boolIsError = true;
                    message = "خطای داخلی بانک";
                    break;
                case "160":
                    t_boolIsError = true;
                    message = "خطا در اطلاعات CVV2 یا ExpDate";
                    break;
                case "166":
                    t_boolIsError = true;
                    message = "بانک صادر کننده کارت شما مجوز انجام تراکنش را صادر نکرده است";
                    break;
                case "200":
                    t_boolIsError = true;
                    message = "مبلغ تراکنش بیشتر از سقف مجاز برای هر تراکنش است";
                    break;
                case "201":
                    t_boolIsError = true;
                    message = "مبلغ تراکنش بیشتر از سقف مجاز در روز است";
                    break;
                case "202":
                    t_boolIsError = true;
                    message = "مبلغ تراکنش بیشتر از سقف مجاز در ماه است";
                    break;
                default:
                    break;
            }
        }
        catch (Exception ex)
        {
            // Any failure of the service call, such as a network or SOAP error, counts as a failed
            // payment and shows the exception text.
            t_boolIsError = true;
            message = "خطایی رخ داده است: " + ex.Message;
        }

        #region "ثبت نهایی واریزی بانک صادرات"

        // ResNum must also parse as an int below, because Convert.ToInt32 throws on non-numeric
        // text.
        if (ResNum.Equals(String.Empty))
        {
            message = "خطا در برقراری ارتباط با بانک";
            t_boolIsError = true;
        }
        else
        {
            if (!t_boolIsError)
            {
                // The exam payment is written only when the e-payment confirmation succeeds, so a
                // failed confirmation leaves no payment row.
                if (std.Confirm_EPayments(Convert.ToInt32(ResNum), RefNum))
                {
                    connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
                    cnn = new SqlConnection(connectionString);
                    try
                    {
                        // Returns 0 when the school has no e-payment type or the lookup fails, and
                        // that 0 is still sent to the procedure.
                        PaymentTypeCode = GetEPaymentTypeCode();
                        // Throws FormatException if SchoolID is not a GUID string; the general
                        // catch below shows that text.
                        Guid SchlID = new Guid(ViewState["SchoolID"].ToString());

                        SqlCommand cmd = new SqlCommand("SetExamPayment", cnn);
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.AddWithValue("@StdCode", ViewState["RegCode"]);
                        cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                        cmd.Parameters.AddWithValue("@Cost", ViewState["Amount"]);
                        cmd.Parameters.AddWithValue("@PaymentTypeCode", PaymentTypeCode);
                        cmd.Parameters.AddWithValue("@DocNumber", RefNum);
                        cmd.Parameters.AddWithValue("@ReferenceBank", RefNum);
                        cmd.Parameters.AddWithValue("@ConfirmPayment", true);
                        cmd.Parameters.AddWithValue("@Description", Description);
                        cmd.Parameters.AddWithValue("@PaymentDate", DateTime.Now.Date);
                        // The ledger account depends on both the school and the gateway used for
                        // this order.
                        cmd.Parameters.AddWithValue("@Account_Ref", std.GetAccountIDForGetway(SchlID, Convert.ToInt32(ViewState["GetID"])));

                        cnn.Open();
                        cmd.ExecuteNonQuery();
                        cnn.Close();

                        // lblResult is overwritten at the end of Page_Load with message, which on
                        // this path still holds the verification success text.
                        lblAuthority.Text = "كد مرجع تراكنش: " + RefNum;
                        lblResult.Text = "پرداخت شما با موفقيت انجام شد.";
                        // Registration is only completed after the payment row has been written,
                        // and the same catch blocks cover it.
                        std.OK_ExamRegistration(Convert.ToInt32(ViewState["RegCode"]), Guid.Parse(ViewState["SchoolID"].ToString()));
                    }
                    catch (SqlException)
                    {
                        message = "خطاي پايگاه داده";
                        lblMessage.Text = "خطاي پايگاه داده";
                    }
                    catch (Exception ex)
                    {
                        message = ex.Message;
                        lblMessage.Text = ex.Message;
                    }
                    lblMessage.Visible = true;
                    cnn.Close();
                }
                else
                {
                    message = "خطايي در ثبت خريد بوجود آمد. لطفا با پشتيباني تماس گيريد";
                    lblMessage.Text = message;
                }
            }
        }
        // The final result shown is always message, whichever branch set it.
        lblResult.Text = message;
        lblMessage.Visible = true;
        #endregion
    }

    public int GetEPaymentTypeCode()
    {
        // Without a school in ViewState there is nothing to look up, so 0 is returned.
        if (ViewState["SchoolID"] == null)
            return 0;
        String connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int Code = 0;
        SqlConnection cnn = new SqlConnection(connectionString);

        // Only the first matching row's code is used. Any exception is swallowed, so callers
        // cannot tell a failure from "no e-payment type" (both give 0).
        SqlCommand cmd = new SqlCommand("Select PeymentTypeCode From PaymentTypes Where (EPayment = 1) And (SchoolID=@SchoolID) ", cnn);
        cmd.CommandType = CommandType.Text;
        cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            cnn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            { Code = dr.GetInt32(0); }
            dr.Close();
        }
        catch { }
        finally
        { cnn.Close(); }
        return Code;
    }

    public int GetMinPaymentCode()
    {
        // Delegates to std with the WPayments table name.
        return std.GetLastTableID("WPayments");
    }

    void BypassCertificateError()
    {
        // The callback is replaced on each call and returns true only when there are no SSL policy
        // errors.
        ServicePointManager.ServerCertificateValidationCallback = delegate(object sender1, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        };
    }

    /// <summary>
    /// Reads NCode and SchoolID from ViewState, so it needs Page_Load to have stored them. If NCode
    /// is missing, ToString throws and the general catch shows the message.
    /// </summary>
    public void FillReqFlds(string NCode, int RegisterCode)
    {
        ViewState["PaymentCode"] = GetMinPaymentCode();
        PaymentTypeCode = GetEPaymentTypeCode();
        PaymentDate = DateTime.Now.Date;
        String connectionString = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection cnn = new SqlConnection(connectionString);

        SqlCommand cmd;

        try
        {
            cmd = new SqlCommand("Select SchlCode,GroupID,stdCode,TermCode From RegisterReportView  where (NCode=@NCode) and (RegisterCode=@RegisterCode) and (SchoolID=@SchoolID) ", cnn);
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            cnn.Open();


            SqlDataReader dr = cmd.ExecuteReader();

            // When no row matches, the fields keep whatever values they held before.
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
            lblMessage.Text = "خطای پایگاه داده" + ex.Message;
        }
        catch (Exception ex)
        {
            lblMessage.Text = ex.Message;
        }
        finally
        {
            cnn.Close();
        }
    }
    #endregion
}
