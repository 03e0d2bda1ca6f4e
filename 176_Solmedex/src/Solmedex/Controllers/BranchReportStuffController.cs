/*
 * Serves a branch-only stock report, both as a paged partial view and as an Excel download. Data
 * and Excel turn the same string query values into nullable filters, where "0" or an empty string
 * means no filter. Both read branch, company and year IDs from the decrypted "Solmedex" cookie.
 * Data first asks StuffStock for the row count to size and clamp the page, then fetches that page;
 * Excel fetches every row at once and converts the table with Persian column headers. Index only
 * returns the shell view, and both data actions catch any exception and put its message in
 * TempData["Error"].
 */
using QuameTia;
using System;
using System.Web;
using System.Web.Mvc;
using System.Collections.Specialized;
using System.IO;

namespace Solmedex.Controllers
{
    public class BranchReportStuffController : Controller
    {
        /// <summary>
        /// Rows per page for Data; both the page count and the page query use it, so the two stay
        /// in step.
        /// </summary>
        private int pageSize = 10;
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string Document_Storage_Ref = "0", string Stuff_StuffGroup_Ref = "0", string DocumentDtl_Stuff_Ref = "0"
            , string Document_Customer_Ref = "0", string Document_DateFrom = "", string Document_DateTo = "", string Stuff_Archive = "0", string Stuff_Flow = "0", string Stuff_Stock = "0")
        {
            // Starts empty so the view still gets a list when any step below throws.
            var model = new System.Collections.Generic.List<StuffStock>();
            // Echoes every raw filter back to the view so it can rebuild the same query for
            // another page or for the Excel link.
            ViewBag.Stuff_StuffGroup_Ref = Stuff_StuffGroup_Ref;
            ViewBag.DocumentDtl_Stuff_Ref = DocumentDtl_Stuff_Ref;
            ViewBag.Document_Customer_Ref = Document_Customer_Ref;
            ViewBag.Document_Storage_Ref = Document_Storage_Ref;
            ViewBag.Document_DateFrom = Document_DateFrom;
            ViewBag.Document_DateTo = Document_DateTo;
            ViewBag.Stuff_Archive = Stuff_Archive;
            ViewBag.Stuff_Flow = Stuff_Flow;
            ViewBag.Stuff_Stock = Stuff_Stock;
            // These zeros remain if the try block fails, so the view receives no page info
            // alongside the error.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // Each ID stays 0 when the cookie or its key is missing; a non-numeric value makes
                // long.Parse throw, which lands in the catch.
                long BranchID = 0;
                long CompanyID = 0;
                long YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(cookie["YearID"]))
                        YearID = long.Parse(cookie["YearID"]);
                }
                // The string "0" is the no-filter sentinel and becomes null; any other value must
                // parse as a long.
                long? _Document_Storage_Ref = null;
                if (Document_Storage_Ref != "0")
                    _Document_Storage_Ref = long.Parse(Document_Storage_Ref);
                long? _Stuff_StuffGroup_Ref = null;
                if (Stuff_StuffGroup_Ref != "0")
                    _Stuff_StuffGroup_Ref = long.Parse(Stuff_StuffGroup_Ref);
                long? _DocumentDtl_Stuff_Ref = null;
                if (DocumentDtl_Stuff_Ref != "0")
                    _DocumentDtl_Stuff_Ref = long.Parse(DocumentDtl_Stuff_Ref);
                long? _Document_Customer_Ref = null;
                if (Document_Customer_Ref != "0")
                    _Document_Customer_Ref = long.Parse(Document_Customer_Ref);

                // An empty string means no lower date bound; otherwise the text goes through
                // GlobalFunctions.ConvertPersianDate.
                DateTime? _Document_DateFrom = null;
                if (Document_DateFrom != "")
                    _Document_DateFrom = GlobalFunctions.ConvertPersianDate(Document_DateFrom);
                // The upper bound is built with the extra time parts 23, 59, 59, 996, placing it
                // late in the given day rather than at its start.
                DateTime? _Document_DateTo = null;
                if (Document_DateTo != "")
                    _Document_DateTo = GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);

                // Three-state flag: "0" gives null (no filter), "true" gives true, and any other
                // text gives false, so both "false" and "True" yield false.
                bool? _Stuff_Archive = null;
                if (Stuff_Archive != "0")
                    _Stuff_Archive = Stuff_Archive=="true";
                
                bool? _Stuff_Flow = null;
                if (Stuff_Flow != "0")
                    _Stuff_Flow = Stuff_Flow == "true";

                bool? _Stuff_Stock = null;
                if (Stuff_Stock != "0")
                    _Stuff_Stock = Stuff_Stock == "true";

                // Counts matching rows with exactly the same filters as the page query, then
                // converts that count into pages of pageSize.
                int PageCount = GlobalFunctions.GetPageCount(StuffStock.SelectAllStuffStockCount(CompanyID, YearID, BranchID, _Document_Storage_Ref,
                    _Stuff_StuffGroup_Ref, _DocumentDtl_Stuff_Ref, _Document_Customer_Ref, _Document_DateFrom, _Document_DateTo, _Stuff_Archive, _Stuff_Flow, _Stuff_Stock), pageSize);
                // Clamp order matters: with PageIndex 7 and PageCount 3 the index becomes 3. With
                // no rows, PageCount is 0, the first step gives 0 and the second raises it to 1,
                // so the query never asks for page 0.
                if (PageIndex > PageCount)
                    PageIndex = PageCount;
                if (PageIndex <= 0)
                    PageIndex = 1;

                model = StuffStock.SelectAllStuffStock(PageIndex, pageSize, CompanyID, YearID, BranchID, _Document_Storage_Ref,
                    _Stuff_StuffGroup_Ref, _DocumentDtl_Stuff_Ref, _Document_Customer_Ref, _Document_DateFrom, _Document_DateTo, _Stuff_Archive, _Stuff_Flow, _Stuff_Stock);

                // Set only after both queries succeed, replacing the zero defaults.
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = PageIndex;
            }
            catch (Exception exp)
            {
                // The partial view is still returned, with whatever model was assigned before the
                // failure.
                TempData["Error"] = exp.Message;
            }
            // An explicit view path is needed because the views live under BranchReport/Stuff, not
            // under a folder named after this controller.
            return PartialView("~/Views/BranchReport/Stuff/Data.cshtml", model);
        }
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/BranchReport/Stuff/Index.cshtml");
        }
        [Authorize(Roles = "Branch")]
        public ActionResult Excel(string Document_Storage_Ref = "0", string Stuff_StuffGroup_Ref = "0", string DocumentDtl_Stuff_Ref = "0"
            , string Document_Customer_Ref = "0", string Document_DateFrom = "", string Document_DateTo = "", string Stuff_Archive = "0", string Stuff_Flow = "0", string Stuff_Stock = "0")
        {
            // Declared outside the try so the final File call can reach it.
            var mem = new MemoryStream();
            try
            {
                long BranchID = 0;
                long CompanyID = 0;
                long YearID = 0;
                // Same cookie and filter parsing as Data; a change in one should be mirrored in
                // the other so the export matches the screen.
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(cookie["YearID"]))
                        YearID = long.Parse(cookie["YearID"]);
                }
                long? _Document_Storage_Ref = null;
                if (Document_Storage_Ref != "0")
                    _Document_Storage_Ref = long.Parse(Document_Storage_Ref);
                long? _Stuff_StuffGroup_Ref = null;
                if (Stuff_StuffGroup_Ref != "0")
                    _Stuff_StuffGroup_Ref = long.Parse(Stuff_StuffGroup_Ref);
                long? _DocumentDtl_Stuff_Ref = null;
                if (DocumentDtl_Stuff_Ref != "0")
                    _DocumentDtl_Stuff_Ref = long.Parse(DocumentDtl_Stuff_Ref);
                long? _Document_Customer_Ref = null;
                if (Document_Customer_Ref != "0")
                    _Document_Customer_Ref = long.Parse(Document_Customer_Ref);

                DateTime? _Document_DateFrom = null;
                if (Document_DateFrom != "")
                    _Document_DateFrom = GlobalFunctions.ConvertPersianDate(Document_DateFrom);
                DateTime? _Document_DateTo = null;
                if (Document_DateTo != "")
                    _Document_DateTo = GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);

                bool? _Stuff_Archive = null;
                if (Stuff_Archive != "0")
                    _Stuff_Archive = Stuff_Archive == "true";

                bool? _Stuff_Flow = null;
                if (Stuff_Flow != "0")
                    _Stuff_Flow = Stuff_Flow == "true";

                bool? _Stuff_Stock = null;
                if (Stuff_Stock != "0")
                    _Stuff_Stock = Stuff_Stock == "true";

                // Asking for page 1 with int.MaxValue rows requests the whole filtered set in one
                // call, returned as a DataTable instead of the list Data uses.
                var dt = StuffStock.SelectAllStuffStockDT(1, int.MaxValue, CompanyID, YearID, BranchID, _Document_Storage_Ref,
                    _Stuff_StuffGroup_Ref, _DocumentDtl_Stuff_Ref, _Document_Customer_Ref, _Document_DateFrom, _Document_DateTo, _Stuff_Archive, _Stuff_Flow, _Stuff_Stock);
                // The table is named before DataTableToExcel.Convert receives it.
                dt.TableName = "Stock";
                // Maps each source column name to the Persian header passed to
                // DataTableToExcel.Convert along with the table.
                var format = new NameValueCollection();
                format.Add("Stuff_Code", "کد");
                format.Add("Stuff_Name", "نام");
                format.Add("FirstStockCount", "موجودی اولیه");
                format.Add("BoughtCount", "خرید");
                format.Add("SaleCount", "فروش");
                format.Add("OrderCount", "سفارش");
                format.Add("StuffRemaind", "موجودی");
                mem = DataTableToExcel.Convert(dt, format);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // Sends the user back to Index with the original query string appended, so the
                // filters survive the redirect.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // If anything above threw, the report page shows the error instead of a Stock.xlsx.
            return File(mem, "application/ms-excel", "Stock.xlsx");
        }
    }
}
