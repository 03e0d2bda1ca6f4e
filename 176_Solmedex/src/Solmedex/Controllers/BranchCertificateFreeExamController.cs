/*
 * Serves a branch user's pages for issuing, listing, delivering and deleting certificates for
 * free-exam results, scoped to the company and branch read from the encrypted "Solmedex" cookie.
 * Index lists certificates. Registrations returns one filtered, paged page of exam-detail rows.
 * Data shows the issued certificates for one detail row. Issue runs the same filter with no paging
 * and creates one numbered certificate with a PDF per matching row. Delete and Deliver act only on
 * issues whose company and branch match the cookie. Every action catches exceptions into
 * TempData["Error"] and still returns its view or redirect.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class BranchCertificateFreeExamController : Controller
    {
        /// <summary>
        /// Rows per page for Registrations; it also divides the report count into the page count.
        /// </summary>
        int pageSize = 10;

        /// <summary>
        /// نمایش صفحه اصلی گزارش صدور گواهینامه آزمون های آزاد
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // Starts empty so the view still gets a list when the lookup below throws.
            List<Edu_Certificate> list = new List<Edu_Certificate>();
            try
            {
                // Company and branch ids stay 0 when the cookie is missing or a key is empty; a
                // non-numeric value makes long.Parse throw, and the catch records it.
                long cid = 0;
                long bid = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        cid = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        bid = long.Parse(cookie["BranchID"]);
                }
                // The null third argument is passed as is to the lookup.
                list = Edu_Certificate.SelectAllEdu_Certificate(cid, bid, null);
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return View("~/Views/Branch/CertificateIssue/FreeExam/Index.cshtml", list);
        }

        /// <summary>
        /// دریافت صفحه داده های نشستها بر اساس رشته و آزمون و ...
        /// </summary>
        /// <param name="PageIndex">شماره صفحه نمایشی</param>
        /// <param name="ExamID">کد آزمون</param>
        /// <param name="DepartmentID">کد رشته</param>
        /// <param name="TermID">کد ترم تحصیلی</param>
        /// <param name="CustomerID">کد دانشجو</param>
        /// <param name="RegDateFrom">حداقل تاریخ ثبت</param>
        /// <param name="RegDateTo">حداکسر تاریخ ثبت</param>
        /// <param name="ExamDateFrom">حداقل تاریخ برگزاری آزمون</param>
        /// <param name="ExamDateTo">حداکثر تاریخ برگزاری آزمون</param>
        /// <param name="ScoreFrom">حداقل نمره</param>
        /// <param name="ScoreTo">حداکثر نمره</param>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Registrations(string PageIndex = "1", string DepartmentID = "0", string TermID = "0", string ExamID = "0", string CustomerID = "0", string ExamDateFrom = "", string ExamDateTo = "", string RegDateFrom = "", string RegDateTo = "", string ScoreFrom = "", string ScoreTo = "")
        {
            List<FreeExamDetails> list = new List<FreeExamDetails>();
            // Each raw filter string is echoed to the view, including after a parse failure below,
            // so the partial can rebuild its filter inputs and paging links.
            ViewBag.DepartmentID = DepartmentID;
            ViewBag.TermID = TermID;
            ViewBag.ExamID = ExamID;
            ViewBag.CustomerID = CustomerID;
            ViewBag.ExamDateFrom = ExamDateFrom;
            ViewBag.ExamDateTo = ExamDateTo;
            ViewBag.RegDateFrom = RegDateFrom;
            ViewBag.RegDateTo = RegDateTo;
            ViewBag.ScoreFrom = ScoreFrom;
            ViewBag.ScoreTo = ScoreTo;
            // Zero defaults let the partial render when the try block fails before the real values
            // are set.
            ViewBag.RegistrationID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                long cid = 0;
                long bid = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        cid = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        bid = long.Parse(cookie["BranchID"]);
                }

                long? departmentid = null;
                long? termid = null;
                long? examid = null;
                long? customerid = null;
                // Course, lesson, teacher, gender, employee and co-organizer filters are always
                // passed as null from this action.
                long? courseid = null;
                long? lessonid = null;
                long? teacherid = null;
                byte? gender = null;
                long? empid = null;
                bool? IsCoorganizer = null;
                DateTime? ExamDateF = null;
                DateTime? ExamDateT = null;
                DateTime? RegDateF = null;
                DateTime? RegDateT = null;
                float? ScoreF = null;
                float? ScoreT = null;
                // "0" for an id and "" for a date or score mean the filter is not given and leave
                // its value null; any other text must parse, or the exception ends the action with
                // an empty list.
                if (DepartmentID != "0")
                    departmentid = long.Parse(DepartmentID);
                if (TermID != "0")
                    termid = long.Parse(TermID);
                if (ExamID != "0")
                    examid = long.Parse(ExamID);
                if (CustomerID != "0")
                    customerid = long.Parse(CustomerID);
                if (ExamDateFrom != "")
                    ExamDateF = GlobalFunctions.ConvertPersianDate(ExamDateFrom);
                if (ExamDateTo != "")
                    ExamDateT = GlobalFunctions.ConvertPersianDateTime(ExamDateTo, 23, 59, 59, 999);
                if (RegDateFrom != "")
                    RegDateF = GlobalFunctions.ConvertPersianDate(RegDateFrom);
                if (RegDateTo != "")
                    RegDateT = GlobalFunctions.ConvertPersianDateTime(RegDateTo, 23, 59, 59, 996);
                if (ScoreFrom != "")
                    ScoreF = float.Parse(ScoreFrom);
                if (ScoreTo != "")
                    ScoreT = float.Parse(ScoreTo);

                // The count query takes the same filters as the page query below, so the page
                // count matches the rows that can be fetched.
                int pageCount = GlobalFunctions.GetPageCount(FreeExamDetails.SelectAllFreeExamDetailsReportCount(cid, bid, departmentid, termid, examid, customerid, courseid, lessonid, teacherid, gender, empid, ExamDateF, ExamDateT, IsCoorganizer, RegDateF, RegDateT, ScoreF, ScoreT), pageSize);
                int pageindex = int.Parse(PageIndex);
                // The upper clamp runs before the lower one. With PageIndex "7" and 3 pages the
                // result is page 3. With no rows the page count is 0, the index first drops to 0,
                // and then becomes 1.
                if (pageindex > pageCount) pageindex = pageCount;
                if (pageindex <= 0) pageindex = 1;

                list = FreeExamDetails.SelectAllFreeExamDetailsReport(pageindex, pageSize, cid, bid, departmentid, termid, examid, customerid, courseid, lessonid, teacherid, gender, empid, ExamDateF, ExamDateT, IsCoorganizer, RegDateF, RegDateT, ScoreF, ScoreT);
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageindex;
                // Holds the first row's FreeExamDtl_ID, or 0 for an empty page.
                ViewBag.RegistrationID = list.Count > 0 ? list.First().FreeExamDtl_ID : 0;
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return PartialView("~/Views/Branch/CertificateIssue/FreeExam/Registrations.cshtml", list);
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(long ID = 0)
        {
            List<Edu_CertificateIssue> list = new List<Edu_CertificateIssue>();
            try
            {
                long cid = 0;
                long bid = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        cid = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        bid = long.Parse(cookie["BranchID"]);
                }
                // ID is a FreeExamDtl_ID; the detail row gives the customer whose certificate
                // issues are listed for that row.
                var freeexamdetail = Edu_FreeExamDtl.SelectEdu_FreeExamDtl(ID);
                list = Edu_CertificateIssue.SelectAllEdu_CertificateIssue(freeexamdetail.FreeExamDtl_Customer_Ref, cid,bid, null, ID);
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return PartialView("~/Views/Branch/CertificateIssue/FreeExam/Data.cshtml", list);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // The issue is loaded first so the ownership check can compare its company and
                // branch with the cookie; a mismatch skips the delete without an error.
                var o = Edu_CertificateIssue.SelectEdu_CertificateIssue(ID);
                if (OwnsIssue(o))
                    Edu_CertificateIssue.DeleteEdu_CertificateIssue(ID);
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return RedirectToLocal(returnUrl);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Deliver(string CertificateIssue_ID = "0", string CertificateIssue_DeliveryDate = "", string CertificateIssue_Number = "", string CertificateIssue_Description = "", string returnUrl = "")
        {
            try
            {
                // A non-numeric id makes long.Parse throw, and the catch records it in TempData
                // before the redirect.
                var o = Edu_CertificateIssue.SelectEdu_CertificateIssue(long.Parse(CertificateIssue_ID));
                if (!OwnsIssue(o))
                    return RedirectToLocal(returnUrl);
                // Only the delivery date, number and description change; the other fields keep the
                // values just loaded.
                o.CertificateIssue_DeliveryDate = GlobalFunctions.ConvertPersianDate(CertificateIssue_DeliveryDate);
                o.CertificateIssue_Description = CertificateIssue_Description;
                o.CertificateIssue_Number = CertificateIssue_Number;
                Edu_CertificateIssue.UpdateEdu_CertificateIssue(o);
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return RedirectToLocal(returnUrl);
        }

        /// <summary>
        /// Builds the filter the same way as Registrations. The rows it reads become certificate
        /// issues, and each issue takes the next number in sequence.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Issue(string Certificate_ID = "0", string FreeExam_Department_Ref = "0", string FreeExam_Term_Ref = "0", string FreeExam_Exam_Ref = "0", string FreeExamDtl_Customer_Ref = "0", string FreeExam_DateFrom = "", string FreeExam_DateTo = "", string FreeExamDtl_DateFrom = "", string FreeExamDtl_DateTo = "", string FreeExamDtl_ScoreFrom = "", string FreeExamDtl_ScoreTo = "", string CertificateIssue_Description = "", string returnUrl = "")
        {
            try
            {
                long cid = 0;
                long bid = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        cid = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        bid = long.Parse(cookie["BranchID"]);
                }
                long? departmentid = null;
                long? termid = null;
                long? examid = null;
                long? customerid = null;
                long? courseid = null;
                long? lessonid = null;
                long? teacherid = null;
                byte? gender = null;
                long? empid = null;
                bool? IsCoorganizer = null;
                DateTime? ExamDateF = null;
                DateTime? ExamDateT = null;
                DateTime? RegDateF = null;
                DateTime? RegDateT = null;
                float? ScoreF = null;
                float? ScoreT = null;
                if (FreeExam_Department_Ref != "0")
                    departmentid = long.Parse(FreeExam_Department_Ref);
                if (FreeExam_Term_Ref != "0")
                    termid = long.Parse(FreeExam_Term_Ref);
                if (FreeExam_Exam_Ref != "0")
                    examid = long.Parse(FreeExam_Exam_Ref);
                if (FreeExamDtl_Customer_Ref != "0")
                    customerid = long.Parse(FreeExamDtl_Customer_Ref);
                if (FreeExam_DateFrom != "")
                    ExamDateF = GlobalFunctions.ConvertPersianDate(FreeExam_DateFrom);
                if (FreeExam_DateTo != "")
                    ExamDateT = GlobalFunctions.ConvertPersianDateTime(FreeExam_DateTo, 23, 59, 59, 996);
                if (FreeExamDtl_DateFrom != "")
                    RegDateF = GlobalFunctions.ConvertPersianDate(FreeExamDtl_DateFrom);
                if (FreeExamDtl_DateTo != "")
                    RegDateT = GlobalFunctions.ConvertPersianDateTime(FreeExamDtl_DateTo, 23, 59, 59, 996);
                if (FreeExamDtl_ScoreFrom != "")
                    ScoreF = float.Parse(FreeExamDtl_ScoreFrom);
                if (FreeExamDtl_ScoreTo != "")
                    ScoreT = float.Parse(FreeExamDtl_ScoreTo);
                // The sequence starts at "1" when the company has no maximum number yet.
                string number = "1";
                var maxNumber = Edu_CertificateIssue.SelectCertificateMaxNumber(cid);
                if (!string.IsNullOrEmpty(maxNumber))
                {
                    // Every run of digits in the current maximum is increased by one, and leading
                    // zeros are dropped: "C-009/12" becomes "C-10/13".
                    number = System.Text.RegularExpressions.Regex.Replace(maxNumber, @"\d+", m => (decimal.Parse(m.Value) + 1).ToString("F0"));
                }
                // A page size of int.MaxValue on page 1 fetches every matching row in one call.
                foreach (var freeexam in FreeExamDetails.SelectAllFreeExamDetailsReport(1, int.MaxValue, cid, bid, departmentid, termid, examid, customerid, courseid, lessonid, teacherid, gender, empid, ExamDateF, ExamDateT, IsCoorganizer, RegDateF, RegDateT, ScoreF, ScoreT))
                {
                    var cert = new Edu_CertificateIssue();
                    cert.CertificateIssue_Branch_Ref = bid;
                    // Certificate_ID is parsed inside the loop, so a bad value throws only if at
                    // least one row matches.
                    cert.CertificateIssue_Certificate_Ref = long.Parse(Certificate_ID);
                    cert.CertificateIssue_Company_Ref = cid;
                    cert.CertificateIssue_Customer_Ref = freeexam.FreeExamDtl_Customer_Ref;
                    // Each issue starts undelivered, with no delivery date, and is linked to the
                    // exam-detail row rather than a registration.
                    cert.CertificateIssue_Date = DateTime.Now;
                    cert.CertificateIssue_DeliveryDate = null;
                    cert.CertificateIssue_Description = CertificateIssue_Description;
                    cert.CertificateIssue_FreeExamDtl_Ref = freeexam.FreeExamDtl_ID;
                    cert.CertificateIssue_Number = number;
                    cert.CertificateIssue_Registration_Ref = null;
                    // The insert runs first and takes the object by ref, because CreatePDF needs
                    // CertificateIssue_ID. The second update then stores the PDF result on the
                    // same record.
                    Edu_CertificateIssue.InsertEdu_CertificateIssue(ref cert);
                    cert.CertificateIssue_PDFFile = CertificateExport.CreatePDF(cert.CertificateIssue_ID);
                    Edu_CertificateIssue.UpdateEdu_CertificateIssue(cert);
                    
                    // Advances the number only after a row is saved, so rows get consecutive
                    // numbers, "C-10" then "C-11". The loop stops at the first exception.
                    number = System.Text.RegularExpressions.Regex.Replace(number, @"\d+", m => (decimal.Parse(m.Value) + 1).ToString("F0"));
                }
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return RedirectToLocal(returnUrl);
        }

        /// <summary>
        /// Reads the cookie again with the same rules as the actions. Returns true only for a
        /// non-null issue whose company and branch both equal the cookie values, which are 0 when
        /// they are absent.
        /// </summary>
        private bool OwnsIssue(Edu_CertificateIssue o)
        {
            long cid = 0;
            long bid = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    cid = long.Parse(cookie["CompanyID"]);
                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    bid = long.Parse(cookie["BranchID"]);
            }
            return o != null && o.CertificateIssue_Company_Ref == cid && o.CertificateIssue_Branch_Ref == bid;
        }

        /// <summary>
        /// Follows returnUrl only when MVC treats it as local; an empty or outside URL sends the
        /// user to Index instead.
        /// </summary>
        private RedirectResult RedirectToLocal(string returnUrl)
        {
            if (Url.IsLocalUrl(returnUrl))
                return Redirect(returnUrl);
            return Redirect(Url.Action("Index"));
        }

    }
}
