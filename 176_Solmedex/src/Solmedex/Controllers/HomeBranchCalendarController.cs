/*
 * Serves a branch's public calendar pages: Index shows one calendar entry together with a list of
 * the branch's entries, and List shows the branch's entries. Both first look up the branch to get
 * its company reference, then query the calendar data with it. On any exception the error text
 * goes into TempData["Error"], and the view still renders with whatever model had been built.
 */
using System.Data.SqlClient;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using System.Web.SessionState;
using QuameTia;
using System.Web.Configuration;

namespace Solmedex.Controllers
{
    public class HomeBranchCalendarController : Controller
    {
        public ActionResult Index(long BranchID = 0, long ID = 0)
        {
            PortalCalendarModel _Pub_Branch_Home = new PortalCalendarModel();
            TempData["BranchID"] = BranchID;
            // This is a fallback path; the RootPath app setting replaces it only if every query
            // before that line succeeds.
            ViewBag.RootPath = "/Files/";

            try
            {
                long ProductID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;
                _Pub_Branch_Home.Data = Por_EduCalendar.SelectPor_EduCalendar(ID);
                _Pub_Branch_Home.CalendarList = Por_EduCalendar.SelectAllPor_EduCalendar(ProductID, BranchID, true, ID);
                ViewBag.Title = _Pub_Branch_Home.Data.EduCalendar_Name;
                ViewBag.RootPath = WebConfigurationManager.AppSettings["RootPath"];

                // A per-calendar cookie limits visit counting. For ID 5, the first request sets
                // cookie "Calendar5" for seven days and records a visit. Repeat requests from the
                // same browser within that time skip both steps.
                if (Request.Cookies["Calendar" + ID.ToString()] == null)
                {
                    HttpCookie myCookie = new HttpCookie("Calendar" + ID.ToString());
                    myCookie.Value = "Visited";
                    myCookie.Expires = DateTime.Now.AddDays(7);//Day
                    Response.Cookies.Add(myCookie);
                    Por_EduCalendar.VisitPor_EduCalendar(ID);
                }

            }
            catch (SqlException)
            {
                // Database failures get a fixed message. This catch must stay above the general
                // one, which passes the raw exception text through.
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // The view renders even after an error, so the model may be empty or only partly
            // filled.
            return View("~/Views/HomeBranch/Calendar/Index.cshtml", _Pub_Branch_Home);
        }

        public ActionResult List(long BranchID = 0, long ID = 0)
        {
            List<Por_EduCalendar> _Por_EduCalendar = new List<Por_EduCalendar>();
            TempData["BranchID"] = BranchID;
            ViewBag.RootPath = "/Files/";

            try
            {
                long ProductID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;



                // Null is passed in the last position, where Index passes the calendar ID.
                _Por_EduCalendar = Por_EduCalendar.SelectAllPor_EduCalendar(ProductID, BranchID, true, null);

                ViewBag.RootPath = WebConfigurationManager.AppSettings["RootPath"];
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }


            return View("~/Views/HomeBranch/Calendar/List.cshtml", _Por_EduCalendar);
        }
    }
}
