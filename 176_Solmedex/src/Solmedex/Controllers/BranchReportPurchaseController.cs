/*
 * Serves a purchase report for branch users as a paged HTML fragment or as a spreadsheet download,
 * both driven by the same set of filter parameters. Each action first reads branch, company and
 * year IDs from an encrypted request cookie, then turns the string filters into nullable values,
 * where "0" or an empty string means no filter. Report_Type picks between a document-level query
 * and a line-item query, and both actions pass the same fixed "9" argument to it. Data pages the
 * results and clamps the page index, while Excel fetches every matching row into a DataTable and
 * converts it to a stream. Errors go into TempData rather than propagating.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Holds no state between requests except the page size, so each action rebuilds its filters
    /// from scratch on every call.
    /// </summary>
    public class BranchReportPurchaseController : Controller
    {

        /// <summary>
        /// Rows per page for both Data queries; Excel ignores it and requests every row at once.
        /// </summary>
        private int pageSize = 10;


        /// <summary>
        /// Returns one page of the report as a partial view. A request with PageIndex 3 and no
        /// other parameters runs the "General" report with no filters beyond the cookie's branch,
        /// company and year.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1,
            string Document_Department_Ref = "0",
            string Document_Term_Ref = "0",
            string Document_Storage_Ref = "0",
            string Stuff_StuffGroup_Ref = "0",
            string DocumentDtl_Stuff_Ref = "0",
            string Document_Customer_Ref = "0",
            string Document_DateFrom = "",
            string Document_DateTo = "",
            string Document_NumberFrom = "",
            string Document_NumberTo = "",
            string Document_Description = "",
            string Report_Type = "General",
            string Invoice_Remain = ""
            )
        {
            // Default result that is returned unchanged if anything below throws before a report
            // view is assigned.
            PartialViewResult result = PartialView("~/Views/Branch/Result.cshtml");

            // Every raw filter string is echoed back through ViewBag so the view can carry the
            // current filters, for example into paging links.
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
            // Zero defaults keep PageCount and PageIndex set even when an exception skips the
            // paging code below.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                #region Get Info
                // These stay 0 when the cookie or a key is absent, and 0 is then passed to the
                // queries as is.
                long BranchID = 0;
                long CompanyID = 0;
                long YearID = 0;


                if (Request.Cookies["Solmedex"] != null)
                {
                    // Values are read from the decrypted copy by key. A non-numeric value makes
                    // long.Parse throw, which the catch below turns into a TempData error.
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["YearID"]))
                    {
                        YearID = long.Parse(cookie["YearID"]);
                    }
                }
                #endregion
                #region convert

                long? SelectDepartmentID = null;
                long? SelectTermID = null;
                long? SelectStorageID = null;
                long? SelectCustomerID = null;

                long? SelectStuffGroupID = null;
                long? SelectStuffID = null;

                DateTime? SelectDateFrom = null;
                DateTime? SelectDateTo = null;

                long? SelectNumberFrom = null;
                long? SelectNumberTo = null;

                string SelectDescription = null;
                string SelectInvoiceRemain = null;

                // "0" is the sentinel for no filter and becomes null, so "12" yields 12 while "0"
                // yields null. Any other non-numeric text, including an empty string, throws a
                // FormatException.
                if (Document_Department_Ref != "0")
                {
                    SelectDepartmentID = long.Parse(Document_Department_Ref);
                }
                if (Document_Term_Ref != "0")
                {
                    SelectTermID = long.Parse(Document_Term_Ref);
                }
                if (Document_Storage_Ref != "0")
                {
                    SelectStorageID = long.Parse(Document_Storage_Ref);
                }
                if (Stuff_StuffGroup_Ref != "0")
                {
                    SelectStuffGroupID = long.Parse(Stuff_StuffGroup_Ref);
                }
                if (DocumentDtl_Stuff_Ref != "0")
                {
                    SelectStuffID = long.Parse(DocumentDtl_Stuff_Ref);
                }
                if (Document_Customer_Ref != "0")
                {
                    SelectCustomerID = long.Parse(Document_Customer_Ref);
                }
                // For dates, numbers and text, the empty string is the no-filter sentinel instead
                // of "0".
                if (Document_DateFrom != "")
                {
                    SelectDateFrom = GlobalFunctions.ConvertPersianDate(Document_DateFrom);
                }
                if (Document_DateTo != "")
                {
                    // Only the upper bound is converted with the time parts 23, 59, 59 and 996,
                    // while the lower bound uses ConvertPersianDate on the date alone.
                    SelectDateTo = GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);
                }
                if (Document_NumberFrom != "")
                {
                    SelectNumberFrom = long.Parse(Document_NumberFrom);
                }
                if (Document_NumberTo != "")
                {
                    SelectNumberTo = long.Parse(Document_NumberTo);
                }
                if (Document_Description != "")
                {
                    SelectDescription = Document_Description;
                }
                if (Invoice_Remain != "")
                {
                    SelectInvoiceRemain = Invoice_Remain;
                }
                #endregion
                // The match is exact and case-sensitive, so any value other than "General", such
                // as "general" or "Details", takes the line-item branch.
                if (Report_Type == "General")
                {
                    List<DocumentReport> ResultList = new List<DocumentReport>();

                    // A local copy is clamped so that 0 or a negative page index is treated as
                    // page 1.
                    int PageIndexLocal = PageIndex;
                    if (PageIndexLocal <= 0)
                        PageIndexLocal = 1;

                    int DataCount = 0;

                    // Besides returning the page, the call writes the total number of matching
                    // rows into DataCount through the ref parameter, and that total drives the
                    // page count below.
                    ResultList = DocumentReport.SelectAllDocumentReport(
                 PageIndexLocal, pageSize, ref DataCount,
                 CompanyID, YearID,
                 "9",
                 Document_Branch_Ref: BranchID,
                 Document_Department_Ref: SelectDepartmentID,
                 Document_Term_Ref: SelectTermID,
                 Class_Course_Ref: null,
                 Document_Storage_Ref: SelectStorageID,
                 Stuff_StuffGroup_Ref: SelectStuffGroupID,
                 DocumentDtl_Stuff_Ref: SelectStuffID,
                 Document_Customer_Ref: SelectCustomerID,
                 Document_DateFrom: SelectDateFrom,
                 Document_DateTo: SelectDateTo,
                 Document_NumberFrom: SelectNumberFrom,
                 Document_NumberTo: SelectNumberTo,
                 Document_Description: SelectDescription,
                 Invoice_Remain: SelectInvoiceRemain
                 );

                    int PageCounts = GlobalFunctions.GetPageCount(DataCount, pageSize);

                    // A request past the last page is moved to the last page and queried again.
                    // For example, asking for page 7 when PageCounts is 4 reruns the query for
                    // page 4. When PageCounts is 0 the first, empty result is kept and the index
                    // stays as requested.
                    if (PageIndexLocal > PageCounts)
                    {
                        if (PageCounts > 0)
                        {
                            PageIndexLocal = PageCounts;

                            ResultList = DocumentReport.SelectAllDocumentReport(
                            PageIndexLocal, pageSize, ref DataCount,
                            CompanyID, YearID,
                            "9",
                            Document_Branch_Ref: BranchID,
                            Document_Department_Ref: SelectDepartmentID,
                            Document_Term_Ref: SelectTermID,
                            Class_Course_Ref: null,
                            Document_Storage_Ref: SelectStorageID,
                            Stuff_StuffGroup_Ref: SelectStuffGroupID,
                            DocumentDtl_Stuff_Ref: SelectStuffID,
                            Document_Customer_Ref: SelectCustomerID,
                            Document_DateFrom: SelectDateFrom,
                            Document_DateTo: SelectDateTo,
                            Document_NumberFrom: SelectNumberFrom,
                            Document_NumberTo: SelectNumberTo,
                            Document_Description: SelectDescription,
                            Invoice_Remain: SelectInvoiceRemain
                            );
                        }
                    }

                    // The index stored here is the clamped and possibly reduced one, not the
                    // PageIndex that was passed in.
                    ViewBag.PageCount = PageCounts;
                    ViewBag.PageIndex = PageIndexLocal;

                    // Replaces the default result, so the fallback view is only returned on an
                    // exception.
                    result = PartialView("~/Views/BranchReport/Purchase/GeneralData.cshtml", ResultList);
                }
                else
                {
                    // Mirrors the general branch, but queries line items and does not pass the
                    // Invoice_Remain filter.
                    List<DocumentDetailsReport> ResultList = new List<DocumentDetailsReport>();


                    int PageIndexLocal = PageIndex;
                    if (PageIndexLocal <= 0)
                        PageIndexLocal = 1;

                    int DataCount = 0;

                    ResultList = DocumentDetailsReport.SelectAllDocumentDetailsReport(
                 PageIndexLocal, pageSize, ref DataCount,
                 CompanyID, YearID,
                 "9",
                 Document_Branch_Ref: BranchID,
                 Document_Department_Ref: SelectDepartmentID,
                 Document_Term_Ref: SelectTermID,
                 Class_Course_Ref: null,
                 Document_Storage_Ref: SelectStorageID,
                 Stuff_StuffGroup_Ref: SelectStuffGroupID,
                 DocumentDtl_Stuff_Ref: SelectStuffID,
                 Document_Customer_Ref: SelectCustomerID,
                 Document_DateFrom: SelectDateFrom,
                 Document_DateTo: SelectDateTo,
                 Document_NumberFrom: SelectNumberFrom,
                 Document_NumberTo: SelectNumberTo,
                 Document_Description: SelectDescription
                 );

                    // Same recount-and-clamp sequence as the general branch, based on the
                    // DataCount from the line-item query.
                    int PageCounts = GlobalFunctions.GetPageCount(DataCount, pageSize);

                    if (PageIndexLocal > PageCounts)
                    {
                        if (PageCounts > 0)
                        {
                            PageIndexLocal = PageCounts;

                            ResultList = DocumentDetailsReport.SelectAllDocumentDetailsReport(
                            PageIndexLocal, pageSize, ref DataCount,
                            CompanyID, YearID,
                            "9",
                            Document_Branch_Ref: BranchID,
                            Document_Department_Ref: SelectDepartmentID,
                            Document_Term_Ref: SelectTermID,
                            Class_Course_Ref: null,
                            Document_Storage_Ref: SelectStorageID,
                            Stuff_StuffGroup_Ref: SelectStuffGroupID,
                            DocumentDtl_Stuff_Ref: SelectStuffID,
                            Document_Customer_Ref: SelectCustomerID,
                            Document_DateFrom: SelectDateFrom,
                            Document_DateTo: SelectDateTo,
                            Document_NumberFrom: SelectNumberFrom,
                            Document_NumberTo: SelectNumberTo,
                            Document_Description: SelectDescription
                            );
                        }
                    }

                    ViewBag.PageCount = PageCounts;
                    ViewBag.PageIndex = PageIndexLocal;


                    // The model is the line-item page list rather than the document-level list.
                    result = PartialView("~/Views/BranchReport/Purchase/DetailsData.cshtml", ResultList);
                }
            }
            catch (Exception ex)
            {
                // Only the message is kept, and the default Result view is returned with the
                // zeroed page values set above.
                TempData["Error"] = ex.Message;
            }

            return result;
        }

        /// <summary>
        /// Renders the report shell page. The PageIndex parameter is not read in this action.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/BranchReport/Purchase/Index.cshtml");
        }


        /// <summary>
        /// Builds a spreadsheet from the same filters as Data, but without paging. It parses the
        /// cookie and filters the same way, with the same "0" and empty-string sentinels.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Excel(
            string Document_Department_Ref = "0",
            string Document_Term_Ref = "0",
            string Document_Storage_Ref = "0",
            string Stuff_StuffGroup_Ref = "0",
            string DocumentDtl_Stuff_Ref = "0",
            string Document_Customer_Ref = "0",
            string Document_DateFrom = "",
            string Document_DateTo = "",
            string Document_NumberFrom = "",
            string Document_NumberTo = "",
            string Document_Description = "",
            string Report_Type = "General",
            string Invoice_Remain = ""
            )
        {


            // This is replaced by the converter's result; a failed export shows its error on the report
            // page.
            MemoryStream mStream = new MemoryStream();

            // Any parse, query or conversion exception leaves the try block and leads to the
            // redirect in the catch.
            try
            {
                #region Get Info
                // Same cookie reading as in Data: IDs missing from the cookie stay 0.
                long BranchID = 0;
                long CompanyID = 0;
                long YearID = 0;


                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["YearID"]))
                    {
                        YearID = long.Parse(cookie["YearID"]);
                    }
                }
                #endregion
                #region convert

                // Same conversion rules as in Data, so both actions interpret identical query
                // strings in the same way.
                long? SelectDepartmentID = null;
                long? SelectTermID = null;
                long? SelectStorageID = null;
                long? SelectCustomerID = null;

                long? SelectStuffGroupID = null;
                long? SelectStuffID = null;

                DateTime? SelectDateFrom = null;
                DateTime? SelectDateTo = null;

                long? SelectNumberFrom = null;
                long? SelectNumberTo = null;

                string SelectDescription = null;
                string SelectInvoiceRemain = null;
                if (Document_Department_Ref != "0")
                {
                    SelectDepartmentID = long.Parse(Document_Department_Ref);
                }
                if (Document_Term_Ref != "0")
                {
                    SelectTermID = long.Parse(Document_Term_Ref);
                }
                if (Document_Storage_Ref != "0")
                {
                    SelectStorageID = long.Parse(Document_Storage_Ref);
                }
                if (Stuff_StuffGroup_Ref != "0")
                {
                    SelectStuffGroupID = long.Parse(Stuff_StuffGroup_Ref);
                }
                if (DocumentDtl_Stuff_Ref != "0")
                {
                    SelectStuffID = long.Parse(DocumentDtl_Stuff_Ref);
                }
                if (Document_Customer_Ref != "0")
                {
                    SelectCustomerID = long.Parse(Document_Customer_Ref);
                }
                if (Document_DateFrom != "")
                {
                    SelectDateFrom = GlobalFunctions.ConvertPersianDate(Document_DateFrom);
                }
                if (Document_DateTo != "")
                {
                    SelectDateTo = GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);
                }
                if (Document_NumberFrom != "")
                {
                    SelectNumberFrom = long.Parse(Document_NumberFrom);
                }
                if (Document_NumberTo != "")
                {
                    SelectNumberTo = long.Parse(Document_NumberTo);
                }
                if (Document_Description != "")
                {
                    SelectDescription = Document_Description;
                }
                if (Invoice_Remain != "")
                {
                    SelectInvoiceRemain = Invoice_Remain;
                }
                #endregion
                // Same exact, case-sensitive test as in Data; any other value exports line items.
                if (Report_Type == "General")
                {
                    // Requesting page 1 with int.MaxValue as the page size returns every matching
                    // row in a single table. This DT variant has no ref count argument.
                    DataTable dt = DocumentReport.SelectAllDocumentReportDT(
                    1, int.MaxValue,
                    CompanyID, YearID,
                    "9",
                    Document_Branch_Ref: BranchID,
                    Document_Department_Ref: SelectDepartmentID,
                    Document_Term_Ref: SelectTermID,
                    Class_Course_Ref: null,
                    Document_Storage_Ref: SelectStorageID,
                    Stuff_StuffGroup_Ref: SelectStuffGroupID,
                    DocumentDtl_Stuff_Ref: SelectStuffID,
                    Document_Customer_Ref: SelectCustomerID,
                    Document_DateFrom: SelectDateFrom,
                    Document_DateTo: SelectDateTo,
                    Document_NumberFrom: SelectNumberFrom,
                    Document_NumberTo: SelectNumberTo,
                    Document_Description: SelectDescription,
                    Invoice_Remain: SelectInvoiceRemain
                    );

                    // The table is renamed before conversion.
                    dt.TableName = "Invoice";
                    // Adds a string column for the formatted date, since the source Document_Date
                    // column holds a date value.
                    dt.Columns.Add("Date", Type.GetType("System.String"));

                    foreach (DataRow row in dt.Rows)
                    {
                        // Rows with a null Document_Date are skipped, so their Date cell stays
                        // DBNull.
                        if (row["Document_Date"] != DBNull.Value)
                            row["Date"] = GlobalFunctions.PersianDate(Convert.ToDateTime(row["Document_Date"]));
                    }

                    // Pairs each source column name with the header text handed to the converter.
                    // The computed Date column is listed in place of Document_Date.
                    var nvc = new System.Collections.Specialized.NameValueCollection();
                    nvc.Add("Document_Number", "شماره");
                    nvc.Add("Date", "تاریخ");
                    nvc.Add("Customer_FName", "نام");
                    nvc.Add("Customer_LName", "نام خانوادگی");
                    nvc.Add("Document_DetailsPrice", "مبلغ خالص");
                    nvc.Add("Document_DetailsDiscount", "تخفیف اقلام");
                    nvc.Add("Document_DetailsTax", "مالیات");
                    nvc.Add("Document_Discount", "تخفیف کل");
                    nvc.Add("Document_FinalPrice", "قیمت نهایی");
                    nvc.Add("Document_Paid", "پرداختی");
                    nvc.Add("Document_Remain", "مانده");
                    nvc.Add("Customer_Phone", "تلفن");
                    nvc.Add("Customer_Address", "آدرس");
                    nvc.Add("Document_Description", "توضیحات");


                    // The stream from the converter replaces the empty one created at the start. If anything
                    // before this throws, the report page shows the error.
                    mStream = DataTableToExcel.Convert(dt, nvc);

                }
                else
                {
                    // Line-item export with the same full-table request. As in Data,
                    // Invoice_Remain is not passed here.
                    DataTable dt = DocumentDetailsReport.SelectAllDocumentDetailsReportDT(
                    1, int.MaxValue,
                    CompanyID, YearID,
                    "9",
                    Document_Branch_Ref: BranchID,
                    Document_Department_Ref: SelectDepartmentID,
                    Document_Term_Ref: SelectTermID,
                    Class_Course_Ref: null,
                    Document_Storage_Ref: SelectStorageID,
                    Stuff_StuffGroup_Ref: SelectStuffGroupID,
                    DocumentDtl_Stuff_Ref: SelectStuffID,
                    Document_Customer_Ref: SelectCustomerID,
                    Document_DateFrom: SelectDateFrom,
                    Document_DateTo: SelectDateTo,
                    Document_NumberFrom: SelectNumberFrom,
                    Document_NumberTo: SelectNumberTo,
                    Document_Description: SelectDescription
                    );

                    // Two computed columns are added, a date string and a decimal line total.
                    dt.TableName = "Invoice";
                    dt.Columns.Add("Date", Type.GetType("System.String"));
                    dt.Columns.Add("Price", Type.GetType("System.Decimal"));
                    // Each row gets its Date and Price values before the table is converted.
                    foreach (DataRow row in dt.Rows)
                    {
                        // Same null check as the general export, leaving Date empty for rows
                        // without a date.
                        if (row["Document_Date"] != DBNull.Value)
                            row["Date"] = GlobalFunctions.PersianDate(Convert.ToDateTime(row["Document_Date"]));

                        // Line total is unit price times count. For example, 1500 × 3 gives 4500.
                        // Convert.ToInt32 rounds a fractional count to the nearest integer, and a
                        // DBNull price or count throws, which sends the request to the redirect.
                        row["Price"] = Convert.ToDecimal(row["DocumentDtl_UnitPrice"]) * Convert.ToInt32(row["DocumentDtl_Count"]);
                    }

                    // The header map for line items lists the computed Price column next to the
                    // unit price and count columns.
                    var nvc = new System.Collections.Specialized.NameValueCollection();
                    nvc.Add("Document_Number", "شماره");
                    nvc.Add("Date", "تاریخ");
                    nvc.Add("Customer_FName", "نام");
                    nvc.Add("Customer_LName", "نام خانوادگی");
                    nvc.Add("Stuff_Code", "کد کالا");
                    nvc.Add("Stuff_Name", "نام کالا");
                    nvc.Add("DocumentDtl_UnitPrice", "مبلغ واحد");
                    nvc.Add("DocumentDtl_Count", "تعداد");
                    nvc.Add("Price", "مبلغ کل");
                    nvc.Add("DocumentDtl_Discount", "تخفیف");
                    nvc.Add("DocumentDtl_AddedTax", "مالیات");
                    nvc.Add("DocumentDtl_FinalPrice", "مبلغ نهایی");


                    // Same converter as the general export, called with the line-item table and
                    // header map.
                    mStream = DataTableToExcel.Convert(dt, nvc);
                }
            }
            catch (Exception ex)
            {
                // TempData keeps the message across the redirect that follows.
                TempData["Error"] = ex.Message;
                // Appending the original query string sends the user back to the Index page with
                // the same filters in the URL.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // Sends the converter's stream as a download named Purchase.xlsx.
            return File(mStream, "application/ms-excel", "Purchase.xlsx");
        }

    }
}
