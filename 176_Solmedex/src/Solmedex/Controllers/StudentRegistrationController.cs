/*
 * Runs the student portal's class registration flow: it lists a student's registrations and their
 * invoices, shows open terms and classes, keeps a registration basket, turns the basket into
 * registrations with discounts and stuff sale documents, and deletes registrations. Every action
 * takes the customer, branch and, where needed, company IDs from the decrypted "SolmedexPortal"
 * cookie, and a missing cookie or empty value leaves the ID at 0. Branch rules come from the first
 * Por_RegSetting row of the branch. Each action catches its failures and puts the message in
 * TempData["Error"], then still returns its view or redirect. The usual order is New, then Class,
 * BasketRegister and Basket, then Register, which redirects to payment.
 */
using QuameTia;
using RaltaNia;
using Stimulsoft.Report;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Web.Mvc;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    public class StudentRegistrationController : Controller
    {
        [Authorize(Roles = "Student")]
        public ActionResult Index()
        {
            return View("~/Views/Student/Registration/Index.cshtml");
        }

        /// <summary>
        /// Returns the student's registrations, filtered by term and department. A value of "0"
        /// means no filter and becomes null. The filters are copied to ViewBag before the try, so
        /// the view gets them even when parsing fails. A non-numeric value makes long.Parse throw,
        /// and the view then gets an empty list with the message in TempData.
        /// </summary>
        [Authorize(Roles = "Student")]
        public PartialViewResult Data(string TermID = "0",string DepartmentID = "0")
        {
            List<RegistrationStudent> ItemList = new List<RegistrationStudent>();
            ViewBag.DepartmentID = DepartmentID;
            ViewBag.TermID = TermID;

            try
            {
                long CustomerID = 0;
                long BranchID = 0;

                // Each cookie value is parsed only when it is non-empty. An absent key keeps 0,
                // and a present but non-numeric value throws into the catch.
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var decryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(decryptedCookie["Customer_ID"])) CustomerID = long.Parse(decryptedCookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(decryptedCookie["Branch_ID"])) BranchID = long.Parse(decryptedCookie["Branch_ID"]);
                }
                long? _TermID=null;
                long? _DepartmentID = null;
                if (TermID != "0") _TermID = long.Parse(TermID);
                // Comparing a null long? gives false, so this only clears a parsed value at or
                // below zero. For example "-5" becomes null and "7" stays 7.
                if (_TermID <= 0) _TermID = null;
                if (DepartmentID != "0") _DepartmentID = long.Parse(DepartmentID);
                ItemList = RegistrationStudent.Portal_SelectAllStudentRegistration(CustomerID, BranchID, _DepartmentID, _TermID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Student/Registration/Data.cshtml", ItemList);
        }

        /// <summary>
        /// Returns the cookie's customer ID, or 0 when the cookie or its Customer_ID value is
        /// missing. Info, Stuff and Delete compare a registration's owner against this value.
        /// </summary>
        private long GetCookieCustomerID()
        {
            long CustomerID = 0;
            if (Request.Cookies["SolmedexPortal"] != null)
            {
                var decryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                if (!string.IsNullOrEmpty(decryptedCookie["Customer_ID"])) CustomerID = long.Parse(decryptedCookie["Customer_ID"]);
            }
            return CustomerID;
        }

        /// <summary>
        /// Shows one registration, but only if it belongs to the cookie's customer. The owner check
        /// runs before loading, so another student's ID throws UnauthorizedAccessException. The
        /// catch turns that into a TempData error, and the view gets the empty RegistrationStudent
        /// made above.
        /// </summary>
        [Authorize(Roles = "Student")]
        public PartialViewResult Info(long ID = 0)
        {
            RegistrationStudent data = new RegistrationStudent();

            try {
                if (Edu_Registration.SelectEdu_Registration(ID).Registration_Student_Ref != GetCookieCustomerID())
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                data = RegistrationStudent.Portal_SelectStudentRegistration(ID);
            }
            catch(Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Student/Registration/Info.cshtml",data);
        }

        /// <summary>
        /// Builds the invoice for a registration by joining the details of every sale document and
        /// every order linked to it into one model. ViewBag.DocumentID and ViewBag.OrderID start at
        /// 0 and end as the ID of the last document and last order read. With two documents, both
        /// sets of details are listed, but only the second ID reaches the view.
        /// </summary>
        [Authorize(Roles = "Student")]
        public PartialViewResult Stuff(long ID = 0)
        {
            RegistrationInvoiceModel invoice = new RegistrationInvoiceModel();

            ViewBag.DocumentID = 0;
            ViewBag.OrderID = 0;

            try
            {
                // This is the same ownership check as in Info and it runs before any detail is
                // loaded, so a foreign ID yields an empty invoice.
                if (Edu_Registration.SelectEdu_Registration(ID).Registration_Student_Ref != GetCookieCustomerID())
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                foreach (var item in Str_Document.SelectStr_DocumentRegistration(ID))
                {
                    ViewBag.DocumentID = item.Document_ID;
                    invoice.DocumentDetailsList = invoice.DocumentDetailsList.Concat(DocumentDetails.SelectAllDocumentDetails(item.Document_ID)).ToList();
                    
                }
                foreach (var item in Str_Order.SelectStr_OrderRegistration(ID))
                {
                    ViewBag.OrderID = item.Order_ID;
                    invoice.OrderDetailsList = invoice.OrderDetailsList.Concat(OrderDetails.SelectAllOrderDetails(item.Order_ID)).ToList();

                }

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Student/Registration/Stuff.cshtml", invoice);
        }

        /// <summary>
        /// Shows the terms offered by the branch and decides whether the form may register.
        /// ViewBag.CanRegister starts true and is cleared when no settings exist, when now is
        /// outside the registration window, or when the debtor rule is on and the customer's debt
        /// is above zero. The tax ViewBag values stay 0 unless the matching setting flag is on, and
        /// then they take the branch's tax values.
        /// </summary>
        [Authorize(Roles = "Student")]
        public ActionResult New()
        {
            List<Por_RegistrationTerm> ItemList = new List<Por_RegistrationTerm>();
            
            ViewBag.CanRegister = true;
            ViewBag.TaxRegistration = 0;
            ViewBag.ForceTaxRegistration = 0;
            ViewBag.TaxStuff = 0;

            try
            {

                long CustomerID = 0;
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var decryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if(!string.IsNullOrEmpty(decryptedCookie["Customer_ID"])) CustomerID = long.Parse(decryptedCookie["Customer_ID"]);
                    if(!string.IsNullOrEmpty(decryptedCookie["Branch_ID"])) BranchID = long.Parse(decryptedCookie["Branch_ID"]);
                    if (!string.IsNullOrEmpty(decryptedCookie["Company_ID"])) CompanyID = long.Parse(decryptedCookie["Company_ID"]);
                }

                ViewBag.CompanyID = CompanyID;
                ItemList = Por_RegistrationTerm.SelectAllPor_RegistrationTerm(BranchID);

                var RegSettingList = Por_RegSetting.SelectAllPor_RegSetting(BranchID);
                if (RegSettingList.Count > 0)
                {
                    // Only the first settings row is used; any other rows for the branch have no
                    // effect here.
                    var RegSetting = RegSettingList.First();

                    // Both ends of the window count as open, so a time equal to the begin or end
                    // time still passes. The message shows both ends as a PersianDate plus an
                    // HH:mm time.
                    if(RegSetting.RegSetting_BeginDate>DateTime.Now || RegSetting.RegSetting_EndDate < DateTime.Now)
                    {
                        TempData["Error"] = "زمان فعال بودن ثبت نام از " + RegSetting.RegSetting_BeginDate.PersianDate() + " ساعت " + RegSetting.RegSetting_BeginDate.ToString("HH:mm") + " تا " + RegSetting.RegSetting_EndDate.PersianDate() + " ساعت " + RegSetting.RegSetting_EndDate.ToString("HH:mm") + " می باشد.";
                        ViewBag.CanRegister = false;
                    }
                    // This test runs after the window test, so when both fail the debt message
                    // overwrites the window message in TempData. Because && short-circuits, the
                    // debt query runs only when the rule is on.
                    if (RegSetting.RegSetting_PreventDebtorRegister && CustomerDebtDemand.SelectCustomerDebtDemand(CustomerID, BranchID).Result > 0)
                    {
                        TempData["Error"] = "شما به علت داشتن بدهی قادر به ثبت نام نیستید. لطفا پس از پرداخت بدهی مجدد به این فرم مراجعه فرمایید";
                        ViewBag.CanRegister = false;
                    }

                    Pub_Branch branch = Pub_Branch.SelectPub_Branch(BranchID);

                    if (RegSetting.RegSetting_TaxRegistration) ViewBag.TaxRegistration = branch.Branch_Tax;
                    if (RegSetting.RegSetting_ForceTaxRegistration) ViewBag.ForceTaxRegistration = branch.Branch_ForceTax;
                    if (RegSetting.RegSetting_TaxStuff) ViewBag.TaxStuff = branch.Branch_Tax;
                }
                else
                {
                    TempData["Error"] = "تنظیمات ثبت نام یافت نشد";
                    ViewBag.CanRegister = false;
                }


            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Student/Registration/New.cshtml", ItemList);
        }

        /// <summary>
        /// Lists the classes the student may pick for a department, term, course group and course.
        /// Unlike in Data, "0" is not turned into null here: each value is parsed and passed as 0.
        /// With prerequisite checking on, the student-specific query is used and also receives
        /// CheckPassStatus. Otherwise the general portal query asks for page 1 with int.MaxValue
        /// rows, so all matches come back in one page.
        /// </summary>
        [Authorize(Roles = "Student")]
        public PartialViewResult Class(string DepartmentID = "0", string TermID = "0", string CourseGroupID = "0", string CourseID = "0")
        {
            List<Classes> ItemList = new List<Classes>();
            ViewBag.ClassID = 0;

            try
            {
                long CustomerID = 0;
                long BranchID = 0;
                long CompanyID = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var decryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(decryptedCookie["Customer_ID"])) CustomerID = long.Parse(decryptedCookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(decryptedCookie["Branch_ID"])) BranchID = long.Parse(decryptedCookie["Branch_ID"]);
                    if (!string.IsNullOrEmpty(decryptedCookie["Company_ID"])) CompanyID = long.Parse(decryptedCookie["Company_ID"]);
                }

                // Both flags default to false, so a branch without settings takes the general
                // query.
                bool CheckCoursePrerequisite=false;
                bool CheckPassStatus=false;

                var RegSettingList = Por_RegSetting.SelectAllPor_RegSetting(BranchID);
                if (RegSettingList.Count > 0)
                {
                    CheckCoursePrerequisite = RegSettingList.First().RegSetting_CheckCoursePrerequisite;
                    CheckPassStatus = RegSettingList.First().RegSetting_CheckPassStatus;
                }

                if(CheckCoursePrerequisite)
                {
                    ItemList = Classes.SelectAllClassesForStudent(CustomerID, CompanyID, BranchID, long.Parse(DepartmentID), long.Parse(TermID), long.Parse(CourseID), long.Parse(CourseGroupID), CheckPassStatus);
                }
                else
                {
                    ItemList = Classes.Portal_SelectAllClasses(1, int.MaxValue, long.Parse(DepartmentID), long.Parse(TermID), null,
                        long.Parse(CourseID), long.Parse(CourseGroupID), BranchID, null, null, true, null, false, false);
                }

                // The first listed class is preselected, or 0 when the list is empty.
                ViewBag.ClassID = ItemList.Count>0? ItemList.First().Class_ID:0;

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Student/Registration/Class.cshtml", ItemList);
        }


        /// <summary>
        /// Loads the customer's basket classes for the branch and appends each class's stuff links,
        /// in class order. ViewBag.HideStuff takes RegSetting_ForcedBuyStuff and stays false
        /// without settings. ViewBag.Count is the number of basket classes.
        /// </summary>
        [Authorize(Roles = "Student")]
        public PartialViewResult Basket()
        {
            StudentRegistrationBasketModel basket = new StudentRegistrationBasketModel();
            ViewBag.Count = 0;
            ViewBag.HideStuff = false;

            try
            {
                long CustomerID = 0;
                long BranchID = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var decryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(decryptedCookie["Customer_ID"])) CustomerID = long.Parse(decryptedCookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(decryptedCookie["Branch_ID"])) BranchID = long.Parse(decryptedCookie["Branch_ID"]);
                }

                basket.ClassList = BasketClasses.Portal_SelectBasketClasses(BranchID, CustomerID);

                foreach (var item in basket.ClassList)
                {
                    basket.StuffList = basket.StuffList.Concat(Edu_ClassStuffRel.SelectAllEdu_ClassStuffRel(item.Class_ID)).ToList();
                }

                var RegSettingList = Por_RegSetting.SelectAllPor_RegSetting(BranchID);
                if (RegSettingList.Count > 0)
                    ViewBag.HideStuff = RegSettingList.First().RegSetting_ForcedBuyStuff;

                ViewBag.Count = basket.ClassList.Count;




            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Student/Registration/Basket.cshtml", basket);
        }

        /// <summary>
        /// Adds one class to the basket after a chain of checks. The first check that fails sets
        /// TempData["Error"] and redirects to Basket; only when all pass is the price worked out
        /// and InsertBasket called. The checks run in this order: window and debt, sex match,
        /// placement course, capacity, prerequisites, one registration per term, existing
        /// registration, existing basket row. The placement step sets GoodCourse, which can skip
        /// the prerequisite step, so it must stay before that step.
        /// </summary>
        [Authorize(Roles = "Student")]
        public RedirectResult BasketRegister(string ClassID="0", string SessionCount="0")
        {
            try
            {
                long CustomerID = 0;
                long BranchID = 0;
                long CompanyID = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var decryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(decryptedCookie["Customer_ID"])) CustomerID = long.Parse(decryptedCookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(decryptedCookie["Branch_ID"])) BranchID = long.Parse(decryptedCookie["Branch_ID"]);
                    if (!string.IsNullOrEmpty(decryptedCookie["Company_ID"])) CompanyID = long.Parse(decryptedCookie["Company_ID"]);
                }

                bool GoodCourse = false;

                // The customer and the class are read once here and reused by every check below.
                Pub_Customer customer = Pub_Customer.SelectPub_Customer(string.Empty, null, CustomerID, null);
                Classes cls = Classes.SelectClasses(long.Parse(ClassID));
                Por_RegSetting setting = Por_RegSetting.SelectAllPor_RegSetting(BranchID).FirstOrDefault();

                if (setting.RegSetting_BeginDate > DateTime.Now || setting.RegSetting_EndDate < DateTime.Now
                    || (setting.RegSetting_PreventDebtorRegister && CustomerDebtDemand.SelectCustomerDebtDemand(CustomerID, BranchID).Result > 0))
                    return Redirect("/Student/Registration/New");   // New says why


                // && binds tighter than ||, so only the pairs 1/2 and 2/1 are rejected. Equal
                // values, or any value other than 1 or 2 on either side, pass.
                if (customer.Customer_Sex==1 && cls.Class_Sex==2 || customer.Customer_Sex == 2 && cls.Class_Sex == 1)
                {
                    TempData["Error"] = "مغایرت در جنسیت";
                    return Redirect("/Student/Registration/Basket");
                }

                // Reads the customer's CourseStudent rows in the class's department. When there
                // are none, GoodCourse stays false and the placement rule below is not applied.
                var PreTests=CourseStudent.SelectAllCourseStudent(CompanyID, BranchID, CustomerID, cls.Class_Department_Ref);


                if (PreTests.Count > 0) 
                {
                    // GoodCourse becomes true when any row names the class's course, and the loop
                    // stops at the first match.
                    foreach (var item in PreTests)
                    {
                        if (item.CourseStudentRel_Course_Ref == cls.Class_Course_Ref)
                        {
                            GoodCourse = true;
                            break;
                        }
                    }


                    // A student with placement rows but no counted registration in this department
                    // and branch may only take a course named in those rows. Once the student has
                    // such a registration, any course passes this step.
                    if(Registration.SelectAllRegistrationCount(null, null, true, false, false, CustomerID, null,null, cls.Class_Department_Ref, null, null, null, cls.Class_Branch_Ref) == 0 && !GoodCourse)
                    {
                        TempData["Error"] = "ثبت نام در دوره ای غیر از دوره مشخص شده در ارزیابی.";
                        return Redirect("/Student/Registration/Basket");
                    }
                }

                // The class counts as full when the registered count reaches capacity. For
                // example, 20 registered with a capacity of 20 is rejected.
                if(cls.RegisteredStudentsCount >= cls.Class_Capacity)
                {
                    TempData["Error"] = "ظرفیت کلاس تکمیل شده است و ثبت نام جدید قابل انجام نیست.";
                    return Redirect("/Student/Registration/Basket");
                }

                // GoodCourse also exempts the class from prerequisites. Otherwise
                // CheckRegistrationPrerequisites decides, checking pass status as configured, and
                // it is called only when the setting is on and GoodCourse is false.
                if (setting.RegSetting_CheckCoursePrerequisite && !GoodCourse && !Edu_Registration.CheckRegistrationPrerequisites(
                                        customer.Customer_ID, cls.Class_Course_Ref, setting.RegSetting_CheckPassStatus))
                {
                    TempData["Error"] = "پیش نیازهای دوره گذرانده نشده است.";
                    return Redirect("/Student/Registration/Basket");
                }

                // When one registration per term is required, two things block the class: a saved
                // registration in the class's term at this branch, and an "Edu_Registration"
                // basket row for that term. So a second class of the same term cannot sit in the
                // basket either.
                if (setting.RegSetting_CheckOneRegister)
                {
                    if (Registration.SelectAllRegistrationCount(null, null, null, null, null,
                        CustomerID, cls.Class_Term_Ref, null, null, null, null, null, BranchID) > 0)
                    {
                        TempData["Error"] = "در این ترم قبلاً ثبت نام کرده اید.";
                        return Redirect("/Student/Registration/Basket");
                    }


                    if (BasketItem.Portal_SelectAllBasketItems(BranchID, false, null, CustomerID)
                        .Count(x => x.BasketDtl_TableName == "Edu_Registration" && x.Term_ID == cls.Class_Term_Ref) > 0)
                    {
                        TempData["Error"] = "در این ترم قبلاً ثبت نام کرده اید.";
                        return Redirect("/Student/Registration/Basket");
                    }
                }


                // These two checks run whatever the settings are: the same class can be neither
                // registered twice nor added to the basket twice.
                if (Edu_Registration.ExistsRegistration(long.Parse(ClassID), customer.Customer_ID))
                {
                    TempData["Error"] = "ثبت نام قبلاً انجام شده است.";
                    return Redirect("/Student/Registration/Basket");
                }

                if (Registrations.IsExistsBasket(null,CustomerID, long.Parse(ClassID), "Edu_Registration",BranchID))
                {
                    TempData["Error"] = "این کلاس به سبد ثبت نام افزوده شده است.";
                    return Redirect("/Student/Registration/Basket");
                }

                // The price fields start at 0 and stay 0 when Class_SalaryType matches no case
                // below, so such a class is added at zero price.
                decimal _Salary = 0;
                decimal _SessionSalary = 0;
                int _SessionCount = 0;


                // The price depends on the salary type. Types 0 and 1 take Class_Salary with no
                // sessions. Type 2 charges one session. Type 3 multiplies the class's session
                // salary by its session count, e.g. 50 × 12 = 600. Type 4 uses the SessionCount
                // the student posted, e.g. "3" at 50 gives 150.
                switch (cls.Class_SalaryType)
                {
                    case 0:
                        _SessionSalary = 0;
                        _SessionCount = 0;
                        _Salary = cls.Class_Salary;
                        break;
                    case 1:
                        _SessionSalary = 0;
                        _SessionCount = 0;
                        _Salary = cls.Class_Salary;
                        break;
                    case 2:
                        _SessionCount = 1;
                        _SessionSalary = cls.Class_SessionSalary;
                        _Salary = cls.Class_SessionSalary;
                        break;
                    case 3:
                        _SessionSalary = cls.Class_SessionSalary;
                        _SessionCount = cls.Class_SessionCount;
                        _Salary = _SessionSalary * _SessionCount;
                        break;
                    case 4:
                        _SessionSalary = cls.Class_SessionSalary;
                        // int.Parse throws on non-numeric input, which ends in the catch. A count
                        // of 0 or less is rejected below.
                        _SessionCount = int.Parse(SessionCount);
                        if (_SessionCount <= 0)
                        {
                            TempData["Error"] = "تعداد جلسات نامعتبر است";
                            return Redirect("/Student/Registration/Basket");
                        }
                        _Salary = _SessionSalary * _SessionCount;
                        break;
                }

                // The "Edu_Registration" table name matches what the one-per-term check and
                // IsExistsBasket look for, so later calls see rows added here. The success message
                // is set only when InsertBasket returns true.
                if (Registrations.InsertBasket(null, CustomerID, long.Parse(ClassID), cls.Class_Term_Ref,
                    cls.Class_Department_Ref, BranchID, _Salary, _SessionSalary, _SessionCount, "Edu_Registration", false))
                {
                    TempData["Message"] = "کلاس به سبد ثبت نام اضافه شد";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Student/Registration/Basket");
        }

        /// <summary>
        /// Deletes a basket row only if it appears among the caller's basket classes for the cookie
        /// branch. Any other ID throws UnauthorizedAccessException and nothing is deleted.
        /// </summary>
        [Authorize(Roles = "Student")]
        public RedirectResult BasketDelete(long ID = 0)
        {
            try
            {
                long CustomerID = 0;
                long BranchID = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var decryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(decryptedCookie["Customer_ID"])) CustomerID = long.Parse(decryptedCookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(decryptedCookie["Branch_ID"])) BranchID = long.Parse(decryptedCookie["Branch_ID"]);
                }

                if (!BasketClasses.Portal_SelectBasketClasses(BranchID, CustomerID).Any(x => x.BasketDtl_ID == ID))
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                Por_BasketDtl.DeletePor_BasketDtl(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Student/Registration/Basket");
        }

        /// <summary>
        /// Turns every basket class into a registration and redirects to payment. StuffList holds
        /// comma-separated Edu_ClassStuffRel IDs chosen by the student, and each piece must parse
        /// as a long or the request falls to the catch and returns to New. For each class it
        /// inserts the registration, marks the basket row done, adds discounts, writes a sale
        /// document for the chosen stuff, and collects the registration IDs that still cost
        /// something.
        /// </summary>
        [Authorize(Roles = "Student")]
        public ActionResult Register(string StuffList="")
        {
            // Collects payable registration IDs as "12,15,"; the trailing comma is trimmed at the
            // final redirect.
            string pays = "";
            try
            {
                long CustomerID = 0;
                long BranchID = 0;
                long CompanyID = 0;

                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var decryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(decryptedCookie["Customer_ID"])) CustomerID = long.Parse(decryptedCookie["Customer_ID"]);
                    if (!string.IsNullOrEmpty(decryptedCookie["Branch_ID"])) BranchID = long.Parse(decryptedCookie["Branch_ID"]);
                    if (!string.IsNullOrEmpty(decryptedCookie["Company_ID"])) CompanyID = long.Parse(decryptedCookie["Company_ID"]);
                }

                var BasketClass = BasketClasses.Portal_SelectBasketClasses(BranchID, CustomerID);

                // An empty basket goes back to New with a message before any setting is read.
                if (BasketClass.Count == 0)
                {
                    TempData["Error"] = "کلاسی انتخاب نشده است";
                    return Redirect("/Student/Registration/New");
                }

                Pub_Branch branch = Pub_Branch.SelectPub_Branch(BranchID);
                Por_RegSetting setting = Por_RegSetting.SelectAllPor_RegSetting(BranchID).FirstOrDefault();
                Str_Storage stStorage = Str_Storage.SelectBranch_DefaultStorage(BranchID);

                // Repeats BasketRegister's window and debt test, so a basket filled earlier is not
                // registered once the window has closed or the customer is in debt.
                if (setting.RegSetting_BeginDate > DateTime.Now || setting.RegSetting_EndDate < DateTime.Now
                    || (setting.RegSetting_PreventDebtorRegister && CustomerDebtDemand.SelectCustomerDebtDemand(CustomerID, BranchID).Result > 0))
                    return Redirect("/Student/Registration/New");   // New says why

                // This year is used for the stuff documents, their numbering and the stock counts.
                long YearID = Payment.GetCurrentYear(CompanyID);

                List<Edu_ClassStuffRel> stuffList = new List<Edu_ClassStuffRel>();

                if (!string.IsNullOrEmpty(StuffList))
                {
                    foreach (string item in StuffList.Split(','))
                    {
                        stuffList.Add(Edu_ClassStuffRel.SelectEdu_ClassStuffRel(long.Parse(item)));
                    }
                }

                foreach (var item in BasketClass)
                {
                    Edu_Course cs = Edu_Course.SelectEdu_Course(item.Class_Course_Ref);
                    // cs supplies the unit and the course name for the SMS. cls supplies the ID
                    // for discounts, the department, the term and the online flag.
                    Classes cls = Classes.SelectClasses(item.Class_ID);

                    Edu_Registration reg = new Edu_Registration();
                    reg.Registration_ID = 0;
                    reg.Registration_Class_Ref = item.Class_ID;
                    reg.Registration_Student_Ref = CustomerID;
                    reg.Registration_IsCompany = false;
                    reg.Registration_OrgSalary = 0;
                    reg.Registration_Suspended = false;
                    reg.Registration_RegDate = DateTime.Now.Date;
                    // The tax fields copy the branch values only when their setting flags are on,
                    // and are 0 otherwise. Prices are copied from the basket row, so they keep
                    // what BasketRegister worked out.
                    reg.Registration_Tax = setting.RegSetting_TaxRegistration ? branch.Branch_Tax : 0;
                    reg.Registration_ForceTax = setting.RegSetting_ForceTaxRegistration ? branch.Branch_ForceTax : 0;
                    reg.Registration_Description = "";
                    reg.Registration_Salary = item.BasketDtl_Salary;
                    reg.Registration_SessionSalary = item.BasketDtl_SessionSalary;
                    reg.Registration_SessionCount = item.BasketDtl_SessionCount;
                    reg.Registration_User_Ref = null;
                    reg.Registration_Unit = cs.Course_Unit;
                    reg.Registration_CancelDesc = "";
                    reg.Registration_Canceled = false;
                    reg.Registration_Ok = setting.RegSetting_StudentOK;
                    reg.Registration_FromWeb = true;
                    // reg is passed by ref, so the new ID comes back in reg.Registration_ID. The
                    // discounts, the stuff document, the price lookup and the payment list below
                    // all use that ID.
                    Edu_Registration.InsertEdu_Registration(ref reg);

                    // The basket row is marked OK only when the insert yields a positive ID.
                    if (reg.Registration_ID > 0)
                    {
                        Por_BasketDtl.UpdatePor_BasketDtl_OK(item.BasketDtl_ID, true);
                    }

                    // Customer discounts valid now are applied only when enabled, ordered by
                    // DiscountType_Type; class discounts below always apply. A percent discount is
                    // salary × amount / 100, e.g. 1000 at 15 gives 150, and other types use the
                    // amount as is. Every discount is computed from the full Registration_Salary.
                    if (setting.RegSetting_ActiveStdDiscount)
                    {
                        foreach (var itemDiscount in CustomerDiscount.SelectAllCustomerDiscount(CustomerID, BranchID, null, true, DateTime.Now).OrderBy(x => x.DiscountType_Type).ToList())
                        {
                            decimal discss = Convert.ToDecimal(itemDiscount.CustomerDiscountRel_Amount);
                            if (itemDiscount.DiscountType_Type == (byte)Structures.DiscountType.Percent)
                                discss = ((reg.Registration_Salary * Convert.ToDecimal(itemDiscount.CustomerDiscountRel_Amount)) / 100);
                            Edu_RegistrationDiscount RegDiscount = new Edu_RegistrationDiscount();
                            RegDiscount.RegistrationDiscount_Registration_Ref = reg.Registration_ID;
                            RegDiscount.RegistrationDiscount_DiscountType_Ref = itemDiscount.CustomerDiscountRel_DiscountType_Ref;
                            RegDiscount.RegistrationDiscount_Value = discss;
                            RegDiscount.RegistrationDiscount_Desc = "";
                            Edu_RegistrationDiscount.InsertEdu_RegistrationDiscount(ref RegDiscount);
                        }

                    }


                    foreach (var itemDiscount in ClassDiscount.SelectAllClassDiscount(cls.Class_ID, null, true))
                    {
                        decimal discss = Convert.ToDecimal(itemDiscount.ClassDiscountRel_Amount);
                        if (itemDiscount.DiscountType_Type == (byte)Structures.DiscountType.Percent)
                            discss = ((reg.Registration_Salary * Convert.ToDecimal(itemDiscount.ClassDiscountRel_Amount)) / 100);
                        Edu_RegistrationDiscount RegDiscount = new Edu_RegistrationDiscount();
                        RegDiscount.RegistrationDiscount_Registration_Ref = reg.Registration_ID;
                        RegDiscount.RegistrationDiscount_DiscountType_Ref = itemDiscount.ClassDiscountRel_DiscountType_Ref;
                        RegDiscount.RegistrationDiscount_Value = discss;
                        RegDiscount.RegistrationDiscount_Desc = "";
                        Edu_RegistrationDiscount.InsertEdu_RegistrationDiscount(ref RegDiscount);
                    }

                    // Keeps only the chosen stuff links for this class; when there are none, no
                    // document is written.
                    var ClassStuffRelList = stuffList.Where(x => x.ClassStuffRel_Class_Ref == cls.Class_ID).ToList();
                    if (ClassStuffRelList.Count >0)
                    {
                        Str_Document doc = new Str_Document();
                        doc.Document_Branch_Ref = BranchID;
                        doc.Document_Year_Ref = YearID;
                        doc.Document_Customer_Ref = CustomerID;
                        doc.Document_User_Ref = null;
                        doc.Document_Storage_Ref = stStorage.Storage_ID;
                        doc.Document_Registration_Ref = reg.Registration_ID;
                        doc.Document_Department_Ref = cls.Class_Department_Ref;
                        doc.Document_Term_Ref = cls.Class_Term_Ref;
                        doc.Document_Archive = true;
                        doc.Document_DocumentKind_Ref = (long)DocumentKind.Sale;
                        doc.Document_Cancel = false;
                        doc.Document_Date = DateTime.Now;
                        doc.Document_Description = "";
                        doc.Document_Discount = 0;
                        doc.Document_Fare = 0;
                        doc.Document_Prepayment = 0;
                        doc.Document_PercDiscount = 0;
                        doc.Document_ReceiveType =(byte)Structures.ReceiveType.DirectAccount;
                        doc.Document_ReceiveStatus = (byte)Structures.ReceiveStatus.NoReceive;
                        doc.Document_TrackingCode = "";
                        doc.Document_Ok = setting.RegSetting_StudentOK;
                        doc.Document_FromWeb = true;
                        // The number is the highest one for the year, sale kind and branch plus
                        // one, e.g. a maximum of 41 gives 42.
                        doc.Document_Number = Str_Document.SelectStr_DocumentMaxNumber(doc.Document_Year_Ref, doc.Document_DocumentKind_Ref, doc.Document_Branch_Ref, null) + 1;
                        Str_Document.InsertStr_Document(ref doc);

                        foreach(var ClassStuff in ClassStuffRelList)
                        {

                            // Session-type links sell one unit per registered session, e.g. 8
                            // sessions gives a count of 8; other types sell 1.
                            int count = 1;
                            if (ClassStuff.ClassStuffRel_Type == (byte)Structures.ClassStuffRelType.Session) count = reg.Registration_SessionCount;

                            Str_Stuff stuff = Str_Stuff.SelectStr_Stuff(ClassStuff.ClassStuffRel_Stuff_Ref);

                            // Stuff without stock checking is always added. Stuff that checks
                            // stock is added only when the default storage holds at least count,
                            // and otherwise that line is left out while the document stays.
                            if (!stuff.Stuff_CheckStock || Str_Stuff.fncGetStuffCount(stuff.Stuff_ID, stStorage.Storage_ID, YearID) >= count)
                            {
                                Str_DocumentDtl docdtl = new Str_DocumentDtl();
                                docdtl.DocumentDtl_Document_Ref = doc.Document_ID;
                                docdtl.DocumentDtl_Stuff_Ref = ClassStuff.ClassStuffRel_Stuff_Ref;
                                docdtl.DocumentDtl_Storage_Ref = stStorage.Storage_ID;
                                docdtl.DocumentDtl_AddedTax = setting.RegSetting_TaxStuff ? branch.Branch_Tax : 0;
                                docdtl.DocumentDtl_Count = count;
                                // A link price of 0 falls back to the stuff's sale amount.
                                docdtl.DocumentDtl_UnitPrice = ClassStuff.ClassStuffRel_Price == 0 ? ClassStuff.Stuff_SaleAmount : ClassStuff.ClassStuffRel_Price;
                                docdtl.DocumentDtl_Description = "";
                                docdtl.DocumentDtl_Discount = 0;
                                Str_DocumentDtl.InsertStr_DocumentDtl(ref docdtl,YearID);
                            }
                        }

                    }


                    // Only registrations whose final salary is above zero go to payment; a fully
                    // discounted one is registered but not sent to pay.
                    if (RegistrationPrices.SelectRegistrationPrices(reg.Registration_ID).Registration_FinalSalary > 0)
                        pays += reg.Registration_ID + ",";

                    // Approved registrations of online classes are synced. A sync error is shown
                    // but does not stop the loop, and a later error overwrites an earlier one.
                    if (reg.Registration_Ok)
                    {
                        string error = "";
                        if (cls.Class_Online > 0)
                        {
                            QuameTia.OnlineClassFunctions.SynchClass(cls, ref error);
                        }
                        if (!string.IsNullOrEmpty(error))
                        {
                            TempData["Error"] = "خطا در بروز رسانی کلاس آنلاین: " + error;
                        }

                    }


                    // When StudentOK is set, the SMS goes to every customer phone flagged for SMS.
                    if (setting.RegSetting_StudentOK)
                    {
                        Sms sms = new Sms(BranchID);

                        foreach (var phone in CustomerPhone.SelectAllCustomerPhone(CustomerID))
                        {
                            if (phone.CustomerPhoneRel_Sms)
                                sms.SendSMS(phone.CustomerPhoneRel_Phone,
                                    "ثبت نام شما در دوره " + cs.Course_Name
                                    + " انجام شد. کد کلاس: " + cls.Class_ID);
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                // Any exception sends the student back to New instead of to payment.
                TempData["Error"] = ex.Message;
                return Redirect("/Student/Registration/New");
            }

            // For example, pays of "12,15," gives "/Student/Payment/12,15?typ=reg".
            return Redirect("/Student/Payment/" + pays.TrimEnd(',') + "?typ=reg");
        }

        /// <summary>
        /// Removes the caller's own registration when CanDeleteRegistration returns no error text,
        /// then syncs the class. A non-empty text means the registration is still used elsewhere;
        /// it is shown with leading and trailing dashes and spaces trimmed.
        /// </summary>
        [Authorize(Roles = "Student")]
        public RedirectResult Delete(long ID = 0, string returnUrl="")
        {
            try
            {
                if (Edu_Registration.SelectEdu_Registration(ID).Registration_Student_Ref != GetCookieCustomerID())
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                string error = Registration.CanDeleteRegistration(ID);
                if (!string.IsNullOrEmpty(error))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + error.Trim(new char[]{
    '-',
    ' '});
                }
                else
                {
                    // The class ID is read before the delete, since the row no longer exists
                    // afterwards.
                    long classID = Edu_Registration.SelectEdu_Registration(ID).Registration_Class_Ref;
                    Edu_Registration.DeleteEdu_Registration(ID);

                    TempData["Message"] = "ثبت نام حذف شد.";

                    var onlineClassError = "";
                    // This sync takes the class ID and is called here without checking
                    // Class_Online.
                    OnlineClassFunctions.SynchClass(classID, ref onlineClassError);
                    if (!string.IsNullOrEmpty(onlineClassError))
                    {
                        TempData["Error"] = "خطا در بروز رسانی کلاس آنلاین: " + onlineClassError;
                    }
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Only a local returnUrl is followed; an empty or external value falls back to Index.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Index"));
        }
    }
}
