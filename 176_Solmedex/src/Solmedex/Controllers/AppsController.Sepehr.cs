using System;
using System.Web;
using System.Web.Mvc;

using System.Data.SqlClient;
using System.Data.Sql;
using System.Web.Configuration;
using Newtonsoft.Json;
using ZarinPal;
using System.ServiceModel;
using QuameTia;
using System.Data;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace Solmedex.Controllers
{
    public partial class AppsController : Controller
    {
        public ActionResult Sepehr()
        {
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";

            long bid = 0;
            long cuid = 0;
            long coid = 0;
            long getnewway;

            long? dp = null;
            long? sp = null;
            decimal amount = 0;

            string mess = "";

            string rescode = Request.Params["tracenumber"];
            string gateref = Request.Params["invoiceid"];
            string responsecode = Request.Params["respcode"];

            string token = Request.Params["digitalreceipt"];

            SqlConnection conn = new SqlConnection(WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            try
            {

             
                SqlCommand cmdtax = new SqlCommand("Portal_SelectOnlinePayment", conn) { CommandType = CommandType.StoredProcedure };
                cmdtax.Parameters.AddWithValue("@OnlinePayment_ID", gateref);

                conn.Open();

                SqlDataReader rd = cmdtax.ExecuteReader();

                if (rd.Read())
                {
                    if (rd["OnlinePayment_Department_Ref"] != DBNull.Value)
                        dp = Convert.ToInt64(rd["OnlinePayment_Department_Ref"]);

                    if (rd["OnlinePayment_Term_Ref"] != DBNull.Value)
                        sp = Convert.ToInt64(rd["OnlinePayment_Term_Ref"]);

                    bid = Convert.ToInt64(rd["OnlinePayment_Branch_Ref"]);
                    cuid = Convert.ToInt64(rd["OnlinePayment_Customer_Ref"]);
                    coid = Convert.ToInt64(rd["Branch_Company_Ref"]);
                    getnewway = Convert.ToInt64(rd["OnlinePayment_Gateway_Ref"]);

                    DateTime fdate = Convert.ToDateTime(rd["OnlinePayment_Date"]);
                    amount = Convert.ToDecimal(rd["OnlinePayment_Price"]);
                    string onlinepaymenttoken = Convert.ToString(rd["OnlinePayment_Token"]);

                    rd.Close();
                    MyWebSite.GetCompanyMoneyUnit(coid);

                }
                else
                {

                    ViewBag.Message = "اطلاعات این سفارش ناقص می باشد";
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";

                    return View("~/Views/Apps/Callback.cshtml");
                }

                conn.Close();

            }
            catch (SqlException ex)
            {
                ViewBag.Message = "خطاي پايگاه داده: " + ex.Message;
                ViewBag.SpanColor = "color-danger";
                ViewBag.CardColor = "card-danger";
                ViewBag.Icon = "fa-close";

                return View("~/Views/Apps/Callback.cshtml");
            }
            catch (Exception ex)
            {
                ViewBag.Message = ex.Message;
                ViewBag.SpanColor = "color-danger";
                ViewBag.CardColor = "card-danger";
                ViewBag.Icon = "fa-close";

                return View("~/Views/Apps/Callback.cshtml");
            }
            finally
            {
                conn.Close();
            }

            var xmlDoc = QuameTia.Payment.GetGatewayProp(getnewway);
            string Terminal_ID="";
            string comm = "";

            string[] datas = xmlDoc.Split('%');
            for (int i = 0; i < datas.Length; i++)
            {
                if (datas[i].IndexOf("MerchantID") >= 0)
                {
                    comm = datas[i].Substring(datas[i].LastIndexOf('=') + 1);
                }
                if (datas[i].IndexOf("TerminalID") >= 0)
                {
                    Terminal_ID = datas[i].Substring(datas[i].LastIndexOf('=') + 1);
                }
            }

            bool errb = true;
            string errm = string.Empty;

            switch (responsecode)
            {
                case ("0"):
                    {
                        AppsController.BypassCertificateError();

                        Solmedex.SepehrIPG.FunctionRequest request = new Solmedex.SepehrIPG.FunctionRequest();
                        request.DigitalReceipt = token;
                        request.Tid = long.Parse(Terminal_ID);
                        Solmedex.SepehrIPG.IpgClient Sep = new Solmedex.SepehrIPG.IpgClient();
                        var response = Sep.Advice(request);
                        if (response.Status.ToUpper() == "OK")
                        {
                            errb = false;
                            errm = response.Message;
                        }
                        else if (response.Status.ToUpper() == "NOK")
                        {
                            errb = true;
                            errm = response.Message;
                        }
                        else if (response.Status.ToUpper() == "DUPLICATE")
                        {
                            errb = true;
                            errm = response.Message;
                        }
                        break;
                    }
                case ("-1"):
                    {
                        errb = true;
                        errm = "شما از پرداخت انصراف داديد";
                        break;
                    }
                case ("-2"):
                    {
                        errb = true;
                        errm = "زمان لازم براي پرداخت شما به اتمام رسيد لطفا مجدد سعي نماييد";
                        break;
                    }
                default:
                    {
                        break;
                    }
            }

            if (!errb)
            {
                if (QuameTia.Payment.UpdateOnlinePayment(Convert.ToInt64(gateref), true, rescode))
                {

                    ViewBag.OrderID = gateref;
                    ViewBag.ReferenceID = rescode;

                    if (QuameTia.Payment.InsertCachAndCredit(coid, bid, dp, sp, cuid, rescode, amount, getnewway, Convert.ToInt64(gateref)) > 0)
                    {
                        mess = "پرداخت شما با موفقیت انجام شد و مبلغ " + amount + " " + MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد";
                        mess += "<br />شماره پیگیری:" + rescode + "<br />";
                        ViewBag.SpanColor = "color-success";
                        ViewBag.CardColor = "card-success";
                        ViewBag.Icon = "fa-check";

                        ViewBag.Message = mess;
                    }
                    else
                    {
                        ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است";

                        ViewBag.SpanColor = "color-danger";
                        ViewBag.CardColor = "card-danger";
                        ViewBag.Icon = "fa-close";

                        return View("~/Views/Apps/Callback.cshtml");
                    }
                }
                else
                {
                    ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است";

                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";

                    return View("~/Views/Apps/Callback.cshtml");
                }
            }
            else
            {
                ViewBag.Message = errm;
                ViewBag.SpanColor = "color-warning";
                ViewBag.CardColor = "card-warning";
                ViewBag.Icon = "fa-check";
            }

            return View("~/Views/Apps/Callback.cshtml");
        }

        public static void BypassCertificateError()
        {
            ServicePointManager.ServerCertificateValidationCallback =
            delegate(
                Object sender1,
                X509Certificate certificate,
                X509Chain chain,
                SslPolicyErrors sslPolicyErrors){

                return sslPolicyErrors == SslPolicyErrors.None;

            };
        }
    }
}
