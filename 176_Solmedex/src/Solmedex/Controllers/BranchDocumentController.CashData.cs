/*
 * Serves a filtered, paged list of cash documents for the branch area as a partial view. CashData
 * reads the branch and user from an encrypted cookie and turns "0" query values into null filters.
 * ReportType chooses which CashDocument query fills the model, and the "1" report also loads price
 * totals. Paging and ViewBag state are written back for the view, and any failure is reported
 * through TempData instead of being thrown.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

using QuameTia;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;

namespace Solmedex.Controllers
{
    public partial class BranchDocumentController : Controller
    {

        #region صندوق ها
        [Authorize(Roles = "Branch")]
        public PartialViewResult CashData(string PageIndex = "1", string DepartmentID = "0", string TermID = "0", string PaymentTypeID = "0", string ReportType = "0", string AccountID = "0", string CustomerID = "0", string Keyword = "")
        {
            BranchCashDataModel Model = new BranchCashDataModel();
            ViewBag.AccountName = "صندوق ها";
            ViewBag.DepartmentID = DepartmentID;
            ViewBag.TermID = TermID;
            ViewBag.PaymentTypeID = PaymentTypeID;
            ViewBag.ReportType = ReportType;
            ViewBag.AccountID = AccountID;
            ViewBag.CustomerID = CustomerID;
            ViewBag.Keyword = Keyword;

            // These defaults are set before the try block, so the view still gets numeric paging
            // and total values when parsing or a query fails, or when ReportType matches no case.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            ViewBag.DocumentID = 0;
            ViewBag.Cash = 0;
            ViewBag.Pay = 0;
            ViewBag.Cheque = 0;
            ViewBag.TotalCash = 0;
            ViewBag.TotalPay = 0;
            ViewBag.TotalCheque = 0;
            try
            {
                // Branch and user are taken only from the decrypted cookie, not from the request
                // parameters. Each stays 0 when the cookie or its key is missing.
                long BranchID = 0, UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                    {
                        BranchID = long.Parse(Cookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(Cookie["UserID"]))
                    {
                        UserID = long.Parse(Cookie["UserID"]);
                    }
                }
                // The string "0" means no filter and becomes null. Any other value must parse as a
                // long; otherwise long.Parse throws, and the catch block reports it.
                long? DepID = null, AccID = null, CusID = null, TerID = null, PayTypeID = null;
                string KeyWord = null;
                if (DepartmentID != "0")
                {
                    DepID = long.Parse(DepartmentID);
                }
                if (AccountID != "0")
                {
                    AccID = long.Parse(AccountID);
                }
                if (CustomerID != "0")
                {
                    CusID = long.Parse(CustomerID);
                }
                if (TermID != "0")
                {
                    TerID = long.Parse(TermID);
                }
                if (PaymentTypeID != "0")
                {
                    PayTypeID = long.Parse(PaymentTypeID);
                }
                if (AccID != null)
                {
                    ViewBag.AccountName = Csh_Account.SelectCsh_Account(AccID.Value).Account_Name;
                }
                if (Keyword != "")
                {
                    // Digits are converted to English numerals and Arabic characters to Persian
                    // ones before the keyword is used as a search term. An empty keyword stays
                    // null.
                    KeyWord = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
                }
                int pgCnt = 0;
                int pgIndx = int.Parse(PageIndex);
                // A page index of zero or less is raised to 1. A non-numeric PageIndex throws and
                // goes to the catch block.
                if (pgIndx <= 0)
                {
                    pgIndx = 1;
                }
                int Count = 0;
                switch (ReportType)
                {
                    case "2":
                        Model.CashDocumentList = CashDocument.SelectAllCashDocument(pgIndx, pageSize, ref Count, BranchID, DepID, TerID, AccID, PayTypeID, CusID, null, true, null, UserID, KeyWord);
                        pgCnt = GlobalFunctions.GetPageCount(Count, pageSize);
                        // If the requested page is past the last page, the same query runs again
                        // for the last page. For example, pgCnt 3 and pgIndx 7 give a second fetch
                        // of page 3. The pgCnt > 0 check keeps pgIndx from becoming 0 when nothing
                        // matches.
                        if (pgIndx > pgCnt && pgCnt > 0)
                        {
                            pgIndx = pgCnt;
                            Model.CashDocumentList = CashDocument.SelectAllCashDocument(pgIndx, pageSize, ref Count, BranchID, DepID, TerID, AccID, PayTypeID, CusID, null, true, null, UserID, KeyWord);
                        }
                        break;
                    case "1":
                        // This query takes CusID before PayTypeID, the reverse of
                        // SelectAllCashDocument, so keep that argument order when editing.
                        Model.CashDocumentList = CashDocument.SelectAllCashDocumentPrice(pgIndx, pageSize, ref Count, BranchID, DepID, TerID, AccID, CusID, PayTypeID, null, true, UserID, KeyWord);
                        pgCnt = GlobalFunctions.GetPageCount(Count, pageSize);
                        if (pgIndx > pgCnt && pgCnt > 0)
                        {
                            pgIndx = pgCnt;
                            Model.CashDocumentList = CashDocument.SelectAllCashDocumentPrice(pgIndx, pageSize, ref Count, BranchID, DepID, TerID, AccID, CusID, PayTypeID, null, true, UserID, KeyWord);
                        }
                        Model.Prices = CashPrice.SelectCashPrice(BranchID, AccID, DepID, TerID, CusID, PayTypeID);
                        break;
                    case "3":
                        // The arguments match case "2" except that 5 is passed where "2" passes
                        // null.
                        Model.CashDocumentList = CashDocument.SelectAllCashDocument(pgIndx, pageSize, ref Count, BranchID, DepID, TerID, AccID, PayTypeID, CusID, null, true, 5, UserID, KeyWord);
                        pgCnt = GlobalFunctions.GetPageCount(Count, pageSize);
                        if (pgIndx > pgCnt && pgCnt > 0)
                        {
                            pgIndx = pgCnt;
                            Model.CashDocumentList = CashDocument.SelectAllCashDocument(pgIndx, pageSize, ref Count, BranchID, DepID, TerID, AccID, PayTypeID, CusID, null, true, 5, UserID, KeyWord);
                        }
                        break;
                    // No query runs here, so the model's list stays as the constructor left it,
                    // and pgCnt stays 0.
                    default:
                        break;
                }
                ViewBag.PageCount = pgCnt;
                ViewBag.PageIndex = pgIndx;
                // DocumentID is the first listed document's Cash_ID, or 0 when the page is empty.
                ViewBag.DocumentID = Model.CashDocumentList.Count > 0 ? Model.CashDocumentList.First().Cash_ID : 0;
            }
            catch (Exception e)
            {
                // ViewBag values already set stay in place, and the partial view is still returned
                // with the model filled up to the failing step.
                TempData["Error"] = e.Message;
            }
            return PartialView("~/Views/Branch/Document/Cash/Data.cshtml", Model);
        }
        #endregion
    }
}
