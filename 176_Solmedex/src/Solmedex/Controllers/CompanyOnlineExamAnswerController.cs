/*
 * Drives a drill-down for reviewing online exam answers: the Index page hosts partials for exams,
 * their holdings, the participants of a holding, and one participant's questions with answers.
 * Each partial takes the ID chosen at the previous level and preselects the first row it returns
 * through ViewBag, so the next level can load. Every level below the exam list checks through
 * IsCompanyExam that the exam belongs to the company in the request cookie; a failed check leaves
 * an empty list or model, and exceptions are reported through TempData.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyOnlineExamAnswerController : Controller
    {
		/// <summary>
		/// Rows per page for the exam listing; also used to turn the total row count into a page
		/// count.
		/// </summary>
		private int pageSize = 10;

        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            return View("~/Views/CompanyOnlineExam/Answer/Index.cshtml");
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult Exams(long ID = 0, string PageIndex = "1", string Keyword = "")
        {
            List<Exm_OnlineExam> ResultList = new List<Exm_OnlineExam>();

            ViewBag.DepartmentID = ID;
            ViewBag.Keyword = Keyword;

            ViewBag.OnlineExamID = 0;

            try
            {
                long Comp_ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie CookieDecode = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(CookieDecode["CompanyID"]))
                    {
                        Comp_ID = long.Parse(CookieDecode["CompanyID"]);
                    }
                }

                // Null means no keyword filter; a non-empty keyword is passed through two
                // GlobalFunctions conversions before it is searched.
                string iKeyword = null;
                if (!string.IsNullOrEmpty(Keyword))
                {
                    iKeyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
                }

                // A non-numeric PageIndex throws into the catch; zero or negative values fall back
                // to page 1.
                int iPageIndex = int.Parse(PageIndex);
                if (iPageIndex <= 0)
                {
                    iPageIndex = 1;
                }

                int iRowCount = 0;
                ResultList = Exm_OnlineExam.SelectAllExm_OnlineExam(iPageIndex, pageSize, ref iRowCount, Comp_ID, ID, null, null, iKeyword);
                int iPageCount = GlobalFunctions.GetPageCount(iRowCount, pageSize);

                // When the requested page is past the end, for example page 5 when only 3 pages
                // exist, the index is clamped to the last page and the query runs again; when the
                // page count is 0, no second query runs.
                if (iPageIndex > iPageCount && iPageCount > 0)
                {
                    iPageIndex = iPageCount;
                    ResultList = Exm_OnlineExam.SelectAllExm_OnlineExam(iPageIndex, pageSize, ref iRowCount, Comp_ID, ID, null, null, iKeyword);
                }

                ViewBag.PageCount = iPageCount;
                ViewBag.PageIndex = iPageIndex;
                // Preselects the first exam on the page so the holdings partial has an ID to load,
                // or 0 when the page is empty.
                ViewBag.OnlineExamID = ResultList.Count > 0 ? ResultList.First().OnlineExam_ID : 0;
            }
            catch (Exception Ex)
            {
                TempData["Error"] = Ex.Message;
            }

            return PartialView("~/Views/CompanyOnlineExam/Answer/Exams.cshtml", ResultList);
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult Holding(long ID = 0)
        {
            List<Exm_OnlineExamHolding> ResultList = new List<Exm_OnlineExamHolding>();

            ViewBag.OnlineExamID = ID;
            ViewBag.OnlineExamHoldingID = 0;

            try
            {
                // Holdings load only when the exam passes the ownership check; otherwise the empty
                // list renders and OnlineExamHoldingID stays 0.
                if (IsCompanyExam(ID))
                {
                    ResultList = Exm_OnlineExamHolding.SelectAllExm_OnlineExamHolding(ID);
                }

                ViewBag.OnlineExamHoldingID = ResultList.Count > 0 ? ResultList.First().OnlineExamHolding_ID : 0;
            }
            catch (Exception Ex)
            {
                TempData["Error"] = Ex.Message;
            }

            return PartialView("~/Views/CompanyOnlineExam/Answer/Holding.cshtml", ResultList);
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult Participient(long ID = 0)
        {
            List<Exm_OnlineExamTake> ResultList = new List<Exm_OnlineExamTake>();

            try
            {
                Exm_OnlineExamHolding holding = Exm_OnlineExamHolding.SelectExm_OnlineExamHolding(ID);
                // The holding is looked up first because the participant query is keyed by
                // holding, while ownership is checked on the holding's exam.
                if (holding != null && IsCompanyExam(holding.OnlineExamHolding_OnlineExam_Ref))
                {
                    ResultList = Exm_OnlineExamTake.SelectAllExm_OnlineExamTake(ID);
                }
            }
            catch (Exception Ex)
            {
                TempData["Error"] = Ex.Message;
            }

            return PartialView("~/Views/CompanyOnlineExam/Answer/Participient.cshtml", ResultList);
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult Data(long ID = 0)
        {
            OnlineExamAnswerDataModel model = new OnlineExamAnswerDataModel();

            try
            {
                // Walks from the take to its holding and from there to the exam, whose ID selects
                // the question list, while the take ID selects the answers.
                Exm_OnlineExamHolding holding = Exm_OnlineExamHolding.SelectExm_OnlineExamHolding(Exm_OnlineExamTake.SelectExm_OnlineExamTake(ID).OnlineExamTake_OnlineExamHolding_Ref);

                if (IsCompanyExam(holding.OnlineExamHolding_OnlineExam_Ref))
                {
                    model.QuestionList = Exm_OnlineExamQuestion.SelectAllExm_OnlineExamQuestion(holding.OnlineExamHolding_OnlineExam_Ref);
                    model.TakeAnswerList = Exm_TakeAnswer.SelectAllExm_TakeAnswer(ID);
                }
            }
            catch (Exception Ex)
            {
                TempData["Error"] = Ex.Message;
            }

            return PartialView("~/Views/CompanyOnlineExam/Answer/Data.cshtml", model);
        }

        private bool IsCompanyExam(long OnlineExamID)
        {
            long Comp_ID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie CookieDecode = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(CookieDecode["CompanyID"]))
                {
                    Comp_ID = long.Parse(CookieDecode["CompanyID"]);
                }
            }
            // The Exams page lists the company's exams that no branch holds.
            Exm_OnlineExam exam = Exm_OnlineExam.SelectExm_OnlineExam(OnlineExamID);
            // Requires a positive company ID, so a missing cookie or a missing CompanyID always
            // fails the check; the exam must also be owned by that company and carry no branch
            // reference.
            return Comp_ID > 0 && exam.OnlineExam_Company_Ref == Comp_ID && exam.OnlineExam_Branch_Ref == null;
        }
    }
}
