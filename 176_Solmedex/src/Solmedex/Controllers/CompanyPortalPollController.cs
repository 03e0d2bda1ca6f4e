/*
 * Serves a company's poll management pages: listing, creating, editing and deleting polls, their
 * questions and their options, and showing answers and result summaries. The company comes from
 * the encrypted Solmedex cookie. Edits and deletes check ownership by walking an option up to its
 * question and a question up to its poll, then comparing the poll's company with the cookie's.
 * Write actions never return errors directly; they put a message in TempData and redirect to a
 * return URL first filtered by LocalReturnUrl. Data actions fill ViewBag with defaults before
 * their try, so the partial view still renders when a lookup throws.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;

namespace Solmedex.Controllers
{
    /// <summary>
    /// مدیریت نظر سنجی - شرکت
    /// </summary>
    public class CompanyPortalPollController : Controller
    {
        /// <summary>
        /// Rows per page for the poll list in Data; the result pages in ResultData use a fixed page
        /// size of 1 instead.
        /// </summary>
        private int pageSize = 10;

        /// <summary>
        /// Keeps a redirect target only when it points back to this site, otherwise falls back to
        /// the Index action. A relative path passes the first test. An absolute http or https URL
        /// passes the second when its host equals the request's host, ignoring case. An empty
        /// string, a javascript: URL or another host all end at Url.Action("Index").
        /// </summary>
        private string LocalReturnUrl(string returnUrl)
        {
            if (Url.IsLocalUrl(returnUrl))
            {
                return returnUrl;
            }
            Uri target;
            // The scheme test rejects absolute URLs such as mailto or javascript even though
            // TryCreate accepts them; Request.Url is null-checked before its Host is read.
            if (Uri.TryCreate(returnUrl, UriKind.Absolute, out target)
                && (target.Scheme == Uri.UriSchemeHttp || target.Scheme == Uri.UriSchemeHttps)
                && Request.Url != null
                && string.Equals(target.Host, Request.Url.Host, StringComparison.OrdinalIgnoreCase))
            {
                return returnUrl;
            }
            return Url.Action("Index");
        }

        /// <summary>
        /// Reads the company ID from the decrypted Solmedex cookie and returns 0 when the cookie or
        /// its CompanyID value is missing. A non-numeric value makes long.Parse throw; every caller
        /// runs inside an action's try, so that ends as a TempData error.
        /// </summary>
        private long CurrentCompanyID()
        {
            long Company_ID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie UserCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(UserCookie["CompanyID"]))
                {
                    Company_ID = long.Parse(UserCookie["CompanyID"]);
                }
            }
            return Company_ID;
        }

        /// <summary>
        /// True only when the poll exists and its company reference equals CurrentCompanyID(); a
        /// null ID or a missing poll gives false, and callers treat both as no access.
        /// </summary>
        private bool OwnsPoll(long? PollID)
        {
            if (!PollID.HasValue)
            {
                return false;
            }
            Por_Poll _Poll = QuameTia.Por_Poll.SelectPor_Poll(PollID.Value);
            return _Poll != null && _Poll.Poll_Company_Ref == CurrentCompanyID();
        }

        /// <summary>
        /// A question's ownership is that of its poll, so one call costs two lookups; a missing
        /// question returns false before any poll is read.
        /// </summary>
        private bool OwnsQuestion(long? QuestionID)
        {
            if (!QuestionID.HasValue)
            {
                return false;
            }
            Por_PollQuestion _Question = QuameTia.Por_PollQuestion.SelectPor_PollQuestion(QuestionID.Value);
            return _Question != null && OwnsPoll(_Question.PollQuestion_Poll_Ref);
        }

        /// <summary>
        /// Walks option to question to poll, three lookups in all, and returns false as soon as any
        /// link is missing.
        /// </summary>
        private bool OwnsOption(long OptionID)
        {
            Por_PollQuestionOption _Option = QuameTia.Por_PollQuestionOption.SelectPor_PollQuestionOption(OptionID);
            return _Option != null && OwnsQuestion(_Option.PollQuestionOption_PollQuestion_Ref);
        }

        [Authorize(Roles = "Company")]
        public ActionResult Index(int PageIndex = 1)
        {
            ViewBag.PageIndex = PageIndex;
            return View("~/Views/CompanyPortal/Poll/Index.cshtml");
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            // Filtered before the try, so every exit, including the catch, redirects to a checked
            // URL.
            returnUrl = LocalReturnUrl(returnUrl);
            try
            {
                if (!OwnsPoll(ID))
                {
                    TempData["Error"] = "شما به این اطلاعات دسترسی ندارید.";
                    return Redirect(returnUrl);
                }
                string HaveError = Por_Poll.CanDeletePoll(ID);
                if (!string.IsNullOrEmpty(HaveError))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + HaveError.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    Por_Poll.DeletePor_Poll(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // TempData keeps the message across this redirect for the next request.
            return Redirect(returnUrl);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult Register(string Poll_ID = "0", string Poll_Title = "", string Poll_Description = "", string Poll_IsPublic = "", string Poll_ForAdvice = "", string Poll_Active = "", string returnUrl = "")
        {
            returnUrl = LocalReturnUrl(returnUrl);
            try
            {
                Por_Poll _Por_Poll = new Por_Poll();
                if (Poll_ID != "0")
                {
                    // For an update, ownership is checked before the record is loaded; a
                    // non-numeric ID throws in long.Parse and ends in the catch with nothing
                    // saved.
                    if (!OwnsPoll(long.Parse(Poll_ID)))
                    {
                        TempData["Error"] = "شما به این اطلاعات دسترسی ندارید.";
                        return Redirect(returnUrl);
                    }
                    _Por_Poll = QuameTia.Por_Poll.SelectPor_Poll(long.Parse(Poll_ID));
                    // A title change is refused when CanDeletePoll reports anything, the same test
                    // that blocks deletion; description and flags can still change when the title
                    // stays the same.
                    if (_Por_Poll.Poll_Title != Poll_Title)
                    {
                        if (!string.IsNullOrEmpty(QuameTia.Por_Poll.CanDeletePoll(long.Parse(Poll_ID))))
                        {
                            TempData["Error"] = "امکان ویرایش به علت ثبت پاسخ وجود ندارد";
                            return Redirect(returnUrl);
                        }
                    }
                }
                _Por_Poll.Poll_Title = Poll_Title;
                _Por_Poll.Poll_Description = Poll_Description;
                _Por_Poll.Poll_IsPublic = Poll_IsPublic == "on";
                _Por_Poll.Poll_ForAdvice = Poll_ForAdvice == "on";
                _Por_Poll.Poll_Active = Poll_Active == "on";
                // A new poll takes its company from the cookie and never a branch. This block
                // repeats CurrentCompanyID's logic, so a missing cookie gives 0.
                if (Poll_ID == "0")
                {
                    long Company_ID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie UserCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(UserCookie["CompanyID"]))
                        {
                            Company_ID = long.Parse(UserCookie["CompanyID"]);
                        }
                    }
                    _Por_Poll.Poll_Company_Ref = Company_ID;
                    _Por_Poll.Poll_Branch_Ref = null;
                    QuameTia.Por_Poll.InsertPor_Poll(ref _Por_Poll);
                }
                else
                {
                    QuameTia.Por_Poll.UpdatePor_Poll(_Por_Poll);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult Data(int PageIndex = 1)
        {
            List<Por_Poll> DataList = new List<Por_Poll>();
            // These defaults are what the view sees if the count or the page query throws.
            ViewBag.PollID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long Company_ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie UserCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(UserCookie["CompanyID"]))
                    {
                        Company_ID = long.Parse(UserCookie["CompanyID"]);
                    }
                }
                int _PageIndex = PageIndex;
                // The count and the page query receive identical filter arguments, so PageCount
                // describes the same rows that are paged.
                int PageCount = QuameTia.GlobalFunctions.GetPageCount(QuameTia.Por_Poll.SelectAllPor_PollCount(Company_ID, default(long?), default(bool?), default(bool?), default(bool?)), pageSize);
                if (_PageIndex > PageCount)
                {
                    _PageIndex = PageCount;
                }
                if (_PageIndex <= 0)
                {
                    _PageIndex = 1;
                }
                DataList = QuameTia.Por_Poll.SelectAllPor_Poll(_PageIndex, pageSize, Company_ID, default(long?), default(bool?), default(bool?), default(bool?));
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = _PageIndex;
                ViewBag.PollID = DataList.Count > 0 ? DataList.First().Poll_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/CompanyPortal/Poll/Data.cshtml", DataList);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult QuestionDelete(long ID = 0, string returnUrl = "")
        {
            returnUrl = LocalReturnUrl(returnUrl);
            try
            {
                if (!OwnsQuestion(ID))
                {
                    TempData["Error"] = "شما به این اطلاعات دسترسی ندارید.";
                    return Redirect(returnUrl);
                }
                string HaveError = QuameTia.Por_PollQuestion.CanDeletePollQuestion(ID);
                if (!string.IsNullOrEmpty(HaveError))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + HaveError.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    QuameTia.Por_PollQuestion.DeletePor_PollQuestion(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult QuestionRegister(string PollQuestion_ID = "0", string PollQuestion_Poll_Ref = "0", string PollQuestion_Title = "", string PollQuestion_Type = "0", string PollQuestion_Active = "", string returnUrl = "")
        {
            returnUrl = LocalReturnUrl(returnUrl);
            try
            {
                Por_PollQuestion _Por_PollQuestion = new Por_PollQuestion();
                if ((PollQuestion_ID != "0" && !OwnsQuestion(long.Parse(PollQuestion_ID))) || !OwnsPoll(long.Parse(PollQuestion_Poll_Ref)))
                {
                    TempData["Error"] = "شما به این اطلاعات دسترسی ندارید.";
                    return Redirect(returnUrl);
                }
                if (PollQuestion_ID != "0")
                {
                    _Por_PollQuestion = QuameTia.Por_PollQuestion.SelectPor_PollQuestion(long.Parse(PollQuestion_ID));
                    // A title change is refused when CanDeletePollQuestion reports anything; type
                    // and active flag can still change when the title stays the same.
                    if (_Por_PollQuestion.PollQuestion_Title != PollQuestion_Title)
                    {
                        if (!string.IsNullOrEmpty(QuameTia.Por_PollQuestion.CanDeletePollQuestion(long.Parse(PollQuestion_ID))))
                        {
                            TempData["Error"] = "امکان ویرایش به علت ثبت پاسخ وجود ندارد";
                            return Redirect(returnUrl);
                        }
                    }
                }
                _Por_PollQuestion.PollQuestion_Poll_Ref = long.Parse(PollQuestion_Poll_Ref);
                // byte.Parse throws for a non-numeric value or one outside 0 to 255, which ends in
                // the catch with nothing saved.
                _Por_PollQuestion.PollQuestion_Type = byte.Parse(PollQuestion_Type);
                _Por_PollQuestion.PollQuestion_Title = PollQuestion_Title;
                _Por_PollQuestion.PollQuestion_Active = PollQuestion_Active == "on";
                if (PollQuestion_ID != "0")
                {
                    QuameTia.Por_PollQuestion.UpdatePor_PollQuestion(_Por_PollQuestion);
                }
                else
                {
                    QuameTia.Por_PollQuestion.InsertPor_PollQuestion(ref _Por_PollQuestion);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult QuestionData(long ID = 0)
        {
            List<Por_PollQuestion> DataList = new List<Por_PollQuestion>();
            ViewBag.PollID = ID;
            ViewBag.QuestionID = 0;
            try
            {
                DataList = QuameTia.Por_PollQuestion.SelectAllPor_PollQuestion(ID, default(bool?));
                ViewBag.QuestionID = DataList.Count > 0 ? DataList.First().PollQuestion_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/CompanyPortal/Poll/Question.cshtml", DataList);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult OptionDelete(long ID = 0, string returnUrl = "")
        {
            returnUrl = LocalReturnUrl(returnUrl);
            try
            {
                if (!OwnsOption(ID))
                {
                    TempData["Error"] = "شما به این اطلاعات دسترسی ندارید.";
                    return Redirect(returnUrl);
                }
                string HaveError = QuameTia.Por_PollQuestionOption.CanDeletePollQuestionOption(ID);
                if (!string.IsNullOrEmpty(HaveError))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + HaveError.Trim(new char[] { '-', ' ' });
                }
                else
                {
                    QuameTia.Por_PollQuestionOption.DeletePor_PollQuestionOption(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult OptionRegister(string PollQuestionOption_ID = "0", string PollQuestionOption_PollQuestion_Ref = "0", string PollQuestionOption_Title = "", string PollQuestionOption_Active = "", string returnUrl = "")
        {
            returnUrl = LocalReturnUrl(returnUrl);
            try
            {
                Por_PollQuestionOption _Por_PollQuestionOption = new Por_PollQuestionOption();
                if ((PollQuestionOption_ID != "0" && !OwnsOption(long.Parse(PollQuestionOption_ID))) || !OwnsQuestion(long.Parse(PollQuestionOption_PollQuestion_Ref)))
                {
                    TempData["Error"] = "شما به این اطلاعات دسترسی ندارید.";
                    return Redirect(returnUrl);
                }
                if (PollQuestionOption_ID != "0")
                {
                    _Por_PollQuestionOption = QuameTia.Por_PollQuestionOption.SelectPor_PollQuestionOption(long.Parse(PollQuestionOption_ID));
                    // A title change is refused when CanDeletePollQuestionOption reports anything;
                    // the active flag and question reference can still change when the title stays
                    // the same.
                    if (_Por_PollQuestionOption.PollQuestionOption_Title != PollQuestionOption_Title)
                    {
                        if (!string.IsNullOrEmpty(QuameTia.Por_PollQuestionOption.CanDeletePollQuestionOption(long.Parse(PollQuestionOption_ID))))
                        {
                            TempData["Error"] = "امکان ویرایش به علت ثبت پاسخ وجود ندارد";
                            return Redirect(returnUrl);
                        }
                    }
                }
                _Por_PollQuestionOption.PollQuestionOption_PollQuestion_Ref = long.Parse(PollQuestionOption_PollQuestion_Ref);
                _Por_PollQuestionOption.PollQuestionOption_Title = PollQuestionOption_Title;
                _Por_PollQuestionOption.PollQuestionOption_Active = PollQuestionOption_Active == "on";
                if (PollQuestionOption_ID != "0")
                {
                    QuameTia.Por_PollQuestionOption.UpdatePor_PollQuestionOption(_Por_PollQuestionOption);
                }
                else
                {
                    QuameTia.Por_PollQuestionOption.InsertPor_PollQuestionOption(ref _Por_PollQuestionOption);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult OptionData(long ID = 0)
        {
            List<Por_PollQuestionOption> DataList = new List<Por_PollQuestionOption>();
            ViewBag.QuestionID = ID;
            try
            {
                DataList = QuameTia.Por_PollQuestionOption.SelectAllPor_PollQuestionOption(ID, default(long?), default(long?), default(bool?), default(long?), default(bool?));
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/CompanyPortal/Poll/Option.cshtml", DataList);
        }

        [Authorize(Roles = "Company")]
        public ActionResult Result(long ID = 0)
        {
            ViewBag.PollID = ID;
            return View("~/Views/CompanyPortal/Poll/Result/Index.cshtml");
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult ResultData(long ID = 0, string PageIndex = "1")
        {
            PollResultModel _PollResultModel = new PollResultModel();
            ViewBag.PollID = ID;
            try
            {
                // A failed check returns the empty model with the error instead of throwing,
                // unlike ResultSummary.
                if (!OwnsPoll(ID))
                {
                    TempData["Error"] = "شما به این اطلاعات دسترسی ندارید.";
                    return PartialView("~/Views/CompanyPortal/Poll/Result/Data.cshtml", _PollResultModel);
                }
                int _PageIndex = int.Parse(PageIndex);
                int PageCount = QuameTia.GlobalFunctions.GetPageCount(QuameTia.Por_PollAnswer.SelectAllPor_PollAnswerCount(default(long?), ID, default(long?)), 1);
                if (_PageIndex > PageCount)
                {
                    _PageIndex = PageCount;
                }
                if (_PageIndex <= 0)
                {
                    _PageIndex = 1;
                }
                _PollResultModel.PollAnswerList = QuameTia.Por_PollAnswer.SelectAllPor_PollAnswer(_PageIndex, 1, default(long?), ID, default(long?));
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = _PageIndex;
                _PollResultModel.PollData = QuameTia.Por_Poll.SelectPor_Poll(ID);
                _PollResultModel.PollQuestionList = QuameTia.Por_PollQuestion.SelectAllPor_PollQuestion(ID, default(bool?));
                _PollResultModel.PollQuestionOptionList = QuameTia.Por_PollQuestionOption.SelectAllPor_PollQuestionOption(default(long?), ID, default(long?), default(bool?), default(long?), default(bool?));
                // Builds a comma-separated ID list: answers 7 and 9 give "7,9,", which TrimEnd
                // turns into "7,9". With no answers the string stays empty.
                string PollAnswerIDList = "";
                foreach (Por_PollAnswer item in _PollResultModel.PollAnswerList)
                {
                    PollAnswerIDList += item.PollAnswer_ID + ",";
                }
                _PollResultModel.PollAnswerQuestionList = QuameTia.Por_PollAnswerQuestion.SelectAllPor_PollAnswerQuestion(default(long?), PollAnswerIDList.TrimEnd(new char[] { ',' }));
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/CompanyPortal/Poll/Result/Data.cshtml", _PollResultModel);
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult ResultSummary(long ID = 0)
        {
            PollResultSummaryModel _PollResultSummaryModel = new PollResultSummaryModel();
            ViewBag.PollID = ID;
            try
            {
                // The exception is caught just below, so an unauthorized caller gets the empty
                // summary model with the message in TempData.
                if (!OwnsPoll(ID))
                {
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                }
                _PollResultSummaryModel.PollData = QuameTia.Por_Poll.SelectPor_Poll(ID);
                _PollResultSummaryModel.PollQuestionList = QuameTia.Por_PollQuestion.SelectAllPor_PollQuestion(ID, default(bool?));
                // Passes true as the fourth argument where ResultData passes null. TotalAnswers
                // uses the same count call that drives ResultData's paging.
                _PollResultSummaryModel.PollQuestionOptionList = QuameTia.Por_PollQuestionOption.SelectAllPor_PollQuestionOption(default(long?), ID, default(long?), true, default(long?), default(bool?));
                _PollResultSummaryModel.TotalAnswers = QuameTia.Por_PollAnswer.SelectAllPor_PollAnswerCount(default(long?), ID, default(long?));
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/CompanyPortal/Poll/Result/Summary.cshtml", _PollResultSummaryModel);
        }
    }
}
