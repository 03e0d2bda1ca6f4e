/*
 * Builds Stimulsoft reports from company-specific .mrt templates filled with data tables taken
 * from the data layer. Each report is a pair of actions. An action limited to the Company role
 * renders the shared Report.cshtml view and names its data action through ViewBag.GetReport. That
 * Get…Report action then reads the company ID from the encrypted Solmedex cookie and reads the
 * filters from the viewer form, turning each sentinel value into null. It queries the rows,
 * registers them with the company row on a freshly loaded template, synchronizes the dictionary
 * and returns the viewer result. The cookie's company ID chooses both the template folder and the
 * rows fetched.
 */
using QuameTia;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using System;
using System.Data;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public partial class CRStimulController : Controller
    {
        /// <summary>
        /// Produces the score report. It loads the company's Score.mrt and converts eleven form
        /// fields into nullable IDs. It then fetches rows with Scores.SelectAllScoresReportDT and
        /// registers them with the company row before handing the report to the viewer. Every other
        /// Get…Report method here repeats this sequence with a different template, filter set and
        /// data call.
        /// </summary>
        public ActionResult GetScoreReport()
        {
            // Stays 0 when the Solmedex cookie is missing or holds an empty CompanyID, and the
            // template path and every query then use company 0. A non-numeric CompanyID makes
            // long.Parse throw a FormatException, which fails the request.
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                {
                    CompanyID = long.Parse(myCookie["CompanyID"]);
                }
            }
            // Filter values come from the viewer's form post, not from action parameters. The keys
            // read below must therefore match the field names the form sends.
            var data = StiMvcViewer.GetFormValues();

            var report = new StiReport();
            // Templates are kept per company. With CompanyID 12 this loads
            // ~/Mrt/12/CRStimul/Score.mrt from the application root.
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/Score.mrt"));

            // Clearing the template's stored connections and data sources makes the report read
            // only the tables passed to RegData below, instead of anything the template was
            // designed against.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // "0" is the sentinel for no filter and leaves the variable null. Any other text must
            // parse as a long, so "42" becomes 42, while an empty or non-numeric value throws a
            // FormatException. The same rule holds for every long? filter below.
            long? Class_Branch_Ref = null;
            if (data["Class_Branch_Ref"] != "0")
                Class_Branch_Ref = long.Parse(data["Class_Branch_Ref"]);

            long? Class_Department_Ref = null;
            if (data["Class_Department_Ref"] != "0")
                Class_Department_Ref = long.Parse(data["Class_Department_Ref"]);

            long? Class_Term_Ref = null;
            if (data["Class_Term_Ref"] != "0")
                Class_Term_Ref = long.Parse(data["Class_Term_Ref"]);

            long? Course_CourseGroup_Ref = null;
            if (data["Course_CourseGroup_Ref"] != "0")
                Course_CourseGroup_Ref = long.Parse(data["Course_CourseGroup_Ref"]);

            long? Class_Course_Ref = null;
            if (data["Class_Course_Ref"] != "0")
                Class_Course_Ref = long.Parse(data["Class_Course_Ref"]);

            long? Registration_Class_Ref = null;
            if (data["Registration_Class_Ref"] != "0")
                Registration_Class_Ref = long.Parse(data["Registration_Class_Ref"]);

            long? Class_ClassType_Ref = null;
            if (data["Class_ClassType_Ref"] != "0")
                Class_ClassType_Ref = long.Parse(data["Class_ClassType_Ref"]);

            long? Registration_Student_Ref = null;
            if (data["Registration_Student_Ref"] != "0")
                Registration_Student_Ref = long.Parse(data["Registration_Student_Ref"]);

            long? Class_Teacher_Ref = null;
            if (data["Class_Teacher_Ref"] != "0")
                Class_Teacher_Ref = long.Parse(data["Class_Teacher_Ref"]);

            long? Score_Exam_Ref = null;
            if (data["Score_Exam_Ref"] != "0")
                Score_Exam_Ref = long.Parse(data["Score_Exam_Ref"]);

            long? Score_ExamScore_Ref = null;
            if (data["Score_ExamScore_Ref"] != "0")
                Score_ExamScore_Ref = long.Parse(data["Score_ExamScore_Ref"]);


            // Filters are passed by position and share the type long?, so swapping two of them
            // still compiles. The order must follow the parameter list of SelectAllScoresReportDT
            // exactly. CompanyID restricts the query to the cookie's company.
            DataTable res = Scores.SelectAllScoresReportDT(1, int.MaxValue, CompanyID, Class_Branch_Ref, Class_Department_Ref, Class_Term_Ref,
                                                             Course_CourseGroup_Ref, Class_Course_Ref, Registration_Class_Ref, Class_ClassType_Ref, Registration_Student_Ref,
                                                             Class_Teacher_Ref, Score_Exam_Ref, Score_ExamScore_Ref);
            // After Synchronize, the name given to RegData becomes the data source name that the
            // template's components bind to.
            report.RegData("SelectAllScoresReport", res);

            // Every report in this class also registers the company's own record under the name
            // SelectPub_Company.
            DataTable dtCompany = Pub_Company.SelectPub_CompanyDT(CompanyID);
            report.RegData("SelectPub_Company", dtCompany);

            // Synchronize builds dictionary data sources from the registered tables. Because the
            // template's own sources were cleared, it has to run after all RegData calls.
            report.Dictionary.Synchronize();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// Only users in the Company role reach this page. The body only stores GetFinalScoreReport
        /// in ViewBag.GetReport for the shared Report view, and the filter values are later read
        /// from the viewer form by that action.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult FinalScore(string Class_Branch_Ref = "0", string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0",
                                       string Class_Course_Ref = "0", string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Student_Ref = "0",
                                       string Class_Teacher_Ref = "0", string Registration_Exam_Ref = "0", string Registration_Condition = "0")
        {
            ViewBag.GetReport = "GetFinalScoreReport";
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Produces the final score report from FinalScore.mrt. Compared with GetScoreReport, it
        /// replaces the two score filters with Registration_Exam_Ref and adds
        /// Registration_Condition. Its rows come from Registration.SelectAllFinalScoreReportDT.
        /// </summary>
        public ActionResult GetFinalScoreReport()
        {
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                {
                    CompanyID = long.Parse(myCookie["CompanyID"]);
                }
            }
            var data = StiMvcViewer.GetFormValues();

            var report = new StiReport();
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/FinalScore.mrt"));

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            long? Class_Branch_Ref = null;
            if (data["Class_Branch_Ref"] != "0")
                Class_Branch_Ref = long.Parse(data["Class_Branch_Ref"]);

            long? Class_Department_Ref = null;
            if (data["Class_Department_Ref"] != "0")
                Class_Department_Ref = long.Parse(data["Class_Department_Ref"]);

            long? Class_Term_Ref = null;
            if (data["Class_Term_Ref"] != "0")
                Class_Term_Ref = long.Parse(data["Class_Term_Ref"]);

            long? Course_CourseGroup_Ref = null;
            if (data["Course_CourseGroup_Ref"] != "0")
                Course_CourseGroup_Ref = long.Parse(data["Course_CourseGroup_Ref"]);

            long? Class_Course_Ref = null;
            if (data["Class_Course_Ref"] != "0")
                Class_Course_Ref = long.Parse(data["Class_Course_Ref"]);

            long? Registration_Class_Ref = null;
            if (data["Registration_Class_Ref"] != "0")
                Registration_Class_Ref = long.Parse(data["Registration_Class_Ref"]);

            long? Class_ClassType_Ref = null;
            if (data["Class_ClassType_Ref"] != "0")
                Class_ClassType_Ref = long.Parse(data["Class_ClassType_Ref"]);

            long? Registration_Student_Ref = null;
            if (data["Registration_Student_Ref"] != "0")
                Registration_Student_Ref = long.Parse(data["Registration_Student_Ref"]);

            long? Class_Teacher_Ref = null;
            if (data["Class_Teacher_Ref"] != "0")
                Class_Teacher_Ref = long.Parse(data["Class_Teacher_Ref"]);

            long? Registration_Exam_Ref = null;
            if (data["Registration_Exam_Ref"] != "0")
                Registration_Exam_Ref = long.Parse(data["Registration_Exam_Ref"]);

            // Registration_Condition is a single character. "0" leaves it null; otherwise
            // char.Parse needs exactly one character, so "A" gives 'A' while "AB" or an empty
            // string throws a FormatException. Because "0" is the sentinel, the character '0' can
            // never be chosen as a condition.
            Char? Registration_Condition = null;
            if (data["Registration_Condition"] != "0")
                Registration_Condition = char.Parse(data["Registration_Condition"]);


            // Arguments follow the declaration order above, with the nullable exam ID and the
            // nullable condition character last.
            DataTable res = Registration.SelectAllFinalScoreReportDT(1, int.MaxValue, CompanyID, Class_Branch_Ref, Class_Department_Ref, Class_Term_Ref,
                                                             Course_CourseGroup_Ref, Class_Course_Ref, Registration_Class_Ref, Class_ClassType_Ref, Registration_Student_Ref,
                                                             Class_Teacher_Ref, Registration_Exam_Ref, Registration_Condition);
            report.RegData("SelectAllFinalScoreReport", res);

            DataTable dtCompany = Pub_Company.SelectPub_CompanyDT(CompanyID);
            report.RegData("SelectPub_Company", dtCompany);

            report.Dictionary.Synchronize();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// Takes two parallel filter sets, suffixed 1 and 2. Each covers branch, department, term,
        /// course group, course, class, class type and teacher, and neither has a student filter.
        /// The body only names GetFallReport for the shared Report view.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Fall(string Class_Branch_Ref1 = "0", string Class_Department_Ref1 = "0", string Class_Term_Ref1 = "0", string Course_CourseGroup_Ref1 = "0",
                                       string Class_Course_Ref1 = "0", string Registration_Class_Ref1 = "0", string Class_ClassType_Ref1 = "0", string Class_Teacher_Ref1 = "0",
                                       string Class_Branch_Ref2 = "0", string Class_Department_Ref2 = "0", string Class_Term_Ref2 = "0", string Course_CourseGroup_Ref2 = "0",
                                       string Class_Course_Ref2 = "0", string Registration_Class_Ref2 = "0", string Class_ClassType_Ref2 = "0", string Class_Teacher_Ref2 = "0")
        {
            ViewBag.GetReport = "GetFallReport";
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Produces the report from Fall.mrt. Each of the sixteen form fields is converted on its
        /// own, so the two sets can use different values or leave different fields at "0". Both
        /// sets go to Registration.SelectAllFallReportDT, set 1 first.
        /// </summary>
        public ActionResult GetFallReport()
        {
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                {
                    CompanyID = long.Parse(myCookie["CompanyID"]);
                }
            }
            var data = StiMvcViewer.GetFormValues();

            var report = new StiReport();
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/Fall.mrt"));

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // First filter set, converted under the same "0"-means-null rule as the other reports.
            long? Class_Branch_Ref1 = null;
            if (data["Class_Branch_Ref1"] != "0")
                Class_Branch_Ref1 = long.Parse(data["Class_Branch_Ref1"]);

            long? Class_Department_Ref1 = null;
            if (data["Class_Department_Ref1"] != "0")
                Class_Department_Ref1 = long.Parse(data["Class_Department_Ref1"]);

            long? Class_Term_Ref1 = null;
            if (data["Class_Term_Ref1"] != "0")
                Class_Term_Ref1 = long.Parse(data["Class_Term_Ref1"]);

            long? Course_CourseGroup_Ref1 = null;
            if (data["Course_CourseGroup_Ref1"] != "0")
                Course_CourseGroup_Ref1 = long.Parse(data["Course_CourseGroup_Ref1"]);

            long? Class_Course_Ref1 = null;
            if (data["Class_Course_Ref1"] != "0")
                Class_Course_Ref1 = long.Parse(data["Class_Course_Ref1"]);

            long? Registration_Class_Ref1 = null;
            if (data["Registration_Class_Ref1"] != "0")
                Registration_Class_Ref1 = long.Parse(data["Registration_Class_Ref1"]);

            long? Class_ClassType_Ref1 = null;
            if (data["Class_ClassType_Ref1"] != "0")
                Class_ClassType_Ref1 = long.Parse(data["Class_ClassType_Ref1"]);

            long? Class_Teacher_Ref1 = null;
            if (data["Class_Teacher_Ref1"] != "0")
                Class_Teacher_Ref1 = long.Parse(data["Class_Teacher_Ref1"]);

            // Second filter set, read from the same keys with the suffix 2. A field left at "0"
            // here stays null even when its set-1 counterpart holds a value.
            long? Class_Branch_Ref2 = null;
            if (data["Class_Branch_Ref2"] != "0")
                Class_Branch_Ref2 = long.Parse(data["Class_Branch_Ref2"]);

            long? Class_Department_Ref2 = null;
            if (data["Class_Department_Ref2"] != "0")
                Class_Department_Ref2 = long.Parse(data["Class_Department_Ref2"]);

            long? Class_Term_Ref2 = null;
            if (data["Class_Term_Ref2"] != "0")
                Class_Term_Ref2 = long.Parse(data["Class_Term_Ref2"]);

            long? Course_CourseGroup_Ref2 = null;
            if (data["Course_CourseGroup_Ref2"] != "0")
                Course_CourseGroup_Ref2 = long.Parse(data["Course_CourseGroup_Ref2"]);

            long? Class_Course_Ref2 = null;
            if (data["Class_Course_Ref2"] != "0")
                Class_Course_Ref2 = long.Parse(data["Class_Course_Ref2"]);

            long? Registration_Class_Ref2 = null;
            if (data["Registration_Class_Ref2"] != "0")
                Registration_Class_Ref2 = long.Parse(data["Registration_Class_Ref2"]);

            long? Class_ClassType_Ref2 = null;
            if (data["Class_ClassType_Ref2"] != "0")
                Class_ClassType_Ref2 = long.Parse(data["Class_ClassType_Ref2"]);

            long? Class_Teacher_Ref2 = null;
            if (data["Class_Teacher_Ref2"] != "0")
                Class_Teacher_Ref2 = long.Parse(data["Class_Teacher_Ref2"]);


            // Nineteen positional arguments: the two leading constants, CompanyID, the eight set-1
            // filters, then the eight set-2 filters in the same field order. Keeping both halves
            // in identical order is what lines up each set-1 filter with its set-2 counterpart.
            DataTable res = Registration.SelectAllFallReportDT(1, int.MaxValue, CompanyID, Class_Branch_Ref1, Class_Department_Ref1, Class_Term_Ref1,
                                                             Course_CourseGroup_Ref1, Class_Course_Ref1, Registration_Class_Ref1, Class_ClassType_Ref1, Class_Teacher_Ref1,
                                                             Class_Branch_Ref2, Class_Department_Ref2, Class_Term_Ref2, Course_CourseGroup_Ref2, Class_Course_Ref2,
                                                             Registration_Class_Ref2, Class_ClassType_Ref2, Class_Teacher_Ref2);
            report.RegData("SelectAllFallReport", res);

            DataTable dtCompany = Pub_Company.SelectPub_CompanyDT(CompanyID);
            report.RegData("SelectPub_Company", dtCompany);

            report.Dictionary.Synchronize();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }

        [Authorize(Roles = "Company")]
        public ActionResult Discount(string Class_Branch_Ref = "0", string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0",
                                     string Class_Course_Ref = "0", string Registration_Class_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Student_Ref = "0",
                                     string RegistrationDiscount_DiscountType_Ref = "0", string DiscountType_Type = "0")
        {
            ViewBag.GetReport = "GetDiscountReport";
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Produces the discount report from Discount.mrt using
        /// DiscountReport.SelectAllDiscountReportDT. The usual class and student filters are
        /// extended with RegistrationDiscount_DiscountType_Ref and DiscountType_Type, and there is
        /// no teacher filter.
        /// </summary>
        public ActionResult GetDiscountReport()
        {
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                {
                    CompanyID = long.Parse(myCookie["CompanyID"]);
                }
            }
            var data = StiMvcViewer.GetFormValues();

            var report = new StiReport();
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/Discount.mrt"));

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            long? Class_Branch_Ref = null;
            if (data["Class_Branch_Ref"] != "0")
                Class_Branch_Ref = long.Parse(data["Class_Branch_Ref"]);

            long? Class_Department_Ref = null;
            if (data["Class_Department_Ref"] != "0")
                Class_Department_Ref = long.Parse(data["Class_Department_Ref"]);

            long? Class_Term_Ref = null;
            if (data["Class_Term_Ref"] != "0")
                Class_Term_Ref = long.Parse(data["Class_Term_Ref"]);

            long? Course_CourseGroup_Ref = null;
            if (data["Course_CourseGroup_Ref"] != "0")
                Course_CourseGroup_Ref = long.Parse(data["Course_CourseGroup_Ref"]);

            long? Class_Course_Ref = null;
            if (data["Class_Course_Ref"] != "0")
                Class_Course_Ref = long.Parse(data["Class_Course_Ref"]);

            long? Registration_Class_Ref = null;
            if (data["Registration_Class_Ref"] != "0")
                Registration_Class_Ref = long.Parse(data["Registration_Class_Ref"]);

            long? Class_ClassType_Ref = null;
            if (data["Class_ClassType_Ref"] != "0")
                Class_ClassType_Ref = long.Parse(data["Class_ClassType_Ref"]);

            long? Registration_Student_Ref = null;
            if (data["Registration_Student_Ref"] != "0")
                Registration_Student_Ref = long.Parse(data["Registration_Student_Ref"]);

            long? RegistrationDiscount_DiscountType_Ref = null;
            if (data["RegistrationDiscount_DiscountType_Ref"] != "0")
                RegistrationDiscount_DiscountType_Ref = long.Parse(data["RegistrationDiscount_DiscountType_Ref"]);

            // This filter has a different sentinel: only the exact text "All" leaves it null.
            // Every other value goes through int.Parse, so "0" becomes the value 0 rather than
            // null, and an empty value throws a FormatException.
            int? DiscountType_Type = null;
            if (data["DiscountType_Type"] != "All")
                DiscountType_Type = int.Parse(data["DiscountType_Type"]);


            // The discount type ID and DiscountType_Type are the last two arguments, after the
            // student filter.
            DataTable res = DiscountReport.SelectAllDiscountReportDT(1, int.MaxValue, CompanyID, Class_Branch_Ref, Class_Department_Ref, Class_Term_Ref,
                                                             Course_CourseGroup_Ref, Class_Course_Ref, Registration_Class_Ref, Class_ClassType_Ref, Registration_Student_Ref,
                                                             RegistrationDiscount_DiscountType_Ref, DiscountType_Type);
            report.RegData("SelectAllDiscountReport", res);

            DataTable dtCompany = Pub_Company.SelectPub_CompanyDT(CompanyID);
            report.RegData("SelectPub_Company", dtCompany);

            report.Dictionary.Synchronize();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// Besides ID filters, accepts two flags, Class_Closed and Class_Suspend, plus a begin and
        /// end date whose empty default means unset. The body only names GetClassFinancialReport
        /// for the shared Report view.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult ClassFinancial(string Class_Branch_Ref = "0", string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0",
                                           string Class_Course_Ref = "0", string Class_ClassType_Ref = "0", string Registration_Class_Ref = "0",
                                           string Registration_Student_Ref = "0", string Class_Teacher_Ref = "0", string Class_Closed = "0", string Class_Suspend = "0",
                                           string Class_BeginDate = "", string Class_EndDate = "")
        {
            ViewBag.GetReport = "GetClassFinancialReport";
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Produces the class financial report from ClassFinancial.mrt. Before calling
        /// ClassFinancial.SelectAllClassFinancialReportDT, it adds two tri-state flags and a date
        /// range to the usual ID filters.
        /// </summary>
        public ActionResult GetClassFinancialReport()
        {
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(myCookie["CompanyID"]))
                {
                    CompanyID = long.Parse(myCookie["CompanyID"]);
                }
            }
            var data = StiMvcViewer.GetFormValues();

            var report = new StiReport();
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/ClassFinancial.mrt"));

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            long? Class_Branch_Ref = null;
            if (data["Class_Branch_Ref"] != "0")
                Class_Branch_Ref = long.Parse(data["Class_Branch_Ref"]);

            long? Class_Department_Ref = null;
            if (data["Class_Department_Ref"] != "0")
                Class_Department_Ref = long.Parse(data["Class_Department_Ref"]);

            long? Class_Term_Ref = null;
            if (data["Class_Term_Ref"] != "0")
                Class_Term_Ref = long.Parse(data["Class_Term_Ref"]);

            long? Course_CourseGroup_Ref = null;
            if (data["Course_CourseGroup_Ref"] != "0")
                Course_CourseGroup_Ref = long.Parse(data["Course_CourseGroup_Ref"]);

            long? Class_Course_Ref = null;
            if (data["Class_Course_Ref"] != "0")
                Class_Course_Ref = long.Parse(data["Class_Course_Ref"]);

            long? Class_ClassType_Ref = null;
            if (data["Class_ClassType_Ref"] != "0")
                Class_ClassType_Ref = long.Parse(data["Class_ClassType_Ref"]);

            long? Registration_Class_Ref = null;
            if (data["Registration_Class_Ref"] != "0")
                Registration_Class_Ref = long.Parse(data["Registration_Class_Ref"]);

            long? Registration_Student_Ref = null;
            if (data["Registration_Student_Ref"] != "0")
                Registration_Student_Ref = long.Parse(data["Registration_Student_Ref"]);

            long? Class_Teacher_Ref = null;
            if (data["Class_Teacher_Ref"] != "0")
                Class_Teacher_Ref = long.Parse(data["Class_Teacher_Ref"]);

            // Tri-state flag: "0" leaves it null and the exact text "true" gives true. Any other
            // text, such as "false" or "True", gives false because the comparison is
            // case-sensitive. Class_Suspend below follows the same rule.
            bool? Class_Closed = null;
            if (data["Class_Closed"] != "0")
                Class_Closed = data["Class_Closed"] == "true";

            bool? Class_Suspend = null;
            if (data["Class_Suspend"] != "0")
                Class_Suspend = data["Class_Suspend"] == "true";

            // Dates use the empty string as the sentinel, not "0". The begin date goes through
            // GlobalFunctions.ConvertPersianDate, while the end date below uses
            // ConvertPersianDateTime with fixed extra arguments. The two bounds are therefore
            // built differently and should stay paired this way when either is changed.
            DateTime? Class_BeginDate = null;
            if (data["Class_BeginDate"] != "")
                Class_BeginDate = GlobalFunctions.ConvertPersianDate(data["Class_BeginDate"]);

            DateTime? Class_EndDate = null;
            if (data["Class_EndDate"] != "")
                Class_EndDate = GlobalFunctions.ConvertPersianDateTime(data["Class_EndDate"], 23, 59, 59, 996);


            // Class_ClassType_Ref comes before Registration_Class_Ref here, the reverse of the
            // score reports' order. An argument list copied from another method would swap them
            // without any compile error.
            DataTable res = QuameTia.ClassFinancial.SelectAllClassFinancialReportDT(1, int.MaxValue, CompanyID, Class_Branch_Ref, Class_Department_Ref, Class_Term_Ref,
                                                             Course_CourseGroup_Ref, Class_Course_Ref, Class_ClassType_Ref, Registration_Class_Ref, Registration_Student_Ref,
                                                             Class_Teacher_Ref, Class_Closed, Class_Suspend, Class_BeginDate, Class_EndDate);
            report.RegData("SelectAllClassFinancialReport", res);

            DataTable dtCompany = Pub_Company.SelectPub_CompanyDT(CompanyID);
            report.RegData("SelectPub_Company", dtCompany);

            report.Dictionary.Synchronize();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// Renders the shared Report view with GetCourseFinancialReport named in ViewBag.GetReport.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult CourseFinancial(string Class_Branch_Ref = "0", string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0",
                                    string Class_Course_Ref = "0", string Class_ClassType_Ref = "0", string Registration_RegDateFrom = "", string Registration_RegDateTo = "")
        {
            ViewBag.GetReport = "GetCourseFinancialReport";
            return View("~/Views/Report.cshtml");
        }
    }
}
