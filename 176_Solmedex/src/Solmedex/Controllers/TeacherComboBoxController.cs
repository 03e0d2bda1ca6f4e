/*
 * Feeds the drop-down lists on the teacher pages. Each action reads Branch_ID and Company_ID from
 * the encrypted SolmedexPortal cookie, loads departments, terms or exams for that scope and
 * renders them in a partial view. The All argument never reaches a query and goes to the view only
 * through ViewBag.All. Any failure, including a non-numeric cookie value, is caught and its
 * message stored in TempData["Error"], and the view then gets an empty list.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;

using QuameTia;

namespace Solmedex.Controllers
{
    public class TeacherComboBoxController : Controller
    {
        [Authorize(Roles = "Teacher")]
        public PartialViewResult Department(string All = "No")
        {
            List<Pub_Department> Data = new List<Pub_Department>();

            ViewBag.All = All;

            try
            {
                // Both ids default to 0 when the cookie or key is missing, and a 0 is still passed
                // to the query.
                long Branch_ID = 0;
                long Company_ID = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);

                    if (!string.IsNullOrEmpty(Cookie["Branch_ID"]))
                    {
                        Branch_ID = Int64.Parse(Cookie["Branch_ID"]);
                    }

                    if (!string.IsNullOrEmpty(Cookie["Company_ID"]))
                    {
                        Company_ID = Int64.Parse(Cookie["Company_ID"]);
                    }
                }

                // Departments are loaded for the company and branch alone, and the null and false
                // arguments are fixed.
                Data = Pub_Department.SelectAllPub_Department(Company_ID, Branch_ID, null, false, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Teacher/ComboBox/Department.cshtml", Data);
        }

        /// <summary>
        /// ID is forwarded with the cookie scope, after Company_ID and before Branch_ID. Its
        /// default of 0 is sent unchanged rather than mapped to null, unlike the filters in the
        /// class list.
        /// </summary>
        [Authorize(Roles = "Teacher")]
        public PartialViewResult Term(long ID = 0, string All = "No")
        {
            List<Edu_Term> Data = new List<Edu_Term>();

            ViewBag.All = All;

            try
            {
                long Branch_ID = 0;
                long Company_ID = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);

                    if (!string.IsNullOrEmpty(Cookie["Branch_ID"]))
                    {
                        Branch_ID = Int64.Parse(Cookie["Branch_ID"]);
                    }

                    if (!string.IsNullOrEmpty(Cookie["Company_ID"]))
                    {
                        Company_ID = Int64.Parse(Cookie["Company_ID"]);
                    }
                }

                // The trailing false is a fixed argument, and no term filter comes from the
                // request beyond ID.
                Data = Edu_Term.SelectAllDepartmentTerms(Company_ID, ID, Branch_ID, false);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Teacher/ComboBox/Term.cshtml", Data);
        }

        /// <summary>
        /// Works like Term: the same cookie scope and ID go to SelectAllDepartmentExams, in the
        /// same order, without a trailing flag.
        /// </summary>
        [Authorize(Roles = "Teacher")]
        public PartialViewResult Exam(long ID = 0, string All = "No")
        {
            List<Edu_Exam> Data = new List<Edu_Exam>();

            ViewBag.All = All;

            try
            {
                long Branch_ID = 0;
                long Company_ID = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);

                    if (!string.IsNullOrEmpty(Cookie["Branch_ID"]))
                    {
                        Branch_ID = Int64.Parse(Cookie["Branch_ID"]);
                    }

                    if (!string.IsNullOrEmpty(Cookie["Company_ID"]))
                    {
                        Company_ID = Int64.Parse(Cookie["Company_ID"]);
                    }
                }

                Data = Edu_Exam.SelectAllDepartmentExams(Company_ID, ID, Branch_ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Teacher/ComboBox/Exam.cshtml", Data);
        }
    }
}
