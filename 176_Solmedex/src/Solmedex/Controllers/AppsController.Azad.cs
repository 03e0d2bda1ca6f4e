/*
 * Handles the browser's return from the Azad gateway. It loads the stored online-payment row named
 * by the OrderID query value and checks that the returned genCode equals that row's token. It then
 * asks the gateway's track2 endpoint whether the payment was made. Only when the gateway reports
 * it paid is the row marked paid with Refcode as its bank reference, and only after that is the
 * customer's credit added. Every outcome renders the shared Callback view, with the ViewBag
 * message, colour classes and icon choosing between failure and success styling.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Data.SqlClient;
using System.Web.Configuration;
using System.Data;
using System.Web.Security;
using System.Net;
using System.IO;
using Newtonsoft.Json;

using BigBlueButtonApi;

namespace Solmedex.Controllers
{
    public partial class AppsController : Controller
    {
        public ActionResult Azad()
        {
            // Failure styling is set up front so that any early return renders as an error unless
            // the success branch overwrites it, including the fall-through when parameters are
            // missing.
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";
            // Filled from the payment row and reused later for the credit insert; DeptRef and
            // TermRef stay null when their columns are DBNull.
            long BranchID = 0, CustomerID = 0, CompanyID = 0, GatewayID = 0;
            long? DeptRef = null, TermRef = null;
            decimal Price = 0;
            string oID = "0";
            string Token = "";
            // All four values must be present and non-empty. Request.Params also searches form,
            // cookies and server variables, but OrderID is taken from the query string only. If
            // any is missing, no message is set and the view shows only the default error styling.
            if ((!string.IsNullOrEmpty(Request.Params["genCode"])) &&
                (!string.IsNullOrEmpty(Request.Params["Refcode"])) &&
                (!string.IsNullOrEmpty(Request.Params["Icode"])) &&
                (!string.IsNullOrEmpty(Request.QueryString["OrderID"])))
            {
                oID = Request.QueryString["OrderID"];
                SqlConnection cnn = new SqlConnection(WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
                try
                {
                    SqlCommand cmd = new SqlCommand("Portal_SelectOnlinePayment", cnn);
                    cmd.CommandType = CommandType.StoredProcedure;
                    cmd.Parameters.AddWithValue("@OnlinePayment_ID", oID);

                    cnn.Open();
                    SqlDataReader dr = cmd.ExecuteReader();
                    // Only the first row is read; no row means the order id is unknown, and the
                    // action stops with the incomplete-order message.
                    if (dr.Read())
                    {
                        if (dr["OnlinePayment_Department_Ref"] != DBNull.Value)
                            DeptRef = Convert.ToInt64(dr["OnlinePayment_Department_Ref"]);
                        if (dr["OnlinePayment_Term_Ref"] != DBNull.Value)
                            TermRef = Convert.ToInt64(dr["OnlinePayment_Term_Ref"]);
                        // These columns are converted without DBNull checks, so a null value
                        // throws and is reported through the general catch below.
                        BranchID = Convert.ToInt64(dr["OnlinePayment_Branch_Ref"]);
                        CustomerID = Convert.ToInt64(dr["OnlinePayment_Customer_Ref"]);
                        CompanyID = Convert.ToInt64(dr["Branch_Company_Ref"]);
                        GatewayID = Convert.ToInt64(dr["OnlinePayment_Gateway_Ref"]);
                        Convert.ToDateTime(dr["OnlinePayment_Date"]);
                        Price = Convert.ToDecimal(dr["OnlinePayment_Price"]);
                        Token = Convert.ToString(dr["OnlinePayment_Token"]);
                        dr.Close();
                        string cunit = QuameTia.MyWebSite.GetCompanyMoneyUnit(CompanyID).ToString();
                    }
                    else
                    {
                        ViewBag.Message = "اطلاعات این سفارش ناقص می باشد";
                        ViewBag.SpanColor = "color-danger";
                        ViewBag.CardColor = "card-danger";
                        ViewBag.Icon = "fa-close";
                        return View("~/Views/Apps/Callback.cshtml");
                    }
                    cnn.Close();
                }
                catch (SqlException e)
                {
                    ViewBag.Message = "خطاي پايگاه داده: " + e.Message;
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
                    cnn.Close();
                }
                string Username = "";
                string Password = "";
                // Gateway settings arrive as one string of '%'-separated name=value segments. A
                // segment containing Username or Password yields the text after its last '=', so
                // 'Username=u1%Password=p1' gives u1 and p1, and a later matching segment
                // overwrites an earlier one.
                string[] gp = QuameTia.Payment.GetGatewayProp(GatewayID).Split('%');
                foreach (string s in gp)
                {
                    if (s.IndexOf("Username") >= 0)
                        Username = s.Substring(s.LastIndexOf('=') + 1);
                    if (s.IndexOf("Password") >= 0)
                        Password = s.Substring(s.LastIndexOf('=') + 1);
                }
                string resNum = Request.Params["genCode"];
                // The ordinal comparison of the returned genCode against the stored token ties the
                // callback to this order; a mismatch stops before any gateway call is made.
                if (!string.Equals(resNum, Token, StringComparison.Ordinal))
                {
                    ViewBag.Message = "پرداخت انجام نشد!";
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";
                    return View("~/Views/Apps/Callback.cshtml");
                }
                // The track2 URL is the AzadSite app setting followed by the username, password
                // and token as path segments; the body of an OK reply is read as UTF-8 JSON.
                HttpWebResponse response = (HttpWebResponse)WebRequest.Create(System.Configuration.ConfigurationManager.AppSettings["AzadSite"] + "/acc/rest/payid/track2/" + Username + "/" + Password + "/" + resNum).GetResponse();
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    var responseString = new StreamReader(response.GetResponseStream(), Encoding.GetEncoding("utf-8")).ReadToEnd();
                    response.Close();
                    // Only the isPayed flag of the reply is consulted; false shows the
                    // payment-not-done message.
                    if (JsonConvert.DeserializeObject<AzadConfirmData>(responseString).isPayed)
                    {
                        // The payment row is marked paid first, and the credit is inserted only
                        // when that update reports success; either step failing shows the
                        // registration-error message.
                        if (QuameTia.Payment.UpdateOnlinePayment(Convert.ToInt64(oID), true, Request.Params["Refcode"]))
                        {
                            ViewBag.OrderID = oID;
                            ViewBag.BankRef = Request.Params["Refcode"];
                            // An insert result greater than zero counts as success.
                            if (QuameTia.Payment.InsertCachAndCredit(CompanyID, BranchID, DeptRef, TermRef, CustomerID, Request.Params["Refcode"], Price, GatewayID, Convert.ToInt64(oID)) > 0)
                            {
                                // The message contains <br /> markup, so the caller-supplied
                                // Refcode is HTML-encoded before it is joined in; Price uses the
                                // decimal's default formatting.
                                String St = "پرداخت شما با موفقیت انجام شد و مبلغ " + Price + " " + QuameTia.MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد<br />" +
                                "شماره پیگیری:" + HttpUtility.HtmlEncode(Request.Params["Refcode"]) + "<br />";

                                ViewBag.SpanColor = "color-success";
                                ViewBag.CardColor = "card-success";
                                ViewBag.Icon = "fa-check";
                                ViewBag.Message = St;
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
                        ViewBag.Message = "پرداخت انجام نشد!";
                        ViewBag.SpanColor = "color-danger";
                        ViewBag.CardColor = "card-danger";
                        ViewBag.Icon = "fa-close";
                        return View("~/Views/Apps/Callback.cshtml");
                    }
                }
                else
                {
                    // Any status other than 200 is shown with its enum name appended to the
                    // failure text.
                    ViewBag.Message = "تراکنش ناموفق! " + response.StatusCode.ToString();
                    ViewBag.SpanColor = "color-danger";
                    ViewBag.CardColor = "card-danger";
                    ViewBag.Icon = "fa-close";
                    return View("~/Views/Apps/Callback.cshtml");
                }
            }
            // Reached after the success path, or when the required parameters were missing.
            return View("~/Views/Apps/Callback.cshtml");
        }
    }
}
