/*
 * Builds two Stimulsoft financial reports over registrations, one summarised per class and one
 * listed per registration, and renders the page that hosts a waiting-list financial report. Each
 * report action reads the company and branch from the encrypted site cookie and loads that
 * company's .mrt template. It turns the viewer's posted filters into nullable arguments and
 * fetches every matching registration-payment row. It then reduces those rows in memory to one
 * main row per group, plus a per-payment-type price table and a grand-total table. All these
 * tables are registered under the names the template expects and linked by a data relation before
 * the report is returned to the viewer.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public partial class BRStimulController : Controller
    {
        #region RegistrationClassSummaryFinancial

        /// <summary>
        /// Produces the per-class financial summary: one main row per class with its money fields
        /// summed, per-class prices for each payment type, and a total for each payment type across
        /// all classes.
        /// </summary>
        public ActionResult GetRegistrationClassSummaryFinancialReport()
        {
            // Both ids stay 0 when the cookie or its entry is missing, so the template is then
            // loaded from the "0" folder and the queries run with company and branch 0.
            long CompanyId = 0;
            long BranchId = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                // Only non-empty entries are parsed; long.Parse throws FormatException if a
                // decrypted entry is not a whole number, which fails the whole request.
                var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyId = long.Parse(cookie["CompanyID"]);
                }

                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                {
                    BranchId = long.Parse(cookie["BranchID"]);
                }
            }

            // The filter values come from the form that the Stimulsoft viewer posts, not from
            // action parameters.
            var FormValues = StiMvcViewer.GetFormValues();

            StiReport report = new StiReport();
            // The template path contains the company id, so each company has its own copy of the
            // layout, for example ~/Mrt/12/BRStimul/RegistrationClassSummaryFinancial.mrt when
            // CompanyId is 12.
            report.Load(Server.MapPath("~/Mrt/" + CompanyId + "/BRStimul/RegistrationClassSummaryFinancial.mrt"));

            // Clearing the connections and data sources saved in the template leaves only the
            // tables registered below with RegData as the report's data.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // In every id filter below, "0" means no filter and becomes null; any other value must
            // parse as a number or the request throws.
            long? Department_Id = null;

            if (FormValues["Class_Department_Ref"] != "0")
            {
                Department_Id = Int64.Parse(FormValues["Class_Department_Ref"]);
            }

            // The term filter is passed on as text, and here only the empty string means no
            // filter.
            string Term_Ref = null;

            if (FormValues["Class_Term_Ref"] != "")
            {
                Term_Ref = FormValues["Class_Term_Ref"];
            }

            long? CourseGroup_Ref = null;

            if (FormValues["Course_CourseGroup_Ref"] != "0")
            {
                CourseGroup_Ref = Int64.Parse(FormValues["Course_CourseGroup_Ref"]);
            }

            long? Course_Ref = null;

            if (FormValues["Class_Course_Ref"] != "0")
            {
                Course_Ref = Int64.Parse(FormValues["Class_Course_Ref"]);
            }

            long? Class_Ref = null;

            if (FormValues["Registration_Class_Ref"] != "0")
            {
                Class_Ref = Int64.Parse(FormValues["Registration_Class_Ref"]);
            }

            long? ClassType_Ref = null;

            if (FormValues["Class_ClassType_Ref"] != "0")
            {
                ClassType_Ref = Int64.Parse(FormValues["Class_ClassType_Ref"]);
            }

            long? Student_Ref = null;

            if (FormValues["Registration_Student_Ref"] != "0")
            {
                Student_Ref = Int64.Parse(FormValues["Registration_Student_Ref"]);
            }

            long? Teacher_Ref = null;

            if (FormValues["Class_Teacher_Ref"] != "0")
            {
                Teacher_Ref = Int64.Parse(FormValues["Class_Teacher_Ref"]);
            }

            int? Class_Sex = null;

            if (FormValues["Class_Sex"] != "0")
            {
                Class_Sex = Int32.Parse(FormValues["Class_Sex"]);
            }


            // Byte.Parse throws OverflowException for values above 255 and FormatException for
            // non-numbers.
            byte? Customer_Sex = null;

            if (FormValues["Customer_Sex"] != "0")
            {
                Customer_Sex = Byte.Parse(FormValues["Customer_Sex"]);
            }


            // The start bound is converted as a plain date, while the end bound below is converted
            // with extra time-of-day arguments, so the two ends of the range are built
            // differently.
            DateTime? RegistrationStartDate = null;

            if (FormValues["Registration_RegDateFrom"] != "")
            {
                RegistrationStartDate = QuameTia.GlobalFunctions.ConvertPersianDate(FormValues["Registration_RegDateFrom"]);
            }

            DateTime? RegistrationEndDate = null;

            if (FormValues["Registration_RegDateTo"] != "")
            {
                RegistrationEndDate = QuameTia.GlobalFunctions.ConvertPersianDateTime(FormValues["Registration_RegDateTo"], 23, 59, 59, 996);
            }

            long? Marketing_Ref = null;

            if (FormValues["CustomerBranchRel_MarketingType_Ref"] != "0")
            {
                Marketing_Ref = Int64.Parse(FormValues["CustomerBranchRel_MarketingType_Ref"]);
            }

            // Tri-state filter: "0" leaves it null, "true" gives true, and any other text,
            // including "True", gives false because the comparison is exact.
            bool? FromWeb = null;

            if (FormValues["Registration_FromWeb"] != "0")
            {
                if (FormValues["Registration_FromWeb"] == "true")
                {
                    FromWeb = true;
                }
                else
                {
                    FromWeb = false;
                }
            }

            int Number = 0;

            // Page 1 with a page size of Int32.MaxValue asks for all matching rows at once; this
            // report passes 0 for the argument that the student report fills from the Status
            // field.
            var Registration_Student_List = QuameTia.RegistrationFinancial.SelectAllRegistrationFinancialReport(1, Int32.MaxValue, ref Number, CompanyId, BranchId, Department_Id, Term_Ref, CourseGroup_Ref, Course_Ref, Class_Ref, ClassType_Ref, Student_Ref, Teacher_Ref,
                        Class_Sex, Customer_Sex, RegistrationStartDate, RegistrationEndDate, Marketing_Ref, 0, FromWeb);

            // Child table of the report: one row for every class and every payment type, holding
            // that class's summed DetailedPrice for the type.
            DataTable ClassPricesTable = new DataTable("ClassPrices");
            ClassPricesTable.Columns.Add(new DataColumn("Class_ID", typeof(System.Int64)));
            ClassPricesTable.Columns.Add(new DataColumn("Cash_PaymentType_Ref", typeof(System.Int64)));
            ClassPricesTable.Columns.Add(new DataColumn("TotalPrice", typeof(System.Decimal)));

            // One row per payment type, holding the sum of that type over all classes.
            DataTable TotalPricesTable = new DataTable("TotalPrices");
            TotalPricesTable.Columns.Add(new DataColumn("Cash_PaymentType_Ref", typeof(System.Int64)));
            TotalPricesTable.Columns.Add(new DataColumn("TotalPrice", typeof(System.Decimal)));

            var typeData = QuameTia.Pub_PaymentType.SelectAllPub_PaymentType(CompanyId, false);

            // Every payment type gets a zero row up front, so types with no payments still appear
            // with 0 and the loop below only has to add to existing rows.
            foreach (var item in typeData)
            {
                TotalPricesTable.Rows.Add(item.PaymentType_ID, 0);
            }

            // Distinct class refs; each class becomes one main row in FinalList.
            var classes = Registration_Student_List.GroupBy(x => x.Registration_Class_Ref).Select(g => g.Key).ToList();
            var FinalList = new List<RegistrationFinancial>();

            foreach (var classId in classes)
            {
                // Rows whose Cash_PaymentType_Ref is 0 are the ones treated as registration rows;
                // First throws InvalidOperationException if a class has only payment rows and none
                // with 0.
                var main = Registration_Student_List.Where(x => x.Registration_Class_Ref == classId && x.Cash_PaymentType_Ref == 0).First();
                var data = Registration_Student_List.Where(x => x.Registration_Class_Ref == classId && x.Cash_PaymentType_Ref == 0);

                decimal sum_DetailedPrice = 0;
                decimal sum_Registration_Salary = 0;
                decimal sum_Registration_FinalSalary = 0;
                decimal sum_Registration_Remain = 0;
                decimal sum_Registration_Discount = 0;
                decimal sum_Tax = 0;
                decimal sum_ForceTax = 0;
                decimal sum_Registration_Stuff = 0;
                decimal sum_Registration_Return = 0;

                // The money fields are summed over all of the class's type-0 rows; for example,
                // two rows with DetailedPrice 100 and 250 give 350.
                if (data.Count() > 0)
                {
                    sum_DetailedPrice = data.Sum(x => x.DetailedPrice);
                    sum_Registration_Salary = data.Sum(x => x.Registration_Salary);
                    sum_Registration_FinalSalary = data.Sum(x => x.Registration_FinalSalary);
                    sum_Registration_Remain = data.Sum(x => x.Registration_Remain);
                    sum_Registration_Discount = data.Sum(x => x.Registration_Discount);
                    sum_Tax = data.Sum(x => x.Tax);
                    sum_ForceTax = data.Sum(x => x.ForceTax);
                    sum_Registration_Stuff = data.Sum(x => x.Registration_Stuff);
                    sum_Registration_Return = data.Sum(x => x.Registration_Return);

                }

                // The first row's own values are replaced by the class totals, so that row alone
                // carries the class in FinalList and its original single-row amounts are not
                // shown.
                main.DetailedPrice = sum_DetailedPrice;
                main.Registration_Salary = sum_Registration_Salary;
                main.Registration_FinalSalary = sum_Registration_FinalSalary;
                main.Registration_Remain = sum_Registration_Remain;
                main.Registration_Discount = sum_Registration_Discount;
                main.Tax = sum_Tax;
                main.ForceTax = sum_ForceTax;
                main.Registration_Stuff = sum_Registration_Stuff;
                main.Registration_Return = sum_Registration_Return;

                FinalList.Add(main);

                // Payment rows are attributed by matching Cash_PaymentType_Ref against the types
                // from SelectAllPub_PaymentType, so rows with a type not in that list go into
                // neither price table.
                foreach (var type in typeData)
                {
                    var data1 = Registration_Student_List.Where(x => x.Registration_Class_Ref == classId && x.Cash_PaymentType_Ref == type.PaymentType_ID);

                    decimal sum_DetailedPrice_ = 0;

                    if (data1.Count() > 0)
                    {
                        sum_DetailedPrice_ = data1.Sum(x => x.DetailedPrice);
                    }

                    // For example, class 7 with two type-3 payment rows of 40 and 60 adds the row
                    // (7, 3, 100); a class with no type-3 rows still gets (7, 3, 0).
                    ClassPricesTable.Rows.Add(classId, type.PaymentType_ID, sum_DetailedPrice_);

                    // The matching TotalPrices row is found by scanning; continuing the example,
                    // the type-3 total grows by 100, and after all classes it holds the sum over
                    // every class.
                    foreach (DataRow dr in TotalPricesTable.Rows)
                    {
                        if (Convert.ToInt64(dr["Cash_PaymentType_Ref"]) == type.PaymentType_ID)
                        {
                            dr["TotalPrice"] = Convert.ToDecimal(dr["TotalPrice"]) + sum_DetailedPrice_;
                        }
                    }
                }

            }

            // The table name given here must match the data source name the template uses and the
            // name looked up when the relation is built.
            DataTable resultDT = QuameTia.GlobalFunctions.ConvertToDataTable(FinalList, "SelectAllRegistrationFinancialReport");

            report.RegData("SelectAllRegistrationFinancialReport", resultDT);
            // The payment types are registered too, so the template can lay out one column per
            // type in the same order as the price rows.
            DataTable Pub_PaymentType = QuameTia.GlobalFunctions.ConvertToDataTable(typeData, "SelectAllPub_PaymentType");
            report.RegData("SelectAllPub_PaymentType", Pub_PaymentType);

            report.RegData("ClassPrices", ClassPricesTable);
            report.RegData("TotalPrices", TotalPricesTable);



            // Branch details are a separate data source, fetched by the cookie's branch id.
            DataTable Pub_Branch = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchId);

            report.RegData("SelectPub_Branch", Pub_Branch);

            // Synchronize creates dictionary data sources from the registered tables; the relation
            // below looks them up by name, so it must run first.
            report.Dictionary.Synchronize();

            // Links each summary row to its ClassPrices rows through Registration_Class_Ref =
            // Class_ID, so the template can print a class's per-type prices beside it.
            var RegistrationClassPriceRelation = new Stimulsoft.Report.Dictionary.StiDataRelation("ClassPriceRelation",
                "RegistrationClassPrice", "RegistrationClassPrice",
                report.Dictionary.DataSources["SelectAllRegistrationFinancialReport"],
                report.Dictionary.DataSources["ClassPrices"],
                new String[] { "Registration_Class_Ref" }, new String[] { "Class_ID" });

            report.Dictionary.RegRelation(RegistrationClassPriceRelation, false);
            report.Dictionary.Relations.Add(RegistrationClassPriceRelation);
            // Synchronize again so the dictionary reflects the newly added relation.
            report.Dictionary.Synchronize();

            ((Stimulsoft.Report.Components.StiExpression)report.Dictionary.Variables["PaymentTypeCount"]).Value = Pub_PaymentType.Rows.Count.ToString();
            ((Stimulsoft.Report.Components.StiExpression)report.Dictionary.Variables["RootUrl"]).Value = Request.Url.ToString().
                Replace(Request.RawUrl.ToString(), "");

            // Returns the rendered report to the Stimulsoft viewer that requested it.
            return StiMvcViewer.GetReportResult(report);
        }


        #endregion RegistrationClassSummaryFinancial

        #region RegistrationStudentFinancial

        /// <summary>
        /// Produces the per-registration financial list: one row per registration plus each
        /// registration's DetailedPrice per payment type and totals per type; cookie, template and
        /// filter handling match the class summary above.
        /// </summary>
        public ActionResult GetRegistrationStudentFinancialReport()
        {
            long CompanyId = 0;
            long BranchId = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyId = long.Parse(cookie["CompanyID"]);
                }

                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                {
                    BranchId = long.Parse(cookie["BranchID"]);
                }
            }

            var FormValues = StiMvcViewer.GetFormValues();

            StiReport report = new StiReport();
            report.Load(Server.MapPath("~/Mrt/" + CompanyId + "/BRStimul/RegistrationStudentFinancial.mrt"));

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            long? Department_Id = null;

            if (FormValues["Class_Department_Ref"] != "0")
            {
                Department_Id = Int64.Parse(FormValues["Class_Department_Ref"]);
            }

            string Term_Ref = null;

            if (FormValues["Class_Term_Ref"] != "")
            {
                Term_Ref = FormValues["Class_Term_Ref"];
            }

            long? CourseGroup_Ref = null;

            if (FormValues["Course_CourseGroup_Ref"] != "0")
            {
                CourseGroup_Ref = Int64.Parse(FormValues["Course_CourseGroup_Ref"]);
            }

            long? Course_Ref = null;

            if (FormValues["Class_Course_Ref"] != "0")
            {
                Course_Ref = Int64.Parse(FormValues["Class_Course_Ref"]);
            }

            long? Class_Ref = null;

            if (FormValues["Registration_Class_Ref"] != "0")
            {
                Class_Ref = Int64.Parse(FormValues["Registration_Class_Ref"]);
            }

            long? ClassType_Ref = null;

            if (FormValues["Class_ClassType_Ref"] != "0")
            {
                ClassType_Ref = Int64.Parse(FormValues["Class_ClassType_Ref"]);
            }

            long? Student_Ref = null;

            if (FormValues["Registration_Student_Ref"] != "0")
            {
                Student_Ref = Int64.Parse(FormValues["Registration_Student_Ref"]);
            }

            long? Teacher_Ref = null;

            if (FormValues["Class_Teacher_Ref"] != "0")
            {
                Teacher_Ref = Int64.Parse(FormValues["Class_Teacher_Ref"]);
            }

            int? Class_Sex = null;

            if (FormValues["Class_Sex"] != "0")
            {
                Class_Sex = Int32.Parse(FormValues["Class_Sex"]);
            }


            byte? Customer_Sex = null;

            if (FormValues["Customer_Sex"] != "0")
            {
                Customer_Sex = Byte.Parse(FormValues["Customer_Sex"]);
            }


            DateTime? RegistrationStartDate = null;

            if (FormValues["Registration_RegDateFrom"] != "")
            {
                RegistrationStartDate = QuameTia.GlobalFunctions.ConvertPersianDate(FormValues["Registration_RegDateFrom"]);
            }

            DateTime? RegistrationEndDate = null;

            if (FormValues["Registration_RegDateTo"] != "")
            {
                RegistrationEndDate = QuameTia.GlobalFunctions.ConvertPersianDateTime(FormValues["Registration_RegDateTo"], 23, 59, 59, 996);
            }

            long? Marketing_Ref = null;

            if (FormValues["CustomerBranchRel_MarketingType_Ref"] != "0")
            {
                Marketing_Ref = Int64.Parse(FormValues["CustomerBranchRel_MarketingType_Ref"]);
            }

            bool? FromWeb = null;

            if (FormValues["Registration_FromWeb"] != "0")
            {
                if (FormValues["Registration_FromWeb"] == "true")
                {
                    FromWeb = true;
                }
                else
                {
                    FromWeb = false;
                }
            }

            int Number = 0;

            // Unlike the class summary, the status argument comes from the posted Status field;
            // byte.Parse throws if it is missing, empty or not a number from 0 to 255.
            var Registration_Student_List = QuameTia.RegistrationFinancial.SelectAllRegistrationFinancialReport(1, Int32.MaxValue, ref Number, CompanyId, BranchId, Department_Id, Term_Ref, CourseGroup_Ref, Course_Ref, Class_Ref, ClassType_Ref, Student_Ref, Teacher_Ref,
                        Class_Sex, Customer_Sex, RegistrationStartDate, RegistrationEndDate, Marketing_Ref, byte.Parse(FormValues["Status"]), FromWeb);

            // Keyed by Registration_ID, and its amount column is named DetailedPrice rather than
            // the TotalPrice used in the class summary; the template reads these exact names.
            DataTable ClassPricesTable = new DataTable("StudentPrices");
            ClassPricesTable.Columns.Add(new DataColumn("Registration_ID", typeof(System.Int64)));
            ClassPricesTable.Columns.Add(new DataColumn("Cash_PaymentType_Ref", typeof(System.Int64)));
            ClassPricesTable.Columns.Add(new DataColumn("DetailedPrice", typeof(System.Decimal)));

            DataTable TotalPricesTable = new DataTable("TotalPrices");
            TotalPricesTable.Columns.Add(new DataColumn("Cash_PaymentType_Ref", typeof(System.Int64)));
            TotalPricesTable.Columns.Add(new DataColumn("TotalPrice", typeof(System.Decimal)));

            var typeData = QuameTia.Pub_PaymentType.SelectAllPub_PaymentType(CompanyId, false);

            foreach (var item in typeData)
            {
                TotalPricesTable.Rows.Add(item.PaymentType_ID, 0);
            }

            // Groups by registration rather than by class, so each registration gets its own main
            // row.
            var classes = Registration_Student_List.GroupBy(x => x.Registration_ID).Select(g => g.Key).ToList();
            var FinalList = new List<RegistrationFinancial>();

            foreach (var regId in classes)
            {
                // The type-0 row is taken as it stands, without summing, so any further type-0
                // rows with the same Registration_ID are left out of FinalList; First throws if
                // there is none.
                var main = Registration_Student_List.Where(x => x.Registration_ID == regId && x.Cash_PaymentType_Ref == 0).First();

                FinalList.Add(main);

                foreach (var type in typeData)
                {
                    // For example, registration 55 with type-2 payments of 30 and 20 adds the row
                    // (55, 2, 50) and raises the type-2 total by 50.
                    var data1 = Registration_Student_List.Where(x => x.Registration_ID == regId && x.Cash_PaymentType_Ref == type.PaymentType_ID);

                    decimal sum_DetailedPrice_ = 0;

                    if (data1.Count() > 0)
                    {
                        sum_DetailedPrice_ = data1.Sum(x => x.DetailedPrice);
                    }

                    ClassPricesTable.Rows.Add(regId, type.PaymentType_ID, sum_DetailedPrice_);

                    foreach (DataRow dr in TotalPricesTable.Rows)
                    {
                        if (Convert.ToInt64(dr["Cash_PaymentType_Ref"]) == type.PaymentType_ID)
                        {
                            dr["TotalPrice"] = Convert.ToDecimal(dr["TotalPrice"]) + sum_DetailedPrice_;
                        }
                    }
                }

            }

            DataTable resultDT = QuameTia.GlobalFunctions.ConvertToDataTable(FinalList, "SelectAllRegistrationFinancialReport");

            report.RegData("SelectAllRegistrationFinancialReport", resultDT);
            DataTable Pub_PaymentType = QuameTia.GlobalFunctions.ConvertToDataTable(typeData, "SelectAllPub_PaymentType");
            report.RegData("SelectAllPub_PaymentType", Pub_PaymentType);

            // Registered as StudentPrices, the name the relation below looks up.
            report.RegData("StudentPrices", ClassPricesTable);
            report.RegData("TotalPrices", TotalPricesTable);



            DataTable Pub_Branch = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchId);

            report.RegData("SelectPub_Branch", Pub_Branch);

            report.Dictionary.Synchronize();

            // Joins each registration row to its StudentPrices rows on Registration_ID in both
            // tables.
            var RegistrationStudentPriceRelation = new Stimulsoft.Report.Dictionary.StiDataRelation("StudentPriceRelation",
                "RegistrationStudentPrice", "RegistrationStudentPrice",
                report.Dictionary.DataSources["SelectAllRegistrationFinancialReport"],
                report.Dictionary.DataSources["StudentPrices"],
                new String[] { "Registration_ID" }, new String[] { "Registration_ID" });

            report.Dictionary.RegRelation(RegistrationStudentPriceRelation, false);
            report.Dictionary.Relations.Add(RegistrationStudentPriceRelation);
            report.Dictionary.Synchronize();

            ((Stimulsoft.Report.Components.StiExpression)report.Dictionary.Variables["PaymentTypeCount"]).Value = Pub_PaymentType.Rows.Count.ToString();
            ((Stimulsoft.Report.Components.StiExpression)report.Dictionary.Variables["RootUrl"]).Value = Request.Url.ToString().
                Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }


        #endregion RegistrationStudentFinancial

        #region WaitingListFinancial

        /// <summary>
        /// Renders the shared report page for users in the Branch role; ViewBag.GetReport names the
        /// action that supplies the report data. The filter arguments only shape the request and
        /// are not read in the body.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult WaitingListFinancial(string WaitingList_Department_Ref = "0", string WaitingList_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string WaitingList_Course_Ref = "0", string WaitingList_ClassType_Ref = "0",
            string WaitingList_Student_Ref = "0", string WaitingList_DateFrom = "", string WaitingList_DateTo = "", string CustomerBranchRel_MarketingType_Ref = "0", string Status = "0",
            string WaitingList_Registered = "0", string WaitingList_Referral = "")
        {
            ViewBag.GetReport = "GetWaitingListFinancialReport";
            return View("~/Views/Report.cshtml");
        }


        #endregion WaitingListFinancial
    }



}
