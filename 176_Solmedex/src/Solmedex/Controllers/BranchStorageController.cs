/*
 * Serves the branch-role storage pages: Index renders its default view, and ComboBox loads the
 * storages of the branch taken from the decrypted security cookie and renders them in a drop-down
 * partial view.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class BranchStorageController : Controller
    {
        // GET: BranchStorage
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            return View();
        }

        // لیست انبارها
        [Authorize(Roles = "Branch")]
        public PartialViewResult ComboBox(string All = "No")
        {
            List<QuameTia.Str_Storage> Str_StorageList_ = new List<QuameTia.Str_Storage>();
            // The All flag goes to the view unchanged, defaulting to "No"; this controller does
            // not read it.
            ViewBag.All = All;
            try
            {
                long _branchID = 0;
                // Without the cookie or its BranchID the branch stays 0 and the query runs with 0;
                // any error goes to TempData and the empty list is rendered.
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Security_ = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Security_["BranchID"]))
                    {
                        _branchID = long.Parse(Security_["BranchID"]);
                    }
                }

                Str_StorageList_ = QuameTia.Str_Storage.SelectAllStr_Storage(_branchID, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/Storage/ComboBox.cshtml", Str_StorageList_);
        }
    }
}
