/*
 * Edits a stored cash document and registers new receipts by cheque, cash or draft, and payments
 * by cheque, for the branch held in the Solmedex cookie. Each register POST reads company, branch
 * and year from the cookie and turns "0" references into null. It then resolves both document
 * numbers with GetCashNumber and GetCashDocNumber, stores any attachment with SavePicture, and
 * calls InsertCash with its own fixed kind and form. Register instead loads the stored record and
 * overwrites its fields. It replaces or deletes the attachment file through GetFilesFullPath
 * before UpdateCsh_Cash. Results go to TempData["Message"] or TempData["Error"], and every POST
 * ends in a redirect, including after a caught exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public partial class BranchDocumentController : Controller
    {
        #region ویرایش سند

        /// <summary>
        /// Edits an existing cash document. Each value arrives as a string, and "0" for a reference
        /// means none. Cash_Picture is a new upload. OldPicture is the stored attachment path sent
        /// back by the form, and an empty value means the current file is removed.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(
            string Cash_ID = "0",
            string Cash_ChargePlace_Ref = "0",
            string Cash_Term_Ref = "0",
            string Cash_Department_Ref = "0",
            string Cash_Account_Ref = "0",
            string Cash_Customer_Ref = "0",
            string Cash_Price = "0",
            string Cash_ChequeDate = "",
            string Cash_Number = "0",
            string Cash_BankName = "",
            string Cash_BranchName = "",
            string Cash_Date = "",
            string Cash_Description = "",
            string Cash_For = "",
            string Cash_PayTo = "",
            string Cash_Barat = "",
            string Cash_ChequeNumber = "",
            string Cash_RefferenceNumber = "",
            string Cash_Coll = "0",
            string Cash_Moin = "0",
            string Cash_Joz1 = "0",
            string Cash_Joz2 = "0",
            string Cash_Joz3 = "0",
            string Cash_Joz4 = "0",
            string Cash_Joz5 = "0",
            string OldPicture = "",
            HttpPostedFileBase Cash_Picture = null,
            string returnUrl = ""
            )
        {
            // Only a local return URL is followed; any other value sends the user to the site
            // root.
            if (!Url.IsLocalUrl(returnUrl))
            {
                returnUrl = "/";
            }
            try
            {
                // Once an accounting document links to this cash document, no field may change, so
                // the edit stops before anything is loaded or written.
                if (QuameTia.Acc_CashRel.ExistsAcc_CashRel(null, long.Parse(Cash_ID)))
                {
                    //رابطه‌های حسابداری
                    TempData["Error"] = "امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                    return Redirect(returnUrl);
                }
                // The stored record is the base for the edit: each form value below overwrites one
                // of its fields, and nothing is saved until UpdateCsh_Cash.
                var c = QuameTia.Csh_Cash.SelectCsh_Cash(long.Parse(Cash_ID));

                // An empty number takes the next one for the record's own branch and year. A typed
                // number is checked against the others with the record's ID passed in, and a clash
                // stops the edit before any field or file changes.
                if (string.IsNullOrEmpty(Cash_Number))
                    c.Cash_Number = QuameTia.Csh_Cash.SelectCsh_CashMaxNumber(c.Cash_Branch_Ref, c.Cash_Year_Ref) + 1;
                else
                {
                    if (QuameTia.Csh_Cash.ExistsCashNumber(c.Cash_ID, long.Parse(Cash_Number), c.Cash_Branch_Ref, c.Cash_Year_Ref))
                    {
                        TempData["Error"] = "شماره سند قبلاً استفاده شده است";
                        return Redirect(returnUrl);
                    }
                    c.Cash_Number = long.Parse(Cash_Number);
                }

                var PaymentType = QuameTia.Pub_PaymentType.SelectPub_PaymentType(c.Cash_PaymentType_Ref);
                // For each optional reference, "0" clears the stored link. Any other value must
                // parse as a long, or the catch reports the parse error.
                if (Cash_ChargePlace_Ref == "0")
                    c.Cash_ChargePlace_Ref = null;
                else
                    c.Cash_ChargePlace_Ref = long.Parse(Cash_ChargePlace_Ref);

                if (Cash_Customer_Ref == "0")
                    c.Cash_Customer_Ref = null;
                else
                    c.Cash_Customer_Ref = long.Parse(Cash_Customer_Ref);

                if (Cash_Department_Ref == "0")
                    c.Cash_Department_Ref = null;
                else
                    c.Cash_Department_Ref = long.Parse(Cash_Department_Ref);

                if (Cash_Term_Ref == "0")
                    c.Cash_Term_Ref = null;
                else
                    c.Cash_Term_Ref = long.Parse(Cash_Term_Ref);
                // The account has no "0" rule and is parsed as given.
                c.Cash_Account_Ref = long.Parse(Cash_Account_Ref);
                c.Cash_Price = decimal.Parse(Cash_Price);
                // An empty cheque date keeps the stored one. Cash_Date, by contrast, is always
                // converted from the Persian form value.
                if (!string.IsNullOrEmpty(Cash_ChequeDate))
                    c.Cash_ChequeDate = GlobalFunctions.ConvertPersianDate(Cash_ChequeDate);
                c.Cash_BankName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_BankName));
                c.Cash_BranchName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_BranchName));
                c.Cash_Date = GlobalFunctions.ConvertPersianDate(Cash_Date);
                c.Cash_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_Description));
                c.Cash_Barat = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_Barat));
                c.Cash_RefferenceNumber = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_RefferenceNumber));
                c.Cash_ChequeNumber = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_ChequeNumber));
                // تکراری بودن شماره چک
                QuameTia.Csh_Cash.CheckCashChequeNumber(c.Cash_ID, c.Cash_Branch_Ref, c.Cash_ChequeNumber);
                c.Cash_PayTo = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_PayTo));
                c.Cash_For = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_For));

                // The extension check runs before any file is touched, so a rejected upload leaves
                // the current attachment in place.
                if (Cash_Picture != null && !new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".pdf" }.Contains((System.IO.Path.GetExtension(Cash_Picture.FileName) ?? "").ToLowerInvariant()))
                {
                    TempData["Error"] = "فرمت فایل " + Cash_Picture.FileName + " مجاز نیست";
                    return Redirect(returnUrl);
                }
                // An empty OldPicture while the record has a file means the user removed it, so
                // the file is deleted. GetFilesFullPath gives null for a path outside /Files, and
                // nothing is deleted then.
                if (string.IsNullOrEmpty(OldPicture) && !string.IsNullOrEmpty(c.Cash_Picture))
                {
                    var CurrentPicturePath = GetFilesFullPath(c.Cash_Picture);
                    if (CurrentPicturePath != null && System.IO.File.Exists(CurrentPicturePath))
                    {
                        //DELETE PICTURE
                        System.IO.File.Delete(CurrentPicturePath);
                    }
                }
                // The record keeps the path the form sent back, or none. A new upload below
                // overrides it.
                c.Cash_Picture = OldPicture;
                if (Cash_Picture != null)
                {
                    // The value read from the cookie's BranchID key selects the branch whose
                    // upload limit applies.
                    long MaxSizeInMG = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                            MaxSizeInMG = long.Parse(Cookie["BranchID"]);
                    }
                    var branch = QuameTia.Pub_Branch.SelectPub_Branch(MaxSizeInMG);
                    // Same megabyte limit as SavePicture. With a limit of 5, uploads above 5242880
                    // bytes are refused.
                    if (Cash_Picture.ContentLength > branch.Branch_MaxUploadSize * 1024 * 1024)
                    {
                        TempData["Error"] = "حجم فایل " + Cash_Picture.FileName + " از " + branch.Branch_MaxUploadSize + " مگابایت بیشتر است";
                        return Redirect(returnUrl);
                    }

                    // Storage follows SavePicture: a year/month/day folder under /Files and a name
                    // built from the time of day.
                    var Folder_Year_Month = DateTime.Now.Year + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    var dir = "/Files/" + Folder_Year_Month;
                    if (!System.IO.Directory.Exists(Server.MapPath(dir)))
                    {
                        System.IO.Directory.CreateDirectory(Server.MapPath(dir));
                    }


                    // upload picture
                    var FileName = "Cash" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + System.IO.Path.GetExtension(Cash_Picture.FileName);
                    // The new file is saved and recorded before the old one is deleted. A failed
                    // save therefore leaves the old file and the record unchanged.
                    Cash_Picture.SaveAs(Server.MapPath(dir + "/" + FileName));
                    c.Cash_Picture = Folder_Year_Month + "/" + FileName;
                    // upload picture

                    //DELETE PICTURE
                    var OldPicturePath = GetFilesFullPath(OldPicture);
                    // The replaced file is removed only when its path resolves inside /Files and
                    // exists.
                    if (OldPicturePath != null && System.IO.File.Exists(OldPicturePath))
                    {
                        System.IO.File.Delete(OldPicturePath);
                    }

                }
                // The ledger codes are parsed as given, and "0" stays 0.
                c.Cash_Coll = long.Parse(Cash_Coll);
                c.Cash_Moin = long.Parse(Cash_Moin);
                c.Cash_Joz1 = long.Parse(Cash_Joz1);
                c.Cash_Joz2 = long.Parse(Cash_Joz2);
                c.Cash_Joz3 = long.Parse(Cash_Joz3);
                c.Cash_Joz4 = long.Parse(Cash_Joz4);
                c.Cash_Joz5 = long.Parse(Cash_Joz5);
                // All field changes are written in one update. Any exception before this line
                // leaves the stored record as it was, though deleted or saved files stay as they
                // are.
                QuameTia.Csh_Cash.UpdateCsh_Cash(c);
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Success and failure both return to the page the user came from, and the outcome is
            // read from TempData.
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Turns a stored relative path into a full path under /Files, or null when it would lead
        /// outside. "2/a.png" resolves inside, while "../web.config" resolves beside /Files and
        /// gives null. The root is given a trailing separator so that a sibling folder such as
        /// /Files2 does not pass the prefix test.
        /// </summary>
        private string GetFilesFullPath(string relativePath)
        {
            var root = System.IO.Path.GetFullPath(Server.MapPath("/Files/"));
            if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                root += System.IO.Path.DirectorySeparatorChar;
            var full = System.IO.Path.GetFullPath(Server.MapPath("/Files/" + relativePath));
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? full : null;
        }
        #endregion

        #region دریافت

        #region چک

        /// <summary>
        /// Shows the form for receiving a cheque.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult ReceiveCheque()
        {
            return View("~/Views/Branch/Document/Receive/Cheque.cshtml");
        }

        /// <summary>
        /// Registers a received cheque as a new document of kind 1 in form 3. The payment type is
        /// the company's first type with PaymentType_Type 1.
        /// </summary>
        [Authorize(Roles = "Branch")]
        [HttpPost]
        public RedirectResult ReceiveCheque(
            string Cash_Term_Ref = "0",
            string Cash_Department_Ref = "0",
            string Cash_Customer_Ref = "0",
            string Cash_Account_Ref = "0",
            string Cash_ChargePlace_Ref = "0",
            string Cash_Price = "0",
            string Cash_ChequeDate = "",
            string Cash_DocNumber = "",
            string Cash_Number = "",
            string Cash_BankName = "",
            string Cash_Date = "",
            string Cash_BranchName = "",
            string Cash_Barat = "",
            string Cash_For = "",
            string Cash_PayTo = "",
            string Cash_Description = "",
            string Cash_ChequeNumber = "",
            string Cash_Coll = "0",
            string Cash_Moin = "0",
            string Cash_Joz1 = "0",
            string Cash_Joz2 = "0",
            string Cash_Joz3 = "0",
            string Cash_Joz4 = "0",
            string Cash_Joz5 = "0",
            string InsertCredit = "",
            HttpPostedFileBase Cash_Picture = null
            )
        {
            try
            {

                // Company, branch and year come from the cookie, and each is 0 when its key is
                // missing.
                long CompanyID = 0, BranchID = 0, YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                        BranchID = long.Parse(Cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(Cookie["YearID"]))
                        YearID = long.Parse(Cookie["YearID"]);
                }

                // Department and term "0" become null here. The customer and charge place "0" are
                // parsed as 0, and InsertCash stores them as null.
                long? Department_Ref = null, Term_Ref = null;
                DateTime? Sel_ChequeDate = null;
                if (Cash_Department_Ref != "0")
                    Department_Ref = long.Parse(Cash_Department_Ref);
                if (Cash_Term_Ref != "0")
                    Term_Ref = long.Parse(Cash_Term_Ref);
                // An empty cheque date is stored as null.
                if (!string.IsNullOrEmpty(Cash_ChequeDate))
                    Sel_ChequeDate = GlobalFunctions.ConvertPersianDate(Cash_ChequeDate);

                var Error = false;
                // An empty number is passed as 0, which makes GetCashNumber give the next number.
                // Cash_ID 0 marks a new document.
                var CashNumber = GetCashNumber(string.IsNullOrEmpty(Cash_Number) ? 0 : long.Parse(Cash_Number), 0, BranchID, YearID, out Error);
                // Kind 1 matches the document kind passed to InsertCash, so receipts are numbered
                // per account and year separately from payments.
                var DocNumber = GetCashDocNumber(Cash_DocNumber, 0, 1, YearID, long.Parse(Cash_Account_Ref), out bool DocError);
                // Both checks run before the redirect. When both fail, the document-number message
                // overwrites the first one in TempData.
                if (Error || DocError)
                    return Redirect("/Branch/Result");
                
                var Cash_Picture_Name = "";
                // The file is written only after both numbers pass, so a numbering clash leaves no
                // stray upload.
                if (!SavePicture(Cash_Picture, out Cash_Picture_Name))
                    return Redirect("/Branch/Result");

                // First throws when the company has no payment type of this kind, and the catch
                // then reports its message.
                var PaymentType = QuameTia.Pub_PaymentType.SelectAllPub_PaymentType(CompanyID, false).Where(x => x.PaymentType_Type == 1).First();
                // The literal arguments fix the receipt kind, form, approver and confirmation. An
                // "on" value from the checkbox turns InsertCredit on, and anything else turns it
                // off.
                InsertCash(
                    PaymentType,//نوع پرداخت
                    1,//نوع سند
                    3,// فرم
                    YearID,
                    BranchID,
                    Department_Ref,//نام کارتابل
                    Term_Ref,//شرح ترم
                    long.Parse(Cash_Customer_Ref),//تنظیم با مشتری
                    long.Parse(Cash_Account_Ref),//تنظیم با حساب
                    long.Parse(Cash_ChargePlace_Ref),//مرکز هزینه
                    decimal.Parse(Cash_Price),//مبلغ
                    Sel_ChequeDate,//تاریخ چک
                    DocNumber,//شماره سند مالی
                    CashNumber,//شماره سند حسابداری
                    Cash_BankName,// نام بانک
                    Cash_BranchName,//نام شعبه
                    Cash_Barat,//شماره حساب
                    "",//مشخصات حساب
                    Cash_ChequeNumber,//شماره چک
                    GlobalFunctions.ConvertPersianDate(Cash_Date),//تاریخ سند
                    Cash_For,//بابت
                    Cash_PayTo,//پرداخت به
                    Cash_Description,//شرح سند
                    Cash_Picture_Name,//تصویر سند
                    null,//approver
                    0,// is approved or not
                    long.Parse(Cash_Coll),
                    long.Parse(Cash_Moin),
                    long.Parse(Cash_Joz1),
                    long.Parse(Cash_Joz2),
                    long.Parse(Cash_Joz3),
                    long.Parse(Cash_Joz4),
                    long.Parse(Cash_Joz5),
                    0,// CashCollectiveTag1_Ref
                    0,// CashCollectiveTag2_Ref
                    0,// CashCollectiveTag3_Ref
                    0,// CashCollectiveTag4_Ref
                    0,// CashCollectiveTag5_Ref
                    0,// CashCollectiveTag6_Ref
                    0,// CashCollectiveTag7_Ref
                    InsertCredit == "on");
                TempData["Message"] = "دریافت چک ثبت شد";
            }
            catch (Exception ex)
            {
                // Any parse, date or database error ends here, and nothing further runs for this
                // request.
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Result");
        }

        #endregion

        /// <summary>
        /// Shows the form for receiving cash.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult ReceiveMoney()
        {
            return View("~/Views/Branch/Document/Receive/Money.cshtml");
        }
        /// <summary>
        /// Registers a cash receipt: kind 1, form 3 and the company's first payment type with
        /// PaymentType_Type 3. It takes no upload, so there is no SavePicture step.
        /// </summary>
        [Authorize(Roles = "Branch")]
        [HttpPost]
        public RedirectResult ReceiveMoney(
            string Cash_Term_Ref = "0",
            string Cash_Department_Ref = "0",
            string Cash_Customer_Ref = "0",
            string Cash_Account_Ref = "0",
            string Cash_ChargePlace_Ref = "0",
            string Cash_Price = "0",
            string Cash_DocNumber = "",
            string Cash_Number = "",
            string Cash_Date = "",
            string Cash_For = "",
            string Cash_PayTo = "",
            string Cash_Description = "",
            string Cash_RefferenceNumber = "",
            string Cash_Coll = "0",
            string Cash_Moin = "0",
            string Cash_Joz1 = "0",
            string Cash_Joz2 = "0",
            string Cash_Joz3 = "0",
            string Cash_Joz4 = "0",
            string Cash_Joz5 = "0",
            string InsertCredit = ""
            )
        {
            try
            {
                long CompanyID = 0, BranchID = 0, YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                        BranchID = long.Parse(Cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(Cookie["YearID"]))
                        YearID = long.Parse(Cookie["YearID"]);
                }
                long? Department_Ref = null, Term_Ref = null;
                if (Cash_Department_Ref != "0")
                    Department_Ref = long.Parse(Cash_Department_Ref);
                if (Cash_Term_Ref != "0")
                    Term_Ref = long.Parse(Cash_Term_Ref);

                var Error = false;
                // Numbering follows ReceiveCheque: an empty number becomes the next one, and a
                // clash of either number stops before the insert.
                var CashNumber = GetCashNumber(string.IsNullOrEmpty(Cash_Number) ? 0 : long.Parse(Cash_Number), 0, BranchID, YearID, out Error);
                var DocNumber = GetCashDocNumber(Cash_DocNumber, 0, 1, YearID, long.Parse(Cash_Account_Ref), out bool DocError);
                if (Error || DocError)
                    return Redirect("/Branch/Result");

                // First throws when no payment type with PaymentType_Type 3 exists, and the catch
                // reports it.
                var PaymentType = QuameTia.Pub_PaymentType.SelectAllPub_PaymentType(CompanyID, false).Where(x => x.PaymentType_Type == 3).First();
                // Bank, branch, account and cheque fields are empty and the cheque date is null.
                // Only the reference number is carried from the form.
                InsertCash(
                    PaymentType,//نوع پرداخت
                    1,//نوع سند
                    3,// فرم
                    YearID,
                    BranchID,
                    Department_Ref,//نام کارتابل
                    Term_Ref,//شرح ترم
                    long.Parse(Cash_Customer_Ref),//تنظیم با مشتری
                    long.Parse(Cash_Account_Ref),//تنظیم با حساب
                    long.Parse(Cash_ChargePlace_Ref),//مرکز هزینه
                    decimal.Parse(Cash_Price),//مبلغ
                    null,//تاریخ چک
                    DocNumber,//شماره سند مالی
                    CashNumber,//شماره سند حسابداری
                    "",// نام بانک
                    "",//نام شعبه
                    "",//شماره حساب
                    Cash_RefferenceNumber,//شماره مدرک
                    "",//شماره چک
                    GlobalFunctions.ConvertPersianDate(Cash_Date),//تاریخ سند
                    Cash_For,//بابت
                    Cash_PayTo,//پرداخت به
                    Cash_Description,//شرح سند
                    "",//تصویر سند
                    null,//approver
                    0,// is approved or not
                    long.Parse(Cash_Coll),
                    long.Parse(Cash_Moin),
                    long.Parse(Cash_Joz1),
                    long.Parse(Cash_Joz2),
                    long.Parse(Cash_Joz3),
                    long.Parse(Cash_Joz4),
                    long.Parse(Cash_Joz5),
                    0,// CashCollectiveTag1_Ref
                    0,// CashCollectiveTag2_Ref
                    0,// CashCollectiveTag3_Ref
                    0,// CashCollectiveTag4_Ref
                    0,// CashCollectiveTag5_Ref
                    0,// CashCollectiveTag6_Ref
                    0,// CashCollectiveTag7_Ref
                    InsertCredit == "on");
                TempData["Message"] = "دریافت نقدی ثبت شد";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Result");
        }

        #region حواله

        /// <summary>
        /// Shows the draft form with the company's payment types whose PaymentType_Type is 2.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult ReceiveDraft()
        {
            // When the cookie read or query fails, the view still gets an empty list and the error
            // is left in TempData.
            var PaymentList = new List<QuameTia.Pub_PaymentType>();
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                }
                PaymentList = QuameTia.Pub_PaymentType.SelectAllPub_PaymentType(CompanyID, false)
                    .Where(x => x.PaymentType_Type == 2).ToList<QuameTia.Pub_PaymentType>();
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Branch/Document/Receive/Draft.cshtml", PaymentList);
        }

        /// <summary>
        /// Registers a received draft as kind 1 in form 9. Unlike the other receipts, the payment
        /// type is whichever one the user picked by ID.
        /// </summary>
        [Authorize(Roles = "Branch")]
        [HttpPost]
        public RedirectResult ReceiveDraft(
            string Cash_Term_Ref = "0",
            string Cash_Department_Ref = "0",
            string Cash_Customer_Ref = "0",
            string Cash_Account_Ref = "0",
            string Cash_ChargePlace_Ref = "0",
            string Cash_PaymentType_Ref = "0",
            string Cash_Price = "0",
            string Cash_DocNumber = "",
            string Cash_Number = "",
            string Cash_Date = "",
            string Cash_BranchName = "",
            string Cash_For = "",
            string Cash_PayTo = "",
            string Cash_Description = "",
            string Cash_RefferenceNumber = "",
            string Cash_Coll = "0",
            string Cash_Moin = "0",
            string Cash_Joz1 = "0",
            string Cash_Joz2 = "0",
            string Cash_Joz3 = "0",
            string Cash_Joz4 = "0",
            string Cash_Joz5 = "0",
            string InsertCredit = "",
            HttpPostedFileBase Cash_Picture = null
            )
        {
            try
            {
                long CompanyID = 0, BranchID = 0, YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                        BranchID = long.Parse(Cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(Cookie["YearID"]))
                        YearID = long.Parse(Cookie["YearID"]);
                }

                long? Department_Ref = null, Term_Ref = null;
                if (Cash_Department_Ref != "0")
                    Department_Ref = long.Parse(Cash_Department_Ref);
                if (Cash_Term_Ref != "0")
                    Term_Ref = long.Parse(Cash_Term_Ref);

                var Error = false;
                // Numbering and the clash stop follow ReceiveCheque.
                var CashNumber = GetCashNumber(string.IsNullOrEmpty(Cash_Number) ? 0 : long.Parse(Cash_Number), 0, BranchID, YearID, out Error);
                var DocNumber = GetCashDocNumber(Cash_DocNumber, 0, 1, YearID, long.Parse(Cash_Account_Ref), out bool DocError);
                if (Error || DocError)
                    return Redirect("/Branch/Result");

                var Cash_Picture_Name = "";
                // A rejected upload stops the request after both numbers are checked but before
                // anything is inserted.
                if (!SavePicture(Cash_Picture, out Cash_Picture_Name))
                    return Redirect("/Branch/Result");
                // A "0" or unknown ID here is not checked in this method. It goes to
                // SelectPub_PaymentType as given, and any exception lands in the catch.
                var PaymentType = QuameTia.Pub_PaymentType.SelectPub_PaymentType(long.Parse(Cash_PaymentType_Ref));
                // The branch name and reference number come from the form. Bank, account and
                // cheque fields stay empty.
                InsertCash(
                    PaymentType,//نوع پرداخت
                    1,//نوع سند
                    9,// فرم
                    YearID,
                    BranchID,
                    Department_Ref,//نام کارتابل
                    Term_Ref,//شرح ترم
                    long.Parse(Cash_Customer_Ref),//تنظیم با مشتری
                    long.Parse(Cash_Account_Ref),//تنظیم با حساب
                    long.Parse(Cash_ChargePlace_Ref),//مرکز هزینه
                    decimal.Parse(Cash_Price),//مبلغ
                    null,//تاریخ چک
                    DocNumber,//شماره سند مالی
                    CashNumber,//شماره سند حسابداری
                    "",// نام بانک
                    Cash_BranchName,//نام شعبه
                    "",//شماره حساب
                    Cash_RefferenceNumber,//شماره مدرک
                    "",//شماره چک
                    GlobalFunctions.ConvertPersianDate(Cash_Date),//تاریخ سند
                    Cash_For,//بابت
                    Cash_PayTo,//پرداخت به
                    Cash_Description,//شرح سند
                    Cash_Picture_Name,//تصویر سند
                    null,//approver
                    0,// is approved or not
                    long.Parse(Cash_Coll),
                    long.Parse(Cash_Moin),
                    long.Parse(Cash_Joz1),
                    long.Parse(Cash_Joz2),
                    long.Parse(Cash_Joz3),
                    long.Parse(Cash_Joz4),
                    long.Parse(Cash_Joz5),
                    0,// CashCollectiveTag1_Ref
                    0,// CashCollectiveTag2_Ref
                    0,// CashCollectiveTag3_Ref
                    0,// CashCollectiveTag4_Ref
                    0,// CashCollectiveTag5_Ref
                    0,// CashCollectiveTag6_Ref
                    0,// CashCollectiveTag7_Ref
                    InsertCredit == "on");
                TempData["Message"] = "دریافت حواله ثبت شد";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Result");
        }
        #endregion

        #endregion

        #region پرداخت
        /// <summary>
        /// Shows the form for paying by cheque.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult PaymentCheque()
        {
            return View("~/Views/Branch/Document/Payment/Cheque.cshtml");
        }
        /// <summary>
        /// Registers a cheque payment as kind 0 in form 4 with the company's first payment type
        /// whose PaymentType_Type is 1.
        /// </summary>
        [Authorize(Roles = "Branch")]
        [HttpPost]
        public RedirectResult PaymentCheque(
            string Cash_Term_Ref = "0",
            string Cash_Department_Ref = "0",
            string Cash_Customer_Ref = "0",
            string Cash_Account_Ref = "0",
            string Cash_ChargePlace_Ref = "0",
            string Cash_Price = "0",
            string Cash_ChequeDate = "",
            string Cash_DocNumber = "",
            string Cash_Number = "",
            string Cash_Date = "",
            string Cash_For = "",
            string Cash_PayTo = "",
            string Cash_Description = "",
            string Cash_ChequeNumber = "",
            string Cash_Coll = "0",
            string Cash_Moin = "0",
            string Cash_Joz1 = "0",
            string Cash_Joz2 = "0",
            string Cash_Joz3 = "0",
            string Cash_Joz4 = "0",
            string Cash_Joz5 = "0",
            HttpPostedFileBase Cash_Picture = null
            )
        {
            try
            {
                long CompanyID = 0, BranchID = 0, YearID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                        CompanyID = long.Parse(Cookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(Cookie["BranchID"]))
                        BranchID = long.Parse(Cookie["BranchID"]);
                    if (!string.IsNullOrEmpty(Cookie["YearID"]))
                        YearID = long.Parse(Cookie["YearID"]);
                }
                // Unlike the receipts, the customer "0" becomes null here before InsertCash.
                long? Department_Ref = null, Term_Ref = null, Customer_Ref = null;
                DateTime? Sel_ChequeDate = null;
                if (Cash_Department_Ref != "0")
                    Department_Ref = long.Parse(Cash_Department_Ref);
                if (Cash_Term_Ref != "0")
                    Term_Ref = long.Parse(Cash_Term_Ref);
                if (Cash_Customer_Ref != "0")
                    Customer_Ref = long.Parse(Cash_Customer_Ref);
                if (!string.IsNullOrEmpty(Cash_ChequeDate))
                    Sel_ChequeDate = GlobalFunctions.ConvertPersianDate(Cash_ChequeDate);

                var Error = false;
                var CashNumber = GetCashNumber(string.IsNullOrEmpty(Cash_Number) ? 0 : long.Parse(Cash_Number), 0, BranchID, YearID, out Error);
                // Kind 0 gives payments their own document-number series per account and year,
                // apart from receipts.
                var DocNumber = GetCashDocNumber(Cash_DocNumber, 0, 0, YearID, long.Parse(Cash_Account_Ref), out bool DocError);
                if (Error || DocError)
                    return Redirect("/Branch/Result");
                
                var Cash_Picture_Name = "";
                // The attachment is saved only once both numbers are free.
                if (!SavePicture(Cash_Picture, out Cash_Picture_Name))
                    return Redirect("/Branch/Result");

                var PaymentType = QuameTia.Pub_PaymentType.SelectAllPub_PaymentType(CompanyID, false).Where(x => x.PaymentType_Type == 1).First();
                // The bank, branch and reference fields are empty. InsertCredit is the literal
                // false, so this form has no credit option.
                InsertCash(
                    PaymentType,//نوع پرداخت
                    0,//نوع سند
                    4,// فرم
                    YearID,
                    BranchID,
                    Department_Ref,//نام کارتابل
                    Term_Ref,//شرح ترم
                    Customer_Ref,//تنظیم با مشتری
                    long.Parse(Cash_Account_Ref),//تنظیم با حساب
                    long.Parse(Cash_ChargePlace_Ref),//مرکز هزینه
                    decimal.Parse(Cash_Price),//مبلغ
                    Sel_ChequeDate,//تاریخ چک
                    DocNumber,//شماره سند مالی
                    CashNumber,//شماره سند حسابداری
                    "",// نام بانک
                    "",//نام شعبه
                    "",//شماره حساب
                    "",//شماره مدرک
                    Cash_ChequeNumber,//شماره چک
                    GlobalFunctions.ConvertPersianDate(Cash_Date),//تاریخ سند
                    Cash_For,//بابت
                    Cash_PayTo,//پرداخت به
                    Cash_Description,//شرح سند
                    Cash_Picture_Name,//تصویر سند
                    null,//approver
                    0,// is approved or not
                    long.Parse(Cash_Coll),
                    long.Parse(Cash_Moin),
                    long.Parse(Cash_Joz1),
                    long.Parse(Cash_Joz2),
                    long.Parse(Cash_Joz3),
                    long.Parse(Cash_Joz4),
                    long.Parse(Cash_Joz5),
                    0,// CashCollectiveTag1_Ref
                    0,// CashCollectiveTag2_Ref
                    0,// CashCollectiveTag3_Ref
                    0,// CashCollectiveTag4_Ref
                    0,// CashCollectiveTag5_Ref
                    0,// CashCollectiveTag6_Ref
                    0,// CashCollectiveTag7_Ref
                    false);
                TempData["Message"] = "پرداخت چک ثبت شد";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Result");
        }

        /// <summary>
        /// Shows the form for paying cash.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult PaymentMoney()
        {
            return View("~/Views/Branch/Document/Payment/Money.cshtml");
        }

        #endregion


    }
}
