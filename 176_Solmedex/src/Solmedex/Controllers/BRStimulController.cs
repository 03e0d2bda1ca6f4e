/*
 * Builds the branch-level list reports for students, teachers and classes, and opens the
 * registration report page, using Stimulsoft. Each report has two Branch-role actions. The first
 * renders the shared Report view with ViewBag.GetReport set to the name of its companion action.
 * The companion reads the company and branch IDs from the decrypted Solmedex cookie and the
 * viewer's filter form. It then loads a per-company .mrt template, swaps the template's data for
 * DataTables queried with those values, and returns the viewer result. Every filter follows one
 * rule: "0" for an ID, enum or flag, or "" for text, dates and numbers, means no filter and
 * becomes null.
 */
using QuameTia;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Mvc;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using System.Web.Caching;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public partial class BRStimulController : Controller
    {
        /// <summary>
        /// Page action for the student list. It only renders the shared report view and does not
        /// query any data. Its default values ("" for text, "0" for IDs and flags) follow the same
        /// no-filter convention that GetStudentListReport applies to the viewer form.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult StudentList(string CustomerGroup_ID = "", string CustomerBranchRel_Reagent_Ref = "", string CustomerBranchRel_Visitor_Ref = "", string CustomerBranchRel_Organization_Ref = "", string CustomerBranchRel_Code = "", string CustomerBranchRel_MarketingType_Ref = "", string Customer_FName = "", string Customer_LName = "", string Customer_BirthDayFrom = "", string Customer_BirthDayTo = "", string Customer_Sex = ""
            , string Customer_MarriageType = "", string Customer_Description = "", string Customer_Address = "", string Customer_Country_Ref = "", string Customer_Religion_Ref = "", string Customer_Province_Ref = "", string Customer_City_Ref = "", string Customer_RegDateFrom = "", string Customer_RegDateTo = "", string Customer_Education_Status = "", string Customer_Diploma_Ref = ""
            , string Customer_Education_Ref = "", string Customer_University = "", string Customer_DiplomaYear = "", string Customer_Average = "", string Customer_Job_Ref = "", string Customer_JobPlaceName = "", string Customer_JobPlaceType = "", string Customer_JobUnit = "", string Customer_JobDeanery = "", string Customer_JobHistory = "", string Customer_JobEmail = ""
            , string Customer_JobAddress = "", string Customer_Active = "0", string CustomerTagRel_Tag_Ref = "0", string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Student_HasClass = "0")
        {
            // The string must match the name of the data action below, because this value is how
            // the shared view knows which action builds the report. Renaming either one without
            // the other breaks the link.
            ViewBag.GetReport = "GetStudentListReport";
            return View("~/Views/Report.cshtml");
        }
        /// <summary>
        /// Data action for the student list. It reads the tenant IDs, parses about forty filters
        /// into nullable values, queries the customers and the branch header, binds both to the
        /// template and hands the report to the viewer.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult GetStudentListReport()
        {
            // Both IDs stay 0 when the cookie or a key is missing. The template path then resolves
            // to the "0" company folder, and the queries run for branch 0.
            long CompanyID = 0;
            long BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                // The cookie values are read only after CookieSecurityProvider.Decrypt. A present
                // but non-numeric value makes long.Parse throw rather than fall back to 0.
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
            // The filter values come from the Stimulsoft viewer's posted form, not from this
            // action's parameters. Each key read below must be present: a missing key yields null,
            // null is unequal to "0", and the Parse call then throws.
            NameValueCollection form = StiMvcViewer.GetFormValues();
            StiReport report = new StiReport();
            // Templates are stored per company. For example, CompanyID 12 loads
            // ~/Mrt/12/BRStimul/StudentList.mrt, so each company needs its own copy of the file.
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/StudentList.mrt"));
            // The template's stored connections and data sources are cleared so that only the
            // DataTables registered below feed the report. Synchronize later rebuilds the
            // dictionary from them.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // ID filters use "0" as "any". For example, "0" leaves the value null so the query
            // does not narrow by group, while "15" becomes 15L.
            long? CustomerGroup_ID = null;
            if (form["CustomerGroup_ID"] != "0")
            {
                CustomerGroup_ID = long.Parse(form["CustomerGroup_ID"]);
            }
            long? CustomerBranchRel_Reagent_Ref = null;
            if (form["CustomerBranchRel_Reagent_Ref"] != "0")
            {
                CustomerBranchRel_Reagent_Ref = long.Parse(form["CustomerBranchRel_Reagent_Ref"]);
            }
            long? CustomerBranchRel_Visitor_Ref = null;
            if (form["CustomerBranchRel_Visitor_Ref"] != "0")
            {
                CustomerBranchRel_Visitor_Ref = long.Parse(form["CustomerBranchRel_Visitor_Ref"]);
            }
            long? CustomerBranchRel_Organization_Ref = null;
            if (form["CustomerBranchRel_Organization_Ref"] != "0")
            {
                CustomerBranchRel_Organization_Ref = long.Parse(form["CustomerBranchRel_Organization_Ref"]);
            }
            // Text filters use "" as "any". Any other text, including whitespace, is passed
            // through unchanged.
            string CustomerBranchRel_Code = null;
            if (form["CustomerBranchRel_Code"] != "")
            {
                CustomerBranchRel_Code = form["CustomerBranchRel_Code"];
            }
            long? CustomerBranchRel_MarketingType_Ref = null;
            if (form["CustomerBranchRel_MarketingType_Ref"] != "0")
            {
                CustomerBranchRel_MarketingType_Ref = long.Parse(form["CustomerBranchRel_MarketingType_Ref"]);
            }
            string Customer_FName = null;
            if (form["Customer_FName"] != "")
            {
                Customer_FName = form["Customer_FName"];
            }
            string Customer_LName = null;
            if (form["Customer_LName"] != "")
            {
                Customer_LName = form["Customer_LName"];
            }
            // A lower date bound is converted from the posted text by
            // GlobalFunctions.ConvertPersianDate. The matching upper bound below uses the DateTime
            // variant.
            DateTime? Customer_BirthDayFrom = null;
            if (form["Customer_BirthDayFrom"] != "")
            {
                Customer_BirthDayFrom = GlobalFunctions.ConvertPersianDate(form["Customer_BirthDayFrom"]);
            }
            DateTime? Customer_BirthDayTo = null;
            if (form["Customer_BirthDayTo"] != "")
            {
                // The upper bound is pinned to 23:59:59.996 of the chosen day, so records from any
                // time on that last day still fall inside the range.
                Customer_BirthDayTo = GlobalFunctions.ConvertPersianDateTime(form["Customer_BirthDayTo"], 23, 59, 59, 996);
            }
            // Sex and marriage type are parsed as byte. A value above 255 or a non-numeric value
            // makes byte.Parse throw.
            byte? Customer_Sex = null;
            if (form["Customer_Sex"] != "0")
            {
                Customer_Sex = byte.Parse(form["Customer_Sex"]);
            }
            byte? Customer_MarriageType = null;
            if (form["Customer_MarriageType"] != "0")
            {
                Customer_MarriageType = byte.Parse(form["Customer_MarriageType"]);
            }
            string Customer_Description = null;
            if (form["Customer_Description"] != "")
            {
                Customer_Description = form["Customer_Description"];
            }
            string Customer_Address = null;
            if (form["Customer_Address"] != "")
            {
                Customer_Address = form["Customer_Address"];
            }
            long? Customer_Country_Ref = null;
            if (form["Customer_Country_Ref"] != "0")
            {
                Customer_Country_Ref = long.Parse(form["Customer_Country_Ref"]);
            }
            long? Customer_Religion_Ref = null;
            if (form["Customer_Religion_Ref"] != "0")
            {
                Customer_Religion_Ref = long.Parse(form["Customer_Religion_Ref"]);
            }
            long? Customer_Province_Ref = null;
            if (form["Customer_Province_Ref"] != "0")
            {
                Customer_Province_Ref = long.Parse(form["Customer_Province_Ref"]);
            }
            long? Customer_City_Ref = null;
            if (form["Customer_City_Ref"] != "0")
            {
                Customer_City_Ref = long.Parse(form["Customer_City_Ref"]);
            }
            DateTime? Customer_RegDateFrom = null;
            if (form["Customer_RegDateFrom"] != "")
            {
                Customer_RegDateFrom = GlobalFunctions.ConvertPersianDate(form["Customer_RegDateFrom"]);
            }
            DateTime? Customer_RegDateTo = null;
            if (form["Customer_RegDateTo"] != "")
            {
                Customer_RegDateTo = GlobalFunctions.ConvertPersianDateTime(form["Customer_RegDateTo"], 23, 59, 59, 996);
            }
            byte? Customer_Education_Status = null;
            if (form["Customer_Education_Status"] != "0")
            {
                Customer_Education_Status = byte.Parse(form["Customer_Education_Status"]);
            }
            long? Customer_Diploma_Ref = null;
            if (form["Customer_Diploma_Ref"] != "0")
            {
                Customer_Diploma_Ref = long.Parse(form["Customer_Diploma_Ref"]);
            }
            long? Customer_Education_Ref = null;
            if (form["Customer_Education_Ref"] != "0")
            {
                Customer_Education_Ref = long.Parse(form["Customer_Education_Ref"]);
            }
            string Customer_University = null;
            if (form["Customer_University"] != "")
            {
                Customer_University = form["Customer_University"];
            }
            string Customer_DiplomaYear = null;
            if (form["Customer_DiplomaYear"] != "")
            {
                Customer_DiplomaYear = form["Customer_DiplomaYear"];
            }
            string Customer_Average = null;
            if (form["Customer_Average"] != "")
            {
                Customer_Average = form["Customer_Average"];
            }
            long? Customer_Job_Ref = null;
            if (form["Customer_Job_Ref"] != "0")
            {
                Customer_Job_Ref = long.Parse(form["Customer_Job_Ref"]);
            }
            string Customer_JobPlaceName = null;
            if (form["Customer_JobPlaceName"] != "")
            {
                Customer_JobPlaceName = form["Customer_JobPlaceName"];
            }
            string Customer_JobPlaceType = null;
            if (form["Customer_JobPlaceType"] != "")
            {
                Customer_JobPlaceType = form["Customer_JobPlaceType"];
            }
            string Customer_JobUnit = null;
            if (form["Customer_JobUnit"] != "")
            {
                Customer_JobUnit = form["Customer_JobUnit"];
            }
            string Customer_JobDeanery = null;
            if (form["Customer_JobDeanery"] != "")
            {
                Customer_JobDeanery = form["Customer_JobDeanery"];
            }
            string Customer_JobHistory = null;
            if (form["Customer_JobHistory"] != "")
            {
                Customer_JobHistory = form["Customer_JobHistory"];
            }
            string Customer_JobEmail = null;
            if (form["Customer_JobEmail"] != "")
            {
                Customer_JobEmail = form["Customer_JobEmail"];
            }
            string Customer_JobAddress = null;
            if (form["Customer_JobAddress"] != "")
            {
                Customer_JobAddress = form["Customer_JobAddress"];
            }
            // Tri-state flag: "0" means no filter, the exact text "true" gives true, and any other
            // value, such as "false" or "True", gives false.
            bool? Customer_Active = null;
            if (form["Customer_Active"] != "0")
            {
                Customer_Active = form["Customer_Active"] == "true";
            }
            long? CustomerTagRel_Tag_Ref = null;
            if (form["CustomerTagRel_Tag_Ref"] != "0")
            {
                CustomerTagRel_Tag_Ref = long.Parse(form["CustomerTagRel_Tag_Ref"]);
            }
            long? Class_Department_Ref = null;
            if (form["Class_Department_Ref"] != "0")
            {
                Class_Department_Ref = long.Parse(form["Class_Department_Ref"]);
            }
            long? Class_Term_Ref = null;
            if (form["Class_Term_Ref"] != "0")
            {
                Class_Term_Ref = long.Parse(form["Class_Term_Ref"]);
            }
            bool? Student_HasClass = null;
            if (form["Student_HasClass"] != "0")
            {
                Student_HasClass = form["Student_HasClass"] == "true";
            }
            // Every parsed filter goes to one query, together with the cookie's BranchID and the
            // constant 1. The teacher query below passes 2 in the same position. The argument
            // order must match the query method's parameter list, because many neighbouring
            // arguments share a type.
            DataTable dt = BranchCustomer.SelectAllBranchCustomerReportDT(BranchID, 1, CustomerGroup_ID, CustomerBranchRel_Reagent_Ref, CustomerBranchRel_Visitor_Ref, CustomerBranchRel_Organization_Ref, CustomerBranchRel_Code, CustomerBranchRel_MarketingType_Ref, Customer_FName, Customer_LName, Customer_BirthDayFrom, Customer_BirthDayTo, Customer_Sex, Customer_MarriageType, Customer_Description, Customer_Address, Customer_Country_Ref, Customer_Religion_Ref
                , Customer_Province_Ref, Customer_City_Ref, Customer_RegDateFrom, Customer_RegDateTo, Customer_Education_Status, Customer_Diploma_Ref, Customer_Education_Ref, Customer_University, Customer_DiplomaYear, Customer_Average, Customer_Job_Ref, Customer_JobPlaceName, Customer_JobPlaceType, Customer_JobUnit, Customer_JobDeanery, Customer_JobHistory
                , Customer_JobEmail, Customer_JobAddress, Customer_Active, CustomerTagRel_Tag_Ref, Class_Department_Ref, Class_Term_Ref, Student_HasClass);
            // The name under which the table is registered must match the data source name the
            // StudentList template's components refer to, or those components show no rows.
            report.RegData("SelectAllBranchCustomerReport", dt);

            // The branch's own record is registered as a second source, keyed by the same
            // BranchID.
            DataTable dt2 = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dt2);

            // Synchronize builds the dictionary's data sources and columns from the registered
            // tables, so it must run after both RegData calls. RootUrl is then set by removing the
            // path and query (RawUrl) from the full request URL, which leaves the scheme, host and
            // port. The template must define a RootUrl variable for this cast to work.
            report.Dictionary.Synchronize();
            ((StiExpression)report.Dictionary.Variables["RootUrl"]).Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            // The viewer result carries the built report back to the viewer on the shared Report
            // view.
            return StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// Page action for the teacher list. Like StudentList, it only points the shared report
        /// view at its data action. Its defaults mirror the "0" and "" sentinels the data action
        /// checks.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult TeacherList(string CustomerGroup_ID = "0", string CustomerBranchRel_Code = "", string Customer_FName = ""
            , string Customer_LName = "", string Customer_MarriageType = "0", string Customer_Country_Ref = "0", string Customer_Religion_Ref = "0"
            , string Customer_Diploma_Ref = "0", string Customer_BirthDay = "", string Customer_MarriageDate = "", string Customer_Active = "0"
            , string Teacher_HasClass = "0", string Course_Department_Ref = "0", string CourseTeacherRel_Course_Ref = "0")
        {
            // This value must stay equal to the name of GetTeacherListReport.
            ViewBag.GetReport = "GetTeacherListReport";
            return View("~/Views/Report.cshtml");
        }
        /// <summary>
        /// Data action for the teacher list. It reads the tenant and the viewer form the same way
        /// as the student report, but with a smaller filter set and a course-based filter.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult GetTeacherListReport()
        {
            // CompanyID picks the template folder and BranchID scopes both queries. Each stays 0
            // when the cookie or its key is absent.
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
            NameValueCollection form = StiMvcViewer.GetFormValues();
            StiReport report = new StiReport();
            // Loads the company's TeacherList template. The dictionary is then cleared so that
            // only the tables registered below supply data.
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/TeacherList.mrt"));
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // An ID filter: "0" means no filter, and any other value must parse as a long.
            long? CustomerGroup_ID = null;
            if (form["CustomerGroup_ID"] != "0")
            {
                CustomerGroup_ID = long.Parse(form["CustomerGroup_ID"]);
            }
            string CustomerBranchRel_Code = null;
            if (form["CustomerBranchRel_Code"] != "")
            {
                CustomerBranchRel_Code = form["CustomerBranchRel_Code"];
            }
            string Customer_FName = null;
            if (form["Customer_FName"] != "")
            {
                Customer_FName = form["Customer_FName"];
            }
            string Customer_LName = null;
            if (form["Customer_LName"] != "")
            {
                Customer_LName = form["Customer_LName"];
            }
            byte? Customer_MarriageType = null;
            if (form["Customer_MarriageType"] != "0")
            {
                Customer_MarriageType = byte.Parse(form["Customer_MarriageType"]);
            }
            long? Customer_Country_Ref = null;
            if (form["Customer_Country_Ref"] != "0")
            {
                Customer_Country_Ref = long.Parse(form["Customer_Country_Ref"]);
            }
            long? Customer_Religion_Ref = null;
            if (form["Customer_Religion_Ref"] != "0")
            {
                Customer_Religion_Ref = long.Parse(form["Customer_Religion_Ref"]);
            }
            long? Customer_Diploma_Ref = null;
            if (form["Customer_Diploma_Ref"] != "0")
            {
                Customer_Diploma_Ref = long.Parse(form["Customer_Diploma_Ref"]);
            }
            // Unlike the student report's date ranges, the birth day and marriage date are passed
            // as raw text without calendar conversion. The query receives exactly what the viewer
            // posted.
            string Customer_BirthDay = null;
            if (form["Customer_BirthDay"] != "")
            {
                Customer_BirthDay = form["Customer_BirthDay"];
            }
            string Customer_MarriageDate = null;
            if (form["Customer_MarriageDate"] != "")
            {
                Customer_MarriageDate = form["Customer_MarriageDate"];
            }
            // For both flags, "0" leaves them unset, "true" selects true, and any other text
            // selects false.
            bool? Customer_Active = null;
            if (form["Customer_Active"] != "0")
            {
                Customer_Active = form["Customer_Active"] == "true";
            }
            bool? Teacher_HasClass = null;
            if (form["Teacher_HasClass"] != "0")
            {
                Teacher_HasClass = form["Teacher_HasClass"] == "true";
            }
            long? Course_Department_Ref = null;
            if (form["Course_Department_Ref"] != "0")
            {
                Course_Department_Ref = long.Parse(form["Course_Department_Ref"]);
            }
            long? CourseTeacherRel_Course_Ref = null;
            if (form["CourseTeacherRel_Course_Ref"] != "0")
            {
                CourseTeacherRel_Course_Ref = long.Parse(form["CourseTeacherRel_Course_Ref"]);
            }
            // The teacher query gets the branch, the constant 2 and the parsed filters, in the
            // order of the query method's parameters.
            DataTable dt = BranchCustomer.SelectAllTeacherReportDT(BranchID, 2, CustomerGroup_ID, CustomerBranchRel_Code, Customer_FName
            , Customer_LName, Customer_MarriageType, Customer_Country_Ref, Customer_Religion_Ref, Customer_Diploma_Ref, Customer_BirthDay, Customer_MarriageDate, Customer_Active, Teacher_HasClass, Course_Department_Ref
            , CourseTeacherRel_Course_Ref);
            report.RegData("SelectAllTeacherReport", dt);

            // The same branch header source as the other reports, so the templates can share their
            // header layout.
            DataTable dt2 = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dt2);

            // Synchronize must follow registration. RootUrl again becomes the request URL with its
            // RawUrl part removed, which leaves the site root.
            report.Dictionary.Synchronize();
            ((StiExpression)report.Dictionary.Variables["RootUrl"]).Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// Page action for the class list. It only sets the name of the data action for the shared
        /// report view. Its defaults mark unused range and time filters with "".
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult ClassList(string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0"
            , string Class_ClassType_Ref = "0", string Class_Teacher_Ref = "0", string ClassTime_Room_Ref = "0", string ClassTime_Day = "0", string Class_BeginDateFrom = ""
            , string Class_BeginDateTo = "", string Class_EndDateFrom = "", string Class_EndDateTo = "", string Class_ExamDateFrom = "", string Class_ExamDateTo = ""
            , string Class_CapacityFrom = "", string Class_CapacityTo = "", string Class_SessionCountFrom = "", string Class_SessionCountTo = "", string ClassTime_BeginTime = ""
            , string ClassTime_EndTime = "", string Class_Closed = "0", string Class_Suspend = "0", string Class_Sex = "0")
        {
            // This value must stay equal to the name of GetClassListReport.
            ViewBag.GetReport = "GetClassListReport";
            return View("~/Views/Report.cshtml");
        }
        /// <summary>
        /// Data action for the class list. Besides the shared tenant and form handling, it tidies
        /// the Class_Times column before the table reaches the report.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult GetClassListReport()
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
            NameValueCollection form = StiMvcViewer.GetFormValues();
            StiReport report = new StiReport();
            // Loads the company's ClassList template. Clearing the dictionary makes the registered
            // DataTables the only data.
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/ClassList.mrt"));
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            long? Class_Department_Ref = null;
            if (form["Class_Department_Ref"] != "0")
            {
                Class_Department_Ref = long.Parse(form["Class_Department_Ref"]);
            }
            long? Class_Term_Ref = null;
            if (form["Class_Term_Ref"] != "0")
            {
                Class_Term_Ref = long.Parse(form["Class_Term_Ref"]);
            }
            long? Course_CourseGroup_Ref = null;
            if (form["Course_CourseGroup_Ref"] != "0")
            {
                Course_CourseGroup_Ref = long.Parse(form["Course_CourseGroup_Ref"]);
            }
            long? Class_Course_Ref = null;
            if (form["Class_Course_Ref"] != "0")
            {
                Class_Course_Ref = long.Parse(form["Class_Course_Ref"]);
            }
            long? Class_ClassType_Ref = null;
            if (form["Class_ClassType_Ref"] != "0")
            {
                Class_ClassType_Ref = long.Parse(form["Class_ClassType_Ref"]);
            }
            long? Class_Teacher_Ref = null;
            if (form["Class_Teacher_Ref"] != "0")
            {
                Class_Teacher_Ref = long.Parse(form["Class_Teacher_Ref"]);
            }
            long? ClassTime_Room_Ref = null;
            if (form["ClassTime_Room_Ref"] != "0")
            {
                ClassTime_Room_Ref = long.Parse(form["ClassTime_Room_Ref"]);
            }
            // The weekday filter is parsed as byte, with "0" meaning any day.
            byte? ClassTime_Day = null;
            if (form["ClassTime_Day"] != "0")
            {
                ClassTime_Day = byte.Parse(form["ClassTime_Day"]);
            }
            // Begin, end and exam dates each form a range. The lower bound is converted at the
            // start of the day, and the upper bound below at 23:59:59.996, so the last day counts
            // in full.
            DateTime? Class_BeginDateFrom = null;
            if (form["Class_BeginDateFrom"] != "")
            {
                Class_BeginDateFrom = GlobalFunctions.ConvertPersianDate(form["Class_BeginDateFrom"]);
            }
            DateTime? Class_BeginDateTo = null;
            if (form["Class_BeginDateTo"] != "")
            {
                Class_BeginDateTo = GlobalFunctions.ConvertPersianDateTime(form["Class_BeginDateTo"], 23, 59, 59, 996);
            }
            DateTime? Class_EndDateFrom = null;
            if (form["Class_EndDateFrom"] != "")
            {
                Class_EndDateFrom = GlobalFunctions.ConvertPersianDate(form["Class_EndDateFrom"]);
            }
            DateTime? Class_EndDateTo = null;
            if (form["Class_EndDateTo"] != "")
            {
                Class_EndDateTo = GlobalFunctions.ConvertPersianDateTime(form["Class_EndDateTo"], 23, 59, 59, 996);
            }
            DateTime? Class_ExamDateFrom = null;
            if (form["Class_ExamDateFrom"] != "")
            {
                Class_ExamDateFrom = GlobalFunctions.ConvertPersianDate(form["Class_ExamDateFrom"]);
            }
            DateTime? Class_ExamDateTo = null;
            if (form["Class_ExamDateTo"] != "")
            {
                Class_ExamDateTo = GlobalFunctions.ConvertPersianDateTime(form["Class_ExamDateTo"], 23, 59, 59, 996);
            }
            // Capacity and session-count bounds use "" rather than "0" as "any". A posted "0"
            // therefore becomes a real bound of 0 instead of no filter.
            int? Class_CapacityFrom = null;
            if (form["Class_CapacityFrom"] != "")
            {
                Class_CapacityFrom = int.Parse(form["Class_CapacityFrom"]);
            }
            int? Class_CapacityTo = null;
            if (form["Class_CapacityTo"] != "")
            {
                Class_CapacityTo = int.Parse(form["Class_CapacityTo"]);
            }
            int? Class_SessionCountFrom = null;
            if (form["Class_SessionCountFrom"] != "")
            {
                Class_SessionCountFrom = int.Parse(form["Class_SessionCountFrom"]);
            }
            int? Class_SessionCountTo = null;
            if (form["Class_SessionCountTo"] != "")
            {
                Class_SessionCountTo = int.Parse(form["Class_SessionCountTo"]);
            }
            // Start and end times are passed as the posted text, without parsing.
            string ClassTime_BeginTime = null;
            if (form["ClassTime_BeginTime"] != "")
            {
                ClassTime_BeginTime = form["ClassTime_BeginTime"];
            }
            string ClassTime_EndTime = null;
            if (form["ClassTime_EndTime"] != "")
            {
                ClassTime_EndTime = form["ClassTime_EndTime"];
            }
            // Closed and suspended follow the tri-state rule: "0" means unset, "true" means true,
            // and anything else means false.
            bool? Class_Closed = null;
            if (form["Class_Closed"] != "0")
            {
                Class_Closed = form["Class_Closed"] == "true";
            }
            bool? Class_Suspend = null;
            if (form["Class_Suspend"] != "0")
            {
                Class_Suspend = form["Class_Suspend"] == "true";
            }
            // Class_Sex is parsed as int here, while the student report parses Customer_Sex as
            // byte.
            int? Class_Sex = null;
            if (form["Class_Sex"] != "0")
            {
                Class_Sex = int.Parse(form["Class_Sex"]);
            }
            // Unlike the customer queries, this one also receives CompanyID. It takes the
            // constants 1 and int.MaxValue ahead of the tenant IDs, then the filters in its own
            // parameter order.
            DataTable dt = Classes.SelectAllClassesReportDT(1, int.MaxValue, CompanyID, BranchID, Class_Department_Ref, Class_Term_Ref, Class_ClassType_Ref, Class_Course_Ref, Class_CapacityFrom, Class_CapacityTo, Class_SessionCountFrom, Class_SessionCountTo, Class_BeginDateFrom, Class_BeginDateTo, Class_EndDateFrom, Class_EndDateTo, Class_ExamDateFrom
                , Class_ExamDateTo, Course_CourseGroup_Ref, Class_Teacher_Ref, ClassTime_Room_Ref, ClassTime_Day, ClassTime_BeginTime, ClassTime_EndTime, Class_Closed, Class_Suspend, Class_Sex);
            // Rows are changed in place before registration, so the report shows the trimmed text.
            foreach (DataRow row in dt.Rows)
            {
                // Repeated trailing dashes and spaces are removed. For example, "Sat 8-10 - Mon
                // 10-12 - " becomes "Sat 8-10 - Mon 10-12", while a value ending in a digit is
                // unchanged. A DBNull value becomes an empty string.
                row["Class_Times"] = row["Class_Times"].ToString().TrimEnd('-', ' ');
            }
            // The registered name must match the data source name used in the ClassList template.
            report.RegData("SelectAllClassesReport", dt);

            DataTable dt2 = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dt2);

            // Synchronize must follow the RegData calls. RootUrl is derived from the request just
            // as in the other reports.
            report.Dictionary.Synchronize();
            ((StiExpression)report.Dictionary.Variables["RootUrl"]).Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// Page action for the registration list. It renders the shared report view and names its
        /// data action. Here Class_Sex and Customer_Sex default to "" rather than "0", unlike the
        /// other reports.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult RegistrationList(string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0"
            , string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Student_Ref = "0", string Class_Teacher_Ref = "0"
            , string Class_Sex = "", string Customer_Sex = "", string Registration_RegDateFrom = "", string Registration_RegDateTo = "", string Registration_Canceled = "0"
            , string Registration_Suspended = "0", string Customer_Active = "0", string Registration_TopScore = "", string CustomerTagRel_Tag_Ref = "0", string CustomerBranchRel_MarketingType_Ref = "0"
            , string Registration_FromWeb = "0", string Registration_Status = "0", string Registration_User_Ref = "0")
        {
            // This string is the name the shared view uses to reach the registration report's data
            // action. It must equal that action's name.
            ViewBag.GetReport = "GetRegistrationListReport";
            return View("~/Views/Report.cshtml");
        }

    }
}
