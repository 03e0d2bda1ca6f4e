/*
 * Runs HomeController's sign-in and change-password actions inside a separate ASP.NET application
 * domain rooted at the site folder. Membership, roles and the data layer therefore read the site's
 * own configuration. The test domain reaches that host only through the Site object, and each call
 * returns one pipe-joined string so only plain text crosses the domain boundary. Every test first
 * creates a freshly named user with NewUser, then signs in or changes the password and compares
 * the whole joined string.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.Hosting;
using System.Web.Mvc;
using System.Web.Routing;
using System.Web.Security;
using QuameTia;
using Solmedex.Controllers;
using Xunit;

namespace Solmedex.Tests
{
    /// <summary>
    /// HomeController's sign-in, run inside the site's own ASP.NET host (web/, its Web.config, membership and the
    /// data layer over the SQL Server stand-in that ./run.sh test starts). The captcha is typed by a person, so the
    /// action is called itself; the wrong-captcha case runs the action's own filter first.
    /// </summary>
    public class SignInTests
    {
        /// <summary>
        /// Deriving from MarshalByRefObject makes CreateApplicationHost hand back a proxy. Every
        /// method below executes in the hosted application's domain, not in the test's.
        /// </summary>
        public class Site : MarshalByRefObject
        {
            public string NewUser(string role, string password)
            {
                // Role in lower case plus the first eight hex digits of a new Guid, for example
                // student3fa2b1c0, so each call gets a name not used before.
                string name = role.ToLower() + Guid.NewGuid().ToString("N").Substring(0, 8);
                Membership.CreateUser(name, password);
                Roles.AddUserToRole(name, role);
                // The membership key is what ties the data-layer rows below to this login.
                Guid key = (Guid)Membership.GetUser(name).ProviderUserKey;
                // A Company user gets only a Pub_User row under company 1 and returns early. Every
                // other role gets a new branch, a customer carrying the membership key, and a
                // relation row joining the two.
                if (role == "Company")
                {
                    var user = new Pub_User { User_Company_Ref = 1, User_UserID = key, User_FName = "Ali", User_LName = name };
                    Pub_User.InsertPub_User(ref user);
                    return name;
                }
                var branch = new Pub_Branch { Branch_Company_Ref = 1, Branch_Name = "Branch " + name };
                Pub_Branch.InsertPub_Branch(ref branch);
                var customer = new Pub_Customer { Customer_Company_Ref = 1, Customer_FName = "Sara", Customer_LName = name, Customer_UserID = key, Customer_Active = true, Customer_RegDate = DateTime.Now };
                Pub_Customer.InsertPub_Customer(ref customer);
                // The relation takes Customer_ID and Branch_ID from the objects that were passed
                // by ref to the inserts just above.
                var relation = new Pub_CustomerBranchRel { CustomerBranchRel_Customer_Ref = customer.Customer_ID, CustomerBranchRel_Branch_Ref = branch.Branch_ID, CustomerBranchRel_Kind = 1 };
                Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref relation);
                return name;
            }

            /// <summary>The signed-in user posts the change-password form; tells its error, its message and whether the new password now signs in.</summary>
            public string ChangePassword(string name, string oldPassword, string newPassword, string confirm)
            {
                // The principal is named after the user and holds that user's roles, so the action
                // sees a signed-in user. The context is also made current for code that reads
                // HttpContext.Current directly.
                var context = new HttpContext(new HttpRequest("", "http://127.0.0.1:8080/Home/ChangePassword", ""), new HttpResponse(new StringWriter()));
                context.User = new System.Security.Principal.GenericPrincipal(new System.Security.Principal.GenericIdentity(name), Roles.GetRolesForUser(name));
                HttpContext.Current = context;
                var controller = new HomeController();
                controller.ControllerContext = new ControllerContext(new HttpContextWrapper(context), new RouteData(), controller);
                controller.ChangePassword(oldPassword, newPassword, confirm);
                // Returns Error, Message and whether the new password now validates. For example,
                // a mismatched confirmation yields the confirmation error, an empty message and
                // False.
                return controller.TempData["Error"] + "|" + controller.TempData["Message"] + "|" + Membership.ValidateUser(name, newPassword);
            }

            /// <summary>Posts the sign-in form; tells where it went, its error and the cookies it set.</summary>
            public string SignIn(string name, string password, bool wrongCaptcha)
            {
                var context = new HttpContext(new HttpRequest("", "http://127.0.0.1:8080/Home/Login", ""), new HttpResponse(new StringWriter()));
                HttpContext.Current = context;
                var controller = new HomeController();
                controller.ControllerContext = new ControllerContext(new HttpContextWrapper(context), new RouteData(), controller);
                // Only when wrongCaptcha is set: reflection finds the captcha filter on the POST
                // overload of Login and runs its OnActionExecuting against this controller. The
                // request holds no captcha text, so the check fails before the action runs, as it
                // would in the pipeline.
                if (wrongCaptcha)
                    typeof(HomeController).GetMethods().Where(m => m.Name == "Login" && m.GetCustomAttribute<HttpPostAttribute>() != null)
                        .Select(m => m.GetCustomAttribute<BotDetect.Web.Mvc.CaptchaValidationActionFilterAttribute>()).Single()
                        .OnActionExecuting(new ActionExecutingContext { Controller = controller, HttpContext = controller.HttpContext });
                ActionResult result = controller.Login(name, password, null, "");
                // A redirect reports its URL. Any other result is cast to ViewResult and reports
                // its view name, so an unexpected result type throws here.
                string where = result is RedirectResult redirect ? redirect.Url : ((ViewResult)result).ViewName;
                // Cookie names are sorted so the order in which the action sets them does not
                // affect the comparison. No cookies leaves the last field empty.
                return where + "|" + controller.TempData["Error"] + "|" + string.Join(",", context.Response.Cookies.AllKeys.OrderBy(k => k));
            }
        }

        /// <summary>
        /// Created once per test class. The site root is five directories above the test assembly's
        /// folder and then web, so it depends on the build output layout. The hosted domain gets
        /// that folder's Web.config.
        /// </summary>
        static readonly Site Host = (Site)ApplicationHost.CreateApplicationHost(typeof(Site), "/",
            Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(Site).Assembly.Location), "../../../../../web")));

        const string LoginView = "~/Views/Home/Login/Index.cshtml";
        const string WrongLogin = "ورود ناموفق! نام کاربری یا رمز اشتباه است";

        [Fact]
        public void StudentSignsInAndIsSentToTheStudentPortal()
        {
            string name = Host.NewUser("Student", "pass1234");
            // A student's correct credentials redirect to /Student/ with no error and set the auth
            // cookie plus two site cookies.
            Assert.Equal("/Student/||.ASPXAUTH,SolmedexM,SolmedexPortal", Host.SignIn(name, "pass1234", false));
        }

        [Fact]
        public void WrongPasswordAndUnknownUserAreRefused()
        {
            string name = Host.NewUser("Student", "pass1234");
            // A wrong password and an unknown name both return the login view with the same
            // message, so the page never says which part was wrong.
            Assert.Equal(LoginView + "|" + WrongLogin + "|", Host.SignIn(name, "wrong", false));
            Assert.Equal(LoginView + "|" + WrongLogin + "|", Host.SignIn("nobody" + Guid.NewGuid().ToString("N"), "pass1234", false));
        }

        [Fact]
        public void WrongCaptchaIsRefusedWithItsMessage()
        {
            string name = Host.NewUser("Student", "pass1234");
            // The captcha failure returns the login view with its own message and sets no cookie,
            // even though the password is correct.
            Assert.Equal(LoginView + "|متن تصویر را بررسی نمایید|", Host.SignIn(name, "pass1234", true));
        }

        [Fact]
        public void CompanyAccountIsRefusedByTheLicenceCheck()
        {
            string name = Host.NewUser("Company", "pass1234");
            // Correct credentials for a company account still end on the login view, with an empty
            // error and no cookies set.
            Assert.Equal(LoginView + "||", Host.SignIn(name, "pass1234", false));
        }

        [Fact]
        public void ChangePasswordChecksTheConfirmationAndTheCurrentPassword()
        {
            string name = Host.NewUser("Student", "pass1234");
            // Each call trips one check: first a good current password with a mismatched
            // confirmation, then a wrong current password with a matching confirmation. Neither
            // changes the password, so ValidateUser stays False and the third call can still use
            // pass1234. That call succeeds, and the new password then validates.
            Assert.Equal("تائید رمز نامعتبر||False", Host.ChangePassword(name, "pass1234", "new12345", "other123"));
            Assert.Equal("رمز فعلی اشتباه وارد شده است||False", Host.ChangePassword(name, "wrong", "new12345", "new12345"));
            Assert.Equal("|رمز عبور تغییر کرد|True", Host.ChangePassword(name, "pass1234", "new12345", "new12345"));
        }
    }
}
