/*
 * Runs a guest's registration basket for one branch of the portal: it shows the basket page,
 * renders the basket's contents, removes an item, and adds a waiting-list course, a class or a
 * free exam (or one exam session). Every action except Index identifies the visitor through
 * GetGuestID, which reads the guest GUID from an encrypted cookie or issues a new one. The add
 * actions check for a duplicate basket entry, validate the target, then call
 * Registrations.InsertBasket, and they report the outcome through TempData "Error" or "Message" on
 * the shared Result view. In every action a SqlException becomes a fixed "Database Error" text and
 * any other exception's message is stored in TempData.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public partial class HomeBranchBasketController : Controller
    {
        //
        // GET: /HomeBranchBasket/
        public ActionResult Index(long BranchID = 0)
        {
            PortalBasketModel Model = new PortalBasketModel();

            // Kept in TempData so the branch ID can be read by a following request.
            TempData["BranchID"] = BranchID;

            // These three zeros are what the view gets when the branch has no registration
            // settings or a lookup throws.
            ViewBag.TaxRegistration = 0;

            ViewBag.ForceTaxRegistration = 0;

            ViewBag.TaxStuff = 0;

            try
            {
                // If this lookup throws, the model keeps whatever lists it was built with and only
                // the error text is set.
                Pub_Branch Branch = Pub_Branch.SelectPub_Branch(BranchID);
                ViewBag.CompanyID = Branch.Branch_Company_Ref;

                Model.GatewayList = Csh_Gateway.Portal_SelectAllBranchGateway(BranchID, 0);

                Model.CountryList = Pub_Country.SelectAllPub_Country();

                System.Collections.Generic.List<Por_RegSetting> SettingList = Por_RegSetting.SelectAllPor_RegSetting(BranchID);

                // Only the first settings row counts; with none, all three tax flags stay 0.
                if (SettingList.Count > 0)
                {
                    Por_RegSetting Setting = SettingList.First();

                    // Each flag copies a branch value only when its setting is on; TaxStuff reuses
                    // Branch_Tax, the same value as TaxRegistration.
                    if (Setting.RegSetting_TaxRegistration)
                        ViewBag.TaxRegistration = Branch.Branch_Tax;

                    if (Setting.RegSetting_ForceTaxRegistration)
                        ViewBag.ForceTaxRegistration = Branch.Branch_ForceTax;

                    if (Setting.RegSetting_TaxStuff)
                        ViewBag.TaxStuff = Branch.Branch_Tax;
                }
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception Ex)
            {
                TempData["Error"] = Ex.Message;
            }

            return View("~/Views/HomeBranch/Basket/Index.cshtml", Model);
        }

        //
        // GET: /HomeBranchBasket/
        public PartialViewResult Data(long BranchID = 0)
        {
            PortalBasketDataModel Model = new PortalBasketDataModel();

            // Set to the real item count only after the loop finishes, so any exception leaves the
            // view seeing 0.
            ViewBag.Count = 0;

            try
            {
                long CompanyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;

                // On a first visit this issues a new cookie and GUID.
                Guid GuestID = GetGuestID();

                Model.ItemList = BasketItem.Portal_SelectAllBasketItems(BranchID, false, GuestID, null);

                foreach (BasketItem Item in Model.ItemList)
                {
                    // "wait" items add course stuff for the course, company and the item's branch,
                    // "reg" items add the class's stuff, and other types add nothing. Concat plus
                    // ToList appends each item's rows, so rows shared by two items appear twice. A
                    // null Branch_ID makes .Value throw InvalidOperationException, which lands in
                    // the general catch.
                    if (Item.Item_Type == "wait")
                    {
                        Model.CourseStuffList = Model.CourseStuffList.Concat(CourseStuff.SelectAllCourseStuffWithPublic(Item.Item_ID, CompanyID, Item.Branch_ID.Value)).ToList();
                    }
                    else if (Item.Item_Type == "reg")
                    {
                        Model.ClassStuffList = Model.ClassStuffList.Concat(Edu_ClassStuffRel.SelectAllEdu_ClassStuffRel(Item.Item_ID)).ToList();
                    }
                }

                ViewBag.Count = Model.ItemList.Count;
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception Ex)
            {
                TempData["Error"] = Ex.Message;
            }

            return PartialView("~/Views/HomeBranch/Basket/Data.cshtml", Model);
        }

        //
        // GET: /Basket/
        public RedirectResult Delete(long BranchID = 0, long ID = 0)
        {
            try
            {
                // The detail row is deleted only when its ID is among this guest's basket rows for
                // the branch; otherwise the thrown exception's message becomes the TempData error.
                if (!BasketItem.Portal_SelectAllBasketItems(BranchID, false, GetGuestID(), null).Any(x => x.BasketDtl_ID == ID))
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                Por_BasketDtl.DeletePor_BasketDtl(ID);
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception Ex)
            {
                TempData["Error"] = Ex.Message;
            }

            // The redirect happens on success and failure alike, so any error stays in TempData
            // for the redirected request.
            return Redirect("/home/branch/" + BranchID + "/Basket/Data");
        }

        //
        // GET: /HomeBranchBasket/
        public ActionResult Waiting(long BranchID = 0, string CourseID = "0", string TermID = "0", string DepartmentID = "0")
        {
            try
            {
                Guid GuestID = GetGuestID();

                // The duplicate check runs before the ID checks, so a non-numeric CourseID throws
                // FormatException here and is reported through the general catch. The checks run
                // in order: already in basket, then course, term, department.
                if (Registrations.IsExistsBasket(GuestID, null, Convert.ToInt64(CourseID), "Edu_WaitingList", BranchID))
                {
                    TempData["Error"] = "این درس به سبد شما افزوده شده است";
                }
                else if (Convert.ToInt64(CourseID) <= 0)
                {
                    TempData["Error"] = "دوره نامشخص";
                }
                else if (long.Parse(TermID) <= 0)
                {
                    TempData["Error"] = "ترم نامشخص";
                }
                else if (long.Parse(DepartmentID) <= 0)
                {
                    TempData["Error"] = "دپارتمان نامشخص";
                }
                else
                {
                    // The course's Course_Salary is the price; per-session price and session count
                    // are passed as 0.
                    Edu_Course Course = Edu_Course.SelectEdu_Course(long.Parse(CourseID));

                    // A false return sets neither Message nor Error, so the result view shows no
                    // outcome text.
                    if (Registrations.InsertBasket(GuestID, null, Convert.ToInt64(CourseID), long.Parse(TermID), long.Parse(DepartmentID), BranchID, Course.Course_Salary, 0, 0, "Edu_WaitingList", false))
                    {
                        TempData["Message"] = "درس به سبد شما افزوده شد";
                    }
                }
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception Ex)
            {
                TempData["Error"] = Ex.Message;
            }

            return View("~/Views/HomeBranch/Result.cshtml");
        }

        //
        // GET: /HomeBranchBasket/
        public ActionResult Registration(long BranchID = 0, long ID = 0, string SessionCount = "0")
        {
            try
            {

                Guid GuestID = GetGuestID();

                if (Registrations.IsExistsBasket(GuestID, null, ID, "Edu_Registration", BranchID))
                {
                    TempData["Error"] = "این کلاس به سبد شما افزوده شده است";
                }
                else
                {
                    Classes Class = Classes.SelectClasses(ID);

                    // An ID of 0 on the returned class marks it as not found.
                    if (Class.Class_ID == 0)
                    {
                        TempData["Error"] = "کلاس یافت نشد.";
                    }
                    else if (Class.RegisteredStudentsCount >= Class.Class_Capacity)
                    {
                        TempData["Error"] = "ظرفیت کلاس تکمیل شده است و ثبت نام جدید قابل انجام نیست.";
                    }
                    else if (Class.Class_SalaryType == 4 && int.Parse(SessionCount) <= 0)
                    {
                        TempData["Error"] = "تعداد جلسات نامعتبر است";
                    }
                    else
                    {
                        decimal Price = 0, PriceBySessionNo = 0;
                        int NumberOfSession = 0;

                        // Types 0 and 1 charge the whole Class_Salary and type 2 charges one
                        // session. Type 3 multiplies the session price by the class's own count:
                        // 50000 × 12 = 600000. Type 4 uses the requested count: 50000 × 5 =
                        // 250000. Any other type leaves price, session price and count at 0.
                        switch (Class.Class_SalaryType)
                        {
                            case 0: PriceBySessionNo = 0; NumberOfSession = 0; Price = Class.Class_Salary; break;
                            case 1: PriceBySessionNo = 0; NumberOfSession = 0; Price = Class.Class_Salary; break;
                            case 2: NumberOfSession = 1; PriceBySessionNo = Class.Class_SessionSalary; Price = Class.Class_SessionSalary; break;
                            case 3: PriceBySessionNo = Class.Class_SessionSalary; NumberOfSession = Class.Class_SessionCount; Price = PriceBySessionNo * NumberOfSession; break;
                            case 4: PriceBySessionNo = Class.Class_SessionSalary; NumberOfSession = int.Parse(SessionCount); Price = PriceBySessionNo * NumberOfSession; break;
                        }

                        // Term and department come from the class record, not from the request.
                        if (Registrations.InsertBasket(GuestID, null, ID, Class.Class_Term_Ref, Class.Class_Department_Ref, BranchID, Price, PriceBySessionNo, NumberOfSession, "Edu_Registration", false))
                        {
                            TempData["Message"] = "کلاس به سبد شما افزوده شد";
                        }
                    }
                }
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception Ex)
            {
                TempData["Error"] = Ex.Message;
            }

            return View("~/Views/HomeBranch/Result.cshtml");
        }

        //
        // GET: /HomeBranchBasket/
        public ActionResult FreeExam(long BranchID = 0, long ID = 0, string RegType = "Exam")
        {
            try
            {
                Guid GuestID = GetGuestID();

                bool Result;

                // "Session" books one exam session; any other RegType, including the default
                // "Exam", books the whole exam.
                if (RegType == "Session")
                {
                    Result = false;

                    Edu_FreeExamSession FreeExamSession = Edu_FreeExamSession.SelectEdu_FreeExamSession(ID);

                    if (FreeExamSession.FreeExamSession_ID == 0)
                    {
                        TempData["Error"] = "جلسه یافت نشد";
                        return View("~/Views/HomeBranch/Result.cshtml");
                    }
                    else if (FreeExamSession.RegisteredCount >= FreeExamSession.FreeExamSession_Capacity && FreeExamSession.FreeExamSession_Capacity != 0)
                    {
                        TempData["Error"] = "ظرفیت تکمیل شده است";
                        return View("~/Views/HomeBranch/Result.cshtml");
                    }

                    // Price, term and department come from the session's parent exam.
                    Edu_FreeExam FreeExam = Edu_FreeExam.SelectEdu_FreeExam(FreeExamSession.FreeExamSession_FreeExam_Ref);

                    decimal Price = FreeExam.FreeExam_Price;

                    // Unlike Waiting and Registration, the duplicate check comes after the
                    // existence and capacity checks, so a full session reports capacity even if it
                    // is already in the basket.
                    if (!Registrations.IsExistsBasket(GuestID, null, ID, "Edu_FreeExamSession", BranchID))
                    {
                        Result = Registrations.InsertBasket(GuestID, null, ID, FreeExam.FreeExam_Term_Ref, FreeExam.FreeExam_Department_Ref, BranchID, Price, 0, 0, "Edu_FreeExamSession", false);
                    }
                    else
                    {
                        TempData["Error"] = "این جلسه آزمون به سبد افزوده شده است";
                        return View("~/Views/HomeBranch/Result.cshtml");
                    }

                    if (Result)
                    {
                        TempData["Message"] = "جلسه آزمون به سبد ثبت نام اضافه شد";
                    }
                }
                else
                {
                    Result = false;

                    FreeExams FreeExam = FreeExams.SelectFreeExams(ID);

                    // Same flow as the session branch, but against the exam itself and the
                    // "Edu_FreeExam" basket type.
                    if (FreeExam.FreeExam_ID == 0)
                    {
                        TempData["Error"] = "آزمون یافت نشد";
                        return View("~/Views/HomeBranch/Result.cshtml");
                    }
                    else if (FreeExam.RegisteredCount >= FreeExam.FreeExam_Capacity && FreeExam.FreeExam_Capacity != 0)
                    {
                        TempData["Error"] = "ظرفیت تکمیل شده است";
                        return View("~/Views/HomeBranch/Result.cshtml");
                    }

                    decimal Price = FreeExam.FreeExam_Price;

                    if (!Registrations.IsExistsBasket(GuestID, null, ID, "Edu_FreeExam", BranchID))
                    {
                        Result = Registrations.InsertBasket(GuestID, null, ID, FreeExam.FreeExam_Term_Ref, FreeExam.FreeExam_Department_Ref, BranchID, Price, 0, 0, "Edu_FreeExam", false);
                    }
                    else
                    {
                        TempData["Error"] = "این آزمون به سبد افزوده شده است";
                        return View("~/Views/HomeBranch/Result.cshtml");
                    }

                    if (Result)
                    {
                        TempData["Message"] = "آزمون به سبد ثبت نام اضافه شد";
                    }
                }
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception Ex)
            {
                TempData["Error"] = Ex.Message;
            }

            return View("~/Views/HomeBranch/Result.cshtml");
        }

        //Security
        private Guid GetGuestID()
        {
            HttpCookie Cookie = Request.Cookies["SolmedexGuest"];

            // A fresh GUID is generated first and kept only when the request has no guest cookie.
            Guid GuestID = Guid.NewGuid();

            if (Cookie != null)
            {
                // The decrypted Guest_ID value has every \x03 character removed before parsing; a
                // malformed value makes Guid.Parse throw FormatException, which the calling
                // action's catch reports.
                GuestID = Guid.Parse(CookieSecurityProvider.Decrypt(Cookie)["Guest_ID"].ToString().Replace("\x03", ""));
            }
            else
            {
                // The new cookie carries the guest ID and an app name and expires 30 days from
                // now. It is encrypted before it is added to the response. An existing cookie is
                // never re-sent, so its expiry does not move on later visits.
                Cookie = new HttpCookie("SolmedexGuest");
                Cookie["Guest_ID"] = GuestID.ToString();
                Cookie["App_Name"] = "SolmedexIMS";
                Cookie.Expires = DateTime.Now.AddDays(30);
                HttpCookie EncryptedCookie = CookieSecurityProvider.Encrypt(Cookie);

                Response.Cookies.Add(EncryptedCookie);
            }

            return GuestID;
        }
    }
}
