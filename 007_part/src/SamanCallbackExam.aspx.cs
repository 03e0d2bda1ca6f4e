/*
 * Handles the browser's return from a bank payment gateway for an exam fee. It reads RefNum,
 * ResNum and State from the request, loads the order for ResNum through GetStdInfoByOrderID, and
 * keeps the order's school, registration code, amount and gateway id in ViewState for the later
 * steps. It then reads the merchant settings for that gateway, and when State is "OK" it verifies
 * the reference number through the SEP2 web service and compares the returned amount with the
 * order amount. Only a result with no error goes on to Confirm_EPayments, the SetExamPayment
 * procedure and OK_ExamRegistration, in that order, and the labels show the outcome.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using System.Security.Cryptography.X509Certificates;

public partial class Guest_SamanCallbackExam : System.Web.UI.Page
{

    #region Fields

    private string Description = "پرداخت اینترنتی هزینه آزمون";

    private string SchlCode;
    private int PaymentTypeCode;
    private DateTime PaymentDate;
    private int GroupID;
    private string stdCode;
    private int TermCode;
    /// <summary>
    /// Its Confirm_EPayments, GetAccountIDForGetway and OK_ExamRegistration calls carry out the
    /// steps taken after a successful verification.
    /// </summary>
    Students std = new Students();
    /// <summary>
    /// Supplies the gateway property string that Page_Load splits into MerchantID and SEPPass.
    /// </summary>
    MyWebSite myweb = new MyWebSite();
    /// <summary>
    /// Holds a coloured HTML paragraph built from the verification outcome; it is set only inside
    /// the State handling and otherwise stays empty.
    /// </summary>
    public string message = String.Empty;

    /// <summary>
    /// Working copies of RefNum and ResNum; on failure paths they are overwritten with user-facing
    /// text instead of the numbers.
    /// </summary>
    public string t_strRefNum = string.Empty;
    public string t_strResNum = string.Empty;
    /// <summary>
    /// Order amount taken from ViewState and compared with the amount that verifyTransaction
    /// returns.
    /// </summary>
    public double t_lAmount;

    #endregion

    #region Properties

    /// <summary>
    /// Typed access to the request's profile, cast from Context.Profile.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    /// <summary>
    /// Typed access to the application object, cast from Context.ApplicationInstance.
    /// </summary>
    protected ASP.global_asax ApplicationInstance
    {
        get { return (ASP.global_asax)Context.ApplicationInstance; }
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// Raw request values; Status holds the State parameter, and verification is tried only when it
    /// equals "OK".
    /// </summary>
    public string RefNum;
    public string ResNum;
    public string Status;

    private SamanPayment samanpayment = new SamanPayment();

    /// <summary>
    /// Runs the whole callback on each load, with no postback check, so every request repeats the
    /// lookup, the verification and the recording.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {

        RefNum = Request.Params["RefNum"];
        ResNum = Request.Params["ResNum"];
        Status = Request.Params["State"];

        ViewState["RefNum"] = RefNum;
        ViewState["ResNum"] = ResNum;
        ViewState["PayOrderId"] = ResNum;
        string Connectionstring = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;

        SqlConnection DBConnection = new SqlConnection(Connectionstring);


        try
        {
            // Reads only the first row for the order id; when no row comes back the page shows the
            // incomplete-order message and stops.
            SqlCommand Cmd = new SqlCommand("GetStdInfoByOrderID", DBConnection);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@OrderID", ResNum);

            DBConnection.Open();
            SqlDataReader Sdr = Cmd.ExecuteReader();
            if (Sdr.Read())
            {
                ViewState["NCode"] = Sdr["NCode"];
                ViewState["SchoolID"] = Sdr["SchoolID"];
                ViewState["RegCode"] = Sdr["RegisterCode"];
                ViewState["Amount"] = Sdr["Amount"];
                ViewState["GetID"] = Sdr["GetID"];
                Sdr.Close();
            }
            else
            {
                lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
                lblMessage.Visible = true;
                DBConnection.Close();
                return;
            }
            DBConnection.Close();
        }

        catch (SqlException Ex)
        {
            lblMessage.Text = "خطاي پايگاه داده: " + Ex.Message;
            lblMessage.Visible = true;
        }

        catch (Exception Ex)
        {
            lblMessage.Text = Ex.Message;
            lblMessage.Visible = true;
        }

        lblMessage.Visible = true;

        DBConnection.Close();
        // Columns returned as SQL NULL are stored in ViewState as DBNull.Value; if any of these
        // four is null, processing stops before the gateway is contacted.
        if (ViewState["SchoolID"] == DBNull.Value ||
            ViewState["RegCode"] == DBNull.Value ||
            ViewState["Amount"] == DBNull.Value ||
            ViewState["GetID"] == DBNull.Value)
        {
            lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
            lblMessage.Visible = true;
            return;
        }
        if (ViewState["GetID"] != null)
        {
            // Settings are separated by '%' and each value is taken after the last '=', so
            // "MerchantID=123%Password=abc" gives MerchantID "123" and SEPPass "abc".
            string[] props = myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"])).Split('%');
            foreach (var prop in props)
            {
                if (prop.IndexOf("MerchantID") >= 0) MerchantID = prop.Substring(prop.LastIndexOf('=') + 1);
                if (prop.IndexOf("Password") >= 0) SEPPass = prop.Substring(prop.LastIndexOf('=') + 1);
            }
        }

        // Parsed from the stored value's string form, so a stored 500000 becomes 500000.0.
        t_lAmount = double.Parse(ViewState["Amount"].ToString());

        bool isError = true;
        string returnMessage = string.Empty;

        // Installs the certificate rule before the SOAP proxy makes any call; see
        // BypassCertificateError for what it accepts.
        BypassCertificateError();
        //ایجاد نمونه از کلاس وب سرویس تائید پرداخت
        SEP2.PaymentIFBinding srv = new SEP2.PaymentIFBinding();

        double retVal;
        if (Status == "OK")
        {
            // Placeholder that verifyTransaction replaces; it remains only if the call throws, and
            // then the catch sets the message.
            retVal = -1000;

            t_strRefNum = RefNum;
            t_strResNum = ResNum;

            // An empty RefNum skips verification altogether and leaves isError true.
            if (t_strRefNum.Equals(string.Empty))
            {
                isError = true;

                returnMessage = "گويا خريد شما توسط بانک تاييد شده است اما رسيد ديجيتالي شما تاييد نگشت";
                t_strResNum = "مشکلي در فرايند رزرو خريد شما پيش آمده است";
            }
            else
            {
                try
                {
                    BypassCertificateError();

                    //وضعیت تائید پرداخت ارسال گردیده را از بانک دریافت نموده و در متغیر چاپ نمایش می دهیم
                    retVal = srv.verifyTransaction(t_strRefNum, MerchantID);

                    // A positive result is the transferred amount and is folded into case 1. A
                    // zero or negative result is cast to int and picks a code case, and 0 or any
                    // code not listed falls to default. For example, 120000 goes to case 1 and -4
                    // goes to case -4.
                    double resultCase = retVal;
                    if (resultCase > 0)
                    {
                        resultCase = 1;
                    }

                    switch (((int)resultCase))
                    {
                        case 1:
                            // With an order amount of 100000: a return of 90000 is an error,
                            // 100000 succeeds, and 150000 succeeds with a message that quotes
                            // 150000.
                            if (retVal < t_lAmount)
                            {
                                //مبلغ انتقالي کمتر از مبلغ کل فاکتور مي باشد
                                returnMessage = "مبلغ انتقالي کمتر از مبلغ کل فاکتور ميباشد";
                                isError = true;
                            }
                            else
                                if (retVal.Equals(t_lAmount))
                                {
                                    isError = false;
                                    returnMessage = "بانک صحت رسيد ديجيتالي شما را تصديق نمود. فرايند خريد تکميل گشت";
                                }
                                else
                                    if (retVal > t_lAmount)
                                    {
                                        isError = false;
                                        returnMessage = string.Format("خريد شما تاييد و نهايي گشت اما مبلغ انتقالي {0} ريال بيش از مبلغ خريد ميباشد", retVal);
                                    }

                            break;
                        case -1:
                            //رد تراکنش است - پارامتر های ارسال شده صحیح نمی باشد و لازم است اسناد تراکنش بررسی شوند
                            isError = true;
                            returnMessage = "بروز خطا درهنگام بررسي صحت رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                            break;
                        case -2:
                            //: رد تراکنش است - امکان انجام تراکنش مورد درخواست برای پذیرنده وجود ندارد
                            isError = true;
                            returnMessage = "بروز خطا در هنگام تاييد رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                            break;
                        case -3:
                            //رد تراکنش است - یکی از پارامتر های ارسالی دارای اشکال است
                            isError = true;
                            returnMessage = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                            break;
                        case -4:
                            //:کلمه عبور یا کد فروشنده اشتباه است
                            isError = true;
                            returnMessage = "خطاي دروني سيستم درهنگام بررسي صحت رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                            break;
                        case -5:
                            //رد تراکنش است - پارامتر های ارسالی با ساختار پارامتر های مورد نیاز وب سرویس سازگار نیست
                            isError = true;
                            returnMessage = "خطاي دروني سيستم درهنگام بررسي صحت رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                            break;
                        case -7:
                            //رد تراکنش است - Security Authorization ارسال خالی پارامتر
                            isError = true;
                            returnMessage = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                            break;
                        case -8:
                            //.رد تراکنش است - طول پارامتر های ارسالی بیشتر از حد مجاز است
                            isError = true;
                            returnMessage = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                            break;
                        case -9:
                            //رد تراکنش است - وجود کاراکتر های غیر مجاز در مبلغ سند
                            isError = true;
                            returnMessage = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                            break;
                        case -10:
                            //رد تراکنش است - پارامتر های رسیده بصورت کامل ارسال نشده اند
                            isError = true;
                            returnMessage = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                            break;
                        case -11:
                            //رد تراکنش است - پارامتر های رسیده از نظر تعداد ارسال نشده اند
                            isError = true;
                            returnMessage = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                            break;
                        default:
                            isError = true;
                            returnMessage = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                            break;
                    }
                }
                catch (Exception Ex)
                {
                    //Exception while doing Verify
                    isError = true;
                    // Any exception from the web service call, including one from certificate
                    // validation, marks an error and shows the exception text inside a
                    // left-to-right div.
                    returnMessage = "سرور بانک براي تاييد رسيد ديجيتالي در دسترس نيست<br><br>"
                                  + @"<div dir ='ltr' align='left'>" + Ex.Message + "</div>";
                }
            }
            // Tests the same condition as the check before verification, so for an empty RefNum
            // this message replaces the earlier one.
            if (t_strRefNum.Equals(string.Empty))
            {
                isError = true;
                returnMessage = "گويا فرايند انتقال وجه با موفقيت انجام شده است اما فرايند تاييد رسيد ديجيتالي با خطا مواجه گشت";
                t_strRefNum = "مشکلي در خريد شما پيش آمده است";
            }
            if (isError)
            {
                // Error text is followed directly by the raw Status value; a successful result is
                // shown in green without it.
                message =
                String.Format(
                    "<P><font color=\"#DD0000\">{0}{1}</font></P>",
                    returnMessage, Status);
            }
            else
            {
                message = String.Format("<P><font color=\"#009900\">{0}</font></P>", returnMessage);
            }
        }
        else
        {
            // Status comes from the request and is echoed into the page, so it is HTML-encoded
            // here.
            returnMessage = String.Format("{0} متاسفانه بانک خريد شما را تاييد نکرده است", Server.HtmlEncode(Status));
            isError = true;
            t_strRefNum = "خريد شما تاييد نگشته است";
            t_strResNum = String.Format("ديگر معتبر نيست {0} شماره خريد", ResNum);
            message = String.Format("<P><font color=\"#ff3300\">{0}</font></P>", returnMessage);
        }

        // An empty ResNum replaces the outcome with a connection error. Otherwise the payment is
        // recorded only when isError is false and Confirm_EPayments, called with ResNum as an int
        // and with RefNum, returns true.
        if (ResNum.Equals(string.Empty))
        {
            returnMessage = "خطا در برقراری ارتباط با بانک";
            isError = true;
        }

        else
            if (!isError)
            {
                //تغيير وضعيت پرداخت در سيستم
                if (std.Confirm_EPayments(Convert.ToInt32(ResNum), RefNum))
                {

                    // A new connection is built for the payment insert because the lookup
                    // connection was already closed.
                    Connectionstring = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
                    DBConnection = new SqlConnection(Connectionstring);

                    try
                    {
                        // GetEPaymentTypeCode returns 0 when the school has no electronic payment
                        // type or the lookup fails, and that 0 is passed on unchanged.
                        PaymentTypeCode = GetEPaymentTypeCode();
                        // The Guid constructor throws if SchoolID is not in GUID form; the general
                        // handler below catches it and shows the message.
                        var SchoolID = new Guid(ViewState["SchoolID"].ToString());

                        SqlCommand Cmd = new SqlCommand("SetExamPayment", DBConnection);
                        Cmd.CommandType = CommandType.StoredProcedure;
                        Cmd.Parameters.AddWithValue("@StdCode", ViewState["RegCode"]);
                        Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                        Cmd.Parameters.AddWithValue("@Cost", ViewState["Amount"]);
                        Cmd.Parameters.AddWithValue("@PaymentTypeCode", PaymentTypeCode);
                        // ResNum is sent as both DocNumber and ReferenceBank, and RefNum is not
                        // passed to this procedure.
                        Cmd.Parameters.AddWithValue("@DocNumber", ResNum);
                        Cmd.Parameters.AddWithValue("@ReferenceBank", ResNum);
                        Cmd.Parameters.AddWithValue("@ConfirmPayment", true);
                        Cmd.Parameters.AddWithValue("@Description", Description);
                        Cmd.Parameters.AddWithValue("@PaymentDate", System.DateTime.Now.Date);
                        // The account is chosen by school and gateway.
                        Cmd.Parameters.AddWithValue("@Account_Ref", std.GetAccountIDForGetway(SchoolID, Convert.ToInt32(ViewState["GetID"])));

                        // OK_ExamRegistration runs only after this insert succeeds; an exception
                        // here goes to the catch blocks and the registration status is left
                        // unchanged.
                        DBConnection.Open();
                        Cmd.ExecuteNonQuery();
                        DBConnection.Close();

                        //نمایش پيغامهاي انجام پرداخت
                        lblAuthority.Text = "كد مرجع تراكنش: " + ResNum;
                        // Replaced later by the final assignment of returnMessage to lblResult, so
                        // the page shows the verification message instead.
                        lblResult.Text = "پرداخت شما با موفقيت انجام شد.";

                        // تغيير وضعيت دانش آموز به ثبت نام شده در آزمون

                        std.OK_ExamRegistration(Convert.ToInt32(ViewState["RegCode"]), Guid.Parse(ViewState["SchoolID"].ToString()));

                    }

                    catch (SqlException)
                    {
                        lblMessage.Text = "خطاي پايگاه داده";
                    }

                    catch (Exception Ex)
                    {
                        lblMessage.Text = Ex.Message;
                    }
                    lblMessage.Visible = true;

                    DBConnection.Close();
                }
                else
                {
                    // Confirm_EPayments returned false, so no payment record is written and the
                    // registration status is not changed.
                    returnMessage = "خطايي در ثبت خريد بوجود آمد. لطفا با پشتيباني تماس گيريد";
                    lblMessage.Text = returnMessage;
                }
            }

        //نمایش پيغامهاي انجام پرداخت
        lblResult.Text = returnMessage;

        lblMessage.Visible = true;

    }
    #endregion

    #region Functions

    //Method: GetEPaymentTypeCode
    public int GetEPaymentTypeCode()
    {
        // Null only when the order lookup never stored a SchoolID, for example after a database
        // error.
        if (ViewState["SchoolID"] == null)
        {
            return (0);
        }

        //جستجوي فرم پرداخت هاي الکترونيکي
        string Connectionstring = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int nRetVal = 0;
        SqlConnection DBConnection = new SqlConnection(Connectionstring);
        // Reads only the first matching row; the column name is spelled PeymentTypeCode, as in the
        // query.
        SqlCommand Cmd = new SqlCommand("Select PeymentTypeCode From PaymentTypes Where (EPayment = 1) And (SchoolID=@SchoolID) ", DBConnection);
        Cmd.CommandType = CommandType.Text;
        Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);

        try
        {
            DBConnection.Open();

            // GetInt32 throws if the column is not an int; the empty catch turns that, or any
            // connection failure, into a result of 0.
            SqlDataReader Sdr = Cmd.ExecuteReader();

            if (Sdr.Read())
            {
                nRetVal = Sdr.GetInt32(0);
            }
            Sdr.Close();
        }
        catch
        {
        }
        finally
        {
            // Closes the connection on every path, while the reader is closed only when the read
            // succeeds.
            DBConnection.Close();
        }
        return (nRetVal);
    }
    //Method: GetEPaymentTypeCode
    #endregion

    #region Methods

    //متد بالاگذاري گواهينامه
    private void BypassCertificateError()
    {
        // Accepts a server certificate only when SslPolicyErrors is None. The callback is static
        // on ServicePointManager, so it replaces any earlier callback for every HTTPS request in
        // the application domain, and calling it again only reinstalls the same rule.
        ServicePointManager.ServerCertificateValidationCallback =
            delegate (
                          object sender1,
                          X509Certificate certificate,
                          X509Chain chain,
                          System.Net.Security.SslPolicyErrors sslPolicyErrors)
            {
                return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
            };
    }
    #endregion

    /// <summary>
    /// Filled from the gateway settings in Page_Load; verifyTransaction receives MerchantID
    /// together with RefNum, and SEPPass is not passed to any call here.
    /// </summary>
    public string MerchantID = "";
    public string SEPPass = "";
}
