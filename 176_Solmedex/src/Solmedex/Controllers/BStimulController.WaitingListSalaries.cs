/*
 * Builds Stimulsoft reports for waiting lists and for waiting-list, personnel and teacher payment
 * records, and the page actions that host them. Each report comes in a pair: an authorized action
 * renders the shared Report view with the name of its data action in ViewBag.GetReport, and that
 * data action builds the report. A data action reads CompanyID and BranchID from the decrypted
 * Solmedex cookie and loads either a default .mrt template or the file named by a Pub_Report row.
 * It then strips the template's own data connections, registers DataTables under fixed names,
 * synchronizes the dictionary and sets the RootUrl variable before returning the viewer result.
 */
using BigBlueButtonApi;
using ClosedXML.Excel;
using Newtonsoft.Json;
using QuameTia;
using Stimulsoft.Report.Mvc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using System.Data;
using Stimulsoft.Report;
using BotDetect.Web.Mvc;
using System.Web;

namespace Solmedex.Controllers
{
    public partial class BStimulController : Controller
    {
        #region StimulsoftMVC

        #region WaitingList
        /// <summary>
        /// Prints one waiting-list entry together with its payments, prices, branch customer,
        /// branch and the student's phone numbers, all keyed off the rows of
        /// SelectWaitingListDT(ID).
        /// </summary>
        public ActionResult GetWaitingListReport(long ID = 0, string ReportID = "0")
        {
            // Both stay 0 when the cookie or its keys are absent, so the template path then
            // becomes "~/Mrt/0/BStimul/WaitingList.mrt".
            var CompanyID = 0L;
            var BranchID = 0L;

            if (Request.Cookies["Solmedex"] != null)
            {
                var Cookie = new HttpCookie("Solmedex");

                // The new HttpCookie is only a placeholder; the decrypted copy of the request
                // cookie replaces it at once, and the CompanyID and BranchID values are read from
                // that copy.
                Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                {
                    // Int64.Parse throws on a non-numeric value, so a cookie that decrypts to text
                    // fails the whole request instead of falling back to 0.
                    CompanyID = Int64.Parse(Cookie["CompanyID"]);
                }

                if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                {
                    BranchID = Int64.Parse(Cookie["BranchID"]);
                }
            }

            var report = new StiReport();

            if (ReportID == "0")
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/WaitingList.mrt"));
            }
            else
            {
                // Report_File is appended straight after the company number with no separator, so
                // the stored value must begin with its own path separator. A non-numeric ReportID
                // makes Int64.Parse throw here.
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + Pub_Report.SelectPub_Report(Int64.Parse(ReportID)).Report_File));
            }

            // Removing the template's saved connections and data sources leaves only the tables
            // registered below to feed the report. Synchronize later rebuilds the dictionary from
            // them.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            var WaitingList = QuameTia.WaitingList.SelectWaitingListDT(ID);
            report.RegData("SelectWaitingList", WaitingList);

            var SelectAllCashPaymentCredit = new DataTable("SelectAllCashPaymentCredit");
            // One query runs per waiting-list row and the results are merged into a single table.
            // When WaitingList has no rows, the table is registered with no columns at all,
            // because Merge is what gives it a schema.
            foreach (DataRow item in WaitingList.Rows)
            {
                // Only the fifth argument is set, the row's WaitingList_ID; every other filter of
                // SelectAllCashPaymentCreditDT is passed as null.
                SelectAllCashPaymentCredit.Merge(QuameTia.CashPaymentCredit.SelectAllCashPaymentCreditDT(null, null, null, null, Convert.ToInt64(item["WaitingList_ID"]), null, null, null, null, null, null, null, null, null));
            }
            report.RegData("SelectAllCashPaymentCredit", SelectAllCashPaymentCredit);

            var SelectWaitingListPrices = new DataTable("SelectWaitingListPrices");
            foreach (DataRow item in WaitingList.Rows)
            {
                SelectWaitingListPrices.Merge(QuameTia.WaitingListPrices.SelectWaitingListPricesDT(Convert.ToInt64(item["WaitingList_ID"])));
            }
            report.RegData("SelectWaitingListPrices", SelectWaitingListPrices);

            var SelectBranchCustomer = new DataTable("SelectBranchCustomer");
            foreach (DataRow item in WaitingList.Rows)
            {
                // The customer is looked up by the pair of student and branch references taken
                // from the same waiting-list row.
                SelectBranchCustomer.Merge(QuameTia.BranchCustomer.SelectBranchCustomerDT(Convert.ToInt64(item["WaitingList_Student_Ref"]), Convert.ToInt64(item["WaitingList_Branch_Ref"]), null));
            }
            report.RegData("SelectBranchCustomer", SelectBranchCustomer);

            var SelectPub_Branch = new DataTable("SelectPub_Branch");
            foreach (DataRow item in WaitingList.Rows)
            {
                SelectPub_Branch.Merge(QuameTia.Pub_Branch.SelectPub_BranchDT(Convert.ToInt64(item["WaitingList_Branch_Ref"])));
            }
            report.RegData("SelectPub_Branch", SelectPub_Branch);

            var CustomerPhone = new List<QuameTia.CustomerPhone>();
            // Each pass assigns a new list rather than adding to it. With rows A and B, only B's
            // phones remain for the Customer_Phone and Customer_Mobile variables below.
            foreach (var item in WaitingList.Rows)
            {
                CustomerPhone = QuameTia.CustomerPhone.SelectAllCustomerPhone(Convert.ToInt64(((DataRow)item)["WaitingList_Student_Ref"]));
            }

            // This runs after every RegData call so that the dictionary reflects the registered
            // tables before variables are written.
            report.Dictionary.Synchronize();

            // Strips the raw path and query from the full URL, leaving scheme, host and port. For
            // a request whose raw URL is /BStimul/GetWaitingListReport?ID=5, only the part before
            // that text is kept.
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            // The first phone of type 1 goes to Customer_Phone and the first of type 2 to
            // Customer_Mobile. If a type has no entry, the variable keeps whatever value the
            // template gives it.
            if (CustomerPhone.Where(x => x.CustomerPhoneRel_PhoneType_Ref == 1).Count() > 0)
            {
                report.Dictionary.Variables["Customer_Phone"].Value = CustomerPhone.Where(x => x.CustomerPhoneRel_PhoneType_Ref == 1).First().CustomerPhoneRel_Phone;
            }

            if (CustomerPhone.Where(x => x.CustomerPhoneRel_PhoneType_Ref == 2).Count() > 0)
            {
                report.Dictionary.Variables["Customer_Mobile"].Value = CustomerPhone.Where(x => x.CustomerPhoneRel_PhoneType_Ref == 2).First().CustomerPhoneRel_Phone;
            }

            return StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// Page action for the waiting-list list. It only sets up the shared view, and the search
        /// parameters it accepts are not read here.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult WaitingListList(long DepartmentID = 0, long TermID = 0, long CourseID = 0, string Registered = "true", string Canceled = "false", string Keyword = "", string ReportID = "0")
        {
            // The shared Report view receives the name of the action that produces this report's
            // data.
            ViewBag.GetReport = "GetWaitingListListReport";

            if (ReportID != "0")
            {
                // The report language is set only for a chosen Pub_Report row. With the default
                // "0" the view gets no Language value.
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(Int64.Parse(ReportID)).Report_Language;
            }

            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Lists the waiting-list entries of the cookie's branch filtered by course, term,
        /// department, registration, cancellation and keyword, and adds that branch's own data.
        /// </summary>
        public ActionResult GetWaitingListListReport(long DepartmentID = 0, long TermID = 0, long CourseID = 0, string Registered = "true", string Canceled = "false", string Keyword = "", string ReportID = "0")
        {
            var CompanyID = 0L;
            var BranchID = 0L;

            if (Request.Cookies["Solmedex"] != null)
            {
                var Cookie = new HttpCookie("Solmedex");

                Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                {
                    CompanyID = Int64.Parse(Cookie["CompanyID"]);
                }

                if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                {
                    BranchID = Int64.Parse(Cookie["BranchID"]);
                }
            }

            var report = new StiReport();

            if (ReportID == "0")
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/WaitingListList.mrt"));
            }
            else
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + Pub_Report.SelectPub_Report(Int64.Parse(ReportID)).Report_File));
            }

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // The keyword is converted by PersianArabicNumberToEnglish and then by ArabicToPersian
            // before it is used as search text.
            var SearchText = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
            var _DepartmentID = default(long?);
            var _TermID = default(long?);
            var _Registered = default(bool?);
            var _Canceled = default(bool?);

            // A department or term of 0 becomes null, while CourseID is passed on unchanged,
            // including 0.
            if (DepartmentID != 0)
            {
                _DepartmentID = DepartmentID;
            }

            if (TermID != 0)
            {
                _TermID = TermID;
            }

            // Only the exact string "false" sets a filter value. With the defaults,
            // Registered="true" leaves _Registered null and Canceled="false" sets _Canceled to
            // false. Any other text, such as "False", also leaves the value null.
            if (Registered == "false")
            {
                _Registered = false;
            }

            if (Canceled == "false")
            {
                _Canceled = false;
            }

            // 1 and Int32.MaxValue are passed as the first two arguments so that the whole
            // matching set comes back in one table. BranchID comes from the cookie and is 0 when
            // the cookie is missing.
            var WaitingList = QuameTia.WaitingList.SelectAllWaitingListDT(1, Int32.MaxValue, SearchText, true, CourseID, _TermID, null, _Registered, _DepartmentID, BranchID, _Canceled);
            report.RegData("SelectWaitingList", WaitingList);

            // The branch table is loaded once for the cookie's branch, not once per row.
            var SelectPub_Branch = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", SelectPub_Branch);

            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }
        #endregion
        #region WaitingListSalary
        /// <summary>
        /// Page action for the waiting-list salary report. The heading is the same as the other
        /// page actions; only the data action name differs.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult WSalary(long ID = 0, string ReportID = "0")
        {
            ViewBag.GetReport = "GetWSalaryReport";

            if (ReportID != "0")
            {
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(Int64.Parse(ReportID)).Report_Language;
            }

            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Prints the payment record given by ID, together with the waiting-list entries and
        /// branches its rows refer to.
        /// </summary>
        public ActionResult GetWSalaryReport(long ID = 0, string ReportID = "0")
        {
            var CompanyID = 0L;
            var BranchID = 0L;

            if (Request.Cookies["Solmedex"] != null)
            {
                var Cookie = new HttpCookie("Solmedex");

                Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                {
                    CompanyID = Int64.Parse(Cookie["CompanyID"]);
                }

                if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                {
                    BranchID = Int64.Parse(Cookie["BranchID"]);
                }
            }

            var report = new StiReport();

            if (ReportID == "0")
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/WaitingListSalary.mrt"));
            }
            else
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + Pub_Report.SelectPub_Report(Int64.Parse(ReportID)).Report_File));
            }

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // The payment rows drive everything below: each row's Payment_WaitingList_Ref and
            // Payment_Branch_Ref are used to fetch the related tables.
            var CashPaymentCredit = QuameTia.CashPaymentCredit.SelectCashPaymentCreditDT(ID, null);
            report.RegData("SelectCashPaymentCredit", CashPaymentCredit);

            var WaitingList = new DataTable("SelectWaitingList");
            // If several payment rows point to the same waiting list, that list is fetched and
            // merged once per row.
            foreach (DataRow item in CashPaymentCredit.Rows)
            {
                WaitingList.Merge(QuameTia.WaitingList.SelectWaitingListDT(Convert.ToInt64(item["Payment_WaitingList_Ref"])));
            }
            report.RegData("SelectWaitingList", WaitingList);

            var SelectPub_Branch = new DataTable("SelectPub_Branch");
            foreach (DataRow item in CashPaymentCredit.Rows)
            {
                SelectPub_Branch.Merge(QuameTia.Pub_Branch.SelectPub_BranchDT(Convert.ToInt64(item["Payment_Branch_Ref"])));
            }
            report.RegData("SelectPub_Branch", SelectPub_Branch);

            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }
        #endregion
        #region PersonelPaymentSalary
        /// <summary>
        /// Page action for the personnel payment salary report, paired with GetPSalaryReport.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult PSalary(long ID = 0, string ReportID = "0")
        {
            ViewBag.GetReport = "GetPSalaryReport";

            if (ReportID != "0")
            {
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(Int64.Parse(ReportID)).Report_Language;
            }

            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// This report has the same shape as GetWSalaryReport, but the rows of payment ID are
        /// joined to personnel payments through Payment_PersonelPayment_Ref instead of to waiting
        /// lists.
        /// </summary>
        public ActionResult GetPSalaryReport(long ID = 0, string ReportID = "0")
        {
            var CompanyID = 0L;
            var BranchID = 0L;

            if (Request.Cookies["Solmedex"] != null)
            {
                var Cookie = new HttpCookie("Solmedex");

                Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                {
                    CompanyID = Int64.Parse(Cookie["CompanyID"]);
                }

                if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                {
                    BranchID = Int64.Parse(Cookie["BranchID"]);
                }
            }

            var report = new StiReport();

            if (ReportID == "0")
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/PersonelPaymentSalary.mrt"));
            }
            else
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + Pub_Report.SelectPub_Report(Int64.Parse(ReportID)).Report_File));
            }

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            var CashPaymentCredit = QuameTia.CashPaymentCredit.SelectCashPaymentCreditDT(ID, null);
            report.RegData("SelectCashPaymentCredit", CashPaymentCredit);

            var PersonelPayment = new DataTable("SelectPersonelPayment");
            // Each payment row triggers one SelectPersonelPaymentDT call, and the results are
            // merged under the name SelectPersonelPayment that the template binds to.
            foreach (DataRow item in CashPaymentCredit.Rows)
            {
                PersonelPayment.Merge(QuameTia.PersonelPayment.SelectPersonelPaymentDT(Convert.ToInt64(item["Payment_PersonelPayment_Ref"])));
            }
            report.RegData("SelectPersonelPayment", PersonelPayment);

            var SelectPub_Branch = new DataTable("SelectPub_Branch");
            foreach (DataRow item in CashPaymentCredit.Rows)
            {
                SelectPub_Branch.Merge(QuameTia.Pub_Branch.SelectPub_BranchDT(Convert.ToInt64(item["Payment_Branch_Ref"])));
            }
            report.RegData("SelectPub_Branch", SelectPub_Branch);

            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }
        #endregion
        #region TeacherPaymentSalary
        /// <summary>
        /// Page action for the teacher payment salary report, paired with GetTSalaryReport.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult TSalary(long ID = 0, string ReportID = "0")
        {
            ViewBag.GetReport = "GetTSalaryReport";

            if (ReportID != "0")
            {
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(Int64.Parse(ReportID)).Report_Language;
            }

            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Unlike the other salary reports, this one starts from SelectPersonelPremiumPaymentDT(ID)
        /// instead of the cash payment record.
        /// </summary>
        public ActionResult GetTSalaryReport(long ID = 0, string ReportID = "0")
        {
            var CompanyID = 0L;
            var BranchID = 0L;

            if (Request.Cookies["Solmedex"] != null)
            {
                var Cookie = new HttpCookie("Solmedex");

                Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                {
                    CompanyID = Int64.Parse(Cookie["CompanyID"]);
                }

                if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                {
                    BranchID = Int64.Parse(Cookie["BranchID"]);
                }
            }

            var report = new StiReport();

            if (ReportID == "0")
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/TeacherPaymentSalary.mrt"));
            }
            else
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + Pub_Report.SelectPub_Report(Int64.Parse(ReportID)).Report_File));
            }

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            var PersonelPremiumPayment = QuameTia.PersonelPremiumPayment.SelectPersonelPremiumPaymentDT(ID);
            report.RegData("SelectPersonelPremiumPayment", PersonelPremiumPayment);

            var SelectPub_Branch = new DataTable("SelectPub_Branch");
            // The premium-payment rows must carry a Payment_Branch_Ref column, because
            // Convert.ToInt64 on each row's value selects the branch merged into SelectPub_Branch.
            foreach (DataRow item in PersonelPremiumPayment.Rows)
            {
                SelectPub_Branch.Merge(QuameTia.Pub_Branch.SelectPub_BranchDT(Convert.ToInt64(item["Payment_Branch_Ref"])));
            }
            report.RegData("SelectPub_Branch", SelectPub_Branch);

            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }
        #endregion
        #region Statement
        /// <summary>
        /// Page action for the statement report. It names GetStatementReport as its data action and
        /// follows the same ReportID and language rules as the other page actions.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Statement(long ID = 0, string ReportID = "0")
        {
            ViewBag.GetReport = "GetStatementReport";

            if (ReportID != "0")
            {
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(Int64.Parse(ReportID)).Report_Language;
            }

            return View("~/Views/Report.cshtml");
        }
        #endregion
        #endregion
    }
}
