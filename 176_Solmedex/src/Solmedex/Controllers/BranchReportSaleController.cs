/*
 * Serves a branch user's sales report in two forms: a paged partial view through Data and a
 * spreadsheet download through Excel, with Index returning the page around them. Both report
 * actions read BranchID, CompanyID and YearID from the Solmedex cookie and turn the form's filter
 * strings into nullable values, where "0" or an empty string means no filter. Report_Type picks
 * the source: "General" queries DocumentReport, and any other value queries DocumentDetailsReport.
 * Data pages through the results and may query twice, while Excel requests every row at once and
 * adds display columns before conversion.
 */
using Newtonsoft.Json;
using QuameTia;
using Solmedex;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Each action requires the "Branch" role, and the controller keeps no state between requests
    /// apart from the page size.
    /// </summary>
    public class BranchReportSaleController : Controller
    {
        /// <summary>
        /// Sets the number of rows per page for Data and is passed to both the query and
        /// GetPageCount; Excel does not use it and asks for int.MaxValue rows instead.
        /// </summary>
        int pageSize = 10;

        /// <summary>
        /// Returns one page of the sales report as a partial view; if any step throws, it returns
        /// the fallback view with an error in TempData.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1,string Document_DocumentKind_Ref = "3,27", string Document_Department_Ref = "0", string Document_Term_Ref = "0", string Class_Course_Ref = "0", string Document_Storage_Ref = "0", string Stuff_StuffGroup_Ref = "0", string DocumentDtl_Stuff_Ref = "0", string Document_Customer_Ref = "0", string Document_DateFrom = "", string Document_DateTo = "", string Document_NumberFrom = "", string Document_NumberTo = "", string Document_Description = "", string Report_Type = "General", string Invoice_Remain = "")
        {
            // Serves as the fallback view, returned as it stands when the try block throws before
            // either report branch assigns Result.
            PartialViewResult Result = PartialView("~/Views/Branch/Result.cshtml");

            // Every filter value goes back into ViewBag unchanged, including invalid input, so the
            // view can rebuild the form and its paging links whether or not the query succeeds.
            ViewBag.Document_DocumentKind_Ref = Document_DocumentKind_Ref;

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

            // Set to zero first, so a failed request leaves the view with no pages to list.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {


                // Without the cookie, or when it has empty keys, these IDs stay 0 and are still
                // passed to the query; a key with non-numeric content makes Int64.Parse throw into
                // the catch below.
                long BranchID = 0, CompanyID = 0, YearID = 0;
                // Reads the IDs from the cookie returned by CookieSecurityProvider.Decrypt, not
                // from request parameters.
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = Int64.Parse(cookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["YearID"]))
                    {
                        YearID = Int64.Parse(cookie["YearID"]);
                    }
                }

                // "0" is the form's value for no selection and becomes null, which is passed to
                // the query in its place; any other non-numeric text makes Int64.Parse throw, and
                // the request ends in the catch block.
                long? Document_Department_Ref_ = null;
                if (Document_Department_Ref != "0")
                {
                    Document_Department_Ref_ = Int64.Parse(Document_Department_Ref);
                }
                long? Document_Term_Ref_ = null;
                if (Document_Term_Ref != "0")
                {
                    Document_Term_Ref_ = Int64.Parse(Document_Term_Ref);
                }
                long? Class_Course_Ref_ = null;
                if (Class_Course_Ref != "0")
                {
                    Class_Course_Ref_ = Int64.Parse(Class_Course_Ref);
                }
                long? Document_Storage_Ref_ = null;
                if (Document_Storage_Ref != "0")
                {
                    Document_Storage_Ref_ = Int64.Parse(Document_Storage_Ref);
                }
                long? Stuff_StuffGroup_Ref_ = null;
                if (Stuff_StuffGroup_Ref != "0")
                {
                    Stuff_StuffGroup_Ref_ = Int64.Parse(Stuff_StuffGroup_Ref);
                }
                long? DocumentDtl_Stuff_Ref_ = null;
                if (DocumentDtl_Stuff_Ref != "0")
                {
                    DocumentDtl_Stuff_Ref_ = Int64.Parse(DocumentDtl_Stuff_Ref);
                }
                long? Document_Customer_Ref_ = null;
                if (Document_Customer_Ref != "0")
                {
                    Document_Customer_Ref_ = Int64.Parse(Document_Customer_Ref);
                }
                // An empty start date means no lower bound; any other text goes to
                // GlobalFunctions.ConvertPersianDate.
                DateTime? Document_DateFrom_ = null;
                if (Document_DateFrom != "")
                {
                    Document_DateFrom_ = QuameTia.GlobalFunctions.ConvertPersianDate(Document_DateFrom);
                }
                DateTime? Document_DateTo_ = null;
                if (Document_DateTo != "")
                {
                    // Unlike the start date, the end date is converted with the extra values 23,
                    // 59, 59 and 996, which read as a time just before midnight, so a range that
                    // ends on a given day can still match that day's later documents.
                    Document_DateTo_ = QuameTia.GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);
                }
                // Document number bounds are optional and independent: either can be set alone,
                // and empty text leaves that bound null.
                long? Document_NumberFrom_ = null;
                if (Document_NumberFrom != "")
                {
                    Document_NumberFrom_ = Int64.Parse(Document_NumberFrom);
                }
                long? Document_NumberTo_ = null;
                if (Document_NumberTo != "")
                {
                    Document_NumberTo_ = Int64.Parse(Document_NumberTo);
                }
                // Empty text becomes null, so the query gets no description filter rather than a
                // match on an empty string.
                string Document_Description_ = null;
                if (Document_Description != "")
                {
                    Document_Description_ = Document_Description;
                }
                // This value is only passed to the General query; the details query below takes no
                // such argument.
                string Invoice_Remain_ = null;
                if (Invoice_Remain != "")
                {
                    Invoice_Remain_ = Invoice_Remain;
                }


                // The comparison is exact and case-sensitive, so any other value, including
                // "general", runs the line-item branch.
                if (Report_Type == "General")
                {
                    List<QuameTia.DocumentReport> Documents = new List<QuameTia.DocumentReport>();

                    // A zero or negative page index from the request is treated as page 1.
                    int PageIndex_ = PageIndex;
                    if (PageIndex_ <= 0)
                    {
                        PageIndex_ = 1;
                    }
                    int RowCount = 0;
                    // RowCount is passed by ref and holds the total matching row count after the
                    // call, so one query returns both this page's rows and the figure the page
                    // count needs.
                    Documents = QuameTia.DocumentReport.SelectAllDocumentReport(PageIndex_, pageSize, ref RowCount, CompanyID, YearID, Document_DocumentKind_Ref, BranchID, Document_Department_Ref_, Document_Term_Ref_, Class_Course_Ref_, Document_Storage_Ref_, Stuff_StuffGroup_Ref_, DocumentDtl_Stuff_Ref_, Document_Customer_Ref_, Document_DateFrom_, Document_DateTo_, Document_NumberFrom_, Document_NumberTo_, Document_Description_, Invoice_Remain_);


                    // Derived from the total matching rows, not from the rows on this page.
                    int PageCount_ = QuameTia.GlobalFunctions.GetPageCount(RowCount, pageSize);

                    // If the filters have changed and the requested page now lies past the end
                    // (say PageIndex_ is 7 and PageCount_ is 3), the index drops to 3 and the
                    // query runs again, so the view gets the last page instead of an empty one.
                    // With no matching rows PageCount_ is not positive, and the first result
                    // stands.
                    if (PageIndex_ > PageCount_ && PageCount_ > 0)
                    {
                        PageIndex_ = PageCount_;

                        Documents = QuameTia.DocumentReport.SelectAllDocumentReport(PageIndex_, pageSize, ref RowCount, CompanyID, YearID, Document_DocumentKind_Ref, BranchID, Document_Department_Ref_, Document_Term_Ref_, Class_Course_Ref_, Document_Storage_Ref_, Stuff_StuffGroup_Ref_, DocumentDtl_Stuff_Ref_, Document_Customer_Ref_, Document_DateFrom_, Document_DateTo_, Document_NumberFrom_, Document_NumberTo_, Document_Description_, Invoice_Remain_);
                    }
                    // These are the corrected values, so paging in the view follows the page
                    // actually shown.
                    ViewBag.PageCount = PageCount_;
                    ViewBag.PageIndex = PageIndex_;
                    Result = PartialView("~/Views/BranchReport/Sale/GeneralData.cshtml", Documents);
                }
                else
                {
                    // Same flow as the General branch, but it lists line items from
                    // DocumentDetailsReport and passes no Invoice_Remain_ filter.
                    List<QuameTia.DocumentDetailsReport> Documents = new List<QuameTia.DocumentDetailsReport>();

                    int PageIndex_ = PageIndex;
                    if (PageIndex_ <= 0)
                    {
                        PageIndex_ = 1;
                    }
                    int RowCount = 0;
                    Documents = QuameTia.DocumentDetailsReport.SelectAllDocumentDetailsReport(PageIndex_, pageSize, ref RowCount, CompanyID, YearID, Document_DocumentKind_Ref, BranchID, Document_Department_Ref_, Document_Term_Ref_, Class_Course_Ref_, Document_Storage_Ref_, Stuff_StuffGroup_Ref_, DocumentDtl_Stuff_Ref_, Document_Customer_Ref_, Document_DateFrom_, Document_DateTo_, Document_NumberFrom_, Document_NumberTo_, Document_Description_);


                    int PageCount_ = QuameTia.GlobalFunctions.GetPageCount(RowCount, pageSize);

                    // Same clamp and re-query as the General branch: a page past the end is pulled
                    // back to the last page, and nothing changes when there are no rows.
                    if (PageIndex_ > PageCount_ && PageCount_ > 0)
                    {
                        PageIndex_ = PageCount_;

                        Documents = QuameTia.DocumentDetailsReport.SelectAllDocumentDetailsReport(PageIndex_, pageSize, ref RowCount, CompanyID, YearID, Document_DocumentKind_Ref, BranchID, Document_Department_Ref_, Document_Term_Ref_, Class_Course_Ref_, Document_Storage_Ref_, Stuff_StuffGroup_Ref_, DocumentDtl_Stuff_Ref_, Document_Customer_Ref_, Document_DateFrom_, Document_DateTo_, Document_NumberFrom_, Document_NumberTo_, Document_Description_);
                    }
                    ViewBag.PageCount = PageCount_;
                    ViewBag.PageIndex = PageIndex_;
                    // Replaces the fallback view only once the query has succeeded.
                    Result = PartialView("~/Views/BranchReport/Sale/DetailsData.cshtml", Documents);
                }


            }
            catch (Exception ex)
            {
                // Conversion or query failures end here; only the message is kept, and the
                // response is the fallback view with the ViewBag values already set.
                TempData["Error"] = ex.Message;
            }
            return Result;
        }

        /// <summary>
        /// Returns the report page alone; the rows are loaded by separate calls to Data, which do
        /// the filtering and paging.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/BranchReport/Sale/Index.cshtml");
        }

        /// <summary>
        /// Builds an .xlsx of every row matching the same filters as Data. Report_Type selects
        /// totals or line items in the same way. On any failure the report page shows the error
        /// and no file is sent.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Excel(string Document_DocumentKind_Ref = "3,27", string Document_Department_Ref = "0", string Document_Term_Ref = "0", string Class_Course_Ref = "0", string Document_Storage_Ref = "0", string Stuff_StuffGroup_Ref = "0", string DocumentDtl_Stuff_Ref = "0", string Document_Customer_Ref = "0", string Document_DateFrom = "", string Document_DateTo = "", string Document_NumberFrom = "", string Document_NumberTo = "", string Document_Description = "", string Report_Type = "General", string Invoice_Remain = "")
        {

            // Starts as an empty stream and is replaced by the result of DataTableToExcel.Convert
            // in whichever branch runs.
            MemoryStream ms = new MemoryStream();
            try
            {


                // Same cookie reading as in Data: missing keys leave the IDs at 0, and a bad value
                // throws into the redirect below.
                long BranchID = 0, CompanyID = 0, YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = Int64.Parse(cookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["YearID"]))
                    {
                        YearID = Int64.Parse(cookie["YearID"]);
                    }
                }

                // Parses the filters the same way as Data, so the same query string sent to both
                // actions gives the same filters.
                long? Document_Department_Ref_ = null;
                if (Document_Department_Ref != "0")
                {
                    Document_Department_Ref_ = Int64.Parse(Document_Department_Ref);
                }
                long? Document_Term_Ref_ = null;
                if (Document_Term_Ref != "0")
                {
                    Document_Term_Ref_ = Int64.Parse(Document_Term_Ref);
                }
                long? Class_Course_Ref_ = null;
                if (Class_Course_Ref != "0")
                {
                    Class_Course_Ref_ = Int64.Parse(Class_Course_Ref);
                }
                long? Document_Storage_Ref_ = null;
                if (Document_Storage_Ref != "0")
                {
                    Document_Storage_Ref_ = Int64.Parse(Document_Storage_Ref);
                }
                long? Stuff_StuffGroup_Ref_ = null;
                if (Stuff_StuffGroup_Ref != "0")
                {
                    Stuff_StuffGroup_Ref_ = Int64.Parse(Stuff_StuffGroup_Ref);
                }
                long? DocumentDtl_Stuff_Ref_ = null;
                if (DocumentDtl_Stuff_Ref != "0")
                {
                    DocumentDtl_Stuff_Ref_ = Int64.Parse(DocumentDtl_Stuff_Ref);
                }
                long? Document_Customer_Ref_ = null;
                if (Document_Customer_Ref != "0")
                {
                    Document_Customer_Ref_ = Int64.Parse(Document_Customer_Ref);
                }
                DateTime? Document_DateFrom_ = null;
                if (Document_DateFrom != "")
                {
                    Document_DateFrom_ = QuameTia.GlobalFunctions.ConvertPersianDate(Document_DateFrom);
                }
                DateTime? Document_DateTo_ = null;
                if (Document_DateTo != "")
                {
                    Document_DateTo_ = QuameTia.GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);
                }
                long? Document_NumberFrom_ = null;
                if (Document_NumberFrom != "")
                {
                    Document_NumberFrom_ = Int64.Parse(Document_NumberFrom);
                }
                long? Document_NumberTo_ = null;
                if (Document_NumberTo != "")
                {
                    Document_NumberTo_ = Int64.Parse(Document_NumberTo);
                }
                string Document_Description_ = null;
                if (Document_Description != "")
                {
                    Document_Description_ = Document_Description;
                }
                string Invoice_Remain_ = null;
                if (Invoice_Remain != "")
                {
                    Invoice_Remain_ = Invoice_Remain;
                }
                // Uses the same case-sensitive test as Data, so the file and the on-screen table
                // always come from the same source.
                if (Report_Type == "General")
                {
                    // Asks for page 1 with int.MaxValue as the page size, so every matching row
                    // comes back in one table; there is no RowCount argument, because nothing here
                    // is paged.
                    DataTable Data = QuameTia.DocumentReport.SelectAllDocumentReportDT(1, int.MaxValue, CompanyID, YearID, Document_DocumentKind_Ref, BranchID, Document_Department_Ref_, Document_Term_Ref_, Class_Course_Ref_, Document_Storage_Ref_, Stuff_StuffGroup_Ref_, DocumentDtl_Stuff_Ref_, Document_Customer_Ref_, Document_DateFrom_, Document_DateTo_, Document_NumberFrom_, Document_NumberTo_, Document_Description_, Invoice_Remain_);
                    Data.TableName = "Invoice";

                    // Adds a string column, since PersianDate returns text; a row whose
                    // Document_Date is DBNull keeps DBNull in Date.
                    Data.Columns.Add("Date", Type.GetType("System.String"));
                    foreach (DataRow dr in Data.Rows)
                    {
                        if (dr["Document_Date"] != DBNull.Value)
                        {
                            dr["Date"] = QuameTia.GlobalFunctions.PersianDate(Convert.ToDateTime(dr["Document_Date"]));
                        }
                    }

                    // Pairs each source column name with its Persian caption for
                    // DataTableToExcel.Convert. The computed Date column is listed in place of
                    // Document_Date, and the key names must match the DataTable's column names
                    // exactly.
                    System.Collections.Specialized.NameValueCollection Header = new System.Collections.Specialized.NameValueCollection();
                    Header.Add("Document_Number", "شماره");
                    Header.Add("Date", "تاریخ");
                    Header.Add("Customer_FName", "نام");
                    Header.Add("Customer_LName", "نام خانوادگی");
                    Header.Add("Document_DetailsPrice", "مبلغ خالص");
                    Header.Add("Document_DetailsDiscount", "تخفیف اقلام");
                    Header.Add("Document_DetailsTax", "مالیات");
                    Header.Add("Document_Discount", "تخفیف کل");
                    Header.Add("Document_FinalPrice", "قیمت نهایی");
                    Header.Add("Document_Paid", "پرداختی");
                    Header.Add("Document_Remain", "مانده");
                    Header.Add("Customer_Phone", "تلفن");
                    Header.Add("Customer_Address", "آدرس");
                    Header.Add("Document_Description", "توضیحات");
                    // Replaces the empty stream created before the try block.
                    ms = DataTableToExcel.Convert(Data, Header);
                }
                else
                {
                    // The details export uses the same query as the paged details view, still
                    // without an Invoice_Remain_ filter, and asks for every row in one page.
                    DataTable Data = QuameTia.DocumentDetailsReport.SelectAllDocumentDetailsReportDT(1, int.MaxValue, CompanyID, YearID, Document_DocumentKind_Ref, BranchID, Document_Department_Ref_, Document_Term_Ref_, Class_Course_Ref_, Document_Storage_Ref_, Stuff_StuffGroup_Ref_, DocumentDtl_Stuff_Ref_, Document_Customer_Ref_, Document_DateFrom_, Document_DateTo_, Document_NumberFrom_, Document_NumberTo_, Document_Description_);
                    Data.TableName = "Invoice";

                    Data.Columns.Add("Date", Type.GetType("System.String"));
                    // Declared as Decimal, so the computed total below is stored without
                    // conversion to text.
                    Data.Columns.Add("Price", Type.GetType("System.Decimal"));
                    foreach (DataRow dr in Data.Rows)
                    {
                        if (dr["Document_Date"] != DBNull.Value)
                        {
                            dr["Date"] = QuameTia.GlobalFunctions.PersianDate(Convert.ToDateTime(dr["Document_Date"]));
                        }
                        // Unit price 12.50 with count 4 gives 50.00. Count is converted to Int32,
                        // so a fractional count is rounded before multiplying. A null price or
                        // count throws, and the export fails.
                        dr["Price"] = Convert.ToDecimal(dr["DocumentDtl_UnitPrice"]) * Convert.ToInt32(dr["DocumentDtl_Count"]);
                    }

                    // Beside the price columns from the query, this list includes the computed
                    // Price total and, for the date, the computed Date column in place of
                    // Document_Date.
                    System.Collections.Specialized.NameValueCollection Header = new System.Collections.Specialized.NameValueCollection();
                    Header.Add("Document_Number", "شماره");
                    Header.Add("Date", "تاریخ");
                    Header.Add("Customer_FName", "نام");
                    Header.Add("Customer_LName", "نام خانوادگی");
                    Header.Add("Stuff_Code", "کد کالا");
                    Header.Add("Stuff_Name", "نام کالا");
                    Header.Add("DocumentDtl_UnitPrice", "مبلغ واحد");
                    Header.Add("DocumentDtl_Count", "تعداد");
                    Header.Add("Price", "مبلغ کل");
                    Header.Add("DocumentDtl_Discount", "تخفیف");
                    Header.Add("DocumentDtl_AddedTax", "مالیات");
                    Header.Add("DocumentDtl_FinalPrice", "مبلغ نهایی");
                    // As in the General branch, the converted stream is what is returned as the
                    // file.
                    ms = DataTableToExcel.Convert(Data, Header);
                }


            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // Appending Request.Url.Query sends the filter values back to the report page, and
                // TempData holds the error message for the next request.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }

            // The content type and file name are fixed. The name ends in .xlsx whatever the stream
            // holds.
            return File(ms, "application/ms-excel", "Sale.xlsx");
        }
    }
}
