// Stand-in for the Adobe Connect SDK (AdobeConnectSDK), which is not served here. The API object sends each
// XML API action through its communication provider and reads the status and ids from the answer; the
// provider (HttpCommunicationProvider) has no Adobe Connect server behind it and answers every action "no-access".
using System;
using System.Linq;
using System.Web;
using System.Xml.Linq;
using AdobeConnectSDK.Common;
using AdobeConnectSDK.Interfaces;
using AdobeConnectSDK.Model;

namespace AdobeConnectSDK
{
    public class HttpCommunicationProvider : ICommunicationProvider
    {
        /// <summary>
        /// The action, parameters and settings are ignored, and nothing is sent to
        /// settings.ServiceURL, whereas the SDK's provider posts each action to the server and
        /// reads the server's XML reply.
        /// </summary>
        public virtual ApiStatus ProcessRequest(string action, string parameters, ISdkSettings settings)
        {
            var doc = new XDocument(new XElement("results", new XElement("status", new XAttribute("code", "no-access"), new XAttribute("subcode", "denied"))));
            return new ApiStatus { Code = StatusCodes.no_access, SubCode = "denied", ResultDocument = doc };
        }
    }

    public class AdobeConnectXmlAPI
    {
        private readonly ICommunicationProvider provider;
        private readonly ISdkSettings settings;

        public AdobeConnectXmlAPI(ICommunicationProvider communicationProvider, ISdkSettings settings)
        {
            provider = communicationProvider;
            this.settings = settings;
        }

        private ApiStatus Send(string action, params string[] nameValues)
        {
            string parameters = string.Join("&", Enumerable.Range(0, nameValues.Length / 2)
                .Where(i => nameValues[2 * i + 1] != null)
                .Select(i => nameValues[2 * i] + "=" + HttpUtility.UrlEncode(nameValues[2 * i + 1])));
            return provider.ProcessRequest(action, parameters, settings);
        }

        private static T Copy<T>(ApiStatus s) where T : ApiStatus, new() => new T { Code = s.Code, SubCode = s.SubCode, ResultDocument = s.ResultDocument };

        private static string Find(ApiStatus s, string element, string attribute)
        {
            XElement e = s.ResultDocument?.Descendants(element).FirstOrDefault();
            return attribute == null ? (string)e?.Element("url-path") : (string)e?.Attribute(attribute);
        }

        public LoginStatus Login() => Login(settings.NetUser, settings.NetPassword);

        public LoginStatus Login(string login, string password) => Copy<LoginStatus>(Send("login", "login", login, "password", password));

        public UserInfoStatus GetUserInfo()
        {
            var s = Copy<UserInfoStatus>(Send("common-info"));
            s.SessionInfo = (string)s.ResultDocument?.Descendants("cookie").FirstOrDefault();
            return s;
        }

        public ApiStatus PrincipalUpdate(PrincipalSetup setup, out Principal principal)
        {
            ApiStatus s = Send("principal-update", "name", setup.Name, "first-name", setup.FirstName,
                "last-name", setup.LastName, "login", setup.Login, "password", setup.Password, "type", setup.PrincipalType.ToString(),
                "has-children", setup.HasChildren ? "1" : "0", "send-email", setup.SendEmail ? "true" : "false");
            // The fixed no-access answer never holds a principal element, so PrincipalId always
            // comes back null here; a server answering a successful principal-update would return
            // the new id.
            principal = new Principal { PrincipalId = Find(s, "principal", "principal-id") };
            return s;
        }

        public ApiStatus PrincipalGroupMembershipUpdate(string groupId, string principalId, bool isMember)
            => Send("group-membership-update", "group-id", groupId, "principal-id", principalId, "is-member", isMember ? "true" : "false");

        public ApiStatus PrincipalDelete(string[] principalIds)
            => Send("principals-delete", principalIds.SelectMany(id => new[] { "principal-id", id }).ToArray());

        public ApiStatus MeetingCreate(MeetingUpdateItem item, out MeetingDetail meetingDetail)
        {
            ApiStatus s = MeetingUpdate(item);
            // Code is never ok with this provider, so meetingDetail always comes back null.
            meetingDetail = s.Code == StatusCodes.ok ? new MeetingDetail { ScoId = Find(s, "sco", "sco-id"), UrlPath = Find(s, "sco", null) } : null;
            return s;
        }

        public ApiStatus MeetingUpdate(MeetingUpdateItem item)
            => Send("sco-update", "sco-id", item.ScoId, "folder-id", item.FolderId, "type", item.MeetingItemType.ToString(), "name", item.Name, "url-path", item.UrlPath);

        public MeetingDetailStatus GetMeetingDetail(string scoId)
        {
            var s = Copy<MeetingDetailStatus>(Send("sco-info", "sco-id", scoId));
            if (s.Code == StatusCodes.ok)
            {
                string urlPath = Find(s, "sco", null);
                s.Result = new MeetingDetail { ScoId = scoId, UrlPath = urlPath, FullUrl = new Uri(new Uri(settings.ServiceURL), urlPath).ToString() };
            }
            return s;
        }

        public ApiStatus PermissionsUpdate(string aclId, string principalId, PermissionId permissionId)
            => Send("permissions-update", "acl-id", aclId, "principal-id", principalId, "permission-id", permissionId.ToString());

        public bool Logout() => Send("logout").Code == StatusCodes.ok;
    }
}
