/*
 * Serves an accounting book report to users in the Branch role: Index returns the page shell, Data
 * returns one page of filtered rows as a partial view, and Excel returns every matching row as a
 * workbook download. Data and Excel read the same filter fields from the request. Each field
 * becomes a nullable value, where "0" or an empty string means no filter, and the branch and year
 * come from the decrypted "Solmedex" cookie. Data first asks for a row count to work out the page
 * count, clamps the requested page, then fetches that page. Both actions catch any failure and put
 * its message into TempData["Error"].
 */
using Microsoft.CSharp.RuntimeBinder;
using QuameTia;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    #region *****************************************( BranchReportAccountingBookController )
    /// <summary>
    /// MVC controller whose every action carries [Authorize(Roles = "Branch")], so a request
    /// reaches the code below only for an authenticated user in that role.
    /// </summary>
    public class BranchReportAccountingBookController : Controller
    {
        #region ... Index ...
        /// <summary>
        /// Returns the full view from a fixed path and only hands the requested page number to it
        /// through ViewBag. No data is loaded here, and unlike in Data the page number is not
        /// checked or clamped.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            ViewBag.PageIndex = PageIndex;

            return View("~/Views/BranchReport/AccountingBook/Index.cshtml");
        }
        #endregion

        #region ... Data ...

        /// <summary>
        /// Rows per page, used both to turn the row count into a page count and as the page size of
        /// the row query, so the two calls agree on how rows are split into pages.
        /// </summary>
        int pageSize = 10;
        /// <summary>
        /// Combo filters arrive as strings where "0" means any, and text and date filters arrive
        /// with "" meaning any. The three check boxes count as set only when they carry "on", the
        /// value a browser posts for a checked box that has no value of its own. The method always
        /// returns the same partial view, and on failure its model is an empty list.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(
            int PageIndex = 1,
            #region ... Class's parameters ...
            #region ... Class_Department_Ref_Combo_Class ...
            string Class_Department_Ref = "0",
            #endregion
            #region ... Class_Term_Ref_Combo_Class ...
            string Class_Term_Ref = "0",
            #endregion
            #region ... Class_ClassType_Ref_Combo_Class ...
            string Class_ClassType_Ref = "0",
            #endregion
            #region ... Class_Course_Ref_Combo_Class ...
            string Class_Course_Ref = "0",
            #endregion
            #region ... Course_CourseGroup_Ref_Combo_Class ...
            string Course_CourseGroup_Ref = "0",
            #endregion
            #endregion
            #region ... DocumentDtl_Class_Ref_ComboBook_DocumentDtl ...
            string DocumentDtl_Class_Ref = "0",
            #endregion
            #region ... DocumentDtl_ChargePlace_Ref_TextBox_DocumentDtl ...
            string DocumentDtl_ChargePlace_Ref = "",
            #endregion
            #region ... Document_Number_TextBox_Document ...
            string Document_NumberFrom = "",
            string Document_NumberTo = "",
            #endregion
            #region ... Document_Date_ShamsiDate_Document ...
            string Document_DateFrom = "",
            string Document_DateTo = "",
            #endregion
            #region ... Coding ...
            #region ... Coding_Coll_TextBox_Coding ...
            string Coding_CollFrom = "",
            string Coding_CollTo = "",
            #endregion
            #region ... Coding_Moin_TextBox_Coding ...
            string Coding_MoinFrom = "",
            string Coding_MoinTo = "",
            #endregion
            #region ... Coding_Joz1_TextBox_Coding ...
            string Coding_Joz1From = "",
            string Coding_Joz1To = "",
            #endregion
            #region ... Coding_Joz2_TextBox_Coding ...
            string Coding_Joz2From = "",
            string Coding_Joz2To = "",
            #endregion
            #region ... Coding_Joz3_TextBox_Coding ...
            string Coding_Joz3From = "",
            string Coding_Joz3To = "",
            #endregion
            #region ... Coding_Joz4_TextBox_Coding ...
            string Coding_Joz4From = "",
            string Coding_Joz4To = "",
            #endregion
            #endregion
            #region ... Document_IsBegin_CheckBox_Document ...
            string Document_Begin = "",
            #endregion
            #region ... Document_IsFinish_CheckBox_Document ...
            string Document_Finish = "",
            #endregion
            #region ... Sum_Coding_CheckBox_AccountingReport ...
            string Sum_Coding = "")
            #endregion
        {
            // Starts as an empty list so the view still gets a non-null model when the try block
            // below throws before the query runs.
            List<AccountingReport> Result = new List<AccountingReport>();

            #region ... Class's parameters ...
            #region ... Class_Department_Ref_Combo_Class ...
            // The raw filter strings are echoed into ViewBag before any parsing, so the partial
            // view can redraw the filter form with what the user typed even when parsing later
            // fails.
            ViewBag.Class_Department_Ref = Class_Department_Ref;
            #endregion
            #region ... Class_Term_Ref_Combo_Class ...
            ViewBag.Class_Term_Ref = Class_Term_Ref;
            #endregion
            #region ... Class_ClassType_Ref_Combo_Class ...
            ViewBag.Class_ClassType_Ref = Class_ClassType_Ref;
            #endregion
            #region ... Class_Course_Ref_Combo_Class ...
            ViewBag.Class_Course_Ref = Class_Course_Ref;
            #endregion
            #region ... Course_CourseGroup_Ref_Combo_Class ...
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            #endregion
            #endregion
            #region ... DocumentDtl_Class_Ref_ComboBook_DocumentDtl ...
            ViewBag.DocumentDtl_Class_Ref = DocumentDtl_Class_Ref;
            #endregion
            #region ... DocumentDtl_ChargePlace_Ref_TextBox_DocumentDtl ...
            ViewBag.DocumentDtl_ChargePlace_Ref = DocumentDtl_ChargePlace_Ref;
            #endregion
            #region ... Document_Number_TextBox_Document ...
            ViewBag.Document_NumberFrom = Document_NumberFrom;
            ViewBag.Document_NumberTo = Document_NumberTo;
            #endregion
            #region ... Document_Date_ShamsiDate_Document ...
            ViewBag.Document_DateFrom = Document_DateFrom;
            ViewBag.Document_DateTo = Document_DateTo;
            #endregion
            #region ... Coding ...
            #region ... Coding_Coll_TextBox_Coding ...
            ViewBag.Coding_CollFrom = Coding_CollFrom;
            ViewBag.Coding_CollTo = Coding_CollTo;
            #endregion
            #region ... Coding_Moin_TextBox_Coding ...
            ViewBag.Coding_MoinFrom = Coding_MoinFrom;
            ViewBag.Coding_MoinTo = Coding_MoinTo;
            #endregion
            #region ... Coding_Joz1_TextBox_Coding ...
            ViewBag.Coding_Joz1From = Coding_Joz1From;
            ViewBag.Coding_Joz1To = Coding_Joz1To;
            #endregion
            #region ... Coding_Joz2_TextBox_Coding ...
            ViewBag.Coding_Joz2From = Coding_Joz2From;
            ViewBag.Coding_Joz2To = Coding_Joz2To;
            #endregion
            #region ... Coding_Joz3_TextBox_Coding ...
            ViewBag.Coding_Joz3From = Coding_Joz3From;
            ViewBag.Coding_Joz3To = Coding_Joz3To;
            #endregion
            #region ... Coding_Joz4_TextBox_Coding ...
            ViewBag.Coding_Joz4From = Coding_Joz4From;
            ViewBag.Coding_Joz4To = Coding_Joz4To;
            #endregion
            #endregion
            #region ... Document_Begin ...
            ViewBag.Document_Begin = Document_Begin;
            #endregion
            #region ... Document_Finish ...
            ViewBag.Document_Finish = Document_Finish;
            #endregion
            #region ... Sum_Coding ...
            ViewBag.Sum_Coding = Sum_Coding;
            #endregion

            // Defaults that stay in place if anything in the try block throws; the real page count
            // and index are written only after both queries succeed.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                // Zero is kept when the cookie is missing or holds an empty entry, and zero is
                // then passed on as the branch and year filter. A non-numeric entry makes
                // long.Parse throw, which ends in the catch block.
                long BranchID = 0;
                long YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    // Only the BranchID and YearID entries of the decrypted ticket are read here.
                    var AuthenticationTicket = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(AuthenticationTicket["BranchID"]))
                        BranchID = long.Parse(AuthenticationTicket["BranchID"]);
                    if (!string.IsNullOrEmpty(AuthenticationTicket["YearID"]))
                        YearID = long.Parse(AuthenticationTicket["YearID"]);
                }

                #region ... Class's parameters ...
                #region ... Class_Department_Ref_Combo_Class ...
                // Each combo filter follows one rule: the "0" sentinel becomes null, meaning no
                // filter, and any other value must parse as a long. For example "12" becomes 12,
                // "0" becomes null, and "abc" throws FormatException, which skips both queries and
                // shows an empty page with the error message.
                long? Class_Department_RefInt = null;
                if (Class_Department_Ref != "0")
                    Class_Department_RefInt = long.Parse(Class_Department_Ref);
                #endregion
                #region ... Class_Term_Ref_Combo_Class ...
                long? Class_Term_RefInt = null;
                if (Class_Term_Ref != "0")
                    Class_Term_RefInt = long.Parse(Class_Term_Ref);
                #endregion
                #region ... Class_ClassType_Ref_Combo_Class ...
                long? Class_ClassType_RefInt = null;
                if (Class_ClassType_Ref != "0")
                    Class_ClassType_RefInt = long.Parse(Class_ClassType_Ref);
                #endregion
                #region ... Class_Course_Ref_Combo_Class ...
                long? Class_Course_RefInt = null;
                if (Class_Course_Ref != "0")
                    Class_Course_RefInt = long.Parse(Class_Course_Ref);
                #endregion
                #region ... Course_CourseGroup_Ref_Combo_Class ...
                long? Course_CourseGroup_RefInt = null;
                if (Course_CourseGroup_Ref != "0")
                    Course_CourseGroup_RefInt = long.Parse(Course_CourseGroup_Ref);
                #endregion
                #endregion
                #region ... DocumentDtl_Class_Ref_ComboBook_DocumentDtl ...
                long? DocumentDtl_Class_RefInt = null;
                if (DocumentDtl_Class_Ref != "0")
                    DocumentDtl_Class_RefInt = long.Parse(DocumentDtl_Class_Ref);
                #endregion
                #region ... DocumentDtl_ChargePlace_Ref_TextBox_DocumentDtl ...
                // The charge place filter is passed on as text without parsing; only the empty
                // string is mapped to null.
                string DocumentDtl_ChargePlace_RefStr = null;
                if (DocumentDtl_ChargePlace_Ref != "")
                    DocumentDtl_ChargePlace_RefStr = DocumentDtl_ChargePlace_Ref;
                #endregion
                #region ... Document_Number_TextBox_Document ...
                // Document numbers are parsed as int, unlike the other numeric filters, which use
                // long, matching the parameter types of the query methods. A value outside int
                // range throws OverflowException and lands in the catch block.
                int? Document_NumberFromInt = null;
                if (Document_NumberFrom != "")
                    Document_NumberFromInt = int.Parse(Document_NumberFrom);
                #endregion
                #region ... Document_Number_TextBox_Document ...
                int? Document_NumberToInt = null;
                if (Document_NumberTo != "")
                    Document_NumberToInt = int.Parse(Document_NumberTo);
                #endregion
                #region ... Document_Date_ShamsiDate_Document ...
                // The From date is converted with ConvertPersianDate, while the To date below uses
                // ConvertPersianDateTime with the extra arguments 23, 59, 59 and 996. Keep the two
                // calls distinct when editing either bound.
                DateTime? Document_DateFromDateTime = null;
                if (Document_DateFrom != "")
                    Document_DateFromDateTime = GlobalFunctions.ConvertPersianDate(Document_DateFrom);
                #endregion
                #region ... Document_Date_ShamsiDate_Document ...
                DateTime? Document_DateToDateTime = null;
                if (Document_DateTo != "")
                    Document_DateToDateTime = GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);
                #endregion
                #region ... Coding ...
                #region ... Coding_Coll_TextBox_Coding ...
                // The account code filters cover six levels, each with a From and a To bound, and
                // all use the same pattern: empty gives an open bound (null), otherwise
                // long.Parse. A From with an empty To gives a range open at the top; for example
                // "100" and "" become 100 and null.
                long? Coding_CollFromInt = null;
                if (Coding_CollFrom != "")
                    Coding_CollFromInt = long.Parse(Coding_CollFrom);
                #endregion
                #region ... Coding_Coll_TextBox_Coding ...
                long? Coding_CollToInt = null;
                if (Coding_CollTo != "")
                    Coding_CollToInt = long.Parse(Coding_CollTo);
                #endregion
                #region ... Coding_Moin_TextBox_Coding ...
                long? Coding_MoinFromInt = null;
                if (Coding_MoinFrom != "")
                    Coding_MoinFromInt = long.Parse(Coding_MoinFrom);
                #endregion
                #region ... Coding_Moin_TextBox_Coding ...
                long? Coding_MoinToInt = null;
                if (Coding_MoinTo != "")
                    Coding_MoinToInt = long.Parse(Coding_MoinTo);
                #endregion
                #region ... Coding_Joz1_TextBox_Coding ...
                long? Coding_Joz1FromInt = null;
                if (Coding_Joz1From != "")
                    Coding_Joz1FromInt = long.Parse(Coding_Joz1From);
                #endregion
                #region ... Coding_Joz1_TextBox_Coding ...
                long? Coding_Joz1ToInt = null;
                if (Coding_Joz1To != "")
                    Coding_Joz1ToInt = long.Parse(Coding_Joz1To);
                #endregion
                #region ... Coding_Joz2_TextBox_Coding ...
                long? Coding_Joz2FromInt = null;
                if (Coding_Joz2From != "")
                    Coding_Joz2FromInt = long.Parse(Coding_Joz2From);
                #endregion
                #region ... Coding_Joz2_TextBox_Coding ...
                long? Coding_Joz2ToInt = null;
                if (Coding_Joz2To != "")
                    Coding_Joz2ToInt = long.Parse(Coding_Joz2To);
                #endregion
                #region ... Coding_Joz3_TextBox_Coding ...
                long? Coding_Joz3FromInt = null;
                if (Coding_Joz3From != "")
                    Coding_Joz3FromInt = long.Parse(Coding_Joz3From);
                #endregion
                #region ... Coding_Joz3_TextBox_Coding ...
                long? Coding_Joz3ToInt = null;
                if (Coding_Joz3To != "")
                    Coding_Joz3ToInt = long.Parse(Coding_Joz3To);
                #endregion
                #region ... Coding_Joz4_TextBox_Coding ...
                long? Coding_Joz4FromInt = null;
                if (Coding_Joz4From != "")
                    Coding_Joz4FromInt = long.Parse(Coding_Joz4From);
                #endregion
                #region ... Coding_Joz4_TextBox_Coding ...
                long? Coding_Joz4ToInt = null;
                if (Coding_Joz4To != "")
                    Coding_Joz4ToInt = long.Parse(Coding_Joz4To);
                #endregion
                #endregion
                #region ... Document_Begin ... 
                // Any value other than exactly "on", including the empty default, gives false.
                bool Document_BeginBool = Document_Begin == "on" ? true : false;
                #endregion
                #region ... Document_Finish ...
                bool Document_FinishBool = Document_Finish == "on" ? true : false;
                #endregion

                #region ... set pageCount ...
                // The count call takes exactly the same filter list, in the same order, as
                // SelectAllAccountingBook below. If a filter is added or moved, both calls must
                // change together, or the page count will describe a different result set than the
                // rows shown. The count then goes through GetPageCount with pageSize to give the
                // number of pages.
                var pageCount = GlobalFunctions.GetPageCount(AccountingReport.SelectAllAccountingBookCount(
                    YearID,
                    BranchID,
                    Class_Department_RefInt,
                    Class_Term_RefInt,
                    Class_ClassType_RefInt,
                    Class_Course_RefInt,
                    Course_CourseGroup_RefInt,
                    DocumentDtl_Class_RefInt,
                    DocumentDtl_ChargePlace_RefStr,
                    Document_NumberFromInt,
                    Document_NumberToInt,
                    Document_DateFromDateTime, Document_DateToDateTime,
                    Coding_CollFromInt, Coding_CollToInt,
                    Coding_MoinFromInt, Coding_MoinToInt,
                    Coding_Joz1FromInt, Coding_Joz1ToInt,
                    Coding_Joz2FromInt, Coding_Joz2ToInt,
                    Coding_Joz3FromInt, Coding_Joz3ToInt,
                    Coding_Joz4FromInt, Coding_Joz4ToInt,
                    Document_BeginBool, Document_FinishBool,
                    Sum_Coding == "on" ? true : false), pageSize);

                // Clamps the requested page into range. With pageCount 3, a request for page 7
                // becomes 3. With pageCount 0 (no matching rows), it first becomes 0 and the next
                // check raises it to 1, so the query is never asked for page zero or a negative
                // page.
                if (PageIndex > pageCount)
                    PageIndex = pageCount;
                if (PageIndex <= 0) PageIndex = 1;
                #endregion

                #region ... get Result ...
                // Fetches only the clamped page, passing PageIndex and pageSize ahead of the same
                // filter values used for the count. Sum_Coding is turned into a bool inline with
                // the same "on" rule as the other check boxes.
                Result = AccountingReport.SelectAllAccountingBook(PageIndex, pageSize,
                    YearID,
                    BranchID,
                    Class_Department_RefInt,
                    Class_Term_RefInt,
                    Class_ClassType_RefInt,
                    Class_Course_RefInt,
                    Course_CourseGroup_RefInt,
                    DocumentDtl_Class_RefInt,
                    DocumentDtl_ChargePlace_RefStr,
                    Document_NumberFromInt,
                    Document_NumberToInt,
                    Document_DateFromDateTime, Document_DateToDateTime,
                    Coding_CollFromInt, Coding_CollToInt,
                    Coding_MoinFromInt, Coding_MoinToInt,
                    Coding_Joz1FromInt, Coding_Joz1ToInt,
                    Coding_Joz2FromInt, Coding_Joz2ToInt,
                    Coding_Joz3FromInt, Coding_Joz3ToInt,
                    Coding_Joz4FromInt, Coding_Joz4ToInt,
                    Document_BeginBool, Document_FinishBool,
                    Sum_Coding == "on" ? true : false);

                // Written only here, after both calls succeeded, so the view sees 0 and 0 whenever
                // an error occurred.
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = PageIndex;
                #endregion
            }
            catch (Exception e)
            {
                // Any failure, whether from the cookie, parsing or either query, is reduced to its
                // message and kept in TempData for the view. The exception is not rethrown, so the
                // request still completes with the partial view.
                TempData["Error"] = e.Message;
            }

            // Returns the fetched page on success or the empty list on failure, always through the
            // same partial view path.
            return PartialView("~/Views/BranchReport/AccountingBook/Data.cshtml", Result);
        }
        #endregion

        #region ... Excel ...
        /// <summary>
        /// Takes the same filter fields as Data, minus the page index, and builds the same nullable
        /// filter values from them, so any change to the filter rules has to be repeated in both
        /// actions. Returns a file on success and a redirect to Index on failure.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Excel(
            #region ... Class's parameters ...
            #region ... Class_Department_Ref_Combo_Class ...
            string Class_Department_Ref = "0",
            #endregion
            #region ... Class_Term_Ref_Combo_Class ...
            string Class_Term_Ref = "0",
            #endregion
            #region ... Class_ClassType_Ref_Combo_Class ...
            string Class_ClassType_Ref = "0",
            #endregion
            #region ... Class_Course_Ref_Combo_Class ...
            string Class_Course_Ref = "0",
            #endregion
            #region ... Course_CourseGroup_Ref_Combo_Class ...
            string Course_CourseGroup_Ref = "0",
            #endregion
            #endregion
            #region ... DocumentDtl_Class_Ref_ComboBook_DocumentDtl ...
            string DocumentDtl_Class_Ref = "0",
            #endregion
            #region ... DocumentDtl_ChargePlace_Ref_TextBox_DocumentDtl ...
            string DocumentDtl_ChargePlace_Ref = "",
            #endregion
            #region ... Document_Number_TextBox_Document ...
            string Document_NumberFrom = "",
            string Document_NumberTo = "",
            #endregion
            #region ... Document_Date_ShamsiDate_Document ...
            string Document_DateFrom = "",
            string Document_DateTo = "",
            #endregion
            #region ... Coding ...
            #region ... Coding_Coll_TextBox_Coding ...
            string Coding_CollFrom = "",
            string Coding_CollTo = "",
            #endregion
            #region ... Coding_Moin_TextBox_Coding ...
            string Coding_MoinFrom = "",
            string Coding_MoinTo = "",
            #endregion
            #region ... Coding_Joz1_TextBox_Coding ...
            string Coding_Joz1From = "",
            string Coding_Joz1To = "",
            #endregion
            #region ... Coding_Joz2_TextBox_Coding ...
            string Coding_Joz2From = "",
            string Coding_Joz2To = "",
            #endregion
            #region ... Coding_Joz3_TextBox_Coding ...
            string Coding_Joz3From = "",
            string Coding_Joz3To = "",
            #endregion
            #region ... Coding_Joz4_TextBox_Coding ...
            string Coding_Joz4From = "",
            string Coding_Joz4To = "",
            #endregion
            #endregion
            #region ... Document_IsBegin_CheckBox_Document ...
            string Document_Begin = "",
            #endregion
            #region ... Document_IsFinish_CheckBox_Document ...
            string Document_Finish = "",
            #endregion
            #region ... Sum_Coding_CheckBox_AccountingReport ...
            string Sum_Coding = "")
        #endregion
        {
            // Created up front and replaced by the generated workbook inside the try block.
            MemoryStream memory = new MemoryStream();

            try
            {
                // Same cookie handling as in Data: branch and year default to zero and are
                // replaced only by non-empty entries.
                long BranchID = 0;
                long YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var AuthenticationTicket = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(AuthenticationTicket["BranchID"]))
                        BranchID = long.Parse(AuthenticationTicket["BranchID"]);
                    if (!string.IsNullOrEmpty(AuthenticationTicket["YearID"]))
                        YearID = long.Parse(AuthenticationTicket["YearID"]);
                }

                #region ... Class's parameters ...
                #region ... Class_Department_Ref_Combo_Class ...
                // From here to the check box flags the parsing mirrors Data exactly, with "0" and
                // "" mapping to null. A bad value throws into the catch block, which here
                // redirects instead of rendering.
                long? Class_Department_RefInt = null;
                if (Class_Department_Ref != "0")
                    Class_Department_RefInt = long.Parse(Class_Department_Ref);
                #endregion
                #region ... Class_Term_Ref_Combo_Class ...
                long? Class_Term_RefInt = null;
                if (Class_Term_Ref != "0")
                    Class_Term_RefInt = long.Parse(Class_Term_Ref);
                #endregion
                #region ... Class_ClassType_Ref_Combo_Class ...
                long? Class_ClassType_RefInt = null;
                if (Class_ClassType_Ref != "0")
                    Class_ClassType_RefInt = long.Parse(Class_ClassType_Ref);
                #endregion
                #region ... Class_Course_Ref_Combo_Class ...
                long? Class_Course_RefInt = null;
                if (Class_Course_Ref != "0")
                    Class_Course_RefInt = long.Parse(Class_Course_Ref);
                #endregion
                #region ... Course_CourseGroup_Ref_Combo_Class ...
                long? Course_CourseGroup_RefInt = null;
                if (Course_CourseGroup_Ref != "0")
                    Course_CourseGroup_RefInt = long.Parse(Course_CourseGroup_Ref);
                #endregion
                #endregion
                #region ... DocumentDtl_Class_Ref_ComboBook_DocumentDtl ...
                long? DocumentDtl_Class_RefInt = null;
                if (DocumentDtl_Class_Ref != "0")
                    DocumentDtl_Class_RefInt = long.Parse(DocumentDtl_Class_Ref);
                #endregion
                #region ... DocumentDtl_ChargePlace_Ref_TextBox_DocumentDtl ...
                string DocumentDtl_ChargePlace_RefStr = null;
                if (DocumentDtl_ChargePlace_Ref != "")
                    DocumentDtl_ChargePlace_RefStr = DocumentDtl_ChargePlace_Ref;
                #endregion
                #region ... Document_Number_TextBox_Document ...
                int? Document_NumberFromInt = null;
                if (Document_NumberFrom != "")
                    Document_NumberFromInt = int.Parse(Document_NumberFrom);
                #endregion
                #region ... Document_Number_TextBox_Document ...
                int? Document_NumberToInt = null;
                if (Document_NumberTo != "")
                    Document_NumberToInt = int.Parse(Document_NumberTo);
                #endregion
                #region ... Document_Date_ShamsiDate_Document ...
                DateTime? Document_DateFromDateTime = null;
                if (Document_DateFrom != "")
                    Document_DateFromDateTime = GlobalFunctions.ConvertPersianDate(Document_DateFrom);
                #endregion
                #region ... Document_Date_ShamsiDate_Document ...
                // The same split between the two date conversions as in Data; both actions must
                // stay consistent so the export matches the on-screen report.
                DateTime? Document_DateToDateTime = null;
                if (Document_DateTo != "")
                    Document_DateToDateTime = GlobalFunctions.ConvertPersianDateTime(Document_DateTo, 23, 59, 59, 996);
                #endregion
                #region ... Coding ...
                #region ... Coding_Coll_TextBox_Coding ...
                long? Coding_CollFromInt = null;
                if (Coding_CollFrom != "")
                    Coding_CollFromInt = long.Parse(Coding_CollFrom);
                #endregion
                #region ... Coding_Coll_TextBox_Coding ...
                long? Coding_CollToInt = null;
                if (Coding_CollTo != "")
                    Coding_CollToInt = long.Parse(Coding_CollTo);
                #endregion
                #region ... Coding_Moin_TextBox_Coding ...
                long? Coding_MoinFromInt = null;
                if (Coding_MoinFrom != "")
                    Coding_MoinFromInt = long.Parse(Coding_MoinFrom);
                #endregion
                #region ... Coding_Moin_TextBox_Coding ...
                long? Coding_MoinToInt = null;
                if (Coding_MoinTo != "")
                    Coding_MoinToInt = long.Parse(Coding_MoinTo);
                #endregion
                #region ... Coding_Joz1_TextBox_Coding ...
                long? Coding_Joz1FromInt = null;
                if (Coding_Joz1From != "")
                    Coding_Joz1FromInt = long.Parse(Coding_Joz1From);
                #endregion
                #region ... Coding_Joz1_TextBox_Coding ...
                long? Coding_Joz1ToInt = null;
                if (Coding_Joz1To != "")
                    Coding_Joz1ToInt = long.Parse(Coding_Joz1To);
                #endregion
                #region ... Coding_Joz2_TextBox_Coding ...
                long? Coding_Joz2FromInt = null;
                if (Coding_Joz2From != "")
                    Coding_Joz2FromInt = long.Parse(Coding_Joz2From);
                #endregion
                #region ... Coding_Joz2_TextBox_Coding ...
                long? Coding_Joz2ToInt = null;
                if (Coding_Joz2To != "")
                    Coding_Joz2ToInt = long.Parse(Coding_Joz2To);
                #endregion
                #region ... Coding_Joz3_TextBox_Coding ...
                long? Coding_Joz3FromInt = null;
                if (Coding_Joz3From != "")
                    Coding_Joz3FromInt = long.Parse(Coding_Joz3From);
                #endregion
                #region ... Coding_Joz3_TextBox_Coding ...
                long? Coding_Joz3ToInt = null;
                if (Coding_Joz3To != "")
                    Coding_Joz3ToInt = long.Parse(Coding_Joz3To);
                #endregion
                #region ... Coding_Joz4_TextBox_Coding ...
                long? Coding_Joz4FromInt = null;
                if (Coding_Joz4From != "")
                    Coding_Joz4FromInt = long.Parse(Coding_Joz4From);
                #endregion
                #region ... Coding_Joz4_TextBox_Coding ...
                long? Coding_Joz4ToInt = null;
                if (Coding_Joz4To != "")
                    Coding_Joz4ToInt = long.Parse(Coding_Joz4To);
                #endregion
                #endregion
                #region ... Document_Begin ... 
                bool Document_BeginBool = Document_Begin == "on" ? true : false;
                #endregion
                #region ... Document_Finish ...
                bool Document_FinishBool = Document_Finish == "on" ? true : false;
                #endregion

                // Requests page 1 with int.MaxValue as the page size, in the positions where Data
                // passes PageIndex and pageSize, so the export asks for all matching rows as one
                // page rather than ten. The result is a DataTable, not a list, and the code below
                // extends it in place.
                var dtr = AccountingReport.SelectAllAccountingBookDT(1, int.MaxValue,
                    YearID,
                    BranchID,
                    Class_Department_RefInt,
                    Class_Term_RefInt,
                    Class_ClassType_RefInt,
                    Class_Course_RefInt,
                    Course_CourseGroup_RefInt,
                    DocumentDtl_Class_RefInt,
                    DocumentDtl_ChargePlace_RefStr,
                    Document_NumberFromInt,
                    Document_NumberToInt,
                    Document_DateFromDateTime, Document_DateToDateTime,
                    Coding_CollFromInt, Coding_CollToInt,
                    Coding_MoinFromInt, Coding_MoinToInt,
                    Coding_Joz1FromInt, Coding_Joz1ToInt,
                    Coding_Joz2FromInt, Coding_Joz2ToInt,
                    Coding_Joz3FromInt, Coding_Joz3ToInt,
                    Coding_Joz4FromInt, Coding_Joz4ToInt,
                    Document_BeginBool, Document_FinishBool,
                    Sum_Coding == "on" ? true : false);

                // Three string columns are appended to hold display text, so the original date and
                // price columns keep their types and the formatted values sit alongside them.
                dtr.TableName = "Book";
                dtr.Columns.Add("Date", Type.GetType("System.String"));
                dtr.Columns.Add("DtlDate", Type.GetType("System.String"));
                dtr.Columns.Add("Price", Type.GetType("System.String"));
                // Each row gets its display values filled in; rows whose source dates are missing
                // keep DBNull in the matching display column.
                foreach (DataRow d in dtr.Rows)
                {
                    #region... Document_Date ...
                    // Compares with DBNull.Value because a DataRow holds DBNull, not null, for
                    // missing database values, and Convert.ToDateTime cannot convert DBNull.
                    if (d["Document_Date"] != DBNull.Value)
                        d["Date"] = (GlobalFunctions.PersianDate(Convert.ToDateTime(d["Document_Date"])));
                    #endregion
                    #region... DocumentDtl_Date ...
                    if (d["DocumentDtl_Date"] != DBNull.Value)
                        d["DtlDate"] = (GlobalFunctions.PersianDate(Convert.ToDateTime(d["DocumentDtl_Date"])));
                    #endregion
                    #region... DocumentDtl_Price ...
                    // The price text comes from GetStringMoney applied to DocumentDtl_Price
                    // converted to decimal.
                    d["Price"] = (GlobalFunctions.GetStringMoney(Convert.ToDecimal(d["DocumentDtl_Price"])));
                    #endregion
                }

                // Pairs source column names with header text for the export. The display columns
                // Date, DtlDate and Price are listed, while the raw Document_Date,
                // DocumentDtl_Date and DocumentDtl_Price columns are not. Keys must match column
                // names in the table exactly.
                NameValueCollection NameValueCollection = new NameValueCollection();
                NameValueCollection.Add("Document_Number", "شماره سند");
                NameValueCollection.Add("Date", "تاریخ");
                NameValueCollection.Add("Price", "مبلغ");
                NameValueCollection.Add("DocumentDtl_Des", "شرح");
                NameValueCollection.Add("DocumentDtl_Number", "شماره آرتیکل");
                NameValueCollection.Add("DtlDate", "تاریخ آرتیکل");
                NameValueCollection.Add("ChargePlace_Name", "مرکز هزینه و درآمد");
                NameValueCollection.Add("Coding_CodeColl", "کل");
                NameValueCollection.Add("Coding_CodeMoin", "معین");
                NameValueCollection.Add("Coding_CodeJoz1", "جزء");
                NameValueCollection.Add("Coding_CodeJoz2", "تفصیلی 1");
                NameValueCollection.Add("Coding_CodeJoz3", "تفصیلی 2");
                NameValueCollection.Add("Coding_CodeJoz4", "تفصیلی 3");
                NameValueCollection.Add("Tafsily_Code", "تفصیلی 4");

                // Replaces the empty stream created before the try block with the workbook built
                // from the table and the header map.
                memory = DataTableToExcel.Convert(dtr, NameValueCollection);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // On failure the message goes into TempData, and the browser is sent back to Index
                // with the original query string appended, so the filters in the URL survive the
                // redirect.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }

            // The response is always named Book.xlsx and sent with the "application/ms-excel"
            // content type. It is reached only when the conversion above succeeded.
            return File(memory, "application/ms-excel", "Book.xlsx");
        }
        #endregion
    }
    #endregion
}
