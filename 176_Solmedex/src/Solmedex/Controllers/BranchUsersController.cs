/*
 * Manages a branch's users: it lists them a page at a time with a keyword search, loads the lookup
 * lists for the edit form, saves a user with their branch link and their department, account,
 * discount and request-type assignments, removes a user from the branch, and returns those
 * assignments as JSON. Every action reads the branch and company IDs from the encrypted "Solmedex"
 * cookie, and an ID stays 0 when the cookie or its value is missing. Those IDs scope every data
 * call. Write actions report their outcome through TempData "Message" or "Error" and then
 * redirect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.Security;
using System.Web.Mvc;
using Stimulsoft.Report;
using System.Data;
using System.Runtime.Serialization.Json;
using System.Text;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    public class BranchUsersController : Controller
    {
        /// <summary>
        /// Rows per page. Data uses it for both the count-based page total and the page fetch, so
        /// the two always agree.
        /// </summary>
        int pageSize = 20;
        
        /// <summary>
        /// Removes user ID from the cookie's branch only when CanDeleteUserBranch returns a null or
        /// empty string. Any other return value names what still refers to the user and becomes
        /// part of the error text. Any exception's message becomes the error, and the method always
        /// ends in a redirect.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, String returnUrl = "")
        {
            try
            {
                long Branch_ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                    {
                        // long.Parse throws on a non-numeric cookie value. The outer catch turns
                        // that into TempData["Error"], and no delete happens.
                        Branch_ID = long.Parse(Cookie["BranchID"]);
                    }
                }
                string Reference = QuameTia.Pub_User.CanDeleteUserBranch(ID, Branch_ID);
                if (!string.IsNullOrEmpty(Reference))
                {
                    // Trim strips only leading and trailing '-' and ' ' characters, so a reference
                    // text such as "- Invoices -" is shown as "Invoices".
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Reference.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    // The call passes null first and then the branch and user IDs, so only this
                    // branch's link is targeted, not the user record.
                    QuameTia.Pub_UserBranchRel.DeletePub_UserBranchRel(null,Branch_ID, ID);

                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch(Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Url.IsLocalUrl accepts only same-site paths. An absolute external address or an
            // empty returnUrl sends the browser to /Branch/Users.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Users");
        }

        /// <summary>
        /// Returns one page of the branch's users that match Keyword as a partial view. The ViewBag
        /// values are set to 0 before the try block, so on any failure the view still gets page
        /// values and an empty list.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(string PageIndex = "1", string Keyword = "")
        {
            List<QuameTia.UsersInRoles> Users = new List<QuameTia.UsersInRoles>();
            ViewBag.Keyword = Keyword;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long Branch_ID = 0;
                long Company_ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                    {
                        Branch_ID = long.Parse(Cookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                    {
                        Company_ID = long.Parse(Cookie["CompanyID"]);
                    }
                }
                // Persian or Arabic digits become English digits and Arabic letters become Persian
                // ones. This is the same normalisation Register applies to names before saving, so
                // the search text takes the form of the stored text.
                string conditionalSearch = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
                // The count query uses the same branch and condition as the page query below, so
                // the page total matches the rows that can actually be fetched.
                int PageCount = QuameTia.GlobalFunctions.GetPageCount(QuameTia.UsersInRoles.SelectAllBranchUsersInRolesCount(Branch_ID, conditionalSearch, null), pageSize);

                // A non-numeric PageIndex makes int.Parse throw. The catch then leaves an empty
                // list and page values of 0.
                int PageIndexNo = int.Parse(PageIndex);
                // The order of the two clamps matters. Clamping to PageCount first and then
                // raising to 1 means an empty result (PageCount 0) still ends on page 1. For
                // example, a request for 7 with PageCount 3 gives 3, and with PageCount 0 it gives
                // 0 and then 1.
                if (PageIndexNo > PageCount) PageIndexNo = PageCount;
                if (PageIndexNo <= 0) PageIndexNo = 1;

                Users = QuameTia.UsersInRoles.SelectAllBranchUsersInRoles(PageIndexNo, pageSize, Branch_ID, conditionalSearch, null);
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = PageIndexNo;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Users is still the empty list created at the start if anything above threw.
            return PartialView("~/Views/Branch/Users/Data.cshtml", Users);
        }

        /// <summary>
        /// Builds the edit-form model from lookup lists for the cookie's company and branch. The
        /// user rows themselves are not loaded here; Data supplies them. PageIndex only passes
        /// through ViewBag.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            BranchUsersModel Model = new BranchUsersModel
            {

            };
            ViewBag.PageIndex = PageIndex;
            try
            {
                long Branch_ID = 0;
                long Company_ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                    {
                        Company_ID = long.Parse(Cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                    {
                        Branch_ID = long.Parse(Cookie["BranchID"]);
                    }
                }
                // The lookups run in order. If one throws, the rest are skipped, the error goes to
                // TempData, and the view still renders with the model as filled so far.
                Model.AccountList = QuameTia.Csh_Account.SelectAllCsh_Account(Company_ID, Branch_ID, null, null, false);
                Model.DepartmentList = QuameTia.Pub_Department.SelectAllPub_Department(Company_ID, Branch_ID, null, false, null);
                Model.DiscountTypeList = QuameTia.Pub_DiscountType.SelectAllPub_DiscountType(Company_ID, Branch_ID, null, true);
                // Request types are filtered by company only; no branch ID is passed.
                Model.RequestTypeList = QuameTia.Req_RequestType.SelectAllReq_RequestType(Company_ID, false, null, null, null, null);
                Model.AccessList = QuameTia.Pub_Access.SelectAllPub_Access(Company_ID, Branch_ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Branch/Users/Index.cshtml", Model);
        }

        /// <summary>
        /// Saves a user: User_ID "0" creates a new one, and any other value edits that user. The
        /// steps run in order: normalise the text, check that the user belongs to the company, find
        /// or create the membership login, then sync email, role and approval. After that it saves
        /// the Pub_User row, adds or updates the branch link, and applies the four JSON assignment
        /// lists, each followed by its comma-separated deletes. Every early stop and every
        /// exception redirects with an error.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string User_ID = "0", string User_Customer_Ref = "0", String UserName = "", String Password = "", String OldPassword = "", String User_Email = "", String User_FName = "",
            String User_LName = "", String User_Phone = "", String User_Mobile = "", String IsApproved = "", string UserBranchRel_Access_Ref = "0", string UserBranchRel_Permission = "",
            string DepartmentList = "[]", string DepartmentDelete = "",
             string AccountList = "[]", string AccountDelete = "",
              string DiscountList = "[]", string DiscountDelete = "",
               string RequestList = "[]", string RequestDelete = "",
               string returnUrl = "")
        {
            try
            {
                // UserName and Password get the same digit and letter normalisation as the names.
                // A password typed with Persian digits is therefore created, and compared in
                // ChangePassword, with English digits.
                User_FName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(User_FName));
                User_LName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(User_LName));
                User_Email = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(User_Email));
                UserName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(UserName));
                Password = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Password));

                long Branch_ID = 0;
                long Company_ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                    {
                        Company_ID = long.Parse(Cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                    {
                        Branch_ID = long.Parse(Cookie["BranchID"]);
                    }
                }
                // When editing, the stored user's company must equal the cookie's company. On a
                // mismatch the method stops before anything is changed. The same user is loaded
                // again further down to be edited.
                if (User_ID != "0" && QuameTia.Pub_User.SelectPub_User(long.Parse(User_ID), null).User_Company_Ref != Company_ID)
                {
                    TempData["Error"] = "کاربر متعلق به این شرکت نیست";
                    return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Users");
                }
                // The membership login is looked up by the submitted UserName, not by User_ID, for
                // both new and edited users.
                MembershipUser aspnetUser = System.Web.Security.Membership.GetUser(UserName);
                // A new user may not take a name that already has a login. When editing, the login
                // found under UserName is reused.
                if (User_ID == "0" && aspnetUser != null)
                {
                    TempData["Error"] = "کاربر با نام کاربری انتخاب شده در سیستم موجود است";
                    return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Users");
                }

                // This is reached for a new user, or for an edit whose UserName has no login yet.
                // The login is created with the submitted Password.
                if (aspnetUser == null)
                {
                    aspnetUser = System.Web.Security.Membership.CreateUser(UserName, Password);
                }
                // UpdateUser is called only when the email actually differs, so an unchanged email
                // costs no extra write.
                if (User_Email != aspnetUser.Email)
                {
                    aspnetUser.Email = User_Email;
                    System.Web.Security.Membership.UpdateUser(aspnetUser);
                }
                if (!System.Web.Security.Roles.IsUserInRole(aspnetUser.UserName, "Branch"))
                {
                    System.Web.Security.Roles.AddUserToRole(aspnetUser.UserName, "Branch");
                }
                // Only the value "on" counts as approved; any other value, including an empty one,
                // counts as not approved. UpdateUser runs only when the stored flag would change.
                if ((IsApproved == "on" && aspnetUser.IsApproved == false) || (IsApproved != "on" && aspnetUser.IsApproved == true))
                {
                    aspnetUser.IsApproved = IsApproved == "on";
                    System.Web.Security.Membership.UpdateUser(aspnetUser);
                }

                // A fresh object is used for an insert, and the stored row is reloaded for an
                // edit. Either way, the form fields below overwrite names, phones and email.
                QuameTia.Pub_User Pub_User = new QuameTia.Pub_User();
                if (User_ID != "0")
                {
                    Pub_User = QuameTia.Pub_User.SelectPub_User(long.Parse(User_ID), null);
                }
                Pub_User.User_FName = User_FName;
                Pub_User.User_LName = User_LName;
                Pub_User.User_Phone = User_Phone; 
                Pub_User.User_Mobile = User_Mobile;
                Pub_User.User_Email = User_Email;
                // "0" means no customer reference and is stored as null. Any other value must
                // parse as a long, or the catch reports the error.
                if (User_Customer_Ref == "0")
                {
                    Pub_User.User_Customer_Ref = null;
                }
                else
                {
                    Pub_User.User_Customer_Ref = long.Parse(User_Customer_Ref);
                }
                // ProviderUserKey is turned into text and parsed as a Guid to link the Pub_User
                // row to the membership login.
                Pub_User.User_UserID = Guid.Parse(aspnetUser.ProviderUserKey.ToString());
                if (User_ID != "0")
                {
                    // A password change is tried only when Password differs from OldPassword, so
                    // equal values skip it. If ChangePassword returns false, the method stops
                    // before updating Pub_User. The email, role and approval changes above are
                    // already saved by then.
                    if (OldPassword != Password && !aspnetUser.ChangePassword(OldPassword, Password))
                    {
                        TempData["Error"] = "تغییر رمز عبور انجام نشد";
                        return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Users");
                    }
                    QuameTia.Pub_User.UpdatePub_User(Pub_User);
                }
                else
                {
                    // A new user starts with email and mobile unconfirmed, User_IsMain true, the
                    // cookie's company, and a permission string of 256 '1' characters.
                    Pub_User.User_EmailConfirmed = false;
                    Pub_User.User_MobileConfirmed = false;
                    Pub_User.User_IsMain = true;
                    Pub_User.User_Company_Ref = Company_ID;
                    Pub_User.User_Permission = "";
                    for (int i = 0; i < 256; i++)
                        Pub_User.User_Permission += "1";

                    // Pub_User is passed by ref, and every relation row below uses its User_ID.
                    // The insert must therefore leave the new ID on this object.
                    QuameTia.Pub_User.InsertPub_User(ref Pub_User);
                }

                // If a branch link already exists, only its access reference and permission text
                // are updated. Otherwise a new UserBranches row joins the cookie's branch to this
                // user. UserBranchRel_Access_Ref defaults to "0" and must parse as a long.
                if (QuameTia.Pub_UserBranchRel.ExistsUserInBranch(Branch_ID, Pub_User.User_ID))
                {
                    QuameTia.Pub_UserBranchRel Pub_UserBranchRel = QuameTia.Pub_UserBranchRel.SelectPub_UserBranchRel(null, Pub_User.User_ID, Branch_ID);
                    Pub_UserBranchRel.UserBranchRel_Access_Ref = long.Parse(UserBranchRel_Access_Ref);
                    Pub_UserBranchRel.UserBranchRel_Permission = UserBranchRel_Permission;
                    QuameTia.Pub_UserBranchRel.UpdatePub_UserBranchRel(Pub_UserBranchRel);
                }
                else
                {
                    QuameTia.UserBranches Pub_UserBranchRel = new QuameTia.UserBranches();
                    Pub_UserBranchRel.UserBranchRel_Branch_Ref = Branch_ID;
                    Pub_UserBranchRel.UserBranchRel_User_Ref = Pub_User.User_ID;
                    Pub_UserBranchRel.UserBranchRel_Access_Ref = long.Parse(UserBranchRel_Access_Ref);
                    Pub_UserBranchRel.UserBranchRel_Permission = UserBranchRel_Permission;
                    QuameTia.UserBranches.InsertPub_UserBranchRel(ref Pub_UserBranchRel);
                }

                // DepartmentList is a JSON array of UserDepartments, and the default "[]" gives no
                // iterations. Each item's user and branch references are overwritten with this
                // user and the cookie's branch, so values sent by the client for those are
                // ignored. isNew chooses between insert and update.
                MemoryStream mStreamDepartments = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(DepartmentList));
                DataContractJsonSerializer serializerDepartments = new DataContractJsonSerializer(typeof(List<QuameTia.UserDepartments>));

                foreach (QuameTia.UserDepartments Department in serializerDepartments.ReadObject(mStreamDepartments) as System.Collections.Generic.List<QuameTia.UserDepartments>)
                {
                    QuameTia.UserDepartments modelDepartment = Department;
                    modelDepartment.UserDepartmentRel_User_Ref = Pub_User.User_ID;
                    modelDepartment.UserDepartmentRel_Branch_Ref = Branch_ID;

                    if (Department.isNew)
                    {
                        QuameTia.UserDepartments.InsertPub_UserDepartmentRel(ref modelDepartment);
                    }
                    else
                    {
                        QuameTia.UserDepartments.UpdatePub_UserDepartmentRel(modelDepartment);
                    }
                }
                mStreamDepartments.Close();

                // DepartmentDelete holds comma-separated row IDs, so "12,15" deletes rows 12 and
                // 15. An empty string skips the loop. A stray comma yields an empty piece that
                // long.Parse rejects, which ends in the error message. Rows are deleted by ID
                // alone.
                if (!string.IsNullOrEmpty(DepartmentDelete))
                {
                    foreach (string del in DepartmentDelete.Split(','))
                    {
                        QuameTia.Pub_UserDepartmentRel.DeletePub_UserDepartmentRel(long.Parse(del));
                    }
                }

                // Accounts follow the same pattern: each JSON item is stamped with this user and
                // branch, and isNew picks insert or update.
                MemoryStream mStreamAccounts = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(AccountList));
                DataContractJsonSerializer serializerAccounts = new DataContractJsonSerializer(typeof(List<QuameTia.UserAccounts>));

                foreach (QuameTia.UserAccounts Account in serializerAccounts.ReadObject(mStreamAccounts) as System.Collections.Generic.List<QuameTia.UserAccounts>)
                {
                    QuameTia.UserAccounts modelAccount = Account;
                    modelAccount.UserAccountRel_User_Ref = Pub_User.User_ID;
                    modelAccount.UserAccountRel_Branch_Ref = Branch_ID;

                    if (Account.isNew)
                    {
                        QuameTia.UserAccounts.InsertPub_UserAccountRel(ref modelAccount);
                    }
                    else
                    {
                        QuameTia.UserAccounts.UpdatePub_UserAccountRel(modelAccount);
                    }
                }
                mStreamAccounts.Close();

                // Account deletes use the same comma-separated ID format as department deletes.
                if (!string.IsNullOrEmpty(AccountDelete))
                {
                    foreach (string del in AccountDelete.Split(','))
                    {
                        QuameTia.Pub_UserAccountRel.DeletePub_UserAccountRel(long.Parse(del));
                    }
                }

                // Discounts follow the same pattern as the lists above.
                MemoryStream mStreamDiscounts = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(DiscountList));
                DataContractJsonSerializer serializerDiscounts = new DataContractJsonSerializer(typeof(List<QuameTia.UserDiscounts>));

                foreach (QuameTia.UserDiscounts Discount in serializerDiscounts.ReadObject(mStreamDiscounts) as System.Collections.Generic.List<QuameTia.UserDiscounts>)
                {
                    QuameTia.UserDiscounts modelDiscount = Discount;
                    modelDiscount.UserDiscountRel_User_Ref = Pub_User.User_ID;
                    modelDiscount.UserDiscountRel_Branch_Ref = Branch_ID;

                    if (Discount.isNew)
                    {
                        QuameTia.UserDiscounts.InsertPub_UserDiscountRel(ref modelDiscount);
                    }
                    else
                    {
                        QuameTia.UserDiscounts.UpdatePub_UserDiscountRel(modelDiscount);
                    }
                }
                mStreamDiscounts.Close();

                if (!string.IsNullOrEmpty(DiscountDelete))
                {
                    foreach (string del in DiscountDelete.Split(','))
                    {
                        // Each discount delete passes the row ID and two nulls.
                        QuameTia.Pub_UserDiscountRel.DeletePub_UserDiscountRel(long.Parse(del), null, null);
                    }
                }

                // Request types follow the same pattern. Inside the loop below, Request names the
                // list item, not the controller's HTTP request.
                MemoryStream mStreamRequests = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(RequestList));
                DataContractJsonSerializer serializerRequests = new DataContractJsonSerializer(typeof(List<QuameTia.Req_RequestTypeUserRel>));

                foreach (QuameTia.Req_RequestTypeUserRel Request in serializerRequests.ReadObject(mStreamRequests) as System.Collections.Generic.List<QuameTia.Req_RequestTypeUserRel>)
                {
                    QuameTia.Req_RequestTypeUserRel modelRequest = Request;
                    modelRequest.RequestTypeUserRel_User_Ref = Pub_User.User_ID;
                    modelRequest.RequestTypeUserRel_Branch_Ref = Branch_ID;

                    if (Request.isNew)
                    {
                        QuameTia.Req_RequestTypeUserRel.InsertReq_RequestTypeUserRel(ref modelRequest);
                    }
                    else
                    {
                        QuameTia.Req_RequestTypeUserRel.UpdateReq_RequestTypeUserRel(modelRequest);
                    }
                }
                mStreamRequests.Close();

                // Request-type deletes use the same comma-separated ID format.
                if (!string.IsNullOrEmpty(RequestDelete))
                {
                    foreach (string del in RequestDelete.Split(','))
                    {
                        QuameTia.Req_RequestTypeUserRel.DeleteReq_RequestTypeUserRel(long.Parse(del));
                    }
                }

                // The success message is set only when every step above finished without an
                // exception.
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Users");
        }

        /// <summary>
        /// Returns the department rows of user ID in the cookie's branch as JSON. AllowGet lets a
        /// GET request receive the JSON. With the default ID 0 and no cookie, both filters are 0.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public JsonResult Departments(long ID = 0)
        {
            long branchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                {
                    branchID = long.Parse(Cookie["BranchID"]);
                }
            }
            List<QuameTia.UserDepartments> data = QuameTia.UserDepartments.SelectAllUserDepartments(ID, branchID);

            return Json(data, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns the account rows of user ID in the cookie's branch as JSON. A third argument,
        /// null, is passed to the query.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public JsonResult Accounts(long ID = 0)
        {
            long branchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                {
                    branchID = long.Parse(Cookie["BranchID"]);
                }
            }
            List<QuameTia.UserAccounts> data = QuameTia.UserAccounts.SelectAllUserAccounts(ID, branchID, null);

            return Json(data, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns the discount rows of user ID in the cookie's branch as JSON, using the same
        /// cookie handling as the other JSON actions.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public JsonResult Discounts(long ID = 0)
        {
            long branchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                {
                    branchID = long.Parse(Cookie["BranchID"]);
                }
            }
            List<QuameTia.UserDiscounts> data = QuameTia.UserDiscounts.SelectAllUserDiscounts(ID, branchID);

            return Json(data, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Returns the request-type rows of user ID in the cookie's branch as JSON. These are the
        /// rows Register reads and writes as RequestList.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public JsonResult RequestTypes(long ID = 0)
        {
            long branchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                {
                    branchID = long.Parse(Cookie["BranchID"]);
                }
            }
            List<QuameTia.Req_RequestTypeUserRel> data = QuameTia.Req_RequestTypeUserRel.SelectAllReq_RequestTypeUserRel(ID, branchID);

            return Json(data, JsonRequestBehavior.AllowGet);
        }
    }
}
