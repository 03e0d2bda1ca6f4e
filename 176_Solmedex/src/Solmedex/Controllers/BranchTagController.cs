/*
 * Lets users in the Branch role list, create, update and delete the tags of their own branch. Each
 * action decrypts the "Solmedex" cookie to get the branch ID, and falls back to 0 when the cookie
 * or its BranchID value is missing. Register and Delete first check through BranchOwnsTag that the
 * tag is in that branch's list, then write, and end every path by redirecting to /Branch/Tag with
 * the outcome in TempData. Any exception, such as a non-numeric ID, is caught and its message is
 * stored as the error.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using QuameTia;

namespace Solmedex.Controllers
{
    public class BranchTagController : Controller
    {
        [AuthorizeAttribute(Roles = "Branch")]
        public ActionResult Index()
        {
            // Starts empty so the view still gets a list when the lookup throws.
            List<Pub_Tag> t = new List<Pub_Tag>();

            try
            {
                long branchID = 0;
                if(Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie c = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(c["BranchID"]))
                    {
                        // Parse throws on a non-numeric value, and the catch turns that into
                        // TempData["Error"] and an empty list.
                        branchID = Int64.Parse(c["BranchID"]);
                    }
                }

                t = Pub_Tag.SelectAllPub_Tag(branchID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Branch/Tag/Index.cshtml", t);
        }

        [AuthorizeAttribute(Roles = "Branch")]
        public RedirectResult Register(string Tag_ID = "0", string Tag_Name = "")
        {
            try
            {
                long branchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie c = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(c["BranchID"]))
                    {
                        branchID = Int64.Parse(c["BranchID"]);
                    }
                }

                Pub_Tag t = new Pub_Tag();

                t.Tag_ID = Int64.Parse(Tag_ID);
                t.Tag_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Tag_Name));
                
                // The raw string picks the path, not the parsed value: "0" inserts, and anything
                // else, even "00", is handled as an update of an existing tag.
                if (Tag_ID != "0")
                {
                    if (!BranchOwnsTag(branchID, t.Tag_ID))
                    {
                        TempData["Error"] = "اطلاعات یافت نشد.";
                        return Redirect("/Branch/Tag");
                    }

                    Pub_Tag.UpdatePub_Tag(t);
                }
                else
                {
                    // New tags are bound to the cookie's branch, and ref lets InsertPub_Tag write
                    // back into t.
                    t.Tag_Branch_Ref = branchID;
                    Pub_Tag.InsertPub_Tag(ref t);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Branch/Tag");
        }

        [AuthorizeAttribute(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                long branchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie c = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(c["BranchID"]))
                    {
                        branchID = Int64.Parse(c["BranchID"]);
                    }
                }

                // The ownership check runs before CanDeleteTag, so another branch's tags are
                // neither inspected nor removed.
                if (!BranchOwnsTag(branchID, ID))
                {
                    TempData["Error"] = "اطلاعات یافت نشد.";
                    return Redirect("/Branch/Tag");
                }

                // A non-empty result describes where the tag is still used and blocks deletion.
                string message = Pub_Tag.CanDeleteTag(ID);

                if (!string.IsNullOrEmpty(message))
                {
                    // Trim strips leading and trailing spaces and dashes, so "- Orders -" becomes
                    // "Orders".
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + message.Trim(new char[] { ' ', '-' });
                }
                else
                {
                    Pub_Tag.DeletePub_Tag(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Branch/Tag");
        }

        private static bool BranchOwnsTag(long branchID, long tagID)
        {
            // Loads the branch's full tag list and tests membership, so a missing tag and a
            // foreign tag both yield false.
            return Pub_Tag.SelectAllPub_Tag(branchID).Exists(x => x.Tag_ID == tagID);
        }
    }
}
