/*
 * Serves a branch user's sales orders and opening-stock views, with branch, year and company read
 * from the decrypted session cookie. IsBranchOrder confirms that an order ID is among the current
 * branch and year's orders before OrderInfo shows it or OrderDelete removes it. OrderList renders
 * the page shell with the branch's reports, and OrderData fills it one clamped page at a time.
 * StockData loads the year's first stock document for the stock page that Stock renders.
 */
using QuameTia;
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
        #region اطلاعات

        #region فاکتور فروش

        /// <summary>
        /// ViewBag values are set to 0 before anything can fail. An order outside the current
        /// branch and year returns the empty model, so its data is never loaded.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult OrderInfo(long ID = 0)
        {
            BranchEditOrderModel model = new BranchEditOrderModel();
            ViewBag.Price = 0;
            ViewBag.Tax = 0;
            ViewBag.OrderID = ID;
            try
            {
                if (!IsBranchOrder(ID))
                {
                    return PartialView("~/Views/Branch/Invoice/Order/Info.cshtml", model);
                }
                model.Order = Str_Order.SelectStr_Order(ID);
                model.OrderDetailList = OrderDetails.SelectAllOrderDetails(ID);
                model.Prices = Orders.SelectOrderPrices(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Invoice/Order/Info.cshtml", model);
        }

        /// <summary>
        /// A deletion must pass three checks in order: the year's storage is still open, the order
        /// belongs to the branch and year, and CanDeleteStr_Order allows it. An order from
        /// elsewhere redirects with no message at all.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult OrderDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                long yearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var token = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(token["YearID"]))
                    {
                        yearID = long.Parse(token["YearID"]);
                    }
                }
                // When Year_StorageEnd is set, deletion stops here, before ownership or
                // deletability is checked.
                if (Pub_Year.SelectPub_Year(yearID).Year_StorageEnd)
                {
                    TempData["Error"] = "امکان حذف به دلیل بسته شدن سال مالی وجود ندارد";
                    return Redirect(GetOrderDeleteReturnUrl(returnUrl));
                }
                if (!IsBranchOrder(ID))
                {
                    return Redirect(GetOrderDeleteReturnUrl(returnUrl));
                }
                if (Str_Order.CanDeleteStr_Order(ID))
                {
                    Str_Order.DeleteStr_Order(ID);
                    TempData["Message"] = "اطلاعات حذف شد";
                }
                else
                {
                    TempData["Error"] = "امکان حذف سفارش به دلیل صدور فاکتور فروش وجود ندارد";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(GetOrderDeleteReturnUrl(returnUrl));
        }

        /// <summary>
        /// Only local URLs are followed. An absolute URL to another host, or an empty one, falls
        /// back to the OrderList action.
        /// </summary>
        private string GetOrderDeleteReturnUrl(string returnUrl)
        {
            return Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("OrderList");
        }

        /// <summary>
        /// Counts all orders of the branch and year with every filter null, then fetches them as
        /// page 1 with a page size equal to that count and looks for the ID. With 250 orders, page
        /// 1 of size 250 holds every order. With none, the count is 0 and the second query is
        /// skipped, so the result is false.
        /// </summary>
        private bool IsBranchOrder(long orderID)
        {
            long branchID = 0, yearID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var token = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(token["BranchID"]))
                {
                    branchID = long.Parse(token["BranchID"]);
                }
                if (!string.IsNullOrEmpty(token["YearID"]))
                {
                    yearID = long.Parse(token["YearID"]);
                }
            }
            int count = Orders.SelectAllOrdersCount(branchID, yearID, null, null, null);
            return count > 0 && Orders.SelectAllOrders(1, count, branchID, yearID, null, null, null).Any(o => o.Order_ID == orderID);
        }

        /// <summary>
        /// Renders the list page with the company's and branch's reports; the order rows themselves
        /// come from OrderData.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult OrderList(long ID = 0)
        {
            List<Pub_Report> list = new List<Pub_Report>();
            try
            {
                long branchID = 0, companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var token = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(token["CompanyID"]))
                    {
                        companyID = long.Parse(token["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(token["BranchID"]))
                    {
                        branchID = long.Parse(token["BranchID"]);
                    }
                }
                list = Pub_Report.SelectAllPub_Report(companyID, branchID, null, true);
               
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Invoice/Order/List.cshtml", list);
        }

        /// <summary>
        /// Each filter posted as "0" means no filter and is passed as null; any other value must
        /// parse as a long.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult OrderData(string PageIndex = "1", string DepartmentID = "0", string TermID = "0", string CustomerID = "0")
        {
            List<Orders> list = new List<Orders>();
            ViewBag.DepartmentID = DepartmentID;
            ViewBag.TermID = TermID;
            ViewBag.CustomerID = CustomerID;
            ViewBag.OrderID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long branchID = 0, yearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var token = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(token["BranchID"]))
                    {
                        branchID = long.Parse(token["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(token["YearID"]))
                    {
                        yearID = long.Parse(token["YearID"]);
                    }
                }
                long? departmentID = null, termID = null;
                long? customerID = null;
                if (DepartmentID != "0")
                {
                    departmentID = long.Parse(DepartmentID);
                }
                if (TermID != "0")
                {
                    termID = long.Parse(TermID);
                }
                if (CustomerID != "0")
                {
                    customerID = long.Parse(CustomerID);
                }
                int pageIndex = int.Parse(PageIndex);
                int pageCount = GlobalFunctions.GetPageCount(Orders.SelectAllOrdersCount(branchID, yearID, customerID, departmentID, termID), pageSize);
                // The clamps run in this order on purpose. An index past the last page drops to
                // the last page, and anything at or below 0 then becomes 1. "7" with 3 pages gives
                // 3. With no orders pageCount is 0, so the first clamp sets 0 and the second turns
                // it into 1.
                if (pageIndex > pageCount)
                {
                    pageIndex = pageCount;
                }
                if (pageIndex <= 0)
                {
                    pageIndex = 1;
                }
                list = Orders.SelectAllOrders(pageIndex, pageSize, branchID, yearID, customerID, departmentID, termID);
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
                // The first order on the page is preselected for the view, and 0 is used when the
                // page is empty.
                ViewBag.OrderID = list.Count <= 0 ? 0 : list.First().Order_ID;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Invoice/Order/Data.cshtml", list);
        }

        #endregion

        #region انبارگردانی

        /// <summary>
        /// Finds the year's first stock document for ID and loads its detail rows. FirstYear is
        /// true only when the current year is the company's first year. On any exception the view
        /// gets an empty list with Document_ID 0.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult StockData(long ID = 0)
        {
            List<DocumentDetails> list = new List<DocumentDetails>();
            ViewBag.Document_ID = 0;
            ViewBag.FirstYear = false;
            try
            {
                long yearID = 0, companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var token = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(token["YearID"]))
                    {
                        yearID = long.Parse(token["YearID"]);
                    }
                    if (!string.IsNullOrEmpty(token["CompanyID"]))
                    {
                        companyID = long.Parse(token["CompanyID"]);
                    }
                }
                long documentID = Str_Document.SelectStr_DocumentFirstStock(yearID, ID).Document_ID;
                list = DocumentDetails.SelectAllDocumentDetails(documentID);
                ViewBag.Document_ID = documentID;
                ViewBag.FirstYear = Pub_Year.SelectPub_YearFirst(companyID).Year_ID == yearID ? true : false;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Invoice/Stock/Data.cshtml", list);
        }

        /// <summary>
        /// Renders the stock page shell, with FirstYear left false; the rows and the first-year
        /// flag arrive through StockData.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Stock(long ID = 0)
        {
            ViewBag.FirstYear = false;
            try
            {
                long yearID = 0, companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var token = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(token["YearID"]))
                    {
                        yearID = long.Parse(token["YearID"]);
                    }
                    if (!string.IsNullOrEmpty(token["CompanyID"]))
                    {
                        companyID = long.Parse(token["CompanyID"]);
                    }
                };
                
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Invoice/Stock/Index.cshtml");
        }

        #endregion

        #endregion


    
    }
}
