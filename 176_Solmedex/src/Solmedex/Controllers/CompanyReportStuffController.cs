/*
 * Serves a stock report for users in the Company role. Index returns the page shell, Data returns
 * one page of StuffStock rows as a partial view, and Excel exports every matching row as an xlsx
 * download. Data and Excel read CompanyID and YearID from the encrypted request cookie. They turn
 * the same string filters into nullable values, where "0" or an empty date means no filter, and
 * pass them to StuffStock queries. Data first asks for the row count, clamps the page index to it,
 * then fetches that page. Errors in either action are reported through TempData["Error"].
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Mvc;
using QuameTia;
namespace Solmedex.Controllers
{
    public class CompanyReportStuffController : Controller
    {
        /// <summary>
        /// Rows per page for Data only; Excel ignores it and fetches everything.
        /// </summary>
        int pageSize = 10;

        // GET: /CompanyReportStuff/
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1, string Stuff_Branch_Ref = "0", string Document_Storage_Ref = "0", string Stuff_StuffGroup_Ref = "0", string DocumentDtl_Stuff_Ref = "0", string Document_Customer_Ref = "0", string Document_DateFrom = "",
        string Document_DateTo = "", string Stuff_Archive = "0", string Stuff_Flow = "0", string Stuff_Stock = "0")
        {
            // Starts empty so that, if anything below throws, the partial view still gets a list
            // and renders no rows.
            List<StuffStock> listStuffStock = new List<StuffStock>();
            // The raw filter strings go back to the view unchanged, including the "0" and empty
            // defaults.
            ViewBag.Stuff_Branch_Ref = Stuff_Branch_Ref;
            ViewBag.Stuff_StuffGroup_Ref = Stuff_StuffGroup_Ref;
            ViewBag.DocumentDtl_Stuff_Ref = DocumentDtl_Stuff_Ref;
            ViewBag.Document_Customer_Ref = Document_Customer_Ref;
            ViewBag.Document_Storage_Ref = Document_Storage_Ref;
            ViewBag.Document_DateFrom = Document_DateFrom;
            ViewBag.Document_DateTo = Document_DateTo;
            ViewBag.Stuff_Archive = Stuff_Archive;
            ViewBag.Stuff_Flow = Stuff_Flow;
            ViewBag.Stuff_Stock = Stuff_Stock;

            // Preset to 0 so the view has defined paging values even when the try block fails
            // before they are set at the end.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // Both stay 0 when the cookie is missing or a key is empty, and the queries then
                // run with 0 for company and year.
                long CompanyID = 0;
                long YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie curCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(curCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(curCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(curCookie["YearID"]))
                    {
                        YearID = long.Parse(curCookie["YearID"]);
                    }
                }

                // Each id filter keeps "0" as null, meaning no filter. Any other text must parse
                // as a long, or a FormatException lands in the catch and the user sees its
                // message.
                long? Stuff_Branch_Ref_local = null;
                if (Stuff_Branch_Ref != "0")
                {
                    Stuff_Branch_Ref_local = long.Parse(Stuff_Branch_Ref);
                }
                long? Document_Storage_Ref_local = null;
                if (Document_Storage_Ref != "0")
                {
                    Document_Storage_Ref_local = long.Parse(Document_Storage_Ref);
                }
                long? Stuff_StuffGroup_Ref_local = null;
                if (Stuff_StuffGroup_Ref != "0")
                {
                    Stuff_StuffGroup_Ref_local = long.Parse(Stuff_StuffGroup_Ref);
                }
                long? DocumentDtl_Stuff_Ref_local = null;
                if (DocumentDtl_Stuff_Ref != "0")
                {
                    DocumentDtl_Stuff_Ref_local = long.Parse(DocumentDtl_Stuff_Ref);
                }
                long? Document_Customer_Ref_local = null;
                if (Document_Customer_Ref != "0")
                {
                    Document_Customer_Ref_local = long.Parse(Document_Customer_Ref);
                }
                DateTime? Document_DateFrom_local = null;
                if (Document_DateFrom != "")
                {
                    Document_DateFrom_local = GlobalFunctions.ConvertPersianDate(Document_DateFrom);
                }
                DateTime? Document_DateTo_local = null;
                if (Document_DateTo != "")
                {
                    // The end date is pushed to 23:59:59.996 of that day so records dated on the
                    // last day still fall within the range, while the start date keeps its time at
                    // the start of the day.
                    Document_DateTo_local = GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);
                }
                // Three-way flags: "0" gives null (no filter), "true" gives true, and any other
                // text, such as "false", gives false.
                bool? Stuff_Archive_local = null;
                if (Stuff_Archive != "0")
                {
                    Stuff_Archive_local = Stuff_Archive == "true";
                }
                bool? Stuff_Flow_local = null;
                if (Stuff_Flow != "0")
                {
                    Stuff_Flow_local = Stuff_Flow == "true";
                }
                bool? Stuff_Stock_local = null;
                if (Stuff_Stock != "0")
                {
                    Stuff_Stock_local = Stuff_Stock == "true";
                }

                // The count query gets exactly the same filters as the page query below, so the
                // page count matches the rows that can actually be paged.
                int PageCount = GlobalFunctions.GetPageCount(StuffStock.SelectAllStuffStockCount(CompanyID, YearID, Stuff_Branch_Ref_local,
                Document_Storage_Ref_local, Stuff_StuffGroup_Ref_local, DocumentDtl_Stuff_Ref_local, Document_Customer_Ref_local,
                Document_DateFrom_local, Document_DateTo_local, Stuff_Archive_local,
                Stuff_Flow_local, Stuff_Stock_local), pageSize);
                // The upper clamp must run before the lower one. For example, PageIndex 7 with
                // PageCount 3 becomes 3. With no matching rows, PageCount 0 first drops the index
                // to 0, and the next check lifts it to 1.
                if (PageIndex > PageCount)
                {
                    PageIndex = PageCount;
                }
                if (PageIndex <= 0)
                {
                    PageIndex = 1;
                }
                listStuffStock = StuffStock.SelectAllStuffStock(PageIndex, pageSize, CompanyID, YearID, Stuff_Branch_Ref_local,
                Document_Storage_Ref_local, Stuff_StuffGroup_Ref_local, DocumentDtl_Stuff_Ref_local, Document_Customer_Ref_local,
                Document_DateFrom_local, Document_DateTo_local, Stuff_Archive_local,
                Stuff_Flow_local, Stuff_Stock_local);

                // Set only after both queries succeed, so a failure leaves the zeros from above.
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = PageIndex;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // An explicit path is needed because the view lives under CompanyReport/Stuff rather
            // than a folder named after this controller.
            return PartialView("~/Views/CompanyReport/Stuff/Data.cshtml", listStuffStock);
        }

        /// <summary>
        /// Only returns the page shell. The rows are loaded separately through Data.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/CompanyReport/Stuff/Index.cshtml");
        }

        [Authorize(Roles = "Company")]
        public ActionResult Excel(string Stuff_Branch_Ref = "0", string Document_Storage_Ref = "0", string Stuff_StuffGroup_Ref = "0", string DocumentDtl_Stuff_Ref = "0", string Document_Customer_Ref = "0", string Document_DateFrom = "",
        string Document_DateTo = "", string Stuff_Archive = "0", string Stuff_Flow = "0", string Stuff_Stock = "0")
        {
            // Replaced by the converter's stream on success. It is only returned if the try block
            // completes.
            MemoryStream ms = new MemoryStream();

            try
            {

                // Same cookie and filter parsing as in Data, so an export matches what the report
                // pages show for the same query string.
                long CompanyID = 0;
                long YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie curCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(curCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(curCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(curCookie["YearID"]))
                    {
                        YearID = long.Parse(curCookie["YearID"]);
                    }
                }

                long? Stuff_Branch_Ref_local = null;
                if (Stuff_Branch_Ref != "0")
                {
                    Stuff_Branch_Ref_local = long.Parse(Stuff_Branch_Ref);
                }
                long? Document_Storage_Ref_local = null;
                if (Document_Storage_Ref != "0")
                {
                    Document_Storage_Ref_local = long.Parse(Document_Storage_Ref);
                }
                long? Stuff_StuffGroup_Ref_local = null;
                if (Stuff_StuffGroup_Ref != "0")
                {
                    Stuff_StuffGroup_Ref_local = long.Parse(Stuff_StuffGroup_Ref);
                }
                long? DocumentDtl_Stuff_Ref_local = null;
                if (DocumentDtl_Stuff_Ref != "0")
                {
                    DocumentDtl_Stuff_Ref_local = long.Parse(DocumentDtl_Stuff_Ref);
                }
                long? Document_Customer_Ref_local = null;
                if (Document_Customer_Ref != "0")
                {
                    Document_Customer_Ref_local = long.Parse(Document_Customer_Ref);
                }
                DateTime? Document_DateFrom_local = null;
                if (Document_DateFrom != "")
                {
                    Document_DateFrom_local = GlobalFunctions.ConvertPersianDate(Document_DateFrom);
                }
                DateTime? Document_DateTo_local = null;
                if (Document_DateTo != "")
                {
                    Document_DateTo_local = GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);
                }
                bool? Stuff_Archive_local = null;
                if (Stuff_Archive != "0")
                {
                    Stuff_Archive_local = Stuff_Archive == "true";
                }
                bool? Stuff_Flow_local = null;
                if (Stuff_Flow != "0")
                {
                    Stuff_Flow_local = Stuff_Flow == "true";
                }
                bool? Stuff_Stock_local = null;
                if (Stuff_Stock != "0")
                {
                    Stuff_Stock_local = Stuff_Stock == "true";
                }

                // Page 1 with int.MaxValue as the page size fetches every matching row in one
                // call, returned as a DataTable for the converter.
                DataTable dt = StuffStock.SelectAllStuffStockDT(1, int.MaxValue, CompanyID, YearID, Stuff_Branch_Ref_local,
                Document_Storage_Ref_local, Stuff_StuffGroup_Ref_local, DocumentDtl_Stuff_Ref_local, Document_Customer_Ref_local,
                Document_DateFrom_local, Document_DateTo_local, Stuff_Archive_local,
                Stuff_Flow_local, Stuff_Stock_local);
                // Names the table before it is handed to the converter.
                dt.TableName = "Stock";

                // Maps DataTable column names to the Persian header captions for the sheet. Seven
                // columns are mapped, from code and name through the opening, bought, sold and
                // ordered counts to the remaining stock.
                var NVC = new System.Collections.Specialized.NameValueCollection();
                NVC.Add("Stuff_Code", "کد");
                NVC.Add("Stuff_Name", "نام");
                NVC.Add("FirstStockCount", "موجودی اولیه");
                NVC.Add("BoughtCount", "خرید");
                NVC.Add("SaleCount", "فروش");
                NVC.Add("OrderCount", "سفارش");
                NVC.Add("StuffRemaind", "موجودی");

                // DataTableToExcel.Convert builds the workbook from the table and the caption map.
                ms = DataTableToExcel.Convert(dt, NVC);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // The original query string is appended so Index reopens with the same filters
                // that were used for the failed export.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }

            // On any failure above, the catch returns to the report page with the error instead of a
            // Stock.xlsx download.
            return File(ms, "application/ms-excel", "Stock.xlsx");
        }


    }
}
