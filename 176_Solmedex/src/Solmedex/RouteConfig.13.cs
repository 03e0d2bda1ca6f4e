using System.Linq;
using System.Web.Mvc;
using System.Web.Routing;

namespace Solmedex
{
    public partial class RouteConfig
    {
        /// <summary>
        /// Adds every area's routes, then the default route. The areas' patterns do not overlap,
        /// so their order among themselves does not matter; the default route is the broadest and
        /// comes last. Every action first gives the route its own names (OwnNames).
        /// </summary>
        public static void RegisterRoutes(RouteCollection routes)
        {
            routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            RegisterHomeBranchRoutes(routes);
            RegisterCompanyOnlineExamRoutes(routes);
            RegisterBranchOnlineExamRoutes(routes);
            RegisterCompanyReportRoutes(routes);
            RegisterCompanyAccountingRoutes(routes);
            RegisterCompanyAssetRoutes(routes);
            RegisterCompanyPortalRoutes(routes);
            RegisterCompanyRoutes(routes);
            RegisterBranchReportRoutes(routes);
            RegisterBranchAccountingRoutes(routes);
            RegisterBranchAssetRoutes(routes);
            RegisterBranchPortalRoutes(routes);
            RegisterLMSRoutes(routes);
            RegisterBranchRoutes(routes);
            RegisterTeacherRoutes(routes);
            RegisterStudentRoutes(routes);
            routes.MapRoute(
                name: "Default",
                url: "{controller}/{action}/{id}",
                defaults: new { controller = "Home", action = "Index", id = UrlParameter.Optional }
            );
            GlobalFilters.Filters.Add(new OwnNames());
        }

        /// <summary>
        /// Links and redirects spell an action in any case (Redirect("/home/contact")), and a view is looked up under
        /// the route's spelling, while this host finds a file only in its own case: before an action runs, the route
        /// takes the action's and its controller's own names.
        /// </summary>
        class OwnNames : ActionFilterAttribute
        {
            public override void OnActionExecuting(ActionExecutingContext filterContext)
            {
                var method = (filterContext.ActionDescriptor as ReflectedActionDescriptor)?.MethodInfo;
                if (method != null)
                    filterContext.RouteData.Values["action"] = method.GetCustomAttributes(typeof(ActionNameAttribute), true)
                        .Cast<ActionNameAttribute>().Select(a => a.Name).FirstOrDefault() ?? method.Name;
                filterContext.RouteData.Values["controller"] = filterContext.ActionDescriptor.ControllerDescriptor.ControllerName;
            }
        }
    }
}
