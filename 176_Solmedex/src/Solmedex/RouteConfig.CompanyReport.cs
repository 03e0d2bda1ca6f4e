/*
 * Builds the URL table for the company report pages in an ASP.NET MVC application, as one part of
 * the partial RouteConfig class. Each report gets three named routes that all point at one
 * controller: an Index page, a Data action, and an Excel action. Most Data routes take an optional
 * PageIndex segment; the two FinancialStatus reports use an optional id segment instead, and their
 * Excel routes take it too. Nothing is shared between calls except the RouteCollection that is
 * passed in, and routing tries routes in the order they were added.
 */
using System.Web.Mvc;
using System.Web.Routing;

namespace Solmedex
{
    public partial class RouteConfig
    {
        /// <summary>
        /// Adds every company report route to the given collection, in the order written. Route
        /// names must be unique within one RouteCollection, so calling this twice on the same
        /// collection throws an ArgumentException at the first repeated name. Whether these routes
        /// win over routes added elsewhere depends on whether they were added earlier, because
        /// incoming URLs are tried against routes in order and the first match is used.
        /// </summary>
        public static void RegisterCompanyReportRoutes(RouteCollection routes)
        {

            // The route name is the key for Url.RouteUrl and Html.RouteLink, so renaming it breaks
            // any link built by name. The URL has only literal segments, so it matches only the
            // exact path, compared case-insensitively, and never a longer one such as
            // Company/Report/Student/Excel. With MVC's default controller factory, the controller
            // value "CompanyReportStudent" resolves to a class named
            // CompanyReportStudentController.
            routes.MapRoute("CompanyReportStudent", "Company/Report/Student",
                new { controller = "CompanyReportStudent", action = "Index" });

            // PageIndex is optional, so both Company/Report/Student/Data and
            // Company/Report/Student/Data/2 match this route. In the first case PageIndex is left
            // out of the route values, and the action's parameter has to come from another value
            // provider, such as the query string, or take its default. Going the other way,
            // Url.RouteUrl with this name and PageIndex = 3 produces
            // /Company/Report/Student/Data/3.
            routes.MapRoute("CompanyReportStudentData", "Company/Report/Student/Data/{PageIndex}",
                new { controller = "CompanyReportStudent", action = "Data", PageIndex = UrlParameter.Optional });

            // This route has no paging segment, so the Excel action gets its inputs from the query
            // string or the form. Any extra value passed while building the link goes into the
            // query string. For example, PageIndex = 2 gives
            // /Company/Report/Student/Excel?PageIndex=2.
            routes.MapRoute("CompanyReportStudentExcel", "Company/Report/Student/Excel",
                new { controller = "CompanyReportStudent", action = "Excel" });

            // The teacher report copies the same three routes. Each controller value here has to
            // match the URL's report name, or the URL will call a different controller than it
            // names.
            routes.MapRoute("CompanyReportTeacher", "Company/Report/Teacher",
                new { controller = "CompanyReportTeacher", action = "Index" });

            routes.MapRoute("CompanyReportTeacherData", "Company/Report/Teacher/Data/{PageIndex}",
                new { controller = "CompanyReportTeacher", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportTeacherExcel", "Company/Report/Teacher/Excel",
                new { controller = "CompanyReportTeacher", action = "Excel" });

            // Registration and RegistrationFinancial below look alike but do not overlap. A
            // literal segment has to match the whole segment, so
            // Company/Report/RegistrationFinancial never matches this route.
            routes.MapRoute("CompanyReportRegistration", "Company/Report/Registration",
                new { controller = "CompanyReportRegistration", action = "Index" });

            routes.MapRoute("CompanyReportRegistrationData", "Company/Report/Registration/Data/{PageIndex}",
                new { controller = "CompanyReportRegistration", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportRegistrationExcel", "Company/Report/Registration/Excel",
                new { controller = "CompanyReportRegistration", action = "Excel" });

            // This is a separate controller with its own three routes. It shares nothing with the
            // Registration routes above apart from the URL prefix.
            routes.MapRoute("CompanyReportRegistrationFinancial", "Company/Report/RegistrationFinancial",
                new { controller = "CompanyReportRegistrationFinancial", action = "Index" });

            routes.MapRoute("CompanyReportRegistrationFinancialData", "Company/Report/RegistrationFinancial/Data/{PageIndex}",
                new { controller = "CompanyReportRegistrationFinancial", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportRegistrationFinancialExcel", "Company/Report/RegistrationFinancial/Excel",
                new { controller = "CompanyReportRegistrationFinancial", action = "Excel" });

            // Financial, FinancialStatus and FinancialStatusSummary are three different literal
            // segments, so each URL picks only its own route, whatever order they are added in.
            routes.MapRoute("CompanyReportFinancial", "Company/Report/Financial",
                new { controller = "CompanyReportFinancial", action = "Index" });

            routes.MapRoute("CompanyReportFinancialData", "Company/Report/Financial/Data/{PageIndex}",
                new { controller = "CompanyReportFinancial", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportFinancialExcel", "Company/Report/Financial/Excel",
                new { controller = "CompanyReportFinancial", action = "Excel" });

            // The WaitingList and WaitingListFinancial reports follow the same Index, Data and
            // Excel pattern as the reports above.
            routes.MapRoute("CompanyReportWaitingList", "Company/Report/WaitingList",
                new { controller = "CompanyReportWaitingList", action = "Index" });

            routes.MapRoute("CompanyReportWaitingListData", "Company/Report/WaitingList/Data/{PageIndex}",
                new { controller = "CompanyReportWaitingList", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportWaitingListExcel", "Company/Report/WaitingList/Excel",
                new { controller = "CompanyReportWaitingList", action = "Excel" });

            routes.MapRoute("CompanyReportWaitingListFinancial", "Company/Report/WaitingListFinancial",
                new { controller = "CompanyReportWaitingListFinancial", action = "Index" });

            routes.MapRoute("CompanyReportWaitingListFinancialData", "Company/Report/WaitingListFinancial/Data/{PageIndex}",
                new { controller = "CompanyReportWaitingListFinancial", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportWaitingListFinancialExcel", "Company/Report/WaitingListFinancial/Excel",
                new { controller = "CompanyReportWaitingListFinancial", action = "Excel" });


            // FreeExam keeps the usual pattern. It uses an optional PageIndex on Data and a bare
            // Excel URL.
            routes.MapRoute("CompanyReportFreeExam", "Company/Report/FreeExam",
                new { controller = "CompanyReportFreeExam", action = "Index" });

            routes.MapRoute("CompanyReportFreeExamData", "Company/Report/FreeExam/Data/{PageIndex}",
                new { controller = "CompanyReportFreeExam", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportFreeExamExcel", "Company/Report/FreeExam/Excel",
                new { controller = "CompanyReportFreeExam", action = "Excel" });

            // The FinancialStatus report does not use PageIndex. Both its Data and Excel routes
            // take an optional id segment instead, so its actions bind an id parameter rather than
            // a page number.
            routes.MapRoute("CompanyReportFinancialStatus", "Company/Report/FinancialStatus",
                new { controller = "CompanyReportFinancialStatus", action = "Index" });

            // Both Company/Report/FinancialStatus/Data and Company/Report/FinancialStatus/Data/15
            // match this route. With the second URL the route values hold id = "15", and model
            // binding converts that for the action. A link built by name with id = 15 produces the
            // same path back.
            routes.MapRoute("CompanyReportFinancialStatusData", "Company/Report/FinancialStatus/Data/{id}",
                new { controller = "CompanyReportFinancialStatus", action = "Data", id = UrlParameter.Optional });

            // Unlike the paged reports, this Excel URL can carry the id as a path segment.
            // Company/Report/FinancialStatus/Excel/15 passes id = "15" to the Excel action, and
            // the URL without it still matches.
            routes.MapRoute("CompanyReportFinancialStatusExcel", "Company/Report/FinancialStatus/Excel/{id}",
                new { controller = "CompanyReportFinancialStatus", action = "Excel", id = UrlParameter.Optional });

            // The summary report follows the FinancialStatus layout: an optional id on both Data
            // and Excel, and no PageIndex anywhere.
            routes.MapRoute("CompanyReportFinancialStatusSummary", "Company/Report/FinancialStatusSummary",
                new { controller = "CompanyReportFinancialStatusSummary", action = "Index" });

            routes.MapRoute("CompanyReportFinancialStatusSummaryData", "Company/Report/FinancialStatusSummary/Data/{id}",
                new { controller = "CompanyReportFinancialStatusSummary", action = "Data", id = UrlParameter.Optional });

            routes.MapRoute("CompanyReportFinancialStatusSummaryExcel", "Company/Report/FinancialStatusSummary/Excel/{id}",
                new { controller = "CompanyReportFinancialStatusSummary", action = "Excel", id = UrlParameter.Optional });

            routes.MapRoute("CompanyReportClass", "Company/Report/Class",
                new { controller = "CompanyReportClass", action = "Index" });

            // PageIndex has no constraint, so any single segment matches, including
            // Company/Report/Class/Data/abc. Converting the value to a number is left to model
            // binding in the Class controller's Data action.
            routes.MapRoute("CompanyReportClassData", "Company/Report/Class/Data/{PageIndex}",
                new { controller = "CompanyReportClass", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportClassExcel", "Company/Report/Class/Excel",
                new { controller = "CompanyReportClass", action = "Excel" });

            // ClassFinancial and CourseFinancial below are two separate reports. Each gets its own
            // controller and the usual three routes.
            routes.MapRoute("CompanyReportClassFinancial", "Company/Report/ClassFinancial",
                new { controller = "CompanyReportClassFinancial", action = "Index" });

            routes.MapRoute("CompanyReportClassFinancialData", "Company/Report/ClassFinancial/Data/{PageIndex}",
                new { controller = "CompanyReportClassFinancial", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportClassFinancialExcel", "Company/Report/ClassFinancial/Excel",
                new { controller = "CompanyReportClassFinancial", action = "Excel" });

            routes.MapRoute("CompanyReportCourseFinancial", "Company/Report/CourseFinancial",
                new { controller = "CompanyReportCourseFinancial", action = "Index" });

            routes.MapRoute("CompanyReportCourseFinancialData", "Company/Report/CourseFinancial/Data/{PageIndex}",
                new { controller = "CompanyReportCourseFinancial", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportCourseFinancialExcel", "Company/Report/CourseFinancial/Excel",
                new { controller = "CompanyReportCourseFinancial", action = "Excel" });

            routes.MapRoute("CompanyReportCourseStatistics", "Company/Report/CourseStatistics",
                new { controller = "CompanyReportCourseStatistics", action = "Index" });

            routes.MapRoute("CompanyReportCourseStatisticsData", "Company/Report/CourseStatistics/Data/{PageIndex}",
                new { controller = "CompanyReportCourseStatistics", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportCourseStatisticsExcel", "Company/Report/CourseStatistics/Excel",
                new { controller = "CompanyReportCourseStatistics", action = "Excel" });

            // Score and FinalScore use different literal segments, so neither URL can reach the
            // other controller.
            routes.MapRoute("CompanyReportScore", "Company/Report/Score",
                new { controller = "CompanyReportScore", action = "Index" });

            routes.MapRoute("CompanyReportScoreData", "Company/Report/Score/Data/{PageIndex}",
                new { controller = "CompanyReportScore", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportScoreExcel", "Company/Report/Score/Excel",
                new { controller = "CompanyReportScore", action = "Excel" });

            routes.MapRoute("CompanyReportFinalScore", "Company/Report/FinalScore",
                new { controller = "CompanyReportFinalScore", action = "Index" });

            routes.MapRoute("CompanyReportFinalScoreData", "Company/Report/FinalScore/Data/{PageIndex}",
                new { controller = "CompanyReportFinalScore", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportFinalScoreExcel", "Company/Report/FinalScore/Excel",
                new { controller = "CompanyReportFinalScore", action = "Excel" });

            routes.MapRoute("CompanyReportFall", "Company/Report/Fall",
                new { controller = "CompanyReportFall", action = "Index" });

            routes.MapRoute("CompanyReportFallData", "Company/Report/Fall/Data/{PageIndex}",
                new { controller = "CompanyReportFall", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportFallExcel", "Company/Report/Fall/Excel",
                new { controller = "CompanyReportFall", action = "Excel" });

            routes.MapRoute("CompanyReportClassSession", "Company/Report/ClassSession",
                new { controller = "CompanyReportClassSession", action = "Index" });

            routes.MapRoute("CompanyReportClassSessionData", "Company/Report/ClassSession/Data/{PageIndex}",
                new { controller = "CompanyReportClassSession", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportClassSessionExcel", "Company/Report/ClassSession/Excel",
                new { controller = "CompanyReportClassSession", action = "Excel" });

            routes.MapRoute("CompanyReportDiscount", "Company/Report/Discount",
                new { controller = "CompanyReportDiscount", action = "Index" });

            routes.MapRoute("CompanyReportDiscountData", "Company/Report/Discount/Data/{PageIndex}",
                new { controller = "CompanyReportDiscount", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportDiscountExcel", "Company/Report/Discount/Excel",
                new { controller = "CompanyReportDiscount", action = "Excel" });

            // The Sale, Purchase and Order reports each register the same three-route set,
            // pointing at their own controllers.
            routes.MapRoute("CompanyReportSale", "Company/Report/Sale",
                new { controller = "CompanyReportSale", action = "Index" });

            routes.MapRoute("CompanyReportSaleData", "Company/Report/Sale/Data/{PageIndex}",
                new { controller = "CompanyReportSale", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportSaleExcel", "Company/Report/Sale/Excel",
                new { controller = "CompanyReportSale", action = "Excel" });

            routes.MapRoute("CompanyReportPurchase", "Company/Report/Purchase",
                new { controller = "CompanyReportPurchase", action = "Index" });

            routes.MapRoute("CompanyReportPurchaseData", "Company/Report/Purchase/Data/{PageIndex}",
                new { controller = "CompanyReportPurchase", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportPurchaseExcel", "Company/Report/Purchase/Excel",
                new { controller = "CompanyReportPurchase", action = "Excel" });

            routes.MapRoute("CompanyReportOrder", "Company/Report/Order",
                new { controller = "CompanyReportOrder", action = "Index" });

            routes.MapRoute("CompanyReportOrderData", "Company/Report/Order/Data/{PageIndex}",
                new { controller = "CompanyReportOrder", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportOrderExcel", "Company/Report/Order/Excel",
                new { controller = "CompanyReportOrder", action = "Excel" });

            routes.MapRoute("CompanyReportStuff", "Company/Report/Stuff",
                new { controller = "CompanyReportStuff", action = "Index" });

            routes.MapRoute("CompanyReportStuffData", "Company/Report/Stuff/Data/{PageIndex}",
                new { controller = "CompanyReportStuff", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportStuffExcel", "Company/Report/Stuff/Excel",
                new { controller = "CompanyReportStuff", action = "Excel" });

            routes.MapRoute("CompanyReportAccount", "Company/Report/Account",
                new { controller = "CompanyReportAccount", action = "Index" });

            routes.MapRoute("CompanyReportAccountData", "Company/Report/Account/Data/{PageIndex}",
                new { controller = "CompanyReportAccount", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportAccountExcel", "Company/Report/Account/Excel",
                new { controller = "CompanyReportAccount", action = "Excel" });

            // PaymentDue follows the standard pattern, with paged Data and a bare Excel URL.
            routes.MapRoute("CompanyReportPaymentDue", "Company/Report/PaymentDue",
                new { controller = "CompanyReportPaymentDue", action = "Index" });

            routes.MapRoute("CompanyReportPaymentDueData", "Company/Report/PaymentDue/Data/{PageIndex}",
                new { controller = "CompanyReportPaymentDue", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportPaymentDueExcel", "Company/Report/PaymentDue/Excel",
                new { controller = "CompanyReportPaymentDue", action = "Excel" });


            // Honesty keeps the same three routes: an Index page, Data with an optional page
            // number, and an Excel export.
            routes.MapRoute("CompanyReportHonesty", "Company/Report/Honesty",
                new { controller = "CompanyReportHonesty", action = "Index" });

            routes.MapRoute("CompanyReportHonestyData", "Company/Report/Honesty/Data/{PageIndex}",
                new { controller = "CompanyReportHonesty", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportHonestyExcel", "Company/Report/Honesty/Excel",
                new { controller = "CompanyReportHonesty", action = "Excel" });


            // The accounting reports nest one segment deeper under Company/Report/Accounting. The
            // controller name joins those segments, so Accounting/Book maps to
            // CompanyReportAccountingBook. Renaming one side without the other breaks that
            // mapping.
            routes.MapRoute("CompanyReportAccountingBook", "Company/Report/Accounting/Book",
                new { controller = "CompanyReportAccountingBook", action = "Index" });

            // With the extra segment, a full paged URL has six segments. For example,
            // Company/Report/Accounting/Book/Data/4 gives PageIndex = "4" to the AccountingBook
            // controller's Data action.
            routes.MapRoute("CompanyReportAccountingBookData", "Company/Report/Accounting/Book/Data/{PageIndex}",
                new { controller = "CompanyReportAccountingBook", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportAccountingBookExcel", "Company/Report/Accounting/Book/Excel",
                new { controller = "CompanyReportAccountingBook", action = "Excel" });

            // The Remain, Balance and Floating accounting reports repeat the nested layout. Each
            // has its own controller and three routes.
            routes.MapRoute("CompanyReportAccountingRemain", "Company/Report/Accounting/Remain",
                new { controller = "CompanyReportAccountingRemain", action = "Index" });

            routes.MapRoute("CompanyReportAccountingRemainData", "Company/Report/Accounting/Remain/Data/{PageIndex}",
                new { controller = "CompanyReportAccountingRemain", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportAccountingRemainExcel", "Company/Report/Accounting/Remain/Excel",
                new { controller = "CompanyReportAccountingRemain", action = "Excel" });

            routes.MapRoute("CompanyReportAccountingBalance", "Company/Report/Accounting/Balance",
                new { controller = "CompanyReportAccountingBalance", action = "Index" });

            routes.MapRoute("CompanyReportAccountingBalanceData", "Company/Report/Accounting/Balance/Data/{PageIndex}",
                new { controller = "CompanyReportAccountingBalance", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportAccountingBalanceExcel", "Company/Report/Accounting/Balance/Excel",
                new { controller = "CompanyReportAccountingBalance", action = "Excel" });

            routes.MapRoute("CompanyReportAccountingFloating", "Company/Report/Accounting/Floating",
                new { controller = "CompanyReportAccountingFloating", action = "Index" });

            routes.MapRoute("CompanyReportAccountingFloatingData", "Company/Report/Accounting/Floating/Data/{PageIndex}",
                new { controller = "CompanyReportAccountingFloating", action = "Data", PageIndex = UrlParameter.Optional });

            routes.MapRoute("CompanyReportAccountingFloatingExcel", "Company/Report/Accounting/Floating/Excel",
                new { controller = "CompanyReportAccountingFloating", action = "Excel" });

            // EnterExitApp is the last report added, so it is tried last among these routes,
            // though its literal segments keep it from overlapping any of them.
            routes.MapRoute("CompanyReportEnterExitApp", "Company/Report/EnterExitApp",
                new { controller = "CompanyReportEnterExitApp", action = "Index" });

            routes.MapRoute("CompanyReportEnterExitAppData", "Company/Report/EnterExitApp/Data/{PageIndex}",
                new { controller = "CompanyReportEnterExitApp", action = "Data", PageIndex = UrlParameter.Optional });

            // This final Excel route ends the method. Any report added later needs its own unique
            // name, or the collection will reject it when it is added.
            routes.MapRoute("CompanyReportEnterExitAppExcel", "Company/Report/EnterExitApp/Excel",
                new { controller = "CompanyReportEnterExitApp", action = "Excel" });
        }
    }
}
