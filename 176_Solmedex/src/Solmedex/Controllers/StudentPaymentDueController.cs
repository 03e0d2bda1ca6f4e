/*
 * Serves a student's payment-due pages. Index returns the shell view, Registrations returns a
 * partial list of the student's registrations, and Data returns the payment dues and credit for
 * one registration. Both partial actions read the customer and branch IDs from the decrypted
 * "SolmedexPortal" cookie, and each ID stays 0 when the cookie or its value is missing. Any
 * exception is stored in TempData["Error"], and the partial still renders with whatever list or
 * model it holds.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class StudentPaymentDueController : Controller
    {

        [Authorize(Roles = "Student")]
        public ActionResult Index()
        {
            return View("~/Views/Student/Payment/Due/Index.cshtml");
        }

        [Authorize(Roles = "Student")]
        public PartialViewResult Registrations(string TermID = "0", string DepartmentID = "0")
        {
            List<QuameTia.RegistrationStudent> DataList = new List<QuameTia.RegistrationStudent>();

            // This action sets TermID to 0 and never changes it.
            ViewBag.TermID = 0;

            try
            {
                long CustomerID = 0, BranchID = 0;
                // Without the cookie both IDs stay 0, and the query below still runs with them.
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie PIN = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(PIN["Customer_ID"])) CustomerID = long.Parse(PIN["Customer_ID"]);
                    if (!string.IsNullOrEmpty(PIN["Branch_ID"])) BranchID = long.Parse(PIN["Branch_ID"]);
                }

                long? Fltr_TermID;
                // "0" means no filter, so null is passed. For example, "12" becomes 12, while
                // non-numeric text throws FormatException, which is caught below and leaves
                // DataList empty.
                Fltr_TermID = TermID == "0" ? null : (long?)long.Parse(TermID);

                long? Fltr_DepartmentID;
                Fltr_DepartmentID = DepartmentID == "0" ? null : (long?)long.Parse(DepartmentID);

                DataList = QuameTia.RegistrationStudent.Portal_SelectAllStudentRegistration(CustomerID, BranchID, Fltr_DepartmentID, Fltr_TermID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Student/Payment/Due/Registration.cshtml", DataList);
        }

        [Authorize(Roles = "Student")]
        public PartialViewResult Data(long ID = 0)
        {
            StudentPaymentDueModel Model = new StudentPaymentDueModel();

            // Credit keeps this 0 if any step below throws.
            ViewBag.Credit = 0;

            try
            {
                long CustomerID = 0, BranchID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie PIN = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(PIN["Customer_ID"])) CustomerID = long.Parse(PIN["Customer_ID"]);
                    if (!string.IsNullOrEmpty(PIN["Branch_ID"])) BranchID = long.Parse(PIN["Branch_ID"]);
                }

                // The registration's student reference must equal the cookie's customer ID.
                // Otherwise the action throws before loading anything, and the view gets an empty
                // model.
                if (QuameTia.Edu_Registration.SelectEdu_Registration(ID).Registration_Student_Ref != CustomerID)
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                Model.Data = QuameTia.RegistrationStudent.Portal_SelectStudentRegistration(ID, null);
                Model.PaymentDueList = QuameTia.Csh_PaymentDue.SelectAllCsh_PaymentDue(null, ID, null);

                // Credit is looked up by customer and branch, not by the registration ID.
                ViewBag.Credit = QuameTia.Csh_Credit.fncGetCustomerCredit(CustomerID, BranchID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Student/Payment/Due/Data.cshtml", Model);
        }

    }
}
