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
        public ActionResult Saman(long BranchID = 0L)
        {
            TempData["BranchID"] = BranchID;
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";
            string str = "";
            try
            {
                long num = QuameTia.Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;
                QuameTia.MyWebSite.GetCompanyMoneyUnit(num);
                double num2 = 0.0;
                string content = string.Empty;
                new SamanPayment();
                string str10 = Request.Params["RefNum"];
                string id = Request.Params["ResNum"];
                string str12 = Request.Params["State"];
                Csh_OnlinePayment mainObject = Csh_OnlinePayment.Portal_SelectOnlinePayment(long.Parse(id));
                List<Csh_OnlinePaymentDtl> source = Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(long.Parse(id));
                string merchantID = "";
                foreach (string str14 in QuameTia.Payment.GetGatewayProp(mainObject.OnlinePayment_Gateway_Ref).Split(new char[] { '%' }))
                {
                    if (str14.IndexOf("MerchantID") >= 0)
                    {
                        merchantID = str14.Substring(str14.LastIndexOf('=') + 1);
                    }
                }
                num2 = double.Parse(mainObject.OnlinePayment_Price.ToString());
                bool flag = false;
                string str22 = string.Empty;
                PaymentIFBindingSoapClient client2 = new PaymentIFBindingSoapClient();
                if (str12 == "OK")
                {
                    double num3 = -1000.0;
                    content = str10;
                    if (content.Equals(string.Empty))
                    {
                        flag = true;
                        str22 = "گویا خرید شما توسط بانک تایید شده است اما رسید دیجیتالی شما تایید نگشت";
                    }
                    else
                    {
                        try
                        {
                            string password = merchantID;
                            num3 = client2.verifyTransaction(content, password);
                            double num5 = num3;
                            if (num5 > 0.0)
                            {
                                num5 = 1.0;
                            }
                            int resultCode = (int)num5;
                            switch (resultCode)
                            {
                                case 1:
                                    if (num3 < num2)
                                    {
                                        str22 = "مبلغ انتقالی کمتر از مبلغ کل فاکتور میباشد";
                                        flag = true;
                                    }
                                    else if (num3.Equals(num2))
                                    {
                                        flag = false;
                                        str22 = "پرداخت شما با موفقیت انجام شد";
                                    }
                                    else if (num3 > num2)
                                    {
                                        flag = false;
                                        str22 = string.Format("خرید شما تایید و نهایی گشت اما مبلغ انتقالی {0} ریال بیش از مبلغ خرید میباشد", num3);
                                    }
                                    break;

                                case -1:
                                    flag = true;
                                    str22 = "بروز خطا درهنگام بررسی صحت رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                    break;

                                case -2:
                                    flag = true;
                                    str22 = "بروز خطا در هنگام تایید رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                    break;

                                case -3:
                                    flag = true;
                                    str22 = "خطا در پردازش رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                    break;

                                case -4:
                                    flag = true;
                                    str22 = "خطای درونی سیستم درهنگام بررسی صحت رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                    break;

                                case -5:
                                    flag = true;
                                    str22 = "خطای درونی سیستم درهنگام بررسی صحت رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                    break;

                                case -7:
                                    flag = true;
                                    str22 = "خطا در پردازش رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                    break;

                                case -8:
                                    flag = true;
                                    str22 = "خطا در پردازش رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                    break;

                                case -9:
                                    flag = true;
                                    str22 = "خطا در پردازش رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                    break;

                                case -10:
                                    flag = true;
                                    str22 = "خطا در پردازش رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                    break;

                                case -11:
                                    flag = true;
                                    str22 = "خطا در پردازش رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                    break;

                                default:
                                    flag = true;
                                    str22 = "خطا در پردازش رسید دیجیتالی در نتیجه خرید شما تایید نگریید";
                                    break;
                            }
                        }
                        catch (Exception)
                        {
                            flag = true;
                            str22 = "سرور بانک برای تایید رسید دیجیتالی در دسترس نیست";
                        }
                    }
                    if (content.Equals(string.Empty))
                    {
                        flag = true;
                        str22 = "گویا فرایند انتقال وجه با موفقیت انجام شده است اما فرایند تایید رسید دیجیتالی با خطا مواجه گشت";
                        content = "مشکلی در خرید شما پیش آمده است";
                    }
                }
                else
                {
                    str22 = string.Format("{0} متاسفانه بانک خرید شما را تایید نکرده است", HttpUtility.HtmlEncode(str12));
                    flag = true;
                    content = "خرید شما تایید نگشته است";
                }
                if (id.Equals(string.Empty))
                {
                    str22 = "خطا در برقراری ارتباط با بانک";
                    flag = true;
                    ViewBag.Message = str22;
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";
                }
                else if (!flag)
                {
                    if (QuameTia.Payment.UpdateOnlinePayment(Convert.ToInt64(id), true, str10))
                    {
                        ViewBag.OrderID = id;
                        ViewBag.ReferenceID = str10;
                        if (QuameTia.Payment.InsertCachAndCredit(num, BranchID, mainObject.OnlinePayment_Department_Ref, mainObject.OnlinePayment_Term_Ref, mainObject.OnlinePayment_Customer_Ref, str10, mainObject.OnlinePayment_Price, mainObject.OnlinePayment_Gateway_Ref, new long?(Convert.ToInt64(id))) > 0L)
                        {
                            str = "پرداخت شما با موفقیت انجام شد و مبلغ " + QuameTia.GlobalFunctions.GetStringMoney(mainObject.OnlinePayment_Price) + " " + QuameTia.MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد<br />شماره پیگیری:" + str10 + "<br />";
                            UpdateData(source, mainObject.OnlinePayment_Price, ref str, num, BranchID, mainObject.OnlinePayment_Customer_Ref);
                            ViewBag.Message = str;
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
                    ViewBag.Message = str22;
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";
                    return View("~/Views/HomeBranch/Basket/Callback.cshtml");
                }
            }
            catch (SqlException)
            {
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
