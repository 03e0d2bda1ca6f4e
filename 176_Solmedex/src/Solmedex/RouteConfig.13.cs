using System.Web.Mvc;
using System.Web.Routing;

namespace Solmedex
{
    public partial class RouteConfig
    {
        /// <summary>
        /// Adds every area's routes, then the default route. The areas' patterns do not overlap,
        /// so their order among themselves does not matter; the default route is the broadest and
        /// comes last.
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
        }
    }
}
