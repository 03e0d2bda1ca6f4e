/*
 * Posts accounting documents for student registrations of the current branch, and supplies the
 * page that lists them. Register reads company, user, year and branch from the encrypted cookie.
 * It resolves four account codings from charge-place settings (registration, payment, discount,
 * cancellation), then picks or creates the target document. For each registration ID it checks the
 * branch and skips registrations already linked to a document. When a charge place is per-person,
 * it builds a person-specific coding. It then inserts pairs of document lines whose prices cancel
 * out, and records their IDs in an Acc_RegistrationRel. Per-registration outcomes build up in the
 * TempData Error, Warning and Message strings, and the method always redirects to /Branch/Result.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public partial class BranchAccountingRegistrationController : Controller
    {
        #region Views
        /// <summary>
        /// Serves only the shell page. The rows are loaded separately through the Data action.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            return View("~/Views/BranchAccounting/Registration/Index.cshtml");
        }
        #endregion

        #region Actions
        /// <summary>
        /// Registration_ID is a comma-separated list of IDs. RegisterType "New" targets a new
        /// document, and any other value targets the existing document numbered Document_Number.
        /// With a new document, NewDocType "Group" puts every registration into one document, and
        /// any other value inserts a document per registration. CourseInDesc "on" copies the course
        /// name into each line's description.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Registration_ID = "0", string RegisterType = "New", string NewDocType = "Group", string Document_Date = "", string Document_Des = "", string Document_Number = "0", string CourseInDesc = "")
        {
            try
            {
                #region Get Cookie variable
                Int64 CompanyID = 0;
                Int64 UserID = 0;
                Int64 YearID = 0;
                Int64 BranchID = 0;
                // Any key missing from the cookie stays 0. YearID 0 is still passed to
                // SelectPub_Year and every lookup below.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                    }
                    if (!String.IsNullOrEmpty(cookie["UserID"]))
                    {
                        UserID = Int64.Parse(cookie["UserID"]);
                    }
                    if (!String.IsNullOrEmpty(cookie["YearID"]))
                    {
                        YearID = Int64.Parse(cookie["YearID"]);
                    }
                    if (!String.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = Int64.Parse(cookie["BranchID"]);
                    }
                }
                // The year supplies the date bounds checked for new documents and the Year_No
                // stamped on them.
                Pub_Year TYear = Pub_Year.SelectPub_Year(YearID);
                #endregion

                // The default "0" is not empty, so it enters this branch and is parsed as ID 0 in
                // the loop.
                if (!String.IsNullOrEmpty(Registration_ID))
                {
                    // Each of the four charge places is looked up once per request, and its coding
                    // is resolved from the stored Coll/Moin/Joz levels. When a charge place is not
                    // per-person, this initial coding is the one used for every registration. When
                    // it is per-person, the loop rebuilds it for each student.
                    ChargePlaces TChargePlacesReg = ChargePlaces.SelectChargePlaces(CompanyID, BranchID, "ACCTYPE_REGISTER");
                    Coding TCodingReg = Coding.SelectCoding(TChargePlacesReg.ChargePlace_Coll, TChargePlacesReg.ChargePlace_Moin, TChargePlacesReg.ChargePlace_Joz1, TChargePlacesReg.ChargePlace_Joz2, TChargePlacesReg.ChargePlace_Joz3, TChargePlacesReg.ChargePlace_Joz4, TChargePlacesReg.ChargePlace_Joz5, YearID, CompanyID, BranchID);
                    ChargePlaces TChargePlacesPay = ChargePlaces.SelectChargePlaces(CompanyID, BranchID, "ACCTYPE_PAYMENT");
                    Coding TCodingPay = Coding.SelectCoding(TChargePlacesPay.ChargePlace_Coll, TChargePlacesPay.ChargePlace_Moin, TChargePlacesPay.ChargePlace_Joz1, TChargePlacesPay.ChargePlace_Joz2, TChargePlacesPay.ChargePlace_Joz3, TChargePlacesPay.ChargePlace_Joz4, TChargePlacesPay.ChargePlace_Joz5, YearID, CompanyID, BranchID);
                    ChargePlaces TChargePlacesDisc = ChargePlaces.SelectChargePlaces(CompanyID, BranchID, "ACCTYPE_REGDISCOUNT");
                    Coding TCodingDisc = Coding.SelectCoding(TChargePlacesDisc.ChargePlace_Coll, TChargePlacesDisc.ChargePlace_Moin, TChargePlacesDisc.ChargePlace_Joz1, TChargePlacesDisc.ChargePlace_Joz2, TChargePlacesDisc.ChargePlace_Joz3, TChargePlacesDisc.ChargePlace_Joz4, TChargePlacesDisc.ChargePlace_Joz5, YearID, CompanyID, BranchID);
                    ChargePlaces TChargePlacesCancel = ChargePlaces.SelectChargePlaces(CompanyID, BranchID, "ACCTYPE_CANCELREGISTER");
                    Coding TCodingCancel = Coding.SelectCoding(TChargePlacesCancel.ChargePlace_Coll, TChargePlacesCancel.ChargePlace_Moin, TChargePlacesCancel.ChargePlace_Joz1, TChargePlacesCancel.ChargePlace_Joz2, TChargePlacesCancel.ChargePlace_Joz3, TChargePlacesCancel.ChargePlace_Joz4, TChargePlacesCancel.ChargePlace_Joz5, YearID, CompanyID, BranchID);

                    #region Add Document
                    Acc_Document TAcc_Document = new Acc_Document();
                    // The DateTime.Now value is always replaced. An empty Document_Date takes the
                    // latest document date stored for the year, company and branch. Otherwise the
                    // date is converted from the Persian calendar string.
                    DateTime DocDate = DateTime.Now;
                    if (Document_Date == "")
                    {
                        DocDate = Acc_Document.SelectAcc_DocumentMaxDate(YearID, CompanyID, BranchID);
                    }
                    else
                    {
                        DocDate = GlobalFunctions.ConvertPersianDate(Document_Date);
                    }
                    if (RegisterType == "New")
                    {
                        // Both bounds are inclusive, so a date equal to the year's first or last
                        // day is accepted. Only a new document is checked; an existing document
                        // keeps its own date.
                        if (TYear.Year_BeginDate > DocDate || TYear.Year_EndDate < DocDate)
                        {
                            TempData["Error"] = "تاریخ در بازه تعریف شده سال مالی قرار ندارد";
                            return Redirect("/Branch/Result");
                        }
                        // In group mode the single document is inserted here, before any
                        // registration is checked. It is created even if every registration is
                        // later skipped.
                        if (NewDocType == "Group")
                        {
                            TAcc_Document.Document_Des = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Document_Des));
                            TAcc_Document.Document_Type = 0;//ForceByUser
                            TAcc_Document.Document_Date = DocDate;
                            TAcc_Document.Document_Company_Ref = CompanyID;
                            TAcc_Document.Document_Branch_Ref = BranchID;
                            TAcc_Document.Document_User_Ref = UserID;
                            TAcc_Document.Document_Year_Ref = YearID;
                            TAcc_Document.Document_Year_No = TYear.Year_No;
                            TAcc_Document.Document_Archive = false;
                            TAcc_Document.Document_Cancel = false;
                            TAcc_Document.Document_Control = false;
                            Acc_Document.InsertAcc_Document(ref TAcc_Document);
                        }
                    }
                    else
                    {
                        // A non-numeric Document_Number throws and goes to the catch block. A
                        // number that matches no document comes back with Document_ID 0 and ends
                        // the request before any line is written.
                        TAcc_Document = Acc_Document.SelectAcc_DocumentByNumber(YearID, int.Parse(Document_Number), CompanyID, BranchID);
                        if (TAcc_Document.Document_ID == 0)
                        {
                            TempData["Error"] = "سند شماره " + Document_Number + " یافت نشد";
                            return Redirect("/Branch/Result");
                        }
                    }
                    #endregion

                    #region Add Default Document Detail

                    // The three keys start as empty strings so the += appends below have a string
                    // to extend, and so the later ToString calls don't meet a missing value.
                    TempData["Error"] = "";
                    TempData["Message"] = "";
                    TempData["Warning"] = "";

                    #region Add
                    // Each ID is handled on its own. A skipped ID adds an Error or Warning line
                    // and moves on. An ID that fails to parse throws, which ends the whole loop,
                    // so earlier IDs stay posted and later ones are not processed.
                    string[] Registration_IDs = Registration_ID.Split(',');
                    foreach (string RegID in Registration_IDs)
                    {
                        Registration TRegistration = Registration.SelectRegistration(Int64.Parse(RegID));
                        // A registration whose class belongs to another branch is reported as not
                        // found rather than posted.
                        if (TRegistration.Class_Branch_Ref != BranchID)
                        {
                            TempData["Error"] += "ثبت نام کد " + RegID + ": یافت نشد.\n";
                            continue;
                        }
                        // Prices are read before the duplicate check because the discount and
                        // cancel-wage amounts decide which codings must exist below.
                        RegistrationPrices TRegistrationPrices = RegistrationPrices.SelectRegistrationPrices(TRegistration.Registration_ID);

                        #region check if exists
                        // A registration that already has a relation row is only warned about.
                        // This keeps one registration from being posted twice, even when it is
                        // sent again.
                        if (Acc_RegistrationRel.ExistsAcc_RegistrationRel(TRegistration.Registration_ID))
                        {
                            TempData["Warning"] += TRegistration.Student_FName + " " + TRegistration.Student_LName + " کلاس کد " + TRegistration.Registration_Class_Ref + ": سند ثبت شده است\n";
                            continue;
                        }
                        #endregion

                        #region create Acc_RegistrationRel
                        Acc_RegistrationRel TAcc_RegistrationRel = new Acc_RegistrationRel();
                        TAcc_RegistrationRel.RegistrationRel_Registration_Ref = TRegistration.Registration_ID;
                        #endregion

                        #region create Tafsily
                        // For a per-person charge place, the student's account code for this
                        // branch is slotted into the coding path and the coding is looked up
                        // again.
                        if (TChargePlacesReg.ChargePlace_IsTafsily == true)
                        {
                            Int64 PColl = TChargePlacesReg.ChargePlace_Coll;
                            Int64 PMoin = TChargePlacesReg.ChargePlace_Moin;
                            Int64 PJoz1 = TChargePlacesReg.ChargePlace_Joz1;
                            Int64 PJoz2 = TChargePlacesReg.ChargePlace_Joz2;
                            Int64 PJoz3 = TChargePlacesReg.ChargePlace_Joz3;
                            Int64 PJoz4 = TChargePlacesReg.ChargePlace_Joz4;
                            Int64 PJoz5 = TChargePlacesReg.ChargePlace_Joz5;
                            // First() throws when the student has no customer record in this
                            // branch. That exception ends the whole batch through the catch block.
                            Int64 TafsilyCode = BranchCustomer.SelectBranchCustomer(TRegistration.Registration_Student_Ref, TRegistration.Class_Branch_Ref).First().CustomerBranchRel_AccCode;
                            if (TafsilyCode == 0)
                            {
                                TempData["Error"] += TRegistration.Student_FName + " " + TRegistration.Student_LName + " کلاس کد " + TRegistration.Registration_Class_Ref + ": کد تفصیلی نفر یافت نشد.\n";
                                continue;
                            }

                            // The code fills the first empty level after Coll. For example, with
                            // Moin 12 and Joz1 0, Joz1 becomes the student's code. If every level
                            // is already non-zero, the path is unchanged.
                            if (PMoin == 0)
                                PMoin = TafsilyCode;
                            else if (PJoz1 == 0)
                                PJoz1 = TafsilyCode;
                            else if (PJoz2 == 0)
                                PJoz2 = TafsilyCode;
                            else if (PJoz3 == 0)
                                PJoz3 = TafsilyCode;
                            else if (PJoz4 == 0)
                                PJoz4 = TafsilyCode;
                            else if (PJoz5 == 0)
                                PJoz5 = TafsilyCode;
                            TCodingReg = Coding.SelectCoding(PColl, PMoin, PJoz1, PJoz2, PJoz3, PJoz4, PJoz5, YearID, CompanyID, BranchID);
                        }

                        // Coding_ID 0 means no matching account exists. The registration is
                        // skipped before any line is written, so no partial entry is left for it.
                        if (TCodingReg.Coding_ID == 0)
                        {
                            TempData["Error"] += TRegistration.Student_FName + " " + TRegistration.Student_LName + " کلاس کد " + TRegistration.Registration_Class_Ref + ": سرفصل ثبت نام دروس یافت نشد.\n";
                            continue;
                        }

                        // This repeats the per-person step for the payment charge place. Its
                        // coding is used on every pair below, not only the first one.
                        if (TChargePlacesPay.ChargePlace_IsTafsily == true)
                        {
                            Int64 PColl = TChargePlacesPay.ChargePlace_Coll;
                            Int64 PMoin = TChargePlacesPay.ChargePlace_Moin;
                            Int64 PJoz1 = TChargePlacesPay.ChargePlace_Joz1;
                            Int64 PJoz2 = TChargePlacesPay.ChargePlace_Joz2;
                            Int64 PJoz3 = TChargePlacesPay.ChargePlace_Joz3;
                            Int64 PJoz4 = TChargePlacesPay.ChargePlace_Joz4;
                            Int64 PJoz5 = TChargePlacesPay.ChargePlace_Joz5;
                            Int64 TafsilyCode = BranchCustomer.SelectBranchCustomer(TRegistration.Registration_Student_Ref, TRegistration.Class_Branch_Ref).First().CustomerBranchRel_AccCode;
                            if (TafsilyCode == 0)
                            {
                                TempData["Error"] += TRegistration.Student_FName + " " + TRegistration.Student_LName + " کلاس کد " + TRegistration.Registration_Class_Ref + ": کد تفصیلی نفر یافت نشد.\n";
                                continue;
                            }

                            if (PMoin == 0)
                                PMoin = TafsilyCode;
                            else if (PJoz1 == 0)
                                PJoz1 = TafsilyCode;
                            else if (PJoz2 == 0)
                                PJoz2 = TafsilyCode;
                            else if (PJoz3 == 0)
                                PJoz3 = TafsilyCode;
                            else if (PJoz4 == 0)
                                PJoz4 = TafsilyCode;
                            else if (PJoz5 == 0)
                                PJoz5 = TafsilyCode;
                            TCodingPay = Coding.SelectCoding(PColl, PMoin, PJoz1, PJoz2, PJoz3, PJoz4, PJoz5, YearID, CompanyID, BranchID);
                        }

                        if (TCodingPay.Coding_ID == 0)
                        {
                            TempData["Error"] += TRegistration.Student_FName + " " + TRegistration.Student_LName + " کلاس کد " + TRegistration.Registration_Class_Ref + ": سرفصل شهریه یافت نشد.\n";
                            continue;
                        }

                        // The discount coding is needed only when there is a discount to post, so
                        // a missing discount account does not block registrations that have none.
                        if (TRegistrationPrices.Registration_Discount != 0)
                        {
                            if (TChargePlacesDisc.ChargePlace_IsTafsily == true)
                            {
                                Int64 PColl = TChargePlacesDisc.ChargePlace_Coll;
                                Int64 PMoin = TChargePlacesDisc.ChargePlace_Moin;
                                Int64 PJoz1 = TChargePlacesDisc.ChargePlace_Joz1;
                                Int64 PJoz2 = TChargePlacesDisc.ChargePlace_Joz2;
                                Int64 PJoz3 = TChargePlacesDisc.ChargePlace_Joz3;
                                Int64 PJoz4 = TChargePlacesDisc.ChargePlace_Joz4;
                                Int64 PJoz5 = TChargePlacesDisc.ChargePlace_Joz5;
                                Int64 TafsilyCode = BranchCustomer.SelectBranchCustomer(TRegistration.Registration_Student_Ref, TRegistration.Class_Branch_Ref).First().CustomerBranchRel_AccCode;
                                if (TafsilyCode == 0)
                                {
                                    TempData["Error"] += TRegistration.Student_FName + " " + TRegistration.Student_LName + " کلاس کد " + TRegistration.Registration_Class_Ref + ": کد تفصیلی نفر یافت نشد.\n";
                                    continue;
                                }

                                if (PMoin == 0)
                                    PMoin = TafsilyCode;
                                else if (PJoz1 == 0)
                                    PJoz1 = TafsilyCode;
                                else if (PJoz2 == 0)
                                    PJoz2 = TafsilyCode;
                                else if (PJoz3 == 0)
                                    PJoz3 = TafsilyCode;
                                else if (PJoz4 == 0)
                                    PJoz4 = TafsilyCode;
                                else if (PJoz5 == 0)
                                    PJoz5 = TafsilyCode;
                                TCodingDisc = Coding.SelectCoding(PColl, PMoin, PJoz1, PJoz2, PJoz3, PJoz4, PJoz5, YearID, CompanyID, BranchID);
                            }

                            if (TCodingDisc.Coding_ID == 0)
                            {
                                TempData["Error"] += TRegistration.Student_FName + " " + TRegistration.Student_LName + " کلاس کد " + TRegistration.Registration_Class_Ref + ": سرفصل تخفیفات ثبت نام یافت نشد.\n";
                                continue;
                            }
                        }

                        // The cancellation coding is checked only for canceled registrations. All
                        // coding checks finish before the first insert, so a skip never leaves
                        // half-written lines.
                        if (TRegistration.Registration_Canceled == true)
                        {
                            if (TChargePlacesCancel.ChargePlace_IsTafsily == true)
                            {
                                Int64 PColl = TChargePlacesCancel.ChargePlace_Coll;
                                Int64 PMoin = TChargePlacesCancel.ChargePlace_Moin;
                                Int64 PJoz1 = TChargePlacesCancel.ChargePlace_Joz1;
                                Int64 PJoz2 = TChargePlacesCancel.ChargePlace_Joz2;
                                Int64 PJoz3 = TChargePlacesCancel.ChargePlace_Joz3;
                                Int64 PJoz4 = TChargePlacesCancel.ChargePlace_Joz4;
                                Int64 PJoz5 = TChargePlacesCancel.ChargePlace_Joz5;
                                Int64 TafsilyCode = BranchCustomer.SelectBranchCustomer(TRegistration.Registration_Student_Ref, TRegistration.Class_Branch_Ref).First().CustomerBranchRel_AccCode;
                                if (TafsilyCode == 0)
                                {
                                    TempData["Error"] += TRegistration.Student_FName + " " + TRegistration.Student_LName + " کلاس کد " + TRegistration.Registration_Class_Ref + ": کد تفصیلی نفر یافت نشد.\n";
                                    continue;
                                }

                                if (PMoin == 0)
                                    PMoin = TafsilyCode;
                                else if (PJoz1 == 0)
                                    PJoz1 = TafsilyCode;
                                else if (PJoz2 == 0)
                                    PJoz2 = TafsilyCode;
                                else if (PJoz3 == 0)
                                    PJoz3 = TafsilyCode;
                                else if (PJoz4 == 0)
                                    PJoz4 = TafsilyCode;
                                else if (PJoz5 == 0)
                                    PJoz5 = TafsilyCode;
                                TCodingCancel = Coding.SelectCoding(PColl, PMoin, PJoz1, PJoz2, PJoz3, PJoz4, PJoz5, YearID, CompanyID, BranchID);
                            }

                            if (TCodingCancel.Coding_ID == 0)
                            {
                                TempData["Error"] += TRegistration.Student_FName + " " + TRegistration.Student_LName + " کلاس کد " + TRegistration.Registration_Class_Ref + ": سرفصل انصراف از ثبت نام یافت نشد.\n";
                                continue;
                            }
                        }

                        #endregion

                        // Outside group mode, the document fields are set again and
                        // InsertAcc_Document is called once for each registration that passed
                        // every check.
                        if (RegisterType == "New")
                        {
                            if (NewDocType != "Group")
                            {
                                TAcc_Document.Document_Des = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Document_Des));
                                TAcc_Document.Document_Type = 0;//ForceByUser
                                TAcc_Document.Document_Date = DocDate;
                                TAcc_Document.Document_Company_Ref = CompanyID;
                                TAcc_Document.Document_Branch_Ref = BranchID;
                                TAcc_Document.Document_User_Ref = UserID;
                                TAcc_Document.Document_Year_Ref = YearID;
                                TAcc_Document.Document_Year_No = TYear.Year_No;
                                TAcc_Document.Document_Archive = false;
                                TAcc_Document.Document_Cancel = false;
                                TAcc_Document.Document_Control = false;
                                Acc_Document.InsertAcc_Document(ref TAcc_Document);
                            }
                        }
                        // For example, salary 1000, stuff 200, tax 90 and force tax 10 give 1300.
                        // The discount is not subtracted here and is posted as its own pair.
                        Decimal RealPrice = TRegistrationPrices.Registration_Salary + TRegistrationPrices.Registration_Stuff + TRegistrationPrices.Tax + TRegistrationPrices.ForceTax;
                        Acc_DocumentDtl TAcc_DocumentDtl;

                        #region ثبت هزینه ثبت نام برای حساب تفصیلی شخص
                        // The first line of the base pair puts +RealPrice on the payment coding.
                        // Tafsily_ID 0 is stored as a null reference.
                        TAcc_DocumentDtl = new Acc_DocumentDtl();
                        TAcc_DocumentDtl.DocumentDtl_Document_Ref = TAcc_Document.Document_ID;
                        TAcc_DocumentDtl.DocumentDtl_Coding_Ref = TCodingPay.Coding_ID;
                        if (TCodingPay.Tafsily_ID == 0)
                            TAcc_DocumentDtl.DocumentDtl_Tafsily_Ref = null;
                        else
                            TAcc_DocumentDtl.DocumentDtl_Tafsily_Ref = TCodingPay.Tafsily_ID;
                        TAcc_DocumentDtl.DocumentDtl_Des = CourseInDesc == "on" ? TRegistration.Course_Name : "";
                        TAcc_DocumentDtl.DocumentDtl_Price = RealPrice;
                        TAcc_DocumentDtl.DocumentDtl_Class_Ref = TRegistration.Registration_Class_Ref;
                        Acc_DocumentDtl.InsertAcc_DocumentDtl(ref TAcc_DocumentDtl);
                        // The same relation object carries the IDs of the latest pair. It is
                        // passed to InsertAcc_RegistrationRel after each pair, up to four times
                        // for one registration.
                        TAcc_RegistrationRel.RegistrationRel_Bed_Ref = TAcc_DocumentDtl.DocumentDtl_ID;
                        #endregion

                        #region ثبت هزینه ثبت نام برای حساب کلی
                        TAcc_DocumentDtl = new Acc_DocumentDtl();
                        TAcc_DocumentDtl.DocumentDtl_Document_Ref = TAcc_Document.Document_ID;
                        TAcc_DocumentDtl.DocumentDtl_Coding_Ref = TCodingReg.Coding_ID;
                        if (TCodingReg.Tafsily_ID == 0)
                            TAcc_DocumentDtl.DocumentDtl_Tafsily_Ref = null;
                        else
                            TAcc_DocumentDtl.DocumentDtl_Tafsily_Ref = TCodingReg.Tafsily_ID;
                        TAcc_DocumentDtl.DocumentDtl_Des = CourseInDesc == "on" ? TRegistration.Course_Name : "";
                        // This is the balancing line: -RealPrice on the registration coding, so
                        // the pair sums to zero.
                        TAcc_DocumentDtl.DocumentDtl_Price = RealPrice * (-1);
                        TAcc_DocumentDtl.DocumentDtl_Class_Ref = TRegistration.Registration_Class_Ref;
                        Acc_DocumentDtl.InsertAcc_DocumentDtl(ref TAcc_DocumentDtl);
                        TAcc_RegistrationRel.RegistrationRel_Bes_Ref = TAcc_DocumentDtl.DocumentDtl_ID;

                        // This relation row is what the duplicate check above looks for on later
                        // requests.
                        Acc_RegistrationRel.InsertAcc_RegistrationRel(ref TAcc_RegistrationRel);
                        #endregion

                        #region ثبت تخفیفات ثبت نام
                        // The discount pair puts +Discount on the discount coding and -Discount on
                        // the payment coding, so with 1300 and a discount of 100, the payment
                        // coding nets 1200.
                        if (TRegistrationPrices.Registration_Discount != 0)
                        {
                            #region ثبت تخفیفات ثبت نام در حساب تفصیلی شخص
                            TAcc_DocumentDtl = new Acc_DocumentDtl();
                            TAcc_DocumentDtl.DocumentDtl_Document_Ref = TAcc_Document.Document_ID;
                            TAcc_DocumentDtl.DocumentDtl_Coding_Ref = TCodingDisc.Coding_ID;
                            if (TCodingDisc.Tafsily_ID == 0)
                                TAcc_DocumentDtl.DocumentDtl_Tafsily_Ref = null;
                            else
                                TAcc_DocumentDtl.DocumentDtl_Tafsily_Ref = TCodingDisc.Tafsily_ID;
                            TAcc_DocumentDtl.DocumentDtl_Des = CourseInDesc == "on" ? TRegistration.Course_Name : "";
                            TAcc_DocumentDtl.DocumentDtl_Price = TRegistrationPrices.Registration_Discount;
                            TAcc_DocumentDtl.DocumentDtl_Class_Ref = TRegistration.Registration_Class_Ref;
                            Acc_DocumentDtl.InsertAcc_DocumentDtl(ref TAcc_DocumentDtl);
                            TAcc_RegistrationRel.RegistrationRel_Bed_Ref = TAcc_DocumentDtl.DocumentDtl_ID;
                            #endregion

                            #region ثبت تخفیفات ثبت نام در حساب کلی
                            TAcc_DocumentDtl = new Acc_DocumentDtl();
                            TAcc_DocumentDtl.DocumentDtl_Document_Ref = TAcc_Document.Document_ID;
                            TAcc_DocumentDtl.DocumentDtl_Coding_Ref = TCodingPay.Coding_ID;
                            if (TCodingPay.Tafsily_ID == 0)
                                TAcc_DocumentDtl.DocumentDtl_Tafsily_Ref = null;
                            else
                                TAcc_DocumentDtl.DocumentDtl_Tafsily_Ref = TCodingPay.Tafsily_ID;
                            TAcc_DocumentDtl.DocumentDtl_Des = CourseInDesc == "on" ? TRegistration.Course_Name : "";
                            TAcc_DocumentDtl.DocumentDtl_Price = TRegistrationPrices.Registration_Discount * (-1);
                            TAcc_DocumentDtl.DocumentDtl_Class_Ref = TRegistration.Registration_Class_Ref;
                            Acc_DocumentDtl.InsertAcc_DocumentDtl(ref TAcc_DocumentDtl);
                            TAcc_RegistrationRel.RegistrationRel_Bes_Ref = TAcc_DocumentDtl.DocumentDtl_ID;

                            Acc_RegistrationRel.InsertAcc_RegistrationRel(ref TAcc_RegistrationRel);
                            #endregion
                        }
                        #endregion

                        #region ثبت انصراف از ثبت نام
                        // A canceled registration first reverses the base amount: +RealPrice on
                        // the cancellation coding and -RealPrice on the payment coding.
                        if (TRegistration.Registration_Canceled == true)
                        {
                            #region ثبت هزینه انصراف برای حساب تفصیلی شخص
                            TAcc_DocumentDtl = new Acc_DocumentDtl();
                            TAcc_DocumentDtl.DocumentDtl_Document_Ref = TAcc_Document.Document_ID;
                            TAcc_DocumentDtl.DocumentDtl_Coding_Ref = TCodingCancel.Coding_ID;
                            if (TCodingCancel.Tafsily_ID == 0)
                                TAcc_DocumentDtl.DocumentDtl_Tafsily_Ref = null;
                            else
                                TAcc_DocumentDtl.DocumentDtl_Tafsily_Ref = TCodingCancel.Tafsily_ID;
                            TAcc_DocumentDtl.DocumentDtl_Des = CourseInDesc == "on" ? TRegistration.Course_Name : "";
                            TAcc_DocumentDtl.DocumentDtl_Price = RealPrice;
                            TAcc_DocumentDtl.DocumentDtl_Class_Ref = TRegistration.Registration_Class_Ref;
                            Acc_DocumentDtl.InsertAcc_DocumentDtl(ref TAcc_DocumentDtl);
                            TAcc_RegistrationRel.RegistrationRel_Bed_Ref = TAcc_DocumentDtl.DocumentDtl_ID;
                            #endregion

                            #region ثبت هزینه انصراف برای حساب کلی
                            TAcc_DocumentDtl = new Acc_DocumentDtl();
                            TAcc_DocumentDtl.DocumentDtl_Document_Ref = TAcc_Document.Document_ID;
                            TAcc_DocumentDtl.DocumentDtl_Coding_Ref = TCodingPay.Coding_ID;
                            if (TCodingPay.Tafsily_ID == 0)
                                TAcc_DocumentDtl.DocumentDtl_Tafsily_Ref = null;
                            else
                                TAcc_DocumentDtl.DocumentDtl_Tafsily_Ref = TCodingPay.Tafsily_ID;
                            TAcc_DocumentDtl.DocumentDtl_Des = CourseInDesc == "on" ? TRegistration.Course_Name : "";
                            TAcc_DocumentDtl.DocumentDtl_Price = RealPrice * (-1);
                            TAcc_DocumentDtl.DocumentDtl_Class_Ref = TRegistration.Registration_Class_Ref;
                            Acc_DocumentDtl.InsertAcc_DocumentDtl(ref TAcc_DocumentDtl);
                            TAcc_RegistrationRel.RegistrationRel_Bes_Ref = TAcc_DocumentDtl.DocumentDtl_ID;

                            Acc_RegistrationRel.InsertAcc_RegistrationRel(ref TAcc_RegistrationRel);
                            #endregion

                            #region ثبت مبلغ مورد کسر برای حساب تفصیلی شخص
                            // The cancel wage is then charged back: +CancelWage on the payment
                            // coding and -CancelWage on the registration coding. This pair also
                            // sums to zero.
                            TAcc_DocumentDtl = new Acc_DocumentDtl();
                            TAcc_DocumentDtl.DocumentDtl_Document_Ref = TAcc_Document.Document_ID;
                            TAcc_DocumentDtl.DocumentDtl_Coding_Ref = TCodingPay.Coding_ID;
                            if (TCodingPay.Tafsily_ID == 0)
                                TAcc_DocumentDtl.DocumentDtl_Tafsily_Ref = null;
                            else
                                TAcc_DocumentDtl.DocumentDtl_Tafsily_Ref = TCodingPay.Tafsily_ID;
                            TAcc_DocumentDtl.DocumentDtl_Des = CourseInDesc == "on" ? TRegistration.Course_Name : "";
                            TAcc_DocumentDtl.DocumentDtl_Price = TRegistrationPrices.CancelWage;
                            TAcc_DocumentDtl.DocumentDtl_Class_Ref = TRegistration.Registration_Class_Ref;
                            Acc_DocumentDtl.InsertAcc_DocumentDtl(ref TAcc_DocumentDtl);
                            TAcc_RegistrationRel.RegistrationRel_Bed_Ref = TAcc_DocumentDtl.DocumentDtl_ID;
                            #endregion

                            #region ثبت مبلغ مورد کسر برای حساب کلی
                            TAcc_DocumentDtl = new Acc_DocumentDtl();
                            TAcc_DocumentDtl.DocumentDtl_Document_Ref = TAcc_Document.Document_ID;
                            TAcc_DocumentDtl.DocumentDtl_Coding_Ref = TCodingReg.Coding_ID;
                            if (TCodingReg.Tafsily_ID == 0)
                                TAcc_DocumentDtl.DocumentDtl_Tafsily_Ref = null;
                            else
                                TAcc_DocumentDtl.DocumentDtl_Tafsily_Ref = TCodingReg.Tafsily_ID;
                            TAcc_DocumentDtl.DocumentDtl_Des = CourseInDesc == "on" ? TRegistration.Course_Name : "";
                            TAcc_DocumentDtl.DocumentDtl_Price = TRegistrationPrices.CancelWage * (-1);
                            TAcc_DocumentDtl.DocumentDtl_Class_Ref = TRegistration.Registration_Class_Ref;
                            Acc_DocumentDtl.InsertAcc_DocumentDtl(ref TAcc_DocumentDtl);
                            TAcc_RegistrationRel.RegistrationRel_Bes_Ref = TAcc_DocumentDtl.DocumentDtl_ID;

                            Acc_RegistrationRel.InsertAcc_RegistrationRel(ref TAcc_RegistrationRel);
                            #endregion
                        }
                        #endregion

                        // Success is reported only after every line for this registration has been
                        // inserted.
                        TempData["Message"] += TRegistration.Student_FName + " " + TRegistration.Student_LName + " کلاس کد " + TRegistration.Registration_Class_Ref + ": سند ثبت شد\n";
                    }
                    #endregion

                    #region Clear Empty Messages
                    // A category that is still an empty string is set to null, so only categories
                    // that received text keep a value.
                    if (string.IsNullOrEmpty(TempData["Error"].ToString()))
                    {
                        TempData["Error"] = null;
                    }
                    if (string.IsNullOrEmpty(TempData["Message"].ToString()))
                    {
                        TempData["Message"] = null;
                    }
                    if (string.IsNullOrEmpty(TempData["Warning"].ToString()))
                    {
                        TempData["Warning"] = null;
                    }
                    #endregion

                    #endregion
                }
            }
            catch (Exception exp)
            {
                // The exception text replaces any Error lines gathered so far. Message and Warning
                // text is kept, and nothing in this method undoes inserts made before the
                // exception.
                TempData["Error"] = exp.Message;
            }
            // All paths end on the same result page, which gets its outcome only through TempData.
            return Redirect("/Branch/Result");
        }
        #endregion
    }
}
