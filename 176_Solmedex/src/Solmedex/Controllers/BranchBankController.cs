/*
 * Serves the branch-role pages for banks and their accounts: listing, saving and deleting banks,
 * and listing, filtering, saving, deleting and sharing accounts. Each action first decrypts the
 * "Solmedex" cookie and reads the company, branch and sometimes user IDs from it, leaving 0 for
 * any missing key. These IDs scope the list queries and are compared with a stored record's owners
 * before it is changed. Write actions report their outcome through TempData "Message" or "Error"
 * and then redirect, so the next page can show it. Read actions catch failures the same way but
 * still render their view with whatever list they hold.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Every action requires the "Branch" role and re-reads the cookie on each request; there is no
    /// shared state between actions.
    /// </summary>
    public class BranchBankController : Controller
    {
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // BankID is set before the try so the view always has a value, even when the cookie or
            // the query fails.
            ViewBag.BankID = 0;
            // Starts as an empty list so a failure still renders the view with an empty model
            // rather than a null one.
            List<Csh_Bank> List = new List<Csh_Bank>();
            try
            {
                // Both IDs stay 0 when the cookie or a key is absent, and those zeros go straight
                // into the query. A non-numeric value makes long.Parse throw, and the catch below
                // handles it.
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                }
                List = Csh_Bank.SelectAllCsh_Bank(CompanyID, BranchID);
                // The first returned bank becomes the default selection. For example, banks with
                // IDs 7 and 9 returned in that order give 7, and an empty list gives 0.
                ViewBag.BankID = List.Count > 0 ? List.First().Bank_ID : 0;
            }
            catch (Exception ex)
            {
                // The error goes to TempData while the same view is still returned, possibly with
                // an empty list.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Bank/Index.cshtml", List);
        }
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                }
                Csh_Bank existing = Csh_Bank.SelectCsh_Bank(ID);
                // A bank owned by another company or branch gets the same error as a missing one.
                // Without this check, any bank ID could be deleted from any branch.
                if (existing == null || existing.Bank_Company_Ref != CompanyID || existing.Bank_Branch_Ref != BranchID)
                {
                    throw new Exception("اطلاعات یافت نشد.");
                }
                // An empty or null result means nothing blocks the deletion; otherwise the text
                // describes what uses the bank and the row is kept.
                string errorMessage = Csh_Bank.CanDeleteBank(ID);
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    // Trim strips hyphens and spaces from both ends of the returned text. For
                    // example, "- x - " becomes "x" before it is appended to the message.
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + errorMessage.Trim(new char[] { '-', ' ' });
                }

                else
                {
                    Csh_Bank.DeleteCsh_Bank(
                    ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Redirects to the bank list whatever the outcome; the result travels in TempData.
            return Redirect("/Branch/Bank");
        }
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Bank_ID = "0", string Bank_Name = "")
        {
            try
            {
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                }
                Csh_Bank bank = new Csh_Bank();
                // A non-numeric Bank_ID makes long.Parse throw, so nothing is saved and the
                // exception message becomes the error.
                bank.Bank_ID = long.Parse(Bank_ID);
                // Company and branch always come from the cookie, not the form, so an update
                // cannot move a bank to another owner.
                bank.Bank_Branch_Ref = BranchID;
                bank.Bank_Company_Ref = CompanyID;
                // The name passes through PersianArabicNumberToEnglish and then ArabicToPersian,
                // the same pair applied to every free-text field in AccountRegister, so stored
                // text is normalized one way.
                bank.Bank_Name = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Bank_Name));
                // The raw string decides between update and insert: exactly "0" inserts, and any
                // other value updates the parsed ID.
                if (Bank_ID != "0")
                {
                    // Before updating, the stored row must exist and belong to the cookie's
                    // company and branch, just as in Delete.
                    Csh_Bank existing = Csh_Bank.SelectCsh_Bank(bank.Bank_ID);
                    if (existing == null || existing.Bank_Company_Ref != CompanyID || existing.Bank_Branch_Ref != BranchID)
                    {
                        throw new Exception("اطلاعات یافت نشد.");
                    }
                    Csh_Bank.UpdateCsh_Bank(bank);
                }
                else
                {
                    // The bank is passed by ref to the insert, the same pattern AccountRegister
                    // relies on to read back the new account's ID.
                    Csh_Bank.InsertCsh_Bank(
                        ref bank);
                }
                // Reached only when no exception was thrown, so success and error messages never
                // both come from this path.
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Bank");
        }
        [Authorize(Roles = "Branch")]
        public RedirectResult AccountDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                }
                // The stored account's company and branch must match the cookie values; any
                // mismatch is reported as not found.
                Csh_Account existing = Csh_Account.SelectCsh_Account(ID);
                if (existing.Account_Company_Ref != CompanyID || existing.Account_Branch_Ref != BranchID)
                {
                    throw new Exception("اطلاعات یافت نشد.");
                }
                // Follows the same rule as bank deletion: a non-empty result blocks the delete and
                // is shown after trimming.
                string errorMessage = Csh_Account.CanDeleteAccount(ID);
                if (!string.IsNullOrEmpty(errorMessage))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + errorMessage.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    Csh_Account.DeleteCsh_Account(
                    ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // The redirect goes to returnUrl only when Url.IsLocalUrl accepts it; empty or
            // non-local values fall back to the bank list.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Bank");
        }
        [Authorize(Roles = "Branch")]
        public PartialViewResult AccountData(long ID = 0)
        {
            List<Csh_Account> List = new List<Csh_Account>();
            // The requested bank ID is handed to the partial view before the try, so it is
            // available even when loading fails.
            ViewBag.BankID = ID;
            ViewBag.BankName = "";
            try
            {
                // UserID is also read here and passed to the account query along with company,
                // branch and bank.
                long BranchID = 0, CompanyID = 0, UserID = 0;
                if(Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                    {
                        UserID = long.Parse(cookie["UserID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                }
                List = Csh_Account.SelectAllCsh_Account(CompanyID, BranchID, ID, UserID);
                // When ID is 0, a fixed label is used instead of a bank lookup. This matches
                // AccountRegister, where a bank ref of "0" marks the account as cash.
                ViewBag.BankName = ID != 0 ? Csh_Bank.SelectCsh_Bank(ID).Bank_Name : "صندوق";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Bank/Account/Data.cshtml", List);
        }
        [Authorize(Roles = "Branch")]
        public PartialViewResult AccountComboBox(long ID = 0, string Archive = "", string All = "No")
        {
            List<Csh_Account> List = new List<Csh_Account>();
            // The All flag is passed to the combo-box view unchanged.
            ViewBag.All = All;
            try
            {
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                }
                // The value -2 means no bank filter (null). Every other ID, including 0, filters
                // by that bank. For example, ID -2 gives null and ID 0 gives 0.
                long? BankID = null;
                if (ID != -2)
                {
                    BankID = ID;
                }
                // Archive "" gives null (no filter) and "true" gives true. Any other non-empty
                // text, such as "false", gives false.
                bool? accountIsArchive = null;
                if (Archive != "")
                {
                    accountIsArchive = Archive == "true";
                }
                // The user filter here comes from User.Identity.Name, not from the cookie's
                // UserID.
                List = Csh_Account.SelectUser_Accounts(CompanyID, BranchID, User.Identity.Name, BankID, accountIsArchive);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Bank/Account/ComboBox.cshtml", List);
        }
        [Authorize(Roles = "Branch")]
        public RedirectResult AccountRegister(string Account_ID = "0", string Account_Bank_Ref = "0",
            string Account_Number = "", string Account_BranchName = "", string Account_BranchCode = "",
            string Account_Name = "", string Account_FirstAmount = "", string Account_OpenDate = "",
            string Account_Description = "", string Account_Coll = "", string Account_Moein = "",
            string Account_Joz1 = "", string Account_Joz2 = "", string Account_Joz3 = "", string Account_Joz4 = "", string Account_Joz5 = "",
            string Account_Pay_Coll = "", string Account_Pay_Moein = "",
            string Account_Pay_Joz1 = "", string Account_Pay_Joz2 = "", string Account_Pay_Joz3 = "", string Account_Pay_Joz4 = "", string Account_Pay_Joz5 = "", string Account_Ret_Coll = "", string Account_Ret_Moein = "",
            string Account_Ret_Joz1 = "", string Account_Ret_Joz2 = "", string Account_Ret_Joz3 = "", string Account_Ret_Joz4 = "", string Account_Ret_Joz5 = "", string Account_Archive = "", string returnUrl = "/Branch/Bank/Account/Data")
        {
            try
            {
                long BranchID = 0, CompanyID = 0, UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                    {
                        UserID = long.Parse(cookie["UserID"]);
                    }
                }
                // Builds the full account from posted strings. Any parse failure below aborts
                // before any database call, so nothing partial is saved.
                Csh_Account account = new Csh_Account();
                account.Account_ID = long.Parse(Account_ID);
                account.Account_Company_Ref = CompanyID;
                account.Account_Branch_Ref = BranchID;
                // When the bank ref is "0", Account_Bank_Ref is left at its default, and the
                // account is flagged as cash further down.
                if(Account_Bank_Ref != "0")
                {
                    account.Account_Bank_Ref = long.Parse(Account_Bank_Ref);
                }

                account.Account_Name = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Account_Name));
                account.Account_Number = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Account_Number));
                account.Account_BranchName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Account_BranchName));
                account.Account_BranchCode = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Account_BranchCode));
                // The default "" makes decimal.Parse throw a FormatException, so an opening amount
                // must be posted. Parsing follows the current culture's number format.
                account.Account_FirstAmount = decimal.Parse(Account_FirstAmount);
                // The posted open date goes through ConvertPersianDate before it is stored.
                account.Account_OpenDate = QuameTia.GlobalFunctions.ConvertPersianDate(Account_OpenDate);
                account.Account_Description = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Account_Description));
                // The cash flag is true exactly when no bank was chosen, tying it to the branch at
                // the Account_Bank_Ref assignment.
                account.Account_IsCash = Account_Bank_Ref == "0";

                // The first of three groups of seven ledger codes (Coll, Moein, Joz1 to Joz5).
                // Each one defaults to "", so the form must post all 21 numbers or the save fails.
                account.Account_Coll = long.Parse(Account_Coll);
                account.Account_Moein = long.Parse(Account_Moein);
                account.Account_Joz1 = long.Parse(Account_Joz1);
                account.Account_Joz2 = long.Parse(Account_Joz2);
                account.Account_Joz3 = long.Parse(Account_Joz3);
                account.Account_Joz4 = long.Parse(Account_Joz4);
                account.Account_Joz5 = long.Parse(Account_Joz5);

                // The second group of seven codes, stored in the Pay fields.
                account.Account_Pay_Coll = long.Parse(Account_Pay_Coll);
                account.Account_Pay_Moein = long.Parse(Account_Pay_Moein);
                account.Account_Pay_Joz1 = long.Parse(Account_Pay_Joz1);
                account.Account_Pay_Joz2 = long.Parse(Account_Pay_Joz2);
                account.Account_Pay_Joz3 = long.Parse(Account_Pay_Joz3);
                account.Account_Pay_Joz4 = long.Parse(Account_Pay_Joz4);
                account.Account_Pay_Joz5 = long.Parse(Account_Pay_Joz5);

                // The third group of seven codes, stored in the Ret fields.
                account.Account_Ret_Coll = long.Parse(Account_Ret_Coll);
                account.Account_Ret_Moein = long.Parse(Account_Ret_Moein);
                account.Account_Ret_Joz1 = long.Parse(Account_Ret_Joz1);
                account.Account_Ret_Joz2 = long.Parse(Account_Ret_Joz2);
                account.Account_Ret_Joz3 = long.Parse(Account_Ret_Joz3);
                account.Account_Ret_Joz4 = long.Parse(Account_Ret_Joz4);
                account.Account_Ret_Joz5 = long.Parse(Account_Ret_Joz5);
                // A ticked HTML checkbox posts "on". An unticked one posts nothing, so the default
                // "" gives false.
                account.Account_Archive = Account_Archive == "on";
                if (Account_ID != "0")
                {
                    // Updates need the stored account to belong to the cookie's company and
                    // branch. Company and branch on the new object also come from the cookie.
                    Csh_Account existing = Csh_Account.SelectCsh_Account(account.Account_ID);
                    if (existing.Account_Company_Ref != CompanyID || existing.Account_Branch_Ref != BranchID)
                    {
                        throw new Exception("اطلاعات یافت نشد.");
                    }
                    Csh_Account.UpdateCsh_Account(account);
                }
                else
                {
                    // Insert must come first: the link row below reads account.Account_ID after
                    // this call, so it relies on the insert setting the new ID through the ref
                    // parameter.
                    Csh_Account.InsertCsh_Account(
                        ref account);
                    // Links the creating user (cookie UserID) to the new account within this
                    // branch. Other branch users get a link only through the Access action.
                    UserAccounts userAccount = new UserAccounts();
                    userAccount.UserAccountRel_Account_Ref = account.Account_ID;
                    userAccount.UserAccountRel_User_Ref = UserID;
                    userAccount.UserAccountRel_Branch_Ref = BranchID;
                    UserAccounts.InsertPub_UserAccountRel(ref userAccount);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Uses the same local-URL check as AccountDelete, with the account data page as the
            // fallback.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Bank/Account/Data");
        }
        [Authorize(Roles = "Branch")]
        public RedirectResult Access(long ID = 0)
        {
            try
            {
                // Only the branch ID is read, and ownership below is checked against it alone.
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                }
                // The account's branch must equal the cookie branch before anyone is granted
                // access.
                if (Csh_Account.SelectCsh_Account(ID).Account_Branch_Ref != BranchID)
                {
                    throw new Exception("اطلاعات یافت نشد.");
                }
                // Asking for page 1 with a page size of int.MaxValue fetches every user of the
                // branch at once; "" and null are passed for the remaining filters.
                foreach (UsersInRoles user in UsersInRoles.SelectAllBranchUsersInRoles(1, int.MaxValue, BranchID, "", null))
                {
                    // The existence check skips users who already have a link, so calling Access
                    // repeatedly adds no duplicate rows.
                    if (!UserAccounts.ExistsUserAccount(user.User_ID, ID, BranchID))
                    {
                        UserAccounts userAccount = new UserAccounts();
                        userAccount.UserAccountRel_Branch_Ref = BranchID;
                        userAccount.UserAccountRel_Account_Ref = ID;
                        userAccount.UserAccountRel_User_Ref = user.User_ID;
                        UserAccounts.InsertPub_UserAccountRel(
                            ref userAccount);
                    }
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Always ends on the generic result page, with the outcome carried in TempData.
            return Redirect("/Branch/Result");
        }
    }
}
