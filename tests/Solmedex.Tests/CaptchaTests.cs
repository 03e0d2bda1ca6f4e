using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using BotDetect.Web.Mvc;
using Xunit;

namespace Solmedex.Tests
{
    // The sign-in form (HomeController.Login) rests on its captcha filter: a wrong or never issued code must leave
    // ModelState invalid with the filter's message, the issued code must not.
    public class CaptchaTests
    {
        class Session : HttpSessionStateBase
        {
            readonly Dictionary<string, object> items = new Dictionary<string, object>();
            public override object this[string name] { get => items.TryGetValue(name, out var v) ? v : null; set => items[name] = value; }
        }
        class Request : HttpRequestBase
        {
            public readonly NameValueCollection Fields = new NameValueCollection();
            public override NameValueCollection Form => Fields;
        }
        class Context : HttpContextBase
        {
            public readonly Session Sess = new Session();
            public readonly Request Req = new Request();
            public override HttpSessionStateBase Session => Sess;
            public override HttpRequestBase Request => Req;
        }

        static ModelStateDictionary PostLogin(Context http, CaptchaValidationActionFilterAttribute filter, string typed)
        {
            http.Req.Fields[filter.CaptchaId] = typed;
            var ctx = new ActionExecutingContext { HttpContext = http, Controller = new Solmedex.Controllers.HomeController() };
            filter.OnActionExecuting(ctx);
            return ctx.Controller.ViewData.ModelState;
        }

        [Fact]
        public void LoginCaptcha_WrongOrUnissuedCodeIsAModelError_IssuedCodePasses()
        {
            var filter = typeof(Solmedex.Controllers.HomeController).GetMethods()
                .Where(m => m.Name == "Login" && m.GetCustomAttribute<HttpPostAttribute>() != null)
                .Select(m => m.GetCustomAttribute<CaptchaValidationActionFilterAttribute>()).Single();
            var http = new Context();

            Assert.False(PostLogin(http, filter, "ABCDE").IsValid);
            string code = new MvcCaptcha(filter.ValidationFailedCaptchaId).NewCode(http.Session);
            var wrong = PostLogin(http, filter, code + "X");
            Assert.Equal("Wrong Captcha!", Assert.Single(wrong[filter.ValidationFailedCaptchaId].Errors).ErrorMessage);
            Assert.True(PostLogin(http, filter, code).IsValid);
        }
    }
}
