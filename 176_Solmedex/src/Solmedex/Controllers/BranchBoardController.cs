/*
 * Renders a branch's board. Index returns the page shell, and Data loads the class sessions of one
 * date for the cookie's branch; Data returns an empty list when parsing or the query throws.
 */
using System;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class BranchBoardController : Controller
    {
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            return View("~/Views/Branch/Board/Index.cshtml");
        }
        [Authorize(Roles = "Branch")]
        public ActionResult Data(string Date = "")
        {
            var List = new System.Collections.Generic.List<ClassSessionsReport>();

            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                }

                // The Date string goes through ConvertPersianDate before the query, and BranchID
                // stays 0 when the cookie or its key is missing.
                List = ClassSessionsReport.SelectTodayClassSessions(BranchID, GlobalFunctions.ConvertPersianDate(Date));
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Branch/Board/Data.cshtml", List);
        }


    }
}
