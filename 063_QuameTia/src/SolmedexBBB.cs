/*
 * Thin wrapper over a BigBlueButton API client that turns its responses into booleans, URLs or
 * null. Every call goes through the single client built in the constructor from the API URL and
 * secret. A response counts as successful only when its ReturnCode equals SUCCESS, regardless of
 * case.
 */
using System;
using System.Linq;
using BigBlueButtonApi.Responses;
using BigBlueButtonApi;

public class SolmedexBBB
{
    #region "Properties"

    /// <summary>
    /// Set once by the constructor and used by every method.
    /// </summary>
    private BigBlueButtonApi.BigBlueButton BBB { get; set; }

    #endregion

    #region "Constructors"

    public SolmedexBBB(string apiUrl, string secKey)
    {
        BBB = new BigBlueButtonApi.BigBlueButton(apiUrl, secKey);
    }

    #endregion

    #region "Methodes"

    public string GetVersion()
    {
        return BBB.GetVersion().Version;
    }

    /// <summary>
    /// Creates a meeting with fixed settings: muted on start, moderators allowed to unmute, no
    /// recording, no welcome message and a fixed participant limit. Returns true on SUCCESS;
    /// otherwise it puts the response message in error and returns false.
    /// </summary>
    public bool CreateMeeting( string meetingId, string name, string attendeePassword
                             , string moderatorPassword, string logoutUrl, ref string error)
    {
        error = String.Empty;
        bool muteOnStart = true;
        bool allowModsToUnmuteUsers = true;
        int maxParticipants = 76894;
        string welcomeMessage = null;
        bool record = false;
        var response = BBB.Create(meetingId.ToString(), name, attendeePassword, moderatorPassword,
                                 muteOnStart, allowModsToUnmuteUsers, record, maxParticipants, welcomeMessage, logoutUrl);

        if (response.ReturnCode.ToUpper() == "SUCCESS")
        {
            return true;
        }
        else
        {
            error = response.Message;
            return false;
        }

    }

    /// <summary>
    /// Returns the join URL the client builds for this meeting, name and password.
    /// </summary>
    public string JoinToMeeting(string meetingId, string fullName, string password, bool redirect = true)
    {
        return BBB.Join(meetingId, fullName, password, redirect);
    }


    /// <summary>
    /// True only when the call succeeds and the meeting is reported running, so a failed call reads
    /// as not running.
    /// </summary>
    public bool IsMeetingRunning(string meetingId)
    {
        var response = BBB.IsMeetingRunning(meetingId);
        return (response.ReturnCode.ToUpper() == "SUCCESS" &&
                response.Running == true);
    }

    /// <summary>
    /// Returns the meeting info on SUCCESS and null otherwise, so callers must check for null.
    /// </summary>
    public MeetingInfoResponse GetMeetingInfo(string meetingId, string password)
    {
        MeetingInfoResponse response = BBB.GetMeetingInfo(meetingId,password);
        if (response.ReturnCode.ToUpper() == "SUCCESS")
        {
            return response;
        }
        return null;
    }

    /// <summary>
    /// Builds a join URL with the attendee password under the default name guest, then appends
    /// guest=true as an extra query parameter.
    /// </summary>
    public string JoinAsGuest(string meetingId, string attendeePass,string fullName = "guest")
    {
        return this.BBB.Join(meetingId, fullName, attendeePass, true) + "&guest=true";
    }

    /// <summary>
    /// Returns the recordings of one meeting on SUCCESS, otherwise null.
    /// </summary>
    public GetRecordingsResponse GetMeetingRecords(string meetingId)
    {
        GetRecordingsResponse response = this.BBB.GetRecordings(meetingId);
        if (response.ReturnCode.ToUpper() == "SUCCESS")
        {
            return response;
        }

        return null;
    }

    /// <summary>
    /// Returns all recordings on SUCCESS, otherwise null.
    /// </summary>
    public GetRecordingsResponse GetAllRecords()
    {
        GetRecordingsResponse response = this.BBB.GetAllRecordings();
        if (response.ReturnCode.ToUpper() == "SUCCESS")
        {
            return response;
        }

        return null;
    }

    #endregion
}
