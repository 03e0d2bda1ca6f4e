/*
 * Lets a teacher file requests, page through them and exchange comments on them. Each action reads
 * the customer and branch ids from the SolmedexPortal cookie, using 0 when an entry is absent.
 * Data lists requests filtered by those two ids, New offers request types, and Register inserts a
 * request with status 1. Comment and CommentRegister show and append comments only after
 * IsOwnRequest matches the request's customer and branch against the cookie. Posting a comment
 * sets the request's status to 2 and clears its completion fields. Exceptions end in
 * TempData["Error"] rather than propagating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class TeacherRequestController : Controller
    {
        [Authorize(Roles = "Teacher")]
        public ActionResult Index()
        {
            // Renders the page shell without a model; the request list comes from the Data action.
            return PartialView("~/Views/Teacher/Request/Index.cshtml");
        }

        [Authorize(Roles = "Teacher")]
        public PartialViewResult Data(int PageIndex = 1)
        {
            List<Req_Request> _List = new List<Req_Request>();

            // Defaults are set before the try so the view still has paging values when a query
            // throws.
            ViewBag.RequestID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long _Customer_ID = 0, _Branch_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(cookie["Customer_ID"]))
                        _Customer_ID = long.Parse(cookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(cookie["Branch_ID"]))
                        _Branch_ID = long.Parse(cookie["Branch_ID"]);
                }

                int _PageSize = 10;
                int _PageIndex = PageIndex;
                // Ten requests per page; the page count comes from the total number of requests
                // for this branch and customer.
                int _PageCount = QuameTia.GlobalFunctions.GetPageCount(QuameTia.Req_Request.SelectAllReq_RequestCount(_Branch_ID, _Customer_ID), _PageSize);

                // The index is first clamped to the last page and then raised to at least 1. For
                // example, with no requests the page count is 0, so index 5 becomes 0 and then 1;
                // in the reverse order it would stay 0.
                if (_PageIndex > _PageCount) { _PageIndex = _PageCount; }
                if (_PageIndex <= 0) { _PageIndex = 1; }

                _List = QuameTia.Req_Request.SelectAllReq_Request(_PageIndex, _PageSize, _Branch_ID, _Customer_ID);
                ViewBag.PageCount = _PageCount;
                ViewBag.PageIndex = _PageIndex;
                // Holds the first request on the page, or 0 when the page is empty.
                ViewBag.RequestID = _List.Count > 0 ? _List.First().Request_ID : 0;

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Teacher/Request/Data.cshtml", _List);
        }

        [Authorize(Roles = "Teacher")]
        public PartialViewResult Comment(long ID = 0)
        {
            RequestCommentModel model = new RequestCommentModel();
            try
            {
                Req_Request _Request = QuameTia.Req_Request.SelectReq_Request(ID);
                // Ownership is checked only when a request was found; the thrown exception goes to
                // the catch, so the view renders without Data or comments.
                if (_Request != null && !IsOwnRequest(_Request))
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                model.Data = _Request;
                model.CommentList = QuameTia.Req_RequestComment.SelectAllReq_RequestComment(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Teacher/Request/Comment.cshtml", model);
        }

        [Authorize(Roles = "Teacher")]
        public RedirectResult CommentRegister(string RequestComment_Request_Ref = "0", string RequestComment_Body = "")
        {
            try
            {
                // A non-numeric RequestComment_Request_Ref throws FormatException here, before any
                // comment is inserted.
                Req_Request _Owner = QuameTia.Req_Request.SelectReq_Request(long.Parse(RequestComment_Request_Ref));
                if (_Owner != null && !IsOwnRequest(_Owner))
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");

                Req_RequestComment comment = new Req_RequestComment();
                comment.RequestComment_Body = RequestComment_Body;
                comment.RequestComment_Date = DateTime.Now;
                comment.RequestComment_File = "";
                comment.RequestComment_Request_Ref = long.Parse(RequestComment_Request_Ref);
                comment.RequestComment_User_Ref = null;
                QuameTia.Req_RequestComment.InsertReq_RequestComment(ref comment);

                // The request is reloaded after the comment is inserted and set to status 2 with
                // its completion date and user cleared, so each teacher reply moves it out of any
                // completed state.
                Req_Request request = QuameTia.Req_Request.SelectReq_Request(long.Parse(RequestComment_Request_Ref));
                request.Request_RequestStatus_Ref = 2;
                request.Request_CompletedDate = null;
                request.Request_CompletedUser_Ref = null;

                QuameTia.Req_Request.UpdateReq_Request(request);

                TempData["Message"] = "پاسخ ثبت شد";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Returns to the comment page of the same request whether or not saving succeeded.
            return Redirect("/Teacher/Request/Comment/" + RequestComment_Request_Ref);
        }

        /// <summary>
        /// Matches both the customer and branch ids from the cookie; without the cookie both are 0,
        /// so only requests stored with customer 0 and branch 0 pass.
        /// </summary>
        private bool IsOwnRequest(Req_Request request)
        {
            long _Customer_ID = 0, _Branch_ID = 0;
            if (Request.Cookies["SolmedexPortal"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                if (!string.IsNullOrEmpty(cookie["Customer_ID"]))
                    _Customer_ID = long.Parse(cookie["Customer_ID"]);
                if (!string.IsNullOrEmpty(cookie["Branch_ID"]))
                    _Branch_ID = long.Parse(cookie["Branch_ID"]);
            }
            return request.Request_Customer_Ref == _Customer_ID && request.Request_Branch_Ref == _Branch_ID;
        }

        [Authorize(Roles = "Teacher")]
        public ActionResult New(byte ID = 0)
        {
            ViewBag.RequestTypeKind = ID;
            List<Req_RequestType> RequestTypes = new List<Req_RequestType>();
            try
            {
                long _Customer_ID = 0, _Branch_ID = 0, _Teacher_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    // In this action the Company_ID entry fills _Customer_ID and the cookie's
                    // Customer_ID fills _Teacher_ID, unlike the other actions.
                    if (!string.IsNullOrEmpty(cookie["Company_ID"]))
                        _Customer_ID = long.Parse(cookie["Company_ID"]);
                    if (!string.IsNullOrEmpty(cookie["Customer_ID"]))
                        _Teacher_ID = long.Parse(cookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(cookie["Branch_ID"]))
                        _Branch_ID = long.Parse(cookie["Branch_ID"]);
                }

                // Stays null unless the teacher has at least one org-level relation in this branch
                // with OrgLevel_Type 3; in that case true is passed as the teacher filter for
                // request types.
                bool? _Teacher = null;
                if (Pub_CustomerOrgLevelRel.SelectAllPub_CustomerOrgLevelRel(_Branch_ID, _Teacher_ID).Where(x => x.OrgLevel_Type == 3).Count() > 0)
                    _Teacher = true;

                // ID is the request-type kind from the route; it filters the types and is also
                // handed to the view through ViewBag.
                RequestTypes = QuameTia.Req_RequestType.SelectAllReq_RequestType(_Customer_ID, false, null, _Teacher, true, ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Teacher/Request/New.cshtml", RequestTypes);
        }

        [Authorize(Roles = "Teacher")]
        public RedirectResult Register(string Request_RequestType_Ref = "0", string Request_Subject = "", string Request_Body = "", string Request_Priority = "1")
        {
            try
            {
                long _Customer_ID = 0, _Branch_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(cookie["Customer_ID"]))
                        _Customer_ID = long.Parse(cookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(cookie["Branch_ID"]))
                        _Branch_ID = long.Parse(cookie["Branch_ID"]);
                }
                Req_Request request = new Req_Request();
                request.Request_Body = Request_Body;
                request.Request_Branch_Ref = _Branch_ID;
                request.Request_Customer_Ref = _Customer_ID;
                request.Request_Date = DateTime.Now;
                // byte.Parse throws for non-numeric values or values outside 0–255, so such a
                // request is never inserted.
                request.Request_Priority = byte.Parse(Request_Priority);
                // New requests start at status 1; a later comment from CommentRegister moves them
                // to 2.
                request.Request_RequestStatus_Ref = 1;
                request.Request_RequestType_Ref = long.Parse(Request_RequestType_Ref);
                request.Request_Subject = Request_Subject;
                QuameTia.Req_Request.InsertReq_Request(ref request);
                TempData["Message"] = "درخواست شما ثبت شد";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // Redirects to the request list whatever the outcome; the message or error travels in
            // TempData.
            return Redirect("/Teacher/Request");
        }
    }
}
