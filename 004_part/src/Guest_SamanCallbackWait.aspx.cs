/*
 * Handles the bank's return after an online pre-registration payment. It reads RefNum, ResNum and
 * State from the request and loads the order's student, school, wait-list, amount and gateway data
 * into ViewState. It also takes the merchant ID from the gateway settings. When State is "OK", it
 * asks the payment web service to verify the reference number and compares the returned figure
 * with the stored amount. Only an accepted payment goes on: it is confirmed through Students,
 * recorded by SetConfirmPaymentWait, and then the student and the wait-list entry are marked OK.
 * Every outcome ends as text in lblResult.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using SEP2;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Web.Configuration;

public partial class Guest_SamanCallbackWait : System.Web.UI.Page
{
    /// <summary>
    /// Provides Confirm_EPayments, GetAccountIDForGetway and the two OK_ calls that run only after
    /// a verified payment.
    /// </summary>
    Students std = new Students();
    /// <summary>
    /// Supplies the '%'-separated gateway property string for a GetID.
    /// </summary>
    MyWebSite myweb = new MyWebSite();
    /// <summary>
    /// HTML paragraph colored by outcome; lblResult receives msg, not this field.
    /// </summary>
    public string message = string.Empty;
    /// <summary>
    /// Start as copies of the request values, but failure paths overwrite them with user-facing
    /// text, so they may hold either a number or a message.
    /// </summary>
    public String t_strRefNum = string.Empty, t_strResNum = string.Empty;
    SamanPayment samanpayment = new SamanPayment();
    /// <summary>
    /// MerchantID stays empty unless the gateway string has a matching piece; it is the second
    /// argument of verifyTransaction.
    /// </summary>
    public string MerchantID = "";
    public string SEPPass = "";

    private String Description = "پرداخت اینترنتی پیش ثبت نام";
    /// <summary>
    /// Filled from GetEPaymentTypeCode just before the confirmation insert.
    /// </summary>
    private int PaymentTypeCode;
    private String DocNumber;
    /// <summary>
    /// Expected amount from the order row; the verified figure is compared against it.
    /// </summary>
    public Double t_lAmount = 0;
    public String RefNum;
    public String ResNum;
    /// <summary>
    /// Holds the request's "State" parameter.
    /// </summary>
    public String Status;

    /// <summary>
    /// Runs the whole check-and-confirm flow on every request to the page.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        RefNum = Request.Params["RefNum"];
        ResNum = Request.Params["ResNum"];
        Status = Request.Params["State"];
        // Keys go into ViewState so the later steps can read one common store; PayOrderId is
        // written but not read in this class.
        this.ViewState["RefNum"] = RefNum;
        this.ViewState["ResNum"] = ResNum;
        this.ViewState["PayOrderId"] = ResNum;
        String strCnn = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(strCnn);

        try
        {
            // Looks the order up by ResNum as @OrderID; only the first row is read.
            SqlCommand myCommand = new SqlCommand("GetStdInfoByOrderID", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@OrderID", ResNum);

            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();

            if (myReader.Read())
            {
                this.ViewState["NCode"] = myReader["NCode"];
                this.ViewState["SchoolID"] = myReader["SchoolID"];
                this.ViewState["WaitID"] = myReader["RegisterCode"];
                this.ViewState["Amount"] = myReader["Amount"];
                this.ViewState["GetID"] = myReader["GetID"];
                myReader.Close();
            }
            else
            {
                // No matching order ends the page before any bank call.
                lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
                lblMessage.Visible = true;
                myConnection.Close();
                return;
            }

            myConnection.Close();
        }
        catch (SqlException ex)
        {
            lblMessage.Text = "خطاي پايگاه داده: " + ex.Message;
            lblMessage.Visible = true;
        }
        catch (Exception ex)
        {
            lblMessage.Text = "خطاي : " + ex.Message;
            lblMessage.Visible = true;
        }

        lblMessage.Visible = true;
        myConnection.Close();

        // Guards the later Convert and Guid.Parse calls: a key never set by the reader ends
        // processing with the incomplete-order message.
        if (this.ViewState["NCode"] == null || this.ViewState["SchoolID"] == null || this.ViewState["WaitID"] == null || this.ViewState["Amount"] == null || this.ViewState["GetID"] == null)
        {
            lblMessage.Text = "اطلاعات این سفارش ناقص می باشد";
            lblMessage.Visible = true;
            return;
        }

        #region set MerchantID and SEPPass
        if (this.ViewState["GetID"] != null)
        {
            // Example: "MerchantID=123%Password=x" splits into two pieces; each takes the text
            // after its last '=', giving MerchantID "123" and SEPPass "x".
            string[] gatewayProps = myweb.GetGetwayProp(Convert.ToInt32(this.ViewState["GetID"])).Split('%');
            foreach (string prop in gatewayProps)
            {
                // Matching is by substring anywhere in the piece, and a later matching piece
                // overwrites an earlier one.
                if (prop.IndexOf("MerchantID") >= 0)
                {
                    MerchantID = prop.Substring(prop.LastIndexOf('=') + 1);
                }

                if (prop.IndexOf("Password") >= 0)
                {
                    SEPPass = prop.Substring(prop.LastIndexOf('=') + 1);
                }
            }
        }
        #endregion

        // Throws if the stored amount is not numeric in the current culture.
        t_lAmount = double.Parse(this.ViewState["Amount"].ToString());

        // Works as a failure flag: true means the payment is not accepted. It becomes false only
        // in case 1 when the verified figure is equal to or above the amount.
        Boolean VerifyPayment = false;
        string msg = string.Empty;
        // Installs the process-wide certificate callback before the service proxy is used; it is
        // installed again right before verifyTransaction.
        BypassCertificateError();
        PaymentIFBinding proxy = new PaymentIFBinding();

        #region "	خريد ناموفق   'AA'  "

        // Only the exact, case-sensitive value "OK" leads to verification; any other State takes
        // the else branch.
        if ((Status) == "OK")
        {
            // Stays -1000 if verifyTransaction throws, but then the catch sets the failure anyway.
            double verifyTransactionResultDigital = -1000;
            t_strRefNum = RefNum;
            t_strResNum = ResNum;

            #region  "بررسي صحت تراکنش با استعلام از سرور بانک و تاييد تراکنش"
            // An empty reference number skips the bank call and counts as failure.
            if (t_strRefNum.Equals(string.Empty))
            {
                VerifyPayment = true;
                msg = "گويا خريد شما توسط بانک تاييد شده است اما رسيد ديجيتالي شما تاييد نگشت";
                t_strResNum = "مشکلي در فرايند رزرو خريد شما پيش آمده است";
                lblMessage.Text = "خطایی در پرداخت رخ داده است: ";
                lblMessage.Visible = true;
            }
            else
            {
                try
                {
                    BypassCertificateError();
                    // Returns either the transferred amount (positive) or a negative code.
                    verifyTransactionResultDigital = proxy.verifyTransaction(t_strRefNum, MerchantID);

                    // Folds every positive result into case 1. For example, 120000 maps to 1, -3
                    // stays -3, and 0 falls to default.
                    switch ((int)((verifyTransactionResultDigital > 0) ? 1 : verifyTransactionResultDigital))
                    {
                        case 1:
                            {
                                // Example: an amount of 100000 with a verified figure of 90000 is
                                // a short payment and is rejected.
                                if (verifyTransactionResultDigital < t_lAmount)
                                {
                                    msg = "مبلغ انتقالي کمتر از مبلغ کل فاکتور ميباشد";
                                    VerifyPayment = true;
                                }
                                else if (verifyTransactionResultDigital.Equals(t_lAmount))
                                {
                                    VerifyPayment = false;
                                    msg = "بانک صحت رسيد ديجيتالي شما را تصديق نمود. فرايند خريد تکميل گشت";
                                }
                                else if (verifyTransactionResultDigital > t_lAmount)
                                {
                                    VerifyPayment = false;
                                    msg = string.Format("خريد شما تاييد و نهايي گشت اما مبلغ انتقالي {0} ريال بيش از مبلغ خريد ميباشد", verifyTransactionResultDigital);

                                }
                                break;
                            }

                        // Each negative code marks failure with its own message; several codes
                        // share the same text.
                        case -1:
                            {
                                VerifyPayment = true;
                                msg = "بروز خطا درهنگام بررسي صحت رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                                break;
                            }

                        case -2:
                            {
                                VerifyPayment = true;
                                msg = "بروز خطا در هنگام تاييد رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                                break;
                            }

                        case -3:
                            {
                                VerifyPayment = true;
                                msg = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                                break;
                            }

                        case -4:
                            {
                                VerifyPayment = true;
                                msg = "خطاي دروني سيستم درهنگام بررسي صحت رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                                break;
                            }

                        case -5:
                            {
                                VerifyPayment = true;
                                msg = "خطاي دروني سيستم درهنگام بررسي صحت رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                                break;
                            }

                        case -7:
                            {
                                VerifyPayment = true;
                                msg = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                                break;
                            }

                        case -8:
                            {
                                VerifyPayment = true;
                                msg = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                                break;
                            }

                        case -9:
                            {
                                VerifyPayment = true;
                                msg = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                                break;
                            }

                        case -10:
                            {
                                VerifyPayment = true;
                                msg = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                                break;
                            }

                        case -11:
                            {
                                VerifyPayment = true;
                                msg = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                                break;
                            }

                        // Catches 0, -6 and any code not listed above.
                        default:
                            {
                                VerifyPayment = true;
                                msg = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                                break;
                            }
                    }
                }
                catch (Exception Ex)
                {
                    VerifyPayment = true;
                    msg = "سرور بانک براي تاييد رسيد ديجيتالي در دسترس نيست<br><br><div dir ='ltr' align='left'>" + Ex.Message + "</div>";
                }
            }

            #endregion

            // Repeats the empty-reference check, replacing msg and t_strRefNum; the outcome stays
            // failure.
            if (t_strRefNum.Equals(string.Empty))
            {
                VerifyPayment = true;
                msg = "گويا فرايند انتقال وجه با موفقيت انجام شده است اما فرايند تاييد رسيد ديجيتالي با خطا مواجه گشت";
                t_strRefNum = "مشکلي در خريد شما پيش آمده است";
            }

            if (VerifyPayment)
            {
                // The failure paragraph appends the raw Status after msg.
                message = string.Format("<P><font color=\"#DD0000\">{0}{1}</font></P>", msg, Status);
            }
            else
            {
                //ايجاد پيغام بازگشت به سايت و نمايش ان به مشتري در پيج خريد
                message = string.Format("<P><font color=\"#009900\">{0}</font></P>", msg);
            }
        }
        else
        {
            // Status and ResNum are HTML-encoded before they are placed in the message.
            msg = string.Format("{0} متاسفانه بانک خريد شما را تاييد نکرده است", HttpUtility.HtmlEncode(Status));

            VerifyPayment = true;
            t_strRefNum = "خريد شما تاييد نگشته است";
            t_strResNum = String.Format("ديگر معتبر نيست {0} شماره خريد", HttpUtility.HtmlEncode(ResNum));
            message = string.Format("<P><font color=\"#ff3300\">{0}</font></P>", msg);
        }

        #endregion "	خريد ناموفق	'AA'"

        #region if (!VerifyPayment)
        //چنانچه خريد تاييد شده باشد

        if (ResNum.Equals(string.Empty))
        {
            // An empty ResNum only changes the message; no confirmation is attempted.
            msg = "خطا در برقراری ارتباط با بانک";
        }
        else if (!VerifyPayment)
        {
            // The database confirmation gates every later write. ResNum must be an integer string,
            // and this conversion runs before the try block below.
            if (std.Confirm_EPayments(Convert.ToInt32(ResNum), RefNum))
            {
                strCnn = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
                // A fresh connection is used for the confirmation insert.
                myConnection = new SqlConnection(strCnn);

                try
                {
                    Guid SchoolID = Guid.Parse(this.ViewState["SchoolID"].ToString());
                    // Account reference is chosen by school and gateway together.
                    int Account_Ref = std.GetAccountIDForGetway(SchoolID, Convert.ToInt32(this.ViewState["GetID"]));


                    // Gets 0 when the school has no electronic payment type.
                    PaymentTypeCode = GetEPaymentTypeCode();
                    DocNumber = ResNum;

                    // ResNum is sent as both @ReferenceBank and @DocNumber; @ConfirmPayment is
                    // always 1.
                    SqlCommand myCommand = new SqlCommand("SetConfirmPaymentWait", myConnection);
                    myCommand.CommandType = CommandType.StoredProcedure;
                    myCommand.Parameters.AddWithValue("@WaitID", this.ViewState["WaitID"]);
                    myCommand.Parameters.AddWithValue("@SchoolID", SchoolID);
                    myCommand.Parameters.AddWithValue("@ReferenceBank", ResNum);
                    myCommand.Parameters.AddWithValue("@ConfirmPayment", 1);
                    myCommand.Parameters.AddWithValue("@PaymentTypeCode", PaymentTypeCode);
                    myCommand.Parameters.AddWithValue("@DocNumber", DocNumber);
                    myCommand.Parameters.AddWithValue("@Description", Description);
                    myCommand.Parameters.AddWithValue("@PaymentAmount", this.ViewState["Amount"]);
                    myCommand.Parameters.AddWithValue("@Account_Ref", Account_Ref);

                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                    myConnection.Close();

                    lblAuthority.Text = "كد مرجع تراكنش: " + ResNum;

                    // Appends GuestMsg when the session holds one.
                    if (Session["GuestMsg"] != null)
                    {
                        msg = "پرداخت شما با موفقيت انجام شد.<br />کد تراکنش:" + ResNum + "<br />" + Session["GuestMsg"].ToString();
                    }
                    else
                    {
                        msg = "پرداخت شما با موفقيت انجام شد.<br />کد تراکنش:" + ResNum;
                    }



                    // Marks the student (by NCode) and the wait-list entry (by WaitID) as OK.
                    // These run only if the insert above did not throw.
                    std.OK_StudentsWithNCode(this.ViewState["NCode"].ToString(), Guid.Parse(this.ViewState["SchoolID"].ToString()));  //دانش آموز
                    std.OK_WaitList(Convert.ToInt32(this.ViewState["WaitID"]), Guid.Parse(this.ViewState["SchoolID"].ToString()));      //پيش ثبت نام

                    myConnection.Close();
                }

                catch (SqlException ex)
                {
                    // On failure inside the try, msg keeps the earlier bank verification text, so
                    // lblResult may still show that text.
                    lblMessage.Text = "خطاي پايگاه داده";
                }
                catch (Exception ex)
                {
                    lblMessage.Text = ex.Message;
                }

                lblMessage.Visible = true;
                myConnection.Close();
            }

            else
            {
                // Confirm_EPayments returned false, so nothing else is written.
                msg = "خطايي در ثبت خريد بوجود آمد. لطفا با پشتيباني تماس گيريد";
                lblMessage.Text = msg;
            }

        }


        // lblResult always shows the last msg set by whichever path ran.
        lblResult.Text = msg;
        lblMessage.Visible = true;
        #endregion
    }

    /// <summary>
    /// Returns the first payment type code flagged EPayment for the ViewState school. It returns 0
    /// when SchoolID is missing, when no row matches, or when any error is swallowed by the empty
    /// catch.
    /// </summary>
    public int GetEPaymentTypeCode()
    {
        if (this.ViewState["SchoolID"] == null)
            return 0;

        string strCnn = WebConfigurationManager.ConnectionStrings["SolmedexConnection"].ConnectionString;
        int PaymentTypeCode = 0;


        SqlConnection myConnection = new SqlConnection(strCnn);

        // With no ORDER BY, the row returned first is used when several rows match.
        SqlCommand myCommand = new SqlCommand("Select PeymentTypeCode From PaymentTypes Where (EPayment = 1) And (SchoolID=@SchoolID) ", myConnection);
        myCommand.CommandType = CommandType.Text;
        myCommand.Parameters.AddWithValue("@SchoolID", this.ViewState["SchoolID"]);

        try
        {
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();

            if (myReader.Read())
            {
                // Requires an int column; a different type throws and falls into the empty catch,
                // leaving 0.
                PaymentTypeCode = myReader.GetInt32(0);
            }
            myReader.Close();
        }
        catch { }
        finally
        {
            myConnection.Close();
        }

        return PaymentTypeCode;
    }


    /// <summary>
    /// Replaces ServicePointManager's callback for the whole app domain with one that accepts a
    /// server certificate only when SslPolicyErrors is None. Certificates with chain or name errors
    /// are therefore still rejected for every outgoing HTTPS call.
    /// </summary>
    private void BypassCertificateError()
    {
        ServicePointManager.ServerCertificateValidationCallback
            = delegate (object sender1, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
            {
                return sslPolicyErrors == SslPolicyErrors.None;
            };

    }
}
