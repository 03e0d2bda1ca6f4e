/*
 * Serves the branch's class reports through the Stimulsoft MVC viewer. Each report has two
 * actions: a role-protected page action that only fills ViewBag and renders the shared
 * Report.cshtml view, and a Get...Report action that builds the report. Each builder reads
 * company, branch and user IDs from the decrypted application cookie and loads a .mrt template
 * from the company's folder under ~/Mrt. It then clears the template's saved data, registers
 * freshly queried DataTables under the names the template uses, and synchronizes the dictionary.
 * Attendance also enforces a per-class print limit by checking and incrementing a stored counter
 * before it renders the page.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using Stimulsoft.Report;
using System.Web.Security;
using System.Web.SessionState;
using System.Data;
using Stimulsoft.Report.Mvc;

namespace Solmedex.Controllers
{
    public partial class BStimulController : Controller
    {
        #region GetClassRegistrationReport
        /// <summary>
        /// Builds the registration list for the class whose ID is passed, registering three data
        /// sources: that class's registrations, its class times and the cookie's branch.
        /// </summary>
        public ActionResult GetClassRegistrationReport(long ID = 0, string Canceled = "True", string ReportID = "0")
        {
            // The IDs stay 0 when the cookie or one of its entries is missing, so the template
            // path then falls under ~/Mrt/0/. An entry that is present but not numeric makes
            // long.Parse throw FormatException.
            long BranchID = 0;
            long CompanyID = 0;
            long UserID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(aCookie["CompanyID"]))
                {
                    CompanyID = long.Parse(aCookie["CompanyID"]);
                }
                if (!string.IsNullOrEmpty(aCookie["BranchID"]))
                {
                    BranchID = long.Parse(aCookie["BranchID"]);
                }
                if (!string.IsNullOrEmpty(aCookie["UserID"]))
                {
                    UserID = long.Parse(aCookie["UserID"]);
                }
            }

            var report = new StiReport();

            // A ReportID of "0" picks the default template. Any other value loads the stored
            // Report_File, appended straight after the company ID, so it has to begin with a
            // slash: CompanyID 12 and Report_File "/Custom/Reg.mrt" give ~/Mrt/12/Custom/Reg.mrt.
            if (ReportID == "0")
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/ClassRegistration.mrt"));
            else
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));

            // Clearing the template's own databases and data sources makes the report draw only on
            // the tables registered below instead of connections saved in the .mrt file.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // Only the exact, case-sensitive string "True" leaves IsCanceled null. Any other
            // value, including "true" or "", passes false to the registration query.
            bool? IsCanceled = null;
            if (Canceled != "True")
                IsCanceled = false;

            var dtRegistration = QuameTia.Registration.SelectAllRegistrationDT(1, int.MaxValue, UserID, ID, true, IsCanceled);
            // The name given to RegData has to match the data source name inside the template,
            // because the cleared dictionary is rebuilt from these registrations.
            report.RegData("SelectAllRegistration", dtRegistration);

            var dtClassTimes = QuameTia.ClassTimes.SelectAllClassTimesDT(ID);
            report.RegData("SelectAllClassTimes", dtClassTimes);

            var dtBranch = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dtBranch);

            // Synchronize runs after every RegData call so that the dictionary gains a data source
            // for each registered table.
            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }
        #endregion

        #region ClassList
        /// <summary>
        /// Sets GetReport to the name of the matching builder action on this controller. A non-"0"
        /// ReportID also sets the page language from that stored report record.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult ClassList(string DepartmentID = "0", string TermID = "0", long ClassTypeID = 0, long CourseGroupID = 0, string Status = "", string Sex = "0", string Keyword = "", string ReportID = "0")
        {
            ViewBag.GetReport = "GetClassListReport";
            if (ReportID != "0")
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Builds the class list from the same filter parameters that ClassList accepts, turning
        /// each "no filter" value into null before the query.
        /// </summary>
        public ActionResult GetClassListReport(string DepartmentID = "0", string TermID = "0", long ClassTypeID = 0, long CourseGroupID = 0, string Status = "", string Sex = "0", string Keyword = "", string ReportID = "0")
        {
            long BranchID = 0;
            long CompanyID = 0;
            long UserID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(aCookie["CompanyID"]))
                {
                    CompanyID = long.Parse(aCookie["CompanyID"]);
                }
                if (!string.IsNullOrEmpty(aCookie["BranchID"]))
                {
                    BranchID = long.Parse(aCookie["BranchID"]);
                }
                if (!string.IsNullOrEmpty(aCookie["UserID"]))
                {
                    UserID = long.Parse(aCookie["UserID"]);
                }
            }

            var report = new StiReport();

            if (ReportID == "0")
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/ClassList.mrt"));
            else
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // Each filter starts as null and is set only when its parameter differs from its unset
            // value, so the query gets null for every criterion the caller left out.
            long? Department_ID = null;
            string Term_ID = null;
            long? ClassType_ID = null, CourseGroup_ID = null;
            byte? ClassStatus = null;
            int? ClassCustomerSex = null;
            string key = null;

            if (DepartmentID != "0")
                Department_ID = long.Parse(DepartmentID);

            // TermID stays a string and counts as unset for both "0" and "".
            if (TermID != "0" && TermID != "")
                Term_ID = TermID;

            if (ClassTypeID != 0)
                ClassType_ID = ClassTypeID;

            if (CourseGroupID != 0)
                CourseGroup_ID = CourseGroupID;

            // Status uses "" as its unset value, so "0" is a real status of 0. byte.Parse throws
            // for non-numeric text or values above 255.
            if (Status != "")
                ClassStatus = byte.Parse(Status);

            if (Sex != "0")
                ClassCustomerSex = int.Parse(Sex);

            // The keyword goes through PersianArabicNumberToEnglish first and ArabicToPersian
            // second; an empty keyword stays null.
            if (!string.IsNullOrEmpty(Keyword))
            {
                key = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
            }

            var dtClass = QuameTia.Classes.SelectAllClassesDT(CompanyID, UserID, BranchID, Department_ID, Term_ID, ClassType_ID, CourseGroup_ID, null, null, key, null, false, null, ClassStatus, ClassCustomerSex);
            // The extra column has to exist before the loop writes row["Class_Times"]. Each class
            // row then triggers its own class-times query.
            dtClass.Columns.Add("Class_Times", Type.GetType("System.String"));
            foreach (DataRow row in dtClass.Rows)
            {
                string str = "";
                foreach (var item in ClassTimes.SelectAllClassTimes(Convert.ToInt64(row["Class_ID"])))
                {
                    // Each time slot adds the day name, a space, the begin time, the literal
                    // separator, the end time and " - ".
                    str += QuameTia.GlobalFunctions.GetDayOfWeek(item.ClassTime_Day) + " " + item.ClassTime_BeginTime + "تا" + item.ClassTime_EndTime + " - ";
                }
                // Trim removes the " - " left after the last slot. Two slots give "Day1
                // 08:00<sep>10:00 - Day2 14:00<sep>16:00", and a class with no times gets an empty
                // string.
                row["Class_Times"] = str.Trim('-', ' ');
            }

            report.RegData("SelectAllClasses", dtClass);

            var dtBranch = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dtBranch);

            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }
        #endregion

        #region Class Reports
        [Authorize(Roles = "Branch")]
        public ActionResult ClassTeacher(long ID = 0, string ReportID = "0")
        {
            ViewBag.GetReport = "GetClassTeacherReport";
            if (ReportID != "0")
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Here ID is a class-teacher relation record. Its class and teacher references drive every
        /// other lookup in this method.
        /// </summary>
        public ActionResult GetClassTeacherReport(long ID = 0, string ReportID = "0")
        {
            long BranchID = 0;
            long CompanyID = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(aCookie["CompanyID"]))
                {
                    CompanyID = long.Parse(aCookie["CompanyID"]);
                }
                if (!string.IsNullOrEmpty(aCookie["BranchID"]))
                {
                    BranchID = long.Parse(aCookie["BranchID"]);
                }
            }

            var report = new StiReport();

            if (ReportID == "0")
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/ClassTeacher.mrt"));
            else
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            var dtClassTeacher = QuameTia.Edu_ClassTeacherRel.SelectEdu_ClassTeacherRel(ID);
            // The single relation record is wrapped in a one-item list so that ConvertToDataTable
            // can turn it into a one-row table for the template.
            var ClassTeacherList = new List<Edu_ClassTeacherRel>();
            ClassTeacherList.Add(dtClassTeacher);
            report.RegData("SelectEdu_ClassTeacherRel", QuameTia.GlobalFunctions.ConvertToDataTable(ClassTeacherList, "SelectEdu_ClassTeacherRel"));

            // The class table gets the same Class_Times text column as in GetClassListReport. The
            // raw time rows are also registered separately below as SelectAllClassTimes.
            var dtClass = QuameTia.Classes.SelectClassesDT(dtClassTeacher.ClassTeacherRel_Class_Ref);
            dtClass.Columns.Add("Class_Times", Type.GetType("System.String"));
            foreach (DataRow row in dtClass.Rows)
            {
                string str = "";
                foreach (var item in ClassTimes.SelectAllClassTimes(Convert.ToInt64(row["Class_ID"])))
                {
                    str += QuameTia.GlobalFunctions.GetDayOfWeek(item.ClassTime_Day) + " " + item.ClassTime_BeginTime + "تا" + item.ClassTime_EndTime + " - ";
                }
                row["Class_Times"] = str.Trim('-', ' ');
            }

            report.RegData("SelectClasses", dtClass);

            // The teacher record is fetched within the cookie's branch and registered under the
            // name BranchCustomer.
            var dtTeacher = QuameTia.BranchCustomer.SelectBranchCustomerDT(dtClassTeacher.ClassTeacherRel_Teacher_Ref, BranchID, 2);
            report.RegData("BranchCustomer", dtTeacher);

            var dtClassTimes = QuameTia.ClassTimes.SelectAllClassTimesDT(dtClassTeacher.ClassTeacherRel_Class_Ref);
            report.RegData("SelectAllClassTimes", dtClassTimes);

            var dtBranch = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dtBranch);

            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// Unlike the other page actions, this one reads the cookie itself, because it enforces the
        /// attendance print limit before the viewer page is served.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Attendance(long ID = 0, string SessionID = "0", string BeginNo = "0", string EndNo = "0", string Canceled = "", string Language = "en", string ShowFooter = "true", string ShowPicture = "true", string FilterDebtor = "false", string ReportID = "0")
        {
            ViewBag.GetReport = "GetAttendanceReport";
            // The Language parameter sets the page language, but a non-"0" ReportID later replaces
            // it with the stored report's language.
            ViewBag.Language = Language;
            long BranchID = 0;
            long UserID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(aCookie["BranchID"]))
                {
                    BranchID = long.Parse(aCookie["BranchID"]);
                }
                if (!string.IsNullOrEmpty(aCookie["UserID"]))
                {
                    UserID = long.Parse(aCookie["UserID"]);
                }
            }
            // The user's access profile for the cookie's branch decides whether a limit applies.
            // Without an access reference, no count is checked or incremented.
            var UserBranchRel_Access_Ref = Pub_UserBranchRel.SelectPub_UserBranchRel(null, UserID, BranchID).UserBranchRel_Access_Ref;
            if (UserBranchRel_Access_Ref != null)
            {
                var pub_access = Pub_Access.SelectPub_Access(UserBranchRel_Access_Ref.Value);
                // A positive Access_AttendancePrintCount is the maximum number of views. Zero or
                // less means no limit, and the class counter is left unchanged.
                if (pub_access.Access_AttendancePrintCount>0)
                {
                    var edu_Class = Edu_Class.SelectEdu_Class(ID);
                    // With a limit of 3, stored counts 0, 1 and 2 pass and are raised to 1, 2 and
                    // 3; at count 3 the check 3 <= 3 blocks the request. The counter rises each
                    // time this page is served, not when the report data is built.
                    if (pub_access.Access_AttendancePrintCount <= edu_Class.Class_RollPrintCount)
                    {
                        // GetReport is cleared and the message goes through TempData, which keeps
                        // it for the redirected request.
                        ViewBag.GetReport = "";
                        TempData["Error"] = "تعداد دفعات نمایش لیست ثبت نام از حد مجاز بیشتر است";
                        return Redirect("/Branch/Result");
                    }
                    else
                    {
                        Edu_Class.UpdateEdu_Class_RollPrintCount(ID, (edu_Class.Class_RollPrintCount + 1));
                    }
                }
            }
            if (ReportID != "0")
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            return View("~/Views/Report.cshtml");
        }
        #endregion

    }
}
