/*
 * Registers the student-facing URL routes on the given RouteCollection, binding fixed
 * "Student/..." paths to controllers and actions that are set only through each route's defaults.
 * Within every group, the longer or more specific paths are added before the group's general
 * "Student/X/{id}" route. Routing tries routes in insertion order and takes the first match, so
 * this order lets words such as "Register" or "Data" reach their own action instead of being read
 * as an id. The method can run only once per collection, because a repeated route name makes
 * RouteCollection throw.
 */
using System;
using System.Web.Mvc;
using System.Web.Routing;

namespace Solmedex
{
    public partial class RouteConfig
    {
        /// <summary>
        /// Student Controller Routes
        /// </summary>
        /// <param name="routes">routes</param>
        public static void RegisterStudentRoutes(RouteCollection routes)
        {
            // Each combo box route fixes controller StudentComboBox and its action in defaults.
            // "Student/ComboBox/Term" and "Student/ComboBox/Term/3" both reach Term, the second
            // with id "3". "Student/ComboBox/Term/3/4" has one segment too many and matches none
            // of these routes.
            routes.MapRoute(
                name: "StudentComboBoxTerm",
                url: "Student/ComboBox/Term/{id}",
                defaults: new { controller = "StudentComboBox", action = "Term", id = UrlParameter.Optional }
            );
            // Department has the same one-optional-segment shape as Term. Their relative order
            // does not matter, because a literal segment must match the whole segment text and
            // "Term" never equals "Department".
            routes.MapRoute(
                name: "StudentComboBoxDepartment",
                url: "Student/ComboBox/Department/{id}",
                defaults: new { controller = "StudentComboBox", action = "Department", id = UrlParameter.Optional }
            );
            // This route must stay above StudentComboBoxCourse, whose first parameter would
            // otherwise capture the word "Group". With the order reversed,
            // "Student/ComboBox/Course/Group/7" would reach Course with DepartmentID "Group" and
            // GroupID "7" instead of CourseGroup with id "7".
            routes.MapRoute(
                name: "StudentComboBoxCourseGroup",
                url: "Student/ComboBox/Course/Group/{id}",
                defaults: new { controller = "StudentComboBox", action = "CourseGroup", id = UrlParameter.Optional }
            );
            // This is the only route here with two parameters, both optional and trailing, so it
            // accepts three, four or five segments. "Student/ComboBox/Course" supplies neither
            // value, ".../Course/2" sets DepartmentID to "2", and ".../Course/2/9" sets both. The
            // action receives these under the names DepartmentID and GroupID, not id.
            routes.MapRoute(
                name: "StudentComboBoxCourse",
                url: "Student/ComboBox/Course/{DepartmentID}/{GroupID}",
                defaults: new { controller = "StudentComboBox", action = "Course", DepartmentID = UrlParameter.Optional, GroupID = UrlParameter.Optional }
            );
            // "Profile" is only a literal segment; the controller StudentProfile and the action
            // Index come from defaults. Renaming the action therefore means editing this anonymous
            // object, and the URL can stay as it is. With no {controller} or {action} token, this
            // route produces outgoing links only when the supplied controller and action equal
            // these defaults.
            routes.MapRoute(
                name: "StudentProfile",
                url: "Student/Profile/{id}",
               defaults: new { controller = "StudentProfile", action = "Index", id = UrlParameter.Optional }
            );
            // Register and Profile are different literal third segments, so the order between
            // these two routes is free. Only a route with a parameter in the third position could
            // take the word "Register" from this one.
            routes.MapRoute(
                name: "StudentRegister",
                url: "Student/Register/{id}",
               defaults: new { controller = "StudentProfile", action = "Register", id = UrlParameter.Optional }
            );
            // This route sits ahead of StudentPhone. If the two were swapped,
            // "Student/Phone/Register" with no id would match "Student/Phone/{id}" first and call
            // Phone with id "Register".
            routes.MapRoute(
                name: "StudentPhoneRegister",
                url: "Student/Phone/Register/{id}",
               defaults: new { controller = "StudentProfile", action = "PhoneRegister", id = UrlParameter.Optional }
            );
            // The same precedence applies as for PhoneRegister: "Student/Phone/Delete" must
            // resolve here, so this route has to stay above the general phone route.
            routes.MapRoute(
                name: "StudentPhoneDelete",
                url: "Student/Phone/Delete/{id}",
               defaults: new { controller = "StudentProfile", action = "PhoneDelete", id = UrlParameter.Optional }
            );
            // This is the catch-all for the Phone group. Any third segment other than "Register"
            // or "Delete" lands here, so "Student/Phone/12" calls Phone with id "12".
            routes.MapRoute(
                name: "StudentPhone",
                url: "Student/Phone/{id}",
               defaults: new { controller = "StudentProfile", action = "Phone", id = UrlParameter.Optional }
            );
            // The Attachment and History groups repeat the Phone layout. The Register and Delete
            // variants come before the bare "Student/X/{id}" route so that their words are never
            // bound as ids.
            routes.MapRoute(
                name: "StudentAttachmentRegister",
                url: "Student/Attachment/Register/{id}",
               defaults: new { controller = "StudentProfile", action = "AttachmentRegister", id = UrlParameter.Optional }
            );
            // "Student/Attachment/Delete/5" could not match the general attachment route in any
            // case, since that route allows at most three segments. The order matters only for the
            // form without an id.
            routes.MapRoute(
                name: "StudentAttachmentDelete",
                url: "Student/Attachment/Delete/{id}",
               defaults: new { controller = "StudentProfile", action = "AttachmentDelete", id = UrlParameter.Optional }
            );
            // This route receives every three-segment "Student/Attachment/..." request that the
            // two routes above did not claim, using the third segment as id.
            routes.MapRoute(
                name: "StudentAttachment",
                url: "Student/Attachment/{id}",
               defaults: new { controller = "StudentProfile", action = "Attachment", id = UrlParameter.Optional }
            );
            // HistoryRegister and HistoryDelete are both checked before History, for the same
            // reason as in the Phone group.
            routes.MapRoute(
                name: "StudentHistoryRegister",
                url: "Student/History/Register/{id}",
               defaults: new { controller = "StudentProfile", action = "HistoryRegister", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentHistoryDelete",
                url: "Student/History/Delete/{id}",
               defaults: new { controller = "StudentProfile", action = "HistoryDelete", id = UrlParameter.Optional }
            );
            // This is the History fallback; "Student/History" alone reaches it because id is
            // optional.
            routes.MapRoute(
                name: "StudentHistory",
                url: "Student/History/{id}",
               defaults: new { controller = "StudentProfile", action = "History", id = UrlParameter.Optional }
            );
            // The URL word is "Registration" but the action is Registrations. The action name
            // comes only from defaults, so the two need not agree, and searching for the URL text
            // will not find the action.
            routes.MapRoute(
                name: "StudentAttendanceRegistration",
                url: "Student/Attendance/Registration/{id}",
               defaults: new { controller = "StudentAttendance", action = "Registrations", id = UrlParameter.Optional }
            );
            // Because Data precedes "Student/Attendance/{id}", "Student/Attendance/Data" reaches
            // Data rather than Index with id "Data".
            routes.MapRoute(
                name: "StudentAttendanceData",
                url: "Student/Attendance/Data/{id}",
               defaults: new { controller = "StudentAttendance", action = "Data", id = UrlParameter.Optional }
            );
            // The segment "Confirm" dispatches to SessionsConfirm, another place where the path
            // word and the action name differ.
            routes.MapRoute(
                name: "StudentAttendanceConfirm",
                url: "Student/Attendance/Confirm/{id}",
               defaults: new { controller = "StudentAttendance", action = "SessionsConfirm", id = UrlParameter.Optional }
            );
            // This is the attendance fallback: "Student/Attendance" reaches Index with no id, and
            // "Student/Attendance/4" reaches Index with id "4".
            routes.MapRoute(
                name: "StudentAttendance",
                url: "Student/Attendance/{id}",
               defaults: new { controller = "StudentAttendance", action = "Index", id = UrlParameter.Optional }
            );
            // The Score group puts five specific routes ahead of the general one. A new Score
            // action needs its route inserted above StudentScore, or its word becomes Index's id.
            routes.MapRoute(
                name: "StudentScoreRegistration",
                url: "Student/Score/Registration/{id}",
               defaults: new { controller = "StudentScore", action = "Registrations", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentScoreFinalScore",
                url: "Student/Score/FinalScore/{id}",
               defaults: new { controller = "StudentScore", action = "FinalScore", id = UrlParameter.Optional }
            );
            // AllScore and FinalScore are separate literals, so neither can capture the other's
            // requests.
            routes.MapRoute(
                name: "StudentScoreAllScore",
                url: "Student/Score/AllScore/{id}",
               defaults: new { controller = "StudentScore", action = "AllScore", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentScoreData",
                url: "Student/Score/Data/{id}",
               defaults: new { controller = "StudentScore", action = "Data", id = UrlParameter.Optional }
            );
            // Transcript, like the other specific Score routes, takes a single optional id.
            routes.MapRoute(
                name: "StudentScoreTranscript",
                url: "Student/Score/Transcript/{id}",
               defaults: new { controller = "StudentScore", action = "Transcript", id = UrlParameter.Optional }
            );
            // "Student/Score/Transcript" is matched above; only a third segment that is not one of
            // the five words, such as "Student/Score/8", reaches Index here, with id "8".
            routes.MapRoute(
                name: "StudentScore",
                url: "Student/Score/{id}",
               defaults: new { controller = "StudentScore", action = "Index", id = UrlParameter.Optional }
            );
            // The OnlineClass group again maps the path word "Registration" to the action
            // Registrations.
            routes.MapRoute(
                name: "StudentOnlineClassRegistration",
                url: "Student/OnlineClass/Registration/{id}",
               defaults: new { controller = "StudentOnlineClass", action = "Registrations", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentOnlineClassRooms",
                url: "Student/OnlineClass/Rooms/{id}",
               defaults: new { controller = "StudentOnlineClass", action = "Rooms", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentOnlineClassGoToRoom",
                url: "Student/OnlineClass/GoToRoom/{id}",
               defaults: new { controller = "StudentOnlineClass", action = "GoToRoom", id = UrlParameter.Optional }
            );
            // ADRecord and BBBRecord are plain literal segments, each bound to the action of the
            // same name.
            routes.MapRoute(
                name: "StudentOnlineClassADRecord",
                url: "Student/OnlineClass/ADRecord/{id}",
               defaults: new { controller = "StudentOnlineClass", action = "ADRecord", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentOnlineClassBBBRecord",
                url: "Student/OnlineClass/BBBRecord/{id}",
               defaults: new { controller = "StudentOnlineClass", action = "BBBRecord", id = UrlParameter.Optional }
            );
            // This is the OnlineClass fallback, placed after all five specific routes of the
            // group.
            routes.MapRoute(
                name: "StudentOnlineClass",
                url: "Student/OnlineClass/{id}",
               defaults: new { controller = "StudentOnlineClass", action = "Index", id = UrlParameter.Optional }
            );
            // Content follows the same pattern: the segment "Registration" maps to the action
            // Registrations.
            routes.MapRoute(
                name: "StudentContentRegistration",
                url: "Student/Content/Registration/{id}",
               defaults: new { controller = "StudentContent", action = "Registrations", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentContentSessions",
                url: "Student/Content/Sessions/{id}",
               defaults: new { controller = "StudentContent", action = "Sessions", id = UrlParameter.Optional }
            );
            // The singular segment "File" maps to the plural action Files.
            routes.MapRoute(
                name: "StudentContentFile",
                url: "Student/Content/File/{id}",
               defaults: new { controller = "StudentContent", action = "Files", id = UrlParameter.Optional }
            );
            // This is the Content fallback; an unmatched third segment becomes id.
            routes.MapRoute(
                name: "StudentContent",
                url: "Student/Content/{id}",
               defaults: new { controller = "StudentContent", action = "Index", id = UrlParameter.Optional }
            );
            // The Registration group has the most routes in this method. All of them share the
            // StudentRegistration controller and must stay above StudentRegistration's general
            // route.
            routes.MapRoute(
                name: "StudentRegistrationData",
                url: "Student/Registration/Data/{id}",
               defaults: new { controller = "StudentRegistration", action = "Data", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentRegistrationInfo",
                url: "Student/Registration/Info/{id}",
               defaults: new { controller = "StudentRegistration", action = "Info", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentRegistrationStuff",
                url: "Student/Registration/Stuff/{id}",
               defaults: new { controller = "StudentRegistration", action = "Stuff", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentRegistrationNew",
                url: "Student/Registration/New/{id}",
               defaults: new { controller = "StudentRegistration", action = "New", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentRegistrationClass",
                url: "Student/Registration/Class/{id}",
               defaults: new { controller = "StudentRegistration", action = "Class", id = UrlParameter.Optional }
            );
            // The four-literal basket routes come before "Student/Registration/Basket/{id}".
            // Otherwise "Student/Registration/Basket/Delete" would call Basket with id "Delete".
            routes.MapRoute(
                name: "StudentRegistrationBasketDelete",
                url: "Student/Registration/Basket/Delete/{id}",
               defaults: new { controller = "StudentRegistration", action = "BasketDelete", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentRegistrationBasketRegister",
                url: "Student/Registration/Basket/Register/{id}",
               defaults: new { controller = "StudentRegistration", action = "BasketRegister", id = UrlParameter.Optional }
            );
            // The Basket route itself must sit above the general Registration route. Otherwise
            // "Student/Registration/Basket" would reach Index with id "Basket".
            routes.MapRoute(
                name: "StudentRegistrationBasket",
                url: "Student/Registration/Basket/{id}",
               defaults: new { controller = "StudentRegistration", action = "Basket", id = UrlParameter.Optional }
            );
            // Register and Delete come after the Basket routes. Their third segment differs from
            // "Basket", so no request can match both.
            routes.MapRoute(
                name: "StudentRegistrationRegister",
                url: "Student/Registration/Register/{id}",
               defaults: new { controller = "StudentRegistration", action = "Register", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentRegistrationDelete",
                url: "Student/Registration/Delete/{id}",
               defaults: new { controller = "StudentRegistration", action = "Delete", id = UrlParameter.Optional }
            );
            // This is the Registration fallback. Moving it above any route in this group would
            // hand that route's id-less URL to Index.
            routes.MapRoute(
                name: "StudentRegistration",
                url: "Student/Registration/{id}",
               defaults: new { controller = "StudentRegistration", action = "Index", id = UrlParameter.Optional }
            );
            // The Waiting group mirrors Registration with Data, New, Register, Delete, a Basket
            // trio and Course, all added above StudentWaiting.
            routes.MapRoute(
                name: "StudentWaitingData",
                url: "Student/Waiting/Data/{id}",
               defaults: new { controller = "StudentWaiting", action = "Data", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentWaitingNew",
                url: "Student/Waiting/New/{id}",
               defaults: new { controller = "StudentWaiting", action = "New", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentWaitingRegister",
                url: "Student/Waiting/Register/{id}",
               defaults: new { controller = "StudentWaiting", action = "Register", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentWaitingDelete",
                url: "Student/Waiting/Delete/{id}",
               defaults: new { controller = "StudentWaiting", action = "Delete", id = UrlParameter.Optional }
            );
            // As in Registration, BasketDelete and BasketRegister precede WaitingBasket, so
            // "Student/Waiting/Basket/Register" is not read as Basket with id "Register".
            routes.MapRoute(
                name: "StudentWaitingBasketDelete",
                url: "Student/Waiting/Basket/Delete/{id}",
               defaults: new { controller = "StudentWaiting", action = "BasketDelete", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentWaitingBasketRegister",
                url: "Student/Waiting/Basket/Register/{id}",
               defaults: new { controller = "StudentWaiting", action = "BasketRegister", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentWaitingBasket",
                url: "Student/Waiting/Basket/{id}",
               defaults: new { controller = "StudentWaiting", action = "Basket", id = UrlParameter.Optional }
            );
            // Course here takes a single optional id, unlike the combo box course route with its
            // two named parameters.
            routes.MapRoute(
                name: "StudentWaitingCourse",
                url: "Student/Waiting/Course/{id}",
               defaults: new { controller = "StudentWaiting", action = "Course", id = UrlParameter.Optional }
            );
            // This is the Waiting fallback, registered after every specific Waiting route.
            routes.MapRoute(
                name: "StudentWaiting",
                url: "Student/Waiting/{id}",
                defaults: new { controller = "StudentWaiting", action = "Index", id = UrlParameter.Optional }
            );
            // The FreeExam group lists its specific routes, including the Basket pair above
            // FreeExamBasket, all before StudentFreeExam.
            routes.MapRoute(
                name: "StudentFreeExamPayment",
                url: "Student/FreeExam/Payment/{id}",
               defaults: new { controller = "StudentFreeExam", action = "Payment", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentFreeExamNew",
                url: "Student/FreeExam/New/{id}",
               defaults: new { controller = "StudentFreeExam", action = "New", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentFreeExamBasketDelete",
                url: "Student/FreeExam/Basket/Delete/{id}",
               defaults: new { controller = "StudentFreeExam", action = "BasketDelete", id = UrlParameter.Optional }
            );
            // BasketRegister must remain above FreeExamBasket, for the same reason as
            // BasketDelete.
            routes.MapRoute(
                name: "StudentFreeExamBasketRegister",
                url: "Student/FreeExam/Basket/Register/{id}",
               defaults: new { controller = "StudentFreeExam", action = "BasketRegister", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentFreeExamBasket",
                url: "Student/FreeExam/Basket/{id}",
               defaults: new { controller = "StudentFreeExam", action = "Basket", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentFreeExamExam",
                url: "Student/FreeExam/Exam/{id}",
               defaults: new { controller = "StudentFreeExam", action = "Exam", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentFreeExamSessions",
                url: "Student/FreeExam/Sessions/{id}",
               defaults: new { controller = "StudentFreeExam", action = "Sessions", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentFreeExamRegister",
                url: "Student/FreeExam/Register/{id}",
            defaults: new { controller = "StudentFreeExam", action = "Register", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentFreeExamDelete",
                url: "Student/FreeExam/Delete/{id}",
               defaults: new { controller = "StudentFreeExam", action = "Delete", id = UrlParameter.Optional }
            );
            // This is the FreeExam fallback; "Student/FreeExam" alone reaches Index.
            routes.MapRoute(
                name: "StudentFreeExam",
                url: "Student/FreeExam/{id}",
                defaults: new { controller = "StudentFreeExam", action = "Index", id = UrlParameter.Optional }
            );
            // Data precedes the general Credit route, so "Student/Credit/Data" is not bound as
            // Index with id "Data".
            routes.MapRoute(
                name: "StudentCreditData",
                url: "Student/Credit/Data/{id}",
               defaults: new { controller = "StudentCredit", action = "Data", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentCredit",
                url: "Student/Credit/{id}",
               defaults: new { controller = "StudentCredit", action = "Index", id = UrlParameter.Optional }
            );
            // "PaymentDue" is a different literal from "Payment", so "Student/PaymentDue/5" never
            // matches "Student/Payment/{id}". Literal segments match only the whole segment, not a
            // prefix of it.
            routes.MapRoute(
                name: "StudentPaymentDueData",
                url: "Student/PaymentDue/Data/{id}",
               defaults: new { controller = "StudentPaymentDue", action = "Data", id = UrlParameter.Optional }
            );
            // The segment "Registration" maps to the action Registrations, as in the other groups.
            routes.MapRoute(
                name: "StudentPaymentDueRegistration",
                url: "Student/PaymentDue/Registration/{id}",
               defaults: new { controller = "StudentPaymentDue", action = "Registrations", id = UrlParameter.Optional }
            );
            // This is the PaymentDue fallback, after its Data and Registration routes.
            routes.MapRoute(
                name: "StudentPaymentDue",
                url: "Student/PaymentDue/{id}",
               defaults: new { controller = "StudentPaymentDue", action = "Index", id = UrlParameter.Optional }
            );
            // Several controllers share the "Student/Payment" prefix. The Class and List paths
            // pick StudentPaymentClass and StudentPaymentList, while the remaining Payment routes
            // use StudentPayment.
            routes.MapRoute(
                name: "StudentPaymentClassData",
                url: "Student/Payment/Class/Data/{id}",
               defaults: new { controller = "StudentPaymentClass", action = "Data", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentPaymentClassRegistration",
                url: "Student/Payment/Class/Registration/{id}",
               defaults: new { controller = "StudentPaymentClass", action = "Registrations", id = UrlParameter.Optional }
            );
            // This route is registered before StudentPayment, so "Student/Payment/Class" without
            // an id reaches StudentPaymentClass.Index instead of StudentPayment.Index with id
            // "Class".
            routes.MapRoute(
                name: "StudentPaymentClass",
                url: "Student/Payment/Class/{id}",
               defaults: new { controller = "StudentPaymentClass", action = "Index", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentPaymentListData",
                url: "Student/Payment/List/Data/{id}",
               defaults: new { controller = "StudentPaymentList", action = "Data", id = UrlParameter.Optional }
            );
            // The same holds for List: "Student/Payment/List" reaches StudentPaymentList.Index,
            // and "Student/Payment/List/Data" is caught one route earlier.
            routes.MapRoute(
                name: "StudentPaymentList",
                url: "Student/Payment/List/{id}",
                defaults: new { controller = "StudentPaymentList", action = "Index", id = UrlParameter.Optional }
            );
            // CreditIncrease sits above Credit. Otherwise "Student/Payment/Credit/Increase" would
            // match "Student/Payment/Credit/{id}" with id "Increase".
            routes.MapRoute(
                name: "StudentPaymentCreditIncrease",
                url: "Student/Payment/Credit/Increase/{id}",
               defaults: new { controller = "StudentPayment", action = "CreditIncrease", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentPaymentCredit",
                url: "Student/Payment/Credit/{id}",
               defaults: new { controller = "StudentPayment", action = "Credit", id = UrlParameter.Optional }
            );
            // Result and Gateway are single literal segments bound to StudentPayment actions of
            // the same name.
            routes.MapRoute(
                name: "StudentPaymentResult",
                url: "Student/Payment/Result/{id}",
               defaults: new { controller = "StudentPayment", action = "Result", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentPaymentGateway",
                url: "Student/Payment/Gateway/{id}",
               defaults: new { controller = "StudentPayment", action = "Gateway", id = UrlParameter.Optional }
            );
            // Each route from here through Sepehr binds one literal segment to a StudentPayment
            // action of the same name. Their order among themselves is free, but all must stay
            // above the general StudentPayment route.
            routes.MapRoute(
                name: "StudentPaymentTejarat",
                url: "Student/Payment/Tejarat/{id}",
               defaults: new { controller = "StudentPayment", action = "Tejarat", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentPaymentSaderat",
                url: "Student/Payment/Saderat/{id}",
               defaults: new { controller = "StudentPayment", action = "Saderat", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentPaymentSaman",
                url: "Student/Payment/Saman/{id}",
               defaults: new { controller = "StudentPayment", action = "Saman", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentPaymentPasargad",
                url: "Student/Payment/Pasargad/{id}",
               defaults: new { controller = "StudentPayment", action = "Pasargad", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentPaymentParsian",
                url: "Student/Payment/Parsian/{id}",
               defaults: new { controller = "StudentPayment", action = "Parsian", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentPaymentPayir",
                url: "Student/Payment/Payir/{id}",
               defaults: new { controller = "StudentPayment", action = "Payir", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentPaymentZarin",
                url: "Student/Payment/Zarin/{id}",
               defaults: new { controller = "StudentPayment", action = "Zarin", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentPaymentMelli",
                url: "Student/Payment/Melli/{id}",
               defaults: new { controller = "StudentPayment", action = "Melli", id = UrlParameter.Optional }
            );
            // Melli and MelliIdentity do not conflict, because a literal matches only the full
            // segment text, compared case-insensitively. "Student/Payment/MelliIdentity" therefore
            // cannot reach Melli.
            routes.MapRoute(
                name: "StudentPaymentMelliIdentity",
                url: "Student/Payment/MelliIdentity/{id}",
               defaults: new { controller = "StudentPayment", action = "MelliIdentity", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentPaymentMellat",
                url: "Student/Payment/Mellat/{id}",
               defaults: new { controller = "StudentPayment", action = "Mellat", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentPaymentAzad",
                url: "Student/Payment/Azad/{id}",
               defaults: new { controller = "StudentPayment", action = "Azad", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentPaymentSepehr",
                url: "Student/Payment/Sepehr/{id}",
               defaults: new { controller = "StudentPayment", action = "Sepehr", id = UrlParameter.Optional }
            );
            // This is the Payment fallback. Any third segment not claimed by the routes above,
            // including "PaymentDue"-style lookalikes under this prefix, becomes the id for Index.
            routes.MapRoute(
                name: "StudentPayment",
                url: "Student/Payment/{id}",
                defaults: new { controller = "StudentPayment", action = "Index", id = UrlParameter.Optional }
            );
            // ClassList needs four segments and is placed above PollClass, whose id would
            // otherwise take "List" for "Student/Poll/Class/List".
            routes.MapRoute(
                name: "StudentPollClassList",
                url: "Student/Poll/Class/List/{id}",
               defaults: new { controller = "StudentPoll", action = "ClassList", id = UrlParameter.Optional }
            );
            // The segment "Class" maps to the action PollClass.
            routes.MapRoute(
                name: "StudentPollClass",
                url: "Student/Poll/Class/{id}",
               defaults: new { controller = "StudentPoll", action = "PollClass", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentPollRegister",
                url: "Student/Poll/Register/{id}",
               defaults: new { controller = "StudentPoll", action = "Register", id = UrlParameter.Optional }
            );
            // The segment "List" maps to the action PollList.
            routes.MapRoute(
                name: "StudentPollList",
                url: "Student/Poll/List/{id}",
               defaults: new { controller = "StudentPoll", action = "PollList", id = UrlParameter.Optional }
            );
            // Unlike the other groups' fallbacks, the general poll route calls the action Poll
            // rather than Index.
            routes.MapRoute(
                name: "StudentPoll",
                url: "Student/Poll/{id}",
                defaults: new { controller = "StudentPoll", action = "Poll", id = UrlParameter.Optional }
            );
            // The Class group has no general route in this method, so "Student/Class" and
            // "Student/Class/5" match none of these three routes.
            routes.MapRoute(
                name: "StudentClassTime",
                url: "Student/Class/Time/{id}",
               defaults: new { controller = "StudentClass", action = "Time", id = UrlParameter.Optional }
            );
            // The singular segment "Session" maps to the action Sessions.
            routes.MapRoute(
                name: "StudentClassSession",
                url: "Student/Class/Session/{id}",
               defaults: new { controller = "StudentClass", action = "Sessions", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentClassInfo",
                url: "Student/Class/Info/{id}",
               defaults: new { controller = "StudentClass", action = "Info", id = UrlParameter.Optional }
            );
            // The Message group adds six specific routes before StudentMessage.
            routes.MapRoute(
                name: "StudentMessageNew",
                url: "Student/Message/New/{id}",
               defaults: new { controller = "StudentMessage", action = "New", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentMessageRegister",
                url: "Student/Message/Register/{id}",
               defaults: new { controller = "StudentMessage", action = "Register", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentMessageData",
                url: "Student/Message/Data/{id}",
               defaults: new { controller = "StudentMessage", action = "Data", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentMessageDelete",
                url: "Student/Message/Delete/{id}",
               defaults: new { controller = "StudentMessage", action = "Delete", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentMessageShow",
                url: "Student/Message/Show/{id}",
               defaults: new { controller = "StudentMessage", action = "Show", id = UrlParameter.Optional }
            );
            // Teacher, like Show, takes one optional id and must stay above the general message
            // route.
            routes.MapRoute(
                name: "StudentMessageTeacher",
                url: "Student/Message/Teacher/{id}",
               defaults: new { controller = "StudentMessage", action = "Teacher", id = UrlParameter.Optional }
            );
            // This is the Message fallback; "Student/Message/3" calls Index with id "3".
            routes.MapRoute(
                name: "StudentMessage",
                url: "Student/Message/{id}",
                defaults: new { controller = "StudentMessage", action = "Index", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentRequestData",
                url: "Student/Request/Data/{id}",
               defaults: new { controller = "StudentRequest", action = "Data", id = UrlParameter.Optional }
            );
            // CommentRegister precedes Comment, or "Student/Request/Comment/Register" would reach
            // Comment with id "Register".
            routes.MapRoute(
                name: "StudentRequestCommentRegister",
                url: "Student/Request/Comment/Register/{id}",
               defaults: new { controller = "StudentRequest", action = "CommentRegister", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentRequestComment",
                url: "Student/Request/Comment/{id}",
               defaults: new { controller = "StudentRequest", action = "Comment", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentRequestNew",
                url: "Student/Request/New/{id}",
               defaults: new { controller = "StudentRequest", action = "New", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentRequestRegister",
                url: "Student/Request/Register/{id}",
               defaults: new { controller = "StudentRequest", action = "Register", id = UrlParameter.Optional }
            );
            // This is the Request fallback, registered after its five specific routes.
            routes.MapRoute(
                name: "StudentRequest",
                url: "Student/Request/{id}",
                defaults: new { controller = "StudentRequest", action = "Index", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentCertificateIssue",
                url: "Student/Certificate/Issue/{id}",
               defaults: new { controller = "StudentCertificate", action = "Issue", id = UrlParameter.Optional }
            );
            // The segments "Request" and "List" map to CertificateRequest and CertificateList, so
            // the path words differ from the action names.
            routes.MapRoute(
                name: "StudentCertificateRequest",
                url: "Student/Certificate/Request/{id}",
               defaults: new { controller = "StudentCertificate", action = "CertificateRequest", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentCertificateList",
                url: "Student/Certificate/List/{id}",
               defaults: new { controller = "StudentCertificate", action = "CertificateList", id = UrlParameter.Optional }
            );
            // This is the Certificate fallback, after Issue, Request and List.
            routes.MapRoute(
                name: "StudentCertificate",
                url: "Student/Certificate/{id}",
               defaults: new { controller = "StudentCertificate", action = "Index", id = UrlParameter.Optional }
            );
            // The OnlineExam group maps List, Take and Answer one-to-one onto actions of the same
            // name.
            routes.MapRoute(
                name: "StudentOnlineExamList",
                url: "Student/OnlineExam/List/{id}",
               defaults: new { controller = "StudentOnlineExam", action = "List", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentOnlineExamTake",
                url: "Student/OnlineExam/Take/{id}",
               defaults: new { controller = "StudentOnlineExam", action = "Take", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentOnlineExamAnswer",
                url: "Student/OnlineExam/Answer/{id}",
               defaults: new { controller = "StudentOnlineExam", action = "Answer", id = UrlParameter.Optional }
            );
            // FinishRegister sits above Finish, or "Student/OnlineExam/Finish/Register" would call
            // Finish with id "Register".
            routes.MapRoute(
                name: "StudentOnlineExamFinishRegister",
                url: "Student/OnlineExam/Finish/Register/{id}",
               defaults: new { controller = "StudentOnlineExam", action = "FinishRegister", id = UrlParameter.Optional }
            );
            routes.MapRoute(
                name: "StudentOnlineExamFinish",
                url: "Student/OnlineExam/Finish/{id}",
               defaults: new { controller = "StudentOnlineExam", action = "Finish", id = UrlParameter.Optional }
            );
            // This last route is the OnlineExam fallback. Routes added to the collection after
            // this method returns are tried only after every route above.
            routes.MapRoute(
                name: "StudentOnlineExam",
                url: "Student/OnlineExam/{id}",
               defaults: new { controller = "StudentOnlineExam", action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
