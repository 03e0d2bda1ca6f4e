/*
 * Builds financial and sales reports whose tables are reshaped in memory before going to
 * Stimulsoft. For registrations and waiting-list entries, each entry's row with payment type 0
 * becomes its master row. DetailedPrice is summed per entry and payment type into StudentPrices
 * and per type into TotalPrices, and a relation on the entry ID links master and detail. The sale
 * report picks a summary or detail template from Report_Type. Company, and for sales the year,
 * come from the encrypted Solmedex cookie.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;

namespace Solmedex.Controllers
{
    public partial class CRStimulController : Controller
    {
        /// <summary>
        /// Produces the registration financial report from RegistrationStudentFinancial.mrt. Rows
        /// arrive as objects from SelectAllRegistrationFinancialReport and are reshaped into a
        /// master list plus the StudentPrices and TotalPrices tables. After registration, a
        /// relation joins the master list to StudentPrices, and it can only be built once
        /// Synchronize has created the data sources.
        /// </summary>
        public ActionResult GetRegistrationStudentFinancialReport()
        {
            long companyId = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    companyId = long.Parse(cookie["CompanyID"]);
                }
            }

            // Most ID filters use "0" as the sentinel for null. Dates and Class_Term_Ref use the
            // empty string instead.
            var values = StiMvcViewer.GetFormValues();

            var report = new StiReport();
            report.Load(Server.MapPath($"~/Mrt/{companyId}/CRStimul/RegistrationStudentFinancial.mrt"));

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            #region Parameters

            long? Class_Branch_Ref = null;
            if (values["Class_Branch_Ref"] != "0")
            {
                Class_Branch_Ref = long.Parse(values["Class_Branch_Ref"]);
            }

            long? Class_Department_Ref = null;
            if (values["Class_Department_Ref"] != "0")
            {
                Class_Department_Ref = long.Parse(values["Class_Department_Ref"]);
            }

            // Class_Term_Ref is kept as text rather than parsed, so any non-empty value reaches
            // the data call unchanged.
            string Class_Term_Ref = null;
            if (values["Class_Term_Ref"] != "")
            {
                Class_Term_Ref = values["Class_Term_Ref"];
            }

            long? Course_CourseGroup_Ref = null;
            if (values["Course_CourseGroup_Ref"] != "0")
            {
                Course_CourseGroup_Ref = long.Parse(values["Course_CourseGroup_Ref"]);
            }

            long? Class_Course_Ref = null;
            if (values["Class_Course_Ref"] != "0")
            {
                Class_Course_Ref = long.Parse(values["Class_Course_Ref"]);
            }

            long? Registration_Class_Ref = null;
            if (values["Registration_Class_Ref"] != "0")
            {
                Registration_Class_Ref = long.Parse(values["Registration_Class_Ref"]);
            }

            long? Class_ClassType_Ref = null;
            if (values["Class_ClassType_Ref"] != "0")
            {
                Class_ClassType_Ref = long.Parse(values["Class_ClassType_Ref"]);
            }

            long? Registration_Student_Ref = null;
            if (values["Registration_Student_Ref"] != "0")
            {
                Registration_Student_Ref = long.Parse(values["Registration_Student_Ref"]);
            }

            long? Class_Teacher_Ref = null;
            if (values["Class_Teacher_Ref"] != "0")
            {
                Class_Teacher_Ref = long.Parse(values["Class_Teacher_Ref"]);
            }

            int? ClassSex = null;
            if (values["Class_Sex"] != "0")
            {
                ClassSex = int.Parse(values["Class_Sex"]);
            }

            // Customer_Sex is parsed as a byte, so values outside 0 to 255 throw an
            // OverflowException, whereas Class_Sex above accepts any int. Both use "0" as the
            // sentinel.
            byte? Customer_Sex = null;
            if (values["Customer_Sex"] != "0")
            {
                Customer_Sex = byte.Parse(values["Customer_Sex"]);
            }

            // Same date handling as the other ranges: an empty value gives null. The end date is
            // converted by ConvertPersianDateTime with fixed extra arguments, and the start date
            // by ConvertPersianDate.
            DateTime? Registration_RegDateFrom = null;
            if (values["Registration_RegDateFrom"] != "")
            {
                Registration_RegDateFrom = GlobalFunctions.ConvertPersianDate(values["Registration_RegDateFrom"]);
            }

            DateTime? Registration_RegDateTo = null;
            if (values["Registration_RegDateTo"] != "")
            {
                Registration_RegDateTo = GlobalFunctions.ConvertPersianDateTime(values["Registration_RegDateTo"], 23, 59, 59, 996);
            }

            long? CustomerBranchRel_MarketingType_Ref = null;
            if (values["CustomerBranchRel_MarketingType_Ref"] != "0")
            {
                CustomerBranchRel_MarketingType_Ref = long.Parse(values["CustomerBranchRel_MarketingType_Ref"]);
            }

            // Tri-state: "0" gives null, exactly "true" gives true, and anything else gives false.
            bool? Registration_FromWeb = null;
            if (values["Registration_FromWeb"] != "0")
            {
                Registration_FromWeb = values["Registration_FromWeb"] == "true" ? true : false;
            }

            #endregion end parameters

            #region Registration Student Financial Report

            // Status has no sentinel and byte.Parse always runs on it, so the form must send a
            // numeric Status from 0 to 255 or the request fails. RecordCount is passed by ref.
            int RecordCount = 0;
            var list = QuameTia.RegistrationFinancial.SelectAllRegistrationFinancialReport(1, int.MaxValue, ref RecordCount, companyId,
                Class_Branch_Ref, Class_Department_Ref, Class_Term_Ref, Course_CourseGroup_Ref, Class_Course_Ref, Registration_Class_Ref,
                Class_ClassType_Ref, Registration_Student_Ref, Class_Teacher_Ref, ClassSex, Customer_Sex, Registration_RegDateFrom, Registration_RegDateTo,
                CustomerBranchRel_MarketingType_Ref, byte.Parse(values["Status"]), Registration_FromWeb);

            // StudentPrices gets one row per registration and payment type, holding that pair's
            // summed DetailedPrice. Its Registration_ID column is the child key of the relation
            // built after Synchronize.
            var studentPrices = new DataTable("StudentPrices");
            studentPrices.Columns.Add(
                new DataColumn("Registration_ID", Type.GetType("System.Int64")));
            studentPrices.Columns.Add(
                new DataColumn("Cash_PaymentType_Ref", Type.GetType("System.Int64")));
            studentPrices.Columns.Add(
                new DataColumn("DetailedPrice", Type.GetType("System.Decimal")));

            // TotalPrices gets one row per payment type holding the sum over all registrations.
            // Rows are seeded with zero so types without payments still appear.
            var totalPrices = new DataTable("TotalPrices");
            totalPrices.Columns.Add(
                new DataColumn("Cash_PaymentType_Ref", Type.GetType("System.Int64")));
            totalPrices.Columns.Add(
                new DataColumn("TotalPrice", Type.GetType("System.Decimal")));

            // The payment types drive both the seeding and the per-registration loop below. Every
            // registration therefore gets a StudentPrices row for each type, even when the price
            // is zero.
            var paymentTypes = Pub_PaymentType.SelectAllPub_PaymentType(companyId, false);
            foreach (var type in paymentTypes)
            {
                totalPrices.Rows.Add(new object[] { type.PaymentType_ID, 0 });
            }

            // Yields the distinct registration IDs in the order each first appears in list, since
            // GroupBy keeps first-occurrence order. The master rows and StudentPrices rows follow
            // that order.
            var registrationIDs = list.GroupBy(x => x.Registration_ID).Select(g => g.Key).ToList();
            var registrations = new List<RegistrationFinancial>();

            foreach (var regId in registrationIDs)
            {
                // The row with payment type 0 is taken as the registration's master row. First
                // throws an InvalidOperationException when a registration has no such row, which
                // fails the whole report. If there are several such rows, only the first is kept.
                var firstReg = list.Where(x => x.Registration_ID == regId && x.Cash_PaymentType_Ref == 0).First();
                registrations.Add(firstReg);

                // Each payment type rescans the whole list for every registration, so the work
                // grows with registrations × payment types × rows.
                foreach (var type in paymentTypes)
                {
                    // Example: payment types 5 and 7, and registration 10 with rows of type 0,
                    // type 5 at 100 and type 5 at 50. Type 5 sums to 150 and type 7 matches
                    // nothing. StudentPrices gets (10, 5, 150) and (10, 7, 0), and the type-5
                    // total grows by 150. Type-0 rows are never summed unless some payment type
                    // has ID 0.
                    var regPayments = list.Where(x => x.Registration_ID == regId && x.Cash_PaymentType_Ref == type.PaymentType_ID);
                    // The Count check leaves price at 0 when no rows match. Sum over an empty
                    // sequence would also return 0.
                    decimal price = 0;
                    if(regPayments.Count()>0)
                    {
                        price = regPayments.Sum(x => x.DetailedPrice);
                    }

                    studentPrices.Rows.Add(new object[] { regId, type.PaymentType_ID, price });
                    // Finds this type's total row by linear search. The cells are boxed objects,
                    // so both the key and the running total are converted before they are compared
                    // and added.
                    foreach (DataRow row in totalPrices.Rows)
                    {
                        if (Convert.ToInt64(row["Cash_PaymentType_Ref"]) == type.PaymentType_ID)
                        {
                            row["TotalPrice"] = Convert.ToDecimal(row["TotalPrice"]) + price;
                        }
                    }
                }
            }

            // Only the master rows become SelectAllRegistrationFinancialReport. Per-type amounts
            // reach the report through StudentPrices and the relation.
            DataTable dt = registrations.ConvertToDataTable("SelectAllRegistrationFinancialReport");
            report.RegData("SelectAllRegistrationFinancialReport", dt);

            // The payment type list is registered too, and its row count later becomes
            // PaymentTypeCount.
            DataTable dtpaymentTypes = paymentTypes.ConvertToDataTable("SelectAllPub_PaymentType");
            report.RegData("SelectAllPub_PaymentType", dtpaymentTypes);

            report.RegData("StudentPrices", studentPrices);
            report.RegData("TotalPrices", totalPrices);

            var company = Pub_Company.SelectPub_CompanyDT(companyId);
            report.RegData("SelectPub_Company", company);

            #endregion end registration student financial report

            // This first Synchronize creates dictionary data sources from the registered tables.
            // Without it, the DataSources lookups below would not find
            // SelectAllRegistrationFinancialReport or StudentPrices, because the template's own
            // sources were cleared.
            report.Dictionary.Synchronize();
            // The parent is the master registration source and the child is StudentPrices, joined
            // on Registration_ID on both sides. Template components reach each registration's
            // per-type prices through the relation names given here.
            var dataRelationDetailsReport = new Stimulsoft.Report.Dictionary.StiDataRelation("StudentPriceRelation", "RegistrationStudentPrice", "RegistrationStudentPrice",
                report.Dictionary.DataSources["SelectAllRegistrationFinancialReport"],
                report.Dictionary.DataSources["StudentPrices"],
                new string[] { "Registration_ID" },
                new string[] { "Registration_ID" });

            // The relation is both registered and added to Relations, and a second Synchronize
            // follows so the dictionary reflects it.
            report.Dictionary.RegRelation(dataRelationDetailsReport);
            report.Dictionary.Relations.Add(dataRelationDetailsReport);

            report.Dictionary.Synchronize();
            // The payment type count is stored as text, so three types give "3". It equals the
            // number of StudentPrices rows each registration has.
            report.Dictionary.Variables["PaymentTypeCount"].Value = dtpaymentTypes.Rows.Count.ToString();
            // Reads Request.Url.OriginalString rather than ToString(), unlike the other reports.
            // The raw URL is removed in the same way to leave scheme, host and port.
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.OriginalString.Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// Filters for the waiting-list financial report, using WaitingList_ fields where the
        /// registration report uses Class_ and Registration_ ones. The body only names
        /// GetWaitingListFinancialReport for the shared Report view.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult WaitingListFinancial
            (string WaitingList_Branch_Ref = "0",
            string WaitingList_Department_Ref = "0",
            string WaitingList_Term_Ref = "0",
            string Course_CourseGroup_Ref = "0",
            string WaitingList_Course_Ref = "0",
            string WaitingList_ClassType_Ref = "0",
            string WaitingList_Student_Ref = "0",
            string WaitingList_DateFrom = "",
            string WaitingList_DateTo = "",
            string CustomerBranchRel_MarketingType_Ref = "0",
            string Status = "0",
            string WaitingList_Registered = "0",
            string WaitingList_Referral = ""
            )
        {
            ViewBag.GetReport = "GetWaitingListFinancialReport";
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Follows GetRegistrationStudentFinancialReport with waiting-list entries in place of
        /// registrations. It builds the same per-type sums, tables and relation, keyed by
        /// WaitingList_ID and fed by WaitingListFinancial.SelectAllWaitingListFinancialReport from
        /// WaitingListFinancial.mrt.
        /// </summary>
        public ActionResult GetWaitingListFinancialReport()
        {
            long companyId = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    companyId = long.Parse(cookie["CompanyID"]);
                }
            }

            var values = StiMvcViewer.GetFormValues();

            var report = new StiReport();
            report.Load(Server.MapPath("~/Mrt/" + companyId + "/CRStimul/WaitingListFinancial.mrt"));

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            #region Parameters

            long? WaitingList_Branch_Ref = null;
            if (values["WaitingList_Branch_Ref"] != "0")
            {
                WaitingList_Branch_Ref = long.Parse(values["WaitingList_Branch_Ref"]);
            }

            long? WaitingList_Department_Ref = null;
            if (values["WaitingList_Department_Ref"] != "0")
            {
                WaitingList_Department_Ref = long.Parse(values["WaitingList_Department_Ref"]);
            }

            long? WaitingList_Term_Ref = null;
            if (values["WaitingList_Term_Ref"] != "0")
            {
                WaitingList_Term_Ref = long.Parse(values["WaitingList_Term_Ref"]);
            }

            long? Course_CourseGroup_Ref = null;
            if (values["Course_CourseGroup_Ref"] != "0")
            {
                Course_CourseGroup_Ref = long.Parse(values["Course_CourseGroup_Ref"]);
            }

            long? WaitingList_Course_Ref = null;
            if (values["WaitingList_Course_Ref"] != "0")
            {
                WaitingList_Course_Ref = long.Parse(values["WaitingList_Course_Ref"]);
            }

            long? WaitingList_ClassType_Ref = null;
            if (values["WaitingList_ClassType_Ref"] != "0")
            {
                WaitingList_ClassType_Ref = long.Parse(values["WaitingList_ClassType_Ref"]);
            }

            long? WaitingList_Student_Ref = null;
            if (values["WaitingList_Student_Ref"] != "0")
            {
                WaitingList_Student_Ref = long.Parse(values["WaitingList_Student_Ref"]);
            }

            DateTime? WaitingList_DateFrom = null;
            if (values["WaitingList_DateFrom"] != "")
            {
                WaitingList_DateFrom = GlobalFunctions.ConvertPersianDate(values["WaitingList_DateFrom"]);
            }

            DateTime? WaitingList_DateTo = null;
            if (values["WaitingList_DateTo"] != "")
            {
                WaitingList_DateTo = GlobalFunctions.ConvertPersianDateTime(values["WaitingList_DateTo"], 23, 59, 59, 996);
            }

            long? CustomerBranchRel_MarketingType_Ref = null;
            if (values["CustomerBranchRel_MarketingType_Ref"] != "0")
            {
                CustomerBranchRel_MarketingType_Ref = long.Parse(values["CustomerBranchRel_MarketingType_Ref"]);
            }

            bool? WaitingList_Registered = null;
            if (values["WaitingList_Registered"] != "0")
            {
                WaitingList_Registered = values["WaitingList_Registered"] == "true" ? true : false;
            }

            // Uses the empty string as the sentinel and parses as a byte, so only 0 to 255 are
            // accepted. Unlike the ID filters, "0" here is a real value.
            byte? WaitingList_Referral = null;
            if (values["WaitingList_Referral"] != "")
            {
                WaitingList_Referral = byte.Parse(values["WaitingList_Referral"]);
            }
            #endregion end parameters

            #region WaitingList Student Financial Report

            // As in the registration report, Status is parsed with no sentinel, so it must always
            // be present and numeric.
            int RecordCount = 0;
            var list = QuameTia.WaitingListFinancial.SelectAllWaitingListFinancialReport(1, int.MaxValue, ref RecordCount, companyId,
                WaitingList_Branch_Ref, WaitingList_Department_Ref, WaitingList_Term_Ref, Course_CourseGroup_Ref, WaitingList_Course_Ref, WaitingList_ClassType_Ref,
                WaitingList_Student_Ref, WaitingList_DateFrom, WaitingList_DateTo, CustomerBranchRel_MarketingType_Ref,
                byte.Parse(values["Status"]), WaitingList_Registered, WaitingList_Referral);

            var studentPrices = new DataTable("StudentPrices");
            studentPrices.Columns.Add(
                new DataColumn("WaitingList_ID", Type.GetType("System.Int64")));
            studentPrices.Columns.Add(
                new DataColumn("Cash_PaymentType_Ref", Type.GetType("System.Int64")));
            studentPrices.Columns.Add(
                new DataColumn("DetailedPrice", Type.GetType("System.Decimal")));

            var totalPrices = new DataTable("TotalPrices");
            totalPrices.Columns.Add(
                new DataColumn("Cash_PaymentType_Ref", Type.GetType("System.Int64")));
            totalPrices.Columns.Add(
                new DataColumn("TotalPrice", Type.GetType("System.Decimal")));

            var paymentTypes = Pub_PaymentType.SelectAllPub_PaymentType(companyId, false);
            foreach (var type in paymentTypes)
            {
                totalPrices.Rows.Add(new object[] { type.PaymentType_ID, 0 });
            }

            // Distinct waiting-list IDs in first-appearance order. Each gets one master row and
            // one StudentPrices row per payment type.
            var waitIDs = list.GroupBy(x => x.WaitingList_ID).Select(g => g.Key).ToList();
            var waitings = new List<QuameTia.WaitingListFinancial>();

            foreach (var waitId in waitIDs)
            {
                // The payment-type-0 row is the entry's master row. First throws an
                // InvalidOperationException if an entry has no such row.
                var firstWait = list.Where(x => x.WaitingList_ID == waitId && x.Cash_PaymentType_Ref == 0).First();
                waitings.Add(firstWait);

                foreach (var type in paymentTypes)
                {
                    var waitPayments = list.Where(x => x.WaitingList_ID == waitId && x.Cash_PaymentType_Ref == type.PaymentType_ID);
                    decimal price = 0;
                    if (waitPayments.Count() > 0)
                    {
                        price = waitPayments.Sum(x => x.DetailedPrice);
                    }

                    // The key column here is WaitingList_ID, which is the column the relation
                    // below joins on.
                    studentPrices.Rows.Add(new object[] { waitId, type.PaymentType_ID, price });
                    foreach (DataRow row in totalPrices.Rows)
                    {
                        if (Convert.ToInt64(row["Cash_PaymentType_Ref"]) == type.PaymentType_ID)
                        {
                            row["TotalPrice"] = Convert.ToDecimal(row["TotalPrice"]) + price;
                        }
                    }
                }
            }

            DataTable dt = waitings.ConvertToDataTable("SelectAllWaitingListFinancialReport");
            report.RegData("SelectAllWaitingListFinancialReport", dt);

            DataTable dtpaymentTypes = paymentTypes.ConvertToDataTable("SelectAllPub_PaymentType");
            report.RegData("SelectAllPub_PaymentType", dtpaymentTypes);

            report.RegData("StudentPrices", studentPrices);
            report.RegData("TotalPrices", totalPrices);

            var company = Pub_Company.SelectPub_CompanyDT(companyId);
            report.RegData("SelectPub_Company", company);

            #endregion end waitinglist student financial report

            // Data sources exist only after this Synchronize, so the relation has to be built
            // afterwards.
            report.Dictionary.Synchronize();
            // Joins SelectAllWaitingListFinancialReport to StudentPrices on WaitingList_ID with
            // the alias WaitingListStudentPrice. It keeps the relation name StudentPriceRelation
            // used by the registration report.
            var dataRelationDetailsReport = new Stimulsoft.Report.Dictionary.StiDataRelation("StudentPriceRelation", "WaitingListStudentPrice", "WaitingListStudentPrice",
                report.Dictionary.DataSources["SelectAllWaitingListFinancialReport"],
                report.Dictionary.DataSources["StudentPrices"],
                new string[] { "WaitingList_ID" },
                new string[] { "WaitingList_ID" });

            report.Dictionary.RegRelation(dataRelationDetailsReport);
            report.Dictionary.Relations.Add(dataRelationDetailsReport);

            report.Dictionary.Synchronize();
            report.Dictionary.Variables["PaymentTypeCount"].Value = dtpaymentTypes.Rows.Count.ToString();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.OriginalString.Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }


        /// <summary>
        /// Document_DocumentKind_Ref defaults to a comma-separated list and Report_Type defaults to
        /// General. The body only names GetSaleReport for the shared Report view.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Sale(
            string Document_Branch_Ref = "0",
            string Document_DocumentKind_Ref = "3,27",
            string Document_Department_Ref = "0",
            string Document_Term_Ref = "0",
            string Class_Course_Ref = "0",
            string Document_Storage_Ref = "0",
            string Stuff_StuffGroup_Ref = "0",
            string DocumentDtl_Stuff_Ref = "0",
            string Document_Customer_Ref = "0",
            string Document_DateFrom = "0",
            string Document_DateTo = "0",
            string Document_NumberFrom = "0",
            string Document_NumberTo = "0",
            string Document_Description = "0",
            string Report_Type = "General",
            string Invoice_Remain = "")
        {
            ViewBag.GetReport = "GetSaleReport";
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Produces the sale report. The filters are parsed before any template is loaded.
        /// Report_Type then chooses Invoice.mrt with DocumentReport rows or InvoiceDetails.mrt with
        /// DocumentDetailsReport rows, each with its own title.
        /// </summary>
        public ActionResult GetSaleReport()
        {
            long companyId = 0;
            // The year ID also comes from the cookie and stays 0 when missing. In this file, only
            // the sale queries receive it.
            long yearId = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    companyId = long.Parse(cookie["CompanyID"]);
                }

                if (!string.IsNullOrEmpty(cookie["YearID"]))
                {
                    yearId = long.Parse(cookie["YearID"]);
                }
            }

            var values = StiMvcViewer.GetFormValues();

            // The report stays empty until the Report_Type branch loads a template, so nothing may
            // use its dictionary before that branch.
            var report = new StiReport();

            #region Parameters

            long? Document_Branch_Ref = null;
            if (values["Document_Branch_Ref"] != "0")
            {
                Document_Branch_Ref = long.Parse(values["Document_Branch_Ref"]);
            }

            long? Document_Department_Ref = null;
            if (values["Document_Department_Ref"] != "0")
            {
                Document_Department_Ref = long.Parse(values["Document_Department_Ref"]);
            }

            long? Document_Term_Ref = null;
            if (values["Document_Term_Ref"] != "0")
            {
                Document_Term_Ref = long.Parse(values["Document_Term_Ref"]);
            }

            long? Class_Course_Ref = null;
            if (values["Class_Course_Ref"] != "0")
            {
                Class_Course_Ref = long.Parse(values["Class_Course_Ref"]);
            }

            long? Document_Storage_Ref = null;
            if (values["Document_Storage_Ref"] != "0")
            {
                Document_Storage_Ref = long.Parse(values["Document_Storage_Ref"]);
            }

            long? Stuff_StuffGroup_Ref = null;
            if (values["Stuff_StuffGroup_Ref"] != "0")
            {
                Stuff_StuffGroup_Ref = long.Parse(values["Stuff_StuffGroup_Ref"]);
            }

            long? DocumentDtl_Stuff_Ref = null;
            if (values["DocumentDtl_Stuff_Ref"] != "0")
            {
                DocumentDtl_Stuff_Ref = long.Parse(values["DocumentDtl_Stuff_Ref"]);
            }

            long? Document_Customer_Ref = null;
            if (values["Document_Customer_Ref"] != "0")
            {
                Document_Customer_Ref = long.Parse(values["Document_Customer_Ref"]);
            }

            DateTime? Document_DateFrom = null;
            if (values["Document_DateFrom"] != "")
            {
                Document_DateFrom = GlobalFunctions.ConvertPersianDate(values["Document_DateFrom"]);
            }

            DateTime? Document_DateTo = null;
            if (values["Document_DateTo"] != "")
            {
                Document_DateTo = GlobalFunctions.ConvertPersianDateTime(values["Document_DateTo"], 23, 59, 59, 996);
            }

            // Document number bounds use the empty string as the sentinel, so "0" is parsed as the
            // number 0.
            long? Document_NumberFrom = null;
            if (values["Document_NumberFrom"] != "")
            {
                Document_NumberFrom = long.Parse(values["Document_NumberFrom"]);
            }

            long? Document_NumberTo = null;
            if (values["Document_NumberTo"] != "")
            {
                Document_NumberTo = long.Parse(values["Document_NumberTo"]);
            }

            // Description and Invoice_Remain pass through as raw text, and empty text becomes
            // null.
            string Document_Description = null;
            if (values["Document_Description"] != "")
            {
                Document_Description = values["Document_Description"];
            }

            string Invoice_Remain = null;
            if (values["Invoice_Remain"] != "")
            {
                Invoice_Remain = values["Invoice_Remain"];
            }
            #endregion end parameters

            #region Invoices Report

            // Only the exact text "General" selects the summary template. Any other Report_Type,
            // including a missing one, selects the detail template.
            if(values["Report_Type"]=="General")
            {
                // Each branch clears the template's sources right after loading, for the same
                // reason as in the other reports.
                report.Load(Server.MapPath("~/Mrt/" + companyId + "/CRStimul/Invoice.mrt"));
                report.Dictionary.Databases.Clear();
                report.Dictionary.DataSources.Clear();
                // Document_DocumentKind_Ref is passed as the raw form string without parsing, so a
                // comma-separated list reaches the query unchanged.
                var dt = DocumentReport.SelectAllDocumentReportDT(1, int.MaxValue, companyId, yearId,
                    values["Document_DocumentKind_Ref"], Document_Branch_Ref, Document_Department_Ref, Document_Term_Ref,
                    Class_Course_Ref, Document_Storage_Ref, Stuff_StuffGroup_Ref, DocumentDtl_Stuff_Ref, Document_Customer_Ref,
                    Document_DateFrom, Document_DateTo, Document_NumberFrom, Document_NumberTo,
                    Document_Description, Invoice_Remain);
                report.RegData("SelectAllDocumentReport", dt);
                // Each template receives its own fixed title through the ReportTitle variable.
                report.Dictionary.Variables["ReportTitle"].Value = "گزارش فاکتورهای فروش";
            }
            else
            {
                report.Load(Server.MapPath("~/Mrt/" + companyId + "/CRStimul/InvoiceDetails.mrt"));
                report.Dictionary.Databases.Clear();
                report.Dictionary.DataSources.Clear();
                // Takes the same arguments as the summary query except Invoice_Remain, so that
                // filter does not reach the detail query.
                var dt2 = DocumentDetailsReport.SelectAllDocumentDetailsReportDT(1, int.MaxValue, companyId, yearId,
                    values["Document_DocumentKind_Ref"], Document_Branch_Ref, Document_Department_Ref, Document_Term_Ref,
                    Class_Course_Ref, Document_Storage_Ref, Stuff_StuffGroup_Ref, DocumentDtl_Stuff_Ref, Document_Customer_Ref,
                    Document_DateFrom, Document_DateTo, Document_NumberFrom, Document_NumberTo,
                    Document_Description);
                report.RegData("SelectAllDocumentDetailsReport", dt2);
                report.Dictionary.Variables["ReportTitle"].Value = "گزارش اقلام فاکتورهای فروش";
            }

            #endregion end invoices report

            // Company data is registered after the branch, so whichever template was loaded
            // receives SelectPub_Company.
            var company = Pub_Company.SelectPub_CompanyDT(companyId);
            report.RegData("SelectPub_Company", company);

            // One Synchronize covers whichever template was loaded. RootUrl is derived as in the
            // other reports.
            report.Dictionary.Synchronize();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return StiMvcViewer.GetReportResult(report);
        }

    }
}
