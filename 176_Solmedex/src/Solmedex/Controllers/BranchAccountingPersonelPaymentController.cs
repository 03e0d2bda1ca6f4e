/*
 * Branch users list their personnel payments and post them as accounting document lines. Index
 * works out a default date range from the branch's monthly payment start day, Data returns the
 * payments matching customer, group and date filters, and Register attaches the chosen payments to
 * a new or existing document. Each action reads company, user, year and branch IDs from the
 * decrypted "Solmedex" cookie, and any ID it doesn't find stays 0. Results and errors reach the
 * next page through TempData, and Register always redirects to /Branch/Result.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using BotDetect.Web.Mvc;
using ZarinPal;
using QuameTia;
using System.Data.SqlClient;

namespace Solmedex.Controllers
{
    public class BranchAccountingPersonelPaymentController : Controller
    {
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // These defaults cover one month from today and are what the view gets if the branch
            // lookup or date calculation throws.
            ViewBag.BeginDate = DateTime.Now;
            ViewBag.EndDate = DateTime.Now.AddMonths(1).AddDays(-1);
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie aCookie = (CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]));
                    if (!string.IsNullOrEmpty(aCookie["BranchID"]))
                        BranchID = long.Parse(aCookie["BranchID"]);
                }
                // The branch's configured start day marks where each payment month begins on the
                // Persian calendar.
                int Day = Pub_Branch.SelectPub_Branch(BranchID).Branch_PersonelPaymentStartDay;
                DateTime Date = DateTime.Now;
                System.Globalization.PersianCalendar pc = new System.Globalization.PersianCalendar();
                // If today's Persian day is before the start day, the current period began last
                // month. For example, with a start day of 10, Persian day 5 shifts the date back
                // one month, while day 12 keeps today.
                if (pc.GetDayOfMonth(Date) < Day)
                    Date = pc.AddMonths(DateTime.Now, -1);
                else
                    Date = DateTime.Now;
                // The shifted date and the start day are handed to GlobalFunctions, and the end
                // date is taken as one Persian month after the computed start.
                DateTime StartDate = GlobalFunctions.GetPersianStartDate(Date, Day);
                ViewBag.BeginDate = StartDate;
                ViewBag.EndDate = GlobalFunctions.GetPersianOneMonthLater(StartDate);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/BranchAccounting/PersonelPayment/Index.cshtml");
        }

        /// <summary>
        /// PersonelPayment_ID is a comma-separated list of payment IDs. RegisterType "New" creates
        /// a document, and any other value looks up the existing document whose number is
        /// Document_Number. When NewDocType is "Group", one document holds every payment; otherwise
        /// each payment gets its own document.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string PersonelPayment_ID = "0", string RegisterType = "New", string NewDocType = "Group", string Document_Date = "", string Document_Des = "", string Document_Number = "0")
        {
            // Doc is declared outside the try so the cleanup after the catch can still see it.
            Acc_Document Doc = new Acc_Document();
            try
            {
                long CompanyID = 0;
                long UserID = 0;
                long YearID = 0;
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie aCookie = (CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]));
                    if (!string.IsNullOrEmpty(aCookie["CompanyID"]))
                        CompanyID = long.Parse(aCookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(aCookie["UserID"]))
                        UserID = long.Parse(aCookie["UserID"]);
                    if (!string.IsNullOrEmpty(aCookie["YearID"]))
                        YearID = long.Parse(aCookie["YearID"]);
                    if (!string.IsNullOrEmpty(aCookie["BranchID"]))
                        BranchID = long.Parse(aCookie["BranchID"]);
                }
                Pub_Year Year = Pub_Year.SelectPub_Year(YearID);
                // An empty ID list skips all work and goes straight to the redirect.
                if (!string.IsNullOrEmpty(PersonelPayment_ID))
                {
                    DateTime DocDate = DateTime.Now;
                    // Without an explicit date, the latest existing document date for this year,
                    // company and branch is used.
                    if (Document_Date == "")
                        DocDate = Acc_Document.SelectAcc_DocumentMaxDate(YearID, CompanyID, BranchID);
                    else
                        DocDate = GlobalFunctions.ConvertPersianDate(Document_Date);
                    if (RegisterType == "New")
                    {
                        // Both ends are inclusive: a date equal to the year's begin or end date is
                        // accepted.
                        if (Year.Year_BeginDate > DocDate || Year.Year_EndDate < DocDate)
                        {
                            TempData["Error"] = "تاریخ در بازه تعریف شده سال مالی قرار ندارد";
                            return Redirect("/Branch/Result");
                        }
                        else
                        {
                            // In group mode the single document is inserted before the loop, so
                            // Doc.Document_ID is set for every detail line below.
                            if (NewDocType == "Group")
                            {
                                Doc.Document_Des = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Document_Des));
                                Doc.Document_Type = (int)Acc_Document.TypeEnum.Temporary;
                                Doc.Document_Date = DocDate;
                                Doc.Document_Company_Ref = CompanyID;
                                Doc.Document_Branch_Ref = BranchID;
                                Doc.Document_User_Ref = UserID;
                                Doc.Document_Year_Ref = YearID;
                                Doc.Document_Year_No = Year.Year_No;
                                Doc.Document_Archive = false;
                                Doc.Document_Cancel = false;
                                Doc.Document_Control = false;
                                Acc_Document.InsertAcc_Document(ref Doc);
                            }
                        }
                    }
                    else
                    {
                        // Only new documents are checked against the fiscal year range; an
                        // existing document is used as found, as long as its number resolves.
                        Doc = Acc_Document.SelectAcc_DocumentByNumber(YearID, Int32.Parse(Document_Number), CompanyID, BranchID);
                        if (Doc.Document_ID == 0)
                        {
                            TempData["Error"] = "سند شماره " + Document_Number + " یافت نشد";
                            return Redirect("/Branch/Result");
                        }
                    }
                    // Starting these at empty strings lets the loop append one line per payment
                    // with +=.
                    TempData["Error"] = "";
                    TempData["Message"] = "";
                    TempData["Warning"] = "";
                    string[] ss = PersonelPayment_ID.Split(',');
                    // All of the branch's payments are loaded once with no filters, so every
                    // requested ID can be checked against this branch before it is used.
                    List<PersonelPayment> BranchPayments = PersonelPayment.SelectAllPersonelPayment(CompanyID, BranchID, null, null, null, null);
                    for (int s = 0; s < ss.Length; s++)
                    {
                        // A non-numeric entry throws here, and the outer catch replaces the
                        // accumulated messages with that exception's message.
                        long PaymentID = long.Parse(ss[s]);
                        // IDs that don't belong to this branch's list are reported and skipped.
                        if (!ContainsPayment(BranchPayments, PaymentID))
                        {
                            TempData["Error"] += "پرداخت " + ss[s] + " یافت نشد" + "\n";
                            continue;
                        }
                        PersonelPayment PersonelPayment = PersonelPayment.SelectPersonelPayment(PaymentID);
                        // A payment that already has a document link is only warned about and is
                        // never posted twice.
                        if (Acc_PersonelPaymentsRel.ExistsAcc_PersonelPaymentsRel(PersonelPayment.PersonelPayments_ID))
                            TempData["Warning"] += PersonelPayment.Customer_FName + " " + PersonelPayment.Customer_LName + ": سند ثبت شده است" + "\n";
                        else
                        {
                            // In per-payment mode a fresh document is inserted for each payment
                            // that passed the checks, and it reuses the same Doc object.
                            if (RegisterType == "New" && NewDocType != "Group")
                            {
                                Doc.Document_Des = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Document_Des));
                                Doc.Document_Type = (int)Acc_Document.TypeEnum.Temporary;
                                Doc.Document_Date = DocDate;
                                Doc.Document_Company_Ref = CompanyID;
                                Doc.Document_Branch_Ref = BranchID;
                                Doc.Document_User_Ref = UserID;
                                Doc.Document_Year_Ref = YearID;
                                Doc.Document_Year_No = Year.Year_No;
                                Doc.Document_Archive = false;
                                Doc.Document_Cancel = false;
                                Doc.Document_Control = false;
                                Acc_Document.InsertAcc_Document(ref Doc);
                            }
                            try
                            {
                                // A failure for one payment is recorded under the customer's name,
                                // and the loop goes on with the remaining IDs.
                                Acc_DocumentDtl.InsertAcc_DocumentDtlForPersonelPayments(Doc.Document_ID, PersonelPayment.PersonelPayments_ID, YearID, CompanyID, BranchID);
                                TempData["Message"] += PersonelPayment.Customer_FName + " " + PersonelPayment.Customer_LName + ": سند ثبت شد" + "\n";
                            }
                            catch (Exception ex)
                            {
                                TempData["Error"] += PersonelPayment.Customer_FName + " " + PersonelPayment.Customer_LName + ": " + ex.Message + "\n";
                            }
                            try
                            {
                                // If the per-payment document ended up with no detail lines, it is
                                // deleted so no empty document is left behind. Any error from this
                                // cleanup is ignored.
                                if (RegisterType == "New" && NewDocType != "Group" && Acc_DocumentDtl.SelectAllAcc_DocumentDtlCount(Doc.Document_ID) == 0)
                                    Acc_Document.DeleteAcc_Document(Doc.Document_ID);
                            }
                            catch { }
                        }
                    }
                    // Messages that stayed empty are cleared to null so the result page shows only
                    // the categories that have content.
                    if (string.IsNullOrEmpty(TempData["Error"].ToString()))
                        TempData["Error"] = null;
                    if (string.IsNullOrEmpty(TempData["Message"].ToString()))
                        TempData["Message"] = null;
                    if (string.IsNullOrEmpty(TempData["Warning"].ToString()))
                        TempData["Warning"] = null;
                }
            }
            catch (Exception ex)
            {
                // An unexpected exception overwrites any per-payment messages gathered so far with
                // its own message.
                TempData["Error"] = ex.Message;
            }
            try
            {
                // The shared group document is removed when no payment was added to it, for
                // example when every ID was already registered or missing. This check runs even
                // after an exception.
                if (RegisterType == "New" && NewDocType == "Group" && Acc_DocumentDtl.SelectAllAcc_DocumentDtlCount(Doc.Document_ID) == 0)
                    Acc_Document.DeleteAcc_Document(Doc.Document_ID);
            }
            catch { }
            return Redirect("/Branch/Result");
        }

        /// <summary>
        /// This is a linear search by ID and returns false for an empty list.
        /// </summary>
        private static bool ContainsPayment(List<PersonelPayment> Payments, long PaymentID)
        {
            foreach (PersonelPayment p in Payments)
                if (p.PersonelPayments_ID == PaymentID)
                    return true;
            return false;
        }

        /// <summary>
        /// A value of "0" for either ID and an empty string for either date mean that filter isn't
        /// applied.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(string CustomerID = "0", string CustomerGroupID = "0", string FromDate = "", string ToDate = "")
        {
            List<PersonelPayment> lst = new List<PersonelPayment>();
            try
            {
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie aCookie = (CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]));
                    if (!string.IsNullOrEmpty(aCookie["BranchID"]))
                        BranchID = long.Parse(aCookie["BranchID"]);
                    if (!string.IsNullOrEmpty(aCookie["CompanyID"]))
                        CompanyID = long.Parse(aCookie["CompanyID"]);
                }
                long? iCustomerID = null;
                long? CustomerGroup_ID = null;
                DateTime? sFromDate = null;
                DateTime? sToDate = null;
                if (CustomerID != "0")
                    iCustomerID = long.Parse(CustomerID);
                if (CustomerGroupID != "0")
                    CustomerGroup_ID = long.Parse(CustomerGroupID);
                if (FromDate != "")
                    sFromDate = GlobalFunctions.ConvertPersianDate(FromDate);
                // The end date is set to 23:59:59.996 so payments made at any time on the last day
                // are included.
                if (ToDate != "")
                    sToDate = GlobalFunctions.ConvertPersianDateTime(ToDate, 23, 59, 59, 996);
                // On any parse or query error the view still gets a list, left empty, along with
                // the error in TempData.
                lst = PersonelPayment.SelectAllPersonelPayment(CompanyID, BranchID, iCustomerID, CustomerGroup_ID, sFromDate, sToDate);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchAccounting/PersonelPayment/Data.cshtml", lst);
        }
    }
}
#pragma warning restore 1591
