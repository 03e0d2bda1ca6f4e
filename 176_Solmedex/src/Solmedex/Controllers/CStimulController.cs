/*
 * Builds Stimulsoft reports for accounting documents, account reviews and the chart of accounts.
 * Each report has a pair of actions. The authorized one stores the name of the data action in
 * ViewBag.GetReport and renders the shared Report.cshtml view. The data action builds the
 * StiReport: it reads company and year IDs from the encrypted "Solmedex" cookie, loads an .mrt
 * template from a per-company folder under ~/Mrt, replaces the template's data with DataTables
 * registered under fixed names, and sets RootUrl. The export, viewer-event and print actions work
 * on the report object the viewer already holds.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;

namespace Solmedex.Controllers
{
    public class CStimulController : Controller
    {
        /// <summary>
        /// Only ReportID is read here. A nonzero value loads the Pub_Report row to pick the viewer
        /// language, and a non-numeric value makes long.Parse throw. The other parameters do not
        /// reach the view.
        /// </summary>
        [AuthorizeAttribute(Roles = "Company")]
        public ActionResult Document(string Document_NumberFrom = "0",
            string Document_NumberTo = "0",
            string Document_DateFrom = "",
            string Document_DateTo = "",
            string ReportID = "0")
        {

            ViewBag.GetReport = "GetDocumentReport";

            if (ReportID != "0")
            {
                ViewBag.Language = Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            }

            return View("~/Views/Report.cshtml");

        }

        public ActionResult GetDocumentReport(string Document_NumberFrom = "0",
            string Document_NumberTo = "0",
            string Document_DateFrom = "",
            string Document_DateTo = "",
            string ReportID = "0")
        {

            // Both IDs stay 0 when the cookie or an entry is missing. The template path then
            // becomes ~/Mrt/0/... and the queries run with year 0.
            long companyID = 0;
            long yearID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                // Entries in the decrypted cookie go through long.Parse, so a non-numeric value
                // throws FormatException.
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    companyID = long.Parse(cookie["CompanyID"]);
                }
                if (!string.IsNullOrEmpty(cookie["YearID"]))
                {
                    yearID = long.Parse(cookie["YearID"]);
                }

            }

            // The number and date filters below come from the viewer's posted form values, not
            // from this method's parameters.
            var Params = StiMvcViewer.GetFormValues();

            StiReport report = new StiReport();

            // ReportID "0" picks the default template. Otherwise Report_File is appended right
            // after the company ID, so it must start with a separator. For example, company 5 and
            // "/Custom/Doc.mrt" give ~/Mrt/5/Custom/Doc.mrt.
            if (ReportID == "0")
            {
                report.Load(Server.MapPath("~/Mrt/" + companyID + "/CStimul/Document.mrt"));
            }
            else
            {
                report.Load(Server.MapPath("~/Mrt/" + companyID + Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));
            }

            // Clearing the template's stored connections and sources leaves only the tables
            // registered with RegData below. Synchronize then rebuilds the dictionary from those
            // tables, so it must come after every RegData call.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            int? Document_NumberFromVal = null;
            int? Document_NumberToVal = null;
            DateTime? Document_DateFromVal = null;
            DateTime? Document_DateToVal = null;
            // "0" for a number and "" for a date mean no bound, and the nullable stays null. Any
            // other text is parsed and throws if malformed.
            if (Params["Document_NumberFrom"] != "0")
            {
                Document_NumberFromVal = int.Parse(Params["Document_NumberFrom"]);
            }
            if (Params["Document_NumberTo"] != "0")
            {
                Document_NumberToVal = int.Parse(Params["Document_NumberTo"]);
            }
            if (Params["Document_DateFrom"] != "")
            {
                Document_DateFromVal = GlobalFunctions.ConvertPersianDate(Params["Document_DateFrom"]);
            }
            if (Params["Document_DateTo"] != "")
            {
                // The upper date is pushed to 23:59:59 and 996 ms, so documents from any time on
                // the last day are included.
                Document_DateToVal = GlobalFunctions.ConvertPersianDateTime(Params["Document_DateTo"], 23, 59, 59, 996);
            }

            System.Data.DataTable SelectAllDocumentPrint = Acc_Document.SelectAllDocumentPrintDT(yearID, null, Document_NumberFromVal, Document_NumberToVal, Document_DateFromVal, Document_DateToVal);
            report.RegData("SelectAllDocumentPrint", SelectAllDocumentPrint);

            System.Data.DataTable SelectPub_Company = Pub_Company.SelectPub_CompanyDT(companyID);
            report.RegData("SelectPub_Company", SelectPub_Company);

            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl, "");

            return StiMvcViewer.GetReportResult(report);
        }
        /// <summary>
        /// Behaves the same as Document. Only ReportID is used to set the language before the
        /// shared viewer page is rendered.
        /// </summary>
        [AuthorizeAttribute(Roles = "Company")]
        public ActionResult Review(long CodingID = 0, long TafsilyID = 0,
            string BeginDate = "", string EndDate = "",
            string SearchDate = "", string SearchDes = "",
            string SearchDebt = "", string SearchDemand = "",
            string SearchRemain = "", string SearchNumber = "",
            string SearchDtlDate = "",
            string ReportID = "0")
        {

            ViewBag.GetReport = "GetReviewReport";

            if (ReportID != "0")
            {
                ViewBag.Language = Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            }

            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Unlike GetDocumentReport, this method takes its filters from the bound action
        /// parameters. Each empty search string becomes null, meaning that filter is not applied.
        /// </summary>
        public ActionResult GetReviewReport(long CodingID = 0, long TafsilyID = 0,
            string BeginDate = "", string EndDate = "",
            string SearchDate = "", string SearchDes = "",
            string SearchDebt = "", string SearchDemand = "",
            string SearchRemain = "", string SearchNumber = "",
           string SearchDtlDate = "",
            string ReportID = "0")
        {

            long companyID = 0;
            long yearID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    companyID = long.Parse(cookie["CompanyID"]);
                }
                if (!string.IsNullOrEmpty(cookie["YearID"]))
                {
                    yearID = long.Parse(cookie["YearID"]);
                }

            }

            StiReport report = new StiReport();

            if (ReportID == "0")
            {
                report.Load(Server.MapPath("~/Mrt/" + companyID + "/CStimul/Review.mrt"));
            }
            else
            {
                report.Load(Server.MapPath("~/Mrt/" + companyID + Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));
            }

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // BeginDate and EndDate are always converted, even when empty, unlike the optional
            // search fields.
            DateTime beginDateVal = GlobalFunctions.ConvertPersianDate(BeginDate);
            DateTime endDateVal = GlobalFunctions.ConvertPersianDate(EndDate);

            long? tafsilyIDVal = null;
            DateTime? searchDateVal = null;
            DateTime? searchDtlDateVal = null;
            string searchDesVal = null;
            decimal? searchDepVal = null, searchDemandVal = null, searchRemainVal = null;
            int? searchNumberVal = null;
            // A TafsilyID of 0 becomes null. CodingID is passed on unchanged, even when it is 0.
            if (TafsilyID != 0)
            {
                tafsilyIDVal = TafsilyID;
            }
            if (!string.IsNullOrEmpty(SearchDate))
            {
                searchDateVal = GlobalFunctions.ConvertPersianDate(SearchDate);
            }
            if (!string.IsNullOrEmpty(SearchDes))
            {
                // The description goes through PersianArabicNumberToEnglish and then
                // ArabicToPersian before it is used as a search value.
                searchDesVal = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(SearchDes));
            }
            // decimal.Parse uses the current culture, and text that is not a number throws
            // FormatException.
            if (!string.IsNullOrEmpty(SearchDebt))
            {
                searchDepVal = decimal.Parse(SearchDebt);
            }
            if (!string.IsNullOrEmpty(SearchDemand))
            {
                searchDemandVal = decimal.Parse(SearchDemand);
            }
            if (!string.IsNullOrEmpty(SearchRemain))
            {
                searchRemainVal = decimal.Parse(SearchRemain);
            }
            if (!string.IsNullOrEmpty(SearchNumber))
            {
                searchNumberVal = int.Parse(SearchNumber);
            }
            if (!string.IsNullOrEmpty(SearchDtlDate))
            {
                searchDtlDateVal = GlobalFunctions.ConvertPersianDate(SearchDtlDate);
            }

            // The Previous table gets only the year, begin date, coding and tafsily, with no end
            // date or search filters. The Next and NextSum tables get identical argument lists, so
            // the sum is taken over the same filtered rows.
            System.Data.DataTable SelectAllDocumentDetailReviewPrevious = DocumentDetailReview.SelectAllDocumentDetailReviewPreviousDT(yearID,
                beginDateVal, CodingID, tafsilyIDVal, null);
            report.RegData("SelectAllDocumentDetailReviewPrevious", SelectAllDocumentDetailReviewPrevious);
            System.Data.DataTable SelectAllDocumentDetailReviewNext = DocumentDetailReview.SelectAllDocumentDetailReviewNextDT(yearID,
                beginDateVal, endDateVal, CodingID, tafsilyIDVal,
                null, searchDateVal, searchDesVal, searchDepVal, searchDemandVal, searchRemainVal, searchNumberVal, searchDtlDateVal);
            report.RegData("SelectAllDocumentDetailReviewNext", SelectAllDocumentDetailReviewNext);
            System.Data.DataTable SelectAllDocumentDetailReviewNextSum = DocumentDetailReview.SelectAllDocumentDetailReviewNextSumDT(yearID,
                 beginDateVal, endDateVal, CodingID, tafsilyIDVal,
                  null, searchDateVal, searchDesVal, searchDepVal, searchDemandVal, searchRemainVal, searchNumberVal, searchDtlDateVal);
            report.RegData("SelectAllDocumentDetailReviewNextSum", SelectAllDocumentDetailReviewNextSum);

            System.Data.DataTable SelectPub_Company = Pub_Company.SelectPub_CompanyDT(companyID);
            report.RegData("SelectPub_Company", SelectPub_Company);

            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl, "");

            return StiMvcViewer.GetReportResult(report);
        }
        /// <summary>
        /// Only ReportID is used, to set the viewer language. No filters apply to this report.
        /// </summary>
        [AuthorizeAttribute(Roles = "Company")]
        public ActionResult Coding(string ReportID = "0")
        {

            ViewBag.GetReport = "GetCodingReport";

            if (ReportID != "0")
            {
                ViewBag.Language = Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            }

            return View("~/Views/Report.cshtml");
        }

        public ActionResult GetCodingReport(string ReportID = "0")
        {

            long companyID = 0;
            long yearID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    companyID = long.Parse(cookie["CompanyID"]);
                }
                if (!string.IsNullOrEmpty(cookie["YearID"]))
                {
                    yearID = long.Parse(cookie["YearID"]);
                }

            }
            // The coding query below takes the year's Year_No, not the yearID from the cookie, so
            // the Pub_Year row is loaded first.
            Pub_Year pub_Year = Pub_Year.SelectPub_Year(yearID);
            int yearNo = pub_Year.Year_No;


            StiReport report = new StiReport();

            if (ReportID == "0")
            {
                report.Load(Server.MapPath("~/Mrt/" + companyID + "/CStimul/Coding.mrt"));
            }
            else
            {
                report.Load(Server.MapPath("~/Mrt/" + companyID + Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));
            }

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // SelectAllAcc_Coding returns a flat list. SortCoding copies it into dtCodingDetail in
            // tree order before it is converted to a DataTable under the name the template
            // expects.
            List<Acc_Coding> dtCodingMaster = Acc_Coding.SelectAllAcc_Coding(companyID, yearNo, false, null);
            List<Acc_Coding> dtCodingDetail = new List<Acc_Coding>();
            SortCoding(null, dtCodingMaster, ref dtCodingDetail);
            report.RegData("SelectAllAcc_Coding", GlobalFunctions.ConvertToDataTable(dtCodingDetail, "SelectAllAcc_Coding"));

            System.Data.DataTable SelectPub_Company = Pub_Company.SelectPub_CompanyDT(companyID);
            report.RegData("SelectPub_Company", SelectPub_Company);

            report.Dictionary.Synchronize();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl, "");

            return StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// Appends codings to dtCoding in depth-first preorder. It starts from parentId null, which
        /// takes the rows whose Coding_Coding_Ref is null, orders each sibling group by
        /// Coding_ShowCode, and follows each node with its whole subtree. For example, roots A
        /// (ShowCode 1) and B (2), with A1 under A, give A, A1, B. Rows whose parent is not in the
        /// list are never reached. Each call rescans the whole list.
        /// </summary>
        void SortCoding(long? parentId, List<Acc_Coding> codingList, ref List<Acc_Coding> dtCoding)
        {
            foreach (Acc_Coding acc_Coding in codingList.AsEnumerable().Where(x => x.Coding_Coding_Ref == parentId).OrderBy(y => y.Coding_ShowCode).ToList())
            {
                dtCoding.Add(acc_Coding);
                SortCoding(acc_Coding.Coding_ID, codingList, ref dtCoding);
            }
        }

        /// <summary>
        /// Exports the report object the viewer kept from the earlier Get...Report call, not a
        /// freshly built one.
        /// </summary>
        public ActionResult ExportReport()
        {
            return StiMvcViewer.ExportReportResult(StiMvcViewer.GetReportObject());
        }

        public ActionResult ViewerEvent()
        {
            return StiMvcViewer.ViewerEventResult();
        }

        /// <summary>
        /// Reads paper size and orientation from the first page, so the report needs at least one
        /// page. The response filter must be installed before PrintReportResult writes output, and
        /// PrintReportStream receives these values with the language "fa".
        /// </summary>
        public ActionResult PrintReport()
        {
            StiReport report = StiMvcViewer.GetReportObject();
            string reportSize = report.Pages[0].PaperSize.ToString();
            string reportOrientation = report.Pages[0].Orientation.ToString();
            Response.Filter = new PrintReportStream(Response.Filter, reportSize, reportOrientation, "fa");
            return StiMvcViewer.PrintReportResult();
        }

        /// <summary>
        /// Same as PrintReport, except that PrintReportStream receives "en" as its language.
        /// </summary>
        public ActionResult PrintReportEn()
        {
            StiReport report = StiMvcViewer.GetReportObject();
            string reportSize = report.Pages[0].PaperSize.ToString();
            string reportOrientation = report.Pages[0].Orientation.ToString();
            Response.Filter = new PrintReportStream(Response.Filter, reportSize, reportOrientation, "en");
            return StiMvcViewer.PrintReportResult();
        }
    }
}
