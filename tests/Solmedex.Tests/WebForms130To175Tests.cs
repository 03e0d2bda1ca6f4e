/*
 * Integration tests that drive the older site's pages over HTTP through WebFormsSite sessions.
 * Each session keeps its own sign-in. Every test first creates its own school with NewSchool. It
 * then seeds rows straight into the database with Exec or Value and walks the pages with Open,
 * Post and Submit. Finally it checks both the rendered text and the stored rows. The helpers
 * Register, Id, Item and PasargadOrder build the shared fixtures and find control ids, so tests
 * don't depend on the numbering the pages generate.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace Solmedex.Tests
{
    /// <summary>The older site's pages of parts 130 to 175, over HTTP against the site that ./run.sh test starts.</summary>
    public class WebForms130To175Tests
    {
        /// <summary>
        /// Returns the first column of the first row as a plain object. Assertions can therefore
        /// compare it directly with true, 18m, a string or null, with no conversion.
        /// </summary>
        static object Value(string sql, params (string, object)[] p) => WebFormsSite.Scalar(sql, p);


        /// <summary>
        /// Shared by every test in the class. Access goes through lock (Rnd) because System.Random
        /// is not thread-safe.
        /// </summary>
        static readonly Random Rnd = new Random();

        // A term and a class of the school (taught by the teacher, if given) with the student registered in it
        // (fee 500000, nothing paid): the class code; the registration code is the class code + 1.
        static int Register(Guid school, string ncode, string teacher = null)
        {
            int code;
            // Doubling makes every class code even, within 200000..1799998. The registration code,
            // code + 1, is then odd and can't equal another call's class code. For example, Next
            // returning 123456 gives class and term 246912 and registration 246913.
            lock (Rnd) code = Rnd.Next(100000, 900000) * 2;
            // The term reuses the class code as its TermCode. Callers can therefore pass the class
            // code wherever a term code is asked for, as in TermCode=classCode.
            WebFormsSite.Exec("insert into Terms (TermCode, SchoolID, TermName, IsCurrent) values (@c, @s, N'ترم پاییز', 1)", ("@c", code), ("@s", school));
            // A null teacher leaves TeacherCode empty. Such classes are reachable only through the
            // student's registration.
            WebFormsSite.Exec("insert into Classes (ClassCode, SchoolID, TermCode, TeacherCode, ClassTitle, Capacity) values (@c, @s, @c, @t, N'کلاس صبح', 10)", ("@c", code), ("@s", school), ("@t", teacher));
            // The insert-select copies StdCode and GroupID from the student row with that NCode.
            // If no such student exists, no registration is written and later steps find nothing.
            // FinalSalary 500000 is the figure the fee and invoice pages are checked against.
            WebFormsSite.Exec("insert into Registration (RegisterCode, SchoolID, StdCode, GroupID, ClassCode, TermCode, FinalSalary, MinSalary, isOK) " +
                "select @r, @s, StdCode, GroupID, @c, @c, 500000, 100000, 0 from Students where NCode = @n", ("@r", code + 1), ("@s", school), ("@c", code), ("@n", ncode));
            // Callers derive everything else from this one number: term = class code, registration
            // = class code + 1.
            return code;
        }

        // The full id of the first input or link of that ID in a list (Mono numbers them: ..._Repeater1_ctl01_lnkDel_0).
        static string Id(WebFormsSite.Page page, string id, int n = 0) =>
            Regex.Matches(page.Html, @"<(?:input|select|textarea|a)\b[^>]*\bid=""(\w*_" + id + @"(?:_\d+)*)""")[n].Groups[1].Value;

        /// <summary>
        /// Creates an access level, renames it, ticks two of its items, then signs in a user of
        /// that level. The user must reach only the pages the level allows.
        /// </summary>
        [Fact]
        public void AdminAddsAndRenamesAnAccessLevelAndTicksItsItems()
        {
            Guid school = WebFormsSite.NewSchool();
            var site = new WebFormsSite();
            // The extra numbers passed here are used only as given to SignInAdmin; this test
            // doesn't depend on their meaning.
            site.SignInAdmin(school, 1, 2);

            var page = site.Open("/Admin/ManageAccessLevels.aspx").Post("btnSave", new Dictionary<string, string> { ["txtlevelName"] = "منشی", ["ddlSchool"] = school.ToString() });
            Assert.Equal("با موفقیت افزوده شد", page.Text("lblMessage"));
            // The new level's id is read from the database. The later pages are reached by ?ID=,
            // and the list must link to that id.
            int level = Convert.ToInt32(Value("select LevelID from AccessLevels where SchoolID = @s and LevelName = N'منشی'", ("@s", school)));
            Assert.Contains("AccessLevelDtls.aspx?ID=" + level, site.Open("/Admin/AccessLevels.aspx").Html);

            // Opening with ?ID= switches the page to editing. The check below confirms the row was
            // renamed, not duplicated.
            page = site.Open("/Admin/ManageAccessLevels.aspx?ID=" + level).Post("btnSave", new Dictionary<string, string> { ["txtlevelName"] = "حسابدار" });
            Assert.Equal("با موفقیت ذخیره شد", page.Text("lblMessage"));
            Assert.Equal("حسابدار", Value("select LevelName from AccessLevels where LevelID = @l", ("@l", level)));

            page = site.Open("/Admin/AccessLevelDtls.aspx?ID=" + level);
            // These two patterns pin the row markup that Item's regex relies on: a hidden value,
            // then the item's title cell.
            Assert.Matches(@"value=""101"" /></td><td>گزارش دانش آموزان</td>", page.Html);
            Assert.Matches(@"value=""8"" /></td><td>8</td>", page.Html);
            // Item finds each box by its hidden item number rather than its row position, so the
            // ticks don't depend on row order. The value "on" is what a browser sends for a ticked
            // checkbox.
            page = page.Post("btnReg", new Dictionary<string, string> { [Item(page, 14)] = "on", [Item(page, 10)] = "on" });
            Assert.Equal("جزئیات سطح دسترسی با موفقیت ذخیره شد", page.Text("lblMessage"));

            page = site.Open("/Admin/CreateUser.aspx");
            string user = "clerk" + level;
            // The access-level option is chosen by its renamed text. This also shows the rename
            // reached the drop-down.
            page = page.Post("btnSave", new Dictionary<string, string> { ["ddlAccessLevel"] = Regex.Match(page.Html, @"<option value=""(\d+)"">حسابدار</option>").Groups[1].Value,
                ["txtFullName"] = "مریم", ["txtEmail"] = user + "@example.com", ["txtUserName"] = user, ["txtPass"] = "p1", ["txtConfirmPass"] = "p1" });
            Assert.Equal("کاربر با موفقیت افزوده شد", page.Text("lblMessage"));
            var clerk = new WebFormsSite();
            // The new user has only the items ticked above. One page must open at its own URL
            // while another ends at AccessDenied.
            clerk.SignInAdminAs(user, "p1");
            Assert.EndsWith("/Admin/AboutUs.aspx", clerk.Open("/Admin/AboutUs.aspx").Url);
            Assert.Contains("/Admin/AccessDenied.aspx", clerk.Open("/Admin/ContactUS.aspx").Url);
        }

        // The full id of the access item's box (the row whose hidden item number is that).
        static string Item(WebFormsSite.Page page, int item) =>
            Regex.Match(page.Html, @"id=""(\w*_chkSelect_\d+)""[^>]*>\s*<input[^>]*value=""" + item + @"""").Groups[1].Value;

        /// <summary>
        /// Each page is opened by an admin signed in with just the one number given below. Each
        /// must redirect to AccessDenied.
        /// </summary>
        [Theory]
        [InlineData("/Admin/ManageAccessLevels.aspx")]
        [InlineData("/Admin/AccessLevelDtls.aspx")]
        [InlineData("/Admin/ContactUS.aspx")]
        [InlineData("/Admin/SchoolGetways.aspx")]
        [InlineData("/Admin/GetwayProps.aspx")]
        [InlineData("/Admin/AboutUs.aspx")]
        [InlineData("/Admin/SchoolTerms.aspx")]
        public void AdminWithoutThePagesItemIsSentToAccessDenied(string path)
        {
            var site = new WebFormsSite();
            site.SignInAdmin(WebFormsSite.NewSchool(), 305);
            Assert.Contains("/Admin/AccessDenied.aspx", site.Open(path).Url);
        }

        /// <summary>
        /// Rows with Enable = 0 switch items off for one school's students or teachers. The checks
        /// cover both the redirect to AccessDenied and the in-page refusal text.
        /// </summary>
        [Fact]
        public void StudentsAndTeachersPagesTheSchoolClosedAreRefused()
        {
            Guid school = WebFormsSite.NewSchool();
            // Two student items are switched off. Attend.aspx is expected to redirect, while
            // SendMessageToStudents.aspx is expected to render a refusal message in place.
            WebFormsSite.Exec("insert into StudentAccessDtls (SchoolID, ItemID, Enable) values (@s, 9, 0), (@s, 17, 0)", ("@s", school));
            WebFormsSite.Exec("insert into TeacherAccessDtls (SchoolID, ItemID, Enable) values (@s, 4, 0)", ("@s", school));
            var student = new WebFormsSite();
            student.SignInStudent(school);
            var page = student.Open("/Students/Attend.aspx");
            Assert.Contains("/Students/AccessDenied.aspx", page.Url);
            Assert.Contains("شما به این صفحه دسترسی ندارید", page.Html);
            Assert.Contains("شما دسترسی به این امکان را ندارید", student.Open("/Students/SendMessageToStudents.aspx").Html);
            var teacher = new WebFormsSite();
            teacher.SignInTeacher(school);
            page = teacher.Open("/Teachers/StudentsScores.aspx");
            Assert.Contains("/Teachers/AccessDenied.aspx", page.Url);
            Assert.Contains("شما به این صفحه دسترسی ندارید", page.Html);
            var admin = new WebFormsSite();
            // The admin is signed in with no extra numbers. The message page must then show the
            // in-page refusal.
            admin.SignInAdmin(school);
            Assert.Contains("شما دسترسی به این امکان را ندارید", admin.Open("/Admin/SendMessageToTeachers.aspx").Html);
        }

        [Fact]
        public void AdminSavesAboutUsShownOnTheFirstPageAndTheSchoolsTerms()
        {
            Guid school = WebFormsSite.NewSchool();
            var site = new WebFormsSite();
            // The returned user name is reused below to give this admin a branch in a second
            // school.
            string username = site.SignInAdmin(school, 14, 10);
            // A fresh Guid makes the text unique, so finding it on the public first page can't
            // match another test's data.
            string text = "درباره آموزشگاه " + Guid.NewGuid();

            var page = site.Open("/Admin/AboutUs.aspx").Post("btnSave", new Dictionary<string, string> { ["editor1"] = text });
            Assert.Equal("با موفقیت ذخیره شد", page.Text("lblMessage"));
            Assert.Contains(text, site.Open("/Default.aspx").Html);

            page = site.Open("/Admin/SchoolTerms.aspx").Post("btnSave", new Dictionary<string, string> { ["editor1"] = "قوانین " + text });
            Assert.Equal("با موفقیت ذخیره شد", page.Text("lblMessage"));
            Assert.Equal("قوانین " + text, Value("select TermsText from SchoolTerms where SchoolID = @s", ("@s", school)));
            Guid other = WebFormsSite.NewSchool();
            // The Branches row adds the other school to this admin's school drop-down. This lets
            // the page switch between the two schools.
            WebFormsSite.Exec("insert into Branches (username, SchoolID) values (@u, @s)", ("@u", username), ("@s", other));
            // Posting with no button, only a changed ddlSchool, triggers the drop-down's postback.
            // The editor then reloads with that school's terms.
            page = site.Open("/Admin/SchoolTerms.aspx").Post(null, new Dictionary<string, string> { ["ddlSchool"] = school.ToString() });
            Assert.Equal("قوانین " + text, page.Text("editor1"));
            // The second school has no SchoolTerms row, so the editor must come back empty rather
            // than keep the first school's text.
            Assert.Equal("", page.Post(null, new Dictionary<string, string> { ["ddlSchool"] = other.ToString() }).Text("editor1"));
        }

        [Fact]
        public void AdminReadsAndDeletesAContactMessage()
        {
            var site = new WebFormsSite();
            site.SignInAdmin(WebFormsSite.NewSchool(), 406);
            string title = "پرسش " + Guid.NewGuid();
            // The message is seeded directly, with a unique title, so the list can be checked for
            // it and the delete confirmed by count.
            WebFormsSite.Exec("insert into Contact (Name, Email, Title, Body, MessageDate) values (N'مریم', 'm@example.com', @t, N'سلام', @d)", ("@t", title), ("@d", DateTime.Now));

            var page = site.Open("/Admin/ContactUS.aspx");
            Assert.Contains(title, page.Html);
            // Id returns the first delete link in the list. The assertion below shows which row it
            // removed.
            page.Post(Id(page, "lnkDel"));
            Assert.Equal(0, Convert.ToInt32(Value("select count(*) from Contact where Title = @t", ("@t", title))));
        }

        [Fact]
        public void AdminAddsASchoolGatewayAndSetsItsProperties()
        {
            Guid school = WebFormsSite.NewSchool();
            int kind = 1;
            // SCOPE_IDENTITY returns the new account's id. The value 1234-5678 is what the gateway
            // list must then display.
            int account = Convert.ToInt32(Value("insert into BankAccounts (SchoolID, Account_Number) values (@s, '1234-5678'); select SCOPE_IDENTITY()", ("@s", school)));
            var site = new WebFormsSite();
            site.SignInAdmin(school, 4);

            // The gateway row is read back by school, gateway kind and account. The page shows
            // only the account number, not the new row's id.
            var page = site.Open("/Admin/SchoolGetways.aspx").Post("btnReg", new Dictionary<string, string> { ["ddlGetways"] = kind.ToString(), ["ddlBankAccounts"] = account.ToString() });
            Assert.Contains("1234-5678", page.Html);
            int getId = Convert.ToInt32(Value("select ID from SchoolGetways where SchoolID = @s and GetwayID = @g and Account_Ref = @a", ("@s", school), ("@g", kind), ("@a", account)));

            page = site.Open("/Admin/GetwayProps.aspx?ID=" + getId);
            // The properties page for gateway kind 1 must show that bank's name.
            Assert.Contains("ملت", page.Html);
            // The first TextBox1 in the property list gets the value. The database check below
            // shows it is stored as the TerminalID property.
            page = page.Post("btnReg", new Dictionary<string, string> { [Id(page, "TextBox1")] = "778899" });
            Assert.Equal("ذخیره سازی انجام شد", page.Text("lblMessage"));
            Assert.Equal("778899", Value("select PropValue from GetwayProps where GetID = @g and PropName = 'TerminalID'", ("@g", getId)));

            page = site.Open("/Admin/SchoolGetways.aspx");
            // Only one gateway exists for this fresh school, so the first delete link is this one.
            page.Post(Id(page, "lnkDel"));
            Assert.Equal(0, Convert.ToInt32(Value("select count(*) from SchoolGetways where ID = @g", ("@g", getId))));
        }
    
        [Fact]
        public void AdminConfirmsAWaitingMessageAndOpensIt()
        {
            Guid school = WebFormsSite.NewSchool();
            var site = new WebFormsSite();
            site.SignInAdmin(school);
            string subject = "پیام " + Guid.NewGuid();
            // A message of type 4 with Confirmed = 0 starts out waiting. SCOPE_IDENTITY returns
            // its MessageID.
            int id = Convert.ToInt32(Value("insert into Messages (SchoolID, MessageSubject, MessageBody, MessageDate, SenderCode, RecipientCode, MessageType, Confirmed) " +
                "values (@s, @t, N'متن پیام', @d, 'T1', 'admin', 4, 0); select SCOPE_IDENTITY()", ("@s", school), ("@t", subject), ("@d", DateTime.Now)));

            // The page is reached through the link on the admin home page. If the menu lacks that
            // link, the match is empty and the test fails there.
            var page = site.Open("/Admin/" + Regex.Match(site.Open("/Admin/Default.aspx").Html, "href=\"(ConfirmMessages.aspx)\"").Groups[1].Value)
                .Post("btnReg", new Dictionary<string, string> { ["ddlSchool"] = school.ToString() });
            Assert.Contains(subject, page.Html);
            // Confirming the first listed message must flip Confirmed. Value returns the bit
            // column as a bool.
            page.Post(Id(page, "lnkConfirm"));
            Assert.Equal(true, Value("select Confirmed from Messages where MessageID = @m", ("@m", id)));

            // The same ID and type open the message, whose subject and body must match the seeded
            // row.
            page = site.Open("/Admin/ShowMessage.aspx?ID=" + id + "&TypeID=4");
            Assert.Equal(subject, page.Text("lblSubject"));
            Assert.Contains("متن پیام", page.Html);
        }

        [Fact]
        public void AdminFindsAStudentByName()
        {
            Guid school = WebFormsSite.NewSchool();
            string ncode = WebFormsSite.NewStudent(school, "pass");
            var site = new WebFormsSite();
            site.SignInAdmin(school);
            // Names go through the query string, so the Persian text is escaped with
            // Uri.EscapeDataString.
            var page = site.Open("/Admin/SearchStudent.aspx?schoolid=" + school + "&fname=" + Uri.EscapeDataString("سارا") + "&lname=" + Uri.EscapeDataString("دانش"));
            Assert.Contains(ncode, page.Html);
        }

        [Fact]
        public void TeacherSeesTheStudentsOfTheClass()
        {
            Guid school = WebFormsSite.NewSchool();
            string ncode = WebFormsSite.NewStudent(school, "pass");
            var site = new WebFormsSite();
            // SignInTeacher returns the teacher's code. Passing it to Register makes that teacher
            // the class's teacher.
            string teacher = site.SignInTeacher(school);
            int classCode = Register(school, ncode, teacher);
            Assert.Contains(ncode, site.Open("/Teachers/StudentsInClass.aspx?ClassCode=" + classCode).Html);
        }

        [Fact]
        public void StudentSeesTheClassesAttendanceAndRemainingFeeButCannotPay()
        {
            Guid school = WebFormsSite.NewSchool();
            var site = new WebFormsSite();
            string ncode = site.SignInStudent(school);
            int classCode = Register(school, ncode);
            // Session and attendance rows reuse the class code as their own keys. RegisterCode
            // classCode + 1 ties the attendance to Register's registration.
            WebFormsSite.Exec("insert into ClassSessions (SessionID, SchoolID, ClassCode, SessionNumber, DayName) values (@c, @s, @c, 1, N'شنبه')", ("@c", classCode), ("@s", school));
            WebFormsSite.Exec("insert into PresentAbsent (PACode, SchoolID, ClassCode, SessionID, RegisterCode, PresentAbsent, Description) values (@c, @s, @c, @c, @r, 1, N'دیر آمد')", ("@c", classCode), ("@s", school), ("@r", classCode + 1));

            var page = site.Open("/Students/StudentClasses.aspx");
            Assert.Contains("کلاس صبح", page.Html);

            page = site.Open("/Students/Attend.aspx");
            // Following the first attendance link must show the seeded row's description.
            page = page.Post(Id(page, "lnkAttend"));
            Assert.Contains("دیر آمد", page.Html);

            page = site.Open("/Students/RegistrationInfo.aspx?RegCode=" + (classCode + 1));
            // The page formats FinalSalary 500000 with thousands separators as 500,000. The
            // missing btnReg means the student is offered no payment button.
            Assert.Contains("500,000", page.Html);
            Assert.DoesNotContain("btnReg", page.Html);

            page = site.Open("/Students/StudentClasses.aspx");
            page.Post(Id(page, "lnkDel"));
            // Register made one registration for this school, so deleting the first listed class
            // must leave none.
            Assert.Equal(0, Convert.ToInt32(Value("select count(*) from Registration where SchoolID = @s", ("@s", school))));
        }
    
        [Theory]
        [InlineData("Teachers")]
        [InlineData("Students")]
        public void PasswordChangesOnlyWhenBothEntriesMatch(string folder)
        {
            Guid school = WebFormsSite.NewSchool();
            var site = new WebFormsSite();
            // The ternary picks the sign-in that matches the folder under test. The returned code
            // identifies the row whose Password is read back.
            string code = folder == "Teachers" ? site.SignInTeacher(school) : site.SignInStudent(school);
            string sql = folder == "Teachers" ? "select Password from Teachers where TeacherCode = @c" : "select Password from Students where NCode = @c";

            // The two entries differ, so the change must be refused and the stored password stay
            // "pass".
            var page = site.Open("/" + folder + "/ChangePassword.aspx").Post("Button3", new Dictionary<string, string> { ["TextBox1"] = "new1", ["TextBox2"] = "new2" });
            Assert.Contains("رمز و تکرار آن همخوانی ندارد", page.Html);
            Assert.Equal("pass", Value(sql, ("@c", code)));

            // Both entries now match, and the stored password must become "new1".
            page = site.Open("/" + folder + "/ChangePassword.aspx").Post("Button3", new Dictionary<string, string> { ["TextBox1"] = "new1", ["TextBox2"] = "new1" });
            Assert.Contains("تغییر رمز با موفقیت انجام شد", page.Html);
            Assert.Equal("new1", Value(sql, ("@c", code)));
        }
    
        [Fact]
        public void AdminBuildsAPollForAClassAndTheStudentAnswersItOnce()
        {
            Guid school = WebFormsSite.NewSchool();
            var student = new WebFormsSite();
            string ncode = student.SignInStudent(school);
            int classCode = Register(school, ncode);
            var admin = new WebFormsSite();
            // Only the admin session is signed in with extra numbers. The anonymous sessions below
            // must not be able to write.
            admin.SignInAdmin(school, 501, 502);
            string name = "نظرسنجی " + Guid.NewGuid();
            // A fresh session with no sign-in calls the save endpoint directly. The check below
            // shows no poll was created.
            new WebFormsSite().Open("/Admin/RegPoll.aspx?id=0&action=reg&io=true&ispub=false&schlid=" + school + "&txt=" + Uri.EscapeDataString(name));
            Assert.Null(Value("select QuestionGroup_ID from Por_QuestionGroup where QuestionGroup_Name = @n", ("@n", name)));

            // The poll page is reached through the menu link, then its school form is submitted
            // before polls can be added.
            var polls = admin.Open("/Admin/" + Regex.Match(admin.Open("/Admin/Default.aspx").Html, "href=\"(DataPolls.aspx)\"").Groups[1].Value).Submit("school");
            polls = polls.Submit("new", new Dictionary<string, string> { ["txt"] = name });
            Assert.Contains(name, polls.Text("polls"));
            long poll = Convert.ToInt64(Value("select QuestionGroup_ID from Por_QuestionGroup where QuestionGroup_Name = @n", ("@n", name)));
            // Submitting the form named "poll" plus the id renames that poll. The list must show
            // the new name.
            Assert.Contains(name + " ۲", polls.Submit("poll" + poll, new Dictionary<string, string> { ["txt"] = name + " ۲" }).Text("polls"));
            var page = admin.Open("/Admin/" + Regex.Match(polls.Html, "href=\"(DataQuestion.aspx[^\"]*)\"").Groups[1].Value);
            page = page.Submit("new", new Dictionary<string, string> { ["txt"] = "کلاس خوب بود؟" });
            Assert.Contains("کلاس خوب بود؟", page.Text("questions"));
            // The question is found by its poll and type 1. The options and the answer check use
            // this id.
            long question = Convert.ToInt64(Value("select Question_ID from Por_Question where Question_QuestionGroup_Ref = @p and Question_QuestionType = 1", ("@p", poll)));
            var questions = page;
            page = admin.Open("/Admin/" + Regex.Match(page.Html, "href=\"(QuestionOption.aspx[^\"]*)\"").Groups[1].Value).Submit("new", new Dictionary<string, string> { ["txt"] = "بله" });
            Assert.Contains("بله", page.Text("options"));
            long option = Convert.ToInt64(Value("select QuestionOption_ID from Por_QuestionOption where QuestionOption_Question_Ref = @q", ("@q", question)));
            // An unsigned-in assignment is refused, so the assignment table still holds nothing
            // for the poll.
            new WebFormsSite().Open("/Admin/AssignPoll.aspx?sid=" + school + "&pid=" + poll + "&clsList=" + classCode);
            Assert.Null(Value("select PollClassAssign_ID from Por_PollClassAssign where PollClassAssign_Poll_Ref = @p", ("@p", poll)));
            // The signed-in admin picks the class and forces the assignment. The message reports
            // the number of classes assigned, 1 here.
            page = admin.Open("/Admin/PollClasses.aspx").Post("btnReg").Submit("assign", new Dictionary<string, string> { ["clsList"] = classCode.ToString(), ["frcReg"] = "true" });
            Assert.Equal("نظرسنجی به 1 تخصیص داده شد", page.Text("msg"));
            Assert.Contains(name, admin.Open("/Admin/ClassPoll.aspx?cid=" + classCode + "&sid=" + school).Html);
            // The delete link's href is HTML-encoded in the markup (&amp;), so it is decoded
            // before opening. A poll already assigned must refuse deletion.
            Assert.Equal("این نظرسنجی استفاده شده است", admin.Open("/Admin/" + System.Net.WebUtility.HtmlDecode(Regex.Match(polls.Html, "href=\"(RegPoll.aspx\\?action=del[^\"]*)\"").Groups[1].Value)).Text("msg"));

            long assign = Convert.ToInt64(Value("select PollClassAssign_ID from Por_PollClassAssign where PollClassAssign_Poll_Ref = @p", ("@p", poll)));
            var other = new WebFormsSite();
            string otherNcode = other.SignInStudent(school);
            // This second student isn't registered in the class, so the questions are hidden. The
            // post below must store no answer.
            page = other.Open("/Students/Poll.aspx?ID=" + assign);
            Assert.DoesNotContain("کلاس خوب بود؟", page.Html);
            page.Post("btnReg");
            Assert.Null(Value("select PollAnswer_ID from Por_PollAnswer where PollAnswer_NCode = @n", ("@n", otherNcode)));
            page = student.Open("/Students/Poll.aspx?ID=" + assign);
            Assert.Contains("کلاس خوب بود؟", page.Html);
            // The registered student picks the seeded option in the radio list. The answer row
            // must record exactly that option for the question.
            page = page.Post("btnReg", new Dictionary<string, string> { [Id(page, "rbOptionList")] = option.ToString() });
            Assert.Equal("پاسخ شما به سوالات نظرسنجی با موفقیت ذخیره شد", page.Text("lblMessage"));
            Assert.Equal(option, Convert.ToInt64(Value("select PollAnswerQuestion_QuestionOption_Ref from Por_PollAnswerQuestion where PollAnswerQuestion_Question_Ref = @q", ("@q", question))));
            // Reopening the same assignment must report that the student already took part.
            Assert.Equal("شما قبلا در این نظرسنجی شرکت نموده اید", student.Open("/Students/Poll.aspx?ID=" + assign).Text("lblMessage"));
            // The question now has an answer, so its delete link must be refused like the poll's.
            Assert.Equal("این سوال در نظرسنجی ها استفاده شده است", admin.Open("/Admin/" + System.Net.WebUtility.HtmlDecode(Regex.Match(questions.Html, "href=\"(RegQuestion.aspx\\?action=del[^\"]*)\"").Groups[1].Value)).Text("msg"));
        }
    
        [Fact]
        public void TeacherAndAdminSendMessagesThroughTheListEndpointsAndTheAdminDeletesOne()
        {
            Guid school = WebFormsSite.NewSchool();
            var admin = new WebFormsSite();
            string username = admin.SignInAdmin(school, 301);
            var teacher = new WebFormsSite();
            string code = teacher.SignInTeacher(school);
            string subject = "جلسه " + Guid.NewGuid();

            // The teacher sends to the admin's user name through the list endpoint. The page must
            // report one message sent.
            Assert.Contains("تعداد 1 پیام با موفقیت ارسال شد", teacher.Open("/Teachers/SendMessageToUsers.aspx").Submit("send", new Dictionary<string, string> { ["Recipients"] = username, ["Subject"] = subject, ["Message"] = "x" }).Html);
            // The admin sends through query-string parameters alone, to the teacher code. Together
            // the two sends give the count of 2 below.
            Assert.Contains("تعداد 1 پیام با موفقیت ارسال شد", admin.Open("/Admin/SendMessageToTeachers2.aspx?SchoolID=" + school + "&Recipients=" + code + "&Subject=" + Uri.EscapeDataString(subject) + "&Message=x").Html);
            Assert.Equal(2, Convert.ToInt32(Value("select count(*) from Messages where MessageSubject = @t and MessageType = 4", ("@t", subject))));
            // Without a session, the endpoint must ask for a fresh sign-in rather than send.
            Assert.Contains("لطفا مجدد وارد سامانه شوید", new WebFormsSite().Open("/Admin/SendMessageToTeachers2.aspx?Recipients=x").Html);

            int id = Convert.ToInt32(Value("select MessageID from Messages where MessageSubject = @t and RecipientCode = @u", ("@t", subject), ("@u", username)));
            var inbox = admin.Open("/Admin/" + System.Net.WebUtility.HtmlDecode(Regex.Match(admin.Open("/Admin/Default.aspx").Html, "href=\"(Inbox2.aspx[^\"]*)\"").Groups[1].Value));
            // The inbox link whose text is the subject leads to the message, whose body element
            // holds "x".
            Assert.Equal("x", admin.Open("/Admin/" + System.Net.WebUtility.HtmlDecode(Regex.Match(inbox.Html, "href='(Message.aspx[^']*)'>" + subject).Groups[1].Value)).Text("body"));
            // The same delete URL without a session must leave Deleted false. The admin's request
            // then sets it and redirects to the ReturnURL.
            new WebFormsSite().Open("/Admin/DeleteMessages.aspx?sent=0&IDList=" + id + "&ReturnURL=" + Uri.EscapeDataString("/Admin/Default.aspx"));
            Assert.Equal(false, Value("select Deleted from Messages where MessageID = @m", ("@m", id)));
            var page = admin.Open("/Admin/DeleteMessages.aspx?sent=0&IDList=" + id + "&ReturnURL=" + Uri.EscapeDataString("/Admin/Default.aspx"));
            Assert.EndsWith("/Admin/Default.aspx", page.Url);
            Assert.Equal(true, Value("select Deleted from Messages where MessageID = @m", ("@m", id)));
        }

        [Fact]
        public void TheClassesOfATermShowToTheAdminAndToTheStudentsMessagePage()
        {
            Guid school = WebFormsSite.NewSchool();
            var student = new WebFormsSite();
            string ncode = student.SignInStudent(school);
            int classCode = Register(school, ncode);
            var admin = new WebFormsSite();
            admin.SignInAdmin(school);
            // Register used the class code as the term code, so termcode=classCode lists this
            // term. An unsigned-in session must not see it.
            Assert.Contains("ترم پاییز", admin.Open("/Admin/ClassInTerm.aspx?teachercode=&schoolid=" + school + "&termcode=" + classCode).Html);
            Assert.DoesNotContain("ترم پاییز", new WebFormsSite().Open("/Admin/ClassInTerm.aspx?teachercode=&schoolid=" + school + "&termcode=" + classCode).Html);
            // The student's message page lists the class code in a table cell.
            Assert.Contains("<td>" + classCode + "</td>", student.Open("/Students/SendMessageToStudents.aspx").Html);
        }

        [Fact]
        public void GuestSeesTheRegistrationResultAndTheCaptchaImageIsDrawn()
        {
            Guid school = WebFormsSite.NewSchool();
            var guest = new WebFormsSite();
            // Choosing the school on the first page starts the guest session the Guest pages use.
            guest.Open("/Default.aspx").Post("btnGuest", new Dictionary<string, string> { ["ddlSchool"] = school.ToString() });
            // With these query values, the page must show both the file-created message and the
            // class-registration-failed message.
            var page = guest.Open("/Guest/RegNotify.aspx?st=0&reg=1");
            Assert.Contains("تشکیل پرونده شما با موفقیت انجام شد", page.Html);
            Assert.Contains("ثبت نام شما در دوره و کلاس انتخابی به علت بروز خطا انجام نشد", page.Html);
            // "WRONG" can't match the drawn captcha, so the contact form must be refused.
            Assert.Contains("متن تصویر اشتباه است", guest.Open("/Default.aspx").Post("btnSendContact", new Dictionary<string, string> {
                ["txtName"] = "مریم", ["txtEmail"] = "m@example.com", ["txtPhone"] = "021", ["txtTitle"] = "سلام", ["txtBody"] = "متن", ["txtCaptcha"] = "WRONG" }).Html);
            Assert.Equal(System.Net.HttpStatusCode.OK, guest.Open("/CImage.aspx").Status);
        }
    
        [Fact]
        public void StudentsOnlinePaymentsWaitForTheActivationCode()
        {
            Guid school = WebFormsSite.NewSchool();
            var site = new WebFormsSite();
            string ncode = site.SignInStudent(school);
            int classCode = Register(school, ncode);
            WebFormsSite.Exec("insert into SchoolGetways (SchoolID, GetwayID, LevelGrpID) values (@s, 1, 0)", ("@s", school));
            // The due date reuses the class code as its id. The check below opens it by DueID.
            WebFormsSite.Exec("insert into PaymentDueDates (paymentDueDatesID, SchoolID, RegisterCode, amount, dueDate) values (@c, @s, @r, 200000, @d)", ("@c", classCode), ("@s", school), ("@r", classCode + 1), ("@d", DateTime.Now));

            var page = site.Open("/Students/EPayment.aspx?Reg=" + (classCode + 1));
            Assert.Contains(">ملت</option>", page.Html);
            // Pressing pay on either page must leave the student on the same page with status 200.
            // No EPayments row may be written for the school.
            page = page.Post("Button1");
            Assert.Equal(System.Net.HttpStatusCode.OK, page.Status);
            Assert.Contains("/Students/EPayment.aspx", page.Url);

            page = site.Open("/Students/EPaymentDue.aspx?DueID=" + classCode + "&Amount=200000");
            Assert.Contains(">ملت</option>", page.Html);
            page = page.Post("Button1");
            Assert.Equal(System.Net.HttpStatusCode.OK, page.Status);
            Assert.Contains("/Students/EPaymentDue.aspx", page.Url);
            Assert.Equal(0, Convert.ToInt32(Value("select count(*) from EPayments where SchoolID = @s", ("@s", school))));
        }
    
        [Fact]
        public void TeacherEntersScoresWithinTheirMaximumAndTheStudentSeesTheReportCard()
        {
            Guid school = WebFormsSite.NewSchool();
            var student = new WebFormsSite();
            string ncode = student.SignInStudent(school);
            var teacher = new WebFormsSite();
            // The teacher signed in here is the class's teacher. The second teacher below is not,
            // and must be sent to AccessDenied.
            int classCode = Register(school, ncode, teacher.SignInTeacher(school));
            WebFormsSite.Exec("insert into Exams (ExamCode, SchoolID, ExamName) values (1, @s, N'پایان ترم')", ("@s", school));
            // Score type 7 of exam 1 has MaxScore 20. Entries are checked against this limit.
            WebFormsSite.Exec("insert into ExamScores (ScoreCode, SchoolID, ExamCode, ScoreName, SumInField, Ordering, MaxScore) values (7, @s, 1, 'Speaking', 0, 1, 20)", ("@s", school));

            var other = new WebFormsSite();
            other.SignInTeacher(school);
            Assert.Contains("/Teachers/AccessDenied.aspx", other.Open("/Teachers/StudentsScores.aspx?ClassCode=" + classCode + "&TermCode=" + classCode).Url);
            var page = teacher.Open("/Teachers/StudentsScores.aspx?ClassCode=" + classCode + "&TermCode=" + classCode);
            // Saving before entering edit mode must be refused with the edit-first prompt.
            Assert.Contains("ابتدا دکمه ویرایش نمرات را بزنید", page.Post("btnReg").Html);
            page = page.Post("btnEdit");
            // 25 exceeds MaxScore 20 and is refused. Non-numeric text is refused with the same
            // message.
            Assert.Contains("سقف نمرات را رعایت نکرده اید", page.Post("btnReg", new Dictionary<string, string> { [Id(page, "txtScore")] = "25" }).Html);
            Assert.Contains("سقف نمرات را رعایت نکرده اید", page.Post("btnReg", new Dictionary<string, string> { [Id(page, "txtScore")] = "هجده" }).Html);
            page = page.Post("btnReg", new Dictionary<string, string> { [Id(page, "txtScore")] = "18" });
            Assert.Equal("نمرات با موفقیت ذخیره شد", page.Text("lblMessage"));
            // 18 is within the limit and stored. Value returns the column as a decimal, so the
            // expected value is 18m.
            Assert.Equal(18m, Value("select Score from Scores where SchoolID = @s and RegisterCode = @r and ScoreTypeCode = 7", ("@s", school), ("@r", classCode + 1)));

            // The report card takes the exam code and the registration code, classCode + 1, under
            // the name clsCode.
            page = student.Open("/Students/CustomRepCardEn.aspx?ECode=1&clsCode=" + (classCode + 1));
            Assert.Contains("Speaking", page.Html);
            Assert.Contains("ترم پاییز", page.Html);
        }
    
        [Fact]
        public void StudentPrintsTheRegistrationInvoiceWithTheClassTimesAndPayments()
        {
            Guid school = WebFormsSite.NewSchool();
            var site = new WebFormsSite();
            string ncode = site.SignInStudent(school);
            int classCode = Register(school, ncode);
            WebFormsSite.Exec("insert into ClassTimes (ClassCode, SchoolID, DayID, DayName, TimeName, RoomName) values (@c, @s, 1, N'شنبه', '10-12', N'اتاق ۳')", ("@c", classCode), ("@s", school));
            // A confirmed payment of 150000 against the 500000 fee from Register leaves 500000 −
            // 150000 = 350000. Remain must show that.
            WebFormsSite.Exec("insert into Payments (PaymentCode, SchoolID, RegisterCode, PaymentAmount, DocNumber, ConfirmPayment) values (@c, @s, @r, 150000, 'D-77', 1)", ("@c", classCode), ("@s", school), ("@r", classCode + 1));

            var page = site.Open("/Students/RegInvoice.aspx?ID=" + (classCode + 1));
            // The time and room labels wrap the seeded values in braces.
            Assert.Equal("{10-12}", page.Text("lbl1"));
            Assert.Equal("{اتاق ۳}", page.Text("lbl01"));
            Assert.Contains("D-77", page.Html);
            Assert.Equal("350000", page.Text("Remain"));
            var other = new WebFormsSite();
            other.SignInStudent(school);
            // Another student opening the same registration must not see its payment.
            Assert.DoesNotContain("D-77", other.Open("/Students/RegInvoice.aspx?ID=" + (classCode + 1)).Html);
        }

        [Fact]
        public void GuestSeesAPlacementExamsSessionsAndPicksOne()
        {
            Guid school = WebFormsSite.NewSchool();
            // Placement exam 5 in term 9 is the key pair the guest page is opened with.
            WebFormsSite.Exec("insert into PlacementExams (PlacementExamCode, SchoolID, TermCode, GroupID, ExamName, ExamCost) values (5, @s, 9, 1, N'تعیین سطح زبان', 300000)", ("@s", school));
            int session = Convert.ToInt32(Value("insert into ExamSession (SchoolID, ExamSession_PlacementExams_Ref, ExamSession_Time, ExamSession_Capacity) values (@s, 5, '9-11', 20); select SCOPE_IDENTITY()", ("@s", school)));
            var guest = new WebFormsSite();
            guest.Open("/Default.aspx").Post("btnGuest", new Dictionary<string, string> { ["ddlSchool"] = school.ToString() });

            var page = guest.Open("/Guest/RegPlacementExamWithSession.aspx?ID=5&TCode=9");
            Assert.Contains("تعیین سطح زبان", page.Html);
            Assert.Contains("9-11", page.Html);
            // Selecting the first session must lead to its registration page, addressed by the
            // session's identity.
            Assert.Contains("/Guest/RegisterExamSession.aspx?ID=" + session, page.Post(Id(page, "lnkSelect")).Url);
        }
    
        // A waiting-list prepayment order of a school's Pasargad gateway (GetwayID 7, with a merchant signing key) for a
        // guest's waiting row 31: the order number.
        static int PasargadOrder(Guid school)
        {
            // The waiting row copies the new student's StdCode and GroupID under the fixed WaitID
            // 31.
            string ncode = WebFormsSite.NewStudent(school, "pass");
            WebFormsSite.Exec("insert into WaitList (WaitID, SchoolID, StdCode, GroupID) select 31, @s, StdCode, GroupID from Students where NCode = @n", ("@s", school), ("@n", ncode));
            WebFormsSite.Exec("insert into PaymentTypes (PeymentTypeCode, SchoolID, PaymentTypeName, EPayment) values (4, @s, N'اینترنتی', 1)", ("@s", school));
            // InsertSchoolGetway returns the new gateway's id. Its property rows are expected to
            // exist already, since the updates below must each hit one.
            int getId = Convert.ToInt32(Value("select InsertSchoolGetway(@s, 7, 0)", ("@s", school)));
            string key;
            // ToXmlString(true) exports the 1024-bit key with its private parameters. The gateway
            // properties then hold a complete signing key.
            using (var rsa = new System.Security.Cryptography.RSACryptoServiceProvider(1024)) key = rsa.ToXmlString(true);
            // Each update must change exactly one row. A missing property row fails here instead
            // of surfacing later at the bank step.
            foreach (var (name, value) in new[] { ("TerminalCode", "11"), ("MerchantCode", "22"), ("PrivateKey", key) })
                Assert.Equal(1, WebFormsSite.Exec("update GetwayProps set PropValue = @v where GetID = @g and PropName = @n", ("@g", getId), ("@n", name), ("@v", value)));
            // The order pays 100000 toward WaitList row 31. Its identity is the invoice number
            // sent to the bank.
            return Convert.ToInt32(Value("insert into EPayments (SchoolID, TableName, TableKey1, Amount, GetID) values (@s, 'WaitList', '31', 100000, @g); select SCOPE_IDENTITY()", ("@s", school), ("@g", getId)));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void PasargadCallbackConfirmsAWaitingListOrderOnlyWhenTheBankPaidIt(bool paid)
        {
            Guid school = WebFormsSite.NewSchool();
            int order = PasargadOrder(school);
            var guest = new WebFormsSite();
            guest.Open("/Default.aspx").Post("btnGuest", new Dictionary<string, string> { ["ddlSchool"] = school.ToString() });
            // Adding 100000 to the order number gives an invoice the test never created. The
            // callback must report the order as incomplete.
            Assert.Equal("اطلاعات این سفارش ناقص می باشد", guest.Open("/Guest/PasargadCallBackWait.aspx?iN=" + (order + 100000) + "&iD=x&tref=x").Text("lblMessage"));

            const string Bank = "http://127.0.0.1:8090";
            // Redirects are not followed, so the bank's return response keeps its Location header
            // for the guest session to open.
            using (var bank = new System.Net.Http.HttpClient(new System.Net.Http.HttpClientHandler { AllowAutoRedirect = false }))
            {
                var form = new System.Net.Http.FormUrlEncodedContent(new Dictionary<string, string> { ["invoiceNumber"] = order.ToString(), ["amount"] = "100000",
                    ["invoiceDate"] = "1405/01/01", ["redirectAddress"] = WebFormsSite.Root + "/Guest/PasargadCallBackWait.aspx" });
                // The bank answers with a gateway page. Its form action holds the return path used
                // below.
                string gateway = bank.PostAsync(Bank + "/bank/pepSite", form).Result.Content.ReadAsStringAsync().Result;
                // Only the paid case tells the bank to mark the transaction paid before returning.
                if (paid) bank.GetAsync(Bank + "/bank/control/paid").Result.Dispose();
                var back = bank.PostAsync(Bank + Regex.Match(gateway, @"action=""(/bank/return/\d+)""").Groups[1].Value, new System.Net.Http.StringContent("")).Result.Headers.Location;
                // The callback URL comes from the bank's redirect, opened in the guest's own
                // session.
                var page = guest.Open(back.PathAndQuery);
                if (paid)
                    Assert.StartsWith("پرداخت شما با موفقيت انجام شد", page.Text("lblResult"));
                else
                    Assert.Equal("تراکنش انجام نشد", page.Text("lblMessage"));
            }
            // Both the waiting row's confirmation and the EPayments row must follow the bank's
            // answer: true when paid, false otherwise.
            Assert.Equal(paid, Value("select ConfirmPayment and isOK from WaitList where WaitID = 31 and SchoolID = @s", ("@s", school)));
            Assert.Equal(paid, Value("select Confirmed from EPayments where OrderID = @o", ("@o", order)));
        }

        [Fact]
        public void StudentPicksAClassToRegisterInWhileRegistrationIsOpen()
        {
            Guid school = WebFormsSite.NewSchool();
            var site = new WebFormsSite();
            string ncode = site.SignInStudent(school);
            int code;
            // Multiplying by 10 leaves room for code + 1 to code + 3 inside one block of ten, so
            // this test's classes share one random base.
            lock (Rnd) code = Rnd.Next(100000, 900000) * 10;
            // HighGroupID 1 matches the level group below, so the student's group can offer this
            // term's level.
            WebFormsSite.Exec("update Students set HighGroupID = 1 where NCode = @n", ("@n", ncode));
            WebFormsSite.Exec("insert into Terms (TermCode, SchoolID, TermName, IsCurrent) values (@c, @s, N'ترم بهار', 1)", ("@c", code), ("@s", school));
            WebFormsSite.Exec("insert into OpenTerms (SchoolID, TermCode, RegORExam) values (@s, @c, 0)", ("@c", code), ("@s", school));
            WebFormsSite.Exec("insert into LevelGroups (LevelGrpID, SchoolID, LevelGrpName, HighGroupID) values (@c, @s, N'انگلیسی', 1)", ("@c", code), ("@s", school));
            // The level's Salary of 800000 is the fee the steps and invoice pages must show as
            // 800,000 and 800000.
            WebFormsSite.Exec("insert into Levels (LevelID, SchoolID, LevelName, LevelGrpID, SortCode, Salary) values (@c, @s, N'سطح یک', @c, 1, 800000)", ("@c", code), ("@s", school));
            // In code order, the first class is the one registered below, the second has capacity
            // 0, and the third is open. The lnkSelect indexes below rely on this order.
            foreach (var (cls, capacity) in new[] { (code, 10), (code + 1, 0), (code + 2, 10) })
                WebFormsSite.Exec("insert into Classes (ClassCode, SchoolID, TermCode, LevelCode, ClassTitle, Capacity) values (@k, @s, @c, @c, @t, @n)",
                    ("@k", cls), ("@s", school), ("@c", code), ("@t", "کلاس " + cls), ("@n", capacity));
            // The existing registration in the first class uses RegisterCode = code. The first
            // pick must therefore be refused as already registered.
            WebFormsSite.Exec("insert into Registration (RegisterCode, SchoolID, StdCode, GroupID, ClassCode, TermCode) select @c, @s, StdCode, GroupID, @c, @c from Students where NCode = @n", ("@c", code), ("@s", school), ("@n", ncode));

            // Without a SchoolRegSettings row, online registration is reported as inactive.
            Assert.Contains("ثبت نام اینترنتی در حال حاضر غیر فعال می باشد", site.Open("/Students/Registration.aspx").Html);

            // The window runs from yesterday to tomorrow, so today falls inside it.
            WebFormsSite.Exec("insert into SchoolRegSettings (SchoolID, BeginDate, EndDate) values (@s, @b, @e)", ("@s", school), ("@b", DateTime.Today.AddDays(-1)), ("@e", DateTime.Today.AddDays(1)));
            var page = site.Open("/Students/Registration.aspx");
            Assert.Equal("ترم بهار", page.Text("lblCurrTerm"));
            Assert.Contains("کلاس " + (code + 2), page.Html);
            Assert.Equal("شما قبلا در این کلاس ثبت نام نموده اید", page.Post(Id(page, "lnkSelect", 0)).Text("lblMessage"));
            Assert.Equal("ظرفیت کلاس تکمیل شده است", page.Post(Id(page, "lnkSelect", 1)).Text("lblMessage"));
            page = page.Post(Id(page, "lnkSelect", 2));
            Assert.Contains("/Students/RegSteps.aspx?ID=" + (code + 2), page.Url);
            Assert.Equal("کلاس " + (code + 2), page.Text("lblClass"));
            Assert.Equal("800,000", page.Text("lblSalary"));

            var steps = page;
            // Filling the class between picking it and confirming must make btnReg refuse.
            // Capacity is then restored so the real confirmation can go through.
            WebFormsSite.Exec("update Classes set Capacity = 0 where SchoolID = @s and ClassCode = @c", ("@s", school), ("@c", code + 2));
            Assert.Contains("ظرفیت کلاس تکمیل شده است", steps.Post("btnReg").Html);
            WebFormsSite.Exec("update Classes set Capacity = 10 where SchoolID = @s and ClassCode = @c", ("@s", school), ("@c", code + 2));
            page = steps.Post("btnReg");
            // Posting the same steps page again after the successful confirmation must be refused
            // as a duplicate.
            Assert.Contains("شما قبلا در این کلاس ثبت نام نموده اید", steps.Post("btnReg").Html);
            int reg = Convert.ToInt32(Value("select RegisterCode from Registration where SchoolID = @s and ClassCode = @c", ("@s", school), ("@c", code + 2)));
            // The new registration is found by school and class. Its RegisterCode is negative,
            // unlike the seeded positive codes.
            Assert.True(reg < 0);
            Assert.Contains("/Students/RegistrationInfo.aspx?RegCode=" + reg, page.Url);
            // The regex reads the value attribute that comes before the txtFinalSalary id in the
            // same tag.
            Assert.Equal("800,000", Regex.Match(page.Html, @"value=""([^""]*)""[^>]*txtFinalSalary").Groups[1].Value);
            page = site.Open("/Students/" + Regex.Match(page.Html, "href='(RegInvoice.aspx[^']*)'").Groups[1].Value);
            Assert.Contains("سطح یک", page.Html);
            // No payments exist yet, so the whole 800000 remains.
            Assert.Equal("800000", page.Text("Remain"));

            // A school that keeps the sexes apart lists the student's own kind of class, whatever its cookie says.
            WebFormsSite.Exec("update SchoolRegSettings set SepSex = true where SchoolID = @s", ("@s", school));
            WebFormsSite.Exec("insert into ClassTypes (ClassTypeID, SchoolID, ClassTypeName) values (1, @s, N'پسرانه')", ("@s", school));
            // The fourth class is given class type 1, the only class type the school defines.
            WebFormsSite.Exec("insert into Classes (ClassCode, SchoolID, TermCode, LevelCode, ClassTypeID, ClassTitle, Capacity) values (@k, @s, @c, @c, 1, @t, 10)",
                ("@k", code + 3), ("@s", school), ("@c", code), ("@t", "کلاس " + (code + 3)));
            site.Cookie("StdCookie", site.Cookie("StdCookie").Replace("Sx=1", "Sx=0"));
            // With the sexes kept apart, changing Sx in the cookie must not bring the class into
            // the list.
            Assert.DoesNotContain("کلاس " + (code + 3), site.Open("/Students/Registration.aspx").Html);
        }
    }
}
