/*
 * Maps URLs under Branch/Portal to actions on the BranchPortal* MVC controllers, one block per
 * content area: slider, pages, news, FAQ, contact, employment, courses, calendar, albums,
 * downloads, students, registration, free exams, waiting list, documents, terms, gateways,
 * certificate requests, polls and questions. RegisterBranchPortalRoutes adds every route to the
 * supplied RouteCollection in a fixed order, and that order is the matching order, because routing
 * takes the first registered pattern that fits an incoming URL. Within each block, patterns with
 * extra literal segments come first, and a single-parameter route to Index comes last. Every
 * trailing parameter is optional, so a URL may stop right after its literal segments.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Solmedex
{
    public partial class RouteConfig
    {
        //Branch Portal
        //slider
        public static void RegisterBranchPortalRoutes(RouteCollection routes)
        {
        // The first argument is the route's key in the collection; MapRoute throws
        // ArgumentException if that name is already registered, so every name must stay unique
        // across the collection. Url.RouteUrl and Html.RouteLink use the same name to build a link
        // to exactly this pattern. The template has no {controller} or {action} token, so the
        // defaults alone fix both values, and the URL contributes only id.
        routes.MapRoute("BranchPortalSliderRegister", "Branch/Portal/Slider/Register/{id}", new { controller = "BranchPortalSlider", action = "Register", id = UrlParameter.Optional });
        // Literal segments are compared case-insensitively, so ".../slider/delete/7" also reaches
        // Delete with id "7". The id arrives as a string route value, and converting it is left to
        // model binding on the action's parameter.
        routes.MapRoute("BranchPortalSliderDelete", "Branch/Portal/Slider/Delete/{id}", new { controller = "BranchPortalSlider", action = "Delete", id = UrlParameter.Optional });
        // No HTTP method constraint is set on any route in this method, so the verbs an action
        // accepts (here and for every Delete or Register URL) depend only on the controller.
        routes.MapRoute("BranchPortalSliderIncreaseOrder", "Branch/Portal/Slider/IncreaseOrder/{id}", new { controller = "BranchPortalSlider", action = "IncreaseOrder", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalSliderDecreaseOrder", "Branch/Portal/Slider/DecreaseOrder/{id}", new { controller = "BranchPortalSlider", action = "DecreaseOrder", id = UrlParameter.Optional });
        // A bare "Branch/Portal/Slider/Register" fits this pattern (id = "Register") as well as
        // the Register route above. The Register route wins because it is registered first, so if
        // this line moved above the others, that URL would reach Index with id "Register". A URL
        // with two segments after Slider, such as ".../Slider/Register/5", can never match here,
        // because {id} covers only one segment.
        routes.MapRoute("BranchPortalSlider", "Branch/Portal/Slider/{id}", new { controller = "BranchPortalSlider", action = "Index", id = UrlParameter.Optional });
            //page
        routes.MapRoute("BranchPortalPageRegister", "Branch/Portal/Page/Register/{id}", new { controller = "BranchPortalPage", action = "Register", id = UrlParameter.Optional });
        // "Branch/Portal/Page" on its own cannot match Register or Delete, because both need their
        // literal segment. It falls through to the Index route below.
        routes.MapRoute("BranchPortalPageDelete", "Branch/Portal/Page/Delete/{id}", new { controller = "BranchPortalPage", action = "Delete", id = UrlParameter.Optional });
        // "Branch/Portal/Page" reaches Index with no id in the route data, and
        // "Branch/Portal/Page/12" reaches it with id "12". Any other single word, for example
        // "Branch/Portal/Page/Edit", also lands here, with id "Edit".
        routes.MapRoute("BranchPortalPage", "Branch/Portal/Page/{id}", new { controller = "BranchPortalPage", action = "Index", id = UrlParameter.Optional });
            //news
        routes.MapRoute("BranchPortalNewsRegister", "Branch/Portal/News/Register/{id}", new { controller = "BranchPortalNews", action = "Register", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalNewsDelete", "Branch/Portal/News/Delete/{id}", new { controller = "BranchPortalNews", action = "Delete", id = UrlParameter.Optional });
        // This route names its parameter PageIndex, not id. "Branch/Portal/News/Data/3" puts
        // PageIndex = "3" in the route data, which binds to an action parameter called PageIndex.
        // To generate this URL, supply PageIndex: Url.RouteUrl("BranchPortalNewsData", new {
        // PageIndex = 3 }) ends in /Branch/Portal/News/Data/3, while passing id instead appends it
        // as a query string.
        routes.MapRoute("BranchPortalNewsData", "Branch/Portal/News/Data/{PageIndex}", new { controller = "BranchPortalNews", action = "Data", PageIndex = UrlParameter.Optional });
        // The ordering pair repeats the slider's IncreaseOrder/DecreaseOrder shape. Each takes the
        // item's id as one segment, and both are listed ahead of the News catch-all.
        routes.MapRoute("BranchPortalNewsIncreaseOrder", "Branch/Portal/News/IncreaseOrder/{id}", new { controller = "BranchPortalNews", action = "IncreaseOrder", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalNewsDecreaseOrder", "Branch/Portal/News/DecreaseOrder/{id}", new { controller = "BranchPortalNews", action = "DecreaseOrder", id = UrlParameter.Optional });
        // "Branch/Portal/News/Image/Register/5" has six segments, and only this pattern fits it. A
        // bare "Branch/Portal/News/Image/Register" would also fit the Image route on the next line
        // with id "Register", so this line has to stay above that one.
        routes.MapRoute("BranchPortalNewsImageRegister", "Branch/Portal/News/Image/Register/{id}", new { controller = "BranchPortalNews", action = "ImageRegister", id = UrlParameter.Optional });
        // "Branch/Portal/News/Image/8" reaches the Image action with id "8". This route has to
        // precede the News catch-all, otherwise a bare "Branch/Portal/News/Image" would go to
        // Index with id "Image".
        routes.MapRoute("BranchPortalNewsImage", "Branch/Portal/News/Image/{id}", new { controller = "BranchPortalNews", action = "Image", id = UrlParameter.Optional });
        // This is the last News route, so it takes whatever single segment after News was not
        // claimed above.
        routes.MapRoute("BranchPortalNews", "Branch/Portal/News/{id}", new { controller = "BranchPortalNews", action = "Index", id = UrlParameter.Optional });
            //faq
        routes.MapRoute("BranchPortalFaqRegister", "Branch/Portal/Faq/Register/{id}", new { controller = "BranchPortalFaq", action = "Register", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalFaqDelete", "Branch/Portal/Faq/Delete/{id}", new { controller = "BranchPortalFaq", action = "Delete", id = UrlParameter.Optional });
        // The FAQ Data route pages by PageIndex in the same way as News Data. The action receives
        // "Branch/Portal/Faq/Data/2" as PageIndex "2", not as id.
        routes.MapRoute("BranchPortalFaqData", "Branch/Portal/Faq/Data/{PageIndex}", new { controller = "BranchPortalFaq", action = "Data", PageIndex = UrlParameter.Optional });
        // This catch-all follows the three more specific FAQ routes, for the same ordering reason
        // as the slider block.
        routes.MapRoute("BranchPortalFaq", "Branch/Portal/Faq/{id}", new { controller = "BranchPortalFaq", action = "Index", id = UrlParameter.Optional });
            //contact
        routes.MapRoute("BranchPortalContactRegister", "Branch/Portal/Contact/Register/{id}", new { controller = "BranchPortalContact", action = "Register", id = UrlParameter.Optional });
        // Read is its own literal, so "Branch/Portal/Contact/Read/4" reaches Read with id "4" and
        // never reaches Index.
        routes.MapRoute("BranchPortalContactRead", "Branch/Portal/Contact/Read/{id}", new { controller = "BranchPortalContact", action = "Read", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalContactDelete", "Branch/Portal/Contact/Delete/{id}", new { controller = "BranchPortalContact", action = "Delete", id = UrlParameter.Optional });
        // The Contact listing is paged by PageIndex, like News and FAQ.
        routes.MapRoute("BranchPortalContactData", "Branch/Portal/Contact/Data/{PageIndex}", new { controller = "BranchPortalContact", action = "Data", PageIndex = UrlParameter.Optional });
        routes.MapRoute("BranchPortalContact", "Branch/Portal/Contact/{id}", new { controller = "BranchPortalContact", action = "Index", id = UrlParameter.Optional });
            //employment
        routes.MapRoute("BranchPortalEmploymentRead", "Branch/Portal/Employment/Read/{id}", new { controller = "BranchPortalEmployment", action = "Read", id = UrlParameter.Optional });
        // "Confirmed" and the "Confirm" used below are different literals, and a segment must
        // match a literal in full. So ".../Employment/Confirmed/2" reaches only Confirmed, and
        // ".../Employment/Confirm/Data/2" reaches only ConfirmData.
        routes.MapRoute("BranchPortalEmploymentConfirmed", "Branch/Portal/Employment/Confirmed/{id}", new { controller = "BranchPortalEmployment", action = "Confirmed", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalEmploymentDelete", "Branch/Portal/Employment/Delete/{id}", new { controller = "BranchPortalEmployment", action = "Delete", id = UrlParameter.Optional });
        // The Employment listing is paged by PageIndex.
        routes.MapRoute("BranchPortalEmploymentData", "Branch/Portal/Employment/Data/{PageIndex}", new { controller = "BranchPortalEmployment", action = "Data", PageIndex = UrlParameter.Optional });
        // The Confirm routes need a third literal after Employment, and no
        // "Employment/Confirm/{id}" pattern is registered. A bare
        // "Branch/Portal/Employment/Confirm" therefore fits only the Employment catch-all and
        // reaches Index with id "Confirm".
        routes.MapRoute("BranchPortalEmploymentConfirmData", "Branch/Portal/Employment/Confirm/Data/{id}", new { controller = "BranchPortalEmployment", action = "ConfirmData", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalEmploymentConfirmDelete", "Branch/Portal/Employment/Confirm/Delete/{id}", new { controller = "BranchPortalEmployment", action = "ConfirmDelete", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalEmploymentConfirmRegister", "Branch/Portal/Employment/Confirm/Register/{id}", new { controller = "BranchPortalEmployment", action = "ConfirmRegister", id = UrlParameter.Optional });
        // Teacher/Register is the only Teacher route in this block, and it maps to TeacherRegister
        // on the Employment controller.
        routes.MapRoute("BranchPortalEmploymentTeacherRegister", "Branch/Portal/Employment/Teacher/Register/{id}", new { controller = "BranchPortalEmployment", action = "TeacherRegister", id = UrlParameter.Optional });
        // The catch-all is placed after all eight more specific Employment routes.
        routes.MapRoute("BranchPortalEmployment", "Branch/Portal/Employment/{id}", new { controller = "BranchPortalEmployment", action = "Index", id = UrlParameter.Optional });
            //course
        routes.MapRoute("BranchPortalCourseRegister", "Branch/Portal/Course/Register/{id}", new { controller = "BranchPortalCourse", action = "Register", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalCourseDelete", "Branch/Portal/Course/Delete/{id}", new { controller = "BranchPortalCourse", action = "Delete", id = UrlParameter.Optional });
        // Unlike News or FAQ, Course Data takes id. "Branch/Portal/Course/Data/5" binds id = "5",
        // so the action reads it under the name id.
        routes.MapRoute("BranchPortalCourseData", "Branch/Portal/Course/Data/{id}", new { controller = "BranchPortalCourse", action = "Data", id = UrlParameter.Optional });
        // The Resource and Group routes each need a second literal after Course. With no
        // "Course/Resource/{id}" or "Course/Group/{id}" pattern, a bare
        // "Branch/Portal/Course/Resource" reaches Index with id "Resource".
        routes.MapRoute("BranchPortalCourseResourceRegister", "Branch/Portal/Course/Resource/Register/{id}", new { controller = "BranchPortalCourse", action = "ResourceRegister", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalCourseResourceDelete", "Branch/Portal/Course/Resource/Delete/{id}", new { controller = "BranchPortalCourse", action = "ResourceDelete", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalCourseResourceData", "Branch/Portal/Course/Resource/Data/{id}", new { controller = "BranchPortalCourse", action = "ResourceData", id = UrlParameter.Optional });
        // Group routes map to the Group* actions on the same BranchPortalCourse controller, not to
        // a separate controller.
        routes.MapRoute("BranchPortalCourseGroupRegister", "Branch/Portal/Course/Group/Register/{id}", new { controller = "BranchPortalCourse", action = "GroupRegister", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalCourseGroupDelete", "Branch/Portal/Course/Group/Delete/{id}", new { controller = "BranchPortalCourse", action = "GroupDelete", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalCourseGroupData", "Branch/Portal/Course/Group/Data/{id}", new { controller = "BranchPortalCourse", action = "GroupData", id = UrlParameter.Optional });
        // ".../Course/Group/Type/Register/3" has seven segments, and only this pattern covers it.
        // It cannot collide with Group/Register, because "Type" and "Register" are different
        // literals at the same position.
        routes.MapRoute("BranchPortalCourseGroupTypeRegister", "Branch/Portal/Course/Group/Type/Register/{id}", new { controller = "BranchPortalCourse", action = "GroupTypeRegister", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalCourseGroupTypeDelete", "Branch/Portal/Course/Group/Type/Delete/{id}", new { controller = "BranchPortalCourse", action = "GroupTypeDelete", id = UrlParameter.Optional });
        // This catch-all sits below all twelve Course routes, so that their bare forms are matched
        // first.
        routes.MapRoute("BranchPortalCourse", "Branch/Portal/Course/{id}", new { controller = "BranchPortalCourse", action = "Index", id = UrlParameter.Optional });
            //calendar
        routes.MapRoute("BranchPortalCalendarRegister", "Branch/Portal/Calendar/Register/{id}", new { controller = "BranchPortalCalendar", action = "Register", id = UrlParameter.Optional });
        // The Calendar block has only Register and Delete above its Index route.
        routes.MapRoute("BranchPortalCalendarDelete", "Branch/Portal/Calendar/Delete/{id}", new { controller = "BranchPortalCalendar", action = "Delete", id = UrlParameter.Optional });
        // The Index route receives an optional id, as in the other blocks.
        routes.MapRoute("BranchPortalCalendar", "Branch/Portal/Calendar/{id}", new { controller = "BranchPortalCalendar", action = "Index", id = UrlParameter.Optional });
            //album
        routes.MapRoute("BranchPortalAlbumRegister", "Branch/Portal/Album/Register/{id}", new { controller = "BranchPortalAlbum", action = "Register", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalAlbumDelete", "Branch/Portal/Album/Delete/{id}", new { controller = "BranchPortalAlbum", action = "Delete", id = UrlParameter.Optional });
        // The Album listing is paged by PageIndex.
        routes.MapRoute("BranchPortalAlbumData", "Branch/Portal/Album/Data/{PageIndex}", new { controller = "BranchPortalAlbum", action = "Data", PageIndex = UrlParameter.Optional });
        // This route precedes the Image route on the next line, so that a bare
        // "Branch/Portal/Album/Image/Register" reaches ImageRegister and not Image with id
        // "Register".
        routes.MapRoute("BranchPortalAlbumImageRegister", "Branch/Portal/Album/Image/Register/{id}", new { controller = "BranchPortalAlbum", action = "ImageRegister", id = UrlParameter.Optional });
        // This route comes before the Album catch-all, so that "Branch/Portal/Album/Image" does
        // not reach Index with id "Image".
        routes.MapRoute("BranchPortalAlbumImage", "Branch/Portal/Album/Image/{id}", new { controller = "BranchPortalAlbum", action = "Image", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalAlbum", "Branch/Portal/Album/{id}", new { controller = "BranchPortalAlbum", action = "Index", id = UrlParameter.Optional });
            //download
        routes.MapRoute("BranchPortalDownloadRegister", "Branch/Portal/Download/Register/{id}", new { controller = "BranchPortalDownload", action = "Register", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalDownloadDelete", "Branch/Portal/Download/Delete/{id}", new { controller = "BranchPortalDownload", action = "Delete", id = UrlParameter.Optional });
        // The Download listing is paged by PageIndex.
        routes.MapRoute("BranchPortalDownloadData", "Branch/Portal/Download/Data/{PageIndex}", new { controller = "BranchPortalDownload", action = "Data", PageIndex = UrlParameter.Optional });
        // "File" here and "Files" on the next line are distinct literals. ".../Download/Files/3"
        // reaches Files, and ".../Download/File/Register/3" reaches FileRegister.
        routes.MapRoute("BranchPortalDownloadFileRegister", "Branch/Portal/Download/File/Register/{id}", new { controller = "BranchPortalDownload", action = "FileRegister", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalDownloadFiles", "Branch/Portal/Download/Files/{id}", new { controller = "BranchPortalDownload", action = "Files", id = UrlParameter.Optional });
        // This catch-all comes after the five more specific Download routes.
        routes.MapRoute("BranchPortalDownload", "Branch/Portal/Download/{id}", new { controller = "BranchPortalDownload", action = "Index", id = UrlParameter.Optional });
            //student
        routes.MapRoute("BranchPortalStudentData", "Branch/Portal/Student/Data/{id}", new { controller = "BranchPortalStudent", action = "Data", id = UrlParameter.Optional });
        // Student, Registration, FreeExam, WaitingList and Document all expose Data, Delete and Ok
        // routes keyed by id, and all of them are placed before their catch-alls.
        routes.MapRoute("BranchPortalStudentDelete", "Branch/Portal/Student/Delete/{id}", new { controller = "BranchPortalStudent", action = "Delete", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalStudentOk", "Branch/Portal/Student/Ok/{id}", new { controller = "BranchPortalStudent", action = "Ok", id = UrlParameter.Optional });
        // "Branch/Portal/Student/Ok" without an id still reaches Ok, because that route is
        // registered before this one.
        routes.MapRoute("BranchPortalStudent", "Branch/Portal/Student/{id}", new { controller = "BranchPortalStudent", action = "Index", id = UrlParameter.Optional });
            //registration
        routes.MapRoute("BranchPortalRegistrationData", "Branch/Portal/Registration/Data/{id}", new { controller = "BranchPortalRegistration", action = "Data", id = UrlParameter.Optional });
        // The Registration routes map to BranchPortalRegistration.
        routes.MapRoute("BranchPortalRegistrationDelete", "Branch/Portal/Registration/Delete/{id}", new { controller = "BranchPortalRegistration", action = "Delete", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalRegistrationOk", "Branch/Portal/Registration/Ok/{id}", new { controller = "BranchPortalRegistration", action = "Ok", id = UrlParameter.Optional });
        // The Setting/Delete and Setting/Register routes must stay above the Setting route
        // (Setting/{id}). Otherwise a bare "Branch/Portal/Registration/Setting/Delete" would reach
        // Setting with id "Delete".
        routes.MapRoute("BranchPortalRegistrationSettingDelete", "Branch/Portal/Registration/Setting/Delete/{id}", new { controller = "BranchPortalRegistration", action = "SettingDelete", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalRegistrationSettingRegister", "Branch/Portal/Registration/Setting/Register/{id}", new { controller = "BranchPortalRegistration", action = "SettingRegister", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalRegistrationSettingData", "Branch/Portal/Registration/Setting/Data/{id}", new { controller = "BranchPortalRegistration", action = "SettingData", id = UrlParameter.Optional });
        // The Term routes need their action literal. No "Registration/Term/{id}" is registered, so
        // a bare ".../Registration/Term" reaches Index with id "Term".
        routes.MapRoute("BranchPortalRegistrationTermDelete", "Branch/Portal/Registration/Term/Delete/{id}", new { controller = "BranchPortalRegistration", action = "TermDelete", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalRegistrationTermRegister", "Branch/Portal/Registration/Term/Register/{id}", new { controller = "BranchPortalRegistration", action = "TermRegister", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalRegistrationTermData", "Branch/Portal/Registration/Term/Data/{id}", new { controller = "BranchPortalRegistration", action = "TermData", id = UrlParameter.Optional });
        // This route sits between the Setting sub-routes and the Registration catch-all. Because
        // it is placed ahead of the catch-all, "Branch/Portal/Registration/Setting" reaches the
        // Setting action and not Index with id "Setting".
        routes.MapRoute("BranchPortalRegistrationSetting", "Branch/Portal/Registration/Setting/{id}", new { controller = "BranchPortalRegistration", action = "Setting", id = UrlParameter.Optional });
        // This is the last Registration route, so it receives only the single-segment URLs that
        // nothing above claims.
        routes.MapRoute("BranchPortalRegistration", "Branch/Portal/Registration/{id}", new { controller = "BranchPortalRegistration", action = "Index", id = UrlParameter.Optional });
            //freeExam
        routes.MapRoute("BranchPortalFreeExamData", "Branch/Portal/FreeExam/Data/{id}", new { controller = "BranchPortalFreeExam", action = "Data", id = UrlParameter.Optional });
        // The FreeExam routes repeat the Registration layout on the BranchPortalFreeExam
        // controller, including the same ordering needs for Setting and Term.
        routes.MapRoute("BranchPortalFreeExamDelete", "Branch/Portal/FreeExam/Delete/{id}", new { controller = "BranchPortalFreeExam", action = "Delete", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalFreeExamOk", "Branch/Portal/FreeExam/Ok/{id}", new { controller = "BranchPortalFreeExam", action = "Ok", id = UrlParameter.Optional });
        // The Setting/Delete, Setting/Register and Setting/Data routes are listed before the
        // Setting route, for the same reason as in Registration.
        routes.MapRoute("BranchPortalFreeExamSettingDelete", "Branch/Portal/FreeExam/Setting/Delete/{id}", new { controller = "BranchPortalFreeExam", action = "SettingDelete", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalFreeExamSettingRegister", "Branch/Portal/FreeExam/Setting/Register/{id}", new { controller = "BranchPortalFreeExam", action = "SettingRegister", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalFreeExamSettingData", "Branch/Portal/FreeExam/Setting/Data/{id}", new { controller = "BranchPortalFreeExam", action = "SettingData", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalFreeExamTermDelete", "Branch/Portal/FreeExam/Term/Delete/{id}", new { controller = "BranchPortalFreeExam", action = "TermDelete", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalFreeExamTermRegister", "Branch/Portal/FreeExam/Term/Register/{id}", new { controller = "BranchPortalFreeExam", action = "TermRegister", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalFreeExamTermData", "Branch/Portal/FreeExam/Term/Data/{id}", new { controller = "BranchPortalFreeExam", action = "TermData", id = UrlParameter.Optional });
        // Placed ahead of the FreeExam catch-all, this route gives
        // "Branch/Portal/FreeExam/Setting" to the Setting action.
        routes.MapRoute("BranchPortalFreeExamSetting", "Branch/Portal/FreeExam/Setting/{id}", new { controller = "BranchPortalFreeExam", action = "Setting", id = UrlParameter.Optional });
        // The FreeExam catch-all comes last in its block.
        routes.MapRoute("BranchPortalFreeExam", "Branch/Portal/FreeExam/{id}", new { controller = "BranchPortalFreeExam", action = "Index", id = UrlParameter.Optional });
            //waitingList
        routes.MapRoute("BranchPortalWaitingListData", "Branch/Portal/WaitingList/Data/{id}", new { controller = "BranchPortalWaitingList", action = "Data", id = UrlParameter.Optional });
        // The WaitingList routes repeat the same layout again on the BranchPortalWaitingList
        // controller.
        routes.MapRoute("BranchPortalWaitingListDelete", "Branch/Portal/WaitingList/Delete/{id}", new { controller = "BranchPortalWaitingList", action = "Delete", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalWaitingListOk", "Branch/Portal/WaitingList/Ok/{id}", new { controller = "BranchPortalWaitingList", action = "Ok", id = UrlParameter.Optional });
        // The Setting sub-routes are listed ahead of the Setting route on the WaitingList
        // controller.
        routes.MapRoute("BranchPortalWaitingListSettingDelete", "Branch/Portal/WaitingList/Setting/Delete/{id}", new { controller = "BranchPortalWaitingList", action = "SettingDelete", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalWaitingListSettingRegister", "Branch/Portal/WaitingList/Setting/Register/{id}", new { controller = "BranchPortalWaitingList", action = "SettingRegister", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalWaitingListSettingData", "Branch/Portal/WaitingList/Setting/Data/{id}", new { controller = "BranchPortalWaitingList", action = "SettingData", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalWaitingListTermDelete", "Branch/Portal/WaitingList/Term/Delete/{id}", new { controller = "BranchPortalWaitingList", action = "TermDelete", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalWaitingListTermRegister", "Branch/Portal/WaitingList/Term/Register/{id}", new { controller = "BranchPortalWaitingList", action = "TermRegister", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalWaitingListTermData", "Branch/Portal/WaitingList/Term/Data/{id}", new { controller = "BranchPortalWaitingList", action = "TermData", id = UrlParameter.Optional });
        // This route routes a bare "Branch/Portal/WaitingList/Setting" to Setting, before the
        // catch-all below can take it as an id.
        routes.MapRoute("BranchPortalWaitingListSetting", "Branch/Portal/WaitingList/Setting/{id}", new { controller = "BranchPortalWaitingList", action = "Setting", id = UrlParameter.Optional });
        // The WaitingList catch-all comes last in its block.
        routes.MapRoute("BranchPortalWaitingList", "Branch/Portal/WaitingList/{id}", new { controller = "BranchPortalWaitingList", action = "Index", id = UrlParameter.Optional });
            //document
        routes.MapRoute("BranchPortalDocumentData", "Branch/Portal/Document/Data/{id}", new { controller = "BranchPortalDocument", action = "Data", id = UrlParameter.Optional });
        // The Document routes add Info to the Data, Delete and Ok set.
        routes.MapRoute("BranchPortalDocumentDelete", "Branch/Portal/Document/Delete/{id}", new { controller = "BranchPortalDocument", action = "Delete", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalDocumentOk", "Branch/Portal/Document/Ok/{id}", new { controller = "BranchPortalDocument", action = "Ok", id = UrlParameter.Optional });
        // "Branch/Portal/Document/Info/6" reaches Info with id "6".
        routes.MapRoute("BranchPortalDocumentInfo", "Branch/Portal/Document/Info/{id}", new { controller = "BranchPortalDocument", action = "Info", id = UrlParameter.Optional });
        // The Document catch-all follows the four more specific Document routes.
        routes.MapRoute("BranchPortalDocument", "Branch/Portal/Document/{id}", new { controller = "BranchPortalDocument", action = "Index", id = UrlParameter.Optional });
            //term
        routes.MapRoute("BranchPortalTermRegister", "Branch/Portal/Term/Register/{id}", new { controller = "BranchPortalTerm", action = "Register", id = UrlParameter.Optional });
        // Term has only Register and Index. Any single word after Term other than Register reaches
        // Index as its id.
        routes.MapRoute("BranchPortalTerm", "Branch/Portal/Term/{id}", new { controller = "BranchPortalTerm", action = "Index", id = UrlParameter.Optional });
            //gateway
        routes.MapRoute("BranchPortalGatewayDetailsDelete", "Branch/Portal/Gateway/Details/Delete/{id}", new { controller = "BranchPortalGateway", action = "DetailsDelete", id = UrlParameter.Optional });
        // The Details/Delete and Details/Register routes must precede Details (Details/{id}).
        // Otherwise their bare forms would reach Details with id "Delete" or "Register".
        routes.MapRoute("BranchPortalGatewayDetailsRegister", "Branch/Portal/Gateway/Details/Register/{id}", new { controller = "BranchPortalGateway", action = "DetailsRegister", id = UrlParameter.Optional });
        // This route must stay above the Gateway catch-all, so that
        // "Branch/Portal/Gateway/Details" reaches Details and not Index with id "Details".
        routes.MapRoute("BranchPortalGatewayDetails", "Branch/Portal/Gateway/Details/{id}", new { controller = "BranchPortalGateway", action = "Details", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalGatewayDelete", "Branch/Portal/Gateway/Delete/{id}", new { controller = "BranchPortalGateway", action = "Delete", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalGatewayRegister", "Branch/Portal/Gateway/Register/{id}", new { controller = "BranchPortalGateway", action = "Register", id = UrlParameter.Optional });
        // The Gateway catch-all comes last in its block.
        routes.MapRoute("BranchPortalGateway", "Branch/Portal/Gateway/{id}", new { controller = "BranchPortalGateway", action = "Index", id = UrlParameter.Optional });
            //certificateRequest
        routes.MapRoute("BranchPortalCertificateRequestPaymentRegister", "Branch/Portal/CertificateRequest/Payment/Register/{id}", new { controller = "BranchPortalCertificateRequest", action = "PaymentRegister", id = UrlParameter.Optional });
        // The Payment/Register and Payment/Delete routes sit above Payment (Payment/{id}) for the
        // same ordering reason as the Gateway Details routes.
        routes.MapRoute("BranchPortalCertificateRequestPaymentDelete", "Branch/Portal/CertificateRequest/Payment/Delete/{id}", new { controller = "BranchPortalCertificateRequest", action = "PaymentDelete", id = UrlParameter.Optional });
        // This route comes before the CertificateRequest catch-all, so that a bare
        // ".../CertificateRequest/Payment" reaches Payment.
        routes.MapRoute("BranchPortalCertificateRequestPayment", "Branch/Portal/CertificateRequest/Payment/{id}", new { controller = "BranchPortalCertificateRequest", action = "Payment", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalCertificateRequestRegister", "Branch/Portal/CertificateRequest/Register/{id}", new { controller = "BranchPortalCertificateRequest", action = "Register", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalCertificateRequestDelete", "Branch/Portal/CertificateRequest/Delete/{id}", new { controller = "BranchPortalCertificateRequest", action = "Delete", id = UrlParameter.Optional });
        // The CertificateRequest listing is paged by PageIndex.
        routes.MapRoute("BranchPortalCertificateRequestData", "Branch/Portal/CertificateRequest/Data/{PageIndex}", new { controller = "BranchPortalCertificateRequest", action = "Data", PageIndex = UrlParameter.Optional });
        // The CertificateRequest catch-all comes last in its block.
        routes.MapRoute("BranchPortalCertificateRequest", "Branch/Portal/CertificateRequest/{id}", new { controller = "BranchPortalCertificateRequest", action = "Index", id = UrlParameter.Optional });
            //poll
        routes.MapRoute("BranchPortalPollOptionDelete", "Branch/Portal/Poll/Option/Delete/{id}", new { controller = "BranchPortalPoll", action = "OptionDelete", id = UrlParameter.Optional });
        // All twenty Poll routes map to the single BranchPortalPoll controller. The nested paths
        // (Option, Question, Result, ClassPoll, Class) are told apart by their literal segments.
        routes.MapRoute("BranchPortalPollOptionRegister", "Branch/Portal/Poll/Option/Register/{id}", new { controller = "BranchPortalPoll", action = "OptionRegister", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalPollOptionData", "Branch/Portal/Poll/Option/Data/{id}", new { controller = "BranchPortalPoll", action = "OptionData", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalPollQuestionDelete", "Branch/Portal/Poll/Question/Delete/{id}", new { controller = "BranchPortalPoll", action = "QuestionDelete", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalPollQuestionRegister", "Branch/Portal/Poll/Question/Register/{id}", new { controller = "BranchPortalPoll", action = "QuestionRegister", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalPollQuestionData", "Branch/Portal/Poll/Question/Data/{id}", new { controller = "BranchPortalPoll", action = "QuestionData", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalPollDelete", "Branch/Portal/Poll/Delete/{id}", new { controller = "BranchPortalPoll", action = "Delete", id = UrlParameter.Optional });
        // The Poll Data route is paged by PageIndex.
        routes.MapRoute("BranchPortalPollData", "Branch/Portal/Poll/Data/{PageIndex}", new { controller = "BranchPortalPoll", action = "Data", PageIndex = UrlParameter.Optional });
        routes.MapRoute("BranchPortalPollRegister", "Branch/Portal/Poll/Register/{id}", new { controller = "BranchPortalPoll", action = "Register", id = UrlParameter.Optional });
        // The Result/Data and Result/Summary routes precede Result (Result/{id}), so that a bare
        // ".../Poll/Result/Summary" reaches ResultSummary and not Result with id "Summary".
        routes.MapRoute("BranchPortalPollResultData", "Branch/Portal/Poll/Result/Data/{id}", new { controller = "BranchPortalPoll", action = "ResultData", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalPollResultSummary", "Branch/Portal/Poll/Result/Summary/{id}", new { controller = "BranchPortalPoll", action = "ResultSummary", id = UrlParameter.Optional });
        // ".../Poll/Result/Data/4" has six segments and cannot fit this five-segment pattern, so
        // order matters here only for the bare forms.
        routes.MapRoute("BranchPortalPollResult", "Branch/Portal/Poll/Result/{id}", new { controller = "BranchPortalPoll", action = "Result", id = UrlParameter.Optional });
        // "ClassPoll" and "Class" are separate literals. ".../Poll/ClassPoll/Delete/2" reaches
        // only ClassPollDelete and never a Class route.
        routes.MapRoute("BranchPortalPollClassPollDelete", "Branch/Portal/Poll/ClassPoll/Delete/{id}", new { controller = "BranchPortalPoll", action = "ClassPollDelete", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalPollClassPollRegister", "Branch/Portal/Poll/ClassPoll/Register/{id}", new { controller = "BranchPortalPoll", action = "ClassPollRegister", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalPollClassPoll", "Branch/Portal/Poll/ClassPoll/{id}", new { controller = "BranchPortalPoll", action = "ClassPoll", id = UrlParameter.Optional });
        // The Class/Result/Data and Class/Result/Summary routes precede Class/Result, and all
        // three precede Class (Class/{id}). This keeps each bare URL with its own action.
        routes.MapRoute("BranchPortalPollClassData", "Branch/Portal/Poll/Class/Data/{id}", new { controller = "BranchPortalPoll", action = "ClassData", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalPollClassResultData", "Branch/Portal/Poll/Class/Result/Data/{id}", new { controller = "BranchPortalPoll", action = "ClassResultData", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalPollClassResultSummary", "Branch/Portal/Poll/Class/Result/Summary/{id}", new { controller = "BranchPortalPoll", action = "ClassResultSummary", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalPollClassResult", "Branch/Portal/Poll/Class/Result/{id}", new { controller = "BranchPortalPoll", action = "ClassResult", id = UrlParameter.Optional });
        // ".../Poll/Class/9" reaches Class with id "9". A bare ".../Poll/Class/Result" is taken by
        // ClassResult above it.
        routes.MapRoute("BranchPortalPollClass", "Branch/Portal/Poll/Class/{id}", new { controller = "BranchPortalPoll", action = "Class", id = UrlParameter.Optional });
        // The Poll Index route names its parameter PageIndex, not id. "Branch/Portal/Poll/2"
        // reaches Index with PageIndex "2", and any unclaimed single word after Poll binds to
        // PageIndex as well.
        routes.MapRoute("BranchPortalPoll", "Branch/Portal/Poll/{PageIndex}", new { controller = "BranchPortalPoll", action = "Index", PageIndex = UrlParameter.Optional });
            //question
        routes.MapRoute("BranchPortalQuestionOptionDelete", "Branch/Portal/Question/Option/Delete/{id}", new { controller = "BranchPortalQuestion", action = "OptionDelete", id = UrlParameter.Optional });
        // The Question routes map to BranchPortalQuestion, with Option and Group nested under
        // Question.
        routes.MapRoute("BranchPortalQuestionOptionRegister", "Branch/Portal/Question/Option/Register/{id}", new { controller = "BranchPortalQuestion", action = "OptionRegister", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalQuestionOptionData", "Branch/Portal/Question/Option/Data/{id}", new { controller = "BranchPortalQuestion", action = "OptionData", id = UrlParameter.Optional });
        // There is no "Question/Group/{id}" pattern, so a bare "Branch/Portal/Question/Group"
        // reaches Index with id "Group".
        routes.MapRoute("BranchPortalQuestionGroupRegister", "Branch/Portal/Question/Group/Register/{id}", new { controller = "BranchPortalQuestion", action = "GroupRegister", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalQuestionGroupDelete", "Branch/Portal/Question/Group/Delete/{id}", new { controller = "BranchPortalQuestion", action = "GroupDelete", id = UrlParameter.Optional });
        // The Register, Data and Delete routes on Question need their literal. They appear after
        // the nested Option and Group routes, which cannot collide with them because their
        // literals differ.
        routes.MapRoute("BranchPortalQuestionRegister", "Branch/Portal/Question/Register/{id}", new { controller = "BranchPortalQuestion", action = "Register", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalQuestionData", "Branch/Portal/Question/Data/{id}", new { controller = "BranchPortalQuestion", action = "Data", id = UrlParameter.Optional });
        routes.MapRoute("BranchPortalQuestionDelete", "Branch/Portal/Question/Delete/{id}", new { controller = "BranchPortalQuestion", action = "Delete", id = UrlParameter.Optional });
        // The Question catch-all is the last route registered by this method.
        routes.MapRoute("BranchPortalQuestion", "Branch/Portal/Question/{id}", new { controller = "BranchPortalQuestion", action = "Index", id = UrlParameter.Optional });
            
        }
    }
}
