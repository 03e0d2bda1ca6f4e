/*
 * Handles the return from a hosted payment gateway. It reads RefNum, ResNum and State from the
 * request, loads the stored online payment row whose ID is ResNum, and takes the merchant ID from
 * the gateway's property string. When State is "OK", it asks the gateway's SOAP service to verify
 * the reference number and compares the returned value with the stored price. Only a verified
 * payment that is not short is recorded: first UpdateOnlinePayment marks it paid, then
 * InsertCachAndCredit adds the credit. Every outcome, including database failures, renders the
 * shared Callback view, with ViewBag colour, card and icon values that show failure or success.
 */
using System;
using System.Web;
using System.Web.Mvc;
using QuameTia;

using System.Data.SqlClient;
using System.Web.Configuration;
using Solmedex.SEP2;

namespace Solmedex.Controllers
{
    public partial class AppsController : Controller
    {
    #region "درگاه بانک سامان"
        /// <summary>
        /// Request.Params merges query string, form, cookies and server variables, so the gateway
        /// may send these values either by GET or by POST.
        /// </summary>
        public ActionResult Saman()
        {
            // amount later holds the stored price as a double, so it can be compared directly with
            // the double returned by verifyTransaction.
            double amount = 0;
            string refNumber = string.Empty;
            string message = string.Empty;
            string merchantId = string.Empty;

            SamanPayment SamanPayment = new SamanPayment();
            // Failure styling is the default, and only the fully successful path at the end
            // switches to the success colours and icon.
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";

            string strRefNumber = Request.Params["RefNum"];
            string strResNumber = Request.Params["ResNum"];
            string strState = Request.Params["State"];

            // These fields hold the stored payment row. They keep their zero or null defaults only
            // on paths that have already returned, because a missing row or any exception ends the
            // action early.
            long OnlinePayment_Branch_Ref = 0;
            long OnlinePayment_Customer_Ref = 0;
            long Branch_Company_Ref = 0;
            long OnlinePayment_Gateway_Ref = 0;
            long? OnlinePayment_Department_Ref = null;
            long? OnlinePayment_Term_Ref = null;
            decimal OnlinePayment_Price = 0;
            string OnlinePayment_Token = "";

            // One connection serves the single lookup. The finally block closes it on every path,
            // including the early returns inside the try, and closing an already closed connection
            // is harmless.
            SqlConnection con = new SqlConnection(WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            try
            {
                SqlCommand cmdOnline = new SqlCommand("Portal_SelectOnlinePayment", con);
                cmdOnline.CommandType = System.Data.CommandType.StoredProcedure;

                // ResNum from the gateway is the key of the stored payment, so a wrong or missing
                // ResNum ends in the not-found branch or in one of the catch blocks.
                cmdOnline.Parameters.AddWithValue("@OnlinePayment_ID", strResNumber);
                con.Open();
                SqlDataReader sqldrOnline = cmdOnline.ExecuteReader();
                // Only the first row is read. Department and Term may be NULL and then stay null
                // here. The other columns are converted directly, and Convert.ToInt64 or ToDecimal
                // on DBNull throws, which ends in the general catch.
                if (sqldrOnline.Read())
                {
                    if (sqldrOnline["OnlinePayment_Department_Ref"] != DBNull.Value)
                        OnlinePayment_Department_Ref = Convert.ToInt64(sqldrOnline["OnlinePayment_Department_Ref"]);
                    if (sqldrOnline["OnlinePayment_Term_Ref"] != DBNull.Value)
                        OnlinePayment_Term_Ref = Convert.ToInt64(sqldrOnline["OnlinePayment_Term_Ref"]);
                    OnlinePayment_Branch_Ref = Convert.ToInt64(sqldrOnline["OnlinePayment_Branch_Ref"]);
                    OnlinePayment_Customer_Ref = Convert.ToInt64(sqldrOnline["OnlinePayment_Customer_Ref"]);
                    Branch_Company_Ref = Convert.ToInt64(sqldrOnline["Branch_Company_Ref"]);
                    OnlinePayment_Gateway_Ref = Convert.ToInt64(sqldrOnline["OnlinePayment_Gateway_Ref"]);
                    DateTime OnlinePayment_Date = Convert.ToDateTime(sqldrOnline["OnlinePayment_Date"]);
                    OnlinePayment_Price = Convert.ToDecimal(sqldrOnline["OnlinePayment_Price"]);
                    OnlinePayment_Token = Convert.ToString(sqldrOnline["OnlinePayment_Token"]);

                    // The reader is closed as soon as the row has been copied, so the later Close
                    // calls only need to release the connection.
                    sqldrOnline.Close();

                    string moneyUnit = MyWebSite.GetCompanyMoneyUnit(Branch_Company_Ref).ToString();
                }
                else
                {
                    // No row for this ResNum means nothing can be verified or credited, so the
                    // action stops here with the incomplete-order message.
                    ViewBag.Message = "اطلاعات این سفارش ناقص می باشد";
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";
                    return View("~/Views/Apps/Callback.cshtml");
                }
                con.Close();
            }
            catch (SqlException ex)
            {
                // SqlException must be caught before the general Exception handler, because C#
                // requires the more specific catch to come first. Its text is shown after a
                // database-error prefix.
                ViewBag.Message = "خطاي پايگاه داده: " + ex.Message;
                ViewBag.SpanColor = "color-danger";
                ViewBag.CardColor = "card-danger";
                ViewBag.Icon = "fa-close";
                return View("~/Views/Apps/Callback.cshtml");
            }
            catch (Exception ex)
            {
                ViewBag.Message = ex.Message;
                ViewBag.SpanColor = "color-danger";
                ViewBag.CardColor = "card-danger";
                ViewBag.Icon = "fa-close";
                return View("~/Views/Apps/Callback.cshtml");
            }
            finally
            {
                con.Close();
            }

            // Gateway settings come as one string of '%'-separated key=value parts. Any part
            // containing MerchantID gives the text after its last '=', so "A=1%MerchantID=m=42"
            // yields "42". If several parts match, the last one wins, and with no match merchantId
            // stays empty.
            string[] Params = QuameTia.Payment.GetGatewayProp(OnlinePayment_Gateway_Ref).Split('%');
            foreach (string strParam in Params)
            {
                if (strParam.IndexOf("MerchantID") >= 0)
                {
                    merchantId = strParam.Substring(strParam.LastIndexOf('=') + 1);
                }
            }

            // The decimal price is turned into a string and parsed back as a double. Both steps
            // use the current culture, so they stay consistent with each other.
            amount = double.Parse(OnlinePayment_Price.ToString());
            bool err = false;
            string errStr = string.Empty;

            // The SOAP client is created before State is checked, but it is called only in the OK
            // branch.
            PaymentIFBindingSoapClient bse = new PaymentIFBindingSoapClient();

            // Only the exact value "OK" leads to verification. Any other State, including a
            // missing one, is treated as a purchase the bank did not confirm.
            if (strState == "OK")
            {
                // -1000 is only a starting value. Every path that reaches the switch has already
                // replaced it with the service result.
                double verifyRes = -1000;
                refNumber = strRefNumber;
                // With State OK but an empty RefNum, the bank is never called. This message is
                // later replaced by the empty-reference block below.
                if (refNumber.Equals(string.Empty))
                {
                    err = true;
                    errStr = "گويا خريد شما توسط بانک تاييد شده است اما رسيد ديجيتالي شما تاييد نگشت";
                }
                else
                {
                    try
                    {
                        string mid = merchantId;
                        // The code treats a positive return as the amount the bank confirms for
                        // this reference and merchant, and a zero or negative return as a status
                        // code.
                        verifyRes = bse.verifyTransaction(refNumber, merchantId);
                        double result = verifyRes;
                        // Every positive value is folded to 1 so that a single success case is
                        // enough. For example, 250000 goes to case 1 while verifyRes keeps 250000
                        // for the amount checks. A negative fraction is truncated toward zero by
                        // the int cast.
                        if (result > 0)
                            result = 1;

                        switch ((int)result)
                        {
                            case 1:
                                // With a stored price of 250000, a return of 200000 fails as a
                                // short payment, 250000 succeeds, and 300000 is accepted with a
                                // message that shows the 300000.
                                if (verifyRes < amount)
                                {
                                    errStr = "مبلغ انتقالي کمتر از مبلغ کل فاکتور ميباشد";
                                    err = true;
                                }
                                else if (verifyRes.Equals(amount))
                                {
                                    err = false;
                                    errStr = "پرداخت شما با موفقیت انجام شد";
                                }
                                else if (verifyRes > amount)
                                {
                                    err = false;
                                    errStr = string.Format("خريد شما تاييد و نهايي گشت اما مبلغ انتقالي {0} ريال بيش از مبلغ خريد ميباشد", verifyRes);
                                }
                                break;
                            // All negative codes mark the purchase as unverified and differ only
                            // in their message. Codes not listed, such as 0 or -6, fall to default
                            // with the generic processing message.
                            case -1:
                                err = true;
                                errStr = "بروز خطا درهنگام بررسي صحت رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                                break;
                            case -2:
                                err = true;
                                errStr = "بروز خطا در هنگام تاييد رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                                break;
                            case -3:
                                err = true;
                                errStr = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                                break;
                            case -4:
                                err = true;
                                errStr = "خطاي دروني سيستم درهنگام بررسي صحت رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                                break;
                            case -5:
                                err = true;
                                errStr = "خطاي دروني سيستم درهنگام بررسي صحت رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                                break;
                            case -7:
                                err = true;
                                errStr = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                                break;
                            case -8:
                                err = true;
                                errStr = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                                break;
                            case -9:
                                err = true;
                                errStr = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                                break;
                            case -10:
                                err = true;
                                errStr = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                                break;
                            case -11:
                                err = true;
                                errStr = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                                break;
                            default:
                                err = true;
                                errStr = "خطا در پردازش رسيد ديجيتالي در نتيجه خريد شما تاييد نگرييد";
                                break;
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception from the SOAP call becomes an unverified result with the
                        // bank-unreachable message, so nothing is recorded.
                        err = true;
                        errStr = "سرور بانک براي تاييد رسيد ديجيتالي در دسترس نيست";
                    }
                }

                // For an empty reference this overrides the earlier message, and refNumber becomes
                // display text. Because err is true, that text is never sent to
                // UpdateOnlinePayment.
                if (refNumber.Equals(string.Empty))
                {
                    err = true;
                    errStr = "گويا فرايند انتقال وجه با موفقيت انجام شده است اما فرايند تاييد رسيد ديجيتالي با خطا مواجه گشت";
                    refNumber = "مشکلي در خريد شما پيش آمده است";
                }
            }
            else
            {
                // The raw State value is placed inside the message, and refNumber is replaced with
                // display text.
                errStr = string.Format("{0} متاسفانه بانک خريد شما را تاييد نکرده است", strState);
                err = true;
                refNumber = "خريد شما تاييد نگشته است";
                string strOut = string.Format("ديگر معتبر نيست {0} شماره خريد", strResNumber);
                string message1 = string.Format("<P><font color=\"#ff3300\">{0}</font></P>", errStr);
            }

            // An empty ResNum takes priority over every other result and shows the
            // connection-error message, even when verification succeeded.
            if (strResNumber.Equals(string.Empty))
            {
                errStr = "خطا در برقراری ارتباط با بانک";
                err = true;
                ViewBag.Message = errStr;
                ViewBag.SpanColor = "color-danger";
                ViewBag.CardColor = "card-danger";
                ViewBag.Icon = "fa-close";
            }
            else if (err)
            {
                ViewBag.Message = errStr;
                ViewBag.SpanColor = "color-danger";
                ViewBag.CardColor = "card-danger";
                ViewBag.Icon = "fa-close";
            }
            else
            {
                // Recording happens in order: the payment row is marked paid with the bank
                // reference first, and the credit is inserted only if that update returns true, so
                // a failed update never adds credit.
                if (QuameTia.Payment.UpdateOnlinePayment(Convert.ToInt64(strResNumber), true, strRefNumber))
                {
                    ViewBag.OrderID = strResNumber;
                    ViewBag.BankRef = strRefNumber;

                    // InsertCachAndCredit must return a positive value to count as success. Zero
                    // or a negative value shows the registration-error message, even though the
                    // payment row is already marked paid.
                    long retVal = QuameTia.Payment.InsertCachAndCredit(Branch_Company_Ref, OnlinePayment_Branch_Ref, OnlinePayment_Department_Ref, OnlinePayment_Term_Ref, OnlinePayment_Customer_Ref, strRefNumber, OnlinePayment_Price, OnlinePayment_Gateway_Ref, Convert.ToInt64(strResNumber));
                    if (retVal > 0)
                    {
                        // The price is shown with N0 grouping and no decimals (for example 250000
                        // becomes 250,000 under an English culture), followed by
                        // MyWebSite.MoneyUnitText and the bank reference.
                        message = "پرداخت شما با موفقیت انجام شد و مبلغ " + OnlinePayment_Price.ToString("N0") + " " + MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد. شماره پیگیری:" + strRefNumber;
                        ViewBag.SpanColor = "color-success";
                        ViewBag.CardColor = "card-success";
                        ViewBag.Icon = "fa-check";
                        ViewBag.Message = message;
                    }
                    else
                    {
                        ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است";
                        ViewBag.SpanColor = "color-danger";
                        ViewBag.CardColor = "card-danger";
                        ViewBag.Icon = "fa-close";
                    }
                }
                else
                {
                    ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است";
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";
                }
            }
            // Every path that has not already returned ends here, rendering the same Callback view
            // with whatever ViewBag values were set last.
            return View("~/Views/Apps/Callback.cshtml");
        }
        #endregion
    }
}
