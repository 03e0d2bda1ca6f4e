/*
 * Keeps a branch's customer credit ledger. It lists rows page by page, edits or deletes one row,
 * and moves credit between two customers by writing a pair of opposite rows. The branch, year and
 * user come from the "Solmedex" cookie, which is decrypted through CookieSecurityProvider. Edits
 * and deletes first refuse rows that Acc_CreditRel already links to an accounting document, then
 * refuse rows whose branch differs from the cookie's branch. Every write action reports its
 * outcome in TempData["Message"] or TempData["Error"] and then redirects, so exceptions become
 * error messages rather than error pages.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class BranchCreditController : Controller
    {
        /// <summary>
        /// Rows per page. Both the page-count calculation and SelectAllCredits use it, so the
        /// clamped page index and the query agree.
        /// </summary>
        int pageSize = 10;

        private string LocalReturnUrl(string returnUrl)
        {
            return Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Result";
        }

        /// <summary>
        /// Returns 0 when the cookie is missing or has no BranchID. A BranchID that is present but
        /// not numeric makes long.Parse throw, and the calling actions turn that into
        /// TempData["Error"].
        /// </summary>
        private long CurrentBranchID()
        {
            long BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!String.IsNullOrEmpty(cookie["BranchID"]))
                    BranchID = long.Parse(cookie["BranchID"]);
            }
            return BranchID;
        }

        #region Credit
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            return View("~/Views/Branch/Credit/Index.cshtml");
        }
        /// <summary>
        /// Returns one filtered page of credit rows as a partial view. A filter value of "0" means
        /// no filter and becomes null for the Credits queries.
        /// </summary>
        public PartialViewResult Data(string PageIndex = "1", string DepartmentID = "0", string TermID = "0", string CustomerID = "0")
        {
            List<Credits> list = new List<Credits>();

            // The ViewBag values are set before the try, so the partial can still show the chosen
            // filters when parsing or the query fails and the empty list is rendered.
            ViewBag.DepartmentID = DepartmentID;
            ViewBag.TermID = TermID;
            ViewBag.CustomerID = CustomerID;
            // PageCount and PageIndex stay 0 if anything inside the try throws.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long BranchID = 0;
                // Reads the cookie the same way as CurrentBranchID, but inline; a missing cookie
                // leaves BranchID at 0.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                    if (!String.IsNullOrEmpty(cookie["YearID"]))
                    {
                        long YearID = long.Parse(cookie["YearID"]);
                    }
                }

                long? DeprtmentID = null;
                long? TPermID = null;
                long? CustomerIID = null;

                if (DepartmentID != "0")
                    DeprtmentID = long.Parse(DepartmentID);
                if (TermID != "0")
                    TPermID = long.Parse(TermID);
                if (CustomerID != "0")
                    CustomerIID = long.Parse(CustomerID);

                // A non-numeric PageIndex throws here and is reported through TempData["Error"].
                int PageIn = int.Parse(PageIndex);

                int count = GlobalFunctions.GetPageCount(Credits.SelectAllCreditsCount(BranchID, DeprtmentID, TPermID, CustomerIID), pageSize);

                // The upper clamp runs before the lower one. With 3 pages and PageIndex "7",
                // PageIn becomes 3. With 0 pages, PageIn first becomes 0 and is then raised to 1,
                // so the query never asks for page 0.
                if (PageIn > count) PageIn = count;
                if (PageIn <= 0) PageIn = 1;

                list = Credits.SelectAllCredits(PageIn, pageSize, BranchID, DeprtmentID, TPermID, CustomerIID);

                ViewBag.PageCount = count;
                ViewBag.PageIndex = PageIn;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/Credit/Data.cshtml", list);
        }

        /// <summary>
        /// Updates an existing credit row; it never inserts one. Department, term and charge place
        /// set to "0" are stored as null. The customer reference is parsed as given, so "0" is
        /// stored as 0.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Credit_ID = "0", string Credit_ChargePlace_Ref = "0", string Credit_Customer_Ref = "0", string Credit_Term_Ref = "0",
            string Credit_Department_Ref = "0",
            string Credit_Price = "0", string Credit_Date = "", string Credit_Description = "", string returnUrl = "")
        {
            try
            {
                // The accounting-document check runs before the row is loaded. A row that has been
                // posted to accounting stays locked whatever the branch.
                if (Acc_CreditRel.ExistsAcc_CreditRel(long.Parse(Credit_ID)))
                {
                    TempData["Error"] = "امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                    return Redirect(LocalReturnUrl(returnUrl));
                }

                Csh_Credit entity = Csh_Credit.SelectCsh_Credit(long.Parse(Credit_ID));
                // Compares the stored branch with the cookie's branch, so a row belonging to
                // another branch is rejected before any field is changed.
                if (entity.Credit_Branch_Ref != CurrentBranchID())
                {
                    TempData["Error"] = "امکان ویرایش این اطلاعات وجود ندارد";
                    return Redirect(LocalReturnUrl(returnUrl));
                }
                entity.Credit_Customer_Ref = long.Parse(Credit_Customer_Ref);
                if (Credit_Department_Ref == "0")
                    entity.Credit_Department_Ref = null;
                else
                    entity.Credit_Department_Ref = long.Parse(Credit_Department_Ref);
                if (Credit_Term_Ref == "0")
                    entity.Credit_Term_Ref = null;
                else
                    entity.Credit_Term_Ref = long.Parse(Credit_Term_Ref);
                if (Credit_ChargePlace_Ref == "0")
                    entity.Credit_ChargePlace_Ref = null;
                else
                    entity.Credit_ChargePlace_Ref = long.Parse(Credit_ChargePlace_Ref);
                // A non-numeric price or an unconvertible date throws here, and UpdateCsh_Credit
                // is then never reached.
                entity.Credit_Price = decimal.Parse(Credit_Price);
                entity.Credit_Date = GlobalFunctions.ConvertPersianDate(Credit_Date);
                // Normalises the description with the same two GlobalFunctions calls that Transfer
                // uses, digits first and then letters.
                entity.Credit_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Credit_Description));

                Csh_Credit.UpdateCsh_Credit(entity);

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(LocalReturnUrl(returnUrl));
        }
        /// <summary>
        /// Uses the same two guards as Register and also rejects a row that does not exist. The
        /// success message is set only when DeleteCsh_Credit reports more than zero rows, so a
        /// delete that removes nothing redirects with no message.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                if (Acc_CreditRel.ExistsAcc_CreditRel(ID))
                {
                    TempData["Error"] = "امکان حذف به دلیل صدور سند حسابداری وجود ندارد";
                    return Redirect(LocalReturnUrl(returnUrl));
                }

                Csh_Credit entity = Csh_Credit.SelectCsh_Credit(ID);
                if (entity == null || entity.Credit_Branch_Ref != CurrentBranchID())
                {
                    TempData["Error"] = "امکان حذف این اطلاعات وجود ندارد";
                    return Redirect(LocalReturnUrl(returnUrl));
                }

                if (Csh_Credit.DeleteCsh_Credit(ID) > 0)
                    TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(LocalReturnUrl(returnUrl));
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Transfer()
        {
            return View("~/Views/Branch/Credit/Transfer.cshtml");
        }

        /// <summary>
        /// Moves credit from one customer to another inside the cookie's branch and year. The user
        /// from the cookie is recorded on both rows.
        /// </summary>
        [Authorize(Roles = "Branch")]
        [HttpPost]
        public RedirectResult Transfer(string Credit_Department_Ref = "0", string Credit_Term_Ref = "0", string Credit_CustomerFrom_Ref = "0", string Credit_CustomerTo_Ref = "0",
            string Credit_Price = "0", string Credit_Date = "", string Credit_Description = "")
        {
            try
            {
                Credit_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Credit_Description));

                long YearID = 0;
                long BranchID = 0;
                long UserID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["YearID"]))
                    {
                        YearID = long.Parse(cookie["YearID"]);
                    }
                    if (!String.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                    if (!String.IsNullOrEmpty(cookie["UserID"]))
                    {
                        UserID = long.Parse(cookie["UserID"]);
                    }
                }

                // Compares the raw strings, so a customer cannot transfer to itself. Leaving both
                // customers at their "0" defaults is rejected the same way.
                if (Credit_CustomerFrom_Ref == Credit_CustomerTo_Ref)
                {
                    TempData["Error"] = "انتقال اعتبار می بایست بین دو نفر انجام گیرد";
                    return Redirect("/Branch/Result");
                }

                // A negative amount is rejected, but zero passes. The sender's balance in this
                // branch must cover the amount. With a balance of 500, a price of 600 is refused,
                // while 500 is accepted and leaves 0.
                if (decimal.Parse(Credit_Price) < 0 || Csh_Credit.fncGetCustomerCredit(long.Parse(Credit_CustomerFrom_Ref), BranchID) < decimal.Parse(Credit_Price))
                {
                    TempData["Error"] = "اعتبار کافی نیست";
                    return Redirect("/Branch/Result");
                }

                Csh_Credit entityFrom = new Csh_Credit();
                entityFrom.Credit_Branch_Ref = BranchID;
                entityFrom.Credit_Customer_Ref = long.Parse(Credit_CustomerFrom_Ref);
                entityFrom.Credit_Date = GlobalFunctions.ConvertPersianDate(Credit_Date);
                // The sender's row holds the negated amount, so a transfer of 500 is written as
                // -500 here and as +500 on the receiver's row.
                entityFrom.Credit_Price = decimal.Parse(Credit_Price) * -1;
                if (Credit_Department_Ref == "0")
                    entityFrom.Credit_Department_Ref = null;
                else
                    entityFrom.Credit_Department_Ref = long.Parse(Credit_Department_Ref);
                if (Credit_Term_Ref == "0")
                    entityFrom.Credit_Term_Ref = null;
                else
                    entityFrom.Credit_Term_Ref = long.Parse(Credit_Term_Ref);
                entityFrom.Credit_User_Ref = UserID;
                entityFrom.Credit_Year_Ref = YearID;
                entityFrom.Credit_Description = Credit_Description;

                // entityFrom is passed by ref, and its Credit_ID is read afterwards to link the
                // receiving row. This insert must therefore run before entityTo is built.
                Csh_Credit.InsertCsh_Credit(ref entityFrom);

                Csh_Credit entityTo = new Csh_Credit();
                entityTo.Credit_Branch_Ref = BranchID;
                entityTo.Credit_Customer_Ref = long.Parse(Credit_CustomerTo_Ref);
                entityTo.Credit_Date = GlobalFunctions.ConvertPersianDate(Credit_Date);
                entityTo.Credit_Price = decimal.Parse(Credit_Price);
                if (Credit_Department_Ref == "0")
                    entityTo.Credit_Department_Ref = null;
                else
                    entityTo.Credit_Department_Ref = long.Parse(Credit_Department_Ref);
                if (Credit_Term_Ref == "0")
                    entityTo.Credit_Term_Ref = null;
                else
                    entityTo.Credit_Term_Ref = long.Parse(Credit_Term_Ref);
                entityTo.Credit_User_Ref = UserID;
                entityTo.Credit_Year_Ref = YearID;
                // Links the receiving row to the sender's row, so the two halves of a transfer can
                // be matched.
                entityTo.Credit_Credit_Ref = entityFrom.Credit_ID;
                entityTo.Credit_Description = Credit_Description;

                Csh_Credit.InsertCsh_Credit(ref entityTo);

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Transfer has no returnUrl parameter and always returns to /Branch/Result, whatever
            // the outcome.
            return Redirect("/Branch/Result");
        }
        #endregion
    }

}
