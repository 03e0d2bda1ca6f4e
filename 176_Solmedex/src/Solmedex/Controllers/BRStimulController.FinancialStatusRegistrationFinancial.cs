/*
 * Builds Stimulsoft reports on financial status and registration payments for the branch stored in
 * the encrypted "Solmedex" cookie. Each Get*Report action reads the company and branch IDs from
 * that cookie and loads a template from the company's own folder. It then parses the values the
 * viewer posts, where "0" or "" means no filter, queries QuameTia and registers the resulting
 * tables by name. The page actions only set ViewBag.GetReport to the name of one of these data
 * actions and render the shared report view. The class registration report also turns
 * per-payment-type amounts into grid tables and links them with data relations.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public partial class BRStimulController : Controller
    {
        #region Financial Status
        /// <summary>
        /// Returns the rendered financial status report for one customer, filtered by optional
        /// department, term and date range.
        /// </summary>
        public ActionResult GetFinancialStatusReport()
        {
            // Both IDs stay 0 when the cookie or a key is absent, so the template is then loaded
            // from the "0" folder and branch 0 is queried.
            long companyID = 0, branchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"])) companyID = long.Parse(cookie["CompanyID"]);
                if (!string.IsNullOrEmpty(cookie["BranchID"])) branchID = long.Parse(cookie["BranchID"]);
            }
            // Filters come from the values the viewer posts with its request, not from this
            // action's parameters.
            System.Collections.Specialized.NameValueCollection form = Stimulsoft.Report.Mvc.StiMvcViewer.GetFormValues();
            Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();
            report.Load(Server.MapPath("~/Mrt/" + companyID + "/BRStimul/FinancialStatus.mrt"));
            // The template's own connections and data sources are removed so the report only holds
            // the tables registered below; Synchronize later rebuilds the dictionary from them.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();
            long? Department_ID = null;
            // "0" is the "all" sentinel and maps to null. The key must be present, because a
            // missing value is not equal to "0" and reaches long.Parse.
            if (form["Department_ID"] != "0")
                Department_ID = long.Parse(form["Department_ID"]);
            long? Term_ID = null;
            if (form["Term_ID"] != "0")
                Term_ID = long.Parse(form["Term_ID"]);
            // Customer_ID has no sentinel, so a customer must always be posted.
            long Customer_ID = long.Parse(form["Customer_ID"]);
            DateTime? BeginDate = null;
            if (form["BeginDate"] != "")
                BeginDate = GlobalFunctions.ConvertPersianDate(form["BeginDate"]);
            DateTime? EndDate = null;
            // The end date is moved to 23:59:59.996 of that day so rows later on the final day
            // still fall inside the range.
            if (form["EndDate"] != "")
                EndDate = GlobalFunctions.ConvertPersianDateTime(form["EndDate"], 23, 59, 59, 996);
            DataTable ListFinancialStatus = QuameTia.FinancialStatus.SelectAllFinancialStatusDT(branchID, Customer_ID, Department_ID, Term_ID, BeginDate, EndDate);
            report.RegData("SelectAllFinancialStatus", ListFinancialStatus);
            DataTable Pub_Customer = QuameTia.Pub_Customer.SelectPub_CustomerDT(string.Empty, null, Customer_ID);
            report.RegData("SelectPub_Customer", Pub_Customer);
            DataTable Pub_Branch = QuameTia.Pub_Branch.SelectPub_BranchDT(branchID);
            report.RegData("SelectPub_Branch", Pub_Branch);
            // Must follow the RegData calls so the dictionary picks up the registered tables.
            report.Dictionary.Synchronize();
            // Removing RawUrl (path and query) from the full request URL leaves only scheme, host
            // and port, which the template uses as its base address.
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }
        /// <summary>
        /// Renders the shared report page for the summary; the viewer on that page then calls the
        /// action named in ViewBag.GetReport for data.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult FinancialStatusSummary(string Department_ID = "0", string Term_ID = "0", string CustomerGroup_ID = "0", string BeginDate = "", string EndDate = "", string Status = "0")
        {
            ViewBag.GetReport = "GetFinancialStatusSummaryReport";
            return View("~/Views/Report.cshtml");
        }
        /// <summary>
        /// Same cookie, template and filter flow as the detailed report, but grouped by customer
        /// group instead of one customer.
        /// </summary>
        public ActionResult GetFinancialStatusSummaryReport()
        {
            long companyID = 0, branchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"])) companyID = long.Parse(cookie["CompanyID"]);
                if (!string.IsNullOrEmpty(cookie["BranchID"])) branchID = long.Parse(cookie["BranchID"]);
            }
            System.Collections.Specialized.NameValueCollection form = Stimulsoft.Report.Mvc.StiMvcViewer.GetFormValues();
            Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();
            report.Load(Server.MapPath("~/Mrt/" + companyID + "/BRStimul/FinancialStatusSummary.mrt"));
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();
            long? Department_ID = null;
            if (form["Department_ID"] != "0")
                Department_ID = long.Parse(form["Department_ID"]);
            long? Term_ID = null;
            if (form["Term_ID"] != "0")
                Term_ID = long.Parse(form["Term_ID"]);
            long? CustomerGroup_ID = null;
            if (form["CustomerGroup_ID"] != "0")
                CustomerGroup_ID = long.Parse(form["CustomerGroup_ID"]);
            DateTime? BeginDate = null;
            if (form["BeginDate"] != "")
                BeginDate = GlobalFunctions.ConvertPersianDate(form["BeginDate"]);
            DateTime? EndDate = null;
            if (form["EndDate"] != "")
                EndDate = GlobalFunctions.ConvertPersianDateTime(form["EndDate"], 23, 59, 59, 996);
            // Status has no sentinel and is parsed as a byte, so it must always be posted as a
            // number from 0 to 255.
            DataTable ListFinancialStatus = QuameTia.FinancialStatus.SelectAllFinancialStatusSummaryDT(branchID, Department_ID, Term_ID, CustomerGroup_ID, BeginDate, EndDate, byte.Parse(form["Status"]));
            report.RegData("SelectAllFinancialStatusSummary", ListFinancialStatus);
            DataTable Pub_Branch = QuameTia.Pub_Branch.SelectPub_BranchDT(branchID);
            report.RegData("SelectPub_Branch", Pub_Branch);
            report.Dictionary.Synchronize();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }
        #endregion
        #region Registration Financial
        [Authorize(Roles = "Branch")]
        public ActionResult RegistrationFinancial(string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Student_Ref = "0", string Class_Teacher_Ref = "0", string Class_Sex = "", string Customer_Sex = "", string Registration_RegDateFrom = "", string Registration_RegDateTo = "", string CustomerBranchRel_MarketingType_Ref = "0", string Registration_FromWeb = "0", string ReportType = "Class")
        {
            // Any ReportType other than "Class" or "ClassSummary" selects the student report.
            if (ReportType == "Class")
                ViewBag.GetReport = "GetRegistrationClassFinancialReport";
            else if (ReportType == "ClassSummary")
                ViewBag.GetReport = "GetRegistrationClassSummaryFinancialReport";
            else
                ViewBag.GetReport = "GetRegistrationStudentFinancialReport";
            return View("~/Views/Report.cshtml");
        }
        /// <summary>
        /// Builds the class registration finance report. It pivots each registration's payment rows
        /// into per-type tables and links them to the main rows through relations.
        /// </summary>
        public ActionResult GetRegistrationClassFinancialReport()
        {
            long companyID = 0, branchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"])) companyID = long.Parse(cookie["CompanyID"]);
                if (!string.IsNullOrEmpty(cookie["BranchID"])) branchID = long.Parse(cookie["BranchID"]);
            }
            System.Collections.Specialized.NameValueCollection form = Stimulsoft.Report.Mvc.StiMvcViewer.GetFormValues();
            Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();
            report.Load(Server.MapPath("~/Mrt/" + companyID + "/BRStimul/RegistrationClassFinancial.mrt"));
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();
            long? Class_Department_Ref = null;
            if (form["Class_Department_Ref"] != "0")
                Class_Department_Ref = long.Parse(form["Class_Department_Ref"]);
            // The term filter stays a string; both "" and "0" mean no filter, and any other value
            // is passed on unparsed.
            string Class_Term_Ref = null;
            if (form["Class_Term_Ref"] != "" && form["Class_Term_Ref"] != "0")
                Class_Term_Ref = form["Class_Term_Ref"];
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
            long? Registration_Student_Ref = null;
            if (form["Registration_Student_Ref"] != "0")
                Registration_Student_Ref = long.Parse(form["Registration_Student_Ref"]);
            long? Class_Teacher_Ref = null;
            if (form["Class_Teacher_Ref"] != "0")
                Class_Teacher_Ref = long.Parse(form["Class_Teacher_Ref"]);
            // Because "0" means no filter, 0 itself can never be used as a sex value in either
            // filter.
            int? Class_Sex = null;
            if (form["Class_Sex"] != "0")
                Class_Sex = int.Parse(form["Class_Sex"]);
            byte? Customer_Sex = null;
            if (form["Customer_Sex"] != "0")
                Customer_Sex = byte.Parse(form["Customer_Sex"]);
            DateTime? Registration_RegDateFrom = null;
            if (form["Registration_RegDateFrom"] != "")
                Registration_RegDateFrom = GlobalFunctions.ConvertPersianDate(form["Registration_RegDateFrom"]);
            DateTime? Registration_RegDateTo = null;
            if (form["Registration_RegDateTo"] != "")
                Registration_RegDateTo = GlobalFunctions.ConvertPersianDateTime(form["Registration_RegDateTo"], 23, 59, 59, 996);
            long? CustomerBranchRel_MarketingType_Ref = null;
            if (form["CustomerBranchRel_MarketingType_Ref"] != "0")
                CustomerBranchRel_MarketingType_Ref = long.Parse(form["CustomerBranchRel_MarketingType_Ref"]);
            bool? Registration_FromWeb = null;
            // "0" means no filter; "true" gives true and any other posted string gives false.
            if (form["Registration_FromWeb"] != "0")
                Registration_FromWeb = form["Registration_FromWeb"] == "true";
            int rowCount = 0;
            // Page 1 with a page size of int.MaxValue fetches every matching row in one call;
            // rowCount receives the total by ref.
            var ListRegistrationFinancial = QuameTia.RegistrationFinancial.SelectAllRegistrationFinancialReport(1, int.MaxValue, ref rowCount, companyID, branchID, Class_Department_Ref, Class_Term_Ref, Course_CourseGroup_Ref, Class_Course_Ref, Registration_Class_Ref, Class_ClassType_Ref, Registration_Student_Ref, Class_Teacher_Ref, Class_Sex, Customer_Sex, Registration_RegDateFrom, Registration_RegDateTo, CustomerBranchRel_MarketingType_Ref, byte.Parse(form["Status"]), Registration_FromWeb);
            // Amount for each registration and payment type; joined to the main rows on
            // Registration_ID.
            DataTable StudentPrices = new DataTable("StudentPrices");
            StudentPrices.Columns.Add(new DataColumn("Registration_ID", Type.GetType("System.Int64")));
            StudentPrices.Columns.Add(new DataColumn("Cash_PaymentType_Ref", Type.GetType("System.Int64")));
            StudentPrices.Columns.Add(new DataColumn("DetailedPrice", Type.GetType("System.Decimal")));
            // Summed amount for each class and payment type; joined to the main rows on class ID.
            DataTable ClassPrices = new DataTable("ClassPrices");
            ClassPrices.Columns.Add(new DataColumn("Class_ID", Type.GetType("System.Int64")));
            ClassPrices.Columns.Add(new DataColumn("Cash_PaymentType_Ref", Type.GetType("System.Int64")));
            ClassPrices.Columns.Add(new DataColumn("TotalPrice", Type.GetType("System.Decimal")));
            // Grand total for each payment type across all classes.
            DataTable TotalPrices = new DataTable("TotalPrices");
            TotalPrices.Columns.Add(new DataColumn("Cash_PaymentType_Ref", Type.GetType("System.Int64")));
            TotalPrices.Columns.Add(new DataColumn("TotalPrice", Type.GetType("System.Decimal")));
            // Every payment type is seeded with a zero total so it appears even when nothing was
            // paid with it, and so the loop at 204 always has a row to add to.
            var ListPaymentType = QuameTia.Pub_PaymentType.SelectAllPub_PaymentType(companyID, false);
            foreach (var item in ListPaymentType)
                TotalPrices.Rows.Add(item.PaymentType_ID, 0);
            // Distinct registration IDs, in the order they first appear.
            var ListRegistrationId = ListRegistrationFinancial.GroupBy(x => x.Registration_ID).Select(g => g.Key).ToList();
            List<RegistrationFinancial> TempListRegistrationFinancial = new List<RegistrationFinancial>();
            foreach (var regId in ListRegistrationId)
            {
                // Each registration must have a row with payment type 0, which serves as its main
                // row; First throws if there is none.
                var itemRegId = ListRegistrationFinancial.Where(x => x.Registration_ID == regId && x.Cash_PaymentType_Ref == 0).First();
                TempListRegistrationFinancial.Add(itemRegId);
                // Writes one row for every payment type, so each registration gets a full grid.
                // Example: types 3 and 5, and registration 10 with only a type 3 row of 200, gives
                // (10,3,200) and (10,5,0). Only the first matching row's amount is used.
                foreach (var type in ListPaymentType)
                {
                    var details = ListRegistrationFinancial.Where(x => x.Registration_ID == regId && x.Cash_PaymentType_Ref == type.PaymentType_ID);
                    decimal detailedPrice = 0;
                    if (details.Count() > 0)
                        detailedPrice = details.First().DetailedPrice;
                    StudentPrices.Rows.Add(regId, type.PaymentType_ID, detailedPrice);
                }
            }
            // Distinct class IDs taken from all rows, including the type 0 main rows.
            var ListClassId = ListRegistrationFinancial.GroupBy(x => x.Registration_Class_Ref).Select(g => g.Key).ToList();
            foreach (var classId in ListClassId)
            {
                foreach (var type in ListPaymentType)
                {
                    decimal totalPrice = 0;
                    // All of the class's rows for this type are summed; the sum stays 0 when there
                    // are none.
                    var details = ListRegistrationFinancial.Where(x => x.Registration_Class_Ref == classId && x.Cash_PaymentType_Ref == type.PaymentType_ID);
                    if (details.Count() > 0)
                        totalPrice = details.Sum(x => x.DetailedPrice);
                    ClassPrices.Rows.Add(classId, type.PaymentType_ID, totalPrice);
                    // Each class total is added once to its type's grand total. Example: class A
                    // at 200 and class B at 150 for type 3 make the type 3 total 350.
                    foreach (DataRow row in TotalPrices.Rows)
                    {
                        if (Convert.ToInt64(row["Cash_PaymentType_Ref"]) == type.PaymentType_ID)
                            row["TotalPrice"] = Convert.ToDecimal(row["TotalPrice"]) + totalPrice;
                    }
                }
            }
            // Only the type 0 main rows become the report's main data source; the amounts reach it
            // through the relations.
            DataTable SelectAllRegistrationFinancialReport = GlobalFunctions.ConvertToDataTable(TempListRegistrationFinancial, "SelectAllRegistrationFinancialReport");
            report.RegData("SelectAllRegistrationFinancialReport", SelectAllRegistrationFinancialReport);
            DataTable SelectAllPub_PaymentType = GlobalFunctions.ConvertToDataTable(ListPaymentType, "SelectAllPub_PaymentType");
            report.RegData("SelectAllPub_PaymentType", SelectAllPub_PaymentType);
            report.RegData("StudentPrices", StudentPrices);
            report.RegData("ClassPrices", ClassPrices);
            report.RegData("TotalPrices", TotalPrices);
            DataTable Pub_Branch = QuameTia.Pub_Branch.SelectPub_BranchDT(branchID);
            report.RegData("SelectPub_Branch", Pub_Branch);
            report.Dictionary.Synchronize();
            // Links each main row to its StudentPrices rows by Registration_ID. The Synchronize
            // call just before it is needed so the DataSources indexer can find the registered
            // tables.
            var relStudentPrice = new Stimulsoft.Report.Dictionary.StiDataRelation("StudentPriceRelation", "RegistrationStudentPrice", "RegistrationStudentPrice", report.Dictionary.DataSources["SelectAllRegistrationFinancialReport"], report.Dictionary.DataSources["StudentPrices"], new string[] { "Registration_ID" }, new string[] { "Registration_ID" });
            report.Dictionary.RegRelation(relStudentPrice, false);
            report.Dictionary.Relations.Add(relStudentPrice);
            report.Dictionary.Synchronize();
            // Links each main row to its class totals by matching Registration_Class_Ref with
            // Class_ID.
            var relClassPrice = new Stimulsoft.Report.Dictionary.StiDataRelation("ClassPriceRelation", "RegistrationClassPrice", "RegistrationClassPrice", report.Dictionary.DataSources["SelectAllRegistrationFinancialReport"], report.Dictionary.DataSources["ClassPrices"], new string[] { "Registration_Class_Ref" }, new string[] { "Class_ID" });
            report.Dictionary.RegRelation(relClassPrice, false);
            report.Dictionary.Relations.Add(relClassPrice);
            report.Dictionary.Synchronize();
            // Tells the template how many payment-type columns the grid has.
            report.Dictionary.Variables["PaymentTypeCount"].Value = SelectAllPub_PaymentType.Rows.Count.ToString();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }
        #endregion
    }
}
