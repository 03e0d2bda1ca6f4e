/*
 * Adds the cash workbook panel and the bank document index page to the same controller. The panel
 * follows the same steps as the bank one, but it always offers the import cheque workbooks. The
 * index page loads the lookup lists its form needs. Both read their IDs from the encrypted
 * Solmedex cookie and leave them at 0 when the cookie is missing. Both catch any exception into
 * TempData and still render their view.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using System.Web.Security;
using System.Data;
using Newtonsoft.Json;
using System.Net.Mail;
using System.Net.Mime;
using Stimulsoft.Report.Mvc;
using Stimulsoft.Report;
using Stimulsoft.Report.Export;
using System.Data.OleDb;
using System.Data.SqlClient;
using BotDetect.Web.Mvc;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    public partial class BranchDocumentController : Controller
    {
        #region درخواست چک
        /// <summary>
        /// The latest detail row's workbook decides the follow-up workbooks, and edit rights depend
        /// on the user's department and account. Unlike BankWorkBook, Cash_Kind is not checked
        /// here.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult CashWorkBook(long ID = 0)
        {
            BranchWorkBookModel model = new BranchWorkBookModel();

            ViewBag.MaxRow = 0;
            ViewBag.MaxRowID = 0;
            ViewBag.MaxWorkBookID = 0;

            ViewBag.DocumentID = ID;

            ViewBag.CanEdit = true;

            try
            {
                long CompanyID = 0, BranchID = 0, UserID = 0;

                HttpCookie cookie;
                cookie = Request.Cookies["Solmedex"];

                // Each ID is parsed only when it is present, so a cookie without UserID leaves it
                // at 0 for the detail query and the permission checks.
                if (Request.Cookies["Solmedex"] != null)
                {
                    var decodedValue = CookieSecurityProvider.Decrypt(cookie);
                    if (!string.IsNullOrEmpty(decodedValue["CompanyID"]))
                        CompanyID = long.Parse(decodedValue["CompanyID"]);

                    if (!string.IsNullOrEmpty(decodedValue["BranchID"]))
                        BranchID = long.Parse(decodedValue["BranchID"]);

                    if (!string.IsNullOrEmpty(decodedValue["UserID"]))
                        UserID = long.Parse(decodedValue["UserID"]);
                }

                {
                    model.Document = CashDocument.SelectCashDocument(ID);

                    // Details are read only for a stored document; a Cash_ID of 0 leaves the
                    // ViewBag defaults in place.
                    if (model.Document.Cash_ID > 0)
                    {
                        model.DetailsList = CashDetails.SelectAllCashDetails(ID, UserID);

                        if (model.DetailsList.Any())
                        {
                        // Example: rows 1, 2 and 5 give MaxRow 5, and that row's workbook and ID
                        // become the view's latest step.
                        var MaxRow = model.DetailsList.Max(x => x.CashDtl_Row);
                        var Det = model.DetailsList.Where(x => x.CashDtl_Row == MaxRow).FirstOrDefault();

                        var WorkBookID = Det.CashDtl_WorkBook_Ref;

                        ViewBag.MaxWorkBookID = WorkBookID;
                        ViewBag.MaxRow = MaxRow;
                        ViewBag.MaxRowID = Det.CashDtl_ID;

                        model.WorkBookList =
                           Csh_WorkBook.SelectAllCsh_WorkBookImportCheque(WorkBookID);
                        }
                    }

                    // Either permission check failing turns CanEdit off, while a null reference
                    // skips its check.
                    if (model.Document.Cash_Department_Ref != null)
                        if (!UserDepartments.ExistsUserDepartment(UserID, (long)model.Document.Cash_Department_Ref, BranchID))
                            ViewBag.CanEdit = false;

                    if (model.Document.CashDtl_Account_Ref != null)
                    {
                        if (!UserAccounts.ExistsUserAccount(UserID, (long)model.Document.CashDtl_Account_Ref, BranchID))
                            ViewBag.CanEdit = false;
                    }
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/Document/Cash/WorkBook.cshtml", model);
        }
        #endregion

        #region سند بانکی
        /// <summary>
        /// Loads banks, payment types, the user's accounts and reports for the bank document page.
        /// The account list is keyed by the logged-in user name, not by a user ID from the cookie.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Bank()
        {
            BranchCashDocumentModel model = new BranchCashDocumentModel();
            try
            {
                long BranchID = 0, CompanyID = 0;

                HttpCookie cookie;
                cookie = Request.Cookies["Solmedex"];

                if (Request.Cookies["Solmedex"] != null)
                {
                    var decodedValue = CookieSecurityProvider.Decrypt(cookie);
                    if (!string.IsNullOrEmpty(decodedValue["CompanyID"]))
                        CompanyID = long.Parse(decodedValue["CompanyID"]);

                    if (!string.IsNullOrEmpty(decodedValue["BranchID"]))
                        BranchID = long.Parse(decodedValue["BranchID"]);
                }

                // A missing cookie leaves both IDs at 0, so the lists are queried for company 0
                // and branch 0.
                model.BankList = Csh_Bank.SelectAllCsh_Bank(CompanyID, BranchID);
                model.PaymentTypeList = Pub_PaymentType.SelectAllPub_PaymentType(CompanyID, null);
                model.AccountList = Csh_Account.SelectUser_Accounts(CompanyID, BranchID, User.Identity.Name, -1, null);
                model.ReportList = Pub_Report.SelectAllPub_Report(CompanyID, BranchID, null, true);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Branch/Document/Bank/Index.cshtml", model);
        }
        #endregion
    }
}
