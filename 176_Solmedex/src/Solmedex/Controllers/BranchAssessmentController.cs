/*
 * Returns one page of keyword-filtered assessments for a branch user as a partial view. The branch
 * id comes from the encrypted "Solmedex" cookie, and the keyword goes through two GlobalFunctions
 * conversions. The requested page is clamped against the count query before that page is fetched.
 */
using BotDetect.Web.Mvc;
using QuameTia;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class BranchAssessmentController : Controller
    {
        private readonly int pageSize = 10;

        // GET: BranchAssessment
        [Authorize(Roles = "Branch")]
        public PartialViewResult Search(string PageIndex = "1", string Keyword = "")
        {
            List<Assessment> Assessments = new List<Assessment>();

            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            ViewBag.Keyword = Keyword;

            try
            {
                // Stays 0 when the cookie or its BranchID is missing, and 0 is still passed to
                // both queries.
                long ParentID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        ParentID = long.Parse(cookie["BranchID"]);
                    }
                }

                string KeywordNew = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));

                int PageIndexInt = int.Parse(PageIndex);
                int PageCount = GlobalFunctions.GetPageCount(Assessment.SelectAllAssessmentCount(ParentID, KeywordNew), this.pageSize);
                if (PageIndexInt > PageCount)
                {
                    PageIndexInt = PageCount;
                }

                // This runs after the upper clamp, so a page count of 0 still yields page 1 (a
                // request for page 5 becomes 0, then 1).
                if (PageIndexInt <= 0)
                {
                    PageIndexInt = 1;
                }

                Assessments = Assessment.SelectAllAssessment(PageIndexInt, this.pageSize, ParentID, KeywordNew);

                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = PageIndexInt;
            }
            catch (Exception ex)
            {
                // A non-numeric PageIndex or BranchID ends up here. The view then gets an empty
                // list with PageCount and PageIndex at 0.
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/Assessment/Search.cshtml", Assessments);
        }
    }
}
