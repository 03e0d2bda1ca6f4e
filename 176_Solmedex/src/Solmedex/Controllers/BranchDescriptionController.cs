/*
 * Lists, saves and deletes branch descriptions, which are text entries scoped to the branch ID in
 * the encrypted "Solmedex" cookie (0 when the cookie or the value is absent). Register inserts
 * when Description_ID is "0" and updates otherwise, and it always stamps the cookie's branch on
 * the record. Delete first checks that the ID is in that branch's own list. Errors go to
 * TempData["Error"] and successes to TempData["Message"], and the writes redirect to
 * /Branch/Description.
 */
namespace Solmedex.Controllers
{
    using QuameTia;
    using System;
    using System.Collections.Generic;
    using System.Web;
    using System.Web.Mvc;

    public class BranchDescriptionController : Controller
    {
        [Authorize(Roles="Branch")]
        public ActionResult Index()
        {
            // The empty list stays as the model if the cookie or the query fails.
            List<Pub_Description> list = new List<Pub_Description>();
            try
            {
                long branchId = 0L;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        branchId = long.Parse(cookie["BranchID"]);
                    }
                }
                // Only the branch ID filters this list. The company and user values aren't read in
                // this controller.
                list = Pub_Description.SelectAllPub_Description(branchId);
            }
            catch (Exception exception)
            {
                TempData["Error"] = exception.Message;
            }
            return View("~/Views/Branch/Description/Index.cshtml", list);
        }

        [Authorize(Roles="Branch")]
        public RedirectResult Register(string Description_ID = "0", string Description_Text = "")
        {
            try
            {
                long branchId = 0L;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        branchId = long.Parse(cookie["BranchID"]);
                    }
                }
                Pub_Description description = new Pub_Description();
                // Parsed as an int here, while Delete takes a long. An ID outside int range, or
                // one that isn't numeric, throws and is reported by the catch.
                description.Description_ID = int.Parse(Description_ID);
                // Digits are normalised to English and Arabic letters to Persian before saving, in
                // the same way as the other branch forms.
                description.Description_Text = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Description_Text));
                // Set on both paths, so an update also carries the current cookie branch.
                description.Description_Branch_Ref = branchId;
                if (Description_ID != "0")
                {
                    Pub_Description.UpdatePub_Description(description);
                }
                else
                {
                    Pub_Description.InsertPub_Description(ref description);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception exception)
            {
                TempData["Error"] = exception.Message;
            }
            return Redirect("/Branch/Description");
        }

        [Authorize(Roles="Branch")]
        public RedirectResult Delete(long ID = 0L)
        {
            try
            {
                long branchId = 0L;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        branchId = long.Parse(cookie["BranchID"]);
                    }
                }
                // Looks for ID in the branch's own descriptions. If it isn't found, the method
                // redirects without deleting and without setting any message, so an unknown ID or
                // one from another branch changes nothing.
                if (!Pub_Description.SelectAllPub_Description(branchId).Exists(d => d.Description_ID == ID))
                {
                    return Redirect("/Branch/Description");
                }
                // Runs only after the ownership check above has passed.
                Pub_Description.DeletePub_Description(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception exception)
            {
                TempData["Error"] = exception.Message;
            }
            return Redirect("/Branch/Description");
        }
    }
}
