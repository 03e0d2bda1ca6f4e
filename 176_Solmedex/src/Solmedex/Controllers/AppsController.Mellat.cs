/*
 * Handles the return from a bank payment gateway after an online payment. It reads the callback
 * fields, loads the matching online-payment row by stored procedure, then verifies and settles the
 * transaction with the bank before crediting the customer. The gateway's credentials come from a
 * '%'-separated property string stored for the payment's gateway. Verification must return "0"
 * before the row is marked paid, and settlement must return "0" before the cash-and-credit insert
 * runs. Each return renders the Callback view, with the ViewBag message, colors and icon set by
 * the outcome.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Configuration;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using ClosedXML.Excel;
using System.Data;
using Newtonsoft.Json;
using System.Net.Security;
using System.Web.UI;
using RaltaNia;

namespace Solmedex.Controllers
{
    public partial class AppsController : Controller
    {
        // GET: Apps
        public ActionResult Mellat()
        {
            // Used only to turn a nonzero verification code into message text.
            MellatPayment ms = new MellatPayment();
            // Failure styling is the default; only the fully successful branch switches to the
            // success colors and check icon.
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";
            long branchid = 0;
            long customerid = 0;
            long companyId = 0;
            long gatewayid = 0;
            DateTime paymentDate = DateTime.Now;
            Decimal paymentPrice = 0;
            // Request.Params merges query string, form, cookies and server variables, so the
            // gateway's fields are found however they are sent. SaleOrderId is the local
            // online-payment id, and SaleReferenceId is shown as the bank reference.
            string refId = Request.Params["RefId"];
            string resCode = Request.Params["ResCode"];
            string saleOrderId = Request.Params["SaleOrderId"];
            string saleReferenceId = Request.Params["SaleReferenceId"];
            // Nullable because the department and term columns may hold DBNull; a null here is
            // passed through as is to InsertCachAndCredit.
            Int64? departmentId = null;
            Int64? termId = null;
            // Retrieve the connection string from the Web.config file
            string connectionString = WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;

            SqlConnection conn = new SqlConnection(connectionString);
            string message = "";
            try
            {
                SqlCommand cmd = new SqlCommand("Portal_SelectOnlinePayment", conn);
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Parameters.AddWithValue("@OnlinePayment_ID", saleOrderId);
                conn.Open();
                SqlDataReader dr = cmd.ExecuteReader();
                // With no matching row, the page reports an incomplete order and returns before
                // any bank call is made.
                if (dr.Read())
                {
                    if(dr["OnlinePayment_Department_Ref"] != DBNull.Value)
                    {
                        departmentId = Convert.ToInt64(dr["OnlinePayment_Department_Ref"]);
                    }
                    if(dr["OnlinePayment_Term_Ref"] != DBNull.Value)
                    {
                        termId = Convert.ToInt64(dr["OnlinePayment_Term_Ref"]);
                    }
                    
                    // These columns are converted without a DBNull check, so a null throws
                    // InvalidCastException, which the general catch turns into an error page.
                    branchid = Convert.ToInt64(dr["OnlinePayment_Branch_Ref"]);
                    customerid = Convert.ToInt64(dr["OnlinePayment_Customer_Ref"]);
                    companyId = Convert.ToInt64(dr["Branch_Company_Ref"]);
                    gatewayid = Convert.ToInt64(dr["OnlinePayment_Gateway_Ref"]);
                    paymentDate = Convert.ToDateTime(dr["OnlinePayment_Date"]);
                    paymentPrice = Convert.ToDecimal(dr["OnlinePayment_Price"]);
                    string token = Convert.ToString(dr["OnlinePayment_Token"]);
                    QuameTia.Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(Convert.ToInt64(saleOrderId));
                    dr.Close();
                    QuameTia.MyWebSite.GetCompanyMoneyUnit(companyId);
                    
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
                ViewBag.Message = "خطا: " + ex.Message;
                ViewBag.SpanColor = "color-danger";
                ViewBag.CardColor = "card-danger";
                ViewBag.Icon = "fa-close";
                return View("~/Views/Apps/Callback.cshtml");
            }
            finally
            {
                // Runs on every exit from the try, including the early returns. Calling Close on a
                // connection that is already closed does not throw.
                conn.Close();
            }

            String terminalId = "";
            String userName = "";
            String password = "";
            string gatewayProp = QuameTia.Payment.GetGatewayProp(gatewayid);
            // Each '%' segment is matched by substring, and its value is the text after the last
            // '='. For example, "Username=shop1" gives "shop1". A key that is absent leaves its
            // field as an empty string.
            foreach (string val in gatewayProp.Split('%'))
            {
                if (val.IndexOf("TerminalID") >= 0)
                {
                    terminalId = val.Substring(val.LastIndexOf('=') + 1);
                }
                if (val.IndexOf("Username") >= 0)
                {
                    userName = val.Substring(val.LastIndexOf('=') + 1);
                }
                if (val.IndexOf("Password") >= 0)
                {
                    password = val.Substring(val.LastIndexOf('=') + 1);
                }
            }

            // "0" means the bank verified the transaction; any other code goes to the error branch
            // below.
            String verifyReturn = VerifyRequest(terminalId, userName, password, saleOrderId, saleReferenceId);
            if (verifyReturn == "0")
            {
                // The row is marked paid with the bank reference before settlement. If this update
                // fails, settlement is never requested.
                if (QuameTia.Payment.UpdateOnlinePayment(Convert.ToInt64(saleOrderId), true, saleReferenceId))
                {
                    ViewBag.OrderID = saleOrderId;
                    ViewBag.BankRef = saleReferenceId;
                    // Settlement with the bank comes before the credit ("0" is the bank's success
                    // code). If settlement or the insert fails, the order is not paid and the page says
                    // the amount will be returned to the customer.
                    message = SettleRequest(terminalId, userName, password, saleOrderId, saleReferenceId);
                    if (message != "0")
                    {
                        // Settlement failed, so the row is marked unpaid again.
                        QuameTia.Payment.UpdateOnlinePayment(Convert.ToInt64(saleOrderId), false, saleReferenceId);
                    }
                    // The && short-circuits, so the credit insert runs only after a successful
                    // settlement, and it counts as success only when it returns a positive value.
                    if (message == "0" && QuameTia.Payment.InsertCachAndCredit(companyId, branchid, departmentId, termId, customerid, saleReferenceId, paymentPrice, gatewayid, Convert.ToInt64(saleOrderId)) > 0)
                    {
                        // N0 drops the decimals and groups the digits by the current culture;
                        // 1500000 becomes "1,500,000" under an English culture.
                        message = "پرداخت شما با موفقیت انجام شد و مبلغ " + paymentPrice.ToString("N0") + " " + QuameTia.MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد. شماره پیگیری:" + saleReferenceId;
                        ViewBag.SpanColor = "color-success";
                        ViewBag.CardColor = "card-success";
                        ViewBag.Icon = "fa-check";
                        ViewBag.Message = message;
                        
                    }
                    else
                    {
                        ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است - مبلغ به حساب شما برخواهد گشت";
                        ViewBag.SpanColor = "color-danger";
                        ViewBag.CardColor = "card-danger";
                        ViewBag.Icon = "fa-close";
                    }
                }
                else
                {
                    ViewBag.Message = "متاسفانه خطایی در ثبت پرداخت رخ داده است - مبلغ به حساب شما برخواهد گشت";
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";
                }

            }
            else
            {
                ViewBag.SpanColor = "color-danger";
                // Returns at once, so a payment that fails verification never reaches the update
                // or settlement calls.
                ViewBag.Message = ms.RetMellatErrorMessage(verifyReturn);
                ViewBag.CardColor = "card-danger";
                ViewBag.Icon = "fa-close";
                return View("~/Views/Apps/Callback.cshtml");
            }

            // Reached after a verified payment, whether or not the update, settlement and insert
            // succeeded.
            return View("~/Views/Apps/Callback.cshtml");
        }


    }
}
