/*
 * Builds Stimulsoft attendance and score reports for a class. The encrypted "Solmedex" cookie
 * supplies company, branch and user IDs, and the company ID picks the folder that holds the .mrt
 * template. Query-string filters select rows from the data layer, and each result is registered
 * under a fixed data source name that the template expects. After that the dictionary is
 * synchronized, a registration-to-child relation is added, and template variables are filled
 * before the viewer result is returned. Score and Transcript only render the shared Report view
 * and use ViewBag.GetReport to name the action the viewer calls for data.
 */
using QuameTia;
using RaltaNia;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Dictionary;
using Stimulsoft.Report.Export;
using Stimulsoft.Report.Mvc;
using ZarinPal;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;


namespace Solmedex.Controllers
{
    public partial class BStimulController : Controller
    {
        /// <summary>
        /// String filters use "0" (or "" for Canceled) to mean "not given". Each given value is
        /// parsed with long.Parse or int.Parse, so a non-numeric value throws instead of being
        /// ignored.
        /// </summary>
        public ActionResult GetAttendanceReport(long ID = 0, string SessionID = "0", string BeginNo = "0", string EndNo = "0", string Canceled = "", string Language = "en", string ShowFooter = "true",
            string ShowPicture = "true", string FilterDebtor = "false", string ReportID = "0")
        {
            long BranchID = 0;
            long CompanyID = 0;
            long UserID = 0;
            // With no cookie, all three IDs stay 0, so templates load from "~/Mrt/0/BStimul/..."
            // and the registration query runs with UserID 0.
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyID = long.Parse(cookie["CompanyID"]);
                }

                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                {
                    BranchID = long.Parse(cookie["BranchID"]);
                }

                if (!string.IsNullOrEmpty(cookie["UserID"]))
                {
                    UserID = long.Parse(cookie["UserID"]);
                }
            }

            StiReport report = new StiReport();
            if (ReportID == "0")
            {
                // ReportID "0" picks one of four built-in templates from ShowPicture and Language.
                // Only "fa" and "en" match a template.
                if (ShowPicture == "true" && Language == "fa")
                    report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/AttendancePic.mrt"));
                else if (ShowPicture != "true" && Language == "fa")
                    report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/Attendance.mrt"));
                else if (ShowPicture == "true" && Language == "en")
                    report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/AttendancePicEn.mrt"));
                else if (ShowPicture != "true" && Language == "en")
                    report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/AttendanceEn.mrt"));
            }
            else
            {
                // A stored report's Report_File is appended directly after the company ID, so the
                // stored value must supply its own path separator.
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));
            }
            // The template's own databases and data sources are removed so that only the tables
            // passed to RegData below feed the report; Synchronize later rebuilds the sources from
            // them.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();
            ViewBag.Language = Language;

            // A null value here is passed to the data layer in place of a filter that was left at
            // "0".
            long? SessionClassesID = null;

            int? SessionBeginNo = null, SessionEndNo = null;
            bool? IsCanceledSession = null;
            if (SessionID != "0")
            {
                SessionClassesID = long.Parse(SessionID);
            }

            if (BeginNo != "0")
            {
                SessionBeginNo = int.Parse(BeginNo);
            }

            if (EndNo != "0")
            {
                SessionEndNo = int.Parse(EndNo);
            }
            // IsCanceledSession becomes false only when Canceled is empty. Any other value, even
            // "false", leaves it null.
            if (Canceled == "")
            {
                IsCanceledSession = false;
            }

            DataTable dt1 = QuameTia.Attendance.SelectAllAttendanceDT(ID, SessionClassesID, SessionBeginNo, SessionEndNo);
            if (Language == "fa")
                dt1 = GlobalFunctions.ReverseSort(dt1);
            report.RegData("SelectAllAttendance", dt1);


            DataTable dt2 = ClassSessions.SelectAllClassSessionsDT(ID, SessionClassesID, SessionBeginNo, SessionEndNo);
            if (Language == "fa")
                dt2 = GlobalFunctions.ReverseSort(dt2);


            report.RegData("SelectAllClassSessions", dt2);

            List<Registration> Reg = QuameTia.Registration.SelectAllRegistration(1, int.MaxValue, UserID, ID, true, IsCanceledSession, false);
            if (Language == "fa")
            {
                // Persian order compares the GetPersianCharOrder bytes of Student_LName position
                // by position and returns at the first difference, e.g. [3,7] vs [3,9] gives -1
                // because 7 < 9.
                Reg.Sort(delegate (Registration r1, Registration r2)
                {
                    Byte[] r1BO = GlobalFunctions.GetPersianCharOrder(r1.Student_LName);
                    Byte[] r2BO = GlobalFunctions.GetPersianCharOrder(r2.Student_LName);
                    int r = 0;
                    for (int i = 0; i < Math.Min(r1BO.Length, r2BO.Length); i++)
                    {
                        if (r1BO[i] > r2BO[i])
                        {
                            r = 1;
                            break;
                        }
                        else if (r1BO[i] < r2BO[i])
                        {
                            r = -1;
                            break;
                        }
                    }
                    return r;
                });
            }
            else
            {
                // English order compares the raw Encoding.Default bytes of Student_LLName, which
                // is case-sensitive: "Zed" sorts before "adam" because 'Z' (90) is below 'a' (97).
                Reg.Sort(delegate (Registration r1, Registration r2)
                {
                    Byte[] r1BO = Encoding.Default.GetBytes(r1.Student_LLName);
                    Byte[] r2BO = Encoding.Default.GetBytes(r2.Student_LLName);
                    int r = 0;
                    for (int i = 0; i < Math.Min(r1BO.Length, r2BO.Length); i++)
                    {
                        if (r1BO[i] > r2BO[i])
                        {
                            r = 1;
                            break;
                        }
                        else if (r1BO[i] < r2BO[i])
                        {
                            r = -1;
                            break;
                        }
                    }
                    return r;
                });
            }

            DataTable dt3 = GlobalFunctions.ConvertToDataTable(Reg, "SelectAllRegistration");
            // Registration_Pony is true when the remaining balance is zero or negative, i.e.
            // nothing is owed.
            dt3.Columns.Add("Registration_Pony", Type.GetType("System.Boolean"));
            for (int i = 0; i < dt3.Rows.Count; i++)
            {
                decimal rem = Convert.ToDecimal(dt3.Rows[i]["Registration_Remain"]);
                dt3.Rows[i]["Registration_Pony"] = (rem <= 0);

                // When FilterDebtor is "true", rows with a positive balance are removed in place,
                // and i-- re-checks the row that slid into slot i. With balances [0, 50, 0], row 1
                // is removed, i goes back to 0 and then advances to 1, which is the former row 2.
                if (FilterDebtor == "true" && rem > 0)
                {
                    dt3.Rows.RemoveAt(i);
                    i--;
                }
            }

            report.RegData("SelectAllRegistration", dt3);

            DataTable dt4 = ClassTimes.SelectAllClassTimesDT(ID);

            report.RegData("SelectAllClassTimes", dt4);

            DataTable dt6 = Classes.SelectClassesDT(ID);

            // If the filters leave exactly one session, that session's ID is used even when
            // SessionID was "0", so a single-session range also gets the teacher override below.
            if (dt2.Rows.Count == 1)
            {
                SessionClassesID = Convert.ToInt64(dt2.Rows[0]["ClassSessions_ID"]);
            }
            if (SessionClassesID != null)
            {
                var ListSessionTeachers = ClassSessionTeachers.SelectAllClassSessionTeachers((long)SessionClassesID, null);
                if (ListSessionTeachers.Count > 0)
                {
                    // Only the first teacher of the session is used, and it overwrites the teacher
                    // columns of the first class row only.
                    var ST = ListSessionTeachers.First();
                    if (dt6.Rows.Count > 0)
                    {
                        dt6.Rows[0]["Teacher_ID"] = ST.ClassSessionTeacherRel_Teacher_Ref;
                        dt6.Rows[0]["Teacher_FName"] = ST.Customer_FName;
                        dt6.Rows[0]["Teacher_LName"] = ST.Customer_LName;
                        dt6.Rows[0]["Teacher_LFName"] = ST.Customer_LFName;
                        dt6.Rows[0]["Teacher_LLName"] = ST.Customer_LLName;
                        dt6.Rows[0]["Teacher_NCode"] = ST.Customer_NCode;
                        dt6.Rows[0]["Teacher_Picture"] = ST.Customer_Picture;
                    }
                }
            }

            // Every class row gets the same joined list of all class times. For example, two times
            // give "<day> 08:00تا10:00 - <day> 14:00تا16:00", and the English column uses "-"
            // between begin and end.
            dt6.Columns.Add("Class_Times", Type.GetType("System.String"));
            dt6.Columns.Add("Class_TimesEn", Type.GetType("System.String"));
            foreach (DataRow item in dt6.Rows)
            {
                String tmp = "";
                String tmpEN = "";
                foreach (DataRow ClassTime in dt4.Rows)
                {
                    tmp = tmp + GlobalFunctions.GetDayOfWeek(ClassTime["ClassTime_Day"]) + " " + ClassTime["ClassTime_BeginTime"] + "تا" + ClassTime["ClassTime_EndTime"] + " - ";
                    tmpEN = tmpEN + GlobalFunctions.GetDayOfWeekEn(ClassTime["ClassTime_Day"]) + " " + ClassTime["ClassTime_BeginTime"] + "-" + ClassTime["ClassTime_EndTime"] + " - ";
                }
                // Trim drops the " - " left after the last entry, along with any leading or
                // trailing hyphens and spaces.
                item["Class_Times"] = tmp.Trim('-', ' ');
                item["Class_TimesEn"] = tmpEN.Trim('-', ' ');
            }


            report.RegData("SelectClasses", dt6);

            DataTable dt7 = Pub_Branch.SelectPub_BranchDT(BranchID);

            report.RegData("SelectPub_Branch", dt7);


            // Synchronize must run before the DataSources lookups below, because those lookups
            // find sources by the names given to RegData.
            report.Dictionary.Synchronize();

            // The relation links each SelectAllRegistration row (Registration_ID) to its
            // SelectAllAttendance rows (Attendance_Registration_Ref), so the template can show one
            // student's attendance under that student.
            StiDataRelation rel1 = new StiDataRelation("AttendanceRelation", "RegistrationAttendance", "RegistrationAttendance", report.Dictionary.DataSources["SelectAllRegistration"],
   report.Dictionary.DataSources["SelectAllAttendance"],
   new string[] { "Registration_ID" },
   new string[] { "Attendance_Registration_Ref" });

            // The relation is registered, added to Relations, and the dictionary is synchronized
            // again before variables are set.
            report.Dictionary.RegRelation(rel1, false);
            report.Dictionary.Relations.Add(rel1);
            report.Dictionary.Synchronize();

            ((StiExpression)report.Dictionary.Variables["RootUrl"]).Value = Request.Url.ToString().Replace(Request.RawUrl, "");
            ((StiExpression)report.Dictionary.Variables["SessionCount"]).Value = dt2.Rows.Count.ToString();
            ((StiExpression)report.Dictionary.Variables["ShowFooter"]).Value = ShowFooter;
            // Sessions shows the single session ID, or else the range text: BeginNo 3 and EndNo 7
            // give "3 - 7", and the defaults give "0 - 0".
            if (SessionID != "0")
                ((StiExpression)report.Dictionary.Variables["Sessions"]).Value = SessionID;
            else
                ((StiExpression)report.Dictionary.Variables["Sessions"]).Value = BeginNo + " - " + EndNo;

            return StiMvcViewer.GetReportResult(report);
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Score(string ExamID = "0", string ClassID = "0", string Language = "en", string ShowFooter = "true", string EmptyReport = "true", string ReportID = "0")
        {
            ViewBag.GetReport = "GetScoreReport";
            ViewBag.Language = Language;
            if (ReportID != "0")
            {
                // A stored report's Report_Language replaces the Language parameter for the view.
                ViewBag.Language = Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            }
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Same flow as the attendance report. ExamID and ClassID go through long.Parse, so the "0"
        /// defaults query with ID 0 and a non-numeric value throws.
        /// </summary>
        public ActionResult GetScoreReport(string ExamID = "0", string ClassID = "0", string Language = "en", string ShowFooter = "true", string EmptyReport = "true", string ReportID = "0")
        {
            long BranchID = 0;
            long CompanyID = 0;
            long UserID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyID = long.Parse(cookie["CompanyID"]);
                }

                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                {
                    BranchID = long.Parse(cookie["BranchID"]);
                }

                if (!string.IsNullOrEmpty(cookie["UserID"]))
                {
                    UserID = long.Parse(cookie["UserID"]);
                }
            }


            StiReport report = new StiReport();
            if (ReportID == "0")
            {
                if (Language == "fa")
                {
                    report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/Score.mrt"));
                }
                else
                {
                    report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/ScoreEn.mrt"));
                }
            }
            else
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));
            }
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();
            ViewBag.Language = Language;

            DataTable ScoreDS = Edu_Score.SelectAllEdu_ScoreDT(long.Parse(ExamID), null, null, long.Parse(ClassID), null, null, null);
            ScoreDS.DefaultView.Sort = "Score_ExamScore_Ref";
            ScoreDS = ScoreDS.DefaultView.Table;
            if (Language == "fa")
                ScoreDS = GlobalFunctions.ReverseSort(ScoreDS);
            report.RegData("SelectAllEdu_Score", ScoreDS);

            DataTable ExamScoreDS = Edu_ExamScore.SelectAllEdu_ExamScoreDT(long.Parse(ExamID));
            ExamScoreDS.DefaultView.Sort = "ExamScore_ID";
            ExamScoreDS = ExamScoreDS.DefaultView.Table;
            if (Language == "fa")
                ExamScoreDS = GlobalFunctions.ReverseSort(ExamScoreDS);
            report.RegData("SelectAllEdu_ExamScore", ExamScoreDS);

            DataTable RegistrationDS = QuameTia.Registration.SelectAllRegistrationDT(1, int.MaxValue, UserID, long.Parse(ClassID), true, false, false);
            report.RegData("SelectAllRegistration", RegistrationDS);

            DataTable ClassesDS = Classes.SelectClassesDT(long.Parse(ClassID));
            report.RegData("SelectClasses", ClassesDS);

            DataTable Edu_ExamDS = Edu_Exam.SelectEdu_ExamDT(long.Parse(ExamID));
            report.RegData("SelectEdu_Exam", Edu_ExamDS);

            // Class times for every class row are merged into one table named
            // "SelectAllClassTimes"; the first Merge into the empty table also copies the schema.
            DataTable dt4 = new DataTable("SelectAllClassTimes");
            foreach (DataRow item in ClassesDS.Rows)
            {
                dt4.Merge(ClassTimes.SelectAllClassTimesDT(Convert.ToInt64(item["Class_ID"])));
            }

            report.RegData("SelectAllClassTimes", dt4);

            // The branch comes from each class's Class_Branch_Ref rather than from the cookie's
            // BranchID, and all rows are merged under "SelectPub_Branch".
            DataTable dt5 = new DataTable("SelectPub_Branch");
            foreach (DataRow item in ClassesDS.Rows)
            {
                dt5.Merge(Pub_Branch.SelectPub_BranchDT(Convert.ToInt64(item["Class_Branch_Ref"])));
            }

            report.RegData("SelectPub_Branch", dt5);

            report.Dictionary.Synchronize();

            // Registration_ID links each registration to its Edu_Score rows through
            // Score_Registration_Ref, so the template can group scores per student.
            StiDataRelation rel1 = new StiDataRelation("ScoreRelation", "RegistrationScore", "RegistrationScore", report.Dictionary.DataSources["SelectAllRegistration"],
   report.Dictionary.DataSources["SelectAllEdu_Score"],
   new string[] { "Registration_ID" },
   new string[] { "Score_Registration_Ref" });

            report.Dictionary.RegRelation(rel1, false);

            report.Dictionary.Relations.Add(rel1);
            // After the second Synchronize, ExamScoreCount is set to the number of exam-score rows
            // and ShowNothing is set to the EmptyReport string.
            report.Dictionary.Synchronize();
            ((StiExpression)report.Dictionary.Variables["RootUrl"]).Value = Request.Url.ToString().Replace(Request.RawUrl, "");
            ((StiExpression)report.Dictionary.Variables["ExamScoreCount"]).Value = ExamScoreDS.Rows.Count.ToString();
            ((StiExpression)report.Dictionary.Variables["ShowFooter"]).Value = ShowFooter;
            ((StiExpression)report.Dictionary.Variables["ShowNothing"]).Value = EmptyReport;


            return StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// Only Language and ReportID are read here. The view receives GetTranscriptReport as its
        /// data action.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Transcript(string ExamID = "0", string DepartmentID = "0", string TermID = "0", string ClassTypeID = "0", string CourseGroupID = "0", string CourseID = "0", string ClassID = "0",
            string TeacherID = "0", string StudentID = "0", string Language = "fa", string ReportID = "0")
        {
            ViewBag.GetReport = "GetTranscriptReport";
            ViewBag.Language = Language;
            if (ReportID != "0")
            {
                ViewBag.Language = Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            }

            return View("~/Views/Report.cshtml");
        }



    }
}
