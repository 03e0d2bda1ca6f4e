/*
 * Handles the bank's return to the site after an online tuition payment and, when the bank reports
 * success, records the payment and approves the student. Page_Load reads RefNum, ResNum and State
 * from the request, loads the order's student, school, registration, amount and gateway from the
 * database, and pulls the merchant ID out of the gateway's property string. It then verifies the
 * reference through the SEP2 proxy and compares the verified sum with the order amount. Only a
 * clean verification leads to Confirm_EPayments, the SetConfirmPaymentWait procedure and the
 * student and wait-list updates. ViewState carries the order data between these steps, and the
 * helper methods reuse the shared conn field.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Net;
using System.Net.Security;
using System.Web.Configuration;
public partial class Students_SamanCallbackWait : System.Web.UI.Page
{
    private string Description = "پرداخت اینترنتی شهریه";
    /// <summary>
    /// Used to confirm the e-payment, look up the gateway account and mark the student and
    /// wait-list entry as OK.
    /// </summary>
    private Students std = new Students();
    /// <summary>
    /// Holds the coloured HTML paragraph built from the verification outcome; red for errors, green
    /// for success.
    /// </summary>
    public string message = string.Empty;
    public string t_strRefNum = string.Empty;
    public string t_strResNum = string.Empty;
    SamanPayment samanpayment = new SamanPayment();
    MyWebSite myweb = new MyWebSite();
    /// <summary>
    /// Shared by Page_Load and both helper methods, each of which assigns a fresh SqlConnection to
    /// it before use.
    /// </summary>
    private SqlConnection conn;
    private SqlCommand Cmd;
    /// <summary>
    /// Order amount from the database, compared against the sum the bank verifies.
    /// </summary>
    public double t_lAmount;
    public string RefNum;
    public string ResNum;
    public string Status;

    protected void Page_Load(object sender, EventArgs e)
    {
        
        RefNum = Request.Params["RefNum"];
        ResNum = Request.Params["ResNum"];
   
        // The bank's status value arrives in the State parameter; only the exact string "OK"
        // counts as success below.
        Status = Request.Params["State"];   

        
        ViewState["RefNum"] = RefNum;
        ViewState["ResNum"] = ResNum;

        // ResNum is the order ID that was sent to the bank, so it doubles as the key for the order
        // lookup.
        ViewState["PayOrderId"] = ResNum;

        string strConnection = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        conn = new SqlConnection(strConnection);
        SqlDataReader dr;

        try
        {
            Cmd = new SqlCommand("GetStdInfoByOrderID", conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@OrderID", ResNum);
            conn.Open();
            dr = Cmd.ExecuteReader();
            if (dr.Read())
            {
                // All five values must be present; the null check after the try relies on these
                // ViewState keys being set only here.
                ViewState["NCode"] = dr["NCode"];
                ViewState["SchoolID"] = dr["SchoolID"];
                ViewState["WaitID"] = dr["RegisterCode"];
                ViewState["Amount"] = dr["Amount"];
                ViewState["GetID"] = dr["GetID"];

                dr.Close();

            }
            else
            {
                // An unknown order stops the page at once, before any verification or database
                // write.
                lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
                lblMessage.Visible = true;
                conn.Close();
                return;
            }
            conn.Close();
        }
        catch (SqlException SqlExc)
        {
            lblMessage.Text = "خطاي پايگاه داده: " + SqlExc.Message;
        }
        catch (Exception exc)
        {
            lblMessage.Text = exc.Message;
        }
        // Runs on every path that gets past the try, so the label shows any error text the catch
        // blocks set.
        lblMessage.Visible = true;
        conn.Close();


        // Also catches the case where the lookup threw, since the ViewState keys were then never
        // filled.
        if (ViewState["NCode"] == null || ViewState["SchoolID"] == null || ViewState["WaitID"] == null || ViewState["Amount"] == null || ViewState["GetID"] == null)
        {
            lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
            lblMessage.Visible = true;
            return;
        }

        string merchantId = "";
        // The gateway properties are '%'-separated key=value pairs; e.g. "MerchantID=ABC%X=Y"
        // splits into two items, and the first yields "ABC" from after its last '='. If several
        // items contain MerchantID, the last one wins.
        string[] props = (myweb.GetGetwayProp(Convert.ToInt32(ViewState["GetID"]))).Split('%');

        foreach (string item in props)
        {
            if (item.IndexOf("MerchantID") >= 0)
            {

                merchantId = item.Substring(item.LastIndexOf('=') + 1);

            }
        }// End loop for each item


        this.t_lAmount = double.Parse(ViewState["Amount"].ToString());

        // Sets the process-wide ServicePointManager callback, so it applies to every outgoing
        // HTTPS call in the application, not just the proxy.
        BypassCertificateError();

        SEP2.PaymentIFBinding proxy = new SEP2.PaymentIFBinding();
        bool isError = false;

        string t_strMessages = string.Empty;

        if (Status == "OK")
        {

            // Starts at a value that is not a success code, so it only turns positive if
            // verifyTransaction returns one.
            double t_tVerResult = -1000;
            t_strRefNum = RefNum;
            t_strResNum = ResNum;

            if (t_strRefNum.Equals(string.Empty))
            {
                isError = true;
                t_strMessages = "گويا خريد شما توسط بانک تاييد شده است اما رسيد ديجيتالي شما تاييد نگشت";
                t_strResNum = "مشکلي در فرايند رزرو خريد شما پيش آمده است";
            }
            else
            {
                try
                {
                    #region "تاييد تراکنش مالي"

                    string t_strTermID = merchantId;  // پذيرنده
                    BypassCertificateError();

                    t_tVerResult = proxy.verifyTransaction(t_strRefNum, t_strTermID);//RefNum

                    // Any positive result is folded into case 1 and treated as the verified sum,
                    // while zero and negatives pick an error case. For example 1200000 goes to
                    // case 1, -3 to case -3 and 0 to default.
                    switch ((int)(t_tVerResult > 0 ? 1 : t_tVerResult))
                    {
                        case 1:
                            // With an order amount of 1200000, a verified 1000000 is an error,
                            // 1200000 is a clean success, and 1500000 succeeds but reports the
                            // extra 1500000 in the message.
                            if (t_tVerResult < t_lAmount) // -----در بین چند خطا تنها به همین خطا در رابطه با مبلغ توجه می شود
                            {
                                t_strMessages = "مبلغ انتقالي کمتر از مبلغ کل فاکتور ميباشد";
                                isError = true;
                            }
                            else if (t_tVerResult.Equals(t_lAmount))
                            {
                                isError = false;
                                t_strMessages = "بانک صحت رسيد ديجيتالي شما را تصديق نمود. فرايند خريد تکميل گشت"; /// بسيار عالي تراکنش موفقيت آميز بود
                            }
                            else if (t_tVerResult > t_lAmount)
                            {
                                isError = false;
                                t_strMessages = string.Format("خريد شما تاييد و نهايي گشت اما مبلغ انتقالي {0} ريال بيش از مبلغ خريد ميباشد", t_tVerResult.ToString());
                            }
                            break;

                        case -1:
                            isError = true;
                            t_strMessages = "بروز خطا درهنگام بررسي صحت رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                            break;

                        case -2:
                            isError = true;
                            t_strMessages = "بروز خطا در هنگام تاييد رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                            break;

                        case -3:
                            isError = true;
                            t_strMessages = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                            break;

                        case -4:
                            isError = true;
                            t_strMessages = "خطاي دروني سيستم درهنگام بررسي صحت رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                            break;

                        case -5:
                            isError = true;
                            t_strMessages = "خطاي دروني سيستم درهنگام بررسي صحت رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                            break;

                        case -7:
                            isError = true;
                            t_strMessages = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                            break;

                        case -8:
                            isError = true;
                            t_strMessages = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                            break;

                        case -9:
                            isError = true;
                            t_strMessages = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                            break;

                        case -10:
                            isError = true;
                            t_strMessages = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                            break;

                        case -11:
                            isError = true;
                            t_strMessages = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                            break;

                        default:
                            isError = true;
                            t_strMessages = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                            break;
                    }// End switch
                    #endregion
                }
                catch (Exception exp)
                {
                    isError = true;
                    t_strMessages = "سرور بانک براي تاييد رسيد ديجيتالي در دسترس نيست<br><br><div dir ='ltr' align='left'>" + exp.Message + "</div>";
                }

            }

            // Nothing between the two checks changes t_strRefNum, so this fires exactly when the
            // first check did and its message replaces the earlier one.
            if (t_strRefNum.Equals(string.Empty))
            {
                isError = true;
                t_strMessages = "گويا فرايند انتقال وجه با موفقيت انجام شده است اما فرايند تاييد رسيد ديجيتالي با خطا مواجه گشت";
                t_strRefNum = "مشکلي در خريد شما پيش آمده است";
            }

            if (isError) // ---------------خطا-------------------------------------
            {
                // Only Status is HTML-encoded here; t_strMessages is inserted as is.
                message = string.Format("<P><font color=\"#DD0000\">{0}{1}</font></P>", t_strMessages, HttpUtility.HtmlEncode(Status));
            }
            else // ------------------موفق----------------------------------------
            {
                message = string.Format("<P><font color=\"#009900\">{0}</font></P>", t_strMessages);

            }

        }
        else
        {
            // Any State other than "OK" lands here, and the purchase number is reported as no
            // longer valid.
            t_strMessages = string.Format("{0} متاسفانه بانک خريد شما را تاييد نکرده است", HttpUtility.HtmlEncode(Status));
            isError = true;
            t_strRefNum = "خريد شما تاييد نگشته است";
            t_strResNum = string.Format("ديگر معتبر نيست {0} شماره خريد", ResNum);
            message = string.Format("<P><font color=\"#ff3300\">{0}</font></P>", t_strMessages);
        }

        // Starts as the verification message and is replaced below on successful registration or
        // on a failed Confirm_EPayments.
        string sResult = t_strMessages;



        #region "ثبت خريد در سيستم"
        // An empty order number skips registration entirely and clears isError, so only the
        // connection message is shown.
        if (ResNum.Equals(string.Empty))
        {
            sResult = "خطا در برقراری ارتباط با بانک";
            isError = false;
        }
        else
        {
            if (isError == false)
            {
                // The order number must parse as an integer here. SetConfirmPaymentWait runs only
                // if Confirm_EPayments reports true.
                if (std.Confirm_EPayments(Convert.ToInt32(ResNum), RefNum))
                {
                    string Connstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
                    conn = new SqlConnection(Connstring);

                    try
                    {
                        Guid SchoolID = new Guid(ViewState["SchoolID"].ToString());
                        int Acc_ID = std.GetAccountIDForGetway(SchoolID, Convert.ToInt32(ViewState["GetID"]));
                        // Reads ViewState["SchoolID"], which Page_Load filled earlier, and
                        // replaces conn with its own connection before the next line reassigns it.
                        int paymentTypeCode = GetEPaymentTypeCode();

                        int AmntPayment = Convert.ToInt32(ViewState["Amount"].ToString());

                        SqlCommand Cmd = new SqlCommand("SetConfirmPaymentWait", conn);
                        Cmd.CommandType = CommandType.StoredProcedure;
                        Cmd.Parameters.AddWithValue("@WaitID", ViewState["WaitID"]);
                        Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
                        // The order number is passed both as the bank reference and as the
                        // document number.
                        Cmd.Parameters.AddWithValue("@ReferenceBank", ResNum);
                        Cmd.Parameters.AddWithValue("@ConfirmPayment", 1);
                        Cmd.Parameters.AddWithValue("@PaymentTypeCode", paymentTypeCode);
                        Cmd.Parameters.AddWithValue("@DocNumber", ResNum);
                        Cmd.Parameters.AddWithValue("@Description", Description);
                        Cmd.Parameters.AddWithValue("@PaymentAmount", AmntPayment);
                        Cmd.Parameters.AddWithValue("@Account_Ref", Acc_ID);
                        conn.Open();
                        Cmd.ExecuteNonQuery();
                        conn.Close();

                        lblAuthority.Text = "كد مرجع تراكنش: " + ResNum;
                        sResult = "پرداخت شما با موفقيت انجام شد.  كد مرجع تراكنش: " + ResNum;

                        // These two status updates run only after the procedure succeeded. An
                        // exception in the procedure skips them, even though Confirm_EPayments has
                        // already returned true.
                        std.OK_StudentsWithNCode(ViewState["NCode"].ToString(), Guid.Parse(ViewState["SchoolID"].ToString()));
                        std.OK_WaitList(Convert.ToInt32(ViewState["WaitID"]), Guid.Parse(ViewState["SchoolID"].ToString()));
                        conn.Close();

                    }
                    catch (SqlException)
                    {
                        lblMessage.Text = "خطاي پايگاه داده";
                    }
                    catch (Exception exc)
                    {
                        lblMessage.Text = exc.Message;
                    }
                    lblMessage.Visible = true;
                    conn.Close();

                }
                else
                {
                    sResult = "خطايي در ثبت خريد بوجود آمد. لطفا با پشتيباني تماس گيريد";
                    lblMessage.Text = sResult;
                }
            }
        }

        lblResult.Text = sResult;
        lblMessage.Visible = true;
        #endregion
    }



    /// <summary>
    /// Returns the smallest PaymentCode in Payments, or -1 when the table is empty. A positive
    /// minimum is turned into 0, so the result is never above 0. For example, minimums of 5, -4 and
    /// none give 0, -4 and -1, and any database error also gives 0.
    /// </summary>
    public int GetMinPaymentCode()
    {
        string Connstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int PaymentCode = 0;
        conn = new SqlConnection(Connstring);
        SqlCommand Cmd = new SqlCommand("Select IsNull(Min(PaymentCode),-1) as MinPayCode From Payments ", conn);
        Cmd.CommandType = CommandType.Text;
        try
        {
            conn.Open();
            SqlDataReader myReader = Cmd.ExecuteReader();
            if (myReader.Read())
            {
                PaymentCode = myReader.GetInt32(0);
                if (PaymentCode > 0)
                {
                    PaymentCode = 0;
                }
            }
            myReader.Close();
        }
        catch { }
        finally
        {
            conn.Close();
        }
        return PaymentCode;
    }

    /// <summary>
    /// Returns the code of the first payment type marked EPayment = 1 for the school in ViewState,
    /// or 0 when no row matches or the query fails. Because it reads ViewState, it must be called
    /// after Page_Load has stored SchoolID.
    /// </summary>
    public int GetEPaymentTypeCode()
    {
        string Connstring = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int PaymentTypeCode = 0;
        conn = new SqlConnection(Connstring);
        SqlCommand Cmd = new SqlCommand("Select PeymentTypeCode From PaymentTypes Where (EPayment = 1) And (SchoolID=@SchoolID) ", conn);
        Cmd.CommandType = CommandType.Text;
        Cmd.Parameters.AddWithValue("@SchoolID", ViewState["SchoolID"]);
        try
        {
            conn.Open();
            SqlDataReader myReader = Cmd.ExecuteReader();
            if (myReader.Read())
            {
                PaymentTypeCode = myReader.GetInt32(0);
            }
            myReader.Close();
        }
        catch { }
        finally
        {
            conn.Close();
        }
        return PaymentTypeCode;
    }

    #region "BypassCertificateError"

    static RemoteCertificateValidationCallback _rcvc;

    /// <summary>
    /// Despite its name, the callback accepts a server certificate only when there are no SSL
    /// policy errors, so any certificate problem makes the bank call fail and surface in the catch
    /// around verifyTransaction.
    /// </summary>
    private void BypassCertificateError()
    {
        ServicePointManager.ServerCertificateValidationCallback = (sender1, certificate, chain, sslPolicyErrors) => sslPolicyErrors == SslPolicyErrors.None;
    }
    #endregion
}
