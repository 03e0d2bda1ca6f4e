/*
 * Serves a paged, filtered report of accounting entries to users in the Company role, and exports
 * the same filtered set as a spreadsheet. Index returns the page shell with a starting page index.
 * Data parses the filter strings into nullable values, asks AccountingReport for a row count and
 * then for one page of rows, and returns a partial view. Excel fetches every matching row as a
 * DataTable, adds display columns and passes the table to DataTableToExcel. Data and Excel both
 * read the year from the encrypted "Solmedex" cookie, and use 0 when the cookie or its YearID
 * value is absent or empty.
 */
using Solmedex.Models;
using QuameTia;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyReportAccountingFloatingController : Controller
    {
        /// <summary>
        /// Rows per page, used by Data for both the page count and the page query; Excel does not
        /// use it.
        /// </summary>
        int pageSize = 10;

        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1, string Document_Branch_Ref="0", string Tafsily_Code = "", string Document_DateFrom = "", string Document_DateTo = "", string Document_Begin = "", string Document_Finish = "", string Document_ProfitLoss = "")
        {
            // Starts as an empty list so the view still receives a model when anything below
            // throws.
            var c = new List<AccountingReport>();
            // The raw filter strings are passed back to the view unparsed, alongside the results.
            ViewBag.Document_Branch_Ref = Document_Branch_Ref;
            ViewBag.Tafsily_Code = Tafsily_Code;
            ViewBag.Document_DateFrom = Document_DateFrom;
            ViewBag.Document_DateTo = Document_DateTo;
            ViewBag.Document_Begin = Document_Begin;
            ViewBag.Document_Finish = Document_Finish;
            ViewBag.Document_ProfitLoss = Document_ProfitLoss;
            // These remain 0 when an exception is caught, because they are only overwritten after
            // both queries succeed.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long YearID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie CookieSolmedex = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(CookieSolmedex["YearID"]))
                    {
                        YearID = long.Parse(CookieSolmedex["YearID"]);
                    }
                }

                // A branch of "0" and an empty string for the other filters mean no filter and
                // become null. Any other text that is not a valid number makes long.Parse throw,
                // which ends in the catch below.
                long? Document_Branch_Ref_VL = null; if (Document_Branch_Ref != "0") { Document_Branch_Ref_VL = long.Parse(Document_Branch_Ref); }
                long? Tafsily_Code_VL = null; if (Tafsily_Code != "") { Tafsily_Code_VL = long.Parse(Tafsily_Code); }
                DateTime? Document_DateFrom_VL = null; if (Document_DateFrom != "") { Document_DateFrom_VL = QuameTia.GlobalFunctions.ConvertPersianDate(Document_DateFrom); }
                // The end date is set to 23:59:59.996 of that day, so entries made later on the
                // final day still fall inside the range.
                DateTime? Document_DateTo_VL = null; if (Document_DateTo != "") { Document_DateTo_VL = QuameTia.GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996); }
                // Each flag is true only for the exact text "on"; an empty or any other value
                // gives false.
                bool Begin_VL = Document_Begin == "on";
                bool Finish_VL = Document_Finish == "on";
                bool ProfitLoss_VL = Document_ProfitLoss == "on";

                int pageIndex = PageIndex;
                int pageCount = QuameTia.GlobalFunctions.GetPageCount(AccountingReport.SelectAllAccountingFloatingCount(YearID, Document_Branch_Ref_VL, Tafsily_Code_VL, Document_DateFrom_VL, Document_DateTo_VL, Begin_VL, Finish_VL, ProfitLoss_VL), pageSize);
                // Clamps the requested page into range. If GetPageCount gives 3 pages, a PageIndex
                // of 7 becomes 3. If it gives 0 pages, the first clamp sets 0 and the second
                // raises it to 1.
                if (pageIndex > pageCount) { pageIndex = pageCount; }
                if (pageIndex <= 0) { pageIndex = 1; }

                c = AccountingReport.SelectAllAccountingFloating(pageIndex, pageSize, YearID, Document_Branch_Ref_VL, Tafsily_Code_VL, Document_DateFrom_VL, Document_DateTo_VL, Begin_VL, Finish_VL, ProfitLoss_VL);
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
            }
            catch (Exception ea)
            {
                // The error message goes to TempData and the partial view is still returned with
                // the empty list.
                TempData["Error"] = ea.Message;
            }

            return PartialView("~/Views/CompanyReport/AccountingFloating/Data.cshtml", c);
        }

        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            // Index only passes the starting page to its view; this action loads no rows itself.
            ViewBag.PageIndex = PageIndex;
            return View("~/Views/CompanyReport/AccountingFloating/Index.cshtml");
        }

        [Authorize(Roles = "Company")]
        public ActionResult Excel(string Document_Branch_Ref = "0", string Tafsily_Code = "", string Document_DateFrom = "", string Document_DateTo = "", string Document_Begin = "", string Document_Finish = "", string Document_ProfitLoss = "")
        {
            var ms = new MemoryStream();
            try
            {
                long YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie CookieSolmedex = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(CookieSolmedex["YearID"]))
                    {
                        YearID = long.Parse(CookieSolmedex["YearID"]);
                    }
                }

                long? Document_Branch_Ref_VL = null; if (Document_Branch_Ref != "0") { Document_Branch_Ref_VL = long.Parse(Document_Branch_Ref); }
                long? Tafsily_Code_VL = null; if (Tafsily_Code != "") { Tafsily_Code_VL = long.Parse(Tafsily_Code); }
                DateTime? Document_DateFrom_VL = null; if (Document_DateFrom != "") { Document_DateFrom_VL = QuameTia.GlobalFunctions.ConvertPersianDate(Document_DateFrom); }
                DateTime? Document_DateTo_VL = null; if (Document_DateTo != "") { Document_DateTo_VL = QuameTia.GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996); }
                bool Begin_VL = Document_Begin == "on";
                bool Finish_VL = Document_Finish == "on";
                bool ProfitLoss_VL = Document_ProfitLoss == "on";


                // Page 1 with int.MaxValue as the page size requests every matching row in a
                // single call.
                DataTable dt = AccountingReport.SelectAllAccountingFloatingDT(1, int.MaxValue, YearID, Document_Branch_Ref_VL, Tafsily_Code_VL, Document_DateFrom_VL, Document_DateTo_VL, Begin_VL, Finish_VL, ProfitLoss_VL);
                dt.TableName = "Floating";
                // The added columns start as DBNull, so Date and DtlDate stay empty wherever the
                // source date is null.
                dt.Columns.Add("Date", System.Type.GetType("System.String"));
                dt.Columns.Add("DtlDate", System.Type.GetType("System.String"));
                dt.Columns.Add("Debt", System.Type.GetType("System.Decimal"));
                dt.Columns.Add("Demand", System.Type.GetType("System.Decimal"));
                foreach (DataRow dr in dt.Rows)
                {

                    if (dr["Document_Date"] != DBNull.Value) { dr["Date"] = QuameTia.GlobalFunctions.PersianDate(Convert.ToDateTime(dr["Document_Date"])); }
                    if (dr["DocumentDtl_Date"] != DBNull.Value) { dr["DtlDate"] = QuameTia.GlobalFunctions.PersianDate(Convert.ToDateTime(dr["DocumentDtl_Date"])); }
                    // Splits the signed DocumentDtl_Price into two non-negative columns. For
                    // example, 150 gives Debt 150 and Demand 0, -40 gives Debt 0 and Demand 40,
                    // and 0 gives 0 in both.
                    dr["Debt"] = (Convert.ToDecimal(dr["DocumentDtl_Price"]) > 0 ? Convert.ToDecimal(dr["DocumentDtl_Price"]) : 0);
                    dr["Demand"] = (Convert.ToDecimal(dr["DocumentDtl_Price"]) < 0 ? Convert.ToDecimal(dr["DocumentDtl_Price"]) * -1 : 0);
                }


                // Pairs DataTable column names with the Persian headings that are passed to
                // DataTableToExcel together with the table.
                var CN = new System.Collections.Specialized.NameValueCollection();
                CN.Add("Document_Number", "شماره سند");
                CN.Add("Date", "تاریخ");
                CN.Add("Debt", "بدهکار");
                CN.Add("Demand", "بستانکار");
                CN.Add("DocumentDtl_Des", "شرح");
                CN.Add("DocumentDtl_Number", "شماره آرتیکل");
                CN.Add("DtlDate", "تاریخ آرتیکل");
                CN.Add("Coding_CodeColl", "کل");
                CN.Add("Coding_CodeMoin", "معین");
                CN.Add("Coding_CodeJoz1", "جزء");
                CN.Add("Coding_CodeJoz2", "تفصیلی 1");
                CN.Add("Coding_CodeJoz3", "تفصیلی 2");
                CN.Add("Coding_CodeJoz4", "تفصیلی 3");
                CN.Add("Tafsily_Code", "تفصیلی 4");

                ms = DataTableToExcel.Convert(dt, CN);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // The current query string is appended to the Index URL, so the filter values come
                // back on the redirect.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // An exception anywhere above is shown on the report page, and no file is sent.
            return File(ms, "application/ms-excel", "Floating.xlsx");
        }

    }
}
