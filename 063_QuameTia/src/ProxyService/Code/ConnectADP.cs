/*
 * Each public method is one API action sent over a single MyPovider, which is built from the
 * service URL and an existing session. Send turns name/value pairs into a URL-encoded query. The
 * update methods then pass the status to Result, and the lookups read ids from the XML result
 * document. On any non-ok status or missing document, the lookups return "" and GetAllRecording
 * returns an empty list, so callers must check for these values rather than expect exceptions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using AdobeConnectSDK.Common;
using AdobeConnectSDK.Model;

namespace ProxyService.Code
{
    /// <summary>
    /// Adobe Connect XML API calls the SDK lacks, sent to the service URL with the session of an earlier login.
    /// The update calls return "OK" or the reason the server gave.
    /// </summary>
    public class ConnectADP
    {
        /// <summary>
        /// Set once in the constructor and reused by every request, so all calls on an instance
        /// carry the same session.
        /// </summary>
        private MyPovider Provider { get; set; }

        public ConnectADP(string serviceUrl, string session)
        {
            Provider = new MyPovider(new SdkSettings { ServiceURL = serviceUrl }, session);
        }

        /// <summary>
        /// nameValues alternates names and values: ("sco-id", "7", "url-path", "a b") becomes
        /// "sco-id=7&amp;url-path=a+b". Only values are URL-encoded; names go as given. An odd
        /// count makes nameValues[i + 1] throw IndexOutOfRangeException. No pairs sends an empty
        /// query, as sco-shortcuts does.
        /// </summary>
        private ApiStatus Send(string action, params string[] nameValues)
        {
            var pairs = new List<string>();
            for (int i = 0; i < nameValues.Length; i += 2)
                pairs.Add(nameValues[i] + "=" + HttpUtility.UrlEncode(nameValues[i + 1]));
            return Provider.ProcessRequest(action, string.Join("&", pairs));
        }

        /// <summary>
        /// The sub-code is preferred when the server supplies one, because it names the specific
        /// reason. Otherwise the main status code's name is used.
        /// </summary>
        private string Result(ApiStatus status)
        {
            return status.Code == StatusCodes.ok ? "OK" : (status.SubCode ?? status.Code.ToString());
        }

        public string GetPrincipalIdByLogin(string login)
        {
            ApiStatus status = Send("principal-list", "filter-login", login);
            if (status.Code != StatusCodes.ok || status.ResultDocument == null)
                return "";
            // Only the first principal in the result is used. Its principal-id is returned, or ""
            // when the list is empty.
            XElement principal = status.ResultDocument.Descendants("principal").FirstOrDefault();
            return principal == null ? "" : (string)principal.Attribute("principal-id");
        }

        public string UpdateUser(string userId, string firstName, string lastName, string login)
        {
            return Result(Send("principal-update", "principal-id", userId, "first-name", firstName, "last-name", lastName, "login", login));
        }

        public string UpdateUserPassword(string userId, string oldPass, string newPass)
        {
            // The new password is sent as both "password" and "password-verify", so the two always
            // match.
            return Result(Send("user-update-pwd", "user-id", userId, "password-old", oldPass, "password", newPass, "password-verify", newPass));
        }

        public string GetUserMeetingFolderID()
        {
            ApiStatus status = Send("sco-shortcuts");
            if (status.Code != StatusCodes.ok || status.ResultDocument == null)
                return "";
            // Of all shortcuts, only the one whose type is "my-meetings" counts. Its sco-id is the
            // folder id, or "" when no such shortcut exists.
            XElement folder = status.ResultDocument.Descendants("sc").FirstOrDefault(x => (string)x.Attribute("type") == "my-meetings");
            return folder == null ? "" : (string)folder.Attribute("sco-id");
        }

        // Guests may enter a room that grants "view-hidden" to public access; "remove" leaves it to registered users.
        public string UpdateMeetingPermission(string scoId, bool guestCanLogin)
        {
            return Result(Send("permissions-update", "acl-id", scoId, "principal-id", "public-access", "permission-id", guestCanLogin ? "view-hidden" : "remove"));
        }

        public string UpdateMeetingUrl(string scoId, string urlPath)
        {
            return Result(Send("sco-update", "sco-id", scoId, "url-path", urlPath));
        }

        public string DeleteSco(string scoId)
        {
            return Result(Send("sco-delete", "sco-id", scoId));
        }

        public string UpdateRecordPermission(string recId, bool isPublic)
        {
            // A public recording grants "view" to public access; "remove" takes that grant away.
            return Result(Send("permissions-update", "acl-id", recId, "principal-id", "public-access", "permission-id", isPublic ? "view" : "remove"));
        }

        /// <summary>
        /// One node per recording of the room, each holding its "sco" element.
        /// </summary>
        public List<XmlNode> GetAllRecording(string meetingId)
        {
            var list = new List<XmlNode>();
            ApiStatus status = Send("list-recordings", "folder-id", meetingId);
            if (status.Code != StatusCodes.ok || status.ResultDocument == null)
                return list;
            var doc = new XmlDocument();
            foreach (XElement sco in status.ResultDocument.Descendants("recordings").Elements("sco"))
            {
                // Each sco element is copied as text into a new "row" element of one shared
                // XmlDocument. Callers therefore get row nodes whose single child is the sco, and
                // these nodes are never appended to the document.
                XmlElement row = doc.CreateElement("row");
                row.InnerXml = sco.ToString();
                list.Add(row);
            }
            return list;
        }
    }
}
