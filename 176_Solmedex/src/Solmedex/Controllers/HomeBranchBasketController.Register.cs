/*
 * Turns a guest's branch basket into records and starts an online payment. Register first checks
 * the basket: it must not be empty, capacities must not be full, the amount must reach the forced
 * minimum, and the national code must be valid. It then finds or creates the membership user and
 * the customer. For each basket item it writes a class registration, a waiting-list entry or an
 * exam entry, plus stock sale documents for any chosen class or course stuffs. IDs of items with a
 * positive price are collected, an online payment row and one detail row per ID are inserted, and
 * the gateway type of GatewayID decides how the customer is sent to pay. The callback actions,
 * such as Pasargad and Payir, later load that payment row and its details by the same order ID.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using System.Xml.Serialization;
using System.IO;
using Newtonsoft.Json;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public partial class HomeBranchBasketController : Controller
    {
        #region Register
        /// <summary>
        /// All parameters arrive as strings from the basket form. ClassStuffList and
        /// CourseStuffList are comma-separated stuff relation IDs, UserAmount is the amount the
        /// customer chose to pay, and GatewayID selects the gateway row. Every exit is a redirect:
        /// to the basket with TempData["Error"], to the login page, or to a gateway page.
        /// </summary>
        public ActionResult Register(long BranchID = 0,
        string ClassStuffList = "",
        string CourseStuffList = "",
        string Customer_FName = "",
        string Customer_LName = "",
        string Customer_Sex = "0",
        string Customer_NCode = "",
        string Customer_Email = "",
        string Customer_Pass = "",
        string Customer_Phone = "",
        string Customer_Country_Ref = "0",
        string Customer_Mobile = "",
        string Customer_Address = "",
        string UserAmount = "0",
        string Amount = "0",
        string ForceSalary = "0",
        string GatewayID = "0")
        {
            //اصلاح نام و نام خانوادگی و کد ملی
            Customer_FName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_FName));
            // Every text field goes through the same two steps. Persian or Arabic digits become
            // English digits, then Arabic letter forms become Persian ones, so lookups by national
            // code and stored names all use one spelling.
            Customer_LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_LName));
            Customer_NCode = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_NCode));
            Customer_Address = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_Address));
            Customer_Mobile = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_Mobile));
            Customer_Phone = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_Phone));
            Customer_Email = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_Email));

            try
            {
                //بررسی وجود مورد در سبد
                Guid guid = GetGuestID();
                // The basket belongs to the guest GUID from GetGuestID. When no class rows are
                // counted for this branch, the customer is sent back before anything is written.
                if (Registrations.SelectBasketClassCount(guid, null, BranchID) <= 0)
                {
                    TempData["Error"] = "سبد ثبت نام شما خالی می باشد";
                    return Redirect("/home/branch/" + BranchID + "/basket");
                }

                // Department and term are taken from the items in loop order. When the basket
                // mixes departments, the last item decides what goes on the online payment row.
                long? DepartmentID = null;
                long? TermID = null;
                // This one list drives the capacity checks, the price sums and all the record
                // inserts below.
                var items = BasketItem.Portal_SelectAllBasketItems(BranchID, false, guid, null);

                foreach (BasketItem item in items)
                {
                    if (item.Item_Type == "reg")
                    {
                        Classes myClass = Classes.SelectClasses(item.Item_ID);
                        // A class is full once registered students reach capacity, for example 20
                        // of 20. Unlike exams, classes have no "0 means unlimited" case.
                        if (myClass.RegisteredStudentsCount >= myClass.Class_Capacity)
                        {
                            TempData["Error"] = "ظرفیت کلاس با کد " + myClass.Class_ID + " تکمیل شده است و ثبت نام جدید قابل انجام نیست.";
                            return Redirect("/home/branch/" + BranchID + "/basket");
                        }
                        DepartmentID = myClass.Class_Department_Ref;
                        TermID = myClass.Class_Term_Ref;
                    }
                    else if (item.Item_Type == "exam")
                    {
                        FreeExams ex = FreeExams.SelectFreeExams(item.Item_ID);
                        // For exams, a capacity of 0 means no limit. So 35 registered against
                        // capacity 0 passes, while 30 registered against capacity 30 is rejected.
                        if (ex.RegisteredCount >= ex.FreeExam_Capacity && ex.FreeExam_Capacity != 0)
                        {
                            TempData["Error"] = "ظرفیت آزمون " + ex.FreeExam_Name + " تکمیل شده است و ثبت نام جدید قابل انجام نیست.";
                            return Redirect("/home/branch/" + BranchID + "/basket");
                        }
                        DepartmentID = ex.FreeExam_Department_Ref;
                        TermID = ex.FreeExam_Term_Ref;
                    }
                    else if (item.Item_Type == "examSession")
                    {
                        Edu_FreeExamSession exSession = Edu_FreeExamSession.SelectEdu_FreeExamSession(item.Item_ID);
                        // A session item is resolved to its parent exam. The exam's name goes into
                        // the message, and its department and term are the ones used.
                        FreeExams ex = FreeExams.SelectFreeExams(exSession.FreeExamSession_FreeExam_Ref);
                        if (exSession.RegisteredCount >= exSession.FreeExamSession_Capacity && exSession.FreeExamSession_Capacity != 0)
                        {
                            TempData["Error"] = "ظرفیت جلسه آزمون " + ex.FreeExam_Name + " تکمیل شده است و ثبت نام جدید قابل انجام نیست.";
                            return Redirect("/home/branch/" + BranchID + "/basket");
                        }
                        DepartmentID = ex.FreeExam_Department_Ref;
                        TermID = ex.FreeExam_Term_Ref;
                    }
                    else if (item.Item_Type == "wait")
                    {
                        // Waiting-list items carry department and term on the basket row itself.
                        // Any other Item_Type leaves both values unchanged.
                        DepartmentID = item.Department_ID;
                        TermID = item.Term_ID;
                    }
                }

                Pub_Branch MyBranch = Pub_Branch.SelectPub_Branch(BranchID);
                long CompanyID = MyBranch.Branch_Company_Ref;
                // This is called before any code below reads MyWebSite.MoneyUnit or MoneyUnitText;
                // the gateway branches use the unit to scale the amount.
                MyWebSite.GetCompanyMoneyUnit(CompanyID);

                // If the branch has no settings row, a new object with default field values is
                // used, so every setting flag reads false. The wait and free-exam settings below
                // follow the same rule.
                Por_RegSetting RegSetting = new Por_RegSetting();
                var regSettings = Por_RegSetting.SelectAllPor_RegSetting(BranchID);
                if (regSettings.Count > 0)
                {
                    RegSetting = regSettings.First();
                }

                Por_WaitSetting WaitSetting = new Por_WaitSetting();
                var waitSettings = Por_WaitSetting.SelectAllPor_WaitSetting(BranchID);
                if (waitSettings.Count > 0)
                {
                    WaitSetting = waitSettings.First();
                }

                Por_FreeExamSetting FreeExamSetting = new Por_FreeExamSetting();
                var freeExamSettings = Por_FreeExamSetting.SelectAllPor_FreeExamSetting(BranchID);
                if (freeExamSettings.Count > 0)
                {
                    FreeExamSetting = freeExamSettings.First();
                }

                //پرداخت اینترنتی
                string Notes = "پرداخت اینترنتی";

                // Price is the full basket total and ForcePrice is the minimum that must be paid
                // now. For example, salaries of 300000 and 200000 with forced parts of 100000 and
                // 50000 give Price 500000 and ForcePrice 150000.
                decimal Price = items.Sum(x => x.Item_Salary);
                decimal ForcePrice = items.Sum(x => x.Item_ForceSalary);
                decimal UsePrice;

                // UserAmount is parsed with the current culture. Text that does not parse sends
                // the customer back with a correction message.
                if (!Decimal.TryParse(UserAmount, out UsePrice))
                {
                    TempData["Error"] = "لطفاً مبلغ را تصحیح نمایید";
                    return Redirect("/home/branch/" + BranchID + "/basket");
                }
                // With ForcePrice at 150000, a UserAmount of 120000 is refused, while 150000 or
                // more is accepted.
                if (UsePrice < ForcePrice)
                {
                    TempData["Error"] = "مبلغ وارد شده کمتر از حداقل پرداخت است!";
                    return Redirect("/home/branch/" + BranchID + "/basket");
                }

                //چک کردن کد ملی
                if (Pub_Country.SelectPub_Country(long.Parse(Customer_Country_Ref)).Country_IsMain && !GlobalFunctions.CheckMelliCode(Customer_NCode))
                {
                    // This is reached only when the chosen country is marked as main and the code
                    // fails CheckMelliCode. Customer_Country_Ref must be numeric, or long.Parse
                    // throws into the outer catch.
                    TempData["Error"] = "کد ملی نامعتبر است.";
                    return Redirect("/home/branch/" + BranchID + "/basket");
                }

                // The national code is used as the membership user name. An existing user is
                // reused as it is, and the password typed here is applied only when a new user is
                // created.
                MembershipUser aspUser = Membership.GetUser(Customer_NCode);
                bool isNewUser = aspUser == null;
                if (aspUser == null)
                {
                    aspUser = Membership.CreateUser(Customer_NCode, Customer_Pass);
                }

                // The e-mail is written only for a newly created user; an existing user's e-mail
                // is left untouched.
                if (isNewUser && aspUser.Email != Customer_Email)
                {
                    aspUser.Email = Customer_Email;
                    Membership.UpdateUser(aspUser);
                }
                // New and existing users alike get the Student role if they do not already have
                // it.
                if (aspUser != null && !Roles.IsUserInRole(aspUser.UserName, "Student"))
                {
                    Roles.AddUserToRole(aspUser.UserName, "Student");
                }

                #region Insert Customer
                // Customers are looked up by national code within the company, and a Customer_ID
                // above zero means one already exists.
                var customer = Pub_Customer.SelectPub_Customer(Customer_NCode, CompanyID, null, null);
                if (customer.Customer_ID > 0)
                {
                    // An existing customer who is already linked to this branch must log in
                    // instead, so the flow stops here before any registration is written.
                    if (BranchCustomer.ExistsBranchCustomer(BranchID, customer.Customer_ID))
                    {
                        TempData["Error"] = "کد ملی قبلاً استفاده شده است. لطفاً وارد سیستم شوید.";
                        return Redirect("/home/login");
                    }

                    bool confirmed = false;
                    // Confirmation follows the registration setting when the basket holds any
                    // class, and the waiting-list setting otherwise. A basket with only exams
                    // links the customer unconfirmed.
                    if (items.Count(x => x.Item_Type == "reg") > 0)
                    {
                        confirmed = RegSetting.RegSetting_GuestOK;
                    }
                    else if (items.Count(x => x.Item_Type == "wait") > 0)
                    {
                        confirmed = WaitSetting.WaitSetting_GuestOK;
                    }
                    // An existing customer from another branch of the company is only linked to
                    // this branch. The name, phones and address typed in the form are not applied
                    // to that customer.
                    InsertBranchCustomer(customer.Customer_ID, CompanyID, BranchID, confirmed);
                }
                else
                {
                    // A new customer is tied to the membership user through its provider key,
                    // which is parsed as a Guid.
                    customer.Customer_UserID = Guid.Parse(aspUser.ProviderUserKey.ToString());
                    customer.Customer_Company_Ref = CompanyID;                    
                    customer.Customer_FName = Customer_FName;
                    customer.Customer_LName = Customer_LName;
                    // Fields the form does not collect are filled with empty strings, nulls or
                    // fixed defaults.
                    customer.Customer_LFName = "";
                    customer.Customer_LLName = "";
                    customer.Customer_Father = "";
                    customer.Customer_NCode = Customer_NCode;
                    customer.Customer_Shsh = "";
                    customer.Customer_SerialSh = "";
                    customer.Customer_BirthDay = null;
                    customer.Customer_BirthLocation = "";
                    customer.Customer_ExportFrom = "";
                    // Customer_Sex must fit in a byte; any other value makes byte.Parse throw into
                    // the outer catch.
                    customer.Customer_Sex = byte.Parse(Customer_Sex);
                    customer.Customer_MarriageType = 0;
                    customer.Customer_MarriageDate = null;
                    customer.Customer_Description = "";
                    customer.Customer_Address = Customer_Address;
                    customer.Customer_PostalCode = "";
                    customer.Customer_Email = Customer_Email;
                    customer.Customer_Diploma_Ref = null;
                    customer.Customer_Education_Ref = null;
                    customer.Customer_Education_Status = null;
                    customer.Customer_University = "";
                    customer.Customer_DiplomaYear = "";
                    customer.Customer_Average = "";
                    customer.Customer_Job_Ref = null;
                    customer.Customer_JobPlaceName = "";
                    customer.Customer_JobPlaceType = "";
                    customer.Customer_JobUnit = "";
                    customer.Customer_JobDeanery = "";
                    customer.Customer_JobHistory = "";
                    customer.Customer_JobPhone = "";
                    customer.Customer_JobEmail = "";
                    customer.Customer_JobAddress = "";
                    // A country of "0" means none and is stored as null; any other value must
                    // parse as a long.
                    if (Customer_Country_Ref == "0")
                    {
                        customer.Customer_Country_Ref = null;
                    }
                    else
                    {
                        customer.Customer_Country_Ref = long.Parse(Customer_Country_Ref);
                    }
                    customer.Customer_Religion_Ref = null;
                    customer.Customer_Province_Ref = null;
                    customer.Customer_City_Ref = null;
                    customer.Customer_RegDate = DateTime.Now;
                    customer.Customer_IsCompany = false;
                    customer.Customer_Active = true;
                    customer.Customer_CompanyType = (byte)CompanyType.Noe_1;
                    customer.Customer_RFID = "";
                    customer.Customer_Barcode = "";
                    customer.Customer_Picture = "";
                    customer.Customer_Bank = "";
                    customer.Customer_AccountNo = "";
                    customer.Customer_CardNo = "";
                    customer.Customer_Sheba = "";
                    customer.Customer_InsuranceNo = "";
                    // The insert takes the customer by ref and fills Customer_ID, which every
                    // later record refers to.
                    Pub_Customer.InsertPub_Customer(ref customer);

                    bool confirmed = false;
                    if (items.Count(x => x.Item_Type == "reg") > 0)
                    {
                        confirmed = RegSetting.RegSetting_GuestOK;
                    }
                    else if (items.Count(x => x.Item_Type == "wait") > 0)
                    {
                        confirmed = WaitSetting.WaitSetting_GuestOK;
                    }
                    InsertBranchCustomer(customer.Customer_ID, CompanyID, BranchID, confirmed);

                    // A new customer always gets two phone rows: type 1 from Customer_Phone and
                    // type 2 from Customer_Mobile, even when the text is empty. Only the mobile
                    // row is flagged for SMS.
                    CustomerPhone homephone = new CustomerPhone();
                    homephone.CustomerPhoneRel_ID = 0;
                    homephone.CustomerPhoneRel_Customer_Ref = customer.Customer_ID;
                    homephone.CustomerPhoneRel_Phone = Customer_Phone;
                    homephone.CustomerPhoneRel_PhoneCaption = "";
                    homephone.CustomerPhoneRel_PhoneType_Ref = 1;
                    homephone.CustomerPhoneRel_Sms = false;
                    CustomerPhone.InsertPub_CustomerPhoneRel(ref homephone);

                    CustomerPhone mobilephone = new CustomerPhone();
                    mobilephone.CustomerPhoneRel_ID = 0;
                    mobilephone.CustomerPhoneRel_Customer_Ref = customer.Customer_ID;
                    mobilephone.CustomerPhoneRel_Phone = Customer_Mobile;
                    mobilephone.CustomerPhoneRel_PhoneCaption = "";
                    mobilephone.CustomerPhoneRel_PhoneType_Ref = 2;
                    mobilephone.CustomerPhoneRel_Sms = true;
                    CustomerPhone.InsertPub_CustomerPhoneRel(ref mobilephone);
                }
                #endregion

                // The branch's default storage and the company's current year are shared by every
                // stock document and stock count below.
                Str_Storage Storage = Str_Storage.SelectBranch_DefaultStorage(BranchID);
                long MyYear = Payment.GetCurrentYear(CompanyID);

                #region Classes
                List<Edu_ClassStuffRel> classStuffs = new List<Edu_ClassStuffRel>();
                if (!String.IsNullOrEmpty(ClassStuffList))
                {
                    // Each comma-separated part must be a number. For example, "5,,6" makes
                    // long.Parse throw on the empty part. The course list below follows the same
                    // rule.
                    foreach (string str in ClassStuffList.Split(','))
                    {
                        classStuffs.Add(Edu_ClassStuffRel.SelectEdu_ClassStuffRel(long.Parse(str)));
                    }
                }
                #endregion

                #region Courses
                List<CourseStuff> courseStuffs = new List<CourseStuff>();
                if (!String.IsNullOrEmpty(CourseStuffList))
                {
                    foreach (string str in CourseStuffList.Split(','))
                    {
                        courseStuffs.Add(CourseStuff.SelectCourseStuff(long.Parse(str)));
                    }
                }
                #endregion

                // regs, waits and exams collect, as comma-separated text, the IDs of created
                // records that still need paying. They decide which payment detail rows are
                // written later.
                Sms objsms = new Sms(BranchID);
                string regs = "";
                string waits = "";
                string exams = "";

                foreach (BasketItem item in items)
                {
                    if (item.Item_Type == "reg")
                    {
                        Classes cls = Classes.SelectClasses(item.Item_ID);
                        Edu_Course cou = Edu_Course.SelectEdu_Course(cls.Class_Course_Ref);

                        #region Insert Registration
                        // Amounts come from the basket row rather than the class, so the
                        // registration keeps the price the customer saw in the basket.
                        Edu_Registration reg = new Edu_Registration();
                        reg.Registration_ID = 0;
                        reg.Registration_Class_Ref = cls.Class_ID;
                        reg.Registration_Student_Ref = customer.Customer_ID;
                        reg.Registration_IsCompany = false;
                        reg.Registration_OrgSalary = 0;
                        reg.Registration_Suspended = false;
                        reg.Registration_RegDate = DateTime.Now.Date;
                        // Tax and forced tax are copied from the branch only when the matching
                        // registration setting is on; otherwise they are zero.
                        reg.Registration_Tax = RegSetting.RegSetting_TaxRegistration ? MyBranch.Branch_Tax : 0;
                        reg.Registration_ForceTax = RegSetting.RegSetting_ForceTaxRegistration ? MyBranch.Branch_ForceTax : 0;
                        reg.Registration_Description = "";
                        reg.Registration_Salary = item.BasketDtl_Salary;
                        reg.Registration_SessionSalary = item.BasketDtl_SessionSalary;
                        reg.Registration_SessionCount = item.BasketDtl_SessionCount;
                        reg.Registration_User_Ref = null;
                        reg.Registration_Unit = cou.Course_Unit;
                        reg.Registration_CancelDesc = "";
                        reg.Registration_Canceled = false;
                        // Registration_Ok follows the guest setting, and it also decides whether
                        // the online class is updated below.
                        reg.Registration_Ok = RegSetting.RegSetting_GuestOK;
                        reg.Registration_FromWeb = true;
                        Edu_Registration.InsertEdu_Registration(ref reg);

                        // The basket row is marked done only when the insert returned an ID.
                        if (reg.Registration_ID > 0)
                        {
                            Por_BasketDtl.UpdatePor_BasketDtl_OK(item.BasketDtl_ID, true);
                        }
                        #endregion

                        #region Class Discounts
                        var classDiscounts = ClassDiscount.SelectAllClassDiscount(cls.Class_ID, null, true);

                        foreach (ClassDiscount classDiscount in classDiscounts)
                        {
                            // The amount is a fixed value unless the discount type is percent. In
                            // that case it is a share of the registration salary: 10 on a salary
                            // of 2000000 gives 200000. Each discount becomes its own registration
                            // discount row.
                            decimal _Value = Convert.ToDecimal(classDiscount.ClassDiscountRel_Amount);
                            if (classDiscount.DiscountType_Type == (int)Structures.DiscountType.Percent)
                            {
                                _Value = (reg.Registration_Salary * Convert.ToDecimal(classDiscount.ClassDiscountRel_Amount) / 100);
                            }

                            Edu_RegistrationDiscount _regDis = new Edu_RegistrationDiscount();
                            _regDis.RegistrationDiscount_Registration_Ref = reg.Registration_ID;
                            _regDis.RegistrationDiscount_DiscountType_Ref = classDiscount.ClassDiscountRel_DiscountType_Ref;
                            _regDis.RegistrationDiscount_Value = _Value;
                            _regDis.RegistrationDiscount_Desc = "";
                            Edu_RegistrationDiscount.InsertEdu_RegistrationDiscount(ref _regDis);
                        }
                        #endregion

                        #region Document,DocumentDtl
                        // Only stuffs whose relation belongs to this class produce a sale
                        // document, with at most one document per registration.
                        List<Edu_ClassStuffRel> myClassStuffRels = classStuffs.Where(x => x.ClassStuffRel_Class_Ref == cls.Class_ID).ToList();
                        if (myClassStuffRels.Count > 0)
                        {
                            #region Insert Document
                            Str_Document _Document = new Str_Document();
                            // item.Branch_ID.Value throws if the basket row has no branch.
                            _Document.Document_Branch_Ref = item.Branch_ID.Value;
                            _Document.Document_Year_Ref = MyYear;
                            _Document.Document_Customer_Ref = customer.Customer_ID;
                            _Document.Document_User_Ref = null;
                            _Document.Document_Storage_Ref = Storage.Storage_ID;
                            _Document.Document_Registration_Ref = reg.Registration_ID;
                            _Document.Document_Department_Ref = cls.Class_Department_Ref;
                            _Document.Document_Term_Ref = cls.Class_Term_Ref;
                            _Document.Document_Archive = true;
                            _Document.Document_DocumentKind_Ref = (long)DocumentKind.Sale;//فروش
                            _Document.Document_Cancel = false;
                            _Document.Document_Date = DateTime.Now;
                            _Document.Document_Description = "";
                            _Document.Document_Discount = 0;
                            _Document.Document_Fare = 0;
                            _Document.Document_Prepayment = 0;
                            _Document.Document_PercDiscount = 0;
                            _Document.Document_ReceiveType = (byte)Structures.ReceiveType.DirectAccount;
                            _Document.Document_ReceiveStatus = (byte)Structures.ReceiveStatus.NoReceive;
                            _Document.Document_TrackingCode = "";
                            _Document.Document_Ok = RegSetting.RegSetting_GuestOK;
                            _Document.Document_FromWeb = true;
                            // The document number is the highest sale document number for this
                            // year and branch plus one, read just before the insert.
                            _Document.Document_Number = Str_Document.SelectStr_DocumentMaxNumber(MyYear, (long)DocumentKind.Sale, BranchID, null) + 1;
                            Str_Document.InsertStr_Document(ref _Document);
                            #endregion

                            #region Insert DocumentDtl
                            foreach (Edu_ClassStuffRel classStuff in myClassStuffRels)
                            {
                                int _Count = 1;
                                // A stuff tied to sessions is counted once per session, so a
                                // 12-session registration gives 12; every other stuff counts 1.
                                if (classStuff.ClassStuffRel_Type == (byte)Structures.ClassStuffRelType.Session)
                                {
                                    _Count = reg.Registration_SessionCount;
                                }
                                Str_Stuff _Stuff = Str_Stuff.SelectStr_Stuff(classStuff.ClassStuffRel_Stuff_Ref);
                                // A stuff that tracks stock is added only when the storage holds
                                // at least the needed count. A line that falls short is skipped
                                // without an error.
                                if (_Stuff.Stuff_CheckStock == false || Str_Stuff.fncGetStuffCount(_Stuff.Stuff_ID, Storage.Storage_ID, MyYear) >= _Count)
                                {
                                    Str_DocumentDtl _DocumentDtl = new Str_DocumentDtl();
                                    _DocumentDtl.DocumentDtl_Document_Ref = _Document.Document_ID;
                                    _DocumentDtl.DocumentDtl_Stuff_Ref = classStuff.ClassStuffRel_Stuff_Ref;
                                    _DocumentDtl.DocumentDtl_Storage_Ref = Storage.Storage_ID;
                                    if (RegSetting.RegSetting_TaxStuff)
                                        _DocumentDtl.DocumentDtl_AddedTax = MyBranch.Branch_Tax;
                                    else
                                        _DocumentDtl.DocumentDtl_AddedTax = 0;
                                    _DocumentDtl.DocumentDtl_Count = _Count;
                                    // A relation price of 0 means the stuff's own sale amount is
                                    // used instead.
                                    _DocumentDtl.DocumentDtl_UnitPrice = classStuff.ClassStuffRel_Price == 0 ? classStuff.Stuff_SaleAmount : classStuff.ClassStuffRel_Price;
                                    _DocumentDtl.DocumentDtl_Description = "";
                                    _DocumentDtl.DocumentDtl_Discount = 0;
                                    Str_DocumentDtl.InsertStr_DocumentDtl(ref _DocumentDtl, MyYear);
                                }
                            }
                            #endregion
                        }
                        #endregion

                        // A registration is sent to payment only when its final salary, read back
                        // after its discounts have been inserted, is above zero.
                        if (RegistrationPrices.SelectRegistrationPrices(reg.Registration_ID).Registration_FinalSalary > 0)
                        {
                            regs = regs + reg.Registration_ID + ",";
                        }

                        #region Update Class
                        // The online class is synchronised only for auto-approved registrations in
                        // an online class. A sync error is stored in TempData, but the loop
                        // carries on.
                        if (reg.Registration_Ok == true)
                        {
                            string ErrorString = "";
                            if (cls.Class_Online > 0)
                            {
                                //Update OnlineClass
                                OnlineClassFunctions.SynchClass(cls, ref ErrorString);
                            }
                            if (!String.IsNullOrEmpty(ErrorString))
                            {
                                TempData["Error"] = "خطا در بروز رسانی کلاس آنلاین: " + ErrorString;
                            }
                        }
                        #endregion

                        #region Send Sms
                        // The SMS needs both a mobile number and the StudentOK registration
                        // setting.
                        if (!String.IsNullOrEmpty(Customer_Mobile))
                        {
                            if (RegSetting != null && RegSetting.RegSetting_StudentOK)
                            {
                                string SmsStr = "ثبت نام شما در دوره " + cou.Course_Name + " انجام شد. کد کلاس: " + cls.Class_ID;
                                objsms.SendSMS(Customer_Mobile, SmsStr);
                            }
                        }
                        #endregion
                    }
                    else if (item.Item_Type == "wait")
                    {
                        #region Insert WaitingList
                        // For a waiting-list item, Item_ID is the course. Department_ID and
                        // Term_ID are read with .Value and throw if the basket row lacks them.
                        Edu_WaitingList wait = new Edu_WaitingList();
                        wait.WaitingList_Branch_Ref = item.Branch_ID.Value;
                        wait.WaitingList_Student_Ref = customer.Customer_ID;
                        wait.WaitingList_Course_Ref = item.Item_ID;
                        wait.WaitingList_ClassType_Ref = null;
                        wait.WaitingList_Description = "";
                        wait.WaitingList_Department_Ref = item.Department_ID.Value;
                        wait.WaitingList_Term_Ref = item.Term_ID.Value;
                        wait.WaitingList_Salary = item.BasketDtl_Salary;
                        wait.WaitingList_SessionSalary = item.BasketDtl_SessionSalary;
                        wait.WaitingList_SessionCount = item.BasketDtl_SessionCount;
                        wait.WaitingList_Date = DateTime.Now;
                        wait.WaitingList_RegDate = DateTime.Now;
                        wait.WaitingList_Referral = 0;
                        wait.WaitingList_Registered = false;
                        wait.WaitingList_Canceled = false;
                        wait.WaitingList_Ok = WaitSetting.WaitSetting_GuestOK;
                        Edu_WaitingList.InsertEdu_WaitingList(ref wait);

                        if (wait.WaitingList_ID > 0)
                        {
                            Por_BasketDtl.UpdatePor_BasketDtl_OK(item.BasketDtl_ID, true);
                        }
                        #endregion

                        #region Document,DocumentDtl
                        // Course stuffs are matched on this item's course, giving at most one sale
                        // document per waiting-list entry.
                        List<CourseStuff> myCourseStuffs = courseStuffs.Where(x => x.CourseStuffRel_Course_Ref == item.Item_ID).ToList();
                        if (myCourseStuffs.Count > 0)
                        {
                            #region Insert Document
                            Str_Document _Document = new Str_Document();
                            _Document.Document_Branch_Ref = item.Branch_ID.Value;
                            _Document.Document_Year_Ref = MyYear;
                            _Document.Document_Customer_Ref = customer.Customer_ID;
                            _Document.Document_User_Ref = null;
                            _Document.Document_Storage_Ref = Storage.Storage_ID;
                            _Document.Document_WaitingList_Ref = wait.WaitingList_ID;
                            _Document.Document_Archive = true;
                            _Document.Document_DocumentKind_Ref = (long)DocumentKind.Sale;//فروش
                            _Document.Document_Cancel = false;
                            _Document.Document_Date = DateTime.Now;
                            _Document.Document_Description = "";
                            _Document.Document_Discount = 0;
                            _Document.Document_Fare = 0;
                            _Document.Document_Prepayment = 0;
                            _Document.Document_PercDiscount = 0;
                            _Document.Document_ReceiveType = (byte)Structures.ReceiveType.DirectAccount;
                            _Document.Document_ReceiveStatus = (byte)Structures.ReceiveStatus.NoReceive;
                            _Document.Document_TrackingCode = "";
                            _Document.Document_Ok = WaitSetting.WaitSetting_GuestOK;
                            _Document.Document_FromWeb = true;
                            _Document.Document_Number = Str_Document.SelectStr_DocumentMaxNumber(MyYear, (long)DocumentKind.Sale, BranchID, null) + 1;
                            Str_Document.InsertStr_Document(ref _Document);
                            #endregion

                            #region Insert DocumentDtl
                            foreach (CourseStuff courseStuff in myCourseStuffs)
                            {
                                Str_Stuff _Stuff = Str_Stuff.SelectStr_Stuff(courseStuff.CourseStuffRel_Stuff_Ref);
                                // Course stuffs always need exactly one unit, so stock is checked
                                // against 1.
                                if (_Stuff.Stuff_CheckStock == false || Str_Stuff.fncGetStuffCount(_Stuff.Stuff_ID, Storage.Storage_ID, MyYear) >= 1)
                                {
                                    Str_DocumentDtl _DocumentDtl = new Str_DocumentDtl();
                                    _DocumentDtl.DocumentDtl_Document_Ref = _Document.Document_ID;
                                    _DocumentDtl.DocumentDtl_Stuff_Ref = courseStuff.CourseStuffRel_Stuff_Ref;
                                    _DocumentDtl.DocumentDtl_Storage_Ref = Storage.Storage_ID;
                                    if (WaitSetting.WaitSetting_TaxStuff)
                                        _DocumentDtl.DocumentDtl_AddedTax = MyBranch.Branch_Tax;
                                    else
                                        _DocumentDtl.DocumentDtl_AddedTax = 0;
                                    _DocumentDtl.DocumentDtl_Count = 1;
                                    _DocumentDtl.DocumentDtl_UnitPrice = courseStuff.CourseStuffRel_Price == 0 ? courseStuff.Stuff_SaleAmount : courseStuff.CourseStuffRel_Price;
                                    _DocumentDtl.DocumentDtl_Description = "";
                                    _DocumentDtl.DocumentDtl_Discount = 0;
                                    Str_DocumentDtl.InsertStr_DocumentDtl(ref _DocumentDtl, MyYear);
                                }
                            }
                            #endregion
                        }
                        #endregion

                        // Waiting-list entries with a positive final salary are added to the
                        // payable list.
                        if (WaitingListPrices.SelectWaitingListPrices(wait.WaitingList_ID).WaitingList_FinalSalary > 0)
                        {
                            waits = waits + wait.WaitingList_ID + ",";
                        }

                        #region Send Sms
                        if (!String.IsNullOrEmpty(Customer_Mobile))
                        {
                            // Here the SMS depends on WaitSetting_GuestOK, and the course is
                            // loaded only to put its name in the text.
                            if (WaitSetting != null && WaitSetting.WaitSetting_GuestOK)
                            {
                                Edu_Course cou = Edu_Course.SelectEdu_Course(wait.WaitingList_Course_Ref);
                                string SmsStr = "پیش ثبت نام شما در دوره " + cou.Course_Name + " انجام شد";
                                objsms.SendSMS(Customer_Mobile, SmsStr);
                            }
                        }
                        #endregion
                    }
                    else if (item.Item_Type == "exam" || item.Item_Type == "examSession")
                    {
                        // _FreeExamID always ends up as the parent exam, whether the item is a
                        // whole exam or a session, so the price is read from the exam.
                        long _FreeExamID = 0;

                        #region Insert FreeExamDtl
                        Edu_FreeExamDtl freeExamDtl = new Edu_FreeExamDtl();
                        freeExamDtl.FreeExamDtl_ID = 0;
                        freeExamDtl.FreeExamDtl_Customer_Ref = customer.Customer_ID;
                        freeExamDtl.FreeExamDtl_User_Ref = null;
                        freeExamDtl.FreeExamDtl_Date = DateTime.Now;
                        freeExamDtl.FreeExamDtl_Description = "";
                        freeExamDtl.FreeExamDtl_Referral = 0;
                        freeExamDtl.FreeExamDtl_Attend = false;
                        // Exam entries are always written unapproved and marked as not attended.
                        freeExamDtl.FreeExamDtl_Ok = false;

                        // The basket row's table name tells a whole exam from a session. For a
                        // session, the parent exam is looked up and both references are set.
                        if (item.BasketDtl_TableName == "Edu_FreeExam")
                        {
                            freeExamDtl.FreeExamDtl_FreeExam_Ref = item.Item_ID;
                            freeExamDtl.FreeExamDtl_FreeExamSession_Ref = null;
                            _FreeExamID = item.Item_ID;
                        }
                        else
                        {
                            Edu_FreeExamSession fexs = Edu_FreeExamSession.SelectEdu_FreeExamSession(item.Item_ID);
                            freeExamDtl.FreeExamDtl_FreeExam_Ref = fexs.FreeExamSession_FreeExam_Ref;
                            freeExamDtl.FreeExamDtl_FreeExamSession_Ref = item.Item_ID;
                            _FreeExamID = fexs.FreeExamSession_FreeExam_Ref;
                        }

                        FreeExams myFreeExam = FreeExams.SelectFreeExams(_FreeExamID);
                        // The salary is the exam's price in both cases; a session contributes no
                        // price of its own here.
                        freeExamDtl.FreeExamDtl_Salary = myFreeExam.FreeExam_Price;
                        Edu_FreeExamDtl.InsertEdu_FreeExamDtl(ref freeExamDtl);

                        if (freeExamDtl.FreeExamDtl_ID > 0)
                        {
                            Por_BasketDtl.UpdatePor_BasketDtl_OK(item.BasketDtl_ID, true);
                        }
                        #endregion

                        // Free exams with a price of 0 are registered but never sent to payment.
                        if (myFreeExam.FreeExam_Price > 0)
                        {
                            exams = exams + freeExamDtl.FreeExamDtl_ID + ",";
                        }
                    }
                }

                // Each ID was appended with a trailing comma, so "12,15," becomes "12,15" and the
                // splits below yield no empty part.
                regs = regs.TrimEnd(',');
                waits = waits.TrimEnd(',');
                exams = exams.TrimEnd(',');

                // When nothing is payable, the customer is returned to the basket, and the records
                // written above stay in place.
                if (String.IsNullOrEmpty(regs) && String.IsNullOrEmpty(waits) && String.IsNullOrEmpty(exams))
                {
                    TempData["Error"] = "موردی برای پرداخت وجود ندارد";
                    return Redirect("/home/branch/" + BranchID + "/basket");
                }
                // This compares the basket total Price, not UsePrice.
                if (Price == 0)
                {
                    TempData["Error"] = "مبلغ 0 میباشد";
                    return Redirect("/home/branch/" + BranchID + "/basket");
                }

                // An empty value or "0" means no gateway was chosen.
                if (GatewayID == "" || GatewayID == "0")
                {
                    TempData["Error"] = "لطفا درگاه بانکی را انتخاب نمایید";
                    return Redirect("/home/branch/" + BranchID + "/basket");
                }
                // The gateway type selects at most one of the branches below. A type that none of
                // them handle reaches the final redirect without contacting any gateway.
                long _GatewayType = Payment.GetGatewayType(Convert.ToInt64(GatewayID));
                long _OrderID = 0;

                //Callback Url
                string CallBackUrl = Request.Url.GetLeftPart(UriPartial.Authority);
                if (System.Web.Configuration.WebConfigurationManager.AppSettings["CallBackUrl"] != null)
                {
                    CallBackUrl = System.Web.Configuration.WebConfigurationManager.AppSettings["CallBackUrl"];
                }

                // The row stores UsePrice in the site's own money unit, before any branch below
                // scales it. The returned ID is the order number sent to the gateway and read back
                // by the callbacks; 0 means the insert failed.
                _OrderID = Payment.InsertOnlinePayment(BranchID, customer.Customer_ID, Convert.ToInt64(GatewayID), UsePrice, DepartmentID, TermID);
                if (_OrderID == 0)
                {
                    TempData["Error"] = "متاسفانه خطایی رخ داده است";
                    return Redirect("/home/branch/" + BranchID + "/basket");
                }

                if (!String.IsNullOrEmpty(regs))
                {
                    // Each payable ID becomes an unpaid detail row naming its table. The callbacks
                    // load these rows by order ID and pass them to UpdateData.
                    foreach (string str in regs.Split(','))
                    {
                        Csh_OnlinePaymentDtl dtl = new Csh_OnlinePaymentDtl();
                        dtl.OnlinePaymentDtl_ID = 0;
                        dtl.OnlinePaymentDtl_ItemID = Convert.ToInt64(str);
                        dtl.OnlinePaymentDtl_OK = false;
                        dtl.OnlinePaymentDtl_OnlinePayment_Ref = _OrderID;
                        dtl.OnlinePaymentDtl_TableName = "Edu_Registration";
                        Csh_OnlinePaymentDtl.InsertCsh_OnlinePaymentDtl(ref dtl);
                    }
                }

                if (!String.IsNullOrEmpty(waits))
                {
                    foreach (string str in waits.Split(','))
                    {
                        Csh_OnlinePaymentDtl dtl = new Csh_OnlinePaymentDtl();
                        dtl.OnlinePaymentDtl_ID = 0;
                        dtl.OnlinePaymentDtl_ItemID = Convert.ToInt64(str);
                        dtl.OnlinePaymentDtl_OK = false;
                        dtl.OnlinePaymentDtl_OnlinePayment_Ref = _OrderID;
                        dtl.OnlinePaymentDtl_TableName = "Edu_WaitingList";
                        Csh_OnlinePaymentDtl.InsertCsh_OnlinePaymentDtl(ref dtl);
                    }
                }

                if (!String.IsNullOrEmpty(exams))
                {
                    foreach (string str in exams.Split(','))
                    {
                        Csh_OnlinePaymentDtl dtl = new Csh_OnlinePaymentDtl();
                        dtl.OnlinePaymentDtl_ID = 0;
                        dtl.OnlinePaymentDtl_ItemID = Convert.ToInt64(str);
                        dtl.OnlinePaymentDtl_OK = false;
                        dtl.OnlinePaymentDtl_OnlinePayment_Ref = _OrderID;
                        dtl.OnlinePaymentDtl_TableName = "Edu_FreeExamDtl";
                        Csh_OnlinePaymentDtl.InsertCsh_OnlinePaymentDtl(ref dtl);
                    }
                }

                //--------------------------------------------------------------
                //اتصال به درگاه بانك ملت
                if (_GatewayType == 1)
                {
                    // When MyWebSite.MoneyUnit is 1, the amount is multiplied by 10 before it is
                    // sent, so 50000 becomes 500000. The stored payment row keeps the unscaled
                    // value, and most branches below repeat this step.
                    if (MyWebSite.MoneyUnit == 1)
                        UsePrice = UsePrice * 10;

                    string TerminalId = "";
                    string UserName = "";
                    string UserPassword = "";

                    // Settings are '%'-separated segments matched by substring. The text after the
                    // last '=' is taken, and a later matching segment wins.
                    string[] GatewayProps = Payment.GetGatewayProp(Int64.Parse(GatewayID)).Split('%');
                    foreach (string item in GatewayProps)
                    {
                        if (item.IndexOf("TerminalID") >= 0)
                        {
                            TerminalId = item.Substring(item.LastIndexOf('=') + 1);
                        }
                        if (item.IndexOf("Username") >= 0)
                        {
                            UserName = item.Substring(item.LastIndexOf('=') + 1);
                        }
                        if (item.IndexOf("Password") >= 0)
                        {
                            UserPassword = item.Substring(item.LastIndexOf('=') + 1);
                        }
                    }
                    try
                    {
                        MellatPayment objPayment = new MellatPayment();


                        string CurrentDate = objPayment.SetDefaultDate();
                        string CurrentTime = objPayment.SetDefaultTime();

                        //It's just to bypass the server certificate error
                        BypassCertificateError();
                        BankMellat.PaymentGatewayClient objBpPayRequest = new BankMellat.PaymentGatewayClient();

                        // The reply is comma-separated. A first part of "0" means accepted, and
                        // the second part is the RefId posted to the payment page. The callback
                        // URL carries OrderID so the return can find the payment row.
                        string msgOUTPUT = objBpPayRequest.bpPayRequest(Convert.ToInt64(TerminalId), UserName, UserPassword, _OrderID, Convert.ToInt64(UsePrice), CurrentDate, CurrentTime, "", CallBackUrl + "/Home/Branch/" + BranchID + "/Basket/Mellat?OrderID=" + _OrderID.ToString(), 0);

                        string[] ValOfMsg = msgOUTPUT.Split(',');
                        if (ValOfMsg[0] == "0")
                        {
                            DataPost data = new DataPost
                            {
                                Url = MellatPayment.PgwSite,
                                FormName = "formMellat",
                                Method = "post"
                            };
                            data.AddKey("RefId", ValOfMsg[1]);
                            data.Post();
                        }
                        else
                        {
                            // Any other first part is turned into a readable message from its
                            // code.
                            TempData["Error"] = "خطا : " + objPayment.RetMellatErrorMessage(ValOfMsg[0]);
                            return Redirect("/home/branch/" + BranchID + "/basket");
                        }
                    }
                    catch (Exception Ex)
                    {
                        TempData["Error"] = "Error: " + Ex.Message;
                        return Redirect("/home/branch/" + BranchID + "/basket");
                    }
                }
                //-----------------------------------------------------------------------------


                //It's for Saman
                if (_GatewayType == 2)
                {
                    if (MyWebSite.MoneyUnit == 1)
                        UsePrice = UsePrice * 10;

                    string MerchantID = "";

                    string[] GatewayProps = Payment.GetGatewayProp(Int64.Parse(GatewayID)).Split('%');
                    foreach (string item in GatewayProps)
                    {
                        if (item.IndexOf("MerchantID") >= 0)
                        {
                            MerchantID = item.Substring(item.LastIndexOf('=') + 1);
                        }
                    }

                    try
                    {

                        //It's just to bypass the server certificate error
                        BypassCertificateError();

                        // The form is posted to the PgwSEP address with the whole amount, the
                        // order ID as ResNum, the merchant ID and the return URL.
                        string Action = System.Configuration.ConfigurationManager.AppSettings["PgwSEP"];

                        DataPost data = new DataPost();
                        data.Url = Action;
                        data.FormName = "formSaman";
                        data.Method = "post";
                        data.AddKey("Amount", Convert.ToInt64(UsePrice).ToString());
                        data.AddKey("ResNum", _OrderID.ToString());
                        data.AddKey("MID", MerchantID);
                        data.AddKey("RedirectURL", CallBackUrl + "/Home/Branch/" + BranchID + "/Basket/Saman");
                        data.Post();
                    }
                    catch (Exception Ex)
                    {
                        TempData["Error"] = "Error: " + Ex.Message;
                        return Redirect("/home/branch/" + BranchID + "/basket");
                    }
                }

                //It's for parsian
                if (_GatewayType == 3)
                {
                    if (MyWebSite.MoneyUnit == 1)
                        UsePrice = UsePrice * 10;

                    string _UserName = "";

                    string[] GatewayProps = Payment.GetGatewayProp(Int64.Parse(GatewayID)).Split('%');
                    foreach (string item in GatewayProps)
                    {
                        if (item.IndexOf("loginAccount") >= 0)
                        {
                            _UserName = item.Substring(item.LastIndexOf('=') + 1);
                        }
                    }

                    try
                    {
                        short _Status = 0;
                        long _Token = 0;
                        // The decimal is formatted and then parsed as an Int32. An amount with a
                        // fractional part, or one above Int32.MaxValue, makes Int32.Parse throw,
                        // and the catch reports it.
                        Int32 _Amount = Int32.Parse(UsePrice.ToString());
                        string returnPath = CallBackUrl + "/Home/Branch/" + BranchID + "/Basket/Parsian?OrderID=" + _OrderID;

                        ParsianSale.SaleServiceSoapClient ws = new ParsianSale.SaleServiceSoapClient();
                        ParsianSale.ClientSaleRequestData myData = new ParsianSale.ClientSaleRequestData
                        {
                            LoginAccount = _UserName,
                            CallBackUrl = returnPath,
                            Amount = _Amount,
                            OrderId = _OrderID,
                            AdditionalData = ""
                        };
                        // The sale request sends the login account, the return path with OrderID,
                        // the integer amount and the order ID.
                        ParsianSale.ClientPaymentResponseDataBase resultData = ws.SalePaymentRequest(myData);

                        // A null reply and a nonzero status both end at the basket with an error.
                        if (resultData==null)
                        {
                            TempData["Error"] = "پاسخی دریافت نشد";
                            return Redirect("/home/branch/" + BranchID + "/basket");
                        }

                        _Status = resultData.Status;
                        if (resultData.Status == 0)
                        {
                            _Token = resultData.Token;
                            // Status 0 stores the returned token on the payment row.
                            Payment.UpdateOnlinePayment_Token(_OrderID, _Token.ToString());
                        }
                        else
                        {
                            TempData["Error"] = "Parsian PGW service call status code : " + resultData.Status;
                            return Redirect("/home/branch/" + BranchID + "/basket");
                        }

                        // The customer is redirected to the payment page built from the token. A
                        // token of zero falls through without a redirect here.
                        if (_Status == 0 && _Token != 0)
                        {
                            string Url = string.Format(ParsianPayment.ParsianIPGPageUrl, _Token);

                            return Redirect(Url);
                        }
                    }
                    catch (Exception Ex)
                    {
                        TempData["Error"] = "ERROR : " + Ex.Message;
                        return Redirect("/home/branch/" + BranchID + "/basket");
                    }
                }

                //بانک صادرات
                if (_GatewayType == 4)
                {
                    if (MyWebSite.MoneyUnit == 1)
                        UsePrice = UsePrice * 10;

                    string UserName = "";
                    // The return path for this type ends in /Basket/Saderat and is passed to the
                    // token request.
                    string CallBackUrl1 = CallBackUrl + "/Home/Branch/" + BranchID + "/Basket/Saderat";
                    string[] GatewayProps = Payment.GetGatewayProp(Int64.Parse(GatewayID)).Split('%');
                    foreach (string item in GatewayProps)
                    {
                        if (item.IndexOf("MerchantID") >= 0)
                        {
                            UserName = item.Substring(item.LastIndexOf('=') + 1);
                        }
                    }
                    try
                    {
                        Saderat_GetToken.TokensClient getToken = new Saderat_GetToken.TokensClient();
                        // MakeToken receives the whole amount, merchant ID, order ID, return URL
                        // and the Notes text. The token is then posted together with the merchant
                        // ID.
                        Saderat_GetToken.tokenResponse currentToken = getToken.MakeToken(Convert.ToInt64(UsePrice).ToString(), UserName, _OrderID.ToString(),
                            "", "", CallBackUrl1, Notes);

                        DataPost data = new DataPost
                        {
                            Url = SaderatPayment.PgwSAD,
                            FormName = "formSaderat",
                            Method = "post"
                        };
                        data.AddKey("token", currentToken.token);
                        data.AddKey("merchantId", UserName);
                        data.Post();
                    }
                    catch (Exception Ex)
                    {
                        TempData["Error"] = "Error: " + Ex.Message;
                        return Redirect("/home/branch/" + BranchID + "/basket");
                    }
                }

                //زرین پال
                if (_GatewayType == 5)
                {
                    string MerchantID = "";

                    string[] GatewayProps = Payment.GetGatewayProp(Int64.Parse(GatewayID)).Split('%');
                    foreach (string item in GatewayProps)
                    {
                        if (item.IndexOf("MerchantID") >= 0)
                        {
                            MerchantID = item.Substring(item.LastIndexOf('=') + 1);
                        }
                    }
                    try
                    {
                        // This branch does not multiply by 10. The amount is rounded to an Int32,
                        // and when the money unit is MoneyUnitTypes.Riyal it is divided by 10 with
                        // integer division, so 123455 becomes 12345.
                        int _Amount = Convert.ToInt32(UsePrice);
                        if (MyWebSite.MoneyUnit == (int)MoneyUnitTypes.Riyal)
                            _Amount = _Amount / 10;

                        ZarinPal.ZarinPal zarinpal = ZarinPal.ZarinPal.Get();
                        // The description sent with the request is the national code followed by
                        // the first and last name.
                        ZarinPal.PaymentRequest paymentRequest = new ZarinPal.PaymentRequest(MerchantID, _Amount,
                            CallBackUrl + "/Home/Branch/" + BranchID + "/Basket/Zarin?OrderID=" + _OrderID.ToString(),
                            customer.Customer_NCode + " " + customer.Customer_FName + " " + customer.Customer_LName);
                        // Sandbox mode is switched off before the request is made.
                        zarinpal.DisableSandboxMode();
                        ZarinPal.PaymentResponse paymentResponse = zarinpal.InvokePaymentRequest(paymentRequest);

                        // Status 100 means the request was accepted, and the customer goes to
                        // PaymentURL. Any other status is turned into a message by
                        // Zarin.ZarinError.
                        if (paymentResponse.Status == 100)
                        {
                            return Redirect(paymentResponse.PaymentURL);
                        }
                        TempData["Error"] = "خطای پرداخت : " + global::Zarin.ZarinError(paymentResponse.Status);
                        return Redirect("/home/branch/" + BranchID + "/basket");
                    }
                    catch (Exception Ex)
                    {
                        TempData["Error"] = "Error: " + Ex.Message;
                        return Redirect("/home/branch/" + BranchID + "/basket");
                    }
                }

                //بانک پاسارگاد
                if (_GatewayType == 6)
                {
                    if (MyWebSite.MoneyUnit == 1)
                        UsePrice = UsePrice * 10;

                    string TerminalCode = "";
                    string MerchantCode = "";
                    string PrivateKey = "";
                    // This address is both signed and posted, so the two copies must stay
                    // identical. The Pasargad action handles the return.
                    string RedirectAddress = CallBackUrl + "/Home/Branch/" + BranchID + "/Basket/Pasargad";

                    string[] GatewayProps = Payment.GetGatewayProp(Int64.Parse(GatewayID)).Split('%');
                    foreach (string item in GatewayProps)
                    {
                        if (item.IndexOf("TerminalCode") >= 0)
                        {
                            TerminalCode = item.Substring(item.LastIndexOf('=') + 1);
                        }
                        if (item.IndexOf("MerchantCode") >= 0)
                        {
                            MerchantCode = item.Substring(item.LastIndexOf('=') + 1);
                        }
                        if (item.IndexOf("PrivateKey") >= 0)
                        {
                            // PrivateKey is RSA key XML for FromXmlString. Its text can contain
                            // '=', so everything after the first '=' is kept.
                            PrivateKey = item.Substring(item.IndexOf('=') + 1);
                        }
                    }
                    try
                    {
                        // Both strings use the yyyy/MM/dd HH:mm:ss pattern and are both signed and
                        // posted.
                        string TimeStamp = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
                        string InvoiceDate = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");

                        RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
                        rsa.FromXmlString(PrivateKey);

                        // Fields are joined between '#' marks in a fixed order: merchant,
                        // terminal, order ID, invoice date, whole amount, redirect address, action
                        // 1003 and timestamp. The RSA signature, computed with SHA1 over the UTF-8
                        // bytes, is Base64-encoded.
                        string SignText = "#" + MerchantCode + "#" + TerminalCode + "#" + _OrderID.ToString() + "#" + InvoiceDate + "#" + Convert.ToInt64(UsePrice).ToString() + "#" + RedirectAddress + "#1003#" + TimeStamp + "#";
                        string Sign = Convert.ToBase64String(rsa.SignData(Encoding.UTF8.GetBytes(SignText), new SHA1CryptoServiceProvider()));

                        DataPost data = new DataPost
                        {
                            Url = PasargadPayment.PepSite,
                            FormName = "formPasargad",
                            Method = "post"
                        };
                        // Each posted value must equal the one in SignText, including the
                        // whole-number amount and the 1003 action.
                        data.AddKey("merchantCode", MerchantCode);
                        data.AddKey("terminalCode", TerminalCode);
                        data.AddKey("amount", Convert.ToInt64(UsePrice).ToString());
                        data.AddKey("redirectAddress", RedirectAddress);
                        data.AddKey("invoiceNumber", _OrderID.ToString());
                        data.AddKey("invoiceDate", InvoiceDate);
                        data.AddKey("action", "1003");
                        data.AddKey("sign", Sign);
                        data.AddKey("timeStamp", TimeStamp);
                        data.Post();
                    }
                    catch (Exception Ex)
                    {
                        TempData["Error"] = "Error: " + Ex.Message;
                        return Redirect("/home/branch/" + BranchID + "/basket");
                    }
                }

                //بانک تجارت
                if (_GatewayType == 7)
                {
                    if (MyWebSite.MoneyUnit == 1)
                        UsePrice = UsePrice * 10;

                    string UserName = "";
                    string CallBackUrl1 = CallBackUrl + "/Home/Branch/" + BranchID + "/Basket/Tejarat";
                    string[] GatewayProps = Payment.GetGatewayProp(Int64.Parse(GatewayID)).Split('%');
                    foreach (string item in GatewayProps)
                    {
                        if (item.IndexOf("MerchantID") >= 0)
                        {
                            UserName = item.Substring(item.LastIndexOf('=') + 1);
                        }
                    }
                    try
                    {
                        // Type 7 uses the same token client as type 4, but with its own
                        // /Basket/Tejarat return path, and posts to TejaratPayment.TejaratSite.
                        Saderat_GetToken.TokensClient getToken = new Saderat_GetToken.TokensClient();
                        Saderat_GetToken.tokenResponse currentToken = getToken.MakeToken(Convert.ToInt64(UsePrice).ToString(), UserName, _OrderID.ToString(),
                            "", "", CallBackUrl1, Notes);

                        DataPost data = new DataPost {
                            Url = TejaratPayment.TejaratSite,
                            FormName="formTejrat",
                            Method="post"
                        };
                        data.AddKey("token", currentToken.token);
                        data.AddKey("merchantId", UserName);
                        data.Post();
                    }
                    catch (Exception Ex)
                    {
                        TempData["Error"] = "Error: " + Ex.Message;
                        return Redirect("/home/branch/" + BranchID + "/basket");
                    }
                }

                //بانک ملی (جدید)
                if (_GatewayType == 8)
                {
                    if (MyWebSite.MoneyUnit == 1)
                        UsePrice = UsePrice * 10;

                    MelliPaymentRequest myData = new MelliPaymentRequest();

                    if (Request.Url != null)
                    {
                        myData.ReturnUrl = String.Format("{0}://{1}/{2}/{3}/{4}/{5}/Melli", Request.Url.Scheme, Request.Url.Authority, "Home", "Branch", BranchID, "Basket");
                    }

                    string[] GatewayProps = Payment.GetGatewayProp(Int64.Parse(GatewayID)).Split('%');
                    foreach (string item in GatewayProps)
                    {
                        if (item.IndexOf("MerchantID") >= 0)
                        {
                            myData.MerchantId = item.Substring(item.LastIndexOf('=') + 1);
                        }

                        if (item.IndexOf("TerminalID") >= 0)
                        {
                            myData.TerminalId = item.Substring(item.LastIndexOf('=') + 1);
                        }

                        if (item.IndexOf("MerchantKey") >= 0)
                        {
                            // MerchantKey is Base64 and can end in '=' padding, so everything
                            // after the first '=' is kept: "MerchantKey=ab==" keeps "ab==".
                            myData.MerchantKey = item.Substring(item.IndexOf('=') + 1);
                        }
                    }
                    try
                    {
                        myData.OrderId = _OrderID.ToString();
                        myData.Amount = Convert.ToInt64(UsePrice);
                        myData.LocalDateTime = DateTime.Now;

                        // SignData is "TerminalId;OrderId;Amount", for example "100;42;500000". It
                        // is encrypted with TripleDES in ECB mode with PKCS7 padding under the
                        // Base64-decoded merchant key, then Base64-encoded. ECB mode does not use
                        // the 8-byte IV argument.
                        byte[] InputBytes = Encoding.UTF8.GetBytes(string.Format("{0};{1};{2}", myData.TerminalId, myData.OrderId, myData.Amount.ToString()));
                        var myTripleDES = SymmetricAlgorithm.Create("TripleDes");
                        myTripleDES.Mode = CipherMode.ECB;
                        myTripleDES.Padding = PaddingMode.PKCS7;
                        var MyEncryptor = myTripleDES.CreateEncryptor(Convert.FromBase64String(myData.MerchantKey), new byte[8]);
                        string SignData = Convert.ToBase64String(MyEncryptor.TransformFinalBlock(InputBytes, 0, InputBytes.Length));
                        myData.SignData = SignData;

                        // The request object is sent as JSON, by POST, to the
                        // Request/PaymentRequest endpoint under MelliPayment.SadadSite.
                        string wRequest = string.Format("{0}/api/v0/Request/PaymentRequest", MelliPayment.SadadSite);
                        var httpRequest = JsonConvert.SerializeObject(myData);
                        var myWebRequest = (HttpWebRequest)WebRequest.Create(wRequest);
                        myWebRequest.ContentType = "application/json; charset=utf-8";
                        myWebRequest.Method = "POST";
                        using (var sw = new StreamWriter(myWebRequest.GetRequestStream()))
                        {
                            sw.Write(httpRequest);
                            sw.Flush();
                        }

                        using (var sr = new StreamReader(((HttpWebResponse)myWebRequest.GetResponse()).GetResponseStream()))
                        {
                            var response = sr.ReadToEnd();
                            PayResultData PayOutput = JsonConvert.DeserializeObject<PayResultData>(response);

                            if (PayOutput != null)
                            {
                                // ResCode "0" stores the token and sends the customer to the
                                // purchase page with it; any other code shows Description. A null
                                // result falls through to the final redirect.
                                if (PayOutput.ResCode == "0")
                                {
                                    Payment.UpdateOnlinePayment_Token(_OrderID, PayOutput.Token);

                                    return Redirect(string.Format("{0}/Purchase/Index?token={1}", MelliPayment.SadadSite, PayOutput.Token));
                                }
                                TempData["Error"] = "Error: " + PayOutput.Description;
                                return Redirect("/home/branch/" + BranchID + "/basket");
                            }
                        }
                    }
                    catch (Exception Ex)
                    {
                        TempData["Error"] = "Error: " + Ex.Message;
                        return Redirect("/home/branch/" + BranchID + "/basket");
                    }
                }

                //بانک ملی بر اساس شماره ملی
                if (_GatewayType == 10)
                {
                    if (MyWebSite.MoneyUnit == 1)
                        UsePrice = UsePrice * 10;

                    // Type 10 repeats type 8 step for step, except for the MelliIdentity return
                    // path and the PaymentByIdentity endpoint.
                    MelliPaymentRequest myData = new MelliPaymentRequest();

                    if (Request.Url != null)
                    {
                        myData.ReturnUrl = String.Format("{0}://{1}/{2}/{3}/{4}/{5}/MelliIdentity", Request.Url.Scheme, Request.Url.Authority, "Home", "Branch", BranchID, "Basket");
                    }

                    string[] GatewayProps = Payment.GetGatewayProp(Int64.Parse(GatewayID)).Split('%');
                    foreach (string item in GatewayProps)
                    {
                        if (item.IndexOf("MerchantID") >= 0)
                        {
                            myData.MerchantId = item.Substring(item.LastIndexOf('=') + 1);
                        }

                        if (item.IndexOf("TerminalID") >= 0)
                        {
                            myData.TerminalId = item.Substring(item.LastIndexOf('=') + 1);
                        }

                        if (item.IndexOf("MerchantKey") >= 0)
                        {
                            myData.MerchantKey = item.Substring(item.IndexOf('=') + 1);
                        }
                    }
                    try
                    {
                        myData.OrderId = _OrderID.ToString();
                        myData.Amount = Convert.ToInt64(UsePrice);
                        myData.LocalDateTime = DateTime.Now;

                        byte[] InputBytes = Encoding.UTF8.GetBytes(string.Format("{0};{1};{2}", myData.TerminalId, myData.OrderId, myData.Amount.ToString()));
                        var myTripleDES = SymmetricAlgorithm.Create("TripleDes");
                        myTripleDES.Mode = CipherMode.ECB;
                        myTripleDES.Padding = PaddingMode.PKCS7;
                        var MyEncryptor = myTripleDES.CreateEncryptor(Convert.FromBase64String(myData.MerchantKey), new byte[8]);
                        string SignData = Convert.ToBase64String(MyEncryptor.TransformFinalBlock(InputBytes, 0, InputBytes.Length));
                        myData.SignData = SignData;

                        string wRequest = string.Format("{0}/api/v0/PaymentByIdentity/PaymentRequest", MelliPayment.SadadSite);
                        var httpRequest = JsonConvert.SerializeObject(myData);
                        var myWebRequest = (HttpWebRequest)WebRequest.Create(wRequest);
                        myWebRequest.ContentType = "application/json; charset=utf-8";
                        myWebRequest.Method = "POST";
                        using (var sw = new StreamWriter(myWebRequest.GetRequestStream()))
                        {
                            sw.Write(httpRequest);
                            sw.Flush();
                        }

                        using (var sr = new StreamReader(((HttpWebResponse)myWebRequest.GetResponse()).GetResponseStream()))
                        {
                            var response = sr.ReadToEnd();
                            PayResultData PayOutput = JsonConvert.DeserializeObject<PayResultData>(response);

                            if (PayOutput != null)
                            {
                                if (PayOutput.ResCode == "0")
                                {
                                    Payment.UpdateOnlinePayment_Token(_OrderID, PayOutput.Token);

                                    return Redirect(string.Format("{0}/Purchase/Index?token={1}", MelliPayment.SadadSite, PayOutput.Token));
                                }
                                TempData["Error"] = "Error: " + PayOutput.Description;
                                return Redirect("/home/branch/" + BranchID + "/basket");
                            }
                        }
                    }
                    catch (Exception Ex)
                    {
                        TempData["Error"] = "Error: " + Ex.Message;
                        return Redirect("/home/branch/" + BranchID + "/basket");
                    }
                }

                if (_GatewayType == 9)
                {
                    if (MyWebSite.MoneyUnit == 1)
                        UsePrice = UsePrice * 10;

                    string APIkey = "";
                    // PgwPay is the base address, and the customer is sent to it with the transId
                    // appended.
                    string PaymentPay = System.Configuration.ConfigurationManager.AppSettings["PgwPay"];

                    string[] GatewayProps = Payment.GetGatewayProp(Int64.Parse(GatewayID)).Split('%');
                    foreach (string item in GatewayProps)
                    {
                        if (item.IndexOf("Payir_API") >= 0)
                        {
                            APIkey = item.Substring(item.LastIndexOf('=') + 1);
                        }
                    }
                    try
                    {
                        Payment_payir payir = new Payment_payir();
                        // pay receives the API key, the whole amount, the order ID and a return
                        // URL carrying OrderID. Its JSON reply is read into Payir_Parameters.
                        Payir_Parameters parameters = JsonConvert.DeserializeObject<Payir_Parameters>(payir.pay(APIkey, Convert.ToInt64(UsePrice).ToString(), _OrderID.ToString(), CallBackUrl + "/Home/Branch/" + BranchID + "/Basket/Payir?OrderID=" + _OrderID.ToString()));

                        if (parameters.status == 1)
                        {
                            // The transId is saved as the token so the Payir action can compare it
                            // with the transId that is posted back.
                            Payment.UpdateOnlinePayment_Token(_OrderID, parameters.transId);
                            return Redirect(PaymentPay + parameters.transId);
                        }
                        else
                        {
                            TempData["Error"] = "کدخطا : " + parameters.errorCode + "<br />پیغام خطا : " + parameters.errorMessage;
                            return Redirect("/home/branch/" + BranchID + "/basket");
                        }
                    }
                    catch (Exception)
                    {
                        // Exceptions here show a fixed connection message instead of their own
                        // text.
                        TempData["Error"] = "خطا در اتصال به درگاه پرداخت";
                        return Redirect("/home/branch/" + BranchID + "/basket");
                    }
                }

                //اتصال به درگاه دانشگاه آزاد
                if (_GatewayType == 11)
                {
                    if (MyWebSite.MoneyUnit == 1)
                        UsePrice = UsePrice * 10;

                    string UserName = "";
                    string Password = "";
                    string UnitCode = "";
                    string CalculateBoxCode = "";

                    string[] GatewayProps = Payment.GetGatewayProp(Int64.Parse(GatewayID)).Split('%');
                    foreach (string item in GatewayProps)
                    {
                        if (item.IndexOf("Username") >= 0)
                        {
                            UserName = item.Substring(item.LastIndexOf('=') + 1);
                        }
                        if (item.IndexOf("Password") >= 0)
                        {
                            Password = item.Substring(item.LastIndexOf('=') + 1);
                        }
                        if (item.IndexOf("UnitCode") >= 0)
                        {
                            UnitCode = item.Substring(item.LastIndexOf('=') + 1);
                        }
                        if (item.IndexOf("CalculateBoxCode") >= 0)
                        {
                            CalculateBoxCode = item.Substring(item.LastIndexOf('=') + 1);
                        }
                    }

                    try
                    {
                        WebClient wc = new WebClient();
                        System.Collections.Specialized.NameValueCollection addresses = new System.Collections.Specialized.NameValueCollection();
                        addresses.Add("username", UserName);
                        addresses.Add("password", Password);
                        // The amount is formatted with the current culture, and with MoneyUnit 1
                        // it has already been multiplied by 10.
                        addresses.Add("amount", UsePrice.ToString());
                        addresses.Add("type", "1");
                        addresses.Add("instanceid", UnitCode);
                        addresses.Add("ownerid", customer.Customer_NCode);
                        // calculationBox is built by string concatenation as a single row holding
                        // the amount and the configured box code.
                        addresses.Add("calculationBox", "{rows:[{\"amount\":" + UsePrice + ",\"code\":\"" + CalculateBoxCode + "\"}]}");
                        addresses.Add("serial", customer.Customer_FName + " " + customer.Customer_LName);

                        byte[] responseArray = wc.UploadValues(System.Configuration.ConfigurationManager.AppSettings["AzadSite"] + "/acc/rest/payid/gen", addresses);
                        // The reply is decoded with the default encoding and cut at the first '/'.
                        // That first part is the token saved on the payment row.
                        string Token = System.Text.Encoding.Default.GetString(responseArray).Split('/')[0];
                        Payment.UpdateOnlinePayment_Token(_OrderID, Token);
                        string RetUrl2 = CallBackUrl + "/Home/Branch/" + BranchID + "/Basket/Azad?OrderID=" + _OrderID.ToString();
                        // The return URL carrying OrderID is Base64-encoded so it fits into one
                        // path segment of the payment address.
                        string RetUrl3 = Convert.ToBase64String(Encoding.UTF8.GetBytes(RetUrl2));

                        // The final address is AzadSite + "/#/pay/{token}/{amount}/{encoded return
                        // URL}".
                        return Redirect(System.Configuration.ConfigurationManager.AppSettings["AzadSite"] + "/#/pay/" + Token + "/" + UsePrice + "/" + RetUrl3);
                    }
                    catch (Exception)
                    {
                        TempData["Error"] = "خطا در اتصال به درگاه پرداخت";
                        return Redirect("/home/branch/" + BranchID + "/basket");
                    }
                }

                //بانک سپه
                if (_GatewayType == 12)
                {
                    if (MyWebSite.MoneyUnit == 1)
                        UsePrice = UsePrice * 10;

                    string UserName = "";
                    string TerminalId = "";

                    string[] GatewayProps = Payment.GetGatewayProp(Int64.Parse(GatewayID)).Split('%');
                    foreach (string item in GatewayProps)
                    {
                        if (item.IndexOf("MerchantID") >= 0)
                        {
                            UserName = item.Substring(item.LastIndexOf('=') + 1);
                        }
                        if (item.IndexOf("TerminalID") >= 0)
                        {
                            TerminalId = item.Substring(item.LastIndexOf('=') + 1);
                        }
                    }
                    try
                    {
                        //It's just to bypass the server certificate error
                        BypassCertificateError();

                        // The token request sends the whole amount, the order ID as the invoice,
                        // the terminal and the /Basket/Sepehr return URL.
                        SepehrToken.TokenRequest myTokenRequest = new SepehrToken.TokenRequest();
                        myTokenRequest.Amount = Convert.ToInt64(UsePrice);
                        myTokenRequest.InvoiceId = _OrderID.ToString();
                        // TerminalID must be numeric; an empty or non-numeric value throws, and
                        // the catch reports it.
                        myTokenRequest.TerminalId = Int64.Parse(TerminalId);
                        myTokenRequest.CallbackUrl = CallBackUrl + "/Home/Branch/" + BranchID + "/Basket/Sepehr";

                        SepehrToken.TokenClient GetToken = new SepehrToken.TokenClient();
                        SepehrToken.TokenResponse GetToken_Respons = GetToken.GetToken(myTokenRequest);

                        // Status 0 posts the access token and terminal ID to the payment page.
                        // Other statuses are turned into a message by RetSepehrErrorMessage.
                        if (GetToken_Respons.Status == 0)
                        {
                            DataPost data = new DataPost
                            {
                                Url = SepehrPayment.PwgSepehr,
                                FormName = "formSepehr",
                                Method = "post"
                            };
                            data.AddKey("token", GetToken_Respons.Accesstoken);
                            data.AddKey("terminalID", TerminalId);
                            data.Post();
                        }
                        else
                        {
                            SepehrPayment objPayment = new SepehrPayment();
                            TempData["Error"] = objPayment.RetSepehrErrorMessage(GetToken_Respons.Status.ToString());
                            return Redirect("/home/branch/" + BranchID + "/basket");
                        }
                    }
                    catch (Exception Ex)
                    {
                        TempData["Error"] = "Error: " + Ex.Message;
                        return Redirect("/home/branch/" + BranchID + "/basket");
                    }
                }
            }
            catch (SqlException)
            {
                // Database errors show a fixed text; other exceptions show their own message.
                TempData["Error"] = "Database Error";
            }
            catch (Exception Ex)
            {
                TempData["Error"] = Ex.Message;
            }
            // Reached after caught exceptions and after any branch whose form post returns
            // normally, so both end at the basket page.
            return Redirect("/home/branch/" + BranchID + "/basket");
        }
        #endregion
    }
}
