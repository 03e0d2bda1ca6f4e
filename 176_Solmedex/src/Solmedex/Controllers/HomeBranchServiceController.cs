/*
 * Serves a branch's course pages: course groups, the courses in a group, one course with its
 * resources, and a single resource. Every action except Index loads its data inside a try block. A
 * SqlException puts "Database Error" in TempData["Error"] and any other exception puts its message
 * there, and the view is still rendered with whatever model was built. ViewBag.RootPath starts as
 * "/Files/" and is switched to the RootPath app setting only after the loads succeed. Details and
 * Resource also count a visit once per browser cookie.
 */
using Solmedex.Models;
using QuameTia;
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class HomeBranchServiceController : Controller
    {
        /// <summary>
        /// Only passes the IDs on: BranchID goes to TempData for a later request that reads it, and
        /// ID goes to the view.
        /// </summary>
        public ActionResult Index(long BranchID = 0, long ID = 0)
        {
            TempData["BranchID"] = BranchID;
            ViewBag.ID = ID;

            return View("~/Views/HomeBranch/Service/Index.cshtml");
        }

        public PartialViewResult Data(long BranchID = 0, long ID = 0)
        {
            var model = new PortalServiceModel();

            ViewBag.BranchID = BranchID;
            ViewBag.RootPath = "/Files/";
            ViewBag.Title = "خدمات آموزشی";
            ViewBag.ID = ID;
            try
            {
                // ID serves as the course group ID for both loads.
                model.Data = Por_CourseGroup.SelectPor_CourseGroup(ID);
                model.CourseList = Por_Course.SelectAllPor_Course(ID, true);

                // If the group name is null or empty, the fixed default title set above stays.
                if (!string.IsNullOrEmpty(model.Data.CourseGroup_Name))
                    ViewBag.Title = model.Data.CourseGroup_Name;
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

            return PartialView("~/Views/HomeBranch/Service/Data.cshtml", model);
        }


        public ActionResult Group(long BranchID = 0, long ID = 0)
        {
            var model = new PortalServiceGroupModel();

            ViewBag.BranchID = BranchID;
            ViewBag.CourseGroupID = ID;
            // The selected group starts as the requested ID and its type starts at 0 until it is
            // resolved below.
            ViewBag.CourseGroupTypeID = 0;
            try
            {
                var branch = Pub_Branch.SelectPub_Branch(BranchID);
                model.CourseGroupList = Por_CourseGroup.Portal_SelectAllBranchCourseGroup(BranchID);
                // If the branch lookup returns null, the property access throws and the general
                // catch reports the message.
                model.CourseGroupTypeList = Por_CourseGroupType.SelectAllPor_CourseGroupType(branch.Branch_Company_Ref, BranchID, true);

                // ID 0 means no group was requested, so the first group in the branch list is
                // selected. For example, a first group with ID 5 and type 2 gives CourseGroupID 5
                // and CourseGroupTypeID 2. An empty list leaves both at 0.
                if (ID == 0)
                {
                    if (model.CourseGroupList.Count > 0)
                    {
                        var courseGroup = model.CourseGroupList.First();

                        ViewBag.CourseGroupID = courseGroup.CourseGroup_ID;
                        ViewBag.CourseGroupTypeID = courseGroup.CourseGroup_CourseGroupType_Ref;
                    }
                }
                else
                {
                    // When a nonzero ID is not in this branch's list, CourseGroupID keeps the
                    // requested ID but the type stays 0.
                    var courseGroup = model.CourseGroupList.Where(x => x.CourseGroup_ID == ID);
                    if(courseGroup.Count() > 0)
                    {
                        ViewBag.CourseGroupTypeID = courseGroup.First().CourseGroup_CourseGroupType_Ref;
                    }
                }

                // This is set only when every lookup above succeeded.
                TempData["CourseGroupID"] = ViewBag.CourseGroupID;
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/HomeBranch/Service/Group.cshtml", model);
        }

        public ActionResult Details(long BranchID = 0, long ID = 0)
        {
            var model = new PortalServiceDetailsModel();

            TempData["BranchID"] = BranchID;
            ViewBag.RootPath = "/Files/";
            try
            {
                model.Data = Por_Course.SelectPor_Course(ID);
                model.ResourceList = Por_CourseResource.SelectAllPor_CourseResource(ID, true);

                // ViewBag.ID carries the course's parent group, not the course ID.
                ViewBag.ID = model.Data.Course_CourseGroup_Ref;
                ViewBag.Title = model.Data.Course_Name;
                ViewBag.RootPath = WebConfigurationManager.AppSettings["RootPath"];

                //Visit
                if (Request.Cookies["Course" + ID] == null)
                {
                    // A cookie named "Course" plus the ID (for example "Course42") lasts seven
                    // days. The visit is counted only when that cookie is absent, so repeat views
                    // from the same browser in that time are not counted.
                    HttpCookie cookie = new HttpCookie("Course" + ID, "Visited") { Expires = DateTime.Now.AddDays(7) };
                    Response.Cookies.Add(cookie);

                    // The cookie is already added to the response, so it is still sent if this
                    // call throws.
                    Por_Course.VisitPor_Course(ID);
                }
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/HomeBranch/Service/Details.cshtml", model);
        }

        public ActionResult Resource(long BranchID = 0, long ID = 0)
        {
            var model = new Por_CourseResource();

            TempData["BranchID"] = BranchID;
            ViewBag.RootPath = "/Files/";
            // Until the resource's course is loaded, this holds the resource ID, and that is what
            // the view gets if loading fails.
            ViewBag.CourseGroupID = ID;
            try
            {
                model = QuameTia.Por_CourseResource.SelectPor_CourseResource(ID);

                ViewBag.Title = model.CourseResource_Name;
                // The group is reached in two steps: from the resource to its course, then from
                // the course to its group.
                ViewBag.CourseGroupID = QuameTia.Por_Course.SelectPor_Course(model.CourseResource_Course_Ref).Course_CourseGroup_Ref;
                ViewBag.RootPath = WebConfigurationManager.AppSettings["RootPath"];

                //Visit
                if (Request.Cookies["Resource" + ID] == null)
                {
                    // "Resource" cookies are separate from "Course" cookies, so a course and its
                    // resources are counted independently.
                    HttpCookie cookie = new HttpCookie("Resource" + ID, "Visited") { Expires = DateTime.Now.AddDays(7) };
                    Response.Cookies.Add(cookie);

                    Por_CourseResource.VisitPor_CourseResource(ID);
                }
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/HomeBranch/Service/Resource.cshtml", model);
        }
    }
}
