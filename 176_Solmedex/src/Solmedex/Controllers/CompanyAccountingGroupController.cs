/*
 * Handles a company's accounting groups: shows them as a tree, creates or updates one, and deletes
 * one. Each action reads the company id (and, for the listing, the year id) from the encrypted
 * "Solmedex" cookie, and uses zero when the cookie or value is missing. Index flattens the group
 * hierarchy depth-first through AddGroup and loads the year's top-level codings. Register and
 * Delete first check that the group and its parent belong to the company, then redirect to the
 * group page with a message or error in TempData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;


namespace Solmedex.Controllers
{
    public class CompanyAccountingGroupController : Controller
    {

        [System.Web.Mvc.Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            AccountingGroupModel model = new AccountingGroupModel();

            try
            {
                #region Prepare Post Variable

                var PostCompanyID = 0L;
                var PostYearID = 0L;
                var PostYearNo = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var cr = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cr["CompanyID"])) PostCompanyID = long.Parse(cr["CompanyID"]);
                    if (!string.IsNullOrEmpty(cr["YearID"])) PostYearID = long.Parse(cr["YearID"]);
                }

                // The year number comes from the year id stored in the cookie and is used below to
                // filter codings for that year.
                PostYearNo = QuameTia.Pub_Year.SelectPub_Year(PostYearID).Year_No;

                #endregion

                var groupList = Acc_Group.SelectAllAcc_Group(PostCompanyID);

                // Passing null starts the walk at root groups. Each group is followed by its whole
                // subtree, so the list is in pre-order: roots A and C with child B under A give A,
                // B, C.
                AddGroup(ref model, groupList, null);

                // Keeps only codings with no Coding_Coding_Ref, meaning top-level codings.
                model.CodingList = Acc_Coding.SelectAllAcc_Coding(PostCompanyID, PostYearNo).Where(x => !x.Coding_Coding_Ref.HasValue).ToList();
            }
            catch (Exception ex)
            {
                // The view is still rendered with whatever parts of the model were filled before
                // the failure.
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/CompanyAccounting/Group.cshtml", model);
        }
        

        /// <summary>
        /// Adds the children of parentId in list order, recursing into each child before moving to
        /// its next sibling.
        /// </summary>
        void AddGroup(ref AccountingGroupModel model, List<Acc_Group> groupList, long? parentId)
        {
            foreach (var g in groupList.Where(x => x.Group_Parent_Ref == parentId).ToList())
            {
                model.GroupList.Add(g);
                AddGroup(ref model, groupList, g.Group_ID);
            }
        }

        /// <summary>
        /// Walks up parent links from parentId and returns true if it reaches groupId. Example:
        /// groups 1 (root), 2 (parent 1), 3 (parent 2); moving group 1 under 3 checks 3, then 2,
        /// then 1, which matches. The seen set ends the walk if the links loop, and a parent not in
        /// the list yields null, which also ends it.
        /// </summary>
        private bool IsInSubtree(List<Acc_Group> groups, long groupId, long? parentId)
        {
            var seen = new HashSet<long>();
            while (parentId.HasValue && seen.Add(parentId.Value))
            {
                if (parentId.Value == groupId) return true;
                parentId = groups.Where(x => x.Group_ID == parentId.Value).Select(x => x.Group_Parent_Ref).FirstOrDefault();
            }
            return false;
        }

        [System.Web.Mvc.Authorize(Roles = "Company")]
        public RedirectResult Register(string Group_ID = "0", string Group_Des = "", string Group_Parent_Ref = "0", string Group_Kind = "Demand")
        {
            try
            {
                Acc_Group model = new Acc_Group();

                model.Group_ID = Int64.Parse(Group_ID);
                model.Group_Des = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Group_Des));
                // "Debt" maps to true; any other value, including the default "Demand", maps to
                // false.
                model.Group_Kind = Group_Kind == "Debt" ? true : false;
                
                // "0" means the group has no parent and is a root.
                if (Group_Parent_Ref == "0")
                    model.Group_Parent_Ref = null;
                else
                    model.Group_Parent_Ref = long.Parse(Group_Parent_Ref);

                #region Get Session Values

                var sessionCompanyId = 0L;
                var sessionYearId = 0L;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var cr = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cr["CompanyID"])) sessionCompanyId = long.Parse(cr["CompanyID"]);
                }
                #endregion

                var companyGroups = Acc_Group.SelectAllAcc_Group(sessionCompanyId);

                // Group_ID "0" marks a new group. An existing id must belong to the session
                // company, and so must any parent that is given.
                if ((Group_ID != "0" && !companyGroups.Any(x => x.Group_ID == model.Group_ID)) ||
                    (model.Group_Parent_Ref.HasValue && !companyGroups.Any(x => x.Group_ID == model.Group_Parent_Ref.Value)))
                {
                    TempData["Error"] = "گروه یافت نشد.";
                    return Redirect("/Company/Accounting/Group");
                }

                // Blocks choosing the group itself or one of its descendants as parent, which
                // would put a cycle into the tree that AddGroup recurses through.
                if (Group_ID != "0" && IsInSubtree(companyGroups, model.Group_ID, model.Group_Parent_Ref))
                {
                    TempData["Error"] = "گروه بالاتر نمی تواند خود گروه یا زیرگروه آن باشد.";
                    return Redirect("/Company/Accounting/Group");
                }

                if (Group_ID != "0")
                    Acc_Group.UpdateAcc_Group(model);
                else
                {
                    // The company reference is set only on insert.
                    model.Group_Company_Ref = sessionCompanyId;
                    Acc_Group.InsertAcc_Group(ref model);
                }

                TempData["Message"] = "گروه ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Company/Accounting/Group");
        }

        [System.Web.Mvc.Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                var sessionCompanyId = 0L;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var cr = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cr["CompanyID"])) sessionCompanyId = long.Parse(cr["CompanyID"]);
                }

                // Only groups belonging to the session company can be deleted.
                if (!Acc_Group.SelectAllAcc_Group(sessionCompanyId).Any(x => x.Group_ID == ID))
                {
                    TempData["Error"] = "گروه یافت نشد.";
                    return Redirect("/Company/Accounting/Group");
                }

                // A non-empty result lists where the group is used and blocks deletion. Dashes and
                // spaces are trimmed from its ends before it is shown.
                var cn = Acc_Group.CanDeleteGroup(ID);

                if (!string.IsNullOrEmpty(cn))
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + cn.Trim(new char[] { '-', ' ' });
                else
                {
                    Acc_Group.DeleteAcc_Group(ID);
                    TempData["Message"] = "گروه حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            
            return Redirect("/Company/Accounting/Group");
        }
     }
}
