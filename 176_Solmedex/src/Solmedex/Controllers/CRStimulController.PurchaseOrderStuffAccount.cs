/*
 * Builds Stimulsoft reports for purchase invoices, orders, stock items and cash accounts inside a
 * partial MVC controller. Each report has two actions. The first is an authorized page action that
 * renders the shared Report.cshtml view and sets ViewBag.GetReport to the name of the second. The
 * second is the data action: it reads the company and year from the encrypted "Solmedex" cookie,
 * reads the filter values posted by the Stimulsoft MVC viewer and loads a template from a
 * per-company folder. It then clears the template's own connections, registers freshly queried
 * DataTables plus the company row, synchronizes the dictionary and sets RootUrl before returning
 * the viewer result. Filters use "0" or the empty string to mean "no filter", and that value
 * becomes null before it reaches the query.
 */
using BotDetect.Web.Mvc;
using ClosedXML.Excel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using QuameTia;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using System;
using System.Collections.Specialized;
using System.Data;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace Solmedex.Controllers
{
    public partial class CRStimulController : Controller
    {
        #region GetPurchaseReport
        /// <summary>
        /// Only users in the Company role can open this page. It renders the shared view, and the
        /// report data itself is produced by GetPurchaseReport.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Purchase(string Document_Branch_Ref = "0", string Document_Department_Ref = "0", string Document_Term_Ref = "0", string Document_Storage_Ref = "0", string Stuff_StuffGroup_Ref = "0", string DocumentDtl_Stuff_Ref = "0", string Document_Customer_Ref = "0", string Document_DateFrom = "0",
            string Document_DateTo = "0", string Document_NumberFrom = "0", string Document_NumberTo = "0", string Document_Description = "0", string Report_Type = "General", string Invoice_Remain = "")
        {
            // The string is the exact name of the data action below, so renaming that method means
            // changing this value too.
            ViewBag.GetReport = "GetPurchaseReport";
            return View("~/Views/Report.cshtml");
        }
        /// <summary>
        /// Takes no action parameters. Every filter is read from StiMvcViewer.GetFormValues(), and
        /// the company and year come from the cookie.
        /// </summary>
        public ActionResult GetPurchaseReport()
        {
            // Both ids stay 0 when the cookie or its keys are absent. A CompanyID of 0 then
            // selects the template folder ~/Mrt/0/ and is passed unchanged to every query.
            long CompanyID = 0;
            long YearID = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                // The cookie is decrypted before its values are read. long.Parse then requires
                // each present, non-empty value to be numeric, or a FormatException ends the
                // request.
                HttpCookie Solmedex = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(Solmedex["CompanyID"]))
                {
                    CompanyID = long.Parse(Solmedex["CompanyID"]);
                }
                if (!string.IsNullOrEmpty(Solmedex["YearID"]))
                {
                    YearID = long.Parse(Solmedex["YearID"]);
                }
            }

            // The filter keys read below come from the viewer's posted form, not from the page
            // action's query parameters.
            NameValueCollection Params = StiMvcViewer.GetFormValues();

            //Create Report
            StiReport Report = new StiReport();

            //Get Params
            long? BranchID = null;
            // Every id filter follows the same rule: "0" leaves the id null, and any other value
            // is parsed, so "14" gives 14. The key must be present in the posted form, because a
            // missing key yields null, which differs from "0" and reaches long.Parse.
            if (Params["Document_Branch_Ref"] != "0")
            {
                BranchID = long.Parse(Params["Document_Branch_Ref"]);
            }

            long? DepartmentID = null;
            if (Params["Document_Department_Ref"] != "0")
            {
                DepartmentID = long.Parse(Params["Document_Department_Ref"]);
            }

            long? TermID = null;
            if (Params["Document_Term_Ref"] != "0")
            {
                TermID = long.Parse(Params["Document_Term_Ref"]);
            }

            long? StorageID = null;
            if (Params["Document_Storage_Ref"] != "0")
            {
                StorageID = long.Parse(Params["Document_Storage_Ref"]);
            }

            long? StuffGroupID = null;
            if (Params["Stuff_StuffGroup_Ref"] != "0")
            {
                StuffGroupID = long.Parse(Params["Stuff_StuffGroup_Ref"]);
            }

            long? StuffID = null;
            if (Params["DocumentDtl_Stuff_Ref"] != "0")
            {
                StuffID = long.Parse(Params["DocumentDtl_Stuff_Ref"]);
            }

            long? CustomerID = null;
            if (Params["Document_Customer_Ref"] != "0")
            {
                CustomerID = long.Parse(Params["Document_Customer_Ref"]);
            }

            DateTime? DateFrom = null;
            // Date, number and text filters use the empty string as their "no filter" marker
            // instead of "0". A posted "0" here is therefore passed on to the converter or parser.
            if (Params["Document_DateFrom"] != "")
            {
                DateFrom = GlobalFunctions.ConvertPersianDate(Params["Document_DateFrom"]);
            }

            DateTime? DateTo = null;
            if (Params["Document_DateTo"] != "")
            {
                // The upper bound is set to 23:59:59.996 of the chosen day, so it covers that
                // whole day rather than stopping at its midnight. DateFrom uses the plain date
                // conversion and starts at the beginning of its day.
                DateTo = GlobalFunctions.ConvertPersianDateTime(Params["Document_DateTo"], 23, 59, 59, 996);
            }

            long? NumberFrom = null;
            if (Params["Document_NumberFrom"] != "")
            {
                NumberFrom = long.Parse(Params["Document_NumberFrom"]);
            }

            long? NumberTo = null;
            if (Params["Document_NumberTo"] != "")
            {
                NumberTo = long.Parse(Params["Document_NumberTo"]);
            }

            string Description = null;
            if (Params["Document_Description"] != "")
            {
                Description = Params["Document_Description"];
            }

            string Remain = null;
            // Remain is kept as a raw string and is used only by the general report; the details
            // query below takes no such argument.
            if (Params["Invoice_Remain"] != "")
            {
                Remain = Params["Invoice_Remain"];
            }

            // Any Report_Type other than exactly "General", including a missing one, selects the
            // item-level InvoiceDetails template and query.
            if (Params["Report_Type"] == "General")
            {
                // The template path is built per company, so CompanyID 12 gives
                // ~/Mrt/12/CRStimul/Invoice.mrt. Each company folder must therefore hold its own
                // copy of every template.
                Report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/Invoice.mrt"));
                // The template must be loaded before this clearing step, or the clearing would act
                // on an empty dictionary. Removing the template's own databases and data sources
                // means the report reads only the tables registered in this method.
                Report.Dictionary.Databases.Clear();
                Report.Dictionary.DataSources.Clear();
                DataTable dt = DocumentReport.SelectAllDocumentReportDT(1, int.MaxValue, CompanyID, YearID, "9", BranchID, DepartmentID, TermID, null, StorageID, StuffGroupID, StuffID, CustomerID, DateFrom, DateTo, NumberFrom, NumberTo, Description, Remain);
                // The registration name must match the data source name that the Invoice template
                // binds its rows to.
                Report.RegData("SelectAllDocumentReport", dt);
                // The title is written into the template's ReportTitle variable, so the template
                // must define a variable with that name.
                Report.Dictionary.Variables["ReportTitle"].Value = "گزارش فاکتورهای خرید";
            }
            else
            {
                Report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/InvoiceDetails.mrt"));
                Report.Dictionary.Databases.Clear();
                Report.Dictionary.DataSources.Clear();
                // Uses the same filters as the general query except Remain, and registers its
                // table under a different name that matches the details template.
                DataTable dt = DocumentDetailsReport.SelectAllDocumentDetailsReportDT(1, int.MaxValue, CompanyID, YearID, "9", BranchID, DepartmentID, TermID, null, StorageID, StuffGroupID, StuffID, CustomerID, DateFrom, DateTo, NumberFrom, NumberTo, Description);
                Report.RegData("SelectAllDocumentDetailsReport", dt);
                Report.Dictionary.Variables["ReportTitle"].Value = "گزارش اقلام فاکتورهای خرید";
            }

            //Register Data           
            DataTable CompanyData = Pub_Company.SelectPub_CompanyDT(CompanyID);
            // The company row is registered for both report types, so each template can draw on
            // company data next to the filtered rows.
            Report.RegData("SelectPub_Company", CompanyData);

            // Synchronize runs after all RegData calls so the dictionary picks up every registered
            // table; calling it earlier would miss the later registrations.
            Report.Dictionary.Synchronize();

            // Removing the raw path and query from the absolute request URL leaves only the
            // scheme, host and port. The template can then use that prefix to build absolute
            // links.
            Report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            // Rendering and the response format are left to the Stimulsoft viewer helper.
            return StiMvcViewer.GetReportResult(Report);
        }
        #endregion
        #region GetOrderReport
        /// <summary>
        /// The order report page follows the same pattern as Purchase; its data comes from
        /// GetOrderReport.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Order(string Order_Branch_Ref = "0", string Order_Department_Ref = "0", string Order_Term_Ref = "0", string Class_Course_Ref = "0", string Stuff_StuffGroup_Ref = "0", string OrderDtl_Stuff_Ref = "0", string Order_Customer_Ref = "0",
            string Order_DateFrom = "0", string Order_DateTo = "0", string Order_NumberFrom = "0", string Order_NumberTo = "0", string Order_Description = "0", string Report_Type = "General", string Invoice_Variety = "0", string Is_Sold = "0")
        {
            ViewBag.GetReport = "GetOrderReport";
            return View("~/Views/Report.cshtml");
        }
        /// <summary>
        /// Follows the same flow as GetPurchaseReport but reads Order_-prefixed form keys and adds
        /// a course filter. No ReportTitle variable is set here, so any title comes from the Order
        /// templates themselves.
        /// </summary>
        public ActionResult GetOrderReport()
        {
            long CompanyID = 0;
            long YearID = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie Solmedex = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(Solmedex["CompanyID"]))
                {
                    CompanyID = long.Parse(Solmedex["CompanyID"]);
                }
                if (!string.IsNullOrEmpty(Solmedex["YearID"]))
                {
                    YearID = long.Parse(Solmedex["YearID"]);
                }
            }

            // All filter values are taken from the viewer's form, exactly as in the purchase
            // report.
            NameValueCollection Params = StiMvcViewer.GetFormValues();

            //Create Report
            StiReport Report = new StiReport();

            //Get Params
            long? BranchID = null;
            if (Params["Order_Branch_Ref"] != "0")
            {
                BranchID = long.Parse(Params["Order_Branch_Ref"]);
            }

            long? DepartmentID = null;
            if (Params["Order_Department_Ref"] != "0")
            {
                DepartmentID = long.Parse(Params["Order_Department_Ref"]);
            }

            long? TermID = null;
            if (Params["Order_Term_Ref"] != "0")
            {
                TermID = long.Parse(Params["Order_Term_Ref"]);
            }

            // The course id comes from the Class_Course_Ref key, not from an Order_ key.
            long? CourseID = null;
            if (Params["Class_Course_Ref"] != "0")
            {
                CourseID = long.Parse(Params["Class_Course_Ref"]);
            }

            long? StuffGroupID = null;
            if (Params["Stuff_StuffGroup_Ref"] != "0")
            {
                StuffGroupID = long.Parse(Params["Stuff_StuffGroup_Ref"]);
            }

            long? StuffID = null;
            if (Params["OrderDtl_Stuff_Ref"] != "0")
            {
                StuffID = long.Parse(Params["OrderDtl_Stuff_Ref"]);
            }

            long? CustomerID = null;
            if (Params["Order_Customer_Ref"] != "0")
            {
                CustomerID = long.Parse(Params["Order_Customer_Ref"]);
            }

            DateTime? DateFrom = null;
            if (Params["Order_DateFrom"] != "")
            {
                DateFrom = GlobalFunctions.ConvertPersianDate(Params["Order_DateFrom"]);
            }

            DateTime? DateTo = null;
            if (Params["Order_DateTo"] != "")
            {
                DateTo = GlobalFunctions.ConvertPersianDateTime(Params["Order_DateTo"], 23, 59, 59, 996);
            }

            long? NumberFrom = null;
            if (Params["Order_NumberFrom"] != "")
            {
                NumberFrom = long.Parse(Params["Order_NumberFrom"]);
            }

            long? NumberTo = null;
            if (Params["Order_NumberTo"] != "")
            {
                NumberTo = long.Parse(Params["Order_NumberTo"]);
            }

            string Description = null;
            if (Params["Order_Description"] != "")
            {
                Description = Params["Order_Description"];
            }

            // Variety stays a string but uses "0" as its marker. So "0" becomes null, while any
            // other text, including an empty one, is passed through.
            string Variety = null;
            if (Params["Invoice_Variety"] != "0")
            {
                Variety = Params["Invoice_Variety"];
            }

            bool? State = null;
            // This is a three-way filter. "0" gives null (no filter), "true" gives true, and any
            // other value, such as "false" or an empty string, gives false.
            if (Params["Is_Sold"] != "0")
            {
                State = Params["Is_Sold"] == "true";
            }

            if (Params["Report_Type"] == "General")
            {
                Report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/Order.mrt"));
                Report.Dictionary.Databases.Clear();
                Report.Dictionary.DataSources.Clear();
                // Unlike the purchase, stock and account queries, the order queries take no
                // leading 1 and int.MaxValue pair and no document-type string.
                DataTable dt = OrderReport.SelectAllOrderReportDT(CompanyID, YearID, BranchID, DepartmentID, TermID, CourseID, StuffGroupID, StuffID, CustomerID, DateFrom, DateTo, NumberFrom, NumberTo, Description, Variety, State);
                Report.RegData("SelectAllOrderReport", dt);
            }
            else
            {
                Report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/OrderDetails.mrt"));
                Report.Dictionary.Databases.Clear();
                Report.Dictionary.DataSources.Clear();
                DataTable dt = OrderDetailsReport.SelectAllOrderDetailsReportDT(CompanyID, YearID, BranchID, DepartmentID, TermID, CourseID, StuffGroupID, StuffID, CustomerID, DateFrom, DateTo, NumberFrom, NumberTo, Description, Variety, State);
                Report.RegData("SelectAllOrderDetailsReport", dt);
            }

            //Register Data           
            DataTable CompanyData = Pub_Company.SelectPub_CompanyDT(CompanyID);
            Report.RegData("SelectPub_Company", CompanyData);

            // Synchronize must follow both RegData calls here as well.
            Report.Dictionary.Synchronize();

            Report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(Report);
        }
        #endregion
        #region GetStuffReport
        /// <summary>
        /// On this stock report page the date parameters default to the empty string rather than
        /// "0".
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Stuff(string Stuff_Branch_Ref = "0", string Document_Storage_Ref = "0", string Stuff_StuffGroup_Ref = "0", string DocumentDtl_Stuff_Ref = "0", string Document_Customer_Ref = "0", string Document_DateFrom = "",
            string Document_DateTo = "", string Stuff_Archive = "0", string Stuff_Flow = "0", string Stuff_Stock = "0")
        {
            ViewBag.GetReport = "GetStuffReport";
            return View("~/Views/Report.cshtml");
        }
        /// <summary>
        /// The template is loaded and cleared before any filter is read. There is a single
        /// Stuff.mrt template and no report-type switch.
        /// </summary>
        public ActionResult GetStuffReport()
        {
            long CompanyID = 0;
            long YearID = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie Solmedex = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(Solmedex["CompanyID"]))
                {
                    CompanyID = long.Parse(Solmedex["CompanyID"]);
                }
                if (!string.IsNullOrEmpty(Solmedex["YearID"]))
                {
                    YearID = long.Parse(Solmedex["YearID"]);
                }
            }

            NameValueCollection Params = StiMvcViewer.GetFormValues();

            //Create Report
            StiReport Report = new StiReport();
            // CompanyID is already known at this point, so the per-company path can be built
            // before the filters are parsed.
            Report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/Stuff.mrt"));
            Report.Dictionary.Databases.Clear();
            Report.Dictionary.DataSources.Clear();

            //Get Params
            long? BranchID=null;
            // Branch comes from Stuff_Branch_Ref, while storage, item and customer reuse the
            // Document_ and DocumentDtl_ keys of the purchase report.
            if (Params["Stuff_Branch_Ref"] != "0")
            {
                BranchID = long.Parse(Params["Stuff_Branch_Ref"]);
            }

            long? StorageID = null;
            if (Params["Document_Storage_Ref"] != "0")
            {
                StorageID = long.Parse(Params["Document_Storage_Ref"]);
            }

            long? StuffGroupID = null;
            if (Params["Stuff_StuffGroup_Ref"] != "0")
            {
                StuffGroupID = long.Parse(Params["Stuff_StuffGroup_Ref"]);
            }

            long? StuffID = null;
            if (Params["DocumentDtl_Stuff_Ref"] != "0")
            {
                StuffID = long.Parse(Params["DocumentDtl_Stuff_Ref"]);
            }

            long? CustomerID = null;
            if (Params["Document_Customer_Ref"] != "0")
            {
                CustomerID = long.Parse(Params["Document_Customer_Ref"]);
            }

            // The empty string means no lower date bound, as in the other reports.
            DateTime? DateFrom = null;
            if (Params["Document_DateFrom"] != "")
            {
                    DateFrom = GlobalFunctions.ConvertPersianDate(Params["Document_DateFrom"]);
             }

            DateTime? DateTo = null;
            if (Params["Document_DateTo"] != "")
            {
                DateTo = GlobalFunctions.ConvertPersianDateTime(Params["Document_DateTo"], 23, 59, 59, 996);
            }

            // Archive, Flow and Stock follow the same three-way rule as Is_Sold: "0" means no
            // filter, "true" gives true and anything else gives false.
            bool? Archive = null;
            if (Params["Stuff_Archive"] != "0")
            {
                Archive = Params["Stuff_Archive"] == "true";
            }

            bool? Flow = null;
            if (Params["Stuff_Flow"] != "0")
            {
                Flow = Params["Stuff_Flow"] == "true";
            }

            bool? Stock = null;
            if (Params["Stuff_Stock"] != "0")
            {
                Stock = Params["Stuff_Stock"] == "true";
            }

            //Register Data
            DataTable dt = StuffStock.SelectAllStuffStockDT(1, int.MaxValue, CompanyID, YearID, BranchID, StorageID, StuffGroupID, StuffID, CustomerID, DateFrom, DateTo, Archive, Flow, Stock);
            // The names SelectAllStuffStock and SelectPub_Company are the only data sources
            // Stuff.mrt can bind to after Synchronize.
            Report.RegData("SelectAllStuffStock", dt);

            //Register Data           
            DataTable CompanyData = Pub_Company.SelectPub_CompanyDT(CompanyID);
            Report.RegData("SelectPub_Company", CompanyData);

            Report.Dictionary.Synchronize();

            Report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(Report);
        }
        #endregion
        #region GetAccountReport
        /// <summary>
        /// On this cash account page the payment type defaults to the empty string, which is also
        /// the "no filter" marker the data action checks.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Account(string Cash_Branch_Ref = "0", string Cash_Department_Ref = "0", string Cash_Term_Ref = "0", string Cash_Account_Ref = "0", string Cash_Customer_Ref = "0",string Cash_PaymentType_Ref="",
            string CashDtl_DateFrom = "", string CashDtl_DateTo = "", string Cash_NumberFrom = "", string Cash_NumberTo = "")
        {
            ViewBag.GetReport = "GetAccountReport";
            return View("~/Views/Report.cshtml");
        }
        /// <summary>
        /// Reads only CompanyID from the cookie; unlike the other reports, no year value is passed
        /// to the account query.
        /// </summary>
        public ActionResult GetAccountReport()
        {
            // Stays 0 when the cookie is absent, which selects ~/Mrt/0/CRStimul/Account.mrt.
            long CompanyID = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie Solmedex = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(Solmedex["CompanyID"]))
                {
                    CompanyID = long.Parse(Solmedex["CompanyID"]);
                }
            }

            NameValueCollection Params = StiMvcViewer.GetFormValues();

            //Create Report
            StiReport Report = new StiReport();
            Report.Load(Server.MapPath("~/Mrt/" + CompanyID + "/CRStimul/Account.mrt"));
            Report.Dictionary.Databases.Clear();
            Report.Dictionary.DataSources.Clear();

            //Get Params
            long? BranchID=null;
            if (Params["Cash_Branch_Ref"] != "0")
            {
                BranchID = long.Parse(Params["Cash_Branch_Ref"]);
            }

            long? DepartmentID = null;
            if (Params["Cash_Department_Ref"] != "0")
            {
                DepartmentID = long.Parse(Params["Cash_Department_Ref"]);
            }

            long? TermID = null;
            if (Params["Cash_Term_Ref"] != "0")
            {
                TermID = long.Parse(Params["Cash_Term_Ref"]);
            }

            long? AccountID = null;
            if (Params["Cash_Account_Ref"] != "0")
            {
                AccountID = long.Parse(Params["Cash_Account_Ref"]);
            }

            long? CustomerID = null;
            if (Params["Cash_Customer_Ref"] != "0")
            {
                CustomerID = long.Parse(Params["Cash_Customer_Ref"]);
            }

            // PaymentType stays a string and uses the empty string as its marker, unlike the id
            // filters beside it, which use "0".
            string PaymentType = null;
            if (Params["Cash_PaymentType_Ref"] != "")
            {
                PaymentType = Params["Cash_PaymentType_Ref"];
            }

            DateTime? DateFrom = null;
            if (Params["CashDtl_DateFrom"] != "")
            {
                DateFrom = GlobalFunctions.ConvertPersianDate(Params["CashDtl_DateFrom"]);
            }

            // The end date is again stretched to 23:59:59.996, so it covers the whole chosen day.
            DateTime? DateTo = null;
            if (Params["CashDtl_DateTo"] != "")
            {
                DateTo = GlobalFunctions.ConvertPersianDateTime(Params["CashDtl_DateTo"], 23, 59, 59, 996);
            }

            long? NumberFrom = null;
            if (Params["Cash_NumberFrom"] != "")
            {
                NumberFrom = long.Parse(Params["Cash_NumberFrom"]);
            }

            long? NumberTo = null;
            if (Params["Cash_NumberTo"] != "")
            {
                NumberTo = long.Parse(Params["Cash_NumberTo"]);
            }

            //Register Data
            DataTable dt = AccountReport.SelectAllAccountReportDT(1, int.MaxValue, CompanyID, BranchID, DepartmentID, TermID, AccountID, CustomerID, PaymentType, DateFrom, DateTo, NumberFrom, NumberTo);
            // The registration name must match the data source the Account template binds to.
            Report.RegData("SelectAllAccountReport", dt);

            //Register Data           
            DataTable CompanyData = Pub_Company.SelectPub_CompanyDT(CompanyID);
            Report.RegData("SelectPub_Company", CompanyData);

            Report.Dictionary.Synchronize();

            // This gives the same scheme-and-host prefix as in the other reports.
            Report.Dictionary.Variables["RootUrl"].Value = Request.Url.ToString().Replace(Request.RawUrl.ToString(), "");

            return StiMvcViewer.GetReportResult(Report);
        }
        #endregion
        #region PaymentDue
        /// <summary>
        /// The payment-due page authorizes Company users like the others and gives the shared view
        /// the name of its data action.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult PaymentDue(string Class_Branch_Ref = "0", string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0",
             string Registration_Class_Ref = "0",string Registration_Student_Ref = "0", string PaymentDue_DateFrom = "0", string PaymentDue_DateTo = "0", string PaymentDue_Status = "")
        {
            // The value points the shared view at the data action named GetPaymentDueReport.
            ViewBag.GetReport = "GetPaymentDueReport";
            return View("~/Views/Report.cshtml");
        }
        #endregion
    }
}
