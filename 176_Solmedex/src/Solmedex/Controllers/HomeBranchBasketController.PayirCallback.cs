#pragma warning disable CS0618
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Mvc;
using QuameTia;
using System.Configuration;
using System.Web.Script.Services;
using System.Web.Script.Serialization;
using System.Web.Services;
using System.Data.SqlClient;

namespace Solmedex.Controllers
{
    public partial class HomeBranchBasketController : Controller
    {
        /// <summary>
        /// BranchID is kept in TempData and reused to look up the company and to record the credit.
        /// </summary>
        public ActionResult Payir(Int64 BranchID=0)
        {
            TempData["BranchID"] = BranchID;

            // Failure colours are the default, so the incomplete-data branches and the catch
            // blocks inherit them.
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";
            string Message = "";

            try
            {
                // The branch's company is looked up before anything else, because the money unit
                // text used in the success message is set from it.
                Pub_Branch branch = Pub_Branch.SelectPub_Branch(BranchID);
                long Compid = branch.Branch_Company_Ref;
                MyWebSite.GetCompanyMoneyUnit(Compid);

                // A posted transId and an OrderID query value are both required. Without either,
                // the incomplete-data message is shown and no gateway call is made.
                if (!string.IsNullOrEmpty(Request.Form["transId"]))
                {

                    if (!string.IsNullOrEmpty(Request.QueryString["OrderID"]))
                    {

                        string CallBack_OnlinePayment_ID = Request.QueryString["OrderID"];

                        // If OrderID is not numeric, Int64.Parse throws and the general catch
                        // reports it.
                        Csh_OnlinePayment FinOnlinePayment_obj = Csh_OnlinePayment.Portal_SelectOnlinePayment(Int64.Parse(CallBack_OnlinePayment_ID));
                        List<Csh_OnlinePaymentDtl> FinOnlinePaymentDtl_lst = Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(Int64.Parse(CallBack_OnlinePayment_ID));
                        string PayirPgw_Api = ConfigurationManager.AppSettings["PgwPay"];
                        string pgw_api = "";
                        // Only segments containing Payir_API are read, and each keeps the value
                        // after its last '='. A later matching segment overwrites an earlier one.
                        foreach (string item in Payment.GetGatewayProp(FinOnlinePayment_obj.OnlinePayment_Gateway_Ref).Split('%'))
                        {
                            if (item.IndexOf("Payir_API") >= 0) { pgw_api = item.Substring(item.LastIndexOf('=') + 1); }
                        }

                        // This ties the callback to its order. The stored token is the transId
                        // saved by Register's gateway type 9 branch through
                        // UpdateOnlinePayment_Token, so a transId posted against a different
                        // OrderID is refused before verify is ever called.
                        if (Request.Form["transId"] != FinOnlinePayment_obj.OnlinePayment_Token)
                        {
                            ViewBag.Message = "اطلاعات پرداخت شما ناقص است به همین علت پرداخت انجام نشد";
                            return View("~/Views/HomeBranch/Basket/Callback.cshtml");
                        }
                        Payment_payir pay = new Payment_payir();
                        Payir_Parameters result;
                        // verify returns JSON that is read into Payir_Parameters. Status 1 means
                        // confirmed; any other value shows errorCode and errorMessage.
                        result = Newtonsoft.Json.JsonConvert.DeserializeObject<Payir_Parameters>(pay.verify(pgw_api, Request.Form["transId"]));
                        if (result.status == 1)
                        {
                            // The transId also serves as the reference number stored on the
                            // payment and shown to the customer.
                            string RefID = Request.Form["transId"];
                            if (Payment.UpdateOnlinePayment(Convert.ToInt64(CallBack_OnlinePayment_ID), true, RefID))
                            {
                                ViewBag.OrderID = CallBack_OnlinePayment_ID;
                                ViewBag.ReferenceID = RefID;
                                // A resadd value above zero is taken as a successful cash and
                                // credit entry for the stored price, customer, department and
                                // term.
                                long resadd = Payment.InsertCachAndCredit(Compid, BranchID, FinOnlinePayment_obj.OnlinePayment_Department_Ref, FinOnlinePayment_obj.OnlinePayment_Term_Ref, FinOnlinePayment_obj.OnlinePayment_Customer_Ref, RefID, FinOnlinePayment_obj.OnlinePayment_Price, FinOnlinePayment_obj.OnlinePayment_Gateway_Ref, Convert.ToInt64(CallBack_OnlinePayment_ID));
                                if (resadd > 0)
                                {

                                    // RefID comes from the posted form, so it is HTML-encoded
                                    // before being joined into a message that itself contains
                                    // markup.
                                    Message = "پرداخت شما با موفقیت انجام شد و مبلغ " + GlobalFunctions.GetStringMoney(FinOnlinePayment_obj.OnlinePayment_Price) + " " + MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد<br />شماره پیگیری:" + HttpUtility.HtmlEncode(RefID) + "<br />";
                                    // UpdateData can change Message through the ref argument,
                                    // which is why ViewBag.Message is assigned afterwards.
                                    UpdateData(FinOnlinePaymentDtl_lst,FinOnlinePayment_obj.OnlinePayment_Price, ref Message, Compid, BranchID, FinOnlinePayment_obj.OnlinePayment_Customer_Ref);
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
                            // The gateway's own error code and message are shown as they come back
                            // from verify.
                            ViewBag.Message = "کدخطا : " + result.errorCode + "<br />پیغام خطا : " + result.errorMessage;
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
            catch (SqlException ex)
            {
                // Database failures show a fixed text; any other exception shows its message in
                // the same Callback view.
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
