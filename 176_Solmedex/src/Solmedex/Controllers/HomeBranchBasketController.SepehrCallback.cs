/*
 * Handles a gateway's payment return for one branch. It reads the trace number, invoice id,
 * response code and digital receipt from the request, loads the online payment and its detail
 * rows, and extracts MerchantID and TerminalID from the gateway settings. Response code "0" leads
 * to an advice call whose status and returned amount decide success, while "-1" and "-2" set fixed
 * messages. A success marks the payment paid, posts cash and credit, and passes the detail rows
 * and summary to UpdateData. Exceptions are caught into TempData, and the shared Callback view is
 * rendered.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.UI;
using QuameTia;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Data.SqlClient;

namespace Solmedex.Controllers
{
    public partial class HomeBranchBasketController : Controller
    {
        public ActionResult Sepehr(long BranchID=0)
        {
            // Set before the try block, so the branch id survives a caught exception.
            TempData["BranchID"] = BranchID;
            ViewBag.SpanColor = "color-danger";
            ViewBag.CardColor = "card-danger";
            ViewBag.Icon = "fa-close";
            try
            {
                Pub_Branch pb = Pub_Branch.SelectPub_Branch(BranchID);
                long CompanyID = pb.Branch_Company_Ref;
                // Fills MyWebSite.MoneyUnit and MoneyUnitText, which the amount comparison and the
                // summary text depend on.
                MyWebSite.GetCompanyMoneyUnit(CompanyID);

                // Request.Params also searches form fields, cookies and server variables, so these
                // values are found whether the gateway posts them or puts them in the query
                // string.
                String TraceNumber = Request.Params["tracenumber"];
                String InvoiceID = Request.Params["invoiceid"];
                String RespCode = Request.Params["respcode"];
                String digitalReceipt = Request.Params["digitalreceipt"];

                // long.Parse throws when invoiceid is missing or not numeric, so control goes
                // straight to the generic catch.
                Csh_OnlinePayment onl = Csh_OnlinePayment.Portal_SelectOnlinePayment(long.Parse(InvoiceID));
                List<Csh_OnlinePaymentDtl> Dtls = Csh_OnlinePaymentDtl.SelectAllCsh_OnlinePaymentDtl(long.Parse(InvoiceID));

                String Summary = "";

                string MerchantID = "";
                string TerminalID = "";
                // Both names are substring tests on each '%'-separated part, taking the text after
                // the last '='; a later matching part overwrites an earlier one.
                foreach (String s in Payment.GetGatewayProp(onl.OnlinePayment_Gateway_Ref).Split(new char[] { '%' }))
                {
                    if (s.IndexOf("MerchantID") >= 0)
                        MerchantID = s.Substring(s.LastIndexOf('=') + 1);
                    if (s.IndexOf("TerminalID") >= 0)
                        TerminalID = s.Substring(s.LastIndexOf('=') + 1);
                }


                // Err starts true, so a response code outside the three cases, or an advice status
                // none of the branches match, stays an error with an empty Message.
                bool Err = true;
                string Message = string.Empty;
                switch (RespCode)
                {
                    case "0":
                        SepehrIPG.FunctionRequest request = new SepehrIPG.FunctionRequest();
                        request.DigitalReceipt = digitalReceipt;
                        // long.Parse throws if the settings held no TerminalID, and the empty
                        // string reaches this line.
                        request.Tid = long.Parse(TerminalID) ;
                        SepehrIPG.IpgClient client = new SepehrIPG.IpgClient();
                        SepehrIPG.FunctionResponse response = client.Advice(request);
                        // ReturnId is compared as text with the expected amount, e.g. price 12000
                        // must come back as "120000" when MoneyUnit is 1; an OK status with any
                        // other amount matches no branch.
                        if(response.Status.ToUpper() == "OK" && response.ReturnId == Convert.ToInt64(MyWebSite.MoneyUnit == 1 ? onl.OnlinePayment_Price * 10 : onl.OnlinePayment_Price).ToString())
                        {
                            Err = false;
                            Message = response.Message;
                        }
                        else if(response.Status.ToUpper() == "NOK")
                        {
                            Err = true;
                            Message = response.Message;
                        }
                        else if(response.Status.ToUpper() == "DUPLICATE")
                        {
                            Err = true;
                            Message = response.Message;
                        }

                        break;
                    case "-1":
                        Err = true;
                        Message = "شما از پرداخت انصراف داديد";
                        break;
                    case "-2":
                        Err = true;
                        Message = "زمان لازم براي پرداخت شما به اتمام رسيد لطفا مجدد سعي نماييد";
                        break;

                }

                if (!Err)
                {
                    // The payment is marked paid with TraceNumber before cash and credit are
                    // posted, and either step failing returns the same error text.
                    if (Payment.UpdateOnlinePayment(Convert.ToInt64(InvoiceID), true, TraceNumber) == true)
                    {
                        ViewBag.OrderID = InvoiceID;
                        ViewBag.ReferenceID = TraceNumber;


                        // Posts the unscaled stored price, not the gateway-side amount.
                        if (Payment.InsertCachAndCredit(CompanyID, BranchID, onl.OnlinePayment_Department_Ref,
                            onl.OnlinePayment_Term_Ref,
                            onl.OnlinePayment_Customer_Ref, TraceNumber,
                            onl.OnlinePayment_Price, onl.OnlinePayment_Gateway_Ref, Convert.ToInt64(InvoiceID)) > 0)
                        {
                            Summary = "پرداخت شما با موفقیت انجام شد و مبلغ " + GlobalFunctions.GetStringMoney(onl.OnlinePayment_Price) + " " + MyWebSite.MoneyUnitText + " به اعتبار شما افزوده شد<br />شماره پیگیری:" + TraceNumber + "<br />";
                            // Summary is passed by ref, so text UpdateData adds ends up in
                            // ViewBag.Message.
                            UpdateData(Dtls, onl.OnlinePayment_Price, ref Summary, CompanyID, BranchID, onl.OnlinePayment_Customer_Ref);
                            // No early return here; success falls through to the final View call
                            // with the default danger styles still set.
                            ViewBag.Message = Summary;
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
                    // Cancellation, timeout and refused advice are all shown in warning style with
                    // the message set above.
                    ViewBag.Message = Message;
                    ViewBag.SpanColor = "color-warning";
                    ViewBag.CardColor = "card-warning";
                    ViewBag.Icon = "fa-check";
                }

            }
            catch (SqlException)
            {
                // Database errors get a fixed text, and other exceptions expose their message;
                // both render the callback view with the ViewBag values set so far.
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
