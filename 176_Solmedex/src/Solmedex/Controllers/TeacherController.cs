/*
 * Teacher-only MVC controller for a dashboard, a password change form and an empty partial view.
 * Index and the ChangePassword POST both read the customer, branch and (for Index) company ids
 * from the encrypted SolmedexPortal cookie, then use them for data lookups. Each action catches
 * any exception, puts its message in TempData["Error"] and still returns its view, so the user
 * always gets a page. Outcome messages reach the views through TempData, and dashboard figures
 * through ViewBag.
 */
using QuameTia;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace Solmedex.Controllers
{
    public class TeacherController : Controller
    {
        [Authorize(Roles = "Teacher")]
        public ActionResult Index()
        {
            // Every ViewBag value gets a default before the try, so the view still has usable
            // values if any lookup below throws partway through.
            BranchCustomer bc = new BranchCustomer();
            ViewBag.RootPath = "/Files/";
            ViewBag.Credit = 0;
            ViewBag.ClassCount = 0;
            ViewBag.MessageCount = 0;
            ViewBag.MoneyUnit = "ريال";
            ViewBag.Phone = "";
            ViewBag.Mobile = "";
            try
            {
                long customer_id = 0;
                long branch_id = 0;
                long company_id = 0;
                // Without the cookie, all ids stay 0 and the lookups below run with zero ids.
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    // An empty cookie value keeps the default, and a non-numeric id makes
                    // long.Parse throw into the catch. RootPath replaces "/Files/" only when the
                    // cookie supplies one.
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(cookie["Customer_ID"]))
                        customer_id = long.Parse(cookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(cookie["Branch_ID"]))
                        branch_id = long.Parse(cookie["Branch_ID"]);
                    if (!string.IsNullOrEmpty(cookie["Company_ID"]))
                        company_id = long.Parse(cookie["Company_ID"]);
                    if (!string.IsNullOrEmpty(cookie["RootPath"]))
                        ViewBag.RootPath = cookie["RootPath"];
                }
                // FirstOrDefault takes the first matching row, or null if the lookup returns none;
                // the result replaces the empty instance made above.
                bc = BranchCustomer.SelectBranchCustomer(customer_id, branch_id, 2).FirstOrDefault();
                ViewBag.Credit = Csh_Credit.fncGetCustomerCredit(customer_id, branch_id);
                // Only the company, branch and customer filters and two false flags are set; all
                // other filters are passed as null.
                ViewBag.ClassCount = Classes.SelectAllClassesCount(company_id, null, branch_id, null, null, null, null, null, customer_id, null, false, false, null, null, null);
                // Any money unit other than Riyal selects the second label.
                ViewBag.MoneyUnit = Pub_Company.SelectPub_Company(company_id).Company_MoneyUnit == (byte)MoneyUnitTypes.Riyal ? "ريال" : "تومان";
                var customerPhones = CustomerPhone.SelectAllCustomerPhone(customer_id);
                // The first phone of type 1 fills Phone and the first of type 2 fills Mobile. With
                // no match, the empty string set above remains.
                if (customerPhones.Where(x => x.CustomerPhoneRel_PhoneType_Ref == 1).Count() > 0)
                    ViewBag.Phone = customerPhones.Where(x => x.CustomerPhoneRel_PhoneType_Ref == 1).First().CustomerPhoneRel_Phone;
                if (customerPhones.Where(x => x.CustomerPhoneRel_PhoneType_Ref == 2).Count() > 0)
                    ViewBag.Mobile = customerPhones.Where(x => x.CustomerPhoneRel_PhoneType_Ref == 2).First().CustomerPhoneRel_Phone;
                // The message count is looked up by the branch customer's user id, not by
                // customer_id.
                ViewBag.MessageCount = Pub_MessageUser.SelectAllPub_MessageUserCount(bc.Customer_UserID, 1, company_id, null, false);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View(bc);
        }
        [Authorize(Roles = "Teacher")]
        public ActionResult ChangePassword()
        {
            return View();
        }
        [Authorize(Roles = "Teacher")]
        [HttpPost]
        public ActionResult ChangePassword(string OldPassword, string NewPassword, string ConfirmPassword)
        {
            try
            {
                // Digits and letters are normalised the same way for all three inputs, so a
                // password typed with Persian or Arabic digits compares equal to its English-digit
                // form.
                OldPassword = OldPassword.PersianArabicNumberToEnglish().ArabicToPersian();
                NewPassword = NewPassword.PersianArabicNumberToEnglish().ArabicToPersian();
                ConfirmPassword = ConfirmPassword.PersianArabicNumberToEnglish().ArabicToPersian();
                long customer_id = 0;
                long branch_id = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(cookie["Customer_ID"]))
                        customer_id = long.Parse(cookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(cookie["Branch_ID"]))
                        branch_id = long.Parse(cookie["Branch_ID"]);
                }
                // The confirmation is checked first, then the old password. Only after both pass
                // is the password changed and the external data synced.
                if (NewPassword == ConfirmPassword)
                {
                    MembershipUser CurrentUser = Membership.GetUser();
                    if (CurrentUser.GetPassword() == OldPassword)
                    {
                        CurrentUser.ChangePassword(OldPassword, NewPassword);
                        TempData["Message"] = "رمز عبور تغییر کرد";
                        string sky_error = "";
                        string con_error = "";
                        // The online-class sync reports failures through the two ref strings
                        // instead of throwing, so a sync failure leaves the password change in
                        // place.
                        OnlineClassFunctions.UpdateCustomerData(branch_id, customer_id, ref sky_error, ref con_error);
                        if (!string.IsNullOrEmpty(sky_error))
                            TempData["Error"] = "خطا هنگام به روز رسانی کاربر اسکای روم: " + sky_error;
                        // If both syncs fail, this second error overwrites the first. The success
                        // message stays set alongside either error.
                        if (!string.IsNullOrEmpty(con_error))
                            TempData["Error"] = "خطا هنگام به روز رسانی کاربر ادوبی کانکت: " + con_error;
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
            // The same empty view is returned on every path, and only TempData shows the outcome.
            return View();
        }
        [Authorize(Roles = "Teacher")]
        public PartialViewResult Result()
        {
            return PartialView();
        }
    }
}
