/*
 * Lets a branch user review teacher class-session work for a pay period and record it as personnel
 * premium entries. Every action reads the company and branch IDs from the encrypted cookie,
 * falling back to 0 when the cookie or a key is missing, and scopes its queries to those IDs.
 * Index and Data render the page and its grid, while Sessions and Premium answer detail lookups.
 * RegisterAll and Register write records through CreatePersonelPremiumDtl. That method finds or
 * creates the pay-period premium header for a type code, then adds one detail row, and the three
 * detail IDs it yields are linked to teacher-work rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class BranchTeacherWorkController : Controller
    {
        //
        // GET: /BranchTeacherWork/
        [AuthorizeAttribute(Roles = "Branch")]
        public ActionResult Index()
        {
            // The view gets this model even if a lookup below throws, so the page still renders
            // with empty lists and the error in TempData.
            BranchTeacherWorkModel model = new BranchTeacherWorkModel();
            // These defaults stand only if the branch settings below fail to load: today, one
            // Gregorian month less a day later, start day 1, and unlocked. Otherwise they are
            // replaced.
            ViewBag.BeginDate = DateTime.Now;
            ViewBag.EndDate = DateTime.Now.AddMonths(1).AddDays(-1);
            ViewBag.StartDay = 1;
            ViewBag.LockDate = false;

            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                int Count;

                // Without the cookie, or with an empty key, the ID stays 0 and the queries below
                // run for ID 0. A non-numeric value makes long.Parse throw and lands in the catch.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie oCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(oCookie["CompanyID"]))
                        CompanyID = long.Parse(oCookie["CompanyID"]);

                    if (!string.IsNullOrEmpty(oCookie["BranchID"]))
                        BranchID = long.Parse(oCookie["BranchID"]);
                }

                Count = 0;
                // Page 1 with int.MaxValue as the page size loads every matching customer in one
                // call. Count is passed by ref for the paging total and is not used afterwards.
                model.CustomerList = QuameTia.BranchCustomer.SelectAllBranchCustomer(1, int.MaxValue, ref Count, CompanyID, BranchID,
                                                                                      CustomerBranchRel_Kind: "2",
                                                                                      OrgLevel_Type: (byte)3,
                                                                                      CustomerBranchRel_Ok: true);
                model.ReportList = QuameTia.Pub_Report.SelectAllPub_Report(CompanyID, BranchID);

                //تنظیمات تاریخ پرداخت
                QuameTia.Pub_Branch oBranch = QuameTia.Pub_Branch.SelectPub_Branch(BranchID);
                // StartDay is the branch's day of the month on which a pay period begins.
                int StartDay = oBranch.Branch_PersonelPaymentStartDay;

                System.Globalization.PersianCalendar pc = new System.Globalization.PersianCalendar();
                // If today's Persian day of month is before StartDay, the current period began in
                // the previous Persian month. Example: with StartDay 20 and today the 5th, 5 < 20
                // moves one month back. On the 25th the current month is used.
                DateTime ActiveMonthBegin = pc.GetDayOfMonth(DateTime.Now) < StartDay ? pc.AddMonths(DateTime.Now, -1) : DateTime.Now; //ماه فعال بودن اطلاعات
                DateTime FromDate = QuameTia.GlobalFunctions.GetPersianStartDate(ActiveMonthBegin, StartDay);
                ViewBag.BeginDate = FromDate;
                // The end date is derived from the computed period start, so the shown range
                // follows the branch start day rather than the defaults set above.
                ViewBag.EndDate = QuameTia.GlobalFunctions.GetPersianOneMonthLater(FromDate);
                // Formatted with two digits, so a start day of 5 reaches the view as "05".
                ViewBag.StartDay = StartDay.ToString("00");
                // The branch lock flag is passed to the view unchanged.
                ViewBag.LockDate = oBranch.Branch_PersonelPaymentLocked;
            }
            catch (Exception ex)
            {
                // Only the message is kept; the view is still returned below with whatever the
                // model holds.
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Branch/TeacherWork/Index.cshtml", model);
        }

        //
        // GET: /BranchTeacherWork/Data
        [AuthorizeAttribute(Roles = "Branch")]
        public PartialViewResult Data(string CustomerID = "0", string DepartmentID = "0", string TermID = "0", string FromDate = "", string ToDate = "")
        {
            // Stays an empty list if anything inside the try throws.
            List<QuameTia.TeacherClassSessionsSalary> model = new List<QuameTia.TeacherClassSessionsSalary>();
            // The raw filter strings go back to the view unchanged, so the partial can reuse them.
            ViewBag.CustomerID = CustomerID;
            ViewBag.DepartmentID = DepartmentID;
            ViewBag.TermID = TermID;
            ViewBag.FromDate = FromDate;
            ViewBag.ToDate = ToDate;
            // 30 is the value the view receives when the company lookup at the end of the try does
            // not run.
            ViewBag.TeacherPaymentPercent = 30;

            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                long? parameter_Department_Ref = null;
                long? parameter_Term_Ref = null;
                DateTime? filterClassSessions_BeginDate = null;
                DateTime? filterClassSessions_EndDate = null;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie oCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(oCookie["CompanyID"]))
                        CompanyID = long.Parse(oCookie["CompanyID"]);

                    if (!string.IsNullOrEmpty(oCookie["BranchID"]))
                        BranchID = long.Parse(oCookie["BranchID"]);
                }

                // The string "0" means no filter and maps to null. Any other value must parse as a
                // long, or the catch is taken.
                if (DepartmentID != "0")
                    parameter_Department_Ref = long.Parse(DepartmentID);

                if (TermID != "0")
                    parameter_Term_Ref = long.Parse(TermID);

                // An empty date leaves that side of the range open.
                if (!string.IsNullOrEmpty(FromDate))
                    filterClassSessions_BeginDate = QuameTia.GlobalFunctions.ConvertPersianDate(FromDate);

                if (!string.IsNullOrEmpty(ToDate))
                    filterClassSessions_EndDate = QuameTia.GlobalFunctions.ConvertPersianDate(ToDate).AddMilliseconds(-1);

                // CustomerID is parsed without the "0" check, so "0" is sent as customer 0 rather
                // than as null.
                model = QuameTia.TeacherClassSessionsSalary.SelectAllTeacherClassSessionsSalary(CompanyID, long.Parse(CustomerID), BranchID,
                                                                                                 parameter_Department_Ref,
                                                                                                 parameter_Term_Ref,
                                                                                                 filterClassSessions_BeginDate,
                                                                                                 filterClassSessions_EndDate);

                // Read after the salary query, so a failure in that query leaves the value 30 in
                // place.
                ViewBag.TeacherPaymentPercent = QuameTia.Pub_Company.SelectPub_Company(CompanyID).Company_TeacherPaymentPercent;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/TeacherWork/Data.cshtml", model);
        }

        /// <summary>
        /// Looks up the premium header for the branch, the pay-period start containing the given
        /// date, and the type code. It creates the header when the lookup comes back with ID 0,
        /// then always inserts one new detail row under it and returns that row's ID. Two calls for
        /// the same teacher and date therefore add two detail rows under one header.
        /// </summary>
        private long CreatePersonelPremiumDtl(long companyId, long branchId, int PremiumType_TypeCode, string PersonelPremium_Name,
                                              long PersonelPremiumDtl_Customer_Ref, DateTime PersonelPremiumDtl_Date,
                                              int Hour, int Minute, decimal TotalPrice)
        {
            QuameTia.Pay_PersonelPremium oPay_PersonelPremium;
            QuameTia.PersonelPremiumDetails oPersonelPremiumDtl;

            // The header date is the pay-period start, so every date within one period maps to the
            // same header.
            int StartDay = QuameTia.Pub_Branch.SelectPub_Branch(branchId).Branch_PersonelPaymentStartDay;
            DateTime PremiumDate = QuameTia.GlobalFunctions.GetPersianStartDate(PersonelPremiumDtl_Date, StartDay);

            oPay_PersonelPremium = QuameTia.Pay_PersonelPremium.SelectPay_PersonelPremium(branchId, PremiumDate, PremiumType_TypeCode);
            // ID 0 marks a header not yet stored; after the insert below, its ID is what the
            // detail row references.
            if (oPay_PersonelPremium.PersonelPremium_ID == 0)
            {
                oPay_PersonelPremium.PersonelPremium_Branch_Ref = branchId;
                oPay_PersonelPremium.PersonelPremium_Date = PremiumDate;
                oPay_PersonelPremium.PersonelPremium_Name = PersonelPremium_Name;
                // The premium type is looked up by type code within the company, and its ID, not
                // the code, is stored on the header.
                oPay_PersonelPremium.PersonelPremium_PremiumType_Ref = QuameTia.Pay_PremiumType.SelectPay_PremiumType(null,
                                                                                                                       PremiumType_TypeCode,
                                                                                                                       companyId).PremiumType_ID;
                // Headers created here are marked Systematic.
                oPay_PersonelPremium.PersonelPremium_Type = (byte)QuameTia.PersonelPremiumType.Systematic;
                // Passed by ref, so the record as stored, including its ID, is what the detail row
                // links to below.
                QuameTia.Pay_PersonelPremium.InsertPay_PersonelPremium(ref oPay_PersonelPremium);
            }

            oPersonelPremiumDtl = new QuameTia.PersonelPremiumDetails();
            // Detail rows made here carry no clock range or day count; only hour, minute and price
            // take caller values.
            oPersonelPremiumDtl.PersonelPremiumDtl_BeginTime = "00:00";
            oPersonelPremiumDtl.PersonelPremiumDtl_EndTime = "00:00";
            oPersonelPremiumDtl.PersonelPremiumDtl_Customer_Ref = PersonelPremiumDtl_Customer_Ref;
            oPersonelPremiumDtl.PersonelPremiumDtl_Day = 0;
            oPersonelPremiumDtl.PersonelPremiumDtl_Hour = Hour;
            oPersonelPremiumDtl.PersonelPremiumDtl_Minute = Minute;
            oPersonelPremiumDtl.PersonelPremiumDtl_Price = TotalPrice;
            // From and to dates are both the single given date, not the pay-period bounds.
            oPersonelPremiumDtl.PersonelPremiumDtl_FromDate = PersonelPremiumDtl_Date;
            oPersonelPremiumDtl.PersonelPremiumDtl_ToDate = PersonelPremiumDtl_Date;
            oPersonelPremiumDtl.PersonelPremiumDtl_PersonelPremium_Ref = oPay_PersonelPremium.PersonelPremium_ID;
            QuameTia.PersonelPremiumDetails.InsertPay_PersonelPremiumDtl(ref oPersonelPremiumDtl);

            // Read after the insert, so this is the ID assigned on storage.
            return oPersonelPremiumDtl.PersonelPremiumDtl_ID;
        }

        //
        // GET: /BranchTeacherWork/RegisterAll
        [AuthorizeAttribute(Roles = "Branch")]
        public RedirectResult RegisterAll(string ClassSessions_BeginDate = "",
                                          string ClassSessions_EndDate = "",
                                          string Class_Term_Ref = "0",
                                          string Class_Department_Ref = "0",
                                          string PersonelPremium_Name = "",
                                          string PersonelPremiumDtl_Date = "",
                                          string returnUrl = "")
        {
            // Starts empty so the loop can append one line per teacher and the check at the end
            // can tell whether any teacher was processed.
            TempData["Message"] = "";

            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                long? parameter_Department_Ref = null;
                long? parameter_Term_Ref = null;
                DateTime? filterClassSessions_BeginDate = null;
                DateTime? filterClassSessions_EndDate = null;
                // An empty or malformed premium date throws here, before any record is written,
                // and the action redirects with only the error set.
                DateTime PersonelPremiumDtl_PersianDate = QuameTia.GlobalFunctions.ConvertPersianDate(PersonelPremiumDtl_Date);
                PersianCalendar pcalendar = new PersianCalendar();
                // sMonth is the Persian month name followed by the Persian year of the premium
                // date. It is appended to the header names of the type 29 and 30 entries.
                string sMonth = string.Concat(QuameTia.GlobalFunctions.PersianMonth(pcalendar.GetMonth(PersonelPremiumDtl_PersianDate)), " ", pcalendar.GetYear(PersonelPremiumDtl_PersianDate));
                int Count;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie oCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(oCookie["CompanyID"]))
                        CompanyID = long.Parse(oCookie["CompanyID"]);

                    if (!string.IsNullOrEmpty(oCookie["BranchID"]))
                        BranchID = long.Parse(oCookie["BranchID"]);
                }

                if (Class_Department_Ref != "0")
                    parameter_Department_Ref = long.Parse(Class_Department_Ref);

                if (Class_Term_Ref != "0")
                    parameter_Term_Ref = long.Parse(Class_Term_Ref);

                if (!string.IsNullOrEmpty(ClassSessions_BeginDate))
                    filterClassSessions_BeginDate = QuameTia.GlobalFunctions.ConvertPersianDate(ClassSessions_BeginDate);

                if (!string.IsNullOrEmpty(ClassSessions_EndDate))
                    filterClassSessions_EndDate = QuameTia.GlobalFunctions.ConvertPersianDate(ClassSessions_EndDate).AddMilliseconds(-1);

                Count = 0;
                // Each matching customer of the branch is visited, and only those with at least
                // one class session in the range get entries.
                foreach (QuameTia.BranchCustomer item in QuameTia.BranchCustomer.SelectAllBranchCustomer(1, int.MaxValue, ref Count, CompanyID, BranchID,
                                                                                                            CustomerBranchRel_Kind: "2",
                                                                                                            OrgLevel_Type: (byte)3,
                                                                                                            CustomerBranchRel_Ok: true))
                {
                    // Only the teacher and the date range filter this count; the department and
                    // term filters are passed on to CalculateTeacherWork below.
                    if (QuameTia.ClassSessionsReport.SelectAllClassSessionsReportCount(CompanyID, BranchID,
                                                                                        Class_Teacher_Ref: item.Customer_ID,
                                                                                        ClassSessions_DateFrom: filterClassSessions_BeginDate,
                                                                                        ClassSessions_DateTo: filterClassSessions_EndDate) > 0)
                    {
                        //حق الزحمه معلم در برنامه اساتید
                        long PersonelPremiumDtl_Ref1 = CreatePersonelPremiumDtl(CompanyID, BranchID,
                                                                                11,
                                                                                PersonelPremium_Name,
                                                                                item.Customer_ID,
                                                                                PersonelPremiumDtl_PersianDate,
                                                                                0,
                                                                                0,
                                                                                0);

                        //تعداد جلسات در برنامه اساتید
                        long PersonelPremiumDtl_Ref2 = CreatePersonelPremiumDtl(CompanyID, BranchID,
                                                                                29,
                                                                                string.Concat("تعداد جلسات ", sMonth),
                                                                                item.Customer_ID,
                                                                                PersonelPremiumDtl_PersianDate,
                                                                                0,
                                                                                0,
                                                                                0);

                        //ساعات جلسات در برنامه اساتید
                        long PersonelPremiumDtl_Ref3 = CreatePersonelPremiumDtl(CompanyID, BranchID,
                                                                                30,
                                                                                string.Concat("ساعات جلسات ", sMonth),
                                                                                item.Customer_ID,
                                                                                PersonelPremiumDtl_PersianDate,
                                                                                0,
                                                                                0,
                                                                                0);

                        // The three detail rows created just above, with type codes 11, 29 and 30,
                        // all hold zero hours, minutes and price. Their IDs are passed here
                        // together with the teacher and the department, term and date filters.
                        QuameTia.Pay_TeacherWork.CalculateTeacherWork(PersonelPremiumDtl_Ref1,
                                                                       PersonelPremiumDtl_Ref2,
                                                                       PersonelPremiumDtl_Ref3,
                                                                       CompanyID,
                                                                       item.Customer_ID,
                                                                       BranchID,
                                                                       parameter_Department_Ref,
                                                                       parameter_Term_Ref,
                                                                       filterClassSessions_BeginDate,
                                                                       filterClassSessions_EndDate);
                        // One line is appended per processed teacher, separated by newlines, so
                        // the redirect target can show them all.
                        TempData["Message"] = TempData["Message"] + item.Customer_FName + " " + item.Customer_LName + ": اطلاعات ثبت شد." + "\n";
                    }
                }

                // No teacher had sessions in the range, so the empty message is cleared to null
                // instead of being shown blank.
                if (string.IsNullOrEmpty(TempData["Message"].ToString()))
                    TempData["Message"] = null;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // Url.IsLocalUrl keeps the redirect within the site; an empty or non-local returnUrl
            // goes to Index. This also runs after an error.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Index"));
        }

        //
        // /BranchTeacherWork/Register
        [AuthorizeAttribute(Roles = "Branch")]
        public RedirectResult Register(string TeacherWorkList = "[]",
                                       string TeacherWorkClassSessionRelList = "[]",
                                       string TotalPrice = "0",
                                       string PersonelPremiumDtl_Customer_Ref = "0",
                                       string PersonelPremium_Name = "",
                                       string PersonelPremiumDtl_Date = "",
                                       string returnUrl = "")
        {
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                // Parsed inside the try, so an invalid date ends the action with an error message
                // and no rows written.
                DateTime PersonelPremiumDtl_PersianDate = QuameTia.GlobalFunctions.ConvertPersianDate(PersonelPremiumDtl_Date);
                PersianCalendar pcalendar = new PersianCalendar();
                string sMonth = string.Concat(QuameTia.GlobalFunctions.PersianMonth(pcalendar.GetMonth(PersonelPremiumDtl_PersianDate)), " ", pcalendar.GetYear(PersonelPremiumDtl_PersianDate));

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie oCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(oCookie["CompanyID"]))
                        CompanyID = long.Parse(oCookie["CompanyID"]);

                    if (!string.IsNullOrEmpty(oCookie["BranchID"]))
                        BranchID = long.Parse(oCookie["BranchID"]);
                }

                //حق الزحمه معلم در برنامه اساتید
                long PersonelPremiumDtl_Ref1 = CreatePersonelPremiumDtl(CompanyID, BranchID,
                                                                        11,
                                                                        PersonelPremium_Name,
                                                                        long.Parse(PersonelPremiumDtl_Customer_Ref),
                                                                        PersonelPremiumDtl_PersianDate,
                                                                        0,
                                                                        0,
                                                                        decimal.Parse(TotalPrice));

                // The first detail row, carrying TotalPrice, is already stored before this JSON is
                // read. A malformed list therefore leaves that row in place while the catch
                // reports the error.
                MemoryStream strm = new MemoryStream(Encoding.UTF8.GetBytes(TeacherWorkList));
                DataContractJsonSerializer serStates = new DataContractJsonSerializer(typeof(List<QuameTia.Pay_TeacherWork>));
                // The as-cast yields null if the result is not the expected list type, and the
                // loop below then throws into the catch.
                List<QuameTia.Pay_TeacherWork> TeacherWorkItems = serStates.ReadObject(strm) as List<QuameTia.Pay_TeacherWork>;

                // Count sums the session counts and Hour sums the TeacherWork_Minute values.
                // Example: two items with 3 and 2 sessions and 90 and 45 minutes give Count 5 and
                // Hour 135, stored as 2 hours 15 minutes on the type 30 entry.
                int? Count = 0;
                int? Hour = 0;
                foreach (QuameTia.Pay_TeacherWork item in TeacherWorkItems)
                {
                    Count += item.TeacherWork_SessionCount;
                    Hour += item.TeacherWork_Minute;
                }

                //تعداد جلسات در برنامه اساتید
                long PersonelPremiumDtl_Ref2 = CreatePersonelPremiumDtl(CompanyID, BranchID,
                                                                        29,
                                                                        string.Concat("تعداد جلسات ", sMonth),
                                                                        long.Parse(PersonelPremiumDtl_Customer_Ref),
                                                                        PersonelPremiumDtl_PersianDate,
                                                                        0,
                                                                        0,
                                                                        (decimal)Count);

                //ساعات جلسات در برنامه اساتید
                long PersonelPremiumDtl_Ref3 = CreatePersonelPremiumDtl(CompanyID, BranchID,
                                                                        30,
                                                                        string.Concat("ساعات جلسات ", sMonth),
                                                                        long.Parse(PersonelPremiumDtl_Customer_Ref),
                                                                        PersonelPremiumDtl_PersianDate,
                                                                        (int)Hour / 60,
                                                                        (int)Hour % 60,
                                                                        0);

                // The relation list is read after the three detail rows exist, because every
                // teacher-work row inserted below references their IDs.
                strm = new MemoryStream(Encoding.UTF8.GetBytes(TeacherWorkClassSessionRelList));
                DataContractJsonSerializer serStates2 = new DataContractJsonSerializer(typeof(List<QuameTia.Pay_TeacherWorkClassSessionRel>));
                List<QuameTia.Pay_TeacherWorkClassSessionRel> TeacherClassSessionRelItems = serStates2.ReadObject(strm) as List<QuameTia.Pay_TeacherWorkClassSessionRel>;

                foreach (QuameTia.Pay_TeacherWork item in TeacherWorkItems)
                {

                    // The ID as sent in the JSON is saved before the insert, because relation rows
                    // refer to teacher-work rows by that value. The insert may replace the ID on
                    // the record.
                    long TeacherWorkId = item.TeacherWork_ID;
                    QuameTia.Pay_TeacherWork oPay_TeacherWork = item;
                    oPay_TeacherWork.TeacherWork_PersonelPremiumDtl_Ref = PersonelPremiumDtl_Ref1;
                    oPay_TeacherWork.TeacherWork_Count_PersonelPremiumDtl_Ref = PersonelPremiumDtl_Ref2;
                    oPay_TeacherWork.TeacherWork_Hour_PersonelPremiumDtl_Ref = PersonelPremiumDtl_Ref3;
                    // Order matters: hours are taken from the total minutes before the next line
                    // replaces the minutes with the remainder. 135 minutes become 2 hours and 15
                    // minutes, whereas swapping the two lines would give 0 hours.
                    oPay_TeacherWork.TeacherWork_Hour = item.TeacherWork_Minute / 60;
                    oPay_TeacherWork.TeacherWork_Minute = item.TeacherWork_Minute % 60;
                    // Passed by ref, so oPay_TeacherWork afterwards carries the stored ID that its
                    // relation rows are pointed at.
                    QuameTia.Pay_TeacherWork.InsertPay_TeacherWork(ref oPay_TeacherWork);

                    // Relation rows are matched on the pre-insert ID, so a relation whose
                    // reference matches no listed teacher-work row is never inserted.
                    foreach (QuameTia.Pay_TeacherWorkClassSessionRel ChildItem in (TeacherClassSessionRelItems.Where(x => (x.TeacherWorkClassSessionRel_TeacherWork_Ref == TeacherWorkId))).ToList())
                    {
                        QuameTia.Pay_TeacherWorkClassSessionRel oPay_TeacherWorkClassSessionRel = ChildItem;
                        // The reference is rewritten from the JSON value to the stored
                        // teacher-work ID before the relation is inserted.
                        oPay_TeacherWorkClassSessionRel.TeacherWorkClassSessionRel_TeacherWork_Ref = oPay_TeacherWork.TeacherWork_ID;
                        QuameTia.Pay_TeacherWorkClassSessionRel.InsertPay_TeacherWorkClassSessionRel(ref oPay_TeacherWorkClassSessionRel);
                    }
                }
                strm.Close();

                // Set only after all inserts finish. An exception at any step leaves the earlier
                // rows stored and shows the error instead.
                TempData["Message"] = "آموزانه ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Index"));
        }

        //
        // GET: /BranchTeacherWork/Premium
        [AuthorizeAttribute(Roles = "Branch")]
        public JsonResult Premium(string PersonelPremium_Date = "")
        {
            // Unlike the other actions this one has no try/catch, so a bad cookie value or date
            // makes the exception leave the action rather than go into TempData.
            long BranchID = 0;

            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie oCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(oCookie["BranchID"]))
                    BranchID = long.Parse(oCookie["BranchID"]);
            }

            // Branch ID 0 is used when no cookie is present.
            int StartDay = QuameTia.Pub_Branch.SelectPub_Branch(BranchID).Branch_PersonelPaymentStartDay;
            // Fetches the type 11 header for the pay period containing the given date. It is the
            // same lookup CreatePersonelPremiumDtl uses, which treats a result with ID 0 as not
            // yet stored.
            QuameTia.Pay_PersonelPremium oPay_PersonelPremium = QuameTia.Pay_PersonelPremium.SelectPay_PersonelPremium(BranchID,
                                                                                                                         QuameTia.GlobalFunctions.GetPersianStartDate(QuameTia.GlobalFunctions.ConvertPersianDate(PersonelPremium_Date), StartDay),
                                                                                                                         11);
            // AllowGet is needed for a JsonResult to answer a GET request.
            return Json(oPay_PersonelPremium, JsonRequestBehavior.AllowGet);
        }

        //
        // GET: /BranchTeacherWork/Sessions
        [AuthorizeAttribute(Roles = "Branch")]
        public PartialViewResult Sessions(string ClassID = "0",
                                          string CustomerID = "0",
                                          string FromDate = "",
                                          string ToDate = "")
        {
            // Returned empty when the class belongs to another branch or any step fails.
            TeacherWorkClassSessionModel model = new TeacherWorkClassSessionModel();

            try
            {
                long BranchID = 0;
                DateTime? filterClassSessions_BeginDate = null;
                DateTime? filterClassSessions_EndDate = null;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie oCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(oCookie["BranchID"]))
                        BranchID = long.Parse(oCookie["BranchID"]);
                }

                // The class must belong to the cookie's branch; otherwise the empty model is
                // returned without reading any sessions.
                if (QuameTia.Classes.SelectClasses(long.Parse(ClassID)).Class_Branch_Ref != BranchID)
                    return PartialView("~/Views/Branch/TeacherWork/Sessions.cshtml", model);

                // An empty date leaves that side of the range open.
                if (!string.IsNullOrEmpty(FromDate))
                    filterClassSessions_BeginDate = QuameTia.GlobalFunctions.ConvertPersianDate(FromDate);

                if (!string.IsNullOrEmpty(ToDate))
                    filterClassSessions_EndDate = QuameTia.GlobalFunctions.ConvertPersianDate(ToDate).AddMilliseconds(-1);

                // Held sessions and sessions already linked to teacher-work rows are read with the
                // same class, teacher and date filters, so the two lists cover the same period.
                model.SessionList = QuameTia.ClassSessions.SelectAllTeacherClassSessionsHeld(long.Parse(ClassID),
                                                                                               long.Parse(CustomerID),
                                                                                               filterClassSessions_BeginDate,
                                                                                               filterClassSessions_EndDate);
                model.TeacherWorkSessionList = QuameTia.Pay_TeacherWorkClassSessionRel.SelectAllPay_TeacherWorkClassSessionsRel(long.Parse(ClassID),
                                                                                                                                 long.Parse(CustomerID),
                                                                                                                                 filterClassSessions_BeginDate,
                                                                                                                                 filterClassSessions_EndDate);
            }
            catch (Exception ex)
            {
                // The partial is still returned below, with whichever lists were filled before the
                // failure.
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/TeacherWork/Sessions.cshtml", model);
        }
    }
}
