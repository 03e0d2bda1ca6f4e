/*
 * Builds Stimulsoft reports for free exams, exam salary payments and advice contacts. Each report
 * is a pair of actions: a page action sets ViewBag.GetReport to the name of a data action and
 * renders the shared Report view, and the data action returns the report result to the viewer.
 * Every data action does the same steps. It reads CompanyID and BranchID from the decrypted
 * application cookie and loads either a default .mrt template from the company folder or the file
 * named by a stored Pub_Report row. It then clears the template's own sources, registers freshly
 * queried DataTables under fixed names, synchronizes the dictionary and sets RootUrl. The names
 * given to RegData must match the data source names the templates bind to.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public partial class BStimulController : Controller
    {
        /// <summary>
        /// Returns the salary report for one cash payment credit ID. Every row of that payment must
        /// belong to the branch in the cookie, or the action answers 404. Exam details and branch
        /// rows are then gathered per payment row.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult GetESalaryReport(long ID = 0 , string ReportID = "0")
        {
            // Both stay 0 when the cookie or a key is absent. The template path then becomes
            // ~/Mrt/0/..., and branch comparisons and filters use 0.
            long CompanyID = 0, BranchID = 0;
            var User = Request.Cookies["Solmedex"];

            if (User != null)
            {
                // Values are read by key from the decrypted cookie. long.Parse throws on a
                // non-numeric value, so a malformed entry fails the request instead of falling
                // back to 0.
                System.Web.HttpCookie MyCookie = CookieSecurityProvider.Decrypt(User);
                if (!String.IsNullOrEmpty(MyCookie["CompanyID"]))
                {
                    CompanyID = long.Parse(MyCookie["CompanyID"]);
                }

                if (!String.IsNullOrEmpty(MyCookie["BranchID"]))
                {
                    BranchID = long.Parse(MyCookie["BranchID"]);
                }
            }

            Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();

            if (ReportID == "0")
            {
                // Default template path. For example, CompanyID 7 maps
                // ~/Mrt/7/BStimul/FreeExamDetailsSalary.mrt to a physical file.
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/FreeExamDetailsSalary.mrt"));
            }
            else
            {
                // Report_File is appended straight after the company ID, so it has to carry its
                // own leading separator. ReportID must parse as a long, or this throws.
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));
            }

            // Removing the template's stored connections and sources means only the tables
            // registered below feed the report.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            System.Data.DataTable SelectCashPaymentCredit = QuameTia.CashPaymentCredit.SelectCashPaymentCreditDT(ID);
            // A single row whose Payment_Branch_Ref differs from the cookie's BranchID ends the
            // request with 404 before any data reaches the report. An empty table passes the check
            // and yields an empty report.
            foreach (System.Data.DataRow row in SelectCashPaymentCredit.Rows)
            {
                if (Convert.ToInt64(row["Payment_Branch_Ref"]) != BranchID)
                {
                    return HttpNotFound();
                }
            }
            report.RegData("SelectCashPaymentCredit", SelectCashPaymentCredit);

            // Created empty but named, so the registered source keeps this name. The first Merge
            // brings in the columns of the incoming table, and each later payment row adds the
            // exam details of its own registration.
            System.Data.DataTable SelectFreeExamDetails = new System.Data.DataTable("SelectFreeExamDetails");
            foreach (System.Data.DataRow row in SelectCashPaymentCredit.Rows)
            {
                SelectFreeExamDetails.Merge(QuameTia.FreeExamDetails.SelectFreeExamDetailsDT(Convert.ToInt64(row["Payment_ExamRegistration_Ref"])));
            }

            report.RegData("SelectFreeExamDetails", SelectFreeExamDetails);

            System.Data.DataTable SelectPub_Branch = new System.Data.DataTable("SelectPub_Branch");
            foreach (System.Data.DataRow row in SelectCashPaymentCredit.Rows)
            {
                // Branch rows are also collected per payment row. Every row has already passed the
                // branch check, so they all describe the cookie's branch.
                SelectPub_Branch.Merge(QuameTia.Pub_Branch.SelectPub_BranchDT(Convert.ToInt64(row["Payment_Branch_Ref"])));
            }

            report.RegData("SelectPub_Branch", SelectPub_Branch);

            // Synchronize rebuilds the dictionary's sources and columns from the registered
            // tables, so it has to follow every RegData call.
            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// Page action: it only names the data action for the shared viewer. Report_Language is
        /// looked up only when a stored report is chosen; otherwise ViewBag.Language stays unset.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult FreeExamDetailsList(long ID = 0, string Keyword = "" , string ReportID = "0")
        {
            ViewBag.GetReport = "GetFreeExamDetailsListReport";
            if (ReportID != "0")
            {
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            }

            return View("~/Views/Report.cshtml");
        }

        [Authorize(Roles = "Branch")]
        public ActionResult GetFreeExamDetailsListReport(long ID = 0, string Keyword = "", string ReportID = "0")
        {
            long CompanyID = 0, BranchID = 0;
            var User = Request.Cookies["Solmedex"];

            if (User != null)
            {
                System.Web.HttpCookie MyCookie = CookieSecurityProvider.Decrypt(User);
                if (!String.IsNullOrEmpty(MyCookie["CompanyID"]))
                {
                    CompanyID = long.Parse(MyCookie["CompanyID"]);
                }

                if (!String.IsNullOrEmpty(MyCookie["BranchID"]))
                {
                    BranchID = long.Parse(MyCookie["BranchID"]);
                }
            }

            Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();

            if (ReportID == "0")
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/FreeExamDetailsList.mrt"));
            }
            else
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));
            }


            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // The keyword first has its Persian and Arabic digits converted to English digits, and
            // then its Arabic letters mapped to Persian, before it reaches the query.
            var AdvKeyword = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Keyword));

            // Page 1 with a page size of int.MaxValue returns every match in one page. The branch
            // filter is taken from the cookie, never from the request.
            System.Data.DataTable SelectAllFreeExamDetails = QuameTia.FreeExamDetails.SelectAllFreeExamDetailsDT(1, int.MaxValue, AdvKeyword, true, ID, FreeExam_Branch_Ref: BranchID);
            report.RegData("SelectAllFreeExamDetails", SelectAllFreeExamDetails);

            System.Data.DataTable SelectFreeExams = QuameTia.FreeExams.SelectFreeExamsDT(ID);
            report.RegData("SelectFreeExams", SelectFreeExams);

            System.Data.DataTable SelectPub_Branch = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", SelectPub_Branch);

            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }

        [Authorize(Roles = "Branch")]
        public ActionResult FreeExamScore(long ID = 0 , string ReportID = "0")
        {
            ViewBag.GetReport = "GetFreeExamScoreReport";
            if (ReportID != "0")
            {
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            }

            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Builds the score sheet for free exam ID. It registers the exam, its detail rows, the
        /// score definitions of the linked exam and all recorded scores, and joins details to
        /// scores through a relation.
        /// </summary>
        public ActionResult GetFreeExamScoreReport(long ID=0 , string ReportID = "0")
        {
            long CompanyID = 0, BranchID = 0;
            var User = Request.Cookies["Solmedex"];

            if (User != null)
            {
                System.Web.HttpCookie MyCookie = CookieSecurityProvider.Decrypt(User);
                if (!String.IsNullOrEmpty(MyCookie["CompanyID"]))
                {
                    CompanyID = long.Parse(MyCookie["CompanyID"]);
                }

                if (!String.IsNullOrEmpty(MyCookie["BranchID"]))
                {
                    BranchID = long.Parse(MyCookie["BranchID"]);
                }
            }

            Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();

            if (ReportID == "0")
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/FreeExamScore.mrt"));
            }
            else
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));
            }

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();
            // The entity form of the exam is read only for FreeExam_Exam_Ref, which picks the
            // score definitions below. The report itself binds to the DataTable form of the same
            // exam.
            var FreeExam = QuameTia.Edu_FreeExam.SelectEdu_FreeExam(ID);

            var SelectEdu_FreeExamDT = QuameTia.Edu_FreeExam.SelectEdu_FreeExamDT(ID);
            report.RegData("SelectEdu_FreeExam", SelectEdu_FreeExamDT);

            // An empty keyword and no branch argument, so all detail rows of this exam are listed.
            System.Data.DataTable SelectAllFreeExamDetails = QuameTia.FreeExamDetails.SelectAllFreeExamDetailsDT(1, int.MaxValue, String.Empty, true, ID);
            report.RegData("SelectAllFreeExamDetails", SelectAllFreeExamDetails);

            System.Data.DataTable SelectAllEdu_ExamScore = QuameTia.Edu_ExamScore.SelectAllEdu_ExamScoreDT(FreeExam.FreeExam_Exam_Ref);
            // Both score tables pass through ReverseSort before registration, and that sets the
            // row order the report shows.
            SelectAllEdu_ExamScore = QuameTia.GlobalFunctions.ReverseSort(SelectAllEdu_ExamScore);
            report.RegData("SelectAllEdu_ExamScore", SelectAllEdu_ExamScore);

            var SelectAllEdu_FreeExamScore = QuameTia.Edu_FreeExamScore.SelectAllEdu_FreeExamScoreDT(ID);
            SelectAllEdu_FreeExamScore = QuameTia.GlobalFunctions.ReverseSort(SelectAllEdu_FreeExamScore);
            report.RegData("SelectAllEdu_FreeExamScore", SelectAllEdu_FreeExamScore);

            System.Data.DataTable SelectPub_Branch = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", SelectPub_Branch);

            report.Dictionary.Synchronize();

            // ScoreRelation links each detail row's FreeExamDtl_ID to the score rows with the same
            // FreeExamScore_FreeExamDtl_Ref. It can only be built after the first Synchronize,
            // because that call creates the data sources looked up here by name.
            Stimulsoft.Report.Dictionary.StiDataRelation relFreeExamDtlScore = new Stimulsoft.Report.Dictionary.StiDataRelation(
            "ScoreRelation",
            "FreeExamDtlScore",
            "FreeExamDtlScore",
            report.Dictionary.DataSources["SelectAllFreeExamDetails"],
            report.Dictionary.DataSources["SelectAllEdu_FreeExamScore"],
            new string[] { "FreeExamDtl_ID" },
            new string[] { "FreeExamScore_FreeExamDtl_Ref" });

            // RegRelation registers the relation with the data store, and Relations.Add puts it in
            // the dictionary. The second Synchronize then brings the dictionary in line with the
            // added relation.
            report.Dictionary.RegRelation(relFreeExamDtlScore, false);
            report.Dictionary.Relations.Add(relFreeExamDtlScore);
            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            // The number of score definitions passed as text. For example, 4 definition rows give
            // "4".
            report.Dictionary.Variables["ExamScoreCount"].Value = SelectAllEdu_ExamScore.Rows.Count.ToString();

            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }

        [Authorize(Roles = "Branch")]
        public ActionResult FreeExamAttendance(long ID = 0 , string ReportID = "0")
        {
            ViewBag.GetReport = "GetFreeExamAttendanceReport";
            if (ReportID != "0")
            {
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            }

            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Uses the same exam, detail and branch data as the score sheet but without scores or
        /// relations, for an attendance layout.
        /// </summary>
        public ActionResult GetFreeExamAttendanceReport(long ID = 0, string ReportID = "0")
        {
            long CompanyID = 0, BranchID = 0;
            var User = Request.Cookies["Solmedex"];

            if (User != null)
            {
                System.Web.HttpCookie MyCookie = CookieSecurityProvider.Decrypt(User);
                if (!String.IsNullOrEmpty(MyCookie["CompanyID"]))
                {
                    CompanyID = long.Parse(MyCookie["CompanyID"]);
                }

                if (!String.IsNullOrEmpty(MyCookie["BranchID"]))
                {
                    BranchID = long.Parse(MyCookie["BranchID"]);
                }
            }

            Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();

            if (ReportID == "0")
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/FreeExamAttendance.mrt"));
            }
            else
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));
            }

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            var SelectEdu_FreeExam = QuameTia.Edu_FreeExam.SelectEdu_FreeExam(ID);

            var SelectEdu_FreeExamDT = QuameTia.Edu_FreeExam.SelectEdu_FreeExamDT(ID);
            report.RegData("SelectEdu_FreeExam", SelectEdu_FreeExamDT);

            System.Data.DataTable SelectAllFreeExamDetails = QuameTia.FreeExamDetails.SelectAllFreeExamDetailsDT(1, int.MaxValue, String.Empty, true, ID);
            report.RegData("SelectAllFreeExamDetails", SelectAllFreeExamDetails);

            System.Data.DataTable SelectPub_Branch = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", SelectPub_Branch);

            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }

        [Authorize(Roles = "Branch")]
        public ActionResult AdviceList(string Keyword = "", string ContactType = "", string SupervisorID = "0", string MarketingTypeID = "0", string DepartmentID = "0" , string UserID = "0" , string StatusID = "0" , string FromDate = "" , string ToDate = "" , string ReportID = "0")
        {
            ViewBag.GetReport = "GetAdviceListReport";
            if (ReportID != "0")
            {
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            }

            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Lists advice contacts of the cookie's branch with optional filters. A filter ID of "0"
        /// or an empty ContactType or date means no filter, and that filter goes to the query as
        /// null.
        /// </summary>
        public ActionResult GetAdviceListReport(string Keyword = "", string ContactType = "", string SupervisorID = "0", string MarketingTypeID = "0", string DepartmentID = "0", string UserID = "0", string StatusID = "0", string FromDate = "", string ToDate = "" ,string ReportID = "0")
        {
            long CompanyID = 0, BranchID = 0;
            var User = Request.Cookies["Solmedex"];

            if (User != null)
            {
                System.Web.HttpCookie MyCookie = CookieSecurityProvider.Decrypt(User);
                if (!String.IsNullOrEmpty(MyCookie["CompanyID"]))
                {
                    CompanyID = long.Parse(MyCookie["CompanyID"]);
                }

                if (!String.IsNullOrEmpty(MyCookie["BranchID"]))
                {
                    BranchID = long.Parse(MyCookie["BranchID"]);
                }
            }

            Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();

            if (ReportID == "0")
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/AdviceList.mrt"));
            }
            else
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));
            }

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            var AdvKeyword = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
            long? AdvSupervisorID = null;
            long? AdvMarketingTypeID = null;
            long? AdvDepartmentID = null;
            long? AdvUserID = null;
            long? AdvStatusID = null;
            byte? AdvContactType = null;

            DateTime? AdvFromDate = null;
            DateTime? AdvToDate = null;

            // Each value other than the default must parse, as a long or, for ContactType, a byte.
            // Otherwise the request fails with an exception.
            if (SupervisorID != "0") { AdvSupervisorID = long.Parse(SupervisorID); }
            if (MarketingTypeID != "0") { AdvMarketingTypeID = long.Parse(MarketingTypeID); }
            if (DepartmentID != "0") { AdvDepartmentID = long.Parse(DepartmentID); }
            if (UserID != "0") { AdvUserID = long.Parse(UserID); }
            if (StatusID != "0") { AdvStatusID = long.Parse(StatusID); }
            if (ContactType != "") { AdvContactType = byte.Parse(ContactType); }

            // ToDate is given the time 23:59:59.996, so contacts later on that day still fall
            // inside the range. FromDate is converted without time arguments.
            if (FromDate != "") { AdvFromDate = QuameTia.GlobalFunctions.ConvertPersianDate(FromDate); }
            if (ToDate != "") { AdvToDate = QuameTia.GlobalFunctions.ConvertPersianDateTime(ToDate, 23, 59, 59, 996); }

            // The branch comes from the cookie and page size int.MaxValue returns all rows. The
            // two literal nulls and the true are fixed for every call.
            System.Data.DataTable SelectAllAdv_Contact = QuameTia.Adv_Contact.SelectAllAdv_ContactDT(1, int.MaxValue, BranchID, AdvKeyword, AdvContactType , AdvSupervisorID, null, AdvMarketingTypeID, AdvDepartmentID, AdvUserID, null, null, AdvStatusID, true, AdvFromDate, AdvToDate);
            report.RegData("SelectAllAdv_Contact", SelectAllAdv_Contact);

            System.Data.DataTable SelectPub_Branch = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", SelectPub_Branch);

            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// Page action for the class registration report; of its parameters, only ReportID is read
        /// here.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult ClassRegistration(long ID = 0, string Canceled = "True", string ReportID = "0")
        {
            ViewBag.GetReport = "GetClassRegistrationReport";
            if (ReportID != "0")
            {
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            }

            return View("~/Views/Report.cshtml");
        }
    }
}
