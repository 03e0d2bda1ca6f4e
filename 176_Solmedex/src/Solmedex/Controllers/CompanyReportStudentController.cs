/*
 * Serves a company-role report of students. Index renders the filter form with its lookup lists,
 * Data returns one page of matching rows as a partial view, and Excel returns every matching row
 * as a spreadsheet download. Data and Excel take the same set of filter strings and convert them
 * by the same rules into nullable values, where "0" or "" means no filter. They pass those values
 * by position to the BranchCustomer report queries, together with the company id read from the
 * encrypted Solmedex cookie. Failures inside each action are caught, and their message is stored
 * in TempData["Error"] instead of being thrown on.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using System.Data;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Keeps no per-user state between actions apart from the fixed page size. Each action reads
    /// the company id from the cookie itself, so the three actions can be called in any order.
    /// </summary>
    public class CompanyReportStudentController : Controller
    {
        /// <summary>
        /// Rows per page for Data. The same value is used for the query and for GetPageCount, so
        /// the page count matches the pages the query returns. Excel does not use it and exports
        /// without paging.
        /// </summary>
        int pageSize = 10;

        /// <summary>
        /// Returns one page of the report. Every filter arrives as a string. A "0" for id, code and
        /// yes/no filters, and an empty string for text and date filters, mean that filter is not
        /// applied. A PageIndex of zero or below is treated as 1, and a PageIndex past the last
        /// page is pulled back to the last page.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1, string CustomerBranchRel_Branch_Ref = "0", string CustomerGroup_ID = "0", string CustomerBranchRel_Reagent_Ref = "0", string CustomerBranchRel_Visitor_Ref = "0", string CustomerBranchRel_Organization_Ref = "0", string CustomerBranchRel_Code = "", string CustomerBranchRel_MarketingType_Ref = "0", string Customer_FName = "", string Customer_LName = "", string Customer_BirthDayFrom = "", string Customer_BirthDayTo = "", string Customer_Sex = "0", string Customer_MarriageType = "0", string Customer_Description = "", string Customer_Address = "", string Customer_Country_Ref = "0", string Customer_Religion_Ref = "0", string Customer_Province_Ref = "0", string Customer_City_Ref = "0", string Customer_RegDateFrom = "", string Customer_RegDateTo = "", string Customer_Education_Status = "0", string Customer_Diploma_Ref = "0", string Customer_Education_Ref = "0", string Customer_University = "", string Customer_DiplomaYear = "", string Customer_Average = "", string Customer_Job_Ref = "0", string Customer_JobPlaceName = "", string Customer_JobPlaceType = "", string Customer_JobUnit = "", string Customer_JobDeanery = "", string Customer_JobHistory = "", string Customer_JobEmail = "", string Customer_JobAddress = "", string Customer_Active = "0", string CustomerTagRel_Tag_Ref = "0", string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Student_HasClass = "0")
        {
            // Starts empty, so the view still gets a list when parsing or the first query throws
            // before bcl is assigned.
            List<BranchCustomer> bcl = new List<BranchCustomer>();
            // The raw filter strings are copied into ViewBag before any parsing. The view
            // therefore receives them even when a later conversion fails and the catch block runs.
            ViewBag.CustomerBranchRel_Branch_Ref = CustomerBranchRel_Branch_Ref;
            ViewBag.CustomerGroup_ID = CustomerGroup_ID;
            ViewBag.CustomerBranchRel_Reagent_Ref = CustomerBranchRel_Reagent_Ref;
            ViewBag.CustomerBranchRel_Visitor_Ref = CustomerBranchRel_Visitor_Ref;
            ViewBag.CustomerBranchRel_Organization_Ref = CustomerBranchRel_Organization_Ref;
            ViewBag.CustomerBranchRel_Code = CustomerBranchRel_Code;
            ViewBag.CustomerBranchRel_MarketingType_Ref = CustomerBranchRel_MarketingType_Ref;
            ViewBag.Customer_FName = Customer_FName;
            ViewBag.Customer_LName = Customer_LName;
            ViewBag.Customer_BirthDayFrom = Customer_BirthDayFrom;
            ViewBag.Customer_BirthDayTo = Customer_BirthDayTo;
            ViewBag.Customer_Sex = Customer_Sex;
            ViewBag.Customer_MarriageType = Customer_MarriageType;
            ViewBag.Customer_Description = Customer_Description;
            ViewBag.Customer_Address = Customer_Address;
            ViewBag.Customer_Country_Ref = Customer_Country_Ref;
            ViewBag.Customer_Religion_Ref = Customer_Religion_Ref;
            ViewBag.Customer_Province_Ref = Customer_Province_Ref;
            ViewBag.Customer_City_Ref = Customer_City_Ref;
            ViewBag.Customer_RegDateFrom = Customer_RegDateFrom;
            ViewBag.Customer_RegDateTo = Customer_RegDateTo;
            ViewBag.Customer_Education_Status = Customer_Education_Status;
            ViewBag.Customer_Diploma_Ref = Customer_Diploma_Ref;
            ViewBag.Customer_Education_Ref = Customer_Education_Ref;
            ViewBag.Customer_University = Customer_University;
            ViewBag.Customer_DiplomaYear = Customer_DiplomaYear;
            ViewBag.Customer_Average = Customer_Average;
            ViewBag.Customer_Job_Ref = Customer_Job_Ref;
            ViewBag.Customer_JobPlaceName = Customer_JobPlaceName;
            ViewBag.Customer_JobPlaceType = Customer_JobPlaceType;
            ViewBag.Customer_JobUnit = Customer_JobUnit;
            ViewBag.Customer_JobDeanery = Customer_JobDeanery;
            ViewBag.Customer_JobHistory = Customer_JobHistory;
            ViewBag.Customer_JobEmail = Customer_JobEmail;
            ViewBag.Customer_JobAddress = Customer_JobAddress;
            ViewBag.Customer_Active = Customer_Active;
            ViewBag.CustomerTagRel_Tag_Ref = CustomerTagRel_Tag_Ref;
            ViewBag.Class_Department_Ref = Class_Department_Ref;
            ViewBag.Class_Term_Ref = Class_Term_Ref;
            ViewBag.Student_HasClass = Student_HasClass;

            // These zero paging values are what the view sees when the try block fails. They are
            // overwritten only after the query and the page count succeed.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            // Everything that can throw sits inside this one try: cookie decryption, every parse,
            // both queries and the page count.
            try
            {
                // Stays 0 when the cookie or its CompanyID entry is absent, and 0 is then passed
                // to the query as is.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    // The cookie goes through CookieSecurityProvider.Decrypt, and the CompanyID
                    // entry is read from the cookie it returns. A non-numeric entry makes
                    // long.Parse throw, which ends in the catch block.
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(aCookie["CompanyID"]))
                        CompanyID = long.Parse(aCookie["CompanyID"]);
                }
                // Unlike the other ids, the branch is parsed without the "0" check and passed as a
                // plain long. The default "0" therefore reaches the query as 0 rather than null.
                long CustomerBranchRel_Branch_RefVal = long.Parse(CustomerBranchRel_Branch_Ref);
                // Each numeric filter below follows this pattern: "0" leaves the value null, and
                // anything else must parse, or a FormatException or OverflowException jumps to the
                // catch. For example, "12" becomes 12, "0" becomes null and "abc" throws.
                long? CustomerGroup_IDVal = null;
                if (CustomerGroup_ID != "0")
                    CustomerGroup_IDVal = long.Parse(CustomerGroup_ID);
                long? CustomerBranchRel_Reagent_RefVal = null;
                if (CustomerBranchRel_Reagent_Ref != "0")
                    CustomerBranchRel_Reagent_RefVal = long.Parse(CustomerBranchRel_Reagent_Ref);
                long? CustomerBranchRel_Visitor_RefVal = null;
                if (CustomerBranchRel_Visitor_Ref != "0")
                    CustomerBranchRel_Visitor_RefVal = long.Parse(CustomerBranchRel_Visitor_Ref);
                long? CustomerBranchRel_Organization_RefVal = null;
                if (CustomerBranchRel_Organization_Ref != "0")
                    CustomerBranchRel_Organization_RefVal = long.Parse(CustomerBranchRel_Organization_Ref);
                // Text filters follow the same idea, with "" as the no-filter marker. A string of
                // only spaces is not empty and is passed through as a filter.
                string CustomerBranchRel_CodeVal = null;
                if (CustomerBranchRel_Code != "")
                    CustomerBranchRel_CodeVal = CustomerBranchRel_Code;
                long? CustomerBranchRel_MarketingType_RefVal = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                    CustomerBranchRel_MarketingType_RefVal = long.Parse(CustomerBranchRel_MarketingType_Ref);
                string Customer_FNameVal = null;
                if (Customer_FName != "")
                    Customer_FNameVal = Customer_FName;
                string Customer_LNameVal = null;
                if (Customer_LName != "")
                    Customer_LNameVal = Customer_LName;
                // Date bounds arrive as Persian calendar strings. The lower bound goes through
                // ConvertPersianDate.
                DateTime? Customer_BirthDayFromVal = null;
                if (Customer_BirthDayFrom != "")
                    Customer_BirthDayFromVal = GlobalFunctions.ConvertPersianDate(Customer_BirthDayFrom);
                // The upper bound passes 23, 59, 59, 996 as the time parts, so it lands at the end
                // of the given day and records dated on that day stay inside the range.
                DateTime? Customer_BirthDayToVal = null;
                if (Customer_BirthDayTo != "")
                    Customer_BirthDayToVal = GlobalFunctions.ConvertPersianDateTime(Customer_BirthDayTo, 23, 59, 59, 996);
                // Sex, marriage type and education status are byte codes. A value outside 0 to 255
                // throws OverflowException and ends in the catch.
                byte? Customer_SexVal = null;
                if (Customer_Sex != "0")
                    Customer_SexVal = byte.Parse(Customer_Sex);
                byte? Customer_MarriageTypeVal = null;
                if (Customer_MarriageType != "0")
                    Customer_MarriageTypeVal = byte.Parse(Customer_MarriageType);
                string Customer_DescriptionVal = null;
                if (Customer_Description != "")
                    Customer_DescriptionVal = Customer_Description;
                string Customer_AddressVal = null;
                if (Customer_Address != "")
                    Customer_AddressVal = Customer_Address;
                long? Customer_Country_RefVal = null;
                if (Customer_Country_Ref != "0")
                    Customer_Country_RefVal = long.Parse(Customer_Country_Ref);
                long? Customer_Religion_RefVal = null;
                if (Customer_Religion_Ref != "0")
                    Customer_Religion_RefVal = long.Parse(Customer_Religion_Ref);
                long? Customer_Province_RefVal = null;
                if (Customer_Province_Ref != "0")
                    Customer_Province_RefVal = long.Parse(Customer_Province_Ref);
                long? Customer_City_RefVal = null;
                if (Customer_City_Ref != "0")
                    Customer_City_RefVal = long.Parse(Customer_City_Ref);
                DateTime? Customer_RegDateFromVal = null;
                if (Customer_RegDateFrom != "")
                    Customer_RegDateFromVal = GlobalFunctions.ConvertPersianDate(Customer_RegDateFrom);
                DateTime? Customer_RegDateToVal = null;
                if (Customer_RegDateTo != "")
                    Customer_RegDateToVal = GlobalFunctions.ConvertPersianDateTime(Customer_RegDateTo, 23, 59, 59, 996);
                byte? Customer_Education_StatusVal = null;
                if (Customer_Education_Status != "0")
                    Customer_Education_StatusVal = byte.Parse(Customer_Education_Status);
                long? Customer_Diploma_RefVal = null;
                if (Customer_Diploma_Ref != "0")
                    Customer_Diploma_RefVal = long.Parse(Customer_Diploma_Ref);
                long? Customer_Education_RefVal = null;
                if (Customer_Education_Ref != "0")
                    Customer_Education_RefVal = long.Parse(Customer_Education_Ref);
                string Customer_UniversityVal = null;
                if (Customer_University != "")
                    Customer_UniversityVal = Customer_University;
                string Customer_DiplomaYearVal = null;
                if (Customer_DiplomaYear != "")
                    Customer_DiplomaYearVal = Customer_DiplomaYear;
                string Customer_AverageVal = null;
                if (Customer_Average != "")
                    Customer_AverageVal = Customer_Average;
                long? Customer_Job_RefVal = null;
                if (Customer_Job_Ref != "0")
                    Customer_Job_RefVal = long.Parse(Customer_Job_Ref);
                string Customer_JobPlaceNameVal = null;
                if (Customer_JobPlaceName != "")
                    Customer_JobPlaceNameVal = Customer_JobPlaceName;
                string Customer_JobPlaceTypeVal = null;
                if (Customer_JobPlaceType != "")
                    Customer_JobPlaceTypeVal = Customer_JobPlaceType;
                string Customer_JobUnitVal = null;
                if (Customer_JobUnit != "")
                    Customer_JobUnitVal = Customer_JobUnit;
                string Customer_JobDeaneryVal = null;
                if (Customer_JobDeanery != "")
                    Customer_JobDeaneryVal = Customer_JobDeanery;
                string Customer_JobHistoryVal = null;
                if (Customer_JobHistory != "")
                    Customer_JobHistoryVal = Customer_JobHistory;
                string Customer_JobEmailVal = null;
                if (Customer_JobEmail != "")
                    Customer_JobEmailVal = Customer_JobEmail;
                string Customer_JobAddressVal = null;
                if (Customer_JobAddress != "")
                    Customer_JobAddressVal = Customer_JobAddress;
                // Three-state flag. "0" means no filter, the exact string "true" gives true, and
                // any other string, such as "false", "True" or "1", gives false.
                bool? Customer_ActiveVal = null;
                if (Customer_Active != "0")
                    Customer_ActiveVal = Customer_Active == "true";
                long? CustomerTagRel_Tag_RefVal = null;
                if (CustomerTagRel_Tag_Ref != "0")
                    CustomerTagRel_Tag_RefVal = long.Parse(CustomerTagRel_Tag_Ref);
                long? Class_Department_RefVal = null;
                if (Class_Department_Ref != "0")
                    Class_Department_RefVal = long.Parse(Class_Department_Ref);
                long? Class_Term_RefVal = null;
                if (Class_Term_Ref != "0")
                    Class_Term_RefVal = long.Parse(Class_Term_Ref);
                // Same three-state rule as Customer_ActiveVal: only the exact "true" yields true.
                bool? Student_HasClassVal = null;
                if (Student_HasClass != "0")
                    Student_HasClassVal = Student_HasClass == "true";

                // Clamps the page number before querying. For example, PageIndex -3 or 0 becomes
                // 1.
                PageIndex = PageIndex <= 0 ? 1 : PageIndex;
                // Filled through ref by the query with the total number of matching rows, not only
                // the rows on the returned page.
                int RawCount = 0;
                // Arguments are positional and must follow the parameter order of
                // SelectAllBranchCustomerReport. The same list appears in the retry below and,
                // without the paging arguments, in the SelectAllBranchCustomerReportDT call in
                // Excel. A change to the filter set means editing all three calls.
                // Pub_CustomerBranchRel.Student is the only argument not taken from the request,
                // and CompanyID is always last.
                bcl = BranchCustomer.SelectAllBranchCustomerReport(PageIndex, pageSize, ref RawCount, CustomerBranchRel_Branch_RefVal, Pub_CustomerBranchRel.Student, CustomerGroup_IDVal, CustomerBranchRel_Reagent_RefVal, CustomerBranchRel_Visitor_RefVal, CustomerBranchRel_Organization_RefVal, CustomerBranchRel_CodeVal, CustomerBranchRel_MarketingType_RefVal, Customer_FNameVal, Customer_LNameVal, Customer_BirthDayFromVal, Customer_BirthDayToVal, Customer_SexVal, Customer_MarriageTypeVal, Customer_DescriptionVal, Customer_AddressVal, Customer_Country_RefVal, Customer_Religion_RefVal, Customer_Province_RefVal, Customer_City_RefVal, Customer_RegDateFromVal, Customer_RegDateToVal, Customer_Education_StatusVal, Customer_Diploma_RefVal, Customer_Education_RefVal, Customer_UniversityVal, Customer_DiplomaYearVal, Customer_AverageVal, Customer_Job_RefVal, Customer_JobPlaceNameVal, Customer_JobPlaceTypeVal, Customer_JobUnitVal, Customer_JobDeaneryVal, Customer_JobHistoryVal, Customer_JobEmailVal, Customer_JobAddressVal, Customer_ActiveVal, CustomerTagRel_Tag_RefVal, Class_Department_RefVal, Class_Term_RefVal, Student_HasClassVal, CompanyID);

                // Page count derived from the total row count and pageSize. It can be 0 when
                // nothing matches.
                int NewPageCount = GlobalFunctions.GetPageCount(RawCount, pageSize);
                // Handles a page number beyond the end, for example after narrower filters shrink
                // the result. If the count gives 3 pages and PageIndex 5 was requested, PageIndex
                // becomes 3 and the query runs again for that page. When the count is 0, no retry
                // happens and the empty result stands.
                if (PageIndex > NewPageCount && NewPageCount > 0)
                {
                    PageIndex = NewPageCount;
                    // RawCount is passed by ref again, so this second query refreshes it too.
                    bcl = BranchCustomer.SelectAllBranchCustomerReport(PageIndex, pageSize, ref RawCount, CustomerBranchRel_Branch_RefVal, Pub_CustomerBranchRel.Student, CustomerGroup_IDVal, CustomerBranchRel_Reagent_RefVal, CustomerBranchRel_Visitor_RefVal, CustomerBranchRel_Organization_RefVal, CustomerBranchRel_CodeVal, CustomerBranchRel_MarketingType_RefVal, Customer_FNameVal, Customer_LNameVal, Customer_BirthDayFromVal, Customer_BirthDayToVal, Customer_SexVal, Customer_MarriageTypeVal, Customer_DescriptionVal, Customer_AddressVal, Customer_Country_RefVal, Customer_Religion_RefVal, Customer_Province_RefVal, Customer_City_RefVal, Customer_RegDateFromVal, Customer_RegDateToVal, Customer_Education_StatusVal, Customer_Diploma_RefVal, Customer_Education_RefVal, Customer_UniversityVal, Customer_DiplomaYearVal, Customer_AverageVal, Customer_Job_RefVal, Customer_JobPlaceNameVal, Customer_JobPlaceTypeVal, Customer_JobUnitVal, Customer_JobDeaneryVal, Customer_JobHistoryVal, Customer_JobEmailVal, Customer_JobAddressVal, Customer_ActiveVal, CustomerTagRel_Tag_RefVal, Class_Department_RefVal, Class_Term_RefVal, Student_HasClassVal, CompanyID);
                }

                // Reached only after both queries succeed, so the view sees the corrected
                // PageIndex rather than the requested one.
                ViewBag.PageCount = NewPageCount;
                ViewBag.PageIndex = PageIndex;

            }
            catch (Exception ex)
            {
                // Only the exception message is kept, and the partial view is still returned. If
                // the retry failed, bcl holds the first query's rows; otherwise it is still the
                // empty list. Both paging values stay 0.
                TempData["Error"] = ex.Message;
            }
            // Uses an explicit view path, so the view does not depend on this controller's name.
            return PartialView("~/Views/CompanyReport/Student/Data.cshtml", bcl);
        }

        /// <summary>
        /// Renders the filter page. PageIndex is only passed on through ViewBag. No report rows are
        /// loaded here; the table comes from Data.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            // Created before the try, so the view always gets a model, even when a lookup query
            // throws and later lists are never assigned.
            CustomerModel cm = new CustomerModel();
            ViewBag.PageIndex = PageIndex;
            ViewBag.GroupID = 0;
            try
            {
                // Same cookie lookup as in Data. Without a CompanyID entry, the company-scoped
                // lists below are requested for 0.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(aCookie["CompanyID"]))
                        CompanyID = long.Parse(aCookie["CompanyID"]);
                }
                // Country and province lists take no company id, and SelectAllPub_City is given
                // null.
                cm.CountryList = Pub_Country.SelectAllPub_Country();
                cm.ProvinceList = Pub_Province.SelectAllPub_Province();
                cm.CityList = Pub_City.SelectAllPub_City(null);
                // The diploma, education, job and religion lists are scoped to the company from
                // the cookie.
                cm.DiplomaList = Pub_Diploma.SelectAllPub_Diploma(CompanyID);
                cm.EducationList = Pub_Education.SelectAllPub_Education(CompanyID);
                cm.JobList = Pub_Job.SelectAllPub_Job(CompanyID);
                cm.ReligionList = Pub_Religion.SelectAllPub_Religion(CompanyID);
            }
            catch (Exception ex)
            {

                // Lists assigned before the failure remain on the model, and the rest keep
                // whatever CustomerModel starts them with. The view is rendered in both outcomes.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/CompanyReport/Student/Index.cshtml", cm);
        }

        /// <summary>
        /// Exports every row matching the filters as an Excel file. The filters are converted as in
        /// Data, but the query has no paging. On failure the user is redirected to Index instead of
        /// receiving a file. The parameter order differs from Data, which does not affect binding,
        /// because request values are matched by name.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Excel(string CustomerGroup_ID = "0", string CustomerBranchRel_Branch_Ref = "", string CustomerBranchRel_Reagent_Ref = "0", string CustomerBranchRel_Visitor_Ref = "0", string CustomerBranchRel_Organization_Ref = "0", string CustomerBranchRel_Code = "", string CustomerBranchRel_MarketingType_Ref = "0", string Customer_FName = "", string Customer_LName = "", string Customer_BirthDayFrom = "", string Customer_BirthDayTo = "", string Customer_Sex = "0", string Customer_MarriageType = "0", string Customer_Description = "", string Customer_Address = "", string Customer_Country_Ref = "0", string Customer_Religion_Ref = "0", string Customer_Province_Ref = "0", string Customer_City_Ref = "0", string Customer_RegDateFrom = "", string Customer_RegDateTo = "", string Customer_Education_Status = "0", string Customer_Diploma_Ref = "0", string Customer_Education_Ref = "0", string Customer_University = "", string Customer_DiplomaYear = "", string Customer_Average = "", string Customer_Job_Ref = "0", string Customer_JobPlaceName = "", string Customer_JobPlaceType = "", string Customer_JobUnit = "", string Customer_JobDeanery = "", string Customer_JobHistory = "", string Customer_JobEmail = "", string Customer_JobAddress = "", string Customer_Active = "0", string CustomerTagRel_Tag_Ref = "0", string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Student_HasClass = "0")
        {
            MemoryStream ms = new MemoryStream();
            try
            {
                // The company id is read as in Data and defaults to 0.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(aCookie["CompanyID"]))
                        CompanyID = long.Parse(aCookie["CompanyID"]);
                }
                // The branch is parsed without a "0" check, as in Data. A value that is not a
                // number throws and leads to the redirect in the catch.
                long CustomerBranchRel_Branch_RefVal = long.Parse(CustomerBranchRel_Branch_Ref);
                long? CustomerGroup_IDVal = null;
                if (CustomerGroup_ID != "0")
                    CustomerGroup_IDVal = long.Parse(CustomerGroup_ID);
                long? CustomerBranchRel_Reagent_RefVal = null;
                if (CustomerBranchRel_Reagent_Ref != "0")
                    CustomerBranchRel_Reagent_RefVal = long.Parse(CustomerBranchRel_Reagent_Ref);
                long? CustomerBranchRel_Visitor_RefVal = null;
                if (CustomerBranchRel_Visitor_Ref != "0")
                    CustomerBranchRel_Visitor_RefVal = long.Parse(CustomerBranchRel_Visitor_Ref);
                long? CustomerBranchRel_Organization_RefVal = null;
                if (CustomerBranchRel_Organization_Ref != "0")
                    CustomerBranchRel_Organization_RefVal = long.Parse(CustomerBranchRel_Organization_Ref);
                string CustomerBranchRel_CodeVal = null;
                if (CustomerBranchRel_Code != "")
                    CustomerBranchRel_CodeVal = CustomerBranchRel_Code;
                long? CustomerBranchRel_MarketingType_RefVal = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                    CustomerBranchRel_MarketingType_RefVal = long.Parse(CustomerBranchRel_MarketingType_Ref);
                string Customer_FNameVal = null;
                if (Customer_FName != "")
                    Customer_FNameVal = Customer_FName;
                string Customer_LNameVal = null;
                if (Customer_LName != "")
                    Customer_LNameVal = Customer_LName;
                DateTime? Customer_BirthDayFromVal = null;
                if (Customer_BirthDayFrom != "")
                    Customer_BirthDayFromVal = GlobalFunctions.ConvertPersianDate(Customer_BirthDayFrom);
                // As in Data, the upper date bound is built with end-of-day time parts so records
                // on the end date are included.
                DateTime? Customer_BirthDayToVal = null;
                if (Customer_BirthDayTo != "")
                    Customer_BirthDayToVal = GlobalFunctions.ConvertPersianDateTime(Customer_BirthDayTo, 23, 59, 59, 996);
                byte? Customer_SexVal = null;
                if (Customer_Sex != "0")
                    Customer_SexVal = byte.Parse(Customer_Sex);
                byte? Customer_MarriageTypeVal = null;
                if (Customer_MarriageType != "0")
                    Customer_MarriageTypeVal = byte.Parse(Customer_MarriageType);
                string Customer_DescriptionVal = null;
                if (Customer_Description != "")
                    Customer_DescriptionVal = Customer_Description;
                string Customer_AddressVal = null;
                if (Customer_Address != "")
                    Customer_AddressVal = Customer_Address;
                long? Customer_Country_RefVal = null;
                if (Customer_Country_Ref != "0")
                    Customer_Country_RefVal = long.Parse(Customer_Country_Ref);
                long? Customer_Religion_RefVal = null;
                if (Customer_Religion_Ref != "0")
                    Customer_Religion_RefVal = long.Parse(Customer_Religion_Ref);
                long? Customer_Province_RefVal = null;
                if (Customer_Province_Ref != "0")
                    Customer_Province_RefVal = long.Parse(Customer_Province_Ref);
                long? Customer_City_RefVal = null;
                if (Customer_City_Ref != "0")
                    Customer_City_RefVal = long.Parse(Customer_City_Ref);
                DateTime? Customer_RegDateFromVal = null;
                if (Customer_RegDateFrom != "")
                    Customer_RegDateFromVal = GlobalFunctions.ConvertPersianDate(Customer_RegDateFrom);
                DateTime? Customer_RegDateToVal = null;
                if (Customer_RegDateTo != "")
                    Customer_RegDateToVal = GlobalFunctions.ConvertPersianDateTime(Customer_RegDateTo, 23, 59, 59, 996);
                byte? Customer_Education_StatusVal = null;
                if (Customer_Education_Status != "0")
                    Customer_Education_StatusVal = byte.Parse(Customer_Education_Status);
                long? Customer_Diploma_RefVal = null;
                if (Customer_Diploma_Ref != "0")
                    Customer_Diploma_RefVal = long.Parse(Customer_Diploma_Ref);
                long? Customer_Education_RefVal = null;
                if (Customer_Education_Ref != "0")
                    Customer_Education_RefVal = long.Parse(Customer_Education_Ref);
                string Customer_UniversityVal = null;
                if (Customer_University != "")
                    Customer_UniversityVal = Customer_University;
                string Customer_DiplomaYearVal = null;
                if (Customer_DiplomaYear != "")
                    Customer_DiplomaYearVal = Customer_DiplomaYear;
                string Customer_AverageVal = null;
                if (Customer_Average != "")
                    Customer_AverageVal = Customer_Average;
                long? Customer_Job_RefVal = null;
                if (Customer_Job_Ref != "0")
                    Customer_Job_RefVal = long.Parse(Customer_Job_Ref);
                string Customer_JobPlaceNameVal = null;
                if (Customer_JobPlaceName != "")
                    Customer_JobPlaceNameVal = Customer_JobPlaceName;
                string Customer_JobPlaceTypeVal = null;
                if (Customer_JobPlaceType != "")
                    Customer_JobPlaceTypeVal = Customer_JobPlaceType;
                string Customer_JobUnitVal = null;
                if (Customer_JobUnit != "")
                    Customer_JobUnitVal = Customer_JobUnit;
                string Customer_JobDeaneryVal = null;
                if (Customer_JobDeanery != "")
                    Customer_JobDeaneryVal = Customer_JobDeanery;
                string Customer_JobHistoryVal = null;
                if (Customer_JobHistory != "")
                    Customer_JobHistoryVal = Customer_JobHistory;
                string Customer_JobEmailVal = null;
                if (Customer_JobEmail != "")
                    Customer_JobEmailVal = Customer_JobEmail;
                string Customer_JobAddressVal = null;
                if (Customer_JobAddress != "")
                    Customer_JobAddressVal = Customer_JobAddress;
                // Same three-state rule as in Data: "0" skips the filter, only "true" yields true,
                // and everything else yields false.
                bool? Customer_ActiveVal = null;
                if (Customer_Active != "0")
                    Customer_ActiveVal = Customer_Active == "true";
                long? CustomerTagRel_Tag_RefVal = null;
                if (CustomerTagRel_Tag_Ref != "0")
                    CustomerTagRel_Tag_RefVal = long.Parse(CustomerTagRel_Tag_Ref);
                long? Class_Department_RefVal = null;
                if (Class_Department_Ref != "0")
                    Class_Department_RefVal = long.Parse(Class_Department_Ref);
                long? Class_Term_RefVal = null;
                if (Class_Term_Ref != "0")
                    Class_Term_RefVal = long.Parse(Class_Term_Ref);
                bool? Student_HasClassVal = null;
                if (Student_HasClass != "0")
                    Student_HasClassVal = Student_HasClass == "true";

                // Same filter arguments, in the same order, as the paged query in Data, without
                // PageIndex, pageSize and RawCount. All matching rows come back in one DataTable.
                DataTable dt = BranchCustomer.SelectAllBranchCustomerReportDT(CustomerBranchRel_Branch_RefVal, Pub_CustomerBranchRel.Student, CustomerGroup_IDVal, CustomerBranchRel_Reagent_RefVal, CustomerBranchRel_Visitor_RefVal, CustomerBranchRel_Organization_RefVal, CustomerBranchRel_CodeVal, CustomerBranchRel_MarketingType_RefVal, Customer_FNameVal, Customer_LNameVal, Customer_BirthDayFromVal, Customer_BirthDayToVal, Customer_SexVal, Customer_MarriageTypeVal, Customer_DescriptionVal, Customer_AddressVal, Customer_Country_RefVal, Customer_Religion_RefVal, Customer_Province_RefVal, Customer_City_RefVal, Customer_RegDateFromVal, Customer_RegDateToVal, Customer_Education_StatusVal, Customer_Diploma_RefVal, Customer_Education_RefVal, Customer_UniversityVal, Customer_DiplomaYearVal, Customer_AverageVal, Customer_Job_RefVal, Customer_JobPlaceNameVal, Customer_JobPlaceTypeVal, Customer_JobUnitVal, Customer_JobDeaneryVal, Customer_JobHistoryVal, Customer_JobEmailVal, Customer_JobAddressVal, Customer_ActiveVal, CustomerTagRel_Tag_RefVal, Class_Department_RefVal, Class_Term_RefVal, Student_HasClassVal, CompanyID);
                dt.TableName = "Students";
                // Three string columns are added to hold display text computed in the loop below.
                // Type.GetType("System.String") resolves to the string type.
                dt.Columns.Add("Birthday", Type.GetType("System.String"));
                dt.Columns.Add("Sex", Type.GetType("System.String"));
                dt.Columns.Add("MarriageType", Type.GetType("System.String"));
                // Fills the added columns row by row. The raw Customer_BirthDay, Customer_Sex and
                // Customer_MarriageType columns stay in the table.
                foreach (DataRow row in dt.Rows)
                {
                    // A missing birthday is skipped, leaving Birthday as DBNull, because
                    // Convert.ToDateTime throws on DBNull.
                    if (row["Customer_BirthDay"] != DBNull.Value)
                        row["Birthday"] = GlobalFunctions.PersianDate(Convert.ToDateTime(row["Customer_BirthDay"]));
                    // GetSex and GetMarriageType receive the raw cell values, which may be DBNull,
                    // and their results become the display text.
                    row["Sex"] = GlobalFunctions.GetSex(row["Customer_Sex"]);
                    row["MarriageType"] = GlobalFunctions.GetMarriageType(row["Customer_MarriageType"]);
                }

                // Pairs column names of dt with the header captions handed to
                // DataTableToExcel.Convert. The keys name the added Birthday, Sex and MarriageType
                // columns rather than the raw ones. NameValueCollection keeps the order in which
                // entries are added.
                NameValueCollection nvc = new NameValueCollection();
                nvc.Add("Branch_Name", "شعبه");
                nvc.Add("CustomerBranchRel_Code", "کد پرونده");
                nvc.Add("Customer_FName", "نام");
                nvc.Add("Customer_LName", "نام خانوادگی");
                nvc.Add("Customer_LFName", "نام لاتین");
                nvc.Add("Customer_LLName", "نام خانوادگی لاتین");
                nvc.Add("Customer_Father", "نام پدر");
                nvc.Add("Customer_NCode", "کد ملی");
                nvc.Add("Customer_Shsh", "شماره شناسنامه");
                nvc.Add("Customer_SerialSh", "سریال شناسنامه");
                nvc.Add("Birthday", "تاریخ تولد");
                nvc.Add("Customer_BirthLocation", "محل تولد");
                nvc.Add("Customer_ExportFrom", "صادره از");
                nvc.Add("Sex", "جنسیت");
                nvc.Add("MarriageType", "وضعیت تاهل");
                nvc.Add("Customer_PostalCode", "کد پستی");
                nvc.Add("Customer_Address", "آدرس");
                nvc.Add("Customer_Description", "شرح");
                nvc.Add("Customer_Phone", "تلفن");
                nvc.Add("Customer_Mobile", "موبایل");
                nvc.Add("Customer_FatherPhone", "تلفن پدر");
                nvc.Add("Customer_MotherMobile", "تلفن مادر");
                nvc.Add("Diploma_Name", "مدرک");
                nvc.Add("Education_Name", "رشته");
                nvc.Add("Job_Name", "شغل");
                // The stream returned by the converter becomes the download body.
                ms = DataTableToExcel.Convert(dt, nvc);
            }
            catch (Exception ex)
            {
                // TempData keeps the message across the redirect, so it is still available to the
                // request that follows.
                TempData["Error"] = ex.Message;
                // Redirects to Index with the current query string appended, so the filter values
                // come back in the URL.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }

            // Only reached after a successful conversion, because the catch path returns a
            // redirect. The stream is sent with the given content type and the file name
            // Students.xlsx.
            return File(ms, "application/ms-excel", "Students.xlsx");
        }
    }
}
