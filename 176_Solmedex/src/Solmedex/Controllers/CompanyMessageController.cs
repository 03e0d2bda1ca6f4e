/*
 * An MVC controller for the Company role that lists, shows, composes, sends and deletes internal
 * messages. Each action decrypts the "Solmedex" cookie for the numeric company and user ids, then
 * loads Pub_User to get the GUID User_UserID that message rows are keyed by. A Pub_MessageUser row
 * ties one message to one recipient and folder; Show follows its ReplyTo links and Delete removes
 * one row. New fills the compose form, and Register stores the message, its uploaded or forwarded
 * attachments and one inbox row per recipient. Errors are caught and put in TempData rather than
 * surfacing as exceptions.
 */
using BotDetect.Web.Mvc;
using Newtonsoft.Json;
using QuameTia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Role membership is the only gate at class level; Show and Delete also check per message that
    /// the caller is the sender or recipient.
    /// </summary>
    [Authorize(Roles = "Company")]
    public class CompanyMessageController : Controller
    {
        /// <summary>
        /// ID is the folder number and PageIndex the requested page; nothing is loaded here, both
        /// values only reach the view through ViewBag.
        /// </summary>
        public ActionResult Index(byte ID = 1, int PageIndex = 1)
        {
            ViewBag.Folder = ID;
            ViewBag.PageIndex = PageIndex;
            return PartialView("~/Views/Company/Message/Index.cshtml");
        }

        /// <summary>
        /// Returns one page of ten messages from folder ID for the current user and company. The
        /// ViewBag defaults are set before the try block, so the view still gets values when a
        /// lookup throws.
        /// </summary>
        public PartialViewResult Data(byte ID = 1, int PageIndex = 1)
        {
            List<Pub_MessageUser> MessageList = new List<Pub_MessageUser>();
            ViewBag.Folder = ID;
            ViewBag.MessageUserID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long CompanyID = 0, UserID = 0;
                // Without the cookie both ids stay 0 and the lookups below run with zero ids.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(aCookie["CompanyID"]))
                        CompanyID = long.Parse(aCookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(aCookie["UserID"]))
                        UserID = long.Parse(aCookie["UserID"]);
                }
                // Message rows are keyed by User_UserID, not by the numeric id in the cookie, so
                // the user row is loaded to translate one into the other.
                Pub_User User = Pub_User.SelectPub_User(UserID);

                int PageSize = 10;
                int PageIdx = PageIndex;
                int PageCount = GlobalFunctions.GetPageCount(Pub_MessageUser.SelectAllPub_MessageUserCount(User.User_UserID, ID, CompanyID), PageSize);
                // The page is clamped into 1..PageCount, e.g. PageIndex 7 with PageCount 3 gives
                // 3; when PageCount is 0 the first clamp yields 0 and the next line lifts it back
                // to 1.
                if (PageIdx > PageCount) PageIdx = PageCount;
                if (PageIdx <= 0) PageIdx = 1;

                MessageList = Pub_MessageUser.SelectAllPub_MessageUser(PageIdx, PageSize, User.User_UserID, ID, CompanyID);
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = PageIdx;
                // The first row's MessageUser_ID is passed on, or 0 for an empty page.
                ViewBag.MessageUserID = MessageList.Count > 0 ? MessageList.First().MessageUser_ID : 0;
            }
            catch (Exception ex)
            {
                // The partial is still returned, with the list built so far, which is empty if
                // loading failed.
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Message/Data.cshtml", MessageList);
        }

        /// <summary>
        /// Loads one recipient row by ID and walks its reply chain back to the first message,
        /// collecting every message, attachment and recipient so the view can show the whole
        /// thread.
        /// </summary>
        public PartialViewResult Show(long ID = 0)
        {
            ShowMessageModel model = new ShowMessageModel();
            ViewBag.UserID = 0;
            try
            {
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(aCookie["CompanyID"])) long.Parse(aCookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(aCookie["UserID"]))
                        UserID = long.Parse(aCookie["UserID"]);
                }


                var Owner = Pub_User.SelectPub_User(UserID).User_UserID;
                Pub_MessageUser Message = Pub_MessageUser.SelectPub_MessageUser(ID);
                // The caller must be this row's recipient or the message's sender; otherwise the
                // thrown exception's text ends up in TempData and the view gets an empty model.
                if (Message.MessageUser_UserID != Owner && Message.Message_UserID != Owner)
                    throw new UnauthorizedAccessException();
                // Opening a message marks it read; the check skips the write when it is already
                // read.
                if (!Message.MessageUser_IsRead)
                    Pub_MessageUser.SetMessageRead(Message.MessageUser_ID, true);

                model.MessageList.Add(Message);
                model.AttachmentList = Pub_MessageAttachment.SelectAllPub_MessageAttachment(Message.MessageUser_Message_Ref);
                model.RecipientList = Pub_MessageRecipient.SelectAllPub_MessageRecipient(Message.MessageUser_Message_Ref);

                // Each pass loads the row this one replied to, and the loop stops at a row whose
                // ReplyTo is null.
                while (Message.MessageUser_ReplyTo != null)
                {
                    Message = Pub_MessageUser.SelectPub_MessageUser(Message.MessageUser_ReplyTo.Value);
                    if (!Message.MessageUser_IsRead)
                        Pub_MessageUser.SetMessageRead(Message.MessageUser_ID, true);

                    model.MessageList.Add(Message);
                    // Concat plus ToList appends, so the attachments of every message in the
                    // thread end up in one list.
                    model.AttachmentList = model.AttachmentList.Concat(Pub_MessageAttachment.SelectAllPub_MessageAttachment(Message.MessageUser_Message_Ref)).ToList();
                    model.RecipientList = model.RecipientList.Concat(Pub_MessageRecipient.SelectAllPub_MessageRecipient(Message.MessageUser_Message_Ref)).ToList();
                }

                // The comparer returns 1 when m1 is older, so the thread is sorted newest first;
                // equal dates return 0, and List.Sort is not stable, so their relative order is
                // not fixed.
                model.MessageList.Sort((Pub_MessageUser m1, Pub_MessageUser m2) =>
                {
                    int ret = 0;
                    if (m1.Message_Date < m2.Message_Date)
                        ret = 1;
                    else if (m1.Message_Date > m2.Message_Date)
                        ret = -1;

                    return ret;
                });
                Pub_User User = Pub_User.SelectPub_User(UserID);
                // The view gets the caller's User_UserID, or the default 0 when anything above
                // failed.
                ViewBag.UserID = User.User_UserID;

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Message/Show.cshtml", model);
        }

        /// <summary>
        /// Prepares the compose form. Forward is a Pub_Message id whose subject and body are
        /// copied; Reply is a Pub_MessageUser id whose sender becomes the only recipient. If both
        /// are given, the Reply branch runs second and its subject wins.
        /// </summary>
        public ActionResult New(long Reply = 0, long Forward = 0)
        {
            List<Pub_OrgLevel> OrgLevelList = new List<Pub_OrgLevel>();
            ViewBag.Reply = Reply;
            ViewBag.Forward = Forward;
            ViewBag.Subject = "";
            ViewBag.Body = "";
            ViewBag.Recipients = "";
            ViewBag.RecipientName = "";
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(aCookie["CompanyID"])) CompanyID = long.Parse(aCookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(aCookie["UserID"])) long.Parse(aCookie["UserID"]);
                }
                if (Forward != 0)
                {
                    Pub_Message msg = Pub_Message.SelectPub_Message(Forward);
                    // A fixed Persian prefix is put before the original subject, and the same is
                    // done for replies below.
                    ViewBag.Subject = "ارسال: " + msg.Message_Subject;
                    ViewBag.Body = msg.Message_Body;
                }
                if (Reply != 0)
                {
                    Pub_MessageUser msg = Pub_MessageUser.SelectPub_MessageUser(Reply);
                    ViewBag.Subject = "پاسخ: " + msg.Message_Subject;
                    // Recipients uses the comma-separated GUID format that Register splits; here
                    // it holds just the original sender's User_UserID.
                    ViewBag.Recipients = msg.Message_UserID.ToString();

                    Pub_User User = Pub_User.SelectPub_User(User_ID: null, User_UserID: msg.Message_UserID);
                    // User_ID 0 means no user matched the sender, so the name is looked up among
                    // this company's customers with the same UserID; if neither matches,
                    // RecipientName stays empty.
                    if (User.User_ID == 0)
                    {
                        Pub_Customer Customer = Pub_Customer.SelectPub_Customer(string.Empty, Customer_Company_Ref: CompanyID, Customer_UserID: msg.Message_UserID);
                        if (Customer.Customer_ID != 0)
                            ViewBag.RecipientName = Customer.Customer_FName + " " + Customer.Customer_LName;
                    }
                    else
                        ViewBag.RecipientName = User.User_FName + " " + User.User_LName;
                }
                // If any step above throws, this is skipped and the view receives an empty list.
                OrgLevelList = Pub_OrgLevel.SelectAllPub_OrgLevel(CompanyID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Company/Message/New.cshtml", OrgLevelList);
        }

        /// <summary>
        /// Lists the confirmed, non-cancelled registrations of class ID in one page, using page 1
        /// with size int.MaxValue.
        /// </summary>
        public PartialViewResult Registrations(long ID = 0)
        {
            List<Registration> RegistrationList = new List<Registration>();
            try
            {
                RegistrationList = Registration.SelectAllRegistration(1, int.MaxValue, Registration_Class_Ref: ID, Registration_Ok: true, Registration_Canceled: false);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Message/Registrations.cshtml", RegistrationList);
        }

        /// <summary>
        /// Sends a message. The Pub_Message is inserted first because its Message_ID links the file
        /// attachments, forwarded attachments and recipient rows that follow.
        /// </summary>
        public RedirectResult Register(long Forward = 0, long Reply = 0, string Message_Subject = "", string Message_Body = "", string Recipients = "", string returnUrl = "")
        {
            try
            {
                long CompanyID = 0, UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(aCookie["CompanyID"]))
                        CompanyID = long.Parse(aCookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(aCookie["UserID"]))
                        UserID = long.Parse(aCookie["UserID"]);
                }

                // Error starts as an empty string so rejected file names can be appended with +=;
                // near the end an empty string is turned back into null so the view shows no
                // error.
                TempData["Error"] = "";
                if (string.IsNullOrEmpty(Recipients))
                {
                    TempData["Error"] = "گیرنده را مشخص کنید";
                }
                else
                {
                    Pub_Message Message = new Pub_Message();
                    Message.Message_Body = Message_Body;
                    Message.Message_Company_Ref = CompanyID;
                    Message.Message_Date = System.DateTime.Now;
                    Message.Message_Subject = Message_Subject;
                    // The sender is stored as User_UserID, the same key that Show and Delete
                    // compare against.
                    Message.Message_UserID = Pub_User.SelectPub_User(UserID).User_UserID;
                    // Message.Message_ID is read from this object after the call, so the insert is
                    // relied on to fill it in through ref.
                    Pub_Message.InsertPub_Message(ref Message);

                    int idx = 0;
                    for (int i = 0; i < Request.Files.Count; ++i)
                    {
                        HttpPostedFileBase hpf = Request.Files[i];
                        // Empty file inputs are skipped silently.
                        if (hpf.ContentLength == 0)
                            continue;

                        // The extension is lower-cased and checked against the allowed list; a
                        // rejected file adds a line to the error text but does not stop the send.
                        if (!GlobalFunctions.AllowedMessageFileExtension.Contains(Path.GetExtension(hpf.FileName).ToLower()))
                        {
                            TempData["Error"] += hpf.FileName + ": فایل غیر مجاز\n";
                            continue;
                        }

                        // Files go into a per-day folder under /Files, with the year followed by a
                        // two-digit month and day, created on first use.
                        string dir = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                        string path = "/Files/" + dir;
                        if (!Directory.Exists(Server.MapPath(path)))
                            Directory.CreateDirectory(Server.MapPath(path));
                        // idx counts only accepted files and goes into the name, so files saved in
                        // the same millisecond differ, e.g. at 14:05:09.042 the second accepted
                        // .pdf becomes Message140509042002.pdf.
                        ++idx;

                        string fname = "Message" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + idx.ToString("000") + Path.GetExtension(hpf.FileName);
                        hpf.SaveAs(Server.MapPath(path + "/" + fname));
                        // The stored name is relative to /Files and includes the day folders.
                        fname = dir + "/" + fname;

                        Pub_MessageFile MessageFile = new Pub_MessageFile();
                        MessageFile.MessageFile_Company_Ref = CompanyID;
                        MessageFile.MessageFile_FileName = fname;
                        MessageFile.MessageFile_Size = hpf.ContentLength;
                        Pub_MessageFile.InsertPub_MessageFile(ref MessageFile);

                        Pub_MessageAttachment Attachment = new Pub_MessageAttachment();
                        Attachment.MessageAttachment_MessageFile_Ref = MessageFile.MessageFile_ID;
                        Attachment.MessageAttachment_Messgae_Ref = Message.Message_ID;
                        Pub_MessageAttachment.InsertPub_MessageAttachment(ref Attachment);
                    }

                    // Forwarding reuses the original message's file rows: the new attachment rows
                    // point at the same MessageFile ids, so no file is copied.
                    if (Forward != 0)
                    {
                        List<Pub_MessageAttachment> AttachmentList = Pub_MessageAttachment.SelectAllPub_MessageAttachment(Forward);
                        foreach (var atch in AttachmentList)
                        {
                            Pub_MessageAttachment Attachment = new Pub_MessageAttachment();
                            Attachment.MessageAttachment_MessageFile_Ref = atch.MessageAttachment_MessageFile_Ref;
                            Attachment.MessageAttachment_Messgae_Ref = Message.Message_ID;
                            Pub_MessageAttachment.InsertPub_MessageAttachment(ref Attachment);
                        }
                    }

                    // Each comma-separated entry must parse as a GUID and gets its own unread
                    // Inbox row; an entry that fails to parse, such as an empty one after a
                    // trailing comma, throws into the catch after the message and the rows before
                    // it are already stored.
                    string[] Rec = Recipients.Split(',');
                    foreach (var r in Rec)
                    {
                        Pub_MessageUser MessageUser = new Pub_MessageUser();
                        MessageUser.MessageUser_Branch_Ref = null;
                        MessageUser.MessageUser_Company_Ref = CompanyID;
                        MessageUser.MessageUser_Folder = (byte)Folders.Inbox;
                        MessageUser.MessageUser_IsRead = false;
                        MessageUser.MessageUser_Message_Ref = Message.Message_ID;
                        MessageUser.MessageUser_UserID = Guid.Parse(r);
                        MessageUser.MessageUser_ReplyTo = null;
                        // When replying, every recipient row points at the Pub_MessageUser being
                        // answered, which is the link Show follows.
                        if (Reply != 0)
                            MessageUser.MessageUser_ReplyTo = Reply;
                        Pub_MessageUser.InsertPub_MessageUser(ref MessageUser);
                    }
                    if (string.IsNullOrEmpty(TempData["Error"].ToString()))
                        TempData["Error"] = null;
                    TempData["Message"] = "پیام فرستاده شد";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // returnUrl is used only when it is local; otherwise the redirect goes to Index for
            // folder 1.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Index", new { ID = 1 }));
        }

        /// <summary>
        /// Deletes a single recipient row by ID after the same sender-or-recipient check as Show; a
        /// failed check or lookup only sets the error text before the redirect.
        /// </summary>
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(aCookie["UserID"]))
                        UserID = long.Parse(aCookie["UserID"]);
                }
                var Owner = Pub_User.SelectPub_User(UserID).User_UserID;
                Pub_MessageUser Message = Pub_MessageUser.SelectPub_MessageUser(ID);
                if (Message.MessageUser_UserID != Owner && Message.Message_UserID != Owner)
                    throw new UnauthorizedAccessException();
                Pub_MessageUser.DeletePub_MessageUser(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Index", new { ID = 1 }));
        }
    }
}
