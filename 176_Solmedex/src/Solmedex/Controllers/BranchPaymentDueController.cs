/*
 * Serves the branch staff screen for a registration's payment-due schedule and for recording
 * payments against it. Index builds the page and the lookup lists, Registrations and Data return
 * partial views for a chosen student and registration, and Register, Delete and Payment write
 * changes and then redirect back. Branch, company, year and user IDs come from the decrypted
 * "Solmedex" cookie; each defaults to 0 when the cookie or key is absent. Every action catches all
 * exceptions and puts the message in TempData["Error"], so failures reach the user as a rendered
 * view or redirect rather than an error page.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    public class BranchPaymentDueController : Controller
    {
        // GET: /BranchPaymentDue/
        [Authorize(Roles = "Branch")]
        public ActionResult Index(long ID = 0)
        {
            // The model and ViewBag defaults are set before the try block, so the view still gets
            // usable values if any lookup below throws; the model is rendered partly filled in
            // that case.
            var model = new BranchPaymentDueModel();
            ViewBag.RegistrationID = ID;
            ViewBag.StudentID = 0;
            ViewBag.TermID = 0;
            ViewBag.DepartmentID = 0;
            try
            {
                long branchID = 0, companyID = 0;
                // A missing cookie leaves companyID and branchID at 0 and the lookups run with
                // those zeros; a non-numeric cookie value makes long.Parse throw, which is
                // reported through TempData.
                if (Request.Cookies["Solmedex"] != null)
                {
                    var authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(authCookie["CompanyID"]))
                        companyID = long.Parse(authCookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(authCookie["BranchID"]))
                        branchID = long.Parse(authCookie["BranchID"]);
                }
                //گزارش
                model.ReportList = Pub_Report.SelectAllPub_Report(companyID, branchID, null, true);
                //نوع پرداخت
                model.PaymentTypeList = Pub_PaymentType.SelectAllPub_PaymentType(companyID, false)
                    .Where(x => x.PaymentType_Kind >= 0).ToList();
                //حساب ها
                model.AccountList = Csh_Account.SelectUser_Accounts(companyID, branchID, User.Identity.Name, null, false);
                //جریمه وضعف
                var branch = Pub_Branch.SelectPub_Branch(branchID);
                // The branch's due deadline and penalty are passed to the view along with the
                // schedule data.
                model.DueDeadline = branch.Branch_DueDeadline;
                model.DuePenalty = branch.Branch_DuePenalty;
                // ID 0 means no registration was chosen, so the student fields stay unset and the
                // ViewBag IDs keep their 0 defaults.
                if (ID != 0)
                {
                    var registration = Registration.SelectRegistration(ID);
                    ViewBag.StudentID = registration.Registration_Student_Ref;
                    ViewBag.TermID = registration.Class_Term_Ref;
                    ViewBag.DepartmentID = registration.Class_Department_Ref;
                    // First() throws if the student has no customer record of type Student in this
                    // branch; the catch turns that into an error message while the rest of the
                    // page still renders.
                    var customer = BranchCustomer.SelectBranchCustomer(registration.Registration_Student_Ref, branchID, (byte)CustomerType.Student).First();
                    ViewBag.Student_Code = customer.CustomerBranchRel_Code;
                    ViewBag.Student_FName = customer.Customer_FName;
                    ViewBag.Student_LName = customer.Customer_LName;
                    ViewBag.Student_NCode = customer.Customer_NCode;
                    ViewBag.Student_Picture = customer.Customer_Picture;
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/PaymentDue/Index.cshtml", model);
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult Registrations(string CustomerID = "0", string DepartmentID = "0", string TermID = "0")
        {
            var model = new List<Registration>();
            ViewBag.RegistrationID = 0;
            try
            {
                long branchID = 0, userID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(authCookie["BranchID"]))
                        branchID = long.Parse(authCookie["BranchID"]);
                    if (!String.IsNullOrEmpty(authCookie["UserID"]))
                        userID = long.Parse(authCookie["UserID"]);
                }
                // The string value "0" means "no filter" and becomes null; any other value must
                // parse as a long or the action reports an error and returns an empty list.
                long? departmentID = null;
                if (DepartmentID != "0") departmentID = long.Parse(DepartmentID);
                long? termID = null;
                if (TermID != "0") termID = long.Parse(TermID);
                // Page 1 with Int32.MaxValue as the size returns every matching registration in
                // one page. CustomerID is parsed without the "0" check, so "0" is passed as 0
                // rather than null.
                model = Registration.SelectAllRegistration(1, Int32.MaxValue, userID, null, true, null, null,
                    long.Parse(CustomerID), termID, null, departmentID, null, null, null, branchID, null, null, null);
                // The first registration in the result is preselected for the view; an empty
                // result gives 0.
                ViewBag.RegistrationID = model.Count > 0 ? model.First().Registration_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/PaymentDue/Registrations.cshtml", model);
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(long ID = 0)
        {
            // Defaults are set before the try so the partial view gets a credit of 0, a salary of
            // 0 and a not-canceled flag if the registration lookup fails.
            var model = new BranchPaymentDueDataModel();
            ViewBag.StudentCredit = 0;
            ViewBag.Salary = 0;
            ViewBag.Canceled = false;
            ViewBag.RegistrationID = ID;
            try
            {
                var registration = Registration.SelectRegistration(ID);
                // The schedule, the registration prices and the due prices are all loaded by the
                // same registration ID.
                model.PaymentDueList = Csh_PaymentDue.SelectAllCsh_PaymentDue(null, ID, null);
                model.RegPrices = RegistrationPrices.SelectRegistrationPrices(ID);
                model.DuePrices = PaymentDuePrices.SelectPaymentDuePrices(ID);
                // Credit is looked up by the student and by the branch of the registration's
                // class, not by the cookie's branch as Payment does.
                ViewBag.StudentCredit = Csh_Credit.fncGetCustomerCredit(registration.Registration_Student_Ref, registration.Class_Branch_Ref);
                ViewBag.Salary = registration.Registration_Salary;
                ViewBag.Canceled = registration.Registration_Canceled;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/PaymentDue/Data.cshtml", model);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string PaymentDueList="[]", string returnUrl = "")
        {
            try
            {
                // PaymentDueList is a JSON array of Csh_PaymentDue objects; the default "[]"
                // deserializes to an empty list, so nothing is written but the success message is
                // still set.
                var detailStream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(PaymentDueList));
                var ser = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(List<Csh_PaymentDue>));
                var duetmp = ser.ReadObject(detailStream) as List<Csh_PaymentDue>;
                foreach (var due in duetmp)
                {
                    // The copy is needed because a foreach iteration variable is read-only in C#
                    // and cannot be passed by ref to the insert method.
                    var tmp = due;
                    // A PaymentDue_ID of 0 marks a new row to insert; any other ID updates the
                    // existing row. The loop stops at the first exception, after the earlier items
                    // were already passed to insert or update.
                    if (tmp.PaymentDue_ID == 0)
                        Csh_PaymentDue.InsertCsh_PaymentDue(ref tmp);
                    else
                        Csh_PaymentDue.UpdateCsh_PaymentDue(tmp);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // The redirect goes to returnUrl only when it is a local URL; otherwise it falls back
            // to the site root.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/");
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // The row with the given ID is deleted; with the default ID of 0 the call still
                // runs, and the success message is set unless it throws.
                Csh_PaymentDue.DeleteCsh_PaymentDue(ID);

                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/");
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Payment(string PaymentDue_ID = "0", string Payment_Registration_Ref = "0",
            string PaymentDue_Penalty = "0", string PaymentDue_Deferment = "0", string Payment_Price = "0", string Payment_Date = "",
                string Cash_Number = "", string Cash_PaymentType_Ref = "0", string Cash_ChequeDate = "", string Cash_Account_Ref = "0",
                    string Cash_BankName = "", string Cash_BranchName = "", string Cash_ChequeNumber = "", string Cash_RefferenceNumber = "",
                        string Cash_Description = "", string HardCode = "ACCTYPE_LOAN", string Cash_Term_Ref = "0", string Cash_Department_Ref = "0",
                            HttpPostedFileBase Cash_Picture = null, string returnUrl = "")
        {
            // The multiplier is applied only in the credit branch below, so that paying from
            // credit stores a negative credit amount.
            var imul = -1;
            try
            {
                long branchID = 0, companyID = 0, yearID = 0, userID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(authCookie["CompanyID"]))
                        companyID = long.Parse(authCookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(authCookie["BranchID"]))
                        branchID = long.Parse(authCookie["BranchID"]);
                    if (!String.IsNullOrEmpty(authCookie["YearID"]))
                        yearID = long.Parse(authCookie["YearID"]);
                    if (!String.IsNullOrEmpty(authCookie["UserID"]))
                        userID = long.Parse(authCookie["UserID"]);
                }
                // Payment_Registration_Ref must parse as a long; "0" or bad input leads to a
                // failed lookup or an exception, which is reported through TempData.
                var registration = Edu_Registration.SelectEdu_Registration(long.Parse(Payment_Registration_Ref));
                // HardCode selects the charge place for the company and branch. It also sets
                // Payment_IsDue on both the cash and the credit record.
                var chargePlace = ChargePlaces.SelectChargePlaces(companyID, branchID, HardCode);
                // A non-zero payment type means a cash or cheque document is created; "0" means
                // the amount is taken from the student's existing credit instead.
                if (Cash_PaymentType_Ref != "0")
                {
                    var paymentType = Pub_PaymentType.SelectPub_PaymentType(long.Parse(Cash_PaymentType_Ref));
                    var cash = new CashPaymentCredit();
                    cash.Cash_ID = 0;
                    cash.Cash_Branch_Ref = branchID;
                    cash.Cash_Account_Ref = long.Parse(Cash_Account_Ref);
                    cash.Cash_Archive = true;
                    // Each free-text field passes through PersianArabicNumberToEnglish and then
                    // ArabicToPersian before it is stored.
                    cash.Cash_BankName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_BankName));
                    cash.Cash_BranchName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_BranchName));
                    cash.Cash_RefferenceNumber = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_RefferenceNumber));
                    cash.Cash_ChequeNumber = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_ChequeNumber));
                    // The cheque number is checked with Cash_ID 0 and this branch before the rest
                    // of the document is built, so a failure there stops the payment before
                    // anything is saved.
                    Csh_Cash.CheckCashChequeNumber(cash.Cash_ID.Value, cash.Cash_Branch_Ref.Value, cash.Cash_ChequeNumber);
                    cash.Cash_Cancel = false;
                    if (!string.IsNullOrEmpty(Cash_ChequeDate))
                        cash.Cash_ChequeDate = GlobalFunctions.ConvertPersianDate(Cash_ChequeDate);
                    cash.Cash_Date = GlobalFunctions.ConvertPersianDate(Payment_Date);
                    cash.Cash_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_Description));
                    // With no number supplied, the next number is the highest cash number for this
                    // branch and year plus one. A supplied number is rejected if it already exists
                    // for this branch and year.
                    if (string.IsNullOrEmpty(Cash_Number))
                        cash.Cash_Number = Csh_Cash.SelectCsh_CashMaxNumber(branchID, yearID) + 1;
                    else
                    {
                        // Cash_ID was set to 0 above, so the HasValue check always yields 0 here
                        // and no existing document is excluded from the duplicate test.
                        if (Csh_Cash.ExistsCashNumber(cash.Cash_ID.HasValue ? cash.Cash_ID.Value : 0, long.Parse(Cash_Number), branchID, yearID))
                        {
                            TempData["Error"] = "شماره سند قبلاً استفاده شده است";
                            return Redirect(returnUrl);
                        }
                        cash.Cash_Number = long.Parse(Cash_Number);
                    }
                    // The document number is taken from the highest existing one for the year and
                    // the chosen account, and every run of digits in it is increased by one. For
                    // example "A-12/7" becomes "A-13/8", and "099" becomes "100" because
                    // decimal.Parse drops leading zeros and "F0" prints no decimals. With no
                    // previous number the sequence starts at "1".
                    var docNumber = Csh_Cash.SelectCsh_CashMaxDocNumber(1, yearID, long.Parse(Cash_Account_Ref));
                    if (!string.IsNullOrEmpty(docNumber))
                        docNumber = Regex.Replace(docNumber, @"\d+", m => (decimal.Parse(m.Value) + decimal.One).ToString("F0"));
                    else
                        docNumber = "1";
                    cash.Cash_DocNumber = docNumber;
                    cash.Cash_Barat = "";
                    cash.Cash_For = "";
                    cash.Cash_Kind = (byte)CashKind.Income;
                    cash.Cash_PaymentType_Ref = long.Parse(Cash_PaymentType_Ref);
                    cash.Cash_PayTo = "";
                    // Payment_Price must parse as a decimal; the amount is stored as given, and
                    // the cash kind is always Income.
                    cash.Cash_Price = decimal.Parse(Payment_Price);
                    cash.Cash_Type = paymentType.PaymentType_Type;
                    cash.Cash_User_Ref = userID;
                    cash.Cash_Wage = 0;
                    cash.Payment_Registration_Ref = long.Parse(Payment_Registration_Ref);
                    cash.Payment_IsReturn = false;
                    // Payment_IsDue is true only when HardCode is exactly "ACCTYPE_LOAN", which is
                    // the default value of that parameter.
                    cash.Payment_IsDue = (HardCode == "ACCTYPE_LOAN");
                    // Department and term use the same "0 means null" rule as the credit branch
                    // below.
                    if (Cash_Department_Ref == "0")
                        cash.Cash_Department_Ref = null;
                    else
                        cash.Cash_Department_Ref = long.Parse(Cash_Department_Ref);
                    if (Cash_Term_Ref == "0")
                        cash.Cash_Term_Ref = null;
                    else
                        cash.Cash_Term_Ref = long.Parse(Cash_Term_Ref);
                    cash.Cash_Picture = "";
                    if (Cash_Picture != null)
                    {
                        var branch = Pub_Branch.SelectPub_Branch(branchID);
                        // Branch_MaxUploadSize is in megabytes; for example a limit of 2 allows up
                        // to 2 × 1024 × 1024 = 2,097,152 bytes, and a larger file stops the
                        // payment before anything is saved.
                        if (Cash_Picture.ContentLength > branch.Branch_MaxUploadSize * 1024 * 1024)
                        {
                            TempData["Error"] = "حجم فایل " + Cash_Picture.FileName + " از " + branch.Branch_MaxUploadSize + " مگابایت بیشتر است";
                            return Redirect(returnUrl);
                        }
                        // The extension is lowercased before the whitelist check, so ".JPG" passes
                        // as ".jpg"; a file with no extension gives "" and is rejected.
                        var ext = (Path.GetExtension(Cash_Picture.FileName) ?? "").ToLowerInvariant();
                        if (!new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp" }.Contains(ext))
                        {
                            TempData["Error"] = "نوع فایل " + Cash_Picture.FileName + " مجاز نیست";
                            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/");
                        }
                        // Uploads go under /Files in a year/MM/dd folder tree built from the
                        // server's local time, and the folder is created on first use.
                        var dir = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                        var baseDir = "/Files/" + dir;
                        //Check for existing folder. If not found, create
                        if (!Directory.Exists(Server.MapPath(baseDir)))
                        {
                            Directory.CreateDirectory(Server.MapPath(baseDir));
                        }
                        // The file name is built from the time down to milliseconds, for example
                        // 14:05:09.042 gives "Cash140509042.jpg". Two uploads in the same
                        // millisecond would get the same name.
                        var fileName = "Cash" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00")
                            + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + ext;
                        Cash_Picture.SaveAs(Server.MapPath(baseDir + "/" + fileName));
                        // The stored path is relative to /Files and does not include that prefix.
                        cash.Cash_Picture = dir + "/" + fileName;
                    }
                    //اضاقه کردن فیلدهای اضافی به جدول سند
                    var classes = Classes.SelectClasses(registration.Registration_Class_Ref);
                    // Customer, charge place and year link the document to the student and the
                    // accounting period. The account-code fields (Coll, Moin, Joz1 to Joz5 and
                    // their PayTo versions) are all stored as 0.
                    cash.Cash_RegDate = DateTime.Now;
                    cash.Cash_Customer_Ref = registration.Registration_Student_Ref;
                    cash.Cash_ChargePlace_Ref = chargePlace.ChargePlace_ID;
                    cash.Cash_Year_Ref = yearID;
                    cash.Cash_Coll = 0;
                    cash.Cash_Moin = 0;
                    cash.Cash_Joz1 = 0;
                    cash.Cash_Joz2 = 0;
                    cash.Cash_Joz3 = 0;
                    cash.Cash_Joz4 = 0;
                    cash.Cash_Joz5 = 0;
                    cash.Cash_PayTo_Coll = 0;
                    cash.Cash_PayTo_Moin = 0;
                    cash.Cash_PayTo_Joz1 = 0;
                    cash.Cash_PayTo_Joz2 = 0;
                    cash.Cash_PayTo_Joz3 = 0;
                    cash.Cash_PayTo_Joz4 = 0;
                    cash.Cash_PayTo_Joz5 = 0;
                    // The cash document and its link to the registration are written in a single
                    // call.
                    CashPaymentCredit.InsertCashPaymentRegistration(ref cash);
                }
                else
                {
                    //بررسی اعتبار مشتری
                    if (Csh_Credit.fncGetCustomerCredit(registration.Registration_Student_Ref, branchID) < decimal.Parse(Payment_Price))
                    {
                        // The payment is refused when the student's credit in the cookie's branch
                        // is less than the amount; a balance equal to the amount is accepted.
                        TempData["Error"] = "اعتبار کافی نیست";
                        return Redirect(returnUrl);
                    }
                    var credit = new CashPaymentCredit();
                    credit.Credit_Branch_Ref = branchID;
                    credit.Credit_Customer_Ref = registration.Registration_Student_Ref;
                    // The amount is stored negated, for example a payment of 500000 becomes a
                    // credit entry of -500000, which takes the paid amount off the student's
                    // balance.
                    credit.Credit_Price = decimal.Parse(Payment_Price) * imul;
                    credit.Credit_Date = GlobalFunctions.ConvertPersianDate(Payment_Date);
                    if (Cash_Department_Ref == "0")
                        credit.Credit_Department_Ref = null;
                    else
                        credit.Credit_Department_Ref = long.Parse(Cash_Department_Ref);
                    if (Cash_Term_Ref == "0")
                        credit.Credit_Term_Ref = null;
                    else
                        credit.Credit_Term_Ref = long.Parse(Cash_Term_Ref);
                    credit.Credit_Year_Ref = yearID;
                    credit.Credit_ChargePlace_Ref = chargePlace.ChargePlace_ID;
                    credit.Credit_User_Ref = userID;
                    credit.Credit_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_Description));
                    credit.Payment_Registration_Ref = long.Parse(Payment_Registration_Ref);
                    credit.Payment_IsReturn = false;
                    credit.Payment_IsDue = (HardCode == "ACCTYPE_LOAN");
                    CashPaymentCredit.InsertCreditPaymentRegistration(ref credit);
                }
                // After either kind of payment succeeds, the selected schedule row gets the
                // penalty and deferment sent with the form. Both values must parse, or the payment
                // is already saved and only this update fails.
                if (PaymentDue_ID != "0")
                {
                    //به روز رسانی جزئیات پرداخت
                    var due = Csh_PaymentDue.SelectCsh_PaymentDue(long.Parse(PaymentDue_ID));
                    due.PaymentDue_Penalty = decimal.Parse(PaymentDue_Penalty);
                    due.PaymentDue_Deferment = int.Parse(PaymentDue_Deferment);
                    Csh_PaymentDue.UpdateCsh_PaymentDue(due);
                }

                // The success message is set only if every step above completed without throwing.
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/");
        }
    }
}
