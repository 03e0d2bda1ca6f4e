/*
 * Serves the branch-side pages for personnel premiums: an index page with lookup lists and the
 * current pay period, partial views that list premiums and customers, JSON and Excel exports of
 * one premium's detail rows, and actions that save or delete premiums and their details. Most
 * actions read the branch, and where needed the company, from the encrypted "Solmedex" cookie, and
 * fall back to 0 when the cookie or key is absent. Details, DetailsExcel, Delete and Register
 * (when editing) call IsBranchPremium first and stop unless the premium's branch matches the
 * cookie. Errors are caught and stored in TempData["Error"] rather than thrown, and redirecting
 * actions go back through LocalReturnUrl.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class BranchPersonelPremiumController : Controller
    {
        /// <summary>
        /// Builds the index page model from the company's premium types, employ types and reports,
        /// and works out the date range of the current pay period. The ViewBag dates are set before
        /// the try, so the view still gets today and one month later less a day if any lookup
        /// fails.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            BranchPersonelPremiumModel mdl = new BranchPersonelPremiumModel();
            ViewBag.BeginDate = DateTime.Now;
            ViewBag.EndDate = DateTime.Now.AddMonths(1).AddDays(-1);
            try
            {
                // Both IDs stay 0 when the cookie or its keys are missing. A value that is not a
                // number makes long.Parse throw, and that ends in TempData["Error"].
                long CompanyID = 0;
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie mycookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(mycookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(mycookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(mycookie["BranchID"]))
                    {
                        BranchID = long.Parse(mycookie["BranchID"]);
                    }
                }
                // Type codes 11, 29 and 30 are filtered out of this list, while
                // CompletePremiumTypeList below is loaded without that filter.
                mdl.PremiumTypeList = Pay_PremiumType.SelectAllPay_PremiumType(CompanyID, 0, false).Where(x => x.PremiumType_TypeCode != 11 && x.PremiumType_TypeCode != 29 && x.PremiumType_TypeCode != 30).ToList();
                mdl.CompletePremiumTypeList = Pay_PremiumType.SelectAllPay_PremiumType(CompanyID);
                mdl.EmployTypeList = Pay_EmployType.SelectAllPay_EmployType(CompanyID);
                mdl.ReportList = Pub_Report.SelectAllPub_Report(CompanyID, BranchID, null, true);
                // تعداد روز شروع دوره حقوق و مزایا
                var PersonelPaymentStartDay = Pub_Branch.SelectPub_Branch(BranchID).Branch_PersonelPaymentStartDay;
                // محاسبه تشخیص ماه جاري
                var pc = new System.Globalization.PersianCalendar();
                // When today's Persian day of month is before the branch's start day, the running
                // period began in the previous Persian month. For example, with start day 21 and
                // today the 10th, the date one Persian month back is used, while on the 25th today
                // is used.
                var M_Date = pc.GetDayOfMonth(DateTime.Now) < PersonelPaymentStartDay ? pc.AddMonths(DateTime.Now, -1) : DateTime.Now;
                // محاسبه تاریخ شروع و پایان ماه جاري
                DateTime CurrentDate = GlobalFunctions.GetPersianStartDate(M_Date, PersonelPaymentStartDay);
                // These overwrite the defaults only when every step above succeeded. The end date
                // comes from GetPersianOneMonthLater applied to the period start.
                ViewBag.BeginDate = CurrentDate;
                ViewBag.EndDate = GlobalFunctions.GetPersianOneMonthLater(CurrentDate);
            }
            catch (Exception ex)
            {
                // The view is still rendered, with whatever lists were filled before the
                // exception.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/PersonelPremium/Index.cshtml", mdl);
        }
        /// <summary>
        /// Lists the branch's premiums between two Persian date strings, optionally filtered by
        /// premium type and customer. It also puts the first row's ID, or 0 when there are no rows,
        /// in ViewBag.PersonelPremiumID.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(string FromDate = "", string ToDate = "", string TypeID = "0", string CustomerID = "0")
        {
            List<PersonelPremiums> PersonelPremiumList = new List<PersonelPremiums>();
            ViewBag.PersonelPremiumID = 0;
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie mycookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(mycookie["BranchID"]))
                    {
                        BranchID = long.Parse(mycookie["BranchID"]);
                    }
                }
                long? PremiumType = null;
                // The string "0" means no filter and is passed on as null. Any other value must
                // parse as a long, or the catch leaves the list empty.
                if (TypeID != "0") { PremiumType = long.Parse(TypeID); }
                long? Customer = null;
                if (CustomerID != "0") { Customer = long.Parse(CustomerID); }

                PersonelPremiumList = PersonelPremiums.SelectAllPersonelPremiums(BranchID, GlobalFunctions.ConvertPersianDate(FromDate), GlobalFunctions.ConvertPersianDate(ToDate), PremiumType, Customer);
                ViewBag.PersonelPremiumID = PersonelPremiumList.Count > 0 ? PersonelPremiumList.First().PersonelPremium_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/PersonelPremium/Data.cshtml", PersonelPremiumList);
        }
        [Authorize(Roles = "Branch")]
        public PartialViewResult Customer(string OrgLevelType = "0", string EmployTypeID = "0")
        {
            List<BranchCustomer> CustomerList = new List<BranchCustomer>();
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie mycookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(mycookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(mycookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(mycookie["BranchID"]))
                    {
                        BranchID = long.Parse(mycookie["BranchID"]);
                    }
                }
                byte? mOrgLevelType = null;
                bool mInclude = true;
                // OrgLevelType "3" passes the teacher level with mInclude true, "-3" passes the
                // teacher level with mInclude false, and any other value leaves the level null
                // with mInclude true.
                if (OrgLevelType == "3")
                {
                    mOrgLevelType = (byte)OrgLevelTypeEnum.Teacher;
                }
                else if (OrgLevelType == "-3")
                {
                    mOrgLevelType = (byte)OrgLevelTypeEnum.Teacher;
                    mInclude = false;
                }
                long? mEmployTypeID = null;
                // EmployTypeID "0" passes null; other values are parsed.
                if (EmployTypeID != "0") { mEmployTypeID = long.Parse(EmployTypeID); }
                int MaxRowCount = 0;
                // 1 and int.MaxValue are passed as the first two arguments. MaxRowCount is filled
                // by ref but not used afterwards.
                CustomerList = BranchCustomer.SelectAllBranchCustomer(1, int.MaxValue, ref MaxRowCount, CompanyID, BranchID, "", true, "2", mOrgLevelType, null, null, true, null, null, null, null, null, null, mEmployTypeID, mInclude);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/PersonelPremium/Customer.cshtml", CustomerList);
        }

        /// <summary>
        /// Returns the detail rows of one premium as JSON. A premium from another branch gets a
        /// JSON string message instead of a list, so callers receive a different shape in that
        /// case.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public JsonResult Details(long ID = 0, string CustomerID = "0")
        {
            if (!IsBranchPremium(ID)) return Json("دسترسی مجاز نیست.", JsonRequestBehavior.AllowGet);
            long? mCustomerID = null;
            if (CustomerID != "0") { mCustomerID = long.Parse(CustomerID); }
            List<PersonelPremiumDetails> DetailsList = PersonelPremiumDetails.SelectAllPersonelPremiumDetails(ID, mCustomerID);
            return Json(DetailsList, JsonRequestBehavior.AllowGet);
        }
        /// <summary>
        /// Exports a premium's detail rows as an .xlsx download. The header map pairs DataTable
        /// column names with the Persian captions passed to DataTableToExcel.Convert.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public FileResult DetailsExcel(long ID = 0, string CustomerID = "0", string TableType = "0")
        {
            // Any exception, including a failed branch check, is swallowed by the empty catch. The
            // download then still happens with whatever this stream holds, which is empty if the
            // failure came before conversion.
            MemoryStream stream = new MemoryStream();
            try
            {
                if (!IsBranchPremium(ID)) throw new Exception("دسترسی مجاز نیست.");
                long? mCustomerID = null;
                if (CustomerID != "0") { mCustomerID = long.Parse(CustomerID); }
                PersonelPremiums mdl = PersonelPremiums.SelectPersonelPremiums(ID);
                // The header record's type code, not TableType, picks the teacher-work layout.
                if (mdl.PremiumType_TypeCode == 11)
                {
                    // تبدیل به فایل اکسل
                    var dt = TeacherWorks.SelectAllTeacherWorksReportDT(mdl.PersonelPremium_ID, mCustomerID);
                    dt.TableName = "TeacherWorks";
                    NameValueCollection nameValueCollection = new NameValueCollection
                    {
                            { "Customer_FName", "نام" },
                            { "Customer_LName", "نام خانوادگی" },
                            { "Grade_Title", "درجه بندی" },
                            { "TeacherWork_Hour", "ساعت" },
                            { "TeacherWork_Minute", "دقیقه" },
                            { "TeacherWork_SessionCount", "تعداد جلسات" },
                            { "TeacherWork_PayPrice", "قابل پرداخت" }
                        };
                    stream = DataTableToExcel.Convert(dt, nameValueCollection);
                }
                else
                {
                    // تبدیل به فایل اکسل
                    var dt = GlobalFunctions.ConvertToDataTable(PersonelPremiumDetails.SelectAllPersonelPremiumDetails(ID, mCustomerID), "PersonelPremiumDetails");
                    NameValueCollection nameValueCollection = new NameValueCollection
                    {
                            { "Customer_FName", "نام" },
                            { "Customer_LName", "نام خانوادگی" }
                        };
                    // TableType "0" to "4" each add their own columns after first and last name.
                    // Any other value exports only the two name headers.
                    if (TableType == "0") // پورسانت و اضافه کار 
                    {
                        // The stored date is copied into a new string column as a Persian date.
                        // Rows whose date is DBNull keep FromDate empty.
                        dt.Columns.Add("FromDate", Type.GetType("System.String"));
                        foreach (DataRow item in dt.Rows)
                        {
                            if (item["PersonelPremiumDtl_FromDate"] != System.DBNull.Value)
                            {
                                item["FromDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(item["PersonelPremiumDtl_FromDate"]));
                            }
                        }
                        nameValueCollection.Add("FromDate", "تاریخ");
                        nameValueCollection.Add("PersonelPremiumDtl_Price", "مبلغ");
                    }
                    else if (TableType == "1") // ماموریت و داخلی
                    {
                        // Same FromDate conversion as type "0", with the begin and end times shown
                        // as stored.
                        dt.Columns.Add("FromDate", Type.GetType("System.String"));
                        foreach (DataRow item in dt.Rows)
                        {
                            if (item["PersonelPremiumDtl_FromDate"] != System.DBNull.Value)
                            {
                                item["FromDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(item["PersonelPremiumDtl_FromDate"]));
                            }
                        }
                        nameValueCollection.Add("FromDate", "تاریخ");
                        nameValueCollection.Add("PersonelPremiumDtl_BeginTime", "از ساعت");
                        nameValueCollection.Add("PersonelPremiumDtl_EndTime", "تا ساعت");
                    }
                    else if (TableType == "2") // روزانه و مامورتیخ مجوز
                    {
                        // Both ends of the range get a Persian date string column, and each is
                        // filled only when its source value is not DBNull.
                        dt.Columns.Add("FromDate", Type.GetType("System.String"));
                        dt.Columns.Add("ToDate", Type.GetType("System.String"));
                        foreach (DataRow item in dt.Rows)
                        {
                            if (item["PersonelPremiumDtl_FromDate"] != System.DBNull.Value)
                            {
                                item["FromDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(item["PersonelPremiumDtl_FromDate"]));
                            }
                            if (item["PersonelPremiumDtl_ToDate"] != System.DBNull.Value)
                            {
                                item["ToDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(item["PersonelPremiumDtl_ToDate"]));
                            }
                        }
                        nameValueCollection.Add("FromDate", "از");
                        nameValueCollection.Add("ToDate", "تا");
                    }
                    else if (TableType == "3") // موارد 
                    {
                        // The Price column is exported here under a different caption than in type
                        // "0".
                        nameValueCollection.Add("PersonelPremiumDtl_Price", "تعداد");
                    }
                    else if (TableType == "4") // جلسه کاری
                    {
                        nameValueCollection.Add("PersonelPremiumDtl_Hour", "ساعت");
                        nameValueCollection.Add("PersonelPremiumDtl_Minute", "دقیق");
                    }
                    stream = DataTableToExcel.Convert(dt, nameValueCollection);
                }
            }
            catch { }
            // Served with the ms-excel content type and a fixed file name.
            return File(stream, "application/ms-excel", "PersonelPremiumDetails.xlsx");
        }
        /// <summary>
        /// Deletes a whole premium when it belongs to the cookie's branch and
        /// CanDeletePersonelPremium returns no memo. A non-empty memo blocks the delete and is
        /// shown as an error, trimmed of leading and trailing dashes and spaces. Either way the
        /// user is redirected.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                if (!IsBranchPremium(ID)) throw new Exception("دسترسی مجاز نیست.");
                string DeleteMemo = Pay_PersonelPremium.CanDeletePersonelPremium(ID);
                if (!string.IsNullOrEmpty(DeleteMemo))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + DeleteMemo.Trim('-', ' ');
                }
                else
                {
                    Pay_PersonelPremium.DeletePay_PersonelPremium(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(LocalReturnUrl(returnUrl));
        }
        /// <summary>
        /// Url.IsLocalUrl rejects empty strings and absolute URLs to other hosts, so those fall
        /// back to this controller's Index action.
        /// </summary>
        private string LocalReturnUrl(string returnUrl)
        {
            return Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Index");
        }
        /// <summary>
        /// Compares the premium record's branch reference with the branch from the cookie. With no
        /// cookie or no BranchID key, the comparison is against 0.
        /// </summary>
        private bool IsBranchPremium(long ID)
        {
            long BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie mycookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(mycookie["BranchID"]))
                {
                    BranchID = long.Parse(mycookie["BranchID"]);
                }
            }
            return PersonelPremiums.SelectPersonelPremiums(ID).PersonelPremium_Branch_Ref == BranchID;
        }
        /// <summary>
        /// Saves a premium header and its detail rows in one post. The header is inserted when
        /// PersonelPremium_ID is "0" and updated otherwise. Each detail from the DetailsList JSON
        /// is then inserted or updated, and finally each comma-separated ID in DetailsDelete is
        /// deleted if allowed.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string PersonelPremium_ID = "0", string PersonelPremium_PremiumType_Ref = "0", string PersonelPremium_Type = "0", string PersonelPremium_Name = "", string PersonelPremium_Date = "", string DetailsList = "[]", string DetailsDelete = "", string returnUrl = "")
        {
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie mycookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(mycookie["BranchID"]))
                    {
                        BranchID = long.Parse(mycookie["BranchID"]);
                    }
                }
                // Ownership is checked only for existing premiums; a new one takes BranchID from
                // the cookie.
                if (PersonelPremium_ID != "0" && !IsBranchPremium(long.Parse(PersonelPremium_ID))) throw new Exception("دسترسی مجاز نیست.");
                Pay_PremiumType PremiumType = Pay_PremiumType.SelectPay_PremiumType(long.Parse(PersonelPremium_PremiumType_Ref));
                // ثبت اطلاعات هدر 
                Pay_PersonelPremium Premium = new Pay_PersonelPremium
                {
                    PersonelPremium_ID = long.Parse(PersonelPremium_ID),
                    PersonelPremium_Branch_Ref = BranchID,
                    PersonelPremium_PremiumType_Ref = long.Parse(PersonelPremium_PremiumType_Ref),
                    PersonelPremium_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(PersonelPremium_Name)),
                    PersonelPremium_Date = GlobalFunctions.ConvertPersianDate(PersonelPremium_Date),
                    PersonelPremium_Type = byte.Parse(PersonelPremium_Type)
                };
                if (PersonelPremium_ID == "0")
                {
                    // Premium is passed by ref, and the loop below reads
                    // Premium.PersonelPremium_ID after this call to link each detail to the
                    // header.
                    Pay_PersonelPremium.InsertPay_PersonelPremium(ref Premium);
                }
                else
                {
                    Pay_PersonelPremium.UpdatePay_PersonelPremium(Premium);
                }
                // ثبت اطلاعات ریز 
                MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(DetailsList));
                DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(List<PersonelPremiumDetails>));
                // The default "[]" yields an empty list, so a header can be saved with no details.
                var result = ser.ReadObject(stream) as List<PersonelPremiumDetails>;
                foreach (var item in result)
                {
                    PersonelPremiumDetails mpremium = item;
                    mpremium.PersonelPremiumDtl_PersonelPremium_Ref = Premium.PersonelPremium_ID;
                    // محاسبه مقادیر برای پورسانت های روزانه و ساعتی
                    if (Premium.PersonelPremium_Type == (byte)TimeTypeList.Hourly && PremiumType.PremiumType_Operation != (int)PremiumTypeList2.TibPhysician) // ساعتی 
                    {
                        int BeginTime = int.Parse(mpremium.PersonelPremiumDtl_BeginTime.Substring(0, 2)) * 60 + int.Parse(mpremium.PersonelPremiumDtl_BeginTime.Substring(3, 2));
                        int EndTime = int.Parse(mpremium.PersonelPremiumDtl_EndTime.Substring(0, 2)) * 60 + int.Parse(mpremium.PersonelPremiumDtl_EndTime.Substring(3, 2)) - BeginTime;
                        mpremium.PersonelPremiumDtl_Day = 0;
                        mpremium.PersonelPremiumDtl_Hour = EndTime / 60;
                        mpremium.PersonelPremiumDtl_Minute = EndTime % 60;
                    }
                    // The day count is inclusive: the 1st to the 3rd gives 2 days of difference
                    // plus 1, so 3. A missing date makes .Value throw, which stops the save at
                    // this detail, with earlier rows already written.
                    if (Premium.PersonelPremium_Type == (byte)TimeTypeList.Day && PremiumType.PremiumType_Operation != (int)PremiumTypeList2.TibPhysician) // روزانه
                    {
                        mpremium.PersonelPremiumDtl_Day = (int)(mpremium.PersonelPremiumDtl_ToDate.Value - mpremium.PersonelPremiumDtl_FromDate.Value).TotalDays + 1;
                        mpremium.PersonelPremiumDtl_Hour = 0;
                        mpremium.PersonelPremiumDtl_Minute = 0;
                    }
                    // The posted isNew flag, not the ID, decides between insert and update.
                    if (item.isNew)
                    {
                        PersonelPremiumDetails.InsertPay_PersonelPremiumDtl(ref mpremium);
                    }
                    else
                    {
                        PersonelPremiumDetails.UpdatePay_PersonelPremiumDtl(mpremium);
                    }
                }
                stream.Close();
                // حذف اطلاعات ریز
                if (!string.IsNullOrEmpty(DetailsDelete))
                {
                    // Each entry must parse as a long; an empty entry, such as one after a
                    // trailing comma, throws and skips the success message. Each blocked deletion
                    // overwrites TempData["Error"], so only the last memo remains, and the success
                    // message below is still set.
                    foreach (var item in DetailsDelete.Split(','))
                    {
                        string DeleteMemo = Pay_PersonelPremiumDtl.CanDeletePersonelPremiumDtl(long.Parse(item));
                        if (string.IsNullOrEmpty(DeleteMemo))
                        {
                            Pay_PersonelPremiumDtl.DeletePay_PersonelPremiumDtl(long.Parse(item));
                        }
                        else
                        {
                            TempData["Error"] = DeleteMemo;
                        }
                    }
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(LocalReturnUrl(returnUrl));
        }
        /// <summary>
        /// Deletes one detail row and answers with plain text: the blocking memo, the done message
        /// or the exception text.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult DetailsDelete(long ID = 0)
        {
            string result = "";
            try
            {
                string DeleteMemo = Pay_PersonelPremiumDtl.CanDeletePersonelPremiumDtl(ID);
                if (!string.IsNullOrEmpty(DeleteMemo))
                {
                    result = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + DeleteMemo.Trim('-', ' ');
                }
                else
                {
                    Pay_PersonelPremiumDtl.DeletePay_PersonelPremiumDtl(ID);
                    result = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }
            return Content(result);
        }
    }
}
