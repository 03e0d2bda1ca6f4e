/*
 * Serves a teacher's payment records. It lists payments filtered by the company, branch and
 * customer IDs read from the encrypted portal cookie, shows one payment with its detail lines, and
 * records the teacher's confirmation of a payment. Details and Confirm first load the payment and
 * throw when its customer reference differs from the cookie's customer ID. Every action catches
 * exceptions into TempData["Error"] and still returns its view or redirect.
 */
using BigBlueButtonApi;
using QuameTia;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class TeacherPersonelPaymentController : Controller
    {
        [Authorize(Roles = "Teacher")]
        public ActionResult Index()
        {
            List<PersonelPayment> _List = new List<PersonelPayment>();
            try
            {
                // Any ID missing from the cookie stays 0 and is passed to the query as 0.
                long Company_ID = 0, Branch_ID = 0, Customer_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    // The cookie is decrypted before its values are read. A non-numeric ID makes
                    // long.Parse throw, and the catch then hands the view an empty list.
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(Cookie["Customer_ID"]))
                    {
                        Customer_ID = long.Parse(Cookie["Customer_ID"]);
                    }
                    if (!string.IsNullOrEmpty(Cookie["Branch_ID"]))
                    {
                        Branch_ID = long.Parse(Cookie["Branch_ID"]);
                    }
                    if (!string.IsNullOrEmpty(Cookie["Company_ID"]))
                    {
                        Company_ID = long.Parse(Cookie["Company_ID"]);
                    }
                }
                _List = PersonelPayment.SelectAllPersonelPayment(Company_ID, Branch_ID, Customer_ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Teacher/PersonelPayment/Index.cshtml", _List);
        }
        [Authorize(Roles = "Teacher")]
        public PartialViewResult Details(long ID = 0)
        {
            PersonelPaymentDetailsModel _PersonelPaymentDetailsModel = new PersonelPaymentDetailsModel();
            // ViewBag keeps the requested ID even when loading fails.
            ViewBag.PersonelPaymentID = ID;
            try
            {
                _PersonelPaymentDetailsModel.Data = PersonelPayment.SelectPersonelPayment(ID);
                // The ownership check runs before the detail lines are loaded, so on a mismatch
                // the exception skips the detail query.
                if (_PersonelPaymentDetailsModel.Data.PersonelPayments_Customer_Ref != CurrentCustomerID())
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست.");
                _PersonelPaymentDetailsModel.DetailsList = PersonelPaymentsDetails.SelectAllPersonelPaymentsDetails(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Teacher/PersonelPayment/Details.cshtml", _PersonelPaymentDetailsModel);
        }
        [Authorize(Roles = "Teacher")]
        [HttpPost]
        [ValidateAntiForgeryToken]
        public RedirectResult Confirm(long ID = 0, string Confirmed = "0")
        {
            try
            {
                // On a customer mismatch this throws before any update runs, and the redirect
                // below still happens.
                if (PersonelPayment.SelectPersonelPayment(ID).PersonelPayments_Customer_Ref != CurrentCustomerID())
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست.");
                // Byte.Parse accepts only 0 to 255. Input such as "256" or "yes" throws, so no
                // update is made.
                Byte _Confirmed = Byte.Parse(Confirmed);
                Pay_PersonelPayments.UpdatePay_PersonelPayments_TeacherConfirmed(ID, _Confirmed, "");
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Teacher/PersonelPayment");
        }

        /// <summary>
        /// Returns 0 when the cookie or its Customer_ID value is absent. Decryption or parse errors
        /// reach the caller's catch.
        /// </summary>
        private long CurrentCustomerID()
        {
            if (Request.Cookies["SolmedexPortal"] != null)
            {
                HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                if (!string.IsNullOrEmpty(Cookie["Customer_ID"]))
                    return long.Parse(Cookie["Customer_ID"]);
            }
            return 0;
        }
    }
}
