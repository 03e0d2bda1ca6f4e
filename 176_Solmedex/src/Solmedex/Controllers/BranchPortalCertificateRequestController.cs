/*
 * Lets a signed-in branch user of the portal list, delete and change the status of certificate
 * requests, and record, edit and delete the payments made against one request. Every action reads
 * the company, branch, year and user IDs from the encrypted "Solmedex" cookie, and IsOwnRequest
 * compares the request's branch with that cookie branch before any change or payment view. A
 * payment is saved as a cash document when a payment type is chosen, with an optional receipt
 * image kept under /Files, and as a customer credit entry otherwise. Failures are caught and put
 * in TempData["Error"], and the redirecting actions send the user back only to a local returnUrl.
 */
using QuameTia;
using RaltaNia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Mvc;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Each public action here carries the Branch role requirement; the two private helpers have
    /// none and rely on being called from those actions.
    /// </summary>
    public class BranchPortalCertificateRequestController : Controller
    {
        /// <summary>
        /// Rows per page for Data, used both to compute the page count and to fetch one page of
        /// requests.
        /// </summary>
        int pageSize = 10;
        //------------------------------------
        private bool IsInFilesFolder(string physicalPath)
        {
            // Trims any trailing separator from the Files root and adds one back, so the prefix
            // test below cannot match a sibling folder: with a root of C:\site\Files\, a path like
            // C:\site\FilesOld\a.jpg does not start with it.
            string baseDir = Path.GetFullPath(Server.MapPath("/Files/")).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath resolves any "..", so a stored picture name that climbs out of /Files
            // resolves outside the root and returns false, and callers then skip the delete.
            return Path.GetFullPath(physicalPath).StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }
        //------------------------------------
        private bool IsOwnRequest(long ID)
        {
            // A missing cookie or BranchID key leaves 0, and the && below then returns false
            // without loading the request.
            long BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie coo = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                // long.Parse throws on a non-numeric value; every caller runs this inside its own
                // try block, so that ends up in TempData["Error"].
                if (!string.IsNullOrEmpty(coo["BranchID"])) BranchID = long.Parse(coo["BranchID"]);
            }
            return BranchID != 0 && QuameTia.Edu_CertificateRequest.SelectEdu_CertificateRequest(ID).CertificateRequest_Branch_Ref == BranchID;
        }
        //------------------------------------
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1, string CertificateID = "0")
        {
            // Fills the page's lookup lists: reports for the branch, payment types that are not
            // archived, and the accounts of the signed-in user, all scoped to the cookie's company
            // and branch.
            BranchPaymentModel mdl = new BranchPaymentModel();
            // The paging and filter values go back to the view unchanged; this action itself does
            // no paging.
            ViewBag.PageIndex = PageIndex;
            ViewBag.CertificateID = CertificateID;
            try
            {
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie coo = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(coo["CompanyID"])) CompanyID = long.Parse(coo["CompanyID"]);
                    if (!string.IsNullOrEmpty(coo["BranchID"])) BranchID = long.Parse(coo["BranchID"]);
                }
                mdl.ReportList = QuameTia.Pub_Report.SelectAllPub_Report(CompanyID, BranchID, Report_ForBranch: true);
                mdl.PaymentTypeList = QuameTia.Pub_PaymentType.SelectAllPub_PaymentType(PaymentType_Archive: false, PaymentType_Company_Ref: CompanyID);
                mdl.AccountList = QuameTia.Csh_Account.SelectUser_Accounts(CompanyID, BranchID, User.Identity.Name);
            }
            catch (Exception ex)
            {
                // On failure the view is still rendered, with whatever lists were filled before
                // the exception.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/BranchPortal/CertificateRequest/Index.cshtml", mdl);
        }
        //------------------------------------
        [Authorize(Roles = "Branch")]
        public ActionResult Data(int PageIndex = 1, string CertificateID = "0")
        {
            // These ViewBag defaults are what the view gets if the try block fails before the real
            // values are set.
            CertificateRequestModel mdl = new CertificateRequestModel();
            ViewBag.CertificateID = CertificateID;
            ViewBag.CertificateRequestID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie coo = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(coo["CompanyID"])) CompanyID = long.Parse(coo["CompanyID"]);
                    if (!string.IsNullOrEmpty(coo["BranchID"])) BranchID = long.Parse(coo["BranchID"]);
                }
                // "0" means no certificate filter (null); any other value must parse as a number
                // or the catch handles it.
                long? Certificate_ID = null;
                if(CertificateID!="0") Certificate_ID = long.Parse(CertificateID);
                mdl.CertificateList = QuameTia.Edu_Certificate.SelectAllEdu_Certificate(CompanyID, BranchID);
                int PageIndex_ = PageIndex;
                int PageCount = QuameTia.GlobalFunctions.GetPageCount(QuameTia.Edu_CertificateRequest.SelectAllEdu_CertificateRequestCount(CompanyID, BranchID, Certificate_ID), pageSize);
                // The upper clamp runs first so the lower one can correct it: with a page count of
                // 0 the index becomes 0 and is then lifted to 1, and a request for page 7 of 3
                // shows page 3.
                if (PageIndex_ > PageCount) PageIndex_ = PageCount;
                if (PageIndex_ <= 0) PageIndex_ = 1;
                mdl.RequestList = QuameTia.Edu_CertificateRequest.SelectAllEdu_CertificateRequest(PageIndex_, pageSize, CompanyID, BranchID, CertificateRequest_Certificate_Ref: Certificate_ID);
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = PageIndex_;
                // Gives the view the first request on the page as the preselected one, or 0 when
                // the page is empty.
                ViewBag.CertificateRequestID = mdl.RequestList.Count > 0 ? mdl.RequestList.First().CertificateRequest_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/BranchPortal/CertificateRequest/Data.cshtml", mdl);
        }
        //------------------------------------
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            // An empty or non-local returnUrl is replaced with Index, so the redirect never leaves
            // the site.
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = Url.Action("Index");
            try
            {
                // Ownership is checked before the delete; the access-denied exception is turned
                // into TempData["Error"] by the catch.
                if (!IsOwnRequest(ID)) throw new Exception("دسترسی مجاز نیست.");
                QuameTia.Edu_CertificateRequest.DeleteEdu_CertificateRequest(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        //------------------------------------
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(
            string CertificateRequest_ID = "0",
            string CertificateRequest_Status = "0",
            string returnUrl = "")
        {
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = Url.Action("Index");
            try
            {
                // The same parse is repeated for the entity; a non-numeric ID throws here, before
                // any update.
                if (!IsOwnRequest(long.Parse(CertificateRequest_ID))) throw new Exception("دسترسی مجاز نیست.");
                // Only the ID and the new status are put on the entity passed to the update.
                var request = new Edu_CertificateRequest()
                {
                    CertificateRequest_ID = long.Parse(CertificateRequest_ID),
                    CertificateRequest_Status = byte.Parse(CertificateRequest_Status)
                };
                QuameTia.Edu_CertificateRequest.UpdateEdu_CertificateRequest(request);
                TempData["Message"] = "اطلاعات ویرایش شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        //------------------------------------
        //------------------------------------
        // پرداخت
        //------------------------------------
        [Authorize(Roles = "Branch")]
        public PartialViewResult Payment(long ID = 0)
        {
            // The empty list and zero ViewBag values are what the partial view shows when
            // ownership or loading fails.
            List<CashPaymentCredit> PaymentList = new List<CashPaymentCredit>();
            ViewBag.StudentCredit = 0;
            ViewBag.Remain = "0";
            ViewBag.CertificateRequestID = ID;
            try
            {
                // The cookie's user ID is passed to the payment query as User_ID, so the list is
                // filtered by the current user as well as by the request.
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie coo = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(coo["UserID"])) UserID = long.Parse(coo["UserID"]);
                }
                // Checked before any payment or credit figure is read, so no data of another
                // branch's request is loaded.
                if (!IsOwnRequest(ID)) throw new Exception("دسترسی مجاز نیست.");
                QuameTia.Edu_CertificateRequest Certificate = QuameTia.Edu_CertificateRequest.SelectEdu_CertificateRequest(ID);
                PaymentList = QuameTia.CashPaymentCredit.SelectAllCashPaymentCredit(
                    Payment_CertificateRequest_Ref:ID, User_ID:UserID);
                // The credit balance is looked up for the request's student at the request's own
                // branch.
                ViewBag.StudentCredit = QuameTia.Csh_Credit.fncGetCustomerCredit(Certificate.CertificateRequest_Student_Ref, Certificate.CertificateRequest_Branch_Ref);
                // The remaining amount of the request is formatted as a money string for display.
                ViewBag.Remain = QuameTia.GlobalFunctions.GetStringMoney(QuameTia.Edu_CertificateRequest.fncGetRemainCertificateRequest(ID));
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchPortal/CertificateRequest/Payment.cshtml", PaymentList);
        }
        //------------------------------------
        [Authorize(Roles = "Branch")]
        public RedirectResult PaymentRegister(
            string Payment_ID = "0",
            string Payment_CertificateRequest_Ref = "0",
            string Payment_Price = "0",
            string Payment_Date = "",
            string Payment_Kind = "0",
            string Cash_Number = "",
            string Cash_PaymentType_Ref = "0",
            string Cash_ChequeDate = "",
            string Cash_Account_Ref = "0",
            string Cash_BankName = "",
            string Cash_BranchName = "",
            string Cash_ChequeNumber = "",
            string Cash_RefferenceNumber = "",
            string Cash_Description = "",
            string Cash_Term_Ref = "0",
            string Cash_Department_Ref = "0",
            string OldPicture = "",
            HttpPostedFileBase Cash_Picture = null,
            string returnUrl = "")
        {
            // Same local-only redirect rule as the other actions.
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = Url.Action("Index");
            // Sign multiplier: when Payment_Kind is "1" the credit amount is multiplied by this,
            // so 450 is stored as -450.
            int credit = -1;

            try
            {
                long BranchID = 0, CompanyID = 0, YearID = 0, UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie coo = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(coo["CompanyID"])) CompanyID = long.Parse(coo["CompanyID"]);
                    if (!string.IsNullOrEmpty(coo["BranchID"])) BranchID = long.Parse(coo["BranchID"]);
                    if (!string.IsNullOrEmpty(coo["YearID"])) YearID = long.Parse(coo["YearID"]);
                    if (!string.IsNullOrEmpty(coo["UserID"])) UserID = long.Parse(coo["UserID"]);
                }
                // Loaded first because its student reference is used later for the cash customer
                // or credit customer.
                var Certificate = QuameTia.Edu_CertificateRequest.SelectEdu_CertificateRequest(long.Parse(Payment_CertificateRequest_Ref));
                CashPaymentCredit model = new CashPaymentCredit();
                // When editing, the existing record is loaded so its Cash_ID, Credit_ID, picture
                // and previous price are known to the checks below.
                if (Payment_ID != "0") model = QuameTia.CashPaymentCredit.SelectCashPaymentCredit(long.Parse(Payment_ID));
                // Both conditions must hold: the request belongs to the cookie branch and, when
                // editing, the loaded payment belongs to that same request, so a payment cannot be
                // edited through another request's ID.
                if (!IsOwnRequest(long.Parse(Payment_CertificateRequest_Ref)) || (Payment_ID != "0" && model.Payment_CertificateRequest_Ref != long.Parse(Payment_CertificateRequest_Ref))) throw new Exception("دسترسی مجاز نیست.");
                string ChargePlaceType = "ACCTYPE_CERTIFICATE";
                // Payment_Kind "0" selects the return charge-place type; any other value uses the
                // certificate type.
                if (Payment_Kind == "0") ChargePlaceType = "ACCTYPE_RETCERTIFICATE";
                // The charge place found here supplies the ChargePlace_ID written on new cash
                // records and on every credit record.
                QuameTia.ChargePlaces ChargePlaces = QuameTia.ChargePlaces.SelectChargePlaces(CompanyID, BranchID, ChargePlaceType);
                // A chosen payment type makes this a cash document; "0" takes the credit branch
                // further down.
                if (Cash_PaymentType_Ref != "0")
                {
                    // A blank number takes the next one after the branch and year maximum: a
                    // maximum of 57 gives 58.
                    if (string.IsNullOrEmpty(Cash_Number)) model.Cash_Number = QuameTia.Csh_Cash.SelectCsh_CashMaxNumber(BranchID, YearID) + 1;
                    else
                    {
                        // The current record's Cash_ID (0 when new) is passed so that an edit
                        // keeping its own number is not reported as a duplicate.
                        if (QuameTia.Csh_Cash.ExistsCashNumber(model.Cash_ID ?? 0, long.Parse(Cash_Number), BranchID, YearID))
                        {
                            TempData["Error"] = "شماره سند قبلاً استفاده شده است";
                            return Redirect(returnUrl);
                        }
                        else model.Cash_Number = long.Parse(Cash_Number);
                    }
                    QuameTia.Pub_PaymentType PaymentType = QuameTia.Pub_PaymentType.SelectPub_PaymentType(long.Parse(Cash_PaymentType_Ref));
                    model.Cash_Branch_Ref = BranchID;
                    model.Cash_Account_Ref = long.Parse(Cash_Account_Ref);
                    model.Cash_Archive = true;
                    // Bank, branch, reference, cheque number and description all get the same
                    // digit and letter normalization before saving.
                    model.Cash_BankName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_BankName));
                    model.Cash_BranchName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_BranchName));
                    model.Cash_RefferenceNumber = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_RefferenceNumber));
                    model.Cash_ChequeNumber = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_ChequeNumber));
                    QuameTia.Csh_Cash.CheckCashChequeNumber(model.Cash_ID ?? 0, BranchID, model.Cash_ChequeNumber);
                    model.Cash_Cancel = false;
                    // A blank cheque date leaves the field as it is, which on an edit keeps the
                    // stored date.
                    if (!string.IsNullOrEmpty(Cash_ChequeDate)) model.Cash_ChequeDate = GlobalFunctions.ConvertPersianDate(Cash_ChequeDate);
                    model.Cash_Date = GlobalFunctions.ConvertPersianDate(Payment_Date);
                    model.Cash_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_Description));
                    model.Cash_Barat = "";
                    model.Cash_For = "";
                    // Convert.ToByte takes the posted kind as is: "0" or "1".
                    model.Cash_Kind = System.Convert.ToByte(Payment_Kind);
                    model.Cash_PaymentType_Ref = Convert.ToInt64(Cash_PaymentType_Ref);
                    model.Cash_PayTo = "";
                    model.Cash_Price = decimal.Parse(Payment_Price);
                    model.Cash_Type = PaymentType.PaymentType_Type;
                    model.Cash_User_Ref = UserID;
                    model.Cash_Wage = 0;
                    model.Payment_CertificateRequest_Ref = Convert.ToInt64(Payment_CertificateRequest_Ref);
                    model.Payment_IsReturn = false;
                    model.Payment_IsDue = false;
                    // "0" means no department or term and is stored as null; the same rule is used
                    // for the credit fields.
                    if (Cash_Department_Ref == "0") model.Cash_Department_Ref = null;
                    else model.Cash_Department_Ref = Convert.ToInt64(Cash_Department_Ref);
                    if (Cash_Term_Ref == "0") model.Cash_Term_Ref = null;
                    else model.Cash_Term_Ref = Convert.ToInt64(Cash_Term_Ref);
                    // The extension is lower-cased before the whitelist test, so "PHOTO.JPG"
                    // passes; this check returns before any file is deleted or saved.
                    if (Cash_Picture != null && !new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" }.Contains(Path.GetExtension(Cash_Picture.FileName).ToLower()))
                    {
                        TempData["Error"] = "نوع فایل " + Cash_Picture.FileName + " مجاز نیست";
                        return Redirect(returnUrl);
                    }
                    //چک کردن وجود فایل در پوشه
                    if (string.IsNullOrEmpty(OldPicture) && !string.IsNullOrEmpty(model.Cash_Picture))
                    {
                        string CurrentPicturePath = Server.MapPath("/Files/" + model.Cash_Picture);
                        if (IsInFilesFolder(CurrentPicturePath) && System.IO.File.Exists(CurrentPicturePath))
                        {
                            System.IO.File.Delete(CurrentPicturePath);
                        }
                    }
                    // The saved path becomes the posted OldPicture, empty when cleared, and is
                    // replaced below if a new file was uploaded.
                    model.Cash_Picture = OldPicture;
                    if (Cash_Picture != null)
                    {
                        Pub_Branch oBranch = Pub_Branch.SelectPub_Branch(BranchID);
                        // The branch limit is in megabytes: a limit of 2 allows up to 2,097,152
                        // bytes.
                        if (Cash_Picture.ContentLength > oBranch.Branch_MaxUploadSize * 1048576)
                        {
                            TempData["Error"] = "حجم فایل " + Cash_Picture.FileName + " از " + oBranch.Branch_MaxUploadSize.ToString() + " مگابایت بیشتر است";
                            return Redirect(returnUrl);
                        }
                        // Uploads go into year/month/day subfolders of /Files, with month and day
                        // padded to two digits.
                        string PicturePath_dir = DateTime.Now.Year.ToString() + @"/" + DateTime.Now.Month.ToString("00") + @"/" + DateTime.Now.Day.ToString("00");
                        string PicturePath = "/Files/" + PicturePath_dir;
                        if (!System.IO.Directory.Exists(Server.MapPath(PicturePath)))
                        {
                            System.IO.Directory.CreateDirectory(Server.MapPath(PicturePath));
                        }
                        // The name is "Cash" plus hour, minute, second and millisecond:
                        // 14:05:09.042 gives Cash140509042 plus the uploaded extension.
                        string FileName = "Cash" +
                            System.DateTime.Now.Hour.ToString("00") +
                            System.DateTime.Now.Minute.ToString("00") +
                            System.DateTime.Now.Second.ToString("00") +
                            System.DateTime.Now.Millisecond.ToString("000") +
                            Path.GetExtension(Cash_Picture.FileName);
                        Cash_Picture.SaveAs(Server.MapPath(PicturePath + @"/" + FileName));
                        // The stored path is relative to /Files, which is the form
                        // MapPath("/Files/" + ...) expects in the delete steps.
                        model.Cash_Picture = PicturePath_dir + @"/" + FileName;
                        //حذف فایل قبلی
                        string OldPicturePath = Server.MapPath("/Files/" + OldPicture);
                        if (IsInFilesFolder(OldPicturePath) && System.IO.File.Exists(OldPicturePath))
                        {
                            System.IO.File.Delete(OldPicturePath);
                        }
                    }
                    if (Payment_ID == "0")
                    {
                        //شماره قبض
                        string MaxDocNumber = QuameTia.Csh_Cash.SelectCsh_CashMaxDocNumber(Convert.ToByte(Payment_Kind), YearID, long.Parse(Cash_Account_Ref));
                        if (!string.IsNullOrEmpty(MaxDocNumber))
                        {
                            // Each run of digits is increased by one and written without leading
                            // zeros: "R-0099" becomes "R-100", and "A12-7" becomes "A13-8".
                            MaxDocNumber = Regex.Replace(MaxDocNumber, @"\d+", m => (Decimal.Parse(m.Value) + Decimal.One).ToString("F0"));
                        }
                        else MaxDocNumber = "1";
                        model.Cash_DocNumber = MaxDocNumber;
                        model.Cash_RegDate = DateTime.Now;
                        model.Cash_Customer_Ref = Certificate.CertificateRequest_Student_Ref;
                        model.Cash_ChargePlace_Ref = ChargePlaces.ChargePlace_ID;
                        model.Cash_Year_Ref = YearID;
                        // The ledger code fields on both sides are set to zero on a new cash
                        // document.
                        model.Cash_Coll = 0;
                        model.Cash_Moin = 0;
                        model.Cash_Joz1 = 0;
                        model.Cash_Joz2 = 0;
                        model.Cash_Joz3 = 0;
                        model.Cash_Joz4 = 0;
                        model.Cash_Joz5 = 0;
                        model.Cash_PayTo_Coll = 0;
                        model.Cash_PayTo_Moin = 0;
                        model.Cash_PayTo_Joz1 = 0;
                        model.Cash_PayTo_Joz2 = 0;
                        model.Cash_PayTo_Joz3 = 0;
                        model.Cash_PayTo_Joz4 = 0;
                        model.Cash_PayTo_Joz5 = 0;
                        // Passed by ref, so the insert can update the model.
                        QuameTia.CashPaymentCredit.InsertCashPaymentCertificateRequest(ref model);
                    }
                    else
                    {
                        // Once an accounting document is linked to this cash record, editing is
                        // refused.
                        if (QuameTia.Acc_CashRel.ExistsAcc_CashRel(null, model.Cash_ID))
                        {
                            TempData["Error"] = "امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                            return Redirect(returnUrl);
                        }
                        QuameTia.CashPaymentCredit.UpdateCashPayment(model);
                    }
                }
                else
                {
                    if (Payment_Kind == "1")
                    {
                        // For kind "1" the student's credit must cover the increase: with 300
                        // available, changing a 200 payment to 450 needs 250 and is accepted,
                        // while raising it to 600 needs 400 and is refused.
                        if (QuameTia.Csh_Credit.fncGetCustomerCredit(Certificate.CertificateRequest_Student_Ref, BranchID) <
                            (decimal.Parse(Payment_Price) - model.Payment_Price))
                        {
                            TempData["Error"] = "اعتبار کافی نیست";
                            return Redirect(returnUrl);
                        }
                    }
                    model.Credit_Branch_Ref = BranchID;
                    model.Credit_Customer_Ref = Certificate.CertificateRequest_Student_Ref;
                    // The amount is stored positive for kind "0" and negative for kind "1" through
                    // the multiplier above.
                    model.Credit_Price = decimal.Parse(Payment_Price);
                    if (Payment_Kind == "1") model.Credit_Price *= credit;
                    model.Credit_Date = GlobalFunctions.ConvertPersianDate(Payment_Date);
                    if (Cash_Department_Ref == "0") model.Credit_Department_Ref = null;
                    else model.Credit_Department_Ref = Convert.ToInt64(Cash_Department_Ref);
                    if (Cash_Term_Ref == "0") model.Credit_Term_Ref = null;
                    else model.Credit_Term_Ref = Convert.ToInt64(Cash_Term_Ref);
                    model.Credit_Year_Ref = YearID;
                    model.Credit_ChargePlace_Ref = ChargePlaces.ChargePlace_ID;
                    model.Credit_User_Ref = UserID;
                    // The description is saved as posted here, without the normalization used on
                    // the cash path.
                    model.Credit_Description = Cash_Description;
                    model.Payment_CertificateRequest_Ref = Convert.ToInt64(Payment_CertificateRequest_Ref);
                    model.Payment_IsReturn = false;
                    model.Payment_IsDue = false;
                    if (Payment_ID == "0")
                    {
                        QuameTia.CashPaymentCredit.InsertCreditPaymentCertificateRequest(ref model);
                    }
                    else
                    {
                        // Editing a credit entry is refused once an accounting document is linked
                        // to it.
                        if (QuameTia.Acc_CreditRel.ExistsAcc_CreditRel(model.Credit_ID.Value))
                        {
                            TempData["Error"] = "امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                            return Redirect(returnUrl);
                        }
                        QuameTia.CashPaymentCredit.UpdateCreditPayment(model);
                    }
                }
                // Reached only when no earlier branch returned, so the success message and an
                // error message are not both set by this action.
                TempData["Message"] = "سند مالی ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        //------------------------------------
        [Authorize(Roles = "Branch")]
        public RedirectResult PaymentDelete(long ID = 0, string returnUrl = "")
        {
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = Url.Action("Index");
            try
            {
                // The payment is loaded by its own ID with both cash and credit IDs left open, so
                // either kind can be found.
                var Payment = QuameTia.CashPaymentCredit.SelectCashPaymentCredit(ID,
                    Cash_ID: null,Credit_ID : null);
                // A payment with no request reference is checked as request 0.
                if (!IsOwnRequest(Payment.Payment_CertificateRequest_Ref ?? 0)) throw new Exception("دسترسی مجاز نیست.");
                // A set Credit_ID marks a credit entry; otherwise the payment is treated as a cash
                // document and checked for linked accounting entries.
                if (Payment.Credit_ID != null)
                {
                    if (QuameTia.Acc_CreditRel.ExistsAcc_CreditRel(Payment.Credit_ID.Value))
                    {
                        TempData["Error"] = "امکان حذف به دلیل صدور سند حسابداری وجود ندارد";
                        return Redirect(returnUrl);
                    }
                }
                else
                {
                    if (QuameTia.Acc_CashRel.ExistsAcc_CashRel(null, Payment.Cash_ID))
                    {
                        TempData["Error"] = "امکان حذف به دلیل صدور سند حسابداری وجود ندارد";
                        return Redirect(returnUrl);
                    }
                }
                // The picture file is deleted before the row; a payment with no picture resolves
                // to the /Files folder, which File.Exists reports as missing.
                string PaymentPicturePath = Server.MapPath("/Files/" + Payment.Cash_Picture);
                if (IsInFilesFolder(PaymentPicturePath) && System.IO.File.Exists(PaymentPicturePath))
                {
                    System.IO.File.Delete(PaymentPicturePath);
                }
                // The success message is set only when the delete reports at least one affected
                // row.
                if (QuameTia.Csh_Payment.DeleteCsh_Payment(ID) > 0)
                {
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
    }
}
