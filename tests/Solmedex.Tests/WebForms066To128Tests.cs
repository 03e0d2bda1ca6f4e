/*
 * Drives the older Web Forms pages from end to end. Each test seeds rows straight into the
 * database through WebFormsSite's static Exec and Scalar, signs a student, teacher, admin,
 * reseller or guest in on a fresh WebFormsSite, then opens and posts pages. It checks both the
 * returned HTML and the rows left behind. School builds the fixture every test starts from:
 * current term 7, and class 11 of level 5 at a fee of 1,000,000. The other helpers build on it,
 * since they refer to the codes School inserted. Each test makes its own school, and most
 * read-back queries filter by that school's ID.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

namespace Solmedex.Tests
{
    /// <summary>
    /// The older site's pages of parts 066-128 (the waiting list, reservations, registration settings, the students'
    /// summary and scores, the teachers' classes and attendance, the resellers' reports, the admin's lists), each
    /// opened and posted over HTTP as its user, through WebFormsSite.
    /// </summary>
    public class WebForms066To128Tests
    {
        /// <summary>
        /// A school with a current term (7, open for registration), high group 1, level group 3, level 5 (fee
        /// 1,000,000) and class 11 of that level in the term.
        /// </summary>
        static Guid School()
        {
            // Every row below carries this school's ID as @s, so each test's school can reuse the
            // same fixed codes 7, 1, 3, 5 and 11.
            Guid school = WebFormsSite.NewSchool();
            // The rows chain through their codes. Level 5 names level group 3, which names high
            // group 1. Class 11 points at term 7 and level 5, with group 1 and capacity 20. The
            // OpenTerms row uses RegORExam 0, the value the registration-settings page also
            // writes; the exam-settings page writes 1.
            WebFormsSite.Exec(
                "insert into Terms (TermCode, SchoolID, TermName, IsCurrent) values (7, @s, 'پاییز', true);" +
                "insert into OpenTerms (SchoolID, TermCode, RegORExam) values (@s, 7, 0);" +
                "insert into HighGroups (HighGroupID, SchoolID, HighGroupName) values (1, @s, 'زبان');" +
                "insert into LevelGroups (LevelGrpID, SchoolID, LevelGrpName, HighGroupID) values (3, @s, 'انگلیسی', 1);" +
                "insert into Levels (LevelID, SchoolID, LevelName, LevelGrpID, Salary) values (5, @s, 'سطح یک', 3, 1000000);" +
                "insert into Classes (ClassCode, SchoolID, TermCode, LevelCode, GroupID, HighGroupID, ClassTitle, Capacity) " +
                "values (11, @s, 7, 5, 1, 1, 'کلاس صبح', 20)", ("@s", school));
            return school;
        }

        /// <summary>A student of the school in high group 1, signed in; gives the national code.</summary>
        static string Student(WebFormsSite site, Guid school)
        {
            // The student is created with the password "pass" and then signed in with that same
            // password, so the two literals must change together.
            string ncode = WebFormsSite.NewStudent(school, "pass");
            // Setting HighGroupID to 1 matches the student to the fixture's high group, under
            // which level group 3 and level 5 sit.
            WebFormsSite.Exec("update Students set HighGroupID = 1 where NCode = @n", ("@n", ncode));
            // From here on, Open and Post on this site act as this student.
            site.SignInStudentAs(ncode, "pass");
            return ncode;
        }

        /// <summary>The student's registration in class 11 (fee 1,000,000); its code, as a web registration's, unique.</summary>
        static int Register(Guid school, string ncode)
        {
            // The code comes from the GetLastTableID database function for 'WRegistration'. Scalar
            // returns an object, so it is converted to int.
            int code = Convert.ToInt32(WebFormsSite.Scalar("select LastID from GetLastTableID('WRegistration')"));
            // The insert-select copies SchoolID, StdCode and GroupID from the student found by
            // national code, and fixes class 11, term 7, a fee of 1,000,000 and isOK true. If no
            // student matches, no row is inserted, but the code is still returned.
            WebFormsSite.Exec("insert into Registration (RegisterCode, SchoolID, StdCode, GroupID, ClassCode, TermCode, RegisterDate, FinalSalary, isOK) " +
                "select @r, SchoolID, StdCode, GroupID, 11, 7, now(), 1000000, true from Students where NCode = @n", ("@r", code), ("@n", ncode));
            return code;
        }

        /// <summary>
        /// Converts the query's single value to int. Tests use it both for count(*) checks and for
        /// reading one ID, code or amount back from a row.
        /// </summary>
        static int Count(string sql, params (string, object)[] parameters) => Convert.ToInt32(WebFormsSite.Scalar(sql, parameters));

        /// <summary>An open poll ("نظرسنجی پایان ترم") of the school, given to class 11: the poll's and the assignment's IDs.</summary>
        static (long, long) Poll(Guid school)
        {
            // QuestionGroup_IsOpen is set to 1, and the new poll's identity comes back through Id.
            long poll = Id("insert into Por_QuestionGroup (QuestionGroup_SchoolID, QuestionGroup_Name, QuestionGroup_IsOpen) values (@s, 'نظرسنجی پایان ترم', 1)", ("@s", school));
            // The assignment ties the poll to class 11 of the same school. The tuple holds the
            // poll first and the assignment second, and callers deconstruct it in that order.
            return (poll, Id("insert into Por_PollClassAssign (PollClassAssign_Poll_Ref, PollClassAssign_Class_Ref, PollClassAssign_SchoolID) values (@p, 11, @s)", ("@p", poll), ("@s", school)));
        }

        /// <summary>Inserts the row; its new ID.</summary>
        static long Id(string insert, params (string, object)[] parameters) => Convert.ToInt64(WebFormsSite.Scalar(insert + "; select SCOPE_IDENTITY()", parameters));

        [Fact]
        public void StudentJoinsTheWaitingListSeesTheRowAndDropsIt()
        {
            Guid school = School();
            var site = new WebFormsSite();
            Student(site, school);

            // btnReg puts the student on the waiting list for the fixture's level. The count then
            // demands exactly one row for term 7, level 5 and group 1.
            var page = site.Open("/Students/WaitList.aspx").Post("btnReg");
            Assert.Equal("پیش ثبت نام شما بطور موقت انجام شد و منتظر تایید است", page.Text("lblMessage"));
            Assert.Equal(1, Count("select count(*) from WaitList where SchoolID = @s and TermCode = 7 and LevelCode = 5 and GroupID = 1", ("@s", school)));
            Assert.Contains("سطح یک", page.Html);

            // No gateway rows are seeded for this school, and the first row's pay link answers
            // with a refusal.
            page = page.Post("ctl01_lnkPay_0");
            Assert.Contains("امکان پرداخت این پیش ثبت نام وجود ندارد", page.Html);

            // Deleting the first row leaves no waiting-list row for the school at all.
            page.Post("ctl01_lnkDel_0");
            Assert.Equal(0, Count("select count(*) from WaitList where SchoolID = @s", ("@s", school)));
        }

        [Fact]
        public void StudentReservesTheLevelOfTheLink()
        {
            Guid school = School();
            var site = new WebFormsSite();
            Student(site, school);

            // The query string carries term 7, level group 3 and level 5. The page shows that
            // level's name before anything is posted.
            var page = site.Open("/Students/Reserve.aspx?tcode=7&lgp=3&lid=5");
            Assert.Equal("سطح یک", page.Text("lblLevelName"));
            page = page.Post("btnReg");
            Assert.Equal("پیش ثبت نام شما بطور موقت انجام شد و منتظر تایید است", page.Text("lblMessage"));
            Assert.Equal(1, Count("select count(*) from WaitList where SchoolID = @s and LevelCode = 5", ("@s", school)));
        }

        [Fact]
        public void StudentSummaryShowsRegistrationsPaymentsAndWaitingList()
        {
            Guid school = School();
            var site = new WebFormsSite();
            string ncode = Student(site, school);
            int registration = Register(school, ncode);
            // A confirmed web payment of 250,000 is booked against the registration. Payment code
            // 31 is fixed, and the other fields are copied from the student's row, as in Register.
            WebFormsSite.Exec("insert into Payments (PaymentCode, SchoolID, StdCode, GroupID, RegisterCode, PaymentAmount, PaymentDate, ConfirmPayment, FromWeb) " +
                "select 31, SchoolID, StdCode, GroupID, @r, 250000, now(), true, true from Students where NCode = @n", ("@n", ncode), ("@r", registration));
            // Joining the waiting list as well gives the summary registrations, payments and a
            // waiting-list row to show together.
            site.Open("/Students/WaitList.aspx").Post("btnReg");

            var page = site.Open("/Students/Summery.aspx");
            Assert.Contains("کلاس صبح", page.Html);
            Assert.Contains("250000", page.Html);
            // 750000 is the remaining balance: the 1,000,000 fee less the 250,000 payment.
            Assert.Contains("750000", page.Html);
            // The page must carry the error word "خطا" nowhere in its markup.
            Assert.DoesNotContain("خطا", page.Html);
        }
    
        /// <summary>
        /// Both pages share one flow. item is the access item the admin signs in with, settings is
        /// the table the dates land in, and regOrExam is the OpenTerms flag the added term must
        /// get.
        /// </summary>
        [Theory]
        [InlineData("/Admin/RegSettings.aspx", 4, "SchoolRegSettings", 0)]
        [InlineData("/Admin/ExamRegSettings.aspx", 5, "SchoolExamRegSettings", 1)]
        public void AdminSavesTheRegistrationDatesAndOpensAndClosesATerm(string path, int item, string settings, int regOrExam)
        {
            Guid school = School();
            // Removing the fixture's open term first means the add below yields exactly one row
            // and the delete leaves none.
            WebFormsSite.Exec("delete from OpenTerms where SchoolID = @s", ("@s", school));
            var site = new WebFormsSite();
            site.SignInAdmin(school, item);

            // The dates are posted in the Persian calendar. BeginDate must hold the Gregorian
            // equivalent of the first day of 1403, as asserted below.
            var page = site.Open(path).Post("btnReg", new Dictionary<string, string> { ["pdBeginDate"] = "1403/01/01", ["pdEndDate"] = "1403/12/29" });
            Assert.Equal("ذخیره شد", page.Text("lblMessage"));
            Assert.Equal(new DateTime(2024, 3, 20), (DateTime)WebFormsSite.Scalar("select BeginDate from " + settings + " where SchoolID = @s", ("@s", school)));

            // btnAddTerm opens the current term 7 with the page's own RegORExam value, and the
            // list then shows the term's name.
            page = page.Post("btnAddTerm");
            Assert.Equal(1, Count("select count(*) from OpenTerms where SchoolID = @s and TermCode = 7 and RegORExam = @r", ("@s", school), ("@r", regOrExam)));
            Assert.Contains("پاییز", page.Html);

            // The first row's delete link removes the only open term again.
            page.Post("ctl00_lnkDel_0");
            Assert.Equal(0, Count("select count(*) from OpenTerms where SchoolID = @s", ("@s", school)));
        }

        [Fact]
        public void AdminAsksForAFileTypeWithTheRegistration()
        {
            Guid school = School();
            var site = new WebFormsSite();
            site.SignInAdmin(school, 4);

            // The first row's Required link toggles file type 1. The first post adds a
            // SchoolFileTypes row and the page marks the type as required.
            var page = site.Open("/Admin/RegSettings.aspx").Post("ctl00_lnkRequired_0");
            Assert.Equal(1, Count("select count(*) from SchoolFileTypes where SchoolID = @s and FileTypeID = 1", ("@s", school)));
            Assert.Contains("کارت ملی لازم", page.Html);
            // The second post on the same link removes the row, so the school has no required file
            // type left.
            page.Post("ctl00_lnkRequired_0");
            Assert.Equal(0, Count("select count(*) from SchoolFileTypes where SchoolID = @s", ("@s", school)));
        }
    
        [Fact]
        public void AdminClosesAGuestPageAndAGuestField()
        {
            Guid school = School();
            var site = new WebFormsSite();
            site.SignInAdmin(school, 9);

            var page = site.Open("/Admin/GuestAccessDtls.aspx");
            // Unticked boxes are not sent: drop the first page's box and the phone field's.
            page.Html = Regex.Replace(page.Html, "<input[^>]*(Repeater3_ctl01_chkSelect|chkTel)[^>]*>", "");
            // The boxes left in the markup are still posted. Item 2 and the mobile field therefore
            // stay enabled, while item 1 and the phone field turn off.
            page = page.Post("btnReg");
            Assert.Equal("تغییرات با موفقیت ذخیره شد", page.Text("lblMessage"));
            Assert.False((bool)WebFormsSite.Scalar("select Enable from GuestAccessDtls where SchoolID = @s and ItemID = 1", ("@s", school)));
            Assert.True((bool)WebFormsSite.Scalar("select Enable from GuestAccessDtls where SchoolID = @s and ItemID = 2", ("@s", school)));
            Assert.False((bool)WebFormsSite.Scalar("select Tel from GuestFields where SchoolID = @s", ("@s", school)));
            Assert.True((bool)WebFormsSite.Scalar("select Mobil from GuestFields where SchoolID = @s", ("@s", school)));
        }

        [Fact]
        public void AdminTurnsADiscountKindOff()
        {
            Guid school = School();
            // One discount kind is seeded so the list has a first row to act on.
            WebFormsSite.Exec("insert into DiscountTypes (DiscountTypeCode, SchoolID, DiscountName) values (1, @s, 'خانوادگی')", ("@s", school));
            var site = new WebFormsSite();
            site.SignInAdmin(school, 4);

            // With access item 4, the admin home page must link to the discounts page.
            Assert.Contains("Discounts.aspx", site.Open("/Admin/Default.aspx").Html);
            var page = site.Open("/Admin/Discounts.aspx");
            Assert.Contains("خانوادگی", page.Html);
            // The first row's activate link flips Active. The list then shows "غیر فعال" and the
            // column reads false.
            page = page.Post("ctl00_lnkActivate_0");
            Assert.Contains("غیر فعال", page.Html);
            Assert.False((bool)WebFormsSite.Scalar("select Active from DiscountTypes where SchoolID = @s", ("@s", school)));
        }

        [Fact]
        public void AdminDeletesAnUnusedAccessLevelOnly()
        {
            Guid school = School();
            var site = new WebFormsSite();
            site.SignInAdmin(school, 1);
            // The new level gets one detail row for item 1, so a delete must remove the detail
            // rows along with the level.
            long level = Id("insert into AccessLevels (LevelName, SchoolID) values ('منشی', @s)", ("@s", school));
            WebFormsSite.Exec("insert into AccessLevelDtls (LevelID, ItemID, Enable) values (@l, 1, 1)", ("@l", level));

            var page = site.Open("/Admin/AccessLevels.aspx");
            Assert.Contains("منشی", page.Html);
            // Deleting the first row of the first repeater is refused with the message that the
            // level is given to users.
            page = page.Post("ctl00_lnkDel_0");
            Assert.Contains("این سطح دسترسی به کاربر یا کاربرانی اختصاص داده شده است", page.Html);

            // The second row, reached through the next repeater's prefix, is the new level.
            // Deleting it removes both its AccessLevels row and its AccessLevelDtls rows.
            page.Post("ctl01_lnkDel_1");
            Assert.Equal(0, Count("select count(*) from AccessLevels where LevelID = @l", ("@l", level)));
            Assert.Equal(0, Count("select count(*) from AccessLevelDtls where LevelID = @l", ("@l", level)));
        }

        [Fact]
        public void AdminGivesAUserASchoolToManageOnceAndTakesABranchAway()
        {
            Guid school = School();
            var site = new WebFormsSite();
            // SignInAdmin returns the admin's username, which the links and queries below use.
            string admin = site.SignInAdmin(school, 2);

            // The user list links each user to their branches page by username.
            Assert.Contains("Branches.aspx?username=" + admin, site.Open("/Admin/UsersList.aspx").Html);
            var page = site.Open("/Admin/Branches.aspx?username=" + admin);
            Assert.Contains(admin, page.Html);
            // The first save adds one Managers row for this admin and school.
            page = page.Post("btnSave2");
            Assert.Equal(1, Count("select count(*) from Managers where username = @u and SchoolID = @s", ("@u", admin), ("@s", school)));
            // The same save a second time is refused as a duplicate.
            page = page.Post("btnSave2");
            Assert.Contains("این آموزشگاه/شعبه قبلا اضافه شده است", page.Html);

            // Each repeater's first delete link in turn clears the user's Managers rows and
            // Branches rows.
            page = page.Post("rptrManagers_ctl00_lnkDel_0");
            Assert.Equal(0, Count("select count(*) from Managers where username = @u", ("@u", admin)));
            page.Post("rptrBranches_ctl00_lnkDel_0");
            Assert.Equal(0, Count("select count(*) from Branches where username = @u", ("@u", admin)));
        }
    
        [Fact]
        public void AdminAddsAUserWhosePasswordsMatch()
        {
            Guid school = School();
            var site = new WebFormsSite();
            string admin = site.SignInAdmin(school, 2);
            // The password and its confirmation differ on the first post. The username is built
            // from the admin's, so it stays unique for each test's school.
            var user = new Dictionary<string, string> { ["txtFullName"] = "علی", ["txtEmail"] = "a@example.com", ["txtUserName"] = "new" + admin, ["txtPass"] = "p1", ["txtConfirmPass"] = "p2" };

            var page = site.Open("/Admin/CreateUser.aspx").Post("btnSave", user);
            Assert.Equal("رمز و تکرار آن همخوانی ندارد", page.Text("lblMessage"));
            // Only the confirmation is corrected, and the repeated post creates the user.
            user["txtConfirmPass"] = "p1";
            page = page.Post("btnSave", user);
            Assert.Equal("کاربر با موفقیت افزوده شد", page.Text("lblMessage"));
            Assert.Equal("علی", WebFormsSite.Scalar("select FullName from users where username = @u and SchoolID = @s", ("@u", "new" + admin), ("@s", school)));
            // A fresh site signs in as the new user with "p1" and lands on the admin home page,
            // which shows the stored password works.
            Assert.Contains("/Admin/Default.aspx", new WebFormsSite().SignInAdminAs("new" + admin, "p1").Url);
        }

        [Fact]
        public void AdminAddsAndEditsAForcedPaymentBand()
        {
            Guid school = School();
            var site = new WebFormsSite();
            site.SignInAdmin(school, 405);

            // The add link is read from the anchor with id "add", so its query string is whatever
            // the list page emits.
            string add = Regex.Match(site.Open("/Admin/ForcePayment.aspx").Html, "id=\"add\" href=\"([^\"]*)\"").Groups[1].Value;
            // One band is posted, from 0 to 5,000,000, with 30 for registration and 10 for the
            // waiting list.
            var page = site.Open("/Admin/" + add).Post("btnSave", new Dictionary<string, string> { ["txtMinSalary"] = "0", ["txtMaxSalary"] = "5000000", ["txtRegPerc"] = "30", ["txtWaitPerc"] = "10" });
            Assert.Equal("بازه با موفقیت افزوده شد", page.Text("lblMessage"));
            // Count reads the new band's ID, found by its RegPerc of 30.
            int id = Count("select ID from ForcePayment where SchoolID = @s and RegPerc = 30", ("@s", school));

            // The edit link is single-quoted in the markup and must name the ID just read.
            string edit = Regex.Match(site.Open("/Admin/ForcePayment.aspx").Html, "href='(ManageForcePayment.aspx[^']*)'").Groups[1].Value;
            Assert.Equal("ManageForcePayment.aspx?id=" + id, edit);
            // Only the waiting-list percentage is sent as a changed field, and the row then holds
            // 20.
            page = site.Open("/Admin/" + edit).Post("btnSave", new Dictionary<string, string> { ["txtWaitPerc"] = "20" });
            Assert.Equal("بازه با موفقیت ذخیره شد", page.Text("lblMessage"));
            Assert.Equal(20, Count("select WaitPerc from ForcePayment where ID = @i", ("@i", id)));
        }
    
        [Fact]
        public void AdminCountsRegistrationsBySchoolHighGroupAndGroup()
        {
            Guid school = School();
            // The student is never signed in; only the admin uses the site.
            string ncode = WebFormsSite.NewStudent(school, "pass");
            int registration = Register(school, ncode);
            // Group 1 gets a name here so the statistic can print it.
            WebFormsSite.Exec("insert into Groups (GroupID, SchoolID, GroupName, HighGroupID) values (1, @s, 'بزرگسال', 1)", ("@s", school));
            var site = new WebFormsSite();
            site.SignInAdmin(school, 104);

            var page = site.Open("/Admin/RegisterStatistic.aspx").Post("btnReg");
            // Tags become spaces so the three counts read as plain text. The school line ends in
            // ": 1", then high group 1 by name with 1, then group 1 by name with 1; \s+ absorbs
            // whatever whitespace lies between them.
            Assert.Matches(": 1\\s+زبان: 1\\s+بزرگسال: 1", Regex.Replace(page.Html, "<[^>]+>", " "));
        }
    
        [Fact]
        public void AdminPicksAnOpenPollSetsItsClassFlagsAndCannotDropAnAnsweredOne()
        {
            Guid school = School();
            var site = new WebFormsSite();
            site.SignInAdmin(school, 1);
            var (poll, assign) = Poll(school);

            // The poll selection page lists the open poll for this school ID.
            Assert.Contains("نظرسنجی پایان ترم", site.Open("/Admin/SelectPoll.aspx?sid=" + school).Html);

            // A plain GET with action=reg stores the flags, and frcReg=true sets ForceRegister on
            // the assignment.
            site.Open("/Admin/RegClassPoll.aspx?action=reg&frcReg=true&frcRC=false&cid=11&sid=" + school + "&id=" + assign);
            Assert.True((bool)WebFormsSite.Scalar("select PollClassAssign_ForceRegister from Por_PollClassAssign where PollClassAssign_ID = @a", ("@a", assign)));

            // A single answer row on the assignment is enough to block its removal.
            WebFormsSite.Exec("insert into Por_PollAnswer (PollAnswer_PollClassAssign_Ref, PollAnswer_SchoolID, PollAnswer_NCode) values (@a, @s, '1')", ("@a", assign), ("@s", school));
            // The del action shows the refusal, and the assignment row survives.
            var page = site.Open("/Admin/RegClassPoll.aspx?action=del&cid=11&sid=" + school + "&id=" + assign);
            Assert.Contains("به این نظرسنجی پاسخ داده شده است و امکان حذف وجود ندارد", page.Html);
            Assert.Equal(1, Count("select count(*) from Por_PollClassAssign where PollClassAssign_ID = @a", ("@a", assign)));
        }
    
        [Fact]
        public void AdminFindsThePollsClassAndReadsItsVotesAndEachStudentsAnswers()
        {
            Guid school = School();
            string ncode = WebFormsSite.NewStudent(school, "pass");
            var (poll, assign) = Poll(school);
            // Question type 1 gets options and type 3 gets free text. This matches how the answers
            // below are stored: an option reference for the first, a text for the second.
            long choice = Id("insert into Por_Question (Question_QuestionGroup_Ref, Question_QuestionType, Question_Text) values (@p, 1, 'کیفیت تدریس')", ("@p", poll));
            long text = Id("insert into Por_Question (Question_QuestionGroup_Ref, Question_QuestionType, Question_Text) values (@p, 3, 'پیشنهاد')", ("@p", poll));
            long option = Id("insert into Por_QuestionOption (QuestionOption_Question_Ref, QuestionOption_Text) values (@q, 'عالی')", ("@q", choice));
            WebFormsSite.Exec("insert into Por_QuestionOption (QuestionOption_Question_Ref, QuestionOption_Text) values (@q, 'ضعیف')", ("@q", choice));
            // One answer by this student goes to the poll through the assignment. It then gets one
            // chosen option and one text line.
            long answer = Id("insert into Por_PollAnswer (PollAnswer_QustionGroup_Ref, PollAnswer_PollClassAssign_Ref, PollAnswer_SchoolID, PollAnswer_NCode, PollAnswer_Date) values (@p, @a, @s, @n, now())", ("@p", poll), ("@a", assign), ("@s", school), ("@n", ncode));
            WebFormsSite.Exec("insert into Por_PollAnswerQuestion (PollAnswerQuestion_PollAnswer_Ref, PollAnswerQuestion_Question_Ref, PollAnswerQuestion_QuestionOption_Ref) values (@x, @q, @o)", ("@x", answer), ("@q", choice), ("@o", option));
            WebFormsSite.Exec("insert into Por_PollAnswerQuestion (PollAnswerQuestion_PollAnswer_Ref, PollAnswerQuestion_Question_Ref, PollAnswerQuestion_Text) values (@x, @q, 'کلاس بیشتر')", ("@x", answer), ("@q", text));
            var site = new WebFormsSite();
            site.SignInAdmin(school, 502, 503);

            // Filtering the poll classes by this school finds exactly one class, linked as cid=11.
            var page = site.Open("/Admin/PollClasses.aspx").Post("btnReg", new Dictionary<string, string> { ["ddlSchool"] = school.ToString() });
            Assert.Equal("1", page.Text("lblCount"));
            Assert.Contains("cid=11", page.Html);

            // Whitespace is collapsed so each option reads as "option: n". The option nobody chose
            // must show zero.
            string votes = Regex.Replace(site.Open("/Admin/PollResult.aspx?ID=" + assign).Html, "\\s+", " ");
            Assert.Contains("عالی: 1", votes);
            Assert.Contains("ضعیف: 0", votes);

            // Tags become spaces and then whitespace is collapsed, so each question reads as
            // "question: answer" near the student's national code.
            string answers = Regex.Replace(Regex.Replace(site.Open("/Admin/PollResultStudents.aspx?ID=" + assign).Html, "<[^>]+>", " "), "\\s+", " ");
            Assert.Contains(ncode, answers);
            Assert.Contains("کیفیت تدریس: عالی", answers);
            Assert.Contains("پیشنهاد: کلاس بیشتر", answers);
        }
    
        [Fact]
        public void AdminMessagePaneListsTheTermsAndTeachersBehindItsAccessItem()
        {
            Guid school = School();
            WebFormsSite.NewTeacher(school, "pass");
            var site = new WebFormsSite();
            site.SignInAdmin(school, 304);

            var page = site.Open("/Admin/SendMessageToStudents.aspx?schoolid=" + school);
            // Term 7 is the current term and must be the pre-selected option.
            Assert.Contains("<option selected=\"selected\" value=\"7\">پاییز</option>", page.Html);
            Assert.Contains("علی استاد", page.Html);

            // A second admin signed in only with item 305 is shown the no-access message at the
            // same address.
            var other = new WebFormsSite();
            other.SignInAdmin(school, 305);
            Assert.Contains("شما دسترسی به این امکان را ندارید", other.Open("/Admin/SendMessageToStudents.aspx?schoolid=" + school).Html);
        }

        [Fact]
        public void AdminClearsTheSchoolLogoAndSeesTheSettings()
        {
            Guid school = School();
            // An old logo path is set first, so both the upload and the clearing visibly change
            // it.
            WebFormsSite.Exec("update Schools set Logo = 'Images/old.png' where SchoolID = @s", ("@s", school));
            var site = new WebFormsSite();
            site.SignInAdmin(school, 6, 11);

            // The expected path puts the school ID, formatted as 32 hex digits with "N", under
            // Images/.
            string logo = "Images/" + school.ToString("N") + ".png";
            // Substring(7) drops "Images/", leaving only the file name the upload carries. The
            // fields argument is null, so only the file is added to the form.
            site.Open("/Admin/ChangeLogo.aspx").Post("btnReg", null, ("FileUpload1", logo.Substring(7), new byte[] { 137, 80, 78, 71 }));
            Assert.Equal(logo, WebFormsSite.Scalar("select Logo from Schools where SchoolID = @s", ("@s", school)));
            // The uploaded file is then served back from that path.
            Assert.Equal(System.Net.HttpStatusCode.OK, site.Open("/" + logo).Status);
            // Posting again with no file clears the column and shows the saved message.
            var page = site.Open("/Admin/ChangeLogo.aspx").Post("btnReg");
            Assert.Equal("ذخیره شد", page.Text("lblMessage"));
            Assert.Equal("", WebFormsSite.Scalar("select Logo from Schools where SchoolID = @s", ("@s", school)));

            // The settings page must show the site name as a field value.
            Assert.Contains("value=\"Solmedex\"", site.Open("/Admin/Settings.aspx").Html);
        }
    
        [Fact]
        public void AdminWritesToTheStudentsOfAClassStepByStep()
        {
            Guid school = School();
            string ncode = WebFormsSite.NewStudent(school, "pass");
            int registration = Register(school, ncode);
            var site = new WebFormsSite();
            site.SignInAdmin(school, 304);

            // The wizard's first step lists the school's classes. Selecting the first class lists
            // its students by name and national code.
            var page = site.Open("/Admin/SendMsgToStudents.aspx").Post("StartNextButton");
            Assert.Contains("کلاس صبح", page.Html);
            page = page.Post("ctl00_lnkSelect_0");
            Assert.Contains("دانش " + ncode, page.Html);
            // Moving on with no student ticked stays on the step and asks for one.
            page = page.Post("StepNextButton");
            Assert.Contains("دانش آموزی انتخاب نشده است", page.Html);
            // Ticking the first student's box passes the step. Finish then sends one message of
            // type 3, addressed by national code.
            page = page.Post("StepNextButton", new Dictionary<string, string> { ["ctl01_chkSelect_0"] = "on" });
            page = page.Post("FinishButton", new Dictionary<string, string> { ["txtSubject"] = "جلسه", ["txtBody"] = "فردا کلاس نیست" });
            Assert.Equal("نعداد 1 پیام با موفقیت ارسال شد", page.Text("lblmessage"));
            Assert.Equal("فردا کلاس نیست", WebFormsSite.Scalar("select MessageBody from Messages where SchoolID = @s and RecipientNCode = @n and MessageType = 3", ("@s", school), ("@n", ncode)));
        }
    
        [Fact]
        public void TeacherSeesTheTermsClassesWithTheirTimesAndGoesToTheScores()
        {
            Guid school = School();
            var site = new WebFormsSite();
            string teacher = site.SignInTeacher(school);
            // The teacher becomes the teacher of every class of the school, which ties class 11 to
            // them.
            WebFormsSite.Exec("update Classes set TeacherCode = @t where SchoolID = @s", ("@t", teacher), ("@s", school));
            // One weekly time is seeded so the class row can show day, time and room together.
            WebFormsSite.Exec("insert into ClassTimes (ClassCode, SchoolID, DayID, DayName, TimeName, RoomName) values (11, @s, 1, 'شنبه', '10-12', 'اتاق 2')", ("@s", school));

            var page = site.Open("/Teachers/TeacherClasses.aspx");
            Assert.Contains("کلاس صبح", page.Html);
            Assert.Contains("شنبه 10-12 اتاق 2", page.Html);
            Assert.Contains("StudentsInClass.aspx?ClassCode=11", page.Html);
            // The first row's scores link redirects to the scores page for class 11 in term 7.
            Assert.EndsWith("/Teachers/StudentsScores.aspx?ClassCode=11&TermCode=7", page.Post("ctl00_lnkScores_0").Url);

            // The term page lists class, level and term names joined by " - ".
            Assert.Contains("کلاس صبح - سطح یک - پاییز", site.Open("/Teachers/TeacherClassInTerm.aspx?TermCode=7").Html);
        }

        [Fact]
        public void TeacherMarksAStudentAbsentWithANoteThenPresent()
        {
            Guid school = School();
            var site = new WebFormsSite();
            string teacher = site.SignInTeacher(school);
            WebFormsSite.Exec("update Classes set TeacherCode = @t where SchoolID = @s", ("@t", teacher), ("@s", school));
            string ncode = WebFormsSite.NewStudent(school, "pass");
            int registration = Register(school, ncode);
            // Session 41 is number 3 of class 11, and the attendance page is addressed by that ID.
            WebFormsSite.Exec("insert into ClassSessions (SessionID, SchoolID, ClassCode, SessionNumber, SessionDate) values (41, @s, 11, 3, '2026-12-12')", ("@s", school));

            var page = site.Open("/Teachers/StudentsAttend.aspx?ClassCode=11&TermCode=7&SessionID=41");
            Assert.Contains("جلسه شماره: 3", page.Html);
            // Value 2 with a note is stored for the registration under both the session ID and the
            // session number.
            page = page.Post("btnReg", new Dictionary<string, string> { ["ctl01_ddlPresentAbsent_0"] = "2", ["ctl01_txtDescription_0"] = "بیمار" });
            Assert.Equal("حضور و غیاب با موفقیت ذخیره شد", page.Text("lblMessage"));
            Assert.Equal(2, Count("select PresentAbsent from PresentAbsent where SchoolID = @s and RegisterCode = @r and SessionID = 41 and SessionNo = 3 and Description = 'بیمار'", ("@s", school), ("@r", registration)));

            // Posting value 1 afterwards updates the same row: it reads 1, and the school still
            // has a single row.
            page.Post("btnReg", new Dictionary<string, string> { ["ctl01_ddlPresentAbsent_0"] = "1" });
            Assert.Equal(1, Count("select PresentAbsent from PresentAbsent where SchoolID = @s and RegisterCode = @r", ("@s", school), ("@r", registration)));
            Assert.Equal(1, Count("select count(*) from PresentAbsent where SchoolID = @s", ("@s", school)));

            // A second teacher, who does not teach class 11, is sent to AccessDenied.
            var other = new WebFormsSite();
            other.SignInTeacher(school);
            Assert.EndsWith("/Teachers/AccessDenied.aspx", other.Open("/Teachers/StudentsAttend.aspx?ClassCode=11&TermCode=7&SessionID=41").Url);
        }
    
        [Fact]
        public void TeacherWritesToTheSchoolsManagers()
        {
            Guid school = School();
            // An admin with item 1 is made to be the message's expected recipient.
            string admin = WebFormsSite.NewAdmin(school, "pass", 1);
            var site = new WebFormsSite();
            string teacher = site.SignInTeacher(school);

            // The first step leads to the school's users. Moving on with none ticked is refused.
            var page = site.Open("/Teachers/SendMsgToUsers.aspx").Post("StartNextButton");
            page = page.Post("StepNextButton");
            Assert.Contains("گیرنده ای انتخاب نشده است", page.Html);
            // Ticking the first user and finishing sends one message of type 4 from the teacher's
            // code to that admin's username.
            page = page.Post("StepNextButton", new Dictionary<string, string> { ["ctl01_chkSelect_0"] = "on" });
            page = page.Post("FinishButton", new Dictionary<string, string> { ["txtSubject"] = "درخواست", ["txtBody"] = "کلاس جبرانی" });
            Assert.Equal("نعداد 1 پیام با موفقیت ارسال شد", page.Text("lblmessage"));
            Assert.Equal("کلاس جبرانی", WebFormsSite.Scalar("select MessageBody from Messages where SenderCode = @t and RecipientCode = @u and MessageType = 4", ("@t", teacher), ("@u", admin)));
        }

        [Fact]
        public void ATeacherAddsAClassesAttachmentFromItsRowAndDeletesIt()
        {
            Guid school = School();
            var site = new WebFormsSite();
            string teacher = site.SignInTeacher(school);
            WebFormsSite.Exec("update Classes set TeacherCode = @t where SchoolID = @s", ("@t", teacher), ("@s", school));

            var page = site.Open("/Teachers/TeacherClasses.aspx");
            // Links are read from the markup and HTML-decoded, because href values encode "&" as
            // "&amp;".
            page = site.Open("/Teachers/" + WebUtility.HtmlDecode(Regex.Match(page.Html, "href=\"(ClassAttachment.aspx[^\"]*)\"").Groups[1].Value));
            Assert.EndsWith("ClassAttachment.aspx?ClassCode=11&TermCode=7", page.Url);
            page = site.Open("/Teachers/" + WebUtility.HtmlDecode(Regex.Match(page.Html, "href=\"(DataAttachment.aspx[^\"]*)\"").Groups[1].Value));
            // Submit posts the form named "new" with a title, description, active flag and a file.
            // The page then lands on its own address with cid and sid.
            page = page.Submit("new", new Dictionary<string, string> { ["title"] = "جزوه", ["desc"] = "فصل یک", ["active"] = "true" }, ("fileUpload", "note.pdf", System.Text.Encoding.UTF8.GetBytes("%PDF-1.4")));
            Assert.EndsWith("DataAttachment.aspx?cid=11&sid=" + school, page.Url);
            Assert.Contains("فصل یک", page.Text("attachments"));
            // The link is relative ("../ClassAttachments/..."). The regex keeps the part after
            // "../" so it opens from the site root, and the body must equal the uploaded bytes.
            Assert.Equal("%PDF-1.4", site.Open("/" + Regex.Match(page.Html, "href='\\.\\./(ClassAttachments/[^']*)'").Groups[1].Value).Html);
            // Active was posted and CanDownload was not, so the row must be active, not
            // downloadable, and typed as PDF.
            long id = Convert.ToInt64(WebFormsSite.Scalar("select ClassAttachment_ID from ClassAttachment where ClassAttachment_SchoolID = @s and ClassAttachment_ClassCode = 11 and ClassAttachment_Active and not ClassAttachment_CanDownload and ClassAttachment_MimeType = 'application/pdf'", ("@s", school)));
            // With one attachment stored, the page carries exactly two required file inputs.
            Assert.Equal(2, Regex.Matches(page.Html, "<input type=\"file\" name=\"fileUpload\" required />").Count);
            // Submitting the attachment's own form replaces its description and file. The stored
            // MIME type then follows the new ".txt" file.
            page = page.Submit("attachment" + id, new Dictionary<string, string> { ["desc"] = "فصل دو" }, ("fileUpload", "note.txt", System.Text.Encoding.UTF8.GetBytes("متن")));
            Assert.Contains("فصل دو", page.Text("attachments"));
            Assert.Equal("text/plain", WebFormsSite.Scalar("select ClassAttachment_MimeType from ClassAttachment where ClassAttachment_ID = @i", ("@i", id)));

            // The delete form removes the row, leaving no attachment for the school.
            page.Submit("delete" + id);
            Assert.Equal(0, Count("select count(*) from ClassAttachment where ClassAttachment_SchoolID = @s", ("@s", school)));
        }
    
        /// <summary>A reseller (customer kind 4, password "pass") of the school's group 1, signed in at ~/Reseller/Login.aspx; its ID.</summary>
        static int Reseller(WebFormsSite site, Guid school)
        {
            // A random eight-hex-digit suffix keeps the username unique across tests.
            string username = "res" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // Kind 4 and the plain password "pass" are stored directly, and the ID comes back from
            // the same batch.
            int id = Convert.ToInt32(WebFormsSite.Scalar("insert into Grp_Customer (SchoolID, Customer_Kind, Customer_Name, Customer_Username, Customer_Password, Customer_Email) " +
                "values (@s, 4, 'نمایندگی شرق', @u, 'pass', @e); select SCOPE_IDENTITY()", ("@s", school), ("@u", username), ("@e", username + "@example.com")));
            // Group 1 is created here and related to the reseller, so a caller must not insert
            // group 1 again for the same school.
            WebFormsSite.Exec("insert into Groups (GroupID, SchoolID, GroupName, HighGroupID) values (1, @s, 'بزرگسال', 1);" +
                "insert into Grp_OrganizationGropusRel (OrganizationGropusRel_Customer_Ref, OrganizationGropusRel_Group_Ref, SchoolID) values (@c, 1, @s)", ("@s", school), ("@c", id));
            // A wrong password is refused before the real sign-in.
            Assert.Contains("ورود ناموفق! لطفا مجدد سعی نمائید", site.Open("/Reseller/Login.aspx").Post("btnStdLogin", new Dictionary<string, string> { ["txtNCode"] = username, ["txtPassword"] = "wrong" }).Html);
            var page = site.Open("/Reseller/Login.aspx").Post("btnStdLogin", new Dictionary<string, string> { ["txtNCode"] = username, ["txtPassword"] = "pass" });
            Assert.EndsWith("/Reseller/Default.aspx", page.Url);
            // Signing in again with req set returns to that address instead of the home page.
            page = site.Open("/Reseller/Login.aspx?req=/Reseller/StudentReport.aspx").Post("btnStdLogin", new Dictionary<string, string> { ["txtNCode"] = username, ["txtPassword"] = "pass" });
            Assert.EndsWith("/Reseller/StudentReport.aspx", page.Url);
            return id;
        }

        /// <summary>A student of the reseller, registered in class 11; gives the national code.</summary>
        static string ResellersStudent(Guid school, int reseller)
        {
            string ncode = WebFormsSite.NewStudent(school, "pass");
            // Agency_Ref ties the student to the reseller. A mobile number and high group 1 are
            // set as well.
            WebFormsSite.Exec("update Students set Agency_Ref = @r, HighGroupID = 1, Mobil = '09120000000' where NCode = @n", ("@r", reseller), ("@n", ncode));
            int registration = Register(school, ncode);
            // Every registration of the school gets SchlCode '12'.
            WebFormsSite.Exec("update Registration set SchlCode = '12' where SchoolID = @s", ("@s", school));
            return ncode;
        }

        [Fact]
        public void ResellerCountsFindsItsStudentsAndRegistrationsAndDropsOne()
        {
            Guid school = School();
            var site = new WebFormsSite();
            int reseller = Reseller(site, school);
            string ncode = ResellersStudent(school, reseller);
            // A second student with no reseller is added; the counts below must not include them.
            WebFormsSite.NewStudent(school, "pass");

            // The home page shows one student and one registration for the reseller.
            Assert.Contains("دانش آموزان: 1 - ثبت نام ها: 1", site.Open("/Reseller/Default.aspx").Html);

            var page = site.Open("/Reseller/StudentReport.aspx").Post("btnReg");
            // The report links the reseller's student to its registration page by national code.
            Assert.Contains("href='Registration.aspx?NCode=" + ncode + "'", page.Html);
            Assert.Equal("1", page.Text("lblCount"));

            page = site.Open("/Reseller/RegisterReport.aspx").Post("btnReg");
            Assert.Contains("کلاس صبح - سطح یک - پاییز - 1000000", page.Html);
            // Deleting the first registration leaves none for the school.
            page.Post("ctl00_lnkDel_0");
            Assert.Equal(0, Count("select count(*) from Registration where SchoolID = @s", ("@s", school)));

            // Changing only the first digit gives a different national code of the same length.
            string other = (ncode[0] == '1' ? "2" : "1") + ncode.Substring(1);   // another national code
            page = site.Open("/Reseller/AddStudent.aspx").Post("btnRegister", new Dictionary<string, string> { ["txtNCode"] = other, ["txtFName"] = "رضا", ["txtLName"] = "کریمی",
                ["txtLFName"] = "Reza", ["txtLLName"] = "Karimi", ["txtFatherName"] = "علی", ["txtShsh"] = "12", ["txtBLocation"] = "تهران", ["txtTel"] = "02112345678",
                ["txtMobil"] = "09121234567", ["txtEmail"] = other + "@example.com", ["txtAddress"] = "تهران" });
            // The success text is compared in full.
            Assert.Equal("پرونده با موفقیت تشکیل شد؛ رمز: رمزی تصادفی", page.Text("divSuccess"));
        }

        [Fact]
        public void ResellerPicksAClassForItsStudentOnlyOnce()
        {
            Guid school = School();
            var site = new WebFormsSite();
            int reseller = Reseller(site, school);
            string ncode = ResellersStudent(school, reseller);

            var page = site.Open("/Reseller/Registration.aspx?NCode=" + ncode);
            Assert.Contains("کلاس صبح", page.Html);
            // ResellersStudent already registered the student, so picking class 11 is refused.
            Assert.Contains("قبلاً ثبت نام انجام شده است", page.Post("ctl00_lnkSelect_0").Html);

            // Once the registration is deleted, the same pick goes to the steps page, which shows
            // the fee with thousands separators.
            WebFormsSite.Exec("delete from Registration where SchoolID = @s", ("@s", school));
            page = site.Open("/Reseller/Registration.aspx?NCode=" + ncode).Post("ctl00_lnkSelect_0");
            Assert.Contains("/Reseller/RegSteps.aspx?NCode=" + ncode + "&ClassCode=11", page.Url);
            Assert.Equal("1,000,000", page.Text("lblSalary"));
            page = page.Post("btnReg");
            // btnReg registers the student and redirects to the info page of the new registration.
            // The remainder is the full fee, as nothing has been paid.
            Assert.Contains("/Reseller/RegistrationInfo.aspx?RegCode=" + Count("select RegisterCode from Registration where SchoolID = @s and ClassCode = 11", ("@s", school)), page.Url);
            Assert.Contains("ثبت نام انجام شد", page.Html);
            Assert.Contains("مانده: 1000000", page.Html);
        }

        [Fact]
        public void ResellerRecordsAPaymentOfTheRegistrationAndDeletesIt()
        {
            Guid school = School();
            var site = new WebFormsSite();
            int reseller = Reseller(site, school);
            ResellersStudent(school, reseller);
            // Payment type 1 is seeded, and the recorded payment is checked to carry it.
            WebFormsSite.Exec("insert into PaymentTypes (PeymentTypeCode, SchoolID, PaymentTypeName) values (1, @s, 'نقدی')", ("@s", school));

            // RegCode is read with Count from the school's only registration.
            var page = site.Open("/Reseller/RegistrationInfo.aspx?RegCode=" + Count("select RegisterCode from Registration where SchoolID = @s", ("@s", school)));
            Assert.Contains("مانده: 1000000", page.Html);
            // A zero amount is refused with a request for the amount.
            Assert.Contains("لطفا مبلغ پرداختی را وارد نمائید", page.Post("btnReg", new Dictionary<string, string> { ["txtPayment"] = "0" }).Html);
            // 300,000 with document number 77 is then recorded.
            page = page.Post("btnReg", new Dictionary<string, string> { ["txtPayment"] = "300000", ["txtDocNumber"] = "77" });
            Assert.Equal("پرداخت ثبت شد", page.Text("lblMessage"));
            Assert.Equal(300000, Count("select PaymentAmount from Payments where SchoolID = @s and DocNumber = '77' and PeymentTypeCode = 1", ("@s", school)));
            // The invoice shows 700000 remaining: 1,000,000 less 300,000.
            Assert.Equal("700000", site.Open("/Reseller/" + WebUtility.HtmlDecode(Regex.Match(page.Html, "href=\"(RegInvoice.aspx[^\"]*)\"").Groups[1].Value)).Text("Remain"));

            // The first delete link removes the payment.
            page.Post("ctl00_lnkDel_0");
            Assert.Equal(0, Count("select count(*) from Payments where SchoolID = @s", ("@s", school)));
        }
    
        /// <summary>Exam 1 ("پایان ترم") of the school with Reading (18 of 20) and Writing (15 of 20) for the registration.</summary>
        static void Scores(Guid school, int registration) => WebFormsSite.Exec(
            "insert into Exams (ExamCode, SchoolID, ExamName) values (1, @s, 'پایان ترم');" +
            "insert into ExamScores (ScoreCode, SchoolID, ExamCode, ScoreName, MaxScore, Ordering) values (1, @s, 1, 'Reading', 20, 1), (2, @s, 1, 'Writing', 20, 2);" +
            "insert into Scores (ScoreCode, SchoolID, RegisterCode, ExamCode, ScoreTypeCode, Score) values (1, @s, @r, 1, 1, 18), (2, @s, @r, 1, 2, 15)", ("@s", school), ("@r", registration));

        /// <summary>
        /// There are three routes to one check. null means the scores list and its first row's
        /// link; the two card cases get the registration code appended after "clsCode=".
        /// </summary>
        [Theory]
        [InlineData(null)]
        [InlineData("/Students/PrintCardEn.aspx?ECode=1&st=P&clsCode=")]
        [InlineData("/Students/PrintCardEn.aspx?ECode=1&clsCode=")]
        public void StudentSeesAClassesScoresWithTheChartTable(string card)
        {
            Guid school = School();
            var site = new WebFormsSite();
            string ncode = Student(site, school);
            int registration = Register(school, ncode);
            Scores(school, registration);

            var page = card == null ? site.Open("/Students/Scores.aspx").Post("ctl00_lnkScores_0") : site.Open(card + registration);
            Assert.Contains("<td>Reading</td><td>18</td><td>20</td>", page.Html);
            // Singleline lets ".*?" cross line breaks, and the lazy match stops at the chart
            // table's own closing tag.
            string chart = Regex.Match(page.Html, "<table id=\"[^\"]*Chart1\">.*?</table>", RegexOptions.Singleline).Value;
            // The chart is rendered as a table with a header cell per series and one row per
            // score: name, score and maximum.
            Assert.Contains("<th>Series1</th><th>Series2</th>", chart);
            Assert.Contains("<tr><td>Writing</td><td>15</td><td>20</td></tr>", chart);
            if (card == null)
            {
                // Only the list route also follows the PrintCard link, which must repeat the
                // scores and the name line.
                page = site.Open("/Students/" + WebUtility.HtmlDecode(Regex.Match(page.Html, "href=\"(PrintCard.aspx[^\"]*)\"").Groups[1].Value));
                Assert.Contains("<td>Reading</td><td>18</td><td>20</td>", page.Html);
                Assert.Contains("نام: سارا دانش " + ncode + " |", page.Html);
            }
        }
    
        [Fact]
        public void StudentEditsTheProfileAndNamesAreRequired()
        {
            Guid school = School();
            var site = new WebFormsSite();
            string ncode = Student(site, school);
            // A birthday and country 1 are seeded so the profile form has values to post back.
            WebFormsSite.Exec("update Students set BirthDay = '2000-01-01' where NCode = @n; insert into Countries (CountryCode, SchoolID, CountryName) values (1, @s, 'ایران')", ("@n", ncode), ("@s", school));

            var page = site.Open("/Students/EditProfile.aspx");
            // Blanking only the last name shows the required-name error.
            Assert.Equal("خطا:نام و نام خانوادگی خالی می باشد", page.Post("btnSave", new Dictionary<string, string> { ["txtLName"] = "" }).Text("lblMessage"));
            // One query checks that a valid post stores the mobile number, last name, country and
            // average together.
            page = page.Post("btnSave", new Dictionary<string, string> { ["txtLName"] = "نو", ["txtMobil"] = "09350000000", ["txtAverage"] = "17.5", ["ddlContries"] = "1" });
            Assert.Equal("اطلاعات با موفقیت ذخیره شد", page.Text("lblMessage"));
            Assert.Equal("09350000000", WebFormsSite.Scalar("select Mobil from Students where NCode = @n and LName = 'نو' and CountryCode = 1 and Average = 17.5", ("@n", ncode)));
        }
    
        [Fact]
        public void StudentSeesCertificatesAndPlacementExams()
        {
            Guid school = School();
            var site = new WebFormsSite();
            string ncode = Student(site, school);
            int registration = Register(school, ncode);
            // The seed adds a CertificateCount on the registration, one certificate and its
            // relation numbered C-501. It also adds a placement exam in term 7 with the student
            // enrolled by national code.
            WebFormsSite.Exec("update Registration set CertificateCount = 1 where SchoolID = @s;" +
                "insert into Certificate (SchoolID, Certificate_FName) values (@s, 'گواهی پایان دوره');" +
                "insert into CertificateRegRel (CertificateRegRel_Certificate_Ref, RegisterCode, SchoolID, CertificateRegRel_Number) select Certificate_ID, @r, @s, 'C-501' from Certificate where SchoolID = @s;" +
                "insert into PlacementExams (PlacementExamCode, SchoolID, TermCode, ExamName, ExamDate, ExamCost) values (3, @s, 7, 'تعیین سطح زمستان', '2026-12-20', 500000);" +
                "insert into PExamStudents (StdCode, PlacementExamCode, SchoolID, NCode, RegisterDate, Cost, isOK) values ('x', 3, @s, @n, now(), 500000, true)", ("@s", school), ("@n", ncode), ("@r", registration));

            string certificates = site.Open("/Students/Certificates.aspx").Html;
            Assert.Contains("پاییز - سطح یک", certificates);
            Assert.Contains("C-501", certificates);
            Assert.Contains("گواهی پایان دوره", certificates);
            // The exams page is reached through the link on the student's home page, so that link
            // must exist.
            Assert.Contains("تعیین سطح زمستان", site.Open("/Students/" + Regex.Match(site.Open("/Students/Default.aspx").Html, "href=\"(StudentExams.aspx)\"").Groups[1].Value).Html);
        }
    
        [Fact]
        public void StudentSeesARegistrationsInstalmentsAndPaymentsButCannotPayOnline()
        {
            Guid school = School();
            var site = new WebFormsSite();
            string ncode = Student(site, school);
            int registration = Register(school, ncode);
            // A payment of 250,000 and one instalment of 375,000 are seeded for the registration.
            WebFormsSite.Exec("insert into Payments (PaymentCode, SchoolID, StdCode, GroupID, RegisterCode, PaymentAmount, PaymentDate, ConfirmPayment, FromWeb) select 31, SchoolID, StdCode, GroupID, @r, 250000, now(), true, true from Students where NCode = @n;" +
                "insert into PaymentDueDates (paymentDueDatesID, SchoolID, RegisterCode, StdCode, GroupID, amount, dueDate) select 51, SchoolID, @r, StdCode, GroupID, 375000, '2027-01-10' from Students where NCode = @n", ("@n", ncode), ("@r", registration));

            var page = site.Open("/Students/StudentDue.aspx").Post("ctl00_lnkPays_0");
            Assert.Contains("375000", page.Html);
            Assert.Contains("250000", page.Html);
            // The remainder is 1,000,000 less the 250,000 paid; the unpaid 375,000 instalment does
            // not reduce it.
            Assert.Equal("750,000", page.Text("lblRemain"));
            // Paying the first instalment online is refused.
            Assert.Contains("امکان پرداخت این قسط وجود ندارد", page.Post("ctl00_lnkPay_0").Html);
        }
    
        [Fact]
        public void StudentReadsAMessageFromTheInboxAndDeletesIt()
        {
            Guid school = School();
            var site = new WebFormsSite();
            string ncode = Student(site, school);
            // The message is of type 3 and addressed to the student's national code; its ID comes
            // back from the same batch.
            int message = Convert.ToInt32(WebFormsSite.Scalar("insert into Messages (SchoolID, MessageSubject, MessageBody, MessageDate, SenderCode, RecipientNCode, MessageType) " +
                "values (@s, 'کلاس فردا', 'کلاس فردا برگزار نمی شود', now(), 'admin1', @n, 3); select SCOPE_IDENTITY()", ("@s", school), ("@n", ncode)));

            var inbox = site.Open("/Students/Inbox2.aspx");
            string link = System.Text.RegularExpressions.Regex.Match(inbox.Html, "href='(Message.aspx[^']*)'").Groups[1].Value;
            // The inbox link carries ID, type 3 and sent=0, with "&" encoded as "&amp;" in the
            // markup.
            Assert.Equal("Message.aspx?ID=" + message + "&amp;TypeID=3&amp;sent=0", link);
            // A second student opens the same link. They must not see the subject, and the message
            // must stay unread.
            var other = new WebFormsSite();
            Student(other, school);
            Assert.DoesNotContain("کلاس فردا", other.Open("/Students/" + WebUtility.HtmlDecode(link)).Html);
            Assert.False((bool)WebFormsSite.Scalar("select Readed from Messages where MessageID = @m", ("@m", message)));
            // Only the owner's open shows the message and sets Readed.
            var page = site.Open("/Students/" + WebUtility.HtmlDecode(link));
            Assert.Equal("کلاس فردا", page.Text("lblSubject"));
            Assert.Contains("کلاس فردا برگزار نمی شود", page.Html);
            Assert.True((bool)WebFormsSite.Scalar("select Readed from Messages where MessageID = @m", ("@m", message)));

            // The inbox's delete link sets Deleted on the row; the row itself is kept, so the flag
            // is what gets checked.
            inbox.Post("ctl00_lnkDel_0");
            Assert.True((bool)WebFormsSite.Scalar("select Deleted from Messages where MessageID = @m", ("@m", message)));
        }

        [Fact]
        public void StudentSeesTheClassPollsAndThoseNeededToRegister()
        {
            Guid school = School();
            var site = new WebFormsSite();
            string ncode = Student(site, school);
            int registration = Register(school, ncode);
            // The poll is assigned to class 11, where the student is registered.
            var (poll, assign) = Poll(school);

            Assert.Contains("Poll.aspx?ID=" + assign + "'>نظرسنجی پایان ترم", site.Open("/Students/" + Regex.Match(site.Open("/Students/Default.aspx").Html, "href=\"(Polls.aspx)\"").Groups[1].Value).Html);
            var page = site.Open("/Students/Polls.aspx?freg=1");
            // Poll leaves ForceRegister unset. With freg=1 the page shows the notice but no poll
            // link.
            Assert.Contains("جهت ثبت نام قعطی در کلاس ها و دوره های جدید می بایست در نظرسنجی های زیر شرکت نمایید", page.Html);
            Assert.DoesNotContain("Poll.aspx?ID=", page.Html);
        }
    
        [Fact]
        public void StudentSeesTheWaitingListInvoiceAndThePaymentFormChecksTheAmount()
        {
            Guid school = School();
            var site = new WebFormsSite();
            Student(site, school);
            site.Open("/Students/WaitList.aspx").Post("btnReg");
            // The new row's WaitID and WebID are read back; WebID addresses the payment page.
            int wait = Count("select WaitID from WaitList where SchoolID = @s", ("@s", school));
            string webId = WebFormsSite.Scalar("select WebID from WaitList where SchoolID = @s", ("@s", school)).ToString();

            // The invoice link must name this WaitID. Collapsing whitespace lets the term and
            // level line match as one string.
            string invoice = Regex.Replace(site.Open("/Students/" + Regex.Match(site.Open("/Students/WaitList.aspx").Html, "href='(WaitInvoice.aspx\\?ID=" + wait + ")'").Groups[1].Value).Html, "\\s+", " ");
            Assert.Contains("ترم: پاییز | سطح: سطح یک", invoice);
            Assert.Contains("شهریه: 1,000,000", invoice);

            var page = site.Open("/Students/EPaymentWait.aspx?WebID=" + webId);
            // The amount field is prefilled with the full fee.
            Assert.Contains("value=\"1000000\"", page.Html);
            // 2,000,000 exceeds the 1,000,000 fee and is refused; zero is refused with a different
            // message.
            Assert.Equal("مبلغ وارد شده بیشتر از شهریه دوره می باشد", page.Post("Button1", new Dictionary<string, string> { ["txtAmount"] = "2000000" }).Text("lblmessage"));
            Assert.Equal("لطفا مبلغ را وارد نمائید", page.Post("Button1", new Dictionary<string, string> { ["txtAmount"] = "0" }).Text("lblmessage"));
        }

        [Fact]
        public void StudentPicksAPlacementExamOnlyWhileRegistrationIsOpenAndCannotPayOnline()
        {
            Guid school = School();
            // RegORExam 1 opens term 7 for exams. The exam lies five days ahead, with capacity 10.
            WebFormsSite.Exec("insert into OpenTerms (SchoolID, TermCode, RegORExam) values (@s, 7, 1);" +
                "insert into PlacementExams (PlacementExamCode, SchoolID, TermCode, ExamName, ExamDate, ExamCost, Capacity) values (3, @s, 7, 'تعیین سطح زمستان', now() + interval '5 day', 500000, 10)", ("@s", school));
            var site = new WebFormsSite();
            string ncode = Student(site, school);
            // With no SchoolExamRegSettings row yet, the page says exam registration is off and
            // shows no date range.
            string closed = site.Open("/Students/" + Regex.Match(site.Open("/Students/Default.aspx").Html, "href=\"(PlacementRegister.aspx)\"").Groups[1].Value).Html;
            Assert.Contains("ثبت نام آزمونها در حال حاضر غیر فعال می باشد", closed);
            Assert.DoesNotContain("ثبت نام از تاریخ", closed);
            // A window that starts two days ahead still leaves registration off.
            WebFormsSite.Exec("insert into SchoolExamRegSettings (SchoolID, BeginDate, EndDate) values (@s, now() + interval '2 day', now() + interval '9 day')", ("@s", school));

            Assert.Contains("ثبت نام آزمونها در حال حاضر غیر فعال می باشد", site.Open("/Students/PlacementRegister.aspx").Html);

            // Moving the start two days back puts now inside the window, so the exam is listed as
            // open.
            WebFormsSite.Exec("update SchoolExamRegSettings set BeginDate = now() - interval '2 day' where SchoolID = @s", ("@s", school));
            var page = site.Open("/Students/PlacementRegister.aspx");
            Assert.Contains("تعیین سطح زمستان", page.Html);
            Assert.Contains("درحال ثبت نام", page.Html);
            var exam = page.Post("ctl00_lnkSelect_0");
            Assert.EndsWith("/Students/RegPlacementExam.aspx?ID=3&TCode=7", exam.Url);
            Assert.Contains("تعیین سطح زمستان", exam.Text("exam"));
            // Registering adds one PExamStudents row for the student.
            Assert.Equal("ثبت نام در آزمون با موفقیت انجام شد و منتظر تایید مدیریت می باشد", exam.Post("btnReg").Text("lblMessage"));
            Assert.Equal(1, Count("select count(*) from PExamStudents where SchoolID = @s and PlacementExamCode = 3 and NCode = @n", ("@s", school), ("@n", ncode)));

            // Once the exam has a session, the same pick goes to the session page. That page's
            // first row leads to the session's registration.
            long session = Id("insert into ExamSession (SchoolID, ExamSession_PlacementExams_Ref, ExamSession_Time, ExamSession_Capacity) values (@s, 3, '9-11', 20)", ("@s", school));
            exam = site.Open("/Students/PlacementRegister.aspx").Post("ctl00_lnkSelect_0");
            Assert.EndsWith("/Students/RegPlacementExamWithSession.aspx?ID=3&TCode=7", exam.Url);
            Assert.Contains("/Students/RegisterExamSession.aspx?ID=" + session, exam.Post("ctl01_lnkSelect_0").Url);

            // Completing the exam registration shows the 500,000 cost and refuses online payment.
            page = site.Open("/Students/CompleteExamReg.aspx?ExamCode=3&TCode=7&StdCode=x");
            Assert.Contains("value=\"500,000\"", page.Html);
            Assert.Equal("پرداخت آنلاین هزینه آزمون فعال نمی باشد", page.Post("Button1").Text("lblmessage"));
        }
    
        /// <summary>A guest of the school, as the site's start page makes one.</summary>
        static WebFormsSite Guest(Guid school)
        {
            var site = new WebFormsSite();
            // The start page's guest button is posted with the school chosen, which lands on the
            // guest home page. The returned site keeps that guest session.
            Assert.EndsWith("/Guest/Default.aspx", site.Open("/Default.aspx").Post("btnGuest", new Dictionary<string, string> { ["ddlSchool"] = school.ToString() }).Url);
            return site;
        }

        [Fact]
        public void GuestSeesOnlyTheOpenPagesAndTheNotices()
        {
            Guid school = School();
            // Disabling guest item 1 hides the waiting-list link and blocks its page, while the
            // registration button remains.
            WebFormsSite.Exec("insert into GuestAccessDtls (SchoolID, ItemID, Enable) values (@s, 1, false)", ("@s", school));
            var site = Guest(school);

            var page = site.Open("/Guest/Default.aspx");
            Assert.DoesNotContain("WaitRegistration.aspx\">لیست انتظار", page.Html);
            Assert.Contains("id=\"ctl00_ContentPlaceHolder1_btnReg\"", page.Html);
            Assert.Contains("شما به این صفحه دسترسی ندارید", site.Open("/Guest/WaitRegistration.aspx").Html);

            // st=0 and wait=1 show the file-created notice together with the waiting-list error
            // notice.
            string notice = site.Open("/Guest/Notify.aspx?st=0&wait=1").Html;
            Assert.Contains("تشکیل پرونده شما با موفقیت انجام شد", notice);
            Assert.Contains("پیش ثبت نام شما در دوره انتخابی به علت بروز خطا انجام نشد", notice);
        }

        /// <summary>
        /// No order 999999999 is seeded for the fresh school, and each such callback answers that
        /// the order's data is incomplete. The last case passes rs and au values and expects the
        /// failure text.
        /// </summary>
        [Theory]
        [InlineData("/Students/MellatCallBackWait.aspx?OrderID=999999999", "اطلاعات این سفارش ناقص می باشد")]
        [InlineData("/Students/TejaratCallBack.aspx?OrderID=999999999", "اطلاعات این سفارش ناقص می باشد")]
        [InlineData("/Students/TejaratCallBackDue.aspx?OrderID=999999999", "اطلاعات این سفارش ناقص می باشد")]
        [InlineData("/Guest/MellatCallBackWait.aspx?OrderID=999999999", "اطلاعات این سفارش ناقص می باشد")]
        [InlineData("/Guest/MellatCallbackReg.aspx?OrderID=999999999", "اطلاعات این سفارش ناقص می باشد")]
        [InlineData("/Students/CallBackWait.aspx?rs=1&au=5", "Failure!!!")]
        public void ABankCallbackRefusesAnUnknownOrderOrAFailedPayment(string callback, string refusal)
        {
            Guid school = School();
            // Guest callbacks run in a guest session; the others run for a signed-in student.
            var site = callback.StartsWith("/Guest") ? Guest(school) : new WebFormsSite();
            if (!callback.StartsWith("/Guest")) Student(site, school);
            Assert.Contains(refusal, site.Open(callback).Html);
        }

        [Fact]
        public void AnyoneChecksACertificateByNationalCodeOrNumber()
        {
            Guid school = School();
            string ncode = WebFormsSite.NewStudent(school, "pass");
            int registration = Register(school, ncode);
            // TotalScore 18.5 is set, and the certificate number is "C-" followed by the national
            // code.
            WebFormsSite.Exec("update Registration set CertificateCount = 1, TotalScore = 18.5 where RegisterCode = @r and SchoolID = @s;" +
                "insert into Certificate (SchoolID, Certificate_FName) values (@s, 'گواهی پایان دوره');" +
                "insert into CertificateRegRel (CertificateRegRel_Certificate_Ref, RegisterCode, SchoolID, CertificateRegRel_Number) select Certificate_ID, @r, @s, @c from Certificate where SchoolID = @s",
                ("@r", registration), ("@s", school), ("@c", "C-" + ncode));
            var site = new WebFormsSite();

            // Both lookups, by national code and by certificate number, must give the same result
            // text.
            foreach (string query in new[] { "ncode=" + ncode, "certcode=C-" + ncode })
            {
                string result = site.Open("/CheckCertificateResult.aspx?" + query).Html;
                Assert.Contains("پاییز - سطح یک - نمره: 18.5", result);
                Assert.Contains("گواهی پایان دوره - شماره: C-" + ncode, result);
            }

            var page = site.Open("/CheckCertificate.aspx");
            // An empty search asks for a code or number, and a wrong captcha is refused.
            Assert.Contains("لطفا کد ملی یا شماره گواهینامه را وارد نمایید", page.Post("btnFindCert").Html);
            Assert.Contains("متن تصویر اشتباه است", page.Post("btnFindCert", new Dictionary<string, string> { ["txtCertificate"] = ncode, ["txtCaptcha"] = "wrong" }).Html);
        }
    
        [Fact]
        public void GuestJoinsTheWaitingListThroughTheStepsWithAValidNationalCode()
        {
            Guid school = School();
            WebFormsSite.Exec("insert into Groups (GroupID, SchoolID, GroupName, HighGroupID) values (1, @s, 'بزرگسال', 1);" +
                "insert into SchoolRegSettings (SchoolID, BeginDate, EndDate) values (@s, now() - interval '1 day', now() + interval '9 day')", ("@s", school));
            // Builds a random national code: a first digit from 1 to 9, eight more digits, then a
            // check digit.
            var random = new Random();
            int[] digits = new int[10];
            digits[0] = random.Next(1, 10);
            for (int i = 1; i < 9; i++) digits[i] = random.Next(10);
            int sum = 0;
            // The first nine digits are weighted 10 down to 2 and summed.
            for (int i = 0; i < 9; i++) sum += digits[i] * (10 - i);
            // With r = sum mod 11, the check digit is r when r < 2, else 11 - r. For 123456789 the
            // sum is 210 and r is 1, giving 1234567891.
            digits[9] = sum % 11 < 2 ? sum % 11 : 11 - sum % 11;
            string ncode = string.Concat(digits);
            // The first posted code, 1234567890, ends in 0 where the rule above gives 1.
            var person = new Dictionary<string, string> { ["txtNCode"] = "1234567890", ["txtFName"] = "رضا", ["txtLName"] = "مهمان", ["txtFatherName"] = "علی", ["txtShsh"] = "12",
                ["txtBLocation"] = "تهران", ["txtLFName"] = "Reza", ["txtLLName"] = "Guest", ["txtEmail"] = ncode + "@example.com", ["txtTel"] = "02100000000", ["txtMobil"] = "09120000000", ["txtAddress"] = "تهران" };
            var site = Guest(school);

            var page = site.Open("/Guest/WaitRegistration.aspx").Post("StartNextButton");
            // The terms step refuses to pass until chkAccept is ticked.
            Assert.Contains("شرایط را بپذیرید", page.Post("StepNextButton").Html);
            page = page.Post("StepNextButton", new Dictionary<string, string> { ["chkAccept"] = "on" });
            // The first code is rejected, with the error shown in lblErr3.
            Assert.Equal("کد ملی وارد شده معتبر نمی باشد", page.Post("StepNextButton", person).Text("lblErr3"));
            person["txtNCode"] = ncode;
            // With the valid code the person step passes and the next step shows the fee. Finish
            // then redirects to Notify with st=0 and wait=0.
            page = page.Post("StepNextButton", person).Post("StepNextButton");
            Assert.Equal("1,000,000", page.Text("lblSalary2"));
            page = page.Post("FinishButton");
            Assert.Contains("/Guest/Notify.aspx?st=0&wait=0", page.Url);
            Assert.Contains("پیش ثبت نام شما در دوره انتخابی با موفقیت انجام شد", page.Html);
            // Joining through Students by national code proves the guest's student row was created
            // and placed on the list for level 5 in term 7.
            Assert.Equal(1, Count("select count(*) from WaitList w join Students s on s.StdCode = w.StdCode and s.SchoolID = w.SchoolID where s.NCode = @n and w.LevelCode = 5 and w.TermCode = 7", ("@n", ncode)));
        }
    
        [Fact]
        public void TheMellatCallbackConfirmsTheWaitingListPrepaymentOnlyOnceTheBankSaysPaid()
        {
            Guid school = School();
            var site = new WebFormsSite();
            Student(site, school);
            site.Open("/Students/WaitList.aspx").Post("btnReg");
            string wait = WebFormsSite.Scalar("select WaitID from WaitList where SchoolID = @s", ("@s", school)).ToString();
            // InsertSchoolGetway creates a gateway for the school, whose ID serves as @g below.
            long gateway = Convert.ToInt64(WebFormsSite.Scalar("select InsertSchoolGetway(@s, 1, 0)", ("@s", school)));
            // Each of the gateway's properties gets a value by name, and an online payment type 9
            // is added.
            WebFormsSite.Exec("update GetwayProps set PropValue = case PropName when 'TerminalID' then '1' when 'Username' then 'u' else 'p' end where GetID = @g;" +
                "insert into PaymentTypes (PeymentTypeCode, SchoolID, PaymentTypeName, EPayment) values (9, @s, 'اینترنتی', true)", ("@g", gateway), ("@s", school));
            // Insert_EPayments records a 300,000 order for the waiting-list row. It returns the
            // order ID that the bank request and the callback both use.
            string order = WebFormsSite.Scalar("select Insert_EPayments(@s, 'WaitList', @w, '', 300000, @d, null, 'پرداخت', @g)", ("@s", school), ("@w", wait), ("@d", DateTime.Now), ("@g", gateway)).ToString();
            using (var bank = new System.Net.Http.HttpClient())
            {
                string start = "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body><bpPayRequest xmlns=\"http://interfaces.core.sw.bps.com/\">" +
                    "<orderId>" + order + "</orderId><amount>300000</amount><callBackUrl>x</callBackUrl></bpPayRequest></soap:Body></soap:Envelope>";
                string answer = bank.PostAsync("http://127.0.0.1:8090/bank/mellat", new System.Net.Http.StringContent(start, System.Text.Encoding.UTF8, "text/xml")).Result.Content.ReadAsStringAsync().Result;
                // The reply's return element holds "0," followed by the token.
                string token = Regex.Match(answer, "<return>0,(\\w+)</return>").Groups[1].Value;
                // The callback names the same order in OrderID and SaleOrderId, with ResCode 0 and
                // sale reference 123456.
                string callback = "/Students/MellatCallBackWait.aspx?ResCode=0&RefId=x&OrderID=" + order + "&SaleOrderId=" + order + "&SaleReferenceId=123456";

                // Before the token is marked paid, the callback must not confirm, and
                // ConfirmPayment stays false.
                Assert.DoesNotContain("پرداخت شما با موفقيت انجام شد", site.Open(callback).Html);
                Assert.False((bool)WebFormsSite.Scalar("select ConfirmPayment from WaitList where SchoolID = @s", ("@s", school)));

                // The control address marks the token paid, and the same callback then confirms.
                bank.GetStringAsync("http://127.0.0.1:8090/bank/control/paid?token=" + token).Wait();
                Assert.Contains("پرداخت شما با موفقيت انجام شد", site.Open(callback).Html);

                // The guest's page confirms the order the bank verified, not another one named in its address.
                string other = WebFormsSite.Scalar("select Insert_EPayments(@s, 'WaitList', @w, '', 900000, @d, null, 'پرداخت', @g)", ("@s", school), ("@w", wait), ("@d", DateTime.Now), ("@g", gateway)).ToString();
                // Only OrderID is swapped to the 900,000 order; SaleOrderId still names the paid
                // one. The swapped order must stay unconfirmed.
                Assert.DoesNotContain("پرداخت شما با موفقيت انجام شد", Guest(school).Open(callback.Replace("/Students/", "/Guest/").Replace("OrderID=" + order, "OrderID=" + other)).Html);
                Assert.False((bool)WebFormsSite.Scalar("select Confirmed from EPayments where OrderID = @o", ("@o", Convert.ToInt32(other))));
            }
            // In the end the waiting-list row holds the 300,000 amount, is confirmed and OK, and
            // carries the sale reference 123456.
            Assert.Equal(300000, Count("select PaymentAmount from WaitList where SchoolID = @s and ConfirmPayment and isOK and ReferenceBank = '123456'", ("@s", school)));
        }
    }
}
