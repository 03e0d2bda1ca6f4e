/*
 * Lets a logged-in student browse free exams, put whole exams or single exam sessions into a
 * registration basket, and turn that basket into registrations that go on to payment. Every action
 * decrypts the "SolmedexPortal" cookie to get the customer and branch IDs (and the company ID in
 * New), and uses 0 for any ID that is missing. The data-layer result is then rendered through a
 * view at a fixed path. The usual flow is New, then Exam/Sessions, then BasketRegister, then
 * Basket or BasketDelete, then Register, with basket rows kept in storage between requests.
 * Failures become TempData["Error"] messages shown by the next rendered page, and the actions keep
 * no state of their own.
 */
using BotDetect.Web;
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using static QuameTia.GlobalFunctions;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Every action requires the Student role and reads the cookie again, so the controller itself
    /// carries nothing between requests.
    /// </summary>
    public class StudentFreeExamController : Controller
    {
        [Authorize(Roles = "Student")]
        public ActionResult Index()
        {
            // Created before the try so the view gets an empty list instead of null when the
            // lookup throws.
            List<FreeExamDetails> data = new List<FreeExamDetails>();
            try
            {
                // Both IDs stay 0 when the cookie or a key is absent, and long.Parse throws on
                // non-numeric text, which the catch below turns into an error message.
                long customerID = 0, BranchID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(cookie["Customer_ID"]))
                        customerID = long.Parse(cookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(cookie["Branch_ID"]))
                        BranchID = long.Parse(cookie["Branch_ID"]);
                }
                // Page 1 with a page size of int.MaxValue returns every matching row in a single
                // page, narrowed by the customer and branch arguments.
                data = FreeExamDetails.SelectAllFreeExamDetails(1, int.MaxValue, "", null, null, customerID, null, BranchID, null, null, null, null,null);
            }
            catch (Exception ex)
            {
                // The view is still returned, with whatever data held before the failure, and the
                // message travels in TempData.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Student/FreeExam/Index.cshtml", data);
        }
        [Authorize(Roles = "Student")]
        public PartialViewResult Payment(long ID = 0)
        {
            List<CashPaymentCredit> data = new List<CashPaymentCredit>();
            // ID and Remain are set before the try so the partial always has them, and Remain
            // stays 0 if either lookup fails.
            ViewBag.ID = ID;
            ViewBag.Remain = 0;
            try
            {
                long customerID = 0, BranchID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(cookie["Customer_ID"]))
                        customerID = long.Parse(cookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(cookie["Branch_ID"]))
                        BranchID = long.Parse(cookie["Branch_ID"]);
                }
                // The ID from the route is passed into the credit query together with this
                // customer and branch.
                data = CashPaymentCredit.SelectAllCashPaymentCredit(customerID, BranchID, null, null, null, null, null, null, ID, null, null, null, null, null, null);
                ViewBag.Remain = Edu_FreeExamDtl.fncGetRemainFreeExamDtl(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Student/FreeExam/Payment.cshtml", data);
        }
        [Authorize(Roles = "Student")]
        public ActionResult New()
        {
            List<Por_FreeExamTerm> data = new List<Por_FreeExamTerm>();
            // CanRegister starts true and only the checks below turn it off, so an exception
            // raised before them leaves it true and only the error text is shown.
            ViewBag.CanRegister = true;
            try
            {
                long customerID = 0, BranchID = 0, CompanyID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(cookie["Customer_ID"]))
                        customerID = long.Parse(cookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(cookie["Branch_ID"]))
                        BranchID = long.Parse(cookie["Branch_ID"]);
                    if (!string.IsNullOrEmpty(cookie["Company_ID"]))
                        CompanyID = long.Parse(cookie["Company_ID"]);
                }
                ViewBag.CompanyID = CompanyID;
                data = Por_FreeExamTerm.SelectAllPor_FreeExamTerm(BranchID);
                var settingList = Por_FreeExamSetting.SelectAllPor_FreeExamSetting(BranchID);
                // Only the first setting row of the branch is used, and with no row at all
                // registration is closed (see the else branch).
                if (settingList.Count > 0)
                {
                    var setting = settingList.First();
                    // Registration is open only when BeginDate <= now <= EndDate; e.g. with Begin
                    // 08:00 and End 20:00 a request at 21:00 fails because EndDate < now.
                    if (setting.FreeExamSetting_BeginDate > DateTime.Now || setting.FreeExamSetting_EndDate < DateTime.Now)
                    {
                        TempData["Error"] = "زمان فعال بودن ثبت نام آزمون از " + PersianDate(setting.FreeExamSetting_BeginDate) + " ساعت " + setting.FreeExamSetting_BeginDate.ToString("HH:mm") + " تا " + PersianDate(setting.FreeExamSetting_EndDate) + " ساعت " + setting.FreeExamSetting_EndDate.ToString("HH:mm") + " می باشد.";
                    ViewBag.CanRegister = false;
}
                    // This runs even after the window check has failed, so for a debtor the debt
                    // message replaces the window message in TempData.
                    if (setting.FreeExamSetting_PreventDebtor )
                    {
                        // .Result blocks until the debt task completes, and any positive balance
                        // closes registration.
                        decimal debt = CustomerDebtDemand.SelectCustomerDebtDemand(customerID, BranchID).Result;
                        if (debt > 0)
                        {
                            TempData["Error"] = "شما به علت داشتن بدهی قادر به ثبت نام در آزمون نیستید. لطفا پس از پرداخت بدهی مجدد به این فرم مراجعه فرمایید";
                            ViewBag.CanRegister = false;
                        }
                    }
                }
                else
                {
                    TempData["Error"] = "تنظیمات ثبت نام آزمون یافت نشد";
                    ViewBag.CanRegister = false;
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // The term list is rendered whether or not CanRegister was cleared, so the view must
            // respect that flag.
            return View("~/Views/Student/FreeExam/New.cshtml", data);
        }
        [Authorize(Roles = "Student")]
        public PartialViewResult Exam(long ID = 0)
        {
            List<FreeExams> data = new List<FreeExams>();
            try
            {
                long BranchID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(cookie["Branch_ID"]))
                        BranchID = long.Parse(cookie["Branch_ID"]);
                }
                // The branch from the cookie and the route ID are passed together to select the
                // exams.
                data = FreeExams.SelectAllFreeExams(BranchID, ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Student/FreeExam/Exam.cshtml", data);
        }
        [Authorize(Roles = "Student")]
        public PartialViewResult Sessions(long ID = 0)
        {
            // Created before the try so the partial still gets a non-null model if a lookup
            // throws.
            PortalFreeExamSessionsModel model = new PortalFreeExamSessionsModel();
            try
            {
                // No cookie is read here: the route ID alone selects the exam and its sessions.
                model.Data = FreeExams.SelectFreeExams(ID);
                model.SessionList = Edu_FreeExamSession.SelectAllEdu_FreeExamSession(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Student/FreeExam/Sessions.cshtml", model);
        }
        [Authorize(Roles = "Student")]

        public PartialViewResult Basket()
        {
            List<BasketFreeExam> data = new List<BasketFreeExam>();
            // Count and Salary default to 0 so the partial can render them even when the basket
            // lookup fails.
            ViewBag.Count = 0;
            ViewBag.Salary = 0;
            try
            {
                long customerID = 0, BranchID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(cookie["Customer_ID"]))
                        customerID = long.Parse(cookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(cookie["Branch_ID"]))
                        BranchID = long.Parse(cookie["Branch_ID"]);
                }
                data = BasketFreeExam.Portal_SelectBasketFreeExam(BranchID, customerID);
                ViewBag.Count = data.Count;
                // The total is the sum of FreeExam_Price over the basket rows; e.g. items at 100
                // and 250 give 350, and an empty basket gives 0.
                ViewBag.Salary = data.Sum(x => x.FreeExam_Price);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Student/FreeExam/Basket.cshtml", data);
        }
        [Authorize(Roles = "Student")]
        public RedirectResult BasketRegister(long ID = 0, string RegType = "Exam")
        {
            try
            {
                long customerID = 0, BranchID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(cookie["Customer_ID"]))
                        customerID = long.Parse(cookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(cookie["Branch_ID"]))
                        BranchID = long.Parse(cookie["Branch_ID"]);
                }
                if (RegType == "Session")
                {
                    // Rejects a session this customer is already registered for, before any basket
                    // work is done.
                    if (Edu_FreeExamDtl.ExistsFreeExamDtlSession(ID, customerID,0))
                    {
                        TempData["Error"] = "شما قبلا در این جلسه آزمون ثبت نام نموده اید";
                        return Redirect("/Student/FreeExam/Basket");
                    }
                    bool IsInsert = false;
                    Edu_FreeExamSession session = Edu_FreeExamSession.SelectEdu_FreeExamSession(ID);
                    // A capacity of 0 means unlimited: with capacity 30 and 30 registered the
                    // session is full, but with capacity 0 any count passes.
                    if (session.RegisteredCount >= session.FreeExamSession_Capacity && session.FreeExamSession_Capacity != 0)
                    {
                        TempData["Error"] = "ظرفیت تکمیل شده است";
                        return Redirect("/Student/FreeExam/Basket");
                    }
                    // The price, term and department of a session come from its parent exam.
                    Edu_FreeExam freeExam = Edu_FreeExam.SelectEdu_FreeExam(session.FreeExamSession_FreeExam_Ref);
                    decimal Price = freeExam.FreeExam_Price;
                    // Basket rows are keyed by table name as well as ID, so an exam and a session
                    // with the same numeric ID do not clash.
                    if (!Registrations.IsExistsBasket(null, customerID, ID, "Edu_FreeExamSession", BranchID))
                        IsInsert = Registrations.InsertBasket(null, customerID, ID, freeExam.FreeExam_Term_Ref, freeExam.FreeExam_Department_Ref, BranchID, Price, 0, 0, "Edu_FreeExamSession", false);
                    else
                    {
                        TempData["Error"] = "این جلسه آزمون به سبد ثبت نام افزوده شده است";
                        return Redirect("/Student/FreeExam/Basket");
                    }
                    // If InsertBasket returns false, no message is set and the redirect happens
                    // silently.
                    if (IsInsert)
                        TempData["Message"] = "جلسه آزمون به سبد ثبت نام اضافه شد";
                }
                else
                {
                    // The whole-exam branch follows the same order: already-registered check, then
                    // capacity, then duplicate-basket check, then insert.
                    if (Edu_FreeExamDtl.ExistsFreeExamDtl(ID, customerID,0))
                    {
                        TempData["Error"] = "شما قبلا در این آزمون ثبت نام نموده اید";
                        return Redirect("/Student/FreeExam/Basket");
                    }
                    bool IsInsert = false;
                    FreeExams freeExam = FreeExams.SelectFreeExams(ID);
                    // The same capacity rule applies, with 0 meaning unlimited.
                    if (freeExam.RegisteredCount >= freeExam.FreeExam_Capacity && freeExam.FreeExam_Capacity != 0)
                    {
                        TempData["Error"] = "ظرفیت تکمیل شده است";
                        return Redirect("/Student/FreeExam/Basket");
                    }
                    decimal Price = freeExam.FreeExam_Price;
                    if (!Registrations.IsExistsBasket(null, customerID, ID, "Edu_FreeExam", BranchID))
                        IsInsert = Registrations.InsertBasket(null, customerID, ID, freeExam.FreeExam_Term_Ref, freeExam.FreeExam_Department_Ref, BranchID, Price, 0, 0, "Edu_FreeExam", false);
                    else
                    {
                        TempData["Error"] = "این آزمون به سبد ثبت نام افزوده شده است";
                        return Redirect("/Student/FreeExam/Basket");
                    }
                    if (IsInsert)
                        TempData["Message"] = "آزمون به سبد ثبت نام اضافه شد";
                }

                }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Every path, including errors, lands back on the basket page.
            return Redirect("/Student/FreeExam/Basket");
        }
        [Authorize(Roles = "Student")]
        public RedirectResult BasketDelete(long ID = 0)
        {
            try
            {
                long customerID = 0, BranchID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(cookie["Customer_ID"]))
                        customerID = long.Parse(cookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(cookie["Branch_ID"]))
                        BranchID = long.Parse(cookie["Branch_ID"]);
                }
                // A row is deleted only if it is in the current customer's basket for this branch,
                // so a row ID that belongs to someone else is ignored.
                List<BasketFreeExam> basket = BasketFreeExam.Portal_SelectBasketFreeExam(BranchID, customerID);
                if (basket.Any(x => x.BasketDtl_ID == ID))
                    Por_BasketDtl.DeletePor_BasketDtl(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Student/FreeExam/Basket");
       }
        [Authorize(Roles = "Student")]
        public ActionResult Register()
        {
            string IDList = "";
            // Starting from "" lets capacity messages be appended with + and keeps the ToString
            // call below from failing on null.
            TempData["Error"] = "";
            try
            {
                long customerID = 0, BranchID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(cookie["Customer_ID"]))
                        customerID = long.Parse(cookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(cookie["Branch_ID"]))
                        BranchID = long.Parse(cookie["Branch_ID"]);
                }
                List<BasketFreeExam> basket = BasketFreeExam.Portal_SelectBasketFreeExam(BranchID, customerID);
                if (basket.Count == 0)
                {
                    TempData["Error"] = "آزمونی انتخاب نشده است";
                    return Redirect("/Student/FreeExam/New");
                }
                Pub_Branch branch = Pub_Branch.SelectPub_Branch(BranchID);
                // The window and debt rules from New are checked again here, because this action
                // runs on its own request, and a failure redirects back to New.
                var setting = Por_FreeExamSetting.SelectAllPor_FreeExamSetting(BranchID).FirstOrDefault();
                if (setting == null || setting.FreeExamSetting_BeginDate > DateTime.Now || setting.FreeExamSetting_EndDate < DateTime.Now
                    || (setting.FreeExamSetting_PreventDebtor && CustomerDebtDemand.SelectCustomerDebtDemand(customerID, BranchID).Result > 0))
                    return Redirect("/Student/FreeExam/New");
                foreach (var item in basket)
                {
                    // Both item kinds resolve to the parent exam ID, so capacity and price are
                    // always taken from the exam.
                    long FreeExamID = 0;
                    Edu_FreeExamDtl reg = new Edu_FreeExamDtl();
                    reg.FreeExamDtl_ID = 0;
                    reg.FreeExamDtl_Customer_Ref = customerID;
                    reg.FreeExamDtl_Date = DateTime.Now;
                    reg.FreeExamDtl_Description = "";
                    reg.FreeExamDtl_Referral = 0;
                    reg.FreeExamDtl_Attend = false;
                    reg.FreeExamDtl_Ok = false;
                    reg.FreeExamDtl_User_Ref = null;
                    // Any table name other than "Edu_FreeExam" is treated as a session row.
                    if (item.BasketDtl_TableName == "Edu_FreeExam")
                    {
                        reg.FreeExamDtl_FreeExam_Ref = item.BasketDtl_ItemID;
                        reg.FreeExamDtl_FreeExamSession_Ref = null;
                        FreeExamID = item.BasketDtl_ItemID;
                    }
                    else
                    {
                        Edu_FreeExamSession session = Edu_FreeExamSession.SelectEdu_FreeExamSession(item.BasketDtl_ItemID);
                        reg.FreeExamDtl_FreeExam_Ref = session.FreeExamSession_FreeExam_Ref;
                        reg.FreeExamDtl_FreeExamSession_Ref = item.BasketDtl_ItemID;
                        FreeExamID = session.FreeExamSession_FreeExam_Ref;
                    }

                    FreeExams freeExam = FreeExams.SelectFreeExams(FreeExamID);
                    reg.FreeExamDtl_Salary = freeExam.FreeExam_Price;
                    // A full exam adds one line to the combined error and is skipped, and the loop
                    // goes on with the remaining items.
                    if (freeExam.RegisteredCount >= freeExam.FreeExam_Capacity && freeExam.FreeExam_Capacity != 0)
                        TempData["Error"] = TempData["Error"] + freeExam.FreeExam_Name + ": ظرفیت تکمیل<br />";
                    else
                    {
                        // reg is passed by ref so the insert can write back the new
                        // FreeExamDtl_ID, and a value > 0 is taken as success.
                        Edu_FreeExamDtl.InsertEdu_FreeExamDtl(ref reg);
                        if (reg.FreeExamDtl_ID > 0)
                        {
                            // Marks the basket row as done and logs the registration with the
                            // client IP only after the insert succeeded.
                            Por_BasketDtl.UpdatePor_BasketDtl_OK(item.BasketDtl_ID, true);
                            Edu_FreeExamDtlLog.InsertEdu_FreeExamDtlLog(reg.FreeExamDtl_ID, 0, "ثبت نام", "", customerID, null, "Portal", "Student/FreeExam/New", HttpContext.Request.UserHostAddress);
                        }
                    }
                    // Only priced items go to payment; e.g. registrations 12 (100), 13 (0) and 14
                    // (50) build "12,14,".
                    if (freeExam.FreeExam_Price > 0)
                    IDList += reg.FreeExamDtl_ID + ",";
                }
                // An error string that is still empty is cleared to null so the next page shows no
                // blank error.
                if (string.IsNullOrEmpty(TempData["Error"].ToString()))
                    TempData["Error"] = null;
           }
            catch (Exception ex)
            {
                // An exception sends the student back to New instead of to payment.
                TempData["Error"] = ex.Message;
                return Redirect("/Student/FreeExam/New");
            }
            // The trailing comma is trimmed, so "12,14," becomes
            // "/Student/Payment/12,14?typ=exam".
            return Redirect("/Student/Payment/" + IDList.TrimEnd(',') + "?typ=exam");
        }
    }
}
