/*
 * Handles a gateway return carrying token, merchantId, resultCode, InvoiceNumber and referenceId.
 * It loads the stored online payment, takes the SHA1 key from the gateway properties, and verifies
 * the token through a verification client. The payment is accepted only when the verified value is
 * positive and reaches the stored price. It is then marked paid, cash and credit are recorded, and
 * UpdateData completes the basket. Other outcomes are mapped to messages by
 * RetTejaratErrorMessage, and all paths render the Callback view.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public partial class HomeBranchBasketController : Controller
    {
        public ActionResult Tejarat(long BranchID = 0)
        {
            // BranchID is kept in TempData before the try block so exception paths still carry it.
            TempData["BranchID"] = BranchID;
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";
            string Finish = "";
            try
            {
                long Branch_Company_Ref = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;
                // The returned money unit is kept because it scales the price in the amount check
                // below.
                int MoneyUnit = MyWebSite.GetCompanyMoneyUnit(Branch_Company_Ref);
                string tokenId = Request["token"];
                string merchantId = Request["merchantId"];
                string resultCode = Request["resultCode"];
                string invoiceNumber = Request["InvoiceNumber"];
                string referenceId = Request["referenceId"];

                // invoiceNumber must parse as a long, or the general catch reports the parse
                // exception.
                Csh_OnlinePayment cop = Csh_OnlinePayment.Portal_SelectOnlinePayment(Int64.Parse(invoiceNumber));
                List<Csh_OnlinePaymentDtl> copd = Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(Int64.Parse(invoiceNumber));
                string key = "";
                // Gateway properties are '%'-separated segments. A segment containing SHA1
                // provides the verification key after its last '=', and the last match wins.
                string[] gatewayProp = Payment.GetGatewayProp(cop.OnlinePayment_Gateway_Ref).Split('%');
                foreach (string p in gatewayProp)
                {
                    if (p.IndexOf("MerchantID") >= 0)
                    {
                        string MerchantID = p.Substring(p.LastIndexOf('=') + 1);
                    }
                    if (p.IndexOf("SHA1") >= 0)
                    {
                        key = p.Substring(p.LastIndexOf('=') + 1);
                    }
                }


                using (Tejarat_Verify.VerifyClient verify = new Tejarat_Verify.VerifyClient())
                {
                    // Only resultCode 100 is verified; other codes go straight to
                    // RetTejaratErrorMessage.
                    if (!string.IsNullOrEmpty(resultCode) && resultCode == "100")
                    {
                        long status = verify.KicccPaymentsVerification(tokenId, merchantId, referenceId, key);
                        // The result must be positive and at least the stored price, multiplied by
                        // 10 when MoneyUnit is 1. For example, a price of 5000 with MoneyUnit 1
                        // needs a status of at least 50000, while with any other unit 5000 is
                        // enough. A lower positive value fails, and that number is passed to
                        // RetTejaratErrorMessage.
                        if (status > 0 && status >= (MoneyUnit == 1 ? cop.OnlinePayment_Price * 10 : cop.OnlinePayment_Price))
                        {
                            // The payment is marked paid before cash and credit are inserted. If
                            // either step fails, the method returns at once with the
                            // registration-error message.
                            if (Payment.UpdateOnlinePayment(Convert.ToInt64(invoiceNumber), true, referenceId))
                            {
                                ViewBag.OrderID = invoiceNumber;
                                ViewBag.ReferenceID = referenceId;
                                if (Payment.InsertCachAndCredit(Branch_Company_Ref, BranchID, cop.OnlinePayment_Department_Ref, cop.OnlinePayment_Term_Ref, cop.OnlinePayment_Customer_Ref, referenceId, cop.OnlinePayment_Price, cop.OnlinePayment_Gateway_Ref, Convert.ToInt64(invoiceNumber)) > 0)
                                {
                                    // referenceId comes from the request and is HTML-encoded
                                    // because the message contains markup. UpdateData may then
                                    // change the message through ref.
                                    Finish = "پرداخت شما با موفقیت انجام شد و مبلغ " + GlobalFunctions.GetStringMoney(cop.OnlinePayment_Price) + " " + MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد" +
                                                "<br />شماره پیگیری:" + HttpUtility.HtmlEncode(referenceId) + "<br />";
                                    UpdateData(copd, cop.OnlinePayment_Price, ref Finish,Branch_Company_Ref, BranchID,cop.OnlinePayment_Customer_Ref);
                                    ViewBag.Message = Finish;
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
                            ViewBag.Message = TejaratPayment.RetTejaratErrorMessage(status.ToString());
                            ViewBag.SpanColor = "color-warning";
                            ViewBag.CardColor = "card-warning";
                            ViewBag.Icon = "fa-check";
                        }
                    }
                    else
                    {
                      
                        ViewBag.Message = TejaratPayment.RetTejaratErrorMessage(resultCode.ToString());
                        ViewBag.SpanColor = "color-warning";
                        ViewBag.CardColor = "card-warning";
                        ViewBag.Icon = "fa-check";
                    }

                }
            }
            catch (System.Data.SqlClient.SqlException ex)
            {
                // SQL errors show fixed text, and any other exception passes its own message.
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
