/*
 * Lets a logged-in student see their stored credit and pay selected items from it. CreditIncrease
 * reads the customer, branch and company IDs from the encrypted portal cookie, loads the branch's
 * gateways and the current credit, and renders the credit page. Credit, posted from that page,
 * reads the same cookie again and checks the amount the user typed against their credit and the
 * required minimum. It then settles each listed item in two passes, through SettleForceSalary and
 * SettleRemain, which share running totals by reference. The outcome is stored in TempData as a
 * message and colour scheme, texted to the customer's SMS-enabled phones, and shown by Result
 * after the redirect.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Data.SqlClient;
using System.Web.Security;
using QuameTia;
using Newtonsoft.Json;
using System.Web.Configuration;

namespace Solmedex.Controllers
{
    public partial class StudentPaymentController : Controller
    {
        /// <summary>
        /// Builds the credit page model. Any exception, including a malformed number in the cookie,
        /// is caught and its message put in TempData["Error"]. The view still renders with whatever
        /// gateways were loaded, which is an empty list if the failure came first.
        /// </summary>
        public ActionResult CreditIncrease()
        {
            List<QuameTia.Csh_Gateway> Gateways = new List<Csh_Gateway>();

            ViewBag.BranchName = "";

            // Default minimum-payment label. It is replaced below when the company's money unit is
            // not Riyal, so GetCompanyMoneyUnit must run before that check.
            ViewBag.MinPayment = "10,000 ریال";

            try
            {
                // Each ID stays 0 when the cookie or its key is missing; Int64.Parse throws on
                // non-numeric text, which lands in the catch.
                Int64 CustomerID = 0;
                Int64 BranchID = 0;
                Int64 CompanyID = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);

                    if (!String.IsNullOrEmpty(myCookie["Customer_ID"]))
                    {
                        CustomerID = Int64.Parse(myCookie["Customer_ID"]);
                    }
                    if (!String.IsNullOrEmpty(myCookie["Branch_ID"]))
                    {
                        BranchID = Int64.Parse(myCookie["Branch_ID"]);
                    }
                    if (!String.IsNullOrEmpty(myCookie["Company_ID"]))
                    {
                        CompanyID = Int64.Parse(myCookie["Company_ID"]);
                    }
                }

                ViewBag.CompanyID = CompanyID;

                //-------------------------------------------------------
                MyWebSite.GetCompanyMoneyUnit(CompanyID);

                Gateways = QuameTia.Csh_Gateway.Portal_SelectAllBranchGateway(BranchID, 0);

                ViewBag.BranchName = QuameTia.Pub_Branch.SelectPub_Branch(BranchID).Branch_Name;

                //=========================================
                if (MyWebSite.MoneyUnit != (int)MoneyUnitTypes.Riyal)
                {
                    ViewBag.MinPayment = "1,000 تومان";
                }
                // Current balance shown to the user; Credit repeats the same lookup to validate
                // the posted amount.
                ViewBag.Credit = QuameTia.Csh_Credit.fncGetCustomerCredit(CustomerID, BranchID);

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Student/Payment/Credit.cshtml", Gateways);
        }

        /// <summary>
        /// Pays the comma-separated item IDs in ID, all of kind typ, from the customer's credit.
        /// Amount must be non-zero, and UserAmount, the sum the user chose to spend, must lie
        /// between ForceSalary and the current credit. Every outcome is a redirect, and messages
        /// travel in TempData.
        /// </summary>
        [Authorize(Roles = "Student")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public RedirectResult Credit(string ID = "0",
                                     string typ = "",
                                     string Amount = "0",
                                     string ForceSalary = "0",
                                     string UserAmount = "0",
                                     string returnUrl = "")
        {
            // Danger styling is the default, so early validation failures and exceptions show as
            // errors; it is overwritten only once settlement finishes.
            TempData["SpanColor"] = "color-danger";
            TempData["CardColor"] = "card-danger";
            TempData["Icon"] = "fa-close";

            TempData["Message"] = "";

            string Msg = "";

            // Any returnUrl that is not local to this site is replaced with the result page, so
            // the redirect stays within the application.
            if (!Url.IsLocalUrl(returnUrl))
            {
                returnUrl = "/Student/Payment/Result";
            }

            try
            {
                Int64 CustomerID = 0;
                Int64 BranchID = 0;
                Int64 CompanyID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);

                    if (!String.IsNullOrEmpty(myCookie["Customer_ID"]))
                    {
                        CustomerID = Int64.Parse(myCookie["Customer_ID"]);
                    }
                    if (!String.IsNullOrEmpty(myCookie["Branch_ID"]))
                    {
                        BranchID = Int64.Parse(myCookie["Branch_ID"]);
                    }
                    if (!String.IsNullOrEmpty(myCookie["Company_ID"]))
                    {
                        CompanyID = Int64.Parse(myCookie["Company_ID"]);
                    }
                }

                ViewBag.CompanyID = CompanyID;

                //-------------------------------------------------------
                MyWebSite.GetCompanyMoneyUnit(CompanyID);
                //-------------------------------------------------------
                decimal PayAmount = Convert.ToDecimal(Amount);

                // Amount and ForceSalary go through Convert.ToDecimal, which throws on non-numeric
                // text and ends in the generic catch. UserAmount instead uses TryParse and gets
                // its own message.
                decimal RequestedAmount = Convert.ToDecimal(ForceSalary);

                decimal CustomerCredit = QuameTia.Csh_Credit.fncGetCustomerCredit(CustomerID, BranchID);

                decimal CustomerUserAmount = 0;

                // Checks run in this order and return at the first failure: zero Amount,
                // unparsable UserAmount, UserAmount above credit, UserAmount below ForceSalary.
                // Example with credit 500 and ForceSalary 200: 600 fails the third check, 150
                // fails the fourth, and 300 passes.
                if (PayAmount == 0)
                {
                    TempData["Error"] = "مبلغ 0 می باشد";
                    return Redirect(returnUrl);
                }
                // Lower-casing lets the switch match "REG" or "Reg" as well.
                typ = typ.ToLower();
                if (!decimal.TryParse(UserAmount, out CustomerUserAmount))
                {
                    TempData["Error"] = "لطفا مبلغ را صیح وارد نمایید";
                    return Redirect(returnUrl);
                }
                if (CustomerUserAmount > CustomerCredit)
                {
                    TempData["Error"] = "مبلغ وارد شده بیشتر از اعتبار شماست!";
                    return Redirect(returnUrl);
                }
                if (CustomerUserAmount < RequestedAmount)
                {
                    TempData["Error"] = "مبلغ وارد شده کمتر از حداقل پرداخت است!";
                    return Redirect(returnUrl);
                }

                decimal CustomerCreditUsed = 0;
                string PaymentsSuccess = "";
                string PaymentsFailed = "";

                string[] IDs = ID.Split(',');

                string ObjectTable = "";

                // Maps typ to the table name passed to the settle methods. An unrecognised typ
                // leaves ObjectTable empty and keeps the validated returnUrl, while every known
                // type forces the result page.
                switch (typ)
                {
                    case "reg":
                        ObjectTable = "Edu_Registration";
                        returnUrl = "/Student/Payment/Result";
                        break;
                    case "due":
                        ObjectTable = "Csh_PaymentDue";
                        returnUrl = "/Student/Payment/Result";
                        break;
                    case "exam":
                        ObjectTable = "Edu_FreeExamDtl";
                        returnUrl = "/Student/Payment/Result";
                        break;
                    case "wait":
                        ObjectTable = "Edu_WaitingList";
                        returnUrl = "/Student/Payment/Result";
                        break;
                    case "cert":
                        ObjectTable = "Edu_CertificateRequest";
                        returnUrl = "/Student/Payment/Result";
                        break;
                    case "credit":
                        ObjectTable = "Csh_Credit";
                        returnUrl = "/Student/Payment/Result";
                        break;
                }

                // Every ID goes through SettleForceSalary before any goes through SettleRemain.
                // Both share CustomerUserAmount and CustomerCreditUsed by reference, so what the
                // first pass consumes is not available to the second; only the first pass can
                // append failures.
                foreach (string ItemID in IDs)
                {
                    // Each ID is parsed when it is reached. An empty segment, such as the trailing
                    // one in "5,", throws after earlier items were already settled, and the second
                    // pass never runs.
                    SettleForceSalary(long.Parse(ItemID),
                                      CompanyID,
                                      BranchID,
                                      ObjectTable,
                                      ref CustomerUserAmount,
                                      ref CustomerCreditUsed,
                                      ref PaymentsSuccess,
                                      ref PaymentsFailed);
                }

                foreach (string ItemID in IDs)
                {
                    SettleRemain(long.Parse(ItemID),
                                 CompanyID,
                                 BranchID,
                                 ObjectTable,
                                 ref CustomerUserAmount,
                                 ref CustomerCreditUsed,
                                 ref PaymentsSuccess);
                }

                //-------------------------تسویه از محل اعتبار
                if (CustomerCreditUsed > 0)
                {
                    // CustomerCreditUsed is the total the two passes drew from credit; this line
                    // is added only when that total is positive.
                    Msg += "مبلغ " + QuameTia.GlobalFunctions.GetStringMoney(CustomerCreditUsed) + " " + QuameTia.MyWebSite.MoneyUnitText + " از محل اعتبار شما جهت پرداخت شهریه ها و مبالغ استفاده شد<br />";
                }

                // Green only when at least one item succeeded and none failed, and red when there
                // were failures and no successes. Amber covers the mixed case and also the case
                // where both lists are empty.
                if (PaymentsSuccess != "" && PaymentsFailed == "")
                {
                    TempData["SpanColor"] = "color-success";
                    TempData["CardColor"] = "card-success";
                    TempData["Icon"] = "fa-check";
                }
                else if (PaymentsSuccess == "" && PaymentsFailed != "")
                {
                    TempData["SpanColor"] = "color-danger";
                    TempData["CardColor"] = "card-danger";
                    TempData["Icon"] = "fa-close";
                }
                else
                {
                    TempData["SpanColor"] = "color-warning";
                    TempData["CardColor"] = "card-warning";
                    TempData["Icon"] = "fa-exclamation";
                }

                Msg += "پرداخت های موفق: <br />" + PaymentsSuccess + "<br />";

                if (PaymentsFailed != "")
                {
                    Msg += "پرداخت های  ناموفق:<br />" + PaymentsFailed + "<br />در صورت داشتن اعتبار، شما می توانید پرداخت های ناموفق را از محل اعتبار خود پرداخت نمایید";
                }


                TempData["Message"] = Msg;

                // The SMS body is the same message with HTML line breaks turned into newlines,
                // sent once per phone whose SMS flag is true. A failure here reaches the catch
                // after TempData["Message"] has already been set.
                QuameTia.Sms sms = new QuameTia.Sms(BranchID);

                List<CustomerPhone> customerPhones = CustomerPhone.SelectAllCustomerPhone(CustomerID);

                foreach (CustomerPhone itemCustomerPhone in customerPhones)
                {
                    if (itemCustomerPhone.CustomerPhoneRel_Sms == true)
                    {
                        sms.SendSMS(itemCustomerPhone.CustomerPhoneRel_Phone, Msg.Replace("<br />", Environment.NewLine));
                    }
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        /// <summary>
        /// Renders the page that reads the message and colours Credit left in TempData.
        /// </summary>
        [Authorize(Roles = "Student")]
        public ActionResult Result()
        {
            return View("~/Views/Student/Payment/Result.cshtml");
        }
    }
}
