/*
 * Serves the Stimulsoft report viewer for per-company reports. A page action puts the name of its
 * data action into ViewBag.GetReport and renders the shared Report view. Each data action reads
 * the company id from the decrypted "Solmedex" cookie, loads that company's .mrt template, fills
 * it with data or parameter values, and returns it through StiMvcViewer. ExportReport, ViewerEvent
 * and the two print actions work on the report object the viewer already holds, so they only have
 * something to act on after a data action has produced a report.
 */
using BotDetect.Web;
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public partial class CRStimulController : Controller
    {
        [Authorize(Roles = "Company")]
        public ActionResult EnterExitApp(string Attendance_Branch_Ref = "0", string Attendance_Customer_Ref = "0", string Attendance_BeginDate = "", string Attendance_EndDate = "")
        {
            // GetEnterExitAppReport takes its filters from StiMvcViewer.GetFormValues(), not from
            // the parameters declared on this action.
            ViewBag.GetReport = "GetEnterExitAppReport";
            return View("~/Views/Report.cshtml");
        }
        public ActionResult GetEnterExitAppReport()
        {
            // Stays 0 when the cookie or its CompanyID entry is missing or empty, which makes the
            // template path below point into ~/Mrt/0/.
            long Company_ID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie decryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(decryptedCookie["CompanyID"]))
                {
                    Company_ID = long.Parse(decryptedCookie["CompanyID"]);
                }
            }
            var values = Stimulsoft.Report.Mvc.StiMvcViewer.GetFormValues();
            Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();
            // Templates are stored per company, so for Company_ID 12 this loads
            // ~/Mrt/12/CRStimul/EnterExitApp.mrt.
            report.Load(Server.MapPath("~/Mrt/" + Company_ID + "/CRStimul/EnterExitApp.mrt"));
            // Dropping the template's own connections and data sources leaves the DataTables
            // registered below as the report's only data.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();
            long? Attendance_Branch_Ref = null;
            // "0" means no branch filter and leaves null, and any other value must parse as a
            // long; the customer filter below uses the same rule.
            if (values["Attendance_Branch_Ref"] != "0")
            {
                Attendance_Branch_Ref = long.Parse(values["Attendance_Branch_Ref"]);
            }

            long? Attendance_Customer_Ref = null;
            if (values["Attendance_Customer_Ref"] != "0")
            {
                Attendance_Customer_Ref = long.Parse(values["Attendance_Customer_Ref"]);
            }

            DateTime? Attendance_BeginDate = null;
            if (values["Attendance_BeginDate"] != "")
            {
                Attendance_BeginDate = GlobalFunctions.ConvertPersianDate(values["Attendance_BeginDate"]);
            }

            DateTime? Attendance_EndDate = null;
            if (values["Attendance_EndDate"] != "")
            {
                // The end date is set to 23:59:59.996 of the chosen day, so rows stamped at any
                // time on that last day still fall inside the range.
                Attendance_EndDate = GlobalFunctions.ConvertPersianDateTime(values["Attendance_EndDate"], 23, 59, 59, 996);
            }

            var dt = QuameTia.App_Attendance.SelectAllApp_AttendanceReportDT(Company_ID, Attendance_Branch_Ref, Attendance_Customer_Ref, Attendance_BeginDate, Attendance_EndDate);
            // The names given to RegData have to match the data source names the template's bands
            // refer to.
            report.RegData("SelectAllApp_AttendanceReport", dt);
            var dtCompany = QuameTia.Pub_Company.SelectPub_CompanyDT(Company_ID);
            report.RegData("SelectPub_Company", dtCompany);
            // Synchronize rebuilds the dictionary from the tables just registered, so it has to
            // run after both RegData calls.
            report.Dictionary.Synchronize();
            // Removing the raw path and query from the full request URL leaves only the scheme,
            // host and port, which the template reads through its RootUrl variable.
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }
        public ActionResult Custom(long ID = 0)
        {
            ViewBag.GetReport = "GetCustomReport";
            // The Pub_Report row picked by ID supplies the viewer language; GetCustomReport looks
            // up the same row again to find the template file.
            ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(ID).Report_Language;
            return View("~/Views/Report.cshtml");
        }
        public ActionResult GetCustomReport(long ID = 0)
        {
            long Company_ID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie decryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(decryptedCookie["CompanyID"]))
                {
                    Company_ID = long.Parse(decryptedCookie["CompanyID"]);
                }
            }
            var getReport = QuameTia.Pub_Report.SelectPub_Report(ID);
            Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();
            // Report_File is appended straight after the company id, so the stored value has to
            // start with a path separator. The template keeps its own data sources here; only its
            // variables are filled in.
            report.Load(Server.MapPath("~/Mrt/" + Company_ID + getReport.Report_File));
            // Each query-string key that names a template variable sets that variable, and other
            // keys are ignored. Form values are applied afterwards, so a form field overrides a
            // query-string value with the same name.
            foreach (string ParameterValue in Request.QueryString)
            {
                if (report.Dictionary.Variables.Contains(ParameterValue))
                {
                    report.Dictionary.Variables[ParameterValue].ValueObject = Request.QueryString[ParameterValue];
                }
            }
            foreach (string ParameterValue in Request.Form)
            {
                if (report.Dictionary.Variables.Contains(ParameterValue))
                {
                    report.Dictionary.Variables[ParameterValue].ValueObject = Request.Form[ParameterValue];
                }
            }
            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }
        public ActionResult ExportReport()
        {
            return Stimulsoft.Report.Mvc.StiMvcViewer.ExportReportResult(Stimulsoft.Report.Mvc.StiMvcViewer.GetReportObject());
        }

        public ActionResult ViewerEvent()
        {
            return Stimulsoft.Report.Mvc.StiMvcViewer.ViewerEventResult();
        }
        public ActionResult PrintReport()
        {
            Stimulsoft.Report.StiReport report = Stimulsoft.Report.Mvc.StiMvcViewer.GetReportObject();

            // Only the first page's paper size and orientation are passed on, so the report must
            // have at least one page.
            string pagesize = report.Pages[0].PaperSize.ToString();
            string pageOrientation = report.Pages[0].Orientation.ToString();
            // The filter is installed before PrintReportResult writes the response, so the print
            // output goes through PrintReportStream with the "fa" setting. PrintReportEn differs
            // only in passing "en".
            Response.Filter = new PrintReportStream(Response.Filter, pagesize, pageOrientation, "fa");
            return Stimulsoft.Report.Mvc.StiMvcViewer.PrintReportResult();
        }
        public ActionResult PrintReportEn()
        {
            Stimulsoft.Report.StiReport report = Stimulsoft.Report.Mvc.StiMvcViewer.GetReportObject();
            string pagesize = report.Pages[0].PaperSize.ToString();
            string pageOrientation = report.Pages[0].Orientation.ToString();
            Response.Filter = new PrintReportStream(Response.Filter, pagesize, pageOrientation, "en");
            return Stimulsoft.Report.Mvc.StiMvcViewer.PrintReportResult();
        }
    }
}
