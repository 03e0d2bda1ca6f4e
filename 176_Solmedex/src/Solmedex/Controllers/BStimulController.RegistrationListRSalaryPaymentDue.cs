/*
 * Builds Stimulsoft reports about class registrations: a cancelled registration, a filtered
 * registration list, the payment behind a salary, and a registration's due payments. Page actions
 * put the name of a data action in ViewBag.GetReport and render the shared Report view. Data
 * actions read the company, and where they use them the branch and user, from the decrypted
 * application cookie. They then load the default or stored .mrt template, clear its sources and
 * register freshly queried tables. Child tables are built by looping over the parent rows and
 * merging each lookup into one named table. Where a template needs parent-child links,
 * StiDataRelation objects are added after a first Synchronize and followed by a second one.
 */
using ClosedXML.Excel;
using Newtonsoft.Json;
using QuameTia;
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;
using Stimulsoft.Report.Mvc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Mvc;
using ZarinPal;
namespace Solmedex.Controllers
{
    public partial class BStimulController : Controller
    {
        /// <summary>
        /// Report for cancelled registration ID. It registers the registration, its class times,
        /// payments, prices and branch, and ties them together with three relations keyed on the
        /// registration.
        /// </summary>
        public ActionResult GetRegistrationCanceledReport(long ID = 0, string ReportID = "0")
        {
            long CompanyID = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    // Only CompanyID is kept; it selects the template folder.
                    CompanyID = long.Parse(cookie["CompanyID"]);
                }
                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                {
                    long.Parse(cookie["BranchID"]);
                }
            }

            Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();
            if (ReportID == "0")
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/RegistrationCanceled.mrt"));
            }
            else
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));
            }
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // The registration is fetched by ID, but the child lookups loop over its rows. An
            // empty result therefore gives empty child tables and an empty report.
            DataTable SelectRegistrationTable;
            SelectRegistrationTable = QuameTia.Registration.SelectRegistrationDT(ID);
            report.RegData("SelectRegistration", SelectRegistrationTable);

            // Class times are looked up by each registration row's Registration_Class_Ref and
            // merged into one table named SelectAllClassTimes. The first Merge supplies the
            // columns.
            DataTable SelectAllClassTimesTable = new DataTable("SelectAllClassTimes");
            foreach (DataRow Registrationrow in SelectRegistrationTable.Rows)
            {
                SelectAllClassTimesTable.Merge(QuameTia.ClassTimes.SelectAllClassTimesDT(System.Convert.ToInt64(Registrationrow["Registration_Class_Ref"])));
            }
            report.RegData("SelectAllClassTimes", SelectAllClassTimesTable);

            DataTable SelectAllCashPaymentCreditTable = new DataTable("SelectAllCashPaymentCredit");
            foreach (DataRow Registrationrow in SelectRegistrationTable.Rows)
            {
                // Payments are selected with only the registration ID and a final true set; every
                // other criterion is null.
                SelectAllCashPaymentCreditTable.Merge(QuameTia.CashPaymentCredit.SelectAllCashPaymentCreditDT(null,null,null,System.Convert.ToInt64(Registrationrow["Registration_ID"]),null,null, null, null, null, null, null,null,true));
            }
            report.RegData("SelectAllCashPaymentCredit", SelectAllCashPaymentCreditTable);

            DataTable SelectRegistrationPricesTable = new DataTable("SelectRegistrationPrices");
            foreach (DataRow Registrationrow in SelectRegistrationTable.Rows)
            {
                SelectRegistrationPricesTable.Merge(QuameTia.RegistrationPrices.SelectRegistrationPricesDT(System.Convert.ToInt64(Registrationrow["Registration_ID"])));
            }
            report.RegData("SelectRegistrationPrices", SelectRegistrationPricesTable);

            DataTable SelectPub_BranchTable = new DataTable("SelectPub_Branch");
            foreach (DataRow Registrationrow in SelectRegistrationTable.Rows)
            {
                // The branch is taken from the registration's Class_Branch_Ref, not from the
                // cookie.
                SelectPub_BranchTable.Merge(QuameTia.Pub_Branch.SelectPub_BranchDT(System.Convert.ToInt64(Registrationrow["Class_Branch_Ref"])));
            }
            report.RegData("SelectPub_Branch", SelectPub_BranchTable);

            // The first Synchronize creates the dictionary data sources that the relations below
            // look up by name. Without it those lookups would find nothing.
            report.Dictionary.Synchronize();

            // TimeRelation makes SelectRegistration the parent and SelectAllClassTimes the child,
            // matching Registration_Class_Ref to ClassTime_Class_Ref.
            StiDataRelation relation1 = new StiDataRelation("TimeRelation", "ClassTime", "ClassTime",
                report.Dictionary.DataSources["SelectRegistration"],
                report.Dictionary.DataSources["SelectAllClassTimes"],
                new string[] { "Registration_Class_Ref" }, new string[] { "ClassTime_Class_Ref" });
            report.Dictionary.RegRelation(relation1, false);
            report.Dictionary.Relations.Add(relation1);

            // PriceRelation matches Registration_ID on both sides, while PaymentRelation below
            // matches Registration_ID to Payment_Registration_Ref.
            StiDataRelation relation2 = new StiDataRelation("PriceRelation", "RegistrationPrice", "RegistrationPrice",
                report.Dictionary.DataSources["SelectRegistration"],
                report.Dictionary.DataSources["SelectRegistrationPrices"],
                new string[] { "Registration_ID" }, new string[] { "Registration_ID" });
            report.Dictionary.RegRelation(relation2, false);
            report.Dictionary.Relations.Add(relation2);

            StiDataRelation relation3 = new StiDataRelation("PaymentRelation", "RegistrationPayment", "RegistrationPayment",
                report.Dictionary.DataSources["SelectRegistration"],
                report.Dictionary.DataSources["SelectAllCashPaymentCredit"],
                new string[] { "Registration_ID" }, new string[] { "Payment_Registration_Ref" });
            report.Dictionary.RegRelation(relation3, false);
            report.Dictionary.Relations.Add(relation3);

            // The second Synchronize brings the three added relations into the dictionary before
            // the report is returned.
            report.Dictionary.Synchronize();

            string Root = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            report.Dictionary.Variables["RootUrl"].Value = Root;
            return StiMvcViewer.GetReportResult(report);
        }
        /// <summary>
        /// Page action; only ReportID is read here, to pick the viewer language of a stored report.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult RegistrationList(long ID = 0, long DepartmentID = 0,long TermID = 0,string ReportID = "0")
        {
            ViewBag.GetReport = "GetRegistrationListReport";
            if (ReportID != "0")
            {
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            }
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Lists the registrations of the cookie's branch and user, narrowed by ID and by optional
        /// term and department, with the payments and prices of each.
        /// </summary>
        public ActionResult GetRegistrationListReport(long ID = 0, long DepartmentID = 0, long TermID = 0, string ReportID = "0")
        {
            long BranchID = 0;
            long CompanyID = 0;
            // Read from the cookie and passed to the registration query as its user criterion.
            long UserID = 0;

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
                if (!string.IsNullOrEmpty(cookie["UserID"]))
                {
                    UserID = long.Parse(cookie["UserID"]);
                }
            }

            Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();
            if (ReportID == "0")
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/RegistrationList.mrt"));
            }
            else
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));
            }
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // A zero means no filter and leaves the value null. For example, TermID 3 with
            // DepartmentID 0 filters by term only. DepartmentID is carried in SearchCourse.
            long? SearchTerm = null;
            long? SearchCourse = null;
            if (DepartmentID != 0)
            {
                SearchCourse = DepartmentID;
            }
            if (TermID != 0)
            {
                SearchTerm = TermID;
            }
            // Page 1 with a page size of int.MaxValue returns every match. The set criteria are
            // UserID, ID, term, course and BranchID, and the rest are null or fixed.
            DataTable SelectRegistrationInfoTable = QuameTia.Registration.SelectAllRegistrationDT(1,int.MaxValue,UserID,null,true,null,null, ID, SearchTerm,null,SearchCourse, null, null, null, BranchID);

            report.RegData("SelectRegistration", SelectRegistrationInfoTable);

            DataTable SelectAllCashPaymentCreditTable = new DataTable("SelectAllCashPaymentCredit");
            foreach (DataRow Registrationrow in SelectRegistrationInfoTable.Rows)
            {
                // Same payment lookup by registration as in the cancelled report, except that the
                // last argument is false.
                SelectAllCashPaymentCreditTable.Merge(QuameTia.CashPaymentCredit.SelectAllCashPaymentCreditDT(null, null, null, System.Convert.ToInt64(Registrationrow["Registration_ID"]), null, null, null, null, null, null, null,null,false));
            }
            report.RegData("SelectAllCashPaymentCredit", SelectAllCashPaymentCreditTable);

            DataTable SelectRegistrationPricesTable = new DataTable("SelectRegistrationPrices");
            foreach (DataRow Registrationrow in SelectRegistrationInfoTable.Rows)
            {
                SelectRegistrationPricesTable.Merge(QuameTia.RegistrationPrices.SelectRegistrationPricesDT(System.Convert.ToInt64(Registrationrow["Registration_ID"])));
            }
            report.RegData("SelectRegistrationPrices", SelectRegistrationPricesTable);

            // One branch row, taken from the cookie's BranchID rather than from the registrations.
            DataTable SelectPub_BranchTable = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            report.RegData("SelectPub_Branch", SelectPub_BranchTable);

            // No relations are added, so the report receives four independent sources.
            report.Dictionary.Synchronize();


            string Root = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            report.Dictionary.Variables["RootUrl"].Value = Root;
            return StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// Page action; only ReportID is read here, to pick the viewer language of a stored report.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult RSalary(long ID = 0,string ReportID = "0")
        {
            ViewBag.GetReport = "GetRSalaryReport";
            if (ReportID != "0")
            {
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            }
            return View("~/Views/Report.cshtml");
        }
        /// <summary>
        /// Starts from payment credit ID and works outward. For each payment row it fetches the
        /// registration and prices through Payment_Registration_Ref, and the branch through
        /// Payment_Branch_Ref.
        /// </summary>
        public ActionResult GetRSalaryReport(long ID = 0, string ReportID = "0")
        {
            long CompanyID = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyID = long.Parse(cookie["CompanyID"]);
                }
                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                {
                    long.Parse(cookie["BranchID"]);
                }
            }

            Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();
            if (ReportID == "0")
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/RegistrationSalary.mrt"));
            }
            else
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));
            }
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // One payment credit by ID, with null as the second argument.
            DataTable SelectCashPaymentCreditTable = QuameTia.CashPaymentCredit.SelectCashPaymentCreditDT(ID, null);
            report.RegData("SelectCashPaymentCredit", SelectCashPaymentCreditTable);

            // One registration is merged per payment row, into a table named to match its
            // registered source.
            DataTable SelectRegistrationTable = new DataTable("SelectRegistration");
            foreach (DataRow CashPaymentCreditrow in SelectCashPaymentCreditTable.Rows)
            {
                SelectRegistrationTable.Merge(QuameTia.Registration.SelectRegistrationDT(System.Convert.ToInt64(CashPaymentCreditrow["Payment_Registration_Ref"])));
            }
            report.RegData("SelectRegistration", SelectRegistrationTable);

            DataTable SelectRegistrationPricesTable = new DataTable("SelectRegistrationPrices");
            foreach (DataRow CashPaymentCreditrow in SelectCashPaymentCreditTable.Rows)
            {
                SelectRegistrationPricesTable.Merge(QuameTia.RegistrationPrices.SelectRegistrationPricesDT(System.Convert.ToInt64(CashPaymentCreditrow["Payment_Registration_Ref"])));
            }
            report.RegData("SelectRegistrationPrices", SelectRegistrationPricesTable);

            DataTable SelectPub_BranchTable = new DataTable("SelectPub_Branch");
            foreach (DataRow CashPaymentCreditrow in SelectCashPaymentCreditTable.Rows)
            {
                // The branch comes from each payment row, so a payment of another branch brings in
                // that branch's row.
                SelectPub_BranchTable.Merge(QuameTia.Pub_Branch.SelectPub_BranchDT(System.Convert.ToInt64(CashPaymentCreditrow["Payment_Branch_Ref"])));
            }
            report.RegData("SelectPub_Branch", SelectPub_BranchTable);

            // Sources are registered without relations before the single Synchronize.
            report.Dictionary.Synchronize();

            string Root = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            report.Dictionary.Variables["RootUrl"].Value = Root;
            return StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// Page action; only ReportID is read here, to pick the viewer language of a stored report.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult PaymentDue(long ID = 0, string ReportID = "0")
        {
            ViewBag.GetReport = "GetPaymentDueReport";
            if (ReportID != "0")
            {
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            }
            return View("~/Views/Report.cshtml");
        }
        /// <summary>
        /// For registration ID it registers payments, due entries, due prices and branch. Each is
        /// looked up by the Registration_ID or Class_Branch_Ref of the registration rows.
        /// </summary>
        public ActionResult GetPaymentDueReport(long ID = 0, string ReportID = "0")
        {
            long CompanyID = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyID = long.Parse(cookie["CompanyID"]);
                }
                if (!string.IsNullOrEmpty(cookie["BranchID"]))
                {
                    long.Parse(cookie["BranchID"]);
                }
            }

            Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();
            if (ReportID == "0")
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/PaymentDue.mrt"));
            }
            else
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));
            }
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            DataTable SelectRegistrationTable = QuameTia.Registration.SelectRegistrationDT(ID);
            report.RegData("SelectRegistration", SelectRegistrationTable);

            DataTable SelectAllCashPaymentCreditTable = new DataTable("SelectAllCashPaymentCredit");
            foreach (DataRow Registrationrow in SelectRegistrationTable.Rows)
            {
                // Here the second-to-last argument is true and the last is null, which sets this
                // payment query apart from the cancelled and list reports.
                SelectAllCashPaymentCreditTable.Merge(QuameTia.CashPaymentCredit.SelectAllCashPaymentCreditDT(null, null, null, System.Convert.ToInt64(Registrationrow["Registration_ID"]), null, null, null, null, null, null, null,true,null));
            }
            report.RegData("SelectAllCashPaymentCredit", SelectAllCashPaymentCreditTable);

            DataTable SelectAllPaymentDueTable = new DataTable("SelectAllPaymentDue");
            foreach (DataRow Registrationrow in SelectRegistrationTable.Rows)
            {
                // Due entries and due prices are both keyed on Registration_ID, so the template
                // can match them against the registration.
                SelectAllPaymentDueTable.Merge(QuameTia.PaymentDue.SelectAllPaymentDueDT(System.Convert.ToInt64(Registrationrow["Registration_ID"])));
            }
            report.RegData("SelectAllPaymentDue", SelectAllPaymentDueTable);

            DataTable SelectPaymentDuePricesTable = new DataTable("SelectPaymentDuePrices");
            foreach (DataRow Registrationrow in SelectRegistrationTable.Rows)
            {
                SelectPaymentDuePricesTable.Merge(QuameTia.PaymentDuePrices.SelectPaymentDuePricesDT(System.Convert.ToInt64(Registrationrow["Registration_ID"])));
            }
            report.RegData("SelectPaymentDuePrices", SelectPaymentDuePricesTable);

            DataTable SelectPub_BranchTable = new DataTable("SelectPub_Branch");
            foreach (DataRow Registrationrow in SelectRegistrationTable.Rows)
            {
                // Branch from the registration's class, as in the cancelled report.
                SelectPub_BranchTable.Merge(QuameTia.Pub_Branch.SelectPub_BranchDT(System.Convert.ToInt64(Registrationrow["Class_Branch_Ref"])));
            }
            report.RegData("SelectPub_Branch", SelectPub_BranchTable);

            // A single Synchronize with no relations added.
            report.Dictionary.Synchronize();

            string Root = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            report.Dictionary.Variables["RootUrl"].Value = Root;
            return StiMvcViewer.GetReportResult(report);
        }
        /// <summary>
        /// Page action naming GetWaitingListReport for the viewer; only ReportID is read, to set
        /// the language of a stored report.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult WaitingList(long ID = 0, string ReportID = "0")
        {
            ViewBag.GetReport = "GetWaitingListReport";
            if (ReportID != "0")
            {
                ViewBag.Language = QuameTia.Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            }
            return View("~/Views/Report.cshtml");
        }
    }
}
