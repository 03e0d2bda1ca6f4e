/*
 * Builds Stimulsoft reports for orders, stuff stock, cash accounts, payment dues and honesty
 * documents. Each report comes as a pair of actions. One is role-restricted: it renders the shared
 * Report view and puts the name of its companion Get action in ViewBag.GetReport. The Get action
 * reads the company, branch and sometimes year IDs from the encrypted Solmedex cookie and turns
 * the viewer's form values into nullable filters. It then loads a template chosen by company,
 * replaces the template's data with DataTables from QuameTia queries plus the branch row, and sets
 * RootUrl before returning the viewer result.
 */
using QuameTia;
using Stimulsoft.Report;
using Stimulsoft.Report.Components;
using Stimulsoft.Report.Mvc;
using System;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public partial class BRStimulController : Controller
    {
        /// <summary>
        /// Builds either the summary order report or the order-details report, chosen by the
        /// Report_Type form value. Both variants receive the same sixteen scope and filter
        /// arguments.
        /// </summary>
        public ActionResult GetOrderReport()
        {
            // The IDs stay 0 when the cookie is absent or a key is empty, so the queries then run
            // with 0 as the scope. The template path then points at the company folder named 0.
            long CompanyID = 0;
            long BranchID = 0;
            long YearID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                // Reads CompanyID, BranchID and YearID from the decrypted copy of the cookie, not
                // from the raw cookie. long.Parse throws if a stored value is not a whole number,
                // and the request then fails.
                HttpCookie decryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!String.IsNullOrEmpty(decryptedCookie["CompanyID"]))
                {
                    CompanyID = long.Parse(decryptedCookie["CompanyID"]);
                }
                if (!String.IsNullOrEmpty(decryptedCookie["BranchID"]))
                {
                    BranchID = long.Parse(decryptedCookie["BranchID"]);
                }
                if (!String.IsNullOrEmpty(decryptedCookie["YearID"]))
                {
                    YearID = long.Parse(decryptedCookie["YearID"]);
                }
            }

            // Every filter below comes from this collection of form values sent by the viewer.
            // Each key must match the name the filter form posts.
            NameValueCollection CollParam = StiMvcViewer.GetFormValues();
            StiReport Report = new StiReport();
            long? Department_Ref = null;
            // For ID filters, "0" is the no-selection marker and becomes null, so the query does
            // not filter on that field. Any other text must parse as a long: "12" gives
            // Department_Ref 12.
            if (CollParam["Order_Department_Ref"] != "0")
            {
                Department_Ref = long.Parse(CollParam["Order_Department_Ref"]);
            }
            long? Term_Ref = null;
            if (CollParam["Order_Term_Ref"] != "0")
            {
                Term_Ref = long.Parse(CollParam["Order_Term_Ref"]);
            }
            long? Course_Ref = null;
            if (CollParam["Class_Course_Ref"] != "0")
            {
                Course_Ref = long.Parse(CollParam["Class_Course_Ref"]);
            }
            long? StuffGroup_Ref = null;
            if (CollParam["Stuff_StuffGroup_Ref"] != "0")
            {
                StuffGroup_Ref = long.Parse(CollParam["Stuff_StuffGroup_Ref"]);
            }
            long? OrderDtlStuff_Ref = null;
            if (CollParam["OrderDtl_Stuff_Ref"] != "0")
            {
                OrderDtlStuff_Ref = long.Parse(CollParam["OrderDtl_Stuff_Ref"]);
            }
            long? Customer_Ref = null;
            if (CollParam["Order_Customer_Ref"] != "0")
            {
                Customer_Ref = long.Parse(CollParam["Order_Customer_Ref"]);
            }
            // For date and number fields the empty string is the no-value marker instead of "0". A
            // blank From or To leaves that end of the range open.
            DateTime? DateFrom = null;
            if (CollParam["Order_DateFrom"] != "")
            {
                DateFrom = QuameTia.GlobalFunctions.ConvertPersianDate(CollParam["Order_DateFrom"]);
            }
            DateTime? DateTo = null;
            if (CollParam["Order_DateTo"] != "")
            {
                // The upper date gets the time parts 23, 59, 59, 996, so records later on the
                // chosen last day still fall inside the range. The lower date keeps the plain date
                // from ConvertPersianDate.
                DateTo = QuameTia.GlobalFunctions.ConvertPersianDateTime(CollParam["Order_DateTo"], 23, 59, 59, 996);
            }
            // The order-number bounds parse as long, so a blank field becomes null and "100"
            // becomes 100. Neither bound is checked against the other here.
            long? OrderNumberFrom = null;
            if (CollParam["Order_NumberFrom"] != "")
            {
                OrderNumberFrom = long.Parse(CollParam["Order_NumberFrom"]);
            }
            long? OrderNumberTo = null;
            if (CollParam["Order_NumberTo"] != "")
            {
                OrderNumberTo = long.Parse(CollParam["Order_NumberTo"]);
            }
            string Description = null;
            if (CollParam["Order_Description"] != "")
            {
                Description = CollParam["Order_Description"];
            }
            // Variety uses "0" as its empty marker but stays a string. The raw form text goes to
            // the query unchanged.
            string Variety = null;
            if (CollParam["Invoice_Variety"] != "0")
            {
                Variety = CollParam["Invoice_Variety"];
            }
            // The filter has three states. "0" means either and gives null. Exactly "true" gives
            // true. Any other value, including "True", gives false.
            bool? IsSold = null;
            if (CollParam["Is_Sold"] != "0")
            {
                IsSold = CollParam["Is_Sold"] == "true";
            }
            // Any Report_Type other than "General" selects the details template. A missing key
            // also selects it.
            if (CollParam["Report_Type"] == "General")
            {
                // Templates are stored per company under Mrt. CompanyID 5 loads
                // ~/Mrt/5/BRStimul/Order.mrt, and the file must exist for that company.
                Report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/Order.mrt"));
                // Clearing the template's databases and data sources removes any connection
                // defined in the template. After this the report reads only the DataTables
                // registered below.
                Report.Dictionary.Databases.Clear();
                Report.Dictionary.DataSources.Clear();
                DataTable SelectAllOrderReport = QuameTia.OrderReport.SelectAllOrderReportDT(CompanyID, YearID, BranchID, Department_Ref, Term_Ref, Course_Ref, StuffGroup_Ref, OrderDtlStuff_Ref, Customer_Ref, DateFrom, DateTo, OrderNumberFrom, OrderNumberTo, Description, Variety, IsSold);
                // The registration name must equal the data source name the Order template binds
                // to. A mismatch leaves the bound components without data.
                Report.RegData("SelectAllOrderReport", SelectAllOrderReport);
            }
            else
            {
                Report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/OrderDetails.mrt"));
                Report.Dictionary.Databases.Clear();
                Report.Dictionary.DataSources.Clear();
                DataTable SelectAllOrderDetailsReport = QuameTia.OrderDetailsReport.SelectAllOrderDetailsReportDT(CompanyID, YearID, BranchID, Department_Ref, Term_Ref, Course_Ref, StuffGroup_Ref, OrderDtlStuff_Ref, Customer_Ref, DateFrom, DateTo, OrderNumberFrom, OrderNumberTo, Description, Variety, IsSold);
                // The details template binds to SelectAllOrderDetailsReport, so the name differs
                // from the general branch. The filters passed are the same.
                Report.RegData("SelectAllOrderDetailsReport", SelectAllOrderDetailsReport);
            }
            // Every report here also registers the current branch's row under SelectPub_Branch.
            // Templates can use it for header details, and BranchID 0 from a missing cookie is
            // passed as is.
            DataTable SelectPub_Branch = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            Report.RegData("SelectPub_Branch", SelectPub_Branch);
            // Synchronize must run after all RegData calls so the dictionary rebuilds its data
            // sources from the registered tables. The next statement then sets RootUrl to the
            // request's absolute URL with RawUrl (path and query) removed, leaving scheme, host
            // and port. The cast assumes the template defines RootUrl as an expression variable.
            Report.Dictionary.Synchronize();

            ((StiExpression)Report.Dictionary.Variables["RootUrl"]).Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return StiMvcViewer.GetReportResult(Report);
        }

        /// <summary>
        /// Only users in the Branch role reach this page. The query-string parameters are bound by
        /// MVC, but the view gets only the builder name in ViewBag.GetReport. GetStuffReport later
        /// reads its filters from the viewer's form values.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Stuff(string Document_Storage_Ref = "0", string Stuff_StuffGroup_Ref = "0"
            , string DocumentDtl_Stuff_Ref = "0", string Document_Customer_Ref = "0", string Document_DateFrom = "", string Document_DateTo = ""
            , string Stuff_Archive = "0", string Stuff_Flow = "0", string Stuff_Stock = "0")
        {
            ViewBag.GetReport = "GetStuffReport";
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Builds the stock report. Unlike the order report, it loads its template before parsing
        /// the filters. This order works because nothing in between reads from the template.
        /// </summary>
        public ActionResult GetStuffReport()
        {
            long CompanyID = 0;
            long BranchID = 0;
            long YearID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie decryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!String.IsNullOrEmpty(decryptedCookie["CompanyID"]))
                {
                    CompanyID = long.Parse(decryptedCookie["CompanyID"]);
                }
                if (!String.IsNullOrEmpty(decryptedCookie["BranchID"]))
                {
                    BranchID = long.Parse(decryptedCookie["BranchID"]);
                }
                if (!String.IsNullOrEmpty(decryptedCookie["YearID"]))
                {
                    YearID = long.Parse(decryptedCookie["YearID"]);
                }
            }

            NameValueCollection CollParam = StiMvcViewer.GetFormValues();
            StiReport Report = new StiReport();
            // Uses the same per-company layout as the order report:
            // ~/Mrt/{CompanyID}/BRStimul/Stuff.mrt.
            Report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/Stuff.mrt"));
            Report.Dictionary.Databases.Clear();
            Report.Dictionary.DataSources.Clear();

            // These locals share their names with the Stuff action's parameters, but they are
            // filled from CollParam. "0" in a select field means no filter.
            long? Document_Storage_Ref = null;
            if (CollParam["Document_Storage_Ref"] != "0")
            {
                Document_Storage_Ref = long.Parse(CollParam["Document_Storage_Ref"]);
            }
            long? Stuff_StuffGroup_Ref = null;
            if (CollParam["Stuff_StuffGroup_Ref"] != "0")
            {
                Stuff_StuffGroup_Ref = long.Parse(CollParam["Stuff_StuffGroup_Ref"]);
            }
            long? DocumentDtl_Stuff_Ref = null;
            if (CollParam["DocumentDtl_Stuff_Ref"] != "0")
            {
                DocumentDtl_Stuff_Ref = long.Parse(CollParam["DocumentDtl_Stuff_Ref"]);
            }
            long? Document_Customer_Ref = null;
            if (CollParam["Document_Customer_Ref"] != "0")
            {
                Document_Customer_Ref = long.Parse(CollParam["Document_Customer_Ref"]);
            }
            DateTime? Document_DateFrom = null;
            if (CollParam["Document_DateFrom"] != "")
            {
                Document_DateFrom = QuameTia.GlobalFunctions.ConvertPersianDate(CollParam["Document_DateFrom"]);
            }
            DateTime? Document_DateTo = null;
            if (CollParam["Document_DateTo"] != "")
            {
                Document_DateTo = QuameTia.GlobalFunctions.ConvertPersianDateTime(CollParam["Document_DateTo"], 23, 59, 59, 996);
            }
            // Archive, Flow and Stock each use "0" for either. Only lowercase "true" sets a filter
            // to true, and any other value sets it to false.
            bool? Stuff_Archive = null;
            if (CollParam["Stuff_Archive"] != "0")
            {
                Stuff_Archive = CollParam["Stuff_Archive"] == "true";
            }
            bool? Stuff_Flow = null;
            if (CollParam["Stuff_Flow"] != "0")
            {
                Stuff_Flow = CollParam["Stuff_Flow"] == "true";
            }
            bool? Stuff_Stock = null;
            if (CollParam["Stuff_Stock"] != "0")
            {
                Stuff_Stock = CollParam["Stuff_Stock"] == "true";
            }

            // The stock query gets 1 and int.MaxValue ahead of the scope IDs, the same leading
            // pair the account, payment-due and honesty queries receive. The filters follow in the
            // order the query expects, so swapping two nullable longs would still compile but
            // filter the wrong field.
            DataTable SelectAllStuffStock = QuameTia.StuffStock.SelectAllStuffStockDT(1, int.MaxValue
                , CompanyID, YearID, BranchID
                , Document_Storage_Ref, Stuff_StuffGroup_Ref, DocumentDtl_Stuff_Ref, Document_Customer_Ref
                , Document_DateFrom, Document_DateTo, Stuff_Archive, Stuff_Flow, Stuff_Stock);

            // The Stuff template must declare a data source named SelectAllStuffStock for this
            // table to bind.
            Report.RegData("SelectAllStuffStock", SelectAllStuffStock);
            DataTable SelectPub_Branch = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            Report.RegData("SelectPub_Branch", SelectPub_Branch);
            Report.Dictionary.Synchronize();

            ((StiExpression)Report.Dictionary.Variables["RootUrl"]).Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return StiMvcViewer.GetReportResult(Report);
        }

        /// <summary>
        /// The view page for the cash account report. Like the other pages, it only names
        /// GetAccountReport as the builder and does not read its own parameters.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Account(string Cash_Department_Ref = "0", string Cash_Term_Ref = "0"
            , string Cash_Account_Ref = "0", string Cash_Customer_Ref = "0"
            , string Cash_PaymentType_Ref = "", string CashDtl_DateFrom = "", string CashDtl_DateTo = ""
            , string Cash_NumberFrom = "", string Cash_NumberTo = "")
        {
            ViewBag.GetReport = "GetAccountReport";
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Builds the cash account report. Its scope is company and branch only: YearID is not read
        /// from the cookie and is not passed to the query.
        /// </summary>
        public ActionResult GetAccountReport()
        {
            // Only two IDs are read here. A cookie that also holds YearID is accepted, and that
            // value is ignored.
            long CompanyID = 0;
            long BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie decryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!String.IsNullOrEmpty(decryptedCookie["CompanyID"]))
                {
                    CompanyID = long.Parse(decryptedCookie["CompanyID"]);
                }
                if (!String.IsNullOrEmpty(decryptedCookie["BranchID"]))
                {
                    BranchID = long.Parse(decryptedCookie["BranchID"]);
                }
            }

            NameValueCollection CollParam = StiMvcViewer.GetFormValues();
            StiReport Report = new StiReport();
            Report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/Account.mrt"));
            Report.Dictionary.Databases.Clear();
            Report.Dictionary.DataSources.Clear();

            long? Cash_Department_Ref = null;
            if (CollParam["Cash_Department_Ref"] != "0")
            {
                Cash_Department_Ref = long.Parse(CollParam["Cash_Department_Ref"]);
            }
            long? Cash_Term_Ref = null;
            if (CollParam["Cash_Term_Ref"] != "0")
            {
                Cash_Term_Ref = long.Parse(CollParam["Cash_Term_Ref"]);
            }
            long? Cash_Account_Ref = null;
            if (CollParam["Cash_Account_Ref"] != "0")
            {
                Cash_Account_Ref = long.Parse(CollParam["Cash_Account_Ref"]);
            }
            long? Cash_Customer_Ref = null;
            if (CollParam["Cash_Customer_Ref"] != "0")
            {
                Cash_Customer_Ref = long.Parse(CollParam["Cash_Customer_Ref"]);
            }
            // Payment type uses the empty string, not "0", as its no-value marker. The value is
            // passed to the query as raw text without parsing.
            string Cash_PaymentType_Ref = null;
            if (CollParam["Cash_PaymentType_Ref"] != "")
            {
                Cash_PaymentType_Ref = CollParam["Cash_PaymentType_Ref"];
            }
            DateTime? CashDtl_DateFrom = null;
            if (CollParam["CashDtl_DateFrom"] != "")
            {
                CashDtl_DateFrom = QuameTia.GlobalFunctions.ConvertPersianDate(CollParam["CashDtl_DateFrom"]);
            }
            DateTime? CashDtl_DateTo = null;
            if (CollParam["CashDtl_DateTo"] != "")
            {
                // The To date again gets the time parts 23, 59, 59, 996 so the whole last day is
                // included. The From date starts at the plain converted date.
                CashDtl_DateTo = QuameTia.GlobalFunctions.ConvertPersianDateTime(CollParam["CashDtl_DateTo"], 23, 59, 59, 996);
            }
            long? Cash_NumberFrom = null;
            if (CollParam["Cash_NumberFrom"] != "")
            {
                Cash_NumberFrom = long.Parse(CollParam["Cash_NumberFrom"]);
            }
            long? Cash_NumberTo = null;
            if (CollParam["Cash_NumberTo"] != "")
            {
                Cash_NumberTo = long.Parse(CollParam["Cash_NumberTo"]);
            }

            // The arguments follow AccountReport's parameter order: paging-style pair, scope, four
            // ID filters, payment type, the date range, then the number range.
            DataTable SelectAllAccountReport = QuameTia.AccountReport.SelectAllAccountReportDT(1, int.MaxValue, CompanyID, BranchID, Cash_Department_Ref
                , Cash_Term_Ref, Cash_Account_Ref
                , Cash_Customer_Ref, Cash_PaymentType_Ref, CashDtl_DateFrom, CashDtl_DateTo, Cash_NumberFrom, Cash_NumberTo);
            Report.RegData("SelectAllAccountReport", SelectAllAccountReport);
            DataTable SelectPub_Branch = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            Report.RegData("SelectPub_Branch", SelectPub_Branch);
            Report.Dictionary.Synchronize();

            ((StiExpression)Report.Dictionary.Variables["RootUrl"]).Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return StiMvcViewer.GetReportResult(Report);
        }

        /// <summary>
        /// The view page for the payment-due report. The parameter defaults are kept only for
        /// binding, because the filters are re-read from the viewer form in GetPaymentDueReport.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult PaymentDue(string Class_Department_Ref = "0", string Class_Term_Ref = "0"
            , string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0"
            , string Registration_Class_Ref = "0", string Registration_Student_Ref = "0", string PaymentDue_DateFrom = "0", string PaymentDue_DateTo = "0", string PaymentDue_Status = "")
        {
            ViewBag.GetReport = "GetPaymentDueReport";
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Builds the payment-due report from class, course, registration, date and status filters,
        /// scoped by company and branch only.
        /// </summary>
        public ActionResult GetPaymentDueReport()
        {
            long CompanyID = 0;
            long BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie decryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!String.IsNullOrEmpty(decryptedCookie["CompanyID"]))
                {
                    CompanyID = long.Parse(decryptedCookie["CompanyID"]);
                }
                if (!String.IsNullOrEmpty(decryptedCookie["BranchID"]))
                {
                    BranchID = long.Parse(decryptedCookie["BranchID"]);
                }
            }

            NameValueCollection CollParam = StiMvcViewer.GetFormValues();
            StiReport Report = new StiReport();
            Report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/PaymentDue.mrt"));
            Report.Dictionary.Databases.Clear();
            Report.Dictionary.DataSources.Clear();

            // Each ID filter maps a form key to a shorter local. Class_Department_Ref becomes
            // Department_Ref, and "0" becomes null.
            long? Department_Ref = null;
            if (CollParam["Class_Department_Ref"] != "0")
            {
                Department_Ref = long.Parse(CollParam["Class_Department_Ref"]);
            }
            long? Term_Ref = null;
            if (CollParam["Class_Term_Ref"] != "0")
            {
                Term_Ref = long.Parse(CollParam["Class_Term_Ref"]);
            }
            long? CourseGroup_Ref = null;
            if (CollParam["Course_CourseGroup_Ref"] != "0")
            {
                CourseGroup_Ref = long.Parse(CollParam["Course_CourseGroup_Ref"]);
            }
            long? Course_Ref = null;
            if (CollParam["Class_Course_Ref"] != "0")
            {
                Course_Ref = long.Parse(CollParam["Class_Course_Ref"]);
            }
            long? Class_Ref = null;
            if (CollParam["Registration_Class_Ref"] != "0")
            {
                Class_Ref = long.Parse(CollParam["Registration_Class_Ref"]);
            }
            long? Student_Ref = null;
            if (CollParam["Registration_Student_Ref"] != "0")
            {
                Student_Ref = long.Parse(CollParam["Registration_Student_Ref"]);
            }
            // Date fields here treat only the empty string as blank. Any other text, including
            // "0", is passed to ConvertPersianDate.
            DateTime? DateFrom = null;
            if (CollParam["PaymentDue_DateFrom"] != "")
            {
                DateFrom = QuameTia.GlobalFunctions.ConvertPersianDate(CollParam["PaymentDue_DateFrom"]);
            }
            DateTime? DateTo = null;
            if (CollParam["PaymentDue_DateTo"] != "")
            {
                DateTo = QuameTia.GlobalFunctions.ConvertPersianDateTime(CollParam["PaymentDue_DateTo"], 23, 59, 59, 996);
            }
            // Status is parsed as a byte, so it must be a whole number from 0 to 255. "3" gives 3,
            // while "256" or "-1" makes byte.Parse throw.
            byte? Status = null;
            if (CollParam["PaymentDue_Status"] != "")
            {
                Status = byte.Parse(CollParam["PaymentDue_Status"]);
            }

            // PaymentDue's report query takes the course-group filter between term and course. The
            // order here must match that signature.
            DataTable SelectAllPaymentDueReport = QuameTia.PaymentDue.SelectAllPaymentDueReportDT(1, int.MaxValue, CompanyID, BranchID, Department_Ref
                , Term_Ref, CourseGroup_Ref, Course_Ref, Class_Ref, Student_Ref, DateFrom, DateTo, Status);
            Report.RegData("SelectAllPaymentDueReport", SelectAllPaymentDueReport);

            DataTable SelectPub_Branch = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            Report.RegData("SelectPub_Branch", SelectPub_Branch);
            Report.Dictionary.Synchronize();

            ((StiExpression)Report.Dictionary.Variables["RootUrl"]).Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return StiMvcViewer.GetReportResult(Report);
        }

        /// <summary>
        /// The view page for the honesty-document report. It has the widest filter set of these
        /// pages, but like the others it only hands GetHonestyReport's name to the shared view.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Honesty(string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Class_Course_Ref = "0"
            , string Course_CourseGroup_Ref = "0", string Registration_Class_Ref = "0", string Registration_Student_Ref = "0"
            , string HonestyDoc_DateFrom = "", string HonestyDoc_DateTo = "", string HonestyDoc_PriceFrom = "", string HonestyDoc_PriceTo = "", string HonestyDoc_ReturnDateFrom = "", string HonestyDoc_ReturnDateTo = "", string HonestyDoc_Status = ""
            , string Registration_HasHonestyDoc = "")
        {
            ViewBag.GetReport = "GetHonestyReport";
            return View("~/Views/Report.cshtml");
        }

        /// <summary>
        /// Builds the honesty-document report from class, registration, document date, price,
        /// return date, status and has-document filters, scoped by company and branch.
        /// </summary>
        public ActionResult GetHonestyReport()
        {
            long CompanyID = 0;
            long BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie decryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!String.IsNullOrEmpty(decryptedCookie["CompanyID"]))
                {
                    CompanyID = long.Parse(decryptedCookie["CompanyID"]);
                }
                if (!String.IsNullOrEmpty(decryptedCookie["BranchID"]))
                {
                    BranchID = long.Parse(decryptedCookie["BranchID"]);
                }
            }

            NameValueCollection CollParam = StiMvcViewer.GetFormValues();
            StiReport Report = new StiReport();
            Report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/BRStimul/Honesty.mrt"));
            Report.Dictionary.Databases.Clear();
            Report.Dictionary.DataSources.Clear();

            // The locals join the form key's two parts. Class_Department_Ref becomes
            // ClassDepartment_Ref, which keeps them distinct from the order report's shorter
            // names.
            long? ClassDepartment_Ref = null;
            if (CollParam["Class_Department_Ref"] != "0")
            {
                ClassDepartment_Ref = long.Parse(CollParam["Class_Department_Ref"]);
            }
            long? ClassTerm_Ref = null;
            if (CollParam["Class_Term_Ref"] != "0")
            {
                ClassTerm_Ref = long.Parse(CollParam["Class_Term_Ref"]);
            }
            long? ClassCourse_Ref = null;
            if (CollParam["Class_Course_Ref"] != "0")
            {
                ClassCourse_Ref = long.Parse(CollParam["Class_Course_Ref"]);
            }
            long? CourseCourseGroup_Ref = null;
            if (CollParam["Course_CourseGroup_Ref"] != "0")
            {
                CourseCourseGroup_Ref = long.Parse(CollParam["Course_CourseGroup_Ref"]);
            }
            long? RegistrationClass_Ref = null;
            if (CollParam["Registration_Class_Ref"] != "0")
            {
                RegistrationClass_Ref = long.Parse(CollParam["Registration_Class_Ref"]);
            }
            long? RegistrationStudent_Ref = null;
            if (CollParam["Registration_Student_Ref"] != "0")
            {
                RegistrationStudent_Ref = long.Parse(CollParam["Registration_Student_Ref"]);
            }
            DateTime? HonestyDoc_DateFrom = null;
            if (CollParam["HonestyDoc_DateFrom"] != "")
            {
                HonestyDoc_DateFrom = QuameTia.GlobalFunctions.ConvertPersianDate(CollParam["HonestyDoc_DateFrom"]);
            }
            DateTime? HonestyDoc_DateTo = null;
            if (CollParam["HonestyDoc_DateTo"] != "")
            {
                HonestyDoc_DateTo = QuameTia.GlobalFunctions.ConvertPersianDateTime(CollParam["HonestyDoc_DateTo"], 23, 59, 59, 996);
            }
            // The price bounds parse as decimal with the server's current culture. The decimal
            // separator the form sends must match that culture, or decimal.Parse throws.
            decimal? HonestyDoc_PriceFrom = null;
            if (CollParam["HonestyDoc_PriceFrom"] != "")
            {
                HonestyDoc_PriceFrom = decimal.Parse(CollParam["HonestyDoc_PriceFrom"]);
            }
            decimal? HonestyDoc_PriceTo = null;
            if (CollParam["HonestyDoc_PriceTo"] != "")
            {
                HonestyDoc_PriceTo = decimal.Parse(CollParam["HonestyDoc_PriceTo"]);
            }
            // The return-date range follows the document-date rule: the start date is taken as is,
            // and the end date gets 23, 59, 59, 996 so the whole day is included.
            DateTime? HonestyDoc_ReturnDateFrom = null;
            if (CollParam["HonestyDoc_ReturnDateFrom"] != "")
            {
                HonestyDoc_ReturnDateFrom = QuameTia.GlobalFunctions.ConvertPersianDate(CollParam["HonestyDoc_ReturnDateFrom"]);
            }
            DateTime? HonestyDoc_ReturnDateTo = null;
            if (CollParam["HonestyDoc_ReturnDateTo"] != "")
            {
                HonestyDoc_ReturnDateTo = QuameTia.GlobalFunctions.ConvertPersianDateTime(CollParam["HonestyDoc_ReturnDateTo"], 23, 59, 59, 996);
            }
            // The document status follows the payment-due status rule. An empty field gives null,
            // and otherwise the value must fit a byte.
            byte? HonestyDoc_Status = null;
            if (CollParam["HonestyDoc_Status"] != "")
            {
                HonestyDoc_Status = byte.Parse(CollParam["HonestyDoc_Status"]);
            }
            // Here the blank marker is the empty string, not "0". Only capitalised "True" gives
            // true, so "true" gives false.
            bool? Registration_HasHonestyDoc = null;
            if (CollParam["Registration_HasHonestyDoc"] != "")
            {
                Registration_HasHonestyDoc = CollParam["Registration_HasHonestyDoc"] == "True";
            }

            // This is the longest signature in the file. ID filters, then the document date range,
            // price range, return date range, status and has-document flag are passed in that
            // order after the paging-style pair and the scope.
            DataTable SelectAllHonestyReport = QuameTia.HonestyReport.SelectAllHonestyReportDT(1, int.MaxValue, CompanyID, BranchID, ClassDepartment_Ref
                , ClassTerm_Ref, ClassCourse_Ref, CourseCourseGroup_Ref, RegistrationClass_Ref, RegistrationStudent_Ref, HonestyDoc_DateFrom, HonestyDoc_DateTo, HonestyDoc_PriceFrom, HonestyDoc_PriceTo
                , HonestyDoc_ReturnDateFrom, HonestyDoc_ReturnDateTo, HonestyDoc_Status, Registration_HasHonestyDoc);
            Report.RegData("SelectAllHonestyReport", SelectAllHonestyReport);

            DataTable SelectPub_Branch = QuameTia.Pub_Branch.SelectPub_BranchDT(BranchID);
            Report.RegData("SelectPub_Branch", SelectPub_Branch);
            Report.Dictionary.Synchronize();

            ((StiExpression)Report.Dictionary.Variables["RootUrl"]).Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");
            return StiMvcViewer.GetReportResult(Report);
        }

        /// <summary>
        /// Renders the shared report view for attachments with GetAttachmentReport as the builder
        /// name. The customer-group, attachment-type and registration-date parameters follow the
        /// same "0" and empty-string conventions as the other pages.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Attachment(string CustomerBranchRel_CustomerGroup_Ref = "0"
            , string Attachment_AttachmentType_Ref = "0", string Customer_RegDateFrom = "", string Customer_RegDateTo = "")
        {
            ViewBag.GetReport = "GetAttachmentReport";
            return View("~/Views/Report.cshtml");
        }
    }
}
