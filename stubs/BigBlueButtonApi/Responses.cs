// Stand-in for the BigBlueButton API client's response types (BigBlueButtonApi.Responses), which is not served here.
using System.Collections.Generic;

namespace BigBlueButtonApi.Responses
{
    public class BaseResponse
    {
        public string ReturnCode { get; set; }
        public string MessageKey { get; set; }
        public string Message { get; set; }
    }

    public class VersionResponse : BaseResponse { public string Version { get; set; } }

    public class CreateMeetingResponse : BaseResponse { public string MeetingID { get; set; } }

    public class IsMeetingRunningResponse : BaseResponse { public bool Running { get; set; } }

    public class MeetingInfoResponse : BaseResponse { }

    public class GetRecordingsResponse : BaseResponse { public List<Recording> Recordings { get; set; } }

    public class Recording { }
}
