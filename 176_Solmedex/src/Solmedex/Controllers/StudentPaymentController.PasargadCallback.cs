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
        [Authorize(Roles = "Student")]
        public ActionResult Pasargad()
        {
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";
            var message = "";
            long customerID = 0, branchID = 0, companyID = 0;
            try
            {
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var coki = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(coki["Customer_ID"])) customerID = long.Parse(coki["Customer_ID"]);
                    if (!string.IsNullOrEmpty(coki["Branch_ID"])) branchID = long.Parse(coki["Branch_ID"]);
                    if (!string.IsNullOrEmpty(coki["Company_ID"])) companyID = long.Parse(coki["Company_ID"]);
                }
                var companyMony = MyWebSite.GetCompanyMoneyUnit(companyID);

                var invoiceNumber = Request.QueryString["iN"];
                var invoiceDate = Request.QueryString["iD"];
                var transactionReferenceId = Request.QueryString["tref"];

                var onlinePaymentReferanceId = invoiceNumber;
                var onlinePaymentDetail = Csh_OnlinePayment.Portal_SelectOnlinePayment(long.Parse(onlinePaymentReferanceId));
                var listDtl = Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(long.Parse(onlinePaymentReferanceId));
                var terminalId = "";
                var merchantCode = "";
                var xmlPrivateKey = "";

                foreach (var data in Payment.GetGatewayProp(onlinePaymentDetail.OnlinePayment_Gateway_Ref).Split('%'))
                {
                    if (data.IndexOf("TerminalCode") >= 0)
                        terminalId = data.Substring(data.LastIndexOf('=') + 1);
                    if (data.IndexOf("MerchantCode") >= 0)
                        merchantCode = data.Substring(data.LastIndexOf('=') + 1);
                    if (data.IndexOf("PrivateKey") >= 0)
                        xmlPrivateKey = data.Substring(data.IndexOf('=') + 1);
                }
                var result = PasargadReadPaymentResult();
                if (result == "")
                {
                    ViewBag.Message = "متاسفانه تراکنش انجام نشد";
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";
                    return View("~/Views/Student/Payment/Callback.cshtml");
                }

                var xmlDoc = new XmlDocument(); // Create an XML document object
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(result);

                var xnlResult = (XmlElement)xmlDoc.SelectSingleNode("//result");
                var xnlTraceNumber = (XmlElement)xmlDoc.SelectSingleNode("//traceNumber");
                var xnlReferenceNumber = (XmlElement)xmlDoc.SelectSingleNode("//referenceNumber"); // شماره پیگیری بانک که به عنوان شماره پیگیری بازگشت داده می شود

                if (System.Convert.ToBoolean(xnlResult.InnerText) == true)
                {
                    var referancNumber = xnlReferenceNumber.InnerText;

                    if (Payment.UpdateOnlinePayment(System.Convert.ToInt64(onlinePaymentReferanceId), true, referancNumber))
                    {
                        ViewBag.OrderID = onlinePaymentReferanceId;
                        ViewBag.ReferenceID = referancNumber;

                        var insertedCashID = Payment.InsertCachAndCredit(companyID, branchID, onlinePaymentDetail.OnlinePayment_Department_Ref, onlinePaymentDetail.OnlinePayment_Term_Ref,
                            customerID, referancNumber, onlinePaymentDetail.OnlinePayment_Price,
                            onlinePaymentDetail.OnlinePayment_Gateway_Ref, System.Convert.ToInt64(onlinePaymentReferanceId));
                        if (insertedCashID > 0)
                        {
                            message = "پرداخت شما با موفقیت انجام شد و مبلغ " + GlobalFunctions.GetStringMoney(onlinePaymentDetail.OnlinePayment_Price) + " " + MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد" + @"<br />" +
                                "شماره پیگیری:" + referancNumber + "<br />";

                            PasargadVerifyPayment(onlinePaymentReferanceId, invoiceDate, onlinePaymentDetail.OnlinePayment_Price, xmlPrivateKey, merchantCode, terminalId);
                            UpdateData(listDtl, onlinePaymentDetail.OnlinePayment_Price, ref message);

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
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Student/Payment/Callback.cshtml");
        }
        #endregion
    }
}
