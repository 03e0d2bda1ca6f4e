/*
 * Handles the customer's return from the Saderat payment gateway for an online tuition
 * registration payment. Page_Load reads the gateway's referenceId, paymentId and resultCode, loads
 * the order's student, school, registration, amount and gateway by paymentId, and pulls that
 * gateway's merchant settings. When the result code is 100 it asks the gateway's verify service to
 * confirm the reference and compares the returned amount with the stored order amount; any other
 * code only picks a message. A confirmed payment is marked through Students, FillReqFlds gathers
 * the remaining columns, and insert_Payments records the row before the student and registration
 * are approved and the admin is notified. ViewState carries the order data between these methods
 * within the request, and lblResult always ends holding the outcome text.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Net;

public partial class Guest_SaderatCallbackReg : System.Web.UI.Page
{
    private SaderatPayment saderatpayment = new SaderatPayment();
    public string MerchantID = "";
    public string SADPass = "";

    #region A

    private string Description = "پرداخت اینترنتی شهریه";
    private Students std = new Students();
    private MyWebSite myweb = new MyWebSite();
    public string message = string.Empty;
    public string t_strRefNum = string.Empty;
    public string t_strResNum = string.Empty;

    /// <summary>
    /// These six fields stay at their defaults until FillReqFlds fills them, and Page_Load reads
    /// them only after calling it.
    /// </summary>
    private string SchlCode;
    private Int32 PaymentTypeCode;
    private DateTime PaymentDate;
    private Int32 GroupID;
    private string stdCode;
    private Int32 TermCode;


    #endregion

    /// <summary>
    /// Filled from the request and the order lookup on every load, so the values never carry over
    /// from an earlier request.
    /// </summary>
    public double t_lAmount;
    public string RefNum;
    public string ResNum;
    public string Status;

    protected void Page_Load(object sender, EventArgs e)
    {
        //********************************** دریافت با روش پست و بازگشت به سمت پرداختیار

        RefNum = Request.Params["referenceId"];
        // paymentId is the order number the gateway echoes back; it keys the order lookup and the
        // Confirm_EPayments call, and is parsed as an Int32 there.
        ResNum = Request.Params["paymentId"];
        Status = Request.Params["resultCode"];

        // ViewState serves as per-request storage shared with FillReqFlds and GetEPaymentTypeCode,
        // which read NCode and SchoolID from it instead of taking parameters.
        ViewState["referenceId"] = RefNum;
        ViewState["paymentId"] = ResNum;
        ViewState["PayOrderID"] = ResNum;

        #region علامت گذاری پرداخت اینترنتی
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection connection = new SqlConnection(connectionString);
        try
        {
            // GetStdInfoByOrderID must return the order row; only the first row is read, and its
            // columns fill the ViewState keys checked below.
            SqlCommand command = new SqlCommand("GetStdInfoByOrderID", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@OrderID", ResNum);
            connection.Open();
            SqlDataReader reader = command.ExecuteReader();
            if (reader.Read())
            {
                ViewState["NCode"] = reader["NCode"];
                ViewState["SchoolID"] = reader["SchoolID"];
                ViewState["RegCode"] = reader["RegisterCode"];
                ViewState["Amount"] = reader["Amount"];
                ViewState["GetID"] = reader["GetID"];
                reader.Close();
            }
            else
            {
                lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
                lblMessage.Visible = true;
                // Closing here as well as after the try is harmless, because Close on an already
                // closed SqlConnection does nothing.
                connection.Close();
                return;
            }
            connection.Close();
        }
        catch (SqlException ex)
        {
            lblMessage.Text = "خطاي پايگاه داده: " + ex.Message;
        }
        catch (Exception ex)
        {
            lblMessage.Text = ex.Message;
        }
        lblMessage.Visible = true;
        connection.Close();

        // Catches the case where a database exception was handled above and ViewState was never
        // filled, so the page stops before any gateway call.
        if (ViewState["NCode"] == null || ViewState["SchoolID"] == null || ViewState["RegCode"] == null || ViewState["Amount"] == null || ViewState["GetID"] == null)
        {
            lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
            lblMessage.Visible = true;
            return;
        }
        #endregion

        if (ViewState["GetID"] != null)
        {
            // The gateway properties come back as one string of name=value pairs separated by '%'.
            // For example "MerchantID=abc%Password=xyz" yields MerchantID "abc" and SADPass "xyz",
            // since each value is the text after the last '=' in its piece.
            string[] Getprops = myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"])).Split('%');
            foreach (string w in Getprops)
            {
                if (w.IndexOf("MerchantID") >= 0)
                {
                    MerchantID = w.Substring(w.LastIndexOf('=') + 1);
                }
                if (w.IndexOf("Password") >= 0)
                {
                    SADPass = w.Substring(w.LastIndexOf('=') + 1);
                }
            }
        }

        // Converted to a double so it can be compared with the long amount that verify returns.
        t_lAmount = double.Parse(ViewState["Amount"].ToString());
        bool isError = true;
        string message = string.Empty;

        // Only status 100 leads to a verify call; every other status just selects a message and
        // leaves isError true.
        if (Status == "100")
        {
            try
            {
                Saderat.verifyRequest request = new Saderat.verifyRequest();
                request.merchantId = MerchantID;
                request.referenceNumber = RefNum;
                Saderat.MerchantService service = new Saderat.MerchantService();
                // Must run before service.verify so the callback is in place for the HTTPS call;
                // ServicePointManager is process-wide, so the callback applies to every outgoing
                // request in the application, and it accepts a certificate only when there are no
                // policy errors.
                BypassCertificateError();
                long result = service.verify(request);

                // A non-negative result is the verified amount. If the order holds 1500000 and
                // verify returns 1500000, the payment succeeds; a return of 1000000 gives the
                // amount mismatch message, and negative values are gateway error codes.
                if (result >= 0 && result == t_lAmount)
                {
                    isError = false;
                    message = "تراکنش پرداخت شما با موفقیت انجام شد";
                }

                else if (result >= 0) { isError = true; message = "مبلغ پرداختی با مبلغ سفارش مطابقت ندارد"; }

                else if (result == -20) { isError = true; message = "وجود کاراکترهای غیر مجاز در درخواست"; }

                else if (result == -30) { isError = true; message = "تراکنش قبلا برگشت خورده است"; }

                else if (result == -50) { isError = true; message = "طول رشته درخواست غیر مجاز است"; }

                else if (result == -51) { isError = true; message = "خطا در درخواست"; }

                else if (result == -80) { isError = true; message = "تراکنش مورد نظر یافت نشد"; }

                else if (result == -81) { isError = true; message = "خطای داخلی بانک"; }

                else if (result == -90) { isError = true; message = "تراکنش قبلا تائید شده است"; }

            }
            catch (Exception ex)
            {
                // Any failure while calling the service, including a network or certificate error,
                // ends as a failed payment with the exception text shown.
                isError = true;
                message = "خطایی رخ داده است: " + ex.Message;
            }
        }
        else
        {
            switch (Status)
            {
                case "110": isError = true; message = "انصراف دارنده کارت"; break;
                case "120": isError = true; message = "موجودی حساب کافی نیست"; break;
                case "130": isError = true; message = "اطلاعات کارت اشتباه است"; break;
                case "131": isError = true; message = "رمز کارت اشتباه است"; break;
                case "132": isError = true; message = "کارت مسدود شده است"; break;
                case "133": isError = true; message = "کارت منقضی شده است"; break;
                case "140": isError = true; message = "زمان مورد نظر به پایان رسیده است"; break;
                case "150": isError = true; message = "خطای داخلی بانک"; break;
                case "160": isError = true; message = "خطا در اطلاعات CVV2 یا ExpDate"; break;
                case "166": isError = true; message = "بانک صادر کننده کارت شما مجوز انجام تراکنش را صادر نکرده است"; break;
                case "200": isError = true; message = "مبلغ تراکنش بیشتر از سقف مجاز برای هر تراکنش است"; break;
                case "201": isError = true; message = "مبلغ تراکنش بیشتر از سقف مجاز در روز است"; break;
                case "202": isError = true; message = "مبلغ تراکنش بیشتر از سقف مجاز در ماه است"; break;
                // An unlisted status leaves message empty and isError true, so nothing is recorded
                // and lblResult shows empty text.
                default: break;
            }
        }

        if (ResNum.Equals(string.Empty))
        {
            message = "خطا در برقراری ارتباط با بانک";
            isError = true;
        }
        else
        {
            // The payment is recorded only when verify succeeded and Confirm_EPayments then
            // returns true for the order and reference.
            if (isError == false)
            {
                if (std.Confirm_EPayments(Convert.ToInt32(ResNum), RefNum))
                {

                    #region ثبت پرداخت آنلاین

                    SqlConnection conn = new SqlConnection(connectionString);

                    try
                    {
                        // A SchoolID that is not a valid GUID throws here, reaching the general
                        // catch before anything is inserted.
                        Guid SchoolID = new Guid(ViewState["SchoolID"].ToString());
                        Guid myGuid = System.Guid.NewGuid();
                        // Must run before the parameters are built, because it sets ViewState
                        // PaymentCode and the PaymentTypeCode, PaymentDate, SchlCode, GroupID,
                        // stdCode and TermCode fields used below.
                        FillReqFlds(ViewState["NCode"].ToString(), Convert.ToInt32(ViewState["RegCode"].ToString()));
                        SqlCommand cmd = new SqlCommand("insert_Payments", conn);
                        cmd.CommandType = CommandType.StoredProcedure;
                        cmd.Parameters.AddWithValue("@PaymentCode", ViewState["PaymentCode"]);
                        cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                        cmd.Parameters.AddWithValue("@SchlCode", SchlCode);
                        cmd.Parameters.AddWithValue("@PeymentTypeCode", PaymentTypeCode);
                        cmd.Parameters.AddWithValue("@PaymentAmount", ViewState["Amount"]);

                        //******** این ارجاع بانکی می باشد که شماره شناسایی تراکنش می باشد نه شماره مرجع تراکنش که برای استعلام هم استفاده می شود

                        cmd.Parameters.AddWithValue("@DocNumber", RefNum);


                        cmd.Parameters.AddWithValue("@PaymentDate", PaymentDate);
                        cmd.Parameters.AddWithValue("@Description", Description);
                        cmd.Parameters.AddWithValue("@Sent", 3);
                        cmd.Parameters.AddWithValue("@IsLone", 0);
                        cmd.Parameters.AddWithValue("@GroupID", GroupID);
                        cmd.Parameters.AddWithValue("@stdCode", stdCode);
                        cmd.Parameters.AddWithValue("@TermCode", TermCode);
                        cmd.Parameters.AddWithValue("@RegisterCode", Convert.ToInt32(ViewState["RegCode"].ToString()));

                        //******** این ارجاع بانکی می باشد که شماره شناسایی تراکنش می باشد نه شماره مرجع تراکنش که برای استعلام هم استفاده می شود

                        cmd.Parameters.AddWithValue("@ReferenceBank", RefNum);

                        cmd.Parameters.AddWithValue("@ConfirmPayment", 1); //علامت گذاری پرداخت هایی که مددجو در سایت انجام می دهد
                        cmd.Parameters.AddWithValue("@FromWeb", 1);  //علامت این که از طریق وب واسط ثبت شده

                        //پیدا کردن کد حساب پرداخت هایی که مددجو در سایت انجام می دهد
                        //این فیلد برای پرداخت هایی هست که از طریق اینترنت صورت می گیرند
                        cmd.Parameters.AddWithValue("@Account_Ref", std.GetAccountIDForGetway(SchoolID, Convert.ToInt32(ViewState["GetID"])));

                        // A fresh GUID per insert, so each recorded web payment gets its own
                        // @WebID.
                        cmd.Parameters.AddWithValue("@WebID", myGuid);
                        conn.Open();
                        cmd.ExecuteNonQuery();

                        lblAuthority.Text = "كد مرجع تراكنش: " + RefNum;

                        if (Session["GuestMsg"] != null)
                        {
                            message = "پرداخت شما با موفقيت انجام شد." + "<br />" + Session["GuestMsg"].ToString() + "<br />کد تراکنش: " + ResNum;
                        }
                        else
                        {
                            message = "پرداخت شما با موفقيت انجام شد." + "<br />کد تراکنش: " + RefNum;
                        }

                        // These three calls run only after the insert succeeded; if one throws,
                        // the payment row already exists but the catch replaces the success
                        // message with the failure text.
                        std.OK_StudentsWithNCode(ViewState["NCode"].ToString(), Guid.Parse(ViewState["SchoolID"].ToString()));
                        std.OK_Registration(Convert.ToInt32(ViewState["RegCode"]), Guid.Parse(ViewState["SchoolID"].ToString()));
                        std.SendRegNotifyToAdmin(ViewState["SchoolID"].ToString(), ViewState["RegCode"].ToString(), RefNum, ViewState["Amount"].ToString());
                        conn.Close();
                    }
                    catch (SqlException)
                    {
                        lblMessage.Text = "خطاي پايگاه داده";
                        message = "خطايي در ثبت خريد بوجود آمد. لطفا با پشتيباني تماس گيريد";
                    }
                    catch (Exception ex)
                    {
                        lblMessage.Text = ex.Message;
                        message = "خطايي در ثبت خريد بوجود آمد. لطفا با پشتيباني تماس گيريد";
                    }

                    // Makes the label visible on both the success and error paths, and the
                    // repeated Close is harmless.
                    lblMessage.Visible = true;
                    conn.Close();
                }
                else
                {
                    message = "خطايي در ثبت خريد بوجود آمد. لطفا با پشتيباني تماس گيريد";
                    lblMessage.Text = message;
                }
                #endregion
            }
        }
        // message here is the local declared in Page_Load, which hides the public field of the
        // same name.
        lblResult.Text = message;
        lblMessage.Visible = true;
    }

    public Int32 GetEPaymentTypeCode()
    {
        // Without a loaded order there is no school to filter by, so 0 is returned without
        // touching the database.
        if (ViewState["SchoolID"] == null)
        {
            return 0;
        }
        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        Int32 result = 0;
        SqlConnection conn = new SqlConnection(connectionString);
        SqlCommand cmd = new SqlCommand("Select PeymentTypeCode From PaymentTypes Where (EPayment = 1) And (SchoolID=@SchoolID) ", conn);
        cmd.CommandType = CommandType.Text;
        cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            // Only the first matching row is used; with no payment type flagged as EPayment for
            // the school, or on any exception, the method returns 0.
            if (reader.Read())
            {
                result = reader.GetInt32(0);
            }
            reader.Close();
        }
        catch
        {
        }
        finally
        {
            conn.Close();
        }
        return result;
    }

    public Int32 GetMinPaymentCode()
    {
        // Passes the table name "WPayments" to std.GetLastTableID, and FillReqFlds stores the
        // returned value as the new row's @PaymentCode.
        return std.GetLastTableID("WPayments");
    }

    private void BypassCertificateError()
    {
        ServicePointManager.ServerCertificateValidationCallback = delegate(object sender1, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        };
    }

    public void FillReqFlds(string NCode, int RegisterCode)
    {
        // ViewState PaymentCode is written here and read back by Page_Load as the @PaymentCode
        // parameter.
        ViewState["PaymentCode"] = GetMinPaymentCode();
        PaymentTypeCode = GetEPaymentTypeCode();
        // Keeps only the date in server local time; a callback at 14:30 stores midnight of the
        // same day.
        PaymentDate = System.DateTime.Now.Date;
        //مانده ها عبارتند از
        //'GroupID'                 از طریق گرفتن کد ملی و کد ثبت نام بدست می آوریم
        //'stdCode'                 از طریق گرفتن کد ملی و کد ثبت نام بدست می آوریم
        //'TermCode'                از طریق گرفتن کد ملی و کد ثبت نام بدست می آوریم

        string connectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);
        SqlCommand cmd;
        SqlDataReader reader;
        try
        {
            //GetStdInfo
            cmd = new SqlCommand("Select SchlCode,GroupID,stdCode,TermCode From RegisterReportView  where (NCode=@NCode) and (RegisterCode=@RegisterCode) and (SchoolID=@SchoolID) ", conn);
            // The row is matched by national code, register code and school together, with NCode
            // and SchoolID read from ViewState. When no row matches, SchlCode, GroupID, stdCode
            // and TermCode keep whatever values they already hold.
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.AddWithValue("@NCode", ViewState["NCode"].ToString());
            cmd.Parameters.AddWithValue("@RegisterCode", RegisterCode);
            cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
            conn.Open();
            reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                // GetString and GetInt32 throw on NULL or mistyped columns; the catch below then
                // shows the error while the fields keep the values set before the failure.
                SchlCode = reader.GetString(0);
                GroupID = reader.GetInt32(1);
                stdCode = reader.GetString(2);
                TermCode = reader.GetInt32(3);
            }
            reader.Close();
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
            // The finally block closes the connection on every path, including when the query
            // throws.
            conn.Close();
        }
    }
}
