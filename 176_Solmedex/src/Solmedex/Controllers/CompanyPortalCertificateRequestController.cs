/*
 * Lists a company's certificate requests page by page and lets that company delete a request or
 * change its status. The company is the CompanyID value in the decrypted "Solmedex" cookie. Index
 * only renders the shell view with the paging and filter values, and Data fills the list view.
 * Delete and Register first check through IsOwnRequest that the request belongs to that company.
 * Both then report the outcome through TempData and redirect to a local return URL, or to Index if
 * none is given.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    public class CompanyPortalCertificateRequestController : Controller
    {
        /// <summary>
        /// Rows per page; the count query and the page query both use it, so PageCount matches the
        /// pages Data can return.
        /// </summary>
        private int pageSize = 10;

        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1,string CertificateID="0")
        {
            ViewBag.PageIndex = PageIndex;
            ViewBag.CertificateID = CertificateID;
            return View("~/Views/CompanyPortal/CertificateRequest/Index.cshtml");
        }

        [Authorize(Roles = "Company")]
        public ActionResult Data(int PageIndex = 1, string CertificateID = "0")
        {
            CertificateRequestModel result = new CertificateRequestModel();
            ViewBag.CertificateID = CertificateID;
            // These defaults reach the view even when the try block throws before real values are
            // set.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // This stays 0 when the cookie is absent or holds no CompanyID, and 0 is still
                // passed to the queries.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(myCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(myCookie["CompanyID"]);
                    }
                }
                long? CID = null;
                // "0" means no certificate filter, so CID stays null; a non-numeric value throws
                // FormatException, which is caught below.
                if (CertificateID != "0")
                {
                    CID = long.Parse(CertificateID);
                }
                int CurrentPageIndex = PageIndex;
                int PageCount = QuameTia.GlobalFunctions.GetPageCount(QuameTia.Edu_CertificateRequest.SelectAllEdu_CertificateRequestCount(CompanyID, null, CID), pageSize);
                // Example: PageIndex 7 with PageCount 3 gives 3. With no rows PageCount is 0, so
                // this sets 0 and the next check raises it to 1; that is why this check runs
                // first.
                if (CurrentPageIndex > PageCount)
                {
                    CurrentPageIndex = PageCount;
                }
                if (CurrentPageIndex <= 0)
                {
                    CurrentPageIndex = 1;
                }
                result.RequestList = QuameTia.Edu_CertificateRequest.SelectAllEdu_CertificateRequest(CurrentPageIndex, pageSize, CompanyID, null, CID);
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = CurrentPageIndex;
                // The certificate list is loaded for the company without the CID filter.
                result.CertificateList = QuameTia.Edu_Certificate.SelectAllEdu_Certificate(CompanyID, null, null);
                
            }
            catch (Exception ex)
            {
                // On failure the view still gets the partly filled model, with PageCount and
                // PageIndex left at 0.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/CompanyPortal/CertificateRequest/Data.cshtml",result);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                if (!IsOwnRequest(ID))
                {
                    throw new Exception("دسترسی مجاز نیست.");
                }
                QuameTia.Edu_CertificateRequest.DeleteEdu_CertificateRequest(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(LocalUrl(returnUrl));
        }
       
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string CertificateRequest_ID = "0", string CertificateRequest_Status = "0", string returnUrl = "")
        {
            try
            {
                // Only the ID and the status are set on this new item before it is passed to the
                // update.
                QuameTia.Edu_CertificateRequest item = new QuameTia.Edu_CertificateRequest();
                item.CertificateRequest_ID = long.Parse(CertificateRequest_ID);
                if (!IsOwnRequest(item.CertificateRequest_ID))
                {
                    throw new Exception("دسترسی مجاز نیست.");
                }
                // A value outside 0–255 throws OverflowException and a non-numeric one throws
                // FormatException; both end in TempData["Error"] and nothing is updated.
                item.CertificateRequest_Status = byte.Parse(CertificateRequest_Status);
              
                    QuameTia.Edu_CertificateRequest.UpdateEdu_CertificateRequest(item);
                    TempData["Message"] = "اطلاعات ویرایش شد.";
                
               
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(LocalUrl(returnUrl));
        }

        /// <summary>
        /// Reads the company from the cookie the same way Data does and returns false when none is
        /// found. Otherwise it fetches page 1 with int.MaxValue rows, so every request of the
        /// company comes back, and scans them for a matching ID.
        /// </summary>
        private bool IsOwnRequest(long requestID)
        {
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!String.IsNullOrEmpty(myCookie["CompanyID"]))
                {
                    CompanyID = long.Parse(myCookie["CompanyID"]);
                }
            }
            if (CompanyID == 0)
            {
                return false;
            }
            foreach (var r in QuameTia.Edu_CertificateRequest.SelectAllEdu_CertificateRequest(1, int.MaxValue, CompanyID, null, null))
            {
                if (r.CertificateRequest_ID == requestID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A returnUrl that is empty or not local falls back to this controller's Index.
        /// </summary>
        private string LocalUrl(string returnUrl)
        {
            return Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Index");
        }
    }
}
