/*
 * Serves a branch's public photo album pages. Index renders the page shell and keeps the branch id
 * in TempData. Data returns one page of that branch's albums, looked up through the branch's
 * company. Images shows one album with its pictures and records a visit. Each action catches its
 * own exceptions, writes a message to TempData["Error"] and still renders its view with whatever
 * was loaded.
 */
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Web;
using System.Web.Mvc;
using System.Web.UI.WebControls;
using QuameTia;
using RaltaNia;
using System.Data.SqlClient;
using System.Configuration;

namespace Solmedex.Controllers
{
    public class HomeBranchAlbumController : Controller
    {
        /// <summary>
        /// Albums per page, used both to compute the page count and to fetch the page in Data.
        /// </summary>
        int pageSize = 12;

        public ActionResult Index(long BranchID = 0, int PageIndex = 1)
        {
            TempData["BranchID"] = BranchID;
            ViewBag.PageIndex = PageIndex;
            return View("~/Views/HomeBranch/Album/Index.cshtml");
        }

        public PartialViewResult Data(long BranchID = 0, int PageIndex = 1)
        {
            List<Por_Album> List = new List<Por_Album>();
            ViewBag.BranchID = BranchID;
            ViewBag.RootPath = "/Files/";
            ViewBag.PageIndex = PageIndex;
            ViewBag.PageCount = 0;
            // These defaults stay in place if a lookup below throws, so the partial then gets an
            // empty list, page 0 and page count 0.
            ViewBag.PageIndex = 0;
            try
            {
                // Company
                long Company_Ref = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;

                //PageIndex
                int fPageIndex = PageIndex;

                //PageCount
                int fPageCount = GlobalFunctions.GetPageCount(Por_Album.SelectAllPor_AlbumCount(Company_Ref, BranchID, true), pageSize);
                // The order of the two clamps matters: a requested page 5 with a page count of 3
                // becomes 3, and a page count of 0 first gives 0, which the next check lifts to 1.
                if (fPageIndex > fPageCount)
                {
                    fPageIndex = fPageCount;
                }
                if (fPageIndex <= 0)
                {
                    fPageIndex = 1;
                }
                List = Por_Album.SelectAllPor_Album(fPageIndex, pageSize, Company_Ref, BranchID, true);
                ViewBag.PageCount = fPageCount;

                ViewBag.PageIndex = fPageIndex;
                // The configured root replaces "/Files/" only after the data has loaded.
                ViewBag.RootPath = System.Web.Configuration.WebConfigurationManager.AppSettings["RootPath"];
            }
            catch (SqlException)
            {
                // This catch comes before the general one so that database failures show a fixed
                // message instead of the exception text.
                this.TempData["Error"] = "Database Error";
            }
            catch (Exception e)
            {
                this.TempData["Error"] = e.Message;
            }
            return PartialView("~/Views/HomeBranch/Album/Data.cshtml", List);
        }

        public ActionResult Images(long BranchID = 0, long ID = 0)
        {
            PortalAlbumImageModel Model = new PortalAlbumImageModel();

            TempData["BranchID"] = BranchID;

            ViewBag.RootPath = "/Files/";

            try
            {
                //List
                Model.ImageList = Por_AlbumImage.SelectAllPor_AlbumImage(ID);
                Model.Data = Por_Album.SelectPor_Album(ID);

                ViewBag.RootPath = System.Web.Configuration.WebConfigurationManager.AppSettings["RootPath"];
                // The per-album cookie lasts seven days, so VisitPor_Album runs at most once a
                // week per browser and album.
                if (Request.Cookies["Album" + ID] == null)
                {
                    HttpCookie aCookie = new HttpCookie("Album" + ID, "Visited");
                    aCookie.Expires = DateTime.Now.AddDays(7);
                    Response.Cookies.Add(aCookie);
                    Por_Album.VisitPor_Album(ID);
                }
            }
            catch (SqlException)
            {
                this.TempData["Error"] = "Database Error";
            }
            catch (Exception e)
            {
                this.TempData["Error"] = e.Message;
            }
            return View("~/Views/HomeBranch/Album/Images.cshtml", Model);
        }

    }
}
