/*
 * Lets a user in the Branch role manage polls with their questions and options, link polls to
 * classes, and view answer results for a whole poll or for one class link. The company, branch and
 * user IDs come from the application cookie after it passes through
 * CookieSecurityProvider.Decrypt, and they scope the listing, insert and result queries. Register
 * and delete actions report through TempData, which survives the redirect, and then redirect to a
 * local return URL. Data actions fill ViewBag and a model for partial views, and their defaults
 * are set before the try so a failed lookup still renders.
 */
using BigBlueButtonApi;
using ClosedXML.Excel;
using Newtonsoft.Json;
using Stimulsoft.Report;
using Stimulsoft.Report.Export;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using ZarinPal;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Every action needs the Branch role. Any exception, including a parse failure on a posted
    /// string, is caught and its message is put in TempData["Error"] instead of reaching the
    /// client.
    /// </summary>
    public class BranchPortalPollController : Controller
    {
        /// <summary>
        /// Rows per page for the poll list in Data. The result actions page by 1 instead and do not
        /// use this field.
        /// </summary>
        int pageSize = 10;

        /// <summary>
        /// Keeps redirects inside the site. Url.IsLocalUrl rejects empty or absolute external URLs,
        /// so an empty returnUrl falls back to this controller's Index action.
        /// </summary>
        private string LocalReturnUrl(string returnUrl)
        {
            return Url.IsLocalUrl(returnUrl) ? returnUrl : Url.Action("Index");
        }

        #region Poll

        /// <summary>
        /// Renders only the page shell with the requested page number. The rows come from Data.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            ViewBag.PageIndex = PageIndex;
            return View("~/Views/BranchPortal/Poll/Index.cshtml");
        }

        /// <summary>
        /// Deletes a poll after two checks, in this order: the poll must belong to the caller's
        /// company and branch, and it must not be referenced elsewhere. Each failed check sets an
        /// error and returns early.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            returnUrl = LocalReturnUrl(returnUrl);
            try
            {
                long CompanyID = 0, BranchID = 0;
                // A missing cookie, or missing keys in it, leaves the IDs at 0. A non-numeric
                // value throws in Int64.Parse and ends in the catch.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(myCookies["CompanyID"]))
                        CompanyID = Int64.Parse(myCookies["CompanyID"]);
                    if (!String.IsNullOrEmpty(myCookies["BranchID"]))
                        BranchID = Int64.Parse(myCookies["BranchID"]);
                }
                QuameTia.Por_Poll poll = QuameTia.Por_Poll.SelectPor_Poll(ID);
                // A poll with a null Poll_Branch_Ref passes the branch test, so only the company
                // has to match for it. A poll with a branch must match both. For example, cookie
                // company 4 and branch 7 can delete a poll with company 4 and no branch, but not
                // one with company 4 and branch 9.
                if (poll == null || poll.Poll_Company_Ref != CompanyID || (poll.Poll_Branch_Ref != null && poll.Poll_Branch_Ref != BranchID))
                {
                    TempData["Error"] = "امکان حذف این اطلاعات وجود ندارد.";
                    return Redirect(returnUrl);
                }

                //بررسی وجود پاسخ در جدول
                string CheckResult = QuameTia.Por_Poll.CanDeletePoll(ID);
                // A non-empty result from CanDeletePoll means the poll is still in use. The text
                // it returns is appended to the error message.
                if (!String.IsNullOrEmpty(CheckResult))
                {
                    // Strips spaces and hyphens from both ends of the returned text, so a result
                    // like "- X -" is shown as "X".
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + (CheckResult.Trim(new char[] { ' ', '-' }));
                    return Redirect(returnUrl);
                }

                //حذف اطلاعات
                QuameTia.Por_Poll.DeletePor_Poll(ID);
                // The success message is set only after DeletePor_Poll returns. If the delete
                // throws, the catch replaces it with the exception text.
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                // TempData keeps the message through the redirect, so the next page request can
                // show it.
                TempData["Error"] = ex.Message;
            }

            // Every path ends with a redirect, including after an exception.
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Inserts a poll when Poll_ID is "0" and updates it otherwise. All form values arrive as
        /// strings and are converted here.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string
            Poll_ID = "0",
            string Poll_Title = "",
            string Poll_Description = "",
            string Poll_IsPublic = "",
            string Poll_ForAdvice = "",
            string Poll_Active = "",
            string returnUrl = ""
            )
        {
            returnUrl = LocalReturnUrl(returnUrl);
            try
            {
                //درج یا ویرایش اطلاعات
                QuameTia.Por_Poll item = new QuameTia.Por_Poll();
                // Editing starts from the stored row, so fields this form does not post keep their
                // saved values.
                if (Poll_ID != "0")
                {
                    item = QuameTia.Por_Poll.SelectPor_Poll(Int64.Parse(Poll_ID));
                    // Only a title change is blocked once CanDeletePoll reports usage. Description
                    // and the three flags can still be edited on a poll that is in use.
                    if (item.Poll_Title != Poll_Title && !String.IsNullOrEmpty(QuameTia.Por_Poll.CanDeletePoll(Int64.Parse(Poll_ID))))
                    {
                        TempData["Error"] = "امکان ویرایش به علت ثبت پاسخ وجود ندارد";
                        return Redirect(returnUrl);
                    }
                }

                item.Poll_Title = Poll_Title;
                item.Poll_Description = Poll_Description;
                // HTML checkboxes post "on" when checked and nothing when unchecked, so any other
                // value, including the empty default, gives false.
                item.Poll_IsPublic = Poll_IsPublic == "on";
                item.Poll_ForAdvice = Poll_ForAdvice == "on";
                item.Poll_Active = Poll_Active == "on";

                // Company and branch come from the cookie only on insert. An update keeps the
                // owner stored on the row it loaded.
                if (Poll_ID == "0")
                {
                    long CompanyID = 0, BranchID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie myCookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!String.IsNullOrEmpty(myCookies["CompanyID"]))
                            CompanyID = Int64.Parse(myCookies["CompanyID"]);
                        if (!String.IsNullOrEmpty(myCookies["BranchID"]))
                            BranchID = Int64.Parse(myCookies["BranchID"]);
                    }
                    item.Poll_Company_Ref = CompanyID;
                    item.Poll_Branch_Ref = BranchID;
                    // Passed by ref so InsertPor_Poll can hand back the stored row.
                    QuameTia.Por_Poll.InsertPor_Poll(ref item);
                }
                else
                    QuameTia.Por_Poll.UpdatePor_Poll(item);
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Returns one page of the company and branch polls for the list partial.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1)
        {
            List<QuameTia.Por_Poll> List = new List<QuameTia.Por_Poll>();
            // Defaults for the view in case anything below throws: an empty list and zero page
            // values.
            ViewBag.PollID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long CompanyID = 0, BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(myCookies["CompanyID"]))
                        CompanyID = Int64.Parse(myCookies["CompanyID"]);
                    if (!String.IsNullOrEmpty(myCookies["BranchID"]))
                        BranchID = Int64.Parse(myCookies["BranchID"]);
                }
                int pageIndex = PageIndex;
                // The page count is computed from the total row count at pageSize rows per page.
                int pageCount = QuameTia.GlobalFunctions.GetPageCount(QuameTia.Por_Poll.SelectAllPor_PollCount(CompanyID, BranchID), pageSize);

                // The order of the clamps matters. With 3 pages, a request for page 7 becomes 3.
                // With 0 rows, pageCount may be 0, so page 7 first becomes 0 and the second check
                // lifts it to 1.
                if (pageIndex > pageCount)
                    pageIndex = pageCount;
                if (pageIndex <= 0)
                    pageIndex = 1;
                List = QuameTia.Por_Poll.SelectAllPor_Poll(pageIndex, pageSize, CompanyID, BranchID);

                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
                // The first row's ID is passed on, or 0 for an empty page, so the view has a poll
                // to start from.
                ViewBag.PollID = List.Count > 0 ? List.First().Poll_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchPortal/Poll/Data.cshtml", List);
        }

        #endregion

        #region Question

        /// <summary>
        /// Deletes a question only when CanDeletePollQuestion returns empty. The flow is the same
        /// as Delete, but without the cookie ownership check.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult QuestionDelete(long ID = 0, string returnUrl = "")
        {
            returnUrl = LocalReturnUrl(returnUrl);
            try
            {
                //بررسی وجود پاسخ در جدول
                string CheckResult = QuameTia.Por_PollQuestion.CanDeletePollQuestion(ID);
                if (!String.IsNullOrEmpty(CheckResult))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + (CheckResult.Trim(new char[] { ' ', '-' }));
                    return Redirect(returnUrl);
                }

                //حذف اطلاعات
                QuameTia.Por_PollQuestion.DeletePor_PollQuestion(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        /// <summary>
        /// Inserts or updates a question. The "0" ID convention and the rule that the title cannot
        /// change once in use are the same as in Register.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult QuestionRegister(string
            PollQuestion_ID = "0",
            string PollQuestion_Poll_Ref = "0",
            string PollQuestion_Title = "",
            string PollQuestion_Type = "0",
            string PollQuestion_Active = "",
            string returnUrl = ""
            )
        {
            returnUrl = LocalReturnUrl(returnUrl);
            try
            {
                //درج یا ویرایش اطلاعات
                QuameTia.Por_PollQuestion item = new QuameTia.Por_PollQuestion();
                if (PollQuestion_ID != "0")
                {
                    item = QuameTia.Por_PollQuestion.SelectPor_PollQuestion(Int64.Parse(PollQuestion_ID));
                    if (item.PollQuestion_Title != PollQuestion_Title && !String.IsNullOrEmpty(QuameTia.Por_PollQuestion.CanDeletePollQuestion(Int64.Parse(PollQuestion_ID))))
                    {
                        TempData["Error"] = "امکان ویرایش به علت ثبت پاسخ وجود ندارد";
                        return Redirect(returnUrl);
                    }
                }

                // These values are always overwritten, on insert and on update. byte.Parse accepts
                // only 0 to 255, so a larger type value throws and is caught.
                item.PollQuestion_Poll_Ref = Int64.Parse(PollQuestion_Poll_Ref);
                item.PollQuestion_Type = byte.Parse(PollQuestion_Type);
                item.PollQuestion_Title = PollQuestion_Title;
                item.PollQuestion_Active = PollQuestion_Active == "on";

                // The insert/update choice is made on the posted ID string, so an ID posted as
                // "00" would be parsed and treated as an update.
                if (PollQuestion_ID != "0")
                    QuameTia.Por_PollQuestion.UpdatePor_PollQuestion(item);
                else
                    QuameTia.Por_PollQuestion.InsertPor_PollQuestion(ref item);
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Lists the questions of poll ID and tells the view whether that poll is tied to a branch.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult QuestionData(long ID = 0)
        {
            List<QuameTia.Por_PollQuestion> List = new List<QuameTia.Por_PollQuestion>();
            ViewBag.PollID = ID;
            ViewBag.QuestionID = 0;
            ViewBag.ForBranch = false;

            try
            {
                List = QuameTia.Por_PollQuestion.SelectAllPor_PollQuestion(ID);
                ViewBag.QuestionID = List.Count > 0 ? List.First().PollQuestion_ID : 0;
                // ForBranch is true only when the poll has a Poll_Branch_Ref. If the poll lookup
                // throws, ForBranch stays false while the question list has already been loaded.
                ViewBag.ForBranch = QuameTia.Por_Poll.SelectPor_Poll(ID).Poll_Branch_Ref.HasValue;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchPortal/Poll/Question.cshtml", List);
        }

        #endregion

        #region Option
        /// <summary>
        /// Deletes an option with the same usage check and message handling as QuestionDelete.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult OptionDelete(long ID = 0, string returnUrl = "")
        {
            returnUrl = LocalReturnUrl(returnUrl);
            try
            {
                //بررسی وجود پاسخ در جدول
                string CheckResult = QuameTia.Por_PollQuestionOption.CanDeletePollQuestionOption(ID);
                if (!String.IsNullOrEmpty(CheckResult))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + (CheckResult.Trim(new char[] { ' ', '-' }));
                    return Redirect(returnUrl);
                }

                //حذف اطلاعات
                QuameTia.Por_PollQuestionOption.DeletePor_PollQuestionOption(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return Redirect(returnUrl);
        }

        /// <summary>
        /// Inserts or updates an option under the question named by
        /// PollQuestionOption_PollQuestion_Ref. The title is locked once the option is in use.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult OptionRegister(string
            PollQuestionOption_ID = "0",
            string PollQuestionOption_PollQuestion_Ref = "0",
            string PollQuestionOption_Title = "",
            string PollQuestionOption_Active = "",
            string returnUrl = ""
            )
        {
            returnUrl = LocalReturnUrl(returnUrl);
            try
            {
                //درج یا ویرایش اطلاعات
                QuameTia.Por_PollQuestionOption item = new QuameTia.Por_PollQuestionOption();
                if (PollQuestionOption_ID != "0")
                {

                    item = QuameTia.Por_PollQuestionOption.SelectPor_PollQuestionOption(Int64.Parse(PollQuestionOption_ID));
                    // Like the other register actions, only a title change is refused. The active
                    // flag and the parent question can still change.
                    if (item.PollQuestionOption_Title != PollQuestionOption_Title && !String.IsNullOrEmpty(QuameTia.Por_PollQuestionOption.CanDeletePollQuestionOption(Int64.Parse(PollQuestionOption_ID))))
                    {
                        TempData["Error"] = "امکان ویرایش به علت ثبت پاسخ وجود ندارد";
                        return Redirect(returnUrl);
                    }
                }

                item.PollQuestionOption_PollQuestion_Ref = Int64.Parse(PollQuestionOption_PollQuestion_Ref);
                item.PollQuestionOption_Title = PollQuestionOption_Title;
                item.PollQuestionOption_Active = PollQuestionOption_Active == "on";

                if (PollQuestionOption_ID != "0")
                    QuameTia.Por_PollQuestionOption.UpdatePor_PollQuestionOption(item);
                else
                    QuameTia.Por_PollQuestionOption.InsertPor_PollQuestionOption(ref item);
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Lists the options of question ID. ForBranch is found by walking from the question to its
        /// poll.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult OptionData(long ID = 0)
        {
            List<QuameTia.Por_PollQuestionOption> List = new List<QuameTia.Por_PollQuestionOption>();
            ViewBag.QuestionID = ID;
            ViewBag.ForBranch = false;

            try
            {
                List = QuameTia.Por_PollQuestionOption.SelectAllPor_PollQuestionOption(PollQuestionOption_PollQuestion_Ref: ID);
                // Two lookups are chained: question by ID, then poll by the question's Poll_Ref. A
                // failure in either leaves ForBranch false.
                ViewBag.ForBranch = QuameTia.Por_Poll.SelectPor_Poll(QuameTia.Por_PollQuestion.SelectPor_PollQuestion(ID).PollQuestion_Poll_Ref).Poll_Branch_Ref.HasValue;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchPortal/Poll/Option.cshtml", List);
        }

        #endregion

        #region Result

        /// <summary>
        /// Renders only the result page shell for poll ID. The content is loaded by ResultData and
        /// ResultSummary.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Result(long ID = 0)
        {
            ViewBag.PollID = ID;
            return View("~/Views/BranchPortal/Poll/Result/Index.cshtml");
        }

        /// <summary>
        /// Builds one page of individual answers for poll ID, together with the poll, questions and
        /// options the view needs to lay out each answer.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult ResultData(long ID = 0, string PageIndex = "1")
        {
            PollResultModel model = new PollResultModel();
            ViewBag.PollID = ID;
            try
            {
                // Only the branch is read here. The answer queries are filtered by poll and
                // branch, not by company.
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(myCookies["BranchID"]))
                        BranchID = Int64.Parse(myCookies["BranchID"]);
                }

                // PageIndex comes in as a string. Non-numeric text throws and ends in the catch
                // with an empty model.
                int pageIndex = Int32.Parse(PageIndex);
                // pageSize =1.. زیرا از نوع فرم پاسخ برای زمینه های متنی نمایش داده می شود
                int pageCount = QuameTia.GlobalFunctions.GetPageCount(QuameTia.Por_PollAnswer.SelectAllPor_PollAnswerCount(PollAnswer_Poll_Ref: ID, PollAnswer_Branch_Ref: BranchID), 1);
                // The same clamp as Data. With 5 answers and a page size of 1, page 9 becomes 5,
                // and an empty result falls back to page 1.
                if (pageIndex > pageCount)
                    pageIndex = pageCount;
                if (pageIndex <= 0)
                    pageIndex = 1;

                // pageSize =1.. زیرا از نوع فرم پاسخ برای زمینه های متنی نمایش داده می شود
                model.PollAnswerList = QuameTia.Por_PollAnswer.SelectAllPor_PollAnswer(pageIndex, 1, PollAnswer_Poll_Ref: ID, PollAnswer_Branch_Ref: BranchID);
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;

                // The poll, its questions and all of its options are loaded in full, while answers
                // are limited to the current page.
                model.PollData = QuameTia.Por_Poll.SelectPor_Poll(ID);
                model.PollQuestionList = QuameTia.Por_PollQuestion.SelectAllPor_PollQuestion(ID);
                model.PollQuestionOptionList = QuameTia.Por_PollQuestionOption.SelectAllPor_PollQuestionOption(PollQuestion_Poll_Ref: ID);

                // Joins the page's answer IDs into a comma list. For IDs 5 and 9 this builds
                // "5,9," and TrimEnd gives "5,9". An empty page gives an empty string.
                string answerIDs = "";
                foreach (QuameTia.Por_PollAnswer itemAns in model.PollAnswerList)
                {
                    answerIDs += itemAns.PollAnswer_ID + ",";
                }
                // Fetches the per-question answers only for the answers on this page.
                model.PollAnswerQuestionList = QuameTia.Por_PollAnswerQuestion.SelectAllPor_PollAnswerQuestion(PollAnswerIDList: answerIDs.TrimEnd(','));
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchPortal/Poll/Result/Data.cshtml", model);
        }

        /// <summary>
        /// Builds aggregate data for poll ID: the poll, its questions, active options filtered by
        /// branch, and the branch's total answer count.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult ResultSummary(long ID = 0)
        {
            PollResultSummaryModel model = new PollResultSummaryModel();
            ViewBag.PollID = ID;
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(myCookies["BranchID"]))
                        BranchID = Int64.Parse(myCookies["BranchID"]);
                }

                model.PollData = QuameTia.Por_Poll.SelectPor_Poll(ID);
                model.PollQuestionList = QuameTia.Por_PollQuestion.SelectAllPor_PollQuestion(ID);
                // Branch_ID is passed to the options query, which also gets
                // PollQuestionOption_Active set to true.
                model.PollQuestionOptionList = QuameTia.Por_PollQuestionOption.SelectAllPor_PollQuestionOption(PollQuestion_Poll_Ref: ID, PollQuestionOption_Active: true, Branch_ID: BranchID);
                // TotalAnswers uses the same poll and branch filter as the paging count in
                // ResultData.
                model.TotalAnswers = QuameTia.Por_PollAnswer.SelectAllPor_PollAnswerCount(PollAnswer_Poll_Ref: ID, PollAnswer_Branch_Ref: BranchID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchPortal/Poll/Result/Summary.cshtml", model);
        }

        #endregion

        #region Class

        /// <summary>
        /// Loads the poll choices for the class-link page. All matching polls come back in one page
        /// because RowCount is Int32.MaxValue.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Class()
        {
            List<QuameTia.Por_Poll> PollList = new List<QuameTia.Por_Poll>();
            try
            {
                long CompanyID = 0, BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(myCookies["CompanyID"]))
                        CompanyID = Int64.Parse(myCookies["CompanyID"]);
                    if (!String.IsNullOrEmpty(myCookies["BranchID"]))
                        BranchID = Int64.Parse(myCookies["BranchID"]);
                }

                // Only active polls that are neither public nor for advice are offered for linking
                // to classes.
                PollList = QuameTia.Por_Poll.SelectAllPor_Poll(PageNo: 1, RowCount: Int32.MaxValue, Poll_Company_Ref: CompanyID, Poll_Branch_Ref: BranchID, Poll_IsPublic: false, Poll_ForAdvice: false, Poll_Active: true);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/BranchPortal/Poll/Class/Index.cshtml", PollList);
        }

        /// <summary>
        /// Lists classes for the selected filters, scoped by the company, branch and user from the
        /// cookie.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult ClassData(
            string DepartmentID = "0",
            string TermID = "0",
            string ClassTypeID = "0",
            string CourseGroupID = "0",
            string CourseID = "0"
            )
        {
            List<QuameTia.Classes> List = new List<QuameTia.Classes>();

            ViewBag.TermID = TermID;
            ViewBag.ClassTypeID = ClassTypeID;
            ViewBag.CourseID = CourseID;
            ViewBag.ClassID = 0;
            try
            {
                long CompanyID = 0, BranchID = 0, UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(myCookies["CompanyID"]))
                        CompanyID = Int64.Parse(myCookies["CompanyID"]);
                    if (!String.IsNullOrEmpty(myCookies["BranchID"]))
                        BranchID = Int64.Parse(myCookies["BranchID"]);
                    if (!String.IsNullOrEmpty(myCookies["UserID"]))
                        UserID = Int64.Parse(myCookies["UserID"]);
                }

                int TotalRows = 0;
                // A filter left as null is passed on as "no filter". "0" from the form maps to
                // null.
                long? departmentID = null, classTypeID = null, courseGroupID = null, courseID = null;
                string termID = null;
                if (DepartmentID != "0")
                    departmentID = Int64.Parse(DepartmentID);
                // TermID stays a string and is not parsed. An empty value is treated like "0".
                if (TermID != "0" && TermID != "")
                    termID = TermID;
                if (ClassTypeID != "0")
                    classTypeID = Int64.Parse(ClassTypeID);
                if (CourseGroupID != "0")
                    courseGroupID = Int64.Parse(CourseGroupID);
                if (CourseID != "0")
                    courseID = Int64.Parse(CourseID);
                // Requests page 1 with Int32.MaxValue rows so all matching classes come back at
                // once. TotalRows is passed by ref.
                List = QuameTia.Classes.SelectAllClasses(1, Int32.MaxValue, ref TotalRows, CompanyID, UserID, BranchID, departmentID, termID, classTypeID, courseGroupID, courseID, null, null, false, false);
                // The first class's ID is passed on, or 0 when none match.
                ViewBag.ClassID = List.Count > 0 ? List.First().Class_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchPortal/Poll/Class/Class.cshtml", List);
        }


        /// <summary>
        /// Lists the poll links for class ID. An error leaves the list empty.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult ClassPoll(long ID = 0)
        {
            List<QuameTia.Por_ClassPollRel> List = new List<QuameTia.Por_ClassPollRel>();
            try
            {
                List = QuameTia.Por_ClassPollRel.SelectAllPor_ClassPollRel(ClassPollRel_Class_Ref: ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchPortal/Poll/Class/Poll.cshtml", List);
        }

        /// <summary>
        /// Links one poll to one or more classes. ClassPollRel_Class_Ref holds a comma-separated
        /// list of class IDs.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult ClassPollRegister(
            string ClassPollRel_ID = "0",
            string ClassPollRel_Poll_Ref = "0",
            string ClassPollRel_Class_Ref = "0",
            string ClassPollRel_Transcript = "",
            string ClassPollRel_Registration = "",
            string returnUrl = ""
            )
        {
            returnUrl = LocalReturnUrl(returnUrl);
            try
            {
                // An empty class list does nothing, and no message is set on success.
                if (!String.IsNullOrEmpty(ClassPollRel_Class_Ref))
                {
                    // "3,8" yields two iterations, one for class 3 and one for class 8. An empty
                    // segment, as in "3,,8", throws in Int64.Parse. Earlier iterations have
                    // already been saved by then.
                    foreach (string itemClassID in ClassPollRel_Class_Ref.Split(new char[] { ',' }))
                    {
                        QuameTia.Por_ClassPollRel item = new QuameTia.Por_ClassPollRel();
                        // Every item built in the loop carries the same posted ClassPollRel_ID.
                        item.ClassPollRel_ID = Int64.Parse(ClassPollRel_ID);
                        item.ClassPollRel_Poll_Ref = Int64.Parse(ClassPollRel_Poll_Ref);
                        item.ClassPollRel_Class_Ref = Int64.Parse(itemClassID);
                        item.ClassPollRel_Transcript = ClassPollRel_Transcript == "on";
                        item.ClassPollRel_Registration = ClassPollRel_Registration == "on";

                        // When ClassPollRel_ID is not "0", each listed class goes through
                        // UpdatePor_ClassPollRel.
                        if (ClassPollRel_ID != "0")
                            QuameTia.Por_ClassPollRel.UpdatePor_ClassPollRel(item);
                        else
                        {
                            // On insert, a class that is already linked to this poll is skipped,
                            // so posting the same pair twice does not add a second link.
                            if (!QuameTia.Por_ClassPollRel.ExistsClassPollRel(Int64.Parse(itemClassID), Int64.Parse(ClassPollRel_Poll_Ref)))
                                QuameTia.Por_ClassPollRel.InsertPor_ClassPollRel(ref item);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Removes a class-poll link by ID. There is no usage check, and no message is set on
        /// success.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult ClassPollDelete(long ID = 0, string returnUrl = "")
        {
            returnUrl = LocalReturnUrl(returnUrl);
            try
            {
                QuameTia.Por_ClassPollRel.DeletePor_ClassPollRel(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        #endregion

        #region ClassResult

        /// <summary>
        /// Renders the result page shell for one class-poll link.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult ClassResult(long ID = 0)
        {
            ViewBag.ClassPollRelID = ID;
            return View("~/Views/BranchPortal/Poll/Class/Result/Index.cshtml");
        }

        /// <summary>
        /// Same as ResultData, except that answers are filtered by the class-poll link instead of
        /// the poll. The poll is found through the link.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult ClassResultData(long ID = 0, string PageIndex = "1")
        {
            PollResultModel model = new PollResultModel();
            ViewBag.ClassPollRelID = ID;
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(myCookies["BranchID"]))
                        BranchID = Int64.Parse(myCookies["BranchID"]);
                }

                // The link is loaded first because its ClassPollRel_Poll_Ref is needed later to
                // load the poll.
                QuameTia.Por_ClassPollRel classPollRel = QuameTia.Por_ClassPollRel.SelectPor_ClassPollRel(ID);
                int pageIndex = Int32.Parse(PageIndex);
                // pageSize =1.. زیرا از نوع فرم پاسخ برای زمینه های متنی نمایش داده می شود
                int pageCount = QuameTia.GlobalFunctions.GetPageCount(QuameTia.Por_PollAnswer.SelectAllPor_PollAnswerCount(PollAnswer_ClassPollRel_Ref: ID, PollAnswer_Branch_Ref: BranchID), 1);
                if (pageIndex > pageCount)
                    pageIndex = pageCount;
                if (pageIndex <= 0)
                    pageIndex = 1;

                // pageSize =1.. زیرا از نوع فرم پاسخ برای زمینه های متنی نمایش داده می شود
                model.PollAnswerList = QuameTia.Por_PollAnswer.SelectAllPor_PollAnswer(pageIndex, 1, PollAnswer_ClassPollRel_Ref: ID, PollAnswer_Branch_Ref: BranchID);
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;

                // If the link or the poll cannot be loaded, the exception lands in the catch. The
                // answers loaded above stay in the model, but the poll data does not.
                model.PollData = QuameTia.Por_Poll.SelectPor_Poll(classPollRel.ClassPollRel_Poll_Ref);
                model.PollQuestionList = QuameTia.Por_PollQuestion.SelectAllPor_PollQuestion(model.PollData.Poll_ID);
                model.PollQuestionOptionList = QuameTia.Por_PollQuestionOption.SelectAllPor_PollQuestionOption(PollQuestion_Poll_Ref: model.PollData.Poll_ID);

                string answerIDs = "";
                foreach (QuameTia.Por_PollAnswer itemAns in model.PollAnswerList)
                {
                    answerIDs += itemAns.PollAnswer_ID + ",";
                }
                // Builds the same comma-joined ID list as ResultData, limited to this page's
                // answers.
                model.PollAnswerQuestionList = QuameTia.Por_PollAnswerQuestion.SelectAllPor_PollAnswerQuestion(PollAnswerIDList: answerIDs.TrimEnd(','));
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchPortal/Poll/Class/Result/Data.cshtml", model);
        }

        /// <summary>
        /// Builds the summary for a class-poll link: the poll found through the link, its
        /// questions, options filtered by link and branch, and the answer count for this link.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult ClassResultSummary(long ID = 0)
        {
            PollResultSummaryModel model = new PollResultSummaryModel();
            ViewBag.ClassPollRelID = ID;
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie myCookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!String.IsNullOrEmpty(myCookies["BranchID"]))
                        BranchID = Int64.Parse(myCookies["BranchID"]);
                }

                // The link is read first so the poll and its questions can be loaded from
                // ClassPollRel_Poll_Ref.
                QuameTia.Por_ClassPollRel classPollRel = QuameTia.Por_ClassPollRel.SelectPor_ClassPollRel(ID);
                model.PollData = QuameTia.Por_Poll.SelectPor_Poll(classPollRel.ClassPollRel_Poll_Ref);
                model.PollQuestionList = QuameTia.Por_PollQuestion.SelectAllPor_PollQuestion(model.PollData.Poll_ID);
                model.PollQuestionOptionList = QuameTia.Por_PollQuestionOption.SelectAllPor_PollQuestionOption(PollQuestion_Poll_Ref: model.PollData.Poll_ID, ClassPollRel_ID: ID, PollQuestionOption_Active: false, Branch_ID: BranchID);
                // The count is limited to answers for this link and branch, matching
                // ClassResultData's paging count.
                model.TotalAnswers = QuameTia.Por_PollAnswer.SelectAllPor_PollAnswerCount(PollAnswer_ClassPollRel_Ref: ID, PollAnswer_Branch_Ref: BranchID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchPortal/Poll/Class/Result/Summary.cshtml", model);
        }

        #endregion
    }
}
