/*
 * Serves a branch user's free-exam pages: registrations, the branch's exam settings, and the terms
 * offered. Data pages registration details filtered by the BranchID decrypted from the site
 * cookie. Delete first asks CanDeleteFreeExamDtl whether other records still use the row, and Ok
 * marks a registration as confirmed. SettingData and TermData list the branch's settings and
 * terms. SettingRegister builds a setting from a Persian date plus an HH:mm time, and TermRegister
 * refuses a term the branch already has. Every action reports its result through TempData, and
 * writing actions end with a redirect so the listing is loaded again.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.Script.Serialization;

namespace Solmedex.Controllers
{
    public class BranchPortalFreeExamController : Controller
    {
        /// <summary>
        /// Rows per page, used for both the page count and the page fetch in Data.
        /// </summary>
        int pageSize = 10;

        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/BranchPortal/FreeExam/Index.cshtml");
        }
        [Authorize(Roles = "Branch")]
        public ActionResult Data(int PageIndex = 1)
        {
            List<FreeExamDetails> Rows = new List<FreeExamDetails>();
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                // BranchID stays 0 when the cookie or key is absent; a non-numeric value throws
                // and is reported through TempData.
                Int64 BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookies["BranchID"])) { BranchID = Int64.Parse(cookies["BranchID"]); }
                }

                int _PageIndex = PageIndex;
                // The filter arguments here match those passed to SelectAllFreeExamDetails below,
                // so the page count describes the same set of rows that is fetched. Only BranchID
                // comes from the caller.
                int PageCount = GlobalFunctions.GetPageCount(FreeExamDetails.SelectAllFreeExamDetailsCount("", false, null, null, null, BranchID, null, null, null, null, null), pageSize);
                // The page is clamped to the last page and then to at least 1; for example, page 0
                // with 4 pages becomes 1.
                if (_PageIndex > PageCount) { _PageIndex = PageCount; }
                if (_PageIndex <= 0) { _PageIndex = 1; }
                Rows = FreeExamDetails.SelectAllFreeExamDetails(_PageIndex, pageSize, "", false, null, null, null, BranchID, null, null, null, null, null);
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = _PageIndex;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/BranchPortal/FreeExam/Data.cshtml", Rows);
        }
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(Int64 ID = 0, string returnUrl = "")
        {
            try
            {
                // An empty result means nothing blocks deletion. Otherwise the returned text lists
                // the blocking uses, with leading and trailing dashes and spaces trimmed before it
                // is added to the error.
                string messages = Edu_FreeExamDtl.CanDeleteFreeExamDtl(ID);
                if (!string.IsNullOrEmpty(messages))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + messages.Trim('-', ' ');
                }
                else
                {
                    Edu_FreeExamDtl.DeleteEdu_FreeExamDtl(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(LocalReturnUrl(returnUrl));
        }
        [Authorize(Roles = "Branch")]
        public RedirectResult Ok(Int64 ID = 0, string returnUrl = "")
        {
            try
            {
                // The row passed to the update has only its ID and the Ok flag filled in.
                Edu_FreeExamDtl.UpdateEdu_FreeExamDtl_Ok(new Edu_FreeExamDtl() { FreeExamDtl_ID = ID, FreeExamDtl_Ok = true });
                TempData["Message"] = "ثبت نام آزمون آزاد تائید شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(LocalReturnUrl(returnUrl));
        }

        private string LocalReturnUrl(string returnUrl)
        {
            // Non-local or empty return URLs fall back to this controller's Index.
            return Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Index");
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Setting()
        {
            return View("~/Views/BranchPortal/FreeExam/Setting/Index.cshtml");
        }
        [Authorize(Roles = "Branch")]
        public ActionResult SettingData()
        {
            List<Por_FreeExamSetting> Rows = new List<Por_FreeExamSetting>();
            try
            {
                Int64 BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookies["BranchID"])) { BranchID = Int64.Parse(cookies["BranchID"]); }
                }

                // Settings are read for the cookie's branch only; on error the view gets an empty
                // list.
                Rows = Por_FreeExamSetting.SelectAllPor_FreeExamSetting(BranchID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/BranchPortal/FreeExam/Setting/Setting.cshtml", Rows);
        }
        [Authorize(Roles = "Branch")]
        public RedirectResult SettingDelete(Int64 ID = 0, string returnUrl = "")
        {
            try
            {
                Por_FreeExamSetting.DeletePor_FreeExamSetting(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Always returns to the fixed settings listing path.
            return Redirect("/Branch/Portal/FreeExam/Setting/Data");
        }
        [Authorize(Roles = "Branch")]
        public RedirectResult SettingRegister(string FreeExamSetting_ID = "0", string FreeExamSetting_BeginDate = "", string FreeExamSetting_EndDate = "", string FreeExamSetting_BeginTime = "00:00", string FreeExamSetting_EndTime = "00:00", string FreeExamSetting_ManualPayment = "", string FreeExamSetting_FileUpload = "", string FreeExamSetting_SendPicture = "", string FreeExamSetting_PreventDebtor = "")
        {
            try
            {
                Int64 BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookies["BranchID"])) { BranchID = Int64.Parse(cookies["BranchID"]); }
                }

                // The branch always comes from the cookie, so a setting is written under the
                // caller's branch whatever the form sends.
                Por_FreeExamSetting newRow = new Por_FreeExamSetting();
                // Int64.Parse throws on a non-numeric ID, and the catch reports it.
                newRow.FreeExamSetting_ID = Int64.Parse(FreeExamSetting_ID);
                newRow.FreeExamSetting_Branch_Ref = BranchID;
                newRow.FreeExamSetting_BeginDate = GlobalFunctions.ConvertPersianDate(FreeExamSetting_BeginDate);
                // Characters 0–1 of the time are hours and 3–4 are minutes. For example, "08:30"
                // adds 8 hours and then 30 minutes to the converted date. A string shorter than
                // five characters makes Substring throw, and the default "00:00" adds nothing.
                newRow.FreeExamSetting_BeginDate = newRow.FreeExamSetting_BeginDate.AddHours(Int32.Parse(FreeExamSetting_BeginTime.Substring(0, 2)));
                newRow.FreeExamSetting_BeginDate = newRow.FreeExamSetting_BeginDate.AddMinutes(Int32.Parse(FreeExamSetting_BeginTime.Substring(3, 2)));
                newRow.FreeExamSetting_EndDate = GlobalFunctions.ConvertPersianDate(FreeExamSetting_EndDate);
                newRow.FreeExamSetting_EndDate = newRow.FreeExamSetting_EndDate.AddHours(Int32.Parse(FreeExamSetting_EndTime.Substring(0, 2)));
                newRow.FreeExamSetting_EndDate = newRow.FreeExamSetting_EndDate.AddMinutes(Int32.Parse(FreeExamSetting_EndTime.Substring(3, 2)));
                // Each checkbox is true only when the form posts "on"; an unticked box posts
                // nothing and keeps the default "".
                newRow.FreeExamSetting_ManualPayment = FreeExamSetting_ManualPayment == "on";
                newRow.FreeExamSetting_FileUpload = FreeExamSetting_FileUpload == "on";
                newRow.FreeExamSetting_SendPicture = FreeExamSetting_SendPicture == "on";
                newRow.FreeExamSetting_PreventDebtor = FreeExamSetting_PreventDebtor == "on";

                // ID "0" inserts a new setting; any other value updates the row with that ID.
                if (FreeExamSetting_ID != "0")
                {
                    Por_FreeExamSetting.UpdatePor_FreeExamSetting(newRow);
                }
                else
                {
                    Por_FreeExamSetting.InsertPor_FreeExamSetting(ref newRow);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Portal/FreeExam/Setting/Data");
        }

        [Authorize(Roles = "Branch")]
        public ActionResult TermData()
        {
            // On error the view receives this empty list.
            List<Por_FreeExamTerm> Rows = new List<Por_FreeExamTerm>();
            try
            {
                Int64 BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookies["BranchID"])) { BranchID = Int64.Parse(cookies["BranchID"]); }
                }

                // Terms are read for the cookie's branch only.
                Rows = Por_FreeExamTerm.SelectAllPor_FreeExamTerm(BranchID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/BranchPortal/FreeExam/Setting/Term.cshtml", Rows);
        }
        [Authorize(Roles = "Branch")]
        public RedirectResult TermDelete(Int64 ID = 0, string returnUrl = "")
        {
            try
            {
                Por_FreeExamTerm.DeletePor_FreeExamTerm(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Always returns to the fixed term listing path.
            return Redirect("/Branch/Portal/FreeExam/Term/Data");
        }
        [Authorize(Roles = "Branch")]
        public RedirectResult TermRegister(string FreeExamTerm_Term_Ref = "0")
        {
            try
            {
                Int64 BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookies["BranchID"])) { BranchID = Int64.Parse(cookies["BranchID"]); }
                }

                // The duplicate check comes before the insert, so a branch cannot link the same
                // term twice through this action. The term ID is parsed here and again below, and
                // either parse throws on non-numeric input.
                if (Por_FreeExamTerm.ExistsFreeExamTerm(BranchID, Int64.Parse(FreeExamTerm_Term_Ref)))
                {
                    TempData["Error"] = "قبلاً افزوده شده است";
                }
                else
                {
                    Por_FreeExamTerm newRow = new Por_FreeExamTerm();
                    newRow.FreeExamTerm_Term_Ref = Int64.Parse(FreeExamTerm_Term_Ref);
                    // As with settings, the branch comes from the cookie rather than from the
                    // form.
                    newRow.FreeExamTerm_Branch_Ref = BranchID;
                    Por_FreeExamTerm.InsertPor_FreeExamTerm(ref newRow);
                    TempData["Message"] = "اطلاعات ثبت شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Portal/FreeExam/Term/Data");
        }
    }
}
