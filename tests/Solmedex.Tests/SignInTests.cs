using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Security;
using QuameTia;
using Solmedex.Controllers;
using Xunit;

namespace Solmedex.Tests
{
    /// <summary>
    /// HomeController's sign-in in process, with the real data layer and membership over the SQL Server
    /// stand-in. The captcha is typed by a person, so these call the action itself.
    /// </summary>
    public class SignInTests
    {
        const string WrongLogin = "ورود ناموفق! نام کاربری یا رمز اشتباه است";

        static HomeController NewController()
        {
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1:8080/Home/Login", ""), new HttpResponse(new StringWriter()));
            HttpContext.Current = context;
            var controller = new HomeController();
            controller.ControllerContext = new ControllerContext(new HttpContextWrapper(context), new RouteData(), controller);
            return controller;
        }

        static string NewUser(string role, string password)
        {
            string name = role.ToLower() + Guid.NewGuid().ToString("N").Substring(0, 8);
            MembershipUser user = Membership.CreateUser(name, password);
            Roles.AddUserToRole(name, role);
            return name;
        }

        static string NewStudent(string password)
        {
            string name = NewUser("Student", password);
            var branch = new Pub_Branch { Branch_Company_Ref = 1, Branch_Name = "Branch " + name };
            Pub_Branch.InsertPub_Branch(ref branch);
            var customer = new Pub_Customer { Customer_Company_Ref = 1, Customer_FName = "Sara", Customer_LName = name, Customer_UserID = (Guid)Membership.GetUser(name).ProviderUserKey, Customer_Active = true };
            Pub_Customer.InsertPub_Customer(ref customer);
            var relation = new Pub_CustomerBranchRel { CustomerBranchRel_Customer_Ref = customer.Customer_ID, CustomerBranchRel_Branch_Ref = branch.Branch_ID, CustomerBranchRel_Kind = 1 };
            Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref relation);
            return name;
        }

        [Fact]
        public void StudentSignsInAndIsSentToTheStudentPortal()
        {
            string name = NewStudent("pass1234");
            HomeController controller = NewController();
            var result = Assert.IsType<RedirectResult>(controller.Login(name, "pass1234", null, ""));
            Assert.Equal("/Student/", result.Url);
            Assert.NotNull(HttpContext.Current.Response.Cookies[FormsAuthentication.FormsCookieName]);
            Assert.NotNull(HttpContext.Current.Response.Cookies["SolmedexPortal"]);
        }

        [Fact]
        public void WrongPasswordAndUnknownUserAreRefused()
        {
            string name = NewStudent("pass1234");
            HomeController controller = NewController();
            Assert.IsType<ViewResult>(controller.Login(name, "wrong", null, ""));
            Assert.Equal(WrongLogin, controller.TempData["Error"]);
            controller = NewController();
            Assert.IsType<ViewResult>(controller.Login("nobody" + Guid.NewGuid().ToString("N"), "pass1234", null, ""));
            Assert.Equal(WrongLogin, controller.TempData["Error"]);
        }

        [Fact]
        public void WrongCaptchaIsRefusedWithItsMessage()
        {
            string name = NewStudent("pass1234");
            HomeController controller = NewController();
            var filter = typeof(HomeController).GetMethods().Where(m => m.Name == "Login" && m.GetCustomAttribute<HttpPostAttribute>() != null)
                .Select(m => m.GetCustomAttribute<BotDetect.Web.Mvc.CaptchaValidationActionFilterAttribute>()).Single();
            filter.OnActionExecuting(new ActionExecutingContext { Controller = controller, HttpContext = controller.HttpContext });
            Assert.IsType<ViewResult>(controller.Login(name, "pass1234", null, ""));
            Assert.Equal("متن تصویر را بررسی نمایید", controller.TempData["Error"]);
            Assert.Null(HttpContext.Current.Response.Cookies.Get(FormsAuthentication.FormsCookieName));
        }

        [Fact]
        public void CompanyAccountIsRefusedByTheLicenceCheck()
        {
            string name = NewUser("Company", "pass1234");
            var user = new Pub_User { User_Company_Ref = 1, User_UserID = (Guid)Membership.GetUser(name).ProviderUserKey, User_FName = "Ali", User_LName = name };
            Pub_User.InsertPub_User(ref user);
            HomeController controller = NewController();
            var view = Assert.IsType<ViewResult>(controller.Login(name, "pass1234", null, ""));
            Assert.Equal("~/Views/Home/Login/Index.cshtml", view.ViewName);
            Assert.Null(HttpContext.Current.Response.Cookies.Get(FormsAuthentication.FormsCookieName));
            Assert.Null(HttpContext.Current.Response.Cookies.Get("Solmedex"));
        }
    }
}
