/*
 * Serves the public album pages. Index renders a shell view with the requested page number. Data
 * returns a partial with one clamped page of the current company's albums and the page count.
 * Images shows one album with its images and records a visit. Data and Images set fallback view
 * values first and replace them only after the database calls succeed; any exception becomes a
 * TempData "Error" message, and the view still renders.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class HomeAlbumController : Controller
    {
        // GET: Album
        public ActionResult Index(int PageIndex = 1)
        {
            ViewBag.PageIndex = PageIndex;

            return View("~/Views/Home/Album/Index.cshtml");
        }

        /// <summary>
        /// Albums per page, used for both the page count and the page query.
        /// </summary>
        private int pageSize = 12;
        public PartialViewResult Data(int PageIndex = 1)
        {
            List<QuameTia.Por_Album> data = new List<QuameTia.Por_Album>();

            ViewBag.RootPath = "/Files/";
            ViewBag.PageIndex = PageIndex;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                long CompanyId = QuameTia.Pub_Company.Portal_GetCompany().Company_ID;
                int pageIndex = PageIndex;
                int pageCount = QuameTia.GlobalFunctions.GetPageCount(QuameTia.Por_Album.SelectAllPor_AlbumCount(CompanyId, null, true), pageSize);
                // The clamps run in this order so an out-of-range request lands on the last page,
                // and a page count of 0 still ends on page 1; for example, a request for page 5
                // with 3 pages gives 3.
                if (pageIndex > pageCount) pageIndex = pageCount;
                if (pageIndex <= 0) pageIndex = 1;

                data = QuameTia.Por_Album.SelectAllPor_Album(pageIndex, pageSize, CompanyId, null, true);

                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
                ViewBag.RootPath = WebConfigurationManager.AppSettings["RootPath"];
            }
            catch (SqlException) { TempData["Error"] = "Database Error"; }
            catch (Exception ex) { TempData["Error"] = ex.Message; }

            return PartialView("~/Views/Home/Album/Data.cshtml", data);
        }


        public ActionResult Images(long ID = 0)
        {
            PortalAlbumImageModel model = new PortalAlbumImageModel();

            ViewBag.RootPath = "/Files/";

            try
            {
                model.ImageList = QuameTia.Por_AlbumImage.SelectAllPor_AlbumImage(ID);
                model.Data = QuameTia.Por_Album.SelectPor_Album(ID);

                ViewBag.RootPath = WebConfigurationManager.AppSettings["RootPath"];

                // The per-album cookie limits visit counting to once per browser for seven days;
                // the visit is recorded only after both loads succeed.
                if (Request.Cookies["Album" + ID] == null)
                {
                    HttpCookie visitCookie = new HttpCookie("Album" + ID, "Visited");
                    visitCookie.Expires = DateTime.Now.AddDays(7);
                    Response.Cookies.Add(visitCookie);
                    QuameTia.Por_Album.VisitPor_Album(ID);
                }

            }
            catch (SqlException) { TempData["Error"] = "Database Error"; }
            catch (Exception ex) { TempData["Error"] = ex.Message; }


            return View("~/Views/Home/Album/Images.cshtml", model);
        }
    }
}
