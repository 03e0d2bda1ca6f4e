/*
 * Runs a student's pre-registration flow: listing existing waiting-list entries, checking whether
 * pre-registration is open, collecting courses in a basket, and turning that basket into
 * waiting-list entries with optional sale documents for course stuff. No state is kept on the
 * controller between requests. Each action rebuilds the customer, branch and sometimes company IDs
 * from the encrypted portal cookie. The usual order is New (gate and terms), then BasketRegister
 * (add courses), then Basket (show courses and their stuff), then Register, which converts the
 * basket and redirects to payment. Every action catches its own exceptions and reports them
 * through TempData, then still returns a view or redirect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using System.Web.UI;
using QuameTia;

namespace Solmedex.Controllers {
    /// <summary>
    /// Every action carries the Student role requirement, so anonymous or other-role requests never
    /// reach these bodies.
    /// </summary>
    public class StudentWaitingController :Controller
    {
        [Authorize(Roles = "Student")]
        public ActionResult Index()
        {
            return View("~/Views/Student/Waiting/Index.cshtml");
        }

        /// <summary>
        /// TermID and DepartmentID arrive as strings where "0" means no filter. They are written to
        /// ViewBag before parsing, so the partial still shows the request values if parsing throws.
        /// </summary>
        [Authorize(Roles = "Student")]
        public PartialViewResult Data(string TermID = "0" ,string DepartmentID = "0")
        {
            List<WaitingList> _List = new List<WaitingList>();
            ViewBag.DepartmentID = DepartmentID;
            ViewBag.TermID = TermID;
            try {
                // When the cookie or a key is missing these stay 0, and the query runs for student
                // 0 and branch 0 instead of failing.
                long _Customer_ID = 0, _Branch_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null) {
                    HttpCookie myAuth = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(myAuth["Customer_ID"]))
                        _Customer_ID = long.Parse(myAuth["Customer_ID"]);
                    if (!string.IsNullOrEmpty(myAuth["Branch_ID"]))
                        _Branch_ID = long.Parse(myAuth["Branch_ID"]);
                }
                long? _TermID = null;
                long? _DepartmentID = null;
                if (TermID != "0")
                    _TermID = long.Parse(TermID);
                // A term of zero or below, such as "-3", becomes null so the filter is dropped. A
                // null term compares false here, so it stays null.
                if (_TermID <= 0)
                    _TermID = null;
                // Department has no lower-bound check, so a value like "-3" is passed through as
                // -3.
                if (DepartmentID != "0")
                    _DepartmentID = long.Parse(DepartmentID);

                // Page 1 with int.MaxValue rows and an empty keyword returns every matching entry
                // in a single page.
                _List = WaitingList.SelectAllWaitingList(PageNo: 1, RowCount: int.MaxValue, Keyword: "",
                    WaitingList_Term_Ref: _TermID, WaitingList_Student_Ref: _Customer_ID, WaitingList_Department_Ref: _DepartmentID, WaitingList_Branch_Ref: _Branch_ID);
            }
            catch (Exception ex) {
                // On failure, the empty list created at the start is rendered together with the
                // message.
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Student/Waiting/Data.cshtml", _List);
        }

        [Authorize(Roles = "Student")]
        public ActionResult New()
        {
            List<Por_WaitingTerm> _List = new List<Por_WaitingTerm>();
            // CanRegister starts true and each failed gate below switches it off. TaxStuff stays 0
            // unless the branch setting enables tax on stuff.
            ViewBag.CanRegister = true;
            ViewBag.TaxStuff = 0;
            try {
                long _Customer_ID = 0, _Branch_ID = 0, _Company_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null) {
                    HttpCookie myAuth = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(myAuth["Customer_ID"]))
                        _Customer_ID = long.Parse(myAuth["Customer_ID"]);
                    if (!string.IsNullOrEmpty(myAuth["Branch_ID"]))
                        _Branch_ID = long.Parse(myAuth["Branch_ID"]);
                    if (!string.IsNullOrEmpty(myAuth["Company_ID"]))
                        _Company_ID = long.Parse(myAuth["Company_ID"]);
                }
                ViewBag.CompanyID = _Company_ID;
                _List = Por_WaitingTerm.SelectAllPor_WaitingTerm(_Branch_ID);
                List<Por_WaitSetting> SettingList = Por_WaitSetting.SelectAllPor_WaitSetting(WaitSetting_Branch_Ref: _Branch_ID);
                // Only the first setting row for the branch is used. When there is none,
                // registration is closed.
                if (SettingList.Count > 0) {
                    Por_WaitSetting Setting = SettingList.First();
                    // The window is inclusive: a current time exactly at the begin or end time
                    // still passes. The message shows both bounds as Persian dates with hours and
                    // minutes.
                    if (Setting.WaitSetting_BeginDate > DateTime.Now || Setting.WaitSetting_EndDate < DateTime.Now) {
                        TempData["Error"] = "زمان فعال بودن پیش ثبت نام از " + GlobalFunctions.PersianDate(Setting.WaitSetting_BeginDate) + " ساعت " + Setting.WaitSetting_BeginDate.ToString("HH:mm") + " تا " + GlobalFunctions.PersianDate(Setting.WaitSetting_EndDate) + " ساعت " + Setting.WaitSetting_EndDate.ToString("HH:mm") + " می باشد.";
                        ViewBag.CanRegister = false;
                    }
                    // The debt check runs even when the window is already closed. Its message then
                    // overwrites the date message, so only the last error reaches the view.
                    if (Setting.WaitSetting_PreventDebtor)
                        if (CustomerDebtDemand.SelectCustomerDebtDemand(Customer_ID: _Customer_ID, Branch_ID: _Branch_ID).Result > 0) {
                            TempData["Error"] = "شما به علت داشتن بدهی قادر به پیش ثبت نام نیستید. لطفا پس از پرداخت بدهی مجدد به این فرم مراجعه فرمایید";
                            ViewBag.CanRegister = false;
                        }
                    Pub_Branch Branch = Pub_Branch.SelectPub_Branch(_Branch_ID);
                    // The branch tax rate shown here is the same value Register writes as added
                    // tax on each stuff line.
                    if (Setting.WaitSetting_TaxStuff)
                        ViewBag.TaxStuff = Branch.Branch_Tax;
                }
                else {
                    TempData["Error"] = "تنظیمات پیش ثبت نام یافت نشد";
                    ViewBag.CanRegister = false;
                }
            }
            catch (Exception ex) {
                // An exception leaves CanRegister at whatever it was last set to, which can still
                // be true.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Student/Waiting/New.cshtml", _List);
        }

        [Authorize(Roles = "Student")]
        public PartialViewResult Course(long ID = 0)
        {
            Edu_Course _Item = new Edu_Course();
            try {
                // ID defaults to 0. If the lookup throws, the empty Edu_Course created above is
                // rendered.
                _Item = Edu_Course.SelectEdu_Course(ID);
            }
            catch (Exception ex) {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Student/Waiting/Course.cshtml", _Item);
        }

        [Authorize(Roles = "Student")]
        public PartialViewResult Basket()
        {
            StudentWaitingListBasketModel _Items = new StudentWaitingListBasketModel();
            ViewBag.Count = 0;
            try {
                long _Customer_ID = 0, _Branch_ID = 0, _Company_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null) {
                    HttpCookie myAuth = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(myAuth["Customer_ID"]))
                        _Customer_ID = long.Parse(myAuth["Customer_ID"]);
                    if (!string.IsNullOrEmpty(myAuth["Branch_ID"]))
                        _Branch_ID = long.Parse(myAuth["Branch_ID"]);
                    if (!string.IsNullOrEmpty(myAuth["Company_ID"]))
                        _Company_ID = long.Parse(myAuth["Company_ID"]);
                }
                // CourseList holds this student's basket rows for the branch. Stuff for each
                // course is then appended, looked up by course item ID, company and branch.
                _Items.CourseList = BasketWaiting.Portal_SelectBasketWaiting(Branch_ID: _Branch_ID, Basket_Customer_Ref: _Customer_ID);
                foreach (var Basket in _Items.CourseList)
                    _Items.StuffList = _Items.StuffList.Concat(CourseStuff.SelectAllCourseStuffWithPublic(Basket.BasketDtl_ItemID, _Company_ID, _Branch_ID)).ToList();
                // Count is set only after everything succeeds, so it stays 0 when an exception is
                // caught.
                ViewBag.Count = _Items.CourseList.Count;
            }
            catch (Exception ex) {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Student/Waiting/Basket.cshtml", _Items);
        }

        [Authorize(Roles = "Student")]
        public RedirectResult BasketRegister(string DepartmentID = "0", string TermID = "0", string CourseID = "0", string SessionCount = "0")
        {
            try {
                long _Customer_ID = 0, _Branch_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null) {
                    HttpCookie myAuth = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(myAuth["Customer_ID"]))
                        _Customer_ID = long.Parse(myAuth["Customer_ID"]);
                    if (!string.IsNullOrEmpty(myAuth["Branch_ID"]))
                        _Branch_ID = long.Parse(myAuth["Branch_ID"]);
                    if (!string.IsNullOrEmpty(myAuth["Company_ID"]))
                        long.Parse(myAuth["Company_ID"]);
                }
                // An existing waiting-list entry for the same course, department and term rejects
                // the request before the basket is touched.
                if (Edu_WaitingList.ExistsWaitingList(_Customer_ID, long.Parse(CourseID), _Branch_ID, long.Parse(DepartmentID), long.Parse(TermID))) {
                    TempData["Error"] = "شما قبلا در این درس پیش ثبت نام نموده اید";
                    return Redirect("/Student/Waiting/Basket");
                }
                // A negative session count is rejected. Zero means the course is bought whole.
                if (int.Parse(SessionCount) < 0) {
                    TempData["Error"] = "تعداد جلسات نامعتبر است";
                    return Redirect("/Student/Waiting/Basket");
                }
                // The basket duplicate check keys on customer, course, branch and the
                // "Edu_WaitingList" kind only. The same course with another term or department
                // still counts as already in the basket.
                if (!Registrations.IsExistsBasket(null, _Customer_ID, Convert.ToInt64(CourseID), "Edu_WaitingList", _Branch_ID)) {
                    Edu_Course Course = Edu_Course.SelectEdu_Course(long.Parse(CourseID));
                    decimal Salary = Course.Course_Salary;
                    // With a session count, the price is per-session salary times count. For
                    // example, 150000 × 4 = 600000. Otherwise the full Course_Salary is used. The
                    // per-session rate is stored either way.
                    if (SessionCount != "0")
                        Salary = Course.Course_SalaryPerSession * int.Parse(SessionCount);
                    // The success message is set only when the insert reports true. A false result
                    // redirects with no message.
                    if (Registrations.InsertBasket(null, _Customer_ID, Convert.ToInt64(CourseID), long.Parse(TermID), long.Parse(DepartmentID), _Branch_ID, Salary, Course.Course_SalaryPerSession, int.Parse(SessionCount), "Edu_WaitingList", false))
                        TempData["Message"] = "درس به سبد ثبت نام اضافه شد";
                }
                else {
                    TempData["Error"] = "این درس به سبد رزرو افزوده شده است";
                    return Redirect("/Student/Waiting/Basket");
                }
            }
            catch (Exception ex) {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Student/Waiting/Basket");
        }

        [Authorize(Roles = "Student")]
        public RedirectResult BasketDelete(long ID = 0)
        {
            try {
                long _Customer_ID = 0, _Branch_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null) {
                    HttpCookie myAuth = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(myAuth["Customer_ID"]))
                        _Customer_ID = long.Parse(myAuth["Customer_ID"]);
                    if (!string.IsNullOrEmpty(myAuth["Branch_ID"]))
                        _Branch_ID = long.Parse(myAuth["Branch_ID"]);
                }
                // Ownership check: the detail ID must be one of this student's basket rows in this
                // branch. Otherwise the thrown message is shown and nothing is deleted.
                if (!BasketWaiting.Portal_SelectBasketWaiting(_Branch_ID, _Customer_ID).Any(x => x.BasketDtl_ID == ID))
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                Por_BasketDtl.DeletePor_BasketDtl(ID);
            }
            catch (Exception ex) {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Student/Waiting/Basket");
        }

        [Authorize(Roles = "Student")]
        public ActionResult Register(string StuffList = "")
        {
            // Collects comma-separated waiting-list IDs that still need payment. These IDs form
            // the payment redirect at the end.
            string _ListShows = "";
            try {
                long _Customer_ID = 0, _Branch_ID = 0, _Company_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null) {
                    HttpCookie myAuth = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(myAuth["Customer_ID"]))
                        _Customer_ID = long.Parse(myAuth["Customer_ID"]);
                    if (!string.IsNullOrEmpty(myAuth["Branch_ID"]))
                        _Branch_ID = long.Parse(myAuth["Branch_ID"]);
                    if (!string.IsNullOrEmpty(myAuth["Company_ID"]))
                        _Company_ID = long.Parse(myAuth["Company_ID"]);
                }
                List<BasketWaiting> BasketList = BasketWaiting.Portal_SelectBasketWaiting(Branch_ID: _Branch_ID, Basket_Customer_Ref: _Customer_ID);
                if (BasketList.Count == 0) {
                    TempData["Error"] = "درسی انتخاب نشده است";
                    return Redirect("/Student/Waiting/New");
                }
                Pub_Branch Branch = Pub_Branch.SelectPub_Branch(_Branch_ID);
                // When the branch flag is on, any earlier waiting entry with a remaining amount
                // above 0 blocks the whole submission.
                if (Branch.Branch_CheckWaitingListDebt) {
                    bool HasDebt = false;
                    foreach (WaitingList item in WaitingList.SelectAllWaitingList(1, int.MaxValue, "", WaitingList_Student_Ref: _Customer_ID, WaitingList_Branch_Ref: _Branch_ID)) {
                        if (item.WaitingList_Remain > 0) {
                            HasDebt = true;
                            break;
                        }
                    }
                    if (HasDebt) {
                        TempData["Error"] = "به علت داشتن پیش ثبت نام تسویه نشده، پیش ثبت نام انجام نشد.";
                        return Redirect("/Student/Waiting/New");
                    }
                }
                Por_WaitSetting Setting = Por_WaitSetting.SelectAllPor_WaitSetting(_Branch_ID).FirstOrDefault();
                // The window and debt gates from New are checked again here because the form can
                // be posted after the window closes or after a debt appears.
                if (Setting.WaitSetting_BeginDate > DateTime.Now || Setting.WaitSetting_EndDate < DateTime.Now
                    || (Setting.WaitSetting_PreventDebtor && CustomerDebtDemand.SelectCustomerDebtDemand(Customer_ID: _Customer_ID, Branch_ID: _Branch_ID).Result > 0))
                    return Redirect("/Student/Waiting/New");   // New says why
                // One default storage and the company's current year are shared by every document
                // created below.
                Str_Storage Storage = Str_Storage.SelectBranch_DefaultStorage(_Branch_ID);
                long Year = Payment.GetCurrentYear(_Company_ID);
                List<CourseStuff> StuffWaitingList = new List<CourseStuff>();
                // StuffList holds comma-separated CourseStuff IDs chosen on the basket page. They
                // are all parsed before any insert, so a bad ID aborts the action before anything
                // is written.
                if (!string.IsNullOrEmpty(StuffList))
                    foreach (string ID in StuffList.Split(',')) {
                        StuffWaitingList.Add(CourseStuff.SelectCourseStuff(long.Parse(ID)));
                    }
                // Each basket row becomes one waiting-list entry. If an exception is thrown
                // partway through, rows already processed stay inserted and the user is sent back
                // to New with the message.
                foreach (var basket in BasketList) {
                    Edu_WaitingList cls = new Edu_WaitingList();
                    cls.WaitingList_Branch_Ref = _Branch_ID;
                    cls.WaitingList_Student_Ref = (long)basket.Basket_Customer_Ref;
                    cls.WaitingList_Course_Ref = basket.BasketDtl_ItemID;
                    cls.WaitingList_ClassType_Ref = null;
                    cls.WaitingList_Description = "";
                    cls.WaitingList_Department_Ref = (long)basket.BasketDtl_Department_Ref;
                    cls.WaitingList_Term_Ref = (long)basket.BasketDtl_Term_Ref;
                    cls.WaitingList_Salary = basket.BasketDtl_Salary;
                    cls.WaitingList_SessionSalary = basket.BasketDtl_SessionSalary;
                    cls.WaitingList_SessionCount = basket.BasketDtl_SessionCount;
                    cls.WaitingList_Date = DateTime.Now;
                    cls.WaitingList_RegDate = DateTime.Now;
                    cls.WaitingList_Referral = 0;
                    cls.WaitingList_Registered = false;
                    cls.WaitingList_Canceled = false;
                    // The StudentOK setting drives three things: whether the entry is approved,
                    // whether its sale document is approved, and whether the confirmation SMS is
                    // sent.
                    cls.WaitingList_Ok = Setting.WaitSetting_StudentOK;
                    Edu_WaitingList.InsertEdu_WaitingList(ref cls);
                    // The basket row is marked done only when the insert produced a real ID above
                    // 0.
                    if (cls.WaitingList_ID > 0)
                        Por_BasketDtl.UpdatePor_BasketDtl_OK(basket.BasketDtl_ID, true);
                    // Only stuff picked for this basket row's course goes into this entry's
                    // document.
                    var StuffRegister = StuffWaitingList.Where(x => x.CourseStuffRel_Course_Ref == basket.BasketDtl_ItemID).ToList();
                    if (StuffRegister.Count > 0) {
                        Str_Document Document = new Str_Document();
                        Document.Document_Branch_Ref = _Branch_ID;
                        Document.Document_Year_Ref = Year;
                        Document.Document_Customer_Ref = _Customer_ID;
                        Document.Document_User_Ref = null;
                        Document.Document_Storage_Ref = Storage.Storage_ID;
                        Document.Document_WaitingList_Ref = cls.WaitingList_ID;
                        Document.Document_Archive = true;
                        Document.Document_DocumentKind_Ref = (long)DocumentKind.Sale;
                        Document.Document_Cancel = false;
                        Document.Document_Date = DateTime.Now;
                        Document.Document_Description = "";
                        Document.Document_Discount = 0;
                        Document.Document_Fare = 0;
                        Document.Document_Prepayment = 0;
                        Document.Document_PercDiscount = 0;
                        Document.Document_ReceiveType = (byte)Structures.ReceiveType.DirectAccount;
                        Document.Document_ReceiveStatus = (byte)Structures.ReceiveStatus.NoReceive;
                        Document.Document_TrackingCode = "";
                        Document.Document_Ok = Setting.WaitSetting_StudentOK;
                        Document.Document_FromWeb = true;
                        // The document number is the current maximum for the year, sale kind and
                        // branch plus one. For example, a maximum of 41 gives 42.
                        Document.Document_Number =
                            Str_Document.SelectStr_DocumentMaxNumber(Year,
                                                                     (long)DocumentKind.Sale,
                                                                     _Branch_ID) + 1;
                        Str_Document.InsertStr_Document(ref Document);
                        foreach (var item in StuffRegister) {
                            Str_Stuff Stuff = Str_Stuff.SelectStr_Stuff(item.CourseStuffRel_Stuff_Ref);
                            // An item is added when its stock is not tracked, or when at least one
                            // unit is in the default storage for the year. Otherwise it is skipped
                            // without a message, and the document can end up with no lines.
                            if (!Stuff.Stuff_CheckStock || Str_Stuff.fncGetStuffCount(Stuff.Stuff_ID, Storage.Storage_ID, Year) >= 1) {
                                Str_DocumentDtl dtl = new Str_DocumentDtl();
                                dtl.DocumentDtl_Document_Ref = Document.Document_ID;
                                dtl.DocumentDtl_Stuff_Ref = item.CourseStuffRel_Stuff_Ref;
                                dtl.DocumentDtl_Storage_Ref = Storage.Storage_ID;
                                dtl.DocumentDtl_AddedTax = Setting.WaitSetting_TaxStuff ? Branch.Branch_Tax : 0;
                                dtl.DocumentDtl_Count = 1;
                                // A course-specific price of 0 falls back to the stuff's own sale
                                // amount. The count is always 1 and there is no discount.
                                dtl.DocumentDtl_UnitPrice = item.CourseStuffRel_Price == 0 ? item.Stuff_SaleAmount : item.CourseStuffRel_Price;
                                dtl.DocumentDtl_Description = "";
                                dtl.DocumentDtl_Discount = 0;
                                Str_DocumentDtl.InsertStr_DocumentDtl(ref dtl, Year);
                            }
                        }
                    }
                    Edu_Course course = Edu_Course.SelectEdu_Course(cls.WaitingList_Course_Ref);
                    // Only entries whose computed final salary is above 0 are sent to payment.
                    // Free entries are registered but never listed.
                    if (WaitingListPrices.SelectWaitingListPrices(cls.WaitingList_ID).WaitingList_FinalSalary > 0)
                        _ListShows += cls.WaitingList_ID + ",";
                    if (Setting.WaitSetting_StudentOK) {
                        Sms sms = new Sms(_Branch_ID);
                        foreach (var phone in CustomerPhone.SelectAllCustomerPhone(_Customer_ID)) {
                            // SMS goes only to the student's phones flagged for SMS, and only when
                            // the setting auto-approves entries.
                            if (phone.CustomerPhoneRel_Sms)
                                sms.SendSMS(
                                     phone.CustomerPhoneRel_Phone,
                                     "پیش ثبت نام شما در دوره " + course.Course_Name + " انجام شد");
                        }
                    }
                }
            }
            catch (Exception ex) {
                TempData["Error"] = ex.Message;
                return Redirect("/Student/Waiting/New");
            }
            // For example, IDs 15 and 16 give "/Student/Payment/15,16?typ=wait". With no payable
            // entries the path segment is empty.
            return Redirect("/Student/Payment/" + _ListShows.TrimEnd(',') + "?typ=wait");
        }

        [Authorize(Roles = "Student")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try {
                long _Customer_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null) {
                    HttpCookie myAuth = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(myAuth["Customer_ID"]))
                        _Customer_ID = long.Parse(myAuth["Customer_ID"]);
                }
                // The entry must belong to the student from the cookie. Otherwise the access
                // message is shown and nothing is deleted.
                if (Edu_WaitingList.SelectEdu_WaitingList(ID).WaitingList_Student_Ref != _Customer_ID)
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                // A non-empty result lists the other operations that use this entry. Leading and
                // trailing dashes and spaces are trimmed before it is shown.
                var Result = WaitingList.CanDeleteWaitingList(ID);
                if (!string.IsNullOrEmpty(Result)) {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Result.Trim('-', ' ');
                }
                else {
                    Edu_WaitingList.DeleteEdu_WaitingList(ID);
                    TempData["Message"] = "پیش ثبت نام حذف شد.";
                }
            }
            catch (Exception ex) {
                TempData["Error"] = ex.Message;
            }
            // returnUrl is followed only when it is a local URL. An empty or external value falls
            // back to the waiting-list page.
            if (!Url.IsLocalUrl(returnUrl))
                return Redirect("/Student/Waiting");
            return Redirect(returnUrl);
        }

    }
}
