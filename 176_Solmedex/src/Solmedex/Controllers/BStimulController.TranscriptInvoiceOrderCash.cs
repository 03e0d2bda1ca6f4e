/*
 * Builds Stimulsoft reports for transcripts, invoices, orders, cash payment details and salary
 * documents. They follow the same view-action and data-action pairing as the other report actions.
 * Each data action takes company, branch and sometimes user IDs from the decrypted auth cookie and
 * loads either a default template under the company's BStimul folder or a stored Report_File. It
 * clears the template's sources, registers DataTables by the names the template binds to, and
 * synchronizes the dictionary. The transcript report also adds computed columns and a parent-child
 * relation between registrations and scores. This must happen after the first Synchronize has
 * created the data sources.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;
using System.Data;
using System.IO;

namespace Solmedex.Controllers
{
    public partial class BStimulController : Controller
    {
        #region گزارشات تحصیلات تکمیلی

        /// <summary>
        /// Builds a transcript from scores and registrations for one exam. It is filtered by any
        /// mix of department, term, class type, course group, course, class, teacher and student.
        /// </summary>
        public ActionResult GetTranscriptReport(
            string ExamID = "0",
            string DepartmentID = "0",
            string TermID = "0",
            string ClassTypeID = "0",
            string CourseGroupID = "0",
            string CourseID = "0",
            string ClassID = "0",
            string TeacherID = "0",
            string StudentID = "0",
            string Language = "fa",
            string ReportID = "0"
            )
        {
            long BranchID = 0;
            long CompanyID = 0;
            // UserID is only used as an argument to the registration query.
            long UserID = 0;  
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie SecureCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(SecureCookie["CompanyID"]))    { CompanyID = long.Parse(SecureCookie["CompanyID"]); }
                if (!string.IsNullOrEmpty(SecureCookie["BranchID"]))   { BranchID = long.Parse(SecureCookie["BranchID"]); }
                if (!string.IsNullOrEmpty(SecureCookie["UserID"])) { UserID = long.Parse(SecureCookie["UserID"]); }
            }

            StiReport report = new StiReport();
            // Without a stored report, Language "fa" loads Transcript.mrt and any other value
            // loads TranscriptEn.mrt.
            if (ReportID == "0") {
                if (Language == "fa") { report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/Transcript.mrt")); }
                else { report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/TranscriptEn.mrt")); }
            } else {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));
            }
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();
            //-----------------------------------------
            ViewBag.Language = Language;
            //--------------------------------
            long? _DepartmentID = null;
            long? _TermID = null;
            long? _CourseID = null;
            long? _ClassTypeID = null;
            long? _ClassID = null;
            long? _CourseGroupID = null;
            long? _TeacherID = null;
            long? _StudentID = null;
            // Each filter string of "0" becomes null. Any other value must parse as a long or the
            // request fails.
            if (DepartmentID != "0")
            {
                _DepartmentID = long.Parse(DepartmentID);
            }
            if (TermID != "0")
            {
                _TermID = long.Parse(TermID);
            }
            if (CourseID != "0")
            {
                _CourseID = long.Parse(CourseID);
            }
            if (ClassTypeID != "0")
            {
                _ClassTypeID = long.Parse(ClassTypeID);
            }
            if (ClassID != "0")
            {
                _ClassID = long.Parse(ClassID);
            }
            if (CourseGroupID != "0")
            {
                _CourseGroupID = long.Parse(CourseGroupID);
            }
            if (TeacherID != "0")
            {
                _TeacherID = long.Parse(TeacherID);
            }
            if (StudentID != "0")
            {
                _StudentID = long.Parse(StudentID);
            }
            //----------------------------------
          
            var SelectAllScores = QuameTia.Scores.SelectAllScoresDT(long.Parse(ExamID), null, null, _ClassID,_StudentID, _TermID, null, _TeacherID, _DepartmentID, _ClassTypeID, _CourseID, _CourseGroupID, BranchID,null,null, true);
            // ExamID is parsed with no "0" check, so the default sends exam 0 to the query. The
            // branch always comes from the cookie.
            report.RegData("SelectAllScores", SelectAllScores);
            //second
            var SelectAllRegistration = QuameTia.Registration.SelectAllRegistrationDT(1, int.MaxValue, UserID, _ClassID, true, false, false, _StudentID, _TermID, _TeacherID, _DepartmentID, _ClassTypeID, _CourseID, _CourseGroupID, BranchID, long.Parse(ExamID), null, null);
            // Four columns are added to the fetched registrations to hold values computed per row
            // below. Type.GetType names their column types.
            SelectAllRegistration.Columns.Add("Registration_Condition", System.Type.GetType("System.String"));
            SelectAllRegistration.Columns.Add("ScoreAnalyze_FaText", System.Type.GetType("System.String"));
            SelectAllRegistration.Columns.Add("ScoreAnalyze_EnText", System.Type.GetType("System.String"));
            SelectAllRegistration.Columns.Add("ScoreAnalyze_Star", System.Type.GetType("System.Int32"));
            // Every row gets its condition text. The three analysis columns are filled only when
            // the row has an exam score reference, and otherwise stay DBNull.
            for (int i = 0; i < SelectAllRegistration.Rows.Count; i++)
            {
                SelectAllRegistration.Rows[i]["Registration_Condition"] = QuameTia.Edu_Registration.SelectRegistrationCondition(Convert.ToInt64(SelectAllRegistration.Rows[i]["Registration_ID"]));
                if (SelectAllRegistration.Rows[i]["Registration_ExamScore_Ref"] != DBNull.Value)
                {
                    // The analysis is looked up from the score reference together with the row's
                    // Registration_Score as a double.
                    var ScoreAnalyze = QuameTia.Edu_ScoreAnalyze.SelectScoreAnalyze(Convert.ToInt64(SelectAllRegistration.Rows[i]["Registration_ExamScore_Ref"]), Convert.ToDouble(SelectAllRegistration.Rows[i]["Registration_Score"]));
                    SelectAllRegistration.Rows[i]["ScoreAnalyze_FaText"] = ScoreAnalyze.ScoreAnalyze_FaText;
                    SelectAllRegistration.Rows[i]["ScoreAnalyze_EnText"] = ScoreAnalyze.ScoreAnalyze_EnText;
                    SelectAllRegistration.Rows[i]["ScoreAnalyze_Star"] = ScoreAnalyze.ScoreAnalyze_Star;
                }
            }
            report.RegData("SelectAllRegistration", SelectAllRegistration);
            //------------------------------
            var SelectBranch = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", SelectBranch);

            //----------------------------
            report.Dictionary.Synchronize();
            //----------------------------
            StiDataRelation relation = new StiDataRelation("ScoreRelation", "RegistrationScore", "RegistrationScore", report.Dictionary.DataSources["SelectAllRegistration"], report.Dictionary.DataSources["SelectAllScores"], new string[] { "Registration_ID" }, new string[] { "Score_Registration_Ref" });
            // The relation makes SelectAllRegistration the parent and SelectAllScores the child,
            // matching Registration_ID to Score_Registration_Ref. It can only be built after the
            // first Synchronize, which creates these data sources, and a second Synchronize
            // follows so the template sees it.
            report.Dictionary.RegRelation(relation, false);
            report.Dictionary.Relations.Add(relation);
            report.Dictionary.Synchronize();
            //----------------------------
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            // The finished report, with its data and relation, goes back to the MVC viewer.
            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }
        #endregion
        //-------------------------------
        #region گزارشات حسابداری
        
       
        #region صورتحساب
        //هدف:صورتحساب
        [Authorize(Roles = "Branch")]
        public ActionResult Invoice(long ID = 0, string ReportID = "0")
        {
            // View action for an invoice. It names GetInvoiceReport and takes Language from a
            // stored report when ReportID is not "0".
            ViewBag.GetReport = "GetInvoiceReport";
            if(ReportID != "0")
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Builds the invoice for document ID, with its detail lines, its branch and a title taken
        /// from the document kind.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult GetInvoiceReport(long ID = 0, string ReportID = "0")
        {
            long BranchID = 0;
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie SecureCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(SecureCookie["CompanyID"]))    { CompanyID = long.Parse(SecureCookie["CompanyID"]); }
                if (!string.IsNullOrEmpty(SecureCookie["BranchID"]))   { BranchID = long.Parse(SecureCookie["BranchID"]); }
            }

            StiReport report = new StiReport();
            if (ReportID == "0") { report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/Invoice.mrt")); }
            else { report.Load(Server.MapPath("~/Mrt/" + CompanyID + Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File)); }
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();
            //-----------------------------------------
            var Documents = QuameTia.Documents.SelectDocuments(ID);
            // The document object is loaded first so its branch can be checked. A document from
            // another branch returns 404 before any data is registered.
            if (Documents.Document_Branch_Ref != BranchID) return HttpNotFound();
            var SelectDocuments = QuameTia.Documents.SelectDocumentsDT(ID);
            report.RegData("SelectDocuments", SelectDocuments);
            //second
            var SelectAllDocumentDetails = QuameTia.DocumentDetails.SelectAllDocumentDetailsDT(ID);
            report.RegData("SelectAllDocumentDetails", SelectAllDocumentDetails);
            // The branch comes from the document itself, which equals the cookie branch once the
            // check above has passed.
            var SelectBranch = QuameTia.Pub_Branch.SelectPub_BranchDT(Documents.Document_Branch_Ref);
            report.RegData("SelectPub_Branch", SelectBranch);
            report.Dictionary.Synchronize();
            //----------------------------
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            // InvoiceTitle is the name of the document's kind, so one template serves every
            // document kind.
            report.Dictionary.Variables["InvoiceTitle"].Value = QuameTia.Str_DocumentKind.SelectStr_DocumentKind(Documents.Document_DocumentKind_Ref).DocumentKind_Name;
            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }
        #endregion
        //----------------------------------------------
        #region سفارش
        [Authorize(Roles = "Branch")]
        public ActionResult Order(long ID = 0, string ReportID = "0")
        {
            // View action for an order. It names GetOrderReport for the shared view.
            ViewBag.GetReport = "GetOrderReport";
            if (ReportID != "0")
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Builds the order report for order ID, with its detail lines and branch, after the same
        /// branch ownership check used for invoices.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult GetOrderReport(long ID = 0, string ReportID = "0")
        {
            long BranchID = 0;
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie SecureCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(SecureCookie["CompanyID"]))    { CompanyID = long.Parse(SecureCookie["CompanyID"]); }
                if (!string.IsNullOrEmpty(SecureCookie["BranchID"]))   { BranchID = long.Parse(SecureCookie["BranchID"]); }
            }

            StiReport report = new StiReport();
            if(ReportID == "0") { report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/Order.mrt")); }
            else { report.Load(Server.MapPath("~/Mrt/" + CompanyID + Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File)); }
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();
            //-----------------------------------------
            var Orders = QuameTia.Orders.SelectOrders(ID);
            // An order from another branch returns 404 before its rows are registered.
            if (Orders.Order_Branch_Ref != BranchID) return HttpNotFound();
            var SelectOrders = QuameTia.Orders.SelectOrdersDT(ID);
            report.RegData("SelectOrders", SelectOrders);
            //second
            var SelectAllOrderDetails = QuameTia.OrderDetails.SelectAllOrderDetailsDT(ID);
            report.RegData("SelectAllOrderDetails", SelectAllOrderDetails);
            var SelectBranch = QuameTia.Pub_Branch.SelectPub_BranchDT(Orders.Order_Branch_Ref);
            report.RegData("SelectPub_Branch", SelectBranch);
            report.Dictionary.Synchronize();
            //----------------------------
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }

        #endregion
        //----------------------------------------------
        #region جزئیات پرداخت دریافت
        [Authorize(Roles = "Branch")]
        public ActionResult CashDetails(long ID = 0, string ReportName = "", string ReportID = "0")
        {
            // View action for cash payment details. ReportName is not read here.
            ViewBag.GetReport = "GetCashDetailsReport";
            if (ReportID != "0")
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Builds a cash details report. Without a stored report, ReportName picks the template
        /// file inside the company's BStimul folder.
        /// </summary>
        public ActionResult GetCashDetailsReport(long ID = 0, string ReportName = "", string ReportID = "0")
        {
            long BranchID = 0;
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie SecureCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(SecureCookie["CompanyID"]))    { CompanyID = long.Parse(SecureCookie["CompanyID"]); }
                if (!string.IsNullOrEmpty(SecureCookie["BranchID"]))   { BranchID = long.Parse(SecureCookie["BranchID"]); }
            }

            StiReport report = new StiReport();
            if (ReportID == "0")
            {
                // The folder is given a trailing separator so the prefix test below cannot match a
                // sibling folder whose name only starts the same way.
                string reportFolder = Path.GetFullPath(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/"));
                if (!reportFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    reportFolder += Path.DirectorySeparatorChar;
                // For example, ReportName "CashIn" resolves to ".../BStimul/CashIn.mrt". A name
                // that climbs out with ".." resolves outside the folder and returns 404.
                string reportPath = Path.GetFullPath(Path.Combine(reportFolder, ReportName + ".mrt"));
                if (!reportPath.StartsWith(reportFolder, StringComparison.OrdinalIgnoreCase))
                    return HttpNotFound();
                report.Load(reportPath);
            }
            else { report.Load(Server.MapPath("~/Mrt/" + CompanyID + Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File)); }
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();
            //-----------------------------------------
            var SelectCashDetails = QuameTia.CashDetails.SelectCashDetailsDT(ID);
            report.RegData("SelectCashDetails", SelectCashDetails);
            //second
            var SelectCashDocument = new DataTable("SelectCashDocument");
            // Each detail row's cash reference is looked up, and the results are merged into one
            // SelectCashDocument table.
            foreach (DataRow row in SelectCashDetails.Rows)
                SelectCashDocument.Merge(QuameTia.CashDocument.SelectCashDocumentDT(Convert.ToInt64(row["CashDtl_Cash_Ref"])));
            
            report.RegData("SelectCashDocument", SelectCashDocument);
            var SelectBranch = new DataTable("SelectPub_Branch");
            // Branch rows come from the cash documents, not from the cookie, one lookup per cash
            // document row.
            foreach (DataRow row in SelectCashDocument.Rows)
                SelectBranch.Merge(QuameTia.Pub_Branch.SelectPub_BranchDT(Convert.ToInt64(row["Cash_Branch_Ref"])));
            
            report.RegData("SelectPub_Branch", SelectBranch);
            report.Dictionary.Synchronize();
            //----------------------------
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }
        #endregion
        //----------------------------------------------
        #region حقوق و دستمزد
        [Authorize(Roles = "Branch")]
        public ActionResult DSalary(long ID = 0, string ReportID = "0")
        {
            // View action for a salary document. It names GetDSalaryReport for the shared view.
            ViewBag.GetReport = "GetDSalaryReport";
            if (ReportID != "0")
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Builds the salary document report from the payment credits for ID, along with their
        /// accounting documents and branches.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult GetDSalaryReport(long ID = 0, string ReportID = "0")
        {
            long BranchID = 0;
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie SecureCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(SecureCookie["CompanyID"]))    { CompanyID = long.Parse(SecureCookie["CompanyID"]); }
                if (!string.IsNullOrEmpty(SecureCookie["BranchID"]))   { BranchID = long.Parse(SecureCookie["BranchID"]); }
            }

            StiReport report = new StiReport();
            if (ReportID == "0") { report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/DocumentSalary.mrt")); }
            else { report.Load(Server.MapPath("~/Mrt/" + CompanyID + Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File)); }
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();
            //-----------------------------------------
            var SelectCashPaymentCredit = QuameTia.CashPaymentCredit.SelectCashPaymentCreditDT(ID, null);
            // A payment row from another branch returns 404 before anything is registered.
            foreach (DataRow row in SelectCashPaymentCredit.Rows)
                if (Convert.ToInt64(row["Payment_Branch_Ref"]) != BranchID) return HttpNotFound();
            report.RegData("SelectCashPaymentCredit", SelectCashPaymentCredit);
            //second
            var SelectDocuments = new DataTable("SelectDocuments");
            // Each payment row's document reference adds its document rows to one merged table.
            foreach (DataRow row in SelectCashPaymentCredit.Rows)
                SelectDocuments.Merge(QuameTia.Documents.SelectDocumentsDT(Convert.ToInt64(row["Payment_Document_Ref"])));
            
            report.RegData("SelectDocuments", SelectDocuments);
            var SelectBranch = new DataTable("SelectPub_Branch");
            foreach (DataRow row in SelectCashPaymentCredit.Rows)
                SelectBranch.Merge(QuameTia.Pub_Branch.SelectPub_BranchDT(Convert.ToInt64(row["Payment_Branch_Ref"])));
            
            report.RegData("SelectPub_Branch", SelectBranch);
            report.Dictionary.Synchronize();
            //----------------------------
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }
        #endregion
        //-----------------------------------------------
        #region سند
        [Authorize(Roles = "Branch")]
        public ActionResult Document(string Document_NumberFrom = "0", string Document_NumberTo = "0", string Document_DateFrom = "", string Document_DateTo = "", string ReportID = "0")
        {
            // View action for the document report. Its number and date range parameters are not
            // read here, and it only names GetDocumentReport and the optional language.
            ViewBag.GetReport = "GetDocumentReport";
            if (ReportID != "0")
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            return View("~/Views/Report.cshtml");
        }
        #endregion
        #endregion
    }
}
