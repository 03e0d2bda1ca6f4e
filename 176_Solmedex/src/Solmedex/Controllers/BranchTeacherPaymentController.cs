/*
 * Serves a branch user's teacher payment screen. Index loads the lookup lists for the page, Data
 * returns one page of premium payment rows, Register creates or edits a payment, Delete removes
 * one, and Premium returns a premium header as JSON. Each action reads company, branch, year and
 * user IDs from the decrypted "Solmedex" cookie, and each ID stays 0 when the cookie or value is
 * missing. Register first finds or creates the Pay_PersonelPremium header for the payment's
 * period, then writes either a cash record or a credit record tied to that header. Receipt images
 * live under /Files/ in year/month/day folders, and every file delete goes through MapFilesPath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Text.RegularExpressions;

using QuameTia;
using RaltaNia;

namespace Solmedex.Controllers
{
    public class BranchTeacherPaymentController : Controller
    {
        /// <summary>
        /// Rows per page for Data. The same value feeds both the page count and the page query, so
        /// the two agree on where pages break.
        /// </summary>
        private int pageSize = 10;

        /// <summary>
        /// Turns a stored picture path, relative to the site's /Files/ folder, into an absolute
        /// path. It returns null when the result lands outside that folder, so "../web.config"
        /// resolves to the parent and is rejected. Callers hand the result straight to File.Exists,
        /// which is false for null, so a rejected path is never deleted.
        /// </summary>
        private string MapFilesPath(string relativePath)
        {
            string baseDir = System.IO.Path.GetFullPath(Server.MapPath("/Files/"));
            // The trailing separator makes the prefix test match whole folder names only. Without
            // it, a sibling folder such as "Files2" would also start with the base path and pass.
            if (!baseDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += System.IO.Path.DirectorySeparatorChar;
            }
            // GetFullPath collapses any ".." segments before the prefix test. A null or empty path
            // resolves to the base folder itself, which passes the test, but File.Exists is false
            // for a folder, so nothing is deleted.
            string fullPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(baseDir, relativePath ?? ""));
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) ? fullPath : null;
        }

        //
        // GET: /BranchTeacherPayment/
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            BranchTeacherPaymentModel model = new BranchTeacherPaymentModel();
            try
            {
                // Both IDs stay 0 when the cookie or a value is absent, and the lookups below then
                // run with 0.
                long branchID = 0;
                long companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(aCookie["CompanyID"]))
                    {
                        companyID = Int64.Parse(aCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(aCookie["BranchID"]))
                    {
                        branchID = Int64.Parse(aCookie["BranchID"]);
                    }
                }
                int recordCount = 0;
                // Asks for page 1 with int.MaxValue rows, so every matching customer comes back at
                // once. recordCount is passed by reference and not read afterwards.
                model.CustomerList = BranchCustomer.SelectAllBranchCustomer(1, int.MaxValue, ref recordCount, companyID, branchID, "", true, "2");


                model.ReportList = Pub_Report.SelectAllPub_Report(companyID, branchID, null, true);
                // Only payment types whose PaymentType_Kind is below 1 are offered on this screen.
                model.PaymentTypeList = Pub_PaymentType.SelectAllPub_PaymentType(companyID, false).Where(x => x.PaymentType_Kind < 1).ToList();
                // Accounts are limited to those returned for the signed-in user's name.
                model.AccountList = Csh_Account.SelectUser_Accounts(companyID, branchID, User.Identity.Name, null, false);
                model.PremiumTypeList = Pay_PremiumType.SelectAllPay_PremiumType(companyID, (int?)null, true);
            }
            catch (Exception ex)
            {
                // On failure, the lists not yet loaded stay unset, and the view still renders with
                // the message in TempData.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/TeacherPayment/Index.cshtml", model);
        }

        //
        // GET: /BranchTeacherPayment/Data/
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(string PageIndex = "1", string CustomerID = "0", string DepartmentID = "0", string TermID = "0")
        {
            List<PersonelPremiumPayment> model = new List<PersonelPremiumPayment>();
            // The raw filter strings go to ViewBag, so the partial view can read the current
            // filter even when the query below fails.
            ViewBag.CustomerID = CustomerID;
            ViewBag.DepartmentID = DepartmentID;
            ViewBag.TermID = TermID;
            try
            {
                long branchID = 0;
                long userID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(aCookie["BranchID"]))
                    {
                        branchID = Int64.Parse(aCookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(aCookie["UserID"]))
                    {
                        userID = Int64.Parse(aCookie["UserID"]);
                    }
                }

                // A filter value of "0" means no filter and is passed on as null. Any other value
                // must parse as a long; otherwise the catch reports the error and the empty list
                // is rendered.
                long? customerID = null;
                long? departmentID = null;
                long? termID = null;
                if (CustomerID != "0")
                {
                    customerID = Int64.Parse(CustomerID);
                }
                if (DepartmentID != "0")
                {
                    departmentID = Int64.Parse(DepartmentID);
                }
                if (TermID != "0")
                {
                    termID = Int64.Parse(TermID);
                }
                int currentPageIndex = int.Parse(PageIndex);
                int pageCount = GlobalFunctions.GetPageCount(
                    PersonelPremiumPayment.SelectAllPersonelPremiumPaymentCount(branchID, customerID, departmentID, termID),
                    pageSize);
                // Clamps the requested page into 1..pageCount. The lower bound is applied last so
                // that zero rows still give page 1. With pageCount 3, page 9 becomes 3 and page -2
                // becomes 1. With pageCount 0, page 5 becomes 0 and then 1.
                if (currentPageIndex > pageCount)
                {
                    currentPageIndex = pageCount;
                }
                if (currentPageIndex <= 0)
                {
                    currentPageIndex = 1;
                }
                // userID goes only to the page query, not to the count above.
                model = PersonelPremiumPayment.SelectAllPersonelPremiumPayment(currentPageIndex, pageSize, branchID, customerID, departmentID, termID, userID);
                // PageCount and PageIndex are set only on success. After an error the partial gets
                // an empty list and neither value.
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = currentPageIndex;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/TeacherPayment/Data.cshtml", model);
        }

        //
        // GET: /BranchTeacherPayment/Register/
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Payment_ID = "0", string Payment_Price = "0", string Cash_Term_Ref = "0", string Cash_Department_Ref = "0", string Cash_Customer_Ref = "0", string Cash_PaymentType_Ref = "0", string Payment_PersonelPremiumDtl_Ref = "0", string PremiumType_ID = "0", string PremiumType_TypeCode = "0", string PersonelPremium_Name = "", string Payment_Date = "", string Cash_Number = "", string Cash_ChequeDate = "", string Cash_Account_Ref = "0", string Cash_BankName = "", string Cash_BranchName = "", string Cash_ChequeNumber = "", string Cash_RefferenceNumber = "", string Cash_Description = "", string OldPicture = "", HttpPostedFileBase Cash_Picture = null, string returnUrl = "")
        {
            // Any returnUrl that is not a local path is replaced with the teacher payment page, so
            // every redirect in this action stays on this site.
            if (!Url.IsLocalUrl(returnUrl))
            {
                returnUrl = "/Branch/TeacherPayment";
            }
            try
            {
                long branchID = 0;
                long companyID = 0;
                long yearID = 0;
                long userID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(aCookie["CompanyID"]))
                    {
                        companyID = Int64.Parse(aCookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(aCookie["BranchID"]))
                    {
                        branchID = Int64.Parse(aCookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(aCookie["YearID"]))
                    {
                        yearID = Int64.Parse(aCookie["YearID"]);
                    }
                    if (!string.IsNullOrEmpty(aCookie["UserID"]))
                    {
                        userID = Int64.Parse(aCookie["UserID"]);
                    }
                }

                // The header is looked up or created only when no premium detail reference is
                // supplied. Otherwise premium keeps its freshly constructed values.
                Pay_PersonelPremium premium = new Pay_PersonelPremium();
                if (Payment_PersonelPremiumDtl_Ref == "0")
                {
                    int startDay = Pub_Branch.SelectPub_Branch(branchID).Branch_PersonelPaymentStartDay;
                    // The header date comes from the payment date and the branch's
                    // Branch_PersonelPaymentStartDay via GetPersianStartDate. The same date is
                    // used to look up an existing header and to stamp a new one, so payments with
                    // matching period and type code share one header.
                    DateTime premiumDate = GlobalFunctions.GetPersianStartDate(GlobalFunctions.ConvertPersianDate(Payment_Date), startDay);
                    premium = Pay_PersonelPremium.SelectPay_PersonelPremium(branchID, premiumDate, int.Parse(PremiumType_TypeCode));
                    // A PersonelPremium_ID of 0 means no header matched branch, date and type
                    // code, so one is inserted. InsertPay_PersonelPremium takes the object by ref,
                    // and its PersonelPremium_ID is what the insert calls below receive.
                    if (premium.PersonelPremium_ID == 0)
                    {
                        premium.PersonelPremium_Branch_Ref = branchID;
                        premium.PersonelPremium_Date = premiumDate;
                        premium.PersonelPremium_Name = PersonelPremium_Name;
                        premium.PersonelPremium_PremiumType_Ref = Int64.Parse(PremiumType_ID);
                        premium.PersonelPremium_Type = (byte)PersonelPremiumType.Systematic;
                        Pay_PersonelPremium.InsertPay_PersonelPremium(ref premium);
                    }
                }

                CashPaymentCredit item = new CashPaymentCredit();
                // For an edit, the stored record is loaded first, so fields not set below keep
                // their saved values. A new payment starts from an empty record.
                if (Payment_ID != "0")
                {
                    item = CashPaymentCredit.SelectCashPaymentCredit(Int64.Parse(Payment_ID), null, null);
                }

                string AccountCode = "ACCTYPE_PAY_PERSONEL";
                // The charge place is found by a fixed account code. Its ID is written on new cash
                // records and on every credit record.
                ChargePlaces chargePlace = ChargePlaces.SelectChargePlaces(companyID, branchID, AccountCode);
                // A non-zero payment type makes this a cash payment. "0" makes it a credit entry,
                // handled in the else branch.
                if (Cash_PaymentType_Ref != "0")
                {
                    // An empty document number takes one more than the highest number for this
                    // branch and year. A typed number is refused if another record already uses
                    // it; the current record is excluded by Cash_ID, which is 0 for a new one.
                    if (String.IsNullOrEmpty(Cash_Number))
                    {
                        item.Cash_Number = QuameTia.Csh_Cash.SelectCsh_CashMaxNumber(branchID, yearID) + 1;
                    }
                    else
                    {
                        if (QuameTia.Csh_Cash.ExistsCashNumber(item.Cash_ID ?? 0, Int64.Parse(Cash_Number), branchID, yearID))
                        {
                            TempData["Error"] = "شماره سند قبلاً استفاده شده است";
                            return Redirect(returnUrl);
                        }
                        item.Cash_Number = Int64.Parse(Cash_Number);
                    }
                    Pub_PaymentType paymentType = QuameTia.Pub_PaymentType.SelectPub_PaymentType(Int64.Parse(Cash_PaymentType_Ref));
                    item.Cash_Branch_Ref = branchID;
                    item.Cash_Account_Ref = Int64.Parse(Cash_Account_Ref);
                    item.Cash_Archive = true;
                    // Free-text fields pass through PersianArabicNumberToEnglish and then
                    // ArabicToPersian before they are stored.
                    item.Cash_BankName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_BankName));
                    item.Cash_BranchName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_BranchName));
                    item.Cash_RefferenceNumber = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_RefferenceNumber));
                    item.Cash_ChequeNumber = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_ChequeNumber));
                    // Runs after the cheque number has been converted, so the check sees the same
                    // value that will be saved. The current record is excluded by Cash_ID, or 0
                    // for a new record.
                    Csh_Cash.CheckCashChequeNumber(item.Cash_ID ?? 0, branchID, item.Cash_ChequeNumber);
                    item.Cash_Cancel = false;
                    // An empty cheque date leaves the field untouched, so an edit keeps any saved
                    // cheque date.
                    if (!String.IsNullOrEmpty(Cash_ChequeDate))
                    {
                        item.Cash_ChequeDate = GlobalFunctions.ConvertPersianDate(Cash_ChequeDate);
                    }
                    item.Cash_Date = GlobalFunctions.ConvertPersianDate(Payment_Date);
                    item.Cash_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_Description));
                    item.Cash_Barat = "";
                    item.Cash_For = "";
                    item.Cash_Kind = 0;
                    item.Cash_PaymentType_Ref = Int64.Parse(Cash_PaymentType_Ref);
                    item.Cash_PayTo = "";
                    item.Cash_Price = Decimal.Parse(Payment_Price);
                    // Cash_Type comes from the selected payment type, not from the request.
                    item.Cash_Type = paymentType.PaymentType_Type;
                    item.Cash_User_Ref = userID;
                    item.Cash_Wage = 0;
                    item.Payment_IsReturn = false;
                    item.Payment_IsDue = false;
                    // A department or term of "0" is stored as null.
                    if (Cash_Department_Ref == "0")
                    {
                        item.Cash_Department_Ref = null;
                    }
                    else
                    {
                        item.Cash_Department_Ref = Int64.Parse(Cash_Department_Ref);
                    }
                    if (Cash_Term_Ref == "0")
                    {
                        item.Cash_Term_Ref = null;
                    }
                    else
                    {
                        item.Cash_Term_Ref = Int64.Parse(Cash_Term_Ref);
                    }
                    // The form's OldPicture may only keep or clear the stored picture. If it names
                    // a different file, the stored value wins. Example: stored "a.jpg" and form
                    // "b.jpg" gives OldPicture "a.jpg", so the picture is kept.
                    if (!string.IsNullOrEmpty(OldPicture) && OldPicture != item.Cash_Picture)
                    {
                        OldPicture = item.Cash_Picture;
                    }
                    // An empty OldPicture with a stored picture means the user cleared it, so the
                    // stored file is deleted. Example: stored "a.jpg" and form "" deletes a.jpg
                    // and leaves Cash_Picture empty.
                    if (string.IsNullOrEmpty(OldPicture) && !String.IsNullOrEmpty(item.Cash_Picture))
                    {
                        string currentPicturePath = MapFilesPath(item.Cash_Picture);
                        if (System.IO.File.Exists(currentPicturePath))
                        {
                            System.IO.File.Delete(currentPicturePath);
                        }
                    }
                    item.Cash_Picture = OldPicture;
                    if (Cash_Picture != null)
                    {
                        Pub_Branch branch = Pub_Branch.SelectPub_Branch(branchID);
                        // Branch_MaxUploadSize is in megabytes. A limit of 2 allows up to 2 * 1024
                        // * 1024 = 2,097,152 bytes.
                        if (Cash_Picture.ContentLength > branch.Branch_MaxUploadSize * 1024 * 1024)
                        {
                            TempData["Error"] = "حجم فایل " + Cash_Picture.FileName + " از " + branch.Branch_MaxUploadSize.ToString() + " مگابایت بیشتر است";
                            return Redirect(returnUrl);
                        }
                        // Only the extension of the client's file name is checked, lower-cased,
                        // against the image list. A missing extension becomes "" and is refused.
                        string extension = (System.IO.Path.GetExtension(Cash_Picture.FileName) ?? "").ToLowerInvariant();
                        if (!new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp" }.Contains(extension))
                        {
                            TempData["Error"] = "فرمت فایل " + Cash_Picture.FileName + " مجاز نیست";
                            return Redirect(returnUrl);
                        }
                        // New files go under /Files/yyyy/MM/dd, using the server's local time. The
                        // folder is created when it does not exist yet.
                        string postedDirPath = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                        string filePath = "/Files/" + postedDirPath;
                        if (!System.IO.Directory.Exists(Server.MapPath(filePath)))
                        {
                            System.IO.Directory.CreateDirectory(Server.MapPath(filePath));
                        }
                        // The name is "Cash" followed by hour, minute, second and millisecond. An
                        // upload at 14:05:09.042 as a .jpg becomes Cash140509042.jpg.
                        string fileName = "Cash" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + extension;
                        Cash_Picture.SaveAs(Server.MapPath(filePath + "/" + fileName));
                        // The stored path is relative to /Files/, which is the form MapFilesPath
                        // expects.
                        item.Cash_Picture = (postedDirPath + "/" + fileName);
                        // The previous picture is deleted only after the new file has been saved.
                        // An empty OldPicture maps to the base folder, which File.Exists reports
                        // as absent.
                        string oldPicturePath = MapFilesPath(OldPicture);
                        if (System.IO.File.Exists(oldPicturePath))
                        {
                            System.IO.File.Delete(oldPicturePath);
                        }
                    }
                    if (Payment_ID == "0")
                    {
                        // New cash payments get a document number derived from the highest
                        // existing one for this year and account. The branch argument here is 0.
                        string number = Csh_Cash.SelectCsh_CashMaxDocNumber(0, yearID, Int64.Parse(Cash_Account_Ref));
                        if (!string.IsNullOrEmpty(number))
                        {
                            // Each run of digits is incremented on its own, and leading zeros are
                            // dropped. "A-12/7" becomes "A-13/8", "99" becomes "100", and "007"
                            // becomes "8". Parsing as decimal allows digit runs longer than a long
                            // holds.
                            number = Regex.Replace(number, @"\d+", cMatch =>
                            {
                                return (decimal.Parse(cMatch.Value) + 1).ToString("F0");
                            });
                        }
                        else
                        {
                            // With no earlier number for this year and account, numbering starts
                            // at "1".
                            number = "1";
                        }
                        item.Cash_DocNumber = number;
                        item.Cash_RegDate = DateTime.Now;
                        item.Cash_Customer_Ref = Int64.Parse(Cash_Customer_Ref);
                        item.Cash_ChargePlace_Ref = chargePlace.ChargePlace_ID;
                        item.Cash_Year_Ref = yearID;
                        // Every account code field of a new cash record starts at 0.
                        item.Cash_Coll = 0;
                        item.Cash_Moin = 0;
                        item.Cash_Joz1 = 0;
                        item.Cash_Joz2 = 0;
                        item.Cash_Joz3 = 0;
                        item.Cash_Joz4 = 0;
                        item.Cash_Joz5 = 0;
                        item.Cash_PayTo_Coll = 0;
                        item.Cash_PayTo_Moin = 0;
                        item.Cash_PayTo_Joz1 = 0;
                        item.Cash_PayTo_Joz2 = 0;
                        item.Cash_PayTo_Joz3 = 0;
                        item.Cash_PayTo_Joz4 = 0;
                        item.Cash_PayTo_Joz5 = 0;
                        // The cash record is inserted by ref together with the header ID found or
                        // created above.
                        CashPaymentCredit.InsertCashPaymentPersonelPremiumDtl(ref item, premium.PersonelPremium_ID);
                    }
                    else
                    {
                        // An edit is refused once Acc_CashRel holds a row for this cash record.
                        // Neither the record nor its premium detail is changed in that case.
                        if (Acc_CashRel.ExistsAcc_CashRel(null, item.Cash_ID))
                        {
                            TempData["Error"] = "امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                            return Redirect(returnUrl);
                        }
                        CashPaymentCredit.UpdateCashPayment(item);
                        PersonelPremiumDetails premiumdtl = new PersonelPremiumDetails();
                        // The detail row is reloaded from Payment_PersonelPremiumDtl_Ref and given
                        // the new price. Both its from and to dates are set to the payment date.
                        premiumdtl = PersonelPremiumDetails.SelectPay_PersonelPremiumDtl(Int64.Parse(Payment_PersonelPremiumDtl_Ref));
                        premiumdtl.PersonelPremiumDtl_Price = Decimal.Parse(Payment_Price);
                        premiumdtl.PersonelPremiumDtl_FromDate = GlobalFunctions.ConvertPersianDate(Payment_Date);
                        premiumdtl.PersonelPremiumDtl_ToDate = GlobalFunctions.ConvertPersianDate(Payment_Date);
                        PersonelPremiumDetails.UpdatePay_PersonelPremiumDtl(premiumdtl);
                    }
                }
                else
                {
                    // Credit entries fill only the Credit_ fields. The charge place and user are
                    // set on edits as well as inserts.
                    item.Credit_Branch_Ref = branchID;
                    item.Credit_Customer_Ref = Int64.Parse(Cash_Customer_Ref);
                    item.Credit_Price = Decimal.Parse(Payment_Price);
                    item.Credit_Date = GlobalFunctions.ConvertPersianDate(Payment_Date);
                    if (Cash_Department_Ref == "0")
                    {
                        item.Credit_Department_Ref = null;
                    }
                    else
                    {
                        item.Credit_Department_Ref = Int64.Parse(Cash_Department_Ref);
                    }
                    if (Cash_Term_Ref == "0")
                    {
                        item.Credit_Term_Ref = null;
                    }
                    else
                    {
                        item.Credit_Term_Ref = Int64.Parse(Cash_Term_Ref);
                    }
                    item.Credit_Year_Ref = yearID;
                    item.Credit_ChargePlace_Ref = chargePlace.ChargePlace_ID;
                    item.Credit_User_Ref = userID;
                    item.Credit_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_Description));
                    item.Payment_IsReturn = false;
                    item.Payment_IsDue = false;
                    if (Payment_ID == "0")
                    {
                        // The credit record is inserted by ref together with the header ID found
                        // or created above.
                        CashPaymentCredit.InsertCreditPaymentPersonelPremiumDtl(ref item, premium.PersonelPremium_ID);
                    }
                    else
                    {
                        // An edit is refused once Acc_CreditRel holds a row for this credit,
                        // looked up by Credit_ID.
                        if (Acc_CreditRel.ExistsAcc_CreditRel(item.Credit_ID.Value))
                        {
                            TempData["Error"] = "امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                            return Redirect(returnUrl);
                        }
                        CashPaymentCredit.UpdateCreditPayment(item);
                        PersonelPremiumDetails premiumdtl = new PersonelPremiumDetails();
                        premiumdtl = PersonelPremiumDetails.SelectPay_PersonelPremiumDtl(Int64.Parse(Payment_PersonelPremiumDtl_Ref));
                        premiumdtl.PersonelPremiumDtl_Price = Decimal.Parse(Payment_Price);
                        premiumdtl.PersonelPremiumDtl_FromDate = GlobalFunctions.ConvertPersianDate(Payment_Date);
                        premiumdtl.PersonelPremiumDtl_ToDate = GlobalFunctions.ConvertPersianDate(Payment_Date);
                        PersonelPremiumDetails.UpdatePay_PersonelPremiumDtl(premiumdtl);
                    }
                }
                // The success message is set only when every step above has completed. Any
                // exception replaces it with its own message.
                TempData["Message"] = "سند مالی ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        //
        // GET: /BranchTeacherPayment/Delete/
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // The loaded record decides its kind: a non-null Credit_ID means a credit,
                // otherwise a cash payment. Either kind is blocked from deletion once an
                // accounting relation exists.
                CashPaymentCredit cash = CashPaymentCredit.SelectCashPaymentCredit(ID, null, null);
                if (cash.Credit_ID != null)
                {
                    if (Acc_CreditRel.ExistsAcc_CreditRel(cash.Credit_ID.Value))
                    {
                        TempData["Error"] = "امکان حذف به دلیل صدور سند حسابداری وجود ندارد";
                        return Redirect(returnUrl);
                    }
                }
                else
                {
                    if (Acc_CashRel.ExistsAcc_CashRel(null, cash.Cash_ID))
                    {
                        TempData["Error"] = "امکان حذف به دلیل صدور سند حسابداری وجود ندارد";
                        return Redirect(returnUrl);
                    }
                }

                // The picture file is removed before the database rows. A record without a picture
                // maps to the base folder, so nothing is deleted.
                string picturePath = MapFilesPath(cash.Cash_Picture);
                if (System.IO.File.Exists(picturePath))
                {
                    System.IO.File.Delete(picturePath);
                }
                // The payment row is deleted first, then the linked premium detail. The detail
                // delete reads Payment_PersonelPremiumDtl_Ref.Value, so it needs a non-null
                // reference.
                Csh_Payment.DeleteCsh_Payment(ID);
                Pay_PersonelPremiumDtl.DeletePay_PersonelPremiumDtl(cash.Payment_PersonelPremiumDtl_Ref.Value);

                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        //
        // GET: /BranchTeacherPayment/Premium/
        [Authorize(Roles = "Branch")]
        public JsonResult Premium(string TypeCode = "0", string PersonelPremium_Date = "")
        {
            // This action has no try/catch, so an unparsable TypeCode or date ends the request
            // with an exception instead of a TempData message.
            long branchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie aCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(aCookie["BranchID"]))
                {
                    branchID = Int64.Parse(aCookie["BranchID"]);
                }
            }
            int startDay = Pub_Branch.SelectPub_Branch(branchID).Branch_PersonelPaymentStartDay;
            // Uses the same start day and date derivation as Register. The header returned is
            // therefore the one Register would attach a new payment to for the same date and type
            // code.
            Pay_PersonelPremium premium = Pay_PersonelPremium.SelectPay_PersonelPremium(branchID, GlobalFunctions.GetPersianStartDate(GlobalFunctions.ConvertPersianDate(PersonelPremium_Date), startDay), int.Parse(TypeCode));
            // The header is returned whether or not one exists, and Register treats a
            // PersonelPremium_ID of 0 as none. AllowGet is required because this action answers
            // GET requests with JSON.
            return Json(premium, JsonRequestBehavior.AllowGet);
        }
    }
}
