/*
 * Returns the signed-in student's cash documents as a partial view, optionally filtered by term
 * and department. Customer, branch and company IDs come from the decrypted "SolmedexPortal"
 * cookie. The company ID first selects the e-payment type, which then limits the cash-document
 * query. Errors are caught, stored in TempData["Error"], and an empty list is rendered.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class StudentPaymentListController : Controller
    {

        [Authorize(Roles = "Student")]
        public ActionResult Index()
        {
            return View("~/Views/Student/Payment/List/Index.cshtml");
        }

        [Authorize(Roles = "Student")]
        public PartialViewResult Data(string TermID = "0", string DepartmentID = "0")
        {
            List<QuameTia.CashDocument> DataList = new List<QuameTia.CashDocument>();
            
            ViewBag.TermID = 0;

            try
            {
                long CustomerID = 0, BranchID = 0, CompanyID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie PIN = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(PIN["Customer_ID"])) CustomerID = long.Parse(PIN["Customer_ID"]);
                    if (!string.IsNullOrEmpty(PIN["Branch_ID"])) BranchID = long.Parse(PIN["Branch_ID"]);
                    // Company_ID is read only here, because the e-payment type lookup below needs
                    // it.
                    if (!string.IsNullOrEmpty(PIN["Company_ID"])) CompanyID = long.Parse(PIN["Company_ID"]);
                }

                // This lookup runs before the filters are parsed, so with no cookie it runs for
                // company 0.
                long EPaymentType = QuameTia.Payment.SelectEPaymentType(CompanyID);

                long? Fltr_TermID;
                Fltr_TermID = TermID == "0" ? null : (long?)long.Parse(TermID);

                long? Fltr_DepartmentID;
                Fltr_DepartmentID = DepartmentID == "0" ? null : (long?)long.Parse(DepartmentID);

                int RowCount = 0;
                // Page 1 with a page size of int.MaxValue returns every matching row in one page;
                // RowCount is passed by ref as the method requires.
                DataList = QuameTia.CashDocument.SelectAllCashDocument(1, int.MaxValue, ref RowCount, BranchID, Fltr_DepartmentID, Fltr_TermID, null, EPaymentType, CustomerID, null, false, null, null, null);
            }
            catch (Exception ex)
            {
                // Any failure, from cookie parsing to the query, leaves DataList as the empty list
                // created above.
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Student/Payment/List/Data.cshtml", DataList);
        }

    }
}
