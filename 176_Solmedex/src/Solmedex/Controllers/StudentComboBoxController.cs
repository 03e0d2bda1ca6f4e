/*
 * Serves the small partial views that fill a student's drop-down lists of departments, terms,
 * exams, course groups and courses. Every action passes the SolmedexPortal cookie through
 * CookieSecurityProvider.Decrypt, reads the company, branch and sometimes customer IDs from the
 * result, and hands them with the request's filters to a QuameTia lookup. It then renders the list
 * that lookup returns. A missing cookie or key leaves that ID at zero. Any exception, including a
 * non-numeric cookie value, is stored in TempData["Error"] and the view is rendered with an empty
 * list, so the caller always gets a partial view back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{   
    public class StudentComboBoxController : Controller
    {
        /// <summary>
        /// Only the cookie IDs filter departments; All is copied to ViewBag for the view and never
        /// reaches the query.
        /// </summary>
        [Authorize(Roles = "Student")]
        public PartialViewResult Department(String All = "No")
        {
            // Created before the try so the view gets an empty list rather than null if anything
            // below throws.
            List<QuameTia.Pub_Department> lst = new List<QuameTia.Pub_Department>();
            ViewBag.All = All;
            try
            {
                // Zero stands for an ID the cookie did not supply, and it is sent to the lookup
                // unchanged.
                long BranchID = 0; long CompanyID = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);

                    if (!String.IsNullOrEmpty(aCookie["Branch_ID"]))
                    {
                        BranchID = long.Parse(aCookie["Branch_ID"]);
                    }

                    if (!String.IsNullOrEmpty(aCookie["Company_ID"]))
                    {
                        CompanyID = long.Parse(aCookie["Company_ID"]);
                    }
                }

                lst = QuameTia.Pub_Department.SelectAllPub_Department(CompanyID, BranchID, null, false, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Student/ComboBox/Department.cshtml", lst);
        }

        /// <summary>
        /// ID comes from the caller and is passed straight through; unlike CourseGroup and Course,
        /// a zero ID is sent as zero rather than turned into null.
        /// </summary>
        [Authorize(Roles = "Student")]
        public PartialViewResult Term(long ID = 0, String All = "No")
        {
            List<QuameTia.Edu_Term> lst = new List<QuameTia.Edu_Term>();
            ViewBag.All = All;
            try
            {
                long BranchID = 0; long CompanyID = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);

                    if (!String.IsNullOrEmpty(aCookie["Branch_ID"]))
                    {
                        BranchID = long.Parse(aCookie["Branch_ID"]);
                    }

                    if (!String.IsNullOrEmpty(aCookie["Company_ID"]))
                    {
                        CompanyID = long.Parse(aCookie["Company_ID"]);
                    }
                }

                lst = QuameTia.Edu_Term.SelectAllDepartmentTerms(CompanyID, ID, BranchID, false);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Student/ComboBox/Term.cshtml", lst);
        }

        /// <summary>
        /// Same cookie handling as Term; ID goes unchanged to SelectAllDepartmentExams, which takes
        /// no extra flag.
        /// </summary>
        [Authorize(Roles = "Student")]
        public PartialViewResult Exam(long ID = 0, String All = "No")
        {
            List<QuameTia.Edu_Exam> lst = new List<QuameTia.Edu_Exam>();
            ViewBag.All = All;
            try
            {
                long BranchID = 0; long CompanyID = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);

                    if (!String.IsNullOrEmpty(aCookie["Branch_ID"]))
                    {
                        BranchID = long.Parse(aCookie["Branch_ID"]);
                    }

                    if (!String.IsNullOrEmpty(aCookie["Company_ID"]))
                    {
                        CompanyID = long.Parse(aCookie["Company_ID"]);
                    }
                }

                lst = QuameTia.Edu_Exam.SelectAllDepartmentExams(CompanyID, ID, BranchID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Student/ComboBox/Exam.cshtml", lst);
        }

        /// <summary>
        /// For picks the mode: "Registration" may switch to a per-student query that checks
        /// prerequisites, "Waiting" only adds a flag to the general query, and any other value runs
        /// the general query with neither flag.
        /// </summary>
        [Authorize(Roles = "Student")]
        public PartialViewResult CourseGroup(long ID = 0, String All = "No", String For = "")
        {
            List<QuameTia.Edu_CourseGroup> lst = new List<QuameTia.Edu_CourseGroup>();
            // Set before the try so the view always finds GroupID, even when the lookup fails.
            ViewBag.GroupID = 0;
            ViewBag.All = All;
            try
            {
                // CustomerID is needed only for the per-student query further down.
                long CustomerID = 0; long BranchID = 0; long CompanyID = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);

                    if (!String.IsNullOrEmpty(aCookie["Customer_ID"]))
                    {
                        CustomerID = long.Parse(aCookie["Customer_ID"]);
                    }

                    if (!String.IsNullOrEmpty(aCookie["Branch_ID"]))
                    {
                        BranchID = long.Parse(aCookie["Branch_ID"]);
                    }

                    if (!String.IsNullOrEmpty(aCookie["Company_ID"]))
                    {
                        CompanyID = long.Parse(aCookie["Company_ID"]);
                    }
                }

                Boolean CheckCoursePrerequisite = false; Boolean CheckPassStatus = false;
                // Only registration consults the branch's settings; the first row wins, and an
                // empty result keeps both checks off. Example: a row with CheckCoursePrerequisite
                // true and CheckPassStatus false sends the call to
                // SelectAllEdu_CourseGroupForStudent with false as its last argument.
                if (For == "Registration")
                {
                    List<QuameTia.Por_RegSetting> lst_RegSettings = QuameTia.Por_RegSetting.SelectAllPor_RegSetting(BranchID);
                    if (lst_RegSettings.Count > 0)
                    {
                        CheckCoursePrerequisite = lst_RegSettings.First().RegSetting_CheckCoursePrerequisite;
                        CheckPassStatus = lst_RegSettings.First().RegSetting_CheckPassStatus;
                    }
                }

                long? CourseID = null;
                // Zero means no course filter, so it becomes null; an ID of 7 is passed as 7.
                if (ID != 0)
                {
                    CourseID = ID;
                }

                bool? For_Registration = null;
                bool? For_Waiting = null;
                // For holds one string, so at most one of these two flags is ever true, and the
                // other stays null rather than false.
                if (For == "Registration")
                {
                    For_Registration = true;
                }
                if (For == "Waiting")
                {
                    For_Waiting = true;
                }

                // The student query takes no registration or waiting flag, so those flags only
                // affect the general query in the else branch.
                if (CheckCoursePrerequisite)
                {
                    lst = QuameTia.Edu_CourseGroup.SelectAllEdu_CourseGroupForStudent(CustomerID, CompanyID, BranchID, CourseID, CheckPassStatus);

                }
                else
                {
                    lst = QuameTia.Edu_CourseGroup.SelectAllEdu_CourseGroup(CompanyID, BranchID, CourseID, null, false, For_Registration, For_Waiting, null);
                }

                // Preselects the first group returned, or 0 when the list is empty.
                ViewBag.GroupID = lst.Count > 0 ? lst.First().CourseGroup_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Student/ComboBox/CourseGroup.cshtml", lst);
        }


       /// <summary>
       /// Mirrors CourseGroup with two optional filters: a zero DepartmentID or GroupID becomes
       /// null, so DepartmentID 3 with GroupID 0 filters by department 3 and any group. The
       /// registration settings choose between the per-student query and the general one in the
       /// same way.
       /// </summary>
       [Authorize(Roles = "Student")]
        public PartialViewResult Course(long DepartmentID = 0, long GroupID = 0, String All = "No", String For = "")
        {
            List<QuameTia.Edu_Course> lst = new List<QuameTia.Edu_Course>();
            ViewBag.All = All;
            try
            {
                long CustomerID = 0; long BranchID = 0; long CompanyID = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);

                    if (!String.IsNullOrEmpty(aCookie["Customer_ID"]))
                    {
                        CustomerID = long.Parse(aCookie["Customer_ID"]);
                    }

                    if (!String.IsNullOrEmpty(aCookie["Branch_ID"]))
                    {
                        BranchID = long.Parse(aCookie["Branch_ID"]);
                    }

                    if (!String.IsNullOrEmpty(aCookie["Company_ID"]))
                    {
                        CompanyID = long.Parse(aCookie["Company_ID"]);
                    }
                }

                // Both checks default to off, so outside registration the general query always
                // runs.
                Boolean CheckCoursePrerequisite = false; Boolean CheckPassStatus = false;
                if (For == "Registration")
                {
                    List<QuameTia.Por_RegSetting> lst_RegSettings = QuameTia.Por_RegSetting.SelectAllPor_RegSetting(BranchID);
                    if (lst_RegSettings.Count > 0)
                    {
                        CheckCoursePrerequisite = lst_RegSettings.First().RegSetting_CheckCoursePrerequisite;
                        CheckPassStatus = lst_RegSettings.First().RegSetting_CheckPassStatus;
                    }
                }

                long? DepartmentIDC = null; long? GroupIDC = null;
                if (DepartmentID != 0)
                {
                    DepartmentIDC = DepartmentID;
                }
                if (GroupID != 0)
                {
                    GroupIDC = GroupID;
                }

                bool? For_Registration = null;
                bool? For_Waiting = null;
                if (For == "Registration")
                {
                    For_Registration = true;
                }
                if (For == "Waiting")
                {
                    For_Waiting = true;
                }

                
                if (CheckCoursePrerequisite)
                {
                    lst = QuameTia.Edu_Course.SelectAllEdu_CourseForStudent(CustomerID, CompanyID, BranchID, DepartmentIDC, GroupIDC, CheckPassStatus);
                }
                else
                {
                    lst = QuameTia.Edu_Course.SelectAllEdu_Course(CompanyID, BranchID, DepartmentIDC, GroupIDC, false, true, For_Registration, For_Waiting, null);
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Student/ComboBox/Course.cshtml", lst);
        }
    }    
}
