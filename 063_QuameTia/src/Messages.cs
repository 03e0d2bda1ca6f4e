/*
 * Stores uploaded message attachments and sends internal messages that reference them.
 * InsertMessageFiles saves each accepted upload under a folder named for the current date, records
 * a Pub_MessageFile row for it and returns the new row ids. SendMessage then inserts the message,
 * one attachment row per id it is given, and a single unread Inbox row for the recipient. Several
 * calls to SendMessage can reuse the same id array. Both methods read each new row's id back from
 * the object after its ref insert call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;

namespace QuameTia
{
    /// <summary>
    /// Internal messages sent from the back office: the uploaded attachments are stored once and the
    /// same files are attached to every message sent with them.
    /// </summary>
    public static class Messages
    {
        /// <summary>
        /// Holds display text keyed by ErrorType, with only SuccessRegister present. Reading any
        /// other key through the indexer throws KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<ErrorType, string> Message = new Dictionary<ErrorType, string>
        {
            { ErrorType.SuccessRegister, "اطلاعات ثبت شد." }
        };

        /// <summary>
        /// Saves each posted file under /Files/yyyy/MM/dd/ and returns the new Pub_MessageFile ids. A file
        /// of a type not allowed is skipped and its name added to Error.
        /// </summary>
        public static long[] InsertMessageFiles(HttpFileCollectionBase Files, HttpServerUtilityBase Server, long CompanyID, ref string Error)
        {
            // Only saved files are added, so the returned array can be shorter than Files.Count,
            // or empty when nothing is accepted.
            List<long> ids = new List<long>();
            for (int i = 0; i < Files.Count; i++)
            {
                HttpPostedFileBase file = Files[i];
                // An empty entry, such as a file input left blank, is skipped and adds nothing to
                // Error.
                if (file.ContentLength == 0)
                    continue;
                // The extension keeps its dot and is lower-cased before the lookup, so
                // "Report.PDF" is checked as ".pdf". A name with no extension is checked as "".
                if (!GlobalFunctions.AllowedMessageFileExtension.Contains(Path.GetExtension(file.FileName).ToLower()))
                {
                    // Error is appended to rather than reset, so text the caller already had is
                    // kept, with each rejected name on its own line.
                    Error += file.FileName + ": فایل غیر مجاز" + "\n";
                    continue;
                }
                // The year is followed by the month and day, each padded to two digits, so month 3
                // becomes "03".
                string directorypath = DateTime.Now.Year + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00") + "/";
                string path = "/Files/" + directorypath;
                if (!Directory.Exists(Server.MapPath(path)))
                    Directory.CreateDirectory(Server.MapPath(path));
                // The name joins the time to the millisecond with a three-digit count of files
                // saved so far plus one; the second saved file gets "002". The extension keeps its
                // uploaded case.
                string filename = "Message" + DateTime.Now.ToString("HHmmssfff") + (ids.Count + 1).ToString("000") + Path.GetExtension(file.FileName);
                file.SaveAs(Server.MapPath(path + filename));

                Pub_MessageFile MessageFile = new Pub_MessageFile();
                MessageFile.MessageFile_Company_Ref = CompanyID;
                // The stored name is relative to /Files/ and leaves that prefix out.
                MessageFile.MessageFile_FileName = directorypath + filename;
                MessageFile.MessageFile_Size = file.ContentLength;
                Pub_MessageFile.InsertPub_MessageFile(ref MessageFile);
                ids.Add(MessageFile.MessageFile_ID);
            }
            return ids.ToArray();
        }

        /// <summary>Writes one message from FromUserID into ToUserID's inbox, with the given files attached.</summary>
        public static void SendMessage(string body, long CompanyID, long BranchID, string subject, Guid FromUserID, Guid ToUserID, long[] File_IDs)
        {
            // The message must be inserted first, because its Message_ID is needed by the
            // attachment rows and the recipient row.
            Pub_Message message = new Pub_Message();
            message.Message_Body = body;
            message.Message_Company_Ref = CompanyID;
            message.Message_Date = DateTime.Now;
            message.Message_Subject = subject;
            message.Message_UserID = FromUserID;
            Pub_Message.InsertPub_Message(ref message);

            // An empty array adds no attachments, while a null array makes foreach throw
            // NullReferenceException.
            foreach (long fileId in File_IDs)
            {
                Pub_MessageAttachment attachment = new Pub_MessageAttachment();
                attachment.MessageAttachment_MessageFile_Ref = fileId;
                attachment.MessageAttachment_Messgae_Ref = message.Message_ID;
                Pub_MessageAttachment.InsertPub_MessageAttachment(ref attachment);
            }

            // Only the recipient gets a row here, filed in the Inbox as unread and tagged with the
            // branch and company.
            Pub_MessageUser user = new Pub_MessageUser();
            user.MessageUser_Branch_Ref = BranchID;
            user.MessageUser_Company_Ref = CompanyID;
            user.MessageUser_Folder = (byte)Folders.Inbox;
            user.MessageUser_IsRead = false;
            user.MessageUser_Message_Ref = message.Message_ID;
            user.MessageUser_UserID = ToUserID;
            Pub_MessageUser.InsertPub_MessageUser(ref user);
        }
    }
}
