/*
 * Lists, deletes, creates and updates access records for the company and branch IDs read from the
 * encrypted "Solmedex" cookie. Every action needs the Branch role. Delete and update first pass
 * the ID through BelongsToBranch, which reloads the branch's list and checks that the ID is in it.
 * Errors and results go into TempData, and the mutating actions always redirect back to
 * /Branch/Access.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;



namespace Solmedex.Controllers
{
    public class BranchAccessController : Controller
    {
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // The list is created before the try so the view still gets an empty list when
            // decryption, parsing or the query throws.
            List<Pub_Access> _Pub_Access = new List<Pub_Access>();
            try
            {
                // Both IDs stay 0 when the cookie is missing or a key is empty. A non-numeric
                // value makes Int64.Parse throw, which the catch turns into an error, and the list
                // stays empty.
                long _BranchID = 0; long _CompanyID = 0;
                #region کد تعیین احراز هویت بر اساس رمزگذاری کوکی
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie _httpCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_httpCookie["CompanyID"]))
                        _CompanyID = Int64.Parse(_httpCookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(_httpCookie["BranchID"]))
                        _BranchID = Int64.Parse(_httpCookie["BranchID"]);
                }
                #endregion
                // Records are filtered by the company and branch pair taken from the cookie.
                _Pub_Access = Pub_Access.SelectAllPub_Access(_CompanyID, _BranchID);
            }
            catch (Exception _e) { TempData["Error"] = _e.Message; }
            return View("~/Views/Branch/Access/Index.cshtml", _Pub_Access);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // The ownership check runs before anything else, so an ID from another branch, or
                // the default 0 unless a listed record has that ID, returns the error without
                // deleting.
                if (!BelongsToBranch(ID))
                {
                    TempData["Error"] = "اطلاعات یافت نشد.";
                    return Redirect("/Branch/Access");
                }
                // A non-empty result marks the record as still in use. Its leading and trailing
                // dashes and spaces are trimmed before it is appended to the error text.
                string _Result = Pub_Access.CanDeleteAccess(ID);
                if (!string.IsNullOrEmpty(_Result))
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + _Result.Trim(new char[] { '-', ' '});
                else
                {
                    Pub_Access.DeletePub_Access(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception _e) { TempData["Error"] = _e.Message; }
            return Redirect("/Branch/Access");
        }
        
        [Authorize(Roles = "Branch")]
        public RedirectResult Register
        (
            string Access_ID = "0",
            string Access_Name = "",
            string Access_Permission = "",
            string Access_AttendancePrintCount = "0",
            string Access_RegistrationPrintCount = "0"
        )
        {
            try
            {
                Pub_Access _Pub_Access = new Pub_Access();
                // All fields are parsed before the ID check, so any non-numeric value throws into
                // the catch and nothing is saved.
                _Pub_Access.Access_ID = long.Parse(Access_ID);
                _Pub_Access.Access_Name = Access_Name;
                _Pub_Access.Access_Permission = Access_Permission;
                _Pub_Access.Access_AttendancePrintCount = int.Parse(Access_AttendancePrintCount);
                _Pub_Access.Access_RegistrationPrintCount = int.Parse(Access_RegistrationPrintCount);
                // The raw string is compared, not the parsed value, so "00" takes the update path
                // with ID 0.
                if (Access_ID != "0")
                {
                    if (!BelongsToBranch(_Pub_Access.Access_ID))
                    {
                        TempData["Error"] = "اطلاعات یافت نشد.";
                        return Redirect("/Branch/Access");
                    }
                    Pub_Access.UpdatePub_Access(_Pub_Access);
                }
                else
                {
                    long _BranchID = 0; long _CompanyID = 0;
                    #region کد تعیین احراز هویت بر اساس رمزگذاری کوکی
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie _httpCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(_httpCookie["CompanyID"]))
                            _CompanyID = Int64.Parse(_httpCookie["CompanyID"]);
                        if (!string.IsNullOrEmpty(_httpCookie["BranchID"]))
                            _BranchID = Int64.Parse(_httpCookie["BranchID"]);
                    }
                    #endregion
                    // New records take their company and branch from the cookie, not from the
                    // form.
                    _Pub_Access.Access_Company_Ref = _CompanyID;
                    _Pub_Access.Access_Branch_Ref = _BranchID;
                    Pub_Access.InsertPub_Access(ref _Pub_Access);
                }
                // This message is set only when the insert or update call returned without
                // throwing.
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception _e) { TempData["Error"] = _e.Message; }
            return Redirect("/Branch/Access");
        }

        /// <summary>
        /// Decrypts the cookie the same way the actions do, loads the whole access list for that
        /// company and branch, and scans it for the ID. Each call costs one full query.
        /// </summary>
        private bool BelongsToBranch(long ID)
        {
            long _BranchID = 0; long _CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie _httpCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(_httpCookie["CompanyID"]))
                    _CompanyID = Int64.Parse(_httpCookie["CompanyID"]);
                if (!string.IsNullOrEmpty(_httpCookie["BranchID"]))
                    _BranchID = Int64.Parse(_httpCookie["BranchID"]);
            }
            List<Pub_Access> _Pub_Access = Pub_Access.SelectAllPub_Access(_CompanyID, _BranchID);
            // A null list counts as "does not belong".
            return _Pub_Access != null && _Pub_Access.Exists(_Item => _Item.Access_ID == ID);
        }
    }
}
