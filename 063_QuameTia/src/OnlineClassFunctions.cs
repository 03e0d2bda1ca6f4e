/*
 * Creates and keeps in step the online classrooms for a school's classes on three conferencing
 * back ends: SkyRoom, Adobe Connect through SolmedexAC, and BigBlueButton through SolmedexBBB. The
 * class's Class_Online value picks the back end. SynchClass first finds or creates the class's
 * single room record of that kind. It then compares room membership with current registrations and
 * class teachers, creating remote accounts and local mirror rows before adding people, and
 * removing linked users who have left. UpdateCustomerData pushes a customer's names and membership
 * password to whichever remote accounts already exist. Branch secrets go through the RSA Decrypt
 * helper, and the raw stored value is used when decryption throws.
 */
using System;
using System.Linq;
using System.Web;
using System.Security.Cryptography;
using System.Web.Security;
using ProxyService.Code;

namespace QuameTia
{
    /// <summary>
    /// Static helpers only; no instance state is kept, so every call rebuilds its API clients from
    /// the branch record. Results and failures come back through ref error strings rather than
    /// exceptions.
    /// </summary>
    public class OnlineClassFunctions
    {
        /// <summary>
        /// Creates the Adobe Connect user group and meeting folder only when the branch has no
        /// stored id for them, so repeated calls are harmless once both ids are saved. Each id is
        /// written to the branch as soon as it exists, so a later failure does not lose an earlier
        /// success.
        /// </summary>
        public static void CreateFolderAndGroup(Pub_Branch branch, ref string error)
        {
                // The admin session is needed for both remote calls, and nothing is attempted if
                // login reports an error.
                SolmedexAC acapi = LoginToACServerAsAdmin(branch, ref error);
                if (string.IsNullOrEmpty(error))
                {
                    if (string.IsNullOrEmpty(branch.Branch_AC_UserGroupID))
                    {
                        var company = Pub_Company.SelectPub_Company(branch.Branch_Company_Ref);

                        // The group name joins the company customer number and branch id, e.g.
                        // customer number 1203 and branch 7 give "Grp1203-7".
                        var groupName = "Grp" + company.Company_CustomerNo + "-" + branch.Branch_ID;
                        string groupid = acapi.CreateUserGroup(groupName, ref error);
                        if (!string.IsNullOrEmpty(groupid) && string.IsNullOrEmpty(error))
                        {
                            branch.Branch_AC_UserGroupID = groupid;
                            // The branch is saved right away, so a later login through
                            // LoginToACServerAsAdmin carries this group id into the session.
                            Pub_Branch.UpdatePub_Branch(branch);
                        }

                    }

                    // Runs independently of the group step and reuses the same error string, which
                    // the group step may already have set.
                    if (string.IsNullOrEmpty(branch.Branch_AC_MeetingFolderID))
                    {
                        var company = Pub_Company.SelectPub_Company(branch.Branch_Company_Ref);

                        // Same pattern as the group, e.g. "Folder1203-7"; SynchClass later embeds
                        // the saved folder id in meeting URL names.
                        var folderName = "Folder" + company.Company_CustomerNo + "-" + branch.Branch_ID;
                        string folder = acapi.CreateMeetingsFolder(folderName, ref error);
                        if (!string.IsNullOrEmpty(folder) && string.IsNullOrEmpty(error))
                        {
                            branch.Branch_AC_MeetingFolderID = folder;
                            Pub_Branch.UpdatePub_Branch(branch);
                        }


                    }
                }
        }

        /// <summary>
        /// Builds an SdkSettings block from the branch's Adobe Connect fields, logs in as the
        /// branch admin and returns the client even when login fails. Callers must test error
        /// before using it.
        /// </summary>
        public static SolmedexAC LoginToACServerAsAdmin(Pub_Branch branch, ref string error)
        {
            SolmedexAC acapi = new SolmedexAC();
            // Starts from the stored value so a password that cannot be decrypted is still tried
            // as it stands.
            var pass = branch.Branch_AC_NetPassword;
            try
            {
                // Decrypt throws on text that is not Base64 or not made with the matching key; the
                // empty catch then keeps the raw value, so both encrypted and plain stored
                // passwords work.
                pass = Decrypt(branch.Branch_AC_NetPassword);
            }
            catch
            {
            }
            var setting = new AdobeConnectSDK.Common.SdkSettings
            {
                NetDomain = branch.Branch_AC_NetDomain,
                NetUser = branch.Branch_AC_NetUser,
                NetPassword = pass,
                ProxyDomain = branch.Branch_AC_ProxyDomain,
                ProxyPassword = branch.Branch_AC_ProxyDomain,
                ProxyUrl = branch.Branch_AC_ProxyUrl,
                ProxyUser = branch.Branch_AC_ProxyUser,
                ServiceURL = branch.Branch_AC_ServiceURL,
                UseSessionParam = true
            };
            acapi.Settings = setting;
            // Login failure is reported only through error; the client is still returned.
            acapi.AdminLogin(ref error);
            // Group and folder ids are copied onto the session so later calls can use them;
            // SynchClass reads MeetingFolderID to build meeting names.
            acapi.UserGroupID = branch.Branch_AC_UserGroupID;
            acapi.MeetingFolderID = branch.Branch_AC_MeetingFolderID;
            return acapi;
        }
        /// <summary>
        /// Same connection settings as the admin login, but with caller-supplied credentials, which
        /// are used as given without Decrypt. No group or folder id is set on this session.
        /// </summary>
        public static SolmedexAC LoginToACServerAsUser(Pub_Branch branch, string userName, string password, ref string error)
        {
            SolmedexAC acapi = new SolmedexAC();
            var setting = new AdobeConnectSDK.Common.SdkSettings
            {
                NetDomain = branch.Branch_AC_NetDomain,
                NetUser = userName,
                NetPassword = password,
                ProxyDomain = branch.Branch_AC_ProxyDomain,
                ProxyPassword = branch.Branch_AC_ProxyDomain,
                ProxyUrl = branch.Branch_AC_ProxyUrl,
                ProxyUser = branch.Branch_AC_ProxyUser,
                ServiceURL = branch.Branch_AC_ServiceURL,
                UseSessionParam = true
            };
            acapi.Settings = setting;
            acapi.UserLogin(userName, password, ref error);
            return acapi;
        }
        /// <summary>
        /// Loads the customer by id alone, with an empty string and null for the other filters, and
        /// hands both records to the overload below.
        /// </summary>
        public static void UpdateCustomerData(long branchId, long customerId, ref string skyError, ref string adobeError)
        {
            var cust = Pub_Customer.SelectPub_Customer(string.Empty, null, customerId);
            UpdateCustomerData(Pub_Branch.SelectPub_Branch(branchId), cust, ref skyError, ref adobeError);
        }
        /// <summary>
        /// Does nothing unless a membership user exists under the customer's national code. The
        /// SkyRoom and Adobe Connect parts run one after the other, each reporting through its own
        /// error string, so a SkyRoom failure does not stop the Adobe update.
        /// </summary>
        public static void UpdateCustomerData(Pub_Branch branch, Pub_Customer customer, ref string skyError, ref string adobeError)
        {
            var mu = Membership.GetUser(customer.Customer_NCode);
            if (mu != null)
            {
                // This membership password is the value pushed to both remote systems and stored
                // in their mirror rows.
                var pass = mu.GetPassword();
                SkyRoom api = new SkyRoom();
                api.APIUrl = branch.Branch_SkyroomUrl;
                api.APIkey = branch.Branch_SkyroomAPI;
                // The SkyRoom key must contain a dash; the part after the first dash identifies
                // the SkyRoom account that local sky users are filed under.
                if (!string.IsNullOrEmpty(api.APIkey) && api.APIkey.Contains("-"))
                {
                    // E.g. a key "abc-xyz-123" yields "xyz"; only index 1 is used, so later
                    // segments are ignored.
                    var key = api.APIkey.Split(new char[] { '-' })[1];
                    var skyuser = Pub_SkyUser.SelectPub_SkyUser(null, key, customer.Customer_ID);
                    // Only updates a remote user that is already mapped; a customer with no sky
                    // user row for this key is skipped, since accounts are created only by
                    // SynchClass.
                    if (skyuser.SkyUser_ID > 0)
                    {
                        SkyRoom.Sky_User user = new SkyRoom.Sky_User();
                        // The remote id comes from the mirror row, so the update targets the
                        // account created earlier for this customer.
                        user.id = (int)skyuser.SkyUser_User_ID;
                        user.username = customer.Customer_NCode;
                        user.nickname = customer.Customer_FName + " " + customer.Customer_LName;
                        user.password = pass;
                        user.email = customer.Customer_Email;
                        user.fname = customer.Customer_FName;
                        user.lname = customer.Customer_LName;
                        user.gender = (int)customer.Customer_Sex;
                        // is_public is carried over from the stored row instead of being reset.
                        user.is_public = skyuser.ShyUser_Is_Public;
                        api.UpdateUser(user, ref skyError);
                        // The local mirror is changed only after the remote update succeeds, so it
                        // keeps matching the remote state.
                        if (string.IsNullOrEmpty(skyError))
                        {
                            skyuser.SkyUser_Username = customer.Customer_NCode;
                            skyuser.ShyUser_NickName = customer.Customer_FName + " " + customer.Customer_LName;
                            skyuser.SkyUser_Password = pass;
                            skyuser.ShyUser_Email = customer.Customer_Email;
                            skyuser.ShyUser_FName = customer.Customer_FName;
                            skyuser.ShyUser_LName = customer.Customer_LName;
                            skyuser.ShyUser_Gender = customer.Customer_Sex;
                            Pub_SkyUser.UpdatePub_SkyUser(skyuser);
                        }


                    }
                }
                // The Adobe Connect part depends only on a mapped Adobe user existing for this
                // customer, not on how the SkyRoom step went.
                var acuser = Pub_AdobeConnectUser.SelectPub_AdobeConnectUser(null, customer.Customer_ID);
                if (acuser.AdobeConnectUser_ID > 0)
                {
                    // A new admin login is made per call, and its failure leaves adobeError set
                    // and skips the update.
                    SolmedexAC acapi = LoginToACServerAsAdmin(branch, ref adobeError);
                    if (string.IsNullOrEmpty(adobeError))
                    {
                        string fname = "", lname = "";
                        // The branch flag picks Latin or local names; SynchClass makes the same
                        // choice when it creates accounts, so names stay consistent.
                        if (branch.Branch_AC_UseLatinName)
                        {
                            fname = customer.Customer_LFName;
                            lname = customer.Customer_LLName;
                        }
                        else
                        {
                            fname = customer.Customer_FName;
                            lname = customer.Customer_LName;
                        }
                        acapi.UpdateUser(acuser.AdobeConnectUser_UserID, fname, lname, customer.Customer_NCode, ref adobeError);
                        // The password call runs only when the profile update succeeded and the
                        // membership password differs from the stored copy. An empty string is
                        // passed as the old password.
                        if (string.IsNullOrEmpty(adobeError) && acuser.AdobeConnectUser_Password != pass)
                        {
                            acapi.UpdateUserPwd(acuser.AdobeConnectUser_UserID, "", pass, ref adobeError);
                        }
                        // The mirror row is saved only if both remote calls left adobeError empty,
                        // so a failed password change keeps the old stored password and it is
                        // retried next time.
                        if (string.IsNullOrEmpty(adobeError))
                        {
                            acuser.AdobeConnectUser_Username = customer.Customer_NCode;
                            acuser.AdobeConnectUser_Password = pass;
                            acuser.AdobeConnectUser_FName = fname;
                            acuser.AdobeConnectUser_LName = lname;
                            Pub_AdobeConnectUser.UpdatePub_AdobeConnectUser(acuser);

                        }
                    }
                }
            }
        }



        /// <summary>
        /// Loads the class and syncs only when Class_Online is positive; a class with zero or less
        /// is left alone and error is not touched.
        /// </summary>
        public static void SynchClass(long classId, ref string error)
        {
            var cls = Classes.SelectClasses(classId);
            if (cls.Class_Online > 0)
            {
                SynchClass(cls, ref error);
            }
        }
        /// <summary>
        /// Main reconcile step. error is cleared first, then set by whichever remote call failed
        /// last. Per-person errors are cleared before each person, so the final value reflects only
        /// the latest attempt, not every failure.
        /// </summary>
        public static void SynchClass(Classes cls, ref string error)
        {
            // All online room records for the class, of every kind; each branch below filters them
            // by its own type.
            var onlines = Edu_OnlineClass.SelectAllEdu_OnlineClass(cls.Class_ID, null);
            var branch = Pub_Branch.SelectPub_Branch(cls.Class_Branch_Ref);
            var company = Pub_Company.SelectPub_Company(branch.Branch_Company_Ref);
            // Starts as an empty record; it is either filled and inserted as a new room or
            // replaced by the existing record of the same type.
            var online = new Edu_OnlineClass();
            error = "";
            string url = "";
            if (cls.Class_Online == (int)OnlineClassKinds.SkyRoom)
            {
                SkyRoom api = new SkyRoom();
                api.APIUrl = branch.Branch_SkyroomUrl;
                api.APIkey = branch.Branch_SkyroomAPI;
                // Without a dash-bearing key no account can be identified, so the method returns
                // with error left empty.
                if (string.IsNullOrEmpty(api.APIkey) || !api.APIkey.Contains("-"))
                {
                    return;
                }
                var key = api.APIkey.Split(new char[] { '-' })[1];

                #region Room
                // At most one room per back end per class: a room is created only when none of
                // this type is recorded.
                if (onlines.Count(x => x.OnlineClass_Type == (int)OnlineClassKinds.SkyRoom) == 0)
                {
                    SkyRoom.Sky_Room room = new SkyRoom.Sky_Room();
                    room.id = 0;
                    // Remote name is key plus class id, e.g. key "xyz" and class 55 give "xyz-55";
                    // the title is "55-" plus the course name.
                    room.name = key + "-" + cls.Class_ID;
                    room.title = cls.Class_ID + "-" + cls.Course_Name;
                    // Five places of headroom over class capacity, e.g. capacity 30 gives 35.
                    room.max_users = cls.Class_Capacity + 5;
                    room.session_duration = 90;
                    room.time_limit = 0;
                    room.guest_login = false;
                    room.description = "";
                    room.op_login_first = true;
                    room.status = 1;
                    // CreateRoom fills room.id by ref; a positive id together with an empty error
                    // counts as success.
                    api.CreateRoom(ref room, ref error);
                    if (room.id > 0 && string.IsNullOrEmpty(error))
                    {
                        online.OnlineClass_ID = 0;
                        online.OnlineClass_Class_Ref = cls.Class_ID;
                        online.OnlineClass_SkyRoom_ID = room.id;
                        online.OnlineClass_AdobeConnect_ID = "";
                        online.OnlineClass_Title = cls.Class_ID + "-" + cls.Course_Name;
                        // The local name holds only the class id, unlike the remote name, which
                        // carries the key prefix.
                        online.OnlineClass_Name = cls.Class_ID + "";
                        online.OnlineClass_MaxUsers = cls.Class_Capacity + 5;
                        online.OnlineClass_SessionDuration = 90;
                        online.OnlineClass_TimeLimit = 0;
                        online.OnlineClass_GuestLogin = false;
                        online.OnlineClass_Description = "";
                        online.OnlineClass_OpLoginFirst = true;
                        online.OnlineClass_Status = 1;
                        // Stores GetRoomUrl's return value; the url variable passed by ref is not
                        // used afterwards.
                        online.OnlineClass_Url = api.GetRoomUrl(room.id, ref url);
                        online.OnlineClass_CreateTime = DateTime.Now;
                        online.OnlineClass_Type = (int)OnlineClassKinds.SkyRoom;
                        // Inserted by ref; the user lookup and membership rows below use
                        // online.OnlineClass_ID.
                        Edu_OnlineClass.InsertEdu_OnlineClass(ref online);
                    }
                }
                else
                {
                    // Reuses the first stored SkyRoom record of this class.
                    online = onlines.Where(x => x.OnlineClass_Type == (int)OnlineClassKinds.SkyRoom).First();
                }
                #endregion

                #region User
                //students
                var students = Registration.SelectAllRegistration(1, Int32.MaxValue, null, cls.Class_ID, true, false, false);
                // Teachers are read before the loops because both the add loops and the removal
                // loop check against them.
                var teachers = ClassTeachers.SelectAllClassTeachers(cls.Class_ID);
                // Users already linked to this room; used to skip people already in it and to find
                // people who should leave.
                var users = SkyClassRoomUsers.SelectAllSkyClassRoomUsers(online.OnlineClass_ID);

                foreach (var reg in students)
                {
                    // People already linked are skipped, so rerunning the sync does not add anyone
                    // twice.
                    if (users.Count(x => x.SkyUser_Customer_Ref == reg.Registration_Student_Ref) == 0)
                    {
                        // Cleared per student so one failure does not block the next student.
                        error = "";
                        var std = Pub_Customer.SelectPub_Customer(string.Empty, company.Company_ID, reg.Registration_Student_Ref);
                        // Students without a national code are skipped because it is the remote
                        // username.
                        if (!string.IsNullOrEmpty(std.Customer_NCode))
                        {
                            string pass = "";
                            // Found by Customer_UserID here, unlike UpdateCustomerData, which
                            // looks up by national code; with no membership user the password
                            // stays empty.
                            MembershipUser mu = Membership.GetUser(std.Customer_UserID);
                            if (mu != null)
                            {
                                pass = mu.GetPassword();
                            }
                            // A SkyRoom account is per customer and key, not per class, so an
                            // account made for another class is reused.
                            var skystd = QuameTia.Pub_SkyUser.SelectPub_SkyUser(null, key, std.Customer_ID);
                            if (skystd.SkyUser_ID == 0)
                            {
                                SkyRoom.Sky_User user = new SkyRoom.Sky_User();
                                user.id = 0;
                                user.username = std.Customer_NCode;
                                user.nickname = std.Customer_FName + " " + std.Customer_LName;
                                user.fname = std.Customer_FName;
                                user.lname = std.Customer_LName;
                                user.email = std.Customer_Email;
                                user.password = pass;
                                user.is_public = false;
                                user.status = SkyRoom.USER_STATUS_ENABLED;
                                user.gender = (int)std.Customer_Sex;
                                // CreateUser fills user.id by ref; the mirror row is inserted only
                                // when error stays empty.
                                api.CreateUser(ref user, ref error);
                                if (string.IsNullOrEmpty(error))
                                {
                                    skystd.SkyUser_ID = 0;
                                    skystd.SkyUser_User_ID = user.id;
                                    skystd.SkyUser_Customer_Ref = std.Customer_ID;
                                    skystd.SkyUser_Username = std.Customer_NCode;
                                    skystd.ShyUser_FName = std.Customer_FName;
                                    skystd.ShyUser_LName = std.Customer_LName;
                                    skystd.ShyUser_NickName = std.Customer_FName + " " + std.Customer_LName;
                                    skystd.ShyUser_Email = std.Customer_Email;
                                    skystd.SkyUser_Password = pass;
                                    skystd.ShyUser_Is_Public = false;
                                    skystd.ShyUser_Status = SkyRoom.USER_STATUS_ENABLED;
                                    skystd.ShyUser_Gender = std.Customer_Sex;
                                    skystd.SkyUser_Create_Time = DateTime.Now;
                                    skystd.SkyUser_SkyCustomerNo = key;
                                    // Inserted by ref so skystd carries the ids used just below
                                    // for the room link.
                                    QuameTia.Pub_SkyUser.InsertPub_SkyUser(ref skystd);
                                }
                            }
                            // Reached both for an existing account and for one just created; a
                            // failed creation leaves error set and skips the room step.
                            if (string.IsNullOrEmpty(error))
                            {
                                SkyRoom.Sky_RoomUser stduser = new SkyRoom.Sky_RoomUser();
                                stduser.user_id = skystd.SkyUser_User_ID;
                                stduser.access = SkyRoom.USER_ACCESS_NORMAL;
                                // A duplicate reply from SkyRoom is treated as success, so the
                                // local link row is still written when the remote room already had
                                // the user.
                                if (api.AddRoomUsers(online.OnlineClass_SkyRoom_ID, stduser, ref error) || error == "The record already exists.")
                                {
                                    var onlineUser = new QuameTia.Edu_OnlineClassUser
                                        {
                                            OnlineClassUser_ID = 0,
                                            OnlineClassUser_OnlineClass_Ref = online.OnlineClass_ID,
                                            OnlineClassUser_SkyUser_Ref = skystd.SkyUser_ID,
                                            OnlineClassUser_Access = SkyRoom.USER_ACCESS_NORMAL
                                        };
                                    QuameTia.Edu_OnlineClassUser.InsertEdu_OnlineClassUser(ref onlineUser);
                                }
                            }
                        }
                    }
                }
                //teachers
                foreach (var teacher in teachers)
                {
                    // Same flow as students, except teachers join with operator access.
                    if (users.Count(x => x.SkyUser_Customer_Ref == teacher.ClassTeacherRel_Teacher_Ref) == 0)
                    {
                        error = "";
                        var std = Pub_Customer.SelectPub_Customer(string.Empty, company.Company_ID, teacher.ClassTeacherRel_Teacher_Ref);
                        if (!string.IsNullOrEmpty(std.Customer_NCode))
                        {
                            string pass = "";
                            MembershipUser mu = Membership.GetUser(std.Customer_UserID);
                            if (mu != null)
                            {
                                pass = mu.GetPassword();
                            }
                            var skystd = QuameTia.Pub_SkyUser.SelectPub_SkyUser(null, key, std.Customer_ID);
                            if (skystd.SkyUser_ID == 0)
                            {
                                SkyRoom.Sky_User user = new SkyRoom.Sky_User();
                                user.id = 0;
                                user.username = std.Customer_NCode;
                                user.nickname = std.Customer_FName + " " + std.Customer_LName;
                                user.fname = std.Customer_FName;
                                user.lname = std.Customer_LName;
                                user.email = std.Customer_Email;
                                user.password = pass;
                                user.is_public = false;
                                user.status = SkyRoom.USER_STATUS_ENABLED;
                                user.gender = (int)std.Customer_Sex;
                                api.CreateUser(ref user, ref error);
                                if (string.IsNullOrEmpty(error))
                                {
                                    skystd.SkyUser_ID = 0;
                                    skystd.SkyUser_User_ID = user.id;
                                    skystd.SkyUser_Customer_Ref = std.Customer_ID;
                                    skystd.SkyUser_Username = std.Customer_NCode;
                                    skystd.ShyUser_FName = std.Customer_FName;
                                    skystd.ShyUser_LName = std.Customer_LName;
                                    skystd.ShyUser_NickName = std.Customer_FName + " " + std.Customer_LName;
                                    skystd.ShyUser_Email = std.Customer_Email;
                                    skystd.SkyUser_Password = pass;
                                    skystd.ShyUser_Is_Public = false;
                                    skystd.ShyUser_Status = SkyRoom.USER_STATUS_ENABLED;
                                    skystd.ShyUser_Gender = std.Customer_Sex;
                                    skystd.SkyUser_Create_Time = DateTime.Now;
                                    skystd.SkyUser_SkyCustomerNo = key;
                                    QuameTia.Pub_SkyUser.InsertPub_SkyUser(ref skystd);
                                }
                            }
                            if (string.IsNullOrEmpty(error))
                            {
                                SkyRoom.Sky_RoomUser stduser = new SkyRoom.Sky_RoomUser();
                                stduser.user_id = skystd.SkyUser_User_ID;
                                // Operator access is what separates teachers from students in the
                                // room.
                                stduser.access = SkyRoom.USER_ACCESS_OPERATOR;
                                if (api.AddRoomUsers(online.OnlineClass_SkyRoom_ID, stduser, ref error) || error == "The record already exists.")
                                {
                                    var onlineUser = new QuameTia.Edu_OnlineClassUser
                                        {
                                            OnlineClassUser_ID = 0,
                                            OnlineClassUser_OnlineClass_Ref = online.OnlineClass_ID,
                                            OnlineClassUser_SkyUser_Ref = skystd.SkyUser_ID,
                                            OnlineClassUser_Access = SkyRoom.USER_ACCESS_OPERATOR
                                        };
                                    QuameTia.Edu_OnlineClassUser.InsertEdu_OnlineClassUser(ref onlineUser);
                                }
                            }
                        }
                    }
                }

                //delete old users
                foreach (var user in users)
                {
                    // A linked user who is neither a registered student nor a class teacher is
                    // removed.
                    if (students.Count(x => x.Registration_Student_Ref == user.SkyUser_Customer_Ref) == 0
                        && teachers.Count(x => x.ClassTeacherRel_Teacher_Ref == user.SkyUser_Customer_Ref) == 0)
                    {
                        error = "";
                        // The local link is deleted only after the remote removal succeeds, so
                        // failed removals are tried again on the next sync.
                        if (api.RemoveRoomUsers(online.OnlineClass_SkyRoom_ID, user.SkyUser_User_ID, ref error))
                        {
                            Edu_OnlineClassUser.DeleteEdu_OnlineClassUser(user.OnlineClassUser_ID);
                        }
                    }
                }
                #endregion
            }
            else if (cls.Class_Online == (int)OnlineClassKinds.AdobeConnect)
            {
                // A failed admin login leaves error set and skips room and user work for Adobe
                // Connect.
                SolmedexAC acapi = LoginToACServerAsAdmin(branch, ref error);
                if (string.IsNullOrEmpty(error))
                {
                    #region Room

                    if (onlines.Count(x => x.OnlineClass_Type == (int)OnlineClassKinds.AdobeConnect) == 0)
                    {
                        if (string.IsNullOrEmpty(error))
                        {
                            string meetingUrl = "";
                            // E.g. folder id "9001" and class 55 give the URL name "C9001-55",
                            // with title "55-" plus the course name; meetingUrl comes back by ref.
                            string mid = acapi.CreateMetting(cls.Class_ID + "-" + cls.Course_Name, "C" + acapi.MeetingFolderID + "-" + cls.Class_ID, false, ref meetingUrl, ref error);
                            // Success is judged by a non-empty meeting id only, whatever error
                            // holds.
                            if (!string.IsNullOrEmpty(mid))
                            {
                                online.OnlineClass_ID = 0;
                                online.OnlineClass_Class_Ref = cls.Class_ID;
                                online.OnlineClass_AdobeConnect_ID = mid;
                                online.OnlineClass_Title = cls.Class_ID + "-" + cls.Course_Name;
                                online.OnlineClass_Name = "C" + cls.Class_ID;
                                // No extra headroom here, unlike the SkyRoom room.
                                online.OnlineClass_MaxUsers = cls.Class_Capacity;
                                online.OnlineClass_SessionDuration = 90;
                                online.OnlineClass_TimeLimit = 0;
                                online.OnlineClass_GuestLogin = false;
                                online.OnlineClass_Description = "";
                                online.OnlineClass_OpLoginFirst = true;
                                online.OnlineClass_Status = 1;
                                online.OnlineClass_Url = branch.Branch_AC_ServiceURL.TrimEnd(new char[] { '/' }) + (!meetingUrl.StartsWith("/") ? "/" + meetingUrl : meetingUrl);
                                online.OnlineClass_CreateTime = DateTime.Now;
                                online.OnlineClass_Type = (int)OnlineClassKinds.AdobeConnect;
                                Edu_OnlineClass.InsertEdu_OnlineClass(ref online);
                            }
                        }
                    }
                    else
                    {
                        // Reuses the first stored Adobe Connect record of this class.
                        online = onlines.Where(x => x.OnlineClass_Type == (int)OnlineClassKinds.AdobeConnect).First();
                    }
                    #endregion

                    #region User
                    //students
                    var students = Registration.SelectAllRegistration(1, Int32.MaxValue, null, cls.Class_ID, true, false, false);
                    var teachers = ClassTeachers.SelectAllClassTeachers(cls.Class_ID);
                    // Linked users for this room, used for skipping and for removal as in the
                    // SkyRoom path.
                    var users = AdobeConnectClassRoomUsers.SelectAllAdobeConnectClassRoomUsers(online.OnlineClass_ID);

                    foreach (var reg in students)
                    {
                        if (users.Count(x => x.AdobeConnectUser_Customer_Ref == reg.Registration_Student_Ref) == 0)
                        {
                            error = "";
                            var std = Pub_Customer.SelectPub_Customer(string.Empty, company.Company_ID, reg.Registration_Student_Ref);
                            if (!string.IsNullOrEmpty(std.Customer_NCode))
                            {
                                string pass = "";
                                MembershipUser mu = Membership.GetUser(std.Customer_UserID);
                                if (mu != null)
                                {
                                    pass = mu.GetPassword();
                                }
                                // A local mapping found here is reused; only customers with none
                                // go through lookup or creation.
                                var stdac = Pub_AdobeConnectUser.SelectPub_AdobeConnectUser(null, std.Customer_ID);
                                if (stdac.AdobeConnectUser_ID == 0)
                                {
                                    string fname = "", lname = "";
                                    if (branch.Branch_AC_UseLatinName)
                                    {
                                        fname = std.Customer_LFName;
                                        lname = std.Customer_LLName;
                                    }
                                    else
                                    {
                                        fname = std.Customer_FName;
                                        lname = std.Customer_LName;
                                    }
                                    // Looks up an existing remote account by login name before
                                    // creating one, so accounts made outside this sync are linked
                                    // rather than duplicated.
                                    var cuserId = acapi.GetUserId(std.Customer_NCode);
                                    if (string.IsNullOrEmpty(cuserId))
                                    {
                                        // The membership password becomes the remote password; an
                                        // empty one is passed through unchanged.
                                        cuserId = acapi.CreateUser(fname, lname, std.Customer_NCode, pass, ref error);
                                    }
                                    // The mapping is stored whenever an id was found or created,
                                    // and inserted by ref so its id is ready for the link row
                                    // below.
                                    if (!string.IsNullOrEmpty(cuserId))
                                    {
                                        stdac.AdobeConnectUser_Customer_Ref = std.Customer_ID;
                                        stdac.AdobeConnectUser_FName = fname;
                                        stdac.AdobeConnectUser_LName = lname;
                                        stdac.AdobeConnectUser_Password = pass;
                                        stdac.AdobeConnectUser_UserID = cuserId;
                                        stdac.AdobeConnectUser_Username = std.Customer_NCode;
                                        Pub_AdobeConnectUser.InsertPub_AdobeConnectUser(ref stdac);
                                    }
                                }
                                if (string.IsNullOrEmpty(error))
                                {
                                    // Students are added with the false flag, and their link row
                                    // records access 4.
                                    if (acapi.AddUserToRoom(online.OnlineClass_AdobeConnect_ID, stdac.AdobeConnectUser_UserID, false, ref error))
                                    {
                                        // Needs both a true return and an empty error before
                                        // writing the local link.
                                        if (string.IsNullOrEmpty(error))
                                        {
                                            var onlineUser = new QuameTia.Edu_OnlineClassUser
                                                {
                                                    OnlineClassUser_ID = 0,
                                                    OnlineClassUser_OnlineClass_Ref = online.OnlineClass_ID,
                                                    OnlineClassUser_AdobeConnectUser_Ref = stdac.AdobeConnectUser_ID,
                                                    OnlineClassUser_Access = 4
                                                };
                                            Edu_OnlineClassUser.InsertEdu_OnlineClassUser(ref onlineUser);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    //teachers
                    foreach (var teacher in teachers)
                    {
                        if (users.Count(x => x.AdobeConnectUser_Customer_Ref == teacher.ClassTeacherRel_Teacher_Ref) == 0)
                        {
                            error = "";
                            var std = Pub_Customer.SelectPub_Customer(string.Empty, company.Company_ID, teacher.ClassTeacherRel_Teacher_Ref);
                            if (!string.IsNullOrEmpty(std.Customer_NCode))
                            {
                                string pass = "";
                                MembershipUser mu = Membership.GetUser(std.Customer_UserID);
                                if (mu != null)
                                {
                                    pass = mu.GetPassword();
                                }
                                var stdac = Pub_AdobeConnectUser.SelectPub_AdobeConnectUser(null, std.Customer_ID);
                                if (stdac.AdobeConnectUser_ID == 0)
                                {
                                    string fname = "", lname = "";
                                    if (branch.Branch_AC_UseLatinName)
                                    {
                                        fname = std.Customer_LFName;
                                        lname = std.Customer_LLName;
                                    }
                                    else
                                    {
                                        fname = std.Customer_FName;
                                        lname = std.Customer_LName;
                                    }
                                    var cuserId = acapi.GetUserId(std.Customer_NCode);
                                    if (string.IsNullOrEmpty(cuserId))
                                    {
                                        cuserId = acapi.CreateUser(fname, lname, std.Customer_NCode, pass, ref error);
                                    }
                                    if (!string.IsNullOrEmpty(cuserId))
                                    {
                                        stdac.AdobeConnectUser_Customer_Ref = std.Customer_ID;
                                        stdac.AdobeConnectUser_FName = fname;
                                        stdac.AdobeConnectUser_LName = lname;
                                        stdac.AdobeConnectUser_Password = pass;
                                        stdac.AdobeConnectUser_UserID = cuserId;
                                        stdac.AdobeConnectUser_Username = std.Customer_NCode;
                                        Pub_AdobeConnectUser.InsertPub_AdobeConnectUser(ref stdac);
                                    }
                                }
                                if (string.IsNullOrEmpty(error))
                                {
                                    // Teachers are added with the true flag, and their link row
                                    // records access 7.
                                    if (acapi.AddUserToRoom(online.OnlineClass_AdobeConnect_ID, stdac.AdobeConnectUser_UserID, true, ref error))
                                    {
                                        if (string.IsNullOrEmpty(error))
                                        {
                                            var onlineUser = new QuameTia.Edu_OnlineClassUser
                                                {
                                                    OnlineClassUser_ID = 0,
                                                    OnlineClassUser_OnlineClass_Ref = online.OnlineClass_ID,
                                                    OnlineClassUser_AdobeConnectUser_Ref = stdac.AdobeConnectUser_ID,
                                                    OnlineClassUser_Access = 7
                                                };
                                            Edu_OnlineClassUser.InsertEdu_OnlineClassUser(ref onlineUser);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    //remove not available users
                    foreach (var user in users)
                    {
                        // Same removal rule as SkyRoom: kept only while the customer is still a
                        // registered student or a class teacher.
                        if (students.Count(x => x.Registration_Student_Ref == user.AdobeConnectUser_Customer_Ref) == 0
                            && teachers.Count(x => x.ClassTeacherRel_Teacher_Ref == user.AdobeConnectUser_Customer_Ref) == 0)
                        {
                            error = "";
                            // The local link goes only when remote removal returns true.
                            if (acapi.RemoveUserFromRoom(online.OnlineClass_AdobeConnect_ID, user.AdobeConnectUser_UserID, ref error))
                            {
                                Edu_OnlineClassUser.DeleteEdu_OnlineClassUser(user.OnlineClassUser_ID);
                            }
                        }
                    }
                    #endregion
                }
            }
            else if (cls.Class_Online == (int)OnlineClassKinds.BigBlueButton)
            {
                // For BigBlueButton only the meeting record is created; no user accounts or
                // memberships are kept in step.
                if (onlines.Count(x => x.OnlineClass_Type == (int)OnlineClassKinds.BigBlueButton) == 0)
                {
                    // Same decrypt-or-raw fallback as the Adobe admin password.
                    var secKey = branch.Branch_BBB_SecKey;
                    try
                    {
                        secKey = Decrypt(branch.Branch_BBB_SecKey);
                    }
                    catch { }
                    SolmedexBBB bbbapi = new SolmedexBBB(branch.Branch_BBB_URL, secKey);
                    // The full GUID text is the meeting id, and its first dash-separated group
                    // seeds both passwords, e.g. "3f2a9c1e-…" gives "T3f2a9c1e" and "S3f2a9c1e".
                    var guid = Guid.NewGuid();
                    var guidString = guid.ToString().Split(new char[] { '-' })[0];
                    var tmpPass = "T" + guidString;
                    var supPass = "S" + guidString;

                    // Depends on HttpContext.Current, so this path works only while serving a web
                    // request; outside one the context is null and the call throws.
                    var hostUrl = HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority);

                    // The GUID string, the name "C" plus class id, both passwords and the host URL
                    // go to CreateMeeting; the record is saved only on a true return.
                    if (bbbapi.CreateMeeting(guid.ToString(), "C" + cls.Class_ID, supPass, tmpPass, hostUrl, ref error))
                    {
                        online.OnlineClass_ID = 0;
                        online.OnlineClass_Class_Ref = cls.Class_ID;
                        // The GUID is kept so the meeting can be found again; the generated
                        // passwords are not stored in this record.
                        online.OnlineClass_BigBlueButton_ID = guid;
                        online.OnlineClass_AdobeConnect_ID = "";
                        online.OnlineClass_Title = "";
                        online.OnlineClass_Name = "C" + cls.Class_ID;
                        online.OnlineClass_MaxUsers = cls.Class_Capacity;
                        online.OnlineClass_SessionDuration = 90;
                        online.OnlineClass_TimeLimit = 0;
                        online.OnlineClass_GuestLogin = false;
                        online.OnlineClass_Description = "";
                        online.OnlineClass_OpLoginFirst = true;
                        online.OnlineClass_Status = 1;
                        // Title and URL are left empty for this kind.
                        online.OnlineClass_Url = "";
                        online.OnlineClass_CreateTime = DateTime.Now;
                        online.OnlineClass_Type = (int)OnlineClassKinds.BigBlueButton;
                        Edu_OnlineClass.InsertEdu_OnlineClass(ref online);
                    }
                }
            }


        }



        /// <summary>
        /// RSA-encrypts ASCII text with the built-in public key, using OAEP padding (the true
        /// flag), and returns Base64. Characters outside ASCII become '?', and with a 1024-bit key
        /// OAEP input longer than 86 bytes throws.
        /// </summary>
        public static string Encrypt(string input)
        {
            var publickey = @"<RSAKeyValue><Modulus>rqv0dkw9DUz1yhLtMAu/BTxE37VaSgBeYav+ZT59ZgoEYb5d7J92ffux+7gnjK9yP7IhTewuAQO5FpH5RQBPc8NzwLIp+DLzPQ6jHVdxx/f7p794JqhQXpsHAGGBe4KbZyPVaUyi607AJWA8qA5mYMEehhGlG633M9INN6VFUz0=</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

            // The key size given here is replaced by the key loaded from XML on the next line.
            var rsa = new RSACryptoServiceProvider(1024);
            rsa.FromXmlString(publickey);
            var x = System.Text.Encoding.ASCII.GetBytes(input);
            var ret = rsa.Encrypt(x, true);
            return Convert.ToBase64String(ret);
        }
        /// <summary>
        /// Inverse of Encrypt: Base64 decode, RSA-OAEP decrypt with the private key, ASCII decode.
        /// Bad Base64 or a mismatched key throws, which callers catch so they can fall back to the
        /// raw stored value.
        /// </summary>
        public static string Decrypt(string input)
        {

            // Must be the private half of Encrypt's public key, or every stored secret fails to
            // decrypt and is used raw.
            var privatekey = @"<RSAKeyValue>PRIVATE_KEY_XML_PLACEHOLDER</RSAKeyValue>";

            var rsa = new RSACryptoServiceProvider(1024);
            rsa.FromXmlString(privatekey);
            var x = Convert.FromBase64String(input);
            var ret = rsa.Decrypt(x, true);
            // Output is read as ASCII, the same encoding Encrypt used on the way in.
            return System.Text.Encoding.ASCII.GetString(ret);
        }
    }
}
