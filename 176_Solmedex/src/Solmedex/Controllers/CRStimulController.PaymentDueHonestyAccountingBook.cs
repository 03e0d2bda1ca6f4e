/*
 * Builds three Stimulsoft reports: payment dues, honesty documents and the accounting book. Each
 * report has a page action that names its data action for the shared Report view, and a Get…Report
 * action that does the work. Every data action follows the same order. It reads CompanyID (and,
 * for the book, YearID) from the decrypted cookie, loads the company's template and clears its
 * built-in data. It then turns the viewer's form values into nullable filters and fetches one
 * DataTable holding every matching row. Finally it registers that table with the company row,
 * synchronizes, sets RootUrl and returns the viewer result. The strings "0" and "" mean no filter,
 * and any other value must parse to its target type.
 */
using Stimulsoft.Report;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace Solmedex.Controllers
{
    public partial class CRStimulController : Controller
    {


        /// <summary>
        /// Produces the payment-due report for the current company, filtered by the values the
        /// viewer posts back.
        /// </summary>
        public ActionResult GetPaymentDueReport()
        {
            #region Cookie
            // Falls back to 0 when there is no cookie or no CompanyID in it; that 0 then names
            // both the template folder and the company passed to the queries.
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie solmedexCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(solmedexCookie["CompanyID"]))
                {
                    CompanyID = Int64.Parse(solmedexCookie["CompanyID"]);
                }
           }
            #endregion

            #region Read Parameters 
            // Filter values come from the viewer's posted form, not from the query string of the
            // Honesty-style page action.
            var values = Stimulsoft.Report.Mvc.StiMvcViewer.GetFormValues();

            Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();
            // For CompanyID 7 this resolves to ~/Mrt/7/CRStimul/PaymentDue.mrt.
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/PaymentDue.mrt"));
            // The template's own connections and data sources are removed, so the report only sees
            // the tables registered further down.
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            #region Filters Definition
            long? Class_Branch_Ref = null;
            // Reference filters use "0" for no filter: "0" stays null, and "15" becomes 15. The
            // same rule holds for the other *_Ref filters in this file.
            if (values["Class_Branch_Ref"] != "0")
                Class_Branch_Ref = Int64.Parse(values["Class_Branch_Ref"]);

            long? Class_Department_Ref = null;
            if (values["Class_Department_Ref"] != "0")
                Class_Department_Ref = Int64.Parse(values["Class_Department_Ref"]);

            long? Class_Term_Ref = null;
            if (values["Class_Term_Ref"] != "0")
                Class_Term_Ref = Int64.Parse(values["Class_Term_Ref"]);

            long? Course_CourseGroup_Ref = null;
            if (values["Course_CourseGroup_Ref"] != "0")
                Course_CourseGroup_Ref = Int64.Parse(values["Course_CourseGroup_Ref"]);

            long? Class_Course_Ref = null;
            if (values["Class_Course_Ref"] != "0")
                Class_Course_Ref = Int64.Parse(values["Class_Course_Ref"]);

            long? Registration_Class_Ref = null;
            if (values["Registration_Class_Ref"] != "0")
                Registration_Class_Ref = Int64.Parse(values["Registration_Class_Ref"]);

            long? Registration_Student_Ref = null;
            if (values["Registration_Student_Ref"] != "0")
                Registration_Student_Ref = Int64.Parse(values["Registration_Student_Ref"]);

            DateTime? PaymentDue_DateFrom = null;
            // Date and other non-reference filters use the empty string for no filter instead of
            // "0".
            if (values["PaymentDue_DateFrom"] != "")
                PaymentDue_DateFrom = QuameTia.GlobalFunctions.ConvertPersianDate(values["PaymentDue_DateFrom"]);

            DateTime? PaymentDue_DateTo = null;
            // The upper date is stretched to 23:59:59.996 so that dues falling on the last chosen
            // day are included.
            if (values["PaymentDue_DateTo"] != "")
                PaymentDue_DateTo = QuameTia.GlobalFunctions.ConvertPersianDateTime(values["PaymentDue_DateTo"], 23, 59, 59, 996);

            byte? PaymentDue_Status = null;
            // The status must fit in a byte (0 to 255); an empty value leaves the status
            // unfiltered.
            if (values["PaymentDue_Status"] != "")
                PaymentDue_Status = byte.Parse(values["PaymentDue_Status"]);
            #endregion

            // Asking for page 1 with Int32.MaxValue rows returns every matching row in a single
            // page, because the report needs the full set. The company is always passed, so only
            // that company's dues are listed.
            System.Data.DataTable dt = QuameTia.PaymentDue.SelectAllPaymentDueReportDT(PageNo: 1, RowCount: Int32.MaxValue, Branch_Company_Ref: CompanyID, Class_Branch_Ref: Class_Branch_Ref, Class_Department_Ref: Class_Department_Ref, Class_Term_Ref: Class_Term_Ref, Course_CourseGroup_Ref: Course_CourseGroup_Ref, Class_Course_Ref: Class_Course_Ref, Registration_Class_Ref: Registration_Class_Ref, Registration_Student_Ref: Registration_Student_Ref, PaymentDue_DateFrom: PaymentDue_DateFrom, PaymentDue_DateTo: PaymentDue_DateTo, PaymentDue_Status: PaymentDue_Status);
            #endregion

            #region Company 
            // The table is registered under the data source name the template expects, next to the
            // company row used for the header.
            report.RegData("SelectAllPaymentDueReport", dt);
            System.Data.DataTable dtCompany = QuameTia.Pub_Company.SelectPub_CompanyDT(CompanyID);
            report.RegData("SelectPub_Company", dtCompany);
            #endregion

            // Must follow the RegData calls so the dictionary picks up the registered tables
            // before the template is rendered. RootUrl then gets the request's scheme, host and
            // port by cutting the raw path and query out of the full URL.
            report.Dictionary.Synchronize();
            ((Stimulsoft.Report.Components.StiExpression)report.Dictionary.Variables["RootUrl"]).Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }


        /// <summary>
        /// Only users in the Company role reach this page. Its parameters are not used in the body;
        /// the viewer supplies the filters to GetHonestyReport.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Honesty(string Class_Branch_Ref = "0", string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Class_Course_Ref = "0", string Course_CourseGroup_Ref = "0", string Registration_Class_Ref = "0", string Registration_Student_Ref = "0", string HonestyDoc_DateFrom = "", string HonestyDoc_DateTo = "", string HonestyDoc_PriceFrom = "", string HonestyDoc_PriceTo = "", string HonestyDoc_ReturnDateFrom = "", string HonestyDoc_ReturnDateTo = "", string HonestyDoc_Status = "", string Registration_HasHonestyDoc = "")
        {
            ViewBag.GetReport = "GetHonestyReport";
            return View("~/Views/Report.cshtml");
        }



        /// <summary>
        /// Builds the honesty-document report with the same cookie, template, filter and
        /// registration steps as GetPaymentDueReport, adding price, return-date and
        /// document-presence filters.
        /// </summary>
        public ActionResult GetHonestyReport()
        {

            #region Cookie
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie solmedexCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(solmedexCookie["CompanyID"]))
                {
                    CompanyID = Int64.Parse(solmedexCookie["CompanyID"]);
                }
            }
            #endregion

            #region Read Parameters 
            var values = Stimulsoft.Report.Mvc.StiMvcViewer.GetFormValues();

            Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();
            // For CompanyID 7 this loads ~/Mrt/7/CRStimul/Honesty.mrt.
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/Honesty.mrt"));
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            #region Filters Definition
            long? Class_Branch_Ref = null;
            if (values["Class_Branch_Ref"] != "0")
                Class_Branch_Ref = Int64.Parse(values["Class_Branch_Ref"]);

            long? Class_Department_Ref = null;
            if (values["Class_Department_Ref"] != "0")
                Class_Department_Ref = Int64.Parse(values["Class_Department_Ref"]);

            long? Class_Term_Ref = null;
            if (values["Class_Term_Ref"] != "0")
                Class_Term_Ref = Int64.Parse(values["Class_Term_Ref"]);

            long? Course_CourseGroup_Ref = null;
            if (values["Course_CourseGroup_Ref"] != "0")
                Course_CourseGroup_Ref = Int64.Parse(values["Course_CourseGroup_Ref"]);

            long? Class_Course_Ref = null;
            if (values["Class_Course_Ref"] != "0")
                Class_Course_Ref = Int64.Parse(values["Class_Course_Ref"]);

            long? Registration_Class_Ref = null;
            if (values["Registration_Class_Ref"] != "0")
                Registration_Class_Ref = Int64.Parse(values["Registration_Class_Ref"]);

            long? Registration_Student_Ref = null;
            if (values["Registration_Student_Ref"] != "0")
                Registration_Student_Ref = Int64.Parse(values["Registration_Student_Ref"]);

            DateTime? HonestyDoc_DateFrom = null;
            if (values["HonestyDoc_DateFrom"] != "")
                HonestyDoc_DateFrom = QuameTia.GlobalFunctions.ConvertPersianDate(values["HonestyDoc_DateFrom"]);

            DateTime? HonestyDoc_DateTo = null;
            if (values["HonestyDoc_DateTo"] != "")
                HonestyDoc_DateTo = QuameTia.GlobalFunctions.ConvertPersianDateTime(values["HonestyDoc_DateTo"], 23, 59, 59, 996);

            decimal? HonestyDoc_PriceFrom = null;
            // Price bounds are parsed as decimals under the server's current culture, and an empty
            // field leaves that side of the range open.
            if (values["HonestyDoc_PriceFrom"] != "")
                HonestyDoc_PriceFrom = decimal.Parse(values["HonestyDoc_PriceFrom"]);

            decimal? HonestyDoc_PriceTo = null;
            if (values["HonestyDoc_PriceTo"] != "")
                HonestyDoc_PriceTo = decimal.Parse(values["HonestyDoc_PriceTo"]);

            DateTime? HonestyDoc_ReturnDateFrom = null;
            // Return dates use the same pattern as the document dates: the start is taken as
            // given, and the end runs to 23:59:59.996 of its day.
            if (values["HonestyDoc_ReturnDateFrom"] != "")
                HonestyDoc_ReturnDateFrom = QuameTia.GlobalFunctions.ConvertPersianDate(values["HonestyDoc_ReturnDateFrom"]);

            DateTime? HonestyDoc_ReturnDateTo = null;
            if (values["HonestyDoc_ReturnDateTo"] != "")
                HonestyDoc_ReturnDateTo = QuameTia.GlobalFunctions.ConvertPersianDateTime(values["HonestyDoc_ReturnDateTo"], 23, 59, 59, 996);

            byte? iHonestyDoc_Status = null;
            // The local gets a distinct name so it does not clash with the HonestyDoc_Status
            // parameter of the Honesty action. It is passed on below as HonestyDoc_Status.
            if (values["HonestyDoc_Status"] != "")
                iHonestyDoc_Status = byte.Parse(values["HonestyDoc_Status"]);

            bool? Registration_HasHonestyDoc = null;
            // Three states are possible: empty leaves null (no filter), exactly "True" gives true,
            // and any other non-empty text gives false.
            if (values["Registration_HasHonestyDoc"] != "")
                Registration_HasHonestyDoc = values["Registration_HasHonestyDoc"] == "True";
            #endregion

            // All rows are fetched in one page (PageNo 1, RowCount Int32.MaxValue) and always
            // limited to the cookie's company.
            System.Data.DataTable dt = QuameTia.HonestyReport.SelectAllHonestyReportDT(PageNo: 1, RowCount: Int32.MaxValue, Branch_Company_Ref: CompanyID, Class_Branch_Ref: Class_Branch_Ref, Class_Department_Ref: Class_Department_Ref, Class_Term_Ref: Class_Term_Ref, Class_Course_Ref: Class_Course_Ref, Course_CourseGroup_Ref: Course_CourseGroup_Ref, Registration_Class_Ref: Registration_Class_Ref, Registration_Student_Ref: Registration_Student_Ref, HonestyDoc_DateFrom: HonestyDoc_DateFrom, HonestyDoc_DateTo: HonestyDoc_DateTo, HonestyDoc_PriceFrom: HonestyDoc_PriceFrom, HonestyDoc_PriceTo: HonestyDoc_PriceTo, HonestyDoc_ReturnDateFrom: HonestyDoc_ReturnDateFrom, HonestyDoc_ReturnDateTo: HonestyDoc_ReturnDateTo, HonestyDoc_Status: iHonestyDoc_Status, Registration_HasHonestyDoc: Registration_HasHonestyDoc);
            #endregion

            #region Company 
            // The data source names "SelectAllHonestyReport" and "SelectPub_Company" have to match
            // those used inside Honesty.mrt.
            report.RegData("SelectAllHonestyReport", dt);
            System.Data.DataTable dtCompany = QuameTia.Pub_Company.SelectPub_CompanyDT(CompanyID);
            report.RegData("SelectPub_Company", dtCompany);
            #endregion

            // Runs after the tables are registered, and RootUrl is set afterwards so the template
            // can build absolute links from scheme, host and port.
            report.Dictionary.Synchronize();
            ((Stimulsoft.Report.Components.StiExpression)report.Dictionary.Variables["RootUrl"]).Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");


            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// The page takes its filters from the viewer form, so the parameters here only describe
        /// what GetAccountingBookReport will read.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult AccountingBook(string Document_Branch_Ref = "0", string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Class_ClassType_Ref = "0", string Class_Course_Ref = "0", string Course_CourseGroup_Ref = "0", string DocumentDtl_Class_Ref = "0", string DocumentDtl_ChargePlace_Ref = "", string Document_NumberFrom = "", string Document_NumberTo = "", string Document_DateFrom = "", string Document_DateTo = "", string Code_CollFrom = "", string Code_CollTo = "", string Coding_MoinFrom = "", string Coding_MoinTo = "", string Coding_Joz1From = "", string Coding_Joz1To = "", string Coding_Joz2From = "", string Coding_Joz2To = "", string Coding_Joz3From = "", string Coding_Joz3To = "", string Coding_Joz4From = "", string Coding_Joz4To = "", string Document_Begin = "", string Document_Finish = "", string Sum_Coding = "")
        {
            ViewBag.GetReport = "GetAccountingBookReport";
            return View("~/Views/Report.cshtml");
        }


        /// <summary>
        /// Builds the accounting book for the company and financial year stored in the cookie,
        /// loading Book.mrt from the company's folder.
        /// </summary>
        public ActionResult GetAccountingBookReport()
        {

            #region Cookie
            long CompanyID = 0;
            // The year is read independently of the company. If it is missing, 0 is passed as
            // Document_Year_Ref.
            long YearID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie solmedexCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                if (!string.IsNullOrEmpty(solmedexCookie["CompanyID"]))
                {
                    CompanyID = Int64.Parse(solmedexCookie["CompanyID"]);
                }

                if (!string.IsNullOrEmpty(solmedexCookie["YearID"]))
                {
                    YearID = Int64.Parse(solmedexCookie["YearID"]);
                }
            }
            #endregion

            #region Read Parameters 
            var values = Stimulsoft.Report.Mvc.StiMvcViewer.GetFormValues();

            Stimulsoft.Report.StiReport report = new Stimulsoft.Report.StiReport();
            // For CompanyID 7 this loads ~/Mrt/7/CRStimul/Book.mrt.
            report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/Book.mrt"));
            report.Dictionary.Databases.Clear();
            report.Dictionary.DataSources.Clear();

            #region Filters Definition
            long? Document_Branch_Ref = null;
            if (values["Document_Branch_Ref"] != "0")
                Document_Branch_Ref = Int64.Parse(values["Document_Branch_Ref"]);

            long? Class_Department_Ref = null;
            if (values["Class_Department_Ref"] != "0")
                Class_Department_Ref = Int64.Parse(values["Class_Department_Ref"]);

            long? Class_Term_Ref = null;
            if (values["Class_Term_Ref"] != "0")
                Class_Term_Ref = Int64.Parse(values["Class_Term_Ref"]);

            long? Class_ClassType_Ref = null;
            if (values["Class_ClassType_Ref"] != "0")
                Class_ClassType_Ref = Int64.Parse(values["Class_ClassType_Ref"]);

            long? Class_Course_Ref = null;
            if (values["Class_Course_Ref"] != "0")
                Class_Course_Ref = Int64.Parse(values["Class_Course_Ref"]);

            long? Course_CourseGroup_Ref = null;
            if (values["Course_CourseGroup_Ref"] != "0")
                Course_CourseGroup_Ref = Int64.Parse(values["Course_CourseGroup_Ref"]);

            long? DocumentDtl_Class_Ref = null;
            if (values["DocumentDtl_Class_Ref"] != "0")
                DocumentDtl_Class_Ref = Int64.Parse(values["DocumentDtl_Class_Ref"]);

            string DocumentDtl_ChargePlace_Ref = null;
            // The charge-place filter is kept as text and passed on unparsed; only an empty value
            // turns into null.
            if (values["DocumentDtl_ChargePlace_Ref"] != "")
                DocumentDtl_ChargePlace_Ref = values["DocumentDtl_ChargePlace_Ref"];

            int? Document_NumberFrom = null;
            // Document numbers and the Coding_* bounds are parsed as Int32, so each bound must be
            // a whole number within that range.
            if (values["Document_NumberFrom"] != "")
                Document_NumberFrom = Int32.Parse(values["Document_NumberFrom"]);

            int? Document_NumberTo = null;
            if (values["Document_NumberTo"] != "")
                Document_NumberTo = Int32.Parse(values["Document_NumberTo"]);

            DateTime? Document_DateFrom = null;
            if (values["Document_DateFrom"] != "")
                Document_DateFrom = QuameTia.GlobalFunctions.ConvertPersianDate(values["Document_DateFrom"]);

            DateTime? Document_DateTo = null;
            if (values["Document_DateTo"] != "")
                Document_DateTo = QuameTia.GlobalFunctions.ConvertPersianDateTime(values["Document_DateTo"], 23, 59, 59, 996);

            int? Code_CollFrom = null;
            // These two filters are read from the form keys "Coding_CollFrom" and "Coding_CollTo".
            if (values["Coding_CollFrom"] != "")
                Code_CollFrom = Int32.Parse(values["Coding_CollFrom"]);

            int? Code_CollTo = null;
            if (values["Coding_CollTo"] != "")
                Code_CollTo = Int32.Parse(values["Coding_CollTo"]);

            int? Coding_MoinFrom = null;
            if (values["Coding_MoinFrom"] != "")
                Coding_MoinFrom = Int32.Parse(values["Coding_MoinFrom"]);

            int? Coding_MoinTo = null;
            if (values["Coding_MoinTo"] != "")
                Coding_MoinTo = Int32.Parse(values["Coding_MoinTo"]);

            int? Coding_Joz1From = null;
            if (values["Coding_Joz1From"] != "")
                Coding_Joz1From = Int32.Parse(values["Coding_Joz1From"]);

            int? Coding_Joz1To = null;
            if (values["Coding_Joz1To"] != "")
                Coding_Joz1To = Int32.Parse(values["Coding_Joz1To"]);

            int? Coding_Joz2From = null;
            if (values["Coding_Joz2From"] != "")
                Coding_Joz2From = Int32.Parse(values["Coding_Joz2From"]);

            int? Coding_Joz2To = null;
            if (values["Coding_Joz2To"] != "")
                Coding_Joz2To = Int32.Parse(values["Coding_Joz2To"]);

            int? Coding_Joz3From = null;
            if (values["Coding_Joz3From"] != "")
                Coding_Joz3From = Int32.Parse(values["Coding_Joz3From"]);

            int? Coding_Joz3To = null;
            if (values["Coding_Joz3To"] != "")
                Coding_Joz3To = Int32.Parse(values["Coding_Joz3To"]);

            int? Coding_Joz4From = null;
            if (values["Coding_Joz4From"] != "")
                Coding_Joz4From = Int32.Parse(values["Coding_Joz4From"]);

            int? Coding_Joz4To = null;
            if (values["Coding_Joz4To"] != "")
                Coding_Joz4To = Int32.Parse(values["Coding_Joz4To"]);


            // The checkboxes post "on" when ticked, so these flags are true only for that exact
            // value. Unlike the other filters they are never null, and a missing or unticked box
            // gives false.
            bool Document_Begin = values["Document_Begin"] == "on";
            bool Document_Finish = values["Document_Finish"] == "on";
            #endregion

            // Returns the whole book in one page for the cookie's year. Sum_Coding is worked out
            // inline with the same "on" test as the two checkboxes above.
            System.Data.DataTable dt = QuameTia.AccountingReport.SelectAllAccountingBookDT(
                PageNo: 1,
                RowCount: Int32.MaxValue,
                Document_Year_Ref: YearID,
                Document_Branch_Ref: Document_Branch_Ref,
                Class_Department_Ref: Class_Department_Ref,
                Class_Term_Ref: Class_Term_Ref,
                Class_ClassType_Ref: Class_ClassType_Ref,
                Class_Course_Ref: Class_Course_Ref,
                Course_CourseGroup_Ref: Course_CourseGroup_Ref,
                DocumentDtl_Class_Ref: DocumentDtl_Class_Ref,
                DocumentDtl_ChargePlace_Ref: DocumentDtl_ChargePlace_Ref,
                Document_NumberFrom: Document_NumberFrom,
                Document_NumberTo: Document_NumberTo,
                Document_DateFrom: Document_DateFrom,
                Document_DateTo: Document_DateTo,
                Coding_CollFrom: Code_CollFrom,
                Coding_CollTo: Code_CollTo,
                Coding_MoinFrom: Coding_MoinFrom,
                Coding_MoinTo: Coding_MoinTo,
                Coding_Joz1From: Coding_Joz1From,
                Coding_Joz1To: Coding_Joz1To,
                Coding_Joz2From: Coding_Joz2From,
                Coding_Joz2To: Coding_Joz2To,
                Coding_Joz3From: Coding_Joz3From,
                Coding_Joz3To: Coding_Joz3To,
                Coding_Joz4From: Coding_Joz4From,
                Coding_Joz4To: Coding_Joz4To,
                Document_Begin: Document_Begin,
                Document_Finish: Document_Finish,
                Sum_Coding: values["Sum_Coding"] == "on");
            #endregion

            #region Company 
            // The book rows and the company row are registered under the names the template binds
            // to, before Synchronize rebuilds the dictionary.
            report.RegData("SelectAllAccountingBook", dt);
            System.Data.DataTable dtCompany = QuameTia.Pub_Company.SelectPub_CompanyDT(CompanyID);
            report.RegData("SelectPub_Company", dtCompany);
            #endregion

            report.Dictionary.Synchronize();
            ((Stimulsoft.Report.Components.StiExpression)report.Dictionary.Variables["RootUrl"]).Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");


            return Stimulsoft.Report.Mvc.StiMvcViewer.GetReportResult(report);
        }

        /// <summary>
        /// This page action is limited to the Company role and, like the others, only tells the
        /// shared Report view which data action to call.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult AccountingRemain(string Document_Branch_Ref = "0", string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Class_ClassType_Ref = "0", string Class_Course_Ref = "0", string Course_CourseGroup_Ref = "0", string DocumentDtl_Class_Ref = "0", string DocumentDtl_ChargePlace_Ref = "", string Document_NumberFrom = "", string Document_NumberTo = "", string Document_DateFrom = "", string Document_DateTo = "", string Code_CollFrom = "", string Code_CollTo = "", string Coding_MoinFrom = "", string Coding_MoinTo = "", string Coding_Joz1From = "", string Coding_Joz1To = "", string Coding_Joz2From = "", string Coding_Joz2To = "", string Coding_Joz3From = "", string Coding_Joz3To = "", string Coding_Joz4From = "", string Coding_Joz4To = "", string Document_Begin = "", string Document_Finish = "", string Remain_Status = "0",string Report_Plan="0")
        {
            // The filter parameters are not read here; the report view is only pointed at
            // "GetAccountingRemainReport".
            ViewBag.GetReport = "GetAccountingRemainReport";
            return View("~/Views/Report.cshtml");
        }
    }
}
