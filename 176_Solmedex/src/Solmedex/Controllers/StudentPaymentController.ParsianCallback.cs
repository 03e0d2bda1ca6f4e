/*
 * Handles the Parsian gateway's return for a student's online payment. It reads the customer,
 * branch and company IDs from the encrypted portal cookie, then reads the fields the gateway
 * posted, and loads the stored online payment and its detail rows by order number. A success
 * status is accepted only when the posted token equals the stored token and the gateway confirms
 * the token using the PIN from the gateway settings. After that the payment record is marked paid,
 * a cash and credit entry is inserted, and UpdateData adds its own text to the message. Every
 * path, including an exception, ends on the shared Callback view.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public partial class StudentPaymentController : Controller
    {
        /// <summary>
        /// Action for the Parsian return; only users in the Student role can reach it.
        /// </summary>
        [Authorize(Roles = "Student")]
        public ActionResult Parsian()
        {
            // These danger styles are the defaults, so any exit that sets no styling of its own,
            // including the catch block, shows the failure look.
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";

            string requestResult = "";
            try
            {
                // Each ID stays 0 when the cookie or its value is missing.
                Int64 Customer_ID = 0, Branch_ID = 0, Company_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    // A value that is present but not numeric makes Int64.Parse throw, and the
                    // catch block below handles it.
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);

                    if (!string.IsNullOrEmpty(cookie["Customer_ID"]))
                        Customer_ID = Int64.Parse(cookie["Customer_ID"]);

                    if (!string.IsNullOrEmpty(cookie["Branch_ID"]))
                        Branch_ID = Int64.Parse(cookie["Branch_ID"]);

                    if (!string.IsNullOrEmpty(cookie["Company_ID"]))
                        Company_ID = Int64.Parse(cookie["Company_ID"]);
                }
                string CompanyMoneyUnit = QuameTia.MyWebSite.GetCompanyMoneyUnit(Company_ID).ToString();

                // Convert.ToInt64 of a missing (null) field gives 0, but text that is not numeric
                // throws.
                long Token = System.Convert.ToInt64(Request.Form["Token"]);
                string OrderId = Request.Form["OrderId"];
                int TerminalNo = System.Convert.ToInt32(Request.Form["TerminalNo"]);
                long RRN = System.Convert.ToInt64(Request.Form["RRN"]);
                short status = System.Convert.ToInt16(Request.Form["status"]);
                string HashCardNumber = Request.Form["HashCardNumber"];
                long Amount = 0;
                // TryParse leaves Amount at 0 when the field is missing or unparsable, instead of
                // throwing.
                long.TryParse(Request.Form["Amount"], NumberStyles.Any, CultureInfo.CurrentCulture, out Amount);
                string TspToken = Request.Form["TspToken"];

                // The check uses the query string, but the order number parsed below comes from
                // the posted OrderId field. When the query value is empty, no message is set and
                // the view is returned as is.
                if (!String.IsNullOrEmpty(Request.QueryString["OrderID"]))
                {
                    QuameTia.Csh_OnlinePayment cOnlinePayment = QuameTia.Csh_OnlinePayment.Portal_SelectOnlinePayment(long.Parse(OrderId));
                    List<QuameTia.Csh_OnlinePaymentDtl> list = QuameTia.Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(long.Parse(OrderId));
                    string PinCode= "";
                   
                    // Gateway settings are '%'-separated key=value pieces. For example,
                    // "loginAccount=abc" yields "abc", because only the text after the last '=' is
                    // kept.
                    string[] GatewayProps = QuameTia.Payment.GetGatewayProp(cOnlinePayment.OnlinePayment_Gateway_Ref).Split('%');
                    foreach (string item in GatewayProps)
                    {
                        if (item.IndexOf("loginAccount") >= 0)
                            PinCode = item.Substring(item.LastIndexOf('=') + 1);
                    }
                    // Only status 0 goes on to verification; any other value shows the not-done
                    // message.
                    if (status == 0)
                    {
                        // Because of short-circuiting, ConfirmPayment is called only when the
                        // posted token matches the stored one.
                        if (Token.ToString() == cOnlinePayment.OnlinePayment_Token && ParsianPayment.ConfirmPayment(Token, PinCode))
                        {
                            // The payment record is marked paid before any credit is inserted, so
                            // a failure here stops the flow before the student is credited.
                            if (QuameTia.Payment.UpdateOnlinePayment(Convert.ToInt64(OrderId), true, Token.ToString()))
                            {
                                ViewBag.OrderID = OrderId;
                                ViewBag.ReferenceID = Token.ToString();
                                // A returned ID above zero means the cash and credit entry was
                                // stored.
                                if (QuameTia.Payment.InsertCachAndCredit(Company_ID, Branch_ID, cOnlinePayment.OnlinePayment_Department_Ref, cOnlinePayment.OnlinePayment_Term_Ref,
                                    Customer_ID, Token.ToString(), cOnlinePayment.OnlinePayment_Price, cOnlinePayment.OnlinePayment_Gateway_Ref,
                                    Convert.ToInt64(OrderId)) > 0)
                                {
                                    requestResult = "پرداخت شما با موفقیت انجام شد و مبلغ " + QuameTia.GlobalFunctions.GetStringMoney(cOnlinePayment.OnlinePayment_Price) +
                                        " " + QuameTia.MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد" + "<br />" + "كد مرجع تراكنش: " + Token.ToString() + "<br />";
                                    // UpdateData receives the message by ref and can extend it
                                    // before it is shown.
                                    UpdateData(list, cOnlinePayment.OnlinePayment_Price, ref requestResult);
                                    ViewBag.Message = requestResult;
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
                            ViewBag.Message = "متاسفانه خطایی در تائید پرداخت رخ داده است";
                            ViewBag.SpanColor = "color-danger";
                            ViewBag.CardColor = "card-danger";
                            ViewBag.Icon = "fa-close";
                            return View("~/Views/Student/Payment/Callback.cshtml");
                        }
                    }
                    else
                    {
                        ViewBag.Message = "متاسفانه پرداخت انجام نشد";
                        ViewBag.SpanColor = "color-danger";
                        ViewBag.CardColor = "card-danger";
                        ViewBag.Icon = "fa-close";
                        return View("~/Views/Student/Payment/Callback.cshtml");
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception text goes to TempData, and control falls through to the final
                // Callback view with the default danger styling.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Student/Payment/Callback.cshtml");
        }
    }
}
