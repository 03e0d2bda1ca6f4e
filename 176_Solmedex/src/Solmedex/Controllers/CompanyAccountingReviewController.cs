/*
 * Serves an account-review screen to users in the Company role. Index lists the account codes and
 * sets a default selection and date range. Relation returns the relation rows for one code. Data
 * builds the review model for a chosen code and optional Tafsily over a date range. Every action
 * reads the company and year IDs from the encrypted "Solmedex" cookie, using 0 when a value is
 * absent, and turns the year ID into a year number for the lookups that need it. Any exception
 * stores its message in TempData["Error"], and the view still renders with whatever was built
 * before the failure.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{ 
    public class CompanyAccountingReviewController : Controller
    {
        // GET: /CompanyAccountingReview/

        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            // Created before the try block so the view gets an empty list when a lookup throws.
            List<Acc_Coding> List = new List<Acc_Coding>();

            // Defaults that reach the view if the try block fails before they are overwritten.
            ViewBag.CodingID = 0;
            ViewBag.BeginDate = DateTime.Now;
            ViewBag.EndDate = DateTime.Now;

            try
            {
                long CompanyID = 0;
                long YearID = 0;

                // A missing cookie or empty entry leaves the ID at 0. A non-numeric entry makes
                // long.Parse throw, which lands in the catch block.
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                    
                    if (!string.IsNullOrEmpty(Cookie["YearID"]))
                        YearID = long.Parse(Cookie["YearID"]);
                }

                // The coding query takes the year number rather than the year ID, so the year
                // record is loaded first.
                int Year_No = Pub_Year.SelectPub_Year(YearID).Year_No;
                List = Acc_Coding.SelectAllAcc_Coding(CompanyID, Year_No);

                // Preselects the first code, or 0 when the company has none for this year.
                ViewBag.CodingID = (List.Count > 0) ? List.First().Coding_ID : 0;

                // The default range runs from the earliest to the latest document date for this
                // year and company.
                ViewBag.BeginDate = Acc_Document.SelectAcc_DocumentMinDate(YearID, CompanyID);
                ViewBag.EndDate = Acc_Document.SelectAcc_DocumentMaxDate(YearID, CompanyID);
            }
            catch (Exception ex)
            {
                // The view is still returned, with the list as far as it was filled.
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/CompanyAccounting/Review/Index.cshtml", List);
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult Relation(long ID = 0)
        {
            List<Acc_Relation> List = new List<Acc_Relation>();

            try
            {
                long CompanyID = 0;
                long YearID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                        CompanyID = long.Parse(Cookie["CompanyID"]);

                    if (!string.IsNullOrEmpty(Cookie["YearID"]))
                        YearID = long.Parse(Cookie["YearID"]);
                }

                int Year_No = Pub_Year.SelectPub_Year(YearID).Year_No;
                // ID selects the coding whose relations are listed; the third argument is passed
                // as null.
                List = Acc_Relation.SelectAllAcc_Relation(Year_No, CompanyID, null, ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/CompanyAccounting/Review/Relation.cshtml", List);
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult Data(long Coding_ID = 0, long Tafsily_ID = 0,
                                      string BeginDate = "", string EndDate = "",
                                      string SearchDate = "", string SearchDes = "", string SearchDebt = "",
                                      string SearchDemand = "", string SearchRemain = "", string SearchNumber = "", string SearchDtlDate = "")
        {
            // Built before the try block so the partial view always receives a model, even if it
            // is only partly filled.
            AccountingReviewModel Model = new AccountingReviewModel();

            // Inputs are echoed back so the view can refill its selection and search fields.
            ViewBag.CodingID = Coding_ID;
            ViewBag.TafsilyID = Tafsily_ID;
            ViewBag.BeginDate = BeginDate;
            ViewBag.EndDate = EndDate;

            ViewBag.SearchDate = SearchDate;
            ViewBag.SearchDes = SearchDes;
            ViewBag.SearchDebt = SearchDebt;
            ViewBag.SearchDemand = SearchDemand;
            ViewBag.SearchRemain = SearchRemain;
            ViewBag.SearchNumber = SearchNumber;
            ViewBag.SearchDtlDate = SearchDtlDate;

            try
            {
                long CompanyID = 0;
                long YearID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                    
                    if (!string.IsNullOrEmpty(Cookie["YearID"]))
                        YearID = long.Parse(Cookie["YearID"]);
                }

                // Both bounds are parsed once and used by every sum and detail query below.
                DateTime BD = GlobalFunctions.ConvertPersianDate(BeginDate);
                DateTime ED = GlobalFunctions.ConvertPersianDate(EndDate);

                //Tafsily
                if (Tafsily_ID != 0)
                {
                    // A chosen Tafsily becomes an Acc_Coding row holding its code, description and
                    // relation sums over the range. It is added now and stays last, because the
                    // coding chain is later inserted in front of it.
                    var Tafsily = Acc_Tafsily.SelectAcc_Tafsily(CompanyID, null, Tafsily_ID);
                    var RelationSum = Acc_Relation.SelectAcc_RelationReview(Tafsily_ID, Coding_ID, YearID, null, BD, ED);
                    var Coding = new Acc_Coding();
                    Coding.Coding_ShowCode = Tafsily.Tafsily_Code;
                    Coding.Coding_ShowDes = Tafsily.Tafsily_Des;
                    Coding.Coding_Debt = RelationSum.Relation_Debt;
                    Coding.Coding_Demand = RelationSum.Relation_Demand;
                    Model.CodingList.Add(Coding);
                }

                //Coding
                var SelectedCoding = Acc_Coding.SelectAcc_Coding(CompanyID, null, Coding_ID, null);
                // Debt and demand summed over the range replace those fields on the loaded coding.
                var CodingSum = Acc_Coding.SelectAcc_CodingReview(SelectedCoding.Coding_ID, YearID, null, BD, ED);
                SelectedCoding.Coding_Debt = CodingSum.Coding_Debt;
                SelectedCoding.Coding_Demand = CodingSum.Coding_Demand;
                // Inserting at index 0 keeps ancestors ahead of descendants. For example, if C's
                // ref is B and B's ref is A, selecting C yields [A, B, C], followed by the Tafsily
                // row when one is chosen.
                Model.CodingList.Insert(0, SelectedCoding);

                // Climbs parent references until a coding has a null ref, summing each ancestor
                // over the same range.
                while (SelectedCoding.Coding_Coding_Ref != null)
                {
                    SelectedCoding = Acc_Coding.SelectAcc_Coding(CompanyID, null, SelectedCoding.Coding_Coding_Ref, null);
                    CodingSum = Acc_Coding.SelectAcc_CodingReview(SelectedCoding.Coding_ID, YearID, null, BD, ED);
                    SelectedCoding.Coding_Debt = CodingSum.Coding_Debt;
                    SelectedCoding.Coding_Demand = CodingSum.Coding_Demand;
                    Model.CodingList.Insert(0, SelectedCoding);
                }

                //Search

                long? _Tafsily_ID = null;
                // Each criterion stays null, meaning no filter, unless its search string is
                // non-empty.
                DateTime? _Date = null;
                string _Des = null;
                decimal? _Debt = null;
                decimal? _Demand = null;
                decimal? _Remain = null;
                int? _Number = null;
                DateTime? _DtlDate = null;

                // A Tafsily_ID of 0 means none, so it is passed on as null.
                if (Tafsily_ID != 0)
                    _Tafsily_ID = Tafsily_ID;

                if (!string.IsNullOrEmpty(SearchDate))
                    _Date = GlobalFunctions.ConvertPersianDate(SearchDate);

                // The description text is passed through both GlobalFunctions normalizers before
                // it is used as a filter.
                if (!string.IsNullOrEmpty(SearchDes))
                    _Des = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(SearchDes));

                // decimal.Parse and int.Parse throw on malformed text. Execution then goes to the
                // catch block, and the model keeps only the coding rows built so far.
                if (!string.IsNullOrEmpty(SearchDebt))
                    _Debt = decimal.Parse(SearchDebt);

                if (!string.IsNullOrEmpty(SearchDemand))
                    _Demand = decimal.Parse(SearchDemand);

                if (!string.IsNullOrEmpty(SearchRemain))
                    _Remain = decimal.Parse(SearchRemain);

                if (!string.IsNullOrEmpty(SearchNumber))
                    _Number = int.Parse(SearchNumber);

                if (!string.IsNullOrEmpty(SearchDtlDate))
                    _DtlDate = GlobalFunctions.ConvertPersianDate(SearchDtlDate);

                // The Previous query takes only the begin date, the coding and the Tafsily. It
                // receives neither the end date nor the search filters.
                Model.Previous = DocumentDetailReview.SelectAllDocumentDetailReviewPrevious(YearID, BD, Coding_ID, _Tafsily_ID);
                // The list and the summary receive identical arguments, so the totals cover
                // exactly the rows shown.
                Model.DetailList = DocumentDetailReview.SelectAllDocumentDetailReviewNext(YearID, BD, ED, Coding_ID, _Tafsily_ID, null, _Date, _Des, _Debt, _Demand, _Remain, _Number, _DtlDate);
                Model.Summary = DocumentDetailReview.SelectAllDocumentDetailReviewNextSum(YearID, BD, ED, Coding_ID, _Tafsily_ID, null, _Date, _Des, _Debt, _Demand, _Remain, _Number, _DtlDate);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // Returned on both success and failure, with the model as far as it was filled.
            return PartialView("~/Views/CompanyAccounting/Review/Data.cshtml", Model);
        }
        
    }
}
