/*
 * Serves a branch's blog as a listing page, a paged partial list of posts and a single-post page,
 * each first resolving the branch to its company and then querying news data for that company and
 * branch. Index renders the shell with the category list and a title picked from ID, Data fills
 * the paged list, and BlogPost loads one post with its images, related posts and categories and
 * counts a visit. A SqlException stores a generic message in TempData["Error"] and any other
 * exception stores its own message. The view is still returned with whatever was loaded before the
 * failure.
 */
#region

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Web;
using System.Web.Mvc;
using QuameTia;

#endregion

namespace Solmedex.Controllers
{
    public class HomeBranchBlogController : Controller
    {
        /// <summary>
        /// Posts per page, used both to compute the page count and to fetch the page, so the two
        /// stay consistent.
        /// </summary>
        private readonly int pageSize = 2;

        // GET: HomeBranchBlog
        public ActionResult Index(long BranchID = 0, long ID = 0, int PageIndex = 1)
        {
            var categoryList = new List<NewsCategory>();
            ViewBag.CategoryName = "همه مطالب";
            TempData["BranchID"] = BranchID;
            ViewBag.PageIndex = PageIndex;
            // ID 4 is handled exactly like 0, so it gets the same title and ViewBag.ID.
            if (ID == 4)
            {
                ID = 0;
            }

            ViewBag.ID = ID;
            try
            {
                // IDs outside 0 to 3 keep the default title set above.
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

                // If this lookup or the category query throws, categoryList stays empty and the
                // view receives an empty list.
                var branch = Pub_Branch.SelectPub_Branch(BranchID);
                var companyID = branch.Branch_Company_Ref;


                categoryList = NewsCategory.Portal_GetNewsCategoryList(companyID, BranchID);
            }
            catch (SqlException ex)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/HomeBranch/Blog/Index.cshtml", categoryList);
        }

        public PartialViewResult Data(long BranchID = 0, long ID = 0, int PageIndex = 1)
        {
            var newsList = new List<Por_News>();
            ViewBag.RootPath = "/Files/";
            ViewBag.BranchID = BranchID;
            ViewBag.PageIndex = PageIndex;
            ViewBag.ID = ID;
            ViewBag.PageCount = 0;
            // This overrides the value set just above, so on failure the view sees page count 0
            // and page index 0.
            ViewBag.PageIndex = 0;
            try
            {
                var branch = Pub_Branch.SelectPub_Branch(BranchID);
                var companyID = branch.Branch_Company_Ref;

                long newsType = 0;
                // A newsType of 0 means no type filter and is passed as null to both queries.
                if (ID != 0 && ID != 4)
                    newsType = ID;
                int PageCount = Por_News.SelectAllPor_NewsCount(companyID, BranchID, true, newsType != 0 ? (long?)newsType : null);
                int pageCount = GlobalFunctions.GetPageCount(PageCount, pageSize);
                // The upper clamp runs before the lower one. With pageCount 3, a request for page
                // 7 becomes 3. With pageCount 0 it drops to 0, then the next check raises it to 1,
                // so the query still asks for page 1.
                if (PageIndex > pageCount)
                    PageIndex = pageCount;
                if (PageIndex <= 0)
                    PageIndex = 1;
                newsList = Por_News.SelectAllPor_News(PageIndex, pageSize, companyID, BranchID, true, newsType != 0 ? (long?)newsType : null);
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = PageIndex;
                // The configured root replaces "/Files/" only after every query succeeded.
                ViewBag.RootPath = ConfigurationManager.AppSettings["RootPath"];
            }
            catch (SqlException ex)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/HomeBranch/Blog/Data.cshtml", newsList);

        }


        public ActionResult BlogPost(long BranchID = 0, long ID = 0)
        {
            var portalNews = new PortalNewsModel();
            TempData["BranchID"] = BranchID;
            ViewBag.RootPath = "/Files/";
            try
            {
                var branch = Pub_Branch.SelectPub_Branch(BranchID);
                var companyID = branch.Branch_Company_Ref;


                portalNews.Data = Por_News.SelectPor_News(ID, true);
                portalNews.ImageList = Por_NewsImage.SelectAllPor_NewsImage(ID);
                // This needs the type of the post loaded above, so it must run after
                // SelectPor_News.
                portalNews.NewsList = Por_News.Portal_Select4LastNewsByType(companyID, portalNews.Data.News_NewsType_Ref,
                    ID, BranchID);
                portalNews.CategoryList = NewsCategory.Portal_GetNewsCategoryList(companyID, BranchID);
                ViewBag.RootPath = ConfigurationManager.AppSettings["RootPath"];
                // A visit is counted once per browser per post while the 7-day cookie lasts. The
                // cookie is added before VisitPor_News, so if that call throws, the cookie is
                // still sent.
                if (Request.Cookies["News" + ID] == null)
                {
                    var mycookie = new HttpCookie("News" + ID, "Visited");
                    mycookie.Expires = DateTime.Now.AddDays(7);
                    Response.Cookies.Add(mycookie);
                    Por_News.VisitPor_News(ID);
                }
            }
            catch (SqlException ex)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/HomeBranch/Blog/Post.cshtml", portalNews);
        }
    }
}
