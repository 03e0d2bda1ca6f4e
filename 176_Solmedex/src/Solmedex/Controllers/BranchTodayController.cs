/*
 * An MVC controller for users in the Branch role that builds a daily dashboard. Index returns the
 * full page with phone types and SMS fields, and each other action returns a partial view listing
 * one kind of item for a given date: paid or received cheques, payment dues, class sessions,
 * session attendees, or student and teacher birthdays. Each action reads the encrypted "Solmedex"
 * cookie to get a company or branch ID, converts its Persian date string, and passes both to a
 * static query on a model class. Any exception is caught and its message put in TempData["Error"],
 * so the view still renders with the list built so far.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class BranchTodayController : Controller
    {


        #region [- Index -]
        /// <summary> پیش فرض صفحه
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            var model = new SmsModel();
            try
            {
                // CompanyID stays 0 when the cookie is missing or its CompanyID value is empty. A
                // non-numeric value makes long.Parse throw, which the catch below turns into a
                // TempData error.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var c = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(c["CompanyID"]))
                        CompanyID = long.Parse(c["CompanyID"]);
                }

                model.PhoneTypeList = Pub_PhoneType.SelectAllPub_PhoneType(CompanyID, true);
                model.FieldList = Sms_Field.SelectAllSms_Field(6);
            }
            catch (Exception ex)
            {
                // The model keeps whatever was assigned before the failure. For example, if the
                // phone type query succeeds but the field query throws, PhoneTypeList is filled
                // and FieldList keeps the value SmsModel's constructor gave it.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Today/Index.cshtml", model);
        }
        #endregion
        #region [- PaidCheque -]
        /// <summary> چک پرداخت 
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult PaidCheque(string Date = "")
        {
            var chequeList = new List<CashDocument>();
            try
            {
                // Same cookie lookup as in Index, but keyed on BranchID. A missing cookie or an
                // empty value leaves 0, and that 0 is passed on to the query.
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var c = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(c["BranchID"]))
                        BranchID = long.Parse(c["BranchID"]);
                }

                // ReceivedCheque calls this same query with 1 instead of 0 as the second argument;
                // that argument is the only difference between the two actions. How the default
                // empty Date is handled is left to ConvertPersianDate.
                chequeList = CashDocument.SelectTodayCheques
                    (BranchID, 0, GlobalFunctions.ConvertPersianDate(Date));
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // If anything above threw, chequeList is still the empty list created at the start, so
            // the partial view gets an empty list rather than null.
            return PartialView("~/Views/Branch/Today/PaidCheque.cshtml", chequeList);
        }
        #endregion
        #region [- ReceivedCheque -]
        /// <summary> چک دریافتی
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult ReceivedCheque(string Date = "")
        {
            var chequeList = new List<CashDocument>();
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var c = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(c["BranchID"]))
                        BranchID = long.Parse(c["BranchID"]);
                }

                // Same query as PaidCheque, selected by passing 1 as the second argument.
                chequeList = CashDocument.SelectTodayCheques
                    (BranchID, 1, GlobalFunctions.ConvertPersianDate(Date));
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Today/ReceivedCheque.cshtml", chequeList);
        }
        #endregion
        #region [- PaymentDue -]
        /// <summary> تنخواه
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult PaymentDue(string Date = "")
        {
            var list = new List<QuameTia.PaymentDue>();
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var c = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(c["BranchID"]))
                        BranchID = long.Parse(c["BranchID"]);
                }

                // Unlike the cheque queries, this one takes only the branch and the converted
                // date.
                list = QuameTia.PaymentDue.SelectTodayPaymentDue
                    (BranchID, GlobalFunctions.ConvertPersianDate(Date));
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Today/PaymentDue.cshtml", list);
        }
        #endregion


        #region [- Sessions -]
        /// <summary> کلاسها و نشستهای امروز
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Sessions(string Date = "", string Status = "")
        {
            var sessions = new List<ClassSessionsReport>();
            // The raw Date and Status are set in ViewBag before the try, so the partial view
            // receives the requested filters even when parsing or the query fails.
            ViewBag.Date = Date;
            ViewBag.Status = Status;

            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var c = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(c["BranchID"]))
                        BranchID = long.Parse(c["BranchID"]);
                }

                // "All" maps to null, which is passed to the query in place of a status. Any other
                // value must parse as a byte (0–255). The default empty Status is not "All", so
                // byte.Parse("") throws a FormatException, the catch records it, and the view gets
                // an empty list.
                byte? _Status = null;
                if (Status != "All")
                    _Status = byte.Parse(Status);
                
                sessions = ClassSessionsReport.SelectTodayClassSessions
                    (BranchID, GlobalFunctions.ConvertPersianDate(Date), _Status);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Today/Session.cshtml", sessions);
        }
        #endregion
        #region [- StudentSession -]
        /// <summary> شرکت کنندگان در جلسات امروز
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult StudentSession(string Date = "", string Status = "0")
        {
            var studentSessions = new List<ClassSessionStudents>();
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var c = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(c["BranchID"]))
                        BranchID = long.Parse(c["BranchID"]);
                }

                // Status defaults to "0", so a request without it still parses. There is no "All"
                // case here as there is in Sessions, so a value of "All" throws and produces an
                // empty list with a TempData error.
                studentSessions = ClassSessionStudents.SelectTodayStudents
                    (BranchID, GlobalFunctions.ConvertPersianDate(Date), byte.Parse(Status));
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Today/StudentSession.cshtml", studentSessions);
        }
        #endregion


        #region [- Student -]
        /// <summary> تولد دانش آموزان
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Student(string Date = "")
        {
            var students = new List<BranchCustomer>();
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var c = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(c["BranchID"]))
                        BranchID = long.Parse(c["BranchID"]);
                }

                // The second argument picks the group from the same birthday query: 1 here for
                // students, 2 in Teacher for teachers.
                students = BranchCustomer.SelectTodayBranchCustomerBirthday
                    (BranchID, 1, GlobalFunctions.ConvertPersianDate(Date));
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Today/Student.cshtml", students);
        }
        #endregion
        #region [- Teacher -]
        /// <summary> تولد معلمان
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Teacher(string Date = "")
        {
            var teachers = new List<BranchCustomer>();
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var c = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(c["BranchID"]))
                        BranchID = long.Parse(c["BranchID"]);
                }

                // Identical to Student except for the group value 2 and the view it renders.
                teachers = BranchCustomer.SelectTodayBranchCustomerBirthday
                    (BranchID, 2, GlobalFunctions.ConvertPersianDate(Date));
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Today/Teacher.cshtml", teachers);
        }
        #endregion
    }
}
