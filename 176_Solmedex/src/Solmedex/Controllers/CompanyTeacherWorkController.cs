/*
 * Serves the company-side pages that turn teachers' held class sessions into payroll premium
 * records. The page actions each read the company id from the decrypted "Solmedex" cookie; when
 * the cookie or its CompanyID value is absent the id stays 0. Index, Data and Sessions read
 * teachers, salary rows and sessions for display, and Premium returns an existing premium header
 * as JSON. RegisterAll and Register write through CreatePersonelPremiumDtl, which finds or creates
 * a premium header for the pay period before adding a detail row. Every action except Premium
 * catches exceptions into TempData["Error"] and still returns its view or redirect.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web;
using System.Web.Mvc;

using QuameTia;

namespace Solmedex.Controllers
{
    public class CompanyTeacherWorkController : Controller
    {
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            var result = new List<BranchCustomer>();
            // Defaults are set before the try block so the view still gets usable dates if a
            // lookup below throws.
            ViewBag.BeginDate = DateTime.Now;
            ViewBag.EndDate = DateTime.Now.AddMonths(1).AddDays(-1);
            ViewBag.StartDay = 1;
            ViewBag.LockDate = false;
            try
            {
                var companyId = (long)0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        companyId = long.Parse(cookie["CompanyID"]);
                    }
                }
                var totalCount = 0;
                // A teacher can appear once per branch relation, so rows are grouped by
                // Customer_ID and only the first row of each group is kept, leaving one entry per
                // teacher.
                result = BranchCustomer.SelectAllBranchCustomer(1, int.MaxValue, ref totalCount, companyId, CustomerBranchRel_Kind: "2", OrgLevel_Type: (byte)OrgLevelTypeEnum.Teacher).GroupBy(x => x.Customer_ID).Select(y => y.First()).ToList();
                var branch = Pub_Branch.SelectPub_Branch(Pub_Branch.SelectPub_BranchDefault(companyId).Branch_ID);
                var startDay = branch.Branch_PersonelPaymentStartDay;
                // Compares the current day of month with the branch's payment start day. For
                // example, with a start day of 15 and today being the 3rd, the period began last
                // month, so the date moves back one month.
                var startDate = DateTime.Now.Day < startDay ? DateTime.Now.AddMonths(-1) : DateTime.Now;
                startDate = GlobalFunctions.GetPersianStartDate(startDate, startDay);
                ViewBag.BeginDate = startDate;
                ViewBag.EndDate = GlobalFunctions.GetPersianOneMonthLater(startDate);
                // The "00" format pads the day to two digits, so 5 becomes "05".
                ViewBag.StartDay = startDay.ToString("00");
                ViewBag.LockDate = branch.Branch_PersonelPaymentLocked;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Company/TeacherWork/Index.cshtml", result);
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult Data(string CustomerID = "0", string DepartmentID = "0", string TermID = "0", string FromDate = "", string ToDate = "")
        {
            var result = new List<TeacherClassSessionsSalary>();
            ViewBag.CustomerID = CustomerID;
            ViewBag.TermID = TermID;
            ViewBag.FromDate = FromDate;
            ViewBag.ToDate = ToDate;
            // If anything below throws, the view keeps this default of 30 instead of the company's
            // configured percent.
            ViewBag.TeacherPaymentPercent = 30;
            try
            {
                var companyId = (long)0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        companyId = long.Parse(cookie["CompanyID"]);
                    }
                }
                long? departmentId = null;
                long? termId = null;
                DateTime? fromDate = null;
                DateTime? toDate = null;
                // A "0" value means no filter, and the id stays null. CustomerID gets no such
                // check and is parsed as-is.
                if (DepartmentID != "0")
                {
                    departmentId = long.Parse(DepartmentID);
                }
                if (TermID != "0")
                {
                    termId = long.Parse(TermID);
                }
                if (!string.IsNullOrEmpty(FromDate))
                {
                    fromDate = GlobalFunctions.ConvertPersianDate(FromDate);
                }
                if (!string.IsNullOrEmpty(ToDate))
                {
                    // The converted end date is moved one millisecond earlier, so the upper bound
                    // stops just before that instant.
                    toDate = GlobalFunctions.ConvertPersianDate(ToDate).AddMilliseconds(-1);
                }
                result = TeacherClassSessionsSalary.SelectAllTeacherClassSessionsSalary(companyId, long.Parse(CustomerID), null, departmentId, termId, fromDate, toDate);
                ViewBag.TeacherPaymentPercent = Pub_Company.SelectPub_Company(companyId).Company_TeacherPaymentPercent;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/TeacherWork/Data.cshtml", result);
        }

        /// <summary>
        /// Finds the premium header for the branch, the pay period that contains the given date,
        /// and the given type code, and creates that header when none exists. It then inserts one
        /// detail row for the customer and returns the new detail id. The name is used only when
        /// the header is created; an existing header keeps its own name.
        /// </summary>
        private long CreatePersonelPremiumDtl(
            long companyId,
            long branchId,
            int PremiumType_TypeCode,
            string PersonelPremium_Name,
            long PersonelPremiumDtl_Customer_Ref,
            DateTime PersonelPremiumDtl_Date,
            int Hour,
            int Minute,
            decimal TotalPrice)
        {
            var startDay = Pub_Branch.SelectPub_Branch(branchId).Branch_PersonelPaymentStartDay;
            // Maps the detail date to the start of its pay period, so every date in the same
            // period resolves to the same header.
            var startDate = GlobalFunctions.GetPersianStartDate(PersonelPremiumDtl_Date, startDay);
            var personelPremium = Pay_PersonelPremium.SelectPay_PersonelPremium(branchId, startDate, PremiumType_TypeCode);
            // An id of 0 from the lookup means no header exists yet for this branch, period and
            // type.
            if (personelPremium.PersonelPremium_ID == 0)
            {
                personelPremium.PersonelPremium_Branch_Ref = branchId;
                personelPremium.PersonelPremium_Date = startDate;
                personelPremium.PersonelPremium_Name = PersonelPremium_Name;
                // The premium type id is looked up per company from the type code, so the same
                // code resolves to that company's own type record.
                personelPremium.PersonelPremium_PremiumType_Ref = Pay_PremiumType.SelectPay_PremiumType(PremiumType_TypeCode: PremiumType_TypeCode, PremiumType_Company_Ref: companyId).PremiumType_ID;
                personelPremium.PersonelPremium_Type = (byte)PersonelPremiumType.Systematic;
                // The header is passed by ref, so the id used for the detail below is read from
                // this same object after the insert.
                Pay_PersonelPremium.InsertPay_PersonelPremium(ref personelPremium);
            }
            var personelPremiumDtl = new QuameTia.PersonelPremiumDetails();
            // Detail rows created here carry no time range or day count; only hours, minutes and
            // price vary.
            personelPremiumDtl.PersonelPremiumDtl_BeginTime = "00:00";
            personelPremiumDtl.PersonelPremiumDtl_EndTime = "00:00";
            personelPremiumDtl.PersonelPremiumDtl_Customer_Ref = PersonelPremiumDtl_Customer_Ref;
            personelPremiumDtl.PersonelPremiumDtl_Day = 0;
            personelPremiumDtl.PersonelPremiumDtl_Hour = Hour;
            personelPremiumDtl.PersonelPremiumDtl_Minute = Minute;
            personelPremiumDtl.PersonelPremiumDtl_Price = TotalPrice;
            personelPremiumDtl.PersonelPremiumDtl_FromDate = PersonelPremiumDtl_Date;
            personelPremiumDtl.PersonelPremiumDtl_ToDate = PersonelPremiumDtl_Date;
            personelPremiumDtl.PersonelPremiumDtl_PersonelPremium_Ref = personelPremium.PersonelPremium_ID;
            QuameTia.PersonelPremiumDetails.InsertPay_PersonelPremiumDtl(ref personelPremiumDtl);
            // The id is read from the detail object after the ref insert, and callers store it as
            // the foreign key on teacher-work rows.
            return personelPremiumDtl.PersonelPremiumDtl_ID;
        }

        /// <summary>
        /// Batch registration for all teachers of the company's default branch, limited to the
        /// given session date range. Each teacher with at least one session in the range gets three
        /// empty detail rows, and CalculateTeacherWork then fills in the work for them.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult RegisterAll(string ClassSessions_BeginDate = "", string ClassSessions_EndDate = "", string Class_Term_Ref = "0", string Class_Department_Ref = "0", string PersonelPremium_Name = "", string PersonelPremiumDtl_Date = "", string returnUrl = "")
        {
            // Initialised to an empty string so the loop can append one line per teacher, and the
            // emptiness check after the loop can tell whether any teacher was registered.
            TempData["Message"] = "";
            try
            {
                var companyId = (long)0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        companyId = long.Parse(cookie["CompanyID"]);
                    }
                }
                long? class_Department_Ref = null;
                long? class_Term_Ref = null;
                DateTime? classSessions_BeginDate = null;
                DateTime? classSessions_EndDate = null;
                if (Class_Department_Ref != "0")
                {
                    class_Department_Ref = long.Parse(Class_Department_Ref);
                }
                if (Class_Term_Ref != "0")
                {
                    class_Term_Ref = long.Parse(Class_Term_Ref);
                }
                if (!string.IsNullOrEmpty(ClassSessions_BeginDate))
                {
                    classSessions_BeginDate = GlobalFunctions.ConvertPersianDate(ClassSessions_BeginDate);
                }
                if (!string.IsNullOrEmpty(ClassSessions_EndDate))
                {
                    classSessions_EndDate = GlobalFunctions.ConvertPersianDate(ClassSessions_EndDate).AddMilliseconds(-1);
                }
                var personelPremiumDtl_Date = GlobalFunctions.ConvertPersianDate(PersonelPremiumDtl_Date);
                var branchId = Pub_Branch.SelectPub_BranchDefault(companyId).Branch_ID;
                var totalCount = 0;
                // Unlike Index, this query passes the default branch id, so only teachers related
                // to that branch are processed.
                foreach (var customer in BranchCustomer.SelectAllBranchCustomer(1, int.MaxValue, ref totalCount, companyId, branchId, CustomerBranchRel_Kind: "2", OrgLevel_Type: (byte)OrgLevelTypeEnum.Teacher).GroupBy(x => x.Customer_ID).Select(y => y.First()))
                {
                    // The session count filters only by company, teacher and date range; the
                    // department and term filters are applied later, inside CalculateTeacherWork.
                    var count = ClassSessionsReport.SelectAllClassSessionsReportCount(
                        Branch_Company_Ref: companyId,
                        Class_Branch_Ref: null,
                        Class_Term_Ref: null,
                        Class_Department_Ref: null,
                        Class_Teacher_Ref: customer.Customer_ID,
                        ClassSessions_DateFrom: classSessions_BeginDate,
                        ClassSessions_DateTo: classSessions_EndDate);
                    // Teachers with no sessions in the range get no premium rows.
                    if (count > 0)
                    {
                        // The three type codes 11, 29 and 30 each get their own header and detail,
                        // and all three are created with zero hours, minutes and price. The
                        // returned ids are handed to CalculateTeacherWork.
                        var workPersonelPremiumDtlId = CreatePersonelPremiumDtl(companyId, branchId, 11, PersonelPremium_Name, customer.Customer_ID, personelPremiumDtl_Date, 0, 0, 0);
                        var countPersonelPremiumDtlId = CreatePersonelPremiumDtl(companyId, branchId, 29, PersonelPremium_Name, customer.Customer_ID, personelPremiumDtl_Date, 0, 0, 0);
                        var hourPersonelPremiumDtlId = CreatePersonelPremiumDtl(companyId, branchId, 30, PersonelPremium_Name, customer.Customer_ID, personelPremiumDtl_Date, 0, 0, 0);
                        Pay_TeacherWork.CalculateTeacherWork(workPersonelPremiumDtlId, countPersonelPremiumDtlId, hourPersonelPremiumDtlId, companyId, customer.Customer_ID, null, class_Department_Ref, class_Term_Ref, classSessions_BeginDate, classSessions_EndDate);
                        TempData["Message"] += customer.Customer_FName + " " + customer.Customer_LName + ": اطلاعات ثبت شد.\n";
                    }
                }
                // With no teacher registered the message is cleared to null, so the page shows no
                // empty success notice.
                if (string.IsNullOrEmpty(TempData["Message"].ToString()))
                {
                    TempData["Message"] = null;
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Only a local returnUrl is followed; any other value redirects to the teacher-work
            // page.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/TeacherWork");
        }

        /// <summary>
        /// Registers one teacher's work from two JSON arrays posted by the page. Three detail rows
        /// are created first: the price total, the session count and the summed time. Each work row
        /// is then inserted with links to those rows, and its session relations are attached to it.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string TeacherWorkList = "[]", string TeacherWorkClassSessionRelList = "[]", string TotalPrice = "0", string PersonelPremiumDtl_Customer_Ref = "0", string PersonelPremium_Name = "", string PersonelPremiumDtl_Date = "", string returnUrl = "")
        {
            try
            {
                var companyId = (long)0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        companyId = long.Parse(cookie["CompanyID"]);
                    }
                }
                var personelPremiumDtl_Date = GlobalFunctions.ConvertPersianDate(PersonelPremiumDtl_Date);
                var persianDate = new System.Globalization.PersianCalendar();
                // Builds a period label from the Persian month name and year of the detail date.
                // It prefixes the count and hour header names, while the price detail uses the
                // posted name.
                var personelPremium_Name = GlobalFunctions.PersianMonth(persianDate.GetMonth(personelPremiumDtl_Date)) + " " + persianDate.GetYear(personelPremiumDtl_Date);
                var branchId = Pub_Branch.SelectPub_BranchDefault(companyId).Branch_ID;

                var workPersonelPremiumDtlId = CreatePersonelPremiumDtl(companyId, branchId, 11, PersonelPremium_Name, long.Parse(PersonelPremiumDtl_Customer_Ref), personelPremiumDtl_Date, 0, 0, decimal.Parse(TotalPrice));

                var stream = new MemoryStream(Encoding.UTF8.GetBytes(TeacherWorkList));
                // DataContractJsonSerializer parses the posted array; the default "[]" yields an
                // empty list.
                var TeacherWorkEntityList = new DataContractJsonSerializer(typeof(List<Pay_TeacherWork>)).ReadObject(stream) as List<Pay_TeacherWork>;

                var totalSessionCount = 0;
                var totalMinute = 0;
                foreach (var x in TeacherWorkEntityList)
                {
                    // Both sums must be computed before the count and hour details are created,
                    // because those rows store the totals.
                    totalSessionCount = totalSessionCount + x.TeacherWork_SessionCount;
                    totalMinute = totalMinute + x.TeacherWork_Minute;
                }

                // The session total is stored in the price field of the count detail, with hours
                // and minutes left at zero.
                var countPersonelPremiumDtlId = CreatePersonelPremiumDtl(companyId, branchId, 29, "تعداد جلسات " + personelPremium_Name, long.Parse(PersonelPremiumDtl_Customer_Ref), personelPremiumDtl_Date, 0, 0, totalSessionCount);
                // Minutes are split into hours and remainder; for example, 250 minutes are stored
                // as 4 hours and 10 minutes.
                var hourPersonelPremiumDtlId = CreatePersonelPremiumDtl(companyId, branchId, 30, "ساعات جلسات " + personelPremium_Name, long.Parse(PersonelPremiumDtl_Customer_Ref), personelPremiumDtl_Date, totalMinute / 60, totalMinute % 60, 0);

                var stream2 = new MemoryStream(Encoding.UTF8.GetBytes(TeacherWorkClassSessionRelList));
                var TeacherWorkClassSessionRelEntityList = new DataContractJsonSerializer(typeof(List<Pay_TeacherWorkClassSessionRel>)).ReadObject(stream2) as List<Pay_TeacherWorkClassSessionRel>;

                foreach (var entity in TeacherWorkEntityList)
                {
                    // The posted TeacherWork_ID is a client-side key that links the relation rows
                    // to this work row. It is captured before the insert, which may replace the id
                    // on the object.
                    var teacherWorkId = entity.TeacherWork_ID;
                    var teacherWork = entity;
                    teacherWork.TeacherWork_PersonelPremiumDtl_Ref = workPersonelPremiumDtlId;
                    teacherWork.TeacherWork_Count_PersonelPremiumDtl_Ref = countPersonelPremiumDtlId;
                    teacherWork.TeacherWork_Hour_PersonelPremiumDtl_Ref = hourPersonelPremiumDtlId;
                    // Same split per row: 95 minutes become 1 hour and 35 minutes. Hour must be
                    // computed before Minute is overwritten.
                    teacherWork.TeacherWork_Hour = teacherWork.TeacherWork_Minute / 60;
                    teacherWork.TeacherWork_Minute = teacherWork.TeacherWork_Minute % 60;
                    Pay_TeacherWork.InsertPay_TeacherWork(ref teacherWork);
                    // Relations are matched on the posted key, then re-pointed to the id the
                    // insert assigned.
                    var TeacherWorkClassSessionRelEntityListForTeacherWork = TeacherWorkClassSessionRelEntityList.Where(x => x.TeacherWorkClassSessionRel_TeacherWork_Ref == teacherWorkId).ToList();
                    foreach (var TeacherWorkClassSessionRelEntity in TeacherWorkClassSessionRelEntityListForTeacherWork)
                    {
                        var teacherWorkClassSessionRel = TeacherWorkClassSessionRelEntity;
                        teacherWorkClassSessionRel.TeacherWorkClassSessionRel_TeacherWork_Ref = teacherWork.TeacherWork_ID;
                        Pay_TeacherWorkClassSessionRel.InsertPay_TeacherWorkClassSessionRel(ref teacherWorkClassSessionRel);
                    }
                }
                stream2.Close();

                TempData["Message"] = "آموزانه ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/TeacherWork");
        }

        /// <summary>
        /// Returns, as JSON over GET, the header with type code 11 for the pay period that contains
        /// the given Persian date. There is no try block here, so a failed parse or lookup surfaces
        /// as an error response.
        /// </summary>
        [Authorize(Roles = "Company")]
        public JsonResult Premium(string PersonelPremium_Date = "")
        {
            var companyId = (long)0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                {
                    companyId = long.Parse(cookie["CompanyID"]);
                }
            }
            var branchId = Pub_Branch.SelectPub_BranchDefault(companyId).Branch_ID;
            var startDay = Pub_Branch.SelectPub_Branch(branchId).Branch_PersonelPaymentStartDay;
            var personelPremium = Pay_PersonelPremium.SelectPay_PersonelPremium(branchId, GlobalFunctions.GetPersianStartDate(GlobalFunctions.ConvertPersianDate(PersonelPremium_Date), startDay), 11);
            return Json(personelPremium, JsonRequestBehavior.AllowGet);
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult Sessions(string ClassID = "0", string CustomerID = "0", string FromDate = "", string ToDate = "")
        {
            // The model starts empty, so on error the partial view renders with whatever lists
            // were set before the exception.
            var result = new TeacherWorkClassSessionModel();
            try
            {
                DateTime? fromDate = null;
                DateTime? toDate = null;
                if (!string.IsNullOrEmpty(FromDate))
                {
                    fromDate = GlobalFunctions.ConvertPersianDate(FromDate);
                }
                if (!string.IsNullOrEmpty(ToDate))
                {
                    toDate = GlobalFunctions.ConvertPersianDate(ToDate).AddMilliseconds(-1);
                }
                // Held sessions and existing teacher-work session links are loaded for the same
                // class, teacher and range, so the view can compare them. ClassID and CustomerID
                // are parsed without a "0" check.
                result.SessionList = ClassSessions.SelectAllTeacherClassSessionsHeld(long.Parse(ClassID), long.Parse(CustomerID), fromDate, toDate);
                result.TeacherWorkSessionList = Pay_TeacherWorkClassSessionRel.SelectAllPay_TeacherWorkClassSessionsRel(long.Parse(ClassID), long.Parse(CustomerID), fromDate, toDate);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/TeacherWork/Sessions.cshtml", result);
        }
    }
}
