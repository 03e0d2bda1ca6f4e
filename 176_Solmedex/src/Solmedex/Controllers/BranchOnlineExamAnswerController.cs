/*
 * Serves the branch-side drill-down for reviewing online exam answers. It provides a page shell,
 * then partial views for the branch's exams, the holdings of one exam, the takes of one holding,
 * and the questions with recorded answers of one take. Each step receives the ID chosen in the
 * previous list. Every step after the exam list calls IsOwnExam to confirm that the exam behind
 * that ID is among those listed for the company and branch read from the decrypted "Solmedex"
 * cookie. Any exception is stored in TempData["Error"], and the view then gets whatever model was
 * built before the failure, usually an empty one.
 */
using Newtonsoft.Json;
using QuameTia;
using RaltaNia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class BranchOnlineExamAnswerController : Controller
    {
        /// <summary>
        /// Rows per page for the exam list; IsOwnExam also uses it as the page size of its first
        /// query.
        /// </summary>
        private int pageSize = 10;

        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            return View("~/Views/BranchOnlineExam/Answer/Index.cshtml");
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult Exams(long ID = 0, string PageIndex = "1", string Keyword = "")
        {
            List<Exm_OnlineExam> ExamList = new List<Exm_OnlineExam>();

            // These defaults are set before the try so the view still receives values if anything
            // below throws.
            ViewBag.DepartmentID = 0;
            ViewBag.Keyword = Keyword;
            ViewBag.OnlineExamID = 0;

            try
            {
                #region ReadCookie

                long CompanyID = 0;
                long BranchID = 0;

                // Without the cookie, or with empty entries, CompanyID and BranchID stay 0 and are
                // passed to the query as 0.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                    }

                    if (!String.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = Int64.Parse(cookie["BranchID"]);
                    }
                }

                #endregion



                // An empty Keyword stays null so the query gets no text filter; otherwise Persian
                // or Arabic digits become English digits and Arabic letters are mapped to Persian
                // forms before searching.
                string keyword = null;
                if (!String.IsNullOrEmpty(Keyword))
                {
                    keyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
                }

                // A non-numeric PageIndex throws here, so the catch stores the message and an
                // empty list is rendered; zero or negative values fall back to page 1.
                int PageIndexNum = Int32.Parse(PageIndex);
                if (PageIndexNum <= 0)
                {
                    PageIndexNum = 1;
                }

                int TotalRowCount = 0;

                // TotalRowCount is filled by reference with the count of all matching rows, not
                // just the rows on this page.
                ExamList = Exm_OnlineExam.SelectAllExm_OnlineExam(PageIndexNum, pageSize, ref TotalRowCount, CompanyID, ID, BranchID, null, keyword);

                int PageCount;
                PageCount = GlobalFunctions.GetPageCount(TotalRowCount, pageSize);

                // A page past the end is pulled back to the last page and queried again; for
                // example, PageIndex 5 with a page count of 3 renders page 3. With no rows the
                // page count is 0 and the requested index is kept.
                if (PageIndexNum > PageCount && PageCount > 0)
                {
                    PageIndexNum = PageCount;
                    ExamList = Exm_OnlineExam.SelectAllExm_OnlineExam(PageIndexNum, pageSize, ref TotalRowCount, CompanyID, ID, BranchID, null, keyword);
                }

                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = PageIndexNum;
                // The first exam's ID, or 0 when the page is empty, goes to the view as the
                // selected exam.
                ViewBag.OnlineExamID = ExamList.Count > 0 ? ExamList.First().OnlineExam_ID : 0;

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;

            }

            return PartialView("~/Views/BranchOnlineExam/Answer/Exams.cshtml", ExamList);
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult Holding(long ID = 0)
        {
            List<Exm_OnlineExamHolding> List = new List<Exm_OnlineExamHolding>();

            ViewBag.OnlineExamID = ID;
            ViewBag.OnlineExamHoldingID = 0;

            try
            {
                // An exam missing from the branch's list yields an empty list, and
                // OnlineExamHoldingID stays 0.
                if (!IsOwnExam(ID))
                {
                    return PartialView("~/Views/BranchOnlineExam/Answer/Holding.cshtml", List);
                }

                List = Exm_OnlineExamHolding.SelectAllExm_OnlineExamHolding(ID);

                ViewBag.OnlineExamHoldingID = List.Count > 0 ? List.First().OnlineExamHolding_ID : 0;

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchOnlineExam/Answer/Holding.cshtml", List);
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult Participient(long ID = 0)
        {
            List<Exm_OnlineExamTake> List = new List<Exm_OnlineExamTake>();

            try
            {
                // The holding is loaded first because ownership is checked on its exam; a missing
                // holding returns the empty list.
                Exm_OnlineExamHolding HoldingObj = Exm_OnlineExamHolding.SelectExm_OnlineExamHolding(ID);
                if (HoldingObj == null || !IsOwnExam(HoldingObj.OnlineExamHolding_OnlineExam_Ref))
                {
                    return PartialView("~/Views/BranchOnlineExam/Answer/Participient.cshtml", List);
                }

                List = Exm_OnlineExamTake.SelectAllExm_OnlineExamTake(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchOnlineExam/Answer/Participient.cshtml", List);
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(long ID = 0)
        {
            OnlineExamAnswerDataModel List = new OnlineExamAnswerDataModel();

            try
            {
                // Ownership is traced from take to holding to exam; questions then come from the
                // exam and answers from the take, so the view can pair them.
                Exm_OnlineExamTake TakeObj = Exm_OnlineExamTake.SelectExm_OnlineExamTake(ID);

                Exm_OnlineExamHolding HoldingObj = Exm_OnlineExamHolding.SelectExm_OnlineExamHolding(TakeObj.OnlineExamTake_OnlineExamHolding_Ref);

                if (!IsOwnExam(HoldingObj.OnlineExamHolding_OnlineExam_Ref))
                {
                    return PartialView("~/Views/BranchOnlineExam/Answer/Data.cshtml", List);
                }

                List.QuestionList = Exm_OnlineExamQuestion.SelectAllExm_OnlineExamQuestion(HoldingObj.OnlineExamHolding_OnlineExam_Ref);

                List.TakeAnswerList = Exm_TakeAnswer.SelectAllExm_TakeAnswer(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchOnlineExam/Answer/Data.cshtml", List);
        }

        /// <summary>
        /// Returns true only if OnlineExamID is among the exams listed for the cookie's company and
        /// branch; it repeats the cookie read rather than sharing state with Exams.
        /// </summary>
        private bool IsOwnExam(long OnlineExamID)
        {
            long CompanyID = 0;
            long BranchID = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyID = Int64.Parse(cookie["CompanyID"]);
                }

                if (!String.IsNullOrEmpty(cookie["BranchID"]))
                {
                    BranchID = Int64.Parse(cookie["BranchID"]);
                }
            }

            int TotalRowCount = 0;
            // The first query fetches page 1 of pageSize rows, passing 0 and nulls where Exams
            // passes its ID and keyword, mainly to learn TotalRowCount.
            List<Exm_OnlineExam> ExamList = Exm_OnlineExam.SelectAllExm_OnlineExam(1, pageSize, ref TotalRowCount, CompanyID, 0, BranchID, null, null);
            // If more rows exist, the query is rerun with a page size equal to the total so every
            // exam comes back on one page; for example, 23 rows with pageSize 10 leads to a second
            // call for page 1 of 23.
            if (TotalRowCount > ExamList.Count)
            {
                ExamList = Exm_OnlineExam.SelectAllExm_OnlineExam(1, TotalRowCount, ref TotalRowCount, CompanyID, 0, BranchID, null, null);
            }

            return ExamList.Any(e => e.OnlineExam_ID == OnlineExamID);
        }


    }
}
