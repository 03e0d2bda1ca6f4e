/*
 * Serves the branch portal screens for student applicants who are waiting to be confirmed at a
 * branch, and for the branch's default terms. Each action that needs context reads CompanyID and
 * BranchID from the decrypted "Solmedex" cookie and uses 0 when the cookie or value is absent,
 * then passes them as filters to the QuameTia data methods. Index only returns a page shell, while
 * Data renders the paged list of unconfirmed customer-branch relations. Delete and Ok change one
 * relation and redirect back with a status message in TempData. Any exception is caught and shown
 * through TempData["Error"] rather than failing the request.
 */
namespace Solmedex.Controllers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web;
    using System.Web.Mvc;
    using System.Web.Security;

    /// <summary>
    /// کنترلر پرتال شعبه - دانشجو
    /// </summary>
    public class BranchPortalStudentController : Controller
    {
        /// <summary>
        /// Rows per page, used both to request a page and to compute the page count.
        /// </summary>
        int pageSize = 10;

        // GET: BranchPortalStudent
        /// <summary>
        /// موجودیت نمایش فرم لیست اطلاعات متقاضیان که در صف انتظار ثبت نام هستند
        /// </summary>
        /// <param name="PageIndex">صفحه جاری</param>
        /// <returns>نمایش فرم لیست اطلاعات متقاضیان که در صف انتظار ثبت نام هستند</returns>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/BranchPortal/Student/Index.cshtml");
        }

        /// <summary>
        /// موجودیت نمایش فرم اطلاعات متقاضیان که در صف انتظار ثبت نام هستند
        /// </summary>
        /// <param name="PageIndex">صفحه جاری</param>
        /// <returns>نمایش فرم اطلاعات متقاضیان که در صف انتظار ثبت نام هستند</returns>
        [Authorize(Roles = "Branch")]
        public ActionResult Data(int PageIndex = 1)
        {
            List<QuameTia.BranchCustomer> Gets = new List<QuameTia.BranchCustomer>();
            // Defaults are set before the try block so the view still gets paging values when the
            // query throws.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 1;
            try
            {
                long Company_Ref = 0, Branch_Ref = 0;
                // Without the cookie both references stay 0 and are still passed as filters.
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Encrypt = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Encrypt["CompanyID"])) Company_Ref = long.Parse(Encrypt["CompanyID"]);
                    if (!string.IsNullOrEmpty(Encrypt["BranchID"])) Branch_Ref = long.Parse(Encrypt["BranchID"]);
                }

                // Zero or negative page numbers are treated as the first page.
                PageIndex = PageIndex <= 0 ? 1 : PageIndex;
                var RowCount = 0;
                // CustomerBranchRel_Ok false limits the list to relations not yet confirmed, and
                // the empty keyword applies no text filter; RowCount is filled through ref with
                // the total matching rows.
                Gets = QuameTia.BranchCustomer.SelectAllBranchCustomer(PageIndex, pageSize, ref RowCount, CustomerBranchRel_Branch_Ref: Branch_Ref, Keyword: "", CustomerBranchRel_Ok: false, Customer_Company_Ref: Company_Ref);
                var PageCount = QuameTia.GlobalFunctions.GetPageCount(RowCount, pageSize);
                // A page past the end is reloaded as the last page: with PageIndex 5 and PageCount
                // 3 the query runs again for page 3. When PageCount is 0 the first result is kept.
                if (PageIndex > PageCount && PageCount > 0)
                {
                    PageIndex = PageCount;
                    Gets = QuameTia.BranchCustomer.SelectAllBranchCustomer(PageIndex, pageSize, ref RowCount, CustomerBranchRel_Branch_Ref: Branch_Ref, Keyword: "", CustomerBranchRel_Ok: false, Customer_Company_Ref: Company_Ref);
                }

                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = PageIndex;
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return View("~/Views/BranchPortal/Student/Data.cshtml", Gets);
        }

        /// <summary>
        /// موجودیت حذف اطلاعات متقاضیان که در صف انتظار ثبت نام هستند
        /// </summary>
        /// <param name="ID">شماره مشخصه</param>
        /// <param name="returnUrl">آدرس بازگشت</param>
        /// <returns>نمایش صفحه</returns>
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // A non-empty result means the relation is referenced elsewhere, and its text is
                // shown to the user.
                var CanDelete = QuameTia.BranchCustomer.CanDeleteBranchCustomer(ID);
                if (!string.IsNullOrEmpty(CanDelete))
                {
                    // Trim strips leading and trailing dashes and spaces from the returned text
                    // before it is appended.
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + CanDelete.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    // The relation is read before deletion because its customer reference is still
                    // needed after the row is gone.
                    QuameTia.Pub_CustomerBranchRel Rel = QuameTia.Pub_CustomerBranchRel.SelectPub_CustomerBranchRel(ID);
                    QuameTia.Pub_CustomerBranchRel.DeletePub_CustomerBranchRel(ID);

                    // Counts the customer's remaining relations of the Student kind; the role is
                    // removed only when none are left.
                    if (QuameTia.Pub_CustomerBranchRel.SelectAllPub_CustomerBranchRel(Rel.CustomerBranchRel_Customer_Ref).Count(x => x.CustomerBranchRel_Kind == (byte)QuameTia.CustomerType.Student) == 0)
                    {
                        var Customer = QuameTia.Pub_Customer.SelectPub_Customer(string.Empty, null, Rel.CustomerBranchRel_Customer_Ref, null);
                        // The customer's Customer_NCode is used as the membership user name for
                        // the role check and removal.
                        if (Roles.IsUserInRole(Customer.Customer_NCode, "Student")) Roles.RemoveUserFromRole(Customer.Customer_NCode, "Student");
                    }

                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            // returnUrl is followed only when it is local; otherwise the user goes back to Index.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Index"));
        }

        /// <summary>
        /// موجودیت تایید متقاضی
        /// </summary>
        /// <param name="ID">شماره مشخصه</param>
        /// <param name="returnUrl">آدرس بازگشت</param>
        /// <returns>نمایش صفحه</returns>
        [Authorize(Roles = "Branch")]
        public RedirectResult Ok(long ID = 0, string returnUrl = "")
        {
            try
            {
                // Only the ID and the confirmation flag are filled in, and the update is expected
                // to change just the Ok field.
                QuameTia.Pub_CustomerBranchRel.UpdatePub_CustomerBranchRel_Ok(new QuameTia.Pub_CustomerBranchRel { CustomerBranchRel_ID = ID, CustomerBranchRel_Ok = true });
                TempData["Message"] = "پرونده تائید شد.";
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Index"));
        }
    }

    /// <summary>
    /// کنترلر پرتال شعبه - ترم پیش فرض 
    /// </summary>
    public class BranchPortalTermController : Controller
    {
        // GET: BranchPortalTerm
        /// <summary>
        /// موجودیت نمایش فرم لیست اطلاعات ترم های پیش فرض برای پرتال شعبه
        /// </summary>
        /// <returns>نمایش فرم لیست اطلاعات ترم های پیش فرض برای پرتال شعبه</returns>
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            List<QuameTia.Por_DefaultTerm> Gets = new List<QuameTia.Por_DefaultTerm>();
            try
            {
                long Branch_Ref = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Encrypt = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Encrypt["BranchID"])) Branch_Ref = long.Parse(Encrypt["BranchID"]);
                }

                // Loads the default terms for the cookie's branch, or branch 0 when no branch is
                // found.
                Gets = QuameTia.Por_DefaultTerm.SelectAllPor_DefaultTerm(Branch_Ref);
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return View("~/Views/BranchPortal/Term.cshtml", Gets);
        }

        /// <summary>
        /// موجودیت ثبت ترم پیش فرض برای پرتال شعبه
        /// </summary>
        /// <param name="DefaultTerm_ID">شماره مشخصه</param>
        /// <param name="DefaultTerm_Term_Ref">شماره مشخصه ارجاعی ترم</param>
        /// <returns>نمایش صفحه</returns>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string DefaultTerm_ID = "0", string DefaultTerm_Term_Ref = "0")
        {
            try
            {
                // Both values arrive as strings, so a non-numeric value throws here and is
                // reported through TempData.
                QuameTia.Por_DefaultTerm.UpdatePor_DefaultTerm(new QuameTia.Por_DefaultTerm { DefaultTerm_ID = long.Parse(DefaultTerm_ID), DefaultTerm_Term_Ref = long.Parse(DefaultTerm_Term_Ref) });
            }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            // Always returns to the fixed term page, whether or not the update succeeded.
            return Redirect("/Branch/Portal/Term");
        }
    }
}
