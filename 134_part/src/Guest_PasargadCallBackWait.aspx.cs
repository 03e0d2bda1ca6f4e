/*
 * Handles the return from an online payment gateway for a pre-registration wait-list payment and
 * records the payment once it is confirmed. Page_Load looks up the order by its id and stores the
 * national code, school, wait-list entry, amount and gateway id in ViewState. It then works only
 * with gateway type "7": it reads that gateway's settings, asks the gateway for the transaction
 * result, verifies it, and writes the confirmed payment to the database. ReadPaymentResult,
 * VerifyPayment and DoRefund each post a form to the gateway and read a boolean from the reply's
 * result element. VerifyPayment and DoRefund read Amount from ViewState, so the order lookup must
 * run first. A refund is requested when Confirm_EPayments fails, or when an error happens before
 * SetConfirmPaymentWait has saved the payment.
 */
using System;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Web.Configuration;

using System.Data.SqlTypes;
using System.Data.Sql;

public class Guest_PasargadCallBackWait : System.Web.UI.Page
{
    protected Literal FailureText;
    protected Label lblMessage;
    protected Label lblResult;
    protected Label lblAuthority;
    protected Label lblID;
    protected HyperLink HyperLink1;

    /// <summary>
    /// PaymentTypeCode, PaymentAmount and DocNumber are set only on the success path, just before
    /// they are passed to SetConfirmPaymentWait. Description is sent with every saved payment.
    /// </summary>
    private int PaymentTypeCode;
    private double PaymentAmount;
    private string DocNumber;
    private string Description = "پرداخت اینترنتی پیش ثبت نام";
    private Students std = new Students();
    private MyWebSite myweb = new MyWebSite();

    protected void Page_Load(object sender, EventArgs e)
    {
        //تراکنشهای پاسارگاد
        string StatusPSG = Request.QueryString["iN"];
        string iPaymentDate = Request.QueryString["iD"];
        ViewState["RegCode"] = 0;
        ViewState["PayOrderId"] = StatusPSG;
       
        //************************
        if ((Request.QueryString["OrderID"] != null) && (Request.QueryString["OrderID"] != ""))
            ViewState["PayOrderId"] = Request.QueryString["OrderID"];

        //************************
        //دریافت شماره سفارش نحوه مواجه با سفارشات قدیمی
        string strconbank = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conbank = new SqlConnection(strconbank);
        SqlCommand combank;
        SqlDataReader rstbank;
        try
        {
            // Only the first row returned by GetStdInfoByOrderID is read; any further rows are
            // ignored.
            combank = new SqlCommand("GetStdInfoByOrderID", conbank);
            combank.CommandType = CommandType.StoredProcedure;
            combank.Parameters.AddWithValue("@OrderID", ViewState["PayOrderId"]);
            conbank.Open();
            rstbank = combank.ExecuteReader();
            if (rstbank.Read())
            {
                ViewState["NCode"] = rstbank["NCode"];
                ViewState["SchoolID"] = rstbank["SchoolID"];
                ViewState["WaitID"] = rstbank["RegisterCode"];
                ViewState["Amount"] = rstbank["Amount"];
                ViewState["GetID"] = rstbank["GetID"];
                rstbank.Close();
            }
            else
            {
                lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
                lblMessage.Visible = true;
                conbank.Close();
                return;
            }

            conbank.Close();

        }
        catch (SqlException err2)
        {
            lblMessage.Text = "خطاي پايگاه داده: " + err2.Message;
        }
        catch (Exception err)
        {
            lblMessage.Text = (err.Message);
        }
        lblMessage.Visible = true;
        conbank.Close();
        // All five looked-up values are needed later: NCode and WaitID for the wait-list updates,
        // SchoolID for the account and payment type, Amount for signing, and GetID for the gateway
        // settings.
        if (ViewState["NCode"] == null || ViewState["SchoolID"] == null || ViewState["WaitID"] == null || ViewState["Amount"] == null || ViewState["GetID"] == null)
        {
            lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
            lblMessage.Visible = true;
            return;
        }
        try
        {
            if (ViewState["GetID"] != null)
                ViewState["GetwayType"] = myweb.GetSchoolGetwayType(Convert.ToInt32(ViewState["GetID"]));
        }
        catch (Exception err)
        {
            // The error text includes GetID and the order id so the failing order can be traced.
            lblMessage.Text = "خطایی رخ داده است: " + err.Message + "--" + ViewState["GetID"].ToString() + "--" + ViewState["PayOrderId"].ToString();
            lblMessage.Visible = true;
            return;
        }

        

        // Only gateway type "7" is handled; any other type ends the request without contacting the
        // bank.
        if (ViewState["GetwayType"].ToString() == "7")
        {
            String TerminalCode = "", MerchantCode = "", PrivateKey = "";

            // The settings string holds '%'-separated name=value entries. For example,
            // "TerminalCode=12%MerchantCode=34%PrivateKey=<RSAKeyValue>…" gives TerminalCode "12"
            // and MerchantCode "34".
            string GetwayProps = myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"]));
            
            string[] Props = GetwayProps.Split('%');
            foreach(string prop in Props)
            {
                // IndexOf matches the name anywhere in the entry, so an entry whose name merely
                // contains one of these words also sets that value.
                if (prop.IndexOf("TerminalCode") >= 0)
                    TerminalCode = prop.Substring(prop.LastIndexOf('=') + 1);
                if (prop.IndexOf("MerchantCode") >= 0)
                    MerchantCode = prop.Substring(prop.LastIndexOf('=') + 1);
                // PrivateKey keeps everything after the first '=', so any '=' characters inside
                // the key value survive. The other two values take only the text after the last
                // '='.
                if (prop.IndexOf("PrivateKey") >= 0)
                    PrivateKey = prop.Substring(prop.IndexOf('=') + 1);
            }


            //************************
            string resultXml = ReadPaymentResult();
            // An empty reply from the check call is treated as a failed transaction.
            if (resultXml == "")
            {
                lblMessage.Text = "تراکنش انجام نشد ";
                lblMessage.Visible = true;
                return;
            }


            XmlDocument BankResult = new XmlDocument();
            // With XmlResolver set to null, the parser does not fetch external DTDs or entities
            // referenced by the gateway reply.
            BankResult.XmlResolver = null;
            BankResult.LoadXml(resultXml);



            // استخراج نتیجه برگشتی
            XmlElement eleResult = (XmlElement)BankResult.SelectSingleNode("//result");
            XmlElement eleTraceNumber = (XmlElement)BankResult.SelectSingleNode("//traceNumber");
            XmlElement eleReferenceNumber = (XmlElement)BankResult.SelectSingleNode("//referenceNumber");

            // The reference number is optional in the reply. When it is absent, an empty string is
            // saved as both the bank reference and the document number.
            string ReferenceNumber = "";
            if (eleReferenceNumber != null)
                ReferenceNumber = eleReferenceNumber.InnerText;



            // Convert.ToBoolean accepts "true" or "false" in any letter case.
            bool IsSuccess = Convert.ToBoolean(eleResult.InnerText);
            //*********************

            if (IsSuccess)
            {
                //***  تایید تراکنش
                if (!VerifyPayment(ViewState["PayOrderId"].ToString(), iPaymentDate, MerchantCode, TerminalCode, PrivateKey))
                {
                    lblMessage.Text = "تراکنش انجام نشد ";
                    lblMessage.Visible = true;
                    return;
                }
                //***  تایید تراکنش

                //***  تایید تراکنش و ثبت درخواست
                if (std.Confirm_EPayments(Convert.ToInt32(ViewState["PayOrderId"]), ReferenceNumber) == true)
                //***  تایید تراکنش و ثبت درخواست
                {
                    string strcon = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
                    SqlConnection con = new SqlConnection(strcon);
                    Guid SchoolID;
                    Int32 AccountRef;
                    SqlCommand cmd;
                    // PaymentSaved separates failures before SetConfirmPaymentWait completed,
                    // which trigger a refund, from failures afterwards, which only report an
                    // error.
                    bool PaymentSaved = false;
                    try
                    {
                        //آماده سازي پرس و جو با پارامتر و اجراي آن
                        SchoolID = new Guid(ViewState["SchoolID"].ToString());

                        // The account reference depends on both the school and the gateway id.
                        AccountRef = std.GetAccountIDForGetway(SchoolID, Convert.ToInt32(ViewState["GetID"]));
                        // GetEPaymentTypeCode reads SchoolID from ViewState and returns 0 when the
                        // school has no e-payment type.
                        PaymentTypeCode = GetEPaymentTypeCode();
                        DocNumber = ReferenceNumber;
                        PaymentAmount = Convert.ToDouble(ViewState["Amount"].ToString());
                        cmd = new SqlCommand("SetConfirmPaymentWait", con);
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.AddWithValue("@WaitID", ViewState["WaitID"]);
                        cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                        //Add Refrence Bank
                        cmd.Parameters.AddWithValue("@ReferenceBank", ReferenceNumber);
                        cmd.Parameters.AddWithValue("@ConfirmPayment", 1);
                        cmd.Parameters.AddWithValue("@PaymentTypeCode", PaymentTypeCode);
                        cmd.Parameters.AddWithValue("@DocNumber", DocNumber);
                        cmd.Parameters.AddWithValue("@Description", Description);
                        cmd.Parameters.AddWithValue("@PaymentAmount", PaymentAmount);
                        cmd.Parameters.AddWithValue("@Account_Ref", AccountRef);

                        con.Open();
                        cmd.ExecuteNonQuery();
                        PaymentSaved = true;
                        con.Close();
                        // The trace number element is read only here, after the payment has been
                        // saved.
                        lblAuthority.Text = "كد مرجع تراكنش: " + ReferenceNumber + "---- " + "کد پیگیری:" + eleTraceNumber.InnerText;
                        if (Session["GuestMsg"] != null)
                            lblResult.Text = "پرداخت شما با موفقيت انجام شد." + "<br />" + 
                                "کد تراکنش:" + ReferenceNumber +
                                "<br />" + Session["GuestMsg"].ToString();
                        else
                            lblResult.Text = "پرداخت شما با موفقيت انجام شد." + "<br />" + 
                                    "کد تراکنش:" + ReferenceNumber;

                        // These student and wait-list updates run after PaymentSaved is set. If
                        // either throws, the catch reports a saved payment with an error and
                        // requests no refund.
                        std.OK_StudentsWithNCode(ViewState["NCode"].ToString(),
                        System.Guid.Parse(ViewState["SchoolID"].ToString()));

                        std.OK_WaitList(Convert.ToInt32(ViewState["WaitID"]),
                        System.Guid.Parse(ViewState["SchoolID"].ToString()));

                        con.Close();

                    }
                    catch (SqlException)
                    {
                        lblMessage.Text = "خطاي پايگاه داده رخ داده است و عملیات برگشت وجه انجام خواهد شد" ;
                        // برگشت وجه
                        if (!PaymentSaved)
                            DoRefund(ViewState["PayOrderId"].ToString(), iPaymentDate, MerchantCode, TerminalCode, PrivateKey);
                        else
                            lblMessage.Text = "پرداخت شما ثبت شد اما خطاي پايگاه داده رخ داده است";
                    }
                    catch (Exception err)
                    {
                        lblMessage.Text = "خطایی رخ داده است و عملیات برگشت وجه انجام خواهد شد" + err.Message;
                        // برگشت وجه
                        if (!PaymentSaved)
                            DoRefund(ViewState["PayOrderId"].ToString(), iPaymentDate, MerchantCode, TerminalCode, PrivateKey);
                        else
                            lblMessage.Text = "پرداخت شما ثبت شد اما خطایی رخ داده است: " + err.Message;
                    }
                    lblMessage.Visible = true;
                    con.Close();
                }
                else
                {
                    // برگشت وجه

                    bool Refunded = false;
                    // Any exception from DoRefund is swallowed and leaves Refunded false, so the
                    // user sees the refund-failed message.
                    try
                    {
                        Refunded = DoRefund(ViewState["PayOrderId"].ToString(), iPaymentDate, MerchantCode, TerminalCode, PrivateKey);
                    }
                    catch (Exception)
                    {
                    }
                    if (Refunded)
                        lblMessage.Text = "خطایی رخ داده است و عملیات برگشت وجه رخ خواهد داد.";
                    else
                        lblMessage.Text = "خطایی رخ داده است و عملیات برگشت وجه انجام نشد.";
                    lblMessage.Visible = true;
                }
            }
            else
            {
                //وضعیت پرداخت موفق نیست،خوانده نشده و تراکنش پایان یافته
                lblMessage.Text = "تراکنش انجام نشد ";
                lblMessage.Visible = true;
            }
        }

    }
    //***************************************
    //***************send POST*******************
    //***************************************
    private string ReadPaymentResult()
    {
        // توليد درخواست
        HttpWebRequest myHttpWebRequest = (HttpWebRequest)WebRequest.Create(PasargadPayment.PepCheck);

        // The gateway's tref query value is posted back as invoiceUID to fetch the transaction
        // result.
        string postData = "invoiceUID=" + Request.QueryString["tref"];

        byte[] byteArray = Encoding.UTF8.GetBytes(postData);

        //***
        HttpWebRequest request = myHttpWebRequest;
        request.Method = "POST";
        request.ContentType = "application/x-www-form-urlencoded";
        // ContentLength must equal the number of UTF-8 bytes written to the request stream.
        request.ContentLength = byteArray.Length;
        // اضافه کردن پارامترها به صفحه
        request.GetRequestStream().Write(byteArray, 0, byteArray.Length);

        // دریافت پاسخ از بانک
        var myHttpWebResponse = (HttpWebResponse)myHttpWebRequest.GetResponse();

        var responseStream = new StreamReader(myHttpWebResponse.GetResponseStream());
        string resultXml = responseStream.ReadToEnd();

        return resultXml;
    }

    /// <summary>
    /// Posts a signed verification request for the invoice and returns the boolean from the reply's
    /// result element. The amount comes from ViewState, not from the caller.
    /// </summary>
    private bool VerifyPayment(string invoiceNumber, string invoiceDate, String merchantCode, String terminalCode, string PrivateKey)
    {
        bool IsSuccess = false;
        string Amount;

        Amount = ViewState["Amount"].ToString();

        // One timestamp string is used in both the signed text and the posted TimeStamp field, so
        // the two always match.
        string timeStamp = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");

        #region generate sign data
        //generate sign data
        var rsa = new RSACryptoServiceProvider();

        // The key must be RSA key XML, as read from the PrivateKey gateway setting.
        rsa.FromXmlString(PrivateKey);

        // For merchant 34, terminal 12, invoice 5, date D and amount 1000, the signed text is
        // "#34#12#5#D#1000#" followed by the timestamp and a closing "#". The fields appear in the
        // same order as in the post data.
        string signData = "#" + merchantCode + "#" + terminalCode + "#" + invoiceNumber + "#" + invoiceDate + "#" + Amount + "#" + timeStamp + "#";

        // SignData hashes the UTF-8 bytes with SHA-1 and signs the hash with the private key. The
        // signature is posted as Base64.
        var signByte = rsa.SignData(Encoding.UTF8.GetBytes(signData), new SHA1CryptoServiceProvider());

        var sign = Convert.ToBase64String(signByte);

        #endregion


        // توليد درخواست
        HttpWebRequest myHttpWebRequest = (HttpWebRequest)WebRequest.Create(PasargadPayment.PepVerify);

        string postData = "InvoiceNumber=" + invoiceNumber +
                       "&InvoiceDate=" + invoiceDate +
                       "&MerchantCode=" + merchantCode +
                       "&TerminalCode=" + terminalCode +
                       "&Amount=" + Amount +
                       "&TimeStamp=" + timeStamp +
                       "&Sign=" + sign;

        byte[] byteArray = Encoding.UTF8.GetBytes(postData);

        //***
        HttpWebRequest request = myHttpWebRequest;
        request.Method = "POST";
        request.ContentType = "application/x-www-form-urlencoded";
        request.ContentLength = byteArray.Length;
        // اضافه کردن پارامترها به صفحه
        request.GetRequestStream().Write(byteArray, 0, byteArray.Length);

        // دریافت پاسخ از بانک
        var myHttpWebResponse = (HttpWebResponse)myHttpWebRequest.GetResponse();

        var responseStream = new StreamReader(myHttpWebResponse.GetResponseStream());
        string resultXml = responseStream.ReadToEnd();

        XmlDocument BankResult = new XmlDocument();
        BankResult.XmlResolver = null;
        BankResult.LoadXml(resultXml);



        // استخراج نتیجه برگشتی
        XmlElement eleResult = (XmlElement)BankResult.SelectSingleNode("//result");


        IsSuccess = Convert.ToBoolean(eleResult.InnerText);
        return IsSuccess;

    }
    /// <summary>
    /// Works like VerifyPayment but posts to the refund URL. It inserts 1004 between amount and
    /// timestamp in the signed text and sends the same value as the action field; the two must stay
    /// identical.
    /// </summary>
    private bool DoRefund(string invoiceNumber, string invoiceDate, String merchantCode, String terminalCode, string PrivateKey)
    {
        bool IsSuccess = false;
        string Amount;

        Amount = ViewState["Amount"].ToString();

        string timeStamp = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");

        #region generate sign data
        //generate sign data
        var rsa = new RSACryptoServiceProvider();

        rsa.FromXmlString(PrivateKey);

        string signData = "#" + merchantCode + "#" + terminalCode + "#" + invoiceNumber + "#" + invoiceDate + "#" +
                      Amount + "#1004#" + timeStamp + "#";

        var signByte = rsa.SignData(Encoding.UTF8.GetBytes(signData), new SHA1CryptoServiceProvider());

        var sign = Convert.ToBase64String(signByte);

        #endregion


        // توليد درخواست
        HttpWebRequest myHttpWebRequest = (HttpWebRequest)WebRequest.Create(PasargadPayment.PepRefund);

        string postData = "InvoiceNumber=" + invoiceNumber +
                       "&InvoiceDate=" + invoiceDate +
                       "&MerchantCode=" + merchantCode +
                       "&TerminalCode=" + terminalCode +
                       "&Amount=" + Amount +
                       "&action=1004" +
                       "&TimeStamp=" + timeStamp +
                       "&Sign=" + sign;

        byte[] byteArray = Encoding.UTF8.GetBytes(postData);

        //***
        HttpWebRequest request = myHttpWebRequest;
        request.Method = "POST";
        request.ContentType = "application/x-www-form-urlencoded";
        request.ContentLength = byteArray.Length;
        // اضافه کردن پارامترها به صفحه
        request.GetRequestStream().Write(byteArray, 0, byteArray.Length);

        // دریافت پاسخ از بانک
        var myHttpWebResponse = (HttpWebResponse)myHttpWebRequest.GetResponse();

        var responseStream = new StreamReader(myHttpWebResponse.GetResponseStream());
        string resultXml = responseStream.ReadToEnd();

        XmlDocument BankResult = new XmlDocument();
        BankResult.XmlResolver = null;
        BankResult.LoadXml(resultXml);



        // استخراج نتیجه برگشتی
        XmlElement eleResult = (XmlElement)BankResult.SelectSingleNode("//result");


        IsSuccess = Convert.ToBoolean(eleResult.InnerText);
        return IsSuccess;

    }
    /// <summary>
    /// Returns the PeymentTypeCode of the first e-payment type row for the school in ViewState. It
    /// returns 0 when there is no such row and when any error occurs, because the catch is empty.
    /// </summary>
    public int GetEPaymentTypeCode()
    {
        string connectionString = ConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int TypeCode = 0;
        SqlConnection conn = new SqlConnection(connectionString);
        SqlCommand cmd = new SqlCommand(
                          "Select PeymentTypeCode From PaymentTypes Where (EPayment = 1) And (SchoolID=@SchoolID) ",
                          conn);
        cmd.CommandType = CommandType.Text;
        cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            conn.Open();
            SqlDataReader rst = cmd.ExecuteReader();
            // GetInt32 needs the column to hold an integer. Any other type throws, and the method
            // then returns 0.
            if (rst.Read())
                TypeCode = rst.GetInt32(0);
            rst.Close();
        }
        catch
        {

        }
        finally
        {
            conn.Close();

        }
        return TypeCode;
    }
}
