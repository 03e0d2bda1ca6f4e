/*
 * Handles the branch-side screens for enrolling students in classes and for managing those
 * enrolments afterwards. Every action is limited to the Branch role. Most actions first read the
 * company, branch, year and user ids from the encrypted app cookie, using 0 for any that are
 * missing, and then call static data-layer methods. Register is the main path: for each selected
 * student it runs the eligibility checks, inserts the registration, applies discounts, optionally
 * raises a sale document or an order for materials, and sends an SMS. The other actions edit,
 * cancel, suspend, transfer, delete or move a registration to the waiting list, record refunds,
 * maintain invoice lines and discounts, and message a class's students. Feedback reaches the
 * redirected page through the TempData entries Error, Message and Warning.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Each action carries its own Authorize attribute for the Branch role, so a new action must
    /// add the attribute itself to sit behind the same role gate.
    /// </summary>
    public class BranchRegistrationController : Controller
    {
        /// <summary>
        /// Builds the enrolment form. It loads the lookup lists the view needs and seeds ViewBag
        /// with the department, term, course group, class type, course and class to preselect. The
        /// three string arguments are optional sources for that preselection, and "0" means not
        /// given. When several are given, later blocks overwrite earlier ones: a registration
        /// overrides a class, and a student's history overrides both for the fields it sets. On any
        /// exception the partly filled model is still rendered, with the error text in TempData.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(string RegistrationID = "0", string ClassID = "0", string StudentID = "0")
        {
            var model = new BranchRegistrationModel();

            // The defaults are set before the try so that the view can read every ViewBag key even
            // when a lookup below throws.
            ViewBag.ClassID = ClassID;
            ViewBag.DepartmentID = 0;
            ViewBag.TermID = 0;
            ViewBag.CourseGroupID = 0;
            ViewBag.ClassTypeID = 0;
            ViewBag.CourseID = 0;
            ViewBag.Tax = 0;
            try
            {
                // Each id stays 0 when the cookie or its key is absent, and the lookups below then
                // run with 0. A malformed value throws, and the catch turns that into an error
                // message.
                var yearId = 0L;
                var branchId = 0L;
                var companyId = 0L;
                if (Request.Cookies["Solmedex"] != null)
                {
                    // The decrypted cookie is indexed by key name, and each key is parsed only
                    // when it is non-empty.
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) companyId = Convert.ToInt64(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) branchId = long.Parse(cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(cookie["YearID"])) yearId = long.Parse(cookie["YearID"]);
                }
                var branch = Pub_Branch.SelectPub_Branch(branchId);
                ViewBag.Tax = branch.Branch_Tax;
                // The materials list is queried for the branch's default storage and the current
                // year. Register later writes sale lines against that same default storage.
                var defaultStorage = Str_Storage.SelectBranch_DefaultStorage(branchId);
                model.StuffList = Str_Stuff.SelectAllBranchStuff(companyId, branchId, yearId, defaultStorage.Storage_ID, false, null, false);
                model.PhoneTypeList = Pub_PhoneType.SelectAllPub_PhoneType(companyId, true);
                model.FieldList = Sms_Field.SelectAllSms_Field(4);
                // Only payment types whose PaymentType_Kind is below 1 are offered. For example,
                // kind 0 passes and kind 1 is dropped.
                model.PaymentTypeList = Pub_PaymentType.SelectAllPub_PaymentType(companyId, false).Where(x => x.PaymentType_Kind < 1).ToList();
                // The account and discount-type lists are filtered by the signed-in user name as
                // well as by company and branch, so two users of the same branch can see different
                // choices.
                model.AccountList = Csh_Account.SelectUser_Accounts(companyId, branchId, User.Identity.Name, null, false);
                model.DiscountTypeList = Pub_DiscountType.SelectUser_Discounts(companyId, branchId, User.Identity.Name, true);
                model.ReportList = Pub_Report.SelectAllPub_Report(companyId, branchId, null, true);
                // A class id fills every preselection field from that class record.
                if (ClassID != "0")
                {
                    var cls = Classes.SelectClasses(long.Parse(ClassID));
                    ViewBag.DepartmentID = cls.Class_Department_Ref;
                    ViewBag.TermID = cls.Class_Term_Ref;
                    ViewBag.CourseGroupID = cls.CourseGroup_ID;
                    ViewBag.ClassTypeID = cls.Class_ClassType_Ref;
                    ViewBag.CourseID = cls.Class_Course_Ref;
                    ViewBag.ClassID = ClassID;
                }
                // A registration id takes the preselection from the class fields joined to that
                // registration. ViewBag.ClassID then becomes the registration's class rather than
                // the ClassID argument.
                if (RegistrationID != "0")
                {
                    var registration = Registration.SelectRegistration(long.Parse(RegistrationID));
                    ViewBag.DepartmentID = registration.Class_Department_Ref;
                    ViewBag.TermID = registration.Class_Term_Ref;
                    ViewBag.CourseGroupID = registration.CourseGroup_ID;
                    ViewBag.ClassTypeID = registration.Class_ClassType_Ref;
                    ViewBag.CourseID = registration.Class_Course_Ref;
                    ViewBag.ClassID = registration.Registration_Class_Ref;
                }
                if (StudentID != "0")
                {
                    // For a student, the last registration in this branch decides the suggested
                    // course. When there is none (Registration_ID is 0), the first course linked
                    // to the student is used. Otherwise the course that SelectEdu_Course_Next
                    // returns for the last registered course is used.
                    var lastRegistration = Registration.SelectLastRegistration(long.Parse(StudentID), branchId);
                    if (lastRegistration.Registration_ID == 0)
                    {
                        var studentCourse = CourseStudent.SelectAllCourseStudent(companyId, branchId, long.Parse(StudentID), null);
                        if (studentCourse.Count > 0)
                        {
                            ViewBag.CourseID = studentCourse.First().CourseStudentRel_Course_Ref;
                            ViewBag.CourseGroupID = studentCourse.First().Course_CourseGroup_Ref;
                        }
                    }
                    else
                    {
                        ViewBag.DepartmentID = lastRegistration.Class_Department_Ref;
                        var nextCourse = Edu_Course.SelectEdu_Course_Next(lastRegistration.Class_Course_Ref);
                        ViewBag.CourseID = nextCourse.Course_ID;
                        ViewBag.CourseGroupID = nextCourse.Course_CourseGroup_Ref;
                    }
                    // The student is added to StudentList so the form opens with that student
                    // already chosen. First throws if the branch has no such student, and the
                    // catch then handles it.
                    var student = BranchCustomer.SelectBranchCustomer(long.Parse(StudentID), branchId, (byte)CustomerType.Student).First();
                    model.StudentList.Add(student);
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Registration/Index.cshtml", model);
        }

        /// <summary>
        /// Returns the materials linked to class ID as a partial view, and passes the id through
        /// ViewBag.ClassID. An exception leaves the list empty and puts the message in TempData.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Stuff(long ID = 0)
        {
            var model = new List<Edu_ClassStuffRel>();
            ViewBag.ClassID = ID;
            try
            {
                model = Edu_ClassStuffRel.SelectAllEdu_ClassStuffRel(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Registration/Stuff.cshtml", model);
        }

        /// <summary>
        /// Follows the same pattern as Stuff, for the class's meeting times from ClassTimes.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Time(long ID = 0)
        {
            var model = new List<ClassTimes>();
            ViewBag.ClassID = ID;
            try
            {
                model = ClassTimes.SelectAllClassTimes(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Registration/Time.cshtml", model);
        }

        /// <summary>
        /// Follows the same pattern as Stuff, for the class's teachers from ClassTeachers.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Teacher(long ID = 0)
        {
            var model = new List<ClassTeachers>();
            ViewBag.ClassID = ID;
            try
            {
                model = ClassTeachers.SelectAllClassTeachers(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Registration/Teacher.cshtml", model);
        }

        /// <summary>
        /// Lists the registrations of class ID. The DataSummary view is used when Summary is
        /// exactly "Yes"; otherwise the full Data view is used. Only the full view also receives
        /// the class's salary settings, session count and registered count in ViewBag.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int ID = 0, string Canceled = "true", string Summary = "")
        {
            var model = new List<Registration>();
            // ViewBag.Class_Canceled is true only for the exact string "true". So "True" sets it
            // to false, yet the query below still receives null for the cancelled filter, because
            // only "false" selects the false filter.
            ViewBag.Class_ID = ID;
            ViewBag.Class_Canceled = Canceled == "true";
            ViewBag.Class_Salary = 0;
            ViewBag.Class_SessionSalary = 0;
            ViewBag.Class_ForceSalary = 0;
            ViewBag.Class_SessionCount = 0;
            ViewBag.Class_SalaryType = 0;
            ViewBag.RegisteredStudentsCount = 0;
            try
            {
                bool? Registration_Canceled = null;
                if (Canceled == "false") Registration_Canceled = false;
                // ID is passed as the class argument, in the same call shape that Sms and Message
                // use. The first two arguments are 1 and int.MaxValue and the rest are null.
                model = Registration.SelectAllRegistration(1, int.MaxValue, null, ID, true, Registration_Canceled, null, null,
                    null, null, null, null, null, null, null, null, null, null);
                if (Summary != "Yes")
                {
                    var cls = Classes.SelectClasses(ID);
                    ViewBag.Class_Salary = cls.Class_Salary;
                    ViewBag.Class_SessionSalary = cls.Class_SessionSalary;
                    ViewBag.Class_ForceSalary = cls.Class_ForceSalary;
                    ViewBag.Class_SessionCount = cls.Class_SessionCount;
                    ViewBag.Class_SalaryType = cls.Class_SalaryType;
                    ViewBag.RegisteredStudentsCount = cls.RegisteredStudentsCount;
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            if (Summary == "Yes")
                return PartialView("~/Views/Branch/Registration/DataSummary.cshtml", model);
            return PartialView("~/Views/Branch/Registration/Data.cshtml", model);
        }

        /// <summary>
        /// Collects the current customer discounts for one or more students given as a
        /// comma-separated id list. For example, "12,15" makes two queries and concatenates the
        /// results in that order. Each query uses the cookie's branch and user ids and the current
        /// time. An empty ID returns an empty list. A non-numeric id throws, but the results
        /// gathered before it are still rendered, because model is reassigned after each student.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult CustomerDiscounts(string ID = "")
        {
            var model = new List<CustomerDiscount>();
            try
            {
                var branchId = 0L; var userId = 0L;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) branchId = long.Parse(cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"])) userId = long.Parse(cookie["UserID"]);
                }
                if (!string.IsNullOrEmpty(ID))
                {
                    foreach (var studentId in ID.Split(','))
                    {
                        var m = CustomerDiscount.SelectAllCustomerDiscount(Convert.ToInt64(studentId), branchId, userId, true, DateTime.Now);
                        model = model.Concat(m).ToList();
                    }
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Registration/CustomerDiscount.cshtml", model);
        }

        /// <summary>
        /// Enrols every student in StudentList into one class or, when Registration_ID is not "0",
        /// rewrites an existing registration. Numbers arrive as strings and are parsed here.
        /// Problems with one student do not stop the loop: each adds a line to TempData Error,
        /// Message or Warning, so one request can report successes and refusals together.
        /// Registration_Tax and Registration_ForceTax count as set only when they equal "on".
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Registration_Class_Ref = "0", string Registration_ID = "0"
            , string Registration_Salary = "0", string Registration_SessionSalary = "0"
            , string Registration_SessionCount = "0", string Registration_Description = "", string Registration_RegDate = ""
            , string Registration_Tax = "", string Registration_ForceTax = "", string Registration_IsCompany = "0"
            , string StudentList = "", string CustomerDiscountList = "", string DiscountList = "", string StuffList = ""
            , string Invoice = "Sale", string returnUrl = "")
        {
            try
            {
                // The company, year and user ids are used below for course links, document and
                // order numbering, and the registering user.
                var yearId = 0L; var branchId = 0L; var companyId = 0L; var userId = 0L;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) companyId = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) branchId = long.Parse(cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(cookie["YearID"])) yearId = long.Parse(cookie["YearID"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"])) userId = long.Parse(cookie["UserID"]);
                }
                // The three entries start as empty strings so the += appends below build on text.
                // At the end, entries that are still empty are set back to null.
                TempData["Error"] = "";
                TempData["Message"] = "";
                TempData["Warning"] = "";
                // The class, the branch settings and the class discounts are read once and shared
                // by all students in the loop. cls.RegisteredStudentsCount is then raised locally
                // after each insert, so the capacity check sees students added earlier in this
                // same request.
                var cls = Classes.SelectClasses(long.Parse(Registration_Class_Ref));
                var branch = Pub_Branch.SelectPub_Branch(branchId);
                var classDiscounts = ClassDiscount.SelectAllClassDiscount(long.Parse(Registration_Class_Ref), null, true);
                // Splitting an empty string gives one empty element. An empty DiscountList
                // therefore yields [""], which the discount loop skips, and an empty
                // CustomerDiscountList matches no CustomerDiscountRel_ID.
                var discounts = DiscountList.Split(',');
                var selectedCustomerDiscounts = CustomerDiscountList.Split(',');
                // An empty StudentList also yields one empty id. long.Parse of that id throws, and
                // the whole request ends in the catch.
                foreach (var StudentID in StudentList.Split(','))
                {
                    var canRegisterCourse = false;
                    var student = BranchCustomer.SelectBranchCustomer(long.Parse(StudentID), branchId, (byte)CustomerType.Student).First();
                    // Sex values 1 and 2 are compared crosswise: a student with 1 is refused for a
                    // class with 2, and the reverse. Any other value on either side, such as 0 on
                    // the class, lets the student through.
                    if ((student.Customer_Sex == 1 && cls.Class_Sex == 2) || (student.Customer_Sex == 2 && cls.Class_Sex == 1))
                    {
                        TempData["Error"] += $@"{student.Customer_FName} {student.Customer_LName}: مغایرت در جنسیت." + "\n";
                        continue;
                    }
                    // The student's course links in the class's department set canRegisterCourse,
                    // which becomes true only when one link is this class's course. If the student
                    // has links, none of them match, and the count shows no earlier registration,
                    // the student is skipped. A student with no links bypasses this test and
                    // canRegisterCourse stays false.
                    var studentCourse = CourseStudent.SelectAllCourseStudent(companyId, branchId, student.Customer_ID,cls.Class_Department_Ref);
                    if (studentCourse.Count > 0)
                    {
                        foreach (var c in studentCourse)
                        {
                            if (c.CourseStudentRel_Course_Ref != cls.Class_Course_Ref) continue;
                            canRegisterCourse = true;
                            break;
                        }
                        // The count is filtered by the student, the class's department and the
                        // class's branch. Any earlier registration there allows a course other
                        // than the linked one.
                        var registrationCount = Registration.SelectAllRegistrationCount(null,null,true,false,false,student.Customer_ID,
                            null,null,cls.Class_Department_Ref,null,null,null,cls.Class_Branch_Ref);
                        if (registrationCount == 0 && canRegisterCourse == false)
                        {
                            TempData["Error"] +=
                                $@"{student.Customer_FName} {student.Customer_LName}: ثبت نام در دوره ای غیر از دوره مشخص شده در ارزیابی." + "\n";
                            continue;
                        }
                    }
                    var r = new Edu_Registration();
                    // "0" selects the new-registration path. Every check below runs before
                    // anything is written, and each failing check adds its own line, so all
                    // reasons are reported rather than only the first.
                    if (Registration_ID == "0")
                    {
                        //Waiting List
                        var addItem = true;
                        // The waiting-list check runs only when the branch enables it. It matches
                        // the student against the class's course and class type in this branch.
                        if (branch.Branch_CheckRegistrationWaitingList && Edu_WaitingList.ExistsWaitingList(student.Customer_ID, cls.Class_Course_Ref, branchId, null, null, cls.Class_ClassType_Ref))
                        {
                            addItem = false;
                            TempData["Error"] +=
                                $@"{student.Customer_FName} {student.Customer_LName}: در دوره مربوطه پیش ثبت نام کرده است." +
                                "\n";
                        }
                        //Check Registration Count In Term
                        if (branch.Branch_MaxRegInTerm > 0)
                        {
                            // A Branch_MaxRegInTerm of 0 or less turns the limit off. With a limit
                            // of 2, a student who already has 2 registrations in this term and
                            // department is refused a third.
                            var registrationCount = Registration.SelectAllRegistrationCount(null,null,true,false,false,student.Customer_ID
                                ,cls.Class_Term_Ref,null,cls.Class_Department_Ref,null,null,null,branchId);
                            if (registrationCount >= branch.Branch_MaxRegInTerm)
                            {
                                addItem = false;
                                TempData["Error"] +=
                                    $@"{student.Customer_FName} {student.Customer_LName}: تعداد ثبت نام از حد مجاز بیشتر است." +
                                    "\n";
                            }
                        }
                        //Check Registration Conflict
                        var conflicts = Edu_Registration.CheckRegistrationConflict(student.Customer_ID, cls.Class_ID);
                        // The conflicting class refs are joined with '-', and TrimEnd removes the
                        // final dash. For example, classes 41 and 57 give "41-57". The branch flag
                        // decides whether a conflict blocks the student (Error) or only warns
                        // (Warning).
                        if (conflicts.Count > 0)
                        {
                            var msg = $"{student.Customer_FName} {student.Customer_LName}: تداخل با کلاس کد ";
                            msg = conflicts.Aggregate(msg, (current, item) => current + (item.Registration_Class_Ref + "-"));
                            msg = msg.TrimEnd('-');
                            msg += "\n";
                            if (branch.Branch_CheckRegistrationConflict)
                            {
                                addItem = false;
                                TempData["Error"] += msg;
                            }
                            else
                                TempData["Warning"] += msg;
                        }
                        //Check Debt
                        if (branch.Branch_CheckRegistrationDebt)
                        {
                            var debtList = CustomerDebtDemand.SelectCustomerDebtDemand(student.Customer_ID, branchId);
                            // Any positive Result blocks the student. The amount is shown through
                            // N0, which prints no decimals and uses the current culture's group
                            // separators.
                            var debt = debtList.Result;
                            if (debt > 0)
                            {
                                addItem = false;
                                TempData["Error"] +=
                                    $@"{"بدهی قبلی " + student.Customer_FName} {student.Customer_LName}: {debt.ToString("N0")}" +
                                    "\n";
                            }
                        }
                        //Check RegisteredStudentsCount
                        if (cls.RegisteredStudentsCount >= cls.Class_Capacity)
                        {
                            // Capacity uses the count read before the loop plus the students added
                            // in this request, and this check has no branch switch. With capacity
                            // 20 and 19 registered, the first new student fits and the second is
                            // refused.
                            addItem = false;
                            TempData["Error"] +=
                                $@"{student.Customer_FName} {student.Customer_LName}: ظرفیت کلاس تکمیل شده است و ثبت نام جدید قابل انجام نیست." +
                                "\n";
                        }
                        //Check Pre Requisite Courses
                        if (branch.Branch_CheckRegistrationPrerequisite)
                        {
                            // The prerequisite test is skipped when the character at index 846 of
                            // the user's permission string is not '0', or when the student's
                            // course link matched this class's course. Otherwise
                            // CheckRegistrationPrerequisites must return true. The indexer throws
                            // if the string has fewer than 847 characters.
                            var user = Pub_UserBranchRel.SelectPub_UserBranchRel(null, userId, branchId);
                            if (user.UserBranchRel_Permission[846] == '0' && canRegisterCourse == false && Edu_Registration.CheckRegistrationPrerequisites(student.Customer_ID, cls.Class_Course_Ref, true) == false)
                            {
                                addItem = false;
                                TempData["Error"] +=
                                    $@"{student.Customer_FName} {student.Customer_LName}: پیش نیازهای دوره گذرانده نشده است." +
                                    "\n";
                            }
                        }
                        //Check Exists Registration
                        if (Edu_Registration.ExistsRegistration(long.Parse(Registration_Class_Ref), student.Customer_ID))
                        {
                            // A student already enrolled in this class is refused even when every
                            // earlier check passed.
                            addItem = false;
                            TempData["Error"] +=
                                $@"{student.Customer_FName} {student.Customer_LName}: ثبت نام قبلاً انجام شده است." +
                                "\n";
                        }
                        if (addItem)
                        {
                            // Registration_ID 0 marks a new row. InsertEdu_Registration takes r by
                            // ref, and the code after it reads r.Registration_ID as the key for
                            // discounts, documents, orders and the SMS.
                            r.Registration_ID = 0;
                            r.Registration_Class_Ref = long.Parse(Registration_Class_Ref);
                            r.Registration_Student_Ref = student.Customer_ID;
                            // IsCompany and OrgSalary start as false and 0. The company block
                            // after this branch may overwrite them.
                            r.Registration_IsCompany = false;
                            r.Registration_OrgSalary = 0;
                            r.Registration_Suspended = false;
                            // The date goes through ConvertPersianDate. The description passes
                            // through PersianArabicNumberToEnglish and then ArabicToPersian, in
                            // the same order used elsewhere in this controller.
                            r.Registration_RegDate = GlobalFunctions.ConvertPersianDate(Registration_RegDate);
                            // Tax and ForceTax copy the branch's rates when the checkbox posted
                            // "on", and are 0 otherwise.
                            r.Registration_Tax = Registration_Tax == "on" ? branch.Branch_Tax : 0;
                            r.Registration_ForceTax = Registration_ForceTax == "on" ? branch.Branch_ForceTax : 0;
                            r.Registration_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Registration_Description));
                            r.Registration_Salary = decimal.Parse(Registration_Salary);
                            r.Registration_SessionSalary = decimal.Parse(Registration_SessionSalary);
                            r.Registration_SessionCount = Int32.Parse(Registration_SessionCount);
                            r.Registration_User_Ref = userId;
                            // The unit is copied from the class's course, which costs one extra
                            // query per inserted student.
                            r.Registration_Unit = Edu_Course.SelectEdu_Course(cls.Class_Course_Ref).Course_Unit;
                            r.Registration_CancelDesc = "";
                            r.Registration_Canceled = false;
                            r.Registration_Ok = true;
                            r.Registration_FromWeb = false;
                            Edu_Registration.InsertEdu_Registration(ref r);
                            // The local increment keeps the capacity check accurate for the
                            // remaining students in this request. It is not written back from
                            // here.
                            cls.RegisteredStudentsCount += 1;
                            //Customer Discount
                            foreach (var d in CustomerDiscount.SelectAllCustomerDiscount(long.Parse(StudentID), branchId, null, true, DateTime.Now).OrderBy(x => x.DiscountType_Type).ToList())
                            {
                                if (!selectedCustomerDiscounts.Contains(d.CustomerDiscountRel_ID.ToString())) continue;
                                var value = Convert.ToDecimal(d.CustomerDiscountRel_Amount);
                                if (d.DiscountType_Type == (byte)Structures.DiscountType.Percent) value = (decimal.Parse(Registration_Salary) * (Convert.ToDecimal(d.CustomerDiscountRel_Amount))) / 100;
                                if (!Edu_RegistrationDiscount.CanInsertEdu_RegistrationDiscount(r.Registration_ID
                                    , d.CustomerDiscountRel_DiscountType_Ref, value, 0)) break;
                                var discount = new Edu_RegistrationDiscount();
                                discount.RegistrationDiscount_Registration_Ref = r.Registration_ID;
                                discount.RegistrationDiscount_DiscountType_Ref = d.CustomerDiscountRel_DiscountType_Ref;
                                discount.RegistrationDiscount_Value = value;
                                discount.RegistrationDiscount_Desc = "";
                                Edu_RegistrationDiscount.InsertEdu_RegistrationDiscount(ref discount);
                            }
                            // Discount types chosen on the form come next. They follow the same
                            // percent rule and the same stop at the first refusal. Empty entries
                            // left by the split are skipped.
                            foreach (var x in discounts)
                            {
                                if (string.IsNullOrEmpty(x)) continue;
                                var d = Pub_DiscountType.SelectPub_DiscountType(Convert.ToInt64(x));
                                var value = Convert.ToDecimal(d.DiscountType_Amount);
                                if (d.DiscountType_Type == (byte)Structures.DiscountType.Percent) value = (decimal.Parse(Registration_Salary) * (Convert.ToDecimal(d.DiscountType_Amount))) / 100;
                                if (!Edu_RegistrationDiscount.CanInsertEdu_RegistrationDiscount(r.Registration_ID
                                    , d.DiscountType_ID, value, 0)) break;
                                var discount = new Edu_RegistrationDiscount();
                                discount.RegistrationDiscount_Registration_Ref = r.Registration_ID;
                                discount.RegistrationDiscount_DiscountType_Ref = d.DiscountType_ID;
                                discount.RegistrationDiscount_Value = value;
                                discount.RegistrationDiscount_Desc = "";
                                Edu_RegistrationDiscount.InsertEdu_RegistrationDiscount(ref discount);
                            }
                            // Class discounts are applied last and need no selection on the form.
                            // Percent amounts here also come from the posted salary, so a salary
                            // of "0" makes every percent discount 0.
                            foreach (var c in classDiscounts)
                            {
                                var value = Convert.ToDecimal(c.ClassDiscountRel_Amount);
                                if (c.DiscountType_Type == (byte)Structures.DiscountType.Percent) value = (decimal.Parse(Registration_Salary) * (Convert.ToDecimal(c.ClassDiscountRel_Amount))) / 100;
                                if (!Edu_RegistrationDiscount.CanInsertEdu_RegistrationDiscount(r.Registration_ID
                                    , c.ClassDiscountRel_DiscountType_Ref, value, 0)) break;
                                var discount = new Edu_RegistrationDiscount();
                                discount.RegistrationDiscount_Registration_Ref = r.Registration_ID;
                                discount.RegistrationDiscount_DiscountType_Ref = c.ClassDiscountRel_DiscountType_Ref;
                                discount.RegistrationDiscount_Value = value;
                                discount.RegistrationDiscount_Desc = "";
                                Edu_RegistrationDiscount.InsertEdu_RegistrationDiscount(ref discount);
                            }
                            //Invoice Stuff
                            if (!string.IsNullOrEmpty(StuffList) && StuffList != "[]")
                            {
                                // StuffList is a JSON array of line items. An empty string or "[]"
                                // means no materials, and no document or order is created. The
                                // class's material links are loaded once per student to enforce
                                // minimum prices.
                                var classStuffs = Edu_ClassStuffRel.SelectAllEdu_ClassStuffRel(long.Parse(Registration_Class_Ref));
                                // Invoice "Sale" writes a sale document with lines from the
                                // default storage. Any other value writes an order, which has no
                                // storage and no stock check.
                                if (Invoice == "Sale")
                                {
                                    var defaultStorage = Str_Storage.SelectBranch_DefaultStorage(branchId);
                                    var document = new Str_Document();
                                    document.Document_Branch_Ref = branchId;
                                    document.Document_Year_Ref = yearId;
                                    document.Document_Customer_Ref = Convert.ToInt64(StudentID);
                                    document.Document_User_Ref = userId;
                                    document.Document_Storage_Ref = defaultStorage.Storage_ID;
                                    document.Document_Department_Ref = cls.Class_Department_Ref;
                                    document.Document_Term_Ref = cls.Class_Term_Ref;
                                    document.Document_Registration_Ref = r.Registration_ID;
                                    document.Document_Archive = true;
                                    document.Document_DocumentKind_Ref = (long)DocumentKind.Sale;
                                    document.Document_Cancel = false;
                                    document.Document_Date = DateTime.Now;
                                    document.Document_Description = "";
                                    document.Document_Discount = 0;
                                    document.Document_Fare = 0;
                                    document.Document_Prepayment = 0;
                                    document.Document_PercDiscount = 0;
                                    document.Document_ReceiveType = (byte)Structures.ReceiveType.DirectAccount;
                                    document.Document_ReceiveStatus = (byte)Structures.ReceiveStatus.NoReceive;
                                    document.Document_TrackingCode = "";
                                    document.Document_Ok = true;
                                    document.Document_FromWeb = false;
                                    // The number is the current maximum for this year, the sale
                                    // kind and this branch, plus 1. For example, a maximum of 37
                                    // gives 38.
                                    document.Document_Number = Str_Document.SelectStr_DocumentMaxNumber(yearId, (long)DocumentKind.Sale, branchId) + 1;
                                    // The header is inserted before its lines so that its
                                    // Document_ID can be set on each line.
                                    Str_Document.InsertStr_Document(ref document);
                                    // DataContractJsonSerializer maps the JSON onto
                                    // Str_DocumentDtl, so the posted property names must match
                                    // that type's data contract. Malformed JSON throws into the
                                    // catch, and the registration and discounts written above
                                    // remain in place.
                                    var stream1 = new MemoryStream(Encoding.UTF8.GetBytes(StuffList));
                                    var ser = new DataContractJsonSerializer(typeof(List<Str_DocumentDtl>));
                                    var objResponse = ser.ReadObject(stream1) as List<Str_DocumentDtl>;
                                    foreach (var documentDetail in objResponse)
                                    {
                                        var s = Str_Stuff.SelectStr_Stuff(documentDetail.DocumentDtl_Stuff_Ref);
                                        // Stock is checked only for materials flagged
                                        // Stuff_CheckStock. A requested count of 5 against 3 in
                                        // the default storage for this year skips that line with a
                                        // message, and the other lines still proceed.
                                        if (s.Stuff_CheckStock)
                                        {
                                            if (Str_Stuff.fncGetStuffCount(s.Stuff_ID, defaultStorage.Storage_ID, yearId)
                                                             < documentDetail.DocumentDtl_Count)
                                            {
                                                TempData["Error"] += "موجودی " + s.Stuff_Name + " کافی نیست." + "\n";
                                                continue;
                                            }
                                        }
                                        // A minimum price applies when the character at index 944
                                        // of the user's permission string is '0' and the material
                                        // is linked to the class. A link price of 0 falls back to
                                        // Stuff_SaleAmount. With a link price of 0 and a sale
                                        // amount of 50,000, a unit price of 45,000 is rejected.
                                        // The user record is read again for every line.
                                        var user = Pub_UserBranchRel.SelectPub_UserBranchRel(null, userId, branchId);
                                        if (user.UserBranchRel_Permission[944] == '0' && classStuffs.Where(x => x.ClassStuffRel_Stuff_Ref == documentDetail.DocumentDtl_Stuff_Ref).Count() > 0)
                                        {
                                            var cs = classStuffs.Where(x => x.ClassStuffRel_Stuff_Ref == documentDetail.DocumentDtl_Stuff_Ref).First();
                                            cs.ClassStuffRel_Price = cs.ClassStuffRel_Price == 0 ? cs.Stuff_SaleAmount : cs.ClassStuffRel_Price;
                                            if (documentDetail.DocumentDtl_UnitPrice < cs.ClassStuffRel_Price)
                                            {
                                                TempData["Error"] += "قیمت " + s.Stuff_Name + " کمتر از حداقل قیمت تعریف شده است." + "\n";
                                                continue;
                                            }
                                        }
                                        // d is the deserialized item itself. Setting the document
                                        // and storage refs ties the line to the new header and the
                                        // default storage before it is inserted with the year id.
                                        var d = documentDetail;
                                        d.DocumentDtl_Document_Ref = document.Document_ID;
                                        d.DocumentDtl_Storage_Ref = defaultStorage.Storage_ID;
                                        Str_DocumentDtl.InsertStr_DocumentDtl(ref d, yearId);
                                    }
                                    stream1.Close();
                                }
                                else
                                {
                                    // The order path mirrors the sale document but has no storage,
                                    // document kind or stock check. Orders are numbered as the
                                    // maximum for the year and branch plus 1.
                                    var order = new Str_Order();
                                    order.Order_Branch_Ref = branchId;
                                    order.Order_Year_Ref = yearId;
                                    order.Order_Customer_Ref = Convert.ToInt64(StudentID);
                                    order.Order_User_Ref = userId;
                                    order.Order_Department_Ref = cls.Class_Department_Ref;
                                    order.Order_Term_Ref = cls.Class_Term_Ref;
                                    order.Order_Registration_Ref = r.Registration_ID;
                                    order.Order_Archive = true;
                                    order.Order_Cancel = false;
                                    order.Order_Date = DateTime.Now;
                                    order.Order_Description = "";
                                    order.Order_Discount = 0;
                                    order.Order_Fare = 0;
                                    order.Order_Prepayment = 0;
                                    order.Order_PercDiscount = 0;
                                    order.Order_Number = Str_Order.SelectStr_OrderMaxNumber(yearId, branchId) + 1;
                                    Str_Order.InsertStr_Order(ref order);
                                    var stream1 = new MemoryStream(Encoding.UTF8.GetBytes(StuffList));
                                    var ser = new DataContractJsonSerializer(typeof(List<OrderDetails>));
                                    var objResponse = ser.ReadObject(stream1) as List<OrderDetails>;
                                    foreach (var orderDetail in objResponse)
                                    {
                                        var user = Pub_UserBranchRel.SelectPub_UserBranchRel(null, userId, branchId);
                                        if (user.UserBranchRel_Permission[944] == '0' && classStuffs.Where(x => x.ClassStuffRel_Stuff_Ref == orderDetail.OrderDtl_Stuff_Ref).Count() > 0)
                                        {
                                            var cs = classStuffs.Where(x => x.ClassStuffRel_Stuff_Ref == orderDetail.OrderDtl_Stuff_Ref).First();
                                            cs.ClassStuffRel_Price = cs.ClassStuffRel_Price == 0 ? cs.Stuff_SaleAmount : cs.ClassStuffRel_Price;
                                            if (orderDetail.OrderDtl_UnitPrice < cs.ClassStuffRel_Price)
                                            {
                                                // The message uses the Stuff_Name carried in the
                                                // posted JSON, because no material record is loaded
                                                // on this path.
                                                TempData["Error"] += "قیمت " + orderDetail.Stuff_Name + " کمتر از حداقل قیمت تعریف شده است." + "\n";
                                                continue;
                                            }
                                        }
                                        var d = orderDetail;
                                        d.OrderDtl_Order_Ref = order.Order_ID;
                                        OrderDetails.InsertStr_OrderDtl(ref d);
                                    }
                                    stream1.Close();
                                }
                            }
                            // The success line is added only on the new path and only when addItem
                            // stayed true. Materials refused for stock or price still leave the
                            // registration reported as done.
                            TempData["Message"] += $"{student.Customer_FName} {student.Customer_LName}: ثبت نام انجام شد." + "\n";
                        }
                    }
                    else
                    {
                        //Register Change and Cancel
                        if (Acc_RegistrationRel.ExistsAcc_RegistrationRel(long.Parse(Registration_ID)))
                        {
                            // A registration linked to an accounting entry cannot be edited. This
                            // assignment replaces the text collected in Error, and continue moves
                            // on to the next student id.
                            TempData["Error"] = @"امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                            continue;
                        }
                        // The edit path reloads the registration and overwrites the date, taxes,
                        // description and prices from the form, and resets the company fields. The
                        // class and student stay unchanged, and none of the checks or discount
                        // steps run here.
                        r = Edu_Registration.SelectEdu_Registration(long.Parse(Registration_ID));
                        r.Registration_IsCompany = false;
                        r.Registration_OrgSalary = 0;
                        r.Registration_RegDate = GlobalFunctions.ConvertPersianDate(Registration_RegDate);
                        r.Registration_Tax = Registration_Tax == "on" ? branch.Branch_Tax : 0;
                        r.Registration_ForceTax = Registration_ForceTax == "on" ? branch.Branch_ForceTax : 0;
                        r.Registration_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Registration_Description));
                        r.Registration_Salary = decimal.Parse(Registration_Salary);
                        r.Registration_SessionSalary = decimal.Parse(Registration_SessionSalary);
                        r.Registration_SessionCount = Int32.Parse(Registration_SessionCount);
                        Edu_Registration.UpdateEdu_Registration(r);
                    }
                    //Is Company
                    if (Registration_IsCompany == "1")
                    {
                        // Company pricing needs three things: the form sent "1", the student's
                        // branch record has an organisation, and that organisation is linked to
                        // this class. It runs after both the new path and the edit path.
                        if (student.CustomerBranchRel_Organization_Ref != null)
                        {
                            var classOrganizations = OrganizationClass.SelectAllOrganizationClass(long.Parse(Registration_Class_Ref),null);
                            if (classOrganizations.Count(item => item.OrganizationClassRel_Organization_Ref == student.CustomerBranchRel_Organization_Ref) > 0)
                            {
                                var ClassOrganization = classOrganizations.Where(item => item.OrganizationClassRel_Organization_Ref == student.CustomerBranchRel_Organization_Ref).First();
                                r.Registration_IsCompany = true;
                                // OrganizationClassRel_CalcType 0 means the organisation pays its
                                // fixed salary, and the student's salary, session salary and taxes
                                // become 0. The branches below compare the raw strings with "0",
                                // so a posted "0.00" counts as non-zero. With no session salary
                                // and no count, the organisation's amount is taken off the salary:
                                // 3,000,000 minus 1,000,000 leaves 2,000,000.
                                if (ClassOrganization.OrganizationClassRel_CalcType == 0)
                                {
                                    r.Registration_OrgSalary = ClassOrganization.OrganizationClassRel_Salary;
                                    r.Registration_Tax = 0;
                                    r.Registration_ForceTax = 0;
                                    r.Registration_Salary = 0;
                                    r.Registration_SessionSalary = 0;
                                }
                                else if (Registration_SessionSalary == "0" && Registration_SessionCount == "0")
                                {
                                    r.Registration_OrgSalary = ClassOrganization.OrganizationClassRel_Salary;
                                    r.Registration_Salary = decimal.Parse(Registration_Salary) - ClassOrganization.OrganizationClassRel_Salary;
                                }
                                else if (Registration_SessionCount == "0")
                                {
                                    // When there is a session salary but the count is "0", only
                                    // the per-session price is split. For example, 200,000 minus
                                    // 50,000 leaves 150,000 per session.
                                    r.Registration_OrgSalary = ClassOrganization.OrganizationClassRel_SessionSalary;
                                    r.Registration_SessionSalary = decimal.Parse(Registration_SessionSalary) - ClassOrganization.OrganizationClassRel_SessionSalary;
                                }
                                else
                                {
                                    // When there is a count, OrgSalary is the organisation's
                                    // per-session amount times the count, and the student's salary
                                    // is rebuilt from the reduced session price. For 10 sessions
                                    // at 200,000 with 50,000 covered, OrgSalary is 500,000 and
                                    // Salary is 1,500,000.
                                    r.Registration_OrgSalary = ClassOrganization.OrganizationClassRel_SessionSalary * Int32.Parse(Registration_SessionCount);
                                    r.Registration_SessionSalary = decimal.Parse(Registration_SessionSalary) - ClassOrganization.OrganizationClassRel_SessionSalary;
                                    r.Registration_Salary = r.Registration_SessionSalary * Int32.Parse(Registration_SessionCount);
                                }
                                // Writes the company split onto the row that was saved earlier in
                                // this iteration.
                                Edu_Registration.UpdateEdu_Registration(r);
                            }
                        }
                    }
                    //Send Sms
                    if (Registration_ID == "0")
                    {
                        // The registration SMS is sent only on the new path; edits send nothing.
                        SendRegistrationSms(r.Registration_ID, branchId);
                    }
                }
                //Online Class
                var error = "";
                // The online class is synchronised once, after the loop, and only when
                // Class_Online is positive. SynchClass fills error by ref, and that text is
                // appended to Error.
                if (cls.Class_Online > 0)
                {
                    OnlineClassFunctions.SynchClass(cls.Class_ID, ref error);
                }
                if (!string.IsNullOrEmpty(error))
                    TempData["Error"] += @"خطا در بروز رسانی کلاس آنلاین: " + error;
                //Messages
                if (string.IsNullOrEmpty(TempData["Error"].ToString())) TempData["Error"] = null;
                // Entries left empty become null, so the redirected page can test whether a
                // message is present. Error is cleared the same way on the line above.
                if (string.IsNullOrEmpty(TempData["Message"].ToString())) TempData["Message"] = null;
                if (string.IsNullOrEmpty(TempData["Warning"].ToString())) TempData["Warning"] = null;
            }
            catch (Exception ex)
            {
                // An exception replaces every collected message with its own text. Work already
                // saved for earlier students stays saved.
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Deletes a registration only when CanDeleteRegistration returns an empty message.
        /// Otherwise that message, with leading and trailing dashes and spaces trimmed, is added to
        /// the refusal text. The class id is read before the delete because the row is gone
        /// afterwards. The class is then synchronised without checking Class_Online.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                var message = Registration.CanDeleteRegistration(ID);
                if (!string.IsNullOrEmpty(message))
                {
                    TempData["Error"] = $@"{"امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + message.Trim('-',' ')}";
                }
                else
                {
                    var classId = Edu_Registration.SelectEdu_Registration(ID).Registration_Class_Ref;
                    Edu_Registration.DeleteEdu_Registration(ID);
                    TempData["Message"] = "ثبت نام حذف شد.";
                    var error = "";
                    OnlineClassFunctions.SynchClass(classId, ref error);
                    if (!string.IsNullOrEmpty(error))
                        TempData["Error"] = @"خطا در بروز رسانی کلاس آنلاین: " + error;
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Sets or clears the cancelled state and records the description, the refund wage and,
        /// when given, the cancel date. A registration linked to an accounting entry cannot be
        /// changed. Restoring a cancelled registration (Registration_Canceled false) first needs a
        /// free seat: with capacity 15 and 15 registered, it is refused.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Cancel(long ID = 0, bool Registration_Canceled = false, string Registration_CancelDesc = ""
            , string Registration_CancelDate = "", string Registration_CancelWage = "0", string returnUrl = "")
        {
            try
            {
                if (Acc_RegistrationRel.ExistsAcc_RegistrationRel(ID))
                {
                    TempData["Error"] = @"امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                    return Redirect(returnUrl);
                }
                var r = Edu_Registration.SelectEdu_Registration(ID);
                r.Registration_ID = ID;
                if (Registration_Canceled == false)
                {
                    r = Edu_Registration.SelectEdu_Registration(ID);
                    var cls = Classes.SelectClasses(r.Registration_Class_Ref);
                    if (cls.RegisteredStudentsCount >= cls.Class_Capacity)
                    {
                        TempData["Error"] = @"ظرفیت کلاس تکمیل شده است.";
                        return Redirect(returnUrl);
                    }
                }
                    
                r.Registration_Canceled = Registration_Canceled;
                r.Registration_CancelDesc = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Registration_CancelDesc));
                // decimal.Parse throws on an empty string, so the field must carry a number. The
                // default "0" covers a field that was not posted.
                r.Registration_CancelWage = decimal.Parse(Registration_CancelWage);
                // An empty cancel date leaves the stored date unchanged.
                if (!string.IsNullOrEmpty(Registration_CancelDate))
                    r.Registration_CancelDate = GlobalFunctions.ConvertPersianDate(Registration_CancelDate);
                Edu_Registration.Cancel_Registration(r);
                TempData["Message"] = "ویرایش انجام شد.";
                var error = "";
                OnlineClassFunctions.SynchClass(r.Registration_Class_Ref, ref error);
                if (!string.IsNullOrEmpty(error))
                    TempData["Error"] = @"خطا در بروز رسانی کلاس آنلاین: " + error;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Records or edits the refund on a cancelled registration. A chosen payment type makes it
        /// a cash or cheque payment; Cash_PaymentType_Ref "0" makes it a credit entry. Both forms
        /// are marked as returns against the registration's student and use the charge place found
        /// under ACCTYPE_CANCELRETPAYMENT for this company and branch. Edits are refused once an
        /// accounting entry exists for the cash or credit row.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult CancelWage(string Payment_ID = "0",
            string Payment_Registration_Ref = "0", string Payment_Price = "0", string Payment_Date = ""
            , string Cash_Number = "", string Cash_PaymentType_Ref = "0", string Cash_ChequeDate = "", string Cash_Account_Ref = "0"
            , string Cash_BankName = "", string Cash_BranchName = "", string Cash_ChequeNumber = "", string Cash_RefferenceNumber = ""
            , string Cash_Description = "", string Cash_Term_Ref = "0", string Cash_Department_Ref = "0"
            , string OldPicture = "", HttpPostedFileBase Cash_Picture = null, string returnUrl = "")
        {
            try
            {
                var yearId = 0L; var branchId = 0L; var companyId = 0L; var userId = 0L;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) companyId = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) branchId = long.Parse(cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(cookie["YearID"])) yearId = long.Parse(cookie["YearID"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"])) userId = long.Parse(cookie["UserID"]);
                }
                var m = Edu_Registration.SelectEdu_Registration(long.Parse(Payment_Registration_Ref));
                var p = new CashPaymentCredit();
                // An existing payment is loaded first, so fields not set below keep their stored
                // values.
                if (Payment_ID != "0")
                    p = CashPaymentCredit.SelectCashPaymentCredit(Convert.ToInt64(Payment_ID), null, null);
                var accountType = "ACCTYPE_CANCELRETPAYMENT";
                var chargePlace = ChargePlaces.SelectChargePlaces(companyId, branchId, accountType);
                if (Cash_PaymentType_Ref != "0")
                {
                    // An empty Cash_Number takes the branch-year maximum plus 1. A typed number is
                    // accepted only if no other cash row in this branch and year uses it, and
                    // p.Cash_ID ?? 0 identifies the row being edited.
                    if (string.IsNullOrEmpty(Cash_Number))
                        p.Cash_Number = Csh_Cash.SelectCsh_CashMaxNumber(branchId, yearId) + 1;
                    else
                    {
                        if (Csh_Cash.ExistsCashNumber(p.Cash_ID ?? 0, Convert.ToInt64(Cash_Number), branchId, yearId))
                        {
                            TempData["Error"] = @"شماره سند قبلاً استفاده شده است";
                            return Redirect(returnUrl);
                        }
                        p.Cash_Number = long.Parse(Cash_Number);
                    }
                    var pt = Pub_PaymentType.SelectPub_PaymentType(long.Parse(Cash_PaymentType_Ref));
                    p.Cash_Branch_Ref = branchId;
                    p.Cash_Account_Ref = long.Parse(Cash_Account_Ref);
                    p.Cash_Archive = true;
                    p.Cash_BankName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_BankName));
                    p.Cash_BranchName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_BranchName));
                    p.Cash_RefferenceNumber = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_RefferenceNumber));
                    p.Cash_ChequeNumber = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_ChequeNumber));
                    // CheckCashChequeNumber is called for its effect; it returns nothing that is
                    // used here.
                    Csh_Cash.CheckCashChequeNumber(p.Cash_ID ?? 0, branchId, p.Cash_ChequeNumber);
                    p.Cash_Cancel = false;
                    if (!string.IsNullOrEmpty(Cash_ChequeDate))
                        p.Cash_ChequeDate = GlobalFunctions.ConvertPersianDate(Cash_ChequeDate);
                    p.Cash_Date = GlobalFunctions.ConvertPersianDate(Payment_Date);
                    p.Cash_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_Description));
                    p.Cash_Barat = "";
                    p.Cash_For = "";
                    p.Cash_Kind = (byte) 0;
                    p.Cash_PaymentType_Ref = long.Parse(Cash_PaymentType_Ref);
                    p.Cash_PayTo = "";
                    p.Cash_Price = decimal.Parse(Payment_Price);
                    p.Cash_Type = pt.PaymentType_Type;
                    p.Cash_User_Ref = userId;
                    p.Cash_Wage = 0;
                    p.Payment_Registration_Ref = Convert.ToInt64(Payment_Registration_Ref);
                    p.Payment_IsReturn = true;
                    p.Payment_IsDue = false;
                    // A department or term of "0" is stored as null rather than 0.
                    if (Cash_Department_Ref == "0") p.Cash_Department_Ref = null;
                    else p.Cash_Department_Ref = long.Parse(Cash_Department_Ref);
                    if (Cash_Term_Ref == "0") p.Cash_Term_Ref = null;
                    else p.Cash_Term_Ref = long.Parse(Cash_Term_Ref);
                    // When the form clears OldPicture and the row had a picture, that file is
                    // deleted. This happens only after IsInFilesFolder confirms the resolved path
                    // stays inside Files.
                    if (string.IsNullOrEmpty(OldPicture) && !string.IsNullOrEmpty(p.Cash_Picture))
                    {
                        var previousFile = Server.MapPath("/Files/" + p.Cash_Picture);
                        if (IsInFilesFolder(previousFile) && System.IO.File.Exists(previousFile))
                            System.IO.File.Delete(previousFile);
                    }
                    // OldPicture becomes the stored value unless a new upload replaces it just
                    // below.
                    p.Cash_Picture = OldPicture;
                    if (Cash_Picture != null)
                    {
                        var branch = Pub_Branch.SelectPub_Branch(branchId);
                        // The limit counts 1,048,576 bytes per megabyte. With Branch_MaxUploadSize
                        // 2, a 2,200,000-byte file exceeds 2,097,152 and is refused.
                        if (Cash_Picture.ContentLength > (branch.Branch_MaxUploadSize * 1048576))
                        {
                            TempData["Error"] = @"حجم فایل " + Cash_Picture.FileName + @" از " + branch.Branch_MaxUploadSize + @" مگابایت بیشتر است";
                            return Redirect(returnUrl);
                        }
                        // Only the listed image types and PDF are accepted, compared in lower
                        // case. "SCAN.PDF" passes; a file with no extension is refused.
                        var allowedExtensions = new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".tif", ".tiff", ".webp", ".pdf" };
                        if (!allowedExtensions.Contains((Path.GetExtension(Cash_Picture.FileName) ?? "").ToLowerInvariant()))
                        {
                            TempData["Error"] = @"نوع فایل " + Cash_Picture.FileName + @" مجاز نیست";
                            return Redirect(returnUrl);
                        }
                        // Uploads go under Files, in a year/MM/dd folder. The file name is "Cash"
                        // followed by hour, minute, second and millisecond, so an upload at
                        // 14:05:09.123 becomes Cash140509123 plus the original extension.
                        // Cash_Picture stores the path relative to Files.
                        var path1 = $"{DateTime.Now.Year}/{DateTime.Now.Month:00}/{DateTime.Now.Day:00}";
                        var path2 = $"/Files/{path1}";
                        if (!Directory.Exists(Server.MapPath(path2)))
                            Directory.CreateDirectory(Server.MapPath(path2));
                        var fileExt = "Cash" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") +
                                      DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") +
                                      Path.GetExtension(Cash_Picture.FileName);
                        Cash_Picture.SaveAs(Server.MapPath(path2 + "/" + fileExt));
                        p.Cash_Picture = path1 + "/" + fileExt;
                        // After a new upload, the file named by OldPicture is deleted under the
                        // same folder check. An empty OldPicture resolves to the Files folder
                        // itself, which File.Exists reports as absent.
                        var oldFile = Server.MapPath("/Files/" + OldPicture);
                        if (IsInFilesFolder(oldFile) && System.IO.File.Exists(oldFile))
                            System.IO.File.Delete(oldFile);
                    }
                    if (Payment_ID == "0")
                    {
                        // Every digit run in the largest document number for this year and account
                        // is raised by 1. "A-41" becomes "A-42" and "12/7" becomes "13/8". Leading
                        // zeros are dropped, so "009" becomes "10". With no number found, the
                        // sequence starts at "1".
                        var docNumber = Csh_Cash.SelectCsh_CashMaxDocNumber(0, yearId, Convert.ToInt64(Cash_Account_Ref));
                        if (!string.IsNullOrEmpty(docNumber))
                        {
                            docNumber = new Regex(@"\d+").Replace(docNumber, match => (decimal.Parse(match.Value) + 1).ToString("F0"));
                        }
                        else
                            docNumber = "1";
                        p.Cash_DocNumber = docNumber;
                        p.Cash_RegDate = DateTime.Now;
                        p.Cash_Customer_Ref = m.Registration_Student_Ref;
                        p.Cash_ChargePlace_Ref = chargePlace.ChargePlace_ID;
                        p.Cash_Year_Ref = yearId;
                        // The Coll, Moin, Joz and PayTo_* fields are set to 0 on insert and are
                        // not touched on update.
                        p.Cash_Coll = 0;
                        p.Cash_Moin = 0;
                        p.Cash_Joz1 = 0;
                        p.Cash_Joz2 = 0;
                        p.Cash_Joz3 = 0;
                        p.Cash_Joz4 = 0;
                        p.Cash_Joz5 = 0;
                        p.Cash_PayTo_Coll = 0;
                        p.Cash_PayTo_Moin = 0;
                        p.Cash_PayTo_Joz1 = 0;
                        p.Cash_PayTo_Joz2 = 0;
                        p.Cash_PayTo_Joz3 = 0;
                        p.Cash_PayTo_Joz4 = 0;
                        p.Cash_PayTo_Joz5 = 0;
                        CashPaymentCredit.InsertCashPaymentRegistration(ref p);
                    }
                    else
                    {
                        // An update is refused once Acc_CashRel holds an entry for this cash id.
                        if (Acc_CashRel.ExistsAcc_CashRel(null, p.Cash_ID))
                        {
                            TempData["Error"] = @"امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                            return Redirect(returnUrl);
                        }
                        CashPaymentCredit.UpdateCashPayment(p);
                    }
                }
                else
                {
                    // The credit form skips numbering, picture and cheque handling. It stores only
                    // branch, customer, amount, date, department, term, year, charge place, user
                    // and description.
                    p.Credit_Branch_Ref = branchId;
                    p.Credit_Customer_Ref = m.Registration_Student_Ref;
                    p.Credit_Price = decimal.Parse(Payment_Price);
                    p.Credit_Date = GlobalFunctions.ConvertPersianDate(Payment_Date);
                    if (Cash_Department_Ref == "0") p.Credit_Department_Ref = null;
                    else p.Credit_Department_Ref = Convert.ToInt64(Cash_Department_Ref);
                    if (Cash_Term_Ref == "0") p.Credit_Term_Ref = null;
                    else p.Credit_Term_Ref = Convert.ToInt64(Cash_Term_Ref);
                    p.Credit_Year_Ref = yearId;
                    p.Credit_ChargePlace_Ref = chargePlace.ChargePlace_ID;
                    p.Credit_User_Ref = userId;
                    p.Credit_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_Description));
                    p.Payment_Registration_Ref = Convert.ToInt64(Payment_Registration_Ref);
                    p.Payment_IsReturn = true;
                    p.Payment_IsDue = false;
                    if (Payment_ID == "0")
                        CashPaymentCredit.InsertCreditPaymentRegistration(ref p);
                    else
                    {
                        // Credit edits are refused once Acc_CreditRel holds an entry for the
                        // credit id.
                        if (Acc_CreditRel.ExistsAcc_CreditRel(p.Credit_ID ?? 0))
                        {
                            TempData["Error"] = @"امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                            return Redirect(returnUrl);
                        }
                        CashPaymentCredit.UpdateCreditPayment(p);
                    }
                }
                // This message is set only when the method ends without an early return or an
                // exception.
                TempData["Message"] = "سند مالی ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Shows a registration's payments with its price summary. A negative Registration_Remain
        /// is shown as its magnitude formatted with N0, so -250000 shows as 250,000 with the
        /// culture's separator. Zero or a positive value leaves ViewBag.Remain as "0".
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Payment(long ID = 0)
        {
            var model = new BranchRegistrationSalaryModel();
            ViewBag.Remain = "0";
            try
            {
                var userId = 0L;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"])) userId = long.Parse(cookie["UserID"]);
                }
                model.CashPaymentCreditList = CashPaymentCredit.SelectAllCashPaymentCredit(null, null, null, ID, null, null, null, null, null
                    , null, null, null, true, 0, userId);
                model.Prices = RegistrationPrices.SelectRegistrationPrices(ID);
                if (model.Prices.Registration_Remain < 0) ViewBag.Remain = (model.Prices.Registration_Remain * -1).ToString("N0");
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Registration/Payment.cshtml", model);
        }

        /// <summary>
        /// Writes the suspended flag directly by id. It then reloads the registration only to find
        /// its class for online synchronisation, which runs without checking Class_Online.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Suspend(long ID = 0, bool Registration_Suspended = false, string returnUrl = "")
        {
            try
            {
                Edu_Registration.UpdateEdu_Registration_Suspend(ID, Registration_Suspended);
                TempData["Message"] = "اطلاعات ویرایش شد.";
                var error = "";
                OnlineClassFunctions.SynchClass(Edu_Registration.SelectEdu_Registration(ID).Registration_Class_Ref, ref error);
                if (!string.IsNullOrEmpty(error))
                    TempData["Error"] = @"خطا در بروز رسانی کلاس آنلاین: " + error;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Returns the view with no model or ViewBag data.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Other()
        {
            return View("~/Views/Branch/Registration/Other.cshtml");
        }

        /// <summary>
        /// Returns the view with no model or ViewBag data.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult New()
        {
            return View("~/Views/Branch/Registration/New.cshtml");
        }

        /// <summary>
        /// Moves a registration to another class and stores a transfer record of the old class. It
        /// is refused, in this order: an accounting entry exists; the target class is full; the
        /// permission character at index 851 is '0' and the old class has a session with status 1
        /// or 2; the target is the current class or already holds the student; the permission
        /// character at index 1056 is '0' and an earlier transfer left the target class.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Change(string Registration_ID = "0", string Registration_Class_Ref = "0"
            , string Registration_Salary = "0", string Registration_Student_Ref = "0"
            , string Registration_SessionSalary = "0", string Registration_SessionCount = "0", string Registration_Description = ""
            , string Registration_RegDate = "", bool Registration_Tax = false, bool Registration_ForceTax = false, string returnUrl = "")
        {
            try
            {
                if (Acc_RegistrationRel.ExistsAcc_RegistrationRel(long.Parse(Registration_ID)))
                {
                    TempData["Error"] = @"امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                    return Redirect(returnUrl);
                }
                var cls = Classes.SelectClasses(long.Parse(Registration_Class_Ref));
                // Capacity is checked on the target class. With capacity 12 and 12 registered, the
                // move is refused.
                if (cls.RegisteredStudentsCount >= cls.Class_Capacity)
                {
                    TempData["Error"] = @"ظرفیت کلاس تکمیل شده است";
                    return Redirect(returnUrl);
                }
                var branchId = 0L; var userId = 0L;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) branchId = long.Parse(cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"])) userId = long.Parse(cookie["UserID"]);
                }
                var branch = Pub_Branch.SelectPub_Branch(branchId);
                var r = Edu_Registration.SelectEdu_Registration(long.Parse(Registration_ID));
                var oldClass = r.Registration_Class_Ref;
                var transfer = new Edu_Transfer();
                // The old class is captured before r is changed below. The transfer record is
                // inserted only after the update succeeds.
                transfer.Transfer_Class_Ref = r.Registration_Class_Ref;
                var user = Pub_UserBranchRel.SelectPub_UserBranchRel(null, userId, branchId);
                if (user.UserBranchRel_Permission[851] == '0') 
                {
                    if (ClassSessions.SelectAllClassSessions(r.Registration_Class_Ref).Count(x => (x.ClassSessions_Status == 1 || x.ClassSessions_Status == 2)) > 0)
                    {
                        TempData["Error"] = @"امکان انتقال به علت برگزاری کلاس وجود ندارد";
                        return Redirect(returnUrl);
                    }
                    
                }
                // Registration_Student_Ref from the form is used only for this duplicate check;
                // the registration's own student is not changed.
                if (r.Registration_Class_Ref == Convert.ToInt64(Registration_Class_Ref) || Edu_Registration.ExistsRegistration(Convert.ToInt64(Registration_Class_Ref), Convert.ToInt64(Registration_Student_Ref)))
                {
                    TempData["Error"] = @"دانش پذیر در این کلاس ثبت نام شده است";
                    return Redirect(returnUrl);
                }
                // The user record is loaded again, with the same arguments, before the second
                // permission check.
                user = Pub_UserBranchRel.SelectPub_UserBranchRel(null, userId, branchId);
                if (user.UserBranchRel_Permission[1056] == '0')
                {
                    // Transfer rows record classes this registration has left, so a match on
                    // cls.Class_ID means moving back to an earlier class.
                    if (Edu_Transfer.SelectAllEdu_Transfer(r.Registration_ID).Where(x => x.Transfer_Class_Ref == cls.Class_ID).Count() > 0)
                    {
                        TempData["Error"] = @"انتقال به کلاس قبلی امکان پذیر نیست";
                        return Redirect(returnUrl);
                    }
                }
                r.Registration_Class_Ref = long.Parse(Registration_Class_Ref);
                r.Registration_RegDate = GlobalFunctions.ConvertPersianDate(Registration_RegDate);
                r.Registration_Tax = Registration_Tax ? branch.Branch_Tax : 0;
                r.Registration_ForceTax = Registration_ForceTax ? branch.Branch_ForceTax : 0;
                r.Registration_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Registration_Description));
                r.Registration_Salary = decimal.Parse(Registration_Salary);
                r.Registration_SessionSalary = decimal.Parse(Registration_SessionSalary);
                r.Registration_SessionCount = Int32.Parse(Registration_SessionCount);
                Edu_Registration.UpdateEdu_Registration(r);
                // The registration's attendance rows are deleted after the update, so attendance
                // from the old class does not carry over.
                Edu_Attendance.DeleteEdu_Attendance(r.Registration_ID);
                transfer.Transfer_Registration_Ref = Convert.ToInt64(Registration_ID);
                transfer.Transfer_User_Ref = userId;
                transfer.Transfer_Date = DateTime.Now;
                Edu_Transfer.InsertEdu_Transfer(ref transfer);
                TempData["Message"] = "اطلاعات ویرایش شد.";
                var error = "";
                // The new class is synchronised only if it is online. The old class is
                // synchronised whenever the first call left error empty, whether or not the old
                // class is online.
                if (cls.Class_Online > 0)
                {
                    OnlineClassFunctions.SynchClass(cls.Class_ID, ref error);
                }
                if (string.IsNullOrEmpty(error)) OnlineClassFunctions.SynchClass(oldClass, ref error);
                if (!string.IsNullOrEmpty(error))
                    TempData["Error"] = @"خطا در بروز رسانی کلاس آنلاین: " + error;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Moves a registration back to the waiting list. It is refused while Csh_PaymentDue rows
        /// exist for the registration, and when a waiting-list entry already matches the student,
        /// course, branch, department and term. Otherwise a new entry is created carrying the
        /// class's course, type, department, term, salary and description. Discounts are moved to
        /// it, and the registration is then deleted.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Waiting(long ID = 0, string returnUrl = "")
        {
            try
            {
                var branchId = 0L;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) branchId = long.Parse(cookie["BranchID"]);
                }
                var csList = Csh_PaymentDue.SelectAllCsh_PaymentDue(null, ID);
                if (csList.Count > 0)
                {
                    TempData["Error"] = @"به علت تقسیط شهریه امکان انتقال وجود ندارد";
                    return Redirect(returnUrl);
                }
                var registration = Edu_Registration.SelectEdu_Registration(ID);
                var cls = Classes.SelectClasses(registration.Registration_Class_Ref);
                // This test matches on department and term, while the test Register runs at
                // enrolment matches on class type.
                if (Edu_WaitingList.ExistsWaitingList(registration.Registration_Student_Ref, cls.Class_Course_Ref, branchId
                    , cls.Class_Department_Ref, cls.Class_Term_Ref) == false)
                {
                    // The registration's older waiting-list rows are cancelled before the insert,
                    // so the new entry is the only active one tied to it.
                    foreach (var w in Edu_WaitingList.SelectAllEdu_WaitingList(ID))
                    {
                        w.WaitingList_Canceled = true;
                        Edu_WaitingList.Cancel_WaitingList(w);
                    }
                    var waiting = new Edu_WaitingList();
                    waiting.WaitingList_Branch_Ref = branchId;
                    waiting.WaitingList_Student_Ref = registration.Registration_Student_Ref;
                    waiting.WaitingList_Course_Ref = cls.Class_Course_Ref;
                    waiting.WaitingList_ClassType_Ref = cls.Class_ClassType_Ref;
                    waiting.WaitingList_Description =
                        GlobalFunctions.ArabicToPersian(
                            GlobalFunctions.PersianArabicNumberToEnglish(registration.Registration_Description));
                    waiting.WaitingList_Department_Ref = cls.Class_Department_Ref;
                    waiting.WaitingList_Term_Ref = cls.Class_Term_Ref;
                    waiting.WaitingList_Salary = registration.Registration_Salary;
                    waiting.WaitingList_RegDate = DateTime.Now;
                    waiting.WaitingList_Date = DateTime.Now;
                    waiting.WaitingList_Registered = true;
                    waiting.WaitingList_Canceled = false;
                    waiting.WaitingList_Ok = true;
                    waiting.WaitingList_Registration_Ref = registration.Registration_ID;
                    Edu_WaitingList.InsertEdu_WaitingList(ref waiting);
                    // The registration is pointed at the new waiting-list id before it is deleted.
                    Edu_Registration.UpdateRegistrationToWaitingList(registration.Registration_ID, waiting.WaitingList_ID);
                    // Each discount that the waiting list accepts is copied and then removed from
                    // the registration. A refused discount is not copied.
                    foreach (var item in RegistrationDiscount.SelectAllRegistrationDiscount(registration.Registration_ID))
                    {
                        if (
                            Edu_WaitingListDiscount.CanInsertEdu_WaitingListDiscount(waiting.WaitingList_ID,
                                item.RegistrationDiscount_DiscountType_Ref,
                                item.RegistrationDiscount_Value, 0))
                        {
                            var d = new Edu_WaitingListDiscount();
                            d.WaitingListDiscount_DiscountType_Ref = item.RegistrationDiscount_DiscountType_Ref;
                            d.WaitingListDiscount_Value = item.RegistrationDiscount_Value;
                            d.WaitingListDiscount_WaitingList_Ref = waiting.WaitingList_ID;
                            d.WaitingListDiscount_Desc = "";
                            Edu_WaitingListDiscount.InsertEdu_WaitingListDiscount(ref d);
                            Edu_RegistrationDiscount.DeleteEdu_RegistrationDiscount(item.RegistrationDiscount_ID);
                        }
                    }
                    // Deleting last means the registration still exists if any earlier step
                    // throws.
                    Edu_Registration.DeleteEdu_Registration(ID);
                    TempData["Message"] = "پیش ثبت نام انجام شد.";
                    var error = "";
                    if (cls.Class_Online > 0)
                    {
                        // This SynchClass overload receives the class object rather than its id.
                        OnlineClassFunctions.SynchClass(cls,ref error);
                    }
                    if (!string.IsNullOrEmpty(error))
                        TempData["Error"] = @"خطا در بروز رسانی کلاس آنلاین: " + error;
                }
                else
                {
                    TempData["Error"] = @"پیش ثبت نام قبلاً انجام شده است";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Loads the document and order lines tied to a registration for the invoice tabs. When
        /// several documents or orders exist, their lines are concatenated, and ViewBag.DocumentID
        /// and OrderID keep the last id, or 0 when there is none. ActiveTab is passed through to
        /// the view.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Invoice(long ID = 0, string ActiveTab = "Document")
        {
            var model = new RegistrationInvoiceModel();
            ViewBag.DocumentID = 0;
            ViewBag.OrderID = 0;
            ViewBag.ActiveTab = ActiveTab;
            try
            {
                foreach (var item in Str_Document.SelectStr_DocumentRegistration(ID))
                {
                    ViewBag.DocumentID = item.Document_ID;
                    model.DocumentDetailsList = model.DocumentDetailsList.Concat(DocumentDetails.SelectAllDocumentDetails(item.Document_ID)).ToList();
                }
                foreach (var item in Str_Order.SelectStr_OrderRegistration(ID))
                {
                    ViewBag.OrderID = item.Order_ID;
                    model.OrderDetailsList = model.OrderDetailsList.Concat(OrderDetails.SelectAllOrderDetails(item.Order_ID)).ToList();
                }
                model.Prices = RegistrationPrices.SelectRegistrationPrices(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Registration/Invoice.cshtml", model);
        }

        /// <summary>
        /// Adds or edits one material line on a registration's sale document (RegisterMode
        /// "Document") or on its order (any other value). A missing header (id "0") is created
        /// first, numbered as the maximum plus 1. When the permission character at index 944 is
        /// '0', a price floor applies: the class-link price, or the material's sale amount when the
        /// link price is 0 or the material is not linked. Every outcome redirects to the invoice
        /// tab named by RegisterMode.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult StuffRegister(string Registration_ID = "0", string Document_ID = "0", string Order_ID = "0"
            , string Detail_ID = "0", string RegisterMode = "Document", string Detail_Stuff_Ref = "0"
            , string Detail_Price = "0", string Detail_Discount = "0", string Detail_Count = "0", string Detail_Tax = "0"
            , string Detail_Description = "")
        {
            try
            {
                if (Acc_RegistrationRel.ExistsAcc_RegistrationRel(long.Parse(Registration_ID)))
                {
                    TempData["Error"] = @"امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                    return Redirect("/Branch/Registration/Invoice/" + Registration_ID + "?ActiveTab=" + RegisterMode);
                }
                var yearId = 0L; var branchId = 0L; var companyId = 0L; var userId = 0L;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) companyId = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) branchId = long.Parse(cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(cookie["YearID"])) yearId = long.Parse(cookie["YearID"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"])) userId = long.Parse(cookie["UserID"]);
                }
                var registration = Edu_Registration.SelectEdu_Registration(long.Parse(Registration_ID));
                // The class is loaded through Edu_Class here, for its department and term.
                var cls = Edu_Class.SelectEdu_Class(registration.Registration_Class_Ref);
                if (RegisterMode == "Document")
                {
                    var documentId = Convert.ToInt64(Document_ID);
                    var defaultStorage = Str_Storage.SelectBranch_DefaultStorage(branchId);
                    if (Document_ID == "0")
                    {
                        var document = new Str_Document();
                        document.Document_Branch_Ref = branchId;
                        document.Document_Year_Ref = yearId;
                        document.Document_Customer_Ref = registration.Registration_Student_Ref;
                        document.Document_User_Ref = userId;
                        document.Document_Storage_Ref = defaultStorage.Storage_ID;
                        document.Document_Registration_Ref = registration.Registration_ID;
                        document.Document_Archive = true;
                        document.Document_DocumentKind_Ref = (long)DocumentKind.Sale;
                        document.Document_Department_Ref = cls.Class_Department_Ref;
                        document.Document_Term_Ref = cls.Class_Term_Ref;
                        document.Document_Cancel = false;
                        document.Document_Date = DateTime.Now;
                        document.Document_Description = "";
                        document.Document_Discount = 0;
                        document.Document_Fare = 0;
                        document.Document_Prepayment = 0;
                        document.Document_PercDiscount = 0;
                        document.Document_ReceiveType = (byte)Structures.ReceiveType.DirectAccount;
                        document.Document_ReceiveStatus = (byte)Structures.ReceiveStatus.NoReceive;
                        document.Document_TrackingCode = "";
                        document.Document_Ok = true;
                        document.Document_FromWeb = false;
                        document.Document_Number = Str_Document.SelectStr_DocumentMaxNumber(yearId, (long)DocumentKind.Sale, branchId) + 1;
                        Str_Document.InsertStr_Document(ref document);
                        documentId = document.Document_ID;
                    }
                    var s = Str_Stuff.SelectStr_Stuff(Convert.ToInt64(Detail_Stuff_Ref));
                    var user = Pub_UserBranchRel.SelectPub_UserBranchRel(null, userId, branchId);
                    if (user.UserBranchRel_Permission[944] == '0' && Edu_ClassStuffRel.SelectAllEdu_ClassStuffRel(registration.Registration_Class_Ref).Where(x => x.ClassStuffRel_Stuff_Ref == long.Parse(Detail_Stuff_Ref)).Count() > 0)
                    {
                        var cs = Edu_ClassStuffRel.SelectAllEdu_ClassStuffRel(registration.Registration_Class_Ref).Where(x => x.ClassStuffRel_Stuff_Ref == long.Parse(Detail_Stuff_Ref)).First();
                        cs.ClassStuffRel_Price = cs.ClassStuffRel_Price == 0 ? cs.Stuff_SaleAmount : cs.ClassStuffRel_Price;
                        if (decimal.Parse(Detail_Price) < cs.ClassStuffRel_Price)
                        {
                            TempData["Error"] += "قیمت کمتر از حداقل قیمت تعریف شده است.";
                            return Redirect("/Branch/Registration/Invoice/" + Registration_ID + "?ActiveTab=" + RegisterMode);
                        }
                    }
                    else if (user.UserBranchRel_Permission[944] == '0' && decimal.Parse(Detail_Price) < s.Stuff_SaleAmount)
                    {
                        TempData["Error"] = "قیمت کمتر از حداقل قیمت تعریف شده است.";
                        return Redirect("/Branch/Registration/Invoice/" + Registration_ID + "?ActiveTab=" + RegisterMode);
                    }
                    // The line is loaded by Detail_ID even when it is "0". The same id then
                    // decides between insert and update.
                    var detail = DocumentDetails.SelectDocumentDetails(Convert.ToInt64(Detail_ID));
                    // Tax is parsed as a whole number, so "9.5" throws and ends in the catch.
                    detail.DocumentDtl_AddedTax = Int32.Parse(Detail_Tax);
                    // Count is parsed as decimal and converted to int, which rounds ties to the
                    // even integer. "2.5" becomes 2 and "3.5" becomes 4.
                    detail.DocumentDtl_Count = Convert.ToInt32(decimal.Parse(Detail_Count));
                    detail.DocumentDtl_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Detail_Description));
                    detail.DocumentDtl_Discount = decimal.Parse(Detail_Discount);
                    detail.DocumentDtl_Document_Ref = documentId;
                    detail.DocumentDtl_Storage_Ref = defaultStorage.Storage_ID;
                    detail.DocumentDtl_Stuff_Ref = long.Parse(Detail_Stuff_Ref);
                    detail.DocumentDtl_UnitPrice = decimal.Parse(Detail_Price);
                    if (Detail_ID == "0")
                        DocumentDetails.InsertStr_DocumentDtl(ref detail, yearId);
                    else
                        DocumentDetails.UpdateStr_DocumentDtl(detail, yearId);
                }
                else
                {
                    var orderId = Convert.ToInt64(Order_ID);
                    if (Order_ID == "0")
                    {
                        var order = new Str_Order();
                        order.Order_Branch_Ref = branchId;
                        order.Order_Year_Ref = yearId;
                        order.Order_Customer_Ref = registration.Registration_Student_Ref;
                        order.Order_User_Ref = userId;
                        order.Order_Registration_Ref = registration.Registration_ID;
                        order.Order_Department_Ref = cls.Class_Department_Ref;
                        order.Order_Term_Ref = cls.Class_Term_Ref;
                        order.Order_Archive = true;
                        order.Order_Cancel = false;
                        order.Order_Date = DateTime.Now;
                        order.Order_Description = "";
                        order.Order_Discount = 0;
                        order.Order_Fare = 0;
                        order.Order_Prepayment = 0;
                        order.Order_PercDiscount = 0;
                        order.Order_Number = Str_Order.SelectStr_OrderMaxNumber(yearId, branchId) + 1;
                        Str_Order.InsertStr_Order(ref order);
                        orderId = order.Order_ID;
                    }
                    var user = Pub_UserBranchRel.SelectPub_UserBranchRel(null, userId, branchId);
                    if (user.UserBranchRel_Permission[944] == '0' && Edu_ClassStuffRel.SelectAllEdu_ClassStuffRel(registration.Registration_Class_Ref).Where(x => x.ClassStuffRel_Stuff_Ref == long.Parse(Detail_Stuff_Ref)).Count() > 0)
                    {
                        var cs = Edu_ClassStuffRel.SelectAllEdu_ClassStuffRel(registration.Registration_Class_Ref).Where(x => x.ClassStuffRel_Stuff_Ref == long.Parse(Detail_Stuff_Ref)).First();
                        cs.ClassStuffRel_Price = cs.ClassStuffRel_Price == 0 ? cs.Stuff_SaleAmount : cs.ClassStuffRel_Price;
                        if (decimal.Parse(Detail_Price) < cs.ClassStuffRel_Price)
                        {
                            TempData["Error"] = "قیمت کمتر از حداقل قیمت تعریف شده است.";
                            return Redirect("/Branch/Registration/Invoice/" + Registration_ID + "?ActiveTab=" + RegisterMode);
                        }
                    }
                    else if (user.UserBranchRel_Permission[944] == '0')
                    {
                        var s = Str_Stuff.SelectStr_Stuff(Convert.ToInt64(Detail_Stuff_Ref));
                        if (decimal.Parse(Detail_Price) < s.Stuff_SaleAmount)
                        {
                            TempData["Error"] = "قیمت کمتر از حداقل قیمت تعریف شده است.";
                            return Redirect("/Branch/Registration/Invoice/" + Registration_ID + "?ActiveTab=" + RegisterMode);
                        }
                    }
                    // The order line follows the same pattern as the document line, without a
                    // storage ref and without the year id on save.
                    var detail = OrderDetails.SelectOrderDetails(Convert.ToInt64(Detail_ID));
                    detail.OrderDtl_AddedTax = Int32.Parse(Detail_Tax);
                    detail.OrderDtl_Count = Convert.ToInt32(decimal.Parse(Detail_Count));
                    detail.OrderDtl_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Detail_Description));
                    detail.OrderDtl_Discount = decimal.Parse(Detail_Discount);
                    detail.OrderDtl_Order_Ref = orderId;
                    detail.OrderDtl_Stuff_Ref = long.Parse(Detail_Stuff_Ref);
                    detail.OrderDtl_UnitPrice = decimal.Parse(Detail_Price);
                    if (Detail_ID == "0")
                        OrderDetails.InsertStr_OrderDtl(ref detail);
                    else
                        OrderDetails.UpdateStr_OrderDtl(detail);
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Registration/Invoice/" + Registration_ID + "?ActiveTab=" + RegisterMode);
        }

        /// <summary>
        /// Deletes one material line. Document lines are deleted only when CanDeleteStr_DocumentDtl
        /// allows it; order lines are deleted without that test. Both kinds are blocked once the
        /// registration has an accounting entry.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult StuffDelete(long ID = 0, string DeleteMode = "Document", string Registration_ID = "0")
        {
            try
            {
                if (Acc_RegistrationRel.ExistsAcc_RegistrationRel(long.Parse(Registration_ID)))
                {
                    TempData["Error"] = @"امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                    return Redirect("/Branch/Registration/Invoice/" + Registration_ID + "?ActiveTab=" + DeleteMode);
                }
                if (DeleteMode == "Document")
                {
                    if (Str_DocumentDtl.CanDeleteStr_DocumentDtl(ID))
                        Str_DocumentDtl.DeleteStr_DocumentDtl(ID);
                    else
                        TempData["Error"] = "امکان حذف وجود ندارد";
                }
                else
                    Str_OrderDtl.DeleteStr_OrderDtl(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Registration/Invoice/" + Registration_ID + "?ActiveTab=" + DeleteMode);
        }

        /// <summary>
        /// Lists a registration's discounts as filtered for the cookie's user. It adds the final
        /// salary and the remaining balance from RegistrationPrices for the partial view.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Discount(long ID = 0)
        {
            var model = new List<RegistrationDiscount>();
            ViewBag.FinalSalary = 0;
            ViewBag.Remain = 0;
            try
            {
                var userId = 0L;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"])) userId = long.Parse(cookie["UserID"]);
                }
                model = RegistrationDiscount.SelectAllRegistrationDiscount(ID, userId);
                var prices = RegistrationPrices.SelectRegistrationPrices(ID);
                ViewBag.FinalSalary = prices.Registration_FinalSalary;
                ViewBag.Remain = prices.Registration_Remain;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Registration/Discount.cshtml", model);
        }

        /// <summary>
        /// Adds a manual discount (RegistrationDiscount_ID "0") or updates one, after
        /// CanInsertEdu_RegistrationDiscount accepts the registration, type, value and id. The
        /// value is stored as entered, with no percent conversion, and the description is stored
        /// without normalisation.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult DiscountRegister(string RegistrationDiscount_ID = "0", string RegistrationDiscount_Registration_Ref = "0", string RegistrationDiscount_DiscountType_Ref = "0"
            , string RegistrationDiscount_Value = "0", string RegistrationDiscount_Desc = "")
        {
            try
            {
                if (Acc_RegistrationRel.ExistsAcc_RegistrationRel(long.Parse(RegistrationDiscount_Registration_Ref)))
                {
                    TempData["Error"] = @"امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                    return Redirect("/Branch/Registration/Discount/" + RegistrationDiscount_Registration_Ref);
                }
                if (Edu_RegistrationDiscount.CanInsertEdu_RegistrationDiscount(Convert.ToInt64(RegistrationDiscount_Registration_Ref), Convert.ToInt64(RegistrationDiscount_DiscountType_Ref)
                    , decimal.Parse(RegistrationDiscount_Value), Convert.ToInt64(RegistrationDiscount_ID)))
                {
                    var d = new Edu_RegistrationDiscount();
                    d.RegistrationDiscount_ID = Convert.ToInt64(RegistrationDiscount_ID);
                    d.RegistrationDiscount_Registration_Ref = Convert.ToInt64(RegistrationDiscount_Registration_Ref);
                    d.RegistrationDiscount_DiscountType_Ref = Convert.ToInt64(RegistrationDiscount_DiscountType_Ref);
                    d.RegistrationDiscount_Value = decimal.Parse(RegistrationDiscount_Value);
                    d.RegistrationDiscount_Desc = RegistrationDiscount_Desc;
                    if (RegistrationDiscount_ID == "0")
                        Edu_RegistrationDiscount.InsertEdu_RegistrationDiscount(ref d);
                    else
                        Edu_RegistrationDiscount.UpdateEdu_RegistrationDiscount(d);
                    TempData["Message"] = "تخفیف ثبت شد.";
                }
                else
                {
                    TempData["Error"] = "امکان ثبت تخفیف وجود ندارد";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Registration/Discount/" + RegistrationDiscount_Registration_Ref);
        }

        /// <summary>
        /// Deletes a discount by its own id. Registration_ID is used only for the accounting-entry
        /// check and for the redirect.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult DiscountDelete(long ID = 0, string Registration_ID = "0")
        {
            try
            {
                if (Acc_RegistrationRel.ExistsAcc_RegistrationRel(long.Parse(Registration_ID)))
                {
                    TempData["Error"] = @"امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                    return Redirect("/Branch/Registration/Discount/" + Registration_ID);
                }
                Edu_RegistrationDiscount.DeleteEdu_RegistrationDiscount(ID);
                TempData["Message"] = "تخفیف حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Registration/Discount/" + Registration_ID);
        }

        /// <summary>
        /// Returns true when fullPath, after segments such as ".." are resolved, lies under the
        /// site's Files folder. The root gets a trailing separator first, so a sibling folder such
        /// as "Files2" does not match. The comparison ignores case, so a path under ...\files\
        /// matches ...\Files\.
        /// </summary>
        private bool IsInFilesFolder(string fullPath)
        {
            var root = Path.GetFullPath(Server.MapPath("/Files/"));
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
                root += Path.DirectorySeparatorChar;
            return Path.GetFullPath(fullPath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Sends the first template returned for kind 7, this branch and true to every SMS-enabled
        /// phone of the registration's student. With no template, nothing is sent. ReplaceFields
        /// fills the template from the registration, and the class-times placeholder token is then
        /// expanded.
        /// </summary>
        private void SendRegistrationSms(long registrationId, long branchId)
        {
            var templateList = SmsTemplate.SelectAllSmsTemplate(7, branchId, true);
            if (templateList.Count <= 0) return;
            var registration = Registration.SelectRegistration(registrationId);
            var template = templateList.First();
            var sms = new Sms(branchId);
            var msg = Sms_Field.ReplaceFields(7, template.Template_Text, registration);
            if (msg.Contains("[زمان برگزاری]"))
            {
                var classTimes = "";
                foreach (var ct in ClassTimes.SelectAllClassTimes(registration.Registration_Class_Ref))
                {
                    // Each meeting is written as day, begin time, separator and end time, followed
                    // by " - ". The Trim below removes the trailing separator, so two meetings end
                    // up with a single " - " between them.
                    classTimes += GlobalFunctions.GetDayOfWeek(ct.ClassTime_Day) + " " + ct.ClassTime_BeginTime + "تا" + ct.ClassTime_EndTime + " - ";
                }
                msg = msg.Replace("[زمان برگزاری]", classTimes.Trim('-', ' ').TrimEnd());
            }
            foreach (var phone in CustomerPhone.SelectAllCustomerPhone(registration.Registration_Student_Ref))
            {
                if (phone.CustomerPhoneRel_Sms)
                {
                    sms.SendSMS(phone.CustomerPhoneRel_Phone, msg);
                }
            }
        }

        /// <summary>
        /// Sends the text to every registration of a class, filling fields per registration with
        /// ReplaceFields using kind 4. Only phones that are SMS-enabled and whose phone type id
        /// appears in PhoneTypeList receive it. The list is split on commas as plain text: the
        /// default "[]" matches no type, and "[1,2]" yields "[1" and "2]", which match neither 1
        /// nor 2. The result is plain text, either a success line or the exception message.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Sms(string ClassID = "0", string Sms_Text = "", string PhoneTypeList = "[]")
        {
            try
            {
                var phoneTypes = new string[0];
                var branchId = 0L;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) branchId = long.Parse(cookie["BranchID"]);
                }
                var sms = new Sms(branchId);
                if (!string.IsNullOrEmpty(PhoneTypeList)) phoneTypes = PhoneTypeList.Split(',');
                foreach (var item in Registration.SelectAllRegistration(1, int.MaxValue, null, Convert.ToInt64(ClassID), true, null, null, null, null, null, null, null, null, null, null, null, null, null))
                {
                    var msg = Sms_Field.ReplaceFields(4, Sms_Text, item);
                    foreach (var phone in CustomerPhone.SelectAllCustomerPhone(item.Registration_Student_Ref))
                    {
                        if (phoneTypes.Contains(phone.CustomerPhoneRel_PhoneType_Ref.ToString()) && phone.CustomerPhoneRel_Sms)
                        {
                            sms.SendSMS(phone.CustomerPhoneRel_Phone, msg);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return Content(ex.Message);
            }
            return Content("پیامک فرستاده شد");
        }

        /// <summary>
        /// Sends an internal message to each student of the class who has a non-empty user id, with
        /// the signed-in user's User_UserID as sender. ReplaceFields with kind 4 fills the body per
        /// registration.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Message(string ClassID = "0", string Message_Body = "", string Message_Subject = "")
        {
            try
            {
                var branchId = 0L;
                var companyId = 0L;
                var userId = 0L;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) companyId = long.Parse(cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) branchId = long.Parse(cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"])) userId = long.Parse(cookie["UserID"]);
                }
                var senderId = Pub_User.SelectPub_User(userId).User_UserID;
                var error = "";
                // Attachments from Request.Files are stored once, and the returned files are
                // passed to every message. A non-empty error is kept in TempData, and sending
                // still continues.
                var files = Messages.InsertMessageFiles(Request.Files, Server, companyId, ref error);
                if (!string.IsNullOrEmpty(error)) TempData["Error"] = error;
                foreach (var item in Registration.SelectAllRegistration(1, int.MaxValue, null, Convert.ToInt64(ClassID), true, null, null, null, null, null, null, null, null, null, null, null, null, null))
                {
                    if (item.Student_UserID != null && item.Student_UserID != Guid.Empty && item.Student_UserID != null)
                    {
                        var msg = Sms_Field.ReplaceFields(4, Message_Body, item);
                        Messages.SendMessage(msg, companyId, branchId, Message_Subject, senderId, item.Student_UserID.Value
                            , files);
                    }
                }
            }
            catch (Exception ex)
            {
                return Content(ex.Message);
            }
            return Content("پیام فرستاده شد");
        }
    }
}
