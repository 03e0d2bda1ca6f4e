/*
 * Builds the branch bank-document listing as a partial view for a signed-in branch user. The
 * action reads the branch and user ids from the decrypted "Solmedex" cookie and turns the
 * "0"-means-any query strings into nullable filters. It then picks one of three CashDocument
 * queries by ReportType. Each query returns a page of rows and a RowCount, from which the page
 * count is derived, and a page past the end triggers one more query for the last page. Filter and
 * paging values go back through ViewBag so the view can rebuild its links, and any exception
 * becomes a TempData error while the partial still renders.
 */
using QuameTia;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using ZarinPal;
using BotDetect.Web.Mvc;
using ClosedXML.Excel;
using System.IO.Compression;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Stimulsoft.Report.Mvc;

namespace Solmedex.Controllers
{
    public partial class BranchDocumentController : Controller
    {
        /// <summary>
        /// Every filter arrives as a string where "0", or an empty Keyword, means no filter, and
        /// PageIndex is one-based.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult BankData(string PageIndex = "1", string DepartmentID = "0", string TermID = "0", string PaymentTypeID = "0", string ReportType = "0", string BankID = "0", string AccountID = "0", string CustomerID = "0", string Keyword = "")
        {
            BranchBankDataModel Model = new BranchBankDataModel();
            // The ViewBag defaults are set before the try so the view still has a value for every
            // key when parsing or a query throws.
            ViewBag.AccountName = "بانک ها";
            ViewBag.DepartmentID = DepartmentID;
            ViewBag.TermID = TermID;
            ViewBag.PaymentTypeID = PaymentTypeID;
            ViewBag.ReportType = ReportType;
            ViewBag.AccountID = AccountID;
            ViewBag.BankID = BankID;
            ViewBag.CustomerID = CustomerID;
            ViewBag.Keyword = Keyword;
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
                // Both ids stay zero when the cookie or one of its keys is missing, and are then
                // passed to the queries as zero.
                long BranchID = 0, UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                        UserID = long.Parse(cookie["UserID"]);
                }

                // A null filter leaves that criterion out, and any value other than "0" must parse
                // as a long or the catch takes over.
                long? DepartmentIDNull = null, BankIDNull = null, AccountIDNull = null, CustomerIDNull = null, TermIDNull = null, PaymentTypeIDNull = null;
                string Keyword2 = null;

                if (DepartmentID != "0") DepartmentIDNull = long.Parse(DepartmentID);
                if (BankID != "0") BankIDNull = long.Parse(BankID);
                if (AccountID != "0") AccountIDNull = long.Parse(AccountID);
                if (CustomerID != "0") CustomerIDNull = long.Parse(CustomerID);
                if (TermID != "0") TermIDNull = long.Parse(TermID);
                if (PaymentTypeID != "0") PaymentTypeIDNull = long.Parse(PaymentTypeID);

                // An account name takes precedence over a bank name, and the default title stays
                // when neither id is given.
                if (BankIDNull.HasValue && !AccountIDNull.HasValue)
                    ViewBag.AccountName = Csh_Bank.SelectCsh_Bank(BankIDNull.Value).Bank_Name;
                if (AccountIDNull.HasValue)
                    ViewBag.AccountName = Csh_Account.SelectCsh_Account(AccountIDNull.Value).Account_Name;

                // A non-empty Keyword is normalised by the two GlobalFunctions helpers before
                // searching; otherwise Keyword2 stays null and no text filter is applied.
                if (Keyword != "")
                    Keyword2 = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));

                int PageCount = 0;
                int PageIndexInt = int.Parse(PageIndex);
                // Zero or negative page numbers are treated as the first page.
                if (PageIndexInt <= 0) PageIndexInt = 1;

                int RowCount = 0;
                switch (ReportType)
                {
                    case "1":
                        Model.CashDocumentList = CashDocument.SelectAllCashDocumentPrice(PageIndexInt, pageSize, ref RowCount, BranchID, DepartmentIDNull, TermIDNull, AccountIDNull, CustomerIDNull, PaymentTypeIDNull, BankIDNull, false, UserID, Keyword2);
                        PageCount = GlobalFunctions.GetPageCount(RowCount, pageSize);

                        // If the requested page is past the end, for example page 9 when only 3
                        // pages exist, the query reruns for page 3 so the view shows the last page
                        // instead of an empty one. With no rows PageCount is 0, so the first
                        // result stands.
                        if (PageIndexInt > PageCount && PageCount > 0)
                        {
                            PageIndexInt = PageCount;
                            Model.CashDocumentList = CashDocument.SelectAllCashDocumentPrice(PageIndexInt, pageSize, ref RowCount, BranchID, DepartmentIDNull, TermIDNull, AccountIDNull, CustomerIDNull, PaymentTypeIDNull, BankIDNull, false, UserID, Keyword2);
                        }
                        break;
                    case "2":
                        Model.CashDocumentList = CashDocument.SelectAllCashDocument(PageIndexInt, pageSize, ref RowCount, BranchID, DepartmentIDNull, TermIDNull, AccountIDNull, PaymentTypeIDNull, CustomerIDNull, BankIDNull, false, null, UserID, Keyword2);
                        PageCount = GlobalFunctions.GetPageCount(RowCount, pageSize);
                        
                        if (PageIndexInt > PageCount && PageCount > 0)
                        {
                            PageIndexInt = PageCount;
                            Model.CashDocumentList = CashDocument.SelectAllCashDocument(PageIndexInt, pageSize, ref RowCount, BranchID, DepartmentIDNull, TermIDNull, AccountIDNull, PaymentTypeIDNull, CustomerIDNull, BankIDNull, false, null, UserID, Keyword2);
                        }
                        // Only report type 2 also loads bank price figures, using the same filters
                        // but without paging, user or keyword.
                        Model.Prices = BankPrice.SelectBankPrice(BranchID, AccountIDNull, BankIDNull, DepartmentIDNull, TermIDNull, CustomerIDNull);
                        break;
                    case "3":
                        // This query is the same as type 2's except that 5 goes in the argument
                        // slot where type 2 passes null.
                        Model.CashDocumentList = CashDocument.SelectAllCashDocument(PageIndexInt, pageSize, ref RowCount, BranchID, DepartmentIDNull, TermIDNull, AccountIDNull, PaymentTypeIDNull, CustomerIDNull, BankIDNull, false, 5, UserID, Keyword2);
                        PageCount = GlobalFunctions.GetPageCount(RowCount, pageSize);
                        if (PageIndexInt > PageCount && PageCount > 0)
                        {
                            PageIndexInt = PageCount;
                            Model.CashDocumentList = CashDocument.SelectAllCashDocument(PageIndexInt, pageSize, ref RowCount, BranchID, DepartmentIDNull, TermIDNull, AccountIDNull, PaymentTypeIDNull, CustomerIDNull, BankIDNull, false, 5, UserID, Keyword2);
                        }
                        break;
                }

                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = PageIndexInt;
                // DocumentID is the first row's Cash_ID, or 0 when the page is empty.
                ViewBag.DocumentID = Model.CashDocumentList.Count > 0 ? Model.CashDocumentList.First().Cash_ID : 0;
            }
            catch (Exception ex)
            {
                // Only the message is kept, and the partial still renders with whatever Model
                // holds at this point.
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/Document/Bank/Data.cshtml", Model);
        }
    }
}
