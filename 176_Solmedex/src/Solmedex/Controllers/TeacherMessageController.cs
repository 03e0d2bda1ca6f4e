/*
 * Serves a teacher's messaging pages: a folder listed one page at a time, a message opened with
 * its reply chain, composing, sending with uploaded or forwarded attachments, and deleting.
 * Actions that need the current user decrypt the SolmedexPortal cookie to get customer, branch and
 * company IDs, then look up that customer's user Guid, which message rows hold as recipient and
 * sender. A send writes one Pub_Message, then file and attachment rows, then one Pub_MessageUser
 * inbox row per recipient; Show, New and Delete later read those rows back by MessageUser_ID. The
 * data actions catch exceptions into TempData["Error"] and still return their view or redirect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.IO;
using QuameTia;

namespace Solmedex.Controllers
{
    public class TeacherMessageController : Controller
    {
        /// <summary>
        /// Only passes the folder and page number to the view; the message list itself is built by
        /// Data.
        /// </summary>
        [Authorize(Roles = "Teacher")]
        public ActionResult Index(byte ID = (byte)Folders.Inbox, int PageIndex = 1)
        {
            ViewBag.Folder = ID;
            ViewBag.PageIndex = PageIndex;

            return PartialView("~/Views/Teacher/Message/Index.cshtml");
        }

        [Authorize(Roles = "Teacher")]
        public PartialViewResult Data(byte ID = (byte)Folders.Inbox, int PageIndex = 1)
        {
            // These defaults are what the view receives if anything below throws: an empty list,
            // no selected message and zero pages.
            List<Pub_MessageUser> resultList = new List<Pub_MessageUser>();
            ViewBag.Folder = ID;
            ViewBag.MessageUserID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                long Customer_ID = 0, Branch_ID = 0, Company_ID = 0;

                // A missing cookie or a missing key leaves that ID at 0, and the lookups below
                // then run with 0.
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(myCookie["Customer_ID"]))
                        Customer_ID = long.Parse(myCookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(myCookie["Branch_ID"]))
                        Branch_ID = long.Parse(myCookie["Branch_ID"]);
                    if (!string.IsNullOrEmpty(myCookie["Company_ID"]))
                        Company_ID = long.Parse(myCookie["Company_ID"]);
                }

                // The customer's Customer_UserID is the Guid that the message queries filter on,
                // so it must be loaded before counting or paging.
                Pub_Customer customer = Pub_Customer.SelectPub_Customer(string.Empty, Company_ID, Customer_ID);

                int pageSize = 10;
                // The folder's message count becomes a page count at 10 per page, and PageIndex is
                // then clamped into range.
                int PageCount = QuameTia.GlobalFunctions.GetPageCount(Pub_MessageUser.SelectAllPub_MessageUserCount(customer.Customer_UserID, ID, Company_ID), pageSize);
                // If GetPageCount returns 3 and PageIndex is 5, it becomes 3; if it returns 0
                // because the folder is empty, PageIndex drops to 0 and the next check raises it
                // back to 1.
                if (PageIndex > PageCount) PageIndex = PageCount;
                if (PageIndex <= 0) PageIndex = 1;

                resultList = Pub_MessageUser.SelectAllPub_MessageUser(PageIndex, pageSize, customer.Customer_UserID, ID, Company_ID);

                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = PageIndex;

                // The first row's ID is handed to the view, or 0 when the page is empty.
                ViewBag.MessageUserID = resultList.Count > 0 ? resultList.First().MessageUser_ID : 0L;
            }
            catch (Exception ex)
            {
                // Only the message text is kept; the partial still renders with whatever list was
                // built so far.
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Teacher/Message/Data.cshtml", resultList);
        }

        /// <summary>
        /// Opens one recipient row and walks its reply chain, marking each unread message read and
        /// gathering all attachments and recipients into a single model.
        /// </summary>
        [Authorize(Roles = "Teacher")]
        public PartialViewResult Show(long ID = 0)
        {
            ShowMessageModel model = new ShowMessageModel();
            ViewBag.UserID = 0;

            try
            {
                long Customer_ID = 0, Company_ID = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(myCookie["Customer_ID"]))
                        Customer_ID = long.Parse(myCookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(myCookie["Company_ID"]))
                        Company_ID = long.Parse(myCookie["Company_ID"]);
                }

                Pub_MessageUser result = Pub_MessageUser.SelectPub_MessageUser(ID);

                Guid Owner = Pub_Customer.SelectPub_Customer(string.Empty, Company_ID, Customer_ID).Customer_UserID;
                // Access is allowed when the current user is either the recipient of this row or
                // the sender of its message.
                if (result.MessageUser_UserID != Owner && result.Message_UserID != Owner)
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");

                // Unread messages are marked read in the store only when they are opened here.
                if (!result.MessageUser_IsRead)
                    Pub_MessageUser.SetMessageRead(result.MessageUser_ID, true);

                model.MessageList.Add(result);
                model.AttachmentList = Pub_MessageAttachment.SelectAllPub_MessageAttachment(result.MessageUser_Message_Ref);
                model.RecipientList = Pub_MessageRecipient.SelectAllPub_MessageRecipient(result.MessageUser_Message_Ref);

                // Each MessageUser_ReplyTo holds another MessageUser_ID, so the loop follows the
                // chain back until it reaches a message with no ReplyTo.
                while (result.MessageUser_ReplyTo != null)
                {
                    result = Pub_MessageUser.SelectPub_MessageUser(result.MessageUser_ReplyTo.Value);
                    if (!result.MessageUser_IsRead)
                        Pub_MessageUser.SetMessageRead(result.MessageUser_ID, true);
                    model.MessageList.Add(result);
                    // Concat followed by ToList builds new lists, so attachments and recipients
                    // from every message in the chain add up rather than replace each other.
                    model.AttachmentList = model.AttachmentList.Concat(Pub_MessageAttachment.SelectAllPub_MessageAttachment(result.MessageUser_Message_Ref)).ToList();
                    model.RecipientList = model.RecipientList.Concat(Pub_MessageRecipient.SelectAllPub_MessageRecipient(result.MessageUser_Message_Ref)).ToList();
                }
                // The comparison returns 1 when m1 is older, so the list ends up newest first;
                // equal dates return 0.
                model.MessageList.Sort(delegate(Pub_MessageUser m1, Pub_MessageUser m2)
                {
                    int t = 0;

                    if (m1.Message_Date < m2.Message_Date) t = 1;
                    else if (m1.Message_Date > m2.Message_Date) t = -1;

                    return t;
                });

                // The viewer's Guid goes to the view, for example to tell the user's own messages
                // from others'.
                Pub_Customer customer = Pub_Customer.SelectPub_Customer(string.Empty, Company_ID, Customer_ID);
                ViewBag.UserID = customer.Customer_UserID;

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Teacher/Message/Show.cshtml", model);
        }

        /// <summary>
        /// Builds the compose form; Forward is a Pub_Message ID that seeds subject and body, and
        /// Reply is a Pub_MessageUser ID that seeds subject and recipient.
        /// </summary>
        [Authorize(Roles = "Teacher")]
        public ActionResult New(long Reply = 0, long Forward = 0)
        {
            List<Classes> resultList = new List<Classes>();

            ViewBag.Reply = Reply;
            ViewBag.Forward = Forward;
            ViewBag.Subject = "";
            ViewBag.Body = "";
            ViewBag.Recipients = "";
            ViewBag.RecipientName = "";

            try
            {
                long Customer_ID = 0, Branch_ID = 0, Company_ID = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(myCookie["Customer_ID"]))
                        Customer_ID = long.Parse(myCookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(myCookie["Branch_ID"]))
                        Branch_ID = long.Parse(myCookie["Branch_ID"]);
                    if (!string.IsNullOrEmpty(myCookie["Company_ID"]))
                        Company_ID = long.Parse(myCookie["Company_ID"]);
                }

                int PageCount = 0;

                // Page 1 with int.MaxValue as the page size loads all classes matching this
                // company, branch and customer in one call.
                resultList = Classes.SelectAllClasses(1, int.MaxValue, ref PageCount, Company_ID, null, Branch_ID, null, null, null, null, null, Customer_ID, null, false, false, null, null);

                // The forwarded message's subject gets a fixed prefix, and its body is copied as
                // it is.
                if (Forward > 0)
                {
                    Pub_Message message = Pub_Message.SelectPub_Message(Forward);
                    ViewBag.Subject = "ارسال: " + message.Message_Subject;
                    ViewBag.Body = message.Message_Body;
                }

                // A reply goes back to the original sender only, and it passes the same owner
                // check as Show.
                if (Reply > 0)
                {
                    Pub_MessageUser message = Pub_MessageUser.SelectPub_MessageUser(Reply);
                    Guid Owner = Pub_Customer.SelectPub_Customer(string.Empty, Company_ID, Customer_ID).Customer_UserID;
                    if (message.MessageUser_UserID != Owner && message.Message_UserID != Owner)
                        throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                    ViewBag.Subject = "پاسخ: " + message.Message_Subject;
                    ViewBag.Recipients = message.Message_UserID.ToString();

                    // A User_ID of 0 means no Pub_User was found for the sender Guid, so the
                    // customer table is tried next; if neither matches, RecipientName stays empty.
                    Pub_User user = Pub_User.SelectPub_User(null, message.Message_UserID);

                    if (user.User_ID == 0)
                    {
                        Pub_Customer customer = Pub_Customer.SelectPub_Customer(string.Empty, Company_ID, null, message.Message_UserID);

                        if (customer.Customer_ID > 0)
                            ViewBag.RecipientName = customer.Customer_FName + ' ' + customer.Customer_LName;
                    }
                    else
                    {
                        ViewBag.RecipientName = user.User_FName + ' ' + user.User_LName;
                    }
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Teacher/Message/New.cshtml", resultList);
        }

        /// <summary>
        /// Loads every registration for the given ID in one call, using page 1 with int.MaxValue
        /// rows.
        /// </summary>
        [Authorize(Roles = "Teacher")]
        public PartialViewResult Registrations(long ID = 0)
        {
            List<Registration> resultList = new List<Registration>();
            try
            {
                resultList = Registration.SelectAllRegistration(1, int.MaxValue, null, ID, true, false);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Teacher/Message/Registrations.cshtml", resultList);
        }

        /// <summary>
        /// Handles the send: Recipients is a comma-separated list of user Guids, Reply is the
        /// Pub_MessageUser being answered, and Forward is the Pub_Message whose attachments are
        /// reused.
        /// </summary>
        [Authorize(Roles = "Teacher")]
        public RedirectResult Register(long Forward = 0, long Reply = 0, string Message_Subject = "", string Message_Body = "", string Recipients = "")
        {
            try
            {
                long Customer_ID = 0, Branch_ID = 0, Company_ID = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(myCookie["Customer_ID"]))
                        Customer_ID = long.Parse(myCookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(myCookie["Branch_ID"]))
                        Branch_ID = long.Parse(myCookie["Branch_ID"]);
                    if (!string.IsNullOrEmpty(myCookie["Company_ID"]))
                        Company_ID = long.Parse(myCookie["Company_ID"]);
                }
                // Starts as an empty string so that rejected-file notes can be appended with +=
                // below.
                TempData["Error"] = "";

                if (string.IsNullOrEmpty(Recipients))
                {
                    TempData["Error"] = "گیرنده را مشخص کنید";
                }
                else
                {
                    // The message is inserted before anything else, because the attachment and
                    // recipient rows read message.Message_ID after InsertPub_MessageFile and
                    // InsertPub_Message fill it in through ref.
                    Pub_Message message = new Pub_Message();
                    message.Message_Body = Message_Body;
                    message.Message_Company_Ref = Company_ID;
                    message.Message_Date = DateTime.Now;
                    message.Message_Subject = Message_Subject;
                    message.Message_UserID = Pub_Customer.SelectPub_Customer(string.Empty, Company_ID, Customer_ID).Customer_UserID;
                    Pub_Message.InsertPub_Message(ref message);

                    // The counter goes up only for accepted files, so two files saved in the same
                    // millisecond still get different names.
                    int fileCounter = 0;
                    for (int i = 0; i < Request.Files.Count; i++)
                    {
                        HttpPostedFileBase file = Request.Files[i] as HttpPostedFileBase;

                        if (file.ContentLength > 0)
                        {
                            // The extension is lowercased only for the allowed-list check; a
                            // rejected file is noted and skipped, and the send carries on.
                            string xFileType = Path.GetExtension(file.FileName).ToLower();
                            if (!GlobalFunctions.AllowedMessageFileExtension.Contains(xFileType))
                                TempData["Error"] += file.FileName + ": " + "فایل غیر مجاز" + "\n";
                            else
                            {
                                // Files go into a year/month/day folder under /Files, with
                                // two-digit month and day, created on first use.
                                string datePath = System.DateTime.Now.Year + "/" + System.DateTime.Now.Month.ToString("00") + "/" + System.DateTime.Now.Day.ToString("00");
                                string filePath = "/Files/" + datePath;

                                if (!Directory.Exists(Server.MapPath(filePath)))
                                {
                                    Directory.CreateDirectory(Server.MapPath(filePath));
                                }

                                fileCounter++;

                                // The name is a time of day plus the counter; the second accepted
                                // file at 14:05:09.123 becomes Message140509123002 with the
                                // uploaded file's original extension.
                                string fileName = "Message" + System.DateTime.Now.Hour.ToString("00")
                                                               + System.DateTime.Now.Minute.ToString("00")
                                                               + System.DateTime.Now.Second.ToString("00")
                                                               + System.DateTime.Now.Millisecond.ToString("000")
                                                               + fileCounter.ToString("000")
                                                               + Path.GetExtension(file.FileName);

                                file.SaveAs(Server.MapPath(filePath + "/" + fileName));

                                // The stored name is relative to /Files and includes the date
                                // folders.
                                fileName = datePath + "/" + fileName;

                                Pub_MessageFile fileMessage = new Pub_MessageFile();
                                fileMessage.MessageFile_Company_Ref = Company_ID;
                                fileMessage.MessageFile_FileName = fileName;
                                fileMessage.MessageFile_Size = file.ContentLength;
                                // A file row is inserted first, and then an attachment row links
                                // its new MessageFile_ID to this message.
                                Pub_MessageFile.InsertPub_MessageFile(ref fileMessage);

                                Pub_MessageAttachment messageAttachment = new Pub_MessageAttachment();
                                messageAttachment.MessageAttachment_MessageFile_Ref = fileMessage.MessageFile_ID;
                                messageAttachment.MessageAttachment_Messgae_Ref = message.Message_ID;
                                Pub_MessageAttachment.InsertPub_MessageAttachment(ref messageAttachment);
                            }
                        }
                    }

                    // Forwarding links the existing file rows to the new message; no file is
                    // copied on disk.
                    if (Forward > 0)
                    {
                        List<Pub_MessageAttachment> list = Pub_MessageAttachment.SelectAllPub_MessageAttachment(Forward);
                        foreach (var item in list)
                        {
                            Pub_MessageAttachment messageAttachment=new Pub_MessageAttachment();
                            messageAttachment.MessageAttachment_MessageFile_Ref = item.MessageAttachment_MessageFile_Ref;
                            messageAttachment.MessageAttachment_Messgae_Ref = message.Message_ID;
                            Pub_MessageAttachment.InsertPub_MessageAttachment(ref messageAttachment);
                        }
                    }

                    // Each comma-separated entry becomes its own inbox row, all pointing at the
                    // same message.
                    string[] recipients = Recipients.Split(',');

                    foreach (string recipient in recipients)
                    {
                        Pub_MessageUser messageUser = new Pub_MessageUser();
                        messageUser.MessageUser_Branch_Ref = Branch_ID;
                        messageUser.MessageUser_Company_Ref = Company_ID;
                        messageUser.MessageUser_Folder = (byte)Folders.Inbox;
                        messageUser.MessageUser_IsRead = false;
                        messageUser.MessageUser_Message_Ref = message.Message_ID;
                        // Guid.Parse throws on an entry that is not a Guid; the catch then stores
                        // that error, and any rows inserted before it remain.
                        messageUser.MessageUser_UserID = Guid.Parse(recipient);
                        messageUser.MessageUser_ReplyTo = null;

                        // Every recipient row of a reply points to the same answered row, which is
                        // the link Show's loop follows.
                        if (Reply > 0) messageUser.MessageUser_ReplyTo = Reply;

                        Pub_MessageUser.InsertPub_MessageUser(ref messageUser);
                    }
                    // If no file was rejected the empty string is cleared to null, so the view
                    // shows no error while the success message is still set.
                    if (string.IsNullOrEmpty(TempData["Error"].ToString()))
                        TempData["Error"] = null;

                    TempData["Message"] = "پیام فرستاده شد";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // Whatever the outcome, the user is sent to the SentItems folder, and the result is
            // shown from TempData.
            return Redirect("/Teacher/Message/" + (byte)Folders.SentItems);
        }

        /// <summary>
        /// Deletes one recipient row after the same owner check used by Show; the post must carry
        /// an anti-forgery token.
        /// </summary>
        [Authorize(Roles = "Teacher")]
        [HttpPost, ValidateAntiForgeryToken]
        public RedirectResult Delete(long ID = 0, string returnUrl="")
        {
            try
            {
                long Customer_ID = 0, Company_ID = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(myCookie["Customer_ID"]))
                        Customer_ID = long.Parse(myCookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(myCookie["Company_ID"]))
                        Company_ID = long.Parse(myCookie["Company_ID"]);
                }

                Guid Owner = Pub_Customer.SelectPub_Customer(string.Empty, Company_ID, Customer_ID).Customer_UserID;
                Pub_MessageUser message = Pub_MessageUser.SelectPub_MessageUser(ID);
                // The current user must be the row's recipient or its message's sender; otherwise
                // the exception text is stored and nothing is deleted.
                if (message.MessageUser_UserID != Owner && message.Message_UserID != Owner)
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                Pub_MessageUser.DeletePub_MessageUser(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // Only a local returnUrl is followed; an empty or off-site value sends the user to the
            // site root.
            if (!Url.IsLocalUrl(returnUrl))
                return Redirect("~/");

            return Redirect(returnUrl);
        }
    }
}
