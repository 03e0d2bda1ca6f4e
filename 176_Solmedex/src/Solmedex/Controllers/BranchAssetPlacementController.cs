/*
 * Lists a branch's asset placements in tree order and handles deleting, inserting, updating and
 * filling a dropdown partial. Every action decrypts the "Solmedex" cookie to read BranchID.
 * BranchID stays 0 when the cookie or value is missing, and it scopes every
 * Ast_Placement.SelectAllAst_Placement call to that branch. Delete and update first check that the
 * ID is in that branch's list and otherwise redirect with no message. Outcomes reach the next
 * request through TempData "Message" or "Error", and exceptions are caught and shown by their
 * message rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.SessionState;
using QuameTia;

namespace Solmedex.Controllers
{
    public class BranchAssetPlacementController : Controller
    {

        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            List<Ast_Placement> placementList = new List<Ast_Placement>();

            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie;
                    myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                    {
                        BranchID = (long.Parse(myCookie["BranchID"]));
                    }
                }

                // The query returns rows flat, and AddPlacement reorders them so each child
                // directly follows its parent. For example, rows [C(root), B(parent A), A(root)]
                // become C, A, B.
                var listAstPlacement = Ast_Placement.SelectAllAst_Placement(BranchID);
                AddPlacement(ref placementList, listAstPlacement);
            }
            catch (Exception ex)
            {
                // The view still renders after a failure, with whatever rows were added before the
                // exception, possibly none.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/BranchAsset/Placement/Index.cshtml", placementList);
        }

        /// <summary>
        /// Recursive pre-order walk. Each call scans the whole list for rows whose parent equals
        /// parentId, starting from null for roots, then appends each match and descends into it
        /// before moving to the next sibling. Rows whose parent is not in the list are never
        /// reached and so are left out of the model.
        /// </summary>
        private void AddPlacement(ref List<Ast_Placement> model, List<Ast_Placement> placementList, long? parentId = null)
        {
            foreach (var item in placementList.Where(x => x.Placement_Parent_Ref == parentId).ToList())
            {
                model.Add(item);
                AddPlacement(ref model, placementList, item.Placement_ID);
            }
        }



        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie;
                    myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                    {
                        BranchID = (long.Parse(myCookie["BranchID"]));
                    }
                }
                // An ID not in this branch's list, including the default 0, ends the request with
                // no message at all.
                if (!Ast_Placement.SelectAllAst_Placement(BranchID).Any(x => x.Placement_ID == ID))
                {
                    return Redirect("/Branch/Asset/Placement");
                }
                // A non-empty result means the placement is in use elsewhere, so deletion is
                // skipped. The returned text is trimmed of leading and trailing dashes and spaces,
                // then appended to the user-facing error.
                string error = Ast_Placement.CanDeletePlacement(ID);
                if (!string.IsNullOrEmpty(error))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + error.Trim(new char[] { '-', ' ' });
                }
                else
                {

                    Ast_Placement.DeleteAst_Placement(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Asset/Placement");
        }

        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public RedirectResult Register(string Placement_ID = "0", string Placement_Parent_Ref = "0", string Placement_Name = "", string Placement_Description = "")
        {
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie;
                    myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                    {
                        BranchID = (long.Parse(myCookie["BranchID"]));
                    }
                }
                Ast_Placement pr = new Ast_Placement();
                // This parse runs before the branch check, so a non-numeric ID throws into the
                // catch and shows the parse exception's message.
                pr.Placement_ID = long.Parse(Placement_ID);
                pr.Placement_Name = Placement_Name;
                pr.Placement_Description = Placement_Description;

                // Any ID other than "0" is an update. In that case pr carries only ID, name and
                // description, and its parent and branch refs are left unset.
                if (Placement_ID != "0")
                {
                    if (!Ast_Placement.SelectAllAst_Placement(BranchID).Any(x => x.Placement_ID == pr.Placement_ID))
                    {
                        return Redirect("/Branch/Asset/Placement");
                    }
                    Ast_Placement.UpdateAst_Placement(pr);
                }
                else
                {
                    // A parent of "0" stores a root with a null parent, which is the value
                    // AddPlacement starts its walk from.
                    if (Placement_Parent_Ref == "0")
                    {
                        pr.Placement_Parent_Ref = null;
                    }
                    else
                    {
                        pr.Placement_Parent_Ref = long.Parse(Placement_Parent_Ref);
                    }
                    // On insert, the branch always comes from the cookie, never from the form.
                    pr.Placement_Branch_Ref = BranchID;
                    Ast_Placement.InsertAst_Placement(ref pr);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Asset/Placement");
        }

        /// <summary>
        /// Unlike Index, this returns rows in query order, not tree order.
        /// </summary>
        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public PartialViewResult ComboBox(string All = "No", string AllText = "همه", string ControlID = "Placement")
        {
            List<Ast_Placement> model = new List<Ast_Placement>();

            ViewBag.All = All;
            ViewBag.AllText = AllText;
            ViewBag.ControlID = ControlID;
            ViewBag.PlacementID = 0;
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie;
                    myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                    {
                        BranchID = (long.Parse(myCookie["BranchID"]));
                    }
                }
                model = Ast_Placement.SelectAllAst_Placement(BranchID);
                // Holds the first returned row's ID, or 0 when the branch has no placements or the
                // query threw.
                ViewBag.PlacementID = model.Count > 0 ? model.First().Placement_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchAsset/Placement/ComboBox.cshtml", model);
        }
    }
}
