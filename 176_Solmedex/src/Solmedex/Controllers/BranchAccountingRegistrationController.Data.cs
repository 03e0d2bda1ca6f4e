/*
 * Lists one page of registration report rows for the branch view, filtered by the values the user
 * picked. The company and branch come from the encrypted "Solmedex" cookie and are 0 when it is
 * missing. The method turns each string filter into a nullable value, with "0" or "" meaning no
 * filter. It counts the matching rows to get the page count, clamps the requested page into range,
 * then loads that page with the same filters. Any exception is reported through TempData["Error"],
 * and an empty list is rendered.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public partial class BranchAccountingRegistrationController
    {
        /// <summary>
        /// Returns the Data partial view with the current page of rows. The raw filter strings,
        /// page size, page count and page index are echoed into ViewBag so the view can redraw its
        /// filters and pager. On any failure the view gets an empty list with PageCount and
        /// PageIndex left at 0.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string PageSize = "10", string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Class_ClassType_Ref = "0", string Class_Teacher_Ref = "0", string Registration_Class_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Registration_Student_Ref = "0", string Registration_RegDateFrom = "", string Registration_RegDateTo = "")
        {
            List<Registration> lst = new List<Registration>();
            // These are the raw strings as received, set before parsing, so the view still shows
            // what the user entered even when parsing later throws.
            ViewBag.Class_Department_Ref = Class_Department_Ref;
            ViewBag.Class_Term_Ref = Class_Term_Ref;
            ViewBag.Class_ClassType_Ref = Class_ClassType_Ref;
            ViewBag.Class_Teacher_Ref = Class_Teacher_Ref;
            ViewBag.Registration_Class_Ref = Registration_Class_Ref;
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            ViewBag.Class_Course_Ref = Class_Course_Ref;
            ViewBag.Registration_Student_Ref = Registration_Student_Ref;
            ViewBag.Registration_RegDateFrom = Registration_RegDateFrom;
            ViewBag.Registration_RegDateTo = Registration_RegDateTo;
            ViewBag.PageSize = PageSize;
            // These stay at 0 unless the try block finishes, which lets the view tell that a
            // failed load has no pages.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                #region Get Company
                // Both stay 0 when the cookie or a key in it is absent, and the queries below then
                // run with company 0 and branch 0.
                Int64 CompanyID = 0;
                Int64 BranchID = 0;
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

                #region GetValue
                // A non-numeric PageSize throws here and ends up in the catch block.
                int pagesize = int.Parse(PageSize);

                Int64? LClass_Department_Ref = null;
                // "0" is the "no filter" sentinel for the numeric filters. An empty or non-numeric
                // string is not caught here and makes Int64.Parse throw.
                if (Class_Department_Ref != "0")
                {
                    LClass_Department_Ref = Int64.Parse(Class_Department_Ref);
                }
                string LClass_Term_Ref = null;
                // The term filter is kept as a string and treats both "" and "0" as no filter,
                // unlike the numeric filters.
                if (Class_Term_Ref != "" && Class_Term_Ref != "0")
                {
                    LClass_Term_Ref = Class_Term_Ref;
                }
                Int64? LClass_ClassType_Ref = null;
                if (Class_ClassType_Ref != "0")
                {
                    LClass_ClassType_Ref = Int64.Parse(Class_ClassType_Ref);
                }
                Int64? LClass_Teacher_Ref = null;
                if (Class_Teacher_Ref != "0")
                {
                    LClass_Teacher_Ref = Int64.Parse(Class_Teacher_Ref);
                }
                Int64? LRegistration_Class_Ref = null;
                if (Registration_Class_Ref != "0")
                {
                    LRegistration_Class_Ref = Int64.Parse(Registration_Class_Ref);
                }
                Int64? LCourse_CourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    LCourse_CourseGroup_Ref = Int64.Parse(Course_CourseGroup_Ref);
                }
                Int64? LClass_Course_Ref = null;
                if (Class_Course_Ref != "0")
                {
                    LClass_Course_Ref = Int64.Parse(Class_Course_Ref);
                }
                Int64? LRegistration_Student_Ref = null;
                if (Registration_Student_Ref != "0")
                {
                    LRegistration_Student_Ref = Int64.Parse(Registration_Student_Ref);
                }
                DateTime? LRegistration_RegDateFrom = null;
                if (Registration_RegDateFrom != "")
                {
                    LRegistration_RegDateFrom = GlobalFunctions.ConvertPersianDate(Registration_RegDateFrom);
                }
                DateTime? LRegistration_RegDateTo = null;
                if (Registration_RegDateTo != "")
                {
                    // The end date is pushed to 23:59:59.996 so registrations made at any time on
                    // the last chosen day still match.
                    LRegistration_RegDateTo = GlobalFunctions.ConvertPersianDateTime(Registration_RegDateTo, 23, 59, 59, 996);
                }
                #endregion

                #region Calculate Pages
                int pageindex = PageIndex;
                // The count call must get the same filter arguments, in the same positions, as the
                // select call below. Otherwise the page count would describe a different row set
                // from the page that is shown.
                int pagecount = GlobalFunctions.GetPageCount(Registration.SelectAllRegistrationReportCount(CompanyID, BranchID, LClass_Department_Ref, LClass_Term_Ref, LCourse_CourseGroup_Ref, LClass_Course_Ref, LRegistration_Class_Ref, LClass_ClassType_Ref, LRegistration_Student_Ref, LClass_Teacher_Ref, null, LRegistration_RegDateFrom, LRegistration_RegDateTo, null, null, null, null, null, null, null, 0, null, null), pagesize);
                #region Check Page Index
                // Clamp order matters. A request for page 7 when there are 5 pages becomes 5. When
                // there are no rows, pagecount is 0, so pageindex first drops to 0 and the second
                // check then lifts it to 1.
                if (pageindex > pagecount) pageindex = pagecount;
                if (pageindex <= 0) pageindex = 1;
                #endregion
                #endregion

                lst = Registration.SelectAllRegistrationReport(pageindex, pagesize, CompanyID, BranchID, LClass_Department_Ref, LClass_Term_Ref, LCourse_CourseGroup_Ref, LClass_Course_Ref, LRegistration_Class_Ref, LClass_ClassType_Ref, LRegistration_Student_Ref, LClass_Teacher_Ref, null, LRegistration_RegDateFrom, LRegistration_RegDateTo, null, null, null, null, null, null, null, 0, null, null);
                ViewBag.PageCount = pagecount;
                ViewBag.PageIndex = pageindex;
            }
            catch (Exception exp)
            {
                // Only the exception text is kept. lst is still the empty list from the start, so
                // the view renders no rows.
                TempData["Error"] = exp.Message;
            }
            return PartialView("~/Views/BranchAccounting/Registration/Data.cshtml", lst);
        }
    }
}
