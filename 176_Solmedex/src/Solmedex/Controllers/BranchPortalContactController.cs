/*
 * Serves the inbox of contact messages for users in the Branch role. Index returns the page shell,
 * and Data fills it with one page of messages filtered by the company and branch IDs read from the
 * decrypted "Solmedex" cookie. Delete, Read and Register each act on a single message, and each
 * first loads the record and compares its branch reference with the cookie's branch ID, throwing
 * before any change if they differ. Errors are caught and reported through TempData["Error"], or
 * as the response text for Read, so every action still returns a result.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Net.Mail;
using Solmedex.Models;
using QuameTia;

namespace Solmedex.Controllers
{
    public class BranchPortalContactController : Controller
    {
        /// <summary>
        /// Rows per page, used both for the page count and for the page query so the two always
        /// agree.
        /// </summary>
        int pageSize = 10;

        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/BranchPortal/Contact/Index.cshtml");
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Data(int PageIndex = 1, string Type = "0")
        {
            List<Por_Contact> l = new List<Por_Contact>();
            // These defaults are set before the try block so the view still gets values when
            // parsing or querying fails.
            ViewBag.Type = Type;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                // A missing cookie or empty values leave these IDs at 0, and 0 is passed to the
                // queries as it is.
                long COMPID = 0;
                long BRANID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie _cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(_cookie["CompanyID"])) { COMPID = Int64.Parse(_cookie["CompanyID"]); }
                    if (!String.IsNullOrEmpty(_cookie["BranchID"])) { BRANID = Int64.Parse(_cookie["BranchID"]); }
                }

                int _pageIndex = PageIndex;
                // Type is parsed as a byte, so a non-numeric or out-of-range value throws, is
                // caught, and the view gets an empty list.
                int _pageCount = GlobalFunctions.GetPageCount(Por_Contact.SelectAllPor_ContactCount(COMPID, BRANID, Byte.Parse(Type)), pageSize);

                // The order of the two clamps matters: with 0 pages, this line sets the index to 0
                // and the next raises it to 1; with 3 pages and a request for page 7, the index
                // becomes 3.
                if (_pageIndex > _pageCount) { _pageIndex = _pageCount; }
                if (_pageIndex <= 0) { _pageIndex = 1; }

                l = Por_Contact.SelectAllPor_Contact(_pageIndex, pageSize, COMPID, BRANID, Byte.Parse(Type));

                ViewBag.PageCount = _pageCount;
                ViewBag.PageIndex = _pageIndex;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/BranchPortal/Contact/Data.cshtml", l);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // The access check comes before the delete, so a record whose branch differs from
                // the cookie's branch is never removed; the exception text goes to TempData.
                if (Por_Contact.SelectPor_Contact(ID).Contact_Branch_Ref != GetCookieBranchID()) throw new Exception("دسترسی مجاز نیست.");
                Por_Contact.DeletePor_Contact(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // The redirect follows returnUrl only when it is local and falls back to Index
            // otherwise.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Index"));
        }

        [Authorize(Roles = "Branch")]
        public ContentResult Read(long ID = 0)
        {
            // The caller receives "1" on success; on failure the exception message replaces it.
            string txtMessage = "1";
            try
            {
                if (Por_Contact.SelectPor_Contact(ID).Contact_Branch_Ref != GetCookieBranchID()) throw new Exception("دسترسی مجاز نیست.");
                // A new object carries only the ID and the read flag into the read-status update.
                Por_Contact _l = new Por_Contact();
                _l.Contact_ID = ID;
                _l.Contact_Read = true;
                Por_Contact.UpdatePor_Contact_Read(_l);
            }
            catch (Exception ex)
            {
                txtMessage = ex.Message;
            }
            return Content(txtMessage);
        }

        [Authorize(Roles = "Branch")]
        [ValidateInput(false)]
        public RedirectResult Register(string Contact_ID="0", string Contact_AnswerText = "", string returnUrl = "")
        {
            try
            {
                // A non-numeric Contact_ID throws in Int64.Parse, and the error is reported
                // through TempData.
                Por_Contact _l = Por_Contact.SelectPor_Contact(Int64.Parse(Contact_ID));
                if (_l.Contact_Branch_Ref != GetCookieBranchID()) throw new Exception("دسترسی مجاز نیست.");
                // When either the stored email or the answer is empty, nothing is sent or saved
                // and no message is set.
                if (!String.IsNullOrEmpty(_l.Contact_Email) && !String.IsNullOrEmpty(Contact_AnswerText))
                {
                    MailMessage _message = new MailMessage();
                    _message.IsBodyHtml = true;
                    _message.Body = Contact_AnswerText;
                    _message.Subject = "پاسخ: " + _l.Contact_Subject;
                    _message.To.Add(new MailAddress(_l.Contact_Email));

                    // The parameterless SmtpClient takes its host and sender settings from the
                    // application configuration.
                    SmtpClient _smtpClient = new SmtpClient();
                    _smtpClient.Send(_message);

                    // The answer is stored only after Send returns, so a failed send leaves the
                    // record unanswered.
                    _l.Contact_AnswerText = Contact_AnswerText;
                    _l.Contact_AnswerDate = DateTime.Now;
                    Por_Contact.UpdatePor_Contact_Answer(_l);

                    TempData["Message"] = "پاسخ فرستاده شد.";

                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Index"));
        }

        /// <summary>
        /// Returns 0 when the cookie or its BranchID value is missing.
        /// </summary>
        private long GetCookieBranchID()
        {
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    return long.Parse(cookie["BranchID"]);
            }
            return 0;
        }
    }
}
