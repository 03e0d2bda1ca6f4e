/*
 * Serves a paged purchase-document report, and an Excel export of the same filters, to users in
 * the Company role. Data and Excel each read CompanyID and YearID from the decrypted "Solmedex"
 * cookie. Each then turns the string filters into nullable values, where "0" or an empty string
 * means no filter, and picks either a per-document summary query (Report_Type "General") or a
 * per-line details query. Data returns one page as a partial view, sized by the pageSize field,
 * and puts the filters and page numbers in ViewBag. Excel fetches every matching row, adds display
 * columns and streams a workbook, while Index only renders the page that hosts these results.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using QuameTia;
using System.Web.Configuration;
using System.Net.Mail;
using System.IO;
using System.Data;
using System.Collections.Specialized;

namespace Solmedex.Controllers
{
    public class CompanyReportPurchaseController : Controller
    {

        /// <summary>
        /// Returns one page of the report as a partial view. Any exception is caught, including a
        /// FormatException from a non-numeric filter or cookie value. Its message goes to
        /// TempData["Error"], and the generic Result partial is returned with PageCount and
        /// PageIndex left at 0.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1, string Document_Branch_Ref = "0", string Document_Department_Ref = "0", string Document_Term_Ref = "0", string Document_Storage_Ref = "0", string Stuff_StuffGroup_Ref = "0", string DocumentDtl_Stuff_Ref = "0", string Document_Customer_Ref = "0", string Document_DateFrom = "", string Document_DateTo = "", string Document_NumberFrom = "", string Document_NumberTo = "", string Document_Description = "", string Report_Type = "General", string Invoice_Remain = "")
        {
            PartialViewResult rt = PartialView("~/Views/Company/Result.cshtml");
            // The raw filter strings are stored before any parsing, so they are set even when a
            // later step throws.
            ViewBag.Document_Branch_Ref = Document_Branch_Ref;
            ViewBag.Document_Department_Ref = Document_Department_Ref;
            ViewBag.Document_Term_Ref = Document_Term_Ref;
            ViewBag.Document_Storage_Ref = Document_Storage_Ref;
            ViewBag.Stuff_StuffGroup_Ref = Stuff_StuffGroup_Ref;
            ViewBag.DocumentDtl_Stuff_Ref = DocumentDtl_Stuff_Ref;
            ViewBag.Document_Customer_Ref = Document_Customer_Ref;
            ViewBag.Document_DateFrom = Document_DateFrom;
            ViewBag.Document_DateTo = Document_DateTo;
            ViewBag.Document_NumberFrom = Document_NumberFrom;
            ViewBag.Document_NumberTo = Document_NumberTo;
            ViewBag.Document_Description = Document_Description;
            ViewBag.Report_Type = Report_Type;
            ViewBag.Invoice_Remain = Invoice_Remain;

            // These start at 0 so the failure path reports no pages; each branch below overwrites
            // them only after its query succeeds.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // With no cookie, or a cookie missing a key, the ID stays 0 and is passed to the
                // query as is.
                long CompanyID = 0;
                long YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!String.IsNullOrEmpty(cookie["CompanyID"])) CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(cookie["YearID"])) YearID = long.Parse(cookie["YearID"]);
                }

                long? Branch_Ref = null;
                // "0" is the no-filter value for every reference filter and becomes null; any
                // other value must parse as a long.
                if (Document_Branch_Ref != "0") Branch_Ref = long.Parse(Document_Branch_Ref);

                long? Department_Ref = null;
                if (Document_Department_Ref != "0") Department_Ref = long.Parse(Document_Department_Ref);

                long? Term_Ref = null;
                if (Document_Term_Ref != "0") Term_Ref = long.Parse(Document_Term_Ref);

                long? Storage_Ref = null;
                if (Document_Storage_Ref != "0") Storage_Ref = long.Parse(Document_Storage_Ref);

                long? StuffGroup_Ref = null;
                if (Stuff_StuffGroup_Ref != "0") StuffGroup_Ref = long.Parse(Stuff_StuffGroup_Ref);

                long? Stuff_Ref = null;
                if (DocumentDtl_Stuff_Ref != "0") Stuff_Ref = long.Parse(DocumentDtl_Stuff_Ref);

                long? Customer_Ref = null;
                if (Document_Customer_Ref != "0") Customer_Ref = long.Parse(Document_Customer_Ref);

                DateTime? DateFrom = null;
                // Dates arrive as Persian calendar strings and are converted to DateTime by
                // GlobalFunctions.
                if (Document_DateFrom != "") DateFrom = GlobalFunctions.ConvertPersianDate(Document_DateFrom);

                DateTime? DateTo = null;
                // The end date is set to 23:59:59.996 so that documents from anywhere on that last
                // day still fall inside the range.
                if (Document_DateTo != "") DateTo = GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);

                long? NumberFrom = null;
                if (Document_NumberFrom != "") NumberFrom = long.Parse(Document_NumberFrom);

                long? NumberTo = null;
                if (Document_NumberTo != "") NumberTo = long.Parse(Document_NumberTo);

                string Description = null;
                // An empty description or remain filter becomes null, which the queries receive as
                // not filtered.
                if (Document_Description != "") Description = Document_Description;

                string Remain = null;
                if (Invoice_Remain != "") Remain = Invoice_Remain;


                // Only the exact string "General" selects the per-document summary; any other
                // Report_Type value, including a differently cased one, selects the per-line
                // details report.
                if (Report_Type == "General")
                {
                    List<DocumentReport> invoices = new List<DocumentReport>();
                    int pageIndex = PageIndex;
                    // Page numbers below 1 are treated as page 1.
                    if (pageIndex <= 0) pageIndex = 1;
                    int rowCount = 0;
                    // rowCount is filled by reference with the total number of matching rows, and
                    // that total drives the page count. The "9" argument and the null after
                    // Term_Ref are passed unchanged here, in the details query and in the Excel
                    // export.
                    invoices = DocumentReport.SelectAllDocumentReport(pageIndex, pageSize, ref rowCount, CompanyID, YearID, "9", Branch_Ref, Department_Ref, Term_Ref, null, Storage_Ref, StuffGroup_Ref, Stuff_Ref, Customer_Ref, DateFrom, DateTo, NumberFrom, NumberTo, Description, Remain);

                    int pageCount = GlobalFunctions.GetPageCount(rowCount, pageSize);
                    // A requested page past the end makes the code fetch the last page again. For
                    // example, a request for page 5 when the count gives 3 pages returns page 3.
                    // The pageCount > 0 check keeps an empty result at the requested page instead
                    // of clamping it to 0.
                    if (pageIndex > pageCount && pageCount > 0)
                    {
                        pageIndex = pageCount;
                        invoices = DocumentReport.SelectAllDocumentReport(pageIndex, pageSize, ref rowCount,  CompanyID, YearID, "9", Branch_Ref, Department_Ref, Term_Ref, null, Storage_Ref, StuffGroup_Ref, Stuff_Ref, Customer_Ref, DateFrom, DateTo, NumberFrom, NumberTo, Description, Remain);
                    }
                    ViewBag.PageCount = pageCount;
                    ViewBag.PageIndex = pageIndex;

                    rt = PartialView("~/Views/CompanyReport/Purchase/GeneralData.cshtml", invoices);
                }
                else
                {
                    List<DocumentDetailsReport> invoices = new List<DocumentDetailsReport>();
                    int pageIndex = PageIndex;
                    if (pageIndex <= 0) pageIndex = 1;
                    int rowCount = 0;
                    // Unlike the summary query, the details query takes no Remain argument, so
                    // Invoice_Remain does not narrow this report.
                    invoices = DocumentDetailsReport.SelectAllDocumentDetailsReport(pageIndex, pageSize, ref rowCount, CompanyID, YearID, "9", Branch_Ref, Department_Ref, Term_Ref, null, Storage_Ref, StuffGroup_Ref, Stuff_Ref, Customer_Ref, DateFrom, DateTo, NumberFrom, NumberTo, Description);

                    int pageCount = GlobalFunctions.GetPageCount(rowCount, pageSize);
                    if (pageIndex > pageCount && pageCount > 0)
                    {
                        pageIndex = pageCount;
                        invoices = DocumentDetailsReport.SelectAllDocumentDetailsReport(pageIndex, pageSize, ref rowCount, CompanyID, YearID, "9", Branch_Ref, Department_Ref, Term_Ref, null, Storage_Ref, StuffGroup_Ref, Stuff_Ref, Customer_Ref, DateFrom, DateTo, NumberFrom, NumberTo, Description);
                    }
                    ViewBag.PageCount = pageCount;
                    ViewBag.PageIndex = pageIndex;

                    rt = PartialView("~/Views/CompanyReport/Purchase/DetailsData.cshtml", invoices);
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return rt;
        }

        /// <summary>
        /// Renders the page shell only; the PageIndex parameter is not read.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/CompanyReport/Purchase/Index.cshtml");
        }

        /// <summary>
        /// Rows per page for Data. Excel ignores it and fetches everything with a page size of
        /// int.MaxValue.
        /// </summary>
        private int pageSize = 10;

        /// <summary>
        /// Builds an .xlsx file from all rows matching the same filters as Data. The filter parsing
        /// repeats Data's step for step, so a change to one filter's rules has to be made in both
        /// methods.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Excel(string Document_Branch_Ref = "0", string Document_Department_Ref = "0", string Document_Term_Ref = "0", string Document_Storage_Ref = "0", string Stuff_StuffGroup_Ref = "0", string DocumentDtl_Stuff_Ref = "0", string Document_Customer_Ref = "0", string Document_DateFrom = "", string Document_DateTo = "", string Document_NumberFrom = "", string Document_NumberTo = "", string Document_Description = "", string Report_Type = "General", string Invoice_Remain = "")
        {
            // The stream starts empty; if any step below fails, the report page shows the error instead
            // of a download.
            MemoryStream ms = new MemoryStream();
            try
            {
                long CompanyID = 0;
                long YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!String.IsNullOrEmpty(cookie["CompanyID"])) CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(cookie["YearID"])) YearID = long.Parse(cookie["YearID"]);
                }

                long? Branch_Ref = null;
                if (Document_Branch_Ref != "0") Branch_Ref = long.Parse(Document_Branch_Ref);

                long? Department_Ref = null;
                if (Document_Department_Ref != "0") Department_Ref = long.Parse(Document_Department_Ref);

                long? Term_Ref = null;
                if (Document_Term_Ref != "0") Term_Ref = long.Parse(Document_Term_Ref);

                long? Storage_Ref = null;
                if (Document_Storage_Ref != "0") Storage_Ref = long.Parse(Document_Storage_Ref);

                long? StuffGroup_Ref = null;
                if (Stuff_StuffGroup_Ref != "0") StuffGroup_Ref = long.Parse(Stuff_StuffGroup_Ref);

                long? Stuff_Ref = null;
                if (DocumentDtl_Stuff_Ref != "0") Stuff_Ref = long.Parse(DocumentDtl_Stuff_Ref);

                long? Customer_Ref = null;
                if (Document_Customer_Ref != "0") Customer_Ref = long.Parse(Document_Customer_Ref);

                DateTime? DateFrom = null;
                if (Document_DateFrom != "") DateFrom = GlobalFunctions.ConvertPersianDate(Document_DateFrom);

                DateTime? DateTo = null;
                if (Document_DateTo != "") DateTo = GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);

                long? NumberFrom = null;
                if (Document_NumberFrom != "") NumberFrom = long.Parse(Document_NumberFrom);

                long? NumberTo = null;
                if (Document_NumberTo != "") NumberTo = long.Parse(Document_NumberTo);

                string Description = null;
                if (Document_Description != "") Description = Document_Description;

                string Remain = null;
                if (Invoice_Remain != "") Remain = Invoice_Remain;


                if (Report_Type == "General")
                {
                    // Page 1 with a page size of int.MaxValue returns every matching row in one
                    // table.
                    DataTable data = DocumentReport.SelectAllDocumentReportDT(1, int.MaxValue, CompanyID, YearID, "9", Branch_Ref, Department_Ref, Term_Ref, null, Storage_Ref, StuffGroup_Ref, Stuff_Ref, Customer_Ref, DateFrom, DateTo, NumberFrom, NumberTo, Description, Remain);

                    data.TableName = "Invoice";
                    // A string Date column holds the Persian calendar form of Document_Date; rows
                    // whose Document_Date is null keep Date empty.
                    data.Columns.Add("Date", Type.GetType("System.String"));
                    foreach (DataRow row in data.Rows)
                    {
                        if (row["Document_Date"] != DBNull.Value)
                            row["Date"] = GlobalFunctions.PersianDate(Convert.ToDateTime(row["Document_Date"]));
                    }

                    // Maps each source column name to its header text for the sheet.
                    // NameValueCollection keeps entries in the order they are added, so reordering
                    // these calls reorders what DataTableToExcel receives.
                    NameValueCollection coll = new NameValueCollection();
                    coll.Add("Branch_Name", "شعبه");
                    coll.Add("Document_Number", "شماره");
                    coll.Add("Date", "تاریخ");
                    coll.Add("Customer_FName", "نام");
                    coll.Add("Customer_LName", "نام خانوادگی");
                    coll.Add("Document_DetailsPrice", "مبلغ خالص");
                    coll.Add("Document_DetailsDiscount", "تخفیف اقلام");
                    coll.Add("Document_DetailsTax", "مالیات");
                    coll.Add("Document_Discount", "تخفیف کل");
                    coll.Add("Document_FinalPrice", "قیمت نهایی");
                    coll.Add("Document_Paid", "پرداختی");
                    coll.Add("Document_Remain", "مانده");
                    coll.Add("Customer_Phone", "تلفن");
                    coll.Add("Customer_Address", "آدرس");
                    coll.Add("Document_Description", "توضیحات");

                    ms = DataTableToExcel.Convert(data, coll);
                }
                else
                {
                    DataTable data = DocumentDetailsReport.SelectAllDocumentDetailsReportDT(1, int.MaxValue, CompanyID, YearID, "9", Branch_Ref, Department_Ref, Term_Ref, null, Storage_Ref, StuffGroup_Ref, Stuff_Ref, Customer_Ref, DateFrom, DateTo, NumberFrom, NumberTo, Description);

                    data.TableName = "Invoice";
                    data.Columns.Add("Date", Type.GetType("System.String"));
                    // Price is derived per row as unit price times count; for example, a unit
                    // price of 1500 with a count of 3 gives 4500. Convert.ToInt32 rounds a
                    // fractional count to the nearest whole number, with halves going to the even
                    // number, so 2.5 counts as 2.
                    data.Columns.Add("Price", Type.GetType("System.Decimal"));
                    foreach (DataRow row in data.Rows)
                    {
                        if (row["Document_Date"] != DBNull.Value)
                            row["Date"] = GlobalFunctions.PersianDate(Convert.ToDateTime(row["Document_Date"]));
                        // A null unit price or count fails this conversion, and the catch below then shows the error
                        // on the report page.
                        row["Price"] = Convert.ToDecimal(row["DocumentDtl_UnitPrice"]) * Convert.ToInt32(row["DocumentDtl_Count"]);
                    }

                    // Same mapping idea as the summary export, with item columns and the derived
                    // Price in place of the document totals.
                    NameValueCollection coll = new NameValueCollection();
                    coll.Add("Branch_Name", "شعبه");
                    coll.Add("Document_Number", "شماره");
                    coll.Add("Date", "تاریخ");
                    coll.Add("Customer_FName", "نام");
                    coll.Add("Customer_LName", "نام خانوادگی");
                    coll.Add("Stuff_Code", "کد کالا");
                    coll.Add("Stuff_Name", "نام کالا");
                    coll.Add("DocumentDtl_UnitPrice", "مبلغ واحد");
                    coll.Add("DocumentDtl_Count", "تعداد");
                    coll.Add("Price", "مبلغ کل");
                    coll.Add("DocumentDtl_Discount", "تخفیف");
                    coll.Add("DocumentDtl_AddedTax", "مالیات");
                    coll.Add("DocumentDtl_FinalPrice", "مبلغ نهایی");

                    ms = DataTableToExcel.Convert(data, coll);
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // TempData keeps the message across the redirect. The original query string is
                // appended so the Index page reopens with the same filters.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }

            // The stream produced by DataTableToExcel is sent as a download named Purchase.xlsx.
            return File(ms, "application/ms-excel", "Purchase.xlsx");
        }

    }
}
