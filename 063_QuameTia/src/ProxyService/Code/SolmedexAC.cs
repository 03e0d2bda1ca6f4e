/*
 * Wraps an Adobe Connect server for a proxy service: it logs in, manages users and user groups,
 * creates and edits meeting folders and rooms, sets room and recording access, and lists
 * recordings. The SDK client `Api` is built lazily from `Settings` by `Init`, which most methods
 * call first. A successful `AdminLogin` or `UserLogin` stores `SessionInfo`. That token is then
 * passed to the `ConnectADP` and `MyPovider` helpers and appended to the room and recording URLs
 * handed back. `CreateUser` needs `UserGroupID` set first, and `CreateMetting` needs
 * `MeetingFolderID`, which `CreateMeetingsFolder` fills in. Results come back as a bool or an id
 * string, with failures described through the `ref` error argument.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using AdobeConnectSDK;
using AdobeConnectSDK.Common;
using AdobeConnectSDK.Interfaces;
using AdobeConnectSDK.Model;
using System.Xml.XPath;

namespace ProxyService.Code
{
    /// <summary>
    /// Holds one SDK client and one session, so every call on an instance runs under whichever
    /// login last succeeded.
    /// </summary>
    public class SolmedexAC
    {
        /// <summary>
        /// Group that `CreateUser` adds each new user to; `CreateUser` stops before any server call
        /// while this is empty. `CreateUserGroup` returns a group id but does not store it here, so
        /// the caller must assign it.
        /// </summary>
        public string UserGroupID { get; set; }
        /// <summary>
        /// Parent folder for rooms made by `CreateMetting`. It is set by a successful
        /// `CreateMeetingsFolder`, and a failed call leaves the earlier value in place.
        /// </summary>
        public string MeetingFolderID { get; set; }
        /// <summary>
        /// Must be assigned before the first call: `Init` does nothing while it is null, and
        /// `ServiceURL` is read from it for every `ConnectADP` helper.
        /// </summary>
        public ISdkSettings Settings { get; set; }

        /// <summary>
        /// Created once by `Init` and then reused by all later calls.
        /// </summary>
        private AdobeConnectXmlAPI Api { get; set; }
        /// <summary>
        /// Session token taken from `GetUserInfo` after a login. An empty value is what `IsLogedin`
        /// treats as logged out, and `Logout` resets it to empty.
        /// </summary>
        private string SessionInfo { get; set; }
        private string SessionDomain { get; set; }

        /// <summary>
        /// Leaves `Api` unset when `Settings` is null; otherwise builds it over an HTTP
        /// communication provider with the given settings.
        /// </summary>
        private void Init()
        {
            if (Settings == null)
                return;
            Api = new AdobeConnectXmlAPI(new HttpCommunicationProvider(), Settings);
        }

        /// <summary>
        /// Succeeds in two steps: the parameterless `Login`, then `GetUserInfo` to obtain the
        /// session token. It returns true only when both report ok, and the error text tells which
        /// step failed, without the sub code that `UserLogin` appends.
        /// </summary>
        public bool AdminLogin(ref string error)
        {
            if (Api == null)
                Init();
            bool loggedIn = false;
            error = string.Empty;
            if (Api.Login().Code == StatusCodes.ok)
            {
                var userInfo = Api.GetUserInfo();
                if (userInfo.Code == StatusCodes.ok)
                {
                    SessionInfo = userInfo.SessionInfo;
                    loggedIn = true;
                }
                else
                    error = "خطایی در دریافت اطلاعات کاربر رخ داده است";
            }
            else
                error = "ورود کاربر به ادوبی کانکت مقدور نمی باشد";
            return loggedIn;
        }

        /// <summary>
        /// Creates a group principal that can hold children. It returns the new principal id, or an
        /// empty string with the status sub code in `error`.
        /// </summary>
        public string CreateUserGroup(string GroupName, ref string error)
        {
            if (Api == null)
                Init();
            string groupId = string.Empty;
            error = string.Empty;
            Principal principal = new Principal();
            ApiStatus status = Api.PrincipalUpdate(new PrincipalSetup()
            {
                Name = GroupName,
                PrincipalType = PrincipalTypes.group,
                HasChildren = true
            }, out principal);
            if (status.Code == StatusCodes.ok)
                groupId = principal.PrincipalId;
            else
                error = "متاسفانه خطایی در ایجاد گروه کاربران رخ داده است.علت:" + status.SubCode;
            return groupId;
        }

        /// <summary>
        /// Same two-step flow as `AdminLogin` but with the given credentials. Afterwards
        /// `SessionInfo` belongs to this user, so later helper calls and URLs run under their
        /// session.
        /// </summary>
        public bool UserLogin(string username, string password, ref string error)
        {
            if (Api == null)
                Init();
            bool loggedIn = false;
            error = string.Empty;
            LoginStatus loginStatus = Api.Login(username, password);
            if (loginStatus.Code == StatusCodes.ok)
            {
                var userInfo = Api.GetUserInfo();
                if (userInfo.Code == StatusCodes.ok)
                {
                    SessionInfo = userInfo.SessionInfo;
                    loggedIn = true;
                }
                else
                    error = "خطایی در دریافت اطلاعات کاربر رخ داده است. علت:" + userInfo.SubCode;
            }
            else
                error = "ورود کاربر به ادوبی کانکت مقدور نمی باشد. علت:" + loginStatus.SubCode;
            return loggedIn;
        }

        /// <summary>
        /// Looks up the principal id for a login through `ConnectADP` using the current session. A
        /// null or empty lookup result is returned as "".
        /// </summary>
        public string GetUserId(string username)
        {
            if (Api == null)
                Init();
            ConnectADP detail = new ConnectADP(Settings.ServiceURL, SessionInfo);
            string principalIdByLogin = detail.GetPrincipalIdByLogin(username);
            if (!string.IsNullOrEmpty(principalIdByLogin))
                return principalIdByLogin;
            return "";
        }

        /// <summary>
        /// Returns true when a `principal-list` request filtered by login yields at least one
        /// `principal` element. A failed request or missing result document returns false with
        /// `error` left empty, so false alone does not separate "no such user" from "request
        /// failed".
        /// </summary>
        public bool IsExistsUser(string username, ref string error)
        {
            if (Api == null)
                Init();
            bool exists = false;
            error = string.Empty;
            MyPovider mpovider = new MyPovider(Settings, SessionInfo);
            // The username is appended to the filter as it stands; for example, "ali" sends
            // `filter-login=ali`.
            var response = mpovider.ProcessRequest("principal-list", "filter-login=" + username);
            if (response.Code != StatusCodes.ok || response.ResultDocument == null)
            {
                return false;
            }
            try
            {
                // A descendant XPath search, so `principal` nodes under any `principal-list`
                // element in the response count.
                exists = (response.ResultDocument.XPathSelectElements("//principal-list/principal").Any());
            }
            catch
            {
                error = "خطایی در بررسی وجود کاربر رخ داده است";
                return false;
            }
            return exists;
        }

        /// <summary>
        /// Creates a user principal with email notification off, then adds it to `UserGroupID`. If
        /// the membership step fails, the new id is still returned together with an error. A
        /// non-empty id plus a non-empty error means the user exists but is not in the group.
        /// </summary>
        public string CreateUser(string firstName, string lastName, string userName, string password, ref string error)
        {
            string userId = string.Empty;
            error = string.Empty;
            if (Api == null)
                Init();
            // Checked before `PrincipalUpdate`, so no user is created when there is no group to
            // place them in.
            if (string.IsNullOrEmpty(UserGroupID))
            {
                error = "گروه برای کاربران ایجاد نشده است";
                return userId;
            }
            Principal principal = new Principal();
            if (Api.PrincipalUpdate(new PrincipalSetup()
            {
                FirstName = firstName,
                LastName = lastName,
                Login = userName,
                Password = password,
                PrincipalType = PrincipalTypes.user,
                HasChildren = false,
                SendEmail = false
            }, out principal).Code == StatusCodes.ok)
            {
                userId = principal.PrincipalId;
                if (Api.PrincipalGroupMembershipUpdate(UserGroupID, principal.PrincipalId, true).Code != StatusCodes.ok)
                    error = "خطایی در تعیین گروه کاربر رخ داده است";
            }
            else
                error = "متاسفانه خطایی در ایجاد کاربر رخ داده است";
            return userId;
        }

        /// <summary>
        /// Delegates to `ConnectADP` and counts success only when its output upper-cases to "OK",
        /// so "ok" or "Ok" also pass. Any other output text is appended to `error`.
        /// </summary>
        public bool UpdateUser(string userId, string firstName, string lastName, string userName, ref string error)
        {
            if (Api == null)
                Init();
            bool updated = false;
            error = string.Empty;
            ConnectADP detail = new ConnectADP(Settings.ServiceURL, SessionInfo);
            string strOutPut = detail.UpdateUser(userId, firstName, lastName, userName);
            if (strOutPut.ToUpper() == "OK")
                updated = true;
            else
                error = "متاسفانه خطایی در ویرایش کاربر رخ داده است. علت: " + strOutPut;
            return updated;
        }

        /// <summary>
        /// Same "OK" test as `UpdateUser`, forwarding both the old and the new password to the
        /// helper.
        /// </summary>
        public bool UpdateUserPwd(string userId, string oldPass, string newPass, ref string error)
        {
            if (Api == null)
                Init();
            bool updated = false;
            error = string.Empty;
            ConnectADP detail = new ConnectADP(Settings.ServiceURL, SessionInfo);
            string strOutPut = detail.UpdateUserPassword(userId, oldPass, newPass);
            if (strOutPut.ToUpper() == "OK")
                updated = true;
            else
                error = "متاسفانه خطایی در ویرایش کاربر رخ داده است. علت: " + strOutPut;
            return updated;
        }

        /// <summary>
        /// Adds a user to an arbitrary group given by `groupId`, independent of `UserGroupID`.
        /// </summary>
        public bool PutUserInGroupManually(string groupId, string userId, ref string error)
        {
            if (Api == null)
                Init();
            bool added = false;
            error = string.Empty;
            if (Api.PrincipalGroupMembershipUpdate(groupId, userId, true).Code == StatusCodes.ok)
                added = true;
            else
                error = "متاسفانه خطایی در تغییر رمز کاربر رخ داده است";
            return added;
        }

        /// <summary>
        /// `PrincipalDelete` takes an array, so the single id is wrapped in a one-element array.
        /// </summary>
        public bool DeleteUser(string userId, ref string error)
        {
            if (Api == null)
                Init();
            bool deleted = false;
            error = string.Empty;
            if (Api.PrincipalDelete(new string[1]
            {
                userId
            }).Code == StatusCodes.ok)
                deleted = true;
            else
                error = "متاسفانه خطایی حذف کاربر رخ داده است";
            return deleted;
        }

        /// <summary>
        /// Creates a folder inside the folder id returned by `GetUserMeetingFolderID`, with its URL
        /// path built by `Helper.ClearUrl` from the folder name. On success it stores the new
        /// `ScoId` in `MeetingFolderID` and returns it; on failure it returns "".
        /// </summary>
        public string CreateMeetingsFolder(string folderName, ref string error)
        {
            if (Api == null)
                Init();
            string folderId = string.Empty;
            error = string.Empty;
            ConnectADP detail = new ConnectADP(Settings.ServiceURL, SessionInfo);

            // The helper's output is passed directly as the parent `FolderId` without being
            // checked.
            string strOutPut = detail.GetUserMeetingFolderID();
            MeetingDetail meetingDetail;
            ApiStatus status = Api.MeetingCreate(new MeetingUpdateItem()
            {
                Name = folderName,
                MeetingItemType = SCOtype.folder,
                UrlPath = Helper.ClearUrl(folderName),
                FolderId = strOutPut
            }, out meetingDetail);
            if (status.Code == StatusCodes.ok)
            {
                error = string.Empty;
                MeetingFolderID = meetingDetail.ScoId;
                return meetingDetail.ScoId;
            }
            error = "متاسفانه فولدر ساخته نشد. علت: " + status.SubCode;
            return folderId;
        }

        /// <summary>
        /// Makes two server calls: create the meeting under `MeetingFolderID`, then set guest
        /// access through `ConnectADP`. The room id and `UrlPath` are returned even when the access
        /// step fails, with `error` set, so a non-empty id plus an error means the room exists but
        /// its entry type was not applied.
        /// </summary>
        public string CreateMetting(string roomName, string roomLName, bool GuestCanLogin, ref string UrlPath, ref string error)
        {
            if (Api == null)
                Init();
            string meetingId = string.Empty;
            error = string.Empty;
            // Guard against creating a room with no parent folder; it returns "" before any server
            // call.
            if (string.IsNullOrEmpty(MeetingFolderID))
            {
                error = "پوشه نگهداری اتاق های مجازی ایجاد نشده است";
                return meetingId;
            }
            MeetingDetail meetingDetail;
            ApiStatus status = Api.MeetingCreate(new MeetingUpdateItem()
            {
                Name = roomName,
                MeetingItemType = SCOtype.meeting,
                UrlPath = Helper.ClearUrl(roomLName),
                FolderId = MeetingFolderID
            }, out meetingDetail);
            if (status.Code == StatusCodes.ok)
            {
                meetingId = meetingDetail.ScoId;
                // `UrlPath` is taken from the created meeting's detail rather than copied from the
                // requested value.
                UrlPath = meetingDetail.UrlPath;
                ConnectADP detail = new ConnectADP(Settings.ServiceURL, SessionInfo);
                string strOutPut = detail.UpdateMeetingPermission(meetingDetail.ScoId, GuestCanLogin);
                if (strOutPut.ToUpper() != "OK")
                    error = "اتاق ساخته شد ولی تعیین نوع ورود به آن با خطا مواجه شد. علت: " + strOutPut;
            }
            else
                error = "متاسفانه اتاق مجازی ساخته نشد. علت: " + status.SubCode;
            return meetingId;
        }

        /// <summary>
        /// Updates the name via `MeetingUpdate`, then the URL path and guest access through
        /// `ConnectADP`. It returns true only when `MeetingUpdate` and the access step both
        /// succeed; the URL step's outcome affects only `UrlPath`, which becomes "" on failure.
        /// </summary>
        public bool UpdateMetting(string meetingId, string roomName, string roomLName, bool GuestCanLogin, ref string UrlPath, ref string error)
        {
            if (Api == null)
                Init();
            bool updated = false;
            error = string.Empty;
            MeetingUpdateItem meetingUpdateItem = new MeetingUpdateItem();
            meetingUpdateItem.Name = roomName;
            // The cleaned path is computed first but sent separately through `UpdateMeetingUrl`,
            // not inside the update item.
            string roomUrlPath = Helper.ClearUrl(roomLName);
            meetingUpdateItem.MeetingItemType = SCOtype.meeting;
            meetingUpdateItem.ScoId = meetingId;
            meetingUpdateItem.FolderId = null;
            ApiStatus status = Api.MeetingUpdate(meetingUpdateItem);
            if (status.Code == StatusCodes.ok)
            {
                ConnectADP detail = new ConnectADP(Settings.ServiceURL, SessionInfo);
                string urlOutput = detail.UpdateMeetingUrl(meetingId, roomUrlPath);

                if (urlOutput.ToUpper() == "OK")
                {
                    UrlPath = roomUrlPath;
                    error = string.Empty;
                }
                else
                {
                    UrlPath = "";
                    error = "اطلاعات اتاق مجازی اصلاح شد ولی آدرس اتاق تغییر نکرد. علت: " + urlOutput;
                }
                error = string.Empty;
                string strOutPut = detail.UpdateMeetingPermission(meetingId, GuestCanLogin);
                if (strOutPut.ToUpper() == "OK")
                {
                    updated = true;
                }
                else
                {
                    error = "اتاق ویرایش شد ولی تعیین نوع ورود به آن با خطا مواجه شد. علت: " + strOutPut;
                }
            }
            else
                error = "متاسفانه خطایی در ویرایش اتاق مجازی رخ داد. علت: " + status.SubCode;
            return updated;
        }

        /// <summary>
        /// Deletes the room as a SCO through `ConnectADP`, using the same case-insensitive "OK"
        /// test.
        /// </summary>
        public bool DeleteMetting(string meetingId, ref string error)
        {
            if (Api == null)
                Init();
            bool deleted = false;
            error = string.Empty;
            ConnectADP detail = new ConnectADP(Settings.ServiceURL, SessionInfo);
            string strOutPut = detail.DeleteSco(meetingId);
            if (strOutPut.ToUpper() == "OK")
            {
                error = string.Empty;
                deleted = true;
            }
            else
                error = "متاسفانه اتاق مجازی حذف نشد. علت: " + strOutPut;
            return deleted;
        }

        /// <summary>
        /// Returns the meeting detail, or null with a sub code in `error`. On success `error` is
        /// not reset and keeps whatever the caller passed in.
        /// </summary>
        public MeetingDetail GetMeetingInfo(string meetingId, ref string error)
        {
            if (Api == null)
                Init();
            MeetingDetailStatus meetingDetail = Api.GetMeetingDetail(meetingId);
            if (meetingDetail.Code == StatusCodes.ok)
                return meetingDetail.Result;
            error = "متاسفانه اتاق یافت نشد. علت: " + meetingDetail.SubCode;
            return null;
        }

        /// <summary>
        /// `isHost` chooses the permission: true grants host and false grants view; for example,
        /// `AddUserToRoom(m, u, false)` makes the user a viewer of room `m`.
        /// </summary>
        public bool AddUserToRoom(string meetingId, string userId, bool isHost, ref string error)
        {
            if (Api == null)
                Init();
            bool added = false;
            error = string.Empty;
            ApiStatus status = Api.PermissionsUpdate(meetingId, userId, isHost ? PermissionId.host : PermissionId.view);
            if (status.Code == StatusCodes.ok)
                added = true;
            else
                error = "متاسفانه خطایی در تخصیص کاربر به اتاق رخ داده است. علت: " + status.SubCode;
            return added;
        }

        /// <summary>
        /// Revokes the user's access by sending the remove permission for this room.
        /// </summary>
        public bool RemoveUserFromRoom(string meetingId, string userId, ref string error)
        {
            if (Api == null)
                Init();
            bool removed = false;
            error = string.Empty;
            ApiStatus status = Api.PermissionsUpdate(meetingId, userId, PermissionId.remove);
            if (status.Code == StatusCodes.ok)
                removed = true;
            else
                error = "متاسفانه خطایی در حذف کاربر از اتاق رخ داده است. علت: " + status.SubCode;
            return removed;
        }

        /// <summary>
        /// Builds a join link from the meeting's `FullUrl` plus the current token; for example, a
        /// `FullUrl` ending in `/room1/` becomes `/room1/?session=` followed by `SessionInfo`.
        /// </summary>
        public string GetMeetingUrl(string meetingId, ref string error)
        {
            if (Api == null)
                Init();
            string url = "";
            error = string.Empty;
            MeetingDetailStatus meetingDetail = Api.GetMeetingDetail(meetingId);
            if (meetingDetail.Code == StatusCodes.ok)
                url = meetingDetail.Result.FullUrl + "?session=" + SessionInfo;
            else
                error = "متاسفانه خطایی در دریافت آدرس اتاق رخ داد. علت: " + meetingDetail.SubCode;
            return url;
        }

        /// <summary>
        /// Checks only the locally stored token and makes no server call.
        /// </summary>
        public bool IsLogedin()
        {
            return !string.IsNullOrEmpty(SessionInfo);
        }

        /// <summary>
        /// Clears `SessionInfo` only when the server logout reports success; otherwise the token is
        /// kept and `IsLogedin` still returns true.
        /// </summary>
        public bool Logout()
        {
            if (Api == null)
                Init();
            bool loggedOut = Api.Logout();
            if (loggedOut)
                SessionInfo = string.Empty;
            return loggedOut;
        }

        /// <summary>
        /// Turns each node from `ConnectADP.GetAllRecording` that has a `sco` child into an
        /// `ACRecording`, skipping nodes without one. `sco-id` is read with `long.Parse`, so a
        /// non-numeric id throws. `name`, `url-path` and `duration` are read as plain text.
        /// </summary>
        public List<ACRecording> GetAllRecording(string meetingId)
        {
            List<ACRecording> acRecordingList = new List<ACRecording>();
            ConnectADP detail = new ConnectADP(Settings.ServiceURL, SessionInfo);
            foreach (XmlNode node in detail.GetAllRecording(meetingId))
            {
                if (node.SelectSingleNode("sco") != null)
                {
                    long recId = long.Parse(node.SelectSingleNode("sco").Attributes["sco-id"].Value);
                    string name = node.SelectSingleNode("sco/name").InnerText;
                    string urlPath = node.SelectSingleNode("sco/url-path").InnerText;
                    string duration = node.SelectSingleNode("sco/duration").InnerText;
                    acRecordingList.Add(new ACRecording()
                    {
                        RecId = recId,
                        Name = name,
                        UrlPath = urlPath,
                        Duration = duration
                    });
                }
            }
            return acRecordingList;
        }

        /// <summary>
        /// Same as `GetAllRecording`, except each URL path gets `?session=` and the current token
        /// appended, so the link carries this session.
        /// </summary>
        public List<ACRecording> GetAllRecordingPortal(string meetingId)
        {
            List<ACRecording> acRecordingList = new List<ACRecording>();
            ConnectADP detail = new ConnectADP(Settings.ServiceURL, SessionInfo);
            foreach (XmlNode node in detail.GetAllRecording(meetingId))
            {
                if (node.SelectSingleNode("sco") != null)
                {
                    long recId = long.Parse(node.SelectSingleNode("sco").Attributes["sco-id"].Value);
                    string name = node.SelectSingleNode("sco/name").InnerText;
                    string urlPath = node.SelectSingleNode("sco/url-path").InnerText + "?session=" + SessionInfo;
                    string duration = node.SelectSingleNode("sco/duration").InnerText;
                    acRecordingList.Add(new ACRecording()
                    {
                        RecId = recId,
                        Name = name,
                        UrlPath = urlPath,
                        Duration = duration
                    });
                }
            }
            return acRecordingList;
        }

        /// <summary>
        /// Passes `isPublic` to `ConnectADP` and applies the same "OK" test. It uses only
        /// `Settings` and `SessionInfo` and never calls `Init`.
        /// </summary>
        public bool UpdateRecordPermission(string recId, bool isPublic, ref string error)
        {
            error = string.Empty;
            ConnectADP detail = new ConnectADP(Settings.ServiceURL, SessionInfo);
            string strOutPut = detail.UpdateRecordPermission(recId, isPublic);
            if (strOutPut.ToUpper() == "OK")
                return true;
            error = "متاسفانه خطایی در تغییر دسترسی رخ داد. علت: " + strOutPut;
            return false;
        }
    }
}
