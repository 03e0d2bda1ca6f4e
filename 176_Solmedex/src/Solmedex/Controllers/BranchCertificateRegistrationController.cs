/*
 * Serves branch-role pages for issuing certificates. It lists certificates, pages through
 * final-score registrations, shows the certificate issues for one registration's student, and
 * issues, delivers or deletes those issues. Every action reads CompanyID and BranchID from the
 * decrypted "Solmedex" cookie; if the cookie or a value is missing, the ID stays 0. Those IDs are
 * passed to every QuameTia data call, which scopes the results. Filter arguments arrive as strings
 * where "0" means no filter. Errors are caught and stored in TempData["Error"], and redirecting
 * actions only follow local return URLs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using QuameTia;
using System.Text.RegularExpressions;

namespace Solmedex.Controllers
{
    public class BranchCertificateRegistrationController : Controller
    {
        /// <summary>
        /// Page size for Registrations, used for both the query and the page-count calculation;
        /// Issue ignores it and fetches every matching row.
        /// </summary>
        int pageSize = 10;

        [AuthorizeAttribute(Roles = "Branch")]
        public ActionResult Index()
        {
            List<Edu_Certificate> data = new List<Edu_Certificate>();
            try
            {
                long CompanyID = 0;
                long BranchID = 0;

                // Without the cookie, both IDs stay 0 and the query still runs with those zeros.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!String.IsNullOrEmpty(myCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(myCookie["CompanyID"]);
                    }

                    if (!String.IsNullOrEmpty(myCookie["BranchID"]))
                    {
                        BranchID = long.Parse(myCookie["BranchID"]);
                    }
                }

                // A malformed cookie value makes long.Parse throw here, and the catch leaves the
                // list empty.
                data = QuameTia.Edu_Certificate.SelectAllEdu_Certificate(CompanyID, BranchID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // The view renders even after an error, with whatever list was built, possibly empty.
            return View("~/Views/Branch/CertificateIssue/Registration/Index.cshtml", data);
        }

        [AuthorizeAttribute(Roles = "Branch")]
        public PartialViewResult Registrations(string PageIndex = "1",
            string DepartmentID = "0",
            string TermID = "0",
            string ClassTypeID = "0",
            string CourseGroupID = "0",
            string CourseID = "0",
            string ClassID = "0",
            string TeacherID = "0",
            string StudentID = "0",
            string ExamID = "0",
            string Condition = "0")
        {
            List<Registration> data = new List<Registration>();
            // The raw filter strings, including "0" for no filter, are echoed to the partial view
            // exactly as received.
            ViewBag.DepartmentID = DepartmentID;
            ViewBag.TermID = TermID;
            ViewBag.ClassTypeID = ClassTypeID;
            ViewBag.CourseGroupID = CourseGroupID;
            ViewBag.CourseID = CourseID;
            ViewBag.ClassID = ClassID;
            ViewBag.TeacherID = TeacherID;
            ViewBag.StudentID = StudentID;
            ViewBag.ExamID = ExamID;
            ViewBag.Condition = Condition;

            // Defaults are set before the try so the view has values even when parsing or the
            // query fails.
            ViewBag.RegistrationID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long CompanyID = 0;
                long BranchID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!String.IsNullOrEmpty(myCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(myCookie["CompanyID"]);
                    }

                    if (!String.IsNullOrEmpty(myCookie["BranchID"]))
                    {
                        BranchID = long.Parse(myCookie["BranchID"]);
                    }
                }

                // Null means the criterion is not applied. Each one is set only when its string is
                // something other than "0".
                long? departmentId = null;
                long? termId = null;
                long? courseId = null;
                long? classTypeId = null;
                long? classId = null;
                long? courseGroupId = null;
                long? teacherId = null;
                long? studentId = null;
                long? examId = null;
                char? condition = null;

                // Only the exact string "0" is skipped. An empty or non-numeric value makes
                // long.Parse throw, and the catch below leaves an empty result.
                if (DepartmentID != "0")
                {
                    departmentId = long.Parse(DepartmentID);
                }

                if (TermID != "0")
                {
                    termId = long.Parse(TermID);
                }

                if (CourseID != "0")
                {
                    courseId = long.Parse(CourseID);
                }

                if (ClassTypeID != "0")
                {
                    classTypeId = long.Parse(ClassTypeID);
                }

                if (ClassID != "0")
                {
                    classId = long.Parse(ClassID);
                }

                if (CourseGroupID != "0")
                {
                    courseGroupId = long.Parse(CourseGroupID);
                }

                if (TeacherID != "0")
                {
                    teacherId = long.Parse(TeacherID);
                }

                if (StudentID != "0")
                {
                    studentId = long.Parse(StudentID);
                }

                if (ExamID != "0")
                {
                    examId = long.Parse(ExamID);
                }

                if (Condition != "0")
                {
                    // char.Parse needs exactly one character, so a multi-character Condition such
                    // as "AB" throws and ends in the catch.
                    condition = char.Parse(Condition);
                }

                // A non-numeric PageIndex throws. Zero or negative values are clamped to the first
                // page.
                int pageIndex = int.Parse(PageIndex);
                if (pageIndex <= 0)
                {
                    pageIndex = 1;
                }

                int count = 0;
                // count is filled by reference with the total number of matching rows, which the
                // page count is then computed from.
                data = QuameTia.Registration.SelectAllFinalScoreReport(pageIndex, pageSize, ref count, CompanyID, BranchID, departmentId, termId, courseGroupId, courseId, classId, classTypeId, studentId, teacherId, examId, condition);
                int pageCount = GlobalFunctions.GetPageCount(count, pageSize);
                // A page past the end is replaced by the last page and fetched again. For example,
                // pageIndex 7 with pageCount 3 returns page 3. With no rows, pageCount is 0 and no
                // second fetch happens.
                if (pageIndex > pageCount && pageCount > 0)
                {
                    pageIndex = pageCount;
                    data = QuameTia.Registration.SelectAllFinalScoreReport(pageIndex, pageSize, ref count, CompanyID, BranchID, departmentId, termId, courseGroupId, courseId, classId, classTypeId, studentId, teacherId, examId, condition);
                }

                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
                // The first row's Registration_ID goes to the view, or 0 when the page is empty.
                ViewBag.RegistrationID = data.Count > 0 ? data.First().Registration_ID : 0;

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/CertificateIssue/Registration/Registrations.cshtml", data);
        }

        [AuthorizeAttribute(Roles = "Branch")]
        public PartialViewResult Data(long ID = 0)
        {
            List<Edu_CertificateIssue> data = new List<Edu_CertificateIssue>();

            try
            {
                long CompanyID = 0;
                long BranchID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!String.IsNullOrEmpty(myCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(myCookie["CompanyID"]);
                    }

                    if (!String.IsNullOrEmpty(myCookie["BranchID"]))
                    {
                        BranchID = long.Parse(myCookie["BranchID"]);
                    }
                }

                // The registration is loaded by ID only to get its student reference. Issues are
                // then listed for that student within the cookie's company and branch and for this
                // registration ID. Any failure in either lookup is caught below.
                data = QuameTia.Edu_CertificateIssue.SelectAllEdu_CertificateIssue(QuameTia.Edu_Registration.SelectEdu_Registration(ID).Registration_Student_Ref, CompanyID, BranchID, ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/CertificateIssue/Registration/Data.cshtml", data);
        }

        /// <summary>
        /// Ownership check used by Delete and Deliver. It reads the same cookie and returns true
        /// only for a non-null record whose company and branch refs both equal the cookie values.
        /// With no cookie, only records whose refs are 0 pass.
        /// </summary>
        private bool IsOwnCertificateIssue(Edu_CertificateIssue model)
        {
            long CompanyID = 0;
            long BranchID = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!String.IsNullOrEmpty(myCookie["CompanyID"]))
                {
                    CompanyID = long.Parse(myCookie["CompanyID"]);
                }

                if (!String.IsNullOrEmpty(myCookie["BranchID"]))
                {
                    BranchID = long.Parse(myCookie["BranchID"]);
                }
            }

            // Short-circuiting on null means a missing record is reported as not owned instead of
            // throwing.
            return model != null && model.CertificateIssue_Company_Ref == CompanyID && model.CertificateIssue_Branch_Ref == BranchID;
        }

        [AuthorizeAttribute(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            // Any returnUrl that IsLocalUrl rejects is replaced with the Index action, so the
            // redirect stays within the site.
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = Url.Action("Index");
            try
            {
                // The record is fetched and checked before deleting. A foreign or missing record
                // throws UnauthorizedAccessException, its message goes to TempData, and nothing is
                // deleted.
                if (!IsOwnCertificateIssue(QuameTia.Edu_CertificateIssue.SelectEdu_CertificateIssue(ID))) throw new UnauthorizedAccessException();
                QuameTia.Edu_CertificateIssue.DeleteEdu_CertificateIssue(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        [AuthorizeAttribute(Roles = "Branch")]
        public RedirectResult Deliver(string CertificateIssue_ID = "0",
            string CertificateIssue_DeliveryDate = "",
            string CertificateIssue_Number = "",
            string CertificateIssue_Description = "",
            string returnUrl = "")
        {
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = Url.Action("Index");
            try
            {
                // A non-numeric CertificateIssue_ID throws here, before any lookup or change.
                Edu_CertificateIssue model = QuameTia.Edu_CertificateIssue.SelectEdu_CertificateIssue(long.Parse(CertificateIssue_ID));
                if (!IsOwnCertificateIssue(model)) throw new UnauthorizedAccessException();
                // The submitted date string goes through ConvertPersianDate. Description and
                // number are overwritten with the submitted values, even when those are empty.
                model.CertificateIssue_DeliveryDate = GlobalFunctions.ConvertPersianDate(CertificateIssue_DeliveryDate);
                model.CertificateIssue_Description = CertificateIssue_Description;
                model.CertificateIssue_Number = CertificateIssue_Number;

                // Only records that passed the ownership check reach this update.
                QuameTia.Edu_CertificateIssue.UpdateEdu_CertificateIssue(model);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        [AuthorizeAttribute(Roles = "Branch")]
        public RedirectResult Issue(string Certificate_ID = "0",
            string Class_Department_Ref = "0",
            string Class_Term_Ref = "0",
            string Course_CourseGroup_Ref = "0",
            string Class_Course_Ref = "0",
            string Registration_Class_Ref = "0",
            string Class_ClassType_Ref = "0",
            string Registration_Student_Ref = "0",
            string Class_Teacher_Ref = "0",
            string Registration_Exam_Ref = "0",
            string Registration_Condition = "0",
            string CertificateIssue_Description = "",
            string returnUrl = "")
        {
            // Same local-URL rule as Delete and Deliver.
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = Url.Action("Index");
            try
            {
                long CompanyID = 0;
                long BranchID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!String.IsNullOrEmpty(myCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(myCookie["CompanyID"]);
                    }

                    if (!String.IsNullOrEmpty(myCookie["BranchID"]))
                    {
                        BranchID = long.Parse(myCookie["BranchID"]);
                    }
                }

                long? departmentId = null;
                long? termId = null;
                long? courseId = null;
                long? classTypeId = null;
                long? classId = null;
                long? courseGroupId = null;
                long? teacherId = null;
                long? studentId = null;
                long? examId = null;
                char? condition = null;

                // The filters are parsed the same way as in Registrations, with "0" becoming null.
                if (Class_Department_Ref != "0")
                {
                    departmentId = long.Parse(Class_Department_Ref);
                }

                if (Class_Term_Ref != "0")
                {
                    termId = long.Parse(Class_Term_Ref);
                }

                if (Class_Course_Ref != "0")
                {
                    courseId = long.Parse(Class_Course_Ref);
                }

                if (Class_ClassType_Ref != "0")
                {
                    classTypeId = long.Parse(Class_ClassType_Ref);
                }

                if (Registration_Class_Ref != "0")
                {
                    classId = long.Parse(Registration_Class_Ref);
                }

                if (Course_CourseGroup_Ref != "0")
                {
                    courseGroupId = long.Parse(Course_CourseGroup_Ref);
                }

                if (Class_Teacher_Ref != "0")
                {
                    teacherId = long.Parse(Class_Teacher_Ref);
                }

                if (Registration_Student_Ref != "0")
                {
                    studentId = long.Parse(Registration_Student_Ref);
                }

                if (Registration_Exam_Ref != "0")
                {
                    examId = long.Parse(Registration_Exam_Ref);
                }

                if (Registration_Condition != "0")
                {
                    condition = char.Parse(Registration_Condition);
                }
                // Numbering starts at "1" when the company has no prior number. Otherwise every
                // run of digits in the current maximum is incremented. For example, "A-0099/7"
                // becomes "A-100/8": "F0" drops leading zeros, and each digit run is incremented
                // separately.
                string CertificateNumber = "1";
                // The maximum is looked up by CompanyID only, so all branches of a company share
                // one number sequence.
                string EduMaxNumber = Edu_CertificateIssue.SelectCertificateMaxNumber(CompanyID);
                if (!string.IsNullOrEmpty(EduMaxNumber))
                {
                    CertificateNumber = Regex.Replace(EduMaxNumber, @"\d+", m => (decimal.Parse(m.Value) + 1).ToString("F0"));
                }
                int count = 0;
                // A page size of int.MaxValue on page 1 returns every matching registration at
                // once. Each registration gets one new certificate issue.
                foreach (var item in QuameTia.Registration.SelectAllFinalScoreReport(1, int.MaxValue, ref count, CompanyID, BranchID, departmentId, termId, courseGroupId, courseId, classId, classTypeId, studentId, teacherId, examId, condition))
                {
                    Edu_CertificateIssue input = new Edu_CertificateIssue();
                    input.CertificateIssue_Branch_Ref = BranchID;
                    // A non-numeric Certificate_ID throws on the first item. A failure on a later
                    // item leaves the issues already inserted in place.
                    input.CertificateIssue_Certificate_Ref = long.Parse(Certificate_ID);
                    input.CertificateIssue_Company_Ref = CompanyID;
                    input.CertificateIssue_Customer_Ref = item.Registration_Student_Ref;
                    // The issue date is the server's local time. DeliveryDate stays null until
                    // Deliver sets it.
                    input.CertificateIssue_Date = DateTime.Now;
                    input.CertificateIssue_DeliveryDate = null;
                    input.CertificateIssue_Description = CertificateIssue_Description;
                    input.CertificateIssue_FreeExamDtl_Ref = null;
                    input.CertificateIssue_Number = CertificateNumber;
                    input.CertificateIssue_Registration_Ref = item.Registration_ID;

                    // The record is passed by reference, and its CertificateIssue_ID is used on
                    // the next line. That is why the insert must run before the PDF is created.
                    QuameTia.Edu_CertificateIssue.InsertEdu_CertificateIssue(ref input);
                    // The PDF is built from the stored issue. It is then saved onto the record by
                    // a second update, because it could not exist at insert time.
                    input.CertificateIssue_PDFFile = CertificateExport.CreatePDF(input.CertificateIssue_ID);
                    QuameTia.Edu_CertificateIssue.UpdateEdu_CertificateIssue(input);
                    // The number advances for the next registration, for example "1" to "2", so
                    // each issue in this batch gets a distinct number in query order.
                    CertificateNumber = Regex.Replace(CertificateNumber, @"\d+", m => (decimal.Parse(m.Value) + 1).ToString("F0"));
                }



            }
            catch (Exception ex)
            {
                // Any exception during parsing, numbering, inserting or PDF creation ends up here
                // as a TempData error, and the redirect still happens.
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

    }
}
