/*
 * Serves the branch portal's pre-registration waiting list: a paged list of entries, deleting and
 * approving single entries, and the branch's pre-registration settings and term lists. Nearly
 * every action first reads the branch id from the "Solmedex" cookie through
 * CookieSecurityProvider.Decrypt and passes it to the QuameTia data methods to scope reads and
 * writes. When the cookie or its BranchID value is missing, that id stays 0. Actions that change
 * data catch any exception and put its message in TempData["Error"], or put a success text in
 * TempData["Message"], then redirect so the next page can show the outcome. The only field shared
 * across actions is pageSize.
 */
namespace Solmedex.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Web;
    using System.Web.Mvc;
    using System.Web.Security;

    /// <summary>
    /// کنترلر پرتال شعبه - پیش ثبت نام  
    /// </summary>
    public class BranchPortalWaitingListController : Controller
    {
        /// <summary>
        /// Rows per page for Data; it feeds both the page-count query and the page fetch, so the
        /// computed page count and the fetched page always use the same size.
        /// </summary>
        int pageSize = 10;

        // GET: BranchPortalWaitingList
        /// <summary>
        /// موجودیت نمایش فرم لیست اطلاعات پیش ثبت نام ها
        /// </summary>
        /// <param name="PageIndex">صفحه جاری</param>
        /// <returns>نمایش فرم لیست اطلاعات پیش ثبت نام ها</returns>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/BranchPortal/WaitingList/Index.cshtml");
        }

        /// <summary>
        /// موجودیت نمایش فرم اطلاعات پیش ثبت نام ها
        /// </summary>
        /// <param name="PageIndex">صفحه جاری</param>
        /// <returns>نمایش فرم اطلاعات پیش ثبت نام ها</returns>
        [Authorize(Roles = "Branch")]
        public ActionResult Data(int PageIndex = 1)
        {
            // These defaults are what the view receives if anything below throws: an empty list,
            // page count 0 and page index 1.
            List<QuameTia.WaitingList> Gets = new List<QuameTia.WaitingList>();
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 1;
            try
            {
                // Branch_Ref stays 0 without the cookie or with an empty BranchID; a non-numeric
                // BranchID makes long.Parse throw, and the catch turns that into
                // TempData["Error"].
                long Branch_Ref = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Encrypt = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Encrypt["BranchID"])) Branch_Ref = long.Parse(Encrypt["BranchID"]);
                }

                var PageIndex1 = PageIndex;
                // The count call passes the same filter arguments as the select below (empty text,
                // false, nulls, Branch_Ref), so the page count describes exactly the rows being
                // paged.
                var PageCount = QuameTia.GlobalFunctions.GetPageCount(QuameTia.WaitingList.SelectAllWaitingListCount("", false, null, null, null, null, null, Branch_Ref, null), pageSize);
                // Clamping runs in this order: cap at PageCount, then raise to at least 1.
                // Example: request 7 with PageCount 3 gives 3; request -2 gives 1; with PageCount
                // 0 any positive request drops to 0 here and is then raised to 1.
                if (PageIndex1 > PageCount) PageIndex1 = PageCount;
                if (PageIndex1 <= 0) PageIndex1 = 1;
                Gets = QuameTia.WaitingList.SelectAllWaitingList(PageIndex1, pageSize, "", false, null, null, null, null, null, Branch_Ref, null);
                // The view gets the clamped index rather than the requested one, so its pager
                // reflects the page actually fetched.
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = PageIndex1;
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return View("~/Views/BranchPortal/WaitingList/Data.cshtml", Gets);
        }

        /// <summary>
        /// موجودیت حذف اطلاعات پیش ثبت نام ها
        /// </summary>
        /// <param name="ID">شماره مشخصه</param>
        /// <param name="returnUrl">آدرس بازگشت</param>
        /// <returns>نمایش صفحه</returns>
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // Same cookie-to-branch lookup as in Data; it must run before the ownership check
                // below, which compares against this value.
                long Branch_Ref = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Encrypt = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Encrypt["BranchID"])) Branch_Ref = long.Parse(Encrypt["BranchID"]);
                }
                // The entry's branch must match the caller's branch, otherwise the thrown message
                // ends up in TempData["Error"] and nothing is deleted; with no cookie Branch_Ref
                // is 0, so only entries whose branch ref is 0 pass.
                if (QuameTia.Edu_WaitingList.SelectEdu_WaitingList(ID).WaitingList_Branch_Ref != Branch_Ref) throw new Exception("دسترسی مجاز نیست.");
                // A non-empty result from CanDeleteWaitingList blocks deletion and is shown in the
                // error text; Trim strips leading and trailing dashes and spaces, so "- x -"
                // becomes "x".
                var CanDelete = QuameTia.WaitingList.CanDeleteWaitingList(ID);
                if (!string.IsNullOrEmpty(CanDelete))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + CanDelete.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    QuameTia.Edu_WaitingList.DeleteEdu_WaitingList(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            // Url.IsLocalUrl decides the target: an empty or non-local returnUrl sends the user to
            // Index instead.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Index"));
        }

        /// <summary>
        /// موجودیت تایید پیش ثبت نام متقاضی
        /// </summary>
        /// <param name="ID">شماره مشخصه</param>
        /// <param name="returnUrl">آدرس بازگشت</param>
        /// <returns>نمایش صفحه</returns>
        [Authorize(Roles = "Branch")]
        public RedirectResult Ok(long ID = 0, string returnUrl = "")
        {
            try
            {
                long Branch_Ref = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Encrypt = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Encrypt["BranchID"])) Branch_Ref = long.Parse(Encrypt["BranchID"]);
                }
                // Same branch ownership check as in Delete; it runs before the update, so a
                // mismatch leaves the entry unapproved.
                if (QuameTia.Edu_WaitingList.SelectEdu_WaitingList(ID).WaitingList_Branch_Ref != Branch_Ref) throw new Exception("دسترسی مجاز نیست.");
                // Passing true marks the entry as approved; the success message is only set if
                // this call returns without throwing.
                QuameTia.Edu_WaitingList.UpdateEdu_WaitingList_Ok(ID, true);
                TempData["Message"] = "پیش ثبت نام تائید شد.";
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Index"));
        }

        /// <summary>
        /// موجودیت نمایش فرم لیست تنظیمات پیش ثبت نام
        /// </summary>
        /// <returns>نمایش فرم لیست تنظیمات پیش ثبت نام ها</returns>
        [Authorize(Roles = "Branch")]
        public ActionResult Setting()
        {
            return View("~/Views/BranchPortal/WaitingList/Setting/Index.cshtml");
        }

        /// <summary>
        /// موجودیت نمایش فرم تنظیمات پیش ثبت نام 
        /// </summary>
        /// <returns>نمایش فرم تنظیمات پیش ثبت نام</returns>
        [Authorize(Roles = "Branch")]
        public ActionResult SettingData()
        {
            List<QuameTia.Por_WaitSetting> Gets = new List<QuameTia.Por_WaitSetting>();
            try
            {
                long Branch_Ref = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Encrypt = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Encrypt["BranchID"])) Branch_Ref = long.Parse(Encrypt["BranchID"]);
                }

                // Only settings rows for the caller's branch are loaded; on failure the view gets
                // the empty list created above.
                Gets = QuameTia.Por_WaitSetting.SelectAllPor_WaitSetting(Branch_Ref);
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return View("~/Views/BranchPortal/WaitingList/Setting/Setting.cshtml", Gets);
        }

        /// <summary>
        /// موجودیت حذف اطلاعات تنظیمات پیش ثبت نام
        /// </summary>
        /// <param name="ID">شماره مشخصه</param>
        /// <param name="returnUrl">آدرس بازگشت</param>
        /// <returns>نمایش صفحه</returns>
        [Authorize(Roles = "Branch")]
        public RedirectResult SettingDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // Deletes by ID; whatever the outcome, the user is sent to the fixed settings data
                // route below.
                QuameTia.Por_WaitSetting.DeletePor_WaitSetting(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return Redirect("/Branch/Portal/WaitingList/Setting/Data");
        }

        /// <summary>
        /// موجودیت ثبت اطلاعات تنظیمات پیش ثبت نام
        /// </summary>
        /// <param name="WaitSetting_ID">شماره مشخصه تنظیمات پیش ثبت نام</param>
        /// <param name="WaitSetting_BeginDate">تاریخ شروع</param>
        /// <param name="WaitSetting_EndDate">تاریخ پایان</param>
        /// <param name="WaitSetting_BeginTime">زمان شروع</param>
        /// <param name="WaitSetting_EndTime">زمان پایان</param>
        /// <param name="WaitSetting_ManualPayment">پذیرش پیش ثبت نام در حالات پرداخت دستی</param>
        /// <param name="WaitSetting_FileUpload">نیاز به تصاویر بارگذاری شده</param>
        /// <param name="WaitSetting_SendPicture">نمایش فرم ارسال تصاویر</param>
        /// <param name="WaitSetting_PreventDebtor">منع بدهکاران</param>
        /// <param name="WaitSetting_StudentOK">امکان پیش ثبت نام دانشجو</param>
        /// <param name="WaitSetting_GuestOK">امکان پیش ثبت نام متقاضیان غیر از دانشجو</param>
        /// <returns>نمایش صفحه</returns>
        [Authorize(Roles = "Branch")]
        public RedirectResult SettingRegister(string WaitSetting_ID = "0", string WaitSetting_BeginDate = "", string WaitSetting_EndDate = "", string WaitSetting_BeginTime = "00:00", string WaitSetting_EndTime = "00:00", string WaitSetting_ManualPayment = "", string WaitSetting_FileUpload = "", string WaitSetting_SendPicture = "", string WaitSetting_PreventDebtor = "", string WaitSetting_StudentOK = "", string WaitSetting_GuestOK = "")
        {
            try
            {
                long Branch_Ref = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Encrypt = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Encrypt["BranchID"])) Branch_Ref = long.Parse(Encrypt["BranchID"]);
                }

                // A WaitSetting_ID of "0" marks a new record; a non-numeric ID makes long.Parse
                // throw before anything is saved.
                var Set = new QuameTia.Por_WaitSetting
                {
                    WaitSetting_ID = long.Parse(WaitSetting_ID),
                    WaitSetting_Branch_Ref = Branch_Ref,
                    WaitSetting_BeginDate = QuameTia.GlobalFunctions.ConvertPersianDate(WaitSetting_BeginDate)
                };
                // Times are read as "HH:mm": characters 0-1 are hours and 3-4 are minutes, added
                // to the date that ConvertPersianDate returns. Example: "08:30" adds 8 hours and
                // 30 minutes. A string shorter than 5 characters makes Substring throw, which the
                // catch reports.
                Set.WaitSetting_BeginDate = Set.WaitSetting_BeginDate.AddHours(int.Parse(WaitSetting_BeginTime.Substring(0, 2)));
                Set.WaitSetting_BeginDate = Set.WaitSetting_BeginDate.AddMinutes(int.Parse(WaitSetting_BeginTime.Substring(3, 2)));

                // The end date is built the same way from WaitSetting_EndDate and
                // WaitSetting_EndTime, with the same "HH:mm" layout.
                Set.WaitSetting_EndDate = QuameTia.GlobalFunctions.ConvertPersianDate(WaitSetting_EndDate);
                Set.WaitSetting_EndDate = Set.WaitSetting_EndDate.AddHours(int.Parse(WaitSetting_EndTime.Substring(0, 2)));
                Set.WaitSetting_EndDate = Set.WaitSetting_EndDate.AddMinutes(int.Parse(WaitSetting_EndTime.Substring(3, 2)));

                // Checkboxes post "on" when ticked and nothing when not, so the empty default maps
                // every unticked option to false.
                Set.WaitSetting_ManualPayment = WaitSetting_ManualPayment == "on";
                Set.WaitSetting_FileUpload = WaitSetting_FileUpload == "on";
                Set.WaitSetting_SendPicture = WaitSetting_SendPicture == "on";
                Set.WaitSetting_PreventDebtor = WaitSetting_PreventDebtor == "on";
                Set.WaitSetting_StudentOK = WaitSetting_StudentOK == "on";
                Set.WaitSetting_GuestOK = WaitSetting_GuestOK == "on";

                // The choice is made on the raw string: "0" inserts, any other text updates, so
                // "00" parses to ID 0 yet still takes the update path.
                if (WaitSetting_ID != "0")
                {
                    QuameTia.Por_WaitSetting.UpdatePor_WaitSetting(Set);
                }
                else
                {
                    // Set is passed by ref, so the insert method may replace the object it was
                    // given.
                    QuameTia.Por_WaitSetting.InsertPor_WaitSetting(ref Set);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return Redirect("/Branch/Portal/WaitingList/Setting/Data");
        }

        /// <summary>
        /// موجودیت نمایش فرم ترم های پیش ثبت
        /// </summary>
        /// <returns>نمایش فرم ترم های پیش ثبت</returns>
        [Authorize(Roles = "Branch")]
        public ActionResult TermData()
        {
            List<QuameTia.Por_WaitingTerm> Gets = new List<QuameTia.Por_WaitingTerm>();
            try
            {
                long Branch_Ref = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Encrypt = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Encrypt["BranchID"])) Branch_Ref = long.Parse(Encrypt["BranchID"]);
                }

                // Loads only the terms linked to the caller's branch; on failure the view gets an
                // empty list.
                Gets = QuameTia.Por_WaitingTerm.SelectAllPor_WaitingTerm(Branch_Ref);
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return View("~/Views/BranchPortal/WaitingList/Setting/Term.cshtml", Gets);
        }

        /// <summary>
        /// موجودیت حذف اطلاعات ترم های پیش ثبت
        /// </summary>
        /// <param name="ID">شماره مشخصه</param>
        /// <param name="returnUrl">آدرس بازگشت</param>
        /// <returns>نمایش صفحه</returns>
        [Authorize(Roles = "Branch")]
        public RedirectResult TermDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // Deletes by ID and then always redirects to the term data route, whether or not
                // the delete succeeded.
                QuameTia.Por_WaitingTerm.DeletePor_WaitingTerm(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }
            return Redirect("/Branch/Portal/WaitingList/Term/Data");
        }

        /// <summary>
        /// موجودیت ثبت اطلاعات ترم های پیش ثبت
        /// </summary>
        /// <param name="WaitingTerm_Term_Ref">شماره مشخصه ارجاعی ترم</param>
        /// <returns>نمایش صفحه</returns>
        [Authorize(Roles = "Branch")]
        public RedirectResult TermRegister(string WaitingTerm_Term_Ref = "0")
        {
            try
            {
                long Branch_Ref = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Encrypt = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Encrypt["BranchID"])) Branch_Ref = long.Parse(Encrypt["BranchID"]);
                }

                // Prevents the same term being linked twice to one branch: a duplicate sets an
                // error and skips the insert. A non-numeric term ref throws here, before the
                // existence check runs.
                if (QuameTia.Por_WaitingTerm.ExistsWaitingTerm(Branch_Ref, long.Parse(WaitingTerm_Term_Ref)))
                {
                    TempData["Error"] = "قبلاً افزوده شده است";
                }
                else
                {
                    // The new link pairs the posted term ref with the cookie's branch id, so an
                    // entry is only ever added to the caller's own branch.
                    var Set = new QuameTia.Por_WaitingTerm { WaitingTerm_Term_Ref = long.Parse(WaitingTerm_Term_Ref), WaitingTerm_Branch_Ref = Branch_Ref };
                    QuameTia.Por_WaitingTerm.InsertPor_WaitingTerm(ref Set);
                    TempData["Message"] = "اطلاعات ثبت شد.";
                }
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return Redirect("/Branch/Portal/WaitingList/Term/Data");
        }
    }
}
