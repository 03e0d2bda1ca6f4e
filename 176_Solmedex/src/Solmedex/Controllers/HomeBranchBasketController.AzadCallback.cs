/*
 * Handles the gateway's return to a branch basket payment. When genCode, Refcode, Icode and
 * OrderID are all present, it loads the stored online payment and its detail rows, and takes the
 * gateway credentials from the gateway properties. It then asks the gateway's track2 endpoint
 * whether the code was paid. Only when the gateway says it was paid and the code matches the
 * stored token does it mark the payment, record cash and credit, and pass the details to
 * UpdateData. Every failure path sets a message and returns the Callback view with danger styling.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Transactions;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using QuameTia;

namespace Solmedex.Controllers
{
    public partial class HomeBranchBasketController : Controller
    {
        /// <summary>
        /// BranchID is kept in TempData for the next request. Danger styling is set first, so an
        /// early return or an exception shows the failure look unless something later replaces it.
        /// </summary>
        public ActionResult Azad(long BranchID = 0)
        {
            TempData["BranchID"] = BranchID;
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";
            try
            {
                long SanadID = 0;
                long ComapnyID = QuameTia.Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;
                string MoneyUnit = QuameTia.MyWebSite.GetCompanyMoneyUnit(ComapnyID).ToString();
                // If any of the four values is empty, nothing is processed and the Callback view
                // is shown without a message.
                if (!String.IsNullOrEmpty(Request.Params["genCode"]) && !String.IsNullOrEmpty(Request.Params["Refcode"]) && !String.IsNullOrEmpty(Request.Params["Icode"]) && !String.IsNullOrEmpty(Request.QueryString["OrderID"]))
                {
                    String querystring = Request.QueryString["OrderID"];
                    QuameTia.Csh_OnlinePayment OnlinePayment = Csh_OnlinePayment.Portal_SelectOnlinePayment(Int64.Parse(querystring));
                    var CshOnlinePaymentDtl = QuameTia.Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(Int64.Parse(querystring));
                    string Onlineresult = "";
                    string Username = "";
                    string Password = "";
                    // The gateway properties are split on '%', and an element containing
                    // "Username" or "Password" gives the text after its last '='. For example,
                    // "Username=u%Password=p" yields "u" and "p".
                    foreach (string element in Payment.GetGatewayProp(OnlinePayment.OnlinePayment_Gateway_Ref).Split('%'))
                    {
                        if (element.IndexOf("Username") >= 0)
                        {
                            Username = element.Substring(element.LastIndexOf('=') + 1);
                        }
                        if (element.IndexOf("Password") >= 0)
                        {
                            Password = element.Substring(element.LastIndexOf('=') + 1);
                        }
                    }
                    String Icode = Request.Params["genCode"];
                    // The tracking URL is built from the AzadSite app setting followed by the
                    // username, password and genCode as path segments.
                    var httpWebRequest = (HttpWebRequest)WebRequest.Create(System.Configuration.ConfigurationManager.AppSettings["AzadSite"] + "/acc/rest/payid/track2/" + Username + "/" + Password + "/" + Icode);
                    // GetResponse raises a WebException for HTTP error statuses, so that case ends
                    // in the catch below and not in the non-OK branch.
                    var httpResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                    if (httpResponse.StatusCode == HttpStatusCode.OK)
                    {
                        string result;
                        var streamReader = new StreamReader(httpResponse.GetResponseStream(), Encoding.GetEncoding("utf-8"));
                        {
                            result = streamReader.ReadToEnd();
                        }
                        httpResponse.Close();
                        var confirmData = JsonConvert.DeserializeObject<AzadConfirmData>(result);
                        // The payment is accepted only when the gateway reports isPayed and
                        // genCode equals the token stored with the payment, so a paid code
                        // belonging to another order is rejected.
                        if (confirmData.isPayed == true && Icode == OnlinePayment.OnlinePayment_Token)
                        {
                            // Credit is recorded only after the payment row has been marked paid,
                            // and a returned SanadID above 0 counts as success.
                            if (Payment.UpdateOnlinePayment(System.Convert.ToInt64(querystring), true, Request.Params["Refcode"]) == true)
                            {
                                ViewBag.OrderID = querystring;
                                ViewBag.ReferenceID = Request.Params["Refcode"];
                                SanadID = Payment.InsertCachAndCredit(ComapnyID, BranchID, OnlinePayment.OnlinePayment_Department_Ref, OnlinePayment.OnlinePayment_Term_Ref, OnlinePayment.OnlinePayment_Customer_Ref, Request.Params["Refcode"], OnlinePayment.OnlinePayment_Price, OnlinePayment.OnlinePayment_Gateway_Ref, System.Convert.ToInt64(querystring));
                                if (SanadID > 0)
                                {

                                    // Refcode is HTML-encoded because the message is HTML built
                                    // with <br /> breaks.
                                    Onlineresult = "پرداخت شما با موفقیت انجام شد و مبلغ " + GlobalFunctions.GetStringMoney(OnlinePayment.OnlinePayment_Price) + " " + MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد<br />شماره پیگیری:" + HttpUtility.HtmlEncode(Request.Params["Refcode"]) + "<br />";
                                    // The message is passed by ref so UpdateData can append to it
                                    // before it is shown.
                                    UpdateData(CshOnlinePaymentDtl, OnlinePayment.OnlinePayment_Price, ref Onlineresult, ComapnyID, BranchID, OnlinePayment.OnlinePayment_Customer_Ref);
                                    ViewBag.Message = Onlineresult;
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
                            ViewBag.Message = "پرداخت انجام نشد!";
                            ViewBag.SpanColor = "color-danger";
                            ViewBag.CardColor = "card-danger";
                            ViewBag.Icon = "fa-close";
                            return View("~/Views/HomeBranch/Basket/Callback.cshtml");
                        }
                    }
                    else
                    {
                        ViewBag.Message = "تراکنش ناموفق! " + httpResponse.StatusCode.ToString();
                        ViewBag.SpanColor = "color-danger";
                        ViewBag.CardColor = "card-danger";
                        ViewBag.Icon = "fa-close";
                        return View("~/Views/HomeBranch/Basket/Callback.cshtml");
                    }

                }
            }
            catch (Exception ex)
            {
                // Any exception, including a failed request or unparsable JSON, leaves its message
                // in TempData, and the view is returned with the danger styling set at the start.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/HomeBranch/Basket/Callback.cshtml");

        }
    }
}
