/*
 * Drives the teacher's and student's portal pages end to end through signed-in HTTP clients. Each
 * test checks that a job succeeds for the user who owns it, and that another user of the same
 * branch is refused at the same addresses. Most tests first seed rows directly through the data
 * classes' Insert and Update methods, often via School, which builds a class the teacher teaches
 * and the student attends. They then read or submit pages with Get, Post and Send and assert on
 * the returned HTML. Sql inserts the rows that have no data-class call here and returns the new
 * key, and two tests also open Excel exports with ClosedXML.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Net;
using System.Text.RegularExpressions;
using System.Web.Security;
using QuameTia;
using Xunit;

namespace Solmedex.Tests
{
    /// <summary>The student's and the teacher's portals: each job over HTTP, signed in as its role.</summary>
    public class PortalTests
    {
        /// <summary>
        /// Follows one score from the teacher's class pages to the student's score list and
        /// transcript. It also checks that another teacher or student of the branch can neither act
        /// on nor read the same session and registration.
        /// </summary>
        [Fact]
        public void TeachersScoreReachesTheStudent() => SignedIn.Run(() =>
        {
            var teacher = SignedIn.As("Teacher");
            // The student is made in the teacher's branch so that School can register it in that
            // teacher's class.
            var student = SignedIn.As("Student", teacher.BranchID);
            var school = new School(teacher, student);
            // The class School built, with this teacher as its main teacher, is listed by its
            // title.
            Assert.Contains("Starter A", teacher.Get("/Teacher/Class"));
            string held = teacher.Send("/Teacher/Class", "/Teacher/Class", "Status", "2");   // the status is chosen from the list: being held
            // The posted status comes back selected in the list, and the class still appears under
            // it.
            Assert.Contains("<option value=\"2\" selected=\"selected\">", held);
            Assert.Contains("<td>Starter A</td>", held);
            // Each page of the class row is fetched by School's ClassID. Finding the log-out link
            // is how this file checks that a page was rendered inside the site's layout.
            foreach (string row in new[] { "Class/Time", "Class/Sessions", "Class/Registrations", "Class/Work", "OnlineClass/Room" })
                Assert.Contains("href=\"/Home/LogOut\"", teacher.Get("/Teacher/" + row + "/" + school.ClassID));   // the class row's pages open in the site's frame
            var stranger = SignedIn.As("Teacher", teacher.BranchID);   // another teacher of the branch, by the class's first session
            // Confirming the teacher's first session is refused for a teacher who is not linked to
            // it.
            Assert.Contains("دسترسی مجاز نیست.", stranger.Get("/Teacher/Class/Sessions/Confirm/" + school.SessionID));
            Assert.Contains("دسترسی مجاز نیست.", stranger.Post("/Teacher/Class/Sessions/Description", "ClassSessions_ID", school.SessionID.ToString(), "ClassSessions_Description", "moved"));
            // The refused confirm left the database flag false, so the refusal is more than a
            // message.
            Assert.False(Edu_ClassSessions.SelectEdu_ClassSessions(school.SessionID).ClassSessions_TeacherConfirmed);
            // The real teacher's description change comes back as the rendered form value.
            Assert.Contains("value=\"on time\"", teacher.Send("/Teacher/Class/Sessions/" + school.ClassID, "Description", "=ClassSessions_ID", school.SessionID.ToString(), "ClassSessions_Description", "on time"));
            string menu = teacher.Get("/Teacher/Score");   // from the menu: the classes, each with its own exams
            Assert.Contains("href=\"/Teacher/Score/" + school.ClassID + "\"", menu);
            // The menu carries no exam selector; the exam is picked on the class's own page, as
            // the next steps do.
            Assert.DoesNotContain("name=\"ExamID\"", menu);
            string page = "/Teacher/Score/" + school.ClassID + "?ExamID=" + school.ExamID;
            // Choosing School's final exam lists the registered student as "Sara " followed by the
            // user name.
            Assert.Contains("Sara " + student.UserName, teacher.Send("/Teacher/Score/" + school.ClassID, "/Teacher/Score/" + school.ClassID, "ExamID", school.ExamID.ToString()));
            // A Score_ID of 0 marks a score not yet stored. The references tie it to School's
            // registration, its exam and the exam's single final score, Writing.
            string scores = "[{\"Score_ID\":0,\"Score_Registration_Ref\":" + school.RegistrationID + ",\"Score_Exam_Ref\":" + school.ExamID
                + ",\"Score_ExamScore_Ref\":" + school.ExamScoreID + ",\"Score_Score\":17,\"ExamScore_Type\":0,\"ExamScore_FinalScore\":true}]";
            // The JSON is submitted from the class page that names the chosen exam, and the
            // response carries the stored value in its form.
            string after = teacher.Send(page, "/Teacher/Score/Register", "ScoreList", scores);
            Assert.Contains("اطلاعات ثبت شد.", after);
            Assert.Contains("value=\"17\"", after);
            string list = student.Get("/Student/Score");
            // A score of 17 against the exam's pass score of 10, set in School, gives the result
            // text asserted next.
            Assert.Matches(@"<td>Final</td>\s*<td>17</td>", list);   // the score's exam, its score and result
            Assert.Contains("قبول", list);
            // The registration's own score page shows the same 17.
            Assert.Contains("<td>17</td>", student.Get("/Student/Score/" + school.RegistrationID));
            // The transcript link is taken from the list's HTML rather than built, so the test
            // follows whatever query the page puts on it.
            string transcript = student.Get(Regex.Match(list, "href=\"(/Student/Score/Transcript[^\"]*)\"").Groups[1].Value);
            // A transcript row shows the exam score's name, its top of 20 from School, then the
            // entered 17.
            Assert.Matches(@"<td>Writing</td>\s*<td>20</td>\s*<td>17</td>", transcript);
            Assert.Contains("قبول", transcript);
            var other = SignedIn.As("Student", teacher.BranchID);   // another student of the branch, by the same addresses
            foreach (string path in new[] { "/Student/Score/" + school.RegistrationID + "?ExamID=" + school.ExamID, "/Student/Score/Transcript/" + school.RegistrationID + "?ExamID=" + school.ExamID })
            {
                string foreign = other.Get(path);
                Assert.Contains("دسترسی مجاز نیست", foreign);
                // Besides the refusal text, the other student's page must not carry the score
                // itself.
                Assert.DoesNotContain("<td>17</td>", foreign);
            }
            // The delete link is HTML-decoded because its query separators come back as entities
            // in the href. Following it removes the score.
            Assert.Contains("href=\"/Home/LogOut\"", teacher.Get(WebUtility.HtmlDecode(Regex.Match(after, "href=\"([^\"]*/Teacher/Score/Delete[^\"]*)\"").Groups[1].Value)));   // back on the class's score page, in the site's frame
            // Reloading the exam's page shows the stored score gone, and the student's list loses
            // the pass result at once.
            Assert.DoesNotContain("value=\"17\"", teacher.Get(page));
            Assert.DoesNotContain("قبول", student.Get("/Student/Score"));
        });

        /// <summary>
        /// Three ways of filling a final total from two entered scores, Writing 6 and Speaking 9.
        /// Type 1 expects their sum, 6 + 9 = 15. Type 2 expects their mean, (6 + 9) / 2 = 7.5. Type
        /// 3 uses the formula with A01 = 6 and A02 = 9, giving 6 * 2 + 9 = 21.
        /// </summary>
        [Theory]
        [InlineData("1", "", "15")]
        [InlineData("2", "", "7.5")]
        [InlineData("3", "A01 * 2 + A02", "21")]
        public void CalculatedScoreComesFromTheEnteredOnes(string type, string formula, string expected) => SignedIn.Run(a =>
        {
            var teacher = SignedIn.As("Teacher");
            var student = SignedIn.As("Student", teacher.BranchID);
            var school = new School(teacher, student);
            // A second part score, named by the formula parameter A02, joins School's exam with a
            // top of 20.
            var second = new Edu_ExamScore { ExamScore_Exam_Ref = school.ExamID, ExamScore_Name = "Speaking", ExamScore_TopOfScore = 20, ExamScore_CalcParam = "A02" };
            Edu_ExamScore.InsertEdu_ExamScore(ref second);
            var first = Edu_ExamScore.SelectEdu_ExamScore(school.ExamScoreID);
            // School's Writing score stops being the final one and takes the parameter A01, so
            // only the total inserted next is final.
            first.ExamScore_FinalScore = false;
            first.ExamScore_CalcParam = "A01";
            Edu_ExamScore.UpdateEdu_ExamScore(first);
            // a[0] and a[1] set the total's type and formula; its top of 40 covers both part tops
            // of 20.
            var total = new Edu_ExamScore { ExamScore_Exam_Ref = school.ExamID, ExamScore_Name = "Total", ExamScore_TopOfScore = 40, ExamScore_Type = byte.Parse(a[0]), ExamScore_Formula = a[1], ExamScore_FinalScore = true };
            Edu_ExamScore.InsertEdu_ExamScore(ref total);
            // Doubled braces are literal braces for string.Format. The four slots are the exam
            // score, the entered value, the type and whether it is final.
            string item = "{{\"Score_ID\":0,\"Score_Registration_Ref\":" + school.RegistrationID + ",\"Score_Exam_Ref\":" + school.ExamID + ",\"Score_ExamScore_Ref\":{0},\"Score_Score\":{1},\"ExamScore_Type\":{2},\"ExamScore_FinalScore\":{3}}}";
            // The total is sent as 0 with its own type, so the value expected on the student's
            // list is not one the teacher entered.
            string scores = "[" + string.Format(item, school.ExamScoreID, 6, 0, "false") + "," + string.Format(item, second.ExamScore_ID, 9, 0, "false") + "," + string.Format(item, total.ExamScore_ID, 0, a[0], "true") + "]";
            // Posted directly with a returnUrl rather than through the page's form.
            teacher.Post("/Teacher/Score/Register", "ScoreList", scores, "returnUrl", "/Teacher/Score/" + school.ClassID);
            Assert.Contains("<td>" + a[2] + "</td>", student.Get("/Student/Score"));
        }, type, formula, expected);

        /// <summary>
        /// Takes one attendance record from the teacher's session page to the student's view and
        /// checks refusals for another teacher and student. It then covers session files on the
        /// student's content pages.
        /// </summary>
        [Fact]
        public void TeachersAttendanceReachesTheStudent() => SignedIn.Run(() =>
        {
            var teacher = SignedIn.As("Teacher");
            var student = SignedIn.As("Student", teacher.BranchID);
            var school = new School(teacher, student);
            // The page is keyed by the class and its first session from School, the one dated
            // yesterday.
            string page = "/Teacher/Attendance/" + school.ClassID + "?SessionID=" + school.SessionID;
            Assert.Contains("href=\"" + page + "\"", teacher.Get("/Teacher/Attendance"));   // the menu's page links each session with its class
            Assert.Contains("Sara " + student.UserName, teacher.Get(page));
            // Status 2 with a description makes one new record (Attendance_ID 0) for School's
            // registration and first session.
            string list = "[{\"Attendance_ID\":0,\"Attendance_Registration_Ref\":" + school.RegistrationID + ",\"Attendance_ClassSessions_Ref\":"
                + school.SessionID + ",\"Attendance_Status\":2,\"Attendance_Description\":\"late bus\"}]";
            Assert.Matches("(?s)href=\"/Home/LogOut\".*حضور و غیاب ثبت شد\\.", teacher.Send(page, "/Teacher/Attendance/Register", "AttendanceList", list));   // the result page, in the site's frame
            var other = SignedIn.As("Teacher", teacher.BranchID);   // another teacher of the branch, by the same session, registration and record
            // Another teacher opening the same address gets a page without this student.
            Assert.DoesNotContain("Sara " + student.UserName, other.Get(page));
            // The stored record's ID is read back so that the next refusal targets an existing
            // record as well as a new one.
            long record = Attendance.SelectAllAttendance(school.ClassID, school.SessionID)[0].Attendance_ID;
            Assert.Contains("دسترسی مجاز نیست.", other.Post("/Teacher/Attendance/Register", "AttendanceList", list.Replace("late bus", "moved")));
            // Neither a new record nor an update of the stored one is accepted from the other
            // teacher. The student's view below shows that "moved" was never saved.
            Assert.Contains("دسترسی مجاز نیست.", other.Post("/Teacher/Attendance/Register", "AttendanceList", list.Replace("\"Attendance_ID\":0", "\"Attendance_ID\":" + record).Replace("late bus", "moved")));
            foreach (string row in new[] { "Class/Info/" + school.ClassID, "Class/Time/" + school.ClassID, "Class/Session/" + school.ClassID, "Registration/Info/" + school.RegistrationID, "Registration/Stuff/" + school.RegistrationID })
                Assert.Contains("href=\"/Home/LogOut\"", student.Get("/Student/" + row));   // the registration row's pages open in the site's frame
            string seen = student.Get("/Student/Attendance/" + school.RegistrationID);
            // Status 2 is shown to the student as the text asserted here, next to the teacher's
            // description.
            Assert.Contains("<td>غایب</td>", seen);
            Assert.Contains("late bus", seen);
            Assert.DoesNotContain("moved", seen);
            // The confirm link is read from the row of School's first session and decoded from its
            // HTML entities.
            string confirm = WebUtility.HtmlDecode(Regex.Match(seen, "href=\"(/Student/Attendance/Confirm/" + school.SessionID + "[^\"]*)\"").Groups[1].Value);
            Assert.Contains("<td>True</td>", student.Get(confirm));   // the student confirms the session by its row's link
            var stranger = SignedIn.As("Student", teacher.BranchID);   // another student of the branch, by the same registration, session and its content
            string foreign = stranger.Get("/Student/Attendance/" + school.RegistrationID);
            Assert.Contains("دسترسی مجاز نیست", foreign);
            Assert.DoesNotContain("late bus", foreign);
            Assert.Contains("دسترسی مجاز نیست", stranger.Get(confirm.Replace("Confirmed=False", "Confirmed=True")));   // its link as the owner now sees it
            // The refused request left the owner's confirmation set.
            Assert.True(Edu_ClassSessions.SelectEdu_ClassSessions(school.SessionID).ClassSessions_StudentConfirmed);
            // A file of the branch, then shared with School's first session as active and
            // downloadable.
            var file = new Edu_File { File_Branch_Ref = teacher.BranchID, File_Name = "Notes " + student.UserName, File_Path = "notes.pdf", File_MimeType = "application/pdf", File_Description = "" };
            Edu_File.InsertEdu_File(ref file);
            var shared = new Edu_ClassSessionFile { ClassSessionFile_ClassSessions_Ref = school.SessionID, ClassSessionFile_File_Ref = file.File_ID, ClassSessionFile_Active = true, ClassSessionFile_CanDownload = true };
            Edu_ClassSessionFile.InsertEdu_ClassSessionFile(ref shared);
            // The owner sees the session content page, with the file's name after the class title.
            Assert.Matches("(?s)محتوای Starter A.*Notes " + student.UserName, student.Get("/Student/Content/Sessions/" + school.RegistrationID));
            foreign = stranger.Get("/Student/Content/Sessions/" + school.RegistrationID);
            Assert.Contains("دسترسی مجاز نیست", foreign);
            Assert.DoesNotContain("Notes ", foreign);
            // Even the file address keyed by session ID shows the stranger none of the file's
            // name.
            Assert.DoesNotContain("Notes ", stranger.Get("/Student/Content/File/" + school.SessionID));
        });

        /// <summary>
        /// Sends a message from teacher to student and a reply back. It then checks that deletion
        /// happens only through each page's own form, and that a new message needs a recipient.
        /// </summary>
        [Fact]
        public void MessagesGoBetweenTeacherAndStudent() => SignedIn.Run(() =>
        {
            var teacher = SignedIn.As("Teacher");
            var student = SignedIn.As("Student", teacher.BranchID);
            new School(teacher, student);
            // The Membership provider keys are the values the message forms use for recipients.
            string studentKey = Membership.GetUser(student.UserName).ProviderUserKey.ToString();
            string teacherKey = Membership.GetUser(teacher.UserName).ProviderUserKey.ToString();
            Assert.Contains("type=\"checkbox\" data-recipient=\"1\" value=\"" + studentKey + "\"", teacher.Get("/Teacher/Message/New"));   // ticked; the list is built on submit
            // Recipients carries the student's key, and the result page lists the student by name.
            string sent = teacher.Send("/Teacher/Message/New", "/Teacher/Message/Register", "Message_Subject", "Homework", "Message_Body", "Page 5", "Recipients", studentKey);
            Assert.Contains("پیام فرستاده شد", sent);
            Assert.Contains("Sara " + student.UserName, sent);
            string inbox = student.Get("/Student/Message");
            Assert.Contains("Homework", inbox);
            // The message ID is taken from the first Show link in the inbox.
            string id = Regex.Match(inbox, "/Student/Message/Show/(\\d+)").Groups[1].Value;
            Assert.Matches("(?s)href=\"/Home/LogOut\".*Page 5", student.Get("/Student/Message/Show/" + id));
            // Replying pre-fills the teacher as recipient, so the reply below sends no Recipients
            // field.
            Assert.Contains("value=\"" + teacherKey + "\"", student.Get("/Student/Message/New?Reply=" + id));
            student.Send("/Student/Message/New?Reply=" + id, "/Student/Message/Register", "Message_Subject", "Done", "Message_Body", "Sent");
            Assert.Matches("(?s)href=\"/Home/LogOut\".*Done", teacher.Get("/Teacher/Message"));
            teacher.Client.GetAsync("/Teacher/Message/Delete/" + Regex.Match(teacher.Get("/Teacher/Message"), "/Teacher/Message/Show/(\\d+)").Groups[1].Value).Wait();   // a bare link, as another site's page could make
            student.Client.GetAsync("/Student/Message/Delete/" + id).Wait();
            // Both bare GET requests above left the messages in place.
            Assert.Contains("Done", teacher.Get("/Teacher/Message"));
            Assert.Contains("Homework", student.Get("/Student/Message"));
            Assert.DoesNotContain("Done", teacher.Send("/Teacher/Message", "/Teacher/Message/Delete"));   // the row's delete button
            Assert.DoesNotContain("Homework", student.Send("/Student/Message", "/Student/Message/Delete"));
            // A new message with no recipient is refused with a prompt to name one.
            Assert.Contains("گیرنده را مشخص کنید", student.Send("/Student/Message/New", "/Student/Message/Register", "Message_Subject", "Nobody"));
        });

        /// <summary>
        /// Runs once as each role. A request type open to both students and personnel is used to
        /// file a request and add a comment, and the thread stays closed to another user of the
        /// branch.
        /// </summary>
        [Theory]
        [InlineData("Teacher")]
        [InlineData("Student")]
        public void RequestIsMadeAndAnswered(string role) => SignedIn.Run(a =>
        {
            var user = SignedIn.As(a[0]);
            // The type belongs to the user's company and is allowed for students and personnel
            // alike, so both roles see it on their new-request page.
            var type = new Req_RequestType { RequestType_Company_Ref = user.CompanyID, RequestType_Name = "Leave " + user.UserName, RequestType_Student = true, RequestType_Personel = true };
            Req_RequestType.InsertReq_RequestType(ref type);
            Assert.Contains("Leave " + user.UserName, user.Get("/" + a[0] + "/Request/New"));
            // Both roles post to the shared /Request/Register and get back their own request list
            // with the confirmation.
            string list = user.Send("/" + a[0] + "/Request/New", "/Request/Register", "Request_RequestType_Ref", type.RequestType_ID.ToString(), "Request_Subject", "Day off", "Request_Body", "Sunday");
            Assert.Matches("(?s)href=\"/Home/LogOut\".*درخواست شما ثبت شد", list);
            // The new request's ID is read from its comment link on that list.
            string id = Regex.Match(list, "/" + a[0] + "/Request/Comment/(\\d+)").Groups[1].Value;
            string thread = user.Send("/" + a[0] + "/Request/Comment/" + id, "/Request/Comment/Register", "RequestComment_Body", "Please");
            Assert.Matches("(?s)href=\"/Home/LogOut\".*پاسخ ثبت شد", thread);
            Assert.Contains("<td>Please</td>", thread);
            string foreign = SignedIn.As(a[0], user.BranchID).Get("/" + a[0] + "/Request/Comment/" + id);   // another user of the branch, by the same address
            Assert.Contains("دسترسی مجاز نیست", foreign);
            // The request's body is not shown to the other user.
            Assert.DoesNotContain("Sunday", foreign);
        }, role);

        /// <summary>
        /// Covers the teacher's time table and its detail rows, and the enter/exit log with its
        /// order rule. It also covers the branch and company exports of that log, and the teacher's
        /// pay slip with its confirmation.
        /// </summary>
        [Fact]
        public void TeacherKeepsTimesAndEntersBeforeLeaving() => SignedIn.Run(() =>
        {
            var teacher = SignedIn.As("Teacher");
            string times = teacher.Send("/Teacher/Time", "/Teacher/Time/Register");   // its dates as rendered: today
            // GlobalFunctions.PersianDate renders today the way the page does, so the new row is
            // matched by its date.
            Assert.Matches("(?s)href=\"/Home/LogOut\".*<td>" + GlobalFunctions.PersianDate(DateTime.Now) + "</td>", times);
            // The new time's ID comes from its details link.
            string id = Regex.Match(times, "/Teacher/Time/Details/(\\d+)").Groups[1].Value;
            string details = teacher.Send("/Teacher/Time/Details/" + id, "/Teacher/Time/Details/Register", "TeacherTimeDtl_BeginTime", "08:00", "TeacherTimeDtl_EndTime", "12:00");
            Assert.Matches("(?s)href=\"/Home/LogOut\".*<td>08:00</td>", details);
            // This delete link keeps its return address, so the details page comes back without
            // the 08:00 row.
            Assert.DoesNotContain("<td>08:00</td>", teacher.Get(WebUtility.HtmlDecode(Regex.Match(details, "href=\"([^\"]*/Teacher/Time/Details/Delete/[^\"]*)\"").Groups[1].Value)));
            // A second row, 14:00 to 16:00, is then deleted through its link with the query cut
            // off.
            details = teacher.Send("/Teacher/Time/Details/" + id, "/Teacher/Time/Details/Register", "TeacherTimeDtl_BeginTime", "14:00", "TeacherTimeDtl_EndTime", "16:00");
            Assert.Contains("برنامه زمانی حذف شد", teacher.Get(Regex.Match(details, "href=\"([^\"?]*/Teacher/Time/Details/Delete/\\d+)").Groups[1].Value));   // without a return address: back to the times
            // Kind 1, posted before any entry exists, is refused with the text asserted.
            Assert.Contains("شما ابتدا باید ورود داشته باشید", teacher.Post("/Teacher/EnterExit/Register", "Attendance_Kind", "1"));
            // The page's own form records the entry.
            Assert.Contains("ورود ثبت شد.", teacher.Send("/Teacher/EnterExit", "/Teacher/EnterExit/Register"));
            // Kind 0, posted again after the entry, is refused as a repeat, and the page still
            // offers recording the exit.
            string again = teacher.Post("/Teacher/EnterExit/Register", "Attendance_Kind", "0");
            Assert.Contains("شما قبلاً ورود خود را ثبت نموده اید.", again);
            Assert.Contains("ثبت خروج", again);
            // The pay slip: the pay, what was paid of it and the rest; the teacher confirms it.
            var statement = new Pay_Statement { Statement_Branch_Ref = teacher.BranchID, Statement_Customer_Ref = teacher.CustomerID, Statement_Number = 1, Statement_FromDate = DateTime.Today,
                Statement_ToDate = DateTime.Today.AddYears(1), Statement_AssureName = "", Statement_Des = "" };
            Pay_Statement.InsertPay_Statement(ref statement);
            // The payment row is created for the teacher under the statement through Sql, and its
            // returned ID is kept as pay.
            long pay = Sql("insert into Pay_PersonelPayments (PersonelPayments_Customer_Ref, PersonelPayments_Statement_Ref, PersonelPayments_FromDate, PersonelPayments_ToDate, PersonelPayments_PricePayding)"
                + " values (@p0, @p1, now(), now(), 3000000) returning PersonelPayments_ID", teacher.CustomerID, statement.Statement_ID);
            var branch = SignedIn.As("Branch", teacher.BranchID);   // the branch pays part of it, as its pay page does: a cash and its payment
            // The export is opened as a ClosedXML workbook from the response stream; one used cell
            // of the first sheet must equal the teacher's user name.
            using (var book = new ClosedXML.Excel.XLWorkbook(branch.Client.GetAsync("/Branch/Report/EnterExitApp/Excel").Result.Content.ReadAsStreamAsync().Result))
                Assert.Contains(book.Worksheet(1).CellsUsed(), c => c.GetString() == teacher.UserName);   // the branch's enter/exit export lists the entry, its duration not known yet
            using (var book = new ClosedXML.Excel.XLWorkbook(SignedIn.As("Company").Client.GetAsync("/Company/Report/EnterExitApp/Excel?Attendance_Branch_Ref=" + teacher.BranchID).Result.Content.ReadAsStreamAsync().Result))
                Assert.Contains(book.Worksheet(1).CellsUsed(), c => c.GetString() == teacher.UserName);   // and so does the company's
            // A cash payment of 1000000 is tied to pay through Payment_PersonelPayment_Ref and
            // made in the branch's year by the branch user.
            var paid = new CashPaymentCredit { Cash_Branch_Ref = teacher.BranchID, Cash_Year_Ref = branch.YearID, Cash_User_Ref = branch.UserID, Cash_Customer_Ref = teacher.CustomerID, Cash_Number = 1,
                Cash_DocNumber = "1", Cash_RegDate = DateTime.Now, Cash_Date = DateTime.Now, Cash_Price = 1000000, Cash_Kind = 0, Cash_Cancel = false, Payment_PersonelPayment_Ref = pay };
            CashPaymentCredit.InsertCashPaymentPersonelPayment(ref paid);
            string slip = teacher.Get("/Teacher/PersonelPayment");
            // The slip row shows 3000000 due, 1000000 paid and 3000000 - 1000000 = 2000000 left.
            Assert.Matches("<td>3000000</td>\\s*<td>1000000</td>\\s*<td>2000000</td>", slip);
            // The details link is taken from the slip's HTML.
            Assert.Contains("href=\"/Home/LogOut\"", teacher.Get(Regex.Match(slip, "href=\"([^\"]*/PersonelPayment/Details/[^\"]*)\"").Groups[1].Value));
            var other = SignedIn.As("Teacher", teacher.BranchID);   // another teacher of the branch, by this slip's ID in his own slip's form
            // The other teacher gets a slip of his own, so that his slip page carries the form
            // whose ID field is then pointed at pay.
            Sql("insert into Pay_PersonelPayments (PersonelPayments_Customer_Ref, PersonelPayments_Statement_Ref, PersonelPayments_FromDate, PersonelPayments_ToDate, PersonelPayments_PricePayding)"
                + " values (@p0, @p1, now(), now(), 5000) returning PersonelPayments_ID", other.CustomerID, statement.Statement_ID);
            // The other teacher is refused both the details of pay and its confirmation through
            // his own form.
            Assert.Contains("دسترسی مجاز نیست.", other.Get("/Teacher/PersonelPayment/Details/" + pay));
            Assert.Contains("دسترسی مجاز نیست.", other.Send("/Teacher/PersonelPayment", "Confirmed=2", "ID", pay.ToString()));
            // The owner's confirmation shows in the slip's status cell.
            Assert.Contains("<td>تایید</td>", teacher.Send("/Teacher/PersonelPayment", "Confirmed=1"));
        });

        /// <summary>SQL text on DefaultConnection (values as @p0, @p1, …): the first column of the first row.</summary>
        static long Sql(string text, params object[] values)
        {
            // A new connection is opened for each call and disposed of when the using block ends.
            using (var con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
            {
                var com = new SqlCommand(text, con);
                // Each value becomes @p0, @p1 and so on, in the order given.
                for (int i = 0; i < values.Length; i++) com.Parameters.AddWithValue("@p" + i, values[i]);
                con.Open();
                object result = com.ExecuteScalar();
                // The first column of the first row is converted to long; no row or a database
                // null gives 0.
                return result == null || result is DBNull ? 0 : Convert.ToInt64(result);
            }
        }

        /// <summary>
        /// Runs as each role. The profile keeps a phone and an education history row. Saving
        /// details is refused for a national code another customer already holds, but accepted with
        /// the user's own code.
        /// </summary>
        [Theory]
        [InlineData("Student")]
        [InlineData("Teacher")]
        public void ProfileKeepsPhonesHistoryAndDetails(string role) => SignedIn.Run(a =>
        {
            var user = SignedIn.As(a[0]);
            // The user's national code is set to its user name so that the form below can send it
            // back unchanged.
            var self = Pub_Customer.SelectPub_Customer(string.Empty, null, user.CustomerID);
            self.Customer_NCode = user.UserName;
            Pub_Customer.UpdatePub_Customer(self);
            string profile = "/" + a[0] + "/Profile";
            // The profile form shows the first name the user was created with.
            Assert.Contains("value=\"Sara\"", user.Get(profile));
            // The phone is entered in Persian digits and shown in ASCII digits, 09120000000.
            Assert.Matches("(?s)href=\"/Home/LogOut\".*09120000000", user.Send(profile, "/Phone/Register", "CustomerPhoneRel_Phone", "۰۹۱۲۰۰۰۰۰۰۰"));   // back on the profile page
            Assert.Contains("<td>Grammar</td>", user.Send(profile, "/History/Register", "EducationHistory_Course", "Grammar", "EducationHistory_University", "Tehran"));
            // Another customer of the same company holds the code "other" plus the user name, for
            // the duplicate check.
            var other = new Pub_Customer { Customer_Company_Ref = user.CompanyID, Customer_FName = "Other", Customer_NCode = "other" + user.UserName, Customer_RegDate = DateTime.Now };
            Pub_Customer.InsertPub_Customer(ref other);
            string[] form = { "Customer_FName", "Reza", "Customer_LName", "Karimi", "Customer_NCode", other.Customer_NCode };
            // The message shows once: the profile's partials leave it to the layout.
            Assert.Single(Regex.Matches(user.Send(profile, "/" + a[0] + "/Register", form), "کد ملی قبلاً استفاده شده است."));
            // form[5] is the national code's value; setting it to the user name restores the
            // user's own code.
            form[5] = user.UserName;
            string saved = user.Send(profile, "/" + a[0] + "/Register", form);
            // The saved message also appears exactly once, and the new first name is in the form.
            Assert.Single(Regex.Matches(saved, "اطلاعات ثبت شد."));
            Assert.Contains("value=\"Reza\"", saved);
        }, role);

        /// <summary>
        /// Puts an online room on School's class. The teacher's GoToRoom leads to a join address,
        /// while another teacher and the student do not get in.
        /// </summary>
        [Fact]
        public void OnlineRoomOpensThroughTheConferenceStandIn() => SignedIn.Run(() =>
        {
            var teacher = SignedIn.As("Teacher");
            var student = SignedIn.As("Student", teacher.BranchID);
            var school = new School(teacher, student);
            // A room with a fresh GUID as its BigBlueButton ID, type 3 and status 1.
            var room = new Edu_OnlineClass { OnlineClass_Class_Ref = school.ClassID, OnlineClass_BigBlueButton_ID = Guid.NewGuid(), OnlineClass_AdobeConnect_ID = "", OnlineClass_Name = "Room A",
                OnlineClass_Title = "Room A", OnlineClass_Status = 1, OnlineClass_Type = 3, OnlineClass_CreateTime = DateTime.Now, OnlineClass_Url = "", OnlineClass_Description = "" };
            Edu_OnlineClass.InsertEdu_OnlineClass(ref room);
            Assert.Contains("Starter A", teacher.Get("/Teacher/OnlineClass"));
            Assert.Contains("Room A", teacher.Get("/Teacher/OnlineClass/Room/" + school.ClassID));
            // GetAsync follows the redirect, so the final request URI is where GoToRoom sent the
            // teacher.
            var joined = teacher.Client.GetAsync("/Teacher/OnlineClass/GoToRoom/" + room.OnlineClass_ID).Result.RequestMessage.RequestUri.ToString();
            // The join query carries the teacher's full name and a checksum.
            Assert.Contains("/join?fullName=Sara", joined);
            Assert.Contains("checksum=", joined);
            var other = SignedIn.As("Teacher", teacher.BranchID);   // another teacher of the branch, by the same class and room
            // The other teacher's room list for the class lacks the room, and GoToRoom by the
            // room's ID is refused.
            Assert.DoesNotContain("Room A", other.Get("/Teacher/OnlineClass/Room/" + school.ClassID));
            Assert.Contains("دسترسی مجاز نیست.", other.Get("/Teacher/OnlineClass/GoToRoom/" + room.OnlineClass_ID));
            Assert.Contains("Starter A", student.Get("/Student/OnlineClass"));
            Assert.Matches("(?s)href=\"/Home/LogOut\".*Room A", student.Get("/Student/OnlineClass/Rooms/" + school.ClassID));
            // The student sees the room, but GoToRoom answers with a message instead of a join
            // address.
            Assert.Contains("در حال برگزاری نیست.", student.Get("/Student/OnlineClass/GoToRoom/" + room.OnlineClass_ID));
        });

        /// <summary>
        /// Without settings, the new-exam page offers nothing. Once there is a registration window,
        /// a term open for exams and an exam, the student adds the exam to the basket. Registration
        /// is held back while the window is closed, then goes through and sends the student to
        /// payment.
        /// </summary>
        [Fact]
        public void StudentRegistersForAFreeExam() => SignedIn.Run(() =>
        {
            var student = SignedIn.As("Student");
            // No free-exam setting exists yet for the branch.
            Assert.Contains("تنظیمات ثبت نام آزمون یافت نشد", student.Get("/Student/FreeExam/New"));
            var term = new Edu_Term { Term_Company_Ref = student.CompanyID, Term_Branch_Ref = student.BranchID, Term_Name = "Summer" };
            Edu_Term.InsertEdu_Term(ref term);
            // The registration window runs from a day ago to a day ahead.
            var setting = new Por_FreeExamSetting { FreeExamSetting_Branch_Ref = student.BranchID, FreeExamSetting_BeginDate = DateTime.Now.AddDays(-1), FreeExamSetting_EndDate = DateTime.Now.AddDays(1) };
            Por_FreeExamSetting.InsertPor_FreeExamSetting(ref setting);
            // The term is opened for free exams in the branch.
            var examTerm = new Por_FreeExamTerm { FreeExamTerm_Branch_Ref = student.BranchID, FreeExamTerm_Term_Ref = term.Term_ID };
            Por_FreeExamTerm.InsertPor_FreeExamTerm(ref examTerm);
            var exam = new Edu_FreeExam { FreeExam_Branch_Ref = student.BranchID, FreeExam_Term_Ref = term.Term_ID, FreeExam_Name = "Placement", FreeExam_Capacity = 10,
                FreeExam_Date = DateTime.Today.AddDays(7), FreeExam_Time = "09:00", FreeExam_ResultTime = "", FreeExam_Address = "Hall", FreeExam_Price = 500 };
            Edu_FreeExam.InsertEdu_FreeExam(ref exam);
            Assert.Contains("Placement", student.Get("/Student/FreeExam/New"));
            // Adding to the basket is a GET by exam ID; a second add is refused as already in the
            // basket.
            string basket = student.Get("/Student/FreeExam/Basket/Register/" + exam.FreeExam_ID);
            Assert.Matches("(?s)href=\"/Home/LogOut\".*آزمون به سبد ثبت نام اضافه شد", basket);
            Assert.Contains("این آزمون به سبد ثبت نام افزوده شده است", student.Get("/Student/FreeExam/Basket/Register/" + exam.FreeExam_ID));
            // Out of the registration window, Register sends the student back to New and registers nothing.
            setting.FreeExamSetting_EndDate = DateTime.Now.AddHours(-1);
            Por_FreeExamSetting.UpdatePor_FreeExamSetting(setting);
            // The final request URI after the redirect is compared by path and query.
            Assert.Equal("/Student/FreeExam/New", student.Client.GetAsync("/Student/FreeExam/Register").Result.RequestMessage.RequestUri.PathAndQuery);
            Assert.DoesNotContain("Placement", student.Get("/Student/FreeExam"));
            // The window is reopened for a day.
            setting.FreeExamSetting_EndDate = DateTime.Now.AddDays(1);
            Por_FreeExamSetting.UpdatePor_FreeExamSetting(setting);
            // Registering now redirects to a payment page whose query marks it as an exam payment.
            var paid = student.Client.GetAsync("/Student/FreeExam/Register").Result.RequestMessage.RequestUri.PathAndQuery;
            Assert.StartsWith("/Student/Payment/", paid);
            Assert.EndsWith("?typ=exam", paid);
            string mine = student.Get("/Student/FreeExam");
            Assert.Contains("Placement", mine);
            // The exam's price of 500 is listed with it.
            Assert.Contains("<td>500</td>", mine);
            Assert.Contains("href=\"/Home/LogOut\"", student.Get(Regex.Match(mine, "href=\"(/Student/FreeExam/Payment/[^\"]*)\"").Groups[1].Value));
            // Once registered, the exam cannot be added again, and the basket is empty after the
            // registration.
            Assert.Contains("شما قبلا در این آزمون ثبت نام نموده اید", student.Get("/Student/FreeExam/Basket/Register/" + exam.FreeExam_ID));
            Assert.DoesNotContain("Placement", student.Get("/Student/FreeExam/Basket"));
        });

        /// <summary>
        /// Registers the student in School's class through the registration basket. It checks the
        /// missing-settings case, a window with a term open for registration, the class's times,
        /// adding twice, a closed window and registering once.
        /// </summary>
        [Fact]
        public void StudentRegistersInAClassThroughTheBasket() => SignedIn.Run(() =>
        {
            var teacher = SignedIn.As("Teacher");
            var student = SignedIn.As("Student", teacher.BranchID);
            // No registration setting exists yet for the branch.
            Assert.Contains("تنظیمات ثبت نام یافت نشد", student.Get("/Student/Registration/New"));
            // School registers a different student, so this student starts out unregistered in the
            // class.
            var school = new School(teacher, SignedIn.As("Student", teacher.BranchID));
            // The window runs from a day ago to a day ahead, with CheckCourseOrder off.
            var setting = new Por_RegSetting { RegSetting_Branch_Ref = teacher.BranchID, RegSetting_BeginDate = DateTime.Now.AddDays(-1), RegSetting_EndDate = DateTime.Now.AddDays(1), RegSetting_CheckCourseOrder = false };
            Por_RegSetting.InsertPor_RegSetting(ref setting);
            // School's term, Spring, is opened for registration in the branch.
            var regTerm = new Por_RegistrationTerm { RegistrationTerm_Branch_Ref = teacher.BranchID, RegistrationTerm_Term_Ref = school.TermID };
            Por_RegistrationTerm.InsertPor_RegistrationTerm(ref regTerm);
            string classes = student.Get("/Student/Registration/New");
            Assert.Contains("Starter A", classes);
            Assert.Contains("<td>10:00</td>", student.Get(Regex.Match(classes, "href=\"(/Student/Class/Time/[^\"]*)\"").Groups[1].Value));   // the class's times
            // The field pair sent with each add to the basket, naming School's class.
            string[] row = { "=ClassID", school.ClassID.ToString() };
            string basket = student.Send("/Student/Registration/New", "/Student/Registration/Basket/Register", row);
            Assert.Matches("(?s)href=\"/Home/LogOut\".*کلاس به سبد ثبت نام اضافه شد", basket);
            // The basket row shows the class's price of 1000 from School.
            Assert.Contains("<td>1000</td>", basket);
            Assert.Contains("این کلاس به سبد ثبت نام افزوده شده است.", student.Send("/Student/Registration/New", "/Student/Registration/Basket/Register", row));
            setting.RegSetting_EndDate = DateTime.Now.AddMinutes(-1);   // the window has closed since the class was added
            Por_RegSetting.UpdatePor_RegSetting(setting);
            // Registering while the window is closed returns the window message, and the
            // registration list stays without the class.
            Assert.Contains("زمان فعال بودن ثبت نام", student.Send("/Student/Registration/Basket", "/Student/Registration/Register"));
            Assert.DoesNotContain("Starter A", student.Get("/Student/Registration"));
            setting.RegSetting_EndDate = DateTime.Now.AddDays(1);
            Por_RegSetting.UpdatePor_RegSetting(setting);
            // With the window reopened, the basket is registered.
            student.Send("/Student/Registration/Basket", "/Student/Registration/Register");
            Assert.Contains("Starter A", student.Get("/Student/Registration"));
            // A class already registered cannot go back into the basket, and Register with an
            // empty basket reports that no class is chosen.
            Assert.Contains("ثبت نام قبلاً انجام شده است.", student.Send("/Student/Registration/New", "/Student/Registration/Basket/Register", row));
            Assert.Contains("کلاسی انتخاب نشده است", student.Get("/Student/Registration/Register"));
        });

        /// <summary>
        /// Puts School's course on a waiting list in a term opened for waiting, through a basket of
        /// its own.
        /// </summary>
        [Fact]
        public void StudentJoinsAWaitingList() => SignedIn.Run(() =>
        {
            var teacher = SignedIn.As("Teacher");
            var student = SignedIn.As("Student", teacher.BranchID);
            // As in the registration test, School's registration goes to a different student.
            var school = new School(teacher, SignedIn.As("Student", teacher.BranchID));
            var setting = new Por_WaitSetting { WaitSetting_Branch_Ref = teacher.BranchID, WaitSetting_BeginDate = DateTime.Now.AddDays(-1), WaitSetting_EndDate = DateTime.Now.AddDays(1) };
            Por_WaitSetting.InsertPor_WaitSetting(ref setting);
            var waitTerm = new Por_WaitingTerm { WaitingTerm_Branch_Ref = teacher.BranchID, WaitingTerm_Term_Ref = school.TermID };
            Por_WaitingTerm.InsertPor_WaitingTerm(ref waitTerm);
            // The page lists School's term Spring and its course Starter.
            string page = student.Get("/Student/Waiting/New");
            Assert.Contains("Spring", page);
            Assert.Contains("Starter", page);
            // The department is chosen in the form that adds the course, without "انتخاب" first.
            Assert.Contains("name=\"DepartmentID\"", Regex.Match(page, "<form[^>]*Basket/Register.*?</form>", RegexOptions.Singleline).Value);
            // The department, term and course IDs from School name the course to reserve.
            string[] form = { "DepartmentID", school.DepartmentID.ToString(), "TermID", school.TermID.ToString(), "CourseID", school.CourseID.ToString() };
            string basket = student.Send("/Student/Waiting/New", "/Student/Waiting/Basket/Register", form);
            Assert.Matches("(?s)href=\"/Home/LogOut\".*درس به سبد ثبت نام اضافه شد", basket);
            // The basket row shows the department's name from School.
            Assert.Contains("<td>Languages</td>", basket);
            // A second add is refused while the course is in the basket; after registering, it is
            // refused because the student is already on the list.
            Assert.Contains("این درس به سبد رزرو افزوده شده است", student.Send("/Student/Waiting/New", "/Student/Waiting/Basket/Register", form));
            student.Send("/Student/Waiting/Basket", "/Student/Waiting/Register");
            Assert.Contains("Starter", student.Get("/Student/Waiting"));
            Assert.Contains("شما قبلا در این درس پیش ثبت نام نموده اید", student.Send("/Student/Waiting/New", "/Student/Waiting/Basket/Register", form));
        });

        /// <summary>
        /// Answers a public poll attached to School's class once, and asks once for a certificate
        /// that can be requested.
        /// </summary>
        [Fact]
        public void StudentAnswersAClassPollOnceAndAsksForACertificateOnce() => SignedIn.Run(() =>
        {
            var teacher = SignedIn.As("Teacher");
            var student = SignedIn.As("Student", teacher.BranchID);
            var school = new School(teacher, student);
            // A public, active poll with one active question and one active option, tied to
            // School's class by a ClassPollRel row.
            var poll = new Por_Poll { Poll_Company_Ref = teacher.CompanyID, Poll_Branch_Ref = teacher.BranchID, Poll_Title = "Feedback", Poll_Description = "", Poll_IsPublic = true, Poll_Active = true };
            Por_Poll.InsertPor_Poll(ref poll);
            var question = new Por_PollQuestion { PollQuestion_Poll_Ref = poll.Poll_ID, PollQuestion_Title = "Teaching?", PollQuestion_Active = true };
            Por_PollQuestion.InsertPor_PollQuestion(ref question);
            var option = new Por_PollQuestionOption { PollQuestionOption_PollQuestion_Ref = question.PollQuestion_ID, PollQuestionOption_Title = "Good", PollQuestionOption_Active = true };
            Por_PollQuestionOption.InsertPor_PollQuestionOption(ref option);
            var classPoll = new Por_ClassPollRel { ClassPollRel_Class_Ref = school.ClassID, ClassPollRel_Poll_Ref = poll.Poll_ID };
            Por_ClassPollRel.InsertPor_ClassPollRel(ref classPoll);
            Assert.Contains("Feedback", student.Get("/Student/Poll/List"));
            Assert.Contains("Feedback", student.Get("/Student/Poll/Class/List"));
            string form = student.Get("/Student/Poll/Class/" + classPoll.ClassPollRel_ID);
            Assert.Contains("Teaching?", form);
            Assert.Contains("Good", form);
            // The single answer names the question and its option by ID.
            string answers = "[{\"PollAnswerQuestion_PollQuestion_Ref\":" + question.PollQuestion_ID + ",\"PollAnswerQuestion_PollQuestionOption_Ref\":" + option.PollQuestionOption_ID + "}]";
            // The fields a direct post needs, since it does not come from the poll page's form.
            string[] post = { "Poll_ID", poll.Poll_ID.ToString(), "ClassPollRel_ID", classPoll.ClassPollRel_ID.ToString(), "PollAnswerQuestionList", answers };
            Assert.Contains("پاسخ ثبت شد.", student.Send("/Student/Poll/Class/" + classPoll.ClassPollRel_ID, "/Student/Poll/Register", "PollAnswerQuestionList", answers));
            // After answering, both the poll page and a direct post of the same answer are refused
            // as already taken.
            Assert.Contains("شما قبلا در این نظرسنجی شرکت کرده اید.", student.Get("/Student/Poll/Class/" + classPoll.ClassPollRel_ID));
            Assert.Contains("شما قبلا در این نظرسنجی شرکت کرده اید.", student.Post("/Student/Poll/Register", post));
            // A certificate the company lets students request.
            var certificate = new Edu_Certificate { Certificate_Company_Ref = teacher.CompanyID, Certificate_Name = "Level One", Certificate_LName = "", Certificate_Picture = "", Certificate_Description = "", Certificate_CanRequest = true };
            Edu_Certificate.InsertEdu_Certificate(ref certificate);
            Assert.Contains("Level One", student.Get("/Student/Certificate/List"));
            // The request is made by GET, and a second GET is refused as already requested.
            Assert.Contains("درخواست شما ثبت شد", student.Get("/Student/Certificate/Request/" + certificate.Certificate_ID));
            Assert.Contains("شما قبلاً برای این گواهینامه درخواست داده اید.", student.Get("/Student/Certificate/Request/" + certificate.Certificate_ID));
        });

        /// <summary>
        /// Holds a one-question online exam for School's class, and has the student take it and
        /// finish. Afterwards neither the take page nor Take starts a second attempt.
        /// </summary>
        [Fact]
        public void StudentTakesAnOnlineExamOnce() => SignedIn.Run(() =>
        {
            var teacher = SignedIn.As("Teacher");
            var student = SignedIn.As("Student", teacher.BranchID);
            var school = new School(teacher, student);
            var exam = new Exm_OnlineExam { OnlineExam_Company_Ref = teacher.CompanyID, OnlineExam_Name = "Quiz", OnlineExam_Description = "" };
            Exm_OnlineExam.InsertExm_OnlineExam(ref exam);
            // The holding runs from an hour ago to an hour ahead and is linked to School's class.
            var holding = new Exm_OnlineExamHolding { OnlineExamHolding_OnlineExam_Ref = exam.OnlineExam_ID, OnlineExamHolding_BeginDate = DateTime.Now.AddHours(-1), OnlineExamHolding_EndDate = DateTime.Now.AddHours(1), OnlineExamHolding_Description = "" };
            Exm_OnlineExamHolding.InsertExm_OnlineExamHolding(ref holding);
            var held = new Exm_HoldingClassRel { HoldingClassRel_OnlineExamHolding_Ref = holding.OnlineExamHolding_ID, HoldingClassRel_Class_Ref = school.ClassID };
            Exm_HoldingClassRel.InsertExm_HoldingClassRel(ref held);
            var question = new Exm_OnlineExamQuestion { OnlineExamQuestion_OnlineExam_Ref = exam.OnlineExam_ID, OnlineExamQuestion_Text = "Two and two?", OnlineExamQuestion_Grade = 1,
                OnlineExamQuestion_Picture = "", OnlineExamQuestion_Video = "", OnlineExamQuestion_Audio = "", OnlineExamQuestion_AnswerText = "", OnlineExamQuestion_AnswerPic = "" };
            Exm_OnlineExamQuestion.InsertExm_OnlineExamQuestion(ref question);
            // The only option is the right answer.
            var option = new Exm_OnlineExamQuestionOption { OnlineExamQuestionOption_OnlineExamQuestion_Ref = question.OnlineExamQuestion_ID, OnlineExamQuestionOption_Text = "Four",
                OnlineExamQuestionOption_Picture = "", OnlineExamQuestionOption_IsAnswer = true, OnlineExamQuestionOption_Feedback = "" };
            Exm_OnlineExamQuestionOption.InsertExm_OnlineExamQuestionOption(ref option);
            Assert.Contains("Quiz", student.Get("/Student/OnlineExam/List"));
            // Take redirects, and the take's ID is read from the final address.
            var taken = student.Client.GetAsync("/Student/OnlineExam/Take/" + held.HoldingClassRel_ID).Result;
            // For an address /Student/OnlineExam/55 the segments are "/", "Student/",
            // "OnlineExam/" and "55", so index 3 is the ID.
            string takeID = taken.RequestMessage.RequestUri.Segments[3];
            string page = taken.Content.ReadAsStringAsync().Result;
            Assert.Contains("Two and two?", page);
            Assert.Contains("Four", page);
            string answers = "[{\"TakeAnswer_OnlineExamQuestion_Ref\":" + question.OnlineExamQuestion_ID + ",\"TakeAnswer_OnlineExamQuestionOption_Ref\":" + option.OnlineExamQuestionOption_ID + "}]";
            // Answering without Finished keeps the exam open, and the page still shows the
            // end-exam text.
            Assert.Contains("پایان آزمون", student.Send("/Student/OnlineExam/" + takeID, "/Student/OnlineExam/Answer", "AnswerList", answers));
            // With Finished set to "on", the answers are registered and the exam closes.
            Assert.Contains("پاسخ شما ثبت شد", student.Send("/Student/OnlineExam/" + takeID, "/Student/OnlineExam/Answer", "AnswerList", answers, "Finished", "on"));
            Assert.Contains("در این آزمون قبلاً شرکت کرده اید", student.Get("/Student/OnlineExam/" + takeID));
            Assert.Contains("در این آزمون قبلاً شرکت کرده اید", student.Get("/Student/OnlineExam/Take/" + held.HoldingClassRel_ID));   // no second take
        });

        /// <summary>
        /// Runs as each role. A mismatched repeat and a wrong current password are each refused,
        /// and the right pair changes the password.
        /// </summary>
        [Theory]
        [InlineData("Student")]
        [InlineData("Teacher")]
        public void PasswordChangesOnlyWithTheOldOneAndAMatchingRepeat(string role) => SignedIn.Run(a =>
        {
            var user = SignedIn.As(a[0]);
            string page = "/" + a[0] + "/ChangePassword";
            // The repeat differs from the new password.
            Assert.Contains("تائید رمز نامعتبر", user.Send(page, page, "OldPassword", "pass1234", "NewPassword", "new12345", "ConfirmPassword", "other123"));
            // The current password given is wrong, though the new pair matches.
            Assert.Contains("رمز فعلی اشتباه وارد شده است", user.Send(page, page, "OldPassword", "wrong123", "NewPassword", "new12345", "ConfirmPassword", "new12345"));
            // pass1234 is taken as the user's current password; with it and a matching repeat, the
            // change goes through.
            Assert.Contains("رمز عبور تغییر کرد", user.Send(page, page, "OldPassword", "pass1234", "NewPassword", "new12345", "ConfirmPassword", "new12345"));
            // Membership now accepts the new password.
            Assert.True(Membership.ValidateUser(user.UserName, "new12345"));
        }, role);

        /// <summary>A class of the teacher's branch (term, course, two sessions, a final exam) that the student attends.</summary>
        public class School
        {
            /// <summary>
            /// IDs of the rows the constructor inserts, from which tests build addresses, JSON and
            /// further rows.
            /// </summary>
            public long TermID, DepartmentID, CourseID, ClassID, RegistrationID, SessionID, ExamID, ExamScoreID;

            /// <summary>
            /// Inserts rows in dependency order: department, term, course group, course, then the
            /// exam with its department link and its final score Writing out of 20. Then come the
            /// class, its main teacher, a weekly time, two sessions and finally the registration.
            /// Each Insert takes its entity by ref, and the new ID is read from the entity
            /// afterwards.
            /// </summary>
            public School(SignedIn teacher, SignedIn student)
            {
                var department = new Pub_Department { Department_Company_Ref = teacher.CompanyID, Department_Branch_Ref = teacher.BranchID, Department_Name = "Languages" };
                Pub_Department.InsertPub_Department(ref department);
                DepartmentID = department.Department_ID;
                var term = new Edu_Term { Term_Company_Ref = teacher.CompanyID, Term_Branch_Ref = teacher.BranchID, Term_Department_Ref = DepartmentID, Term_Name = "Spring", Term_IsCurrent = true };
                Edu_Term.InsertEdu_Term(ref term);
                TermID = term.Term_ID;
                var group = new Edu_CourseGroup { CourseGroup_Company_Ref = teacher.CompanyID, CourseGroup_Department_Ref = DepartmentID, CourseGroup_Name = "English" };
                Edu_CourseGroup.InsertEdu_CourseGroup(ref group);
                // The course has two sessions at a salary of 1000 and is shown to students for
                // registration and for waiting.
                var course = new Edu_Course { Course_CourseGroup_Ref = group.CourseGroup_ID, Course_Branch_Ref = teacher.BranchID, Course_Department_Ref = DepartmentID, Course_Name = "Starter", Course_SessionCount = 2, Course_Salary = 1000, Course_StudentShowReg = true, Course_StudentShowWait = true };
                Edu_Course.InsertEdu_Course(ref course);
                CourseID = course.Course_ID;
                // The exam's pass score is 10; the 17 entered in the score test passes against it.
                var exam = new Edu_Exam { Exam_Company_Ref = teacher.CompanyID, Exam_Name = "Final", Exam_PassScore = 10 };
                Edu_Exam.InsertEdu_Exam(ref exam);
                ExamID = exam.Exam_ID;
                var examDepartment = new Edu_ExamDepartmentRel { ExamDepartmentRel_Exam_Ref = ExamID, ExamDepartmentRel_Department_Ref = DepartmentID };
                Edu_ExamDepartmentRel.InsertEdu_ExamDepartmentRel(ref examDepartment);
                var examScore = new Edu_ExamScore { ExamScore_Exam_Ref = ExamID, ExamScore_Name = "Writing", ExamScore_TopOfScore = 20, ExamScore_FinalScore = true, ExamScore_ShowTranscript = true };
                Edu_ExamScore.InsertEdu_ExamScore(ref examScore);
                ExamScoreID = examScore.ExamScore_ID;
                // The class has the course's two sessions and price of 1000, room for 10, begins
                // today and is shown to students.
                var cls = new Edu_Class { Class_Branch_Ref = teacher.BranchID, Class_Term_Ref = TermID, Class_Department_Ref = DepartmentID, Class_Course_Ref = CourseID, Class_Title = "Starter A", Class_Capacity = 10, Class_SessionCount = 2, Class_Salary = 1000, Class_BeginDate = DateTime.Today, Class_StudentShow = true };
                Edu_Class.InsertEdu_Class(ref cls);
                ClassID = cls.Class_ID;
                var link = new Edu_ClassTeacherRel { ClassTeacherRel_Class_Ref = ClassID, ClassTeacherRel_Teacher_Ref = teacher.CustomerID, ClassTeacherRel_MainTeacher = true };
                Edu_ClassTeacherRel.InsertEdu_ClassTeacherRel(ref link);
                // One weekly slot on day 1, from 10:00 to 11:30, which is the time the
                // registration test looks for.
                var time = new Edu_ClassTime { ClassTime_Class_Ref = ClassID, ClassTime_Day = 1, ClassTime_BeginTime = "10:00", ClassTime_EndTime = "11:30" };
                Edu_ClassTime.InsertEdu_ClassTime(ref time);
                // Session 1 is dated yesterday (AddDays(1 - 2)) and session 2 today (AddDays(0)),
                // each with the teacher as its main session teacher.
                for (int no = 1; no <= 2; no++)
                {
                    var session = new Edu_ClassSessions { ClassSessions_Class_Ref = ClassID, ClassSessions_No = no, ClassSessions_Date = DateTime.Today.AddDays(no - 2), ClassSessions_BeginTime = "10:00", ClassSessions_EndTime = "11:30", ClassSessions_Status = 1 };
                    Edu_ClassSessions.InsertEdu_ClassSessions(ref session);
                    var sessionTeacher = new Edu_ClassSessionTeacherRel { ClassSessionTeacherRel_ClassSessions_Ref = session.ClassSessions_ID, ClassSessionTeacherRel_Teacher_Ref = teacher.CustomerID, ClassSessionTeacherRel_MainTeacher = true };
                    Edu_ClassSessionTeacherRel.InsertEdu_ClassSessionTeacherRel(ref sessionTeacher);
                    // SessionID keeps the first session, the one dated yesterday.
                    if (no == 1) SessionID = session.ClassSessions_ID;
                }
                // A confirmed registration of the student at 1000 for two sessions.
                var registration = new Edu_Registration { Registration_Class_Ref = ClassID, Registration_Student_Ref = student.CustomerID, Registration_RegDate = DateTime.Now, Registration_Salary = 1000, Registration_SessionCount = 2, Registration_Ok = true };
                Edu_Registration.InsertEdu_Registration(ref registration);
                RegistrationID = registration.Registration_ID;
            }
        }
    }
}
