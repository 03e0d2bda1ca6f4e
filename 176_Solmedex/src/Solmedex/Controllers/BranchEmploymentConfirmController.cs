/*
 * Serves the branch-role employment-confirm page. Index renders the shell view with the requested
 * page index, and Customer returns a paged, filtered partial list of branch customers. Customer
 * reads the branch and company IDs from the encrypted "Solmedex" cookie, normalizes the keyword
 * and queries one page. If the requested page is past the end, it queries the last page again.
 * Errors are caught and passed on through TempData, and the partial view is still rendered.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class BranchEmploymentConfirmController : Controller
    {
        /// <summary>
        /// Rows per page, used by both queries and by the page-count calculation.
        /// </summary>
        int pageSize = 10;
        
        #region Employment Confirm
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            ViewBag.PageIndex = PageIndex;
            return View("~/Views/Branch/EmploymentConfirm/Index.cshtml");
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult Customer(int PageIndex = 1, string Keyword = "", string CustomerGroupID = "0", string OrderColumn = "BranchCustomer.Customer_ID Desc")
        {
            List<BranchCustomer> list = new List<BranchCustomer>();
            ViewBag.Keyword = Keyword;
            ViewBag.CustomerGroupID = CustomerGroupID;
            // Defaults are set before the try block so the view still has values if anything below
            // throws.
            ViewBag.PageCount = (0);
            ViewBag.PageIndex = 0;
            ViewBag.OrderColumn = OrderColumn;
            ViewBag.CustomerID = "0";
            try
            {
                // Both IDs stay 0 when the cookie or its entries are missing, and that 0 is passed
                // to the query unchanged.
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                }
                // Digits are converted to English first, then Arabic letter forms to Persian,
                // before the keyword reaches the query.
                string PersianKeyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
                long? CustomerGroup_ID = null;
                // "0" means no group filter. Any other non-numeric value makes long.Parse throw,
                // which lands in the catch.
                if (CustomerGroupID != "0")
                {
                    CustomerGroup_ID = long.Parse(CustomerGroupID);
                }


                if (PageIndex <= 0)
                {
                    PageIndex = 1;
                }
                int rowsCount = 0;
                list = BranchCustomer.SelectAllBranchCustomer(PageIndex, pageSize,
                     ref rowsCount, CompanyID, BranchID, PersianKeyword,
                        true,
                        "2",
                        CustomerGroup_ID: CustomerGroup_ID, OrderColumn: OrderColumn);
                var PageCount = GlobalFunctions.GetPageCount(rowsCount, pageSize);
                // For PageIndex 5 with PageCount 3, page 3 is fetched instead. A PageCount of 0
                // (no rows) skips this and keeps the empty list.
                if (PageIndex > PageCount && PageCount > 0)
                {
                    PageIndex = PageCount;
                    list = BranchCustomer.SelectAllBranchCustomer(PageIndex, pageSize,
                     ref rowsCount, CompanyID, BranchID, PersianKeyword,
                        true,
                        "2",
                        CustomerGroup_ID: CustomerGroup_ID, OrderColumn: OrderColumn);
                }
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = PageIndex;
                // The first customer's ID seeds the view's selection, or 0 when the page is empty.
                ViewBag.CustomerID = list.Count > 0 ? list.First().Customer_ID : 0;
            }
            catch (Exception ex)
            {
                // Only the message is kept, and the list returned is whatever was assigned before
                // the failure.
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/EmploymentConfirm/Customer.cshtml", list);
        }
        #endregion
    }
}
