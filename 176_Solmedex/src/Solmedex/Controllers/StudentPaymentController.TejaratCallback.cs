/*
 * Completes a student payment that returns with a token, result code, invoice number and reference
 * ID. It reads IDs from the encrypted portal cookie, loads the payment row and its details by
 * InvoiceNumber, and extracts MerchantID and the SHA1 property from the gateway settings. It
 * verifies the token through Tejarat_Verify.VerifyClient only when resultCode is 100. The verified
 * amount must equal the stored price, scaled by 10 when MoneyUnit is 1, before the payment is
 * updated, credited and passed to UpdateData. Every outcome renders the shared Callback view.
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
        /// Only authenticated users in the Student role reach this action; others are stopped
        /// before any gateway data is read.
        /// </summary>
        [Authorize(Roles = "Student")]
        public ActionResult Tejarat()
        {
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";
            string message = "";

            try
            {
                // IDs stay 0 when the cookie or one of its values is missing. A non-numeric value
                // makes Int64.Parse throw into the catch block.
                long customerID = 0, branchID = 0, companyID = 0;

                #region کاربر
                ///کاربر
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(cookie["Customer_ID"]))
                    {
                        customerID = Int64.Parse(cookie["Customer_ID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["Branch_ID"]))
                    {
                        branchID = Int64.Parse(cookie["Branch_ID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["Company_ID"]))
                    {
                        companyID = Int64.Parse(cookie["Company_ID"]);
                    }


                }//کاربر
                #endregion

                // Its return value is not used. It runs before MyWebSite.MoneyUnit and
                // MoneyUnitText are read below.
                MyWebSite.GetCompanyMoneyUnit(companyID);

                // Request[...] searches the query string, form, cookies and server variables.
                // InvoiceNumber holds the online-payment ID, and a missing or non-numeric value
                // throws on Int64.Parse below.
                string token = Request["token"];
                string merchantId = Request["merchantId"];
                string resultCode = Request["resultCode"];
                string reservationNumber = Request["InvoiceNumber"];
                string referenceNumber = Request["referenceId"];

                QuameTia.Csh_OnlinePayment pay = QuameTia.Csh_OnlinePayment.Portal_SelectOnlinePayment(Int64.Parse(reservationNumber));
                List<QuameTia.Csh_OnlinePaymentDtl> lstOnlineDTL = QuameTia.Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(Int64.Parse(reservationNumber));

                #region MerchantID
                string MerchantID = "";
                string H_SHA1 = "";
                // Each '%'-separated pair is matched by substring. A pair containing MerchantID
                // fills MerchantID, and a pair containing SHA1 fills H_SHA1, each taken after the
                // last '='. Keys that are absent leave empty strings.
                var lstProperties = Payment.GetGatewayProp(pay.OnlinePayment_Gateway_Ref).Split('%');
                foreach (string prop in lstProperties)
                {
                    if (prop.IndexOf("MerchantID") >= 0)
                    {
                        MerchantID = prop.Substring(prop.LastIndexOf('=') + 1);
                    }
                    if (prop.IndexOf("SHA1") >= 0)
                    {
                        H_SHA1 = prop.Substring(prop.LastIndexOf('=') + 1);
                    }
                }
                #endregion

                // The using block disposes the verify client on every path, including the early
                // returns inside it.
                using (Solmedex.Tejarat_Verify.VerifyClient client = new Solmedex.Tejarat_Verify.VerifyClient())
                {
                    // Only code 100 leads to verification. Any other code is turned into text by
                    // RetTejaratErrorMessage without contacting the verify service.
                    if (!string.IsNullOrEmpty(resultCode) && resultCode == "100")
                    {
                        var result = client.KicccPaymentsVerification(token, MerchantID, referenceNumber, H_SHA1);
                        // A positive result counts only when it equals the expected amount.
                        // Example: a stored price of 5000 with MoneyUnit 1 must verify as 50000,
                        // and with any other unit as 5000. Zero, negative or mismatched results go
                        // to the error branch.
                        if (result > 0 && result == (MyWebSite.MoneyUnit == 1 ? pay.OnlinePayment_Price * 10 : pay.OnlinePayment_Price))
                        {
                            // The payment row is updated before the credit insert, and an update
                            // that returns false skips the insert entirely.
                            if (Payment.UpdateOnlinePayment(Convert.ToInt64(reservationNumber), true, referenceNumber))
                            {
                                ViewBag.OrderID = reservationNumber;
                                ViewBag.ReferenceID = referenceNumber;
                                // A return value of 0 or less from InsertCachAndCredit is treated
                                // as a failed credit.
                                if (Payment.InsertCachAndCredit(
                                    companyID
                                    , branchID
                                    , pay.OnlinePayment_Department_Ref
                                    , pay.OnlinePayment_Term_Ref
                                    , customerID
                                    , referenceNumber
                                    , pay.OnlinePayment_Price
                                    , pay.OnlinePayment_Gateway_Ref
                                    , Convert.ToInt64(reservationNumber)) > 0)
                                {
                                    message = "پرداخت شما با موفقیت انجام شد و مبلغ " + GlobalFunctions.GetStringMoney(pay.OnlinePayment_Price) + " " + QuameTia.MyWebSite.MoneyUnitText
                                        + " به اعتبار شما افزوده شد<br />شماره پیگیری:" + referenceNumber + "<br/>";
                                    // The message is passed by ref so UpdateData can add to it
                                    // before it reaches ViewBag.
                                    UpdateData(lstOnlineDTL, pay.OnlinePayment_Price, ref message);
                                    ViewBag.Message = message;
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
                            // A mismatched or non-positive verification result is turned into text
                            // by passing the number as a string.
                            ViewBag.Message = TejaratPayment.RetTejaratErrorMessage(result.ToString());
                            ViewBag.SpanColor = "color-warning";
                            ViewBag.CardColor = "card-warning";
                            ViewBag.Icon = "fa-check";
                        }
                    }
                    else
                    {
                        ViewBag.Message = TejaratPayment.RetTejaratErrorMessage(resultCode.ToString());
                        ViewBag.SpanColor = "color-warning";
                        ViewBag.CardColor = "card-warning";
                        ViewBag.Icon = "fa-check";

                    }
                }

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }



            return View("~/Views/Student/Payment/Callback.cshtml");
        }
    }
}
