/*
 * Tests the company portal's content pages, the public site and the branch portals by driving them
 * the way a user would and then reading the database to confirm the effect. Company work goes
 * through the client that SignedIn.As returns. Public pages are fetched by Guest over HTTP on a
 * fresh cookie-keeping client. Actions behind a public captcha are called in-process through
 * Public<T>, and rows a guest should see are inserted straight through the data layer. Every test
 * runs inside SignedIn.Run and builds its own rows with Name's unique suffix, so each test can
 * find those rows with Single.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Solmedex.Controllers;
using Xunit;

namespace Solmedex.Tests
{
    using QuameTia;   // inside the namespace: QuameTia's Por_PollAnswer, not the older site's global one

    /// <summary>
    /// The company portal's content jobs (signed in as the company, over HTTP) and the public site and branch portals
    /// that show it (a guest over HTTP, no sign-in; rows made through the data layer). A public form's right captcha
    /// is typed by a person, so its action is called in the site's host as SignInTests does; over HTTP a wrong one is refused.
    /// </summary>
    public class PortalContentTests
    {
        /// <summary>
        /// Appends the first 8 hex digits of a new GUID in "N" format, which has 32 hex digits and
        /// no hyphens, so "News" becomes something like "News3f2a9c1b". Tests then pick their row
        /// out of shared tables with Single(x =&gt; x.Name == name), and a reused name would make
        /// that Single throw.
        /// </summary>
        static string Name(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        /// <summary>A guest's page (decoded; fails unless 200), through a client that keeps its cookies.</summary>
        static string Guest(string path, HttpClient client = null)
        {
            // With no client given, each call gets a new guest with an empty cookie jar. A caller
            // passes its own client when a later POST must carry the cookies this GET sets.
            client = client ?? NewGuest();
            // Both .Result calls block until the response and its body are in, so the test stays
            // synchronous.
            HttpResponseMessage response = client.GetAsync(path).Result;
            string html = response.Content.ReadAsStringAsync().Result;
            // Checked before decoding. The failure message carries the path, the numeric status
            // and the raw body, so a server error page shows up in the test output.
            Assert.True(response.StatusCode == HttpStatusCode.OK, path + ": " + (int)response.StatusCode + "\n" + html);
            // Decoding lets assertions compare literal text such as Persian messages or
            // "<b>Body</b>". An entity-encoded body and a raw one both match after decoding.
            return WebUtility.HtmlDecode(html);
        }

        /// <summary>
        /// Each call makes its own CookieContainer, so two guests never share a session.
        /// BaseAddress makes every path relative to SignedIn.Site.
        /// </summary>
        static HttpClient NewGuest() =>
            new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(SignedIn.Site) };

        /// <summary>A public controller in the site's host, as a posted form would reach it once the captcha passed.</summary>
        static T Public<T>(string url) where T : Controller, new()
        {
            // The request URL is the site address plus the action's path, so the request the
            // action reads looks like the one the form would post. The response writes into a
            // StringWriter that nothing reads.
            var context = new HttpContext(new HttpRequest("", SignedIn.Site + url, ""), new HttpResponse(new StringWriter()));
            // HttpContext.Current is set before the controller exists, so code that reads it
            // during the action sees this request. Each later Public call replaces it with a new
            // context.
            HttpContext.Current = context;
            var controller = new T();
            // The controller gets a wrapper over the same context that HttpContext.Current holds,
            // so its Request, Response and TempData belong to this request. RouteData stays empty.
            controller.ControllerContext = new ControllerContext(new HttpContextWrapper(context), new RouteData(), controller);
            controller.Url = new UrlHelper(controller.ControllerContext.RequestContext);   // as MVC gives it: a redirect checks its address
            return controller;
        }

        /// <summary>
        /// Inserts a branch of company 1 and returns its new ID. The branch tests use it so their
        /// branch starts with no rows of its own.
        /// </summary>
        static long NewBranch()
        {
            // The phone number is fixed because BranchHomeShowsItsAboutSlidersAndCounts looks for
            // it on the branch's contact page.
            var branch = new Pub_Branch { Branch_Company_Ref = 1, Branch_Name = Name("Branch"), Branch_Phone = "021-5550" };
            // The insert takes the row by ref and fills Branch_ID, which is returned.
            Pub_Branch.InsertPub_Branch(ref branch);
            return branch.Branch_ID;
        }

        // ---- The company portal

        [Fact]
        public void NewsMadeInThePortalShowsOnThePublicBlogAndCountsItsVisit() => SignedIn.Run(() =>
        {
            // The signed-in company; its portal pages sit under /Company/Portal.
            var company = SignedIn.As("Company");
            string title = Name("News");
            // Send is given the portal list page, the action path and then name/value pairs. The
            // text it returns is read for the message and the new title. The date is a yyyy/mm/dd
            // Persian-calendar string, as the form takes it.
            string list = company.Send("/Company/Portal/News", "/News/Register", "News_Title", title, "News_Body", "<b>Body</b>",
                "News_Date", "1403/01/15", "News_Confirmed", "on", "News_NewsType_Ref", "2");
            Assert.Contains("اطلاعات ثبت شد.", list);
            Assert.Contains(title, list);
            // News type 2 was chosen in the form, and the guest blog for type 2 lists the new
            // title.
            Assert.Contains(title, Guest("/HomeBlog/Index/2"));
            // The row is found by its unique title, so Single fails if the register made no row or
            // made two.
            long id = Por_News.SelectAllPor_News(1, 1000, 1, null, null, null).Single(n => n.News_Title == title).News_ID;
            // Opening the post as a guest is the only visit this row gets before the visitor count
            // is read.
            string post = Guest("/HomeBlog/BlogPost/" + id);
            Assert.Contains("<b>Body</b>", post);
            // A new row's count starts from zero, so one guest visit must leave exactly 1.
            Assert.Equal(1, Por_News.SelectPor_News(id, null).News_Visitors);
        });

        [Fact]
        public void NewsMoveUpAndDownAmongTheCompanysAndAreDeleted() => SignedIn.Run(() =>
        {
            var company = SignedIn.As("Company");
            string first = Name("First"), second = Name("Second");
            foreach (string title in new[] { first, second })
                company.Send("/Company/Portal/News", "/News/Register", "News_Title", title, "News_Date", "1403/01/15", "News_NewsType_Ref", "1");
            // Reads the row again on each call, so every assertion sees the order as the database
            // holds it after the previous step.
            Func<string, Por_News> news = t => Por_News.SelectAllPor_News(1, 1000, 1, null, null, null).Single(n => n.News_Title == t);
            // Example: if first gets order 7 and second gets 8, the checks below expect first to
            // hold 8 and second 7 after one move up.
            long firstOrder = news(first).News_Order, secondOrder = news(second).News_Order;
            Assert.True(secondOrder > firstOrder);   // the newest is on top
            // Moving up swaps first's order with the next higher one among the company's news,
            // which is second's.
            company.Get("/Company/Portal/News/IncreaseOrder/" + news(first).News_ID + "?returnUrl=/Company/Portal/News");
            Assert.Equal(secondOrder, news(first).News_Order);
            Assert.Equal(firstOrder, news(second).News_Order);
            // A second move up finds no higher order for first, so nothing changes.
            company.Get("/Company/Portal/News/IncreaseOrder/" + news(first).News_ID + "?returnUrl=/Company/Portal/News");
            Assert.Equal(secondOrder, news(first).News_Order);   // already the highest of the company's: it stays
            // Deletes second through a GET with a returnUrl. The text that comes back is the list,
            // read for the delete message and for second's absence.
            string after = company.Get("/Company/Portal/News/Delete/" + news(second).News_ID + "?returnUrl=/Company/Portal/News");
            Assert.Contains("اطلاعات حذف شد.", after);
            Assert.DoesNotContain(second, after);
        });

        [Fact]
        public void AlbumIsListedShownToGuestsWithItsImagesAndDeleted() => SignedIn.Run(() =>
        {
            var company = SignedIn.As("Company");
            string name = Name("Album");
            // The company registers an active album, and the list page that comes back must name
            // it.
            Assert.Contains(name, company.Send("/Company/Portal/Album", "/Album/Register", "Album_Name", name, "Album_Active", "on"));
            Por_Album album = Por_Album.SelectAllPor_Album(1, 1000, 1, null, null).Single(a => a.Album_Name == name);
            // The image row is inserted directly with a path relative to the files folder, so no
            // upload is needed.
            var image = new Por_AlbumImage { AlbumImage_Album_Ref = album.Album_ID, AlbumImage_Title = "Beach", AlbumImage_Path = "2024/01/01/beach.png" };
            Por_AlbumImage.InsertPor_AlbumImage(ref image);
            // The guest album list shows the album's name.
            Assert.Contains(name, Guest("/HomeAlbum"));
            // The guest image page builds the image address by putting "Files/" before the stored
            // path.
            Assert.Contains("Files/2024/01/01/beach.png", Guest("/HomeAlbum/Images/" + album.Album_ID));
            // The list's picture count reflects the one image inserted above.
            Assert.Equal(1, Por_Album.SelectAllPor_Album(1, 1000, 1, null, null).Single(a => a.Album_ID == album.Album_ID).Album_PicCount);
            // The test expects 1 after two guest pages: the album list and the image page. So only
            // one of them adds to the album's visits.
            Assert.Equal(1, Por_Album.SelectPor_Album(album.Album_ID).Album_Visit);
            // The image's own form retitles it and keeps its file; the album's form takes it off (the newest album is on the last page).
            string page = "/Company/Portal/Album?PageIndex=" + (Por_Album.SelectAllPor_AlbumCount(1, null, null) + 9) / 10;
            // The image form posts only a new title and no file.
            company.Send(page, "/Album/Image/Register", "=AlbumImage_ID", image.AlbumImage_ID.ToString(), "AlbumImage_Title", "Sea");
            Assert.Equal("Sea", Por_AlbumImage.SelectPor_AlbumImage(image.AlbumImage_ID).AlbumImage_Title);
            // With no file posted, the stored path is kept unchanged.
            Assert.Equal(image.AlbumImage_Path, Por_AlbumImage.SelectPor_AlbumImage(image.AlbumImage_ID).AlbumImage_Path);
            // The album form names the image to remove in its ImageDelete field.
            company.Send(page, "/Album/Register", "=Album_ID", album.Album_ID.ToString(), "ImageDelete", image.AlbumImage_ID.ToString());
            // Once its one image is removed, the album has no images left.
            Assert.Empty(Por_AlbumImage.SelectAllPor_AlbumImage(album.Album_ID));
            // The album is deleted by a GET, and the list that comes back no longer names it.
            Assert.DoesNotContain(name, company.Get("/Company/Portal/Album/Delete/" + album.Album_ID + "?returnUrl=/Company/Portal/Album"));
        });

        [Fact]
        public void CalendarIsListedAndShownToGuestsBesideTheOthers() => SignedIn.Run(() =>
        {
            var company = SignedIn.As("Company");
            string name = Name("Calendar"), other = Name("Other");
            // Two active calendars with their own texts, so the guest page for one can be checked
            // to list the other.
            foreach (string n in new[] { name, other })
                company.Send("/Company/Portal/Calendar", "/Calendar/Register", "EduCalendar_Name", n, "EduCalendar_Text", "Text of " + n, "EduCalendar_Active", "on", "EduCalendar_Date", "1403/01/01");
            // The portal's calendar list names the new calendar.
            Assert.Contains(name, company.Get("/Company/Portal/Calendar"));
            // The guest menu's calendar is the list; a calendar of no or an unknown ID opens empty.
            Assert.Contains("<a href=\"/HomeCalendar/List\">", Guest("/HomeCalendar"));
            // Only the status is checked here: Guest fails unless the page answers 200 for ID 0.
            Guest("/HomeBranchCalendar/Index/0");
            Assert.Contains(name, Guest("/HomeCalendar/List"));
            // The calendar's ID is found by its unique name.
            long id = Por_EduCalendar.SelectAllPor_EduCalendar(1).Single(c => c.EduCalendar_Name == name).EduCalendar_ID;
            // An edit keeps the picture the row has.
            var row = Por_EduCalendar.SelectPor_EduCalendar(id);
            // The picture is set through the data layer because the register form below posts no
            // file.
            row.EduCalendar_Image = "2024/01/01/" + name + ".jpg";
            Por_EduCalendar.UpdatePor_EduCalendar(row);
            // Re-registers with only the ID. The image assertion then shows a post without a file
            // leaves the stored image as it was.
            company.Send("/Company/Portal/Calendar", "/Calendar/Register", "=EduCalendar_ID", id.ToString());
            Assert.Equal(row.EduCalendar_Image, Por_EduCalendar.SelectPor_EduCalendar(id).EduCalendar_Image);
            // The guest calendar page is opened by the calendar's own ID.
            string page = Guest("/HomeCalendar/Index/" + id);
            Assert.Contains("Text of " + name, page);
            Assert.Contains(other, page);                       // the others are listed beside it
            // The name still appears as page text (inside "Text of " + name above), so only its
            // link markup is ruled out.
            Assert.DoesNotContain(">" + name + "</a>", page);   // but not itself
            // Deleted through a GET with no returnUrl, after which the company's calendar list no
            // longer names it.
            Assert.DoesNotContain(name, company.Get("/Company/Portal/Calendar/Delete/" + id));
        });

        [Fact]
        public void CertificateRequestIsListedByCertificateItsStatusChangedAndDeleted() => SignedIn.Run(() =>
        {
            var company = SignedIn.As("Company");
            // A certificate of company 1, made directly so the request below can point at it.
            var certificate = new Edu_Certificate { Certificate_Company_Ref = 1, Certificate_Name = Name("Certificate") };
            Edu_Certificate.InsertEdu_Certificate(ref certificate);
            // A request from the company's branch for that certificate; its student ref is 0.
            var request = new Edu_CertificateRequest { CertificateRequest_Branch_Ref = company.BranchID, CertificateRequest_Student_Ref = 0, CertificateRequest_Certificate_Ref = certificate.Certificate_ID, CertificateRequest_Date = DateTime.Now };
            Edu_CertificateRequest.InsertEdu_CertificateRequest(ref request);
            // The list is filtered to this certificate's requests.
            string page = "/Company/Portal/CertificateRequest?CertificateID=" + certificate.Certificate_ID;
            Assert.Contains(certificate.Certificate_Name, company.Get(page));
            // The register form changes only the request's status, here to 2.
            string after = company.Send(page, "/CertificateRequest/Register", "=CertificateRequest_ID", request.CertificateRequest_ID.ToString(), "CertificateRequest_Status", "2");
            // The page must carry the edit message, and the stored status must become 2.
            Assert.Contains("اطلاعات ویرایش شد.", after);
            Assert.Equal(2, Edu_CertificateRequest.SelectEdu_CertificateRequest(request.CertificateRequest_ID).CertificateRequest_Status);
            // The returnUrl is URL-encoded so the page's own "?" and "=" arrive as one value. Only
            // the name closing a table cell is ruled out, because the name may appear elsewhere on
            // the page.
            Assert.DoesNotContain(certificate.Certificate_Name + "</td>", company.Get("/Company/Portal/CertificateRequest/Delete/" + request.CertificateRequest_ID + "?returnUrl=" + HttpUtility.UrlEncode(page)));
        });

        [Fact]
        public void ContactAndComplaintFromTheSiteAreListedApartMarkedReadAndAnswered() => SignedIn.Run(() =>
        {
            string contact = Name("Contact"), complaint = Name("Complaint");
            // Each Public call builds a new controller and context, so the contact and the
            // complaint are two separate posted requests, both past the captcha.
            Public<HomeController>("/Home/ContactRegister").ContactRegister("Ali", "ali@example.com", "0912", contact, "Hello");
            Public<HomeController>("/Home/ComplaintRegister").ComplaintRegister("Ali", "ali@example.com", "0912", complaint, "Bad");
            var company = SignedIn.As("Company");
            // Type 0 lists contacts and type 1 lists complaints. Each must hold its own subject
            // and not the other's.
            string contacts = company.Get("/Company/Portal/Contact?Type=0"), complaints = company.Get("/Company/Portal/Contact?Type=1");
            Assert.Contains(contact, contacts);
            Assert.DoesNotContain(complaint, contacts);
            Assert.Contains(complaint, complaints);
            // The last argument, 0, matches the Type=0 list above.
            long id = Por_Contact.SelectAllPor_Contact(1, 1000, 1, null, 0).Single(c => c.Contact_Subject == contact).Contact_ID;
            // The Read action's body is the bare text "1", and the row's read flag is then checked
            // in the database.
            Assert.Equal("1", company.Get("/Company/Portal/Contact/Read/" + id));
            Assert.True(Por_Contact.SelectPor_Contact(id).Contact_Read);
            // The answer goes by e-mail (the mail server stand-in keeps it in /tmp/solmedex-mail) and is kept with the message.
            DateTime sent = DateTime.Now.AddSeconds(-1);
            // The answer is posted with a returnUrl back to the contact list, and the page must
            // carry the sent message.
            Assert.Contains("پاسخ فرستاده شد.", company.Post("/Company/Portal/Contact/Register", "Contact_ID", id.ToString(), "Contact_AnswerText", "Welcome", "returnUrl", "/Company/Portal/Contact?Type=0"));
            // Passes if any file written since the send mentions the sender's e-mail, which shows
            // the reply went to that address.
            Assert.Contains(System.IO.Directory.GetFiles("/tmp/solmedex-mail"), f => System.IO.File.GetLastWriteTime(f) >= sent && System.IO.File.ReadAllText(f).Contains("ali@example.com"));
            // The answer text is saved on the contact row as well.
            Assert.Equal("Welcome", Por_Contact.SelectPor_Contact(id).Contact_AnswerText);
        });

        [Fact]
        public void CourseGroupsCoursesAndResourcesMadeInThePortalAreTheSitesServices() => SignedIn.Run(() =>
        {
            var company = SignedIn.As("Company");
            string type = Name("Type"), group = Name("Group"), course = Name("Course"), resource = Name("Resource");
            // Each level's ID is read from the database to build the next level's portal page:
            // type, then group, then course, then resource.
            Assert.Contains(type, company.Send("/Company/Portal/Course", "/Type/Register", "CourseGroupType_Name", type, "CourseGroupType_Active", "on"));
            long typeID = Por_CourseGroupType.SelectAllPor_CourseGroupType(1).Single(t => t.CourseGroupType_Name == type).CourseGroupType_ID;
            string groups = "/Company/Portal/Course/Group/Data/" + typeID;
            Assert.Contains(group, company.Send(groups, "/Group/Register", "CourseGroup_Name", group, "CourseGroup_Active", "on"));
            // A type made in this test has only the one group, so Single needs no name filter; the
            // course below is found the same way.
            long groupID = Por_CourseGroup.SelectAllPor_CourseGroup(typeID).Single().CourseGroup_ID;
            Assert.Contains(course, company.Send("/Company/Portal/Course/Data/" + groupID, "/Course/Register", "Course_Name", course, "Course_Active", "on"));
            long courseID = Por_Course.SelectAllPor_Course(groupID).Single().Course_ID;
            Assert.Contains(resource, company.Send("/Company/Portal/Course/Resource/Data/" + courseID, "/Resource/Register", "CourseResource_Name", resource, "CourseResource_Active", "on"));
            // The guest home page lists the new group.
            Assert.Contains(group, Guest("/"));
            // The group's service page lists the course.
            Assert.Contains(course, Guest("/HomeService/Index/" + groupID));
            // The course's details page lists the resource.
            Assert.Contains(resource, Guest("/HomeService/Details/" + courseID));
            // The details page is the course's only guest visit, so its count is exactly 1.
            Assert.Equal(1, Por_Course.SelectPor_Course(courseID).Course_Visitors);
            // Deleting the group returns to that type's group list, which no longer names it.
            Assert.DoesNotContain(group, company.Get("/Company/Portal/Course/Group/Delete/" + groupID + "?returnUrl=" + groups));
        });

        [Fact]
        public void DownloadGroupWithItsFileIsShownToGuestsAndEachDownloadIsCounted() => SignedIn.Run(() =>
        {
            var company = SignedIn.As("Company");
            string name = Name("Forms");
            // Sent as multipart by hand because the register takes a file part alongside the
            // fields.
            var form = new MultipartFormDataContent();
            form.Add(new StringContent(name), "DownloadGroup_Name");
            form.Add(new StringContent("on"), "DownloadGroup_Active");
            // The entry's Download_Path "File1" is the same name as the file part added below,
            // which is how the file is matched to its entry.
            form.Add(new StringContent("[{\"Download_Title\":\"Rules\",\"Download_Path\":\"File1\"}]"), "FileList");
            form.Add(new StringContent("/Company/Portal/Download"), "returnUrl");
            // Four bytes sent as a file named rules.pdf.
            form.Add(new ByteArrayContent(new byte[] { 37, 80, 68, 70 }), "File1", "rules.pdf");
            // Posted on the company's own client and decoded the way Guest decodes. The returned
            // page must name the group.
            Assert.Contains(name, WebUtility.HtmlDecode(company.Client.PostAsync("/Company/Portal/Download/Register", form).Result.Content.ReadAsStringAsync().Result));
            long groupID = Por_DownloadGroup.SelectAllPor_DownloadGroup(1, 1000, 1, null, null).Single(g => g.DownloadGroup_Name == name).DownloadGroup_ID;
            // The one file entry of the new group.
            Por_Download file = Por_Download.SelectAllPor_Download(groupID).Single();
            Assert.Contains("Rules", company.Get("/Company/Portal/Download/Files/" + groupID));
            // Last page again by rounding up at ten a page. The file form changes only the title.
            company.Send("/Company/Portal/Download?PageIndex=" + (Por_DownloadGroup.SelectAllPor_DownloadGroupCount(1, null, null) + 9) / 10, "/File/Register", "=Download_ID", file.Download_ID.ToString(), "Download_Title", "Rules 2");
            // A title-only edit keeps the stored file path.
            Assert.Equal(file.Download_Path, Por_Download.SelectPor_Download(file.Download_ID).Download_Path);
            Assert.Contains(name, Guest("/HomeDownload"));
            // A new guest's client follows the redirect, so RequestMessage.RequestUri is the
            // address finally fetched.
            HttpResponseMessage got = NewGuest().GetAsync("/HomeDownload/GetFile/" + file.Download_ID).Result;
            // Example: a stored path p must end at the site address + "/Files/" + p.
            Assert.Equal(SignedIn.Site + "/Files/" + file.Download_Path, got.RequestMessage.RequestUri.ToString());
            // The single download is counted once.
            Assert.Equal(1, Por_Download.SelectPor_Download(file.Download_ID).Download_Count);
            var other = new Por_DownloadGroup { DownloadGroup_Company_Ref = 2, DownloadGroup_Name = Name("Forms"), DownloadGroup_Active = true };
            Por_DownloadGroup.InsertPor_DownloadGroup(ref other);   // another company's group is not deleted
            // A group of company 2 is refused to company 1 with the access message.
            Assert.Contains("دسترسی مجاز نیست", company.Get("/Company/Portal/Download/Delete/" + other.DownloadGroup_ID + "?returnUrl=/Company/Portal/Download"));
            // The row is still in company 2's list after the refused delete.
            Assert.Contains(Por_DownloadGroup.SelectAllPor_DownloadGroup(1, 1000, 2, null, null), g => g.DownloadGroup_ID == other.DownloadGroup_ID);
        });

        [Fact]
        public void EmploymentRequestFromTheSiteIsListedByKindAndConfirmed() => SignedIn.Run(() =>
        {
            string last = Name("Karimi");
            // The employment form's birth-date field starts as today's date in the format
            // GlobalFunctions.PersianDate gives.
            Assert.Contains("name=\"Employment_BirthDate\" value=\"" + GlobalFunctions.PersianDate(DateTime.Now) + "\"", Guest("/Home/Employment/2"));   // a date, as the action reads it
            // Positional arguments in the action's order. Kind "2" matches the form at
            // /Home/Employment/2, and the resume argument is null.
            Public<HomeController>("/Home/EmploymentRegister").EmploymentRegister("2", "Reza", last, "0", "0012345678", "r@example.com", "", "", "021", "0912",
                "1370/01/01", "Tehran", "0", "English", "", "", "", "", null, "/Home/Employment/2");
            var company = SignedIn.As("Company");
            // The request is listed under Type=2 and not under Type=1.
            Assert.Contains(last, company.Get("/Company/Portal/Employment?Type=2"));
            Assert.DoesNotContain(last, company.Get("/Company/Portal/Employment?Type=1"));
            long id = Por_Employment.SelectAllPor_Employment(1, 1000, 1, null, 2).Single(e => e.Employment_LName == last).Employment_ID;
            // Confirmation is set through query values on a GET.
            company.Get("/Company/Portal/Employment/Confirmed/" + id + "?Employment_Confirmed=true&returnUrl=/Company/Portal/Employment");
            // The stored row now reads as confirmed.
            Assert.True(Por_Employment.SelectAllPor_Employment(1, 1000, 1, null, 2).Single(e => e.Employment_ID == id).Employment_Confirmed);
        });

        [Fact]
        public void EmploymentRefusesAResumeOfAnotherKind() => SignedIn.Run(() =>
        {
            var controller = Public<HomeController>("/Home/EmploymentRegister");
            // Named arguments leave the other fields at their defaults. The upload's name ends in
            // .exe.
            controller.EmploymentRegister("1", "Reza", "Resume", Employment_ResumePath: new Upload("cv.exe"), returnUrl: "/Home/Employment/1");
            // The refusal goes to TempData["Error"]; only the message's start is compared.
            Assert.StartsWith("فرمت فایل انتخاب شده صحیح نمی باشد", (string)controller.TempData["Error"]);
        });

        [Fact]
        public void PasswordRecoverySaysAnUnknownUserName() => SignedIn.Run(() =>
        {
            var controller = Public<HomeController>("/Home/RememberPassword");
            // A fresh unique name, so no user can have it.
            controller.RememberPassword(Name("nobody"));
            Assert.Equal("نام کاربری وارد شده در سیستم موجود نیست", (string)controller.TempData["Error"]);
        });

        [Fact]
        public void FaqAskedOnTheSiteShowsOnlyOnceTheCompanyConfirmsIt() => SignedIn.Run(() =>
        {
            string question = Name("Question");
            // The question is registered without an answer or confirmation.
            Public<HomeController>("/Home/FaqRegister").FaqRegister("Ali", "ali@example.com", question);
            // Unconfirmed, it stays off the guest FAQ page.
            Assert.DoesNotContain(question, Guest("/Home/Faq"));
            var company = SignedIn.As("Company");
            // The company finds it in its unconfirmed list.
            Assert.Contains(question, company.Get("/Company/Portal/Faq?Confirmed=false"));
            // The final false matches Confirmed=false above.
            long id = Por_Faq.SelectAllPor_Faq(1, 1000, 1, null, false).Single(f => f.Faq_Question == question).Faq_ID;
            // Answers and confirms the question in one post.
            company.Send("/Company/Portal/Faq?Confirmed=false&PageIndex=999", "/Faq/Register", "=Faq_ID", id.ToString(), "Faq_Answer", "The answer", "Faq_Confirmed", "on");
            string faq = Guest("/Home/Faq");
            Assert.Contains(question, faq);
            Assert.Contains("The answer", faq);
        });

        [Fact]
        public void PagesEditedInThePortalAreTheSitesAboutUsAndItsOwnPages() => SignedIn.Run(() =>
        {
            var company = SignedIn.As("Company");
            // The company-wide About page is the one with no branch; Single expects exactly one.
            long about = Por_Page.SelectAllPor_Page(1, null, "AboutUS").Single(p => p.Page_Branch_Ref == null).Page_ID;
            string body = Name("We teach");
            // The posted body goes in wrapped in an i tag.
            company.Send("/Company/Portal/Page", "/Page/Register", "=Page_ID", about.ToString(), "Page_Body", "<i>" + body + "</i>");
            // The guest home page shows the new body, markup included.
            Assert.Contains("<i>" + body + "</i>", Guest("/"));
            string title = Name("Terms");
            // A new active page registered with a title and body.
            Assert.Contains(title, company.Send("/Company/Portal/Page", "/Page/Register", "Page_Title", title, "Page_Body", "Terms text", "Page_Active", "on"));
            long id = Por_Page.SelectAllPor_Page(1).Single(p => p.Page_Title == title).Page_ID;
            // The guest page for the new page shows its body, and that one guest visit leaves a
            // visit count of 1.
            Assert.Contains("Terms text", Guest("/Home/CPage/" + id));
            Assert.Equal(1, Por_Page.SelectPor_Page(id).Page_Visit);
            foreach (string link in new[] { "/Company/Portal/Page/Register?Page_ID=" + id + "&Page_Title=Linked", "/Company/Portal/Page/Delete/" + id })
                company.Client.GetAsync(link).Wait();                        // a link (a GET) neither changes nor deletes the page
            Assert.Equal(title, Por_Page.SelectPor_Page(id).Page_Title);
            // The delete is done through Send, and the list that comes back no longer names the
            // page.
            Assert.DoesNotContain(title, company.Send("/Company/Portal/Page", "/Page/Delete/" + id));
        });

        [Fact]
        public void PollIsBuiltWithQuestionsAndOptionsAndItsResultCounted() => SignedIn.Run(() =>
        {
            var company = SignedIn.As("Company");
            string title = Name("Poll");
            // A public, active poll of the company.
            company.Send("/Company/Portal/Poll", "/Poll/Register", "Poll_Title", title, "Poll_IsPublic", "on", "Poll_Active", "on");
            long poll = Por_Poll.SelectAllPor_Poll(1, 1000, 1).Single(p => p.Poll_Title == title).Poll_ID;
            // The company's public poll shows up on the student's poll list.
            Assert.Contains(title, SignedIn.As("Student").Get("/Student/Poll/List"));   // the company's public poll reaches a branch's student
            // A question added to the new poll.
            company.Send("/Company/Portal/Poll?PageIndex=999", "/Question/Register", "=PollQuestion_Poll_Ref", poll.ToString(), "PollQuestion_Title", "How good?", "PollQuestion_Active", "on");
            // A new poll has only this question, so Single needs no filter; the option is found
            // the same way.
            long question = Por_PollQuestion.SelectAllPor_PollQuestion(poll).Single().PollQuestion_ID;
            // The page that comes back names the poll, the question and the option.
            string page = company.Send("/Company/Portal/Poll?PageIndex=999", "/Option/Register", "=PollQuestionOption_PollQuestion_Ref", question.ToString(), "PollQuestionOption_Title", "Great", "PollQuestionOption_Active", "on");
            Assert.Contains(title, page);
            Assert.Contains("How good?", page);
            Assert.Contains("Great", page);
            long option = Por_PollQuestionOption.SelectAllPor_PollQuestionOption(question).Single().PollQuestionOption_ID;
            // One answer to the poll, inserted directly, with the one option chosen for the
            // question.
            var answer = new Por_PollAnswer { PollAnswer_Poll_Ref = poll, PollAnswer_Date = DateTime.Now };
            Por_PollAnswer.InsertPor_PollAnswer(ref answer);
            var chosen = new Por_PollAnswerQuestion { PollAnswerQuestion_PollAnswer_Ref = answer.PollAnswer_ID, PollAnswerQuestion_PollQuestion_Ref = question, PollAnswerQuestion_PollQuestionOption_Ref = option };
            Por_PollAnswerQuestion.InsertPor_PollAnswerQuestion(ref chosen);
            string result = company.Get("/Company/Portal/Poll/Result/" + poll);
            // The result page counts one answer.
            Assert.Contains("تعداد پاسخ: 1", result);
            // Stripping "\r" lets the literal, written with "\n" and the view's indentation, match
            // whatever line endings the page is served with. It expects the option beside a count
            // of 1.
            Assert.Contains("<td>Great</td>\n                <td>1</td>", result.Replace("\r", ""));
        });

        [Fact]
        public void PollWithQuestionsIsNotDeletedNorAnAnsweredQuestionRenamed() => SignedIn.Run(() =>
        {
            var company = SignedIn.As("Company");
            // A poll built directly with one question and one text answer, so it has both
            // questions and answers.
            var poll = new Por_Poll { Poll_Company_Ref = 1, Poll_Title = Name("Poll"), Poll_Active = true };
            Por_Poll.InsertPor_Poll(ref poll);
            var question = new Por_PollQuestion { PollQuestion_Poll_Ref = poll.Poll_ID, PollQuestion_Title = "Why?", PollQuestion_Active = true };
            Por_PollQuestion.InsertPor_PollQuestion(ref question);
            var answer = new Por_PollAnswer { PollAnswer_Poll_Ref = poll.Poll_ID, PollAnswer_Date = DateTime.Now };
            Por_PollAnswer.InsertPor_PollAnswer(ref answer);
            var text = new Por_PollAnswerQuestion { PollAnswerQuestion_PollAnswer_Ref = answer.PollAnswer_ID, PollAnswerQuestion_PollQuestion_Ref = question.PollQuestion_ID, PollAnswerQuestion_Text = "Because" };
            Por_PollAnswerQuestion.InsertPor_PollAnswerQuestion(ref text);
            // Deleting a poll that is in use is refused with the in-use message.
            Assert.Contains("امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: ", company.Get("/Company/Portal/Poll/Delete/" + poll.Poll_ID + "?returnUrl=/Company/Portal/Poll"));
            // Renaming an answered question is refused.
            Assert.Contains("امکان ویرایش به علت ثبت پاسخ وجود ندارد", company.Send("/Company/Portal/Poll?PageIndex=999", "/Question/Register", "=PollQuestion_ID", question.PollQuestion_ID.ToString(),
                "PollQuestion_Title", "Renamed"));
            // The refused rename left the title as it was.
            Assert.Equal("Why?", Por_PollQuestion.SelectPor_PollQuestion(question.PollQuestion_ID).PollQuestion_Title);
            // The result page shows the text answer.
            Assert.Contains("Because", company.Get("/Company/Portal/Poll/Result/" + poll.Poll_ID));
        });

        [Fact]
        public void AgencyRequestFromTheSiteIsListedConfirmedAndDeleted() => SignedIn.Run(() =>
        {
            string agency = Name("Agency");
            // Positional arguments in the action's order; the agency name is the unique value the
            // lists are searched for.
            Public<HomeController>("/Home/RequestAgencyRegister").RequestAgencyRegister("0", "Hasan", "Ahmadi", "0012345678", "h@example.com", agency, "Manager", "021", "0912", "Tehran", "");
            var company = SignedIn.As("Company");
            Assert.Contains(agency, company.Get("/Company/Portal/RequestAgency"));
            long id = Por_RequestAgency.SelectAllPor_RequestAgency(1, 1000, 1).Single(r => r.RequestAgency_AgencyName == agency).RequestAgency_ID;
            // Confirmation through query values on a GET, as with employment.
            company.Get("/Company/Portal/RequestAgency/Confirmed/" + id + "?RequestAgency_Confirmed=true&returnUrl=/Company/Portal/RequestAgency");
            Assert.True(Por_RequestAgency.SelectAllPor_RequestAgency(1, 1000, 1).Single(r => r.RequestAgency_ID == id).RequestAgency_Confirmed);
            // The list that comes back after the delete no longer names the agency.
            Assert.DoesNotContain(agency, company.Get("/Company/Portal/RequestAgency/Delete/" + id + "?returnUrl=/Company/Portal/RequestAgency"));
        });

        [Fact]
        public void SlidersKeepTheOrderTheCompanyGivesThemOnTheHomePage() => SignedIn.Run(() =>
        {
            var company = SignedIn.As("Company");
            string first = Name("Slide"), second = Name("Slide");
            foreach (string title in new[] { first, second })
                company.Send("/Company/Portal/Slider", "/Slider/Register", "Slider_Title", title, "Slider_Link", "/" + title, "Slider_IsVisible", "on");
            long firstID = Por_Slider.SelectAllPor_Slider(1).Single(s => s.Slider_Title == first).Slider_ID;
            string home = Guest("/");
            // Position in the home page's text gives the slide order: the one added later shows
            // first.
            Assert.True(home.IndexOf(second) < home.IndexOf(first));   // the newest first
            // Moves first up, then re-registers it with only its ID.
            company.Get("/Company/Portal/Slider/IncreaseOrder/" + firstID);
            company.Send("/Company/Portal/Slider", "/Slider/Register", "=Slider_ID", firstID.ToString());
            home = Guest("/");                                           // moved up, and an edit keeps its place
            // After the move, and after an edit that sent no order, first comes before second.
            Assert.True(home.IndexOf(first) < home.IndexOf(second));
            // A slider of company 2, inserted directly.
            var other = new Por_Slider { Slider_Company_Ref = 2, Slider_Title = Name("Slide"), Slider_Link = "", Slider_Image = "" };
            Por_Slider.InsertPor_Slider(ref other);                      // another company's slider is not deleted
            Assert.Contains("دسترسی مجاز نیست", company.Get("/Company/Portal/Slider/Delete/" + other.Slider_ID));
            // The refused delete left the row in place.
            Assert.Equal(other.Slider_Title, Por_Slider.SelectPor_Slider(other.Slider_ID).Slider_Title);
        });

        // ---- The public site

        [Fact]
        public void ContactFormRefusesAWrongCaptcha() => SignedIn.Run(() =>
        {
            // The same client does the GET and the POST, so cookies set by the form page are sent
            // with the wrong answer.
            var guest = NewGuest();
            Guest("/Home/Contact", guest);
            string subject = Name("Subject");
            // Posts only a subject and a wrong captcha value.
            var form = new FormUrlEncodedContent(new[] { new System.Collections.Generic.KeyValuePair<string, string>("Contact_Subject", subject), new System.Collections.Generic.KeyValuePair<string, string>("SolmedexCaptchaCode", "WRONG") });
            string page = WebUtility.HtmlDecode(guest.PostAsync("/Home/ContactRegister", form).Result.Content.ReadAsStringAsync().Result);
            // The page that comes back shows the captcha error in the error paragraph.
            Assert.Contains("<p class=\"error\">متن تصویر را بررسی نمایید</p>", page);
            // No contact with that subject was saved.
            Assert.DoesNotContain(Por_Contact.SelectAllPor_Contact(1, 1000, 1, null, 0), c => c.Contact_Subject == subject);
        });

        [Fact]
        public void HomePageShowsTheCompanyItsCountsAndItsBranches() => SignedIn.Run(() =>
        {
            // A new branch, so the home page has at least one branch to count.
            long branch = NewBranch();
            string home = Guest("/");
            Assert.Contains("<h1>Solmedex</h1>", home);
            // The branch count's label must be followed by a digit from 1 to 9, so a count of zero
            // fails.
            Assert.Matches("شعبه: [1-9]", home);
            // The menu at the site root has no link to a branch page.
            Assert.DoesNotContain("href=\"/HomeBranch", home);   // the guest menu: no branch page without its branch
            // The branch list links to the new branch.
            Assert.Contains("href=\"/Home/Branch/" + branch + "\"", Guest("/Home/Branches"));
            string branchHome = Guest("/Home/Branch/" + branch);
            foreach (string page in new[] { "/Course", "/Teacher", "/FreeExam", "/Basket" })
            {
                // Each branch sub-page is linked from the branch home and answers 200 for a guest.
                Assert.Contains("href=\"/Home/Branch/" + branch + page + "\"", branchHome);
                Guest("/Home/Branch/" + branch + page);
            }
        });

        [Fact]
        public void CoursesShownOnThePortalListWithTheirBranchesAndOpenClasses() => SignedIn.Run(() =>
        {
            long branch = NewBranch();
            // A course group that is shown on the portal, with a course that has 20 sessions.
            var group = new Edu_CourseGroup { CourseGroup_Company_Ref = 1, CourseGroup_Name = Name("Languages"), CourseGroup_ShowPortal = true };
            Edu_CourseGroup.InsertEdu_CourseGroup(ref group);
            var course = new Edu_Course { Course_CourseGroup_Ref = group.CourseGroup_ID, Course_Name = Name("English"), Course_ShowPortal = true, Course_SessionCount = 20 };
            Edu_Course.InsertEdu_Course(ref course);
            // Also shown on the portal, but archived.
            var hidden = new Edu_Course { Course_CourseGroup_Ref = group.CourseGroup_ID, Course_Name = Name("Hidden"), Course_ShowPortal = true, Course_Archive = true };
            Edu_Course.InsertEdu_Course(ref hidden);
            // Gives the branch access to the visible course only.
            var access = new BranchCourses { BranchCourseAccessRel_Branch_Ref = branch, BranchCourseAccessRel_Course_Ref = course.Course_ID };
            BranchCourses.InsertEdu_BranchCourseAccessRel(ref access);
            // A term of the branch, opened for registration.
            var term = new Edu_Term { Term_Company_Ref = 1, Term_Branch_Ref = branch, Term_Name = Name("Spring") };
            Edu_Term.InsertEdu_Term(ref term);
            var open = new Por_RegistrationTerm { RegistrationTerm_Branch_Ref = branch, RegistrationTerm_Term_Ref = term.Term_ID };
            Por_RegistrationTerm.InsertPor_RegistrationTerm(ref open);
            // The registration window runs from yesterday to 30 days ahead, so today falls inside
            // it.
            var setting = new Por_RegSetting { RegSetting_Branch_Ref = branch, RegSetting_BeginDate = DateTime.Now.AddDays(-1), RegSetting_EndDate = DateTime.Now.AddDays(30) };
            Por_RegSetting.InsertPor_RegSetting(ref setting);
            // A class of the course in that term, visible to guests.
            var cls = new Edu_Class { Class_Branch_Ref = branch, Class_Term_Ref = term.Term_ID, Class_Course_Ref = course.Course_ID, Class_Title = Name("Morning"), Class_GuestShow = true, Class_Capacity = 12 };
            Edu_Class.InsertEdu_Class(ref cls);
            string list = Guest("/HomeCourse?GroupID=" + group.CourseGroup_ID);
            Assert.Contains(course.Course_Name, list);
            // The archived course is left off even though its portal flag is set.
            Assert.DoesNotContain(hidden.Course_Name, list);   // an archived course is not shown
            string details = Guest("/HomeCourse/Details/" + course.Course_ID);
            // The course's details page links to the branch's page for the same course.
            Assert.Contains("href=\"/Home/Branch/" + branch + "/Course/Details/" + course.Course_ID + "\"", details);
            // Both the company's and the branch's details pages show the open class.
            Assert.Contains(cls.Class_Title, details);
            Assert.Contains(cls.Class_Title, Guest("/Home/Branch/" + branch + "/Course/Details/" + course.Course_ID));
            // The branch's course list names the course.
            Assert.Contains(course.Course_Name, Guest("/Home/Branch/" + branch + "/Course"));
        });

        [Fact]
        public void BranchCourseIsClosedOutsideTheRegistrationWindow() => SignedIn.Run(() =>
        {
            long branch = NewBranch();
            // The window ended yesterday.
            var setting = new Por_RegSetting { RegSetting_Branch_Ref = branch, RegSetting_BeginDate = DateTime.Now.AddDays(-30), RegSetting_EndDate = DateTime.Now.AddDays(-1) };
            Por_RegSetting.InsertPor_RegSetting(ref setting);
            // The test expects the closed-window message even for course ID 0, so the window is
            // what decides the answer here.
            Assert.Contains("زمان ثبت نام نیست", Guest("/Home/Branch/" + branch + "/Course/Details/0"));
        });

        [Fact]
        public void InquiryFindsACertificateByItsNumberOnly() => SignedIn.Run(() =>
        {
            var certificate = new Edu_Certificate { Certificate_Company_Ref = 1, Certificate_Name = Name("Certificate") };
            Edu_Certificate.InsertEdu_Certificate(ref certificate);
            // no digit run that starts with 0: the company's next issue is numbered on from its longest, highest number
            string number = Name("N").Replace('0', 'x');
            // The issue is made directly with the number built above.
            var issue = new Edu_CertificateIssue { CertificateIssue_Company_Ref = 1, CertificateIssue_Certificate_Ref = certificate.Certificate_ID, CertificateIssue_Number = number, CertificateIssue_Date = DateTime.Now };
            Edu_CertificateIssue.InsertEdu_CertificateIssue(ref issue);
            // The first argument is empty and only the number is given; the view's model carries
            // the found certificates.
            var found = (PortalInquiryModel)((ViewResult)Public<HomeInquiryController>("/HomeInquiry").Index("", number)).Model;
            // The full number finds exactly one certificate, the one issued above.
            Assert.Equal(certificate.Certificate_Name, found.CertificateList.Single().Certificate_Name);
            // The first five characters, "N" plus four more, match nothing, so only the whole
            // number finds an issue.
            var part = (PortalInquiryModel)((ViewResult)Public<HomeInquiryController>("/HomeInquiry").Index("", number.Substring(0, 5))).Model;
            Assert.Empty(part.CertificateList);
        });

        [Fact]
        public void BranchInquiryRefusesAWrongCaptcha() => SignedIn.Run(() =>
        {
            long branch = NewBranch();
            var guest = NewGuest();
            // The inquiry page is fetched first on this client, so its cookies go with the post.
            Guest("/Home/Branch/" + branch + "/Inquiry", guest);
            var form = new FormUrlEncodedContent(new[] { new System.Collections.Generic.KeyValuePair<string, string>("CertificateIssue_Number", "1"), new System.Collections.Generic.KeyValuePair<string, string>("SolmedexCaptchaCode", "WRONG") });
            // Posted through the client directly, because Guest only does GETs.
            HttpResponseMessage response = guest.PostAsync("/Home/Branch/" + branch + "/Inquiry", form).Result;
            // A wrong captcha is answered with the form page again, status 200, carrying the error
            // paragraph.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("<p class=\"error\">متن تصویر را بررسی نمایید</p>", WebUtility.HtmlDecode(response.Content.ReadAsStringAsync().Result));
        });

        // ---- The branch portals

        [Fact]
        public void BranchCustomerOfANationalCodeIsAnsweredOnlyToThatCustomer() => SignedIn.Run(() =>
        {
            // The signed-in student from the test setup.
            var user = SignedIn.As("Student");
            var self = Pub_Customer.SelectPub_Customer(string.Empty, null, user.CustomerID);
            // Sets the student's national code to their user name, so the path's code belongs to
            // this customer.
            self.Customer_NCode = user.UserName;
            Pub_Customer.UpdatePub_Customer(self);
            string path = "/Home/Branch/" + user.BranchID + "/Customer/" + user.UserName;
            // The student gets their own customer record as JSON, with the first name the test
            // setup gives them.
            Assert.Contains("\"Customer_FName\":\"Sara\"", user.Get(path));
            // A guest asking for the same code gets an empty record with ID 0.
            Assert.Contains("\"Customer_ID\":0,", Guest(path));   // a visitor: as a code that no customer has
        });

        [Fact]
        public void BranchHomeShowsItsAboutSlidersAndCounts() => SignedIn.Run(() =>
        {
            long branch = NewBranch();
            // A static About page and a visible slide that belong to this branch only.
            var about = new Por_Page { Page_Company_Ref = 1, Page_Branch_Ref = branch, Page_Title = "About", Page_Body = "Branch about", Page_Active = true, Page_IsStatic = true, Page_Alias = "AboutUS" };
            Por_Page.InsertPor_Page(ref about);
            var slider = new Por_Slider { Slider_Company_Ref = 1, Slider_Branch_Ref = branch, Slider_Title = Name("Slide"), Slider_Image = "2024/01/01/slide.png", Slider_IsVisible = true };
            Por_Slider.InsertPor_Slider(ref slider);
            string home = Guest("/Home/Branch/" + branch);
            // The branch home shows its own About body and the slide's image under "Files/".
            Assert.Contains("Branch about", home);
            Assert.Contains("Files/2024/01/01/slide.png", home);
            // A new branch shows a count of 0 under its registration label.
            Assert.Contains("ثبت نام: 0", home);
            // The contact page shows the phone NewBranch gave the branch.
            Assert.Contains("021-5550", Guest("/Home/Branch/" + branch + "/Contact"));
        });

        [Fact]
        public void BranchFaqAndPollAreTheBranchsOwn() => SignedIn.Run(() =>
        {
            long branch = NewBranch();
            // A confirmed, answered question and a public poll with one question and one option,
            // all belonging to this branch.
            var faq = new Por_Faq { Faq_Company_Ref = 1, Faq_Branch_Ref = branch, Faq_Question = Name("Question"), Faq_Answer = "Answer", Faq_Confirmed = true, Faq_Date = DateTime.Now };
            Por_Faq.InsertPor_Faq(ref faq);
            var poll = new Por_Poll { Poll_Company_Ref = 1, Poll_Branch_Ref = branch, Poll_Title = Name("Poll"), Poll_IsPublic = true, Poll_Active = true };
            Por_Poll.InsertPor_Poll(ref poll);
            var question = new Por_PollQuestion { PollQuestion_Poll_Ref = poll.Poll_ID, PollQuestion_Title = "Teachers?", PollQuestion_Active = true };
            Por_PollQuestion.InsertPor_PollQuestion(ref question);
            var option = new Por_PollQuestionOption { PollQuestionOption_PollQuestion_Ref = question.PollQuestion_ID, PollQuestionOption_Title = "Kind", PollQuestionOption_Active = true };
            Por_PollQuestionOption.InsertPor_PollQuestionOption(ref option);
            Assert.Contains(faq.Faq_Question, Guest("/Home/Branch/" + branch + "/Faq"));
            // A second new branch's FAQ page does not show this branch's question.
            Assert.DoesNotContain(faq.Faq_Question, Guest("/Home/Branch/" + NewBranch() + "/Faq"));   // another branch's
            string page = Guest("/Home/Branch/" + branch + "/Poll");
            Assert.Contains(poll.Poll_Title, page);
            // The option is rendered with its ID as the value and its question's ID in
            // data-question.
            Assert.Contains("value=\"" + option.PollQuestionOption_ID + "\" data-question=\"" + question.PollQuestion_ID + "\"", page);
        });

        [Fact]
        public void BranchPollIsAnsweredOnceAndNotEmpty() => SignedIn.Run(() =>
        {
            long branch = NewBranch();
            var poll = new Por_Poll { Poll_Company_Ref = 1, Poll_Branch_Ref = branch, Poll_Title = Name("Poll"), Poll_IsPublic = true, Poll_Active = true };
            Por_Poll.InsertPor_Poll(ref poll);
            // One text answer in the JSON form the action reads.
            string answers = "[{\"PollAnswerQuestion_PollQuestion_Ref\":1,\"PollAnswerQuestion_Text\":\"Fine\"}]";
            // Each step makes its own controller, so each is a separate request with its own
            // cookies and TempData.
            var empty = Public<HomeBranchController>("/Home/Branch/" + branch + "/Poll/Register");
            // An empty list is refused with the no-answer error.
            empty.PollRegister(branch, poll.Poll_ID.ToString(), "[]");
            Assert.Equal("شما به سوالی پاسخ ندادید", empty.TempData["Error"]);
            var first = Public<HomeBranchController>("/Home/Branch/" + branch + "/Poll/Register");
            first.PollRegister(branch, poll.Poll_ID.ToString(), answers);
            // The first real answer is saved with the success message and sets a cookie named
            // "Poll" + the poll's ID.
            Assert.Equal("پاسخ شما ثبت شد", first.TempData["Message"]);
            Assert.Contains("Poll" + poll.Poll_ID, first.Response.Cookies.AllKeys);
            var again = Public<HomeBranchController>("/Home/Branch/" + branch + "/Poll/Register");
            // Sends that cookie with the third request, as a browser would after answering.
            again.Request.Cookies.Add(new HttpCookie("Poll" + poll.Poll_ID, "Answered"));
            again.PollRegister(branch, poll.Poll_ID.ToString(), answers);
            // With the cookie present, the action refuses the answer.
            Assert.Equal("شما قبلا در این نظرسنجی شرکت نموده اید", again.TempData["Error"]);
            // Of the three calls only the middle one saved an answer.
            Assert.Equal(1, Por_PollAnswer.SelectAllPor_PollAnswerCount(null, poll.Poll_ID));
        });

        [Fact]
        public void BranchAdviceRequestIsSavedWithItsPollAnswer() => SignedIn.Run(() =>
        {
            long branch = NewBranch();
            // A poll marked for advice in a new branch; the branch's advice request page shows it.
            var poll = new Por_Poll { Poll_Company_Ref = 1, Poll_Branch_Ref = branch, Poll_Title = Name("Advice"), Poll_ForAdvice = true, Poll_Active = true };
            Por_Poll.InsertPor_Poll(ref poll);
            Assert.Contains(poll.Poll_Title, Guest("/Home/Branch/" + branch + "/AdviceRequest"));
            // Adds seven random digits, for example 4821937, to make "09124821937", so each run
            // sends a different mobile number.
            string mobile = "0912" + new Random().Next(1000000, 9999999);
            var controller = Public<HomeBranchController>("/Home/Branch/" + branch + "/AdviceRequest/Register");
            // Named arguments give the answer list, the name and the mobile; other fields keep
            // their defaults.
            controller.AdviceRequestRegister(branch, poll.Poll_ID.ToString(), PollAnswerQuestionList: "[{\"PollAnswerQuestion_PollQuestion_Ref\":1,\"PollAnswerQuestion_Text\":\"Evenings\"}]",
                Contact_FName: "Sara", Contact_LName: "Rahimi", Contact_Mobile: mobile);
            // The success message and the single answer show the request was saved along with its
            // poll answer.
            Assert.Equal("درخواست شما با موفقیت ثبت شد", controller.TempData["Message"]);
            Assert.Equal(1, Por_PollAnswer.SelectAllPor_PollAnswerCount(null, poll.Poll_ID));
        });

        [Fact]
        public void BranchAlbumBlogCalendarAndDownloadsShowTheBranchsRows() => SignedIn.Run(() =>
        {
            long branch = NewBranch();
            // One album, one confirmed news item, one calendar and one download group, all active
            // and all of this branch.
            var album = new Por_Album { Album_Company_Ref = 1, Album_Branch_Ref = branch, Album_Name = Name("Album"), Album_Active = true };
            Por_Album.InsertPor_Album(ref album);
            var news = new Por_News { News_Company_Ref = 1, News_Branch_Ref = branch, News_NewsType_Ref = 1, News_Title = Name("News"), News_Confirmed = true, News_Date = DateTime.Now };
            Por_News.InsertPor_News(ref news);
            var calendar = new Por_EduCalendar { EduCalendar_Company_Ref = 1, EduCalendar_Branch_Ref = branch, EduCalendar_Name = Name("Calendar"), EduCalendar_Active = true, EduCalendar_Date = DateTime.Now };
            Por_EduCalendar.InsertPor_EduCalendar(ref calendar);
            var group = new Por_DownloadGroup { DownloadGroup_Company_Ref = 1, DownloadGroup_Branch_Ref = branch, DownloadGroup_Name = Name("Forms"), DownloadGroup_Active = true };
            Por_DownloadGroup.InsertPor_DownloadGroup(ref group);
            string at = "/Home/Branch/" + branch;
            // Every branch page is opened under "/Home/Branch/" + the branch's ID and must show
            // its row.
            Assert.Contains(album.Album_Name, Guest(at + "/Album"));
            Assert.Contains(album.Album_Name, Guest(at + "/Album/Images/" + album.Album_ID));
            Assert.Contains(news.News_Title, Guest(at + "/Blog"));
            Assert.Contains(news.News_Title, Guest(at + "/Blog/Post/" + news.News_ID));
            // The blog of a second new branch does not show this branch's news.
            Assert.DoesNotContain(news.News_Title, Guest("/Home/Branch/" + NewBranch() + "/Blog"));   // another branch's blog
            Assert.Contains(calendar.EduCalendar_Name, Guest(at + "/Calendar/List"));
            Assert.Contains(calendar.EduCalendar_Name, Guest(at + "/Calendar/" + calendar.EduCalendar_ID));
            Assert.Contains(group.DownloadGroup_Name, Guest(at + "/Download"));
        });

        [Fact]
        public void BranchServicesFreeExamsAndTeachersShowTheBranchsRows() => SignedIn.Run(() =>
        {
            long branch = NewBranch();
            // A course-group type, a group and a course of this branch, nested through their refs.
            var type = new Por_CourseGroupType { CourseGroupType_Company_Ref = 1, CourseGroupType_Branch_Ref = branch, CourseGroupType_Name = Name("Type"), CourseGroupType_Active = true };
            Por_CourseGroupType.InsertPor_CourseGroupType(ref type);
            var group = new Por_CourseGroup { CourseGroup_CourseGroupType_Ref = type.CourseGroupType_ID, CourseGroup_Name = Name("Group"), CourseGroup_Active = true };
            Por_CourseGroup.InsertPor_CourseGroup(ref group);
            var course = new Por_Course { Course_CourseGroup_Ref = group.CourseGroup_ID, Course_Name = Name("Service"), Course_Active = true };
            Por_Course.InsertPor_Course(ref course);
            // A term of the branch, linked for free exams, and a free exam of that term.
            var term = new Edu_Term { Term_Company_Ref = 1, Term_Branch_Ref = branch, Term_Name = Name("Summer") };
            Edu_Term.InsertEdu_Term(ref term);
            var examTerm = new Por_FreeExamTerm { FreeExamTerm_Branch_Ref = branch, FreeExamTerm_Term_Ref = term.Term_ID };
            Por_FreeExamTerm.InsertPor_FreeExamTerm(ref examTerm);
            var exam = new Edu_FreeExam { FreeExam_Branch_Ref = branch, FreeExam_Term_Ref = term.Term_ID, FreeExam_Name = Name("Placement"), FreeExam_Capacity = 10 };
            Edu_FreeExam.InsertEdu_FreeExam(ref exam);
            // A teacher customer tied to the branch through a confirmed relation of kind 2.
            var teacher = new Pub_Customer { Customer_Company_Ref = 1, Customer_FName = "Maryam", Customer_LName = Name("Teacher"), Customer_IsTeacher = true, Customer_Active = true, Customer_RegDate = DateTime.Now };
            Pub_Customer.InsertPub_Customer(ref teacher);
            var relation = new Pub_CustomerBranchRel { CustomerBranchRel_Customer_Ref = teacher.Customer_ID, CustomerBranchRel_Branch_Ref = branch, CustomerBranchRel_Kind = 2, CustomerBranchRel_Ok = true };
            Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref relation);
            string at = "/Home/Branch/" + branch;
            Assert.Contains(group.CourseGroup_Name, Guest(at + "/Service/Group"));
            Assert.Contains(course.Course_Name, Guest(at + "/Service/" + group.CourseGroup_ID));
            Assert.Contains(course.Course_Name, Guest(at + "/Service/Details/" + course.Course_ID));
            Assert.Contains(exam.FreeExam_Name, Guest(at + "/FreeExam"));
            // Only the status of the teacher list is checked.
            Guest(at + "/Teacher");
            // The details page, opened by customer ID, shows the teacher's last name.
            Assert.Contains(teacher.Customer_LName, Guest(at + "/Teacher/Details/" + teacher.Customer_ID));
        });

        /// <summary>A chosen file, as the form posts it.</summary>
        class Upload : HttpPostedFileBase
        {
            /// <summary>
            /// The file name the action checks, such as "cv.exe".
            /// </summary>
            readonly string name;
            public Upload(string name) { this.name = name; }
            public override string FileName => name;
            /// <summary>
            /// Four bytes long, matching what SaveAs writes: four zero bytes to the given path.
            /// Members not overridden keep the base class's behaviour.
            /// </summary>
            public override int ContentLength => 4;
            public override void SaveAs(string filename) => File.WriteAllBytes(filename, new byte[4]);
        }
    }
}
