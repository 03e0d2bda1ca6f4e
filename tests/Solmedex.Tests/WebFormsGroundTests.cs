/*
 * Drives the running web site over HTTP. Each test creates its own school and user rows directly
 * in the database through WebFormsSite, then signs in through the real pages, first with a wrong
 * password and then with the right one, and checks the landing URL and the page labels. The SOAP
 * test posts hand-built envelopes to the asmx service and checks the returned codes. It then reads
 * the database row and the files the service writes under the web folder. Because every test makes
 * a new school, tests never depend on each other's rows.
 */
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Solmedex.Tests
{
    /// <summary>The older site's sign-ins and its SOAP service, over HTTP against the site that ./run.sh test starts.</summary>
    public class WebFormsGroundTests
    {
        /// <summary>
        /// The failure text the sign-in pages show; the tests look for it as a substring of the
        /// page HTML.
        /// </summary>
        const string Failed = "ورود ناموفق! لطفا مجدد سعی نمائید";

        [Fact]
        public void AdminSignsInToTheAdminPagesWithTheRightPasswordOnlyAndOut()
        {
            Guid school = WebFormsSite.NewSchool();
            string username = WebFormsSite.NewAdmin(school, "pass", 305);
            var site = new WebFormsSite();

            // A wrong password keeps the browser on the login page and shows the failure text.
            var page = site.SignInAdminAs(username, "wrong");
            Assert.Contains("/Login.aspx", page.Url);
            Assert.Contains(Failed, page.Html);

            page = site.SignInAdminAs(username, "pass");
            Assert.EndsWith("/Admin/Default.aspx", page.Url);
            Assert.Equal(username, page.Text("lblStudent"));

            // Once signed in, the admin can open a school page: its main panel renders and the
            // access-refusal text is absent.
            page = site.Open("/Admin/SendMessageToTeachers.aspx?schoolid=" + school);
            Assert.Contains("id=\"pnlAll\"", page.Html);
            Assert.DoesNotContain("دسترسی", page.Html);

            // Posting back LinkButton2 signs out, so opening the same admin page afterwards lands
            // on the login page.
            site.Open("/Admin/Default.aspx").Post("LinkButton2");
            Assert.Contains("/Login.aspx", site.Open("/Admin/Default.aspx").Url);
        }

        [Fact]
        public void StudentSignsInWithTheRightPasswordWhileActive()
        {
            Guid school = WebFormsSite.NewSchool();
            string ncode = WebFormsSite.NewStudent(school, "pass");
            var site = new WebFormsSite();

            Assert.Contains(Failed, site.SignInStudentAs(ncode, "wrong").Html);

            var page = site.SignInStudentAs(ncode, "pass");
            Assert.EndsWith("/Students/Default.aspx", page.Url);
            Assert.Equal("سارا دانش " + ncode, page.Text("lblStudent"));

            // Clearing Active makes the same right password fail with the inactive-account
            // message; the check uses a new WebFormsSite.
            WebFormsSite.Exec("update Students set Active = 0 where NCode = @n", ("@n", ncode));
            Assert.Contains("حساب کاربری شما غیر فعال است", new WebFormsSite().SignInStudentAs(ncode, "pass").Html);
        }

        [Fact]
        public void TeacherSignsInAtTheSchoolWithTheRightPasswordOnly()
        {
            Guid school = WebFormsSite.NewSchool();
            string code = WebFormsSite.NewTeacher(school, "pass");
            var site = new WebFormsSite();

            var page = site.SignInTeacherAs(school, code, "wrong");
            Assert.Contains("/Teachers/Login.aspx", page.Url);
            Assert.Contains(Failed, page.Html);

            page = site.SignInTeacherAs(school, code, "pass");
            Assert.EndsWith("/Teachers/Default.aspx", page.Url);
            Assert.Equal("علی استاد " + code, page.Text("lblTeacher"));

            // The req query value sets where sign-in lands: posting the login fields with req
            // pointing at Inbox2 ends on that page instead of Default.
            page = site.Open("/Teachers/Login.aspx?req=/Teachers/Inbox2.aspx").Post("btnStdLogin", new System.Collections.Generic.Dictionary<string, string> { ["ddlSchool"] = school.ToString(), ["txtNCode"] = code, ["txtPassword"] = "pass" });
            Assert.EndsWith("/Teachers/Inbox2.aspx", page.Url);
        }

        /// <summary>
        /// Posts one SOAP call and returns the text inside the method's Result element. If that
        /// element is missing or spans lines, the regex match fails and an empty string comes back,
        /// so assertions fail on the value instead of throwing.
        /// </summary>
        static string Soap(string method, string arguments)
        {
            string envelope = "<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\">" +
                "<soap:Body><" + method + " xmlns=\"http://tempuri.org/\">" + arguments + "</" + method + "></soap:Body></soap:Envelope>";
            using (var client = new HttpClient())
            {
                var content = new StringContent(envelope, Encoding.UTF8, "text/xml");
                // The service routes the call by the quoted SOAPAction header, which must name the
                // same namespace and method as the body element.
                content.Headers.Add("SOAPAction", "\"http://tempuri.org/" + method + "\"");
                string answer = client.PostAsync(WebFormsSite.Root + "/SolmedexService.asmx", content).Result.Content.ReadAsStringAsync().Result;
                return Regex.Match(answer, "<" + method + "Result>(.*?)</" + method + "Result>").Groups[1].Value;
            }
        }

        [Fact]
        public void SoapServiceResetsAndExportsTheSchoolsWebRecordsBehindItsPassword()
        {
            Guid school = WebFormsSite.NewSchool();
            string ncode = WebFormsSite.NewStudent(school, "pass");
            WebFormsSite.Exec("update Students set Sent = 4 where NCode = @n", ("@n", ncode));

            // A wrong password returns -2; the right one returns 1 and moves the student's Sent
            // value from 4 to 3.
            Assert.Equal("-2", Soap("ResetWebRecords", "<password>wrong</password><SchoolID>" + school + "</SchoolID>"));
            Assert.Equal("1", Soap("ResetWebRecords", "<password>YOUR_SERVICE_PASSWORD</password><SchoolID>" + school + "</SchoolID>"));
            Assert.Equal(3, Convert.ToInt32(WebFormsSite.Scalar("select Sent from Students where NCode = @n", ("@n", ncode))));

            // A random center number from 100000 to 999998 gives each run its own XMLs folder, so
            // files from an earlier run can't satisfy the checks.
            int center = new Random().Next(100000, 999999);
            Assert.Equal("0", Soap("PrepareWebData", "<password>YOUR_SERVICE_PASSWORD</password><SchoolID>" + school + "</SchoolID><CenterID>" + center + "</CenterID>"));
            // The web folder sits five levels above the test assembly's folder. PrepareWebData
            // returns 0 and writes Students.xml and WebXMLs.zip under SolmedexData/XMLs followed
            // by the center number.
            string web = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(WebFormsGroundTests).Assembly.Location), "../../../../../web"));
            string xml = File.ReadAllText(Path.Combine(web, "SolmedexData", "XMLs" + center, "WebXMLs", "Students.xml"));
            Assert.Contains("NCode=\"" + ncode + "\"", xml);
            Assert.True(File.Exists(Path.Combine(web, "SolmedexData", "XMLs" + center, "WebXMLs", "WebXMLs.zip")));
        }
    }
}
