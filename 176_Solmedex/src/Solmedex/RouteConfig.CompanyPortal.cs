/*
 * Maps the admin URLs under "Company/Portal" to MVC controllers and actions, grouped by section
 * (Slider, Page, News, Faq, Contact, Employment, Course, Calendar, Album, Download, RequestAgency,
 * CertificateRequest, Poll). Every route fixes its controller and action in the defaults, so the
 * URL carries only a trailing id or PageIndex value. Within each section, routes with literal
 * action segments such as Register, Delete or Data are added before a section-level "Section/{id}"
 * route that goes to Index (to Result for the poll results group). ASP.NET routing tries routes in
 * the order they were added and stops at the first match, so that order is what keeps a bare
 * action word from being read as an id.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Solmedex
{
    public partial class RouteConfig
    {
        /// <summary>
        /// Only appends to the collection it is given, so any route already in it is tried before
        /// these, and a broader pattern registered earlier would take precedence over them. Route
        /// names must be unique within a RouteCollection; MapRoute throws ArgumentException on a
        /// repeated name, for example if this method runs twice against the same collection.
        /// </summary>
        public static void RegisterCompanyPortalRoutes(RouteCollection routes)
        {
            //اسلاید شو
            routes.MapRoute("CompanyPortalSliderRegister", "Company/Portal/Slider/Register/{id}", new { controller = "CompanyPortalSlider", action = "Register", id = UrlParameter.Optional });
            // The URL pattern has no {controller} or {action} placeholder, so both come from the
            // defaults object; "CompanyPortalSlider" resolves by MVC convention to a class named
            // CompanyPortalSliderController. Because id is optional,
            // "Company/Portal/Slider/Delete" with nothing after it still matches and reaches
            // Delete with no id in the route values.
            routes.MapRoute("CompanyPortalSliderDelete", "Company/Portal/Slider/Delete/{id}", new { controller = "CompanyPortalSlider", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalSliderIncreaseOrder", "Company/Portal/Slider/IncreaseOrder/{id}", new { controller = "CompanyPortalSlider", action = "IncreaseOrder", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalSliderDecreaseOrder", "Company/Portal/Slider/DecreaseOrder/{id}", new { controller = "CompanyPortalSlider", action = "DecreaseOrder", id = UrlParameter.Optional });
            // Must stay after the Slider action routes. Worked example:
            // "Company/Portal/Slider/Register" has four segments and would fit this pattern with
            // id = "Register", but the Register route was added first and wins.
            // "Company/Portal/Slider/Register/5" has five segments and can never fit here, so only
            // the form without an id depends on the order.
            routes.MapRoute("CompanyPortalSlider", "Company/Portal/Slider/{id}", new { controller = "CompanyPortalSlider", action = "Index", id = UrlParameter.Optional });
            //صفحات
            routes.MapRoute("CompanyPortalPageRegister", "Company/Portal/Page/Register/{id}", new { controller = "CompanyPortalPage", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalPageDelete", "Company/Portal/Page/Delete/{id}", new { controller = "CompanyPortalPage", action = "Delete", id = UrlParameter.Optional });
            // Same ordering rule: "Company/Portal/Page/Delete" reaches Delete rather than Index
            // with id = "Delete" only because the Delete route precedes this one.
            routes.MapRoute("CompanyPortalPage", "Company/Portal/Page/{id}", new { controller = "CompanyPortalPage", action = "Index", id = UrlParameter.Optional });
            //اخبار
            routes.MapRoute("CompanyPortalNewsRegister", "Company/Portal/News/Register/{id}", new { controller = "CompanyPortalNews", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalNewsDelete", "Company/Portal/News/Delete/{id}", new { controller = "CompanyPortalNews", action = "Delete", id = UrlParameter.Optional });
            // Listing routes name their segment PageIndex rather than id, so the value goes into
            // route data under that key and binds to an action parameter of that name;
            // "Company/Portal/News/Data/3" yields PageIndex = 3 and no id at all.
            routes.MapRoute("CompanyPortalNewsData", "Company/Portal/News/Data/{PageIndex}", new { controller = "CompanyPortalNews", action = "Data", PageIndex = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalNewsIncreaseOrder", "Company/Portal/News/IncreaseOrder/{id}", new { controller = "CompanyPortalNews", action = "IncreaseOrder", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalNewsDecreaseOrder", "Company/Portal/News/DecreaseOrder/{id}", new { controller = "CompanyPortalNews", action = "DecreaseOrder", id = UrlParameter.Optional });
            // Image routes sit one level deeper. ImageRegister is added before Image so that
            // "Company/Portal/News/Image/Register" is not taken as Image with id = "Register".
            routes.MapRoute("CompanyPortalNewsImageRegister", "Company/Portal/News/Image/Register/{id}", new { controller = "CompanyPortalNews", action = "ImageRegister", id = UrlParameter.Optional });
            // Added before the general News route, so "Company/Portal/News/Image" with no id
            // reaches the Image action; with the order swapped it would reach Index with id =
            // "Image".
            routes.MapRoute("CompanyPortalNewsImage", "Company/Portal/News/Image/{id}", new { controller = "CompanyPortalNews", action = "Image", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalNews", "Company/Portal/News/{id}", new { controller = "CompanyPortalNews", action = "Index", id = UrlParameter.Optional });
            //سوالات متداول
            routes.MapRoute("CompanyPortalFaqRegister", "Company/Portal/Faq/Register/{id}", new { controller = "CompanyPortalFaq", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalFaqDelete", "Company/Portal/Faq/Delete/{id}", new { controller = "CompanyPortalFaq", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalFaqData", "Company/Portal/Faq/Data/{PageIndex}", new { controller = "CompanyPortalFaq", action = "Data", PageIndex = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalFaq", "Company/Portal/Faq/{id}", new { controller = "CompanyPortalFaq", action = "Index", id = UrlParameter.Optional });
            //ارتبـاط با ما
            routes.MapRoute("CompanyPortalContactRegister", "Company/Portal/Contact/Register/{id}", new { controller = "CompanyPortalContact", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalContactDelete", "Company/Portal/Contact/Delete/{id}", new { controller = "CompanyPortalContact", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalContactRead", "Company/Portal/Contact/Read/{id}", new { controller = "CompanyPortalContact", action = "Read", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalContactData", "Company/Portal/Contact/Data/{PageIndex}", new { controller = "CompanyPortalContact", action = "Data", PageIndex = UrlParameter.Optional });
            // Any fourth segment not claimed by the routes above lands here:
            // "Company/Portal/Contact/12" gives Index id = "12", and an unrecognised word such as
            // "Archive" also arrives as the id string rather than producing no match.
            routes.MapRoute("CompanyPortalContact", "Company/Portal/Contact/{id}", new { controller = "CompanyPortalContact", action = "Index", id = UrlParameter.Optional });
            //فــرصـت هـای شـغـلـی
            routes.MapRoute("CompanyPortalEmploymentRead", "Company/Portal/Employment/Read/{id}", new { controller = "CompanyPortalEmployment", action = "Read", id = UrlParameter.Optional });
            // This section has Read and Confirmed but no Register route, so
            // "Company/Portal/Employment/Register" falls through to the section route below and
            // reaches Index with id = "Register". RequestAgency has the same shape.
            routes.MapRoute("CompanyPortalEmploymentConfirmed", "Company/Portal/Employment/Confirmed/{id}", new { controller = "CompanyPortalEmployment", action = "Confirmed", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalEmploymentDelete", "Company/Portal/Employment/Delete/{id}", new { controller = "CompanyPortalEmployment", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalEmploymentData", "Company/Portal/Employment/Data/{PageIndex}", new { controller = "CompanyPortalEmployment", action = "Data", PageIndex = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalEmployment", "Company/Portal/Employment/{id}", new { controller = "CompanyPortalEmployment", action = "Index", id = UrlParameter.Optional });
            //دوره های آموزشی
            routes.MapRoute("CompanyPortalCourseRegister", "Company/Portal/Course/Register/{id}", new { controller = "CompanyPortalCourse", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalCourseDelete", "Company/Portal/Course/Delete/{id}", new { controller = "CompanyPortalCourse", action = "Delete", id = UrlParameter.Optional });
            // Unlike the other sections' Data routes, this one keeps {id} instead of PageIndex, so
            // its value binds to a parameter named id.
            routes.MapRoute("CompanyPortalCourseData", "Company/Portal/Course/Data/{id}", new { controller = "CompanyPortalCourse", action = "Data", id = UrlParameter.Optional });
            // The Resource, Group and Group/Type routes all go to the one course controller under
            // distinct action names. A bare "Company/Portal/Course/Resource" or
            // "Company/Portal/Course/Group" fits none of them and reaches Index with id set to
            // that word.
            routes.MapRoute("CompanyPortalCourseResourceRegister", "Company/Portal/Course/Resource/Register/{id}", new { controller = "CompanyPortalCourse", action = "ResourceRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalCourseResourceDelete", "Company/Portal/Course/Resource/Delete/{id}", new { controller = "CompanyPortalCourse", action = "ResourceDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalCourseResourceData", "Company/Portal/Course/Resource/Data/{id}", new { controller = "CompanyPortalCourse", action = "ResourceData", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalCourseGroupRegister", "Company/Portal/Course/Group/Register/{id}", new { controller = "CompanyPortalCourse", action = "GroupRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalCourseGroupDelete", "Company/Portal/Course/Group/Delete/{id}", new { controller = "CompanyPortalCourse", action = "GroupDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalCourseGroupData", "Company/Portal/Course/Group/Data/{id}", new { controller = "CompanyPortalCourse", action = "GroupData", id = UrlParameter.Optional });
            // There is no data or section-level route for group types, and
            // "Company/Portal/Course/Group/Type" with no further segment has five segments, which
            // fits no route added by this method.
            routes.MapRoute("CompanyPortalCourseGroupTypeRegister", "Company/Portal/Course/Group/Type/Register/{id}", new { controller = "CompanyPortalCourse", action = "GroupTypeRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalCourseGroupTypeDelete", "Company/Portal/Course/Group/Type/Delete/{id}", new { controller = "CompanyPortalCourse", action = "GroupTypeDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalCourse", "Company/Portal/Course/{id}", new { controller = "CompanyPortalCourse", action = "Index", id = UrlParameter.Optional });
            //تقـویم
            routes.MapRoute("CompanyPortalCalendarRegister", "Company/Portal/Calendar/Register/{id}", new { controller = "CompanyPortalCalendar", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalCalendarDelete", "Company/Portal/Calendar/Delete/{id}", new { controller = "CompanyPortalCalendar", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalCalendar", "Company/Portal/Calendar/{id}", new { controller = "CompanyPortalCalendar", action = "Index", id = UrlParameter.Optional });
            //آلبوم تصاویر
            routes.MapRoute("CompanyPortalAlbumRegister", "Company/Portal/Album/Register/{id}", new { controller = "CompanyPortalAlbum", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalAlbumDelete", "Company/Portal/Album/Delete/{id}", new { controller = "CompanyPortalAlbum", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalAlbumData", "Company/Portal/Album/Data/{PageIndex}", new { controller = "CompanyPortalAlbum", action = "Data", PageIndex = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalAlbumImageRegister", "Company/Portal/Album/Image/Register/{id}", new { controller = "CompanyPortalAlbum", action = "ImageRegister", id = UrlParameter.Optional });
            // As with News, ImageRegister precedes Image, and both precede the general Album
            // route, so "Company/Portal/Album/Image" reaches Image instead of Index with id =
            // "Image".
            routes.MapRoute("CompanyPortalAlbumImage", "Company/Portal/Album/Image/{id}", new { controller = "CompanyPortalAlbum", action = "Image", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalAlbum", "Company/Portal/Album/{id}", new { controller = "CompanyPortalAlbum", action = "Index", id = UrlParameter.Optional });
            //فایل های قابل دانلود
            routes.MapRoute("CompanyPortalDownloadRegister", "Company/Portal/Download/Register/{id}", new { controller = "CompanyPortalDownload", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalDownloadDelete", "Company/Portal/Download/Delete/{id}", new { controller = "CompanyPortalDownload", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalDownloadData", "Company/Portal/Download/Data/{PageIndex}", new { controller = "CompanyPortalDownload", action = "Data", PageIndex = UrlParameter.Optional });
            // Registration uses the singular "File" segment while the listing below uses "Files".
            // "Company/Portal/Download/File" with nothing after it matches neither, since "File"
            // is not "Files" and File/Register needs at least five segments, so it reaches Index
            // with id = "File".
            routes.MapRoute("CompanyPortalDownloadFileRegister", "Company/Portal/Download/File/Register/{id}", new { controller = "CompanyPortalDownload", action = "FileRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalDownloadFiles", "Company/Portal/Download/Files/{id}", new { controller = "CompanyPortalDownload", action = "Files", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalDownload", "Company/Portal/Download/{id}", new { controller = "CompanyPortalDownload", action = "Index", id = UrlParameter.Optional });
            //درخواست آگهی استخدام
            routes.MapRoute("CompanyPortalRequestAgencyRead", "Company/Portal/RequestAgency/Read/{id}", new { controller = "CompanyPortalRequestAgency", action = "Read", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalRequestAgencyConfirmed", "Company/Portal/RequestAgency/Confirmed/{id}", new { controller = "CompanyPortalRequestAgency", action = "Confirmed", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalRequestAgencyDelete", "Company/Portal/RequestAgency/Delete/{id}", new { controller = "CompanyPortalRequestAgency", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalRequestAgencyData", "Company/Portal/RequestAgency/Data/{PageIndex}", new { controller = "CompanyPortalRequestAgency", action = "Data", PageIndex = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalRequestAgency", "Company/Portal/RequestAgency/{id}", new { controller = "CompanyPortalRequestAgency", action = "Index", id = UrlParameter.Optional });
            //درخواست گواهینامه
            routes.MapRoute("CompanyPortalCertificateRequestRegister", "Company/Portal/CertificateRequest/Register/{id}", new { controller = "CompanyPortalCertificateRequest", action = "Register", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalCertificateRequestDelete", "Company/Portal/CertificateRequest/Delete/{id}", new { controller = "CompanyPortalCertificateRequest", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalCertificateRequestData", "Company/Portal/CertificateRequest/Data/{PageIndex}", new { controller = "CompanyPortalCertificateRequest", action = "Data", PageIndex = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalCertificateRequest", "Company/Portal/CertificateRequest/{id}", new { controller = "CompanyPortalCertificateRequest", action = "Index", id = UrlParameter.Optional });
            //نظر سنجی
            routes.MapRoute("CompanyPortalPollOptionDelete", "Company/Portal/Poll/Option/Delete/{id}", new { controller = "CompanyPortalPoll", action = "OptionDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalPollOptionRegister", "Company/Portal/Poll/Option/Register/{id}", new { controller = "CompanyPortalPoll", action = "OptionRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalPollOptionData", "Company/Portal/Poll/Option/Data/{id}", new { controller = "CompanyPortalPoll", action = "OptionData", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalPollQuestionDelete", "Company/Portal/Poll/Question/Delete/{id}", new { controller = "CompanyPortalPoll", action = "QuestionDelete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalPollQuestionRegister", "Company/Portal/Poll/Question/Register/{id}", new { controller = "CompanyPortalPoll", action = "QuestionRegister", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalPollQuestionData", "Company/Portal/Poll/Question/Data/{id}", new { controller = "CompanyPortalPoll", action = "QuestionData", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalPollDelete", "Company/Portal/Poll/Delete/{id}", new { controller = "CompanyPortalPoll", action = "Delete", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalPollData", "Company/Portal/Poll/Data/{PageIndex}", new { controller = "CompanyPortalPoll", action = "Data", PageIndex = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalPollRegister", "Company/Portal/Poll/Register/{id}", new { controller = "CompanyPortalPoll", action = "Register", id = UrlParameter.Optional });
            // ResultData and ResultSummary are added before Result so that
            // "Company/Portal/Poll/Result/Summary" reaches ResultSummary instead of Result with id
            // = "Summary".
            routes.MapRoute("CompanyPortalPollResultData", "Company/Portal/Poll/Result/Data/{id}", new { controller = "CompanyPortalPoll", action = "ResultData", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalPollResultSummary", "Company/Portal/Poll/Result/Summary/{id}", new { controller = "CompanyPortalPoll", action = "ResultSummary", id = UrlParameter.Optional });
            routes.MapRoute("CompanyPortalPollResult", "Company/Portal/Poll/Result/{id}", new { controller = "CompanyPortalPoll", action = "Result", id = UrlParameter.Optional });
            // The poll section route names its segment PageIndex rather than id, so
            // "Company/Portal/Poll/2" reaches Index with PageIndex = 2 and no id. A bare
            // "Company/Portal/Poll/Option" fits none of the Option routes, which need a fifth
            // segment, and lands here with PageIndex = "Option".
            routes.MapRoute("CompanyPortalPoll", "Company/Portal/Poll/{PageIndex}", new { controller = "CompanyPortalPoll", action = "Index", PageIndex = UrlParameter.Optional });
        }
    }
}
