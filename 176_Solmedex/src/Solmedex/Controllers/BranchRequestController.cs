/*
 * Handles a branch user's requests. Index loads the type and status lists for the filter form,
 * Data returns one page of the branch's requests, and Comment shows a request with its comments.
 * CommentRegister, Refer, Close and Reject change a request's status and then redirect back. The
 * branch, company and user IDs come from the decrypted "Solmedex" cookie, which each action reads
 * again. IsBranchRequest compares a request's branch with the cookie's branch, and every action
 * that calls it throws UnauthorizedAccessException on a mismatch. Each action catches exceptions
 * into TempData["Error"], so the view or redirect still happens after a failure.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    /// <summary>
    /// درخواست
    /// </summary>
    public class BranchRequestController : Controller
    {
        #region Index
        /// <summary>
        /// درخواست
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // The model is created before the try, so the view always receives it, even when the
            // cookie parse or either query throws.
            BranchRequestModel Model = new BranchRequestModel();
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                }
                // When the cookie has no CompanyID, 0 is passed. The false flag is passed to
                // SelectAllReq_RequestType as a fixed value.
                Model.TypeList = Req_RequestType.SelectAllReq_RequestType(CompanyID, false);
                Model.StatusList = Req_RequestStatus.SelectAllReq_RequestStatus();
            }
            catch (Exception Ex)
            {
                TempData["Error"] = Ex.Message;
            }
            return PartialView("~/Views/Branch/Request/Index.cshtml", Model);
        }
        #endregion
        #region Data
        /// <summary>
        /// اطلاعات
        /// </summary>
        /// <param name="PageIndex">شماره صفحه</param>
        /// <param name="TypeID">شماره نوع</param>
        /// <param name="StatusID">شماره وضعیت</param>
        /// <param name="DateFrom">تاریخ از</param>
        /// <param name="DateTo">تاریخ تا</param>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string TypeID = "0", string StatusID = "0", string DateFrom = "", string DateTo = "")
        {
            List<Req_Request> Model = new List<Req_Request>();
            // The filter values go back to the view exactly as received, before any parsing, so
            // the form can show them even if parsing fails. The page values start at 0 and are
            // overwritten only after both queries succeed.
            ViewBag.TypeID = TypeID;
            ViewBag.StatusID = StatusID;
            ViewBag.DateFrom = DateFrom;
            ViewBag.DateTo = DateTo;
            ViewBag.RequestID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                //شماره شعبه
                long BranchID = 0;
                //شماره کاربر
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                        BranchID = long.Parse(Cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(Cookie["UserID"]))
                        UserID = long.Parse(Cookie["UserID"]);
                }
                int PageSize = 10;
                long? Type = null;
                long? Status = null;
                DateTime? Date1 = null, Date2 = null;
                // "0" is the no-filter value for type and status and becomes null. Any other text
                // goes through long.Parse, so non-numeric input throws and lands in the catch with
                // an empty model.
                if (TypeID != "0")
                    Type = long.Parse(TypeID);
                if (StatusID != "0")
                    Status = long.Parse(StatusID);
                if (!string.IsNullOrEmpty(DateFrom))
                    Date1 = GlobalFunctions.ConvertPersianDate(DateFrom);
                // DateTo is extended to 23:59:59.996 of that day, so requests made at any time on
                // the end date fall inside the range. DateFrom is converted by ConvertPersianDate
                // with no time part.
                if (!string.IsNullOrEmpty(DateTo))
                    Date2 = GlobalFunctions.ConvertPersianDateTime(DateTo, 23, 59, 59, 996);
                // The count query takes the same filters as the page query below, including the
                // null second argument and UserID. The two calls must stay in step, or PageCount
                // will not match the rows that can actually be paged.
                int PageCount = GlobalFunctions.GetPageCount(Req_Request.SelectAllReq_RequestCount(BranchID, null, Type, Status, Date1, Date2, UserID), PageSize);
                // The upper clamp runs first and the lower clamp second. If PageCount is 0, the
                // first step can set PageIndex to 0 and the second raises it to 1. Reversing the
                // order could leave page 0.
                if (PageIndex > PageCount)
                    PageIndex = PageCount;
                if (PageIndex <= 0)
                    PageIndex = 1;
                Model = Req_Request.SelectAllReq_Request(PageIndex, PageSize, BranchID, null, Type, Status, Date1, Date2, UserID);
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = PageIndex;
                // This is the first row's Request_ID, or 0 when the page is empty.
                ViewBag.RequestID = Model.Count > 0 ? Model.First().Request_ID : 0;
            }
            catch (Exception Ex)
            {
                TempData["Error"] = Ex.Message;
            }
            return PartialView("~/Views/Branch/Request/Data.cshtml", Model);
        }
        #endregion
        #region Comment
        /// <summary>
        /// پاسخ
        /// </summary>
        /// <param name="ID">شماره رکورد درخواست</param>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Comment(long ID = 0)
        {
            RequestCommentModel Model = new RequestCommentModel();
            try
            {
                // Ownership is checked before anything is loaded. On a mismatch, the exception
                // leaves Model with its initial values and puts the exception message into
                // TempData.
                if (!IsBranchRequest(ID))
                    throw new UnauthorizedAccessException();
                Model.Data = Req_Request.SelectReq_Request(ID);
                Model.CommentList = Req_RequestComment.SelectAllReq_RequestComment(ID);
            }
            catch (Exception Ex)
            {
                TempData["Error"] = Ex.Message;
            }
            return PartialView("~/Views/Branch/Request/Comment.cshtml", Model);
        }
        /// <summary>
        /// ذخیره پاسخ
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult CommentRegister(string RequestComment_Request_Ref = "0", string RequestComment_Body = "", string returnUrl = "")
        {
            try
            {
                //شماره کاربر
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookie["UserID"]))
                        UserID = long.Parse(Cookie["UserID"]);
                }
                // The comment is inserted first, and then the request is reloaded and updated in a
                // separate call. If the second step fails, the comment stays saved while the
                // request's status is unchanged.
                Req_RequestComment Record = new Req_RequestComment();
                Record.RequestComment_Body = RequestComment_Body;
                Record.RequestComment_Date = DateTime.Now;
                Record.RequestComment_File = "";
                Record.RequestComment_Request_Ref = long.Parse(RequestComment_Request_Ref);
                Record.RequestComment_User_Ref = UserID;
                Req_RequestComment.InsertReq_RequestComment(ref Record);
                //درخواست
                Req_Request RRecord = Req_Request.SelectReq_Request(long.Parse(RequestComment_Request_Ref));
                // Status 2 replaces the current status, and the completion date and user are
                // cleared. A request that had been closed therefore loses those values when a new
                // comment arrives.
                RRecord.Request_RequestStatus_Ref = 2;
                RRecord.Request_CompletedDate = null;
                RRecord.Request_CompletedUser_Ref = null;
                Req_Request.UpdateReq_Request(RRecord);
                TempData["Message"] = "پاسخ ثبت شد";
            }
            catch (Exception Ex)
            {
                TempData["Error"] = Ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }
        #endregion
        #region Refer
        /// <summary>
        /// ارجاع
        /// </summary>
        /// <param name="Request_ID">شماره رکورد درخواست</param>
        /// <param name="Request_RequestType_Ref">شماره رکورد نوع درخواست</param>
        [Authorize(Roles = "Branch")]
        public RedirectResult Refer(string Request_ID = "0", string Request_RequestType_Ref = "0", string returnUrl = "")
        {
            try
            {
                Req_RequestRefer Record = new Req_RequestRefer();
                // Request_ID and Request_RequestType_Ref are parsed with long.Parse, so
                // non-numeric text throws before any record is written. The ownership check also
                // comes before the refer record is inserted.
                if (!IsBranchRequest(long.Parse(Request_ID)))
                    throw new UnauthorizedAccessException();
                Record.RequestRefer_RequestType_Ref = long.Parse(Request_RequestType_Ref);
                Record.RequestRefer_Request_Ref = long.Parse(Request_ID);
                Req_RequestRefer.InsertReq_RequestRefer(ref Record);
                //درخواست
                Req_Request RRecord = Req_Request.SelectReq_Request(long.Parse(Request_ID));
                // Only the status changes to 3. Completion user and date keep whatever values they
                // had.
                RRecord.Request_RequestStatus_Ref = 3;
                Req_Request.UpdateReq_Request(RRecord);
                TempData["Message"] = "درخواست ارجاع داده شد";
            }
            catch (Exception Ex)
            {
                TempData["Error"] = Ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }
        #endregion
        #region Close
        /// <summary>
        /// بستن
        /// </summary>
        /// <param name="ID">شماره رکورد</param>
        [Authorize(Roles = "Branch")]
        public RedirectResult Close(long ID = 0, string returnUrl = "")
        {
            try
            {
                //شماره کاربر
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookie["UserID"]))
                        UserID = long.Parse(Cookie["UserID"]);
                }
                //درخواست
                Req_Request Record = Req_Request.SelectReq_Request(ID);                
                if (!IsBranchRequest(ID))
                    throw new UnauthorizedAccessException();
                // Status 5 is paired with the cookie's UserID and the current time.
                // CommentRegister and Reject clear these same two fields.
                Record.Request_RequestStatus_Ref = 5;
                Record.Request_CompletedUser_Ref = UserID;
                Record.Request_CompletedDate = DateTime.Now;
                Req_Request.UpdateReq_Request(Record);
                TempData["Message"] = "درخواست بسته شد";
            }
            catch (Exception Ex)
            {
                TempData["Error"] = Ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }
        #endregion
        #region Reject
        /// <summary>
        /// رد
        /// </summary>
        /// <param name="ID">شماره رکورد</param>
        [Authorize(Roles = "Branch")]
        public RedirectResult Reject(long ID = 0, string returnUrl = "")
        {
            try
            {
                //درخواست
                Req_Request Record = Req_Request.SelectReq_Request(ID);
                if (!IsBranchRequest(ID))
                    throw new UnauthorizedAccessException();
                // Status 6 is set and the completion fields are cleared. Unlike Close, the
                // cookie's UserID is not recorded.
                Record.Request_RequestStatus_Ref = 6;
                //آخرین اقدام گر
                Record.Request_CompletedUser_Ref = null;
                Record.Request_CompletedDate = null;
                Req_Request.UpdateReq_Request(Record);
                TempData["Message"] = "درخواست رد شد";
            }
            catch (Exception Ex)
            {
                TempData["Error"] = Ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }
        #endregion
        /// <summary>
        /// Reads BranchID from the cookie on every call and compares it with the stored request's
        /// Request_Branch_Ref. With no BranchID in the cookie, the comparison is against 0. The
        /// request is loaded here even when the caller has already loaded it.
        /// </summary>
        private bool IsBranchRequest(long ID)
        {
            long BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                    BranchID = long.Parse(Cookie["BranchID"]);
            }
            return Req_Request.SelectReq_Request(ID).Request_Branch_Ref == BranchID;
        }
        /// <summary>
        /// Url.IsLocalUrl returns false for an empty string and for absolute URLs to other hosts.
        /// In those cases the user is sent to the site root, so an empty returnUrl ends at "~/".
        /// </summary>
        private RedirectResult RedirectToLocal(string returnUrl)
        {
            if (Url.IsLocalUrl(returnUrl))
                return Redirect(returnUrl);
            return Redirect("~/");
        }
    }
}
