/*
 * Serves the student-role pages for class registrations and their payments. Index returns the full
 * page, and Registrations and Data return partial views for it. Both partial actions read the
 * customer and branch IDs from the decrypted "SolmedexPortal" cookie, using 0 when the cookie or a
 * value is missing. Any exception is caught, and its message is stored in TempData["Error"], while
 * the partial still renders with whatever model was built before the failure.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class StudentPaymentClassController : Controller
    {
        [Authorize(Roles = "Student")]
        public ActionResult Index()
        {
            return View("~/Views/Student/Payment/Class/Index.cshtml");
        }
        [Authorize(Roles = "Student")]
        public PartialViewResult Registrations(string TermID = "0", string DepartmentID = "0")
        {
            List<RegistrationStudent> _Model = new List<RegistrationStudent>();
            // Set before the try block so the view has a value even when parsing or the query
            // throws.
            ViewBag.TermID = 0;
            try
            {
                long Customer_ID = 0;
                long Branch_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie _Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(_Cookie["Customer_ID"]))
                    {
                        Customer_ID = long.Parse(_Cookie["Customer_ID"]);
                    }
                    if (!string.IsNullOrEmpty(_Cookie["Branch_ID"]))
                    {
                        Branch_ID = long.Parse(_Cookie["Branch_ID"]);
                    }
                }
                long? Term_ID = null;
                long? Department_ID = null;
                if (TermID != "0")
                {
                    Term_ID = long.Parse(TermID);
                }
                // A null Term_ID compares false here, so only a parsed value of zero or below is
                // cleared to null. For example, "-3" becomes null, while "0" was never parsed and
                // stays null. Department_ID has no such check.
                if (Term_ID <= 0)
                {
                    Term_ID = null;
                }
                if (DepartmentID != "0")
                {
                    Department_ID = long.Parse(DepartmentID);
                }
                _Model = RegistrationStudent.Portal_SelectAllStudentRegistration(Customer_ID, Branch_ID, Department_ID, Term_ID);
            }
            catch (Exception _Exception)
            {
                // On failure the partial gets the empty list created at the top, not a partial
                // result.
                TempData["Error"] = _Exception.Message;
            }
            return PartialView("~/Views/Student/Payment/Class/Registration.cshtml", _Model);
        }
        [Authorize(Roles = "Student")]

        public PartialViewResult Data(long ID = 0)
        {
            StudentClassPaymentModel _Model = new StudentClassPaymentModel();
            ViewBag.Credit = 0;
            try
            {
                long Customer_ID = 0;
                long Branch_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie _Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(_Cookie["Customer_ID"]))
                    {
                        Customer_ID = long.Parse(_Cookie["Customer_ID"]);
                    }
                    if (!string.IsNullOrEmpty(_Cookie["Branch_ID"]))
                    {
                        Branch_ID = long.Parse(_Cookie["Branch_ID"]);
                    }
                }
                // Loads the registration and compares its student reference with the cookie's
                // customer ID. A mismatch throws, and the catch below turns it into a TempData
                // error.
                if (Edu_Registration.SelectEdu_Registration(ID).Registration_Student_Ref != Customer_ID)
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                _Model.Data = RegistrationStudent.Portal_SelectStudentRegistration(ID, null);
                _Model.PaymentList = CashPaymentCredit.SelectAllCashPaymentCredit(null, null,null, ID,null,null,null,null,null,null,null,null,null,null,null);
                // Credit is looked up for this customer and branch, independently of the
                // registration ID.
                ViewBag.Credit = Csh_Credit.fncGetCustomerCredit(Customer_ID, Branch_ID);
            }
            catch (Exception _Exception)
            {
                TempData["Error"] = _Exception.Message;
            }
            return PartialView("~/Views/Student/Payment/Class/Data.cshtml", _Model);
        }
    }
}
