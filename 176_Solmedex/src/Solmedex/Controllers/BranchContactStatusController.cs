/*
 * Manages the signed-in branch's contact statuses: listing, adding or renaming, deleting and
 * archiving. Each action reads company and branch IDs from the decrypted "Solmedex" cookie. Both
 * default to 0 when the cookie or a value is missing. The actions then call the Adv_ContactStatus
 * data methods. Write actions catch any exception into TempData["Error"], put success text into
 * TempData["Message"], and always redirect back to the list that Index renders. Edits and archive
 * changes must first pass OwnsContactStatus.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class BranchContactStatusController : Controller
    {
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // Starts empty so the view still gets a model when the lookup throws.
            List<Adv_ContactStatus> result = new List<Adv_ContactStatus>();

            try
            {
                long branchID = 0, companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                        branchID = long.Parse(authCookie["BranchID"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                        companyID = long.Parse(authCookie["CompanyID"]);
                }

                result = Adv_ContactStatus.SelectAllAdv_ContactStatus(companyID, branchID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Branch/ContactStatus/Index.cshtml", result);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string ContactStatus_ID = "0",
            string ContactStatus_Name = "")
        {
            try
            {
                long branchID = 0, companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                        branchID = long.Parse(authCookie["BranchID"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                        companyID = long.Parse(authCookie["CompanyID"]);
                }

                Adv_ContactStatus data = new Adv_ContactStatus();
                // long.Parse throws on a non-numeric ID, so the catch runs and nothing is saved.
                data.ContactStatus_ID = long.Parse(ContactStatus_ID);
                // The name goes through PersianArabicNumberToEnglish and then ArabicToPersian
                // before it is stored.
                data.ContactStatus_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(ContactStatus_Name));

                // A nonzero ID means an edit, and that row must belong to this branch. The object
                // passed to the update carries only the ID and the name.
                if (ContactStatus_ID != "0")
                {
                    if (!OwnsContactStatus(data.ContactStatus_ID))
                        throw new UnauthorizedAccessException("Access denied.");
                    Adv_ContactStatus.UpdateAdv_ContactStatus(data);
                }
                else
                {
                    // New rows get the cookie's company and branch, type 0, and an unarchived
                    // state.
                    data.ContactStatus_Company_Ref = companyID;
                    data.ContactStatus_Branch_Ref = branchID;
                    data.ContactStatus_Type = 0;
                    data.ContactStatus_Archive = false;
                    // Passed by ref so the insert can write back into data.
                    Adv_ContactStatus.InsertAdv_ContactStatus(ref data);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Branch/ContactStatus");
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // A non-empty result names where the status is still in use. That text, with its
                // dashes and spaces trimmed, goes into the error message and nothing is deleted.
                string canDelete = Adv_ContactStatus.CanDeleteContactStatus(ID);
                if (!string.IsNullOrEmpty(canDelete))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + canDelete.Trim('-', ' ');
                }
                else
                {
                    Adv_ContactStatus.DeleteAdv_ContactStatus(ID);

                    TempData["Message"] = "اطلاعات حذف شد.";
                }

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Branch/ContactStatus");
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Archive(long ID = 0, string ContactStatus_Archive = "True")
        {
            try
            {
                if (!OwnsContactStatus(ID))
                    throw new UnauthorizedAccessException("Access denied.");
                // Only the exact string "True" archives. For example, "true" or "False" both store
                // false.
                Adv_ContactStatus.UpdateAdv_ContactStatus_Archive(new Adv_ContactStatus
                {
                    ContactStatus_ID = ID,
                    ContactStatus_Archive = ContactStatus_Archive == "True"
                });
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Branch/ContactStatus");
        }

        /// <summary>
        /// Returns true only when id appears in the list for the cookie's company and branch. With
        /// no cookie, both IDs stay 0 and the lookup uses company 0 and branch 0.
        /// </summary>
        private bool OwnsContactStatus(long id)
        {
            long branchID = 0, companyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    branchID = long.Parse(authCookie["BranchID"]);
                if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    companyID = long.Parse(authCookie["CompanyID"]);
            }

            // Each check runs a full list query and scans it linearly, stopping at the first
            // match.
            foreach (var item in Adv_ContactStatus.SelectAllAdv_ContactStatus(companyID, branchID))
                if (item.ContactStatus_ID == id)
                    return true;
            return false;
        }
    }
}
