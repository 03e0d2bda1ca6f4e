/*
 * Lets a logged-in branch create, update and delete online class rooms on three remote
 * conferencing back ends (SkyRoom, Adobe Connect and BigBlueButton), enrol students and teachers
 * in them, and list their recordings. Most actions find the current branch by decrypting the
 * "Solmedex" cookie, then load its Pub_Branch row, which holds each back end's URL and key.
 * Changes go to the remote service first, and the local rows (Edu_OnlineClass,
 * Edu_OnlineClassUser, Pub_SkyUser, Pub_AdobeConnectUser) are written only once the remote call
 * reports success. Outcomes travel to the next page through TempData["Message"] and
 * TempData["Error"], because the write actions end in a redirect. BBB and BBBEnter let
 * participants open a BigBlueButton room by name, with passwords derived from the meeting GUID
 * stored on the room.
 */
using BigBlueButtonApi;
using BigBlueButtonApi.Responses;
using Microsoft.CSharp.RuntimeBinder;
using QuameTia;
using ProxyService.Code;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;
using System.Web.Security;

namespace Solmedex.Controllers
{
    /// <summary>
    /// MVC controller for the branch portal's online class pages; partial-view actions return an
    /// empty list and set TempData["Error"] when loading fails, so the page still renders.
    /// </summary>
    public class BranchPortalOnlineClassController : Controller
    {       
        /// <summary>
        /// Restricted to users in the Branch role by the ASP.NET authorization filter;
        /// unauthenticated requests never reach the body.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(long ClassID = 0)
        {
            // ClassID is passed through untouched; 0 (the default) means no class was given, and
            // the view decides what to do with that.
            ViewBag.ClassID = ClassID;

            // GetLeftPart(UriPartial.Authority) keeps only scheme, host and port, so a request for
            // a deep page still yields the site root.
            string CallBackUrl = Request.Url.GetLeftPart(UriPartial.Authority);
            // A CallBackUrl app setting, when present, replaces the request-derived root, for
            // example when the site is reached through a different public address.
            if (WebConfigurationManager.AppSettings["CallBackUrl"] != null)
            {
                CallBackUrl = WebConfigurationManager.AppSettings["CallBackUrl"];
            }
            // The view reads ViewBag.Url as the base address for its own calls.
            ViewBag.Url = CallBackUrl;

            return View("~/Views/BranchPortal/OnlineClass/Index.cshtml");
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult ClassRoom(long ID = 0)
        {
            // Starts empty so the view always gets a list, even when the lookup below throws.
            List<Edu_OnlineClass> List = new List<Edu_OnlineClass>();

            ViewBag.ClassID = ID;
            // Stays 0 when the class has no online room or loading fails; the view can use 0 as
            // "no room".
            ViewBag.OnlineClass_ID = 0;

            try
            {
                // The cookie is decrypted and its CompanyID and BranchID are parsed, but the
                // parsed values are not kept; a malformed number throws here and lands in the
                // catch.
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                    {
                        long.Parse(myCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                    {
                        long.Parse(myCookie["BranchID"]);
                    }
                }

                // Fetches every online room whose OnlineClass_Class_Ref equals the requested class
                // ID.
                List = Edu_OnlineClass.SelectAllEdu_OnlineClass(OnlineClass_Class_Ref: ID);

                // Only the first room's ID is exposed to the view; with rooms 12 and 15 returned,
                // OnlineClass_ID becomes 12.
                ViewBag.OnlineClass_ID = List.Count > 0 ? List.First().OnlineClass_ID : 0;
            }
            catch (Exception ex)
            {
                // The message is kept for the next request via TempData; the partial view is still
                // returned with whatever List holds.
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchPortal/OnlineClass/ClassRoom.cshtml", List);
        }

        /// <summary>
        /// Lists the teachers of a class for the ClassTeacher partial view, using the same
        /// cookie-parse and error pattern as ClassRoom.
        /// </summary>
        public PartialViewResult ClassTeacher(long ID = 0)
        {
            List<ClassTeachers> List = new List<ClassTeachers>();

            ViewBag.ClassID = ID;

            try
            {
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                    {
                        long.Parse(myCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                    {
                        long.Parse(myCookie["BranchID"]);
                    }
                }

                // ID is the class ID; an exception leaves List as the empty list created above.
                List = ClassTeachers.SelectAllClassTeachers(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchPortal/OnlineClass/ClassTeacher.cshtml", List);
        }

        /// <summary>
        /// Shows the class timetable partial; no cookie is read here.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Time(long ID = 0)
        {
            List<ClassTimes> List = new List<ClassTimes>();

            ViewBag.ClassID = ID;

            try
            {
                // Loads all time rows for the class; on failure the view gets an empty list and
                // TempData["Error"] carries the message.
                List = ClassTimes.SelectAllClassTimes(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchPortal/OnlineClass/Time.cshtml", List);
        }

        /// <summary>
        /// Shows the recorded sessions of a class in the Session partial.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Sessions(long ID = 0)
        {
            List<ClassSessions> List = new List<ClassSessions>();

            ViewBag.ClassID = ID;

            try
            {
                // Filters sessions by their class reference only.
                List = ClassSessions.SelectAllClassSessions(ClassSessions_Class_Ref: ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchPortal/OnlineClass/Session.cshtml", List);
        }
        
        /// <summary>
        /// Lists confirmed registrations of a class; Canceled arrives as a string from the query so
        /// the view can echo it back.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int ID = 0, string Canceled = "true")
        {
            List<Registration> List = new List<Registration>();

            ViewBag.Class_ID = ID;
            // The view flag is true only for the exact string "true"; "True" or "1" give false.
            ViewBag.Class_Canceled = Canceled == "true";
            // Salary and count fields are initialised to 0 so the view can read them even though
            // nothing in this action sets other values.
            ViewBag.Class_Salary = 0;
            ViewBag.Class_SessionSalary = 0;
            ViewBag.Class_ForceSalary = 0;
            ViewBag.Class_SessionCount = 0;
            ViewBag.RegisteredStudentsCount = 0;            

            try
            {
                // Canceled "false" filters to non-cancelled registrations; any other value leaves
                // the filter null, which passes no cancellation filter, so "true" lists cancelled
                // and active rows alike.
                bool? Canceled_Mode = null;
                if (Canceled == "false")
                {
                    Canceled_Mode = false;
                }

                // RowCount int.MaxValue with PageNo 1 fetches every row in one page;
                // Registration_Ok true limits to approved registrations and the other filters are
                // left null.
                List = Registration.SelectAllRegistration(PageNo: 1, RowCount: int.MaxValue, Registration_Class_Ref: ID, Registration_Ok: true, Registration_Canceled: Canceled_Mode, Class_Branch_Ref: null,
                                                          Registration_Student_Ref: null, Teacher_ID: null, Registration_BeginRegDate: null, Registration_EndRegDate: null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchPortal/OnlineClass/Data.cshtml", List);
        }
                
        /// <summary>
        /// Shows the users of one online room; ID here is an OnlineClass_ID, not a class ID.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult RoomUser(long ID = 0)
        {
            // Model that carries both the SkyRoom and Adobe Connect user lists so one view can
            // render either kind of room.
            BranchOnlineClassUserModel Result = new BranchOnlineClassUserModel();

            ViewBag.OnlineClass_ID = ID;
            ViewBag.ClassType = 0;

            try
            {
                // Both lists are loaded for every room regardless of its type; the view picks
                // which one to show using ClassType.
                Result.SkyClassRoomUserList = SkyClassRoomUsers.SelectAllSkyClassRoomUsers(OnlineClass_ID: ID);
                Result.AdobeConnectClassRoomUserList = AdobeConnectClassRoomUsers.SelectAllAdobeConnectClassRoomUsers(OnlineClass_ID: ID);

                // ClassType stays 0 if any query above throws, because the assignment is never
                // reached.
                ViewBag.ClassType = Edu_OnlineClass.SelectEdu_OnlineClass(ID).OnlineClass_Type;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchPortal/OnlineClass/RoomUser.cshtml", Result);
        }
               
        /// <summary>
        /// Enrols students in an online room; StudentList is a comma-separated list of registration
        /// IDs, and each is processed independently so one failure does not stop the rest.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult AddUsers(string onlineClass_ID = "0", string StudentList = "", string returnUrl = "")
        {
            // Both keys start as "" so the loop can append one line per person with string
            // concatenation.
            TempData["Error"] = "";
            TempData["Message"] = "";
            try
            {
                // UserID stays 0 when the cookie or its BranchID is missing, and then the branch
                // lookup below receives 0.
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                    {
                        UserID = long.Parse(myCookie["BranchID"]);
                    }
                }

                // A non-numeric onlineClass_ID throws FormatException, caught at the end and shown
                // as the error.
                Edu_OnlineClass OnlineClass = Edu_OnlineClass.SelectEdu_OnlineClass(long.Parse(onlineClass_ID));
                // The lookup is expected to return an object with ID 0 or less when no room
                // matches, rather than null.
                if (OnlineClass.OnlineClass_ID <= 0)
                {
                    TempData["Error"] = "کلاس یافت نشد";
                    return Redirect(returnUrl);
                }
                
                // Empty selection ends the action early with a fixed error message.
                if (string.IsNullOrEmpty(StudentList))
                {
                    TempData["Error"] = "فردی انتخاب نشده است";
                    return Redirect(returnUrl);
                }

                // The branch row supplies the SkyRoom URL and API key and the Adobe Connect login
                // settings used for every person below.
                Pub_Branch Branch = Pub_Branch.SelectPub_Branch(Branch_ID: UserID);

                // Split(',') on "5,8,13" yields "5", "8", "13"; an empty segment such as in "5,,8"
                // makes long.Parse throw and aborts the whole loop.
                foreach (string item in StudentList.Split(','))
                {
                    // Each item is a registration ID; the registration leads to the student's
                    // customer row.
                    Edu_Registration Reg = Edu_Registration.SelectEdu_Registration(long.Parse(item));
                    Pub_Customer Customer = Pub_Customer.SelectPub_Customer(string.Empty, null, Reg.Registration_Student_Ref, null);

                    // A customer without a national code (Customer_NCode) is skipped with an error
                    // line, since that code is used as the remote username.
                    if (string.IsNullOrEmpty(Customer.Customer_NCode))
                    {
                        TempData["Error"] = TempData["Error"] + Customer.Customer_FName + " " + Customer.Customer_LName + ": " + "نام کاربری تعریف نشده است" + "\n";
                    }
                    else
                    {
                        string UserPassword = "";
                        // The membership user is found by the customer's provider key, and its
                        // password is reused for the remote account; with no membership user the
                        // remote password is "".
                        MembershipUser user = Membership.GetUser(providerUserKey: Customer.Customer_UserID);
                        if (user != null)
                        {
                            UserPassword = user.GetPassword();
                        }

                        // Error collects the remote services' error text for this person only; it
                        // is appended to TempData["Error"] after the type branches.
                        string Error = "";
                        if (OnlineClass.OnlineClass_Type == (int)OnlineClassKinds.SkyRoom)
                        {
                            // A fresh SkyRoom client is configured per person from the branch's
                            // URL and API key.
                            SkyRoom skyRoom = new SkyRoom();
                            skyRoom.APIUrl = Branch.Branch_SkyroomUrl;
                            skyRoom.APIkey = Branch.Branch_SkyroomAPI;
                            // The API key is split on '-' and its second segment is taken as the
                            // customer number; for a key "ab-123-cd" this gives "123", and a key
                            // without '-' throws IndexOutOfRangeException.
                            string SkyroomCutomerNumber = skyRoom.APIkey.Split('-')[1];
                            // Local SkyRoom accounts are keyed by both customer number and
                            // customer ID, so the same student has a separate account per SkyRoom
                            // customer.
                            Pub_SkyUser SkyUser = Pub_SkyUser.SelectPub_SkyUser(null, SkyroomCutomerNumber, Customer.Customer_ID);
                            // SkyUser_ID 0 means no local account exists yet, so one is created
                            // remotely and then recorded locally.
                            if (SkyUser.SkyUser_ID == 0)
                            {
                                SkyRoom.Sky_User sky_user = new SkyRoom.Sky_User();
                                sky_user.id = 0;
                                sky_user.username = Customer.Customer_NCode;
                                sky_user.nickname = Customer.Customer_FName + " " + Customer.Customer_LName;
                                sky_user.fname = Customer.Customer_FName;
                                sky_user.lname = Customer.Customer_LName;
                                sky_user.email = Customer.Customer_Email;
                                sky_user.password = UserPassword;
                                sky_user.is_public = false;
                                sky_user.status = SkyRoom.USER_STATUS_ENABLED;
                                sky_user.gender = (int)Customer.Customer_Sex;

                                // CreateUser fills sky_user.id with the remote ID on success and
                                // writes any failure text into Error.
                                skyRoom.CreateUser(ref sky_user, ref Error);

                                if (string.IsNullOrEmpty(Error))
                                {
                                    SkyUser.SkyUser_ID = 0;
                                    SkyUser.SkyUser_User_ID = sky_user.id;
                                    SkyUser.SkyUser_Customer_Ref = Customer.Customer_ID;
                                    SkyUser.SkyUser_Username = Customer.Customer_NCode;
                                    SkyUser.ShyUser_FName = Customer.Customer_FName;
                                    SkyUser.ShyUser_LName = Customer.Customer_LName;
                                    SkyUser.ShyUser_NickName = Customer.Customer_FName + " " + Customer.Customer_LName;
                                    SkyUser.ShyUser_Email = Customer.Customer_Email;
                                    SkyUser.SkyUser_Password = UserPassword;
                                    SkyUser.ShyUser_Is_Public = false;
                                    SkyUser.ShyUser_Status = SkyRoom.USER_STATUS_ENABLED;
                                    SkyUser.ShyUser_Gender = (int)Customer.Customer_Sex;
                                    SkyUser.SkyUser_Create_Time = DateTime.Now;
                                    SkyUser.SkyUser_SkyCustomerNo = SkyroomCutomerNumber;
                                    // InsertPub_SkyUser takes the row by ref, which lets it set
                                    // SkyUser_ID for use in the room-link step below.
                                    Pub_SkyUser.InsertPub_SkyUser(ref SkyUser);
                                }
                            }

                            if (string.IsNullOrEmpty(Error))
                            {
                                // A local Edu_OnlineClassUser row for this room and SkyRoom user
                                // means the student is already enrolled, and nothing else happens
                                // for them.
                                if (!Edu_OnlineClassUser.ExistsOnlineClassUser(OnlineClassUser_OnlineClass_Ref: OnlineClass.OnlineClass_ID, OnlineClassUser_SkyUser_Ref: SkyUser.SkyUser_ID))
                                {
                                    SkyRoom.Sky_RoomUser roomUser = new SkyRoom.Sky_RoomUser();
                                    roomUser.user_id = SkyUser.SkyUser_User_ID;
                                    // Students join with normal access; AddTeacher uses operator
                                    // access instead.
                                    roomUser.access = SkyRoom.USER_ACCESS_NORMAL;

                                    // A remote "The record already exists." error is accepted as
                                    // success so the local link is still recorded; Error keeps
                                    // that text, so the person also gets an error line at the end.
                                    if ((skyRoom.AddRoomUsers(OnlineClass.OnlineClass_SkyRoom_ID, roomUser, ref Error)) || (Error == "The record already exists."))
                                    {
                                        Edu_OnlineClassUser OnlineClassUser = new Edu_OnlineClassUser();
                                        OnlineClassUser.OnlineClassUser_ID = 0;
                                        // The link row uses the parsed request ID, which is the
                                        // same value as OnlineClass.OnlineClass_ID once the lookup
                                        // above succeeded.
                                        OnlineClassUser.OnlineClassUser_OnlineClass_Ref = long.Parse(onlineClass_ID);
                                        OnlineClassUser.OnlineClassUser_SkyUser_Ref = SkyUser.SkyUser_ID;
                                        OnlineClassUser.OnlineClassUser_Access = SkyRoom.USER_ACCESS_NORMAL;
                                        Edu_OnlineClassUser.InsertEdu_OnlineClassUser(ref OnlineClassUser);

                                        // One success line per person is appended so the
                                        // redirected page can list everyone who was added.
                                        TempData["Message"] = TempData["Message"] + Customer.Customer_FName + " " + Customer.Customer_LName + ": " + "افزوده شد" + "\n";
                                    }
                                }
                            }
                        }
                        else if (OnlineClass.OnlineClass_Type == (int)OnlineClassKinds.AdobeConnect)
                        {
                            // LoginToACServerAsAdmin logs in with the branch's credentials; on
                            // failure Error is set and this person gets no Adobe Connect work.
                            SolmedexAC ac = OnlineClassFunctions.LoginToACServerAsAdmin(Branch, ref Error);
                            if (string.IsNullOrEmpty(Error))
                            {
                                // Local Adobe Connect accounts are found by customer ID alone,
                                // unlike SkyRoom accounts.
                                Pub_AdobeConnectUser ACUser = Pub_AdobeConnectUser.SelectPub_AdobeConnectUser(Customer_ID: Customer.Customer_ID);
                                if (ACUser.AdobeConnectUser_ID == 0)
                                {

                                    string FName = "";
                                    string LName = "";

                                    // Branch_AC_UseLatinName selects the customer's Latin name
                                    // fields for the remote account instead of the regular name
                                    // fields.
                                    if (Branch.Branch_AC_UseLatinName)
                                    {
                                        FName = Customer.Customer_LFName;
                                        LName = Customer.Customer_LLName;
                                    }
                                    else
                                    {
                                        FName = Customer.Customer_FName;
                                        LName = Customer.Customer_LName;

                                    }

                                    // An existing remote user with this national code as login is
                                    // reused; only when none is found is a new one created.
                                    string ACUserID = ac.GetUserId(Customer.Customer_NCode);
                                    if (string.IsNullOrEmpty(ACUserID))
                                    {
                                        // CreateUser returns the remote user ID, or an empty value
                                        // and an Error text on failure.
                                        ACUserID = ac.CreateUser(FName, LName, Customer.Customer_NCode, UserPassword, ref Error);
                                    }

                                    // The local account row is written only when a remote ID was
                                    // obtained, whether found or newly created.
                                    if (!string.IsNullOrEmpty(ACUserID))
                                    {
                                        ACUser.AdobeConnectUser_Customer_Ref = Customer.Customer_ID;
                                        ACUser.AdobeConnectUser_FName = FName;
                                        ACUser.AdobeConnectUser_LName = LName;
                                        ACUser.AdobeConnectUser_Password = UserPassword;
                                        ACUser.AdobeConnectUser_UserID = ACUserID;
                                        ACUser.AdobeConnectUser_Username = Customer.Customer_NCode;
                                        
                                        // The insert takes the row by ref, which lets it set
                                        // AdobeConnectUser_ID before the enrolment check below.
                                        Pub_AdobeConnectUser.InsertPub_AdobeConnectUser(ref ACUser);
                                    }
                                }

                                if (string.IsNullOrEmpty(Error))
                                {
                                    // Skips anyone already linked to this room in the local table.
                                    if (!Edu_OnlineClassUser.ExistsOnlineClassUser(OnlineClassUser_OnlineClass_Ref: OnlineClass.OnlineClass_ID, OnlineClassUser_AdobeConnectUser_Ref: ACUser.AdobeConnectUser_ID))
                                    {
                                        // The false flag is passed for students; AddTeacher passes
                                        // true with the same call.
                                        if (ac.AddUserToRoom(OnlineClass.OnlineClass_AdobeConnect_ID, ACUser.AdobeConnectUser_UserID, false, ref Error))
                                        {
                                            // Both the returned bool and an empty Error are
                                            // required before the link is stored.
                                            if (string.IsNullOrEmpty(Error))
                                            {
                                                Edu_OnlineClassUser OnlineClassUser = new Edu_OnlineClassUser();
                                                OnlineClassUser.OnlineClassUser_ID = 0;
                                                OnlineClassUser.OnlineClassUser_OnlineClass_Ref = long.Parse(onlineClass_ID);
                                                OnlineClassUser.OnlineClassUser_AdobeConnectUser_Ref = ACUser.AdobeConnectUser_ID;
                                                // Students linked to an Adobe Connect room are
                                                // stored with access 4; teachers get 7.
                                                OnlineClassUser.OnlineClassUser_Access = 4;

                                                Edu_OnlineClassUser.InsertEdu_OnlineClassUser(ref OnlineClassUser);

                                                TempData["Message"] = TempData["Message"] + Customer.Customer_FName + " " + Customer.Customer_LName + ": " + "افزوده شد" + "\n";
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Whatever error text the chosen branch left is appended with the person's
                        // name, one line per person.
                        if (!string.IsNullOrEmpty(Error))
                        {
                            TempData["Error"] = TempData["Error"] + Customer.Customer_FName + " " + Customer.Customer_LName + ": " + Error + "\n";
                        }
                    }
                }

                // Keys that stayed "" are cleared to null, so the next page sees nothing instead
                // of an empty message.
                if (string.IsNullOrEmpty(TempData["Error"].ToString()))
                {
                    TempData["Error"] = null;
                }

                if (string.IsNullOrEmpty(TempData["Message"].ToString()))
                {
                    TempData["Message"] = null;
                }
            }
            catch (Exception ex)
            {
                // Any exception replaces the accumulated per-person text with the exception
                // message alone.
                TempData["Error"] = ex.Message;
            }

            // returnUrl comes from the request; an empty value redirects to an empty path.
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Enrols teachers in an online room; TeacherList holds comma-separated customer IDs, and
        /// teachers receive operator rights on SkyRoom and access 7 on Adobe Connect.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult AddTeacher(string onlineClass_ID, string TeacherList = "", string returnUrl = "")
        {
            // Initialised to "" so per-teacher lines can be appended, as in AddUsers.
            TempData["Error"] = "";
            TempData["Message"] = "";
            try
            {
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                    {
                        UserID = long.Parse(myCookie["BranchID"]);
                    }
                }

                // A non-numeric onlineClass_ID throws FormatException, which the catch at the end
                // turns into the error shown.
                Edu_OnlineClass OnlineClass = Edu_OnlineClass.SelectEdu_OnlineClass(long.Parse(onlineClass_ID));
                if (OnlineClass.OnlineClass_ID <= 0)
                {
                    TempData["Error"] = "کلاس یافت نشد";
                    return Redirect(returnUrl);
                }

                // An empty list ends early with a fixed error message.
                if (string.IsNullOrEmpty(TeacherList))
                {
                    TempData["Error"] = "استادی انتخاب نشده است";
                    return Redirect(returnUrl);
                }

                Pub_Branch Branch = Pub_Branch.SelectPub_Branch(Branch_ID: UserID);

                // Items are customer IDs; a blank segment makes long.Parse throw and stops the
                // remaining teachers.
                foreach (string item in TeacherList.Split(','))
                {
                    // The customer is looked up directly by ID, with no registration step as in
                    // AddUsers.
                    Pub_Customer Customer = Pub_Customer.SelectPub_Customer(string.Empty, null, long.Parse(item), null);

                    if (string.IsNullOrEmpty(Customer.Customer_NCode))
                    {
                        TempData["Error"] = TempData["Error"] + Customer.Customer_FName + " " + Customer.Customer_LName + ": " + "نام کاربری تعریف نشده است" + "\n";
                    }
                    else
                    {
                        string UserPassword = "";
                        // The teacher's membership password is reused for the remote account; it
                        // is "" when no membership user matches.
                        MembershipUser user = Membership.GetUser(providerUserKey: Customer.Customer_UserID);
                        if (user != null)
                        {
                            UserPassword = user.GetPassword();
                        }

                        string Error = "";
                        if (OnlineClass.OnlineClass_Type == (int)OnlineClassKinds.SkyRoom)
                        {
                            SkyRoom skyRoom = new SkyRoom();
                            skyRoom.APIUrl = Branch.Branch_SkyroomUrl;
                            skyRoom.APIkey = Branch.Branch_SkyroomAPI;
                            // The second '-' segment of the API key is the SkyRoom customer
                            // number, as in AddUsers.
                            string SkyroomCutomerNumber = skyRoom.APIkey.Split('-')[1];
                            // Looks up the local SkyRoom account by customer number and the parsed
                            // customer ID.
                            Pub_SkyUser SkyUser = Pub_SkyUser.SelectPub_SkyUser(null, SkyroomCutomerNumber, long.Parse(item));
                            if (SkyUser.SkyUser_ID == 0)
                            {
                                SkyRoom.Sky_User sky_user = new SkyRoom.Sky_User();
                                sky_user.id = 0;
                                sky_user.username = Customer.Customer_NCode;
                                sky_user.nickname = Customer.Customer_FName + " " + Customer.Customer_LName;
                                sky_user.fname = Customer.Customer_FName;
                                sky_user.lname = Customer.Customer_LName;
                                sky_user.email = Customer.Customer_Email;
                                sky_user.password = UserPassword;
                                sky_user.is_public = false;
                                sky_user.status = SkyRoom.USER_STATUS_ENABLED;
                                sky_user.gender = (int)Customer.Customer_Sex;

                                // On success sky_user.id holds the new remote user ID.
                                skyRoom.CreateUser(ref sky_user, ref Error);

                                if (string.IsNullOrEmpty(Error))
                                {
                                    // A new row is built here, so no fields from the empty lookup
                                    // result carry over.
                                    SkyUser = new Pub_SkyUser();
                                    SkyUser.SkyUser_ID = 0;
                                    SkyUser.SkyUser_User_ID = sky_user.id;
                                    SkyUser.SkyUser_Customer_Ref = long.Parse(item);
                                    SkyUser.SkyUser_Username = Customer.Customer_NCode;
                                    SkyUser.ShyUser_FName = Customer.Customer_FName;
                                    SkyUser.ShyUser_LName = Customer.Customer_LName;
                                    SkyUser.ShyUser_NickName = Customer.Customer_FName + " " + Customer.Customer_LName;
                                    SkyUser.ShyUser_Email = Customer.Customer_Email;
                                    SkyUser.SkyUser_Password = UserPassword;
                                    SkyUser.ShyUser_Is_Public = false;
                                    SkyUser.ShyUser_Status = SkyRoom.USER_STATUS_ENABLED;
                                    SkyUser.ShyUser_Gender = (int)Customer.Customer_Sex;
                                    SkyUser.SkyUser_Create_Time = DateTime.Now;
                                    SkyUser.SkyUser_SkyCustomerNo = SkyroomCutomerNumber;
                                    // The insert sets SkyUser_ID through ref for the link step
                                    // below.
                                    Pub_SkyUser.InsertPub_SkyUser(ref SkyUser);
                                }
                            }
                            
                            if (string.IsNullOrEmpty(Error))
                            {
                                // Already linked teachers are skipped.
                                if (!Edu_OnlineClassUser.ExistsOnlineClassUser(OnlineClassUser_OnlineClass_Ref: OnlineClass.OnlineClass_ID, OnlineClassUser_SkyUser_Ref: SkyUser.SkyUser_ID))
                                {
                                    SkyRoom.Sky_RoomUser roomUser = new SkyRoom.Sky_RoomUser();
                                    roomUser.user_id = SkyUser.SkyUser_User_ID;
                                    // Operator access lets the teacher run the room, unlike
                                    // students' normal access.
                                    roomUser.access = SkyRoom.USER_ACCESS_OPERATOR;

                                    // "The record already exists." from the remote service is
                                    // accepted so the local link is still created; Error keeps
                                    // that text.
                                    if ((skyRoom.AddRoomUsers(OnlineClass.OnlineClass_SkyRoom_ID, roomUser, ref Error)) || (Error == "The record already exists."))
                                    {
                                        Edu_OnlineClassUser OnlineClassUser = new Edu_OnlineClassUser();
                                        OnlineClassUser.OnlineClassUser_ID = 0;
                                        OnlineClassUser.OnlineClassUser_OnlineClass_Ref = long.Parse(onlineClass_ID);
                                        OnlineClassUser.OnlineClassUser_SkyUser_Ref = SkyUser.SkyUser_ID;
                                        // The stored access matches what was sent to SkyRoom.
                                        OnlineClassUser.OnlineClassUser_Access = SkyRoom.USER_ACCESS_OPERATOR;
                                        Edu_OnlineClassUser.InsertEdu_OnlineClassUser(ref OnlineClassUser);

                                        TempData["Message"] = TempData["Message"] + Customer.Customer_FName + " " + Customer.Customer_LName + ": " + "افزوده شد" + "\n";
                                    }
                                }
                            }
                        }
                        else if (OnlineClass.OnlineClass_Type == (int)OnlineClassKinds.AdobeConnect)
                        {
                            // Logs in as the branch's Adobe Connect admin before any account or
                            // room work.
                            SolmedexAC ac = OnlineClassFunctions.LoginToACServerAsAdmin(Branch, ref Error);
                            if (string.IsNullOrEmpty(Error))
                            {
                                // Adobe Connect accounts are per customer, so a teacher already
                                // known from another room reuses that row.
                                Pub_AdobeConnectUser ACUser = Pub_AdobeConnectUser.SelectPub_AdobeConnectUser(Customer_ID: long.Parse(item));
                                if (ACUser.AdobeConnectUser_ID == 0)
                                {

                                    string FName = "";
                                    string LName = "";

                                    // Name choice follows the branch setting, exactly as for
                                    // students.
                                    if (Branch.Branch_AC_UseLatinName)
                                    {
                                        FName = Customer.Customer_LFName;
                                        LName = Customer.Customer_LLName;
                                    }
                                    else
                                    {
                                        FName = Customer.Customer_FName;
                                        LName = Customer.Customer_LName;

                                    }

                                    // Reuses a remote account that already has this national code
                                    // as login.
                                    string ACUserID = ac.GetUserId(Customer.Customer_NCode);
                                    if (string.IsNullOrEmpty(ACUserID))
                                    {
                                        ACUserID = ac.CreateUser(FName, LName, Customer.Customer_NCode, UserPassword, ref Error);
                                    }

                                    // Only a non-empty remote ID produces a local account row.
                                    if (!string.IsNullOrEmpty(ACUserID))
                                    {
                                        ACUser.AdobeConnectUser_Customer_Ref = Customer.Customer_ID;
                                        ACUser.AdobeConnectUser_FName = FName;
                                        ACUser.AdobeConnectUser_LName = LName;
                                        ACUser.AdobeConnectUser_Password = UserPassword;
                                        ACUser.AdobeConnectUser_UserID = ACUserID;
                                        ACUser.AdobeConnectUser_Username = Customer.Customer_NCode;

                                        Pub_AdobeConnectUser.InsertPub_AdobeConnectUser(ref ACUser);
                                    }
                                }

                                if (string.IsNullOrEmpty(Error))
                                {
                                    // Skips teachers already linked to the room.
                                    if (!Edu_OnlineClassUser.ExistsOnlineClassUser(OnlineClassUser_OnlineClass_Ref: OnlineClass.OnlineClass_ID, OnlineClassUser_AdobeConnectUser_Ref: ACUser.AdobeConnectUser_ID))
                                    {
                                        // The true flag is what differs from the student call in
                                        // AddUsers.
                                        if (ac.AddUserToRoom(OnlineClass.OnlineClass_AdobeConnect_ID, ACUser.AdobeConnectUser_UserID, true, ref Error))
                                        {
                                            if (string.IsNullOrEmpty(Error))
                                            {
                                                Edu_OnlineClassUser OnlineClassUser = new Edu_OnlineClassUser();
                                                OnlineClassUser.OnlineClassUser_ID = 0;
                                                OnlineClassUser.OnlineClassUser_OnlineClass_Ref = long.Parse(onlineClass_ID);
                                                OnlineClassUser.OnlineClassUser_AdobeConnectUser_Ref = ACUser.AdobeConnectUser_ID;
                                                // Teachers are stored with access 7.
                                                OnlineClassUser.OnlineClassUser_Access = 7;

                                                Edu_OnlineClassUser.InsertEdu_OnlineClassUser(ref OnlineClassUser);

                                                TempData["Message"] = TempData["Message"] + Customer.Customer_FName + " " + Customer.Customer_LName + ": " + "افزوده شد" + "\n";
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Per-teacher error line, prefixed with the teacher's name.
                        if (!string.IsNullOrEmpty(Error))
                        {
                            TempData["Error"] = TempData["Error"] + Customer.Customer_FName + " " + Customer.Customer_LName + ": " + Error + "\n";
                        }
                    }
                }

                // Empty results become null so the next page shows no empty message box.
                if (string.IsNullOrEmpty(TempData["Error"].ToString()))
                {
                    TempData["Error"] = null;
                }

                if (string.IsNullOrEmpty(TempData["Message"].ToString()))
                {
                    TempData["Message"] = null;
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // Redirects to the caller-supplied returnUrl in every case.
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Creates a room when OnlineClass_ID is "0", otherwise updates the stored room; all form
        /// fields arrive as strings and are parsed here, so a bad number throws and is reported
        /// through TempData["Error"].
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string OnlineClass_Class_Ref = "0", string OnlineClass_ID = "0", string OnlineClass_SkyRoom_ID = "0", string OnlineClass_Title = "", string OnlineClass_Name = "", string OnlineClass_SessionDuration = "0", string OnlineClass_MaxUsers = "0",
                                       string OnlineClass_TimeLimit = "0", string OnlineClass_GuestLogin = "", string OnlineClass_OpLoginFirst = "", string OnlineClass_Status = "", string OnlineClass_Type = "0", string OnlineClass_Description = "")
        {
            // Both keys start as "" so the ToString checks at the end never see a missing key on
            // the normal path.
            TempData["Message"] = "";
            TempData["Error"] = "";

            try
            {
                long BranchID = 0;
                long CompanyID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(myCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                    {
                        BranchID = long.Parse(myCookie["BranchID"]);
                    }
                }
                // The company row is loaded but not used further in this action.
                Pub_Company Company = Pub_Company.SelectPub_Company(Company_ID: CompanyID);
                // The branch row provides the service URLs, keys and login settings for whichever
                // back end is chosen.
                Pub_Branch Branch = Pub_Branch.SelectPub_Branch(Branch_ID: BranchID);
                
                Edu_OnlineClass OnlineClass = new Edu_OnlineClass();
                // Creation dispatches on the raw form value "1", "2" or "3"; updates further down
                // use the stored OnlineClass_Type instead.
                if (OnlineClass_ID == "0")
                {
                    string Error = "";
                    string URL = "";

                    if (OnlineClass_Type == "1")
                    {
                        SkyRoom skyRoom = new SkyRoom();
                        skyRoom.APIUrl = Branch.Branch_SkyroomUrl;
                        skyRoom.APIkey = Branch.Branch_SkyroomAPI;
                        // The customer number comes from the second '-' segment of the API key and
                        // prefixes the room name.
                        string SkyroomCutomerNumber = skyRoom.APIkey.Split('-')[1];

                        SkyRoom.Sky_Room sky_room = new SkyRoom.Sky_Room();
                        sky_room.id = 0;
                        // With customer number "123" and name "math" the remote room name becomes
                        // "123-math"; the local row stores only "math".
                        sky_room.name = SkyroomCutomerNumber + "-" + OnlineClass_Name;
                        sky_room.title = OnlineClass_Title;
                        // int.Parse throws on an empty or non-numeric field, which aborts creation
                        // before any remote call.
                        sky_room.max_users = int.Parse(OnlineClass_MaxUsers);
                        sky_room.session_duration = int.Parse(OnlineClass_SessionDuration);
                        sky_room.time_limit = int.Parse(OnlineClass_TimeLimit);
                        // HTML checkboxes post "on" when ticked and nothing when not, so each flag
                        // is true only for "on".
                        sky_room.guest_login = (OnlineClass_GuestLogin == "on");
                        sky_room.description = OnlineClass_Description;
                        sky_room.op_login_first = (OnlineClass_OpLoginFirst == "on");
                        sky_room.status = (OnlineClass_Status == "on" ? 1 : 0);
                        // CreateRoom sets sky_room.id to the new remote ID on success.
                        skyRoom.CreateRoom(ref sky_room, ref Error);

                        // The local row is written only when a positive remote ID came back and no
                        // error was reported.
                        if (sky_room.id > 0 && string.IsNullOrEmpty(Error))
                        {
                            OnlineClass.OnlineClass_ID = 0;
                            OnlineClass.OnlineClass_Class_Ref = int.Parse(OnlineClass_Class_Ref);
                            OnlineClass.OnlineClass_SkyRoom_ID = sky_room.id;
                            OnlineClass.OnlineClass_AdobeConnect_ID = "";
                            OnlineClass.OnlineClass_Title = OnlineClass_Title;
                            OnlineClass.OnlineClass_Name = OnlineClass_Name;
                            OnlineClass.OnlineClass_MaxUsers = int.Parse(OnlineClass_MaxUsers);
                            OnlineClass.OnlineClass_SessionDuration = int.Parse(OnlineClass_SessionDuration);
                            OnlineClass.OnlineClass_TimeLimit = int.Parse(OnlineClass_TimeLimit);
                            OnlineClass.OnlineClass_GuestLogin = (OnlineClass_GuestLogin == "on");
                            OnlineClass.OnlineClass_Description = OnlineClass_Description;
                            OnlineClass.OnlineClass_OpLoginFirst = (OnlineClass_OpLoginFirst == "on");
                            OnlineClass.OnlineClass_Status = (OnlineClass_Status == "on" ? 1 : 0);
                            // The stored URL is the value returned by GetRoomUrl for the new room.
                            OnlineClass.OnlineClass_Url = skyRoom.GetRoomUrl(sky_room.id, ref URL);
                            OnlineClass.OnlineClass_CreateTime = DateTime.Now;
                            OnlineClass.OnlineClass_Type = byte.Parse(OnlineClass_Type);

                            // The insert sets OnlineClass_ID through ref; a value above 0 means
                            // the row was saved.
                            Edu_OnlineClass.InsertEdu_OnlineClass(ref OnlineClass);

                            if (OnlineClass.OnlineClass_ID > 0)
                            {
                                TempData["Message"] = "اتاق مجازی " + "\"" + OnlineClass_Title + "\"" + " با شناسه " + sky_room.id + " ساخته شد";
                            }
                            else
                            {
                                // When the local insert fails, the remote room is deleted so it is
                                // not left without a local row.
                                skyRoom.DeleteRoom(sky_room.id, ref Error);
                                TempData["Error"] = "متاسفانه اتاق مجازی ایجاد نشد";
                            }
                        }
                    }
                    else if (OnlineClass_Type == "2")
                    {
                        SolmedexAC ac = OnlineClassFunctions.LoginToACServerAsAdmin(Branch, ref Error);
                        if (string.IsNullOrEmpty(Error))
                        {
                            // The meeting name sent to Adobe Connect is the form name joined by
                            // '-' to MeetingFolderID, for example "math-" followed by that folder
                            // ID; URL receives the room path.
                            string ACID = ac.CreateMetting(OnlineClass_Title, OnlineClass_Name + "-" + ac.MeetingFolderID, OnlineClass_GuestLogin == "on", ref URL, ref Error);

                            // A non-empty ACID means the meeting exists remotely.
                            if (!string.IsNullOrEmpty(ACID))
                            {
                                OnlineClass.OnlineClass_ID = 0;
                                OnlineClass.OnlineClass_Class_Ref = int.Parse(OnlineClass_Class_Ref);
                                OnlineClass.OnlineClass_AdobeConnect_ID = ACID;
                                OnlineClass.OnlineClass_Title = OnlineClass_Title;
                                OnlineClass.OnlineClass_Name = OnlineClass_Name;
                                OnlineClass.OnlineClass_MaxUsers = int.Parse(OnlineClass_MaxUsers);
                                OnlineClass.OnlineClass_SessionDuration = int.Parse(OnlineClass_SessionDuration);
                                OnlineClass.OnlineClass_TimeLimit = int.Parse(OnlineClass_TimeLimit);
                                OnlineClass.OnlineClass_GuestLogin = (OnlineClass_GuestLogin == "on");
                                OnlineClass.OnlineClass_Description = OnlineClass_Description;
                                OnlineClass.OnlineClass_OpLoginFirst = (OnlineClass_OpLoginFirst == "on");
                                OnlineClass.OnlineClass_Status = (OnlineClass_Status == "on" ? 1 : 0);
                                // Joins the service URL and room path with exactly one '/':
                                // trailing slashes are trimmed from the base and a '/' is added
                                // when the path lacks one, so base "host/" and path "math" give
                                // "host/math".
                                OnlineClass.OnlineClass_Url = Branch.Branch_AC_ServiceURL.TrimEnd('/') + (URL.StartsWith("/") ? URL : "/" + URL);
                                OnlineClass.OnlineClass_CreateTime = DateTime.Now;
                                OnlineClass.OnlineClass_Type = byte.Parse(OnlineClass_Type);

                                Edu_OnlineClass.InsertEdu_OnlineClass(ref OnlineClass);

                                if (OnlineClass.OnlineClass_ID > 0)
                                {
                                    TempData["Message"] = "اتاق مجازی " + "\"" + OnlineClass_Name + "\"" + " با شناسه " + ACID + " ساخته شد";
                                }
                                else
                                {
                                    // Rolls back the remote meeting when the local insert does not
                                    // produce an ID.
                                    ac.DeleteMetting(ACID, ref Error);
                                    TempData["Error"] = "متاسفانه اتاق مجازی ایجاد نشد";
                                }
                            }
                        }
                    }
                    else if (OnlineClass_Type == "3")
                    {
                        // The BigBlueButton secret is stored encrypted; if decryption throws, the
                        // stored text is used as it is.
                        string CalBackSecKey = Branch.Branch_BBB_SecKey;
                        try
                        {
                            CalBackSecKey = OnlineClassFunctions.Decrypt(CalBackSecKey);
                        }
                        catch
                        {}

                        SolmedexBBB bBB = new SolmedexBBB(Branch.Branch_BBB_URL, CalBackSecKey);
                        // A new random GUID is the meeting ID, so every created room has a
                        // distinct ID.
                        Guid MeetingID = Guid.NewGuid();
                        // The meeting is created only if the remote server does not report this ID
                        // as already running.
                        if (!bBB.IsMeetingRunning(MeetingID.ToString()))
                        {
                            // The first group of the GUID seeds both passwords; for a GUID
                            // starting "3f2a9c1d-" the teacher password is "T3f2a9c1d" and the
                            // student password "S3f2a9c1d".
                            string GUID = MeetingID.ToString().Split('-')[0];
                            string TeacherPW = "T" + GUID;
                            string StudentPW = "S" + GUID;
                            // The meeting's callback address is the current site's scheme, host
                            // and port.
                            string CalBackURL = Request.Url.GetLeftPart(UriPartial.Authority);

                            if (bBB.CreateMeeting(MeetingID.ToString(), OnlineClass_Name, StudentPW, TeacherPW, CalBackURL, ref Error))
                            {
                                OnlineClass.OnlineClass_ID = 0;
                                OnlineClass.OnlineClass_Class_Ref = int.Parse(OnlineClass_Class_Ref);
                                // Only the GUID is stored; BBBEnter rebuilds the same passwords
                                // from it, so they never need to be saved.
                                OnlineClass.OnlineClass_BigBlueButton_ID = MeetingID;
                                OnlineClass.OnlineClass_AdobeConnect_ID = "";
                                OnlineClass.OnlineClass_Title = OnlineClass_Title;
                                OnlineClass.OnlineClass_Name = OnlineClass_Name;
                                OnlineClass.OnlineClass_MaxUsers = int.Parse(OnlineClass_MaxUsers);
                                OnlineClass.OnlineClass_SessionDuration = int.Parse(OnlineClass_SessionDuration);
                                OnlineClass.OnlineClass_TimeLimit = int.Parse(OnlineClass_TimeLimit);
                                OnlineClass.OnlineClass_GuestLogin = (OnlineClass_GuestLogin == "on");
                                OnlineClass.OnlineClass_Description = OnlineClass_Description;
                                OnlineClass.OnlineClass_OpLoginFirst = (OnlineClass_OpLoginFirst == "on");
                                OnlineClass.OnlineClass_Status = (OnlineClass_Status == "on" ? 1 : 0);
                                // No fixed URL is kept for this type; join URLs are made per
                                // participant in BBBEnter.
                                OnlineClass.OnlineClass_Url = "";
                                OnlineClass.OnlineClass_CreateTime = DateTime.Now;
                                OnlineClass.OnlineClass_Type = byte.Parse(OnlineClass_Type);

                                Edu_OnlineClass.InsertEdu_OnlineClass(ref OnlineClass);

                                if (OnlineClass.OnlineClass_ID > 0)
                                {
                                    // Success message reports the new meeting GUID.
                                    TempData["Message"] = "اتاق مجازی " + "\"" + OnlineClass_Name + "\"" + " با شناسه " + MeetingID + " ساخته شد";
                                }
                            }
                        }
                    }

                    // Any error text from the chosen back end replaces the empty default.
                    if (!string.IsNullOrEmpty(Error))
                    {
                        TempData["Error"] = Error;
                    }
                }
                else
                {
                    // Updates start from the stored row, so the room type cannot change through
                    // this form.
                    OnlineClass = Edu_OnlineClass.SelectEdu_OnlineClass(long.Parse(OnlineClass_ID));
                    string Error = "";
                    string _Url = "";
                    string URL = "";

                    if (OnlineClass.OnlineClass_Type == (int)OnlineClassKinds.SkyRoom)
                    {
                        SkyRoom skyRoom = new SkyRoom();
                        skyRoom.APIUrl = Branch.Branch_SkyroomUrl;
                        skyRoom.APIkey = Branch.Branch_SkyroomAPI;
                        // The customer number is recomputed from the current API key for the room
                        // name.
                        string SkyroomCutomerNumber = skyRoom.APIkey.Split('-')[1];

                        SkyRoom.Sky_Room sky_room = new SkyRoom.Sky_Room();
                        // Reusing the stored remote ID targets the existing room instead of
                        // creating one.
                        sky_room.id = OnlineClass.OnlineClass_SkyRoom_ID;
                        sky_room.name = SkyroomCutomerNumber + "-" + OnlineClass_Name;
                        sky_room.title = OnlineClass_Title;
                        sky_room.max_users = int.Parse(OnlineClass_MaxUsers);
                        sky_room.session_duration = int.Parse(OnlineClass_SessionDuration);
                        sky_room.time_limit = int.Parse(OnlineClass_TimeLimit);
                        sky_room.guest_login = (OnlineClass_GuestLogin == "on");
                        sky_room.description = OnlineClass_Description;
                        sky_room.op_login_first = (OnlineClass_OpLoginFirst == "on");
                        sky_room.status = (OnlineClass_Status == "on" ? 1 : 0);
                        // The local row is changed only if the remote update reports no error.
                        skyRoom.UpdateRoom(sky_room, ref Error);

                        if (string.IsNullOrEmpty(Error))
                        {
                            OnlineClass.OnlineClass_Title = OnlineClass_Title;
                            OnlineClass.OnlineClass_Name = OnlineClass_Name;
                            OnlineClass.OnlineClass_MaxUsers = int.Parse(OnlineClass_MaxUsers);
                            OnlineClass.OnlineClass_SessionDuration = int.Parse(OnlineClass_SessionDuration);
                            OnlineClass.OnlineClass_TimeLimit = int.Parse(OnlineClass_TimeLimit);
                            OnlineClass.OnlineClass_GuestLogin = (OnlineClass_GuestLogin == "on");
                            OnlineClass.OnlineClass_Description = OnlineClass_Description;
                            OnlineClass.OnlineClass_OpLoginFirst = (OnlineClass_OpLoginFirst == "on");
                            OnlineClass.OnlineClass_Status = (OnlineClass_Status == "on" ? 1 : 0);
                            // Refreshes the stored URL from the remote service after the update.
                            OnlineClass.OnlineClass_Url = skyRoom.GetRoomUrl(sky_room.id, ref URL);

                            Edu_OnlineClass.UpdateEdu_OnlineClass(OnlineClass);

                            TempData["Message"] = "اتاق مجازی با شناسه " + sky_room.id + " بروز شد";
                        }
                    }
                    else if (OnlineClass.OnlineClass_Type == (int)OnlineClassKinds.AdobeConnect)
                    {
                        SolmedexAC ac = OnlineClassFunctions.LoginToACServerAsAdmin(Branch, ref Error);

                        if (string.IsNullOrEmpty(Error))
                        {
                            // The new name gets the same "-" plus MeetingFolderID suffix as on
                            // creation; _Url receives the meeting's current path.
                            ac.UpdateMetting(OnlineClass.OnlineClass_AdobeConnect_ID, OnlineClass_Title, OnlineClass_Name + "-" + ac.MeetingFolderID, OnlineClass_GuestLogin == "on", ref _Url, ref Error);

                            if (string.IsNullOrEmpty(Error))
                            {
                                OnlineClass.OnlineClass_Title = OnlineClass_Title;
                                OnlineClass.OnlineClass_Name = OnlineClass_Name;
                                OnlineClass.OnlineClass_MaxUsers = int.Parse(OnlineClass_MaxUsers);
                                OnlineClass.OnlineClass_SessionDuration = int.Parse(OnlineClass_SessionDuration);
                                OnlineClass.OnlineClass_TimeLimit = int.Parse(OnlineClass_TimeLimit);
                                OnlineClass.OnlineClass_GuestLogin = (OnlineClass_GuestLogin == "on");
                                OnlineClass.OnlineClass_Description = OnlineClass_Description;
                                OnlineClass.OnlineClass_OpLoginFirst = (OnlineClass_OpLoginFirst == "on");
                                OnlineClass.OnlineClass_Status = (OnlineClass_Status == "on" ? 1 : 0);
                                // Rebuilds the full room URL with a single '/' between service URL
                                // and path, as on creation.
                                OnlineClass.OnlineClass_Url = Branch.Branch_AC_ServiceURL.TrimEnd('/') + (_Url.StartsWith("/") ? _Url : "/" + _Url);

                                Edu_OnlineClass.UpdateEdu_OnlineClass(OnlineClass);

                                // Success message quotes the Adobe Connect meeting ID.
                                TempData["Message"] = "اتاق مجازی با شناسه " + OnlineClass.OnlineClass_AdobeConnect_ID + " بروز شد";
                            }
                        }
                    }

                    // A stored BigBlueButton room matches neither branch above, so Error stays ""
                    // and nothing is changed.
                    if (!string.IsNullOrEmpty(Error))
                    {
                        TempData["Error"] = Error;
                    }
                }

                // Empty keys are cleared to null before the redirect.
                if (string.IsNullOrEmpty(TempData["Error"].ToString()))
                {
                    TempData["Error"] = null;
                }

                if (string.IsNullOrEmpty(TempData["Message"].ToString()))
                {
                    TempData["Message"] = null;
                }
            }
            catch (Exception ex)
            {
                // Parse or service exceptions end up here with their message.
                TempData["Error"] = ex.Message;
            }
            
            // Returns to the room list of the class given in the form, whatever the outcome.
            return Redirect("/Branch/Portal/OnlineClass/ClassRoom/" + OnlineClass_Class_Ref);
        }

        /// <summary>
        /// Deletes an online room remotely and then locally; the room must have no users and must
        /// belong to a class of the current branch.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            string Error = "";
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                    {
                        BranchID = long.Parse(myCookie["BranchID"]);
                    }
                }
                // The branch row supplies credentials for the remote deletion.
                Pub_Branch Branch = Pub_Branch.SelectPub_Branch(Branch_ID: BranchID);

                // A non-empty string from CanDeleteOnlineClass means users are still linked, so
                // deletion is refused.
                if (!string.IsNullOrEmpty(Edu_OnlineClass.CanDeleteOnlineClass(ID)))
                {
                    TempData["Error"] = "این اتاق مجازی حاوی کاربر می باشد جهت حذف اتاق مجازی ابتدا کاربران آن را حذف نمایید: ";
                }
                else
                {
                    // Result turns true only when the remote side confirms deletion, or for
                    // BigBlueButton rooms.
                    bool Result = false;

                    Edu_OnlineClass OnlineClass = Edu_OnlineClass.SelectEdu_OnlineClass(ID);
                    // Compares the owning class's branch with the cookie's branch; a mismatch is
                    // reported as not found.
                    if (Edu_Class.SelectEdu_Class(OnlineClass.OnlineClass_Class_Ref).Class_Branch_Ref != BranchID)
                    {
                        Error = "کلاس یافت نشد";
                    }
                    else if (OnlineClass.OnlineClass_Type == (int)OnlineClassKinds.SkyRoom)
                    {
                        SkyRoom skyRoom = new SkyRoom();
                        skyRoom.APIUrl = Branch.Branch_SkyroomUrl;
                        skyRoom.APIkey = Branch.Branch_SkyroomAPI;
                        // DeleteRoom returns whether the remote room was removed; failure text
                        // goes into Error.
                        Result = skyRoom.DeleteRoom(OnlineClass.OnlineClass_SkyRoom_ID, ref Error);
                    }
                    else if (OnlineClass.OnlineClass_Type == (int)OnlineClassKinds.AdobeConnect)
                    {
                        // Adobe Connect needs an admin login before the meeting can be deleted.
                        SolmedexAC ac = OnlineClassFunctions.LoginToACServerAsAdmin(Branch, ref Error);
                        if (string.IsNullOrEmpty(Error))
                        {
                            Result = ac.DeleteMetting(OnlineClass.OnlineClass_AdobeConnect_ID, ref Error);
                        }
                    }
                    else if (OnlineClass.OnlineClass_Type == (int)OnlineClassKinds.BigBlueButton)
                    {
                        // BigBlueButton rooms have no remote deletion call here; the local row is
                        // removed directly.
                        Result = true;
                    }

                    // A room of any other type keeps Result false, so nothing is deleted and no
                    // message is set.
                    if (Result)
                    {
                        Edu_OnlineClass.DeleteEdu_OnlineClass(ID);
                        TempData["Message"] = "اتاق مجازی حذف شد";
                    }
                }

                // A remote error or the ownership error replaces any earlier TempData value.
                if (!string.IsNullOrEmpty(Error))
                {
                    TempData["Error"] = Error;
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        /// <summary>
        /// Removes one user link from a room: the remote membership first, then the local
        /// Edu_OnlineClassUser row; ID is that link row's ID.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult DeleteFromRoom(long ID = 0, string returnUrl = "")
        {
            try
            {
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                    {
                        UserID = long.Parse(myCookie["BranchID"]);
                    }
                }

                Pub_Branch Branch = Pub_Branch.SelectPub_Branch(Branch_ID: UserID);
                string Error = "";

                // An ID of 0 or less on the result means no such link, and the action just
                // redirects.
                QuameTia.Edu_OnlineClassUser OnlineClassUser = Edu_OnlineClassUser.SelectEdu_OnlineClassUser(ID);
                if (OnlineClassUser.OnlineClassUser_ID > 0)
                {
                    QuameTia.Edu_OnlineClass OnlineClass = QuameTia.Edu_OnlineClass.SelectEdu_OnlineClass(OnlineClassUser.OnlineClassUser_OnlineClass_Ref);
                    bool Result = false;
                    // The link's room must still exist for anything to be removed.
                    if (OnlineClass.OnlineClass_ID > 0)
                    {
                        if (OnlineClass.OnlineClass_Type == (int)OnlineClassKinds.SkyRoom)
                        {
                            SkyRoom sky = new SkyRoom();
                            sky.APIUrl = Branch.Branch_SkyroomUrl;
                            sky.APIkey = Branch.Branch_SkyroomAPI;

                            // The link stores the local SkyRoom account ID; the remote user ID is
                            // read from that account.
                            QuameTia.Pub_SkyUser SkyUser = QuameTia.Pub_SkyUser.SelectPub_SkyUser(SkyUser_ID: OnlineClassUser.OnlineClassUser_SkyUser_Ref);

                            // RemoveRoomUsers reports success as a bool and puts failure text into
                            // Error.
                            Result = sky.RemoveRoomUsers(OnlineClass.OnlineClass_SkyRoom_ID, SkyUser.SkyUser_User_ID, ref Error);
                        }
                        else if (OnlineClass.OnlineClass_Type == (int)OnlineClassKinds.AdobeConnect)
                        {
                            // The link stores the local Adobe Connect account ID; its remote user
                            // ID is needed for the removal call.
                            QuameTia.Pub_AdobeConnectUser ACUser = QuameTia.Pub_AdobeConnectUser.SelectPub_AdobeConnectUser(AdobeConnectUser_ID: OnlineClassUser.OnlineClassUser_AdobeConnectUser_Ref);
                            SolmedexAC ac = OnlineClassFunctions.LoginToACServerAsAdmin(Branch, ref Error);

                            if (string.IsNullOrEmpty(Error))
                            {
                                // Removal is attempted only after a successful admin login.
                                Result = ac.RemoveUserFromRoom(OnlineClass.OnlineClass_AdobeConnect_ID, ACUser.AdobeConnectUser_UserID, ref Error);
                            }
                        }

                        // The local link is deleted only after the remote side confirms, so the
                        // two stay in step when the remote call fails.
                        if (Result)
                        {
                            Edu_OnlineClassUser.DeleteEdu_OnlineClassUser(ID);
                            TempData["Message"] = "کاربر از اتاق مجازی حذف شد";
                        }
                    }
                }

                // Error text, if any, replaces whatever TempData["Error"] held.
                if (!string.IsNullOrEmpty(Error))
                {
                    TempData["Error"] = Error;
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        /// <summary>
        /// Makes an Adobe Connect recording public or private; ID is the recording ID as the remote
        /// service knows it.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult ADRecordAccess(string ID = "0", bool isPublic = true, string returnUrl = "")
        {
            try
            {
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                    {
                        UserID = long.Parse(myCookie["BranchID"]);
                    }
                }

                Pub_Branch Branch = Pub_Branch.SelectPub_Branch(Branch_ID: UserID);
                string Error = "";

                // A failed login sets Error, which UpdateRecordPermission below receives as its
                // starting value.
                SolmedexAC ac = OnlineClassFunctions.LoginToACServerAsAdmin(Branch, ref Error);

                // isPublic true requests public access and false private; the message below names
                // which was set.
                bool Result = ac.UpdateRecordPermission(ID, isPublic, ref Error);
                if (Result)
                {
                    if (isPublic)
                    {
                        TempData["Message"] = "دسترسی عمومی به این رکورد داده شد";
                    }
                    else
                    {
                        TempData["Message"] = "دسترسی خصوصی به این رکورد داده شد";
                    }
                }

                // Error is always written here, so an empty string is stored on success.
                TempData["Error"] = Error;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        /// <summary>
        /// Lists Adobe Connect recordings for one meeting; ID is the meeting's Adobe Connect ID.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult ADRecord(string ID = "0")
        {
            List<ACRecording> List = new List<ACRecording>();
            // Set to "" first so the view has a value if loading fails.
            ViewBag.ServiceUrl = "";

            try
            {
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                    {
                        UserID = long.Parse(myCookie["BranchID"]);
                    }
                }

                Pub_Branch Branch = Pub_Branch.SelectPub_Branch(Branch_ID: UserID);
                string Error = "";

                SolmedexAC ac = OnlineClassFunctions.LoginToACServerAsAdmin(Branch, ref Error);

                // TrimEnd removes every trailing '/', so "host//" becomes "host"; the view then
                // appends recording paths to ViewBag.ServiceUrl.
                string ACURL = Branch.Branch_AC_ServiceURL;
                if (ACURL.EndsWith("/"))
                {
                    ACURL = ACURL.TrimEnd('/');
                }

                ViewBag.ServiceUrl = ACURL;

                // The list of recordings returned by GetAllRecording for this meeting is passed to
                // the view.
                List = ac.GetAllRecording(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchPortal/OnlineClass/ADRecord.cshtml", List);
        }

        /// <summary>
        /// Lists BigBlueButton recordings for one meeting; ID is the meeting GUID as a string.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult BBBRecord(string ID = "")
        {
            List<Recording> List = new List<Recording>();

            try
            {
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                    {
                        UserID = long.Parse(myCookie["BranchID"]);
                    }
                }

                Pub_Branch Branch = Pub_Branch.SelectPub_Branch(Branch_ID: UserID);

                // Decrypts the stored secret, falling back to the raw stored value if decryption
                // throws.
                string CalBackSecKey = Branch.Branch_BBB_SecKey;
                try
                {
                    CalBackSecKey = OnlineClassFunctions.Decrypt(CalBackSecKey);
                }
                catch
                {}

                SolmedexBBB bBB = new SolmedexBBB(Branch.Branch_BBB_URL, CalBackSecKey);

                // Only the Recordings collection of the response is passed to the view.
                List = bBB.GetMeetingRecords(ID).Recordings;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchPortal/OnlineClass/BBBRecord.cshtml", List);
        }

        /// <summary>
        /// Entry page for joining a BigBlueButton room; ParticipentType "T" marks a teacher and
        /// anything else a student.
        /// </summary>
        public ActionResult BBB(string ParticipentType = "T", string OnlineClassID = "0")
        {
            ViewBag.ParticipentType = ParticipentType;
            ViewBag.OnlineClassID = OnlineClassID;
            return View("~/Views/BranchPortal/OnlineClass/BBB.cshtml");
        }

        /// <summary>
        /// Joins a BigBlueButton room: teachers may start the meeting if it is not running,
        /// students may only join a running one; success redirects to the join URL, failure
        /// re-renders the entry page with an error.
        /// </summary>
        public ActionResult BBBEnter(string ParticipentType = "T", string OnlineClassID = "0", string ParticipentName = "")
        {
            // A non-numeric OnlineClassID throws FormatException, which is not caught in this
            // action.
            Edu_OnlineClass OC = Edu_OnlineClass.SelectEdu_OnlineClass(long.Parse(OnlineClassID));
            Edu_Class C = Edu_Class.SelectEdu_Class(OC.OnlineClass_Class_Ref);
            // The branch is found through the room's class, not the cookie, so the right server
            // and secret are used for any visitor.
            Pub_Branch Branch = Pub_Branch.SelectPub_Branch(C.Class_Branch_Ref);

            string Error = "";
            // Falls back to the stored secret text if decryption throws.
            string CalBackSecKey = Branch.Branch_BBB_SecKey;
            try
            {
                CalBackSecKey = OnlineClassFunctions.Decrypt(CalBackSecKey);
            }
            catch
            {
            }

            SolmedexBBB bBB = new SolmedexBBB(Branch.Branch_BBB_URL, CalBackSecKey);

            // .Value throws InvalidOperationException when the room has no BigBlueButton ID.
            Guid MeetingID = OC.OnlineClass_BigBlueButton_ID.Value;
            // Same derivation as in Register, so the passwords match those the meeting was created
            // with.
            string GUID = MeetingID.ToString().Split('-')[0];
            string TeacherPW = "T" + GUID;
            string StudentPW = "S" + GUID;

            // Comparison is case-insensitive, so "T" and "t" both take the teacher path.
            if (ParticipentType.ToLower() == "t")
            {
                long BranchID = 0;
                // BranchID stays 0 unless the caller is in the Branch role and has the cookie, so
                // other visitors fail the check below.
                if (User.IsInRole("Branch") && Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(myCookie["BranchID"]))
                    {
                        BranchID = long.Parse(myCookie["BranchID"]);
                    }
                }
                // Only the branch that owns the class may enter as teacher.
                if (C.Class_Branch_Ref != BranchID)
                {
                    Error = "دسترسی مجاز نیست.";
                }
                else if (bBB.GetMeetingInfo(MeetingID.ToString(), TeacherPW) == null)
                {
                    string CalBackURL = Request.Url.GetLeftPart(UriPartial.Authority);
                    if(!bBB.CreateMeeting(MeetingID.ToString(), OC.OnlineClass_Name, StudentPW, TeacherPW, CalBackURL, ref Error))
                    {
                        // A generic message is supplied when creation fails without error text.
                        if(string.IsNullOrEmpty(Error))
                        {
                            Error = "خطا در ایجاد اتاق";
                        }
                    }
                }
            }
            else
            {
                // Students cannot start a meeting; they are turned away unless it is already
                // running.
                bool isok = bBB.IsMeetingRunning(MeetingID.ToString());
                if(!isok)
                {
                    Error = "کلاس در حال برگزاری نیست.";
                }
            }

            if (string.IsNullOrEmpty(Error))
            {
                // The password picks the role: teacher password for "t", student password
                // otherwise; ParticipentName is the display name shown in the room.
                string URL = bBB.JoinToMeeting(MeetingID.ToString(), ParticipentName, ParticipentType.ToLower() == "t" ? TeacherPW : StudentPW, true);
                if(!string.IsNullOrEmpty(URL))
                {
                    // Sends the browser to the join URL returned by JoinToMeeting.
                    return Redirect(URL);
                }
                else
                {
                    TempData["Error"] = "ورود به اتاق مقدور نیست.";
                }
            }
            else
            {
                TempData["Error"] = Error;
            }
            
            // On any failure the entry view is shown again; TempData["Error"] carries the reason
            // and ViewBag is left unset in this path.
            return View("~/Views/BranchPortal/OnlineClass/BBB.cshtml");
        }
    }
}
