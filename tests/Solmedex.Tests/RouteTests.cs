/*
 * Checks that URLs resolve through the application's route table to the expected controller,
 * action and id. Small request and context fakes supply only the app-relative path, which is what
 * route matching reads here. RegisterRoutes fills the table once, and every theory row queries
 * that same table.
 */
using System.Web;
using System.Web.Routing;
using Xunit;

namespace Solmedex.Tests
{
    public class RouteTests
    {
        /// <summary>
        /// Overrides only what route matching reads. PathInfo is empty so that the whole URL is
        /// taken from the app-relative path.
        /// </summary>
        class Request : HttpRequestBase
        {
            readonly string path;
            public Request(string path) { this.path = path; }
            public override string AppRelativeCurrentExecutionFilePath => path;
            public override string PathInfo => "";
        }

        /// <summary>
        /// Exposes the fake request and nothing else. Any other member the routing code touched
        /// would fall through to the base class.
        /// </summary>
        class Context : HttpContextBase
        {
            readonly Request request;
            public Context(string path) { request = new Request(path); }
            public override HttpRequestBase Request => request;
        }

        /// <summary>
        /// A static initializer, so RegisterRoutes runs once for the class and all rows share one
        /// collection.
        /// </summary>
        static readonly RouteCollection Routes = Build();

        static RouteCollection Build()
        {
            var routes = new RouteCollection();
            RouteConfig.RegisterRoutes(routes);
            return routes;
        }

        /// <summary>
        /// Shared prefixes test route precedence. For example,
        /// ~/Branch/Class/Sessions/Status/Register must reach SessionsStatusRegister, while the
        /// same prefix ending in 5 reaches SessionsStatus with id 5. The literal route has to win
        /// over the id route. A null id means the URL carries none.
        /// </summary>
        [Theory]
        [InlineData("~/Company/Branch/Term/MultiSelect", "CompanyBranch", "TermMultiSelect", null)]
        [InlineData("~/Company/Branch/Delete/7", "CompanyBranch", "Delete", "7")]
        [InlineData("~/Branch/Class/Sessions/Status/Register", "BranchClassSessions", "SessionsStatusRegister", null)]
        [InlineData("~/Branch/Class/Sessions/Status/5", "BranchClassSessions", "SessionsStatus", "5")]
        [InlineData("~/Branch/Report/Student", "BranchReportStudent", "Index", null)]
        [InlineData("~/Home/Branch/3/ComboBox/Term/9", "HomeBranchComboBox", "Term", "9")]
        [InlineData("~/Student/ComboBox/Course/Group/5", "StudentComboBox", "CourseGroup", "5")]
        [InlineData("~/Home/Login", "Home", "Login", null)]
        [InlineData("~/", "Home", "Index", null)]
        public void UrlReachesItsControllerAndAction(string url, string controller, string action, string id)
        {
            // GetRouteData returns null when no route matches, so the NotNull check reports an
            // unmatched URL before the value lookups run.
            RouteData data = Routes.GetRouteData(new Context(url));
            Assert.NotNull(data);
            Assert.Equal(controller, data.Values["controller"]);
            Assert.Equal(action, data.Values["action"]);
            // The id is compared only for rows that supply one. Routes without an id may leave the
            // key absent.
            if (id != null)
                Assert.Equal(id, data.Values["id"]);
        }
    }
}
