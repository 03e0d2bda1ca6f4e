/*
 * Builds accounting, certificate-payment and contact reports for the Stimulsoft MVC viewer, each
 * along the same path. A builder reads company and branch IDs, plus the fiscal year ID for the
 * accounting reports, from the decrypted application cookie. It then loads a company-specific .mrt
 * template, clears its saved data, registers freshly queried DataTables and synchronizes the
 * dictionary. Optional filters arrive as strings, where a value such as "0" or "" means unset and
 * becomes null before the query. The role-protected page actions only name the matching builder
 * and set the language. SortCoding turns the flat coding list, linked by parent references, into a
 * depth-first order for GetCodingReport.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Collections.Specialized;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public partial class BStimulController : Controller
    {

        /// <summary>
        /// گزارش چاپ سند
        /// </summary>
        /// <param name="Document_NumberFrom"></param>
        /// <param name="Document_NumberTo"></param>
        /// <param name="Document_DateFrom"></param>
        /// <param name="Document_DateTo"></param>
        /// <returns></returns>
        public ActionResult GetDocumentReport(string Document_NumberFrom = "0", string Document_NumberTo = "0", string Document_DateFrom = "", string Document_DateTo = "", string ReportID = "0")
        {
            // yearID comes from the cookie and scopes the document query to that year. A missing
            // entry leaves it at 0.
            long companyID = 0;
            long branchID = 0;
            long yearID = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    companyID = long.Parse(cookie["CompanyID"]);

                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    branchID = long.Parse(cookie["BranchID"]);

                if (!string.IsNullOrEmpty(cookie["YearID"]))
                    yearID = long.Parse(cookie["YearID"]);
            }

            // The filters are read from the viewer's posted form, not from the action parameters.
            // That form has to carry all four keys, because a missing key is neither "0" nor ""
            // and goes on to the parser.
            NameValueCollection form = StiMvcViewer.GetFormValues();

            StiReport report = new StiReport();

            // As in the other builders, a stored Report_File is appended directly after the
            // company folder. With no cookie, companyID stays 0 and the path falls under ~/Mrt/0/.
            if (ReportID == "0")
                report.Load(Server.MapPath("~/Mrt/" + companyID + "/BStimul/Document.mrt"));
            else
                report.Load(Server.MapPath("~/Mrt/" + companyID + Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // مقادیر اختیاری
            int? Document_NumberFrom_NULL = null;
            int? Document_NumberTo_NULL = null;
            DateTime? Document_DateFrom_NULL = null;
            DateTime? Document_DateTo_NULL = null;

            // A document number of "0" means no bound. Any other text has to parse as an int, or
            // int.Parse throws.
            if (form["Document_NumberFrom"] != "0")
                Document_NumberFrom_NULL = int.Parse(form["Document_NumberFrom"]);

            if (form["Document_NumberTo"] != "0")
                Document_NumberTo_NULL = int.Parse(form["Document_NumberTo"]);

            if (form["Document_DateFrom"] != "")
                Document_DateFrom_NULL = GlobalFunctions.ConvertPersianDate(form["Document_DateFrom"]);

            // The upper date is pinned to 23:59:59.996 of the chosen day so that documents timed
            // later that day still fall inside the range. The lower date is converted without a
            // time argument.
            if (form["Document_DateTo"] != "")
                Document_DateTo_NULL = GlobalFunctions.ConvertPersianDateTime(form["Document_DateTo"], 23, 59, 59, 996);
            // Every filter left unset is passed as null, so the query receives only the bounds the
            // user gave.
            System.Data.DataTable dt = Acc_Document.SelectAllDocumentPrintDT(yearID, branchID, Document_NumberFrom_NULL, Document_NumberTo_NULL, Document_DateFrom_NULL, Document_DateTo_NULL);
            report.RegData("SelectAllDocumentPrint", dt);

            System.Data.DataTable dtBranch = Pub_Branch.SelectPub_BranchDT(branchID);
            report.RegData("SelectPub_Branch", dtBranch);

            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Review(long CodingID = 0, long TafsilyID = 0, string BeginDate = "", string EndDate = "", string SearchDate = "", string SearchDes = "", string SearchDebt = "", string SearchDemand = "", string SearchRemain = "", string SearchNumber = "", string SearchDtlDate = "", string ReportID = "0")
        {
            ViewBag.GetReport = "GetReviewReport";
            // As in the other page actions, a non-"0" ReportID makes the page use the stored
            // report's language.
            if (ReportID != "0")
                ViewBag.Language = Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            return View("~/Views/Report.cshtml");
        }
        
        /// <summary>
        /// Builds the review report for CodingID, optionally narrowed to TafsilyID, from three
        /// queries that share the year, the branch and the begin date.
        /// </summary>
        public ActionResult GetReviewReport( long CodingID = 0, long TafsilyID = 0, string BeginDate = "", string EndDate = "", string SearchDate = "", string SearchDes = "", string SearchDebt = "", string SearchDemand = "", string SearchRemain = "", string SearchNumber = "", string SearchDtlDate = "", string ReportID = "0")
        {
            long companyID = 0;
            long branchID = 0;
            long yearID = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    companyID = long.Parse(cookie["CompanyID"]);

                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    branchID = long.Parse(cookie["BranchID"]);

                if (!string.IsNullOrEmpty(cookie["YearID"]))
                    yearID = long.Parse(cookie["YearID"]);
            }

            StiReport report = new StiReport();

            if (ReportID == "0")
                report.Load(Server.MapPath("~/Mrt/" + companyID + "/BStimul/Review.mrt"));
            else
                report.Load(Server.MapPath("~/Mrt/" + companyID + Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // BeginDate and EndDate have no empty-string check, unlike the optional search fields
            // below, so both reach ConvertPersianDate exactly as given.
            var _BeginDate = GlobalFunctions.ConvertPersianDate(BeginDate);
            var _EndDate = GlobalFunctions.ConvertPersianDate(EndDate);

            // مقادیر اختیاری
            long? TafsilyID_NULL = null;
            DateTime? SearchDate_NULL = null;
            DateTime? SearchDtlDate_NULL = null;
            string SearchDes_NULL = null;
            decimal? SearchDebt_NULL = null;
            decimal? SearchDemand_NULL = null;
            decimal? SearchRemain_NULL = null;
            int? SearchNumber_NULL = null;

            // مقادیر اختیاری
            if (TafsilyID != 0)
                TafsilyID_NULL = TafsilyID;
            // Each search field becomes null when empty. The numeric ones go through decimal.Parse
            // or int.Parse under the server's current culture and throw on text they cannot read.
            if (!string.IsNullOrEmpty(SearchDate))
                SearchDate_NULL = GlobalFunctions.ConvertPersianDate(SearchDate);
            // SearchDes gets the same digit and letter normalization that keyword searches
            // elsewhere in this controller use.
            if (!string.IsNullOrEmpty(SearchDes))
                SearchDes_NULL = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(SearchDes));
            if (!string.IsNullOrEmpty(SearchDebt))
                SearchDebt_NULL = decimal.Parse(SearchDebt);
            if (!string.IsNullOrEmpty(SearchDemand))
                SearchDemand_NULL = decimal.Parse(SearchDemand);
            if (!string.IsNullOrEmpty(SearchRemain))
                SearchRemain_NULL = decimal.Parse(SearchRemain);
            if (!string.IsNullOrEmpty(SearchNumber))
                SearchNumber_NULL = int.Parse(SearchNumber);
            if (!string.IsNullOrEmpty(SearchDtlDate))
                SearchDtlDate_NULL = GlobalFunctions.ConvertPersianDate(SearchDtlDate);


            // The previous table receives only the year, begin date, coding, tafsily and branch.
            // The search fields therefore narrow the listed rows but never this table.
            System.Data.DataTable dtPrevious = DocumentDetailReview.SelectAllDocumentDetailReviewPreviousDT(yearID, _BeginDate, CodingID,  TafsilyID_NULL,  branchID);
            report.RegData("SelectAllDocumentDetailReviewPrevious", dtPrevious);

            // The detail rows and their sum are queried with an identical argument list, which
            // keeps both result sets under the same filters.
            System.Data.DataTable dtNext = DocumentDetailReview.SelectAllDocumentDetailReviewNextDT(yearID, _BeginDate, _EndDate, CodingID,  TafsilyID_NULL,  branchID,  SearchDate_NULL,  SearchDes_NULL,  SearchDebt_NULL,  SearchDemand_NULL,  SearchRemain_NULL,  SearchNumber_NULL,  SearchDtlDate_NULL);
            report.RegData("SelectAllDocumentDetailReviewNext", dtNext);

            System.Data.DataTable dtNextSum = DocumentDetailReview.SelectAllDocumentDetailReviewNextSumDT(yearID, _BeginDate, _EndDate, CodingID,  TafsilyID_NULL,  branchID,  SearchDate_NULL,  SearchDes_NULL,  SearchDebt_NULL,  SearchDemand_NULL,  SearchRemain_NULL,  SearchNumber_NULL,  SearchDtlDate_NULL);
            report.RegData("SelectAllDocumentDetailReviewNextSum", dtNextSum);

            System.Data.DataTable dtBranch = Pub_Branch.SelectPub_BranchDT(branchID);
            report.RegData("SelectPub_Branch", dtBranch);

            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Coding(string ReportID = "0")
        {
            ViewBag.GetReport = "GetCodingReport";
            if (ReportID != "0")
                ViewBag.Language = Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            return View("~/Views/Report.cshtml");
        }

        public ActionResult GetCodingReport(string ReportID = "0")
        {
            long companyID = 0;
            long branchID = 0;
            long yearID = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    companyID = long.Parse(cookie["CompanyID"]);

                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    branchID = long.Parse(cookie["BranchID"]);

                if (!string.IsNullOrEmpty(cookie["YearID"]))
                    yearID = long.Parse(cookie["YearID"]);
            }

            // The coding query is called with the year number from the cookie's year record rather
            // than with the year ID itself.
            int Year_No = Pub_Year.SelectPub_Year(yearID).Year_No;

            StiReport report = new StiReport();

            if (ReportID == "0")
                report.Load(Server.MapPath("~/Mrt/" + companyID + "/BStimul/Coding.mrt"));
            else
                report.Load(Server.MapPath("~/Mrt/" + companyID + Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // The false argument and the branch are passed as they are; the query returns a flat
            // list whose entries point to their parent through Coding_Coding_Ref.
            List<Acc_Coding> codings = Acc_Coding.SelectAllAcc_Coding(companyID, Year_No, false, branchID);

            List<Acc_Coding> codingNew = new List<Acc_Coding>();
            // The walk starts from a null parent. Only codings reachable from a root end up in
            // codingNew, and one whose parent is absent from the list is left out.
            SortCoding(null, codings, ref codingNew);

            // The ordered list is turned into a table named after its data source, so the report
            // lists codings in tree order.
            report.RegData("SelectAllAcc_Coding", codingNew.ConvertToDataTable<Acc_Coding>("SelectAllAcc_Coding"));

            System.Data.DataTable dtBranch = Pub_Branch.SelectPub_BranchDT(branchID);
            report.RegData("SelectPub_Branch", dtBranch);

            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// Appends each child of parentId and then, recursively, that child's own subtree, so every
        /// coding directly precedes its descendants. For example, A(1, root), B(2, parent 1), C(3,
        /// root) and D(4, parent 2) come out as A, B, D, C. The items matched in one call all share
        /// the same parent, so the stable OrderBy leaves them in codingList order. Each call
        /// rescans the whole list.
        /// </summary>
        private void SortCoding(long? parentId, List<Acc_Coding> codingList, ref List<Acc_Coding> dtCoding)
        {
            foreach (var item in codingList.AsEnumerable().Where(x => x.Coding_Coding_Ref == parentId).OrderBy(x => x.Coding_Coding_Ref).ToList())
            {
                dtCoding.Add(item);
                SortCoding(item.Coding_ID, codingList, ref dtCoding);
            }
        }

        [Authorize(Roles = "Branch")]
        public ActionResult CSalary(long ID = 0, string ReportID = "0")
        {
            ViewBag.GetReport = "GetCertificateRequestSalaryReport";
            if (ReportID != "0")
                ViewBag.Language = Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// ID is passed to SelectCashPaymentCreditDT with a null second argument. The payments
        /// found are then limited to the cookie's branch.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult GetCertificateRequestSalaryReport(long ID = 0, string ReportID = "0")
        {
            long companyID = 0;
            long branchID = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    companyID = long.Parse(cookie["CompanyID"]);

                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    branchID = long.Parse(cookie["BranchID"]);
            }

            StiReport report = new StiReport();

            if (ReportID == "0")
                report.Load(Server.MapPath("~/Mrt/" + companyID + "/BStimul/CertificateRequestSalary.mrt"));
            else
                report.Load(Server.MapPath("~/Mrt/" + companyID + Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            System.Data.DataTable dt = CashPaymentCredit.SelectCashPaymentCreditDT(ID, null);
            // dt.Select() returns a separate array of rows, so rows can be removed from dt.Rows
            // inside this loop. Enumerating dt.Rows directly while removing rows would throw
            // InvalidOperationException.
            foreach (System.Data.DataRow rw in dt.Select())
            {
                if (Convert.ToInt64(rw["Payment_Branch_Ref"]) != branchID)
                    dt.Rows.Remove(rw);
            }
            report.RegData("SelectCashPaymentCredit", dt);

            // The certificate-request table is built by merging one lookup per remaining payment
            // into a table named after its data source. If no payment matches the branch, the
            // table is registered empty.
            System.Data.DataTable dtCertificateRequest = new System.Data.DataTable("SelectEdu_CertificateRequest");
            foreach (System.Data.DataRow rw in dt.Rows)
            {
                dtCertificateRequest.Merge(Edu_CertificateRequest.SelectEdu_CertificateRequestDT(Convert.ToInt64(rw["Payment_CertificateRequest_Ref"])));
            }

            report.RegData("SelectEdu_CertificateRequest", dtCertificateRequest);

            // Branch rows are gathered the same way, with one lookup per payment. After the filter
            // above, every one of these lookups is for the cookie's branch.
            System.Data.DataTable dtBranch = new System.Data.DataTable("SelectPub_Branch");
            foreach (System.Data.DataRow rw in dt.Rows)
            {
                dtBranch.Merge(Pub_Branch.SelectPub_BranchDT(Convert.ToInt64(rw["Payment_Branch_Ref"])));
            }

            report.RegData("SelectPub_Branch", dtBranch);

            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }
        
        [Authorize(Roles = "Branch")]
        public ActionResult ContactList(string Keyword = "", string ContactType = "", string VisitorID = "0", string MarketingTypeID = "0", string DepartmentID = "0", string UserID = "0", string StatusID = "0", string FromDate = "", string ToDate = "", string ReportID = "0")
        {
            // Only names the builder action and picks the language. The filters are not read here.
            ViewBag.GetReport = "GetContactListReport";
            if (ReportID != "0")
                ViewBag.Language = Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Builds the contact list for the cookie's branch. UserID here is a filter taken from the
        /// request, separate from the cookie, whose user entry this method does not read.
        /// </summary>
        public ActionResult GetContactListReport(string Keyword = "", string ContactType = "", string VisitorID = "0", string MarketingTypeID = "0", string DepartmentID = "0", string UserID = "0", string StatusID = "0", string FromDate = "", string ToDate = "", string ReportID = "0")
        {
            long companyID = 0;
            long branchID = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    companyID = long.Parse(cookie["CompanyID"]);

                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    branchID = long.Parse(cookie["BranchID"]);
            }

            StiReport report = new StiReport();
            if (ReportID == "0")
                report.Load(Server.MapPath("~/Mrt/" + companyID + "/BStimul/ContactList.mrt"));
            else
                report.Load(Server.MapPath("~/Mrt/" + companyID + Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // The keyword is normalized even when empty, unlike GetClassListReport, so the query
            // is given the normalized string instead of null.
            string _Keyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));

            long? VisitorID_NULL = null;
            long? MarketingTypeID_NULL = null;
            long? DepartmentID_NULL = null;
            long? UserID_NULL = null;
            long? StatusID_NULL = null;
            byte? ContactType_NULL = null;
            DateTime? FromDate_NULL = null;
            DateTime? ToDate_NULL = null;

            // The ID filters treat "0" as unset, while ContactType and the two dates treat "" as
            // unset. long.Parse and byte.Parse throw on text that is not a number in range.
            if (VisitorID != "0")
                VisitorID_NULL = long.Parse(VisitorID);

            if (MarketingTypeID != "0")
                MarketingTypeID_NULL = long.Parse(MarketingTypeID);

            if (DepartmentID != "0")
                DepartmentID_NULL = long.Parse(DepartmentID);

            if (UserID != "0")
                UserID_NULL = long.Parse(UserID);

            if (StatusID != "0")
                StatusID_NULL = long.Parse(StatusID);

            if (ContactType != "")
                ContactType_NULL = byte.Parse(ContactType);

            if (FromDate != "")
                FromDate_NULL = GlobalFunctions.ConvertPersianDate(FromDate);

            // The end date is pinned to the end of its day, as in GetDocumentReport, so contacts
            // timed later that day are included.
            if (ToDate != "")
                ToDate_NULL = GlobalFunctions.ConvertPersianDateTime(ToDate, 23, 59, 59, 996);

            // The 1 and int.MaxValue arguments and the trailing nulls are fixed. Only the filters
            // prepared above change from one request to the next.
            System.Data.DataTable dt = Adv_Contact.SelectAllAdv_ContactDT(1, int.MaxValue, branchID, _Keyword, ContactType_NULL, null, VisitorID_NULL, MarketingTypeID_NULL, DepartmentID_NULL, UserID_NULL, FromDate_NULL, ToDate_NULL, StatusID_NULL, null, null, null, null, null, null);
            report.RegData("SelectAllAdv_Contact", dt);

            System.Data.DataTable dtBranch = Pub_Branch.SelectPub_BranchDT(branchID);
            report.RegData("SelectPub_Branch", dtBranch);

            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }

        
    }
}
