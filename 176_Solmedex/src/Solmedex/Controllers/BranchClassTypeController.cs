/*
 * Lets users in the Branch role manage class types, which form a tree through parent references.
 * Every action reads the company and branch ids from the encrypted "Solmedex" cookie, and both
 * stay 0 when the cookie or a field is missing. Index lists the branch's types as a flattened
 * tree, and ComboBox renders a selector with the first type preselected. Register and Delete first
 * check with IsBranchClassType that the target id is among that company and branch's types.
 * Failures are stored in TempData rather than thrown, and the write actions always redirect back
 * to /Branch/ClassType.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class BranchClassTypeController : Controller
    {
        #region ComboBox
        [Authorize(Roles = "Branch")]
        public PartialViewResult ComboBox(string All = "No", string AllText = "همه", string ControlID = "ClassType")
        {
            List<Edu_ClassType> model = new List<Edu_ClassType>();
            // These ViewBag values are set before the try, so the partial still renders with an
            // empty list and ClassTypeID 0 if loading fails.
            ViewBag.All = All;
            ViewBag.AllText = AllText;
            ViewBag.ControlID = ControlID;
            ViewBag.ClassTypeID = 0;
            try
            {
                // long.Parse throws on a non-numeric cookie value, and the catch below turns that
                // into a TempData error.
                long CompanyID = 0, BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var UserCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(UserCookie["CompanyID"]))
                        CompanyID = long.Parse(UserCookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(UserCookie["BranchID"]))
                        BranchID = long.Parse(UserCookie["BranchID"]);
                }
                // Passes false as the third argument, where Index and IsBranchClassType pass null.
                model = Edu_ClassType.SelectAllEdu_ClassType(CompanyID, BranchID, false);
                // Preselects the first type's id, or 0 when the list is empty.
                ViewBag.ClassTypeID = model.Count > 0 ? model.First().ClassType_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/ClassType/ComboBox.cshtml", model);
        }
        #endregion

        #region Index
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            List<Edu_ClassType> model = new List<Edu_ClassType>();
            try
            {
                long CompanyID = 0, BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var UserCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(UserCookie["CompanyID"]))
                        CompanyID = long.Parse(UserCookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(UserCookie["BranchID"]))
                        BranchID = long.Parse(UserCookie["BranchID"]);
                }
                // The full list is loaded once and then ordered in memory by AddClassType.
                var AllClassType = Edu_ClassType.SelectAllEdu_ClassType(CompanyID, BranchID, null);
                // Gives a depth-first preorder: with roots A (1) and B (2) and child C whose
                // parent is 1, the order is A, C, B.
                AddClassType(ref model, AllClassType);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/ClassType/Index.cshtml", model);
        }
        /// <summary>
        /// Loads the same list as Index for the cookie's ids and reports whether classTypeId is in
        /// it, so only ids belonging to the current company and branch pass.
        /// </summary>
        private bool IsBranchClassType(long classTypeId)
        {
            long CompanyID = 0, BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var UserCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(UserCookie["CompanyID"]))
                    CompanyID = long.Parse(UserCookie["CompanyID"]);
                if (!string.IsNullOrEmpty(UserCookie["BranchID"]))
                    BranchID = long.Parse(UserCookie["BranchID"]);
            }
            return Edu_ClassType.SelectAllEdu_ClassType(CompanyID, BranchID, null)
                .Any(x => x.ClassType_ID == classTypeId);
        }
        private void AddClassType(ref List<Edu_ClassType> model, List<Edu_ClassType> typeList, long? parentId = null)
        {
            // A null parentId selects the roots. Types whose parent is missing from the list are
            // never added.
            foreach (var ct in typeList.Where(x => x.ClassType_Parent_Ref == parentId).ToList())
            {
                model.Add(ct);
                // Each child's own subtree is added right after it, so descendants directly follow
                // their ancestor.
                AddClassType(ref model, typeList, ct.ClassType_ID);
            }
        }
        #endregion

        #region Register
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(
            string ClassType_ID = "0",
            string ClassType_Parent_Ref = "0",
            string ClassType_Name = "",
            string ClassType_Archive = "")
        {
            try
            {
                // A parent value of "0" means a root and becomes null. The name's digits are made
                // English and its characters Persian. The archive flag is true only for the
                // checkbox value "on".
                var parentConfig = new Edu_ClassType
                {
                    ClassType_ID = long.Parse(ClassType_ID),
                    ClassType_Parent_Ref = ClassType_Parent_Ref == "0"
                        ? null : (long?)long.Parse(ClassType_Parent_Ref),
                    ClassType_Name = GlobalFunctions.ArabicToPersian(
                        GlobalFunctions.PersianArabicNumberToEnglish(ClassType_Name)),
                    ClassType_Archive = ClassType_Archive == "on"
                };
                // A nonzero id means an update, allowed only after the ownership check.
                if (ClassType_ID != "0")
                {
                    if (!IsBranchClassType(parentConfig.ClassType_ID))
                    {
                        TempData["Error"] = "اطلاعات یافت نشد.";
                        return Redirect("/Branch/ClassType");
                    }
                    Edu_ClassType.UpdateEdu_ClassType(parentConfig);
                }
                else
                {
                    // Only new records get their company and branch from the cookie.
                    long CompanyID = 0, BranchID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        var UserCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(UserCookie["CompanyID"]))
                            CompanyID = long.Parse(UserCookie["CompanyID"]);
                        if (!string.IsNullOrEmpty(UserCookie["BranchID"]))
                            BranchID = long.Parse(UserCookie["BranchID"]);
                    }
                    parentConfig.ClassType_Company_Ref = CompanyID;
                    parentConfig.ClassType_Branch_Ref = BranchID;
                    // Passed by ref so the insert can hand back the stored instance.
                    Edu_ClassType.InsertEdu_ClassType(ref parentConfig);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/ClassType");
        }
        #endregion

        #region Delete
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // With the default ID of 0, the check fails unless the list contains a type with
                // id 0.
                if (!IsBranchClassType(ID))
                {
                    TempData["Error"] = "اطلاعات یافت نشد.";
                    return Redirect("/Branch/ClassType");
                }
                // A non-empty result means the type is in use; dashes and spaces are trimmed from
                // its ends, so "- Classes - " becomes "Classes".
                var result = Edu_ClassType.CanDeleteClassType(ID);
                if (!string.IsNullOrEmpty(result))
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + result.Trim(new char[] { '-', ' ' });
                else
                {
                    // Deletion runs only when no usage was reported.
                    Edu_ClassType.DeleteEdu_ClassType(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/ClassType");
        }
        #endregion
    }
}
