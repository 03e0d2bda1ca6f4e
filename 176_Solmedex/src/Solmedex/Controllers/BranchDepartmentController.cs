/*
 * Handles department administration for users in the Branch role, scoped by company, branch and
 * user IDs read from the encrypted "Solmedex" cookie. Index lists departments and ComboBox renders
 * a selectable list. Delete, Register and Access change data. The update path of Register, Delete
 * and Access first call IsOwnDepartment, which re-reads the cookie and checks the ID against the
 * same listing Index shows. Each action catches exceptions into TempData["Error"] and reports
 * success in TempData["Message"], and every redirecting action redirects whether it succeeded or
 * failed.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class BranchDepartmentController : Controller
    {
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // Starts as an empty list so that, if the cookie read or the query throws, the view
            // still receives an empty list rather than null.
            List<Pub_Department> res = new List<Pub_Department>();

            try
            {
                // Each ID stays 0 when the cookie or its key is absent, and the query then runs
                // with those zeros.
                long CompanyID = 0; long BranchID = 0; long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    // A key that is present but not numeric makes long.Parse throw, which lands in
                    // the catch below.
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
                res = Pub_Department.SelectAllPub_Department(CompanyID, BranchID, UserID);
            }
            catch (Exception exp)
            {
                // Only the message is kept, and the view still renders with whatever res held at
                // the time.
                TempData["Error"] = exp.Message;
            }

            return View("~/Views/Branch/Department/Index.cshtml", res);
        }

        /// <summary>
        /// An ID counts as owned only if it appears in the department list for the cookie's
        /// company, branch and user. For example, if that list holds IDs 3 and 7, ID 7 returns true
        /// and ID 5 returns false. With no try/catch here, parse or query errors propagate to the
        /// caller's catch.
        /// </summary>
        private bool IsOwnDepartment(long ID)
        {
            long CompanyID = 0; long BranchID = 0; long UserID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["UserID"])) UserID = long.Parse(cookie["UserID"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"])) CompanyID = long.Parse(cookie["CompanyID"]);
                if (!string.IsNullOrEmpty(cookie["BranchID"])) BranchID = long.Parse(cookie["BranchID"]);
            }
            // This is a linear scan over the whole list, run again on each call.
            foreach (var d in Pub_Department.SelectAllPub_Department(CompanyID, BranchID, UserID))
            {
                if (d.Department_ID == ID) return true;
            }
            return false;
        }

        [Authorize(Roles = "Branch")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // The thrown message reaches TempData["Error"] through the catch below, and
                // nothing is deleted.
                if (!IsOwnDepartment(ID)) throw new Exception("دسترسی مجاز نیست.");
                // Non-empty text describes the records that block deletion, and empty text means
                // the department can be deleted.
                string exp = Pub_Department.CanDeleteDepartment(ID);
                if (!string.IsNullOrEmpty(exp))
                {
                    // Trim strips hyphens and spaces from both ends of the returned text, so "-
                    // Visits -" becomes "Visits".
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + exp.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    //حذف رکورد
                    Pub_Department.DeletePub_Department(ID);

                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception exp)
            {
                TempData["Error"] = exp.Message;
            }
            // Both outcomes go back to the list page, where TempData carries the result.
            return Redirect("/Branch/Department");
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Department_ID = "0", string Department_Name = "", string Department_AccCode = "0", string Department_Archive = "", string Department_ShowPortal = "")
        {
            try
            {
                Pub_Department res = new Pub_Department();
                // Non-numeric ID or account code input throws here or below, and nothing is saved.
                res.Department_ID = long.Parse(Department_ID);
                res.Department_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Department_Name));
                res.Department_AccCode = int.Parse(Department_AccCode);
                // An HTML checkbox without a value attribute posts "on" when ticked and nothing
                // otherwise, so a missing value means false.
                res.Department_Archive = (Department_Archive == "on");
                res.Department_ShowPortal = (Department_ShowPortal == "on");

                //ویرایش یا افزودن
                if (Department_ID != "0")
                {
                    // The ID is compared as a string, so only exactly "0" takes the insert branch,
                    // and every other value must pass the ownership check before updating.
                    if (!IsOwnDepartment(res.Department_ID)) throw new Exception("دسترسی مجاز نیست.");
                    Pub_Department.UpdatePub_Department(res);
                }
                else
                {
                    // On insert, the company and branch come from the cookie, not from the form.
                    long CompanyID = 0; long BranchID = 0; long UserID = 0;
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

                        if (!string.IsNullOrEmpty(cookie["UserID"]))
                        {
                            UserID = long.Parse(cookie["UserID"]);
                        }
                    }

                    res.Department_Company_Ref = CompanyID;
                    res.Department_Branch_Ref = BranchID;
                    // res is passed by ref and its Department_ID is read afterwards to build the
                    // user link.
                    Pub_Department.InsertPub_Department(ref res);

                    //دسترسی کاربر وارد شده باشد
                    UserDepartments userDepartment = new UserDepartments();
                    userDepartment.UserDepartmentRel_Department_Ref = res.Department_ID;
                    userDepartment.UserDepartmentRel_Branch_Ref = BranchID;
                    userDepartment.UserDepartmentRel_User_Ref = UserID;
                    // Links the new department to the cookie's user and branch.
                    UserDepartments.InsertPub_UserDepartmentRel(ref userDepartment);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception exp)
            {
                TempData["Error"] = exp.Message;
            }
            return Redirect("/Branch/Department");
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult ComboBox(string All = "No", string AllText = "همه", string ControlID = "departments")
        {
            List<Pub_Department> res = new List<Pub_Department>();
            // These values pass through to the partial view unchanged.
            ViewBag.All = All;
            ViewBag.AllText = AllText;
            ViewBag.ControlID = ControlID;
            try
            {
                long CompanyID = 0; long BranchID = 0;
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
                // Unlike Index, this filters by the authenticated user name rather than the
                // cookie's UserID.
                res = Pub_Department.SelectUser_Departments(CompanyID, BranchID, User.Identity.Name);
            }
            catch (Exception exp)
            {
                // The partial view is still returned, and the message stays in TempData until a
                // later request reads it.
                TempData["Error"] = exp.Message;
            }
            return PartialView("~/Views/Branch/Department/ComboBox.cshtml", res);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Access(long ID = 0)
        {
            try
            {
                //شعبه انتخابی
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                }

                //کاربرهای شعبه انتخابی این پایگاه
                if (!IsOwnDepartment(ID)) throw new Exception("اطلاعات یافت نشد.");
                // Ownership is checked before any row is written. Requesting page 1 with size
                // int.MaxValue fetches every user of the branch, with an empty filter string.
                var Users = UsersInRoles.SelectAllBranchUsersInRoles(1, int.MaxValue, BranchID, "");

                foreach (var user in Users)
                {
                    // The existence check keeps repeat calls from duplicating links. For example,
                    // with three branch users of whom one is already linked, only two rows are
                    // inserted.
                    if (!UserDepartments.ExistsUserDepartment(user.User_ID, ID, BranchID))
                    {
                        UserDepartments userDepartment = new UserDepartments();
                        userDepartment.UserDepartmentRel_Branch_Ref = BranchID;
                        userDepartment.UserDepartmentRel_Department_Ref = ID;
                        userDepartment.UserDepartmentRel_User_Ref = user.User_ID;
                        UserDepartments.InsertPub_UserDepartmentRel(ref userDepartment);
                    }
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception exp)
            {
                TempData["Error"] = exp.Message;
            }
            // Unlike the other actions, this one redirects to the Branch result page rather than
            // the department list.
            return Redirect("/Branch/Result");
        }
    }
}
