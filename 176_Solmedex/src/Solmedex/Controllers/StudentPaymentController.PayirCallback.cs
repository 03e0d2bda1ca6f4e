/*
 * Handles the Pay.ir gateway's return. It requires a posted transId and an OrderID in the query
 * string, and loads the stored online payment and its details by that order. The posted transId
 * must equal the token stored on the payment. After that, Payment_payir.verify is called with the
 * API key from the gateway settings, and its JSON reply is read into Payir_Parameters. A reply
 * status of 1 marks the record paid with transId as reference, inserts credit and lets UpdateData
 * extend the message. Any other status shows the gateway's error code and text. Every path renders
 * the shared Callback view.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public partial class StudentPaymentController : Controller
    {
        /// <summary>
        /// Pay.ir return action, limited to the Student role.
        /// </summary>
        [Authorize(Roles = "Student")]
        public ActionResult Payir()
        {

            // These danger styles remain in place for any path that does not change them,
            // including the catch block.
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";

            string retmessage = "";
            try
            {
                // The IDs default to 0 and are filled only from non-empty cookie values.
                // Non-numeric text throws into the catch block.
                long customerID = 0, branchID = 0, companyID = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {

                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(cookie["Customer_ID"]))
                        customerID = long.Parse(cookie["Customer_ID"]);

                    if (!string.IsNullOrEmpty(cookie["Branch_ID"]))
                        branchID = long.Parse(cookie["Branch_ID"]);

                    if (!string.IsNullOrEmpty(cookie["Company_ID"]))
                        companyID = long.Parse(cookie["Company_ID"]);
                }

                MyWebSite.GetCompanyMoneyUnit(companyID);
                // Without a posted transId nothing is looked up, and the incomplete-information
                // message is shown.
                if (!string.IsNullOrEmpty(Request.Form["transId"]))
                {
                    if (!string.IsNullOrEmpty(Request.QueryString["OrderID"]))
                    {
                        string qsOrderID = Request.QueryString["OrderID"];
                        // long.Parse throws on a non-numeric OrderID, which the catch block
                        // handles.
                        Csh_OnlinePayment onlinepayment = Csh_OnlinePayment.Portal_SelectOnlinePayment(long.Parse(qsOrderID));
                        List<Csh_OnlinePaymentDtl> onlinepaymetnetDtList = Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(long.Parse(qsOrderID));
                        string token = "";
                        string[] rowProps = QuameTia.Payment.GetGatewayProp(onlinepayment.OnlinePayment_Gateway_Ref).Split('%');
                        foreach (string strProp in rowProps)
                        {
                            // The last piece containing "Payir_API" wins if more than one matches.
                            if (strProp.IndexOf("Payir_API") >= 0)
                            {
                                token = strProp.Substring(strProp.LastIndexOf('=') + 1); // استخراج api از تکه حاوی آن
                            }
                        }

                        string transID = Request.Form["transId"];
                        // A transId that differs from the token saved for this order stops
                        // processing before any call to the gateway.
                        if (transID != onlinepayment.OnlinePayment_Token)
                        {
                            ViewBag.Message = "اطلاعات پرداخت شما ناقص است به همین علت پرداخت انجام نشد";
                            return View("~/Views/Student/Payment/Callback.cshtml");
                        }

                        var payment = new Payment_payir();
                        // The JSON reply from verify is mapped onto Payir_Parameters. Its status,
                        // errorCode and errorMessage fields drive the branches below.
                        var result = Newtonsoft.Json.JsonConvert.DeserializeObject<Payir_Parameters>(payment.verify(token, transID));

                        // Only status 1 is treated as a verified payment.
                        if (result.status == 1)
                        {
                            // The posted transId doubles as the reference ID saved on the payment
                            // and shown to the student.
                            string referenceID = Request.Form["transId"];
                            // The payment is marked paid first. If that update fails, no credit is
                            // inserted.
                            if (QuameTia.Payment.UpdateOnlinePayment(System.Convert.ToInt64(qsOrderID), true, referenceID))
                            {
                                ViewBag.OrderID = qsOrderID;
                                ViewBag.ReferenceID = referenceID;


                                long creditID = QuameTia.Payment.InsertCachAndCredit(companyID, branchID, onlinepayment.OnlinePayment_Department_Ref, onlinepayment.OnlinePayment_Term_Ref, customerID, referenceID, onlinepayment.OnlinePayment_Price, onlinepayment.OnlinePayment_Gateway_Ref, System.Convert.ToInt64(qsOrderID));
                                // A credit ID above zero means the cash and credit entry was
                                // written; otherwise the recording-error message is shown.
                                if (creditID > 0)
                                {
                                    retmessage = "پرداخت شما با موفقیت انجام شد و مبلغ " + GlobalFunctions.GetStringMoney(onlinepayment.OnlinePayment_Price) + " " + MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد<br />شماره پیگیری:" + referenceID + "<br />";
                                    // The success text is passed by ref so UpdateData can append
                                    // to it before it reaches ViewBag.
                                    UpdateData(onlinepaymetnetDtList, onlinepayment.OnlinePayment_Price, ref retmessage);
                                    ViewBag.Message = retmessage;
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
                            // The gateway's own error code and message are shown unchanged, joined
                            // by an HTML line break.
                            ViewBag.Message = "کدخطا : " + result.errorCode + "<br />پیغام خطا : " + result.errorMessage;

                            ViewBag.SpanColor = "color-danger";
                            ViewBag.CardColor = "card-danger";
                            ViewBag.Icon = "fa-close";
                        }
                    }
                    else
                    {


                        // This branch is reached when transId was posted but the query string has
                        // no OrderID.
                        ViewBag.Message = "اطلاعات پرداخت شما ناقص است به همین علت پرداخت انجام نشد";

                        ViewBag.SpanColor = "color-danger";
                        ViewBag.CardColor = "card-danger";
                        ViewBag.Icon = "fa-close";
                    }

                }
                else
                {
                    ViewBag.Message = "اطلاعات پرداخت شما ناقص است به همین علت پرداخت انجام نشد";

                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";
                }
            }
            catch (Exception ex)
            {
                // Any exception leaves its text in TempData, and the final Callback view is
                // rendered with the default styling.
                TempData["Error"] = ex.Message;
            }


            return View("~/Views/Student/Payment/Callback.cshtml");
        }

    }
}
