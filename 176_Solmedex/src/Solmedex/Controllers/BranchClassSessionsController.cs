/*
 * Lets a user in the Branch role manage a class's sessions. It creates, edits, deletes and changes
 * the status of sessions, assigns teachers to sessions with adjusted pay, and attaches files.
 * Every write action reads the branch, user and company IDs from the decrypted "Solmedex" cookie,
 * defaulting each to 0 when the cookie or value is missing. It reports results through TempData
 * "Error", "Message" and "Warning" strings. Most actions then redirect to a returnUrl that
 * LocalReturnUrl has limited to local paths. Index renders the session page and warns about room
 * and teacher conflicts. SessionsCreate generates a whole schedule from the class's weekly times,
 * holidays and session count, skipping holidays unless asked.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Web.Mvc;
using QuameTia;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    /// <summary>
    /// MVC controller with no fields of its own. All state lives in the request cookie, TempData
    /// and the static data-access methods of the entity classes.
    /// </summary>
    public class BranchClassSessionsController : Controller
    {
        /// <summary>
        /// Applies a batch of status changes sent as a JSON array of Edu_ClassSessions. Each item
        /// that passes the checks is saved on its own, so one request can save some sessions and
        /// reject others.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult SessionsStatus(string SessionList = "[]", string returnUrl = "")
        {
            // Normalised first so every later Redirect, including the early returns inside the
            // loop, goes to a local address.
            returnUrl = LocalReturnUrl(returnUrl);
            // Both keys start as empty strings so the loop can append one line per session with
            // +=. They are turned back to null at the end when nothing was appended.
            TempData["Error"] = "";
            TempData["Message"] = "";

            try
            {
                // Both IDs stay 0 when the cookie or the value is absent. A non-numeric value
                // makes long.Parse throw, and the catch below reports it.
                long BranchID = 0, UserID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);

                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                        UserID = long.Parse(cookie["UserID"]);
                }

                // The branch settings loaded here decide which checks run: attendance before
                // holding, and room conflicts.
                Pub_Branch branch = Pub_Branch.SelectPub_Branch(BranchID);
                // The default "[]" gives an empty list, so the loop does nothing and both TempData
                // keys end as null. Malformed JSON throws inside ReadObject and becomes the error
                // message.
                MemoryStream stream = new MemoryStream(System.Text.UTF8Encoding.UTF8.GetBytes(SessionList));
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(List<Edu_ClassSessions>));
                List<Edu_ClassSessions> sList = serializer.ReadObject(stream) as List<Edu_ClassSessions>;

                foreach (Edu_ClassSessions item in sList)
                {
                    // Cleared by the attendance and room-conflict checks, which skip only this
                    // item and go on to the next. The teacher and confirmation checks below return
                    // from the whole action instead.
                    bool valid = true;

                    // Only statuses 1 and 2 need attendance, a session teacher and, depending on
                    // permissions, confirmation. Other statuses go straight to the conflict check.
                    if (item.ClassSessions_Status == 1 || item.ClassSessions_Status == 2) // برگزار شده یا در حال برگزاری
                    {
                        if (branch.Branch_AttendanceBeforSessionHeld)
                        {
                            // بررسی وضعیت ثبت حضور و غیاب
                            if (Attendance.SelectAllAttendance(item.ClassSessions_Class_Ref, item.ClassSessions_ID).Where(x => x.Attendance_Status != 0).Count() == 0)
                            {
                                // Needs at least one attendance row whose status is not 0. An
                                // empty or all-zero attendance list counts as not recorded.
                                TempData["Error"] += string.Format("حضور و غیاب برای جلسه {0} کلاس کد {1} ثبت نشده است\n", item.ClassSessions_No, item.ClassSessions_Class_Ref);
                                valid = false;
                            }
                        }

                        if (ClassSessionTeachers.SelectAllClassSessionTeachers(item.ClassSessions_ID).Count == 0)
                        {
                            // Returns at once. Items earlier in the list have already been saved
                            // and items after this one are never looked at.
                            TempData["Error"] += string.Format("استاد برای جلسه {0} کلاس کد {1} مشخص نشده است\n", item.ClassSessions_No, item.ClassSessions_Class_Ref);
                            return Redirect(returnUrl);
                        }

                        // Reads the character at index 970 of the user's permission string for
                        // this branch. Only when it is '0' must the stored session carry both the
                        // teacher and the student confirmation.
                        if (Pub_UserBranchRel.SelectPub_UserBranchRel(null, UserID, BranchID).UserBranchRel_Permission[970] == '0') // بررسی تائید جلسات توسط استاد و دانش پذیر
                        {
                            // Reloaded from storage because the confirmation flags come from the
                            // database, not from the posted JSON item.
                            Edu_ClassSessions session = Edu_ClassSessions.SelectEdu_ClassSessions(item.ClassSessions_ID);

                            if (!session.ClassSessions_TeacherConfirmed || !session.ClassSessions_StudentConfirmed)
                            {
                                TempData["Error"] += string.Format("جلسه {0} کلاس کد {1} توسط استاد یا دانش پذیر تائید نشده است\n", item.ClassSessions_No, item.ClassSessions_Class_Ref);
                                return Redirect(returnUrl);
                            }
                        }
                    }

                    if (branch.Branch_CheckClassSessionConflict)
                    {
                        // Room conflicts are checked only for statuses 0, 1 and 2. Other statuses
                        // are saved without this check.
                        if (item.ClassSessions_Status == 0 || item.ClassSessions_Status == 1 || item.ClassSessions_Status == 2)
                        {
                            // Looks up the stored session by ID, so the check uses the session's
                            // saved room, date and times rather than anything in the posted item.
                            List<Edu_ClassSessions> cList = Edu_ClassSessions.CheckClassSessionRoomConflict(item.ClassSessions_ID);

                            if (cList.Count > 0)
                            {
                                valid = false;
                                // Builds one line per conflicting session: the session and class
                                // code, then each clashing session and class joined by '-'.
                                // TrimEnd removes the trailing separator.
                                string msg = string.Format("جلسه {0} کلاس کد {1} تداخل با", item.ClassSessions_No, item.ClassSessions_Class_Ref);

                                foreach (Edu_ClassSessions cs in cList)
                                    msg += string.Format("جلسه {0} کلاس کد {1}-", cs.ClassSessions_No, cs.ClassSessions_Class_Ref);

                                TempData["Error"] += msg.TrimEnd('-') + "\n";
                            }
                        }
                    }

                    if (valid)
                    {
                        // Only the status update is called with the posted item, so fields other
                        // than those it writes are not taken from the JSON.
                        Edu_ClassSessions.UpdateEdu_ClassSessions_Status(item);
                        TempData["Message"] += string.Format("وضعیت جلسه {0} کلاس کد {1} ثبت شد\n", item.ClassSessions_No, item.ClassSessions_Class_Ref);
                    }
                }

                // Closed only on the normal path. When an exception jumps to the catch, the stream
                // is left for the garbage collector.
                stream.Close();

                // Turns an empty accumulated string into null, so the view can test the key for
                // null instead of showing an empty message.
                if (string.IsNullOrEmpty(TempData["Error"].ToString()))
                    TempData["Error"] = null;

                if (string.IsNullOrEmpty(TempData["Message"].ToString()))
                    TempData["Message"] = null;
            }
            catch (Exception ex)
            {
                // Overwrites any per-session lines gathered so far with the exception text alone.
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        /// <summary>
        /// Deletes one session, but only if it belongs to the cookie's branch, nothing else depends
        /// on it, and it is still waiting to be held.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult SessionsDelete(long ID = 0, string returnUrl = "")
        {
            returnUrl = LocalReturnUrl(returnUrl);
            try
            {
                long BranchID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }

                // Loads the session, then its class, and compares the class's branch with the
                // cookie branch. A mismatch redirects with no message. A missing session throws
                // and is reported by the catch.
                if (Classes.SelectClasses(Edu_ClassSessions.SelectEdu_ClassSessions(ID).ClassSessions_Class_Ref).Class_Branch_Ref != BranchID)
                    return Redirect(returnUrl);

                // An empty or null result means the session may be deleted. Any other text lists
                // the dependent records.
                string errors = Edu_ClassSessions.CanDeleteClassSessions(ID);

                if (!string.IsNullOrEmpty(errors))
                {
                    // Trim removes the leading and trailing '-' and space characters left over
                    // from the list of dependencies.
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + errors.Trim('-', ' ');
                    return Redirect(returnUrl);
                }
                else if (Edu_ClassSessions.SelectEdu_ClassSessions(ID).ClassSessions_Status != (int)ClassEvents.WaitingForHolding)
                {
                    TempData["Error"] = "جلسه باید در وضعیت 'منتظر برگزاری' باشد";
                    return Redirect(returnUrl);
                }

                Edu_ClassSessions.DeleteEdu_ClassSessions(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        /// <summary>
        /// Deletes every session of the class whose ID is given. It refuses if any session has
        /// dependants or has left the waiting-to-be-held status.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult SessionsDeleteAll(long ID = 0, string returnUrl = "")
        {
            returnUrl = LocalReturnUrl(returnUrl);
            try
            {
                // ID is the class ID here, the same value Index passes to SelectAllClassSessions.
                string errors = Edu_ClassSessions.CanDeleteClassSessionsAll(ID);

                if (!string.IsNullOrEmpty(errors))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + errors.Trim('-', ' ');
                    return Redirect(returnUrl);
                }
                else if (ClassSessions.SelectAllClassSessions(ID).Where(x => x.ClassSessions_Status != (int)ClassEvents.WaitingForHolding).Count() > 0)
                {
                    TempData["Error"] = "همه جلسات باید در وضعیت 'منتظر برگزاری' باشند";
                    return Redirect(returnUrl);
                }

                Edu_ClassSessions.DeleteEdu_ClassSessionsAll(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        /// <summary>
        /// Creates a session when ClassSessions_ID is "0" and otherwise updates that session,
        /// taking every field as a form string. A new session also gets one teacher row per class
        /// teacher.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult SessionsRegister(string ClassSessions_ID = "0", string ClassSessions_Class_Ref = "0", string ClassSessions_Room_Ref = "0",
            string ClassSessions_Status = "0", string ClassSessions_SessionSalary = "0", string ClassSessions_Delay = "0", string ClassSessions_Description = "",
            string ClassSessions_Date = "", string ClassSessions_BeginTime = "00:00", string ClassSessions_EndTime = "00:00", string returnUrl = "")
        {
            returnUrl = LocalReturnUrl(returnUrl);
            // Starts empty so the per-teacher conflict messages further down can be appended with
            // +=.
            TempData["Error"] = "";

            try
            {
                long BranchID = 0, CompanyID = 0, UserID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);

                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);

                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                        UserID = long.Parse(cookie["UserID"]);
                }

                Pub_Branch branch = Pub_Branch.SelectPub_Branch(BranchID);
                // ClassSessions_Class_Ref is parsed here and again further down. A non-numeric
                // value throws before any data is written.
                Classes cls = Classes.SelectClasses(long.Parse(ClassSessions_Class_Ref));
                List<ClassTeachers> tList = ClassTeachers.SelectAllClassTeachers(long.Parse(ClassSessions_Class_Ref));

                // A class with no teachers can never get session teacher rows, so registration is
                // refused up front, even for an edit.
                if (tList.Count == 0)
                {
                    TempData["Error"] = "استاد برای کلاس مشخص نشده است";
                    return Redirect(returnUrl);
                }

                // Reads the character at index 852 of the permission string. When it is '0', the
                // class must have at least Class_MinCapacity registered students before sessions
                // can be registered. For example, 4 students against a minimum of 5 is rejected.
                if (Pub_UserBranchRel.SelectPub_UserBranchRel(null, UserID, BranchID).UserBranchRel_Permission[852] == '0' && cls.RegisteredStudentsCount < cls.Class_MinCapacity) // ثبت جلسه قبل از رسیدن به حد نصاب
                {
                    TempData["Error"] = "کلاس به حد نصاب نرسیده است";
                    return Redirect(returnUrl);
                }

                // Same gating as in SessionsStatus, but it works on a single session and stops at
                // the first failed check.
                if (ClassSessions_Status == "1" || ClassSessions_Status == "2") // برگزار شده یا در حال برگزاری
                {
                    if (branch.Branch_AttendanceBeforSessionHeld)
                    {
                        // بررسی وضعیت ثبت حضور و غیاب
                        if (Attendance.SelectAllAttendance(long.Parse(ClassSessions_Class_Ref), long.Parse(ClassSessions_ID)).Where(x => x.Attendance_Status != 0).Count() == 0)
                        {
                            TempData["Error"] = "حضور و غیاب برای جلسه ثبت نشده است";
                            return Redirect(returnUrl);
                        }
                    }

                    if (ClassSessionTeachers.SelectAllClassSessionTeachers(long.Parse(ClassSessions_ID)).Count == 0)
                    {
                        TempData["Error"] = "استاد برای جلسه مشخص نشده است";
                        return Redirect(returnUrl);
                    }

                    if (Pub_UserBranchRel.SelectPub_UserBranchRel(null, UserID, BranchID).UserBranchRel_Permission[970] == '0') // بررسی تائید جلسات توسط استاد و دانش پذیر
                    {
                        Edu_ClassSessions session = Edu_ClassSessions.SelectEdu_ClassSessions(long.Parse(ClassSessions_ID));

                        if (!session.ClassSessions_TeacherConfirmed || !session.ClassSessions_StudentConfirmed)
                        {
                            TempData["Error"] = "جلسه توسط استاد یا دانش پذیر تائید نشده است";
                            return Redirect(returnUrl);
                        }
                    }
                }

                string errors = "";
                // A blank entity for a new session. For an edit it is replaced by the stored row,
                // so fields that are not overwritten below keep their saved values.
                Edu_ClassSessions s = new Edu_ClassSessions();

                if (ClassSessions_ID != "0")
                    s = Edu_ClassSessions.SelectEdu_ClassSessions(long.Parse(ClassSessions_ID));

                s.ClassSessions_Class_Ref = long.Parse(ClassSessions_Class_Ref);
                s.ClassSessions_Room_Ref = long.Parse(ClassSessions_Room_Ref);
                s.ClassSessions_Status = int.Parse(ClassSessions_Status);
                s.ClassSessions_Delay = int.Parse(ClassSessions_Delay);
                s.ClassSessions_SessionSalary = decimal.Parse(ClassSessions_SessionSalary);
                // The free-text description is passed through both GlobalFunctions conversions
                // before it is stored.
                s.ClassSessions_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(ClassSessions_Description));
                // The posted date string is converted by GlobalFunctions.ConvertPersianDate. The
                // weekday number stored with the session is then worked out from the converted
                // DateTime, not sent by the client.
                DateTime sessionDate = GlobalFunctions.ConvertPersianDate(ClassSessions_Date);
                int day = GetDay(sessionDate.DayOfWeek);
                s.ClassSessions_Date = sessionDate;
                s.ClassSessions_Day = day;
                s.ClassSessions_BeginTime = GlobalFunctions.PersianArabicNumberToEnglish(ClassSessions_BeginTime);
                s.ClassSessions_EndTime = GlobalFunctions.PersianArabicNumberToEnglish(ClassSessions_EndTime);

                if (branch.Branch_CheckClassSessionConflict)
                {
                    // The room conflict check returns error text rather than a list. Empty text
                    // means no clash.
                    if (s.ClassSessions_Status == 0 || s.ClassSessions_Status == 1 || s.ClassSessions_Status == 2)
                        errors = Edu_ClassSessions.ExistsClassSessionRoomConflict(s);
                }

                if (string.IsNullOrEmpty(errors))
                {
                    if (ClassSessions_ID == "0")
                    {
                        // Passed by ref. The teacher rows below read s.ClassSessions_ID after this
                        // call, so they depend on the insert filling in the new ID.
                        Edu_ClassSessions.InsertEdu_ClassSessions(ref s);

                        // Holidays for the company and branch. A session date matching any
                        // Holiday_Date gets the holiday pay increase.
                        List<Pub_Holiday> hList = Pub_Holiday.SelectAllPub_Holiday(CompanyID, BranchID);
                        foreach (ClassTeachers item in tList)
                        {
                            // Reset for each teacher. A conflict for one teacher skips only that
                            // teacher's row, and the session itself stays saved.
                            errors = "";
                            Edu_ClassSessionTeacherRel r = new Edu_ClassSessionTeacherRel();
                            r.ClassSessionTeacherRel_ClassSessions_Ref = s.ClassSessions_ID;
                            r.ClassSessionTeacherRel_Teacher_Ref = item.ClassTeacherRel_Teacher_Ref;
                            r.ClassSessionTeacherRel_MainTeacher = item.ClassTeacherRel_MainTeacher;
                            r.ClassSessionTeacherRel_Substitute = false;
                            // The payment starts from the class teacher's base payment. Both
                            // increases are percentages of that base and do not compound. For
                            // example, a base of 1000 with a holiday increase of 20 and an
                            // outside-class increase of 10 gives 1000 + 200 + 100 = 1300.
                            r.ClassSessionTeacherRel_Payment = item.ClassTeacherRel_Payment;

                            // Under GetDay's numbering, 7 is Friday. Either a Friday or a listed
                            // holiday date adds Branch_IncHolidayTeacherPayment percent of the
                            // base.
                            if (day == 7 || hList.Count(x => x.Holiday_Date == sessionDate) > 0) // جمعه یا تعطیل
                                r.ClassSessionTeacherRel_Payment += (item.ClassTeacherRel_Payment * branch.Branch_IncHolidayTeacherPayment / 100);

                            // Class_Out adds Branch_IncOutTeacherPayment percent of the same base
                            // on top of any holiday increase.
                            if (cls.Class_Out) // برون سازمانی
                                r.ClassSessionTeacherRel_Payment += (item.ClassTeacherRel_Payment * branch.Branch_IncOutTeacherPayment / 100);

                            if (branch.Branch_CheckClassSessionConflict)
                            {
                                errors = Edu_ClassSessionTeacherRel.ExistsClassSessionTeacherConflict(r);
                            }

                            if (string.IsNullOrEmpty(errors))
                            {
                                Edu_ClassSessionTeacherRel.InsertEdu_ClassSessionTeacherRel(ref r);
                            }
                            else
                            {
                                TempData["Error"] += errors + "\n";
                            }
                        }
                    }
                    else
                        Edu_ClassSessions.UpdateEdu_ClassSessions(s);

                    // Set even when some teacher rows were rejected above. In that case the page
                    // shows both this message and the accumulated errors.
                    TempData["Message"] = "جلسه ثبت شد.";
                }
                else
                {
                    TempData["Error"] = "اطلاعات جلسه ثبت نشد: " + errors;
                }

                if (string.IsNullOrEmpty(TempData["Error"].ToString()))
                    TempData["Error"] = null;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        /// <summary>
        /// Changes only the status and delay of one stored session. It runs the same checks as
        /// SessionsStatus but stops at the first failure.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult SessionsStatusRegister(string ClassSessions_ID = "0", string ClassSessions_Status = "0", string ClassSessions_Delay = "0", string returnUrl = "")
        {
            returnUrl = LocalReturnUrl(returnUrl);
            try
            {
                long BranchID = 0, UserID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);

                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                        UserID = long.Parse(cookie["UserID"]);
                }

                Pub_Branch branch = Pub_Branch.SelectPub_Branch(BranchID);
                // Loaded before the branch check. A missing session throws and ends in the catch.
                Edu_ClassSessions s = Edu_ClassSessions.SelectEdu_ClassSessions(long.Parse(ClassSessions_ID));

                // A session whose class belongs to another branch is left unchanged, and the
                // redirect carries no message.
                if (Classes.SelectClasses(s.ClassSessions_Class_Ref).Class_Branch_Ref != BranchID)
                    return Redirect(returnUrl);

                if (ClassSessions_Status == "1" || ClassSessions_Status == "2") // برگزار شده یا در حال برگزاری
                {
                    if (branch.Branch_AttendanceBeforSessionHeld)
                    {
                        // بررسی وضعیت ثبت حضور و غیاب
                        if (Attendance.SelectAllAttendance(s.ClassSessions_Class_Ref, s.ClassSessions_ID).Where(x => x.Attendance_Status != 0).Count() == 0)
                        {
                            TempData["Error"] = "حضور و غیاب برای جلسه ثبت نشده است";
                            return Redirect(returnUrl);
                        }
                    }

                    if (ClassSessionTeachers.SelectAllClassSessionTeachers(long.Parse(ClassSessions_ID)).Count == 0)
                    {
                        TempData["Error"] = "استاد برای جلسه مشخص نشده است";
                        return Redirect(returnUrl);
                    }

                    if (Pub_UserBranchRel.SelectPub_UserBranchRel(null, UserID, BranchID).UserBranchRel_Permission[970] == '0') // بررسی تائید جلسات توسط استاد و دانش پذیر
                    {
                        // Uses the flags on the already loaded session, so no second database read
                        // is needed here.
                        if (!s.ClassSessions_TeacherConfirmed || !s.ClassSessions_StudentConfirmed)
                        {
                            TempData["Error"] = "جلسه توسط استاد یا دانش پذیر تائید نشده است";
                            return Redirect(returnUrl);
                        }
                    }
                }

                if (branch.Branch_CheckClassSessionConflict)
                {
                    if (ClassSessions_Status == "0" || ClassSessions_Status == "1" || ClassSessions_Status == "2")
                    {
                        // The conflict lookup uses the stored session's room and time. The new
                        // status is not applied until after this check.
                        List<Edu_ClassSessions> cList = Edu_ClassSessions.CheckClassSessionRoomConflict(s.ClassSessions_ID);

                        if (cList.Count > 0)
                        {
                            // Unlike the batch version, the message does not name the session
                            // being changed, only the sessions it clashes with.
                            string msg = " تداخل با";

                            foreach (Edu_ClassSessions cs in cList)
                                msg += string.Format("جلسه {0} کلاس کد {1}-", cs.ClassSessions_No, cs.ClassSessions_Class_Ref);

                            TempData["Error"] = msg.TrimEnd('-') + "\n";
                            return Redirect(returnUrl);
                        }
                    }
                }

                // Only these two fields come from the request. Everything else written by the
                // update is what was just loaded.
                s.ClassSessions_Status = int.Parse(ClassSessions_Status);
                s.ClassSessions_Delay = int.Parse(ClassSessions_Delay);
                Edu_ClassSessions.UpdateEdu_ClassSessions(s);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        /// <summary>
        /// Maps .NET DayOfWeek to a week that starts on Saturday: Saturday is 1, Sunday 2, and so
        /// on to Friday 7. The 0 default is returned only for a value outside the enum.
        /// ClassTime_Day and ClassSessions_Day use this numbering.
        /// </summary>
        private int GetDay(DayOfWeek day)
        {
            int d = 0;

            switch (day)
            {
                case DayOfWeek.Saturday:
                    d = 1;
                    break;
                case DayOfWeek.Sunday:
                    d = 2;
                    break;
                case DayOfWeek.Monday:
                    d = 3;
                    break;
                case DayOfWeek.Tuesday:
                    d = 4;
                    break;
                case DayOfWeek.Wednesday:
                    d = 5;
                    break;
                case DayOfWeek.Thursday:
                    d = 6;
                    break;
                case DayOfWeek.Friday:
                    d = 7;
                    break;
            }

            return d;
        }

        /// <summary>
        /// Url.IsLocalUrl accepts only paths within this site. Anything else, such as an absolute
        /// address on another host, falls back to the application root.
        /// </summary>
        private string LocalReturnUrl(string returnUrl)
        {
            return Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Content("~/");
        }

        /// <summary>
        /// Shows the session page for the class whose ID is given. It fills the room, teacher and
        /// session lists and gathers room and teacher conflict warnings into TempData "Warning".
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(long ID = 0)
        {
            BranchClassSessionModel Model = new BranchClassSessionModel();

            // Starts empty so each conflict line can be appended, and is reset to null at the end
            // if nothing was found.
            TempData["Warning"] = "";

            // The ViewBag defaults are set before the try, so the view still has values to show
            // when a lookup fails and the catch runs.
            ViewBag.ClassID = ID;
            ViewBag.SessionID = 0;

            ViewBag.Course_Name = "";
            ViewBag.Class_Title = "";
            ViewBag.Class_Property = "";
            ViewBag.Department_Name = "";
            ViewBag.Term_Name = "";

            try
            {
                long CompanyID = 0, BranchID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);

                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }

                Classes cls = Classes.SelectClasses(ID);

                // A class from another branch sends the user to the branch default page, with the
                // current path as returnUrl, instead of showing its sessions.
                if (cls.Class_Branch_Ref != BranchID)
                    return Redirect("/Branch/Default?returnUrl=" + Request.Url.AbsolutePath);

                ViewBag.Course_Name = cls.Course_Name;
                ViewBag.Class_Title = cls.Class_Title;
                ViewBag.Class_Property = cls.Class_Property;
                ViewBag.Department_Name = cls.Department_Name;
                ViewBag.Term_Name = cls.Term_Name;

                Model.RoomList = Pub_Room.SelectAllPub_Room(BranchID);
                Model.TeacherList = ClassTeachers.SelectAllClassTeachers(ID);
                Model.SessionList = ClassSessions.SelectAllClassSessions(ID);

                // The first session's ID, or 0 when the class has no sessions.
                ViewBag.SessionID = (Model.SessionList.Count > 0) ? Model.SessionList.First().ClassSessions_ID : 0;

                // بررسی تداخل کلاس ها
                foreach (ClassSessions item in Model.SessionList)
                {
                    // One lookup per session, so a class with many sessions makes one conflict
                    // query for each.
                    List<Edu_ClassSessions> cList = Edu_ClassSessions.CheckClassSessionRoomConflict(item.ClassSessions_ID);

                    if (cList.Count > 0)
                    {
                        string msg = string.Format("جلسه {0} تداخل با", item.ClassSessions_No);

                        foreach (Edu_ClassSessions cs in cList)
                            msg += string.Format("جلسه {0} کلاس کد {1}-", cs.ClassSessions_No, cs.ClassSessions_Class_Ref);

                        TempData["Warning"] += msg.TrimEnd('-') + "\n";
                    }
                }

                // بررسی تداخل استاد ها
                List<ClassSessionTeachers> stList = ClassSessionTeachers.SelectAllClassSessionTeachers(null, ID);

                foreach (ClassSessionTeachers item in stList)
                {
                    // The check takes the session-teacher row ID, so a teacher booked twice is
                    // reported once for each row that clashes.
                    List<Edu_ClassSessions> cList = Edu_ClassSessions.CheckClassSessionTeacherConflict(item.ClassSessionTeacherRel_ID);

                    if (cList.Count > 0)
                    {
                        string msg = string.Format("{0} {1} جلسه {2} تداخل با", item.Customer_FName, item.Customer_LName, item.ClassSessions_No);

                        foreach (Edu_ClassSessions cs in cList)
                            msg += string.Format("جلسه {0} کلاس کد {1}-", cs.ClassSessions_No, cs.ClassSessions_Class_Ref);

                        TempData["Warning"] += msg.TrimEnd('-') + "\n";
                    }
                }

                if (string.IsNullOrEmpty(TempData["Warning"].ToString()))
                    TempData["Warning"] = null;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // The view is returned even after an exception, with whatever lists were filled before
            // it happened.
            return View("~/Views/Branch/Class/Session/Index.cshtml", Model);
        }

        /// <summary>
        /// Generates the class's sessions by walking the calendar from Class_BeginDate. It places
        /// one session on each weekly time slot until Class_SessionCount sessions exist.
        /// IncludeHolidays == "on" (a ticked checkbox) also places sessions on holidays.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult SessionsCreate(long ID = 0, string IncludeHolidays = "", string returnUrl = "")
        {
            returnUrl = LocalReturnUrl(returnUrl);
            TempData["Error"] = "";

            try
            {
                long BranchID = 0, CompanyID = 0, UserID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);

                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);

                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                        UserID = long.Parse(cookie["UserID"]);
                }

                Pub_Branch branch = Pub_Branch.SelectPub_Branch(BranchID);
                Classes cls = Classes.SelectClasses(ID);

                // Same minimum-capacity rule as SessionsRegister, using the permission character
                // at index 852.
                if (Pub_UserBranchRel.SelectPub_UserBranchRel(null, UserID, BranchID).UserBranchRel_Permission[852] == '0' && cls.RegisteredStudentsCount < cls.Class_MinCapacity) // ثبت جلسه قبل از رسیدن به حد نصاب
                {
                    TempData["Error"] = "کلاس به حد نصاب نرسیده است";
                    return Redirect(returnUrl);
                }

                // Captured before the loop changes cls.Class_EndDate, so the computed end date is
                // only saved for a class that had none to begin with.
                bool bindEndDate = !cls.Class_EndDate.HasValue;

                if (cls.Class_BeginDate.HasValue)
                {
                    // Counts the sessions inserted so far. It also numbers them: the first
                    // generated session gets ClassSessions_No 1, whatever sessions the class
                    // already has.
                    int c = 0;
                    List<Pub_Holiday> hList = Pub_Holiday.SelectAllPub_Holiday(CompanyID, BranchID);
                    List<ClassTimes> tList = ClassTimes.SelectAllClassTimes(cls.Class_ID);
                    List<ClassTeachers> tList2 = ClassTeachers.SelectAllClassTeachers(cls.Class_ID);

                    if (tList.Count == 0)
                    {
                        TempData["Error"] = "روزهای برگزاری کلاس مشخص نشده است";
                    }
                    else if (tList2.Count == 0)
                    {
                        TempData["Error"] = "استاد برای کلاس مشخص نشده است";
                    }
                    else
                    {
                        DateTime sessionDate = cls.Class_BeginDate.Value;
                        // Checked only once per calendar day. If the last day has more time slots
                        // than sessions still needed, all of that day's slots are still created,
                        // so the total can go past Class_SessionCount.
                        while (c < cls.Class_SessionCount)
                        {
                            // A holiday date is skipped entirely unless holidays are included. The
                            // date still moves forward a day below.
                            if (hList.Count(item => item.Holiday_Date == sessionDate) == 0 || IncludeHolidays == "on")
                            {
                                int d = GetDay(sessionDate.DayOfWeek);

                                // Only days that have at least one ClassTimes entry with the same
                                // GetDay number get sessions. For example, with slots on Saturday
                                // (1) and Monday (3), a count of 4 and no holidays, the sessions
                                // fall on the first Saturday, the first Monday, the next Saturday
                                // and the next Monday.
                                if (tList.Count(item => item.ClassTime_Day == d) > 0)
                                {
                                    foreach (ClassTimes time in tList.Where(item => item.ClassTime_Day == d).ToList())
                                    {
                                        string errors = "";
                                        Edu_ClassSessions s = new Edu_ClassSessions();
                                        s.ClassSessions_No = c + 1;
                                        s.ClassSessions_Room_Ref = time.ClassTime_Room_Ref;
                                        // New sessions always start in the waiting-to-be-held
                                        // status, with no delay and the class's own session
                                        // salary.
                                        s.ClassSessions_Status = (int)ClassEvents.WaitingForHolding;
                                        s.ClassSessions_Delay = 0;
                                        s.ClassSessions_SessionSalary = cls.Class_SessionSalary;
                                        s.ClassSessions_Description = "";
                                        s.ClassSessions_Date = sessionDate;
                                        s.ClassSessions_Day = d;
                                        s.ClassSessions_BeginTime = time.ClassTime_BeginTime;
                                        s.ClassSessions_EndTime = time.ClassTime_EndTime;
                                        s.ClassSessions_Class_Ref = cls.Class_ID;

                                        if (branch.Branch_CheckClassSessionConflict)
                                        {
                                            // Only the room is checked here. The teacher rows
                                            // below are inserted without a teacher conflict check.
                                            errors = Edu_ClassSessions.ExistsClassSessionRoomConflict(s);
                                        }

                                        if (string.IsNullOrEmpty(errors))
                                        {
                                            // By ref, so s.ClassSessions_ID is the new row's ID
                                            // when the teacher rows below point to it.
                                            Edu_ClassSessions.InsertEdu_ClassSessions(ref s);

                                            foreach (ClassTeachers item in tList2)
                                            {
                                                errors = "";
                                                Edu_ClassSessionTeacherRel r = new Edu_ClassSessionTeacherRel();
                                                r.ClassSessionTeacherRel_ClassSessions_Ref = s.ClassSessions_ID;
                                                r.ClassSessionTeacherRel_Teacher_Ref = item.ClassTeacherRel_Teacher_Ref;
                                                r.ClassSessionTeacherRel_MainTeacher = item.ClassTeacherRel_MainTeacher;
                                                r.ClassSessionTeacherRel_Substitute = false;
                                                r.ClassSessionTeacherRel_Payment = item.ClassTeacherRel_Payment;

                                                // Same pay rule as SessionsRegister: Friday (7) or a
                                                // holiday adds the holiday percentage of the base,
                                                // and Class_Out adds the outside-class percentage.
                                                // Both are taken from the unchanged base payment.
                                                if (d == 7 || hList.Count(x => x.Holiday_Date == sessionDate) > 0) // جمعه یا تعطیل
                                                    r.ClassSessionTeacherRel_Payment += (item.ClassTeacherRel_Payment * branch.Branch_IncHolidayTeacherPayment / 100);

                                                if (cls.Class_Out) // برون سازمانی
                                                    r.ClassSessionTeacherRel_Payment += (item.ClassTeacherRel_Payment * branch.Branch_IncOutTeacherPayment / 100);

                                                if (string.IsNullOrEmpty(errors))
                                                {
                                                    Edu_ClassSessionTeacherRel.InsertEdu_ClassSessionTeacherRel(ref r);
                                                }
                                                else
                                                {
                                                    TempData["Error"] += "جلسه " + s.ClassSessions_No + ": " + errors + "\n";
                                                }
                                            }

                                            c += 1;
                                            // Tracks the date of the last inserted session. It is
                                            // written to the class only when bindEndDate is true.
                                            cls.Class_EndDate = sessionDate;
                                        }
                                        else
                                        {
                                            // A room clash for any generated session stops the
                                            // run. It calls DeleteEdu_ClassSessionsAll for the
                                            // class and returns before the end date is written.
                                            TempData["Error"] += "جلسه " + s.ClassSessions_No + ": " + errors + "\n";
                                            Edu_ClassSessions.DeleteEdu_ClassSessionsAll(ID);
                                            return Redirect(returnUrl);
                                        }
                                    }
                                }
                            }

                            // Moves to the next calendar day whether or not a session was placed
                            // today.
                            sessionDate = sessionDate.AddDays(1);
                        }
                    }

                    // c > 0 makes sure at least one session was inserted, so Class_EndDate holds a
                    // generated date rather than an unset value.
                    if (bindEndDate && c > 0)
                    {
                        if (cls.Class_EndDate.HasValue)
                            Edu_Class.UpdateEdu_Class_EndDate(ID, cls.Class_EndDate.Value);
                    }
                }
                else
                {
                    TempData["Error"] = "تاریخ شروع کلاس مشخص نشده است";
                }

                if (string.IsNullOrEmpty(TempData["Error"].ToString()))
                    TempData["Error"] = null;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        /// <summary>
        /// Partial view listing the teachers of one session. ID is the session ID.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult SessionsTeacher(long ID = 0)
        {
            List<ClassSessionTeachers> list = new List<ClassSessionTeachers>();

            ViewBag.SessionID = ID;

            try
            {
                list = ClassSessionTeachers.SelectAllClassSessionTeachers(ID);

                // ID 0 is the case where no session is selected yet, so the warning is shown only
                // for a real session that has no teachers.
                if (list.Count == 0 && ID != 0)
                    TempData["Warning"] = "استاد برای جلسه تعریف نشده است";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/Class/Session/Teacher.cshtml", list);
        }

        /// <summary>
        /// Removes one session-teacher row when CanDeleteClassSessionTeacher returns no dependency
        /// text.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult SessionsTeacherDelete(long ID = 0, string returnUrl = "")
        {
            returnUrl = LocalReturnUrl(returnUrl);
            try
            {
                string errors = Edu_ClassSessionTeacherRel.CanDeleteClassSessionTeacher(ID);

                if (!string.IsNullOrEmpty(errors))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + errors.Trim('-', ' ');
                    return Redirect(returnUrl);
                }

                Edu_ClassSessionTeacherRel.DeleteEdu_ClassSessionTeacherRel(ID);
                TempData["Message"] = "استاد حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        /// <summary>
        /// Adds a session-teacher row when the ID is "0" and updates it otherwise. Checkbox fields
        /// count as true only when posted as "on". Afterwards it always redirects to that session's
        /// teacher list rather than to a returnUrl.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult SessionsTeacherRegister(string ClassSessionTeacherRel_ID = "0", string ClassSessionTeacherRel_ClassSessions_Ref = "0", string ClassSessionTeacherRel_Teacher_Ref = "0",
            string ClassSessionTeacherRel_MainTeacher = "", string ClassSessionTeacherRel_Substitute = "", string ClassSessionTeacherRel_Payment = "0")
        {
            TempData["Warning"] = "";

            try
            {
                long BranchID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }

                Pub_Branch branch = Pub_Branch.SelectPub_Branch(BranchID);
                string errors = "";
                Edu_ClassSessionTeacherRel t = new Edu_ClassSessionTeacherRel();

                t.ClassSessionTeacherRel_ID = long.Parse(ClassSessionTeacherRel_ID);
                t.ClassSessionTeacherRel_ClassSessions_Ref = long.Parse(ClassSessionTeacherRel_ClassSessions_Ref);
                // The teacher reference is parsed with int.Parse, while the other IDs use
                // long.Parse. A value outside the int range throws and is reported by the catch.
                t.ClassSessionTeacherRel_Teacher_Ref = int.Parse(ClassSessionTeacherRel_Teacher_Ref);
                t.ClassSessionTeacherRel_MainTeacher = ClassSessionTeacherRel_MainTeacher == "on";
                t.ClassSessionTeacherRel_Substitute = ClassSessionTeacherRel_Substitute == "on";
                t.ClassSessionTeacherRel_Payment = decimal.Parse(ClassSessionTeacherRel_Payment);

                if (branch.Branch_CheckClassSessionConflict)
                {
                    errors = Edu_ClassSessionTeacherRel.ExistsClassSessionTeacherConflict(t);
                }

                if (string.IsNullOrEmpty(errors))
                {
                    // Inserted by ref, so t.ClassSessionTeacherRel_ID holds the new row's ID for
                    // the main-teacher call and the conflict check below.
                    if (ClassSessionTeacherRel_ID == "0")
                        Edu_ClassSessionTeacherRel.InsertEdu_ClassSessionTeacherRel(ref t);
                    else
                        Edu_ClassSessionTeacherRel.UpdateEdu_ClassSessionTeacherRel(t);

                    if (t.ClassSessionTeacherRel_MainTeacher)
                    {
                        // Runs after the save so that the row being marked as main teacher already
                        // exists under its final ID.
                        Edu_ClassSessionTeacherRel.SetClassSessionMainTeacher(t.ClassSessionTeacherRel_ID);
                    }

                    TempData["Message"] = "استاد ثبت شد.";
                }
                else
                {
                    TempData["Error"] = errors;
                }

                // بررسی تداخل استاد ها
                List<Edu_ClassSessions> cList = Edu_ClassSessions.CheckClassSessionTeacherConflict(t.ClassSessionTeacherRel_ID);

                if (cList.Count > 0)
                {
                    string msgC = "تداخل با ";

                    foreach (Edu_ClassSessions cs in cList)
                        msgC += string.Format("جلسه {0} کلاس کد {1}-", cs.ClassSessions_No, cs.ClassSessions_Class_Ref);

                    TempData["Warning"] += msgC.TrimEnd('-') + "\n";
                }

                // Warning was set to "" at the start, so ToString is safe here. It is reset to
                // null when no clash was found.
                if (string.IsNullOrEmpty(TempData["Warning"].ToString()))
                    TempData["Warning"] = null;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/Branch/Class/Sessions/Teacher/" + ClassSessionTeacherRel_ClassSessions_Ref);
        }

        /// <summary>
        /// Partial view listing the files attached to one session. ID is the session ID.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult SessionsFile(long ID = 0)
        {
            List<Edu_ClassSessionFile> list = new List<Edu_ClassSessionFile>();

            ViewBag.SessionID = ID;

            try
            {
                list = Edu_ClassSessionFile.SelectAllEdu_ClassSessionFile(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/Class/Session/File.cshtml", list);
        }

        /// <summary>
        /// Deletes one session-file link by ID without a dependency check, then reports success.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult SessionsFileDelete(long ID = 0, string returnUrl = "")
        {
            returnUrl = LocalReturnUrl(returnUrl);
            try
            {
                Edu_ClassSessionFile.DeleteEdu_ClassSessionFile(ID);
                TempData["Message"] = "فایل حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        /// <summary>
        /// Saves a session-file link. For ID "0" it fills in the object returned by the select and
        /// inserts it as a new link. Otherwise it updates only the two checkbox flags of the stored
        /// link.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult SessionsFileRegister(string ClassSessionFile_ID = "0", string ClassSessionFile_ClassSessions_Ref = "0", string ClassSessionFile_File_Ref = "0",
            string ClassSessionFile_CanDownload = "", string ClassSessionFile_Active = "")
        {
            try
            {
                // Loaded for both paths, so an edit keeps the stored file, session and visit
                // count, and changes only the flags set next.
                Edu_ClassSessionFile f = Edu_ClassSessionFile.SelectEdu_ClassSessionFile(long.Parse(ClassSessionFile_ID));

                f.ClassSessionFile_CanDownload = ClassSessionFile_CanDownload == "on";
                f.ClassSessionFile_Active = ClassSessionFile_Active == "on";

                if (ClassSessionFile_ID == "0")
                {
                    f.ClassSessionFile_File_Ref = long.Parse(ClassSessionFile_File_Ref);
                    f.ClassSessionFile_ClassSessions_Ref = long.Parse(ClassSessionFile_ClassSessions_Ref);
                    // A new link starts with a visit count of 0. The file and session references
                    // are taken from the form only on this path.
                    f.ClassSessionFile_VisitCount = 0;

                    Edu_ClassSessionFile.InsertEdu_ClassSessionFile(ref f);
                }
                else
                    Edu_ClassSessionFile.UpdateEdu_ClassSessionFile(f);

                TempData["Message"] = "فایل ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // Always returns to the posted session's file list. If the session reference is not
            // numeric the path still carries the raw string.
            return Redirect("/Branch/Class/Sessions/File/" + ClassSessionFile_ClassSessions_Ref);
        }
    }
}
