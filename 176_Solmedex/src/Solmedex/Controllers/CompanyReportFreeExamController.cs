/*
 * Serves a free-exam report to signed-in users in the Company role: Index renders the page, Data
 * returns one filtered page of rows as a partial view, and Excel exports every matching row as a
 * spreadsheet. Data and Excel take the same fifteen string filters and convert them the same way.
 * "0", or an empty string for referral and the dates, means no filter and becomes null. The
 * company id comes from the decrypted "Solmedex" cookie. Any parse or query failure is caught and
 * its message is put in TempData["Error"].
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyReportFreeExamController : Controller
    {
        /// <summary>
        /// Rows per page for Data, used for both the page-count calculation and the page query;
        /// Excel ignores it and asks for every row.
        /// </summary>
        int pageSize = 10;
        /// <summary>
        /// Echoes each raw filter into ViewBag before any parsing, so the partial can refill its
        /// filter controls even when a later step throws. PageCount and PageIndex start at 0 and
        /// stay 0 if the try block fails, in which case an empty list is rendered.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(
          int PageIndex = 1,
          string FreeExam_Branch_Ref = "0",
          string FreeExam_Department_Ref = "0",
          string FreeExam_Term_Ref = "0",
          string FreeExam_Exam_Ref = "0",
          string FreeExamDtl_Customer_Ref = "0",
          string CustomerBranchRel_Reagent_Ref = "0",
          string CustomerBranchRel_Visitor_Ref = "0",
          string FreeExamDtl_Supervisor_Ref = "0",
          string FreeExamDtl_Referral = "",
          string CustomerBranchRel_MarketingType_Ref = "0",
          string FreeExam_DateFrom = "",
          string FreeExam_DateTo = "",
          string FreeExamDtl_Assessment = "0",
          string FreeExamDtl_DateFrom = "",
          string FreeExamDtl_DateTo = "")
        {
            List<FreeExamDetails> freeExamDetailsList = new List<FreeExamDetails>();
            ViewBag.FreeExam_Branch_Ref = FreeExam_Branch_Ref;
            ViewBag.FreeExam_Department_Ref = FreeExam_Department_Ref;
            ViewBag.FreeExam_Term_Ref = FreeExam_Term_Ref;
            ViewBag.FreeExam_Exam_Ref = FreeExam_Exam_Ref;
            ViewBag.FreeExamDtl_Customer_Ref = FreeExamDtl_Customer_Ref;
            ViewBag.CustomerBranchRel_Reagent_Ref = CustomerBranchRel_Reagent_Ref;
            ViewBag.CustomerBranchRel_Visitor_Ref = CustomerBranchRel_Visitor_Ref;
            ViewBag.FreeExamDtl_Supervisor_Ref = FreeExamDtl_Supervisor_Ref;
            ViewBag.FreeExamDtl_Referral = FreeExamDtl_Referral;
            ViewBag.CustomerBranchRel_MarketingType_Ref = CustomerBranchRel_MarketingType_Ref;
            ViewBag.FreeExam_DateFrom = FreeExam_DateFrom;
            ViewBag.FreeExam_DateTo = FreeExam_DateTo;
            ViewBag.FreeExamDtl_Assessment = FreeExamDtl_Assessment;
            ViewBag.FreeExamDtl_DateFrom = FreeExamDtl_DateFrom;
            ViewBag.FreeExamDtl_DateTo = FreeExamDtl_DateTo;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // Stays 0 when the cookie is absent or holds no CompanyID, and that 0 is passed to
                // the queries unchanged; a non-numeric value makes long.Parse throw into the
                // catch.
                long CompanyID = 0L;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                }
                long? FreeExam_Branch_Ref1 = null;
                // The "0" sentinel maps to null, which means no filter for this field; any other
                // text must parse as a long or the whole request falls into the catch with the
                // parse message.
                if (FreeExam_Branch_Ref != "0")
                    FreeExam_Branch_Ref1 = long.Parse(FreeExam_Branch_Ref);
                long? FreeExam_Department_Ref1 = null;
                if (FreeExam_Department_Ref != "0")
                    FreeExam_Department_Ref1 = long.Parse(FreeExam_Department_Ref);
                long? FreeExam_Term_Ref1 = null;
                if (FreeExam_Term_Ref != "0")
                    FreeExam_Term_Ref1 = long.Parse(FreeExam_Term_Ref);
                long? FreeExam_Exam_Ref1 = null;
                if (FreeExam_Exam_Ref != "0")
                    FreeExam_Exam_Ref1 = long.Parse(FreeExam_Exam_Ref);
                long? FreeExamDtl_Customer_Ref1 = null;
                if (FreeExamDtl_Customer_Ref != "0")
                    FreeExamDtl_Customer_Ref1 = long.Parse(FreeExamDtl_Customer_Ref);
                long? CustomerBranchRel_Reagent_Ref1 = null;
                if (CustomerBranchRel_Reagent_Ref != "0")
                    CustomerBranchRel_Reagent_Ref1 = long.Parse(CustomerBranchRel_Reagent_Ref);
                long? CustomerBranchRel_Visitor_Ref1 = null;
                if (CustomerBranchRel_Visitor_Ref != "0")
                    CustomerBranchRel_Visitor_Ref1 = long.Parse(CustomerBranchRel_Visitor_Ref);
                long? FreeExamDtl_Supervisor_Ref1 = null;
                if (FreeExamDtl_Supervisor_Ref != "0")
                    FreeExamDtl_Supervisor_Ref1 = long.Parse(FreeExamDtl_Supervisor_Ref);
                byte? FreeExamDtl_Referral1 = null;
                // Referral uses an empty string rather than "0" as its sentinel, so "0" is a real
                // filter value here; byte.Parse throws for text outside 0 to 255, for example
                // "300".
                if (FreeExamDtl_Referral != "")
                    FreeExamDtl_Referral1 = byte.Parse(FreeExamDtl_Referral);
                long? CustomerBranchRel_MarketingType_Ref1 = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                    CustomerBranchRel_MarketingType_Ref1 = long.Parse(CustomerBranchRel_MarketingType_Ref);
                DateTime? FreeExam_DateFrom1 = null;
                // Lower date bounds are converted with ConvertPersianDate from the Persian
                // calendar text the filter sends.
                if (FreeExam_DateFrom != "")
                    FreeExam_DateFrom1 = GlobalFunctions.ConvertPersianDate(FreeExam_DateFrom);
                DateTime? FreeExam_DateTo1 = null;
                // The upper bound is converted with an explicit time of 23, 59, 59, 996 rather
                // than with ConvertPersianDate, so it sits at the end of the given day and rows
                // later that same day still match.
                if (FreeExam_DateTo != "")
                    FreeExam_DateTo1 = GlobalFunctions.ConvertPersianDateTime(FreeExam_DateTo, 23, 59, 59, 996);
                bool? FreeExamDtl_Assessment1 = null;
                // Three states: "0" gives null, meaning no filter; exactly "true" gives true; any
                // other text, such as "false" or "True", gives false.
                if (FreeExamDtl_Assessment != "0")
                    FreeExamDtl_Assessment1 = FreeExamDtl_Assessment == "true";
                DateTime? FreeExamDtl_DateFrom1 = null;
                if (FreeExamDtl_DateFrom != "")
                    FreeExamDtl_DateFrom1 = GlobalFunctions.ConvertPersianDate(FreeExamDtl_DateFrom);
                DateTime? FreeExamDtl_DateTo1 = null;
                if (FreeExamDtl_DateTo != "")
                    FreeExamDtl_DateTo1 = GlobalFunctions.ConvertPersianDateTime(FreeExamDtl_DateTo, 23, 59, 59, 996);

                int pageIndex = PageIndex;
                // The total matching-row count, from the same filters plus two trailing nulls, is
                // turned into a page count with pageSize. This happens before the page query so
                // the requested index can be clamped first.
                int pageCount = GlobalFunctions.GetPageCount(FreeExamDetails.SelectAllFreeExamDetailsReportCount(CompanyID, FreeExam_Branch_Ref1, FreeExam_Department_Ref1, FreeExam_Term_Ref1, FreeExam_Exam_Ref1, FreeExamDtl_Customer_Ref1, CustomerBranchRel_Reagent_Ref1, CustomerBranchRel_Visitor_Ref1, FreeExamDtl_Supervisor_Ref1, FreeExamDtl_Referral1, CustomerBranchRel_MarketingType_Ref1, FreeExam_DateFrom1, FreeExam_DateTo1, FreeExamDtl_Assessment1, FreeExamDtl_DateFrom1, FreeExamDtl_DateTo1, null, null), pageSize);
                // Clamps in this order: first down to the last page, then up to 1. If PageIndex is
                // 7 and pageCount is 3, the page used is 3. If pageCount is 0, the index drops to
                // 0 and the second check raises it to 1, so the page query never gets an index
                // below 1.
                if (pageIndex > pageCount)
                    pageIndex = pageCount;
                if (pageIndex <= 0)
                    pageIndex = 1;
                // The filter arguments match the count call one for one, so the rows shown belong
                // to the same set that produced pageCount.
                freeExamDetailsList = FreeExamDetails.SelectAllFreeExamDetailsReport(pageIndex, pageSize, CompanyID, FreeExam_Branch_Ref1, FreeExam_Department_Ref1, FreeExam_Term_Ref1, FreeExam_Exam_Ref1, FreeExamDtl_Customer_Ref1, CustomerBranchRel_Reagent_Ref1, CustomerBranchRel_Visitor_Ref1, FreeExamDtl_Supervisor_Ref1, FreeExamDtl_Referral1, CustomerBranchRel_MarketingType_Ref1, FreeExam_DateFrom1, FreeExam_DateTo1, FreeExamDtl_Assessment1, FreeExamDtl_DateFrom1, FreeExamDtl_DateTo1, null, null);
                // Reports the clamped index, not the requested one, so the pager reflects the page
                // actually shown.
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/CompanyReport/FreeExam/Data.cshtml", freeExamDetailsList);
        }
        /// <summary>
        /// Renders only the page shell with the requested page index. The rows are fetched
        /// separately through Data, and no filters are read here.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            ViewBag.PageIndex = PageIndex;
            ViewBag.GroupID = 0;
            return View("~/Views/CompanyReport/FreeExam/Index.cshtml");
        }
        /// <summary>
        /// Repeats Data's cookie and filter parsing exactly, so an export matches what the
        /// on-screen report shows for the same query string.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Excel(string FreeExam_Branch_Ref = "0", string FreeExam_Department_Ref = "0", string FreeExam_Term_Ref = "0", string FreeExam_Exam_Ref = "0", string FreeExamDtl_Customer_Ref = "0", string CustomerBranchRel_Reagent_Ref = "0", string CustomerBranchRel_Visitor_Ref = "0", string FreeExamDtl_Supervisor_Ref = "0", string FreeExamDtl_Referral = "", string CustomerBranchRel_MarketingType_Ref = "0", string FreeExam_DateFrom = "", string FreeExam_DateTo = "", string FreeExamDtl_Assessment = "0", string FreeExamDtl_DateFrom = "", string FreeExamDtl_DateTo = "")
        {
            // Replaced by the stream from DataTableToExcel.Convert when the export succeeds. If it
            // fails, the report page shows the error and no file is sent.
            MemoryStream stream = new MemoryStream();
            try
            {
                long CompanyID = 0L;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                }
                long? FreeExam_Branch_Ref1 = null;
                if (FreeExam_Branch_Ref != "0")
                    FreeExam_Branch_Ref1 = long.Parse(FreeExam_Branch_Ref);
                long? FreeExam_Department_Ref1 = null;
                if (FreeExam_Department_Ref != "0")
                    FreeExam_Department_Ref1 = long.Parse(FreeExam_Department_Ref);
                long? FreeExam_Term_Ref1 = null;
                if (FreeExam_Term_Ref != "0")
                    FreeExam_Term_Ref1 = long.Parse(FreeExam_Term_Ref);
                long? FreeExam_Exam_Ref1 = null;
                if (FreeExam_Exam_Ref != "0")
                    FreeExam_Exam_Ref1 = long.Parse(FreeExam_Exam_Ref);
                long? FreeExamDtl_Customer_Ref1 = null;
                if (FreeExamDtl_Customer_Ref != "0")
                    FreeExamDtl_Customer_Ref1 = long.Parse(FreeExamDtl_Customer_Ref);
                long? CustomerBranchRel_Reagent_Ref1 = null;
                if (CustomerBranchRel_Reagent_Ref != "0")
                    CustomerBranchRel_Reagent_Ref1 = long.Parse(CustomerBranchRel_Reagent_Ref);
                long? CustomerBranchRel_Visitor_Ref1 = null;
                if (CustomerBranchRel_Visitor_Ref != "0")
                    CustomerBranchRel_Visitor_Ref1 = long.Parse(CustomerBranchRel_Visitor_Ref);
                long? FreeExamDtl_Supervisor_Ref1 = null;
                if (FreeExamDtl_Supervisor_Ref != "0")
                    FreeExamDtl_Supervisor_Ref1 = long.Parse(FreeExamDtl_Supervisor_Ref);
                byte? FreeExamDtl_Referral1 = null;
                if (FreeExamDtl_Referral != "")
                    FreeExamDtl_Referral1 = byte.Parse(FreeExamDtl_Referral);
                long? CustomerBranchRel_MarketingType_Ref1 = null;
                if (CustomerBranchRel_MarketingType_Ref != "0")
                    CustomerBranchRel_MarketingType_Ref1 = long.Parse(CustomerBranchRel_MarketingType_Ref);
                DateTime? FreeExam_DateFrom1 = null;
                if (FreeExam_DateFrom != "")
                    FreeExam_DateFrom1 = GlobalFunctions.ConvertPersianDate(FreeExam_DateFrom);
                DateTime? FreeExam_DateTo1 = null;
                if (FreeExam_DateTo != "")
                    FreeExam_DateTo1 = GlobalFunctions.ConvertPersianDateTime(FreeExam_DateTo, 23, 59, 59, 996);
                bool? FreeExamDtl_Assessment1 = null;
                if (FreeExamDtl_Assessment != "0")
                    FreeExamDtl_Assessment1 = FreeExamDtl_Assessment == "true";
                DateTime? FreeExamDtl_DateFrom1 = null;
                if (FreeExamDtl_DateFrom != "")
                    FreeExamDtl_DateFrom1 = GlobalFunctions.ConvertPersianDate(FreeExamDtl_DateFrom);
                DateTime? FreeExamDtl_DateTo1 = null;
                if (FreeExamDtl_DateTo != "")
                    FreeExamDtl_DateTo1 = GlobalFunctions.ConvertPersianDateTime(FreeExamDtl_DateTo, 23, 59, 59, 996);
               
                // Requests page 1 with int.MaxValue as the page size, which puts every matching
                // row into one DataTable instead of paging.
                System.Data.DataTable table = FreeExamDetails.SelectAllFreeExamDetailsReportDT(1, int.MaxValue, CompanyID, FreeExam_Branch_Ref1, FreeExam_Department_Ref1, FreeExam_Term_Ref1, FreeExam_Exam_Ref1, FreeExamDtl_Customer_Ref1, CustomerBranchRel_Reagent_Ref1, CustomerBranchRel_Visitor_Ref1, FreeExamDtl_Supervisor_Ref1, FreeExamDtl_Referral1, CustomerBranchRel_MarketingType_Ref1, FreeExam_DateFrom1, FreeExam_DateTo1, FreeExamDtl_Assessment1, FreeExamDtl_DateFrom1, FreeExamDtl_DateTo1, null, null);
                table.TableName = "FreeExam";
                // Adds three text columns for Persian-calendar display copies of the three date
                // columns. The originals are left untouched.
                table.Columns.Add("ExamDate", System.Type.GetType("System.String"));
                table.Columns.Add("RegDate", System.Type.GetType("System.String"));
                table.Columns.Add("AssessmentDate", System.Type.GetType("System.String"));
                foreach (System.Data.DataRow row in table.Rows)
                {
                    // A row whose source date is DBNull keeps its display column empty (DBNull)
                    // rather than getting a converted default date.
                    if (row["FreeExam_Date"] != DBNull.Value)
                        row["ExamDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(row["FreeExam_Date"]));
                    if (row["FreeExamDtl_Date"] != DBNull.Value)
                        row["RegDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(row["FreeExamDtl_Date"]));
                    if (row["FreeExamDtl_AssessmentDate"] != DBNull.Value)
                        row["AssessmentDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(row["FreeExamDtl_AssessmentDate"]));
                }

                // Pairs source column names, including the three added date columns, with the
                // header text that DataTableToExcel.Convert receives for the sheet.
                var columnMappings = new System.Collections.Specialized.NameValueCollection();
                columnMappings.Add("Branch_Name", "شعبه");
                columnMappings.Add("FreeExam_Name", "آزمون آزاد");
                columnMappings.Add("Exam_Name", "نوع آزمون");
                columnMappings.Add("ExamDate", "تاریخ برگزاری");
                columnMappings.Add("Customer_FName", "نام");
                columnMappings.Add("Customer_LName", "نام خانوادگی");
                columnMappings.Add("Customer_NCode", "کد ملی");
                columnMappings.Add("RegDate", "تاریخ ثبت نام");
                columnMappings.Add("FreeExamDtl_Salary", "شهریه");
                columnMappings.Add("FreeExamDtl_Remain", "مانده");
                columnMappings.Add("AssessmentDate", "تاریخ ارزیابی");
                columnMappings.Add("Course_Name", "دوره ارزیابی شده");
                columnMappings.Add("Customer_IsStudent", "پرونده");
                columnMappings.Add("FreeExamDtl_Registered", "ثبت نام");
                columnMappings.Add("FreeExamDtl_Description", "شرح");

                // Conversion happens inside the try, so a failure here is handled like a query
                // failure and no partial file is returned.
                stream = DataTableToExcel.Convert(table, columnMappings);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // Redirects to Index with the current query string appended, so the filter values
                // stay in the URL. The error message in TempData survives that one redirect.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // Sends the stream as "FreeExam.xlsx" with the "application/ms-excel" content type,
            // which makes the browser download a file instead of rendering a page.
            return File(stream, "application/ms-excel", "FreeExam.xlsx");
        }
    }
}
