// Stand-in for the Adobe Connect SDK's settings, interfaces, status and model types, which are not served here.
using System.Xml.Linq;
using AdobeConnectSDK.Common;
using AdobeConnectSDK.Model;

namespace AdobeConnectSDK.Interfaces
{
    public interface ISdkSettings
    {
        string ServiceURL { get; set; }
        string NetUser { get; set; }
        string NetPassword { get; set; }
    }

    public interface ICommunicationProvider
    {
        ApiStatus ProcessRequest(string action, string parameters, ISdkSettings settings);
    }
}

namespace AdobeConnectSDK.Common
{
    public class SdkSettings : Interfaces.ISdkSettings
    {
        public string ServiceURL { get; set; }
        public string NetUser { get; set; }
        public string NetPassword { get; set; }
        public string NetDomain { get; set; }
        public string ProxyUrl { get; set; }
        public string ProxyUser { get; set; }
        public string ProxyPassword { get; set; }
        public string ProxyDomain { get; set; }
        public bool UseSessionParam { get; set; }
    }

    /// <summary>
    /// These enums hold only the members the site uses, while the Adobe Connect XML API has more
    /// status codes (such as invalid and no-data), principal types, SCO types and permissions.
    /// </summary>
    public enum StatusCodes { ok, no_access }
    public enum PrincipalTypes { user, group }
    public enum SCOtype { folder, meeting }
    public enum PermissionId { host, view, remove }
}

namespace AdobeConnectSDK.Model
{
    public class ApiStatus
    {
        public StatusCodes Code { get; set; }
        public string SubCode { get; set; }
        public XDocument ResultDocument { get; set; }
    }

    public class LoginStatus : ApiStatus { }
    public class UserInfoStatus : ApiStatus { public string SessionInfo { get; set; } }
    public class MeetingDetailStatus : ApiStatus { public MeetingDetail Result { get; set; } }

    public class Principal { public string PrincipalId { get; set; } }

    public class PrincipalSetup
    {
        public string Name { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Login { get; set; }
        public string Password { get; set; }
        public PrincipalTypes PrincipalType { get; set; }
        public bool HasChildren { get; set; }
        public bool SendEmail { get; set; }
    }

    public class MeetingUpdateItem
    {
        public string ScoId { get; set; }
        public string FolderId { get; set; }
        public string Name { get; set; }
        public string UrlPath { get; set; }
        public SCOtype MeetingItemType { get; set; }
    }

    public class MeetingDetail
    {
        public string ScoId { get; set; }
        public string UrlPath { get; set; }
        public string FullUrl { get; set; }
    }
}
