/*
 * Handles the bank's return to the site after a Mellat card payment and shows the result on the
 * shared student Callback view. Customer, branch and company ids come from the encrypted
 * SolmedexPortal cookie, and the order id posted back by the bank loads the stored online payment
 * and its detail rows. The order's gateway settings supply the terminal credentials for
 * MellatVerifyRequest and MellatSettleRequest. The steps run in a fixed order: verify, mark the
 * payment paid, settle (undoing the paid mark if settling fails), then record cash and credit and
 * let UpdateData apply the detail rows.
 */
using Solmedex.BankMellat;
using QuameTia;
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public partial class StudentPaymentController : System.Web.Mvc.Controller
    {
        /// <summary>
        /// Every outcome renders the same Callback view. Failures end early with their own message,
        /// and any exception falls through to the final return with its text in TempData.
        /// </summary>
        [Authorize(Roles = "Student")]
        public ActionResult Mellat()
        {
            string orderId = "";
            string saleReferenceId = "";
            MellatPayment mellatPayment = new MellatPayment();

            // By Default Set Alert Message Color To Red For Error Situation
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";

            try
            {
                #region استخراج اطلاعات فین نوت مشتری

                long customerId = 0;
                long branchId = 0;
                long companyId = 0;

                // Without the cookie, or with an empty entry, the ids stay 0, and those zeros
                // still reach GetCompanyMoneyUnit and InsertCachAndCredit.
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(aCookie["Customer_ID"]))
                        customerId = long.Parse(aCookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(aCookie["Branch_ID"]))
                        branchId = long.Parse(aCookie["Branch_ID"]);
                    if (!string.IsNullOrEmpty(aCookie["Company_ID"]))
                        companyId = long.Parse(aCookie["Company_ID"]);
                }

                CompanyProp company = QuameTia.MyWebSite.GetCompanyMoneyUnit(companyId);

                #endregion استخراج اطلاعات فین نوت مشتری  

                #region گرفتن داده های بازگشت پرداخت بانک
                string RefId = Request.Params["RefId"]; // شماره ارجاع بانک، با تایید پرداخت توسط بانک داده می شود
                string ResponCode = Request.Params["ResCode"];  // در صورت موفقیت آميز بودن تمام مراحل فوق مقدار صفر در اين فيلد برگردانده می شود

                // SaleOrderId is parsed with long.Parse at each use, so a missing or non-numeric
                // value throws straight into the catch below before any gateway call.
                orderId = Request.Params["SaleOrderId"];
                ;// این مقدار، همان کد تراکنش مربوط به سفارش می باشد که در مرحله قبل به صفحه بانک ارائه شده است. توصیه می شود برای مغایرت گیری های احتمالی ذخیره شود.
                saleReferenceId = Request.Params["SaleReferenceId"];
                ViewBag.OrderID = orderId;
                ViewBag.ReferenceID = saleReferenceId;
                #endregion گرفتن داده های بازگشت پرداخت بانک

                #region گرفتن از داده های فرم 
                // The stored record supplies the gateway reference, price, department and term
                // used below, so the callback never trusts an amount posted by the bank.
                var onlinePayment = Csh_OnlinePayment.Portal_SelectOnlinePayment(long.Parse(orderId));
                List<Csh_OnlinePaymentDtl> onlinePaymentDtl = Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(long.Parse(orderId));

                #endregion گرفتن از داده های فرم 

                #region استخراج اطلاعات بانک
                string gatewayProp = QuameTia.Payment.GetGatewayProp(onlinePayment.OnlinePayment_Gateway_Ref);
                // The gateway settings are '%'-separated key=value pairs. For example,
                // "TerminalID=123%Username=u%Password=p" yields terminalID "123", username "u" and
                // password "p". Because each value is taken after the last '=', a value that
                // itself contains '=' keeps only its tail.
                string[] arrProp = gatewayProp.Split('%');
                string terminalID = "";
                string username = "";
                string password = "";
                foreach (string item in arrProp)
                {
                    if (item.IndexOf("TerminalID") >= 0) terminalID = item.Substring(item.LastIndexOf('=') + 1);
                    if (item.IndexOf("Username") >= 0) username = item.Substring(item.LastIndexOf('=') + 1);
                    if (item.IndexOf("Password") >= 0) password = item.Substring(item.LastIndexOf('=') + 1);
                }
                #endregion استخراج اطلاعات بانک


                // The order id is passed as both order arguments of the verify call. An exception
                // comes back as "Error: ..." text, which never equals "0", so it takes the error
                // branch.
                string returnMessage = MellatVerifyRequest(terminalID, username, password, saleReferenceId, long.Parse(orderId));
                if (returnMessage == "0")
                {
                    // The payment is flagged as paid before settling, so the settle branch below
                    // has to clear the flag again when it fails.
                    bool checkOnlinePayment = QuameTia.Payment.UpdateOnlinePayment(long.Parse(orderId), true, saleReferenceId);
                    if (checkOnlinePayment)
                    {
                        string settleMessage = MellatSettleRequest(terminalID, username, password, saleReferenceId, long.Parse(orderId));
                        // A settle failure includes the empty string MellatSettleRequest returns
                        // after an exception. That also reverts the paid flag to false.
                        if (settleMessage != "0")
                        { QuameTia.Payment.UpdateOnlinePayment(long.Parse(orderId), false, saleReferenceId); ViewBag.Message = mellatPayment.RetMellatErrorMessage(settleMessage); ViewBag.SpanColor = "color-danger"; ViewBag.CardColor = "card-danger"; ViewBag.Icon = "fa-close"; return View("~/Views/Student/Payment/Callback.cshtml"); }
                        // The result counts as success only when it is greater than zero. Zero or
                        // a negative value leaves the payment marked paid and settled but shows
                        // the registration error.
                        long checkCash = QuameTia.Payment.InsertCachAndCredit(companyId, branchId, onlinePayment.OnlinePayment_Department_Ref, onlinePayment.OnlinePayment_Term_Ref, customerId, saleReferenceId, onlinePayment.OnlinePayment_Price, onlinePayment.OnlinePayment_Gateway_Ref, long.Parse(orderId));

                        if (checkCash > 0)
                        {
                            // Set Message and return View
                            string message = "پرداخت شما با موفقیت انجام شد و مبلغ " + QuameTia.GlobalFunctions.GetStringMoney(onlinePayment.OnlinePayment_Price) + " " + QuameTia.MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد<br />" + "شماره پیگیری:" + saleReferenceId + "<br />";
                            // The message is passed by ref so that UpdateData, working through the
                            // order's detail rows and the paid price, can extend it before
                            // display.
                            UpdateData(onlinePaymentDtl, onlinePayment.OnlinePayment_Price, ref message);
                            ViewBag.Message = message;
                        }
                        else
                        {
                            ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است"; ViewBag.SpanColor = "color-danger"; ViewBag.CardColor = "card-danger"; ViewBag.Icon = "fa-close";
                            return View("~/Views/Student/Payment/Callback.cshtml");
                        }
                    }
                    else
                    { ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است"; ViewBag.SpanColor = "color-danger"; ViewBag.CardColor = "card-danger"; ViewBag.Icon = "fa-close"; return View("~/Views/Student/Payment/Callback.cshtml"); }
                }
                else
                { ViewBag.Message = mellatPayment.RetMellatErrorMessage(returnMessage); ViewBag.SpanColor = "color-danger"; ViewBag.CardColor = "card-danger"; ViewBag.Icon = "fa-close"; return View("~/Views/Student/Payment/Callback.cshtml"); }
            }
            catch (Exception ex)
            {
                // Only the exception text is kept. The view then shows the default error styling
                // with no ViewBag.Message set.
                TempData["Error"] = ex.Message;
            }

            // In Default Shows For Error
            return View("~/Views/Student/Payment/Callback.cshtml");
        }

        /// <summary>
        /// Calls the gateway's verify operation and returns its response string, where "0" means
        /// verified. Non-numeric terminal or reference ids make long.Parse throw, which is caught
        /// and returned as "Error: " plus the message rather than thrown.
        /// </summary>
        protected string MellatVerifyRequest(string terminalID, string user, string pass, string SaleReferenceId, long orderId)
        {
            try
            {
                PaymentGatewayClient webService = new PaymentGatewayClient();
                return webService.bpVerifyRequest(long.Parse(terminalID), user, pass, orderId, orderId, long.Parse(SaleReferenceId));
            }
            catch (Exception ex)
            {

                return "Error: " + ex.Message;
            }

        }

        /// <summary>
        /// Calls the gateway's settle operation with the same arguments as verify. On any exception
        /// it returns an empty string and writes the error to TempData, so callers must treat
        /// anything other than "0" as failure.
        /// </summary>
        protected string MellatSettleRequest(string terminalID, string user, string pass, string SaleReferenceId, long orderId)
        {
            string retStr = "";
            try
            {
                PaymentGatewayClient webService = new PaymentGatewayClient();
                retStr = webService.bpSettleRequest(long.Parse(terminalID), user, pass, orderId, orderId, long.Parse(SaleReferenceId));

            }
            catch (Exception ex)
            {
                TempData["Error"] = "Settle Error: " + ex.Message;
            }
            return retStr;
        }

    }
}
