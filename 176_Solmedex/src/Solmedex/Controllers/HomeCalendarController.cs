/*
 * Serves the portal's education calendar pages. Index shows one calendar entry beside the
 * company's entry list and counts a visit once per browser per week, while List shows all the
 * company's entries. Both look up the current portal company first and report any failure through
 * TempData["Error"], yet still render their view with whatever model was built.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Data.SqlClient;
using QuameTia;
using System.Web.Configuration;

namespace Solmedex.Controllers
{
    public class HomeCalendarController : Controller
    {
        public ActionResult Index(long ID = 0)
        {

            PortalCalendarModel model = new PortalCalendarModel();
            // This default stays in place if an exception is thrown before the configured root
            // path is read.
            ViewBag.RootPath = "/Files/";

            try
            {

                long Company_ID = Pub_Company.Portal_GetCompany().Company_ID;

                model.Data = Por_EduCalendar.SelectPor_EduCalendar(ID);
                model.CalendarList = Por_EduCalendar.SelectAllPor_EduCalendar(Company_ID, null, true, ID);

                ViewBag.Title = model.Data.EduCalendar_Name;

                ViewBag.RootPath = WebConfigurationManager.AppSettings["RootPath"];

                // The cookie name includes the calendar ID, so each calendar counts a visit only
                // on its first view within seven days. For example, ID 5 uses the cookie
                // "Calendar5".
                if (Request.Cookies["Calendar" + ID] == null)
                {
                    HttpCookie Calendar = new HttpCookie("Calendar" + ID, "Visited");
                    Calendar.Expires = DateTime.Now.AddDays(7);
                    Response.Cookies.Add(Calendar);
                    Por_EduCalendar.VisitPor_EduCalendar(ID);
                }

                
            }
            catch (SqlException)
            {
                // Database failures get a generic message, while other exceptions pass their own
                // message to the view.
                TempData["Error"] = "Database Error";
                
            }
            catch (Exception Ex)
            {
                TempData["Error"] = Ex.Message;
            } 

            // The view is returned even after an error, so model.Data may still be unset.
            return View("~/Views/Home/Calendar/Index.cshtml", model);
        }

        public ActionResult List(long ID = 0)
        {
            List<QuameTia.Por_EduCalendar> model = new List<Por_EduCalendar>();
            ViewBag.RootPath = "/Files/";

            try
            {
                long Company_ID = Pub_Company.Portal_GetCompany().Company_ID;

                model = Por_EduCalendar.SelectAllPor_EduCalendar(Company_ID, null, true, null);

                ViewBag.RootPath = WebConfigurationManager.AppSettings["RootPath"];


            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";

            }
            catch (Exception Ex)
            {
                TempData["Error"] = Ex.Message;
            }

            return View("~/Views/Home/Calendar/List.cshtml", model);

        }

    }
}
