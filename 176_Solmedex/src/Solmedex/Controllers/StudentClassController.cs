/*
 * Returns three partial views for one class: its timetable, its details and its sessions that were
 * held. Each takes the class ID from the route, which is 0 when absent, and loads the model with
 * one static select. On any exception, the message goes to TempData["Error"] and the partial still
 * renders with an empty list or a blank Classes object.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using ClosedXML.Excel;
using QuameTia;
using BigBlueButtonApi;
using System.Web.Configuration;

namespace Solmedex.Controllers
{
    public class StudentClassController : Controller
    {
        //زمان بندي كلاس
        [Authorize(Roles = "Student")]
        public PartialViewResult Time(long ID = 0)
        {
            List<ClassTimes> obj = new List<ClassTimes>();
            try
            {
                // The class ID is the only filter for the times.
                obj = ClassTimes.SelectAllClassTimes(ID);
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }

            return PartialView("~/Views/Student/Class/Time.cshtml", obj);
        }

        //مشخصات كلاس
        [Authorize(Roles = "Student")]
        public PartialViewResult Info(long ID = 0)
        {
            Classes obj = new Classes();
            try
            {
                // On failure the partial renders a blank Classes rather than null.
                obj = Classes.SelectClasses(ID);
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }

            return PartialView("~/Views/Student/Class/Info.cshtml", obj);
        }

        //جلسات برگزار شده
        [Authorize(Roles = "Student")]
        public PartialViewResult Sessions(long ID = 0)
        {
            List<ClassSessions> obj = new List<ClassSessions>();
            try
            {
                // Only the class ID is given, and the other three filters are passed as null.
                obj = ClassSessions.SelectAllClassSessions(ID, null, null, null);
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }

            // The view file is Session.cshtml, although the action is named Sessions.
            return PartialView("~/Views/Student/Class/Session.cshtml", obj);
        }

    }
}
