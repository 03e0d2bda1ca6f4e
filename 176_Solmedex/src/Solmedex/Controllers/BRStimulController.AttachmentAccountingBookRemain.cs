/*
 * Builds the attachment, accounting book and accounting remain reports for the Stimulsoft viewer,
 * and adds the page action for the balance report. Page actions require the Branch role, render
 * the shared report view and name their data action in ViewBag.GetReport; the viewer then calls
 * that Get...Report action. Each data action reads company, branch and, for accounting, year ids
 * from the decrypted cookie, then loads the company's template and clears its stored connections.
 * It converts the posted form values into nullable filters and registers the query table and the
 * branch row. Finally it synchronizes the dictionary and sets RootUrl before returning the report.
 */
using BotDetect.Web;
using BotDetect.Web.Mvc;
using QuameTia;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Mvc;
using System;
using System.Collections.Specialized;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public partial class BRStimulController : Controller
    {
        /// <summary>
        /// Builds the attachment report for the cookie's branch; unlike the accounting reports it
        /// takes no year id.
        /// </summary>
        public ActionResult GetAttachmentReport()
        {
            // Both ids default to 0 when the cookie or its key is absent, which selects the Mrt/0
            // template folder and branch 0; non-numeric cookie values make long.Parse throw.
            var CompanyID = 0L;
            var BranchID = 0L;

            if (Request.Cookies["Solmedex"] != null)
            {
                var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyID = long.Parse(cookie["CompanyID"]);
                }
                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                {
                    BranchID = long.Parse(cookie["BranchID"]);
                }
            }


            // Each key read here is expected in the posted form, because a missing key returns
            // null, passes the checks below and reaches Parse.
            NameValueCollection reportOptions = StiMvcViewer.GetFormValues();
            StiReport report = new StiReport();
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/Attachment.mrt"));
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            #region Filters

            // Customer group uses "0" for no selection, passed on as null; other values must parse
            // as a long.
            long? CustomerGroupRef = null;
            if (reportOptions["CustomerBranchRel_CustomerGroup_Ref"] != "0")
            {
                CustomerGroupRef = long.Parse(reportOptions["CustomerBranchRel_CustomerGroup_Ref"]);
            }

            // Attachment type treats both "0" and the empty string as no selection and stays text,
            // so it is passed on without parsing.
            string AttachmentTypeRef = null;
            if (reportOptions["Attachment_AttachmentType_Ref"] != "0" && reportOptions["Attachment_AttachmentType_Ref"] != "")
            {
                AttachmentTypeRef = reportOptions["Attachment_AttachmentType_Ref"];
            }

            // The registration date range arrives as Persian calendar text, and either end may be
            // left empty.
            DateTime? RegDateFrom = null;
            if (reportOptions["Customer_RegDateFrom"] != "")
            {
                RegDateFrom = GlobalFunctions.ConvertPersianDate(reportOptions["Customer_RegDateFrom"]);
            }

            DateTime? RegDateTo = null;
            if (reportOptions["Customer_RegDateTo"] != "")
            {
                // The end is set to 23:59:59.996 of the given day, so registrations later on that
                // day still fall inside the range.
                RegDateTo = GlobalFunctions.ConvertPersianDateTime(reportOptions["Customer_RegDateTo"], 23, 59, 59, 996);
            }
            #endregion

            // Page 1 with int.MaxValue rows fetches the whole result in one call.
            var dt = AttachmentReport.SelectAllAttachmentReportDT(1, int.MaxValue, BranchID, CustomerGroupRef, AttachmentTypeRef, RegDateFrom, RegDateTo);
            report.RegData("SelectAllAttachmentReport", dt);

            var dtBranch = Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dtBranch);

            // Synchronize turns the registered tables into dictionary data sources, so it comes
            // after both RegData calls.
            report.Dictionary.Synchronize();

            // Removing the raw path and query from the full URL leaves scheme, host and port as
            // RootUrl.
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }

        #region :: AccountingBook ::
        /// <summary>
        /// Renders the shared report view with GetAccountingBookReport named as the action that
        /// builds the report.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult AccountingBook(string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Class_ClassType_Ref = "0", string Class_Course_Ref = "0", string Course_CourseGroup_Ref = "0", string DocumentDtl_Class_Ref = "0", string DocumentDtl_ChargePlace_Ref = "", string Document_NumberFrom = "", string Document_NumberTo = "", string Document_DateFrom = "", string Document_DateTo = "", string Code_CollFrom = "", string Code_CollTo = "", string Coding_MoinFrom = "", string Coding_MoinTo = "", string Coding_Joz1From = "", string Coding_Joz1To = "", string Coding_Joz2From = "", string Coding_Joz2To = "", string Coding_Joz3From = "", string Coding_Joz3To = "", string Coding_Joz4From = "", string Coding_Joz4To = "", string Document_Begin = "", string Document_Finish = "", string Sum_Coding = "")
        {
            ViewBag.GetReport = "GetAccountingBookReport";
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Builds the accounting book from the same document and account code filters as the
        /// balance and remain reports, plus a Sum_Coding flag.
        /// </summary>
        public ActionResult GetAccountingBookReport()
        {
            // YearID joins company and branch here because the accounting query takes it; all
            // three stay 0 without the cookie.
            var CompanyID = 0L;
            var BranchID = 0L;
            var YearID = 0L;

            if (Request.Cookies["Solmedex"] != null)
            {
                var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyID = long.Parse(cookie["CompanyID"]);
                }
                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                {
                    BranchID = long.Parse(cookie["BranchID"]);
                }
                if (!string.IsNullOrEmpty(cookie["YearID"]))
                {
                    YearID = long.Parse(cookie["YearID"]);
                }
            }

            NameValueCollection reportOptions = StiMvcViewer.GetFormValues();
            StiReport report = new StiReport();
            // Book.mrt has a fixed name, so the path is mapped directly with no plan suffix.
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/Book.mrt"));
            // Clearing stored databases and sources makes the tables registered below the report's
            // only data.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();
            #region Filters

            // Class, term, class type, course, course group and document class ids each use "0"
            // for no selection and become null; any other value must be a long.
            long? Class_Department_Ref = null;
            if (reportOptions["Class_Department_Ref"] != "0")
            {
                Class_Department_Ref = long.Parse(reportOptions["Class_Department_Ref"]);
            }

            long? Class_Term_Ref = null;
            if (reportOptions["Class_Term_Ref"] != "0")
            {
                Class_Term_Ref = long.Parse(reportOptions["Class_Term_Ref"]);
            }

            long? Class_ClassType_Ref = null;
            if (reportOptions["Class_ClassType_Ref"] != "0")
            {
                Class_ClassType_Ref = long.Parse(reportOptions["Class_ClassType_Ref"]);
            }

            long? Class_Course_Ref = null;
            if (reportOptions["Class_Course_Ref"] != "0")
            {
                Class_Course_Ref = long.Parse(reportOptions["Class_Course_Ref"]);
            }

            long? Course_CourseGroup_Ref = null;
            if (reportOptions["Course_CourseGroup_Ref"] != "0")
            {
                Course_CourseGroup_Ref = long.Parse(reportOptions["Course_CourseGroup_Ref"]);
            }

            long? DocumentDtl_Class_Ref = null;
            if (reportOptions["DocumentDtl_Class_Ref"] != "0")
            {
                DocumentDtl_Class_Ref = long.Parse(reportOptions["DocumentDtl_Class_Ref"]);
            }

            // Charge place uses the empty string for none and is passed on as text.
            string DocumentDtl_ChargePlace_Ref = null;
            if (reportOptions["DocumentDtl_ChargePlace_Ref"] != "")
            {
                DocumentDtl_ChargePlace_Ref = reportOptions["DocumentDtl_ChargePlace_Ref"];
            }

            // Each end of the document number range is optional and must fit an int when given.
            int? Document_NumberFrom = null;
            if (reportOptions["Document_NumberFrom"] != "")
            {
                Document_NumberFrom = int.Parse(reportOptions["Document_NumberFrom"]);
            }

            int? Document_NumberTo = null;
            if (reportOptions["Document_NumberTo"] != "")
            {
                Document_NumberTo = int.Parse(reportOptions["Document_NumberTo"]);
            }

            // The start date is converted as given, while the end date below is stretched to the
            // last moment of its day so that day is fully included.
            DateTime? Document_DateFrom = null;
            if (reportOptions["Document_DateFrom"] != "")
            {
                Document_DateFrom = GlobalFunctions.ConvertPersianDate(reportOptions["Document_DateFrom"]);
            }

            DateTime? Document_DateTo = null;
            if (reportOptions["Document_DateTo"] != "")
            {
                Document_DateTo = GlobalFunctions.ConvertPersianDateTime(reportOptions["Document_DateTo"], 23, 59, 59, 996);
            }


            // Code ranges for every level from Coll through Joz4 follow one rule: empty leaves
            // that end open, and other text goes through int.Parse, which throws on non-numeric or
            // out-of-range input.
            int? Coding_CollFrom = null;
            if (reportOptions["Coding_CollFrom"] != "")
            {
                Coding_CollFrom = int.Parse(reportOptions["Coding_CollFrom"]);
            }

            int? Coding_CollTo = null;
            if (reportOptions["Coding_CollTo"] != "")
            {
                Coding_CollTo = int.Parse(reportOptions["Coding_CollTo"]);
            }

            int? Coding_MoinFrom = null;
            if (reportOptions["Coding_MoinFrom"] != "")
            {
                Coding_MoinFrom = int.Parse(reportOptions["Coding_MoinFrom"]);
            }

            int? Coding_MoinTo = null;
            if (reportOptions["Coding_MoinTo"] != "")
            {
                Coding_MoinTo = int.Parse(reportOptions["Coding_MoinTo"]);
            }

            int? Coding_Joz1From = null;
            if (reportOptions["Coding_Joz1From"] != "")
            {
                Coding_Joz1From = int.Parse(reportOptions["Coding_Joz1From"]);
            }

            int? Coding_Joz1To = null;
            if (reportOptions["Coding_Joz1To"] != "")
            {
                Coding_Joz1To = int.Parse(reportOptions["Coding_Joz1To"]);
            }

            int? Coding_Joz2From = null;
            if (reportOptions["Coding_Joz2From"] != "")
            {
                Coding_Joz2From = int.Parse(reportOptions["Coding_Joz2From"]);
            }

            int? Coding_Joz2To = null;
            if (reportOptions["Coding_Joz2To"] != "")
            {
                Coding_Joz2To = int.Parse(reportOptions["Coding_Joz2To"]);
            }

            int? Coding_Joz3From = null;
            if (reportOptions["Coding_Joz3From"] != "")
            {
                Coding_Joz3From = int.Parse(reportOptions["Coding_Joz3From"]);
            }

            int? Coding_Joz3To = null;
            if (reportOptions["Coding_Joz3To"] != "")
            {
                Coding_Joz3To = int.Parse(reportOptions["Coding_Joz3To"]);
            }

            int? Coding_Joz4From = null;
            if (reportOptions["Coding_Joz4From"] != "")
            {
                Coding_Joz4From = int.Parse(reportOptions["Coding_Joz4From"]);
            }

            int? Coding_Joz4To = null;
            if (reportOptions["Coding_Joz4To"] != "")
            {
                Coding_Joz4To = int.Parse(reportOptions["Coding_Joz4To"]);
            }


            // Checkbox values are "on" only when ticked; anything else, including a missing key,
            // gives false.
            var begin = reportOptions["Document_Begin"] == "on" ? true : false;
            var Finish = reportOptions["Document_Finish"] == "on" ? true : false;

            #endregion
            // Sum_Coding is read inline with the same checkbox rule and passed as the last
            // argument; page 1 with int.MaxValue rows returns the whole result.
            var dt = AccountingReport.SelectAllAccountingBookDT(1, int.MaxValue, YearID, BranchID, Class_Department_Ref, Class_Term_Ref, Class_ClassType_Ref, Class_Course_Ref, Course_CourseGroup_Ref, DocumentDtl_Class_Ref, DocumentDtl_ChargePlace_Ref, Document_NumberFrom, Document_NumberTo, Document_DateFrom, Document_DateTo, Coding_CollFrom, Coding_CollTo, Coding_MoinFrom, Coding_MoinTo, Coding_Joz1From, Coding_Joz1To, Coding_Joz2From, Coding_Joz2To, Coding_Joz3From, Coding_Joz3To, Coding_Joz4From, Coding_Joz4To, begin, Finish, reportOptions["Sum_Coding"] == "on" ? true : false);
            report.RegData("SelectAllAccountingBook", dt);

            // The branch row is looked up by the cookie's BranchID, the same id that filtered the
            // book query.
            var dtBranch = Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dtBranch);

            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }
        #endregion

        #region :: AccountingRemain ::
        /// <summary>
        /// Renders the shared report view with GetAccountingRemainReport named as the action that
        /// builds the report.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult AccountingRemain(string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Class_ClassType_Ref = "0", string Class_Course_Ref = "0", string Course_CourseGroup_Ref = "0", string DocumentDtl_Class_Ref = "0", string DocumentDtl_ChargePlace_Ref = "", string Document_NumberFrom = "", string Document_NumberTo = "", string Document_DateFrom = "", string Document_DateTo = "", string Code_CollFrom = "", string Code_CollTo = "", string Coding_MoinFrom = "", string Coding_MoinTo = "", string Coding_Joz1From = "", string Coding_Joz1To = "", string Coding_Joz2From = "", string Coding_Joz2To = "", string Coding_Joz3From = "", string Coding_Joz3To = "", string Coding_Joz4From = "", string Coding_Joz4To = "", string Document_Begin = "", string Document_Finish = "", string Remain_Status = "0", string Report_Plan = "0")
        {
            ViewBag.GetReport = "GetAccountingRemainReport";
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Builds the remain report, choosing the template from Report_Plan and passing
        /// Remain_Status to the query as a byte.
        /// </summary>
        public ActionResult GetAccountingRemainReport()
        {
            var CompanyID = 0L;
            var BranchID = 0L;
            var YearID = 0L;

            if (Request.Cookies["Solmedex"] != null)
            {
                var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyID = long.Parse(cookie["CompanyID"]);
                }
                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                {
                    BranchID = long.Parse(cookie["BranchID"]);
                }
                if (!string.IsNullOrEmpty(cookie["YearID"]))
                {
                    YearID = long.Parse(cookie["YearID"]);
                }
            }

            NameValueCollection reportOptions = StiMvcViewer.GetFormValues();
            StiReport report = new StiReport();
            // The folder is normalized and given a trailing separator before the prefix check, so
            // a sibling folder whose name begins with BRStimul cannot pass the StartsWith test.
            var reportFolder = Path.GetFullPath(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/"));
            if (!reportFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                reportFolder += Path.DirectorySeparatorChar;
            }
            // Report_Plan "2" gives Remain2.mrt inside the folder; a value whose segments climb
            // out, such as /../../x, resolves outside it and fails the case-insensitive prefix
            // test.
            var reportPath = Path.GetFullPath(Path.Combine(reportFolder, "Remain" + reportOptions["Report_Plan"] + ".mrt"));
            if (!reportPath.StartsWith(reportFolder, StringComparison.OrdinalIgnoreCase))
            {
                // Where MapBRStimulTemplatePath throws an HttpException with 404, this action
                // returns a 404 result directly, before any filters are read.
                return HttpNotFound();
            }
            report.Load(reportPath);
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            #region Filters

            // Id filters use "0" for none and become null, as in the book report.
            long? Class_Department_Ref = null;
            if (reportOptions["Class_Department_Ref"] != "0")
            {
                Class_Department_Ref = long.Parse(reportOptions["Class_Department_Ref"]);
            }

            long? Class_Term_Ref = null;
            if (reportOptions["Class_Term_Ref"] != "0")
            {
                Class_Term_Ref = long.Parse(reportOptions["Class_Term_Ref"]);
            }

            long? Class_ClassType_Ref = null;
            if (reportOptions["Class_ClassType_Ref"] != "0")
            {
                Class_ClassType_Ref = long.Parse(reportOptions["Class_ClassType_Ref"]);
            }

            long? Class_Course_Ref = null;
            if (reportOptions["Class_Course_Ref"] != "0")
            {
                Class_Course_Ref = long.Parse(reportOptions["Class_Course_Ref"]);
            }

            long? Course_CourseGroup_Ref = null;
            if (reportOptions["Course_CourseGroup_Ref"] != "0")
            {
                Course_CourseGroup_Ref = long.Parse(reportOptions["Course_CourseGroup_Ref"]);
            }

            long? DocumentDtl_Class_Ref = null;
            if (reportOptions["DocumentDtl_Class_Ref"] != "0")
            {
                DocumentDtl_Class_Ref = long.Parse(reportOptions["DocumentDtl_Class_Ref"]);
            }

            string DocumentDtl_ChargePlace_Ref = null;
            if (reportOptions["DocumentDtl_ChargePlace_Ref"] != "")
            {
                DocumentDtl_ChargePlace_Ref = reportOptions["DocumentDtl_ChargePlace_Ref"];
            }

            int? Document_NumberFrom = null;
            if (reportOptions["Document_NumberFrom"] != "")
            {
                Document_NumberFrom = int.Parse(reportOptions["Document_NumberFrom"]);
            }

            int? Document_NumberTo = null;
            if (reportOptions["Document_NumberTo"] != "")
            {
                Document_NumberTo = int.Parse(reportOptions["Document_NumberTo"]);
            }

            DateTime? Document_DateFrom = null;
            if (reportOptions["Document_DateFrom"] != "")
            {
                Document_DateFrom = GlobalFunctions.ConvertPersianDate(reportOptions["Document_DateFrom"]);
            }

            DateTime? Document_DateTo = null;
            if (reportOptions["Document_DateTo"] != "")
            {
                Document_DateTo = GlobalFunctions.ConvertPersianDateTime(reportOptions["Document_DateTo"], 23, 59, 59, 996);
            }


            // Code range ends are left open when empty, as in GetAccountingBookReport.
            int? Coding_CollFrom = null;
            if (reportOptions["Coding_CollFrom"] != "")
            {
                Coding_CollFrom = int.Parse(reportOptions["Coding_CollFrom"]);
            }

            int? Coding_CollTo = null;
            if (reportOptions["Coding_CollTo"] != "")
            {
                Coding_CollTo = int.Parse(reportOptions["Coding_CollTo"]);
            }

            int? Coding_MoinFrom = null;
            if (reportOptions["Coding_MoinFrom"] != "")
            {
                Coding_MoinFrom = int.Parse(reportOptions["Coding_MoinFrom"]);
            }

            int? Coding_MoinTo = null;
            if (reportOptions["Coding_MoinTo"] != "")
            {
                Coding_MoinTo = int.Parse(reportOptions["Coding_MoinTo"]);
            }

            int? Coding_Joz1From = null;
            if (reportOptions["Coding_Joz1From"] != "")
            {
                Coding_Joz1From = int.Parse(reportOptions["Coding_Joz1From"]);
            }

            int? Coding_Joz1To = null;
            if (reportOptions["Coding_Joz1To"] != "")
            {
                Coding_Joz1To = int.Parse(reportOptions["Coding_Joz1To"]);
            }

            int? Coding_Joz2From = null;
            if (reportOptions["Coding_Joz2From"] != "")
            {
                Coding_Joz2From = int.Parse(reportOptions["Coding_Joz2From"]);
            }

            int? Coding_Joz2To = null;
            if (reportOptions["Coding_Joz2To"] != "")
            {
                Coding_Joz2To = int.Parse(reportOptions["Coding_Joz2To"]);
            }

            int? Coding_Joz3From = null;
            if (reportOptions["Coding_Joz3From"] != "")
            {
                Coding_Joz3From = int.Parse(reportOptions["Coding_Joz3From"]);
            }

            int? Coding_Joz3To = null;
            if (reportOptions["Coding_Joz3To"] != "")
            {
                Coding_Joz3To = int.Parse(reportOptions["Coding_Joz3To"]);
            }

            int? Coding_Joz4From = null;
            if (reportOptions["Coding_Joz4From"] != "")
            {
                Coding_Joz4From = int.Parse(reportOptions["Coding_Joz4From"]);
            }

            int? Coding_Joz4To = null;
            if (reportOptions["Coding_Joz4To"] != "")
            {
                Coding_Joz4To = int.Parse(reportOptions["Coding_Joz4To"]);
            }

            // Begin and Finish follow the checkbox rule: "on" is true, anything else false.
            var begin = reportOptions["Document_Begin"] == "on" ? true : false;
            var Finish = reportOptions["Document_Finish"] == "on" ? true : false;

            #endregion
            // Remain_Status must be a whole number from 0 to 255; byte.Parse throws on empty text,
            // a missing key or values outside that range.
            var dt = AccountingReport.SelectAllAccountingRemainDT(1, int.MaxValue, YearID, BranchID, Class_Department_Ref, Class_Term_Ref, Class_ClassType_Ref, Class_Course_Ref, Course_CourseGroup_Ref, DocumentDtl_Class_Ref, DocumentDtl_ChargePlace_Ref, Document_NumberFrom, Document_NumberTo, Document_DateFrom, Document_DateTo, Coding_CollFrom, Coding_CollTo, Coding_MoinFrom, Coding_MoinTo, Coding_Joz1From, Coding_Joz1To, Coding_Joz2From, Coding_Joz2To, Coding_Joz3From, Coding_Joz3To, Coding_Joz4From, Coding_Joz4To, begin, Finish, byte.Parse(reportOptions["Remain_Status"]));
            report.RegData("SelectAllAccountingRemain", dt);

            var dtBranch = Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dtBranch);

            report.Dictionary.Synchronize();

            // RootUrl is set after Synchronize, as in the other reports, from the URL stripped of
            // its raw path and query.
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }
        #endregion

        #region :: AccountingBalance ::
        /// <summary>
        /// Renders the shared view with GetAccountingBalanceReport as the data action; that action
        /// reads Report_Plan to pick both the template and the code level that groups the debt and
        /// demand totals.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult AccountingBalance(string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Class_ClassType_Ref = "0", string Class_Course_Ref = "0", string Course_CourseGroup_Ref = "0", string DocumentDtl_Class_Ref = "0", string DocumentDtl_ChargePlace_Ref = "", string Document_NumberFrom = "", string Document_NumberTo = "", string Document_DateFrom = "", string Document_DateTo = "", string Code_CollFrom = "", string Code_CollTo = "", string Coding_MoinFrom = "", string Coding_MoinTo = "", string Coding_Joz1From = "", string Coding_Joz1To = "", string Coding_Joz2From = "", string Coding_Joz2To = "", string Coding_Joz3From = "", string Coding_Joz3To = "", string Coding_Joz4From = "", string Coding_Joz4To = "", string Document_Begin = "", string Document_Finish = "", string Report_Plan = "0")
        {
            ViewBag.GetReport = "GetAccountingBalanceReport";
            return View("~/Views/Report.cshtml");
        }
        #endregion
    }
}
