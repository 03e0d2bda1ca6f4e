/*
 * Handles a gateway's payment return for one branch. It reads the gateway's request values, loads
 * the online payment and its detail rows by invoice number, and takes the SHA1 key from the
 * gateway's settings string. Only result code "100" leads to a verification call, and the verified
 * amount must equal the stored price, scaled by 10 when the company's money unit is 1. On a match
 * the payment is marked paid, cash and credit are posted, and UpdateData gets the detail rows and
 * the message. Every path renders the same Callback view, styled through ViewBag.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using System.Web.Mvc;
using Solmedex.Models;
using QuameTia;


namespace Solmedex.Controllers
{
    public partial class HomeBranchBasketController : Controller
    {
        public ActionResult Saderat(long BranchID = 0)
        {
            // Stored before the try block, so the branch id reaches TempData even when an
            // exception is caught below.
            TempData["BranchID"] = BranchID;
            // These failure styles are the defaults; only the refusal branches switch to warning
            // colours, and the success path leaves them unchanged.
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";
            string _Message = "";
            try
            {
                var Branch_Company_Ref = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;
                // Sets MyWebSite.MoneyUnit and MoneyUnitText for this company; the amount check
                // and the success text read them, so this call must come first.
                MyWebSite.GetCompanyMoneyUnit(Branch_Company_Ref);
                var Token = Request["token"];
                var merchantId = Request["merchantId"];
                var resultCode = Request["resultCode"];
                var InvoiceNumber = Request["InvoiceNumber"];
                var referenceId = Request["referenceId"];
                // long.Parse throws on a missing or non-numeric InvoiceNumber, which ends in the
                // generic catch with the exception text in TempData.
                Csh_OnlinePayment _Csh_OnlinePayment = Csh_OnlinePayment.Portal_SelectOnlinePayment(long.Parse(InvoiceNumber));
                List<Csh_OnlinePaymentDtl> _List_Csh_OnlinePaymentDtl = Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(long.Parse(InvoiceNumber));
                string SHA1 = "";
                // Settings are '%'-separated name=value parts; any part containing SHA1 yields the
                // text after its last '=', and a later match overwrites an earlier one, e.g.
                // "a=1%SHA1=xyz" gives "xyz".
                foreach (string _Param in Payment.GetGatewayProp(_Csh_OnlinePayment.OnlinePayment_Gateway_Ref).Split('%'))
                {
                    if (_Param.IndexOf("SHA1") >= 0)
                    {
                        SHA1 = _Param.Substring(_Param.LastIndexOf('=') + 1);
                    }
                }
                // The using block disposes the service client on every path, including the early
                // returns inside it.
                using (var client = new Solmedex.Saderat_Verify.VerifyClient())
                {
                    // Any other result code, including an empty one, skips verification and shows
                    // the error text looked up for that code.
                    if (!string.IsNullOrEmpty(resultCode) && resultCode == "100")
                    {
                        var verifyResult =
                            client.KicccPaymentsVerification(Token, merchantId, referenceId, SHA1);
                        // A positive result is not enough; it must equal the stored price in the
                        // gateway's unit, e.g. price 5000 expects 50000 when MoneyUnit is 1,
                        // otherwise 5000.
                        if (verifyResult > 0 && verifyResult == (MyWebSite.MoneyUnit == 1 ? _Csh_OnlinePayment.OnlinePayment_Price * 10 : _Csh_OnlinePayment.OnlinePayment_Price))
                        {
                            // The payment row is marked paid with referenceId before cash and
                            // credit are posted; failure of either step shows the same error text.
                            if (Payment.UpdateOnlinePayment(Convert.ToInt64(InvoiceNumber), true, referenceId))
                            {
                                ViewBag.OrderID = InvoiceNumber;
                                ViewBag.ReferenceID = referenceId;
                                // Cash and credit are posted with the unscaled stored price, not
                                // the amount the gateway returned.
                                if (Payment.InsertCachAndCredit(Branch_Company_Ref, BranchID, _Csh_OnlinePayment.OnlinePayment_Department_Ref, _Csh_OnlinePayment.OnlinePayment_Term_Ref, _Csh_OnlinePayment.OnlinePayment_Customer_Ref, referenceId, _Csh_OnlinePayment.OnlinePayment_Price, _Csh_OnlinePayment.OnlinePayment_Gateway_Ref, Convert.ToInt64(InvoiceNumber)) > 0)
                                {
                                    _Message = "پرداخت شما با موفقیت انجام شد و مبلغ " + GlobalFunctions.GetStringMoney(_Csh_OnlinePayment.OnlinePayment_Price) + " " + MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد" + "<br />" + "شماره پیگیری:" + HttpUtility.HtmlEncode(referenceId) + "<br />";
                                    // UpdateData receives the message by ref, so any text it adds
                                    // is part of what the view shows.
                                    UpdateData(_List_Csh_OnlinePaymentDtl, _Csh_OnlinePayment.OnlinePayment_Price, ref _Message, Branch_Company_Ref, BranchID, _Csh_OnlinePayment.OnlinePayment_Customer_Ref);
                                    ViewBag.Message = _Message;
                                    return View("~/Views/HomeBranch/Basket/Callback.cshtml");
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
                            // A non-positive or mismatched verification result is turned into text
                            // and looked up as an error code.
                            ViewBag.Message = SaderatPayment.RetSaderatErrorMessage(verifyResult.ToString());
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
            catch (SqlException)
            {
                // Database exceptions get a fixed text, and other exceptions keep their own
                // message; both fall through to the view with whatever ViewBag values were already
                // set.
                TempData["Error"] = "Database Error";

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/HomeBranch/Basket/Callback.cshtml");
        }

    }
}
