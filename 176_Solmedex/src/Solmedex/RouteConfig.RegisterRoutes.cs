using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Web;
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
            routes.Insert(0, new Links(routes));
        }

        /// <summary>
        /// A link's route is the first, in order, that can take its controller and action; this host tries each route in
        /// turn at a cost, and a list page makes hundreds of links. First in the table, this tries only the routes whose
        /// fixed controller and action (a default that is not a URL parameter) can be the link's; it leaves the rest of the
        /// table to a link without both names, and to incoming requests.
        /// </summary>
        class Links : RouteBase
        {
            readonly List<RouteBase> all;
            readonly ConcurrentDictionary<string, RouteBase[]> byAction = new ConcurrentDictionary<string, RouteBase[]>(StringComparer.OrdinalIgnoreCase);

            public Links(IEnumerable<RouteBase> routes) { all = routes.ToList(); }

            public override RouteData GetRouteData(HttpContextBase httpContext) => null;

            public override VirtualPathData GetVirtualPath(RequestContext requestContext, RouteValueDictionary values)
            {
                string controller = values["controller"] as string, action = values["action"] as string;
                if (controller == null || action == null) return null;
                foreach (var route in byAction.GetOrAdd(controller + "/" + action, k => all.Where(r => Takes(r, "controller", controller) && Takes(r, "action", action)).ToArray()))
                {
                    var path = route.GetVirtualPath(requestContext, values);
                    if (path != null) return path;
                }
                return null;
            }

            static bool Takes(RouteBase r, string key, string value) =>
                !(r is Route route) || route.Defaults == null || !route.Defaults.ContainsKey(key) || route.Url.Contains("{" + key + "}")
                || string.Equals(route.Defaults[key] as string, value, StringComparison.OrdinalIgnoreCase);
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
