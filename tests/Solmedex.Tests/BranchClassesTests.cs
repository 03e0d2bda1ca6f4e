/*
 * Drives a branch user's pages end to end and checks the results both in the returned HTML and in
 * rows read back through the data layer. Each test runs inside SignedIn.Run and signs in its users
 * with SignedIn.As. It builds the rows it needs through the static Insert methods, which take
 * their object by ref, and reads each new ID off that object right afterwards. So every arrange
 * step must run before any URL, field or regex built from those IDs. Names carry the signed-in
 * user's name, so each test's regexes and asserts match its own rows among the rows other tests
 * leave behind. The first half checks one page job per test. The second half checks the rules that
 * refuse or cap a registration.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using QuameTia;
using Xunit;

namespace Solmedex.Tests
{
    /// <summary>The branch's teaching: one test a job over HTTP as a signed-in branch user, then registration's rules.</summary>
    public class BranchClassesTests
    {
        /// <summary>The branch user's permission string, every item set to c ('0' keeps a limit in force).</summary>
        static void Permit(SignedIn user, char c)
        {
            // The user's link to its branch is read by user and branch ID, has its permission
            // string replaced whole, and is saved back. Any permission set by an earlier call is
            // overwritten, not merged.
            var rel = Pub_UserBranchRel.SelectPub_UserBranchRel(null, user.UserID, user.BranchID);
            // All 2000 positions get the same character, so no item keeps a value from before.
            rel.UserBranchRel_Permission = new string(c, 2000);
            Pub_UserBranchRel.UpdatePub_UserBranchRel(rel);
        }

        /// <summary>A class of the branch (made through the data layer: a new class stays behind the licence check), its
        /// course in a group, held in a room on every day from 08:00 to 10:00.</summary>
        static Edu_Class NewClass(SignedIn user, int capacity = 10, long course = 0, long department = 0)
        {
            // A caller can pass an existing course to skip this block. Otherwise each call makes
            // its own group and course, so classes from two calls never share a course, which the
            // prerequisite rule below relies on.
            if (course == 0)
            {
                var group = new Edu_CourseGroup { CourseGroup_Company_Ref = 1, CourseGroup_Name = "Group " + user.UserName };
                Edu_CourseGroup.InsertEdu_CourseGroup(ref group);
                // Course_SessionCount of 2 matches the class's own session count set below.
                var c = new Edu_Course { Course_CourseGroup_Ref = group.CourseGroup_ID, Course_Branch_Ref = user.BranchID, Course_Name = "English " + user.UserName, Course_SessionCount = 2 };
                Edu_Course.InsertEdu_Course(ref c);
                course = c.Course_ID;
            }
            // A new term on every call, so classes from separate calls sit in different terms and
            // the transfer test has a term to move into.
            var term = new Edu_Term { Term_Company_Ref = 1, Term_Branch_Ref = user.BranchID, Term_Name = "Term " + user.UserName };
            Edu_Term.InsertEdu_Term(ref term);
            // Class_Duration of 120 fits the two-hour slots added below. Class_SessionCount of 2
            // is how many sessions the sessions page later makes. Class_Salary of 1000 is the
            // figure the discount, tuition and registration tests count from.
            var cls = new Edu_Class { Class_Branch_Ref = user.BranchID, Class_Course_Ref = course, Class_Term_Ref = term.Term_ID, Class_Department_Ref = department, Class_Title = "Class " + user.UserName,
                Class_Capacity = capacity, Class_SessionCount = 2, Class_Duration = 120, Class_Salary = 1000, Class_BeginDate = new DateTime(2024, 5, 4), Class_EndDate = new DateTime(2024, 6, 4) };
            Edu_Class.InsertEdu_Class(ref cls);
            // Every call adds its own room of capacity 30, above the default class capacity of 10.
            // Rooms from separate calls share the same display name but have different IDs.
            var room = new Pub_Room { Room_Branch_Ref = user.BranchID, Room_Name = "Room " + user.UserName, Room_Capacity = 30 };
            Pub_Room.InsertPub_Room(ref room);
            // Days 1 to 7 give seven class times at the same hours. The copy test counts exactly
            // these seven, and any two classes made here overlap in hours on every day, which the
            // conflict rule test uses.
            for (byte day = 1; day <= 7; day++)
            {
                // Each time is stored with its begin and end as "HH:mm" strings, the same form the
                // pages post back.
                var time = new Edu_ClassTime { ClassTime_Class_Ref = cls.Class_ID, ClassTime_Room_Ref = room.Room_ID, ClassTime_Day = day, ClassTime_BeginTime = "08:00", ClassTime_EndTime = "10:00" };
                Edu_ClassTime.InsertEdu_ClassTime(ref time);
            }
            // Returned after every insert, so Class_ID and its course and term refs are filled in
            // for the caller.
            return cls;
        }

        /// <summary>
        /// Inserts a registration straight through the data layer rather than the registration
        /// page. Salary defaults to 1000, the class's salary, and by defaults to 0 when no
        /// registering user is given.
        /// </summary>
        static Edu_Registration Register(long cls, long student, decimal salary = 1000, long by = 0)
        {
            // Registration_Ok is set true, and the text fields are set to empty strings instead of
            // being left null.
            var r = new Edu_Registration { Registration_Class_Ref = cls, Registration_Student_Ref = student, Registration_RegDate = DateTime.Now, Registration_Salary = salary, Registration_User_Ref = by,
                Registration_Ok = true, Registration_CancelDesc = "", Registration_Description = "" };
            // The ref insert fills Registration_ID, which callers use in URLs and lookups.
            Edu_Registration.InsertEdu_Registration(ref r);
            return r;
        }

        /// <summary>
        /// Finds a row's ID as the cell that comes zero to two plain cells before a cell holding
        /// exactly the escaped name. For example,
        /// "&lt;td&gt;42&lt;/td&gt;&lt;td&gt;x&lt;/td&gt;&lt;td&gt;Nabc&lt;/td&gt;" with name
        /// "Nabc" gives "42". When nothing matches, Groups[1].Value is the empty string, which
        /// callers assert against.
        /// </summary>
        static string Id(string html, string name) => Regex.Match(html, @"<td>(\d+)</td>(\s*<td>[^<]*</td>){0,2}\s*<td>" + Regex.Escape(name) + "</td>").Groups[1].Value;

        // ---------------------------------------------------------------- one test a job

        [Fact]
        public void StartPagesOpen() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // Saves the branch's info through its page. The returned page must echo the new name
            // in an input, and the debt-check box sent as "on" must land on the branch row as
            // true.
            string after = user.Send("/Branch/Info", "/Branch/Register", "Branch_Name", "North " + user.UserName, "Branch_Tax", "9", "Branch_CheckRegistrationDebt", "on");
            Assert.Contains("اطلاعات ثبت شد.", after);
            Assert.Contains("value=\"North " + user.UserName + "\"", after);
            Assert.True(Pub_Branch.SelectPub_Branch(user.BranchID).Branch_CheckRegistrationDebt);
            // With the info saved, the branch index no longer carries a link to the info form's
            // register action.
            Assert.DoesNotContain("/Branch/Register", user.Get("/Branch/Index"));
            foreach (long branch in new[] { user.BranchID, user.BranchID + 100000 })   // the user's departments are offered in their own branch only
            {
                // Both departments are granted to the user, so the term page is seen to filter by
                // branch and not only by the user's access. The second uses a branch ID offset by
                // 100000 from the user's own.
                var dep = new Pub_Department { Department_Company_Ref = 1, Department_Branch_Ref = branch, Department_Name = "Dep" + branch + user.UserName };
                Pub_Department.InsertPub_Department(ref dep);
                var access = new UserDepartments { UserDepartmentRel_Department_Ref = dep.Department_ID, UserDepartmentRel_Branch_Ref = branch, UserDepartmentRel_User_Ref = user.UserID };
                UserDepartments.InsertPub_UserDepartmentRel(ref access);
            }
            string terms = user.Get("/Branch/Term/Data");
            Assert.Contains("Dep" + user.BranchID + user.UserName, terms);
            Assert.DoesNotContain("Dep" + (user.BranchID + 100000) + user.UserName, terms);
            // The option's value is the in-branch department's ID. An empty match would post an
            // empty ref.
            string department = Regex.Match(terms, "<option value=\"(\\d+)\">Dep" + user.BranchID + user.UserName + "</option>").Groups[1].Value;   // a new term's department picked from the list, its row showing it
            // The saved term's row must render with that department preselected in its select.
            Assert.Contains("<option value=\"" + department + "\" selected=\"selected\">", user.Send("/Branch/Term", "/Branch/Term/Register", "=Term_ID", "0", "Term_Name", "D" + user.UserName, "Term_Department_Ref", department));
            var cls = NewClass(user);
            // One session dated today, so today's page lists the class and the student registered
            // below.
            var session = new Edu_ClassSessions { ClassSessions_Class_Ref = cls.Class_ID, ClassSessions_No = 1, ClassSessions_Date = DateTime.Today, ClassSessions_BeginTime = "08:00", ClassSessions_EndTime = "10:00" };
            Edu_ClassSessions.InsertEdu_ClassSessions(ref session);
            var student = SignedIn.As("Student", user.BranchID);
            var r = Register(cls.Class_ID, student.CustomerID);
            // The day's cheque (with its work-book row) and a payment of the day that is no cheque and has none.
            var cheque = new Csh_Cash { Cash_Branch_Ref = user.BranchID, Cash_Kind = 1, Cash_Type = 1, Cash_Date = DateTime.Today, Cash_RegDate = DateTime.Now, Cash_ChequeDate = new DateTime(2024, 5, 4), Cash_ChequeNumber = "Q" + user.UserName };
            // The cheque number carries the user's name as a marker. Its cheque date must appear
            // on the page in the form PersianDate gives it.
            Csh_Cash.InsertCsh_Cash(ref cheque, 3);
            // A plain payment with Cash_Type 0, tied to the registration. Its marker description
            // must not show on today's page.
            var paid = new CashPaymentCredit { Cash_Branch_Ref = user.BranchID, Cash_Customer_Ref = student.CustomerID, Cash_Kind = 1, Cash_Type = 0, Cash_Date = DateTime.Today, Cash_RegDate = DateTime.Now, Cash_Price = 100, Cash_Description = "P" + user.UserName, Payment_Registration_Ref = r.Registration_ID };
            CashPaymentCredit.InsertCashPaymentRegistration(ref paid);
            string today = user.Get("/Branch/Today");
            // The page must not contain the start of a number-format error message.
            Assert.DoesNotContain("Input string", today);
            Assert.Contains("<td>Q" + user.UserName + "</td>", today);
            Assert.Contains("<td>" + GlobalFunctions.PersianDate(new DateTime(2024, 5, 4)) + "</td>", today);
            Assert.DoesNotContain("P" + user.UserName, today);
            Assert.Contains("<td>" + cls.Class_Title + "</td>", today);   // today's sessions, and their students
            Assert.Contains("<td>" + student.UserName + "</td>", today);
            // The search modal's form must post to the branch customer search.
            Assert.Contains("action=\"/Branch/Customer/Search\"", user.Get("/BranchModal/Search"));
        });

        /// <summary>
        /// Each row is one list page: its path, its fields as name=value pairs joined by '|' with @
        /// standing for the row's name, then the saved message and the deleted message the page
        /// must show.
        /// </summary>
        [Theory]
        [InlineData("/Branch/Term", "Term_Name=@", "ترم ثبت شد.", "ترم حذف شد.")]
        [InlineData("/Branch/ClassType", "ClassType_Name=@", "اطلاعات ثبت شد.", "اطلاعات حذف شد.")]
        [InlineData("/Branch/Room", "Room_Name=@|Room_Number=12", "اطلاعات ثبت شد.", "اطلاعات حذف شد.")]
        [InlineData("/Branch/Holiday", "Holiday_Description=@", "اطلاعات ثبت شد.", "اطلاعات حذف شد.")]
        [InlineData("/Branch/Certificate", "Certificate_Name=@", "اطلاعات ثبت شد.", "اطلاعات حذف شد.")]
        [InlineData("/Branch/Access", "Access_Name=@|Access_Permission=0101", "اطلاعات ثبت شد.", "اطلاعات حذف شد.")]
        public void ListRowIsAddedAndDeleted(string page, string fields, string saved, string deleted) => SignedIn.Run(a =>
        {
            var user = SignedIn.As("Branch");
            string name = "N" + user.UserName;
            // Turns the field spec into alternating names and values. For example,
            // "Room_Name=@|Room_Number=12" with name "Nabc" becomes
            // "Room_Name|Nabc|Room_Number|12" and splits into four items. A name holding '=' or
            // '|' would split wrongly; "N" plus the user name is assumed free of both.
            string after = user.Send(a[0], a[0] + "/Register", a[1].Replace("@", name).Replace('=', '|').Split('|'));
            Assert.Contains(a[2], after);
            // Id reads the new row's ID from the cell before its name. An empty result means the
            // saved row was not listed.
            string id = Id(after, name);
            Assert.NotEqual("", id);
            // The saved list must already carry the row's own delete link.
            Assert.Contains(a[0] + "/Delete/" + id, after);
            // The delete goes through the row's own path, and returnUrl brings back the list. That
            // list must show the delete message and no cell holding the name.
            after = user.Get(a[0] + "/Delete/" + id + "?returnUrl=" + a[0]);
            Assert.Contains(a[3], after);
            Assert.DoesNotContain("<td>" + name + "</td>", after);
        }, page, fields, saved, deleted);

        [Fact]
        public void CourseIsAddedForTheBranch() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var cls = NewClass(user);
            // The group is taken from the course NewClass made, so the course page opens on a
            // group that exists.
            long group = Edu_Course.SelectEdu_Course(cls.Class_Course_Ref).Course_CourseGroup_Ref;
            string after = user.Send("/Branch/Course?GroupID=" + group, "/Branch/Course/Register", "Course_CourseGroup_Ref", group.ToString(), "Course_Name", "Branch course " + user.UserName,
                "Course_Salary", "1500", "Course_SessionCount", "12");
            Assert.Contains("اطلاعات ثبت شد.", after);
            // Single throws unless exactly one course of that name is in the branch and group,
            // which proves the page saved it once.
            long course = Edu_Course.SelectAllEdu_Course(1, user.BranchID, null, group).Single(c => c.Course_Name == "Branch course " + user.UserName).Course_ID;
            Assert.Contains("/Branch/Course/Salary/Data/0/" + course, after);   // the row's own pages
            // A class type for the branch, so the salary form has a type to offer. Being the only
            // one made here, it is the one the saved row must show selected.
            var type = new Edu_ClassType { ClassType_Company_Ref = 1, ClassType_Branch_Ref = user.BranchID, ClassType_Name = "T" + user.UserName };
            Edu_ClassType.InsertEdu_ClassType(ref type);
            // The salary is posted on the new course's salary page. The 0 in its path is kept as
            // the row links give it.
            string salary = user.Send("/Branch/Course/Salary/Data/0/" + course, "/Branch/Course/Salary/Register", "CourseClassTypeRel_Salary", "2000");
            // The saved row shows its salary as a plain cell.
            Assert.Contains("<td>2000</td>", salary);
            Assert.Contains("<option value=\"" + type.ClassType_ID + "\" selected=\"selected\">", salary);   // the row's class type, in its edit form
            // Every href on the salary page is fetched in turn, so a broken row link surfaces as
            // an error from Get.
            foreach (Match link in Regex.Matches(salary, "href=\"([^\"]*)\"")) user.Get(link.Groups[1].Value);   // each row link opens
        });

        [Fact]
        public void ClassTypeWithAChildStays() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string parent = "P" + user.UserName, child = "C" + user.UserName;
            // Id on the page returned by the parent's save gives the parent's ID. The child then
            // posts that ID as its parent ref.
            string id = Id(user.Send("/Branch/ClassType", "/Branch/ClassType/Register", "ClassType_Name", parent), parent);
            user.Send("/Branch/ClassType", "/Branch/ClassType/Register", "ClassType_Name", child, "ClassType_Parent_Ref", id);
            // Deleting a type that still has a child is refused: the page carries the refusal text
            // and still lists the child.
            string after = user.Get("/Branch/ClassType/Delete/" + id);
            Assert.Contains("امکان حذف اطلاعات", after);
            Assert.Contains("<td>" + child + "</td>", after);
        });

        [Fact]
        public void RoomStuffIsListedForItsRoomAndDeleted() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // One stuff row for the branch. Its name is the marker looked for in each room's list.
            var stuff = new Str_Stuff { Stuff_Company_Ref = 1, Stuff_Branch_Ref = user.BranchID, Stuff_Name = "Board " + user.UserName, Stuff_Code = user.UserName };
            Str_Stuff.InsertStr_Stuff(ref stuff);
            // Two rooms made through the data layer. Stuff is attached to the first only, so the
            // second's list shows the list is per room.
            var rooms = new[] { 1, 2 }.Select(n => { var room = new Pub_Room { Room_Branch_Ref = user.BranchID, Room_Name = "Room" + n + user.UserName }; Pub_Room.InsertPub_Room(ref room); return room.Room_ID; }).ToArray();
            string after = user.Send("/Branch/Room/Stuff/Data/" + rooms[0], "/Branch/Room/Stuff/Register", "RoomStuffRel_Stuff_Ref", stuff.Stuff_ID.ToString());
            Assert.Contains("<td>" + stuff.Stuff_Name + "</td>", after);
            // The second room's list must not show stuff attached to the first.
            Assert.DoesNotContain("<td>" + stuff.Stuff_Name + "</td>", user.Get("/Branch/Room/Stuff/Data/" + rooms[1]));
            // The delete link is read from the first room's page after the add. The page that
            // delete returns must no longer list the stuff.
            Assert.DoesNotContain("<td>" + stuff.Stuff_Name + "</td>", user.Get(Regex.Match(after, "href=\"(/Branch/Room/Stuff/Delete/[^\"]*)\"").Groups[1].Value));
        });

        [Fact]
        public void NewClassIsRefusedWithoutALicenceAndAClassIsEdited() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // One class already exists through the data layer, so the class list has a row with
            // subpage links to check.
            var cls = NewClass(user);
            string id = cls.Class_ID.ToString();
            // A new class posted through the page must be refused. The page that comes back must
            // not hold the new title, yet must still link to the existing class's times, teachers
            // and sessions.
            string after = user.Post("/Branch/Class/Register", "Class_Title", "New " + user.UserName, "Class_Capacity", "10", "returnUrl", "/Branch/Class");
            Assert.DoesNotContain("کلاس ثبت شد.", after);
            Assert.DoesNotContain("New " + user.UserName, after);
            foreach (var page in new[] { "/Branch/Class/Time/Data/", "/Branch/Class/Teacher/Data/", "/Branch/Class/Sessions/" }) Assert.Contains(page + id, after);
            // Only the title of the existing row is sent. The course and term then read back
            // unchanged, which shows the edit form posted the row's current selections.
            after = user.Send("/Branch/Class", "/Branch/Class/Register", "=Class_ID", id, "Class_Title", "Renamed " + user.UserName);
            Assert.Contains("کلاس ثبت شد.", after);
            var saved = Edu_Class.SelectEdu_Class(cls.Class_ID);
            Assert.Equal("Renamed " + user.UserName, saved.Class_Title);
            Assert.Equal(new[] { cls.Class_Course_Ref, cls.Class_Term_Ref }, new[] { saved.Class_Course_Ref, saved.Class_Term_Ref });   // the row's course and term, chosen in its lists
            // Confirming through the row's link must show the confirmed message and set
            // Class_Confirmed on the stored class.
            Assert.Contains("کلاس تائید شد.", user.Send("/Branch/Class", "/Branch/Class/Confirmed/" + id));
            Assert.True(Edu_Class.SelectEdu_Class(cls.Class_ID).Class_Confirmed);
        });

        [Fact]
        public void ClassTimeAndTeacherAreAddedAndConflictsShown() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // A teacher in the same branch, assigned to both classes further down.
            var teacher = SignedIn.As("Teacher", user.BranchID);
            var cls = NewClass(user);
            var other = NewClass(user);
            string page = "/Branch/Class/Select/" + cls.Class_ID;
            // The other class's room, read from its first time. All seven of that class's times
            // use this one room.
            long room = ClassTimes.SelectAllClassTimes(other.Class_ID)[0].ClassTime_Room_Ref;
            // The time form lists the branch's rooms by ID and name. This checks the other class's
            // room is offered.
            Assert.Contains("<option value=\"" + room + "\">Room " + user.UserName + "</option>", user.Get("/Branch/Class/Time/Data/" + cls.Class_ID));   // the branch's rooms
            // A 09:00 to 11:00 slot in that room overlaps the other class's 08:00 to 10:00 slots
            // there. The time-conflict check near the end of this test finds that overlap.
            string after = user.Send("/Branch/Class/Time/Data/" + cls.Class_ID, "/Branch/Class/Time/Register", "ClassTime_Room_Ref", room.ToString(), "ClassTime_BeginTime", "09:00",
                "ClassTime_EndTime", "11:00");
            Assert.Contains("09:00", after);
            // A capacity of 5 against the class's 10 makes this room too small, so the time posted
            // with it must bring the capacity error.
            var small = new Pub_Room { Room_Branch_Ref = user.BranchID, Room_Name = "Small " + user.UserName, Room_Capacity = 5 };
            Pub_Room.InsertPub_Room(ref small);   // the page shows its error
            Assert.Contains("ظرفیت محل برگزاری از ظرفیت کلاس کمتر است", user.Send("/Branch/Class/Time/Data/" + cls.Class_ID, "/Branch/Class/Time/Register", "ClassTime_Room_Ref", small.Room_ID.ToString()));
            // The same teacher is added as main teacher to the other class first, then to this
            // one, so the second add meets the first as a clash.
            foreach (var c in new[] { other, cls })
                Assert.Contains("<td>" + teacher.UserName + "</td>", user.Send("/Branch/Class/Teacher/Data/" + c.Class_ID, "/Branch/Class/Teacher/Register",
                    "ClassTeacherRel_Teacher_Ref", teacher.CustomerID.ToString(), "ClassTeacherRel_MainTeacher", "on", "ClassTeacherRel_Payment", "500", "ClassTeacherRel_PaymentType", "2"));
            // Reads the class's first teacher row, which here is the only one added.
            Assert.True(ClassTeachers.SelectAllClassTeachers(cls.Class_ID)[0].ClassTeacherRel_MainTeacher);
            Assert.Contains(teacher.UserName + " تداخل با کلاس کد " + other.Class_ID, user.Get("/Branch/Class/Teacher/Data/" + cls.Class_ID));   // the clash (a warning) shows on the page
            // CheckClassTimeConflict returns class times. Mapped to their class refs, they must
            // include the other class.
            Assert.Contains(other.Class_ID, Edu_ClassTime.CheckClassTimeConflict(cls.Class_ID).ConvertAll(t => t.ClassTime_Class_Ref));
            // A teacher made on the branch's teacher page as rendered (the teachers' org level chosen) may teach the class.
            string code = (DateTime.Now.Ticks % 10000000000).ToString("0000000000");
            // The teacher is made through the page as rendered, with only name, code and sign-in
            // fields sent.
            Assert.Contains("اطلاعات ثبت شد.", user.Send("/Branch/Teacher", "/Branch/Teacher/Register", "Customer_FName", "Maryam", "Customer_LName", "T" + user.UserName, "Customer_NCode", code,
                "Customer_Username", "t" + code, "Customer_Password", "pass1234"));
            string html = user.Get("/Branch/Class/Teacher/Data/" + cls.Class_ID);
            // Only the text after the heading of the possible-teachers list is searched, so the
            // new teacher must appear in that list and not just somewhere on the page.
            Assert.Contains("T" + user.UserName, html.Substring(html.IndexOf("استادان ممکن")));
        });

        [Fact]
        public void SessionsAreMadeGivenATeacherCheckedForClashesAndDeleted() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // All permission items are granted, so the session pages' limits don't block the steps
            // below.
            Permit(user, '1');
            var branch = Pub_Branch.SelectPub_Branch(user.BranchID);
            // Turns on the branch's session-conflict check, which the hand-added session below
            // must trip.
            branch.Branch_CheckClassSessionConflict = true;
            Pub_Branch.UpdatePub_Branch(branch);
            var teacher = SignedIn.As("Teacher", user.BranchID);
            var cls = NewClass(user);
            // The class's main teacher, set through the data layer before any sessions exist.
            var rel = new Edu_ClassTeacherRel { ClassTeacherRel_Class_Ref = cls.Class_ID, ClassTeacherRel_Teacher_Ref = teacher.CustomerID, ClassTeacherRel_MainTeacher = true, ClassTeacherRel_Payment = 500, ClassTeacherRel_PaymentType = 2 };
            Edu_ClassTeacherRel.InsertEdu_ClassTeacherRel(ref rel);
            string page = "/Branch/Class/Sessions/" + cls.Class_ID;
            // The create action posts only a returnUrl. With Class_SessionCount 2 it must make
            // exactly two sessions.
            user.Post("/Branch/Class/Sessions/Create/" + cls.Class_ID, "returnUrl", page);
            var sessions = QuameTia.ClassSessions.SelectAllClassSessions(cls.Class_ID, null, null, null);
            Assert.Equal(2, sessions.Count);
            // A session by hand in the class's room at an hour of its first one.
            string after = user.Send(page, "/Branch/Class/Sessions/Register", "ClassSessions_Date", GlobalFunctions.PersianDate(sessions[0].ClassSessions_Date),
                "ClassSessions_BeginTime", "09:00", "ClassSessions_EndTime", "11:00");
            // 09:00 to 11:00 on the first session's date overlaps that session's 08:00 to 10:00.
            // With the check on, the page names the session number and class.
            Assert.Contains("تداخل کلاس با جلسه " + sessions[0].ClassSessions_No + " کلاس کد " + cls.Class_ID, after);
            Assert.Contains("<td>" + GlobalFunctions.PersianDate(DateTime.Now) + "</td>", user.Send(page, "/Branch/Class/Sessions/Register"));   // as rendered: today
            // The made sessions are numbered 1 and 2, so the highest number must be 3.
            Assert.Equal(3, QuameTia.ClassSessions.SelectAllClassSessions(cls.Class_ID, null, null, null).Max(s => s.ClassSessions_No));   // numbered after the made ones
            long session = sessions[0].ClassSessions_ID;
            var substitute = SignedIn.As("Teacher", user.BranchID);
            // A second teacher is posted as main teacher of the first session only.
            user.Send("/Branch/Class/Sessions/Teacher/" + session, "/Branch/Class/Sessions/Teacher/Register", "ClassSessionTeacherRel_Teacher_Ref", substitute.CustomerID.ToString(),
                "ClassSessionTeacherRel_MainTeacher", "on", "ClassSessionTeacherRel_Payment", "600");
            var teachers = QuameTia.ClassSessionTeachers.SelectAllClassSessionTeachers(session);
            Assert.True(teachers.Find(t => t.ClassSessionTeacherRel_Teacher_Ref == substitute.CustomerID).ClassSessionTeacherRel_MainTeacher);
            // Find returns null if the class's teacher is not among the session's teachers, and
            // the assert then throws. So the class teacher must be on the session, and no longer
            // main.
            Assert.False(teachers.Find(t => t.ClassSessionTeacherRel_Teacher_Ref == teacher.CustomerID).ClassSessionTeacherRel_MainTeacher);
            // The substitute's teacher page must link to a list of their sessions. That link is
            // followed next.
            string link = Regex.Match(user.Get("/Branch/Teacher/Search/" + substitute.CustomerID), "href=\"(/Branch/Teacher/Search/Sessions/[^\"]*)\"").Groups[1].Value;
            Assert.Contains(page + "\"", user.Get(link));   // the teacher's sessions, each linking to its class
            // A session goes with its teachers: the row's delete, then the page's delete all.
            string rows = user.Get(page);
            // The row's delete link is matched up to its closing quote, query string included.
            // Removing one of the three sessions must leave two.
            user.Get(Regex.Match(rows, "href=\"(/Branch/Class/Sessions/Delete/" + session + "\\?[^\"]*)\"").Groups[1].Value);
            Assert.Equal(2, QuameTia.ClassSessions.SelectAllClassSessions(cls.Class_ID, null, null, null).Count);
            // The delete-all link comes from the same page read before the single delete. It must
            // clear every session of the class.
            user.Get(Regex.Match(rows, "href=\"(/Branch/Class/Sessions/DeleteAll/[^\"]*)\"").Groups[1].Value);
            Assert.Empty(QuameTia.ClassSessions.SelectAllClassSessions(cls.Class_ID, null, null, null));
        });

        [Fact]
        public void StudentIsPreRegisteredWithADiscountRegisteredFromTheListAndCanceled() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // All permission items are granted, so the waiting-list and registration pages allow
            // the steps below.
            Permit(user, '1');
            var student = SignedIn.As("Student", user.BranchID);
            // The student's first branch link. The test relies on SignedIn.As having made at least
            // one.
            var link = Pub_CustomerBranchRel.SelectAllPub_CustomerBranchRel(student.CustomerID)[0];
            link.CustomerBranchRel_Ok = true;   // a confirmed student: the page's picker offers it
            Pub_CustomerBranchRel.UpdatePub_CustomerBranchRel_Ok(link);
            var referrer = new Pub_Customer { Customer_Company_Ref = 1, Customer_FName = "Reza", Customer_LName = "Referrer " + user.UserName, Customer_Active = true, Customer_RegDate = DateTime.Now };
            Pub_Customer.InsertPub_Customer(ref referrer);
            var marketing = new Pub_MarketingType { MarketingType_Company_Ref = 1, MarketingType_Name = "M " + user.UserName };
            Pub_MarketingType.InsertPub_MarketingType(ref marketing);
            link.CustomerBranchRel_Reagent_Ref = referrer.Customer_ID;   // referred, by a marketing type: the entry's row shows both
            link.CustomerBranchRel_MarketingType_Ref = marketing.MarketingType_ID;
            Pub_CustomerBranchRel.UpdatePub_CustomerBranchRel(link);
            var cls = NewClass(user);
            // A branch discount type of 150 granted to the user, so the page offers it as a
            // tickable discount.
            var type = new Pub_DiscountType { DiscountType_Company_Ref = 1, DiscountType_Branch_Ref = user.BranchID, DiscountType_Name = "D " + user.UserName, DiscountType_Type = 1, DiscountType_Amount = 150, DiscountType_Active = true };
            Pub_DiscountType.InsertPub_DiscountType(ref type);
            var access = new UserDiscounts { UserDiscountRel_DiscountType_Ref = type.DiscountType_ID, UserDiscountRel_Branch_Ref = user.BranchID, UserDiscountRel_User_Ref = user.UserID };
            UserDiscounts.InsertPub_UserDiscountRel(ref access);   // the page ticks the user's discount types
            // A second type of 100, held by the student as a customer discount rather than granted
            // to the user.
            var own = new Pub_DiscountType { DiscountType_Company_Ref = 1, DiscountType_Branch_Ref = user.BranchID, DiscountType_Name = "O " + user.UserName, DiscountType_Type = 1, DiscountType_Amount = 100, DiscountType_Active = true };
            Pub_DiscountType.InsertPub_DiscountType(ref own);
            var held = new CustomerDiscount { CustomerDiscountRel_Branch_Ref = user.BranchID, CustomerDiscountRel_Customer_Ref = student.CustomerID, CustomerDiscountRel_DiscountType_Ref = own.DiscountType_ID,
                CustomerDiscountRel_Amount = 100, CustomerDiscountRel_Description = "", CustomerDiscountRel_BeginDate = "", CustomerDiscountRel_EndDate = "" };
            CustomerDiscount.InsertPub_CustomerDiscountRel(ref held);
            // A sale amount of 75 is what the form's price box must start at.
            var stuff = new Str_Stuff { Stuff_Company_Ref = 1, Stuff_Branch_Ref = user.BranchID, Stuff_Name = "Book " + user.UserName, Stuff_Code = user.UserName, Stuff_SaleAmount = 75 };
            Str_Stuff.InsertStr_Stuff(ref stuff);
            // The student picked, the page ticks the student's own discount; the lists as the new entry's script builds them from the ticks and the stuff row's count and price boxes.
            string form = user.Send("/Branch/Waiting", "/Branch/Waiting", "=WaitingList_Student_Ref", "0", "WaitingList_Student_Ref", student.CustomerID.ToString());
            Assert.Contains("data-customer-discount value=\"" + held.CustomerDiscountRel_ID + "\" checked", form);
            Assert.Contains("data-discount value=\"" + type.DiscountType_ID + "\"", form);
            // The stuff row's count box starts at 0 and its price box at the stuff's sale amount.
            Assert.Contains("data-stuff=\"" + stuff.Stuff_ID + "\" value=\"0\" /> <input type=\"text\" size=\"8\" value=\"75\"", form);
            // The lists are posted as the form's script would build them: the held discount's ID,
            // the granted type's ID, and a JSON array of stuff lines, here 2 at 75.
            string list = user.Send("/Branch/Waiting?WaitingList_Student_Ref=" + student.CustomerID, "/Branch/Waiting/Register", "WaitingList_Course_Ref", cls.Class_Course_Ref.ToString(),
                "WaitingList_Term_Ref", cls.Class_Term_Ref.ToString(), "WaitingList_Salary", "1000", "WaitingList_Date", "1403/02/15", "CustomerDiscountList", held.CustomerDiscountRel_ID.ToString(),
                "DiscountList", type.DiscountType_ID.ToString(), "StuffList", "[{\"DocumentDtl_Stuff_Ref\":" + stuff.Stuff_ID + ",\"DocumentDtl_Count\":2,\"DocumentDtl_UnitPrice\":75,\"DocumentDtl_AddedTax\":0,\"DocumentDtl_Description\":\"\"}]");
            Assert.Contains("اطلاعات ثبت شد.", list);
            // Referrer cell, two empty cells, then the marketing type cell, allowing for
            // whitespace between cells.
            Assert.Matches("<td>Referrer " + user.UserName + "</td>\\s*<td></td>\\s*<td></td>\\s*<td>M " + user.UserName + "</td>", list);
            // Group 1 is the whole stuff link, which carries the course in its path. Group 2 is
            // the new waiting entry's ID.
            var stuffLink = Regex.Match(list, "href=\"(/Branch/Waiting/Stuff/" + cls.Class_Course_Ref + "\\?WaitingListID=(\\d+))\"");   // the row's stuff link: its course and itself
            long waiting = long.Parse(stuffLink.Groups[2].Value);
            // The entry holds two discount rows: 100 from the student's own discount and 150 from
            // the granted type, in that order.
            Assert.Equal(new[] { 100m, 150m }, Edu_WaitingListDiscount.SelectAllEdu_WaitingListDiscount(waiting).Select(d => d.WaitingListDiscount_Value));
            // More stuff from the row's stuff page, listed on the entry's invoice with the entry's own.
            string after = user.Send(stuffLink.Groups[1].Value, "/Branch/Waiting/Stuff/Register", "Detail_Price", "80", "Detail_Count", "3");
            // The invoice lists the entry's first line, 2 at 75, ahead of the added 3 at 80.
            Assert.Matches("<td>2</td>\\s*<td>75</td>[\\s\\S]*<td>3</td>\\s*<td>80</td>", after);
            // The lazy match takes the first delete link after the 3-at-80 row, which is that
            // row's own link.
            after = user.Get(Regex.Match(after, "<td>3</td>\\s*<td>80</td>[\\s\\S]*?href=\"(/Branch/Waiting/Stuff/Delete/[^\"]*)\"").Groups[1].Value);   // and deleted by its own link
            // The returned page is passed as the failure message, so a failing run shows what the
            // page held.
            Assert.True(Regex.IsMatch(after, "<td>2</td>\\s*<td>75</td>") && !Regex.IsMatch(after, "<td>3</td>\\s*<td>80</td>"), after);
            // The row deletes each of its discounts by its own link.
            after = user.Get(Regex.Match(list, "href=\"(/Branch/Waiting/Discount/Delete/[^\"]*)\">حذف تخفیف 100<").Groups[1].Value);
            Assert.Contains("اطلاعات حذف شد.", after);
            // The page returned after the delete still shows the waiting entry as tickable.
            Assert.Contains("data-waiting value=\"" + waiting + "\"", after);
            // The class picked from the page's list, the ticked row joined into WaitingListList as the form's script joins it.
            string picked = Regex.Match(after, "href=\"(/Branch/Waiting\\?[^\"]*ClassID=" + cls.Class_ID + ")\"").Groups[1].Value;
            // The ticked entry's ID is posted as WaitingListList, the way the form's script joins
            // the ticks.
            after = user.Send(picked, "/Branch/Waiting/Registration", "WaitingListList", waiting.ToString());
            Assert.Contains("ثبت نام انجام شد.", after);
            var w = Edu_WaitingList.SelectEdu_WaitingList(waiting);
            Assert.True(w.WaitingList_Registered);
            // Single needs exactly one discount on the new registration: 150, since the 100 one
            // was deleted from the entry before it was registered.
            Assert.Equal(150m, QuameTia.RegistrationDiscount.SelectAllRegistrationDiscount(w.WaitingList_Registration_Ref.Value).Single().RegistrationDiscount_Value);
            // Cancels the entry with a wage of 50 through the row's own form.
            Assert.Contains("اطلاعات ثبت شد.", user.Send("/Branch/Waiting?Keyword=" + student.UserName, "/Branch/Waiting/Cancel", "=ID", waiting.ToString(), "WaitingList_Canceled", "true", "WaitingList_CancelWage", "50"));   // the row's own form
            Assert.True(Edu_WaitingList.SelectEdu_WaitingList(waiting).WaitingList_Canceled);
            // Filtering the list to entries not canceled must drop the canceled entry's form.
            Assert.DoesNotContain("name=\"ID\" value=\"" + waiting + "\"", user.Send("/Branch/Waiting?Keyword=" + student.UserName, "/Branch/Waiting", "Canceled", "false"));
        });

        [Fact]
        public void ClassSearchFindsTheClassAndItsStudents() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var student = SignedIn.As("Student", user.BranchID);
            var cls = NewClass(user);
            Register(cls.Class_ID, student.CustomerID);
            // The title is escaped before going into the query string.
            Assert.Contains(cls.Class_Title, user.Get("/Branch/Class/Search/Data?Keyword=" + Uri.EscapeDataString(cls.Class_Title)));
            Assert.Contains(student.UserName, user.Get("/Branch/Class/Search/Registration/" + cls.Class_ID));
        });

        [Fact]
        public void StudentIsAddedGivenAnRfidAndFoundByIt() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // A name unique to the user, and a ten-digit code built from ticks in the same way as
            // in the teacher test.
            string name = "L" + user.UserName, code = (DateTime.Now.Ticks % 10000000000).ToString("0000000000");
            string page = "/Branch/Student?Keyword=" + name;
            // The first student is registered with the code and a file code of 0.
            string after = user.Post("/Branch/Student/Register", "CustomerBranchRel_Code", "0", "Customer_FName", "Reza", "Customer_LName", name, "Customer_NCode", code, "Customer_Sex", "1",
                "Customer_MarriageType", "1", "Customer_Active", "on", "Customer_Username", name, "Customer_Password", "pass1234", "returnUrl", page);
            Assert.Contains("اطلاعات ثبت شد.", after);
            Assert.Contains(name, after);
            // A second registration reusing the same code is refused with the duplicate-code
            // message.
            Assert.Contains("کد ملی قبلاً استفاده شده است.", user.Post("/Branch/Student/Register", "Customer_FName", "Ali", "Customer_LName", "Other", "Customer_NCode", code,
                "Customer_Sex", "1", "Customer_MarriageType", "1", "returnUrl", page));
            // A file code already used is refused before anything is made: no customer without its branch link.
            string used = Pub_CustomerBranchRel.SelectAllPub_CustomerBranchRel(Pub_Customer.SelectPub_Customer(code, 1).Customer_ID).Single().CustomerBranchRel_Code;
            Assert.Contains("کد پرونده قبلاً استفاده شده است.", user.Post("/Branch/Student/Register", "CustomerBranchRel_Code", used, "Customer_FName", "Ali", "Customer_LName", "Dup", "Customer_NCode", "D" + code,
                "Customer_Sex", "1", "Customer_MarriageType", "1", "Customer_Username", "D" + name, "Customer_Password", "pass1234", "returnUrl", page));
            // A missing customer reads back with ID 0, so no customer was made for the refused
            // file code.
            Assert.Equal(0, Pub_Customer.SelectPub_Customer("D" + code, 1).Customer_ID);
            // A field the company requires of the student form (type 1) is required in the branch's form.
            var company = SignedIn.As("Company");
            // The company user adds Customer_Father as a required field of form type 1.
            company.Send("/Company/RequiredFields", "/RequiredFields/Register", "RequiredField_Type", "1", "RequiredField_Field", "Customer_Father");
            var tag = new Pub_Tag { Tag_Branch_Ref = user.BranchID, Tag_Name = "Tag " + code };
            Pub_Tag.InsertPub_Tag(ref tag);
            string form = user.Get(page);
            // The form must offer a box for phone types 1 and 2 and a tick for the new tag.
            foreach (string box in new[] { "data-phone=\"1\"", "data-phone=\"2\"", "data-tag=\"" + tag.Tag_ID + "\"" }) Assert.Contains(box, form);
            // The form's script: a phone for each phone type's box filled in, a tag for each ticked.
            string phone = "{{\"CustomerPhoneRel_PhoneType_Ref\":{0},\"CustomerPhoneRel_PhoneCaption\":\"\",\"CustomerPhoneRel_Phone\":\"{1}\",\"CustomerPhoneRel_Sms\":true,\"isNew\":true}}";
            // The second student sends Customer_Father, now required, plus one phone per type and
            // the ticked tag.
            string sent = user.Send(page, "/Branch/Student/Register", "Customer_FName", "Ali", "Customer_LName", "Second", "Customer_NCode", "N" + code,
                "Customer_Father", "Hasan", "Customer_Username", "M" + name, "Customer_Password", "pass1234",   // the form as rendered: the next file code
                "PhoneList", "[" + string.Format(phone, 1, "021" + code) + "," + string.Format(phone, 2, "091" + code) + "]",
                "TagList", "[{\"CustomerTagRel_Tag_Ref\":" + tag.Tag_ID + ",\"CustomerTagRel_Date\":\"\",\"CustomerTagRel_Description\":\"\",\"isNew\":true}]");
            // The company's required field is removed before the asserts, so a failing assert does
            // not leave it in force for later tests.
            company.Get("/Company/RequiredFields/Delete/" + Pub_RequiredField.SelectAllPub_RequiredField(1, 1).Find(f => f.RequiredField_Field == "Customer_Father").RequiredField_ID);
            Assert.Contains("اطلاعات ثبت شد.", sent);
            // The form sent back renders the father field as required.
            Assert.Contains("name=\"Customer_Father\" required=\"required\"", sent);
            long second = Pub_Customer.SelectPub_Customer("N" + code, 1).Customer_ID;
            // The second student has exactly the one tag that was ticked.
            Assert.Equal(tag.Tag_ID, CustomerTag.SelectAllCustomerTag(second, user.BranchID).Single().CustomerTagRel_Tag_Ref);
            string file = user.Get("/Branch/Student/Search/" + second);   // the student's file shows its phones
            // Both phones sent in PhoneList show as cells in the student's file.
            foreach (string number in new[] { "021" + code, "091" + code }) Assert.Contains("<td>" + number + "</td>", file);
            Assert.Contains(name, user.Get("/Branch/Customer/Search?Kind=1&Keyword=" + name));   // the search the modal's form opens
            // The first student's ID, used for the row edits below.
            long id = Pub_Customer.SelectPub_Customer(code, 1).Customer_ID;
            // Two phone-type-2 boxes on the student list page: one in the new-student form and one
            // in the student's row.
            Assert.Equal(2, Regex.Matches(form, "data-phone=\"2\"").Count);   // the student's row adds a phone from the same boxes
            var type = new Pub_DiscountType { DiscountType_Company_Ref = 1, DiscountType_Branch_Ref = user.BranchID, DiscountType_Name = "D " + code, DiscountType_Type = 1, DiscountType_Amount = 75, DiscountType_Active = true };
            Pub_DiscountType.InsertPub_DiscountType(ref type);
            var access = new UserDiscounts { UserDiscountRel_DiscountType_Ref = type.DiscountType_ID, UserDiscountRel_Branch_Ref = user.BranchID, UserDiscountRel_User_Ref = user.UserID };
            UserDiscounts.InsertPub_UserDiscountRel(ref access);
            // A discount type granted to the user shows as a tick with an amount box holding the
            // type's 75.
            Assert.Contains("<input type=\"checkbox\" data-discount=\"" + type.DiscountType_ID + "\" /> D " + code + " <input type=\"text\" data-amount value=\"75\" />", user.Get(page));
            // The row's script: the phone box, the tag and the discount ticked (at its box's amount), the history boxes.
            string row = user.Send(page, "/Branch/Student/Register", "=Customer_ID", id.ToString(), "PhoneList", "[" + string.Format(phone, 2, "092" + code) + "]",
                "TagList", "[{\"CustomerTagRel_Tag_Ref\":" + tag.Tag_ID + ",\"CustomerTagRel_Date\":\"\",\"CustomerTagRel_Description\":\"\",\"isNew\":true}]",
                "DiscountList", "[{\"CustomerDiscountRel_DiscountType_Ref\":" + type.DiscountType_ID + ",\"CustomerDiscountRel_Amount\":75,\"CustomerDiscountRel_Description\":\"\",\"CustomerDiscountRel_BeginDate\":\"\",\"CustomerDiscountRel_EndDate\":\"\",\"isNew\":true}]",
                "HistoryList", "[{\"isNew\":true,\"EducationHistory_Course\":\"C" + code + "\",\"EducationHistory_University\":\"U\",\"EducationHistory_Teacher\":\"\",\"EducationHistory_BeginDate\":\"\",\"EducationHistory_EndDate\":\"\",\"EducationHistory_Score\":\"\",\"EducationHistory_Diploma\":\"\",\"EducationHistory_Duration\":\"\"}]");
            Assert.Contains("<td>092" + code + "</td>", user.Get("/Branch/Student/Search/" + id));
            // The row shows them: its tag and discount ticked (an untick joins TagDelete, DiscountDelete), its phone and history with a delete tick each.
            string tagRel = CustomerTag.SelectAllCustomerTag(id, user.BranchID).Single().CustomerTagRel_ID.ToString(), discountRel = CustomerDiscount.SelectAllCustomerDiscount(id, user.BranchID).Single().CustomerDiscountRel_ID.ToString();
            // Exactly one phone and one history row, the ones added by the row update.
            string phoneRel = CustomerPhone.SelectAllCustomerPhone(id).Single().CustomerPhoneRel_ID.ToString(), historyRel = Pub_EducationHistory.SelectAllPub_EducationHistory(id).Single().EducationHistory_ID.ToString();
            foreach (string box in new[] { "data-tag=\"" + tag.Tag_ID + "\" data-rel=\"" + tagRel + "\" checked", "data-discount=\"" + type.DiscountType_ID + "\" data-rel=\"" + discountRel + "\" checked /> D " + code + " 75",
                "092" + code + " حذف <input type=\"checkbox\" data-delete=\"Phone\" data-rel=\"" + phoneRel + "\"", "C" + code + " U حذف <input type=\"checkbox\" data-delete=\"History\" data-rel=\"" + historyRel + "\"" })
                Assert.Contains(box, row);
            // Each relation ID is posted in its delete list. The asserts that follow need all four
            // tables empty for this student.
            user.Send(page, "/Branch/Student/Register", "=Customer_ID", id.ToString(), "PhoneDelete", phoneRel, "TagDelete", tagRel, "DiscountDelete", discountRel, "HistoryDelete", historyRel);
            Assert.Empty(CustomerTag.SelectAllCustomerTag(id, user.BranchID));
            Assert.Empty(CustomerDiscount.SelectAllCustomerDiscount(id, user.BranchID));
            Assert.Empty(CustomerPhone.SelectAllCustomerPhone(id));
            Assert.Empty(Pub_EducationHistory.SelectAllPub_EducationHistory(id));
            // An RFID value is saved for the student through its own form.
            Assert.Contains("RFID ثبت شد", user.Post("/Branch/Student/RFID/Register", "Customer_ID", id.ToString(), "Customer_RFID", "R" + code, "returnUrl", page));
            // Searching by that RFID value must find the student.
            Assert.Contains(name, user.Get("/Branch/Student/RFID/Search?Customer_RFID=R" + code));
            Assert.Contains("<input type=\"checkbox\" data-student value=\"" + id + "\" />", user.Get(page));   // the students shown are ticked; the forms' script joins the ticks into CustomerList
            // Assert.Equal checks the whole response body, so the message action must return just
            // the sent message.
            Assert.Equal("پیام فرستاده شد", user.Send(page, "/Branch/Student/Message", "CustomerList", id.ToString(), "Message_Subject", "S" + code, "Message_Body", "hello"));
            // Its account locked after failed sign-ins: the list still shows it and the branch saves its row as rendered.
            using (var db = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
            using (var locking = new System.Data.SqlClient.SqlCommand("update aspnet_Membership set IsLockedOut = true where UserId = @p0", db))
            { locking.Parameters.AddWithValue("@p0", System.Web.Security.Membership.GetUser(name).ProviderUserKey); db.Open(); locking.ExecuteNonQuery(); }
            // After the lock, the branch can still save the student's row as rendered.
            Assert.Contains("اطلاعات ثبت شد.", user.Send(page, "/Branch/Student/Register", "=Customer_ID", id.ToString(), "Customer_Description", "locked"));
        });

        [Fact]
        public void StudentIsFoundAndSearched() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var student = SignedIn.As("Student", user.BranchID);
            // The keyword search finds a student of the branch by user name.
            Assert.Contains(student.UserName, user.Get("/Branch/Student?Keyword=" + student.UserName));
            var cls = NewClass(user);
            Assert.Contains(student.UserName, user.Get("/Branch/Student/Search/" + student.CustomerID));
            // The registration is recorded as made by the branch user.
            var r = Register(cls.Class_ID, student.CustomerID, by: user.UserID);
            // The student's registrations page lists the registration by its ID.
            Assert.Contains("<td>" + r.Registration_ID + "</td>", user.Get("/Branch/Student/Search/Registrations/" + student.CustomerID));
            // A waiting list (600), a sale invoice (300), a credit (50) and payments: the student's file shows them and the debt.
            var waiting = new Edu_WaitingList { WaitingList_Branch_Ref = user.BranchID, WaitingList_Student_Ref = student.CustomerID, WaitingList_Salary = 600,
                WaitingList_RegDate = DateTime.Now, WaitingList_Date = DateTime.Now, WaitingList_Description = "", WaitingList_Ok = true };
            Edu_WaitingList.InsertEdu_WaitingList(ref waiting);
            var stuff = new Str_Stuff { Stuff_Company_Ref = 1, Stuff_Branch_Ref = user.BranchID, Stuff_Name = "Book " + user.UserName, Stuff_Code = user.UserName, Stuff_SaleAmount = 300 };
            Str_Stuff.InsertStr_Stuff(ref stuff);
            // A sale document for the student. Its one line, below, is 1 at 300.
            var sale = new Str_Document { Document_Branch_Ref = user.BranchID, Document_Year_Ref = user.YearID, Document_Customer_Ref = student.CustomerID, Document_DocumentKind_Ref = 3,
                Document_Kind = 0, Document_Date = DateTime.Now, Document_Description = "", Document_TrackingCode = "", Document_Ok = true };
            Str_Document.InsertStr_Document(ref sale);
            var line = new Str_DocumentDtl { DocumentDtl_Document_Ref = sale.Document_ID, DocumentDtl_Stuff_Ref = stuff.Stuff_ID, DocumentDtl_Count = 1, DocumentDtl_UnitPrice = 300, DocumentDtl_Description = "" };
            Str_DocumentDtl.InsertStr_DocumentDtl(ref line, user.YearID);
            // A credit of 50, listed with its marker description in the file.
            var credit = new Csh_Credit { Credit_Branch_Ref = user.BranchID, Credit_Year_Ref = user.YearID, Credit_Customer_Ref = student.CustomerID, Credit_Date = DateTime.Now, Credit_Price = 50, Credit_Description = "C" + user.UserName };
            Csh_Credit.InsertCsh_Credit(ref credit);
            // The registration's page: a discount of 300 and a book of 200 make its price 900, paid in full, and the invoice is paid.
            var off = new Pub_DiscountType { DiscountType_Company_Ref = 1, DiscountType_Branch_Ref = user.BranchID, DiscountType_Name = "D " + user.UserName, DiscountType_Type = 1, DiscountType_Active = true };
            Pub_DiscountType.InsertPub_DiscountType(ref off);
            string salary = "/Branch/Salary/" + r.Registration_ID;
            // Salary page steps: a 300 discount and a book at 200. Starting from the class's 1000,
            // that gives 1000 − 300 + 200 = 900.
            user.Send(salary, "/Branch/Salary/Discount/Register", "RegistrationDiscount_Value", "300");
            user.Send(salary, "/Branch/Salary/Stuff/Register", "Detail_Stuff_Ref", stuff.Stuff_ID.ToString(), "Detail_Price", "200");
            // A payment of 900 covers the registration in full.
            var paid = new CashPaymentCredit { Cash_Branch_Ref = user.BranchID, Cash_Customer_Ref = student.CustomerID, Cash_Kind = 1, Cash_Type = 0, Cash_Date = DateTime.Today, Cash_RegDate = DateTime.Now, Cash_Price = 900, Payment_Registration_Ref = r.Registration_ID };
            CashPaymentCredit.InsertCashPaymentRegistration(ref paid);
            // A payment of 300 settles the sale invoice.
            paid = new CashPaymentCredit { Cash_Branch_Ref = user.BranchID, Cash_Customer_Ref = student.CustomerID, Cash_Kind = 1, Cash_Type = 0, Cash_Date = DateTime.Today, Cash_RegDate = DateTime.Now, Cash_Price = 300, Payment_Document_Ref = sale.Document_ID };
            CashPaymentCredit.InsertCashPaymentDocument(ref paid);
            string file = user.Get("/Branch/Student/Search/" + student.CustomerID);
            Assert.Contains("href=\"/Branch/Waiting/Payment/" + waiting.WaitingList_ID + "\"", file);
            Assert.Contains("href=\"/Branch/Invoice/Update/" + sale.Document_ID + "\"", file);
            Assert.Contains("<td>C" + user.UserName + "</td>", file);
            // Each figure is the header's text, its closing th, the value cell's opening tag and
            // the value. Wrapped in "<th>" and "</td>", it matches a whole header-and-value pair.
            // Tuition 900 plus invoice 300 against 1,200 paid leaves 0.
            foreach (string figure in new[] { "شهریه</th><td>900", "فاکتور فروش</th><td>300", "پرداخت شده</th><td>1,200", "اعتبار</th><td>50", "مانده</th><td>0", "فهرست انتظار</th><td>600" })
                Assert.Contains("<th>" + figure + "</td>", file);
            // Owing nothing, the student is registered in another class with the branch's debt check on.
            var branch = Pub_Branch.SelectPub_Branch(user.BranchID);
            // Turning on the debt check shows the student, owing 0, is not refused.
            branch.Branch_CheckRegistrationDebt = true;
            Pub_Branch.UpdatePub_Branch(branch);
            long next = NewClass(user).Class_ID;
            // The student is registered in a fresh class through the registration page.
            Assert.Contains("ثبت نام انجام شد.", user.Send("/Branch/Registration?ClassID=" + next + "&StudentID=" + student.CustomerID, "/Branch/Registration/Register", "StudentList", student.CustomerID.ToString()));
        });

        [Fact]
        public void StudentIsRegisteredListedAndCanceled() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var student = SignedIn.As("Student", user.BranchID);
            var other = SignedIn.As("Student", user.BranchID);
            foreach (var rel in new[] { student, other }.Select(s => Pub_CustomerBranchRel.SelectAllPub_CustomerBranchRel(s.CustomerID)[0]))
            {
                // Both students are confirmed in the branch.
                rel.CustomerBranchRel_Ok = true;   // confirmed students: the lists and the search find them
                Pub_CustomerBranchRel.UpdatePub_CustomerBranchRel_Ok(rel);
            }
            // The page's own form makes a 150 cash discount type. Its ID is read from the
            // registration page below.
            user.Send("/Branch/DiscountType", "/Branch/DiscountType/Register", "DiscountType_Name", "D " + user.UserName, "DiscountType_Type", "Cash", "DiscountType_Amount", "150");
            var cls = NewClass(user);
            var own = new Pub_DiscountType { DiscountType_Company_Ref = 1, DiscountType_Branch_Ref = user.BranchID, DiscountType_Name = "Own " + user.UserName, DiscountType_Type = 1, DiscountType_Active = true };
            Pub_DiscountType.InsertPub_DiscountType(ref own);
            // The student holds a discount of 100 on a second type.
            var saved = new CustomerDiscount { CustomerDiscountRel_Branch_Ref = user.BranchID, CustomerDiscountRel_Customer_Ref = student.CustomerID, CustomerDiscountRel_DiscountType_Ref = own.DiscountType_ID,
                CustomerDiscountRel_Amount = 100, CustomerDiscountRel_Description = "", CustomerDiscountRel_BeginDate = "", CustomerDiscountRel_EndDate = "" };
            CustomerDiscount.InsertPub_CustomerDiscountRel(ref saved);   // a discount saved on the student
            // From the student's row to the page, the class picked from its list, the other student found by the page's search.
            string page = Regex.Match(user.Get("/Branch/Student?Keyword=" + student.UserName), "href=\"(/Branch/Registration\\?StudentID=\\d+)\"").Groups[1].Value;
            page = Regex.Match(user.Get(page), "href=\"([^\"]*ClassID=" + cls.Class_ID + ")\"").Groups[1].Value;
            // The page is searched for the other student, so both students show as ticks.
            string html = user.Send(page, page, "Keyword", other.UserName);
            // The first "data-discount value" on the page. This pattern does not match
            // "data-customer-discount value", whose text before "discount" differs.
            string discount = Regex.Match(html, "data-discount value=\"(\\d+)\"").Groups[1].Value;
            Assert.Contains("<input type=\"checkbox\" data-student value=\"" + student.CustomerID + "\" checked />", html);
            Assert.Contains("<input type=\"checkbox\" data-student value=\"" + other.CustomerID + "\" />", html);
            Assert.Contains("<input type=\"checkbox\" data-customer-discount value=\"" + saved.CustomerDiscountRel_ID + "\" checked />", html);
            // The form's script: the ticked students, discounts and the student's own discounts.
            string after = user.Send(page, "/Branch/Registration/Register", "StudentList", student.CustomerID + "," + other.CustomerID, "DiscountList", discount, "CustomerDiscountList", saved.CustomerDiscountRel_ID.ToString());
            Assert.Contains("ثبت نام انجام شد.", after);
            // Reads the class's registrations back. Only the class ID and the true flag are set;
            // all other filters are left null.
            var list = QuameTia.Registration.SelectAllRegistration(1, 10, null, cls.Class_ID, true, null, null, null, null, null, null, null, null, null, null, null, null, null);
            Assert.Equal(2, list.Count);
            // The first student gets 150 + 100 = 250, because their own discount applies too. The
            // other gets only the 150 type discount.
            foreach (var x in list) Assert.Equal(x.Registration_Student_Ref == student.CustomerID ? 250m : 150m, QuameTia.RegistrationDiscount.SelectAllRegistrationDiscount(x.Registration_ID).Sum(d => d.RegistrationDiscount_Value));
            var r = list.Find(x => x.Registration_Student_Ref == student.CustomerID);
            page = "/Branch/Registration?ClassID=" + cls.Class_ID;
            Assert.Contains("<td>" + r.Registration_ID + "</td>", after);
            // Neither student's salary was sent, so the stored salary is the class's 1000.
            Assert.Equal(1000m, r.Registration_Salary);   // the class's salary, as the form starts
            // Cancels the first student's registration with a description and a wage of 100.
            after = user.Send(page, "/Branch/Registration/Cancel/" + r.Registration_ID, "Registration_Canceled", "true", "Registration_CancelDesc", "moved", "Registration_CancelWage", "100");
            Assert.Contains("ویرایش انجام شد.", after);
            Assert.True(Edu_Registration.SelectEdu_Registration(r.Registration_ID).Registration_Canceled);
            // A payment type for the company, so the cancel-wage form's list must offer it.
            var type = new Pub_PaymentType { PaymentType_Company_Ref = 1, PaymentType_Name = "P " + user.UserName, PaymentType_Type = 1 };
            Pub_PaymentType.InsertPub_PaymentType(ref type);   // picked from the payment types
            Assert.Contains("<option value=\"" + type.PaymentType_ID + "\">P " + user.UserName + "</option>", user.Get(page));
            // The cancel wage is saved as a payment of 100 with the chosen payment type.
            Assert.Contains("سند مالی ثبت شد.", user.Send(page, "/Branch/Registration/CancelWage", "=Payment_Registration_Ref", r.Registration_ID.ToString(), "Payment_Price", "100", "Cash_PaymentType_Ref", type.PaymentType_ID.ToString()));
            // Single needs exactly one return payment on the registration.
            var wage = CashPaymentCredit.SelectAllCashPaymentCredit(Payment_Registration_Ref: r.Registration_ID, Payment_IsReturn: true).Single();
            Assert.Equal(100m, wage.Payment_Price);
            // It shows on the registration's payment page (the registration row's link) and is edited from its row there.
            string pay = "/Branch/Registration/Payment/" + r.Registration_ID;
            Assert.Contains("href=\"" + pay + "\"", user.Get(page));
            // The same payment is edited to 120 by sending its Payment_ID.
            Assert.Contains("سند مالی ثبت شد.", user.Send(pay, "/Branch/Registration/CancelWage", "=Payment_ID", wage.Payment_ID.ToString(), "Payment_Price", "120"));
            // The row's cells, in order: ID, one cell of any text, 120, 0, then True.
            Assert.Matches("<td>" + wage.Payment_ID + "</td>\\s*<td>[^<]*</td>\\s*<td>120</td>\\s*<td>0</td>\\s*<td>True</td>", user.Get(pay));   // amount, kind 0, a return
        });

        [Fact]
        public void RegistrationMovesToTheWaitingList() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var student = SignedIn.As("Student", user.BranchID);
            var cls = NewClass(user);
            var r = Register(cls.Class_ID, student.CustomerID);
            // The registration's move-to-waiting link, with returnUrl set to the waiting list.
            string after = user.Get("/Branch/Registration/Waiting/" + r.Registration_ID + "?returnUrl=/Branch/Waiting");
            Assert.Contains("پیش ثبت نام انجام شد.", after);
            // The registration reads back with ID 0, so the row is gone.
            Assert.Equal(0, Edu_Registration.SelectEdu_Registration(r.Registration_ID).Registration_ID);
            // A waiting entry now exists for the student on the class's course in the branch.
            Assert.True(Edu_WaitingList.ExistsWaitingList(student.CustomerID, cls.Class_Course_Ref, user.BranchID));
        });

        [Fact]
        public void AttendanceIsTakenAndSessionSalaryCharged() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var student = SignedIn.As("Student", user.BranchID);
            var cls = NewClass(user);
            var r = Register(cls.Class_ID, student.CustomerID);
            // A per-session salary of 300, so attendance charges per session attended.
            r.Registration_SessionSalary = 300;
            Edu_Registration.UpdateEdu_Registration(r);
            var session = new Edu_ClassSessions { ClassSessions_Class_Ref = cls.Class_ID, ClassSessions_No = 1, ClassSessions_Date = new DateTime(2024, 5, 4), ClassSessions_BeginTime = "08:00", ClassSessions_EndTime = "10:00" };
            Edu_ClassSessions.InsertEdu_ClassSessions(ref session);
            // The attendance search by escaped title links to this class's page through its ID
            // parameter.
            string page = Regex.Match(user.Get("/Branch/Attendance?Keyword=" + Uri.EscapeDataString(cls.Class_Title)), "href=\"([^\"]*ID=" + cls.Class_ID + ")\"").Groups[1].Value;   // the class's row
            // Posting the page as rendered marks the student present in the session.
            string after = user.Send(page, "/Branch/Attendance/Register");   // the student's session: present
            Assert.Contains(student.UserName, after);
            Assert.Contains("اطلاعات ثبت شد.", after);
            var saved = Edu_Registration.SelectEdu_Registration(r.Registration_ID);
            // One session attended gives a session count of 1 and a salary of 1 × 300.
            Assert.Equal(1, saved.Registration_SessionCount);
            Assert.Equal(300m, saved.Registration_Salary);
        });

        [Fact]
        public void FinalScoreIsSavedShownOnTheTranscriptAndACertificateIssued() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var student = SignedIn.As("Student", user.BranchID);
            var other = SignedIn.As("Student", user.BranchID);
            var dep = new Pub_Department { Department_Company_Ref = 1, Department_Branch_Ref = user.BranchID, Department_Name = "Dep " + user.UserName };
            Pub_Department.InsertPub_Department(ref dep);
            var access = new UserDepartments { UserDepartmentRel_Department_Ref = dep.Department_ID, UserDepartmentRel_Branch_Ref = user.BranchID, UserDepartmentRel_User_Ref = user.UserID };
            // The department is granted to the user, so the score and transcript pages offer it.
            UserDepartments.InsertPub_UserDepartmentRel(ref access);   // the user's department, offered in the page's list
            var cls = NewClass(user, department: dep.Department_ID);
            var r = Register(cls.Class_ID, student.CustomerID);
            var r2 = Register(cls.Class_ID, other.CustomerID);
            // An exam with a pass score of 60. The scores posted below are 85 and 40.
            var exam = new Edu_Exam { Exam_Company_Ref = 1, Exam_Name = "Exam " + user.UserName, Exam_PassScore = 60 };
            Edu_Exam.InsertEdu_Exam(ref exam);
            // The exam's one score item: final, out of 100, and shown on the transcript.
            var item = new Edu_ExamScore { ExamScore_Exam_Ref = exam.Exam_ID, ExamScore_Name = "Final", ExamScore_TopOfScore = 100, ExamScore_FinalScore = true, ExamScore_ShowTranscript = true };
            Edu_ExamScore.InsertEdu_ExamScore(ref item);
            // Ties the exam to the department, so the score page lists it for that department.
            var rel = new Edu_ExamDepartmentRel { ExamDepartmentRel_Exam_Ref = exam.Exam_ID, ExamDepartmentRel_Department_Ref = dep.Department_ID };
            Edu_ExamDepartmentRel.InsertEdu_ExamDepartmentRel(ref rel);
            // The score page filtered by department and exam, as its form sends them.
            string html = user.Send("/Branch/Score", "/Branch/Score", "DepartmentID", dep.Department_ID.ToString(), "ExamID", exam.Exam_ID.ToString());
            Assert.Contains(">" + exam.Exam_Name + "<", html);   // the department's exams and classes
            // The \b after the class ID stops the match at a longer ID that starts with the same
            // digits.
            string page = Regex.Match(html, "href=\"([^\"]*ClassID=" + cls.Class_ID + "\\b[^\"]*)\"").Groups[1].Value;   // the class's row
            html = user.Get(page);
            Assert.Contains(student.UserName, html);
            // The form's script: a score for each box filled in (its registration, exam score, score ID, type and final flag).
            string box = "<input type=\"text\" size=\"4\" data-r=\"{0}\" data-e=\"" + item.ExamScore_ID + "\" data-s=\"0\" data-t=\"0\" data-f=\"True\"";
            Assert.Contains(string.Format(box, r2.Registration_ID), html);
            // Doubled braces are literal braces to string.Format. {0} is the registration and {1}
            // the score.
            string score = "{{\"Score_ID\":0,\"Score_Registration_Ref\":{0},\"Score_Exam_Ref\":" + exam.Exam_ID + ",\"Score_ExamScore_Ref\":" + item.ExamScore_ID + ",\"Score_Score\":{1},\"ExamScore_Type\":0,\"ExamScore_FinalScore\":true}}";
            // Scores of 85 and 40 are posted for the two registrations in one JSON array.
            string after = user.Send(page, "/Branch/Score/Register", "ScoreList", "[" + string.Format(score, r.Registration_ID, 85) + "," + string.Format(score, r2.Registration_ID, 40) + "]");
            Assert.Contains("اطلاعات ثبت شد.", after);
            Assert.Contains("value=\"40\"", after);
            // The final score is copied onto the registration as 85.
            Assert.Equal(85f, Edu_Registration.SelectEdu_Registration(r.Registration_ID).Registration_Score);
            html = user.Get("/Branch/Transcript?DepartmentID=" + dep.Department_ID + "&ExamID=" + exam.Exam_ID);   // the exam's registrations, each linking its transcript
            // The transcript row pairs the score with its item name.
            Assert.Matches(@"<td>85</td>\s*<td>Final</td>", user.Get(Regex.Match(html, "href=\"(/Branch/Transcript\\?RegistrationID=" + r.Registration_ID + "[^\"]*)\"").Groups[1].Value));
            html = user.Get("/Branch/Student/Search/" + student.CustomerID);   // the student's file: its registrations, each opening its payments, attendance and scores
            // The same pair must show on the student's file when the file is opened for that
            // registration.
            Assert.Matches(@"<td>85</td>\s*<td>Final</td>", user.Get(Regex.Match(html, "href=\"(/Branch/Student/Search/\\d+\\?RegistrationID=" + r.Registration_ID + "[^\"]*)\"").Groups[1].Value));
            var certificate = new Edu_Certificate { Certificate_Company_Ref = 1, Certificate_Branch_Ref = user.BranchID, Certificate_Name = "Cert " + user.UserName, Certificate_LName = "", Certificate_Description = "" };
            Edu_Certificate.InsertEdu_Certificate(ref certificate);
            // The certificate page lists classes. Its link for this class opens that class's
            // registrations.
            html = user.Get(Regex.Match(user.Get("/Branch/Certificate/Registration"), "href=\"([^\"]*ClassID=" + cls.Class_ID + ")\"").Groups[1].Value);
            // The registration's href is relative, starting at "?", so it is joined onto the
            // certificate page's path.
            page = "/Branch/Certificate/Registration" + Regex.Match(html, "href=\"(\\?RegistrationID=" + r.Registration_ID + "[^\"]*)\"").Groups[1].Value;   // its registration's row: its student only
            user.Send(page, "/Branch/Certificate/Registration/Issue", "Certificate_ID", certificate.Certificate_ID.ToString(),
                "CertificateIssue_Description", "Issued " + user.UserName);
            // The issued certificate's description shows on the registration's certificate list.
            Assert.Contains("Issued " + user.UserName, user.Get("/Branch/Certificate/Registration/Data/" + r.Registration_ID));
        });

        [Fact]
        public void ClassIsTransferredCopiedAndDeleted() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var cls = NewClass(user);
            // The term the class moves into.
            var term = new Edu_Term { Term_Company_Ref = 1, Term_Branch_Ref = user.BranchID, Term_Name = "Next " + user.UserName, Term_BeginDate = new DateTime(2024, 9, 1), Term_EndDate = new DateTime(2024, 12, 1) };
            Edu_Term.InsertEdu_Term(ref term);
            string id = cls.Class_ID.ToString(), to = term.Term_ID.ToString();
            // Moving the class must set its term ref to the new term.
            Assert.Contains("انتقال انجام شد.", user.Post("/Branch/Class/Transfer/" + id, "Class_ID", id, "Term_ID", to, "returnUrl", "/Branch/Class"));
            Assert.Equal(term.Term_ID, Edu_Class.SelectEdu_Class(cls.Class_ID).Class_Term_Ref);
            // Assert.Equal checks the whole response body, so the copy action must return only its
            // message.
            Assert.Equal("کپی انجام شد.", user.Post("/Branch/Class/Copy/" + id, "Class_ID", id, "Term_ID", to));
            // Both the class and its copy share the title, so the keyword search lists both rows.
            // Single needs exactly one ID other than the original's.
            long copy = Regex.Matches(user.Get("/Branch/Class/Data?Keyword=" + Uri.EscapeDataString(cls.Class_Title)), @"<tr>\s*<td>(\d+)</td>").Cast<Match>()
                .Select(m => long.Parse(m.Groups[1].Value)).Single(c => c != cls.Class_ID);
            // The copy must bring along all seven class times.
            Assert.Equal(7, ClassTimes.SelectAllClassTimes(copy).Count);
            // Deleting a class that still has times is refused, and the refusal names the
            // class-time table.
            Assert.Contains("Edu_ClassTime", user.Get("/Branch/Class/Delete/" + copy + "?returnUrl=/Branch/Class"));
            // The copy's times are removed through the data layer so the delete can go through.
            foreach (var t in ClassTimes.SelectAllClassTimes(copy)) Edu_ClassTime.DeleteEdu_ClassTime(t.ClassTime_ID);
            Assert.Contains("کلاس حذف شد.", user.Get("/Branch/Class/Delete/" + copy + "?returnUrl=/Branch/Class"));
            // The deleted class reads back with ID 0.
            Assert.Equal(0, Edu_Class.SelectEdu_Class(copy).Class_ID);
        });

        [Theory]
        [InlineData("Discount", "ClassDiscountRel", "ClassDiscountRel_DiscountType_Ref=@|ClassDiscountRel_Amount=75")]
        [InlineData("Stuff", "ClassStuffRel", "ClassStuffRel_Stuff_Ref=@|ClassStuffRel_Price=75|ClassStuffRel_Type=1|ClassStuffRel_Force=on")]
        [InlineData("Organization", "OrganizationClassRel", "OrganizationClassRel_Organization_Ref=@|OrganizationClassRel_Salary=75|OrganizationClassRel_CalcType=1")]
        public void ClassListRowIsAddedAndDeleted(string list, string prefix, string fields) => SignedIn.Run(a =>
        {
            var user = SignedIn.As("Branch");
            var cls = NewClass(user);
            // The discount type, the stuff and the organization are all made whichever list is
            // under test. Each later step picks only the one it needs.
            var type = new Pub_DiscountType { DiscountType_Company_Ref = 1, DiscountType_Branch_Ref = user.BranchID, DiscountType_Name = "D " + user.UserName, DiscountType_Type = 1, DiscountType_Amount = 75, DiscountType_Active = true };
            Pub_DiscountType.InsertPub_DiscountType(ref type);
            var stuff = new Str_Stuff { Stuff_Company_Ref = 1, Stuff_Branch_Ref = user.BranchID, Stuff_Name = "Book " + user.UserName, Stuff_Code = user.UserName, Stuff_SaleAmount = 75 };
            Str_Stuff.InsertStr_Stuff(ref stuff);
            var org = new Pub_Customer { Customer_Company_Ref = 1, Customer_FName = "Org", Customer_LName = user.UserName, Customer_IsCompany = true, Customer_Active = true, Customer_RegDate = DateTime.Now };
            Pub_Customer.InsertPub_Customer(ref org);   // an organization: a company customer of the branch
            // Kind 3 with Ok set makes the organization a confirmed link of the branch.
            var rel = new Pub_CustomerBranchRel { CustomerBranchRel_Customer_Ref = org.Customer_ID, CustomerBranchRel_Branch_Ref = user.BranchID, CustomerBranchRel_Kind = 3, CustomerBranchRel_Ok = true };
            Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref rel);
            // The ID that stands in for @ in the row's fields.
            long other = a[0] == "Discount" ? type.DiscountType_ID : a[0] == "Stuff" ? stuff.Stuff_ID : org.Customer_ID;
            string page = "/Branch/Class/" + a[0] + "/Data/" + cls.Class_ID;
            var access = new UserDiscounts { UserDiscountRel_DiscountType_Ref = type.DiscountType_ID, UserDiscountRel_Branch_Ref = user.BranchID, UserDiscountRel_User_Ref = user.UserID };
            // The discount list offers only types granted to the user, so the grant is made first.
            if (a[0] == "Discount") { UserDiscounts.InsertPub_UserDiscountRel(ref access); Assert.Contains("<option value=\"" + other + "\">" + type.DiscountType_Name + "</option>", user.Get(page)); }   // picked from the user's discount types
            if (a[0] == "Organization") Assert.Contains("<option value=\"" + other + "\">Org " + user.UserName + "</option>", user.Get(page));   // picked from the branch's organizations
            // Class ref, row fields and returnUrl are joined and split into alternating names and
            // values. For example,
            // "ClassDiscountRel_Class_Ref=7|ClassDiscountRel_DiscountType_Ref=9|ClassDiscountRel_Amount=75|returnUrl=/Branch/Class/Discount/Data/7"
            // becomes eight items.
            string after = user.Post("/Branch/Class/" + a[0] + "/Register", (a[1] + "_Class_Ref=" + cls.Class_ID + "|" + a[2].Replace("@", other.ToString()) + "|returnUrl=" + page).Replace('=', '|').Split('|'));
            // The first table row's ID cell, taken as the new row's ID.
            string id = Regex.Match(after, @"<tr>\s*<td>(\d+)</td>").Groups[1].Value;
            Assert.NotEqual("", id);
            // A discount row shows its type's name and a stuff row its stuff's name. An
            // organization row is checked by the class's title.
            Assert.Contains(a[0] == "Discount" ? type.DiscountType_Name : a[0] == "Stuff" ? stuff.Stuff_Name : cls.Class_Title, after);
            Assert.Contains("<option value=\"" + other + "\" selected=\"selected\">", after);   // the edit row at its own
            // After the row's own delete, the list no longer holds a cell with its ID.
            Assert.DoesNotContain("<td>" + id + "</td>", user.Get("/Branch/Class/" + a[0] + "/Delete/" + id + "?returnUrl=" + page));
        }, list, prefix, fields);

        [Fact]
        public void RegistrationMovesToAnotherClassNotBackAndIsSuspended() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // Permissions set to '0' keep the registration limits in force.
            Permit(user, '0');
            var student = SignedIn.As("Student", user.BranchID);
            var cls = NewClass(user);
            var to = NewClass(user);
            var r = Register(cls.Class_ID, student.CustomerID);
            string id = r.Registration_ID.ToString(), page = "/Branch/Registration?ClassID=" + to.Class_ID;
            foreach (var c in new[] { to, cls })   // the class it goes to is picked from the page's classes
            {
                // First pass: from the first class's page, take the link that moves the
                // registration to the second. Second pass: from the second's page, take the link
                // back to the first.
                string html = user.Get("/Branch/Registration?ClassID=" + (c == to ? cls : to).Class_ID);
                user.Send(Regex.Match(html, "href=\"([^\"]*ToClassID=" + c.Class_ID + ")\"").Groups[1].Value, "/Branch/Registration/Change/" + id);
            }
            // The registration stays in the second class, so the move back was refused.
            Assert.Equal(to.Class_ID, Edu_Registration.SelectEdu_Registration(r.Registration_ID).Registration_Class_Ref);   // not back to a class it left
            // Exactly one transfer record, pointing at the first class, which the registration
            // left.
            Assert.Equal(cls.Class_ID, Edu_Transfer.SelectAllEdu_Transfer(r.Registration_ID).Single().Transfer_Class_Ref);
            // Suspending the registration must set Registration_Suspended.
            Assert.Contains("اطلاعات ویرایش شد.", user.Post("/Branch/Registration/Suspend/" + id, "Registration_Suspended", "true", "returnUrl", page));
            Assert.True(Edu_Registration.SelectEdu_Registration(r.Registration_ID).Registration_Suspended);
        });

        [Theory]
        [InlineData("Document")]
        [InlineData("Order")]
        public void RegistrationStuffIsInvoicedNotBelowTheClassPrice(string mode) => SignedIn.Run(a =>
        {
            var user = SignedIn.As("Branch");
            Permit(user, '0');
            var student = SignedIn.As("Student", user.BranchID);
            var cls = NewClass(user);
            var r = Register(cls.Class_ID, student.CustomerID);
            var stuff = new Str_Stuff { Stuff_Company_Ref = 1, Stuff_Branch_Ref = user.BranchID, Stuff_Name = "Book " + user.UserName, Stuff_Code = user.UserName, Stuff_SaleAmount = 500 };
            Str_Stuff.InsertStr_Stuff(ref stuff);
            // The class's price for the stuff, 400, is below the stuff's own sale amount of 500.
            var rel = new Edu_ClassStuffRel { ClassStuffRel_Class_Ref = cls.Class_ID, ClassStuffRel_Stuff_Ref = stuff.Stuff_ID, ClassStuffRel_Price = 400 };
            Edu_ClassStuffRel.InsertEdu_ClassStuffRel(ref rel);
            Assert.Contains(stuff.Stuff_Name, user.Get("/Branch/Registration/Stuff/" + cls.Class_ID));
            Assert.Contains("ثبت نام - پرداخت", user.Get("/Branch/Registration/Payment/" + r.Registration_ID));
            string after = "";
            // On the first pass `after` is empty, so the check holds trivially. On the second,
            // `after` is the page from posting 300, which must not list the stuff since 300 is
            // below the class's 400.
            foreach (var price in new[] { "300", "400" })
            {
                Assert.DoesNotContain(stuff.Stuff_Name, after);   // 300 is under the class's price
                // Each post sends the registration, the mode from the theory row, the stuff, the
                // price and a count of 2.
                after = user.Post("/Branch/Registration/Stuff/Register", "Registration_ID", r.Registration_ID.ToString(), "RegisterMode", a[0], "Detail_Stuff_Ref", stuff.Stuff_ID.ToString(),
                    "Detail_Price", price, "Detail_Count", "2");
            }
            // Posting at the class's price of 400 is accepted and the stuff is listed.
            Assert.Contains(stuff.Stuff_Name, after);
            // The registration's invoice page lists the stuff.
            Assert.Contains(stuff.Stuff_Name, user.Get("/Branch/Registration/Invoice/" + r.Registration_ID));
            string file = user.Get("/Branch/Student/Search/" + student.CustomerID);   // the student's file: the registration's row opens its stuff
            // The stuff also shows when the student's file is opened for this registration.
            Assert.Contains(stuff.Stuff_Name, user.Get(Regex.Match(file, "href=\"(/Branch/Student/Search/\\d+\\?RegistrationID=" + r.Registration_ID + "[^\"]*)\"").Groups[1].Value));
        }, mode);

        [Fact]
        public void SessionFileIsAddedAndDeleted() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var cls = NewClass(user);
            var session = new Edu_ClassSessions { ClassSessions_Class_Ref = cls.Class_ID, ClassSessions_No = 1, ClassSessions_Date = new DateTime(2024, 5, 4), ClassSessions_BeginTime = "08:00", ClassSessions_EndTime = "10:00" };
            Edu_ClassSessions.InsertEdu_ClassSessions(ref session);
            // A file of the branch that the session's file page offers.
            var file = new Edu_File { File_Branch_Ref = user.BranchID, File_Name = "Notes " + user.UserName, File_Path = "/Files/notes.pdf", File_MimeType = "application/pdf", File_Description = "" };
            Edu_File.InsertEdu_File(ref file);
            string page = "/Branch/Class/Sessions/File/" + session.ClassSessions_ID;
            // The file's row among the branch's files links to a form preset with its FileID.
            string pick = Regex.Match(user.Get(page), "href=\"([^\"]*FileID=" + file.File_ID + ")\"").Groups[1].Value;   // the file's row among the branch's files
            string after = user.Send(pick, "/Branch/Class/Sessions/File/Register", "ClassSessionFile_Active", "on");
            // Single needs exactly one link between the session and this file.
            string id = Edu_ClassSessionFile.SelectAllEdu_ClassSessionFile(session.ClassSessions_ID).Single(f => f.ClassSessionFile_File_Ref == file.File_ID).ClassSessionFile_ID.ToString();
            // The session's file row links to its own delete.
            Assert.Contains("/Branch/Class/Sessions/File/Delete/" + id, after);   // the session's file row
            // Deleting through that link must leave the session with no files.
            user.Get("/Branch/Class/Sessions/File/Delete/" + id + "?returnUrl=" + page);
            Assert.Empty(Edu_ClassSessionFile.SelectAllEdu_ClassSessionFile(session.ClassSessions_ID));
        });

        [Fact]
        public void CertificatesAreIssuedForAFreeExamAndAStudent() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var student = SignedIn.As("Student", user.BranchID);
            var certificate = new Edu_Certificate { Certificate_Company_Ref = 1, Certificate_Branch_Ref = user.BranchID, Certificate_Name = "Cert " + user.UserName, Certificate_LName = "", Certificate_Description = "" };
            Edu_Certificate.InsertEdu_Certificate(ref certificate);
            // A free exam of the branch held today, with empty time and address text.
            var exam = new Edu_FreeExam { FreeExam_Branch_Ref = user.BranchID, FreeExam_Name = "Exam " + user.UserName, FreeExam_Capacity = 10, FreeExam_Date = DateTime.Today, FreeExam_Time = "", FreeExam_ResultTime = "", FreeExam_Address = "" };
            Edu_FreeExam.InsertEdu_FreeExam(ref exam);
            // The student's entry in the free exam. Its ID is what the certificate pages list.
            var dtl = new Edu_FreeExamDtl { FreeExamDtl_FreeExam_Ref = exam.FreeExam_ID, FreeExamDtl_Customer_Ref = student.CustomerID, FreeExamDtl_Date = DateTime.Now, FreeExamDtl_Description = "" };
            Edu_FreeExamDtl.InsertEdu_FreeExamDtl(ref dtl);
            string cert = certificate.Certificate_ID.ToString(), customer = student.CustomerID.ToString();
            // The student's free-exam entries list this entry by ID.
            Assert.Contains("<td>" + dtl.FreeExamDtl_ID + "</td>", user.Get("/Branch/Certificate/FreeExam/Registrations?CustomerID=" + customer));
            // The free-exam certificate list's href for this entry is relative, starting at "?",
            // and is joined onto the page path below.
            string row = Regex.Match(user.Get("/Branch/Certificate/FreeExam"), "href=\"(\\?FreeExamDtlID=" + dtl.FreeExamDtl_ID + "[^\"]*)\"").Groups[1].Value;
            // A certificate is issued for the entry with a marker description.
            user.Send("/Branch/Certificate/FreeExam" + row, "/Branch/Certificate/FreeExam/Issue", "Certificate_ID", cert, "CertificateIssue_Description", "Free " + user.UserName);
            // The entry's issued certificates show that description.
            Assert.Contains("Free " + user.UserName, user.Get("/Branch/Certificate/FreeExam/Data/" + dtl.FreeExamDtl_ID));
            var link = Pub_CustomerBranchRel.SelectAllPub_CustomerBranchRel(student.CustomerID)[0];
            link.CustomerBranchRel_Ok = true;   // the list holds the branch's confirmed students
            Pub_CustomerBranchRel.UpdatePub_CustomerBranchRel_Ok(link);
            // The student list offers the student once confirmed.
            Assert.Contains(student.UserName, user.Get("/Branch/Certificate/Student/Students?Keyword=" + student.UserName));
            string page = "/Branch/Certificate/Student?CustomerID=" + customer;
            user.Send(page, "/Branch/Certificate/Student/Issue", "Certificate_ID", cert, "CertificateIssue_Description", "Own " + user.UserName);
            // The student's own certificate list shows the issued certificate.
            Assert.Contains("Own " + user.UserName, user.Get("/Branch/Certificate/Student/Data/" + customer));
            // Delivering with a number must render that number back in the form.
            Assert.Contains("value=\"D" + customer + "\"", user.Send(page, "/Branch/Certificate/Student/Deliver", "CertificateIssue_Number", "D" + customer));
        });

        // ---------------------------------------------------------------- registration's rules

        [Theory]
        [InlineData("capacity", "ظرفیت کلاس تکمیل شده است")]
        [InlineData("conflict", "تداخل با کلاس کد")]
        [InlineData("debt", "بدهی قبلی")]
        [InlineData("prerequisite", "پیش نیازهای دوره گذرانده نشده است.")]
        [InlineData("waiting", "در دوره مربوطه پیش ثبت نام کرده است.")]
        public void RegistrationIsRefused(string rule, string error) => SignedIn.Run(a =>
        {
            // Each theory row turns on one rule and sets up the one condition that breaks it, then
            // checks that the page refuses the registration with that rule's message.
            var user = SignedIn.As("Branch");
            var student = SignedIn.As("Student", user.BranchID);
            // Capacity 0 for the capacity rule, so even one student overflows it. The other rules
            // get the usual 10.
            var cls = NewClass(user, a[0] == "capacity" ? 0 : 10);
            var branch = Pub_Branch.SelectPub_Branch(user.BranchID);
            // Exactly one of the four branch checks is on, so any refusal can only come from the
            // rule being tested.
            branch.Branch_CheckRegistrationConflict = a[0] == "conflict";
            branch.Branch_CheckRegistrationDebt = a[0] == "debt";
            branch.Branch_CheckRegistrationPrerequisite = a[0] == "prerequisite";
            branch.Branch_CheckRegistrationWaitingList = a[0] == "waiting";
            Pub_Branch.UpdatePub_Branch(branch);
            // Permissions set to '0' keep the limits in force. This is done after the branch
            // update, which does not touch the user's link.
            Permit(user, '0');
            // A registration in another class from this helper. Its 08:00 to 10:00 hours clash on
            // every day. Under the debt rule its 500 salary, with nothing paid, is the previous
            // debt; under the conflict rule the salary is 0.
            if (a[0] == "conflict" || a[0] == "debt") Register(NewClass(user).Class_ID, student.CustomerID, a[0] == "debt" ? 500 : 0);
            if (a[0] == "prerequisite")
            {
                // The prerequisite is another class's course, which the student never attended.
                var pre = new Edu_CoursePrerequisite { CoursePrerequisite_Course_Ref = cls.Class_Course_Ref, CoursePrerequisite_Prerequisite_Ref = NewClass(user).Class_Course_Ref };
                Edu_CoursePrerequisite.InsertEdu_CoursePrerequisite(ref pre);
            }
            if (a[0] == "waiting")
            {
                // The student is already on the waiting list for the class's course and class
                // type.
                var w = new Edu_WaitingList { WaitingList_Branch_Ref = user.BranchID, WaitingList_Student_Ref = student.CustomerID, WaitingList_Course_Ref = cls.Class_Course_Ref, WaitingList_ClassType_Ref = cls.Class_ClassType_Ref,
                    WaitingList_RegDate = DateTime.Now, WaitingList_Date = DateTime.Now, WaitingList_Description = "", WaitingList_Ok = true };
                Edu_WaitingList.InsertEdu_WaitingList(ref w);
            }
            string page = "/Branch/Registration?ClassID=" + cls.Class_ID;
            // A direct post with the class, the student, a salary and a registration date, as the
            // page's form would send them.
            string after = user.Post("/Branch/Registration/Register", "Registration_Class_Ref", cls.Class_ID.ToString(), "StudentList", student.CustomerID.ToString(),
                "Registration_Salary", "1000", "Registration_RegDate", "1403/02/15", "returnUrl", page);
            Assert.Contains(a[1], after);
            // The refused student has no registration in the class.
            Assert.False(Edu_Registration.ExistsRegistration(cls.Class_ID, student.CustomerID));
        }, rule, error);

        [Fact]
        public void DiscountsStayWithinTheSalary() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var student = SignedIn.As("Student", user.BranchID);
            // One registration at the default salary of 1000.
            var r = Register(NewClass(user).Class_ID, student.CustomerID);
            var type = new Pub_DiscountType { DiscountType_Company_Ref = 1, DiscountType_Branch_Ref = user.BranchID, DiscountType_Name = "D " + user.UserName, DiscountType_Type = 1, DiscountType_Amount = 200, DiscountType_Active = true };
            Pub_DiscountType.InsertPub_DiscountType(ref type);
            var access = new UserDiscounts { UserDiscountRel_DiscountType_Ref = type.DiscountType_ID, UserDiscountRel_Branch_Ref = user.BranchID, UserDiscountRel_User_Ref = user.UserID };
            UserDiscounts.InsertPub_UserDiscountRel(ref access);   // the page offers the user's discount types
            string page = "/Branch/Registration/Discount/" + r.Registration_ID;
            // Over the salary, then within it, then a second of the same type: only the second is kept.
            foreach (var value in new[] { "1200", "200", "100" })
                user.Send(page, "/Branch/Registration/Discount/Register", "RegistrationDiscount_Value", value);
            // Single throws if the 1200 or the 100 was also saved. The one row must be the 200.
            Assert.Equal(200m, QuameTia.RegistrationDiscount.SelectAllRegistrationDiscount(r.Registration_ID).Single().RegistrationDiscount_Value);
            // The discount page shows the kept value.
            Assert.Contains("<td>200", user.Get(page));
        });
    }
}
