/*
 * Drives the older WebForms site's pages over HTTP as admins, teachers, students and guests, and
 * checks both what the pages render and the rows they leave. Each test makes a fresh school with
 * WebFormsSite.NewSchool and seeds that school's rows straight into the database through
 * WebFormsSite.Exec and Scalar, scoping every query by the school's Guid. The helpers
 * SchoolWithAClass, Registered and NewCallbackSchool lay down fixed codes (class 71, term 3,
 * session 9, registrations -900005 and -900009) that later URLs and queries name. Each
 * WebFormsSite instance is used as one user's session, so a second user or a visitor gets its own
 * instance. The bank callback tests also call a bank service directly to start a payment and mark
 * it paid.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Solmedex.Tests
{
    /// <summary>The older site's pages of parts 002-060, over HTTP as their users run them.</summary>
    public class WebForms002To060Tests
    {
        static object Scalar(string sql, Guid school, params (string, object)[] more)
        {
            var p = new List<(string, object)> { ("@s", school) };
            p.AddRange(more);
            return WebFormsSite.Scalar(sql, p.ToArray());
        }

        /// <summary>
        /// The admin made for the fresh school must appear in the users grid. Its first row's
        /// delete link, lnkDel_0, is expected to be that admin's own row, because afterwards no
        /// user with its username may remain.
        /// </summary>
        [Fact]
        public void AdminListsTheSchoolsUsersAndDeletesOne()
        {
            var site = new WebFormsSite();
            Guid school = WebFormsSite.NewSchool();
            string me = site.SignInAdmin(school, 2);
            var page = site.Open("/Admin/UsersList.aspx");
            Assert.Contains(me, page.Text("users"));
            page.Post("lnkDel_0");
            Assert.Equal(0, Convert.ToInt32(Scalar("select count(*) from users where username = @u", school, ("@u", me))));
        }

        [Fact]
        public void AdminListsAndDeletesTheLeastPaymentRows()
        {
            var site = new WebFormsSite();
            Guid school = WebFormsSite.NewSchool();
            site.SignInAdmin(school, 405);
            // Seeds one least-payment row for the school. The page must show its MaxSalary of
            // 7500000, and the first row's delete link must leave the school with no ForcePayment
            // rows at all.
            WebFormsSite.Exec("insert into ForcePayment (SchoolID, MinSalary, MaxSalary, RegPerc, WaitPerc) values (@s, 0, 7500000, 30, 10)", ("@s", school));
            var page = site.Open("/Admin/ForcePayment.aspx");
            Assert.Contains("7500000", page.Text("force"));
            page.Post("lnkDel_0");
            Assert.Equal(0, Convert.ToInt32(Scalar("select count(*) from ForcePayment where SchoolID = @s", school)));
        }

        [Fact]
        public void AdminSavesTheStudentItemsAsShown()
        {
            var site = new WebFormsSite();
            Guid school = WebFormsSite.NewSchool();
            site.SignInAdmin(school, 3);
            // Item 13 is stored disabled before the page opens, so the page shows it unticked.
            // Saving unchanged must then give 18 rows for the school, which means the save writes
            // a row for every item the page lists, and item 13 keeps the false it was shown with.
            WebFormsSite.Exec("insert into StudentAccessDtls (SchoolID, ItemID, Enable) values (@s, 13, false)", ("@s", school));
            var page = site.Open("/Admin/StudentAccessDtls.aspx").Post("btnReg");
            Assert.Equal("جزئیات سطح دسترسی با موفقیت ذخیره شد", page.Text("lblMessage"));
            Assert.Equal(18, Convert.ToInt32(Scalar("select count(*) from StudentAccessDtls where SchoolID = @s", school)));
            Assert.Equal(false, Scalar("select Enable from StudentAccessDtls where SchoolID = @s and ItemID = 13", school));
        }

        /// <summary>
        /// Gives the student with that national code a registration numbered registerCode, copying
        /// its StdCode and GroupID from Students, and then one online payment of 125000 on it dated
        /// today. EPayments.TableKey1 holds the registration code as text (for example "-900005"),
        /// and the new payment's OrderID, read back through SCOPE_IDENTITY, is returned as a
        /// string.
        /// </summary>
        static string Registered(Guid school, string ncode, int registerCode)
        {
            WebFormsSite.Exec("insert into Registration (RegisterCode, SchoolID, StdCode, GroupID) select @r, @s, StdCode, GroupID from Students where NCode = @n",
                ("@r", registerCode), ("@s", school), ("@n", ncode));
            return Convert.ToString(WebFormsSite.Scalar(
                "insert into EPayments (SchoolID, TableName, TableKey1, TableKey2, Amount, PayDate, Description, GetID) values (@s, 'Registration', @k, '', 125000, @d, 'شهریه', 0); select SCOPE_IDENTITY()",
                ("@s", school), ("@k", registerCode.ToString()), ("@d", DateTime.Today)));
        }

        [Fact]
        public void StudentAndAdminSeeTheOnlinePayments()
        {
            Guid school = WebFormsSite.NewSchool();
            var student = new WebFormsSite();
            string ncode = student.SignInStudent(school);
            // The student's payment of 125000 must show on its own online payments page.
            Registered(school, ncode, -900005);
            Assert.Contains("125000", student.Open("/Students/StudentEPayments.aspx").Text("payments"));

            var admin = new WebFormsSite();
            admin.SignInAdmin(school, 102);
            // The report is posted with ddlType 2 and a begin and end date wide enough to hold
            // today's payment. The school has this one payment only, so the count label must read
            // exactly 1 and the list must name the student's national code.
            var page = admin.Open("/Admin/OnlinePaymentsReport.aspx").Post("btnReg",
                new Dictionary<string, string> { ["ddlType"] = "2", ["pdBeginDate"] = "1300/01/01", ["pdEndDate"] = "1500/01/01" });
            Assert.Equal("1", page.Text("lblCount"));
            Assert.Contains(ncode, page.Text("payments"));
        }

        /// <summary>
        /// For an admin the message is seeded as coming from a student (SenderNCode set,
        /// MessageType 3); for a teacher it comes from admin1 (SenderCode set, MessageType 4).
        /// Either way RecipientCode is the signed-in user's own value.
        /// </summary>
        [Theory]
        [InlineData("admin")]
        [InlineData("teacher")]
        public void MessagesFromStudentsAndFromAdminsListAndDelete(string to)
        {
            var site = new WebFormsSite();
            Guid school = WebFormsSite.NewSchool();
            // SignInAdmin returns the username and SignInTeacher the teacher's code; either one
            // becomes @me, the recipient code the inbox pages match on.
            string me = to == "admin" ? site.SignInAdmin(school, 301) : site.SignInTeacher(school);
            WebFormsSite.Exec("insert into Messages (SchoolID, MessageSubject, MessageBody, MessageDate, SenderNCode, SenderCode, RecipientCode, MessageType) values (@s, 'سلام', 'متن', @d, @n, @c, @me, @t)",
                ("@s", school), ("@d", DateTime.Now), ("@n", to == "admin" ? "0012345678" : null), ("@c", to == "admin" ? null : "admin1"), ("@me", me), ("@t", to == "admin" ? 3 : 4));
            var page = site.Open(to == "admin" ? "/Admin/StudentsMessages.aspx" : "/Teachers/UsersMessages.aspx");
            Assert.Contains("سلام", page.Text("messages"));
            // Each inbox must link its row to its own view page, which differs between the admin
            // and the teacher pages.
            Assert.Contains(to == "admin" ? "StudentsMessages.aspx" : "ViewMessage.aspx?ID=", page.Html);
            // Deleting the first row must hide the message from the page, yet the row itself stays
            // in the table with Deleted set, which the final query reads.
            page = page.Post("lnkDel_0");
            Assert.DoesNotContain("سلام", page.Html);
            Assert.Equal(true, Scalar("select Deleted from Messages where SchoolID = @s", school));
        }

        [Fact]
        public void AdminFindsAStudentAndSendsHimAMessage()
        {
            var site = new WebFormsSite();
            Guid school = WebFormsSite.NewSchool();
            site.SignInAdmin(school, 304);
            string ncode = WebFormsSite.NewStudent(school, "pass");
            // The send wizard is walked step by step: a search by the new student's national code,
            // then StartNextButton to list the matches.
            var page = site.Open("/Admin/SendMsgToStudent.aspx?typ=1").Post("btnSearch", new Dictionary<string, string> { ["txtSearch"] = ncode })
                .Post("StartNextButton");
            Assert.Contains(ncode, page.Text("students"));
            // Ticking chkSelect_0 picks the first listed student and StepNextButton moves on;
            // FinishButton sends the subject and body. The message is then found by the student's
            // national code with MessageType 3, the same type the admin-to-student message has
            // elsewhere in this file.
            page = page.Post("StepNextButton", new Dictionary<string, string> { ["chkSelect_0"] = "on" })
                .Post("FinishButton", new Dictionary<string, string> { ["txtSubject"] = "اطلاعیه", ["txtBody"] = "کلاس تعطیل است" });
            Assert.Contains("1 پیام با موفقیت ارسال شد", page.Text("errBox2"));
            Assert.Equal("اطلاعیه", Scalar("select MessageSubject from Messages where RecipientNCode = @n and MessageType = 3", school, ("@n", ncode)));
        }
    

        // A term, a level, a class (71) with its times, a session and a registered student (0099887766) of the school.
        static void SchoolWithAClass(Guid school, string teacher = null)
        {
            // Every statement gets the same two parameters, even those that don't use @t. @t
            // becomes class 71's TeacherCode, and it is the empty string when no teacher is given,
            // so the class then belongs to no signed-in teacher. The student -77 and registration
            // -900009 are what the report and attendance tests look up by national code
            // 0099887766.
            foreach (string sql in new[] {
                "insert into HighGroups values (1, @s, 'زبان')",
                "insert into Groups (GroupID, SchoolID, GroupName, HighGroupID) values (1, @s, 'بزرگسال', 1)",
                "insert into Terms (TermCode, SchoolID, TermName) values (3, @s, 'پاییز')",
                "insert into LevelGroups (LevelGrpID, SchoolID, LevelGrpName, HighGroupID) values (1, @s, 'انگلیسی', 1)",
                "insert into Levels (LevelID, SchoolID, LevelName, LevelGrpID) values (1, @s, 'مقدماتی', 1)",
                "insert into Classes (ClassCode, SchoolID, TermCode, LevelCode, GroupID, HighGroupID, TeacherCode, ClassTitle) values (71, @s, 3, 1, 1, 1, @t, 'مکالمه')",
                "insert into ClassTimes (ClassCode, SchoolID, DayID, DayName, TimeName, RoomName) values (71, @s, 1, 'شنبه', '10-12', 'اتاق 2')",
                "insert into ClassSessions (SessionID, SchoolID, ClassCode, SessionNumber, SessionDate, DayName) values (9, @s, 71, 1, '2024-03-20', 'شنبه')",
                "insert into Students (StdCode, GroupID, SchoolID, NCode, FName, LName, HighGroupID) values ('-77', 1, @s, '0099887766', 'مریم', 'یگانه', 1)",
                "insert into Registration (RegisterCode, SchoolID, StdCode, GroupID, ClassCode, TermCode) values (-900009, @s, '-77', 1, 71, 3)" })
                WebFormsSite.Exec(sql, ("@s", school), ("@t", teacher ?? ""));
        }

        [Fact]
        public void TeacherSeesTheClassTimesAndSessionsAndGoesToAttendance()
        {
            var site = new WebFormsSite();
            Guid school = WebFormsSite.NewSchool();
            // SignInTeacher runs first and its code becomes class 71's teacher, which is what lets
            // this teacher open the class's pages by ClassCode=71 and TermCode=3.
            SchoolWithAClass(school, site.SignInTeacher(school));
            // The class time row seeded for day 1 must show as its day name followed by its time
            // range.
            Assert.Contains("شنبه 10-12", site.Open("/Teachers/ClassAttachment.aspx?ClassCode=71&TermCode=3").Text("classes"));
            var page = site.Open("/Teachers/ClassSessions.aspx?ClassCode=71&TermCode=3");
            Assert.Contains("مکالمه", page.Text("classes"));
            // The first session's attend link must lead to the attendance page for session 9, the
            // one SchoolWithAClass seeds, carrying the class and term along.
            Assert.EndsWith("/Teachers/StudentsAttend.aspx?ClassCode=71&TermCode=3&SessionID=9", page.Post("lnkAttend_0").Url);
        }

        [Fact]
        public void TeacherSeesTheSchoolsManagersAndAdminTheStudentsOfAClass()
        {
            Guid school = WebFormsSite.NewSchool();
            // No teacher is passed here, so the teacher signed in below isn't the class's teacher.
            // That teacher still sees the school's managers.
            SchoolWithAClass(school);
            var admin = new WebFormsSite();
            string username = admin.SignInAdmin(school, 2);
            // The admin's page takes the school and class from the query string and must list
            // registration -900009's student by national code.
            Assert.Contains("0099887766", admin.Open("/Admin/StudentsInClass.aspx?schoolid=" + school + "&ClassCode=71").Text("students"));
            var teacher = new WebFormsSite();
            teacher.SignInTeacher(school);
            Assert.Contains(username, teacher.Open("/Teachers/SendMessageToUsers.aspx").Text("managers"));
        }

        [Fact]
        public void AttendanceReportShowsTheChosenClassAbsences()
        {
            var site = new WebFormsSite();
            Guid school = WebFormsSite.NewSchool();
            SchoolWithAClass(school);
            // One PresentAbsent row with value 2 is added for registration -900009 in session 9 of
            // class 71, and it is the only row the report can count.
            WebFormsSite.Exec("insert into PresentAbsent (PACode, SchoolID, ClassCode, SessionID, RegisterCode, PresentAbsent) values (5, @s, 71, 9, -900009, 2)", ("@s", school));
            site.SignInAdmin(school, 105);
            // Posting ddlTerms first refreshes the page for the chosen term, and the class list
            // must then hold class 71's title before the report runs.
            var page = site.Open("/Admin/AttendanceReport.aspx").Post("ddlTerms");
            Assert.Contains("مکالمه", page.Text("classes"));
            // The report is posted with class 71's radio button, absences only, and a two-day
            // range in which the session, dated 2024-03-20 by SchoolWithAClass, is expected to
            // fall. Under those filters the one seeded row must give a count of 1.
            page = page.Post("btnReg", new Dictionary<string, string> { ["rbClass_0"] = "rbClass", ["chkAbsents"] = "on", ["pdBeginDate"] = "1403/01/01", ["pdEndDate"] = "1403/01/02" });
            Assert.Equal("1", page.Text("lblCount"));
            Assert.Contains("0099887766", page.Text("attendance"));
            // A school with no grades yet opens the report too.
            var empty = new WebFormsSite();
            // This is a fresh school with nothing seeded, signed in with the same 105, so the page
            // must still render its default list entry.
            empty.SignInAdmin(WebFormsSite.NewSchool(), 105);
            Assert.Contains("همه دروس", empty.Open("/Admin/AttendanceReport.aspx").Html);
        }

        /// <summary>
        /// Each report is posted with its single filter field plus an end date of 1403/01/02. The
        /// seeded rows are dated 2024-03-20 or tied to student 0099887766, so every report must
        /// count exactly 1 and show that student, or, for polls, the poll's name. The PollReport
        /// case sends an empty begin date.
        /// </summary>
        [Theory]
        [InlineData("/Admin/StudentsReport.aspx", "students", "txtSearch", "یگانه")]
        [InlineData("/Admin/PaymentsReport.aspx", "payments", "pdBeginDate", "1403/01/01")]
        [InlineData("/Admin/ExamRegistrationReport2.aspx", "registrations", "pdBeginDate", "1403/01/01")]
        [InlineData("/Admin/WaitListReport2.aspx", "waits", "pdBeginDate", "1403/01/01")]
        [InlineData("/Admin/PollReport.aspx", "polls", "pdBeginDate", "")]
        public void ReportsCountAndListTheSchoolsRows(string path, string table, string field, string value)
        {
            var site = new WebFormsSite();
            Guid school = WebFormsSite.NewSchool();
            SchoolWithAClass(school);
            // There is one row for each report: a payment and a wait-list entry for student -77 on
            // registration -900009, a placement exam sign-up by national code, and a poll named by
            // a question group. The last statement assigns the highest QuestionGroup_ID in the
            // table, the group just inserted, to class 71.
            foreach (string sql in new[] {
                "insert into Payments (PaymentCode, SchoolID, PaymentAmount, PaymentDate, GroupID, StdCode, TermCode, RegisterCode) values (1, @s, 350000, '2024-03-20', 1, '-77', 3, -900009)",
                "insert into WaitList (WaitID, SchoolID, TermCode, StdCode, LevelCode, RegisterDate, GroupID, PaymentAmount) values (-900004, @s, 3, '-77', 1, '2024-03-20', 1, 90000)",
                "insert into PExamStudents (StdCode, PlacementExamCode, SchoolID, NCode, RegisterDate, Cost) values ('-3', 1, @s, '0099887766', '2024-03-20', 0)",
                "insert into Por_QuestionGroup (QuestionGroup_SchoolID, QuestionGroup_Name) values (@s, 'رضایت')",
                "insert into Por_PollClassAssign (PollClassAssign_Poll_Ref, PollClassAssign_Class_Ref, PollClassAssign_SchoolID) select max(QuestionGroup_ID), 71, @s from Por_QuestionGroup" })
                WebFormsSite.Exec(sql, ("@s", school));
            // These values are passed together because one admin session opens whichever of the
            // five reports the case names.
            site.SignInAdmin(school, 101, 102, 407, 402, 503);
            var page = site.Open(path).Post("btnReg", new Dictionary<string, string> { [field] = value, ["pdEndDate"] = "1403/01/02" });
            Assert.Equal("1", page.Text("lblCount"));
            Assert.Contains(table == "polls" ? "رضایت" : "0099887766", page.Text(table));
        }

        [Fact]
        public void AdminDeletesTheAnswersToAClassPoll()
        {
            var site = new WebFormsSite();
            Guid school = WebFormsSite.NewSchool();
            SchoolWithAClass(school);
            // The poll assignment's new id comes back from SCOPE_IDENTITY and is converted to long
            // so that the answer row can point at it.
            object assign = WebFormsSite.Scalar("insert into Por_PollClassAssign (PollClassAssign_Poll_Ref, PollClassAssign_Class_Ref, PollClassAssign_SchoolID) values (1, 71, @s); select SCOPE_IDENTITY()", ("@s", school));
            WebFormsSite.Exec("insert into Por_PollAnswer (PollAnswer_PollClassAssign_Ref, PollAnswer_SchoolID) values (@a, @s)", ("@a", Convert.ToInt64(assign)), ("@s", school));
            site.SignInAdmin(school, 503);
            // The report is run first, since its rows only appear after btnReg. The first row's
            // delete link must then remove every answer the school has.
            site.Open("/Admin/PollReport.aspx").Post("btnReg").Post("lnkDel_0");
            Assert.Equal(0, Convert.ToInt32(Scalar("select count(*) from Por_PollAnswer where PollAnswer_SchoolID = @s", school)));
        }

        [Fact]
        public void AdminChangesASchoolGatewaysKindAndAccount()
        {
            var site = new WebFormsSite();
            Guid school = WebFormsSite.NewSchool();
            // Two bank accounts are made for the school, and their identity values are kept to
            // compare against Account_Ref later.
            int first = Convert.ToInt32(WebFormsSite.Scalar("insert into BankAccounts (SchoolID, Account_Number) values (@s, '1111'); select SCOPE_IDENTITY()", ("@s", school)));
            int second = Convert.ToInt32(WebFormsSite.Scalar("insert into BankAccounts (SchoolID, Account_Number) values (@s, '2222'); select SCOPE_IDENTITY()", ("@s", school)));
            // There is one gateway row of kind 1 on the first account. The list page must link to
            // its edit page by that id.
            int id = Convert.ToInt32(WebFormsSite.Scalar("insert into SchoolGetways (SchoolID, GetwayID, Account_Ref, LevelGrpID) values (@s, 1, @a, 0); select SCOPE_IDENTITY()", ("@s", school), ("@a", first)));
            site.SignInAdmin(school, 4);
            Assert.Contains("EditSchoolGetway.aspx?id=" + id, site.Open("/Admin/SchoolGetways.aspx").Html);
            var page = site.Open("/Admin/EditSchoolGetway.aspx?id=" + id)
                .Post("btnReg", new Dictionary<string, string> { ["ddlGetways"] = "2", ["ddlBankAccounts"] = second.ToString() });
            Assert.Equal("درگاه با موفقیت اصلاح شد", page.Text("lblMessage"));
            // The query asks for both the id and GetwayID 2, so a row that kept kind 1 yields no
            // value and the equality fails, even if its account changed.
            Assert.Equal(second, Convert.ToInt32(Scalar("select Account_Ref from SchoolGetways where ID = @i and GetwayID = 2", school, ("@i", id))));
        }
    

        /// <summary>
        /// Each path is a bank's return page with query placeholders: {0} becomes the new order's
        /// OrderID and {1} the token of a payment the bank has marked paid. Cases with a fixed
        /// 999999 name no order the school has, and the others without {1} bring a reference the
        /// bank never issued. In every case the page must show the given refusal text and leave the
        /// order unconfirmed.
        /// </summary>
        [Theory]
        [InlineData("/Guest/SaderatCallbackReg.aspx?paymentId={0}&referenceId=77&resultCode=100", "Registration", "تراکنش مورد نظر یافت نشد")]
        [InlineData("/Guest/SaderatCallbackExam.aspx?paymentId={0}&referenceId=77&resultCode=100", "PExamStudents", "تراکنش مورد نظر یافت نشد")]
        [InlineData("/Guest/SaderatCallbackReg.aspx?paymentId={0}&referenceId={1}&resultCode=100", "Registration", "مبلغ پرداختی با مبلغ سفارش مطابقت ندارد")]
        [InlineData("/Guest/SaderatCallbackExam.aspx?paymentId={0}&referenceId={1}&resultCode=100", "PExamStudents", "مبلغ پرداختی با مبلغ سفارش مطابقت ندارد")]
        [InlineData("/Guest/SamanCallbackWait.aspx?RefNum=77&ResNum={0}&State=OK", "WaitList", "خريد شما تاييد نگرييد")]
        [InlineData("/Guest/SamanCallbackExam.aspx?RefNum=77&ResNum={0}&State=OK", "PExamStudents", "خريد شما تاييد نگرييد")]
        [InlineData("/Guest/ZarinCallBackWait.aspx?Authority=A1&OrderID={0}&Status=OK", "WaitList", "هيچ نوع عمليات مالي براي اين تراكنش يافت نشد")]
        [InlineData("/Guest/TejaratCallBackExam.aspx?OrderID=999999&InvoiceNumber=999999&referenceId=77&resultCode=100&token=t", "PExamStudents", "اطلاعات این سفارش ناقص می باشد")]
        [InlineData("/Guest/TejaratCallBackExam.aspx?InvoiceNumber={0}&referenceId={1}&resultCode=100&token={1}", "PExamStudents", "خطای نامشخص")]
        [InlineData("/Students/TejaratCallBack.aspx?InvoiceNumber={0}&referenceId={1}&resultCode=100&token={1}", "Registration", "خطای نامشخص")]
        [InlineData("/Students/TejaratCallBackDue.aspx?InvoiceNumber={0}&referenceId={1}&resultCode=100&token={1}", "paymentDueDates", "خطای نامشخص")]
        [InlineData("/Students/SamanCallbackWait.aspx?RefNum=77&ResNum={0}&State=OK", "WaitList", "خريد شما تاييد نگرييد")]
        [InlineData("/Students/ZarinCallback.aspx?Authority=A1&OrderID={0}&Status=OK", "Registration", "هيچ نوع عمليات مالي براي اين تراكنش يافت نشد")]
        [InlineData("/Students/ZarinCallbackExam.aspx?Authority=A1&OrderID={0}&Status=OK", "PExamStudents", "هيچ نوع عمليات مالي براي اين تراكنش يافت نشد")]
        [InlineData("/Students/MelliCallbackWait.aspx?OrderId=999999&ResCode=0&token=abc", "WaitList", "اطلاعات این سفارش ناقص می باشد")]
        [InlineData("/Students/CallBack.aspx?au=abc&rs=OK", "Registration", "Failure!!!")]
        public void BankCallbacksRefuseAnUnpaidOrUnknownOrder(string path, string table, string refusal)
        {
            var site = new WebFormsSite();
            // This makes the school, its student's -900005 rows and the bank's gateway, and leaves
            // the session signed in or entered as a guest as the path needs.
            int gateway = NewCallbackSchool(site, path, out Guid school);
            // The order is for row -900005 of the case's table, for 125000, on this bank's gateway
            // of the school.
            object order = WebFormsSite.Scalar("insert into EPayments (SchoolID, TableName, TableKey1, TableKey2, Amount, PayDate, GetID) values (@s, @t, '-900005', '', 125000, @d, @g); select SCOPE_IDENTITY()",
                ("@s", school), ("@t", table), ("@d", DateTime.Today), ("@g", gateway));
            // {1}: a payment of less than the order's amount, which the bank (its stand-in) reports paid.
            string paid = "";
            // Only {1} paths start a payment at the bank. It is made for 1000, less than the
            // order's 125000, and then marked paid, so the callback meets a real paid token whose
            // amount doesn't match.
            if (path.Contains("{1}"))
            {
                var bank = new System.Net.Http.HttpClient();
                string answer = bank.PostAsync("http://127.0.0.1:8090/", new System.Net.Http.StringContent("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body><MakeToken><amount>1000</amount></MakeToken></s:Body></s:Envelope>", System.Text.Encoding.UTF8, "text/xml")).Result.Content.ReadAsStringAsync().Result;
                // The token is the first run of digits after "token>" in the bank's answer. If no
                // match is found it is empty, and the later paid check then fails.
                paid = System.Text.RegularExpressions.Regex.Match(answer, "token>(\\d+)<").Groups[1].Value;
                Assert.StartsWith("paid", bank.GetStringAsync("http://127.0.0.1:8090/bank/control/paid?token=" + paid).Result);
            }
            // The token or authority the callback brings is the one the payment page stored with the order.
            WebFormsSite.Exec("update EPayments set Token = @k where OrderID = @o", ("@k", path.Contains("{1}") ? paid : "A1"), ("@o", Convert.ToInt32(order)));
            // string.Format fills {0} with the order's id and {1} with the token; paths without
            // these placeholders come through unchanged.
            var page = site.Open(string.Format(path, order, paid));
            Assert.Contains(refusal, page.Html);
            // Whatever the refusal text, the order row must still read unconfirmed after the
            // callback.
            Assert.Equal(false, Scalar("select Confirmed from EPayments where OrderID = @o", school, ("@o", Convert.ToInt32(order))));
        }

        /// <summary>A school whose student (signed in, or on the site as the school's guest) has a row numbered -900005 in each
        /// table a bank callback pays, and the school's gateway of the path's bank, whose id it returns.</summary>
        static int NewCallbackSchool(WebFormsSite site, string path, out Guid school)
        {
            // The student's national code and password "pass" are kept so that the /Students/
            // paths can sign in as that same student.
            school = WebFormsSite.NewSchool();
            string ncode = WebFormsSite.NewStudent(school, "pass");
            // /Students/ callbacks run in the student's own session. Every other path first enters
            // the site as a guest of this school from Default.aspx, by choosing it in ddlSchool.
            if (path.StartsWith("/Students/")) site.SignInStudentAs(ncode, "pass");
            else site.Open("/Default.aspx").Post("btnGuest", new Dictionary<string, string> { ["ddlSchool"] = school.ToString() });
            // Each of the four tables gets a row numbered -900005 for this student, the key the
            // orders' TableKey1 names, so that an order for any table points at an existing row.
            WebFormsSite.Exec("insert into Registration (RegisterCode, SchoolID, StdCode, GroupID) select -900005, @s, StdCode, GroupID from Students where NCode = @n", ("@s", school), ("@n", ncode));
            WebFormsSite.Exec("insert into WaitList (WaitID, SchoolID, StdCode, GroupID) select -900005, @s, StdCode, GroupID from Students where NCode = @n", ("@s", school), ("@n", ncode));
            WebFormsSite.Exec("insert into PExamStudents (StdCode, PlacementExamCode, SchoolID, NCode) values ('-900005', 1, @s, @n)", ("@s", school), ("@n", ncode));
            WebFormsSite.Exec("insert into PaymentDueDates (paymentDueDatesID, SchoolID, RegisterCode, StdCode, GroupID) select -900005, @s, -900005, StdCode, GroupID from Students where NCode = @n", ("@s", school), ("@n", ncode));
            // The gateway kind is 8 for paths that pass the Contains check and 2 for all the
            // others, with Account_Ref 0. Its new id is returned and stored as each order's GetID.
            return Convert.ToInt32(WebFormsSite.Scalar("insert into SchoolGetways (SchoolID, GetwayID, Account_Ref) values (@s, @k, 0); select SCOPE_IDENTITY()", ("@s", school), ("@k", path.Contains("Tejarat") ? 8 : 2)));
        }

        /// <summary>
        /// Two orders alike in table, row, amount and gateway are made. The bank payment is started
        /// and its token stored only with the first. The callback is opened for the second order
        /// first and must not confirm it; then the same token on the first order must confirm it,
        /// so a refused attempt doesn't stop the right order from being confirmed.
        /// </summary>
        [Theory]
        [InlineData("/Guest/ZarinCallBackWait.aspx?Authority={1}&OrderID={0}&Status=OK", "WaitList")]
        [InlineData("/Students/ZarinCallback.aspx?Authority={1}&OrderID={0}&Status=OK", "Registration")]
        [InlineData("/Students/ZarinCallbackExam.aspx?Authority={1}&OrderID={0}&Status=OK", "PExamStudents")]
        [InlineData("/Guest/TejaratCallBackExam.aspx?InvoiceNumber={0}&referenceId={1}&resultCode=100&token={1}", "PExamStudents")]
        [InlineData("/Students/TejaratCallBack.aspx?InvoiceNumber={0}&referenceId={1}&resultCode=100&token={1}", "Registration")]
        [InlineData("/Students/TejaratCallBackDue.aspx?InvoiceNumber={0}&referenceId={1}&resultCode=100&token={1}", "paymentDueDates")]
        public void BankCallbacksConfirmAPaidPaymentOnlyForTheOrderItWasMadeFor(string path, string table)
        {
            var site = new WebFormsSite();
            int gateway = NewCallbackSchool(site, path, out Guid school);
            var orders = new int[2];
            for (int i = 0; i < 2; i++)
                orders[i] = Convert.ToInt32(WebFormsSite.Scalar("insert into EPayments (SchoolID, TableName, TableKey1, TableKey2, Amount, PayDate, GetID) values (@s, @t, '-900005', '', 125000, @d, @g); select SCOPE_IDENTITY()",
                    ("@s", school), ("@t", table), ("@d", DateTime.Today), ("@g", gateway)));
            // The first order's payment, of the amount both orders have: started at the bank, its token stored with that order
            // as its payment page does, and paid.
            var bank = new System.Net.Http.HttpClient();
            // The start message depends on the bank: MakeToken with 125000 on the paths the
            // Contains check matches, PaymentRequest with 12500 on the others.
            string start = path.Contains("Tejarat") ? "<MakeToken><amount>125000</amount></MakeToken>" : "<PaymentRequest><Amount>12500</Amount></PaymentRequest>";
            string answer = bank.PostAsync("http://127.0.0.1:8090/", new System.Net.Http.StringContent("<s:Envelope xmlns:s=\"http://schemas.xmlsoap.org/soap/envelope/\"><s:Body>" + start + "</s:Body></s:Envelope>", System.Text.Encoding.UTF8, "text/xml")).Result.Content.ReadAsStringAsync().Result;
            // The answer carries the number inside either a token or an Authority element, and the
            // regex takes the digits of whichever comes first.
            string token = System.Text.RegularExpressions.Regex.Match(answer, "(?:token|Authority)>(\\d+)<").Groups[1].Value;
            // Only the first order gets the token, just as its payment page would have stored it.
            WebFormsSite.Exec("update EPayments set Token = @k where OrderID = @o", ("@k", token), ("@o", orders[0]));
            Assert.StartsWith("paid", bank.GetStringAsync("http://127.0.0.1:8090/bank/control/paid?token=" + token).Result);

            // The second order has no token of its own, so the callback with the first order's
            // token must leave it unconfirmed.
            site.Open(string.Format(path, orders[1], token));
            Assert.Equal(false, Scalar("select Confirmed from EPayments where OrderID = @o", school, ("@o", orders[1])));
            site.Open(string.Format(path, orders[0], token));
            Assert.Equal(true, Scalar("select Confirmed from EPayments where OrderID = @o", school, ("@o", orders[0])));
        }

        [Theory]
        [InlineData("/Students/RegisterExamSession.aspx")]
        [InlineData("/Guest/RegisterExamSession.aspx")]
        public void ExamSessionPagesShowTheSessionAndRefuseAWrongCaptcha(string path)
        {
            Guid school = WebFormsSite.NewSchool();
            var site = new WebFormsSite();
            // A student page needs a signed-in student of the school, while the guest page needs
            // the session entered as the school's guest.
            if (path.StartsWith("/Students/")) site.SignInStudent(school);
            else site.Open("/Default.aspx").Post("btnGuest", new Dictionary<string, string> { ["ddlSchool"] = school.ToString() });
            // The exam session has capacity 20, which the page must show.
            object id = WebFormsSite.Scalar("insert into ExamSession (SchoolID, ExamSession_PlacementExams_Ref, ExamSession_Capacity, ExamCost, TermCode, GroupID) values (@s, 1, 20, 0, 3, 1); select SCOPE_IDENTITY()", ("@s", school));
            var page = site.Open(path + "?ID=" + id);
            Assert.Contains("20", page.Text("session"));
            // A wrong captcha text must be refused with the page's captcha message, even with a
            // national code given.
            page = page.Post("btnReg", new Dictionary<string, string> { ["txtCaptcha"] = "WRONG", ["txtNCode"] = "0012345678" });
            Assert.Equal("متن تصویر اشتباه است", page.Text("lblMessage"));
        }
    

        [Fact]
        public void AdminAndTeacherWriteEachOtherAndReadAndDeleteIt()
        {
            Guid school = WebFormsSite.NewSchool();
            var admin = new WebFormsSite();
            string username = admin.SignInAdmin(school, 301);
            var teacher = new WebFormsSite();
            string code = teacher.SignInTeacher(school);

            // Messages are sent through SendReplyMessage's query string: the admin writes to the
            // teacher's code with typ=4, and the teacher below writes back to the admin's
            // username. Each page must report exactly one message sent.
            Assert.Contains("تعداد 1 پیام با موفقیت ارسال شد", admin.Open("/Admin/SendReplyMessage.aspx?schoolid=" + school + "&typ=4&Recipients=" + code + "&Subject=جلسه&Message=فردا").Html);
            Assert.Contains("تعداد 1 پیام با موفقیت ارسال شد", teacher.Open("/Teachers/SendReplyMessage.aspx?typ=4&Recipients=" + username + "&Subject=پاسخ&Message=باشه").Html);
            // Each message's id is found by its recipient within the school, so each query must
            // match one row.
            int toTeacher = Convert.ToInt32(Scalar("select MessageID from Messages where SchoolID = @s and RecipientCode = @c", school, ("@c", code)));
            int toAdmin = Convert.ToInt32(Scalar("select MessageID from Messages where SchoolID = @s and RecipientCode = @u", school, ("@u", username)));

            Assert.Contains("جلسه", teacher.Open("/Teachers/Inbox2.aspx?typ=4").Text("messages"));
            // A visitor with a fresh, unsigned session must not see either message's body on
            // either view page.
            var visitor = new WebFormsSite();
            Assert.DoesNotContain("فردا", visitor.Open("/Teachers/Message.aspx?ID=" + toTeacher + "&TypeID=4&sent=0").Html);
            Assert.DoesNotContain("باشه", visitor.Open("/Admin/Message.aspx?ID=" + toAdmin + "&TypeID=4&sent=0").Html);
            // A delete by the visitor, and one by the teacher on the admin's message, which isn't
            // addressed to it. The count below must still be 0, so neither message may end up read
            // or deleted by these views or deletes.
            visitor.Open("/Teachers/DeleteMessages.aspx?sent=0&IDList=" + toTeacher + "&ReturnURL=/Teachers/Inbox2.aspx");
            teacher.Open("/Teachers/DeleteMessages.aspx?sent=0&IDList=" + toAdmin + "&ReturnURL=/Teachers/Inbox2.aspx");
            Assert.Equal(0, Convert.ToInt32(Scalar("select count(*) from Messages where SchoolID = @s and (Readed = 1 or Deleted = 1)", school)));
            // Only now does the teacher, the recipient, open its message: the body must show and
            // the row becomes read; its own delete then sets Deleted.
            var page = teacher.Open("/Teachers/Message.aspx?ID=" + toTeacher + "&TypeID=4&sent=0");
            Assert.Equal("فردا", page.Text("body"));
            Assert.Equal(true, Scalar("select Readed from Messages where MessageID = @i", school, ("@i", toTeacher)));
            teacher.Open("/Teachers/DeleteMessages.aspx?sent=0&IDList=" + toTeacher + "&ReturnURL=/Teachers/Inbox2.aspx");
            Assert.Equal(true, Scalar("select Deleted from Messages where MessageID = @i", school, ("@i", toTeacher)));

            // The admin's inbox must list the teacher's reply, its view must show the body, and
            // deleting the inbox's first row marks that reply deleted.
            Assert.Contains("پاسخ", admin.Open("/Admin/Inbox2.aspx?schoolid=" + school + "&typ=4").Text("messages"));
            Assert.Equal("باشه", admin.Open("/Admin/Message.aspx?ID=" + toAdmin + "&TypeID=4&sent=0").Text("body"));
            admin.Open("/Admin/Inbox2.aspx?schoolid=" + school + "&typ=4").Post("lnkDel_0");
            Assert.Equal(true, Scalar("select Deleted from Messages where MessageID = @i", school, ("@i", toAdmin)));
        }

        [Fact]
        public void AdminAndTeacherWriteToStudentsByNationalCode()
        {
            Guid school = WebFormsSite.NewSchool();
            // This student is made before the class, so it is registered in class 71 only by the
            // -900010 row below.
            string ncode = WebFormsSite.NewStudent(school, "pass");
            var admin = new WebFormsSite();
            admin.SignInAdmin(school, 301);
            var teacher = new WebFormsSite();
            SchoolWithAClass(school, teacher.SignInTeacher(school));
            WebFormsSite.Exec("insert into Registration (RegisterCode, SchoolID, StdCode, GroupID, ClassCode, TermCode) select -900010, @s, StdCode, GroupID, 71, 3 from Students where NCode = @n", ("@s", school), ("@n", ncode));
            admin.Open("/Admin/SendReplyMessage.aspx?schoolid=" + school + "&typ=3&Recipients=" + ncode + "&Subject=a&Message=b");
            // The form is posted with term 3 chosen and no button named, and the page must then
            // list the class's student from SchoolWithAClass by full name.
            var page = teacher.Open("/Teachers/SendMessageToStudents.aspx").Post(null, new Dictionary<string, string> { ["ddlTerms"] = "3" });
            Assert.Contains("مریم یگانه", page.Text("students"));
            // Two national codes at once, the new student and 0099887766, must give two messages.
            Assert.Contains("تعداد 2 پیام با موفقیت ارسال شد", page.Submit("send", new Dictionary<string, string> { ["Recipients"] = ncode + ",0099887766", ["Subject"] = "c", ["Message"] = "d" }).Html);
            // The join counts only messages whose RecipientCode and RecipientNCode belong to the
            // same student of the school, with MessageType 2 or 3. The admin's one message plus
            // the teacher's two must give 3, so every message must name its student by both code
            // and national code.
            Assert.Equal(3, Convert.ToInt32(Scalar("select count(*) from Messages m join Students s on s.StdCode = m.RecipientCode and s.NCode = m.RecipientNCode and s.SchoolID = m.SchoolID where m.SchoolID = @s and m.MessageType in (2, 3)", school)));
        }
    

        [Fact]
        public void AdminSendsAMessageToAChosenTeacher()
        {
            var site = new WebFormsSite();
            Guid school = WebFormsSite.NewSchool();
            site.SignInAdmin(school, 305);
            string code = WebFormsSite.NewTeacher(school, "pass");
            var page = site.Open("/Admin/SendMsgToTeachers.aspx").Post("StartNextButton");
            Assert.Contains(code, page.Text("teachers"));
            // The wizard picks the first listed teacher and sends the subject and body with a
            // four-byte file named after the teacher's code.
            page = page.Post("StepNextButton", new Dictionary<string, string> { ["chkSelect_0"] = "on" })
                .Post("FinishButton", new Dictionary<string, string> { ["txtSubject"] = "جلسه", ["txtBody"] = "فردا" }, ("FileUpload1", code + ".pdf", new byte[] { 37, 80, 68, 70 }));
            Assert.Contains("1 پیام با موفقیت ارسال شد", page.Text("errBox2"));
            Assert.Equal("جلسه", Scalar("select MessageSubject from Messages where SchoolID = @s and RecipientCode = @c and MessageType = 4", school, ("@c", code)));
            // The stored Attachment must end with "_" + code + ".pdf", so the file keeps the
            // upload's name behind a prefix.
            string file = (string)Scalar("select Attachment from Messages where SchoolID = @s and RecipientCode = @c", school, ("@c", code));
            Assert.EndsWith("_" + code + ".pdf", file);
            var teacher = new WebFormsSite();
            teacher.SignInTeacherAs(school, code, "pass");
            object id = Scalar("select MessageID from Messages where SchoolID = @s and RecipientCode = @c", school, ("@c", code));
            // The teacher's message page links the attachment as "../" plus the stored path. The
            // regex takes that path, which must equal the column, and the file must then open with
            // status 200.
            string link = System.Text.RegularExpressions.Regex.Match(teacher.Open("/Teachers/Message.aspx?ID=" + id + "&TypeID=4&sent=0").Html, "id=\"attachment\" href=\"\\.\\./([^\"]*)\"").Groups[1].Value;
            Assert.Equal(file, link);
            Assert.Equal(System.Net.HttpStatusCode.OK, teacher.Open("/" + link).Status);
        }

        [Fact]
        public void StudentSeesItsTeachersAndTheTeacherRepliesToItsMessage()
        {
            Guid school = WebFormsSite.NewSchool();
            var teacher = new WebFormsSite();
            string code = teacher.SignInTeacher(school);
            var student = new WebFormsSite();
            string ncode = student.SignInStudent(school);
            // Class 71 has only a teacher code here. The registration below ties the student to
            // it, so the student's teacher list must show that teacher with its code.
            WebFormsSite.Exec("insert into Classes (ClassCode, SchoolID, TeacherCode) values (71, @s, @t)", ("@s", school), ("@t", code));
            WebFormsSite.Exec("insert into Registration (RegisterCode, SchoolID, StdCode, GroupID, ClassCode) select -900009, @s, StdCode, GroupID, 71 from Students where NCode = @n", ("@s", school), ("@n", ncode));
            Assert.Contains("علی استاد " + code, student.Open("/Students/SendMessageToTeachers.aspx").Text("teachers"));

            // The student's message to the teacher is seeded as type 2 and unread, and its id is
            // kept for the view URL.
            object id = WebFormsSite.Scalar("insert into Messages (SchoolID, MessageSubject, MessageBody, MessageDate, SenderNCode, RecipientCode, MessageType) values (@s, 'سوال', 'تمرین سه؟', @d, @n, @t, 2); select SCOPE_IDENTITY()",
                ("@s", school), ("@d", DateTime.Now), ("@n", ncode), ("@t", code));
            var other = new WebFormsSite();   // a visitor not signed in, then another teacher of the school
            Assert.DoesNotContain("تمرین سه؟", other.Open("/Teachers/ViewMessage.aspx?ID=" + id + "&Typ=2").Html);
            other.SignInTeacher(school);
            Assert.DoesNotContain("تمرین سه؟", other.Open("/Teachers/ViewMessage.aspx?ID=" + id + "&Typ=2").Html);
            // Neither the visitor's view nor the other teacher's may have marked the message read.
            Assert.Equal(false, Scalar("select Readed from Messages where MessageID = @i", school, ("@i", id)));
            var page = teacher.Open("/Teachers/ViewMessage.aspx?ID=" + id + "&Typ=2");
            Assert.Equal("تمرین سه؟", page.Text("body"));
            // The recipient teacher's reply must be stored as a message from its code to the
            // student's national code with the body it typed.
            Assert.Equal("پیام با موفقیت ارسال شد", page.Post("btnSend", new Dictionary<string, string> { ["txtBody"] = "صفحه ده" }).Text("lblmessage"));
            Assert.Equal("صفحه ده", Scalar("select MessageBody from Messages where SchoolID = @s and SenderCode = @t and RecipientNCode = @n", school, ("@t", code), ("@n", ncode)));
        }

        [Fact]
        public void StudentSeesItsFeesAndPaymentsButNoPayButtonWithoutActivation()
        {
            var site = new WebFormsSite();
            Guid school = WebFormsSite.NewSchool();
            string ncode = site.SignInStudent(school);
            // The fee is 500000 against one payment of 200000, so 300000 remains.
            WebFormsSite.Exec("insert into Registration (RegisterCode, SchoolID, StdCode, GroupID, ClassCode, FinalSalary) select -900009, @s, StdCode, GroupID, 71, 500000 from Students where NCode = @n", ("@s", school), ("@n", ncode));
            WebFormsSite.Exec("insert into Payments (PaymentCode, SchoolID, PaymentAmount, PaymentDate, GroupID, StdCode, RegisterCode, DocNumber) select 1, @s, 200000, @d, GroupID, StdCode, -900009, 'D-55' from Students where NCode = @n",
                ("@s", school), ("@d", DateTime.Now), ("@n", ncode));
            var page = site.Open("/Students/StudentSalary.aspx");
            // The remaining 300000 shows in the registrations grid, and the first row's payments
            // link must show it as 300,000 with the payment's document number.
            Assert.Contains("300000", page.Text("registrations"));
            page = page.Post("lnkPays_0");
            Assert.Equal("300,000", page.Text("lblRemain"));
            Assert.Contains("D-55", page.Text("payments"));
            // The fresh school has nothing else set up, so the payments view must render no
            // Button1.
            Assert.DoesNotContain("Button1", page.Html);
        }

        [Fact]
        public void AStudentWhoseCookieNamesAnotherStudentSeesNoneOfItsFees()
        {
            var site = new WebFormsSite();
            Guid school = WebFormsSite.NewSchool();
            string other = WebFormsSite.NewStudent(school, "pass");
            // The other student has a fee of 700000, a figure the signed-in student's page would
            // only show if it read the cookie's national code.
            WebFormsSite.Exec("insert into Registration (RegisterCode, SchoolID, StdCode, GroupID, ClassCode, FinalSalary) select -900010, @s, StdCode, GroupID, 71, 700000 from Students where NCode = @n", ("@s", school), ("@n", other));
            string ncode = site.SignInStudent(school);
            // The sign-in cookie StdCookie is rewritten so that its NCode part names the other
            // student.
            site.Cookie("StdCookie", site.Cookie("StdCookie").Replace("NCode=" + ncode, "NCode=" + other));
            var page = site.Open("/Students/StudentSalary.aspx");
            Assert.DoesNotContain("700000", page.Html);
            // The page must not show the other student's fee and must end on the student login
            // page.
            Assert.Contains("/Students/Login.aspx", page.Url);
        }

        [Fact]
        public void AttachmentsOptionsPollsAndTheCenterShowWhatTheDatabaseHolds()
        {
            Guid school = WebFormsSite.NewSchool();
            // Each role's page must show one thing seeded here: the school's manager, a class 71
            // attachment, and an open poll with one question and one option.
            WebFormsSite.Exec("update Schools set Manager = 'دکتر رضایی' where SchoolID = @s", ("@s", school));
            WebFormsSite.Exec("insert into ClassAttachment (ClassAttachment_ClassCode, ClassAttachment_SchoolID, ClassAttachment_Path, ClassAttachment_Title) values (71, @s, 'Files/a.pdf', 'جزوه')", ("@s", school));
            object poll = WebFormsSite.Scalar("insert into Por_QuestionGroup (QuestionGroup_SchoolID, QuestionGroup_Name, QuestionGroup_IsOpen) values (@s, 'رضایت', 1); select SCOPE_IDENTITY()", ("@s", school));
            object question = WebFormsSite.Scalar("insert into Por_Question (Question_QuestionGroup_Ref, Question_QuestionType, Question_Text) values (@g, 1, 'کیفیت؟'); select SCOPE_IDENTITY()", ("@g", Convert.ToInt64(poll)));
            WebFormsSite.Exec("insert into Por_QuestionOption (QuestionOption_Question_Ref, QuestionOption_Text) values (@q, 'خوب')", ("@q", Convert.ToInt64(question)));
            var admin = new WebFormsSite();
            admin.SignInAdmin(school, 2);
            Assert.Contains("رضایت", admin.Open("/Admin/DataPolls.aspx?sid=" + school).Text("polls"));
            var page = admin.Open("/Admin/QuestionOption.aspx?id=" + question);
            Assert.Equal("کیفیت؟", page.Text("lblQuestion"));
            Assert.Contains("خوب", page.Text("options"));
            var teacher = new WebFormsSite();
            teacher.SignInTeacher(school);
            Assert.Contains("جزوه", teacher.Open("/Teachers/DataAttachment.aspx?cid=71&sid=" + school).Text("attachments"));
            var student = new WebFormsSite();
            student.SignInStudent(school);
            // The center info page is reached through the link Default.aspx renders, found by
            // regex, and its manager label must show the name set above.
            Assert.Equal("دکتر رضایی", student.Open("/Students/" + System.Text.RegularExpressions.Regex.Match(student.Open("/Students/Default.aspx").Html, "href=\"(CenterInfo.aspx)\"").Groups[1].Value).Text("lblManager"));
        }
    

        [Theory]
        [InlineData("admin", "/Admin/SendAlert.aspx", "صدور اخطار")]
        [InlineData("admin", "/About.aspx", "http://127.0.0.1:8080/")]
        [InlineData("admin", "/Upload.aspx", "No File Uploaded")]
        [InlineData("teacher", "/Teachers/SendMessageToStudents.aspx", "ddlTerms")]
        [InlineData("teacher", "/Teachers/Salary.aspx", "شهریه")]
        [InlineData("guest", "/Guest/PrintWaitReg.aspx", "Logo")]
        [InlineData("guest", "/Guest/FinalExamRegister.aspx", "ثبت آزمون نهایی")]
        [InlineData("guest", "/Reseller/AccessDenied.aspx", "عدم دسترسی")]
        public void PagesWithNothingToListOpenForTheirUser(string role, string path, string shown)
        {
            // Only the school and the user are made, since these pages need no rows.
            Guid school = WebFormsSite.NewSchool();
            var site = new WebFormsSite();
            if (role == "admin") site.SignInAdmin(school, 303);
            else if (role == "teacher") site.SignInTeacher(school);
            else site.Open("/Default.aspx").Post("btnGuest", new Dictionary<string, string> { ["ddlSchool"] = school.ToString() });
            // The page must stay on the requested path, with no redirect, and contain the given
            // text.
            var page = site.Open(path);
            Assert.EndsWith(path, page.Url);
            Assert.Contains(shown, page.Html);
        }

        [Theory]
        [InlineData("/Admin/UsersList.aspx")]
        [InlineData("/Admin/StudentAccessDtls.aspx")]
        [InlineData("/Admin/EditSchoolGetway.aspx?id=1")]
        [InlineData("/Admin/OnlinePaymentsReport.aspx")]
        [InlineData("/Admin/AttendanceReport.aspx")]
        [InlineData("/Admin/ForcePayment.aspx")]
        public void AdminPagesSendAnAdminWithoutTheirItemToAccessDenied(string path)
        {
            // The same admin value 305 is used for every path, and each of these pages must
            // redirect to AccessDenied and show its refusal text.
            var site = new WebFormsSite();
            site.SignInAdmin(WebFormsSite.NewSchool(), 305);
            var page = site.Open(path);
            Assert.Contains("/Admin/AccessDenied.aspx", page.Url);
            Assert.Contains("شما به این صفحه دسترسی ندارید", page.Html);
        }

        [Fact]
        public void InboxRefusesAnAdminWithoutTheMessagesItem()
        {
            var site = new WebFormsSite();
            Guid school = WebFormsSite.NewSchool();
            site.SignInAdmin(school, 305);
            // With the same 305, the inbox page must show its own refusal text. The test checks
            // only the text, not where the page ends.
            Assert.Contains("شما دسترسی به مشاهده پیام ها را ندارید", site.Open("/Admin/Inbox2.aspx?schoolid=" + school).Html);
        }
    }
}
