/*
 * Handles the return from the ZarinPal gateway for a branch basket. It reads Status, Authority and
 * OrderID from the query string, loads the stored online payment and its detail rows, takes the
 * merchant ID from the gateway settings, and asks ZarinPal to verify the amount. On status 100 it
 * marks the payment paid, records cash and credit for the customer, then passes the detail rows to
 * UpdateData, which can extend the success message. Failure branches set an error message,
 * exceptions go to TempData["Error"], and the same Callback view is rendered in every case.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using QuameTia;
using System.Runtime.Serialization.Json;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;

namespace Solmedex.Controllers
{
    public partial class HomeBranchBasketController : Controller
    {
        public ActionResult Zarin(long BranchID = 0)
        {
            // Kept in TempData so the branch id is still available after this request.
            TempData["BranchID"] = BranchID;
            // Danger styling is the starting state; the failure branches set these same values
            // again.
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";
            string InfoMessage = "";
            try
            {
                var Company_REF = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;
                // Called only for its effect; MyWebSite.MoneyUnit and MoneyUnitText are read
                // further down.
                MyWebSite.GetCompanyMoneyUnit(Company_REF);
                // If any of the three values is missing or empty, verification is skipped and the
                // view shows no message.
                if (!string.IsNullOrEmpty(Request.QueryString["Status"])
                    && !string.IsNullOrEmpty(Request.QueryString["Authority"])
                    && !string.IsNullOrEmpty(Request.QueryString["OrderID"]))
                {
                    string QS_OrderID = Request.QueryString["OrderID"];
                    // A non-numeric OrderID makes long.Parse throw; the general catch puts its
                    // message in TempData.
                    QuameTia.Csh_OnlinePayment OnlinePayment = QuameTia.Csh_OnlinePayment.Portal_SelectOnlinePayment(long.Parse(QS_OrderID));
                    List<QuameTia.Csh_OnlinePaymentDtl> OnlinePaymentDtl = QuameTia.Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(long.Parse(QS_OrderID));
                    string MerchantID = "";
                    // Gateway settings are '%'-separated entries, and the text after the last '='
                    // of an entry containing MerchantID is used, so "MerchantID=abc" gives "abc".
                    // If several entries match, the last one wins; if none match, the ID stays
                    // empty.
                    foreach (var item in QuameTia.Payment.GetGatewayProp(OnlinePayment.OnlinePayment_Gateway_Ref).Split('%'))
                    {
                        if (item.IndexOf("MerchantID") >= 0)
                        {
                            MerchantID = item.Substring(item.LastIndexOf('=') + 1);
                        }
                    }

                    // Convert.ToInt32 rounds the stored price to a whole number and throws if it
                    // does not fit in an int.
                    int Amount = Convert.ToInt32(OnlinePayment.OnlinePayment_Price);
                    var QS_Authority = Request.QueryString["Authority"];
                    // This ServicePointManager setting is process-wide and affects all later HTTP
                    // requests, not just this one.
                    System.Net.ServicePointManager.Expect100Continue = false;
                    ZarinPal.ZarinPal zrp = ZarinPal.ZarinPal.Get();
                    zrp.DisableSandboxMode();
                    // Integer division drops the remainder, so a price of 125005 in Rial is sent
                    // as 12500.
                    if (MyWebSite.MoneyUnit == (int)MoneyUnitTypes.Riyal)
                        Amount = Amount / 10;
                    ZarinPal.PaymentVerification pv = new ZarinPal.PaymentVerification(MerchantID, Amount, QS_Authority);
                    ZarinPal.VerificationResponse vResponse = zrp.InvokePaymentVerification(pv);
                    // Any status other than 100 is turned into text by Zarin.ZarinError.
                    if (vResponse.Status == 100)
                    {
                        // The payment is marked paid before credit is inserted, so a later insert
                        // failure leaves it marked paid.
                        if (QuameTia.Payment.UpdateOnlinePayment(Convert.ToInt64(QS_OrderID), true, vResponse.RefID))
                        {
                            ViewBag.OrderID = QS_OrderID;
                            ViewBag.ReferenceID = vResponse.RefID;
                            if (QuameTia.Payment.InsertCachAndCredit(
                                Company_REF,
                                BranchID,
                                OnlinePayment.OnlinePayment_Department_Ref,
                                OnlinePayment.OnlinePayment_Term_Ref,
                                OnlinePayment.OnlinePayment_Customer_Ref,
                                vResponse.RefID,
                                OnlinePayment.OnlinePayment_Price,
                                OnlinePayment.OnlinePayment_Gateway_Ref,
                                Convert.ToInt64(QS_OrderID)) > 0)
                            {
                                // The message shows the stored price in the company unit, not the
                                // divided Amount sent to the gateway.
                                InfoMessage = "پرداخت شما با موفقیت انجام شد و مبلغ " + GlobalFunctions.GetStringMoney(OnlinePayment.OnlinePayment_Price) + " " + QuameTia.MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد" + "<br />" + "شماره پیگیری:" + vResponse.RefID + "<br />";

                                // The message is passed by ref so UpdateData can append to it
                                // before it reaches the view.
                                UpdateData(OnlinePaymentDtl, OnlinePayment.OnlinePayment_Price, ref InfoMessage, Company_REF, BranchID, OnlinePayment.OnlinePayment_Customer_Ref);

                                ViewBag.Message = InfoMessage;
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
                        ViewBag.Message = "تراکنش ناموفق! " + global::Zarin.ZarinError(vResponse.Status);
                        ViewBag.SpanColor = "color-danger";
                        ViewBag.CardColor = "card-danger";
                        ViewBag.Icon = "fa-close";
                        return View("~/Views/HomeBranch/Basket/Callback.cshtml");
                    }
                }
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Reached after success, after skipped verification, or after a caught exception.
            return View("~/Views/HomeBranch/Basket/Callback.cshtml");
        }
    }
}
