using System;
using QuameTia;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Drawing;
using System.Drawing.Imaging;
using ClosedXML.Excel;
using BigBlueButtonApi;

namespace Solmedex.Controllers
{
    public partial class HomeBranchBasketController : Controller
    {

        /// <summary>
        /// تابع عملیات بعد از پرداخت بانک ملت است
        /// </summary>
        public ActionResult Mellat(Int64 BranchID = 0)
        {
            // The branch is kept in TempData so the callback view still has it on every return
            // path.
            TempData["BranchID"] = BranchID;

            string refId = "";
            string resCode = "";
            string orderId = "";
            string SaleReferenceId = "";
            MellatPayment mellatPayment = new MellatPayment();

            // The page starts with error styling, and every failure path, including both catches,
            // returns the view with these values unchanged.
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";
            try
            {
                // The company is resolved from the branch before the try reads any gateway data;
                // the money unit loaded here is used later in the success message through
                // MoneyUnitText.
                Int64 CompanyId = QuameTia.Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;
                QuameTia.MyWebSite.GetCompanyMoneyUnit(CompanyId);

                refId = Request.Params["RefId"];
                resCode = Request.Params["ResCode"];
                orderId = Request.Params["SaleOrderId"];
                SaleReferenceId = Request.Params["SaleReferenceId"];
                ViewBag.OrderID = orderId;
                ViewBag.ReferenceID = SaleReferenceId;
                // The order id from the bank is parsed here without a check. A missing or
                // non-numeric SaleOrderId throws, and the general catch puts the exception message
                // in TempData["Error"] while the error styling stays.
                QuameTia.Csh_OnlinePayment OnlinePayment = QuameTia.Csh_OnlinePayment.Portal_SelectOnlinePayment(Int64.Parse(orderId));
                List<QuameTia.Csh_OnlinePaymentDtl> OnlinePaymentDtlList = QuameTia.Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(Int64.Parse(orderId));

                string ResultMessage = "";

                var terminalID = "";
                var user = "";
                var pass = "";
                //بدست آوردن شماره ترمینال و نام کاربری و کلمه عبور بانک ملت از دیتابیس
                foreach (var item in QuameTia.Payment.GetGatewayProp(OnlinePayment.OnlinePayment_Gateway_Ref).Split('%'))
                {
                    //دریافت شماره ترمینال بانک ملت
                    if (item.IndexOf("TerminalID") >= 0)
                        terminalID = item.Substring(item.LastIndexOf('=') + 1);
                    //دریافت نام کاربری بانک ملت
                    if (item.IndexOf("Username") >= 0)
                        user = item.Substring(item.LastIndexOf('=') + 1);
                    //دریافت کلمه عبور بانک ملت
                    if (item.IndexOf("Password") >= 0)
                        pass = item.Substring(item.LastIndexOf('=') + 1);
                }

                // Verification must return "0" before anything is recorded; any other code, or an
                // "Error: ..." string from a failed call, goes to the error page through
                // RetMellatErrorMessage and nothing is written.
                string retVerify = MellatVerifyRequest(terminalID, user, pass, SaleReferenceId, long.Parse(orderId)); //ارجاع به متد بعدی برای وریفای تراکنش

                //اگر وریفای تراکنش با موفقیت انجام شد، متد وریفای یک عدد صفری را برمیگرداند
                if (retVerify == "0")
                {
                    //به روز کردن جدول پرداخت های انلاین
                    if (QuameTia.Payment.UpdateOnlinePayment(Int64.Parse(orderId), true, SaleReferenceId))
                    {
                        // Settlement runs only after the payment row is updated, so money is never
                        // settled for an order that was not recorded; the credit is inserted only
                        // once settlement returns "0".
                        if (MellatSettleRequest(terminalID, user, pass, SaleReferenceId, long.Parse(orderId)) != "0")
                        {
                            QuameTia.Payment.UpdateOnlinePayment(Int64.Parse(orderId), false, SaleReferenceId);
                            ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است";
                            return View("~/Views/HomeBranch/Basket/Callback.cshtml");
                        }
                        //درج وجه نقد
                        if (QuameTia.Payment.InsertCachAndCredit(CompanyId, BranchID, OnlinePayment.OnlinePayment_Department_Ref, OnlinePayment.OnlinePayment_Term_Ref, OnlinePayment.OnlinePayment_Customer_Ref, SaleReferenceId, OnlinePayment.OnlinePayment_Price, OnlinePayment.OnlinePayment_Gateway_Ref, Int64.Parse(orderId)) > 0)
                        {
                            ResultMessage = "پرداخت شما با موفقیت انجام شد و مبلغ " + QuameTia.GlobalFunctions.GetStringMoney(OnlinePayment.OnlinePayment_Price) + " " + QuameTia.MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد" + "<br />" + "شماره پیگیری:" + SaleReferenceId + "<br />";
                            // UpdateData receives ResultMessage by reference and may append to it,
                            // so the view message is assigned only after it returns.
                            UpdateData(OnlinePaymentDtlList, OnlinePayment.OnlinePayment_Price , ref ResultMessage, CompanyId, BranchID, OnlinePayment.OnlinePayment_Customer_Ref);
                            ViewBag.Message = ResultMessage;
                        }
                        else
                        {
                            // پرداخت موفقیت آمیز بوده لیکن خطایی در افزودن مبلغ پرداختی به کیف پول طرف پیش آمده است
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
                    ViewBag.Message = mellatPayment.RetMellatErrorMessage(retVerify);
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";

                    return View("~/Views/HomeBranch/Basket/Callback.cshtml");
                }

            }
            catch (SqlException) { TempData["Error"] = "Database Error"; }
            catch (Exception ex)
            {
                // Any other failure, including a null OnlinePayment or a bad gateway property,
                // ends here and falls through to the callback view with the error styling.
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/HomeBranch/Basket/Callback.cshtml");
        }

        /// <summary>
        /// متد وریفای تراکنش
        /// </summary>
        /// <returns>کد تأیید شده از سمت بانک</returns>
        protected string MellatVerifyRequest(string terminalID, string user, string pass, string SaleReferenceId, long orderId)
        {
            try
            {
                BankMellat.PaymentGatewayClient paymentGatewayClient = new BankMellat.PaymentGatewayClient();
                // The order id is passed as both the order id and the sale order id. Exceptions
                // are turned into an "Error: " string rather than thrown, so the caller treats
                // them as a failed verification.
                return paymentGatewayClient.bpVerifyRequest(Int64.Parse(terminalID), user, pass, orderId, orderId, Int64.Parse(SaleReferenceId));
            }
            catch (Exception ex) { return "Error: " + ex.Message; }
        }

        /// <summary>
        /// تسویه حساب در نهایت باید انجام شود
        /// </summary>
        protected string MellatSettleRequest(string terminalID, string user, string pass, string SaleReferenceId, long orderId)
        {
            string ret = "";
            try
            {
                BankMellat.PaymentGatewayClient paymentGatewayClient = new BankMellat.PaymentGatewayClient();
                // A parse or call failure returns an empty string and records the message in
                // TempData["Error"] instead of throwing, so the caller treats it as a failed settlement.
                ret = paymentGatewayClient.bpSettleRequest(Int64.Parse(terminalID), user, pass, orderId, orderId, Int64.Parse(SaleReferenceId));
            }
            catch (Exception ex)
            {
                
                TempData["Error"] = "Settle Error: " + ex.Message;
            }
            return ret;
        }
    }
}
