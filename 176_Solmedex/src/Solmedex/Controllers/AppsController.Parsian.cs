/*
 * Handles the Parsian gateway's callback after an online payment and always renders the shared
 * Callback view, with its message and card styling set through ViewBag. It reads the posted
 * gateway fields. When the query string carries an OrderID, it loads the stored online-payment
 * record through a stored procedure. It then checks the gateway status and compares the posted
 * token with the stored one before confirming the payment. Only after confirmation does it mark
 * the order as paid and credit the customer.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;
using QuameTia;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
namespace Solmedex.Controllers
{
    public partial class AppsController : Controller
    {
        public ActionResult Parsian()
        {
            // Failure styling is the default, so any path that never sets styling still shows the
            // error card; only the fully successful branch switches to success styling.
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";
            // Convert.ToInt64 returns 0 for a missing (null) field but throws FormatException for
            // non-numeric text, and this line sits outside the try block.
            long Token = Convert.ToInt64(Request.Form["Token"]);
            string OrderID = Request.Form["OrderId"];
            int TerminalNo = Convert.ToInt32(Request.Form["TerminalNo"]);
            long RRN = Convert.ToInt64(Request.Form["RRN"]);
            short Status = Convert.ToInt16(Request.Form["status"]);
            string HashCardNumber = Request.Form["HashCardNumber"];
            // TryParse leaves Amount at 0 on failure; NumberStyles.Any accepts group separators,
            // so "1,000" parses as 1000 under a culture that uses commas.
            long Amount; long.TryParse(Request.Form["Amount"], NumberStyles.Any, CultureInfo.CurrentCulture, out Amount);
            string TspToken = Request.Form["TspToken"];
            long BranchID = 0;
            long CustomerID = 0;
            long CompanyID = 0;
            long GatewayID = 0;
            long? DepartmentID = null;
            long? TermID = null;
            decimal paymentValue = 0;
            string Message = "";
            string storedToken = "";
            // All lookup and confirmation run only when the query string has OrderID; otherwise
            // the view renders with failure styling and no message.
            if (!String.IsNullOrEmpty(Request.QueryString["OrderID"]))
            {
                SqlConnection objCon = new SqlConnection(WebConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
                string strSQL;
                try
                {
                    // The record is looked up with the OrderId taken from the posted form, not
                    // with the query-string value.
                    strSQL = "Portal_SelectOnlinePayment";
                    SqlCommand objCom = new SqlCommand(strSQL, objCon);
                    objCom.CommandType = CommandType.StoredProcedure;
                    objCom.Parameters.AddWithValue("@OnlinePayment_ID", OrderID);
                    objCon.Open();
                    SqlDataReader rds = objCom.ExecuteReader();
                    // Only the first returned row is used.
                    if (rds.Read())
                    {
                        // Department and term may be NULL and stay null. The other columns are
                        // converted directly, so a NULL in any of them throws
                        // InvalidCastException, which the general catch handles.
                        if (rds["OnlinePayment_Department_Ref"] != System.DBNull.Value) DepartmentID = Convert.ToInt64(rds["OnlinePayment_Department_Ref"]);
                        if (rds["OnlinePayment_Term_Ref"] != System.DBNull.Value) TermID = Convert.ToInt64(rds["OnlinePayment_Term_Ref"]);
                        BranchID = Convert.ToInt64(rds["OnlinePayment_Branch_Ref"]);
                        CustomerID = Convert.ToInt64(rds["OnlinePayment_Customer_Ref"]);
                        CompanyID = Convert.ToInt64(rds["Branch_Company_Ref"]);
                        GatewayID = Convert.ToInt64(rds["OnlinePayment_Gateway_Ref"]);
                        DateTime paymentDate = Convert.ToDateTime(rds["OnlinePayment_Date"]);
                        paymentValue = Convert.ToDecimal(rds["OnlinePayment_Price"]);//مبلغ
                        // This token is compared later against the token posted by the gateway.
                        storedToken = Convert.ToString(rds["OnlinePayment_Token"]);  //عبارت منحصر بفرد
                        // The reader is closed here, before the other calls that follow.
                        rds.Close();
                        string UnitText = MyWebSite.GetCompanyMoneyUnit(CompanyID).ToString();

                    }
                    else
                    {
                        // No matching row means an early return; the finally block still closes
                        // the connection.
                        Message = "اطلاعات این سفارش ناقص می باشد";
                        ViewBag.Message = Message;
                        ViewBag.SpanColor = "color-danger";
                        ViewBag.CardColor = "card-danger";
                        ViewBag.Icon = "fa-close";
                        return View("~/Views/Apps/Callback.cshtml");
                    }
                    objCon.Close();
                }
                catch (SqlException ex)
                {
                    // SqlException is caught before Exception so database errors get their own
                    // prefixed message.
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
                    // Runs on every exit from the try, including the early returns; closing an
                    // already closed connection is harmless.
                    objCon.Close();
                }
                if (!String.IsNullOrEmpty(Request.QueryString["OrderID"]))
                {
                    string LoginAccount="";
                    // The gateway settings string is split on '%'. Any segment containing
                    // loginAccount gives the text after its last '=', so "a=1%loginAccount=xyz"
                    // yields "xyz". The last matching segment wins, and with no match LoginAccount
                    // stays empty.
                    foreach (var GatewayProp in QuameTia.Payment.GetGatewayProp(GatewayID).Split('%'))
                    {
                        if (GatewayProp.IndexOf("loginAccount") >= 0) LoginAccount = GatewayProp.Substring(GatewayProp.LastIndexOf('=') + 1);
                    }

                    // A posted status of 0 is the only value that leads to confirmation; any other
                    // value shows the payment-not-done message.
                    if (Status == 0)
                    {
                        // The ordinal comparison needs the token's plain decimal text to match
                        // exactly: Token 12345 gives "12345", so a stored "012345" fails.
                        // Short-circuiting means ConfirmPayment is called only when the tokens
                        // match.
                        if (String.Equals(Token.ToString(), storedToken, StringComparison.Ordinal) && ParsianPayment.ConfirmPayment(Token, LoginAccount))
                        {
                            // The order is marked with true and the token first; the credit is
                            // inserted only if that update returns true.
                            if (QuameTia.Payment.UpdateOnlinePayment(Convert.ToInt64(OrderID), true, Token.ToString()))
                            {
                                ViewBag.OrderID = OrderID.ToString();
                                ViewBag.BankRef = Token.ToString();
                                long iPaymentRef = QuameTia.Payment.InsertCachAndCredit(CompanyID, BranchID, DepartmentID, TermID, CustomerID, 
                                    Token.ToString(), paymentValue, GatewayID, Convert.ToInt64(OrderID));
                                // Only a positive reference counts as success; zero or a negative
                                // value shows the registration error.
                                if (iPaymentRef > 0)
                                {
                                    // The credited amount is paymentValue from the database, not
                                    // the posted Amount. N0 formats 1500000 as "1,500,000" under a
                                    // comma-grouping culture.
                                    Message = $"پرداخت شما با موفقیت انجام شد و مبلغ {paymentValue.ToString("N0")} {MyWebSite.MoneyUnitText} به اعتبار شما افزوده شد. كد مرجع تراكنش:" + Token + "<br />";


                                    ViewBag.SpanColor = "color-success";
                                    ViewBag.CardColor = "card-success";
                                    ViewBag.Icon = "fa-check";
                                    ViewBag.Message = Message;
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
                            ViewBag.Message = "متاسفانه خطایی در تائید پرداخت رخ داده است";
                            ViewBag.SpanColor = "color-danger";
                            ViewBag.CardColor = "card-danger";
                            ViewBag.Icon = "fa-close";
                        }
                    }
                    else
                    {
                        ViewBag.Message = "متاسفانه پرداخت انجام نشد";
                        ViewBag.SpanColor = "color-danger";
                        ViewBag.CardColor = "card-danger";
                        ViewBag.Icon = "fa-close";
                    }
                   
                }

                 
            }
            // This is the single final exit for every path that did not return early.
            return View("~/Views/Apps/Callback.cshtml");

        }

    }
}
