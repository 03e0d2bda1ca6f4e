/*
 * Signs in as each role through SignedIn, fetches that role's start page and expects the sign-out
 * link and a link from the role's menu; role, page and link reach the lambda as a[0], a[1] and
 * a[2]. A second test posts a grade whose session price is not a number and expects the error
 * paragraph inside a full page that still has its heading.
 */
using Xunit;

namespace Solmedex.Tests
{
    /// <summary>Each role's start page (where the sign-in sends it) inside the layout with its menu; the layout shows errors.</summary>
    public class MvcGroundTests
    {
        [Theory]
        [InlineData("Company", "/Company/Default", "/Company/Term")]
        [InlineData("Branch", "/Branch/Default", "/Branch/Class")]
        [InlineData("Student", "/Student/", "/Student/Attendance")]
        [InlineData("Teacher", "/Teacher/", "/Teacher/Class")]
        public void StartPageOpensWithTheRolesMenu(string role, string start, string menuLink) => SignedIn.Run(a =>
        {
            string html = SignedIn.As(a[0]).Get(a[1]);
            Assert.Contains("href=\"/Home/LogOut\"", html);
            Assert.Contains("href=\"" + a[2] + "\"", html);
        }, role, start, menuLink);

        [Fact]
        public void LayoutShowsTheErrorAnActionLeft() => SignedIn.Run(() =>
        {
            string html = SignedIn.As("Company").Post("/Company/Grade/Register", "Grade_Title", "A", "Grade_PriceSession", "x");
            Assert.Contains("<p class=\"error\">", html);
            Assert.Contains("<h1>", html);
        });
    }
}
