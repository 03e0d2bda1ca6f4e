/*
 * Registers the URL patterns for the branch report pages into the route table passed in, with one
 * named route per MapRoute call. Each report sits under the literal prefix Branch/Report/,
 * followed by its own segment, or by Accounting/ and one more segment. Each report maps to a fixed
 * controller with actions such as Index, Data and Excel, and some reports also get Sms, Message or
 * Tag. No pattern has a {controller} or {action} placeholder, so the controller and action always
 * come from the defaults, and only a trailing PageIndex or id segment varies. Routes are tried in
 * the order they were added, so where this method is called relative to other registrations
 * decides which pattern wins when two could match.
 */
using System.Web.Routing;
using System.Web.Mvc;
using System;

namespace Solmedex
{
     public partial class RouteConfig
     {
          /// <summary>
          /// Adds every route below to the caller's collection and keeps no state of its own.
          /// RouteCollection rejects a route name it already holds with an ArgumentException, so
          /// calling this twice on the same collection fails on the first name.
          /// </summary>
          public static void RegisterBranchReportRoutes(RouteCollection routes)
          {
               // A request for Branch/Report/Student matches only this exact three-segment path,
               // compared case-insensitively as routing does for literals, and runs Index on
               // BranchReportStudent. A query string such as ?from=1 plays no part in the match.
               routes.MapRoute(
                         name: "BranchReportStudent",
                         url: "Branch/Report/Student",
                         defaults: new
                         {
                              controller = "BranchReportStudent",
                              action = "Index"
                         }
               );

               // Branch/Report/Student/Data/4 yields PageIndex "4". Branch/Report/Student/Data
               // alone also matches, because PageIndex is optional and then carries no value.
               // There is no constraint, so Data/abc matches too, and turning the text into a
               // number is left to the action's binding.
               routes.MapRoute(
                         name: "BranchReportStudentData",
                         url: "Branch/Report/Student/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportStudent",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // The pattern has no placeholder, so Branch/Report/Student/Excel/2 does not match
               // here and falls through to later routes. Any filter values for the export can only
               // arrive as query string or form data.
               routes.MapRoute(
                         name: "BranchReportStudentExcel",
                         url: "Branch/Report/Student/Excel",
                         defaults: new
                         {
                              controller = "BranchReportStudent",
                              action = "Excel"
                         }
               );

               // With id optional, both Branch/Report/Student/Sms and Branch/Report/Student/Sms/17
               // reach the Sms action. In the second case id holds the string "17"; in the first
               // the route supplies none.
               routes.MapRoute(
                         name: "BranchReportStudentSms",
                         url: "Branch/Report/Student/Sms/{id}",
                         defaults: new
                         {
                              controller = "BranchReportStudent",
                              action = "Sms",
                              id = UrlParameter.Optional
                         });

               // Same shape as the Sms route but dispatches to Message. The two differ only in one
               // literal segment, so a request path can match at most one of them.
               routes.MapRoute(
                         name: "BranchReportStudentMessage",
                         url: "Branch/Report/Student/Message/{id}",
                         defaults: new
                         {
                              controller = "BranchReportStudent",
                              action = "Message",
                              id = UrlParameter.Optional
                         });

               // The Teacher literal differs from Student in the third segment, so none of the
               // student routes added earlier can capture these URLs even though they are tried
               // first.
               routes.MapRoute(
                         name: "BranchReportTeacher",
                         url: "Branch/Report/Teacher",
                         defaults: new
                         {
                              controller = "BranchReportTeacher",
                              action = "Index"
                         }
               );

               // Generating a URL for this route by name with PageIndex = 2 gives
               // Branch/Report/Teacher/Data/2. Leaving PageIndex out gives
               // Branch/Report/Teacher/Data, because an optional trailing segment with no value is
               // dropped.
               routes.MapRoute(
                         name: "BranchReportTeacherData",
                         url: "Branch/Report/Teacher/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportTeacher",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Generating this route with an extra value such as PageIndex = 2 appends it as a
               // query string (Excel?PageIndex=2), since the pattern has no segment to hold it.
               routes.MapRoute(
                         name: "BranchReportTeacherExcel",
                         url: "Branch/Report/Teacher/Excel",
                         defaults: new
                         {
                              controller = "BranchReportTeacher",
                              action = "Excel"
                         }
               );

               // The optional id lets a single route serve both a bare Sms request and one that
               // names a target in the last segment. Branch/Report/Teacher/Sms/8 gives id "8".
               routes.MapRoute(
                         name: "BranchReportTeacherSms",
                         url: "Branch/Report/Teacher/Sms/{id}",
                         defaults: new
                         {
                              controller = "BranchReportTeacher",
                              action = "Sms",
                              id = UrlParameter.Optional
                         });

               // Added after the Sms route, but because the fourth segments are different
               // literals, swapping the two registrations would not change which one a request
               // matches.
               routes.MapRoute(
                         name: "BranchReportTeacherMessage",
                         url: "Branch/Report/Teacher/Message/{id}",
                         defaults: new
                         {
                              controller = "BranchReportTeacher",
                              action = "Message",
                              id = UrlParameter.Optional
                         });

               // Registration report landing page. It is the only report in this method that also
               // has a Tag action.
               routes.MapRoute(
                         name: "BranchReportRegistration",
                         url: "Branch/Report/Registration",
                         defaults: new
                         {
                              controller = "BranchReportRegistration",
                              action = "Index"
                         }
               );

               // Branch/Report/Registration/Data/1 resolves to controller
               // BranchReportRegistration, action Data and PageIndex "1". By MVC convention the
               // controller value is looked up as a class named
               // BranchReportRegistrationController.
               routes.MapRoute(
                         name: "BranchReportRegistrationData",
                         url: "Branch/Report/Registration/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportRegistration",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Fixed five-segment pattern; adding a trailing segment to the URL makes this route
               // miss. Any export options can only travel outside the path.
               routes.MapRoute(
                         name: "BranchReportRegistrationExcel",
                         url: "Branch/Report/Registration/Excel",
                         defaults: new
                         {
                              controller = "BranchReportRegistration",
                              action = "Excel"
                         }
               );

               // Branch/Report/Registration/Tag/9 runs Tag with id "9". Without the last segment
               // the route still matches, but it supplies no id, so the action gets no value for
               // it from the URL.
               routes.MapRoute(
                         name: "BranchReportRegistrationTag",
                         url: "Branch/Report/Registration/Tag/{id}",
                         defaults: new
                         {
                              controller = "BranchReportRegistration",
                              action = "Tag",
                              id = UrlParameter.Optional
                         });

               // Optional id again: a request that ends at Sms and one that ends at Sms/{value}
               // both land on the same action of the registration controller.
               routes.MapRoute(
                         name: "BranchReportRegistrationSms",
                         url: "Branch/Report/Registration/Sms/{id}",
                         defaults: new
                         {
                              controller = "BranchReportRegistration",
                              action = "Sms",
                              id = UrlParameter.Optional
                         });

               // Message for the registration report. The route name is only an outbound lookup
               // key, and every name must stay unique across the whole route collection.
               routes.MapRoute(
                         name: "BranchReportRegistrationMessage",
                         url: "Branch/Report/Registration/Message/{id}",
                         defaults: new
                         {
                              controller = "BranchReportRegistration",
                              action = "Message",
                              id = UrlParameter.Optional
                         });

               // RegistrationFinancial is one segment, not Registration followed by Financial. So
               // Branch/Report/Registration/Financial matches neither this route nor the
               // registration ones above.
               routes.MapRoute(
                         name: "BranchReportRegistrationFinancial",
                         url: "Branch/Report/RegistrationFinancial",
                         defaults: new
                         {
                              controller = "BranchReportRegistrationFinancial",
                              action = "Index"
                         }
               );

               // Branch/Report/RegistrationFinancial/Data/0 gives PageIndex "0". The route does
               // not check range or sign, so "-1" would match as well.
               routes.MapRoute(
                         name: "BranchReportRegistrationFinancialData",
                         url: "Branch/Report/RegistrationFinancial/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportRegistrationFinancial",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Export route for the registration-financial report. Like the other Excel routes
               // without a placeholder, it matches only the exact five-segment path.
               routes.MapRoute(
                         name: "BranchReportRegistrationFinancialExcel",
                         url: "Branch/Report/RegistrationFinancial/Excel",
                         defaults: new
                         {
                              controller = "BranchReportRegistrationFinancial",
                              action = "Excel"
                         }
               );

               // Sms for the registration-financial report. The id is optional, so it also matches
               // when the URL stops at Sms.
               routes.MapRoute(
                         name: "BranchReportRegistrationFinancialSms",
                         url: "Branch/Report/RegistrationFinancial/Sms/{id}",
                         defaults: new
                         {
                              controller = "BranchReportRegistrationFinancial",
                              action = "Sms",
                              id = UrlParameter.Optional
                         });

               // Message route for the same controller. A request with two extra segments, such as
               // Message/5/6, matches nothing here.
               routes.MapRoute(
                         name: "BranchReportRegistrationFinancialMessage",
                         url: "Branch/Report/RegistrationFinancial/Message/{id}",
                         defaults: new
                         {
                              controller = "BranchReportRegistrationFinancial",
                              action = "Message",
                              id = UrlParameter.Optional
                         });

               // The Financial report registers only Index, Data and Excel.
               // Branch/Report/Financial/Sms finds no match among these routes and is left to
               // whatever is registered after them.
               routes.MapRoute(
                         name: "BranchReportFinancial",
                         url: "Branch/Report/Financial",
                         defaults: new
                         {
                              controller = "BranchReportFinancial",
                              action = "Index"
                         }
               );

               // Paged data for the financial report. Branch/Report/Financial/Data/7 gives
               // PageIndex "7"; omitting it leaves PageIndex without a value.
               routes.MapRoute(
                         name: "BranchReportFinancialData",
                         url: "Branch/Report/Financial/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportFinancial",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Financial Excel export. No optional value is declared, so generating this URL by
               // name needs no route values beyond the name.
               routes.MapRoute(
                         name: "BranchReportFinancialExcel",
                         url: "Branch/Report/Financial/Excel",
                         defaults: new
                         {
                              controller = "BranchReportFinancial",
                              action = "Excel"
                         }
               );

               // Attendance report landing page, reached only by the exact path
               // Branch/Report/Attendance.
               routes.MapRoute(
                         name: "BranchReportAttendance",
                         url: "Branch/Report/Attendance",
                         defaults: new
                         {
                              controller = "BranchReportAttendance",
                              action = "Index"
                         }
               );

               // Branch/Report/Attendance/Data/2 sends PageIndex "2" to Data. The value reaches
               // the controller as text from the URL, and any conversion happens in binding.
               routes.MapRoute(
                         name: "BranchReportAttendanceData",
                         url: "Branch/Report/Attendance/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportAttendance",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Attendance export, on a fixed path with no parameters.
               routes.MapRoute(
                         name: "BranchReportAttendanceExcel",
                         url: "Branch/Report/Attendance/Excel",
                         defaults: new
                         {
                              controller = "BranchReportAttendance",
                              action = "Excel"
                         }
               );

               // Sms for attendance. Branch/Report/Attendance/Sms/31 gives id "31".
               routes.MapRoute(
                         name: "BranchReportAttendanceSms",
                         url: "Branch/Report/Attendance/Sms/{id}",
                         defaults: new
                         {
                              controller = "BranchReportAttendance",
                              action = "Sms",
                              id = UrlParameter.Optional
                         });

               // Message for attendance, with the same optional-id handling as the Sms route just
               // above.
               routes.MapRoute(
                         name: "BranchReportAttendanceMessage",
                         url: "Branch/Report/Attendance/Message/{id}",
                         defaults: new
                         {
                              controller = "BranchReportAttendance",
                              action = "Message",
                              id = UrlParameter.Optional
                         });

               // WaitingList is its own literal segment, separate from WaitingListFinancial below.
               // Partial segment matches never happen in routing, so the two never collide.
               routes.MapRoute(
                         name: "BranchReportWaitingList",
                         url: "Branch/Report/WaitingList",
                         defaults: new
                         {
                              controller = "BranchReportWaitingList",
                              action = "Index"
                         }
               );

               // Branch/Report/WaitingList/Data/5 gives PageIndex "5";
               // Branch/Report/WaitingList/Data on its own leaves it empty.
               routes.MapRoute(
                         name: "BranchReportWaitingListData",
                         url: "Branch/Report/WaitingList/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportWaitingList",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Waiting list export; a path longer than these five segments misses this route.
               routes.MapRoute(
                         name: "BranchReportWaitingListExcel",
                         url: "Branch/Report/WaitingList/Excel",
                         defaults: new
                         {
                              controller = "BranchReportWaitingList",
                              action = "Excel"
                         }
               );

               // The Sms action for the waiting list accepts an optional trailing id.
               routes.MapRoute(
                         name: "BranchReportWaitingListSms",
                         url: "Branch/Report/WaitingList/Sms/{id}",
                         defaults: new
                         {
                              controller = "BranchReportWaitingList",
                              action = "Sms",
                              id = UrlParameter.Optional
                         });

               // Message for the waiting list, with the same id handling.
               routes.MapRoute(
                         name: "BranchReportWaitingListMessage",
                         url: "Branch/Report/WaitingList/Message/{id}",
                         defaults: new
                         {
                              controller = "BranchReportWaitingList",
                              action = "Message",
                              id = UrlParameter.Optional
                         });

               // The financial view of the waiting list has its own controller, so its actions are
               // distinct from BranchReportWaitingList even though the URLs share a prefix of
               // text.
               routes.MapRoute(
                         name: "BranchReportWaitingListFinancial",
                         url: "Branch/Report/WaitingListFinancial",
                         defaults: new
                         {
                              controller = "BranchReportWaitingListFinancial",
                              action = "Index"
                         }
               );

               // Branch/Report/WaitingListFinancial/Data/3 gives PageIndex "3".
               routes.MapRoute(
                         name: "BranchReportWaitingListFinancialData",
                         url: "Branch/Report/WaitingListFinancial/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportWaitingListFinancial",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Fixed export path for the waiting-list financial report.
               routes.MapRoute(
                         name: "BranchReportWaitingListFinancialExcel",
                         url: "Branch/Report/WaitingListFinancial/Excel",
                         defaults: new
                         {
                              controller = "BranchReportWaitingListFinancial",
                              action = "Excel"
                         }
               );

               // Sms with optional id for the waiting-list financial report.
               routes.MapRoute(
                         name: "BranchReportWaitingListFinancialSms",
                         url: "Branch/Report/WaitingListFinancial/Sms/{id}",
                         defaults: new
                         {
                              controller = "BranchReportWaitingListFinancial",
                              action = "Sms",
                              id = UrlParameter.Optional
                         });

               // Message with optional id for the waiting-list financial report.
               routes.MapRoute(
                         name: "BranchReportWaitingListFinancialMessage",
                         url: "Branch/Report/WaitingListFinancial/Message/{id}",
                         defaults: new
                         {
                              controller = "BranchReportWaitingListFinancial",
                              action = "Message",
                              id = UrlParameter.Optional
                         });

               // FreeExam report landing page.
               routes.MapRoute(
                         name: "BranchReportFreeExam",
                         url: "Branch/Report/FreeExam",
                         defaults: new
                         {
                              controller = "BranchReportFreeExam",
                              action = "Index"
                         }
               );

               // Branch/Report/FreeExam/Data/10 gives PageIndex "10". With no constraint, an empty
               // or textual value still reaches Data.
               routes.MapRoute(
                         name: "BranchReportFreeExamData",
                         url: "Branch/Report/FreeExam/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportFreeExam",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // FreeExam export on a fixed path.
               routes.MapRoute(
                         name: "BranchReportFreeExamExcel",
                         url: "Branch/Report/FreeExam/Excel",
                         defaults: new
                         {
                              controller = "BranchReportFreeExam",
                              action = "Excel"
                         }
               );

               // Sms for the free exam report. Both the bare path and the path with one trailing
               // value match.
               routes.MapRoute(
                         name: "BranchReportFreeExamSms",
                         url: "Branch/Report/FreeExam/Sms/{id}",
                         defaults: new
                         {
                              controller = "BranchReportFreeExam",
                              action = "Sms",
                              id = UrlParameter.Optional
                         });

               // Message for the free exam report, with the same optional-id handling.
               routes.MapRoute(
                         name: "BranchReportFreeExamMessage",
                         url: "Branch/Report/FreeExam/Message/{id}",
                         defaults: new
                         {
                              controller = "BranchReportFreeExam",
                              action = "Message",
                              id = UrlParameter.Optional
                         });

               // FinancialStatus differs from most reports here: its Data and Excel routes take
               // the trailing value as id rather than PageIndex, and it has no Sms or Message
               // route.
               routes.MapRoute(
                         name: "BranchReportFinancialStatus",
                         url: "Branch/Report/FinancialStatus",
                         defaults: new
                         {
                              controller = "BranchReportFinancialStatus",
                              action = "Index"
                         }
               );

               // Branch/Report/FinancialStatus/Data/12 puts "12" into id. Generating this route by
               // name with PageIndex = 12 would instead give Data?PageIndex=12, because only id
               // has a segment here.
               routes.MapRoute(
                         name: "BranchReportFinancialStatusData",
                         url: "Branch/Report/FinancialStatus/Data/{id}",
                         defaults: new
                         {
                              controller = "BranchReportFinancialStatus",
                              action = "Data",
                              id = UrlParameter.Optional
                         }
               );

               // Unlike the Excel routes of the paged reports, this one accepts an optional id
               // segment, so both Branch/Report/FinancialStatus/Excel and .../Excel/12 match.
               routes.MapRoute(
                         name: "BranchReportFinancialStatusExcel",
                         url: "Branch/Report/FinancialStatus/Excel/{id}",
                         defaults: new
                         {
                              controller = "BranchReportFinancialStatus",
                              action = "Excel",
                              id = UrlParameter.Optional
                         }
               );

               // Summary view of the financial status report. Its one-segment name keeps it apart
               // from FinancialStatus, so neither set of routes captures the other's URLs.
               routes.MapRoute(
                         name: "BranchReportFinancialStatusSummary",
                         url: "Branch/Report/FinancialStatusSummary",
                         defaults: new
                         {
                              controller = "BranchReportFinancialStatusSummary",
                              action = "Index"
                         }
               );

               // As with FinancialStatus, the trailing value is named id.
               // Branch/Report/FinancialStatusSummary/Data/4 gives id "4".
               routes.MapRoute(
                         name: "BranchReportFinancialStatusSummaryData",
                         url: "Branch/Report/FinancialStatusSummary/Data/{id}",
                         defaults: new
                         {
                              controller = "BranchReportFinancialStatusSummary",
                              action = "Data",
                              id = UrlParameter.Optional
                         }
               );

               // Excel with an optional id: the export can be requested with or without a trailing
               // value.
               routes.MapRoute(
                         name: "BranchReportFinancialStatusSummaryExcel",
                         url: "Branch/Report/FinancialStatusSummary/Excel/{id}",
                         defaults: new
                         {
                              controller = "BranchReportFinancialStatusSummary",
                              action = "Excel",
                              id = UrlParameter.Optional
                         }
               );

               // Sms for the summary report. This report combines id-based Data and Excel routes
               // with Sms and Message routes.
               routes.MapRoute(
                         name: "BranchReportFinancialStatusSummarySms",
                         url: "Branch/Report/FinancialStatusSummary/Sms/{id}",
                         defaults: new
                         {
                              controller = "BranchReportFinancialStatusSummary",
                              action = "Sms",
                              id = UrlParameter.Optional
                         });

               // Message route with optional id for the summary report.
               routes.MapRoute(
                         name: "BranchReportFinancialStatusSummaryMessage",
                         url: "Branch/Report/FinancialStatusSummary/Message/{id}",
                         defaults: new
                         {
                              controller = "BranchReportFinancialStatusSummary",
                              action = "Message",
                              id = UrlParameter.Optional
                         });

               // Class report landing page. Its routes cover only Index, Data and Excel.
               routes.MapRoute(
                         name: "BranchReportClass",
                         url: "Branch/Report/Class",
                         defaults: new
                         {
                              controller = "BranchReportClass",
                              action = "Index"
                         }
               );

               // Branch/Report/Class/Data/6 gives PageIndex "6". ClassFinancial and ClassSession
               // are different literals, so their URLs never land here.
               routes.MapRoute(
                         name: "BranchReportClassData",
                         url: "Branch/Report/Class/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportClass",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Fixed export path for the class report.
               routes.MapRoute(
                         name: "BranchReportClassExcel",
                         url: "Branch/Report/Class/Excel",
                         defaults: new
                         {
                              controller = "BranchReportClass",
                              action = "Excel"
                         }
               );

               // ClassFinancial has its own controller and registers only Index, Data and Excel.
               routes.MapRoute(
                         name: "BranchReportClassFinancial",
                         url: "Branch/Report/ClassFinancial",
                         defaults: new
                         {
                              controller = "BranchReportClassFinancial",
                              action = "Index"
                         }
               );

               // Branch/Report/ClassFinancial/Data/1 gives PageIndex "1"; without the last segment
               // PageIndex has no value.
               routes.MapRoute(
                         name: "BranchReportClassFinancialData",
                         url: "Branch/Report/ClassFinancial/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportClassFinancial",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Export for the class financial report; an extra trailing segment makes the route
               // miss.
               routes.MapRoute(
                         name: "BranchReportClassFinancialExcel",
                         url: "Branch/Report/ClassFinancial/Excel",
                         defaults: new
                         {
                              controller = "BranchReportClassFinancial",
                              action = "Excel"
                         }
               );

               // CourseFinancial report landing page, matched only by this exact path.
               routes.MapRoute(
                         name: "BranchReportCourseFinancial",
                         url: "Branch/Report/CourseFinancial",
                         defaults: new
                         {
                              controller = "BranchReportCourseFinancial",
                              action = "Index"
                         }
               );

               // Paged data for course finances. The PageIndex segment is optional and
               // unconstrained.
               routes.MapRoute(
                         name: "BranchReportCourseFinancialData",
                         url: "Branch/Report/CourseFinancial/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportCourseFinancial",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Export for the course financial report.
               routes.MapRoute(
                         name: "BranchReportCourseFinancialExcel",
                         url: "Branch/Report/CourseFinancial/Excel",
                         defaults: new
                         {
                              controller = "BranchReportCourseFinancial",
                              action = "Excel"
                         }
               );

               // CourseStatistics report landing page.
               routes.MapRoute(
                         name: "BranchReportCourseStatistics",
                         url: "Branch/Report/CourseStatistics",
                         defaults: new
                         {
                              controller = "BranchReportCourseStatistics",
                              action = "Index"
                         }
               );

               // Branch/Report/CourseStatistics/Data/2 gives PageIndex "2".
               routes.MapRoute(
                         name: "BranchReportCourseStatisticsData",
                         url: "Branch/Report/CourseStatistics/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportCourseStatistics",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // CourseStatistics export on a fixed five-segment path.
               routes.MapRoute(
                         name: "BranchReportCourseStatisticsExcel",
                         url: "Branch/Report/CourseStatistics/Excel",
                         defaults: new
                         {
                              controller = "BranchReportCourseStatistics",
                              action = "Excel"
                         }
               );

               // Score report landing page. Score and FinalScore are separate whole segments, so
               // this never matches a FinalScore URL.
               routes.MapRoute(
                         name: "BranchReportScore",
                         url: "Branch/Report/Score",
                         defaults: new
                         {
                              controller = "BranchReportScore",
                              action = "Index"
                         }
               );

               // Branch/Report/Score/Data/9 gives PageIndex "9".
               routes.MapRoute(
                         name: "BranchReportScoreData",
                         url: "Branch/Report/Score/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportScore",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Score export; only the exact path matches.
               routes.MapRoute(
                         name: "BranchReportScoreExcel",
                         url: "Branch/Report/Score/Excel",
                         defaults: new
                         {
                              controller = "BranchReportScore",
                              action = "Excel"
                         }
               );

               // FinalScore report landing page with its own controller.
               routes.MapRoute(
                         name: "BranchReportFinalScore",
                         url: "Branch/Report/FinalScore",
                         defaults: new
                         {
                              controller = "BranchReportFinalScore",
                              action = "Index"
                         }
               );

               // Paged data for final scores. Omitting the page segment still matches, with
               // PageIndex empty.
               routes.MapRoute(
                         name: "BranchReportFinalScoreData",
                         url: "Branch/Report/FinalScore/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportFinalScore",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // FinalScore export on a fixed path.
               routes.MapRoute(
                         name: "BranchReportFinalScoreExcel",
                         url: "Branch/Report/FinalScore/Excel",
                         defaults: new
                         {
                              controller = "BranchReportFinalScore",
                              action = "Excel"
                         }
               );

               // The Fall report's Sms and Message routes have no id placeholder, unlike those of
               // the other reports.
               routes.MapRoute(
                         name: "BranchReportFall",
                         url: "Branch/Report/Fall",
                         defaults: new
                         {
                              controller = "BranchReportFall",
                              action = "Index"
                         }
               );

               // Branch/Report/Fall/Data/3 gives PageIndex "3".
               routes.MapRoute(
                         name: "BranchReportFallData",
                         url: "Branch/Report/Fall/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportFall",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Branch/Report/Fall/Sms matches, but Branch/Report/Fall/Sms/5 does not, because
               // there is no {id}. Any selection for this action can only come from query string
               // or form data.
               routes.MapRoute(
                         name: "BranchReportFallSms",
                         url: "Branch/Report/Fall/Sms",
                         defaults: new
                         {
                              controller = "BranchReportFall",
                              action = "Sms"
                         });

               // Message route without a parameter, so the path must end exactly at Message for
               // this route to match.
               routes.MapRoute(
                         name: "BranchReportFallMessage",
                         url: "Branch/Report/Fall/Message",
                         defaults: new
                         {
                              controller = "BranchReportFall",
                              action = "Message"
                         });

               // Registered after Sms and Message for this report. The order among them has no
               // effect because their last segments are different literals.
               routes.MapRoute(
                         name: "BranchReportFallExcel",
                         url: "Branch/Report/Fall/Excel",
                         defaults: new
                         {
                              controller = "BranchReportFall",
                              action = "Excel"
                         }
               );

               // ClassSession report landing page.
               routes.MapRoute(
                         name: "BranchReportClassSession",
                         url: "Branch/Report/ClassSession",
                         defaults: new
                         {
                              controller = "BranchReportClassSession",
                              action = "Index"
                         }
               );

               // Branch/Report/ClassSession/Data/1 gives PageIndex "1".
               routes.MapRoute(
                         name: "BranchReportClassSessionData",
                         url: "Branch/Report/ClassSession/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportClassSession",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Export for the class session report.
               routes.MapRoute(
                         name: "BranchReportClassSessionExcel",
                         url: "Branch/Report/ClassSession/Excel",
                         defaults: new
                         {
                              controller = "BranchReportClassSession",
                              action = "Excel"
                         }
               );

               // Discount report landing page.
               routes.MapRoute(
                         name: "BranchReportDiscount",
                         url: "Branch/Report/Discount",
                         defaults: new
                         {
                              controller = "BranchReportDiscount",
                              action = "Index"
                         }
               );

               // Paged data for discounts, with an optional, unconstrained PageIndex.
               routes.MapRoute(
                         name: "BranchReportDiscountData",
                         url: "Branch/Report/Discount/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportDiscount",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Discount export on a fixed path.
               routes.MapRoute(
                         name: "BranchReportDiscountExcel",
                         url: "Branch/Report/Discount/Excel",
                         defaults: new
                         {
                              controller = "BranchReportDiscount",
                              action = "Excel"
                         }
               );

               // Sale report landing page.
               routes.MapRoute(
                         name: "BranchReportSale",
                         url: "Branch/Report/Sale",
                         defaults: new
                         {
                              controller = "BranchReportSale",
                              action = "Index"
                         }
               );

               // Branch/Report/Sale/Data/2 gives PageIndex "2"; the bare Data path leaves it
               // empty.
               routes.MapRoute(
                         name: "BranchReportSaleData",
                         url: "Branch/Report/Sale/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportSale",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Sale export; extra path segments make this route miss.
               routes.MapRoute(
                         name: "BranchReportSaleExcel",
                         url: "Branch/Report/Sale/Excel",
                         defaults: new
                         {
                              controller = "BranchReportSale",
                              action = "Excel"
                         }
               );

               // Purchase report landing page.
               routes.MapRoute(
                         name: "BranchReportPurchase",
                         url: "Branch/Report/Purchase",
                         defaults: new
                         {
                              controller = "BranchReportPurchase",
                              action = "Index"
                         }
               );

               // Paged purchase data. Generating the URL by name with PageIndex = 5 gives
               // Branch/Report/Purchase/Data/5.
               routes.MapRoute(
                         name: "BranchReportPurchaseData",
                         url: "Branch/Report/Purchase/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportPurchase",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Purchase export on a fixed path.
               routes.MapRoute(
                         name: "BranchReportPurchaseExcel",
                         url: "Branch/Report/Purchase/Excel",
                         defaults: new
                         {
                              controller = "BranchReportPurchase",
                              action = "Excel"
                         }
               );

               // Order report landing page.
               routes.MapRoute(
                         name: "BranchReportOrder",
                         url: "Branch/Report/Order",
                         defaults: new
                         {
                              controller = "BranchReportOrder",
                              action = "Index"
                         }
               );

               // Branch/Report/Order/Data/8 gives PageIndex "8".
               routes.MapRoute(
                         name: "BranchReportOrderData",
                         url: "Branch/Report/Order/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportOrder",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Order export; only the exact five-segment path matches.
               routes.MapRoute(
                         name: "BranchReportOrderExcel",
                         url: "Branch/Report/Order/Excel",
                         defaults: new
                         {
                              controller = "BranchReportOrder",
                              action = "Excel"
                         }
               );

               // Stuff report landing page, using the segment name exactly as it stands.
               routes.MapRoute(
                         name: "BranchReportStuff",
                         url: "Branch/Report/Stuff",
                         defaults: new
                         {
                              controller = "BranchReportStuff",
                              action = "Index"
                         }
               );

               // Paged data for the Stuff report, with an optional PageIndex.
               routes.MapRoute(
                         name: "BranchReportStuffData",
                         url: "Branch/Report/Stuff/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportStuff",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Export for the Stuff report.
               routes.MapRoute(
                         name: "BranchReportStuffExcel",
                         url: "Branch/Report/Stuff/Excel",
                         defaults: new
                         {
                              controller = "BranchReportStuff",
                              action = "Excel"
                         }
               );

               // Account report landing page. Its URL is Branch/Report/Account, which differs from
               // the Accounting/... paths further down.
               routes.MapRoute(
                         name: "BranchReportAccount",
                         url: "Branch/Report/Account",
                         defaults: new
                         {
                              controller = "BranchReportAccount",
                              action = "Index"
                         }
               );

               // Branch/Report/Account/Data/1 gives PageIndex "1".
               routes.MapRoute(
                         name: "BranchReportAccountData",
                         url: "Branch/Report/Account/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportAccount",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Account export on a fixed path.
               routes.MapRoute(
                         name: "BranchReportAccountExcel",
                         url: "Branch/Report/Account/Excel",
                         defaults: new
                         {
                              controller = "BranchReportAccount",
                              action = "Excel"
                         }
               );

               // PaymentDue report landing page. This report gets the full set of Index, Data,
               // Excel, Sms and Message routes.
               routes.MapRoute(
                         name: "BranchReportPaymentDue",
                         url: "Branch/Report/PaymentDue",
                         defaults: new
                         {
                              controller = "BranchReportPaymentDue",
                              action = "Index"
                         }
               );

               // Branch/Report/PaymentDue/Data/2 gives PageIndex "2".
               routes.MapRoute(
                         name: "BranchReportPaymentDueData",
                         url: "Branch/Report/PaymentDue/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportPaymentDue",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Export for payments due; no trailing value is accepted in the path.
               routes.MapRoute(
                         name: "BranchReportPaymentDueExcel",
                         url: "Branch/Report/PaymentDue/Excel",
                         defaults: new
                         {
                              controller = "BranchReportPaymentDue",
                              action = "Excel"
                         }
               );

               // Sms with optional id for payments due. Branch/Report/PaymentDue/Sms/40 gives id
               // "40".
               routes.MapRoute(
                         name: "BranchReportPaymentDueSms",
                         url: "Branch/Report/PaymentDue/Sms/{id}",
                         defaults: new
                         {
                              controller = "BranchReportPaymentDue",
                              action = "Sms",
                              id = UrlParameter.Optional
                         });

               // Message with optional id for payments due.
               routes.MapRoute(
                         name: "BranchReportPaymentDueMessage",
                         url: "Branch/Report/PaymentDue/Message/{id}",
                         defaults: new
                         {
                              controller = "BranchReportPaymentDue",
                              action = "Message",
                              id = UrlParameter.Optional
                         });

               // Honesty report landing page, using the segment name exactly as it stands.
               routes.MapRoute(
                         name: "BranchReportHonesty",
                         url: "Branch/Report/Honesty",
                         defaults: new
                         {
                              controller = "BranchReportHonesty",
                              action = "Index"
                         }
               );

               // Paged data for the Honesty report.
               routes.MapRoute(
                         name: "BranchReportHonestyData",
                         url: "Branch/Report/Honesty/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportHonesty",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Export for the Honesty report.
               routes.MapRoute(
                         name: "BranchReportHonestyExcel",
                         url: "Branch/Report/Honesty/Excel",
                         defaults: new
                         {
                              controller = "BranchReportHonesty",
                              action = "Excel"
                         }
               );

               // Sms for the Honesty report, with the id optional.
               routes.MapRoute(
                         name: "BranchReportHonestySms",
                         url: "Branch/Report/Honesty/Sms/{id}",
                         defaults: new
                         {
                              controller = "BranchReportHonesty",
                              action = "Sms",
                              id = UrlParameter.Optional
                         });

               // Message for the Honesty report, with the same id handling.
               routes.MapRoute(
                         name: "BranchReportHonestyMessage",
                         url: "Branch/Report/Honesty/Message/{id}",
                         defaults: new
                         {
                              controller = "BranchReportHonesty",
                              action = "Message",
                              id = UrlParameter.Optional
                         });

               // Attachment report landing page.
               routes.MapRoute(
                         name: "BranchReportAttachment",
                         url: "Branch/Report/Attachment",
                         defaults: new
                         {
                              controller = "BranchReportAttachment",
                              action = "Index"
                         }
               );

               // Branch/Report/Attachment/Data/3 gives PageIndex "3".
               routes.MapRoute(
                         name: "BranchReportAttachmentData",
                         url: "Branch/Report/Attachment/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportAttachment",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Attachment export on a fixed path.
               routes.MapRoute(
                         name: "BranchReportAttachmentExcel",
                         url: "Branch/Report/Attachment/Excel",
                         defaults: new
                         {
                              controller = "BranchReportAttachment",
                              action = "Excel"
                         }
               );

               // Sms with optional id for the attachment report.
               routes.MapRoute(
                         name: "BranchReportAttachmentSms",
                         url: "Branch/Report/Attachment/Sms/{id}",
                         defaults: new
                         {
                              controller = "BranchReportAttachment",
                              action = "Sms",
                              id = UrlParameter.Optional
                         });

               // Message with optional id for the attachment report.
               routes.MapRoute(
                         name: "BranchReportAttachmentMessage",
                         url: "Branch/Report/Attachment/Message/{id}",
                         defaults: new
                         {
                              controller = "BranchReportAttachment",
                              action = "Message",
                              id = UrlParameter.Optional
                         });

               // The Accounting reports nest one level deeper, with four literal segments.
               // Branch/Report/Accounting by itself matches none of the routes in this method.
               routes.MapRoute(
                         name: "BranchReportAccountingBook",
                         url: "Branch/Report/Accounting/Book",
                         defaults: new
                         {
                              controller = "BranchReportAccountingBook",
                              action = "Index"
                         }
               );

               // Branch/Report/Accounting/Book/Data/3 has six segments and gives PageIndex "3".
               // Dropping the last segment still matches, with PageIndex empty.
               routes.MapRoute(
                         name: "BranchReportAccountingBookData",
                         url: "Branch/Report/Accounting/Book/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportAccountingBook",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Export for the accounting book on a fixed six-segment path.
               routes.MapRoute(
                         name: "BranchReportAccountingBookExcel",
                         url: "Branch/Report/Accounting/Book/Excel",
                         defaults: new
                         {
                              controller = "BranchReportAccountingBook",
                              action = "Excel"
                         }
               );

               // Remain is the second accounting report, with its own controller.
               routes.MapRoute(
                         name: "BranchReportAccountingRemain",
                         url: "Branch/Report/Accounting/Remain",
                         defaults: new
                         {
                              controller = "BranchReportAccountingRemain",
                              action = "Index"
                         }
               );

               // Paged data for the Remain report under the Accounting prefix.
               routes.MapRoute(
                         name: "BranchReportAccountingRemainData",
                         url: "Branch/Report/Accounting/Remain/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportAccountingRemain",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Export for the Remain report.
               routes.MapRoute(
                         name: "BranchReportAccountingRemainExcel",
                         url: "Branch/Report/Accounting/Remain/Excel",
                         defaults: new
                         {
                              controller = "BranchReportAccountingRemain",
                              action = "Excel"
                         }
               );

               // Balance accounting report landing page.
               routes.MapRoute(
                         name: "BranchReportAccountingBalance",
                         url: "Branch/Report/Accounting/Balance",
                         defaults: new
                         {
                              controller = "BranchReportAccountingBalance",
                              action = "Index"
                         }
               );

               // Branch/Report/Accounting/Balance/Data/2 gives PageIndex "2".
               routes.MapRoute(
                         name: "BranchReportAccountingBalanceData",
                         url: "Branch/Report/Accounting/Balance/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportAccountingBalance",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Export for the Balance report.
               routes.MapRoute(
                         name: "BranchReportAccountingBalanceExcel",
                         url: "Branch/Report/Accounting/Balance/Excel",
                         defaults: new
                         {
                              controller = "BranchReportAccountingBalance",
                              action = "Excel"
                         }
               );

               // Floating accounting report landing page.
               routes.MapRoute(
                         name: "BranchReportAccountingFloating",
                         url: "Branch/Report/Accounting/Floating",
                         defaults: new
                         {
                              controller = "BranchReportAccountingFloating",
                              action = "Index"
                         }
               );

               // Paged data for the Floating report, with an optional PageIndex.
               routes.MapRoute(
                         name: "BranchReportAccountingFloatingData",
                         url: "Branch/Report/Accounting/Floating/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportAccountingFloating",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Export for the Floating report on a fixed path.
               routes.MapRoute(
                         name: "BranchReportAccountingFloatingExcel",
                         url: "Branch/Report/Accounting/Floating/Excel",
                         defaults: new
                         {
                              controller = "BranchReportAccountingFloating",
                              action = "Excel"
                         }
               );

               // EnterExitApp report landing page, back at the single-segment Branch/Report/
               // level.
               routes.MapRoute(
                         name: "BranchReportEnterExitApp",
                         url: "Branch/Report/EnterExitApp",
                         defaults: new
                         {
                              controller = "BranchReportEnterExitApp",
                              action = "Index"
                         }
               );

               // Branch/Report/EnterExitApp/Data/1 gives PageIndex "1".
               routes.MapRoute(
                         name: "BranchReportEnterExitAppData",
                         url: "Branch/Report/EnterExitApp/Data/{PageIndex}",
                         defaults: new
                         {
                              controller = "BranchReportEnterExitApp",
                              action = "Data",
                              PageIndex = UrlParameter.Optional
                         }
               );

               // Last route added by this method. Any route a caller registers afterwards is tried
               // only when none of the patterns above match.
               routes.MapRoute(
                         name: "BranchReportEnterExitAppExcel",
                         url: "Branch/Report/EnterExitApp/Excel",
                         defaults: new
                         {
                              controller = "BranchReportEnterExitApp",
                              action = "Excel"
                         }
               );
          }
     }
}
