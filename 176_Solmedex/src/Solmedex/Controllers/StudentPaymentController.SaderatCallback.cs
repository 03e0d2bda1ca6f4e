/*
 * Handles a gateway return carrying token, merchantId, resultCode, InvoiceNumber and referenceId,
 * read through Request[...]. That lookup searches the query string, form, cookies and server
 * variables. After reading the ids from the encrypted SolmedexPortal cookie, it loads the stored
 * payment and detail rows by invoice number and uses the SHA1 gateway property as the password.
 * When resultCode is "100" it calls the VerifyClient service, and credits the payment only if the
 * verified amount matches the stored price. Any other outcome is turned into a message by
 * SaderatPayment.RetSaderatErrorMessage and shown with warning styling.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using System.Data.SqlClient;
using RaltaNia;
using ZarinPal;

namespace Solmedex.Controllers
{
    public partial class StudentPaymentController : Controller
        {
            //سپرده بانک صادرات
            [Authorize(Roles = "Student")]
            public ActionResult Saderat()
            {
                // The failure styling is the default, so a request that ends in the catch block
                // shows the danger look.
                ViewBag.SpanColor = "color-danger";
                ViewBag.CardColor = "card-danger";
                ViewBag.Icon = "fa-close";
                string _Message = "";
                try
                {
                    // Each id stays 0 when the cookie or its key is absent.
                    long _Customer_ID = 0;
                    long _Branch_ID = 0;
                    long _Company_ID = 0;
                    //خوانده در کوکی
                    if (Request.Cookies["SolmedexPortal"] != null)
                    {
                        HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                        if (!string.IsNullOrEmpty(myCookie["Customer_ID"]))
                        {
                            _Customer_ID = long.Parse(myCookie["Customer_ID"]);
                        }
                        if (!string.IsNullOrEmpty(myCookie["Branch_ID"]))
                        {
                            _Branch_ID = Int64.Parse(myCookie["Branch_ID"]);
                        }
                        if (!string.IsNullOrEmpty(myCookie["Company_ID"]))
                        {
                            _Company_ID = Int64.Parse(myCookie["Company_ID"]);
                        }
                    }
                    MyWebSite.GetCompanyMoneyUnit(_Company_ID);


                    // Request[...] returns null for an absent key. A null or non-numeric
                    // InvoiceNumber makes Int64.Parse throw into the catch.
                    string token = Request["token"];
                    string merchantId = Request["merchantId"];
                    string resultCode = Request["resultCode"];
                    string InvoiceNumber = Request["InvoiceNumber"];
                    string RefID = Request["referenceId"];
                    //بازیافت
                    Csh_OnlinePayment _Payment = Csh_OnlinePayment.Portal_SelectOnlinePayment(Int64.Parse(InvoiceNumber));
                    List<Csh_OnlinePaymentDtl> _PaymentDtl = Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(Int64.Parse(InvoiceNumber));
                    string _GetwayPassWord = "";
                    //معلوم کردن رمز
                    foreach (string item in (Payment.GetGatewayProp(_Payment.OnlinePayment_Gateway_Ref)).Split('%'))
                    {
                        if (item.IndexOf("SHA1") >= 0)
                        {
                            _GetwayPassWord = item.Substring(item.LastIndexOf('=') + 1);
                        }
                    }

                    // The using block disposes the service client on every path, including the
                    // early returns inside it.
                    using (Solmedex.Saderat_Verify.VerifyClient client = new Solmedex.Saderat_Verify.VerifyClient())
                    {//تایید پرداخت
                        // Only resultCode "100" leads to verification. If resultCode is null, the
                        // else branch calls resultCode.ToString(), which throws, and the catch
                        // reports it.
                        if (!string.IsNullOrEmpty(resultCode) && resultCode == "100")
                        {

                            // A positive return is treated as the verified amount; any other value
                            // is passed on as an error code.
                            long resultCodeNow = client.KicccPaymentsVerification(token, merchantId, RefID, _GetwayPassWord);

                            // The expected amount is scaled only when MoneyUnit is 1. Example: a
                            // stored price of 25000 needs a verified 250000 when MoneyUnit is 1,
                            // and 25000 otherwise. A positive value that does not match also goes
                            // to the error-message branch.
                            if (resultCodeNow > 0 && resultCodeNow == (MyWebSite.MoneyUnit == 1 ? _Payment.OnlinePayment_Price * 10 : _Payment.OnlinePayment_Price))
                            {//پرداخت شده

                                // RefID is stored as the payment's reference before the credit is
                                // inserted.
                                if (Payment.UpdateOnlinePayment(System.Convert.ToInt64(InvoiceNumber), true, RefID))
                                {
                                    ViewBag.OrderID = InvoiceNumber;
                                    ViewBag.ReferenceID = RefID;
                                    // Only a positive id from InsertCachAndCredit counts as
                                    // success. The credited price is the stored one, not the
                                    // verified value.
                                    if (Payment.InsertCachAndCredit(_Company_ID, _Branch_ID, _Payment.OnlinePayment_Department_Ref, _Payment.OnlinePayment_Term_Ref, _Customer_ID, RefID, _Payment.OnlinePayment_Price, _Payment.OnlinePayment_Gateway_Ref, Convert.ToInt64(InvoiceNumber)) > 0)
                                    {

                                        _Message = "پرداخت شما با موفقیت انجام شد و مبلغ " + GlobalFunctions.GetStringMoney(_Payment.OnlinePayment_Price) + " " + MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد" + "<br />" + "شماره پیگیری:" + RefID + "<br />";
                                        // UpdateData can add to _Message through ref before it is
                                        // shown.
                                        UpdateData(_PaymentDtl, _Payment.OnlinePayment_Price, ref _Message);

                                        ViewBag.Message = _Message;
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
                                // A non-matching or non-positive verification result is converted
                                // to text for RetSaderatErrorMessage. These branches use the
                                // warning colours and the fa-check icon instead of the danger set.
                                ViewBag.Message = SaderatPayment.RetSaderatErrorMessage(resultCodeNow.ToString());
                                ViewBag.SpanColor = "color-warning";
                                ViewBag.CardColor = "card-warning";
                                ViewBag.Icon = "fa-check";
                            }
                        }
                        else
                        {
                            ViewBag.Message = SaderatPayment.RetSaderatErrorMessage(resultCode.ToString());
                            ViewBag.SpanColor = "color-warning";
                            ViewBag.CardColor = "card-warning";
                            ViewBag.Icon = "fa-check";
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Exceptions from parsing, lookups or the verification service are shown only
                    // through TempData.
                    TempData["Error"] = ex.Message;
                }
                return View("~/Views/Student/Payment/Callback.cshtml");
            }
        }
}
