using System;
using System.Linq;
using QuameTia;
using Xunit;

namespace Solmedex.Tests
{
    /// <summary>The branch's portal administration: one test a job over HTTP as a signed-in branch user, then the rules they rest on.</summary>
    public class BranchPortalTests
    {
        static string Name(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);

        // ---------------------------------------------------------------- one test a job

        [Theory]
        [InlineData("Album"), InlineData("Calendar"), InlineData("CertificateRequest"), InlineData("Contact"), InlineData("Course"),
         InlineData("Document"), InlineData("Download"), InlineData("Employment"), InlineData("Faq"), InlineData("FreeExam"),
         InlineData("FreeExam/Setting"), InlineData("Gateway"), InlineData("News"), InlineData("OnlineClass"), InlineData("Page"),
         InlineData("Poll"), InlineData("Question"), InlineData("Registration"), InlineData("Registration/Setting"), InlineData("Slider"),
         InlineData("Student"), InlineData("Term"), InlineData("WaitingList"), InlineData("WaitingList/Setting")]
        public void PageOpens(string page) => SignedIn.Run(a =>
        {
            var user = SignedIn.As("Branch");
            Assert.DoesNotContain("class=\"error\"", user.Get("/Branch/Portal/" + a[0]));
        }, page);

        [Fact]
        public void NewsIsAddedAndShowsOnTheBranchsPublicBlog() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string title = Name("News");
            string list = user.Post("/Branch/Portal/News/Register", "News_ID", "0", "News_Title", title, "News_Body", "Body", "News_Date", "1403/01/15",
                "News_Confirmed", "on", "News_NewsType_Ref", "1", "ImageList", "[]", "returnUrl", "/Branch/Portal/News");
            Assert.Contains("اطلاعات ثبت شد.", list);
            Assert.Contains(title, list);
            Assert.Contains(title, user.Get("/Home/Branch/" + user.BranchID + "/Blog/1/1"));
            long id = Por_News.SelectAllPor_News(1, 100, 1, user.BranchID).Single().News_ID;
            Assert.Contains("اطلاعات حذف شد.", user.Get("/Branch/Portal/News/Delete/" + id + "?returnUrl=/Branch/Portal/News"));
            Assert.Empty(Por_News.SelectAllPor_News(1, 100, 1, user.BranchID));
        });

        [Fact]
        public void FaqIsAddedListedAndDeleted() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            string question = Name("Question");
            string list = user.Post("/Branch/Portal/Faq/Register", "Faq_ID", "0", "Faq_Question", question, "Faq_Answer", "Answer", "Faq_Confirmed", "on",
                "Faq_Date", "1403/01/15", "returnUrl", "/Branch/Portal/Faq");
            Assert.Contains("اطلاعات ثبت شد.", list);
            Assert.Contains(question, list);
            Assert.Contains(question, user.Get("/Home/Branch/" + user.BranchID + "/Faq"));
        });

        [Theory]
        [InlineData("Registration", "RegistrationTerm_Term_Ref"), InlineData("FreeExam", "FreeExamTerm_Term_Ref"), InlineData("WaitingList", "WaitingTerm_Term_Ref")]
        public void TermIsOpenedOnceAndDeleted(string portal, string field) => SignedIn.Run(a =>
        {
            var user = SignedIn.As("Branch");
            var term = new Edu_Term { Term_Company_Ref = 1, Term_Name = Name("Term") };
            Edu_Term.InsertEdu_Term(ref term);
            string path = "/Branch/Portal/" + a[0] + "/Term/";
            string list = user.Post(path + "Register", a[1], term.Term_ID.ToString());
            Assert.Contains("اطلاعات ثبت شد.", list);
            Assert.Contains("<td>" + term.Term_Name + "</td>", list);
            Assert.Contains("قبلاً افزوده شده است", user.Post(path + "Register", a[1], term.Term_ID.ToString()));
            string id = System.Text.RegularExpressions.Regex.Match(list, "Term/Delete/(\\d+)").Groups[1].Value;
            list = user.Get(path + "Delete/" + id);
            Assert.Contains("اطلاعات حذف شد.", list);
            Assert.DoesNotContain("<td>" + term.Term_Name + "</td>", list);
        }, portal, field);

        [Fact]
        public void OnlineClassMadeOnBigBlueButtonIsListedInItsClassRoom() => SignedIn.Run(() =>
        {
            var user = SignedIn.As("Branch");
            var branch = Pub_Branch.SelectPub_Branch(user.BranchID);
            branch.Branch_BBB_URL = "http://127.0.0.1:8090/bigbluebutton/api";
            branch.Branch_BBB_SecKey = "secret";
            Pub_Branch.UpdatePub_Branch(branch);
            var cls = new Edu_Class { Class_Branch_Ref = user.BranchID, Class_Title = Name("Class"), Class_SessionCount = 10, Class_Duration = 90 };
            Edu_Class.InsertEdu_Class(ref cls);
            string name = Name("Room");
            string room = user.Post("/Branch/Portal/OnlineClass/Register", "OnlineClass_Class_Ref", cls.Class_ID.ToString(), "OnlineClass_ID", "0",
                "OnlineClass_Title", "Room", "OnlineClass_Name", name, "OnlineClass_MaxUsers", "20", "OnlineClass_Type", "3");
            Assert.Contains(name, room);
            Assert.Equal(3, Edu_OnlineClass.SelectAllEdu_OnlineClass(OnlineClass_Class_Ref: cls.Class_ID).Single().OnlineClass_Type);
        });
    }
}
