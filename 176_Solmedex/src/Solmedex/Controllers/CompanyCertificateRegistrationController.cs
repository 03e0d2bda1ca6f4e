/*
 * Handles certificate issuing for users in the Company role. Index lists the company's
 * certificates. Registrations returns a filtered, paged partial list of rows from the final score
 * report, and Data lists the issues for one registration. Issue creates one certificate issue,
 * with consecutive numbers, for every registration that matches the same filters. Delete and
 * Deliver change a single issue only after its company matches the CompanyID in the decrypted
 * cookie. Every action catches its own exceptions and puts the message in TempData["Error"], so
 * views still render with whatever list was built, and redirects go through LocalReturnUrl.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using System.ServiceModel.Channels;
using QuameTia;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;



namespace Solmedex.Controllers
{
    public class CompanyCertificateRegistrationController : Controller
    {

        /// <summary>
        /// Rows per page for Registrations; Issue does not use it and asks for every matching row
        /// through int.MaxValue instead.
        /// </summary>
        private Int32 pageSize = 10;

        #region Get List of Certificates
        [Authorize(Roles="Company")]
        public ActionResult Index()
        {
            // Starts as an empty list so that if the cookie read or the query throws, the view
            // still gets an empty model rather than null.
            List<Edu_Certificate> Edu_Certificates = new List<Edu_Certificate>(); ;
            try
            {
                // Stays 0 when the cookie is absent or has no CompanyID, and the query then runs
                // with company 0.
                long companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        companyID = long.Parse(cookie["CompanyID"]);
                    }
                }
                // The returned list goes to the view unchanged.
                Edu_Certificates = Edu_Certificate.SelectAllEdu_Certificate(companyID);

            }
            catch (Exception ex)
            {
                // Only the message is kept; the view below is still returned with the empty list.
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Company/CertificateIssue/Registration/Index.cshtml", Edu_Certificates);

        }
        #endregion


        #region Get Registration List
        /// <summary>
        /// Each filter arrives as a string where "0" means no filter. The raw strings are copied
        /// into ViewBag before any parsing, so the view can keep the user's choices even when
        /// parsing later throws.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Registrations(string PageIndex = "1",
                                                        string BranchID = "0", string DepartmentID = "0", string TermID = "0", string ClassTypeID = "0",
                                                        string CourseGroupID = "0", string CourseID = "0", string ClassID = "0", string TeacherID = "0",
                                                        string StudentID = "0", string ExamID = "0", string Condition = "0")
        {
            List<Registration> Registrations = new List<Registration>();
            ViewBag.BranchID = BranchID;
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
            // These defaults are what the view sees if an exception stops the try block before the
            // real values are set.
            ViewBag.RegistrationID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;


            try
            {
                long companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        companyID = long.Parse(cookie["CompanyID"]);
                    }
                }

                // Null means the filter is not applied, and these values are passed to
                // SelectAllFinalScoreReport as they are.
                long? BranchIDValue = null;
                long? DepartmentIDValue = null;
                long? TermIDValue = null;
                long? CourseIDValue = null;
                long? ClassTypeIDValue = null;
                long? ClassIDValue = null;
                long? CourseGroupIDValue = null;
                long? TeacherIDValue = null;
                long? StudentIDValue = null;
                long? ExamIDValue = null;
                char? ConditionValue = null;
                // Any value other than "0" goes through long.Parse, so text such as "" or "abc"
                // throws FormatException; the catch then leaves the list empty.
                if (BranchID != "0")
                {
                    BranchIDValue = long.Parse(BranchID);
                }
                if (DepartmentID != "0")
                {
                    DepartmentIDValue = long.Parse(DepartmentID);
                }
                if (TermID != "0")
                {
                    TermIDValue = long.Parse(TermID);
                }
                if (CourseID != "0")
                {
                    CourseIDValue = long.Parse(CourseID);
                }
                if (ClassTypeID != "0")
                {
                    ClassTypeIDValue = long.Parse(ClassTypeID);
                }
                if (ClassID != "0")
                {
                    ClassIDValue = long.Parse(ClassID);
                }
                if (CourseGroupID != "0")
                {
                    CourseGroupIDValue = long.Parse(CourseGroupID);
                }
                if (TeacherID != "0")
                {
                    TeacherIDValue = long.Parse(TeacherID);
                }
                if (StudentID != "0")
                {
                    StudentIDValue = long.Parse(StudentID);
                }
                if (ExamID != "0")
                {
                    ExamIDValue = long.Parse(ExamID);
                }
                // char.Parse needs exactly one character: "A" works, while "AB" or "" throws.
                if (Condition != "0")
                {
                    ConditionValue = char.Parse(Condition);
                }


                // A zero or negative page is treated as page 1, but non-numeric text throws here.
                int pageIndex = int.Parse(PageIndex);
                if (pageIndex <= 0)
                    pageIndex = 1;

                int total = 0;

                // total comes back by ref as the number of matching rows across all pages, not
                // just this page.
                Registrations = Registration.SelectAllFinalScoreReport(pageIndex, pageSize, ref total
                                                                      , companyID, BranchIDValue, DepartmentIDValue, TermIDValue
                                                                      , CourseGroupIDValue, CourseIDValue
                                                                      , ClassIDValue, ClassTypeIDValue, StudentIDValue
                                                                      , TeacherIDValue, ExamIDValue, ConditionValue);

                // The page count is derived from the total row count and pageSize.
                int pageCount = GlobalFunctions.GetPageCount(total, pageSize);
                // When the requested page is past the last one, for example page 5 when the
                // filters leave 2 pages, the query runs again for the last page so the user sees
                // rows instead of an empty page. The pageCount > 0 test keeps pageIndex unchanged
                // when nothing matches, so it never becomes 0.
                if (pageIndex > pageCount && pageCount > 0)
                {
                    pageIndex = pageCount;
                    Registrations = Registration.SelectAllFinalScoreReport(pageIndex, pageSize, ref total
                                                                          , companyID, BranchIDValue, DepartmentIDValue, TermIDValue
                                                                          , CourseGroupIDValue, CourseIDValue
                                                                          , ClassIDValue, ClassTypeIDValue, StudentIDValue
                                                                          , TeacherIDValue, ExamIDValue, ConditionValue);
                }

                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;

                // The ID of the first row, or 0 for an empty result, for the view to use as its
                // current registration.
                ViewBag.RegistrationID = Registrations.Count>0? Registrations.First().Registration_ID:0;

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Company/CertificateIssue/Registration/Registrations.cshtml", Registrations);

        }
        #endregion


        #region Get Certificate Issues
        /// <summary>
        /// Finds the student of registration ID, then lists the issues filtered by that student,
        /// the cookie's company, null and the registration ID. Unlike Index, this reads the cookie
        /// without a null check, so a missing cookie throws and ends in TempData["Error"].
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(long ID = 0)
        {
            List<Edu_CertificateIssue> Edu_CertificateIssues = new List<Edu_CertificateIssue>();

            try
            {
                Edu_CertificateIssues = Edu_CertificateIssue.SelectAllEdu_CertificateIssue(Edu_Registration.SelectEdu_Registration(ID).Registration_Student_Ref, long.Parse(CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"])["CompanyID"]), null, ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Company/CertificateIssue/Registration/Data.cshtml", Edu_CertificateIssues);


        }
        #endregion


        #region Delete Certificate Issues
        /// <summary>
        /// The issue's company is compared with the cookie's CompanyID first. A mismatch throws
        /// UnauthorizedAccessException, and the catch turns it into TempData["Error"], so the
        /// delete on the next line runs only for the company's own issues. The check must stay
        /// before the delete.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                if (Edu_CertificateIssue.SelectEdu_CertificateIssue(ID).CertificateIssue_Company_Ref != long.Parse(CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"])["CompanyID"])) throw new UnauthorizedAccessException("دسترسی مجاز نیست.");
                Edu_CertificateIssue.DeleteEdu_CertificateIssue(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(LocalReturnUrl(returnUrl));

        }
        #endregion


        #region Update Certificate
        /// <summary>
        /// Loads the issue by its parsed ID and checks its company before changing any field. Only
        /// delivery date, number and description are overwritten; every other field keeps its
        /// loaded value when the update is saved.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Deliver(
            string CertificateIssue_ID = "0", string CertificateIssue_DeliveryDate = "", string CertificateIssue_Number = "", string CertificateIssue_Description = "",
            string returnUrl = "")
        {
            try
            {

                Edu_CertificateIssue certificateIssue = Edu_CertificateIssue.SelectEdu_CertificateIssue(long.Parse(CertificateIssue_ID));
                if (certificateIssue.CertificateIssue_Company_Ref != long.Parse(CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"])["CompanyID"])) throw new UnauthorizedAccessException("دسترسی مجاز نیست.");
                // The submitted date string is converted by GlobalFunctions.ConvertPersianDate
                // before it is stored.
                certificateIssue.CertificateIssue_DeliveryDate = GlobalFunctions.ConvertPersianDate(CertificateIssue_DeliveryDate);
                certificateIssue.CertificateIssue_Description = CertificateIssue_Description;
                certificateIssue.CertificateIssue_Number = CertificateIssue_Number;
                Edu_CertificateIssue.UpdateEdu_CertificateIssue(certificateIssue);


            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(LocalReturnUrl(returnUrl));

        }
        #endregion


        #region Issue Certificate
        /// <summary>
        /// Parses the same filters as Registrations, under different parameter names, with "0"
        /// again meaning no filter. It then creates and saves one certificate issue per matching
        /// registration, each with its own PDF.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Issue(
            string Certificate_ID = "0",
            string Class_Branch_Ref = "0", string Class_Department_Ref = "0", string Class_Term_Ref = "0",
            string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0",
            string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0",
            string Registration_Student_Ref = "0", string Class_Teacher_Ref = "0",
            string Registration_Exam_Ref = "0", string Registration_Condition = "0",
            string CertificateIssue_Description = "",
            string returnUrl = "")
        {
            try
            {

                long companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        companyID = long.Parse(cookie["CompanyID"]);
                    }
                }

                long? BranchID = null;
                long? DepartmentID = null;
                long? TermID = null;
                long? CourseID = null;
                long? ClassTypeID = null;
                long? ClassID = null;
                long? CourseGroupID = null;
                long? TeacherID = null;
                long? StudentID = null;
                long? ExamID = null;
                char? Condition = null;
                if (Class_Branch_Ref != "0")
                {
                    BranchID = long.Parse(Class_Branch_Ref);
                }
                if (Class_Department_Ref != "0")
                {
                    DepartmentID = long.Parse(Class_Department_Ref);
                }
                if (Class_Term_Ref != "0")
                {
                    TermID = long.Parse(Class_Term_Ref);
                }
                if (Class_Course_Ref != "0")
                {
                    CourseID = long.Parse(Class_Course_Ref);
                }
                if (Class_ClassType_Ref != "0")
                {
                    ClassTypeID = long.Parse(Class_ClassType_Ref);
                }
                if (Registration_Class_Ref != "0")
                {
                    ClassID = long.Parse(Registration_Class_Ref);
                }
                if (Course_CourseGroup_Ref != "0")
                {
                    CourseGroupID = long.Parse(Course_CourseGroup_Ref);
                }
                if (Class_Teacher_Ref != "0")
                {
                    TeacherID = long.Parse(Class_Teacher_Ref);
                }
                if (Registration_Student_Ref != "0")
                {
                    StudentID = long.Parse(Registration_Student_Ref);
                }
                if (Registration_Exam_Ref != "0")
                {
                    ExamID = long.Parse(Registration_Exam_Ref);
                }
                if (Registration_Condition != "0")
                {
                    Condition = char.Parse(Registration_Condition);
                }


                // Certificate Number
                string CertificateNumber = "1";
                // The next number comes from the company's highest existing number, with every run
                // of digits raised by one. Parsing through decimal drops leading zeros: "CR-0099"
                // becomes "CR-100", and "A9/B19" becomes "A10/B20". When there is no stored
                // maximum, numbering starts at "1".
                string CertificateMaxNumber = Edu_CertificateIssue.SelectCertificateMaxNumber(companyID);
                if (!string.IsNullOrEmpty(CertificateMaxNumber))
                {
                    CertificateNumber = Regex.Replace(CertificateMaxNumber, @"\d+",
                                                               m => (decimal.Parse(m.Value) + 1).ToString("F0"));
                }


                int total = 0;
                // Asks for page 1 with int.MaxValue rows so that every matching registration comes
                // back in one call; total is not used afterwards.
                List<Registration> Registrations = Registration.SelectAllFinalScoreReport(1, int.MaxValue, ref total
                                                                      , companyID, BranchID, DepartmentID, TermID
                                                                      , CourseGroupID, CourseID
                                                                      , ClassID, ClassTypeID, StudentID
                                                                      , TeacherID, ExamID, Condition);

                // Each registration gets the current number, and the number is advanced after
                // saving, so issues from one call are consecutive in list order.
                foreach (Registration registration in Registrations)
                {
                    Edu_CertificateIssue certificateIssue = new Edu_CertificateIssue();
                    certificateIssue.CertificateIssue_Branch_Ref = null;
                    certificateIssue.CertificateIssue_Certificate_Ref = long.Parse(Certificate_ID);
                    certificateIssue.CertificateIssue_Company_Ref = companyID;
                    certificateIssue.CertificateIssue_Customer_Ref = registration.Registration_Student_Ref;
                    // The issue date is the server's local time at insert.
                    certificateIssue.CertificateIssue_Date = DateTime.Now;
                    certificateIssue.CertificateIssue_DeliveryDate = null;
                    certificateIssue.CertificateIssue_Description = CertificateIssue_Description;
                    certificateIssue.CertificateIssue_FreeExamDtl_Ref = null;
                    certificateIssue.CertificateIssue_Number = CertificateNumber;
                    certificateIssue.CertificateIssue_Registration_Ref = registration.Registration_ID;
                    // The insert takes the issue by ref, so the generated CertificateIssue_ID is
                    // filled in. CreatePDF needs that ID, which is why the order is insert, then
                    // PDF, then update.
                    Edu_CertificateIssue.InsertEdu_CertificateIssue(ref certificateIssue);

                    // The PDF is created from the stored record by its ID, and the result is saved
                    // through a second update.
                    certificateIssue.CertificateIssue_PDFFile = CertificateExport.CreatePDF(certificateIssue.CertificateIssue_ID);
					Edu_CertificateIssue.UpdateEdu_CertificateIssue(certificateIssue);
					
                    // Advances the number for the next registration, for example "CR-100" to
                    // "CR-101".
                    CertificateNumber = Regex.Replace(CertificateNumber, @"\d+",
                                                               m => (decimal.Parse(m.Value) + 1).ToString("F0"));


                }
            }
            catch (Exception ex)
            {
                // The first exception ends the loop, so registrations after the failing one get no
                // issue from this call.
                TempData["Error"] = ex.Message;
            }

            return Redirect(LocalReturnUrl(returnUrl));

        }
        #endregion

        /// <summary>
        /// Returns returnUrl only when Url.IsLocalUrl accepts it. The empty default or an absolute
        /// URL on another host falls back to this controller's Index action.
        /// </summary>
        private string LocalReturnUrl(string returnUrl)
        {
            return Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Index");
        }


	}
	
}
