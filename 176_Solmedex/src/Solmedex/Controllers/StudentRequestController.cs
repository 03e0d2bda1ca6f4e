/*
 * Handles student support requests: a paged list, a comment thread for one request, posting a
 * reply, choosing a request type and submitting a new request. Customer, branch and company ids
 * are always read from the decrypted SolmedexPortal cookie, and the comment actions compare the
 * request's owner with the cookie's customer before reading or writing. Writes go through the
 * QuameTia data classes and end in a redirect, with the outcome passed to the next page through
 * TempData["Message"] or TempData["Error"].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class StudentRequestController : Controller
    {
        #region درخواست ها
        [Authorize(Roles = "Student")]
        public ActionResult Index()
        {
            return PartialView("~/Views/Student/Request/Index.cshtml");
        }

        [Authorize(Roles = "Student")]
        public PartialViewResult Data(int PageIndex = 1)
        {
            List<Req_Request> List = new List<Req_Request>();
            ViewBag.RequestID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long Customer_ID = 0;
                long Branch_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    System.Web.HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!String.IsNullOrEmpty(Cookie["Customer_ID"])) { Customer_ID = long.Parse(Cookie["Customer_ID"]); }
                    if (!String.IsNullOrEmpty(Cookie["Branch_ID"])) { Branch_ID = long.Parse(Cookie["Branch_ID"]); }
                }

                // Ten requests per page; the same size feeds both the page count and the page
                // query, so changing one without the other would misalign the pages.
                int ListRecordCount = 10;
                int PageCountOut;
                int PageIndexOut = PageIndex;
                int TotalCount = Req_Request.SelectAllReq_RequestCount(Branch_ID, Customer_ID);
                int PageCount = GlobalFunctions.GetPageCount(TotalCount, ListRecordCount);

                // Clamp order matters: with 3 pages, a requested page 7 becomes 3; with no
                // requests PageCount is 0, so the first clamp gives 0 and the second lifts it to
                // 1, and the query never gets a page below 1.
                if (PageIndexOut > PageCount)
                {
                    PageIndexOut = PageCount;
                }

                if (PageIndexOut <= 0)
                {
                    PageIndexOut = 1;
                }

                PageCountOut = PageCount;

                List = Req_Request.SelectAllReq_Request(PageIndexOut, ListRecordCount, Branch_ID, Customer_ID);
                ViewBag.PageCount = PageCountOut;
                ViewBag.PageIndex = PageIndexOut;
                // The view receives the first listed request's ID as a default selection, or 0 for
                // an empty page.
                ViewBag.RequestID = List.Count > 0 ? List.First().Request_ID : 0;
            }
            catch (Exception exp)
            {
                TempData["Error"] = exp.Message;
            }
            return PartialView("~/Views/Student/Request/Data.cshtml", List);
        }

        [Authorize(Roles = "Student")]
        public PartialViewResult Comment(long ID = 0)
        {
            RequestCommentModel Model = new RequestCommentModel();

            try
            {
                long Customer_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    System.Web.HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!String.IsNullOrEmpty(Cookie["Customer_ID"])) { Customer_ID = long.Parse(Cookie["Customer_ID"]); }
                }
                Req_Request Data = Req_Request.SelectReq_Request(ID);
                // An unknown request or one owned by another customer throws; with no cookie
                // Customer_ID stays 0, so only a request whose owner is 0 would pass. The catch
                // turns the throw into TempData["Error"] and an empty model.
                if (Data == null || Data.Request_Customer_Ref != Customer_ID) { throw new UnauthorizedAccessException("دسترسی مجاز نیست"); }
                Model.Data = Data;
                Model.CommentList = Req_RequestComment.SelectAllReq_RequestComment(ID);
            }
            catch (Exception exp)
            {
                TempData["Error"] = exp.Message;
            }
            return PartialView("~/Views/Student/Request/Comment.cshtml", Model);
        }

        [Authorize(Roles = "Student")]
        public RedirectResult CommentRegister(string RequestComment_Request_Ref = "0", string RequestComment_Body = "")
        {
            try
            {
                long Customer_ID = 0;
                if (base.Request.Cookies["SolmedexPortal"] != null)
                {
                    System.Web.HttpCookie Cookie = CookieSecurityProvider.Decrypt(base.Request.Cookies["SolmedexPortal"]);
                    if (!String.IsNullOrEmpty(Cookie["Customer_ID"])) { Customer_ID = long.Parse(Cookie["Customer_ID"]); }
                }
                // Ownership is checked before anything is written, so a reply to another
                // customer's request inserts nothing and still redirects to that request's comment
                // page with the error.
                Req_Request Owned = Req_Request.SelectReq_Request(long.Parse(RequestComment_Request_Ref));
                if (Owned == null || Owned.Request_Customer_Ref != Customer_ID) { throw new UnauthorizedAccessException("دسترسی مجاز نیست"); }

                Req_RequestComment RequestComment = new Req_RequestComment();
                RequestComment.RequestComment_Body = RequestComment_Body;
                RequestComment.RequestComment_Date = DateTime.Now;
                RequestComment.RequestComment_File = "";
                RequestComment.RequestComment_Request_Ref = long.Parse(RequestComment_Request_Ref);
                // The user reference is left null and no file is attached; only the body and the
                // current time come from this call.
                RequestComment.RequestComment_User_Ref = null;
                Req_RequestComment.InsertReq_RequestComment(ref RequestComment);

                // The request is read again and moved to status 2 with its completion date and
                // user cleared, so any earlier completion no longer shows after the student
                // replies.
                Req_Request Request = Req_Request.SelectReq_Request(long.Parse(RequestComment_Request_Ref));
                Request.Request_RequestStatus_Ref = 2;
                Request.Request_CompletedDate = null;
                Request.Request_CompletedUser_Ref = null;
                Req_Request.UpdateReq_Request(Request);

                TempData["Message"] = "پاسخ ثبت شد";
            }
            catch (Exception exp)
            {
                TempData["Error"] = exp.Message;
            }
            // The redirect runs even on failure and echoes the raw RequestComment_Request_Ref
            // text.
            return Redirect("/Student/Request/Comment/" + RequestComment_Request_Ref);
        }

        [Authorize(Roles = "Student")]
        public ActionResult New(byte ID = 0)
        {
            List<QuameTia.Req_RequestType> List = new List<Req_RequestType>();
            // ID filters request types by kind and is also handed to the view; types are loaded
            // for the cookie's company with the two boolean flags set to false and true.
            ViewBag.RequestTypeKind = ID;
            try
            {
                long Company_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    System.Web.HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!String.IsNullOrEmpty(Cookie["Company_ID"])) { Company_ID = long.Parse(Cookie["Company_ID"]); }
                }

                List = Req_RequestType.SelectAllReq_RequestType(Company_ID, false, true, null, null, ID);
            }
            catch (Exception exp)
            {
                TempData["Error"] = exp.Message;
            }
            return View("~/Views/Student/Request/New.cshtml", List);
        }

        [Authorize(Roles = "Student")]
        public RedirectResult Register(string Request_RequestType_Ref = "0", string Request_Subject = "", string Request_Body = "", string Request_Priority = "1")
        {
            try
            {
                long Customer_ID = 0;
                long Branch_ID = 0;
                if (base.Request.Cookies["SolmedexPortal"] != null)
                {
                    System.Web.HttpCookie Cookie = CookieSecurityProvider.Decrypt(base.Request.Cookies["SolmedexPortal"]);
                    if (!String.IsNullOrEmpty(Cookie["Customer_ID"])) { Customer_ID = long.Parse(Cookie["Customer_ID"]); }
                    if (!String.IsNullOrEmpty(Cookie["Branch_ID"])) { Branch_ID = long.Parse(Cookie["Branch_ID"]); }
                }

                Req_Request Request = new Req_Request();
                Request.Request_Body = Request_Body;
                Request.Request_Branch_Ref = Branch_ID;
                Request.Request_Customer_Ref = Customer_ID;
                Request.Request_Date = DateTime.Now;
                // Priority must parse as a byte, so non-numeric text or a value outside 0 to 255
                // throws and no request is inserted.
                Request.Request_Priority = byte.Parse(Request_Priority);
                // New requests start in status 1, owned by the cookie's customer and branch.
                Request.Request_RequestStatus_Ref = 1;
                Request.Request_RequestType_Ref = long.Parse(Request_RequestType_Ref);
                Request.Request_Subject = Request_Subject;
                Req_Request.InsertReq_Request(ref Request);

                TempData["Message"] = "درخواست شما ثبت شد";
            }
            catch (Exception exp)
            {
                TempData["Error"] = exp.Message;
            }
            return Redirect("/Student/Request");
        }
        #endregion درخواست ها
        

        

       

    }
}
