/*
 * Builds Stimulsoft reports on courses and payments from filter values posted by the report
 * viewer. Actions marked Authorize(Roles = "Company") only render the shared Report view and set
 * ViewBag.GetReport to the name of the matching Get...Report action. That action reads the
 * viewer's form values and turns each filter into a nullable value, where "0" or "" means no
 * filter. It then fetches a DataTable and binds it, together with the company row and a RootUrl
 * variable, to a per-company .mrt template under ~/Mrt/{CompanyID}/CRStimul.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using Stimulsoft.Report.Mvc;
using Stimulsoft.Report;
using System.Data.SqlClient;
using System.Data;
using QuameTia;
using Newtonsoft.Json.Linq;
using System.Drawing.Imaging;
using RaltaNia;
using System.Collections.Specialized;

namespace Solmedex.Controllers
{
    public partial class CRStimulController : Controller
    {
        /// <summary>
        /// Produces the course financial report. CompanyID comes from the "Solmedex" cookie and
        /// picks the template folder: company 7 loads ~/Mrt/7/CRStimul/CourseFinancial.mrt, and
        /// with no cookie the folder is 0.
        /// </summary>
        public ActionResult GetCourseFinancialReport()
        {


            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyID = long.Parse(cookie["CompanyID"]);
                }
            }

            // GetFormValues returns the filter fields the viewer posts with its request; this
            // action takes no parameters of its own.
            NameValueCollection formValues = StiMvcViewer.GetFormValues();
            StiReport report = new StiReport();


            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/CourseFinancial.mrt"));

            // The template's own connections and data sources are removed, so the report uses only
            // the tables registered with RegData below.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            long? Class_Branch_Ref = null;
            // Each ID filter treats "0" as no filter and passes null; any other text must parse as
            // a long. A key the form does not send reads as null, which is not "0", so
            // long.Parse(null) throws; the viewer form must therefore send every key.
            if (formValues["Class_Branch_Ref"] != "0")
            {
                Class_Branch_Ref = long.Parse(formValues["Class_Branch_Ref"]);
            }
            long? Class_Department_Ref = null;
            if (formValues["Class_Department_Ref"] != "0")
            {
                Class_Department_Ref = long.Parse(formValues["Class_Department_Ref"]);
            }


            long? Class_Term_Ref = null;
            if (formValues["Class_Term_Ref"] != "0")
            {
                Class_Term_Ref = long.Parse(formValues["Class_Term_Ref"]);
            }
            long? Course_CourseGroup_Ref = null;
            if (formValues["Course_CourseGroup_Ref"] != "0")
            {
                Course_CourseGroup_Ref = long.Parse(formValues["Course_CourseGroup_Ref"]);
            }


            long? Class_Course_Ref = null;
            if (formValues["Class_Course_Ref"] != "0")
            {
                Class_Course_Ref = long.Parse(formValues["Class_Course_Ref"]);
            }


            long? Class_ClassType_Ref = null;
            if (formValues["Class_ClassType_Ref"] != "0")
            {
                Class_ClassType_Ref = long.Parse(formValues["Class_ClassType_Ref"]);
            }

            DateTime? Registration_RegDateFrom = null;
            // An empty date means no bound. The From date is used as converted, while the To date
            // is converted with the time 23:59:59.996, so a To date includes registrations made at
            // any time on that day.
            if (formValues["Registration_RegDateFrom"] != "")
            {
                Registration_RegDateFrom = GlobalFunctions.ConvertPersianDate(formValues["Registration_RegDateFrom"]);
            }
            DateTime? Registration_RegDateTo = null;
            if (formValues["Registration_RegDateTo"] != "")
            {
                Registration_RegDateTo = GlobalFunctions.ConvertPersianDateTime(formValues["Registration_RegDateTo"], 23, 59, 59, 996);
            }


           DataTable dt = QuameTia.CourseFinancial.SelectAllCourseFinancialReportDT(1, int.MaxValue, 
                CompanyID, Class_Branch_Ref, Class_Department_Ref,
                Class_Term_Ref, Course_CourseGroup_Ref,
                Class_Course_Ref,
                Class_ClassType_Ref, Registration_RegDateFrom, Registration_RegDateTo
                );
            // The name given to RegData must match the data source name the template expects.
            report.RegData("SelectAllCourseFinancialReport", dt);
            // The same dt variable is reused for the company row once the report table has been
            // registered.
            dt = Pub_Company.SelectPub_CompanyDT(CompanyID);
            report.RegData("SelectPub_Company", dt);



            // Synchronize runs after both RegData calls, so both tables are in the dictionary.
            // RootUrl is then set to the request URL with RawUrl removed, leaving scheme, host and
            // port. The template must define a RootUrl variable, because its Value is set with no
            // null check.
            report.Dictionary.Synchronize();

            ((Stimulsoft.Report.Components.StiExpression)report.Dictionary.Variables["RootUrl"]).Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            // GetReportResult hands the finished report back to the viewer.
            return StiMvcViewer.GetReportResult(report);
        }




        /// <summary>
        /// Renders the shared report page for course statistics. The filter parameters are not read
        /// here; GetCourseStatisticsReport reads the same filters from the viewer form.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult CourseStatistics(
string Class_Branch_Ref = "0",
    string Class_Department_Ref = "0",
    string Class_Term_Ref = "0",
    string Course_CourseGroup_Ref = "0",
    string Class_Course_Ref = "0",
    string Class_ClassType_Ref = "0",
    string Registration_RegDateFrom = "",
    string Registration_RegDateTo = ""

    )
        {
            ViewBag.GetReport = "GetCourseStatisticsReport";
            return View("~/Views/Report.cshtml");
        }
        /// <summary>
        /// Follows the same flow as GetCourseFinancialReport but uses CourseStatistics.mrt and
        /// CourseStatistics.SelectAllCourseStatisticsReportDT. The filter keys, the "0" and ""
        /// conventions and the end-of-day To date are identical, so a change to the filter set has
        /// to be made in both actions to keep them alike.
        /// </summary>
        public ActionResult GetCourseStatisticsReport()
        {


            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyID = long.Parse(cookie["CompanyID"]);
                }
            }

            NameValueCollection formValues = StiMvcViewer.GetFormValues();
            StiReport report = new StiReport();


            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/CourseStatistics.mrt"));

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            long? Class_Branch_Ref = null;
            // As in the financial report, a key missing from the form reaches long.Parse as null
            // and throws, since no exception is caught in these Get actions.
            if (formValues["Class_Branch_Ref"] != "0")
            {
                Class_Branch_Ref = long.Parse(formValues["Class_Branch_Ref"]);
            }
            long? Class_Department_Ref = null;
            if (formValues["Class_Department_Ref"] != "0")
            {
                Class_Department_Ref = long.Parse(formValues["Class_Department_Ref"]);
            }


            long? Class_Term_Ref = null;
            if (formValues["Class_Term_Ref"] != "0")
            {
                Class_Term_Ref = long.Parse(formValues["Class_Term_Ref"]);
            }
            long? Course_CourseGroup_Ref = null;
            if (formValues["Course_CourseGroup_Ref"] != "0")
            {
                Course_CourseGroup_Ref = long.Parse(formValues["Course_CourseGroup_Ref"]);
            }


            long? Class_Course_Ref = null;
            if (formValues["Class_Course_Ref"] != "0")
            {
                Class_Course_Ref = long.Parse(formValues["Class_Course_Ref"]);
            }


            long? Class_ClassType_Ref = null;
            if (formValues["Class_ClassType_Ref"] != "0")
            {
                Class_ClassType_Ref = long.Parse(formValues["Class_ClassType_Ref"]);
            }

            DateTime? Registration_RegDateFrom = null;
            if (formValues["Registration_RegDateFrom"] != "")
            {
                Registration_RegDateFrom = GlobalFunctions.ConvertPersianDate(formValues["Registration_RegDateFrom"]);
            }
            DateTime? Registration_RegDateTo = null;
            if (formValues["Registration_RegDateTo"] != "")
            {
                Registration_RegDateTo = GlobalFunctions.ConvertPersianDateTime(formValues["Registration_RegDateTo"], 23, 59, 59, 996);
            }


           DataTable dt = QuameTia.CourseStatistics.SelectAllCourseStatisticsReportDT(1, int.MaxValue, 
                CompanyID, Class_Branch_Ref, Class_Department_Ref,
                Class_Term_Ref, Course_CourseGroup_Ref,
                Class_Course_Ref,
                Class_ClassType_Ref, Registration_RegDateFrom, Registration_RegDateTo
                );
            // Registered under "SelectAllCourseStatisticsReport", the data source name the
            // statistics template must use.
            report.RegData("SelectAllCourseStatisticsReport", dt);
            dt = Pub_Company.SelectPub_CompanyDT(CompanyID);
            report.RegData("SelectPub_Company", dt);



            report.Dictionary.Synchronize();

            ((Stimulsoft.Report.Components.StiExpression)report.Dictionary.Variables["RootUrl"]).Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }



        /// <summary>
        /// Renders the shared report page for the payment and cash report. Its parameters,
        /// including Include_Transfer with the default "True", are not read here.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Financial(string Payment_Branch_Ref = "0",
            string Cash_Department_Ref = "0",
            string Cash_Term_Ref = "0",
            string Course_CourseGroup_Ref = "0",
            string Class_Course_Ref = "0",
            string Registration_Class_Ref = "0",
            string Class_ClassType_Ref = "0",
            string Payment_Customer_Ref = "0",
            string CustomerBranchRel_CustomerGroup_Ref = "0",
            string Cash_ChargePlace_Ref = "",
            string Cash_Account_Ref = "0",
            string Cash_PaymentType_Ref = "",
            string Cash_User_Ref = "0",
            string Cash_NumberFrom = "",
            string Cash_NumberTo = "",
            string Cash_DocNumberFrom = "",
            string Cash_DocNumberTo = "",
            string Cash_RegDateFrom = "",
            string Cash_RegDateTo = "",
            string CashDtl_DateFrom = "",
            string CashDtl_DateTo = "",
            string Payment_DateFrom = "",
            string Payment_DateTo = "",
            string Payment_PriceFrom = "",
            string Payment_PriceTo = "",
            string Cash_ChequeDateFrom = "",
            string Cash_ChequeDateTo = "",
            string Payment_Kind = "",
            string Is_Charge = "",
            string Cash_Cancel = "0",
            string CashDtl_WorkBook_Ref = "0",
            string Class_Closed = "0",
            string Keyword = "",
            string Include_Transfer = "True"
            )
        {
            ViewBag.GetReport = "GetFinancialReport";
            return View("~/Views/Report.cshtml");
        }
        /// <summary>
        /// Builds the payment and cash report from the viewer's filters, using the same cookie,
        /// template and RegData flow as the course reports but with more kinds of filter values.
        /// </summary>
        public ActionResult GetFinancialReport()
        {


            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    CompanyID = long.Parse(cookie["CompanyID"]);
                }
            }

            NameValueCollection formValues = StiMvcViewer.GetFormValues();
            StiReport report = new StiReport();


            // The detail template is always loaded first. Only when ReportType is exactly
            // "Summary" does a second Load replace it with FinancialSummary.mrt, so any other
            // value, including "summary", gives the detail report.
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/Financial.mrt"));
            if (formValues["ReportType"] == "Summary")
            {
                report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/FinancialSummary.mrt"));
            }

            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();


            long? Payment_Branch_Ref = null;
            if (formValues["Payment_Branch_Ref"] != "0")
            {
                Payment_Branch_Ref = long.Parse(formValues["Payment_Branch_Ref"]);
            }
            long? Cash_Department_Ref = null;
            if (formValues["Cash_Department_Ref"] != "0")
            {
                Cash_Department_Ref = long.Parse(formValues["Cash_Department_Ref"]);
            }


            long? Cash_Term_Ref = null;
            if (formValues["Cash_Term_Ref"] != "0")
            {
                Cash_Term_Ref = long.Parse(formValues["Cash_Term_Ref"]);
            }
            long? Course_CourseGroup_Ref = null;
            if (formValues["Course_CourseGroup_Ref"] != "0")
            {
                Course_CourseGroup_Ref = long.Parse(formValues["Course_CourseGroup_Ref"]);
            }


            long? Class_Course_Ref = null;
            if (formValues["Class_Course_Ref"] != "0")
            {
                Class_Course_Ref = long.Parse(formValues["Class_Course_Ref"]);
            }
            long? Registration_Class_Ref = null;
            if (formValues["Registration_Class_Ref"] != "0")
            {
                Registration_Class_Ref = long.Parse(formValues["Registration_Class_Ref"]);
            }


            long? Class_ClassType_Ref = null;
            if (formValues["Class_ClassType_Ref"] != "0")
            {
                Class_ClassType_Ref = long.Parse(formValues["Class_ClassType_Ref"]);
            }



            long? Payment_Customer_Ref = null;
            if (formValues["Payment_Customer_Ref"] != "0")
            {
                Payment_Customer_Ref = long.Parse(formValues["Payment_Customer_Ref"]);
            }



            long? CustomerBranchRel_CustomerGroup_Ref = null;
            if (formValues["CustomerBranchRel_CustomerGroup_Ref"] != "0")
            {
                CustomerBranchRel_CustomerGroup_Ref = long.Parse(formValues["CustomerBranchRel_CustomerGroup_Ref"]);
            }


            // Charge place and payment type are passed on as raw text rather than parsed, with ""
            // meaning no filter.
            string Cash_ChargePlace_Ref = null;
            if (formValues["Cash_ChargePlace_Ref"] != "")
            {
                Cash_ChargePlace_Ref = formValues["Cash_ChargePlace_Ref"];
            }




            long? Cash_Account_Ref = null;
            if (formValues["Cash_Account_Ref"] != "0")
            {
                Cash_Account_Ref = long.Parse(formValues["Cash_Account_Ref"]);
            }



            string Cash_PaymentType_Ref = null;
            if (formValues["Cash_PaymentType_Ref"] != "")
            {
                Cash_PaymentType_Ref = formValues["Cash_PaymentType_Ref"];
            }


            long? Cash_User_Ref = null;
            if (formValues["Cash_User_Ref"] != "0")
            {
                Cash_User_Ref = long.Parse(formValues["Cash_User_Ref"]);
            }

            // Cash numbers use "" as the no-filter value, not "0", so "0" here filters on number
            // 0.
            long? Cash_NumberFrom = null;
            if (formValues["Cash_NumberFrom"] != "")
            {
                Cash_NumberFrom = long.Parse(formValues["Cash_NumberFrom"]);
            }
            long? Cash_NumberTo = null;
            if (formValues["Cash_NumberTo"] != "")
            {
                Cash_NumberTo = long.Parse(formValues["Cash_NumberTo"]);
            }

            // Document numbers stay text, so they are never checked as numbers before the query.
            string Cash_DocNumberFrom = null;
            if (formValues["Cash_DocNumberFrom"] != "")
            {
                Cash_DocNumberFrom = formValues["Cash_DocNumberFrom"];
            }

            string Cash_DocNumberTo = null;
            if (formValues["Cash_DocNumberTo"] != "")
            {
                Cash_DocNumberTo = formValues["Cash_DocNumberTo"];
            }


            DateTime? Cash_RegDateFrom = null;
            if (formValues["Cash_RegDateFrom"] != "")
            {
                Cash_RegDateFrom = GlobalFunctions.ConvertPersianDate(formValues["Cash_RegDateFrom"]);
            }
            DateTime? Cash_RegDateTo = null;
            if (formValues["Cash_RegDateTo"] != "")
            {
                // The end-of-day rule applies to every To date in this report: registration, cash
                // detail, payment and cheque dates.
                Cash_RegDateTo = GlobalFunctions.ConvertPersianDateTime(formValues["Cash_RegDateTo"], 23, 59, 59, 996);
            }


            DateTime? CashDtl_DateFrom = null;
            if (formValues["CashDtl_DateFrom"] != "")
            {
                CashDtl_DateFrom = GlobalFunctions.ConvertPersianDate(formValues["CashDtl_DateFrom"]);
            }
            DateTime? CashDtl_DateTo = null;
            if (formValues["CashDtl_DateTo"] != "")
            {
                CashDtl_DateTo = GlobalFunctions.ConvertPersianDateTime(formValues["CashDtl_DateTo"], 23, 59, 59, 996);
            }



            DateTime? Payment_DateFrom = null;
            if (formValues["Payment_DateFrom"] != "")
            {
                Payment_DateFrom = GlobalFunctions.ConvertPersianDate(formValues["Payment_DateFrom"]);
            }
            DateTime? Payment_DateTo = null;
            if (formValues["Payment_DateTo"] != "")
            {
                Payment_DateTo = GlobalFunctions.ConvertPersianDateTime(formValues["Payment_DateTo"], 23, 59, 59, 996);
            }


            DateTime? Cash_ChequeDateFrom = null;
            if (formValues["Cash_ChequeDateFrom"] != "")
            {
                Cash_ChequeDateFrom = GlobalFunctions.ConvertPersianDate(formValues["Cash_ChequeDateFrom"]);
            }
            DateTime? Cash_ChequeDateTo = null;
            if (formValues["Cash_ChequeDateTo"] != "")
            {
                Cash_ChequeDateTo = GlobalFunctions.ConvertPersianDateTime(formValues["Cash_ChequeDateTo"], 23, 59, 59, 996);
            }





            // decimal.Parse uses the server's current culture, so that culture decides which
            // decimal separator is accepted.
            decimal? Payment_PriceFrom = null;
            if (formValues["Payment_PriceFrom"] != "")
            {
                Payment_PriceFrom = decimal.Parse(formValues["Payment_PriceFrom"]);
            }
            decimal? Payment_PriceTo = null;
            if (formValues["Payment_PriceTo"] != "")
            {
                Payment_PriceTo = decimal.Parse(formValues["Payment_PriceTo"]);
            }

            long? CashDtl_WorkBook_Ref = null;
            if (formValues["CashDtl_WorkBook_Ref"] != "0")
            {
                CashDtl_WorkBook_Ref = long.Parse(formValues["CashDtl_WorkBook_Ref"]);
            }



            // byte.Parse accepts only 0 to 255; a larger value throws OverflowException, and
            // nothing in this action catches it.
            byte? Payment_Kind = null;
            if (formValues["Payment_Kind"] != "")
            {
                Payment_Kind = byte.Parse(formValues["Payment_Kind"]);
            }

            bool? Is_Charge = null;
            if (formValues["Is_Charge"] != "")
            {
                // Any non-empty value other than "1" gives false, so "0" means not charged rather
                // than no filter.
                Is_Charge = formValues["Is_Charge"] == "1";
            }


            bool? Cash_Cancel = null;
            // Here "0" means no filter, "true" filters on true, and any other text such as "false"
            // or "True" filters on false, because the comparison is case-sensitive.
            if (formValues["Cash_Cancel"] != "0")
            {
                Cash_Cancel = formValues["Cash_Cancel"] == "true";
            }


            bool? Class_Closed = null;
            if (formValues["Class_Closed"] != "0")
            {
                Class_Closed = formValues["Class_Closed"] == "true";
            }


            string Keyword = null;
            if (formValues["Keyword"] != "")
            {
                // The keyword goes through PersianArabicNumberToEnglish and then ArabicToPersian
                // before it reaches the query.
                Keyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(formValues["Keyword"]));
            }


            // Include_Transfer is on only for the exact text "True"; "true" or a missing key turns
            // it off.
            DataTable dt = CashPaymentCredit.SelectAllCashPaymentCreditReportDT(
               CompanyID, Payment_Branch_Ref, Cash_Department_Ref, Cash_Term_Ref, Course_CourseGroup_Ref,
               Class_Course_Ref, Registration_Class_Ref, Class_ClassType_Ref, Payment_Customer_Ref, CustomerBranchRel_CustomerGroup_Ref,
               Cash_ChargePlace_Ref, Cash_Account_Ref, Cash_PaymentType_Ref, 
              Cash_User_Ref, Cash_NumberFrom, Cash_NumberTo, 
              Cash_DocNumberFrom, Cash_DocNumberTo, 
              Cash_RegDateFrom, Cash_RegDateTo, 
              CashDtl_DateFrom, CashDtl_DateTo, 
              Payment_DateFrom, Payment_DateTo, 
              Payment_PriceFrom, Payment_PriceTo, 
              Cash_ChequeDateFrom, Cash_ChequeDateTo, 
              Payment_Kind,Is_Charge ,Cash_Cancel, CashDtl_WorkBook_Ref, Class_Closed, Keyword
              , formValues["Include_Transfer"] == "True"
               );
            // The detail and summary templates both read this table under the name
            // "SelectAllCashPaymentCreditReportDT".
            report.RegData("SelectAllCashPaymentCreditReportDT", dt);
            dt = Pub_Company.SelectPub_CompanyDT(CompanyID);
            report.RegData("SelectPub_Company", dt);



            report.Dictionary.Synchronize();

            ((Stimulsoft.Report.Components.StiExpression)report.Dictionary.Variables["RootUrl"]).Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(report);
        }






        /// <summary>
        /// Chooses which data action the shared report page calls. "Class" and "ClassSummary" pick
        /// the two class-level reports, and any other ReportType, including an empty one, picks the
        /// student report. The filter parameters are not read here.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult RegistrationFinancial(
string Class_Branch_Ref = "0",
    string Class_Department_Ref = "0",
    string Class_Term_Ref = "0",
    string Course_CourseGroup_Ref = "0",
    string Class_Course_Ref = "0",
    string Registration_Class_Ref = "0",
    string Class_ClassType_Ref = "0",
    string Registration_Student_Ref="0",
string Class_Teacher_Ref = "0",
    string Class_Sex = "",
    string Customer_Sex = "",
        string Registration_RegDateFrom = "",
    string Registration_RegDateTo = "",
        string CustomerBranchRel_MarketingType_Ref = "0",
            string Registration_FromWeb = "0",
            string ReportType = "Class"
    )
        {

            if (ReportType == "Class")
            {
                ViewBag.GetReport = "GetRegistrationClassFinancialReport";
            }
            else if (ReportType == "ClassSummary")
            {
                ViewBag.GetReport = "GetRegistrationClassSummaryFinancialReport";
            }
            else {
                ViewBag.GetReport = "GetRegistrationStudentFinancialReport";
            }
            return View("~/Views/Report.cshtml");
        }
    }
}
