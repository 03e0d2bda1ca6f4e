/*
 * Builds Stimulsoft reports for the MVC report viewer: a financial summary of waiting-list entries
 * broken down by payment type, and sale and purchase invoice reports in general or per-item form.
 * Each Get…Report action follows the same order: read company, branch and (for invoices) year IDs
 * from the encrypted "Solmedex" cookie, turn the viewer's form values into nullable filters, load
 * a company-specific .mrt template, clear its own data connections, register freshly queried
 * DataTables under the names the template expects, synchronize the dictionary and set template
 * variables. The Sale, Purchase and Order actions only render the shared Report.cshtml view and
 * name the data action in ViewBag.GetReport.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using System.Data;

namespace Solmedex.Controllers
{
    public partial class BRStimulController : Controller
    {
        /// <summary>
        /// Produces the waiting-list financial report: one base row per waiting-list entry, a
        /// per-entry row for every payment type (zero when unpaid) and a grand total per payment
        /// type, tied together by a relation on WaitingList_ID.
        /// </summary>
        public ActionResult GetWaitingListFinancialReport()
        {
            // Both IDs stay 0 when the cookie is absent or a key is empty; a value that is present
            // but not numeric makes long.Parse throw.
            long CompanyID = 0, BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                // Keys are read from the decrypted copy, not from the raw request cookie.
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    CompanyID = long.Parse(cookie["CompanyID"]);
                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    BranchID = long.Parse(cookie["BranchID"]);
            }

            // Filter values come from the viewer's posted form, not from action parameters.
            var form = Stimulsoft.Report.Mvc.StiMvcViewer.GetFormValues();
            var report = new Stimulsoft.Report.StiReport();
            // Templates live in one folder per company, so with no cookie CompanyID is 0 and the
            // path becomes ~/Mrt/0/BRStimul/WaitingListFinancial.mrt.
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/WaitingListFinancial.mrt"));
            // Removing the template's own databases and data sources makes the tables registered
            // with RegData below the only data the report sees.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // "0" is the "no filter" value for every reference list and maps to null; any other
            // value must parse as a long, and a key missing from the form yields null, which is
            // not "0", so long.Parse receives null and throws.
            long? department_Ref = null;
            if (form["WaitingList_Department_Ref"] != "0") department_Ref = long.Parse(form["WaitingList_Department_Ref"]);
            long? term_Ref = null;
            if (form["WaitingList_Term_Ref"] != "0") term_Ref = long.Parse(form["WaitingList_Term_Ref"]);
            long? _CourseGroup_Ref = null;
            if (form["Course_CourseGroup_Ref"] != "0") _CourseGroup_Ref = long.Parse(form["Course_CourseGroup_Ref"]);
            long? course_Ref = null;
            if (form["WaitingList_Course_Ref"] != "0") course_Ref = long.Parse(form["WaitingList_Course_Ref"]);
            long? _ClassType_Ref = null;
            if (form["WaitingList_ClassType_Ref"] != "0") _ClassType_Ref = long.Parse(form["WaitingList_ClassType_Ref"]);
            long? student_Ref = null;
            if (form["WaitingList_Student_Ref"] != "0") student_Ref = long.Parse(form["WaitingList_Student_Ref"]);
            DateTime? dateFrom = null;
            // An empty date means no lower bound; otherwise the Persian-calendar text is converted
            // by GlobalFunctions.ConvertPersianDate.
            if (form["WaitingList_DateFrom"] != "") dateFrom = GlobalFunctions.ConvertPersianDate(form["WaitingList_DateFrom"]);
            DateTime? dateTo = null;
            // The upper bound is pushed to 23:59:59.996 of the chosen day so records made at any
            // time on that last day still fall inside the range.
            if (form["WaitingList_DateTo"] != "") dateTo = GlobalFunctions.ConvertPersianDateTime(form["WaitingList_DateTo"], 23, 59, 59, 996);
            long? marketingType_Ref = null;
            if (form["CustomerBranchRel_MarketingType_Ref"] != "0") marketingType_Ref = long.Parse(form["CustomerBranchRel_MarketingType_Ref"]);
            bool? _IsRegistered = null;
            // Three states: "0" gives null (no filter), "true" gives true, and any other text,
            // such as "false", gives false.
            if (form["WaitingList_Registered"] != "0") _IsRegistered = form["WaitingList_Registered"] == "true" ? true : false;
            byte? _Referral = null;
            // Empty means no referral filter; otherwise the text must fit a byte (0 to 255) or
            // byte.Parse throws.
            if (form["WaitingList_Referral"] != "") _Referral = byte.Parse(form["WaitingList_Referral"]);

            var recordCount = 0;
            // Status is the only filter without a "no filter" value: it is always parsed as a
            // byte, so an empty or missing Status fails here. The result holds several rows per
            // waiting-list entry, one with Cash_PaymentType_Ref 0 plus rows per payment.
            var WaitingListFinancialAllRecords = QuameTia.WaitingListFinancial.SelectAllWaitingListFinancialReport(1, int.MaxValue, ref recordCount
                                                           , CompanyID
                                                           , BranchID
                                                           , department_Ref
                                                           , term_Ref
                                                           , _CourseGroup_Ref
                                                           , course_Ref
                                                           , _ClassType_Ref
                                                           , student_Ref
                                                           , dateFrom
                                                           , dateTo
                                                           , marketingType_Ref
                                                           , byte.Parse(form["Status"])
                                                           , _IsRegistered
                                                           , _Referral
                                                           );

            // Child table of the report relation: exactly one row per waiting-list entry and
            // payment type, so with 3 entries and 4 payment types it holds 12 rows.
            DataTable tbDetails = new DataTable("StudentPrices");
            tbDetails.Columns.Add(new DataColumn("WaitingList_ID", Type.GetType("System.Int64")));
            tbDetails.Columns.Add(new DataColumn("Cash_PaymentType_Ref", Type.GetType("System.Int64")));
            tbDetails.Columns.Add(new DataColumn("DetailedPrice", Type.GetType("System.Decimal")));

            // One running total per payment type across all entries in the report.
            DataTable tbTotalPrices = new DataTable("TotalPrices");
            tbTotalPrices.Columns.Add(new DataColumn("Cash_PaymentType_Ref", Type.GetType("System.Int64")));
            tbTotalPrices.Columns.Add(new DataColumn("TotalPrice", Type.GetType("System.Decimal")));

            var paymentTypes = Pub_PaymentType.SelectAllPub_PaymentType(CompanyID);
            foreach (var item in paymentTypes)
            {
                // Every company payment type is seeded with 0 so it appears in the totals even
                // when nobody paid with it.
                tbTotalPrices.Rows.Add(new object[] { item.PaymentType_ID, 0 });
            }

            // Distinct waiting-list IDs, in the order they first appear in the query result; each
            // becomes one row of the main data source.
            var WaitingListIDs = WaitingListFinancialAllRecords.GroupBy(x => x.WaitingList_ID).Select(g => g.Key).ToList();

            var LastWaitList = new List<WaitingListFinancial>();
            // For each entry the row with Cash_PaymentType_Ref 0 becomes its main row; First()
            // throws InvalidOperationException when an entry has no such row.
            foreach (var waitId in WaitingListIDs)
            {
                //خود دوره ثبت نام 
                WaitingListFinancial lastWaitingRow = WaitingListFinancialAllRecords.Where(x => x.WaitingList_ID == waitId && x.Cash_PaymentType_Ref == 0).First();
                LastWaitList.Add(lastWaitingRow);
                //رکورد های هزینه های اضافی ثبت نام
                foreach (var type in paymentTypes)
                {
                    // Payment rows whose type is not among the company's payment types never match
                    // here, so they reach neither the detail table nor the totals.
                    var payments = WaitingListFinancialAllRecords.Where(x => x.WaitingList_ID == waitId && x.Cash_PaymentType_Ref == type.PaymentType_ID);
                    decimal sum = new decimal();
                    // sum stays 0 when the entry has no payments of this type, e.g. prices 100 and
                    // 250 of type 5 give 350, none give 0.
                    if (payments.Count() > 0)
                    {
                        sum = payments.Sum(x => x.DetailedPrice);
                    }
                    // Added even when sum is 0, which keeps the detail row count per entry equal
                    // to the payment type count passed in PaymentTypeCount.
                    tbDetails.Rows.Add(new object[] { waitId, type.PaymentType_ID, sum });
                    // Adds this entry's sum to the matching total; with 350 from one entry and 50
                    // from another for type 5, its TotalPrice ends at 400.
                    foreach (DataRow row in tbTotalPrices.Rows)
                    {
                        if (Convert.ToInt64(row["Cash_PaymentType_Ref"]) == type.PaymentType_ID)
                        {
                            row["TotalPrice"] = Convert.ToDecimal(row["TotalPrice"]) + sum;
                        }
                    }
                }

            }

            // Only the main rows (payment type 0) become the master data source, so each entry
            // prints once.
            var tbWaitingListFinancialAllRecords = GlobalFunctions.ConvertToDataTable<WaitingListFinancial>(LastWaitList, "SelectAllWaitingListFinancialReport");
            report.RegData("SelectAllWaitingListFinancialReport", tbWaitingListFinancialAllRecords);

            // The payment type list is registered too, giving the template the names that match
            // the Cash_PaymentType_Ref values in StudentPrices and TotalPrices.
            var tbPub_PaymentTypeRecords = GlobalFunctions.ConvertToDataTable<Pub_PaymentType>(paymentTypes, "SelectAllPub_PaymentType");
            report.RegData("SelectAllPub_PaymentType", tbPub_PaymentTypeRecords);

            // These names must match the table names given when the DataTables were created, since
            // the relation below looks them up by name.
            report.RegData("StudentPrices", tbDetails);
            report.RegData("TotalPrices", tbTotalPrices);



            // Branch details for the report header, filtered by the branch from the cookie.
            var tbBranchRecords = Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", tbBranchRecords);

            // Synchronize builds dictionary data sources from the registered data; the relation
            // lookup below needs them to exist already.
            report.Dictionary.Synchronize();

            // Parent is the master list, child is StudentPrices, both joined on WaitingList_ID, so
            // each printed entry can list its per-type prices.
            var relation = new Stimulsoft.Report.Dictionary.StiDataRelation("StudentPriceRelation", "WaitingListStudentPrice", "WaitingListStudentPrice", report.Dictionary.DataSources["SelectAllWaitingListFinancialReport"], report.Dictionary.DataSources["StudentPrices"], new string[] { "WaitingList_ID" }, new string[] { "WaitingList_ID" });

            report.Dictionary.RegRelation(relation, false);
            report.Dictionary.Relations.Add(relation);
            // Second synchronize so the dictionary picks up the newly added relation.
            report.Dictionary.Synchronize();

            // Assumes the loaded template declares a PaymentTypeCount variable; the value is
            // written as text.
            report.Dictionary.Variables["PaymentTypeCount"].Value = tbPub_PaymentTypeRecords.Rows.Count.ToString();

            // Removing the path and query (RawUrl) from the full URL leaves only scheme, host and
            // port, e.g. a request for /BRStimul/GetSaleReport?x=1 keeps just the part before
            // /BRStimul.
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            // Hands the prepared report to the Stimulsoft MVC viewer, which renders it for the
            // client.
            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }



        #region فاکتورهای فروش
        /// <summary>
        /// Shows the generic report page for sale invoices; the default document kinds are the
        /// comma-separated text "3,27". The page only gets the name of the data action through
        /// ViewBag.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Sale(string Document_DocumentKind_Ref = "3,27"
                                  , string Document_Department_Ref = "0"
                                  , string Document_Term_Ref = "0"
                                  , string Class_Course_Ref = "0"
                                  , string Document_Storage_Ref = "0"
                                  , string Stuff_StuffGroup_Ref = "0"
                                  , string DocumentDtl_Stuff_Ref = "0"
                                  , string Document_Customer_Ref = "0"
                                  , string Document_DateFrom = ""
                                  , string Document_DateTo = ""
                                  , string Document_NumberFrom = ""
                                  , string Document_NumberTo = ""
                                  , string Document_Description = "0"
                                  , string Report_Type = "General"
                                  , string Invoice_Remain = "")
        {
            ViewBag.GetReport = "GetSaleReport";
            return View("~/Views/Report.cshtml");

        }
        /// <summary>
        /// Builds the sale invoice report, either per document or per line item, depending on the
        /// Report_Type form value.
        /// </summary>
        public ActionResult GetSaleReport()
        {
            // YearID also comes from the cookie and is 0 when absent, like the other IDs.
            long CompanyID = 0, BranchID = 0, YearID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    CompanyID = long.Parse(cookie["CompanyID"]);
                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    BranchID = long.Parse(cookie["BranchID"]);
                if (!string.IsNullOrEmpty(cookie["YearID"]))
                    YearID = long.Parse(cookie["YearID"]);
            }

            var form = Stimulsoft.Report.Mvc.StiMvcViewer.GetFormValues();
            var report = new Stimulsoft.Report.StiReport();

            long? department_Ref = null;
            if (form["Document_Department_Ref"] != "0") department_Ref = long.Parse(form["Document_Department_Ref"]);
            long? term_Ref = null;
            if (form["Document_Term_Ref"] != "0") term_Ref = long.Parse(form["Document_Term_Ref"]);
            long? course_Ref = null;
            if (form["Class_Course_Ref"] != "0") course_Ref = long.Parse(form["Class_Course_Ref"]);
            long? storage_Ref = null;
            if (form["Document_Storage_Ref"] != "0") storage_Ref = long.Parse(form["Document_Storage_Ref"]);
            long? stuffGroup_Ref = null;
            if (form["Stuff_StuffGroup_Ref"] != "0") stuffGroup_Ref = long.Parse(form["Stuff_StuffGroup_Ref"]);
            long? stuff_Ref = null;
            if (form["DocumentDtl_Stuff_Ref"] != "0") stuff_Ref = long.Parse(form["DocumentDtl_Stuff_Ref"]);
            long? customer_Ref = null;
            if (form["Document_Customer_Ref"] != "0") customer_Ref = long.Parse(form["Document_Customer_Ref"]);
            DateTime? dateFrom = null;
            // Same date handling as the waiting-list report: empty means no bound, and the end
            // date covers the whole day.
            if (form["Document_DateFrom"] != "") dateFrom = GlobalFunctions.ConvertPersianDate(form["Document_DateFrom"]);
            DateTime? dateTo = null;
            if (form["Document_DateTo"] != "") dateTo = GlobalFunctions.ConvertPersianDateTime(form["Document_DateTo"], 23, 59, 59, 996);
            long? numberFrom = null;
            // Document number bounds use "" rather than "0" as the "no filter" value, so 0 is a
            // real bound here.
            if (form["Document_NumberFrom"] != "") numberFrom = long.Parse(form["Document_NumberFrom"]);
            long? numberTo = null;
            if (form["Document_NumberTo"] != "") numberTo = long.Parse(form["Document_NumberTo"]);
            string description = null;
            // Description is passed as text without parsing; only an empty value becomes null.
            if (form["Document_Description"] != "") description = form["Document_Description"];
            string invoice_Remain = null;
            // Invoice_Remain is kept as text and is used only by the general report below.
            if (form["Invoice_Remain"] != "") invoice_Remain = form["Invoice_Remain"];

            // Exactly "General" selects the per-document template; any other value, including a
            // missing one, selects the item-level template.
            if (form["Report_Type"] == "General")
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/Invoice.mrt"));
                report.Dictionary.Databases.Clear();
                report.Dictionary.DataSources.Clear();
                // Document kinds go through as the raw comma-separated text from the form, for
                // example "3,27".
                var tbAllrecords = DocumentReport.SelectAllDocumentReportDT(1
                                                                            , int.MaxValue
                                                                            , CompanyID
                                                                            , YearID
                                                                            , form["Document_DocumentKind_Ref"]
                                                                            , BranchID
                                                                            , department_Ref
                                                                            , term_Ref
                                                                            , course_Ref
                                                                            , storage_Ref
                                                                            , stuffGroup_Ref
                                                                            , stuff_Ref
                                                                            , customer_Ref
                                                                            , dateFrom
                                                                            , dateTo
                                                                            , numberFrom
                                                                            , numberTo
                                                                            , description
                                                                            , invoice_Remain);
                report.RegData("SelectAllDocumentReport", tbAllrecords);
                // The title is set after loading, so one Invoice.mrt template serves both sale and
                // purchase reports.
                report.Dictionary.Variables["ReportTitle"].Value = "گزارش فاکتورهای فروش";
            }
            else
            {
                // Item-level branch: a separate template and a per-line query that takes the same
                // filters except Invoice_Remain.
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/InvoiceDetails.mrt"));
                report.Dictionary.Databases.Clear();
                report.Dictionary.DataSources.Clear();
                // Unlike the general query, this one has no invoice_Remain argument, so that
                // filter has no effect on the item report.
                var tbAllrecords = DocumentDetailsReport.SelectAllDocumentDetailsReportDT(1
                                                                                          , int.MaxValue
                                                                                          , CompanyID
                                                                                          , YearID
                                                                                          , form["Document_DocumentKind_Ref"]
                                                                                          , BranchID
                                                                                          , department_Ref
                                                                                          , term_Ref
                                                                                          , course_Ref
                                                                                          , storage_Ref
                                                                                          , stuffGroup_Ref
                                                                                          , stuff_Ref
                                                                                          , customer_Ref
                                                                                          , dateFrom
                                                                                          , dateTo
                                                                                          , numberFrom
                                                                                          , numberTo
                                                                                          , description);
                report.RegData("SelectAllDocumentDetailsReport", tbAllrecords);
                // Title for the item-level sale report, written into the same ReportTitle
                // variable.
                report.Dictionary.Variables["ReportTitle"].Value = "گزارش اقلام فاکتورهای فروش";
            }

            // Branch data is registered after either branch so both templates get their header.
            var tbBranchRecords = Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", tbBranchRecords);

            // Synchronize runs after all RegData calls so the dictionary holds every registered
            // table before variables are set.
            report.Dictionary.Synchronize();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }
        #endregion

        #region فاکتورهای خرید
        /// <summary>
        /// Shows the generic report page for purchase invoices, which get their data from
        /// GetPurchaseReport.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Purchase(string Document_Department_Ref = "0"
                                   , string Document_Term_Ref = "0"
                                   , string Document_Storage_Ref = "0"
                                   , string Stuff_StuffGroup_Ref = "0"
                                   , string DocumentDtl_Stuff_Ref = "0"
                                   , string Document_Customer_Ref = "0"
                                   , string Document_DateFrom = "0"
                                   , string Document_DateTo = "0"
                                   , string Document_NumberFrom = "0"
                                   , string Document_NumberTo = "0"
                                   , string Document_Description = "0"
                                   , string Report_Type = "General")
        {
            ViewBag.GetReport = "GetPurchaseReport";
            return View("~/Views/Report.cshtml");
        }
        /// <summary>
        /// Same flow as GetSaleReport, but the document kind is fixed to "9" and no course filter
        /// is applied, so the form cannot choose kinds or a course.
        /// </summary>
        public ActionResult GetPurchaseReport()
        {
            // IDs default to 0 when the cookie or a key is missing.
            long CompanyID = 0, BranchID = 0, YearID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    CompanyID = long.Parse(cookie["CompanyID"]);
                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    BranchID = long.Parse(cookie["BranchID"]);
                if (!string.IsNullOrEmpty(cookie["YearID"]))
                    YearID = long.Parse(cookie["YearID"]);
            }

            var form = Stimulsoft.Report.Mvc.StiMvcViewer.GetFormValues();
            var report = new Stimulsoft.Report.StiReport();


            long? department_Ref = null;
            if (form["Document_Department_Ref"] != "0") department_Ref = long.Parse(form["Document_Department_Ref"]);
            long? term_Ref = null;
            if (form["Document_Term_Ref"] != "0") term_Ref = long.Parse(form["Document_Term_Ref"]);
            long? storage_Ref = null;
            if (form["Document_Storage_Ref"] != "0") storage_Ref = long.Parse(form["Document_Storage_Ref"]);
            long? stuffGroup_Ref = null;
            if (form["Stuff_StuffGroup_Ref"] != "0") stuffGroup_Ref = long.Parse(form["Stuff_StuffGroup_Ref"]);
            long? stuff_Ref = null;
            if (form["DocumentDtl_Stuff_Ref"] != "0") stuff_Ref = long.Parse(form["DocumentDtl_Stuff_Ref"]);
            long? customer_Ref = null;
            if (form["Document_Customer_Ref"] != "0") customer_Ref = long.Parse(form["Document_Customer_Ref"]);
            DateTime? dateFrom = null;
            if (form["Document_DateFrom"] != "") dateFrom = GlobalFunctions.ConvertPersianDate(form["Document_DateFrom"]);
            DateTime? dateTo = null;
            if (form["Document_DateTo"] != "") dateTo = GlobalFunctions.ConvertPersianDateTime(form["Document_DateTo"], 23, 59, 59, 996);
            long? numberFrom = null;
            if (form["Document_NumberFrom"] != "") numberFrom = long.Parse(form["Document_NumberFrom"]);
            long? numberTo = null;
            if (form["Document_NumberTo"] != "") numberTo = long.Parse(form["Document_NumberTo"]);
            string description = null;
            if (form["Document_Description"] != "") description = form["Document_Description"];
            string invoice_Remain = null;
            if (form["Invoice_Remain"] != "") invoice_Remain = form["Invoice_Remain"];

            // "General" selects the per-document template; anything else selects the item-level
            // one.
            if (form["Report_Type"] == "General")
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/Invoice.mrt"));
                report.Dictionary.Databases.Clear();
                report.Dictionary.DataSources.Clear();
                // Document kind "9" is fixed here instead of coming from the form, and the course
                // argument is null.
                var tbAllrecords = DocumentReport.SelectAllDocumentReportDT(1
                                                                            , int.MaxValue
                                                                            , CompanyID
                                                                            , YearID
                                                                            , "9"
                                                                            , BranchID
                                                                            , department_Ref
                                                                            , term_Ref
                                                                            , null
                                                                            , storage_Ref
                                                                            , stuffGroup_Ref
                                                                            , stuff_Ref
                                                                            , customer_Ref
                                                                            , dateFrom
                                                                            , dateTo
                                                                            , numberFrom
                                                                            , numberTo
                                                                            , description
                                                                            , invoice_Remain);
                report.RegData("SelectAllDocumentReport", tbAllrecords);
                // Same template as the sale report, told apart only by this title.
                report.Dictionary.Variables["ReportTitle"].Value = "گزارش فاکتورهای خرید";
            }
            else
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/InvoiceDetails.mrt"));
                report.Dictionary.Databases.Clear();
                report.Dictionary.DataSources.Clear();
                // Item-level purchase query with the same fixed kind and no course filter;
                // Invoice_Remain is not passed.
                var tbAllrecords = DocumentDetailsReport.SelectAllDocumentDetailsReportDT(1
                                                                                          , int.MaxValue
                                                                                          , CompanyID
                                                                                          , YearID
                                                                                          , "9"
                                                                                          , BranchID
                                                                                          , department_Ref
                                                                                          , term_Ref
                                                                                          , null
                                                                                          , storage_Ref
                                                                                          , stuffGroup_Ref
                                                                                          , stuff_Ref
                                                                                          , customer_Ref
                                                                                          , dateFrom
                                                                                          , dateTo
                                                                                          , numberFrom
                                                                                          , numberTo
                                                                                          , description);
                report.RegData("SelectAllDocumentDetailsReport", tbAllrecords);
                report.Dictionary.Variables["ReportTitle"].Value = "گزارش اقلام فاکتورهای خرید";
            }

            // Branch header data, filtered by the branch from the cookie as in the other reports.
            var tbBranchRecords = Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", tbBranchRecords);

            report.Dictionary.Synchronize();
            // Same host-only root URL as in the other reports.
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }
        #endregion

        #region سفارشات
        /// <summary>
        /// Shows the generic report page for orders and names GetOrderReport as its data action
        /// through ViewBag.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Order(string Order_Department_Ref = "0"
                            , string Order_Term_Ref = "0"
                            , string Class_Course_Ref = "0"
                            , string Stuff_StuffGroup_Ref = "0"
                            , string OrderDtl_Stuff_Ref = "0"
                            , string Order_Customer_Ref = "0"
                            , string Order_DateFrom = "0"
                            , string Order_DateTo = "0"
                            , string Order_NumberFrom = "0"
                            , string Order_NumberTo = "0"
                            , string Order_Description = "0"
                            , string Report_Type = "General"
                            , string Invoice_Variety = "0"
                            , string Is_Sold = "0")
        {
            ViewBag.GetReport = "GetOrderReport";
            return View("~/Views/Report.cshtml");
        }
        #endregion

    }
}
