/*
 * Handles a gateway return that posts RefNum, ResNum and State. It loads the stored online payment
 * by ResNum and reads the merchant id from the gateway properties. When State is OK it calls
 * verifyTransaction, which returns either the transferred amount or an error code. The outcome is
 * collected in error and errorMsg. A single decision then either marks the payment paid, records
 * cash and credit and runs UpdateData, or shows errorMsg. All paths render the Callback view, with
 * exceptions reported through TempData["Error"].
 */
namespace Solmedex.Controllers
{
    using Newtonsoft.Json;
    using QuameTia;
    using RaltaNia;
    using Solmedex.SEP2;
    using Stimulsoft.Report;
    using Stimulsoft.Report.Dictionary;
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Web;
    using System.Web.Mvc;
    using System.Web.Query.Dynamic;

    public partial class HomeBranchBasketController : Controller
    {
        public ActionResult Saman(long BranchID = 0)
        {
            // Branch id goes to TempData first so it survives an exception. The danger styling set
            // next stays in place unless a branch below changes it.
            TempData["BranchID"] = BranchID;
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";
            string message = "";
            try
            {
                long CompanyID = QuameTia.Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;
                QuameTia.MyWebSite.GetCompanyMoneyUnit(CompanyID);
                double total_cost = 0.0;
                string refnumber = string.Empty;
                string RefNum = Request.Params["RefNum"];
                string ResNum = Request.Params["ResNum"];
                string State = Request.Params["State"];
                // ResNum carries the invoice number. Parsing throws when it is missing or not
                // numeric, and the general catch below then reports the exception message.
                Csh_OnlinePayment OnlinePayment = Csh_OnlinePayment.Portal_SelectOnlinePayment(long.Parse(ResNum));
                List<Csh_OnlinePaymentDtl> OnlinePaymentDtl = Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(long.Parse(ResNum));
                string merchantID = "";
                // Each '%'-separated gateway property segment that contains MerchantID gives the
                // text after its last '='. The last such segment wins, and if none matches
                // merchantID stays empty.
                foreach (string item in QuameTia.Payment.GetGatewayProp(OnlinePayment.OnlinePayment_Gateway_Ref).Split('%'))
                {
                    if (item.IndexOf("MerchantID") >= 0)
                    {
                        merchantID = item.Substring(item.LastIndexOf('=') + 1);
                    }
                }
                // The stored price is turned into a double through its string form so it can be
                // compared with the amount that verification returns.
                total_cost = double.Parse(OnlinePayment.OnlinePayment_Price.ToString());
                bool error = false;
                string errorMsg = string.Empty;
                PaymentIFBindingSoapClient VerifyPayment = new PaymentIFBindingSoapClient();
                if (State == "OK")
                {
                    double RetVal = -1000.0;
                    refnumber = RefNum;
                    // An empty RefNum means there is no receipt to verify, so the verification
                    // service is not called.
                    if (refnumber.Equals(string.Empty))
                    {
                        error = true;
                        errorMsg = "گویا خرید شما توسط بانک تایید شده است اما رسید دیجیتالی شما تایید نگشت";
                    }
                    else
                    {
                        try
                        {
                            RetVal = VerifyPayment.verifyTransaction(refnumber, merchantID);
                            // Positive results are amounts and all collapse to case 1. Zero and
                            // negative results are cast to int and matched as error codes, and
                            // anything unlisted, including 0, goes to default. For example, RetVal
                            // 120000 goes to case 1, while RetVal -3 goes to case -3.
                            switch ((int)(RetVal > 0 ? 1 : RetVal))
                            {
                                case 1:
                                    // The returned amount is compared with the invoice price. With
                                    // total_cost 100000, a return of 90000 is an error and 100000
                                    // is plain success. A return of 120000 is success with a
                                    // message that includes the returned 120000.
                                    if (RetVal < total_cost)
                                    {
                                        errorMsg = "مبلغ انتقالی کمتر از مبلغ کل فاکتور میباشد";
                                        error = true;
                                    }
                                    else if (RetVal.Equals(total_cost))
                                    {
                                        error = false;
                                        errorMsg = "پرداخت شما با موفقیت انجام شد";
                                    }
                                    else if (RetVal > total_cost)
                                    {
                                        error = false;
                                        errorMsg = string.Format("خرید شما تایید و نهایی گشت اما مبلغ انتقالی {0} ریال بیش از مبلغ خرید میباشد", RetVal);
                                    }
                                    break;

                                case -1:
                                    error = true;
                                    errorMsg = "بروز خطا درهنگام بررسی صحت رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                    break;

                                case -2:
                                    error = true;
                                    errorMsg = "بروز خطا در هنگام تایید رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                    break;

                                case -3:
                                    error = true;
                                    errorMsg = "خطا در پردازش رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                    break;

                                case -4:
                                    error = true;
                                    errorMsg = "خطای درونی سیستم درهنگام بررسی صحت رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                    break;

                                case -5:
                                    error = true;
                                    errorMsg = "خطای درونی سیستم درهنگام بررسی صحت رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                    break;

                                case -7:
                                    error = true;
                                    errorMsg = "خطا در پردازش رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                    break;

                                case -8:
                                    error = true;
                                    errorMsg = "خطا در پردازش رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                    break;

                                case -9:
                                    error = true;
                                    errorMsg = "خطا در پردازش رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                    break;

                                case -10:
                                    error = true;
                                    errorMsg = "خطا در پردازش رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                    break;

                                case -11:
                                    error = true;
                                    errorMsg = "خطا در پردازش رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                    break;

                                default:
                                    error = true;
                                    errorMsg = "خطا در پردازش رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                    break;
                            }
                        }
                        catch (Exception)
                        {
                            // Any exception from the verification call itself is handled here and
                            // becomes an error message instead of reaching the outer catch.
                            error = true;
                            errorMsg = "سرور بانک برای تایید رسید دیجیتالی در دسترس نیست";
                        }
                    }
                    // This second check runs after the verification block. For an empty RefNum it
                    // replaces the earlier message and also puts display text into refnumber.
                    if (refnumber.Equals(string.Empty))
                    {
                        error = true;
                        errorMsg = "گویا فرایند انتقال وجه با موفقیت انجام شده است اما فرایند تایید رسید دیجیتالی با خطا مواجه گشت";
                        refnumber = "مشکلی در خرید شما پیش آمده است";
                    }
                }
                else
                {
                    // State comes from the request and is embedded in the message, so it is
                    // HTML-encoded.
                    errorMsg = string.Format("{0} متاسفانه بانک خرید شما را تایید نکرده است", HttpUtility.HtmlEncode(State));
                    error = true;
                    refnumber = "خرید شما تایید نگشته است";
                }
                // Below, the flags collected above decide the outcome. When error is clear, the
                // payment is recorded; otherwise errorMsg is shown with danger styling.
                if (ResNum.Equals(string.Empty))
                {
                    errorMsg = "خطا در برقراری ارتباط با بانک";
                    error = true;
                    ViewBag.Message = errorMsg;
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";
                }
                else if (!error)
                {
                    // Marking the payment paid comes before inserting cash and credit, and RefNum
                    // is stored as the reference in both. If either step fails, the method returns
                    // at once with the registration-error message.
                    if (QuameTia.Payment.UpdateOnlinePayment(Convert.ToInt64(ResNum), true, RefNum))
                    {
                        ViewBag.OrderID = ResNum;
                        ViewBag.ReferenceID = RefNum;
                        if (QuameTia.Payment.InsertCachAndCredit(CompanyID, BranchID, OnlinePayment.OnlinePayment_Department_Ref, OnlinePayment.OnlinePayment_Term_Ref, OnlinePayment.OnlinePayment_Customer_Ref, RefNum, OnlinePayment.OnlinePayment_Price, OnlinePayment.OnlinePayment_Gateway_Ref, Convert.ToInt64(ResNum)) > 0)
                        {
                            message = "پرداخت شما با موفقیت انجام شد و مبلغ " + QuameTia.GlobalFunctions.GetStringMoney(OnlinePayment.OnlinePayment_Price) + " " + QuameTia.MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد<br />شماره پیگیری:" + RefNum + "<br />";
                            // UpdateData takes the message by ref, so whatever it leaves there is
                            // what the view shows. This success path then falls through to the
                            // final return.
                            UpdateData(OnlinePaymentDtl, OnlinePayment.OnlinePayment_Price, ref message, CompanyID, BranchID, OnlinePayment.OnlinePayment_Customer_Ref);
                            ViewBag.Message = message;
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
                    ViewBag.Message = errorMsg;
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";
                    return View("~/Views/HomeBranch/Basket/Callback.cshtml");
                }
            }
            catch (SqlException)
            {
                // Database errors get fixed text, while other exceptions pass their own message to
                // TempData.
                TempData["Error"] = "Database Error";
            }
            catch (Exception exception)
            {
                TempData["Error"] = exception.Message;
            }
            return View("~/Views/HomeBranch/Basket/Callback.cshtml");
        }
    }
}
