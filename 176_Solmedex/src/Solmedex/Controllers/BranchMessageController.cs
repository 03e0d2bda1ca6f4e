/*
 * Branch-role users use these actions to list, read, compose, send and delete internal messages.
 * Every action that needs identity decrypts the same request cookie to get company, branch and
 * user numbers, which default to 0 when the cookie or a value is missing. Messages are stored
 * once. Each recipient gets its own message-user row, and that row carries a folder, a read flag
 * and an optional reply link. Show follows these reply links to build a thread. Register writes
 * the message first, then its attachments, then one row per recipient, so every later row can use
 * the new message ID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using System.IO;

namespace Solmedex.Controllers
{
    public class BranchMessageController : Controller
    {
        /// <summary>
        /// Only passes the requested folder and page to the view. No data is loaded here.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(byte ID = (byte)Folders.Inbox, int PageIndex = 1)
        {
            ViewBag.Folder = ID;
            ViewBag.PageIndex = PageIndex;
            return PartialView("~/Views/Branch/Message/Index.cshtml");
        }

        /// <summary>
        /// Returns one page of ten message-user rows for the current user's folder, plus page
        /// metadata. Any failure leaves an empty list and zeroed ViewBag values, and the error text
        /// goes into TempData.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(byte ID = (byte)Folders.Inbox, int PageIndex = 1)
        {
            // These defaults are what the view receives if anything in the try block throws.
            List<Pub_MessageUser> messageUserList = new List<Pub_MessageUser>();
            ViewBag.Folder = ID;
            ViewBag.MessageUserID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                long UserID = 0;
                // With no cookie, all three IDs stay 0, and the user lookup below runs with user
                // number 0.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Security = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Security["CompanyID"]))
                    {
                        // long.Parse throws on a malformed value, and that exception is caught at
                        // the bottom of the action.
                        CompanyID = long.Parse(Security["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(Security["BranchID"]))
                    {
                        BranchID = long.Parse(Security["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(Security["UserID"]))
                    {
                        UserID = long.Parse(Security["UserID"]);
                    }
                }
                Pub_User user = Pub_User.SelectPub_User(UserID, null);

                int pageSize = 10;
                int CurrentPage = PageIndex;
                // The page count comes from the total row count for this user, folder and company,
                // divided by the page size in the helper.
                int PageCount = GlobalFunctions.GetPageCount(Pub_MessageUser.SelectAllPub_MessageUserCount(user.User_UserID, ID, CompanyID, null, null), pageSize);
                // The requested page is clamped into range. If the helper reports 3 pages and
                // PageIndex is 7, CurrentPage becomes 3. If it reports 0 pages, the first clamp
                // sets 0 and the second raises it to 1.
                if (CurrentPage > PageCount)
                {
                    CurrentPage = PageCount;
                }
                if (CurrentPage <= 0)
                {
                    CurrentPage = 1;
                }
                messageUserList = Pub_MessageUser.SelectAllPub_MessageUser(CurrentPage, pageSize, user.User_UserID, ID, CompanyID, null, null);
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = CurrentPage;
                // The first row's ID is exposed so the view has a default message to select. It is
                // 0 when the page is empty.
                ViewBag.MessageUserID = messageUserList.Count > 0 ? messageUserList.First().MessageUser_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Message/Data.cshtml", messageUserList);
        }

        /// <summary>
        /// Builds a whole conversation for one message-user row, marking each message in it as
        /// read.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Show(long ID = 0)
        {
            ShowMessageModel model = new ShowMessageModel();
            ViewBag.UserID = 0;
            try
            {
                long CompanyID = 0;
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Security = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Security["CompanyID"]))
                    {
                        CompanyID = long.Parse(Security["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(Security["UserID"]))
                    {
                        UserID = long.Parse(Security["UserID"]);
                    }
                }

                // ID is a message-user row ID, not a message ID.
                Pub_MessageUser user = Pub_MessageUser.SelectPub_MessageUser(ID);
                Guid me = Pub_User.SelectPub_User(UserID, null).User_UserID;
                // The thread is shown only if the current user is the row's recipient or the
                // message's sender. Otherwise an empty model is returned without marking anything
                // read.
                if (user.MessageUser_UserID != me && user.Message_UserID != me)
                {
                    return PartialView("~/Views/Branch/Message/Show.cshtml", model);
                }
                // Read state is written only when it changes, which avoids a database write on
                // rows that are already read.
                if (!user.MessageUser_IsRead)
                {
                    Pub_MessageUser.SetMessageRead(user.MessageUser_ID, true);
                }
                model.MessageList.Add(user);
                // Attachments and recipients are looked up by the underlying message reference, so
                // every recipient row of the same message sees the same lists.
                model.AttachmentList = Pub_MessageAttachment.SelectAllPub_MessageAttachment(user.MessageUser_Message_Ref);
                model.RecipientList = Pub_MessageRecipient.SelectAllPub_MessageRecipient(user.MessageUser_Message_Ref);
                // Walks backwards through the reply chain. Each row's ReplyTo names the
                // message-user row it answered, and the loop ends at a row with no ReplyTo. Every
                // visited row is marked read, and its attachments and recipients are appended to
                // the running lists.
                while (user.MessageUser_ReplyTo.HasValue)
                {
                    user = Pub_MessageUser.SelectPub_MessageUser(user.MessageUser_ReplyTo.Value);
                    if (!user.MessageUser_IsRead)
                    {
                        Pub_MessageUser.SetMessageRead(user.MessageUser_ID, true);
                    }
                    model.MessageList.Add(user);
                    model.AttachmentList = model.AttachmentList.Concat(Pub_MessageAttachment.SelectAllPub_MessageAttachment(user.MessageUser_Message_Ref)).ToList();
                    model.RecipientList = model.RecipientList.Concat(Pub_MessageRecipient.SelectAllPub_MessageRecipient(user.MessageUser_Message_Ref)).ToList();
                }
                // Orders the thread newest first. When m1 is older than m2, the comparer returns
                // 1, so m1 sorts after m2. Equal dates return 0 and keep no guaranteed order,
                // because List.Sort is not stable.
                model.MessageList.Sort(delegate(Pub_MessageUser m1, Pub_MessageUser m2)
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


                Pub_User u = Pub_User.SelectPub_User(UserID, null);
                // Gives the view the current user's GUID, for example to tell sent messages from
                // received ones.
                ViewBag.UserID = u.User_UserID;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Message/Show.cshtml", model);
        }

        /// <summary>
        /// Prepares the compose form. Reply prefills the subject, the recipient GUID and the
        /// display name. Forward prefills the subject and body. The model is the full list of users
        /// in the current branch.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult New(long Reply = 0, long Forward = 0)
        {
            ViewBag.Reply = Reply;
            ViewBag.Forward = Forward;
            ViewBag.Subject = "";
            ViewBag.Body = "";
            ViewBag.Recipients = "";
            ViewBag.RecipientName = "";
            List<UsersInRoles> RecipientList = new List<UsersInRoles>();
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Security = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Security["CompanyID"]))
                    {
                        CompanyID = long.Parse(Security["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(Security["BranchID"]))
                    {
                        BranchID = long.Parse(Security["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(Security["UserID"]))
                    {
                        UserID = long.Parse(Security["UserID"]);
                    }
                }
                // Forward is a message ID and is loaded as a message. Reply is a message-user row
                // ID.
                if (Forward != 0)
                {
                    Pub_Message oldmessage = Pub_Message.SelectPub_Message(Forward);
                    ViewBag.Subject = "ارسال: " + oldmessage.Message_Subject;
                    ViewBag.Body = oldmessage.Message_Body;
                }
                // This runs after the Forward block, so when both are given, the reply subject
                // replaces the forwarded subject, while the forwarded body is kept.
                if (Reply != 0)
                {
                    Pub_MessageUser Message = Pub_MessageUser.SelectPub_MessageUser(Reply);
                    ViewBag.Subject = "پاسخ: " + Message.Message_Subject;
                    // The reply goes to the original sender, stored as a GUID string so that
                    // Register can parse it back.
                    ViewBag.Recipients = Message.Message_UserID.ToString();

                    Pub_User User = Pub_User.SelectPub_User(null, Message.Message_UserID);
                    // A User_ID of 0 is treated as "no such user". The sender is then looked up as
                    // a customer of the current company, and the name stays empty if that also
                    // finds nothing.
                    if (User.User_ID == 0)
                    {
                        Pub_Customer Customer = Pub_Customer.SelectPub_Customer(string.Empty, CompanyID, null, Message.Message_UserID);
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
                // Page 1 with int.MaxValue as the page size returns every matching branch user in
                // one call.
                RecipientList = UsersInRoles.SelectAllBranchUsersInRoles(1, int.MaxValue, BranchID, "", true).ToList();

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Message/New.cshtml", RecipientList);
        }

        /// <summary>
        /// Lists all registrations matching the given ID argument in a single page. On failure the
        /// view gets an empty list.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Registrations(long ID = 0)
        {
            List<Registration> registrations = new List<Registration>();
            try
            {
                registrations = Registration.SelectAllRegistration(1, int.MaxValue, null, ID, true, false, null,
                    null, null, null, null, null,
                    null, null, null, null, null, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Message/Registrations.cshtml", registrations);
        }

        /// <summary>
        /// Sends a message from the compose form. Recipients is a comma-separated list of user
        /// GUIDs, and uploaded files come from Request.Files.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(long Forward = 0, long Reply = 0, string Message_Subject = "", string Message_Body = "", string Recipients = "", string returnUrl = "")
        {
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Security = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Security["CompanyID"]))
                    {
                        CompanyID = long.Parse(Security["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(Security["BranchID"]))
                    {
                        BranchID = long.Parse(Security["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(Security["UserID"]))
                    {
                        UserID = long.Parse(Security["UserID"]);
                    }
                }

                // The error is started as an empty string so that rejected file names can be
                // appended with +=. It is cleared to null at the end if nothing was appended.
                TempData["Error"] = "";

                // An empty recipient list stores nothing at all. Only the error is set.
                if (string.IsNullOrEmpty(Recipients))
                {
                    TempData["Error"] = "گیرنده را مشخص کنید";
                }
                else
                {
                    Pub_Message message = new Pub_Message();
                    message.Message_Body = Message_Body;
                    message.Message_Company_Ref = CompanyID;
                    message.Message_Date = DateTime.Now;
                    message.Message_Subject = Message_Subject;
                    message.Message_UserID = Pub_User.SelectPub_User(UserID, null).User_UserID;

                    // Inserting by ref fills in Message_ID, which the attachment and recipient
                    // rows below depend on. That is why the message must be written first.
                    Pub_Message.InsertPub_Message(ref message, null);

                    int rowsAffected = 0;
                    for (int f = 0; f < Request.Files.Count; f++)
                    {
                        HttpPostedFileBase PostedFile = Request.Files[f];
                        // Empty file inputs are skipped. Files whose lower-cased extension is not
                        // in the allowed list are reported by name, and the message is still sent.
                        if (PostedFile.ContentLength != 0)
                        {
                            if (!GlobalFunctions.AllowedMessageFileExtension.Contains(Path.GetExtension(PostedFile.FileName).ToLower()))
                            {
                                TempData["Error"] += PostedFile.FileName + ": فایل غیر مجاز\n";
                            }
                            else
                            {
                                // Accepted files are grouped into a year/month/day folder under
                                // /Files, which is created on first use.
                                string Now = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                                string AbsolutePath = "/Files/" + Now;
                                if (!Directory.Exists(Server.MapPath(AbsolutePath)))
                                {
                                    Directory.CreateDirectory(Server.MapPath(AbsolutePath));
                                }
                                // rowsAffected counts only the files that were accepted. It is
                                // used to tell apart files saved in the same millisecond.
                                rowsAffected = rowsAffected + 1;
                                // The name is built from the time of day and the counter. For
                                // example, the second accepted file at 14:05:09.123 becomes
                                // "Message140509123002" plus the original extension.
                                string filename = "Message" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + rowsAffected.ToString("000") + System.IO.Path.GetExtension(PostedFile.FileName);

                                PostedFile.SaveAs(Server.MapPath(AbsolutePath + "/" + filename));
                                // The database stores the path relative to /Files, meaning the
                                // date folder plus the file name.
                                filename = Now + "/" + filename;
                                Pub_MessageFile messageFile = new Pub_MessageFile();
                                messageFile.MessageFile_Company_Ref = CompanyID;
                                messageFile.MessageFile_FileName = filename;
                                messageFile.MessageFile_Size = PostedFile.ContentLength;
                                Pub_MessageFile.InsertPub_MessageFile(ref messageFile);

                                Pub_MessageAttachment attachment = new Pub_MessageAttachment();
                                attachment.MessageAttachment_MessageFile_Ref = messageFile.MessageFile_ID;
                                attachment.MessageAttachment_Messgae_Ref = message.Message_ID;
                                Pub_MessageAttachment.InsertPub_MessageAttachment(ref attachment);
                            }
                        }
                    }

                    // Forwarding copies no files. Each new attachment row points at the same
                    // stored file record the forwarded message already used.
                    if (Forward != 0)
                    {
                        List<Pub_MessageAttachment> fattachment = Pub_MessageAttachment.SelectAllPub_MessageAttachment(Forward);
                        foreach (Pub_MessageAttachment at in fattachment)
                        {
                            Pub_MessageAttachment attachment = new Pub_MessageAttachment();
                            attachment.MessageAttachment_MessageFile_Ref = at.MessageAttachment_MessageFile_Ref;
                            attachment.MessageAttachment_Messgae_Ref = message.Message_ID;
                            Pub_MessageAttachment.InsertPub_MessageAttachment(ref attachment);
                        }
                    }

                    // Each recipient gets its own unread Inbox row for this message. If the
                    // Guid.Parse of any entry fails, the exception handler replaces the error
                    // text, and rows inserted before that entry stay stored.
                    string[] regids = Recipients.Split(',');
                    foreach (string i in regids)
                    {
                        Pub_MessageUser user = new Pub_MessageUser();
                        user.MessageUser_Branch_Ref = BranchID;
                        user.MessageUser_Company_Ref = CompanyID;
                        user.MessageUser_Folder = (byte)Folders.Inbox;
                        user.MessageUser_IsRead = false;
                        user.MessageUser_Message_Ref = message.Message_ID;
                        user.MessageUser_UserID = Guid.Parse(i);
                        user.MessageUser_ReplyTo = null;
                        // For a reply, every recipient row links to the message-user row being
                        // answered. Show follows this link to rebuild the thread.
                        if (Reply != 0)
                        {
                            user.MessageUser_ReplyTo = Reply;
                        }
                        Pub_MessageUser.InsertPub_MessageUser(ref user);
                    }
                    if (string.IsNullOrEmpty(TempData["Error"].ToString()))
                    {
                        TempData["Error"] = null;
                    }
                    // The success message is set even when some files were rejected, so both
                    // notices can appear together.
                    TempData["Message"] = "پیام فرستاده شد";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // A returnUrl is followed only when it is local. An empty or off-site value falls back
            // to Index.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Index"));
        }

        /// <summary>
        /// Removes one message-user row, but only when the current user is its recipient or the
        /// sender of its message. Otherwise nothing happens and no error is reported.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Security = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Security["UserID"]))
                    {
                        UserID = long.Parse(Security["UserID"]);
                    }
                }
                // When the cookie is missing, UserID stays 0 and the GUID comparison below decides
                // whether the delete happens.
                Pub_MessageUser messageUser = Pub_MessageUser.SelectPub_MessageUser(ID);
                Guid me = Pub_User.SelectPub_User(UserID, null).User_UserID;
                if (messageUser.MessageUser_UserID == me || messageUser.Message_UserID == me)
                {
                    Pub_MessageUser.DeletePub_MessageUser(ID);
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Index"));
        }
    }
}
