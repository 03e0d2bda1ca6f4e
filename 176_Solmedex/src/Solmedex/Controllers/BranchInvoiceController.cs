/*
 * MVC actions for users in the Branch role that serve the branch invoice pages: an index page, a
 * paged partial list of documents, and the sale and purchase entry forms. Each action reads the
 * company, branch and year IDs from the encrypted "Solmedex" cookie. Each ID stays 0 when the
 * cookie or its key is missing, and the lookups still run with that 0. Every action catches any
 * exception, stores its message in TempData["Error"] and still returns its view with whatever data
 * was filled in before the failure.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    public partial class BranchInvoiceController : Controller
    {
        /// <summary>
        /// ID goes only to ViewBag.KindID here. It is the document kind that Data later filters on.
        /// The view always renders, with an empty model if a lookup throws.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(long ID = 0)
        {
            BranchSalaryModel Model = new BranchSalaryModel();
            ViewBag.KindID = ID;
            try
            {
                long BranchID = 0;
                long CompanyID = 0;
                // A non-numeric cookie value makes long.Parse throw, so none of the three lists is
                // loaded and the error message is shown instead.
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie MyCookie;
                    MyCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(MyCookie["CompanyID"]))
                        CompanyID = long.Parse(MyCookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(MyCookie["BranchID"]))
                        BranchID = long.Parse(MyCookie["BranchID"]);

                }
                Model.PaymentTypeList = QuameTia.Pub_PaymentType.SelectAllPub_PaymentType(CompanyID, false);
                // Accounts are limited to those returned for the signed-in user's name, not all
                // branch accounts.
                Model.AccountList = QuameTia.Csh_Account.SelectUser_Accounts(CompanyID, BranchID, User.Identity.Name, null, false);
                Model.ReportList = QuameTia.Pub_Report.SelectAllPub_Report(CompanyID, BranchID, null, true);
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return View("~/Views/Branch/Invoice/Index.cshtml", Model);

        }
        /// <summary>
        /// Filters arrive as strings where exactly "0" means no filter and becomes null. Any other
        /// value must parse as a long, or the catch returns an empty list.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(long ID = 0, string PageIndex = "1", string StorageID = "0", string DepartmentID = "0", string TermID = "0", string CustomerID = "0")
        {
            List<QuameTia.Documents> Documents = new List<QuameTia.Documents>();
            ViewBag.DepartmentID = DepartmentID;
            ViewBag.TermID = TermID;
            ViewBag.CustomerID = CustomerID;
            ViewBag.KindID = ID;
            ViewBag.StorageID = StorageID;
            // These defaults are set before the try so the partial view has paging values even
            // when the query fails.
            ViewBag.DocumentID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long BranchID = 0, YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie MyCookie;
                    MyCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(MyCookie["BranchID"]))
                        BranchID = long.Parse(MyCookie["BranchID"]);
                    if (!string.IsNullOrEmpty(MyCookie["YearID"]))
                        YearID = long.Parse(MyCookie["YearID"]);

                }
                long? StorageIDValue = null;
                long? DepartmentIDValue = null;
                long? TermIDValue = null;
                long? CustomerIDValue = null;

                if (StorageID != "0")
                    StorageIDValue = long.Parse(StorageID);
                if (DepartmentID != "0")
                    DepartmentIDValue = long.Parse(DepartmentID);
                if (TermID != "0")
                    TermIDValue = long.Parse(TermID);
                if (CustomerID != "0")
                    CustomerIDValue = long.Parse(CustomerID);
                // A page index that is not a number throws here, before any query runs.
                int PI = int.Parse(PageIndex);
                int PageC = GlobalFunctions.GetPageCount(QuameTia.Documents.SelectAllDocumentsCount(BranchID, true, CustomerIDValue, YearID, StorageIDValue, ID, null, DepartmentIDValue, TermIDValue), pageSize);
                // The upper clamp runs before the lower one, so PI ends at 1 or more even when
                // PageC is 0. For example, PageIndex "7" with 3 pages gives 3, and with 0 pages it
                // gives 0 and then 1.
                if (PI > PageC)
                    PI = PageC;
                if (PI <= 0)
                    PI = 1;
                // The same filter arguments as the count query must be passed here, in the same
                // order, or the page count and page contents disagree.
                Documents = QuameTia.Documents.SelectAllDocuments(PI, pageSize, BranchID, true, CustomerIDValue, YearID, StorageIDValue, ID, null, DepartmentIDValue, TermIDValue);
                // Prices come from a separate query for each document, one extra call per row on
                // the page. The result overwrites the final, paid and remaining amounts.
                foreach (var Document in Documents)
                {
                    var Prices = QuameTia.Documents.SelectDocumentPrices(Document.Document_ID);
                    Document.Document_FinalPrice = Prices.Document_FinalPrice;
                    Document.Document_Paid = Prices.Document_Paid;
                    Document.Document_Remain = Prices.Document_Remain;
                }

                ViewBag.PageCount = PageC;
                ViewBag.PageIndex = PI;
                // The first document on the page is the preselected one, and 0 means the page is
                // empty.
                ViewBag.DocumentID = Documents.Count > 0 ? Documents.First().Document_ID : 0;
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return PartialView("~/Views/Branch/Invoice/Data.cshtml", Documents);
        }
        /// <summary>
        /// Sale offers only payment types with kind 0 or above, while Purchase keeps those below 1.
        /// So kind 0 appears on both forms.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Sale()
        {
            BranchSalaryModel Model = new BranchSalaryModel();
            // Tax defaults to 0 so the view has a value if the branch lookup fails.
            ViewBag.Tax = 0;
            try
            {
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie MyCookie;
                    MyCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(MyCookie["CompanyID"]))
                        CompanyID = long.Parse(MyCookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(MyCookie["BranchID"]))
                        BranchID = long.Parse(MyCookie["BranchID"]);

                }
                Model.PaymentTypeList = QuameTia.Pub_PaymentType.SelectAllPub_PaymentType(CompanyID, false).Where(x => x.PaymentType_Kind >= 0).ToList();
                Model.AccountList = QuameTia.Csh_Account.SelectUser_Accounts(CompanyID, BranchID, User.Identity.Name, null, false);
                QuameTia.Pub_Branch Branch = QuameTia.Pub_Branch.SelectPub_Branch(BranchID);
                // The branch tax rate is passed to the view for computing invoice totals.
                ViewBag.Tax = Branch.Branch_Tax;                

            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return View("~/Views/Branch/Invoice/Sale.cshtml", Model);
        }
        /// <summary>
        /// Purchase loads the same data as Sale, differing only in the payment-type filter and the
        /// view returned.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Purchase()
        {
            BranchSalaryModel Model = new BranchSalaryModel();
            ViewBag.Tax = 0;
            try
            {

                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie MyCookie;
                    MyCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(MyCookie["CompanyID"]))
                        CompanyID = long.Parse(MyCookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(MyCookie["BranchID"]))
                        BranchID = long.Parse(MyCookie["BranchID"]);

                }
                Model.PaymentTypeList = QuameTia.Pub_PaymentType.SelectAllPub_PaymentType(CompanyID, false).Where(x => x.PaymentType_Kind <1).ToList();
                Model.AccountList = QuameTia.Csh_Account.SelectUser_Accounts(CompanyID, BranchID, User.Identity.Name, null, false);
                QuameTia.Pub_Branch Branch = QuameTia.Pub_Branch.SelectPub_Branch(BranchID);
                // Like Sale, the tax comes from the branch stored in the cookie. With BranchID 0
                // the lookup is made for ID 0.
                ViewBag.Tax = Branch.Branch_Tax;

            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return View("~/Views/Branch/Invoice/Purchase.cshtml", Model);
        }

    }
}
