/*
 * Serves a company's accounting balance screen as a drill-down. Index renders the page shell with
 * the earliest and latest document dates for the current company and fiscal year, and Coding,
 * Relation and Details return partial views for the successive levels. Each action reads CompanyID
 * and YearID from the decrypted "Solmedex" cookie, converts optional Persian date strings to
 * DateTime, and turns the Finish and ProfitLoss strings into flags before calling a data-layer
 * balance query. The raw filter strings are echoed into ViewBag so the next partial request can
 * repeat the same filter. Any exception is caught and its message stored in TempData["Error"], and
 * the view still renders with an empty list.
 */
using System;
using QuameTia;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data.Common;

namespace Solmedex.Controllers
{
    public class CompanyAccountingBalanceController : Controller
    {
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            // This list is always returned empty, because the page body is filled by the partial
            // actions.
            List<Acc_Coding> lstAcc_Coding = new List<Acc_Coding>();

            #region Dates
            // Today's date is the fallback the view gets if decrypting, parsing or either date
            // query throws, since the real values are only assigned inside the try.
            ViewBag.BeginDate = DateTime.Now;
            ViewBag.EndDate = DateTime.Now;
            try
            {
                // Zero is kept when the cookie or a key is missing. A non-numeric value makes
                // long.Parse throw, which ends up in the catch.
                long CompanyID = 0;
                long YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var c = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(c["CompanyID"]))
                    {
                        CompanyID = long.Parse(c["CompanyID"]);
                    }

                    if (!string.IsNullOrEmpty(c["YearID"]))
                    {
                        YearID = long.Parse(c["YearID"]);
                    }
                }

                // The default range runs from the first to the last document date recorded for
                // this year and company.
                ViewBag.BeginDate = Acc_Document.SelectAcc_DocumentMinDate(YearID, CompanyID, null);
                ViewBag.EndDate = Acc_Document.SelectAcc_DocumentMaxDate(YearID, CompanyID, null);
            }

            catch (Exception ex)
            {
                // Only the message is kept, and the page is still returned with whatever dates
                // were already set.
                TempData["Error"] = ex.Message;
            }
            #endregion

            return View("~/Views/CompanyAccounting/Balance/Index.cshtml", lstAcc_Coding);
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult Coding(string BeginDate = "", string EndDate = "", string Finish = "", string ProfitLoss = "")
        {
            List<Acc_Coding> lstAcc_Coding = new List<Acc_Coding>();
            // The default of 0 gives the view a value even when the query returns nothing or
            // throws.
            ViewBag.CodingID = 0;

            #region Dates
            // The unparsed strings are echoed back, so the view can forward exactly the same
            // filter to Relation and Details.
            ViewBag.BeginDate = BeginDate;
            ViewBag.EndDate = EndDate;
            ViewBag.Finish = Finish;
            ViewBag.ProfitLoss = ProfitLoss;
            #endregion

            try
            {
                long CompanyID = 0;
                long YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var c = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(c["CompanyID"]))
                    {
                        CompanyID = long.Parse(c["CompanyID"]);
                    }

                    if (!string.IsNullOrEmpty(c["YearID"]))
                    {
                        YearID = long.Parse(c["YearID"]);
                    }
                }

                // The year number, as well as the YearID, is passed to the coding balance query.
                var Pub_YearNo = Pub_Year.SelectPub_Year(YearID).Year_No;

                DateTime? dtBeginDate = null;
                DateTime? dtEndDate = null;

                bool bFinish = false;
                bool bProfitLoss = false;

                // An empty string leaves that bound null, so the query runs without that side of
                // the range.
                if (!string.IsNullOrEmpty(BeginDate))
                {
                    dtBeginDate = GlobalFunctions.ConvertPersianDate(BeginDate);
                }

                if (!string.IsNullOrEmpty(EndDate))
                {
                    dtEndDate = GlobalFunctions.ConvertPersianDate(EndDate);
                }

                // The match is exact and case-sensitive. "True" sets the flag, while "true", "1"
                // or an empty string all leave it false.
                bFinish = Finish == "True";
                bProfitLoss = ProfitLoss == "True";

                lstAcc_Coding = Acc_Coding.SelectAllAcc_CodingBalance(CompanyID, Pub_YearNo, YearID, null, dtBeginDate, dtEndDate, bFinish, bProfitLoss);
                // The first returned coding's ID is given to the view. With no rows it stays 0.
                ViewBag.CodingID = lstAcc_Coding.Count > 0 ? lstAcc_Coding.First().Coding_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // On error this still renders, with an empty list.
            return PartialView("~/Views/CompanyAccounting/Balance/Coding.cshtml", lstAcc_Coding);
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult Relation(long ID = 0, string BeginDate = "", string EndDate = "", string Finish = "", string ProfitLoss = "")
        {
            List<Acc_Relation> lstAcc_Relation = new List<Acc_Relation>();
            // The coding ID is echoed so the view keeps it alongside the date and flag filter.
            ViewBag.ID = ID;

            #region Dates
            ViewBag.BeginDate = BeginDate;
            ViewBag.EndDate = EndDate;
            ViewBag.Finish = Finish;
            ViewBag.ProfitLoss = ProfitLoss;
            #endregion

            try
            {

                // Only YearID is read here, because the relation query is keyed by the coding ID
                // and year and takes no company.
                long YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var c = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(c["YearID"]))
                    {
                        YearID = long.Parse(c["YearID"]);
                    }
                }

                DateTime? dtBeginDate = null;
                DateTime? dtEndDate = null;

                bool bFinish = false;
                bool bProfitLoss = false;

                if (!string.IsNullOrEmpty(BeginDate))
                {
                    dtBeginDate = GlobalFunctions.ConvertPersianDate(BeginDate);
                }

                if (!string.IsNullOrEmpty(EndDate))
                {
                    dtEndDate = GlobalFunctions.ConvertPersianDate(EndDate);
                }

                bFinish = Finish == "True";
                bProfitLoss = ProfitLoss == "True";

                // An ID of 0, the default, is passed unchanged to the query.
                lstAcc_Relation = Acc_Relation.SelectAllAcc_RelationBalance(ID, YearID, null, dtBeginDate, dtEndDate, bFinish, bProfitLoss);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/CompanyAccounting/Balance/Relation.cshtml", lstAcc_Relation);
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult Details(long Coding_ID = 0, long Tafsily_ID = 0, string BeginDate = "", string EndDate = "", string Finish = "", string ProfitLoss = "")
        {
            List<Acc_DocumentDtl> lstAcc_DocumentDtl = new List<Acc_DocumentDtl>();

            #region Dates
            ViewBag.BeginDate = BeginDate;
            ViewBag.EndDate = EndDate;
            ViewBag.Finish = Finish;
            ViewBag.ProfitLoss = ProfitLoss;
            #endregion

            try
            {
                long CompanyID = 0;
                long YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var c = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(c["CompanyID"]))
                    {
                        CompanyID = long.Parse(c["CompanyID"]);
                    }

                    if (!string.IsNullOrEmpty(c["YearID"]))
                    {
                        YearID = long.Parse(c["YearID"]);
                    }
                }

                DateTime? dtBeginDate = null;
                DateTime? dtEndDate = null;
                // This stays null unless a nonzero Tafsily_ID arrives. For example, Tafsily_ID=0
                // becomes null and 15 stays 15, so 0 means no detail-account filter.
                long? lngTafsily_ID = null;

                bool bFinish = false;
                bool bProfitLoss = false;

                if (!string.IsNullOrEmpty(BeginDate))
                {
                    dtBeginDate = GlobalFunctions.ConvertPersianDate(BeginDate);
                }

                if (!string.IsNullOrEmpty(EndDate))
                {
                    dtEndDate = GlobalFunctions.ConvertPersianDate(EndDate);
                }

                bFinish = Finish == "True";
                bProfitLoss = ProfitLoss == "True";

                if (Tafsily_ID != 0)
                {
                    lngTafsily_ID = Tafsily_ID;
                }

                // CompanyID is parsed above but not passed to this query. Coding_ID goes through
                // unchecked and defaults to 0.
                lstAcc_DocumentDtl = Acc_DocumentDtl.SelectAllAcc_DocumentDtlBalance(Coding_ID, YearID, lngTafsily_ID, null, dtBeginDate, dtEndDate, bFinish, bProfitLoss);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // As with the other partials, a failed query renders this view with an empty list.
            return PartialView("~/Views/CompanyAccounting/Balance/Details.cshtml", lstAcc_DocumentDtl);
        }
    }
}
