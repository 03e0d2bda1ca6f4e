/*
 * Serves the public blog pages for the current company. Index renders the category page, Data
 * renders one page of posts as a partial view, and BlogPost renders a single post with its images,
 * related posts and categories. Each action looks up the current company first and scopes its
 * queries to that company's ID. A SqlException puts a generic message in TempData["Error"], and
 * any other exception puts its own message there. The view is then returned anyway, with whatever
 * model was built before the failure.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;


namespace Solmedex.Controllers
{
    public class HomeBlogController : Controller
    {
        /// <summary>
        /// Posts per page in Data, used both to compute the page count and to fetch the requested
        /// page.
        /// </summary>
        private int pageSize = 10;

        /// <summary>
        /// ایندکس مطالب
        /// </summary>
        public ActionResult Index(long ID = 0, int PageIndex = 1)
        {
            var list = new List<NewsCategory>();
            // This default title remains for any ID that the switch below does not match.
            ViewBag.CategoryName = "همه مطالب";
            ViewBag.PageIndex = PageIndex;
            // ID 4 is treated as 0, so the view receives 0 and shows the all-posts title. Data
            // applies the same mapping.
            if (ID == 4) ID = 0;
            ViewBag.ID = ID;

            try
            {
                switch (ID)
                {
                    case 0:
                        ViewBag.CategoryName = "همه مطالب";
                        break;
                    case 1:
                        ViewBag.CategoryName = "اخبار";
                        break;
                    case 2:
                        ViewBag.CategoryName = "اطلاعیه ها";
                        break;
                    case 3:
                        ViewBag.CategoryName = "مقالات";
                        break;
                }

                list = NewsCategory.Portal_GetNewsCategoryList(Pub_Company.Portal_GetCompany().Company_ID, null);
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Home/Blog/Index.cshtml", list);
        }

        /// <summary>
        /// دیتای مطالب
        /// </summary>
        public PartialViewResult Data(long ID = 0, int PageIndex = 1)
        {
            var list = new List<Por_News>();
            ViewBag.RootPath = "/Files/";
            ViewBag.ID = ID;
            // These zero defaults reach the partial view if the company or count lookup throws.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                long companyID = Pub_Company.Portal_GetCompany().Company_ID;
                long? typeID = null;
                // A null type ID means posts of every type are counted and fetched, for both 0 and
                // 4.
                if (ID != 0 && ID != 4) typeID = ID;

                int pageCount = GlobalFunctions.GetPageCount(Por_News.SelectAllPor_NewsCount(companyID, null, true, typeID), pageSize);
                int pageIndex = PageIndex;
                // The upper clamp runs before the lower bound so an empty result still gives page
                // 1. With pageCount 3 and PageIndex 7 the index becomes 3. With pageCount 0 it
                // first becomes 0, then 1.
                if (pageIndex > pageCount) pageIndex = pageCount;
                if (pageIndex <= 0) pageIndex = 1;

                list = Por_News.SelectAllPor_News(pageIndex, pageSize, companyID, null, true, typeID);

                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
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

            return PartialView("~/Views/Home/Blog/Data.cshtml", list);
        }

        /// <summary>
        /// نمایش مطلب
        /// </summary>
        public ActionResult BlogPost(long ID = 0)
        {
            var model = new PortalNewsModel();
            // Fallback root path that the view uses when a query throws before the configured
            // value is read.
            ViewBag.RootPath = "/Files/";

            try
            {
                long companyID = Pub_Company.Portal_GetCompany().Company_ID;
                model.Data = Por_News.SelectPor_News(ID, true);
                model.ImageList = Por_NewsImage.SelectAllPor_NewsImage(ID);
                // Related posts are selected by the loaded post's type and also receive its ID, so
                // Data must be loaded first.
                model.NewsList = Por_News.Portal_Select4LastNewsByType(companyID, model.Data.News_NewsType_Ref, ID, null);
                model.CategoryList = NewsCategory.Portal_GetNewsCategoryList(companyID, null);

                ViewBag.RootPath = WebConfigurationManager.AppSettings["RootPath"];

                // A visit is counted only when this post's cookie is absent, so one browser adds
                // at most one visit per post during the cookie's seven-day lifetime.
                if (Request.Cookies["News" + ID] == null)
                {
                    System.Web.HttpCookie cookie = new System.Web.HttpCookie("News" + ID, "Visited");
                    cookie.Expires = DateTime.Now.AddDays(7);
                    Response.Cookies.Add(cookie);
                    Por_News.VisitPor_News(ID);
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

            return View("~/Views/Home/Blog/Post.cshtml", model);
        }
    }
}
