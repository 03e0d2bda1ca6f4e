/*
 * Fetches the sign-in page from the running site over HTTP and checks that it renders a form with
 * user name, password and captcha fields. The page body is the failure message of the status
 * check, so a bad status shows what the site returned.
 */
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace Solmedex.Tests
{
    /// <summary>Over HTTP against the site that ./run.sh test starts.</summary>
    public class LoginPageTests
    {
        public const string Site = "http://127.0.0.1:8080";

        [Fact]
        public async Task LoginPageShowsTheSignInForm()
        {
            using (var client = new HttpClient())
            {
                HttpResponseMessage response = await client.GetAsync(Site + "/Home/Login");
                string html = await response.Content.ReadAsStringAsync();
                Assert.True(response.IsSuccessStatusCode, html);
                Assert.Contains("<form", html);
                Assert.Contains("name=\"UserName\"", html);
                Assert.Contains("name=\"Password\"", html);
                Assert.Contains("name=\"LoginCaptchaCode\"", html);
            }
        }
    }
}
