/*
 * Serves a student's message pages: folder listing, paged folder data, reading a message thread,
 * composing, sending, deleting and listing a class's teachers. Every action except Index and
 * Teacher first decrypts the SolmedexPortal cookie into customer, branch and company ids, with
 * each missing id left at 0. It then resolves the customer's user Guid and uses it to filter
 * folders or to check that the caller sent or received the message. Exceptions are caught and
 * their text is stored in TempData["Error"], so each action still returns its view or redirect,
 * usually with an empty or partly filled model. Sending in Register writes the message first, then
 * its uploaded and forwarded attachments, then one inbox row per recipient, because the later rows
 * need the new message id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.Mvc;
using QuameTia;
using System.IO;

namespace Solmedex.Controllers
{
    public class StudentMessageController : Controller
    {

        /// <summary>
        /// Loads no messages itself; it only passes the folder and requested page to the shell view
        /// through ViewBag.
        /// </summary>
        [Authorize(Roles = "Student")]
        public ActionResult Index(byte ID = (byte)Folders.Inbox, int PageIndex = 1)
        {
            // ID is a folder number, defaulting to the Inbox value of Folders.
            ViewBag.Folder = ID;
            ViewBag.PageIndex = PageIndex;
            return PartialView("~/Views/Student/Message/Index.cshtml");
        }

        [Authorize(Roles = "Student")]
        public PartialViewResult Data(byte ID = (byte)Folders.Inbox, int PageIndex = 1)
        {
            // These defaults are what the view receives if anything below throws: an empty list,
            // page count 0 and message id 0.
            List<Pub_MessageUser> MessageUserList = new List<Pub_MessageUser>();
            ViewBag.Folder = ID;
            ViewBag.MessageUserID = 0;

            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long customerid = 0;
                long branchid = 0;
                long companyid = 0;

                // Without the cookie all three ids stay 0, and the customer lookup below runs with
                // those zeros.
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie SolmedexPortalCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(SolmedexPortalCookie["Customer_ID"]))
                    {
                        // long.Parse throws on a non-numeric cookie value, and the catch below
                        // turns that into TempData["Error"].
                        customerid = long.Parse(SolmedexPortalCookie["Customer_ID"]);
                    }
                    if (!string.IsNullOrEmpty(SolmedexPortalCookie["Branch_ID"]))
                    {
                        branchid = long.Parse(SolmedexPortalCookie["Branch_ID"]);
                    }
                    if (!string.IsNullOrEmpty(SolmedexPortalCookie["Company_ID"]))
                    {
                        companyid = long.Parse(SolmedexPortalCookie["Company_ID"]);
                    }
                }
                Pub_Customer Customer = Pub_Customer.SelectPub_Customer(string.Empty, companyid, customerid, null);
                int pageSize = 10;
                int pageIndex = PageIndex;
                // Counts the caller's rows in this folder for the company and converts that count
                // into pages of 10 with GetPageCount.
                int maximumRows = GlobalFunctions.GetPageCount(Pub_MessageUser.SelectAllPub_MessageUserCount(Customer.Customer_UserID, ID, companyid, null, null), pageSize);
                // Clamps the requested page. If GetPageCount returns 3 and PageIndex is 5, page 3
                // is loaded. If it returns 0 because the folder is empty, pageIndex first becomes
                // 0 and then 1 through the next check.
                if (pageIndex > maximumRows)
                {
                    pageIndex = maximumRows;
                }
                // Also catches negative or zero PageIndex values from the query string.
                if (pageIndex <= 0)
                    pageIndex = 1;

                MessageUserList = Pub_MessageUser.SelectAllPub_MessageUser(pageIndex, pageSize, Customer.Customer_UserID, ID, companyid, null, null);
                ViewBag.PageCount = maximumRows;
                ViewBag.PageIndex = pageIndex;
                // Holds the first row's MessageUser_ID, or 0 when the page is empty, so the view
                // gets an id even with no messages.
                ViewBag.MessageUserID = MessageUserList.Count > 0 ? MessageUserList.First().MessageUser_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Student/Message/Data.cshtml", MessageUserList);
        }

        /// <summary>
        /// ID is a MessageUser row id, meaning one user's copy of a message, not a Pub_Message id.
        /// </summary>
        [Authorize(Roles = "Student")]
        public PartialViewResult Show(long ID = 0)
        {
            // Stays 0 if the ownership check fails or any lookup throws.
            ViewBag.UserID = 0;
            ShowMessageModel ShowMessage = new ShowMessageModel();
            try
            {
                long customerid = 0;
                long companyid = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie SolmedexPortalCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(SolmedexPortalCookie["Customer_ID"]))
                    {
                        customerid = long.Parse(SolmedexPortalCookie["Customer_ID"]);
                    }
                    if (!string.IsNullOrEmpty(SolmedexPortalCookie["Company_ID"]))
                    {
                        companyid = long.Parse(SolmedexPortalCookie["Company_ID"]);
                    }
                }
                Pub_MessageUser MessageUser = Pub_MessageUser.SelectPub_MessageUser(ID);
                Pub_Customer Customer = Pub_Customer.SelectPub_Customer(string.Empty, companyid, customerid, null);
                // The caller may open the row only as its recipient (MessageUser_UserID) or as the
                // message's sender (Message_UserID). Any other caller gets an exception that lands
                // in TempData["Error"], and the view gets an empty model.
                if (MessageUser.MessageUser_UserID != Customer.Customer_UserID && MessageUser.Message_UserID != Customer.Customer_UserID)
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                ViewBag.UserID = Customer.Customer_UserID;

                // Opening a message marks it read, and the same is done below for each earlier
                // message in the chain.
                if (!MessageUser.MessageUser_IsRead)
                {
                    Pub_MessageUser.SetMessageRead(MessageUser.MessageUser_ID, true);
                }
                ShowMessage.MessageList.Add(MessageUser);
                // Attachments and recipients are looked up by the underlying message id
                // (MessageUser_Message_Ref), not by the row id.
                ShowMessage.AttachmentList = Pub_MessageAttachment.SelectAllPub_MessageAttachment(MessageUser.MessageUser_Message_Ref);
                ShowMessage.RecipientList = Pub_MessageRecipient.SelectAllPub_MessageRecipient(MessageUser.MessageUser_Message_Ref);

                // Follows MessageUser_ReplyTo links back through the conversation. Each link is a
                // MessageUser id, as stored by Register, and the loop ends at the first row whose
                // ReplyTo is null.
                while (MessageUser.MessageUser_ReplyTo != null)
                {
                    MessageUser = Pub_MessageUser.SelectPub_MessageUser((long)MessageUser.MessageUser_ReplyTo);
                    if (!MessageUser.MessageUser_IsRead)
                    {
                        Pub_MessageUser.SetMessageRead(MessageUser.MessageUser_ID, true);
                    }
                    ShowMessage.MessageList.Add(MessageUser);
                    // Attachments and recipients from every message in the chain are appended into
                    // one flat list. Nothing here removes repeats, so a person who is on several
                    // messages appears once per message.
                    ShowMessage.AttachmentList = ShowMessage.AttachmentList.Concat(Pub_MessageAttachment.SelectAllPub_MessageAttachment(MessageUser.MessageUser_Message_Ref)).ToList();
                    ShowMessage.RecipientList = ShowMessage.RecipientList.Concat(Pub_MessageRecipient.SelectAllPub_MessageRecipient(MessageUser.MessageUser_Message_Ref)).ToList();
                }

                // The comparer returns 1 when m1 is older and -1 when it is newer, which puts the
                // newest message first. For example, dates 10:00, 12:00 and 11:00 come out as
                // 12:00, 11:00, 10:00. Equal dates compare as 0, and List.Sort does not promise to
                // keep their order.
                ShowMessage.MessageList.Sort(delegate(Pub_MessageUser m1, Pub_MessageUser m2)
                {
                    int result = 0;
                    if (m1.Message_Date < m2.Message_Date)
                    {
                        result = 1;
                    }
                    else if (m1.Message_Date > m2.Message_Date)
                    {
                        result = -1;
                    }

                    return result;
                });



            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Student/Message/Show.cshtml", ShowMessage);
        }

        /// <summary>
        /// Prepares the compose form. Reply is a MessageUser id and Forward is a Pub_Message id,
        /// and 0 means the option is not used.
        /// </summary>
        [Authorize(Roles = "Student")]
        public ActionResult New(long Reply = 0, long Forward = 0)
        {
            // Empty string defaults mean a plain new message shows a blank form. On error they
            // also keep whatever was set before the exception.
            List<Registration> RegistrationList = new List<Registration>();
            ViewBag.Reply = Reply;
            ViewBag.Forward = Forward;
            ViewBag.Subject = "";
            ViewBag.Body = "";
            ViewBag.Recipients = "";
            ViewBag.RecipientName = "";
            try
            {
                long customerid = 0;
                long branchid = 0;
                long companyid = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie SolmedexPortalCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(SolmedexPortalCookie["Customer_ID"]))
                    {
                        customerid = long.Parse(SolmedexPortalCookie["Customer_ID"]);
                    }
                    if (!string.IsNullOrEmpty(SolmedexPortalCookie["Branch_ID"]))
                    {
                        branchid = long.Parse(SolmedexPortalCookie["Branch_ID"]);
                    }
                    if (!string.IsNullOrEmpty(SolmedexPortalCookie["Company_ID"]))
                    {
                        companyid = long.Parse(SolmedexPortalCookie["Company_ID"]);
                    }
                }

                // Loads all of the customer's registrations in this branch as one page (page 1,
                // size int.MaxValue) to serve as the view model.
                RegistrationList = Registration.SelectAllRegistration(1, int.MaxValue, null, null, true, null, null, customerid, null, null, null, null, null, null, branchid, null, null, null);

                // Forwarding copies the subject, with a localized prefix, and the body. Forwarded
                // attachments are added later by Register from the same Forward id.
                if (Forward != 0)
                {
                    Pub_Message Message = Pub_Message.SelectPub_Message(Forward);
                    ViewBag.Subject = "ارسال: " + Message.Message_Subject;
                    ViewBag.Body = Message.Message_Body;
                }

                if (Reply != 0)
                {
                    Pub_MessageUser MessageUser = Pub_MessageUser.SelectPub_MessageUser(Reply);
                    Guid Owner = Pub_Customer.SelectPub_Customer(string.Empty, companyid, customerid, null).Customer_UserID;
                    // Same rule as in Show: replying needs the caller to be the row's recipient or
                    // the message's sender.
                    if (MessageUser.MessageUser_UserID != Owner && MessageUser.Message_UserID != Owner)
                        throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                    ViewBag.Subject = "پاسخ: " + MessageUser.Message_Subject;
                    // The reply goes to the original sender, and the recipient field holds that
                    // user's Guid as text, the format Register parses.
                    ViewBag.Recipients = MessageUser.Message_UserID.ToString();
                    Pub_User User = Pub_User.SelectPub_User(null, MessageUser.Message_UserID);
                    // A User_ID of 0 means no Pub_User was found for the Guid, so a customer with
                    // that Guid is tried next. If neither exists, RecipientName stays empty.
                    if (User.User_ID == 0)
                    {
                        Pub_Customer Customer = Pub_Customer.SelectPub_Customer(string.Empty, companyid, null, MessageUser.Message_UserID);
                        if (Customer.Customer_ID != 0)
                        {
                            ViewBag.RecipientName = Customer.Customer_FName + " " + Customer.Customer_LName;
                        }
                    }
                    else
                    {
                        ViewBag.RecipientName = User.User_FName + " " + User.User_LName;
                    }
                }


            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Student/Message/New.cshtml", RegistrationList);
        }

        /// <summary>
        /// Recipients is a comma-separated list of user Guids, Reply becomes each new row's
        /// ReplyTo, and Forward names the message whose attachments are copied.
        /// </summary>
        [Authorize(Roles = "Student")]
        public RedirectResult Register(long Forward = 0, long Reply = 0, string Message_Subject = "", string Message_Body = "", string Recipients = "")
        {
            try
            {
                long customerid = 0;
                long branchid = 0;
                long companyid = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie SolmedexPortalCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(SolmedexPortalCookie["Customer_ID"]))
                    {
                        customerid = long.Parse(SolmedexPortalCookie["Customer_ID"]);
                    }
                    if (!string.IsNullOrEmpty(SolmedexPortalCookie["Branch_ID"]))
                    {
                        branchid = long.Parse(SolmedexPortalCookie["Branch_ID"]);
                    }
                    if (!string.IsNullOrEmpty(SolmedexPortalCookie["Company_ID"]))
                    {
                        companyid = long.Parse(SolmedexPortalCookie["Company_ID"]);
                    }
                }
                // Starting from an empty string lets the loop below append per-file errors with
                // +=. It also keeps the ToString call near the end from hitting null.
                TempData["Error"] = "";
                if (string.IsNullOrEmpty(Recipients))
                {
                    // With no recipients nothing is written and no success message is set, but the
                    // redirect to Sent Items still happens.
                    TempData["Error"] = "گیرنده را مشخص کنید";
                }
                else
                {
                    Pub_Message Message = new Pub_Message();
                    Message.Message_Body = Message_Body;
                    Message.Message_Company_Ref = companyid;
                    Message.Message_Date = DateTime.Now;
                    Message.Message_Subject = Message_Subject;
                    // The sender is stored as the customer's user Guid, the value Show, New and
                    // Delete compare against Message_UserID.
                    Message.Message_UserID = Pub_Customer.SelectPub_Customer(string.Empty, companyid, customerid, null).Customer_UserID;
                    // Passed by ref so the inserted message comes back with its Message_ID, which
                    // the attachment and recipient rows below need.
                    Pub_Message.InsertPub_Message(ref Message);
                    int attachmentnumber = 0;
                    for (int i = 0; i < Request.Files.Count; i++)
                    {
                        HttpPostedFileBase file = Request.Files[i];
                        // Empty file inputs, such as unused upload fields, are skipped without any
                        // error.
                        if (file.ContentLength != 0)
                        {
                            // Extensions are checked in lower case against
                            // AllowedMessageFileExtension. A file that is not allowed is noted in
                            // the error text and skipped, and the message is still sent.
                            if (!GlobalFunctions.AllowedMessageFileExtension.Contains(Path.GetExtension(file.FileName).ToLower()))
                            {
                                TempData["Error"] += file.FileName + ": فایل غیر مجاز" + "\n";
                                continue;
                            }
                            // Files go into a dated folder of the form yyyy/MM/dd/ under /Files/,
                            // created on first use.
                            string directorypath = DateTime.Now.Year + "" + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00") + "/";
                            string path = "/Files/" + directorypath;
                            if (!System.IO.Directory.Exists(Server.MapPath(path)))
                            {
                                System.IO.Directory.CreateDirectory(Server.MapPath(path));
                            }

                            // Counts only accepted files and goes into the name so that files
                            // saved in the same millisecond differ. For example, the third
                            // accepted file saved at 14:05:09.042 with a .pdf extension becomes
                            // Message140509042003.pdf.
                            attachmentnumber++;
                            string filename = "Message" + DateTime.Now.Hour.ToString("00") +
                            DateTime.Now.Minute.ToString("00") +
                            DateTime.Now.Second.ToString("00") +
                            DateTime.Now.Millisecond.ToString("000") +
                            attachmentnumber.ToString("000") +
                            Path.GetExtension(file.FileName);
                            file.SaveAs(Server.MapPath(path + filename));
                            // The stored file name is relative to /Files/ and includes the dated
                            // folder.
                            filename = directorypath + filename;

                            Pub_MessageFile MessageFile = new Pub_MessageFile();
                            MessageFile.MessageFile_Company_Ref = companyid;
                            MessageFile.MessageFile_FileName = filename;
                            MessageFile.MessageFile_Size = file.ContentLength;
                            // The file row is inserted first so its new MessageFile_ID can be
                            // linked to the message in the attachment row.
                            Pub_MessageFile.InsertPub_MessageFile(ref MessageFile);

                            Pub_MessageAttachment MessageAttachment = new Pub_MessageAttachment();
                            MessageAttachment.MessageAttachment_MessageFile_Ref = MessageFile.MessageFile_ID;
                            MessageAttachment.MessageAttachment_Messgae_Ref = Message.Message_ID;
                            Pub_MessageAttachment.InsertPub_MessageAttachment(ref MessageAttachment);
                        }
                    }
                    if (Forward != 0)
                    {
                        // Forwarding adds new attachment links to the already stored file rows. No
                        // files are copied and no file rows are created.
                        List<Pub_MessageAttachment> AttachmentList = Pub_MessageAttachment.SelectAllPub_MessageAttachment(Forward);
                        foreach (Pub_MessageAttachment item in AttachmentList)
                        {
                            Pub_MessageAttachment MessageAttachment = new Pub_MessageAttachment();
                            MessageAttachment.MessageAttachment_MessageFile_Ref = item.MessageAttachment_MessageFile_Ref;
                            MessageAttachment.MessageAttachment_Messgae_Ref = Message.Message_ID;
                            Pub_MessageAttachment.InsertPub_MessageAttachment(ref MessageAttachment);
                        }
                    }
                    // Each entry must parse as a Guid. A bad entry throws into the catch, and the
                    // message, attachments and recipient rows written before it are not removed
                    // here.
                    string[] recipients = Recipients.Split(',');
                    foreach (string ID in recipients)
                    {
                        Pub_MessageUser MessageUser = new Pub_MessageUser();
                        MessageUser.MessageUser_Branch_Ref = branchid;
                        MessageUser.MessageUser_Company_Ref = companyid;
                        // Each recipient gets an unread row in the Inbox folder, under the
                        // sender's branch and company ids.
                        MessageUser.MessageUser_Folder = (byte)Folders.Inbox;
                        MessageUser.MessageUser_IsRead = false;
                        MessageUser.MessageUser_Message_Ref = Message.Message_ID;
                        MessageUser.MessageUser_UserID = Guid.Parse(ID);
                        MessageUser.MessageUser_ReplyTo = null;
                        if (Reply != 0)
                        {
                            MessageUser.MessageUser_ReplyTo = Reply;
                        }
                        Pub_MessageUser.InsertPub_MessageUser(ref MessageUser);
                    }
                    // Clears the error when no file was rejected, so only the success message
                    // remains.
                    if (string.IsNullOrEmpty(TempData["Error"].ToString()))
                    {
                        TempData["Error"] = null;
                    }

                    TempData["Message"] = "پیام فرستاده شد";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Every outcome, including errors, ends on the Sent Items folder.
            return Redirect("/Student/Message/" + (byte)Folders.SentItems);
        }

        [Authorize(Roles = "Student")]
        [HttpPost, ValidateAntiForgeryToken]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                long customerid = 0;
                long companyid = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie SolmedexPortalCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(SolmedexPortalCookie["Customer_ID"]))
                    {
                        customerid = long.Parse(SolmedexPortalCookie["Customer_ID"]);
                    }
                    if (!string.IsNullOrEmpty(SolmedexPortalCookie["Company_ID"]))
                    {
                        companyid = long.Parse(SolmedexPortalCookie["Company_ID"]);
                    }
                }
                var userid = Pub_Customer.SelectPub_Customer(string.Empty, companyid, customerid, null).Customer_UserID;
                Pub_MessageUser MessageUser = Pub_MessageUser.SelectPub_MessageUser(ID);
                // Same sender-or-recipient rule as Show. On failure nothing is deleted and the
                // exception text goes to TempData["Error"].
                if (MessageUser.MessageUser_UserID != userid && MessageUser.Message_UserID != userid)
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                // Removes only this user's MessageUser row. The shared message, its attachments
                // and other users' rows are not touched here.
                Pub_MessageUser.DeletePub_MessageUser(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // returnUrl is followed only when Url.IsLocalUrl accepts it. An empty or external
            // value sends the user to the Inbox instead.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Student/Message/" + (byte)Folders.Inbox);
        }

        /// <summary>
        /// Reads no cookie. ID is passed straight to SelectAllClassTeachers, and on error the view
        /// gets an empty list.
        /// </summary>
        [Authorize(Roles = "Student")]
        public PartialViewResult Teacher(long ID = 0)
        {
            List<ClassTeachers> TeacherList = new List<ClassTeachers>();
            try
            {
                TeacherList = ClassTeachers.SelectAllClassTeachers(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Student/Message/Teacher.cshtml", TeacherList);
        }

    }
}
