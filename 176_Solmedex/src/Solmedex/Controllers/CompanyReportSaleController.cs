/*
 * Serves a company's sales report in two forms: a paged HTML fragment and an Excel download. Both
 * actions read the company and year ids from the encrypted "Solmedex" cookie. They then turn the
 * string filters into nullable values, where "0" or an empty string means no filter. Report_Type
 * then picks between a per-document summary (DocumentReport) and a per-line listing
 * (DocumentDetailsReport). Data fetches one page and moves an out-of-range page back to the last
 * one, while Excel fetches every row as a DataTable, adds derived columns and passes it to
 * DataTableToExcel. Errors in either action end up in TempData["Error"] instead of escaping the
 * action.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using BigBlueButtonApi;
using ClosedXML.Excel;
using System.Web.UI;

namespace Solmedex.Controllers
{
    public class CompanyReportSaleController : Controller
    {

        /// <summary>
        /// Rows per page for Data only; Excel asks for every row by passing page 1 with
        /// int.MaxValue as the size.
        /// </summary>
        int pageSize = 10;
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(
			int PageIndex=1,
			String Document_DocumentKind_Ref = "3,27",
			String Document_Branch_Ref = "0",
			String Document_Department_Ref = "0",
			String Document_Term_Ref = "0",
			String Class_Course_Ref = "0",
			String Document_Storage_Ref = "0",
			String Stuff_StuffGroup_Ref = "0",
			String DocumentDtl_Stuff_Ref = "0",
			String Document_Customer_Ref = "0",
			String Document_DateFrom = "",
			String Document_DateTo = "",
			String Document_NumberFrom = "",
			String Document_NumberTo = "",
			String Document_Description="",
			String Report_Type="General",
			String Invoice_Remain=""
			)
        {
            // Default result if anything below throws: the shared Result partial, with the error
            // text left in TempData.
            PartialViewResult result = PartialView("~/Views/Company/Result.cshtml");
            // The incoming filters go back to the view unchanged, so the fragment can rebuild its
            // paging links with the same criteria.
            ViewBag.Document_DocumentKind_Ref = Document_DocumentKind_Ref;
			ViewBag.Document_Branch_Ref = Document_Branch_Ref;
			ViewBag.Document_Department_Ref = Document_Department_Ref;
			ViewBag.Document_Term_Ref = Document_Term_Ref;
			ViewBag.Class_Course_Ref = Class_Course_Ref;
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
			// Zero paging values stay in place when the try block fails before the report branch
			// sets real ones.
			ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // With no cookie, or an empty CompanyID or YearID key, the id stays 0 and is
                // passed to the queries as is; a non-numeric value makes long.Parse throw into the
                // catch below.
                long CompanyID = 0;
				long YearID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
					if (!String.IsNullOrEmpty(cookie["YearID"]))
                    {
                        YearID = long.Parse(cookie["YearID"]);
                    }
				}
				// Each "0" reference filter becomes null, which the report queries receive as "not
				// filtered"; any other value must parse as a number or Convert.ToInt64 throws.
				long? _Document_Branch_Ref = null;
				if (Document_Branch_Ref != "0")
				{
				   _Document_Branch_Ref = Convert.ToInt64(Document_Branch_Ref);
				}
				long? _Document_Department_Ref = null;
				if (Document_Department_Ref != "0")
				{
				   _Document_Department_Ref = Convert.ToInt64(Document_Department_Ref);
				}
				long? _Document_Term_Ref = null;
				if (Document_Term_Ref != "0")
				{
				   _Document_Term_Ref = Convert.ToInt64(Document_Term_Ref);
				}
				long? _Class_Course_Ref = null;
				if (Class_Course_Ref != "0")
				{
				   _Class_Course_Ref = Convert.ToInt64(Class_Course_Ref);
				}
				long? _Document_Storage_Ref = null;
				if (Document_Storage_Ref != "0")
				{
				   _Document_Storage_Ref = Convert.ToInt64(Document_Storage_Ref);
				}
				long? _Stuff_StuffGroup_Ref = null;
				if (Stuff_StuffGroup_Ref != "0")
				{
				   _Stuff_StuffGroup_Ref = Convert.ToInt64(Stuff_StuffGroup_Ref);
				}
				long? _DocumentDtl_Stuff_Ref = null;
				if (DocumentDtl_Stuff_Ref != "0")
				{
				   _DocumentDtl_Stuff_Ref = Convert.ToInt64(DocumentDtl_Stuff_Ref);
				}
				long? _Document_Customer_Ref = null;
				if (Document_Customer_Ref != "0")
				{
				   _Document_Customer_Ref = Convert.ToInt64(Document_Customer_Ref);
				}
				// Dates arrive as Persian-calendar text and are converted to DateTime; an empty
				// string leaves the bound open.
				DateTime? _Document_DateFrom = null;
				if (Document_DateFrom != "")
				{
				   _Document_DateFrom = GlobalFunctions.ConvertPersianDate(Document_DateFrom);
				}
				DateTime? _Document_DateTo = null;
				if (Document_DateTo != "")
				{
					// The upper date is built with an end-of-day time, so documents later on the
					// last chosen day still fall inside the range.
					_Document_DateTo = GlobalFunctions.ConvertPersianDateTime(Document_DateTo,23,59,59,996);
				}
				long? _Document_NumberFrom = null;
				if (Document_NumberFrom != "")
				{
				   _Document_NumberFrom = Convert.ToInt64(Document_NumberFrom);
				}
				long? _Document_NumberTo = null;
				if (Document_NumberTo != "")
				{
				   _Document_NumberTo = Convert.ToInt64(Document_NumberTo);
				}
				// Free-text filters are also turned from "" into null, matching the null
				// convention used for the other filters.
				String _Document_Description = null;
				if (Document_Description != "")
				{
					_Document_Description = Document_Description;
				}
				String _Invoice_Remain = null;
				if (Invoice_Remain != "")
				{
					_Invoice_Remain = Invoice_Remain;
				}
				
				

                // "General" selects the per-document summary; any other Report_Type value,
                // including a misspelled one, falls to the per-line branch.
                if (Report_Type == "General")
                {
                    List<DocumentReport> documents = new List<DocumentReport>();
                    int _PageIndex = PageIndex;
                    // Page numbers below 1 are treated as page 1.
                    if (_PageIndex <= 0) _PageIndex = 1;
                    int count = 0;
                    // Document_DocumentKind_Ref goes to the query as the raw string without being
                    // parsed. The query fills count with the total number of matching rows, which
                    // drives the page count below.
                    documents = DocumentReport.SelectAllDocumentReport(
                        _PageIndex, pageSize, ref count
						, CompanyID
						, YearID
						, Document_DocumentKind_Ref
						, _Document_Branch_Ref
						, _Document_Department_Ref
						, _Document_Term_Ref
						, _Class_Course_Ref
						, _Document_Storage_Ref
						, _Stuff_StuffGroup_Ref
						, _DocumentDtl_Stuff_Ref
						, _Document_Customer_Ref
						, _Document_DateFrom
						, _Document_DateTo
						, _Document_NumberFrom
						, _Document_NumberTo
						, _Document_Description
						, _Invoice_Remain
                        );
                    int pageCount = GlobalFunctions.GetPageCount(count, pageSize);

                    // A page past the end is moved to the last page and fetched again. For
                    // example, a request for page 7 when GetPageCount yields 3 sets _PageIndex to
                    // 3 and reruns the query. The pageCount > 0 guard keeps an empty result from
                    // being clamped to page 0.
                    if (_PageIndex > pageCount && pageCount > 0)
                    {
                        _PageIndex = pageCount;
                        documents = DocumentReport.SelectAllDocumentReport(
							_PageIndex, pageSize, ref count
							, CompanyID
							, YearID
						, Document_DocumentKind_Ref
						, _Document_Branch_Ref
						, _Document_Department_Ref
						, _Document_Term_Ref
						, _Class_Course_Ref
						, _Document_Storage_Ref
						, _Stuff_StuffGroup_Ref
						, _DocumentDtl_Stuff_Ref
						, _Document_Customer_Ref
						, _Document_DateFrom
						, _Document_DateTo
						, _Document_NumberFrom
						, _Document_NumberTo
						, _Document_Description
						, _Invoice_Remain
                        );
                    }
                    // The index sent to the view is the clamped one, not the one that was
                    // requested.
                    ViewBag.PageCount = pageCount;
                    ViewBag.PageIndex = _PageIndex;
                    result = PartialView("~/Views/CompanyReport/Sale/GeneralData.cshtml", documents);
                }
                else
                {
                    // Per-line branch: the same paging and clamping as above, but over
                    // DocumentDetailsReport rows.
                    List<DocumentDetailsReport> documents = new List<DocumentDetailsReport>();
                    int _PageIndex = PageIndex;
                    if (_PageIndex <= 0) _PageIndex = 1;
                    int count = 0;
                    // Unlike the general query, this call takes no Invoice_Remain argument, so
                    // that filter has no effect on the per-line report.
                    documents = DocumentDetailsReport.SelectAllDocumentDetailsReport(
                        _PageIndex, pageSize, ref count
						, CompanyID
						, YearID
						, Document_DocumentKind_Ref
						, _Document_Branch_Ref
						, _Document_Department_Ref
						, _Document_Term_Ref
						, _Class_Course_Ref
						, _Document_Storage_Ref
						, _Stuff_StuffGroup_Ref
						, _DocumentDtl_Stuff_Ref
						, _Document_Customer_Ref
						, _Document_DateFrom
						, _Document_DateTo
						, _Document_NumberFrom
						, _Document_NumberTo
						, _Document_Description
                        );
                    int pageCount = GlobalFunctions.GetPageCount(count, pageSize);

                    if (_PageIndex > pageCount && pageCount > 0)
                    {
                        _PageIndex = pageCount;
                        documents = DocumentDetailsReport.SelectAllDocumentDetailsReport(
							_PageIndex, pageSize, ref count
							, CompanyID
							, YearID
						, Document_DocumentKind_Ref
						, _Document_Branch_Ref
						, _Document_Department_Ref
						, _Document_Term_Ref
						, _Class_Course_Ref
						, _Document_Storage_Ref
						, _Stuff_StuffGroup_Ref
						, _DocumentDtl_Stuff_Ref
						, _Document_Customer_Ref
						, _Document_DateFrom
						, _Document_DateTo
						, _Document_NumberFrom
						, _Document_NumberTo
						, _Document_Description
                        );
                    }
                    ViewBag.PageCount = pageCount;
                    ViewBag.PageIndex = _PageIndex;
                    result = PartialView("~/Views/CompanyReport/Sale/DetailsData.cshtml", documents);
                }
            }
            catch (Exception ex)
            {
                // Only the message is kept; the caller receives the default Result partial chosen
                // at the top.
                TempData["Error"] = ex.Message;
            }

            return result;
        }
        /// <summary>
        /// Renders the report page with no model.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index(
            int PageIndex = 1
            )
        {
            return View("~/Views/CompanyReport/Sale/Index.cshtml");
        }
        [Authorize(Roles = "Company")]
        public ActionResult Excel(
            String Document_Branch_Ref = "0",
            String Document_DocumentKind_Ref = "3,27",
            String Document_Department_Ref = "0",
			String Document_Term_Ref = "0",
			String Class_Course_Ref = "0",
			String Document_Storage_Ref = "0",
			String Stuff_StuffGroup_Ref = "0",
			String DocumentDtl_Stuff_Ref = "0",
			String Document_Customer_Ref = "0",
			String Document_DateFrom = "",
			String Document_DateTo = "",
			String Document_NumberFrom = "",
			String Document_NumberTo = "",
			String Document_Description = "",
            String Report_Type="General",
            String Invoice_Remain=""
            )
        {
            // Starts as an empty stream; a failure shows its error on the report page instead of a file.
            MemoryStream memoryStrame = new MemoryStream();
            try
            {
                // The cookie and filter handling repeats Data, except that the numeric filters use
                // long.Parse.
                long CompanyID = 0;
				long YearID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
					if (!String.IsNullOrEmpty(cookie["YearID"]))
                    {
                        YearID = long.Parse(cookie["YearID"]);
                    }
				}
				long? _Document_Branch_Ref = null;
				if (Document_Branch_Ref != "0")
				{
				   // long.Parse is used here where Data uses Convert.ToInt64; both throw on non-numeric text,
				   // which the catch below shows on the report page.
				   _Document_Branch_Ref = long.Parse(Document_Branch_Ref);
				}
				long? _Document_Department_Ref = null;
				if (Document_Department_Ref != "0")
				{
				   _Document_Department_Ref = long.Parse(Document_Department_Ref);
				}
				long? _Document_Term_Ref = null;
				if (Document_Term_Ref != "0")
				{
				   _Document_Term_Ref = long.Parse(Document_Term_Ref);
				}
				long? _Class_Course_Ref = null;
				if (Class_Course_Ref != "0")
				{
				   _Class_Course_Ref = long.Parse(Class_Course_Ref);
				}
				long? _Document_Storage_Ref = null;
				if (Document_Storage_Ref != "0")
				{
				   _Document_Storage_Ref = long.Parse(Document_Storage_Ref);
				}
				long? _Stuff_StuffGroup_Ref = null;
				if (Stuff_StuffGroup_Ref != "0")
				{
				   _Stuff_StuffGroup_Ref = long.Parse(Stuff_StuffGroup_Ref);
				}
				long? _DocumentDtl_Stuff_Ref = null;
				if (DocumentDtl_Stuff_Ref != "0")
				{
				   _DocumentDtl_Stuff_Ref = long.Parse(DocumentDtl_Stuff_Ref);
				}
				long? _Document_Customer_Ref = null;
				if (Document_Customer_Ref != "0")
				{
				   _Document_Customer_Ref = long.Parse(Document_Customer_Ref);
				}
				DateTime? _Document_DateFrom = null;
				if (Document_DateFrom != "")
				{
				   _Document_DateFrom = GlobalFunctions.ConvertPersianDate(Document_DateFrom);
				}
				// As in Data, the upper date is extended to the end of the chosen day.
				DateTime? _Document_DateTo = null;
				if (Document_DateTo != "")
				{
					_Document_DateTo = GlobalFunctions.ConvertPersianDateTime(Document_DateTo,23,59,59,996);
				}
				long? _Document_NumberFrom = null;
				if (Document_NumberFrom != "")
				{
				   _Document_NumberFrom = long.Parse(Document_NumberFrom);
				}
				long? _Document_NumberTo = null;
				if (Document_NumberTo != "")
				{
				   _Document_NumberTo = long.Parse(Document_NumberTo);
				}
				String _Document_Description = null;
				if (Document_Description != "")
				{
					_Document_Description = Document_Description;
				}
                String _Invoice_Remain = null;
				if (Invoice_Remain != "")
				{
					_Invoice_Remain = Invoice_Remain;
				}
                // Report_Type chooses the sheet layout the same way Data chooses the partial view.
                if (Report_Type == "General")
                {
                    // Fetches every matching row in one call, since page 1 with a page size of
                    // int.MaxValue covers the whole result.
                    DataTable dataTable = DocumentReport.SelectAllDocumentReportDT(1, int.MaxValue, CompanyID, YearID
						,Document_DocumentKind_Ref
						, _Document_Branch_Ref
						, _Document_Department_Ref
						, _Document_Term_Ref
						, _Class_Course_Ref
						, _Document_Storage_Ref
						, _Stuff_StuffGroup_Ref
						, _DocumentDtl_Stuff_Ref
						, _Document_Customer_Ref
						, _Document_DateFrom
						, _Document_DateTo
						, _Document_NumberFrom
						, _Document_NumberTo
						, _Document_Description
                        , _Invoice_Remain
                        );
                    // The table name is set before conversion and is the same in both branches.
                    dataTable.TableName = "Invoice";
                    // Added as a string column so it can hold the Persian-calendar text that
                    // replaces the raw Document_Date value in the sheet.
                    dataTable.Columns.Add("Date", typeof(String));
                    foreach (DataRow dataRow in dataTable.Rows)
                    {
                        // Rows with a null Document_Date keep an empty Date cell.
                        if (dataRow["Document_Date"] != DBNull.Value)
                        {
                            dataRow["Date"] = GlobalFunctions.PersianDate(Convert.ToDateTime(dataRow["Document_Date"]));
                        }
                    }
                    // Pairs column names with the Persian header text that
                    // DataTableToExcel.Convert receives for this sheet.
                    NameValueCollection Headers = new NameValueCollection() {
						{"Branch_Name","شعبه"},
						{"Document_Number","شماره"},
						{"Date","تاریخ"},
						{"Customer_FName","نام"},
						{"Customer_LName","نام خانوادگی"},
						{"Document_DetailsPrice","مبلغ خالص"},
						{"Document_DetailsDiscount","تخفیف اقلام"},					
						{"Document_DetailsTax","مالیات"},					
						{"Document_Discount","تخفیف کل"},					
						{"Document_FinalPrice","قیمت نهایی"},					
						{"Document_Paid","پرداختی"},					
						{"Document_Remain","مانده"},					
						{"Customer_Phone","تلفن"},					
						{"Customer_Address","آدرس"},					
						{"Document_Description","توضیحات"},					
					};
                    // Replaces the empty stream created before the try with the generated
                    // workbook.
                    memoryStrame = DataTableToExcel.Convert(dataTable, Headers);

                }
                else {
                    // Per-line export: the query takes no Invoice_Remain argument, matching the
                    // per-line branch of Data.
                    DataTable dataTable = DocumentDetailsReport.SelectAllDocumentDetailsReportDT(1, int.MaxValue, CompanyID, YearID
						,Document_DocumentKind_Ref
						, _Document_Branch_Ref
						, _Document_Department_Ref
						, _Document_Term_Ref
						, _Class_Course_Ref
						, _Document_Storage_Ref
						, _Stuff_StuffGroup_Ref
						, _DocumentDtl_Stuff_Ref
						, _Document_Customer_Ref
						, _Document_DateFrom
						, _Document_DateTo
						, _Document_NumberFrom
						, _Document_NumberTo
						, _Document_Description
                        );
                    dataTable.TableName = "Invoice";
                    dataTable.Columns.Add("Date", typeof(String));
                    // A computed line total, since the query supplies unit price and count
                    // separately.
                    dataTable.Columns.Add("Price", typeof(decimal));
                    foreach (DataRow dataRow in dataTable.Rows)
                    {
                        if (dataRow["Document_Date"] != DBNull.Value)
                        {
                            dataRow["Date"] = GlobalFunctions.PersianDate(Convert.ToDateTime(dataRow["Document_Date"]));
                        }
                        // Line total is unit price times count, e.g. 1500 × 4 = 6000. A null in
                        // either column makes its Convert call throw, which ends in the redirect
                        // below.
                        dataRow["Price"] = Convert.ToDecimal(dataRow["DocumentDtl_UnitPrice"]) * Convert.ToInt32(dataRow["DocumentDtl_Count"]);
                    }
                    {
						// Header list for the per-line sheet, including the computed Price column
						// added above.
						NameValueCollection Headers = new NameValueCollection() {
						{"Branch_Name","شعبه"},
						{"Document_Number","شماره"},
						{"Date","تاریخ"},
						{"Customer_FName","نام"},
						{"Customer_LName","نام خانوادگی"},
						{"Stuff_Code","کد کالا"},
						{"Stuff_Name","نام کالا"},					
						{"DocumentDtl_UnitPrice","مبلغ واحد"},					
						{"DocumentDtl_Count","تعداد"},					
						{"Price","مبلغ کل"},					
						{"DocumentDtl_Discount","تخفیف"},					
						{"DocumentDtl_AddedTax","مالیات"},					
						{"DocumentDtl_FinalPrice","مبلغ نهایی"},					
					};
                    memoryStrame = DataTableToExcel.Convert(dataTable, Headers);
                    }

                }
            }
            catch (Exception ex)
            {
                // TempData keeps the message through the redirect so the Index page can show it.
                TempData["Error"] = ex.Message;
                // The original query string is added to the Index URL, so the redirected address
                // keeps the same filter values.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // Streams the workbook as a download named Sale.xlsx.
            return File(memoryStrame, "application/ms-excel", "Sale.xlsx");
        }
    }
}
