/*
 * Handles bank and bank-account maintenance for users in the Company role, using the static
 * QuameTia data methods for every read and write. Each action that needs the company first
 * decrypts the "Solmedex" cookie and parses its CompanyID, and falls back to 0 when the cookie or
 * value is absent. Index renders the bank list, and AccountData renders one bank's accounts as a
 * partial view. Register, AccountRegister and their delete counterparts write changes and then
 * redirect. No action lets an exception escape: failures become TempData["Error"], successes set
 * TempData["Message"], and the page reached after the redirect can show either.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyBankController : Controller
    {
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            // Preset before the try so the view still receives a BankID of 0 and an empty list if
            // the cookie or data call throws.
            ViewBag.BankID = 0;
            List<QuameTia.Csh_Bank> myBanks = new List<QuameTia.Csh_Bank>();
            try
            {
                long CompanyID = 0;
                // The same cookie-reading block appears in every action that needs the company; a
                // CompanyID text that is not numeric makes Int64.Parse throw, which the catch
                // turns into an error message.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookieReq = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookieReq["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookieReq["CompanyID"]);
                    }
                }
                myBanks = QuameTia.Csh_Bank.SelectAllCsh_Bank(CompanyID);
                // Exposes the first bank's id so the view has a selection to start from; with no
                // banks it stays 0, for example three banks with ids 7, 9 and 12 give 7.
                ViewBag.BankID = myBanks.Count > 0 ? myBanks.First().Bank_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Company/Bank/Index.cshtml", myBanks);
        }
        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // CanDeleteBank returns an empty string when the bank may be deleted and otherwise
                // a reason text, so emptiness alone decides between refusing and deleting.
                string sReason = QuameTia.Csh_Bank.CanDeleteBank(ID);
                if (!String.IsNullOrEmpty(sReason))
                {
                    // Trim removes only leading and trailing '-' and ' ' characters from the
                    // reason, for example "- Cheques -" becomes "Cheques", while dashes inside the
                    // text remain.
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: "+ sReason.Trim(new Char[] { '-', ' ' });
                }
                else
                {
                    // Delete never reads the company cookie, so the row is chosen by ID alone.
                    QuameTia.Csh_Bank.DeleteCsh_Bank(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Bank");
        }
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string Bank_ID = "0", string Bank_Name = "")
        {
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookieReq = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookieReq["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookieReq["CompanyID"]);
                    }
                }
                QuameTia.Csh_Bank myBank = new QuameTia.Csh_Bank();
                // A non-numeric Bank_ID makes Int64.Parse throw before anything is written, and
                // the catch reports it.
                myBank.Bank_ID = Int64.Parse(Bank_ID);
                myBank.Bank_Branch_Ref = null;
                myBank.Bank_Company_Ref = CompanyID;
                // Digit conversion runs first and ArabicToPersian second; every free-text field in
                // AccountRegister goes through the same two calls in the same order.
                myBank.Bank_Name = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Bank_Name));
                // The branch compares the raw string, so only the exact text "0" inserts; any
                // other value, even one that parses to zero, goes to UpdateCsh_Bank.
                if (Bank_ID != "0")
                {
                    QuameTia.Csh_Bank.UpdateCsh_Bank(myBank);
                }
                else
                {
                    // Passed by ref, so InsertCsh_Bank may replace myBank, but nothing here reads
                    // it afterwards.
                    QuameTia.Csh_Bank.InsertCsh_Bank(ref myBank);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Bank");
        }
        [Authorize(Roles = "Company")]
        public RedirectResult AccountDelete(long ID = 0,string returnUrl="")
        {
            try
            {
                // Same reason-or-empty rule as CanDeleteBank, applied to a single account.
                string sReason = QuameTia.Csh_Account.CanDeleteAccount(ID);
                if (!String.IsNullOrEmpty(sReason))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + sReason.Trim(new Char[] { '-', ' ' });
                }
                else
                {
                    QuameTia.Csh_Account.DeleteCsh_Account(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Url.IsLocalUrl rejects the empty default and any absolute or off-site address, so
            // those cases land on the bank list instead.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Bank");
        }
        [Authorize(Roles = "Company")]
        public PartialViewResult AccountData(long ID = 0)
        {
            List<QuameTia.Csh_Account> myCashAccountItems = new List<QuameTia.Csh_Account>();
            // Echoes the requested bank id to the partial view even when loading fails.
            ViewBag.BankID = ID;
            ViewBag.BankName = "";
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookieReq = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookieReq["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookieReq["CompanyID"]);
                    }
                }
                // The company id and the bank id filter the list, with null for the middle
                // argument.
                myCashAccountItems = QuameTia.Csh_Account.SelectAllCsh_Account(CompanyID,null,ID);
                // ID 0 skips the bank lookup and uses a fixed caption; any other id calls
                // SelectCsh_Bank, and a failure there leaves BankName empty while the list loaded
                // just before is kept.
                ViewBag.BankName = ID==0?"صندوق": QuameTia.Csh_Bank.SelectCsh_Bank(ID).Bank_Name;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Bank/Account.cshtml", myCashAccountItems);
        }
        [Authorize(Roles = "Company")]
        public RedirectResult AccountRegister(string Account_ID = "0", string Account_Bank_Ref = "0", string Account_Number = "", string Account_BranchName = "", string Account_BranchCode = ""
            , string Account_Name = "", string Account_FirstAmount = "", string Account_OpenDate = "", string Account_Description = ""
            , string Account_Coll = "", string Account_Moein = "", string Account_Joz1 = "", string Account_Joz2 = "", string Account_Joz3 = "", string Account_Joz4 = "", string Account_Joz5 = ""
            , string Account_Pay_Coll = "", string Account_Pay_Moein = "", string Account_Pay_Joz1 = "", string Account_Pay_Joz2 = "", string Account_Pay_Joz3 = "", string Account_Pay_Joz4 = "", string Account_Pay_Joz5 = ""
            , string Account_Ret_Coll = "", string Account_Ret_Moein = "", string Account_Ret_Joz1 = "", string Account_Ret_Joz2 = "", string Account_Ret_Joz3 = "", string Account_Ret_Joz4 = "", string Account_Ret_Joz5 = "", string Account_Archive = "",string returnUrl="/Company/Bank/Account/Data")
        {
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookieReq = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookieReq["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookieReq["CompanyID"]);
                    }
                }
                QuameTia.Csh_Account myAccount = new QuameTia.Csh_Account();
                myAccount.Account_ID = Int64.Parse(Account_ID);
                myAccount.Account_Company_Ref = CompanyID;
                myAccount.Account_Branch_Ref = null;
                if (Account_Bank_Ref != "0")
                {
                    myAccount.Account_Bank_Ref =Int64.Parse(Account_Bank_Ref);
                }
                myAccount.Account_Name = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Account_Name));
                myAccount.Account_Number = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Account_Number));
                myAccount.Account_BranchName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Account_BranchName));
                myAccount.Account_BranchCode = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Account_BranchCode));
                // Decimal.Parse throws on the empty default, so a form that omits the opening
                // amount saves nothing and reports the parse error; the same holds for every
                // Int64.Parse field below.
                myAccount.Account_FirstAmount = Decimal.Parse(Account_FirstAmount);
                // The date text passes straight to ConvertPersianDate without the digit and letter
                // normalization the text fields get.
                myAccount.Account_OpenDate = GlobalFunctions.ConvertPersianDate(Account_OpenDate);
                myAccount.Account_Description = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Account_Description));
                myAccount.Account_IsCash = (Account_Bank_Ref=="0");
                // The three groups Account_*, Account_Pay_* and Account_Ret_* each take seven
                // numeric parts, Coll, Moein and Joz1 to Joz5, and each must parse or the whole
                // save fails.
                myAccount.Account_Coll = Int64.Parse(Account_Coll);
                myAccount.Account_Moein = Int64.Parse(Account_Moein);
                myAccount.Account_Joz1 = Int64.Parse(Account_Joz1);
                myAccount.Account_Joz2 =Int64.Parse(Account_Joz2);
                myAccount.Account_Joz3 = Int64.Parse(Account_Joz3);
                myAccount.Account_Joz4 =Int64.Parse(Account_Joz4);
                myAccount.Account_Joz5 = Int64.Parse(Account_Joz5);
                myAccount.Account_Pay_Coll = Int64.Parse(Account_Pay_Coll);
                myAccount.Account_Pay_Moein = Int64.Parse(Account_Pay_Moein);
                myAccount.Account_Pay_Joz1 = Int64.Parse(Account_Pay_Joz1);
                myAccount.Account_Pay_Joz2 = Int64.Parse(Account_Pay_Joz2);
                myAccount.Account_Pay_Joz3 = Int64.Parse(Account_Pay_Joz3);
                myAccount.Account_Pay_Joz4 = Int64.Parse(Account_Pay_Joz4);
                myAccount.Account_Pay_Joz5 = Int64.Parse(Account_Pay_Joz5);
                myAccount.Account_Ret_Coll = Int64.Parse(Account_Ret_Coll);
                myAccount.Account_Ret_Moein = Int64.Parse(Account_Ret_Moein);
                myAccount.Account_Ret_Joz1 = Int64.Parse(Account_Ret_Joz1);
                myAccount.Account_Ret_Joz2 = Int64.Parse(Account_Ret_Joz2);
                myAccount.Account_Ret_Joz3 = Int64.Parse(Account_Ret_Joz3);
                myAccount.Account_Ret_Joz4 = Int64.Parse(Account_Ret_Joz4);
                myAccount.Account_Ret_Joz5 = Int64.Parse(Account_Ret_Joz5);
                // A checkbox posts "on" only when ticked, so any other value, including the empty
                // default, stores false.
                myAccount.Account_Archive = Account_Archive == "on" ;
                // As in Register, only the exact string "0" inserts; every other id updates the
                // existing account.
                if (Account_ID != "0")
                {
                    QuameTia.Csh_Account.UpdateCsh_Account(myAccount);
                }
                else
                {
                    QuameTia.Csh_Account.InsertCsh_Account(ref myAccount);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Falls back to the account data page, not the bank list, when returnUrl is not local.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Bank/Account/Data");
        }
        [Authorize(Roles = "Company")]
        public RedirectResult Access(long ID=0,string returnUrl="/Company/Bank/Account/Data")
        {
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookieReq =CookieSecurityProvider.Decrypt( Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookieReq["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookieReq["CompanyID"]);
                    }
                }
                // Page 1 with a page size of Int32.MaxValue fetches every branch of the company in
                // one call; the user query below uses the same paging.
                List<QuameTia.Pub_Branch> myBranches = QuameTia.Pub_Branch.SelectAllPub_Branch(1, Int32.MaxValue, CompanyID);
                foreach (QuameTia.Pub_Branch myBranch in myBranches)
                {
                    List<QuameTia.UsersInRoles> myUsers = QuameTia.UsersInRoles.SelectAllBranchUsersInRoles(1, Int32.MaxValue, myBranch.Branch_ID);
                    foreach (QuameTia.UsersInRoles myUser in myUsers)
                    {
                        // The existence check makes the action repeatable: running it twice adds
                        // no duplicate user, account and branch links, and it only fills gaps left
                        // by earlier runs.
                        if (!QuameTia.UserAccounts.ExistsUserAccount(myUser.User_ID, ID, myBranch.Branch_ID))
                        {
                            // Each link ties one user, one branch and the account ID, so a user
                            // who is in two branches gets two rows.
                            QuameTia.UserAccounts myUserAccount = new UserAccounts();
                            myUserAccount.UserAccountRel_Branch_Ref = myBranch.Branch_ID;
                            myUserAccount.UserAccountRel_Account_Ref = ID;
                            myUserAccount.UserAccountRel_User_Ref = myUser.User_ID;
                            QuameTia.UserAccounts.InsertPub_UserAccountRel(ref myUserAccount);
                        }
                    }
                }
                TempData["Message"] = "دسترسی به همه کاربران داده شد";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Always redirects to the fixed result page whatever the outcome, and the TempData
            // message set above carries the result there.
            return Redirect("/Company/Result");
        }
    }
}
