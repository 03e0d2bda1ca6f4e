/*
 * Lets a user in the Company role issue certificates for free-exam results and manage those
 * certificates. Every action reads the company ID from the "Solmedex" cookie after
 * CookieSecurityProvider decrypts it. Registrations pages through free-exam detail rows that match
 * a set of filters. Issue takes the same filters and creates a numbered certificate issue, with a
 * PDF, for every matching row. Data lists the issues for one detail row, while Deliver and Delete
 * change a single issue only when its company matches the cookie. Each action catches any
 * exception into TempData["Error"] and still returns its view or redirect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using QuameTia;
using System.Web.Security;
using System.Web;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyCertificateFreeExamController : Controller
    {
        /// <summary>
        /// Number of rows shown on each page of Registrations; the row count is also divided by it
        /// to get the page count.
        /// </summary>
        private int pageSize = 10;
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            // Starts as an empty list so the view still gets a model when the lookup throws.
            List<Edu_Certificate> certificates = new List<Edu_Certificate>();
            try
            {
                // Stays 0 when the cookie is missing or has no CompanyID value; a non-numeric
                // value throws and is reported through TempData.
                long ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie decodedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(decodedCookie["CompanyID"])) ID = long.Parse(decodedCookie["CompanyID"]);
                }

                certificates = Edu_Certificate.SelectAllEdu_Certificate(ID, null, null);

            }
            catch (Exception ex)
            {
                // The exception message is stored for display, and the view below still renders
                // with whatever list was built.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Company/CertificateIssue/FreeExam/Index.cshtml", certificates);
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult Registrations(string PageIndex = "1", string BranchID = "0", string DepartmentID = "0", string TermID = "0", string ExamID = "0", string CustomerID = "0", string ExamDateFrom = "", string ExamDateTo = "", string RegDateFrom = "", string RegDateTo = "", string ScoreFrom = "", string ScoreTo = "")
        {
            List<FreeExamDetails> examDetails = new List<FreeExamDetails>();
            // The raw filter strings are put into ViewBag before any parsing, so they reach the
            // view even if a parse below throws.
            ViewBag.BranchID = BranchID;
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
            // These zeros are what the view receives if the try block fails before the real values
            // are set.
            ViewBag.RegistrationID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie decodedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(decodedCookie["CompanyID"])) ID = long.Parse(decodedCookie["CompanyID"]);
                }
                #region Filters
                // A value of "0" for an ID, or an empty string for a date or score, leaves that
                // filter null, meaning it is not applied.
                long? branchId = null, departmentId = null, termId = null, examId = null, custumerId = null;
                DateTime? examDateFrom = null, examDateTo = null, regDateFrom = null, regDateTo = null;
                float? scoreFrom = null, scoreTo = null;

                // A non-numeric ID throws a FormatException here, which is caught below, and the
                // view gets an empty list.
                if (BranchID != "0") branchId = long.Parse(BranchID);
                if (DepartmentID != "0") departmentId = long.Parse(DepartmentID);
                if (TermID != "0") termId = long.Parse(TermID);
                if (ExamID != "0") examId = long.Parse(ExamID);
                if (CustomerID != "0") custumerId = long.Parse(CustomerID);

                if (ExamDateFrom != "") examDateFrom = GlobalFunctions.ConvertPersianDate(ExamDateFrom);
                // The end dates are moved to the last moment of their day so that the whole day is
                // included: exam dates go to 23:59:59.999 and registration dates to 23:59:59.996.
                if (ExamDateTo != "") examDateTo = GlobalFunctions.ConvertPersianDateTime(ExamDateTo, 23, 59, 59, 999);
                if (RegDateFrom != "") regDateFrom = GlobalFunctions.ConvertPersianDate(RegDateFrom);
                if (RegDateTo != "") regDateTo = GlobalFunctions.ConvertPersianDateTime(RegDateTo, 23, 59, 59, 996);

                if (ScoreFrom != "") scoreFrom = float.Parse(ScoreFrom);
                if (ScoreTo != "") scoreTo = float.Parse(ScoreTo);
                #endregion
                // The count query receives exactly the same filter arguments, in the same order,
                // as the page query below, so the page count matches the rows that can be paged.
                int pageCount = GlobalFunctions.GetPageCount(FreeExamDetails.SelectAllFreeExamDetailsReportCount(ID, branchId, departmentId, termId, examId, custumerId, null, null, null, null, null, examDateFrom, examDateTo, null, regDateFrom, regDateTo, scoreFrom, scoreTo), pageSize);
                int pageIndex = int.Parse(PageIndex);
                // The page number is clamped to the top first and then to the bottom. For example,
                // PageIndex "7" with 3 pages becomes 3. With no matching rows, pageCount is 0, so
                // pageIndex first becomes 0 and the next check raises it to 1.
                if (pageIndex > pageCount)
                {
                    pageIndex = pageCount;
                }
                if (pageIndex <= 0)
                {
                    pageIndex = 1;
                }
                examDetails = FreeExamDetails.SelectAllFreeExamDetailsReport(pageIndex, pageSize, ID, branchId, departmentId, termId, examId, custumerId, null, null, null, null, null, examDateFrom, examDateTo, null, regDateFrom, regDateTo, scoreFrom, scoreTo);

                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
                // The ID of the first row on the page, or 0 when the page is empty.
                ViewBag.RegistrationID = examDetails.Count > 0 ? examDetails.First().FreeExamDtl_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/CertificateIssue/FreeExam/Registrations.cshtml", examDetails);
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult Data(long ID = 0)
        {
            List<Edu_CertificateIssue> certificateIssues = new List<Edu_CertificateIssue>();
            try
            {
                long companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie decodedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(decodedCookie["CompanyID"])) companyId = long.Parse(decodedCookie["CompanyID"]);
                }

                // The detail row with this ID supplies the customer; issues are then loaded for
                // that customer, the cookie's company and the same detail ID.
                certificateIssues = Edu_CertificateIssue.SelectAllEdu_CertificateIssue(Edu_FreeExamDtl.SelectEdu_FreeExamDtl(ID).FreeExamDtl_Customer_Ref, companyId, null,null,ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/CertificateIssue/FreeExam/Data.cshtml", certificateIssues);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // The issue is deleted only when its company matches the cookie's company;
                // otherwise nothing changes and the request still redirects.
                if (Edu_CertificateIssue.SelectEdu_CertificateIssue(ID).CertificateIssue_Company_Ref == CurrentCompanyId())
                    Edu_CertificateIssue.DeleteEdu_CertificateIssue(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Sends the user back to returnUrl only when it is local; otherwise to Index.
            return Redirect(LocalReturnUrl(returnUrl));
        }

        private string LocalReturnUrl(string returnUrl)
        {
            // Url.IsLocalUrl is false for an empty string and for absolute URLs that point at
            // another host, so both of these fall back to Index.
            return Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Index");
        }

        /// <summary>
        /// Gives 0 when the cookie is missing or CompanyID is empty. A non-numeric value throws,
        /// and each caller catches that exception.
        /// </summary>
        private long CurrentCompanyId()
        {
            long companyId = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie decodedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(decodedCookie["CompanyID"])) companyId = long.Parse(decodedCookie["CompanyID"]);
            }
            return companyId;
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Deliver(string CertificateIssue_ID = "0", string CertificateIssue_DeliveryDate = "", string CertificateIssue_Number = "", string CertificateIssue_Description = "", string returnUrl = "")
        {
            try
            {
                // The new values are set on the loaded object before the ownership check, but they
                // are saved only when the check below passes.
                Edu_CertificateIssue cs = Edu_CertificateIssue.SelectEdu_CertificateIssue(long.Parse(CertificateIssue_ID));
                cs.CertificateIssue_DeliveryDate = GlobalFunctions.ConvertPersianDate(CertificateIssue_DeliveryDate);
                cs.CertificateIssue_Description= CertificateIssue_Description;
                cs.CertificateIssue_Number = CertificateIssue_Number;
                // For an issue owned by another company the edits are discarded without any error.
                if (cs.CertificateIssue_Company_Ref == CurrentCompanyId())
                    Edu_CertificateIssue.UpdateEdu_CertificateIssue(cs);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(LocalReturnUrl(returnUrl));
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Issue(string Certificate_ID = "0", string FreeExam_Branch_Ref = "0", string FreeExam_Department_Ref = "0", string FreeExam_Term_Ref = "0", string FreeExam_Exam_Ref = "0", string FreeExamDtl_Customer_Ref = "0", string FreeExam_DateFrom = "", string FreeExam_DateTo = "", string FreeExamDtl_DateFrom = "", string FreeExamDtl_DateTo = "", string FreeExamDtl_ScoreFrom = "", string FreeExamDtl_ScoreTo = "", string CertificateIssue_Description = "", string returnUrl = "")
        {
            try
            {
                // Reads the company in the same way as CurrentCompanyId; 0 when the cookie or its
                // value is absent.
                long companyId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie decodedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(decodedCookie["CompanyID"])) companyId = long.Parse(decodedCookie["CompanyID"]);
                }

                #region Filters
                // Converts the filters in the same way as Registrations, so Issue covers the rows
                // that Registrations listed, except that the exam end date here stops at 996 ms
                // instead of 999.
                long? branchRef = null, departmentRef = null, termRef = null, examRef = null, customerRef = null;
                DateTime? examDateFrom = null, examDateTo = null, regDateFrom = null, regDateTo = null;
                float? scoreFrom = null, scoreTo = null;
                if (FreeExam_Branch_Ref != "0") branchRef = long.Parse(FreeExam_Branch_Ref);
                if (FreeExam_Department_Ref != "0") departmentRef = long.Parse(FreeExam_Department_Ref);
                if (FreeExam_Term_Ref != "0") termRef = long.Parse(FreeExam_Term_Ref);
                if (FreeExam_Exam_Ref != "0") examRef = long.Parse(FreeExam_Exam_Ref);
                if (FreeExamDtl_Customer_Ref != "0") customerRef = long.Parse(FreeExamDtl_Customer_Ref);
                if (FreeExam_DateFrom != "") examDateFrom = GlobalFunctions.ConvertPersianDate(FreeExam_DateFrom);
                if (FreeExam_DateTo != "") examDateTo = GlobalFunctions.ConvertPersianDateTime(FreeExam_DateTo, 23, 59, 59, 996);

                if (FreeExamDtl_DateFrom != "") regDateFrom = GlobalFunctions.ConvertPersianDate(FreeExamDtl_DateFrom);
                if (FreeExamDtl_DateTo != "") regDateTo = GlobalFunctions.ConvertPersianDateTime(FreeExamDtl_DateTo, 23, 59, 59, 996);

                if (FreeExamDtl_ScoreFrom != "") scoreFrom = float.Parse(FreeExamDtl_ScoreFrom);
                if (FreeExamDtl_ScoreTo != "") scoreTo = float.Parse(FreeExamDtl_ScoreTo);
                #endregion

                // The first issue gets "1" when the company has no stored maximum number yet.
                string issueNo = "1";
                string maxNumber = Edu_CertificateIssue.SelectCertificateMaxNumber(companyId);
                if (!string.IsNullOrEmpty(maxNumber))
                {
                    // Every run of digits in the current maximum is increased by one, and F0
                    // writes it without decimals. For example, "A-99" becomes "A-100" and "12/7"
                    // becomes "13/8".
                    issueNo = System.Text.RegularExpressions.Regex.Replace(maxNumber, @"\d+", m => (decimal.Parse(m.Value) + 1).ToString("F0"));
                }
                // Page 1 with a page size of int.MaxValue returns every matching row at once, so
                // each match gets its own issue.
                foreach (FreeExamDetails cd in FreeExamDetails.SelectAllFreeExamDetailsReport(1, int.MaxValue,companyId, branchRef, departmentRef, termRef, examRef, customerRef, null, null, null, null, null, examDateFrom, examDateTo, null, regDateFrom, regDateTo, scoreFrom, scoreTo))
                {
                    Edu_CertificateIssue cs = new Edu_CertificateIssue();
                    // Branch and registration references are left null because this issue is tied
                    // to a free-exam detail row.
                    cs.CertificateIssue_Branch_Ref = null;
                    // Certificate_ID is parsed inside the loop; an invalid value throws on the
                    // first row, before anything is inserted.
                    cs.CertificateIssue_Certificate_Ref = long.Parse(Certificate_ID);
                    cs.CertificateIssue_Company_Ref = companyId;
                    cs.CertificateIssue_Customer_Ref = cd.FreeExamDtl_Customer_Ref;
                    cs.CertificateIssue_Date = System.DateTime.Now;
                    cs.CertificateIssue_DeliveryDate = null;
                    cs.CertificateIssue_Description = CertificateIssue_Description;
                    cs.CertificateIssue_FreeExamDtl_Ref = cd.FreeExamDtl_ID;
                    cs.CertificateIssue_Number = issueNo;
                    cs.CertificateIssue_Registration_Ref = null;

                    // The ref insert is what gives cs the CertificateIssue_ID used by CreatePDF,
                    // so the insert must come first. The update then saves the PDF.
                    Edu_CertificateIssue.InsertEdu_CertificateIssue(ref cs);
                    cs.CertificateIssue_PDFFile = CertificateExport.CreatePDF(cs.CertificateIssue_ID);
                    Edu_CertificateIssue.UpdateEdu_CertificateIssue(cs);

                    // Moves to the next number with the same digit-run rule, for example "1"
                    // becomes "2". An exception in a later row stops the loop, and the rows
                    // already inserted remain.
                    issueNo = System.Text.RegularExpressions.Regex.Replace(issueNo, @"\d+", m => (decimal.Parse(m.Value) + 1).ToString("F0"));
                }
                    
            }
            catch (Exception ex)
            {
                // The redirect below still happens after an error, and the message is carried to
                // the next request through TempData.
                TempData["Error"] = ex.Message;
            }
            return Redirect(LocalReturnUrl(returnUrl));
        }
    }
}
