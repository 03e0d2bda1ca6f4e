/*
 * Serves branch-level Stimulsoft reports for registrations, waiting lists, free exams, class
 * sessions and attendance. Each report has a page action for the Branch role, which stores the
 * name of its data action in ViewBag.GetReport and renders the shared Report view. The data
 * actions repeat one sequence. They read the company and branch from the encrypted site cookie,
 * load the company's .mrt template and drop its stored data sources. They then map each posted
 * viewer field to a nullable filter, where a sentinel such as "0", "" or "All" means no filter,
 * and fetch all matching rows as one DataTable. That table and the branch details are registered
 * and synchronized, and the RootUrl variable is set before the report is returned.
 */
#region Using
using ClosedXML.Excel;
using QuameTia;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Mvc;
using System.ServiceModel;
using BotDetect.Web.Mvc;
using ZarinPal;
using RaltaNia;
using ClosedXML.Excel;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Mvc;
using Stimulsoft.Report.Dictionary;
#endregion


namespace Solmedex.Controllers
{
    public partial class BRStimulController : Controller
    {
        /// <summary>
        /// Registration list report: converts about twenty posted filters into arguments for
        /// SelectAllRegistrationReportDT and binds the result, together with the branch row, to
        /// RegistrationList.mrt.
        /// </summary>
        public ActionResult GetRegistrationListReport()
        {
            #region Vars

            // Both ids stay 0 when the cookie or one of its entries is missing; a non-numeric
            // entry makes long.Parse throw.
            long CompanyID = 0;
            long BranchID = 0;

            #endregion

            #region Init
  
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
            }
            var formValues = StiMvcViewer.GetFormValues();
            StiReport report = new StiReport();
            // The template is found under the company's own folder, so a missing company id loads
            // from the "0" folder.
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/RegistrationList.mrt"));

            // Removing the template's saved connections and sources leaves only the tables
            // registered below with RegData.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();
            #endregion

            #region Variables
            // For id filters "0" means no filter and becomes null; anything else must parse as a
            // long or the request throws.
            long? p_Class_Department_Ref = null;
            if (formValues["Class_Department_Ref"] != "0")
            {
                p_Class_Department_Ref = long.Parse(formValues["Class_Department_Ref"]);
            }
            string p_Class_Term_Ref = null;
            // Here the term filter counts both "" and "0" as no filter and, unlike the ids, is
            // passed on as text.
            if (formValues["Class_Term_Ref"] != "" && formValues["Class_Term_Ref"] != "0")
            {
                p_Class_Term_Ref = formValues["Class_Term_Ref"];
            }

            long? p_Course_CourseGroup_Ref = null;
            if (formValues["Course_CourseGroup_Ref"] != "0")
            {
                p_Course_CourseGroup_Ref = long.Parse(formValues["Course_CourseGroup_Ref"]);
            }

            long? p_Class_Course_Ref = null;
            if (formValues["Class_Course_Ref"] != "0")
            {
                p_Class_Course_Ref = long.Parse(formValues["Class_Course_Ref"]);
            }

            long? p_Registration_Class_Ref = null;
            if (formValues["Registration_Class_Ref"] != "0")
            {
                p_Registration_Class_Ref = long.Parse(formValues["Registration_Class_Ref"]);
            }

            long? p_Class_ClassType_Ref = null;
            if (formValues["Class_ClassType_Ref"] != "0")
            {
                p_Class_ClassType_Ref = long.Parse(formValues["Class_ClassType_Ref"]);
            }

            long? p_Registration_Student_Ref = null;
            if (formValues["Registration_Student_Ref"] != "0")
            {
                p_Registration_Student_Ref = long.Parse(formValues["Registration_Student_Ref"]);
            }

            long? p_Class_Teacher_Ref = null;
            if (formValues["Class_Teacher_Ref"] != "0")
            {
                p_Class_Teacher_Ref = long.Parse(formValues["Class_Teacher_Ref"]);
            }

            int? p_Class_Sex = null;
            if (formValues["Class_Sex"] != "0")
            {
                p_Class_Sex = int.Parse(formValues["Class_Sex"]);
            }

            // byte.Parse accepts only 0 to 255; larger values throw OverflowException.
            byte? p_Customer_Sex = null;
            if (formValues["Customer_Sex"] != "0")
            {
                p_Customer_Sex = byte.Parse(formValues["Customer_Sex"]);
            }

            // Start bounds are converted as plain dates, while end bounds are converted with extra
            // time-of-day arguments, so the two ends of each range are built differently.
            DateTime? p_Registration_RegDateFrom = null;
            if (formValues["Registration_RegDateFrom"] != "")
            {
                p_Registration_RegDateFrom = QuameTia.GlobalFunctions.ConvertPersianDate(formValues["Registration_RegDateFrom"]);
            }

            DateTime? p_Registration_RegDateTo = null;
            if (formValues["Registration_RegDateTo"] != "")
            {
                p_Registration_RegDateTo = QuameTia.GlobalFunctions.ConvertPersianDateTime(formValues["Registration_RegDateTo"], 23, 59, 59, 996);
            }

            // Tri-state flags: the sentinel leaves null, "true" gives true, and any other text
            // gives false because the comparison is exact.
            bool? p_Registration_Canceled = null;
            if (formValues["Registration_Canceled"] != "0")
            {
                p_Registration_Canceled = (formValues["Registration_Canceled"] == "true");
            }

            bool? p_Registration_Suspended = null;
            if (formValues["Registration_Suspended"] != "0")
            {
                p_Registration_Suspended = (formValues["Registration_Suspended"] == "true");
            }

            bool? p_Customer_Active = null;
            if (formValues["Customer_Active"] != "0")
            {
                p_Customer_Active = (formValues["Customer_Active"] == "true");
            }

            // The top-score flag treats the empty string, not "0", as no filter, so a posted "0"
            // becomes false.
            bool? p_Registration_TopScore = null;
            if (formValues["Registration_TopScore"] != "")
            {
                p_Registration_TopScore = (formValues["Registration_TopScore"] == "true");
            }

            long? p_CustomerTagRel_Tag_Ref = null;
            if (formValues["CustomerTagRel_Tag_Ref"] != "0")
            {
                p_CustomerTagRel_Tag_Ref = long.Parse(formValues["CustomerTagRel_Tag_Ref"]);
            }

            long? p_CustomerBranchRel_MarketingType_Ref = null;
            if (formValues["CustomerBranchRel_MarketingType_Ref"] != "0")
            {
                p_CustomerBranchRel_MarketingType_Ref = long.Parse(formValues["CustomerBranchRel_MarketingType_Ref"]);
            }

            bool? p_Registration_FromWeb = null;
            if (formValues["Registration_FromWeb"] != "0")
            {
                p_Registration_FromWeb = (formValues["Registration_FromWeb"] == "true");
            }

            long? p_Registration_User_Ref = null;
            if (formValues["Registration_User_Ref"] != "0")
            {
                p_Registration_User_Ref = long.Parse(formValues["Registration_User_Ref"]);
            }
            #endregion

            #region Data Source Registration
            // Page 1 with page size Int32.MaxValue fetches every matching row at once; the
            // arguments are positional, so their order must match the method's parameter list.
            DataTable dtSource_Registration = QuameTia.Registration.SelectAllRegistrationReportDT(
                1,
                Int32.MaxValue,
                CompanyID,
                BranchID,
                p_Class_Department_Ref,
                p_Class_Term_Ref,
                p_Course_CourseGroup_Ref,
                p_Class_Course_Ref,
                p_Registration_Class_Ref,
                p_Class_ClassType_Ref,
                p_Registration_Student_Ref,
                p_Class_Teacher_Ref,
                p_Class_Sex,
                p_Registration_RegDateFrom,
                p_Registration_RegDateTo,
                p_Registration_Canceled,
                p_Registration_Suspended,
                p_Customer_Active,
                p_Registration_TopScore,
                p_CustomerTagRel_Tag_Ref,
                p_CustomerBranchRel_MarketingType_Ref,
                p_Registration_FromWeb,
                byte.Parse(formValues["Registration_Status"]),
                p_Customer_Sex,
                p_Registration_User_Ref
                );
            // The name must match the data source name the template's bands use.
            report.RegData("SelectAllRegistrationReport", dtSource_Registration);
            #endregion
            #region Data Source Pub_Branch
            DataTable dtSource_Pub_Branch = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dtSource_Pub_Branch);
            #endregion
            // Synchronize builds the dictionary's data sources from the registered tables so the
            // template can bind to them.
            report.Dictionary.Synchronize();
            ((StiExpression)report.Dictionary.Variables["RootUrl"]).Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }
        /// <summary>
        /// Page action for the waiting-list report; the data is produced by GetWaitingListReport,
        /// named in ViewBag.GetReport.
        /// </summary>
        [AuthorizeAttribute(Roles = "Branch")]
        public ActionResult WaitingList(
            string WaitingList_Department_Ref = "0",
            string WaitingList_Term_Ref = "0",
            string Course_CourseGroup_Ref = "0",
            string WaitingList_Course_Ref = "0",
            string WaitingList_ClassType_Ref = "0",
            string WaitingList_Student_Ref = "0",
            string WaitingList_RegDateFrom = "",
            string WaitingList_RegDateTo = "",
            string WaitingList_Registered = "0"
            )
        {
            ViewBag.GetReport = "GetWaitingListReport";
            return View("~/Views/Report.cshtml");
        }
        /// <summary>
        /// Waiting-list report: maps posted filters to SelectAllWaitingListReportDT arguments and
        /// binds the result and branch details to WaitingList.mrt.
        /// </summary>
        public ActionResult GetWaitingListReport()
        {
            #region Vars

            long CompanyID = 0;
            long BranchID = 0;

            #endregion

            #region Init

            // Same cookie handling as the registration list: ids default to 0 and a non-numeric
            // entry throws.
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
            }
            var formValues = StiMvcViewer.GetFormValues();
            StiReport report = new StiReport();
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/WaitingList.mrt"));

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();
            #endregion

            #region Variables
            long? p_WaitingList_Department_Ref = null;
            if (formValues["WaitingList_Department_Ref"] != "0")
            {
                p_WaitingList_Department_Ref = long.Parse(formValues["WaitingList_Department_Ref"]);
            }

            // Unlike the registration list, the term filter here is numeric, and only "0" means no
            // filter.
            long? p_WaitingList_Term_Ref = null;
            if (formValues["WaitingList_Term_Ref"] != "0")
            {
                p_WaitingList_Term_Ref = long.Parse(formValues["WaitingList_Term_Ref"]);
            }

            long? p_Course_CourseGroup_Ref = null;
            if (formValues["Course_CourseGroup_Ref"] != "0")
            {
                p_Course_CourseGroup_Ref = long.Parse(formValues["Course_CourseGroup_Ref"]);
            }

            long? p_WaitingList_Course_Ref = null;
            if (formValues["WaitingList_Course_Ref"] != "0")
            {
                p_WaitingList_Course_Ref = long.Parse(formValues["WaitingList_Course_Ref"]);
            }

            long? p_WaitingList_ClassType_Ref = null;
            if (formValues["WaitingList_ClassType_Ref"] != "0")
            {
                p_WaitingList_ClassType_Ref = long.Parse(formValues["WaitingList_ClassType_Ref"]);
            }

            long? p_WaitingList_Student_Ref = null;
            if (formValues["WaitingList_Student_Ref"] != "0")
            {
                p_WaitingList_Student_Ref = long.Parse(formValues["WaitingList_Student_Ref"]);
            }

            long? p_CustomerBranchRel_Reagent_Ref = null;
            if (formValues["CustomerBranchRel_Reagent_Ref"] != "0")
            {
                p_CustomerBranchRel_Reagent_Ref = long.Parse(formValues["CustomerBranchRel_Reagent_Ref"]);
            }

            long? p_CustomerBranchRel_Visitor_Ref = null;
            if (formValues["CustomerBranchRel_Visitor_Ref"] != "0")
            {
                p_CustomerBranchRel_Visitor_Ref = long.Parse(formValues["CustomerBranchRel_Visitor_Ref"]);
            }

            // Referral uses the empty string as no filter, so a posted "0" becomes the byte 0
            // rather than null.
            byte? p_WaitingList_Referral = null;
            if (formValues["WaitingList_Referral"] != "")
            {
                p_WaitingList_Referral = byte.Parse(formValues["WaitingList_Referral"]);
            }

            long? p_CustomerBranchRel_MarketingType_Ref = null;
            if (formValues["CustomerBranchRel_MarketingType_Ref"] != "0")
            {
                p_CustomerBranchRel_MarketingType_Ref = long.Parse(formValues["CustomerBranchRel_MarketingType_Ref"]);
            }

            // The waiting list filters on two separate date ranges, RegDate and Date, each with
            // its own from/to pair.
            DateTime? p_WaitingList_RegDateFrom = null;
            if (formValues["WaitingList_RegDateFrom"] != "")
            {
                p_WaitingList_RegDateFrom = QuameTia.GlobalFunctions.ConvertPersianDate(formValues["WaitingList_RegDateFrom"]);
            }

            DateTime? p_WaitingList_RegDateTo = null;
            if (formValues["WaitingList_RegDateTo"] != "")
            {
                p_WaitingList_RegDateTo = QuameTia.GlobalFunctions.ConvertPersianDateTime(formValues["WaitingList_RegDateTo"], 23, 59, 59, 996);
            }

            DateTime? p_WaitingList_DateFrom = null;
            if (formValues["WaitingList_DateFrom"] != "")
            {
                p_WaitingList_DateFrom = QuameTia.GlobalFunctions.ConvertPersianDate(formValues["WaitingList_DateFrom"]);
            }

            DateTime? p_WaitingList_DateTo = null;
            if (formValues["WaitingList_DateTo"] != "")
            {
                p_WaitingList_DateTo = QuameTia.GlobalFunctions.ConvertPersianDateTime(formValues["WaitingList_DateTo"], 23, 59, 59, 996);
            }

            // "0" leaves the registered flag null; only the exact text "true" gives true.
            bool? p_WaitingList_Registered = null;
            if (formValues["WaitingList_Registered"] != "0")
            {
                p_WaitingList_Registered = (formValues["WaitingList_Registered"] == "true");
            }
            #endregion

            #region Data Source WaitingList
            // Returns all rows in one page, since the page size is Int32.MaxValue.
            DataTable dtSource_WaitingList = QuameTia.WaitingList.SelectAllWaitingListReportDT(
                1,
                Int32.MaxValue,
                CompanyID,
                BranchID,
                p_WaitingList_Department_Ref,
                p_WaitingList_Term_Ref,
                p_Course_CourseGroup_Ref,
                p_WaitingList_Course_Ref,
                p_WaitingList_ClassType_Ref,
                p_WaitingList_Student_Ref,
                p_CustomerBranchRel_Reagent_Ref,
                p_CustomerBranchRel_Visitor_Ref,
                p_WaitingList_Referral,
                p_CustomerBranchRel_MarketingType_Ref,
                p_WaitingList_RegDateFrom,
                p_WaitingList_RegDateTo,
                p_WaitingList_DateFrom,
                p_WaitingList_DateTo,
                p_WaitingList_Registered
                );
            // The DataTable is registered under the name the template expects; no in-memory
            // reshaping happens for this report.
            report.RegData("SelectAllWaitingListReport", dtSource_WaitingList);
            #endregion
            #region Data Source Pub_Branch
            DataTable dtSource_Pub_Branch = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dtSource_Pub_Branch);
            #endregion
            // RootUrl is the request URL with the raw path and query removed, leaving the scheme,
            // host and port for the template to use.
            report.Dictionary.Synchronize();
            ((StiExpression)report.Dictionary.Variables["RootUrl"]).Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }
        /// <summary>
        /// Page action for the free-exam report; the data comes from GetFreeExamReport.
        /// </summary>
        [AuthorizeAttribute(Roles = "Branch")]
        public ActionResult FreeExam(
            string FreeExam_Department_Ref = "0",
            string FreeExam_Term_Ref = "0",
            string FreeExam_Exam_Ref = "0",
            string FreeExamDtl_Customer_Ref = "0",
            string CustomerBranchRel_Reagent_Ref = "0",
            string CustomerBranchRel_Visitor_Ref = "0",
            string FreeExamDtl_Supervisor_Ref = "0",
            string FreeExamDtl_Referral = "",
            string CustomerBranchRel_MarketingType_Ref = "0",
            string FreeExam_DateFrom = "",
            string FreeExam_DateTo = "",
            string FreeExamDtl_Assessment = "0",
            string FreeExamDtl_DateFrom = "",
            string FreeExamDtl_DateTo = ""
            )
        {
            ViewBag.GetReport = "GetFreeExamReport";
            return View("~/Views/Report.cshtml");
        }
        /// <summary>
        /// Free-exam report: maps posted filters to SelectAllFreeExamDetailsReportDT arguments and
        /// binds the rows and branch details to FreeExam.mrt.
        /// </summary>
        public ActionResult GetFreeExamReport()
        {
            #region Vars

            long CompanyID = 0;
            long BranchID = 0;

            #endregion

            #region Init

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
            }
            var formValues = StiMvcViewer.GetFormValues();
            StiReport report = new StiReport();
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/FreeExam.mrt"));

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();
            #endregion

            #region Variables
            // Ids use "0" as no filter; any other value must parse as a long.
            long? p_FreeExam_Department_Ref = null;
            if (formValues["FreeExam_Department_Ref"] != "0")
            {
                p_FreeExam_Department_Ref = long.Parse(formValues["FreeExam_Department_Ref"]);
            }

            long? p_FreeExam_Term_Ref = null;
            if (formValues["FreeExam_Term_Ref"] != "0")
            {
                p_FreeExam_Term_Ref = long.Parse(formValues["FreeExam_Term_Ref"]);
            }

            long? p_FreeExam_Exam_Ref = null;
            if (formValues["FreeExam_Exam_Ref"] != "0")
            {
                p_FreeExam_Exam_Ref = long.Parse(formValues["FreeExam_Exam_Ref"]);
            }

            long? p_FreeExamDtl_Customer_Ref = null;
            if (formValues["FreeExamDtl_Customer_Ref"] != "0")
            {
                p_FreeExamDtl_Customer_Ref = long.Parse(formValues["FreeExamDtl_Customer_Ref"]);
            }

            long? p_CustomerBranchRel_Reagent_Ref = null;
            if (formValues["CustomerBranchRel_Reagent_Ref"] != "0")
            {
                p_CustomerBranchRel_Reagent_Ref = long.Parse(formValues["CustomerBranchRel_Reagent_Ref"]);
            }

            long? p_CustomerBranchRel_Visitor_Ref = null;
            if (formValues["CustomerBranchRel_Visitor_Ref"] != "0")
            {
                p_CustomerBranchRel_Visitor_Ref = long.Parse(formValues["CustomerBranchRel_Visitor_Ref"]);
            }

            long? p_FreeExamDtl_Supervisor_Ref = null;
            if (formValues["FreeExamDtl_Supervisor_Ref"] != "0")
            {
                p_FreeExamDtl_Supervisor_Ref = long.Parse(formValues["FreeExamDtl_Supervisor_Ref"]);
            }

            // Referral treats "" as no filter and otherwise must parse as a byte from 0 to 255.
            byte? p_FreeExamDtl_Referral = null;
            if (formValues["FreeExamDtl_Referral"] != "")
            {
                p_FreeExamDtl_Referral = byte.Parse(formValues["FreeExamDtl_Referral"]);
            }

            long? p_CustomerBranchRel_MarketingType_Ref = null;
            if (formValues["CustomerBranchRel_MarketingType_Ref"] != "0")
            {
                p_CustomerBranchRel_MarketingType_Ref = long.Parse(formValues["CustomerBranchRel_MarketingType_Ref"]);
            }

            // FreeExam_* dates bound the exam, and FreeExamDtl_* dates further down bound the
            // detail rows; both end bounds use the time-of-day conversion.
            DateTime? p_FreeExam_DateFrom = null;
            if (formValues["FreeExam_DateFrom"] != "")
            {
                p_FreeExam_DateFrom = QuameTia.GlobalFunctions.ConvertPersianDate(formValues["FreeExam_DateFrom"]);
            }

            DateTime? p_FreeExam_DateTo = null;
            if (formValues["FreeExam_DateTo"] != "")
            {
                p_FreeExam_DateTo = QuameTia.GlobalFunctions.ConvertPersianDateTime(formValues["FreeExam_DateTo"], 23, 59, 59, 996);
            }

            // Assessment: "0" leaves null, "true" gives true, and any other value gives false.
            bool? p_FreeExamDtl_Assessment = null;
            if (formValues["FreeExamDtl_Assessment"] != "0")
            {
                p_FreeExamDtl_Assessment = (formValues["FreeExamDtl_Assessment"] == "true");
            }

            DateTime? p_FreeExamDtl_DateFrom = null;
            if (formValues["FreeExamDtl_DateFrom"] != "")
            {
                p_FreeExamDtl_DateFrom = QuameTia.GlobalFunctions.ConvertPersianDate(formValues["FreeExamDtl_DateFrom"]);
            }

            DateTime? p_FreeExamDtl_DateTo = null;
            if (formValues["FreeExamDtl_DateTo"] != "")
            {
                p_FreeExamDtl_DateTo = QuameTia.GlobalFunctions.ConvertPersianDateTime(formValues["FreeExamDtl_DateTo"], 23, 59, 59, 996);
            }
            #endregion

            #region Data Source FreeExamDetails
            // The two trailing arguments are always passed as null, so those filters are never
            // applied from this report.
            DataTable dtSource_FreeExamDetails = QuameTia.FreeExamDetails.SelectAllFreeExamDetailsReportDT(
                1,
                Int32.MaxValue,
                CompanyID,
                BranchID,
                p_FreeExam_Department_Ref,
                p_FreeExam_Term_Ref,
                p_FreeExam_Exam_Ref,
                p_FreeExamDtl_Customer_Ref,
                p_CustomerBranchRel_Reagent_Ref,
                p_CustomerBranchRel_Visitor_Ref,
                p_FreeExamDtl_Supervisor_Ref,
                p_FreeExamDtl_Referral,
                p_CustomerBranchRel_MarketingType_Ref,
                p_FreeExam_DateFrom,
                p_FreeExam_DateTo,
                p_FreeExamDtl_Assessment,
                p_FreeExamDtl_DateFrom,
                p_FreeExamDtl_DateTo,
                null,
                null
                );
            // Registered under the data source name that FreeExam.mrt binds to.
            report.RegData("SelectAllFreeExamDetailsReport", dtSource_FreeExamDetails);
            #endregion
            #region Data Source Pub_Branch
            DataTable dtSource_Pub_Branch = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dtSource_Pub_Branch);
            #endregion
            // Synchronize runs after both tables are registered so the dictionary has both, and
            // before RootUrl is set.
            report.Dictionary.Synchronize();
            ((StiExpression)report.Dictionary.Variables["RootUrl"]).Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }
        /// <summary>
        /// Page action for the class-session report; its status and delay defaults use "All"
        /// instead of "0".
        /// </summary>
        [AuthorizeAttribute(Roles = "Branch")]
        public ActionResult ClassSession(
            string Class_Department_Ref = "0",
            string Class_Term_Ref = "0",
            string Course_CourseGroup_Ref = "0",
            string Class_Course_Ref = "0",
            string ClassSessions_Class_Ref = "0",
            string Class_ClassType_Ref = "0",
            string Class_Teacher_Ref = "0",
            string ClassSessions_Room_Ref = "0",
            string ClassSessions_Status = "All",
            string ClassSessions_DateFrom = "",
            string ClassSessions_DateTo = "",
            string ClassSessions_BeginTime = "",
            string ClassSessions_EndTime = "",
            string ClassSessions_HasDelay = "All"
            )
        {
            ViewBag.GetReport = "GetClassSessionReport";
            return View("~/Views/Report.cshtml");
        }
        /// <summary>
        /// Class-session report: maps posted filters to SelectAllClassSessionsReportDT arguments
        /// and binds the rows and branch details to ClassSession.mrt.
        /// </summary>
        public ActionResult GetClassSessionReport()
        {
            #region Vars

            long CompanyID = 0;
            long BranchID = 0;

            #endregion

            #region Init

            // Cookie handling as in the other reports: ids default to 0 and a non-numeric entry
            // throws.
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
            }
            var formValues = StiMvcViewer.GetFormValues();
            StiReport report = new StiReport();
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/ClassSession.mrt"));

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();
            #endregion

            #region Variables
            long? p_Class_Department_Ref = null;
            if (formValues["Class_Department_Ref"] != "0")
            {
                p_Class_Department_Ref = long.Parse(formValues["Class_Department_Ref"]);
            }

            // The term is numeric here, with "0" as no filter.
            long? p_Class_Term_Ref = null;
            if (formValues["Class_Term_Ref"] != "0")
            {
                p_Class_Term_Ref = long.Parse(formValues["Class_Term_Ref"]);
            }

            long? p_Course_CourseGroup_Ref = null;
            if (formValues["Course_CourseGroup_Ref"] != "0")
            {
                p_Course_CourseGroup_Ref = long.Parse(formValues["Course_CourseGroup_Ref"]);
            }

            long? p_Class_Course_Ref = null;
            if (formValues["Class_Course_Ref"] != "0")
            {
                p_Class_Course_Ref = long.Parse(formValues["Class_Course_Ref"]);
            }

            long? p_ClassSessions_Class_Ref = null;
            if (formValues["ClassSessions_Class_Ref"] != "0")
            {
                p_ClassSessions_Class_Ref = long.Parse(formValues["ClassSessions_Class_Ref"]);
            }

            long? p_Class_ClassType_Ref = null;
            if (formValues["Class_ClassType_Ref"] != "0")
            {
                p_Class_ClassType_Ref = long.Parse(formValues["Class_ClassType_Ref"]);
            }

            long? p_Class_Teacher_Ref = null;
            if (formValues["Class_Teacher_Ref"] != "0")
            {
                p_Class_Teacher_Ref = long.Parse(formValues["Class_Teacher_Ref"]);
            }

            long? p_ClassSessions_Room_Ref = null;
            if (formValues["ClassSessions_Room_Ref"] != "0")
            {
                p_ClassSessions_Room_Ref = long.Parse(formValues["ClassSessions_Room_Ref"]);
            }

            // Status uses "All" as its no-filter sentinel; any other value must parse as an int,
            // so a posted "0" filters on status 0.
            int? p_ClassSessions_Status = null;
            if (formValues["ClassSessions_Status"] != "All")
            {
                p_ClassSessions_Status = int.Parse(formValues["ClassSessions_Status"]);
            }

            DateTime? p_ClassSessions_DateFrom = null;
            if (formValues["ClassSessions_DateFrom"] != "")
            {
                p_ClassSessions_DateFrom = QuameTia.GlobalFunctions.ConvertPersianDate(formValues["ClassSessions_DateFrom"]);
            }

            DateTime? p_ClassSessions_DateTo = null;
            if (formValues["ClassSessions_DateTo"] != "")
            {
                p_ClassSessions_DateTo = QuameTia.GlobalFunctions.ConvertPersianDateTime(formValues["ClassSessions_DateTo"], 23, 59, 59, 996);
            }

            // Begin and end times are passed on as the raw posted text, with only the empty string
            // meaning no filter.
            String p_ClassSessions_BeginTime = null;
            if (formValues["ClassSessions_BeginTime"] != "")
            {
                p_ClassSessions_BeginTime = formValues["ClassSessions_BeginTime"];
            }

            string p_ClassSessions_EndTime = null;
            if (formValues["ClassSessions_EndTime"] != "")
            {
                p_ClassSessions_EndTime = formValues["ClassSessions_EndTime"];
            }

            // The delay flag compares against "True" with a capital T, so a posted "true" gives
            // false; "All" leaves it null.
            bool? p_ClassSessions_HasDelay = null;
            if (formValues["ClassSessions_HasDelay"] != "All")
            {
                p_ClassSessions_HasDelay = (formValues["ClassSessions_HasDelay"] == "True");
            }
            #endregion

            #region Data Source ClassSessionsReport
            // All matching sessions are returned in one page; the argument order must match the
            // method's parameters.
            DataTable dtSource_ClassSessionsReport = QuameTia.ClassSessionsReport.SelectAllClassSessionsReportDT(
                1,
                Int32.MaxValue,
                CompanyID,
                BranchID,
                p_Class_Department_Ref,
                p_Class_Term_Ref,
                p_Course_CourseGroup_Ref,
                p_Class_Course_Ref,
                p_ClassSessions_Class_Ref,
                p_Class_ClassType_Ref,
                p_Class_Teacher_Ref,
                p_ClassSessions_Room_Ref,
                p_ClassSessions_Status,
                p_ClassSessions_DateFrom,
                p_ClassSessions_DateTo,
                p_ClassSessions_BeginTime,
                p_ClassSessions_EndTime,
                p_ClassSessions_HasDelay
                );
            // Registered under the name ClassSession.mrt uses for its session data.
            report.RegData("SelectAllClassSessionsReport", dtSource_ClassSessionsReport);
            #endregion
            #region Data Source Pub_Branch
            DataTable dtSource_Pub_Branch = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dtSource_Pub_Branch);
            #endregion
            // Synchronize exposes both registered tables to the template before the RootUrl
            // variable is set and the report is returned.
            report.Dictionary.Synchronize();
            ((StiExpression)report.Dictionary.Variables["RootUrl"]).Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }
        /// <summary>
        /// Page action for the attendance report; it names GetAttendanceReport as the data action
        /// for the shared Report view.
        /// </summary>
        [AuthorizeAttribute(Roles = "Branch")]
        public ActionResult Attendance(
            string Class_Department_Ref = "0",
            string Class_Term_Ref = "0",
            string Course_CourseGroup_Ref = "0",
            string Class_Course_Ref = "0",
            string Class_ClassType_Ref = "0",
            string Registration_Class_Ref = "0",
            string Registration_Student_Ref = "0",
            string Class_Teacher_Ref = "0",
            string ClassSessions_DateFrom = "",
            string ClassSessions_DateTo = "",
            string Attendance_Status = "0",
            string Registration_Suspended = "0"
            )
        {
            ViewBag.GetReport = "GetAttendanceReport";
            return View("~/Views/Report.cshtml");
        }
    }
}
