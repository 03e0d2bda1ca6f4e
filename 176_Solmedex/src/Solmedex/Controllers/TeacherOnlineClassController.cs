/*
 * Serves the teacher pages for online classes. It lists classes, lists the rooms of one class,
 * enters a room on SkyRoom, Adobe Connect or BigBlueButton, and lists recordings from Adobe
 * Connect and BigBlueButton. Most actions read the customer and branch ids from the encrypted
 * "SolmedexPortal" cookie. They then load the branch record that holds each provider's URL and
 * key, and pass the result to a view. Room and GoToRoom first check that the current customer is
 * one of the class's teachers. Each action catches its own exceptions and reports them through
 * TempData or ViewBag, so the view is still returned.
 */
using QuameTia;
using ProxyService.Code;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using BigBlueButtonApi.Responses;

namespace Solmedex.Controllers
{
    /// <summary>
    /// All actions require the Teacher role. The controller keeps no state between requests, and
    /// each action that needs cookie data decrypts the cookie itself.
    /// </summary>
    public class TeacherOnlineClassController : Controller
    {
        [Authorize(Roles = "Teacher")]
        public ActionResult Index()
        {
            return View("~/Views/Teacher/OnlineClass/Index.cshtml");
        }

        [Authorize(Roles = "Teacher")]
        public PartialViewResult Data(string TermID = "0", string DepartmentID = "0")
        {
            List<OnlineClass> OnlineClasses = new List<OnlineClass>();
            ViewBag.TermID = 0;

            try
            {
                // Both ids stay 0 when the cookie or either key is missing, and the query still
                // runs with those zeros.
                long Customer_ID = 0;
                long Branch_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie PortalCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(PortalCookie["Customer_ID"]))
                        Customer_ID = long.Parse(PortalCookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(PortalCookie["Branch_ID"]))
                        Branch_ID = long.Parse(PortalCookie["Branch_ID"]);
                }

                long? iDepartmentId = null;
                if (DepartmentID != "0")
                    iDepartmentId = long.Parse(DepartmentID);
                // TermID is parsed inside the try, so a bad value is reported the same way as a
                // failed query.
                OnlineClasses = OnlineClass.SelectAllTeacherOnlineClass(Branch_ID, Customer_ID, long.Parse(TermID), iDepartmentId);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Teacher/OnlineClass/Data.cshtml", OnlineClasses);
        }

        [Authorize(Roles = "Teacher")]
        public PartialViewResult Room(long ID = 0)
        {
            List<Edu_OnlineClass> OnlineClasses = new List<Edu_OnlineClass>();
            ViewBag.AdobeConnect = false;
            try
            {
                // The customer id from the cookie must match a teacher reference of class ID.
                // Otherwise the thrown exception is caught below, and an empty room list is
                // rendered with the message in TempData.
                if (!ClassTeachers.SelectAllClassTeachers(ID).Any(x => x.ClassTeacherRel_Teacher_Ref == CurrentCustomerID()))
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست.");
                OnlineClasses = Edu_OnlineClass.SelectAllEdu_OnlineClass(ID, 1);
                // This is true when at least one room of the class is of the Adobe Connect kind.
                ViewBag.AdobeConnect = OnlineClasses.Count(x => x.OnlineClass_Type == (int)OnlineClassKinds.AdobeConnect) > 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Teacher/OnlineClass/Room.cshtml", OnlineClasses);
        }

        [Authorize(Roles = "Teacher")]
        public ActionResult GoToRoom(long ID = 0)
        {
            // These defaults make sure every ViewBag key the view reads exists, even when an
            // exception cuts the action short.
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
                    HttpCookie PortalCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(PortalCookie["Customer_ID"]))
                        Customer_ID = long.Parse(PortalCookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(PortalCookie["Branch_ID"]))
                        Branch_ID = long.Parse(PortalCookie["Branch_ID"]);
                }

                // The branch record supplies each provider's API URL and key used in the branches
                // below.
                Pub_Branch BrInfo = Pub_Branch.SelectPub_Branch(Branch_ID);
                Edu_OnlineClass OnlineClassInfo = Edu_OnlineClass.SelectEdu_OnlineClass(ID);
                // ID is an online class id, so the teacher check runs against the class it
                // references. With no cookie, Customer_ID is 0.
                if (!ClassTeachers.SelectAllClassTeachers(OnlineClassInfo.OnlineClass_Class_Ref).Any(x => x.ClassTeacherRel_Teacher_Ref == Customer_ID))
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست.");
                string HttpMessage = "";

                // The branch follows the stored provider type. A type matching none of the three
                // leaves ClassURL empty and Error false.
                if (OnlineClassInfo.OnlineClass_Type == (int)OnlineClassKinds.SkyRoom)
                {
                    SkyRoom SR = new SkyRoom();
                    SR.APIUrl = BrInfo.Branch_SkyroomUrl;
                    SR.APIkey = BrInfo.Branch_SkyroomAPI;
                    // The domain id is the second '-'-separated part of the API key, so
                    // "abc-123-xyz" gives "123". A key without '-' throws
                    // IndexOutOfRangeException, which the outer catch turns into the page message.
                    string Skyroom_DomainID = SR.APIkey.Split('-')[1];
                    // The teacher needs a SkyRoom user record for this domain. A SkyUser_ID of 0
                    // means there is none.
                    Pub_SkyUser SkyUser = Pub_SkyUser.SelectPub_SkyUser(null, Skyroom_DomainID, Customer_ID);
                    if (SkyUser.SkyUser_ID > 0)
                    {//به عنوان معلم وارد می شویم
                        string URL = "#";
                        if (OnlineClassInfo.OnlineClass_ID > 0)
                        {
                            // ErrorURL holds the stored room URL as soon as the room exists,
                            // whether or not the login call then succeeds.
                            ViewBag.ErrorURL = OnlineClassInfo.OnlineClass_Url;
                            // HttpMessage is passed by ref. The login counts as successful only if
                            // it comes back empty and the returned URL is non-empty.
                            URL = SR.GetLoginUrl(OnlineClassInfo.OnlineClass_SkyRoom_ID, SkyUser.SkyUser_User_ID, 300, ref HttpMessage);
                            if (HttpMessage == "" && URL != "")
                                ViewBag.ClassURL = URL;
                            else
                            {
                                ViewBag.Error = true;
                                ViewBag.Message = "ورود به اتاق مقدور نیست. " + HttpMessage;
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
                else if (OnlineClassInfo.OnlineClass_Type == (int)OnlineClassKinds.AdobeConnect)
                {
                    Pub_AdobeConnectUser ACUserInfo = Pub_AdobeConnectUser.SelectPub_AdobeConnectUser(null, Customer_ID);
                    if (ACUserInfo.AdobeConnectUser_ID > 0)
                    {//به عنوان معلم وارد می شویم
                        string URL = "#";
                        if (OnlineClassInfo.OnlineClass_ID > 0)
                        {
                            // The admin session is only tested with IsLogedin here. SAC is then
                            // overwritten by the teacher's own login on the next step.
                            SolmedexAC SAC = OnlineClassFunctions.LoginToACServerAsAdmin(BrInfo, ref HttpMessage);
                            if (SAC.IsLogedin())
                            {
                                ViewBag.ErrorURL = OnlineClassInfo.OnlineClass_Url;
                                // The teacher logs in with stored Adobe Connect credentials. Any
                                // message from this login skips the meeting URL lookup.
                                SAC = OnlineClassFunctions.LoginToACServerAsUser(BrInfo, ACUserInfo.AdobeConnectUser_Username, ACUserInfo.AdobeConnectUser_Password, ref HttpMessage);
                                if (string.IsNullOrEmpty(HttpMessage))
                                {
                                    URL = SAC.GetMeetingUrl(OnlineClassInfo.OnlineClass_AdobeConnect_ID, ref HttpMessage);
                                }
                                // If the lookup was skipped, URL is still "#". HttpMessage is
                                // non-empty in that case, so the error branch runs.
                                if (string.IsNullOrEmpty(HttpMessage) && !string.IsNullOrEmpty(URL))
                                    ViewBag.ClassURL = URL;
                                else
                                {
                                    ViewBag.Error = true;
                                    ViewBag.Message = "ورود به اتاق مقدور نیست: " + HttpMessage;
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
                            ViewBag.Message = "اطلاعات اتاق مجازی یافت نشد.";
                        }
                    }
                    else
                    {
                        ViewBag.Error = true;
                        ViewBag.Message = "اطلاعات کاربری یافت نشد.";
                    }
                }
                else if (OnlineClassInfo.OnlineClass_Type == (int)OnlineClassKinds.BigBlueButton)
                {//بیگ بلو باتن
                    string URL = "#";
                    if (OnlineClassInfo.OnlineClass_ID > 0)
                    {
                        // Without a BigBlueButton id the room cannot be created or joined, so the
                        // "not found" message is shown.
                        if (OnlineClassInfo.OnlineClass_BigBlueButton_ID != null)
                        {
                            string bbb_security_key = BrInfo.Branch_BBB_SecKey;
                            try
                            {
                                // If decryption throws, the stored value is used unchanged, so
                                // both encrypted and plain keys reach SolmedexBBB.
                                bbb_security_key = OnlineClassFunctions.Decrypt(bbb_security_key);
                            }
                            catch { }
                            SolmedexBBB SBBB = new SolmedexBBB(BrInfo.Branch_BBB_URL, bbb_security_key);
                            // The meeting passwords come from the first '-' segment of the id. For
                            // the id 3f2a1b9c-0d4e-4a7b-9c1d-2e3f4a5b6c7d, shortBBBID is
                            // "3f2a1b9c", the teacher password is "T3f2a1b9c" and the student
                            // password is "S3f2a1b9c".
                            var shortBBBID = OnlineClassInfo.OnlineClass_BigBlueButton_ID.Value.ToString().Split('-')[0];
                            var teacherPassword = "T" + shortBBBID;
                            var studentPassword = "S" + shortBBBID;

                            // The info query uses the teacher password. A null result is taken to
                            // mean the meeting is not on the server yet, so it is created first.
                            var bbbRoom = SBBB.GetMeetingInfo(OnlineClassInfo.OnlineClass_BigBlueButton_ID.ToString(), teacherPassword);
                            if (bbbRoom == null)
                            {
                                Classes.SelectClasses(OnlineClassInfo.OnlineClass_Class_Ref);
                                // cls is the scheme, host and port of the current request, with no
                                // path, and it is passed to CreateMeeting.
                                string cls = Request.Url.GetLeftPart(System.UriPartial.Authority);
                                if (!SBBB.CreateMeeting(OnlineClassInfo.OnlineClass_BigBlueButton_ID.ToString(),
                                            OnlineClassInfo.OnlineClass_Name, studentPassword, teacherPassword
                                            , cls, ref HttpMessage))
                                {
                                    // If creation fails without a message, a generic one is set,
                                    // so the join step below is always skipped after a failed
                                    // creation.
                                    if (string.IsNullOrEmpty(HttpMessage))
                                        HttpMessage = "خطا در ایجاد اتاق";
                                }
                            }

                            if (string.IsNullOrEmpty(HttpMessage))
                            {
                                string deviceType = string.Empty;
                                Nullable<long> stu_code = null;
                                Nullable<long> emp_code = Customer_ID;
                                Nullable<Guid> std_Guid = null;
                                // The teacher is looked up by employee code equal to Customer_ID.
                                // The other lookup keys are left empty or null.
                                Pub_Customer Teacher = Pub_Customer.SelectPub_Customer(deviceType, stu_code, emp_code, std_Guid);
                                // The join uses the teacher password, with the teacher's first and
                                // last name joined by a space as the display name.
                                URL = SBBB.JoinToMeeting(OnlineClassInfo.OnlineClass_BigBlueButton_ID.ToString(), Teacher.Customer_FName + " " + Teacher.Customer_LName, teacherPassword, true);
                                if (!string.IsNullOrEmpty(URL))
                                    return Redirect(URL);
                                else
                                {
                                    ViewBag.Error = true;
                                    ViewBag.Message = "ورود به اتاق مقدور نیست.";
                                }
                            }
                            else
                            {
                                ViewBag.Error = true;
                                ViewBag.Message = "ورود به اتاق مقدور نیست: " + HttpMessage;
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
                // Any exception, including the authorization failure above, becomes the page
                // message with Error set.
                ViewBag.Error = true;
                ViewBag.Message = ex.Message;
            }
            return View("~/Views/Teacher/OnlineClass/GoToRoom.cshtml");
        }

        [Authorize(Roles = "Teacher")]
        public PartialViewResult ADRecord(string ID = "0")
        {
            List<ACRecording> ACRecordings = new List<ACRecording>();
            ViewBag.ServiceUrl = "";
            try
            {
                long Branch_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie PortalCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(PortalCookie["Branch_ID"]))
                        Branch_ID = long.Parse(PortalCookie["Branch_ID"]);
                }
                Pub_Branch BrInfo = Pub_Branch.SelectPub_Branch(Branch_ID);
                string msg = "";
                // The admin session lists the recordings. The login message in msg is not read
                // afterwards.
                SolmedexAC SAC = OnlineClassFunctions.LoginToACServerAsAdmin(BrInfo, ref msg);
                string SerURL = BrInfo.Branch_AC_ServiceURL;
                // TrimEnd removes every trailing slash, so "host/path//" becomes "host/path" and
                // ServiceUrl never ends in '/'.
                if (SerURL.EndsWith("/"))
                    SerURL = SerURL.TrimEnd('/');

                ViewBag.ServiceUrl = SerURL;
                ACRecordings = SAC.GetAllRecordingPortal(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Teacher/OnlineClass/ADRecord.cshtml", ACRecordings);
        }

        [Authorize(Roles = "Teacher")]
        public PartialViewResult BBBRecord(string ID = "")
        {
            List<Recording> recordings = new List<Recording>();
            try
            {
                long Branch_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie PortalCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(PortalCookie["Branch_ID"]))
                        Branch_ID = long.Parse(PortalCookie["Branch_ID"]);
                }
                Pub_Branch BrInfo = Pub_Branch.SelectPub_Branch(Branch_ID);
                // The key is resolved the same way as in GoToRoom: decrypted when possible,
                // otherwise used as stored.
                string bbb_security_key = BrInfo.Branch_BBB_SecKey;
                try
                {
                    bbb_security_key = OnlineClassFunctions.Decrypt(bbb_security_key);
                }
                catch { }
                SolmedexBBB SBBB = new SolmedexBBB(BrInfo.Branch_BBB_URL, bbb_security_key);
                // If GetMeetingRecords or its Recordings throws, recordings stays the empty list
                // and TempData gets the message.
                recordings = SBBB.GetMeetingRecords(ID).Recordings;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Teacher/OnlineClass/BBBRecord.cshtml", recordings);
        }

        /// <summary>
        /// Returns 0 when the cookie or its Customer_ID key is missing. Room compares this value
        /// with the class teacher references.
        /// </summary>
        private long CurrentCustomerID()
        {
            if (Request.Cookies["SolmedexPortal"] != null)
            {
                HttpCookie PortalCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                if (!string.IsNullOrEmpty(PortalCookie["Customer_ID"]))
                    return long.Parse(PortalCookie["Customer_ID"]);
            }
            return 0;
        }

    }
}
