/*
 * Supplies the partial views that fill the branch site's drop-down lists of departments, terms,
 * exams, course groups and courses. Each action looks up the branch to get its company reference
 * and passes that, along with the branch ID and any filters, to a list query. It then hands the
 * resulting list to its view together with the All flag. If the lookup or the query throws, the
 * error text goes to TempData["Error"] and the view gets the empty list the action started with.
 */
using System.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using System.Web.SessionState;
using QuameTia;

namespace Solmedex.Controllers
{
    public class HomeBranchComboBoxController : Controller
    {
        public PartialViewResult Department(long BranchID = 0, string All = "No")
        {
            List<Pub_Department> _Pub_Department = new List<Pub_Department>();
            // All defaults to "No" and is only passed through to the view; no query in this class
            // reads it.
            ViewBag.All = All;

            try
            {
                // A BranchID of 0 is still looked up, and the company reference read from that
                // result scopes the query.
                long CompanyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;
                _Pub_Department = Pub_Department.SelectAllPub_Department(CompanyID, BranchID, null, false, true);
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/HomeBranch/ComboBox/Department.cshtml", _Pub_Department);
        }

        public PartialViewResult Term(long BranchID = 0, long ID = 0, string All = "No")
        {
            List<Edu_Term> _Edu_Term = new List<Edu_Term>();
            ViewBag.All = All;

            try
            {
                long CompanyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;
                // The extra ID is passed between the company and the branch, with the last flag
                // fixed at false.
                _Edu_Term = Edu_Term.SelectAllDepartmentTerms(CompanyID, ID, BranchID, false);
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/HomeBranch/ComboBox/Term.cshtml", _Edu_Term);
        }

        public PartialViewResult Exam(long BranchID = 0, long ExamID = 0, string All = "No")
        {
            List<Edu_Exam> _Edu_Exam = new List<Edu_Exam>();
            ViewBag.All = All;

            try
            {
                long CompanyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;
                // ExamID is passed as an extra filter, in the same position Term uses for its ID.
                _Edu_Exam = Edu_Exam.SelectAllDepartmentExams(CompanyID, ExamID, BranchID);
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/HomeBranch/ComboBox/Exam.cshtml", _Edu_Exam);
        }

        public PartialViewResult CourseGroup(long BranchID = 0, long ID = 0, string All = "No")
        {
            List<Edu_CourseGroup> _Edu_CourseGroup = new List<Edu_CourseGroup>();
            // Set before the try so the view still has a value if the lookup or query throws.
            ViewBag.GroupID = 0;
            ViewBag.All = All;

            try
            {
                long CompanyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;
                // An ID of 0 means no parent filter: it becomes null rather than being passed to
                // the query as parent 0.
                Nullable<long> GroupParentID = null;
                if (ID != 0)
                    GroupParentID = ID;
                // These are fixed filter values: HaveCourse false and Activated true, with Disable
                // and Visible left null.
                Nullable<bool> HaveCourse = false;
                Nullable<bool> Disable = null;
                Nullable<bool> Visible = null;
                Nullable<bool> Activated = true;
                _Edu_CourseGroup = Edu_CourseGroup.SelectAllEdu_CourseGroup(CompanyID, BranchID, GroupParentID, null, HaveCourse, Disable, Visible, Activated);

                // The first returned group's ID is handed to the view. For example, groups 12 then
                // 15 give 12, and an empty result gives 0, so First is never called on an empty
                // list.
                ViewBag.GroupID = _Edu_CourseGroup.Count > 0 ? _Edu_CourseGroup.First().CourseGroup_ID : 0;
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/HomeBranch/ComboBox/CourseGroup.cshtml", _Edu_CourseGroup);
        }



        public PartialViewResult Course(long BranchID = 0, long DepartmentID = 0, long GroupID = 0, string All = "No")
        {
            List<Edu_Course> _Edu_Course = new List<Edu_Course>();
            ViewBag.All = All;

            try
            {
                long CompanyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;
                // A department or group ID of 0 becomes null, so 0 means no filter rather than a
                // match on ID 0.
                Nullable<long> DepartmentCourse = null;
                Nullable<long> CourseGroup = null;
                // The remaining flags are fixed: Nazari false, Amali true and Activated true, with
                // Besyaar_Amali and SakhtAfzar left null.
                Nullable<bool> Nazari = false;
                Nullable<bool> Amali = true;
                Nullable<bool> Besyaar_Amali = null;
                Nullable<bool> SakhtAfzar = null;
                Nullable<bool> Activated = true;
                if (DepartmentID != 0)
                    DepartmentCourse = DepartmentID;
                if (GroupID != 0)
                    CourseGroup = GroupID;


                _Edu_Course = Edu_Course.SelectAllEdu_Course(CompanyID, BranchID, DepartmentCourse, CourseGroup, Nazari, Amali, Besyaar_Amali, SakhtAfzar, Activated);
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // The course list is still empty here if the branch lookup or the course query threw.
            return PartialView("~/Views/HomeBranch/ComboBox/Course.cshtml", _Edu_Course);
        }
    }
}
