/*
 * Serves a branch-level account report with three actions: Index renders the filter page with a
 * payment-type list, Data returns one page of matching rows as a partial view, and Excel exports
 * every matching row as a spreadsheet. Data and Excel repeat the same steps. They read CompanyID
 * and BranchID from the decrypted "Solmedex" cookie and turn each string filter into a nullable
 * value, where "0" or an empty string means no filter. They then pass identical argument lists to
 * the AccountReport queries. Failures are caught and their message is stored in TempData["Error"]
 * instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using System.IO;
using System.Collections.Specialized;
using System.Data;

namespace Solmedex.Controllers
{
    public class BranchReportAccountController : Controller
    {
        /// <summary>
        /// Rows per page, used both to compute the page count and to fetch a page in Data; Excel
        /// does not use it.
        /// </summary>
        int pageSize = 10;
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string Cash_Department_Ref = "0", string Cash_Term_Ref = "0", string Cash_Account_Ref = "0", string Cash_Customer_Ref = "0", string Cash_PaymentType_Ref = "", string CashDtl_DateFrom = "", string CashDtl_DateTo = "", string Cash_NumberFrom = "", string Cash_NumberTo = "")
        {
            // Starts empty so that a parse or query failure below still renders the partial view,
            // just with no rows.
            List<AccountReport> myModel = new List<AccountReport>();
            // The raw filter strings go to ViewBag before any parsing, so they reach the view even
            // when a later step throws.
            ViewBag.Cash_Department_Ref = Cash_Department_Ref;
            ViewBag.Cash_Term_Ref = Cash_Term_Ref;
            ViewBag.Cash_Account_Ref = Cash_Account_Ref;
            ViewBag.Cash_Customer_Ref = Cash_Customer_Ref;
            ViewBag.Cash_PaymentType_Ref = Cash_PaymentType_Ref;
            ViewBag.CashDtl_DateFrom = CashDtl_DateFrom;
            ViewBag.CashDtl_DateTo = CashDtl_DateTo;
            ViewBag.Cash_NumberFrom = Cash_NumberFrom;
            ViewBag.Cash_NumberTo = Cash_NumberTo;

            // Both start at 0 and are overwritten only after the queries succeed, so an error
            // leaves the view with 0 for both.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                // Both stay 0 when the cookie or its keys are missing, and those zeros are passed
                // to the queries unchanged.
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(authCookie["BranchID"]))
                    {
                        // long.Parse throws on a non-numeric value, which the catch below turns
                        // into an error message.
                        BranchID = long.Parse(authCookie["BranchID"]);
                    }
                    if (!String.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(authCookie["CompanyID"]);
                    }
                }

                // A value of "0" means no department filter and becomes null; any other value must
                // parse as a long or the whole request falls into the catch.
                long? Cash_Department_Ref_ = null;
                if (Cash_Department_Ref != "0")
                {
                    Cash_Department_Ref_ = long.Parse(Cash_Department_Ref);
                }

                long? Cash_Term_Ref_ = null;
                if (Cash_Term_Ref != "0")
                {
                    Cash_Term_Ref_ = long.Parse(Cash_Term_Ref);
                }

                long? Cash_Account_Ref_ = null;
                if (Cash_Account_Ref != "0")
                {
                    Cash_Account_Ref_ = long.Parse(Cash_Account_Ref);
                }

                long? Cash_Customer_Ref_ = null;
                if (Cash_Customer_Ref != "0")
                {
                    Cash_Customer_Ref_ = long.Parse(Cash_Customer_Ref);
                }

                // Payment type uses the empty string, not "0", as its no-filter value, and is
                // passed on as a string without parsing.
                string Cash_PaymentType_Ref_ = null;
                if (Cash_PaymentType_Ref != "")
                {
                    Cash_PaymentType_Ref_ = Cash_PaymentType_Ref;
                }

                DateTime? CashDtl_DateFrom_ = null;
                if (CashDtl_DateFrom != "")
                {
                    // The from-date is converted as a plain date, while the to-date below is set
                    // to 23:59:59.996 of its day, so rows at any time on the last day still fall
                    // inside the range.
                    CashDtl_DateFrom_ = GlobalFunctions.ConvertPersianDate(CashDtl_DateFrom);
                }

                DateTime? CashDtl_DateTo_ = null;
                if (CashDtl_DateTo != "")
                {
                    CashDtl_DateTo_ = GlobalFunctions.ConvertPersianDateTime(CashDtl_DateTo, 23, 59, 59, 996);
                }

                // Each end of the document-number range is optional independently; an empty string
                // leaves that end open.
                long? Cash_NumberFrom_ = null;
                if (Cash_NumberFrom != "")
                {
                    Cash_NumberFrom_ = long.Parse(Cash_NumberFrom);
                }

                long? Cash_NumberTo_ = null;
                if (Cash_NumberTo != "")
                {
                    Cash_NumberTo_ = long.Parse(Cash_NumberTo);
                }

                // The count query takes exactly the same filters as the page query at the next
                // step, so the page count matches the rows being paged.
                int pageCount = GlobalFunctions.GetPageCount(AccountReport.SelectAllAccountReportCount(CompanyID, BranchID, Cash_Department_Ref_, Cash_Term_Ref_, Cash_Account_Ref_, Cash_Customer_Ref_, Cash_PaymentType_Ref_, CashDtl_DateFrom_, CashDtl_DateTo_, Cash_NumberFrom_, Cash_NumberTo_), pageSize);
                // The order of these two clamps matters: with PageIndex 7 and pageCount 3 it
                // becomes 3, and with no rows (pageCount 0) it becomes 0 and then 1 at the next
                // check.
                if (PageIndex > pageCount)
                {
                    PageIndex = pageCount;
                }

                if (PageIndex <= 0)
                {
                    PageIndex = 1;
                }

                // Fetches only the clamped page, pageSize rows at most, using the same filters as
                // the count.
                myModel = AccountReport.SelectAllAccountReport(PageIndex, pageSize, CompanyID, BranchID, Cash_Department_Ref_, Cash_Term_Ref_, Cash_Account_Ref_, Cash_Customer_Ref_, Cash_PaymentType_Ref_, CashDtl_DateFrom_, CashDtl_DateTo_, Cash_NumberFrom_, Cash_NumberTo_);

                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = PageIndex;
            }
            catch (Exception ex)
            {
                // Only the message is kept; the partial view is still returned with whatever model
                // was loaded before the failure.
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchReport/Account/Data.cshtml", myModel);
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            // Starts empty so the view still renders if the payment-type query fails.
            List<Pub_PaymentType> myModel = new List<Pub_PaymentType>();

            // Passed to the view as received; only Data clamps page numbers.
            ViewBag.PageIndex = PageIndex;

            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(authCookie["CompanyID"]);
                    }
                }

                // Only the company ID from the cookie narrows this list; BranchID is not read in
                // this action.
                myModel = Pub_PaymentType.SelectAllPub_PaymentType(CompanyID, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/BranchReport/Account/Index.cshtml", myModel);
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Excel(string Cash_Department_Ref = "0", string Cash_Term_Ref = "0", string Cash_Account_Ref = "0", string Cash_Customer_Ref = "0", string Cash_PaymentType_Ref = "", string CashDtl_DateFrom = "", string CashDtl_DateTo = "", string Cash_NumberFrom = "", string Cash_NumberTo = "")
        {
            // Starts as an empty stream and is replaced by the converter's result on success; on
            // failure the action redirects instead of returning it.
            MemoryStream ms = new MemoryStream();
            try
            {
                long CompanyID = 0, BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(authCookie["CompanyID"]);
                    }
                    if (!String.IsNullOrEmpty(authCookie["BranchID"]))
                    {
                        BranchID = long.Parse(authCookie["BranchID"]);
                    }
                }

                long? Cash_Department_Ref_ = null;
                if (Cash_Department_Ref != "0")
                {
                    Cash_Department_Ref_ = long.Parse(Cash_Department_Ref);
                }

                long? Cash_Term_Ref_ = null;
                if (Cash_Term_Ref != "0")
                {
                    Cash_Term_Ref_ = long.Parse(Cash_Term_Ref);
                }

                long? Cash_Account_Ref_ = null;
                if (Cash_Account_Ref != "0")
                {
                    Cash_Account_Ref_ = long.Parse(Cash_Account_Ref);
                }

                long? Cash_Customer_Ref_ = null;
                if (Cash_Customer_Ref != "0")
                {
                    Cash_Customer_Ref_ = long.Parse(Cash_Customer_Ref);
                }

                string Cash_PaymentType_Ref_ = null;
                if (Cash_PaymentType_Ref != "")
                {
                    Cash_PaymentType_Ref_ = Cash_PaymentType_Ref;
                }

                DateTime? CashDtl_DateFrom_ = null;
                if (CashDtl_DateFrom != "")
                {
                    CashDtl_DateFrom_ = GlobalFunctions.ConvertPersianDate(CashDtl_DateFrom);
                }

                DateTime? CashDtl_DateTo_ = null;
                if (CashDtl_DateTo != "")
                {
                    CashDtl_DateTo_ = GlobalFunctions.ConvertPersianDateTime(CashDtl_DateTo, 23, 59, 59, 996);
                }

                long? Cash_NumberFrom_ = null;
                if (Cash_NumberFrom != "")
                {
                    Cash_NumberFrom_ = long.Parse(Cash_NumberFrom);
                }

                long? Cash_NumberTo_ = null;
                if (Cash_NumberTo != "")
                {
                    Cash_NumberTo_ = long.Parse(Cash_NumberTo);
                }

                // Page 1 with int.MaxValue as page size fetches every matching row in one call,
                // using the same filters as Data.
                DataTable dt = AccountReport.SelectAllAccountReportDT(1, int.MaxValue, CompanyID, BranchID, Cash_Department_Ref_, Cash_Term_Ref_, Cash_Account_Ref_, Cash_Customer_Ref_, Cash_PaymentType_Ref_, CashDtl_DateFrom_, CashDtl_DateTo_, Cash_NumberFrom_, Cash_NumberTo_);
                dt.TableName = "Account";
                // Adds a text column for the formatted date; rows whose CashDtl_Date is DBNull
                // leave this column empty.
                dt.Columns.Add("Date", Type.GetType("System.String"));
                foreach (DataRow row in dt.Rows)
                {
                    if (row["CashDtl_Date"] != DBNull.Value)
                    {
                        row["Date"] = GlobalFunctions.PersianDate(Convert.ToDateTime(row["CashDtl_Date"]));
                    }
                }

                // Define a NameValueCollection for header mapping
                NameValueCollection namedValues = new NameValueCollection();
                // Keys are DataTable column names and values are the header text for the sheet;
                // the key "Date" refers to the text column added above, not to the raw
                // CashDtl_Date.
                namedValues.Add("RowNumber", "ردیف");
                namedValues.Add("Department_Name", "دپارتمان");
                namedValues.Add("Term_Name", "ترم");
                namedValues.Add("Customer_Name", "طرف حساب");
                namedValues.Add("Account_Name", "حساب");
                namedValues.Add("Cash_Number", "شماره سند");
                namedValues.Add("Date", "تاریخ");
                namedValues.Add("PaymentType_Name", "نوع");
                namedValues.Add("Cash_Description", "شرح");
                namedValues.Add("Cash_Debt", "بدهکار");
                namedValues.Add("Cash_Demand", "بستانکار");
                namedValues.Add("Cash_Remain", "مانده");
                // The converter's stream replaces the empty one created at the start of the
                // action.
                ms = DataTableToExcel.Convert(dt, namedValues);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // Sends the user back to Index with the same query string, and the error message
                // stays in TempData for that next request.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // Returns the stream as a download named Account.xlsx with the given content type.
            return File(ms, "application/ms-excel", "Account.xlsx");
        }
    }
}
