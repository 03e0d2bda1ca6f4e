/*
 * Posts accounting documents for course registrations and lists registrations in a filterable,
 * paged report for users in the Company role. Register reads the company, user and year ids from
 * the decrypted "Solmedex" cookie and resolves four chart positions: register, payment, discount
 * and cancel. It then creates a new temporary document or reuses an existing one by number. For
 * each comma-separated registration id it writes pairs of detail rows whose amounts cancel out,
 * and records them through Acc_RegistrationRel. Per-registration results build up in TempData
 * under Error, Warning and Message, and the user is always redirected to /Company/Result. Data
 * turns "0" or empty filter strings into nulls, clamps the page index to the computed page count
 * and renders a partial view.
 */
using Solmedex.Models;
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    /// <summary>
    /// MVC controller with no fields. Each action reads what it needs from the request cookie, so
    /// no state is kept between calls; every action requires the Company role.
    /// </summary>
    public class CompanyAccountingRegistrationController: Controller
    {
        #region درآمد

        #region ثبت نام
        /// <summary>
        /// Returns the registration accounting page by its full view path. All data for that page
        /// is loaded separately through Data.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            return View("~/Views/CompanyAccounting/Registration/Index.cshtml");
        }

        /// <summary>
        /// Posts accounting rows for one or more registrations and redirects to /Company/Result
        /// with TempData messages. Registration_ID is a comma-separated list of ids. RegisterType
        /// "New" creates documents; any other value adds rows to the existing document with number
        /// Document_Number. With "New", NewDocType "Group" puts every registration in one document,
        /// and any other value creates one document per registration. CourseInDesc "on" copies the
        /// course name into each row description. Any exception is caught and its message becomes
        /// the only Error.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string Registration_ID="0", string RegisterType = "New", string NewDocType = "Group", string Document_Date = "", string Document_Des = "", string Document_Number = "0", string CourseInDesc = "")
        {
            try
            {
                // These ids default to 0 when the cookie or a key is missing, so every later
                // lookup then runs with company, user or year 0.
                long Company_ID=0;
                long User_ID = 0;
                long Year_ID = 0;
                #region info
                if (Request.Cookies["Solmedex"] != null)
                {
                    // The cookie values are read only after CookieSecurityProvider.Decrypt. A
                    // value that is present but not numeric makes long.Parse throw, which the
                    // outer catch turns into an error message.
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                    {
                        Company_ID = long.Parse(Cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(Cookie["UserID"]))
                    {
                        User_ID = long.Parse(Cookie["UserID"]);
                    }
                    if (!string.IsNullOrEmpty(Cookie["YearID"]))
                    {
                        Year_ID = long.Parse(Cookie["YearID"]);
                    }
                }
                #endregion
                // The fiscal year is used twice: for the date range check on new documents and for
                // the Year_No copied onto every inserted document.
                var Year= Pub_Year.SelectPub_Year(Year_ID);

                // An empty id list skips all work, so the TempData keys are never reset, and the
                // method only redirects.
                if (!string.IsNullOrEmpty(Registration_ID))
                {
                    #region چارت حسابداری
                    // Each of the four chart positions is loaded once before the loop by its fixed
                    // type key. Its Coll, Moin and Joz1–Joz5 levels are then resolved to a Coding
                    // for the current year and company. These are the defaults for every
                    // registration; when a position is marked IsTafsily, its Coding is looked up
                    // again per student inside the loop.
                    QuameTia.ChargePlaces ChargePlaces_Register = QuameTia.ChargePlaces.SelectChargePlaces(Company_ID, null, "ACCTYPE_REGISTER");
                    QuameTia.Coding Coding_Register = QuameTia.Coding.SelectCoding(ChargePlaces_Register.ChargePlace_Coll, ChargePlaces_Register.ChargePlace_Moin,
                        ChargePlaces_Register.ChargePlace_Joz1, ChargePlaces_Register.ChargePlace_Joz2,
                        ChargePlaces_Register.ChargePlace_Joz3, ChargePlaces_Register.ChargePlace_Joz4,
                        ChargePlaces_Register.ChargePlace_Joz5, Year_ID, Company_ID);

                    // The payment position; its Coding takes the positive tuition row and the
                    // negative side of the discount and cancel pairs.
                    QuameTia.ChargePlaces ChargePlaces = QuameTia.ChargePlaces.SelectChargePlaces(Company_ID, null, "ACCTYPE_PAYMENT");
                    QuameTia.Coding Coding = QuameTia.Coding.SelectCoding(ChargePlaces.ChargePlace_Coll, ChargePlaces.ChargePlace_Moin,
                        ChargePlaces.ChargePlace_Joz1, ChargePlaces.ChargePlace_Joz2,
                        ChargePlaces.ChargePlace_Joz3, ChargePlaces.ChargePlace_Joz4,
                        ChargePlaces.ChargePlace_Joz5, Year_ID, Company_ID);


                    // The discount position; it is used only for registrations whose price has a
                    // nonzero Registration_Discount.
                    QuameTia.ChargePlaces ChargePlaces_Discount = QuameTia.ChargePlaces.SelectChargePlaces(Company_ID, null, "ACCTYPE_REGDISCOUNT");
                    QuameTia.Coding Coding_Discount = QuameTia.Coding.SelectCoding(ChargePlaces_Discount.ChargePlace_Coll, ChargePlaces_Discount.ChargePlace_Moin,
                        ChargePlaces_Discount.ChargePlace_Joz1, ChargePlaces_Discount.ChargePlace_Joz2,
                        ChargePlaces_Discount.ChargePlace_Joz3, ChargePlaces_Discount.ChargePlace_Joz4,
                        ChargePlaces_Discount.ChargePlace_Joz5, Year_ID, Company_ID);

                    // The cancel position; it is used only for registrations flagged
                    // Registration_Canceled.
                    QuameTia.ChargePlaces ChargePlaces_CancelRegister = QuameTia.ChargePlaces.SelectChargePlaces(Company_ID, null, "ACCTYPE_CANCELREGISTER");
                    QuameTia.Coding Coding_CancelRegister = QuameTia.Coding.SelectCoding(ChargePlaces_CancelRegister.ChargePlace_Coll, ChargePlaces_CancelRegister.ChargePlace_Moin,
                        ChargePlaces_CancelRegister.ChargePlace_Joz1, ChargePlaces_CancelRegister.ChargePlace_Joz2,
                        ChargePlaces_CancelRegister.ChargePlace_Joz3, ChargePlaces_CancelRegister.ChargePlace_Joz4,
                        ChargePlaces_CancelRegister.ChargePlace_Joz5, Year_ID, Company_ID);
                    #endregion
                    // One document object is shared by every registration in the loop. In group
                    // mode, and when an existing number is given, all rows point to the same
                    // Document_ID. In per-registration mode it is filled again and inserted once
                    // for each registration.
                    QuameTia.Acc_Document Document = new QuameTia.Acc_Document();
                    DateTime DocDate = DateTime.Now;
                    // An empty date falls back to SelectAcc_DocumentMaxDate for the year and
                    // company. Otherwise the text is parsed as a Persian date, and a bad string
                    // throws into the outer catch.
                    if(Document_Date == "")
                        DocDate = QuameTia.Acc_Document.SelectAcc_DocumentMaxDate(Year_ID, Company_ID);
                    else
                        DocDate = QuameTia.GlobalFunctions.ConvertPersianDate(Document_Date);

                    if (RegisterType == "New")
                    {
                        // Only new documents are checked against the fiscal year bounds, and the
                        // bounds are inclusive. For example, with a year running from the first to
                        // the last day of a Persian year, a date one day past Year_EndDate is
                        // rejected before anything is written.
                        if(Year.Year_BeginDate > DocDate || Year.Year_EndDate < DocDate)
                        {
                            TempData["Error"] = "تاریخ در بازه تعریف شده سال مالی قرار ندارد";
                            return Redirect("/Company/Result");
                        }
                        // Group mode inserts the single document once, before any registration is
                        // examined. Per-registration mode inserts its documents later, inside the
                        // loop, only after all needed codings for that registration are found.
                        if (NewDocType == "Group")
                        {
                            #region سند
                            // Persian or Arabic digits in the description are converted to English
                            // digits first, and Arabic letters are then mapped to Persian ones.
                            Document.Document_Des = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Document_Des));
                            Document.Document_Type = (int)Acc_Document.TypeEnum.Temporary;
                            Document.Document_Date = DocDate;
                            Document.Document_Company_Ref = Company_ID;
                            Document.Document_Branch_Ref = null;
                            Document.Document_User_Ref = User_ID;
                            Document.Document_Year_Ref = Year_ID;
                            // Year_No is cast to long for the document field.
                            Document.Document_Year_No = (long)Year.Year_No; ;
                            Document.Document_Archive = false;
                            Document.Document_Cancel = false;
                            Document.Document_Control = false;
                            // The document is passed by ref, and its Document_ID is read
                            // afterwards as the parent id of every detail row.
                            QuameTia.Acc_Document.InsertAcc_Document(ref Document);
                            #endregion
                        }
                    }
                    else
                    {
                        // Existing-document mode looks the number up within the current year and
                        // company. int.Parse throws for a non-numeric number, which the outer
                        // catch reports.
                        Document = QuameTia.Acc_Document.SelectAcc_DocumentByNumber(Year_ID, int.Parse(Document_Number), Company_ID);
                        // A Document_ID of 0 is taken as "not found", and the request stops before
                        // any rows are written.
                        if (Document.Document_ID == 0)
                        {
                            TempData["Error"] = "سند شماره " + Document_Number + " توسط سند سیستمی یافت نشد";
                            return Redirect("/Company/Result");
                        }
                        else
                        {
                            // Only an existing document with an empty description is accepted for
                            // extra rows. Any description at all makes the request stop with an
                            // error.
                            if (Document.Document_Des != "")
                            {
                                TempData["Error"] = "سند شماره " + Document_Number + " وجود دارد که توسط سند سیستمی قابل ویرایش نیست";
                                return Redirect("/Company/Result");
                            }
                        }
                    }
                    // The three message keys start as empty strings so the += appends in the loop
                    // always have a string to extend. They are set back to null at the end if
                    // nothing was added.
                    TempData["Error"] = "";
                    TempData["Message"] = "";
                    TempData["Warning"] = "";
                    // Each id is handled on its own. A `continue` skips only that registration,
                    // while an exception (for example from long.Parse on a blank id such as
                    // "5,,7") ends the whole loop. Rows already posted for earlier ids are kept.
                    foreach (var item in Registration_ID.Split(','))
                    {
                        #region ثبت نام

                        QuameTia.Registration Registration = QuameTia.Registration.SelectRegistration(long.Parse(item));
                        #region تنظیمات ثبت نام
                        // The price record supplies every amount posted below: salary, stuff, tax,
                        // force tax, discount and cancel wage.
                        QuameTia.RegistrationPrices RegistrationPrice = QuameTia.RegistrationPrices.SelectRegistrationPrices(Registration.Registration_ID);
                        #endregion
                        #region آیا سند ثبت شده است؟
                        // A registration that already has an Acc_RegistrationRel is not posted
                        // again. It adds a warning line and the loop moves on, so sending the same
                        // ids twice does not duplicate rows.
                        if (QuameTia.Acc_RegistrationRel.ExistsAcc_RegistrationRel(Registration.Registration_ID))
                        {
                            TempData["Warning"] += Registration.Student_FName + " " + Registration.Student_LName+" کلاس کد "+ Registration.Registration_Class_Ref + ": سند ثبت شده است\n";
                            continue;
                        }
                        #endregion
                        else
                        {
                            #region سند

                            // One relation object is reused for every pair written for this
                            // registration. Its two refs are overwritten and it is inserted again
                            // after each pair.
                            QuameTia.Acc_RegistrationRel Acc_RegistrationRel = new QuameTia.Acc_RegistrationRel();
                            Acc_RegistrationRel.RegistrationRel_Registration_Ref = Registration.Registration_ID;

                            #region چارت حسابداری
                            // For an IsTafsily position, the student's own code is placed into the
                            // first empty level of the chart path. The Coding is then looked up
                            // again, so the rows post to a per-student account.
                            if(ChargePlaces_Register.ChargePlace_IsTafsily)
                            {
                                long Coll = ChargePlaces_Register.ChargePlace_Coll;
                                long Moin = ChargePlaces_Register.ChargePlace_Moin;
                                long Joz1 = ChargePlaces_Register.ChargePlace_Joz1;
                                long Joz2 = ChargePlaces_Register.ChargePlace_Joz2;
                                long Joz3 = ChargePlaces_Register.ChargePlace_Joz3;
                                long Joz4 = ChargePlaces_Register.ChargePlace_Joz4;
                                long Joz5 = ChargePlaces_Register.ChargePlace_Joz5;

                                // The student's customer rows are looked up for the class branch.
                                // Only the first one is used.
                                var BankAccounts = QuameTia.BranchCustomer.SelectBranchCustomer(Registration.Registration_Student_Ref, Registration.Class_Branch_Ref);

                                // First() throws when the student has no customer row for that
                                // branch, and the outer catch then ends the whole request with
                                // that message.
                                long Tafsily = BankAccounts.First().CustomerBranchRel_AccCode;
                                // A customer code of 0 means the student has no code, so this
                                // registration is skipped with an error line.
                                if (Tafsily == 0)
                                {
                                    TempData["Error"] += Registration.Student_FName + " " + Registration.Student_LName + " کلاس کد " + Registration.Registration_Class_Ref + ": کد تفصیلی نفر یافت نشد.\n";
                                    continue;
                                }
                                else
                                {
                                    // The first level that is still 0, from Moin through Joz5,
                                    // receives the student code. For example, Coll=1, Moin=12,
                                    // Joz1=0 becomes Coll=1, Moin=12, Joz1=<student code>. If
                                    // every level is already nonzero, the lookup uses the original
                                    // path unchanged.
                                    if (Moin == 0)
                                        Moin = Tafsily;
                                    else if (Joz1 == 0)
                                        Joz1 = Tafsily;
                                    else if (Joz2 == 0)
                                        Joz2 = Tafsily;
                                    else if (Joz3 == 0)
                                        Joz3 = Tafsily;
                                    else if (Joz4 == 0)
                                        Joz4 = Tafsily;
                                    else if (Joz5 == 0)
                                        Joz5 = Tafsily;

                                    // This overwrites Coding_Register for every later registration
                                    // as well. With IsTafsily set, each iteration replaces it
                                    // before use.
                                    Coding_Register = QuameTia.Coding.SelectCoding(Coll, Moin, Joz1, Joz2, Joz3, Joz4, Joz5, Year_ID, Company_ID);
                                }
                            }
                            #endregion
                            // A missing register Coding does not `continue`, but the else branch
                            // holds all posting, so nothing is written for this registration and
                            // only the error line is added.
                            if(Coding_Register.Coding_ID == 0)
                            {
                                TempData["Error"] += Registration.Student_FName + " " + Registration.Student_LName + " کلاس کد " + Registration.Registration_Class_Ref + ": سرفصل ثبت نام دروس یافت نشد.\n";
                            }
                            else
                            {
                                // The same per-student resolution is applied to the payment
                                // position. Its Coding is used for the positive tuition row and
                                // the negative side of the discount and cancel pairs.
                                if (ChargePlaces.ChargePlace_IsTafsily)
                                {
                                    long Coll = ChargePlaces.ChargePlace_Coll;
                                    long Moin = ChargePlaces.ChargePlace_Moin;
                                    long Joz1 = ChargePlaces.ChargePlace_Joz1;
                                    long Joz2 = ChargePlaces.ChargePlace_Joz2;
                                    long Joz3 = ChargePlaces.ChargePlace_Joz3;
                                    long Joz4 = ChargePlaces.ChargePlace_Joz4;
                                    long Joz5 = ChargePlaces.ChargePlace_Joz5;

                                    var BankAccounts = QuameTia.BranchCustomer.SelectBranchCustomer(Registration.Registration_Student_Ref, Registration.Class_Branch_Ref);

                                    long Tafsily = BankAccounts.First().CustomerBranchRel_AccCode;
                                    if (Tafsily == 0)
                                    {
                                        TempData["Error"] += Registration.Student_FName + " " + Registration.Student_LName + " کلاس کد " + Registration.Registration_Class_Ref + ": کد تفصیلی نفر یافت نشد.\n";
                                        continue;
                                    }
                                    else
                                    {
                                        if (Moin == 0)
                                            Moin = Tafsily;
                                        else if (Joz1 == 0)
                                            Joz1 = Tafsily;
                                        else if (Joz2 == 0)
                                            Joz2 = Tafsily;
                                        else if (Joz3 == 0)
                                            Joz3 = Tafsily;
                                        else if (Joz4 == 0)
                                            Joz4 = Tafsily;
                                        else if (Joz5 == 0)
                                            Joz5 = Tafsily;

                                        Coding = QuameTia.Coding.SelectCoding(Coll, Moin, Joz1, Joz2, Joz3, Joz4, Joz5, Year_ID, Company_ID);
                                    }
                                }
                                // Without a payment Coding nothing is posted for this
                                // registration. The error names the student and class.
                                if (Coding.Coding_ID == 0)
                                {
                                    TempData["Error"] += Registration.Student_FName + " " + Registration.Student_LName + " کلاس کد " + Registration.Registration_Class_Ref + ": سرفصل شهریه یافت نشد.\n";
                                }
                                else
                                {
                                    // The discount Coding is needed only when there is a discount
                                    // to post. A missing one skips the whole registration, even
                                    // though the tuition rows would otherwise be valid.
                                    if (RegistrationPrice.Registration_Discount != 0)
                                    {
                                        if (ChargePlaces_Discount.ChargePlace_IsTafsily)
                                        {
                                            long Coll = ChargePlaces_Discount.ChargePlace_Coll;
                                            long Moin = ChargePlaces_Discount.ChargePlace_Moin;
                                            long Joz1 = ChargePlaces_Discount.ChargePlace_Joz1;
                                            long Joz2 = ChargePlaces_Discount.ChargePlace_Joz2;
                                            long Joz3 = ChargePlaces_Discount.ChargePlace_Joz3;
                                            long Joz4 = ChargePlaces_Discount.ChargePlace_Joz4;
                                            long Joz5 = ChargePlaces_Discount.ChargePlace_Joz5;

                                            var BankAccounts = QuameTia.BranchCustomer.SelectBranchCustomer(Registration.Registration_Student_Ref, Registration.Class_Branch_Ref);

                                            long Tafsily = BankAccounts.First().CustomerBranchRel_AccCode;
                                            if (Tafsily == 0)
                                            {
                                                TempData["Error"] += Registration.Student_FName + " " + Registration.Student_LName + " کلاس کد " + Registration.Registration_Class_Ref + ": کد تفصیلی نفر یافت نشد.\n";
                                                continue;
                                            }
                                            else
                                            {
                                                if (Moin == 0)
                                                    Moin = Tafsily;
                                                else if (Joz1 == 0)
                                                    Joz1 = Tafsily;
                                                else if (Joz2 == 0)
                                                    Joz2 = Tafsily;
                                                else if (Joz3 == 0)
                                                    Joz3 = Tafsily;
                                                else if (Joz4 == 0)
                                                    Joz4 = Tafsily;
                                                else if (Joz5 == 0)
                                                    Joz5 = Tafsily;

                                                Coding_Discount = QuameTia.Coding.SelectCoding(Coll, Moin, Joz1, Joz2, Joz3, Joz4, Joz5, Year_ID, Company_ID);
                                            }
                                        }
                                        if (Coding_Discount.Coding_ID == 0)
                                        {
                                            TempData["Error"] += Registration.Student_FName + " " + Registration.Student_LName + " کلاس کد " + Registration.Registration_Class_Ref + ": سرفصل تخفيفات ثبت نام یافت نشد.\n";
                                            continue;
                                        }
                                    }
                                    // For a canceled registration the cancel Coding must resolve.
                                    // Otherwise the registration is skipped before any row or
                                    // document is written.
                                    if (Registration.Registration_Canceled)
                                    {
                                        if (ChargePlaces_CancelRegister.ChargePlace_IsTafsily)
                                        {
                                            long Coll = ChargePlaces_CancelRegister.ChargePlace_Coll;
                                            long Moin = ChargePlaces_CancelRegister.ChargePlace_Moin;
                                            long Joz1 = ChargePlaces_CancelRegister.ChargePlace_Joz1;
                                            long Joz2 = ChargePlaces_CancelRegister.ChargePlace_Joz2;
                                            long Joz3 = ChargePlaces_CancelRegister.ChargePlace_Joz3;
                                            long Joz4 = ChargePlaces_CancelRegister.ChargePlace_Joz4;
                                            long Joz5 = ChargePlaces_CancelRegister.ChargePlace_Joz5;

                                            var BankAccounts = QuameTia.BranchCustomer.SelectBranchCustomer(Registration.Registration_Student_Ref, Registration.Class_Branch_Ref);

                                            long Tafsily = BankAccounts.First().CustomerBranchRel_AccCode;
                                            if (Tafsily == 0)
                                            {
                                                TempData["Error"] += Registration.Student_FName + " " + Registration.Student_LName + " کلاس کد " + Registration.Registration_Class_Ref + ": کد تفصیلی نفر یافت نشد.\n";
                                                continue;
                                            }
                                            else
                                            {
                                                if (Moin == 0)
                                                    Moin = Tafsily;
                                                else if (Joz1 == 0)
                                                    Joz1 = Tafsily;
                                                else if (Joz2 == 0)
                                                    Joz2 = Tafsily;
                                                else if (Joz3 == 0)
                                                    Joz3 = Tafsily;
                                                else if (Joz4 == 0)
                                                    Joz4 = Tafsily;
                                                else if (Joz5 == 0)
                                                    Joz5 = Tafsily;

                                                Coding_CancelRegister = QuameTia.Coding.SelectCoding(Coll, Moin, Joz1, Joz2, Joz3, Joz4, Joz5, Year_ID, Company_ID);
                                            }
                                        }
                                        if (Coding_CancelRegister.Coding_ID == 0)
                                        {
                                            TempData["Error"] += Registration.Student_FName + " " + Registration.Student_LName + " کلاس کد " + Registration.Registration_Class_Ref + ": سرفصل انصراف از ثبت نام یافت نشد.\n";
                                            continue;
                                        }
                                    }
                                    // In per-registration mode the document is inserted here,
                                    // after every needed Coding has been checked. This way a
                                    // skipped registration never creates an empty document. Each
                                    // insert fills the same object again, so the Document_ID below
                                    // is the one just created.
                                    if(RegisterType == "New")
                                    {
                                        if (NewDocType != "Group")
                                        {
                                            #region سند
                                            Document.Document_Des = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Document_Des));
                                            Document.Document_Type = (int)Acc_Document.TypeEnum.Temporary;
                                            Document.Document_Date = DocDate;
                                            Document.Document_Company_Ref = Company_ID;
                                            Document.Document_Branch_Ref = null;
                                            Document.Document_User_Ref = User_ID;
                                            Document.Document_Year_Ref = Year_ID;
                                            Document.Document_Year_No = (long)Year.Year_No; ;
                                            Document.Document_Archive = false;
                                            Document.Document_Cancel = false;
                                            Document.Document_Control = false;
                                            QuameTia.Acc_Document.InsertAcc_Document(ref Document);
                                            #endregion
                                        }
                                    }
                                    // The posted total is salary + stuff + tax + force tax; the
                                    // discount is not subtracted here. For example, 1000 + 200 +
                                    // 90 + 10 gives First = 1300, which is posted as +1300 on
                                    // payment and -1300 on register.
                                    decimal First = RegistrationPrice.Registration_Salary + RegistrationPrice.Registration_Stuff + RegistrationPrice.Tax + RegistrationPrice.ForceTax;

                                    #region جزئیات
                                    // The positive tuition row goes to the payment Coding, with
                                    // the class ref kept for class-level reporting.
                                    QuameTia.Acc_DocumentDtl DocumentDtl = new QuameTia.Acc_DocumentDtl();
                                    DocumentDtl.DocumentDtl_Document_Ref = Document.Document_ID;
                                    DocumentDtl.DocumentDtl_Coding_Ref = Coding.Coding_ID;
                                    // A Tafsily_ID of 0 is stored as null rather than as a zero
                                    // reference. The same rule is applied to every row below.
                                    if (Coding.Tafsily_ID == 0)
                                        DocumentDtl.DocumentDtl_Tafsily_Ref = null;
                                    else
                                        DocumentDtl.DocumentDtl_Tafsily_Ref = Coding.Tafsily_ID;
                                    // "on" is the value a checked HTML checkbox posts, so the
                                    // course name appears only when the box was ticked.
                                    DocumentDtl.DocumentDtl_Des = (CourseInDesc == "on" ? Registration.Course_Name : "");
                                    DocumentDtl.DocumentDtl_Price = First;
                                    DocumentDtl.DocumentDtl_Class_Ref = Registration.Registration_Class_Ref;

                                    QuameTia.Acc_DocumentDtl.InsertAcc_DocumentDtl(ref DocumentDtl);
                                    #endregion
                                    // The id of the positive row goes into Bed_Ref, read from the
                                    // object after the by-ref insert.
                                    Acc_RegistrationRel.RegistrationRel_Bed_Ref = DocumentDtl.DocumentDtl_ID;

                                    #region جزئیات
                                    DocumentDtl = new QuameTia.Acc_DocumentDtl();
                                    DocumentDtl.DocumentDtl_Document_Ref = Document.Document_ID;
                                    DocumentDtl.DocumentDtl_Coding_Ref = Coding_Register.Coding_ID;
                                    if (Coding_Register.Tafsily_ID == 0)
                                        DocumentDtl.DocumentDtl_Tafsily_Ref = null;
                                    else
                                        DocumentDtl.DocumentDtl_Tafsily_Ref = Coding_Register.Tafsily_ID;
                                    DocumentDtl.DocumentDtl_Des = (CourseInDesc == "on" ? Registration.Course_Name : "");
                                    // The matching negative row makes the pair sum to zero. With
                                    // First = 1300 this row is -1300.
                                    DocumentDtl.DocumentDtl_Price = First * -1;
                                    DocumentDtl.DocumentDtl_Class_Ref = Registration.Registration_Class_Ref;

                                    QuameTia.Acc_DocumentDtl.InsertAcc_DocumentDtl(ref DocumentDtl);
                                    #endregion
                                    // Bes_Ref takes the negative row id, and the relation is then
                                    // inserted. Its presence is what the ExistsAcc_RegistrationRel
                                    // check above looks for on later calls.
                                    Acc_RegistrationRel.RegistrationRel_Bes_Ref = DocumentDtl.DocumentDtl_ID;
                                    QuameTia.Acc_RegistrationRel.InsertAcc_RegistrationRel(ref  Acc_RegistrationRel);

                                    #region تخفیف

                                    // The discount pair is the mirror of the tuition pair. The
                                    // discount account gets +Registration_Discount and payment
                                    // gets the negative, so a discount of 300 gives +300 and -300.
                                    if (RegistrationPrice.Registration_Discount != 0)
                                    {
                                        #region جزئیات
                                        DocumentDtl = new QuameTia.Acc_DocumentDtl();
                                        DocumentDtl.DocumentDtl_Document_Ref = Document.Document_ID;
                                        DocumentDtl.DocumentDtl_Coding_Ref = Coding_Discount.Coding_ID;
                                        if (Coding_Discount.Tafsily_ID == 0)
                                            DocumentDtl.DocumentDtl_Tafsily_Ref = null;
                                        else
                                            DocumentDtl.DocumentDtl_Tafsily_Ref = Coding_Discount.Tafsily_ID;
                                        DocumentDtl.DocumentDtl_Des = (CourseInDesc == "on" ? Registration.Course_Name : "");
                                        DocumentDtl.DocumentDtl_Price = RegistrationPrice.Registration_Discount;
                                        DocumentDtl.DocumentDtl_Class_Ref = Registration.Registration_Class_Ref;

                                        QuameTia.Acc_DocumentDtl.InsertAcc_DocumentDtl(ref DocumentDtl);
                                        #endregion
                                        // The same relation object now receives the discount row
                                        // ids and is inserted again, recording a second link for
                                        // this registration.
                                        Acc_RegistrationRel.RegistrationRel_Bed_Ref = DocumentDtl.DocumentDtl_ID;

                                        #region جزئیات
                                        DocumentDtl = new QuameTia.Acc_DocumentDtl();
                                        DocumentDtl.DocumentDtl_Document_Ref = Document.Document_ID;
                                        DocumentDtl.DocumentDtl_Coding_Ref = Coding.Coding_ID;
                                        if (Coding.Tafsily_ID == 0)
                                            DocumentDtl.DocumentDtl_Tafsily_Ref = null;
                                        else
                                            DocumentDtl.DocumentDtl_Tafsily_Ref = Coding.Tafsily_ID;
                                        DocumentDtl.DocumentDtl_Des = (CourseInDesc == "on" ? Registration.Course_Name : "");
                                        DocumentDtl.DocumentDtl_Price = RegistrationPrice.Registration_Discount*-1;
                                        DocumentDtl.DocumentDtl_Class_Ref = Registration.Registration_Class_Ref;

                                        QuameTia.Acc_DocumentDtl.InsertAcc_DocumentDtl(ref DocumentDtl);
                                        #endregion
                                        Acc_RegistrationRel.RegistrationRel_Bes_Ref = DocumentDtl.DocumentDtl_ID;
                                        QuameTia.Acc_RegistrationRel.InsertAcc_RegistrationRel(ref  Acc_RegistrationRel);
                                    }
                                    #endregion

                                    #region انصراف
                                    // A canceled registration gets two more pairs. First, the full
                                    // First amount goes to the cancel account and its negative to
                                    // payment. Then the CancelWage goes to payment and its
                                    // negative to register.
                                    if (Registration.Registration_Canceled)
                                    {
                                        #region پرداخت-انصراف از ثبت نام
                                        #region جزئیات
                                        DocumentDtl = new QuameTia.Acc_DocumentDtl();
                                        DocumentDtl.DocumentDtl_Document_Ref = Document.Document_ID;
                                        DocumentDtl.DocumentDtl_Coding_Ref = Coding_CancelRegister.Coding_ID;
                                        if (Coding_CancelRegister.Tafsily_ID == 0)
                                            DocumentDtl.DocumentDtl_Tafsily_Ref = null;
                                        else
                                            DocumentDtl.DocumentDtl_Tafsily_Ref = Coding_CancelRegister.Tafsily_ID;
                                        DocumentDtl.DocumentDtl_Des = (CourseInDesc == "on" ? Registration.Course_Name : "");
                                        // The cancel row repeats the full tuition total, so with
                                        // First = 1300 the cancel account gets +1300 and payment
                                        // -1300.
                                        DocumentDtl.DocumentDtl_Price = First;
                                        DocumentDtl.DocumentDtl_Class_Ref = Registration.Registration_Class_Ref;

                                        QuameTia.Acc_DocumentDtl.InsertAcc_DocumentDtl(ref DocumentDtl);
                                        #endregion
                                        Acc_RegistrationRel.RegistrationRel_Bed_Ref = DocumentDtl.DocumentDtl_ID;
                                        #region جزئیات
                                        DocumentDtl = new QuameTia.Acc_DocumentDtl();
                                        DocumentDtl.DocumentDtl_Document_Ref = Document.Document_ID;
                                        DocumentDtl.DocumentDtl_Coding_Ref = Coding.Coding_ID;
                                        if (Coding.Tafsily_ID == 0)
                                            DocumentDtl.DocumentDtl_Tafsily_Ref = null;
                                        else
                                            DocumentDtl.DocumentDtl_Tafsily_Ref = Coding.Tafsily_ID;
                                        DocumentDtl.DocumentDtl_Des = (CourseInDesc == "on" ? Registration.Course_Name : "");
                                        DocumentDtl.DocumentDtl_Price = First*-1;
                                        DocumentDtl.DocumentDtl_Class_Ref = Registration.Registration_Class_Ref;

                                        QuameTia.Acc_DocumentDtl.InsertAcc_DocumentDtl(ref DocumentDtl);
                                        #endregion
                                        Acc_RegistrationRel.RegistrationRel_Bes_Ref = DocumentDtl.DocumentDtl_ID;
                                        // A third relation insert links this registration to the
                                        // cancel pair.
                                        QuameTia.Acc_RegistrationRel.InsertAcc_RegistrationRel(ref  Acc_RegistrationRel);
                                        #endregion

                                        #region دریافت-جریمه دریافت
                                        #region جزئیات
                                        DocumentDtl = new QuameTia.Acc_DocumentDtl();
                                        DocumentDtl.DocumentDtl_Document_Ref = Document.Document_ID;
                                        DocumentDtl.DocumentDtl_Coding_Ref = Coding.Coding_ID;
                                        if (Coding.Tafsily_ID == 0)
                                            DocumentDtl.DocumentDtl_Tafsily_Ref = null;
                                        else
                                            DocumentDtl.DocumentDtl_Tafsily_Ref = Coding.Tafsily_ID;
                                        DocumentDtl.DocumentDtl_Des = (CourseInDesc == "on" ? Registration.Course_Name : "");
                                        // The cancel wage is charged back to payment as a positive
                                        // amount. For example, a CancelWage of 150 gives +150 here
                                        // and -150 on register.
                                        DocumentDtl.DocumentDtl_Price = RegistrationPrice.CancelWage;
                                        DocumentDtl.DocumentDtl_Class_Ref = Registration.Registration_Class_Ref;

                                        QuameTia.Acc_DocumentDtl.InsertAcc_DocumentDtl(ref DocumentDtl);
                                        #endregion
                                        Acc_RegistrationRel.RegistrationRel_Bed_Ref = DocumentDtl.DocumentDtl_ID;
                                        #region جزئیات
                                        DocumentDtl = new QuameTia.Acc_DocumentDtl();
                                        DocumentDtl.DocumentDtl_Document_Ref = Document.Document_ID;
                                        DocumentDtl.DocumentDtl_Coding_Ref = Coding_Register.Coding_ID;
                                        if (Coding_Register.Tafsily_ID == 0)
                                            DocumentDtl.DocumentDtl_Tafsily_Ref = null;
                                        else
                                            DocumentDtl.DocumentDtl_Tafsily_Ref = Coding_Register.Tafsily_ID;
                                        DocumentDtl.DocumentDtl_Des = (CourseInDesc == "on" ? Registration.Course_Name : "");
                                        DocumentDtl.DocumentDtl_Price = RegistrationPrice.CancelWage * -1;
                                        DocumentDtl.DocumentDtl_Class_Ref = Registration.Registration_Class_Ref;

                                        QuameTia.Acc_DocumentDtl.InsertAcc_DocumentDtl(ref DocumentDtl);
                                        #endregion
                                        Acc_RegistrationRel.RegistrationRel_Bes_Ref = DocumentDtl.DocumentDtl_ID;
                                        // The wage pair is linked with one more insert of the same
                                        // relation object.
                                        QuameTia.Acc_RegistrationRel.InsertAcc_RegistrationRel(ref  Acc_RegistrationRel);
                                        #endregion
                                    }

                                    #endregion

                                    // Success is reported only after every row for this
                                    // registration was written.
                                    TempData["Message"] += Registration.Student_FName + " " + Registration.Student_LName + " کلاس کد " + Registration.Registration_Class_Ref + ": سند ثبت شد\n";
                                }
                            }
                            #endregion
                        }

                        #endregion
                    }
                    // Keys that stayed empty are cleared so the result page shows no empty banner.
                    // A key still null at this point would make ToString throw, which the outer
                    // catch would report.
                    if(string.IsNullOrEmpty(TempData["Error"].ToString()))
                        TempData["Error"] = null;
                    if (string.IsNullOrEmpty(TempData["Message"].ToString()))
                        TempData["Message"] = null;
                    if (string.IsNullOrEmpty(TempData["Warning"].ToString()))
                        TempData["Warning"] = null;
                }
            }
            catch (Exception ex)
            {
                // The exception message replaces any messages collected so far. Rows and documents
                // written before the exception are not removed.
                TempData["Error"] = ex.Message;
            }
            // Every path, whether success, an early stop or an exception, ends on the same result
            // page, which reads the TempData set above.
            return Redirect("/Company/Result");
        }
        #endregion

        #region گزارش ها
        /// <summary>
        /// Returns one page of the registration report as a partial view. Each filter arrives as a
        /// string where "0" (or empty, for dates and term) means no filter. Every filter is echoed
        /// into ViewBag so the view can keep the current selections. On any error the list stays
        /// empty and PageCount and PageIndex stay 0.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1, string PageSize = "10",
            string Class_Branch_Ref="0", string Class_Department_Ref="0", string Class_Term_Ref="0", 
            string Class_ClassType_Ref="0", string Class_Teacher_Ref="0", string Registration_Class_Ref="0",
            string Course_CourseGroup_Ref="0", string Class_Course_Ref="0", string Registration_Student_Ref="0",
            string Registration_RegDateFrom="", string Registration_RegDateTo=""
            )
        {
            // The empty list is the model returned when parsing or the query fails.
            List<QuameTia.Registration> Registration = new List<QuameTia.Registration>();
            // Raw filter strings go back to the view unchanged, so the form keeps what the user
            // chose even when parsing later fails.
            ViewBag.Class_Branch_Ref = Class_Branch_Ref;
            ViewBag.Class_Department_Ref = Class_Department_Ref;
            ViewBag.Class_Term_Ref = Class_Term_Ref;
            ViewBag.Class_ClassType_Ref = Class_ClassType_Ref;
            ViewBag.Class_Teacher_Ref = Class_Teacher_Ref;
            ViewBag.Registration_Class_Ref = Registration_Class_Ref;
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            ViewBag.Class_Course_Ref = Class_Course_Ref;
            ViewBag.Registration_Student_Ref = Registration_Student_Ref;
            ViewBag.Registration_RegDateFrom = Registration_RegDateFrom;
            ViewBag.Registration_RegDateTo = Registration_RegDateTo;
            ViewBag.PageSize = PageSize;
            // Zero page values are what the view gets if the try block throws before the real
            // values are set.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                // The company comes only from the cookie. With no cookie the report runs for
                // company 0.
                long Company_ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Cookie["CompanyID"]))
                    {
                        Company_ID = long.Parse(Cookie["CompanyID"]);
                    }
                }
                // A non-numeric PageSize throws into the catch, leaving the empty list.
                int nPageSize = int.Parse(PageSize);
                long? lClass_Branch_Ref = null;
                // "0" maps to null, which is passed as "no filter" for this reference. Any other
                // value must parse as long or the catch handles it.
                if (Class_Branch_Ref != "0")
                    lClass_Branch_Ref = long.Parse(Class_Branch_Ref);

                long? lClass_Department_Ref = null;
                if (Class_Department_Ref != "0")
                    lClass_Department_Ref = long.Parse(Class_Department_Ref);

                // The term filter stays a string, and both "" and "0" mean no term filter.
                string sClass_Term_Ref = null;
                if (Class_Term_Ref != "" && Class_Term_Ref != "0")
                    sClass_Term_Ref = Class_Term_Ref;

                long? lClass_ClassType_Ref = null;
                if (Class_ClassType_Ref != "0")
                    lClass_ClassType_Ref = long.Parse(Class_ClassType_Ref);

                long? lClass_Teacher_Ref = null;
                if (Class_Teacher_Ref != "0")
                    lClass_Teacher_Ref = long.Parse(Class_Teacher_Ref);

                long? lRegistration_Class_Ref = null;
                if (Registration_Class_Ref != "0")
                    lRegistration_Class_Ref = long.Parse(Registration_Class_Ref);

                long? lCourse_CourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                    lCourse_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);

                long? lClass_Course_Ref = null;
                if (Class_Course_Ref != "0")
                    lClass_Course_Ref = long.Parse(Class_Course_Ref);

                long? lRegistration_Student_Ref = null;
                if (Registration_Student_Ref != "0")
                    lRegistration_Student_Ref = long.Parse(Registration_Student_Ref);

                DateTime? lRegistration_RegDateFrom = null;
                // The start date is parsed as a Persian date with no time part, so it starts at
                // the beginning of that day.
                if (Registration_RegDateFrom != "")
                    lRegistration_RegDateFrom = QuameTia.GlobalFunctions.ConvertPersianDate(Registration_RegDateFrom);

                DateTime? lRegistration_RegDateTo = null;
                // The end date is given the time 23:59:59.996 so registrations made at any time on
                // the last day fall inside the range.
                if (Registration_RegDateTo != "")
                    lRegistration_RegDateTo = QuameTia.GlobalFunctions.ConvertPersianDateTime(Registration_RegDateTo, 23, 59, 59, 996);


                int nPageIndex = PageIndex;
                // The total row count under the same filters is turned into a page count for
                // nPageSize. The null arguments are passed identically to the page query below, so
                // count and page use the same filter set.
                int nPageCount = QuameTia.GlobalFunctions.GetPageCount(QuameTia.Registration.SelectAllRegistrationReportCount(Company_ID, lClass_Branch_Ref, lClass_Department_Ref, 
                    sClass_Term_Ref, lCourse_CourseGroup_Ref, lClass_Course_Ref, lRegistration_Class_Ref, lClass_ClassType_Ref,
                    lRegistration_Student_Ref, lClass_Teacher_Ref, null, lRegistration_RegDateFrom, lRegistration_RegDateTo,
                    null, null, null, null), nPageSize);
                
                // The requested page is first capped at the last page and then raised to at least
                // 1. For example, a request for page 7 of 3 gives page 3. With zero rows, a page
                // count of 0 first gives 0, which is then raised to 1.
                if (nPageIndex > nPageCount)
                    nPageIndex = nPageCount;
                if (nPageIndex <= 0)
                    nPageIndex = 1;

                // The page query receives the clamped index and the same filters as the count
                // query, so its rows match the page numbers shown.
                Registration = QuameTia.Registration.SelectAllRegistrationReport(nPageIndex, nPageSize, Company_ID, 
                    lClass_Branch_Ref, lClass_Department_Ref, sClass_Term_Ref, lCourse_CourseGroup_Ref, lClass_Course_Ref, 
                    lRegistration_Class_Ref, lClass_ClassType_Ref, lRegistration_Student_Ref, lClass_Teacher_Ref, null, 
                    lRegistration_RegDateFrom, lRegistration_RegDateTo, null, null, null, null);

                // The real page values are set only after both queries succeed.
                ViewBag.PageCount = nPageCount;
                ViewBag.PageIndex = nPageIndex;
            }
            catch (Exception ex)
            {
                // The error goes into TempData and the partial view is still returned with
                // whatever list existed at that moment.
                TempData["Error"] = ex.Message;
            }
            // The partial view is rendered with its full path and the registration list as its
            // model.
            return PartialView("~/Views/CompanyAccounting/Registration/Data.cshtml", Registration);
        }

        #endregion

        #endregion
    }
}
