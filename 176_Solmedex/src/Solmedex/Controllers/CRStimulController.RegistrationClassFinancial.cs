/*
 * Two MVC actions build Stimulsoft financial reports on class registrations for the company whose
 * ID is read from the encrypted cookie. Each loads that company's .mrt template, clears its
 * design-time data, turns viewer form values into nullable filters where "0" (or "" for dates)
 * means no filter, and fetches all matching RegistrationFinancial rows in one call. The row with
 * Cash_PaymentType_Ref 0 becomes the main record, and the other rows are pivoted into
 * per-payment-type price tables plus a grand total per payment type. These tables, the payment
 * types and the company data are registered with the report, joined by relations, and returned
 * through the viewer.
 */
namespace Solmedex.Controllers
{
    using Stimulsoft.Report;
    using Stimulsoft.Report.Dictionary;
    using Stimulsoft.Report.Mvc;
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Data;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;

    public partial class CRStimulController : Controller
    {
        /// <summary>
        /// Builds the per-registration report: one main row per registration, with that
        /// registration's price per payment type in StudentPrices and class sums in ClassPrices.
        /// </summary>
        public ActionResult GetRegistrationClassFinancialReport()
        {
            // Stays 0 when the cookie or its CompanyID is missing, so the template is loaded from
            // folder "0" and all queries use company 0.
            var companyId = 0L;
            if (Request.Cookies["Solmedex"] != null)
            {
                // The cookie is decrypted before CompanyID is read; a non-numeric CompanyID makes
                // long.Parse throw.
                HttpCookie cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookies["CompanyID"]))
                {
                    companyId = long.Parse(cookies["CompanyID"]);
                }
            }

            // Every filter below comes from these viewer form values.
            NameValueCollection parameters = StiMvcViewer.GetFormValues();
            StiReport report = new StiReport();
            // Templates are kept per company; for example, companyId 12 loads
            // ~/Mrt/12/CRStimul/RegistrationClassFinancial.mrt.
            report.Load(Server.MapPath("~/Mrt/" + companyId + "/CRStimul/RegistrationClassFinancial.mrt"));

            // The template's own databases and data sources are dropped so that only the tables
            // registered by RegData below remain, and Synchronize rebuilds them.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // "0" means no branch filter; any other value is parsed, and a missing key gives null,
            // which is not "0", so long.Parse throws.
            long? branch = null;
            if (parameters["Class_Branch_Ref"] != "0")
                branch = long.Parse(parameters["Class_Branch_Ref"]);

            long? department = null;
            if (parameters["Class_Department_Ref"] != "0")
                department = long.Parse(parameters["Class_Department_Ref"]);

            // Term stays a string, and both "" and "0" mean any term.
            String term = null;
            if (parameters["Class_Term_Ref"] != "" && parameters["Class_Term_Ref"] != "0")
                term = parameters["Class_Term_Ref"];

            long? courseGroup = null;
            if (parameters["Course_CourseGroup_Ref"] != "0")
                courseGroup = long.Parse(parameters["Course_CourseGroup_Ref"]);

            long? course = null;
            if (parameters["Class_Course_Ref"] != "0")
                course = long.Parse(parameters["Class_Course_Ref"]);

            long? classIds = null;
            if (parameters["Registration_Class_Ref"] != "0")
                classIds = long.Parse(parameters["Registration_Class_Ref"]);

            long? classType = null;
            if (parameters["Class_ClassType_Ref"] != "0")
                classType = long.Parse(parameters["Class_ClassType_Ref"]);

            long? student = null;
            if (parameters["Registration_Student_Ref"] != "0")
                student = long.Parse(parameters["Registration_Student_Ref"]);

            long? teacher = null;
            if (parameters["Class_Teacher_Ref"] != "0")
                teacher = long.Parse(parameters["Class_Teacher_Ref"]);

            int? classSex = null;
            if (parameters["Class_Sex"] != "0")
                classSex = int.Parse(parameters["Class_Sex"]);

            byte? customerSex = null;
            if (parameters["Customer_Sex"] != "0")
                customerSex = byte.Parse(parameters["Customer_Sex"]);

            DateTime? registrationDateFrom = null;
            // An empty string leaves the lower bound open.
            if (parameters["Registration_RegDateFrom"] != "")
                registrationDateFrom = QuameTia.GlobalFunctions.ConvertPersianDate(parameters["Registration_RegDateFrom"]);

            DateTime? registrationDateTo = null;
            // The upper bound is set to the last moment of the given day, so registrations made on
            // that day are included.
            if (parameters["Registration_RegDateTo"] != "")
                registrationDateTo = QuameTia.GlobalFunctions.ConvertPersianDateTime(parameters["Registration_RegDateTo"], 23, 59, 59, 996);

            long? registerType = null;
            if (parameters["CustomerBranchRel_MarketingType_Ref"] != "0")
                registerType = long.Parse(parameters["CustomerBranchRel_MarketingType_Ref"]);

            // "0" means both kinds; otherwise only the exact text "true" gives true and every
            // other value gives false.
            bool? fromWeb = null;
            if (parameters["Registration_FromWeb"] != "0")
                fromWeb = parameters["Registration_FromWeb"] == "true";

            int recordCount = 0;
            // Page 1 with int.MaxValue as page size fetches every match in one page. Status has no
            // "0" check, so it is always parsed and passed, and a missing value makes byte.Parse
            // throw.
            List<QuameTia.RegistrationFinancial> list = QuameTia.RegistrationFinancial.SelectAllRegistrationFinancialReport(1, int.MaxValue, ref recordCount, companyId, branch, department, term, courseGroup, course, classIds, classType, student, teacher, classSex, customerSex, registrationDateFrom, registrationDateTo, registerType, byte.Parse(parameters["Status"]), fromWeb);

            // One row per registration and payment type, holding that registration's price for the
            // type.
            DataTable studentPriceDT = new System.Data.DataTable("StudentPrices");
            studentPriceDT.Columns.Add(new DataColumn("Registration_ID", System.Type.GetType("System.Int64")));
            studentPriceDT.Columns.Add(new DataColumn("Cash_PaymentType_Ref", System.Type.GetType("System.Int64")));
            studentPriceDT.Columns.Add(new DataColumn("DetailedPrice", System.Type.GetType("System.Decimal")));

            // One row per class and payment type, holding the sum over all registrations of the
            // class.
            DataTable classPriceDT = new System.Data.DataTable("ClassPrices");
            classPriceDT.Columns.Add(new DataColumn("Class_ID", System.Type.GetType("System.Int64")));
            classPriceDT.Columns.Add(new DataColumn("Cash_PaymentType_Ref", System.Type.GetType("System.Int64")));
            classPriceDT.Columns.Add(new DataColumn("TotalPrice", System.Type.GetType("System.Decimal")));

            // One row per payment type, holding the sum over all classes.
            DataTable totalPricesDT = new System.Data.DataTable("TotalPrices");
            totalPricesDT.Columns.Add(new DataColumn("Cash_PaymentType_Ref", System.Type.GetType("System.Int64")));
            totalPricesDT.Columns.Add(new DataColumn("TotalPrice", System.Type.GetType("System.Decimal")));

            // The order of these payment types sets the row order of all three price tables.
            List<QuameTia.Pub_PaymentType> plist = QuameTia.Pub_PaymentType.SelectAllPub_PaymentType(companyId, false);
            foreach (var type in plist)
            {
                // Each total is seeded with 0 so the class loop below can add to it.
                totalPricesDT.Rows.Add(new object[] { type.PaymentType_ID, 0 });
            }
            // Distinct registration IDs, in the order each first appears in the list.
            List<long> regIDs = list.GroupBy(x => x.Registration_ID).Select(g => g.Key).ToList();
            List<QuameTia.RegistrationFinancial> stdList = new List<QuameTia.RegistrationFinancial>();
            foreach (var regId in regIDs)
            {
                // A registration with no payment-type-0 row makes First throw. This row is the
                // only one per registration that reaches the main data source.
                QuameTia.RegistrationFinancial stdAll = list.Where(x => x.Registration_ID == regId && x.Cash_PaymentType_Ref == 0).First();
                stdList.Add(stdAll);
                foreach (var type in plist)
                {
                    // A payment type with no row gets 0, and only the first matching row is used.
                    // For example, registration 5 with rows for types 0 and 2 and payment types
                    // {1, 2} yields (5, 1, 0) and (5, 2, its price).
                    var std = list.Where(r => r.Registration_ID == regId && r.Cash_PaymentType_Ref == type.PaymentType_ID);
                    decimal x = 0;
                    if (std.Count() > 0)
                        x = std.First().DetailedPrice;
                    studentPriceDT.Rows.Add(new object[] { regId, type.PaymentType_ID, x });
                }
            }

            // Distinct class IDs across all fetched registrations.
            List<long> classIDs = list.GroupBy(x => x.Registration_Class_Ref).Select(g => g.Key).ToList();
            foreach (var classId in classIDs)
            {
                foreach (var type in plist)
                {
                    decimal x = 0;
                    // Unlike the per-registration step, this sums across registrations: two
                    // registrations in class 7 paying 100 and 50 by type 1 give (7, 1, 150).
                    var std = list.Where(r => r.Registration_Class_Ref == classId && r.Cash_PaymentType_Ref == type.PaymentType_ID);
                    if (std.Count() > 0)
                        x = std.Sum(r => r.DetailedPrice);

                    classPriceDT.Rows.Add(new object[] { classId, type.PaymentType_ID, x });

                    // Scans for the seeded total of this payment type and adds the class sum to
                    // it, so after all classes each total covers every class.
                    foreach (DataRow row in totalPricesDT.Rows)
                    {
                        if (Convert.ToInt64(row["Cash_PaymentType_Ref"]) == type.PaymentType_ID)
                        {
                            row["TotalPrice"] = Convert.ToDecimal(row["TotalPrice"]) + x;
                        }
                    }
                }
            }

            // Only the payment-type-0 rows form the main data source; per-type prices are reached
            // through the relations below.
            DataTable resultDT = QuameTia.GlobalFunctions.ConvertToDataTable(stdList, "SelectAllRegistrationFinancialReport");
            // These names must match the data source names the template and the relations below
            // expect.
            report.RegData("SelectAllRegistrationFinancialReport", resultDT);
            DataTable paymentTypeDT = QuameTia.GlobalFunctions.ConvertToDataTable(plist, "SelectAllPub_PaymentType");
            report.RegData("SelectAllPub_PaymentType", paymentTypeDT);
            report.RegData("StudentPrices", studentPriceDT);
            report.RegData("ClassPrices", classPriceDT);
            report.RegData("TotalPrices", totalPricesDT);
            DataTable companyDT = QuameTia.Pub_Company.SelectPub_CompanyDT(companyId);
            report.RegData("SelectPub_Company", companyDT);

            // The relations below look up data sources by name, so the registered data must be
            // synchronized into the dictionary first.
            report.Dictionary.Synchronize();

            // Links each main row to its StudentPrices rows by Registration_ID; the relation is
            // both registered and added to the dictionary's relation list, then synchronized
            // again.
            StiDataRelation relation = new StiDataRelation("StudentPriceRelation", "RegistrationStudentPrice", "RegistrationStudentPrice", report.Dictionary.DataSources["SelectAllRegistrationFinancialReport"], report.Dictionary.DataSources["StudentPrices"], new[] { "Registration_ID" }, new[] { "Registration_ID" });
            report.Dictionary.RegRelation(relation, false);
            report.Dictionary.Relations.Add(relation);
            report.Dictionary.Synchronize();

            // Links each main row to the ClassPrices rows of its class by matching
            // Registration_Class_Ref to Class_ID.
            relation = new StiDataRelation("ClassPriceRelation", "RegistrationClassPrice", "RegistrationClassPrice", report.Dictionary.DataSources["SelectAllRegistrationFinancialReport"], report.Dictionary.DataSources["ClassPrices"], new[] { "Registration_Class_Ref" }, new[] { "Class_ID" });
            report.Dictionary.RegRelation(relation, false);
            report.Dictionary.Relations.Add(relation);
            report.Dictionary.Synchronize();

            // Gives the template the number of payment types as a string; this variable must
            // already exist in the template.
            report.Dictionary.Variables["PaymentTypeCount"].Value = paymentTypeDT.Rows.Count.ToString();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return StiMvcViewer.GetReportResult(report);
        }
        /// <summary>
        /// Builds the per-class summary report: one main row per class whose money fields are the
        /// sums over the class's registrations, plus ClassPrices and TotalPrices.
        /// </summary>
        public ActionResult GetRegistrationClassSummaryFinancialReport()
        {
            // Same company lookup as above; without the cookie or CompanyID, company 0 and folder
            // "0" are used.
            var companyId = 0L;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookies["CompanyID"]))
                {
                    companyId = long.Parse(cookies["CompanyID"]);
                }
            }

            // Filters are read and parsed the same way as in the per-registration report.
            NameValueCollection parameters = StiMvcViewer.GetFormValues();
            StiReport report = new StiReport();
            report.Load(Server.MapPath("~/Mrt/" + companyId + "/CRStimul/RegistrationClassSummaryFinancial.mrt"));

            report.Dictionary.Databases.Clear();
            // As above, template data sources are replaced by the tables registered below.
            report.Dictionary.DataSources.Clear();

            long? branch = null;
            if (parameters["Class_Branch_Ref"] != "0")
                branch = long.Parse(parameters["Class_Branch_Ref"]);

            long? department = null;
            if (parameters["Class_Department_Ref"] != "0")
                department = long.Parse(parameters["Class_Department_Ref"]);

            String term = null;
            if (parameters["Class_Term_Ref"] != "" && parameters["Class_Term_Ref"] != "0")
                term = parameters["Class_Term_Ref"];

            long? courseGroup = null;
            if (parameters["Course_CourseGroup_Ref"] != "0")
                courseGroup = long.Parse(parameters["Course_CourseGroup_Ref"]);

            long? course = null;
            if (parameters["Class_Course_Ref"] != "0")
                course = long.Parse(parameters["Class_Course_Ref"]);

            long? classIds = null;
            if (parameters["Registration_Class_Ref"] != "0")
                classIds = long.Parse(parameters["Registration_Class_Ref"]);

            long? classType = null;
            if (parameters["Class_ClassType_Ref"] != "0")
                classType = long.Parse(parameters["Class_ClassType_Ref"]);

            long? student = null;
            if (parameters["Registration_Student_Ref"] != "0")
                student = long.Parse(parameters["Registration_Student_Ref"]);

            long? teacher = null;
            if (parameters["Class_Teacher_Ref"] != "0")
                teacher = long.Parse(parameters["Class_Teacher_Ref"]);

            int? classSex = null;
            if (parameters["Class_Sex"] != "0")
                classSex = int.Parse(parameters["Class_Sex"]);

            byte? customerSex = null;
            if (parameters["Customer_Sex"] != "0")
                customerSex = byte.Parse(parameters["Customer_Sex"]);

            DateTime? registrationDateFrom = null;
            if (parameters["Registration_RegDateFrom"] != "")
                registrationDateFrom = QuameTia.GlobalFunctions.ConvertPersianDate(parameters["Registration_RegDateFrom"]);

            DateTime? registrationDateTo = null;
            if (parameters["Registration_RegDateTo"] != "")
                registrationDateTo = QuameTia.GlobalFunctions.ConvertPersianDateTime(parameters["Registration_RegDateTo"], 23, 59, 59, 996);

            long? registerType = null;
            if (parameters["CustomerBranchRel_MarketingType_Ref"] != "0")
                registerType = long.Parse(parameters["CustomerBranchRel_MarketingType_Ref"]);

            bool? fromWeb = null;
            if (parameters["Registration_FromWeb"] != "0")
                fromWeb = parameters["Registration_FromWeb"] == "true";

            int recordCount = 0;
            // Status is fixed at 0 here instead of being read from the form.
            List<QuameTia.RegistrationFinancial> tempResult = QuameTia.RegistrationFinancial.SelectAllRegistrationFinancialReport(1, int.MaxValue, ref recordCount, companyId, branch, department, term, courseGroup, course, classIds, classType, student, teacher, classSex, customerSex, registrationDateFrom, registrationDateTo, registerType, 0, fromWeb);

            DataTable classPriceDT = new System.Data.DataTable("ClassPrices");
            classPriceDT.Columns.Add(new DataColumn("Class_ID", System.Type.GetType("System.Int64")));
            classPriceDT.Columns.Add(new DataColumn("Cash_PaymentType_Ref", System.Type.GetType("System.Int64")));
            classPriceDT.Columns.Add(new DataColumn("TotalPrice", System.Type.GetType("System.Decimal")));

            DataTable totalPricesDT = new System.Data.DataTable("TotalPrices");
            totalPricesDT.Columns.Add(new DataColumn("Cash_PaymentType_Ref", System.Type.GetType("System.Int64")));
            totalPricesDT.Columns.Add(new DataColumn("TotalPrice", System.Type.GetType("System.Decimal")));

            List<QuameTia.Pub_PaymentType> plist = QuameTia.Pub_PaymentType.SelectAllPub_PaymentType(companyId, false);
            foreach (var type in plist)
            {
                totalPricesDT.Rows.Add(new object[] { type.PaymentType_ID, 0 });
            }

            // Distinct class IDs in the order each first appears; each becomes one main row.
            List<long> classIDs = tempResult.GroupBy(x => x.Registration_Class_Ref).Select(g => g.Key).ToList();
            List<QuameTia.RegistrationFinancial> list = new List<QuameTia.RegistrationFinancial>();
            foreach (var classId in classIDs)
            {
                // The first payment-type-0 row of the class is reused as the class row, so its
                // non-summed fields come from that one registration. First throws if the class has
                // no such row.
                QuameTia.RegistrationFinancial stdAll = tempResult.Where(x => x.Registration_Class_Ref == classId && x.Cash_PaymentType_Ref == 0).First();
                // All payment-type-0 rows of the class, including the one chosen above, are summed
                // next.
                var data = tempResult.Where(x => x.Registration_Class_Ref == classId && x.Cash_PaymentType_Ref == 0);
                decimal DetailedPrice = 0;
                decimal Registration_Salary = 0;
                decimal Registration_FinalSalary = 0;
                decimal Registration_Remain = 0;
                decimal Registration_Discount = 0;
                decimal Tax = 0;
                decimal ForceTax = 0;
                decimal Registration_Stuff = 0;
                decimal Registration_Return = 0;
                if (data.Count() > 0)
                {
                    DetailedPrice = data.Sum(x => x.DetailedPrice);
                    Registration_Salary = data.Sum(x => x.Registration_Salary);
                    Registration_FinalSalary = data.Sum(x => x.Registration_FinalSalary);
                    Registration_Remain = data.Sum(x => x.Registration_Remain);
                    Registration_Discount = data.Sum(x => x.Registration_Discount);
                    Tax = data.Sum(x => x.Tax);
                    ForceTax = data.Sum(x => x.ForceTax);
                    Registration_Stuff = data.Sum(x => x.Registration_Stuff);
                    Registration_Return = data.Sum(x => x.Registration_Return);
                }
                // The chosen row is changed in place to hold the class totals; for example, two
                // registrations with Registration_Salary 300 and 200 give 500.
                stdAll.DetailedPrice = DetailedPrice;
                stdAll.Registration_Salary = Registration_Salary;
                stdAll.Registration_FinalSalary = Registration_FinalSalary;
                stdAll.Registration_Remain = Registration_Remain;
                stdAll.Registration_Discount = Registration_Discount;
                stdAll.Tax = Tax;
                stdAll.ForceTax = ForceTax;
                stdAll.Registration_Stuff = Registration_Stuff;
                stdAll.Registration_Return = Registration_Return;
                list.Add(stdAll);
                foreach (var type in plist)
                {
                    // Sums each payment type across the class's registrations; a type with no rows
                    // gets 0.
                    var std = tempResult.Where(x => x.Registration_Class_Ref == classId && x.Cash_PaymentType_Ref == type.PaymentType_ID);
                    DetailedPrice = 0;
                    if (std.Count() > 0)
                        DetailedPrice = std.Sum(x => x.DetailedPrice);

                    classPriceDT.Rows.Add(new object[] { classId, type.PaymentType_ID, DetailedPrice });
                    // Adds the class sum to the seeded total of the same payment type.
                    foreach (DataRow row in totalPricesDT.Rows)
                    {
                        if (Convert.ToInt64(row["Cash_PaymentType_Ref"]) == type.PaymentType_ID)
                        {
                            row["TotalPrice"] = Convert.ToDecimal(row["TotalPrice"]) + DetailedPrice;
                        }
                    }
                }
            }

            // The main data source holds one summed row per class.
            DataTable resultDT = QuameTia.GlobalFunctions.ConvertToDataTable(list, "SelectAllRegistrationFinancialReport");
            report.RegData("SelectAllRegistrationFinancialReport", resultDT);
            DataTable paymentTypeDT = QuameTia.GlobalFunctions.ConvertToDataTable(plist, "SelectAllPub_PaymentType");
            report.RegData("SelectAllPub_PaymentType", paymentTypeDT);
            report.RegData("ClassPrices", classPriceDT);
            report.RegData("TotalPrices", totalPricesDT);
            DataTable companyDT = QuameTia.Pub_Company.SelectPub_CompanyDT(companyId);
            report.RegData("SelectPub_Company", companyDT);

            report.Dictionary.Synchronize();

            // Only the class relation is needed, since this report has no StudentPrices table.
            StiDataRelation relation = new StiDataRelation("ClassPriceRelation", "RegistrationClassPrice", "RegistrationClassPrice", report.Dictionary.DataSources["SelectAllRegistrationFinancialReport"], report.Dictionary.DataSources["ClassPrices"], new[] { "Registration_Class_Ref" }, new[] { "Class_ID" });
            report.Dictionary.RegRelation(relation, false);
            report.Dictionary.Relations.Add(relation);
            report.Dictionary.Synchronize();

            // Same variables as the per-registration report: the payment type count and the site
            // root without path or query.
            report.Dictionary.Variables["PaymentTypeCount"].Value = paymentTypeDT.Rows.Count.ToString();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return StiMvcViewer.GetReportResult(report);
        }
    }
}
