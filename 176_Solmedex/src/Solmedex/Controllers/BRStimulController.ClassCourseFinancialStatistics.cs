/*
 * Builds the class financial, course financial, course statistics and cash and payment financial
 * reports for the Stimulsoft viewer, and holds the page actions that open them. Each page action
 * stores its data action's name, taken with nameof, in ViewBag.GetReport and renders the shared
 * Report view. The viewer then calls the matching data action. That action reads company and
 * branch from the decrypted cookie, loads a per-company .mrt template and maps the posted form
 * fields to nullable filters, treating "0" or the empty string as not chosen. It then queries a
 * DataTable, registers it with the branch table, synchronizes the dictionary and sets RootUrl
 * before returning the viewer result.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public partial class BRStimulController : Controller
    {
        /// <summary>
        /// Builds the class financial report from ClassFinancial.mrt. The filters come from the
        /// viewer's posted form, not from the parameters of the ClassFinancial page action, so the
        /// form must post every key read below.
        /// </summary>
        public ActionResult GetClassFinancialReport()
        {
            long CompanyID = 0;
            long BranchID = 0;
            // Without the cookie, both IDs stay 0, which selects the ~/Mrt/0/BRStimul folder and
            // sends 0 as company and branch to the query.
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyID = long.Parse(cookie["CompanyID"]);
                }

                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                {
                    BranchID = long.Parse(cookie["BranchID"]);
                }
            }

            var form = Stimulsoft.Report.Mvc.StiMvcViewer.GetFormValues();
            Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();

            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/ClassFinancial.mrt"));

            // Clearing the template's stored connections and sources means only the DataTables
            // registered below feed the report.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            long? Class_Department_Ref = null;
            if (form["Class_Department_Ref"] != "0")
                Class_Department_Ref = long.Parse(form["Class_Department_Ref"]);
            long? Class_Term_Ref = null;
            if (form["Class_Term_Ref"] != "0")
                Class_Term_Ref = long.Parse(form["Class_Term_Ref"]);
            long? Course_CourseGroup_Ref = null;
            if (form["Course_CourseGroup_Ref"] != "0")
                Course_CourseGroup_Ref = long.Parse(form["Course_CourseGroup_Ref"]);
            long? Class_Course_Ref = null;
            if (form["Class_Course_Ref"] != "0")
                Class_Course_Ref = long.Parse(form["Class_Course_Ref"]);
            long? Class_ClassType_Ref = null;
            if (form["Class_ClassType_Ref"] != "0")
                Class_ClassType_Ref = long.Parse(form["Class_ClassType_Ref"]);

            long? Registration_Class_Ref = null;
            if (form["Registration_Class_Ref"] != "0")
                Registration_Class_Ref = long.Parse(form["Registration_Class_Ref"]);
            long? Registration_Student_Ref = null;
            if (form["Registration_Student_Ref"] != "0")
                Registration_Student_Ref = long.Parse(form["Registration_Student_Ref"]);

            long? Class_Teacher_Ref = null;
            if (form["Class_Teacher_Ref"] != "0")
                Class_Teacher_Ref = long.Parse(form["Class_Teacher_Ref"]);

            // This is a three-way filter. "0" leaves it null, exactly "true" gives true, and
            // anything else, including "True" or "1", gives false.
            bool? Class_Closed = null;
            if (form["Class_Closed"] != "0")
                Class_Closed = (form["Class_Closed"] == "true" ? true : false);
            // Dates use the empty string as their sentinel. The begin date is converted from
            // Persian with no time part, and the end date with 23, 59, 59, 996, so the range
            // reaches the end of the chosen day.
            DateTime? Class_BeginDate = null;
            if (form["Class_BeginDate"] != "")
                Class_BeginDate = GlobalFunctions.ConvertPersianDate(form["Class_BeginDate"]);
            DateTime? Class_EndDate = null;
            if (form["Class_EndDate"] != "")
                Class_EndDate = GlobalFunctions.ConvertPersianDateTime(form["Class_EndDate"], 23, 59, 59, 996);

            // Class_Closed fills two adjacent arguments, so both receive the same value. When
            // "true" is posted both are true, and when "0" is posted both are null.
            DataTable dt = QuameTia.ClassFinancial.SelectAllClassFinancialReportDT(1, int.MaxValue, CompanyID, BranchID,
                Class_Department_Ref, Class_Term_Ref, Course_CourseGroup_Ref, Class_Course_Ref, Class_ClassType_Ref,
                Registration_Class_Ref, Registration_Student_Ref,
                Class_Teacher_Ref, Class_Closed, Class_Closed, Class_BeginDate, Class_EndDate);

            report.RegData("SelectAllClassFinancialReport", dt);

            DataTable dt2 = Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dt2);

            // Synchronize must come after every RegData call, and RootUrl must be set after
            // Synchronize. The RootUrl value is the request URL with its path and query removed,
            // which leaves the scheme, host and port.
            report.Dictionary.Synchronize();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }

        [Authorize(Roles = "Branch")]
        public ActionResult CourseFinancial(
            string Class_Department_Ref = "0", string Class_Term_Ref = "0",
            string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0",
            string Class_ClassType_Ref = "0",
            string Registration_RegDateFrom = "", string Registration_RegDateTo = "")
        {
            // nameof ties the stored action name to the method. Renaming GetCourseFinancialReport
            // then updates the string or fails to compile, instead of leaving a stale name in
            // ViewBag.
            ViewBag.GetReport = nameof(BRStimulController.GetCourseFinancialReport);
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// The course financial data uses five class filters and a registration date range; it has
        /// no teacher, student or class filter.
        /// </summary>
        public ActionResult GetCourseFinancialReport()
        {
            long CompanyID = 0;
            long BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyID = long.Parse(cookie["CompanyID"]);
                }

                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                {
                    BranchID = long.Parse(cookie["BranchID"]);
                }
            }

            var form = Stimulsoft.Report.Mvc.StiMvcViewer.GetFormValues();
            Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();

            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/CourseFinancial.mrt"));

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            long? Class_Department_Ref = null;
            if (form["Class_Department_Ref"] != "0")
                Class_Department_Ref = long.Parse(form["Class_Department_Ref"]);
            long? Class_Term_Ref = null;
            if (form["Class_Term_Ref"] != "0")
                Class_Term_Ref = long.Parse(form["Class_Term_Ref"]);
            long? Course_CourseGroup_Ref = null;
            if (form["Course_CourseGroup_Ref"] != "0")
                Course_CourseGroup_Ref = long.Parse(form["Course_CourseGroup_Ref"]);
            long? Class_Course_Ref = null;
            if (form["Class_Course_Ref"] != "0")
                Class_Course_Ref = long.Parse(form["Class_Course_Ref"]);
            long? Class_ClassType_Ref = null;
            if (form["Class_ClassType_Ref"] != "0")
                Class_ClassType_Ref = long.Parse(form["Class_ClassType_Ref"]);

            // In the registration date range, "" leaves that side open. The To bound gets the time
            // parts 23, 59, 59, 996, so registrations on the final day are included. For example,
            // an empty From with a set To covers every registration up to the end of that day.
            DateTime? Registration_RegDateFrom = null;
            if (form["Registration_RegDateFrom"] != "")
                Registration_RegDateFrom = GlobalFunctions.ConvertPersianDate(form["Registration_RegDateFrom"]);
            DateTime? Registration_RegDateTo = null;
            if (form["Registration_RegDateTo"] != "")
                Registration_RegDateTo = GlobalFunctions.ConvertPersianDateTime(form["Registration_RegDateTo"], 23, 59, 59, 996);

            // The arguments are positional. The five long? filters must stay in the order
            // department, term, course group, course, class type, because swapping two of them
            // would still compile.
            DataTable dt = QuameTia.CourseFinancial.SelectAllCourseFinancialReportDT(1, int.MaxValue, CompanyID, BranchID, Class_Department_Ref, Class_Term_Ref, Course_CourseGroup_Ref, Class_Course_Ref, Class_ClassType_Ref, Registration_RegDateFrom, Registration_RegDateTo);

            report.RegData("SelectAllCourseFinancialReport", dt);

            DataTable dt2 = Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dt2);

            report.Dictionary.Synchronize();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// Uses the same filter set as CourseFinancial and feeds GetCourseStatisticsReport.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult CourseStatistics(
            string Class_Department_Ref = "0", string Class_Term_Ref = "0",
            string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0",
            string Class_ClassType_Ref = "0", string Registration_RegDateFrom = "", string Registration_RegDateTo = "")
        {
            ViewBag.GetReport = nameof(BRStimulController.GetCourseStatisticsReport);
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Follows the same flow and filters as GetCourseFinancialReport. Only the template
        /// CourseStatistics.mrt, the CourseStatistics query and the registered name differ, so the
        /// template's data source must be named SelectAllCourseStatisticsReport.
        /// </summary>
        public ActionResult GetCourseStatisticsReport()
        {
            long CompanyID = 0;
            long BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyID = long.Parse(cookie["CompanyID"]);
                }

                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                {
                    BranchID = long.Parse(cookie["BranchID"]);
                }
            }

            var form = Stimulsoft.Report.Mvc.StiMvcViewer.GetFormValues();
            Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();

            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/CourseStatistics.mrt"));

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            long? Class_Department_Ref = null;
            if (form["Class_Department_Ref"] != "0")
                Class_Department_Ref = long.Parse(form["Class_Department_Ref"]);
            long? Class_Term_Ref = null;
            if (form["Class_Term_Ref"] != "0")
                Class_Term_Ref = long.Parse(form["Class_Term_Ref"]);
            long? Course_CourseGroup_Ref = null;
            if (form["Course_CourseGroup_Ref"] != "0")
                Course_CourseGroup_Ref = long.Parse(form["Course_CourseGroup_Ref"]);
            long? Class_Course_Ref = null;
            if (form["Class_Course_Ref"] != "0")
                Class_Course_Ref = long.Parse(form["Class_Course_Ref"]);
            long? Class_ClassType_Ref = null;
            if (form["Class_ClassType_Ref"] != "0")
                Class_ClassType_Ref = long.Parse(form["Class_ClassType_Ref"]);

            DateTime? Registration_RegDateFrom = null;
            if (form["Registration_RegDateFrom"] != "")
                Registration_RegDateFrom = GlobalFunctions.ConvertPersianDate(form["Registration_RegDateFrom"]);
            DateTime? Registration_RegDateTo = null;
            if (form["Registration_RegDateTo"] != "")
                Registration_RegDateTo = GlobalFunctions.ConvertPersianDateTime(form["Registration_RegDateTo"], 23, 59, 59, 996);

            DataTable dt = QuameTia.CourseStatistics.SelectAllCourseStatisticsReportDT(1, int.MaxValue, CompanyID, BranchID, Class_Department_Ref, Class_Term_Ref, Course_CourseGroup_Ref, Class_Course_Ref, Class_ClassType_Ref, Registration_RegDateFrom, Registration_RegDateTo);

            report.RegData("SelectAllCourseStatisticsReport", dt);

            DataTable dt2 = Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dt2);

            report.Dictionary.Synchronize();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// The Financial page lists the same keys that GetFinancialReport reads from the form. Its
        /// defaults show which sentinel each filter uses: "0" for most IDs and the cancel and
        /// closed flags, "" for text, numbers, dates and prices, and "True" for Include_Transfer.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Financial(string Cash_Department_Ref = "0", string Cash_Term_Ref = "0",
            string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0",
            string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0",
            string Payment_Customer_Ref = "0", string CustomerBranchRel_CustomerGroup_Ref = "0",
            string Cash_ChargePlace_Ref = "", string Cash_Account_Ref = "0", string Cash_PaymentType_Ref = "",
            string Cash_User_Ref = "0", string Cash_NumberFrom = "", string Cash_NumberTo = "", string Cash_DocNumberFrom = "", string Cash_DocNumberTo = "",
            string Cash_RegDateFrom = "", string Cash_RegDateTo = "", string CashDtl_DateFrom = "", string CashDtl_DateTo = "",
            string Payment_DateFrom = "", string Payment_DateTo = "", string Payment_PriceFrom = "", string Payment_PriceTo = "",
            string Cash_ChequeDateFrom = "", string Cash_ChequeDateTo = "", string Payment_Kind = "", string Is_Charge = "",
            string Cash_Cancel = "0", string CashDtl_WorkBook_Ref = "0", string Class_Closed = "0", string Keyword = "", string Include_Transfer = "True")
        {
            ViewBag.GetReport = nameof(BRStimulController.GetFinancialReport);
            return View("~/Views/Report.cshtml");
        }

        public ActionResult GetFinancialReport()
        {
            long CompanyID = 0;
            long BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyID = long.Parse(cookie["CompanyID"]);
                }

                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                {
                    BranchID = long.Parse(cookie["BranchID"]);
                }
            }

            var form = Stimulsoft.Report.Mvc.StiMvcViewer.GetFormValues();
            Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();

            // Financial.mrt is always loaded first. When ReportType is exactly "Summary",
            // FinancialSummary.mrt is then loaded into the same report object, so the summary
            // layout is the one used. Any other ReportType, or none at all, keeps the detailed
            // template.
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/Financial.mrt"));

            if (form["ReportType"] == "Summary")
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/FinancialSummary.mrt"));
            }

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            long? Cash_Department_Ref = null;
            if (form["Cash_Department_Ref"] != "0")
                Cash_Department_Ref = long.Parse(form["Cash_Department_Ref"]);
            long? Cash_Term_Ref = null;
            if (form["Cash_Term_Ref"] != "0")
                Cash_Term_Ref = long.Parse(form["Cash_Term_Ref"]);
            long? Course_CourseGroup_Ref = null;
            if (form["Course_CourseGroup_Ref"] != "0")
                Course_CourseGroup_Ref = long.Parse(form["Course_CourseGroup_Ref"]);
            long? Class_Course_Ref = null;
            if (form["Class_Course_Ref"] != "0")
                Class_Course_Ref = long.Parse(form["Class_Course_Ref"]);
            long? Registration_Class_Ref = null;
            if (form["Registration_Class_Ref"] != "0")
                Registration_Class_Ref = long.Parse(form["Registration_Class_Ref"]);
            long? Class_ClassType_Ref = null;
            if (form["Class_ClassType_Ref"] != "0")
                Class_ClassType_Ref = long.Parse(form["Class_ClassType_Ref"]);

            long? Payment_Customer_Ref = null;
            if (form["Payment_Customer_Ref"] != "0")
                Payment_Customer_Ref = long.Parse(form["Payment_Customer_Ref"]);
            long? CustomerBranchRel_CustomerGroup_Ref = null;
            if (form["CustomerBranchRel_CustomerGroup_Ref"] != "0")
                CustomerBranchRel_CustomerGroup_Ref = long.Parse(form["CustomerBranchRel_CustomerGroup_Ref"]);

            // Charge place and payment type stay as strings, with "" as the sentinel, and are
            // passed to the query unparsed.
            string Cash_ChargePlace_Ref = null;
            if (form["Cash_ChargePlace_Ref"] != "")
                Cash_ChargePlace_Ref = form["Cash_ChargePlace_Ref"];
            long? Cash_Account_Ref = null;
            if (form["Cash_Account_Ref"] != "0")
                Cash_Account_Ref = long.Parse(form["Cash_Account_Ref"]);
            string Cash_PaymentType_Ref = null;
            if (form["Cash_PaymentType_Ref"] != "")
                Cash_PaymentType_Ref = form["Cash_PaymentType_Ref"];
            long? Cash_User_Ref = null;
            if (form["Cash_User_Ref"] != "0")
                Cash_User_Ref = long.Parse(form["Cash_User_Ref"]);

            // Cash number bounds use "" as the sentinel and must be whole numbers within the range
            // of long. A value such as "12a" throws a FormatException.
            long? Cash_NumberFrom = null;
            if (form["Cash_NumberFrom"] != "")
                Cash_NumberFrom = long.Parse(form["Cash_NumberFrom"]);
            long? Cash_NumberTo = null;
            if (form["Cash_NumberTo"] != "")
                Cash_NumberTo = long.Parse(form["Cash_NumberTo"]);
            // Document number bounds are kept as text, so they are not checked here; how they are
            // compared is up to the query.
            string Cash_DocNumberFrom = null;
            if (form["Cash_DocNumberFrom"] != "")
                Cash_DocNumberFrom = form["Cash_DocNumberFrom"];
            string Cash_DocNumberTo = null;
            if (form["Cash_DocNumberTo"] != "")
                Cash_DocNumberTo = form["Cash_DocNumberTo"];

            // All four date ranges follow one rule. From is converted with ConvertPersianDate, To
            // is converted with the time parts 23, 59, 59, 996, and "" leaves that side open.
            DateTime? Cash_RegDateFrom = null;
            if (form["Cash_RegDateFrom"] != "")
                Cash_RegDateFrom = GlobalFunctions.ConvertPersianDate(form["Cash_RegDateFrom"]);
            DateTime? Cash_RegDateTo = null;
            if (form["Cash_RegDateTo"] != "")
                Cash_RegDateTo = GlobalFunctions.ConvertPersianDateTime(form["Cash_RegDateTo"], 23, 59, 59, 996);

            DateTime? CashDtl_DateFrom = null;
            if (form["CashDtl_DateFrom"] != "")
                CashDtl_DateFrom = GlobalFunctions.ConvertPersianDate(form["CashDtl_DateFrom"]);
            DateTime? CashDtl_DateTo = null;
            if (form["CashDtl_DateTo"] != "")
                CashDtl_DateTo = GlobalFunctions.ConvertPersianDateTime(form["CashDtl_DateTo"], 23, 59, 59, 996);

            DateTime? Payment_DateFrom = null;
            if (form["Payment_DateFrom"] != "")
                Payment_DateFrom = GlobalFunctions.ConvertPersianDate(form["Payment_DateFrom"]);
            DateTime? Payment_DateTo = null;
            if (form["Payment_DateTo"] != "")
                Payment_DateTo = GlobalFunctions.ConvertPersianDateTime(form["Payment_DateTo"], 23, 59, 59, 996);

            DateTime? Cash_ChequeDateFrom = null;
            if (form["Cash_ChequeDateFrom"] != "")
                Cash_ChequeDateFrom = GlobalFunctions.ConvertPersianDate(form["Cash_ChequeDateFrom"]);
            DateTime? Cash_ChequeDateTo = null;
            if (form["Cash_ChequeDateTo"] != "")
                Cash_ChequeDateTo = GlobalFunctions.ConvertPersianDateTime(form["Cash_ChequeDateTo"], 23, 59, 59, 996);

            // decimal.Parse uses the server's current culture, so the decimal separator the viewer
            // posts must match it. An empty value leaves that price bound open.
            decimal? Payment_PriceFrom = null;
            if (form["Payment_PriceFrom"] != "")
                Payment_PriceFrom = decimal.Parse(form["Payment_PriceFrom"]);
            decimal? Payment_PriceTo = null;
            if (form["Payment_PriceTo"] != "")
                Payment_PriceTo = decimal.Parse(form["Payment_PriceTo"]);

            long? CashDtl_WorkBook_Ref = null;
            if (form["CashDtl_WorkBook_Ref"] != "0")
                CashDtl_WorkBook_Ref = long.Parse(form["CashDtl_WorkBook_Ref"]);

            // Payment kind uses "" as its sentinel rather than "0", so "0" is parsed as the value
            // 0 and does filter. Values above 255 throw an OverflowException.
            byte? Payment_Kind = null;
            if (form["Payment_Kind"] != "")
                Payment_Kind = byte.Parse(form["Payment_Kind"]);
            // Is_Charge compares against "1". An empty value gives null, "1" gives true, and any
            // other text, such as "0" or "true", gives false.
            bool? Is_Charge = null;
            if (form["Is_Charge"] != "")
                Is_Charge = (form["Is_Charge"] == "1" ? true : false);
            // Cash_Cancel and Class_Closed use the "0" and "true" convention instead. These two
            // flags and Is_Charge therefore read different encodings from the same form.
            bool? Cash_Cancel = null;
            if (form["Cash_Cancel"] != "0")
                Cash_Cancel = (form["Cash_Cancel"] == "true" ? true : false);
            bool? Class_Closed = null;
            if (form["Class_Closed"] != "0")
                Class_Closed = (form["Class_Closed"] == "true" ? true : false);

            // The keyword is normalised in two steps, PersianArabicNumberToEnglish first and then
            // ArabicToPersian on its result, before it reaches the query. An empty keyword stays
            // null.
            string Keyword = null;
            if (form["Keyword"] != "")
                Keyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(form["Keyword"]));


            // This query takes no leading 1, int.MaxValue pair and starts with company and branch.
            // Include_Transfer is compared with "True" case-sensitively, so only that exact text
            // gives true, while "true" or a missing key gives false.
            DataTable dt = QuameTia.CashPaymentCredit.SelectAllCashPaymentCreditReportDT(CompanyID, BranchID,
                Cash_Department_Ref, Cash_Term_Ref,
                Course_CourseGroup_Ref, Class_Course_Ref,
                Registration_Class_Ref, Class_ClassType_Ref,
                Payment_Customer_Ref, CustomerBranchRel_CustomerGroup_Ref,
                Cash_ChargePlace_Ref, Cash_Account_Ref, Cash_PaymentType_Ref,
                Cash_User_Ref, Cash_NumberFrom, Cash_NumberTo, Cash_DocNumberFrom, Cash_DocNumberTo,
                Cash_RegDateFrom, Cash_RegDateTo, CashDtl_DateFrom, CashDtl_DateTo,
                Payment_DateFrom, Payment_DateTo, Payment_PriceFrom, Payment_PriceTo,
                Cash_ChequeDateFrom, Cash_ChequeDateTo, Payment_Kind, Is_Charge, Cash_Cancel, CashDtl_WorkBook_Ref, Class_Closed, Keyword, form["Include_Transfer"] == "True");

            // Unlike the other reports here, the registered name ends in DT. It must match the
            // data source name in both Financial.mrt and FinancialSummary.mrt, because either
            // template may be loaded.
            report.RegData("SelectAllCashPaymentCreditReportDT", dt);

            DataTable dt2 = Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dt2);

            report.Dictionary.Synchronize();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// Opens the financial status page and uses nameof to name GetFinancialStatusReport as its
        /// data action.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult FinancialStatus(
            string Customer_ID = "0", string Department_ID = "0", string Term_ID = "0",
            string BeginDate = "", string EndDate = "")
        {
            ViewBag.GetReport = nameof(BRStimulController.GetFinancialStatusReport);
            return View("~/Views/Report.cshtml");
        }
    }
}
