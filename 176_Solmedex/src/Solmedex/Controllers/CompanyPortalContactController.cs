/*
 * Manages the contact messages that reach a company in its portal. Data pages the messages for the
 * company taken from the "Solmedex" cookie, filtered by Type. Read marks one message as read and
 * returns "1", or the error text, as plain content. Register emails an HTML answer to the sender
 * and then stores it. Delete removes a message. Register and Delete report through TempData and
 * redirect to a local URL.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace Solmedex.Controllers
{
    public class CompanyPortalContactController : Controller
    {
        private int pageSize = 10;

        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            return View("~/Views/CompanyPortal/Contact/Index.cshtml");
        }

        [Authorize(Roles = "Company")]
        public ActionResult Data(int PageIndex = 1,string Type="0")
        {
            List<QuameTia.Por_Contact> result = new List<QuameTia.Por_Contact>();
            // Type is parsed as a byte for both the count and the page query. A non-numeric value
            // or one above 255 throws, and the catch leaves an empty list.
            ViewBag.Type = Type;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(myCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(myCookie["CompanyID"]);
                    }
                }
                int CurrentPageIndex = PageIndex;
                int PageCount = QuameTia.GlobalFunctions.GetPageCount(QuameTia.Por_Contact.SelectAllPor_ContactCount(CompanyID,null,byte.Parse(Type)), pageSize);
                // The clamp works as in the certificate list: a page past the end drops to the
                // last page, and an empty result still shows page 1.
                if (CurrentPageIndex > PageCount)
                {
                    CurrentPageIndex = PageCount;
                }
                if (CurrentPageIndex <= 0)
                {
                    CurrentPageIndex = 1;
                }
                result = QuameTia.Por_Contact.SelectAllPor_Contact(CurrentPageIndex, pageSize, CompanyID,null,byte.Parse(Type));
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = CurrentPageIndex;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/CompanyPortal/Contact/Data.cshtml",result);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                QuameTia.Por_Contact.DeletePor_Contact(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(LocalUrl(returnUrl));
        }

        [Authorize(Roles = "Company")]
        public ContentResult Read(long ID = 0)
        {
            // "1" signals success to the caller. Any exception message replaces it as the response
            // body.
            string Status = "1";
            try
            {
                // The object carries only the ID and the read flag that the read-update call uses.
                QuameTia.Por_Contact.UpdatePor_Contact_Read(new QuameTia.Por_Contact(){Contact_ID=ID,Contact_Read=true});
            }
            catch (Exception ex)
            {
                Status = ex.Message;
            }
            return Content(Status);
        }

        /// <summary>
        /// Request validation is turned off so that HTML in Contact_AnswerText can be posted; it is
        /// sent as the HTML mail body.
        /// </summary>
        [ValidateInput(false)]
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string Contact_ID="0",string Contact_AnswerText="",string returnUrl="")
        {
            try
            {
                QuameTia.Por_Contact item = QuameTia.Por_Contact.SelectPor_Contact(long.Parse(Contact_ID));
                // When the message has no email or the answer is empty, nothing is sent and no
                // message is set, but the redirect still happens.
                if (!String.IsNullOrEmpty(item.Contact_Email) && !String.IsNullOrEmpty(Contact_AnswerText))
                {
                        System.Net.Mail.MailMessage Message = new System.Net.Mail.MailMessage();
                        Message.IsBodyHtml = true;
                        Message.Body = Contact_AnswerText;
                        Message.Subject = "پاسخ: " + item.Contact_Subject;
                        Message.To.Add(new System.Net.Mail.MailAddress(item.Contact_Email));
                        // The parameterless SmtpClient reads the host and other settings from the
                        // application's mail configuration. The message sets no From address.
                        System.Net.Mail.SmtpClient SMTP = new System.Net.Mail.SmtpClient();
                        SMTP.Send(Message);

                        // The answer and date are saved only after Send returns. If Send throws,
                        // the catch runs and the record stays unanswered.
                        item.Contact_AnswerText = Contact_AnswerText;
                        item.Contact_AnswerDate = DateTime.Now;
                        QuameTia.Por_Contact.UpdatePor_Contact_Answer(item);
                        TempData["Message"] = "پاسخ فرستاده شد.";
                    
                    
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(LocalUrl(returnUrl));
        }

        /// <summary>
        /// A returnUrl that is empty or not local falls back to Index.
        /// </summary>
        private string LocalUrl(string returnUrl)
        {
            return Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Index");
        }
    }
}
