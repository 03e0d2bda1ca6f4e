using System.Net.Http;
using Xunit;

namespace Solmedex.Tests
{
    /// <summary>Over HTTP against the site that ./run.sh test starts.</summary>
    public class LoginPageTests
    {
        public const string Site = "http://127.0.0.1:8080";

        [Fact]
        public void LoginPageShowsTheSignInForm()
        {
            using (var client = new HttpClient())
            {
                HttpResponseMessage response = client.GetAsync(Site + "/Home/Login").Result;
                string html = response.Content.ReadAsStringAsync().Result;
                Assert.True(response.IsSuccessStatusCode, html);
                Assert.Contains("<form", html);
                Assert.Contains("name=\"UserName\"", html);
                Assert.Contains("name=\"Password\"", html);
                Assert.Contains("name=\"LoginCaptchaCode\"", html);
            }
        }
    }
}
