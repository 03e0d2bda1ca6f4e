/*
 * Serves one branch report in two forms, a paged partial view and an Excel download, plus a shell
 * page. Both data actions read the branch and year IDs from the decrypted "Solmedex" cookie and
 * turn the optional form filters into nullable or boolean values. They pass the same filters to
 * AccountingReport queries. Data counts the matches to clamp the page index before fetching one
 * page, while Excel fetches every match as a DataTable and adds display columns before conversion.
 * Failures are reported through TempData["Error"].
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class BranchReportAccountingFloatingController : Controller
    {
        /// <summary>
        /// Ten rows per page for Data; Excel ignores this and fetches all rows.
        /// </summary>
        private int pageSize = 10;

        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string Tafsily_Code = "", string Document_DateFrom = "", string Document_DateTo = "", string Document_Begin = "", string Document_Finish = "", string Document_ProfitLoss = "")
        {
            List<AccountingReport> Model = new List<AccountingReport>();
            ViewBag.Tafsily_Code = Tafsily_Code;
            ViewBag.Document_DateFrom = Document_DateFrom;
            ViewBag.Document_DateTo = Document_DateTo;
            ViewBag.Document_Begin = Document_Begin;
            ViewBag.Document_Finish = Document_Finish;
            ViewBag.Document_ProfitLoss = Document_ProfitLoss;

            // These defaults reach the view unchanged if anything below throws, so it sees zero
            // pages.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long BranchID = 0;
                long YearID = 0;


                // Without the cookie, or with empty entries, BranchID and YearID stay 0 and the
                // queries run with those zeros.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie UserCookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(UserCookies["BranchID"]))
                        BranchID = long.Parse(UserCookies["BranchID"]);

                    if (!string.IsNullOrEmpty(UserCookies["YearID"]))
                        YearID = long.Parse(UserCookies["YearID"]);
                }

                long? _Tafsily_Code = null;
                // An empty code means no filter (null). A non-numeric code makes long.Parse throw,
                // and the catch leaves an empty model.
                if (Tafsily_Code != "")
                    _Tafsily_Code = long.Parse(Tafsily_Code);

                DateTime? _Document_DateFrom = null;
                if (Document_DateFrom != "")
                    _Document_DateFrom = GlobalFunctions.ConvertPersianDate(Document_DateFrom);

                DateTime? _Document_DateTo = null;
                if (Document_DateTo != "")
                    _Document_DateTo = GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);

                // HTML checkboxes post "on" when ticked and nothing when unticked, so any other
                // value counts as false.
                bool _Document_Begin = Document_Begin == "on" ? true : false;
                bool _Document_Finish = Document_Finish == "on" ? true : false;
                bool _Document_ProfitLoss = Document_ProfitLoss == "on" ? true : false;

                int _PageIndex = PageIndex;

                // The count takes exactly the same filters as the page query, so the page count
                // matches the rows that can be paged.
                int PageCount = GlobalFunctions.GetPageCount(AccountingReport.SelectAllAccountingFloatingCount(YearID,
                    BranchID, _Tafsily_Code, _Document_DateFrom, _Document_DateTo, _Document_Begin, _Document_Finish,
                    _Document_ProfitLoss), pageSize);

                // The index is clamped to the last page first and then raised to 1. For example,
                // PageIndex 7 with 3 pages becomes 3, and a PageCount of 0 gives 0 and then 1, so
                // the query never asks for page 0.
                if (_PageIndex > PageCount)
                    _PageIndex = PageCount;

                if (_PageIndex <= 0)
                    _PageIndex = 1;

                Model = AccountingReport.SelectAllAccountingFloating(_PageIndex, pageSize, YearID, BranchID, _Tafsily_Code, _Document_DateFrom, _Document_DateTo, _Document_Begin, _Document_Finish, _Document_ProfitLoss);

                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = _PageIndex;
            }
            catch (Exception ex)
            {
                // On failure the model stays an empty list and the counters stay 0; the message is
                // handed to the view through TempData.
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchReport/AccountingFloating/Data.cshtml", Model);
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            // Only the page index is passed here; the filtered rows are loaded separately through
            // Data.
            ViewBag.PageIndex = PageIndex;
            return View("~/Views/BranchReport/AccountingFloating/Index.cshtml");
        }
        [Authorize(Roles = "Branch")]
        public ActionResult Excel(string Tafsily_Code = "", string Document_DateFrom = "", string Document_DateTo = "", string Document_Begin = "", string Document_Finish = "", string Document_ProfitLoss = "")
        {
            MemoryStream stream = new MemoryStream();
            try
            {

                long BranchID = 0;
                long YearID = 0;


                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie UserCookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(UserCookies["BranchID"]))
                        BranchID = long.Parse(UserCookies["BranchID"]);

                    if (!string.IsNullOrEmpty(UserCookies["YearID"]))
                        YearID = long.Parse(UserCookies["YearID"]);
                }
                long? _Tafsily_Code = null;
                if (Tafsily_Code != "")
                    _Tafsily_Code = long.Parse(Tafsily_Code);

                DateTime? _Document_DateFrom = null;
                if (Document_DateFrom != "")
                    _Document_DateFrom = GlobalFunctions.ConvertPersianDate(Document_DateFrom);

                DateTime? _Document_DateTo = null;
                if (Document_DateTo != "")
                    _Document_DateTo = GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);

                bool _Document_Begin = Document_Begin == "on" ? true : false;
                bool _Document_Finish = Document_Finish == "on" ? true : false;
                bool _Document_ProfitLoss = Document_ProfitLoss == "on" ? true : false;


                // Page 1 with int.MaxValue as the page size asks for every matching row in a
                // single page.
                DataTable Data = AccountingReport.SelectAllAccountingFloatingDT(1, int.MaxValue, YearID,
                    BranchID, _Tafsily_Code, _Document_DateFrom, _Document_DateTo, _Document_Begin, _Document_Finish,
                    _Document_ProfitLoss);


                Data.TableName = "Floating";

                // These derived columns are added after the fill and set row by row below; the
                // type names resolve to string and decimal.
                Data.Columns.Add("Date", System.Type.GetType("System.String"));
                Data.Columns.Add("DtlDate", System.Type.GetType("System.String"));
                Data.Columns.Add("Debt", System.Type.GetType("System.Decimal"));
                Data.Columns.Add("Demand", System.Type.GetType("System.Decimal"));

                foreach (DataRow DR in Data.Rows)
                {
                    // A null date leaves the display column as DBNull rather than failing.
                    if (DR["Document_Date"] != DBNull.Value)
                        DR["Date"] = GlobalFunctions.PersianDate(Convert.ToDateTime(DR["Document_Date"]));

                    if (DR["DocumentDtl_Date"] != DBNull.Value)
                        DR["DtlDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(DR["DocumentDtl_Date"]));

                    // The signed price is split into two non-negative columns. For example, 400
                    // gives Debt 400 and Demand 0, -250 gives Debt 0 and Demand 250, and 0 gives 0
                    // in both. A DBNull price makes Convert.ToDecimal throw, which leads to the
                    // catch.
                    DR["Debt"] = (Convert.ToDecimal(DR["DocumentDtl_Price"]) > 0 ? Convert.ToDecimal(DR["DocumentDtl_Price"]) : 0);
                    DR["Demand"] = (Convert.ToDecimal(DR["DocumentDtl_Price"]) < 0 ? Convert.ToDecimal(DR["DocumentDtl_Price"]) * -1 : 0);
                }



                // Each key is a DataTable column name and each value is the header caption handed
                // to the converter with the table.
                System.Collections.Specialized.NameValueCollection Col = new System.Collections.Specialized.NameValueCollection();
                Col.Add("Document_Number", "شماره سند");
                Col.Add("Date", "تاریخ");
                Col.Add("Debt", "بدهکار");
                Col.Add("Demand", "بستانکار");
                Col.Add("DocumentDtl_Des", "شرح");
                Col.Add("DocumentDtl_Number", "شماره آرتیکل");
                Col.Add("DtlDate", "تاریخ آرتیکل");
                Col.Add("Coding_CodeColl", "کل");
                Col.Add("Coding_CodeMoin", "معین");
                Col.Add("Coding_CodeJoz1", "جزء");
                Col.Add("Coding_CodeJoz2", "تفصیلی 1");
                Col.Add("Coding_CodeJoz3", "تفصیلی 2");
                Col.Add("Coding_CodeJoz4", "تفصیلی 3");
                Col.Add("Tafsily_Code", "تفصیلی 4");
                stream = DataTableToExcel.Convert(Data, Col);

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // The user goes back to Index with the same query string, so the filters stay in
                // the URL. The error message reaches that next request through TempData.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // The stream produced by the converter is sent as a download named Floating.xlsx.
            return File(stream, "application/ms-excel", "Floating.xlsx");
        }
    }
}
