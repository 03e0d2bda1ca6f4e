/*
 * Handles the Pasargad gateway's return for a student payment. The invoice number, date and
 * transaction reference come from the query string, and the stored online payment and its details
 * are loaded by that invoice number. PasargadReadPaymentResult supplies an XML result. The payment
 * counts only when that XML's result element is true and PasargadVerifyPayment succeeds with the
 * merchant code, terminal code and private key taken from the gateway settings. On success the
 * record is marked paid with the bank's reference number, credit is inserted and UpdateData
 * extends the message. Failure branches set their message and fall through to the one final
 * Callback view, except when the result is empty.
 */
using System;
using System.Web.Mvc;
using System.Xml;
using Newtonsoft.Json;
using QuameTia;

namespace Solmedex.Controllers
{
    public partial class StudentPaymentController : Controller
    {
        #region Pasargad
        /// <summary>
        /// Pasargad return action, limited to the Student role.
        /// </summary>
        [Authorize(Roles = "Student")]
        public ActionResult Pasargad()
        {
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";
            var message = "";
            // Each ID stays 0 unless the decrypted portal cookie holds a value. A value that is
            // not numeric throws and is caught below.
            long customerID = 0, branchID = 0, companyID = 0;
            try
            {
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(cookie["Customer_ID"])) customerID = long.Parse(cookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(cookie["Branch_ID"])) branchID = long.Parse(cookie["Branch_ID"]);
                    if (!string.IsNullOrEmpty(cookie["Company_ID"])) companyID = long.Parse(cookie["Company_ID"]);
                }
                var companyMony = MyWebSite.GetCompanyMoneyUnit(companyID);

                var invoiceNumber = Request.QueryString["iN"];
                var invoiceDate = Request.QueryString["iD"];
                var transactionReferenceId = Request.QueryString["tref"];

                // long.Parse throws when the iN query value is missing or not numeric. This
                // happens before the gateway result is even read.
                var onlinePayment = Csh_OnlinePayment.Portal_SelectOnlinePayment(long.Parse(invoiceNumber));
                var listDtl = Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(long.Parse(invoiceNumber));
                var terminalId = "";
                var merchantCode = "";
                var xmlPrivateKey = "";

                foreach (var item in Payment.GetGatewayProp(onlinePayment.OnlinePayment_Gateway_Ref).Split('%'))
                {
                    if (item.IndexOf("TerminalCode") >= 0)
                        terminalId = item.Substring(item.LastIndexOf('=') + 1);
                    if (item.IndexOf("MerchantCode") >= 0)
                        merchantCode = item.Substring(item.LastIndexOf('=') + 1);
                    // The private key keeps everything after the first '=', unlike the other keys,
                    // which keep only the text after the last one. For example, "PrivateKey=a=b"
                    // gives "a=b" here, while the LastIndexOf form would give "b".
                    if (item.IndexOf("PrivateKey") >= 0)
                        xmlPrivateKey = item.Substring(item.IndexOf('=') + 1);
                }
                var result = PasargadReadPaymentResult();
                // An empty result means no transaction data came back, so the method returns early
                // with the failure message.
                if (result == "")
                {
                    ViewBag.Message = "متاسفانه تراکنش انجام نشد";
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";
                    return View("~/Views/Student/Payment/Callback.cshtml");
                }

                var xmlDoc = new XmlDocument(); // Create an XML document object
                // With a null resolver, XmlDocument does not fetch external entities or DTDs
                // referenced in the result.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(result);

                // Each "//" query returns the first matching element anywhere in the document. A
                // missing element gives null, and reading its InnerText throws into the catch
                // block.
                var xnlResult = (XmlElement)xmlDoc.SelectSingleNode("//result");
                var xnlTraceNumber = (XmlElement)xmlDoc.SelectSingleNode("//traceNumber");
                var xnlReferenceNumber = (XmlElement)xmlDoc.SelectSingleNode("//referenceNumber"); // شماره پیگیری بانک که به عنوان شماره پیگیری بازگشت داده می شود

                // Convert.ToBoolean accepts "true" or "false" in any case and throws on other
                // text. Verification runs only when the result is already true.
                if (System.Convert.ToBoolean(xnlResult.InnerText) == true && PasargadVerifyPayment(invoiceNumber, invoiceDate, onlinePayment.OnlinePayment_Price, xmlPrivateKey, merchantCode, terminalId))
                {
                    var referancNumber = xnlReferenceNumber.InnerText;

                    // The bank reference number, not the transaction reference from the query
                    // string, is stored as the payment's reference.
                    if (Payment.UpdateOnlinePayment(System.Convert.ToInt64(invoiceNumber), true, referancNumber))
                    {
                        ViewBag.OrderID = invoiceNumber;
                        ViewBag.ReferenceID = referancNumber;

                        var insertedCashID = Payment.InsertCachAndCredit(companyID, branchID, onlinePayment.OnlinePayment_Department_Ref, onlinePayment.OnlinePayment_Term_Ref,
                            customerID, referancNumber, onlinePayment.OnlinePayment_Price,
                            onlinePayment.OnlinePayment_Gateway_Ref, System.Convert.ToInt64(invoiceNumber));
                        // An inserted cash ID above zero means the credit was stored; zero or less
                        // shows the recording-error message.
                        if (insertedCashID > 0)
                        {
                            message = "پرداخت شما با موفقیت انجام شد و مبلغ " + GlobalFunctions.GetStringMoney(onlinePayment.OnlinePayment_Price) + " " + MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد" + @"<br />" +
                                "شماره پیگیری:" + referancNumber + "<br />";

                            UpdateData(listDtl, onlinePayment.OnlinePayment_Price, ref message);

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
                else
                {
                    ViewBag.Message = "متاسفانه پرداخت انجام نشده است";
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";
                }

            }
            catch (Exception ex)
            {
                // Parse, XML and null-reference failures all end here. The exception text is kept
                // in TempData for the view.
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Student/Payment/Callback.cshtml");
        }
        #endregion
    }
}
