/*
 * Serves a branch's public portal pages and stores what visitors submit through them. Each page
 * action resolves the branch's company from
 * `Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref`, loads the rows its view needs and
 * puts `BranchID` in TempData. Each POST action sits behind the captcha filter attribute and gates
 * its writes on `ModelState.IsValid`. It stores an advice request, FAQ question, contact message,
 * complaint, job application or poll answer, puts a message or error in TempData and redirects to
 * the matching page URL. Most actions turn a `SqlException` into the fixed text "Database Error"
 * and any other exception into its message, rather than letting it escape. Page visit counts are
 * raised at most once per browser per cookie lifetime.
 */
using BotDetect.Web.Mvc;
using QuameTia;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web;
using System.Web.Configuration;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Most actions take the branch as a `long` `BranchID` defaulting to 0. When the branch lookup
    /// throws, the catch blocks record the error and the view or redirect still happens.
    /// </summary>
    public class HomeBranchController : Controller
    {
        /// <summary>
        /// Builds the branch home page from four reads: the branch row, its sliders, the first
        /// "AboutUS" page and a separate statistics query. The ViewBag defaults are set before the
        /// try block, so the view still has usable values when a read fails.
        /// </summary>
        public ActionResult Index(long BranchID = 0)
        {

            // The model starts empty, so on an early exception the view receives whatever the
            // reads managed to fill before it.
            BranchPortalIndexModel Model = new BranchPortalIndexModel();

            TempData["BranchID"] = BranchID;

            ViewBag.RootPath = "/Files/";

            ViewBag.PageContent = "";

            ViewBag.CourseGroupID = 0;

            try
            {
                //Branch
                Model.Data = Pub_Branch.SelectPub_Branch(BranchID);

                //Slider
                Model.SliderList = Por_Slider.SelectAllPor_Slider(Model.Data.Branch_Company_Ref, BranchID, true);

                //About
                List<Por_Page> AboutList = Por_Page.SelectAllPor_Page(Model.Data.Branch_Company_Ref, BranchID, "AboutUS", null, true);

                // Only the first matching "AboutUS" page is shown. With no match, `PageContent`
                // keeps its empty default.
                if (AboutList.Count > 0)
                    ViewBag.PageContent = AboutList.First().Page_Body;

                //Statistic
                Pub_Branch Statistic = Pub_Branch.Portal_BranchStatistic(BranchID);

                // The four counts come from a separate statistics row and are copied onto the
                // branch row already in the model, so the view reads everything from `Model.Data`.
                Model.Data.RegisterCount = Statistic.RegisterCount;
                Model.Data.CourseCount = Statistic.CourseCount;
                Model.Data.TeacherCount = Statistic.TeacherCount;
                Model.Data.StudentCount = Statistic.StudentCount;

                // Replaces the "/Files/" default only after every read has succeeded, so any
                // exception leaves the default in place.
                ViewBag.RootPath = WebConfigurationManager.AppSettings["RootPath"];
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/HomeBranch/Index.cshtml", Model);
        }

        /// <summary>
        /// Prepares the advice request form: the latest poll with its questions and options, plus
        /// the company's and branch's marketing types.
        /// </summary>
        public ActionResult AdviceRequest(long BranchID = 0)
        {

            BranchPortalAdviceRequestModel Model = new BranchPortalAdviceRequestModel();

            TempData["BranchID"] = BranchID;

            try
            {
                long CompanyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;

                // Passes `null, true` as the third and fourth flags, where the `Poll` action
                // passes `true, null`. The two pages can therefore show different polls.
                Model.PollData = Por_Poll.SelectPor_PollLast(CompanyID, BranchID, null, true, true);

                // A `Poll_ID` of 0 marks that no poll was returned. The question and option lists
                // then keep the model's defaults.
                if (Model.PollData.Poll_ID != 0)
                {
                    Model.PollQuestionList = Por_PollQuestion.SelectAllPor_PollQuestion(Model.PollData.Poll_ID, true);
                    Model.PollQuestionOptionList = Por_PollQuestionOption.SelectAllPor_PollQuestionOption(null, Model.PollData.Poll_ID, null, null, null, true);
                }

                Model.MarketingTypeList = Pub_MarketingType.SelectAllPub_MarketingType(CompanyID, BranchID);
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/HomeBranch/AdviceRequest.cshtml", Model);
        }

        /// <summary>
        /// Stores an advice request. It may first store a poll answer with its question rows, and
        /// it links the contact to a customer found by national code. Every reference comes in as a
        /// string, and "0" is the sentinel for none.
        /// </summary>
        [HttpPost]
        [CaptchaValidationActionFilter("SolmedexCaptchaCode", "SolmedexCaptcha", "Wrong Captcha!")]
        public RedirectResult AdviceRequestRegister(
            long BranchID = 0,

            string Poll_ID = "0",

            string Contact_RequestedCourseDepartment_Ref = "0",

            string Contact_RequestedCourseGroup_Ref = "0",

            string Contact_RequestedCourse_Ref = "0",

            string PollAnswerQuestionList = "[]",

            string Contact_FName = "",

            string Contact_LName = "",

            string Contact_NCode = "",

            string Contact_Email = "",

            string Contact_Phone = "",

            string Contact_Mobile = "",

            string Contact_MarketingType_Ref = "0",

            string Contact_Virtual = "Attend",

            string Contact_Description = ""
            )
        {
            try
            {
                // When ModelState is invalid nothing is read or written. Only the error message is
                // set before the redirect.
                if (ModelState.IsValid)
                {
                    // The branch lookup runs first. If it throws, nothing below is inserted.
                    long CompanyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;

                    // Stays null when no national code was sent or when no customer matches it.
                    // With several matches, the first one wins.
                    long? Customer_ID = null;

                    if (!string.IsNullOrEmpty(Contact_NCode))
                    {
                        List<BranchCustomer> CustomerList = BranchCustomer.SelectBranchCustomerByNCode(Contact_NCode, CompanyID, BranchID, null);

                        if (CustomerList.Count > 0)
                            Customer_ID = CustomerList.First().Customer_ID;
                    }

                    Por_PollAnswer PollAnswerData = new Por_PollAnswer();

                    // The default "0" means the form carried no poll, so no answer rows are
                    // written and `PollAnswerData` keeps its freshly constructed ID.
                    if (Poll_ID != "0")
                    {
                        PollAnswerData.PollAnswer_Customer_Ref = Customer_ID;
                        PollAnswerData.PollAnswer_Date = DateTime.Now;
                        // A non-numeric `Poll_ID` makes `long.Parse` throw `FormatException`,
                        // which the general catch reports as its message.
                        PollAnswerData.PollAnswer_Poll_Ref = long.Parse(Poll_ID);
                        PollAnswerData.PollAnswer_Branch_Ref = BranchID;

                        // Inserts the answer header before its questions so that the ID returned
                        // through `ref` can be stamped on each question row and later on the
                        // contact.
                        Por_PollAnswer.InsertPor_PollAnswer(ref PollAnswerData);

                        MemoryStream PollAnswerQuestionMS = new MemoryStream(Encoding.UTF8.GetBytes(PollAnswerQuestionList));

                        DataContractJsonSerializer PollAnswerQuestionSerializer = new DataContractJsonSerializer(typeof(List<Por_PollAnswerQuestion>));

                        // The JSON array is deserialized straight into answer question rows. The
                        // default "[]" gives an empty list, so no question rows are written.
                        List<Por_PollAnswerQuestion> PollAnswerQuestionData = PollAnswerQuestionSerializer.ReadObject(PollAnswerQuestionMS) as List<Por_PollAnswerQuestion>;

                        foreach (Por_PollAnswerQuestion Item in PollAnswerQuestionData)
                        {
                            // The copy is needed because a foreach iteration variable is read-only
                            // and cannot be passed by `ref`.
                            Por_PollAnswerQuestion ItemData = Item;

                            ItemData.PollAnswerQuestion_PollAnswer_Ref = PollAnswerData.PollAnswer_ID;

                            Por_PollAnswerQuestion.InsertPor_PollAnswerQuestion(ref ItemData);
                        }
                    }

                    Adv_Contact Data = new Adv_Contact();

                    Data.Contact_ID = 0;

                    Data.Contact_Branch_Ref = BranchID;

                    // Names and phone numbers go through `PersianArabicNumberToEnglish` and then
                    // `ArabicToPersian`. Email and description are stored as sent.
                    Data.Contact_FName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Contact_FName));

                    Data.Contact_LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Contact_LName));

                    Data.Contact_Phone = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Contact_Phone));

                    Data.Contact_Mobile = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Contact_Mobile));

                    Data.Contact_Email = Contact_Email;

                    // The national code is used only for the customer lookup above and is stored
                    // as an empty string on the contact.
                    Data.Contact_NCode = "";

                    Data.Contact_Description = Contact_Description;

                    // Type, priority and rate are constants here and are never taken from the
                    // form.
                    Data.Contact_Type = (byte)0;

                    Data.Contact_Date = DateTime.Now.Date;

                    Data.Contact_Time = DateTime.Now.ToString("HH:mm");

                    Data.Contact_Priority = (byte)1;

                    Data.Contact_Rate = (byte)3;

                    // Only the exact string "Virtual" gives true. The default "Attend" and any
                    // other value give false.
                    Data.Contact_Virtual = Contact_Virtual == "Virtual";

                    Data.Contact_Visitor_Ref = null;

                    Data.Contact_Reagent_Ref = null;

                    // This parse runs before the "0" check, so a non-numeric value throws here. A
                    // valid value is then assigned again, or replaced by null for "0".
                    Data.Contact_MarketingType_Ref = long.Parse(Contact_MarketingType_Ref);

                    if (Contact_MarketingType_Ref == "0")
                        Data.Contact_MarketingType_Ref = null;
                    else
                        Data.Contact_MarketingType_Ref = long.Parse(Contact_MarketingType_Ref);

                    // "0" becomes null and any other value is parsed. For example, "15" is stored
                    // as 15.
                    if (Contact_RequestedCourseGroup_Ref == "0")
                        Data.Contact_RequestedCourseGroup_Ref = null;
                    else
                        Data.Contact_RequestedCourseGroup_Ref = long.Parse(Contact_RequestedCourseGroup_Ref);

                    if (Contact_RequestedCourse_Ref == "0")
                        Data.Contact_RequestedCourse_Ref = null;
                    else
                        Data.Contact_RequestedCourse_Ref = long.Parse(Contact_RequestedCourse_Ref);

                    Data.Contact_AdviceTime = "00:00";

                    Data.Contact_AdviceDescription = "";

                    Data.Contact_Customer_Ref = Customer_ID;

                    Data.Contact_User_Ref = null;

                    // A `PollAnswer_ID` of 0 means no answer row was inserted above, so the
                    // contact carries no poll link.
                    if (PollAnswerData.PollAnswer_ID == 0)
                        Data.Contact_PollAnswer_Ref = null;
                    else
                        Data.Contact_PollAnswer_Ref = PollAnswerData.PollAnswer_ID;

                    // The contact is written last, after the customer lookup and any poll rows, so
                    // it can reference both.
                    Adv_Contact.InsertAdv_Contact(ref Data);

                    TempData["Message"] = "درخواست شما با موفقیت ثبت شد";
                }
                else
                {
                    TempData["Error"] = "متن تصویر را بررسی نمایید";
                }
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // The message or error set above survives this one redirect through TempData and is
            // shown on the advice request page.
            return Redirect("/home/branch/" + BranchID + "/advicerequest");
        }

        /// <summary>
        /// Answers a national-code lookup as JSON. This action has no try/catch, so an exception
        /// from the branch lookup is not turned into a TempData error.
        /// </summary>
        public JsonResult Customer(long BranchID = 0, string NCode = "")
        {
            // A blank `BranchCustomer` is returned whenever the lookup does not yield a match for
            // the current user, and also when `NCode` is empty.
            BranchCustomer Customer = new BranchCustomer();

            long CompanyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;

            if (!string.IsNullOrEmpty(NCode))
            {
                // Uses the same lookup as `AdviceRequestRegister`. `Equals(object, object)` below
                // compares the boxed keys by value, and the null-conditional call gives null when
                // there is no membership user.
                List<BranchCustomer> Data = BranchCustomer.SelectBranchCustomerByNCode(NCode, CompanyID, BranchID, null);

                // a public page: only the signed-in visitor's own record is answered, another's is not found
                if (Data.Count > 0 && User.Identity.IsAuthenticated && Equals(Data.First().Customer_UserID, System.Web.Security.Membership.GetUser()?.ProviderUserKey))
                    Customer = Data.First();
            }

            // `AllowGet` is needed because MVC refuses to return JSON to a GET request without it.
            return Json(Customer, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Fills five ViewBag entries, one per policy page alias. Each starts empty so the view
        /// renders even when a lookup fails, and an exception partway keeps the sections already
        /// loaded.
        /// </summary>
        public ActionResult Law(long BranchID = 0)
        {
            TempData["BranchID"] = BranchID;

            ViewBag.Law_Dicipline = "";

            ViewBag.Law_Register = "";

            ViewBag.Law_Cancel = "";

            ViewBag.Law_Discount = "";

            ViewBag.Law_Exam = "";

            try
            {
                // Every `GetPageContent` call below may add a cookie and count a visit. A first
                // visit to this page can therefore record up to five visits, one per section.
                long CompanyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;

                ViewBag.Law_Dicipline = GetPageContent(CompanyID, BranchID, "Law_Dicipline");

                ViewBag.Law_Register = GetPageContent(CompanyID, BranchID, "Law_Register");

                ViewBag.Law_Cancel = GetPageContent(CompanyID, BranchID, "Law_Cancel");

                ViewBag.Law_Discount = GetPageContent(CompanyID, BranchID, "Law_Discount");

                ViewBag.Law_Exam = GetPageContent(CompanyID, BranchID, "Law_Exam");
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/HomeBranch/Law.cshtml");
        }

        /// <summary>
        /// Returns the body of the first page matching the alias, or "" when none matches. As a
        /// side effect it counts one visit per browser per seven days, using a cookie named after
        /// the alias.
        /// </summary>
        private string GetPageContent(long companyId, long branchId, string pageAlias)
        {
            string Result = "";

            List<Por_Page> PageList = Por_Page.SelectAllPor_Page(companyId, branchId, pageAlias, null, true);

            if (PageList.Count > 0)
            {
                Por_Page Obj = PageList.First();

                Result = Obj.Page_Body;

                // The cookie check makes visit counting idempotent within its lifetime. For
                // example, a visit now adds 1 to the counter, and a repeat visit two days later
                // adds nothing.
                if (Request.Cookies[pageAlias] == null)
                {
                    // The cookie name is the page alias itself. `CPage` uses the same naming, so
                    // the two share one cookie for the same alias.
                    HttpCookie PageCookie = new HttpCookie(pageAlias) { Value = "Visited", Expires = DateTime.Now.AddDays(7) };

                    Response.Cookies.Add(PageCookie);

                    Por_Page.VisitPor_Page(Obj.Page_ID);
                }
            }

            return Result;
        }

        /// <summary>
        /// Lists the branch's FAQs and exposes the first FAQ's ID, or 0 when the list is empty. On
        /// failure the view gets an empty list.
        /// </summary>
        public ActionResult Faq(long BranchID = 0)
        {
            List<Por_Faq> FaqList = new List<Por_Faq>();

            TempData["BranchID"] = BranchID;

            ViewBag.FaqID = 0;

            try
            {
                long CompanyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;

                // The final `true` flag matches the one passed for pages and polls elsewhere in
                // this controller.
                FaqList = Por_Faq.SelectAllPor_Faq(1, int.MaxValue, CompanyID, BranchID, true);

                ViewBag.FaqID = FaqList.Count > 0 ? FaqList.First().Faq_ID : 0;

            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/HomeBranch/Faq.cshtml", FaqList);
        }

        /// <summary>
        /// Stores a visitor's question as unconfirmed with an empty answer. Company and branch come
        /// from the branch lookup.
        /// </summary>
        [HttpPost]
        [CaptchaValidationActionFilter("SolmedexCaptchaCode", "SolmedexCaptcha", "Wrong Captcha!")]
        public RedirectResult FaqRegister(
            long BranchID = 0,

            string Faq_FullName = "",

            string Faq_Email = "",

            string Faq_Question = ""
            )
        {
            try
            {
                if (ModelState.IsValid)
                {
                    long CompanyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;

                    Por_Faq Data = new Por_Faq();

                    Data.Faq_Answer = "";

                    Data.Faq_Branch_Ref = BranchID;

                    Data.Faq_Company_Ref = CompanyID;

                    // Stored unconfirmed, so a later step must confirm it before it counts as
                    // confirmed.
                    Data.Faq_Confirmed = false;

                    Data.Faq_Date = DateTime.Now;

                    Data.Faq_Email = Faq_Email;

                    Data.Faq_FullName = Faq_FullName;

                    Data.Faq_Question = Faq_Question;

                    Por_Faq.InsertPor_Faq(ref Data);

                    TempData["Message"] = "سوال شما ثبت شد، بزودی پاسخ خواهیم داد.";
                }
                else
                {
                    TempData["Error"] = "متن تصویر را بررسی نمایید";
                }
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/home/branch/" + BranchID + "/faq");
        }

        /// <summary>
        /// Shows the branch's own details. When the lookup fails, the view receives an empty
        /// `Pub_Branch`.
        /// </summary>
        public ActionResult Contact(long BranchID = 0)
        {
            Pub_Branch Data = new Pub_Branch();

            TempData["BranchID"] = BranchID;

            try
            {
                Data = Pub_Branch.SelectPub_Branch(BranchID);
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/HomeBranch/Contact.cshtml", Data);
        }

        /// <summary>
        /// Stores a contact message in `Por_Contact` with type 0. `ComplaintRegister` writes the
        /// same table with type 1, and the type is the only field that tells the two apart.
        /// </summary>
        [HttpPost]
        [CaptchaValidationActionFilter("SolmedexCaptchaCode", "SolmedexCaptcha", "Wrong Captcha!")]
        public RedirectResult ContactRegister(
            long BranchID = 0,

            string Contact_FullName = "",

            string Contact_Email = "",

            string Contact_Phone = "",

            string Contact_Subject = "",

            string Contact_Text = ""
            )
        {
            try
            {
                if (ModelState.IsValid)
                {
                    long CompanyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;

                    Por_Contact Data = new Por_Contact();

                    Data.Contact_Branch_Ref = BranchID;

                    Data.Contact_Company_Ref = CompanyID;

                    Data.Contact_Type = (byte)0;

                    Data.Contact_Date = DateTime.Now;

                    Data.Contact_Text = Contact_Text;

                    Data.Contact_Subject = Contact_Subject;

                    Data.Contact_Phone = Contact_Phone;

                    Data.Contact_Email = Contact_Email;

                    Data.Contact_FullName = Contact_FullName;

                    // A new message starts unanswered, with no answer date and empty answer text.
                    Data.Contact_AnswerDate = null;

                    Data.Contact_Answered = false;

                    Data.Contact_AnswerText = "";

                    Por_Contact.InsertPor_Contact(ref Data);

                    TempData["Message"] = "پیام شما با موفقیت ارسال شد";
                }
                else
                {
                    TempData["Error"] = "متن تصویر را بررسی نمایید";
                }
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/home/branch/" + BranchID + "/contact");
        }

        /// <summary>
        /// Only records the branch and renders the complaint form. It loads no data and has no
        /// try/catch.
        /// </summary>
        public ActionResult Complaint(long BranchID = 0)
        {
            TempData["BranchID"] = BranchID;

            return View("~/Views/HomeBranch/Complaint.cshtml");
        }

        /// <summary>
        /// Same flow and fields as `ContactRegister`, except for the type value and the redirect
        /// target.
        /// </summary>
        [HttpPost]
        [CaptchaValidationActionFilter("SolmedexCaptchaCode", "SolmedexCaptcha", "Wrong Captcha!")]
        public RedirectResult ComplaintRegister(
            long BranchID = 0,

            string Contact_FullName = "",

            string Contact_Email = "",

            string Contact_Phone = "",

            string Contact_Subject = "",

            string Contact_Text = ""
            )
        {
            try
            {
                if (ModelState.IsValid)
                {
                    long CompanyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;

                    Por_Contact Data = new Por_Contact();

                    Data.Contact_Branch_Ref = BranchID;

                    Data.Contact_Company_Ref = CompanyID;

                    // Type 1 is what separates a complaint from a contact message in the shared
                    // table.
                    Data.Contact_Type = (byte)1;

                    Data.Contact_Date = DateTime.Now;

                    Data.Contact_Text = Contact_Text;

                    Data.Contact_Subject = Contact_Subject;

                    Data.Contact_Phone = Contact_Phone;

                    Data.Contact_Email = Contact_Email;

                    Data.Contact_FullName = Contact_FullName;

                    Data.Contact_AnswerDate = null;

                    Data.Contact_Answered = false;

                    Data.Contact_AnswerText = "";

                    Por_Contact.InsertPor_Contact(ref Data);

                    TempData["Message"] = "شکایت شما ثبت شد";
                }
                else
                {
                    TempData["Error"] = "متن تصویر را بررسی نمایید";
                }
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/home/branch/" + BranchID + "/complaint");
        }

        /// <summary>
        /// `ID` selects the employment page. "1" and "2" set a fixed title and page alias and fall
        /// through to the shared view. Any other value is used as the page alias and as the file
        /// name of a view under the Employment folder.
        /// </summary>
        public ActionResult Employment(long BranchID = 0, string ID = "1")
        {
            PortalEmploymentModel Model = new PortalEmploymentModel();

            TempData["BranchID"] = BranchID;

            ViewBag.EmploymentType = ID;

            ViewBag.PageContent = "";

            try
            {
                long CompanyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;

                // Diplomas are per company while countries are global. Both feed the form's
                // dropdowns.
                Model.DiplomaList = Pub_Diploma.SelectAllPub_Diploma(CompanyID);

                Model.CountryList = Pub_Country.SelectAllPub_Country();

                switch (ID)
                {
                    case "1":
                        ViewBag.Title = "جذب پرسنل اداری";
                        ViewBag.PageContent = GetPageContent(CompanyID, BranchID, "Personnel_Employment");
                        break;
                    case "2":
                        ViewBag.Title = "جذب مدرس";
                        ViewBag.PageContent = GetPageContent(CompanyID, BranchID, "Teacher_Employment");
                        break;
                    default:
                        // The early return skips the shared view. If `GetPageContent` throws here,
                        // control instead falls to the shared view after the catch.
                        ViewBag.PageContent = GetPageContent(CompanyID, BranchID, ID);
                        return View("~/Views/HomeBranch/Employment/" + ID + ".cshtml", Model);
                }
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/HomeBranch/Employment.cshtml", Model);
        }

        /// <summary>
        /// Stores a job application, optionally with a resume file. Text fields are normalized
        /// first, the file is checked and saved, and then one `Por_Employment` row is inserted.
        /// </summary>
        [HttpPost]
        [CaptchaValidationActionFilter("SolmedexCaptchaCode", "SolmedexCaptcha", "Wrong Captcha!")]
        public RedirectResult EmploymentRegister(
            long BranchID = 0,

            string Employment_Type = "1",

            string Employment_FName = "",

            string Employment_LName = "",

            string Employment_Country_Ref = "0",

            string Employment_NCode = "",

            string Employment_Email = "",

            string Employment_Sex = "",

            string Employment_Single = "",

            string Employment_Phone = "",

            string Employment_Mobile = "",

            string Employment_BirthDate = "",

            string Employment_BirthLocation = "",

            string Employment_Diploma_Ref = "0",

            string Employment_Degree = "",

            string Employment_Tendency = "",

            string Employment_Address = "",

            string Employment_Courses = "",

            string Employment_Description = "",

            HttpPostedFileBase Employment_ResumePath = null
            )
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // Email and description are not normalized. All other free-text fields go
                    // through the same two conversions as in `AdviceRequestRegister`.
                    Employment_FName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Employment_FName));

                    Employment_LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Employment_LName));

                    Employment_NCode = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Employment_NCode));

                    Employment_Phone = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Employment_Phone));

                    Employment_Mobile = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Employment_Mobile));

                    Employment_BirthLocation = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Employment_BirthLocation));

                    Employment_Degree = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Employment_Degree));

                    Employment_Tendency = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Employment_Tendency));

                    Employment_Address = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Employment_Address));

                    Employment_Courses = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Employment_Courses));

                    long CompanyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;

                    string FilePath = "";

                    // Without a file, `FilePath` stays empty and the application is still stored.
                    if (Employment_ResumePath != null)
                    {
                        // The extension list comes from a comma-separated app setting.
                        string[] extensions = ConfigurationManager.AppSettings["AllowUploadResume"].Split(',');

                        long maxInMB = Convert.ToInt64(ConfigurationManager.AppSettings["FileSize"]);

                        var valid = false;

                        // `Contains` on the array uses exact, case-sensitive string equality
                        // against `Path.GetExtension`, which includes the dot. For example, ".pdf"
                        // matches only if ".pdf" is listed, so ".PDF" fails.
                        if (extensions.Contains(Path.GetExtension(Employment_ResumePath.FileName)))
                            valid = true;

                        // Rejects a file whose extension is not in the list, or a file with no
                        // extension at all. The redirect happens before anything is saved or
                        // inserted.
                        if (valid == false || Path.GetExtension(Employment_ResumePath.FileName) == "")
                        {
                            TempData["Error"] = "فرمت فایل انتخاب شده صحیح نمی باشد و می بایست یکی از انواع Doc یا Docx و یا pdf باشد";

                            return Redirect("/home/branch/" + BranchID + "/employment/" + Employment_Type);
                        }

                        // The size limit is in megabytes. With `FileSize` set to 2, the limit is 2
                        // × 1024² = 2,097,152 bytes, so a 3,000,000-byte upload is rejected.
                        if (Employment_ResumePath.ContentLength > maxInMB * Math.Pow(1024, 2))
                        {
                            TempData["Error"] = "حجم فایل بیشتر از " + maxInMB.ToString() + " مگابایت است";

                            return Redirect("/home/branch/" + BranchID + "/employment/" + Employment_Type);
                        }

                        // Files are grouped by upload date as year, two-digit month and two-digit
                        // day, under "/Files".
                        string folderPath = DateTime.Now.Year + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");

                        string folder = "/Files/" + folderPath;

                        bool folderExists = Directory.Exists(Server.MapPath(folder));

                        // The date folder is created on the first upload of the day.
                        if (!folderExists)
                            Directory.CreateDirectory(Server.MapPath(folder));

                        // The name is "Employment", then the hour, minute, second and three-digit
                        // millisecond, then the original extension.
                        string fileName = "Employment" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + Path.GetExtension(Employment_ResumePath.FileName);

                        Employment_ResumePath.SaveAs(Server.MapPath(folder + "/" + fileName));

                        // The stored path is relative and leaves out the "/Files/" prefix used on
                        // disk.
                        FilePath = folderPath + "/" + fileName;
                    }

                    Por_Employment Data = new Por_Employment();

                    Data.Employment_Branch_Ref = BranchID;

                    Data.Employment_Company_Ref = CompanyID;

                    // A non-numeric country, type or diploma value makes `int.Parse` or
                    // `long.Parse` throw. The general catch reports it after the file may already
                    // have been saved.
                    Data.Employment_Country_Ref = int.Parse(Employment_Country_Ref);

                    Data.Employment_Type = int.Parse(Employment_Type);

                    Data.Employment_Date = DateTime.Now;

                    Data.Employment_Address = Employment_Address;

                    // The birth date arrives as text and is converted by
                    // `GlobalFunctions.ConvertPersianDate`.
                    Data.Employment_BirthDate = GlobalFunctions.ConvertPersianDate(Employment_BirthDate);

                    Data.Employment_BirthLocation = Employment_BirthLocation;

                    Data.Employment_Confirmed = false;

                    Data.Employment_Courses = Employment_Courses;

                    Data.Employment_Degree = Employment_Degree;

                    Data.Employment_Description = Employment_Description;

                    Data.Employment_Diploma_Ref = long.Parse(Employment_Diploma_Ref);

                    Data.Employment_Email = Employment_Email;

                    Data.Employment_FName = Employment_FName;

                    Data.Employment_LName = Employment_LName;

                    Data.Employment_Mobile = Employment_Mobile;

                    Data.Employment_NCode = Employment_NCode;

                    Data.Employment_Phone = Employment_Phone;

                    Data.Employment_Read = false;

                    Data.Employment_ResumePath = FilePath;

                    // An HTML checkbox posts "on" when checked. A checked sex box stores 2 and an
                    // unchecked one stores 1.
                    Data.Employment_Sex = Employment_Sex == "on" ? 2 : 1;

                    // The mapping is inverted: a checked box stores `false`, and an unchecked or
                    // absent one stores `true`.
                    Data.Employment_Single = Employment_Single == "on" ? false : true;

                    Data.Employment_Tendency = Employment_Tendency;

                    Por_Employment.InsertPor_Employment(ref Data);

                    TempData["Message"] = "درخواست شما با موفقیت ثبت شد";
                }
                else
                {
                    TempData["Error"] = "متن تصویر را بررسی نمایید";
                }
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // Returns to the page for the same employment type, so the visitor lands on the form
            // they submitted.
            return Redirect("/home/branch/" + BranchID + "/employment/" + Employment_Type);
        }

        /// <summary>
        /// Shows one content page by alias, or an empty `Por_Page` when none matches. Visit
        /// counting is inline, so it keeps the whole page object rather than just the body.
        /// </summary>
        public ActionResult CPage(long BranchID = 0, string ID = "")
        {
            Por_Page Data = new Por_Page();

            TempData["BranchID"] = BranchID;

            try
            {
                long CompanyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;

                List<Por_Page> PageList = Por_Page.SelectAllPor_Page(CompanyID, BranchID, ID, null, true);

                if (PageList.Count > 0)
                {
                    Data = PageList.First();

                    // Shares the alias-named cookie with `GetPageContent`. For example, after the
                    // Law page counts "Law_Exam", opening it here within seven days counts
                    // nothing.
                    if (Request.Cookies[ID] == null)
                    {
                        HttpCookie PageCookie = new HttpCookie(ID) { Value = "Visited", Expires = DateTime.Now.AddDays(7) };

                        Response.Cookies.Add(PageCookie);

                        Por_Page.VisitPor_Page(Data.Page_ID);
                    }
                }
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/HomeBranch/CPage.cshtml", Data);
        }

        /// <summary>
        /// Loads the latest poll for the standalone poll page, with its questions and options when
        /// one exists.
        /// </summary>
        public ActionResult Poll(long BranchID = 0)
        {
            BranchPortalPollModel Model = new BranchPortalPollModel();

            TempData["BranchID"] = BranchID;

            try
            {
                long CompanyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;

                // The flags `true, null` here differ from the `null, true` used in
                // `AdviceRequest`.
                Model.PollData = Por_Poll.SelectPor_PollLast(CompanyID, BranchID, true, null, true);

                if (Model.PollData.Poll_ID != 0)
                {
                    Model.PollQuestionList = Por_PollQuestion.SelectAllPor_PollQuestion(Model.PollData.Poll_ID, true);
                    Model.PollQuestionOptionList = Por_PollQuestionOption.SelectAllPor_PollQuestionOption(null, Model.PollData.Poll_ID, null, null, null, true);
                }
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/HomeBranch/Poll.cshtml", Model);
        }

        /// <summary>
        /// Stores an anonymous poll answer once per browser. A cookie named "Poll" followed by the
        /// poll ID marks that the browser has answered, so "12" gives "Poll12".
        /// </summary>
        [HttpPost]
        [CaptchaValidationActionFilter("SolmedexCaptchaCode", "SolmedexCaptcha", "Wrong Captcha!")]
        public RedirectResult PollRegister(
            long BranchID = 0,

            string Poll_ID = "0",

            string PollAnswerQuestionList = "[]"
            )
        {
            try
            {
                // The cookie check comes before the ModelState check, so a repeat visitor is
                // turned away whether or not the captcha was solved.
                if (Request.Cookies["Poll" + Poll_ID] != null)
                {
                    TempData["Error"] = "شما قبلا در این نظرسنجی شرکت نموده اید";

                    return Redirect("/home/branch/" + BranchID + "/poll");
                }

                if (ModelState.IsValid)
                {
                    MemoryStream PollAnswerQuestionMS = new MemoryStream(Encoding.UTF8.GetBytes(PollAnswerQuestionList));

                    DataContractJsonSerializer PollAnswerQuestionSerializer = new DataContractJsonSerializer(typeof(List<Por_PollAnswerQuestion>));

                    List<Por_PollAnswerQuestion> PollAnswerQuestionData = PollAnswerQuestionSerializer.ReadObject(PollAnswerQuestionMS) as List<Por_PollAnswerQuestion>;

                    // Unlike `AdviceRequestRegister`, an empty answer list is rejected here before
                    // anything is written.
                    if (PollAnswerQuestionData.Count == 0)
                    {
                        TempData["Error"] = "شما به سوالی پاسخ ندادید";

                        return Redirect("/home/branch/" + BranchID + "/poll");
                    }

                    long CompanyID = Pub_Branch.SelectPub_Branch(BranchID).Branch_Company_Ref;

                    Por_PollAnswer PollAnswerData = new Por_PollAnswer();

                    // The answer is stored without a customer, because this form collects no
                    // identity.
                    PollAnswerData.PollAnswer_Customer_Ref = null;

                    PollAnswerData.PollAnswer_Date = DateTime.Now;

                    PollAnswerData.PollAnswer_Poll_Ref = long.Parse(Poll_ID);

                    PollAnswerData.PollAnswer_Branch_Ref = BranchID;

                    // Inserting the header first provides the ID that each question row
                    // references.
                    Por_PollAnswer.InsertPor_PollAnswer(ref PollAnswerData);

                    foreach (Por_PollAnswerQuestion Item in PollAnswerQuestionData)
                    {
                        Por_PollAnswerQuestion ItemData = Item;

                        ItemData.PollAnswerQuestion_PollAnswer_Ref = PollAnswerData.PollAnswer_ID;

                        Por_PollAnswerQuestion.InsertPor_PollAnswerQuestion(ref ItemData);
                    }

                    // The cookie is set only after every insert has succeeded and lasts 365 days.
                    // A failure above leaves no cookie, so the visitor can try again.
                    HttpCookie PollCookie = new HttpCookie("Poll" + Poll_ID) { Value = "Answered", Expires = DateTime.Now.AddDays(365) };

                    Response.Cookies.Add(PollCookie);

                    TempData["Message"] = "پاسخ شما ثبت شد";
                }
                else
                {
                    TempData["Error"] = "متن تصویر را بررسی نمایید";
                }
            }
            catch (SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect("/home/branch/" + BranchID + "/poll");
        }
    }
}
