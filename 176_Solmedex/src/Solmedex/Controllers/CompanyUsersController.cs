/*
 * Manages a company's branch users: listing, searching, creating, editing and deleting them, and
 * editing each user's links to branches, departments, accounts, discount types and request types.
 * Most actions read the company ID from the encrypted "Solmedex" cookie. They use it both to scope
 * queries and to refuse changes to users whose User_Company_Ref differs. Register saves in a fixed
 * order: the membership account and roles, then the Pub_User row, then the branch links, which
 * need the row's User_ID. AccessRegister later edits the links under one existing user-branch row,
 * and the JSON actions supply the form with the current links. Failures are caught and reported
 * through TempData, then the action redirects or renders as usual.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using System.Web.Security;
using System.Runtime.Serialization.Json;
using System.IO;
using System.Text;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Every action requires the Company role; those that change or list company users take the
    /// company from the cookie, never from request parameters.
    /// </summary>
    public class CompanyUsersController : Controller
    {
        /// <summary>
        /// Rows per page for Data and Search; it goes both to GetPageCount and to the paged select,
        /// so the clamped page index and the rows returned agree.
        /// </summary>
        int pageSize = 10;

        #region Actions
        //--------------------------------------------------------------------------------------------
        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            // Deletes a user only after two checks pass: the user must belong to the cookie's
            // company, and CanDeleteUser must report no dependent records. Any exception, such as
            // an ID with no row, is stored in TempData["Error"], and the method still redirects.
            try
            {
                // Stays 0 when the cookie or its CompanyID value is missing, so the ownership
                // check below then matches only users whose company ref equals 0.
                long Company_ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var _Cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_Cookies["CompanyID"]))
                    {
                        // long.Parse throws on a non-numeric value; the catch below turns that
                        // into the error message.
                        Company_ID = long.Parse(_Cookies["CompanyID"]);
                    }
                }
                // Ownership guard: a user of another company is left untouched and the caller is
                // sent back with an error.
                if (Pub_User.SelectPub_User(ID).User_Company_Ref != Company_ID)
                {
                    TempData["Error"] = "کاربر متعلق به این شرکت نیست";
                    return Redirect(SafeReturnUrl(returnUrl));
                }

                // --- Check Can Delete
                string Message = Pub_User.CanDeleteUser(ID);
                // A non-empty message names what still references the user; leading and trailing
                // dashes and spaces are trimmed off before it is shown.
                if (!string.IsNullOrEmpty(Message))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Message.Trim(new char[] { '-', ' ' });
                    return Redirect(SafeReturnUrl(returnUrl));
                }

                // The membership account is fetched before the row is deleted, because User_UserID
                // can only be read from the row while it still exists.
                var _MembershipUser = Membership.GetUser(Pub_User.SelectPub_User(ID).User_UserID);
                // The login is removed only when the row delete reports at least one affected row,
                // so a row delete that changes nothing leaves the membership account in place.
                if (Pub_User.DeletePub_User(ID) > 0)
                {
                    Membership.DeleteUser(_MembershipUser.UserName);
                }

                // Set whenever no exception occurred, even if DeletePub_User affected no rows.
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            // Success and error paths both end here; SafeReturnUrl swaps a non-local return URL
            // for the users page.
            return new RedirectResult(SafeReturnUrl(returnUrl));
        }
        //--------------------------------------------------------------------------------------------
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(long ID = 0, int PageIndex = 1, string Keyword = "")
        {
            // Starts empty so the partial view still renders an empty grid when the query throws.
            List<UsersInRoles> _list = new List<UsersInRoles>();

            // The ID argument is echoed to the view as BranchID and, when non-zero, is also passed
            // below as the user filter.
            ViewBag.BranchID = ID;
            ViewBag.Keyword = Keyword;
            // These zero defaults stay in place when an exception stops the code below.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                long Company_ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var _Cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_Cookies["CompanyID"]))
                    {
                        Company_ID = long.Parse(_Cookies["CompanyID"]);
                    }
                }

                long? User_ID = null;

                // An ID of 0 means no filter; any other value narrows the list to that one user.
                if (ID != 0)
                {
                    User_ID = ID;
                }

                // The keyword goes through the same two GlobalFunctions conversions that Register
                // applies to names, so searches and stored text use one form.
                string _Keyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));

                int _PageIndex = PageIndex;
                // The count query uses the same company, role, keyword and user filters as the
                // data query below, so the page count matches the rows that can be fetched.
                int _PageCount = GlobalFunctions.GetPageCount(UsersInRoles.SelectAllCompanyUsersInRolesCount(Company_ID, "branch", _Keyword, User_ID), pageSize);
                // Clamp: asking for page 5 when there are 3 pages shows page 3; with no matches
                // the count is 0, so the index first drops to 0 and the next check lifts it to 1.
                if (_PageIndex > _PageCount)
                {
                    _PageIndex = _PageCount;
                }
                if (_PageIndex <= 0)
                {
                    _PageIndex = 1;
                }

                _list = UsersInRoles.SelectAllCompanyUsersInRoles(_PageIndex, pageSize, Company_ID, "branch", _Keyword, User_ID);


                // Written only after the query succeeds; the view uses them to draw the pager.
                ViewBag.PageCount = _PageCount;
                ViewBag.PageIndex = _PageIndex;
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }

            return PartialView("~/Views/Company/Users/Data.cshtml", _list);
        }
        //--------------------------------------------------------------------------------------------
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            // Created before the try, so the view still gets a model, with whatever lists loaded,
            // if a lookup throws.
            CompanyUsersModel _Model = new CompanyUsersModel();

            ViewBag.PageIndex = PageIndex;

            try
            {
                long Company_ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var _Cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_Cookies["CompanyID"]))
                    {
                        Company_ID = long.Parse(_Cookies["CompanyID"]);
                    }
                }

                // Page 1 with size int.MaxValue loads every branch of the company in one call.
                _Model.BranchList = Pub_Branch.SelectAllPub_Branch(1, int.MaxValue, Company_ID);
                _Model.RequestTypeList = Req_RequestType.SelectAllReq_RequestType(Company_ID, false);
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return View("~/Views/Company/Users/Index.cshtml", _Model);
        }
        //--------------------------------------------------------------------------------------------
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string User_ID = "0", string User_Customer_Ref = "0", string UserName = "", string Password = "", string OldPassword = "", string User_Email = "", string User_FName = "", string User_LName = "", string User_Phone = "", string User_Mobile = "", string User_Permission = "", string IsApproved = "", string CompanyUser = "", string AdminUser = "", string BranchList = "[]", string BranchDelete = "", string returnUrl = "")
        {
            // Creates a user when User_ID is "0" and otherwise updates that user. Checkbox fields
            // count as ticked only when their value is exactly "on".
            try
            {
                // The name and email fields are normalized with the same conversions used for
                // search keywords.
                User_FName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(User_FName));
                User_LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(User_LName));
                User_Email = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(User_Email));
                UserName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(UserName));
                // Password gets the same conversion before it reaches the membership provider,
                // both on create and on change.
                Password = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Password));
                long Company_ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var _Cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_Cookies["CompanyID"]))
                    {
                        Company_ID = long.Parse(_Cookies["CompanyID"]);
                    }
                }

                // For an edit, the existing user must belong to the cookie's company. The && skips
                // the lookup for new users, and a non-numeric User_ID throws into the catch.
                if (User_ID != "0" && Pub_User.SelectPub_User(long.Parse(User_ID)).User_Company_Ref != Company_ID)
                {
                    TempData["Error"] = "کاربر متعلق به این شرکت نیست";
                    return new RedirectResult(SafeReturnUrl(returnUrl));
                }

                // The membership account is found by the submitted UserName for both new and
                // edited users.
                var _MembershipUser = Membership.GetUser(UserName);

                // A new user may not take a login name that already exists.
                if (User_ID == "0" && _MembershipUser != null)
                {
                    TempData["Error"] = "کاربر با نام کاربری انتخاب شده در سیستم موجود است";
                    return new RedirectResult(SafeReturnUrl(returnUrl));
                }

                // Reached for a new user, and also for an edit whose submitted name has no account
                // yet; that new account is then linked to the existing row through User_UserID
                // below.
                if (_MembershipUser == null)
                {
                    _MembershipUser = Membership.CreateUser(UserName, Password);
                }

                // Email and approval are written back only when they differ from the stored
                // values, so unchanged fields cause no UpdateUser call.
                if (User_Email != _MembershipUser.Email)
                {
                    _MembershipUser.Email = User_Email;
                    Membership.UpdateUser(_MembershipUser);
                }

                // Every user saved here gets the Branch role, added only when missing.
                if (!Roles.IsUserInRole(_MembershipUser.UserName, "Branch"))
                {
                    Roles.AddUserToRole(_MembershipUser.UserName, "Branch");
                }

                // The condition is true only when the stored approval flag disagrees with the
                // checkbox, e.g. checkbox "on" with IsApproved false.
                if ((IsApproved == "on" && _MembershipUser.IsApproved == false) || (IsApproved != "on" && _MembershipUser.IsApproved == true))
                {
                    _MembershipUser.IsApproved = (IsApproved == "on");
                    Membership.UpdateUser(_MembershipUser);
                }

                //Update User
                var _Record = new Pub_User();
                // For an edit, the stored row is loaded so fields not assigned below keep their
                // current values.
                if (User_ID != "0")
                {
                    _Record = Pub_User.SelectPub_User(long.Parse(User_ID));
                }


                _Record.User_FName = User_FName;
                _Record.User_LName = User_LName;
                _Record.User_Phone = User_Phone;
                _Record.User_Mobile = User_Mobile;
                _Record.User_Email = User_Email;
                _Record.User_Permission = User_Permission;
                // "0" stores no customer; any other value must parse as a long.
                if (User_Customer_Ref == "0")
                {
                    _Record.User_Customer_Ref = null;
                }
                else
                {
                    _Record.User_Customer_Ref = long.Parse(User_Customer_Ref);
                }
                // Ties the row to the membership account by parsing the provider key's string form
                // into a Guid.
                _Record.User_UserID = Guid.Parse(_MembershipUser.ProviderUserKey.ToString());


                if (User_ID != "0")
                {
                    // The password changes only when it differs from OldPassword. A failed change
                    // returns here, after the email, approval and Branch role were already saved
                    // but before the row is updated.
                    if (OldPassword != Password)
                    {
                        if (!_MembershipUser.ChangePassword(OldPassword, Password))
                        {
                            TempData["Error"] = "تغییر رمز عبور انجام نشد";
                            return new RedirectResult(SafeReturnUrl(returnUrl));
                        }
                    }
                    Pub_User.UpdatePub_User(_Record);
                }
                else
                {
                    // New rows start with email and mobile unconfirmed and are bound to the
                    // cookie's company; _Record is passed by ref and its User_ID is read
                    // afterwards to tag the branch links.
                    _Record.User_EmailConfirmed = false;
                    _Record.User_MobileConfirmed = false;
                    _Record.User_IsMain = true;
                    _Record.User_Company_Ref = Company_ID;
                    Pub_User.InsertPub_User(ref _Record);
                }

                //Users In Roles
                if (CompanyUser == "on")
                {
                    // The Company and Admin roles follow their checkboxes: added when ticked and
                    // missing, removed when unticked and present.
                    if (!Roles.IsUserInRole(_MembershipUser.UserName, "Company"))
                    {
                        Roles.AddUserToRole(_MembershipUser.UserName, "Company");
                    }
                }
                else
                {
                    if (Roles.IsUserInRole(_MembershipUser.UserName, "Company"))
                    {
                        Roles.RemoveUserFromRole(_MembershipUser.UserName, "Company");
                    }
                }

                // Same add-or-remove rule, applied to the Admin role.
                if (AdminUser == "on")
                {
                    if (!Roles.IsUserInRole(_MembershipUser.UserName, "Admin"))
                    {
                        Roles.AddUserToRole(_MembershipUser.UserName, "Admin");
                    }
                }
                else
                {
                    if (Roles.IsUserInRole(_MembershipUser.UserName, "Admin"))
                    {
                        Roles.RemoveUserFromRole(_MembershipUser.UserName, "Admin");
                    }
                }


                //---- Register Access
                MemoryStream _MS = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(BranchList));


                // BranchList is a JSON array read with DataContractJsonSerializer; the default
                // "[]" gives an empty list and no inserts. Only items with isNew true are
                // inserted, and the rest are merely tagged.
                foreach (var item in (new DataContractJsonSerializer(typeof(List<UserBranches>)).ReadObject(_MS)) as List<UserBranches>)
                {
                    var _RecordAccess = item;
                    // Each item is tagged with the saved row's User_ID, whether the row was
                    // inserted or updated above.
                    _RecordAccess.UserBranchRel_User_Ref = _Record.User_ID;

                    if (item.isNew == true)
                    {
                        // A new branch link starts with a permission string of 1536 '0'
                        // characters, built one character at a time.
                        _RecordAccess.UserBranchRel_Permission = "";
                        for (int i = 1; i <= 1536; i++)
                        {
                            _RecordAccess.UserBranchRel_Permission = _RecordAccess.UserBranchRel_Permission + "0";
                        }

                        // After the branch link is inserted, the user is linked to every
                        // department, non-archived account, active discount type and company
                        // request type of that branch. A new link therefore starts with full
                        // coverage, which AccessRegister can narrow later.
                        UserBranches.InsertPub_UserBranchRel(ref _RecordAccess);
                        //---- Insert All Department
                        foreach (var itemDepartment in Pub_Department.SelectAllPub_Department(Department_Company_Ref: Company_ID, Department_Branch_Ref: _RecordAccess.UserBranchRel_Branch_Ref))
                        {
                            // Each department link carries department, branch and user refs; the
                            // same pattern repeats for accounts and discounts below.
                            var _RecordDepsrtment = new UserDepartments();
                            _RecordDepsrtment.UserDepartmentRel_Department_Ref = itemDepartment.Department_ID;
                            _RecordDepsrtment.UserDepartmentRel_Branch_Ref = _RecordAccess.UserBranchRel_Branch_Ref;
                            _RecordDepsrtment.UserDepartmentRel_User_Ref = _Record.User_ID;
                            UserDepartments.InsertPub_UserDepartmentRel(ref _RecordDepsrtment);
                        }
                        //---- Insert All Accounts
                        foreach (var itemAccount in Csh_Account.SelectAllCsh_Account(Account_Company_Ref: Company_ID, Account_Branch_Ref: _RecordAccess.UserBranchRel_Branch_Ref, Account_Archive: false))
                        {
                            var _AccountRel = new UserAccounts();
                            _AccountRel.UserAccountRel_Account_Ref = itemAccount.Account_ID;
                            _AccountRel.UserAccountRel_Branch_Ref = _RecordAccess.UserBranchRel_Branch_Ref;
                            _AccountRel.UserAccountRel_User_Ref = _Record.User_ID;
                            UserAccounts.InsertPub_UserAccountRel(ref _AccountRel);
                        }
                        //---- Insert All Discounts
                        foreach (var itemDiscount in Pub_DiscountType.SelectAllPub_DiscountType(DiscountType_Company_Ref: Company_ID, DiscountType_Branch_Ref: _RecordAccess.UserBranchRel_Branch_Ref, DiscountType_Active: true))
                        {
                            // Only discount types selected with DiscountType_Active true reach
                            // this loop.
                            var _DiscountRel = new UserDiscounts();

                            _DiscountRel.UserDiscountRel_DiscountType_Ref = itemDiscount.DiscountType_ID;
                            _DiscountRel.UserDiscountRel_Branch_Ref = _RecordAccess.UserBranchRel_Branch_Ref;
                            _DiscountRel.UserDiscountRel_User_Ref = _Record.User_ID;

                            UserDiscounts.InsertPub_UserDiscountRel(ref _DiscountRel);
                        }
                        //---- Insert All RequestType
                        foreach (var itemRequestType in Req_RequestType.SelectAllReq_RequestType(RequestType_Company_Ref: Company_ID))
                        {
                            // Request types are selected by company alone, yet each link row is
                            // stamped with this branch's ref.
                            var _RequestTypeRel = new Req_RequestTypeUserRel();

                            _RequestTypeRel.RequestTypeUserRel_RequestType_Ref = itemRequestType.RequestType_ID;
                            _RequestTypeRel.RequestTypeUserRel_Branch_Ref = _RecordAccess.UserBranchRel_Branch_Ref;

                            _RequestTypeRel.RequestTypeUserRel_User_Ref = _Record.User_ID;

                            Req_RequestTypeUserRel.InsertReq_RequestTypeUserRel(ref _RequestTypeRel);
                        }
                    }
                }
                _MS.Close();


                // BranchDelete is a comma-separated list of link IDs, deleted after the inserts. A
                // part that fails to parse throws into the catch, leaving every earlier change
                // saved.
                if (!string.IsNullOrEmpty(BranchDelete))
                {
                    foreach (var item in BranchDelete.Split(new char[] { ',' }))
                    {
                        Pub_UserBranchRel.DeletePub_UserBranchRel(long.Parse(item));
                    }
                }

                // Reached only when every step above succeeded.
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return new RedirectResult(SafeReturnUrl(returnUrl));
        }
        [Authorize(Roles = "Company")]
        public RedirectResult AccessRegister(string User_ID = "0", string Branch_ID = "0", string DepartmentList = "[]", string DepartmentDelete = "", string AccountList = "[]", string AccountDelete = "", string DiscountList = "[]", string DiscountDelete = "", string RequestList = "[]", string RequestDelete = "", string UserBranchRel_Access_Ref = "", string UserBranchRel_Permission = "")
        {
            // Saves one user's links under one branch in four passes: departments, accounts,
            // discounts and request types. Each pass inserts the isNew items of its JSON list and
            // then deletes the comma-separated IDs. The user-branch row's access ref and
            // permission string are updated last, and every path ends at /Company/Result.
            try
            {
                long Company_ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var _Cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_Cookies["CompanyID"]))
                    {
                        Company_ID = long.Parse(_Cookies["CompanyID"]);
                    }
                }
                // Ownership guard as in Delete; a User_ID that fails to parse or matches no row
                // ends in the catch.
                if (Pub_User.SelectPub_User(long.Parse(User_ID)).User_Company_Ref != Company_ID)
                {
                    TempData["Error"] = "کاربر متعلق به این شرکت نیست";
                    return new RedirectResult("/Company/Result");
                }

                MemoryStream _MS = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(DepartmentList));


                // The user ref comes from User_ID and overrides whatever the JSON item carried;
                // items without isNew true are skipped.
                foreach (var item in (new DataContractJsonSerializer(typeof(List<UserDepartments>)).ReadObject(_MS)) as List<UserDepartments>)
                {
                    var _Record = item;
                    _Record.UserDepartmentRel_User_Ref = long.Parse(User_ID);
                    if (item.isNew == true)
                    {
                        UserDepartments.InsertPub_UserDepartmentRel(ref _Record);
                    }
                }
                _MS.Close();
                // Deletes run after the inserts of the same pass; an ID that fails to parse stops
                // the method with the earlier passes already written.
                if (!string.IsNullOrEmpty(DepartmentDelete))
                {
                    foreach (var item in DepartmentDelete.Split(new char[] { ',' }))
                    {
                        Pub_UserDepartmentRel.DeletePub_UserDepartmentRel(long.Parse(item));
                    }
                }



                // The stream variable is reused for each list, each time over a fresh UTF-8
                // buffer.
                _MS = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(AccountList));


                foreach (var item in (new DataContractJsonSerializer(typeof(List<UserAccounts>)).ReadObject(_MS)) as List<UserAccounts>)
                {
                    var _Record = item;
                    _Record.UserAccountRel_User_Ref = long.Parse(User_ID);
                    if (item.isNew == true)
                    {
                        UserAccounts.InsertPub_UserAccountRel(ref _Record);
                    }
                }
                _MS.Close();
                if (!string.IsNullOrEmpty(AccountDelete))
                {
                    foreach (var item in AccountDelete.Split(new char[] { ',' }))
                    {
                        Pub_UserAccountRel.DeletePub_UserAccountRel(long.Parse(item));
                    }
                }

                _MS = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(DiscountList));


                // Discount links follow the same insert-then-delete rule as departments and
                // accounts.
                foreach (var item in (new DataContractJsonSerializer(typeof(List<UserDiscounts>)).ReadObject(_MS)) as List<UserDiscounts>)
                {
                    var _Record = item;
                    _Record.UserDiscountRel_User_Ref = long.Parse(User_ID);

                    if (item.isNew == true)
                    {
                        UserDiscounts.InsertPub_UserDiscountRel(ref _Record);
                    }
                }
                _MS.Close();
                if (!string.IsNullOrEmpty(DiscountDelete))
                {
                    foreach (var item in DiscountDelete.Split(new char[] { ',' }))
                    {
                        Pub_UserDiscountRel.DeletePub_UserDiscountRel(long.Parse(item));
                    }
                }

                _MS = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(RequestList));


                // Request-type links, the last of the four passes.
                foreach (var item in (new DataContractJsonSerializer(typeof(List<Req_RequestTypeUserRel>)).ReadObject(_MS)) as List<Req_RequestTypeUserRel>)
                {
                    var _Record = item;
                    _Record.RequestTypeUserRel_User_Ref = long.Parse(User_ID);

                    if (item.isNew == true)
                    {
                        Req_RequestTypeUserRel.InsertReq_RequestTypeUserRel(ref _Record);
                    }
                }
                _MS.Close();
                if (!string.IsNullOrEmpty(RequestDelete))
                {
                    foreach (var item in RequestDelete.Split(new char[] { ',' }))
                    {
                        Req_RequestTypeUserRel.DeleteReq_RequestTypeUserRel(long.Parse(item));
                    }
                }

                // The row to update is found by user and branch IDs, with null passed for the
                // first argument.
                var _RecordAccess = Pub_UserBranchRel.SelectPub_UserBranchRel(null, long.Parse(User_ID), long.Parse(Branch_ID));
                // UserBranchRel_Access_Ref must parse as a long; the empty default throws here,
                // after all four passes were already saved, and the error goes to TempData.
                _RecordAccess.UserBranchRel_Access_Ref = long.Parse(UserBranchRel_Access_Ref);
                // The permission string sent by the form replaces the stored one as is.
                _RecordAccess.UserBranchRel_Permission = UserBranchRel_Permission;

                Pub_UserBranchRel.UpdatePub_UserBranchRel(_RecordAccess);

                TempData["Message"] = "اطلاعات ثبت شد";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            // Success and error both land on the result page, which shows the TempData message.
            return new RedirectResult("/Company/Result");
        }
        //-------------------------------------------------------------------------------------------
        [Authorize(Roles = "Company")]
        public JsonResult Branches(long ID = 0)
        {
            // Returns the user's branch links as JSON; GET is allowed so the edit form can fetch
            // them with a plain request.
            List<UserBranches> _result = UserBranches.SelectAllUserBranches(ID);
            return Json(_result, JsonRequestBehavior.AllowGet);
        }
        [Authorize(Roles = "Company")]
        public JsonResult Departments(long ID = 0, string BranchID = "0")
        {
            // BranchID arrives as text and is parsed here; these lookup actions have no try block,
            // so a non-numeric value throws out of the action.
            List<UserDepartments> _result = UserDepartments.SelectAllUserDepartments(ID, long.Parse(BranchID));
            return Json(_result, JsonRequestBehavior.AllowGet);
        }
        [Authorize(Roles = "Company")]
        public JsonResult Accounts(long ID = 0, string BranchID = "0")
        {
            // Account links of the user under one branch, in the same shape AccessRegister reads
            // back.
            List<UserAccounts> _result = UserAccounts.SelectAllUserAccounts(ID, long.Parse(BranchID));
            return Json(_result, JsonRequestBehavior.AllowGet);
        }
        [Authorize(Roles = "Company")]
        public JsonResult Discounts(long ID = 0, string BranchID = "0")
        {
            // Discount links of the user under one branch.
            List<UserDiscounts> _result = UserDiscounts.SelectAllUserDiscounts(ID, long.Parse(BranchID));
            return Json(_result, JsonRequestBehavior.AllowGet);
        }
        [Authorize(Roles = "Company")]
        public JsonResult RequestTypes(long ID = 0, string BranchID = "0")
        {
            // Request-type links of the user under one branch.
            List<Req_RequestTypeUserRel> _result = Req_RequestTypeUserRel.SelectAllReq_RequestTypeUserRel(ID, long.Parse(BranchID));
            return Json(_result, JsonRequestBehavior.AllowGet);
        }
        [Authorize(Roles = "Company")]
        public JsonResult Access(long ID = 0, string BranchID = "0")
        {
            // Returns the single user-branch row that AccessRegister updates, so the form can show
            // its access ref and permission string.
            Pub_UserBranchRel _result = Pub_UserBranchRel.SelectPub_UserBranchRel(null, ID, long.Parse(BranchID));
            return Json(_result, JsonRequestBehavior.AllowGet);
        }
        //--------------------------------------------------------------------------------------------
        [Authorize(Roles = "Company")]
        public PartialViewResult ComboBox(long ID = 0, string All = "No")
        {
            // Loads every branch user of the company in one page (index 1, size int.MaxValue) with
            // no keyword; a non-zero ID narrows it to one user.
            List<UsersInRoles> _list = new List<UsersInRoles>();
            // The All flag is passed through to the view untouched.
            ViewBag.All = All;
            try
            {
                long Company_ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var _Cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_Cookies["CompanyID"]))
                    {
                        Company_ID = long.Parse(_Cookies["CompanyID"]);
                    }
                }
                long? User_ID = null;
                if (ID != 0)
                {
                    User_ID = ID;
                }

                _list = UsersInRoles.SelectAllCompanyUsersInRoles(1, int.MaxValue, Company_ID, "branch", "", User_ID);
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }

            return PartialView("~/Views/Company/Users/ComboBox.cshtml", _list);
        }
        [Authorize(Roles = "Company")]
        public PartialViewResult Search(int PageIndex = 1, string Keyword = "")
        {
            // Works like Data but without a user filter; the count and data queries both get
            // _IsApproved true, so only approved users are listed.
            List<UsersInRoles> _list = new List<UsersInRoles>();

            ViewBag.Keyword = Keyword;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                long Company_ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var _Cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_Cookies["CompanyID"]))
                    {
                        Company_ID = long.Parse(_Cookies["CompanyID"]);
                    }
                }


                string _Keyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));

                int _PageIndex = PageIndex;
                // Same clamping as in Data: an index past the last page drops to it, and zero
                // pages lifts the index to 1.
                int _PageCount = GlobalFunctions.GetPageCount(UsersInRoles.SelectAllCompanyUsersInRolesCount(Company_ID, "branch", _Keyword, _IsApproved: true), pageSize);
                if (_PageIndex > _PageCount)
                {
                    _PageIndex = _PageCount;
                }
                if (_PageIndex <= 0)
                {
                    _PageIndex = 1;
                }

                // Uses the clamped index, so a stale page number still returns the last page's
                // rows.
                _list = UsersInRoles.SelectAllCompanyUsersInRoles(_PageIndex, pageSize, Company_ID, "branch", _Keyword, _IsApproved: true);


                ViewBag.PageCount = _PageCount;
                ViewBag.PageIndex = _PageIndex;
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }

            return PartialView("~/Views/Company/Users/Search.cshtml", _list);
        }
        #endregion

        /// <summary>
        /// Keeps returnUrl only when Url.IsLocalUrl accepts it; anything else, including the empty
        /// default, becomes /Company/Users.
        /// </summary>
        private string SafeReturnUrl(string returnUrl)
        {
            return Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Users";
        }
    }
}
