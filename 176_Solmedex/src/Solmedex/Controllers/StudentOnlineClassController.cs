/*
 * Backs the student portal's online-class pages, from listing a student's online registrations and
 * a class's virtual rooms, to producing a join link for one room, to listing its recordings. Each
 * action reads the customer and branch ids afresh from the encrypted SolmedexPortal cookie, and
 * the branch row supplies the server addresses and keys for whichever conferencing kind a room
 * uses. GoToRoom branches on the room's OnlineClassKinds value, and each branch needs its own user
 * mapping and server calls. Every action catches exceptions and still returns its view, with the
 * message in TempData or ViewBag, so a failure renders as an empty list or an error flag.
 */
using BigBlueButtonApi.Responses;
using BotDetect.Web.Mvc;
using ClosedXML.Excel;
using Newtonsoft.Json;
using Solmedex.Models;
using QuameTia;
using ProxyService.Code;
using Stimulsoft.Report.Mvc;
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace Solmedex.Controllers
{
    /// <summary>
    /// All actions need the Student role, and none keeps state between requests; ids come only from
    /// the cookie and the query.
    /// </summary>
    public class StudentOnlineClassController : Controller
    {
        [Authorize(Roles = "Student")]
        public ActionResult Index()
        {
            return View("~/Views/Student/OnlineClass/Index.cshtml");
        }

        /// <summary>
        /// The string value "0" is the default for both filters, and it is turned into null before
        /// the query.
        /// </summary>
        [Authorize(Roles = "Student")]
        public PartialViewResult Registrations(string TermID = "0", string DepartmentID = "0")
        {
            List<RegistrationStudent> regs = new List<RegistrationStudent>();
            ViewBag.TermID = 0;
            try
            {
                long Customer_ID = 0;
                long Branch_ID = 0;
                // Without the cookie both ids stay 0 and the query still runs with those zeros. A
                // non-numeric value makes long.Parse throw, and the catch below then leaves the
                // list empty.
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie myNewCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!String.IsNullOrEmpty(myNewCookie["Customer_ID"]))
                        Customer_ID = long.Parse(myNewCookie["Customer_ID"]);
                    if (!String.IsNullOrEmpty(myNewCookie["Branch_ID"]))
                        Branch_ID = long.Parse(myNewCookie["Branch_ID"]);
                }

                long? Term_ID = null;
                // Only "0" maps to null. Any other non-numeric text throws here and ends in the
                // catch.
                if (TermID != "0")
                    Term_ID = long.Parse(TermID);
                long? Department_ID = null;
                if (DepartmentID != "0")
                    Department_ID = long.Parse(DepartmentID);

                regs = RegistrationStudent.Portal_SelectAllStudentRegistrationOnline(Customer_ID, Branch_ID, Department_ID, Term_ID);
            }
            catch (Exception ex)
            {
                // The error goes to TempData and the partial view still renders, so the page shows
                // an empty list rather than failing.
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Student/OnlineClass/Registration.cshtml", regs);
        }

        [Authorize(Roles = "Student")]
        public PartialViewResult Rooms(long ID = 0)
        {
            List<Edu_OnlineClass> classes = new List<Edu_OnlineClass>();
            ViewBag.CourseName = "";
            ViewBag.TermName = "";
            ViewBag.AdobeConnect = false;
            try
            {
                // ID is the class id. The same value is used below to load the class header, so
                // the rooms and the course/term names always refer to the same class.
                classes = Edu_OnlineClass.SelectAllEdu_OnlineClass(ID, 1);

                Classes cls = Classes.SelectClasses(ID);
                ViewBag.CourseName = cls.Course_Name;
                ViewBag.TermName = cls.Term_Name;

                // True when at least one room is of the AdobeConnect kind. For example, three
                // rooms with one AdobeConnect room give a count of 1, so the flag is true.
                ViewBag.AdobeConnect = classes.Count(x => x.OnlineClass_Type == (int)OnlineClassKinds.AdobeConnect) > 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Student/OnlineClass/Rooms.cshtml", classes);
        }

        /// <summary>
        /// Produces either ViewBag.ClassURL for the view to open, or ViewBag.Error with a message.
        /// Only a running BigBlueButton meeting skips the view and redirects straight to its join
        /// link.
        /// </summary>
        [Authorize(Roles = "Student")]
        public ActionResult GoToRoom(long ID = 0)
        {
            ViewBag.ClassURL = "";
            ViewBag.ErrorURL = "";
            ViewBag.Message = "";
            ViewBag.Error = false;
            try
            {
                long Customer_ID = 0;
                long Branch_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie myNewCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!String.IsNullOrEmpty(myNewCookie["Customer_ID"]))
                        Customer_ID = long.Parse(myNewCookie["Customer_ID"]);
                    if (!String.IsNullOrEmpty(myNewCookie["Branch_ID"]))
                        Branch_ID = long.Parse(myNewCookie["Branch_ID"]);
                }

                // The branch row supplies the debtor rule and the credentials for all three
                // conferencing kinds, so it is loaded before the room type is known.
                Pub_Branch branch = Pub_Branch.SelectPub_Branch(Branch_ID);

                Edu_OnlineClass onlineClass = Edu_OnlineClass.SelectEdu_OnlineClass(ID);
                // Loads this customer's registrations in the class that owns the room. If there
                // are none, the request stops with the not-found message before any conferencing
                // server is contacted.
                List<Registration> regs = Registration.SelectAllRegistration(1, int.MaxValue, null, onlineClass.OnlineClass_Class_Ref, true, null, null, Customer_ID);
                if (regs.Count == 0)
                {
                    ViewBag.Error = true;
                    ViewBag.Message = "اطلاعات اتاق مجازی یافت نشد.";
                    return View("~/Views/Student/OnlineClass/GoToRoom.cshtml");
                }
                // When the branch enables the debtor rule, any registration with a positive
                // remaining balance blocks entry. For example, remains of 0 and 150 block the
                // student at the second registration.
                if (branch.Branch_OnlineClassPreventDebtor)
                {
                    foreach (Registration reg in regs)
                    {
                        if (reg.Registration_Remain > 0)
                        {
                            ViewBag.Error = true;
                            ViewBag.Message = "ورود به اتاق به علت عدم تسویه شهریه مقدور نیست.";
                            return View("~/Views/Student/OnlineClass/GoToRoom.cshtml");
                        }
                    }
                }

                // Shared by ref across the server calls below. A non-empty value after a call is
                // treated as failure, and its text is appended to the user message.
                string ErrorMessage = "";

                if (onlineClass.OnlineClass_Type == (int)OnlineClassKinds.SkyRoom)
                {
                    //Skyroom
                    SkyRoom sr = new SkyRoom();
                    sr.APIUrl = branch.Branch_SkyroomUrl;
                    sr.APIkey = branch.Branch_SkyroomAPI;
                    // The server code is the second dash-separated part of the API key, so a key
                    // of "a-b-c" gives "b". A key without a dash throws here, and the outer catch
                    // reports the error.
                    string SkyServerCode = sr.APIkey.Split('-')[1];

                    // The customer's account is looked up for that server code. A non-positive
                    // SkyUser_ID means the student has no account there.
                    Pub_SkyUser sky_User = Pub_SkyUser.SelectPub_SkyUser(null, SkyServerCode, Customer_ID);
                    if (sky_User.SkyUser_ID > 0)
                    {
                        string LoginUrl = "#";
                        if (onlineClass.OnlineClass_ID > 0)
                        {
                            if (onlineClass.IsHolding)
                            {
                                // The stored room URL is exposed before the login attempt, so the
                                // view has it even when the login link cannot be produced.
                                ViewBag.ErrorURL = onlineClass.OnlineClass_Url;
                                LoginUrl = sr.GetLoginUrl(onlineClass.OnlineClass_SkyRoom_ID, sky_User.SkyUser_User_ID, 300, ref ErrorMessage);
                                // Success needs both an empty ErrorMessage and a non-empty link.
                                // The "#" placeholder is never a valid result because
                                // GetLoginUrl's return value replaces it.
                                if (String.IsNullOrEmpty(ErrorMessage) && !String.IsNullOrEmpty(LoginUrl))
                                {
                                    ViewBag.ClassURL = LoginUrl;
                                }
                                else
                                {
                                    ViewBag.Error = true;
                                    ViewBag.Message = "ورود به اتاق مقدور نیست: " + ErrorMessage;
                                }
                            }
                            else
                            {
                                ViewBag.Error = true;
                                ViewBag.Message = "کلاس در حال برگزاری نیست.";
                            }
                        }
                        else
                        {
                            ViewBag.Error = true;
                            ViewBag.Message = "اطلاعات اتاق مجازی یافت نشد.";
                        }
                    }
                    else
                    {
                        ViewBag.Error = true;
                        ViewBag.Message = "اطلاعات کاربری یافت نشد.";
                    }
                }
                else if (onlineClass.OnlineClass_Type == (int)OnlineClassKinds.AdobeConnect)
                {
                    //AdobeConnect
                    Pub_AdobeConnectUser adUser = Pub_AdobeConnectUser.SelectPub_AdobeConnectUser(null, Customer_ID);
                    if (adUser.AdobeConnectUser_ID > 0)
                    {
                        string LoginUrl = "#";
                        if (onlineClass.OnlineClass_ID > 0)
                        {
                            if (onlineClass.IsHolding)
                            {
                                // An admin login comes first. If it does not leave a logged-in
                                // session, the generic connection error is shown and ErrorURL
                                // stays empty.
                                SolmedexAC sac = OnlineClassFunctions.LoginToACServerAsAdmin(branch, ref ErrorMessage);
                                if (sac.IsLogedin())
                                {
                                    ViewBag.ErrorURL = onlineClass.OnlineClass_Url;
                                    // sac is replaced by the student's own session, made with the
                                    // stored AdobeConnect credentials. The meeting URL is
                                    // requested only if this login left ErrorMessage empty.
                                    sac = OnlineClassFunctions.LoginToACServerAsUser(branch, adUser.AdobeConnectUser_Username, adUser.AdobeConnectUser_Password, ref ErrorMessage);
                                    if (String.IsNullOrEmpty(ErrorMessage))
                                        LoginUrl = sac.GetMeetingUrl(onlineClass.OnlineClass_AdobeConnect_ID, ref ErrorMessage);

                                    if (String.IsNullOrEmpty(ErrorMessage) && !String.IsNullOrEmpty(LoginUrl))
                                    {
                                        ViewBag.ClassURL = LoginUrl;
                                    }
                                    else
                                    {
                                        ViewBag.Error = true;
                                        ViewBag.Message = "ورود به اتاق مقدور نیست: " + ErrorMessage;
                                    }
                                }
                                else
                                {
                                    ViewBag.Error = true;
                                    ViewBag.Message = "خطا در برقراری ارتباط با سرور";
                                }
                            }
                            else
                            {
                                ViewBag.Error = true;
                                ViewBag.Message = "کلاس در حال برگزاری نیست.";
                            }
                        }
                        else
                        {
                            ViewBag.Error = true;
                            ViewBag.Message = "اطلاعات اتاق مجازی یافت نشد.";
                        }
                    }
                    else
                    {
                        ViewBag.Error = true;
                        ViewBag.Message = "اطلاعات کاربری یافت نشد.";
                    }
                }
                else if (onlineClass.OnlineClass_Type == (int)OnlineClassKinds.BigBlueButton)
                {
                    //BigBlueButton
                    string LoginUrl = "#";
                    if (onlineClass.OnlineClass_ID > 0)
                    {
                        // A BigBlueButton room needs its meeting Guid. Without one it is treated
                        // as not found, even when the room id is valid.
                        if (onlineClass.OnlineClass_BigBlueButton_ID != null)
                        {
                            if (onlineClass.IsHolding)
                            {
                                string key = branch.Branch_BBB_SecKey;
                                try
                                {
                                    // The stored secret is decrypted when possible. If Decrypt
                                    // throws, the stored value is passed on unchanged.
                                    key = OnlineClassFunctions.Decrypt(key);
                                }
                                catch { }

                                SolmedexBBB BBB = new SolmedexBBB(branch.Branch_BBB_URL, key);

                                Guid MeetingID = onlineClass.OnlineClass_BigBlueButton_ID.Value;
                                // Takes the first group of the meeting Guid's string form. For
                                // example, "1a2b3c4d-..." gives "1a2b3c4d" and a UserID of
                                // "S1a2b3c4d", which depends only on the meeting and not on the
                                // customer.
                                string Day = MeetingID.ToString().Split('-')[0];
                                string UserID = "S" + Day;
                                // Two checks must pass: the room must be marked holding in the
                                // database, and the meeting must also be running on the server,
                                // each with its own message. Join is requested only after both
                                // pass.
                                if (BBB.IsMeetingRunning(MeetingID.ToString()))
                                {
                                    Pub_Customer customer = Pub_Customer.SelectPub_Customer(string.Empty, null, Customer_ID, null);
                                    // The display name is the customer's first and last name
                                    // joined by a space.
                                    LoginUrl = BBB.JoinToMeeting(MeetingID.ToString(), customer.Customer_FName + " " + customer.Customer_LName, UserID, true);
                                    if (!String.IsNullOrEmpty(LoginUrl))
                                    {
                                        return Redirect(LoginUrl);
                                    }
                                    else
                                    { 
                                        ViewBag.Error = true;
                                        ViewBag.Message = "ورود به اتاق مقدور نیست.";
                                    }
                                }
                                else
                                {
                                    ViewBag.Error = true;
                                    ViewBag.Message = "کلاس آنلاین در حال برگزاری نیست.";
                                }
                            }
                            else
                            {
                                ViewBag.Error = true;
                                ViewBag.Message = "کلاس در حال برگزاری نیست.";
                            }
                        }
                        else
                        {
                            ViewBag.Error = true;
                            ViewBag.Message = "اطلاعات اتاق مجازی یافت نشد.";
                        }
                    }
                    else
                    {
                        ViewBag.Error = true;
                        ViewBag.Message = "اطلاعات اتاق مجازی یافت نشد.";
                    }
                }
            }
            catch (Exception ex)
            {
                ViewBag.Error = true;
                ViewBag.Message = ex.Message;
            }
            return View("~/Views/Student/OnlineClass/GoToRoom.cshtml");
        }

        /// <summary>
        /// ID is passed as a string straight to the recording query, and the default "0" is sent
        /// unchanged.
        /// </summary>
        [Authorize(Roles = "Student")]
        public PartialViewResult ADRecord(string ID = "0")
        {
            List<ACRecording> recs = new List<ACRecording>();
            ViewBag.ServiceUrl = "";
            try
            {
                long Branch_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie myNewCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!String.IsNullOrEmpty(myNewCookie["Branch_ID"]))
                        Branch_ID = long.Parse(myNewCookie["Branch_ID"]);
                }

                Pub_Branch branch = Pub_Branch.SelectPub_Branch(Branch_ID);

                string ErrorMessage = "";
                // An admin session is used to list recordings, because a student session is not
                // needed to read them.
                SolmedexAC sac = OnlineClassFunctions.LoginToACServerAsAdmin(branch, ref ErrorMessage);
                string serviceUrl = branch.Branch_AC_ServiceURL;
                // Trailing slashes are removed so the view can append paths without doubling them.
                // TrimEnd drops all of them, so "host//" becomes "host".
                if (serviceUrl.EndsWith("/"))
                    serviceUrl = serviceUrl.TrimEnd('/');

                ViewBag.ServiceUrl = serviceUrl;

                recs = sac.GetAllRecordingPortal(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Student/OnlineClass/ADRecord.cshtml", recs);
        }

        /// <summary>
        /// ID is the meeting id. The empty default still reaches GetMeetingRecords.
        /// </summary>
        [Authorize(Roles = "Student")]
        public PartialViewResult BBBRecord(string ID = "")
        {
            List<Recording> recs = new List<Recording>();
            try
            {
                long Branch_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie myNewCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!String.IsNullOrEmpty(myNewCookie["Branch_ID"]))
                        Branch_ID = long.Parse(myNewCookie["Branch_ID"]);
                }

                Pub_Branch branch = Pub_Branch.SelectPub_Branch(Branch_ID);

                // This uses the same decrypt-or-keep-as-is handling of the branch secret as the
                // BigBlueButton join path.
                string key = branch.Branch_BBB_SecKey;
                try
                {
                    key = OnlineClassFunctions.Decrypt(key);
                }
                catch { }

                SolmedexBBB BBB = new SolmedexBBB(branch.Branch_BBB_URL, key);

                // Only the Recordings list of the response is kept. If the call throws, the view
                // gets the empty list created above.
                recs = BBB.GetMeetingRecords(ID).Recordings;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Student/OnlineClass/BBBRecord.cshtml", recs);
        }
    }
}
