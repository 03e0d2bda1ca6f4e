/*
 * Three report endpoints (remain, balance and floating) each build a Stimulsoft report from one
 * shared pattern. Each reads the company and year ids from the encrypted session cookie and loads
 * a per-company .mrt template. It turns the viewer's form values into nullable filters, where "0"
 * or an empty string means no filter. It then registers a query result plus the company header
 * table and returns the viewer result. AccountingBalance and AccountingFloating only render the
 * shared Report view, naming the Get… action that produces the data; the balance builder also
 * computes debt and demand totals in code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuameTia;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Mvc;

namespace Solmedex.Controllers
{
    public partial class CRStimulController : Controller
    {
        /// <summary>
        /// Resolves a template name inside a folder and refuses any name that resolves outside it.
        /// For example, "Remain1.mrt" stays under the folder, while a plan value containing "..\"
        /// resolves above it and ends the request with HTTP 400.
        /// </summary>
        private string GetReportFilePath(string folder, string fileName)
        {
            // GetFullPath normalises the mapped folder so the later prefix check compares two
            // canonical absolute paths.
            string baseDir = Path.GetFullPath(Server.MapPath(folder));
            // The trailing separator matters. Without it, a sibling folder whose name merely
            // begins with this folder's name would also pass the StartsWith test.
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
                baseDir += Path.DirectorySeparatorChar;
            // Combine followed by GetFullPath collapses any "." or ".." segments in fileName
            // before the containment check runs.
            string fullPath = Path.GetFullPath(Path.Combine(baseDir, fileName));
            // The comparison ignores case, so a path that differs from baseDir only in letter case
            // still counts as inside the folder.
            if (!fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                throw new HttpException(400, "Invalid report plan");
            return fullPath;
        }

        /// <summary>
        /// Builds the remain report. The Report_Plan form value picks the template
        /// Remain{plan}.mrt, and Remain_Status is passed through to the query.
        /// </summary>
        public ActionResult GetAccountingRemainReport()
        {
            //فیلترها       
            long CompanyID = 0,
                YearID = 0;
            // Without the cookie, both ids stay 0. The template is then looked up under
            // "~/Mrt/0/CRStimul/", and the query receives a year id of 0.
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                // A cookie value that is present but not numeric makes long.Parse throw, so the
                // request fails instead of falling back to 0.
                if (!string.IsNullOrEmpty(myCookie["CompanyID"])) CompanyID = long.Parse(myCookie["CompanyID"]);
                if (!string.IsNullOrEmpty(myCookie["YearID"])) YearID = long.Parse(myCookie["YearID"]);
            }


            // All filters below come from the viewer's posted form values rather than from action
            // parameters, and they are read by fixed key names.
            var values = Stimulsoft.Report.Mvc.StiMvcViewer.GetFormValues();
            // بارگزاری گزارش
            var report = new StiReport();
            // CompanyID chooses the template folder, and Report_Plan is concatenated into the file
            // name. GetReportFilePath keeps the result inside that folder.
            report.Load(GetReportFilePath("~/Mrt/" + CompanyID + "/CRStimul/", "Remain" + values["Report_Plan"] + ".mrt"));
            // در صورت جایگزینی داده های گزارش ، ایجاد یک نمونه جدید از گزارش به صورت خودکار توسط گزارش گیر انجام می شود. بنابراین لازم است اتصال مجدد انجام شود.
            report.Dictionary.Databases.Clear();
            // Removing the template's own connections and sources leaves only the tables
            // registered below through RegData as the report's data.
            report.Dictionary.DataSources.Clear();


            // Id filters use "0" as the no-filter value and become null. Any other value must
            // parse as a long, or a FormatException ends the request.
            long? Document_Branch_Ref = null;
            if (values["Document_Branch_Ref"] != "0")
                Document_Branch_Ref = long.Parse(values["Document_Branch_Ref"]);
            long? Class_Department_Ref = null;
            if (values["Class_Department_Ref"] != "0")
                Class_Department_Ref = long.Parse(values["Class_Department_Ref"]);
            long? Class_Term_Ref = null;
            if (values["Class_Term_Ref"] != "0")
                Class_Term_Ref = long.Parse(values["Class_Term_Ref"]);
            long? Class_ClassType_Ref = null;
            if (values["Class_ClassType_Ref"] != "0")
                Class_ClassType_Ref = long.Parse(values["Class_ClassType_Ref"]);
            long? Class_Course_Ref = null;
            if (values["Class_Course_Ref"] != "0")
                Class_Course_Ref = long.Parse(values["Class_Course_Ref"]);
            long? Course_CourseGroup_Ref = null;
            if (values["Course_CourseGroup_Ref"] != "0")
                Course_CourseGroup_Ref = long.Parse(values["Course_CourseGroup_Ref"]);
            long? DocumentDtl_Class_Ref = null;
            if (values["DocumentDtl_Class_Ref"] != "0")
                DocumentDtl_Class_Ref = long.Parse(values["DocumentDtl_Class_Ref"]);
            // The charge place filter is kept as text. Only an empty string means no filter, and
            // the value is not parsed.
            string DocumentDtl_ChargePlace_Ref = null;
            if (values["DocumentDtl_ChargePlace_Ref"] != "")
                DocumentDtl_ChargePlace_Ref = values["DocumentDtl_ChargePlace_Ref"];
            // Number and code range bounds use an empty string as "unbounded". Each bound is
            // parsed on its own, so one side of a range can be set without the other.
            int? Document_NumberFrom = null;
            if (values["Document_NumberFrom"] != "")
                Document_NumberFrom = int.Parse(values["Document_NumberFrom"]);
            int? Document_NumberTo = null;
            if (values["Document_NumberTo"] != "")
                Document_NumberTo = int.Parse(values["Document_NumberTo"]);
            DateTime? Document_DateFrom = null;
            if (values["Document_DateFrom"] != "")
                Document_DateFrom = GlobalFunctions.ConvertPersianDate(values["Document_DateFrom"]);
            DateTime? Document_DateTo = null;
            // The To date is given the time 23:59:59.996, so records from any moment of that last
            // day still fall within the range.
            if (values["Document_DateTo"] != "")
                Document_DateTo = GlobalFunctions.ConvertPersianDateTime(values["Document_DateTo"], 23, 59, 59, 996);
            int? Code_CollFrom = null;
            if (values["Coding_CollFrom"] != "")
                Code_CollFrom = int.Parse(values["Coding_CollFrom"]);
            int? Code_CollTo = null;
            if (values["Coding_CollTo"] != "")
                Code_CollTo = int.Parse(values["Coding_CollTo"]);
            int? Coding_MoinFrom = null;
            if (values["Coding_MoinFrom"] != "")
                Coding_MoinFrom = int.Parse(values["Coding_MoinFrom"]);
            int? Coding_MoinTo = null;
            if (values["Coding_MoinTo"] != "")
                Coding_MoinTo = int.Parse(values["Coding_MoinTo"]);
            int? Coding_Joz1From = null;
            if (values["Coding_Joz1From"] != "")
                Coding_Joz1From = int.Parse(values["Coding_Joz1From"]);
            int? Coding_Joz1To = null;
            if (values["Coding_Joz1To"] != "")
                Coding_Joz1To = int.Parse(values["Coding_Joz1To"]);
            int? Coding_Joz2From = null;
            if (values["Coding_Joz2From"] != "")
                Coding_Joz2From = int.Parse(values["Coding_Joz2From"]);
            int? Coding_Joz2To = null;
            if (values["Coding_Joz2To"] != "")
                Coding_Joz2To = int.Parse(values["Coding_Joz2To"]);
            int? Coding_Joz3From = null;
            if (values["Coding_Joz3From"] != "")
                Coding_Joz3From = int.Parse(values["Coding_Joz3From"]);
            int? Coding_Joz3To = null;
            if (values["Coding_Joz3To"] != "")
                Coding_Joz3To = int.Parse(values["Coding_Joz3To"]);
            int? Coding_Joz4From = null;
            if (values["Coding_Joz4From"] != "")
                Coding_Joz4From = int.Parse(values["Coding_Joz4From"]);
            int? Coding_Joz4To = null;
            if (values["Coding_Joz4To"] != "")
                Coding_Joz4To = int.Parse(values["Coding_Joz4To"]);

            // HTML checkboxes post "on" when ticked and nothing when cleared, so any other value,
            // including a missing one, gives false.
            bool Document_Begin = values["Document_Begin"] == "on";
            bool Document_Finish = values["Document_Finish"] == "on";
            // Row 1 with int.MaxValue rows per page asks the paged query for every row in a single
            // page.
            // The year id, not the company id, is what the query receives as its session company.
            DataTable dtRemain = AccountingReport.SelectAllAccountingRemainDT(1,
                int.MaxValue,
                YearID,
                Document_Branch_Ref,
                Class_Department_Ref,
                Class_Term_Ref,
                Class_ClassType_Ref,
                Class_Course_Ref,
                Course_CourseGroup_Ref,
                DocumentDtl_Class_Ref,
                DocumentDtl_ChargePlace_Ref,
                Document_NumberFrom,
                Document_NumberTo,
                Document_DateFrom,
                Document_DateTo,
                Code_CollFrom,
                Code_CollTo,
                Coding_MoinFrom,
                Coding_MoinTo,
                Coding_Joz1From,
                Coding_Joz1To,
                Coding_Joz2From,
                Coding_Joz2To,
                Coding_Joz3From,
                Coding_Joz3To,
                Coding_Joz4From,
                Coding_Joz4To,
                Document_Begin,
                Document_Finish,
                byte.Parse(values["Remain_Status"]));
            // The registered name must match the data source name the template's bands use,
            // because the template's own sources were cleared above.
            report.RegData("SelectAllAccountingRemain", dtRemain);

            // The company table is looked up by CompanyID, not YearID, and is registered under its
            // own name for the report header.
            DataTable dtCompany = Pub_Company.SelectPub_CompanyDT(CompanyID);
            report.RegData("SelectPub_Company", dtCompany);

            // همگام سازی متغیرها در گزارش
            report.Dictionary.Synchronize();
            // Removing the raw path and query from the full URL leaves only the scheme, host and
            // port. The template receives this as RootUrl.
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            // The variable is assigned after Synchronize, because Synchronize rebuilds the
            // dictionary from the registered data and the template.
            return StiMvcViewer.GetReportResult(report);
        }




        /// <summary>
        /// Only users in the Company role reach this action. The filter parameters are bound here
        /// but not used in the body.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult AccountingBalance(string Document_Branch_Ref = "0",
           string Class_Department_Ref = "0",
           string Class_Term_Ref = "0",
           string Class_ClassType_Ref = "0",
           string Class_Course_Ref = "0",
           string Course_CourseGroup_Ref = "0",
           String DocumentDtl_Class_Ref = "0",
           String DocumentDtl_ChargePlace_Ref = "",
           String Document_NumberFrom = "",
           String Document_NumberTo = "",
           String Document_DateFrom = "",
           String Document_DateTo = "",
           String Code_CollFrom = "",
           String Code_CollTo = "",
           String Coding_MoinFrom = "",
           String Coding_MoinTo = "",
           String Coding_Joz1From = "",
           String Coding_Joz1To = "",
           String Coding_Joz2From = "",
           String Coding_Joz2To = "",
           String Coding_Joz3From = "",
           String Coding_Joz3To = "",
           String Coding_Joz4From = "",
           String Coding_Joz4To = "",
           String Document_Begin = "",
           String Document_Finish = "",
           string Report_Plan = "0"
            )
        {
            // The shared Report view reads this name to know which action to call for the report
            // data, here GetAccountingBalanceReport.
            ViewBag.GetReport = "GetAccountingBalanceReport";
            return View("~/Views/Report.cshtml");
        }

        //GetAccountingBalanceReport
        public ActionResult GetAccountingBalanceReport()
        {
            //فیلترها       
            long 
                CompanyID = 0,
                YearID = 0;
            // The cookie handling matches the remain report, including the fallback to 0 when the
            // cookie is missing.
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(myCookie["CompanyID"])) CompanyID = long.Parse(myCookie["CompanyID"]);
                if (!string.IsNullOrEmpty(myCookie["YearID"])) YearID = long.Parse(myCookie["YearID"]);
            }


            var values = Stimulsoft.Report.Mvc.StiMvcViewer.GetFormValues();
            // بارگزاری گزارش
            var report = new StiReport();
            // The same Report_Plan value that picks Balance{plan}.mrt also selects the grouping
            // column further down, so the template and the totals must agree on the level.
            report.Load(GetReportFilePath("~/Mrt/" + CompanyID + "/CRStimul/", "Balance" + values["Report_Plan"] + ".mrt"));
            // در صورت جایگزینی داده های گزارش ، ایجاد یک نمونه جدید از گزارش به صورت خودکار توسط گزارش گیر انجام می شود. بنابراین لازم است اتصال مجدد انجام شود.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();


            // Filter parsing matches the remain builder key for key, except that there is no
            // Remain_Status value here.
            long? Document_Branch_Ref = null;
            if (values["Document_Branch_Ref"] != "0")
                Document_Branch_Ref = long.Parse(values["Document_Branch_Ref"]);
            long? Class_Department_Ref = null;
            if (values["Class_Department_Ref"] != "0")
                Class_Department_Ref = long.Parse(values["Class_Department_Ref"]);
            long? Class_Term_Ref = null;
            if (values["Class_Term_Ref"] != "0")
                Class_Term_Ref = long.Parse(values["Class_Term_Ref"]);
            long? Class_ClassType_Ref = null;
            if (values["Class_ClassType_Ref"] != "0")
                Class_ClassType_Ref = long.Parse(values["Class_ClassType_Ref"]);
            long? Class_Course_Ref = null;
            if (values["Class_Course_Ref"] != "0")
                Class_Course_Ref = long.Parse(values["Class_Course_Ref"]);
            long? Course_CourseGroup_Ref = null;
            if (values["Course_CourseGroup_Ref"] != "0")
                Course_CourseGroup_Ref = long.Parse(values["Course_CourseGroup_Ref"]);
            long? DocumentDtl_Class_Ref = null;
            if (values["DocumentDtl_Class_Ref"] != "0")
                DocumentDtl_Class_Ref = long.Parse(values["DocumentDtl_Class_Ref"]);
            string DocumentDtl_ChargePlace_Ref = null;
            if (values["DocumentDtl_ChargePlace_Ref"] != "")
                DocumentDtl_ChargePlace_Ref = values["DocumentDtl_ChargePlace_Ref"];
            int? Document_NumberFrom = null;
            if (values["Document_NumberFrom"] != "")
                Document_NumberFrom = int.Parse(values["Document_NumberFrom"]);
            int? Document_NumberTo = null;
            if (values["Document_NumberTo"] != "")
                Document_NumberTo = int.Parse(values["Document_NumberTo"]);
            DateTime? Document_DateFrom = null;
            if (values["Document_DateFrom"] != "")
                Document_DateFrom = GlobalFunctions.ConvertPersianDate(values["Document_DateFrom"]);
            DateTime? Document_DateTo = null;
            if (values["Document_DateTo"] != "")
                Document_DateTo = GlobalFunctions.ConvertPersianDateTime(values["Document_DateTo"], 23, 59, 59, 996);
            int? Coding_CollFrom = null;
            if (values["Coding_CollFrom"] != "")
                Coding_CollFrom = int.Parse(values["Coding_CollFrom"]);
            int? Coding_CollTo = null;
            if (values["Coding_CollTo"] != "")
                Coding_CollTo = int.Parse(values["Coding_CollTo"]);
            int? Coding_MoinFrom = null;
            if (values["Coding_MoinFrom"] != "")
                Coding_MoinFrom = int.Parse(values["Coding_MoinFrom"]);
            int? Coding_MoinTo = null;
            if (values["Coding_MoinTo"] != "")
                Coding_MoinTo = int.Parse(values["Coding_MoinTo"]);
            int? Coding_Joz1From = null;
            if (values["Coding_Joz1From"] != "")
                Coding_Joz1From = int.Parse(values["Coding_Joz1From"]);
            int? Coding_Joz1To = null;
            if (values["Coding_Joz1To"] != "")
                Coding_Joz1To = int.Parse(values["Coding_Joz1To"]);
            int? Coding_Joz2From = null;
            if (values["Coding_Joz2From"] != "")
                Coding_Joz2From = int.Parse(values["Coding_Joz2From"]);
            int? Coding_Joz2To = null;
            if (values["Coding_Joz2To"] != "")
                Coding_Joz2To = int.Parse(values["Coding_Joz2To"]);
            int? Coding_Joz3From = null;
            if (values["Coding_Joz3From"] != "")
                Coding_Joz3From = int.Parse(values["Coding_Joz3From"]);
            int? Coding_Joz3To = null;
            if (values["Coding_Joz3To"] != "")
                Coding_Joz3To = int.Parse(values["Coding_Joz3To"]);
            int? Coding_Joz4From = null;
            if (values["Coding_Joz4From"] != "")
                Coding_Joz4From = int.Parse(values["Coding_Joz4From"]);
            int? Coding_Joz4To = null;
            if (values["Coding_Joz4To"] != "")
                Coding_Joz4To = int.Parse(values["Coding_Joz4To"]);

            // The two flags arrive as checkbox values and are passed last to the balance query.
            bool Document_Begin = values["Document_Begin"] == "on";
            bool Document_Finish = values["Document_Finish"] == "on";
            // As in the remain report, page 1 with int.MaxValue rows per page returns the whole
            // result, and the year id is passed in the session position.
            DataTable dtBalance = AccountingReport.SelectAllAccountingBalanceDT(1,
                int.MaxValue,
                YearID,
                Document_Branch_Ref,
                Class_Department_Ref,
                Class_Term_Ref,
                Class_ClassType_Ref,
                Class_Course_Ref,
                Course_CourseGroup_Ref,
                DocumentDtl_Class_Ref,
                DocumentDtl_ChargePlace_Ref,
                Document_NumberFrom,
                Document_NumberTo,
                Document_DateFrom,
                Document_DateTo,
                Coding_CollFrom,
                Coding_CollTo,
                Coding_MoinFrom,
                Coding_MoinTo,
                Coding_Joz1From,
                Coding_Joz1To,
                Coding_Joz2From,
                Coding_Joz2To,
                Coding_Joz3From,
                Coding_Joz3To,
                Coding_Joz4From,
                Coding_Joz4To,
                Document_Begin,
                Document_Finish);
            // The raw balance rows are registered first. The code below reads the same DataTable
            // again to compute the summary variables.
            report.RegData("SelectAllAccountingBalance", dtBalance);

            // Coding_CodeColl is both the value for plan "1" and the fallback for any Report_Plan
            // outside "1" to "6".
            var columnGroup = "Coding_CodeColl";

            // Each plan number selects one coding level of the account code as the unit whose
            // balance decides between debt and demand.
            switch (values["Report_Plan"])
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

            // Rows are grouped by the chosen code column, and each group's DocumentDtl_Price
            // values are summed as decimals. The query is deferred, so each of the two sums below
            // runs the grouping again.
            var balanceEnumerable = dtBalance.Rows.OfType<DataRow>().GroupBy(r => r[columnGroup]).Select(g => new { Key = g.Key, Data = g.Sum(x => Convert.ToDecimal(x["DocumentDtl_Price"])) });
            // Debt is the total of the groups with positive balances. For groups at 500, -200 and
            // 300, debt is 800, formatted with N0 as a whole number with group separators.
            report.Dictionary.Variables["debt"].Value = balanceEnumerable.Where(x => x.Data > 0).Sum(y => y.Data).ToString("N0");
            // Demand totals the negative group balances and flips the sign. With the same groups,
            // -200 becomes 200, and groups that sum to exactly 0 count toward neither variable.
            report.Dictionary.Variables["demand"].Value = (balanceEnumerable.Where(x => x.Data < 0).Sum(y => y.Data) * -1).ToString("N0");

            DataTable dtCompany = Pub_Company.SelectPub_CompanyDT(CompanyID);
            report.RegData("SelectPub_Company", dtCompany);

            // همگام سازی متغیرها در گزارش
            report.Dictionary.Synchronize();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// Only users in the Company role reach this action. It only points the shared Report view
        /// at GetAccountingFloatingReport.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult AccountingFloating(String Document_Branch_Ref = "0",
       String Tafsily_Code = "",
       String Document_DateFrom = "",
       String Document_DateTo = "",
       String Document_Begin = "",
       String Document_Finish = "",
       String Document_ProfitLoss = ""
        )
        {
            ViewBag.GetReport = "GetAccountingFloatingReport";
            return View("~/Views/Report.cshtml");
        }

        //GetAccountingFloatingReport
        public ActionResult GetAccountingFloatingReport()
        {
            //فیلترها       
            long 
                CompanyID = 0,
                YearID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(myCookie["CompanyID"])) CompanyID = long.Parse(myCookie["CompanyID"]);
                if (!string.IsNullOrEmpty(myCookie["YearID"])) YearID = long.Parse(myCookie["YearID"]);
            }


            var values = Stimulsoft.Report.Mvc.StiMvcViewer.GetFormValues();
            // بارگزاری گزارش
            var report = new StiReport();
            // The floating template has one fixed file name, so no plan value is combined into
            // this path.
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/Floating.mrt"));
            // در صورت جایگزینی داده های گزارش ، ایجاد یک نمونه جدید از گزارش به صورت خودکار توسط گزارش گیر انجام می شود. بنابراین لازم است اتصال مجدد انجام شود.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            long? Document_Branch_Ref = null;
            if (values["Document_Branch_Ref"] != "0")
                Document_Branch_Ref = long.Parse(values["Document_Branch_Ref"]);
            // The detail account code is parsed as an int, and an empty string means all codes.
            int? Tafsily_Code = null;
            if (values["Tafsily_Code"] != "")
                Tafsily_Code = int.Parse(values["Tafsily_Code"]);
            DateTime? Document_DateFrom = null;
            if (values["Document_DateFrom"] != "")
                Document_DateFrom = GlobalFunctions.ConvertPersianDate(values["Document_DateFrom"]);
            DateTime? Document_DateTo = null;
            if (values["Document_DateTo"] != "")
                Document_DateTo = GlobalFunctions.ConvertPersianDateTime(values["Document_DateTo"], 23, 59, 59, 996);
            bool Document_Begin = values["Document_Begin"] == "on";
            bool Document_Finish = values["Document_Finish"] == "on";
            // The profit-and-loss flag uses the same checkbox rule and is passed to the floating
            // query along with the begin and finish flags.
            bool Document_ProfitLoss = values["Document_ProfitLoss"] == "on";
            // The argument list is much shorter than the other two queries: only the branch,
            // account code, date range and three flags filter it.
            DataTable dtFloating = AccountingReport.SelectAllAccountingFloatingDT(1,
                int.MaxValue,
                YearID,
                Document_Branch_Ref,
                Tafsily_Code,
                Document_DateFrom,
                Document_DateTo,
                Document_Begin,
                Document_Finish,
                Document_ProfitLoss);
            // The name must match the floating template's data source, since that template's own
            // sources were cleared above.
            report.RegData("SelectAllAccountingFloating", dtFloating);

            DataTable dtCompany = Pub_Company.SelectPub_CompanyDT(CompanyID);
            report.RegData("SelectPub_Company", dtCompany);

            // همگام سازی متغیرها در گزارش
            report.Dictionary.Synchronize();
            // RootUrl is derived the same way as in the other two reports, after Synchronize.
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return StiMvcViewer.GetReportResult(report);
        }
    }
}
