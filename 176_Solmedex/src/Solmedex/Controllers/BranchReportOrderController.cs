/*
 * Serves a branch user's order report in two forms: a paged HTML fragment and a downloadable
 * spreadsheet. Data and Excel both read the branch, company and year ids from the encrypted
 * request cookie. They turn the string filter values into nullable typed filters, where "0" or an
 * empty string means no filter, and pick the order-level or the item-level report by Report_Type.
 * Data queries one page through OrderReport or OrderDetailsReport and queries again when the
 * requested page lies past the last one. Excel pulls every matching row as a DataTable, adds
 * derived columns and hands the table to DataTableToExcel. Index only renders the report page
 * view.
 */
using Solmedex.Models;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers

{
    /// <summary>
    /// Every action requires the Branch role, and failures inside Data and Excel are reported
    /// through TempData["Error"] rather than thrown to the caller.
    /// </summary>
    public class BranchReportOrderController : Controller
    {

        /// <summary>
        /// Rows per page for Data; the same value goes to the query and to GetPageCount, so the
        /// paging and the page count agree.
        /// </summary>
        int pageSize = 10;



        /// <summary>
        /// Returns a partial view of the filtered, paged report. Each filter arrives as a string so
        /// that the form's "0" or blank choice can stand for no filter.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data
       (

            int PageIndex = 1,
            string Order_Department_Ref = "0",
    string Order_Term_Ref = "0",
    string Class_Course_Ref = "0",
    string Stuff_StuffGroup_Ref = "0",
    string OrderDtl_Stuff_Ref = "0",
    string Order_Customer_Ref = "0",
    string Order_DateFrom = "",
    string Order_DateTo = "",
    string Order_NumberFrom = "",
    string Order_NumberTo = "",
    string Order_Description = "",
    string Report_Type = "General",
    string Invoice_Variety = "0",
    string Is_Sold = "0"
        )
        {
            //بازیابی اطلاعات
            PartialViewResult result =
                PartialView("~/Views/Branch/Result.cshtml");
            // Every filter is echoed into ViewBag before any parsing, so whichever view is
            // returned, including the fallback after an error, can redisplay the user's choices.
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
            // These zero page values survive only when the try block fails before the paging step
            // runs.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;


            // Any cookie, parse or query failure jumps to the catch, which returns the fallback
            // Result view chosen above.
            try
            {


                // Each id stays 0 when the cookie or its key is missing, and 0 is then passed to
                // the query as is.
                long branchId = 0;
                long companyId = 0;
                long yearId = 0;


                if (Request.Cookies["Solmedex"] != null)
                {

                    // The cookie is decrypted first and every value is read from the decrypted
                    // copy; long.Parse throws on a non-numeric value, which sends control to the
                    // catch.
                    HttpCookie MyCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(MyCookie["BranchID"]))
                    {

                        {
                            branchId = long.Parse(MyCookie["BranchID"]);
                        }




                    }
                    if (!string.IsNullOrEmpty(MyCookie["CompanyID"]))
                    {

                        {
                            companyId = long.Parse(MyCookie["CompanyID"]);
                        }




                    }
                    if (!string.IsNullOrEmpty(MyCookie["YearID"]))
                    {

                        {
                            yearId = long.Parse(MyCookie["YearID"]);
                        }


                    }




                }



                // "0" is the no-filter value for every id filter and becomes null. Any other text
                // must parse as a long: "42" becomes 42, while "abc" throws.
                long? Order_Department_Ref2 = null;
                if (Order_Department_Ref != "0")
                {

                    Order_Department_Ref2 = long.Parse(Order_Department_Ref);
                }


                long? Order_Term_Ref2 = null;
                if (Order_Term_Ref != "0")
                {

                    Order_Term_Ref2 = long.Parse(Order_Term_Ref);
                }


                long? Class_Course_Ref2 = null;
                if (Class_Course_Ref != "0")
                {

                    Class_Course_Ref2 = long.Parse(Class_Course_Ref);
                }


                long? Stuff_StuffGroup_Ref2 = null;
                if (Stuff_StuffGroup_Ref != "0")
                {

                    Stuff_StuffGroup_Ref2 = long.Parse(Stuff_StuffGroup_Ref);
                }


                long? OrderDtl_Stuff_Ref2 = null;
                if (OrderDtl_Stuff_Ref != "0")
                {

                    OrderDtl_Stuff_Ref2 = long.Parse(OrderDtl_Stuff_Ref);
                }


                long? Order_Customer_Ref2 = null;
                if (Order_Customer_Ref != "0")
                {

                    Order_Customer_Ref2 = long.Parse(Order_Customer_Ref);
                }


                // Dates arrive as Persian-calendar text, and an empty string means no bound on
                // that side.
                DateTime? Order_DateFrom2 = null;
                if (Order_DateFrom != "")
                {

                    Order_DateFrom2 = GlobalFunctions.ConvertPersianDate(Order_DateFrom);

                }



                DateTime? Order_DateTo2 = null;
                if (Order_DateTo != "")
                {

                    // The upper bound is set to 23:59:59.996 of that day, so orders placed at any
                    // time on the end date still fall inside the range.
                    Order_DateTo2 = GlobalFunctions.ConvertPersianDateTime(Order_DateTo, 23, 59, 59, 996);



                }


                // Order number bounds are optional, and each is parsed only when it is non-blank,
                // so either end of the range can be left open.
                long? Order_NumberFrom2 = null;
                if (Order_NumberFrom != "")
                {

                    Order_NumberFrom2 = long.Parse(Order_NumberFrom);

                }



                long? Order_NumberTo2 = null;
                if (Order_NumberTo != "")
                {

                    Order_NumberTo2 = long.Parse(Order_NumberTo);
                }



                // A blank description becomes null so the query can tell "no filter" apart from a
                // value.
                string Order_Description2 = null;
                if (Order_Description != "")
                {

                    Order_Description2 = Order_Description;
                }


                string Invoice_Variety2 = null;
                if (Invoice_Variety != "0")
                {
                    Invoice_Variety2 = Invoice_Variety;
                }

                // A three-way flag: "0" gives null (no filter), "true" gives true, and any other
                // text, such as "false", gives false.
                bool? Is_Sold2 = null;
                if (Is_Sold != "0")
                {

                    Is_Sold2 = (Is_Sold == "true");
                }



                // Any Report_Type other than exactly "General" falls to the item-level branch.
                if (Report_Type == "General")
                {
                    // Page numbers below 1 are clamped to 1 before the first query.
                    int MydefPage = PageIndex;
                    if (MydefPage <= 0)
                        MydefPage = 1;

                    int rowsCount = 0;

                    List<OrderReport> orders = new List<OrderReport>();





                    // rowsCount is passed by ref and comes back holding the total number of
                    // matching rows, not just the count for this page.
                    orders = OrderReport.SelectAllOrderReport(MydefPage, pageSize, ref rowsCount, companyId, yearId, branchId, Order_Department_Ref2, Order_Term_Ref2, Class_Course_Ref2, Stuff_StuffGroup_Ref2,
OrderDtl_Stuff_Ref2, Order_Customer_Ref2, Order_DateFrom2, Order_DateTo2, Order_NumberFrom2, Order_NumberTo2, Order_Description2, Invoice_Variety2, Is_Sold2);



                    // Example: if 23 rows match and GetPageCount returns 3 for a page size of 10,
                    // a request for page 5 is moved to page 3 and the query runs again to fetch
                    // that page's rows. When nothing matches, the page count is 0, the check is
                    // skipped and the empty first result stands.
                    int MypageCount = GlobalFunctions.GetPageCount(rowsCount, pageSize);
                    if (MydefPage > MypageCount && MypageCount > 0)
                    {
                        MydefPage = MypageCount;

                        orders = OrderReport.SelectAllOrderReport(MydefPage, pageSize, ref rowsCount, companyId, yearId, branchId, Order_Department_Ref2,
                            Order_Term_Ref2, Class_Course_Ref2, Stuff_StuffGroup_Ref2,
    OrderDtl_Stuff_Ref2, Order_Customer_Ref2, Order_DateFrom2, Order_DateTo2, Order_NumberFrom2, Order_NumberTo2, Order_Description2, Invoice_Variety2, Is_Sold2);


                    }

                    // The pager receives the page actually shown, which may differ from the one
                    // requested.
                    ViewBag.PageCount = MypageCount;
                    ViewBag.PageIndex = MydefPage;

                    result = PartialView("~/Views/BranchReport/Order/GeneralData.cshtml", orders);
                }
                else
                {
                    // Item rows follow the same clamping, counting and re-query rules as the
                    // general branch above.
                    int MydefPage = PageIndex;
                    if (MydefPage <= 0)
                        MydefPage = 1;

                    int rowsCount = 0;

                    List<OrderDetailsReport> orderDetail = new List<OrderDetailsReport>();






                    orderDetail = OrderDetailsReport.SelectAllOrderDetailsReport(MydefPage, pageSize, ref rowsCount, companyId, yearId, branchId, Order_Department_Ref2, Order_Term_Ref2, Class_Course_Ref2, Stuff_StuffGroup_Ref2,
OrderDtl_Stuff_Ref2, Order_Customer_Ref2, Order_DateFrom2, Order_DateTo2, Order_NumberFrom2, Order_NumberTo2, Order_Description2, Invoice_Variety2, Is_Sold2);



                    // Here the page count comes from the number of matching item rows, so it can
                    // differ from the general report's count under the same filters.
                    int MypageCount = GlobalFunctions.GetPageCount(rowsCount, pageSize);
                    if (MydefPage > MypageCount && MypageCount > 0)
                    {
                        MydefPage = MypageCount;

                        orderDetail = OrderDetailsReport.SelectAllOrderDetailsReport(MydefPage, pageSize, ref rowsCount, companyId, yearId, branchId, Order_Department_Ref2, Order_Term_Ref2, Class_Course_Ref2, Stuff_StuffGroup_Ref2,
OrderDtl_Stuff_Ref2, Order_Customer_Ref2, Order_DateFrom2, Order_DateTo2, Order_NumberFrom2, Order_NumberTo2, Order_Description2, Invoice_Variety2, Is_Sold2);


                    }

                    ViewBag.PageCount = MypageCount;
                    ViewBag.PageIndex = MydefPage;

                    result = PartialView("~/Views/BranchReport/Order/DetailsData.cshtml", orderDetail);
                }

                return result;


            }
            catch (Exception ex)
            {
                // Only the exception message is kept, and the view chosen before the try is
                // returned with the filters already in ViewBag.
                TempData["Error"] = ex.Message;

                return result;
            }

        }





        /// <summary>
        /// Renders the report page view without a model; it reads no filters and runs no query.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/BranchReport/Order/Index.cshtml");
        }




        /// <summary>
        /// Builds a spreadsheet of every row that matches the same filters as Data, with no paging,
        /// and returns it as a file download.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Excel
       (

      string Order_Department_Ref = "0",
    string Order_Term_Ref = "0",
    string Class_Course_Ref = "0",
    string Stuff_StuffGroup_Ref = "0",
    string OrderDtl_Stuff_Ref = "0",
    string Order_Customer_Ref = "0",
    string Order_DateFrom = "",
    string Order_DateTo = "",
    string Order_NumberFrom = "",
    string Order_NumberTo = "",
    string Order_Description = "",
    string Report_Type = "General",
    string Invoice_Variety = "0",
    string Is_Sold = "0"
        )
        {
            //بازیابی اطلاعات

            var ms = new System.IO.MemoryStream();
            // ms starts as an empty stream and is replaced by the converter's output only on
            // success; on failure the method redirects and never returns the stream.
            try
            {

                long branchId = 0;
                long companyId = 0;
                long yearId = 0;


                // Cookie and filter parsing repeat Data's rules step for step, so both actions
                // select the same rows for the same query string.
                if (Request.Cookies["Solmedex"] != null)
                {

                    HttpCookie MyCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(MyCookie["BranchID"]))
                    {

                        {
                            branchId = long.Parse(MyCookie["BranchID"]);
                        }




                    }
                    if (!string.IsNullOrEmpty(MyCookie["CompanyID"]))
                    {

                        {
                            companyId = long.Parse(MyCookie["CompanyID"]);
                        }




                    }
                    if (!string.IsNullOrEmpty(MyCookie["YearID"]))
                    {

                        {
                            yearId = long.Parse(MyCookie["YearID"]);
                        }


                    }




                }



                long? Order_Department_Ref2 = null;
                if (Order_Department_Ref != "0")
                {

                    Order_Department_Ref2 = long.Parse(Order_Department_Ref);
                }


                long? Order_Term_Ref2 = null;
                if (Order_Term_Ref != "0")
                {

                    Order_Term_Ref2 = long.Parse(Order_Term_Ref);
                }


                long? Class_Course_Ref2 = null;
                if (Class_Course_Ref != "0")
                {

                    Class_Course_Ref2 = long.Parse(Class_Course_Ref);
                }


                long? Stuff_StuffGroup_Ref2 = null;
                if (Stuff_StuffGroup_Ref != "0")
                {

                    Stuff_StuffGroup_Ref2 = long.Parse(Stuff_StuffGroup_Ref);
                }


                long? OrderDtl_Stuff_Ref2 = null;
                if (OrderDtl_Stuff_Ref != "0")
                {

                    OrderDtl_Stuff_Ref2 = long.Parse(OrderDtl_Stuff_Ref);
                }


                long? Order_Customer_Ref2 = null;
                if (Order_Customer_Ref != "0")
                {

                    Order_Customer_Ref2 = long.Parse(Order_Customer_Ref);
                }


                DateTime? Order_DateFrom2 = null;
                if (Order_DateFrom != "")
                {

                    Order_DateFrom2 = GlobalFunctions.ConvertPersianDate(Order_DateFrom);

                }



                DateTime? Order_DateTo2 = null;
                if (Order_DateTo != "")
                {

                    Order_DateTo2 = GlobalFunctions.ConvertPersianDateTime(Order_DateTo, 23, 59, 59, 996);



                }


                long? Order_NumberFrom2 = null;
                if (Order_NumberFrom != "")
                {

                    Order_NumberFrom2 = long.Parse(Order_NumberFrom);

                }



                long? Order_NumberTo2 = null;
                if (Order_NumberTo != "")
                {

                    Order_NumberTo2 = long.Parse(Order_NumberTo);
                }



                string Order_Description2 = null;
                if (Order_Description != "")
                {

                    Order_Description2 = Order_Description;
                }


                string Invoice_Variety2 = null;
                if (Invoice_Variety != "0")
                {
                    Invoice_Variety2 = Invoice_Variety;
                }

                bool? Is_Sold2 = null;
                if (Is_Sold != "0")
                {

                    Is_Sold2 = (Is_Sold == "true");
                }



                if (Report_Type == "General")
                {
                    // The DT variant takes no page arguments and returns all matching orders at
                    // once.
                    System.Data.DataTable dt =
                  OrderReport.SelectAllOrderReportDT(companyId, yearId, branchId, Order_Department_Ref2, Order_Term_Ref2, Class_Course_Ref2, Stuff_StuffGroup_Ref2,
OrderDtl_Stuff_Ref2, Order_Customer_Ref2, Order_DateFrom2, Order_DateTo2, Order_NumberFrom2, Order_NumberTo2, Order_Description2, Invoice_Variety2, Is_Sold2);
                    dt.TableName = @"Invoice";
                    // Date is added as a string column and filled with the Persian-calendar text
                    // of Order_Date; a row whose Order_Date is DBNull keeps an empty Date.
                    dt.Columns.Add(@"Date", Type.GetType(@"System.String"));
                    foreach (System.Data.DataRow row in dt.Rows)
                    {

                        if (row["Order_Date"] != DBNull.Value)
                        {

                            row["Date"] = GlobalFunctions.PersianDate(Convert.ToDateTime(row["Order_Date"]));

                        }


                    }


                    // Maps DataTable column names to the header text handed to
                    // DataTableToExcel.Convert, listing the formatted Date column in place of the
                    // raw Order_Date.
                    var headerNames = new System.Collections.Specialized.NameValueCollection
{
{"Order_Number", "شماره" },
{"Date", "تاریخ"  },

{"Customer_FName", "نام"  },
{"Customer_LName", "نام خانوادگی"  },

{"Order_DetailsPrice", "مبلغ خالص"  },
 {"Order_DetailsDiscount", "تخفیف اقلام"  },
 {"Order_DetailsTax", "مالیات"  },
 {"Order_Discount", "تخفیف کل"  },
 {"Order_FinalPrice", "قیمت نهایی"  },

 {"Customer_Phone", "تلفن" },
 {"Customer_Address", "آدرس" },
 {"Order_Description", "توضیحات"  }
};


                    ms = DataTableToExcel.Convert(dt, headerNames);
                }
                else
                {
                    System.Data.DataTable dt =
                 OrderDetailsReport.SelectAllOrderDetailsReportDT(companyId, yearId, branchId, Order_Department_Ref2, Order_Term_Ref2, Class_Course_Ref2, Stuff_StuffGroup_Ref2,
OrderDtl_Stuff_Ref2, Order_Customer_Ref2, Order_DateFrom2, Order_DateTo2, Order_NumberFrom2, Order_NumberTo2, Order_Description2, Invoice_Variety2, Is_Sold2);
                    dt.TableName = @"Invoice";
                    dt.Columns.Add(@"Date", Type.GetType(@"System.String"));
                    // Price is added as a decimal column so the sheet carries a line total that
                    // the query does not return.
                    dt.Columns.Add(@"Price", Type.GetType(@"System.Decimal"));
                    foreach (System.Data.DataRow row in dt.Rows)
                    {

                        if (row["Order_Date"] != DBNull.Value)
                        {

                            row["Date"] = GlobalFunctions.PersianDate(Convert.ToDateTime(row["Order_Date"]));

                        }
                        // The line total is unit price times count; for example, 1500 × 3 gives
                        // 4500. Convert.ToInt32 rounds a fractional count, and a DBNull price or
                        // count throws, which ends in the redirect below.
                        row["Price"] = Convert.ToDecimal(row["OrderDtl_UnitPrice"]) * Convert.ToInt32(row["OrderDtl_Count"]);

                    }


                    {
                        var headerNames = new System.Collections.Specialized.NameValueCollection
{
 {"Order_Number", "شماره" },
{"Date", "تاریخ"  },

{"Customer_FName", "نام"  },
 {"Customer_LName", "نام خانوادگی"  },
 {"Stuff_Code", "کد کالا" },
 {"Stuff_Name", "نام کالا" },

 {"OrderDtl_UnitPrice", "مبلغ واحد" },
 {"OrderDtl_Count", "تعداد" },
 {"Price", "مبلغ کل" },

 {"OrderDtl_Discount", "تخفیف"  },
 {"OrderDtl_AddedTax", "مالیات"  },
  {"OrderDtl_FinalPrice", "مبلغ نهایی"  }

};


                        ms = DataTableToExcel.Convert(dt, headerNames);
                    }

                }




            }

            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // Redirecting to Index with the original query string keeps the user's filters in
                // the address, while the message waits in TempData for the next request.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }



            // The download is named Order.xlsx for both report types.
            return File(ms, "application/ms-excel", "Order.xlsx");
        }


    }
}
