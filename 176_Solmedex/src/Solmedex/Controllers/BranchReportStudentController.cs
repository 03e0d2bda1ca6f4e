/*
 * Serves a branch-level student report: an index page with lookup lists, a paged result grid, and
 * three bulk actions (SMS, in-app message, Excel export) over the same filtered set of branch
 * customers. Every action reads the company, branch and user ids from the encrypted "Solmedex"
 * cookie. Each action then turns the same forty-odd string filters into nullable typed values,
 * where "0" or "" means "no filter". Those values go to
 * BranchCustomer.SelectAllBranchCustomerReport or its DataTable variant. The filter rules are
 * repeated in Data, Sms, Message and Excel, so a change to one must be made in all four, or the
 * grid and the bulk actions will act on different students. Errors are caught per action and shown
 * as TempData or as plain response text.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using System.Web.Security;
using QuameTia;
using System.Web;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Every action requires the "Branch" role and takes its branch scope from the cookie rather
    /// than from request parameters. The only state shared across actions is the two private fields
    /// at the end of the class: the page size and the Sms_Field type key.
    /// </summary>
    public class BranchReportStudentController : Controller
    {
        /// <summary>
        /// Returns the grid partial for one page of the filtered report. Parsed filters go to
        /// SelectAllBranchCustomerReport with PageIndex and pageSize, and the total row count comes
        /// back through a ref argument. If the requested page is past the last page, the query runs
        /// a second time for the last page. On any failure the view still renders, with an empty
        /// list (or the first query's rows if the failure came later) and page numbers of zero.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string CustomerGroup_ID = "0", string CustomerBranchRel_Reagent_Ref = "0", string CustomerBranchRel_Visitor_Ref = "0", string CustomerBranchRel_Organization_Ref = "0", string CustomerBranchRel_Code = "", string CustomerBranchRel_MarketingType_Ref = "0", string Customer_FName = "", string Customer_LName = "", string Customer_BirthDayFrom = "", string Customer_BirthDayTo = "", string Customer_Sex = "0", string Customer_MarriageType = "0", string Customer_Description = "", string Customer_Address = "", string Customer_Country_Ref = "0", string Customer_Religion_Ref = "0", string Customer_Province_Ref = "0", string Customer_City_Ref = "0", string Customer_RegDateFrom = "", string Customer_RegDateTo = "", string Customer_Education_Status = "0", string Customer_Diploma_Ref = "0", string Customer_Education_Ref = "0", string Customer_University = "", string Customer_DiplomaYear = "", string Customer_Average = "", string Customer_Job_Ref = "0", string Customer_JobPlaceName = "", string Customer_JobPlaceType = "", string Customer_JobUnit = "", string Customer_JobDeanery = "", string Customer_JobHistory = "", string Customer_JobEmail = "", string Customer_JobAddress = "", string Customer_Active = "0", string CustomerTagRel_Tag_Ref = "0", string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Student_HasClass = "0")
        {
            // Starts as an empty list so the partial view always gets a non-null model, even when
            // the query below throws.
            var customers = new List<BranchCustomer>();
            // The raw filter strings are echoed to ViewBag before any parsing, so the view gets
            // them back exactly as posted, even if a later parse fails.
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
            // Zero page values are what the view sees if the try block fails. They are overwritten
            // with real values only after both queries succeed.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long companyId = 0;
                long branchId = 0;
                // With no cookie, or with empty CompanyID or BranchID entries, the ids stay 0 and
                // the query runs for branch 0. A non-numeric cookie value makes long.Parse throw,
                // and the catch below turns that into a TempData error.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) companyId = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) branchId = long.Parse(cookie["BranchID"]);
                }
                long? customerGroupId = null;
                // The string "0" is the "no filter" sentinel and becomes null. Any other value
                // must parse as a long. For example, "abc" throws FormatException, which ends the
                // action with an empty grid and the exception text in TempData.
                if (CustomerGroup_ID != "0") customerGroupId = long.Parse(CustomerGroup_ID);
                long? customerBranchRelReagentRef = null;
                if (CustomerBranchRel_Reagent_Ref != "0") customerBranchRelReagentRef = long.Parse(CustomerBranchRel_Reagent_Ref);
                long? customerBranchRelVisitorRef = null;
                if (CustomerBranchRel_Visitor_Ref != "0") customerBranchRelVisitorRef = long.Parse(CustomerBranchRel_Visitor_Ref);
                long? customerBranchRelOrganizationRef = null;
                if (CustomerBranchRel_Organization_Ref != "0") customerBranchRelOrganizationRef = long.Parse(CustomerBranchRel_Organization_Ref);
                string customerBranchRelCode = null;
                // Text filters use the empty string as their sentinel. A non-empty value is passed
                // through untrimmed, so " " is a real filter value.
                if (CustomerBranchRel_Code != "") customerBranchRelCode = CustomerBranchRel_Code;
                long? customerBranchRelMarketingTypeRef = null;
                if (CustomerBranchRel_MarketingType_Ref != "0") customerBranchRelMarketingTypeRef = long.Parse(CustomerBranchRel_MarketingType_Ref);
                string customerFName = null;
                if (Customer_FName != "") customerFName = Customer_FName;
                string customerLName = null;
                if (Customer_LName != "") customerLName = Customer_LName;
                DateTime? customerBirthDayFrom = null;
                // The lower date bound is converted with no time argument.
                if (Customer_BirthDayFrom != "") customerBirthDayFrom = GlobalFunctions.ConvertPersianDate(Customer_BirthDayFrom);
                DateTime? customerBirthDayTo = null;
                // The upper bound is pinned to 23:59:59.996 of the chosen day, so the whole day
                // falls inside the range. A From and To of the same day therefore covers that
                // entire day.
                if (Customer_BirthDayTo != "") customerBirthDayTo = GlobalFunctions.ConvertPersianDateTime(Customer_BirthDayTo, 23, 59, 59, 996);
                byte? customerSex = null;
                // Sex, marriage type and education status are bytes. Any value above 255 (for
                // example "300") throws OverflowException and ends in the catch like any other bad
                // filter.
                if (Customer_Sex != "0") customerSex = byte.Parse(Customer_Sex);
                byte? customerMarriageType = null;
                if (Customer_MarriageType != "0") customerMarriageType = byte.Parse(Customer_MarriageType);
                string customerDescription = null;
                if (Customer_Description != "") customerDescription = Customer_Description;
                string customerAddress = null;
                if (Customer_Address != "") customerAddress = Customer_Address;
                long? customerCountryRef = null;
                if (Customer_Country_Ref != "0") customerCountryRef = long.Parse(Customer_Country_Ref);
                long? customerReligionRef = null;
                if (Customer_Religion_Ref != "0") customerReligionRef = long.Parse(Customer_Religion_Ref);
                long? customerProvinceRef = null;
                if (Customer_Province_Ref != "0") customerProvinceRef = long.Parse(Customer_Province_Ref);
                long? customerCityRef = null;
                if (Customer_City_Ref != "0") customerCityRef = long.Parse(Customer_City_Ref);
                DateTime? customerRegDateFrom = null;
                if (Customer_RegDateFrom != "") customerRegDateFrom = GlobalFunctions.ConvertPersianDate(Customer_RegDateFrom);
                DateTime? customerRegDateTo = null;
                if (Customer_RegDateTo != "") customerRegDateTo = GlobalFunctions.ConvertPersianDateTime(Customer_RegDateTo, 23, 59, 59, 996);
                byte? customerEducationStatus = null;
                if (Customer_Education_Status != "0") customerEducationStatus = byte.Parse(Customer_Education_Status);
                long? customerDiplomaRef = null;
                if (Customer_Diploma_Ref != "0") customerDiplomaRef = long.Parse(Customer_Diploma_Ref);
                long? customerEducationRef = null;
                if (Customer_Education_Ref != "0") customerEducationRef = long.Parse(Customer_Education_Ref);
                string customerUniversity = null;
                if (Customer_University != "") customerUniversity = Customer_University;
                string customerDiplomaYear = null;
                if (Customer_DiplomaYear != "") customerDiplomaYear = Customer_DiplomaYear;
                string customerAverage = null;
                if (Customer_Average != "") customerAverage = Customer_Average;
                long? customerJobRef = null;
                if (Customer_Job_Ref != "0") customerJobRef = long.Parse(Customer_Job_Ref);
                string customerJobPlaceName = null;
                if (Customer_JobPlaceName != "") customerJobPlaceName = Customer_JobPlaceName;
                string customerJobPlaceType = null;
                if (Customer_JobPlaceType != "") customerJobPlaceType = Customer_JobPlaceType;
                string customerJobUnit = null;
                if (Customer_JobUnit != "") customerJobUnit = Customer_JobUnit;
                string customerJobDeanery = null;
                if (Customer_JobDeanery != "") customerJobDeanery = Customer_JobDeanery;
                string customerJobHistory = null;
                if (Customer_JobHistory != "") customerJobHistory = Customer_JobHistory;
                string customerJobEmail = null;
                if (Customer_JobEmail != "") customerJobEmail = Customer_JobEmail;
                string customerJobAddress = null;
                if (Customer_JobAddress != "") customerJobAddress = Customer_JobAddress;
                bool? customerActive = null;
                // Tri-state flag: "0" means no filter, "true" means true, and every other value
                // (for example "false" or "1") means false.
                if (Customer_Active != "0") customerActive = Customer_Active == "true";
                long? customerTagRelTagRef = null;
                if (CustomerTagRel_Tag_Ref != "0") customerTagRelTagRef = long.Parse(CustomerTagRel_Tag_Ref);
                long? classDepartmentRef = null;
                if (Class_Department_Ref != "0") classDepartmentRef = long.Parse(Class_Department_Ref);
                long? classTermRef = null;
                if (Class_Term_Ref != "0") classTermRef = long.Parse(Class_Term_Ref);
                bool? studentHasClass = null;
                // Same tri-state rule as customerActive: only the exact lower-case string "true"
                // selects students with a class.
                if (Student_HasClass != "0") studentHasClass = Student_HasClass == "true";
                // Zero or negative page numbers are treated as the first page before the query, so
                // the data layer never receives a page below 1.
                if (PageIndex <= 0) PageIndex = 1;
                int recordCount = 0;
                // recordCount is filled by the call through ref and is the only input to the
                // page-count calculation below. The literal 1 is passed unchanged in every report
                // call in this class.
                customers = BranchCustomer.SelectAllBranchCustomerReport(PageIndex, pageSize, ref recordCount, branchId, 1, customerGroupId, customerBranchRelReagentRef, customerBranchRelVisitorRef, customerBranchRelOrganizationRef, customerBranchRelCode, customerBranchRelMarketingTypeRef, customerFName, customerLName, customerBirthDayFrom, customerBirthDayTo, customerSex, customerMarriageType, customerDescription, customerAddress, customerCountryRef, customerReligionRef, customerProvinceRef, customerCityRef, customerRegDateFrom, customerRegDateTo, customerEducationStatus, customerDiplomaRef, customerEducationRef, customerUniversity, customerDiplomaYear, customerAverage, customerJobRef, customerJobPlaceName, customerJobPlaceType, customerJobUnit, customerJobDeanery, customerJobHistory, customerJobEmail, customerJobAddress, customerActive, customerTagRelTagRef, classDepartmentRef, classTermRef, studentHasClass);
                int pageCount = GlobalFunctions.GetPageCount(recordCount, pageSize);
                // Clamping happens only when there are results. For example, if GetPageCount
                // reports 3 pages and page 5 was requested, PageIndex becomes 3 and the query runs
                // again. With zero records, pageCount is 0, no second query runs, and the
                // requested PageIndex is kept.
                if (PageIndex > pageCount && pageCount > 0)
                {
                    PageIndex = pageCount;
                    // The second call overwrites recordCount again through ref. The page count
                    // already computed is not recalculated from it.
                    customers = BranchCustomer.SelectAllBranchCustomerReport(PageIndex, pageSize, ref recordCount, branchId, 1, customerGroupId, customerBranchRelReagentRef, customerBranchRelVisitorRef, customerBranchRelOrganizationRef, customerBranchRelCode, customerBranchRelMarketingTypeRef, customerFName, customerLName, customerBirthDayFrom, customerBirthDayTo, customerSex, customerMarriageType, customerDescription, customerAddress, customerCountryRef, customerReligionRef, customerProvinceRef, customerCityRef, customerRegDateFrom, customerRegDateTo, customerEducationStatus, customerDiplomaRef, customerEducationRef, customerUniversity, customerDiplomaYear, customerAverage, customerJobRef, customerJobPlaceName, customerJobPlaceType, customerJobUnit, customerJobDeanery, customerJobHistory, customerJobEmail, customerJobAddress, customerActive, customerTagRelTagRef, classDepartmentRef, classTermRef, studentHasClass);
                }
                // The real page numbers are published only here, after every query has succeeded.
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = PageIndex;
            }
            catch (Exception ex)
            {
                // The failure message goes to TempData, not to the response, so it is shown
                // wherever the next view reads TempData. This partial still renders normally.
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchReport/Student/Data.cshtml", customers);
        }
        /// <summary>
        /// Builds the filter form's model by loading every lookup list the form needs. The grid
        /// itself is fetched separately through Data. The requested PageIndex is stored in ViewBag
        /// without validation. If any list load throws, the page still renders, with whatever lists
        /// were filled before the failure, and the error goes to TempData.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            var model = new CustomerModel();
            ViewBag.PageIndex = PageIndex;
            ViewBag.GroupID = 0;
            try
            {
                // Both ids stay 0 when the cookie is missing. Lists scoped by company or branch
                // are then requested for id 0.
                long companyId = 0;
                long branchId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) companyId = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) branchId = long.Parse(cookie["BranchID"]);
                }
                // Country and province lists take no scope argument, while the remaining lists are
                // filtered by company and, for marketing types and tags, by branch. Cities are
                // requested with a null argument.
                model.CountryList = Pub_Country.SelectAllPub_Country();
                model.ProvinceList = Pub_Province.SelectAllPub_Province();
                model.CityList = Pub_City.SelectAllPub_City(null);
                model.DiplomaList = Pub_Diploma.SelectAllPub_Diploma(companyId);
                model.EducationList = Pub_Education.SelectAllPub_Education(companyId);
                model.JobList = Pub_Job.SelectAllPub_Job(companyId);
                model.ReligionList = Pub_Religion.SelectAllPub_Religion(companyId);
                model.MarketingTypeList = Pub_MarketingType.SelectAllPub_MarketingType(companyId, branchId);
                model.PhoneTypeList = Pub_PhoneType.SelectAllPub_PhoneType(companyId, true);
                // The placeholder field list comes from the same smsTypeId that Sms and Message
                // pass to ReplaceFields, so the fields offered on the form match the fields the
                // bulk actions replace.
                model.FieldList = Sms_Field.SelectAllSms_Field(smsTypeId);
                model.TagList = Pub_Tag.SelectAllPub_Tag(branchId);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/BranchReport/Student/Index.cshtml", model);
        }
        /// <summary>
        /// Sends an SMS to every student matching the filters, with no paging. For each customer
        /// the text is built once by Sms_Field.ReplaceFields, then sent to each of that customer's
        /// phones whose type is in the chosen list and whose SMS flag is set. The response is plain
        /// text: a fixed confirmation on success, or the exception message.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Sms(string CustomerGroup_ID = "0", string CustomerBranchRel_Reagent_Ref = "0", string CustomerBranchRel_Visitor_Ref = "0", string CustomerBranchRel_Organization_Ref = "0", string CustomerBranchRel_Code = "", string CustomerBranchRel_MarketingType_Ref = "0", string Customer_FName = "", string Customer_LName = "", string Customer_BirthDayFrom = "", string Customer_BirthDayTo = "", string Customer_Sex = "0", string Customer_MarriageType = "0", string Customer_Description = "", string Customer_Address = "", string Customer_Country_Ref = "0", string Customer_Religion_Ref = "0", string Customer_Province_Ref = "0", string Customer_City_Ref = "0", string Customer_RegDateFrom = "", string Customer_RegDateTo = "", string Customer_Education_Status = "0", string Customer_Diploma_Ref = "0", string Customer_Education_Ref = "0", string Customer_University = "", string Customer_DiplomaYear = "", string Customer_Average = "", string Customer_Job_Ref = "0", string Customer_JobPlaceName = "", string Customer_JobPlaceType = "", string Customer_JobUnit = "", string Customer_JobDeanery = "", string Customer_JobHistory = "", string Customer_JobEmail = "", string Customer_JobAddress = "", string Customer_Active = "0", string CustomerTagRel_Tag_Ref = "0", string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Student_HasClass = "0", string Sms_Text = "", string PhoneTypeList = "[]")
        {
            try
            {
                // Starts empty, so no phone can match unless a type list is supplied.
                var phoneTypeListData = new string[] { };
                long branchId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    // Only the branch id is kept from the cookie. It scopes both the report query
                    // and the Sms sender built below.
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) branchId = long.Parse(cookie["BranchID"]);
                }
                // The sender is created before any filter is parsed. A failure in its constructor
                // ends the action before any customer is queried.
                var sms = new Sms(branchId);
                // The type list is split on commas into exact strings. With the default "[]", the
                // array holds the single entry "[]", which equals no numeric type id, so nothing
                // is sent. With "2,5", phones of type 2 or 5 qualify, but " 5" with a leading
                // space would not match type 5.
                if (!string.IsNullOrEmpty(PhoneTypeList)) phoneTypeListData = PhoneTypeList.Split(',');
                long? customerGroupId = null;
                // Filter parsing follows Data line for line, with the same "0" and "" sentinels,
                // end-of-day upper dates and "true"-only flags. A parse error here aborts before
                // any SMS is sent.
                if (CustomerGroup_ID != "0") customerGroupId = long.Parse(CustomerGroup_ID);
                long? customerBranchRelReagentRef = null;
                if (CustomerBranchRel_Reagent_Ref != "0") customerBranchRelReagentRef = long.Parse(CustomerBranchRel_Reagent_Ref);
                long? customerBranchRelVisitorRef = null;
                if (CustomerBranchRel_Visitor_Ref != "0") customerBranchRelVisitorRef = long.Parse(CustomerBranchRel_Visitor_Ref);
                long? customerBranchRelOrganizationRef = null;
                if (CustomerBranchRel_Organization_Ref != "0") customerBranchRelOrganizationRef = long.Parse(CustomerBranchRel_Organization_Ref);
                string customerBranchRelCode = null;
                if (CustomerBranchRel_Code != "") customerBranchRelCode = CustomerBranchRel_Code;
                long? customerBranchRelMarketingTypeRef = null;
                if (CustomerBranchRel_MarketingType_Ref != "0") customerBranchRelMarketingTypeRef = long.Parse(CustomerBranchRel_MarketingType_Ref);
                string customerFName = null;
                if (Customer_FName != "") customerFName = Customer_FName;
                string customerLName = null;
                if (Customer_LName != "") customerLName = Customer_LName;
                DateTime? customerBirthDayFrom = null;
                if (Customer_BirthDayFrom != "") customerBirthDayFrom = GlobalFunctions.ConvertPersianDate(Customer_BirthDayFrom);
                DateTime? customerBirthDayTo = null;
                if (Customer_BirthDayTo != "") customerBirthDayTo = GlobalFunctions.ConvertPersianDateTime(Customer_BirthDayTo, 23, 59, 59, 996);
                byte? customerSex = null;
                if (Customer_Sex != "0") customerSex = byte.Parse(Customer_Sex);
                byte? customerMarriageType = null;
                if (Customer_MarriageType != "0") customerMarriageType = byte.Parse(Customer_MarriageType);
                string customerDescription = null;
                if (Customer_Description != "") customerDescription = Customer_Description;
                string customerAddress = null;
                if (Customer_Address != "") customerAddress = Customer_Address;
                long? customerCountryRef = null;
                if (Customer_Country_Ref != "0") customerCountryRef = long.Parse(Customer_Country_Ref);
                long? customerReligionRef = null;
                if (Customer_Religion_Ref != "0") customerReligionRef = long.Parse(Customer_Religion_Ref);
                long? customerProvinceRef = null;
                if (Customer_Province_Ref != "0") customerProvinceRef = long.Parse(Customer_Province_Ref);
                long? customerCityRef = null;
                if (Customer_City_Ref != "0") customerCityRef = long.Parse(Customer_City_Ref);
                DateTime? customerRegDateFrom = null;
                if (Customer_RegDateFrom != "") customerRegDateFrom = GlobalFunctions.ConvertPersianDate(Customer_RegDateFrom);
                DateTime? customerRegDateTo = null;
                if (Customer_RegDateTo != "") customerRegDateTo = GlobalFunctions.ConvertPersianDateTime(Customer_RegDateTo, 23, 59, 59, 996);
                byte? customerEducationStatus = null;
                if (Customer_Education_Status != "0") customerEducationStatus = byte.Parse(Customer_Education_Status);
                long? customerDiplomaRef = null;
                if (Customer_Diploma_Ref != "0") customerDiplomaRef = long.Parse(Customer_Diploma_Ref);
                long? customerEducationRef = null;
                if (Customer_Education_Ref != "0") customerEducationRef = long.Parse(Customer_Education_Ref);
                string customerUniversity = null;
                if (Customer_University != "") customerUniversity = Customer_University;
                string customerDiplomaYear = null;
                if (Customer_DiplomaYear != "") customerDiplomaYear = Customer_DiplomaYear;
                string customerAverage = null;
                if (Customer_Average != "") customerAverage = Customer_Average;
                long? customerJobRef = null;
                if (Customer_Job_Ref != "0") customerJobRef = long.Parse(Customer_Job_Ref);
                string customerJobPlaceName = null;
                if (Customer_JobPlaceName != "") customerJobPlaceName = Customer_JobPlaceName;
                string customerJobPlaceType = null;
                if (Customer_JobPlaceType != "") customerJobPlaceType = Customer_JobPlaceType;
                string customerJobUnit = null;
                if (Customer_JobUnit != "") customerJobUnit = Customer_JobUnit;
                string customerJobDeanery = null;
                if (Customer_JobDeanery != "") customerJobDeanery = Customer_JobDeanery;
                string customerJobHistory = null;
                if (Customer_JobHistory != "") customerJobHistory = Customer_JobHistory;
                string customerJobEmail = null;
                if (Customer_JobEmail != "") customerJobEmail = Customer_JobEmail;
                string customerJobAddress = null;
                if (Customer_JobAddress != "") customerJobAddress = Customer_JobAddress;
                bool? customerActive = null;
                if (Customer_Active != "0") customerActive = Customer_Active == "true";
                long? customerTagRelTagRef = null;
                if (CustomerTagRel_Tag_Ref != "0") customerTagRelTagRef = long.Parse(CustomerTagRel_Tag_Ref);
                long? classDepartmentRef = null;
                if (Class_Department_Ref != "0") classDepartmentRef = long.Parse(Class_Department_Ref);
                long? classTermRef = null;
                if (Class_Term_Ref != "0") classTermRef = long.Parse(Class_Term_Ref);
                bool? studentHasClass = null;
                if (Student_HasClass != "0") studentHasClass = Student_HasClass == "true";
                // Receives the total row count through ref, despite its name. It is not used after
                // the call.
                int iPageCount = 0;
                // Page 1 with size int.MaxValue puts every matching row in a single page, so every
                // matching student is processed in one pass.
                foreach (BranchCustomer customer in BranchCustomer.SelectAllBranchCustomerReport(1, int.MaxValue, ref iPageCount, branchId, 1, customerGroupId, customerBranchRelReagentRef, customerBranchRelVisitorRef, customerBranchRelOrganizationRef, customerBranchRelCode, customerBranchRelMarketingTypeRef, customerFName, customerLName, customerBirthDayFrom, customerBirthDayTo, customerSex, customerMarriageType, customerDescription, customerAddress, customerCountryRef, customerReligionRef, customerProvinceRef, customerCityRef, customerRegDateFrom, customerRegDateTo, customerEducationStatus, customerDiplomaRef, customerEducationRef, customerUniversity, customerDiplomaYear, customerAverage, customerJobRef, customerJobPlaceName, customerJobPlaceType, customerJobUnit, customerJobDeanery, customerJobHistory, customerJobEmail, customerJobAddress, customerActive, customerTagRelTagRef, classDepartmentRef, classTermRef, studentHasClass))
                {
                    // When a membership account exists for the customer's UserID,
                    // Customer_Password is blanked on this in-memory object before field
                    // replacement runs on it.
                    var user = Membership.GetUser(customer.Customer_UserID);
                    if (user != null) customer.Customer_Password = string.Empty;

                    // Placeholders are filled once per customer, and the same text is reused for
                    // all of that customer's qualifying phones.
                    string smsText = Sms_Field.ReplaceFields(smsTypeId, Sms_Text, customer);
                    // A phone qualifies only if both tests pass: its type id, as a string, is in
                    // the chosen list, and its CustomerPhoneRel_Sms flag is true. A customer with
                    // no qualifying phone receives nothing and causes no error.
                    foreach (CustomerPhone phone in CustomerPhone.SelectAllCustomerPhone(customer.Customer_ID))
                        if (phoneTypeListData.Contains(phone.CustomerPhoneRel_PhoneType_Ref.ToString()) && phone.CustomerPhoneRel_Sms)
                            sms.SendSMS(phone.CustomerPhoneRel_Phone, smsText);
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop where it happened. Messages already sent to earlier
                // customers are not undone, and the caller receives only the exception text.
                return Content(ex.Message);
            }
            return Content("پیامک فرستاده شد");
        }
        /// <summary>
        /// Sends an in-app message to every filtered student who has a membership account. First it
        /// looks up the sender from the cookie's UserID and saves any uploaded files once. It then
        /// sends each recipient a body personalized with Sms_Field.ReplaceFields, along with the
        /// shared subject and attachment reference. The response is plain text: a fixed
        /// confirmation, or the exception message.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Message(string CustomerGroup_ID = "0", string CustomerBranchRel_Reagent_Ref = "0", string CustomerBranchRel_Visitor_Ref = "0", string CustomerBranchRel_Organization_Ref = "0", string CustomerBranchRel_Code = "", string CustomerBranchRel_MarketingType_Ref = "0", string Customer_FName = "", string Customer_LName = "", string Customer_BirthDayFrom = "", string Customer_BirthDayTo = "", string Customer_Sex = "0", string Customer_MarriageType = "0", string Customer_Description = "", string Customer_Address = "", string Customer_Country_Ref = "0", string Customer_Religion_Ref = "0", string Customer_Province_Ref = "0", string Customer_City_Ref = "0", string Customer_RegDateFrom = "", string Customer_RegDateTo = "", string Customer_Education_Status = "0", string Customer_Diploma_Ref = "0", string Customer_Education_Ref = "0", string Customer_University = "", string Customer_DiplomaYear = "", string Customer_Average = "", string Customer_Job_Ref = "0", string Customer_JobPlaceName = "", string Customer_JobPlaceType = "", string Customer_JobUnit = "", string Customer_JobDeanery = "", string Customer_JobHistory = "", string Customer_JobEmail = "", string Customer_JobAddress = "", string Customer_Active = "0", string CustomerTagRel_Tag_Ref = "0", string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Student_HasClass = "0", string Message_Body = "", string Message_Subject = "")
        {
            try
            {
                long companyId = 0;
                long branchId = 0;
                // userId defaults to 0 when the cookie or its UserID entry is missing, and the
                // sender lookup below then runs for id 0.
                long userId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) companyId = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) branchId = long.Parse(cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"])) userId = long.Parse(cookie["UserID"]);
                }
                // The sender's account id is resolved once, before the loop, and reused for every
                // message.
                var Message_Sender_User_UserID = Pub_User.SelectPub_User(userId, null).User_UserID;
                string warningMessage = "";
                // Uploaded files from this request are stored once, under the company id. Every
                // recipient's message carries the same returned attachment reference, so files are
                // not copied per recipient. Problems with the files come back through
                // warningMessage instead of an exception.
                var Message_Attachment_Ref = Messages.InsertMessageFiles(Request.Files, Server, companyId, ref warningMessage);
                // The file warning is placed in TempData while sending carries on. It does not
                // appear in this action's text response.
                if (!string.IsNullOrEmpty(warningMessage)) TempData["Error"] = warningMessage;
                long? customerGroupId = null;
                // Filter parsing repeats Data's rules exactly. A bad value throws here, after the
                // attachments above have already been stored.
                if (CustomerGroup_ID != "0") customerGroupId = long.Parse(CustomerGroup_ID);
                long? customerBranchRelReagentRef = null;
                if (CustomerBranchRel_Reagent_Ref != "0") customerBranchRelReagentRef = long.Parse(CustomerBranchRel_Reagent_Ref);
                long? customerBranchRelVisitorRef = null;
                if (CustomerBranchRel_Visitor_Ref != "0") customerBranchRelVisitorRef = long.Parse(CustomerBranchRel_Visitor_Ref);
                long? customerBranchRelOrganizationRef = null;
                if (CustomerBranchRel_Organization_Ref != "0") customerBranchRelOrganizationRef = long.Parse(CustomerBranchRel_Organization_Ref);
                string customerBranchRelCode = null;
                if (CustomerBranchRel_Code != "") customerBranchRelCode = CustomerBranchRel_Code;
                long? customerBranchRelMarketingTypeRef = null;
                if (CustomerBranchRel_MarketingType_Ref != "0") customerBranchRelMarketingTypeRef = long.Parse(CustomerBranchRel_MarketingType_Ref);
                string customerFName = null;
                if (Customer_FName != "") customerFName = Customer_FName;
                string customerLName = null;
                if (Customer_LName != "") customerLName = Customer_LName;
                DateTime? customerBirthDayFrom = null;
                if (Customer_BirthDayFrom != "") customerBirthDayFrom = GlobalFunctions.ConvertPersianDate(Customer_BirthDayFrom);
                DateTime? customerBirthDayTo = null;
                if (Customer_BirthDayTo != "") customerBirthDayTo = GlobalFunctions.ConvertPersianDateTime(Customer_BirthDayTo, 23, 59, 59, 996);
                byte? customerSex = null;
                if (Customer_Sex != "0") customerSex = byte.Parse(Customer_Sex);
                byte? customerMarriageType = null;
                if (Customer_MarriageType != "0") customerMarriageType = byte.Parse(Customer_MarriageType);
                string customerDescription = null;
                if (Customer_Description != "") customerDescription = Customer_Description;
                string customerAddress = null;
                if (Customer_Address != "") customerAddress = Customer_Address;
                long? customerCountryRef = null;
                if (Customer_Country_Ref != "0") customerCountryRef = long.Parse(Customer_Country_Ref);
                long? customerReligionRef = null;
                if (Customer_Religion_Ref != "0") customerReligionRef = long.Parse(Customer_Religion_Ref);
                long? customerProvinceRef = null;
                if (Customer_Province_Ref != "0") customerProvinceRef = long.Parse(Customer_Province_Ref);
                long? customerCityRef = null;
                if (Customer_City_Ref != "0") customerCityRef = long.Parse(Customer_City_Ref);
                DateTime? customerRegDateFrom = null;
                if (Customer_RegDateFrom != "") customerRegDateFrom = GlobalFunctions.ConvertPersianDate(Customer_RegDateFrom);
                DateTime? customerRegDateTo = null;
                if (Customer_RegDateTo != "") customerRegDateTo = GlobalFunctions.ConvertPersianDateTime(Customer_RegDateTo, 23, 59, 59, 996);
                byte? customerEducationStatus = null;
                if (Customer_Education_Status != "0") customerEducationStatus = byte.Parse(Customer_Education_Status);
                long? customerDiplomaRef = null;
                if (Customer_Diploma_Ref != "0") customerDiplomaRef = long.Parse(Customer_Diploma_Ref);
                long? customerEducationRef = null;
                if (Customer_Education_Ref != "0") customerEducationRef = long.Parse(Customer_Education_Ref);
                string customerUniversity = null;
                if (Customer_University != "") customerUniversity = Customer_University;
                string customerDiplomaYear = null;
                if (Customer_DiplomaYear != "") customerDiplomaYear = Customer_DiplomaYear;
                string customerAverage = null;
                if (Customer_Average != "") customerAverage = Customer_Average;
                long? customerJobRef = null;
                if (Customer_Job_Ref != "0") customerJobRef = long.Parse(Customer_Job_Ref);
                string customerJobPlaceName = null;
                if (Customer_JobPlaceName != "") customerJobPlaceName = Customer_JobPlaceName;
                string customerJobPlaceType = null;
                if (Customer_JobPlaceType != "") customerJobPlaceType = Customer_JobPlaceType;
                string customerJobUnit = null;
                if (Customer_JobUnit != "") customerJobUnit = Customer_JobUnit;
                string customerJobDeanery = null;
                if (Customer_JobDeanery != "") customerJobDeanery = Customer_JobDeanery;
                string customerJobHistory = null;
                if (Customer_JobHistory != "") customerJobHistory = Customer_JobHistory;
                string customerJobEmail = null;
                if (Customer_JobEmail != "") customerJobEmail = Customer_JobEmail;
                string customerJobAddress = null;
                if (Customer_JobAddress != "") customerJobAddress = Customer_JobAddress;
                bool? customerActive = null;
                if (Customer_Active != "0") customerActive = Customer_Active == "true";
                long? customerTagRelTagRef = null;
                if (CustomerTagRel_Tag_Ref != "0") customerTagRelTagRef = long.Parse(CustomerTagRel_Tag_Ref);
                long? classDepartmentRef = null;
                if (Class_Department_Ref != "0") classDepartmentRef = long.Parse(Class_Department_Ref);
                long? classTermRef = null;
                if (Class_Term_Ref != "0") classTermRef = long.Parse(Class_Term_Ref);
                bool? studentHasClass = null;
                if (Student_HasClass != "0") studentHasClass = Student_HasClass == "true";
                // Receives the total row count through ref. It is not read afterwards.
                int iPageCount = 0;
                // All matching rows are fetched in one page of size int.MaxValue, so every
                // matching student is considered.
                foreach (BranchCustomer customer in BranchCustomer.SelectAllBranchCustomerReport(1, int.MaxValue, ref iPageCount, branchId, 1, customerGroupId, customerBranchRelReagentRef, customerBranchRelVisitorRef, customerBranchRelOrganizationRef, customerBranchRelCode, customerBranchRelMarketingTypeRef, customerFName, customerLName, customerBirthDayFrom, customerBirthDayTo, customerSex, customerMarriageType, customerDescription, customerAddress, customerCountryRef, customerReligionRef, customerProvinceRef, customerCityRef, customerRegDateFrom, customerRegDateTo, customerEducationStatus, customerDiplomaRef, customerEducationRef, customerUniversity, customerDiplomaYear, customerAverage, customerJobRef, customerJobPlaceName, customerJobPlaceType, customerJobUnit, customerJobDeanery, customerJobHistory, customerJobEmail, customerJobAddress, customerActive, customerTagRelTagRef, classDepartmentRef, classTermRef, studentHasClass))
                    if (customer.Customer_UserID != Guid.Empty)
                    {
                        var user = Membership.GetUser(customer.Customer_UserID);
                        // The password field is blanked on the in-memory customer when the account
                        // exists, before the body's placeholders are replaced.
                        if (user != null) customer.Customer_Password = string.Empty;

                        // Only the body is personalized per customer, using the same smsTypeId
                        // field set as the SMS action. The subject, sender and attachment
                        // reference are the same for every recipient.
                        Messages.SendMessage(Sms_Field.ReplaceFields(smsTypeId, Message_Body, customer), companyId, branchId, Message_Subject, Message_Sender_User_UserID, customer.Customer_UserID, Message_Attachment_Ref);
                    }
            }
            catch (Exception ex)
            {
                // A failure partway through leaves earlier recipients' messages sent and returns
                // only the exception text.
                return Content(ex.Message);
            }
            return Content("پیام فرستاده شد");
        }
        /// <summary>
        /// Exports every filtered student as an Excel workbook. Rows come from the DataTable
        /// variant of the report query, which takes no paging arguments. Three display columns are
        /// derived from raw values, and the table is converted with a map from column names to
        /// Persian headings. On failure, the action redirects back to Index with the same query
        /// string and puts the error in TempData.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Excel(string CustomerGroup_ID = "0", string CustomerBranchRel_Reagent_Ref = "0", string CustomerBranchRel_Visitor_Ref = "0", string CustomerBranchRel_Organization_Ref = "0", string CustomerBranchRel_Code = "", string CustomerBranchRel_MarketingType_Ref = "0", string Customer_FName = "", string Customer_LName = "", string Customer_BirthDayFrom = "", string Customer_BirthDayTo = "", string Customer_Sex = "0", string Customer_MarriageType = "0", string Customer_Description = "", string Customer_Address = "", string Customer_Country_Ref = "0", string Customer_Religion_Ref = "0", string Customer_Province_Ref = "0", string Customer_City_Ref = "0", string Customer_RegDateFrom = "", string Customer_RegDateTo = "", string Customer_Education_Status = "0", string Customer_Diploma_Ref = "0", string Customer_Education_Ref = "0", string Customer_University = "", string Customer_DiplomaYear = "", string Customer_Average = "", string Customer_Job_Ref = "0", string Customer_JobPlaceName = "", string Customer_JobPlaceType = "", string Customer_JobUnit = "", string Customer_JobDeanery = "", string Customer_JobHistory = "", string Customer_JobEmail = "", string Customer_JobAddress = "", string Customer_Active = "0", string CustomerTagRel_Tag_Ref = "0", string Class_Department_Ref = "0", string Class_Term_Ref = "0", string Student_HasClass = "0", string Message_Body = "", string Message_Subject = "")
        {
            // Created before the try so it is in scope for the File result. On success it is
            // replaced by the converter's stream.
            var stream = new System.IO.MemoryStream();
            try
            {
                long branchId = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) long.Parse(cookie["CompanyID"]);
                    // Only the branch id is kept. Without the cookie the export runs for branch 0.
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) branchId = long.Parse(cookie["BranchID"]);
                }
                long? customerGroupId = null;
                // Same sentinel parsing as Data. A parse error sends the user back to Index
                // through the catch.
                if (CustomerGroup_ID != "0") customerGroupId = long.Parse(CustomerGroup_ID);
                long? customerBranchRelReagentRef = null;
                if (CustomerBranchRel_Reagent_Ref != "0") customerBranchRelReagentRef = long.Parse(CustomerBranchRel_Reagent_Ref);
                long? customerBranchRelVisitorRef = null;
                if (CustomerBranchRel_Visitor_Ref != "0") customerBranchRelVisitorRef = long.Parse(CustomerBranchRel_Visitor_Ref);
                long? customerBranchRelOrganizationRef = null;
                if (CustomerBranchRel_Organization_Ref != "0") customerBranchRelOrganizationRef = long.Parse(CustomerBranchRel_Organization_Ref);
                string customerBranchRelCode = null;
                if (CustomerBranchRel_Code != "") customerBranchRelCode = CustomerBranchRel_Code;
                long? customerBranchRelMarketingTypeRef = null;
                if (CustomerBranchRel_MarketingType_Ref != "0") customerBranchRelMarketingTypeRef = long.Parse(CustomerBranchRel_MarketingType_Ref);
                string customerFName = null;
                if (Customer_FName != "") customerFName = Customer_FName;
                string customerLName = null;
                if (Customer_LName != "") customerLName = Customer_LName;
                DateTime? customerBirthDayFrom = null;
                if (Customer_BirthDayFrom != "") customerBirthDayFrom = GlobalFunctions.ConvertPersianDate(Customer_BirthDayFrom);
                DateTime? customerBirthDayTo = null;
                if (Customer_BirthDayTo != "") customerBirthDayTo = GlobalFunctions.ConvertPersianDateTime(Customer_BirthDayTo, 23, 59, 59, 996);
                byte? customerSex = null;
                if (Customer_Sex != "0") customerSex = byte.Parse(Customer_Sex);
                byte? customerMarriageType = null;
                if (Customer_MarriageType != "0") customerMarriageType = byte.Parse(Customer_MarriageType);
                string customerDescription = null;
                if (Customer_Description != "") customerDescription = Customer_Description;
                string customerAddress = null;
                if (Customer_Address != "") customerAddress = Customer_Address;
                long? customerCountryRef = null;
                if (Customer_Country_Ref != "0") customerCountryRef = long.Parse(Customer_Country_Ref);
                long? customerReligionRef = null;
                if (Customer_Religion_Ref != "0") customerReligionRef = long.Parse(Customer_Religion_Ref);
                long? customerProvinceRef = null;
                if (Customer_Province_Ref != "0") customerProvinceRef = long.Parse(Customer_Province_Ref);
                long? customerCityRef = null;
                if (Customer_City_Ref != "0") customerCityRef = long.Parse(Customer_City_Ref);
                DateTime? customerRegDateFrom = null;
                if (Customer_RegDateFrom != "") customerRegDateFrom = GlobalFunctions.ConvertPersianDate(Customer_RegDateFrom);
                DateTime? customerRegDateTo = null;
                if (Customer_RegDateTo != "") customerRegDateTo = GlobalFunctions.ConvertPersianDateTime(Customer_RegDateTo, 23, 59, 59, 996);
                byte? customerEducationStatus = null;
                if (Customer_Education_Status != "0") customerEducationStatus = byte.Parse(Customer_Education_Status);
                long? customerDiplomaRef = null;
                if (Customer_Diploma_Ref != "0") customerDiplomaRef = long.Parse(Customer_Diploma_Ref);
                long? customerEducationRef = null;
                if (Customer_Education_Ref != "0") customerEducationRef = long.Parse(Customer_Education_Ref);
                string customerUniversity = null;
                if (Customer_University != "") customerUniversity = Customer_University;
                string customerDiplomaYear = null;
                if (Customer_DiplomaYear != "") customerDiplomaYear = Customer_DiplomaYear;
                string customerAverage = null;
                if (Customer_Average != "") customerAverage = Customer_Average;
                long? customerJobRef = null;
                if (Customer_Job_Ref != "0") customerJobRef = long.Parse(Customer_Job_Ref);
                string customerJobPlaceName = null;
                if (Customer_JobPlaceName != "") customerJobPlaceName = Customer_JobPlaceName;
                string customerJobPlaceType = null;
                if (Customer_JobPlaceType != "") customerJobPlaceType = Customer_JobPlaceType;
                string customerJobUnit = null;
                if (Customer_JobUnit != "") customerJobUnit = Customer_JobUnit;
                string customerJobDeanery = null;
                if (Customer_JobDeanery != "") customerJobDeanery = Customer_JobDeanery;
                string customerJobHistory = null;
                if (Customer_JobHistory != "") customerJobHistory = Customer_JobHistory;
                string customerJobEmail = null;
                if (Customer_JobEmail != "") customerJobEmail = Customer_JobEmail;
                string customerJobAddress = null;
                if (Customer_JobAddress != "") customerJobAddress = Customer_JobAddress;
                bool? customerActive = null;
                if (Customer_Active != "0") customerActive = Customer_Active == "true";
                long? customerTagRelTagRef = null;
                if (CustomerTagRel_Tag_Ref != "0") customerTagRelTagRef = long.Parse(CustomerTagRel_Tag_Ref);
                long? classDepartmentRef = null;
                if (Class_Department_Ref != "0") classDepartmentRef = long.Parse(Class_Department_Ref);
                long? classTermRef = null;
                if (Class_Term_Ref != "0") classTermRef = long.Parse(Class_Term_Ref);
                bool? studentHasClass = null;
                if (Student_HasClass != "0") studentHasClass = Student_HasClass == "true";
                // The DataTable variant takes the same filters, minus paging and the ref count, so
                // the export contains every matching row.
                DataTable dtData = BranchCustomer.SelectAllBranchCustomerReportDT(branchId, 1, customerGroupId, customerBranchRelReagentRef, customerBranchRelVisitorRef, customerBranchRelOrganizationRef, customerBranchRelCode, customerBranchRelMarketingTypeRef, customerFName, customerLName, customerBirthDayFrom, customerBirthDayTo, customerSex, customerMarriageType, customerDescription, customerAddress, customerCountryRef, customerReligionRef, customerProvinceRef, customerCityRef, customerRegDateFrom, customerRegDateTo, customerEducationStatus, customerDiplomaRef, customerEducationRef, customerUniversity, customerDiplomaYear, customerAverage, customerJobRef, customerJobPlaceName, customerJobPlaceType, customerJobUnit, customerJobDeanery, customerJobHistory, customerJobEmail, customerJobAddress, customerActive, customerTagRelTagRef, classDepartmentRef, classTermRef, studentHasClass);
                // The table name is set here on the returned table.
                dtData.TableName = "Students";
                // Three string columns are added for display text. The raw Customer_BirthDay,
                // Customer_Sex and Customer_MarriageType columns stay unchanged in the table.
                dtData.Columns.Add("Birthday", Type.GetType("System.String"));
                dtData.Columns.Add("Sex", Type.GetType("System.String"));
                dtData.Columns.Add("MarriageType", Type.GetType("System.String"));
                foreach (DataRow row in dtData.Rows)
                {
                    // Rows with a null birthday keep DBNull in Birthday, which gives an empty cell
                    // instead of a failed date conversion. Other birthdays are rendered with
                    // GlobalFunctions.PersianDate.
                    if (row["Customer_BirthDay"] != DBNull.Value)
                        row["Birthday"] = GlobalFunctions.PersianDate(Convert.ToDateTime(row["Customer_BirthDay"]));
                    // Sex and marriage type are converted for every row, and the raw column
                    // values, including any DBNull, are passed straight to the helper functions.
                    row["Sex"] = GlobalFunctions.GetSex(row["Customer_Sex"]);
                    row["MarriageType"] = GlobalFunctions.GetMarriageType(row["Customer_MarriageType"]);
                }
                // Pairs each exported column name with its Persian heading for the converter. The
                // derived Birthday, Sex and MarriageType columns are listed, not the raw
                // Customer_BirthDay, Customer_Sex and Customer_MarriageType. Every name here must
                // exist in the table returned by SelectAllBranchCustomerReportDT or in the three
                // added columns.
                var dcList = new System.Collections.Specialized.NameValueCollection();
                dcList.Add("CustomerBranchRel_Code", "کد پرونده");
                dcList.Add("Customer_FName", "نام");
                dcList.Add("Customer_LName", "نام خانوادگی");
                dcList.Add("Customer_LFName", "نام لاتین");
                dcList.Add("Customer_LLName", "نام خانوادگی لاتین");
                dcList.Add("Customer_Father", "نام پدر");
                dcList.Add("Customer_NCode", "کد ملی");
                dcList.Add("Customer_Shsh", "شماره شناسنامه");
                dcList.Add("Customer_SerialSh", "سریال شناسنامه");
                dcList.Add("Birthday", "تاریخ تولد");
                dcList.Add("Customer_BirthLocation", "محل تولد");
                dcList.Add("Customer_ExportFrom", "صادره از");
                dcList.Add("Sex", "جنسیت");
                dcList.Add("MarriageType", "وضعیت تاهل");
                dcList.Add("Customer_PostalCode", "کد پستی");
                dcList.Add("Customer_Address", "آدرس");
                dcList.Add("Customer_Description", "شرح");
                dcList.Add("Customer_Phone", "تلفن");
                dcList.Add("Customer_Mobile", "موبایل");
                dcList.Add("Customer_FatherPhone", "تلفن پدر");
                dcList.Add("Customer_MotherMobile", "تلفن مادر");
                dcList.Add("Diploma_Name", "مدرک");
                dcList.Add("Education_Name", "رشته");
                dcList.Add("Job_Name", "شغل");
                // The converter builds the workbook from the table and the heading map, and its
                // stream becomes the response body.
                stream = DataTableToExcel.Convert(dtData, dcList);
            }
            catch (Exception ex)
            {
                // The error is kept in TempData so it survives the redirect and can be shown by
                // the next request, which is the Index page.
                TempData["Error"] = ex.Message;
                // Appending the original query string returns the user to Index with the same
                // filter values in the URL.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }

            // The workbook is sent as a file download named Students.xlsx, with the content type
            // application/ms-excel.
            return File(stream, "application/ms-excel", "Students.xlsx");
        }
        /// <summary>
        /// Rows per page for the Data grid. It is used both for the query and for GetPageCount, so
        /// the two always agree.
        /// </summary>
        private int pageSize = 10;
        /// <summary>
        /// Key passed to Sms_Field for both the field list shown in Index and the replacements made
        /// in Sms and Message. Changing it changes all three together.
        /// </summary>
        private int smsTypeId = 5;
    }
}
