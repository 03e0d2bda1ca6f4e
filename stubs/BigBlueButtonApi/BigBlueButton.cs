// Stand-in for the BigBlueButton API client (BigBlueButtonApi), which is not served here. No conference server
// stands behind it: create is accepted, no meeting is ever running or found, there are no recordings, and Join
// builds the join URL from the API url, the parameters and the secret (SHA-1 checksum of "join" + query + secret).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using BigBlueButtonApi.Responses;

namespace BigBlueButtonApi
{
    public class BigBlueButton
    {
        private readonly string url, secret;

        public BigBlueButton(string apiUrl, string secret)
        {
            url = (apiUrl ?? "").TrimEnd('/');
            this.secret = secret;
        }

        public VersionResponse GetVersion() => new VersionResponse { ReturnCode = "SUCCESS", Version = "2.0" };

        public CreateMeetingResponse Create(string meetingId, string name, string attendeePW, string moderatorPW, bool muteOnStart,
            bool allowModsToUnmuteUsers, bool record, int maxParticipants, string welcome, string logoutUrl)
            => new CreateMeetingResponse { ReturnCode = "SUCCESS", MeetingID = meetingId };

        public string Join(string meetingId, string fullName, string password, bool redirect)
        {
            string query = "fullName=" + Uri.EscapeDataString(fullName ?? "") + "&meetingID=" + Uri.EscapeDataString(meetingId ?? "")
                + "&password=" + Uri.EscapeDataString(password ?? "") + "&redirect=" + (redirect ? "true" : "false");
            using (var sha1 = SHA1.Create())
            {
                string checksum = string.Concat(sha1.ComputeHash(Encoding.UTF8.GetBytes("join" + query + secret)).Select(b => b.ToString("x2")));
                return url + "/join?" + query + "&checksum=" + checksum;
            }
        }

        public IsMeetingRunningResponse IsMeetingRunning(string meetingId) => new IsMeetingRunningResponse { ReturnCode = "SUCCESS", Running = false };

        public MeetingInfoResponse GetMeetingInfo(string meetingId, string password)
            => new MeetingInfoResponse { ReturnCode = "FAILED", MessageKey = "notFound", Message = "A meeting with that ID does not exist" };

        public GetRecordingsResponse GetRecordings(string meetingId) => GetAllRecordings();

        public GetRecordingsResponse GetAllRecordings() => new GetRecordingsResponse { ReturnCode = "SUCCESS", Recordings = new List<Recording>() };
    }
}
