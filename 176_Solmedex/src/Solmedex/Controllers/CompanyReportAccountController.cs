/*
 * Serves a company-only account report in three forms: Index renders the page with the company's
 * payment types, Data returns one page of filtered report rows as a partial view, and Excel
 * returns every filtered row as a spreadsheet download. Each action reads the company id from the
 * decrypted "Solmedex" cookie and falls back to 0 when the cookie or its value is missing. Data
 * and Excel parse the same ten filter strings into nullable values in the same way, so any change
 * to that parsing must be made in both for the grid and the download to agree. Failures are caught
 * and reported through TempData["Error"] rather than thrown to the caller.
 */
using ClosedXML.Excel;
using QuameTia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;
using System.Collections.Specialized;
namespace Solmedex.Controllers
{
    public class CompanyReportAccountController : Controller
    {
        /// <summary>
        /// Rows per page for Data. The same value goes to both the count and the page query so that
        /// the page count matches the pages actually served.
        /// </summary>
        int pageSize = 10;
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1, string Cash_Branch_Ref = "0", string Cash_Department_Ref = "0", string Cash_Term_Ref = "0", string Cash_Account_Ref = "0", string Cash_Customer_Ref = "0", string Cash_PaymentType_Ref = "", string CashDtl_DateFrom = "", string CashDtl_DateTo = "", string Cash_NumberFrom = "", string Cash_NumberTo = "")
        {
            // Starts as an empty list so the partial view still gets a list, not null, when
            // parsing or the query throws.
            List<QuameTia.AccountReport> data = new List<QuameTia.AccountReport>();
            // The raw filter strings reach ViewBag before any parsing, so the view receives them
            // even when a value later fails to parse.
            ViewBag.Cash_Branch_Ref = Cash_Branch_Ref;
            ViewBag.Cash_Department_Ref = Cash_Department_Ref;
            ViewBag.Cash_Term_Ref = Cash_Term_Ref;
            ViewBag.Cash_Account_Ref = Cash_Account_Ref;
            ViewBag.Cash_Customer_Ref = Cash_Customer_Ref;
            ViewBag.Cash_PaymentType_Ref = Cash_PaymentType_Ref;
            ViewBag.CashDtl_DateFrom = CashDtl_DateFrom;
            ViewBag.CashDtl_DateTo = CashDtl_DateTo;
            ViewBag.Cash_NumberFrom = Cash_NumberFrom;
            ViewBag.Cash_NumberTo = Cash_NumberTo;

            // Both stay 0 unless the query succeeds, so after an error the view sees no pages.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // A malformed cookie value makes Int64.Parse throw, which the catch below turns
                // into an error message.
                Int64 CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                    }
                }
                // Only "0" means no filter for the id filters. Any other text must parse as Int64:
                // "12" gives 12, but an empty string throws a FormatException, because it is not
                // "0".
                Int64? tCash_Branch_Ref = null;
                if (Cash_Branch_Ref != "0")
                {
                    tCash_Branch_Ref = Int64.Parse(Cash_Branch_Ref);
                }
                Int64? tCash_Department_Ref = null;
                if (Cash_Department_Ref != "0")
                {
                    tCash_Department_Ref = Int64.Parse(Cash_Department_Ref);
                }
                Int64? tCash_Term_Ref = null;
                if (Cash_Term_Ref != "0")
                {
                    tCash_Term_Ref = Int64.Parse(Cash_Term_Ref);
                }
                Int64? tCash_Account_Ref = null;
                if (Cash_Account_Ref != "0")
                {
                    tCash_Account_Ref = Int64.Parse(Cash_Account_Ref);
                }
                Int64? tCash_Customer_Ref = null;
                if (Cash_Customer_Ref != "0")
                {
                    tCash_Customer_Ref = Int64.Parse(Cash_Customer_Ref);
                }
                // The payment type stays a string, and an empty value means no filter.
                string tCash_PaymentType_Ref = null;
                if (Cash_PaymentType_Ref != "")
                {
                    tCash_PaymentType_Ref = Cash_PaymentType_Ref;
                }
                DateTime? tCashDtl_DateFrom = null;
                if (CashDtl_DateFrom != "")
                {
                    tCashDtl_DateFrom = GlobalFunctions.ConvertPersianDate(CashDtl_DateFrom);
                }
                // The upper date goes through ConvertPersianDateTime with 23, 59, 59, 996, while
                // the lower date uses ConvertPersianDate with no time parts, so the two bounds are
                // built differently.
                DateTime? tCashDtl_DateTo = null;
                if (CashDtl_DateTo != "")
                {
                    tCashDtl_DateTo = GlobalFunctions.ConvertPersianDateTime(CashDtl_DateTo, 23, 59, 59, 996);
                }
                // Document number bounds are independent: either end may be empty, which leaves
                // that side of the range open.
                Int64? tCash_NumberFrom = null;
                if (Cash_NumberFrom != "")
                {
                    tCash_NumberFrom = Int64.Parse(Cash_NumberFrom);
                }
                Int64? tCash_NumberTo = null;
                if (Cash_NumberTo != "")
                {
                    tCash_NumberTo = Int64.Parse(Cash_NumberTo);
                }


                int tPageIndex = PageIndex;
                // The row count uses exactly the same filters as the page query below, and
                // GetPageCount turns it into a page count using pageSize.
                int tPageCount = GlobalFunctions.GetPageCount(AccountReport.SelectAllAccountReportCount(CompanyID, tCash_Branch_Ref, tCash_Department_Ref, tCash_Term_Ref, tCash_Account_Ref, tCash_Customer_Ref, tCash_PaymentType_Ref, tCashDtl_DateFrom, tCashDtl_DateTo, tCash_NumberFrom, tCash_NumberTo), pageSize);
                // The page is clamped to the last page first and then raised to at least 1. For
                // example, a request for page 7 with 3 pages gives 3, and with no rows the count
                // of 0 gives 0, which then becomes 1. Swapping the two checks would leave page 0
                // when there are no rows.
                if (tPageIndex > tPageCount)
                {
                    tPageIndex = tPageCount;
                }
                if (tPageIndex <= 0)
                {
                    tPageIndex = 1;
                }
                // Fetches only the rows of the clamped page, so an out-of-range request still
                // returns a real page.
                data = AccountReport.SelectAllAccountReport(tPageIndex, pageSize, CompanyID, tCash_Branch_Ref, tCash_Department_Ref, tCash_Term_Ref, tCash_Account_Ref, tCash_Customer_Ref, tCash_PaymentType_Ref, tCashDtl_DateFrom, tCashDtl_DateTo, tCash_NumberFrom, tCash_NumberTo);
                ViewBag.PageCount = tPageCount;
                ViewBag.PageIndex = tPageIndex;

            }
            catch (Exception ex)
            {
                // The partial view is still returned after an error, with whatever data held at
                // that point, usually the empty list.
                TempData["Error"] = ex.Message;
            }

            // The explicit path points to the CompanyReport/Account view folder rather than one
            // named after this controller.
            return PartialView("~/Views/CompanyReport/Account/Data.cshtml", data);
        }


        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {

            // The page model is the company's payment type list, fetched with null as the second
            // argument.
            List<QuameTia.Pub_PaymentType> data = new List<QuameTia.Pub_PaymentType>();

            // Unlike in Data, PageIndex is passed to the view unchecked and is not clamped here.
            ViewBag.PageIndex = PageIndex;
            try
            {
                // Reads the company id the same way as Data, with 0 when the cookie or its value
                // is missing.
                Int64 CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                    }
                }

                // A failure here leaves the empty list as the model and puts the message in
                // TempData.
                data = Pub_PaymentType.SelectAllPub_PaymentType(CompanyID, null);

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/CompanyReport/Account/Index.cshtml", data);
        }



        /// <summary>
        /// Builds the same filtered report as Data, but for download. There is no paging, and a
        /// failure returns to the report page with its error.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Excel(string Cash_Branch_Ref = "0", string Cash_Department_Ref = "0", string Cash_Term_Ref = "0", string Cash_Account_Ref = "0", string Cash_Customer_Ref = "0", string Cash_PaymentType_Ref = "", string CashDtl_DateFrom = "", string CashDtl_DateTo = "", string Cash_NumberFrom = "", string Cash_NumberTo = "")
        {

            // If anything below throws, the report page shows the error instead of a download.
            MemoryStream file = new MemoryStream();
            try
            {
                // The cookie and filter parsing below repeat Data's exactly, so the download
                // matches the on-screen filters.
                Int64 CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                    }
                }
                Int64? tCash_Branch_Ref = null;
                if (Cash_Branch_Ref != "0")
                {
                    tCash_Branch_Ref = Int64.Parse(Cash_Branch_Ref);
                }
                Int64? tCash_Department_Ref = null;
                if (Cash_Department_Ref != "0")
                {
                    tCash_Department_Ref = Int64.Parse(Cash_Department_Ref);
                }
                Int64? tCash_Term_Ref = null;
                if (Cash_Term_Ref != "0")
                {
                    tCash_Term_Ref = Int64.Parse(Cash_Term_Ref);
                }
                Int64? tCash_Account_Ref = null;
                if (Cash_Account_Ref != "0")
                {
                    tCash_Account_Ref = Int64.Parse(Cash_Account_Ref);
                }
                Int64? tCash_Customer_Ref = null;
                if (Cash_Customer_Ref != "0")
                {
                    tCash_Customer_Ref = Int64.Parse(Cash_Customer_Ref);
                }
                string tCash_PaymentType_Ref = null;
                if (Cash_PaymentType_Ref != "")
                {
                    tCash_PaymentType_Ref = Cash_PaymentType_Ref;
                }
                DateTime? tCashDtl_DateFrom = null;
                if (CashDtl_DateFrom != "")
                {
                    tCashDtl_DateFrom = GlobalFunctions.ConvertPersianDate(CashDtl_DateFrom);
                }
                DateTime? tCashDtl_DateTo = null;
                if (CashDtl_DateTo != "")
                {
                    tCashDtl_DateTo = GlobalFunctions.ConvertPersianDateTime(CashDtl_DateTo, 23, 59, 59, 996);
                }
                Int64? tCash_NumberFrom = null;
                if (Cash_NumberFrom != "")
                {
                    tCash_NumberFrom = Int64.Parse(Cash_NumberFrom);
                }
                Int64? tCash_NumberTo = null;
                if (Cash_NumberTo != "")
                {
                    tCash_NumberTo = Int64.Parse(Cash_NumberTo);
                }


                // Asks for page 1 with Int32.MaxValue as the page size, so every matching row
                // comes back in one DataTable instead of in pages.
                var dt = QuameTia.AccountReport.SelectAllAccountReportDT(1, Int32.MaxValue, CompanyID, tCash_Branch_Ref, tCash_Department_Ref, tCash_Term_Ref, tCash_Account_Ref, tCash_Customer_Ref, tCash_PaymentType_Ref, tCashDtl_DateFrom, tCashDtl_DateTo, tCash_NumberFrom, tCash_NumberTo);


                // The table name is set before the table is handed to DataTableToExcel.Convert.
                dt.TableName = "Account";



                // Adds a text column holding the Persian form of CashDtl_Date. Rows whose date is
                // DBNull are skipped and keep an empty Date cell. This column must exist before
                // FieldList refers to "Date".
                dt.Columns.Add("Date", typeof(System.String));
                foreach (System.Data.DataRow row in dt.Rows)
                {
                    if (row["CashDtl_Date"] != DBNull.Value)
                    {
                        row["Date"] = QuameTia.GlobalFunctions.PersianDate(Convert.ToDateTime(row["CashDtl_Date"]));
                    }
                }
                // The keys must match column names in dt, and each value is the Persian
                // heading shown for that column. The columns are added in display order.
                System.Collections.Specialized.NameValueCollection FieldList = new System.Collections.Specialized.NameValueCollection();
                FieldList.Add("RowNumber", "ردیف");
                FieldList.Add("Branch_Name", "شعبه");
                FieldList.Add("Department_Name", "دپارتمان");
                FieldList.Add("Term_Name", "ترم");
                FieldList.Add("Customer_Name", "طرف حساب");
                FieldList.Add("Account_Name", "حساب");
                FieldList.Add("Cash_Number", "شماره سند");
                FieldList.Add("Date", "تاریخ");
                FieldList.Add("PaymentType_Name", "نوع");
                FieldList.Add("Cash_Description", "شرح");
                FieldList.Add("Cash_Debt", "بدهکار");
                FieldList.Add("Cash_Demand", "بستانکار");
                FieldList.Add("Cash_Remain", "مانده");
                // Converts only the columns listed in FieldList into the returned stream, so other
                // columns in dt are not listed for the file.
                file = DataTableToExcel.Convert(dt, FieldList);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // Request.Url.Query keeps its leading "?", so appending it sends the original
                // filter values back to Index.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // Streams the built workbook as Account.xlsx with the application/ms-excel content
            // type.
            return File(file, "application/ms-excel", "Account.xlsx");
        }



    }
}
