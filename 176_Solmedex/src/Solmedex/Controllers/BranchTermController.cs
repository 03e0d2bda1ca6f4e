/*
 * Lets Branch-role users list, order, edit and delete education terms and link terms to
 * departments. Nearly every action reads CompanyID and BranchID from the encrypted site cookie,
 * leaving each at 0 when the cookie or value is missing. It then calls static methods on Edu_Term
 * or Edu_TermDepartmentRel. Read actions render a partial view with whatever list they obtained.
 * Write actions record the outcome in TempData["Message"] or TempData["Error"] and redirect
 * through LocalReturnUrl. Every action catches all exceptions and turns them into TempData errors
 * rather than error pages.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class BranchTermController : System.Web.Mvc.Controller
    {
        /// <summary>
        /// Page size shared by the page-count calculation and the page fetch in Data, so both
        /// always agree on 10 rows per page.
        /// </summary>
        private int pageSize = 10;

        /// <summary>
        /// Returns plain text rather than a redirect, so the caller receives either the fixed
        /// success text or the raw exception message. ID is passed through as is, including the
        /// default 0.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult SetCurrent(long ID = 0)
        {
            string result = "";
            try
            {
                QuameTia.Edu_Term.SetCurrentTerm(ID);
                result = "ترم جاری تغییر کرد";
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }
            return Content(result);
        }

        /// <summary>
        /// Any failure is stored as a TempData error, and the redirect happens whether or not the
        /// reorder succeeded.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult IncreaseOrder(long ID = 0, string returnUrl = "")
        {
            try
            {
                QuameTia.Edu_Term.IncreaseEdu_TermOrder(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(LocalReturnUrl(returnUrl));
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult DecreaseOrder(long ID = 0, string returnUrl = "")
        {
            try
            {
                QuameTia.Edu_Term.DecreaseEdu_TermOrder(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(LocalReturnUrl(returnUrl));
        }

        /// <summary>
        /// Deletes in three stages: resolve company and branch, confirm the term is among that
        /// branch's terms, then ask CanDeleteTerm whether anything still refers to it.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                // With no cookie both IDs stay 0 and are passed on unchanged. A non-numeric cookie
                // value makes long.Parse throw, which the catch below turns into a TempData error.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) BranchID = long.Parse(cookie["BranchID"]);
                }
                // Ownership is checked by fetching every term as a single page whose size is the
                // total count. For example, 25 terms means page 1 of size 25. When the count is 0
                // the && stops before any fetch, and the term is treated as not found.
                int TermCount = Convert.ToInt32(QuameTia.Edu_Term.SelectAllEdu_TermCount(CompanyID, BranchID));
                bool TermOwned = TermCount > 0 && QuameTia.Edu_Term.SelectAllEdu_Term(1, TermCount, CompanyID, BranchID).Any(t => t.Term_ID == ID);
                // CanDeleteTerm runs only for owned terms; an empty string means nothing blocks
                // the delete.
                string ErrorMessage = TermOwned ? QuameTia.Edu_Term.CanDeleteTerm(ID) : "";
                // When blockers exist, their reason text is appended after trimming leading and
                // trailing dashes and spaces from it.
                if (!TermOwned) TempData["Error"] = "ترم یافت نشد.";
                else if (!string.IsNullOrEmpty(ErrorMessage)) TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + ErrorMessage.Trim(new char[] { '-', ' ' });
                else
                {
                    // Reached only when the term is owned and CanDeleteTerm returned an empty
                    // string.
                    QuameTia.Edu_Term.DeleteEdu_Term(ID);
                    TempData["Message"] = "ترم حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(LocalReturnUrl(returnUrl));
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1)
        {
            List<QuameTia.Edu_Term> lstEdu_Term = new List<QuameTia.Edu_Term>();
            // Defaults are set before the try so the view still receives zeros and an empty list
            // if anything below throws.
            ViewBag.TermID = 0; ViewBag.PageCount = 0; ViewBag.PageIndex = 0;
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) BranchID = long.Parse(cookie["BranchID"]);
                }
                // The requested page is clamped, upper bound first. For example, if GetPageCount
                // returns 3, PageIndex 7 becomes 3. If it returns 0, the index first drops to 0
                // and is then raised to 1, so the fetch always asks for page 1 or higher.
                int PgIndex = PageIndex;
                int PgCount = QuameTia.GlobalFunctions.GetPageCount (QuameTia.Edu_Term.SelectAllEdu_TermCount(CompanyID, BranchID) , pageSize);
                if (PgIndex > PgCount) PgIndex = PgCount;
                if (PgIndex <= 0) PgIndex = 1;
                lstEdu_Term = QuameTia.Edu_Term.SelectAllEdu_Term(PgIndex, pageSize, CompanyID, BranchID);
                ViewBag.PageCount = PgCount;
                ViewBag.PageIndex = PgIndex;
                // The view gets the first term on the current page, or 0 when the page is empty.
                ViewBag.TermID = lstEdu_Term.Count > 0 ? lstEdu_Term.First().Term_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Term/Data.cshtml", lstEdu_Term);
        }

        /// <summary>
        /// ViewBag options are set before the try so the combo box can still render, with an empty
        /// list, if the lookup fails.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult ComboBox (long ID = 0, string All = "No", string AllText = "همه", string ControlID = "terms", string Closed = "")
        {
           List<QuameTia.Edu_Term> lstEdu_Term = new List<QuameTia.Edu_Term>();
            ViewBag.All = All;
            ViewBag.AllText = AllText;
            ViewBag.ControlID = ControlID;
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) BranchID = long.Parse(cookie["BranchID"]);
                }
                // Closed is three-state. Empty gives null, and "true" gives true. Any other
                // non-empty text gives false, including "True", because the comparison is
                // case-sensitive.
                bool? bClosed = null;
                if (!string.IsNullOrEmpty(Closed)) bClosed = Closed == "true"; 
                // ID goes in as the second argument, between the company and branch IDs.
                lstEdu_Term = QuameTia.Edu_Term.SelectAllDepartmentTerms(CompanyID, ID, BranchID, bClosed);
             }
            catch(Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Term/ComboBox.cshtml", lstEdu_Term);
        }

        /// <summary>
        /// Same lookup and Closed handling as ComboBox, but rendered through the multi-select view
        /// and without the "all" option settings.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult MultiSelect(long ID = 0, string ControlID = "terms", string Closed = "")
        {
            List<QuameTia.Edu_Term> lstEdu_Term = new List<QuameTia.Edu_Term>();
            ViewBag.ControlID = ControlID;
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) BranchID = long.Parse(cookie["BranchID"]);
                }
                bool? bClosed = null;
                if (!string.IsNullOrEmpty(Closed)) bClosed = Closed == "true"; 
                lstEdu_Term = QuameTia.Edu_Term.SelectAllDepartmentTerms(CompanyID, ID, BranchID, bClosed);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Term/MultiSelect.cshtml", lstEdu_Term);
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            // Only remembers the requested page index; no term data is loaded here.
            ViewBag.PageIndex = PageIndex;
            return View("~/Views/Branch/Term/Index.cshtml");
        }

        /// <summary>
        /// Handles both insert and update from form strings. A Term_ID of "0" means insert, and any
        /// other value means update.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Term_ID = "0", string Term_Department_Ref = "0", string Term_Name = "", string Term_LName = "", string Term_BeginDate = "", string Term_EndDate = "", string Term_IsCurrent = "", string Term_Closed = "", string returnUrl = "")
        {
            try
            {
                QuameTia.Edu_Term Edu_Term = new QuameTia.Edu_Term();
                // Parsed before the insert/update branch, so a non-numeric ID throws and is
                // reported through TempData without touching data.
                Edu_Term.Term_ID = long.Parse(Term_ID);
                // Persian or Arabic digits are converted to English digits first, then Arabic
                // letters are converted to Persian ones.
                Edu_Term.Term_Name = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Term_Name));
                Edu_Term.Term_LName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Term_LName));
                Edu_Term.Term_BeginDate = QuameTia.GlobalFunctions.ConvertPersianDate(Term_BeginDate);
                Edu_Term.Term_EndDate = QuameTia.GlobalFunctions.ConvertPersianDate(Term_EndDate);
                // An HTML checkbox posts "on" when checked and nothing when unchecked. An
                // unchecked box falls back to the "" default and becomes false.
                Edu_Term.Term_IsCurrent = Term_IsCurrent == "on";
                Edu_Term.Term_Closed = Term_Closed == "on";
                if (Term_ID != "0")
                {
                    QuameTia.Edu_Term.UpdateEdu_Term(Edu_Term);
                }
                else
                {
                    // Company, branch and department are filled in only on insert; the update path
                    // sends the object without them.
                    long BranchID = 0;
                    long CompanyID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(cookie["BranchID"])) BranchID = long.Parse(cookie["BranchID"]);
                        if (!string.IsNullOrEmpty(cookie["CompanyID"])) CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                    Edu_Term.Term_Company_Ref = CompanyID;
                    Edu_Term.Term_Branch_Ref = BranchID;
                    // A department value of "0" is stored as null rather than as 0.
                    if(Term_Department_Ref == "0") Edu_Term.Term_Department_Ref = null;
                    else Edu_Term.Term_Department_Ref = long.Parse(Term_Department_Ref);
                    QuameTia.Edu_Term.InsertEdu_Term(ref Edu_Term);
                }
                TempData["Message"] = "ترم ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(LocalReturnUrl(returnUrl));
        }

        /// <summary>
        /// ViewBag.TermID echoes the requested term even if loading fails. Relations are filtered
        /// by that term and by the cookie's branch only.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult DepartmentData(long ID = 0)
        {
            List<Edu_TermDepartmentRel> lstEdu_TermDepartmentRel = new List<Edu_TermDepartmentRel>();
            ViewBag.TermID = ID;
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) BranchID = long.Parse(cookie["BranchID"]);
                }
                lstEdu_TermDepartmentRel = Edu_TermDepartmentRel.SelectAllEdu_TermDepartmentRel(ID, BranchID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Term/Department.cshtml", lstEdu_TermDepartmentRel);
        }

        /// <summary>
        /// Deletes by relation ID directly and reports success whenever no exception is thrown.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult DepartmentDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                Edu_TermDepartmentRel.DeleteEdu_TermDepartmentRel(ID);
                TempData["Message"] = "دپارتمان حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(LocalReturnUrl(returnUrl));
        }

        /// <summary>
        /// Always inserts a new relation, tagged with the cookie's branch. Term and department
        /// strings are parsed with long.Parse, so non-numeric input ends in a TempData error.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult DepartmentRegister(string TermDepartmentRel_ID = "0", string TermDepartmentRel_Term_Ref = "0", string TermDepartmentRel_Department_Ref = "0", string returnUrl = "")
        {
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) BranchID = long.Parse(cookie["BranchID"]);
                }
                Edu_TermDepartmentRel Edu_TermDepartmentRel = new Edu_TermDepartmentRel();
                Edu_TermDepartmentRel.TermDepartmentRel_Term_Ref = long.Parse(TermDepartmentRel_Term_Ref);
                Edu_TermDepartmentRel.TermDepartmentRel_Department_Ref = long.Parse(TermDepartmentRel_Department_Ref );
                Edu_TermDepartmentRel.TermDepartmentRel_Branch_Ref = BranchID;
                Edu_TermDepartmentRel.InsertEdu_TermDepartmentRel(ref Edu_TermDepartmentRel);
                TempData["Message"] = "دپارتمان ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(LocalReturnUrl(returnUrl));
        }

        private string LocalReturnUrl(string returnUrl)
        {
            return Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Index");
        }
    }
}
