/*
 * Manages branch discount types: listing, deleting after a usage check, creating or updating, and
 * granting or revoking every branch user's access to one type. Company, branch and user IDs come
 * from the encrypted "Solmedex" cookie, with 0 for missing values. Creating a type also gives the
 * creating user an access row through UserDiscounts. Access adds rows for all branch users who
 * lack one, and Deny removes the type's rows for the branch through Pub_UserDiscountRel. Outcomes
 * travel in TempData across the redirect.
 */
using System;
using System.Collections.Generic;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class BranchDiscountTypeController : Controller
    {
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // Starts empty so the view still gets a model when the cookie or the query fails.
            List<Pub_DiscountType> res = new List<Pub_DiscountType>();

            try
            {
                long CompanyID = 0; long BranchID = 0; long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                    {
                        UserID = long.Parse(cookie["UserID"]);
                    }

                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }

                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                }
                // Filtered by company, branch and user together, so the list depends on who is
                // signed in.
                res = Pub_DiscountType.SelectAllPub_DiscountType(CompanyID, BranchID, UserID);
            }
            catch (Exception exp)
            {
                TempData["Error"] = exp.Message;
            }

            return View("~/Views/Branch/DiscountType/Index.cshtml", res);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // A null or empty result means no other records use the type. Otherwise the text
                // lists them and blocks the delete.
                string exp = Pub_DiscountType.CanDeleteDiscountType(ID);
                if (!string.IsNullOrEmpty(exp))
                {
                    // Only leading and trailing hyphens and spaces are trimmed from the usage
                    // text.
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + exp.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    //حذف رکورد
                    Pub_DiscountType.DeletePub_DiscountType(ID);

                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception exp)
            {
                TempData["Error"] = exp.Message;
            }
            return Redirect("/Branch/DiscountType");
        }

        /// <summary>
        /// A DiscountType_ID of "0" inserts, and anything else updates. DiscountType_Active is true
        /// only when the checkbox posts "on".
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(
            string DiscountType_ID = "0",
            string DiscountType_Name = "",
            string DiscountType_Type = "0",
            string DiscountType_Amount = "0",
            string DiscountType_Description = "",
            string DiscountType_Code = "",
            string DiscountType_Active = ""
        )
        {
            try
            {
                Pub_DiscountType res = new Pub_DiscountType();
                res.DiscountType_ID = long.Parse(DiscountType_ID);
                res.DiscountType_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(DiscountType_Name));
                // Only the exact string "Cash" maps to 1. Any other value, including the default
                // "0", maps to 0.
                res.DiscountType_Type = (DiscountType_Type == "Cash") ? 1 : 0;
                // float.Parse uses the server's current culture, so the decimal separator follows
                // that culture. Non-numeric text throws before any write.
                res.DiscountType_Amount = float.Parse(DiscountType_Amount);
                res.DiscountType_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(DiscountType_Description));
                // The code goes through the same digit and letter normalisation as the name and
                // description, so codes typed with Persian digits are stored with English ones.
                res.DiscountType_Code = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(DiscountType_Code));
                res.DiscountType_Active = (DiscountType_Active == "on");

                //ویرایش یا افزودن
                if (DiscountType_ID != "0")
                {
                    Pub_DiscountType.UpdatePub_DiscountType(res);
                }
                else
                {
                    // Owner IDs are read only for a new row. On update, the company and branch
                    // refs aren't set.
                    long CompanyID = 0; long BranchID = 0; long UserID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        {
                            BranchID = long.Parse(cookie["BranchID"]);
                        }

                        if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        {
                            CompanyID = long.Parse(cookie["CompanyID"]);
                        }

                        if (!string.IsNullOrEmpty(cookie["UserID"]))
                        {
                            UserID = long.Parse(cookie["UserID"]);
                        }
                    }

                    res.DiscountType_Company_Ref = CompanyID;
                    res.DiscountType_Branch_Ref = BranchID;
                    // Passed by ref so the new key comes back in res.DiscountType_ID for the
                    // access row below.
                    Pub_DiscountType.InsertPub_DiscountType(ref res);

                    //دسترسی کاربر وارد شده باشد
                    UserDiscounts userDiscount = new UserDiscounts();
                    // Links the creating user to the new type. A failure here leaves the type
                    // inserted, and the catch only reports the error.
                    userDiscount.UserDiscountRel_DiscountType_Ref = res.DiscountType_ID;
                    userDiscount.UserDiscountRel_Branch_Ref = BranchID;
                    userDiscount.UserDiscountRel_User_Ref = UserID;
                    UserDiscounts.InsertPub_UserDiscountRel(ref userDiscount);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception exp)
            {
                TempData["Error"] = exp.Message;
            }
            return Redirect("/Branch/DiscountType");
        }

        /// <summary>
        /// Adds an access row for discount type ID for every user of the cookie's branch who lacks
        /// one. Running it again only fills gaps.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Access(long ID = 0)
        {
            try
            {
                //شعبه انتخابی
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                }

                //کاربرهای شعبه انتخابی این پایگاه
                var Users = UsersInRoles.SelectAllBranchUsersInRoles(1, int.MaxValue, BranchID, "");

                // Users holds every branch user, fetched as page 1 with size int.MaxValue, and
                // each user's existing link is checked before inserting.
                foreach (var user in Users)
                {
                    if (!UserDiscounts.ExistsUserDiscount(user.User_ID, ID, BranchID))
                    {
                        UserDiscounts userDiscount = new UserDiscounts();
                        userDiscount.UserDiscountRel_Branch_Ref = BranchID;
                        userDiscount.UserDiscountRel_DiscountType_Ref = ID;
                        userDiscount.UserDiscountRel_User_Ref = user.User_ID;
                        UserDiscounts.InsertPub_UserDiscountRel(ref userDiscount);
                    }
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception exp)
            {
                TempData["Error"] = exp.Message;
            }
            return Redirect("/Branch/Result");
        }

        /// <summary>
        /// Revokes the type's user access rows in the cookie's branch in a single call, with null
        /// as the first argument. It is the counterpart of Access.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Deny(long ID = 0)
        {
            try
            {
                //شعبه انتخابی
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                }

                //حذف ارتباطات
                Pub_UserDiscountRel.DeletePub_UserDiscountRel(null, ID, BranchID);
                TempData["Message"] = "دسترسی از همه کاربران گرفته شد";
            }
            catch (Exception exp)
            {
                TempData["Error"] = exp.Message;
            }
            // Like Access, it returns to the shared result page whatever the outcome.
            return Redirect("/Branch/Result");
        }
    }
}
