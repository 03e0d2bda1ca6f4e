/*
 * Serves the company-role pages for terms: listing, paging, creating, editing, reordering,
 * deleting and choosing the current term, plus linking terms to departments. Every action
 * delegates the real work to static methods on Edu_Term or Edu_TermDepartmentRel and catches any
 * exception, so a failure never escapes the action. Actions that change data redirect back
 * afterwards and report through TempData. Read actions return a partial view, which gets an empty
 * list when loading fails. The company is read from the decrypted auth cookie on each request; no
 * state is kept between calls apart from the fixed page size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using QuameTia;
using Stimulsoft.Report;

namespace Solmedex.Controllers
{
    public class CompanyTermController : Controller
    {
        /// <summary>
        /// Rows per page in Data; it is used both to work out the page count and to fetch the page,
        /// so the two always agree.
        /// </summary>
        private int pageSize = 20;

        /// <summary>
        /// کنترلر ترم شرکت 
        /// 
        /// شرح: تنظیم ترم جاری
        /// </summary>
        /// <param ID="ID">شماره ترم</param>
        [Authorize(Roles = "Company")]
        public ContentResult SetCurrent(Int64 ID = 0)
        {
            // SetCurrent answers with plain text instead of a redirect, so the caller gets either
            // the fixed success text or the exception's message as the whole response body.
            string resultText = "";

            try
            {
                Edu_Term.SetCurrentTerm(ID);

                resultText = "ترم جاری تغییر کرد";
            }
            catch (Exception e)
            {
                resultText = e.Message;
            }

            return Content(resultText);
        }

        /// <summary>
        /// کنترلر ترم شرکت 
        /// 
        /// شرح: افزایش اولویت زمانی
        /// </summary>
        /// <param ID="ID">شماره ترم</param>
        /// <param resvar="returnUrl">مسیر بازگشت</param>
        [Authorize(Roles = "Company")]
        public RedirectResult IncreaseOrder(Int64 ID = 0, string returnUrl = "")
        {
            try
            {
                Edu_Term.IncreaseEdu_TermOrder(ID);
            }
            catch (Exception e)
            {
                // The error goes into TempData because the response is a redirect, and TempData is
                // what carries it to the next request, where the target page can show it.
                TempData["Error"] = e.Message;
            }

            // Only a local URL from returnUrl is followed; an empty value or an absolute URL to
            // another host falls back to the term list page.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Term");
        }

        /// <summary>
        /// کنترلر ترم شرکت
        /// 
        /// شرح: تنزل اولویت زمانی
        /// </summary>
        /// <param ID="ID">شماره ترم</param>
        /// <param resvar="returnUrl">مسیر بازگشت</param>
        [Authorize(Roles = "Company")]
        public RedirectResult DecreaseOrder(Int64 ID = 0, string returnUrl = "")
        {
            try
            {
                Edu_Term.DecreaseEdu_TermOrder(ID);
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Term");
        }

        /// <summary>
        /// کنترلر ترم شرکت 
        /// 
        /// شرح: حذف ترم
        /// </summary>
        /// <param ID="ID">شماره ترم</param>
        /// <param resvar="returnUrl">مسیر بازگشت</param>
        [Authorize(Roles = "Company")]
        public RedirectResult Delete(Int64 ID = 0, string returnUrl = "")
        {
            try
            {
                // CanDeleteTerm returns a non-empty string when other records still use the term,
                // and an empty or null string when the term can be removed.
                string returnResult = Edu_Term.CanDeleteTerm(ID);

                if (!string.IsNullOrEmpty(returnResult))
                {
                    // Trim strips dashes and spaces only at the two ends of the dependency text,
                    // so "- A - B -" becomes "A - B" while the inner separators stay.
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + returnResult.Trim('-', ' ');
                }
                else
                {
                    // The delete runs only after the dependency check came back empty, so a term
                    // still in use is never passed to DeleteEdu_Term.
                    Edu_Term.DeleteEdu_Term(ID);
                    TempData["Message"] = "ترم حذف شد.";
                }
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Term");
        }

        /// <summary>
        /// کنترلر ترم شرکت 
        /// 
        /// شرح: داده های ترم شرکت
        /// </summary>
        /// <param ID="PageIndex">شماره صفحه</param>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1)
        {
            List<Edu_Term> dataSource = new List<Edu_Term>();

            // These defaults are set before the try so the partial view still gets a value for
            // each ViewBag entry when the lookup below throws.
            ViewBag.TermID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                Int64 companyID = 0;

                // companyID stays 0 when the cookie is missing or has no CompanyID value. A
                // non-numeric value makes Int64.Parse throw, and the catch turns that into a
                // TempData error with an empty list.
                if (Request.Cookies["Solmedex"] != null)
                {
                    var authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        companyID = Int64.Parse(authCookie["CompanyID"]);
                    }
                }

                int PageIndexValue = PageIndex;
                int PageCount = GlobalFunctions.GetPageCount(Edu_Term.SelectAllEdu_TermCount(companyID), pageSize);

                // The requested page is clamped in two steps, and the order matters. With 3 pages,
                // a request for page 7 becomes 3. With no rows the page count is 0, so the first
                // step gives 0 and the second raises it to 1. In the reverse order a request for 0
                // would be left at 0.
                if (PageIndexValue > PageCount)
                {
                    PageIndexValue = PageCount;
                }

                if (PageIndexValue <= 0)
                {
                    PageIndexValue = 1;
                }

                dataSource = Edu_Term.SelectAllEdu_Term(PageIndexValue, pageSize, companyID);

                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = PageIndexValue;
                // TermID is the first row's ID on the page shown, or 0 when the page is empty.
                ViewBag.TermID = dataSource.Count > 0 ? dataSource.First().Term_ID : 0;
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }

            return PartialView("~/Views/Company/Term/Data.cshtml", dataSource);
        }

        /// <summary>
        /// کنترلر ترم شرکت 
        /// 
        /// شرح: ليست ترم ها
        /// </summary>
        /// <param ID="PageIndex">شماره صفحه</param>
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            // Index only passes the requested page number to its view; it loads no term data
            // itself.
            ViewBag.PageIndex = PageIndex;

            return View("~/Views/Company/Term/Index.cshtml");
        }

        /// <summary>
        /// کنترلر ترم شرکت 
        /// 
        /// شرح: ثبت ترم شرکت
        /// </summary>
        /// <param ID="Term_ID">شماره ترم</param>
        /// <param ID="Term_Department_Ref">شماره دپارتمان</param>
        /// <param ID="Term_Name">نام</param>
        /// <param ID="Term_LName">نام لاتین</param>
        /// <param resvar="returnUrl">مسیر بازگشت</param>
        [Authorize(Roles = "Company")]
        public RedirectResult Register(
            string Term_ID = "0", 
            string Term_Department_Ref = "0", 
            string Term_Name = "", 
            string Term_LName = "", 
            string Term_BeginDate = "",
            string Term_EndDate = "",
            string Term_IsCurrent = "",
            string Term_Closed = "",
            string returnUrl = "")
        {
            try
            {
                var model = new Edu_Term();
                // A non-numeric Term_ID throws here, before anything is saved, so the user only
                // sees the exception message.
                model.Term_ID = Int64.Parse(Term_ID);
                model.Term_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Term_Name));
                model.Term_LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Term_LName));
                model.Term_BeginDate = GlobalFunctions.ConvertPersianDate(Term_BeginDate);
                model.Term_EndDate = GlobalFunctions.ConvertPersianDate(Term_EndDate);
                // An HTML checkbox posts "on" when it is ticked and nothing when it is not, so any
                // value other than exactly "on" is stored as false.
                model.Term_IsCurrent = Term_IsCurrent == "on" ? true : false;
                model.Term_Closed = Term_Closed == "on" ? true : false;

                // Any Term_ID other than the exact string "0" takes the update path. The company,
                // branch and department references are only filled in on the insert path below.
                if (Term_ID != "0")
                {
                    Edu_Term.UpdateEdu_Term(model);
                }
                else
                {
                    Int64 companyID = 0;

                    if (Request.Cookies["Solmedex"] != null)
                    {
                        var authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                        {
                            companyID = Int64.Parse(authCookie["CompanyID"]);
                        }
                    }

                    // A new term belongs to the company from the cookie, or to company 0 when the
                    // cookie gives none. The branch is always left null.
                    model.Term_Company_Ref = companyID;
                    model.Term_Branch_Ref = null;

                    // The value "0" stands for no department and is stored as null. Any other
                    // value must parse as a number or the insert is skipped through the catch.
                    if (Term_Department_Ref == "0")
                    {
                        model.Term_Department_Ref = null;
                    }
                    else
                    {
                        model.Term_Department_Ref = Int64.Parse(Term_Department_Ref);
                    }

                    Edu_Term.InsertEdu_Term(ref model);
                }

                // The same success message is set after either an update or an insert; it is only
                // reached if neither call threw.
                TempData["Message"] = "ترم ثبت شد.";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Term");
        }

        /// <summary>
        /// کنترلر ترم شرکت 
        /// 
        /// شرح: داده های ترم شرکت
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult ComboBox(long ID = 0, string All = "No", string AllText = "همه", string ControlID = "terms", string Closed = "")
        {
            List<Edu_Term> dataSource = new List<Edu_Term>();

            // These values are set before the try, so the combo view gets its "all" option
            // settings and control ID even when loading the terms fails.
            ViewBag.All = All;
            ViewBag.AllText = AllText;
            ViewBag.ControlID = ControlID;

            try
            {
                Int64 companyID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        companyID = Int64.Parse(authCookie["CompanyID"]);
                    }
                }

                // Closed works as a three-way filter. Empty gives null, exactly "True" gives true,
                // and any other text (including "true" or "False") gives false, because the
                // comparison is case-sensitive.
                bool? Closed2 = null;
                if (!string.IsNullOrEmpty(Closed))
                {
                    Closed2 = Closed == "True" ? true : false;
                }

                // ID is passed straight through as the second argument, next to the company from
                // the cookie; the third argument is always null here.
                dataSource = Edu_Term.SelectAllDepartmentTerms(companyID, ID, null, Closed2);
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }

            return PartialView("~/Views/Company/Term/ComboBox.cshtml", dataSource);
        }

        /// <summary>
        /// کنترلر ترم شرکت 
        /// 
        /// شرح: داده های ترم شرکت
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult MultiSelect(long ID = 0, string ControlID = "terms", string Closed = "")
        {
            List<Edu_Term> dataSource = new List<Edu_Term>();

            // MultiSelect runs the same cookie lookup and query as ComboBox. It differs only in
            // its view and in having no "all" option settings.
            ViewBag.ControlID = ControlID;

            try
            {
                Int64 companyID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    var authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        companyID = Int64.Parse(authCookie["CompanyID"]);
                    }
                }

                bool? Closed2 = null;
                if (!string.IsNullOrEmpty(Closed))
                {
                    Closed2 = Closed == "True" ? true : false;
                }

                dataSource = Edu_Term.SelectAllDepartmentTerms(companyID, ID, null, Closed2);
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }

            return PartialView("~/Views/Company/Term/MultiSelect.cshtml", dataSource);
        }

        /// <summary>
        /// کنترلر ترم شرکت 
        /// 
        /// شرح: داده های ترم شرکت
        /// </summary>
        /// <param ID="ID">شماره ترم</param>
        [Authorize(Roles = "Company")]
        public PartialViewResult DepartmentData(Int64 ID = 0, string Summary = "")
        {
            List<Edu_TermDepartmentRel> dataSource = new List<Edu_TermDepartmentRel>();

            // TermID is set before the query so the department view knows which term it belongs
            // to, even when it receives an empty list after an error.
            ViewBag.TermID = ID;

            try
            {
                dataSource = Edu_TermDepartmentRel.SelectAllEdu_TermDepartmentRel(ID);
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }

            return PartialView("~/Views/Company/Term/Department.cshtml", dataSource);
        }

        /// <summary>
        /// کنترلر ترم شرکت 
        /// 
        /// شرح: حذف ترم دپارتمان
        /// </summary>
        /// <param ID="ID">شماره ترم دپارتمان</param>
        /// <param resvar="returnUrl">مسیر بازگشت</param>
        [Authorize(Roles = "Company")]
        public RedirectResult DepartmentDelete(Int64 ID = 0, string returnUrl = "")
        {
            try
            {
                // ID here is the ID of the term-department link row, not of the term, so only that
                // one link is removed.
                Edu_TermDepartmentRel.DeleteEdu_TermDepartmentRel(ID);
                TempData["Message"] = "دپارتمان حذف شد.";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Term");
        }

        /// <summary>
        /// کنترلر ترم شرکت 
        /// 
        /// شرح: ثبت ترم دپارتمان
        /// </summary>
        /// <param ID="TermDepartmentRel_ID">شماره ترم دپارتمان</param>
        /// <param ID="TermDepartmentRel_Term_Ref">شماره ترم</param>
        /// <param ID="TermDepartmentRel_Department_Ref">شماره دپارتمان</param>
        /// <param resvar="returnUrl">مسیر بازگشت</param>
        [Authorize(Roles = "Company")]
        public RedirectResult DepartmentRegister(
            string TermDepartmentRel_ID = "0",
            string TermDepartmentRel_Term_Ref = "0",
            string TermDepartmentRel_Department_Ref = "0",
            string returnUrl = "")
        {
            try
            {
                var model = new Edu_TermDepartmentRel();
                // Both references must parse as numbers; a bad value throws before
                // InsertEdu_TermDepartmentRel runs, so no row is created. The branch reference is
                // always null.
                model.TermDepartmentRel_Term_Ref = Int64.Parse(TermDepartmentRel_Term_Ref);
                model.TermDepartmentRel_Department_Ref = Int64.Parse(TermDepartmentRel_Department_Ref);
                model.TermDepartmentRel_Branch_Ref = null;

                Edu_TermDepartmentRel.InsertEdu_TermDepartmentRel(ref model);

                // The success message is only reached when the insert returned without throwing;
                // otherwise the catch sets the error instead.
                TempData["Message"] = "دپارتمان ثبت شد.";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Term");
        }
    }
}
