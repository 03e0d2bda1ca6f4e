/*
 * Drives the branch portal over HTTP as signed-in branch users and checks both the returned HTML
 * and the database rows behind it. Each test sets up what it needs through the data-layer classes,
 * or through raw SQL where those have no call. It then posts the portal's forms, reads the ids of
 * the new rows out of links in the returned page, and uses those ids in its later requests. Many
 * tests also sign in a second branch user and check that its requests against the first branch's
 * rows get the access-denied text and leave those rows as they were. Every test body runs inside
 * SignedIn.Run.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web.Security;
using QuameTia;
using Xunit;

namespace Solmedex.Tests
{
    /// <summary>The branch's portal administration: one test a job over HTTP as a signed-in branch user, then the rules they rest on.</summary>
    public class BranchPortalTests
    {
        /// <summary>
        /// Adds the first 8 of the 32 hex digits of a new GUID, so Name("News") gives something
        /// like "News" plus 8 hex characters. The Contains and DoesNotContain checks then match
        /// only rows made by this run, even where other tests' rows share a page.
        /// </summary>
        static string Name(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>The id in the first link of a page to the given path.</summary>
        static string Id(string html, string path) => Regex.Match(html, path + "(\\d+)").Groups[1].Value;

        /// <summary>Posts a form with a file (in the form's file input) as a browser does, and follows its redirect; the page it ends on.</summary>
        static string Upload(SignedIn user, string path, string input, string fileName, byte[] bytes, params string[] fields)
        {
            // Fields come as name,value pairs after the file. The loop's i + 1 < Length condition
            // drops a trailing name that has no value.
            var form = new System.Net.Http.MultipartFormDataContent();
            for (int i = 0; i + 1 < fields.Length; i += 2) form.Add(new System.Net.Http.StringContent(fields[i + 1]), fields[i]);
            // The file part takes the input's name, so a form's list can refer to it by that name,
            // for example "File1" in the download test's FileList JSON.
            form.Add(new System.Net.Http.ByteArrayContent(bytes), input, fileName);
            // Blocks on .Result. The body is HTML-decoded so that the Persian messages the tests
            // look for match even if the page writes them as character entities.
            return System.Net.WebUtility.HtmlDecode(user.Client.PostAsync(path, form).Result.Content.ReadAsStringAsync().Result);
        }

        /// <summary>A row the data layer has no insert for (a branch's default term), by SQL text.</summary>
        static long Insert(string sql, params object[] values)
        {
            // Uses the same "DefaultConnection" entry from the test config that the site's data
            // layer is pointed at, so rows written here are seen by the portal pages.
            using (var conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
            {
                var cmd = new SqlCommand(sql, conn);
                // Parameters are named by position, so the SQL text must use @p0, @p1 and so on in
                // the order of the values passed.
                for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
                conn.Open();
                // ExecuteScalar returns the first column of the first row. For an update it
                // returns null, which Convert.ToInt64 turns into 0, so callers ignore the result.
                // A select of a NULL column would throw instead. Callers also use this for plain
                // selects, such as reading an account or payment id.
                return Convert.ToInt64(cmd.ExecuteScalar());
            }
        }

        // ---------------------------------------------------------------- one test a job

        [Fact]
        public void NewsIsAddedAndShowsOnTheBranchsPublicBlog() => SignedIn.Run(() =>
        {
            // Adds a news item through its form, edits it, and checks that a picture set outside
            // the form survives the edit. It then checks that another company's news can't be
            // deleted and that the branch's own news can.
            var user = SignedIn.As("Branch");
            string title = Name("News");
            string list = user.Send("/Branch/Portal/News", "/News/Register", "News_Title", title, "News_Body", "Body", "News_Confirmed", "on");
            Assert.Contains("اطلاعات ثبت شد.", list);
            string id = Id(list, "/Branch/Portal/News/Delete/");
            // The picture is written straight to the row, because the edit below posts no file.
            // The equality check after the edit then shows that an edit without a new picture
            // keeps the old one.
            Insert("update Por_News set News_Picture = 'n/news.png' where News_ID = @p0", long.Parse(id));
            Assert.Contains(title + "x", user.Send("/Branch/Portal/News", "/News/Register", "=News_ID", id, "News_Title", title + "x"));
            Assert.Equal("n/news.png", Por_News.SelectPor_News(long.Parse(id)).News_Picture);
            // The public blog page for the branch shows the edited title, so an edit reaches the
            // public side and not only the portal list.
            Assert.Contains(title + "x", user.Get("/Home/Branch/" + user.BranchID + "/Blog/1/1"));
            var other = new Por_News { News_Company_Ref = 2, News_NewsType_Ref = 1, News_Title = Name("News"), News_OverTitle = "", News_Picture = "", News_Body = "", News_Date = DateTime.Now, News_Description = "", News_MetaDescription = "", News_MetaKeyword = "" };
            Por_News.InsertPor_News(ref other);   // another company's news is not deleted
            // The denial is checked on the page the delete request ends on. The next line checks
            // the row itself, since a message alone would not prove that nothing was removed.
            Assert.Contains("دسترسی مجاز نیست", user.Get("/Branch/Portal/News/Delete/" + other.News_ID + "?returnUrl=/Branch/Portal/News"));
            Assert.Equal(other.News_Title, Por_News.SelectPor_News(other.News_ID).News_Title);
            Assert.Contains("اطلاعات حذف شد.", user.Get("/Branch/Portal/News/Delete/" + id + "?returnUrl=/Branch/Portal/News"));
            // Empty relies on the deleted item having been the signed-in branch's only news; any
            // other news for the branch would fail this.
            Assert.Empty(Por_News.SelectAllPor_News(1, 100, 1, user.BranchID));
        });

        /// <summary>
        /// Posts the FAQ form directly, with id 0 for a new row and a returnUrl naming the list the
        /// response ends on. The question must then show both in that list and on the branch's
        /// public FAQ page.
        /// </summary>
        [Fact]
        public void FaqIsAddedAndShowsOnTheBranchsPublicFaq() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string question = Name("Question");
            string list = user.Post("/Branch/Portal/Faq/Register", "Faq_ID", "0", "Faq_Question", question, "Faq_Answer", "Answer", "Faq_Confirmed", "on",
                "Faq_Date", "1403/01/15", "returnUrl", "/Branch/Portal/Faq");
            Assert.Contains("اطلاعات ثبت شد.", list);
            Assert.Contains(question, list);
            Assert.Contains(question, user.Get("/Home/Branch/" + user.BranchID + "/Faq"));
        });

        /// <summary>
        /// a[0] is the portal segment of the path and a[1] is that portal's term-reference field
        /// name, taken from the InlineData pairs. A term can be added to a portal's list once; a
        /// second add of the same term gets the already-added message, and the first can be
        /// deleted.
        /// </summary>
        [Theory]
        [InlineData("Registration", "RegistrationTerm_Term_Ref"), InlineData("FreeExam", "FreeExamTerm_Term_Ref"), InlineData("WaitingList", "WaitingTerm_Term_Ref")]
        public void TermIsOpenedOnceAndDeleted(string portal, string field) => SignedIn.Run(a =>
        {
            var user = SignedIn.As("Branch");
            // The term is made in company 1 so that it is offered to the branch user's portal
            // list.
            var term = new Edu_Term { Term_Company_Ref = 1, Term_Name = Name("Term") };
            Edu_Term.InsertEdu_Term(ref term);
            string path = "/Branch/Portal/" + a[0] + "/Term/";
            string list = user.Post(path + "Register", a[1], term.Term_ID.ToString());
            Assert.Contains("اطلاعات ثبت شد.", list);
            Assert.Contains("<td>" + term.Term_Name + "</td>", list);
            Assert.Contains("قبلاً افزوده شده است", user.Post(path + "Register", a[1], term.Term_ID.ToString()));
            // "Term/Delete/" is matched anywhere in the page, so the first delete link in the list
            // is taken. That is the new term's row, as long as it is the only one listed.
            string id = Id(list, "Term/Delete/");
            list = user.Get(path + "Delete/" + id);
            Assert.Contains("اطلاعات حذف شد.", list);
            Assert.DoesNotContain("<td>" + term.Term_Name + "</td>", list);
        }, portal, field);

        /// <summary>
        /// Sets the branch's meeting-server address and key, makes a class, and adds an online room
        /// of type 3 to it through the portal. It then checks the room's side pages, who may enter
        /// it, and that it can be deleted.
        /// </summary>
        [Fact]
        public void OnlineClassMadeOnBigBlueButtonIsListedEnteredAndDeleted() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var branch = Pub_Branch.SelectPub_Branch(user.BranchID);
            branch.Branch_BBB_URL = "http://127.0.0.1:8090/bigbluebutton/api";
            branch.Branch_BBB_SecKey = "secret";
            Pub_Branch.UpdatePub_Branch(branch);
            var cls = new Edu_Class { Class_Branch_Ref = user.BranchID, Class_Title = Name("Class"), Class_SessionCount = 10, Class_Duration = 90 };
            Edu_Class.InsertEdu_Class(ref cls);
            string name = Name("Room");
            string page = "/Branch/Portal/OnlineClass?ClassID=" + cls.Class_ID;
            // Type 3 is the room type this test checks for in the stored row two lines down.
            string room = user.Send(page, "/OnlineClass/Register", "OnlineClass_Title", "Room", "OnlineClass_Name", name, "OnlineClass_MaxUsers", "20", "OnlineClass_Type", "3");
            Assert.Contains(name, room);
            var online = Edu_OnlineClass.SelectAllEdu_OnlineClass(OnlineClass_Class_Ref: cls.Class_ID).Single();
            Assert.Equal(3, online.OnlineClass_Type);
            // Each side page is only requested, not checked. Any error they raise would show on
            // the next full page, and the assertion after the loop checks for that.
            foreach (string part in new[] { "RoomUser/" + online.OnlineClass_ID, "Time/" + cls.Class_ID, "Sessions/" + cls.Class_ID, "ClassTeacher/" + cls.Class_ID, "BBBRecord/" + online.OnlineClass_BigBlueButton_ID })
                user.Get("/Branch/Portal/OnlineClass/" + part);
            Assert.DoesNotContain("class=\"error\"", user.Get(page));   // the partials leave their errors to the next page
            // The stand-in runs no meeting: a student can't enter before the teacher has begun.
            Assert.Contains("کلاس در حال برگزاری نیست.", user.Get("/Branch/Portal/BigBlueButton/Enter?ParticipentType=S&ParticipentName=Sara&OnlineClassID=" + online.OnlineClass_ID));
            // The teacher's link enters as the meeting's moderator: the class's own branch is sent on to the meeting, a visitor or another branch is refused.
            string teacher = "/Branch/Portal/BigBlueButton/Enter?ParticipentType=T&ParticipentName=Ali&OnlineClassID=" + online.OnlineClass_ID;
            // The response is read straight from the client rather than through user.Get. Only the
            // absence of the denial text is asserted, whatever the page that the request ends on
            // contains.
            Assert.DoesNotContain("دسترسی مجاز نیست.", System.Net.WebUtility.HtmlDecode(user.Client.GetAsync(teacher).Result.Content.ReadAsStringAsync().Result));
            // A freshly signed-in branch user belongs to another branch, so the teacher's link for
            // this class is refused for it.
            Assert.Contains("دسترسی مجاز نیست.", SignedIn.As("Branch").Get(teacher));
            // A new HttpClient against the site carries no sign-in, so this is a visitor's
            // request.
            Assert.Contains("دسترسی مجاز نیست.", System.Net.WebUtility.HtmlDecode(new System.Net.Http.HttpClient { BaseAddress = new Uri(SignedIn.Site) }.GetStringAsync(teacher).Result));
            Assert.Contains("اتاق مجازی حذف شد", user.Get("/Branch/Portal/OnlineClass/Delete/" + online.OnlineClass_ID + "?returnUrl=/Branch/Portal/OnlineClass"));
            // Deleting the room removes its row, so no online class is left for the class.
            Assert.Empty(Edu_OnlineClass.SelectAllEdu_OnlineClass(OnlineClass_Class_Ref: cls.Class_ID));
        });

        /// <summary>
        /// The Send calls use the portal's own forms. Editing is by the id from the new page's
        /// delete link, and the edited body shows on the branch's public custom page.
        /// </summary>
        [Fact]
        public void PageIsAddedAndAnotherBranchsPageIsNotChanged() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string title = Name("Page");
            string list = user.Send("/Branch/Portal/Page", "/Page/Register", "Page_Title", title, "Page_Body", "Body", "Page_Active", "on");
            Assert.Contains("اطلاعات ثبت شد.", list);
            string id = Id(list, "/Branch/Portal/Page/Delete/");
            Assert.Contains(title + "x", user.Send("/Branch/Portal/Page", "/Page/Register", "=Page_ID", id, "Page_Body", title + "x"));
            Assert.Contains(title + "x", user.Get("/Home/Branch/" + user.BranchID + "/CPage/" + id));
            // The page belongs to a second, newly signed-in branch user's branch. A register post
            // naming its id then answers with the not-found text, and the row's title stays
            // "Other".
            var other = new Por_Page { Page_Company_Ref = 1, Page_Branch_Ref = SignedIn.As("Branch").BranchID, Page_Title = "Other", Page_Body = "Other", Page_Alias = "" };
            Por_Page.InsertPor_Page(ref other);
            Assert.Contains("اطلاعات یافت نشد.", user.Post("/Branch/Portal/Page/Register", "Page_ID", other.Page_ID.ToString(), "Page_Title", "Mine"));
            Assert.Equal("Other", Por_Page.SelectPor_Page(other.Page_ID).Page_Title);
        });

        /// <summary>
        /// Adds a calendar day by posting its form directly with id 0. The day must show in the
        /// list and on the public calendar, and an image path set outside the form must survive an
        /// edit that posts no picture.
        /// </summary>
        [Fact]
        public void CalendarDayIsAddedAndShowsOnTheBranchsPublicCalendar() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string name = Name("Day");
            string list = user.Post("/Branch/Portal/Calendar/Register", "EduCalendar_ID", "0", "EduCalendar_Name", name, "EduCalendar_Text", "Text",
                "EduCalendar_Active", "on", "EduCalendar_Date", "1403/02/01");
            Assert.Contains("اطلاعات ثبت شد.", list);
            Assert.Contains(name, list);
            Assert.Contains(name, user.Get("/Home/Branch/" + user.BranchID + "/Calendar/List"));
            string id = Id(list, "/Branch/Portal/Calendar/Delete/");
            Insert("update Por_EduCalendar set EduCalendar_Image = '2024/01/01/day.png' where EduCalendar_ID = @p0", long.Parse(id));   // as an uploaded picture
            Assert.Contains(name + "x", user.Send("/Branch/Portal/Calendar", "/Calendar/Register", "=EduCalendar_ID", id, "EduCalendar_Name", name + "x"));
            Assert.Contains("2024/01/01/day.png", user.Get("/Home/Branch/" + user.BranchID + "/Calendar/List"));   // kept on an edit without a new picture
        });

        /// <summary>
        /// The image path is set through SQL after the slide is made. After an edit of the title,
        /// the branch's public home page must show the path under the Files folder, so the edit
        /// kept the image.
        /// </summary>
        [Fact]
        public void SliderIsAddedAndShowsOnTheBranchsHome() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string title = Name("Slide");
            string list = user.Send("/Branch/Portal/Slider", "/Slider/Register", "Slider_Title", title, "Slider_IsVisible", "on");
            Assert.Contains("اطلاعات ثبت شد.", list);
            string id = Id(list, "/Branch/Portal/Slider/Delete/");
            Insert("update Por_Slider set Slider_Image = '2024/01/01/slide.png' where Slider_ID = @p0", long.Parse(id));   // as an uploaded picture
            Assert.Contains(title + "x", user.Send("/Branch/Portal/Slider", "/Slider/Register", "=Slider_ID", id, "Slider_Title", title + "x"));
            Assert.Contains("Files/2024/01/01/slide.png", user.Get("/Home/Branch/" + user.BranchID));
        });

        /// <summary>
        /// Adds and renames an album, then has a second branch user try to change and delete it,
        /// and deletes it as the owner. A download group is added last and must show on the public
        /// download page.
        /// </summary>
        [Fact]
        public void AlbumAndDownloadGroupAreAddedAndShowPublicly() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string album = Name("Album"), group = Name("Group");
            string list = user.Send("/Branch/Portal/Album", "/Album/Register", "Album_Name", album, "Album_Active", "on");
            Assert.Contains("اطلاعات ثبت شد.", list);
            string id = Id(list, "/Branch/Portal/Album/Delete/");
            Assert.Contains(album + "x", user.Send("/Branch/Portal/Album", "/Album/Register", "=Album_ID", id, "Album_Name", album + "x"));
            Assert.Contains(album + "x", user.Get("/Home/Branch/" + user.BranchID + "/Album/1"));
            var other = SignedIn.As("Branch");   // another branch's user neither changes it nor, with its own page's token, deletes it
            // The second user first registers an album of its own. This is only to get a page that
            // carries a verification token. The token is pulled from the hidden input, so its
            // delete post below is refused for ownership and not for a missing token.
            string token = Regex.Match(other.Send("/Branch/Portal/Album", "/Album/Register", "Album_Name", Name("Album")), "__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]*)\"").Groups[1].Value;
            Assert.Contains("دسترسی مجاز نیست", other.Post("/Branch/Portal/Album/Register", "Album_ID", id, "Album_Name", "Taken", "returnUrl", "/Branch/Portal/Album"));
            Assert.Contains("دسترسی مجاز نیست", other.Post("/Branch/Portal/Album/Delete/" + id, "__RequestVerificationToken", token, "returnUrl", "/Branch/Portal/Album"));
            // The owner's list still shows the renamed album after both refused requests.
            Assert.Contains(album + "x", user.Get("/Branch/Portal/Album"));
            Assert.DoesNotContain(album, user.Send("/Branch/Portal/Album", "/Album/Delete/" + id + "?"));
            list = user.Send("/Branch/Portal/Download", "/Download/Register", "DownloadGroup_Name", group, "DownloadGroup_Active", "on");
            Assert.Contains("اطلاعات ثبت شد.", list);
            Assert.Contains(group, list);
            Assert.Contains(group, user.Get("/Home/Branch/" + user.BranchID + "/Download"));
        });

        /// <summary>
        /// Each level's page links to the next level's data page by the new row's id. The path for
        /// each step is built from the id found in the previous step's page, so every add depends
        /// on the one before it.
        /// </summary>
        [Fact]
        public void CourseTypeGroupCourseAndResourceAreAddedInTurn() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string type = Name("Type"), group = Name("Group"), course = Name("Course"), resource = Name("Book");
            string page = user.Post("/Branch/Portal/Course/Group/Type/Register", "CourseGroupType_Name", type, "CourseGroupType_Active", "on");
            Assert.Contains(type, page);
            string path = "/Branch/Portal/Course/Group/Data/" + Id(page, "/Branch/Portal/Course/Group/Data/");
            page = user.Send(path, "/Group/Register", "CourseGroup_Name", group, "CourseGroup_Active", "on");
            Assert.Contains(group, page);
            path = "/Branch/Portal/Course/Data/" + Id(page, "/Branch/Portal/Course/Data/");
            page = user.Send(path, "/Course/Register", "Course_Name", course, "Course_Active", "on");
            Assert.Contains(course, page);
            path = "/Branch/Portal/Course/Resource/Data/" + Id(page, "/Branch/Portal/Course/Resource/Data/");
            page = user.Send(path, "/Resource/Register", "CourseResource_Name", resource, "CourseResource_Active", "on");
            Assert.Contains(resource, page);
        });

        /// <summary>
        /// Same chain as the course test, for question groups, questions and options. The h1 count
        /// checks that the group list page renders one heading, not one per part it is built from.
        /// </summary>
        [Fact]
        public void QuestionGroupQuestionAndOptionAreAddedInTurn() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string group = Name("Group"), question = Name("Question"), option = Name("Option");
            string page = user.Post("/Branch/Portal/Question/Group/Register", "QuestionGroup_Name", group);
            Assert.Contains(group, page);
            Assert.Equal(1, Regex.Matches(page, "<h1>").Count);
            string path = "/Branch/Portal/Question/Data/" + Id(page, "/Branch/Portal/Question/Data/");
            page = user.Send(path, "/Question/Register", "Question_Text", question);
            Assert.Contains(question, page);
            path = "/Branch/Portal/Question/Option/Data/" + Id(page, "/Branch/Portal/Question/Option/Data/");
            page = user.Send(path, "/Option/Register", "QuestionOption_Text", option);
            Assert.Contains(option, page);
        });

        /// <summary>
        /// Adds a poll, a question under it, and an option under that. The option must then show in
        /// the poll's result summary and on the branch's public poll page.
        /// </summary>
        [Fact]
        public void PollQuestionAndOptionAreAddedAndShowOnTheBranchsPollPage() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string poll = Name("Poll"), question = Name("Question"), option = Name("Option");
            string page = user.Post("/Branch/Portal/Poll/Register", "Poll_ID", "0", "Poll_Title", poll, "Poll_IsPublic", "on", "Poll_Active", "on", "returnUrl", "/Branch/Portal/Poll");
            Assert.Contains("اطلاعات ثبت شد.", page);
            Assert.Equal(1, Regex.Matches(page, "name=\"Poll_ID\" value=\"0\"").Count);   // the new poll's form, once
            page = page.Substring(page.IndexOf(poll));   // its row: the company's polls are listed too
            // Because the page was cut at the poll's title, the first question-data link found is
            // the new poll's and not a company poll listed before it.
            string path = "/Branch/Portal/Poll/Question/Data/" + Id(page, "/Branch/Portal/Poll/Question/Data/");
            page = user.Send(path, "/Question/Register", "PollQuestion_Title", question, "PollQuestion_Active", "on");
            Assert.Contains("اطلاعات ثبت شد.", page);
            Assert.Contains(question, page);
            path = "/Branch/Portal/Poll/Option/Data/" + Id(page, "/Branch/Portal/Poll/Option/Data/");
            page = user.Send(path, "/Option/Register", "PollQuestionOption_Title", option, "PollQuestionOption_Active", "on");
            Assert.Contains("اطلاعات ثبت شد.", page);
            Assert.Contains(option, page);
            // Splitting on the title and taking element 1 keeps the text after its first
            // occurrence. Id then finds the first result link after the new poll's title, which is
            // its own.
            string poll_ = Id(user.Get("/Branch/Portal/Poll").Split(new[] { poll }, StringSplitOptions.None)[1], "/Branch/Portal/Poll/Result/");
            Assert.Contains(option, user.Get("/Branch/Portal/Poll/Result/Summary/" + poll_));
            // The full result page is only requested, not checked.
            user.Get("/Branch/Portal/Poll/Result/" + poll_);
            page = user.Get("/Home/Branch/" + user.BranchID + "/Poll");
            Assert.Contains(poll, page);
            Assert.Contains(option, page);
        });

        /// <summary>
        /// Saves a complaint for the branch with contact type 1. It must not appear in the default
        /// list, but must appear in the type-1 list; it is then marked read, answered, refused to
        /// another branch, and deleted.
        /// </summary>
        [Fact]
        public void GuestsComplaintIsFoundUnderItsTypeReadAnsweredAndDeleted() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string subject = Name("Subject");
            var contact = new Por_Contact { Contact_Company_Ref = 1, Contact_Branch_Ref = user.BranchID, Contact_FullName = "Reza", Contact_Email = subject + "@localhost",
                Contact_Subject = subject, Contact_Text = "Hello", Contact_Date = DateTime.Now, Contact_Type = 1 };   // a complaint, as the public complaint page saves it
            Por_Contact.InsertPor_Contact(ref contact);
            Assert.DoesNotContain(subject, user.Get("/Branch/Portal/Contact"));
            // The empty action suffix posts the list page's own filter form, with Type set to 1.
            string list = user.Send("/Branch/Portal/Contact", "", "Type", "1");
            Assert.Contains(subject, list);
            Assert.Contains("<option value=\"1\" selected=\"selected\">", list);
            // The read action answers with the bare text "1", not a page, and the next line checks
            // that the row's read flag was set.
            Assert.Equal("1", user.Get("/Branch/Portal/Contact/Read/" + contact.Contact_ID));
            Assert.True(Por_Contact.SelectPor_Contact(contact.Contact_ID).Contact_Read);
            Assert.Contains("<td>Welcome</td>", user.Send("/Branch/Portal/Contact?Type=1", "/Branch/Portal/Contact/Register", "=Contact_ID", contact.Contact_ID.ToString(), "Contact_AnswerText", "Welcome"));
            var other = SignedIn.As("Branch");   // another branch's user neither reads, answers nor deletes it
            // Equal rather than Contains: the read action's refusal is the bare message, just as
            // its success is the bare "1".
            Assert.Equal("دسترسی مجاز نیست.", other.Get("/Branch/Portal/Contact/Read/" + contact.Contact_ID));
            // Both the answer post and the delete post by the other branch are refused, and the
            // answer stays "Welcome".
            foreach (string action in new[] { "Register", "Delete/" + contact.Contact_ID })
                Assert.Contains("دسترسی مجاز نیست", other.Post("/Branch/Portal/Contact/" + action, "Contact_ID", contact.Contact_ID.ToString(), "Contact_AnswerText", "Bye", "returnUrl", "/Branch/Portal/Contact"));
            Assert.Equal("Welcome", Por_Contact.SelectPor_Contact(contact.Contact_ID).Contact_AnswerText);
            Assert.Contains("اطلاعات حذف شد.", user.Get("/Branch/Portal/Contact/Delete/" + contact.Contact_ID + "?returnUrl=/Branch/Portal/Contact"));
            // The select returns an object with id 0 for a row that no longer exists, so that is
            // how the deletion is checked.
            Assert.Equal(0, Por_Contact.SelectPor_Contact(contact.Contact_ID).Contact_ID);
        });

        /// <summary>
        /// Adds a gateway of type 1 and sets detail values on it. It then links the gateway to an
        /// account of a bank made for the branch, and checks that both the account and the gateway
        /// names show in the gateway list.
        /// </summary>
        [Fact]
        public void GatewayIsAddedWithItsTypesPropertiesAndTheirValuesAreSet() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string name = Name("Gateway");
            string page = user.Send("/Branch/Portal/Gateway", "/Branch/Portal/Gateway/Register", "Gateway_GatewayType_Ref", "1", "Gateway_Name", name, "Gateway_Active", "on");
            Assert.Contains("اطلاعات ثبت شد.", page);
            Assert.Contains(name, page);
            Assert.Contains("<option value=\"1\">ملت</option>", page);
            string gateway = Id(page, "/Branch/Portal/Gateway/Details/"), details = "/Branch/Portal/Gateway/Details/" + gateway;
            // The first detail post fills a row already on the details page, named by
            // GatewayDtl_Name. The second one posts GatewayDtl_ID 0 to add a new row named
            // "Extra".
            page = user.Send(details, "Details/Register", "=GatewayDtl_Name", "TerminalID", "GatewayDtl_Value", "123456");
            Assert.Contains("value=\"123456\"", page);
            Assert.Contains("<td>Extra</td>", user.Send(details, "Details/Register", "=GatewayDtl_ID", "0", "GatewayDtl_Name", "Extra", "GatewayDtl_Value", "1"));
            // The bank is inserted through SQL, with the user's company and branch so that the
            // branch's account page accepts it. Its id comes back from the insert.
            long bank = Insert("insert into Csh_Bank (Bank_Company_Ref, Bank_Branch_Ref, Bank_Name) values (@p0, @p1, @p2) returning Bank_ID", user.CompanyID, user.BranchID, name);
            user.Send("/Branch/Bank/Account/Data/" + bank, "/Branch/Bank/Account/Register", "Account_Name", "حساب " + name);
            // Insert runs this select and returns the id of the account just made through the
            // account page, the only account under that new bank.
            string account = Insert("select Account_ID from Csh_Account where Account_Bank_Ref = @p0", bank).ToString();
            page = user.Send("/Branch/Portal/Gateway", "/Branch/Portal/Gateway/Register", "=Gateway_ID", gateway, "Gateway_Account_Ref", account);
            Assert.Contains("<td>حساب " + name + "</td>", page);
            Assert.Contains("<td>" + name + "</td>", page);
        });

        /// <summary>
        /// a[0] is the portal segment and a[1] the field prefix, so each portal's setting form is
        /// posted with its own field names. An ID of 0 adds a new row, and the list must show the
        /// posted end date.
        /// </summary>
        [Theory]
        [InlineData("Registration", "RegSetting_"), InlineData("FreeExam", "FreeExamSetting_"), InlineData("WaitingList", "WaitSetting_")]
        public void PortalSettingIsAddedAndListed(string portal, string prefix) => SignedIn.Run(a =>
        {
            var user = SignedIn.As("Branch");
            string page = user.Post("/Branch/Portal/" + a[0] + "/Setting/Register", a[1] + "ID", "0", a[1] + "BeginDate", "1403/01/01", a[1] + "EndDate", "1403/12/29",
                a[1] + "BeginTime", "08:30", a[1] + "EndTime", "20:00");
            Assert.Contains("اطلاعات ثبت شد.", page);
            Assert.Contains("1403/12/29", page);
        }, portal, prefix);

        /// <summary>
        /// Case "0" posts to a room id that matches no room and expects the class-not-found text.
        /// Case "room" first makes a real room of type 3 for a new class, then posts an empty
        /// student list and expects the nobody-chosen text.
        /// </summary>
        [Theory]
        [InlineData("0", "کلاس یافت نشد"), InlineData("room", "فردی انتخاب نشده است")]
        public void StudentsAreNotAddedToAMissingRoomOrWithNoneChosen(string room, string error) => SignedIn.Run(a =>
        {
            var user = SignedIn.As("Branch");
            string id = a[0];
            if (id == "room")
            {
                var cls = new Edu_Class { Class_Branch_Ref = user.BranchID, Class_Title = Name("Class"), Class_SessionCount = 10, Class_Duration = 90 };
                Edu_Class.InsertEdu_Class(ref cls);
                var online = new Edu_OnlineClass { OnlineClass_Class_Ref = cls.Class_ID, OnlineClass_Title = "Room", OnlineClass_Name = Name("Room"), OnlineClass_Type = 3, OnlineClass_CreateTime = DateTime.Now };
                Edu_OnlineClass.InsertEdu_OnlineClass(ref online);
                id = online.OnlineClass_ID.ToString();
            }
            Assert.Contains(a[1], user.Post("/Branch/Portal/OnlineClass/AddUsers", "onlineClass_ID", id, "StudentList", "", "returnUrl", "/Branch/Portal/OnlineClass"));
        }, room, error);

        [Fact]
        public void ApplicantIsConfirmedOrDeleted() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // Each applicant is a new customer in company 1, tied to the branch by a relation of
            // kind 1. The name doubles as the national code, so both are unique per run, and the
            // relation id is returned for the Ok and Delete links.
            Func<string, long> applicant = name =>
            {
                var customer = new Pub_Customer { Customer_Company_Ref = 1, Customer_FName = "Sara", Customer_LName = name, Customer_NCode = name, Customer_Active = true, Customer_RegDate = DateTime.Now };
                Pub_Customer.InsertPub_Customer(ref customer);
                var rel = new Pub_CustomerBranchRel { CustomerBranchRel_Customer_Ref = customer.Customer_ID, CustomerBranchRel_Branch_Ref = user.BranchID, CustomerBranchRel_Kind = 1 };
                Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref rel);
                return rel.CustomerBranchRel_ID;
            };
            string first = Name("A"), second = Name("B");
            long confirmed = applicant(first), deleted = applicant(second);
            string page = user.Get("/Branch/Portal/Student");
            Assert.Contains(first, page);
            Assert.Contains(second, page);
            page = user.Get("/Branch/Portal/Student/Ok/" + confirmed + "?returnUrl=/Branch/Portal/Student");
            Assert.Contains("پرونده تائید شد.", page);
            // A confirmed applicant leaves the list that the Ok action returns to, and the
            // relation row's Ok flag is set.
            Assert.DoesNotContain(first, page);
            Assert.True(Pub_CustomerBranchRel.SelectPub_CustomerBranchRel(confirmed).CustomerBranchRel_Ok);
            page = user.Get("/Branch/Portal/Student/Delete/" + deleted + "?returnUrl=/Branch/Portal/Student");
            Assert.Contains("اطلاعات حذف شد.", page);
            Assert.DoesNotContain(second, page);
        });

        /// <summary>
        /// A registration inserted for a student of the branch is listed by its class title.
        /// Confirming it removes it from the list and sets its Ok flag.
        /// </summary>
        [Fact]
        public void PortalRegistrationIsListedAndConfirmed() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var student = SignedIn.As("Student", user.BranchID);
            var cls = new Edu_Class { Class_Branch_Ref = user.BranchID, Class_Title = Name("Class"), Class_SessionCount = 10, Class_Duration = 90 };
            Edu_Class.InsertEdu_Class(ref cls);
            var registration = new Edu_Registration { Registration_Class_Ref = cls.Class_ID, Registration_Student_Ref = student.CustomerID, Registration_RegDate = DateTime.Now, Registration_User_Ref = user.UserID };
            Edu_Registration.InsertEdu_Registration(ref registration);
            Assert.Contains(cls.Class_Title, user.Get("/Branch/Portal/Registration"));
            string page = user.Get("/Branch/Portal/Registration/Ok/" + registration.Registration_ID + "?returnUrl=/Branch/Portal/Registration");
            Assert.Contains("ثبت نام تائید شد.", page);
            Assert.DoesNotContain(cls.Class_Title, page);
            Assert.True(Edu_Registration.SelectEdu_Registration(registration.Registration_ID).Registration_Ok);
        });

        [Fact]
        public void JobApplicantIsReadAndMadeATeacherOnce() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // Random.Next excludes its upper bound, so this gives 9 digits, and the appended "0"
            // makes a 10-digit code, for example 123456789 giving "1234567890".
            string code = new Random().Next(100000000, 999999999).ToString() + "0";
            var employment = new Por_Employment { Employment_Company_Ref = 1, Employment_Branch_Ref = user.BranchID, Employment_NCode = code, Employment_FName = "Nima",
                Employment_LName = Name("Applicant"), Employment_Date = DateTime.Now, Employment_Mobile = "09120000000" };
            Por_Employment.InsertPor_Employment(ref employment);
            string page = user.Get("/Branch/Portal/Employment");
            Assert.Contains(employment.Employment_LName, page);
            Assert.Equal(1, Regex.Matches(page, "<h1>").Count);
            // As with contacts, the read action answers with the bare text "1".
            Assert.Equal("1", user.Get("/Branch/Portal/Employment/Read/" + employment.Employment_ID));
            Assert.True(Por_Employment.SelectPor_Employment(employment.Employment_ID).Employment_Read);
            // The applicant's confirmation page is only requested, not checked.
            user.Get("/Branch/Portal/Employment/Confirm/Data/" + employment.Employment_ID);
            user.Get("/Branch/Portal/Employment/Teacher/Register/" + employment.Employment_ID);
            // The teacher register request's result is read from the next employment list, and the
            // checks after it look for a customer with that national code in company 1 and a login
            // named by the code in the Teacher role.
            Assert.Contains("اطلاعات ثبت شد.", user.Get("/Branch/Portal/Employment"));
            Assert.True(Pub_Customer.ExistsCustomerNCode(Customer_Company_Ref: 1, Customer_NCode: code, Customer_ID: 0));
            Assert.True(Roles.IsUserInRole(code, "Teacher"));
            // The same request a second time fails, because a customer with that national code now
            // exists, and the employment list shows the code-in-use message.
            user.Get("/Branch/Portal/Employment/Teacher/Register/" + employment.Employment_ID);
            Assert.Contains("کد ملی قبلاً استفاده شده است.", user.Get("/Branch/Portal/Employment"));
        });

        [Fact]
        public void WebInvoiceIsListedConfirmedOrDeleted() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var student = SignedIn.As("Student", user.BranchID);
            // Each call inserts a sale document for the student in the user's year and branch,
            // marked as coming from the web, and returns its id.
            Func<long> invoice = () =>
            {
                var document = new Str_Document { Document_Branch_Ref = user.BranchID, Document_Year_Ref = user.YearID, Document_Customer_Ref = student.CustomerID, Document_DocumentKind_Ref = 1,
                    Document_Kind = 1, Document_Date = DateTime.Now, Document_Description = "", Document_TrackingCode = "", Document_FromWeb = true };
                Str_Document.InsertStr_Document(ref document);
                return document.Document_ID;
            };
            long confirmed = invoice(), deleted = invoice();
            string page = user.Get("/Branch/Portal/Document");
            // The Ok link with its trailing "?" is how an unconfirmed invoice's row is found in
            // the list. Confirming or deleting one must remove its link.
            Assert.Contains("/Branch/Portal/Document/Ok/" + confirmed + "?", page);
            Assert.Contains(student.UserName, page);
            // The invoice's info page is only requested, not checked.
            user.Get("/Branch/Portal/Document/Info/" + confirmed);
            page = user.Get("/Branch/Portal/Document/Ok/" + confirmed + "?returnUrl=/Branch/Portal/Document");
            Assert.Contains("فاکتور تائید شد.", page);
            Assert.DoesNotContain("/Branch/Portal/Document/Ok/" + confirmed + "?", page);
            page = user.Get("/Branch/Portal/Document/Delete/" + deleted + "?returnUrl=/Branch/Portal/Document");
            Assert.Contains("اطلاعات حذف شد", page);
            Assert.DoesNotContain("/Branch/Portal/Document/Ok/" + deleted + "?", page);
        });

        /// <summary>
        /// The student's request for a certificate priced 50000 is listed, set to status 2, refused
        /// payment for lack of credit, and protected from a second branch before its own branch
        /// deletes it.
        /// </summary>
        [Fact]
        public void CertificateRequestIsListedItsStatusSetAndNotPaidBeyondCredit() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var student = SignedIn.As("Student", user.BranchID);
            var certificate = new Edu_Certificate { Certificate_Company_Ref = 1, Certificate_Branch_Ref = user.BranchID, Certificate_Name = Name("Certificate"), Certificate_LName = "", Certificate_Price = 50000, Certificate_CanRequest = true };
            Edu_Certificate.InsertEdu_Certificate(ref certificate);
            var request = new Edu_CertificateRequest { CertificateRequest_Branch_Ref = user.BranchID, CertificateRequest_Student_Ref = student.CustomerID, CertificateRequest_Certificate_Ref = certificate.Certificate_ID, CertificateRequest_Date = DateTime.Now };
            Edu_CertificateRequest.InsertEdu_CertificateRequest(ref request);
            string page = user.Get("/Branch/Portal/CertificateRequest");
            Assert.Contains(certificate.Certificate_Name, page);
            Assert.Equal(1, Regex.Matches(page, "<h1>").Count);
            Assert.Contains("اطلاعات ویرایش شد.", user.Send("/Branch/Portal/CertificateRequest", "/CertificateRequest/Register", "=CertificateRequest_ID", request.CertificateRequest_ID.ToString(), "CertificateRequest_Status", "2"));
            Assert.Equal(2, Edu_CertificateRequest.SelectEdu_CertificateRequest(request.CertificateRequest_ID).CertificateRequest_Status);
            // A payment of kind 1 for the whole 50000 is refused for lack of credit. The remaining
            // 50,000 is shown with a thousands separator, so nothing was paid.
            page = user.Send("/Branch/Portal/CertificateRequest/Payment/" + request.CertificateRequest_ID, "/Payment/Register", "Payment_Price", "50000", "Payment_Kind", "1");
            Assert.Contains("اعتبار کافی نیست", page);
            Assert.Contains("مانده: 50,000", page);
            var other = SignedIn.As("Branch");   // another branch's user changes and deletes nothing
            Assert.Contains("دسترسی مجاز نیست", other.Post("/Branch/Portal/CertificateRequest/Register", "CertificateRequest_ID", request.CertificateRequest_ID.ToString(), "CertificateRequest_Status", "1", "returnUrl", "/Branch/Portal/CertificateRequest"));
            Assert.Contains("دسترسی مجاز نیست", other.Get("/Branch/Portal/CertificateRequest/Delete/" + request.CertificateRequest_ID + "?returnUrl=/Branch/Portal/CertificateRequest"));
            // The status stays 2, the value set by the owner, after the other branch's status 1
            // post was refused.
            Assert.Equal(2, Edu_CertificateRequest.SelectEdu_CertificateRequest(request.CertificateRequest_ID).CertificateRequest_Status);
            Assert.Contains("اطلاعات حذف شد.", user.Get("/Branch/Portal/CertificateRequest/Delete/" + request.CertificateRequest_ID + "?returnUrl=/Branch/Portal/CertificateRequest"));
        });

        [Fact]
        public void WaitingListEntryIsConfirmedOrDeleted() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var student = SignedIn.As("Student", user.BranchID);
            // Each entry is a waiting-list row for the same student and branch. Its description is
            // the unique text the list is searched for.
            Func<string, long> entry = description =>
            {
                var waiting = new Edu_WaitingList { WaitingList_Student_Ref = student.CustomerID, WaitingList_Branch_Ref = user.BranchID, WaitingList_RegDate = DateTime.Now,
                    WaitingList_Date = DateTime.Now, WaitingList_Description = description };
                Edu_WaitingList.InsertEdu_WaitingList(ref waiting);
                return waiting.WaitingList_ID;
            };
            string first = Name("A"), second = Name("B");
            long confirmed = entry(first), deleted = entry(second);
            string page = user.Get("/Branch/Portal/WaitingList");
            Assert.Contains(first, page);
            var other = SignedIn.As("Branch");   // another branch's user neither confirms nor deletes them
            // Both the confirm and the delete request by the other branch are tried on the second
            // entry, which the owner deletes later.
            foreach (string action in new[] { "Ok/", "Delete/" })
                Assert.Contains("دسترسی مجاز نیست", other.Get("/Branch/Portal/WaitingList/" + action + deleted + "?returnUrl=/Branch/Portal/WaitingList"));
            Assert.Contains(second, user.Get("/Branch/Portal/WaitingList"));   // the list shows the unconfirmed only
            page = user.Get("/Branch/Portal/WaitingList/Ok/" + confirmed + "?returnUrl=/Branch/Portal/WaitingList");
            Assert.Contains("پیش ثبت نام تائید شد.", page);
            Assert.DoesNotContain(first, page);
            page = user.Get("/Branch/Portal/WaitingList/Delete/" + deleted + "?returnUrl=/Branch/Portal/WaitingList");
            Assert.Contains("اطلاعات حذف شد.", page);
            Assert.DoesNotContain(second, page);
        });

        [Fact]
        public void FreeExamEntryIsConfirmedOrDeleted() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var student = SignedIn.As("Student", user.BranchID);
            // One exam holds both entries. The confirmed entry leaves the list after Ok, and the
            // deleted one leaves it after Delete.
            var exam = new Edu_FreeExam { FreeExam_Branch_Ref = user.BranchID, FreeExam_Name = Name("Exam"), FreeExam_Capacity = 10, FreeExam_Date = DateTime.Today, FreeExam_Time = "", FreeExam_ResultTime = "", FreeExam_Address = "" };
            Edu_FreeExam.InsertEdu_FreeExam(ref exam);
            Func<string, long> entry = description =>
            {
                var dtl = new Edu_FreeExamDtl { FreeExamDtl_FreeExam_Ref = exam.FreeExam_ID, FreeExamDtl_Customer_Ref = student.CustomerID, FreeExamDtl_Date = DateTime.Now, FreeExamDtl_Description = description };
                Edu_FreeExamDtl.InsertEdu_FreeExamDtl(ref dtl);
                return dtl.FreeExamDtl_ID;
            };
            string first = Name("A"), second = Name("B");
            long confirmed = entry(first), deleted = entry(second);
            Assert.Contains(first, user.Get("/Branch/Portal/FreeExam"));
            string page = user.Get("/Branch/Portal/FreeExam/Ok/" + confirmed + "?returnUrl=/Branch/Portal/FreeExam");
            Assert.Contains("ثبت نام آزمون آزاد تائید شد.", page);
            Assert.DoesNotContain(first, page);
            page = user.Get("/Branch/Portal/FreeExam/Delete/" + deleted + "?returnUrl=/Branch/Portal/FreeExam");
            Assert.Contains("اطلاعات حذف شد.", page);
            Assert.DoesNotContain(second, page);
        });

        /// <summary>
        /// A room of type 2 fails to be made because its server refuses the branch's login. The
        /// failure message shows on the next page, and no online class row is left for the class.
        /// </summary>
        [Fact]
        public void OnlineClassIsNotMadeWhenAdobeConnectRefusesTheBranchsLogin() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var cls = new Edu_Class { Class_Branch_Ref = user.BranchID, Class_Title = Name("Class"), Class_SessionCount = 10, Class_Duration = 90 };
            Edu_Class.InsertEdu_Class(ref cls);
            user.Post("/Branch/Portal/OnlineClass/Register", "OnlineClass_Class_Ref", cls.Class_ID.ToString(), "OnlineClass_ID", "0",
                "OnlineClass_Title", "Room", "OnlineClass_Name", Name("Room"), "OnlineClass_MaxUsers", "20", "OnlineClass_Type", "2");
            Assert.Contains("ورود کاربر به ادوبی کانکت مقدور نمی باشد", user.Get("/Branch/Portal/OnlineClass"));   // the room's page is a partial: the next page shows it
            Assert.Empty(Edu_OnlineClass.SelectAllEdu_OnlineClass(OnlineClass_Class_Ref: cls.Class_ID));
        });

        /// <summary>
        /// The same poll is given to the class twice, and the class's list must show it in a single
        /// row. The summary for that class-poll link counts zero answers, and deleting the link
        /// removes the row.
        /// </summary>
        [Fact]
        public void ClassPollIsGivenToAClassOnceAndTakenBack() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var poll = new Por_Poll { Poll_Company_Ref = 1, Poll_Branch_Ref = user.BranchID, Poll_Title = Name("Poll"), Poll_Active = true };
            Por_Poll.InsertPor_Poll(ref poll);
            var cls = new Edu_Class { Class_Branch_Ref = user.BranchID, Class_Title = Name("Class"), Class_SessionCount = 10, Class_Duration = 90 };
            Edu_Class.InsertEdu_Class(ref cls);
            Assert.Contains(poll.Poll_Title, user.Get("/Branch/Portal/Poll/Class"));
            string path = "/Branch/Portal/Poll/ClassPoll/" + cls.Class_ID, page = null;
            // Two identical posts: the second must not add another row for the same poll.
            for (int i = 0; i < 2; i++)
                page = user.Send(path, "/ClassPoll/Register", "ClassPollRel_Poll_Ref", poll.Poll_ID.ToString(), "ClassPollRel_Transcript", "on");
            Assert.Single(Regex.Matches(page, "<td>" + poll.Poll_Title + "</td>"));
            string rel = Id(page, "/Branch/Portal/Poll/ClassPoll/Delete/");
            Assert.Contains("پاسخ ها جمع: 0", user.Get("/Branch/Portal/Poll/Class/Result/Summary/" + rel));
            Assert.DoesNotContain("<td>" + poll.Poll_Title + "</td>", user.Get("/Branch/Portal/Poll/ClassPoll/Delete/" + rel + "?returnUrl=" + path));
        });

        /// <summary>
        /// The branch's default-term row has no data-layer insert, so it is made through SQL with
        /// only the branch set. The portal's edit then sets the term, and the list must show the
        /// term's name.
        /// </summary>
        [Fact]
        public void DefaultTermIsChanged() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var term = new Edu_Term { Term_Company_Ref = 1, Term_Name = Name("Term") };
            Edu_Term.InsertEdu_Term(ref term);
            long id = Insert("insert into Por_DefaultTerm (DefaultTerm_Branch_Ref) values (@p0) returning DefaultTerm_ID", user.BranchID);
            string page = user.Send("/Branch/Portal/Term", "/Term/Register", "=DefaultTerm_ID", id.ToString(), "DefaultTerm_Term_Ref", term.Term_ID.ToString());
            Assert.Contains("<td>" + term.Term_Name + "</td>", page);
        });

        /// <summary>A download group's files: one with the new group, another from its row, each named in the form's one-element list
        /// as rendered; one is titled on its own form and offered publicly.</summary>
        [Fact]
        public void DownloadFileIsUploadedAndOfferedPublicly() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // FileList is a JSON array with one element, whose path names the multipart file input
            // "File1". Both uploads reuse it, so each post adds one file.
            string title = Name("File"), group = Name("Group"), files = "[{\"Download_Title\":\"\",\"Download_Path\":\"File1\"}]";
            string page = Upload(user, "/Branch/Portal/Download/Register", "File1", "book.pdf", new byte[] { 37, 80, 68, 70 }, "DownloadGroup_ID", "0", "DownloadGroup_Name", group,
                "DownloadGroup_Active", "on", "FileList", files, "returnUrl", "/Branch/Portal/Download");
            Assert.Contains("اطلاعات ثبت شد.", page);
            string id = Id(page, "/Branch/Portal/Download/Delete/");
            // The second post targets the existing group by its id, with an empty FileDelete. The
            // group must then hold two files, the first one and this one.
            Upload(user, "/Branch/Portal/Download/Register", "File1", "rules.pdf", new byte[] { 37, 80, 68, 70 }, "DownloadGroup_ID", id, "DownloadGroup_Name", group,
                "DownloadGroup_Active", "on", "FileList", files, "FileDelete", "", "returnUrl", "/Branch/Portal/Download");
            var saved = Por_Download.SelectAllPor_Download(long.Parse(id));
            Assert.Equal(2, saved.Count);
            // The title is set through the file's own form, and the public download page must show
            // it.
            user.Send("/Branch/Portal/Download", "/File/Register", "=Download_ID", saved[0].Download_ID.ToString(), "Download_Title", title);
            Assert.Contains(title, user.Get("/Home/Branch/" + user.BranchID + "/Download"));
        });

        /// <summary>An album's images: one with the new album, another from its row, each named in the form's one-element list as rendered;
        /// the first is deleted from the row's list, the other has its thumb and shows publicly.</summary>
        [Fact]
        public void AlbumImageIsUploadedWithItsThumbAndShownPublicly() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            // ImageList names the "AlbumImage1" file input, as FileList does in the download test.
            string album = Name("Album"), images = "[{\"AlbumImage_Title\":\"\",\"AlbumImage_Path\":\"AlbumImage1\"}]";
            // The bytes are passed as the uploaded file for both posts, and the thumb request
            // further down depends on the site having processed them.
            byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8z8BQDwAEhQGAhKmMIQAAAABJRU5ErkJggg==");
            string page = Upload(user, "/Branch/Portal/Album/Register", "AlbumImage1", "beach.png", png, "Album_ID", "0", "Album_Name", album, "Album_Active", "on",
                "ImageList", images, "returnUrl", "/Branch/Portal/Album");
            Assert.Contains("اطلاعات ثبت شد.", page);
            string id = Id(page, "/Branch/Portal/Album/Delete/");
            Upload(user, "/Branch/Portal/Album/Register", "AlbumImage1", "sea.png", png, "Album_ID", id, "Album_Name", album, "Album_Active", "on",
                "ImageList", images, "ImageDelete", "", "returnUrl", "/Branch/Portal/Album");
            // Images are ordered by id so that the first one uploaded is picked, and that one is
            // deleted through the album form's ImageDelete field.
            var first = Por_AlbumImage.SelectAllPor_AlbumImage(long.Parse(id)).OrderBy(i => i.AlbumImage_ID).First();
            user.Send("/Branch/Portal/Album", "/Album/Register", "=Album_ID", id, "ImageDelete", first.AlbumImage_ID.ToString());
            var image = Por_AlbumImage.SelectAllPor_AlbumImage(long.Parse(id)).Single();
            Assert.NotEqual(first.AlbumImage_ID, image.AlbumImage_ID);
            // The thumb's path puts "Thumb" before the file name. For example, "a/b.png" becomes
            // "a/Thumbb.png"; a path without "/" gets "Thumb" at its start, since LastIndexOf
            // returns -1.
            string file = image.AlbumImage_Path, thumb = file.Insert(file.LastIndexOf('/') + 1, "Thumb");
            user.Get("/Files/" + thumb);   // the thumb made beside it is served
            Assert.Contains(image.AlbumImage_Path, user.Get("/Home/Branch/" + user.BranchID + "/Album/Images/" + image.AlbumImage_Album_Ref));
        });

        [Fact]
        public void NewsGalleryImageIsAddedRetitledAndDeleted() => SignedIn.Run(() =>
        {
            // Adds a news item with one gallery image in a single upload, retitles the image, then
            // removes it through the news form's ImageDelete field.
            var user = SignedIn.As("Branch");
            string title = Name("Image");
            Upload(user, "/Branch/Portal/News/Register", "NewsImage1", "a.png", new byte[] { 1, 2, 3 }, "News_ID", "0", "News_Title", Name("News"), "News_Body", "Body", "News_Date", "1403/01/15",
                "News_NewsType_Ref", "1", "ImageList", "[{\"NewsImage_Title\":\"\",\"NewsImage_Path\":\"NewsImage1\"}]", "returnUrl", "/Branch/Portal/News");
            // Single assumes that this news item is the branch's only one.
            var news = Por_News.SelectAllPor_News(1, 100, 1, user.BranchID).Single();
            var image = Por_NewsImage.SelectAllPor_NewsImage(news.News_ID).Single();
            Assert.Contains(image.NewsImage_Path, user.Get("/Branch/Portal/News/Image/" + news.News_ID));
            user.Send("/Branch/Portal/News", "/News/Image/Register", "=NewsImage_ID", image.NewsImage_ID.ToString(), "NewsImage_Title", title);
            Assert.Contains(title, user.Get("/Branch/Portal/News/Image/" + news.News_ID));
            user.Send("/Branch/Portal/News", "/News/Register", "=News_ID", news.News_ID.ToString(), "ImageDelete", image.NewsImage_ID.ToString());
            Assert.Empty(Por_NewsImage.SelectAllPor_NewsImage(news.News_ID));
        });

        /// <summary>A student (by registration) is added to a Skyroom room (the room server: a listener answering ok), listed and
        /// taken out; Adobe Connect (its stand-in refuses every login) adds nobody and says why.</summary>
        [Fact]
        public void StudentIsAddedToASkyroomRoomAndTakenOut() => SignedIn.Run(() =>
        {
            // A student with a registered, confirmed place in a class is added to rooms of type 1
            // and type 2. The room server is a local listener, so the type-1 room takes the
            // student, and the type-2 room refuses.
            var user = SignedIn.As("Branch");
            var student = SignedIn.As("Student", user.BranchID);
            // The national code is set through SQL because the room's user list shows students by
            // that code, and the asserts look for it in a table cell.
            string code = new Random().Next(100000000, 999999999).ToString();
            Insert("update Pub_Customer set Customer_NCode = @p0 where Customer_ID = @p1", code, student.CustomerID);
            var cls = new Edu_Class { Class_Branch_Ref = user.BranchID, Class_Title = Name("Class"), Class_SessionCount = 10, Class_Duration = 90 };
            Edu_Class.InsertEdu_Class(ref cls);
            var registered = new Edu_Registration { Registration_Class_Ref = cls.Class_ID, Registration_Student_Ref = student.CustomerID, Registration_RegDate = DateTime.Now, Registration_User_Ref = user.UserID,
                Registration_Ok = true, Registration_Description = "", Registration_CancelDesc = "" };
            Edu_Registration.InsertEdu_Registration(ref registered);
            string registration = registered.Registration_ID.ToString();
            using (var listener = BranchContactsTests.SmsListener(out string url))
            {
                // The background loop answers every request to the listener with the same ok JSON.
                // GetContext throws once the using block disposes the listener, and the catch ends
                // the loop quietly.
                System.Threading.Tasks.Task.Run(() => { try { while (true) { var c = listener.GetContext(); var ok = System.Text.Encoding.UTF8.GetBytes("{\"ok\":true,\"result\":7}"); c.Response.OutputStream.Write(ok, 0, ok.Length); c.Response.Close(); } } catch (Exception) { } });
                var branch = Pub_Branch.SelectPub_Branch(user.BranchID);
                branch.Branch_SkyroomUrl = url;
                branch.Branch_SkyroomAPI = "apikey-77-x";
                Pub_Branch.UpdatePub_Branch(branch);
                foreach (byte type in new byte[] { 1, 2 })
                {
                    // Both rooms carry room id 5 for the room server, so the add-users request has
                    // a room to name.
                    var online = new Edu_OnlineClass { OnlineClass_Class_Ref = cls.Class_ID, OnlineClass_Title = "Room", OnlineClass_Name = Name("Room"), OnlineClass_Type = type, OnlineClass_SkyRoom_ID = 5, OnlineClass_CreateTime = DateTime.Now };
                    Edu_OnlineClass.InsertEdu_OnlineClass(ref online);
                    string room = "/Branch/Portal/OnlineClass/RoomUser/" + online.OnlineClass_ID;
                    string page = user.Send("/Branch/Portal/OnlineClass?ClassID=" + cls.Class_ID, "/AddUsers", "onlineClass_ID", online.OnlineClass_ID.ToString(), "StudentList", registration);
                    // For type 2, the refusal message is on the page the add returns, and the
                    // room's user list must not show the student. The loop then skips the delete
                    // steps.
                    if (type == 2)
                    {
                        Assert.Contains("ورود کاربر به ادوبی کانکت مقدور نمی باشد", page);
                        Assert.DoesNotContain("<td>" + code + "</td>", user.Get(room));
                        continue;
                    }
                    Assert.Contains("افزوده شد", page);
                    Assert.Contains("<td>" + code + "</td>", user.Get(room));
                    // The room's only user row is the student just added, so this select returns
                    // its id for the remove link.
                    long roomUser = Insert("select OnlineClassUser_ID from Edu_OnlineClassUser where OnlineClassUser_OnlineClass_Ref = @p0", online.OnlineClass_ID);
                    Assert.Contains("کاربر از اتاق مجازی حذف شد", user.Get("/Branch/Portal/OnlineClass/DeleteFromRoom/" + roomUser + "?returnUrl=/Branch/Portal/OnlineClass"));
                    Assert.DoesNotContain("<td>" + code + "</td>", user.Get(room));
                }
            }
        });

        /// <summary>
        /// Pays 35000 of the certificate's 50000 in cash from a new cash box of the branch, leaving
        /// 15,000. A second branch can't delete the payment; the owner can.
        /// </summary>
        [Fact]
        public void CertificateRequestIsPaidInCashAndThePaymentDeleted() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var student = SignedIn.As("Student", user.BranchID);
            var certificate = new Edu_Certificate { Certificate_Company_Ref = 1, Certificate_Branch_Ref = user.BranchID, Certificate_Name = Name("Certificate"), Certificate_LName = "", Certificate_Price = 50000, Certificate_CanRequest = true };
            Edu_Certificate.InsertEdu_Certificate(ref certificate);
            var request = new Edu_CertificateRequest { CertificateRequest_Branch_Ref = user.BranchID, CertificateRequest_Student_Ref = student.CustomerID, CertificateRequest_Certificate_Ref = certificate.Certificate_ID, CertificateRequest_Date = DateTime.Now };
            Edu_CertificateRequest.InsertEdu_CertificateRequest(ref request);
            // A payment type of type 3 is made for the company through SQL, and its id is posted
            // as the cash payment's type.
            long type = Insert("insert into Pub_PaymentType (PaymentType_Company_Ref, PaymentType_Name, PaymentType_Type, PaymentType_Archive) values (@p0, 'نقد', 3, false) returning PaymentType_ID", user.CompanyID);
            string list = "/Branch/Portal/CertificateRequest/Payment/" + request.CertificateRequest_ID;
            Assert.Contains("سند مالی ثبت شد.", user.Send(list, "/Payment/Register", "Payment_Price", "35000", "Cash_PaymentType_Ref", type.ToString(),
                "Cash_Account_Ref", BranchFinanceTests.CashBox(user, Name("Box")).ToString()));
            Assert.Contains("مانده: 15,000", user.Get(list));   // paid, the form's kind
            long payment = Insert("select Payment_ID from Csh_Payment where Payment_CertificateRequest_Ref = @p0", request.CertificateRequest_ID);
            Assert.Contains("دسترسی مجاز نیست", SignedIn.As("Branch").Get("/Branch/Portal/CertificateRequest/Payment/Delete/" + payment + "?returnUrl=/Branch/Portal/CertificateRequest"));   // not another branch's user
            // The remaining 15,000 after the refused delete shows that the payment is still there.
            Assert.Contains("مانده: 15,000", user.Get(list));
            // After the owner's delete, the payment's amount is no longer on the payment list.
            Assert.DoesNotContain("35000", user.Get("/Branch/Portal/CertificateRequest/Payment/Delete/" + payment + "?returnUrl=" + list));
        });

        /// <summary>An applicant's confirmation of the company's last employment step confirms the applicant; deleting it takes that back.
        /// The step is the company's (company 1, shared by other tests): it is made at the end of the steps and deleted after.</summary>
        [Fact]
        public void EmploymentStepIsConfirmedAndTheConfirmationDeleted() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var level = new Pub_OrgLevel { OrgLevel_Company_Ref = 1, OrgLevel_Name = Name("Level") };
            Pub_OrgLevel.InsertPub_OrgLevel(ref level);
            var step = new Pub_EmploymentTrend { EmploymentTrend_OrgLevel_Ref = level.OrgLevel_ID, EmploymentTrend_Title = Name("Step") };
            Pub_EmploymentTrend.InsertPub_EmploymentTrend(ref step);
            // The step is made for company 1, which other tests share, so the finally block
            // deletes it even when an assertion fails.
            try
            {
                var employment = new Por_Employment { Employment_Company_Ref = 1, Employment_Branch_Ref = user.BranchID, Employment_FName = "Nima", Employment_LName = Name("Applicant"), Employment_Date = DateTime.Now };
                Por_Employment.InsertPor_Employment(ref employment);
                string data = "/Branch/Portal/Employment/Confirm/Data/" + employment.Employment_ID;
                // Before any confirmation the applicant's page shows the pending text.
                Assert.Contains("در انتظار: ", user.Get(data));
                user.Send(data, "/Confirm/Register", "EmploymentConfirm_EmploymentTrend_Ref", step.EmploymentTrend_ID.ToString(), "EmploymentConfirm_Description", "مصاحبه خوب");
                string page = user.Get(data);
                Assert.Contains("<td>" + step.EmploymentTrend_Title + "</td>", page);
                Assert.Contains("تائید شده", page);
                // Confirming the applicant at this step sets the applicant's Confirmed flag, and
                // the next lines check that deleting the confirmation clears it again.
                Assert.True(Por_Employment.SelectPor_Employment(employment.Employment_ID).Employment_Confirmed);
                user.Get("/Branch/Portal/Employment/Confirm/Delete/" + Id(page, "/Branch/Portal/Employment/Confirm/Delete/") + "?returnUrl=/Branch/Portal/Employment");
                Assert.DoesNotContain("<td>" + step.EmploymentTrend_Title + "</td>", user.Get(data));
                Assert.False(Por_Employment.SelectPor_Employment(employment.Employment_ID).Employment_Confirmed);
            }
            finally { Pub_EmploymentTrend.DeletePub_EmploymentTrend(step.EmploymentTrend_ID); }
        });
    }
}
