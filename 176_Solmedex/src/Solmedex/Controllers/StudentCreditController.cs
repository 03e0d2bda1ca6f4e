using Newtonsoft.Json;
using QuameTia;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class StudentCreditController : Controller
    {
        [Authorize(Roles = "Student")]
        public ActionResult Index()
        {
            // Credit starts at 0 so the view still has a value when anything below throws before
            // the lookup finishes.
            ViewBag.Credit = 0;
            try
            {

                // Each ID stays 0 when the cookie is missing or its key is empty; a non-numeric
                // value makes long.Parse throw, which the catch turns into an error message.
                long CustomerID = 0, BranchID = 0, CompanyID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var decodedValues = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(decodedValues["Customer_ID"]))
                        CustomerID = long.Parse(decodedValues["Customer_ID"]);
                    if (!string.IsNullOrEmpty(decodedValues["Branch_ID"]))
                        BranchID = long.Parse(decodedValues["Branch_ID"]);
                    if (!string.IsNullOrEmpty(decodedValues["Company_ID"]))
                        CompanyID = long.Parse(decodedValues["Company_ID"]);
                }
                // CompanyID only goes to the view; the credit lookup uses just the customer and
                // branch.
                ViewBag.CompanyID = CompanyID;
                ViewBag.Credit = Csh_Credit.fncGetCustomerCredit(CustomerID, BranchID);
            }
            catch (Exception ex)
            {
                // The page still renders, with Credit left at 0 if the failure came before the
                // lookup.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Student/Credit/Index.cshtml");
        }

        [Authorize(Roles = "Student")]
        public PartialViewResult Data(string TermID = "0", string DepartmentID = "0")
        {
            List<Credits> Credits = new List<Credits>();
            ViewBag.TermID = 0;
            try
            {

                long CustomerID = 0, BranchID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var decodedValues = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(decodedValues["Customer_ID"]))
                        CustomerID = long.Parse(decodedValues["Customer_ID"]);
                    if (!string.IsNullOrEmpty(decodedValues["Branch_ID"]))
                        BranchID = long.Parse(decodedValues["Branch_ID"]);
                }

                // "0" means no filter and maps to null; for example TermID "0" and DepartmentID
                // "12" give TID null and DID 12.
                long? TID = null;
                long? DID = null;
                if (TermID != "0")
                    TID = long.Parse(TermID);
                if (DepartmentID != "0")
                    DID = long.Parse(DepartmentID);

                // Page 1 with a page size of int.MaxValue asks for every matching row in one page.
                Credits = QuameTia.Credits.SelectAllCredits(1, int.MaxValue, BranchID, DID, TID, CustomerID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // After a failure this renders the partial with the empty list created at the start.
            return PartialView("~/Views/Student/Credit/Data.cshtml", Credits);
        }
    }
}
