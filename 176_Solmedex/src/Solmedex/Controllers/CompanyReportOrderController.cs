/*
 * Serves an order report to users in the Company role, either as a paged partial view or as an
 * Excel download. Data and Excel parse filters the same way: they read the company and year from
 * the encrypted Solmedex cookie, and turn each request string into a nullable filter where "0" or
 * an empty string means no filter. Both pass the same sixteen filter arguments to the report
 * queries. Report_Type "General" selects the order-level OrderReport queries, and any other value
 * selects the line-level OrderDetailsReport queries. Data shows ten rows per page, while Excel
 * fetches every matching row, adds computed columns and converts the table to a workbook stream.
 * Exceptions inside either action's try block end up in TempData["Error"] instead of propagating.
 */
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using QuameTia;
using ClosedXML.Excel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Data;
using System.Collections.Specialized;
using Stimulsoft.Report.Export;

namespace Solmedex.Controllers
{
    public class CompanyReportOrderController : Controller
    {
        /// <summary>
        /// Rows per page for Data; both the paged queries and GetPageCount receive it, so changing
        /// it moves page boundaries and the page count together. Excel's DataTable queries take no
        /// page arguments, so exports are not limited by it.
        /// </summary>
        int pageSize = 10;


        /// <summary>
        /// Returns one page of the report as a partial view. Filters arrive as strings so that "0"
        /// (for the reference pickers, Invoice_Variety and Is_Sold) or "" (for dates, numbers and
        /// description) can mean that the filter is not applied.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1, string Order_Branch_Ref = "0", string Order_Department_Ref = "0", string Order_Term_Ref = "0", string Class_Course_Ref = "0", string Stuff_StuffGroup_Ref = "0", string OrderDtl_Stuff_Ref = "0", string Order_Customer_Ref = "0", string Order_DateFrom = "", string Order_DateTo = "", string Order_NumberFrom = "", string Order_NumberTo = "", string Order_Description = "", string Report_Type = "General", string Invoice_Variety = "0", string Is_Sold = "0")
        {
            // This fallback view is what gets returned when anything in the try block throws; the
            // error text is then in TempData["Error"].
            PartialViewResult ret = PartialView("~/Views/Company/Result.cshtml");
            // The raw filter strings go into ViewBag before any parsing, so the view receives them
            // unchanged even when a value later fails to parse.
            ViewBag.Order_Branch_Ref = Order_Branch_Ref;
            ViewBag.Order_Department_Ref = Order_Department_Ref;
            ViewBag.Order_Term_Ref = Order_Term_Ref;
            ViewBag.Class_Course_Ref = Class_Course_Ref;
            ViewBag.Stuff_StuffGroup_Ref = Stuff_StuffGroup_Ref;
            ViewBag.OrderDtl_Stuff_Ref = OrderDtl_Stuff_Ref;
            ViewBag.Order_Customer_Ref = Order_Customer_Ref;
            ViewBag.Order_DateFrom = Order_DateFrom;
            ViewBag.Order_DateTo = Order_DateTo;
            ViewBag.Order_NumberFrom = Order_NumberFrom;
            ViewBag.Order_NumberTo = Order_NumberTo;
            ViewBag.Order_Description = Order_Description;
            ViewBag.Report_Type = Report_Type;
            ViewBag.Invoice_Variety = Invoice_Variety;
            ViewBag.Is_Sold = Is_Sold;
            // Zero page count and index stay in place on the error path; each success path
            // overwrites them with the page actually shown.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // Both stay 0 when the cookie is absent or a key is empty, and the queries then
                // run with company 0 and Branch_Ref 0. A non-numeric cookie value makes long.Parse
                // throw, which lands in the catch.
                long Branch_Ref, CompanyID;
                CompanyID = 0; Branch_Ref = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) CompanyID = long.Parse(cookie["CompanyID"]);
                    // The cookie's YearID value is what every query receives as Branch_Ref.
                    if (!string.IsNullOrEmpty(cookie["YearID"])) Branch_Ref = long.Parse(cookie["YearID"]);
                }
                // Each reference filter becomes null when it is "0" and is otherwise parsed. For
                // example, Order_Customer_Ref "42" gives 42, while "abc" throws and ends the
                // request in the catch with the fallback view.
                long? S_Order_Branch_Ref = null;
                if (Order_Branch_Ref != "0") S_Order_Branch_Ref = long.Parse(Order_Branch_Ref);
                long? S_Order_Department_Ref = null;
                if (Order_Department_Ref != "0") S_Order_Department_Ref = long.Parse(Order_Department_Ref);
                long? S_Order_Term_Ref = null;
                if (Order_Term_Ref != "0") S_Order_Term_Ref = long.Parse(Order_Term_Ref);
                long? S_Class_Course_Ref = null;
                if (Class_Course_Ref != "0") S_Class_Course_Ref = long.Parse(Class_Course_Ref);
                long? S_Stuff_StuffGroup_Ref = null;
                if (Stuff_StuffGroup_Ref != "0") S_Stuff_StuffGroup_Ref = long.Parse(Stuff_StuffGroup_Ref);
                long? S_OrderDtl_Stuff_Ref = null;
                if (OrderDtl_Stuff_Ref != "0") S_OrderDtl_Stuff_Ref = long.Parse(OrderDtl_Stuff_Ref);
                long? S_Order_Customer_Ref = null;
                if (Order_Customer_Ref != "0") S_Order_Customer_Ref = long.Parse(Order_Customer_Ref);
                DateTime? S_Order_DateFrom = null;
                if (Order_DateFrom != "") S_Order_DateFrom = GlobalFunctions.ConvertPersianDate(Order_DateFrom);
                DateTime? S_Order_DateTo = null;
                // The end date is converted with the time parts 23, 59, 59 and 996, so orders from
                // anywhere on that last day fall inside the range. The start date goes through
                // ConvertPersianDate, which takes no time parts.
                if (Order_DateTo != "") S_Order_DateTo = GlobalFunctions.ConvertPersianDateTime(Order_DateTo, 23, 59, 59, 996);
                long? S_Order_NumberFrom = null;
                if (Order_NumberFrom != "") S_Order_NumberFrom = long.Parse(Order_NumberFrom);
                long? S_Order_NumberTo = null;
                if (Order_NumberTo != "") S_Order_NumberTo = long.Parse(Order_NumberTo);
                string S_Order_Description = null;
                // Empty description text becomes null; any other text is passed through as is.
                if (Order_Description != "") S_Order_Description = Order_Description;
                string S_Invoice_Variety = null;
                // Invoice_Variety stays a string; only "0" is treated as no filter.
                if (Invoice_Variety != "0") S_Invoice_Variety = Invoice_Variety;
                bool? S_Is_Sold = null;
                // Is_Sold has three states: "0" leaves it null, "true" gives true, and any other
                // value, such as "false", gives false.
                if (Is_Sold != "0") S_Is_Sold = (Is_Sold == "true");

                if (Report_Type == "General")
                {
                    List<OrderReport> Orders = new List<OrderReport>();
                    // Pages are 1-based; a zero or negative request is moved to page 1 before
                    // querying.
                    int pageIndx = PageIndex;
                    if (pageIndx <= 0) pageIndx = 1;
                    int count = 0;
                    // The query fills count through ref with the number of matching rows, and that
                    // count drives the page count below.
                    Orders = OrderReport.SelectAllOrderReport(pageIndx, pageSize, ref count, CompanyID, Branch_Ref, S_Order_Branch_Ref
                        , S_Order_Department_Ref, S_Order_Term_Ref, S_Class_Course_Ref, S_Stuff_StuffGroup_Ref, S_OrderDtl_Stuff_Ref
                        , S_Order_Customer_Ref, S_Order_DateFrom, S_Order_DateTo, S_Order_NumberFrom, S_Order_NumberTo
                        , S_Order_Description, S_Invoice_Variety, S_Is_Sold);
                    int pageCount = GlobalFunctions.GetPageCount(count, pageSize);
                    // When the requested page lies past the last page, the query runs again for
                    // the last page. For example, page 7 with a GetPageCount result of 5
                    // re-queries page 5. With pageCount 0 there is no re-query, and pageIndx keeps
                    // its clamped value.
                    if ((pageIndx > pageCount) && (pageCount > 0))
                    {
                        pageIndx = pageCount;
                        Orders = OrderReport.SelectAllOrderReport(pageIndx, pageSize, ref count, CompanyID, Branch_Ref, S_Order_Branch_Ref
                            , S_Order_Department_Ref, S_Order_Term_Ref, S_Class_Course_Ref, S_Stuff_StuffGroup_Ref, S_OrderDtl_Stuff_Ref
                            , S_Order_Customer_Ref, S_Order_DateFrom, S_Order_DateTo, S_Order_NumberFrom, S_Order_NumberTo
                            , S_Order_Description, S_Invoice_Variety, S_Is_Sold);
                    }
                    // The view receives the page that was actually fetched, after both clamping
                    // steps, not the PageIndex the request asked for.
                    ViewBag.PageCount = pageCount;
                    ViewBag.PageIndex = pageIndx;

                    ret = PartialView("~/Views/CompanyReport/Order/GeneralData.cshtml", Orders);
                }
                else // Detailed
                {
                    // Same paging steps as the General branch, but over OrderDetailsReport rows
                    // and rendered with the details view.
                    List<OrderDetailsReport> Orders = new List<OrderDetailsReport>();
                    int pageIndx = PageIndex;
                    if (pageIndx <= 0) pageIndx = 1;
                    int count = 0;
                    Orders = OrderDetailsReport.SelectAllOrderDetailsReport(pageIndx, pageSize, ref count, CompanyID, Branch_Ref, S_Order_Branch_Ref
                        , S_Order_Department_Ref, S_Order_Term_Ref, S_Class_Course_Ref, S_Stuff_StuffGroup_Ref, S_OrderDtl_Stuff_Ref
                        , S_Order_Customer_Ref, S_Order_DateFrom, S_Order_DateTo, S_Order_NumberFrom, S_Order_NumberTo
                        , S_Order_Description, S_Invoice_Variety, S_Is_Sold);
                    int pageCount = GlobalFunctions.GetPageCount(count, pageSize);
                    if ((pageIndx > pageCount) && (pageCount > 0))
                    {
                        pageIndx = pageCount;
                        Orders = OrderDetailsReport.SelectAllOrderDetailsReport(pageIndx, pageSize, ref count, CompanyID, Branch_Ref, S_Order_Branch_Ref
                            , S_Order_Department_Ref, S_Order_Term_Ref, S_Class_Course_Ref, S_Stuff_StuffGroup_Ref, S_OrderDtl_Stuff_Ref
                            , S_Order_Customer_Ref, S_Order_DateFrom, S_Order_DateTo, S_Order_NumberFrom, S_Order_NumberTo
                            , S_Order_Description, S_Invoice_Variety, S_Is_Sold);
                    }
                    ViewBag.PageCount = pageCount;
                    ViewBag.PageIndex = pageIndx;

                    ret = PartialView("~/Views/CompanyReport/Order/DetailsData.cshtml", Orders);
                }
            }
            catch (Exception exc)
            {
                // Only the exception message is kept. The fallback Result view set at the top is
                // returned, so a failure after the first query still discards that query's rows.
                TempData["Error"] = exc.Message;
            }
            return ret;
        }

        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            // Renders the report page itself without running any query.
            return View("~/Views/CompanyReport/Order/Index.cshtml");
        }

        /// <summary>
        /// Exports every row matching the filters to an .xlsx download. It takes the same
        /// parameters and parsing rules as Data, but has no paging.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Excel(string Order_Department_Ref = "0", string Order_Branch_Ref = "0", string Order_Term_Ref = "0", string Class_Course_Ref = "0", string Stuff_StuffGroup_Ref = "0", string OrderDtl_Stuff_Ref = "0", string Order_Customer_Ref = "0", string Order_DateFrom = "", string Order_DateTo = "", string Order_NumberFrom = "", string Order_NumberTo = "", string Order_Description = "", string Report_Type = "General", string Invoice_Variety = "0", string Is_Sold = "0")
        {
            // This stream is replaced by the converter's result on success; on any failure the
            // report page shows the error and no file is sent.
            MemoryStream MS = new MemoryStream();
            try
            {
                long Branch_Ref, CompanyID;
                CompanyID = 0; Branch_Ref = 0;
                // Company and year come from the cookie exactly as in Data; a missing cookie
                // leaves both at 0.
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["YearID"])) Branch_Ref = long.Parse(cookie["YearID"]);
                }
                long? S_Order_Branch_Ref = null;
                if (Order_Branch_Ref != "0") S_Order_Branch_Ref = long.Parse(Order_Branch_Ref);
                long? S_Order_Department_Ref = null;
                if (Order_Department_Ref != "0") S_Order_Department_Ref = long.Parse(Order_Department_Ref);
                long? S_Order_Term_Ref = null;
                if (Order_Term_Ref != "0") S_Order_Term_Ref = long.Parse(Order_Term_Ref);
                long? S_Class_Course_Ref = null;
                if (Class_Course_Ref != "0") S_Class_Course_Ref = long.Parse(Class_Course_Ref);
                long? S_Stuff_StuffGroup_Ref = null;
                if (Stuff_StuffGroup_Ref != "0") S_Stuff_StuffGroup_Ref = long.Parse(Stuff_StuffGroup_Ref);
                long? S_OrderDtl_Stuff_Ref = null;
                if (OrderDtl_Stuff_Ref != "0") S_OrderDtl_Stuff_Ref = long.Parse(OrderDtl_Stuff_Ref);
                long? S_Order_Customer_Ref = null;
                if (Order_Customer_Ref != "0") S_Order_Customer_Ref = long.Parse(Order_Customer_Ref);
                DateTime? S_Order_DateFrom = null;
                if (Order_DateFrom != "") S_Order_DateFrom = GlobalFunctions.ConvertPersianDate(Order_DateFrom);
                DateTime? S_Order_DateTo = null;
                if (Order_DateTo != "") S_Order_DateTo = GlobalFunctions.ConvertPersianDateTime(Order_DateTo, 23, 59, 59, 996);
                long? S_Order_NumberFrom = null;
                if (Order_NumberFrom != "") S_Order_NumberFrom = long.Parse(Order_NumberFrom);
                long? S_Order_NumberTo = null;
                if (Order_NumberTo != "") S_Order_NumberTo = long.Parse(Order_NumberTo);
                string S_Order_Description = null;
                if (Order_Description != "") S_Order_Description = Order_Description;
                string S_Invoice_Variety = null;
                if (Invoice_Variety != "0") S_Invoice_Variety = Invoice_Variety;
                bool? S_Is_Sold = null;
                if (Is_Sold != "0") S_Is_Sold = (Is_Sold == "true");

                if (Report_Type == "General")
                {
                    // The DT query returns all matching rows as a DataTable rather than one page,
                    // so there is no count or page clamping here.
                    DataTable itemList = OrderReport.SelectAllOrderReportDT(CompanyID, Branch_Ref, S_Order_Branch_Ref
                            , S_Order_Department_Ref, S_Order_Term_Ref, S_Class_Course_Ref, S_Stuff_StuffGroup_Ref, S_OrderDtl_Stuff_Ref
                            , S_Order_Customer_Ref, S_Order_DateFrom, S_Order_DateTo, S_Order_NumberFrom, S_Order_NumberTo
                            , S_Order_Description, S_Invoice_Variety, S_Is_Sold);

                    // The table is named Invoice before it is handed to DataTableToExcel.Convert.
                    itemList.TableName = "Invoice";

                    // Date is an added string column holding the Persian form of Order_Date. Rows
                    // whose Order_Date is null keep Date as DBNull, so their cell carries no date.
                    itemList.Columns.Add("Date", Type.GetType("System.String"));
                    foreach (DataRow dr in itemList.Rows)
                    {
                        if (dr["Order_Date"] != DBNull.Value)
                            dr["Date"] = GlobalFunctions.PersianDate(Convert.ToDateTime(dr["Order_Date"]));
                    }

                    // Pairs each DataTable column name with its header text for the workbook. The
                    // computed Date column is listed instead of the raw Order_Date.
                    NameValueCollection ColumnHeaders = new NameValueCollection();
                    ColumnHeaders.Add("Branch_Name", "شعبه");
                    ColumnHeaders.Add("Order_Number", "شماره");
                    ColumnHeaders.Add("Date", "تاریخ");
                    ColumnHeaders.Add("Customer_FName", "نام");
                    ColumnHeaders.Add("Customer_LName", "نام خانوادگی");
                    ColumnHeaders.Add("Order_DetailsPrice", "مبلغ خالص");
                    ColumnHeaders.Add("Order_DetailsDiscount", "تخفیف اقلام");
                    ColumnHeaders.Add("Order_DetailsTax", "مالیات");
                    ColumnHeaders.Add("Order_Discount", "تخفیف کل");
                    ColumnHeaders.Add("Order_FinalPrice", "قیمت نهایی");
                    ColumnHeaders.Add("Customer_Phone", "تلفن");
                    ColumnHeaders.Add("Customer_Address", "آدرس");
                    ColumnHeaders.Add("Order_Description", "توضیحات");

                    MS = DataTableToExcel.Convert(itemList, ColumnHeaders);
                }
                else // Detailed
                {
                    // Line-level export: same filters, but each row is an order line carrying
                    // product, unit price and count.
                    DataTable itemList = OrderDetailsReport.SelectAllOrderDetailsReportDT(CompanyID, Branch_Ref, S_Order_Branch_Ref
                            , S_Order_Department_Ref, S_Order_Term_Ref, S_Class_Course_Ref, S_Stuff_StuffGroup_Ref, S_OrderDtl_Stuff_Ref
                            , S_Order_Customer_Ref, S_Order_DateFrom, S_Order_DateTo, S_Order_NumberFrom, S_Order_NumberTo
                            , S_Order_Description, S_Invoice_Variety, S_Is_Sold);

                    // The table takes the same Invoice name as in the General branch.
                    itemList.TableName = "Invoice";

                    itemList.Columns.Add("Date", Type.GetType("System.String"));
                    // Price is a computed decimal line total; a unit price of 1500 and a count of
                    // 3 give 4500.
                    itemList.Columns.Add("Price", Type.GetType("System.Decimal"));
                    foreach (DataRow dr in itemList.Rows)
                    {
                        if (dr["Order_Date"] != DBNull.Value)
                            dr["Date"] = GlobalFunctions.PersianDate(Convert.ToDateTime(dr["Order_Date"]));
                        // If OrderDtl_Count holds a fractional number, Convert.ToInt32 rounds it
                        // to the nearest integer with halves going to the even neighbour, so 2.5
                        // becomes 2. A DBNull unit price or count makes Convert throw, and the
                        // export then ends in the catch.
                        dr["Price"] = Convert.ToDecimal(dr["OrderDtl_UnitPrice"]) * Convert.ToInt32(dr["OrderDtl_Count"]);
                    }

                    // Detail headers list the computed Price column between the count and the
                    // discount.
                    NameValueCollection ColumnHeaders = new NameValueCollection();
                    ColumnHeaders.Add("Branch_Name", "شعبه");
                    ColumnHeaders.Add("Order_Number", "شماره");
                    ColumnHeaders.Add("Date", "تاریخ");
                    ColumnHeaders.Add("Customer_FName", "نام");
                    ColumnHeaders.Add("Customer_LName", "نام خانوادگی");
                    ColumnHeaders.Add("Stuff_Code", "کد کالا");
                    ColumnHeaders.Add("Stuff_Name", "نام کالا");
                    ColumnHeaders.Add("OrderDtl_UnitPrice", "مبلغ واحد");
                    ColumnHeaders.Add("OrderDtl_Count", "تعداد");
                    ColumnHeaders.Add("Price", "مبلغ کل");
                    ColumnHeaders.Add("OrderDtl_Discount", "تخفیف");
                    ColumnHeaders.Add("OrderDtl_AddedTax", "مالیات");
                    ColumnHeaders.Add("OrderDtl_FinalPrice", "مبلغ نهایی");

                    MS = DataTableToExcel.Convert(itemList, ColumnHeaders);
                }
            }
            catch (Exception exc)
            {
                // The message goes to TempData, which survives one redirect. The browser is sent
                // back to Index with the original query string, so the chosen filters stay in the
                // URL.
                TempData["Error"] = exc.Message;
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }

            // This line is reached only when the try block completed, so MS holds the converter's
            // output rather than the empty initial stream.
            return File(MS, "application/ms-excel", "Order.xlsx");
        }
    }
}
