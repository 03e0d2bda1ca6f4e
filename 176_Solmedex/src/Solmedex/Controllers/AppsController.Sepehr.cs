/*
 * Handles the return from the SepehrIPG gateway. The order id, trace number, response code and
 * digital receipt are read from the request, the stored online-payment row is loaded, and the
 * gateway's terminal settings are parsed. On response code "0" the receipt is confirmed with the
 * gateway's Advice call. Only an OK answer carrying the expected amount marks the order paid and
 * credits the customer through QuameTia.Payment; every other path renders the same Callback view
 * with danger or warning styling. BypassCertificateError installs the certificate check used
 * before the gateway call.
 */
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
            // Danger styling is the default, and only the fully successful branch below replaces
            // it with success styling.
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";

            long branchId = 0;
            long customerId = 0;
            long companyId = 0;
            // gatewayId has no initial value. The compiler accepts its use after the try block
            // because every path that reads no row returns first.
            long gatewayId;

            long? departmentId = null;
            long? termId = null;
            decimal amount = 0;

            string mess = "";

            // Request.Params searches query string, form, cookies and server variables, so the
            // gateway's values are found whichever way they arrive.
            string traceNumber = Request.Params["tracenumber"];
            string orderId = Request.Params["invoiceid"];
            string responsecode = Request.Params["respcode"];

            // The digital receipt is passed unchanged to the Advice call as the proof of this
            // payment.
            string token = Request.Params["digitalreceipt"];

            SqlConnection conn = new SqlConnection(WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            try
            {

             
                SqlCommand cmd = new SqlCommand("Portal_SelectOnlinePayment", conn) { CommandType = CommandType.StoredProcedure };
                // The order id is passed as text. If no row matches, the page returns the
                // incomplete-order message before any gateway call.
                cmd.Parameters.AddWithValue("@OnlinePayment_ID", orderId);

                conn.Open();

                SqlDataReader rd = cmd.ExecuteReader();

                if (rd.Read())
                {
                    // Department and term may be null in the row and then stay null. The other
                    // columns are converted directly, so a null there throws and lands in the
                    // general catch.
                    if (rd["OnlinePayment_Department_Ref"] != DBNull.Value)
                        departmentId = Convert.ToInt64(rd["OnlinePayment_Department_Ref"]);

                    if (rd["OnlinePayment_Term_Ref"] != DBNull.Value)
                        termId = Convert.ToInt64(rd["OnlinePayment_Term_Ref"]);

                    branchId = Convert.ToInt64(rd["OnlinePayment_Branch_Ref"]);
                    customerId = Convert.ToInt64(rd["OnlinePayment_Customer_Ref"]);
                    companyId = Convert.ToInt64(rd["Branch_Company_Ref"]);
                    gatewayId = Convert.ToInt64(rd["OnlinePayment_Gateway_Ref"]);

                    DateTime fdate = Convert.ToDateTime(rd["OnlinePayment_Date"]);
                    amount = Convert.ToDecimal(rd["OnlinePayment_Price"]);
                    string onlinepaymenttoken = Convert.ToString(rd["OnlinePayment_Token"]);

                    // The reader is closed before the company money-unit lookup, and that lookup
                    // runs before the MyWebSite.MoneyUnit checks further down.
                    rd.Close();
                    MyWebSite.GetCompanyMoneyUnit(companyId);

                }
                else
                {

                    ViewBag.Message = "اطلاعات این سفارش ناقص می باشد";
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";

                    return View("~/Views/Apps/Callback.cshtml");
                }

                // Closing again in finally does no harm, since Close may be called on an already
                // closed connection.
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

            // Gateway settings are '%'-separated name=value pairs. A pair containing MerchantID or
            // TerminalID supplies the text after its last '='; the last match wins, and a missing
            // one stays empty.
            var gatewayProp = QuameTia.Payment.GetGatewayProp(gatewayId);
            string Terminal_ID="";
            string merchantId = "";

            string[] datas = gatewayProp.Split('%');
            for (int i = 0; i < datas.Length; i++)
            {
                if (datas[i].IndexOf("MerchantID") >= 0)
                {
                    merchantId = datas[i].Substring(datas[i].LastIndexOf('=') + 1);
                }
                if (datas[i].IndexOf("TerminalID") >= 0)
                {
                    Terminal_ID = datas[i].Substring(datas[i].LastIndexOf('=') + 1);
                }
            }

            // errb starts true and errm empty. Any response code other than the three handled, or
            // an OK with a different amount, therefore ends as a warning with an empty message.
            bool errb = true;
            string errm = string.Empty;

            switch (responsecode)
            {
                case ("0"):
                    {
                        // The certificate callback is set before the service client is created, so
                        // the Advice call's HTTPS connection uses it.
                        AppsController.BypassCertificateError();

                        Solmedex.SepehrIPG.FunctionRequest request = new Solmedex.SepehrIPG.FunctionRequest();
                        request.DigitalReceipt = token;
                        // The terminal id must be numeric. An empty or non-numeric value makes
                        // long.Parse throw here, outside any try block.
                        request.Tid = long.Parse(Terminal_ID);
                        Solmedex.SepehrIPG.IpgClient Sep = new Solmedex.SepehrIPG.IpgClient();
                        var response = Sep.Advice(request);
                        // Success needs status OK (compared after ToUpper) and a ReturnId equal to
                        // the stored amount as a whole number, multiplied by 10 when
                        // MyWebSite.MoneyUnit is 1. For example, a stored 25000 must come back as
                        // "250000" in that case and as "25000" otherwise.
                        if (response.Status.ToUpper() == "OK" && response.ReturnId == Convert.ToInt64(QuameTia.MyWebSite.MoneyUnit == 1 ? amount * 10 : amount).ToString())
                        {
                            errb = false;
                            errm = response.Message;
                        }
                        else if (response.Status.ToUpper() == "NOK")
                        {
                            // NOK and DUPLICATE both count as failure and show the gateway's own
                            // message.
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
                // Codes -1 and -2 give fixed local messages without contacting the gateway.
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

            // The order is marked paid with the trace number before any credit is added. If that
            // update returns false, no credit is inserted and an error is shown.
            if (!errb)
            {
                if (QuameTia.Payment.UpdateOnlinePayment(Convert.ToInt64(orderId), true, traceNumber))
                {

                    ViewBag.OrderID = orderId;
                    ViewBag.ReferenceID = traceNumber;

                    // A result of zero or less means the credit insert failed although the order
                    // is already marked paid. The credit uses the stored amount, not the times-ten
                    // figure checked against the gateway.
                    if (QuameTia.Payment.InsertCachAndCredit(companyId, branchId, departmentId, termId, customerId, traceNumber, amount, gatewayId, Convert.ToInt64(orderId)) > 0)
                    {
                        mess = "پرداخت شما با موفقیت انجام شد و مبلغ " + amount + " " + MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد";
                        mess += "<br />شماره پیگیری:" + traceNumber + "<br />";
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
                // Gateway-side failures use warning colours, while database and registration
                // errors use danger colours.
                ViewBag.SpanColor = "color-warning";
                ViewBag.CardColor = "card-warning";
                ViewBag.Icon = "fa-check";
            }

            return View("~/Views/Apps/Callback.cshtml");
        }

        public static void BypassCertificateError()
        {
            // This replaces the process-wide callback on ServicePointManager, so it applies to
            // every later HTTPS request in the application, not only this gateway's.
            ServicePointManager.ServerCertificateValidationCallback =
            delegate(
                Object sender,
                X509Certificate certificate,
                X509Chain chain,
                SslPolicyErrors sslPolicyErrors){

                // A certificate is accepted only when the platform reported no policy errors; a
                // name mismatch or an untrusted chain makes this return false.
                return sslPolicyErrors == SslPolicyErrors.None;

            };
        }
    }
}
