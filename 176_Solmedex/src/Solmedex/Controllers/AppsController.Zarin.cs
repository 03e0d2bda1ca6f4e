/*
 * Handles the return from a ZarinPal payment by verifying it and, on success, recording it and
 * crediting the customer. The Zarin action reads Status, Authority and OrderID from the query
 * string and loads the stored online payment row through a stored procedure. It then pulls the
 * merchant ID from the gateway's property string and asks ZarinPal to verify the authority for the
 * same amount. A verified payment is marked paid, and a credit is inserted only after that update
 * succeeds. Every outcome sets ViewBag fields and renders the shared Callback view.
 */
using BigBlueButtonApi;
using QuameTia;
using RaltaNia;
using Newtonsoft.Json;
using Stimulsoft.Report;
using Stimulsoft.Report.Export;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using System.Security.Principal;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using File = System.IO.File;
using Path = System.IO.Path;
using ZarinPal;
using System.Net.Mail;

namespace Solmedex.Controllers
{
    public partial class AppsController : Controller
    {
        public ActionResult Zarin()
        {
            // Failure styling is the default, so any path that does not overwrite it shows as a
            // failure, including a request with missing query values.
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";

            long BranchID = 0, CustomerID = 0, CompanyID = 0, GatewayID  = 0;
            long? DepartmentID = null, TermID = null;
            decimal amount = 0;

            string message = "";
            string OrderID = "0";

            // All three query values must be present. Otherwise no lookup or verification happens
            // and the view renders with no message set.
            if (!String.IsNullOrEmpty(Request.QueryString["Status"]) && !String.IsNullOrEmpty(Request.QueryString["Authority"]) && !String.IsNullOrEmpty(Request.QueryString["OrderID"]))
            {
                OrderID = Request.QueryString["OrderID"];
                SqlConnection conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
                try
                {
                    SqlCommand cmd = new SqlCommand("Portal_SelectOnlinePayment", conn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@OnlinePayment_ID", OrderID);
                    conn.Open();

                    SqlDataReader dr = cmd.ExecuteReader();
                    // A missing payment row returns early. The finally block still closes the
                    // connection.
                    if (dr.Read())
                    {
                        if (dr["OnlinePayment_Department_Ref"] != DBNull.Value)
                            DepartmentID = Convert.ToInt64(dr["OnlinePayment_Department_Ref"]);
                        if (dr["OnlinePayment_Term_Ref"] != DBNull.Value)
                            TermID = Convert.ToInt64(dr["OnlinePayment_Term_Ref"]);

                        // These columns are converted without a DBNull check. A null value throws
                        // InvalidCastException, which the general catch below turns into an error
                        // view.
                        BranchID = Convert.ToInt64(dr["OnlinePayment_Branch_Ref"]);
                        CustomerID = Convert.ToInt64(dr["OnlinePayment_Customer_Ref"]);
                        CompanyID = Convert.ToInt64(dr["Branch_Company_Ref"]);
                        GatewayID = Convert.ToInt64(dr["OnlinePayment_Gateway_Ref"]);
                        DateTime PaymentDate = Convert.ToDateTime(dr["OnlinePayment_Date"]);
                        amount = Convert.ToDecimal(dr["OnlinePayment_Price"]);
                        string Token = Convert.ToString(dr["OnlinePayment_Token"]);

                        // The reader is closed here because it is not reused after these values
                        // are read.
                        dr.Close();
                        var MoneyUnit = MyWebSite.GetCompanyMoneyUnit(CompanyID);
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
                catch (SqlException sqlEx)
                {
                    ViewBag.Message = "خطاي پايگاه داده: " + sqlEx.Message;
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

                string MerchantID = "";
                // The gateway properties are entries separated by '%'. An entry containing
                // "MerchantID" contributes the text after its last '=', so "MerchantID=X" yields
                // "X". If several entries match, the last one wins. If none match, the ID stays
                // empty.
                foreach (string propString in QuameTia.Payment.GetGatewayProp(GatewayID).Split('%'))
                {
                    if (propString.IndexOf("MerchantID") >= 0)
                        MerchantID = propString.Substring(propString.LastIndexOf('=') + 1);
                }

                // Convert.ToInt32 rounds the decimal price to a whole number, which is the integer
                // amount sent for verification.
                int am = Convert.ToInt32(amount);
                string au = Request.QueryString["Authority"];
                // ServicePointManager is static, so this turns off the 100-Continue handshake for
                // every later HTTP request in the process, not only this one.
                System.Net.ServicePointManager.Expect100Continue = false;
                ZarinPal.ZarinPal Z = ZarinPal.ZarinPal.Get();
                Z.DisableSandboxMode();
                // In the Riyal unit the amount is divided by 10 with integer division before
                // verification, so 123455 becomes 12345.
                if (MyWebSite.MoneyUnit == (int)MoneyUnitTypes.Riyal)
                {
                    am = am / 10;
                }
                PaymentVerification request = new PaymentVerification(MerchantID, am, au);
                var result = Z.InvokePaymentVerification(request);
                // Only status 100 is treated as a verified payment. Any other code is mapped to a
                // message below.
                if (result.Status == 100)
                {
                    // The credit is inserted only after the payment row is updated with the bank
                    // reference, so a failed update never credits the customer.
                    if (QuameTia.Payment.UpdateOnlinePayment(Convert.ToInt64(OrderID), true, result.RefID))
                    {
                        ViewBag.OrderID = OrderID;
                        ViewBag.BankRef = result.RefID;
                        // The credit uses the original decimal amount, not the amount scaled for
                        // verification.
                        long WalletID = QuameTia.Payment.InsertCachAndCredit(CompanyID, BranchID, DepartmentID, TermID, CustomerID, result.RefID, 
                                                              amount, GatewayID, Convert.ToInt64(OrderID));
                        // A positive wallet ID counts as a successful credit. Zero or less falls
                        // back to the error message.
                        if (WalletID > 0)
                        {
                            message = "پرداخت شما با موفقیت انجام شد و مبلغ " + amount.ToString("N0") + " " + MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد. شماره پیگیری:" +
                                              result.RefID + "<br />";
                       
                            ViewBag.SpanColor = "color-success";
                            ViewBag.CardColor = "card-success";
                            ViewBag.Icon = "fa-check";
                            ViewBag.Message = message;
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
                    // Inside this class the name Zarin refers to this action method, so global::
                    // is needed to reach the top-level Zarin type that maps the status code to
                    // text.
                    ViewBag.Message = "تراکنش ناموفق! " + global::Zarin.ZarinError(result.Status);
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";
                }
            }

            return View("~/Views/Apps/Callback.cshtml");
        }
    }
}
