/*
 * Handles the return from gateway type 6 after a branch basket has been paid. It loads the online
 * payment row and its detail rows using the invoice number in the query string, and reads the
 * terminal, merchant and key values from the gateway settings. It then asks
 * PasargadReadPaymentResult for the XML result and confirms it with PasargadVerifyPayment. Only
 * when both succeed does it mark the payment paid, record the cash and credit, and let UpdateData
 * settle the paid items. Every outcome renders the same Callback view, with the message and
 * colours carried in ViewBag.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using System.Xml;

namespace Solmedex.Controllers
{
    public partial class HomeBranchBasketController : Controller
    {
        #region Pasargad

        /// <summary>
        /// BranchID comes from the route. It is kept in TempData and is also used below to find the
        /// company and to record the credit.
        /// </summary>
        public ActionResult Pasargad(long BranchID = 0)
        {
            TempData["BranchID"] = BranchID;

            // Failure colours are set first, so every early return and both catch blocks render
            // with them without setting them again.
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";
            string Message = "";
            try
            {
                long CompanyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;
                MyWebSite.GetCompanyMoneyUnit(CompanyID);
                // iN is the online payment ID that Register posted as invoiceNumber. If it is
                // missing or not numeric, long.Parse throws and the general catch turns that into
                // an error message.
                string InvoiceNumber = Request.QueryString["iN"];
                string invoice_date = Request.QueryString["iD"];
                string tref = Request.QueryString["tref"];
                Csh_OnlinePayment sCsh_OnlinePayment = Csh_OnlinePayment.Portal_SelectOnlinePayment(long.Parse(InvoiceNumber));
                List<Csh_OnlinePaymentDtl> lstCsh_OnlinePaymentDtl = Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(long.Parse(InvoiceNumber));
                string terminalId = "";
                string merchantId = "";
                string privateKey = "";

                // Gateway settings are one string of '%'-separated key=value segments, matched by
                // substring. Codes keep the text after the last '='. The private key keeps
                // everything after the first '=', because its own text may contain '=':
                // "PrivateKey=ab=c" gives "ab=c".
                string[] gatewayPropArray = Payment.GetGatewayProp(sCsh_OnlinePayment.OnlinePayment_Gateway_Ref).Split('%');
                for (int j = 0; j <= gatewayPropArray.Length - 1; j++)
                {
                    if (gatewayPropArray[j].IndexOf("TerminalCode") >= 0)
                        terminalId = gatewayPropArray[j].Substring(gatewayPropArray[j].LastIndexOf('=') + 1);
                    if (gatewayPropArray[j].IndexOf("MerchantCode") >= 0)
                        merchantId = gatewayPropArray[j].Substring(gatewayPropArray[j].LastIndexOf('=') + 1);
                    if (gatewayPropArray[j].IndexOf("PrivateKey") >= 0)
                        privateKey = gatewayPropArray[j].Substring(gatewayPropArray[j].IndexOf('=') + 1);
                }
                // An empty string means no usable result, so the view is returned before any XML
                // parsing.
                string result = PasargadReadPaymentResult();
                if (result == "")
                {
                    ViewBag.Message = "متاسفانه تراکنش انجام نشد";
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";
                    return View("~/Views/HomeBranch/Basket/Callback.cshtml");
                }
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(result);
                // A missing node gives null here. Reading InnerText on it then throws, and the
                // general catch handles that.
                XmlElement xResult = (XmlElement)doc.SelectSingleNode("//result");
                XmlElement xTraceNumber = (XmlElement)doc.SelectSingleNode("//traceNumber");
                XmlElement xReferenceNumber = (XmlElement)doc.SelectSingleNode("//referenceNumber");
                // Convert.ToBoolean accepts only "true" or "false", in any case. Because &&
                // short-circuits, the verify call with the stored price runs only when the result
                // node is true.
                if (Convert.ToBoolean(xResult.InnerText) && PasargadVerifyPayment(InvoiceNumber, invoice_date, sCsh_OnlinePayment.OnlinePayment_Price, privateKey, merchantId, terminalId))
                {
                    string refId = xReferenceNumber.InnerText;
                    // The payment row is marked paid with the reference number before any credit
                    // is written. If that update reports failure, nothing is credited.
                    if (Payment.UpdateOnlinePayment(Convert.ToInt64(InvoiceNumber), true, refId))
                    {
                        ViewBag.OrderID = InvoiceNumber;
                        ViewBag.ReferenceID = refId;
                        // A positive return is taken to mean the cash and credit entry for the
                        // stored price and customer succeeded.
                        if (Payment.InsertCachAndCredit(CompanyID, BranchID, sCsh_OnlinePayment.OnlinePayment_Department_Ref, sCsh_OnlinePayment.OnlinePayment_Term_Ref, sCsh_OnlinePayment.OnlinePayment_Customer_Ref, refId, sCsh_OnlinePayment.OnlinePayment_Price, sCsh_OnlinePayment.OnlinePayment_Gateway_Ref, Convert.ToInt64(InvoiceNumber)) > 0)
                        {
                            Message = "پرداخت شما با موفقیت انجام شد و مبلغ " + GlobalFunctions.GetStringMoney(sCsh_OnlinePayment.OnlinePayment_Price) + " " + MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد<br />شماره پیگیری:" + refId + "<br />";
                            // UpdateData takes Message by ref, so ViewBag.Message is assigned only
                            // after it returns.
                            UpdateData(lstCsh_OnlinePaymentDtl, sCsh_OnlinePayment.OnlinePayment_Price, ref Message, CompanyID, BranchID, sCsh_OnlinePayment.OnlinePayment_Customer_Ref);
                            ViewBag.Message = Message;
                        }
                        else
                        {
                            ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است";
                            ViewBag.SpanColor = "color-danger";
                            ViewBag.CardColor = "card-danger";
                            ViewBag.Icon = "fa-close";
                            return View("~/Views/HomeBranch/Basket/Callback.cshtml");
                        }
                    }
                    else
                    {
                        ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است";
                        ViewBag.SpanColor = "color-danger";
                        ViewBag.CardColor = "card-danger";
                        ViewBag.Icon = "fa-close";
                        return View("~/Views/HomeBranch/Basket/Callback.cshtml");
                    }
                }
                else
                {
                    ViewBag.Message = "متاسفانه پرداخت انجام نشده است";
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";
                    return View("~/Views/HomeBranch/Basket/Callback.cshtml");
                }
            }
            catch (SqlException)
            {
                // Database failures show a fixed text; any other exception shows its own message
                // in the same view.
                TempData["Error"] = "Database Error";
            }
            catch (Exception ep)
            {
                TempData["Error"] = ep.Message;
            }
            return View("~/Views/HomeBranch/Basket/Callback.cshtml");
        }



        #endregion


    }
}
