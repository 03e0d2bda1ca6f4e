/*
 * Registers the public URL patterns for one branch's site, all under Home/Branch/{BranchID}, and
 * maps each pattern to a controller and action. ASP.NET routing tries routes in the order they
 * were added and stops at the first one whose literals and segment count fit. For that reason,
 * within each section the routes with a fixed word after the section name come before that
 * section's general route. BranchID has no default, so every pattern needs it in the path.
 * Trailing parameters marked UrlParameter.Optional may be left off, while register and Search
 * appear only in the defaults and are never filled from a path segment.
 */
using System.Web.Mvc;
using System.Web.Routing;

namespace Solmedex
{
    public partial class RouteConfig
    {
        /// <summary>
        /// Adds 68 named routes to the given collection. Each name must be unique in the
        /// collection, because MapRoute throws ArgumentException when a name is already present, so
        /// calling this twice on the same collection fails. Routes added to the collection before
        /// this call are tried before all of these.
        /// </summary>
        public static void RegisterHomeBranchRoutes(RouteCollection routes)
        {
            // ComboBox routes. Term and Department take an optional id, so
            // Home/Branch/3/ComboBox/Term gives BranchID "3" and no id.
            routes.MapRoute(
                "HomeBranchComboBoxTerm",
                "Home/Branch/{BranchID}/ComboBox/Term/{id}",
                new { controller = "HomeBranchComboBox", action = "Term", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchComboBoxDepartment",
                "Home/Branch/{BranchID}/ComboBox/Department/{id}",
                new { controller = "HomeBranchComboBox", action = "Department", id = UrlParameter.Optional }
            );
            // This route must come before the Course route below. For
            // Home/Branch/3/ComboBox/Course/Group/9 the Course pattern would also fit, with
            // DepartmentID "Group" and GroupID "9". Because this route is tried first, it takes
            // the request and sets id to "9". As a result, a Course request can never use "Group"
            // as its DepartmentID.
            routes.MapRoute(
                "HomeBranchComboBoxCourseGroup",
                "Home/Branch/{BranchID}/ComboBox/Course/Group/{id}",
                new { controller = "HomeBranchComboBox", action = "CourseGroup", id = UrlParameter.Optional }
            );
            // Optional trailing parameters fill from left to right. .../ComboBox/Course/4 sets
            // DepartmentID to 4 and leaves GroupID empty, so GroupID cannot be given in the path
            // without a DepartmentID.
            routes.MapRoute(
                "HomeBranchComboBoxCourse",
                "Home/Branch/{BranchID}/ComboBox/Course/{DepartmentID}/{GroupID}",
                new { controller = "HomeBranchComboBox", action = "Course", DepartmentID = UrlParameter.Optional, GroupID = UrlParameter.Optional }
            );

            // Blog routes. Post and Data are registered ahead of the general Blog route. Otherwise
            // .../Blog/Post/12 would reach Index with id "Post" and PageIndex "12".
            routes.MapRoute(
                "HomeBranchBlogPost",
                "Home/Branch/{BranchID}/Blog/Post/{id}",
                new { controller = "HomeBranchBlog", action = "BlogPost", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchBlogData",
                "Home/Branch/{BranchID}/Blog/Data/{id}/{PageIndex}",
                new { controller = "HomeBranchBlog", action = "Data", id = UrlParameter.Optional, PageIndex = UrlParameter.Optional, Search = UrlParameter.Optional }
            );
            // The general Blog route takes an id and then a page. .../Blog/5/2 gives id 5 and page
            // 2, and .../Blog alone reaches Index with neither.
            routes.MapRoute(
                "HomeBranchBlog",
                "Home/Branch/{BranchID}/Blog/{id}/{PageIndex}",
                new { controller = "HomeBranchBlog", action = "Index", id = UrlParameter.Optional, PageIndex = UrlParameter.Optional, Search = UrlParameter.Optional }
            );
            // Service routes. The fixed words Data, Details, Group and Resource are each tried
            // before Service/{id}. Otherwise a bare .../Service/Details would reach Index with id
            // "Details".
            routes.MapRoute(
                "HomeBranchServiceData",
                "Home/Branch/{BranchID}/Service/Data/{id}",
                new { controller = "HomeBranchService", action = "Data", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchServiceDetails",
                "Home/Branch/{BranchID}/Service/Details/{id}",
                new { controller = "HomeBranchService", action = "Details", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchServiceGroup",
                "Home/Branch/{BranchID}/Service/Group/{id}",
                new { controller = "HomeBranchService", action = "Group", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchServiceResource",
                "Home/Branch/{BranchID}/Service/Resource/{id}",
                new { controller = "HomeBranchService", action = "Resource", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            // General Service route: any single segment not taken above becomes id, so
            // .../Service/8 reaches Index with id 8.
            routes.MapRoute(
                "HomeBranchService",
                "Home/Branch/{BranchID}/Service/{id}",
                new { controller = "HomeBranchService", action = "Index", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            // List precedes the general Calendar route. Reversed, .../Calendar/List would reach
            // Index with id "List".
            routes.MapRoute(
                "HomeBranchCalendarList",
                "Home/Branch/{BranchID}/Calendar/List/{id}",
                new { controller = "HomeBranchCalendar", action = "List", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchCalendar",
                "Home/Branch/{BranchID}/Calendar/{id}",
                new { controller = "HomeBranchCalendar", action = "Index", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            // Album routes. Images takes an id, while Data and Index take a page number.
            // .../Album/Images/7 reaches Images with id 7, and .../Album/3 reaches Index with
            // PageIndex 3.
            routes.MapRoute(
                "HomeBranchAlbumImages",
                "Home/Branch/{BranchID}/Album/Images/{id}",
                new { controller = "HomeBranchAlbum", action = "Images", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchAlbumData",
                "Home/Branch/{BranchID}/Album/Data/{PageIndex}",
                new { controller = "HomeBranchAlbum", action = "Data", PageIndex = UrlParameter.Optional, Search = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchAlbum",
                "Home/Branch/{BranchID}/Album/{PageIndex}",
                new { controller = "HomeBranchAlbum", action = "Index", PageIndex = UrlParameter.Optional, Search = UrlParameter.Optional }
            );

            // Teacher routes follow the same layout as Album: Details takes an id, and Data and
            // Index take a PageIndex. Both fixed words come before the general route.
            routes.MapRoute(
                "HomeBranchTeacherDetails",
                "Home/Branch/{BranchID}/Teacher/Details/{id}",
                new { controller = "HomeBranchTeacher", action = "Details", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchTeacherData",
                "Home/Branch/{BranchID}/Teacher/Data/{PageIndex}",
                new { controller = "HomeBranchTeacher", action = "Data", PageIndex = UrlParameter.Optional, Search = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchTeacher",
                "Home/Branch/{BranchID}/Teacher/{PageIndex}",
                new { controller = "HomeBranchTeacher", action = "Index", PageIndex = UrlParameter.Optional, Search = UrlParameter.Optional }
            );
            // Course routes. Data, Details, Class/Info, Class/Time and Class all come before the
            // general Course route. That route accepts up to two segments after Course, so it
            // would read .../Course/Data/2 as DepartmentID "Data" and GroupID "2".
            routes.MapRoute(
                "HomeBranchCourseData",
                "Home/Branch/{BranchID}/Course/Data/{DepartmentID}/{GroupID}",
                new { controller = "HomeBranchCourse", action = "Data", DepartmentID = UrlParameter.Optional, GroupID = UrlParameter.Optional, Search = UrlParameter.Optional }
            );
            // The route name ends in List but the action is Details. Links built by route name
            // must use HomeBranchCourseList to reach Details.
            routes.MapRoute(
                "HomeBranchCourseList",
                "Home/Branch/{BranchID}/Course/Details/{id}",
                new { controller = "HomeBranchCourse", action = "Details", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            // Class/Info and Class/Time must precede Class/{id}. Otherwise .../Course/Class/Info
            // with no id would match the Class route with id "Info" and call ClassData.
            routes.MapRoute(
                "HomeBranchCourseClassInfo",
                "Home/Branch/{BranchID}/Course/Class/Info/{id}",
                new { controller = "HomeBranchCourse", action = "ClassInfo", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchCourseClassTime",
                "Home/Branch/{BranchID}/Course/Class/Time/{id}",
                new { controller = "HomeBranchCourse", action = "ClassTime", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            // The path word is Class but the action is ClassData.
            routes.MapRoute(
                "HomeBranchCourseClass",
                "Home/Branch/{BranchID}/Course/Class/{id}",
                new { controller = "HomeBranchCourse", action = "ClassData", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            // General Course route. .../Course/2/5 gives DepartmentID 2 and GroupID 5, and
            // .../Course alone reaches Index with neither.
            routes.MapRoute(
                "HomeBranchCourse",
                "Home/Branch/{BranchID}/Course/{DepartmentID}/{GroupID}",
                new { controller = "HomeBranchCourse", action = "Index", DepartmentID = UrlParameter.Optional, GroupID = UrlParameter.Optional, Search = UrlParameter.Optional }
            );

            // FreeExam routes. Sessions and Data come before FreeExam/{id}. The route names are
            // spelled with "Exame" while the path uses FreeExam, and link generation by name must
            // use the route name as written.
            routes.MapRoute(
                "HomeBranchFreeExameSessions",
                "Home/Branch/{BranchID}/FreeExam/Sessions/{id}",
                new { controller = "HomeBranchFreeExam", action = "Sessions", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchFreeExameData",
                "Home/Branch/{BranchID}/FreeExam/Data/{id}",
                new { controller = "HomeBranchFreeExam", action = "Data", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchFreeExame",
                "Home/Branch/{BranchID}/FreeExam/{id}",
                new { controller = "HomeBranchFreeExam", action = "Index", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );

            // Basket routes. Each fixed word, from Waiting through Mellat, maps to the action of
            // the same name. All of them sit ahead of Basket/{id}, which would otherwise take the
            // word as its id, so any new basket action has to be registered above that general
            // route.
            routes.MapRoute(
                "HomeBranchBasketWaiting",
                "Home/Branch/{BranchID}/Basket/Waiting/{id}",
                new { controller = "HomeBranchBasket", action = "Waiting", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchBasketRegistration",
                "Home/Branch/{BranchID}/Basket/Registration/{id}",
                new { controller = "HomeBranchBasket", action = "Registration", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchBasketFreeExam",
                "Home/Branch/{BranchID}/Basket/FreeExam/{id}",
                new { controller = "HomeBranchBasket", action = "FreeExam", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchBasketData",
                "Home/Branch/{BranchID}/Basket/Data/{id}",
                new { controller = "HomeBranchBasket", action = "Data", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchBasketDelete",
                "Home/Branch/{BranchID}/Basket/Delete/{id}",
                new { controller = "HomeBranchBasket", action = "Delete", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchBasketRegister",
                "Home/Branch/{BranchID}/Basket/Register/{id}",
                new { controller = "HomeBranchBasket", action = "Register", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchBasketTejarat",
                "Home/Branch/{BranchID}/Basket/Tejarat/{id}",
                new { controller = "HomeBranchBasket", action = "Tejarat", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchBasketSaderat",
                "Home/Branch/{BranchID}/Basket/Saderat/{id}",
                new { controller = "HomeBranchBasket", action = "Saderat", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchBasketSaman",
                "Home/Branch/{BranchID}/Basket/Saman/{id}",
                new { controller = "HomeBranchBasket", action = "Saman", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchBasketPasargad",
                "Home/Branch/{BranchID}/Basket/Pasargad/{id}",
                new { controller = "HomeBranchBasket", action = "Pasargad", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchBasketParsian",
                "Home/Branch/{BranchID}/Basket/Parsian/{id}",
                new { controller = "HomeBranchBasket", action = "Parsian", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchBasketPayir",
                "Home/Branch/{BranchID}/Basket/Payir/{id}",
                new { controller = "HomeBranchBasket", action = "Payir", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchBasketZarin",
                "Home/Branch/{BranchID}/Basket/Zarin/{id}",
                new { controller = "HomeBranchBasket", action = "Zarin", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchBasketMelli",
                "Home/Branch/{BranchID}/Basket/Melli/{id}",
                new { controller = "HomeBranchBasket", action = "Melli", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            // Literals match whole segments and ignore case, so .../Basket/MelliIdentity/4 cannot
            // fit the Melli pattern. The order between these two routes therefore does not matter.
            routes.MapRoute(
                "HomeBranchBasketMelliIdentity",
                "Home/Branch/{BranchID}/Basket/MelliIdentity/{id}",
                new { controller = "HomeBranchBasket", action = "MelliIdentity", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchBasketAzad",
                "Home/Branch/{BranchID}/Basket/Azad/{id}",
                new { controller = "HomeBranchBasket", action = "Azad", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchBasketSepehr",
                "Home/Branch/{BranchID}/Basket/Sepehr/{id}",
                new { controller = "HomeBranchBasket", action = "Sepehr", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchBasketMellat",
                "Home/Branch/{BranchID}/Basket/Mellat/{id}",
                new { controller = "HomeBranchBasket", action = "Mellat", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            // General Basket route: a single unclaimed segment becomes id, and .../Basket alone
            // reaches Index with no id.
            routes.MapRoute(
                "HomeBranchBasket",
                "Home/Branch/{BranchID}/Basket/{id}",
                new { controller = "HomeBranchBasket", action = "Index", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );

            // Inquiry has only this one route, so any single segment after Inquiry becomes id.
            routes.MapRoute(
                "HomeBranchInquiry",
                "Home/Branch/{BranchID}/Inquiry/{id}",
                new { controller = "HomeBranchInquiry", action = "Index", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );

            // Download routes. Data takes a page number and GetFile takes an id, and both come
            // before Download/{id}. Unlike most routes here, these carry no register default.
            routes.MapRoute(
                "HomeBranchDownloadData",
                "Home/Branch/{BranchID}/Download/Data/{PageIndex}",
                new { controller = "HomeBranchDownload", action = "Data", PageIndex = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchDownloadGetFile",
                "Home/Branch/{BranchID}/Download/GetFile/{id}",
                new { controller = "HomeBranchDownload", action = "GetFile", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchDownload",
                "Home/Branch/{BranchID}/Download/{id}",
                new { controller = "HomeBranchDownload", action = "Index", id = UrlParameter.Optional }
            );

            // The trailing parameter is NCode rather than id, so .../Customer/123 delivers "123"
            // under the name NCode.
            routes.MapRoute(
                "HomeBranchCustomer",
                "Home/Branch/{BranchID}/Customer/{NCode}",
                new { controller = "HomeBranch", action = "Customer", NCode = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            // Neither AdviceRequest pattern has a parameter, so each matches only its exact path.
            // Because their segment counts differ, their order does not change which one a request
            // reaches.
            routes.MapRoute(
                "HomeBranchAdviceRequestRegister",
                "Home/Branch/{BranchID}/AdviceRequest/Register",
                new { controller = "HomeBranch", action = "AdviceRequestRegister", register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchAdviceRequest",
                "Home/Branch/{BranchID}/AdviceRequest",
                new { controller = "HomeBranch", action = "AdviceRequest", register = UrlParameter.Optional }
            );
            // These routes handle the remaining HomeBranch controller pages. Each Register route,
            // for Faq, Contact, Complaint, Employment and Poll, precedes the general page route.
            // Otherwise .../Faq/Register would reach Faq with id "Register".
            routes.MapRoute(
                "HomeBranchLaw",
                "Home/Branch/{BranchID}/Law/{id}",
                new { controller = "HomeBranch", action = "Law", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchFaqRegister",
                "Home/Branch/{BranchID}/Faq/Register/{id}",
                new { controller = "HomeBranch", action = "FaqRegister", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchFaq",
                "Home/Branch/{BranchID}/Faq/{id}",
                new { controller = "HomeBranch", action = "Faq", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchContactRegister",
                "Home/Branch/{BranchID}/Contact/Register/{id}",
                new { controller = "HomeBranch", action = "ContactRegister", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchContact",
                "Home/Branch/{BranchID}/Contact/{id}",
                new { controller = "HomeBranch", action = "Contact", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchComplaintRegister",
                "Home/Branch/{BranchID}/Complaint/Register/{id}",
                new { controller = "HomeBranch", action = "ComplaintRegister", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchComplaint",
                "Home/Branch/{BranchID}/Complaint/{id}",
                new { controller = "HomeBranch", action = "Complaint", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchEmploymentRegister",
                "Home/Branch/{BranchID}/Employment/Register/{id}",
                new { controller = "HomeBranch", action = "EmploymentRegister", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchEmployment",
                "Home/Branch/{BranchID}/Employment/{id}",
                new { controller = "HomeBranch", action = "Employment", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            // CPage has only this general route, so any single segment after CPage becomes id.
            routes.MapRoute(
                "HomeBranchCPage",
                "Home/Branch/{BranchID}/CPage/{id}",
                new { controller = "HomeBranch", action = "CPage", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchPollRegister",
                "Home/Branch/{BranchID}/Poll/Register/{id}",
                new { controller = "HomeBranch", action = "PollRegister", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            routes.MapRoute(
                "HomeBranchPoll",
                "Home/Branch/{BranchID}/Poll/{id}",
                new { controller = "HomeBranch", action = "Poll", id = UrlParameter.Optional, register = UrlParameter.Optional }
            );
            // Bare branch home page, which matches exactly three segments, for example
            // Home/Branch/5. Every other route here needs a literal fourth segment, so this
            // route's place in the list does not change what it matches among these routes.
            routes.MapRoute(
                "HomeBranch",
                "Home/Branch/{BranchID}",
                new { controller = "HomeBranch", action = "Index", register = UrlParameter.Optional }
            );
        }
    }
}
