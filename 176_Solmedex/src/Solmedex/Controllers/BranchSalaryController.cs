/*
 * Serves the Branch-role screens for a registration's money records: payments (cash or credit),
 * discounts, sold goods and orders, and HonestyDoc rows, all reached by registration ID. Every
 * action reads company, branch, year and user IDs from an encrypted cookie, then calls static
 * data-layer methods to load or save rows. Failures never escape an action: the exception message
 * goes into TempData["Error"] and the view or redirect still happens. Index builds the main page
 * and its lookup lists, Registrations picks a registration for a customer, and Data and Honesty
 * render partial panels for it. The write actions redirect back to those panels, and most refuse
 * changes once an accounting relation row exists for the registration, payment or credit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using QuameTia;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Each action is limited to users in the Branch role. Nothing is kept between requests except
    /// TempData messages and the picture files written under /Files/.
    /// </summary>
    public class BranchSalaryController : Controller
    {
        /// <summary>
        /// Turns a stored relative picture path into a physical path under the site's /Files/
        /// folder, or returns null when the resolved path leaves that folder. GetFullPath collapses
        /// '..' segments, so 'a/../../web.config' resolves to the site root, fails the prefix test
        /// and gives null. Callers pass the result to File.Exists, which returns false for null, so
        /// no file outside /Files/ is touched.
        /// </summary>
        private string MapFilesPath(string relativePath)
        {
            // The base folder is resolved to a full physical path the same way as the target, so
            // the prefix comparison below works on like forms.
            string baseDir = System.IO.Path.GetFullPath(Server.MapPath("/Files/"));
            // The trailing separator makes the prefix test exact; without it a sibling folder such
            // as /Files2/ would also start with the base text.
            if (!baseDir.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += System.IO.Path.DirectorySeparatorChar;
            }
            string fullPath = System.IO.Path.GetFullPath(Server.MapPath("/Files/" + relativePath));
            // The comparison ignores letter case, so a path that differs from the base only in
            // case still counts as inside.
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) ? fullPath : null;
        }
        /// <summary>
        /// Builds the main salary page. ID is a registration ID; 0 opens the page with no
        /// registration chosen, and the student, term and department values in ViewBag then stay at
        /// 0.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(long ID = 0)
        {
            BranchSalaryModel model = new BranchSalaryModel();
            // These ViewBag defaults are set before the try, so the view still gets them when a
            // lookup below throws.
            ViewBag.RegistrationID = ID;
            ViewBag.StudentID = 0;
            ViewBag.TermID = 0;
            ViewBag.DepartmentID = 0;
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                long YearID = 0;
                // A missing cookie or key leaves that ID at 0, and 0 is then passed to every
                // lookup. A non-numeric value makes long.Parse throw, and the catch turns it into
                // an error message.
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["YearID"]))
                    {
                        YearID = long.Parse(cookie["YearID"]);
                    }
                }

                // The branch tax rate goes to the view through ViewBag, separately from the model.
                var Branch = QuameTia.Pub_Branch.SelectPub_Branch(BranchID);
                ViewBag.Tax = Branch.Branch_Tax;

                // Stuff is listed against the branch's default storage, so this storage lookup
                // must succeed before the list can be built.
                QuameTia.Str_Storage storage = QuameTia.Str_Storage.SelectBranch_DefaultStorage(BranchID);
                model.StuffList = QuameTia.Str_Stuff.SelectAllBranchStuff(CompanyID, BranchID, YearID, storage.Storage_ID, false, null, false);
                model.PaymentTypeList = QuameTia.Pub_PaymentType.SelectAllPub_PaymentType(CompanyID, false);
                // Accounts and discount types are filtered by the signed-in user name, so two
                // users of the same branch may see different lists.
                model.AccountList = QuameTia.Csh_Account.SelectUser_Accounts(CompanyID, BranchID, User.Identity.Name, null, false);
                model.DiscountTypeList = QuameTia.Pub_DiscountType.SelectUser_Discounts(CompanyID, BranchID, User.Identity.Name, true);
                model.ReportList = QuameTia.Pub_Report.SelectAllPub_Report(CompanyID, BranchID, null, true);

                // The registration part runs after all the lists are loaded, so a failure here
                // still leaves the lists in the model.
                if (ID != 0)
                {
                    QuameTia.Registration Registration = QuameTia.Registration.SelectRegistration(ID);
                    ViewBag.StudentID = Registration.Registration_Student_Ref;
                    ViewBag.TermID = Registration.Class_Term_Ref;
                    ViewBag.DepartmentID = Registration.Class_Department_Ref;

                    // First() throws when the student has no row for this branch. The catch then
                    // reports the message, and the page renders without student details.
                    QuameTia.BranchCustomer Student = QuameTia.BranchCustomer.SelectBranchCustomer(Registration.Registration_Student_Ref,
                                                                                                     BranchID,
                                                                                                     1).First();

                    ViewBag.Student_Code = Student.CustomerBranchRel_Code;
                    ViewBag.Student_FName = Student.Customer_FName;
                    ViewBag.Student_LName = Student.Customer_LName;
                    ViewBag.Student_NCode = Student.Customer_NCode;
                    ViewBag.Student_Picture = Student.Customer_Picture;
                }
            }
            catch (Exception ex)
            {
                // The view receives whatever was filled into the model before the failure, plus
                // this message.
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/Branch/Salary/Index.cshtml", model);
        }

        /// <summary>
        /// Returns the partial list of registrations for one customer, optionally narrowed by
        /// department and term. The first registration found becomes the selected one in
        /// ViewBag.RegistrationID, or 0 when the list is empty.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Registrations(string CustomerID = "0", string DepartmentID = "0", string TermID = "0")
        {
            List<QuameTia.Registration> model = new List<QuameTia.Registration>();

            ViewBag.RegistrationID = 0;
            ViewBag.CustomerID = CustomerID;
            ViewBag.DepartmentID = DepartmentID;
            ViewBag.TermID = TermID;
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                    {
                        CompanyID = long.Parse(cookie["UserID"]);
                    }
                }

                long? Department = null;
                long? Term = null;
                // Only the exact string '0' means no filter and is sent as null. Any other value,
                // including an empty string, goes to long.Parse, and a failed parse ends in the
                // catch.
                if (DepartmentID != "0")
                {
                    Department = long.Parse(DepartmentID);
                }
                if (TermID != "0")
                {
                    Term = long.Parse(TermID);
                }
                
                // The call asks for page 1 with int.MaxValue rows, which in effect returns every
                // match. CustomerID is parsed without a '0' check, so 0 is sent as a customer
                // value rather than as null.
                model = QuameTia.Registration.SelectAllRegistration(1,
                                                                     int.MaxValue,
                                                                     CompanyID,
                                                                     null,
                                                                     true,
                                                                     null,
                                                                     null,
                                                                     long.Parse(CustomerID),
                                                                     Term,
                                                                     null,
                                                                     Department,
                                                                     null,
                                                                     null,
                                                                     null,
                                                                     BranchID,
                                                                     null,
                                                                     null,
                                                                     null);
                ViewBag.RegistrationID = model.Count > 0 ? model.First().Registration_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Salary/Registrations.cshtml", model);
        }

        /// <summary>
        /// Gathers what the registration's money panel shows: payments and credits, discounts, sold
        /// items from store documents, ordered items, and prices. It also adds the student's
        /// current credit, the registration salary and its cancel flag. The ViewBag defaults are
        /// set first so the panel renders even if a lookup fails.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(long ID = 0)
        {
            BranchRegistrationSalaryModel model = new BranchRegistrationSalaryModel();
            ViewBag.StudentCredit = 0;
            ViewBag.Salary = 0;
            ViewBag.Canceled = false;
            ViewBag.RegistrationID = ID;
            ViewBag.DocumentID = 0;
            ViewBag.OrderID = 0;
            try
            {
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                    {
                        UserID = long.Parse(cookie["UserID"]);
                    }
                }
                QuameTia.Registration Registration = QuameTia.Registration.SelectRegistration(ID);
                // Only the registration filter, a false flag and the user ID are given; every
                // other filter is null.
                model.CashPaymentCreditList = QuameTia.CashPaymentCredit.SelectAllCashPaymentCredit(null,
                                                                                                     null,
                                                                                                     null,
                                                                                                     ID,
                                                                                                     null,
                                                                                                     null,
                                                                                                     null,
                                                                                                     null,
                                                                                                     null,
                                                                                                     null,
                                                                                                     null,
                                                                                                     null,
                                                                                                     false,
                                                                                                     null,
                                                                                                     UserID);
                model.DiscountList = QuameTia.RegistrationDiscount.SelectAllRegistrationDiscount(ID, UserID);

                // A registration can have several store documents. Their detail rows are
                // concatenated into one list, and ViewBag.DocumentID ends up holding the last
                // document returned, or stays 0 when there is none.
                foreach (var Document in  QuameTia.Str_Document.SelectStr_DocumentRegistration(ID))
                {
                    ViewBag.DocumentID = Document.Document_ID;
                    model.DocumentDetailsList = model.DocumentDetailsList.Concat(QuameTia.DocumentDetails.SelectAllDocumentDetails(Document.Document_ID)).ToList();
                }
                // Orders are gathered the same way: details from all orders are merged, and
                // ViewBag.OrderID keeps the last order's ID.
                foreach (var order in QuameTia.Str_Order.SelectStr_OrderRegistration(ID))
                {
                    ViewBag.OrderID = order.Order_ID;
                    model.OrderDetailsList = model.OrderDetailsList.Concat(QuameTia.OrderDetails.SelectAllOrderDetails(order.Order_ID)).ToList();
                }
                model.Prices = QuameTia.RegistrationPrices.SelectRegistrationPrices(ID);

                // Credit is looked up by the registration's student and the class's branch, not by
                // the branch from the cookie.
                ViewBag.StudentCredit = QuameTia.Csh_Credit.fncGetCustomerCredit(Registration.Registration_Student_Ref, Registration.Class_Branch_Ref);
                ViewBag.Salary = Registration.Registration_Salary;
                ViewBag.Canceled = Registration.Registration_Canceled;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/Salary/Data.cshtml", model);
        }
        
        /// <summary>
        /// Inserts or updates one payment of a registration. A non-zero Cash_PaymentType_Ref makes
        /// it a cash record with numbering, bank details and an optional picture; '0' makes it a
        /// credit record that changes the student's credit balance. Payment_ID '0' means insert;
        /// any other value loads and edits the stored row, unless accounting relations already
        /// exist for it. All input arrives as strings and is parsed here, so a malformed number
        /// ends in the catch.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Payment_ID = "0",
                                     string Payment_Registration_Ref = "0",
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
            // Url.IsLocalUrl accepts only paths on this site, so an empty or absolute returnUrl is
            // replaced by the salary page before any redirect below uses it.
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = "/Branch/Salary";
            try
            {
                long BranchID = 0;
                long CompanyID = 0;
                long YearID = 0;
                long UserID = 0;
                // Same cookie reading as Index, plus the user ID that is stamped on the saved
                // record.
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["YearID"]))
                    {
                        YearID = long.Parse(cookie["YearID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                    {
                        UserID = long.Parse(cookie["UserID"]);
                    }
                }

                // The registration supplies the student who becomes the customer on both cash and
                // credit records.
                QuameTia.Edu_Registration Registration = QuameTia.Edu_Registration.SelectEdu_Registration(long.Parse(Payment_Registration_Ref));

                QuameTia.CashPaymentCredit Payment = new QuameTia.CashPaymentCredit();
                // For an edit, the stored row is loaded so that fields not set below keep their
                // values; for an insert, a fresh object is filled.
                if (Payment_ID != "0")
                {
                    Payment = QuameTia.CashPaymentCredit.SelectCashPaymentCredit(long.Parse(Payment_ID), null, null);
                }

                // Payment_Kind '0' selects the return charge-place type, and any other value
                // selects the payment type; for example, kind '1' gives ACCTYPE_PAYMENT. Both
                // branches below use the charge place found here.
                string ACCLCLType = "ACCTYPE_PAYMENT";
                if (Payment_Kind == "0")
                {
                    ACCLCLType = "ACCTYPE_RETPAYMENT";
                }
                QuameTia.ChargePlaces ChargePlace = QuameTia.ChargePlaces.SelectChargePlaces(CompanyID, BranchID, ACCLCLType);

                // A chosen payment type marks a cash record; without one the record is handled as
                // credit.
                if (Cash_PaymentType_Ref != "0")
                {
                    // An empty number takes one more than the branch's highest for the year, so a
                    // highest of 41 gives 42. A typed number is rejected if another cash row in
                    // the branch and year already uses it. The row's own Cash_ID is passed (0 for
                    // a new row), so an edit may keep its number.
                    if (string.IsNullOrEmpty(Cash_Number))
                    {
                        Payment.Cash_Number = QuameTia.Csh_Cash.SelectCsh_CashMaxNumber(BranchID, YearID) + 1;
                    }
                    else
                    {
                        if (QuameTia.Csh_Cash.ExistsCashNumber(Payment.Cash_ID ?? 0, long.Parse(Cash_Number), BranchID, YearID))
                        {
                            TempData["Error"] = "شماره سند قبلاً استفاده شده است";
                            return Redirect(returnUrl);
                        }
                        Payment.Cash_Number = long.Parse(Cash_Number);
                    }
                    // The payment type row supplies the Cash_Type stored below.
                    QuameTia.Pub_PaymentType PaymentType = QuameTia.Pub_PaymentType.SelectPub_PaymentType(long.Parse(Cash_PaymentType_Ref));
                    Payment.Cash_Branch_Ref = BranchID;
                    Payment.Cash_Account_Ref = long.Parse(Cash_Account_Ref);
                    Payment.Cash_Archive = true;
                    // Bank, branch, reference and cheque text each pass through both
                    // GlobalFunctions conversions, the number one first, before being stored.
                    Payment.Cash_BankName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_BankName));
                    Payment.Cash_BranchName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_BranchName));
                    Payment.Cash_RefferenceNumber = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_RefferenceNumber));
                    Payment.Cash_ChequeNumber = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_ChequeNumber));
                    // The check runs on the converted cheque number and gets the row's own Cash_ID
                    // (0 for a new row).
                    QuameTia.Csh_Cash.CheckCashChequeNumber(Payment.Cash_ID ?? 0, BranchID, Payment.Cash_ChequeNumber);
                    Payment.Cash_Cancel = false;
                    // An empty cheque date leaves the field as it was. On an edit, the stored date
                    // is kept rather than cleared.
                    if (!string.IsNullOrEmpty(Cash_ChequeDate))
                    {
                        Payment.Cash_ChequeDate = GlobalFunctions.ConvertPersianDate(Cash_ChequeDate);
                    }
                    Payment.Cash_Date = GlobalFunctions.ConvertPersianDate(Payment_Date);
                    Payment.Cash_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_Description));
                    Payment.Cash_Barat = "";
                    Payment.Cash_For = "";
                    // Convert.ToByte throws for text outside 0 to 255, and the catch reports it.
                    Payment.Cash_Kind = Convert.ToByte(Payment_Kind);
                    Payment.Cash_PaymentType_Ref = long.Parse(Cash_PaymentType_Ref);
                    Payment.Cash_PayTo = "";
                    Payment.Cash_Price = decimal.Parse(Payment_Price);
                    Payment.Cash_Type = PaymentType.PaymentType_Type;
                    Payment.Cash_User_Ref = UserID;
                    Payment.Cash_Wage = 0;
                    Payment.Payment_Registration_Ref = long.Parse(Payment_Registration_Ref);
                    Payment.Payment_IsReturn = false;
                    Payment.Payment_IsDue = false;
                    // '0' for department or term is stored as null, so the row is tied to neither.
                    if (Cash_Department_Ref == "0")
                    {
                        Payment.Cash_Department_Ref = null;
                    }
                    else
                    {
                        Payment.Cash_Department_Ref = long.Parse(Cash_Department_Ref);
                    }
                    if (Cash_Term_Ref == "0")
                    {
                        Payment.Cash_Term_Ref = null;
                    }
                    else
                    {
                        Payment.Cash_Term_Ref = long.Parse(Cash_Term_Ref);
                    }
                    // An empty OldPicture while the row has a stored picture is taken as the
                    // picture being cleared, so the stored file is removed. A path outside /Files/
                    // maps to null, File.Exists is then false, and nothing is deleted.
                    if (string.IsNullOrEmpty(OldPicture) && !string.IsNullOrEmpty(Payment.Cash_Picture) && System.IO.File.Exists(MapFilesPath(Payment.Cash_Picture)))
                    {
                        System.IO.File.Delete(MapFilesPath(Payment.Cash_Picture));
                    }
                    // The kept picture path comes from the form; an upload below replaces it.
                    Payment.Cash_Picture = OldPicture;
                    if (Cash_Picture != null)
                    {
                        QuameTia.Pub_Branch Branch = QuameTia.Pub_Branch.SelectPub_Branch(BranchID);
                        // Branch_MaxUploadSize is in megabytes. A limit of 2 allows up to 2 * 1024
                        // * 1024 = 2,097,152 bytes, and a larger file stops the save with an error
                        // before anything is written.
                        if (Cash_Picture.ContentLength > Branch.Branch_MaxUploadSize * 1024 * 1024)
                        {
                            TempData["Error"] = "حجم فایل " + Cash_Picture.FileName + " از " + Branch.Branch_MaxUploadSize.ToString() + " مگابایت بیشتر است";
                            return Redirect(returnUrl);
                        }

                        // The extension is lower-cased before the allow-list check, so 'SCAN.PNG'
                        // passes. A name without an extension gives an empty string and is
                        // rejected.
                        string extension = (System.IO.Path.GetExtension(Cash_Picture.FileName) ?? "").ToLowerInvariant();
                        if (!new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".pdf" }.Contains(extension))
                        {
                            TempData["Error"] = "فرمت فایل " + Cash_Picture.FileName + " مجاز نیست";
                            return Redirect(returnUrl);
                        }
                        // Uploads go into year/month/day folders under /Files/, and each folder is
                        // created on first use.
                        string filePath = System.DateTime.Now.Year.ToString() + "/" + System.DateTime.Now.Month.ToString("00") + "/" + System.DateTime.Now.Day.ToString("00");
                        string serverPath = "/Files/" + filePath;
                        if (!System.IO.Directory.Exists(Server.MapPath(serverPath)))
                        {
                            System.IO.Directory.CreateDirectory(Server.MapPath(serverPath));
                        }
                        // The file name is built from the current time down to milliseconds; for
                        // example, 14:30:05.123 with a PNG gives 'Cash143005123.png'.
                        string fileName = "Cash" + System.DateTime.Now.Hour.ToString("00") + System.DateTime.Now.Minute.ToString("00") + System.DateTime.Now.Second.ToString("00") + System.DateTime.Now.Millisecond.ToString("000") + extension;
                        Cash_Picture.SaveAs(Server.MapPath(serverPath + "/" + fileName));
                        // Only the part below /Files/ is stored, which is the form MapFilesPath
                        // expects when the file is later deleted.
                        Payment.Cash_Picture = filePath + "/" + fileName;
                        // The previous file is deleted only after the new one is saved, so a
                        // failed save leaves the old picture on disk.
                        if (System.IO.File.Exists(MapFilesPath(OldPicture)))
                        {
                            System.IO.File.Delete(MapFilesPath(OldPicture));
                        }
                    }

                    // A new cash row gets a document number, registration date, customer, charge
                    // place and year, and every account code field starts at 0. An edit keeps the
                    // values already stored for these fields.
                    if (Payment_ID == "0")
                    {
                        string maxDoc = QuameTia.Csh_Cash.SelectCsh_CashMaxDocNumber(Convert.ToByte(Payment_Kind), YearID, long.Parse(Cash_Account_Ref));
                        if (!string.IsNullOrEmpty(maxDoc))
                        {
                            // Every run of digits in the last document number for this kind, year
                            // and account is incremented. 'R-0099' becomes 'R-100', because the
                            // parsed 99 plus one is written without padding, and 'A12/7' becomes
                            // 'A13/8'. With no previous number the sequence starts at '1'.
                            maxDoc = System.Text.RegularExpressions.Regex.Replace(maxDoc, @"\d+", m => (decimal.Parse(m.Value) + decimal.One).ToString("F0"));
                        }
                        else
                        {
                            maxDoc = "1";
                        }
                        Payment.Cash_DocNumber = maxDoc;
                        Payment.Cash_RegDate = System.DateTime.Now;
                        Payment.Cash_Customer_Ref = Registration.Registration_Student_Ref;
                        Payment.Cash_ChargePlace_Ref = ChargePlace.ChargePlace_ID;
                        Payment.Cash_Year_Ref = YearID;
                        Payment.Cash_Coll = 0;
                        Payment.Cash_Moin = 0;
                        Payment.Cash_Joz1 = 0;
                        Payment.Cash_Joz2 = 0;
                        Payment.Cash_Joz3 = 0;
                        Payment.Cash_Joz4 = 0;
                        Payment.Cash_Joz5 = 0;
                        Payment.Cash_PayTo_Coll = 0;
                        Payment.Cash_PayTo_Moin = 0;
                        Payment.Cash_PayTo_Joz1 = 0;
                        Payment.Cash_PayTo_Joz2 = 0;
                        Payment.Cash_PayTo_Joz3 = 0;
                        Payment.Cash_PayTo_Joz4 = 0;
                        Payment.Cash_PayTo_Joz5 = 0;
                        // Payment is passed by ref, so the insert call may update the object.
                        CashPaymentCredit.InsertCashPaymentRegistration(ref Payment);
                    }
                    else
                    {
                        // Editing is refused once an accounting relation references this cash row;
                        // the error goes back to the return URL and nothing is saved.
                        if (QuameTia.Acc_CashRel.ExistsAcc_CashRel(null, Payment.Cash_ID))
                        {
                            TempData["Error"] = "امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                            return Redirect(returnUrl);
                        }
                        CashPaymentCredit.UpdateCashPayment(Payment);
                    }
                }
                else
                {
                    // A kind '1' credit payment spends credit, so the student's balance must cover
                    // the new price minus the stored one. Editing a 300 payment to 500 needs 200
                    // available.
                    if (Payment_Kind == "1" && QuameTia.Csh_Credit.fncGetCustomerCredit(Registration.Registration_Student_Ref, BranchID) < decimal.Parse(Payment_Price) - Payment.Payment_Price)
                    {
                        TempData["Error"] = "اعتبار کافی نیست";
                        return Redirect(returnUrl);
                    }
                    Payment.Credit_Branch_Ref = BranchID;
                    Payment.Credit_Customer_Ref = Registration.Registration_Student_Ref;
                    Payment.Credit_Price = decimal.Parse(Payment_Price);
                    // Kind '1' is stored as a negative amount, so 500 becomes -500 and reduces the
                    // balance; any other kind adds to it.
                    if (Payment_Kind == "1")
                    {
                        Payment.Credit_Price *= -1;
                    }
                    Payment.Credit_Date = GlobalFunctions.ConvertPersianDate(Payment_Date);
                    // Same '0'-to-null rule for department and term as in the cash branch.
                    if (Cash_Department_Ref == "0")
                    {
                        Payment.Credit_Department_Ref = null;
                    }
                    else
                    {
                        Payment.Credit_Department_Ref = long.Parse(Cash_Department_Ref);
                    }
                    if (Cash_Term_Ref == "0")
                    {
                        Payment.Credit_Term_Ref = null;
                    }
                    else
                    {
                        Payment.Credit_Term_Ref = long.Parse(Cash_Term_Ref);
                    }
                    // On both insert and edit, the year, charge place and user are taken from this
                    // request, so an edit overwrites the stored ones.
                    Payment.Credit_Year_Ref = YearID;
                    Payment.Credit_ChargePlace_Ref = ChargePlace.ChargePlace_ID;
                    Payment.Credit_User_Ref = UserID;
                    Payment.Credit_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Cash_Description));
                    Payment.Payment_Registration_Ref = long.Parse(Payment_Registration_Ref);
                    Payment.Payment_IsReturn = false;
                    Payment.Payment_IsDue = false;
                    if (Payment_ID == "0")
                    {
                        QuameTia.CashPaymentCredit.InsertCreditPaymentRegistration(ref Payment);
                    }
                    else
                    {
                        // Editing is refused once this credit row has an accounting relation.
                        if (QuameTia.Acc_CreditRel.ExistsAcc_CreditRel((long)Payment.Credit_ID))
                        {
                            TempData["Error"] = "امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                            return Redirect(returnUrl);
                        }
                        CashPaymentCredit.UpdateCreditPayment(Payment);
                    }
                }
                // The success message is set only when every step above finished without an early
                // return or an exception.
                TempData["Message"] = "سند مالی ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Deletes a payment by ID. It first refuses when the credit or cash row is already
        /// referenced by accounting. A non-null Credit_ID marks a credit record; otherwise the
        /// record is treated as cash.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            // Same local-URL rule as Register; anything else returns to the salary page.
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = "/Branch/Salary";
            try
            {
                QuameTia.CashPaymentCredit Payment = QuameTia.CashPaymentCredit.SelectCashPaymentCredit(ID, null, null);
                if (Payment.Credit_ID != null)
                {
                    if (QuameTia.Acc_CreditRel.ExistsAcc_CreditRel((long)Payment.Credit_ID))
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

                // The picture file is removed before the database row. A stored path outside
                // /Files/ maps to null and is skipped.
                if (System.IO.File.Exists(MapFilesPath(Payment.Cash_Picture)))
                {
                    System.IO.File.Delete(MapFilesPath(Payment.Cash_Picture));
                }
                // The success message appears only when the delete reports at least one affected
                // row. Zero rows leaves neither a message nor an error.
                if (QuameTia.Csh_Payment.DeleteCsh_Payment(ID) > 0)
                {
                    TempData["Message"] = "سند مالی حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        
        /// <summary>
        /// Inserts (ID '0') or updates a discount on a registration, then returns to that
        /// registration's Data view. Any change is refused once the registration has an accounting
        /// relation. The data layer's CanInsert check, which also gets the discount's own ID,
        /// decides whether the type and value are allowed.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult DiscountRegister(string RegistrationDiscount_ID = "0",
                                               string RegistrationDiscount_Registration_Ref = "0",
                                               string RegistrationDiscount_DiscountType_Ref = "0",
                                               string RegistrationDiscount_Value = "0",
                                               string RegistrationDiscount_Desc = "")
        {
            try
            {
                // The accounting check comes first, so a registration with relations is never
                // passed to the discount check.
                if (QuameTia.Acc_RegistrationRel.ExistsAcc_RegistrationRel(long.Parse(RegistrationDiscount_Registration_Ref)))
                {
                    TempData["Error"] = "امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                    return Redirect("/Branch/Salary/Data/" + RegistrationDiscount_Registration_Ref);
                }
                if (QuameTia.Edu_RegistrationDiscount.CanInsertEdu_RegistrationDiscount(long.Parse(RegistrationDiscount_Registration_Ref),
                                                                                         long.Parse(RegistrationDiscount_DiscountType_Ref),
                                                                                         decimal.Parse(RegistrationDiscount_Value),
                                                                                         long.Parse(RegistrationDiscount_ID)))
                {
                    QuameTia.Edu_RegistrationDiscount discount = new QuameTia.Edu_RegistrationDiscount();
                    discount.RegistrationDiscount_ID = long.Parse(RegistrationDiscount_ID);
                    discount.RegistrationDiscount_Registration_Ref = long.Parse(RegistrationDiscount_Registration_Ref);
                    discount.RegistrationDiscount_DiscountType_Ref = long.Parse(RegistrationDiscount_DiscountType_Ref);
                    discount.RegistrationDiscount_Value = decimal.Parse(RegistrationDiscount_Value);
                    discount.RegistrationDiscount_Desc = RegistrationDiscount_Desc;
                    if (RegistrationDiscount_ID == "0")
                    {
                        QuameTia.Edu_RegistrationDiscount.InsertEdu_RegistrationDiscount(ref discount);
                    }
                    else
                    {
                        QuameTia.Edu_RegistrationDiscount.UpdateEdu_RegistrationDiscount(discount);
                    }
                    TempData["Message"] = "تخفیف ثبت شد.";
                }
                else
                {
                    // A failed CanInsert check leaves the row unchanged and reports a generic
                    // error.
                    TempData["Error"] = "امکان ثبت تخفیف وجود ندارد";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Salary/Data/" + RegistrationDiscount_Registration_Ref);
        }

        /// <summary>
        /// Deletes one discount by ID. Registration_ID is used only for the accounting check and
        /// for building the redirect back to Data.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult DiscountDelete(long ID = 0, string Registration_ID = "0")
        {
            try
            {
                if (QuameTia.Acc_RegistrationRel.ExistsAcc_RegistrationRel(long.Parse(Registration_ID)))
                {
                    TempData["Error"] = "امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                    return Redirect("/Branch/Salary/Data/" + Registration_ID);
                }
                QuameTia.Edu_RegistrationDiscount.DeleteEdu_RegistrationDiscount(ID, null);
                TempData["Message"] = "تخفیف حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Salary/Data/" + Registration_ID);
        }

        /// <summary>
        /// Adds or edits one goods line for a registration. The line goes on a store sale document
        /// when RegisterMode is 'Document', and on an order for any other mode. When the document
        /// or order ID is '0', a header is created first with the registration's student and the
        /// class's department and term, and its new ID is used for the line. Detail_ID '0' inserts
        /// a line; any other value loads that line and updates it.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult StuffRegister(string Registration_ID = "0",
                                            string Document_ID = "0",
                                            string Order_ID = "0",
                                            string Detail_ID = "0",
                                            string RegisterMode = "Document",
                                            string Detail_Stuff_Ref = "0",
                                            string Detail_Price = "0",
                                            string Detail_Discount = "0",
                                            string Detail_Count = "0",
                                            string Detail_Tax = "0",
                                            string Detail_Description = "")
        {
            try
            {
                // The check runs before any header work, so a registration with accounting
                // relations gets no new header either.
                if (QuameTia.Acc_RegistrationRel.ExistsAcc_RegistrationRel(long.Parse(Registration_ID)))
                {
                    TempData["Error"] = "امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                    return Redirect("/Branch/Salary/Data/" + Registration_ID);
                }
                long BranchID = 0;
                long CompanyID = 0;
                long YearID = 0;
                long UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    System.Web.HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["YearID"]))
                    {
                        YearID = long.Parse(cookie["YearID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                    {
                        UserID = long.Parse(cookie["UserID"]);
                    }
                }

                var Registration = QuameTia.Edu_Registration.SelectEdu_Registration(long.Parse(Registration_ID));
                // The class supplies the department and term written onto a new header.
                var _class = QuameTia.Edu_Class.SelectEdu_Class(Registration.Registration_Class_Ref);
                if (RegisterMode == "Document")
                {
                    long _document = long.Parse(Document_ID);
                    // Both a new header and the line use the branch's default storage.
                    QuameTia.Str_Storage storage = QuameTia.Str_Storage.SelectBranch_DefaultStorage(BranchID);
                    if (Document_ID == "0")
                    {
                        QuameTia.Str_Document document = new QuameTia.Str_Document();
                        document.Document_Branch_Ref = BranchID;
                        document.Document_Year_Ref = YearID;
                        document.Document_Customer_Ref = Registration.Registration_Student_Ref;
                        document.Document_User_Ref = UserID;
                        document.Document_Storage_Ref = storage.Storage_ID;
                        document.Document_Registration_Ref = Registration.Registration_ID;
                        document.Document_Department_Ref = _class.Class_Department_Ref;
                        document.Document_Term_Ref = _class.Class_Term_Ref;
                        document.Document_Archive = true;
                        // Headers made here are always sale documents, archived, marked ok and
                        // dated now, with no discount, fare or prepayment.
                        document.Document_DocumentKind_Ref = (long)DocumentKind.Sale;
                        document.Document_Cancel = false;
                        document.Document_Date = System.DateTime.Now;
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
                        // The number is one more than the highest sale document number for the
                        // year and branch, so 57 gives 58.
                        document.Document_Number = QuameTia.Str_Document.SelectStr_DocumentMaxNumber(YearID, (long)DocumentKind.Sale, BranchID, null) + 1;
                        QuameTia.Str_Document.InsertStr_Document(ref document);
                        _document = document.Document_ID;
                    }
                    
                    // The same load is done for a new line with ID 0; the result is then filled in
                    // and inserted.
                    QuameTia.DocumentDetails detail = QuameTia.DocumentDetails.SelectDocumentDetails(long.Parse(Detail_ID));
                    // Tax is parsed as an int, so a value such as '9.5' throws and the catch
                    // reports it.
                    detail.DocumentDtl_AddedTax = int.Parse(Detail_Tax);
                    // Count is parsed as a decimal and converted with Convert.ToInt32, which
                    // rounds halves to the nearest even integer: '2.5' becomes 2 and '3.5' becomes
                    // 4.
                    detail.DocumentDtl_Count = Convert.ToInt32(decimal.Parse(Detail_Count));
                    detail.DocumentDtl_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Detail_Description));
                    detail.DocumentDtl_Discount = decimal.Parse(Detail_Discount);
                    detail.DocumentDtl_Document_Ref = _document;
                    detail.DocumentDtl_Storage_Ref = storage.Storage_ID;
                    detail.DocumentDtl_Stuff_Ref = long.Parse(Detail_Stuff_Ref);
                    detail.DocumentDtl_UnitPrice = decimal.Parse(Detail_Price);
                    if (Detail_ID == "0")
                    {
                        // The year is passed along with the line on both insert and update.
                        QuameTia.DocumentDetails.InsertStr_DocumentDtl(ref detail, YearID);
                    }
                    else
                    {
                        QuameTia.DocumentDetails.UpdateStr_DocumentDtl(detail, YearID);
                    }
                }
                else
                {
                    long _order = long.Parse(Order_ID);
                    if (Order_ID == "0")
                    {
                        QuameTia.Str_Order order = new QuameTia.Str_Order();
                        order.Order_Branch_Ref = BranchID;
                        order.Order_Year_Ref = YearID;
                        order.Order_Customer_Ref = Registration.Registration_Student_Ref;
                        order.Order_User_Ref = UserID;
                        order.Order_Department_Ref = _class.Class_Department_Ref;
                        order.Order_Term_Ref = _class.Class_Term_Ref;
                        order.Order_Registration_Ref = Registration.Registration_ID;
                        order.Order_Archive = true;
                        order.Order_Cancel = false;
                        order.Order_Date = System.DateTime.Now;
                        order.Order_Description = "";
                        order.Order_Discount = 0;
                        order.Order_Fare = 0;
                        order.Order_Prepayment = 0;
                        order.Order_PercDiscount = 0;
                        // Order numbers follow the highest order number for the year and branch,
                        // with no kind filter.
                        order.Order_Number = QuameTia.Str_Order.SelectStr_OrderMaxNumber(YearID, BranchID) + 1;
                        QuameTia.Str_Order.InsertStr_Order(ref order);
                        _order = order.Order_ID;
                    }

                    // As with document lines, the loaded object is filled from the form for both
                    // new and existing order lines.
                    QuameTia.OrderDetails detail = QuameTia.OrderDetails.SelectOrderDetails(long.Parse(Detail_ID));
                    detail.OrderDtl_AddedTax = int.Parse(Detail_Tax);
                    detail.OrderDtl_Count = Convert.ToInt32(decimal.Parse(Detail_Count));
                    detail.OrderDtl_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Detail_Description));
                    detail.OrderDtl_Discount = decimal.Parse(Detail_Discount);
                    detail.OrderDtl_Order_Ref = _order;
                    detail.OrderDtl_Stuff_Ref = long.Parse(Detail_Stuff_Ref);
                    detail.OrderDtl_UnitPrice = decimal.Parse(Detail_Price);
                    if (Detail_ID == "0")
                    {
                        QuameTia.OrderDetails.InsertStr_OrderDtl(ref detail);
                    }
                    else
                    {
                        QuameTia.OrderDetails.UpdateStr_OrderDtl(detail);
                    }
                }
            } 
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Salary/Data/" + Registration_ID);
        }

        /// <summary>
        /// Removes one goods line, from a document when DeleteMode is 'Document' and from an order
        /// otherwise, after the same accounting check on the registration. Document lines are
        /// deleted only when the data layer allows it; order lines are deleted without that check.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult StuffDelete(long ID = 0, string DeleteMode = "Document", string Registration_ID = "0")
        {
            try
            {
                if (QuameTia.Acc_RegistrationRel.ExistsAcc_RegistrationRel(long.Parse(Registration_ID)))
                {
                    TempData["Error"] = "امکان ویرایش به دلیل صدور سند حسابداری وجود ندارد";
                    return Redirect("/Branch/Salary/Data/" + Registration_ID);
                }

                if (DeleteMode == "Document")
                {
                    if (QuameTia.Str_DocumentDtl.CanDeleteStr_DocumentDtl(ID))
                    {
                        QuameTia.Str_DocumentDtl.DeleteStr_DocumentDtl(ID, null);
                    }
                    else
                    {
                        TempData["Error"] = "امکان حذف وجود ندارد";
                    }
                }
                else
                {
                    QuameTia.Str_OrderDtl.DeleteStr_OrderDtl(ID);
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Salary/Data/" + Registration_ID);
        }

        /// <summary>
        /// Lists the Edu_HonestyDoc rows of a registration for its partial view; on failure the
        /// empty list is shown with the error.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Honesty(long ID = 0)
        {
            List<QuameTia.Edu_HonestyDoc> model = new List<QuameTia.Edu_HonestyDoc>();
            ViewBag.RegistrationID = ID;
            try
            {
                model = QuameTia.Edu_HonestyDoc.SelectAllEdu_HonestyDoc(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/Branch/Salary/Honesty.cshtml", model);
        }

        /// <summary>
        /// Builds an Edu_HonestyDoc entirely from the form, then inserts it when HonestyDoc_ID is
        /// '0' and updates it otherwise. An update therefore overwrites every field set here with
        /// the submitted values. The action returns to the Honesty view of the given registration.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult HonestyRegister(string HonestyDoc_ID = "0",
                                              string HonestyDoc_Registration_Ref = "0",
                                              string HonestyDoc_Type = "0",
                                              string HonestyDoc_Price = "0",
                                              string HonestyDoc_Date = "",
                                              string HonestyDoc_Bank = "",
                                              string HonestyDoc_Branch = "",
                                              string HonestyDoc_ChequeDate = "",
                                              string HonestyDoc_DocNumber = "",
                                              string HonestyDoc_Description = "")
        {
            try
            {
                QuameTia.Edu_HonestyDoc honestyDoc = new QuameTia.Edu_HonestyDoc();
                honestyDoc.HonestyDoc_ID = long.Parse(HonestyDoc_ID);
                honestyDoc.HonestyDoc_Registration_Ref = long.Parse(HonestyDoc_Registration_Ref);
                // byte.Parse throws for a type outside 0 to 255, and the catch reports it.
                honestyDoc.HonestyDoc_Type = byte.Parse(HonestyDoc_Type);
                honestyDoc.HonestyDoc_Price = decimal.Parse(HonestyDoc_Price);
                honestyDoc.HonestyDoc_Date = GlobalFunctions.ConvertPersianDate(HonestyDoc_Date);
                honestyDoc.HonestyDoc_Bank = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(HonestyDoc_Bank));
                honestyDoc.HonestyDoc_Branch = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(HonestyDoc_Branch));
                // An empty cheque date is stored as null; any other value goes through the Persian
                // date conversion.
                if (string.IsNullOrEmpty(HonestyDoc_ChequeDate))
                {
                    honestyDoc.HonestyDoc_ChequeDate = null;
                }
                else
                {
                    honestyDoc.HonestyDoc_ChequeDate = GlobalFunctions.ConvertPersianDate(HonestyDoc_ChequeDate);
                }
                honestyDoc.HonestyDoc_DocNumber = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(HonestyDoc_DocNumber));
                honestyDoc.HonestyDoc_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(HonestyDoc_Description));
                if (HonestyDoc_ID == "0")
                {
                    QuameTia.Edu_HonestyDoc.InsertEdu_HonestyDoc(ref honestyDoc);
                }
                else
                {
                    QuameTia.Edu_HonestyDoc.UpdateEdu_HonestyDoc(honestyDoc);
                }
                TempData["Message"] = "سند ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Salary/Honesty/" + HonestyDoc_Registration_Ref);
        }

        /// <summary>
        /// Sets or clears only the return date of an existing row. The row is loaded first, so its
        /// other fields keep their stored values, and an empty date stores null.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult HonestyReturn(string HonestyDoc_ID = "0",
                                            string HonestyDoc_ReturnDate = "",
                                            string returnUrl = "")
        {
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = "/Branch/Salary";
            try
            {
                QuameTia.Edu_HonestyDoc honestyDoc = QuameTia.Edu_HonestyDoc.SelectEdu_HonestyDoc(long.Parse(HonestyDoc_ID));
                if (string.IsNullOrEmpty(HonestyDoc_ReturnDate))
                {
                    honestyDoc.HonestyDoc_ReturnDate = null;
                }
                else
                {
                    honestyDoc.HonestyDoc_ReturnDate = GlobalFunctions.ConvertPersianDate(HonestyDoc_ReturnDate);
                }
                QuameTia.Edu_HonestyDoc.UpdateEdu_HonestyDoc(honestyDoc);
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Deletes the row by ID with no accounting check, then returns to the checked returnUrl.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult HonestyDelete(long ID = 0,
                                         string returnUrl = "")
        {
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = "/Branch/Salary";
            try
            {
                QuameTia.Edu_HonestyDoc.DeleteEdu_HonestyDoc(ID);
                TempData["Message"] = "سند حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
    }
}
