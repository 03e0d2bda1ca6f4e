/*
 * Handles the pay.ir gateway's return. It reads the posted transId and the OrderID query value,
 * loads the stored online payment row through Portal_SelectOnlinePayment, and stops when the
 * stored token differs from transId. It then takes the Payir_API key from the gateway's
 * '%'-separated settings and asks Payment_payir.verify to confirm the transaction. On status 1 it
 * marks the order paid and credits the customer with the stored price. Every outcome renders the
 * same Callback view, and the ViewBag colour and icon values mark it as success or failure.
 */
using BotDetect.Web.Mvc;
using System;
using System.Web;
using System.Web.Mvc;
using System.Configuration;
using System.Net.Mail;
using System.Web.Security;

using System.Data;
using System.Data.SqlClient;
using System.Web.Configuration;
using Newtonsoft.Json;
using QuameTia;
using System.Drawing.Imaging;
using System.Net.NetworkInformation;
using RaltaNia;
using System.Security.Cryptography;
using ClosedXML.Excel;
using BigBlueButtonApi;

namespace Solmedex.Controllers
{
    public partial class AppsController : Controller
    {

       public ActionResult Payir()
        {
            // Set the error styling first, so any path that never changes it still shows as a
            // failure.
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";
            // These hold values from the stored order row and are used later for crediting.
            // Department and term stay null when the row holds NULL.
            long BranchRef = 0;
            long CustomerRef = 0;
            long CompanyRef = 0;
            long GatewayRef = 0;
            long? DepartmentRef = null;
            long? TermRef = null;
            decimal Price = 0;
            string Result = "";
            try
            { 
                // Both the posted transId and the OrderID query value must be present. Without
                // either, the incomplete-payment message is shown and the gateway is never
                // contacted.
                if (!string.IsNullOrEmpty(Request.Form["transId"]))
                {
                    if (!string.IsNullOrEmpty(Request.QueryString["OrderID"]))
                    {
                        string OrderID = Request.QueryString["OrderID"];
                        SqlConnection Sqlcon;
                        Sqlcon = new SqlConnection(WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

                        try
                        {
                            SqlCommand CmdorderID;
                            SqlDataReader dtr;
                            CmdorderID = new SqlCommand("Portal_SelectOnlinePayment", Sqlcon)
                            {
                                CommandType = CommandType.StoredProcedure
                            };

                            // OrderID is passed unchanged as the OnlinePayment_ID. A non-numeric
                            // value makes the command or a later Convert.ToInt64(OrderID) throw,
                            // and the catch blocks turn that into an error page.
                            CmdorderID.Parameters.AddWithValue("@OnlinePayment_ID", OrderID);
                            Sqlcon.Open();
                            dtr = CmdorderID.ExecuteReader();
                            if (dtr.Read())
                            {
                                if (dtr["OnlinePayment_Department_Ref"] != DBNull.Value)
                                {


                                    DepartmentRef = Convert.ToInt64(dtr["OnlinePayment_Department_Ref"]);
                                }

                                if (dtr["OnlinePayment_Term_Ref"] != DBNull.Value)
                                {


                                    TermRef = Convert.ToInt64(dtr["OnlinePayment_Term_Ref"]);
                                }


                                // These columns are converted without a null check, so they must
                                // hold values. If one is NULL, Convert throws and the general
                                // catch shows that exception's message.
                                BranchRef = Convert.ToInt64(dtr["OnlinePayment_Branch_Ref"]);
                                CustomerRef = Convert.ToInt64(dtr["OnlinePayment_Customer_Ref"]);
                                CompanyRef = Convert.ToInt64(dtr["Branch_Company_Ref"]);
                                GatewayRef = Convert.ToInt64(dtr["OnlinePayment_Gateway_Ref"]);
                                DateTime PaymentDate = Convert.ToDateTime(dtr["OnlinePayment_Date"]);
                                Price = Convert.ToDecimal(dtr["OnlinePayment_Price"]);
                                string Token = Convert.ToString(dtr["OnlinePayment_Token"]);
                                // The token stored when the payment started must equal the posted
                                // transId. A mismatch returns here before any verification, and
                                // the finally block still closes the connection.
                                if (Token != Request.Form["transId"])
                                {
                                    dtr.Close();
                                    ViewBag.Message = "اطلاعات پرداخت شما ناقص است به همین علت پرداخت انجام نشد";
                                    return View("~/Views/Apps/Callback.cshtml");
                                }

                                dtr.Close();

                                // Called for the company before the success message reads
                                // MyWebSite.MoneyUnitText.
                                string MoneyUnit = MyWebSite.GetCompanyMoneyUnit(CompanyRef).ToString();
                            }
                            else
                            {
                                ViewBag.Message = "اطلاعات این سفارش ناقص می باشد";
                                ViewBag.SpanColor = "color-danger";
                                ViewBag.CardColor = "card-danger";
                                ViewBag.Icon = "fa-close";
                                return View("~/Views/Apps/Callback.cshtml");
                            }
                            Sqlcon.Close();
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

                            ViewBag.Message = "خطا: " + ex.Message;
                            ViewBag.SpanColor = "color-danger";
                            ViewBag.CardColor = "card-danger";
                            ViewBag.Icon = "fa-close";
                            return View("~/Views/Apps/Callback.cshtml");
                        }
                        finally
                        {
                            // Runs on every way out of the try, including the early returns, so
                            // the connection is always closed.
                            Sqlcon.Close();
                        }
                        string PayirApi = "";

                        var PgwPay = ConfigurationManager.AppSettings["PgwPay"];
                        // Each '%'-separated entry that contains Payir_API supplies the text after
                        // its last '='. For example, "Payir_API=key" gives "key". A later matching
                        // entry overwrites an earlier one, and if no entry matches, PayirApi stays
                        // empty.
                        foreach (var item in QuameTia.Payment.GetGatewayProp(GatewayRef).Split('%'))
                        {
                            if (item.IndexOf("Payir_API") >= 0)
                            {
                                PayirApi = item.Substring(item.LastIndexOf('=') + 1);
                            }
                        }
                        var PayirGateway = new Payment_payir();
                        // The API key and transId go to verify, and its JSON reply is mapped to
                        // Payir_Parameters. A reply that fails to deserialize, or that yields
                        // null, throws here or on the next line, and the outer catch handles it.
                        Payir_Parameters Res = JsonConvert.DeserializeObject<Payir_Parameters>(PayirGateway.verify(PayirApi,Request.Form["transId"]));
                        // Only status 1 counts as verified. Any other status shows the gateway's
                        // errorCode and errorMessage instead.
                        if(Res.status==1)
                        {
                            var RecivedOrder = Request.Form["transId"];
                            // Mark the order paid, with transId as the bank reference, before
                            // crediting. If this update returns false, no credit is inserted.
                            if (QuameTia.Payment.UpdateOnlinePayment(Convert.ToInt64(OrderID), true, RecivedOrder))
                            {
                                ViewBag.OrderID = OrderID;
                                ViewBag.BankRef = RecivedOrder;
                                // The customer is credited with the stored price, not with any
                                // amount from the gateway. A result of zero or less shows the
                                // registration error, even though the order is already marked
                                // paid.
                                if (QuameTia.Payment.InsertCachAndCredit(CompanyRef, BranchRef, DepartmentRef, TermRef, CustomerRef, RecivedOrder, Price, GatewayRef, Convert.ToInt64(OrderID)) > 0)
                                {
                                    // "N0" drops the decimals and adds the current culture's group
                                    // separators. For example, 150000 becomes 150,000 under a
                                    // culture that groups with commas.
                                    Result = "پرداخت شما با موفقیت انجام شد و مبلغ " + Price.ToString("N0") + " " + MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد. شماره پیگیری:" + RecivedOrder;
                                    ViewBag.SpanColor = "color-success";
                                    ViewBag.CardColor = "card-success";
                                    ViewBag.Icon = "fa-check";
                                    ViewBag.Message = Result;
                                }
                                else
                                {
                                    ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است";
                                    ViewBag.SpanColor = "color-danger";
                                    ViewBag.CardColor = "card-danger";
                                    ViewBag.Icon = "fa-close";
                                }

                            }
                            else
                            {
                                ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است";
                                ViewBag.SpanColor = "color-danger";
                                ViewBag.CardColor = "card-danger";
                                ViewBag.Icon = "fa-close";
                            }

                        }
                        else
                        {

                            // Both values come straight from the gateway reply and are joined by
                            // an HTML line break, so they appear on two lines in the message.
                            ViewBag.Message = @"کدخطا : "+ Res.errorCode + @"<br />پیغام خطا : "+ Res.errorMessage;
                            ViewBag.SpanColor = "color-danger";
                            ViewBag.CardColor = "card-danger";
                            ViewBag.Icon = "fa-close";

                        }


                    }
                    else
                    {

                        ViewBag.Message = "اطلاعات پرداخت شما ناقص است به همین علت پرداخت انجام نشد";
                        ViewBag.SpanColor = "color-danger";
                        ViewBag.CardColor = "card-danger";
                        ViewBag.Icon = "fa-close";
                    }
                }
                else
                {
                    ViewBag.Message = "اطلاعات پرداخت شما ناقص است به همین علت پرداخت انجام نشد";
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";
                }
            }
            catch (Exception)
            {
                // Any exception not handled inside lands here, such as a failed verify call, an
                // unreadable reply or a failing update. It shows a generic failure message and
                // discards the exception.
                ViewBag.Message = "متاسفانه پرداخت ناموفق بوده است.";
                ViewBag.SpanColor = "color-danger";
                ViewBag.CardColor = "card-danger";
                ViewBag.Icon = "fa-close";
            }

            return View("~/Views/Apps/Callback.cshtml");
        }



    }
}
