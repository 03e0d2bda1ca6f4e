/*
 * Handles a gateway return that carries RefNum, ResNum and State in Request.Params. It reads the
 * ids from the encrypted SolmedexPortal cookie, loads the stored payment and detail rows by
 * ResNum, and reads the MerchantID gateway property. When State is "OK" and RefNum is present,
 * SEP2.PaymentIFBindingSoapClient.verifyTransaction returns either a paid amount or a negative
 * code. A switch turns that reply into the error flag and errorMsg. Only when no error is flagged
 * is the payment marked paid with RefNum and credited, after which UpdateData extends the success
 * message; every failure shows errorMsg in the shared Callback view.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Xml.Serialization;
using Newtonsoft.Json.Linq;
using System.Resources;
using System.Net.Mail;
using System.Net.Sockets;
using ZarinPal;
using Newtonsoft.Json;
using RaltaNia;

namespace Solmedex.Controllers
{
    public partial class StudentPaymentController : System.Web.Mvc.Controller
    {
        public ActionResult Saman()
        {
            // The failure styling is set first, so the outer catch path and any path that does not
            // reset it show the danger look.
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";

            string message = "";
            try
            {
                // Each id stays 0 when the cookie or its key is missing. A non-numeric value makes
                // Int64.Parse throw into the outer catch.
                long CustomerID = 0;
                long BranchID = 0;
                long CompanyID = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie Cookies = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);

                    if (!string.IsNullOrEmpty(Cookies["Customer_ID"]))
                    {
                        CustomerID = Int64.Parse(Cookies["Customer_ID"]);
                    }

                    if (!string.IsNullOrEmpty(Cookies["Branch_ID"]))
                    {
                        BranchID = Int64.Parse(Cookies["Branch_ID"]);
                    }

                    if (!string.IsNullOrEmpty(Cookies["Company_ID"]))
                    {
                        CompanyID = Int64.Parse(Cookies["Company_ID"]);
                    }
                }

                // The unit is kept as text so it can be compared with "1" when the expected total
                // is scaled.
                string Money_Unit = QuameTia.MyWebSite.GetCompanyMoneyUnit(CompanyID).ToString();

                double total_cost = 0;
                string MerchantID = string.Empty;

                
                // Request.Params searches the query string, form, cookies and server variables. A
                // missing or non-numeric ResNum makes Int64.Parse below throw into the outer
                // catch.
                string RefNum = Request.Params["RefNum"];
                string ResNum = Request.Params["ResNum"];
                string State = Request.Params["State"];
                
                QuameTia.Csh_OnlinePayment Onlinepayment = QuameTia.Csh_OnlinePayment.Portal_SelectOnlinePayment(Int64.Parse(ResNum));
                List<QuameTia.Csh_OnlinePaymentDtl> OnlinepaymentDtl = QuameTia.Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(Int64.Parse(ResNum));

                string gatewayProp = QuameTia.Payment.GetGatewayProp(Onlinepayment.OnlinePayment_Gateway_Ref);
                String[] parts = gatewayProp.Split('%');
                // The text after the last '=' of a piece containing MerchantID is sent with the
                // verification call. If no piece matches, MerchantID stays empty.
                foreach(String item in parts)
                {
                    if (item.IndexOf("MerchantID") >= 0)
                    {                    
                        MerchantID = item.Substring(item.LastIndexOf('=') + 1);
                    }
                }

                // The expected total is scaled only when the unit is "1". Example: a stored price
                // of 12000 gives total_cost 120000 when Money_Unit is "1", and stays 12000
                // otherwise. The verified amount is compared with this value.
                total_cost = double.Parse(Onlinepayment.OnlinePayment_Price.ToString());
                if (Money_Unit == "1") total_cost *= 10;
                // error starts false, so the credit path runs only if nothing below sets it.
                bool error = false;
                string errorMsg = string.Empty;

                SEP2.PaymentIFBindingSoapClient VerifyPayment = new SEP2.PaymentIFBindingSoapClient();

                string refnumber = string.Empty;
                // State must equal "OK" exactly, in the same letter case. Any other value,
                // including null, goes to the else branch.
                if (State == "OK")
                {
                    #region VerTransaction Payment
                    double RetVal = -1000;
                    refnumber = RefNum;
                    // A null RefNum makes this Equals call throw into the outer catch. An empty
                    // RefNum skips the service call and flags an error.
                    if (refnumber.Equals(string.Empty))
                    {
                        error = true;
                        errorMsg = "گویا خرید شما توسط بانک تایید شده است اما رسید دیجیتالی شما تایید نگشت";
                    }
                    else
                    {
                       try
                       {
                            // The call returns a double: a positive value is the amount the
                            // service reports, and a non-positive value is a code.
                            RetVal = VerifyPayment.verifyTransaction(refnumber, MerchantID);
                            // Positive results collapse to case 1 so the amount can be compared.
                            // Non-positive results are truncated to int and matched to the listed
                            // codes, with default taking 0 and any unlisted code. Example: 120000
                            // goes to case 1, -3 to case -3, -1.5 truncates to case -1, and -6
                            // goes to default.
                            switch ((int)(RetVal > 0 ? 1 : RetVal))
                            {
                                case 1:
                                    {
                                        // Example with total_cost 120000: a reply of 100000 is an
                                        // error, 120000 succeeds, and 130000 succeeds with a
                                        // message that includes the returned value.
                                        if (RetVal < total_cost)
                                        {
                                            errorMsg = "مبلغ انتقالی کمتر از مبلغ کل فاکتور میباشد";
                                            error = true;
                                        }
                                        else if (RetVal == total_cost)
                                        {
                                            error = false;
                                            errorMsg = "پرداخت شما با موفقیت انجام شد";
                                        }
                                        else if (RetVal > total_cost)
                                        {
                                            error = false;
                                            // RetVal is formatted with the current culture and
                                            // placed in the success text, while error stays false.
                                            errorMsg = String.Format("خرید شما تایید و نهایی گشت اما مبلغ انتقالی {0} ریال بیش از مبلغ خرید میباشد", RetVal);
                                        }
                                        break;
                                    }
                                // Every negative code sets error. Several codes share the same
                                // message text.
                                case -1:
                                    {
                                        error = true;
                                        errorMsg = "بروز خطا درهنگام بررسی صحت رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                        break;
                                    }
                                case -2:
                                    {
                                        error = true;
                                        errorMsg = "بروز خطا در هنگام تایید رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                        break;
                                    }
                                case -3:
                                    {
                                        error = true;
                                        errorMsg = "خطا در پردازش رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                        break;
                                    }
                                case -4:
                                    {
                                        error = true;
                                        errorMsg = "خطای درونی سیستم درهنگام بررسی صحت رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                        break;
                                    }
                                case -5:
                                    {
                                        error = true;
                                        errorMsg = "خطای درونی سیستم درهنگام بررسی صحت رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                        break;
                                    }
                                case -7:
                                    {
                                        error = true;
                                        errorMsg = "خطا در پردازش رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                        break;
                                    }
                                case -8:
                                    {
                                        error = true;
                                        errorMsg = "خطا در پردازش رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                        break;
                                    }
                                case -9:
                                    {
                                        error = true;
                                        errorMsg = "خطا در پردازش رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                        break;
                                    }
                                case -10:
                                    {
                                        error = true;
                                        errorMsg = "خطا در پردازش رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                        break;
                                    }
                                case -11:
                                    {
                                        error = true;
                                        errorMsg = "خطا در پردازش رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                        break;
                                    }

                                default:
                                    {
                                        error = true;
                                        errorMsg = "خطا در پردازش رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                        break;
                                    }
                            }
                        }
                       catch(Exception e)
                        {
                            error = true;
                            errorMsg = "سرور بانک برای تایید رسید دیجیتالی در دسترس نیست";

                        }
                    }
                    // This second check runs after the verification block. When RefNum is empty it
                    // replaces the earlier message and sets refnumber to a display text.
                    if (refnumber.Equals(string.Empty))
                    {
                        error = true;
                        errorMsg = "گویا فرایند انتقال وجه با موفقیت انجام شده است اما فرایند تایید رسید دیجیتالی با خطا مواجه گشت";
                        refnumber = "مشکلی در خرید شما پیش آمده است";
                    }
                    #endregion
                }
                else
                {
                    // State comes from the request and is HTML-encoded before it goes into
                    // errorMsg, which ends up in ViewBag.Message. A null State formats as empty
                    // text.
                    errorMsg = string.Format("{0} متاسفانه بانک خرید شما را تایید نکرده است", HttpUtility.HtmlEncode(State));
                    error = true;
                    refnumber = "خرید شما تایید نگشته است";

                }

                if (ResNum.Equals(string.Empty))
                {
                    errorMsg = "خطا در برقراری ارتباط با بانک";
                    error = true;

                    ViewBag.Message = errorMsg; ;
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";
                    return View("~/Views/Student/Payment/Callback.cshtml");

                }
                else
                {
                    // The database is changed only when no error was flagged. The payment is first
                    // marked paid with RefNum, then credited.
                    if (!error)
                    {
                        if (QuameTia.Payment.UpdateOnlinePayment(Convert.ToInt64(ResNum), true, RefNum))
                        {
                           
                            ViewBag.OrderID = ResNum;
                            ViewBag.ReferenceID = RefNum;

                            // Only a positive returned id counts as a recorded credit. The
                            // credited price is the stored one, not the verified RetVal.
                            if (QuameTia.Payment.InsertCachAndCredit(CompanyID, BranchID, Onlinepayment.OnlinePayment_Department_Ref, Onlinepayment.OnlinePayment_Term_Ref, CustomerID, RefNum, Onlinepayment.OnlinePayment_Price, Onlinepayment.OnlinePayment_Gateway_Ref, Convert.ToInt64(ResNum)) > 0)
                            {
                                message = "پرداخت شما با موفقیت انجام شد و مبلغ " + QuameTia.GlobalFunctions.GetStringMoney(Onlinepayment.OnlinePayment_Price) + " " + QuameTia.MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد" + "<br />" + "شماره پیگیری:" + RefNum + "<br />";

                                // UpdateData can add to message through ref, so ViewBag.Message is
                                // set only after it returns.
                                UpdateData(OnlinepaymentDtl, Onlinepayment.OnlinePayment_Price, ref message);

                                ViewBag.Message = message;
                            }
                            else
                            {
                                ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است";
                                ViewBag.SpanColor = "color-danger";
                                ViewBag.CardColor = "card-danger";
                                ViewBag.Icon = "fa-close";
                                return View("~/Views/Student/Payment/Callback.cshtml");
                            }

                        }
                        else
                        {
                            ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است";
                            ViewBag.SpanColor = "color-danger";
                            ViewBag.CardColor = "card-danger";
                            ViewBag.Icon = "fa-close";
                            return View("~/Views/Student/Payment/Callback.cshtml");
                        }

                    }
                    else
                    {
                        // All verification failures show errorMsg with the danger styling and
                        // return at once.
                        ViewBag.Message = errorMsg;
                        ViewBag.SpanColor = "color-danger";
                        ViewBag.CardColor = "card-danger";
                        ViewBag.Icon = "fa-close";
                        return View("~/Views/Student/Payment/Callback.cshtml");

                    }

                }

            }
            catch (Exception e)
            {

                // Exceptions from cookie parsing, lookups or database calls are reported only
                // through TempData, with the default failure styling.
                TempData["Error"] = e.Message;
            }

            return View("~/Views/Student/Payment/Callback.cshtml");
        }

    }
}
