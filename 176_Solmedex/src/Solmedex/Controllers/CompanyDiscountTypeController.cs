/*
 * Manages the company's discount types: listing, add and edit, delete, and granting or revoking
 * one type for users. The company ID comes from the decrypted "Solmedex" cookie and is 0 when
 * missing. EnsureCompanyDiscountType guards every action that takes an existing ID, throwing
 * unless the ID is in the company's list. Access links a type to every user of every company
 * branch, and Deny removes that type's user links. All failures end up in TempData["Error"] rather
 * than escaping the action.
 */
using BotDetect.Web.Mvc;
using Solmedex.Models;
using QuameTia;
using Stimulsoft.Report;
using Stimulsoft.Report.Export;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyDiscountTypeController : Controller
    {
        [AuthorizeAttribute(Roles = "Company")]
        public ActionResult Index()
        {
            // Stays empty when the cookie parse or the query throws, so the view shows no rows
            // beside the error.
            List<Pub_DiscountType> discountTypeList = new List<Pub_DiscountType>();
            try
            {
                //-----------------------------------------
                long companyID = 0;
                //-----------------------------------------
                if (Request.Cookies["Solmedex"] != null)
                {
                    // Decrypted first. A non-numeric CompanyID throws in long.Parse, and the catch
                    // below handles it.
                    var ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                    {
                        companyID = long.Parse(ck["CompanyID"]);
                    }
                }
                //-----------------------------------------
                discountTypeList = Pub_DiscountType.SelectAllPub_DiscountType(companyID);
                //-----------------------------------------
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Company/DiscountType.cshtml", discountTypeList);
        }

        [AuthorizeAttribute(Roles = "Company")]
        public RedirectResult Register(string DiscountType_ID = "0", string DiscountType_Name = "", string DiscountType_Type = "0"
            , string DiscountType_Amount = "0", string DiscountType_Description = "", string DiscountType_Code = "", string DiscountType_Active = "")
        {
            try
            {
                Pub_DiscountType discountType = new Pub_DiscountType();
                discountType.DiscountType_ID = long.Parse(DiscountType_ID);
                discountType.DiscountType_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(DiscountType_Name));
                // Only the exact text "Cash" gives type 1. Anything else, such as the default "0",
                // gives 0.
                discountType.DiscountType_Type = (DiscountType_Type == "Cash") ? 1 : 0;
                // float.Parse uses the current culture and gets no digit normalization, unlike the
                // text fields. The amount must arrive in ASCII digits with that culture's decimal
                // separator; for example, "12.5" parses to 12.5 where the separator is a dot.
                discountType.DiscountType_Amount = float.Parse(DiscountType_Amount);
                discountType.DiscountType_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(DiscountType_Description));
                // The code is normalized the same way as the name and description, digits first
                // and then letters.
                discountType.DiscountType_Code = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(DiscountType_Code));
                // A checked HTML checkbox posts "on", so an unchecked box or any other value
                // stores false.
                discountType.DiscountType_Active = DiscountType_Active == "on";
                // Only exactly "0" inserts. Any other ID text updates after the ownership check,
                // even "00".
                if (DiscountType_ID != "0")
                {
                    EnsureCompanyDiscountType(discountType.DiscountType_ID);
                    Pub_DiscountType.UpdatePub_DiscountType(discountType);
                }
                else
                {
                    long companyID = 0;
                    //-----------------------------------------
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        var ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(ck["CompanyID"]))
                        {
                            companyID = long.Parse(ck["CompanyID"]);
                        }
                    }
                    // New types belong to the company as a whole, with no branch. The reference is
                    // 0 when the cookie has no CompanyID.
                    discountType.DiscountType_Company_Ref = companyID;
                    discountType.DiscountType_Branch_Ref = null;
                    //-----------------------------------------
                    Pub_DiscountType.InsertPub_DiscountType(ref discountType);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/DiscountType");
        }

        [AuthorizeAttribute(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // The ownership check runs before the usage check, so a foreign ID fails with the
                // not-found message and nothing is deleted.
                EnsureCompanyDiscountType(ID);
                var exists = Pub_DiscountType.CanDeleteDiscountType(ID);
                if (!string.IsNullOrEmpty(exists))
                {
                    // Leading and trailing dashes and spaces are trimmed from the usage text, so
                    // "- A - B -" is shown as "A - B".
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + exists.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    Pub_DiscountType.DeletePub_DiscountType(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/DiscountType");
        }

        [AuthorizeAttribute(Roles = "Company")]
        public RedirectResult Access(long ID = 0)
        {
            try
            {
                long companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(ck["CompanyID"]))
                    {
                        companyID = long.Parse(ck["CompanyID"]);
                    }
                }
                // Runs after companyID is read; both use the same cookie, so the branches below
                // belong to the company that owns this type.
                EnsureCompanyDiscountType(ID);
                // Page 1 with int.MaxValue as the page size returns all of the company's branches
                // at once.
                var branchList = Pub_Branch.SelectAllPub_Branch(1, int.MaxValue, companyID);
                foreach (var branch in branchList)
                {
                    // Uses the same paging values to fetch every user of the branch, with the
                    // empty string and null as the remaining filter arguments.
                    var userlist = UsersInRoles.SelectAllBranchUsersInRoles(1, int.MaxValue, branch.Branch_ID, "", null);
                    foreach (var user in userlist)
                    {
                        // Links that already exist are skipped, so repeating the action adds only
                        // the missing links.
                        if (!UserDiscounts.ExistsUserDiscount(user.User_ID, ID, branch.Branch_ID))
                        {
                            UserDiscounts discount = new UserDiscounts();
                            discount.UserDiscountRel_Branch_Ref = branch.Branch_ID;
                            discount.UserDiscountRel_DiscountType_Ref = ID;
                            discount.UserDiscountRel_User_Ref = user.User_ID;
                            UserDiscounts.InsertPub_UserDiscountRel(ref discount);
                        }
                    }
                }
                TempData["Message"] = "دسترسی به همه کاربران داده شد";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Result");
        }

        [AuthorizeAttribute(Roles = "Company")]
        public RedirectResult Deny(long ID = 0)
        {
            try
            {
                EnsureCompanyDiscountType(ID);
                // Runs only after the ownership check. Only the discount type ID is passed, with
                // the user and branch arguments left null.
                Pub_UserDiscountRel.DeletePub_UserDiscountRel(null, ID, null);
                TempData["Message"] = "دسترسی از همه کاربران گرفته شد";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Access and Deny both end on /Company/Result rather than the discount type list.
            return Redirect("/Company/Result");
        }

        /// <summary>
        /// Returns 0 when the cookie or its CompanyID is absent. A non-numeric entry throws to the
        /// caller's catch.
        /// </summary>
        private long GetCompanyID()
        {
            long companyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var ck = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(ck["CompanyID"]))
                {
                    companyID = long.Parse(ck["CompanyID"]);
                }
            }
            return companyID;
        }

        private void EnsureCompanyDiscountType(long id)
        {
            // Loads the company's full discount type list and checks the ID in memory. It throws
            // InvalidOperationException with the not-found message when the ID is absent.
            if (!Pub_DiscountType.SelectAllPub_DiscountType(GetCompanyID()).Any(d => d.DiscountType_ID == id))
            {
                throw new InvalidOperationException("اطلاعات یافت نشد.");
            }
        }
    }
}
