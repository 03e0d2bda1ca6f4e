/*
 * Shows a student's portal dashboard and handles password changes for students. Index and the POST
 * ChangePassword both read customer and branch IDs from the encrypted "SolmedexPortal" cookie, and
 * Index also reads the company ID and file root path from it. Index fills a StudentModel and
 * ViewBag with account, debt, registration, waiting-list, phone and message data. ChangePassword
 * checks the new password against its confirmation and the old password against the membership
 * store, then updates the online-class accounts. Both actions catch every exception into
 * TempData["Error"] and still return their view.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;
using System.Web.Security;
using QuameTia;

namespace Solmedex.Controllers
{
    public class StudentController : Controller
    {
        [Authorize(Roles = "Student")]
        public ActionResult Index()
        {
            // Defaults are set before the try block so the view always gets usable values, even
            // when a lookup below throws partway.
            StudentModel data = new StudentModel();
            ViewBag.RootPath = "/Files/";
            ViewBag.Credit = 0;
            ViewBag.ClassCount = 0;
            ViewBag.MessageCount = 0;
            ViewBag.MoneyUnit = "ريال";
            ViewBag.Phone = "";
            ViewBag.Mobile = "";

            try
            {
                long Customer_ID = 0;
                long Branch_ID = 0;
                long Company_ID = 0;
                // Without the cookie all IDs stay 0 and every query below runs with 0. A
                // non-numeric value makes long.Parse throw, which lands in the catch.
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(cookie["Customer_ID"]))
                        Customer_ID = long.Parse(cookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(cookie["Branch_ID"]))
                        Branch_ID = long.Parse(cookie["Branch_ID"]);
                    if (!string.IsNullOrEmpty(cookie["Company_ID"]))
                        Company_ID = long.Parse(cookie["Company_ID"]);
                    if (!string.IsNullOrEmpty(cookie["RootPath"]))
                        ViewBag.RootPath = cookie["RootPath"];
                }
                // FirstOrDefault gives null when no row matches. Reading data.Data.Customer_UserID
                // at the end of the block then throws, and only the message count is left at its
                // default.
                data.Data = BranchCustomer.SelectBranchCustomer(Customer_ID, Branch_ID, 1).FirstOrDefault();
                data.DebtDemand = CustomerDebtDemand.SelectCustomerDebtDemand(Customer_ID, Branch_ID);
                ViewBag.RegistrationCount = Registration.SelectAllRegistrationCount(Registration_Student_Ref: Customer_ID, Class_Branch_Ref: Branch_ID);
                ViewBag.WaitingCount = WaitingList.SelectAllWaitingListCount("", WaitingList_Student_Ref: Customer_ID, WaitingList_Branch_Ref: Branch_ID);
                // Only a Company_MoneyUnit equal to MoneyUnitTypes.Riyal gets the first label.
                // Every other stored byte gets the second.
                ViewBag.MoneyUnit = Pub_Company.SelectPub_Company(Company_ID).Company_MoneyUnit == (byte)MoneyUnitTypes.Riyal ? "ريال" : "تومان";


                List<CustomerPhone> dataCP = CustomerPhone.SelectAllCustomerPhone(Customer_ID);
                // Phone type 1 fills Phone and type 2 fills Mobile, each from the first matching
                // entry. With no match the empty default stays.
                if (dataCP.Where(x => x.CustomerPhoneRel_PhoneType_Ref == 1).Count() > 0)
                    ViewBag.Phone = dataCP.Where(x => x.CustomerPhoneRel_PhoneType_Ref == 1).First().CustomerPhoneRel_Phone;
                if (dataCP.Where(x => x.CustomerPhoneRel_PhoneType_Ref == 2).Count() > 0)
                    ViewBag.Mobile = dataCP.Where(x => x.CustomerPhoneRel_PhoneType_Ref == 2).First().CustomerPhoneRel_Phone;
                ViewBag.MessageCount = Pub_MessageUser.SelectAllPub_MessageUserCount(data.Data.Customer_UserID, 1, Company_ID, null, false);
            }
            catch (Exception ex)
            {
                // Values assigned before the exception are kept, so the view may show partly
                // loaded data.
                TempData["Error"] = ex.Message;
            }
            return View(data);
        }

        [Authorize(Roles = "Student")]
        public ActionResult ChangePassword()
        {
            return View();
        }

        [Authorize(Roles = "Student")]
        [HttpPost]
        public ActionResult ChangePassword(string OldPassword, string NewPassword, string ConfirmPassword)
        {
            try
            {
                // Digits are normalized before any comparison, so a password typed with Persian or
                // Arabic digits matches one stored with English digits.
                OldPassword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(OldPassword));
                NewPassword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(NewPassword));
                ConfirmPassword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(ConfirmPassword));

                long Customer_ID = 0;
                long Branch_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(cookie["Customer_ID"]))
                        Customer_ID = long.Parse(cookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(cookie["Branch_ID"]))
                        Branch_ID = long.Parse(cookie["Branch_ID"]);
                }

                // The confirmation is checked first, then the old password, and only then is the
                // password changed.
                if (NewPassword == ConfirmPassword)
                {
                    MembershipUser currentUser = Membership.GetUser();
                    // MembershipUser.GetPassword throws when the provider does not allow password
                    // retrieval; that exception is caught below and shown as the error.
                    if (currentUser.GetPassword() == OldPassword)
                    {
                        currentUser.ChangePassword(OldPassword, NewPassword);
                        TempData["Message"] = "رمز عبور تغییر کرد";

                        string skyroomError = "";
                        string connectError = "";
                        // The online-class sync runs only after the password change has succeeded.
                        // Its errors add messages but do not undo the change.
                        OnlineClassFunctions.UpdateCustomerData(Branch_ID, Customer_ID, ref skyroomError, ref connectError);
                        if (!string.IsNullOrEmpty(skyroomError))
                            TempData["Error"] = "خطا هنگام به روز رسانی کاربر اسکای روم: " + skyroomError;
                        // If both errors are set, this message replaces the skyroomError one in
                        // TempData["Error"].
                        if (!string.IsNullOrEmpty(connectError))
                            TempData["Error"] = "خطا هنگام به روز رسانی کاربر ادوبی کانکت: " + connectError;
                    }
                    else
                    {
                        TempData["Error"] = "رمز فعلی اشتباه وارد شده است";
                    }
                }
                else
                {
                    TempData["Error"] = "تائید رمز نامعتبر";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // Both success and failure return the same view, with the outcome carried only in
            // TempData.
            return View();
        }

        [Authorize(Roles = "Student")]
        public PartialViewResult Result()
        {
            return PartialView();
        }
    }
}
