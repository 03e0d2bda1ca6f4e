/*
 * Serves Stimulsoft reports that list students, teachers and classes. Each report uses two
 * actions. A page action renders the shared Report view and puts the name of its data action in
 * ViewBag.GetReport. The viewer then calls that data action, which reads the company ID from the
 * encrypted "Solmedex" cookie, loads that company's .mrt template, turns the viewer's posted form
 * values into nullable filters, queries a DataTable and registers it with the report. The action
 * also registers the company's own table, synchronizes the dictionary, sets the RootUrl variable
 * and returns the viewer's result.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Collections.Specialized;
using Stimulsoft.Report.Mvc;
using Stimulsoft.Report;
using QuameTia;
using System.Web.Security;
using System.Security.Cryptography;
using System.Data;
namespace Solmedex.Controllers
{
    public partial class CRStimulController : Controller
    {
        /// <summary>
        /// Page action for the student list. Its parameter names are the same keys that
        /// GetStudentListReport reads from the viewer's form values. The body only chooses the view
        /// and the data action.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult StudentList(string CustomerBranchRel_Branch_Ref = "0",
            string CustomerGroup_ID = "0",
            string CustomerBranchRel_Reagent_Ref = "",
            string CustomerBranchRel_Visitor_Ref = "",
            string CustomerBranchRel_Organization_Ref = "",
            string CustomerBranchRel_Code = "",
            string CustomerBranchRel_MarketingType_Ref = "",
            string Customer_FName = "",
            string Customer_LName = "",
            string Customer_BirthDayFrom = "",
            string Customer_BirthDayTo = "",
            string Customer_Sex = "",
            string Customer_MarriageType = "",
            string Customer_Description = "",
            string Customer_Address = "",
            string Customer_Country_Ref = "",
            string Customer_Religion_Ref = "",
            string Customer_Province_Ref = "",
            string Customer_City_Ref = "",
            string Customer_RegDateFrom = "",
            string Customer_RegDateTo = "",
            string Customer_Education_Status = "",
            string Customer_Diploma_Ref = "",
            string Customer_Education_Ref = "",
            string Customer_University = "",
            string Customer_DiplomaYear = "",
            string Customer_Average = "",
            string Customer_Job_Ref = "",
            string Customer_JobPlaceName = "",
            string Customer_JobPlaceType = "",
            string Customer_JobUnit = "",
            string Customer_JobDeanery = "",
            string Customer_JobHistory = "",
            string Customer_JobEmail = "",
            string Customer_JobAddress = "",
            string Customer_Active = "0",
            string CustomerTagRel_Tag_Ref = "0",
            string Class_Department_Ref = "0",
            string Class_Term_Ref = "0",
            string Student_HasClass = "0"
            )
        {
            // The shared Report view reads this name to know which action the viewer should call
            // for data. It must match a data action of this controller, here GetStudentListReport.
            ViewBag.GetReport = "GetStudentListReport";
            // Uses an absolute view path so every report action in this controller shares one view
            // instead of looking for a view named after the action.
            return View("~/Views/Report.cshtml");
        }
        /// <summary>
        /// Builds the student report. It runs four steps in order: get the company from the cookie,
        /// load and clear the template, parse about forty filters, then register the query result
        /// and company data before Synchronize. If any step throws (a missing template file, a
        /// non-numeric ID, a byte value over 255), the request fails before the viewer gets a
        /// result.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult GetStudentListReport()
        {
            // Stays 0 when the cookie or its CompanyID entry is absent. The template path, the
            // branch check and both queries then use company 0.
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie;
                // The stored cookie is encrypted, so its values can only be read after
                // CookieSecurityProvider.Decrypt returns a readable copy.
                cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    // Throws FormatException if the decrypted value is not a whole number. An
                    // empty value is skipped by the check above and leaves CompanyID at 0.
                    CompanyID = long.Parse(cookie["CompanyID"]);
                }
            }
            // Retrieve form values
            NameValueCollection formValues = StiMvcViewer.GetFormValues();

            // Create the report object
            StiReport report = new StiReport();

            // Load the report
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/StudentList.mrt"));

            // You have to call the Clear() method before the registration of data in the report
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // Starts as null and is filled only by the query further down. It is not read before
            // that.
            System.Data.DataTable dt = null;
            // Branch is required here and, unlike most filters, is not nullable. "0" parses to 0,
            // which the next line treats as all branches. A missing or non-numeric value throws
            // before any query runs.
            long Branch_ID = long.Parse(formValues["CustomerBranchRel_Branch_Ref"]);
            // A nonzero branch must belong to the cookie's company. Otherwise the request ends
            // with 403 and no data is queried. Example: with CompanyID 5, a branch whose
            // Branch_Company_Ref is 7 is refused.
            if (Branch_ID != 0 && Pub_Branch.SelectPub_Branch(Branch_ID).Branch_Company_Ref != CompanyID) return new HttpStatusCodeResult(403);
            // Each ID or enum filter follows one rule: the form value "0" means no filter and
            // gives null. Any other value is parsed. Every key must be present in the posted
            // values, because a missing key reads as null, passes the "0" test and then fails in
            // Parse.
            long? CustomerGroup_ID = null;
            if (formValues["CustomerGroup_ID"] != "0")
            {
                CustomerGroup_ID = long.Parse(formValues["CustomerGroup_ID"]);
            }
            long? CustomerBranchRel_Reagent_Ref = null;
            if (formValues["CustomerBranchRel_Reagent_Ref"] != "0")
            {
                CustomerBranchRel_Reagent_Ref = long.Parse(formValues["CustomerBranchRel_Reagent_Ref"]);
            }
            long? CustomerBranchRel_Visitor_Ref = null;
            if (formValues["CustomerBranchRel_Visitor_Ref"] != "0")
            {
                CustomerBranchRel_Visitor_Ref = long.Parse(formValues["CustomerBranchRel_Visitor_Ref"]);
            }
            long? CustomerBranchRel_Organization_Ref = null;
            if (formValues["CustomerBranchRel_Organization_Ref"] != "0")
            {
                CustomerBranchRel_Organization_Ref = long.Parse(formValues["CustomerBranchRel_Organization_Ref"]);
            }
            // Text filters use "" as the no-filter value instead of "0". Non-empty text goes to
            // the query as it arrives, with no trimming.
            string CustomerBranchRel_Code = null;
            if (formValues["CustomerBranchRel_Code"] != "")
            {
                CustomerBranchRel_Code = formValues["CustomerBranchRel_Code"];
            }
            long? CustomerBranchRel_MarketingType_Ref = null;
            if (formValues["CustomerBranchRel_MarketingType_Ref"] != "0")
            {
                CustomerBranchRel_MarketingType_Ref = long.Parse(formValues["CustomerBranchRel_MarketingType_Ref"]);
            }
            string Customer_FName = null;
            if (formValues["Customer_FName"] != "")
            {
                Customer_FName = formValues["Customer_FName"];
            }
            string Customer_LName = null;
            if (formValues["Customer_LName"] != "")
            {
                Customer_LName = formValues["Customer_LName"];
            }
            DateTime? Customer_BirthDayFrom = null;
            if (formValues["Customer_BirthDayFrom"] != "")
            {
                // The lower date bound is converted by GlobalFunctions.ConvertPersianDate, which
                // gives the start of the chosen day.
                Customer_BirthDayFrom = GlobalFunctions.ConvertPersianDate(formValues["Customer_BirthDayFrom"]);
            }
            DateTime? Customer_BirthDayTo = null;
            if (formValues["Customer_BirthDayTo"] != "")
            {
                // The upper bound is set to 23:59:59.996 on the chosen day, so a row stamped any
                // time on that day is not above the bound. For example, a To date of day D with a
                // row at D 18:30 still falls inside the range.
                Customer_BirthDayTo = GlobalFunctions.ConvertPersianDateTime(formValues["Customer_BirthDayTo"], 23, 59, 59, 996);
            }
            // Parsed as byte, so values must lie between 0 and 255. Since "0" means no filter, the
            // value 0 itself can never be sent as a filter.
            byte? Customer_Sex = null;
            if (formValues["Customer_Sex"] != "0")
            {
                Customer_Sex = byte.Parse(formValues["Customer_Sex"]);
            }
            byte? Customer_MarriageType = null;
            if (formValues["Customer_MarriageType"] != "0")
            {
                Customer_MarriageType = byte.Parse(formValues["Customer_MarriageType"]);
            }
            string Customer_Description = null;
            if (formValues["Customer_Description"] != "")
            {
                Customer_Description = formValues["Customer_Description"];
            }
            string Customer_Address = null;
            if (formValues["Customer_Address"] != "")
            {
                Customer_Address = formValues["Customer_Address"];
            }
            long? Customer_Country_Ref = null;
            if (formValues["Customer_Country_Ref"] != "0")
            {
                Customer_Country_Ref = long.Parse(formValues["Customer_Country_Ref"]);
            }
            long? Customer_Religion_Ref = null;
            if (formValues["Customer_Religion_Ref"] != "0")
            {
                Customer_Religion_Ref = long.Parse(formValues["Customer_Religion_Ref"]);
            }
            long? Customer_Province_Ref = null;
            if (formValues["Customer_Province_Ref"] != "0")
            {
                Customer_Province_Ref = long.Parse(formValues["Customer_Province_Ref"]);
            }
            long? Customer_City_Ref = null;
            if (formValues["Customer_City_Ref"] != "0")
            {
                Customer_City_Ref = long.Parse(formValues["Customer_City_Ref"]);
            }
            DateTime? Customer_RegDateFrom = null;
            if (formValues["Customer_RegDateFrom"] != "")
            {
                Customer_RegDateFrom = GlobalFunctions.ConvertPersianDate(formValues["Customer_RegDateFrom"]);
            }
            DateTime? Customer_RegDateTo = null;
            if (formValues["Customer_RegDateTo"] != "")
            {
                Customer_RegDateTo = GlobalFunctions.ConvertPersianDateTime(formValues["Customer_RegDateTo"], 23, 59, 59, 996);
            }
            byte? Customer_Education_Status = null;
            if (formValues["Customer_Education_Status"] != "0")
            {
                Customer_Education_Status = byte.Parse(formValues["Customer_Education_Status"]);
            }
            long? Customer_Diploma_Ref = null;
            if (formValues["Customer_Diploma_Ref"] != "0")
            {
                Customer_Diploma_Ref = long.Parse(formValues["Customer_Diploma_Ref"]);
            }
            long? Customer_Education_Ref = null;
            if (formValues["Customer_Education_Ref"] != "0")
            {
                Customer_Education_Ref = long.Parse(formValues["Customer_Education_Ref"]);
            }
            string Customer_University = null;
            if (formValues["Customer_University"] != "")
            {
                Customer_University = formValues["Customer_University"];
            }
            string Customer_DiplomaYear = null;
            if (formValues["Customer_DiplomaYear"] != "")
            {
                Customer_DiplomaYear = formValues["Customer_DiplomaYear"];
            }
            string Customer_Average = null;
            if (formValues["Customer_Average"] != "")
            {
                Customer_Average = formValues["Customer_Average"];
            }
            long? Customer_Job_Ref = null;
            if (formValues["Customer_Job_Ref"] != "0")
            {
                Customer_Job_Ref = long.Parse(formValues["Customer_Job_Ref"]);
            }
            string Customer_JobPlaceName = null;
            if (formValues["Customer_JobPlaceName"] != "")
            {
                Customer_JobPlaceName = formValues["Customer_JobPlaceName"];
            }
            string Customer_JobPlaceType = null;
            if (formValues["Customer_JobPlaceType"] != "")
            {
                Customer_JobPlaceType = formValues["Customer_JobPlaceType"];
            }
            string Customer_JobUnit = null;
            if (formValues["Customer_JobUnit"] != "")
            {
                Customer_JobUnit = formValues["Customer_JobUnit"];
            }
            string Customer_JobDeanery = null;
            if (formValues["Customer_JobDeanery"] != "")
            {
                Customer_JobDeanery = formValues["Customer_JobDeanery"];
            }
            string Customer_JobHistory = null;
            if (formValues["Customer_JobHistory"] != "")
            {
                Customer_JobHistory = formValues["Customer_JobHistory"];
            }
            string Customer_JobEmail = null;
            if (formValues["Customer_JobEmail"] != "")
            {
                Customer_JobEmail = formValues["Customer_JobEmail"];
            }
            string Customer_JobAddress = null;
            if (formValues["Customer_JobAddress"] != "")
            {
                Customer_JobAddress = formValues["Customer_JobAddress"];
            }
            // Tri-state flag: "0" gives null (no filter), exactly "true" gives true, and any other
            // value, such as "false" or "True", gives false.
            bool? Customer_Active = null;
            if (formValues["Customer_Active"] != "0")
            {
                Customer_Active = formValues["Customer_Active"] == "true";
            }
            long? CustomerTagRel_Tag_Ref = null;
            if (formValues["CustomerTagRel_Tag_Ref"] != "0")
            {
                CustomerTagRel_Tag_Ref = long.Parse(formValues["CustomerTagRel_Tag_Ref"]);
            }

            long? Class_Department_Ref = null;
            if (formValues["Class_Department_Ref"] != "0")
            {
                Class_Department_Ref = long.Parse(formValues["Class_Department_Ref"]);
            }
            long? Class_Term_Ref = null;
            if (formValues["Class_Term_Ref"] != "0")
            {
                Class_Term_Ref = long.Parse(formValues["Class_Term_Ref"]);
            }
            bool? Student_HasClass = null;
            if (formValues["Student_HasClass"] != "0")
            {
                Student_HasClass = formValues["Student_HasClass"] == "true";
            }

            // The branch goes in as a plain long with 0 for all branches, followed by the fixed
            // second argument 1 and every parsed filter in the order the query method declares.
            // CompanyID goes last, so the query is also scoped by the cookie's company.
            dt = BranchCustomer.SelectAllBranchCustomerReportDT(Branch_ID, 1, CustomerGroup_ID, CustomerBranchRel_Reagent_Ref, CustomerBranchRel_Visitor_Ref, CustomerBranchRel_Organization_Ref, CustomerBranchRel_Code, CustomerBranchRel_MarketingType_Ref, Customer_FName, Customer_LName, Customer_BirthDayFrom, Customer_BirthDayTo, Customer_Sex, Customer_MarriageType, Customer_Description, Customer_Address, Customer_Country_Ref, Customer_Religion_Ref, Customer_Province_Ref, Customer_City_Ref, Customer_RegDateFrom, Customer_RegDateTo, Customer_Education_Status, Customer_Diploma_Ref, Customer_Education_Ref, Customer_University, Customer_DiplomaYear, Customer_Average, Customer_Job_Ref, Customer_JobPlaceName, Customer_JobPlaceType, Customer_JobUnit, Customer_JobDeanery, Customer_JobHistory, Customer_JobEmail, Customer_JobAddress, Customer_Active, CustomerTagRel_Tag_Ref, Class_Department_Ref, Class_Term_Ref, Student_HasClass, CompanyID);

            // The name must match the data source name the template expects. After the Clear calls
            // above, this table and the company table are the report's only data.
            report.RegData("SelectAllBranchCustomerReport", dt);
            // Registers one more table with the company's own record, which the template can use
            // in headers or other company fields.
            System.Data.DataTable dt2 = Pub_Company.SelectPub_CompanyDT(CompanyID);
            report.RegData("SelectPub_Company", dt2);

            // Must come after every RegData call, so the dictionary's data sources and columns are
            // rebuilt from the tables just registered.
            report.Dictionary.Synchronize();

            // Removes the path and query from the full request URL, leaving scheme, host and port.
            // For example, a URL ending in "/CRStimul/GetStudentListReport?a=1", with that same
            // ending as RawUrl, leaves only the site origin. The template must define a variable
            // named RootUrl or the indexer finds nothing to set.
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            // Hands the prepared report to the Stimulsoft viewer, which renders it in reply to the
            // viewer's request.
            return StiMvcViewer.GetReportResult(report);
        }
        /// <summary>
        /// Page action for the teacher list. Its parameters use the same names as the form keys
        /// GetTeacherListReport parses, and the body only chooses the view and the data action.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult TeacherList(string CustomerBranchRel_Branch_Ref = "0", string CustomerGroup_ID = "0", string CustomerBranchRel_Code = "", string Customer_FName = "", string Customer_LName = "", string Customer_MarriageType = "0", string Customer_Country_Ref = "0", string Customer_Religion_Ref = "0", string Customer_Diploma_Ref = "0", string Customer_BirthDay = "", string Customer_MarriageDate = "", string Customer_Active = "0", string Teacher_HasClass = "0", string Course_Department_Ref = "0", string CourseTeacherRel_Course_Ref = "0")
        {
            ViewBag.GetReport = "GetTeacherListReport";
            return View("~/Views/Report.cshtml");
        }
        /// <summary>
        /// Builds the teacher report with the same cookie, template, branch check and registration
        /// order as the student report, but with a shorter set of filters and a different query.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult GetTeacherListReport()
        {
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie;
                cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyID = long.Parse(cookie["CompanyID"]);
                }
            }
            // Retrieve form values
            NameValueCollection formValues = StiMvcViewer.GetFormValues();

            StiReport report = new StiReport();

            // Each company has its own template folder. For example, CompanyID 12 loads
            // "~/Mrt/12/CRStimul/TeacherList.mrt", so the file must exist for every company that
            // opens this report.
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/TeacherList.mrt"));

            // Clears the database connections and data sources stored in the template. Without
            // this, the template's own definitions would stay beside the tables registered below.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();
            // Same required branch rule as in the student report: "0" means all branches, and a
            // nonzero branch must belong to the cookie's company or the request gets 403.
            long Branch_ID = long.Parse(formValues["CustomerBranchRel_Branch_Ref"]);
            if (Branch_ID != 0 && Pub_Branch.SelectPub_Branch(Branch_ID).Branch_Company_Ref != CompanyID) return new HttpStatusCodeResult(403);
            long? CustomerGroup_ID = null;
            if (formValues["CustomerGroup_ID"] != "0")
            {
                CustomerGroup_ID = long.Parse(formValues["CustomerGroup_ID"]);
            }
           
            string CustomerBranchRel_Code = null;
            if (formValues["CustomerBranchRel_Code"] != "")
            {
                CustomerBranchRel_Code = formValues["CustomerBranchRel_Code"];
            }
            string Customer_FName = null;
            if (formValues["Customer_FName"] != "")
            {
                Customer_FName = formValues["Customer_FName"];
            }
            string Customer_LName = null;
            if (formValues["Customer_LName"] != "")
            {
                Customer_LName = formValues["Customer_LName"];
            }

            byte? Customer_MarriageType = null;
            if (formValues["Customer_MarriageType"] != "0")
            {
                Customer_MarriageType = byte.Parse(formValues["Customer_MarriageType"]);
            }
            long? Customer_Country_Ref = null;
            if (formValues["Customer_Country_Ref"] != "0")
            {
                Customer_Country_Ref = long.Parse(formValues["Customer_Country_Ref"]);
            }

            long? Customer_Religion_Ref = null;
            if (formValues["Customer_Religion_Ref"] != "0")
            {
                Customer_Religion_Ref = long.Parse(formValues["Customer_Religion_Ref"]);
            }


            
            long? Customer_Diploma_Ref = null;
            if (formValues["Customer_Diploma_Ref"] != "0")
            {
                Customer_Diploma_Ref = long.Parse(formValues["Customer_Diploma_Ref"]);
            }
            // Birthday and marriage date are passed to the query as the raw strings from the form
            // and are not converted to DateTime, unlike the date ranges in the other reports.
            string Customer_BirthDay = null;
            if (formValues["Customer_BirthDay"] != "")
            {
                Customer_BirthDay = formValues["Customer_BirthDay"];
            }
            string Customer_MarriageDate = null;
            if (formValues["Customer_MarriageDate"] != "")
            {
                Customer_MarriageDate = formValues["Customer_MarriageDate"];
            }

            bool? Customer_Active = null;
            if (formValues["Customer_Active"] != "0")
            {
                Customer_Active = formValues["Customer_Active"] == "true";
            }
            // Tri-state like Customer_Active: "0" means no filter, and only the exact text "true"
            // gives true.
            bool? Teacher_HasClass = null;
            if (formValues["Teacher_HasClass"] != "0")
            {
                Teacher_HasClass = formValues["Teacher_HasClass"] == "true";
            }
            long? Course_Department_Ref = null;
            if (formValues["Course_Department_Ref"] != "0")
            {
                Course_Department_Ref = long.Parse(formValues["Course_Department_Ref"]);
            }
            long? CourseTeacherRel_Course_Ref = null;
            if (formValues["CourseTeacherRel_Course_Ref"] != "0")
            {
                CourseTeacherRel_Course_Ref = long.Parse(formValues["CourseTeacherRel_Course_Ref"]);
            }

            // The fixed second argument here is 2, where the student query gets 1. CompanyID again
            // goes last.
            DataTable dt = BranchCustomer.SelectAllTeacherReportDT(Branch_ID, 2, CustomerGroup_ID, CustomerBranchRel_Code, Customer_FName, Customer_LName, Customer_MarriageType, Customer_Country_Ref, Customer_Religion_Ref, Customer_Diploma_Ref, Customer_BirthDay, Customer_MarriageDate, Customer_Active, Teacher_HasClass, Course_Department_Ref, CourseTeacherRel_Course_Ref, CompanyID);
            report.RegData("SelectAllTeacherReport", dt);
            System.Data.DataTable dt2 = Pub_Company.SelectPub_CompanyDT(CompanyID);
            report.RegData("SelectPub_Company", dt2);

            // Runs after both RegData calls so the dictionary reflects the teacher table and the
            // company table.
            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// Page action for the class list. Its parameter names are the form keys GetClassListReport
        /// reads, including From/To pairs for dates, capacity and session count.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult ClassList(string Class_Branch_Ref = "0", string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Class_ClassType_Ref = "0", string Class_Teacher_Ref = "0", string ClassTime_Room_Ref = "0", string ClassTime_Day = "0", string Class_BeginDateFrom = "", string Class_BeginDateTo = "", string Class_EndDateFrom = "", string Class_EndDateTo = "", string Class_ExamDateFrom = "", string Class_ExamDateTo = "", string Class_CapacityFrom = "", string Class_CapacityTo = "", string Class_SessionCountFrom = "", string Class_SessionCountTo = "", string ClassTime_BeginTime = "", string ClassTime_EndTime = "", string Class_Closed = "0", string Class_Suspend = "0", string Class_Sex = "0")
        {
            ViewBag.GetReport = "GetClassListReport";
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Builds the class report. It uses the same cookie, template and registration steps as the
        /// other data actions. The differences are that the branch is optional and the query result
        /// is adjusted before it is registered.
        /// </summary>
        public ActionResult GetClassListReport()
        {
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie;
                cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyID = long.Parse(cookie["CompanyID"]);
                }
            }
            // Retrieve form values
            NameValueCollection formValues = StiMvcViewer.GetFormValues();

            // Create the report object
            StiReport report = new StiReport();

            // Load the report
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/ClassList.mrt"));

            // You have to call the Clear() method before the registration of data in the report
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // Branch is nullable here, with "0" giving null, and there is no branch-to-company
            // check. The cookie's CompanyID is passed to the query as its own argument.
            long? Branch_ID = null;
            if (formValues["Class_Branch_Ref"] != "0")
            {
                Branch_ID = long.Parse(formValues["Class_Branch_Ref"]);
            }
            long? Department_ID = null;
            if (formValues["Class_Department_Ref"] != "0")
            {
                Department_ID = long.Parse(formValues["Class_Department_Ref"]);
            }
            long? Term_ID = null;
            if (formValues["Class_Term_Ref"] != "0")
            {
                Term_ID = long.Parse(formValues["Class_Term_Ref"]);
            }
            long? CourseGroup_ID = null;
            if (formValues["Course_CourseGroup_Ref"] != "0")
            {
                CourseGroup_ID = long.Parse(formValues["Course_CourseGroup_Ref"]);
            }
            long? Course_ID = null;
            if (formValues["Class_Course_Ref"] != "0")
            {
                Course_ID = long.Parse(formValues["Class_Course_Ref"]);
            }
            long? ClassType_ID = null;
            if (formValues["Class_ClassType_Ref"] != "0")
            {
                ClassType_ID = long.Parse(formValues["Class_ClassType_Ref"]);
            }
            long? Teacher_ID = null;
            if (formValues["Class_Teacher_Ref"] != "0")
            {
                Teacher_ID = long.Parse(formValues["Class_Teacher_Ref"]);
            }
            long? Room_ID = null;
            if (formValues["ClassTime_Room_Ref"] != "0")
            {
                Room_ID = long.Parse(formValues["ClassTime_Room_Ref"]);
            }
            // Day is parsed as byte, so "0" cannot be chosen as a day filter because it means no
            // filter.
            byte? Day = null;
            if (formValues["ClassTime_Day"] != "0")
            {
                Day = byte.Parse(formValues["ClassTime_Day"]);
            }
            DateTime? BeginDateFrom = null;
            if (formValues["Class_BeginDateFrom"] != "")
            {
                BeginDateFrom = GlobalFunctions.ConvertPersianDate(formValues["Class_BeginDateFrom"]);
            }
            DateTime? BeginDateTo = null;
            if (formValues["Class_BeginDateTo"] != "")
            {
                BeginDateTo = GlobalFunctions.ConvertPersianDateTime(formValues["Class_BeginDateTo"], 23, 59, 59, 996);
            }
            DateTime? EndDateFrom = null;
            if (formValues["Class_EndDateFrom"] != "")
            {
                EndDateFrom = GlobalFunctions.ConvertPersianDate(formValues["Class_EndDateFrom"]);
            }
            DateTime? EndDateTo = null;
            if (formValues["Class_EndDateTo"] != "")
            {
                EndDateTo = GlobalFunctions.ConvertPersianDateTime(formValues["Class_EndDateTo"], 23, 59, 59, 996);
            }
            DateTime? ExamDateFrom = null;
            if (formValues["Class_ExamDateFrom"] != "")
            {
                ExamDateFrom = GlobalFunctions.ConvertPersianDate(formValues["Class_ExamDateFrom"]);
            }
            DateTime? ExamDateTo = null;
            if (formValues["Class_ExamDateTo"] != "")
            {
                ExamDateTo = GlobalFunctions.ConvertPersianDateTime(formValues["Class_ExamDateTo"], 23, 59, 59, 996);
            }
            // Numeric range bounds use "" as the no-filter value rather than "0", so an entered 0
            // is a real bound. For example, CapacityFrom "0" sends 0. A non-integer value throws
            // FormatException.
            int? CapacityFrom = null;
            if (formValues["Class_CapacityFrom"] != "")
            {
                CapacityFrom = int.Parse(formValues["Class_CapacityFrom"]);
            }
            int? CapacityTo = null;
            if (formValues["Class_CapacityTo"] != "")
            {
                CapacityTo = int.Parse(formValues["Class_CapacityTo"]);
            }
            int? SessionCountFrom = null;
            if (formValues["Class_SessionCountFrom"] != "")
            {
                SessionCountFrom = int.Parse(formValues["Class_SessionCountFrom"]);
            }
            int? SessionCountTo = null;
            if (formValues["Class_SessionCountTo"] != "")
            {
                SessionCountTo = int.Parse(formValues["Class_SessionCountTo"]);
            }
            // Times go to the query as the form's strings, without parsing, so their format is
            // whatever the query method accepts.
            string BeginTime = null;
            if (formValues["ClassTime_BeginTime"] != "")
            {
                BeginTime = formValues["ClassTime_BeginTime"];
            }
            string EndTime = null;
            if (formValues["ClassTime_EndTime"] != "")
            {
                EndTime = formValues["ClassTime_EndTime"];
            }
            bool? Closed = null;
            if (formValues["Class_Closed"] != "0")
            {
                Closed = formValues["Class_Closed"] == "true";
            }
            bool? Suspend = null;
            if (formValues["Class_Suspend"] != "0")
            {
                Suspend = formValues["Class_Suspend"] == "true";
            }
            // Parsed as int here, while sex filters in the other reports are parsed as byte.
            int? Sex = null;
            if (formValues["Class_Sex"] != "0")
            {
                Sex = int.Parse(formValues["Class_Sex"]);
            }

            // The query takes 1 and int.MaxValue ahead of CompanyID and the filters, then the
            // filters in the order the method declares.
            DataTable dt = Classes.SelectAllClassesReportDT(1, int.MaxValue, CompanyID, Branch_ID, Department_ID, Term_ID, ClassType_ID, Course_ID, CapacityFrom, CapacityTo, SessionCountFrom, SessionCountTo, BeginDateFrom, BeginDateTo, EndDateFrom, EndDateTo, ExamDateFrom, ExamDateTo, CourseGroup_ID, Teacher_ID, Room_ID, Day, BeginTime, EndTime, Closed, Suspend, Sex);
            // Adjusts each row in place before registering. This needs a writable string column
            // named Class_Times in the result, or the indexer throws.
            foreach (DataRow row in dt.Rows)
            {
                // Removes trailing dashes and spaces only. For example, "Sat 10-12 - Mon 14-16 - "
                // becomes "Sat 10-12 - Mon 14-16", while dashes inside the text stay. A DBNull
                // value becomes an empty string.
                row["Class_Times"] = row["Class_Times"].ToString().TrimEnd('-', ' ');
            }
            // Registered only after the trim loop, so the report sees the cleaned Class_Times
            // values.
            report.RegData("SelectAllClassesReport", dt);

            System.Data.DataTable dt2 = Pub_Company.SelectPub_CompanyDT(CompanyID);
            report.RegData("SelectPub_Company", dt2);

            report.Dictionary.Synchronize();

            // Same origin-only root URL as the other reports, found by removing RawUrl from the
            // full URL.
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }
        /// <summary>
        /// Page action for the registration list. Unlike most filters here, Class_Sex and
        /// Customer_Sex default to "" instead of "0".
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult RegistrationList(string Class_Branch_Ref = "0", string Class_Department_Ref = "0",
            string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0",
            string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Student_Ref = "0",
            string Class_Teacher_Ref = "0", string Class_Sex = "",
            string Customer_Sex = "", string Registration_RegDateFrom = "", string Registration_RegDateTo = "",
            string Registration_Canceled = "0", string Registration_Suspended = "0", string Customer_Active = "0",
            string CustomerTagRel_Tag_Ref = "0", string CustomerBranchRel_MarketingType_Ref = "0",
            string Registration_FromWeb = "0", string Registration_Status = "0", string Registration_User_Ref = "0"
            )
        {
            // The viewer will call GetRegistrationListReport for this report's data. That name
            // must match a data action of this controller.
            ViewBag.GetReport = "GetRegistrationListReport";
            return View("~/Views/Report.cshtml");
        }
    }
}
