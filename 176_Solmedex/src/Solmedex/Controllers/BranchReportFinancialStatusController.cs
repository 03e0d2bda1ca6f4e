/*
 * Produces a branch's financial statement for one customer, either as an HTML partial or as an
 * .xlsx download, and lists the branch's customers for the report page. Data and Excel read the
 * branch ID from the decrypted "Solmedex" cookie and map "0" department and term filters to null.
 * They parse the customer ID unconditionally and convert optional Persian dates to bounds before
 * calling a FinancialStatus query. Excel then adds a Persian-formatted Date column and pairs the
 * exported columns with header text. Errors go into TempData["Error"]; Data then returns an empty
 * list and Excel redirects to Index.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class BranchReportFinancialStatusController : Controller
    {
        /// <summary>
        /// The list is created before the try, so a parse or query error still yields the partial,
        /// bound to an empty list.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(
           string Customer_ID = "0",
           string Department_ID = "0",
           string Term_ID = "0",
           string BeginDate = "",
           string EndDate = ""
            )
        {
            List<FinancialStatus> Lst = new List<FinancialStatus>();

            try
            {
                // Only BranchID is read here; it stays 0 without the cookie or without a BranchID
                // value in it.
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Record = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(Record["BranchID"]))
                    {
                        BranchID = long.Parse(Record["BranchID"]);
                    }

                }

                // Department and term use "0" as no filter, which becomes null; other values must
                // parse as long.
                long? Department_IDX = null;
                if (Department_ID != "0")
                {
                    Department_IDX = long.Parse(Department_ID);
                }

                long? Term_IDX = null;
                if (Term_ID != "0")
                {
                    Term_IDX = long.Parse(Term_ID);
                }

                // Unlike the other filters, the customer ID is always parsed. The default "0"
                // reaches the query as 0 rather than null, and non-numeric text throws into the
                // catch.
                long Customer_IDX = long.Parse(Customer_ID);

                DateTime? BeginDateX = null;
                if (BeginDate != "")
                {
                    BeginDateX = GlobalFunctions.ConvertPersianDate(BeginDate);
                }

                DateTime? EndDateX = null;
                if (EndDate != "")
                {
                    // The end bound is requested at 23:59:59.996 of the chosen day so that whole
                    // day stays in the range; the begin bound carries no time part.
                    EndDateX = GlobalFunctions.ConvertPersianDateTime(EndDate, 23, 59, 59, 996);
                }

                Lst = FinancialStatus.SelectAllFinancialStatus(BranchID,
                    Customer_IDX, Department_IDX, Term_IDX,
                        BeginDateX, EndDateX);

            }
            catch (Exception ex)
            {
                // Only the exception message is kept, for the returned partial to show.
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchReport/FinancialStatus/Data.cshtml", Lst);
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // The branch's students, to pick the customer from.
            List<BranchCustomer> model = new List<BranchCustomer>();
            try
            {
                // Company and branch each default to 0 when the cookie or its key is missing.
                long CompanyID = 0, BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Record = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Record["CompanyID"])) CompanyID = long.Parse(Record["CompanyID"]);
                    if (!string.IsNullOrEmpty(Record["BranchID"])) BranchID = long.Parse(Record["BranchID"]);
                }
                int count = 0;
                // The first two arguments, 1 and int.MaxValue, ask for one page large enough for
                // all rows; count is passed by ref as the method signature requires.
                model = BranchCustomer.SelectAllBranchCustomer(1, int.MaxValue, ref count, CompanyID, BranchID, "", null, "1");
            }
            catch (Exception ex)
            {
                // On error the view still receives the empty list, so the page renders with no
                // customers to choose from.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/BranchReport/FinancialStatus/Index.cshtml", model);
        }

        /// <summary>
        /// The spreadsheet version of Data. A failure returns to the report page with its error
        /// instead of a file.
        /// CompanyID is read here but not passed to the query.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Excel(
           string Customer_ID = "0",
           string Department_ID = "0",
           string Term_ID = "0",
           string BeginDate = "",
           string EndDate = ""
            )
        {
            // Replaced by the converter's stream on success; on failure the catch redirects before
            // this stream could be returned.
            MemoryStream memoryStream = new MemoryStream();

            try
            {
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Record = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(Record["CompanyID"]))
                    {
                        CompanyID = long.Parse(Record["CompanyID"]);
                    }

                    if (!string.IsNullOrEmpty(Record["BranchID"]))
                    {
                        BranchID = long.Parse(Record["BranchID"]);
                    }
                }

                long? Department_IDX = null;
                if (Department_ID != "0")
                {
                    Department_IDX = long.Parse(Department_ID);
                }

                long? Term_IDX = null;
                if (Term_ID != "0")
                {
                    Term_IDX = long.Parse(Term_ID);
                }

                long Customer_IDX = long.Parse(Customer_ID);

                DateTime? BeginDateX = null;
                if (BeginDate != "")
                {
                    BeginDateX = GlobalFunctions.ConvertPersianDate(BeginDate);
                }

                DateTime? EndDateX = null;
                if (EndDate != "")
                {
                    EndDateX = GlobalFunctions.ConvertPersianDateTime(EndDate, 23, 59, 59, 996);
                }


                DataTable DT = FinancialStatus.SelectAllFinancialStatusDT(BranchID,
                    Customer_IDX, Department_IDX, Term_IDX,
                        BeginDateX, EndDateX);

                // Adds a string Date column for the Persian form of Status_Date; rows whose
                // Status_Date is null leave that cell null.
                DT.TableName = "FinancialStatus";
                DT.Columns.Add("Date", Type.GetType("System.String"));

                foreach (DataRow item in DT.Rows)
                {

                    if (item["Status_Date"] != DBNull.Value)
                    {
                        item["Date"] = GlobalFunctions.PersianDate(Convert.ToDateTime(item["Status_Date"]));
                    }
                }

                // Each entry pairs a DataTable column name with its header text. RowNumber and the
                // Status_ columns come from the query; Date comes from the loop above.
                NameValueCollection Columns = new NameValueCollection();
                Columns.Add("RowNumber", "ردیف");
                Columns.Add("Status_Number", "شماره");
                Columns.Add("Date", "تاریخ");
                Columns.Add("Status_Title", "نوع");

                Columns.Add("Status_Description", "شرح");
                Columns.Add("Status_Count", "تعداد");
                Columns.Add("Status_Fee", "مبلغ واحد");
                Columns.Add("Status_Debt", "بدهکاری");
                Columns.Add("Status_Demand", "بستانکاری");
                Columns.Add("Status_Remain", "مانده");

                memoryStream = DataTableToExcel.Convert(DT, Columns);

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // Goes back to Index with the original query string so the filters are kept;
                // TempData carries the message across that redirect.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }

            // Sends the converted stream as FinancialStatus.xlsx under the application/ms-excel
            // content type.
            return File(memoryStream, "application/ms-excel", "FinancialStatus.xlsx");
        }
    }
}
