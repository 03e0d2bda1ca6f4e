/*
 * Handles the form post back from the Parsian gateway for a branch basket payment. When the query
 * string carries an OrderID, it loads the online payment named by the form's OrderId and reads the
 * login account from the gateway properties. It goes on only for status 0 with a token that
 * matches the stored one and passes ParsianPayment.ConfirmPayment. The payment is then marked
 * paid, cash and credit are inserted, and UpdateData extends the success message. Every path
 * returns the same Callback view, and exceptions go to TempData["Error"].
 */
using System.Web.Mvc;
using System;
using System.Collections.Generic;
using QuameTia;

namespace Solmedex.Controllers
{
    public partial class HomeBranchBasketController : Controller
    {
        public ActionResult Parsian(long BranchID = 0)
        {
            // Set before the try so the view keeps the branch id even after an exception.
            TempData["BranchID"] = BranchID;
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";
            var Message = "";
            try
            {
                var companyId = QuameTia.Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;
                // Loads the company's money unit before MyWebSite.MoneyUnitText is read in the
                // success message.
                string strMoney = QuameTia.MyWebSite.GetCompanyMoneyUnit(companyId).ToString();
                // Convert.ToInt64 turns a missing field into 0 and throws on non-numeric text,
                // which the general catch handles; a Token of "12345" becomes 12345.
                long token = Convert.ToInt64(Request.Form["Token"]);
                string orderId = Request.Form["OrderId"];
                int terminalNo = Convert.ToInt32(Request.Form["TerminalNo"]);
                long rrn = Convert.ToInt64(Request.Form["RRN"]);
                short status = Convert.ToInt16(Request.Form["status"]);
                string HashedCardNumber = Request.Form["HashCardNumber"];
                long amount;
                // TryParse leaves amount at 0 when the field is missing or is not a number in the
                // current culture.
                Int64.TryParse(Request.Form["Amount"], System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.CurrentCulture, out amount);
                string tspToken = Request.Form["TspToken"];
                // The query string's OrderID only gates the work, and the id used below is the
                // form's OrderId. An empty query value skips everything, so the view shows no
                // message.
                if (!string.IsNullOrEmpty(Request.QueryString["OrderID"]))
                {
                    // long.Parse throws into the general catch if the form OrderId is missing or
                    // non-numeric.
                    QuameTia.Csh_OnlinePayment onlinePayment =
                       QuameTia.Csh_OnlinePayment.Portal_SelectOnlinePayment(long.Parse(orderId));
                    List<Csh_OnlinePaymentDtl> onlinePaymentDtls
                        = Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(long.Parse(orderId));
                    string PinCode = "";
                    // The last item containing "loginAccount" supplies the PIN for ConfirmPayment,
                    // taken after its last '='.
                    foreach (string item in QuameTia.Payment.GetGatewayProp(onlinePayment.OnlinePayment_Gateway_Ref).Split('%'))
                    {
                        if (item.IndexOf("loginAccount") >= 0)
                        {
                            PinCode = item.Substring(item.LastIndexOf('=') + 1);
                        }
                    }

                    // Status 0 from the gateway is the only value that goes on to confirmation.
                    if (status == 0)
                    {
                        // The string form of the parsed token must equal the stored token exactly,
                        // so a posted "012345" is compared as "12345". ConfirmPayment runs only
                        // after a match because && short-circuits.
                        if (token.ToString() == onlinePayment.OnlinePayment_Token && ParsianPayment.ConfirmPayment(token, PinCode))
                        {
                            // The token serves as the reference number recorded on the payment row
                            // and in the cash and credit entries.
                            if (QuameTia.Payment.UpdateOnlinePayment(Convert.ToInt64(orderId), true, token.ToString()))
                            {
                                ViewBag.OrderID = orderId;
                                ViewBag.ReferenceID = token.ToString();
                                // A positive return counts as recorded; otherwise the registration
                                // error is shown.
                                if (QuameTia.Payment.InsertCachAndCredit(companyId, BranchID,
                                        onlinePayment.OnlinePayment_Department_Ref, onlinePayment.OnlinePayment_Term_Ref,
                                        onlinePayment.OnlinePayment_Customer_Ref, token.ToString(),
                                        onlinePayment.OnlinePayment_Price, onlinePayment.OnlinePayment_Gateway_Ref,
                                       Convert.ToInt64(orderId)) > 0)
                                {
                                    Message = "پرداخت شما با موفقیت انجام شد و مبلغ " +
                                         QuameTia.GlobalFunctions.GetStringMoney(onlinePayment.OnlinePayment_Price) + " " +
                                         QuameTia.MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد" +
                                              "<br />" +
                                              "كد مرجع تراكنش:" + token + "<br />";
                                    // UpdateData may change Message by ref, so the view message is
                                    // set after it returns; this path then leaves the try and
                                    // reaches the final return.
                                    UpdateData(onlinePaymentDtls, onlinePayment.OnlinePayment_Price, ref Message, companyId, BranchID, onlinePayment.OnlinePayment_Customer_Ref);
                                    ViewBag.Message = Message;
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
                            // Reached on a token mismatch or a failed confirmation.
                            ViewBag.Message = "متاسفانه خطایی در تائید پرداخت رخ داده است";
                            ViewBag.SpanColor = "color-danger";
                            ViewBag.CardColor = "card-danger";
                            ViewBag.Icon = "fa-close";
                            return View("~/Views/HomeBranch/Basket/Callback.cshtml");
                        }
                    }
                    else
                    {
                        // Any nonzero status ends here without contacting the gateway or touching
                        // the payment row.
                        ViewBag.Message = "متاسفانه پرداخت انجام نشد";
                        ViewBag.SpanColor = "color-danger";
                        ViewBag.CardColor = "card-danger";
                        ViewBag.Icon = "fa-close";
                        return View("~/Views/HomeBranch/Basket/Callback.cshtml");
                    }
                }
            }
            catch (System.Data.SqlClient.SqlException)
            {
                // SQL failures get a fixed text; other exceptions keep their own message.
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/HomeBranch/Basket/Callback.cshtml");
        }

}
}
