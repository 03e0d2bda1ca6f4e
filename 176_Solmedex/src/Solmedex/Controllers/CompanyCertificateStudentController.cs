/*
 * Lets a signed-in company list its certificates, page through its customers and issue, deliver or
 * delete certificate issues for them. Every action reads the company ID from the encrypted
 * "Solmedex" cookie and passes it to the QuameTia data methods, so each query and change is
 * limited to that company. Read actions return a full view or partial views for a list, a paged
 * filter and a report. Write actions redirect to a local return URL. Any exception is caught, and
 * its message is left in TempData["Error"] for the next request.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyCertificateStudentController : Controller
    {
        /// <summary>
        /// Rows per page, used both for fetching a page of customers and for working out the page
        /// count from the total.
        /// </summary>
        private int pageSize = 10;

        /// <summary>
        /// Only returns a URL within this site; a foreign, null or empty returnUrl falls back to
        /// this controller's Index.
        /// </summary>
        private string LocalReturnUrl(string returnUrl)
        {
            return Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Index");
        }

        // GET: CompanyCertificateStudent
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            // Starts as an empty list, so if the lookup throws, the view still gets a model.
            List<Edu_Certificate> result = new List<Edu_Certificate>();

            try
            {
                // Stays 0 when the cookie or its CompanyID value is missing, and the query then
                // runs with company 0.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(aCookie["CompanyID"]))
                        CompanyID = long.Parse(aCookie["CompanyID"]);
                }

                result = Edu_Certificate.SelectAllEdu_Certificate(CompanyID);
            }
            catch (Exception ex)
            {
                // Only the message is kept; the view is still returned with whatever result holds.
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Company/CertificateIssue/Student/Index.cshtml", result);
        }

        // GET: CompanyCertificateStudent
        [Authorize(Roles = "Company")]
        public PartialViewResult Students(string PageIndex = "1", string BranchID = "0", string CustomerGroupID = "0", string Keyword = "")
        {
            List<QuameTia.BranchCustomer> result = new List<QuameTia.BranchCustomer>();

            // The raw filter values are echoed back so the partial view can rebuild its filter and
            // paging links.
            ViewBag.BranchID = BranchID;
            ViewBag.CustomerGroupID = CustomerGroupID;
            ViewBag.Keyword = Keyword;
            // Defaults the view sees if anything below throws.
            ViewBag.CustomerID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                //اطلاعات لاگین
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(aCookie["CompanyID"]))
                        CompanyID = long.Parse(aCookie["CompanyID"]);
                }

                //آماده سازی فیلتر ها
                string keyword = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
                // The string "0" means "no filter" and becomes null; any other value must parse as
                // a long or the whole request falls into the catch.
                long? branchID = null, customgGroup = null;
                if (BranchID != "0")
                    branchID = long.Parse(BranchID);
                if (CustomerGroupID != "0")
                    customgGroup = long.Parse(CustomerGroupID);

                //آماده سازی صفحه بندی
                int pageIndex = int.Parse(PageIndex);
                if (pageIndex <= 0)
                    pageIndex = 1;
                int totalCount = 0;
                // totalCount is filled through ref and then used for the page count.
                result = QuameTia.BranchCustomer.SelectAllBranchCustomer(pageIndex, pageSize, ref totalCount, CompanyID, branchID, keyword, true, "1", null, null, customgGroup, true, null, null, null, null, null, null, null, true);
                int pageCount = GlobalFunctions.GetPageCount(totalCount, pageSize);
                // An index past the last page is clamped and the query runs again. For example,
                // with 25 customers and pageSize 10, a request for page 5 is re-run as the last
                // page. When there are no rows, pageCount is 0 and the index is left as is.
                if (pageIndex > pageCount && pageCount > 0)
                {
                    pageIndex = pageCount;
                    result = QuameTia.BranchCustomer.SelectAllBranchCustomer(pageIndex, pageSize, ref totalCount, CompanyID, branchID, keyword, true, "1", null, null, customgGroup, true, null, null, null, null, null, null, null, true);
                }
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;

                // Preselects the first customer on the page, or 0 when the page is empty.
                ViewBag.CustomerID = result.Count > 0 ? result.First().Customer_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Company/CertificateIssue/Student/Students.cshtml", result);
        }

        //گزارشات
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(long ID = 0)
        {
            List<QuameTia.Edu_CertificateIssue> result = new List<QuameTia.Edu_CertificateIssue>();

            try
            {
                //اطلاعات لاگین
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(aCookie["CompanyID"]))
                        CompanyID = long.Parse(aCookie["CompanyID"]);
                }

                // ID picks which issues to list, and CompanyID keeps the report within the
                // signed-in company.
                result = Edu_CertificateIssue.SelectAllEdu_CertificateIssue(ID, CompanyID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Company/CertificateIssue/Student/Data.cshtml", result);
        }

        //حذف
        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(aCookie["CompanyID"]))
                        CompanyID = long.Parse(aCookie["CompanyID"]);
                }

                Edu_CertificateIssue entity = Edu_CertificateIssue.SelectEdu_CertificateIssue(ID);
                // Deletes only when the issue exists and belongs to the signed-in company;
                // otherwise nothing happens and the redirect still occurs.
                if (entity != null && entity.CertificateIssue_Company_Ref == CompanyID)
                    QuameTia.Edu_CertificateIssue.DeleteEdu_CertificateIssue(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(LocalReturnUrl(returnUrl));
        }

        //ارائه
        [Authorize(Roles = "Company")]
        public RedirectResult Deliver(string CertificateIssue_ID = "0", string CertificateIssue_DeliveryDate = "", string CertificateIssue_Number = "", string CertificateIssue_Description = "", string returnUrl = "")
        {
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(aCookie["CompanyID"]))
                        CompanyID = long.Parse(aCookie["CompanyID"]);
                }

                Edu_CertificateIssue entity = Edu_CertificateIssue.SelectEdu_CertificateIssue(long.Parse(CertificateIssue_ID));
                // The same ownership check as Delete, with an early redirect; a non-numeric ID
                // throws above and is reported through TempData instead.
                if (entity == null || entity.CertificateIssue_Company_Ref != CompanyID)
                    return Redirect(LocalReturnUrl(returnUrl));
                // The posted date text is converted by ConvertPersianDate before it is stored; an
                // exception there is caught below and nothing is updated.
                entity.CertificateIssue_DeliveryDate = QuameTia.GlobalFunctions.ConvertPersianDate(CertificateIssue_DeliveryDate);
                entity.CertificateIssue_Description = CertificateIssue_Description;
                entity.CertificateIssue_Number = CertificateIssue_Number;
                Edu_CertificateIssue.UpdateEdu_CertificateIssue(entity);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(LocalReturnUrl(returnUrl));
        }

        //صدور گواهی
        [Authorize(Roles = "Company")]
        public RedirectResult Issue(string Certificate_ID = "0", string Customer_ID = "0", string CertificateIssue_Description = "", string returnUrl = "")
        {
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(aCookie["CompanyID"]))
                        CompanyID = long.Parse(aCookie["CompanyID"]);
                }

                // A company with no previous number starts at "1".
                string CertificateIssue_Number = "1";
                string MaxIssue_Number = Edu_CertificateIssue.SelectCertificateMaxNumber(CompanyID);
                if (!string.IsNullOrEmpty(MaxIssue_Number))
                {
                    // Each run of digits in the company's current highest number is replaced by
                    // that value plus one, and the surrounding text is kept. For example "C-99"
                    // becomes "C-100", and "12/5" becomes "13/6". Leading zeros are lost, so "007"
                    // becomes "8".
                    CertificateIssue_Number = System.Text.RegularExpressions.Regex.Replace(MaxIssue_Number, @"\d+", m =>
                               ((decimal.Parse(m.Value) + 1)).ToString("F0")
                  );
                }

                // A new issue gets the current time, no delivery date, and no branch, free-exam or
                // registration link; delivery details are set later by Deliver.
                Edu_CertificateIssue entity = new Edu_CertificateIssue();
                entity.CertificateIssue_Branch_Ref = null;
                entity.CertificateIssue_Certificate_Ref = long.Parse(Certificate_ID);
                entity.CertificateIssue_Company_Ref = CompanyID;
                entity.CertificateIssue_Customer_Ref = long.Parse(Customer_ID);
                entity.CertificateIssue_Date = DateTime.Now;
                entity.CertificateIssue_DeliveryDate = null;
                entity.CertificateIssue_Description = CertificateIssue_Description;
                entity.CertificateIssue_FreeExamDtl_Ref = null;
                entity.CertificateIssue_Number = CertificateIssue_Number;
                entity.CertificateIssue_Registration_Ref = null;
                // Passed by ref, so the entity read afterwards is the one returned by the insert.
                Edu_CertificateIssue.InsertEdu_CertificateIssue(ref entity);
                // The PDF is created from the issue ID only after the row is inserted, and a
                // second update stores its result. If the PDF step throws, the inserted row
                // remains without it.
                entity.CertificateIssue_PDFFile = CertificateExport.CreatePDF(entity.CertificateIssue_ID);
                Edu_CertificateIssue.UpdateEdu_CertificateIssue(entity);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // Every outcome, success or caught error, ends in the same redirect.
            return Redirect(LocalReturnUrl(returnUrl));
        }
    }
}
