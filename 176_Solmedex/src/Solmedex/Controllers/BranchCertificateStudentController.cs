/*
 * Serves the branch-role pages for issuing certificates to students. These pages list
 * certificates, page through students, show a student's issued certificates, and create, deliver
 * or delete issues. Every action first reads the company and branch IDs from the encrypted
 * "Solmedex" cookie and then scopes its queries and ownership checks by that pair. Any exception
 * is caught and its message stored in TempData["Error"], so each action still returns its view or
 * redirect. The actions that change data go back to returnUrl through RedirectToLocal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class BranchCertificateStudentController : Controller
    {
        /// <summary>
        /// Used both as the page size of the student query and as the divisor for the page count,
        /// so the two always agree.
        /// </summary>
        int pageSize = 10;

        /// <summary>
        /// Only authenticated users in the Branch role reach this action; the same attribute guards
        /// every action here.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // Starts empty so the view still gets a list when reading the cookie or the query
            // throws.
            List<Edu_Certificate> edu_Certificates = new List<Edu_Certificate>();
            try
            {
                long companyID = 0;
                long branchID = 0;
                // With no cookie, or an empty value, both IDs stay 0. A non-numeric value makes
                // long.Parse throw, and the catch below takes over.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        branchID = long.Parse(cookie["BranchID"]);
                }

                // The company and branch IDs from the cookie are the only filters; the third
                // argument is passed as null.
                edu_Certificates = Edu_Certificate.SelectAllEdu_Certificate(companyID, branchID, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/CertificateIssue/Student/Index.cshtml", edu_Certificates);
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult Students(string PageIndex = "1"
            , string CustomerGroupID = "0"
            , string Keyword = "")
        {
            List<BranchCustomer> branchCustomers = new List<BranchCustomer>();

            // These ViewBag values are set before the try, so the partial view has something to
            // render even when loading fails. A PageCount and PageIndex of 0 mean nothing was
            // loaded.
            ViewBag.CustomerGroupID = CustomerGroupID;
            ViewBag.Keyword = Keyword;
            ViewBag.CustomerID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long companyID = 0;
                long branchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        branchID = long.Parse(cookie["BranchID"]);
                }

                // The raw keyword goes through PersianArabicNumberToEnglish and then
                // ArabicToPersian, and only that result is used as the search text.
                string keyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
                
                long? customerGroupID = null;
                // "0" means no group filter (null). Any other value must parse as a long, or the
                // catch handles it.
                if (CustomerGroupID != "0") customerGroupID = long.Parse(CustomerGroupID);

                int pageIndex = int.Parse(PageIndex);
                // A zero or negative page index is clamped to 1. A non-numeric index throws in
                // int.Parse above.
                if (pageIndex <= 0) pageIndex = 1;

                int totalCount = 0;
                // totalCount is filled through ref and feeds the page count on the next line.
                branchCustomers = BranchCustomer.SelectAllBranchCustomer(pageIndex, pageSize, ref totalCount, companyID, branchID, keyword, true, "1", null, null, customerGroupID, true, null, null, null, null, null, null, null, true);
                int pageCount = GlobalFunctions.GetPageCount(totalCount, pageSize);

                // Handles a request past the last page. For example, if the page is 7 and
                // pageCount comes back as 3, the page becomes 3 and the query runs again. The
                // pageCount > 0 guard keeps the requested page when there are no rows at all.
                if (pageIndex > pageCount && pageCount > 0)
                {
                    pageIndex = pageCount;
                    branchCustomers = BranchCustomer.SelectAllBranchCustomer(pageIndex, pageSize, ref totalCount, companyID, branchID, keyword, true, "1", null, null, customerGroupID, true, null, null, null, null, null, null, null, true);
                }

                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
                // Takes the first customer on the returned page, or 0 when the page is empty.
                ViewBag.CustomerID = branchCustomers.Count > 0 ? branchCustomers.First().Customer_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/CertificateIssue/Student/Students.cshtml", branchCustomers);
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(long ID = 0)
        {
            List<Edu_CertificateIssue> edu_CertificateIssues = new List<Edu_CertificateIssue>();
            try
            {
                long companyID = 0;
                long branchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        branchID = long.Parse(cookie["BranchID"]);
                }

                // ID is the first filter, passed together with the cookie's company and branch;
                // the other two filters are null.
                edu_CertificateIssues = Edu_CertificateIssue.SelectAllEdu_CertificateIssue(ID, companyID, branchID, null, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/CertificateIssue/Student/Data.cshtml", edu_CertificateIssues);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                long companyID = 0;
                long branchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        branchID = long.Parse(cookie["BranchID"]);
                }

                // The issue is loaded by ID alone, so the check below is what keeps a branch from
                // deleting another branch's record.
                Edu_CertificateIssue edu_CertificateIssue = Edu_CertificateIssue.SelectEdu_CertificateIssue(ID);
                // Deletes only when the record exists and both its company and branch match the
                // cookie. Otherwise the action just redirects, with no error set.
                if (edu_CertificateIssue != null
                    && edu_CertificateIssue.CertificateIssue_Company_Ref == companyID
                    && edu_CertificateIssue.CertificateIssue_Branch_Ref == branchID)
                    Edu_CertificateIssue.DeleteEdu_CertificateIssue(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Deliver(string CertificateIssue_ID = "0"
            , string CertificateIssue_DeliveryDate = ""
            , string CertificateIssue_Number = ""
            , string CertificateIssue_Description = ""
            , string returnUrl = "")
        {
            try
            {
                long companyID = 0;
                long branchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        branchID = long.Parse(cookie["BranchID"]);
                }

                Edu_CertificateIssue edu_CertificateIssue
                    = Edu_CertificateIssue.SelectEdu_CertificateIssue(long.Parse(CertificateIssue_ID));
                // A record from another company or branch is left unchanged and the user is
                // redirected without an error.
                if (edu_CertificateIssue.CertificateIssue_Company_Ref != companyID
                    || edu_CertificateIssue.CertificateIssue_Branch_Ref != branchID)
                    return RedirectToLocal(returnUrl);
                // The date text is converted with ConvertPersianDate. All three fields overwrite
                // the stored values, even when the submitted strings are empty.
                edu_CertificateIssue.CertificateIssue_DeliveryDate = GlobalFunctions.ConvertPersianDate(CertificateIssue_DeliveryDate);
                edu_CertificateIssue.CertificateIssue_Description = CertificateIssue_Description;
                edu_CertificateIssue.CertificateIssue_Number = CertificateIssue_Number;
                Edu_CertificateIssue.UpdateEdu_CertificateIssue(edu_CertificateIssue);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Issue(string Certificate_ID = "0"
            , string Customer_ID = "0"
            , string CertificateIssue_Description = ""
            , string returnUrl = "")
        {
            try
            {
                long companyID = 0;
                long branchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        companyID = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        branchID = long.Parse(cookie["BranchID"]);
                }

                // Defaults to "1" when there is no previous number. The maximum is looked up by
                // companyID only, so numbering is shared across all of a company's branches.
                string number = "1";
                string maxNumber = Edu_CertificateIssue.SelectCertificateMaxNumber(companyID);
                if (!string.IsNullOrEmpty(maxNumber))
                {
                    // Every run of digits in the previous maximum is increased by one. For
                    // example, "12/345" becomes "13/346", and "A-0099" becomes "A-100" because
                    // leading zeros are dropped.
                    number = System.Text.RegularExpressions.Regex.Replace(maxNumber,
                        @"\d+",
                        m =>
                        {
                            // decimal.Parse accepts digit runs longer than a long can hold. "F0"
                            // formats the sum with no decimal places.
                            return (decimal.Parse(m.Value) + 1).ToString("F0");
                        });
                }

                Edu_CertificateIssue edu_CertificateIssue = new Edu_CertificateIssue();
                edu_CertificateIssue.CertificateIssue_Branch_Ref = branchID;
                edu_CertificateIssue.CertificateIssue_Certificate_Ref = long.Parse(Certificate_ID);
                edu_CertificateIssue.CertificateIssue_Company_Ref = companyID;
                edu_CertificateIssue.CertificateIssue_Customer_Ref = long.Parse(Customer_ID);
                // The issue date is the server's local time. The delivery date stays null until
                // Deliver sets it.
                edu_CertificateIssue.CertificateIssue_Date = DateTime.Now;
                edu_CertificateIssue.CertificateIssue_DeliveryDate = null;
                edu_CertificateIssue.CertificateIssue_Description = CertificateIssue_Description;
                edu_CertificateIssue.CertificateIssue_FreeExamDtl_Ref = null;
                edu_CertificateIssue.CertificateIssue_Number = number;
                edu_CertificateIssue.CertificateIssue_Registration_Ref = null;
                // The object is passed by ref, and the next step reads its CertificateIssue_ID. So
                // the PDF can only be created after this insert.
                Edu_CertificateIssue.InsertEdu_CertificateIssue(ref edu_CertificateIssue);
                
                edu_CertificateIssue.CertificateIssue_PDFFile
                = CertificateExport.CreatePDF(edu_CertificateIssue.CertificateIssue_ID);
                // A second update stores the PDF value. If CreatePDF throws, the inserted row
                // stays without it and the error goes to TempData.
                Edu_CertificateIssue.UpdateEdu_CertificateIssue(edu_CertificateIssue);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }

        /// <summary>
        /// Url.IsLocalUrl rejects absolute external URLs and empty strings. An empty or external
        /// returnUrl sends the user to Index instead.
        /// </summary>
        private RedirectResult RedirectToLocal(string returnUrl)
        {
            if (Url.IsLocalUrl(returnUrl))
                return Redirect(returnUrl);
            return Redirect(Url.Action("Index"));
        }
    }
}
