/*
 * Handles the return from the Azad gateway for a student payment. It reads the customer, branch
 * and company ids from the encrypted portal cookie and asks the gateway's tracking service whether
 * the generated code was paid. If the service confirms it and the code matches the order's stored
 * token, it marks the online payment paid, adds the full price to the customer's credit and passes
 * the detail items to UpdateData. Every path ends on the student Callback.cshtml view.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using System.Web.Mvc;
using Newtonsoft.Json;
using QuameTia;

namespace Solmedex.Controllers
{
    /// <summary>
    /// متد های کنترلر پرداخت دانشجو
    /// </summary>
    public partial class StudentPaymentController : Controller
    {



        /// <summary>
        /// چک کردن و بررسی پرداخت به درگاه آزاد
        /// </summary>
        public ActionResult Azad()
        {
            // Failure styling is the default, and each failure branch sets it again before
            // returning.
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";

            string Msg = "";
            try
            {
                // Each id stays 0 when the cookie or its key is missing, and that 0 is then used
                // for the money unit lookup and the credit insert.
                long CustomerID = 0;
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    // A non-numeric cookie value makes long.Parse throw, and the catch stores the
                    // message in TempData["Error"].
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(myCookie["Customer_ID"])) CustomerID = long.Parse(myCookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(myCookie["Branch_ID"])) BranchID = long.Parse(myCookie["Branch_ID"]);
                    if (!string.IsNullOrEmpty(myCookie["Company_ID"])) CompanyID = long.Parse(myCookie["Company_ID"]);
                }

                MyWebSite.GetCompanyMoneyUnit(CompanyID);

                // genCode, Refcode and Icode are read through Request.Params, so they may come
                // from the query string or the form, but OrderID must be in the query string. If
                // any of them is missing, no check is made and the view shows no message.
                if (!string.IsNullOrEmpty(Request.Params["genCode"]) && !string.IsNullOrEmpty(Request.Params["Refcode"]) && !string.IsNullOrEmpty(Request.Params["Icode"]) && !string.IsNullOrEmpty(Request.QueryString["OrderID"]))
                {
                    string PaymentID = Request.QueryString["OrderID"];
                    Csh_OnlinePayment OnlinePayment = Csh_OnlinePayment.Portal_SelectOnlinePayment(long.Parse(PaymentID));
                    List<Csh_OnlinePaymentDtl> OnlinePayment_Dtl = Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(long.Parse(PaymentID));
                    string MyUserName = "";
                    string MyPassword = "";
                    // Gateway settings are '%'-separated items. For an item containing "Username"
                    // or "Password", the text after its last '=' is taken, and a later match
                    // overwrites an earlier one.
                    string[] GatewayProps = Payment.GetGatewayProp(OnlinePayment.OnlinePayment_Gateway_Ref).Split(new string[] { "%" }, StringSplitOptions.None);
                    foreach (var item in GatewayProps)
                    {
                        if (item.IndexOf("Username") >= 0) MyUserName = item.Substring(item.LastIndexOf('=') + 1);
                        if (item.IndexOf("Password") >= 0) MyPassword = item.Substring(item.LastIndexOf('=') + 1);
                    }

                    string genCode = Request.Params["genCode"];

                    // The user name, password and genCode go into the URL path of a GET request to
                    // the address in the AzadSite app setting.
                    HttpWebResponse webresponse = (HttpWebResponse)WebRequest.Create(System.Configuration.ConfigurationManager.AppSettings["AzadSite"] + "/acc/rest/payid/track2/" + MyUserName + "/" + MyPassword + "/" + genCode).GetResponse();
                    if (webresponse.StatusCode == HttpStatusCode.OK)
                    {
                        string strResult = new StreamReader(webresponse.GetResponseStream(), Encoding.GetEncoding("utf-8")).ReadToEnd(); webresponse.Close();

                        AzadConfirmData confirmData = JsonConvert.DeserializeObject<AzadConfirmData>(strResult);

                        // The gateway must report the code as paid, and the genCode in the request
                        // must equal the token stored on the order; otherwise the "payment not
                        // done" message is shown.
                        if (confirmData.isPayed && genCode == OnlinePayment.OnlinePayment_Token)
                        {
                            // The order is marked paid with Refcode before any credit is added, so
                            // if crediting fails the order stays marked paid.
                            if (Payment.UpdateOnlinePayment(System.Convert.ToInt64(PaymentID), true, Request.Params["Refcode"]))
                            {
                                ViewBag.OrderID = PaymentID;
                                ViewBag.ReferenceID = Request.Params["Refcode"];
                                // The credit entry uses the customer id from the cookie, not the
                                // customer stored on the order.
                                if (Payment.InsertCachAndCredit(CompanyID, BranchID, OnlinePayment.OnlinePayment_Department_Ref, OnlinePayment.OnlinePayment_Term_Ref, CustomerID, Request.Params["Refcode"], OnlinePayment.OnlinePayment_Price, OnlinePayment.OnlinePayment_Gateway_Ref, System.Convert.ToInt64(PaymentID)) > 0)
                                {
                                    // Refcode comes from the request and this text is rendered as
                                    // HTML, so it is HTML-encoded here.
                                    Msg = "پرداخت شما با موفقیت انجام شد و مبلغ " + GlobalFunctions.GetStringMoney(OnlinePayment.OnlinePayment_Price) + " " + MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد" + "<br />" + "شماره پیگیری:" + HttpUtility.HtmlEncode(Request.Params["Refcode"]) + "<br />";
                                    // Msg is passed by ref, so UpdateData can extend the success
                                    // text before it is shown.
                                    UpdateData(OnlinePayment_Dtl, OnlinePayment.OnlinePayment_Price, ref Msg);

                                    ViewBag.Message = Msg;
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
                            ViewBag.Message = "پرداخت انجام نشد!";
                            ViewBag.SpanColor = "color-danger";
                            ViewBag.CardColor = "card-danger";
                            ViewBag.Icon = "fa-close";
                            return View("~/Views/Student/Payment/Callback.cshtml");
                        }
                    }
                    else
                    {
                        ViewBag.Message = "تراکنش ناموفق! " + webresponse.StatusCode.ToString();
                        ViewBag.SpanColor = "color-danger";
                        ViewBag.CardColor = "card-danger";
                        ViewBag.Icon = "fa-close";
                        return View("~/Views/Student/Payment/Callback.cshtml");
                    }
                }
            }
            catch (Exception Ex)
            {
                // Parse, network and deserialization errors all end here, and the view is still
                // rendered.
                TempData["Error"] = Ex.Message;
            }

            return View("~/Views/Student/Payment/Callback.cshtml");
        }

    }

}
