/*
 * Serves the branch portal's registration screens. It provides a paged list of registrations for
 * the signed-in branch and user, approve and delete actions for a single registration, and
 * per-branch registration settings and allowed terms. Each action reads the branch id from the
 * encrypted portal cookie (the list also reads the user id). A missing cookie or empty value
 * becomes 0, and that id is passed to static data methods. Every action catches all exceptions and
 * puts the message in TempData["Error"]; successes set TempData["Message"]. Write actions then
 * redirect so the next page can show the message. All actions require the Branch role.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class BranchPortalRegistrationController : Controller
    {
        /// <summary>
        /// Rows per page. Data uses it for both the page-count calculation and the page query, so
        /// the two stay consistent.
        /// </summary>
        int pageSize = 10;

        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            // Returns only the shell view and ignores PageIndex; the rows themselves are rendered
            // by the Data action.
            return View("~/Views/BranchPortal/Registration/Index.cshtml");
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Data(int PageIndex = 1)
        {
            // Defaults chosen so that, when anything below throws, the view still receives an
            // empty list and zero paging values.
            List<Registration> Model = new List<Registration>();
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long BranchID = 0;
                long UserID = 0;
                // With no cookie, or with empty values, both ids stay 0. A non-numeric value makes
                // long.Parse throw, which lands in the catch, so the view gets the empty model.
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    { BranchID = long.Parse(cookie["BranchID"]); }
                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                    { UserID = long.Parse(cookie["UserID"]); }
                }
                int pageIndex = PageIndex;
                // Counts with exactly the same filter arguments as the page query below, so
                // pageCount describes the rows that query can return.
                var count = Registration.SelectAllRegistrationCount(UserID, null, false, null, null,
                    null, null, null, null, null, null, null, BranchID);
                int pageCount = GlobalFunctions.GetPageCount(count, pageSize);
                // Clamps the requested page into range. With pageCount 3, a request for page 7
                // loads page 3. If pageCount is 0, the first clamp sets 0 and the second raises it
                // to 1, so the query never receives a page below 1.
                if (pageIndex > pageCount)
                { pageIndex = pageCount; }
                if (pageIndex <= 0)
                { pageIndex = 1; }
                Model = Registration.SelectAllRegistration(
                    pageIndex, this.pageSize, UserID, null, false, null, null,
                    null, null, null, null, null, null, null, BranchID);
                // These values are set only after the query succeeds; a failure leaves the 0
                // defaults from above.
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
            }
            catch (Exception ex)
            { TempData["Error"] = ex.Message; }
            return View("~/Views/BranchPortal/Registration/Data.cshtml", Model);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0
            , string returnUrl = "")
        {
            try
            {
                // A non-empty result names what still uses the registration. In that case deletion
                // is refused, and the text, with leading and trailing dashes and spaces trimmed,
                // is appended to the error message.
                string Used = Registration.CanDeleteRegistration(ID);
                if (!string.IsNullOrEmpty(Used))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Used.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    Edu_Registration.DeleteEdu_Registration(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            { TempData["Error"] = ex.Message; }
            // A returnUrl is followed only when Url.IsLocalUrl accepts it. An empty value or an
            // absolute URL to another host falls back to the Data action.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Data"));
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Ok(long ID = 0
            , string returnUrl = "")
        {
            try
            {
                // Approval is written before the online class sync runs. If the sync then reports
                // a problem, the approval stays, and both the success message and an error are
                // shown.
                Edu_Registration.UpdateEdu_Registration_Ok(ID, true);
                TempData["Message"] = "ثبت نام تائید شد.";
                string ErrMsg = "";
                // Reloads the registration to get its class reference, then syncs that class. Text
                // left in ErrMsg is shown as an error, and an exception from either call goes to
                // the catch instead.
                OnlineClassFunctions.SynchClass(Edu_Registration.SelectEdu_Registration(ID).Registration_Class_Ref, ref ErrMsg);
                if (!string.IsNullOrEmpty(ErrMsg))
                { TempData["Error"] = "خطا در بروز رسانی کلاس آنلاین: " + ErrMsg; }
            }
            catch (Exception ex)
            { TempData["Error"] = ex.Message; }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Data"));
        }

        #region Setting

        [Authorize(Roles = "Branch")]
        public ActionResult Setting()
        {
            return View("~/Views/BranchPortal/Registration/Setting/Index.cshtml");
        }

        [Authorize(Roles = "Branch")]
        public ActionResult SettingData()
        {
            List<Por_RegSetting> Model = new List<Por_RegSetting>();
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    { BranchID = long.Parse(cookie["BranchID"]); }
                }
                // Loads only the settings for the cookie's branch; 0 is passed when no branch id
                // is present.
                Model = Por_RegSetting.SelectAllPor_RegSetting(BranchID);
            }
            catch (Exception ex)
            { TempData["Error"] = ex.Message; }
            return View("~/Views/BranchPortal/Registration/Setting/Setting.cshtml", Model);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult SettingDelete(long ID = 0
            , string returnUrl = "")
        {
            try
            {
                Por_RegSetting.DeletePor_RegSetting(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            { TempData["Error"] = ex.Message; }
            // Always returns to the settings list; the returnUrl argument is not used.
            return Redirect("/Branch/Portal/Registration/Setting/Data");
        }

        /// <summary>
        /// Builds one settings row from a form post. A ticked checkbox posts "on"; an unticked one
        /// posts nothing and keeps the default "". Each flag is therefore true only for the exact
        /// value "on". A form ID of "0" inserts a new row; any other value updates the row with
        /// that ID.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult SettingRegister(string RegSetting_ID = "0", string RegSetting_BeginDate = "", string RegSetting_EndDate = ""
            , string RegSetting_BeginTime = "00:00", string RegSetting_EndTime = "00:00", string RegSetting_CheckPassStatus = ""
            , string RegSetting_CheckOneRegister = "", string RegSetting_CheckCoursePrerequisite = "", string RegSetting_CheckCourseOrder = ""
            , string RegSetting_CheckClassProperty = "", string RegSetting_CheckSex = "", string RegSetting_ActiveStdDiscount = ""
            , string RegSetting_ManualPayment = "", string RegSetting_ForcedBuyStuff = "", string Regsetting_FileUpload = ""
            , string RegSetting_SendPicture = "", string RegSetting_PreventDebtorRegister = ""
            , string RegSetting_PreventDebtorReportCard = "", string RegSetting_TaxRegistration = "", string RegSetting_ForceTaxRegistration = ""
            , string RegSetting_TaxStuff = "", string RegSetting_StudentOK = "", string RegSetting_GuestOK = "")
        {
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    { BranchID = long.Parse(cookie["BranchID"]); }
                }
                Por_RegSetting Entity = new Por_RegSetting();
                // A non-numeric ID throws here, before any date parsing or saving.
                Entity.RegSetting_ID = long.Parse(RegSetting_ID);
                Entity.RegSetting_Branch_Ref = BranchID;
                // Each date is converted from a Persian-calendar string and then has its time of
                // day added in two steps: hours, then minutes.
                Entity.RegSetting_BeginDate = GlobalFunctions.ConvertPersianDate(RegSetting_BeginDate);
                // The time must be in HH:mm form. For "08:30", characters 0–1 give 8 hours and
                // characters 3–4 give 30 minutes, so the stored value is the converted date plus 8
                // hours 30 minutes. A string shorter than five characters throws, and nothing is
                // saved.
                Entity.RegSetting_BeginDate = Entity.RegSetting_BeginDate.AddHours(int.Parse(RegSetting_BeginTime.Substring(0, 2)));
                Entity.RegSetting_BeginDate = Entity.RegSetting_BeginDate.AddMinutes(int.Parse(RegSetting_BeginTime.Substring(3, 2)));
                Entity.RegSetting_EndDate = GlobalFunctions.ConvertPersianDate(RegSetting_EndDate);
                Entity.RegSetting_EndDate = Entity.RegSetting_EndDate.AddHours(int.Parse(RegSetting_EndTime.Substring(0, 2)));
                Entity.RegSetting_EndDate = Entity.RegSetting_EndDate.AddMinutes(int.Parse(RegSetting_EndTime.Substring(3, 2)));
                Entity.RegSetting_CheckPassStatus = (RegSetting_CheckPassStatus == "on" ? true : false);
                Entity.RegSetting_CheckOneRegister = (RegSetting_CheckOneRegister == "on" ? true : false);
                Entity.RegSetting_CheckCoursePrerequisite = (RegSetting_CheckCoursePrerequisite == "on" ? true : false);
                Entity.RegSetting_CheckCourseOrder = (RegSetting_CheckCourseOrder == "on" ? true : false);
                Entity.RegSetting_CheckClassProperty = (RegSetting_CheckClassProperty == "on" ? true : false);
                Entity.RegSetting_CheckSex = (RegSetting_CheckSex == "on" ? true : false);
                Entity.RegSetting_ActiveStdDiscount = (RegSetting_ActiveStdDiscount == "on" ? true : false);
                Entity.RegSetting_ManualPayment = (RegSetting_ManualPayment == "on" ? true : false);
                Entity.RegSetting_ForcedBuyStuff = (RegSetting_ForcedBuyStuff == "on" ? true : false);
                Entity.Regsetting_FileUpload = (Regsetting_FileUpload == "on" ? true : false);
                Entity.RegSetting_SendPicture = (RegSetting_SendPicture == "on" ? true : false);
                Entity.RegSetting_PreventDebtorRegister = (RegSetting_PreventDebtorRegister == "on" ? true : false);
                Entity.RegSetting_PreventDebtorReportCard = (RegSetting_PreventDebtorReportCard == "on" ? true : false);
                Entity.RegSetting_TaxRegistration = (RegSetting_TaxRegistration == "on" ? true : false);
                Entity.RegSetting_ForceTaxRegistration = (RegSetting_ForceTaxRegistration == "on" ? true : false);
                Entity.RegSetting_TaxStuff = (RegSetting_TaxStuff == "on" ? true : false);
                Entity.RegSetting_StudentOK = (RegSetting_StudentOK == "on" ? true : false);
                Entity.RegSetting_GuestOK = (RegSetting_GuestOK == "on" ? true : false);
                // The choice compares the raw form string, not the parsed number. The insert call
                // receives the entity by ref.
                if (RegSetting_ID != "0")
                { Por_RegSetting.UpdatePor_RegSetting(Entity); }
                else
                { Por_RegSetting.InsertPor_RegSetting(ref Entity); }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            { TempData["Error"] = ex.Message; }
            return Redirect("/Branch/Portal/Registration/Setting/Data");
        }

        [Authorize(Roles = "Branch")]
        public ActionResult TermData()
        {
            List<Por_RegistrationTerm> Model = new List<Por_RegistrationTerm>();
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    { BranchID = long.Parse(cookie["BranchID"]); }
                }
                // Lists the terms linked to the cookie's branch.
                Model = Por_RegistrationTerm.SelectAllPor_RegistrationTerm(BranchID);
            }
            catch (Exception ex)
            { TempData["Error"] = ex.Message; }
            return View("~/Views/BranchPortal/Registration/Setting/Term.cshtml", Model);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult TermDelete(long ID = 0
            , string returnUrl = "")
        {
            try
            {
                Por_RegistrationTerm.DeletePor_RegistrationTerm(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            { TempData["Error"] = ex.Message; }
            // Always returns to the term list; returnUrl is not used.
            return Redirect("/Branch/Portal/Registration/Term/Data");
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult TermRegister(string RegistrationTerm_Term_Ref = "0")
        {
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    { BranchID = long.Parse(cookie["BranchID"]); }
                }
                // A branch–term pair that already exists produces an error instead of a second
                // link, so a repeated submit adds nothing. A non-numeric term id throws here and
                // is reported as an error.
                if (Por_RegistrationTerm.ExistsRegistrationTerm(
                    RegistrationTerm_Branch_Ref: BranchID, RegistrationTerm_Term_Ref: long.Parse(RegistrationTerm_Term_Ref)))
                { TempData["Error"] = "قبلاً افزوده شده است"; }
                else
                {
                    Por_RegistrationTerm Entity = new Por_RegistrationTerm();
                    Entity.RegistrationTerm_Term_Ref = long.Parse(RegistrationTerm_Term_Ref);
                    Entity.RegistrationTerm_Branch_Ref = BranchID;
                    Por_RegistrationTerm.InsertPor_RegistrationTerm(ref Entity);
                    TempData["Message"] = "اطلاعات ثبت شد.";
                }
            }
            catch (Exception ex)
            { TempData["Error"] = ex.Message; }
            return Redirect("/Branch/Portal/Registration/Term/Data");
        }
        #endregion
    }
}
