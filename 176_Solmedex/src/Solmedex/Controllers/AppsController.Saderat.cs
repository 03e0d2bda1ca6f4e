/*
 * Handles the return from an online payment gateway by reading the callback query values, loading
 * the stored payment record for the invoice, verifying the payment with a remote service and, when
 * it succeeds, marking the record paid and crediting the customer. The steps must run in this
 * order, because the stored record supplies the token, price, gateway and account references that
 * verification and crediting need. Any failure while loading that record ends the request early.
 * Every return renders the same Callback view, and the ViewBag message, colour and icon fields
 * carry the outcome.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web.Hosting;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;
using System.Xml.Serialization;
using System.Data.SqlTypes;
using System.Web.UI;
using System.Drawing;
using System.Linq.Expressions;
using System.Web.Security;

using QuameTia;
using ZarinPal;
using ClosedXML.Excel;
using System.Drawing.Imaging;
using Solmedex.Models;

namespace Solmedex.Controllers
{
    public partial class AppsController : Controller
    {
        public ActionResult Saderat()
        {
           

            // Failure styling is set first, so any path that later sets only a message still shows
            // as an error.
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";

            // These values come from the callback request. InvoiceNumber is the local
            // OnlinePayment ID, and only a resultCode of "100" goes on to verification.
            string token = Request["token"];
            string merchantId = Request["merchantId"];
            string resultCode = Request["resultCode"];
            string invoiceNumber = Request["InvoiceNumber"];
            string referenceId = Request["referenceId"];

            long branchRef = 0, customerRef = 0, companyRef = 0, gatewayRef = 0;
            // Department and term stay null when their columns are DBNull. The other references
            // are required, and Convert.ToInt64 throws on DBNull, which lands in the generic
            // catch.
            long? departmentRef = null, termRef = null;
            decimal price = 0;
            string message = "";
            string storedToken = "";

            SqlConnection con = new SqlConnection(System.Web.Configuration.WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            try
            {
                SqlCommand cmd = new SqlCommand("Portal_SelectOnlinePayment", con);
                cmd.CommandType = CommandType.StoredProcedure;
                // The invoice number is passed exactly as received. If no row matches it, the
                // incomplete-order branch is taken.
                cmd.Parameters.AddWithValue("@OnlinePayment_ID", invoiceNumber);


                con.Open();
                SqlDataReader dr = cmd.ExecuteReader();

                if (dr.Read())
                {
                    if (dr["OnlinePayment_Department_Ref"] != System.DBNull.Value)
                        departmentRef = Convert.ToInt64(dr["OnlinePayment_Department_Ref"]);

                    if (dr["OnlinePayment_Term_Ref"] != System.DBNull.Value)
                        termRef = Convert.ToInt64(dr["OnlinePayment_Term_Ref"]);

                    branchRef = Convert.ToInt64(dr["OnlinePayment_Branch_Ref"]);
                    customerRef = Convert.ToInt64(dr["OnlinePayment_Customer_Ref"]);
                    companyRef = Convert.ToInt64(dr["Branch_Company_Ref"]);
                    gatewayRef = Convert.ToInt64(dr["OnlinePayment_Gateway_Ref"]);
                    DateTime paymentDate = Convert.ToDateTime(dr["OnlinePayment_Date"]);
                    price = Convert.ToDecimal(dr["OnlinePayment_Price"]);
                    // The token saved when the payment was created is the one sent for
                    // verification, not the token from the request.
                    storedToken = Convert.ToString(dr["OnlinePayment_Token"]);

                    // Close the reader before the next database call. The connection is closed
                    // in the finally block on every path.
                    dr.Close();

                    // The return value is unused. The call runs before the success message, which
                    // reads QuameTia.MyWebSite.MoneyUnitText.
                    QuameTia.MyWebSite.GetCompanyMoneyUnit(companyRef);

                }
                else
                {
                    // With no row for this invoice, the request stops before the gateway settings
                    // are read or verification is attempted.
                    ViewBag.Message = "اطلاعات این سفارش ناقص می باشد";
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";

                    return View("~/Views/Apps/Callback.cshtml");
                }
                con.Close();



            }
            catch (SqlException err)
            {
                // SQL errors and any other exception, such as a failed column conversion, end the
                // request and show the exception text to the user.
                ViewBag.Message = "خطاي پايگاه داده: " + err.Message;
                ViewBag.SpanColor = "color-danger";
                ViewBag.CardColor = "card-danger";
                ViewBag.Icon = "fa-close";

                return View("~/Views/Apps/Callback.cshtml");
            }
            catch (Exception e)
            {
                ViewBag.Message = e.Message;
                ViewBag.SpanColor = "color-danger";
                ViewBag.CardColor = "card-danger";
                ViewBag.Icon = "fa-close";

                return View("~/Views/Apps/Callback.cshtml");
            }
            finally
            {
                // This also runs on the early returns inside the try block.
                con.Close();
            }


            string merchantSHA1 = "";
            string serviceMerchantID = "";

            string gatewayProp = QuameTia.Payment.GetGatewayProp(gatewayRef);

            // The gateway settings are split on '%' into key=value pieces. A piece containing
            // MerchantID or SHA1 yields the text after its last '='. For example,
            // "MerchantID=123%SHA1=abc" gives "123" and "abc". A missing key leaves its value
            // empty.
            string[] GatewayPropLst = gatewayProp.Split('%');
            foreach (string s in GatewayPropLst)
            {
                if (s.IndexOf("MerchantID") >= 0)
                {
                    serviceMerchantID = s.Substring(s.LastIndexOf('=') + 1);
                }
                if (s.IndexOf("SHA1") >= 0)
                {
                    merchantSHA1 = s.Substring(s.LastIndexOf('=') + 1);
                }

            }


            // The using block disposes the verification client on every exit from it.
            using (Tejarat_Verify.VerifyClient client = new Tejarat_Verify.VerifyClient())
            {
                if (!string.IsNullOrEmpty(resultCode) && resultCode == "100")
                {
                    // A positive status counts as verified. Zero or a negative status is turned
                    // into a message below.
                    long verifystatus =
               client.KicccPaymentsVerification(storedToken, serviceMerchantID, referenceId, merchantSHA1);


                    if (verifystatus > 0)
                    {
                        // The record is marked paid with the bank reference before crediting. If
                        // this update fails, no credit is inserted and an error is shown.
                        if (QuameTia.Payment.UpdateOnlinePayment(Convert.ToInt64(invoiceNumber), true, referenceId))
                        {
                            ViewBag.OrderID = invoiceNumber;
                            ViewBag.BankRef = referenceId;



                            // This inserts the cash and credit entries for the stored price. A
                            // return greater than zero is treated as success.
                            if (QuameTia.Payment.InsertCachAndCredit(companyRef, branchRef, departmentRef, termRef,
                                customerRef, referenceId, price, gatewayRef, Convert.ToInt64(invoiceNumber)) > 0)
                            {
                                // "N0" formats the price with group separators and no decimals,
                                // using the current culture.
                                message = "پرداخت شما با موفقیت انجام شد و مبلغ " + price.ToString("N0") +
                                    " " + QuameTia.MyWebSite.MoneyUnitText +
                                 " به اعتبار شما افزوده شد. شماره پیگیری:" + referenceId;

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
                        // A non-positive verification status is passed as text to the
                        // error-message lookup and shown with warning styling.
                        ViewBag.Message = SaderatPayment.RetSaderatErrorMessage(verifystatus.ToString());
                        ViewBag.SpanColor = "color-warning";
                        ViewBag.CardColor = "card-warning";
                        ViewBag.Icon = "fa-check";

                    }
                }
                else
                {
                    // Any result code other than "100", including a missing one, uses the same
                    // lookup. A null code is passed as an empty string.
                    ViewBag.Message = SaderatPayment.RetSaderatErrorMessage(resultCode ?? "");
                    ViewBag.SpanColor = "color-warning";
                    ViewBag.CardColor = "card-warning";
                    ViewBag.Icon = "fa-check";
                }

            }

            // This is the shared exit for every verification outcome.
            return View("~/Views/Apps/Callback.cshtml");

        }

    }

}
