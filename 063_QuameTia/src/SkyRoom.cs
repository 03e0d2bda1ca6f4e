/*
 * Wraps a remote room and user service reached over HTTP, and defines the JSON shapes it
 * exchanges. Every public method builds a dictionary of parameters and passes it, with an action
 * name, to SendRequest. It runs the returned text through HasError and only then parses it into
 * one of the nested result models, whose ok flag and result field mirror the service's envelope.
 * Failures come back through the ref error string together with a default value, such as an empty
 * list, zero, false, an empty string or an id reset to 0. APIUrl and APIkey must be set before any
 * call, since every request goes to their concatenation.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Cryptography;
using System.Net.Security;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json.Linq;
using System.Web.ApplicationServices;
public class SkyRoom
{

    #region "Properties"

    /// <summary>
    /// Base address of the service. SendRequest appends APIkey directly to it, so it must end where
    /// the key belongs in the URL.
    /// </summary>
    public string APIUrl { get; set; }
    /// <summary>
    /// Appended verbatim to APIUrl to form the request address of every call.
    /// </summary>
    public string APIkey { get; set; }
    public static readonly String VERSION = "1.0 beta";

    /// <summary>
    /// Values for the status field of rooms and users, sent as they are in create and update
    /// requests.
    /// </summary>
    public static readonly int ROOM_STATUS_DISABLED = 0;
    public static readonly int ROOM_STATUS_ENABLED = 1;

    public static readonly int USER_STATUS_DISABLED = 0;
    public static readonly int USER_STATUS_ENABLED = 1;

    /// <summary>
    /// Values for the gender field of Sky_User.
    /// </summary>
    public static readonly int USER_GENDER_UNKNOWN = 0;
    public static readonly int USER_GENDER_MALE = 1;
    public static readonly int USER_GENDER_FEMALE = 2;

    /// <summary>
    /// Access levels sent as the access value by AddRoomUsers, UpdateRoomUser and AddUserRooms.
    /// </summary>
    public static readonly int USER_ACCESS_NORMAL = 1;
    public static readonly int USER_ACCESS_PRESENTER = 2;
    public static readonly int USER_ACCESS_OPERATOR = 3;
    public static readonly int USER_ACCESS_ADMIN = 4;

    /// <summary>
    /// Whole response strings that HasError treats as failures, compared without regard to case. A
    /// response must equal an entry exactly, not merely contain it.
    /// </summary>
    public static readonly string[] Errors = new string[]
    {
        "Internal Server Error","Network Error", "Invalid Response"
    };
    #endregion

    #region "Models"

    #region "Room Models"

    /// <summary>
    /// Full room record as returned inside getRoom's result. Most fields are nullable, so values
    /// missing from the JSON stay null instead of becoming 0 or false.
    /// </summary>
    public class Sky_Room
    {
        public long id { get; set; }
        public string name { get; set; }
        public string title { get; set; }
        public string description { get; set; }
        public int? status { get; set; }
        public long? create_time { get; set; }
        public long? update_time { get; set; }
        public long? time_limit { get; set; }
        public long? time_usage { get; set; }
        public long? time_total { get; set; }
        public bool? guest_login { get; set; }
        public bool? op_login_first { get; set; }
        public int? max_users { get; set; }
        public int? session_duration { get; set; }
    }

    /// <summary>
    /// Short room entry in the list returned by getRooms.
    /// </summary>
    public class Sky_SmallRoom
    {
        public int id { get; set; }
        public string name { get; set; }
        public string title { get; set; }
        public int status { get; set; }
    }

    /// <summary>
    /// Envelope of getRooms: an ok flag plus the list of short room entries.
    /// </summary>
    public class Sky_RoomList
    {
        public bool ok { get; set; }
        public List<Sky_SmallRoom> result { get; set; }
    }

    /// <summary>
    /// Shape of a room to create, holding only the fields a new room needs.
    /// </summary>
    public class Sky_NewRoom
    {
        public string name { get; set; }
        public string title { get; set; }
        public bool guest_login { get; set; }
        public bool op_login_first { get; set; }
        public int max_users { get; set; }
    }
    #endregion

    #region "User Models"

    /// <summary>
    /// Full user record. Password is sent by CreateUser and UpdateUser, but GetUser does not copy
    /// it back. Nullable fields stay null when absent from the JSON.
    /// </summary>
    public class Sky_User
    {
        public int id { get; set; }
        public string username { get; set; }
        public string nickname { get; set; }
        public string password { get; set; }
        public string email { get; set; }
        public string fname { get; set; }
        public string lname { get; set; }
        public int? gender { get; set; }
        public int? status { get; set; }
        public bool? is_public { get; set; }
        public long? time_limit { get; set; }
        public long? time_usage { get; set; }
        public long? time_total { get; set; }
        public long? expiry_date { get; set; }
        public long? create_time { get; set; }
        public long? update_time { get; set; }
    }

    /// <summary>
    /// Envelope of getUser.
    /// </summary>
    public class Sky_UserObject
    {
        public bool ok { get; set; }
        public Sky_User result { get; set; }
    }

    /// <summary>
    /// Short user entry in the list returned by getUsers.
    /// </summary>
    public class Sky_SmallUser
    {
        public int id { get; set; }
        public string username { get; set; }
        public string nickname { get; set; }
        public int status { get; set; }
    }

    /// <summary>
    /// Envelope of getUsers.
    /// </summary>
    public class Sky_AllUserObject
    {
        public bool ok { get; set; }
        public List<Sky_SmallUser> result { get; set; }
    }

    /// <summary>
    /// Shape of a user to create.
    /// </summary>
    public class Sky_NewUser
    {
        public string username { get; set; }
        public string password { get; set; }
        public string nickname { get; set; }
        public int status { get; set; }
        public bool is_public { get; set; }
    }

    /// <summary>
    /// One room a user belongs to, with the user's access level in it, as listed by getUserRooms.
    /// </summary>
    public class Sky_UserRoom
    {
        public int room_id { get; set; }
        public string name { get; set; }
        public string title { get; set; }
        public int access { get; set; }
    }

    /// <summary>
    /// Envelope of getUserRooms.
    /// </summary>
    public class Sky_UserRoomObject
    {
        public bool ok { get; set; }
        public List<Sky_UserRoom> result { get; set; }
    }

    #endregion


    #region "Result Models"

    /// <summary>
    /// Body the service sends on failure. HasError reads error_message from it once it sees an
    /// error_code key.
    /// </summary>
    public class Sky_ErrorObject
    {
        public bool ok { get; set; }
        public int error_code { get; set; }
        public string error_message { get; set; }
    }

    /// <summary>
    /// Envelope of getRoom.
    /// </summary>
    public class Sky_RoomObject
    {
        public bool ok { get; set; }
        public Sky_Room result { get; set; }
    }

    /// <summary>
    /// Envelope whose result is a string, used for the room and login URLs.
    /// </summary>
    public class Sky_StringResult
    {
        public bool ok { get; set; }
        public string result { get; set; }
    }

    /// <summary>
    /// Envelope whose result is a number: a count, a new id, or an affected count that callers
    /// compare with 1 or 0.
    /// </summary>
    public class Sky_IntegerResult
    {
        public bool ok { get; set; }
        public int result { get; set; }
    }

    /// <summary>
    /// Envelope whose result is a boolean, read by DeleteUser.
    /// </summary>
    public class Sky_BoolResult
    {
        public bool ok { get; set; }
        public bool result { get; set; }
    }

    /// <summary>
    /// One member of a room with an access level. AddRoomUsers and UpdateRoomUser read user_id and
    /// access from it.
    /// </summary>
    public class Sky_RoomUser
    {
        public long user_id { get; set; }
        public string username { get; set; }
        public string nickname { get; set; }
        public int access { get; set; }
    }

    /// <summary>
    /// Envelope of getRoomUsers.
    /// </summary>
    public class Sky_RoomUsers
    {
        public bool ok { get; set; }
        public List<Sky_RoomUser> result { get; set; }
    }

    #endregion

    #endregion

    #region "Private Methods"

    /// <summary>
    /// Posts one action to the service as form fields and returns either the response JSON or an
    /// error string marked by a numeric prefix. The body always has an action field, plus a params
    /// field holding paramz as compact JSON when paramz is not null. A success status yields the
    /// body reparsed and written out as indented JSON. A failure status yields "-1: " plus the
    /// reason phrase, a failed wait yields "-2 " plus the messages, and unreadable JSON yields "-3
    /// " plus the message. Other exception types pass to the caller.
    /// </summary>
    private string SendRequest(string action, object paramz)
    {

        // A new client is made per call, so the Accept header added below is set once per request
        // and does not accumulate.
        var httpClient = new HttpClient();

        // Action-only body, kept when there are no parameters, as for getRooms, countRooms,
        // getUsers and countUsers.
        System.Net.Http.FormUrlEncodedContent values = new System.Net.Http.FormUrlEncodedContent(
            new List<KeyValuePair<string, string>>(){
                new KeyValuePair<String, String>("action",action)});

        if (paramz != null)
        {
            var settings = new JsonSerializerSettings();
            // Camel-case naming changes only the first letter of names. The dictionary keys built
            // by the public methods already start in lower case, so they go out as written; for
            // example, room_id stays room_id.
            settings.ContractResolver = new CamelCasePropertyNamesContractResolver();
            var jsonString = JsonConvert.SerializeObject(paramz, Newtonsoft.Json.Formatting.None, settings);

            // Replaces the action-only body so both fields travel in one form body, e.g.
            // action=getRoom and params={"room_id":5}.
            values = new FormUrlEncodedContent(
                new List<KeyValuePair<string, string>>(){
                    new KeyValuePair<String, String>("action",action),
                    new KeyValuePair<String, String> ("params",jsonString)});
        }

        httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        try
        {
            // Blocking on Result wraps any transport failure in an AggregateException, which is
            // what the -2 branch catches.
            var response = httpClient.PostAsync(APIUrl + APIkey, values).Result;
            if (response.IsSuccessStatusCode)
            {
                string retString = response.Content.ReadAsStringAsync().Result;
                // A body that is not valid JSON throws JsonReaderException here, which the -3
                // branch turns into an error string.
                var poplist = JsonConvert.DeserializeObject<Dictionary<String, Object>>(retString);
                return JsonConvert.SerializeObject(poplist, Newtonsoft.Json.Formatting.Indented);
            }
            else
            {
                // HasError treats any text starting with -1 as a failure and passes it on whole as
                // the error message.
                return "-1: " + response.ReasonPhrase;
            }
        }
        catch (AggregateException agg)
        {
            string error = "-2 " + agg.Message;
            // Appends every inner message, e.g. "-2 One or more errors occurred.: An error
            // occurred while sending the request."
            foreach (Exception ex in agg.InnerExceptions)
            {
                error += ": " + ex.Message;
            }
            return error;
        }
        catch (JsonReaderException jEx)
        {
            return "-3 " + jEx.Message;
        }

    }

    /// <summary>
    /// Decides whether a SendRequest result is a failure and, if so, puts the message in error.
    /// Error is cleared first, so a false return leaves it empty. Three checks run in order. First
    /// comes an exact, case-insensitive match against Errors, then a -1, -2 or -3 prefix, where the
    /// whole result becomes the message. Otherwise result is parsed as a JSON object and searched
    /// for an error_code key, in which case error_message is taken from it. Text reaching the last
    /// step must be a JSON object, or JObject.Parse throws.
    /// </summary>
    private static bool HasError(string result, ref string error)
    {
        bool res = false;
        error = "";

        foreach (string item in Errors)
        {
            if (result.ToLower() == item.ToLower())
            {
                error = result;
                return true;
            }
        }
        // Example: "-1: Not Found" matches here, so error becomes "-1: Not Found" and true is
        // returned without any parsing.
        if (result.StartsWith("-1") || result.StartsWith("-2") || result.StartsWith("-3"))
        {
            res = true;
            error = result;
        }
        else
        {
            if (error != "")
                res = true;

            var obj = JObject.Parse(result);
            // The search runs over the whole reformatted text, so an error_code key is found
            // whether it sits at the top level or nested.
            if (obj.ToString().IndexOf("error_code") >= 0)
            {
                Sky_ErrorObject eRes = JsonConvert.DeserializeObject<Sky_ErrorObject>(obj.ToString());
                error = eRes.error_message;
                res = true;
            }
        }

        return res;
    }

    #endregion

    #region "Public Methods"


    #region "Room Methods"

    /// <summary>
    /// Fetches one room by id. On error it returns a new Sky_Room with id 0 and null fields rather
    /// than null. When ok is false the same empty room comes back with error still empty, so id 0
    /// is the signal to check as well as error. Fields are copied one by one into the fresh object.
    /// </summary>
    public Sky_Room GetRoom(int RoomID,ref string error)
    {
        error = "";
        string action = "getRoom";
        Sky_Room room = new Sky_Room();

        Dictionary<string, object> paramz = new Dictionary<string, object>();
        paramz.Add("room_id", RoomID);

        var result = SendRequest(action, paramz);

        if (HasError(result, ref error))
        {
            return room;
        }

        var obj = JObject.Parse(result);
        Sky_RoomObject roomObj = JsonConvert.DeserializeObject<Sky_RoomObject>(obj.ToString());
        if (roomObj != null)
        {
            if (roomObj.ok)
            {
                room.id = roomObj.result.id;
                room.name = roomObj.result.name;
                room.title = roomObj.result.title;
                room.description = roomObj.result.description;
                room.status = roomObj.result.status;
                room.create_time = roomObj.result.create_time;
                room.update_time = roomObj.result.update_time;
                room.time_limit = roomObj.result.time_limit;
                room.time_usage = roomObj.result.time_usage;
                room.time_total = roomObj.result.time_total;
                room.guest_login = roomObj.result.guest_login;
                room.op_login_first = roomObj.result.op_login_first;
                room.max_users = roomObj.result.max_users;
                room.session_duration = roomObj.result.session_duration;
            }
        }

        return room;
    }

    /// <summary>
    /// Lists all rooms through getRooms, which takes no parameters. On error the empty list is
    /// returned; otherwise the list is whatever result holds, without checking ok.
    /// </summary>
    public List<Sky_SmallRoom> GetAllRooms(ref string error)
    {
        error = "";
        List<Sky_SmallRoom> items = new List<Sky_SmallRoom>();

        string action = "getRooms";

        string result = SendRequest(action, null);

        if (HasError(result, ref error))
        {
            return items;
        }

        var obj = JObject.Parse(result);
        Sky_RoomList roomList = JsonConvert.DeserializeObject<Sky_RoomList>(obj.ToString());

        if (roomList != null)
        {
            items = roomList.result;
        }

        return items;
    }

    /// <summary>
    /// Asks the service for a room's URL. Returns "" on error, and result as it is otherwise, which
    /// is null when the response has no result field.
    /// </summary>
    public string GetRoomUrl(long RoomID,ref string error)
    {
        error = "";
        string url = "";
        string action = "getRoomUrl";
        Dictionary<string, object> paramz = new Dictionary<string, object>();
        paramz.Add("room_id", RoomID);

        string result = SendRequest(action, paramz);

        if (HasError(result, ref error))
        {
            return "";
        }

        var obj = JObject.Parse(result);
        Sky_StringResult urlRes = JsonConvert.DeserializeObject<Sky_StringResult>(obj.ToString());

        if (urlRes != null)
        {
            url = urlRes.result;
        }

        return url;
    }

    /// <summary>
    /// Returns the number of rooms from countRooms, or 0 on error. A caller can tell that apart
    /// from a service with no rooms only by reading error.
    /// </summary>
    public int GetRoomCount(ref string error)
    {
        error = "";
        int count = 0;
        string action = "countRooms";

        string result = SendRequest(action, null);

        if (HasError(result, ref error))
        {
            return 0;
        }

        var obj = JObject.Parse(result);
        Sky_IntegerResult count_Res = JsonConvert.DeserializeObject<Sky_IntegerResult>(obj.ToString());

        if (count_Res != null)
        {
            count = count_Res.result;
        }

        return count;
    }

    /// <summary>
    /// Creates a room from the caller's object, then replaces that object through the ref parameter
    /// with the record the service stores, fetched by GetRoom using the new id. On failure the
    /// caller's object is kept with id set to 0, so id 0 after the call means nothing was created.
    /// Errors from the follow-up fetch go to a local and are not reported. If that fetch fails,
    /// room becomes the empty record GetRoom returns.
    /// </summary>
    public void CreateRoom(ref Sky_Room room,ref string error)
    {
        error = "";
        string action = "createRoom";
        System.Collections.Generic.Dictionary<string, object> paramz = new System.Collections.Generic.Dictionary<string, object>();
        paramz.Add("name", room.name);
        paramz.Add("title", room.title);
        // Nullable fields go out as JSON null when unset.
        paramz.Add("max_users", room.max_users);
        paramz.Add("guest_login", room.guest_login);
        paramz.Add("description", room.description);
        paramz.Add("session_duration", room.session_duration);
        paramz.Add("op_login_first", room.op_login_first);
        paramz.Add("status", room.status);

        var result = SendRequest(action, paramz);

        if (HasError(result, ref error))
        {
            room.id = 0;
            return;
        }

        var obj = JObject.Parse(result);
        Sky_IntegerResult room_Res = JsonConvert.DeserializeObject<Sky_IntegerResult>(obj.ToString());

        if (room_Res != null)
        {
            if (room_Res.ok)
            {
                string error2 = "";
                // The new id arrives as the integer result of createRoom.
                room = GetRoom(room_Res.result,ref error2);
            }
            else
            {
                room.id = 0;
            }
        }
        else
        {
            room.id = 0;
        }
    }

    /// <summary>
    /// Sends every editable field of room under its id. Returns true only when ok is set and the
    /// result is exactly 1, so 0 or any other number counts as not updated, with error left empty.
    /// </summary>
    public bool UpdateRoom(Sky_Room room,ref string error)
    {
        error = "";
        string action = "updateRoom";
        Dictionary<string, object> paramz = new Dictionary<string, object>();
        paramz.Add("room_id", room.id);
        paramz.Add("name", room.name);
        paramz.Add("title", room.title);
        paramz.Add("max_users", room.max_users);
        paramz.Add("guest_login", room.guest_login);
        paramz.Add("description", room.description);
        paramz.Add("session_duration", room.session_duration);
        paramz.Add("op_login_first", room.op_login_first);
        paramz.Add("status", room.status);

        var result = SendRequest(action, paramz);

        if (HasError(result, ref error))
        {
            return false;
        }

        var obj = JObject.Parse(result);
        Sky_IntegerResult updateRoom = JsonConvert.DeserializeObject<Sky_IntegerResult>(obj.ToString());

        if (updateRoom != null)
        {
            if (updateRoom.ok && updateRoom.result == 1)
                return true;
            else
                return false;
        }

        return false;
    }

    /// <summary>
    /// Deletes a room by id. As in UpdateRoom, success means ok with a result of exactly 1.
    /// </summary>
    public bool DeleteRoom(long RoomID,ref string error)
    {
        error = "";
        string action = "deleteRoom";
        Dictionary<string, object> paramz = new Dictionary<string, object>();
        paramz.Add("room_id", RoomID);

        string result = SendRequest(action, paramz);

        if (HasError(result, ref error))
        {
            return false;
        }

        var obj = JObject.Parse(result);
        Sky_IntegerResult deleteRes = JsonConvert.DeserializeObject<Sky_IntegerResult>(obj.ToString());

        if (deleteRes != null)
        {
            if (deleteRes.ok && deleteRes.result == 1)
                return true;
            else
                return false;
        }

        return false;
    }

    /// <summary>
    /// Lists a room's members with their access levels. The list is replaced only when ok is true,
    /// so an ok of false gives an empty list.
    /// </summary>
    public List<Sky_RoomUser> GetRoomUsers(long RoomID,ref string error)
    {
        error = "";
        List<Sky_RoomUser> items = new List<Sky_RoomUser>();

        string action = "getRoomUsers";
        Dictionary<string, object> paramz = new Dictionary<string, object>();
        paramz.Add("room_id", RoomID);

        var result = SendRequest(action, paramz);

        if (HasError(result, ref error))
        {
            return items;
        }

        var obj = JObject.Parse(result);
        Sky_RoomUsers retUsers = JsonConvert.DeserializeObject<Sky_RoomUsers>(obj.ToString());

        if (retUsers != null)
        {
            if (retUsers.ok)
            {
                items = retUsers.result;
            }
        }

        return items;
    }

    /// <summary>
    /// Grants one user access to a room. The request carries a list of members, so the single user
    /// is wrapped as a one-item list of user_id and access maps, e.g.
    /// users=[{"user_id":7,"access":2}]. Success means ok with a result above 0.
    /// </summary>
    public bool AddRoomUsers(long RoomID, Sky_RoomUser user,ref string error)
    {
        error = "";
        string action = "addRoomUsers";
        Dictionary<string, object> paramz = new Dictionary<string, object>();
        paramz.Add("room_id", RoomID);
        List<Dictionary<string, long>> users = new List<Dictionary<string, long>>();
        Dictionary<string, long> u = new Dictionary<string, long>();

        u.Add("user_id", user.user_id);
        // access is an int and widens to the dictionary's long value type.
        u.Add("access", user.access);
        users.Add(u);

        paramz.Add("users", users);

        string result = SendRequest(action, paramz);

        if (HasError(result, ref error))
        {
            return false;
        }

        var obj = JObject.Parse(result);
        Sky_IntegerResult addRes = JsonConvert.DeserializeObject<Sky_IntegerResult>(obj.ToString());

        if (addRes != null)
        {
            if (addRes.ok && addRes.result > 0)
                return true;
            else
                return false;
        }

        return false;
    }

    /// <summary>
    /// Removes one user from a room by sending a one-item list of user ids, e.g. users=[7]. Success
    /// means ok with a result above 0.
    /// </summary>
    public bool RemoveRoomUsers(long roomID, long userID,ref string error)
    {
        error = "";
        string action = "removeRoomUsers";

        Dictionary<string, object> paramz = new Dictionary<string, object>();
        paramz.Add("room_id", roomID);

        List<long> users = new List<long>();
        users.Add(userID);

        paramz.Add("users", users);

        string result = SendRequest(action, paramz);

        if (HasError(result, ref error))
        {
            return false;
        }

        var obj = JObject.Parse(result);
        Sky_IntegerResult removeRes = JsonConvert.DeserializeObject<Sky_IntegerResult>(obj.ToString());

        if (removeRes != null)
        {
            if (removeRes.ok && removeRes.result > 0)
                return true;
            else
                return false;
        }

        return false;
    }

    /// <summary>
    /// Changes one member's access level in a room; only user_id and access are read from user.
    /// Success means ok with a result above 0.
    /// </summary>
    public bool UpdateRoomUser(long roomID, Sky_RoomUser user,ref string error)
    {
        error = "";
        string action = "updateRoomUser";
        Dictionary<string, object> paramz = new Dictionary<string, object>();
        paramz.Add("room_id", roomID);
        paramz.Add("user_id", user.user_id);
        paramz.Add("access", user.access);

        string result = SendRequest(action, paramz);

        if (HasError(result, ref error))
        {
            return false;
        }

        var obj = JObject.Parse(result);
        Sky_IntegerResult update = JsonConvert.DeserializeObject<Sky_IntegerResult>(obj.ToString());

        if (update != null)
        {
            if (update.ok && update.result > 0)
                return true;
            else
                return false;
        }

        return false;
    }

    #endregion

    #region "User Methods"

    /// <summary>
    /// Lists all users through getUsers. The list is replaced only when ok is true.
    /// </summary>
    public List<Sky_SmallUser> GetAllUsers(ref string error)
    {
        error = "";
        List<Sky_SmallUser> items = new List<Sky_SmallUser>();

        string action = "getUsers";

        string result = SendRequest(action, null);

        if (HasError(result, ref error))
        {
            return items;
        }

        var obj = JObject.Parse(result);
        Sky_AllUserObject jason = JsonConvert.DeserializeObject<Sky_AllUserObject>(obj.ToString());

        if (jason != null)
        {
            if (jason.ok == true)
            {
                items = jason.result;
            }
        }

        return items;
    }

    /// <summary>
    /// Returns the number of users from countUsers, or 0 on error.
    /// </summary>
    public int GetUsersCount(ref string error)
    {
        error = "";
        int count = 0;
        string action = "countUsers";

        string result = SendRequest(action, null);

        if (HasError(result, ref error))
        {
            return 0;
        }

        var obj = JObject.Parse(result);
        Sky_IntegerResult count_Res = JsonConvert.DeserializeObject<Sky_IntegerResult>(obj.ToString());

        if (count_Res != null)
        {
            count = count_Res.result;
        }

        return count;
    }

    /// <summary>
    /// Requests a login URL for a user in a room. activeTime is sent as ttl, and the language is
    /// always "fa". Returns "" on error.
    /// </summary>
    public string GetLoginUrl(long roomID, long userID, int activeTime, ref string error)
    {
        error = "";
        string url = "";
        string action = "getLoginUrl";
        Dictionary<string, object> paramz = new Dictionary<string, object>();
        paramz.Add("room_id", roomID);
        paramz.Add("user_id", userID);
        paramz.Add("language", "fa");
        paramz.Add("ttl", activeTime);

        string result = SendRequest(action, paramz);

        if (HasError(result, ref error))
        {
            return "";
        }

        var obj = JObject.Parse(result);
        Sky_StringResult urlRes = JsonConvert.DeserializeObject<Sky_StringResult>(obj.ToString());

        if (urlRes != null)
        {
            url = urlRes.result;
        }

        return url;
    }

    /// <summary>
    /// Fetches one user by id. Unlike GetRoom, it returns null on error. Otherwise it returns a
    /// fresh Sky_User with fields copied from the response, password excepted, without checking ok.
    /// </summary>
    public Sky_User GetUser(int UserID,ref string error)
    {
        error = "";
        string action = "getUser";
        Dictionary<string, object> paramz = new Dictionary<string, object>();
        paramz.Add("user_id", UserID);

        var result = SendRequest(action, paramz);

        if (HasError(result, ref error))
        {
            return null;
        }

        Sky_User user = new Sky_User();

        var obj = JObject.Parse(result);
        Sky_UserObject userObj = JsonConvert.DeserializeObject<Sky_UserObject>(obj.ToString());

        if (userObj != null)
        {
            user.id = userObj.result.id;
            user.username = userObj.result.username;
            user.nickname = userObj.result.nickname;
            user.email = userObj.result.email;
            user.fname = userObj.result.fname;
            user.lname = userObj.result.lname;
            user.gender = userObj.result.gender;
            user.time_limit = userObj.result.time_limit;
            user.time_usage = userObj.result.time_usage;
            user.time_total = userObj.result.time_total;
            user.status = userObj.result.status;
            user.is_public = userObj.result.is_public;
            user.expiry_date = userObj.result.expiry_date;
            user.create_time = userObj.result.create_time;
            user.update_time = userObj.result.update_time;
        }

        return user;
    }

    /// <summary>
    /// Creates a user and writes the new id into user through ref. The other fields stay as the
    /// caller set them and are not fetched again. Id 0 after the call means the user was not
    /// created.
    /// </summary>
    public void CreateUser(ref Sky_User user,ref string error)
    {
        error = "";
        string action = "createUser";
        Dictionary<string, object> paramz = new Dictionary<string, object>();
        paramz.Add("username", user.username);
        paramz.Add("nickname", user.nickname);
        paramz.Add("password", user.password);
        paramz.Add("email", user.email);
        paramz.Add("fname", user.fname);
        paramz.Add("lname", user.lname);
        paramz.Add("is_public", user.is_public);
        paramz.Add("status", user.status);
        paramz.Add("gender", user.gender);

        var result = SendRequest(action, paramz);

        if (HasError(result, ref error))
        {
            user.id = 0;
            return;
        }

        var obj = JObject.Parse(result);
        Sky_IntegerResult user_Res = JsonConvert.DeserializeObject<Sky_IntegerResult>(obj.ToString());

        if (user_Res != null)
        {
            if (user_Res.ok)
            {
                user.id = user_Res.result;
            }
            else
            {
                user.id = 0;
            }
        }
        else
        {
            user.id = 0;
        }
    }

    /// <summary>
    /// Sends the user's editable fields under its id; status and gender are not part of this
    /// request. Returns true only when ok is set and the result is exactly 1.
    /// </summary>
    public bool UpdateUser(Sky_User user,ref string error)
    {
        error = "";
        string action = "updateUser";

        Dictionary<string, object> paramz = new Dictionary<string,object>();
        paramz.Add("user_id", user.id);
        paramz.Add("username", user.username);
        paramz.Add("nickname", user.nickname);
        paramz.Add("password", user.password);
        paramz.Add("email", user.email);
        paramz.Add("fname", user.fname);
        paramz.Add("lname", user.lname);
        paramz.Add("is_public", user.is_public);

        string result = SendRequest(action, paramz);

        if (HasError(result, ref error))
        {
            return false;
        }

        var obj = JObject.Parse(result);
        Sky_IntegerResult updateRes = JsonConvert.DeserializeObject<Sky_IntegerResult>(obj.ToString());

        if (updateRes != null)
        {
            if (updateRes.ok && updateRes.result == 1)
                return true;
            else
                return false;
        }

        return false;
    }

    /// <summary>
    /// Deletes a user by id. The result is read as a boolean here, not a number as in DeleteRoom,
    /// and both ok and result must be true.
    /// </summary>
    public bool DeleteUser(int UserID, ref string error)
    {
        error = "";
        string action = "deleteUser";

        Dictionary<string, object> paramz = new Dictionary<string,object>();
        paramz.Add("user_id", UserID);

        string result = SendRequest(action, paramz);

        if (HasError(result, ref error))
        {
            return false;
        }

        var obj = JObject.Parse(result);
        Sky_BoolResult deleteRes = JsonConvert.DeserializeObject<Sky_BoolResult>(obj.ToString());

        if (deleteRes != null)
        {
            if (deleteRes.ok == true && deleteRes.result == true)
                return true;
            else
                return false;
        }

        return false;
    }

    /// <summary>
    /// Lists the rooms a user belongs to, with the user's access in each; ok is not checked.
    /// </summary>
    public List<Sky_UserRoom> GetUserRooms(int UserID,ref string error)
    {
        error = "";
        List<Sky_UserRoom> items = new List<Sky_UserRoom>();

        string action = "getUserRooms";
        Dictionary<string, object> paramz = new Dictionary<string, object>();
        paramz.Add("user_id", UserID);

        string result = SendRequest(action, paramz);

        if (HasError(result, ref error))
        {
            return items;
        }

        var obj = JObject.Parse(result);
        Sky_UserRoomObject roomObj = JsonConvert.DeserializeObject<Sky_UserRoomObject>(obj.ToString());

        if (roomObj != null)
        {
            items = roomObj.result;
        }

        return items;
    }

    /// <summary>
    /// Grants a user access to one room, sent as a one-item list of room_id and access maps, e.g.
    /// rooms=[{"room_id":3,"access":1}]. Success means ok with a result above 0.
    /// </summary>
    public bool AddUserRooms(int UserID, int roomID, int accessType,ref string error)
    {
        error = "";
        string action = "addUserRooms";

        Dictionary<string, object> paramz = new Dictionary<string, object>();
        paramz.Add("user_id", UserID);
        List<Dictionary<string, int>> rooms = new List<Dictionary<string, int>>();
        Dictionary<string, int> room = new Dictionary<string, int>();
        room.Add("room_id", roomID);
        room.Add("access", accessType);
        rooms.Add(room);
        paramz.Add("rooms", rooms);

        string result = SendRequest(action, paramz);

        if (HasError(result, ref error))
        {
            return false;
        }

        var obj = JObject.Parse(result);
        Sky_IntegerResult addRes = JsonConvert.DeserializeObject<Sky_IntegerResult>(obj.ToString());

        if (addRes != null)
        {
            if (addRes.ok && addRes.result > 0)
                return true;
            else
                return false;
        }

        return false;
    }

    /// <summary>
    /// Removes a user from one room by sending a one-item list of room ids, e.g. rooms=[3]. Success
    /// means ok with a result above 0.
    /// </summary>
    public bool RemoveUserRooms(int userID, int roomID,ref string error)
    {
        error = "";
        string action = "removeUserRooms";

        Dictionary<string, object> paramz = new Dictionary<string, object>();
        paramz.Add("user_id", userID);

        List<int> rooms = new List<int>();
        rooms.Add(roomID);
        paramz.Add("rooms", rooms);

        string result = SendRequest(action, paramz);

        if (HasError(result, ref error))
        {
            return false;
        }

        var obj = JObject.Parse(result);
        Sky_IntegerResult addRes = JsonConvert.DeserializeObject<Sky_IntegerResult>(obj.ToString());

        if (addRes != null)
        {
            if (addRes.ok && addRes.result > 0)
                return true;
            else
                return false;
        }

        return false;
    }

    #endregion

    #endregion

}
