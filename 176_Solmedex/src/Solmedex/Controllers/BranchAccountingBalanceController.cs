/*
 * Builds the branch balance screens: a page holding a default date range, then partial views
 * listing balances per Coding, per Relation under a chosen ID, and per document line. Each action
 * reads CompanyID, YearID and BranchID from the encrypted "Solmedex" cookie, turns Persian date
 * strings into DateTime values, and reads the "True"/"False" flag strings as booleans before
 * calling a static query method on the model type. The raw filter strings are echoed into ViewBag
 * so the views receive them as sent. On any exception the message goes to TempData["Error"] and
 * the view gets whatever list was built, usually empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using ClosedXML.Excel;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Every action needs the "Branch" role, and each re-reads the cookie itself, so no state is
    /// kept between requests.
    /// </summary>
    public class BranchAccountingBalanceController : Controller
    {
        #region ترازآزمایشی

        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // Index never fills this list, so its view always gets an empty model and only the
            // date range.
            List<Acc_Coding> Acc_Codings = new List<Acc_Coding>();

            // Both dates start at the current time, so the view still has values if the cookie
            // read or the date queries throw.
            ViewBag.BeginDate = DateTime.Now;
            ViewBag.EndDate = DateTime.Now;

            try
            {
                long CompanyID = 0;
                long YearID = 0;
                long BranchID = 0;
                // Without the cookie all three IDs stay 0, and the queries below run with those
                // zeros.
                if (Request.Cookies["Solmedex"] != null)
                {
                    // A missing or empty key leaves that ID at 0, while a non-numeric value makes
                    // long.Parse throw, which the catch below turns into an error message.
                    HttpCookie SessionCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(SessionCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(SessionCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(SessionCookie["YearID"]))
                    {
                        YearID = long.Parse(SessionCookie["YearID"]);
                    }
                    if (!string.IsNullOrEmpty(SessionCookie["BranchID"]))
                    {
                        BranchID = long.Parse(SessionCookie["BranchID"]);
                    }
                }


                // The defaults become the earliest and latest document dates for the year, company
                // and branch, and they replace the current-time values only if both calls succeed.
                ViewBag.BeginDate = Acc_Document.SelectAcc_DocumentMinDate(YearID, CompanyID, BranchID);
                ViewBag.EndDate = Acc_Document.SelectAcc_DocumentMaxDate(YearID, CompanyID, BranchID);
            }
            catch (Exception Exp)
            {
                // The view is still rendered. The dates keep whatever values were set before the
                // failure.
                TempData["Error"] = Exp.Message;
            }

            return View("~/Views/BranchAccounting/Balance/Index.cshtml", Acc_Codings);
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult Coding(string BeginDate = "", string EndDate = "", string Finish = "", string ProfitLoss = "")
        {
            List<Acc_Coding> Acc_Codings = new List<Acc_Coding>();

            // Stays 0 when no codings come back or when anything in the try block throws.
            ViewBag.CodingID = 0;

            // The strings are stored exactly as received, before any parsing, so they reach the
            // view even if conversion fails.
            ViewBag.BeginDate = BeginDate;
            ViewBag.EndDate = EndDate;
            ViewBag.Finish = Finish;
            ViewBag.ProfitLoss = ProfitLoss;

            try
            {
                long CompanyID = 0;
                long YearID = 0;
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie SessionCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(SessionCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(SessionCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(SessionCookie["YearID"]))
                    {
                        YearID = long.Parse(SessionCookie["YearID"]);
                    }
                    if (!string.IsNullOrEmpty(SessionCookie["BranchID"]))
                    {
                        BranchID = long.Parse(SessionCookie["BranchID"]);
                    }
                }

                // Both the year number and YearID go to the balance query, so this lookup runs
                // before it.
                int Year_No = Pub_Year.SelectPub_Year(YearID).Year_No;

                DateTime? bDate = null;
                DateTime? eDate = null;
                bool Fin = false;
                bool PL = false;

                // An empty string leaves the bound null. A non-empty string that cannot be
                // converted throws, and the list stays empty.
                if (!string.IsNullOrEmpty(BeginDate))
                {
                    bDate = GlobalFunctions.ConvertPersianDate(BeginDate);
                }
                if (!string.IsNullOrEmpty(EndDate))
                {
                    eDate = GlobalFunctions.ConvertPersianDate(EndDate);
                }
                // The comparison is exact and case-sensitive, so only "True" sets the flag and
                // values like "true" or "1" leave it false.
                Fin = Finish == "True";
                PL = ProfitLoss == "True";

                Acc_Codings = Acc_Coding.SelectAllAcc_CodingBalance(CompanyID, Year_No, YearID, BranchID, bDate, eDate, Fin, PL);

                // Uses the first row's ID. For example, if the first coding has Coding_ID 5,
                // ViewBag.CodingID is 5. An empty list gives 0.
                ViewBag.CodingID = Acc_Codings.Count > 0 ? Acc_Codings.First().Coding_ID : 0;
            }
            catch (Exception Exp)
            {
                TempData["Error"] = Exp.Message;
            }

            return PartialView("~/Views/BranchAccounting/Balance/Coding.cshtml", Acc_Codings);
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult Relation(long ID = 0, string BeginDate = "", string EndDate = "", string Finish = "", string ProfitLoss = "")
        {
            List<Acc_Relation> Acc_Relations = new List<Acc_Relation>();

            ViewBag.BeginDate = BeginDate;
            ViewBag.EndDate = EndDate;
            ViewBag.Finish = Finish;
            ViewBag.ProfitLoss = ProfitLoss;

            try
            {
                // Only the year and branch are read here, because the parent comes in through ID,
                // which defaults to 0 when not supplied.
                long YearID = 0;
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie SessionCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(SessionCookie["YearID"]))
                    {
                        YearID = long.Parse(SessionCookie["YearID"]);
                    }
                    if (!string.IsNullOrEmpty(SessionCookie["BranchID"]))
                    {
                        BranchID = long.Parse(SessionCookie["BranchID"]);
                    }
                }

                DateTime? bDate = null;
                DateTime? eDate = null;
                bool Fin = false;
                bool PL = false;

                if (!string.IsNullOrEmpty(BeginDate))
                {
                    bDate = GlobalFunctions.ConvertPersianDate(BeginDate);
                }
                if (!string.IsNullOrEmpty(EndDate))
                {
                    eDate = GlobalFunctions.ConvertPersianDate(EndDate);
                }
                Fin = Finish == "True";
                PL = ProfitLoss == "True";

                // The date and flag filters are passed the same way as in Coding, so both lists
                // use one filter set.
                Acc_Relations = Acc_Relation.SelectAllAcc_RelationBalance(ID, YearID, BranchID, bDate, eDate, Fin, PL);
            }
            catch (Exception Exp)
            {
                TempData["Error"] = Exp.Message;
            }

            return PartialView("~/Views/BranchAccounting/Balance/Relation.cshtml", Acc_Relations);
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult Details(long Coding_ID = 0, long Tafsily_ID = 0, string BeginDate = "", string EndDate = "", string Finish = "", string ProfitLoss = "")
        {
            List<Acc_DocumentDtl> Acc_DocumentDtls = new List<Acc_DocumentDtl>();

            ViewBag.BeginDate = BeginDate;
            ViewBag.EndDate = EndDate;
            ViewBag.Finish = Finish;
            ViewBag.ProfitLoss = ProfitLoss;

            try
            {
                long CompanyID = 0;
                long YearID = 0;
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie SessionCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(SessionCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(SessionCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(SessionCookie["YearID"]))
                    {
                        YearID = long.Parse(SessionCookie["YearID"]);
                    }
                    if (!string.IsNullOrEmpty(SessionCookie["BranchID"]))
                    {
                        BranchID = long.Parse(SessionCookie["BranchID"]);
                    }
                }

                // TID stays null unless a nonzero Tafsily_ID arrives, so 0 is never passed on as
                // an ID.
                long? TID = null;
                DateTime? bDate = null;
                DateTime? eDate = null;
                bool Fin = false;
                bool PL = false;

                if (!string.IsNullOrEmpty(BeginDate))
                {
                    bDate = GlobalFunctions.ConvertPersianDate(BeginDate);
                }
                if (!string.IsNullOrEmpty(EndDate))
                {
                    eDate = GlobalFunctions.ConvertPersianDate(EndDate);
                }
                Fin = Finish == "True";
                PL = ProfitLoss == "True";
                if (Tafsily_ID != 0)
                {
                    TID = Tafsily_ID;
                }

                // Coding_ID goes through unchanged, including its default of 0. CompanyID is read
                // above but not passed to this query.
                Acc_DocumentDtls = Acc_DocumentDtl.SelectAllAcc_DocumentDtlBalance(Coding_ID, YearID, TID, BranchID, bDate, eDate, Fin, PL);
            }
            catch (Exception Exp)
            {
                TempData["Error"] = Exp.Message;
            }

            // On failure this returns an empty list, with the error text left in TempData.
            return PartialView("~/Views/BranchAccounting/Balance/Details.cshtml", Acc_DocumentDtls);
        }

        #endregion
    }
}
