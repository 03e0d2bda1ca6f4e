/*
 * Manages a company's year records: listing them, creating or updating one, deleting one and
 * marking one as current. The company comes from the CompanyID value in the encrypted "Solmedex"
 * cookie. Each action that takes an existing year ID passes it through SelectCompanyYear first,
 * which throws unless the record belongs to that company. Errors are caught and shown to the user,
 * through TempData or, for SetCurrent, as the response text.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class CompanyYearController : Controller
    {
        // GET: /CompanyYear/
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            // Starts empty so that if reading the cookie or the query throws, the view still gets
            // an empty list along with the error.
            List<Pub_Year> All = new List<Pub_Year>();
            try
            {
                // Reads the cookie the same way GetCompanyID does. A missing cookie or an empty
                // CompanyID leaves 0, so the list is fetched for company 0. A non-numeric value
                // makes long.Parse throw, and the catch reports it.
                long CompID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                        CompID = long.Parse(Cookie["CompanyID"]);
                }
                All = Pub_Year.SelectAllPub_Year(CompID);
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return View("~/Views/Company/Year.cshtml", All);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Register(string Year_ID = "0", string Year_No = "",
            string Year_BeginDate = "", string Year_EndDate = "",
            string Year_IsCurrent = "", string Year_StorageEnd = "")
        {
            try
            {
                Pub_Year Year = new Pub_Year();

                // A nonzero ID loads the existing record through the ownership check, so the
                // assignments below can only overwrite a year this company owns.
                if (Year_ID != "0")
                    Year = SelectCompanyYear(long.Parse(Year_ID));
                
                // The default empty Year_No makes int.Parse throw, so a blank number saves nothing
                // and ends in the catch.
                Year.Year_No = int.Parse(Year_No);
                Year.Year_BeginDate = GlobalFunctions.ConvertPersianDate(Year_BeginDate);
                Year.Year_EndDate = GlobalFunctions.ConvertPersianDate(Year_EndDate);
                // Checked boxes post "on" and unchecked boxes are omitted, which leaves the empty
                // default and so gives false.
                Year.Year_IsCurrent = Year_IsCurrent == "on";
                Year.Year_StorageEnd = Year_StorageEnd == "on";
                
                
                if (Year_ID != "0")
                    Pub_Year.UpdatePub_Year(Year);
                else
                {
                    long CompID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                            CompID = long.Parse(Cookie["CompanyID"]);
                    }

                    // Only new records get a company reference set here. An update keeps the
                    // reference the loaded record already has.
                    Year.Year_Company_Ref = CompID;
                    // Passed by ref, which lets the insert update or replace the Year variable.
                    Pub_Year.InsertPub_Year(ref Year);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            // Redirects in both outcomes, and the message or error reaches the next request
            // through TempData.
            return Redirect("/Company/Year");
        }


        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                // The result is discarded. The call serves only as the ownership check, which
                // throws before anything is deleted.
                SelectCompanyYear(ID);
                // A non-empty result names what still uses this year. Deletion is then refused,
                // and that name is shown with leading and trailing dashes and spaces trimmed.
                string Title = Pub_Year.CanDeleteYear(ID);

                if (!string.IsNullOrEmpty(Title))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Title.Trim('-',' ');
                }
                else
                {
                    Pub_Year.DeletePub_Year(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return Redirect("/Company/Year");
        }


        [Authorize(Roles = "Company")]
        public ContentResult SetCurrent(long ID = 0)
        {
            string retMessage = "";
            try
            {
                // Checks ownership before changing the current year. Success or failure comes back
                // as plain text rather than a redirect.
                SelectCompanyYear(ID);
                Pub_Year.SetCurrentYear(ID);
                retMessage = "سال مالی جاری تغییر کرد";
            }
            catch (Exception e)
            {
                retMessage = e.Message;
            }
            return Content(retMessage);
        }

        private long GetCompanyID()
        {
            long CompID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                    CompID = long.Parse(Cookie["CompanyID"]);
            }
            return CompID;
        }

        private Pub_Year SelectCompanyYear(long ID)
        {
            Pub_Year Year = Pub_Year.SelectPub_Year(ID);
            // A missing record and another company's record raise the same error. For example,
            // company 5 asking for a year whose Year_Company_Ref is 7 gets the not-found message.
            if (Year == null || Year.Year_Company_Ref != GetCompanyID())
                throw new InvalidOperationException("اطلاعات یافت نشد.");
            return Year;
        }


    }
}
