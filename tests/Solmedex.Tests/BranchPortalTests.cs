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
    }
}
