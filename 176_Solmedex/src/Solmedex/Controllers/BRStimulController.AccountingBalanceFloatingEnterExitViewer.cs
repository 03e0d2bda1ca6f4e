/*
 * Builds Stimulsoft reports for the accounting balance, floating-account and attendance screens,
 * and provides the viewer's shared event, export and print endpoints. Each Get...Report action
 * reads company, branch and year ids from the decrypted cookie and loads that company's .mrt
 * template. It then removes the template's stored connections and turns the viewer's posted form
 * values into nullable filters. It registers the query table and the branch row, synchronizes the
 * dictionary and returns the report to the viewer. Page actions only render the shared report view
 * and name their data action. Later viewer calls reach ViewerEvent, ExportReport, PrintReport or
 * PrintReportEn, which fetch the report already built.
 */
using Newtonsoft.Json;
using QuameTia;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public partial class BRStimulController : Controller
    {
        #region Viewer
        //Accounting
        public ActionResult GetAccountingBalanceReport()
        {
            // All three ids stay 0 when the cookie or a key is absent, so such a request loads
            // templates from the Mrt/0 folder and queries branch and year 0; a present but
            // non-numeric value makes long.Parse throw.
            long CompanyID = 0;
            long BranchID = 0;
            long YearID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                // The decrypted cookie is read by key, and only non-empty values are parsed.
                HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(aCookie["CompanyID"]))
                    CompanyID = long.Parse(aCookie["CompanyID"]);
                if (!string.IsNullOrEmpty(aCookie["BranchID"]))
                    BranchID = long.Parse(aCookie["BranchID"]);
                if (!string.IsNullOrEmpty(aCookie["YearID"]))
                    YearID = long.Parse(aCookie["YearID"]);
            }
            // Every key read below is expected in the posted form: an absent key gives null, which
            // passes the "0" or "" checks and reaches Parse.
            NameValueCollection parameters = StiMvcViewer.GetFormValues();
            var report = new Stimulsoft.Report.StiReport();
            // Report_Plan picks the template, so plan "3" loads Balance3.mrt from
            // ~/Mrt/{CompanyID}/BRStimul/; MapBRStimulTemplatePath turns a name that resolves
            // outside that folder into a 404.
            report.Load(MapBRStimulTemplatePath("~/Mrt/" + CompanyID + "/BRStimul/", "Balance" + parameters["Report_Plan"] + ".mrt"));
            // Clearing the template's stored databases and data sources leaves the tables
            // registered with RegData below as the report's only data.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // Id filters use "0" for no selection, which is passed on as null; any other value
            // must parse as a long.
            long? Class_Department_Ref = null;
            if (parameters["Class_Department_Ref"] != "0")
                Class_Department_Ref = long.Parse(parameters["Class_Department_Ref"]);

            long? Class_Term_Ref = null;
            if (parameters["Class_Term_Ref"] != "0")
                Class_Term_Ref = long.Parse(parameters["Class_Term_Ref"]);

            long? Class_ClassType_Ref = null;
            if (parameters["Class_ClassType_Ref"] != "0")
                Class_ClassType_Ref = long.Parse(parameters["Class_ClassType_Ref"]);

            long? Class_Course_Ref = null;
            if (parameters["Class_Course_Ref"] != "0")
                Class_Course_Ref = long.Parse(parameters["Class_Course_Ref"]);

            long? Course_CourseGroup_Ref = null;
            if (parameters["Course_CourseGroup_Ref"] != "0")
                Course_CourseGroup_Ref = long.Parse(parameters["Course_CourseGroup_Ref"]);

            long? DocumentDtl_Class_Ref = null;
            if (parameters["DocumentDtl_Class_Ref"] != "0")
                DocumentDtl_Class_Ref = long.Parse(parameters["DocumentDtl_Class_Ref"]);

            // Text and numeric range filters use the empty string rather than "0" for no
            // selection; the charge place is passed on as text without parsing.
            string DocumentDtl_ChargePlace_Ref = null;
            if (parameters["DocumentDtl_ChargePlace_Ref"] != "")
                DocumentDtl_ChargePlace_Ref = parameters["DocumentDtl_ChargePlace_Ref"];

            int? Document_NumberFrom = null;
            if (parameters["Document_NumberFrom"] != "")
                Document_NumberFrom = int.Parse(parameters["Document_NumberFrom"]);

            int? Document_NumberTo = null;
            if (parameters["Document_NumberTo"] != "")
                Document_NumberTo = int.Parse(parameters["Document_NumberTo"]);

            // Dates arrive as Persian calendar text and are converted to DateTime before querying.
            DateTime? Document_DateFrom = null;
            if (parameters["Document_DateFrom"] != "")
                Document_DateFrom = GlobalFunctions.ConvertPersianDate(parameters["Document_DateFrom"]);

            DateTime? Document_DateTo = null;
            // The end date gets the time parts 23, 59, 59, 996, so the upper bound covers the
            // whole last day instead of stopping at its midnight.
            if (parameters["Document_DateTo"] != "")
                Document_DateTo = GlobalFunctions.ConvertPersianDateTime(parameters["Document_DateTo"], 23, 59, 59, 996);

            // Each code level from Coll through Joz4 has its own optional from/to pair, so either
            // end of any range can be left open; int.Parse throws on non-numeric or out-of-range
            // text.
            int? Coding_CollFrom = null;
            if (parameters["Coding_CollFrom"] != "")
                Coding_CollFrom = int.Parse(parameters["Coding_CollFrom"]);

            int? Coding_CollTo = null;
            if (parameters["Coding_CollTo"] != "")
                Coding_CollTo = int.Parse(parameters["Coding_CollTo"]);

            int? Coding_MoinFrom = null;
            if (parameters["Coding_MoinFrom"] != "")
                Coding_MoinFrom = int.Parse(parameters["Coding_MoinFrom"]);

            int? Coding_MoinTo = null;
            if (parameters["Coding_MoinTo"] != "")
                Coding_MoinTo = int.Parse(parameters["Coding_MoinTo"]);

            int? Coding_Joz1From = null;
            if (parameters["Coding_Joz1From"] != "")
                Coding_Joz1From = int.Parse(parameters["Coding_Joz1From"]);

            int? Coding_Joz1To = null;
            if (parameters["Coding_Joz1To"] != "")
                Coding_Joz1To = int.Parse(parameters["Coding_Joz1To"]);

            int? Coding_Joz2From = null;
            if (parameters["Coding_Joz2From"] != "")
                Coding_Joz2From = int.Parse(parameters["Coding_Joz2From"]);

            int? Coding_Joz2To = null;
            if (parameters["Coding_Joz2To"] != "")
                Coding_Joz2To = int.Parse(parameters["Coding_Joz2To"]);

            int? Coding_Joz3From = null;
            if (parameters["Coding_Joz3From"] != "")
                Coding_Joz3From = int.Parse(parameters["Coding_Joz3From"]);

            int? Coding_Joz3To = null;
            if (parameters["Coding_Joz3To"] != "")
                Coding_Joz3To = int.Parse(parameters["Coding_Joz3To"]);

            int? Coding_Joz4From = null;
            if (parameters["Coding_Joz4From"] != "")
                Coding_Joz4From = int.Parse(parameters["Coding_Joz4From"]);

            int? Coding_Joz4To = null;
            if (parameters["Coding_Joz4To"] != "")
                Coding_Joz4To = int.Parse(parameters["Coding_Joz4To"]);

            // Checkboxes post "on" only when ticked; any other value, including a missing key,
            // reads as false.
            bool Document_Begin = parameters["Document_Begin"] == "on";
            bool Document_Finish = parameters["Document_Finish"] == "on";

            // Page 1 with a page size of int.MaxValue makes the paged query return every matching
            // row in one call.
            const int CurrentPageNum = 1;
            const int PageSize = int.MaxValue;

            // The debt and demand totals below are computed from this same table, so they match
            // the rows the report shows.
            DataTable dt1 = AccountingReport.SelectAllAccountingBalanceDT(CurrentPageNum, PageSize, YearID, BranchID, Class_Department_Ref, Class_Term_Ref, Class_ClassType_Ref, Class_Course_Ref, Course_CourseGroup_Ref, DocumentDtl_Class_Ref, DocumentDtl_ChargePlace_Ref, Document_NumberFrom, Document_NumberTo, Document_DateFrom, Document_DateTo, Coding_CollFrom, Coding_CollTo, Coding_MoinFrom, Coding_MoinTo, Coding_Joz1From, Coding_Joz1To, Coding_Joz2From, Coding_Joz2To, Coding_Joz3From, Coding_Joz3To, Coding_Joz4From, Coding_Joz4To, Document_Begin, Document_Finish);
            report.RegData("SelectAllAccountingBalance", dt1);

            // بستانکار و بدهکاران
            string columnGroup = "Coding_CodeColl";
            // The plan number chooses the code column that groups the totals, in step with the
            // template picked from the same Report_Plan; values outside 1 to 6 keep the
            // Coding_CodeColl default.
            switch (parameters["Report_Plan"])
            {
                case "1":
                    columnGroup = "Coding_CodeColl";
                    break;
                case "2":
                    columnGroup = "Coding_CodeMoin";
                    break;
                case "3":
                    columnGroup = "Coding_CodeJoz1";
                    break;
                case "4":
                    columnGroup = "Coding_CodeJoz2";
                    break;
                case "5":
                    columnGroup = "Coding_CodeJoz3";
                    break;
                case "6":
                    columnGroup = "Coding_CodeJoz4";
                    break;
            }
            // Rows are grouped by that code and each group's DocumentDtl_Price is summed; the
            // query is lazy, so each of the two totals below re-runs the grouping over dt1.
            var debtdemand = dt1.Rows.OfType<DataRow>()
                .GroupBy(r => r[columnGroup])
                .Select(g => new { Key = g.Key, Data = g.Sum(x => Convert.ToDecimal(x["DocumentDtl_Price"])) });
            // Groups with a positive net go to debt and negative ones, negated, to demand; zero
            // groups go to neither. Example: groups netting 300 and -400 give debt "300" and
            // demand "400", both formatted N0 (group separators, no decimals).
            report.Dictionary.Variables["debt"].Value = debtdemand.Where(x => x.Data > 0).Sum(y => y.Data).ToString("N0");
            report.Dictionary.Variables["demand"].Value = (debtdemand.Where(x => x.Data < 0).Sum(y => y.Data) * -1).ToString("N0");

            // Every report in this controller also registers the branch row looked up by the
            // cookie's BranchID.
            DataTable dt6 = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dt6);

            // Synchronize builds the dictionary's data sources from the registered tables, so it
            // must follow every RegData call.
            report.Dictionary.Synchronize();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            // ExportReport and the print actions later fetch this same report back from the viewer
            // with GetReportObject.
            return StiMvcViewer.GetReportResult(report);
        }

        [Authorize(Roles = "Branch")]
        public ActionResult AccountingFloating(string Tafsily_Code = "", string Document_DateFrom = "", string Document_DateTo = "", string Document_Begin = "", string Document_Finish = "", string Document_ProfitLoss = "")
        {
            // ViewBag.GetReport names the action, here GetAccountingFloatingReport, that builds
            // the report for the shared view.
            ViewBag.GetReport = "GetAccountingFloatingReport";
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Follows the same load, filter, register and synchronize order as
        /// GetAccountingBalanceReport, with the fixed Floating.mrt template and a smaller filter
        /// set.
        /// </summary>
        public ActionResult GetAccountingFloatingReport()
        {
            long CompanyID = 0;
            long BranchID = 0;
            long YearID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(aCookie["CompanyID"]))
                    CompanyID = long.Parse(aCookie["CompanyID"]);
                if (!string.IsNullOrEmpty(aCookie["BranchID"]))
                    BranchID = long.Parse(aCookie["BranchID"]);
                if (!string.IsNullOrEmpty(aCookie["YearID"]))
                    YearID = long.Parse(aCookie["YearID"]);
            }
            NameValueCollection parameters = StiMvcViewer.GetFormValues();
            var report = new Stimulsoft.Report.StiReport();
            // The template name holds no form input, so it is mapped directly rather than through
            // MapBRStimulTemplatePath.
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/Floating.mrt"));
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // Tafsily_Code must be empty or an int; int.Parse throws on other text or on values
            // beyond the int range.
            int? Tafsily_Code = null;
            if (parameters["Tafsily_Code"] != "")
                Tafsily_Code = int.Parse(parameters["Tafsily_Code"]);

            DateTime? Document_DateFrom = null;
            if (parameters["Document_DateFrom"] != "")
                Document_DateFrom = GlobalFunctions.ConvertPersianDate(parameters["Document_DateFrom"]);

            DateTime? Document_DateTo = null;
            if (parameters["Document_DateTo"] != "")
                Document_DateTo = GlobalFunctions.ConvertPersianDateTime(parameters["Document_DateTo"], 23, 59, 59, 996);

            bool Document_Begin = parameters["Document_Begin"] == "on";
            bool Document_Finish = parameters["Document_Finish"] == "on";
            // Document_ProfitLoss is a third checkbox flag that only this report passes to its
            // query.
            bool Document_ProfitLoss = parameters["Document_ProfitLoss"] == "on";

            const int CurrentPageNum = 1;
            const int PageSize = int.MaxValue;

            DataTable dt1 = AccountingReport.SelectAllAccountingFloatingDT(CurrentPageNum, PageSize, YearID, BranchID, Tafsily_Code, Document_DateFrom, Document_DateTo, Document_Begin, Document_Finish, Document_ProfitLoss);
            report.RegData("SelectAllAccountingFloating", dt1);

            DataTable dt6 = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dt6);


            report.Dictionary.Synchronize();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }

        #endregion
        [Authorize(Roles = "Branch")]
        public ActionResult EnterExitApp(string Attendance_Customer_Ref = "0", string Attendance_BeginDate = "", string Attendance_EndDate = "")
        {
            ViewBag.GetReport = "GetEnterExitAppReport";
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Takes no year id; attendance rows are selected by company and branch, with an optional
        /// customer and date range.
        /// </summary>
        public ActionResult GetEnterExitAppReport()
        {
            long CompanyID = 0;
            long BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(aCookie["CompanyID"]))
                    CompanyID = long.Parse(aCookie["CompanyID"]);
                if (!string.IsNullOrEmpty(aCookie["BranchID"]))
                    BranchID = long.Parse(aCookie["BranchID"]);
            }
            NameValueCollection parameters = StiMvcViewer.GetFormValues();
            var report = new Stimulsoft.Report.StiReport();
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/EnterExitApp.mrt"));
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // The customer filter uses "0" for none, while the two dates below use the empty
            // string.
            long? Attendance_Customer_Ref = null;
            if (parameters["Attendance_Customer_Ref"] != "0")
                Attendance_Customer_Ref = long.Parse(parameters["Attendance_Customer_Ref"]);

            DateTime? Attendance_BeginDate = null;
            if (parameters["Attendance_BeginDate"] != "")
                Attendance_BeginDate = GlobalFunctions.ConvertPersianDate(parameters["Attendance_BeginDate"]);

            DateTime? Attendance_EndDate = null;
            if (parameters["Attendance_EndDate"] != "")
                Attendance_EndDate = GlobalFunctions.ConvertPersianDateTime(parameters["Attendance_EndDate"], 23, 59, 59, 996);

            DataTable dt1 = App_Attendance.SelectAllApp_AttendanceReportDT(CompanyID, BranchID, Attendance_Customer_Ref, Attendance_BeginDate, Attendance_EndDate);
            report.RegData("SelectAllApp_AttendanceReport", dt1);

            DataTable dt6 = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dt6);


            report.Dictionary.Synchronize();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }

        public ActionResult ExportReport()
        {
            // GetReportObject returns the report built by the last Get...Report call, so export
            // works for whichever report the viewer holds.
            return StiMvcViewer.ExportReportResult(StiMvcViewer.GetReportObject());
        }

        /// <summary>
        /// Resolves fileName under folder and refuses any result outside it. The trailing separator
        /// on baseDir matters: without it, a sibling folder such as BRStimulX would also start with
        /// ...BRStimul and pass. A name like x/../../y.mrt resolves above baseDir and fails the
        /// comparison, which ignores case.
        /// </summary>
        private string MapBRStimulTemplatePath(string folder, string fileName)
        {
            string baseDir = Path.GetFullPath(Server.MapPath(folder)).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(Path.Combine(baseDir, fileName));
            if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                throw new HttpException(404, "Report template not found.");
            return fullPath;
        }

        public ActionResult ViewerEvent()
        {
            // Answers the viewer's own requests for the report it holds.
            return StiMvcViewer.ViewerEventResult();
        }

        public ActionResult PrintReport()
        {
            // Reads paper size and orientation from the first page, so the report needs at least
            // one page; PrintReportStream wraps the response output with these values and the
            // language code "fa" before the print result is written through it.
            StiReport report = StiMvcViewer.GetReportObject();

            string PageSize = report.Pages[0].PaperSize.ToString();
            string PageOrientation = report.Pages[0].Orientation.ToString();

            //create a new stream for print operations
            Response.Filter = new PrintReportStream(Response.Filter, PageSize, PageOrientation, "fa");
            return StiMvcViewer.PrintReportResult();
        }
        /// <summary>
        /// Same steps as PrintReport but passes "en" as the language code to PrintReportStream.
        /// </summary>
        public ActionResult PrintReportEn()
        {
            StiReport report = StiMvcViewer.GetReportObject();

            string PageSize = report.Pages[0].PaperSize.ToString();
            string PageOrientation = report.Pages[0].Orientation.ToString();

            //create a new stream for print operations
            Response.Filter = new PrintReportStream(Response.Filter, PageSize, PageOrientation, "en");
            return StiMvcViewer.PrintReportResult();
        }
    }


}
