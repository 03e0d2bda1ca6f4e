/*
 * Builds Stimulsoft reports for statements, personnel payments, personnel premiums and free exam
 * details for a user in the Branch role. Each report uses two actions. The view action stores the
 * name of its data action in ViewBag.GetReport and returns the shared Report.cshtml view. The data
 * action reads CompanyID and BranchID from the decrypted auth cookie and loads an .mrt template.
 * It then clears the template's own databases and data sources, registers DataTables under the
 * names the template binds to, calls Synchronize, and only after that sets dictionary variables.
 * Most data actions refuse rows whose branch differs from the cookie's branch.
 */
using Microsoft.CSharp.RuntimeBinder;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Mvc;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public partial class BStimulController : Controller
    {
        /// <summary>
        /// Builds the statement report for statement ID, with its details, its customers and the
        /// branch, all gathered from the statement rows.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult GetStatementReport(long ID = 0, string ReportID = "0")
        {
            // Both IDs stay 0 when the cookie is missing or a key is empty, so every later company
            // path and branch filter then uses 0.
            long CompanyID = 0;
            long BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                // long.Parse throws a FormatException if a decrypted value is not numeric, which
                // fails the whole request.
                HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    CompanyID = long.Parse(authCookie["CompanyID"]);
                if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    BranchID = long.Parse(authCookie["BranchID"]);
            }

            StiReport report = new StiReport();
            // ReportID "0" picks the company's default template. Any other value is parsed and its
            // stored Report_File is appended right after the company ID. For example, company 5
            // and Report_File "/BStimul/X.mrt" give "~/Mrt/5/BStimul/X.mrt", so the stored value
            // must start with a separator.
            if (ReportID == "0")
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/Statement.mrt"));
            else
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));
            // Removing the template's design-time connections and sources leaves only the tables
            // registered below to feed the report.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            DataTable dtSelectStatements = QuameTia.Statements.SelectStatementsDT(ID);
            report.RegData("SelectStatements", dtSelectStatements);

            // The table name must match the name passed to RegData. Merge appends each statement's
            // detail rows into this one table.
            DataTable dtSelectAllStatementDetails = new DataTable("SelectAllStatementDetails");
            foreach (DataRow dr in dtSelectStatements.Rows)
            {
                // One row from another branch aborts the whole request with a 404 before any data
                // reaches the viewer.
                if (Convert.ToInt64(dr["Statement_Branch_Ref"]) != BranchID)
                    throw new HttpException(404, "Report not found");
                dtSelectAllStatementDetails.Merge(QuameTia.StatementDetails.SelectAllStatementDetailsDT(Convert.ToInt64(dr["Statement_ID"])));
            }
            report.RegData("SelectAllStatementDetails", dtSelectAllStatementDetails);

            DataTable dtSelectCustomer = new DataTable("SelectCustomer");
            // The lookup runs once per statement row, using that row's customer and branch
            // references.
            foreach (DataRow dr in dtSelectStatements.Rows)
            {
                dtSelectCustomer.Merge(QuameTia.BranchCustomer.SelectBranchCustomerDT(Convert.ToInt64(dr["Statement_Customer_Ref"]), Convert.ToInt64(dr["Statement_Branch_Ref"]), 2));
            }
            report.RegData("SelectCustomer", dtSelectCustomer);


            // One branch lookup runs per statement row, and the results are merged into a single
            // SelectPub_Branch table.
            DataTable dtSelectPub_Branch = new DataTable("SelectPub_Branch");
            foreach (DataRow dr in dtSelectStatements.Rows)
            {
                dtSelectPub_Branch.Merge(QuameTia.Pub_Branch.SelectPub_BranchDT(Convert.ToInt64(dr["Statement_Branch_Ref"])));
            }
            report.RegData("SelectPub_Branch", dtSelectPub_Branch);
            // Synchronize creates the dictionary columns from the registered tables, so it must
            // come after every RegData call and before variables are set.
            report.Dictionary.Synchronize();

            // Removing RawUrl (path and query) from the full request URL leaves only the scheme,
            // host and port. Templates use this value as the site root.
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// Sets only the data action name and, for a stored report, its language. The filter
        /// parameters are not read in this action.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult PersonelPayment(long TermID = 0, long CustomerID = 0, long CustomerGroupID = 0, string ReportID = "0")
        {
            ViewBag.GetReport = "GetPersonelPaymentReport";

            if (ReportID != "0")
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;

            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Lists personnel payments for the cookie's company and branch, optionally filtered by
        /// customer, customer group and a date range.
        /// </summary>
        public ActionResult GetPersonelPaymentReport(long CustomerID = 0, long CustomerGroupID = 0, string FromDate = "", string ToDate = "", string ReportID = "0")
        {
            long CompanyID = 0;
            long BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    CompanyID = long.Parse(authCookie["CompanyID"]);
                if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    BranchID = long.Parse(authCookie["BranchID"]);
            }

            StiReport report = new StiReport();
            if (ReportID == "0")
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/PersonelPayment.mrt"));
            else
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // A value of 0 or an empty string is passed on as null instead of being sent as a
            // literal filter value.
            long? TmpCustomerID = null;
            long? TmpCustomerGroupID = null;
            DateTime? TmpFromDate = null;
            DateTime? TmpToDate = null;

            if (CustomerID != 0)
                TmpCustomerID = CustomerID;

            if (CustomerGroupID != 0)
                TmpCustomerGroupID = CustomerGroupID;

            if (FromDate != "")
                TmpFromDate = QuameTia.GlobalFunctions.ConvertPersianDate(FromDate);

            // The end date is set to 23:59:59.996 of that day, so payments made any time on the
            // ToDate day still fall inside the range.
            if (ToDate != "")
                TmpToDate = QuameTia.GlobalFunctions.ConvertPersianDateTime(ToDate, 23, 59, 59, 996);

            DataTable dtSelectAllPersonelPayment = QuameTia.PersonelPayment.SelectAllPersonelPaymentDT(CompanyID, BranchID, TmpCustomerID, TmpCustomerGroupID, TmpFromDate, TmpToDate);
            report.RegData("SelectAllPersonelPayment", dtSelectAllPersonelPayment);

            DataTable dtSelectPub_Branch = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dtSelectPub_Branch);
            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// View action for one payment's detail report. It points the shared view at
        /// GetPersonelPaymentDetailsReport.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult PersonelPaymentDetails(long ID = 0, string ReportID = "0")
        {
            ViewBag.GetReport = "GetPersonelPaymentDetailsReport";

            if (ReportID != "0")
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;

            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Builds one payment's report from its header, its detail rows and its cash payment
        /// credits. The header's premium and deficit sums are then turned into money strings.
        /// </summary>
        public ActionResult GetPersonelPaymentDetailsReport(long ID = 0, string ReportID = "0")
        {
            long CompanyID = 0;
            long BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    CompanyID = long.Parse(authCookie["CompanyID"]);
                if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    BranchID = long.Parse(authCookie["BranchID"]);
            }

            StiReport report = new StiReport();
            if (ReportID == "0")
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/PersonelPaymentDetails.mrt"));
            else
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // The single payment object is wrapped in a one-item list so that ConvertToDataTable
            // produces a one-row table named SelectPersonelPayment.
            QuameTia.PersonelPayment objPersonelPayment = QuameTia.PersonelPayment.SelectPersonelPayment(ID);
            DataTable dtSelectPersonelPayment = QuameTia.GlobalFunctions.ConvertToDataTable<QuameTia.PersonelPayment>(new List<QuameTia.PersonelPayment> { objPersonelPayment }, "SelectPersonelPayment");
            report.RegData("SelectPersonelPayment", dtSelectPersonelPayment);

            DataTable dtSelectAllPersonelPaymentsDetails = QuameTia.GlobalFunctions.ConvertToDataTable<QuameTia.PersonelPaymentsDetails>(QuameTia.PersonelPaymentsDetails.SelectAllPersonelPaymentsDetails(ID), "SelectAllPersonelPaymentsDetails");
            report.RegData("SelectAllPersonelPaymentsDetails", dtSelectAllPersonelPaymentsDetails);

            // The payment ID goes in the eighth of fourteen filter positions, and every other
            // filter is null.
            DataTable dtSelectAllCashPaymentCredit = QuameTia.CashPaymentCredit.SelectAllCashPaymentCreditDT(null, null, null, null, null, null, null, ID, null, null, null, null, null, null);
            report.RegData("SelectAllCashPaymentCredit", dtSelectAllCashPaymentCredit);

            DataTable dtSelectPub_Branch = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dtSelectPub_Branch);
            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            // These variables are set after Synchronize. Total is premium minus deficit, so sums
            // of 500000 and 120000 give 380000 before GetStringMoney formats it.
            report.Dictionary.Variables["Increase"].Value = QuameTia.GlobalFunctions.GetStringMoney(objPersonelPayment.PersonelPayments_SumPremium);
            report.Dictionary.Variables["Decrease"].Value = QuameTia.GlobalFunctions.GetStringMoney(objPersonelPayment.PersonelPayments_SumDeficit);
            report.Dictionary.Variables["Total"].Value = QuameTia.GlobalFunctions.GetStringMoney(objPersonelPayment.PersonelPayments_SumPremium - objPersonelPayment.PersonelPayments_SumDeficit);

            return StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// View action for a premium's detail report. CustomerID and TableType are passed on to the
        /// data action by the viewer, not read here.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult PersonelPremiumDetails(long ID = 0, string CustomerID = "0", string TableType = "0", string ReportID = "0")
        {
            ViewBag.GetReport = "GetPersonelPremiumDetailsReport";

            if (ReportID != "0")
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;

            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Chooses between a teacher-work layout and a premium-details layout, based on the
        /// premium's type code.
        /// </summary>
        public ActionResult GetPersonelPremiumDetailsReport(long ID = 0, string CustomerID = "0", string TableType = "0", string ReportID = "0")
        {
            long CompanyID = 0;
            long BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    CompanyID = long.Parse(authCookie["CompanyID"]);
                if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    BranchID = long.Parse(authCookie["BranchID"]);
            }

            StiReport report = new StiReport();
            // This first load is replaced by the second load in either branch below, so the later
            // template is the one that gets rendered.
            if (ReportID == "0")
                report.Load(MapPremiumDetailsPath(CompanyID, TableType));
            else
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // CustomerID "0" means no customer filter. Any other value must parse as a long.
            long? TmpCustomerID = null;
            if (CustomerID != "0")
                TmpCustomerID = long.Parse(CustomerID);

            QuameTia.PersonelPremiums objPersonelPremiums = QuameTia.PersonelPremiums.SelectPersonelPremiums(ID);
            // Type code 11 selects the TeacherWork template and its data. Every other code uses
            // the PersonelPremiumDetails template chosen by TableType.
            if (objPersonelPremiums.PremiumType_TypeCode == 11)
            {
                if (ReportID == "0")
                    report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/TeacherWork.mrt"));
                else
                    report.Load(Server.MapPath("~/Mrt/" + CompanyID + QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));

                // The sources are cleared again because the second Load brings back the new
                // template's own sources.
                report.Dictionary.Databases.Clear();
                report.Dictionary.DataSources.Clear();

                DataTable dtSelectAllTeacherWorks = QuameTia.TeacherWorks.SelectAllTeacherWorksReportDT(objPersonelPremiums.PersonelPremium_ID, TmpCustomerID);
                report.RegData("SelectAllTeacherWorksReport", dtSelectAllTeacherWorks);
            }
            else
            {
                if (ReportID == "0")
                    report.Load(MapPremiumDetailsPath(CompanyID, TableType));
                else
                    report.Load(Server.MapPath("~/Mrt/" + CompanyID + QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));
                report.Dictionary.Databases.Clear();
                report.Dictionary.DataSources.Clear();

                // The single premium object becomes a one-row table named SelectPersonelPremiums.
                DataTable dtSelectPersonelPremiums = QuameTia.GlobalFunctions.ConvertToDataTable<QuameTia.PersonelPremiums>(new List<QuameTia.PersonelPremiums> { objPersonelPremiums }, "SelectPersonelPremiums");
                report.RegData("SelectPersonelPremiums", dtSelectPersonelPremiums);

                DataTable dtSelectAllPersonelPremiumDetails = QuameTia.PersonelPremiumDetails.SelectAllPersonelPremiumDetailsDT(ID, TmpCustomerID);
                report.RegData("SelectAllPersonelPremiumDetails", dtSelectAllPersonelPremiumDetails);
            }
            // The branch table comes from the cookie's branch and is registered in both paths,
            // before the single Synchronize.
            DataTable dtSelectPub_Branch = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", dtSelectPub_Branch);
            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            // Only the type-11 template receives PersonelPremiumName.
            if (objPersonelPremiums.PremiumType_TypeCode == 11)
                report.Dictionary.Variables["PersonelPremiumName"].Value = objPersonelPremiums.PersonelPremium_Name;

            return StiMvcViewer.GetReportResult(report);

        }

        /// <summary>
        /// Resolves the template path from TableType and rejects any result outside the company's
        /// BStimul folder. The base folder gets exactly one trailing separator, so a sibling such
        /// as "BStimul2" cannot pass the prefix test. For example, TableType "2" gives
        /// ".../BStimul/PersonelPremiumDetails2.mrt". A TableType of "/../../x" resolves above the
        /// folder and throws a 404.
        /// </summary>
        private string MapPremiumDetailsPath(long CompanyID, string TableType)
        {
            string baseDir = Path.GetFullPath(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/")).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string path = Path.GetFullPath(Path.Combine(baseDir, "PersonelPremiumDetails" + TableType + ".mrt"));
            if (!path.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                throw new HttpException(404, "Report not found");
            return path;
        }

        /// <summary>
        /// View action for a free exam details report. It points the shared view at
        /// GetFreeExamDetailsReport.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult FreeExamDetails(long ID = 0, string ReportID = "0")
        {
            ViewBag.GetReport = "GetFreeExamDetailsReport";

            if (ReportID != "0")
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;

            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Builds the free exam details report, with the cash payment credits and branch for each
        /// detail row.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult GetFreeExamDetailsReport(long ID = 0, string ReportID = "0")
        {
            long CompanyID = 0;
            long BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    CompanyID = long.Parse(authCookie["CompanyID"]);
                if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    BranchID = long.Parse(authCookie["BranchID"]);
            }

            StiReport report = new StiReport();
            if (ReportID == "0")
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/FreeExamDetails.mrt"));
            else
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            DataTable dtSelectFreeExamDetails = QuameTia.FreeExamDetails.SelectFreeExamDetailsDT(ID);
            report.RegData("SelectFreeExamDetails", dtSelectFreeExamDetails);

            DataTable dtSelectAllCashPaymentCredit = new DataTable("SelectAllCashPaymentCredit");
            // Every detail row is checked against the cookie branch before its credits are merged.
            // One mismatch throws a 404.
            foreach (DataRow dr in dtSelectFreeExamDetails.Rows)
            {
                if (Convert.ToInt64(dr["FreeExam_Branch_Ref"]) != BranchID)
                    throw new HttpException(404, "Report not found");
                // The detail row's FreeExamDtl_ID goes in the ninth of fourteen filter positions,
                // and the rest are null.
                dtSelectAllCashPaymentCredit.Merge(QuameTia.CashPaymentCredit.SelectAllCashPaymentCreditDT(null, null, null, null, null, null, null, null, Convert.ToInt64(dr["FreeExamDtl_ID"]), null, null, null, null, null));
            }
            report.RegData("SelectAllCashPaymentCredit", dtSelectAllCashPaymentCredit);

            DataTable dtSelectPub_Branch = new DataTable("SelectPub_Branch");
            // One branch lookup runs per detail row, and the results are merged into one table.
            foreach (DataRow dr in dtSelectFreeExamDetails.Rows)
            {
                dtSelectPub_Branch.Merge(QuameTia.Pub_Branch.SelectPub_BranchDT(Convert.ToInt64(dr["FreeExam_Branch_Ref"])));
            }
            report.RegData("SelectPub_Branch", dtSelectPub_Branch);
            report.Dictionary.Synchronize();

            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// View action that points the shared view at GetESalaryReport. It sets Language only when
        /// a stored report is chosen.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult ESalary(long ID = 0, string ReportID = "0")
        {
            ViewBag.GetReport = "GetESalaryReport";

            if (ReportID != "0")
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;

            return View("~/Views/Report.cshtml");
        }

    }
}
