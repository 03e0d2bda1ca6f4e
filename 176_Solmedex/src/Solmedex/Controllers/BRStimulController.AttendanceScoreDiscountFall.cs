/*
 * Serves branch-role report viewers built on Stimulsoft. Each report has a page action that stores
 * the name of its data action in ViewBag.GetReport and renders the shared Report view, and a data
 * action that the viewer later calls to build the report itself. A data action reads CompanyID and
 * BranchID from the encrypted cookie, loads that company's .mrt template and turns the posted
 * viewer form values into nullable filters. It then runs a data-layer query for a DataTable and
 * registers that table together with the branch row. The steps must run in the order clear,
 * register, synchronize, set RootUrl, return, because each step relies on the one before it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Mvc;
using Stimulsoft.Report;
using System.Collections.Specialized;
using Stimulsoft.Report.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public partial class BRStimulController : Controller
    {
        /// <summary>
        /// نمایش گزارش حضور و غیاب بر اساس شرایط داده شده
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult GetAttendanceReport()
        {
            // Both IDs stay 0 when the cookie or its key is missing, so the template path becomes
            // ~/Mrt/0/BRStimul/Attendance.mrt and the queries get 0 for company and branch. A
            // value that is present but not numeric makes long.Parse throw a FormatException.
            long CompanyID = 0;
            long BranchID = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                // The raw cookie is decrypted before any key is read, and only the decrypted copy
                // is used to look up CompanyID and BranchID.
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyID = long.Parse(cookie["CompanyID"]);
                }
                if (!String.IsNullOrEmpty(cookie["BranchID"]))
                {
                    BranchID = long.Parse(cookie["BranchID"]);
                }
            }

            // Filter values come from the viewer's posted form, not from action parameters, so the
            // viewer must post every key read below. An absent key reads as null, which is not
            // equal to "0", so long.Parse then throws.
            NameValueCollection formValues = StiMvcViewer.GetFormValues();

            StiReport report = new StiReport();
            // Templates are chosen per company by folder. With CompanyID 12 the file read is
            // ~/Mrt/12/BRStimul/Attendance.mrt, which Server.MapPath turns into a physical path.
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/Attendance.mrt"));
            // Removing the connections and data sources saved in the template leaves only the
            // tables registered below with RegData. The report then reads the data fetched here
            // and not whatever the template was designed against.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // "0" is the sentinel for no filter: it maps to null, and any other value is parsed as
            // an ID. For example, "0" gives null and "37" gives 37. An empty string throws,
            // because it is neither "0" nor a number.
            long? Class_Department_Ref = null;
            if (formValues["Class_Department_Ref"] != "0")
                Class_Department_Ref = long.Parse(formValues["Class_Department_Ref"]);

            long? Class_Term_Ref = null;
            if (formValues["Class_Term_Ref"] != "0")
                Class_Term_Ref = long.Parse(formValues["Class_Term_Ref"]);

            long? Course_CourseGroup_Ref = null;
            if (formValues["Course_CourseGroup_Ref"] != "0")
                Course_CourseGroup_Ref = long.Parse(formValues["Course_CourseGroup_Ref"]);

            long? Class_Course_Ref = null;
            if (formValues["Class_Course_Ref"] != "0")
                Class_Course_Ref = long.Parse(formValues["Class_Course_Ref"]);

            long? Class_ClassType_Ref = null;
            if (formValues["Class_ClassType_Ref"] != "0")
                Class_ClassType_Ref = long.Parse(formValues["Class_ClassType_Ref"]);

            long? Registration_Class_Ref = null;
            if (formValues["Registration_Class_Ref"] != "0")
                Registration_Class_Ref = long.Parse(formValues["Registration_Class_Ref"]);

            long? Registration_Student_Ref = null;
            if (formValues["Registration_Student_Ref"] != "0")
                Registration_Student_Ref = long.Parse(formValues["Registration_Student_Ref"]);

            long? Class_Teacher_Ref = null;
            if (formValues["Class_Teacher_Ref"] != "0")
                Class_Teacher_Ref = long.Parse(formValues["Class_Teacher_Ref"]);

            // Date filters use the empty string as their sentinel instead of "0". The From date is
            // converted from its Persian form by ConvertPersianDate, with no time part.
            DateTime? ClassSessions_DateFrom = null;
            if (formValues["ClassSessions_DateFrom"] != "")
                ClassSessions_DateFrom = QuameTia.GlobalFunctions.ConvertPersianDate(formValues["ClassSessions_DateFrom"]);

            // The To date passes the time parts 23, 59, 59, 996, so the upper bound sits at the
            // end of the chosen day and not at its start. This keeps sessions held later that day
            // inside the range.
            DateTime? ClassSessions_DateTo = null;
            if (formValues["ClassSessions_DateTo"] != "")
                ClassSessions_DateTo = QuameTia.GlobalFunctions.ConvertPersianDateTime(formValues["ClassSessions_DateTo"], 23, 59, 59, 996);

            // Because "0" is taken as no filter, only 1 to 255 can select a status here. A status
            // above 255 makes byte.Parse throw an OverflowException.
            byte? Attendance_Status = null;
            if (formValues["Attendance_Status"] != "0")
                Attendance_Status = byte.Parse(formValues["Attendance_Status"]);

            // This is a three-way filter. "0" leaves it null so both kinds are included, exactly
            // "true" gives true, and any other posted text, such as "false" or "True", gives
            // false.
            bool? Registration_Suspended = null;
            if (formValues["Registration_Suspended"] != "0")
                Registration_Suspended = formValues["Registration_Suspended"] == "true";

            // The leading 1 and int.MaxValue are the same fixed pair that every report in this
            // controller passes. The filter arguments are positional and many share the type
            // long?, so swapping two of them would still compile but filter on the wrong field.
            DataTable dt = QuameTia.AttendanceReport.SelectAllAttendanceReportDT(1, int.MaxValue, CompanyID, BranchID,
                                                                                  Class_Department_Ref, Class_Term_Ref, Course_CourseGroup_Ref,
                                                                                  Class_Course_Ref, Class_ClassType_Ref, Registration_Class_Ref,
                                                                                  Registration_Student_Ref, Class_Teacher_Ref,
                                                                                  ClassSessions_DateFrom, ClassSessions_DateTo, Attendance_Status,
                                                                                  Registration_Suspended);
            // The name given to RegData must match the data source name the Attendance template is
            // designed against, so that the bands bound to that name find their rows.
            report.RegData("SelectAllAttendanceReport", dt);
            // A second table holding the branch's own row is registered under SelectPub_Branch,
            // scoped to the same BranchID as the main query. Every report here registers it.
            DataTable dt2 = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dt2);

            // Synchronize builds the dictionary's data sources and columns from the tables just
            // registered. It must follow the RegData calls, because the dictionary was emptied
            // above.
            report.Dictionary.Synchronize();

            // Removing RawUrl (the path and query) from the absolute request URL leaves the
            // scheme, host and port, which the template reads from its RootUrl variable. The
            // template must define that variable, because the indexer result is used without a
            // check.
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            // GetReportResult hands the prepared report to the Stimulsoft MVC viewer, which
            // renders it as the answer to the viewer's data request.
            return StiMvcViewer.GetReportResult(report);
        }

        #region Score

        /// <summary>
        /// تابع مشاهده گزارش نمرات دانشجویان
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Score(String Class_Department_Ref = "0", String Class_Term_Ref = "0", String Course_CourseGroup_Ref = "0"
                                  , String Class_Course_Ref = "0", String Registration_Class_Ref = "0", String Class_ClassType_Ref = "0"
                                  , String Registration_Student_Ref = "0", String Class_Teacher_Ref = "0", String Score_Exam_Ref = "0"
                                  , string Score_ExamScore_Ref = "0")
        {
            // The page action only names its data action in ViewBag.GetReport and renders the
            // shared Report view. The viewer in that view later calls GetScoreReport, which reads
            // the filters from the posted form.
            ViewBag.GetReport = "GetScoreReport";

            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// تابع نمایش گزارش نمرات دانشجویان بر اساس شرایط داده شده
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult GetScoreReport()
        {
            long CompanyID = 0;
            long BranchID = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyID = long.Parse(cookie["CompanyID"]);
                }
                if (!String.IsNullOrEmpty(cookie["BranchID"]))
                {
                    BranchID = long.Parse(cookie["BranchID"]);
                }
            }

            NameValueCollection formValues = StiMvcViewer.GetFormValues();

            StiReport report = new StiReport();
            // Follows the same flow as the attendance report, but uses Score.mrt and two
            // exam-related filters in place of the date, status and suspension filters.
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/Score.mrt"));
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            long? Class_Department_Ref = null;
            if (formValues["Class_Department_Ref"] != "0")
                Class_Department_Ref = long.Parse(formValues["Class_Department_Ref"]);

            long? Class_Term_Ref = null;
            if (formValues["Class_Term_Ref"] != "0")
                Class_Term_Ref = long.Parse(formValues["Class_Term_Ref"]);

            long? Course_CourseGroup_Ref = null;
            if (formValues["Course_CourseGroup_Ref"] != "0")
                Course_CourseGroup_Ref = long.Parse(formValues["Course_CourseGroup_Ref"]);

            long? Class_Course_Ref = null;
            if (formValues["Class_Course_Ref"] != "0")
                Class_Course_Ref = long.Parse(formValues["Class_Course_Ref"]);

            long? Registration_Class_Ref = null;
            if (formValues["Registration_Class_Ref"] != "0")
                Registration_Class_Ref = long.Parse(formValues["Registration_Class_Ref"]);

            long? Class_ClassType_Ref = null;
            if (formValues["Class_ClassType_Ref"] != "0")
                Class_ClassType_Ref = long.Parse(formValues["Class_ClassType_Ref"]);

            long? Registration_Student_Ref = null;
            if (formValues["Registration_Student_Ref"] != "0")
                Registration_Student_Ref = long.Parse(formValues["Registration_Student_Ref"]);

            long? Class_Teacher_Ref = null;
            if (formValues["Class_Teacher_Ref"] != "0")
                Class_Teacher_Ref = long.Parse(formValues["Class_Teacher_Ref"]);

            // Score_Exam_Ref and Score_ExamScore_Ref use the same "0" sentinel as the class
            // filters and are passed last, in that order.
            long? Score_Exam_Ref = null;
            if (formValues["Score_Exam_Ref"] != "0")
                Score_Exam_Ref = long.Parse(formValues["Score_Exam_Ref"]);

            long? Score_ExamScore_Ref = null;
            if (formValues["Score_ExamScore_Ref"] != "0")
                Score_ExamScore_Ref = long.Parse(formValues["Score_ExamScore_Ref"]);


            // Unlike the attendance query, Registration_Class_Ref comes before Class_ClassType_Ref
            // here. Both are long?, so the compiler cannot catch the two being swapped.
            DataTable dt = QuameTia.Scores.SelectAllScoresReportDT(1, int.MaxValue, CompanyID, BranchID, Class_Department_Ref
                                                                    , Class_Term_Ref, Course_CourseGroup_Ref, Class_Course_Ref
                                                                    , Registration_Class_Ref, Class_ClassType_Ref, Registration_Student_Ref
                                                                    , Class_Teacher_Ref, Score_Exam_Ref, Score_ExamScore_Ref);
            report.RegData("SelectAllScoresReport", dt);
            DataTable dt2 = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dt2);

            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }

        #endregion

        /// <summary>
        /// تابع مشاهده گزارش نمرات نهایی
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult FinalScore(String Class_Department_Ref = "0", String Class_Term_Ref = "0", String Course_CourseGroup_Ref = "0",
                                    String Class_Course_Ref = "0", String Registration_Class_Ref = "0", String Class_ClassType_Ref = "0",
                                    String Registration_Student_Ref = "0",String Class_Teacher_Ref = "0", String Registration_Exam_Ref = "0",
                                    String Registration_Condition = "0")
        {
            // Renders the shared view for the final score report; GetFinalScoreReport builds the
            // report when the viewer asks for it.
            ViewBag.GetReport = "GetFinalScoreReport";

            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// تابع نمایش گزارش نمرات نهایی
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult GetFinalScoreReport()
        {
            long CompanyID = 0;
            long BranchID = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyID = long.Parse(cookie["CompanyID"]);
                }
                if (!String.IsNullOrEmpty(cookie["BranchID"]))
                {
                    BranchID = long.Parse(cookie["BranchID"]);
                }
            }

            NameValueCollection formValues = StiMvcViewer.GetFormValues();

            StiReport report = new StiReport();
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/FinalScore.mrt"));
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            long? Class_Department_Ref = null;
            if (formValues["Class_Department_Ref"] != "0")
                Class_Department_Ref = long.Parse(formValues["Class_Department_Ref"]);

            long? Class_Term_Ref = null;
            if (formValues["Class_Term_Ref"] != "0")
                Class_Term_Ref = long.Parse(formValues["Class_Term_Ref"]);

            long? Course_CourseGroup_Ref = null;
            if (formValues["Course_CourseGroup_Ref"] != "0")
                Course_CourseGroup_Ref = long.Parse(formValues["Course_CourseGroup_Ref"]);

            long? Class_Course_Ref = null;
            if (formValues["Class_Course_Ref"] != "0")
                Class_Course_Ref = long.Parse(formValues["Class_Course_Ref"]);

            long? Registration_Class_Ref = null;
            if (formValues["Registration_Class_Ref"] != "0")
                Registration_Class_Ref = long.Parse(formValues["Registration_Class_Ref"]);

            long? Class_ClassType_Ref = null;
            if (formValues["Class_ClassType_Ref"] != "0")
                Class_ClassType_Ref = long.Parse(formValues["Class_ClassType_Ref"]);

            long? Registration_Student_Ref = null;
            if (formValues["Registration_Student_Ref"] != "0")
                Registration_Student_Ref = long.Parse(formValues["Registration_Student_Ref"]);

            long? Class_Teacher_Ref = null;
            if (formValues["Class_Teacher_Ref"] != "0")
                Class_Teacher_Ref = long.Parse(formValues["Class_Teacher_Ref"]);

            long? Registration_Exam_Ref = null;
            if (formValues["Registration_Exam_Ref"] != "0")
                Registration_Exam_Ref = long.Parse(formValues["Registration_Exam_Ref"]);

            // char.Parse needs exactly one character, so the condition is a single-character code.
            // "0" means no filter and "A" gives 'A', while an empty string or a value of two or
            // more characters throws a FormatException. A condition whose code is the character 0
            // cannot be chosen, because "0" is the sentinel.
            char? Registration_Condition = null;
            if (formValues["Registration_Condition"] != "0")
                Registration_Condition = char.Parse(formValues["Registration_Condition"]);

            // The exam and condition filters come after the teacher filter. The query returns
            // final score rows for the company and branch taken from the cookie.
            DataTable dt = QuameTia.Registration.SelectAllFinalScoreReportDT(1, int.MaxValue, CompanyID, BranchID, Class_Department_Ref
                                                                    , Class_Term_Ref, Course_CourseGroup_Ref, Class_Course_Ref
                                                                    , Registration_Class_Ref, Class_ClassType_Ref, Registration_Student_Ref
                                                                    , Class_Teacher_Ref, Registration_Exam_Ref, Registration_Condition);
            report.RegData("SelectAllFinalScoreReport", dt);
            DataTable dt2 = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dt2);

            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// نمایش گزارش تخفیف دانشجویان
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Discount(String Class_Department_Ref = "0", String Class_Term_Ref = "0", String Course_CourseGroup_Ref = "0"
                                  , String Class_Course_Ref = "0", String Registration_Class_Ref = "0", String Class_ClassType_Ref = "0"
                                  , String Registration_Student_Ref = "0", string RegistrationDiscount_DiscountType_Ref = "0", string DiscountType_Type = "0")
        {
            // Renders the shared view for the discount report; GetDiscountReport builds the report
            // when the viewer asks for it.
            ViewBag.GetReport = "GetDiscountReport";

            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// تابع نمایش گزارش تخفیف دانشجویان
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult GetDiscountReport()
        {
            long CompanyID = 0;
            long BranchID = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyID = long.Parse(cookie["CompanyID"]);
                }
                if (!String.IsNullOrEmpty(cookie["BranchID"]))
                {
                    BranchID = long.Parse(cookie["BranchID"]);
                }
            }

            NameValueCollection formValues = StiMvcViewer.GetFormValues();

            StiReport report = new StiReport();
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/Discount.mrt"));
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            long? Class_Department_Ref = null;
            if (formValues["Class_Department_Ref"] != "0")
                Class_Department_Ref = long.Parse(formValues["Class_Department_Ref"]);

            long? Class_Term_Ref = null;
            if (formValues["Class_Term_Ref"] != "0")
                Class_Term_Ref = long.Parse(formValues["Class_Term_Ref"]);

            long? Course_CourseGroup_Ref = null;
            if (formValues["Course_CourseGroup_Ref"] != "0")
                Course_CourseGroup_Ref = long.Parse(formValues["Course_CourseGroup_Ref"]);

            long? Class_Course_Ref = null;
            if (formValues["Class_Course_Ref"] != "0")
                Class_Course_Ref = long.Parse(formValues["Class_Course_Ref"]);

            long? Registration_Class_Ref = null;
            if (formValues["Registration_Class_Ref"] != "0")
                Registration_Class_Ref = long.Parse(formValues["Registration_Class_Ref"]);

            long? Class_ClassType_Ref = null;
            if (formValues["Class_ClassType_Ref"] != "0")
                Class_ClassType_Ref = long.Parse(formValues["Class_ClassType_Ref"]);

            long? Registration_Student_Ref = null;
            if (formValues["Registration_Student_Ref"] != "0")
                Registration_Student_Ref = long.Parse(formValues["Registration_Student_Ref"]);

            long? RegistrationDiscount_DiscountType_Ref = null;
            if (formValues["RegistrationDiscount_DiscountType_Ref"] != "0")
                RegistrationDiscount_DiscountType_Ref = long.Parse(formValues["RegistrationDiscount_DiscountType_Ref"]);

            // The discount type filter uses "All" as its sentinel instead of "0", so "0" here is
            // parsed to the real value 0 and does filter. For example, "All" gives null, "0" gives
            // 0 and "2" gives 2, while any other non-numeric text throws.
            int? DiscountType_Type = null;
            if (formValues["DiscountType_Type"] != "All")
                DiscountType_Type = int.Parse(formValues["DiscountType_Type"]);

            DataTable dt = QuameTia.DiscountReport.SelectAllDiscountReportDT(1, int.MaxValue, CompanyID, BranchID, Class_Department_Ref
                                                                    , Class_Term_Ref, Course_CourseGroup_Ref, Class_Course_Ref
                                                                    , Registration_Class_Ref, Class_ClassType_Ref, Registration_Student_Ref
                                                                    , RegistrationDiscount_DiscountType_Ref, DiscountType_Type);
            report.RegData("SelectAllDiscountReport", dt);
            DataTable dt2 = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dt2);

            report.Dictionary.Synchronize();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// تابع نمایش گزارش ریزشی ها
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Fall(String Class_Department_Ref1 = "0", String Class_Term_Ref1 = "0", String Course_CourseGroup_Ref1 = "0",
                                 String Class_Course_Ref1  = "0", String Registration_Class_Ref1   = "0", String Class_ClassType_Ref1 = "0",
                                 String Class_Teacher_Ref1  = "0", String Class_Department_Ref2  = "0", String Class_Term_Ref2  = "0",
                                 String Course_CourseGroup_Ref2  = "0", String Class_Course_Ref2  = "0", String Registration_Class_Ref2  = "0",
                                 String Class_ClassType_Ref2  = "0", String Class_Teacher_Ref2  = "0")
        {
            // Fall takes two parallel filter sets, with names ending in 1 and 2. GetFallReport
            // reads both sets from the posted form and sends them to a single query.
            ViewBag.GetReport = "GetFallReport";

            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// تابع نمایش گزارش ریزشی ها
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult GetFallReport()
        {
            long CompanyID = 0;
            long BranchID = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyID = long.Parse(cookie["CompanyID"]);
                }
                if (!String.IsNullOrEmpty(cookie["BranchID"]))
                {
                    BranchID = long.Parse(cookie["BranchID"]);
                }
            }

            NameValueCollection formValues = StiMvcViewer.GetFormValues();

            StiReport report = new StiReport();
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/Fall.mrt"));
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // The first filter set holds seven class-level filters with the "0" sentinel and has
            // no student filter.
            long? Class_Department_Ref1 = null;
            if (formValues["Class_Department_Ref1"] != "0")
                Class_Department_Ref1 = long.Parse(formValues["Class_Department_Ref1"]);

            long? Class_Term_Ref1 = null;
            if (formValues["Class_Term_Ref1"] != "0")
                Class_Term_Ref1 = long.Parse(formValues["Class_Term_Ref1"]);

            long? Course_CourseGroup_Ref1 = null;
            if (formValues["Course_CourseGroup_Ref1"] != "0")
                Course_CourseGroup_Ref1 = long.Parse(formValues["Course_CourseGroup_Ref1"]);

            long? Class_Course_Ref1 = null;
            if (formValues["Class_Course_Ref1"] != "0")
                Class_Course_Ref1 = long.Parse(formValues["Class_Course_Ref1"]);

            long? Registration_Class_Ref1 = null;
            if (formValues["Registration_Class_Ref1"] != "0")
                Registration_Class_Ref1 = long.Parse(formValues["Registration_Class_Ref1"]);

            long? Class_ClassType_Ref1 = null;
            if (formValues["Class_ClassType_Ref1"] != "0")
                Class_ClassType_Ref1 = long.Parse(formValues["Class_ClassType_Ref1"]);

            long? Class_Teacher_Ref1 = null;
            if (formValues["Class_Teacher_Ref1"] != "0")
                Class_Teacher_Ref1 = long.Parse(formValues["Class_Teacher_Ref1"]);

            // The second set repeats the same seven filters under names ending in 2. Each filter
            // is independent, so one side can be filtered while the other stays null.
            long? Class_Department_Ref2 = null;
            if (formValues["Class_Department_Ref2"] != "0")
                Class_Department_Ref2 = long.Parse(formValues["Class_Department_Ref2"]);

            long? Class_Term_Ref2 = null;
            if (formValues["Class_Term_Ref2"] != "0")
                Class_Term_Ref2 = long.Parse(formValues["Class_Term_Ref2"]);

            long? Course_CourseGroup_Ref2 = null;
            if (formValues["Course_CourseGroup_Ref2"] != "0")
                Course_CourseGroup_Ref2 = long.Parse(formValues["Course_CourseGroup_Ref2"]);

            long? Class_Course_Ref2 = null;
            if (formValues["Class_Course_Ref2"] != "0")
                Class_Course_Ref2 = long.Parse(formValues["Class_Course_Ref2"]);

            long? Registration_Class_Ref2 = null;
            if (formValues["Registration_Class_Ref2"] != "0")
                Registration_Class_Ref2 = long.Parse(formValues["Registration_Class_Ref2"]);

            long? Class_ClassType_Ref2 = null;
            if (formValues["Class_ClassType_Ref2"] != "0")
                Class_ClassType_Ref2 = long.Parse(formValues["Class_ClassType_Ref2"]);

            long? Class_Teacher_Ref2 = null;
            if (formValues["Class_Teacher_Ref2"] != "0")
                Class_Teacher_Ref2 = long.Parse(formValues["Class_Teacher_Ref2"]);

            // BranchID is passed twice, once before each filter set, so both sets are scoped to
            // the branch from the cookie. The argument order is: company, BranchID, first set,
            // BranchID, second set.
            DataTable dt = QuameTia.Registration.SelectAllFallReportDT(1, int.MaxValue, CompanyID, BranchID, Class_Department_Ref1
                                                                      , Class_Term_Ref1, Course_CourseGroup_Ref1, Class_Course_Ref1
                                                                      , Registration_Class_Ref1, Class_ClassType_Ref1, Class_Teacher_Ref1
                                                                      , BranchID, Class_Department_Ref2, Class_Term_Ref2
                                                                      , Course_CourseGroup_Ref2, Class_Course_Ref2, Registration_Class_Ref2
                                                                      , Class_ClassType_Ref2, Class_Teacher_Ref2);
            report.RegData("SelectAllFallReport", dt);
            DataTable dt2 = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dt2);

            report.Dictionary.Synchronize();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// تابع نمایش گزارش مالی کلاسها
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult ClassFinancial(String Class_Department_Ref = "0", String Class_Term_Ref = "0", String Course_CourseGroup_Ref = "0"
                                  , String Class_Course_Ref = "0", String Class_ClassType_Ref = "0", String Registration_Class_Ref = "0"
                                  , String Registration_Student_Ref = "0", String Class_Teacher_Ref = "0", String Class_Closed = "0"
                                  , String Class_Suspend = "0", string Class_BeginDate = "", String Class_EndDate = "")
        {
            // Renders the shared view for the class financial report, whose data action is
            // GetClassFinancialReport.
            ViewBag.GetReport = "GetClassFinancialReport";

            return View("~/Views/Report.cshtml");
        }
    }
}
