/*
 * Builds Stimulsoft certificate reports from QuameTia data and serves them through the MVC report
 * viewer, as a PDF download, or as print and export output. Each view action puts a report action
 * name and the certificate's Report_Language into ViewBag and returns the shared Report view. The
 * viewer then calls the matching Get… action, which loads a .mrt template from ~/Mrt/, swaps its
 * data sources for QuameTia DataTables and sets the RootUrl variable. Company and branch come from
 * the issue row in GetReport, and from the decrypted "Solmedex" cookie in the list reports.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Collections.Specialized;
using Stimulsoft.Report.Mvc;
using System.Drawing.Imaging;
using Stimulsoft.Report;
using System.Data;
using Stimulsoft.Report.Export;
using QuameTia;

namespace Solmedex.Controllers
{
    public class CertificateStimulController : Controller
    {
        /// <summary>
        /// Looks up the issue only for its Report_Language; the report itself is built later, when
        /// the viewer calls GetCertificateIssueReport.
        /// </summary>
        public ActionResult Issue(Int64 ID = 0)
        {
            ViewBag.GetReport = "GetCertificateIssueReport";
            ViewBag.Language = QuameTia.Edu_CertificateIssue.SelectEdu_CertificateIssue(ID).Report_Language;
            return View("~/Views/Report.cshtml");
        }
        public ActionResult GetCertificateIssueReport(Int64 ID = 0)
        {
            StiReport report = GetReport(ID);
            return StiMvcViewer.GetReportResult(report);
        }
        /// <summary>
        /// Renders the issue to a temporary PDF on disk, reads the bytes back, deletes the file and
        /// returns the bytes.
        /// </summary>
        public FileResult GetCertificateIssuePFD(Int64 ID = 0)
        {
            StiReport report = GetReport(ID);

            // Render must run before export, so the PDF holds the rendered pages.
            report.Render();
            // Folder is year/month/day with zero padding, so month 3 gives "03" and files are
            // grouped by date under /Files/.
            string FilePath = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
            string FolderPath = @"/Files/" + FilePath;
            if (!System.IO.Directory.Exists(Server.MapPath(FolderPath)))
            {
                System.IO.Directory.CreateDirectory(Server.MapPath(FolderPath));
            }
            // Time down to milliseconds plus a dashless GUID keeps names distinct even when two
            // requests run in the same millisecond.
            string FileName = "Certificate" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + Guid.NewGuid().ToString("N") + ".pdf";
            StiPdfExportService pdf = new StiPdfExportService();
            pdf.ExportPdf(report, Server.MapPath(FolderPath + "/" + FileName));

            string FullPath = Server.MapPath(FolderPath + "/" + FileName);
            byte[] FileBytes;
            // The finally block deletes the temporary file even when the read throws, so no PDF is
            // left under /Files.
            try
            {
                FileBytes = System.IO.File.ReadAllBytes(FullPath);
            }
            finally
            {
                System.IO.File.Delete(FullPath);
            }
            return File(FileBytes, "application/pdf");
        }
        /// <summary>
        /// Shared by the viewer action and the PDF action: takes company and branch from the issue
        /// row and registers issue, company and, when set, branch data.
        /// </summary>
        private Stimulsoft.Report.StiReport GetReport(Int64 ID = 0)
        {
            var report = new StiReport();
            // The code reads only Rows[0], so the ID must match at least one row.
            DataTable idt = QuameTia.Edu_CertificateIssue.SelectEdu_CertificateIssueDT(ID);

            // A DBNull company or branch reference stays 0.
            Int64 CompanyID = 0, BranchID = 0;
            if (idt.Rows[0]["CertificateIssue_Company_Ref"] != System.DBNull.Value)
            {
                CompanyID = System.Convert.ToInt64(idt.Rows[0]["CertificateIssue_Company_Ref"]);
            }
            if (idt.Rows[0]["CertificateIssue_Branch_Ref"] != System.DBNull.Value)
            {
                BranchID = System.Convert.ToInt64(idt.Rows[0]["CertificateIssue_Branch_Ref"]);
            }

            // The company ID is prefixed to the file name without a separator: with company 12 and
            // Report_File "A.mrt" the path is "~/Mrt/12A.mrt", and with company 0 it is
            // "~/Mrt/0A.mrt".
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + idt.Rows[0]["Report_File"]));
            // Removing the template's own connections and data sources leaves only the tables
            // registered below as report data.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            report.RegData("SelectEdu_CertificateIssue", idt);

            DataTable cdt = QuameTia.Pub_Company.SelectPub_CompanyDT(CompanyID);
            report.RegData("SelectPub_Company", cdt);

            // Branch data is registered only for a nonzero branch, so templates used without a
            // branch must not need SelectPub_Branch.
            if (BranchID != 0)
            {
                DataTable bdt = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
                report.RegData("SelectPub_Branch", bdt);
            }

            report.Dictionary.Synchronize();
            ((Stimulsoft.Report.Components.StiExpression)(report.Dictionary.Variables["RootUrl"])).Value = Request.Url.ToString().Replace(Request.RawUrl, "");
            return report;
        }
        /// <summary>
        /// The language lookup reads Certificate_ID from Request.Params, so a missing or
        /// non-numeric value throws.
        /// </summary>
        public ActionResult Registration(string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_ClassType_Ref = "0", string Class_Course_Ref = "0",
                                         string Registration_Class_Ref = "0", string Class_Teacher_Ref = "0", string Registration_Student_Ref = "0",
                                         string Registration_Exam_Ref = "0", string Registration_Condition = "0", string Certificate_ID = "0")
        {
            ViewBag.GetReport = "GetRegistrationReport";
            ViewBag.Language = QuameTia.Edu_Certificate.SelectEdu_Certificate(Int64.Parse(Request.Params["Certificate_ID"])).Report_Language;
            return View("~/Views/Report.cshtml");
        }
        /// <summary>
        /// Builds the registration certificate list from the viewer's form values, filtered by the
        /// user's company and branch.
        /// </summary>
        public ActionResult GetRegistrationReport()
        {
            // Without the cookie, or when its values are empty, company and branch stay 0 and are
            // still passed to the queries below.
            Int64 CompanyID = 0, BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie authcookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!String.IsNullOrEmpty(authcookie["CompanyID"]))
                {
                    CompanyID = Int64.Parse(authcookie["CompanyID"]);
                }
                if (!String.IsNullOrEmpty(authcookie["BranchID"]))
                {
                    BranchID = Int64.Parse(authcookie["BranchID"]);
                }
            }

            // Filters come from the viewer's posted form, not from action parameters.
            NameValueCollection Form = StiMvcViewer.GetFormValues();

            QuameTia.Edu_Certificate Certificate = QuameTia.Edu_Certificate.SelectEdu_Certificate(Int64.Parse(Form["Certificate_ID"]));

            var report = new StiReport();
            // Template path is built as in GetReport, but with the company from the cookie.
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + Certificate.Report_File));
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // Each ID filter uses "0" for "no filter" and becomes null. Any other value must parse
            // as Int64, and a missing key gives null, which reaches Int64.Parse and throws.
            Int64? Department_Ref = null;
            if (Form["Class_Department_Ref"] != "0")
            {
                Department_Ref = Int64.Parse(Form["Class_Department_Ref"]);
            }
            Int64? Term_Ref = null;
            if (Form["Class_Term_Ref"] != "0")
            {
                Term_Ref = Int64.Parse(Form["Class_Term_Ref"]);
            }
            Int64? Course_CourseGroup_Ref = null;
            if (Form["Course_CourseGroup_Ref"] != "0")
            {
                Course_CourseGroup_Ref = Int64.Parse(Form["Course_CourseGroup_Ref"]);
            }
            Int64? Course_Ref = null;
            if (Form["Class_Course_Ref"] != "0")
            {
                Course_Ref = Int64.Parse(Form["Class_Course_Ref"]);
            }
            Int64? Class_Ref = null;
            if (Form["Registration_Class_Ref"] != "0")
            {
                Class_Ref = Int64.Parse(Form["Registration_Class_Ref"]);
            }
            Int64? ClassType_Ref = null;
            if (Form["Class_ClassType_Ref"] != "0")
            {
                ClassType_Ref = Int64.Parse(Form["Class_ClassType_Ref"]);
            }
            Int64? Student_Ref = null;
            if (Form["Registration_Student_Ref"] != "0")
            {
                Student_Ref = Int64.Parse(Form["Registration_Student_Ref"]);
            }
            Int64? Teacher_Ref = null;
            if (Form["Class_Teacher_Ref"] != "0")
            {
                Teacher_Ref = Int64.Parse(Form["Class_Teacher_Ref"]);
            }
            Int64? Exam_Ref = null;
            if (Form["Registration_Exam_Ref"] != "0")
            {
                Exam_Ref = Int64.Parse(Form["Registration_Exam_Ref"]);
            }
            // Condition is a single character; Char.Parse throws unless the string is exactly one
            // character long.
            char? Condition = null;
            if (Form["Registration_Condition"] != "0")
            {
                Condition = Char.Parse(Form["Registration_Condition"]);
            }
            // Argument order must match the query method's signature, because every filter is a
            // nullable positional value.
            DataTable idt = QuameTia.Edu_CertificateIssue.SelectAllEdu_CertificateIssueRegistrationDT(Certificate.Certificate_ID, CompanyID, BranchID, Department_Ref, Term_Ref, Course_CourseGroup_Ref, Course_Ref, Class_Ref, ClassType_Ref, Student_Ref, Teacher_Ref, Exam_Ref, Condition);
            report.RegData("SelectEdu_CertificateIssue", idt);

            // Branch data is registered even when BranchID is 0, unlike in GetReport.
            DataTable bdt = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", bdt);

            report.Dictionary.Synchronize();
            ((Stimulsoft.Report.Components.StiExpression)(report.Dictionary.Variables["RootUrl"])).Value = Request.Url.ToString().Replace(Request.RawUrl, "");
            return StiMvcViewer.GetReportResult(report);
        }
        /// <summary>
        /// Works like Registration: only Certificate_ID is read from Request.Params to choose the
        /// report language.
        /// </summary>
        public ActionResult FreeExam(string FreeExam_Department_Ref = "0", string FreeExam_Term_Ref = "0", string FreeExam_Exam_Ref = "0",
                                     string FreeExamDtl_Customer_Ref = "0", string CustomerBranchRel_Reagent_Ref = "0", string FreeExam_DateFrom = "", string FreeExam_DateTo = "", string FreeExamDtl_DateFrom = "", string FreeExamDtl_DateTo = "",
                                     string FreeExamDtl_ScoreFrom = "", string FreeExamDtl_ScoreTo = "")
        {
            ViewBag.GetReport = "GetFreeExamReport";
            ViewBag.Language = QuameTia.Edu_Certificate.SelectEdu_Certificate(Int64.Parse(Request.Params["Certificate_ID"])).Report_Language;
            return View("~/Views/Report.cshtml");
        }
        /// <summary>
        /// Builds the free exam certificate list. Cookie handling, template loading and data
        /// registration follow GetRegistrationReport, with date and score ranges added.
        /// </summary>
        public ActionResult GetFreeExamReport()
        {
            Int64 CompanyID = 0, BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie authcookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!String.IsNullOrEmpty(authcookie["CompanyID"]))
                {
                    CompanyID = Int64.Parse(authcookie["CompanyID"]);
                }
                if (!String.IsNullOrEmpty(authcookie["BranchID"]))
                {
                    BranchID = Int64.Parse(authcookie["BranchID"]);
                }
            }

            NameValueCollection Form = StiMvcViewer.GetFormValues();

            QuameTia.Edu_Certificate Certificate = QuameTia.Edu_Certificate.SelectEdu_Certificate(Int64.Parse(Form["Certificate_ID"]));

            var report = new StiReport();
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + Certificate.Report_File));
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // ID filters use "0" as the no-filter value, while dates and scores below use the
            // empty string.
            Int64? FreeExam_Department_Ref = null;
            if (Form["FreeExam_Department_Ref"] != "0")
            {
                FreeExam_Department_Ref = Int64.Parse(Form["FreeExam_Department_Ref"]);
            }
            Int64? FreeExam_Term_Ref = null;
            if (Form["FreeExam_Term_Ref"] != "0")
            {
                FreeExam_Term_Ref = Int64.Parse(Form["FreeExam_Term_Ref"]);
            }
            Int64? FreeExam_Exam_Ref = null;
            if (Form["FreeExam_Exam_Ref"] != "0")
            {
                FreeExam_Exam_Ref = Int64.Parse(Form["FreeExam_Exam_Ref"]);
            }
            Int64? FreeExamDtl_Customer_Ref = null;
            if (Form["FreeExamDtl_Customer_Ref"] != "0")
            {
                FreeExamDtl_Customer_Ref = Int64.Parse(Form["FreeExamDtl_Customer_Ref"]);
            }

            // From dates use ConvertPersianDate, and To dates use ConvertPersianDateTime with
            // fixed extra time arguments, so the two bounds of each range are built differently.
            DateTime? FreeExam_DateFrom = null;
            if (Form["FreeExam_DateFrom"] != "")
            {
                FreeExam_DateFrom = GlobalFunctions.ConvertPersianDate(Form["FreeExam_DateFrom"]);
            }
            DateTime? FreeExam_DateTo = null;
            if (Form["FreeExam_DateTo"] != "")
            {
                FreeExam_DateTo = GlobalFunctions.ConvertPersianDateTime(Form["FreeExam_DateTo"], 23, 59, 59, 996);
            }
            DateTime? FreeExamDtl_DateFrom = null;
            if (Form["FreeExamDtl_DateFrom"] != "")
            {
                FreeExamDtl_DateFrom = GlobalFunctions.ConvertPersianDate(Form["FreeExamDtl_DateFrom"]);
            }
            DateTime? FreeExamDtl_DateTo = null;
            if (Form["FreeExamDtl_DateTo"] != "")
            {
                FreeExamDtl_DateTo = GlobalFunctions.ConvertPersianDateTime(Form["FreeExamDtl_DateTo"], 23, 59, 59, 996);
            }

            // Scores are parsed with float.Parse under the current culture; non-numeric text
            // throws.
            float? FreeExamDtl_ScoreFrom = null;
            if (Form["FreeExamDtl_ScoreFrom"] != "")
            {
                FreeExamDtl_ScoreFrom = float.Parse(Form["FreeExamDtl_ScoreFrom"]);
            }
            float? FreeExamDtl_ScoreTo = null;
            if (Form["FreeExamDtl_ScoreTo"] != "")
            {
                FreeExamDtl_ScoreTo = float.Parse(Form["FreeExamDtl_ScoreTo"]);
            }
            // Passes the cookie company and branch together with all nullable filters, in the
            // order of the query method's signature.
            DataTable idt = QuameTia.Edu_CertificateIssue.SelectAllEdu_CertificateIssueFreeExamDT(Certificate.Certificate_ID, CompanyID, BranchID, FreeExam_Department_Ref, FreeExam_Term_Ref, FreeExam_Exam_Ref, FreeExamDtl_Customer_Ref, FreeExam_DateFrom, FreeExam_DateTo, FreeExamDtl_DateFrom, FreeExamDtl_DateTo, FreeExamDtl_ScoreFrom, FreeExamDtl_ScoreTo);
            report.RegData("SelectEdu_CertificateIssue", idt);

            DataTable bdt = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", bdt);

            report.Dictionary.Synchronize();
            ((Stimulsoft.Report.Components.StiExpression)(report.Dictionary.Variables["RootUrl"])).Value = Request.Url.ToString().Replace(Request.RawUrl, "");
            return StiMvcViewer.GetReportResult(report);
        }
        /// <summary>
        /// Exports the report the viewer already holds; no data is reloaded here.
        /// </summary>
        public ActionResult ExportReport()
        {
            return StiMvcViewer.ExportReportResult(StiMvcViewer.GetReportObject());
        }
        /// <summary>
        /// Hands viewer UI events to Stimulsoft for handling.
        /// </summary>
        public ActionResult ViewerEvent()
        {
            return StiMvcViewer.ViewerEventResult();
        }
        /// <summary>
        /// Wraps the response stream with PrintReportStream, passing the "fa" language code and the
        /// first page's paper size and orientation.
        /// </summary>
        public ActionResult PrintReport()
        {
            StiReport report = StiMvcViewer.GetReportObject();

            // Only Pages[0] is read, so the report must have at least one page, and its settings
            // stand for the whole report.
            string PaperSize = report.Pages[0].PaperSize.ToString();
            string PageOrientation = report.Pages[0].Orientation.ToString();
            // The filter must be set before PrintReportResult writes output, so the written output
            // passes through the wrapper.
            Response.Filter = new PrintReportStream(Response.Filter, PaperSize, PageOrientation, "fa");

            return StiMvcViewer.PrintReportResult();
        }
        /// <summary>
        /// Same as PrintReport except that it passes "en" to PrintReportStream.
        /// </summary>
        public ActionResult PrintReportEn()
        {
            StiReport report = StiMvcViewer.GetReportObject();

            string PaperSize = report.Pages[0].PaperSize.ToString();
            string PageOrientation = report.Pages[0].Orientation.ToString();
            Response.Filter = new PrintReportStream(Response.Filter, PaperSize, PageOrientation, "en");

            return StiMvcViewer.PrintReportResult();
        }
    }
}
