/*
 * Serves the public portal pages for course groups, courses and course resources. Each action
 * loads data through static data-layer calls, copies lookup results into ViewBag and renders a
 * fixed view path. If a database call throws, a SqlException is stored in TempData["Error"] as
 * "Database Error" and any other exception as its message, and the view is still rendered with
 * whatever was filled before the failure. Details and Resource also count a visit, at most once
 * per browser per cookie lifetime.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using System.Web.Configuration;

namespace Solmedex.Controllers
{
    public class HomeServiceController : Controller
    {
        //
        // GET: /HomeService/
        public ActionResult Index(long ID = 0)
        {
            ViewBag.ID = ID;
            return View("~/Views/Home/Service/Index.cshtml");
        }
        //
        // GET: /HomeService/Data/
        public PartialViewResult Data(long ID = 0)
        {
            PortalServiceModel m = new PortalServiceModel();
            // Stays as the fallback root path if a lookup throws before the configured value is
            // read.
            ViewBag.RootPath = "/Files/";
            ViewBag.Title = "خدمات آموزشی";
            ViewBag.ID = ID;
            try
            {
                m.Data = Por_CourseGroup.SelectPor_CourseGroup(ID);
                m.CourseList = Por_Course.SelectAllPor_Course(ID, true);
                // An empty group name keeps the default Persian title set above.
                if (!String.IsNullOrEmpty(m.Data.CourseGroup_Name))
                {
                    ViewBag.Title = m.Data.CourseGroup_Name;
                }
                ViewBag.RootPath = WebConfigurationManager.AppSettings["RootPath"];
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Home/Service/Data.cshtml", m);
        }
        //
        // GET: /HomeService/Group/
        public ActionResult Group(long ID = 0)
        {
            PortalServiceGroupModel m = new PortalServiceGroupModel();
            ViewBag.CourseGroupID = ID;
            // Zero remains the type when no group can be matched below.
            ViewBag.CourseGroupTypeID = 0;
            try
            {
                long companyID = Pub_Company.Portal_GetCompany().Company_ID;
                m.CourseGroupList = Por_CourseGroup.Portal_SelectAllCompanyCourseGroup(companyID);
                m.CourseGroupTypeList = Por_CourseGroupType.SelectAllPor_CourseGroupType(companyID, null, true);
                // ID 0 means no group was requested, so the company's first group becomes the
                // selection. For example, with groups 5 and 8 listed, CourseGroupID becomes 5 and
                // the type becomes group 5's type reference. An empty list leaves CourseGroupID at
                // 0.
                if (ID == 0)
                {
                    if (m.CourseGroupList.Count > 0)
                    {
                        Por_CourseGroup cg = m.CourseGroupList.First();
                        ViewBag.CourseGroupID = cg.CourseGroup_ID;
                        ViewBag.CourseGroupTypeID = cg.CourseGroup_CourseGroupType_Ref;
                    }
                }
                else
                {
                    // The type is searched only among this company's groups, so an ID not in that
                    // list keeps CourseGroupID as the requested ID while the type stays 0.
                    var y = m.CourseGroupList.Where(x => x.CourseGroup_ID == ID);
                    if (y.Count() > 0)
                    {
                        ViewBag.CourseGroupTypeID = y.First().CourseGroup_CourseGroupType_Ref;
                    }
                }
                // Carries the chosen group ID into the next request through TempData.
                TempData["CourseGroupID"] = ViewBag.CourseGroupID;
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Home/Service/Group.cshtml", m);
        }
        //
        // GET: /HomeService/Details/
        public ActionResult Details(long ID = 0)
        {
            PortalServiceDetailsModel m = new PortalServiceDetailsModel();
            ViewBag.RootPath = "/Files/";
            try
            {
                m.Data = Por_Course.SelectPor_Course(ID);
                m.ResourceList = Por_CourseResource.SelectAllPor_CourseResource(ID, true);
                // ViewBag.ID holds the parent group, not the course ID.
                ViewBag.ID = m.Data.Course_CourseGroup_Ref;
                ViewBag.Title = m.Data.Course_Name;
                ViewBag.RootPath = WebConfigurationManager.AppSettings["RootPath"];
                // The cookie is keyed per course, for example "Course42", and the visit is counted
                // only when it is missing. It expires after seven days, so one browser adds at
                // most one visit per course in that period.
                if (Request.Cookies["Course" + ID.ToString()] == null)
                {
                    HttpCookie aCookie = new HttpCookie("Course" + ID.ToString());
                    aCookie.Value = "Visited";
                    aCookie.Expires = DateTime.Now.AddDays(7);
                    Response.Cookies.Add(aCookie);
                    Por_Course.VisitPor_Course(ID);
                }
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Home/Service/Details.cshtml", m);
        }
        //
        // GET: /HomeService/Resource/
        public ActionResult Resource(long ID = 0)
        {
            // A new empty object is created first so the view still receives a model if the lookup
            // throws.
            Por_CourseResource d = new Por_CourseResource();
            ViewBag.RootPath = "/Files/";
            ViewBag.CourseGroupID = ID;
            try
            {
                d = Por_CourseResource.SelectPor_CourseResource(ID);
                ViewBag.Title = d.CourseResource_Name;
                // A second lookup goes from the resource to its course to find the group. Until
                // that lookup succeeds, CourseGroupID holds the requested ID.
                ViewBag.CourseGroupID = Por_Course.SelectPor_Course(d.CourseResource_Course_Ref).Course_CourseGroup_Ref;
                ViewBag.RootPath = WebConfigurationManager.AppSettings["RootPath"];
                // The "Resource" prefix keeps these cookies apart from course cookies that have
                // the same number.
                if (Request.Cookies["Resource" + ID.ToString()] == null)
                {
                    HttpCookie aCookie = new HttpCookie("Resource" + ID.ToString());
                    aCookie.Value = "Visited";
                    aCookie.Expires = DateTime.Now.AddDays(7);
                    Response.Cookies.Add(aCookie);
                    Por_CourseResource.VisitPor_CourseResource(ID);
                }
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Home/Service/Resource.cshtml", d);
        }
    }
}
