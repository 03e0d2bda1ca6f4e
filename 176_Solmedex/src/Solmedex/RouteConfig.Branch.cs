/*
 * Registers the Branch section's URL scheme as a long, flat list of named MVC routes, each sending
 * a fixed Branch/... path to one controller and action, most with an optional trailing value. The
 * single method only appends to the RouteCollection it is handed; it reads no other state and
 * returns nothing. At request time the collection is tried in insertion order and the first
 * pattern that fits wins, so for most path prefixes the deeper literal paths are added before the
 * shorter catch-all that would otherwise take their last word as a value. Route names are lookup
 * keys for URL generation only and must not repeat anywhere in the collection.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Solmedex
{
    public partial class RouteConfig
    {
        #region Branch

        /// <summary>
        /// Appends the routes below to routes, and the order of the calls becomes the match order
        /// at request time. Routes already in the collection are tried before all of these, and
        /// routes added later are tried only when none of these fits. None of the routes below
        /// carries constraints or a namespaces list, so any non-empty segment fills a parameter and
        /// a controller is found by name alone, with "BranchTerm" resolving to a class named
        /// BranchTermController. Calling this twice on one collection throws ArgumentException at
        /// the first repeated route name.
        /// </summary>
        public static void RegisterBranchRoutes(RouteCollection routes)
        {

            #region Branch

            // Exact-path route with no parameter segments, so only Branch/Index matches it, in any
            // letter case; Branch/Index/5 has one segment too many and is left to whatever route
            // registered later fits it.
            routes.MapRoute(
                 name: "Branch",
                 url: "Branch/Index",
                 defaults: new { controller = "Branch", action = "Index" }
             );

            // Fixed pattern like the one above, so the only route values it supplies are
            // controller and action; any input the Info action reads has to come from the query
            // string or the posted form.
            routes.MapRoute(
                name: "BranchInfo",
                url: "Branch/Info",
                defaults: new { controller = "Branch", action = "Info" }
            );

            // Also fixed-length: Branch/ComboBox matches, while Branch/ComboBox/3 does not fit
            // this pattern at all.
            routes.MapRoute(
                name: "BranchComboBox",
                url: "Branch/ComboBox",
                defaults: new { controller = "Branch", action = "ComboBox" }
            );

            // The optional {id} lets one route serve both Branch/Register, where no id route value
            // reaches the action, and Branch/Register/12, where id = "12" as a string until model
            // binding converts it to the action parameter's type.
            routes.MapRoute(
                name: "BranchRegister",
                url: "Branch/Register/{id}",
                defaults: new { controller = "Branch", action = "Register", id = UrlParameter.Optional }
            );



            #region Search

            // First of the student search routes, all sent to the BranchStudentSearch controller.
            // It is registered before the BranchStudentSearch catch-all further down, so
            // Branch/Student/Search/Registrations reaches the Registrations action instead of
            // Index with id = "Registrations".
            routes.MapRoute(
               name: "BranchStudentSearchRegistrations",
               url: "Branch/Student/Search/Registrations/{id}",
               defaults: new { controller = "BranchStudentSearch", action = "Registrations", id = UrlParameter.Optional }
            );

            // Five segments with the last optional. No constraint limits id, so
            // Branch/Student/Search/Phone/42 and Branch/Student/Search/Phone/abc both match here;
            // whether the text converts depends only on the action's parameter type.
            routes.MapRoute(
               name: "BranchStudentSearchPhone",
               url: "Branch/Student/Search/Phone/{id}",
               defaults: new { controller = "BranchStudentSearch", action = "Phone", id = UrlParameter.Optional }
            );

            // Same shape as the Phone route: the literal word Payment picks the action, and
            // whatever follows it becomes id. Branch/Student/Search/Payment/7 calls Payment with
            // id = "7".
            routes.MapRoute(
               name: "BranchStudentSearchPayment",
               url: "Branch/Student/Search/Payment/{id}",
               defaults: new { controller = "BranchStudentSearch", action = "Payment", id = UrlParameter.Optional }
            );

            // Score lookup for a student search; like its neighbours it is matched before the
            // four-segment catch-all, so the word Score can never be read as an id by that route.
            routes.MapRoute(
               name: "BranchStudentSearchScore",
               url: "Branch/Student/Search/Score/{id}",
               defaults: new { controller = "BranchStudentSearch", action = "Score", id = UrlParameter.Optional }
            );

            // Branch/Student/Search/Attendance/{id} dispatches to the Attendance action; with the
            // id left off the action runs with no id route value.
            routes.MapRoute(
               name: "BranchStudentSearchAttendance",
               url: "Branch/Student/Search/Attendance/{id}",
               defaults: new { controller = "BranchStudentSearch", action = "Attendance", id = UrlParameter.Optional }
            );

            // Stuff sub-page of student search. Literal segments compare whole words, so
            // Branch/Student/Search/Stuffs would not match here and would instead fall to the
            // catch-all with id = "Stuffs".
            routes.MapRoute(
               name: "BranchStudentSearchStuff",
               url: "Branch/Student/Search/Stuff/{id}",
               defaults: new { controller = "BranchStudentSearch", action = "Stuff", id = UrlParameter.Optional }
            );

            // Invoice sub-page of student search, following the same literal-word-then-optional-id
            // pattern as the routes above.
            routes.MapRoute(
              name: "BranchStudentSearchInvoice",
              url: "Branch/Student/Search/Invoice/{id}",
              defaults: new { controller = "BranchStudentSearch", action = "Invoice", id = UrlParameter.Optional }
            );

            // Waiting sub-page of student search; note this goes to BranchStudentSearch, not to
            // the BranchWaiting controller registered later under Branch/Waiting.
            routes.MapRoute(
               name: "BranchStudentSearchWaiting",
               url: "Branch/Student/Search/Waiting/{id}",
               defaults: new { controller = "BranchStudentSearch", action = "Waiting", id = UrlParameter.Optional }
            );

            // Info sub-page of student search. It has one more segment than the top-level
            // Branch/Info route, so the two never compete for a URL.
            routes.MapRoute(
              name: "BranchStudentSearchInfo",
              url: "Branch/Student/Search/Info/{id}",
              defaults: new { controller = "BranchStudentSearch", action = "Info", id = UrlParameter.Optional }
            );


            // Credit sub-page of student search, handled by BranchStudentSearch.Credit; it is
            // separate from the BranchCredit controller that owns the Branch/Credit/... paths
            // later in this method.
            routes.MapRoute(
              name: "BranchStudentSearchCredit",
              url: "Branch/Student/Search/Credit/{id}",
              defaults: new { controller = "BranchStudentSearch", action = "Credit", id = UrlParameter.Optional }
            );

            // Catch-all for the student search prefix, placed after the ten literal sub-paths
            // above. Order matters here: had it come first, Branch/Student/Search/Phone would
            // match it with id = "Phone" and open Index. Branch/Student/Search/Phone/5 would still
            // reach Phone either way, since this pattern allows at most four segments.
            routes.MapRoute(
               name: "BranchStudentSearch",
               url: "Branch/Student/Search/{id}",
               defaults: new { controller = "BranchStudentSearch", action = "Index", id = UrlParameter.Optional }
            );


            // Entry route for teacher search: Branch/Teacher/Search and Branch/Teacher/Search/7
            // both land on BranchTeacherSearch.Index, the second with id = "7".
            routes.MapRoute(
               name: "BranchTeacherSearch",
               url: "Branch/Teacher/Search/{id}",
               defaults: new { controller = "BranchTeacherSearch", action = "Index", id = UrlParameter.Optional }
            );

            // Reached with a five-segment URL such as Branch/Teacher/Search/Phone/7, which is one
            // segment longer than the search route above can take.
            routes.MapRoute(
               name: "BranchTeacherSearchPhone",
               url: "Branch/Teacher/Search/Phone/{id}",
               defaults: new { controller = "BranchTeacherSearch", action = "Phone", id = UrlParameter.Optional }
            );

            // Course sub-page of teacher search, five segments long with an optional final id,
            // dispatched to BranchTeacherSearch.Course.
            routes.MapRoute(
               name: "BranchTeacherSearchCourse",
               url: "Branch/Teacher/Search/Course/{id}",
               defaults: new { controller = "BranchTeacherSearch", action = "Course", id = UrlParameter.Optional }
            );

            // Sessions sub-page of teacher search, the last of the teacher search routes in this
            // block.
            routes.MapRoute(
               name: "BranchTeacherSearchSessions",
               url: "Branch/Teacher/Search/Sessions/{id}",
               defaults: new { controller = "BranchTeacherSearch", action = "Sessions", id = UrlParameter.Optional }
            );

            #endregion

            // Registered before the BranchBoard route below so that Branch/Board/Data reaches the
            // Data action; in reverse order the three-segment URL would be read by BranchBoard as
            // Index with id = "Data".
            routes.MapRoute(
              name: "BranchBoardData",
              url: "Branch/Board/Data/{id}",
              defaults: new { controller = "BranchBoard", action = "Data", id = UrlParameter.Optional }
            );

            // Catch-all for the board: Branch/Board opens Index with no id and Branch/Board/3
            // opens it with id = "3".
            routes.MapRoute(
               name: "BranchBoard",
               url: "Branch/Board/{id}",
               defaults: new { controller = "BranchBoard", action = "Index", id = UrlParameter.Optional }
            );

            // Uses a parameter named PageIndex instead of id, so the value binds to an action
            // parameter called PageIndex, names compared without case: Branch/Term/Data/2 yields
            // PageIndex = "2", and Branch/Term/Data leaves it unset.
            routes.MapRoute(
              name: "BranchTermData",
              url: "Branch/Term/Data/{PageIndex}",
              defaults: new { controller = "BranchTerm", action = "Data", PageIndex = UrlParameter.Optional }
            );

            // IncreaseOrder and DecreaseOrder are two separate routes with mirrored paths; both
            // hand the trailing segment to their action as id.
            routes.MapRoute(
                name: "BranchTermIncreaseOrder",
                url: "Branch/Term/IncreaseOrder/{id}",
                defaults: new { controller = "BranchTerm", action = "IncreaseOrder", id = UrlParameter.Optional }
            );

            // Mirror of the IncreaseOrder route above; Branch/Term/DecreaseOrder/4 calls
            // DecreaseOrder with id = "4".
            routes.MapRoute(
               name: "BranchTermDecreaseOrder",
               url: "Branch/Term/DecreaseOrder/{id}",
               defaults: new { controller = "BranchTerm", action = "DecreaseOrder", id = UrlParameter.Optional }
            );

            // Delete for terms. The route itself places no limit on the HTTP method, so any verb
            // restriction has to come from the action.
            routes.MapRoute(
              name: "BranchTermDelete",
              url: "Branch/Term/Delete/{id}",
              defaults: new { controller = "BranchTerm", action = "Delete", id = UrlParameter.Optional }
            );

            // SetCurrent takes its target from the optional id segment, as in
            // Branch/Term/SetCurrent/3 giving id = "3".
            routes.MapRoute(
             name: "BranchTermSetCurrent",
             url: "Branch/Term/SetCurrent/{id}",
             defaults: new { controller = "BranchTerm", action = "SetCurrent", id = UrlParameter.Optional }
            );

            // Register under Branch/Term; the same path with no id and with an id both reach
            // BranchTerm.Register.
            routes.MapRoute(
              name: "BranchTermRegister",
              url: "Branch/Term/Register/{id}",
              defaults: new { controller = "BranchTerm", action = "Register", id = UrlParameter.Optional }
            );

            // ComboBox data for terms; Branch/Term/ComboBox/2 passes id = "2" and the bare path
            // passes none.
            routes.MapRoute(
              name: "BranchTermComboBox",
              url: "Branch/Term/ComboBox/{id}",
              defaults: new { controller = "BranchTerm", action = "ComboBox", id = UrlParameter.Optional }
            );

            // MultiSelect data for terms, following the same optional-id shape as ComboBox above.
            routes.MapRoute(
              name: "BranchTermMultiSelect",
              url: "Branch/Term/MultiSelect/{id}",
              defaults: new { controller = "BranchTerm", action = "MultiSelect", id = UrlParameter.Optional }
            );

            // Three-level path under Branch/Term that still dispatches to BranchTerm, using a
            // combined action name: Branch/Term/Department/Data/4 calls DepartmentData with id =
            // "4".
            routes.MapRoute(
              name: "BranchTermDepartmentData",
              url: "Branch/Term/Department/Data/{id}",
              defaults: new { controller = "BranchTerm", action = "DepartmentData", id = UrlParameter.Optional }
            );

            // Department deletion inside the term controller; the literal Delete sits in the
            // fourth segment, so it cannot collide with Branch/Term/Delete/{id}, whose fourth
            // segment is the id.
            routes.MapRoute(
              name: "BranchTermDepartmentDelete",
              url: "Branch/Term/Department/Delete/{id}",
              defaults: new { controller = "BranchTerm", action = "DepartmentDelete", id = UrlParameter.Optional }
            );

            // Department registration inside the term controller, paired with DepartmentData and
            // DepartmentDelete above.
            routes.MapRoute(
              name: "BranchTermDepartmentRegister",
              url: "Branch/Term/Department/Register/{id}",
              defaults: new { controller = "BranchTerm", action = "DepartmentRegister", id = UrlParameter.Optional }
            );

            // Exact Branch/Term path for the term list. It is registered after the other term
            // routes, but having no parameter segment it could not capture any of their URLs
            // wherever it stood.
            routes.MapRoute(
                name: "BranchTerm",
                url: "Branch/Term",
                defaults: new { controller = "BranchTerm", action = "Index" }
            );

            // First of the department routes, sent to the BranchDepartment controller;
            // Branch/Department/Delete/6 calls Delete with id = "6".
            routes.MapRoute(
              name: "BranchDepartmentDelete",
              url: "Branch/Department/Delete/{id}",
              defaults: new { controller = "BranchDepartment", action = "Delete", id = UrlParameter.Optional }
            );

            // Register for departments, with the trailing id optional so the same action serves
            // both the path with and without a value.
            routes.MapRoute(
              name: "BranchDepartmentRegister",
              url: "Branch/Department/Register/{id}",
              defaults: new { controller = "BranchDepartment", action = "Register", id = UrlParameter.Optional }
            );

            // ComboBox data for departments; the optional id is passed through unchanged as a
            // string.
            routes.MapRoute(
             name: "BranchDepartmentComboBox",
             url: "Branch/Department/ComboBox/{id}",
             defaults: new { controller = "BranchDepartment", action = "ComboBox", id = UrlParameter.Optional }
            );

            // Access settings for a department, selected by the optional trailing id.
            routes.MapRoute(
              name: "BranchDepartmentAccess",
              url: "Branch/Department/Access/{id}",
              defaults: new { controller = "BranchDepartment", action = "Access", id = UrlParameter.Optional }
            );

            // Exact path with an id default that has no segment to fill; that default is dropped
            // before the action runs, so an id can only reach Index from outside the path, such as
            // the query string.
            routes.MapRoute(
                name: "BranchDepartment",
                url: "Branch/Department",
                defaults: new { controller = "BranchDepartment", action = "Index", id = UrlParameter.Optional }
            );

            // Branch/Class/Data is fixed-length even though an id default is listed;
            // Branch/Class/Data/9 does not fit this pattern and is left to any later route that
            // fits it.
            routes.MapRoute(
               name: "BranchClassData",
               url: "Branch/Class/Data",
               defaults: new { controller = "BranchClass", action = "Data", id = UrlParameter.Optional }
            );

            // Also fixed-length: unlike most Register routes in this method it has no {id}
            // segment, so Branch/Class/Register/5 does not match here.
            routes.MapRoute(
              name: "BranchClassRegister",
              url: "Branch/Class/Register",
              defaults: new { controller = "BranchClass", action = "Register", id = UrlParameter.Optional }
            );

            // Delete for classes, with the usual optional trailing id.
            routes.MapRoute(
              name: "BranchClassDelete",
              url: "Branch/Class/Delete/{id}",
              defaults: new { controller = "BranchClass", action = "Delete", id = UrlParameter.Optional }
            );

            // Confirmed action for classes; Branch/Class/Confirmed/11 passes id = "11".
            routes.MapRoute(
              name: "BranchClassConfirmed",
              url: "Branch/Class/Confirmed/{id}",
              defaults: new { controller = "BranchClass", action = "Confirmed", id = UrlParameter.Optional }
            );

            // Select action for classes, taking its optional value from the fourth segment.
            routes.MapRoute(
              name: "BranchClassSelect",
              url: "Branch/Class/Select/{id}",
              defaults: new { controller = "BranchClass", action = "Select", id = UrlParameter.Optional }
            );

            // Time sub-resource of a class: Branch/Class/Time/Data/{id} maps to the TimeData
            // action of the same BranchClass controller, and the two routes below do the same for
            // TimeDelete and TimeRegister.
            routes.MapRoute(
              name: "BranchClassTimeData",
              url: "Branch/Class/Time/Data/{id}",
              defaults: new { controller = "BranchClass", action = "TimeData", id = UrlParameter.Optional }
            );

            // TimeDelete under Branch/Class/Time; five segments with the id optional.
            routes.MapRoute(
              name: "BranchClassTimeDelete",
              url: "Branch/Class/Time/Delete/{id}",
              defaults: new { controller = "BranchClass", action = "TimeDelete", id = UrlParameter.Optional }
            );

            // TimeRegister under Branch/Class/Time, completing the Data, Delete and Register trio.
            routes.MapRoute(
              name: "BranchClassTimeRegister",
              url: "Branch/Class/Time/Register/{id}",
              defaults: new { controller = "BranchClass", action = "TimeRegister", id = UrlParameter.Optional }
            );

            // Discount sub-resource of a class, again flattened into BranchClass actions by
            // prefixing the action name, here DiscountData.
            routes.MapRoute(
              name: "BranchClassDiscountData",
              url: "Branch/Class/Discount/Data/{id}",
              defaults: new { controller = "BranchClass", action = "DiscountData", id = UrlParameter.Optional }
            );

            // DiscountDelete for class discounts, optional id in the fifth segment.
            routes.MapRoute(
              name: "BranchClassDiscountDelete",
              url: "Branch/Class/Discount/Delete/{id}",
              defaults: new { controller = "BranchClass", action = "DiscountDelete", id = UrlParameter.Optional }
            );

            // DiscountRegister for class discounts; with no id in the URL the action gets no id
            // route value.
            routes.MapRoute(
              name: "BranchClassDiscountRegister",
              url: "Branch/Class/Discount/Register/{id}",
              defaults: new { controller = "BranchClass", action = "DiscountRegister", id = UrlParameter.Optional }
            );

            // Teacher sub-resource of a class, handled by BranchClass.TeacherDelete rather than by
            // the BranchTeacher controller.
            routes.MapRoute(
              name: "BranchClassTeacherDelete",
              url: "Branch/Class/Teacher/Delete/{id}",
              defaults: new { controller = "BranchClass", action = "TeacherDelete", id = UrlParameter.Optional }
            );

            // TeacherRegister for a class; the path and action name mirror the Delete route above.
            routes.MapRoute(
              name: "BranchClassTeacherRegister",
              url: "Branch/Class/Teacher/Register/{id}",
              defaults: new { controller = "BranchClass", action = "TeacherRegister", id = UrlParameter.Optional }
            );

            // TeacherData for a class, the listing counterpart of the register and delete routes.
            routes.MapRoute(
              name: "BranchClassTeacherData",
              url: "Branch/Class/Teacher/Data/{id}",
              defaults: new { controller = "BranchClass", action = "TeacherData", id = UrlParameter.Optional }
            );

            // Five-segment pattern ending in an optional id; Branch/Class/Teacher/Time/12 calls
            // TeacherTime with id = "12".
            routes.MapRoute(
               name: "BranchClassTeacherTime",
               url: "Branch/Class/Teacher/Time/{id}",
               defaults: new { controller = "BranchClass", action = "TeacherTime", id = UrlParameter.Optional }
            );

            // Six segments in all, so a URL such as Branch/Class/Teacher/Time/Details/12 is too
            // long for the TeacherTime route above and reaches TeacherTimeDetails here.
            routes.MapRoute(
              name: "BranchClassTeacherTimeDetails",
              url: "Branch/Class/Teacher/Time/Details/{id}",
              defaults: new { controller = "BranchClass", action = "TeacherTimeDetails", id = UrlParameter.Optional }
            );

            // Stuff sub-resource of a class, mapped to BranchClass.StuffRegister.
            routes.MapRoute(
              name: "BranchClassStuffRegister",
              url: "Branch/Class/Stuff/Register/{id}",
              defaults: new { controller = "BranchClass", action = "StuffRegister", id = UrlParameter.Optional }
            );

            // StuffDelete for a class, optional id in the fifth segment.
            routes.MapRoute(
              name: "BranchClassStuffDelete",
              url: "Branch/Class/Stuff/Delete/{id}",
              defaults: new { controller = "BranchClass", action = "StuffDelete", id = UrlParameter.Optional }
            );

            // StuffData for a class, the listing route of the Stuff trio.
            routes.MapRoute(
              name: "BranchClassStuffData",
              url: "Branch/Class/Stuff/Data/{id}",
              defaults: new { controller = "BranchClass", action = "StuffData", id = UrlParameter.Optional }
            );

            // Organization sub-resource of a class, mapped to OrganizationData; the next two
            // routes complete its Delete and Register actions.
            routes.MapRoute(
              name: "BranchClassOrganizationData",
              url: "Branch/Class/Organization/Data/{id}",
              defaults: new { controller = "BranchClass", action = "OrganizationData", id = UrlParameter.Optional }
            );

            // OrganizationDelete for a class, optional id in the fifth segment.
            routes.MapRoute(
              name: "BranchClassOrganizationDelete",
              url: "Branch/Class/Organization/Delete/{id}",
              defaults: new { controller = "BranchClass", action = "OrganizationDelete", id = UrlParameter.Optional }
            );

            // OrganizationRegister for a class, last of the Organization trio.
            routes.MapRoute(
              name: "BranchClassOrganizationRegister",
              url: "Branch/Class/Organization/Register/{id}",
              defaults: new { controller = "BranchClass", action = "OrganizationRegister", id = UrlParameter.Optional }
            );

            // Transfer action for a class; Branch/Class/Transfer/3 passes id = "3".
            routes.MapRoute(
              name: "BranchClassTransfer",
              url: "Branch/Class/Transfer/{id}",
              defaults: new { controller = "BranchClass", action = "Transfer", id = UrlParameter.Optional }
            );

            // Copy action for a class, with the same optional-id shape as Transfer.
            routes.MapRoute(
              name: "BranchClassCopy",
              url: "Branch/Class/Copy/{id}",
              defaults: new { controller = "BranchClass", action = "Copy", id = UrlParameter.Optional }
            );

            // Exact Branch/Class route. Because it has no parameter segment it cannot capture the
            // Sessions or Search paths registered after it, so those still reach their own
            // controllers.
            routes.MapRoute(
                name: "BranchClass",
                url: "Branch/Class",
                defaults: new { controller = "BranchClass", action = "Index", id = UrlParameter.Optional }
            );
            #region Sessions

            // Sessions routes go to a separate BranchClassSessions controller while sharing the
            // Branch/Class prefix. Literal segments compare ignoring case, so
            // branch/class/sessions/delete/3 also lands here with id = "3".
            routes.MapRoute(
              name: "BranchClassSessionsDelete",
              url: "Branch/Class/Sessions/Delete/{id}",
              defaults: new { controller = "BranchClassSessions", action = "SessionsDelete", id = UrlParameter.Optional }
            );

            // DeleteAll is a distinct literal, and literals must match the whole segment, so
            // Branch/Class/Sessions/DeleteAll/3 is not taken by the Delete route above; the two
            // patterns differ in their fourth segment.
            routes.MapRoute(
                 name: "BranchClassSessionsDeleteAll",
                 url: "Branch/Class/Sessions/DeleteAll/{id}",
                 defaults: new { controller = "BranchClassSessions", action = "SessionsDeleteAll", id = UrlParameter.Optional }
            );

            // SessionsRegister for class sessions, with the optional id in the fifth segment.
            routes.MapRoute(
                name: "BranchClassSessionsRegister",
                url: "Branch/Class/Sessions/Register/{id}",
                defaults: new { controller = "BranchClassSessions", action = "SessionsRegister", id = UrlParameter.Optional }
            );

            // Registered before the SessionsStatus route so that
            // Branch/Class/Sessions/Status/Register reaches SessionsStatusRegister; in the
            // opposite order the shorter pattern would take that URL with id = "Register".
            routes.MapRoute(
               name: "BranchClassSessionsStatusRegister",
               url: "Branch/Class/Sessions/Status/Register/{id}",
               defaults: new { controller = "BranchClassSessions", action = "SessionsStatusRegister", id = UrlParameter.Optional }
            );

            // Branch/Class/Sessions/Status/{id} allows at most five segments, so longer Status
            // paths never match here.
            routes.MapRoute(
               name: "BranchClassSessionsStatus",
               url: "Branch/Class/Sessions/Status/{id}",
               defaults: new { controller = "BranchClassSessions", action = "SessionsStatus", id = UrlParameter.Optional }
            );

            // SessionsCreate for class sessions; Branch/Class/Sessions/Create/2 passes id = "2".
            routes.MapRoute(
                name: "BranchClassSessionsCreate",
                url: "Branch/Class/Sessions/Create/{id}",
                defaults: new { controller = "BranchClassSessions", action = "SessionsCreate", id = UrlParameter.Optional }
            );

            // Delete for a session's teacher, placed ahead of the SessionsTeacher route so the
            // word Delete is not consumed as that route's id.
            routes.MapRoute(
               name: "BranchClassSessionsTeacherDelete",
               url: "Branch/Class/Sessions/Teacher/Delete/{id}",
               defaults: new { controller = "BranchClassSessions", action = "SessionsTeacherDelete", id = UrlParameter.Optional }
            );

            // Register for a session's teacher, also ahead of SessionsTeacher for the same reason
            // as the Delete route above.
            routes.MapRoute(
               name: "BranchClassSessionsTeacherRegister",
               url: "Branch/Class/Sessions/Teacher/Register/{id}",
               defaults: new { controller = "BranchClassSessions", action = "SessionsTeacherRegister", id = UrlParameter.Optional }
            );

            // Comes after the Teacher Delete and Register routes: otherwise
            // Branch/Class/Sessions/Teacher/Delete would be read here as SessionsTeacher with id =
            // "Delete".
            routes.MapRoute(
                name: "BranchClassSessionsTeacher",
                url: "Branch/Class/Sessions/Teacher/{id}",
                defaults: new { controller = "BranchClassSessions", action = "SessionsTeacher", id = UrlParameter.Optional }
            );

            // File deletion for sessions, registered ahead of the SessionsFile route below.
            routes.MapRoute(
               name: "BranchClassSessionsFileDelete",
               url: "Branch/Class/Sessions/File/Delete/{id}",
               defaults: new { controller = "BranchClassSessions", action = "SessionsFileDelete", id = UrlParameter.Optional }
            );

            // File registration for sessions, also ahead of SessionsFile so the word Register is
            // matched as a literal.
            routes.MapRoute(
               name: "BranchClassSessionsFileRegister",
               url: "Branch/Class/Sessions/File/Register/{id}",
               defaults: new { controller = "BranchClassSessions", action = "SessionsFileRegister", id = UrlParameter.Optional }
            );

            // SessionsFile sits after its Delete and Register siblings;
            // Branch/Class/Sessions/File/5 calls it with id = "5".
            routes.MapRoute(
                name: "BranchClassSessionsFile",
                url: "Branch/Class/Sessions/File/{id}",
                defaults: new { controller = "BranchClassSessions", action = "SessionsFile", id = UrlParameter.Optional }
            );

            // Catch-all for the sessions prefix and last route of this group:
            // Branch/Class/Sessions opens Index with no id, Branch/Class/Sessions/8 with id = "8".
            // A new Branch/Class/Sessions/<word> route added below this one would lose its id-less
            // URL to this route, with id = "<word>".
            routes.MapRoute(
              name: "BranchClassSessions",
              url: "Branch/Class/Sessions/{id}",
              defaults: new { controller = "BranchClassSessions", action = "Index", id = UrlParameter.Optional }
            );
            #endregion
            #region Search

            // Class search routes go to the BranchClassSearch controller; this one and the four
            // below all precede the Search catch-all.
            routes.MapRoute(
               name: "BranchClassSearchRegistration",
               url: "Branch/Class/Search/Registration/{id}",
               defaults: new { controller = "BranchClassSearch", action = "Registration", id = UrlParameter.Optional }
            );

            // Attendance view of class search, five segments with an optional id.
            routes.MapRoute(
                name: "BranchClassSearchAttendance",
                url: "Branch/Class/Search/Attendance/{id}",
                defaults: new { controller = "BranchClassSearch", action = "Attendance", id = UrlParameter.Optional }
            );

            // Teacher view of class search; Branch/Class/Search/Teacher/4 passes id = "4".
            routes.MapRoute(
               name: "BranchClassSearchTeacher",
               url: "Branch/Class/Search/Teacher/{id}",
               defaults: new { controller = "BranchClassSearch", action = "Teacher", id = UrlParameter.Optional }
            );

            // Sessions view of class search, dispatched to BranchClassSearch.Sessions.
            routes.MapRoute(
               name: "BranchClassSearchSessions",
               url: "Branch/Class/Search/Sessions/{id}",
               defaults: new { controller = "BranchClassSearch", action = "Sessions", id = UrlParameter.Optional }
            );

            // Data action for class search, last of the literal sub-paths before the catch-all.
            routes.MapRoute(
              name: "BranchClassSearchData",
              url: "Branch/Class/Search/Data/{id}",
              defaults: new { controller = "BranchClassSearch", action = "Data", id = UrlParameter.Optional }
           );

            // Catch-all for class search, after its five literal sub-paths;
            // Branch/Class/Search/Data therefore reaches Data and not Index with id = "Data".
            routes.MapRoute(
             name: "BranchClassSearch",
             url: "Branch/Class/Search/{id}",
             defaults: new { controller = "BranchClassSearch", action = "Index", id = UrlParameter.Optional }
            );

            #endregion


            // Course group routes share the BranchCourse controller, and each action name carries
            // a Group prefix; here Branch/Course/Group/ComboBox/1 calls GroupComboBox.
            routes.MapRoute(
              name: "BranchCourseGroupComboBox",
              url: "Branch/Course/Group/ComboBox/{id}",
              defaults: new { controller = "BranchCourse", action = "GroupComboBox", id = UrlParameter.Optional }
            );

            // GroupData for course groups, optional id in the fifth segment.
            routes.MapRoute(
            name: "BranchCourseGroupData",
            url: "Branch/Course/Group/Data/{id}",
            defaults: new { controller = "BranchCourse", action = "GroupData", id = UrlParameter.Optional }
            );

            // GroupRegister for course groups, following the same flattened naming.
            routes.MapRoute(
            name: "BranchCourseGroupRegister",
            url: "Branch/Course/Group/Register/{id}",
            defaults: new { controller = "BranchCourse", action = "GroupRegister", id = UrlParameter.Optional }
            );

            // GroupDelete for course groups.
            routes.MapRoute(
            name: "BranchCourseGroupDelete",
            url: "Branch/Course/Group/Delete/{id}",
            defaults: new { controller = "BranchCourse", action = "GroupDelete", id = UrlParameter.Optional }
            );

            // The URL says IncreaseOrder but the action is IncreaseGroupOrder; the action named in
            // defaults, not the path text, decides which method runs, so renaming either side
            // means keeping this pair in step.
            routes.MapRoute(
             name: "BranchCourseGroupIncreaseOrder",
             url: "Branch/Course/Group/IncreaseOrder/{id}",
             defaults: new { controller = "BranchCourse", action = "IncreaseGroupOrder", id = UrlParameter.Optional }
            );

            // Mirror of the route above: path DecreaseOrder, action DecreaseGroupOrder.
            routes.MapRoute(
             name: "BranchCourseGroupDecreaseOrder",
             url: "Branch/Course/Group/DecreaseOrder/{id}",
             defaults: new { controller = "BranchCourse", action = "DecreaseGroupOrder", id = UrlParameter.Optional }
            );

            // Two optional parameters: Branch/Course/Salary/Data gives neither, .../Data/3 gives
            // DepartmentID = "3", and .../Data/3/8 adds CourseID = "8". A CourseID cannot be put
            // in the path without a DepartmentID before it, since segments bind left to right.
            routes.MapRoute(
               name: "BranchCourseSalaryData",
               url: "Branch/Course/Salary/Data/{DepartmentID}/{CourseID}",
               defaults: new { controller = "BranchCourse", action = "SalaryData", DepartmentID = UrlParameter.Optional, CourseID = UrlParameter.Optional }
            );

            // SalaryDelete for courses, back to the single optional id.
            routes.MapRoute(
               name: "BranchCourseSalaryDelete",
               url: "Branch/Course/Salary/Delete/{id}",
               defaults: new { controller = "BranchCourse", action = "SalaryDelete", id = UrlParameter.Optional }
            );

            // SalaryRegister for courses, optional id in the fifth segment.
            routes.MapRoute(
              name: "BranchCourseSalaryRegister",
              url: "Branch/Course/Salary/Register/{id}",
              defaults: new { controller = "BranchCourse", action = "SalaryRegister", id = UrlParameter.Optional }
            );

            // SalaryJsonList for courses; the route only chooses the action, and whatever format
            // the result takes is set by the action.
            routes.MapRoute(
              name: "BranchCourseSalaryJsonList",
              url: "Branch/Course/Salary/JsonList/{id}",
              defaults: new { controller = "BranchCourse", action = "SalaryJsonList", id = UrlParameter.Optional }
            );

            // Stuff sub-resource of a course, mapped to BranchCourse.StuffData.
            routes.MapRoute(
              name: "BranchCourseStuffData",
              url: "Branch/Course/Stuff/Data/{id}",
              defaults: new { controller = "BranchCourse", action = "StuffData", id = UrlParameter.Optional }
            );

            // StuffRegister for courses.
            routes.MapRoute(
               name: "BranchCourseStuffRegister",
               url: "Branch/Course/Stuff/Register/{id}",
               defaults: new { controller = "BranchCourse", action = "StuffRegister", id = UrlParameter.Optional }
            );

            // StuffDelete for courses, completing the Stuff trio.
            routes.MapRoute(
              name: "BranchCourseStuffDelete",
              url: "Branch/Course/Stuff/Delete/{id}",
              defaults: new { controller = "BranchCourse", action = "StuffDelete", id = UrlParameter.Optional }
            );

            // Prerequisite sub-resource of a course, starting with PrerequisiteDelete.
            routes.MapRoute(
              name: "BranchCoursePrerequisiteDelete",
              url: "Branch/Course/Prerequisite/Delete/{id}",
              defaults: new { controller = "BranchCourse", action = "PrerequisiteDelete", id = UrlParameter.Optional }
            );

            // PrerequisiteRegister for courses.
            routes.MapRoute(
              name: "BranchCoursePrerequisiteRegister",
              url: "Branch/Course/Prerequisite/Register/{id}",
              defaults: new { controller = "BranchCourse", action = "PrerequisiteRegister", id = UrlParameter.Optional }
            );

            // PrerequisiteData for courses, listing counterpart of the two routes above.
            routes.MapRoute(
              name: "BranchCoursePrerequisiteData",
              url: "Branch/Course/Prerequisite/Data/{id}",
              defaults: new { controller = "BranchCourse", action = "PrerequisiteData", id = UrlParameter.Optional }
            );

            // TeacherRegister under Branch/Course, handled by BranchCourse and not by the
            // BranchTeacher controller.
            routes.MapRoute(
               name: "BranchCourseTeacherRegister",
               url: "Branch/Course/Teacher/Register/{id}",
               defaults: new { controller = "BranchCourse", action = "TeacherRegister", id = UrlParameter.Optional }
            );

            // Course listing filtered by up to two optional segments: Branch/Course/Data/2/5 binds
            // DepartmentID = "2" and GroupID = "5", and Branch/Course/Data binds neither.
            routes.MapRoute(
              name: "BranchCourseData",
              url: "Branch/Course/Data/{DepartmentID}/{GroupID}",
              defaults: new { controller = "BranchCourse", action = "Data", DepartmentID = UrlParameter.Optional, GroupID = UrlParameter.Optional }
            );

            // Delete for courses. Its fourth segment is the id, while the Group and Salary routes
            // above carry fixed words there, so none of them overlap.
            routes.MapRoute(
              name: "BranchCourseDelete",
              url: "Branch/Course/Delete/{id}",
              defaults: new { controller = "BranchCourse", action = "Delete", id = UrlParameter.Optional }
            );


            // IncreaseOrder for a course; unlike the group route above, here the path word and the
            // action name are the same.
            routes.MapRoute(
                name: "BranchCourseIncreaseOrder",
                url: "Branch/Course/IncreaseOrder/{id}",
                defaults: new { controller = "BranchCourse", action = "IncreaseOrder", id = UrlParameter.Optional }
            );

            // DecreaseOrder for a course, mirror of the route above.
            routes.MapRoute(
               name: "BranchCourseDecreaseOrder",
               url: "Branch/Course/DecreaseOrder/{id}",
               defaults: new { controller = "BranchCourse", action = "DecreaseOrder", id = UrlParameter.Optional }
            );

            // Register for courses, optional id in the fourth segment.
            routes.MapRoute(
             name: "BranchCourseRegister",
             url: "Branch/Course/Register/{id}",
             defaults: new { controller = "BranchCourse", action = "Register", id = UrlParameter.Optional }
            );

            // ComboBox with the same DepartmentID/GroupID pair as the Data route:
            // Branch/Course/ComboBox/2 filters by department only.
            routes.MapRoute(
               name: "BranchCourseComboBox",
               url: "Branch/Course/ComboBox/{DepartmentID}/{GroupID}",
               defaults: new { controller = "BranchCourse", action = "ComboBox", DepartmentID = UrlParameter.Optional, GroupID = UrlParameter.Optional }
            );

            // Select action for courses; Branch/Course/Select/9 passes id = "9".
            routes.MapRoute(
               name: "BranchCourseSelect",
               url: "Branch/Course/Select/{id}",
               defaults: new { controller = "BranchCourse", action = "Select", id = UrlParameter.Optional }
            );

            // Exact Branch/Course path; its id default has no segment, so Index sees an id only
            // from outside the path.
            routes.MapRoute(
               name: "BranchCourse",
               url: "Branch/Course",
               defaults: new { controller = "BranchCourse", action = "Index", id = UrlParameter.Optional }
            );


            // First of the registration routes for the BranchRegistration controller; all of these
            // precede the Branch/Registration/{id} catch-all at the end of the group.
            routes.MapRoute(
               name: "BranchRegistrationTime",
               url: "Branch/Registration/Time/{id}",
               defaults: new { controller = "BranchRegistration", action = "Time", id = UrlParameter.Optional }
            );

            // Teacher view of a registration, selected by the optional trailing id.
            routes.MapRoute(
               name: "BranchRegistrationTeacher",
               url: "Branch/Registration/Teacher/{id}",
               defaults: new { controller = "BranchRegistration", action = "Teacher", id = UrlParameter.Optional }
            );

            // Register action for registrations; Branch/Registration/Register/4 passes id = "4".
            routes.MapRoute(
               name: "BranchRegistrationRegister",
               url: "Branch/Registration/Register/{id}",
               defaults: new { controller = "BranchRegistration", action = "Register", id = UrlParameter.Optional }
            );

            // Delete for registrations.
            routes.MapRoute(
              name: "BranchRegistrationDelete",
              url: "Branch/Registration/Delete/{id}",
              defaults: new { controller = "BranchRegistration", action = "Delete", id = UrlParameter.Optional }
            );

            // Cancel for registrations. It does not catch CancelWage URLs, since a literal must
            // equal the whole segment.
            routes.MapRoute(
              name: "BranchRegistrationCancel",
              url: "Branch/Registration/Cancel/{id}",
              defaults: new { controller = "BranchRegistration", action = "Cancel", id = UrlParameter.Optional }
            );

            // CancelWage is its own literal, so Branch/Registration/CancelWage/4 reaches
            // CancelWage with id = "4" regardless of the Cancel route just above.
            routes.MapRoute(
              name: "BranchRegistrationCancelWage",
              url: "Branch/Registration/CancelWage/{id}",
              defaults: new { controller = "BranchRegistration", action = "CancelWage", id = UrlParameter.Optional }
            );

            // Payment view of a registration, optional id in the fourth segment.
            routes.MapRoute(
              name: "BranchRegistrationPayment",
              url: "Branch/Registration/Payment/{id}",
              defaults: new { controller = "BranchRegistration", action = "Payment", id = UrlParameter.Optional }
            );

            // Suspend action for registrations.
            routes.MapRoute(
              name: "BranchRegistrationSuspend",
              url: "Branch/Registration/Suspend/{id}",
              defaults: new { controller = "BranchRegistration", action = "Suspend", id = UrlParameter.Optional }
            );

            // Other action for registrations; the path word and action name match as they stand.
            routes.MapRoute(
              name: "BranchRegistrationOther",
              url: "Branch/Registration/Other/{id}",
              defaults: new { controller = "BranchRegistration", action = "Other", id = UrlParameter.Optional }
            );

            // Change action for registrations, optional trailing id.
            routes.MapRoute(
              name: "BranchRegistrationChange",
              url: "Branch/Registration/Change/{id}",
              defaults: new { controller = "BranchRegistration", action = "Change", id = UrlParameter.Optional }
            );

            // New action for registrations; Branch/Registration/New opens it with no id.
            routes.MapRoute(
                name: "BranchRegistrationNew",
                url: "Branch/Registration/New/{id}",
                defaults: new { controller = "BranchRegistration", action = "New", id = UrlParameter.Optional }
            );

            // Waiting action on BranchRegistration, distinct from the BranchWaiting controller
            // that owns Branch/Waiting/... below.
            routes.MapRoute(
                name: "BranchRegistrationWaiting",
                url: "Branch/Registration/Waiting/{id}",
                defaults: new { controller = "BranchRegistration", action = "Waiting", id = UrlParameter.Optional }
            );

            // Invoice action for registrations, optional trailing id.
            routes.MapRoute(
               name: "BranchRegistrationInvoice",
               url: "Branch/Registration/Invoice/{id}",
               defaults: new { controller = "BranchRegistration", action = "Invoice", id = UrlParameter.Optional }
            );

            // StuffRegister for registrations, registered ahead of the Stuff route below so
            // Register is matched as a literal.
            routes.MapRoute(
             name: "BranchRegistrationStuffRegister",
             url: "Branch/Registration/Stuff/Register/{id}",
             defaults: new { controller = "BranchRegistration", action = "StuffRegister", id = UrlParameter.Optional }
            );

            // StuffDelete for registrations, also ahead of the Stuff route.
            routes.MapRoute(
              name: "BranchRegistrationStuffDelete",
              url: "Branch/Registration/Stuff/Delete/{id}",
              defaults: new { controller = "BranchRegistration", action = "StuffDelete", id = UrlParameter.Optional }
            );

            // Comes after StuffRegister and StuffDelete: in reverse order
            // Branch/Registration/Stuff/Delete would be read here as Stuff with id = "Delete".
            routes.MapRoute(
              name: "BranchRegistrationStuff",
              url: "Branch/Registration/Stuff/{id}",
              defaults: new { controller = "BranchRegistration", action = "Stuff", id = UrlParameter.Optional }
            );

            // DiscountRegister for registrations, ahead of the Discount route for the same
            // ordering reason as the Stuff trio.
            routes.MapRoute(
             name: "BranchRegistrationDiscountRegister",
             url: "Branch/Registration/Discount/Register/{id}",
             defaults: new { controller = "BranchRegistration", action = "DiscountRegister", id = UrlParameter.Optional }
            );

            // DiscountDelete for registrations.
            routes.MapRoute(
              name: "BranchRegistrationDiscountDelete",
              url: "Branch/Registration/Discount/Delete/{id}",
              defaults: new { controller = "BranchRegistration", action = "DiscountDelete", id = UrlParameter.Optional }
            );

            // Discount view, after its Register and Delete siblings;
            // Branch/Registration/Discount/6 calls Discount with id = "6".
            routes.MapRoute(
              name: "BranchRegistrationDiscount",
              url: "Branch/Registration/Discount/{id}",
              defaults: new { controller = "BranchRegistration", action = "Discount", id = UrlParameter.Optional }
            );

            // Four literal segments plus id; the path reads Customer/Discount but the action is
            // named CustomerDiscounts, so looking the action up from the URL text needs the plural
            // form.
            routes.MapRoute(
                 name: "BranchRegistrationCustomerDiscount",
                 url: "Branch/Registration/Customer/Discount/{id}",
                 defaults: new { controller = "BranchRegistration", action = "CustomerDiscounts", id = UrlParameter.Optional }
            );

            // Data action for registrations, optional trailing id.
            routes.MapRoute(
               name: "BranchRegistrationData",
               url: "Branch/Registration/Data/{id}",
               defaults: new { controller = "BranchRegistration", action = "Data", id = UrlParameter.Optional }
            );

            // Sms action for registrations.
            routes.MapRoute(
              name: "BranchRegistrationSms",
              url: "Branch/Registration/Sms/{id}",
              defaults: new { controller = "BranchRegistration", action = "Sms", id = UrlParameter.Optional }
            );

            // Message action for registrations, last literal sub-path before the catch-all.
            routes.MapRoute(
              name: "BranchRegistrationMessage",
              url: "Branch/Registration/Message/{id}",
              defaults: new { controller = "BranchRegistration", action = "Message", id = UrlParameter.Optional }
            );

            // Catch-all placed after the 23 more specific Branch/Registration routes above:
            // Branch/Registration/15 opens Index with id = "15". Moved higher, it would take every
            // three-segment URL such as Branch/Registration/Cancel with id = "Cancel".
            routes.MapRoute(
                name: "BranchRegistration",
                url: "Branch/Registration/{id}",
                defaults: new { controller = "BranchRegistration", action = "Index", id = UrlParameter.Optional }
            );

            // First of the waiting-list routes on the BranchWaiting controller, all ahead of the
            // Branch/Waiting/{id} catch-all.
            routes.MapRoute(
              name: "BranchWaitingData",
              url: "Branch/Waiting/Data/{id}",
              defaults: new { controller = "BranchWaiting", action = "Data", id = UrlParameter.Optional }
            );

            // Course view for the waiting list, optional trailing id.
            routes.MapRoute(
              name: "BranchWaitingCourse",
              url: "Branch/Waiting/Course/{id}",
              defaults: new { controller = "BranchWaiting", action = "Course", id = UrlParameter.Optional }
            );

            // Filters action for the waiting list.
            routes.MapRoute(
               name: "BranchWaitingFilters",
               url: "Branch/Waiting/Filters/{id}",
               defaults: new { controller = "BranchWaiting", action = "Filters", id = UrlParameter.Optional }
            );

            // Register for the waiting list; Branch/Waiting/Register/3 passes id = "3".
            routes.MapRoute(
              name: "BranchWaitingRegister",
              url: "Branch/Waiting/Register/{id}",
              defaults: new { controller = "BranchWaiting", action = "Register", id = UrlParameter.Optional }
            );

            // Delete for the waiting list.
            routes.MapRoute(
              name: "BranchWaitingDelete",
              url: "Branch/Waiting/Delete/{id}",
              defaults: new { controller = "BranchWaiting", action = "Delete", id = UrlParameter.Optional }
            );
            // Cancel for the waiting list, optional trailing id.
            routes.MapRoute(
              name: "BranchWaitingCancel",
              url: "Branch/Waiting/Cancel/{id}",
              defaults: new { controller = "BranchWaiting", action = "Cancel", id = UrlParameter.Optional }
            );

            // Registration action on the waiting list; the path word and action name are the same.
            routes.MapRoute(
              name: "BranchWaitingRegistration",
              url: "Branch/Waiting/Registration/{id}",
              defaults: new { controller = "BranchWaiting", action = "Registration", id = UrlParameter.Optional }
            );

            // PaymentRegister, registered ahead of the Payment route so Register is taken as a
            // literal.
            routes.MapRoute(
              name: "BranchWaitingPaymentRegister",
              url: "Branch/Waiting/Payment/Register/{id}",
              defaults: new { controller = "BranchWaiting", action = "PaymentRegister", id = UrlParameter.Optional }
            );

            // PaymentDelete, also ahead of the Payment route.
            routes.MapRoute(
              name: "BranchWaitingPaymentDelete",
              url: "Branch/Waiting/Payment/Delete/{id}",
              defaults: new { controller = "BranchWaiting", action = "PaymentDelete", id = UrlParameter.Optional }
            );

            // Payment view after its Register and Delete siblings; otherwise
            // Branch/Waiting/Payment/Delete would reach Payment with id = "Delete".
            routes.MapRoute(
              name: "BranchWaitingPayment",
              url: "Branch/Waiting/Payment/{id}",
              defaults: new { controller = "BranchWaiting", action = "Payment", id = UrlParameter.Optional }
            );

            // DiscountRegister for the waiting list; there is no plain Discount route in this
            // group.
            routes.MapRoute(
              name: "BranchWaitingDiscountRegister",
              url: "Branch/Waiting/Discount/Register/{id}",
              defaults: new { controller = "BranchWaiting", action = "DiscountRegister", id = UrlParameter.Optional }
            );

            // DiscountDelete for the waiting list.
            routes.MapRoute(
              name: "BranchWaitingDiscountDelete",
              url: "Branch/Waiting/Discount/Delete/{id}",
              defaults: new { controller = "BranchWaiting", action = "DiscountDelete", id = UrlParameter.Optional }
            );

            // Invoice for the waiting list, optional trailing id.
            routes.MapRoute(
              name: "BranchWaitingInvoice",
              url: "Branch/Waiting/Invoice/{id}",
              defaults: new { controller = "BranchWaiting", action = "Invoice", id = UrlParameter.Optional }
            );

            // StuffRegister, ahead of the Stuff route below.
            routes.MapRoute(
             name: "BranchWaitingStuffRegister",
             url: "Branch/Waiting/Stuff/Register/{id}",
             defaults: new { controller = "BranchWaiting", action = "StuffRegister", id = UrlParameter.Optional }
            );

            // StuffDelete, ahead of the Stuff route below.
            routes.MapRoute(
              name: "BranchWaitingStuffDelete",
              url: "Branch/Waiting/Stuff/Delete/{id}",
              defaults: new { controller = "BranchWaiting", action = "StuffDelete", id = UrlParameter.Optional }
            );

            // Stuff view, placed after its Register and Delete siblings for the usual ordering
            // reason.
            routes.MapRoute(
              name: "BranchWaitingStuff",
              url: "Branch/Waiting/Stuff/{id}",
              defaults: new { controller = "BranchWaiting", action = "Stuff", id = UrlParameter.Optional }
            );

            // Sms action for the waiting list.
            routes.MapRoute(
               name: "BranchWaitingSms",
               url: "Branch/Waiting/Sms/{id}",
               defaults: new { controller = "BranchWaiting", action = "Sms", id = UrlParameter.Optional }
            );

            // Message action for the waiting list.
            routes.MapRoute(
               name: "BranchWaitingMessage",
               url: "Branch/Waiting/Message/{id}",
               defaults: new { controller = "BranchWaiting", action = "Message", id = UrlParameter.Optional }
            );

            // StudentRegister for the waiting list: four literal segments plus an optional id.
            routes.MapRoute(
                name: "BranchWaitingStudentRegister",
                url: "Branch/Waiting/Student/Register/{id}",
                defaults: new { controller = "BranchWaiting", action = "StudentRegister", id = UrlParameter.Optional }
            );

            // Catch-all for the waiting list, last in its group: Branch/Waiting opens Index with
            // no id and Branch/Waiting/9 with id = "9".
            routes.MapRoute(
                name: "BranchWaiting",
                url: "Branch/Waiting/{id}",
                defaults: new { controller = "BranchWaiting", action = "Index", id = UrlParameter.Optional }
            );

            // First of the salary routes on the BranchSalary controller, all ahead of the
            // Branch/Salary/{id} catch-all.
            routes.MapRoute(
             name: "BranchSalaryRegistrations",
             url: "Branch/Salary/Registrations/{id}",
             defaults: new { controller = "BranchSalary", action = "Registrations", id = UrlParameter.Optional }
            );

            // Register for salary records, optional trailing id.
            routes.MapRoute(
              name: "BranchSalaryRegister",
              url: "Branch/Salary/Register/{id}",
              defaults: new { controller = "BranchSalary", action = "Register", id = UrlParameter.Optional }
            );

            // Delete for salary records.
            routes.MapRoute(
              name: "BranchSalaryDelete",
              url: "Branch/Salary/Delete/{id}",
              defaults: new { controller = "BranchSalary", action = "Delete", id = UrlParameter.Optional }
            );

            // Data action for salary records.
            routes.MapRoute(
              name: "BranchSalaryData",
              url: "Branch/Salary/Data/{id}",
              defaults: new { controller = "BranchSalary", action = "Data", id = UrlParameter.Optional }
            );

            // DiscountRegister for salary records; there is no plain Discount route in this group.
            routes.MapRoute(
              name: "BranchSalaryDiscountRegister",
              url: "Branch/Salary/Discount/Register/{id}",
              defaults: new { controller = "BranchSalary", action = "DiscountRegister", id = UrlParameter.Optional }
            );

            // DiscountDelete for salary records.
            routes.MapRoute(
              name: "BranchSalaryDiscountDelete",
              url: "Branch/Salary/Discount/Delete/{id}",
              defaults: new { controller = "BranchSalary", action = "DiscountDelete", id = UrlParameter.Optional }
            );

            // StuffRegister for salary records.
            routes.MapRoute(
             name: "BranchSalaryStuffRegister",
             url: "Branch/Salary/Stuff/Register/{id}",
             defaults: new { controller = "BranchSalary", action = "StuffRegister", id = UrlParameter.Optional }
            );

            // StuffDelete for salary records.
            routes.MapRoute(
              name: "BranchSalaryStuffDelete",
              url: "Branch/Salary/Stuff/Delete/{id}",
              defaults: new { controller = "BranchSalary", action = "StuffDelete", id = UrlParameter.Optional }
            );

            // HonestyRegister, ahead of the Honesty route so Register is matched as a literal.
            routes.MapRoute(
              name: "BranchSalaryHonestyRegister",
              url: "Branch/Salary/Honesty/Register/{id}",
              defaults: new { controller = "BranchSalary", action = "HonestyRegister", id = UrlParameter.Optional }
            );

            // HonestyDelete, ahead of the Honesty route.
            routes.MapRoute(
                name: "BranchSalaryHonestyDelete",
                url: "Branch/Salary/Honesty/Delete/{id}",
                defaults: new { controller = "BranchSalary", action = "HonestyDelete", id = UrlParameter.Optional }
            );

            // HonestyReturn, the third literal sub-path that has to come before Honesty;
            // Branch/Salary/Honesty/Return/2 passes id = "2".
            routes.MapRoute(
             name: "BranchSalaryHonestyReturn",
             url: "Branch/Salary/Honesty/Return/{id}",
             defaults: new { controller = "BranchSalary", action = "HonestyReturn", id = UrlParameter.Optional }
            );

            // Honesty view after its three literal siblings; Branch/Salary/Honesty/2 calls Honesty
            // with id = "2".
            routes.MapRoute(
              name: "BranchSalaryHonesty",
              url: "Branch/Salary/Honesty/{id}",
              defaults: new { controller = "BranchSalary", action = "Honesty", id = UrlParameter.Optional }
            );

            // Catch-all for salary, last in its group, so three-segment URLs such as
            // Branch/Salary/Data have already been taken by the routes above.
            routes.MapRoute(
                name: "BranchSalary",
                url: "Branch/Salary/{id}",
                defaults: new { controller = "BranchSalary", action = "Index", id = UrlParameter.Optional }
            );

            // First of the stuff routes on the BranchStuff controller, ahead of the
            // Branch/Stuff/{id} catch-all.
            routes.MapRoute(
               name: "BranchStuffData",
               url: "Branch/Stuff/Data/{id}",
               defaults: new { controller = "BranchStuff", action = "Data", id = UrlParameter.Optional }
            );

            // Delete for stuff items, optional trailing id.
            routes.MapRoute(
               name: "BranchStuffDelete",
               url: "Branch/Stuff/Delete/{id}",
               defaults: new { controller = "BranchStuff", action = "Delete", id = UrlParameter.Optional }
            );

            // Register for stuff items.
            routes.MapRoute(
               name: "BranchStuffRegister",
               url: "Branch/Stuff/Register/{id}",
               defaults: new { controller = "BranchStuff", action = "Register", id = UrlParameter.Optional }
            );

            // ComboBox data for stuff items.
            routes.MapRoute(
               name: "BranchStuffComboBox",
               url: "Branch/Stuff/ComboBox/{id}",
               defaults: new { controller = "BranchStuff", action = "ComboBox", id = UrlParameter.Optional }
            );

            // Group sub-resource of stuff, flattened into BranchStuff actions with a Group prefix,
            // here GroupData.
            routes.MapRoute(
                name: "BranchStuffGroupData",
                url: "Branch/Stuff/Group/Data/{id}",
                defaults: new { controller = "BranchStuff", action = "GroupData", id = UrlParameter.Optional }
            );

            // GroupDelete for stuff groups.
            routes.MapRoute(
             name: "BranchStuffGroupDelete",
             url: "Branch/Stuff/Group/Delete/{id}",
             defaults: new { controller = "BranchStuff", action = "GroupDelete", id = UrlParameter.Optional }
            );

            // GroupRegister for stuff groups.
            routes.MapRoute(
             name: "BranchStuffGroupRegister",
             url: "Branch/Stuff/Group/Register/{id}",
             defaults: new { controller = "BranchStuff", action = "GroupRegister", id = UrlParameter.Optional }
            );

            // GroupComboBox for stuff groups, last of the group routes.
            routes.MapRoute(
              name: "BranchStuffGroupComboBox",
              url: "Branch/Stuff/Group/ComboBox/{id}",
              defaults: new { controller = "BranchStuff", action = "GroupComboBox", id = UrlParameter.Optional }
            );

            // Catch-all for stuff, after all the literal sub-paths above; Branch/Stuff/ComboBox
            // therefore reaches ComboBox and not Index.
            routes.MapRoute(
                name: "BranchStuff",
                url: "Branch/Stuff/{id}",
                defaults: new { controller = "BranchStuff", action = "Index", id = UrlParameter.Optional }
            );

            // File type routes go to BranchFileType. The first segment after Branch is the whole
            // word FileType, so these never overlap with the Branch/File routes further down.
            routes.MapRoute(
            name: "BranchFileTypeDelete",
            url: "Branch/FileType/Delete/{id}",
            defaults: new { controller = "BranchFileType", action = "Delete", id = UrlParameter.Optional }
            );

            // Register for file types, optional trailing id.
            routes.MapRoute(
            name: "BranchFileTypeRegister",
            url: "Branch/FileType/Register/{id}",
            defaults: new { controller = "BranchFileType", action = "Register", id = UrlParameter.Optional }
            );

            // Catch-all for file types, after Delete and Register so those words are not taken as
            // ids.
            routes.MapRoute(
                name: "BranchFileType",
                url: "Branch/FileType/{id}",
                defaults: new { controller = "BranchFileType", action = "Index", id = UrlParameter.Optional }
            );

            // Charge place routes go to BranchChargePlace; Branch/ChargePlace/Delete/2 calls
            // Delete with id = "2".
            routes.MapRoute(
            name: "BranchChargePlaceDelete",
            url: "Branch/ChargePlace/Delete/{id}",
            defaults: new { controller = "BranchChargePlace", action = "Delete", id = UrlParameter.Optional }
            );

            // Register for charge places.
            routes.MapRoute(
            name: "BranchChargePlaceRegister",
            url: "Branch/ChargePlace/Register/{id}",
            defaults: new { controller = "BranchChargePlace", action = "Register", id = UrlParameter.Optional }
            );

            // ComboBox data for charge places.
            routes.MapRoute(
              name: "BranchChargePlaceComboBox",
              url: "Branch/ChargePlace/ComboBox/{id}",
              defaults: new { controller = "BranchChargePlace", action = "ComboBox", id = UrlParameter.Optional }
            );

            // Catch-all for charge places, last in its group.
            routes.MapRoute(
                name: "BranchChargePlace",
                url: "Branch/ChargePlace/{id}",
                defaults: new { controller = "BranchChargePlace", action = "Index", id = UrlParameter.Optional }
            );

            // Marketing routes go to BranchMarketing, starting with Delete.
            routes.MapRoute(
            name: "BranchMarketingDelete",
            url: "Branch/Marketing/Delete/{id}",
            defaults: new { controller = "BranchMarketing", action = "Delete", id = UrlParameter.Optional }
            );

            // Register for marketing, optional trailing id.
            routes.MapRoute(
            name: "BranchMarketingRegister",
            url: "Branch/Marketing/Register/{id}",
            defaults: new { controller = "BranchMarketing", action = "Register", id = UrlParameter.Optional }
            );

            // Exact Branch/Marketing path; with no parameter segment it matches only that URL.
            routes.MapRoute(
                name: "BranchMarketing",
                url: "Branch/Marketing",
                defaults: new { controller = "BranchMarketing", action = "Index" }
            );

            // Unlike most groups, the plain route comes first here; that does not change matching,
            // because Branch/Description has no parameter segment and cannot match
            // Branch/Description/Delete/5.
            routes.MapRoute(
                name: "BranchDescription",
                url: "Branch/Description",
                defaults: new { controller = "BranchDescription", action = "Index" }
            );

            // Delete for descriptions, reached even though the exact Branch/Description route
            // precedes it.
            routes.MapRoute(
            name: "BranchDescriptionDelete",
            url: "Branch/Description/Delete/{id}",
            defaults: new { controller = "BranchDescription", action = "Delete", id = UrlParameter.Optional }
            );

            // Register for descriptions.
            routes.MapRoute(
            name: "BranchDescriptionRegister",
            url: "Branch/Description/Register/{id}",
            defaults: new { controller = "BranchDescription", action = "Register", id = UrlParameter.Optional }
            );

            // Holiday routes go to BranchHoliday, starting with Delete.
            routes.MapRoute(
            name: "BranchHolidayDelete",
            url: "Branch/Holiday/Delete/{id}",
            defaults: new { controller = "BranchHoliday", action = "Delete", id = UrlParameter.Optional }
            );

            // Register for holidays, optional trailing id.
            routes.MapRoute(
            name: "BranchHolidayRegister",
            url: "Branch/Holiday/Register/{id}",
            defaults: new { controller = "BranchHoliday", action = "Register", id = UrlParameter.Optional }
            );

            // Exact Branch/Holiday path for the holiday list.
            routes.MapRoute(
                name: "BranchHoliday",
                url: "Branch/Holiday",
                defaults: new { controller = "BranchHoliday", action = "Index" }
            );

            // Exact Branch/Student; the longer Branch/Student/Search/... routes were registered
            // near the top of this method, and this route cannot capture any of them.
            routes.MapRoute(
              name: "BranchStudent",
              url: "Branch/Student",
              defaults: new { controller = "BranchStudent", action = "Index" }
            );

            // Student listing binds its optional segment as PageIndex: Branch/Student/Data/3 gives
            // PageIndex = "3".
            routes.MapRoute(
              name: "BranchStudentData",
              url: "Branch/Student/Data/{PageIndex}",
              defaults: new { controller = "BranchStudent", action = "Data", PageIndex = UrlParameter.Optional }
           );

            // Delete for students, optional trailing id.
            routes.MapRoute(
              name: "BranchStudentDelete",
              url: "Branch/Student/Delete/{id}",
              defaults: new { controller = "BranchStudent", action = "Delete", id = UrlParameter.Optional }
           );

            // Register for students; the bare path and the path with an id reach the same action.
            routes.MapRoute(
              name: "BranchStudentRegister",
              url: "Branch/Student/Register/{id}",
              defaults: new { controller = "BranchStudent", action = "Register", id = UrlParameter.Optional }
            );

            // Excel action for students; the route only selects the action, and the response type
            // is up to the action.
            routes.MapRoute(
                name: "BranchStudentExcel",
                url: "Branch/Student/Excel/{id}",
                defaults: new { controller = "BranchStudent", action = "Excel", id = UrlParameter.Optional }
             );

            // Sms action for students.
            routes.MapRoute(
                name: "BranchStudentSms",
                url: "Branch/Student/Sms/{id}",
                defaults: new { controller = "BranchStudent", action = "Sms", id = UrlParameter.Optional }
            );

            // Message action for students.
            routes.MapRoute(
                name: "BranchStudentMessage",
                url: "Branch/Student/Message/{id}",
                defaults: new { controller = "BranchStudent", action = "Message", id = UrlParameter.Optional }
            );

            // RFID sub-resource of students: Branch/Student/RFID/Register/4 calls RFIDRegister
            // with id = "4".
            routes.MapRoute(
                name: "BranchStudentRFIDRegister",
                url: "Branch/Student/RFID/Register/{id}",
                defaults: new { controller = "BranchStudent", action = "RFIDRegister", id = UrlParameter.Optional }
            );

            // RFIDSearch for students; Search is the fourth segment here, so this never competes
            // with the Branch/Student/Search/... routes, whose third segment is Search.
            routes.MapRoute(
                 name: "BranchStudentRFIDSearch",
                 url: "Branch/Student/RFID/Search/{id}",
                 defaults: new { controller = "BranchStudent", action = "RFIDSearch", id = UrlParameter.Optional }
            );

            // Teacher listing binds its optional segment as PageIndex, like the student listing
            // above.
            routes.MapRoute(
              name: "BranchTeacherData",
              url: "Branch/Teacher/Data/{PageIndex}",
              defaults: new { controller = "BranchTeacher", action = "Data", PageIndex = UrlParameter.Optional }
            );

            // Delete for teachers, optional trailing id.
            routes.MapRoute(
              name: "BranchTeacherDelete",
              url: "Branch/Teacher/Delete/{id}",
              defaults: new { controller = "BranchTeacher", action = "Delete", id = UrlParameter.Optional }
           );

            // Register for teachers.
            routes.MapRoute(
              name: "BranchTeacherRegister",
              url: "Branch/Teacher/Register/{id}",
              defaults: new { controller = "BranchTeacher", action = "Register", id = UrlParameter.Optional }
            );

            // ComboBox data for teachers.
            routes.MapRoute(
                name: "BranchTeacherComboBox",
                url: "Branch/Teacher/ComboBox/{id}",
                defaults: new { controller = "BranchTeacher", action = "ComboBox", id = UrlParameter.Optional }
             );

            // Sms action for teachers.
            routes.MapRoute(
                name: "BranchTeacherSms",
                url: "Branch/Teacher/Sms/{id}",
                defaults: new { controller = "BranchTeacher", action = "Sms", id = UrlParameter.Optional }
            );

            // Message action for teachers.
            routes.MapRoute(
                name: "BranchTeacherMessage",
                url: "Branch/Teacher/Message/{id}",
                defaults: new { controller = "BranchTeacher", action = "Message", id = UrlParameter.Optional }
            );

            // RFIDRegister for teachers, mirror of the student RFID route.
            routes.MapRoute(
                name: "BranchTeacherRFIDRegister",
                url: "Branch/Teacher/RFID/Register/{id}",
                defaults: new { controller = "BranchTeacher", action = "RFIDRegister", id = UrlParameter.Optional }
            );

            // RFIDSearch for teachers.
            routes.MapRoute(
                 name: "BranchTeacherRFIDSearch",
                 url: "Branch/Teacher/RFID/Search/{id}",
                 defaults: new { controller = "BranchTeacher", action = "RFIDSearch", id = UrlParameter.Optional }
            );

            // Course class-type deletion, six segments in all, registered before the shorter
            // ClassType and Course routes so neither takes the word Delete as its id.
            routes.MapRoute(
             name: "BranchTeacherCourseClassTypeDelete",
             url: "Branch/Teacher/Course/ClassType/Delete/{id}",
             defaults: new { controller = "BranchTeacher", action = "CourseClassTypeDelete", id = UrlParameter.Optional }
            );

            // Course class-type registration, also ahead of the ClassType route below.
            routes.MapRoute(
              name: "BranchTeacherCourseClassTypeRegister",
              url: "Branch/Teacher/Course/ClassType/Register/{id}",
              defaults: new { controller = "BranchTeacher", action = "CourseClassTypeRegister", id = UrlParameter.Optional }
            );

            // ClassType view after its Delete and Register siblings; it must also precede the
            // Course route below, which would otherwise read Branch/Teacher/Course/ClassType as
            // Course with id = "ClassType".
            routes.MapRoute(
              name: "BranchTeacherCourseClassType",
              url: "Branch/Teacher/Course/ClassType/{id}",
              defaults: new { controller = "BranchTeacher", action = "CourseClassType", id = UrlParameter.Optional }
            );

            // CourseDelete for teachers, ahead of the Course route.
            routes.MapRoute(
                name: "BranchTeacherCourseDelete",
                url: "Branch/Teacher/Course/Delete/{id}",
                defaults: new { controller = "BranchTeacher", action = "CourseDelete", id = UrlParameter.Optional }
            );

            // CourseRegister for teachers, ahead of the Course route.
            routes.MapRoute(
                name: "BranchTeacherCourseRegister",
                url: "Branch/Teacher/Course/Register/{id}",
                defaults: new { controller = "BranchTeacher", action = "CourseRegister", id = UrlParameter.Optional }
            );

            // Course view for teachers, after every Branch/Teacher/Course/<word> route above it.
            routes.MapRoute(
              name: "BranchTeacherCourse",
              url: "Branch/Teacher/Course/{id}",
              defaults: new { controller = "BranchTeacher", action = "Course", id = UrlParameter.Optional }
            );

            // Time details deletion, the deepest time path, registered ahead of the TimeDetails
            // and Time routes.
            routes.MapRoute(
              name: "BranchTeacherTimeDetailsDelete",
              url: "Branch/Teacher/Time/Details/Delete/{id}",
              defaults: new { controller = "BranchTeacher", action = "TimeDetailsDelete", id = UrlParameter.Optional }
            );

            // Time details registration, also ahead of the shorter time routes.
            routes.MapRoute(
              name: "BranchTeacherTimeDetailsRegister",
              url: "Branch/Teacher/Time/Details/Register/{id}",
              defaults: new { controller = "BranchTeacher", action = "TimeDetailsRegister", id = UrlParameter.Optional }
           );

            // TimeDetails view after its Delete and Register siblings; it must also precede the
            // Time route, which would otherwise read Branch/Teacher/Time/Details with id =
            // "Details".
            routes.MapRoute(
              name: "BranchTeacherTimeDetails",
              url: "Branch/Teacher/Time/Details/{id}",
              defaults: new { controller = "BranchTeacher", action = "TimeDetails", id = UrlParameter.Optional }
            );

            // TimeDelete for teachers, ahead of the Time route.
            routes.MapRoute(
              name: "BranchTeacherTimeDelete",
              url: "Branch/Teacher/Time/Delete/{id}",
              defaults: new { controller = "BranchTeacher", action = "TimeDelete", id = UrlParameter.Optional }
            );

            // TimeRegister for teachers, ahead of the Time route.
            routes.MapRoute(
               name: "BranchTeacherTimeRegister",
               url: "Branch/Teacher/Time/Register/{id}",
               defaults: new { controller = "BranchTeacher", action = "TimeRegister", id = UrlParameter.Optional }
            );

            // Time view for teachers, after every Branch/Teacher/Time/<word> route above it.
            routes.MapRoute(
              name: "BranchTeacherTime",
              url: "Branch/Teacher/Time/{id}",
              defaults: new { controller = "BranchTeacher", action = "Time", id = UrlParameter.Optional }
            );

            // Catch-all for Branch/Teacher/<value>. Branch/Teacher/Search was already matched by
            // BranchTeacherSearch near the top of this method, so it does not arrive here with id
            // = "Search".
            routes.MapRoute(
                name: "BranchTeacher",
                url: "Branch/Teacher/{id}",
                defaults: new { controller = "BranchTeacher", action = "Index", id = UrlParameter.Optional }
            );


            // Customer routes go to the BranchCustomer controller; this one lists data with an
            // optional trailing id.
            routes.MapRoute(
            name: "BranchCustomerData",
            url: "Branch/Customer/Data/{id}",
            defaults: new { controller = "BranchCustomer", action = "Data", id = UrlParameter.Optional }
            );

            // Register for customers.
            routes.MapRoute(
            name: "BranchCustomerRegister",
            url: "Branch/Customer/Register/{id}",
            defaults: new { controller = "BranchCustomer", action = "Register", id = UrlParameter.Optional }
            );


            // Delete for customers.
            routes.MapRoute(
              name: "BranchCustomerDelete",
              url: "Branch/Customer/Delete/{id}",
              defaults: new { controller = "BranchCustomer", action = "Delete", id = UrlParameter.Optional }
            );

            // Binds its trailing segment to a parameter named NCode instead of id:
            // Branch/Customer/Exists/123 gives NCode = "123", and Branch/Customer/Exists gives
            // none.
            routes.MapRoute(
                name: "BranchCustomerExists",
                url: "Branch/Customer/Exists/{NCode}",
                defaults: new { controller = "BranchCustomer", action = "Exists", NCode = UrlParameter.Optional }
            );

            // Select action for customers.
            routes.MapRoute(
              name: "BranchCustomerSelect",
              url: "Branch/Customer/Select/{id}",
              defaults: new { controller = "BranchCustomer", action = "Select", id = UrlParameter.Optional }
            );

            // Phone sub-view of a customer, optional trailing id.
            routes.MapRoute(
                name: "BranchCustomerPhone",
                url: "Branch/Customer/Phone/{id}",
                defaults: new { controller = "BranchCustomer", action = "Phone", id = UrlParameter.Optional }
            );

            // Attachment sub-view of a customer.
            routes.MapRoute(
               name: "BranchCustomerAttachment",
               url: "Branch/Customer/Attachment/{id}",
               defaults: new { controller = "BranchCustomer", action = "Attachment", id = UrlParameter.Optional }
            );

            // Assessment sub-view of a customer.
            routes.MapRoute(
              name: "BranchCustomerAssessment",
              url: "Branch/Customer/Assessment/{id}",
              defaults: new { controller = "BranchCustomer", action = "Assessment", id = UrlParameter.Optional }
            );

            // EducationHistory sub-view of a customer; the literal must match the whole segment,
            // as in Branch/Customer/EducationHistory/8.
            routes.MapRoute(
              name: "BranchCustomerEducationHistory",
              url: "Branch/Customer/EducationHistory/{id}",
              defaults: new { controller = "BranchCustomer", action = "EducationHistory", id = UrlParameter.Optional }
            );

            // Discount sub-view of a customer, separate from the registration route that maps
            // Customer/Discount to CustomerDiscounts.
            routes.MapRoute(
             name: "BranchCustomerDiscount",
             url: "Branch/Customer/Discount/{id}",
             defaults: new { controller = "BranchCustomer", action = "Discount", id = UrlParameter.Optional }
            );

            // Tag sub-view of a customer.
            routes.MapRoute(
              name: "BranchCustomerTag",
              url: "Branch/Customer/Tag/{id}",
              defaults: new { controller = "BranchCustomer", action = "Tag", id = UrlParameter.Optional }
            );

            // OrgLevel sub-view of a customer.
            routes.MapRoute(
              name: "BranchCustomerOrgLevel",
              url: "Branch/Customer/OrgLevel/{id}",
              defaults: new { controller = "BranchCustomer", action = "OrgLevel", id = UrlParameter.Optional }
            );

            // Grade sub-view of a customer.
            routes.MapRoute(
              name: "BranchCustomerGrade",
              url: "Branch/Customer/Grade/{id}",
              defaults: new { controller = "BranchCustomer", action = "Grade", id = UrlParameter.Optional }
            );

            // Search action for customers, optional trailing id.
            routes.MapRoute(
              name: "BranchCustomerSearch",
              url: "Branch/Customer/Search/{id}",
              defaults: new { controller = "BranchCustomer", action = "Search", id = UrlParameter.Optional }
            );

            // Code action for customers.
            routes.MapRoute(
                name: "BranchCustomerCode",
                url: "Branch/Customer/Code/{id}",
                defaults: new { controller = "BranchCustomer", action = "Code", id = UrlParameter.Optional }
            );

            #region CustomerGroup

            // Customer group routes stay on BranchCustomer with Group-prefixed action names, all
            // ahead of the Branch/Customer/Group/{id} route.
            routes.MapRoute(
              name: "BranchCustomerGroupDelete",
              url: "Branch/Customer/Group/Delete/{id}",
              defaults: new { controller = "BranchCustomer", action = "GroupDelete", id = UrlParameter.Optional }
            );

            // GroupRegister for customer groups.
            routes.MapRoute(
             name: "BranchCustomerGroupRegister",
             url: "Branch/Customer/Group/Register/{id}",
             defaults: new { controller = "BranchCustomer", action = "GroupRegister", id = UrlParameter.Optional }
            );

            // GroupComboBox for customer groups.
            routes.MapRoute(
           name: "BranchCustomerGroupComboBox",
           url: "Branch/Customer/Group/ComboBox/{id}",
           defaults: new { controller = "BranchCustomer", action = "GroupComboBox", id = UrlParameter.Optional }
            );

            // TafsilyGroup sub-resource under customer groups, six segments in all; its action
            // name drops the Group prefix and is TafsilyGroupDelete.
            routes.MapRoute(
                name: "BranchCustomerGroupTafsilyGroupDelete",
                url: "Branch/Customer/Group/TafsilyGroup/Delete/{id}",
                defaults: new { controller = "BranchCustomer", action = "TafsilyGroupDelete", id = UrlParameter.Optional }
            );

            // TafsilyGroupRegister, also ahead of the TafsilyGroup route below.
            routes.MapRoute(
              name: "BranchCustomerGroupTafsilyGroupRegister",
              url: "Branch/Customer/Group/TafsilyGroup/Register/{id}",
              defaults: new { controller = "BranchCustomer", action = "TafsilyGroupRegister", id = UrlParameter.Optional }
            );

            // TafsilyGroup view after its Delete and Register siblings; it also precedes the Group
            // route, which would otherwise read Branch/Customer/Group/TafsilyGroup with id =
            // "TafsilyGroup".
            routes.MapRoute(
              name: "BranchCustomerGroupTafsilyGroup",
              url: "Branch/Customer/Group/TafsilyGroup/{id}",
              defaults: new { controller = "BranchCustomer", action = "TafsilyGroup", id = UrlParameter.Optional }
            );

            // Coding sub-resource under customer groups, mapped to CodingDelete.
            routes.MapRoute(
               name: "BranchCustomerGroupCodingDelete",
               url: "Branch/Customer/Group/Coding/Delete/{id}",
               defaults: new { controller = "BranchCustomer", action = "CodingDelete", id = UrlParameter.Optional }
           );

            // CodingRegister, ahead of the Coding route below.
            routes.MapRoute(
            name: "BranchCustomerGroupCodingRegister",
            url: "Branch/Customer/Group/Coding/Register/{id}",
            defaults: new { controller = "BranchCustomer", action = "CodingRegister", id = UrlParameter.Optional }
           );

            // Coding view after its Delete and Register siblings, and ahead of the Group route for
            // the same reason as TafsilyGroup.
            routes.MapRoute(
           name: "BranchCustomerGroupCoding",
           url: "Branch/Customer/Group/Coding/{id}",
           defaults: new { controller = "BranchCustomer", action = "Coding", id = UrlParameter.Optional }
           );

            // Group view for customers, last of the group routes, so every
            // Branch/Customer/Group/<word> path above is matched first.
            routes.MapRoute(
             name: "BranchCustomerGroup",
             url: "Branch/Customer/Group/{id}",
             defaults: new { controller = "BranchCustomer", action = "Group", id = UrlParameter.Optional }
            );

            #endregion

            // Exact Branch/Customer. The customer routes have no catch-all at the
            // Branch/Customer/<value> level, so a URL such as Branch/Customer/Foo matches none of
            // the routes in this method.
            routes.MapRoute(
             name: "BranchCustomer",
             url: "Branch/Customer",
             defaults: new { controller = "BranchCustomer", action = "Index" }
            );

            #region Statement
            // Exact Branch/Statement path, registered first in its group; having no parameter
            // segment, it cannot take any of the longer statement URLs below.
            routes.MapRoute(
                name: "BranchStatement",
                url: "Branch/Statement",
                defaults: new { controller = "BranchStatement", action = "Index" }
            );

            // Customer view of statements on the BranchStatement controller, optional trailing id.
            routes.MapRoute(
                name: "BranchStatementCustomer",
                url: "Branch/Statement/Customer/{id}",
                defaults: new { controller = "BranchStatement", action = "Customer", id = UrlParameter.Optional }
            );
            // Data action for statements.
            routes.MapRoute(
                name: "BranchStatementData",
                url: "Branch/Statement/Data/{id}",
                defaults: new { controller = "BranchStatement", action = "Data", id = UrlParameter.Optional }
            );

            // Details action for statements.
            routes.MapRoute(
            name: "BranchStatementDetails",
            url: "Branch/Statement/Details/{id}",
            defaults: new { controller = "BranchStatement", action = "Details", id = UrlParameter.Optional }
            );

            // Register for statements.
            routes.MapRoute(
            name: "BranchStatementRegister",
            url: "Branch/Statement/Register/{id}",
            defaults: new { controller = "BranchStatement", action = "Register", id = UrlParameter.Optional }
            );

            // Delete for statements; there is no Branch/Statement/{id} catch-all, so an unknown
            // third word matches none of these routes.
            routes.MapRoute(
            name: "BranchStatementDelete",
            url: "Branch/Statement/Delete/{id}",
            defaults: new { controller = "BranchStatement", action = "Delete", id = UrlParameter.Optional }
            );
            #endregion

            // Personnel premium routes go to BranchPersonelPremium, using the path spelling as it
            // stands.
            routes.MapRoute(
            name: "BranchPersonelPremiumData",
            url: "Branch/PersonelPremium/Data/{id}",
            defaults: new { controller = "BranchPersonelPremium", action = "Data", id = UrlParameter.Optional }
            );

            // Delete for personnel premiums.
            routes.MapRoute(
            name: "BranchPersonelPremiumDelete",
            url: "Branch/PersonelPremium/Delete/{id}",
            defaults: new { controller = "BranchPersonelPremium", action = "Delete", id = UrlParameter.Optional }
            );

            // Register for personnel premiums.
            routes.MapRoute(
            name: "BranchPersonelPremiumRegister",
            url: "Branch/PersonelPremium/Register/{id}",
            defaults: new { controller = "BranchPersonelPremium", action = "Register", id = UrlParameter.Optional }
             );

            // Customer view of personnel premiums, optional trailing id.
            routes.MapRoute(
             name: "BranchPersonelPremiumCustomer",
             url: "Branch/PersonelPremium/Customer/{id}",
             defaults: new { controller = "BranchPersonelPremium", action = "Customer", id = UrlParameter.Optional }
            );

            // DetailsDelete, ahead of the Details route so the word Delete is matched as a
            // literal.
            routes.MapRoute(
             name: "BranchPersonelPremiumDetailsDelete",
             url: "Branch/PersonelPremium/Details/Delete/{id}",
             defaults: new { controller = "BranchPersonelPremium", action = "DetailsDelete", id = UrlParameter.Optional }
            );

            // DetailsExcel, also ahead of the Details route.
            routes.MapRoute(
             name: "BranchPersonelPremiumDetailsExcel",
             url: "Branch/PersonelPremium/Details/Excel/{id}",
             defaults: new { controller = "BranchPersonelPremium", action = "DetailsExcel", id = UrlParameter.Optional }
            );

            // Details view after its Delete and Excel siblings; otherwise
            // Branch/PersonelPremium/Details/Excel would reach Details with id = "Excel".
            routes.MapRoute(
            name: "BranchPersonelPremiumDetails",
            url: "Branch/PersonelPremium/Details/{id}",
            defaults: new { controller = "BranchPersonelPremium", action = "Details", id = UrlParameter.Optional }
            );

            // Exact Branch/PersonelPremium path for the premium list.
            routes.MapRoute(
                name: "BranchPersonelPremium",
                url: "Branch/PersonelPremium",
                defaults: new { controller = "BranchPersonelPremium", action = "Index" }
            );

            // Teacher work routes go to BranchTeacherWork. The whole word TeacherWork is a
            // different segment from Teacher, so these never reach the BranchTeacher routes.
            routes.MapRoute(
            name: "BranchTeacherWorkData",
            url: "Branch/TeacherWork/Data/{id}",
            defaults: new { controller = "BranchTeacherWork", action = "Data", id = UrlParameter.Optional }
            );

            // Register for teacher work, optional trailing id.
            routes.MapRoute(
            name: "BranchTeacherWorkRegister",
            url: "Branch/TeacherWork/Register/{id}",
            defaults: new { controller = "BranchTeacherWork", action = "Register", id = UrlParameter.Optional }
            );

            // RegisterAll is its own literal and does not overlap with Register above:
            // Branch/TeacherWork/RegisterAll/5 calls RegisterAll with id = "5".
            routes.MapRoute(
            name: "BranchTeacherWorkRegisterAll",
            url: "Branch/TeacherWork/RegisterAll/{id}",
            defaults: new { controller = "BranchTeacherWork", action = "RegisterAll", id = UrlParameter.Optional }
            );

            // Premium view of teacher work.
            routes.MapRoute(
            name: "BranchTeacherWorkPremium",
            url: "Branch/TeacherWork/Premium/{id}",
            defaults: new { controller = "BranchTeacherWork", action = "Premium", id = UrlParameter.Optional }
            );

            // Sessions view of teacher work.
            routes.MapRoute(
            name: "BranchTeacherWorkSessions",
            url: "Branch/TeacherWork/Sessions/{id}",
            defaults: new { controller = "BranchTeacherWork", action = "Sessions", id = UrlParameter.Optional }
            );

            // Exact Branch/TeacherWork path for the teacher work list.
            routes.MapRoute(
            name: "BranchTeacherWork",
            url: "Branch/TeacherWork",
            defaults: new { controller = "BranchTeacherWork", action = "Index" }
            );

            // Exact Branch/TeacherPayment path, registered first in its group without affecting
            // the longer routes below.
            routes.MapRoute(
                name: "BranchTeacherPayment",
                url: "Branch/TeacherPayment",
                defaults: new { controller = "BranchTeacherPayment", action = "Index" }
            );

            // Data action for teacher payments, optional trailing id.
            routes.MapRoute(
                name: "BranchTeacherPaymentData",
                url: "Branch/TeacherPayment/Data/{id}",
                defaults: new { controller = "BranchTeacherPayment", action = "Data", id = UrlParameter.Optional }
            );

            // Register for teacher payments.
            routes.MapRoute(
            name: "BranchTeacherPaymentRegister",
            url: "Branch/TeacherPayment/Register/{id}",
            defaults: new { controller = "BranchTeacherPayment", action = "Register", id = UrlParameter.Optional }
            );

            // Delete for teacher payments.
            routes.MapRoute(
            name: "BranchTeacherPaymentDelete",
            url: "Branch/TeacherPayment/Delete/{id}",
            defaults: new { controller = "BranchTeacherPayment", action = "Delete", id = UrlParameter.Optional }
            );

            // Premium view of teacher payments.
            routes.MapRoute(
              name: "BranchTeacherPaymentPremium",
              url: "Branch/TeacherPayment/Premium/{id}",
              defaults: new { controller = "BranchTeacherPayment", action = "Premium", id = UrlParameter.Optional }
            );

            // Exact Branch/PersonelPayment path for the personnel payment list.
            routes.MapRoute(
                name: "BranchPersonelPayment",
                url: "Branch/PersonelPayment",
                defaults: new { controller = "BranchPersonelPayment", action = "Index" }
            );

            // Data action for personnel payments.
            routes.MapRoute(
                name: "BranchPersonelPaymentData",
                url: "Branch/PersonelPayment/Data/{id}",
                defaults: new { controller = "BranchPersonelPayment", action = "Data", id = UrlParameter.Optional }
            );

            // Register for personnel payments.
            routes.MapRoute(
            name: "BranchPersonelPaymentRegister",
            url: "Branch/PersonelPayment/Register/{id}",
            defaults: new { controller = "BranchPersonelPayment", action = "Register", id = UrlParameter.Optional }
            );

            // Delete for personnel payments.
            routes.MapRoute(
            name: "BranchPersonelPaymentDelete",
            url: "Branch/PersonelPayment/Delete/{id}",
            defaults: new { controller = "BranchPersonelPayment", action = "Delete", id = UrlParameter.Optional }
            );

            // Excel action for personnel payments, at the third segment; DetailsExcel below lives
            // one level deeper.
            routes.MapRoute(
              name: "BranchPersonelPaymentExcel",
              url: "Branch/PersonelPayment/Excel/{id}",
              defaults: new { controller = "BranchPersonelPayment", action = "Excel", id = UrlParameter.Optional }
            );

            // DetailsExcel, ahead of the Details route so Excel is matched as a literal.
            routes.MapRoute(
            name: "BranchPersonelPaymentDetailsExcel",
            url: "Branch/PersonelPayment/Details/Excel/{id}",
            defaults: new { controller = "BranchPersonelPayment", action = "DetailsExcel", id = UrlParameter.Optional }
            );

            // Details view after DetailsExcel; otherwise Branch/PersonelPayment/Details/Excel
            // would reach Details with id = "Excel".
            routes.MapRoute(
            name: "BranchPersonelPaymentDetails",
            url: "Branch/PersonelPayment/Details/{id}",
            defaults: new { controller = "BranchPersonelPayment", action = "Details", id = UrlParameter.Optional }
            );

            // Payment/Group sub-path mapped to PaymentGroup, registered ahead of the Payment route
            // below.
            routes.MapRoute(
                name: "BranchPersonelPaymentPaymentGroup",
                url: "Branch/PersonelPayment/Payment/Group/{id}",
                defaults: new { controller = "BranchPersonelPayment", action = "PaymentGroup", id = UrlParameter.Optional }
            );

            // PaymentRegister for personnel payments, ahead of the Payment route.
            routes.MapRoute(
             name: "BranchPersonelPaymentPaymentRegister",
             url: "Branch/PersonelPayment/Payment/Register/{id}",
             defaults: new { controller = "BranchPersonelPayment", action = "PaymentRegister", id = UrlParameter.Optional }
            );

            // PaymentDelete for personnel payments, ahead of the Payment route.
            routes.MapRoute(
            name: "BranchPersonelPaymentPaymentDelete",
            url: "Branch/PersonelPayment/Payment/Delete/{id}",
            defaults: new { controller = "BranchPersonelPayment", action = "PaymentDelete", id = UrlParameter.Optional }
            );

            // Payment view after its Group, Register and Delete siblings, so each of those words
            // is matched as a literal first.
            routes.MapRoute(
                name: "BranchPersonelPaymentPayment",
                url: "Branch/PersonelPayment/Payment/{id}",
                defaults: new { controller = "BranchPersonelPayment", action = "Payment", id = UrlParameter.Optional }
            );

            // Exact Branch/Attendance path, registered first in its group.
            routes.MapRoute(
            name: "BranchAttendance",
            url: "Branch/Attendance",
            defaults: new { controller = "BranchAttendance", action = "Index" }
            );

            // Data action for attendance, optional trailing id.
            routes.MapRoute(
                name: "BranchAttendanceData",
                url: "Branch/Attendance/Data/{id}",
                defaults: new { controller = "BranchAttendance", action = "Data", id = UrlParameter.Optional }
            );

            // Sessions view of attendance.
            routes.MapRoute(
              name: "BranchAttendanceSessions",
              url: "Branch/Attendance/Sessions/{id}",
              defaults: new { controller = "BranchAttendance", action = "Sessions", id = UrlParameter.Optional }
            );

            // Register for attendance.
            routes.MapRoute(
                name: "BranchAttendanceRegister",
                url: "Branch/Attendance/Register/{id}",
                defaults: new { controller = "BranchAttendance", action = "Register", id = UrlParameter.Optional }
            );

            // Sms action for attendance.
            routes.MapRoute(
               name: "BranchAttendanceSms",
               url: "Branch/Attendance/Sms/{id}",
               defaults: new { controller = "BranchAttendance", action = "Sms", id = UrlParameter.Optional }
            );

            // Message action for attendance.
            routes.MapRoute(
                name: "BranchAttendanceMessage",
                url: "Branch/Attendance/Message/{id}",
                defaults: new { controller = "BranchAttendance", action = "Message", id = UrlParameter.Optional }
            );

            // Exact Branch/EducationDesc path for the BranchEducationDesc controller.
            routes.MapRoute(
                name: "BranchEducationDesc",
                url: "Branch/EducationDesc",
                defaults: new { controller = "BranchEducationDesc", action = "Index" }
            );

            // Data action for education descriptions, optional trailing id.
            routes.MapRoute(
                name: "BranchEducationDescData",
                url: "Branch/EducationDesc/Data/{id}",
                defaults: new { controller = "BranchEducationDesc", action = "Data", id = UrlParameter.Optional }
            );
            // Sessions view of education descriptions.
            routes.MapRoute(
            name: "BranchEducationDescSessions",
            url: "Branch/EducationDesc/Sessions/{id}",
            defaults: new { controller = "BranchEducationDesc", action = "Sessions", id = UrlParameter.Optional }
            );

            // Register for education descriptions.
            routes.MapRoute(
            name: "BranchEducationDescRegister",
            url: "Branch/EducationDesc/Register/{id}",
            defaults: new { controller = "BranchEducationDesc", action = "Register", id = UrlParameter.Optional }
            );

            // Tag routes go to BranchTag; Branch/Tag/Delete/3 calls Delete with id = "3".
            routes.MapRoute(
            name: "BranchTagDelete",
            url: "Branch/Tag/Delete/{id}",
            defaults: new { controller = "BranchTag", action = "Delete", id = UrlParameter.Optional }
            );

            // Register for tags.
            routes.MapRoute(
            name: "BranchTagRegister",
            url: "Branch/Tag/Register/{id}",
            defaults: new { controller = "BranchTag", action = "Register", id = UrlParameter.Optional }
            );

            // Exact Branch/Tag path for the tag list.
            routes.MapRoute(
                name: "BranchTag",
                url: "Branch/Tag",
                defaults: new { controller = "BranchTag", action = "Index" }
            );

            // File routes go to BranchFile; the whole-segment match keeps them apart from the
            // Branch/FileType routes above.
            routes.MapRoute(
            name: "BranchFileDelete",
            url: "Branch/File/Delete/{id}",
            defaults: new { controller = "BranchFile", action = "Delete", id = UrlParameter.Optional }
            );

            // Register for files.
            routes.MapRoute(
            name: "BranchFileRegister",
            url: "Branch/File/Register/{id}",
            defaults: new { controller = "BranchFile", action = "Register", id = UrlParameter.Optional }
            );

            // Data action for files.
            routes.MapRoute(
            name: "BranchFileData",
            url: "Branch/File/Data/{id}",
            defaults: new { controller = "BranchFile", action = "Data", id = UrlParameter.Optional }
            );

            // Exact Branch/File path for the file list.
            routes.MapRoute(
                name: "BranchFile",
                url: "Branch/File",
                defaults: new { controller = "BranchFile", action = "Index" }
            );

            // Contact status routes go to BranchContactStatus; ContactStatus is one segment, so
            // these do not overlap with the Branch/Contact routes later on.
            routes.MapRoute(
            name: "BranchContactStatusDelete",
            url: "Branch/ContactStatus/Delete/{id}",
            defaults: new { controller = "BranchContactStatus", action = "Delete", id = UrlParameter.Optional }
            );

            // Register for contact statuses.
            routes.MapRoute(
            name: "BranchContactStatusRegister",
            url: "Branch/ContactStatus/Register/{id}",
            defaults: new { controller = "BranchContactStatus", action = "Register", id = UrlParameter.Optional }
            );

            // Archive action for contact statuses, optional trailing id.
            routes.MapRoute(
             name: "BranchContactStatusArchive",
             url: "Branch/ContactStatus/Archive/{id}",
             defaults: new { controller = "BranchContactStatus", action = "Archive", id = UrlParameter.Optional }
            );

            // Exact Branch/ContactStatus path.
            routes.MapRoute(
                name: "BranchContactStatus",
                url: "Branch/ContactStatus",
                defaults: new { controller = "BranchContactStatus", action = "Index" }
            );

            // Access routes go to BranchAccess, starting with Delete.
            routes.MapRoute(
            name: "BranchAccessDelete",
            url: "Branch/Access/Delete/{id}",
            defaults: new { controller = "BranchAccess", action = "Delete", id = UrlParameter.Optional }
            );

            // Register for access entries.
            routes.MapRoute(
            name: "BranchAccessRegister",
            url: "Branch/Access/Register/{id}",
            defaults: new { controller = "BranchAccess", action = "Register", id = UrlParameter.Optional }
            );

            // Exact Branch/Access path; its id default has no segment to fill, so Index can only
            // receive an id from outside the path.
            routes.MapRoute(
                name: "BranchAccess",
                url: "Branch/Access",
                defaults: new { controller = "BranchAccess", action = "Index", id = UrlParameter.Optional }
            );

            // Class type routes go to BranchClassType; ClassType is one whole segment, so these
            // are kept apart from the Branch/Class routes.
            routes.MapRoute(
            name: "BranchClassTypeDelete",
            url: "Branch/ClassType/Delete/{id}",
            defaults: new { controller = "BranchClassType", action = "Delete", id = UrlParameter.Optional }
            );

            // Register for class types.
            routes.MapRoute(
            name: "BranchClassTypeRegister",
            url: "Branch/ClassType/Register/{id}",
            defaults: new { controller = "BranchClassType", action = "Register", id = UrlParameter.Optional }
            );

            // ComboBox data for class types.
            routes.MapRoute(
                name: "BranchClassTypeComboBox",
                url: "Branch/ClassType/ComboBox/{id}",
                defaults: new { controller = "BranchClassType", action = "ComboBox", id = UrlParameter.Optional }
            );

            // Exact Branch/ClassType path.
            routes.MapRoute(
                name: "BranchClassType",
                url: "Branch/ClassType",
                defaults: new { controller = "BranchClassType", action = "Index" }
            );

            // Discount type routes go to BranchDiscountType, starting with Delete.
            routes.MapRoute(
            name: "BranchDiscountTypeDelete",
            url: "Branch/DiscountType/Delete/{id}",
            defaults: new { controller = "BranchDiscountType", action = "Delete", id = UrlParameter.Optional }
            );

            // Register for discount types.
            routes.MapRoute(
            name: "BranchDiscountTypeRegister",
            url: "Branch/DiscountType/Register/{id}",
            defaults: new { controller = "BranchDiscountType", action = "Register", id = UrlParameter.Optional }
            );

            // Access action for discount types, optional trailing id.
            routes.MapRoute(
              name: "BranchDiscountTypeAccess",
              url: "Branch/DiscountType/Access/{id}",
              defaults: new { controller = "BranchDiscountType", action = "Access", id = UrlParameter.Optional }
              );

            // Deny action for discount types, the counterpart path to Access above.
            routes.MapRoute(
                 name: "BranchDiscountTypeDeny",
                 url: "Branch/DiscountType/Deny/{id}",
                 defaults: new { controller = "BranchDiscountType", action = "Deny", id = UrlParameter.Optional }
            );

            // Exact Branch/DiscountType path.
            routes.MapRoute(
                name: "BranchDiscountType",
                url: "Branch/DiscountType",
                defaults: new { controller = "BranchDiscountType", action = "Index" }
            );

            // Bank routes go to BranchBank, starting with Delete.
            routes.MapRoute(
            name: "BranchBankDelete",
            url: "Branch/Bank/Delete/{id}",
            defaults: new { controller = "BranchBank", action = "Delete", id = UrlParameter.Optional }
            );

            // Register for banks.
            routes.MapRoute(
            name: "BranchBankRegister",
            url: "Branch/Bank/Register/{id}",
            defaults: new { controller = "BranchBank", action = "Register", id = UrlParameter.Optional }
            );


            // Access action for banks, optional trailing id.
            routes.MapRoute(
             name: "BranchBankAccess",
             url: "Branch/Bank/Access/{id}",
             defaults: new { controller = "BranchBank", action = "Access", id = UrlParameter.Optional }
            );


            // Account sub-resource of banks, flattened into BranchBank actions with an Account
            // prefix: Branch/Bank/Account/Data/2 calls AccountData with id = "2".
            routes.MapRoute(
              name: "BranchBankAccountData",
              url: "Branch/Bank/Account/Data/{id}",
              defaults: new { controller = "BranchBank", action = "AccountData", id = UrlParameter.Optional }
            );

            // AccountDelete for bank accounts.
            routes.MapRoute(
              name: "BranchBankAccountDelete",
              url: "Branch/Bank/Account/Delete/{id}",
              defaults: new { controller = "BranchBank", action = "AccountDelete", id = UrlParameter.Optional }
            );
            // AccountRegister for bank accounts.
            routes.MapRoute(
              name: "BranchBankAccountRegister",
              url: "Branch/Bank/Account/Register/{id}",
              defaults: new { controller = "BranchBank", action = "AccountRegister", id = UrlParameter.Optional }
            );

            // AccountComboBox for bank accounts.
            routes.MapRoute(
              name: "BranchBankAccountComboBox",
              url: "Branch/Bank/Account/ComboBox/{id}",
              defaults: new { controller = "BranchBank", action = "AccountComboBox", id = UrlParameter.Optional }
            );

            // Exact Branch/Bank path for the bank list.
            routes.MapRoute(
                name: "BranchBank",
                url: "Branch/Bank",
                defaults: new { controller = "BranchBank", action = "Index" }
            );

            // Room routes go to BranchRoom, starting with Delete.
            routes.MapRoute(
            name: "BranchRoomDelete",
            url: "Branch/Room/Delete/{id}",
            defaults: new { controller = "BranchRoom", action = "Delete", id = UrlParameter.Optional }
            );

            // Register for rooms.
            routes.MapRoute(
            name: "BranchRoomRegister",
            url: "Branch/Room/Register/{id}",
            defaults: new { controller = "BranchRoom", action = "Register", id = UrlParameter.Optional }
            );

            // Stuff sub-resource of rooms, mapped to StuffData on BranchRoom.
            routes.MapRoute(
              name: "BranchRoomStuffData",
              url: "Branch/Room/Stuff/Data/{id}",
              defaults: new { controller = "BranchRoom", action = "StuffData", id = UrlParameter.Optional }
            );

            // StuffRegister for rooms.
            routes.MapRoute(
              name: "BranchRoomStuffRegister",
              url: "Branch/Room/Stuff/Register/{id}",
              defaults: new { controller = "BranchRoom", action = "StuffRegister", id = UrlParameter.Optional }
           );

            // StuffDelete for rooms.
            routes.MapRoute(
             name: "BranchRoomStuffDelete",
             url: "Branch/Room/Stuff/Delete/{id}",
             defaults: new { controller = "BranchRoom", action = "StuffDelete", id = UrlParameter.Optional }
            );

            // Exact Branch/Room path; its id default has no segment to fill.
            routes.MapRoute(
                name: "BranchRoom",
                url: "Branch/Room",
                defaults: new { controller = "BranchRoom", action = "Index", id = UrlParameter.Optional }
            );

            // User routes go to BranchUsers; Branch/Users/Data/4 calls Data with id = "4".
            routes.MapRoute(
              name: "BranchUsersData",
              url: "Branch/Users/Data/{id}",
              defaults: new { controller = "BranchUsers", action = "Data", id = UrlParameter.Optional }
            );

            // Delete for users.
            routes.MapRoute(
              name: "BranchUsersDelete",
              url: "Branch/Users/Delete/{id}",
              defaults: new { controller = "BranchUsers", action = "Delete", id = UrlParameter.Optional }
            );

            // Register for users.
            routes.MapRoute(
              name: "BranchUsersRegister",
              url: "Branch/Users/Register/{id}",
              defaults: new { controller = "BranchUsers", action = "Register", id = UrlParameter.Optional }
            );

            // Departments view of a user, optional trailing id.
            routes.MapRoute(
              name: "BranchUsersDepartments",
              url: "Branch/Users/Departments/{id}",
              defaults: new { controller = "BranchUsers", action = "Departments", id = UrlParameter.Optional }
            );

            // Accounts view of a user.
            routes.MapRoute(
              name: "BranchUsersAccounts",
              url: "Branch/Users/Accounts/{id}",
              defaults: new { controller = "BranchUsers", action = "Accounts", id = UrlParameter.Optional }
            );

            // Discounts view of a user.
            routes.MapRoute(
               name: "BranchUsersDiscounts",
               url: "Branch/Users/Discounts/{id}",
               defaults: new { controller = "BranchUsers", action = "Discounts", id = UrlParameter.Optional }
           );

            // RequestTypes view of a user.
            routes.MapRoute(
               name: "BranchUsersRequestTypes",
               url: "Branch/Users/RequestTypes/{id}",
               defaults: new { controller = "BranchUsers", action = "RequestTypes", id = UrlParameter.Optional }
            );

            // Exact Branch/Users path for the user list.
            routes.MapRoute(
                name: "BranchUsers",
                url: "Branch/Users",
                defaults: new { controller = "BranchUsers", action = "Index" }
            );

            // Exact Branch/Document/Cash path with no id; the longer Cash/Data and Cash/WorkBook
            // URLs below do not fit it.
            routes.MapRoute(
              name: "BranchDocumentCash",
              url: "Branch/Document/Cash",
              defaults: new { controller = "BranchDocument", action = "Cash" }
            );

            // Exact Branch/Document/Cash/Data path mapped to CashData; it has no {id}, so
            // Branch/Document/Cash/Data/1 does not match here.
            routes.MapRoute(
               name: "BranchDocumentCashData",
               url: "Branch/Document/Cash/Data",
              defaults: new { controller = "BranchDocument", action = "CashData" }
            );

            // CashWorkBook with an optional trailing id in the fifth segment.
            routes.MapRoute(
                name: "BranchDocumentCashWorkBook",
                url: "Branch/Document/Cash/WorkBook/{id}",
                defaults: new { controller = "BranchDocument", action = "CashWorkBook", id = UrlParameter.Optional }
            );

            // Cancel for documents, optional trailing id.
            routes.MapRoute(
            name: "BranchDocumentCancel",
            url: "Branch/Document/Cancel/{id}",
            defaults: new { controller = "BranchDocument", action = "Cancel", id = UrlParameter.Optional }
            );

            // Archive for documents.
            routes.MapRoute(
               name: "BranchDocumentArchive",
               url: "Branch/Document/Archive/{id}",
               defaults: new { controller = "BranchDocument", action = "Archive", id = UrlParameter.Optional }
            );

            // Confirm for documents.
            routes.MapRoute(
                name: "BranchDocumentConfirm",
                url: "Branch/Document/Confirm/{id}",
                defaults: new { controller = "BranchDocument", action = "Confirm", id = UrlParameter.Optional }
            );

            // Exact Branch/Document/Bank path mapped to Bank.
            routes.MapRoute(
                name: "BranchDocumentBank",
                url: "Branch/Document/Bank",
                defaults: new { controller = "BranchDocument", action = "Bank" }
            );

            // Exact Branch/Document/Bank/Data path mapped to BankData, fixed-length like its cash
            // counterpart.
            routes.MapRoute(
                name: "BranchDocumentBankData",
                url: "Branch/Document/Bank/Data",
                defaults: new { controller = "BranchDocument", action = "BankData" }
            );

            // BankWorkBook with an optional trailing id, mirror of CashWorkBook.
            routes.MapRoute(
                name: "BranchDocumentBankWorkBook",
                url: "Branch/Document/Bank/WorkBook/{id}",
                defaults: new { controller = "BranchDocument", action = "BankWorkBook", id = UrlParameter.Optional }
            );

            // Register for documents.
            routes.MapRoute(
                name: "BranchDocumentRegister",
                url: "Branch/Document/Register/{id}",
                defaults: new { controller = "BranchDocument", action = "Register", id = UrlParameter.Optional }
            );

            // Delete for documents.
            routes.MapRoute(
            name: "BranchDocumentDelete",
            url: "Branch/Document/Delete/{id}",
            defaults: new { controller = "BranchDocument", action = "Delete", id = UrlParameter.Optional }
            );

            // WorkBook deletion; no plain Branch/Document/WorkBook route exists, so only its
            // Delete and Register sub-paths are reachable.
            routes.MapRoute(
            name: "BranchDocumentWorkBookDelete",
            url: "Branch/Document/WorkBook/Delete/{id}",
            defaults: new { controller = "BranchDocument", action = "WorkBookDelete", id = UrlParameter.Optional }
            );

            // WorkBook registration on BranchDocument.
            routes.MapRoute(
            name: "BranchDocumentWorkBookRegister",
            url: "Branch/Document/WorkBook/Register/{id}",
            defaults: new { controller = "BranchDocument", action = "WorkBookRegister", id = UrlParameter.Optional }
            );

            // Receive routes map a fourth-segment kind to an action:
            // Branch/Document/Receive/Cheque/6 calls ReceiveCheque with id = "6".
            routes.MapRoute(
                 name: "BranchDocumentReceiveCheque",
                 url: "Branch/Document/Receive/Cheque/{id}",
                 defaults: new { controller = "BranchDocument", action = "ReceiveCheque", id = UrlParameter.Optional }
            );

            // ReceiveMoney, same pattern as ReceiveCheque.
            routes.MapRoute(
                 name: "BranchDocumentReceiveMoney",
                 url: "Branch/Document/Receive/Money/{id}",
                 defaults: new { controller = "BranchDocument", action = "ReceiveMoney", id = UrlParameter.Optional }
            );

            // ReceiveDraft, the third receive kind.
            routes.MapRoute(
                 name: "BranchDocumentReceiveDraft",
                 url: "Branch/Document/Receive/Draft/{id}",
                 defaults: new { controller = "BranchDocument", action = "ReceiveDraft", id = UrlParameter.Optional }
            );

            // Payment routes follow the same scheme: the fourth segment picks PaymentCheque,
            // PaymentMoney or PaymentDraft.
            routes.MapRoute(
                 name: "BranchDocumentPaymentCheque",
                 url: "Branch/Document/Payment/Cheque/{id}",
                 defaults: new { controller = "BranchDocument", action = "PaymentCheque", id = UrlParameter.Optional }
            );
            // PaymentMoney on BranchDocument, optional trailing id.
            routes.MapRoute(
                name: "BranchDocumentPaymentMoney",
                url: "Branch/Document/Payment/Money/{id}",
                defaults: new { controller = "BranchDocument", action = "PaymentMoney", id = UrlParameter.Optional }
            );

            // PaymentDraft on BranchDocument.
            routes.MapRoute(
                 name: "BranchDocumentPaymentDraft",
                 url: "Branch/Document/Payment/Draft/{id}",
                 defaults: new { controller = "BranchDocument", action = "PaymentDraft", id = UrlParameter.Optional }
            );

            // Transfer routes: the fourth segment picks the action, here TransferCash.
            routes.MapRoute(
              name: "BranchDocumentTransferCash",
              url: "Branch/Document/Transfer/Cash/{id}",
              defaults: new { controller = "BranchDocument", action = "TransferCash", id = UrlParameter.Optional }
            );

            // TransferBank on BranchDocument.
            routes.MapRoute(
              name: "BranchDocumentTransferBank",
              url: "Branch/Document/Transfer/Bank/{id}",
              defaults: new { controller = "BranchDocument", action = "TransferBank", id = UrlParameter.Optional }
            );

            // TransferCashToBank; CashToBank is one whole segment, so it is not taken by the
            // TransferCash route above.
            routes.MapRoute(
              name: "BranchDocumentTransferCashToBank",
              url: "Branch/Document/Transfer/CashToBank/{id}",
              defaults: new { controller = "BranchDocument", action = "TransferCashToBank", id = UrlParameter.Optional }
            );

            // TransferBankToCash, the reverse direction of the route above.
            routes.MapRoute(
              name: "BranchDocumentTransferBankToCash",
              url: "Branch/Document/Transfer/BankToCash/{id}",
              defaults: new { controller = "BranchDocument", action = "TransferBankToCash", id = UrlParameter.Optional }
            );

            // Charge action for documents, optional trailing id.
            routes.MapRoute(
               name: "BranchDocumentCharge",
               url: "Branch/Document/Charge/{id}",
               defaults: new { controller = "BranchDocument", action = "Charge", id = UrlParameter.Optional }
            );

            // BranchesRegister, ahead of the Branches route so Register is matched as a literal.
            routes.MapRoute(
             name: "BranchDocumentBranchesRegister",
             url: "Branch/Document/Branches/Register/{id}",
             defaults: new { controller = "BranchDocument", action = "BranchesRegister", id = UrlParameter.Optional }
            );

            // BranchesData, also ahead of the Branches route.
            routes.MapRoute(
              name: "BranchDocumentBranchesData",
              url: "Branch/Document/Branches/Data/{id}",
              defaults: new { controller = "BranchDocument", action = "BranchesData", id = UrlParameter.Optional }
           );

            // Branches view after its Register and Data siblings; otherwise
            // Branch/Document/Branches/Data would reach Branches with id = "Data".
            routes.MapRoute(
                name: "BranchDocumentBranches",
                url: "Branch/Document/Branches/{id}",
                defaults: new { controller = "BranchDocument", action = "Branches", id = UrlParameter.Optional }
            );

            // Credit routes go to BranchCredit, all ahead of the Branch/Credit/{id} catch-all.
            routes.MapRoute(
            name: "BranchCreditTransfer",
            url: "Branch/Credit/Transfer/{id}",
            defaults: new { controller = "BranchCredit", action = "Transfer", id = UrlParameter.Optional }
            );

            // Data action for credits.
            routes.MapRoute(
            name: "BranchCreditData",
            url: "Branch/Credit/Data/{id}",
            defaults: new { controller = "BranchCredit", action = "Data", id = UrlParameter.Optional }
            );

            // Delete for credits.
            routes.MapRoute(
            name: "BranchCreditDelete",
            url: "Branch/Credit/Delete/{id}",
            defaults: new { controller = "BranchCredit", action = "Delete", id = UrlParameter.Optional }
            );

            // Register for credits.
            routes.MapRoute(
            name: "BranchCreditRegister",
            url: "Branch/Credit/Register/{id}",
            defaults: new { controller = "BranchCredit", action = "Register", id = UrlParameter.Optional }
            );

            // Catch-all for credits, after Transfer, Data, Delete and Register, so those words are
            // not read as ids.
            routes.MapRoute(
               name: "BranchCredit",
               url: "Branch/Credit/{id}",
               defaults: new { controller = "BranchCredit", action = "Index", id = UrlParameter.Optional }
            );

            #region Invoice

            // Although it sits in the invoice block, this route goes to the BranchStorage
            // controller's ComboBox action.
            routes.MapRoute(
               name: "BranchStorageComboBox",
               url: "Branch/Storage/ComboBox/{id}",
               defaults: new { controller = "BranchStorage", action = "ComboBox", id = UrlParameter.Optional }
            );

            // Invoice routes go to BranchInvoice, all ahead of the Branch/Invoice/{id} catch-all
            // at the end of the block.
            routes.MapRoute(
            name: "BranchInvoiceStuff",
            url: "Branch/Invoice/Stuff/{id}",
            defaults: new { controller = "BranchInvoice", action = "Stuff", id = UrlParameter.Optional }
            );

            // Register for invoices, optional trailing id.
            routes.MapRoute(
            name: "BranchInvoiceRegister",
            url: "Branch/Invoice/Register/{id}",
            defaults: new { controller = "BranchInvoice", action = "Register", id = UrlParameter.Optional }
            );

            // Sale action for invoices.
            routes.MapRoute(
              name: "BranchInvoiceSale",
              url: "Branch/Invoice/Sale/{id}",
              defaults: new { controller = "BranchInvoice", action = "Sale", id = UrlParameter.Optional }
            );

            // Purchase action for invoices.
            routes.MapRoute(
              name: "BranchInvoicePurchase",
              url: "Branch/Invoice/Purchase/{id}",
              defaults: new { controller = "BranchInvoice", action = "Purchase", id = UrlParameter.Optional }
            );

            // Update action for invoices.
            routes.MapRoute(
              name: "BranchInvoiceUpdate",
              url: "Branch/Invoice/Update/{id}",
              defaults: new { controller = "BranchInvoice", action = "Update", id = UrlParameter.Optional }
            );

            // Return action for invoices.
            routes.MapRoute(
              name: "BranchInvoiceReturn",
              url: "Branch/Invoice/Return/{id}",
              defaults: new { controller = "BranchInvoice", action = "Return", id = UrlParameter.Optional }
            );

            // Info action for invoices.
            routes.MapRoute(
               name: "BranchInvoiceInfo",
               url: "Branch/Invoice/Info/{id}",
               defaults: new { controller = "BranchInvoice", action = "Info", id = UrlParameter.Optional }
            );

            // Delete for invoices.
            routes.MapRoute(
              name: "BranchInvoiceDelete",
              url: "Branch/Invoice/Delete/{id}",
              defaults: new { controller = "BranchInvoice", action = "Delete", id = UrlParameter.Optional }
            );

            // Data action for invoices.
            routes.MapRoute(
              name: "BranchInvoiceData",
              url: "Branch/Invoice/Data/{id}",
              defaults: new { controller = "BranchInvoice", action = "Data", id = UrlParameter.Optional }
            );

            // DetailRegister, ahead of the Detail route so Register is matched as a literal.
            routes.MapRoute(
            name: "BranchInvoiceDetailRegister",
            url: "Branch/Invoice/Detail/Register/{id}",
            defaults: new { controller = "BranchInvoice", action = "DetailRegister", id = UrlParameter.Optional }
            );

            // DetailDelete, also ahead of the Detail route.
            routes.MapRoute(
             name: "BranchInvoiceDetailDelete",
             url: "Branch/Invoice/Detail/Delete/{id}",
             defaults: new { controller = "BranchInvoice", action = "DetailDelete", id = UrlParameter.Optional }
            );

            // Detail view after its Register and Delete siblings; otherwise
            // Branch/Invoice/Detail/Delete would reach Detail with id = "Delete".
            routes.MapRoute(
                name: "BranchInvoiceDetail",
                url: "Branch/Invoice/Detail/{id}",
                defaults: new { controller = "BranchInvoice", action = "Detail", id = UrlParameter.Optional }
            );


            // PaymentRegister for invoices, ahead of the Payment route.
            routes.MapRoute(
               name: "BranchInvoicePaymentRegister",
               url: "Branch/Invoice/Payment/Register/{id}",
               defaults: new { controller = "BranchInvoice", action = "PaymentRegister", id = UrlParameter.Optional }
            );

            // PaymentDelete for invoices, ahead of the Payment route.
            routes.MapRoute(
             name: "BranchInvoicePaymentDelete",
             url: "Branch/Invoice/Payment/Delete/{id}",
             defaults: new { controller = "BranchInvoice", action = "PaymentDelete", id = UrlParameter.Optional }
            );

            // Payment view after its Register and Delete siblings.
            routes.MapRoute(
                name: "BranchInvoicePayment",
                url: "Branch/Invoice/Payment/{id}",
                defaults: new { controller = "BranchInvoice", action = "Payment", id = UrlParameter.Optional }
            );


            // Exact Branch/Invoice/Order path mapped to Order; without it, Branch/Invoice/Order
            // would fall to the invoice catch-all as Index with id = "Order".
            routes.MapRoute(
                name: "BranchInvoiceOrder",
                url: "Branch/Invoice/Order",
                defaults: new { controller = "BranchInvoice", action = "Order" }
            );

            // Exact Branch/Invoice/Order/Register with no id segment, so
            // Branch/Invoice/Order/Register/5 does not match here.
            routes.MapRoute(
                name: "BranchInvoiceOrderRegister",
                url: "Branch/Invoice/Order/Register",
                defaults: new { controller = "BranchInvoice", action = "OrderRegister" }
            );

            // OrderUpdate with an optional trailing id in the fifth segment.
            routes.MapRoute(
             name: "BranchInvoiceOrderUpdate",
             url: "Branch/Invoice/Order/Update/{id}",
             defaults: new { controller = "BranchInvoice", action = "OrderUpdate", id = UrlParameter.Optional }
            );

            // OrderDelete for orders.
            routes.MapRoute(
             name: "BranchInvoiceOrderDelete",
             url: "Branch/Invoice/Order/Delete/{id}",
             defaults: new { controller = "BranchInvoice", action = "OrderDelete", id = UrlParameter.Optional }
            );

            // OrderInfo for orders.
            routes.MapRoute(
              name: "BranchInvoiceOrderInfo",
              url: "Branch/Invoice/Order/Info/{id}",
              defaults: new { controller = "BranchInvoice", action = "OrderInfo", id = UrlParameter.Optional }
            );

            // OrderData for orders.
            routes.MapRoute(
              name: "BranchInvoiceOrderData",
              url: "Branch/Invoice/Order/Data/{id}",
              defaults: new { controller = "BranchInvoice", action = "OrderData", id = UrlParameter.Optional }
            );

            // OrderDetailRegister, six segments in all, ahead of the OrderDetail route.
            routes.MapRoute(
           name: "BranchInvoiceOrderDetailRegister",
           url: "Branch/Invoice/Order/Detail/Register/{id}",
           defaults: new { controller = "BranchInvoice", action = "OrderDetailRegister", id = UrlParameter.Optional }
           );

            // OrderDetailDelete, also ahead of the OrderDetail route.
            routes.MapRoute(
             name: "BranchInvoiceOrderDetailDelete",
             url: "Branch/Invoice/Order/Detail/Delete/{id}",
             defaults: new { controller = "BranchInvoice", action = "OrderDetailDelete", id = UrlParameter.Optional }
            );

            // OrderDetail view after its Register and Delete siblings; otherwise
            // Branch/Invoice/Order/Detail/Delete would reach OrderDetail with id = "Delete".
            routes.MapRoute(
                name: "BranchInvoiceOrderDetail",
                url: "Branch/Invoice/Order/Detail/{id}",
                defaults: new { controller = "BranchInvoice", action = "OrderDetail", id = UrlParameter.Optional }
            );

            // OrderSale for orders.
            routes.MapRoute(
              name: "BranchInvoiceOrderSale",
              url: "Branch/Invoice/Order/Sale/{id}",
              defaults: new { controller = "BranchInvoice", action = "OrderSale", id = UrlParameter.Optional }
            );

            // OrderList for orders.
            routes.MapRoute(
              name: "BranchInvoiceOrderList",
              url: "Branch/Invoice/Order/List/{id}",
              defaults: new { controller = "BranchInvoice", action = "OrderList", id = UrlParameter.Optional }
            );

            // Stock sub-resource of invoices, mapped to StockData and registered ahead of the
            // Stock route.
            routes.MapRoute(
             name: "BranchInvoiceStockData",
             url: "Branch/Invoice/Stock/Data/{id}",
             defaults: new { controller = "BranchInvoice", action = "StockData", id = UrlParameter.Optional }
            );

            // StockRegister, ahead of the Stock route.
            routes.MapRoute(
           name: "BranchInvoiceStockRegister",
           url: "Branch/Invoice/Stock/Register/{id}",
           defaults: new { controller = "BranchInvoice", action = "StockRegister", id = UrlParameter.Optional }
            );

            // StockDelete, ahead of the Stock route.
            routes.MapRoute(
              name: "BranchInvoiceStockDelete",
              url: "Branch/Invoice/Stock/Delete/{id}",
              defaults: new { controller = "BranchInvoice", action = "StockDelete", id = UrlParameter.Optional }
            );

            // Six-segment stock transfer registration mapped to TransferRegister, ahead of the
            // Transfer route so Register is matched as a literal.
            routes.MapRoute(
              name: "BranchInvoiceStockTransferRegister",
              url: "Branch/Invoice/Stock/Transfer/Register/{id}",
              defaults: new { controller = "BranchInvoice", action = "TransferRegister", id = UrlParameter.Optional }
            );

            // Path Stock/Transfer maps to the plain Transfer action of BranchInvoice; it must
            // precede the Stock route, which would otherwise read Branch/Invoice/Stock/Transfer
            // with id = "Transfer".
            routes.MapRoute(
             name: "BranchInvoiceStockTransfer",
             url: "Branch/Invoice/Stock/Transfer/{id}",
             defaults: new { controller = "BranchInvoice", action = "Transfer", id = UrlParameter.Optional }
            );

            // Stock view after all its literal sub-paths; Branch/Invoice/Stock/3 calls Stock with
            // id = "3".
            routes.MapRoute(
             name: "BranchInvoiceStock",
             url: "Branch/Invoice/Stock/{id}",
             defaults: new { controller = "BranchInvoice", action = "Stock", id = UrlParameter.Optional }
            );

            // The URL says Request but the action named in defaults is Request1, so it is Request1
            // on BranchInvoice that runs for Branch/Invoice/Request.
            routes.MapRoute(
               name: "BranchInvoiceRequest",
               url: "Branch/Invoice/Request",
               defaults: new { controller = "BranchInvoice", action = "Request1" }
            );

            // Exact Branch/Invoice/Request/Register with no id segment, mapped to RequestRegister.
            routes.MapRoute(
               name: "BranchInvoiceRequestRegister",
               url: "Branch/Invoice/Request/Register",
               defaults: new { controller = "BranchInvoice", action = "RequestRegister" }
            );

            // RequestUpdate with an optional trailing id.
            routes.MapRoute(
              name: "BranchInvoiceRequestUpdate",
              url: "Branch/Invoice/Request/Update/{id}",
              defaults: new { controller = "BranchInvoice", action = "RequestUpdate", id = UrlParameter.Optional }
            );

            // RequestDelete for requests.
            routes.MapRoute(
              name: "BranchInvoiceRequestDelete",
              url: "Branch/Invoice/Request/Delete/{id}",
              defaults: new { controller = "BranchInvoice", action = "RequestDelete", id = UrlParameter.Optional }
            );

            // RequestInfo for requests.
            routes.MapRoute(
              name: "BranchInvoiceRequestInfo",
              url: "Branch/Invoice/Request/Info/{id}",
              defaults: new { controller = "BranchInvoice", action = "RequestInfo", id = UrlParameter.Optional }
            );

            // RequestData for requests.
            routes.MapRoute(
              name: "BranchInvoiceRequestData",
              url: "Branch/Invoice/Request/Data/{id}",
              defaults: new { controller = "BranchInvoice", action = "RequestData", id = UrlParameter.Optional }
            );

            // RequestList for requests.
            routes.MapRoute(
            name: "BranchInvoiceRequestList",
            url: "Branch/Invoice/Request/List/{id}",
            defaults: new { controller = "BranchInvoice", action = "RequestList", id = UrlParameter.Optional }
            );

            // RequestPurchaseRegister, six segments in all, ahead of the RequestPurchase route.
            routes.MapRoute(
             name: "BranchInvoiceRequestPurchaseRegister",
             url: "Branch/Invoice/Request/Purchase/Register/{id}",
             defaults: new { controller = "BranchInvoice", action = "RequestPurchaseRegister", id = UrlParameter.Optional }
            );

            // RequestPurchaseData, also ahead of the RequestPurchase route.
            routes.MapRoute(
              name: "BranchInvoiceRequestPurchaseData",
              url: "Branch/Invoice/Request/Purchase/Data/{id}",
              defaults: new { controller = "BranchInvoice", action = "RequestPurchaseData", id = UrlParameter.Optional }
            );

            // RequestPurchase view after its Register and Data siblings; otherwise
            // Branch/Invoice/Request/Purchase/Data would reach RequestPurchase with id = "Data".
            routes.MapRoute(
             name: "BranchInvoiceRequestPurchase",
             url: "Branch/Invoice/Request/Purchase/{id}",
             defaults: new { controller = "BranchInvoice", action = "RequestPurchase", id = UrlParameter.Optional }
            );

            // Catch-all for invoices, after every literal Branch/Invoice/<word> route above:
            // Branch/Invoice/7 opens Index with id = "7".
            routes.MapRoute(
                name: "BranchInvoice",
                url: "Branch/Invoice/{id}",
                defaults: new { controller = "BranchInvoice", action = "Index", id = UrlParameter.Optional }
            );
            #endregion


            // Exam routes go to BranchExam, starting with Delete.
            routes.MapRoute(
              name: "BranchExamDelete",
              url: "Branch/Exam/Delete/{id}",
              defaults: new { controller = "BranchExam", action = "Delete", id = UrlParameter.Optional }
            );

            // Registered before the Register route so that Branch/Exam/Register/Formula reaches
            // RegisterFormula; in reverse order Register would take it with id = "Formula".
            routes.MapRoute(
              name: "BranchExamRegisterFormula",
              url: "Branch/Exam/Register/Formula/{id}",
              defaults: new { controller = "BranchExam", action = "RegisterFormula", id = UrlParameter.Optional }
            );

            // Register for exams; the optional id occupies the fourth segment where the route
            // above expects the word Formula.
            routes.MapRoute(
              name: "BranchExamRegister",
              url: "Branch/Exam/Register/{id}",
              defaults: new { controller = "BranchExam", action = "Register", id = UrlParameter.Optional }
            );

            // ComboBox data for exams.
            routes.MapRoute(
              name: "BranchExamComboBox",
              url: "Branch/Exam/ComboBox/{id}",
              defaults: new { controller = "BranchExam", action = "ComboBox", id = UrlParameter.Optional }
            );

            #region Score

            // Score sub-resource of exams, flattened into BranchExam actions with a Score prefix,
            // here ScoreComboBox.
            routes.MapRoute(
              name: "BranchExamScoreComboBox",
              url: "Branch/Exam/Score/ComboBox/{id}",
              defaults: new { controller = "BranchExam", action = "ScoreComboBox", id = UrlParameter.Optional }
            );

            // ScoreData for exams.
            routes.MapRoute(
              name: "BranchExamScoreData",
              url: "Branch/Exam/Score/Data/{id}",
              defaults: new { controller = "BranchExam", action = "ScoreData", id = UrlParameter.Optional }
            );

            // ScoreDelete for exams.
            routes.MapRoute(
            name: "BranchExamScoreDelete",
            url: "Branch/Exam/Score/Delete/{id}",
            defaults: new { controller = "BranchExam", action = "ScoreDelete", id = UrlParameter.Optional }
            );

            // ScoreRegister for exams.
            routes.MapRoute(
              name: "BranchExamScoreRegister",
              url: "Branch/Exam/Score/Register/{id}",
              defaults: new { controller = "BranchExam", action = "ScoreRegister", id = UrlParameter.Optional }
            );

            // The path sits under Score but the action is the controller's plain IncreaseOrder,
            // with no Score prefix.
            routes.MapRoute(
             name: "BranchExamScoreIncreaseOrder",
             url: "Branch/Exam/Score/IncreaseOrder/{id}",
             defaults: new { controller = "BranchExam", action = "IncreaseOrder", id = UrlParameter.Optional }
            );

            // Mirror of the route above: path Score/DecreaseOrder, action DecreaseOrder.
            routes.MapRoute(
             name: "BranchExamScoreDecreaseOrder",
             url: "Branch/Exam/Score/DecreaseOrder/{id}",
             defaults: new { controller = "BranchExam", action = "DecreaseOrder", id = UrlParameter.Optional }
            );

            #endregion

            #region Analyze

            // Analyze sub-resource of exams, mapped to AnalyzeData on BranchExam.
            routes.MapRoute(
            name: "BranchExamAnalyzeData",
            url: "Branch/Exam/Analyze/Data/{id}",
            defaults: new { controller = "BranchExam", action = "AnalyzeData", id = UrlParameter.Optional }
            );

            // AnalyzeDelete for exams.
            routes.MapRoute(
            name: "BranchExamAnalyzeDelete",
            url: "Branch/Exam/Analyze/Delete/{id}",
            defaults: new { controller = "BranchExam", action = "AnalyzeDelete", id = UrlParameter.Optional }
            );

            // AnalyzeRegister for exams.
            routes.MapRoute(
            name: "BranchExamAnalyzeRegister",
            url: "Branch/Exam/Analyze/Register/{id}",
            defaults: new { controller = "BranchExam", action = "AnalyzeRegister", id = UrlParameter.Optional }
            );

            // Department sub-resource of exams, mapped to DepartmentData; same shape as the
            // department routes under Branch/Term.
            routes.MapRoute(
            name: "BranchExamDepartmentData",
            url: "Branch/Exam/Department/Data/{id}",
            defaults: new { controller = "BranchExam", action = "DepartmentData", id = UrlParameter.Optional }
            );

            // DepartmentDelete for exams.
            routes.MapRoute(
            name: "BranchExamDepartmentDelete",
            url: "Branch/Exam/Department/Delete/{id}",
            defaults: new { controller = "BranchExam", action = "DepartmentDelete", id = UrlParameter.Optional }
            );

            // DepartmentRegister for exams.
            routes.MapRoute(
              name: "BranchExamDepartmentRegister",
              url: "Branch/Exam/Department/Register/{id}",
              defaults: new { controller = "BranchExam", action = "DepartmentRegister", id = UrlParameter.Optional }
            );

            #endregion

            // Exact Branch/Exam path for the exam list, registered after the deeper exam routes
            // without affecting them.
            routes.MapRoute(
                name: "BranchExam",
                url: "Branch/Exam",
                defaults: new { controller = "BranchExam", action = "Index" }
            );

            // Score routes go to BranchScore; Branch/Score/Data/2 calls Data with id = "2".
            routes.MapRoute(
                name: "BranchScoreData",
                url: "Branch/Score/Data/{id}",
                defaults: new { controller = "BranchScore", action = "Data", id = UrlParameter.Optional }
            );

            // Register for scores.
            routes.MapRoute(
                name: "BranchScoreRegister",
                url: "Branch/Score/Register/{id}",
                defaults: new { controller = "BranchScore", action = "Register", id = UrlParameter.Optional }
            );

            // Delete for scores.
            routes.MapRoute(
             name: "BranchScoreDelete",
             url: "Branch/Score/Delete/{id}",
             defaults: new { controller = "BranchScore", action = "Delete", id = UrlParameter.Optional }
            );

            // Sms action for scores.
            routes.MapRoute(
              name: "BranchScoreSms",
              url: "Branch/Score/Sms/{id}",
              defaults: new { controller = "BranchScore", action = "Sms", id = UrlParameter.Optional }
            );

            // Message action for scores.
            routes.MapRoute(
                name: "BranchScoreMessage",
                url: "Branch/Score/Message/{id}",
                defaults: new { controller = "BranchScore", action = "Message", id = UrlParameter.Optional }
            );

            // Exact Branch/Score path for the score list.
            routes.MapRoute(
                name: "BranchScore",
                url: "Branch/Score",
                defaults: new { controller = "BranchScore", action = "Index" }
            );

            // Payment due routes go to BranchPaymentDue, all ahead of the Branch/PaymentDue/{id}
            // catch-all.
            routes.MapRoute(
               name: "BranchPaymentDueRegistrations",
               url: "Branch/PaymentDue/Registrations/{id}",
               defaults: new { controller = "BranchPaymentDue", action = "Registrations", id = UrlParameter.Optional }
            );


            // Register for payment dues.
            routes.MapRoute(
              name: "BranchPaymentDueRegister",
              url: "Branch/PaymentDue/Register/{id}",
              defaults: new { controller = "BranchPaymentDue", action = "Register", id = UrlParameter.Optional }
            );

            // Payment action for payment dues.
            routes.MapRoute(
                name: "BranchPaymentDuePayment",
                url: "Branch/PaymentDue/Payment/{id}",
                defaults: new { controller = "BranchPaymentDue", action = "Payment", id = UrlParameter.Optional }
            );

            // Delete for payment dues.
            routes.MapRoute(
              name: "BranchPaymentDueDelete",
              url: "Branch/PaymentDue/Delete/{id}",
              defaults: new { controller = "BranchPaymentDue", action = "Delete", id = UrlParameter.Optional }
            );

            // Data action for payment dues.
            routes.MapRoute(
              name: "BranchPaymentDueData",
              url: "Branch/PaymentDue/Data/{id}",
              defaults: new { controller = "BranchPaymentDue", action = "Data", id = UrlParameter.Optional }
            );

            // Catch-all for payment dues, last in its group.
            routes.MapRoute(
                name: "BranchPaymentDue",
                url: "Branch/PaymentDue/{id}",
                defaults: new { controller = "BranchPaymentDue", action = "Index", id = UrlParameter.Optional }
            );

            // Free exam routes go to BranchFreeExam, all ahead of the Branch/FreeExam/{id}
            // catch-all at the end of the group.
            routes.MapRoute(
              name: "BranchFreeExamFilters",
              url: "Branch/FreeExam/Filters/{id}",
              defaults: new { controller = "BranchFreeExam", action = "Filters", id = UrlParameter.Optional }
            );

            // Data action for free exams.
            routes.MapRoute(
              name: "BranchFreeExamData",
              url: "Branch/FreeExam/Data/{id}",
              defaults: new { controller = "BranchFreeExam", action = "Data", id = UrlParameter.Optional }
            );

            // Delete for free exams.
            routes.MapRoute(
              name: "BranchFreeExamDelete",
              url: "Branch/FreeExam/Delete/{id}",
              defaults: new { controller = "BranchFreeExam", action = "Delete", id = UrlParameter.Optional }
            );

            // Register for free exams.
            routes.MapRoute(
              name: "BranchFreeExamRegister",
              url: "Branch/FreeExam/Register/{id}",
              defaults: new { controller = "BranchFreeExam", action = "Register", id = UrlParameter.Optional }
            );

            #region Details

            // DetailsRegister, ahead of the Details route so Register is matched as a literal.
            routes.MapRoute(
            name: "BranchFreeExamDetailsRegister",
            url: "Branch/FreeExam/Details/Register/{id}",
            defaults: new { controller = "BranchFreeExam", action = "DetailsRegister", id = UrlParameter.Optional }
            );

            // DetailsAssessment, also ahead of the Details route.
            routes.MapRoute(
            name: "BranchFreeExamDetailsAssessment",
            url: "Branch/FreeExam/Details/Assessment/{id}",
            defaults: new { controller = "BranchFreeExam", action = "DetailsAssessment", id = UrlParameter.Optional }
            );

            // DetailsDelete, ahead of the Details route.
            routes.MapRoute(
             name: "BranchFreeExamDetailsDelete",
             url: "Branch/FreeExam/Details/Delete/{id}",
             defaults: new { controller = "BranchFreeExam", action = "DetailsDelete", id = UrlParameter.Optional }
            );

            // DetailsCancel, ahead of the Details route.
            routes.MapRoute(
             name: "BranchFreeExamDetailsCancel",
             url: "Branch/FreeExam/Details/Cancel/{id}",
             defaults: new { controller = "BranchFreeExam", action = "DetailsCancel", id = UrlParameter.Optional }
            );

            // Details view after its four literal siblings; Branch/FreeExam/Details/5 calls
            // Details with id = "5".
            routes.MapRoute(
            name: "BranchFreeExamDetails",
            url: "Branch/FreeExam/Details/{id}",
            defaults: new { controller = "BranchFreeExam", action = "Details", id = UrlParameter.Optional }
            );

            // Sms action for free exams.
            routes.MapRoute(
                name: "BranchFreeExamSms",
                url: "Branch/FreeExam/Sms/{id}",
                defaults: new { controller = "BranchFreeExam", action = "Sms", id = UrlParameter.Optional }
            );

            // Message action for free exams.
            routes.MapRoute(
                name: "BranchFreeExamMessage",
                url: "Branch/FreeExam/Message/{id}",
                defaults: new { controller = "BranchFreeExam", action = "Message", id = UrlParameter.Optional }
            );

            // PaymentRegister, ahead of the Payment route below.
            routes.MapRoute(
            name: "BranchFreeExamPaymentRegister",
            url: "Branch/FreeExam/Payment/Register/{id}",
            defaults: new { controller = "BranchFreeExam", action = "PaymentRegister", id = UrlParameter.Optional }
            );

            // PaymentDelete, ahead of the Payment route.
            routes.MapRoute(
              name: "BranchFreeExamPaymentDelete",
              url: "Branch/FreeExam/Payment/Delete/{id}",
              defaults: new { controller = "BranchFreeExam", action = "PaymentDelete", id = UrlParameter.Optional }
            );

            // Payment view after its Register and Delete siblings.
            routes.MapRoute(
                name: "BranchFreeExamPayment",
                url: "Branch/FreeExam/Payment/{id}",
                defaults: new { controller = "BranchFreeExam", action = "Payment", id = UrlParameter.Optional }
            );

            // The route name contains a slash; names are only dictionary keys for URL generation
            // and take no part in matching, where the fixed path Score/ExamList selects
            // ScoreExamList.
            routes.MapRoute(
             name: "BranchFreeExamScore/ExamList",
             url: "Branch/FreeExam/Score/ExamList/{id}",
             defaults: new { controller = "BranchFreeExam", action = "ScoreExamList", id = UrlParameter.Optional }
            );

            // ScoreRegister, ahead of the Score route below.
            routes.MapRoute(
             name: "BranchFreeExamScoreRegister",
             url: "Branch/FreeExam/Score/Register/{id}",
             defaults: new { controller = "BranchFreeExam", action = "ScoreRegister", id = UrlParameter.Optional }
            );

            // ScoreDelete, ahead of the Score route.
            routes.MapRoute(
             name: "BranchFreeExamScoreDelete",
             url: "Branch/FreeExam/Score/Delete/{id}",
             defaults: new { controller = "BranchFreeExam", action = "ScoreDelete", id = UrlParameter.Optional }
            );

            // ScoreData, ahead of the Score route.
            routes.MapRoute(
           name: "BranchFreeExamScoreData",
           url: "Branch/FreeExam/Score/Data/{id}",
           defaults: new { controller = "BranchFreeExam", action = "ScoreData", id = UrlParameter.Optional }
            );

            // ScoreSms, ahead of the Score route.
            routes.MapRoute(
                name: "BranchFreeExamScoreSms",
                url: "Branch/FreeExam/Score/Sms/{id}",
                defaults: new { controller = "BranchFreeExam", action = "ScoreSms", id = UrlParameter.Optional }
            );

            // ScoreMessage, ahead of the Score route.
            routes.MapRoute(
                name: "BranchFreeExamScoreMessage",
                url: "Branch/FreeExam/Score/Message/{id}",
                defaults: new { controller = "BranchFreeExam", action = "ScoreMessage", id = UrlParameter.Optional }
            );

            // Score view after every Branch/FreeExam/Score/<word> route above; otherwise
            // Branch/FreeExam/Score/Data would reach Score with id = "Data".
            routes.MapRoute(
               name: "BranchFreeExamScore",
               url: "Branch/FreeExam/Score/{id}",
               defaults: new { controller = "BranchFreeExam", action = "Score", id = UrlParameter.Optional }
           );


            // Another slash-bearing route name; the path Attendance/ExamList selects
            // AttendanceExamList, and the name matters only when generating URLs by name.
            routes.MapRoute(
              name: "BranchFreeExamAttendance/ExamList",
              url: "Branch/FreeExam/Attendance/ExamList/{id}",
              defaults: new { controller = "BranchFreeExam", action = "AttendanceExamList", id = UrlParameter.Optional }
            );

            // AttendanceRegister, ahead of the Attendance route below.
            routes.MapRoute(
              name: "BranchFreeExamAttendanceRegister",
              url: "Branch/FreeExam/Attendance/Register/{id}",
              defaults: new { controller = "BranchFreeExam", action = "AttendanceRegister", id = UrlParameter.Optional }
            );

            // AttendanceData, ahead of the Attendance route.
            routes.MapRoute(
              name: "BranchFreeExamAttendanceData",
              url: "Branch/FreeExam/Attendance/Data/{id}",
              defaults: new { controller = "BranchFreeExam", action = "AttendanceData", id = UrlParameter.Optional }
            );

            // AttendanceSms, ahead of the Attendance route.
            routes.MapRoute(
             name: "BranchFreeExamAttendanceSms",
             url: "Branch/FreeExam/Attendance/Sms/{id}",
             defaults: new { controller = "BranchFreeExam", action = "AttendanceSms", id = UrlParameter.Optional }
            );

            // AttendanceMessage, ahead of the Attendance route.
            routes.MapRoute(
              name: "BranchFreeExamAttendanceMessage",
              url: "Branch/FreeExam/Attendance/Message/{id}",
              defaults: new { controller = "BranchFreeExam", action = "AttendanceMessage", id = UrlParameter.Optional }
            );

            // Attendance view after every Branch/FreeExam/Attendance/<word> route above.
            routes.MapRoute(
                name: "BranchFreeExamAttendance",
                url: "Branch/FreeExam/Attendance/{id}",
                defaults: new { controller = "BranchFreeExam", action = "Attendance", id = UrlParameter.Optional }
            );
            #endregion

            #region Sessions

            // Free exam sessions stay on BranchFreeExam with a Sessions prefix, unlike class
            // sessions, which have their own controller.
            routes.MapRoute(
            name: "BranchFreeExamSessionsDelete",
            url: "Branch/FreeExam/Sessions/Delete/{id}",
            defaults: new { controller = "BranchFreeExam", action = "SessionsDelete", id = UrlParameter.Optional }
            );

            // SessionsStatus for free exams; there is no Status/Register sub-path here, so its
            // position within the group does not matter.
            routes.MapRoute(
             name: "BranchFreeExamSessionsStatus",
             url: "Branch/FreeExam/Sessions/Status/{id}",
             defaults: new { controller = "BranchFreeExam", action = "SessionsStatus", id = UrlParameter.Optional }
            );

            // SessionsDeleteAll; DeleteAll is a whole literal distinct from Delete.
            routes.MapRoute(
                name: "BranchFreeExamSessionsDeleteAll",
                url: "Branch/FreeExam/Sessions/DeleteAll/{id}",
                defaults: new { controller = "BranchFreeExam", action = "SessionsDeleteAll", id = UrlParameter.Optional }
            );

            // SessionsRegister for free exams.
            routes.MapRoute(
                name: "BranchFreeExamSessionsRegister",
                url: "Branch/FreeExam/Sessions/Register/{id}",
                defaults: new { controller = "BranchFreeExam", action = "SessionsRegister", id = UrlParameter.Optional }
            );

            // SessionsCreate for free exams.
            routes.MapRoute(
               name: "BranchFreeExamSessionsCreate",
               url: "Branch/FreeExam/Sessions/Create/{id}",
               defaults: new { controller = "BranchFreeExam", action = "SessionsCreate", id = UrlParameter.Optional }
            );

            // SessionsComboBox for free exams.
            routes.MapRoute(
                name: "BranchFreeExamSessionsComboBox",
                url: "Branch/FreeExam/Sessions/ComboBox/{id}",
                defaults: new { controller = "BranchFreeExam", action = "SessionsComboBox", id = UrlParameter.Optional }
            );

            // Sessions view after every Branch/FreeExam/Sessions/<word> route above.
            routes.MapRoute(
                name: "BranchFreeExamSessions",
                url: "Branch/FreeExam/Sessions/{id}",
                defaults: new { controller = "BranchFreeExam", action = "Sessions", id = UrlParameter.Optional }
            );
            #endregion

            // StudentRegister for free exams, four literal segments plus an optional id.
            routes.MapRoute(
             name: "BranchFreeExamStudentRegister",
             url: "Branch/FreeExam/Student/Register/{id}",
             defaults: new { controller = "BranchFreeExam", action = "StudentRegister", id = UrlParameter.Optional }
            );
            // Catch-all for free exams, after all the literal sub-paths in the group:
            // Branch/FreeExam/4 opens Index with id = "4".
            routes.MapRoute(
                name: "BranchFreeExam",
                url: "Branch/FreeExam/{id}",
                defaults: new { controller = "BranchFreeExam", action = "Index", id = UrlParameter.Optional }
            );

            // Advice follow-up routes go to BranchAdvice with a Follow prefix, here
            // FollowRegister.
            routes.MapRoute(
              name: "BranchAdviceFollowRegister",
              url: "Branch/Advice/Follow/Register/{id}",
              defaults: new { controller = "BranchAdvice", action = "FollowRegister", id = UrlParameter.Optional }
            );

            // FollowData for advice.
            routes.MapRoute(
              name: "BranchAdviceFollowData",
              url: "Branch/Advice/Follow/Data/{id}",
              defaults: new { controller = "BranchAdvice", action = "FollowData", id = UrlParameter.Optional }
            );

            // FollowDelete for advice.
            routes.MapRoute(
              name: "BranchAdviceFollowDelete",
              url: "Branch/Advice/Follow/Delete/{id}",
              defaults: new { controller = "BranchAdvice", action = "FollowDelete", id = UrlParameter.Optional }
            );

            // Data action for advice.
            routes.MapRoute(
              name: "BranchAdviceData",
              url: "Branch/Advice/Data/{id}",
              defaults: new { controller = "BranchAdvice", action = "Data", id = UrlParameter.Optional }
            );

            // Delete for advice.
            routes.MapRoute(
              name: "BranchAdviceDelete",
              url: "Branch/Advice/Delete/{id}",
              defaults: new { controller = "BranchAdvice", action = "Delete", id = UrlParameter.Optional }
            );

            // Register for advice.
            routes.MapRoute(
              name: "BranchAdviceRegister",
              url: "Branch/Advice/Register/{id}",
              defaults: new { controller = "BranchAdvice", action = "Register", id = UrlParameter.Optional }
            );

            // PollRegister, ahead of the Poll route further down so Register is matched as a
            // literal.
            routes.MapRoute(
              name: "BranchAdvicePollRegister",
              url: "Branch/Advice/Poll/Register/{id}",
              defaults: new { controller = "BranchAdvice", action = "PollRegister", id = UrlParameter.Optional }
            );

            // AssessmentRegister for advice; there is no plain Assessment route under
            // Branch/Advice.
            routes.MapRoute(
               name: "BranchAdviceAssessmentRegister",
               url: "Branch/Advice/Assessment/Register/{id}",
               defaults: new { controller = "BranchAdvice", action = "AssessmentRegister", id = UrlParameter.Optional }
            );

            // Result view for advice, optional trailing id.
            routes.MapRoute(
                name: "BranchAdviceResult",
                url: "Branch/Advice/Result/{id}",
                defaults: new { controller = "BranchAdvice", action = "Result", id = UrlParameter.Optional }
            );

            // Poll view after PollRegister; otherwise Branch/Advice/Poll/Register would reach Poll
            // with id = "Register".
            routes.MapRoute(
                name: "BranchAdvicePoll",
                url: "Branch/Advice/Poll/{id}",
                defaults: new { controller = "BranchAdvice", action = "Poll", id = UrlParameter.Optional }
            );

            // Sms action for advice.
            routes.MapRoute(
                name: "BranchAdviceSms",
                url: "Branch/Advice/Sms/{id}",
                defaults: new { controller = "BranchAdvice", action = "Sms", id = UrlParameter.Optional }
            );

            // Message action for advice.
            routes.MapRoute(
                name: "BranchAdviceMessage",
                url: "Branch/Advice/Message/{id}",
                defaults: new { controller = "BranchAdvice", action = "Message", id = UrlParameter.Optional }
            );

            // Catch-all for advice, last in its group.
            routes.MapRoute(
                name: "BranchAdvice",
                url: "Branch/Advice/{id}",
                defaults: new { controller = "BranchAdvice", action = "Index", id = UrlParameter.Optional }
            );

            // Assessment search on BranchAssessment, the only route under Branch/Assessment in
            // this method.
            routes.MapRoute(
                  name: "BranchAssessmentSearch",
                  url: "Branch/Assessment/Search/{id}",
                  defaults: new { controller = "BranchAssessment", action = "Search", id = UrlParameter.Optional }
            );

            // Transcript routes go to BranchTranscript; Registration view with an optional
            // trailing id.
            routes.MapRoute(
            name: "BranchTranscriptRegistration",
            url: "Branch/Transcript/Registration/{id}",
            defaults: new { controller = "BranchTranscript", action = "Registration", id = UrlParameter.Optional }
            );

            // Data action for transcripts.
            routes.MapRoute(
            name: "BranchTranscriptData",
            url: "Branch/Transcript/Data/{id}",
            defaults: new { controller = "BranchTranscript", action = "Data", id = UrlParameter.Optional }
            );

            // Exact Branch/Transcript path; its id default has no segment to fill.
            routes.MapRoute(
                 name: "BranchTranscript",
                 url: "Branch/Transcript",
                 defaults: new { controller = "BranchTranscript", action = "Index", id = UrlParameter.Optional }
            );

            // SMS template routes use the singular Template segment and map to BranchSms actions
            // with a Template prefix.
            routes.MapRoute(
             name: "BranchSmsTemplateRegister",
             url: "Branch/Sms/Template/Register/{id}",
             defaults: new { controller = "BranchSms", action = "TemplateRegister", id = UrlParameter.Optional }
            );

            // TemplateDelete for SMS templates.
            routes.MapRoute(
             name: "BranchSmsTemplateDelete",
             url: "Branch/Sms/Template/Delete/{id}",
             defaults: new { controller = "BranchSms", action = "TemplateDelete", id = UrlParameter.Optional }
            );

            // TemplateData for SMS templates.
            routes.MapRoute(
              name: "BranchSmsTemplateData",
              url: "Branch/Sms/Template/Data/{id}",
              defaults: new { controller = "BranchSms", action = "TemplateData", id = UrlParameter.Optional }
            );

            // Plural Templates is a separate literal from the singular Template above, so
            // Branch/Sms/Templates/2 reaches Templates with id = "2".
            routes.MapRoute(
            name: "BranchSmsTemplates",
            url: "Branch/Sms/Templates/{id}",
            defaults: new { controller = "BranchSms", action = "Templates", id = UrlParameter.Optional }
            );
            // DailyReportRegister, five segments in all; there is no plain DailyReport route.
            routes.MapRoute(
            name: "BranchSmsDailyReportRegister",
            url: "Branch/Sms/DailyReport/Register/{id}",
            defaults: new { controller = "BranchSms", action = "DailyReportRegister", id = UrlParameter.Optional }
            );

            // Send action for SMS.
            routes.MapRoute(
              name: "BranchSmsSend",
              url: "Branch/Sms/Send/{id}",
              defaults: new { controller = "BranchSms", action = "Send", id = UrlParameter.Optional }
            );

            // Register for SMS.
            routes.MapRoute(
              name: "BranchSmsRegister",
              url: "Branch/Sms/Register/{id}",
              defaults: new { controller = "BranchSms", action = "Register", id = UrlParameter.Optional }
            );

            // Catch-all for SMS, last in its group, so three-segment URLs such as Branch/Sms/Send
            // have already been taken above.
            routes.MapRoute(
                name: "BranchSms",
                url: "Branch/Sms/{id}",
                defaults: new { controller = "BranchSms", action = "Index", id = UrlParameter.Optional }
            );

            // Today dashboard routes go to BranchToday; PaidCheque view with an optional trailing
            // id.
            routes.MapRoute(
              name: "BranchTodayPaidCheque",
              url: "Branch/Today/PaidCheque/{id}",
              defaults: new { controller = "BranchToday", action = "PaidCheque", id = UrlParameter.Optional }
            );

            // ReceivedCheque view.
            routes.MapRoute(
              name: "BranchTodayReceivedCheque",
              url: "Branch/Today/ReceivedCheque/{id}",
              defaults: new { controller = "BranchToday", action = "ReceivedCheque", id = UrlParameter.Optional }
            );

            // PaymentDue view on BranchToday, separate from the BranchPaymentDue controller.
            routes.MapRoute(
              name: "BranchTodayPaymentDue",
              url: "Branch/Today/PaymentDue/{id}",
              defaults: new { controller = "BranchToday", action = "PaymentDue", id = UrlParameter.Optional }
            );

            // The URL uses the singular Session while the action is Sessions, so
            // Branch/Today/Session/2 runs BranchToday.Sessions.
            routes.MapRoute(
              name: "BranchTodaySession",
              url: "Branch/Today/Session/{id}",
              defaults: new { controller = "BranchToday", action = "Sessions", id = UrlParameter.Optional }
            );

            // StudentSession is one whole segment, so it is kept apart from the Student route
            // below.
            routes.MapRoute(
              name: "BranchTodayStudentSession",
              url: "Branch/Today/StudentSession/{id}",
              defaults: new { controller = "BranchToday", action = "StudentSession", id = UrlParameter.Optional }
            );


            // Student view on BranchToday.
            routes.MapRoute(
              name: "BranchTodayStudent",
              url: "Branch/Today/Student/{id}",
              defaults: new { controller = "BranchToday", action = "Student", id = UrlParameter.Optional }
            );

            // Teacher view on BranchToday.
            routes.MapRoute(
              name: "BranchTodayTeacher",
              url: "Branch/Today/Teacher/{id}",
              defaults: new { controller = "BranchToday", action = "Teacher", id = UrlParameter.Optional }
            );

            // Catch-all for the today dashboard, after all its literal sub-paths.
            routes.MapRoute(
                name: "BranchToday",
                url: "Branch/Today/{id}",
                defaults: new { controller = "BranchToday", action = "Index", id = UrlParameter.Optional }
            );

            // Binds its trailing segment to a parameter named PhoneNumber:
            // Branch/CallerID/Search/123 gives PhoneNumber = "123".
            routes.MapRoute(
              name: "BranchCallerIDSearch",
              url: "Branch/CallerID/Search/{PhoneNumber}",
              defaults: new { controller = "BranchCallerID", action = "Search", PhoneNumber = UrlParameter.Optional }
            );

            // Register for caller ID entries.
            routes.MapRoute(
              name: "BranchCallerIDRegister",
              url: "Branch/CallerID/Register/{id}",
              defaults: new { controller = "BranchCallerID", action = "Register", id = UrlParameter.Optional }
            );

            // Delete for caller ID entries.
            routes.MapRoute(
              name: "BranchCallerIDDelete",
              url: "Branch/CallerID/Delete/{id}",
              defaults: new { controller = "BranchCallerID", action = "Delete", id = UrlParameter.Optional }
            );

            // Data action for caller ID entries.
            routes.MapRoute(
              name: "BranchCallerIDData",
              url: "Branch/CallerID/Data/{id}",
              defaults: new { controller = "BranchCallerID", action = "Data", id = UrlParameter.Optional }
            );

            // IsStudent check for caller ID, optional trailing id.
            routes.MapRoute(
              name: "BranchCallerIDIsStudent",
              url: "Branch/CallerID/IsStudent/{id}",
              defaults: new { controller = "BranchCallerID", action = "IsStudent", id = UrlParameter.Optional }
            );

            // CustomerRegister, five segments in all; there is no plain Branch/CallerID/Customer
            // route.
            routes.MapRoute(
               name: "BranchCallerIDCustomerRegister",
               url: "Branch/CallerID/Customer/Register/{id}",
               defaults: new { controller = "BranchCallerID", action = "CustomerRegister", id = UrlParameter.Optional }
            );

            // History view for caller ID.
            routes.MapRoute(
              name: "BranchCallerIDHistory",
              url: "Branch/CallerID/History/{id}",
              defaults: new { controller = "BranchCallerID", action = "History", id = UrlParameter.Optional }
            );

            // Update for caller ID entries.
            routes.MapRoute(
            name: "BranchCallerIDUpdate",
            url: "Branch/CallerID/Update/{id}",
            defaults: new { controller = "BranchCallerID", action = "Update", id = UrlParameter.Optional }
            );

            // Catch-all for caller ID, after every literal sub-path above.
            routes.MapRoute(
               name: "BranchCallerID",
               url: "Branch/CallerID/{id}",
               defaults: new { controller = "BranchCallerID", action = "Index", id = UrlParameter.Optional }
            );


            // Contact follow-up routes go to BranchContact with a Follow prefix, here
            // FollowRegister.
            routes.MapRoute(
                  name: "BranchContactFollowRegister",
                  url: "Branch/Contact/Follow/Register/{id}",
                  defaults: new { controller = "BranchContact", action = "FollowRegister", id = UrlParameter.Optional }
            );

            // FollowData for contacts.
            routes.MapRoute(
               name: "BranchContactFollowData",
               url: "Branch/Contact/Follow/Data/{id}",
               defaults: new { controller = "BranchContact", action = "FollowData", id = UrlParameter.Optional }
            );

            // FollowDelete for contacts.
            routes.MapRoute(
            name: "BranchContactFollowDelete",
            url: "Branch/Contact/Follow/Delete/{id}",
            defaults: new { controller = "BranchContact", action = "FollowDelete", id = UrlParameter.Optional }
            );


            // Register for contacts.
            routes.MapRoute(
              name: "BranchContactRegister",
              url: "Branch/Contact/Register/{id}",
              defaults: new { controller = "BranchContact", action = "Register", id = UrlParameter.Optional }
            );

            // Data action for contacts.
            routes.MapRoute(
              name: "BranchContactData",
              url: "Branch/Contact/Data/{id}",
              defaults: new { controller = "BranchContact", action = "Data", id = UrlParameter.Optional }
            );

            // Delete for contacts.
            routes.MapRoute(
              name: "BranchContactDelete",
              url: "Branch/Contact/Delete/{id}",
              defaults: new { controller = "BranchContact", action = "Delete", id = UrlParameter.Optional }
            );

            // Binds its trailing segment to a parameter named Number: Branch/Contact/Mobile/123
            // gives Number = "123".
            routes.MapRoute(
               name: "BranchContactMobile",
               url: "Branch/Contact/Mobile/{Number}",
               defaults: new { controller = "BranchContact", action = "Mobile", Number = UrlParameter.Optional }
            );

            // Sms action for contacts.
            routes.MapRoute(
            name: "BranchContactSms",
            url: "Branch/Contact/Sms/{id}",
            defaults: new { controller = "BranchContact", action = "Sms", id = UrlParameter.Optional }
            );

            // Message action for contacts.
            routes.MapRoute(
                name: "BranchContactMessage",
                url: "Branch/Contact/Message/{id}",
                defaults: new { controller = "BranchContact", action = "Message", id = UrlParameter.Optional }
            );

            // AdviceRegister on BranchContact, separate from the BranchAdvice routes above.
            routes.MapRoute(
                name: "BranchContactAdviceRegister",
                url: "Branch/Contact/Advice/Register/{id}",
                defaults: new { controller = "BranchContact", action = "AdviceRegister", id = UrlParameter.Optional }
            );

            // StudentRegister on BranchContact.
            routes.MapRoute(
                name: "BranchContactStudentRegister",
                url: "Branch/Contact/Student/Register/{id}",
                defaults: new { controller = "BranchContact", action = "StudentRegister", id = UrlParameter.Optional }
            );

            // Exact Branch/Contact path; there is no Branch/Contact/{id} catch-all, so an unknown
            // third word matches none of these routes.
            routes.MapRoute(
                name: "BranchContact",
                url: "Branch/Contact",
                defaults: new { controller = "BranchContact", action = "Index", id = UrlParameter.Optional }
            );

            // Message routes go to BranchMessage; New with an optional trailing id.
            routes.MapRoute(
                 name: "BranchMessageNew",
                 url: "Branch/Message/New/{id}",
                 defaults: new { controller = "BranchMessage", action = "New", id = UrlParameter.Optional }
            );

            // Register for messages.
            routes.MapRoute(
             name: "BranchMessageRegister",
             url: "Branch/Message/Register/{id}",
             defaults: new { controller = "BranchMessage", action = "Register", id = UrlParameter.Optional }
            );


            // Data action for messages.
            routes.MapRoute(
              name: "BranchMessageData",
              url: "Branch/Message/Data/{id}",
              defaults: new { controller = "BranchMessage", action = "Data", id = UrlParameter.Optional }
            );

            // Delete for messages.
            routes.MapRoute(
              name: "BranchMessageDelete",
              url: "Branch/Message/Delete/{id}",
              defaults: new { controller = "BranchMessage", action = "Delete", id = UrlParameter.Optional }
            );

            // Show action for messages.
            routes.MapRoute(
             name: "BranchMessageShow",
             url: "Branch/Message/Show/{id}",
             defaults: new { controller = "BranchMessage", action = "Show", id = UrlParameter.Optional }
            );

            // Catch-all for messages, last in its group.
            routes.MapRoute(
                name: "BranchMessage",
                url: "Branch/Message/{id}",
                defaults: new { controller = "BranchMessage", action = "Index", id = UrlParameter.Optional }
            );

            // Request routes go to BranchRequest; Data with an optional trailing id.
            routes.MapRoute(
              name: "BranchRequestData",
              url: "Branch/Request/Data/{id}",
              defaults: new { controller = "BranchRequest", action = "Data", id = UrlParameter.Optional }
            );

            // CommentRegister, ahead of the Comment route so Register is matched as a literal.
            routes.MapRoute(
               name: "BranchRequestCommentRegister",
               url: "Branch/Request/Comment/Register/{id}",
               defaults: new { controller = "BranchRequest", action = "CommentRegister", id = UrlParameter.Optional }
            );

            // Comment view after CommentRegister; otherwise Branch/Request/Comment/Register would
            // reach Comment with id = "Register".
            routes.MapRoute(
                name: "BranchRequestComment",
                url: "Branch/Request/Comment/{id}",
                defaults: new { controller = "BranchRequest", action = "Comment", id = UrlParameter.Optional }
            );

            // Close action for requests.
            routes.MapRoute(
              name: "BranchRequestClose",
              url: "Branch/Request/Close/{id}",
              defaults: new { controller = "BranchRequest", action = "Close", id = UrlParameter.Optional }
            );

            // Reject action for requests.
            routes.MapRoute(
            name: "BranchRequestReject",
            url: "Branch/Request/Reject/{id}",
            defaults: new { controller = "BranchRequest", action = "Reject", id = UrlParameter.Optional }
            );

            // Refer action for requests.
            routes.MapRoute(
              name: "BranchRequestRefer",
              url: "Branch/Request/Refer/{id}",
              defaults: new { controller = "BranchRequest", action = "Refer", id = UrlParameter.Optional }
            );

            // Catch-all for requests, after all its literal sub-paths.
            routes.MapRoute(
                name: "BranchRequest",
                url: "Branch/Request/{id}",
                defaults: new { controller = "BranchRequest", action = "Index", id = UrlParameter.Optional }
            );

            #region Registration
            // Certificate routes for registrations go to BranchCertificateRegistration;
            // Registrations view with an optional trailing id.
            routes.MapRoute(
               name: "BranchCertificateRegistrationRegistrations",
               url: "Branch/Certificate/Registration/Registrations/{id}",
               defaults: new { controller = "BranchCertificateRegistration", action = "Registrations", id = UrlParameter.Optional }
            );

            // Data action for registration certificates.
            routes.MapRoute(
              name: "BranchCertificateRegistrationData",
              url: "Branch/Certificate/Registration/Data/{id}",
              defaults: new { controller = "BranchCertificateRegistration", action = "Data", id = UrlParameter.Optional }
            );

            // Issue action for registration certificates.
            routes.MapRoute(
              name: "BranchCertificateRegistrationIssue",
              url: "Branch/Certificate/Registration/Issue/{id}",
              defaults: new { controller = "BranchCertificateRegistration", action = "Issue", id = UrlParameter.Optional }
            );

            // Delete for registration certificates.
            routes.MapRoute(
              name: "BranchCertificateRegistrationDelete",
              url: "Branch/Certificate/Registration/Delete/{id}",
              defaults: new { controller = "BranchCertificateRegistration", action = "Delete", id = UrlParameter.Optional }
            );

            // Deliver action for registration certificates.
            routes.MapRoute(
              name: "BranchCertificateRegistrationDeliver",
              url: "Branch/Certificate/Registration/Deliver/{id}",
              defaults: new { controller = "BranchCertificateRegistration", action = "Deliver", id = UrlParameter.Optional }
            );

            // Exact Branch/Certificate/Registration path for this controller's Index.
            routes.MapRoute(
                name: "BranchCertificateRegistration",
                url: "Branch/Certificate/Registration",
                defaults: new { controller = "BranchCertificateRegistration", action = "Index" }
            );
            #endregion

            #region FreeExam

            // Free exam certificates go to BranchCertificateFreeExam, with the same five actions
            // as the registration certificates above.
            routes.MapRoute(
               name: "BranchCertificateFreeExamRegistrations",
               url: "Branch/Certificate/FreeExam/Registrations/{id}",
               defaults: new { controller = "BranchCertificateFreeExam", action = "Registrations", id = UrlParameter.Optional }
            );

            // Data action for free exam certificates.
            routes.MapRoute(
              name: "BranchCertificateFreeExamData",
              url: "Branch/Certificate/FreeExam/Data/{id}",
              defaults: new { controller = "BranchCertificateFreeExam", action = "Data", id = UrlParameter.Optional }
            );

            // Issue action for free exam certificates.
            routes.MapRoute(
              name: "BranchCertificateFreeExamIssue",
              url: "Branch/Certificate/FreeExam/Issue/{id}",
              defaults: new { controller = "BranchCertificateFreeExam", action = "Issue", id = UrlParameter.Optional }
            );

            // Delete for free exam certificates.
            routes.MapRoute(
              name: "BranchCertificateFreeExamDelete",
              url: "Branch/Certificate/FreeExam/Delete/{id}",
              defaults: new { controller = "BranchCertificateFreeExam", action = "Delete", id = UrlParameter.Optional }
            );

            // Deliver action for free exam certificates.
            routes.MapRoute(
              name: "BranchCertificateFreeExamDeliver",
              url: "Branch/Certificate/FreeExam/Deliver/{id}",
              defaults: new { controller = "BranchCertificateFreeExam", action = "Deliver", id = UrlParameter.Optional }
            );

            // Exact Branch/Certificate/FreeExam path.
            routes.MapRoute(
                name: "BranchCertificateFreeExam",
                url: "Branch/Certificate/FreeExam",
                defaults: new { controller = "BranchCertificateFreeExam", action = "Index" }
            );
            #endregion

            #region Student

            // Student certificates go to BranchCertificateStudent; Students view with an optional
            // trailing id.
            routes.MapRoute(
               name: "BranchCertificateStudentStudents",
               url: "Branch/Certificate/Student/Students/{id}",
               defaults: new { controller = "BranchCertificateStudent", action = "Students", id = UrlParameter.Optional }
            );

            // Data action for student certificates.
            routes.MapRoute(
              name: "BranchCertificateStudentData",
              url: "Branch/Certificate/Student/Data/{id}",
              defaults: new { controller = "BranchCertificateStudent", action = "Data", id = UrlParameter.Optional }
            );

            // Issue action for student certificates.
            routes.MapRoute(
              name: "BranchCertificateStudentIssue",
              url: "Branch/Certificate/Student/Issue/{id}",
              defaults: new { controller = "BranchCertificateStudent", action = "Issue", id = UrlParameter.Optional }
            );

            // Delete for student certificates.
            routes.MapRoute(
              name: "BranchCertificateStudentDelete",
              url: "Branch/Certificate/Student/Delete/{id}",
              defaults: new { controller = "BranchCertificateStudent", action = "Delete", id = UrlParameter.Optional }
            );

            // Deliver action for student certificates.
            routes.MapRoute(
              name: "BranchCertificateStudentDeliver",
              url: "Branch/Certificate/Student/Deliver/{id}",
              defaults: new { controller = "BranchCertificateStudent", action = "Deliver", id = UrlParameter.Optional }
            );


            // Exact Branch/Certificate/Student path.
            routes.MapRoute(
                name: "BranchCertificateStudent",
                url: "Branch/Certificate/Student",
                defaults: new { controller = "BranchCertificateStudent", action = "Index" }
            );
            #endregion

            // Delete on the BranchCertificate controller itself; its third segment is a fixed
            // word, so it does not overlap with the Registration, FreeExam and Student certificate
            // paths.
            routes.MapRoute(
            name: "BranchCertificateDelete",
            url: "Branch/Certificate/Delete/{id}",
            defaults: new { controller = "BranchCertificate", action = "Delete", id = UrlParameter.Optional }
            );

            // Register on BranchCertificate.
            routes.MapRoute(
              name: "BranchCertificateRegister",
              url: "Branch/Certificate/Register/{id}",
              defaults: new { controller = "BranchCertificate", action = "Register", id = UrlParameter.Optional }
            );

            // Exact Branch/Certificate. The three-level certificate paths above belong to other
            // controllers and share only this prefix.
            routes.MapRoute(
                name: "BranchCertificate",
                url: "Branch/Certificate",
                defaults: new { controller = "BranchCertificate", action = "Index" }
            );

            // Report routes go to BranchReports, all ahead of the Branch/Reports/{id} catch-all.
            routes.MapRoute(
            name: "BranchReportsDelete",
            url: "Branch/Reports/Delete/{id}",
            defaults: new { controller = "BranchReports", action = "Delete", id = UrlParameter.Optional }
            );

            // Register for reports.
            routes.MapRoute(
            name: "BranchReportsRegister",
            url: "Branch/Reports/Register/{id}",
            defaults: new { controller = "BranchReports", action = "Register", id = UrlParameter.Optional }
            );



            // Data action for reports.
            routes.MapRoute(
            name: "BranchReportsData",
            url: "Branch/Reports/Data/{id}",
            defaults: new { controller = "BranchReports", action = "Data", id = UrlParameter.Optional }
            );

            // Catch-all for reports and the last route this method adds, so it is tried only after
            // every earlier route here has failed to match.
            routes.MapRoute(
                name: "BranchReports",
                url: "Branch/Reports/{id}",
                defaults: new { controller = "BranchReports", action = "Index", id = UrlParameter.Optional }
            );

            #endregion

        }

        #endregion
    }
}
