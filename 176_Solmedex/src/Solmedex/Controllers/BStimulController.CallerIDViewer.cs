/*
 * Serves the caller-ID log report and the viewer endpoints shared by the reports in this
 * controller. CallerID renders the shared Report view and names GetCallerIDReport as its data
 * action. That action reads company and branch from the encrypted cookie, normalizes the keyword
 * and date filters, registers the filtered caller-ID rows and the branch row, and returns the
 * viewer result. PrintReport, PrintReportEn, ExportReport and ViewerEvent then work on the report
 * object that StiMvcViewer.GetReportObject returns.
 */
using ClosedXML.Excel;
using Microsoft.CSharp.RuntimeBinder;
using Newtonsoft.Json;
using QuameTia;
using RaltaNia;
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;
using Stimulsoft.Report.Mvc;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    //گزارش ها
    public partial class BStimulController : Controller
    {
        [Authorize(Roles = "Branch")]
        public ActionResult CallerID(string Keyword = "", string FromDate = "", string ToDate = "", string ReportID = "0")
        {
            ViewBag.GetReport = "GetCallerIDReport";
            // ViewBag.Language is set only for a stored report; otherwise the view gets no
            // language here.
            if (ReportID != "0")
            {
                ViewBag.Language = Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            }
            return View("~/Views/Report.cshtml");
        }
        public ActionResult GetCallerIDReport(string Keyword = "", string FromDate = "", string ToDate = "", string ReportID = "0")
        {

            // Without the cookie both IDs stay 0, so the template path uses company 0 and rows are
            // queried for branch 0.
            long pub_companyid = 0;
            long pub_branchid = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!String.IsNullOrEmpty(aCookie["CompanyID"]))
                {
                    pub_companyid = long.Parse(aCookie["CompanyID"]);
                }
                if (!String.IsNullOrEmpty(aCookie["BranchID"]))
                {
                    pub_branchid = long.Parse(aCookie["BranchID"]);
                }
            }

            StiReport report = new StiReport();
            if (ReportID == "0")
            {
                report.Load(Server.MapPath("~/Mrt/" + pub_companyid + "/BStimul/CallerID.mrt"));
            }
            else
            {
                report.Load(Server.MapPath("~/Mrt/" + pub_companyid + Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));
            }

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();
            // Empty inputs stay null, and a null is passed to SelectAllPub_CallerIDDT for any
            // filter that was not given.
            string Keyword1 = null;
            DateTime? FromDate1 = null;
            DateTime? ToDate1 = null;
            if (!String.IsNullOrEmpty(Keyword))
            {
                Keyword1 = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
            }
            if (!String.IsNullOrEmpty(FromDate))
            {
                FromDate1 = GlobalFunctions.ConvertPersianDate(FromDate);
            }
            if (!String.IsNullOrEmpty(ToDate))
            {
                // ToDate gets the time 23:59:59.996, so calls made at any time on the end day fall
                // inside the range.
                ToDate1 = GlobalFunctions.ConvertPersianDateTime(ToDate, 23, 59, 59, 996);
            }

            var SelectAllResult= Pub_CallerID.SelectAllPub_CallerIDDT(1, int.MaxValue, pub_branchid,Keyword1,FromDate1,ToDate1);

            report.RegData("SelectAllPub_CallerID", SelectAllResult);

            var SelectPub_BranchDT = Pub_Branch.SelectPub_BranchDT(pub_branchid);
            report.RegData("SelectPub_Branch", SelectPub_BranchDT);

            report.Dictionary.Synchronize();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return StiMvcViewer.GetReportResult(report);
        }

        public ActionResult PrintReport()
        {
            // Paper size and orientation are read from the first page only and passed, with the
            // language tag "fa", to PrintReportStream, which wraps the current Response.Filter
            // before the print result is written.
            var report = StiMvcViewer.GetReportObject();
            string PaperSize = report.Pages[0].PaperSize.ToString();
            string Orientation = report.Pages[0].Orientation.ToString();
            Response.Filter = new PrintReportStream(Response.Filter, PaperSize, Orientation, "fa");
            return StiMvcViewer.PrintReportResult();
        }
        public ActionResult PrintReportEn()
        {
            // Same as PrintReport, with the language tag "en".
            var report = StiMvcViewer.GetReportObject();
            string PaperSize = report.Pages[0].PaperSize.ToString();
            string Orientation = report.Pages[0].Orientation.ToString();
            Response.Filter = new PrintReportStream(Response.Filter, PaperSize, Orientation, "en");
            return StiMvcViewer.PrintReportResult();
        }

        public ActionResult ExportReport()
        {
            return StiMvcViewer.ExportReportResult(StiMvcViewer.GetReportObject());
        }

        public ActionResult ViewerEvent()
        {
            return StiMvcViewer.ViewerEventResult();
        }
    }
}
