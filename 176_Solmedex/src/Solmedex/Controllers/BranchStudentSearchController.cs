/*
 * Serves a student lookup page for branch users. Index renders the main page with the matching
 * student customers and the branch's reports. Each other action returns one partial view:
 * registrations, payments, attendance, scores, waiting list, purchased items, phones, invoices,
 * credits or the financial summary. Actions that need the branch, company or user read it from the
 * encrypted "Solmedex" cookie, and each value defaults to 0 when absent. Every action catches any
 * exception, stores its message in TempData["Error"] and still renders its view with whatever
 * model it holds at that point.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data.OleDb;

using ZarinPal;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;

using BigBlueButtonApi;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Every action carries Authorize(Roles = "Branch"), so only users in that role reach it, and
    /// every ID parameter defaults to 0 when not supplied.
    /// </summary>
    public class BranchStudentSearchController : Controller
    {
        // جستجوی دانشجو شعبه
        [Authorize(Roles = "Branch")]
        public ActionResult Index(long ID = 0)
        {
            // The model is created before the try block, so the view always receives a model
            // object even when a query throws.
            BranchSearchModel objectBranchSearch = new BranchSearchModel();
            // Set outside the try block so the view still gets the requested ID when a later step
            // fails.
            ViewBag.StudentID = ID;
            try
            {
                // Both stay 0 and are passed as filters as-is when the cookie is missing or a
                // value in it is empty.
                long BranchID = 0, CompanyID = 0;

                // کاربر در حال مدیریت شعبه
                if (Request.Cookies["Solmedex"] != null)
                {
                    // A non-numeric cookie value makes long.Parse throw below, which the catch
                    // turns into an error message before any list is loaded.
                    HttpCookie _Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(_Cookie["CompanyID"])) CompanyID = long.Parse(_Cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(_Cookie["BranchID"])) BranchID = long.Parse(_Cookie["BranchID"]);
                }

                // The requested ID, the cookie's branch and the Student customer type, cast to
                // byte, together select the customers for the page.
                objectBranchSearch.CustomerList = BranchCustomer.SelectBranchCustomer(ID, BranchID, (byte)CustomerType.Student);
                // Runs only after the customer query succeeds, because both share one try block.
                objectBranchSearch.ReportList = Pub_Report.SelectAllPub_Report(CompanyID, BranchID, null, Report_ForBranch: true);
            }
            catch (Exception ex)
            {
                // Only the message is kept, and execution falls through to render the view with
                // whatever the model holds.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Student/Search/Index.cshtml", objectBranchSearch);
        }

        // نمایش ثبت نام های دانشجو در شعبه
        [Authorize(Roles = "Branch")]
        public PartialViewResult Registrations(long ID = 0)
        {
            List<Registration> RegistrationList = new List<Registration>();
            // Starts at 0 so the view has a value when there are no registrations or the query
            // fails.
            ViewBag.RegistrationID = 0;
            ViewBag.CustomerID = ID;
            try
            {
                long BranchID = 0, UserID = 0;

                // کاربر در حال مدیریت شعبه
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie _Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(_Cookie["BranchID"])) BranchID = long.Parse(_Cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(_Cookie["UserID"])) UserID = long.Parse(_Cookie["UserID"]);
                }

                // Page 1 with a page size of int.MaxValue fetches every matching row at once,
                // filtered by user, student, Registration_Ok true and the class's branch.
                RegistrationList = Registration.SelectAllRegistration(1, int.MaxValue,
                    User_ID: UserID, Registration_Student_Ref: ID, Registration_Ok: true, Class_Branch_Ref: BranchID);

                // The first returned registration becomes the default selection, so the choice
                // follows the query's ordering; for example, IDs 15 then 9 give 15, and an empty
                // list gives 0.
                ViewBag.RegistrationID = RegistrationList.Count > 0 ? RegistrationList.First().Registration_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/Student/Search/Registrations.cshtml", RegistrationList);
        }

        // نمایش فهرست پرداخت های دانشجو
        [Authorize(Roles = "Branch")]
        public PartialViewResult Payment(long ID = 0)
        {
            List<CashPaymentCredit> CashPaymentCreditList = new List<CashPaymentCredit>();

            try
            {
                // The ID received here is passed as Payment_Registration_Ref, so callers must send
                // a registration ID, not a customer ID.
                CashPaymentCreditList = CashPaymentCredit.SelectAllCashPaymentCredit(Payment_Registration_Ref: ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/Student/Search/Payment.cshtml", CashPaymentCreditList);
        }

        // نمایش حضور و غیاب دانشجو
        [Authorize(Roles = "Branch")]
        public PartialViewResult Attendance(long ID = 0)
        {
            List<Attendance> AttendanceList = new List<Attendance>();

            try
            {
                // Two queries in sequence: the registration is loaded first to get its class, then
                // attendance for that class is filtered by the same registration. If the first
                // lookup fails, the error is caught and the list stays empty.
                AttendanceList = QuameTia.Attendance.SelectAllAttendance(Edu_Registration.SelectEdu_Registration(ID).Registration_Class_Ref, Attendance_Registration_Ref: ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/Student/Search/Attendance.cshtml", AttendanceList);
        }

        // نمایش نمرات دانشجو
        [Authorize(Roles = "Branch")]
        public PartialViewResult Score(string ExamID = "0", string RegistrationID = "0")
        {
            List<Scores> ScoreList = new List<Scores>();

            // The raw strings are echoed into ViewBag before any parsing, so the view gets them
            // even when parsing fails.
            ViewBag.ExamID = ExamID;
            ViewBag.RegistrationID = RegistrationID;

            try
            {
                // A null or empty ID skips the query and leaves the list empty. A non-numeric ID
                // makes long.Parse throw into the catch. The defaults "0" and "0" still run the
                // query with zeros.
                if (!string.IsNullOrEmpty(ExamID) && !string.IsNullOrEmpty(RegistrationID))
                    ScoreList = QuameTia.Scores.SelectAllScores(
                        Score_Exam_Ref: long.Parse(ExamID), Score_Registration_Ref: long.Parse(RegistrationID), ExamScore_ShowTranscript: true);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/Student/Search/Score.cshtml", ScoreList);
        }

        // نمایش لیست انتظار دانشجو
        [Authorize(Roles = "Branch")]
        public PartialViewResult Waiting(long ID = 0)
        {
            List<WaitingList> WaitingLis = new List<WaitingList>();
            try
            {
                long BranchID = 0;

                // کاربر در حال مدیریت شعبه
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie _Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(_Cookie["BranchID"])) BranchID = long.Parse(_Cookie["BranchID"]);
                }

                // Unlike the waiting-list query in Info, no WaitingList_Canceled filter is passed
                // here, so canceled entries are not excluded by this call.
                WaitingLis = WaitingList.SelectAllWaitingList(1, int.MaxValue,
                    "", WaitingList_Student_Ref: ID, WaitingList_Branch_Ref: BranchID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/Student/Search/Waiting.cshtml", WaitingLis);
        }
        
        // نمایش اقلام مالی خریداری شده دانشجو در شعبه
        [Authorize(Roles = "Branch")]
        public PartialViewResult Stuff(long ID = 0)
        {
            RegistrationInvoiceModel objectRegistrationInvoice = new RegistrationInvoiceModel();
            try
            {
                // ViewBag.DocumentID is overwritten on each pass, so it ends holding the last
                // document's ID. For example, documents 4 then 7 leave 7, with the details of both
                // concatenated into one list. With no documents it is never set.
                foreach (var DocumentList in Str_Document.SelectStr_DocumentRegistration(ID))
                {
                    ViewBag.DocumentID = DocumentList.Document_ID;
                    objectRegistrationInvoice.DocumentDetailsList = objectRegistrationInvoice
                        .DocumentDetailsList.Concat(DocumentDetails.SelectAllDocumentDetails(DocumentList.Document_ID)).ToList();
                }

                // Orders follow the same pattern: details accumulate across all orders, and
                // ViewBag.OrderID keeps only the last order's ID.
                foreach (var Order in Str_Order.SelectStr_OrderRegistration(ID))
                {
                    ViewBag.OrderID = Order.Order_ID;
                    objectRegistrationInvoice.OrderDetailsList = objectRegistrationInvoice
                        .OrderDetailsList.Concat(OrderDetails.SelectAllOrderDetails(Order.Order_ID)).ToList();
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/Student/Search/Stuff.cshtml", objectRegistrationInvoice);
        }

        // نمایش شماره های تلفن دانشجو
        [Authorize(Roles = "Branch")]
        public PartialViewResult Phone(long ID = 0)
        {
            List<CustomerPhone> CustomerPhoneList = new List<CustomerPhone>();
            try
            {
                // ID is used directly as the customer whose phone numbers are listed, with no
                // branch filter.
                CustomerPhoneList = CustomerPhone.SelectAllCustomerPhone(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/Student/Search/Phone.cshtml", CustomerPhoneList);
        }

        // نمایش فاکتور های فروش دانشجویان در شعبه
        [Authorize(Roles = "Branch")]
        public PartialViewResult Invoice(long ID = 0)
        {
            List<Documents> DocumentsList = new List<QuameTia.Documents>();

            try
            {
                long BranchID = 0;

                // کاربر در حال مدیریت شعبه
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie _Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(_Cookie["BranchID"])) BranchID = long.Parse(_Cookie["BranchID"]);
                }

                // Loads all Document_Ok documents of kind 3 for this customer in the cookie's
                // branch, in one page of unlimited size.
                DocumentsList = Documents.SelectAllDocuments(1, int.MaxValue, BranchID, Document_Ok: true,
                     Document_Customer_Ref: ID, Document_DocumentKind_Ref: 3);
                // The loop variable shares the type's name. Each document costs one extra query,
                // whose final price and remaining amount are copied onto the listed item.
                foreach (var Documents in DocumentsList)
                {
                    var Documents2 = Documents.SelectDocumentPrices(Documents.Document_ID);
                    Documents.Document_FinalPrice = Documents2.Document_FinalPrice;
                    Documents.Document_Remain = Documents2.Document_Remain;
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/Student/Search/Invoice.cshtml", DocumentsList);
        }

        // نمایش فهرست وام های دریافتی دانشجو
        [Authorize(Roles = "Branch")]
        public PartialViewResult Credit(long ID = 0)
        {
            List<Credits> CreditsList = new List<Credits>();

            try
            {
                long BranchID = 0;

                // کاربر در حال مدیریت شعبه
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie _Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(_Cookie["BranchID"])) BranchID = long.Parse(_Cookie["BranchID"]);
                }

                // Credits are filtered by both the cookie's branch and the customer, fetched in
                // one unlimited page.
                CreditsList = Credits.SelectAllCredits(1, int.MaxValue, Credit_Branch_Ref: BranchID, Credit_Customer_Ref: ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/Student/Search/Credit.cshtml", CreditsList);
        }

        // اطلاعات مالی شعبه
        [Authorize(Roles = "Branch")]
        public PartialViewResult Info(long ID = 0)
        {
            // The defaults are the char '0', not the string "0", and they stay in place for any
            // value not reached before an exception. ViewBag.CreditTransfer has no default here,
            // so it is set only when its assignment runs.
            ViewBag.Registration = '0';
            ViewBag.CanceledRegistration = '0';
            ViewBag.CancelWage = '0';
            ViewBag.FreeExam = '0';
            ViewBag.SaleInvoice = '0';
            ViewBag.PurchaseInvoice = '0';
            ViewBag.Paid = '0';
            ViewBag.Return = '0';
            ViewBag.Credit = '0';
            ViewBag.Total = '0';
            ViewBag.WaitingList = '0';

            try
            {
                long BranchID = 0;

                // کاربر در حال مدیریت شعبه
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie _Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(_Cookie["BranchID"])) BranchID = long.Parse(_Cookie["BranchID"]);
                }

                // One query returns all the customer's totals for this branch. "N0" formats them
                // with group separators and no decimals in the current culture; for example,
                // 1234567 becomes "1,234,567" under en-US.
                CustomerDebtDemand CustomerDebtDemand = CustomerDebtDemand.SelectCustomerDebtDemand(ID, BranchID);

                ViewBag.Registration = CustomerDebtDemand.Registration.ToString("N0");
                ViewBag.CanceledRegistration = CustomerDebtDemand.CancelRegistration.ToString("N0");
                ViewBag.CancelWage = CustomerDebtDemand.CancelWage.ToString("N0");
                ViewBag.FreeExam = CustomerDebtDemand.FreeExam.ToString("N0");
                ViewBag.SaleInvoice = CustomerDebtDemand.Sale.ToString("N0");
                ViewBag.PurchaseInvoice = CustomerDebtDemand.Purchase.ToString("N0");
                ViewBag.Paid = CustomerDebtDemand.Paid.ToString("N0");
                ViewBag.Return = CustomerDebtDemand.Return.ToString("N0");
                ViewBag.Credit = CustomerDebtDemand.Credit.ToString("N0");
                // These two totals go through GlobalFunctions.GetStringMoney rather than "N0", so
                // their format is whatever that helper produces.
                ViewBag.CreditTransfer = GlobalFunctions.GetStringMoney(CustomerDebtDemand.CreditTransfer);
                ViewBag.Total = GlobalFunctions.GetStringMoney(CustomerDebtDemand.Result);

                // Only non-canceled waiting-list entries are summed. For example, final salaries
                // of 500000 and 250000 give "750,000", and an empty list sums to 0, giving "0".
                var _WaitingList = WaitingList.SelectAllWaitingList(1, int.MaxValue,
                    "", WaitingList_Student_Ref: ID, WaitingList_Canceled: false, WaitingList_Branch_Ref: BranchID);

                ViewBag.WaitingList = _WaitingList.Sum(x => x.WaitingList_FinalSalary).ToString("N0");
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }


            // No model is passed, so the view reads everything from ViewBag.
            return PartialView("~/Views/Branch/Student/Search/Info.cshtml");
        }

    }
}
