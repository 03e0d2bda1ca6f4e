/*
 * Serves the company-level department pages: the list, add and edit, delete, the combo box and
 * multi-select partials, and granting a department to every branch user. Each action reads the
 * company ID from the decrypted "Solmedex" cookie, and the ID is 0 when the cookie or its
 * CompanyID entry is absent. Actions on an existing ID first call EnsureCompanyDepartment, which
 * throws unless the ID is in that company's department list, so a request only changes the
 * caller's own records. No exception leaves an action: each catch copies the message into
 * TempData["Error"], and the action still returns its view or redirect.
 */
using BotDetect.Web.Mvc;
using Solmedex.Models;
using QuameTia;
using Stimulsoft.Report;
using Stimulsoft.Report.Export;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyDepartmentController : Controller
    {
        [AuthorizeAttribute(Roles = "Company")]
        public ActionResult Index()
        {
            // Starts empty so that, if the cookie parse or the query throws, the view still gets a
            // list and shows no rows beside the error.
            List<Pub_Department> departmentList = new List<Pub_Department>();
            try
            {
                //-----------------------------------------
                long companyID = 0;
                //-----------------------------------------
                if (Request.Cookies["Solmedex"] != null)
                {
                    // The cookie is decrypted before CompanyID is read. If the entry is present
                    // but not numeric, long.Parse throws a FormatException that the catch below
                    // turns into the error message.
                    var ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                    {
                        companyID = long.Parse(ck["CompanyID"]);
                    }
                }
                //-----------------------------------------
                departmentList = Pub_Department.SelectAllPub_Department(companyID);
                //-----------------------------------------
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Company/Department/Index.cshtml", departmentList);
        }

        [AuthorizeAttribute(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // The ownership check runs before the usage check. An ID outside the company's
                // list, such as another company's, fails with the not-found message, and nothing
                // is queried or deleted.
                EnsureCompanyDepartment(ID);
                // A non-empty result means the department is still referenced elsewhere. That text
                // is shown to the user and the delete is skipped.
                var exists = Pub_Department.CanDeleteDepartment(ID);
                if (!string.IsNullOrEmpty(exists))
                {
                    // Trim removes only leading and trailing dashes and spaces, so a result like
                    // "- A - B -" is shown as "A - B".
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + exists.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    Pub_Department.DeletePub_Department(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Success and failure both redirect to the list, which shows whichever TempData
            // message was set.
            return Redirect("/Company/Department");
        }

        [AuthorizeAttribute(Roles = "Company")]
        public RedirectResult Register(string Department_ID = "0", string Department_Name = "", string Department_AccCode = "0", string Department_Archive = "", string Department_ShowPortal = "")
        {
            try
            {
                Pub_Department department = new Pub_Department();
                // The posted ID decides between insert and update. A non-numeric value throws
                // here, before anything is saved.
                department.Department_ID = long.Parse(Department_ID);
                // The name is normalized by both helpers, digits first and then letters. The
                // AccCode below gets no such step, so int.Parse only accepts it in ASCII digits.
                department.Department_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Department_Name));
                department.Department_AccCode = int.Parse(Department_AccCode);
                // An HTML checkbox posts "on" when checked and nothing when unchecked, so any
                // other value, including the empty default, stores false.
                department.Department_Archive = Department_Archive == "on";
                department.Department_ShowPortal = Department_ShowPortal == "on";
                // The choice uses the raw string, so only exactly "0" inserts. A value such as
                // "00" parses to 0 but takes the update path and its ownership check.
                if (Department_ID != "0")
                {
                    // The object sent to the update is built only from the posted fields; the
                    // company and branch references are set only on the insert path.
                    EnsureCompanyDepartment(department.Department_ID);
                    Pub_Department.UpdatePub_Department(department);
                }
                else
                {
                    long companyID = 0;
                    //-----------------------------------------
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        var ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(ck["CompanyID"]))
                        {
                            companyID = long.Parse(ck["CompanyID"]);
                        }
                    }
                    // New departments belong to the company with no branch. companyID stays 0 when
                    // the cookie has no CompanyID.
                    department.Department_Branch_Ref = null;
                    department.Department_Company_Ref = companyID;
                    //-----------------------------------------
                    Pub_Department.InsertPub_Department(ref department);
                }
                // Reached only when no step above threw.
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Department");
        }

        [AuthorizeAttribute(Roles = "Company")]
        public PartialViewResult ComboBox(string All = "No", string AllText = "همه")
        {
            // Empty by default so the partial still renders, with no options, after an error.
            List<Pub_Department> List = new List<Pub_Department>();
            //-----------------------------------------
            ViewBag.All = All;
            // Both All and this label reach the partial through ViewBag. They are set before the
            // try, so they are present even when loading the list fails.
            ViewBag.AllText = AllText;
            //-----------------------------------------
            try
            {
                //-----------------------------------------
                long companyID = 0;
                //-----------------------------------------
                if (Request.Cookies["Solmedex"] != null)
                {
                    var ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                    {
                        companyID = long.Parse(ck["CompanyID"]);
                    }
                }
                // Archived departments are filtered out here, while Index passes no archive
                // filter.
                List = Pub_Department.SelectAllPub_Department(companyID, Department_Archive: false);
                //-----------------------------------------
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Department/ComboBox.cshtml", List);
        }

        [AuthorizeAttribute(Roles = "Company")]
        public PartialViewResult MultiSelect()
        {
            List<Pub_Department> List = new List<Pub_Department>();
            try
            {
                //-----------------------------------------
                long companyID = 0;
                //-----------------------------------------
                if (Request.Cookies["Solmedex"] != null)
                {
                    var ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                    {
                        companyID = long.Parse(ck["CompanyID"]);
                    }
                }
                // Uses the same archive filter as ComboBox; only the partial view differs.
                List = Pub_Department.SelectAllPub_Department(companyID, Department_Archive: false);
                //-----------------------------------------
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Department/MultiSelect.cshtml", List);
        }

        [AuthorizeAttribute(Roles = "Company")]
        public RedirectResult Access(long ID = 0)
        {
            try
            {
                long companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                    {
                        companyID = long.Parse(ck["CompanyID"]);
                    }
                }
                EnsureCompanyDepartment(ID);
                // Page 1 with int.MaxValue as the page size fetches every branch of the company in
                // one call.
                var branchList = Pub_Branch.SelectAllPub_Branch(1, int.MaxValue, companyID);
                foreach (var branch in branchList)
                {
                    // Uses the same paging values to fetch every user of the branch, with the
                    // empty string and null as the remaining filter arguments.
                    var userlist = UsersInRoles.SelectAllBranchUsersInRoles(1, int.MaxValue, branch.Branch_ID, "", null);
                    foreach (var user in userlist)
                    {
                        // The existence check makes the action repeatable. A second run adds no
                        // duplicate links, only links for users who have been added since.
                        if (!UserDepartments.ExistsUserDepartment(user.User_ID, ID, branch.Branch_ID))
                        {
                            UserDepartments department = new UserDepartments();
                            department.UserDepartmentRel_Branch_Ref = branch.Branch_ID;
                            department.UserDepartmentRel_Department_Ref = ID;
                            department.UserDepartmentRel_User_Ref = user.User_ID;
                            UserDepartments.InsertPub_UserDepartmentRel(ref department);
                        }
                    }
                }
                TempData["Message"] = "دسترسی به همه کاربران داده شد";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // This action ends on /Company/Result rather than the department list.
            return Redirect("/Company/Result");
        }

        /// <summary>
        /// Returns 0 when the cookie or its CompanyID entry is missing. A non-numeric entry throws,
        /// and the calling action catches it.
        /// </summary>
        private long GetCompanyID()
        {
            long companyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(ck["CompanyID"]))
                {
                    companyID = long.Parse(ck["CompanyID"]);
                }
            }
            return companyID;
        }

        private void EnsureCompanyDepartment(long id)
        {
            // Loads the company's whole department list on every call and matches the ID in
            // memory. It throws InvalidOperationException with the not-found message when the ID
            // is absent.
            if (!Pub_Department.SelectAllPub_Department(GetCompanyID()).Any(d => d.Department_ID == id))
            {
                throw new InvalidOperationException("اطلاعات یافت نشد.");
            }
        }
    }
}
