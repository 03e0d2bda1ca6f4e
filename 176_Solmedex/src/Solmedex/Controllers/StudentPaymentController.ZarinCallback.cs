/*
 * Verifies a student's gateway payment from the Status, Authority and OrderID query values. On a
 * verification status of 100 it updates the online payment with the returned RefID, inserts the
 * cash-and-credit record and runs UpdateData. The amount sent for verification is the stored
 * price, divided by 10 when the company's money unit is Riyal. If any of the three query values is
 * missing, no lookup or verification happens, and the view is returned with the default error
 * styling and no message.
 */
using QuameTia;
using System;
using System.Web;
using System.Web.Mvc;
using System.Collections.Generic;
namespace Solmedex.Controllers
{
    public partial class StudentPaymentController: Controller
    {
        [Authorize(Roles = "Student")]
        public ActionResult Zarin()
        {
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";
            String Message = "";
            try
            {
                // IDs stay 0 when the cookie or a value is missing. A non-numeric value throws
                // into the catch block.
                long customer_id = 0, branch_id = 0, company_id = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(cookie["Customer_ID"]))
                        customer_id = Int64.Parse(cookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(cookie["Branch_ID"]))
                        branch_id = Int64.Parse(cookie["Branch_ID"]);
                    if (!string.IsNullOrEmpty(cookie["Company_ID"]))
                        company_id = Int64.Parse(cookie["Company_ID"]);
                }
                MyWebSite.GetCompanyMoneyUnit(company_id);
                // All three values must be present and non-empty. The Status value itself is never
                // compared; the outcome comes from the verification status.
                if (!string.IsNullOrEmpty(Request.QueryString["Status"]) &&
                    !string.IsNullOrEmpty(Request.QueryString["Authority"]) &&
                    !string.IsNullOrEmpty(Request.QueryString["OrderID"]))
                {
                    string OnlinePayment_ID = Request.QueryString["OrderID"];
                    Csh_OnlinePayment online = Csh_OnlinePayment.Portal_SelectOnlinePayment(Int64.Parse(OnlinePayment_ID));
                    List<Csh_OnlinePaymentDtl> dtl = Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(Int64.Parse(OnlinePayment_ID));
                    // MerchandID takes the text after the last '=' of any '%'-separated property
                    // containing MerchantID, and stays empty if none matches.
                    string MerchandID = "";
                    foreach (String prop in Payment.GetGatewayProp(online.OnlinePayment_Gateway_Ref).Split('%'))
                    {
                        if (prop.IndexOf("MerchantID") >= 0)
                            MerchandID = prop.Substring(prop.LastIndexOf('=') + 1);
                    }
                    // Convert.ToInt32 throws OverflowException when the price does not fit in an
                    // int, and that exception lands in the catch block.
                    int PaymentAmount = Convert.ToInt32(online.OnlinePayment_Price);
                    string InvoiceNumber = Request.QueryString["Authority"];
                    // Turns off the Expect: 100-continue handshake for outgoing HTTP requests in
                    // the whole process before the gateway call.
                    System.Net.ServicePointManager.Expect100Continue = false;
                    ZarinPal.ZarinPal PaymentGateWay = ZarinPal.ZarinPal.Get();
                    // Sandbox mode is switched off on the instance returned by Get before any
                    // verification is sent.
                    PaymentGateWay.DisableSandboxMode();
                    // Example: a Riyal price of 50000 is sent as 5000. Integer division drops the
                    // remainder, so 50005 is also sent as 5000.
                    if (MyWebSite.MoneyUnit == (Int16)MoneyUnitTypes.Riyal)
                    {
                        PaymentAmount = PaymentAmount / 10; //Converts Rial Currency to Toman Currency
                    }
                    // The Authority value from the query string is verified together with the
                    // merchant ID and the adjusted amount.
                    ZarinPal.PaymentVerification PaymentValidate = new ZarinPal.PaymentVerification(MerchandID, PaymentAmount, InvoiceNumber);
                    ZarinPal.VerificationResponse validateResult = PaymentGateWay.InvokePaymentVerification(PaymentValidate);
                    // Status 100 is the only success. Any other status returns at once with the
                    // text from Zarin.ZarinError.
                    if (validateResult.Status == 100)
                    {
                        // Successful Operation
                        if (Payment.UpdateOnlinePayment(Convert.ToInt64(OnlinePayment_ID), true, validateResult.RefID))
                        {
                            ViewBag.OrderID = OnlinePayment_ID;
                            ViewBag.ReferenceID = validateResult.RefID;

                            // This call receives the stored, unconverted price and the gateway's
                            // RefID. A result of 0 or less counts as a failed credit.
                            Int64 CachAndCredit_ID = Payment.InsertCachAndCredit(company_id, branch_id, online.OnlinePayment_Department_Ref,
                                online.OnlinePayment_Term_Ref, customer_id, validateResult.RefID, online.OnlinePayment_Price,
                                online.OnlinePayment_Gateway_Ref, Convert.ToInt64(OnlinePayment_ID));
                            if (CachAndCredit_ID > 0)
                            {
                                Message = "پرداخت شما با موفقیت انجام شد و مبلغ " +
                                    GlobalFunctions.GetStringMoney(online.OnlinePayment_Price) + " " +
                                    MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد" +
                                    "<br />" + "شماره پیگیری:" + validateResult.RefID + "<br />";

                                #region فعال سازی پرداخت
                                UpdateData(dtl, online.OnlinePayment_Price, ref Message);

                                ViewBag.Message = Message;

                                #endregion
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
                        ViewBag.Message = "تراکنش ناموفق! " + global::Zarin.ZarinError(validateResult.Status);
                        ViewBag.SpanColor = "color-danger";
                        ViewBag.CardColor = "card-danger";
                        ViewBag.Icon = "fa-close";
                        return View("~/Views/Student/Payment/Callback.cshtml");
                    }
                }
            }
            catch (Exception exp)
            {
                // Exceptions from parsing, conversion or the gateway call are reduced to their
                // message in TempData, and the default error-styled view follows.
                TempData["Error"] = exp.Message;
            }
            return View("~/Views/Student/Payment/Callback.cshtml");
        }      
    }
}
