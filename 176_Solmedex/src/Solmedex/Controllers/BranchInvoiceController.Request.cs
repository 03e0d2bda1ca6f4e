/*
 * Serves the branch-role screens for a branch's orders and purchase documents: order details with
 * totals, deleting an order, the report list, and paged order and document grids. Every action
 * reads the branch, company and year IDs from the decrypted "Solmedex" cookie, where a missing
 * cookie or key leaves the ID at 0. The actions then query QuameTia with those IDs. Any exception
 * becomes TempData["Error"] while the action still returns its view or redirect, so the page shows
 * empty data and the message instead of failing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    public partial class BranchInvoiceController : Controller
    {
        [Authorize(Roles = "Branch")]
        public PartialViewResult RequestInfo(long ID = 0)
        {
            // ViewBag defaults are set before the try, so the view still receives numbers when a
            // lookup throws.
            ViewBag.Price = 0;
            ViewBag.Tax = 0;

            BranchEditOrderModel Item = new BranchEditOrderModel();
            try
            {
                Item.Order = QuameTia.Str_Order.SelectStr_Order(ID);
                Item.OrderDetailList = QuameTia.OrderDetails.SelectAllOrderDetails(ID);

                // Each line adds count times unit price, minus that line's discount, and the
                // discount is taken once per line; for example, count 2, price 100 and discount 10
                // gives 190.
                ViewBag.Price = Item.OrderDetailList.Sum(x => x.OrderDtl_Count * x.OrderDtl_UnitPrice - x.OrderDtl_Discount);
                // Tax is worked out on the undiscounted price, as percent divided by 100 for each
                // unit; for example, count 2, price 100 and tax 9 gives 2 * (100 * 9 / 100) = 18.
                ViewBag.Tax = Item.OrderDetailList.Sum(x => x.OrderDtl_Count * (x.OrderDtl_UnitPrice * x.OrderDtl_AddedTax / 100));
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Invoice/Request/Info.cshtml", Item);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult RequestDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // Both IDs stay 0 when the cookie or key is absent, and the lookups below then run
                // with 0; a non-numeric value makes long.Parse throw into the catch.
                long YearID = 0, BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(Cookie["YearID"]))
                        YearID = long.Parse(Cookie["YearID"]);
                    if (!String.IsNullOrEmpty(Cookie["BranchID"]))
                        BranchID = long.Parse(Cookie["BranchID"]);
                }
                QuameTia.Pub_Year Year = QuameTia.Pub_Year.SelectPub_Year(YearID);
                // A closed fiscal year blocks every delete, so this check runs before any order
                // lookup.
                if (Year.Year_StorageEnd)
                {
                    TempData["Error"] = "امکان حذف به دلیل بسته شدن سال مالی وجود ندارد";
                }
                else
                {
                    QuameTia.Pub_Branch Branch = QuameTia.Pub_Branch.SelectPub_Branch(BranchID);
                    // Ownership is checked by fetching the whole order list of this branch's
                    // customer for the year as one page whose size equals the count, then looking
                    // for ID in it. An order that belongs to another customer or year gets the
                    // not-found error.
                    int OrderCount = Convert.ToInt32(QuameTia.Orders.SelectAllOrdersCount(null, YearID, Branch.Branch_Customer_Ref));
                    // The OrderCount <= 0 test short-circuits, so no page is fetched when the
                    // branch has no orders.
                    if (OrderCount <= 0 || !QuameTia.Orders.SelectAllOrders(1, OrderCount, null, YearID, Branch.Branch_Customer_Ref).Any(x => x.Order_ID == ID))
                        TempData["Error"] = "سفارش مورد نظر یافت نشد";
                    else if (QuameTia.Str_Order.CanDeleteStr_Order(ID))
                    {
                        QuameTia.Str_Order.DeleteStr_Order(ID);
                        TempData["Message"] = "اطلاعات حذف شد";
                    }
                    else TempData["Error"] = "امکان حذف سفارش به دلیل صدور فاکتور فروش وجود ندارد";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // The caller's returnUrl is used only when it is local; otherwise, including when it
            // is empty, the redirect goes to RequestList.
            if (!Url.IsLocalUrl(returnUrl))
                returnUrl = Url.Action("RequestList");
            return Redirect(returnUrl);
        }

        [Authorize(Roles = "Branch")]
        public ActionResult RequestList(long ID = 0)
        {
            List<QuameTia.Pub_Report> Items = new List<QuameTia.Pub_Report>();
            try
            {
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(Cookie["CompanyID"]))
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(Cookie["BranchID"]))
                        BranchID = long.Parse(Cookie["BranchID"]);
                }
                // Reports are filtered by the company and branch from the cookie, with null and
                // true passed unchanged.
                Items = QuameTia.Pub_Report.SelectAllPub_Report(CompanyID, BranchID, null, true);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Invoice/Request/List.cshtml", Items);
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult RequestData(string PageIndex = "1")
        {
            // Zero defaults let the grid render when parsing or a lookup fails before the real
            // values are assigned.
            ViewBag.OrderID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            List<QuameTia.Orders> Items = new List<QuameTia.Orders>();
            try
            {
                long BranchID = 0, YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(Cookie["BranchID"]))
                        BranchID = long.Parse(Cookie["BranchID"]);
                    if (!String.IsNullOrEmpty(Cookie["YearID"]))
                        YearID = long.Parse(Cookie["YearID"]);
                }
                QuameTia.Pub_Branch Branch = QuameTia.Pub_Branch.SelectPub_Branch(BranchID);

                // A non-numeric PageIndex throws here, so the catch leaves Items empty and all
                // paging values at 0.
                int _PageIndex = int.Parse(PageIndex);
                // The page count comes from the order total for the branch's customer in the
                // cookie year, divided by the controller's pageSize through GetPageCount.
                int pageCount = QuameTia.GlobalFunctions.GetPageCount(QuameTia.Orders.SelectAllOrdersCount(null, YearID, Branch.Branch_Customer_Ref), pageSize);
                // The index is clamped down first and then raised to 1. With 5 pages, "7" becomes
                // 5; with 0 pages, it drops to 0 and then becomes 1.
                if (_PageIndex > pageCount)
                    _PageIndex = pageCount;
                if (_PageIndex <= 0)
                    _PageIndex = 1;
                Items = QuameTia.Orders.SelectAllOrders(_PageIndex, pageSize, null, YearID, Branch.Branch_Customer_Ref);
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = _PageIndex;
                // The first order's ID on the page is passed on, or 0 for an empty page.
                ViewBag.OrderID = Items.Count > 0 ? Items.First().Order_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Invoice/Request/Data.cshtml", Items);
        }

        [Authorize(Roles = "Branch")]
        public ActionResult RequestPurchase(long ID = 0)
        {
            BranchPurchaseModel Item = new BranchPurchaseModel();
            try
            {
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(Cookie["CompanyID"]))
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(Cookie["BranchID"]))
                        BranchID = long.Parse(Cookie["BranchID"]);
                }
                // The purchase screen needs the branch's storages and the company/branch report
                // list, both keyed from the cookie.
                Item.StorageList = QuameTia.Str_Storage.SelectAllStr_Storage(BranchID, null);
                Item.ReportList = QuameTia.Pub_Report.SelectAllPub_Report(CompanyID, BranchID, null, true);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Invoice/Request/Purchase/Index.cshtml", Item);
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult RequestPurchaseData(string PageIndex = "1")
        {
            List<QuameTia.Documents> Items = new List<QuameTia.Documents>();
            try
            {
                long BranchID = 0, YearID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(Cookie["BranchID"]))
                        BranchID = long.Parse(Cookie["BranchID"]);
                    if (!String.IsNullOrEmpty(Cookie["CompanyID"]))
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(Cookie["YearID"]))
                        YearID = long.Parse(Cookie["YearID"]);
                }
                // Two branches are loaded: the company's default branch supplies the document
                // owner ID, and the current branch supplies the customer reference that filters
                // the documents.
                QuameTia.Pub_Branch Branch = QuameTia.Pub_Branch.SelectPub_BranchDefault(CompanyID), CurrentBranch = QuameTia.Pub_Branch.SelectPub_Branch(BranchID);

                int _PageIndex = int.Parse(PageIndex);
                // The count and page queries get the same arguments, including the constant 3, so
                // the page count matches the rows that can be paged.
                int pageCount = QuameTia.GlobalFunctions.GetPageCount(QuameTia.Documents.SelectAllDocumentsCount(Branch.Branch_ID, true, CurrentBranch.Branch_Customer_Ref, YearID, null, 3), pageSize);
                // The same clamping as in RequestData applies, so an index past the end shows the
                // last page and an empty result shows page 1.
                if (_PageIndex > pageCount)
                    _PageIndex = pageCount;
                if (_PageIndex <= 0)
                    _PageIndex = 1;
                Items = QuameTia.Documents.SelectAllDocuments(_PageIndex, pageSize, Branch.Branch_ID, true, CurrentBranch.Branch_Customer_Ref, YearID, null, 3);
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = _PageIndex;
                // The first document's ID is exposed for the view, or 0 when the page has no
                // documents.
                ViewBag.DocumentID = Items.Count > 0 ? Items.First().Document_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Invoice/Request/Purchase/Data.cshtml", Items);
        }
    }
}
