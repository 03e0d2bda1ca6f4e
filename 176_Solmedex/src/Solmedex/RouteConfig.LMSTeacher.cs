/*
 * Registers ASP.NET MVC URL patterns that send requests under Branch/Portal/OnlineClass,
 * Branch/Portal/BigBlueButton and Teacher to their controllers and actions. Both methods take the
 * application's RouteCollection and only append to it; neither returns a value or reads shared
 * state. Routing tests entries in the order they were added and stops at the first pattern that
 * fits. Within each group, every literal sub-path is therefore added before the shorter pattern
 * whose last segment is a bare parameter. The two methods can be called in either order relative
 * to each other, because their first literal segments differ, but both must run before any broader
 * pattern that would also fit these URLs.
 */
namespace Solmedex
{
    using System; 
    using System.Web.Mvc;
    using System.Web.Routing;

    public partial class RouteConfig
    {
        /// <summary>
        /// Adds the branch-portal online-class routes, all handled by BranchPortalOnlineClass. A
        /// route's name is its key in the collection, so calling this method twice on the same
        /// collection fails at the first duplicate name instead of adding a second copy.
        /// </summary>
        public static void RegisterLMSRoutes(RouteCollection routes)
        {
            // Each of these routes fixes controller and action through defaults and leaves only id
            // in the URL, as optional. So "Branch/Portal/OnlineClass/Time" and
            // "Branch/Portal/OnlineClass/Time/7" both reach Time, the second with id "7" in the
            // route values.
            routes.MapRoute(
                 name: "BranchPortalOnlineClassTime",
                 url: "Branch/Portal/OnlineClass/Time/{id}",
                 defaults: new { controller = "BranchPortalOnlineClass", action = "Time", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                 name: "BranchPortalOnlineClassSession",
                 url: "Branch/Portal/OnlineClass/Sessions/{id}",
                 defaults: new { controller = "BranchPortalOnlineClass", action = "Sessions", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                 name: "BranchPortalOnlineClassData",
                 url: "Branch/Portal/OnlineClass/Data/{id}",
                 defaults: new { controller = "BranchPortalOnlineClass", action = "Data", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                 name: "BranchPortalOnlineClassRoom",
                 url: "Branch/Portal/OnlineClass/ClassRoom/{id}",
                 defaults: new { controller = "BranchPortalOnlineClass", action = "ClassRoom", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                 name: "BranchPortalOnlineClassTeacher",
                 url: "Branch/Portal/OnlineClass/ClassTeacher/{id}",
                 defaults: new { controller = "BranchPortalOnlineClass", action = "ClassTeacher", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                 name: "BranchPortalOnlineClassRoomUser",
                 url: "Branch/Portal/OnlineClass/RoomUser/{id}",
                 defaults: new { controller = "BranchPortalOnlineClass", action = "RoomUser", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                 name: "BranchPortalOnlineClassDelete",
                 url: "Branch/Portal/OnlineClass/Delete/{id}",
                 defaults: new { controller = "BranchPortalOnlineClass", action = "Delete", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                 name: "BranchPortalOnlineClassDeleteFromRoom",
                 url: "Branch/Portal/OnlineClass/DeleteFromRoom/{id}",
                 defaults: new { controller = "BranchPortalOnlineClass", action = "DeleteFromRoom", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                 name: "BranchPortalOnlineClassRegister",
                 url: "Branch/Portal/OnlineClass/Register/{id}",
                 defaults: new { controller = "BranchPortalOnlineClass", action = "Register", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                 name: "BranchPortalOnlineClassAddUsers",
                 url: "Branch/Portal/OnlineClass/AddUsers/{id}",
                 defaults: new { controller = "BranchPortalOnlineClass", action = "AddUsers", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                 name: "BranchPortalOnlineClassAddTeacher",
                 url: "Branch/Portal/OnlineClass/AddTeacher/{id}",
                 defaults: new { controller = "BranchPortalOnlineClass", action = "AddTeacher", id = UrlParameter.Optional }
            );

            // "Branch/Portal/OnlineClass/ADRecord/9" has five segments and matches here. A
            // six-segment path such as ".../ADRecord/Access/9" cannot fit this five-segment
            // pattern and falls through to the next route.
            routes.MapRoute(
                 name: "BranchPortalOnlineClassADRecord",
                 url: "Branch/Portal/OnlineClass/ADRecord/{id}",
                 defaults: new { controller = "BranchPortalOnlineClass", action = "ADRecord", id = UrlParameter.Optional }
            );


            // The extra literal segment Access sets this route apart, and its action name joins
            // the two words as ADRecordAccess.
            routes.MapRoute(
                 name: "BranchPortalOnlineClassADRecordAccess",
                 url: "Branch/Portal/OnlineClass/ADRecord/Access/{id}",
                 defaults: new { controller = "BranchPortalOnlineClass", action = "ADRecordAccess", id = UrlParameter.Optional }
            );

            routes.MapRoute(
                 name: "BranchPortalOnlineClassBBBRecord",
                 url: "Branch/Portal/OnlineClass/BBBRecord/{id}",
                 defaults: new { controller = "BranchPortalOnlineClass", action = "BBBRecord", id = UrlParameter.Optional }
            );


            // The group's catch-all binds any single segment after OnlineClass to ClassID rather
            // than id, so Index receives a parameter by that name. It sits after every literal
            // sub-path above; if moved earlier, a request for ".../OnlineClass/Sessions" would
            // reach Index with ClassID "Sessions".
            routes.MapRoute(
                 name: "BranchPortalOnlineClass",
                 url: "Branch/Portal/OnlineClass/{ClassID}",
                 defaults: new { controller = "BranchPortalOnlineClass", action = "Index", ClassID = UrlParameter.Optional }
            );


            // Enter is a literal segment, and this route has to precede the two-parameter pattern
            // below. Otherwise "Branch/Portal/BigBlueButton/Enter/5" would fit that pattern as
            // ParticipentType "Enter" and OnlineClassID "5", reaching BBB instead of BBBEnter on
            // the same controller.
            routes.MapRoute(
               name: "BranchPortalBigBlueButtonEnter",
               url: "Branch/Portal/BigBlueButton/Enter/{id}",
               defaults: new { controller = "BranchPortalOnlineClass", action = "BBBEnter", id = UrlParameter.Optional }
           );

            // Neither ParticipentType nor OnlineClassID has a default, so both segments are
            // required, and a request with only one segment after BigBlueButton does not match
            // here. id and NewRegisterID do not appear in the URL and are given only as optional
            // defaults.
            routes.MapRoute(
              name: "BranchPortalBigBlueButton",
              url: "Branch/Portal/BigBlueButton/{ParticipentType}/{OnlineClassID}",
              defaults: new { controller = "BranchPortalOnlineClass", action = "BBB", id = UrlParameter.Optional, NewRegisterID = UrlParameter.Optional }
          );
        }

        /// <summary>
        /// Adds the teacher-area routes, grouped by region, with one controller per region such as
        /// TeacherProfile, TeacherClass or TeacherAttendance. Within a region, a pattern ending in
        /// a bare {id} always comes after the deeper paths that begin with the same literals, so
        /// those deeper paths are tested first.
        /// </summary>
        public static void RegisterTeacherRoutes(RouteCollection routes)
        {
            #region Profile

            // No other teacher route uses "Profile" as its second segment, so this pattern can sit
            // first without catching anything meant for a later route.
            routes.MapRoute(
               name: "TeacherProfile",
               url: "Teacher/Profile/{id}",
               defaults: new { controller = "TeacherProfile", action = "Index", id = UrlParameter.Optional }
           );

            // This URL sits directly below Teacher rather than under Profile, yet it is still
            // handled by TeacherProfile's Register action.
            routes.MapRoute(
               name: "TeacherRegister",
               url: "Teacher/Register/{id}",
               defaults: new { controller = "TeacherProfile", action = "Register", id = UrlParameter.Optional }
           );

            // The Phone, Attachment and History subsections follow the same order: Register and
            // Delete first, then the bare pattern. Without that order, "Teacher/Phone/Register"
            // with no id would fit "Teacher/Phone/{id}" and reach Phone with id "Register".
            routes.MapRoute(
               name: "TeacherPhoneRegister",
               url: "Teacher/Phone/Register/{id}",
               defaults: new { controller = "TeacherProfile", action = "PhoneRegister", id = UrlParameter.Optional }
           );


            // Action names join the literal segments, so Phone/Delete maps to PhoneDelete on
            // TeacherProfile, not to a Delete action.
            routes.MapRoute(
               name: "TeacherPhoneDelete",
               url: "Teacher/Phone/Delete/{id}",
               defaults: new { controller = "TeacherProfile", action = "PhoneDelete", id = UrlParameter.Optional }
           );

            routes.MapRoute(
               name: "TeacherPhone",
               url: "Teacher/Phone/{id}",
               defaults: new { controller = "TeacherProfile", action = "Phone", id = UrlParameter.Optional }
           );

            routes.MapRoute(
               name: "TeacherAttachmentRegister",
               url: "Teacher/Attachment/Register/{id}",
               defaults: new { controller = "TeacherProfile", action = "AttachmentRegister", id = UrlParameter.Optional }
           );


            routes.MapRoute(
               name: "TeacherAttachmentDelete",
               url: "Teacher/Attachment/Delete/{id}",
               defaults: new { controller = "TeacherProfile", action = "AttachmentDelete", id = UrlParameter.Optional }
           );

            routes.MapRoute(
               name: "TeacherAttachment",
               url: "Teacher/Attachment/{id}",
               defaults: new { controller = "TeacherProfile", action = "Attachment", id = UrlParameter.Optional }
           );

            routes.MapRoute(
               name: "TeacherHistoryRegister",
               url: "Teacher/History/Register/{id}",
               defaults: new { controller = "TeacherProfile", action = "HistoryRegister", id = UrlParameter.Optional }
           );

            routes.MapRoute(
               name: "TeacherHistoryDelete",
               url: "Teacher/History/Delete/{id}",
               defaults: new { controller = "TeacherProfile", action = "HistoryDelete", id = UrlParameter.Optional }
           );

            routes.MapRoute(
               name: "TeacherHistory",
               url: "Teacher/History/{id}",
               defaults: new { controller = "TeacherProfile", action = "History", id = UrlParameter.Optional }
           );
            #endregion

            #region Class

            // All Class routes go to TeacherClass. Sessions has two deeper paths, Confirm and
            // Description, and both must be added before Sessions/{id}.
            routes.MapRoute(
               name: "TeacherClassTime",
               url: "Teacher/Class/Time/{id}",
               defaults: new { controller = "TeacherClass", action = "Time", id = UrlParameter.Optional }
           );

            // "Teacher/Class/Sessions/Confirm/3" has five segments and cannot fit the four-segment
            // Sessions pattern. "Teacher/Class/Sessions/Confirm" alone could fit it, with id
            // "Confirm", and adding this route first sends that request to SessionsConfirm
            // instead.
            routes.MapRoute(
               name: "TeacherClassSessionsConfirm",
               url: "Teacher/Class/Sessions/Confirm/{id}",
               defaults: new { controller = "TeacherClass", action = "SessionsConfirm", id = UrlParameter.Optional }
           );

            routes.MapRoute(
               name: "TeacherClassSessionsDescription",
               url: "Teacher/Class/Sessions/Description/{id}",
               defaults: new { controller = "TeacherClass", action = "SessionsDescription", id = UrlParameter.Optional }
           );

            routes.MapRoute(
               name: "TeacherClassSessions",
               url: "Teacher/Class/Sessions/{id}",
               defaults: new { controller = "TeacherClass", action = "Sessions", id = UrlParameter.Optional }
           );

            routes.MapRoute(
               name: "TeacherClassRegistrations",
               url: "Teacher/Class/Registrations/{id}",
               defaults: new { controller = "TeacherClass", action = "Registrations", id = UrlParameter.Optional }
           );

            routes.MapRoute(
               name: "TeacherClassWork",
               url: "Teacher/Class/Work/{id}",
               defaults: new { controller = "TeacherClass", action = "Work", id = UrlParameter.Optional }
           );

            routes.MapRoute(
               name: "TeacherClassData",
               url: "Teacher/Class/Data/{id}",
               defaults: new { controller = "TeacherClass", action = "Data", id = UrlParameter.Optional }
           );

            // The region's catch-all goes last: "Teacher/Class/12" reaches Index with id "12", and
            // "Teacher/Class" reaches Index with no id.
            routes.MapRoute(
              name: "TeacherClass",
              url: "Teacher/Class/{id}",
              defaults: new { controller = "TeacherClass", action = "Index", id = UrlParameter.Optional }
          );

            #endregion

            #region Attendance

            // Attendance has the same shape: Data and Register, then Index. The order of Data and
            // Register relative to each other does not matter, because their literals differ.
            routes.MapRoute(
               name: "TeacherAttendanceData",
               url: "Teacher/Attendance/Data/{id}",
               defaults: new { controller = "TeacherAttendance", action = "Data", id = UrlParameter.Optional }
           );

            routes.MapRoute(
               name: "TeacherAttendanceRegister",
               url: "Teacher/Attendance/Register/{id}",
               defaults: new { controller = "TeacherAttendance", action = "Register", id = UrlParameter.Optional }
           );

            routes.MapRoute(
              name: "TeacherAttendance",
              url: "Teacher/Attendance/{id}",
              defaults: new { controller = "TeacherAttendance", action = "Index", id = UrlParameter.Optional }
          );

            #endregion

            #region Score

            // Score adds Delete to the Data and Register pair, and all three come before the Index
            // pattern.
            routes.MapRoute(
               name: "TeacherScoreData",
               url: "Teacher/Score/Data/{id}",
               defaults: new { controller = "TeacherScore", action = "Data", id = UrlParameter.Optional }
           );

            routes.MapRoute(
               name: "TeacherScoreRegister",
               url: "Teacher/Score/Register/{id}",
               defaults: new { controller = "TeacherScore", action = "Register", id = UrlParameter.Optional }
           );
            routes.MapRoute(
               name: "TeacherScoreDelete",
               url: "Teacher/Score/Delete/{id}",
               defaults: new { controller = "TeacherScore", action = "Delete", id = UrlParameter.Optional }
           );

            routes.MapRoute(
              name: "TeacherScore",
              url: "Teacher/Score/{id}",
              defaults: new { controller = "TeacherScore", action = "Index", id = UrlParameter.Optional }
          );

            #endregion

            #region PersonelPayment

            // Details and Confirm come before the PersonelPayment Index pattern, so neither word
            // is ever taken as an id.
            routes.MapRoute(
               name: "TeacherPersonelPaymentDetails",
               url: "Teacher/PersonelPayment/Details/{id}",
               defaults: new { controller = "TeacherPersonelPayment", action = "Details", id = UrlParameter.Optional }
           );

            routes.MapRoute(
               name: "TeacherPersonelPaymentConfirm",
               url: "Teacher/PersonelPayment/Confirm/{id}",
               defaults: new { controller = "TeacherPersonelPayment", action = "Confirm", id = UrlParameter.Optional }
           );

            routes.MapRoute(
              name: "TeacherPersonelPayment",
              url: "Teacher/PersonelPayment/{id}",
              defaults: new { controller = "TeacherPersonelPayment", action = "Index", id = UrlParameter.Optional }
          );

            #endregion

            #region OnlineClass

            // Teacher online classes use TeacherOnlineClass, a controller separate from the branch
            // portal's. The same action names here (Data, ADRecord, BBBRecord) therefore resolve
            // to different methods.
            routes.MapRoute(
               name: "TeacherOnlineClassData",
               url: "Teacher/OnlineClass/Data/{id}",
               defaults: new { controller = "TeacherOnlineClass", action = "Data", id = UrlParameter.Optional }
           );
            routes.MapRoute(
               name: "TeacherOnlineClassRoom",
               url: "Teacher/OnlineClass/Room/{id}",
               defaults: new { controller = "TeacherOnlineClass", action = "Room", id = UrlParameter.Optional }
           );
            // Paths are compared segment by segment, so "GoToRoom" never matches the "Room" route,
            // and the relative order of these two routes makes no difference.
            routes.MapRoute(
               name: "TeacherOnlineClassGoToRoom",
               url: "Teacher/OnlineClass/GoToRoom/{id}",
               defaults: new { controller = "TeacherOnlineClass", action = "GoToRoom", id = UrlParameter.Optional }
           );

            routes.MapRoute(
               name: "TeacherOnlineClassADRecord",
               url: "Teacher/OnlineClass/ADRecord/{id}",
               defaults: new { controller = "TeacherOnlineClass", action = "ADRecord", id = UrlParameter.Optional }
           );

            routes.MapRoute(
               name: "TeacherOnlineClassBBBRecord",
               url: "Teacher/OnlineClass/BBBRecord/{id}",
               defaults: new { controller = "TeacherOnlineClass", action = "BBBRecord", id = UrlParameter.Optional }
           );

            // Catch-all for teacher online classes, placed after Data, Room, GoToRoom, ADRecord
            // and BBBRecord so that none of those words is read as an id.
            routes.MapRoute(
              name: "TeacherOnlineClass",
              url: "Teacher/OnlineClass/{id}",
              defaults: new { controller = "TeacherOnlineClass", action = "Index", id = UrlParameter.Optional }
          );

            #endregion

            #region Message

            // Message has six literal sub-paths ahead of "Teacher/Message/{id}". Any new action
            // under Message has to be added above that catch-all, or a request for it without an
            // id reaches Index with the action name as id.
            routes.MapRoute(
               name: "TeacherMessageNew",
               url: "Teacher/Message/New/{id}",
               defaults: new { controller = "TeacherMessage", action = "New", id = UrlParameter.Optional }
           );

            routes.MapRoute(
               name: "TeacherMessageRegister",
               url: "Teacher/Message/Register/{id}",
               defaults: new { controller = "TeacherMessage", action = "Register", id = UrlParameter.Optional }
           );


            routes.MapRoute(
               name: "TeacherMessageData",
               url: "Teacher/Message/Data/{id}",
               defaults: new { controller = "TeacherMessage", action = "Data", id = UrlParameter.Optional }
           );
            routes.MapRoute(
               name: "TeacherMessageDelete",
               url: "Teacher/Message/Delete/{id}",
               defaults: new { controller = "TeacherMessage", action = "Delete", id = UrlParameter.Optional }
           );

            routes.MapRoute(
               name: "TeacherMessageShow",
               url: "Teacher/Message/Show/{id}",
               defaults: new { controller = "TeacherMessage", action = "Show", id = UrlParameter.Optional }
           );

            routes.MapRoute(
               name: "TeacherMessageRegistrations",
               url: "Teacher/Message/Registrations/{id}",
               defaults: new { controller = "TeacherMessage", action = "Registrations", id = UrlParameter.Optional }
           );

            routes.MapRoute(
              name: "TeacherMessage",
              url: "Teacher/Message/{id}",
              defaults: new { controller = "TeacherMessage", action = "Index", id = UrlParameter.Optional }
          );

            #endregion

            #region Request

            // Request mixes one two-level path, Comment/Register, with single-level ones such as
            // Data, New and Register.
            routes.MapRoute(
               name: "TeacherRequestData",
               url: "Teacher/Request/Data/{id}",
               defaults: new { controller = "TeacherRequest", action = "Data", id = UrlParameter.Optional }
           );

            // Comment/Register must precede Comment/{id}, or "Teacher/Request/Comment/Register"
            // would reach Comment with id "Register".
            routes.MapRoute(
               name: "TeacherRequestCommentRegister",
               url: "Teacher/Request/Comment/Register/{id}",
               defaults: new { controller = "TeacherRequest", action = "CommentRegister", id = UrlParameter.Optional }
           );

            routes.MapRoute(
               name: "TeacherRequestComment",
               url: "Teacher/Request/Comment/{id}",
               defaults: new { controller = "TeacherRequest", action = "Comment", id = UrlParameter.Optional }
           );

            routes.MapRoute(
               name: "TeacherRequestNew",
               url: "Teacher/Request/New/{id}",
               defaults: new { controller = "TeacherRequest", action = "New", id = UrlParameter.Optional }
           );

            routes.MapRoute(
               name: "TeacherRequestRegister",
               url: "Teacher/Request/Register/{id}",
               defaults: new { controller = "TeacherRequest", action = "Register", id = UrlParameter.Optional }
           );

            routes.MapRoute(
              name: "TeacherRequest",
              url: "Teacher/Request/{id}",
              defaults: new { controller = "TeacherRequest", action = "Index", id = UrlParameter.Optional }
          );

            #endregion

            #region Time

            // Time nests twice: Details has its own Delete and Register, and Time itself has
            // Delete and Register. The deepest paths come first, then Details/{id}, then the
            // time-level actions, then Time/{id}.
            routes.MapRoute(
               name: "TeacherTimeDetailsDelete",
               url: "Teacher/Time/Details/Delete/{id}",
               defaults: new { controller = "TeacherTime", action = "DetailsDelete", id = UrlParameter.Optional }
           );

            routes.MapRoute(
               name: "TeacherTimeDetailsRegister",
               url: "Teacher/Time/Details/Register/{id}",
               defaults: new { controller = "TeacherTime", action = "DetailsRegister", id = UrlParameter.Optional }
           );

            routes.MapRoute(
               name: "TeacherTimeDetails",
               url: "Teacher/Time/Details/{id}",
               defaults: new { controller = "TeacherTime", action = "Details", id = UrlParameter.Optional }
           );
            // "Teacher/Time/Delete" and "Teacher/Time/Details/Delete" differ in segment count and
            // in their third literal, so these two Delete routes never compete. They map to Delete
            // and DetailsDelete respectively.
            routes.MapRoute(
               name: "TeacherTimeDelete",
               url: "Teacher/Time/Delete/{id}",
               defaults: new { controller = "TeacherTime", action = "Delete", id = UrlParameter.Optional }
           );

            routes.MapRoute(
               name: "TeacherTimeRegister",
               url: "Teacher/Time/Register/{id}",
               defaults: new { controller = "TeacherTime", action = "Register", id = UrlParameter.Optional }
           );

            routes.MapRoute(
              name: "TeacherTime",
              url: "Teacher/Time/{id}",
              defaults: new { controller = "TeacherTime", action = "Index", id = UrlParameter.Optional }
          );

            #endregion

            #region EnterExit


            // EnterExit has only Register ahead of its Index pattern, which keeps
            // "Teacher/EnterExit/Register" from being read as Index with id "Register".
            routes.MapRoute(
                   name: "TeacherEnterExitRegister",
                   url: "Teacher/EnterExit/Register/{id}",
                   defaults: new { controller = "TeacherEnterExit", action = "Register", id = UrlParameter.Optional }
               );

            routes.MapRoute(
              name: "TeacherEnterExit",
              url: "Teacher/EnterExit/{id}",
              defaults: new { controller = "TeacherEnterExit", action = "Index", id = UrlParameter.Optional }
          );

            #endregion

            #region Combo Box

            // The combo-box region has no bare-parameter pattern, so "Teacher/ComboBox/7" matches
            // neither of its routes. Term and Department each take an optional id.
            routes.MapRoute(
               name: "TeacherComboBoxTerm",
               url: "Teacher/ComboBox/Term/{id}",
               defaults: new { controller = "TeacherComboBox", action = "Term", id = UrlParameter.Optional }
           );

            routes.MapRoute(
              name: "TeacherComboBoxDepartment",
              url: "Teacher/ComboBox/Department/{id}",
              defaults: new { controller = "TeacherComboBox", action = "Department", id = UrlParameter.Optional }
          );

            #endregion combo box
        }
    }


}
