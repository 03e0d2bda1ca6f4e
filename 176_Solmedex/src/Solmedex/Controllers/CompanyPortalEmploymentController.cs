/*
 * Lets a company review the employment entries stored for it. The company ID comes from the
 * encrypted "Solmedex" cookie. Data pages the entries by company and type. Confirmed and Read set
 * one entry's flags by ID, and Delete removes one.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QuameTia;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyPortalEmploymentController : Controller
    {

        private int pageSize = 10; //  در هر صفحه نمایش
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1 )
        {


            return View("~/Views/CompanyPortal/Employment/Index.cshtml");
        }
        [Authorize(Roles = "Company")]
        public ActionResult Data(int PageIndex = 1, string Type = "0"  )
        {

            List<Por_Employment> table = new List<Por_Employment>();

            // Fallback used when the query fails; on success it is replaced by the RootPath app
            // setting.
            ViewBag.RootPath = "/Files/";
            // Passed back to the view unchanged, so the selected type survives paging.
            ViewBag.Type = Type;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 1;

            try
            {

                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                }

                int PageIn = PageIndex;

                // Type is parsed as a byte, so a non-numeric value or one outside 0 to 255 throws
                // and the view gets an empty list.
                int PageCo = GlobalFunctions.GetPageCount(Por_Employment.SelectAllPor_EmploymentCount(CompanyID, null, byte.Parse(Type)), pageSize);

                // Same clamp as the download list: a page past the end becomes the last page, and
                // an empty result ends on page 1.
                if (PageIn > PageCo)
                {
                    PageIn = PageCo;
                }

                if (PageIn <= 0)
                {
                    PageIn = 1;
                }

                table = Por_Employment.SelectAllPor_Employment(PageIn, pageSize, CompanyID, null, byte.Parse(Type));


                ViewBag.PageCount = PageCo;
                ViewBag.PageIndex = PageIn;
                ViewBag.RootPath = WebConfigurationManager.AppSettings["RootPath"];
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }


            return View("~/Views/CompanyPortal/Employment/Data.cshtml", table);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {

            try
            {

                Por_Employment.DeletePor_Employment(ID);

                TempData["Message"] = "اطلاعات حذف شد.";

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }


            return Redirect(returnUrl);

        }

        [Authorize(Roles = "Company")]
        public RedirectResult Confirmed(long ID = 0, bool Employment_Confirmed = false, string returnUrl = "")
        {

            try
            {

                // Only the ID and the confirmed flag are set on the object passed in; success puts
                // no message in TempData.
                Por_Employment.UpdatePor_Employment_Confirmed(new Por_Employment() { Employment_ID = ID, Employment_Confirmed = Employment_Confirmed});

               
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }


            return Redirect(returnUrl);

        }
        [Authorize(Roles = "Company")]
        public ContentResult Read(long ID = 0)
        {

            // The caller gets plain text: "1" on success, otherwise the exception message.
            string result = "1";
            try
            {

                Por_Employment.UpdatePor_Employment_Read(new Por_Employment() { Employment_ID = ID, Employment_Read = true });


            }
            catch (Exception ex)
            {
                result = ex.Message;
            }

            return Content(result);

        }

    }
}
