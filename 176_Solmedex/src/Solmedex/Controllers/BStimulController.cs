/*
 * Serves branch-role report pages and the Stimulsoft data behind them for students, teachers,
 * registrations and canceled registrations. Each report is a pair of actions: a page action puts
 * the name of its data action in ViewBag.GetReport and renders the shared Report view. The data
 * action then loads an .mrt template, registers DataTables, links them with master-detail
 * relations and returns the viewer result. Company and branch ids come from the decrypted
 * "Solmedex" cookie and stay 0 when the cookie or a key is absent. The registration page also
 * counts prints against a per-user access limit before it lets the report load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Stimulsoft.Report;
using Stimulsoft.Report.Dictionary;
using Stimulsoft.Report.Mvc;
using Newtonsoft.Json;
using QuameTia;

namespace Solmedex.Controllers
{
    public partial class BStimulController : Controller
    {
        #region Student

        /// <summary>
        /// Page action for the student report; the shared view uses ViewBag.GetReport to know which
        /// data action to call with the same ID and ReportID.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Student(long ID = 0, string ReportID = "0")
        {
            ViewBag.GetReport = "GetStudentReport";
            // ReportID "0" selects the built-in template and leaves ViewBag.Language unset; any
            // other value is parsed with long.Parse, so a non-numeric string throws here.
            if (ReportID != "0") ViewBag.Language = Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            return View("~/Views/Report.cshtml");
        }
        /// <summary>
        /// Builds the student report: one master table of branch customers with phone, discount and
        /// tag detail tables related to it by Customer_ID.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult GetStudentReport(long ID = 0, string ReportID = "0")
        {
            // Both ids stay 0 without the cookie, so the default template path becomes
            // ~/Mrt/0/BStimul/Student.mrt and the customer query runs with branch 0.
            long CompanyID = 0, BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!String.IsNullOrEmpty(aCookie["CompanyID"])) CompanyID = long.Parse(aCookie["CompanyID"]);
                if (!String.IsNullOrEmpty(aCookie["BranchID"])) BranchID = long.Parse(aCookie["BranchID"]);
            }
            StiReport report = new StiReport();
            // The custom path joins CompanyID and Report_File with no separator, so Report_File
            // must start with one; for example, company 5 and "/Custom/A.mrt" give
            // ~/Mrt/5/Custom/A.mrt.
            if (ReportID == "0") report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/Student.mrt"));
            else report.Load(Server.MapPath("~/Mrt/" + CompanyID + Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));

            // Removing the template's saved connections and sources leaves the tables registered
            // below as the report's only data.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // The third argument is 1 here and 2 in the teacher report; ID picks the customer and
            // BranchID limits it to the caller's branch.
            DataTable SelectBranchCustomer = BranchCustomer.SelectBranchCustomerDT(ID, BranchID, 1);
            report.RegData("SelectBranchCustomer", SelectBranchCustomer);

            // The table name matches the RegData name. Merge adds each customer's phone rows into
            // one table. With no customers, it stays without columns or rows.
            DataTable SelectAllCustomerPhone = new DataTable("SelectAllCustomerPhone");
            foreach (DataRow dr in SelectBranchCustomer.Rows)
            {
                SelectAllCustomerPhone.Merge(CustomerPhone.SelectAllCustomerPhoneDT(Convert.ToInt64(dr["Customer_ID"])));
            }
            report.RegData("SelectAllCustomerPhone", SelectAllCustomerPhone);

            DataTable SelectAllCustomerDiscount = new DataTable("SelectAllCustomerDiscount");
            foreach (DataRow dr in SelectBranchCustomer.Rows)
            {
                // Discounts are read per customer and per that row's branch reference, not the
                // cookie branch.
                SelectAllCustomerDiscount.Merge(CustomerDiscount.SelectAllCustomerDiscountDT(Convert.ToInt64(dr["Customer_ID"]), Convert.ToInt64(dr["CustomerBranchRel_Branch_Ref"])));
            }
            report.RegData("SelectAllCustomerDiscount", SelectAllCustomerDiscount);

            DataTable SelectAllCustomerTag = new DataTable("SelectAllCustomerTag");
            foreach (DataRow dr in SelectBranchCustomer.Rows)
            {
                SelectAllCustomerTag.Merge(CustomerTag.SelectAllCustomerTagDT(Convert.ToInt64(dr["Customer_ID"]), Convert.ToInt64(dr["CustomerBranchRel_Branch_Ref"])));
            }
            report.RegData("SelectAllCustomerTag", SelectAllCustomerTag);
            // Builds dictionary data sources from the registered tables; the relation code below
            // looks them up by name, so this must run first.
            report.Dictionary.Synchronize();

            // Parent SelectBranchCustomer.Customer_ID joins child
            // SelectAllCustomerDiscount.CustomerDiscountRel_Customer_Ref; template bands refer to
            // the relation by its name.
            StiDataRelation DiscountRelation = new StiDataRelation("DiscountRelation", "CustomerDiscount", "CustomerDiscount",
                report.Dictionary.DataSources["SelectBranchCustomer"], report.Dictionary.DataSources["SelectAllCustomerDiscount"],
                new string[] { "Customer_ID" }, new string[] { "CustomerDiscountRel_Customer_Ref" });
            // Each relation is both registered with RegRelation and added to the dictionary's
            // Relations list.
            report.Dictionary.RegRelation(DiscountRelation, false);
            report.Dictionary.Relations.Add(DiscountRelation);

            StiDataRelation PhoneRelation = new StiDataRelation("PhoneRelation", "CustomerPhone", "CustomerPhone",
                report.Dictionary.DataSources["SelectBranchCustomer"], report.Dictionary.DataSources["SelectAllCustomerPhone"],
                new string[] { "Customer_ID" }, new string[] { "CustomerPhoneRel_Customer_Ref" });
            report.Dictionary.RegRelation(PhoneRelation, false);
            report.Dictionary.Relations.Add(PhoneRelation);

            StiDataRelation TagRelation = new StiDataRelation("TagRelation", "CustomerTag", "CustomerTag",
                report.Dictionary.DataSources["SelectBranchCustomer"], report.Dictionary.DataSources["SelectAllCustomerTag"],
                new string[] { "Customer_ID" }, new string[] { "CustomerTagRel_Customer_Ref" });
            report.Dictionary.RegRelation(TagRelation, false);
            report.Dictionary.Relations.Add(TagRelation);
            // Synchronizes again so the dictionary reflects the relations just added.
            report.Dictionary.Synchronize();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return StiMvcViewer.GetReportResult(report);
        }

        #endregion

        #region Teacher

        /// <summary>
        /// Page action for the teacher report, following the same pattern as Student.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Teacher(long ID = 0, string ReportID = "0")
        {
            ViewBag.GetReport = "GetTeacherReport";
            if (ReportID != "0") ViewBag.Language = Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            return View("~/Views/Report.cshtml");
        }
        /// <summary>
        /// Builds the teacher report from one customer's rows, their phones and a single grade row.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult GetTeacherReport(long ID = 0, string ReportID = "0")
        {
            long CompanyID = 0, BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!String.IsNullOrEmpty(aCookie["CompanyID"])) CompanyID = long.Parse(aCookie["CompanyID"]);
                if (!String.IsNullOrEmpty(aCookie["BranchID"])) BranchID = long.Parse(aCookie["BranchID"]);
            }
            StiReport report = new StiReport();
            if (ReportID == "0") report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/Teacher.mrt"));
            else report.Load(Server.MapPath("~/Mrt/" + CompanyID + Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // Type 2 here, against 1 in the student report.
            DataTable SelectBranchCustomer = BranchCustomer.SelectBranchCustomerDT(ID, BranchID, 2);
            report.RegData("SelectBranchCustomer", SelectBranchCustomer);

            // Phones are fetched once for ID rather than merged per customer row as in the student
            // report.
            DataTable SelectAllCustomerPhone = CustomerPhone.SelectAllCustomerPhoneDT(ID);
            report.RegData("SelectAllCustomerPhone", SelectAllCustomerPhone);

            // Keeps only the first grade returned; with none, the converted table has no rows but
            // still goes to the report under its name.
            var CustomerGrades = new List<CustomerGrade>();
            var SelectCustomerGrade = CustomerGrade.SelectAllCustomerGrade(ID);
            if (SelectCustomerGrade.Count > 0) CustomerGrades.Add(SelectCustomerGrade.First());
            DataTable SelectAllCustomerGrade = GlobalFunctions.ConvertToDataTable<CustomerGrade>(CustomerGrades, "SelectAllCustomerGrade");
            report.RegData("SelectAllCustomerGrade", SelectAllCustomerGrade);
            // Runs before the phone relation looks up its two sources by name.
            report.Dictionary.Synchronize();

            StiDataRelation PhoneRelation = new StiDataRelation("PhoneRelation", "CustomerPhone", "CustomerPhone",
                report.Dictionary.DataSources["SelectBranchCustomer"], report.Dictionary.DataSources["SelectAllCustomerPhone"],
                new string[] { "Customer_ID" }, new string[] { "CustomerPhoneRel_Customer_Ref" });
            report.Dictionary.RegRelation(PhoneRelation, false);
            report.Dictionary.Relations.Add(PhoneRelation);
            report.Dictionary.Synchronize();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return StiMvcViewer.GetReportResult(report);
        }

        #endregion

        #region Registration

        /// <summary>
        /// Page action for the registration report; it also enforces a print limit by emptying
        /// GetReport once the limit is reached.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Registration(long ID = 0, string ReportID = "0")
        {
            ViewBag.GetReport = "GetRegistrationReport";
            // The variable named CompanyID is filled from the BranchID cookie key and passed as
            // the branch argument below.
            long CompanyID = 0, UserID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!String.IsNullOrEmpty(aCookie["BranchID"])) CompanyID = long.Parse(aCookie["BranchID"]);
                if (!String.IsNullOrEmpty(aCookie["UserID"])) UserID = long.Parse(aCookie["UserID"]);
            }
            // The user's access profile for this branch; a null Access_Ref skips the print check
            // entirely.
            var Access_Ref = Pub_UserBranchRel.SelectPub_UserBranchRel(null, UserID, CompanyID).UserBranchRel_Access_Ref;
            if (Access_Ref != null)
            {
                var Access = Pub_Access.SelectPub_Access(Access_Ref.Value);
                // A limit of 0 or less means printing is not counted.
                if (Access.Access_RegistrationPrintCount > 0)
                {
                    var Registration = Edu_Registration.SelectEdu_Registration(ID);
                    // With a limit of 2, PrintCount 2 empties GetReport so the view gets no data
                    // action; PrintCount 1 is raised to 2 and the report loads. The count rises on
                    // each page load, not when the data action runs.
                    if (Access.Access_RegistrationPrintCount <= Registration.Registration_PrintCount)
                    {
                        ViewBag.GetReport = "";
                    }
                    else Edu_Registration.UpdateEdu_Registration_PrintCount(ID, Registration.Registration_PrintCount + 1);
                }
            }
            if (ReportID != "0") ViewBag.Language = Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            return View("~/Views/Report.cshtml");
        }
        /// <summary>
        /// Builds the registration report with class times, documents, orders, payments and prices
        /// as details of each registration row.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult GetRegistrationReport(long ID = 0, string ReportID = "0")
        {
            long CompanyID = 0, BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!String.IsNullOrEmpty(aCookie["CompanyID"])) CompanyID = long.Parse(aCookie["CompanyID"]);
                if (!String.IsNullOrEmpty(aCookie["BranchID"])) BranchID = long.Parse(aCookie["BranchID"]);
            }
            StiReport report = new StiReport();
            if (ReportID == "0") report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BStimul/Registration.mrt"));
            else report.Load(Server.MapPath("~/Mrt/" + CompanyID + Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_File));

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            // Registration rows for ID, each carrying its class's branch and student references
            // used below.
            DataTable SelectRegistration = QuameTia.Registration.SelectRegistrationDT(ID);
            foreach (DataRow dr in SelectRegistration.Rows)
            {
                // Any row whose class belongs to another branch returns 403 before any data is
                // registered; with BranchID 0 from a missing cookie, every row with a non-zero
                // branch is refused.
                if (Convert.ToInt64(dr["Class_Branch_Ref"]) != BranchID) return new HttpStatusCodeResult(403);
            }
            report.RegData("SelectRegistration", SelectRegistration);

            DataTable SelectAllClassTimes = new DataTable("SelectAllClassTimes");
            foreach (DataRow dr in SelectRegistration.Rows)
            {
                // Class times are keyed by class, so the time relation below joins on
                // Registration_Class_Ref rather than Registration_ID.
                SelectAllClassTimes.Merge(ClassTimes.SelectAllClassTimesDT(Convert.ToInt64(dr["Registration_Class_Ref"])));
            }
            report.RegData("SelectAllClassTimes", SelectAllClassTimes);

            DataTable SelectRegistrationDocumentDetails = new DataTable("SelectRegistrationDocumentDetails");
            foreach (DataRow dr in SelectRegistration.Rows)
            {
                SelectRegistrationDocumentDetails.Merge(DocumentDetails.SelectRegistrationDocumentDetailsDT(Convert.ToInt64(dr["Registration_ID"])));
            }
            report.RegData("SelectRegistrationDocumentDetails", SelectRegistrationDocumentDetails);

            DataTable SelectRegistrationOrderDetails = new DataTable("SelectRegistrationOrderDetails");
            foreach (DataRow dr in SelectRegistration.Rows)
            {
                SelectRegistrationOrderDetails.Merge(OrderDetails.SelectRegistrationOrderDetailsDT(Convert.ToInt64(dr["Registration_ID"])));
            }
            report.RegData("SelectRegistrationOrderDetails", SelectRegistrationOrderDetails);

            DataTable SelectAllCashPaymentCredit = new DataTable("SelectAllCashPaymentCredit");
            foreach (DataRow dr in SelectRegistration.Rows)
            {
                // The first three filters are null, so payments are selected by registration id
                // alone.
                SelectAllCashPaymentCredit.Merge(CashPaymentCredit.SelectAllCashPaymentCreditDT(null, null, null, Convert.ToInt64(dr["Registration_ID"])));
            }
            report.RegData("SelectAllCashPaymentCredit", SelectAllCashPaymentCredit);

            DataTable SelectRegistrationPrices = new DataTable("SelectRegistrationPrices");
            foreach (DataRow dr in SelectRegistration.Rows)
            {
                SelectRegistrationPrices.Merge(RegistrationPrices.SelectRegistrationPricesDT(Convert.ToInt64(dr["Registration_ID"])));
            }
            report.RegData("SelectRegistrationPrices", SelectRegistrationPrices);

            DataTable SelectBranchCustomer = new DataTable("SelectBranchCustomer");
            foreach (DataRow dr in SelectRegistration.Rows)
            {
                // Student rows are read with type 1 and the class's branch, not the cookie branch.
                SelectBranchCustomer.Merge(BranchCustomer.SelectBranchCustomerDT(Convert.ToInt64(dr["Registration_Student_Ref"]), Convert.ToInt64(dr["Class_Branch_Ref"]), 1));
            }
            // This table, the discounts and the branch table are registered without relations, so
            // the template reads them as standalone sources.
            report.RegData("SelectBranchCustomer", SelectBranchCustomer);

            DataTable SelectAllRegistrationDiscount = new DataTable("SelectAllRegistrationDiscount");
            foreach (DataRow dr in SelectRegistration.Rows)
            {
                SelectAllRegistrationDiscount.Merge(RegistrationDiscount.SelectAllRegistrationDiscountDT(Convert.ToInt64(dr["Registration_ID"]), null));
            }
            report.RegData("SelectAllRegistrationDiscount", SelectAllRegistrationDiscount);

            DataTable SelectPub_Branch = new DataTable("SelectPub_Branch");
            foreach (DataRow dr in SelectRegistration.Rows)
            {
                SelectPub_Branch.Merge(Pub_Branch.SelectPub_BranchDT(Convert.ToInt64(dr["Class_Branch_Ref"])));
            }
            report.RegData("SelectPub_Branch", SelectPub_Branch);

            // Each pass replaces the list, so it holds the phones of the last row's student; with
            // no rows it stays empty and both phone variables keep their template values.
            var SelectAllCustomerPhone = new List<CustomerPhone>();
            foreach (DataRow dr in SelectRegistration.Rows)
            {
                SelectAllCustomerPhone = CustomerPhone.SelectAllCustomerPhone(Convert.ToInt64(dr["Registration_Student_Ref"]));
            }

            // Data sources must exist in the dictionary before the relations below look them up.
            report.Dictionary.Synchronize();

            StiDataRelation TimeRelation = new StiDataRelation("TimeRelation", "ClassTime", "ClassTime",
                report.Dictionary.DataSources["SelectRegistration"], report.Dictionary.DataSources["SelectAllClassTimes"],
                new string[] { "Registration_Class_Ref" }, new string[] { "ClassTime_Class_Ref" });
            report.Dictionary.RegRelation(TimeRelation, false);
            report.Dictionary.Relations.Add(TimeRelation);

            StiDataRelation DocumentRelation = new StiDataRelation("DocumentRelation", "RegistrationDocument", "RegistrationDocument",
                report.Dictionary.DataSources["SelectRegistration"], report.Dictionary.DataSources["SelectRegistrationDocumentDetails"],
                new string[] { "Registration_ID" }, new string[] { "Document_Registration_Ref" });
            report.Dictionary.RegRelation(DocumentRelation, false);
            report.Dictionary.Relations.Add(DocumentRelation);

            StiDataRelation OrderRelation = new StiDataRelation("OrderRelation", "RegistrationOrder", "RegistrationOrder",
                report.Dictionary.DataSources["SelectRegistration"], report.Dictionary.DataSources["SelectRegistrationOrderDetails"],
                new string[] { "Registration_ID" }, new string[] { "Order_Registration_Ref" });
            report.Dictionary.RegRelation(OrderRelation, false);
            report.Dictionary.Relations.Add(OrderRelation);

            // Both sides use the column Registration_ID, since the price table carries the
            // registration id under the same name.
            StiDataRelation PriceRelation = new StiDataRelation("PriceRelation", "RegistrationPrice", "RegistrationPrice",
                report.Dictionary.DataSources["SelectRegistration"], report.Dictionary.DataSources["SelectRegistrationPrices"],
                new string[] { "Registration_ID" }, new string[] { "Registration_ID" });
            report.Dictionary.RegRelation(PriceRelation, false);
            report.Dictionary.Relations.Add(PriceRelation);

            StiDataRelation PaymentRelation = new StiDataRelation("PaymentRelation", "RegistrationPayment", "RegistrationPayment",
                report.Dictionary.DataSources["SelectRegistration"], report.Dictionary.DataSources["SelectAllCashPaymentCredit"],
                new string[] { "Registration_ID" }, new string[] { "Payment_Registration_Ref" });
            report.Dictionary.RegRelation(PaymentRelation, false);
            report.Dictionary.Relations.Add(PaymentRelation);

            // Synchronizes again after all five relations are added.
            report.Dictionary.Synchronize();
            report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            // The first phone of type 1 fills Customer_Phone and the first of type 2 fills
            // Customer_Mobile; a missing type leaves its variable untouched.
            if (SelectAllCustomerPhone.Count(x => x.CustomerPhoneRel_PhoneType_Ref == 1) > 0)
                report.Dictionary.Variables["Customer_Phone"].Value = SelectAllCustomerPhone.Where(x => x.CustomerPhoneRel_PhoneType_Ref == 1).First().CustomerPhoneRel_Phone;

            if (SelectAllCustomerPhone.Count(x => x.CustomerPhoneRel_PhoneType_Ref == 2) > 0)
                report.Dictionary.Variables["Customer_Mobile"].Value = SelectAllCustomerPhone.Where(x => x.CustomerPhoneRel_PhoneType_Ref == 2).First().CustomerPhoneRel_Phone;

            return StiMvcViewer.GetReportResult(report);
        }

        #endregion

        #region RegistrationCanceled

        /// <summary>
        /// Page action for canceled registrations; it follows the same pattern as Student, with no
        /// print counting.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult RegistrationCanceled(long ID = 0, string ReportID = "0")
        {
            ViewBag.GetReport = "GetRegistrationCanceledReport";
            if (ReportID != "0") ViewBag.Language = Pub_Report.SelectPub_Report(long.Parse(ReportID)).Report_Language;
            return View("~/Views/Report.cshtml");
        }

        #endregion
    }
}
