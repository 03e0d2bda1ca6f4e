/*
 * Builds Stimulsoft reports of registrations, waiting-list entries, free-exam details and class
 * sessions, and provides the pages that host them (including a score report page). Each
 * `Get…Report` action follows the same fixed sequence. It reads the company id from the request
 * cookie and loads that company's `.mrt` template. It strips the template's own connections and
 * turns the viewer's posted filters into nullable values, where a sentinel means "no filter". It
 * then fetches one data table plus the company table, registers both under fixed names,
 * synchronizes the dictionary, sets `RootUrl` and hands the report back to the viewer. The
 * parameterless page actions only name their data action in `ViewBag.GetReport` and render the
 * shared `Report.cshtml` view.
 */
using System.Security.Cryptography;
using System.Security.Policy;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using System.Xml.Serialization;
using System.Data;
using RaltaNia;
using Newtonsoft.Json;
using System.Collections.Specialized;
using Solmedex.Models;
using Stimulsoft.Report;

namespace Solmedex.Controllers
{
    public partial class CRStimulController : Controller
    {
        #region [====== GetRegistrationListReport ======]
        /// <summary>
        /// Serves the registration list data to the report viewer; it takes its filters from the
        /// viewer's posted form values rather than from action parameters.
        /// </summary>
        public ActionResult GetRegistrationListReport()
        {
            #region [=== Set variables ===]
            // Stays 0 when the cookie or its `CompanyID` entry is missing, so the template path
            // and every query below then use company 0.
            Int64 CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                // The cookie is passed through `CookieSecurityProvider.Decrypt` before any value
                // is read, and `CompanyID` is read only from the returned cookie.
                HttpCookie reqCookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                // `Int64.Parse` accepts only a plain integer; a non-numeric `CompanyID` throws a
                // `FormatException` and ends the request before any report work.
                if (!string.IsNullOrEmpty(reqCookies["CompanyID"])) { CompanyID = Int64.Parse(reqCookies["CompanyID"]); }
            }
            #endregion

            #region [=== Get Form Values ===]
            // Reads the filter values that the Stimulsoft viewer posts back with its request;
            // every filter below is looked up by name in this collection.
            NameValueCollection requestParams = Stimulsoft.Report.Mvc.StiMvcViewer.GetFormValues();
            #endregion

            #region [=== Create report ===]
            StiReport report = new StiReport();
            // Templates are kept per company, so `CompanyID` 12 loads
            // `~/Mrt/12/CRStimul/RegistrationList.mrt`; `Server.MapPath` turns that into a
            // physical path on the server.
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/RegistrationList.mrt"));
            // The template's stored connections and data sources are cleared so that the tables
            // registered with `RegData` below are the report's only data; `Synchronize` later
            // rebuilds the sources from them.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();
            #endregion

            #region [=== Get values from ajax ===]
            Int64? Class_Branch_Ref = null;
            // The string "0" is the sentinel for "all branches" and leaves the filter null. Any
            // other value must parse as an integer, so "5" becomes 5L. A key that was not posted
            // yields null, which is not equal to "0" and then reaches `Int64.Parse`.
            if (requestParams["Class_Branch_Ref"] != "0") { Class_Branch_Ref = Int64.Parse(requestParams["Class_Branch_Ref"]); }
            Int64? Class_Department_Ref = null;
            if (requestParams["Class_Department_Ref"] != "0") { Class_Department_Ref = Int64.Parse(requestParams["Class_Department_Ref"]); }
            String Class_Term_Ref = null;
            // Unlike the other references, the term is kept as text and passed through unparsed,
            // and both an empty string and "0" mean no filter.
            if (requestParams["Class_Term_Ref"] != "" && requestParams["Class_Term_Ref"] != "0") { Class_Term_Ref = requestParams["Class_Term_Ref"]; }
            Int64? Course_CourseGroup_Ref = null;
            if (requestParams["Course_CourseGroup_Ref"] != "0") { Course_CourseGroup_Ref = Int64.Parse(requestParams["Course_CourseGroup_Ref"]); }
            Int64? Class_Course_Ref = null;
            if (requestParams["Class_Course_Ref"] != "0") { Class_Course_Ref = Int64.Parse(requestParams["Class_Course_Ref"]); }
            Int64? Registration_Class_Ref = null;
            if (requestParams["Registration_Class_Ref"] != "0") { Registration_Class_Ref = Int64.Parse(requestParams["Registration_Class_Ref"]); }
            Int64? Class_ClassType_Ref = null;
            if (requestParams["Class_ClassType_Ref"] != "0") { Class_ClassType_Ref = Int64.Parse(requestParams["Class_ClassType_Ref"]); }
            Int64? Registration_Student_Ref = null;
            if (requestParams["Registration_Student_Ref"] != "0") { Registration_Student_Ref = Int64.Parse(requestParams["Registration_Student_Ref"]); }
            Int64? Class_Teacher_Ref = null;
            if (requestParams["Class_Teacher_Ref"] != "0") { Class_Teacher_Ref = Int64.Parse(requestParams["Class_Teacher_Ref"]); }
            int? Class_Sex = null;
            // Class sex is parsed as an int, while customer sex below is parsed as a byte, so a
            // customer value outside 0..255 such as "300" throws an `OverflowException`.
            if (requestParams["Class_Sex"] != "0") { Class_Sex = int.Parse(requestParams["Class_Sex"]); }
            byte? Customer_Sex = null;
            if (requestParams["Customer_Sex"] != "0") { Customer_Sex = byte.Parse(requestParams["Customer_Sex"]); }
            DateTime? Registration_RegDateFrom = null;
            // Dates arrive as Persian calendar strings and are converted to `DateTime`; an empty
            // string means there is no lower bound.
            if (requestParams["Registration_RegDateFrom"] != "") { Registration_RegDateFrom = GlobalFunctions.ConvertPersianDate(requestParams["Registration_RegDateFrom"]); }
            DateTime? Registration_RegDateTo = null;
            // The upper bound is converted at 23:59:59.996 of the chosen day, so a registration
            // made at 18:00 on that day still falls inside the range.
            if (requestParams["Registration_RegDateTo"] != "") { Registration_RegDateTo = GlobalFunctions.ConvertPersianDateTime(requestParams["Registration_RegDateTo"], 23, 59, 59, 996); }
            bool? Registration_Canceled = null;
            // This is a three-state filter. "0" leaves it null (both states), "true" gives true,
            // and any other text, including "True" or "false", gives false because the comparison
            // is exact and case-sensitive.
            if (requestParams["Registration_Canceled"] != "0") { Registration_Canceled = requestParams["Registration_Canceled"] == "true"; }
            bool? Registration_Suspended = null;
            if (requestParams["Registration_Suspended"] != "0") { Registration_Suspended = requestParams["Registration_Suspended"] == "true"; }
            bool? Customer_Active = null;
            if (requestParams["Customer_Active"] != "0") { Customer_Active = requestParams["Customer_Active"] == "true"; }
            Int64? CustomerTagRel_Tag_Ref = null;
            if (requestParams["CustomerTagRel_Tag_Ref"] != "0") { CustomerTagRel_Tag_Ref = Int64.Parse(requestParams["CustomerTagRel_Tag_Ref"]); }
            Int64? CustomerBranchRel_MarketingType_Ref = null;
            if (requestParams["CustomerBranchRel_MarketingType_Ref"] != "0") { CustomerBranchRel_MarketingType_Ref = Int64.Parse(requestParams["CustomerBranchRel_MarketingType_Ref"]); }
            bool? Registration_FromWeb = null;
            if (requestParams["Registration_FromWeb"] != "0") { Registration_FromWeb = requestParams["Registration_FromWeb"] == "true"; }
            Int64? Registration_User_Ref = null;
            if (requestParams["Registration_User_Ref"] != "0") { Registration_User_Ref = Int64.Parse(requestParams["Registration_User_Ref"]); }
            #endregion

            #region [=== Get DataTable from database ===]
            // `Registration_Status` is parsed inline with no sentinel check, so every request must
            // carry a numeric status in 0..255. The slot after `Customer_Active` always receives
            // null. The leading 1 and `Int32.MaxValue` are the same pair that every loader in this
            // class receives.
            DataTable table = QuameTia.Registration.SelectAllRegistrationReportDT(1, Int32.MaxValue, CompanyID, Class_Branch_Ref, Class_Department_Ref, Class_Term_Ref, Course_CourseGroup_Ref, Class_Course_Ref, Registration_Class_Ref, Class_ClassType_Ref, Registration_Student_Ref, Class_Teacher_Ref, Class_Sex, Registration_RegDateFrom, Registration_RegDateTo, Registration_Canceled, Registration_Suspended, Customer_Active, null, CustomerTagRel_Tag_Ref, CustomerBranchRel_MarketingType_Ref, Registration_FromWeb, byte.Parse(requestParams["Registration_Status"]), Customer_Sex, Registration_User_Ref);
            #endregion

            #region [=== Adding data to report ===]
            // The name given to `RegData` becomes the data source name after `Synchronize`, so it
            // must match the name the template's bands and text expressions refer to.
            report.RegData("SelectAllRegistrationReport", table);
            DataTable Pub_Company = new DataTable();
            // The empty table created on the previous line is replaced at once by the company
            // row(s) for this `CompanyID`, which are registered as a second source beside the main
            // table.
            Pub_Company = QuameTia.Pub_Company.SelectPub_CompanyDT(CompanyID);
            report.RegData("SelectPub_Company", Pub_Company);
            #endregion

            #region [=== Synchronize the report so all forms will take on the data of the dictionary ===]
            // Must run after both `RegData` calls, because `Synchronize` builds the dictionary's
            // data sources and columns from the data registered so far.
            report.Dictionary.Synchronize();
            #endregion

            #region [=== Add the host url to a variable to used with reports. Eg: for loading images ===]
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            #endregion

            // Returns the prepared report in the form the Stimulsoft MVC viewer expects as the
            // answer to its data request.
            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }
        #endregion

        #region [====== WaitingList ======]
        /// <summary>
        /// Restricted to users in the "Company" role. The parameter defaults use the same sentinels
        /// the data action treats as "no filter": "0" for references and "" for dates.
        /// </summary>
        [AuthorizeAttribute(Roles = "Company")]
        public ActionResult WaitingList(String WaitingList_Branch_Ref = "0", String WaitingList_Department_Ref = "0", String WaitingList_Term_Ref = "0", String Course_CourseGroup_Ref = "0", String WaitingList_Course_Ref = "0", String WaitingList_ClassType_Ref = "0", String WaitingList_Student_Ref = "0", String WaitingList_RegDateFrom = "", String WaitingList_RegDateTo = "", String WaitingList_Registered = "0")
        {
            // Names the action that the shared report view uses for its data; the view itself is
            // shared by every report page in this class.
            ViewBag.GetReport = "GetWaitingListReport";
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Serves the waiting-list report with the same cookie, template, register, synchronize and
        /// `RootUrl` sequence as the registration report; only the template, the filters and the
        /// query differ.
        /// </summary>
        public ActionResult GetWaitingListReport()
        {
            #region [=== Set variables ===]
            Int64 CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie reqCookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(reqCookies["CompanyID"])) { CompanyID = Int64.Parse(reqCookies["CompanyID"]); }
            }
            #endregion

            #region [=== Get Form Values ===]
            NameValueCollection requestParams = Stimulsoft.Report.Mvc.StiMvcViewer.GetFormValues();
            #endregion

            #region [=== Create report ===]
            StiReport report = new StiReport();
            // Loads `WaitingList.mrt` from the current company's folder, so a company without that
            // file cannot render this report.
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/WaitingList.mrt"));
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();
            #endregion

            #region [=== Get values from ajax ===]
            Int64? WaitingList_Branch_Ref = null;
            if (requestParams["WaitingList_Branch_Ref"] != "0") { WaitingList_Branch_Ref = Int64.Parse(requestParams["WaitingList_Branch_Ref"]); }
            Int64? WaitingList_Department_Ref = null;
            if (requestParams["WaitingList_Department_Ref"] != "0") { WaitingList_Department_Ref = Int64.Parse(requestParams["WaitingList_Department_Ref"]); }
            Int64? WaitingList_Term_Ref = null;
            // Here the term filter is numeric and parsed with `Int64.Parse`, unlike the
            // registration report, which passes the term through as text.
            if (requestParams["WaitingList_Term_Ref"] != "0") { WaitingList_Term_Ref = Int64.Parse(requestParams["WaitingList_Term_Ref"]); }
            Int64? Course_CourseGroup_Ref = null;
            if (requestParams["Course_CourseGroup_Ref"] != "0") { Course_CourseGroup_Ref = Int64.Parse(requestParams["Course_CourseGroup_Ref"]); }
            Int64? WaitingList_Course_Ref = null;
            if (requestParams["WaitingList_Course_Ref"] != "0") { WaitingList_Course_Ref = Int64.Parse(requestParams["WaitingList_Course_Ref"]); }
            Int64? WaitingList_ClassType_Ref = null;
            if (requestParams["WaitingList_ClassType_Ref"] != "0") { WaitingList_ClassType_Ref = Int64.Parse(requestParams["WaitingList_ClassType_Ref"]); }
            Int64? WaitingList_Student_Ref = null;
            if (requestParams["WaitingList_Student_Ref"] != "0") { WaitingList_Student_Ref = Int64.Parse(requestParams["WaitingList_Student_Ref"]); }
            Int64? CustomerBranchRel_Reagent_Ref = null;
            if (requestParams["CustomerBranchRel_Reagent_Ref"] != "0") { CustomerBranchRel_Reagent_Ref = Int64.Parse(requestParams["CustomerBranchRel_Reagent_Ref"]); }
            Int64? CustomerBranchRel_Visitor_Ref = null;
            if (requestParams["CustomerBranchRel_Visitor_Ref"] != "0") { CustomerBranchRel_Visitor_Ref = Int64.Parse(requestParams["CustomerBranchRel_Visitor_Ref"]); }
            byte? WaitingList_Referral = null;
            // The sentinel for referral is the empty string, not "0". So "0" parses to the byte 0
            // and filters on that value, while "" leaves the filter off.
            if (requestParams["WaitingList_Referral"] != "") { WaitingList_Referral = byte.Parse(requestParams["WaitingList_Referral"]); }
            Int64? CustomerBranchRel_MarketingType_Ref = null;
            if (requestParams["CustomerBranchRel_MarketingType_Ref"] != "0") { CustomerBranchRel_MarketingType_Ref = Int64.Parse(requestParams["CustomerBranchRel_MarketingType_Ref"]); }
            DateTime? WaitingList_RegDateFrom = null;
            if (requestParams["WaitingList_RegDateFrom"] != "") { WaitingList_RegDateFrom = GlobalFunctions.ConvertPersianDate(requestParams["WaitingList_RegDateFrom"]); }
            DateTime? WaitingList_RegDateTo = null;
            // Registration dates and waiting-list dates are two separate ranges; each upper bound
            // is pushed to 23:59:59.996 of its day, and either bound may be left empty on its own.
            if (requestParams["WaitingList_RegDateTo"] != "") { WaitingList_RegDateTo = GlobalFunctions.ConvertPersianDateTime(requestParams["WaitingList_RegDateTo"], 23, 59, 59, 996); }
            DateTime? WaitingList_DateFrom = null;
            if (requestParams["WaitingList_DateFrom"] != "") { WaitingList_DateFrom = GlobalFunctions.ConvertPersianDate(requestParams["WaitingList_DateFrom"]); }
            DateTime? WaitingList_DateTo = null;
            if (requestParams["WaitingList_DateTo"] != "") { WaitingList_DateTo = GlobalFunctions.ConvertPersianDateTime(requestParams["WaitingList_DateTo"], 23, 59, 59, 996); }
            bool? WaitingList_Registered = null;
            // "0" leaves the registered filter null; only the exact text "true" selects registered
            // entries, and every other value selects unregistered ones.
            if (requestParams["WaitingList_Registered"] != "0") { WaitingList_Registered = requestParams["WaitingList_Registered"] == "true"; }
            #endregion

            #region [=== Get DataTable from database ===]
            // The arguments are positional, so the order of the filters here must match the
            // loader's parameter order; swapping two `Int64?` references would still compile but
            // filter the wrong columns.
            DataTable table = QuameTia.WaitingList.SelectAllWaitingListReportDT(1, Int32.MaxValue, CompanyID, WaitingList_Branch_Ref, WaitingList_Department_Ref, WaitingList_Term_Ref, Course_CourseGroup_Ref, WaitingList_Course_Ref, WaitingList_ClassType_Ref, WaitingList_Student_Ref, CustomerBranchRel_Reagent_Ref, CustomerBranchRel_Visitor_Ref, WaitingList_Referral, CustomerBranchRel_MarketingType_Ref, WaitingList_RegDateFrom, WaitingList_RegDateTo, WaitingList_DateFrom, WaitingList_DateTo, WaitingList_Registered);
            #endregion

            #region [=== Adding data to report ===]
            // The registered name must match the data source name used inside `WaitingList.mrt`.
            report.RegData("SelectAllWaitingListReport", table);
            DataTable Pub_Company = new DataTable();
            Pub_Company = QuameTia.Pub_Company.SelectPub_CompanyDT(CompanyID);
            report.RegData("SelectPub_Company", Pub_Company);
            #endregion

            #region [=== Synchronize the report so all forms will take on the data of the dictionary ===]
            report.Dictionary.Synchronize();
            #endregion

            #region [=== Add the host url to a variable to used with reports. Eg: for loading images ===]
            // Gives the template the site root for building absolute addresses, such as image
            // locations.
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            #endregion

            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }
        #endregion

        #region [====== FreeExam ======]
        /// <summary>
        /// Company-role page for the free-exam report. The defaults mirror the data action's
        /// sentinels, including "" for referral and "0" for assessment.
        /// </summary>
        [AuthorizeAttribute(Roles = "Company")]
        public ActionResult FreeExam(String FreeExam_Branch_Ref = "0", String FreeExam_Department_Ref = "0", String FreeExam_Term_Ref = "0", String FreeExam_Exam_Ref = "0", String FreeExamDtl_Customer_Ref = "0", String CustomerBranchRel_Reagent_Ref = "0", String CustomerBranchRel_Visitor_Ref = "0", String FreeExamDtl_Supervisor_Ref = "0", String FreeExamDtl_Referral = "", String CustomerBranchRel_MarketingType_Ref = "0", String FreeExam_DateFrom = "", String FreeExam_DateTo = "", String FreeExamDtl_Assessment = "0", String FreeExamDtl_DateFrom = "", String FreeExamDtl_DateTo = "")
        {
            // Points the shared report view at `GetFreeExamReport` for its data.
            ViewBag.GetReport = "GetFreeExamReport";
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Serves free-exam detail rows through the same load, filter, register and synchronize
        /// sequence; the filters cover both the exam itself and its detail rows.
        /// </summary>
        public ActionResult GetFreeExamReport()
        {
            #region [=== Set variables ===]
            Int64 CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie reqCookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(reqCookies["CompanyID"])) { CompanyID = Int64.Parse(reqCookies["CompanyID"]); }
            }
            #endregion

            #region [=== Get Form Values ===]
            NameValueCollection requestParams = Stimulsoft.Report.Mvc.StiMvcViewer.GetFormValues();
            #endregion

            #region [=== Create report ===]
            StiReport report = new StiReport();
            // Each company supplies its own `FreeExam.mrt` under its id folder.
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/FreeExam.mrt"));
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();
            #endregion

            #region [=== Get values from ajax ===]
            Int64? FreeExam_Branch_Ref = null;
            if (requestParams["FreeExam_Branch_Ref"] != "0") { FreeExam_Branch_Ref = Int64.Parse(requestParams["FreeExam_Branch_Ref"]); }
            Int64? FreeExam_Department_Ref = null;
            if (requestParams["FreeExam_Department_Ref"] != "0") { FreeExam_Department_Ref = Int64.Parse(requestParams["FreeExam_Department_Ref"]); }
            Int64? FreeExam_Term_Ref = null;
            if (requestParams["FreeExam_Term_Ref"] != "0") { FreeExam_Term_Ref = Int64.Parse(requestParams["FreeExam_Term_Ref"]); }
            Int64? FreeExam_Exam_Ref = null;
            if (requestParams["FreeExam_Exam_Ref"] != "0") { FreeExam_Exam_Ref = Int64.Parse(requestParams["FreeExam_Exam_Ref"]); }
            Int64? FreeExamDtl_Customer_Ref = null;
            if (requestParams["FreeExamDtl_Customer_Ref"] != "0") { FreeExamDtl_Customer_Ref = Int64.Parse(requestParams["FreeExamDtl_Customer_Ref"]); }
            Int64? CustomerBranchRel_Reagent_Ref = null;
            if (requestParams["CustomerBranchRel_Reagent_Ref"] != "0") { CustomerBranchRel_Reagent_Ref = Int64.Parse(requestParams["CustomerBranchRel_Reagent_Ref"]); }
            Int64? CustomerBranchRel_Visitor_Ref = null;
            if (requestParams["CustomerBranchRel_Visitor_Ref"] != "0") { CustomerBranchRel_Visitor_Ref = Int64.Parse(requestParams["CustomerBranchRel_Visitor_Ref"]); }
            Int64? FreeExamDtl_Supervisor_Ref = null;
            if (requestParams["FreeExamDtl_Supervisor_Ref"] != "0") { FreeExamDtl_Supervisor_Ref = Int64.Parse(requestParams["FreeExamDtl_Supervisor_Ref"]); }
            byte? FreeExamDtl_Referral = null;
            // As on the waiting list, the empty string is the "no filter" value for referral, so
            // "0" filters on referral 0.
            if (requestParams["FreeExamDtl_Referral"] != "") { FreeExamDtl_Referral = byte.Parse(requestParams["FreeExamDtl_Referral"]); }
            Int64? CustomerBranchRel_MarketingType_Ref = null;
            if (requestParams["CustomerBranchRel_MarketingType_Ref"] != "0") { CustomerBranchRel_MarketingType_Ref = Int64.Parse(requestParams["CustomerBranchRel_MarketingType_Ref"]); }
            DateTime? FreeExam_DateFrom = null;
            // Exam dates and detail dates form two independent ranges, each with an inclusive
            // end-of-day upper bound built the same way as in the other reports.
            if (requestParams["FreeExam_DateFrom"] != "") { FreeExam_DateFrom = GlobalFunctions.ConvertPersianDate(requestParams["FreeExam_DateFrom"]); }
            DateTime? FreeExam_DateTo = null;
            if (requestParams["FreeExam_DateTo"] != "") { FreeExam_DateTo = GlobalFunctions.ConvertPersianDateTime(requestParams["FreeExam_DateTo"], 23, 59, 59, 996); }
            bool? FreeExamDtl_Assessment = null;
            // "0" means both assessment states; "true" gives true and anything else gives false.
            if (requestParams["FreeExamDtl_Assessment"] != "0") { FreeExamDtl_Assessment = requestParams["FreeExamDtl_Assessment"] == "true"; }
            DateTime? FreeExamDtl_DateFrom = null;
            if (requestParams["FreeExamDtl_DateFrom"] != "") { FreeExamDtl_DateFrom = GlobalFunctions.ConvertPersianDate(requestParams["FreeExamDtl_DateFrom"]); }
            DateTime? FreeExamDtl_DateTo = null;
            if (requestParams["FreeExamDtl_DateTo"] != "") { FreeExamDtl_DateTo = GlobalFunctions.ConvertPersianDateTime(requestParams["FreeExamDtl_DateTo"], 23, 59, 59, 996); }
            #endregion

            #region [=== Get DataTable from database ===]
            // The last two positions of the detail query always receive null, and the remaining
            // filters are passed in the loader's positional order.
            DataTable table = FreeExamDetails.SelectAllFreeExamDetailsReportDT(1, Int32.MaxValue, CompanyID, FreeExam_Branch_Ref, FreeExam_Department_Ref, FreeExam_Term_Ref, FreeExam_Exam_Ref, FreeExamDtl_Customer_Ref, CustomerBranchRel_Reagent_Ref, CustomerBranchRel_Visitor_Ref, FreeExamDtl_Supervisor_Ref, FreeExamDtl_Referral, CustomerBranchRel_MarketingType_Ref, FreeExam_DateFrom, FreeExam_DateTo, FreeExamDtl_Assessment, FreeExamDtl_DateFrom, FreeExamDtl_DateTo, null, null);
            #endregion

            #region [=== Adding data to report ===]
            // The registered name must match the data source name that `FreeExam.mrt` binds to.
            report.RegData("SelectAllFreeExamDetailsReport", table);
            DataTable Pub_Company = new DataTable();
            Pub_Company = QuameTia.Pub_Company.SelectPub_CompanyDT(CompanyID);
            report.RegData("SelectPub_Company", Pub_Company);
            #endregion

            #region [=== Synchronize the report so all forms will take on the data of the dictionary ===]
            // Must follow both registrations so that the synchronized dictionary contains both
            // tables.
            report.Dictionary.Synchronize();
            #endregion

            #region [=== Add the host url to a variable to used with reports. Eg: for loading images ===]
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            #endregion

            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }
        #endregion

        #region [====== ClassSession ======]
        /// <summary>
        /// Company-role page for class sessions. Status and delay default to "All" here, because 0
        /// could be a real status value.
        /// </summary>
        [AuthorizeAttribute(Roles = "Company")]
        public ActionResult ClassSession(String Class_Branch_Ref = "0", String Class_Department_Ref = "0", String Class_Term_Ref = "0", String Course_CourseGroup_Ref = "0", String Class_Course_Ref = "0", String ClassSessions_Class_Ref = "0", String Class_ClassType_Ref = "0", String Class_Teacher_Ref = "0", String ClassSessions_Room_Ref = "0", String ClassSessions_Status = "All", String ClassSessions_DateFrom = "", String ClassSessions_DateTo = "", String ClassSessions_BeginTime = "", String ClassSessions_EndTime = "", String ClassSessions_HasDelay = "All")
        {
            // Points the shared report view at `GetClassSessionReport` for its data.
            ViewBag.GetReport = "GetClassSessionReport";
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Serves class-session rows through the same template, register and synchronize sequence
        /// as the other report actions.
        /// </summary>
        public ActionResult GetClassSessionReport()
        {
            #region [=== Set variables ===]
            Int64 CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie reqCookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(reqCookies["CompanyID"])) { CompanyID = Int64.Parse(reqCookies["CompanyID"]); }
            }
            #endregion

            #region [=== Get Form Values ===]
            NameValueCollection requestParams = Stimulsoft.Report.Mvc.StiMvcViewer.GetFormValues();
            #endregion

            #region [=== Create report ===]
            StiReport report = new StiReport();
            // Loads `ClassSession.mrt` from the current company's template folder.
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/ClassSession.mrt"));
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();
            #endregion

            #region [=== Get values from ajax ===]
            Int64? Class_Branch_Ref = null;
            if (requestParams["Class_Branch_Ref"] != "0") { Class_Branch_Ref = Int64.Parse(requestParams["Class_Branch_Ref"]); }
            Int64? Class_Department_Ref = null;
            if (requestParams["Class_Department_Ref"] != "0") { Class_Department_Ref = Int64.Parse(requestParams["Class_Department_Ref"]); }
            Int64? Class_Term_Ref = null;
            if (requestParams["Class_Term_Ref"] != "0") { Class_Term_Ref = Int64.Parse(requestParams["Class_Term_Ref"]); }
            Int64? Course_CourseGroup_Ref = null;
            if (requestParams["Course_CourseGroup_Ref"] != "0") { Course_CourseGroup_Ref = Int64.Parse(requestParams["Course_CourseGroup_Ref"]); }
            Int64? Class_Course_Ref = null;
            if (requestParams["Class_Course_Ref"] != "0") { Class_Course_Ref = Int64.Parse(requestParams["Class_Course_Ref"]); }
            Int64? ClassSessions_Class_Ref = null;
            if (requestParams["ClassSessions_Class_Ref"] != "0") { ClassSessions_Class_Ref = Int64.Parse(requestParams["ClassSessions_Class_Ref"]); }
            Int64? Class_ClassType_Ref = null;
            if (requestParams["Class_ClassType_Ref"] != "0") { Class_ClassType_Ref = Int64.Parse(requestParams["Class_ClassType_Ref"]); }
            Int64? Class_Teacher_Ref = null;
            if (requestParams["Class_Teacher_Ref"] != "0") { Class_Teacher_Ref = Int64.Parse(requestParams["Class_Teacher_Ref"]); }
            Int64? ClassSessions_Room_Ref = null;
            if (requestParams["ClassSessions_Room_Ref"] != "0") { ClassSessions_Room_Ref = Int64.Parse(requestParams["ClassSessions_Room_Ref"]); }
            int? ClassSessions_Status = null;
            // The sentinel here is "All"; any other value must parse as an int, so "0" becomes
            // status 0 rather than "no filter".
            if (requestParams["ClassSessions_Status"] != "All") { ClassSessions_Status = int.Parse(requestParams["ClassSessions_Status"]); }
            DateTime? ClassSessions_DateFrom = null;
            if (requestParams["ClassSessions_DateFrom"] != "") { ClassSessions_DateFrom = GlobalFunctions.ConvertPersianDate(requestParams["ClassSessions_DateFrom"]); }
            DateTime? ClassSessions_DateTo = null;
            if (requestParams["ClassSessions_DateTo"] != "") { ClassSessions_DateTo = GlobalFunctions.ConvertPersianDateTime(requestParams["ClassSessions_DateTo"], 23, 59, 59, 996); }
            String ClassSessions_BeginTime = null;
            // Begin and end times are passed through as text with no parsing; only an empty string
            // is turned into null.
            if (requestParams["ClassSessions_BeginTime"] != "") { ClassSessions_BeginTime = requestParams["ClassSessions_BeginTime"]; }
            String ClassSessions_EndTime = null;
            if (requestParams["ClassSessions_EndTime"] != "") { ClassSessions_EndTime = requestParams["ClassSessions_EndTime"]; }
            bool? ClassSessions_HasDelay = null;
            // "All" leaves the delay filter null. Otherwise only the exact "True" gives true,
            // because this comparison is capitalised, unlike the lower-case "true" checks
            // elsewhere.
            if (requestParams["ClassSessions_HasDelay"] != "All") { ClassSessions_HasDelay = requestParams["ClassSessions_HasDelay"] == "True"; }
            #endregion

            #region [=== Get DataTable from database ===]
            // The session loader receives the same leading 1 and `Int32.MaxValue` pair, followed
            // by the filters in positional order; the times go through as strings.
            DataTable table = ClassSessionsReport.SelectAllClassSessionsReportDT(1, Int32.MaxValue, CompanyID, Class_Branch_Ref, Class_Department_Ref, Class_Term_Ref, Course_CourseGroup_Ref, Class_Course_Ref, ClassSessions_Class_Ref, Class_ClassType_Ref, Class_Teacher_Ref, ClassSessions_Room_Ref, ClassSessions_Status, ClassSessions_DateFrom, ClassSessions_DateTo, ClassSessions_BeginTime, ClassSessions_EndTime, ClassSessions_HasDelay);
            #endregion

            #region [=== Adding data to report ===]
            // The registered name must match the data source name inside `ClassSession.mrt`.
            report.RegData("SelectAllClassSessionsReport", table);
            DataTable Pub_Company = new DataTable();
            Pub_Company = QuameTia.Pub_Company.SelectPub_CompanyDT(CompanyID);
            report.RegData("SelectPub_Company", Pub_Company);
            #endregion

            #region [=== Synchronize the report so all forms will take on the data of the dictionary ===]
            report.Dictionary.Synchronize();
            #endregion

            #region [=== Add the host url to a variable to used with reports. Eg: for loading images ===]
            // Sets `RootUrl` to the scheme, host and port of the current request, using the same
            // trimming as the other reports.
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            #endregion

            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }
        #endregion

        #region [====== Score ======]
        /// <summary>
        /// Company-role page for the score report. Its parameters use the "0" sentinel for every
        /// reference, including the exam and exam score.
        /// </summary>
        [AuthorizeAttribute(Roles = "Company")]
        public ActionResult Score(String Class_Branch_Ref = "0", String Class_Department_Ref = "0", String Class_Term_Ref = "0", String Course_CourseGroup_Ref = "0", String Class_Course_Ref = "0", String Registration_Class_Ref = "0", String Class_ClassType_Ref = "0", String Registration_Student_Ref = "0", String Class_Teacher_Ref = "0", String Score_Exam_Ref = "0", String Score_ExamScore_Ref = "0")
        {
            // Names `GetScoreReport` as the data action that the shared report view calls.
            ViewBag.GetReport = "GetScoreReport";
            return View("~/Views/Report.cshtml");
        }
        #endregion
    }
}
