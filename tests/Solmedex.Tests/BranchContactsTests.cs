/*
 * End-to-end tests drive the branch back office over HTTP as signed-in users, each test running
 * inside SignedIn.Run. They read the HTML responses with regular expressions to pull out row IDs,
 * anti-forgery tokens and the data attributes the pages' scripts use, then assert on the page
 * text. Setup rows are often inserted straight through the data classes, whose Insert methods take
 * the row by ref and leave its new ID on it. Scalar reads the database directly to check what a
 * page stored. SMS tests point the branch's SMS address at a local HttpListener from SmsListener
 * and assert on the query string of the request it receives.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using QuameTia;
using Xunit;

namespace Solmedex.Tests
{
    /// <summary>The branch's back office: contacts, advice, exams, files, caller ID, messages and SMS (the Branch contact controllers).</summary>
    public class BranchContactsTests
    {
        /// <summary>
        /// Makes a 9-character name: "n" plus the first 8 hex digits of a fresh GUID, for example
        /// n3f2a9c01. Each test's rows can then be found by keyword and told apart from rows left
        /// by other tests or runs.
        /// </summary>
        static string NewName() => "n" + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>
        /// Runs one SQL statement on its own connection from the DefaultConnection string and
        /// returns its single value as text. Tests use it to read IDs the pages don't show in a
        /// parsable form and to check what a page stored.
        /// </summary>
        static string Scalar(string sql, params object[] values)
        {
            using (var conn = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
            {
                var cmd = new System.Data.SqlClient.SqlCommand(sql, conn);
                // Values bind by position: values[0] becomes @p0, values[1] becomes @p1, and so
                // on, so the SQL must use that naming. AddWithValue takes each parameter's type
                // from the CLR type of the value passed, which is why IDs read from pages are
                // passed through long.Parse.
                for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
                conn.Open();
                // ExecuteScalar gives the first column of the first row. With no row it gives
                // null, and Convert.ToString turns that into "", as it does DBNull, so a missing
                // row compares as an empty string. A count comes back as text such as "2".
                return Convert.ToString(cmd.ExecuteScalar());
            }
        }

        /// <summary>An SMS address on this machine: a listener on a free port of 127.0.0.1.</summary>
        internal static HttpListener SmsListener(out string url)
        {
            // Binding to port 0 lets the OS pick a free loopback port. The TCP listener is stopped
            // as soon as the number is read, so only the number is carried over to the
            // HttpListener.
            var port = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            port.Start();
            // The trailing slash is required because HttpListener prefixes must end in "/". This
            // same string is what tests save as the branch's SMS address, so requests the
            // application sends there reach the returned listener.
            url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            // The listener is returned already started. The caller owns it, disposes it with
            // using, and takes each incoming SMS request through GetContextAsync.
            listener.Start();
            return listener;
        }

        /// <summary>A branch list page: add a row through its form, see it, rename it, delete it through its row's link (Marketing: its row's form, on the page's first load with a row after it,
        /// and another branch's user can neither rename nor delete it, nor can a link to its delete).</summary>
        [Theory]
        [InlineData("/Branch/ContactStatus", "ContactStatus_Name")]
        [InlineData("/Branch/Description", "Description_Text")]
        [InlineData("/Branch/Exam", "Exam_Name", "Exam_PassScore", "10", "Exam_FailScore", "5")]
        [InlineData("/Branch/Marketing", "MarketingType_Name")]
        [InlineData("/Branch/Tag", "Tag_Name")]
        public void ListKeepsItsRows(string page, string nameField, params string[] fields) => SignedIn.Run(a =>
        {
            var user = SignedIn.As("Branch");
            // The ID field is named from the name field's prefix. For example,
            // "ContactStatus_Name".Split('_')[0] is "ContactStatus", which gives
            // "ContactStatus_ID", and "Exam_Name" gives "Exam_ID".
            string page_ = a[0], name = NewName(), idField = a[1].Split('_')[0] + "_ID";
            // The name pair is posted first and any extra pairs follow it. The Exam page therefore
            // also posts Exam_PassScore 10 and Exam_FailScore 5, while the other pages post only
            // their name.
            string html = user.Send(page_, page_ + "/Register", new[] { a[1], name }.Concat(a.Skip(2)).ToArray());
            Assert.DoesNotContain("class=\"error\"", html);
            // Cutting the page at the new row's name cell makes the first delete link matched the
            // one in that row, not in an earlier row. If the name is missing, IndexOf gives -1 and
            // Substring throws, so the test fails here.
            string id = Regex.Match(html.Substring(html.IndexOf("<td>" + name + "</td>")), page_ + "/Delete/(\\d+)").Groups[1].Value;
            // Posting the same ID with a changed name edits the row in place. The "x" suffix lets
            // later asserts tell the renamed row from the original name.
            html = user.Send(page_, page_ + "/Register", "=" + idField, id, a[1], name + "x");
            Assert.Contains(name + "x", html);
            // Only Marketing is tested here against a bare delete link and against another
            // branch's user; the other pages go straight to the final delete.
            if (page_ == "/Branch/Marketing")
            {
                // This is a bare GET on the delete link, and its response is ignored. The assert
                // after the refused posts shows the row still listed, so this GET did not delete
                // it.
                user.Client.GetAsync(page_ + "/Delete/" + id).Wait();
                var other = SignedIn.As("Branch");
                // The other user adds a row of its own only to get a page carrying a valid
                // __RequestVerificationToken for its own session. The hidden input's value is
                // taken from that page.
                string token = Regex.Match(other.Send(page_, page_ + "/Register", a[1], name), "__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]*)\"").Groups[1].Value;
                // Both the rename and the delete carry the first user's row ID and the other
                // user's valid token. Each must answer with the refusal text.
                foreach (string action in new[] { "/Register", "/Delete/" + id })
                    Assert.Contains("دسترسی مجاز نیست", other.Post(page_ + action, idField, id, a[1], name + "y", "__RequestVerificationToken", token));
                // After the bare link and both refused posts, the first user still sees the
                // renamed row.
                Assert.Contains("<td>" + name + "x</td>", user.Get(page_));
                user.Post(page_ + "/Register", a[1], NewName());   // a row after it: its form deletes it on the page's first load too
            }
            // Marketing's row is deleted by a second user of the same branch, through Send on the
            // delete action, now that the row added above follows it. The other pages delete
            // through a GET of the row's link.
            html = page_ == "/Branch/Marketing" ? SignedIn.As("Branch", user.BranchID).Send(page_, page_ + "/Delete/" + id) : user.Get(page_ + "/Delete/" + id);
            // The renamed row contains the original name, so a page without the name shows that
            // the renamed row is gone too.
            Assert.DoesNotContain(name, html);
            Assert.DoesNotContain("class=\"error\"", html);
        }, new[] { page, nameField }.Concat(fields).ToArray());

        /// <summary>A department the branch adds gives its user access to it; renamed, then deleted with that access through its row's form;
        /// another branch's user can neither rename nor delete it, nor can a link to its delete.</summary>
        [Fact]
        public void DepartmentIsAddedRenamedAndDeletedWithItsAccess() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string name = NewName();
            string html = user.Send("/Branch/Department", "/Branch/Department/Register", "Department_Name", name);
            // The same cut-then-match as the list test applies: the first delete link after the
            // new name cell belongs to this department.
            string id = Regex.Match(html.Substring(html.IndexOf("<td>" + name + "</td>")), "/Branch/Department/Delete/(\\d+)").Groups[1].Value;
            Assert.Contains(name + "x", user.Send("/Branch/Department", "/Branch/Department/Register", "=Department_ID", id, "Department_Name", name + "x"));
            // This bare GET on the delete link is ignored. The list read after the refused posts
            // still shows the department, so the link alone did not delete it.
            user.Client.GetAsync("/Branch/Department/Delete/" + id).Wait();
            var other = SignedIn.As("Branch");
            // A token from the other user's own page, taken after it adds a department of its own,
            // makes its posts pass the token check.
            string token = Regex.Match(other.Send("/Branch/Department", "/Branch/Department/Register", "Department_Name", name), "__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]*)\"").Groups[1].Value;
            // Register and Delete/{id} are posted with the first branch's department ID, and both
            // must be refused.
            foreach (string action in new[] { "Register", "Delete/" + id })
                Assert.Contains("دسترسی مجاز نیست", other.Post("/Branch/Department/" + action, "Department_ID", id, "Department_Name", name + "y", "__RequestVerificationToken", token));
            // After the refusals, the renamed department is still in the first user's list.
            Assert.Contains("<td>" + name + "x</td>", user.Get("/Branch/Department"));
            // The department is now deleted through the first user's own Send on the delete
            // action. The page must show the deleted message, and the renamed row must be gone.
            html = user.Send("/Branch/Department", "/Branch/Department/Delete/" + id);
            Assert.Contains("اطلاعات حذف شد.", html);
            Assert.DoesNotContain(name + "x", html);
        });

        /// <summary>A contact is added, listed, given a national code, followed up (the list shows its last status and finds it by that status, and by its user picked
        /// from the branch's users, as the advice list offers them) and deleted;
        /// the same mobile again is refused; another branch's user can neither change nor delete it, nor can a link to its delete.</summary>
        [Fact]
        public void ContactIsFollowedAndDeleted() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // The list URL filters by the new name, so later page asserts only see this test's
            // contacts.
            string name = NewName(), list = "/Branch/Contact?Keyword=" + name;
            // The same field pairs are posted again below to check that a repeated mobile is
            // refused.
            string[] contact = { "Contact_FName", name, "Contact_LName", "Rad", "Contact_Mobile", "09121110000" };
            string html = user.Send(list, "/Branch/Contact/Register", contact);
            Assert.Contains("تماس ثبت شد.", html);
            // The keyword filter leaves only this contact, so the first delete link on the page is
            // its own.
            string id = Regex.Match(html, "/Branch/Contact/Delete/(\\d+)").Groups[1].Value;
            // Posting the same mobile again must give the duplicate-mobile message instead of
            // making a second row.
            Assert.Contains("شماره موبایل تکراری است", user.Send(list, "/Branch/Contact/Register", contact));
            // Next(100000000, 999999999) returns 9 digits, and its upper bound is exclusive, so
            // the code has 10 characters and starts with 1, such as 1123456789.
            string code = "1" + new Random().Next(100000000, 999999999);   // its customer has no national code: a new one is taken
            // Only the ID and the national code are posted. The response must not carry the
            // used-code message, and it must show the code in a cell of its own.
            html = user.Send(list, "/Branch/Contact/Register", "=Contact_ID", id, "Contact_NCode", code);
            Assert.DoesNotContain("کد ملی قبلاً استفاده شده است", html);
            Assert.Contains("<td>" + code + "</td>", html);
            // A contact status is inserted directly for this company and branch. The insert fills
            // status.ContactStatus_ID, which the follow-up and the status filter below both use.
            var status = new Adv_ContactStatus { ContactStatus_Company_Ref = user.CompanyID, ContactStatus_Branch_Ref = user.BranchID, ContactStatus_Name = "پیگیری " + name };
            Adv_ContactStatus.InsertAdv_ContactStatus(ref status);
            // The follow-up is tied to the contact through the follow page's URL, and its ID is
            // posted as 0. The follow list in the response shows the status name and the date as
            // posted.
            html = user.Send("/Branch/Contact/Follow/Data/" + id, "/Follow/Register", "=Follow_ID", "0", "Follow_ContactStatus_Ref", status.ContactStatus_ID.ToString(),
                "Follow_Description", "بعدا", "Follow_Date", "1403/01/11", "Follow_Time", "10:30");
            Assert.Contains("<td>پیگیری " + name + "</td>", html);
            Assert.Contains("<td>1403/01/11</td>", html);
            // The list filtered by this status finds the contact and shows the status name as its
            // last status.
            Assert.Contains("<td>پیگیری " + name + "</td>", user.Get(list + "&StatusID=" + status.ContactStatus_ID));
            // The contact has not been made a student, so the student filter must leave its name
            // out.
            Assert.DoesNotContain("<td>" + name + "</td>", user.Get(list + "&IsStudent=true"));
            // The list's user filter returns the chosen user's option as selected. It still lists
            // the contact, which this user added.
            html = user.Send(list, "", "UserID", user.UserID.ToString());
            Assert.Contains("<option value=\"" + user.UserID + "\" selected=\"selected\">", html);
            Assert.Contains("<td>" + name + "</td>", html);
            // The advice page offers the same user in its user list.
            Assert.Contains("<option value=\"" + user.UserID + "\">", user.Get("/Branch/Advice"));
            // This is another bare GET delete. The contact's later deleted message shows it
            // survived until then.
            user.Client.GetAsync("/Branch/Contact/Delete/" + id).Wait();
            var other = SignedIn.As("Branch");
            // The other user's token page needs a different mobile, because the test's mobile
            // would be refused as a duplicate.
            string token = Regex.Match(other.Send("/Branch/Contact", "/Branch/Contact/Register", "Contact_FName", name, "Contact_LName", "Sadr", "Contact_Mobile", "09121110009"),
                "__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]*)\"").Groups[1].Value;
            // Five contact actions are posted with the first branch's contact ID and status ID,
            // and each must answer with the refusal text.
            foreach (string action in new[] { "Register", "Advice/Register", "Student/Register", "Follow/Register", "Delete/" + id })
                Assert.Contains("دسترسی مجاز نیست", other.Post("/Branch/Contact/" + action, "Contact_ID", id, "Follow_Contact_Ref", id, "Follow_ContactStatus_Ref", status.ContactStatus_ID.ToString(),
                    "Follow_Date", "1403/01/12", "Follow_Time", "11:00", "__RequestVerificationToken", token));
            // The first user's delete, sent through Send, must show the deleted message and drop
            // the contact's row.
            html = user.Send(list, "/Branch/Contact/Delete/" + id + "?");
            Assert.Contains("تماس حذف شد.", html);
            Assert.DoesNotContain("<td>" + name + "</td>", html);
        });

        /// <summary>A free exam for one: a new applicant made on its page is offered to take it; a customer picked on its page registers, a second
        /// is refused until the first is canceled, the first can't come back; the first is assessed in a course picked on its row (the branch's
        /// assessment search finds it); both takers' scores are entered on the score page (found by its exam) and a part calculated from its formula,
        /// then deleted; their attendance is ticked; its sessions are made and deleted; assessed again in a session, the first keeps it.</summary>
        [Fact]
        public void FreeExamKeepsRegistrationsScoresAndSessions() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string name = NewName();
            // An exam is inserted directly with empty formula fields, and the insert fills in its
            // ID.
            var exam = new Edu_Exam { Exam_Company_Ref = user.CompanyID, Exam_Branch_Ref = user.BranchID, Exam_Name = name, Exam_LName = "", Exam_Formula = "", Exam_FormulaDesc = "" };
            Edu_Exam.InsertEdu_Exam(ref exam);
            // This entered score gets calculation parameter A, which the calculated score added
            // next uses in its formula.
            var entered = new Edu_ExamScore { ExamScore_Exam_Ref = exam.Exam_ID, ExamScore_Name = "شفاهی", ExamScore_LName = "", ExamScore_CalcParam = "A", ExamScore_Formula = "", ExamScore_FormulaDesc = "" };
            Edu_ExamScore.InsertEdu_ExamScore(ref entered);
            // A calculated score of type 3 with formula A * 2 is added through the score page, and
            // type 3 must come back selected. On the free exam's score page, each taker's
            // calculated cell is then twice their entered A.
            Assert.Contains("<option value=\"3\" selected=\"selected\">محاسباتی</option>", user.Send("/Branch/Exam/Score/Data/" + exam.Exam_ID, "/Branch/Exam/Score/Register", "=ExamScore_ID", "0",
                "ExamScore_Name", "جمع", "ExamScore_Type", "3", "ExamScore_Formula", "A * 2"));
            // Capacity 1 makes a second registration wait until one is canceled. Session count 2
            // and length 30 are what Sessions/Create builds the session times from.
            string html = user.Send("/Branch/FreeExam", "/Branch/FreeExam/Register", "FreeExam_Exam_Ref", exam.Exam_ID.ToString(), "FreeExam_Name", name,
                "FreeExam_Date", "1403/02/01", "FreeExam_Time", "09:00", "FreeExam_Capacity", "1", "FreeExam_SessionCount", "2", "FreeExam_SessionDuration", "30");
            Assert.Contains("آزمون آزاد ثبت شد.", html);
            Assert.Contains("<option value=\"" + exam.Exam_ID + "\">" + name + "</option>", html);
            Assert.Contains("<h1>آزمون تعیین سطح - Filters</h1>", user.Send("/Branch/FreeExam", "/Filters"));
            // The free exam's ID is read from the database by its unique name. details is the
            // return URL posted with the uncancel below.
            string id = Scalar("select FreeExam_ID from Edu_FreeExam where FreeExam_Name = @p0", name), details = "/Branch/Result";
            Assert.Contains("href=\"/Branch/FreeExam/Score/" + id + "\"", html);
            // Two customers are made and tied to this branch as kind 3 with Ok set. The array
            // holds their customer IDs, a first and then b.
            var customers = new[] { name + "a", name + "b" }.Select(n => { var c = new Pub_Customer { Customer_Company_Ref = user.CompanyID, Customer_FName = n, Customer_LName = "Rad", Customer_Active = true, Customer_RegDate = DateTime.Now };
                Pub_Customer.InsertPub_Customer(ref c);
                var rel = new Pub_CustomerBranchRel { CustomerBranchRel_Customer_Ref = c.Customer_ID, CustomerBranchRel_Branch_Ref = user.BranchID, CustomerBranchRel_Kind = 3, CustomerBranchRel_Ok = true };
                Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref rel); return c.Customer_ID; }).ToArray();
            // Registers one customer in this free exam through its details page, using a fixed
            // registration date.
            Func<long, string> register = customer => user.Send("/Branch/FreeExam/Details/" + id, "/Details/Register", "FreeExamDtl_Customer_Ref", customer.ToString(), "FreeExamDtl_Date", "1403/01/20");
            // A new applicant added on the free exam page comes back as JSON whose Customer_ID
            // starts with a nonzero digit, so a real ID was made.
            Assert.Matches("\"Customer_ID\":[1-9]", user.Send("/Branch/FreeExam", "/Student/Register", "Customer_FName", name + "c", "Customer_LName", "Rad"));
            Assert.Contains(name + "c Rad", user.Get("/Branch/FreeExam/Details/" + id));
            // Customer a takes the only place, and the response still offers customer b in the
            // picker.
            html = register(customers[0]);
            Assert.Contains("ثبت نام انجام شد.", html);
            Assert.Contains("<option value=\"" + customers[1] + "\">" + name + "b Rad", html);
            // Registering a again gives the already-registered message instead of a second row.
            Assert.Contains("ثبت نام قبلاً انجام شده است.", register(customers[0]));
            // Capacity 1 is now full, so b is refused with the capacity message.
            Assert.Contains("ظرفیت تکمیل شده است.", register(customers[1]));
            // a's registration ID is looked up by exam and customer, for the cancel and the
            // assessments below.
            string first = Scalar("select FreeExamDtl_ID from Edu_FreeExamDtl where FreeExamDtl_FreeExam_Ref = @p0 and FreeExamDtl_Customer_Ref = @p1", long.Parse(id), customers[0]);
            // Canceling a shows its canceled cell as True and frees the place.
            Assert.Contains("<td>True</td>", user.Send("/Branch/FreeExam/Details/" + id, "/Details/Cancel", "=ID", first));
            // b now takes the freed place.
            Assert.Contains("ثبت نام انجام شد.", register(customers[1]));
            // Setting a back to not canceled would need a second place, so it is refused with the
            // capacity message.
            Assert.Contains("ظرفیت تکمیل شده است", user.Post("/Branch/FreeExam/Details/Cancel", "ID", first, "FreeExamDtl_Canceled", "false", "returnUrl", details));

            // A course group and a course in this branch give the assessment's course picker a
            // real choice.
            var group = new Edu_CourseGroup { CourseGroup_Company_Ref = user.CompanyID, CourseGroup_Name = name };
            Edu_CourseGroup.InsertEdu_CourseGroup(ref group);
            var course = new Edu_Course { Course_CourseGroup_Ref = group.CourseGroup_ID, Course_Branch_Ref = user.BranchID, Course_Name = "دوره " + name };
            Edu_Course.InsertEdu_Course(ref course);
            // Assessed with no course: no course-student row of course 0.
            Assert.Contains("ارزیابی ثبت شد.", user.Send("/Branch/FreeExam/Details/" + id, "/Details/Assessment", "=FreeExamDtl_ID", first, "FreeExamDtl_Course_Ref", "0", "FreeExamDtl_AssessmentDate", "1403/02/01"));
            // The query finds a's customer through the registration and counts course-student rows
            // with course 0, expecting none after the assessment with no course.
            Assert.Equal("0", Scalar("select count(*) from Edu_CourseStudentRel where CourseStudentRel_Course_Ref = 0 and CourseStudentRel_Customer_Ref = (select FreeExamDtl_Customer_Ref from Edu_FreeExamDtl where FreeExamDtl_ID = @p0)", long.Parse(first)));
            // Assessed again with the real course, the row's picker must show that course
            // selected.
            html = user.Send("/Branch/FreeExam/Details/" + id, "/Details/Assessment", "=FreeExamDtl_ID", first, "FreeExamDtl_Course_Ref", course.Course_ID.ToString(), "FreeExamDtl_AssessmentDate", "1403/02/02");
            Assert.Contains("ارزیابی ثبت شد.", html);
            Assert.Contains("<option value=\"" + course.Course_ID + "\" selected=\"selected\">دوره " + name, html);
            // The branch's assessment search by a's name shows the assessment date posted.
            Assert.Contains("<td>1403/02/02</td>", user.Get("/Branch/Assessment/Search?Keyword=" + name + "a"));
            // A user of another branch searching the same keyword sees none of these names.
            Assert.DoesNotContain(name, SignedIn.As("Branch").Get("/Branch/Assessment/Search?Keyword=" + name + "a"));

            // The score page's script: a score per filled box (or calculated column) of each taker's row.
            string page = "/Branch/FreeExam/Score/" + id;
            html = user.Get(page);
            Assert.Contains("<option value=\"" + exam.Exam_ID + "\">" + name + "</option>", html);   // the exam filter, with the page's own ID left out
            // Choosing the exam on the score page's filter returns a page that links back to this
            // free exam's score page.
            Assert.Contains("href=\"" + page + "\"", user.Send(page, "/Branch/FreeExam/Score", "ExamID", exam.Exam_ID.ToString()));
            // Each score box carries data-d (the registration), data-e (the exam score), data-s
            // (the stored score ID) and data-t (the score type). The list is built as the page's
            // script would build it: boxes of type 0 get 12.5 and other types get 0, which leaves
            // the calculated value to the server.
            string scores = "[" + string.Join(",", Regex.Matches(html, "data-d=\"(\\d+)\" data-e=\"(\\d+)\" data-s=\"(\\d+)\" data-t=\"(\\d+)\"").Cast<Match>()
                .Select(c => "{\"FreeExamScore_ID\":" + c.Groups[3] + ",\"FreeExamScore_FreeExamDtl_Ref\":" + c.Groups[1] + ",\"FreeExamScore_ExamScore_Ref\":" + c.Groups[2]
                    + ",\"FreeExamScore_Score\":" + (c.Groups[4].Value == "0" ? "12.5" : "0") + ",\"ExamScore_Type\":" + c.Groups[4] + "}")) + "]";
            html = user.Send(page, "/Score/Register", "ScoreList", scores);
            Assert.Contains("نمره ثبت شد.", html);
            // Two takers each have one entered box, so 12.5 appears twice. The calculated A * 2
            // gives 12.5 × 2 = 25 for each, so 25 also appears twice.
            Assert.Equal(2, Regex.Matches(html, "value=\"12.5\"").Count);
            Assert.Equal(2, Regex.Matches(html, "value=\"25\"").Count);
            // Deleting the exam's scores returns a page with no 12.5 left in any box.
            Assert.DoesNotContain("value=\"12.5\"", user.Get("/Branch/FreeExam/Score/Delete/" + id));
            page = "/Branch/FreeExam/Attendance/" + id;
            html = user.Get(page);
            Assert.Contains("<option value=\"" + exam.Exam_ID + "\">" + name + "</option>", html);
            // The attendance page's data-d values are the takers' registration IDs, in page order.
            var takers = Regex.Matches(html, "data-d=\"(\\d+)\"").Cast<Match>().Select(m => m.Groups[1].Value).ToArray();
            // The first taker is sent as absent and the second as present, in the same shape the
            // page's script sends.
            html = user.Send(page, "/Attendance/Register", "ExamDetailList", "[{\"FreeExamDtl_ID\":" + takers[0] + ",\"FreeExamDtl_Attend\":false},{\"FreeExamDtl_ID\":" + takers[1] + ",\"FreeExamDtl_Attend\":true}]");
            Assert.Contains("حضور و غیاب ثبت شد.", html);
            // Only the present taker's box comes back checked.
            Assert.Contains("data-d=\"" + takers[1] + "\" checked", html);
            Assert.DoesNotContain("data-d=\"" + takers[0] + "\" checked", html);

            // A session is added by hand, with the unique name as its description.
            html = user.Send("/Branch/FreeExam/Sessions/" + id, "/Sessions/Register", "FreeExamSession_Description", name);
            Assert.Contains("جلسه ثبت شد.", html);
            // The delete link is HTML-encoded inside the href, so it is decoded before the GET.
            html = user.Get(WebUtility.HtmlDecode(Regex.Match(html, "href=\"(/Branch/FreeExam/Sessions/Delete/[^\"]+)\"").Groups[1].Value));
            Assert.Contains("جلسه حذف شد.", html);
            Assert.DoesNotContain("<td>" + name + "</td>", html);
            // Create builds sessions from the exam's start time, count and length. Starting at
            // 09:00 with length 30 and count 2 gives 09:00 and 09:30.
            html = user.Get("/Branch/FreeExam/Sessions/Create/" + id);
            Assert.Contains("<td>09:00</td>", html);
            Assert.Contains("<td>09:30</td>", html);
            // DeleteAll removes the built sessions, so 09:30 is gone from the page it returns to.
            Assert.DoesNotContain("<td>09:30</td>", user.Get("/Branch/FreeExam/Sessions/DeleteAll/" + id + "?returnUrl=/Branch/FreeExam/Sessions/" + id));

            // Assessed again, a registration held in a session keeps its session.
            var session = new Edu_FreeExamSession { FreeExamSession_FreeExam_Ref = long.Parse(id), FreeExamSession_Date = DateTime.Now, FreeExamSession_BeginTime = "10:00", FreeExamSession_EndTime = "10:30", FreeExamSession_Description = "" };
            // A session is inserted directly, and then a's registration is pointed at it through
            // its data class.
            Edu_FreeExamSession.InsertEdu_FreeExamSession(ref session);
            var held = Edu_FreeExamDtl.SelectEdu_FreeExamDtl(long.Parse(first));
            held.FreeExamDtl_FreeExamSession_Ref = session.FreeExamSession_ID;
            Edu_FreeExamDtl.UpdateEdu_FreeExamDtl(held);
            // The assessment is posted again without a course field; the query below then checks
            // that the registration's session reference is still the one just set.
            Assert.Contains("ارزیابی ثبت شد.", user.Send("/Branch/FreeExam/Details/" + id, "/Details/Assessment", "=FreeExamDtl_ID", first, "FreeExamDtl_AssessmentDate", "1403/02/03"));
            Assert.Equal(session.FreeExamSession_ID.ToString(), Scalar("select FreeExamDtl_FreeExamSession_Ref from Edu_FreeExamDtl where FreeExamDtl_ID = @p0", long.Parse(first)));
        });

        /// <summary>A staff member's message reaches a colleague's inbox, opens, is answered and deleted; one without a recipient is refused.</summary>
        [Fact]
        public void MessageReachesTheInbox() => SignedIn.Run(() =>
        {
            var sender = SignedIn.As("Branch");
            // A second user of the sender's branch receives the message.
            var reader = SignedIn.As("Branch", sender.BranchID);
            // The recipient is posted as the membership provider key of the reader's account,
            // converted to a string.
            string name = NewName(), to = System.Web.Security.Membership.GetUser(reader.UserName).ProviderUserKey.ToString();
            // Without Recipients, the send is refused with the pick-a-recipient message.
            Assert.Contains("گیرنده را مشخص کنید", sender.Send("/Branch/Message/New", "/Branch/Message/Register", "Message_Subject", name, "Message_Body", "متن پیام"));
            Assert.Contains("پیام فرستاده شد", sender.Send("/Branch/Message/New", "/Branch/Message/Register", "Message_Subject", name, "Message_Body", "متن پیام", "Recipients", to));
            string html = reader.Get("/Branch/Message");
            Assert.Contains(name, html);
            // The message ID comes from the Show link in the reader's inbox.
            string id = Regex.Match(html, "/Branch/Message/Show/(\\d+)").Groups[1].Value;
            Assert.Contains("متن پیام", reader.Get("/Branch/Message/Show/" + id));
            // A reply through ?Reply= posts only a body. It reaches the sender with the original
            // subject behind the reply prefix, as the sender's inbox shows.
            Assert.Contains("پیام فرستاده شد", reader.Send("/Branch/Message/New?Reply=" + id, "/Branch/Message/Register", "Message_Body", "باشه"));
            Assert.Contains("پاسخ: " + name, sender.Get("/Branch/Message"));
            // Deleting from the reader's inbox removes the subject from the page it returns to.
            Assert.DoesNotContain(name, reader.Get("/Branch/Message/Delete/" + id + "?returnUrl=/Branch/Message"));
        });

        /// <summary>The first pages of jobs tested from their partial lists open, with their filters, without an error.</summary>
        [Theory]
        [InlineData("/Branch/EducationDesc")]
        [InlineData("/BranchEmploymentConfirm?Keyword=x")]
        [InlineData("/Branch/Question")]
        [InlineData("/Branch/FreeExam")]
        public void PageOpens(string page) => SignedIn.Run(a =>
        {
            // Each page is opened by a newly signed-in branch user and must not show the error
            // block.
            Assert.DoesNotContain("class=\"error\"", SignedIn.As("Branch").Get(a[0]));
        }, page);

        /// <summary>A student's request shows to the staff who answer its type (not to others), is answered and closed.</summary>
        [Fact]
        public void RequestIsAnsweredAndClosed() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // A student user of the same branch supplies the customer the request is filed under.
            var student = SignedIn.As("Student", user.BranchID);
            string name = NewName();
            // The request type has RequestType_Student set, so students can file it.
            var type = new Req_RequestType { RequestType_Company_Ref = user.CompanyID, RequestType_Name = "گواهی", RequestType_Student = true };
            Req_RequestType.InsertReq_RequestType(ref type);
            // This row makes this user an answerer of the type in this branch. No other user gets
            // such a row.
            var answers = new Req_RequestTypeUserRel { RequestTypeUserRel_Branch_Ref = user.BranchID, RequestTypeUserRel_RequestType_Ref = type.RequestType_ID, RequestTypeUserRel_User_Ref = user.UserID };
            Req_RequestTypeUserRel.InsertReq_RequestTypeUserRel(ref answers);
            // The request is inserted directly with status 1.
            var request = new Req_Request { Request_Branch_Ref = user.BranchID, Request_Customer_Ref = student.CustomerID, Request_RequestType_Ref = type.RequestType_ID,
                Request_RequestStatus_Ref = 1, Request_Subject = name, Request_Date = DateTime.Now, Request_Body = "گواهی دوره" };
            Req_Request.InsertReq_Request(ref request);
            Assert.Contains(name, user.Get("/Branch/Request"));
            // A second user of the same branch, who has no answerer row, must not see the request.
            Assert.DoesNotContain(name, SignedIn.As("Branch", user.BranchID).Get("/Branch/Request"));
            string id = request.Request_ID.ToString();
            // Posting a comment answers the request, and the query after it expects status 2.
            Assert.Contains("آماده است", user.Send("/Branch/Request/Comment/" + id, "/Branch/Request/Comment/Register", "RequestComment_Body", "آماده است"));
            Assert.Equal("2", Scalar("select Request_RequestStatus_Ref from Req_Request where Request_ID = @p0", request.Request_ID));
            Assert.Contains("درخواست بسته شد", user.Get("/Branch/Request/Close/" + id + "?returnUrl=/Branch/Request"));
            // Closing sets status 5 and records the closing user. The query joins the two with a
            // space, for example "5 42" for user 42.
            Assert.Equal("5 " + user.UserID, Scalar("select Request_RequestStatus_Ref || ' ' || Request_CompletedUser_Ref from Req_Request where Request_ID = @p0", request.Request_ID));
        });

        /// <summary>A contact gets an advice time (its follow-up says so, the advice list shows it) and an assessment, whose SMS
        /// template the branch keeps goes to the contact's mobile; an SMS written to chosen contacts goes to them. The texts' fields
        /// ([نام], [نتیجه ارزیابی], …) are filled from the contact.</summary>
        [Fact]
        public void AdviceAndAssessmentOfAContact() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string name = NewName();
            // The listener collects the SMS the branch sends during the test and is closed when
            // the using block ends.
            using (var listener = SmsListener(out string url))
            {
                // The wait starts before any action that could send, so the first SMS request is
                // captured.
                var got = listener.GetContextAsync();
                // The branch's SMS settings point at the listener, with "to" and "text" as the
                // query parameter names.
                user.Post("/Branch/Sms/Register", "Branch_SmsUrl", url, "Branch_SmsToParam", "to", "Branch_SmsTextParam", "text");
                // Template type 33 is saved as enabled, with a field placeholder followed by the
                // unique name, and the response shows the text.
                Assert.Contains("ارزیابی [نتیجه ارزیابی] " + name, user.Send("/Branch/Sms/Templates", "/Branch/Sms/Template/Register", "Template_Type_Ref", "33", "Template_SmsEnabled", "on", "Template_Text", "ارزیابی [نتیجه ارزیابی] " + name));
                string list = "/Branch/Contact?Keyword=" + name;
                string html = user.Send(list, "/Branch/Contact/Register", "Contact_FName", name, "Contact_LName", "Rad", "Contact_Mobile", "09121110001");
                string id = Regex.Match(html, "/Branch/Contact/Delete/(\\d+)").Groups[1].Value;
                // A contact with no advice time is not in the advice list yet.
                Assert.DoesNotContain("<td>" + name + "</td>", user.Get("/Branch/Advice?Keyword=" + name));
                // Setting the advice date and time on the contact puts it in the advice list.
                html = user.Send(list, "/Branch/Contact/Advice/Register", "=Contact_ID", id, "Contact_AdviceDate", "1403/01/15", "Contact_AdviceTime", "16:00");
                Assert.Contains("مشاوره ثبت شد.", html);
                // The contact's follow page shows the advice date and time as posted.
                Assert.Contains("تاریخ: 1403/01/15 ساعت: 16:00", user.Get("/Branch/Contact/Follow/Data/" + id));
                // The advice list's own form changes only the time, and the row then shows 17:00.
                Assert.Contains("<td>17:00</td>", user.Send("/Branch/Advice?Keyword=" + name, "/Branch/Advice/Register", "=Contact_ID", id, "Contact_AdviceTime", "17:00"));
                var group = new Edu_CourseGroup { CourseGroup_Company_Ref = user.CompanyID, CourseGroup_Name = name };
                Edu_CourseGroup.InsertEdu_CourseGroup(ref group);
                var course = new Edu_Course { Course_CourseGroup_Ref = group.CourseGroup_ID, Course_Branch_Ref = user.BranchID, Course_Name = "دوره " + name };
                Edu_Course.InsertEdu_Course(ref course);
                // The assessment posts a course and a description, and the description is what the
                // template's field takes.
                html = user.Send("/Branch/Advice?Keyword=" + name, "/Branch/Advice/Assessment/Register", "=Contact_ID", id, "Contact_Course_Ref", course.Course_ID.ToString(), "Contact_AdviceDescription", "سطح دو");
                Assert.Contains("ارزیابی ثبت شد.", html);
                Assert.Contains("<td>سطح دو</td>", html);
                Assert.Contains("<option value=\"" + course.Course_ID + "\" selected=\"selected\">دوره " + name, html);
                // The contact form, given the same course as the requested course, shows it
                // selected.
                Assert.Contains("<option value=\"" + course.Course_ID + "\" selected=\"selected\">دوره " + name, user.Send(list, "/Branch/Contact/Register", "=Contact_ID", id, "Contact_RequestedCourse_Ref", course.Course_ID.ToString()));
                // The assessment's SMS must reach the listener within 10 seconds. Closing the
                // response lets the application's request complete.
                Assert.True(got.Wait(10000));
                got.Result.Response.Close();
                // The field is filled from the description, so "ارزیابی [نتیجه ارزیابی] " + name
                // becomes "ارزیابی سطح دو " + name. It is sent to the contact's mobile.
                Assert.Equal(new[] { "09121110001", "ارزیابی سطح دو " + name }, new[] { got.Result.Request.QueryString["to"], got.Result.Request.QueryString["text"] });
                // The assessed contact now has a checkbox in the advice list.
                Assert.Contains("<input type=\"checkbox\" data-contact value=\"" + id + "\" />", user.Get("/Branch/Advice?Keyword=" + name));
                // A second contact with another mobile is added, and both contacts match the
                // keyword.
                user.Send(list, "/Branch/Contact/Register", "Contact_FName", name, "Contact_LName", "Sadr", "Contact_Mobile", "09121110003");
                // Both rows ticked: the form's script joins the ticked IDs into ContactList.
                string ticked = string.Join(",", Regex.Matches(user.Get(list), "data-contact value=\"(\\d+)\"").Cast<Match>().Select(m => m.Groups[1].Value));
                // A new wait is started for the first of the two SMS from the bulk send.
                got = listener.GetContextAsync();
                // The bulk send answers with the sent text alone, hence Equal rather than
                // Contains.
                Assert.Equal("پیامک فرستاده شد", user.Send(list, "/Branch/Contact/Sms", "Sms_Text", "[نام] [نام خانوادگی] کلاس فردا", "ContactList", ticked));
                var texts = new string[2];
                for (int i = 0; i < 2; i++)
                {
                    // The first wait was started before the send. Each later one starts only after
                    // the previous request has been read and closed.
                    if (i > 0) got = listener.GetContextAsync();
                    Assert.True(got.Wait(10000));
                    got.Result.Response.Close();
                    texts[i] = got.Result.Request.QueryString["to"] + " " + got.Result.Request.QueryString["text"];
                }
                // The order of arrival is not fixed, so the texts are sorted ordinally before
                // comparing. Mobile 09121110001 sorts before 09121110003.
                Array.Sort(texts, StringComparer.Ordinal);
                // [نام] and [نام خانوادگی] become each contact's first and last name, so the two
                // texts differ only in mobile and last name.
                Assert.Equal(new[] { "09121110001 " + name + " Rad کلاس فردا", "09121110003 " + name + " Sadr کلاس فردا" }, texts);
            }
        });

        /// <summary>The branch's question bank: a category, a question in it (taken into an online exam and graded on the exam's row) with an option, the question deleted.</summary>
        [Fact]
        public void QuestionBankKeepsQuestions() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string name = NewName();
            string html = user.Send("/Branch/Question/Category/Data", "/Branch/Question/Category/Register", "QuestionCategory_Name", name);
            // The category ID is taken from the first question-data link after the new category's
            // name cell.
            string category = Regex.Match(html.Substring(html.IndexOf("<td>" + name + "</td>")), "/Branch/Question/Data/(\\d+)").Groups[1].Value, list = "/Branch/Question/Data/" + category;
            html = user.Send("/Branch/Question", "/Branch/Question/Register", "Question_QuestionCategory_Ref", category, "Question_Type", "1", "Question_Text", name + " چیست؟");
            Assert.Contains("سوال ثبت شد.", html);
            html = user.Get(list);
            Assert.Contains(name + " چیست؟", html);
            // The question's ID comes from its delete link on the category's question list.
            string id = Regex.Match(html, "/Branch/Question/Delete/(\\d+)").Groups[1].Value;
            // Taken into an online exam it is worth the bank's 0 until its row grades it; the exam's total follows, and the row stays the bank's.
            var exam = new Exm_OnlineExam { OnlineExam_Company_Ref = user.CompanyID, OnlineExam_Branch_Ref = user.BranchID, OnlineExam_Name = name, OnlineExam_Description = "" };
            // The online exam is inserted directly for this branch, with no questions yet.
            Exm_OnlineExam.InsertExm_OnlineExam(ref exam);
            string questions = "/Branch/OnlineExam/Question/Data/" + exam.OnlineExam_ID;
            // Adding the bank question makes the total row's last cell 0, because the question has
            // not been graded yet.
            Assert.Contains("<td>جمع</td><td></td><td></td><td>0</td>", user.Send(questions, "/Question/Register", "OnlineExamQuestion_Question_Ref", id));
            // The exam holds only this question, so Single returns its row. It would throw if
            // there were none or more than one.
            long taken = Exm_OnlineExamQuestion.SelectAllExm_OnlineExamQuestion(exam.OnlineExam_ID).Single().OnlineExamQuestion_ID;
            // Grading the row 2 with penalty 0.5 raises the total row's last cell to 2.
            Assert.Contains("<td>جمع</td><td></td><td></td><td>2</td>", user.Send(questions, "/Question/Register", "=OnlineExamQuestion_ID", taken.ToString(), "OnlineExamQuestion_Grade", "2", "OnlineExamQuestion_Penalty", "0.5"));
            var graded = Exm_OnlineExamQuestion.SelectExm_OnlineExamQuestion(taken);
            // The row keeps the penalty, the bank question's text and a reference back to the bank
            // question. The tuple compares all three at once.
            Assert.Equal((0.5, name + " چیست؟", (long?)long.Parse(id)), (graded.OnlineExamQuestion_Penalty, graded.OnlineExamQuestion_Text, graded.OnlineExamQuestion_Question_Ref));
            // The question is removed from the online exam before it is deleted from the bank.
            user.Get("/Branch/OnlineExam/Question/Delete/" + taken + "?returnUrl=" + questions);
            // An option marked as the answer is added to the question, and its text shows in the
            // option list.
            Assert.Contains("گزینه " + name, user.Send("/Branch/Question/Option/Data/" + id, "/Branch/Question/Option/Register", "QuestionOption_Text", "گزینه " + name,
                "QuestionOption_IsAnswer", "on"));
            // Deleting the question drops its text from the category list it returns to.
            Assert.DoesNotContain(name + " چیست؟", user.Get("/Branch/Question/Delete/" + id + "?returnUrl=" + list));
        });

        /// <summary>The board lists the branch's class sessions of the day asked for, not those of other days.</summary>
        [Fact]
        public void BoardListsTheDaysSessions() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string name = NewName();
            // The class is inserted by SQL that returns its new ID, which is then passed as a long
            // in the session inserts.
            string classId = Scalar("insert into Edu_Class (Class_Branch_Ref, Class_Title, Class_Capacity) values (@p0, @p1, 12) returning Class_ID", user.BranchID, name);
            // Two sessions are added on consecutive days. Each takes the day as its number and day
            // + ":30" as its begin time, so 29 gives "29:30" and 30 gives "30:30", markers that
            // tell the days apart on the board.
            foreach (var day in new[] { new DateTime(2024, 3, 29), new DateTime(2024, 3, 30) })
                Scalar("insert into Edu_ClassSessions (ClassSessions_Class_Ref, ClassSessions_No, ClassSessions_Date, ClassSessions_BeginTime, ClassSessions_EndTime) values (@p0, @p1, @p2, @p3, '18:00')",
                    long.Parse(classId), day.Day, day, day.Day + ":30");
            // The board with no date posted opens without the error block.
            Assert.DoesNotContain("class=\"error\"", user.Get("/Branch/Board"));
            // The date posted must select only the first day, so its marker shows and the second
            // day's does not.
            string html = user.Send("/Branch/Board", "/Branch/Board", "Date", "1403/01/10");
            Assert.Contains("<td>" + name + "</td>", html);
            Assert.Contains("<td>29:30</td>", html);
            Assert.DoesNotContain("<td>30:30</td>", html);
        });

        /// <summary>An unknown caller is registered as a new customer of the branch (kind 3), and the call then finds it.</summary>
        [Fact]
        public void UnknownCallerBecomesACustomer() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // The phone is "0913" plus 7 digits from Next(1000000, 9999999), which makes 11
            // characters. The GUID names the call.
            string name = NewName(), phone = "0913" + new Random().Next(1000000, 9999999), guid = Guid.NewGuid().ToString();
            // The call's date uses the \/Date(ms)\/ JSON form, in milliseconds since the Unix
            // epoch.
            user.Post("/Branch/CallerID/Register", "CallerID", "{\"CallerID_PhoneNumber\":\"" + phone + "\",\"CallerID_GUID\":\"" + guid + "\",\"CallerID_Date\":\"\\/Date(1700000000000)\\/\"}");
            // Before the customer is registered, the search for the call does not show the name.
            Assert.DoesNotContain(name, user.Get("/Branch/CallerID/Search/" + phone + "?GUID=" + guid));
            // Registering a customer from the call by phone and GUID returns a page with the name.
            Assert.Contains(name, user.Post("/Branch/CallerID/Customer/Register", "PhoneNumber", phone, "GUID", guid, "Customer_FName", name, "Customer_LName", "Rad"));
            Assert.Contains(name, user.Get("/Branch/CallerID?Keyword=" + phone));
        });

        /// <summary>The short education notes of a class's session, written in two students' boxes (sent as the list the form's
        /// script builds from its boxes), are kept on new attendance rows and shown in the boxes; one edited, its row changes.</summary>
        [Fact]
        public void EducationNotesAreKept() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string name = NewName();
            // The class is inserted directly with two sessions, at capacity 10 and salary 1000.
            var cls = new Edu_Class { Class_Branch_Ref = user.BranchID, Class_Title = name, Class_Capacity = 10, Class_SessionCount = 2, Class_Salary = 1000, Class_BeginDate = new DateTime(2024, 4, 1) };
            Edu_Class.InsertEdu_Class(ref cls);
            // Two sessions numbered 1 and 2 fall on consecutive days. Their IDs are kept as
            // strings to match the page's data-s attributes.
            var sessions = new[] { 1, 2 }.Select(no => { var s = new Edu_ClassSessions { ClassSessions_Class_Ref = cls.Class_ID, ClassSessions_No = no, ClassSessions_Date = new DateTime(2024, 4, no), ClassSessions_BeginTime = "08:00", ClassSessions_EndTime = "10:00" };
                Edu_ClassSessions.InsertEdu_ClassSessions(ref s); return s.ClassSessions_ID.ToString(); }).ToArray();
            // Two customers of kind 1 are each registered in the class. The array holds the
            // registration IDs, which the page's data-r attributes match.
            var registrations = new[] { "a", "b" }.Select(n => { var c = new Pub_Customer { Customer_Company_Ref = user.CompanyID, Customer_FName = name + n, Customer_LName = "Rad", Customer_Active = true, Customer_RegDate = DateTime.Now };
                Pub_Customer.InsertPub_Customer(ref c);
                var rel = new Pub_CustomerBranchRel { CustomerBranchRel_Customer_Ref = c.Customer_ID, CustomerBranchRel_Branch_Ref = user.BranchID, CustomerBranchRel_Kind = 1 };
                Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref rel);
                var r = new Edu_Registration { Registration_Class_Ref = cls.Class_ID, Registration_Student_Ref = c.Customer_ID, Registration_RegDate = DateTime.Now, Registration_Salary = 1000, Registration_User_Ref = user.UserID,
                    Registration_Ok = true, Registration_CancelDesc = "", Registration_Description = "" };
                Edu_Registration.InsertEdu_Registration(ref r); return r.Registration_ID.ToString(); }).ToArray();
            // The send helper below posts back to this page for the first session. From the
            // rendered boxes it sends each one that has a note, or that already has an attendance
            // row (data-a not 0). A null typed value keeps the box's rendered note.
            string page = "/Branch/EducationDesc?ID=" + cls.Class_ID + "&SessionID=" + sessions[0];
            // The user types into the students' boxes of the page as rendered (null: left as it is); the script sends each box with a note or a row.
            Func<string, string[], string> send = (rendered, typed) => user.Send(page, "/Branch/EducationDesc/Register", "AttendanceList", "[" + string.Join(",",
                Regex.Matches(rendered, "data-a=\"(\\d+)\" data-r=\"(\\d+)\" data-s=\"(\\d+)\" value=\"([^\"]*)\"").Cast<Match>()
                    .Select(m => new { m, v = typed[Array.IndexOf(registrations, m.Groups[2].Value)] ?? m.Groups[4].Value }).Where(x => x.v != "" || x.m.Groups[1].Value != "0")
                    .Select(x => "{\"Attendance_ID\":" + x.m.Groups[1].Value + ",\"Attendance_Registration_Ref\":" + x.m.Groups[2].Value + ",\"Attendance_ClassSessions_Ref\":" + x.m.Groups[3].Value + ",\"Attendance_SmallDesc\":\"" + x.v + "\"}")) + "]");
            // This is the rendered form of one first-session box, with {0} as the registration and
            // {1} as the note.
            string box = "data-r=\"{0}\" data-s=\"" + sessions[0] + "\" value=\"{1}\"";
            // The first render comes from searching the session. No attendance rows exist yet, so
            // data-a is 0 and both typed notes are sent as new rows.
            string html = send(user.Send("/Branch/EducationDesc?ID=" + cls.Class_ID, "/Branch/EducationDesc", "SessionID", sessions[0]), new[] { "درس ۳ خوب", "تمرین نوشتاری" });   // the session searched
            // The Persian digit ۳ that was typed comes back as the Latin digit 3 in the stored
            // note.
            Assert.Contains(string.Format(box, registrations[0], "درس 3 خوب"), html);
            Assert.Contains(string.Format(box, registrations[1], "تمرین نوشتاری"), html);
            // In the second pass the first note is retyped. The second is null, so it keeps its
            // rendered note and is sent again with its existing attendance ID.
            html = send(html, new[] { "درس ۴ عالی", null });
            Assert.Contains(string.Format(box, registrations[0], "درس 4 عالی"), html);
            Assert.Contains(string.Format(box, registrations[1], "تمرین نوشتاری"), html);
            // There are still two rows for the session, so the edit changed the existing rows and
            // added none.
            Assert.Equal("2", Scalar("select count(*) from Edu_Attendance where Attendance_ClassSessions_Ref = @p0", long.Parse(sessions[0])));
        });

        /// <summary>An exam's scores: added in order, a calculation parameter used twice is refused, two swap places, one is deleted.</summary>
        [Fact]
        public void ExamScoresKeepTheirOrder() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var exam = new Edu_Exam { Exam_Company_Ref = user.CompanyID, Exam_Branch_Ref = user.BranchID, Exam_Name = NewName(), Exam_LName = "", Exam_Formula = "", Exam_FormulaDesc = "" };
            Edu_Exam.InsertEdu_Exam(ref exam);
            string id = exam.Exam_ID.ToString(), list = "/Branch/Exam/Score/Data/" + id;
            // Adds a score with ID 0, a top score of 20 and the given calculation parameter
            // number.
            Func<string, string, string> add = (name, param) => user.Send(list, "/Branch/Exam/Score/Register", "=ExamScore_ID", "0", "ExamScore_Name", name,
                "ExamScore_TopOfScore", "20", "ExamScore_CalcParamNumber", param);
            Assert.Contains("ریزنمره ثبت شد.", add("شفاهی", "01"));
            Assert.Contains("ریزنمره ثبت شد.", add("کتبی", "02"));
            // Parameter 02 is already used, so the third score is refused.
            Assert.Contains("پارامتر محاسباتی قبلاً استفاده شده است.", add("شنیداری", "02"));
            string html = user.Get(list);
            // The two scores are listed in the order they were added.
            Assert.True(html.IndexOf("<td>شفاهی</td>") < html.IndexOf("<td>کتبی</td>"));
            // The first IncreaseOrder link on the page belongs to the first row, the oral score.
            string first = Regex.Match(html, "/Branch/Exam/Score/IncreaseOrder/(\\d+)").Groups[1].Value;
            html = user.Get("/Branch/Exam/Score/IncreaseOrder/" + first + "?returnUrl=" + list);
            // After the increase, the two scores swap places.
            Assert.True(html.IndexOf("<td>کتبی</td>") < html.IndexOf("<td>شفاهی</td>"));
            html = user.Get("/Branch/Exam/Score/Delete/" + first + "?returnUrl=" + list);
            Assert.DoesNotContain("<td>شفاهی</td>", html);
            // The refused score was never stored, so it appears nowhere.
            Assert.DoesNotContain("شنیداری", html);
        });

        /// <summary>A call the caller-ID box registers is listed, found as its customer's phone, opens its caller as a student, and is deleted.</summary>
        [Fact]
        public void CallerIDKeepsCalls() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string name = NewName(), phone = "0912" + new Random().Next(1000000, 9999999), guid = Guid.NewGuid().ToString();
            var customer = new Pub_Customer { Customer_Company_Ref = user.CompanyID, Customer_FName = name, Customer_LName = "Rad", Customer_Active = true, Customer_RegDate = DateTime.Now };
            Pub_Customer.InsertPub_Customer(ref customer);
            var link = new Pub_CustomerBranchRel { CustomerBranchRel_Customer_Ref = customer.Customer_ID, CustomerBranchRel_Branch_Ref = user.BranchID, CustomerBranchRel_Kind = 1 };
            Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref link);
            // The customer's phone row uses the random number, so searching by phone finds this
            // customer.
            var customerPhone = new CustomerPhone { CustomerPhoneRel_Customer_Ref = customer.Customer_ID, CustomerPhoneRel_Phone = phone, CustomerPhoneRel_PhoneType_Ref = 1, CustomerPhoneRel_PhoneCaption = "" };
            CustomerPhone.InsertPub_CustomerPhoneRel(ref customerPhone);

            // A Ring call tied to the customer, sent as the JSON the caller-ID box posts.
            string call = "{\"CallerID_PhoneNumber\":\"" + phone + "\",\"CallerID_GUID\":\"" + guid + "\",\"CallerID_Date\":\"\\/Date(1700000000000)\\/\",\"CallerID_Action\":\"Ring\",\"CallerID_Customer_Ref\":" + customer.Customer_ID + "}";
            // Registering the call answers with its GUID alone.
            Assert.Equal(guid, user.Post("/Branch/CallerID/Register", "CallerID", call));
            Assert.Contains(name, user.Get("/Branch/CallerID/Search/" + phone + "?GUID=" + guid));
            string html = user.Get("/Branch/CallerID?Keyword=" + phone);
            Assert.Contains(phone, html);
            // The call list links to a student search for the caller, which shows the customer's
            // name.
            Assert.Contains("<td>" + name + "</td>", user.Get(Regex.Match(html, "/Branch/Student/Search/\\d+").Value));
            string id = Regex.Match(html, "/Branch/CallerID/Delete/(\\d+)").Groups[1].Value;
            Assert.Contains("دسترسی مجاز نیست", SignedIn.As("Branch").Get("/Branch/CallerID/Delete/" + id + "?returnUrl=/Branch/CallerID"));   // not another branch's user
            // The call is still listed after the other branch's delete was refused.
            Assert.Contains(phone, user.Get("/Branch/CallerID?Keyword=" + phone));
            html = user.Get("/Branch/CallerID/Delete/" + id + "?returnUrl=/Branch/CallerID");
            Assert.DoesNotContain(phone, html);
        });

        /// <summary>A file is uploaded, listed and deleted; a file of a kind not allowed is refused with its message.</summary>
        [Fact]
        public void FilesAreUploadedAndDeleted() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string name = NewName();
            // The file part carries a PDF header but an .exe name, and the other fields are posted
            // as the file form sends them.
            var content = new MultipartFormDataContent
            {
                { new StringContent("0"), "File_ID" }, { new StringContent(name), "File_Name" }, { new StringContent("d"), "File_Description" },
                { new StringContent(""), "OldPath" }, { new StringContent("/Branch/File"), "returnUrl" },
                { new ByteArrayContent(Encoding.ASCII.GetBytes("%PDF-1.4")), "File_Path", "a.exe" }
            };
            // The response is HTML-decoded so that names and messages match as plain text.
            string html = WebUtility.HtmlDecode(user.Client.PostAsync("/Branch/File/Register", content).Result.Content.ReadAsStringAsync().Result);
            // The .exe upload is refused with the not-allowed message, though its bytes equal
            // those of the .pdf that is accepted below.
            Assert.Contains("فایل بارگزاری شده مجاز نمی باشد.", html);
            Assert.DoesNotContain(name, html);
            content = new MultipartFormDataContent
            {
                { new StringContent("0"), "File_ID" }, { new StringContent(name), "File_Name" }, { new StringContent("d"), "File_Description" },
                { new StringContent(""), "OldPath" }, { new StringContent("/Branch/File"), "returnUrl" },
                { new ByteArrayContent(Encoding.ASCII.GetBytes("%PDF-1.4")), "File_Path", "a.pdf" }
            };
            html = WebUtility.HtmlDecode(user.Client.PostAsync("/Branch/File/Register", content).Result.Content.ReadAsStringAsync().Result);
            Assert.Contains(name, html);
            // The stored path lies under /Files/ and is made of digits and slashes followed by
            // File<number>.pdf.
            string path = Regex.Match(html, "/Files/([0-9/]+File[0-9]+\\.pdf)").Groups[1].Value;
            // The file served back equals the uploaded bytes.
            Assert.Equal("%PDF-1.4", user.Client.GetStringAsync("/Files/" + path).Result);
            string id = Regex.Match(html, "/Branch/File/Delete/(\\d+)").Groups[1].Value;
            html = user.Get("/Branch/File/Delete/" + id + "?returnUrl=/Branch/File");
            Assert.DoesNotContain(name, html);
        });

        /// <summary>The branch's SMS address is kept from its form, and a message sent goes there with the number and text.</summary>
        [Fact]
        public void SmsGoesToTheBranchAddress() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            using (var listener = SmsListener(out string url))
            {
                var got = listener.GetContextAsync();
                // The address is the listener's URL plus "send", with a username parameter "user"
                // carrying u1.
                user.Send("/Branch/Sms", "/Branch/Sms/Register", "Branch_SmsUrl", url + "send", "Branch_SmsUserNameParam", "user", "Branch_SmsUserName", "u1",
                    "Branch_SmsToParam", "to", "Branch_SmsTextParam", "text");
                // The SMS page reloads showing the saved address.
                Assert.Contains("value=\"" + url + "send\"", user.Get("/Branch/Sms"));
                Assert.Contains("پیامک فرستاده شد", user.Send("/Branch/Sms", "/Branch/Sms/Send", "Sms_Number", "09120000001", "Sms_Text", "سلام"));
                Assert.True(got.Wait(10000));
                got.Result.Response.Close();
                var query = got.Result.Request.QueryString;
                // The request carries the username, the number and the text under the parameter
                // names saved.
                Assert.Equal(new[] { "u1", "09120000001", "سلام" }, new[] { query["user"], query["to"], query["text"] });
            }
        });
    
        /// <summary>The daily report the branch admin asks for is sent, at the time set, by SMS to the admin's mobile and by e-mail
        /// to the admin's address (the mail server stand-in keeps it as a file in /tmp/solmedex-mail).</summary>
        [Fact]
        public void DailyReportGoesToTheAdmin() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string email = NewName() + "@example.com";
            using (var listener = SmsListener(out string url))
            {
                var got = listener.GetContextAsync();
                user.Send("/Branch/Sms", "/Branch/Sms/Register", "Branch_SmsUrl", url, "Branch_SmsToParam", "to", "Branch_SmsTextParam", "text");
                // The time is set 75 seconds ahead but saved as HH:mm, so the saved minute begins
                // 15 to 75 seconds from now. For example, 10:00:50 gives 10:02:05, saved as 10:02,
                // which is 70 seconds away; the 150-second wait covers this.
                DateTime at = DateTime.Now.AddSeconds(75);
                // Turns the admin's daily SMS on, at that minute, with the admin's mobile and
                // e-mail.
                user.Send("/Branch/Sms", "/Branch/Sms/DailyReport/Register", "Branch_AdminSms", "on", "Branch_AdminSmsTime", at.ToString("HH:mm"),
                    "Branch_AdminMobile", "09120000002", "Branch_AdminEmail", email);
                Assert.Contains("value=\"09120000002\"", user.Get("/Branch/Sms"));
                Assert.True(got.Wait(150000));
                got.Result.Response.Close();
                Assert.Equal("09120000002", got.Result.Request.QueryString["to"]);
                // The report begins with the branch line and then zero counts for contacts, advice
                // and registrations, separated by CRLF.
                Assert.StartsWith("شعبه: Branch " + user.UserName + "\r\nتماس: 0\r\nمشاوره: 0\r\nثبت نام: 0", got.Result.Request.QueryString["text"]);
                // The mail counts as sent once any file in /tmp/solmedex-mail contains the unique
                // address.
                Func<bool> mailed = () => System.IO.Directory.GetFiles("/tmp/solmedex-mail").Any(f => System.IO.File.ReadAllText(f).Contains(email));
                // Polls once a second, for up to 20 seconds, before the final assert.
                for (int i = 0; i < 20 && !mailed(); i++) System.Threading.Thread.Sleep(1000);
                Assert.True(mailed());
            }
        });

        /// <summary>A contact is registered as a student of the branch: a customer is made and the contact points at it.</summary>
        [Fact]
        public void ContactBecomesAStudent() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string name = NewName(), list = "/Branch/Contact?Keyword=" + name;
            string html = user.Send(list, "/Branch/Contact/Register", "Contact_FName", name, "Contact_LName", "Rad", "Contact_Mobile", "09121110002");
            string id = Regex.Match(html, "/Branch/Contact/Delete/(\\d+)").Groups[1].Value;
            // Making the contact a student must not show the error block.
            Assert.DoesNotContain("class=\"error\"", user.Send(list, "/Branch/Contact/Student/Register", "=Contact_ID", id));
            // The query joins contact to customer to branch link and expects the first name and
            // kind 3, for example "n3f2a9c01 3".
            Assert.Equal(name + " 3", Scalar("select Customer_FName || ' ' || CustomerBranchRel_Kind from Adv_Contact join Pub_Customer on Customer_ID = Contact_Customer_Ref"
                + " join Pub_CustomerBranchRel on CustomerBranchRel_Customer_Ref = Customer_ID where Contact_ID = @p0", long.Parse(id)));
        });

        /// <summary>A free exam's attendance is kept; its takers are paid back to their credit (not paid from credit they lack),
        /// and sent an SMS (with their scores, with their attendance; the phone types ticked) and a message from those pages.</summary>
        [Fact]
        public void FreeExamAttendancePaymentsAndNotices() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var student = SignedIn.As("Student", user.BranchID);
            string name = NewName(), mobile = "0935" + new Random().Next(1000000, 9999999);
            var exam = new Edu_Exam { Exam_Company_Ref = user.CompanyID, Exam_Branch_Ref = user.BranchID, Exam_Name = name, Exam_LName = "", Exam_Formula = "", Exam_FormulaDesc = "" };
            Edu_Exam.InsertEdu_Exam(ref exam);
            // This free exam has capacity 5 and is posted with a return URL.
            user.Post("/Branch/FreeExam/Register", "FreeExam_Exam_Ref", exam.Exam_ID.ToString(), "FreeExam_Name", name, "FreeExam_Date", "1403/02/01", "FreeExam_Capacity", "5", "returnUrl", "/Branch/Result");
            string id = Scalar("select FreeExam_ID from Edu_FreeExam where FreeExam_Name = @p0", name);
            // The student user's customer is registered, and the next query reads its registration
            // ID, the exam's only one.
            user.Post("/Branch/FreeExam/Details/Register", "FreeExamDtl_Customer_Ref", student.CustomerID.ToString(), "FreeExamDtl_FreeExam_Ref", id, "FreeExamDtl_Date", "1403/01/20", "returnUrl", "/Branch/Result");
            string dtl = Scalar("select FreeExamDtl_ID from Edu_FreeExamDtl where FreeExamDtl_FreeExam_Ref = @p0", long.Parse(id));
            // The registration is ticked as present.
            Assert.Contains("حضور و غیاب ثبت شد.", user.Post("/Branch/FreeExam/Attendance/Register", "ExamDetailList", "[{\"FreeExamDtl_ID\":" + dtl + ",\"FreeExamDtl_Attend\":true}]", "returnUrl", "/Branch/Result"));
            // The attendance data row shows True in its fourth cell.
            Assert.Matches("<td>" + dtl + "</td>\\s*<td>[^<]*</td>\\s*<td>[^<]*</td>\\s*<td>True</td>", user.Get("/Branch/FreeExam/Attendance/Data/" + id));

            string payment = "/Branch/FreeExam/Payment/" + dtl;
            Assert.Contains("href=\"" + payment + "\"", user.Get("/Branch/FreeExam/Details/" + id));
            // Without Payment_Kind, paying 30000 is refused for lack of credit.
            Assert.Contains("اعتبار کافی نیست", user.Send(payment, "/Payment/Register", "Payment_Price", "30000"));
            // Kind 0 returns 30000 to the taker, which gives the credit the next payment uses.
            Assert.Contains("سند مالی ثبت شد.", user.Send(payment, "/Payment/Register", "Payment_Price", "30000", "Payment_Kind", "0"));
            Assert.Contains("<td>30000", user.Get(payment));
            Assert.Matches("<td>30000</td>\\s*<td>[^<]*</td>\\s*<td>True</td>", student.Get("/Student/FreeExam/Payment/" + dtl));   // the student sees the return as one
            Assert.Contains("سند مالی ثبت شد.", user.Send(payment, "/Payment/Register", "Payment_Price", "30000"));   // paid, the form's kind, from the credit the return gave
            Assert.Contains("<option value=\"1\" selected=\"selected\">پرداخت</option>", user.Get(payment));   // and its row's kind kept
            // That payment edited on its row (30000 → 25000): its amount and the remaining follow (the return 30000 raised it).
            string paid = Scalar("select max(Payment_ID) from Csh_Payment where Payment_ExamRegistration_Ref = @p0", long.Parse(dtl));
            // The payment row is edited from 30000 to 25000. The remaining amount becomes 30000 −
            // 25000 = 5,000, shown with a thousands separator.
            Assert.Contains("سند مالی ثبت شد.", user.Send(payment, "/Payment/Register", "=Payment_ID", paid, "Payment_Price", "25000"));
            Assert.Matches("مانده 5,000[^<]*</p>[\\s\\S]*<td>" + paid + "</td>\\s*<td>[^<]*</td>\\s*<td>25000</td>", user.Get(payment));

            // Phone type 7 with Sms set is the one the sends below reach, since they tick types 1
            // and 7.
            var phone = new CustomerPhone { CustomerPhoneRel_Customer_Ref = student.CustomerID, CustomerPhoneRel_Phone = mobile, CustomerPhoneRel_PhoneType_Ref = 7, CustomerPhoneRel_Sms = true, CustomerPhoneRel_PhoneCaption = "" };
            CustomerPhone.InsertPub_CustomerPhoneRel(ref phone);
            using (var listener = SmsListener(out string url))
            {
                // Points the branch's SMS address at the listener.
                user.Post("/Branch/Sms/Register", "Branch_SmsUrl", url, "Branch_SmsToParam", "to", "Branch_SmsTextParam", "text");
                // Each entry gives the page, the text posted and the text expected. On the
                // attendance page, [وضعیت] is filled with the taker's attendance, which is
                // present.
                foreach (var send in new[] { new[] { "Score/" + id, "فردا", "فردا" }, new[] { "Attendance/" + id, "[وضعیت]", "حاضر" }, new[] { "", "فردا", "فردا" } })   // and the list's row
                {
                    var got = listener.GetContextAsync();
                    // Each page's SMS action answers with the sent text alone.
                    Assert.Equal("پیامک فرستاده شد", user.Send("/Branch/FreeExam/" + send[0], "/Sms", "=FreeExamID", id, "Sms_Text", send[1], "PhoneTypeList", "1,7"));
                    Assert.True(got.Wait(10000));
                    got.Result.Response.Close();
                    // Each SMS goes to the student's mobile with the expected text.
                    Assert.Equal(new[] { mobile, send[2] }, new[] { got.Result.Request.QueryString["to"], got.Result.Request.QueryString["text"] });
                }
            }
            Assert.Equal("پیام فرستاده شد", user.Send("/Branch/FreeExam/Attendance/" + id, "/Message", "Message_Subject", name, "Message_Body", "متن"));
            // The second message is sent from the list's row, so the free exam is named by
            // FreeExamID.
            Assert.Equal("پیام فرستاده شد", user.Send("/Branch/FreeExam", "/Message", "=FreeExamID", id, "Message_Subject", name, "Message_Body", "متن"));
            // Both messages were stored under the unique subject.
            Assert.Equal("2", Scalar("select count(*) from Pub_Message where Message_Subject = @p0", name));
        });

        /// <summary>An exam score's analysis (a range of scores and its text) is added, listed and deleted.</summary>
        [Fact]
        public void ExamScoreAnalysisIsKept() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var exam = new Edu_Exam { Exam_Company_Ref = user.CompanyID, Exam_Branch_Ref = user.BranchID, Exam_Name = NewName(), Exam_LName = "", Exam_Formula = "", Exam_FormulaDesc = "" };
            Edu_Exam.InsertEdu_Exam(ref exam);
            var score = new Edu_ExamScore { ExamScore_Exam_Ref = exam.Exam_ID, ExamScore_Name = "شفاهی", ExamScore_LName = "", ExamScore_CalcParam = "A", ExamScore_Formula = "", ExamScore_FormulaDesc = "" };
            Edu_ExamScore.InsertEdu_ExamScore(ref score);
            string list = "/Branch/Exam/Analyze/Data/" + score.ExamScore_ID;
            // Star 4 covers scores from 15 to 20, with a Persian and an English text.
            string html = user.Send(list, "/Branch/Exam/Analyze/Register", "ScoreAnalyze_Star", "4", "ScoreAnalyze_From", "15", "ScoreAnalyze_To", "20",
                "ScoreAnalyze_FaText", "عالی", "ScoreAnalyze_EnText", "Great");
            Assert.Contains("<td>عالی</td>", html);
            // The analysis ID comes from its delete link.
            string id = Regex.Match(html, "/Branch/Exam/Analyze/Delete/(\\d+)").Groups[1].Value;
            Assert.DoesNotContain("<td>عالی</td>", user.Get("/Branch/Exam/Analyze/Delete/" + id + "?returnUrl=" + list));
        });

        /// <summary>A call's later state (its description) is updated by its GUID, and the number's call history shows it.</summary>
        [Fact]
        public void CallIsUpdatedAndInTheHistory() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string name = NewName(), phone = "0914" + new Random().Next(1000000, 9999999), guid = Guid.NewGuid().ToString();
            // The call is registered by phone and GUID.
            user.Post("/Branch/CallerID/Register", "CallerID", "{\"CallerID_PhoneNumber\":\"" + phone + "\",\"CallerID_GUID\":\"" + guid + "\",\"CallerID_Date\":\"\\/Date(1700000000000)\\/\"}");
            // The update finds the call by its GUID alone and answers with the description.
            Assert.Contains(name, user.Post("/Branch/CallerID/Update", "CallerID", "{\"CallerID_GUID\":\"" + guid + "\",\"CallerID_Action\":\"Hangup\",\"CallerID_Description\":\"" + name + "\"}"));
            // The number's call history shows the new description in its own cell.
            Assert.Contains("<td>" + name + "</td>", user.Get("/Branch/CallerID/History?PhoneNumber=" + phone));
        });
    }
}
