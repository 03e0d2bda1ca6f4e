/*
 * Serves the branch-side screens for building online exams: paged exam lists, the holding sessions
 * of each exam, its questions with their uploaded media, the answer options of each question, and
 * the classes linked to each holding. Every action requires the Branch role. The data actions
 * return partial views filled from QuameTia static queries, while register and delete actions
 * write through the same layer, report the outcome in TempData under "Message" or "Error", and
 * redirect to returnUrl, which is replaced by /Branch/OnlineExam unless it is local. Company and
 * branch ids come from the decrypted "Solmedex" cookie and are read only by Data and Register.
 * Uploaded files live under /Files/ in dated folders, and entities store only their relative
 * paths, so disk files and records are kept in step step by step inside each action.
 */
using BotDetect.Web.Mvc;
using QuameTia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Each action works only from its own request; the one piece of instance state is the page
    /// size. Every action except Index catches its own exceptions and turns them into a TempData
    /// error instead of letting them escape.
    /// </summary>
    public class BranchOnlineExamController : Controller
    {

        /// <summary>
        /// Rows per exam page. It is passed to both list queries and to the page-count calculation,
        /// so all three stay consistent if it changes.
        /// </summary>
        int pageSize = 10;

        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // Returns the page view with no model and no data lookup.
            return View("~/Views/BranchOnlineExam/OnlineExam/Index.cshtml");
        }

        /// <summary>
        /// Returns one page of exams for the signed-in company and branch, filtered by ID (exposed
        /// to the view as DepartmentID) and an optional keyword. Any failure, including an
        /// unparsable PageIndex or cookie value, goes to TempData, and the view still receives the
        /// list as it stood at that point.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(long ID = 0, string PageIndex = "1", string Keyword = "")
        {
            // Starts empty so the partial view gets an empty list rather than null when an
            // exception stops the query.
            List<Exm_OnlineExam> Exm_OnlineExam = new List<Exm_OnlineExam>();
            ViewBag.DepartmentID = ID;
            ViewBag.Keyword = Keyword;
            // Defaults to 0 so the view has a value when there are no rows or the query fails.
            ViewBag.OnlineExamID = 0;
            try
            {
                #region Authentication

                // Both ids stay 0 when the cookie is missing or a key is empty; a present but
                // non-numeric value makes long.Parse throw, which lands in the catch below.
                long BranchID = 0;
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    // The cookie is decrypted before its CompanyID and BranchID values can be
                    // read.
                    HttpCookie AuthenticationCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(AuthenticationCookie["CompanyID"]))
                        CompanyID = long.Parse(AuthenticationCookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(AuthenticationCookie["BranchID"]))
                        BranchID = long.Parse(AuthenticationCookie["BranchID"]);
                }

                #endregion Authentication

                #region Keyword

                // Null rather than empty when no keyword is given. Otherwise digits are converted
                // to English first and Arabic letters to Persian, the same normalization Register
                // applies to exam names, so typed searches line up with saved text.
                string TempKeyword = null;
                if (!string.IsNullOrEmpty(Keyword))
                    TempKeyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));

                #endregion Keyword

                #region Get PageIndex

                // int.Parse throws on non-numeric input, which the catch handles; zero or negative
                // pages are coerced to 1.
                int PageIndexInt = int.Parse(PageIndex);
                if (PageIndexInt <= 0) PageIndexInt = 1;

                #endregion Get PageIndex

                #region Get Data

                int RecordCount = 0;
                // RecordCount is filled by the query through ref and is the only input, besides
                // pageSize, to the page count.
                Exm_OnlineExam = QuameTia.Exm_OnlineExam.SelectAllExm_OnlineExam(PageIndexInt, pageSize, ref RecordCount, CompanyID, ID, BranchID, null, TempKeyword);
                int PageCount = GlobalFunctions.GetPageCount(RecordCount, pageSize);
                // When the requested page lies beyond the last one, the query runs again for the
                // last page: asking for page 7 when GetPageCount reports 3 reloads page 3. With no
                // records PageCount is 0, the check is skipped and the empty first page stands.
                if (PageIndexInt > PageCount && PageCount > 0)
                {
                    PageIndexInt = PageCount;
                    Exm_OnlineExam = QuameTia.Exm_OnlineExam.SelectAllExm_OnlineExam(PageIndexInt, pageSize, ref RecordCount, CompanyID, ID, BranchID, null, TempKeyword);
                }
                // The view receives the possibly clamped page index, not the one requested.
                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = PageIndexInt;
                // The first listed exam's id, or 0 for an empty page.
                ViewBag.OnlineExamID = Exm_OnlineExam.Count > 0 ? Exm_OnlineExam.First().OnlineExam_ID : 0;

                #endregion Get Data
            }
            catch (Exception ex)
            {
                // Only the message is kept; the partial view is still returned below with whatever
                // list was loaded.
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchOnlineExam/OnlineExam/Data.cshtml", Exm_OnlineExam);
        }

        /// <summary>
        /// Deletes an exam only after CanDeleteOnlineExam reports no dependent uses; a non-empty
        /// report blocks the deletion and is shown to the user.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            // Url.IsLocalUrl is false for an empty or external address, so the default replaces it
            // and every redirect from this action stays on the site.
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = "/Branch/OnlineExam";
            try
            {
                #region Validation

                // A non-empty string describes the blocking uses; Trim('-', ' ') strips dashes and
                // spaces from both ends only, so "- Holding -" is shown as "Holding".
                string CanToDelete = Exm_OnlineExam.CanDeleteOnlineExam(ID);
                if (!string.IsNullOrEmpty(CanToDelete))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + CanToDelete.Trim('-', ' ');
                    // Returns early so the delete below never runs while dependents exist.
                    return Redirect(returnUrl);
                }

                #endregion Validation

                #region Delete

                // Reached only when the dependency check came back empty.
                Exm_OnlineExam.DeleteExm_OnlineExam(ID);
                TempData["Message"] = "آزمون آنلاین حذف شد.";

                #endregion Delete
            }
            catch (Exception ex)
            {
                // Failures from the check or the delete both end up here and still redirect.
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Inserts or updates an exam from form fields that arrive as strings and are parsed here,
        /// so any malformed number throws into the catch and becomes the error message.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string OnlineExam_ID = "0"
             , string OnlineExam_Department_Ref = "0"
             , string OnlineExam_Type = "0"
             , string OnlineExam_HoldingType = "0"
             , string OnlineExam_Price = "0"
             , string OnlineExam_Name = ""
             , string OnlineExam_QuestionShowType = ""
             , string OnlineExam_ReportType = "0"
             , string OnlineExam_PassScore = "0"
             , string OnlineExam_FailScore = "0"
             , string OnlineExam_Description = ""
             , string OnlineExam_HasPenalty = ""
             , string OnlineExam_RandomQuestion = ""
             , string OnlineExam_RandomOption = ""
             , string OnlineExam_ShowParticipantsInReport = ""
             , string OnlineExam_ShowTotalRankInReport = ""
             , string OnlineExam_ShowLevelInReport = ""
             , string OnlineExam_Archive = ""
             , string returnUrl = "/Branch/OnlineExam/Data")
        {
            // Same local-address rule as the other redirecting actions.
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = "/Branch/OnlineExam";
            try
            {
                #region Authentication

                long BranchID = 0;
                long CompanyID = 0;
                // Cookie reading matches Data: ids stay 0 when the cookie or a key is missing.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie AuthenticationCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(AuthenticationCookie["CompanyID"]))
                        CompanyID = long.Parse(AuthenticationCookie["CompanyID"]);
                    if (!string.IsNullOrEmpty(AuthenticationCookie["BranchID"]))
                        BranchID = long.Parse(AuthenticationCookie["BranchID"]);
                }

                #endregion Authentication

                #region Server Side Validation

                // Built fresh from the form on both paths. Checkboxes post "on" when ticked and
                // nothing otherwise, so each flag compares against "on" and an unticked box
                // becomes false. Name and description get the same digit and letter normalization
                // as search keywords.
                Exm_OnlineExam entity = new Exm_OnlineExam()
                {
                    OnlineExam_ID = long.Parse(OnlineExam_ID),
                    OnlineExam_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(OnlineExam_Name)),
                    OnlineExam_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(OnlineExam_Description)),
                    OnlineExam_Type = byte.Parse(OnlineExam_Type),
                    OnlineExam_HoldingType = byte.Parse(OnlineExam_HoldingType),
                    OnlineExam_Price = decimal.Parse(OnlineExam_Price),
                    OnlineExam_QuestionShowType = byte.Parse(OnlineExam_QuestionShowType),
                    OnlineExam_ReportType = byte.Parse(OnlineExam_ReportType),
                    OnlineExam_PassScore = float.Parse(OnlineExam_PassScore),
                    OnlineExam_FailScore = float.Parse(OnlineExam_FailScore),
                    OnlineExam_HasPenalty = OnlineExam_HasPenalty == "on",
                    OnlineExam_RandomQuestion = OnlineExam_RandomQuestion == "on",
                    OnlineExam_RandomOption = OnlineExam_RandomOption == "on",
                    OnlineExam_ShowParticipantsInReport = OnlineExam_ShowParticipantsInReport == "on",
                    OnlineExam_ShowTotalRankInReport = OnlineExam_ShowTotalRankInReport == "on",
                    OnlineExam_ShowLevelInReport = OnlineExam_ShowLevelInReport == "on",
                    OnlineExam_Archive = OnlineExam_Archive == "on",
                };
                // The raw string "0" marks a new exam. Company, branch and department references
                // are assigned only on the insert path, so an update carries none of them from
                // this action.
                if (OnlineExam_ID != "0")
                    Exm_OnlineExam.UpdateExm_OnlineExam(entity);
                else
                {
                    entity.OnlineExam_Company_Ref = CompanyID;
                    entity.OnlineExam_Branch_Ref = BranchID;
                    // The posted department is parsed only here; on update it is never read.
                    entity.OnlineExam_Department_Ref = long.Parse(OnlineExam_Department_Ref);
                    Exm_OnlineExam.InsertExm_OnlineExam(ref entity);
                }
                // Set only when the write above returned without throwing.
                TempData["Message"] = "آزمون آنلاین ثبت شد.";

                #endregion Server Side Validation
            }
            catch (Exception ex)
            {
                // Parse errors and data-layer failures both surface here as the raw exception
                // message.
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Lists the holding sessions of exam ID and gives the view the first session's id, or 0
        /// when there are none or the query fails.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult HoldingData(long ID = 0)
        {
            // Starts empty so the view never receives null.
            List<Exm_OnlineExamHolding> Exm_OnlineExamHolding = new List<Exm_OnlineExamHolding>();
            ViewBag.OnlineExamID = ID;
            ViewBag.OnlineExamHoldingID = 0;
            try
            {
                #region Get Data

                Exm_OnlineExamHolding = QuameTia.Exm_OnlineExamHolding.SelectAllExm_OnlineExamHolding(ID);
                // Picks the first returned session, so its choice follows the order the query
                // returns.
                ViewBag.OnlineExamHoldingID = Exm_OnlineExamHolding.Count > 0 ? Exm_OnlineExamHolding.First().OnlineExamHolding_ID : 0;

                #endregion Get Data
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchOnlineExam/OnlineExam/Holding.cshtml", Exm_OnlineExamHolding);
        }

        /// <summary>
        /// Deletes a holding session using the same check-then-delete pattern as Delete: a
        /// non-empty CanDeleteOnlineExamHolding result blocks deletion and is reported with its
        /// dashes and spaces trimmed.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult HoldingDelete(long ID = 0, string returnUrl = "")
        {
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = "/Branch/OnlineExam";
            try
            {
                #region Validation

                string CanToDelete = Exm_OnlineExamHolding.CanDeleteOnlineExamHolding(ID);
                if (!string.IsNullOrEmpty(CanToDelete))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + CanToDelete.Trim('-', ' ');
                    return Redirect(returnUrl);
                }

                #endregion Validation

                #region Delete

                // Runs only after the dependency check returned nothing.
                Exm_OnlineExamHolding.DeleteExm_OnlineExamHolding(ID);
                TempData["Message"] = "زمان برگزاری حذف شد.";

                #endregion Delete
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Saves one holding session. Begin and end share a single Persian date and differ only by
        /// time; the report date and time are optional.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult HoldingRegister(string OnlineExamHolding_ID = "0"
             , string OnlineExamHolding_OnlineExam_Ref = "0"
             , string OnlineExamHolding_Date = ""
             , string OnlineExamHolding_BeginTime = ""
             , string OnlineExamHolding_EndTime = ""
             , string OnlineExamHolding_ReportDate = ""
             , string OnlineExamHolding_ReportTime = ""
             , string OnlineExamHolding_Description = ""
             , string returnUrl = "/Branch/OnlineExam/Data")
        {
            // Any non-local returnUrl, including the empty string, is replaced by the default list
            // address.
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = "/Branch/OnlineExam";
            try
            {
                #region Server Side Validation

                // Underscores in the time strings become zeros, so "1_:__" turns into "10:00".
                // Times are then read by position, characters 0–1 as hour and 3–4 as minute; a
                // string shorter than five characters makes Substring throw into the catch.
                OnlineExamHolding_BeginTime = OnlineExamHolding_BeginTime.Replace("_", "0");
                OnlineExamHolding_EndTime = OnlineExamHolding_EndTime.Replace("_", "0");
                OnlineExamHolding_ReportTime = OnlineExamHolding_ReportTime.Replace("_", "0");
                Exm_OnlineExamHolding entity = new Exm_OnlineExamHolding();
                entity.OnlineExamHolding_ID = long.Parse(OnlineExamHolding_ID);
                int hour = int.Parse(OnlineExamHolding_BeginTime.Substring(0, 2));
                int minute = int.Parse(OnlineExamHolding_BeginTime.Substring(3, 2));
                // Begin and end are both built from OnlineExamHolding_Date, so a session cannot
                // span two dates through this form.
                entity.OnlineExamHolding_BeginDate = GlobalFunctions.ConvertPersianDateTime(OnlineExamHolding_Date, hour, minute, 0, 0);
                hour = int.Parse(OnlineExamHolding_EndTime.Substring(0, 2));
                minute = int.Parse(OnlineExamHolding_EndTime.Substring(3, 2));
                entity.OnlineExamHolding_EndDate = GlobalFunctions.ConvertPersianDateTime(OnlineExamHolding_Date, hour, minute, 0, 0);
                // An empty report date stores null and leaves the report time unread, so that time
                // may be blank in this case.
                if (string.IsNullOrEmpty(OnlineExamHolding_ReportDate))
                    entity.OnlineExamHolding_ReportDateTime = null;
                else
                {
                    hour = int.Parse(OnlineExamHolding_ReportTime.Substring(0, 2));
                    minute = int.Parse(OnlineExamHolding_ReportTime.Substring(3, 2));
                    entity.OnlineExamHolding_ReportDateTime = GlobalFunctions.ConvertPersianDateTime(OnlineExamHolding_ReportDate, hour, minute, 0, 0);
                }
                // Description gets the same digit and letter normalization as other free text.
                entity.OnlineExamHolding_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(OnlineExamHolding_Description));

                // The posted exam reference is read only on insert; an update leaves it out of the
                // entity.
                if (OnlineExamHolding_ID != "0")
                    Exm_OnlineExamHolding.UpdateExm_OnlineExamHolding(entity);
                else
                {
                    entity.OnlineExamHolding_OnlineExam_Ref = long.Parse(OnlineExamHolding_OnlineExam_Ref);
                    Exm_OnlineExamHolding.InsertExm_OnlineExamHolding(ref entity);
                }
                TempData["Message"] = "زمان برگزاری ثبت شد.";

                #endregion Server Side Validation
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Lists the questions of exam ID and gives the view the first question's id, or 0 when
        /// there are none or the lookup fails.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult QuestionData(long ID = 0)
        {
            List<Exm_OnlineExamQuestion> Exm_OnlineExamQuestion = new List<Exm_OnlineExamQuestion>();
            ViewBag.OnlineExamID = ID;
            ViewBag.QuestionID = 0;
            try
            {

                #region Get Data

                Exm_OnlineExamQuestion = QuameTia.Exm_OnlineExamQuestion.SelectAllExm_OnlineExamQuestion(ID);
                // Default selection for the view, taken from the first returned question.
                ViewBag.QuestionID = Exm_OnlineExamQuestion.Count > 0 ? Exm_OnlineExamQuestion.First().OnlineExamQuestion_ID : 0;

                #endregion Get Data
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchOnlineExam/OnlineExam/Question.cshtml", Exm_OnlineExamQuestion);
        }

        /// <summary>
        /// Deletes an online-exam question after CanDeleteOnlineExamQuestion reports no dependent
        /// uses, removing its media files from disk first when the question was written here rather
        /// than copied from the bank.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult QuestionDelete(long ID = 0, string returnUrl = "")
        {
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = "/Branch/OnlineExam";
            try
            {
                #region Validation

                // A non-empty result blocks the delete and is shown with its separators trimmed.
                string CanToDelete = Exm_OnlineExamQuestion.CanDeleteOnlineExamQuestion(ID);
                if (!string.IsNullOrEmpty(CanToDelete))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + CanToDelete.Trim('-', ' ');
                    return Redirect(returnUrl);
                }

                #endregion Validation

                #region Delete

                // Files are removed only when Question_Ref is null. A question copied from the
                // bank stores the bank question's own picture, video, audio and answer-picture
                // paths (see QuestionRegister), so deleting them would remove files the bank
                // question still points to.
                Exm_OnlineExamQuestion obj_Exm_OnlineExamQuestion = Exm_OnlineExamQuestion.SelectExm_OnlineExamQuestion(ID);
                if (obj_Exm_OnlineExamQuestion.OnlineExamQuestion_Question_Ref == null)
                {
                    // Each of the four paths is checked for existence before deletion, so empty or
                    // missing entries are skipped without error.
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + obj_Exm_OnlineExamQuestion.OnlineExamQuestion_Picture)))
                        System.IO.File.Delete(Server.MapPath("/Files/" + obj_Exm_OnlineExamQuestion.OnlineExamQuestion_Picture));
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + obj_Exm_OnlineExamQuestion.OnlineExamQuestion_Video)))
                        System.IO.File.Delete(Server.MapPath("/Files/" + obj_Exm_OnlineExamQuestion.OnlineExamQuestion_Video));
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + obj_Exm_OnlineExamQuestion.OnlineExamQuestion_Audio)))
                        System.IO.File.Delete(Server.MapPath("/Files/" + obj_Exm_OnlineExamQuestion.OnlineExamQuestion_Audio));
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + obj_Exm_OnlineExamQuestion.OnlineExamQuestion_AnswerPic)))
                        System.IO.File.Delete(Server.MapPath("/Files/" + obj_Exm_OnlineExamQuestion.OnlineExamQuestion_AnswerPic));
                }

                // The record is deleted after the file cleanup above.
                Exm_OnlineExamQuestion.DeleteExm_OnlineExamQuestion(ID);
                TempData["Message"] = "سوال حذف شد.";

                #endregion Delete
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Inserts or updates a question, with four optional uploads: picture, video, audio and
        /// answer picture. For each, the matching Old* field decides the stored file's fate: empty
        /// means remove it, any other value means keep the stored path unless a new upload replaces
        /// it. A non-zero Question_Ref on insert copies a bank question and its options instead of
        /// using the typed values.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult QuestionRegister(string OnlineExamQuestion_ID = "0"
             , string OnlineExamQuestion_OnlineExam_Ref = "0"
             , string OnlineExamQuestion_Question_Ref = "0"
             , string OnlineExamQuestion_Type = "0"
             , string OnlineExamQuestion_Hardness = "0"
             , string OnlineExamQuestion_Text = ""
             , string OnlineExamQuestion_AnswerText = ""
             , string OnlineExamQuestion_NeedTime = "0"
             , string OnlineExamQuestion_Grade = "0"
             , string OnlineExamQuestion_Penalty = "0"
             , string OnlineExamQuestion_IsLTR = ""
             , string OldPicture = ""
             , HttpPostedFileBase OnlineExamQuestion_Picture = null
             , string OldVideo = ""
             , HttpPostedFileBase OnlineExamQuestion_Video = null
             , string OldAudio = ""
             , HttpPostedFileBase OnlineExamQuestion_Audio = null
             , string OldAnswerPic = ""
             , HttpPostedFileBase OnlineExamQuestion_AnswerPic = null
             , string returnUrl = "/Branch/OnlineExam/Question/Data")
        {
            // Same local-address rule for returnUrl as the other write actions.
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = "/Branch/OnlineExam";
            try
            {
                #region Server Side Validation

                // For an existing question the stored row is loaded first, so fields this form
                // never posts, such as Course_Ref and Question_Ref, and the stored media paths
                // survive the update.
                Exm_OnlineExamQuestion entity = new Exm_OnlineExamQuestion();
                if (OnlineExamQuestion_ID != "0")
                    entity = Exm_OnlineExamQuestion.SelectExm_OnlineExamQuestion(long.Parse(OnlineExamQuestion_ID));
                entity.OnlineExamQuestion_OnlineExam_Ref = int.Parse(OnlineExamQuestion_OnlineExam_Ref);
                entity.OnlineExamQuestion_Text = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(OnlineExamQuestion_Text));
                entity.OnlineExamQuestion_AnswerText = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(OnlineExamQuestion_AnswerText));
                entity.OnlineExamQuestion_Type = byte.Parse(OnlineExamQuestion_Type);
                entity.OnlineExamQuestion_Hardness = byte.Parse(OnlineExamQuestion_Hardness);
                entity.OnlineExamQuestion_NeedTime = int.Parse(OnlineExamQuestion_NeedTime);
                entity.OnlineExamQuestion_Grade = double.Parse(OnlineExamQuestion_Grade);
                entity.OnlineExamQuestion_Penalty = double.Parse(OnlineExamQuestion_Penalty);
                // Checkbox convention: only the posted value "on" counts as true.
                entity.OnlineExamQuestion_IsLTR = OnlineExamQuestion_IsLTR == "on";

                // Both upload checks run before any file is touched, so a rejected upload throws
                // with the stored files and the record unchanged. Pictures must end in one of the
                // listed image extensions, compared in lower case so "PHOTO.JPG" passes; video and
                // audio are refused only when ClassAttachment.IsServerExecutable flags the name.
                if (new[] { OnlineExamQuestion_Picture, OnlineExamQuestion_AnswerPic }.Any(f => f != null && !new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" }.Contains(Path.GetExtension(f.FileName).ToLower())))
                    throw new Exception("فرمت فایل تصویر مجاز نیست.");
                if (new[] { OnlineExamQuestion_Video, OnlineExamQuestion_Audio }.Any(f => f != null && ClassAttachment.IsServerExecutable(f.FileName)))
                    throw new Exception("فرمت فایل مجاز نیست.");
                // An empty OldPicture means the picture was removed in the form, so the stored
                // file is deleted from disk immediately.
                if (string.IsNullOrEmpty(OldPicture)
                    && !string.IsNullOrEmpty(entity.OnlineExamQuestion_Picture)
                    && System.IO.File.Exists(Server.MapPath("/Files/" + entity.OnlineExamQuestion_Picture)))
                    System.IO.File.Delete(Server.MapPath("/Files/" + entity.OnlineExamQuestion_Picture));
                // Turns OldPicture into the path to keep: it stays empty when removal was
                // requested, otherwise it becomes the stored path, whatever text the form posted.
                // The entity carries that path unless a new upload follows.
                OldPicture = string.IsNullOrEmpty(OldPicture) ? OldPicture : entity.OnlineExamQuestion_Picture;
                entity.OnlineExamQuestion_Picture = OldPicture;
                // A new picture goes into a /Files/year/month/day folder, created when missing;
                // the stored value is relative to /Files/.
                if (OnlineExamQuestion_Picture != null)
                {
                    string DatePath = DateTime.Now.Year.ToString()
                                + "/" + DateTime.Now.Month.ToString("00")
                                + "/" + DateTime.Now.Day.ToString("00");
                    string mapPath = "/Files/" + DatePath;
                    if (!Directory.Exists(Server.MapPath(mapPath)))
                        Directory.CreateDirectory(Server.MapPath(mapPath));
                    // File name is the prefix plus two-digit hour, minute and second and
                    // three-digit millisecond, keeping the uploaded extension: a file "scan.PNG"
                    // posted at 09:05:03.042 is saved as "Question090503042.PNG".
                    string FileName = "Question"
                                + DateTime.Now.Hour.ToString("00")
                                + DateTime.Now.Minute.ToString("00")
                                + DateTime.Now.Second.ToString("00")
                                + DateTime.Now.Millisecond.ToString("000")
                                + System.IO.Path.GetExtension(OnlineExamQuestion_Picture.FileName);

                    OnlineExamQuestion_Picture.SaveAs(Server.MapPath(mapPath + "/" + FileName));
                    entity.OnlineExamQuestion_Picture = DatePath + "/" + FileName;
                    // The replaced file is deleted only after SaveAs has succeeded, so a failed
                    // save leaves the previous picture on disk.
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + OldPicture)))
                        System.IO.File.Delete(Server.MapPath("/Files/" + OldPicture));
                }

                // Video follows the same remove, keep and replace steps as the picture, with the
                // QuestionVideo file prefix.
                if (string.IsNullOrEmpty(OldVideo)
                    && !string.IsNullOrEmpty(entity.OnlineExamQuestion_Video)
                    && System.IO.File.Exists(Server.MapPath("/Files/" + entity.OnlineExamQuestion_Video)))
                    System.IO.File.Delete(Server.MapPath("/Files/" + entity.OnlineExamQuestion_Video));
                OldVideo = string.IsNullOrEmpty(OldVideo) ? OldVideo : entity.OnlineExamQuestion_Video;
                entity.OnlineExamQuestion_Video = OldVideo;
                if (OnlineExamQuestion_Video != null)
                {
                    string DatePath = DateTime.Now.Year.ToString()
                                + "/" + DateTime.Now.Month.ToString("00")
                                + "/" + DateTime.Now.Day.ToString("00");
                    string mapPath = "/Files/" + DatePath;
                    if (!Directory.Exists(Server.MapPath(mapPath)))
                        Directory.CreateDirectory(Server.MapPath(mapPath));
                    string FileName = "QuestionVideo"
                                + DateTime.Now.Hour.ToString("00")
                                + DateTime.Now.Minute.ToString("00")
                                + DateTime.Now.Second.ToString("00")
                                + DateTime.Now.Millisecond.ToString("000")
                                + System.IO.Path.GetExtension(OnlineExamQuestion_Video.FileName);

                    OnlineExamQuestion_Video.SaveAs(Server.MapPath(mapPath + "/" + FileName));
                    entity.OnlineExamQuestion_Video = DatePath + "/" + FileName;
                    // As with the picture, the previous video is deleted only after the new one is
                    // saved.
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + OldVideo)))
                        System.IO.File.Delete(Server.MapPath("/Files/" + OldVideo));
                }

                // Audio uses the same remove, keep and replace steps, with the QuestionAudio
                // prefix.
                if (string.IsNullOrEmpty(OldAudio)
                    && !string.IsNullOrEmpty(entity.OnlineExamQuestion_Audio)
                    && System.IO.File.Exists(Server.MapPath("/Files/" + entity.OnlineExamQuestion_Audio)))
                    System.IO.File.Delete(Server.MapPath("/Files/" + entity.OnlineExamQuestion_Audio));
                OldAudio = string.IsNullOrEmpty(OldAudio) ? OldAudio : entity.OnlineExamQuestion_Audio;
                entity.OnlineExamQuestion_Audio = OldAudio;
                if (OnlineExamQuestion_Audio != null)
                {
                    string DatePath = DateTime.Now.Year.ToString()
                                + "/" + DateTime.Now.Month.ToString("00")
                                + "/" + DateTime.Now.Day.ToString("00");
                    string mapPath = "/Files/" + DatePath;
                    if (!Directory.Exists(Server.MapPath(mapPath)))
                        Directory.CreateDirectory(Server.MapPath(mapPath));
                    string FileName = "QuestionAudio"
                                + DateTime.Now.Hour.ToString("00")
                                + DateTime.Now.Minute.ToString("00")
                                + DateTime.Now.Second.ToString("00")
                                + DateTime.Now.Millisecond.ToString("000")
                                + System.IO.Path.GetExtension(OnlineExamQuestion_Audio.FileName);

                    OnlineExamQuestion_Audio.SaveAs(Server.MapPath(mapPath + "/" + FileName));
                    entity.OnlineExamQuestion_Audio = DatePath + "/" + FileName;
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + OldAudio)))
                        System.IO.File.Delete(Server.MapPath("/Files/" + OldAudio));
                }

                // Answer picture uses the same remove, keep and replace steps, with the
                // QuestionAnswer prefix.
                if (string.IsNullOrEmpty(OldAnswerPic)
                    && !string.IsNullOrEmpty(entity.OnlineExamQuestion_AnswerPic)
                    && System.IO.File.Exists(Server.MapPath("/Files/" + entity.OnlineExamQuestion_AnswerPic)))
                    System.IO.File.Delete(Server.MapPath("/Files/" + entity.OnlineExamQuestion_AnswerPic));
                OldAnswerPic = string.IsNullOrEmpty(OldAnswerPic) ? OldAnswerPic : entity.OnlineExamQuestion_AnswerPic;
                entity.OnlineExamQuestion_AnswerPic = OldAnswerPic;
                if (OnlineExamQuestion_AnswerPic != null)
                {
                    string DatePath = DateTime.Now.Year.ToString()
                                + "/" + DateTime.Now.Month.ToString("00")
                                + "/" + DateTime.Now.Day.ToString("00");
                    string mapPath = "/Files/" + DatePath;
                    if (!Directory.Exists(Server.MapPath(mapPath)))
                        Directory.CreateDirectory(Server.MapPath(mapPath));
                    string FileName = "QuestionAnswer"
                                + DateTime.Now.Hour.ToString("00")
                                + DateTime.Now.Minute.ToString("00")
                                + DateTime.Now.Second.ToString("00")
                                + DateTime.Now.Millisecond.ToString("000")
                                + System.IO.Path.GetExtension(OnlineExamQuestion_AnswerPic.FileName);

                    OnlineExamQuestion_AnswerPic.SaveAs(Server.MapPath(mapPath + "/" + FileName));
                    entity.OnlineExamQuestion_AnswerPic = DatePath + "/" + FileName;
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + OldAnswerPic)))
                        System.IO.File.Delete(Server.MapPath("/Files/" + OldAnswerPic));
                }

                // New question. With a bank reference, the bank question's text, answer, type,
                // grading, timing, course and media paths overwrite everything set above from the
                // form, so the inserted row mirrors the bank entry.
                if (OnlineExamQuestion_ID == "0")
                {
                    if (OnlineExamQuestion_Question_Ref != "0")
                    {
                        Exm_Question obj_Exm_Question = Exm_Question.SelectExm_Question(long.Parse(OnlineExamQuestion_Question_Ref));
                        entity.OnlineExamQuestion_AnswerPic = obj_Exm_Question.Question_AnswerPic;
                        entity.OnlineExamQuestion_AnswerText = obj_Exm_Question.Question_AnswerText;
                        entity.OnlineExamQuestion_Audio = obj_Exm_Question.Question_Audio;
                        entity.OnlineExamQuestion_Course_Ref = obj_Exm_Question.Question_Course_Ref;
                        entity.OnlineExamQuestion_Grade = obj_Exm_Question.Question_Grade;
                        entity.OnlineExamQuestion_Hardness = obj_Exm_Question.Question_Hardness;
                        entity.OnlineExamQuestion_IsLTR = obj_Exm_Question.Question_IsLTR;
                        entity.OnlineExamQuestion_NeedTime = obj_Exm_Question.Question_NeedTime;
                        entity.OnlineExamQuestion_Penalty = obj_Exm_Question.Question_Penalty;
                        entity.OnlineExamQuestion_Picture = obj_Exm_Question.Question_Picture;
                        // Recording the bank reference is what later marks this question as
                        // copied: QuestionDelete then keeps its files and OptionData disables
                        // option editing.
                        entity.OnlineExamQuestion_Question_Ref = long.Parse(OnlineExamQuestion_Question_Ref);
                        entity.OnlineExamQuestion_Text = obj_Exm_Question.Question_Text;
                        entity.OnlineExamQuestion_Type = obj_Exm_Question.Question_Type;
                        entity.OnlineExamQuestion_Video = obj_Exm_Question.Question_Video;
                    }

                    // The insert must come before copying options, because each copied option
                    // points at entity.OnlineExamQuestion_ID, read after this ref call.
                    Exm_OnlineExamQuestion.InsertExm_OnlineExamQuestion(ref entity);

                    if (OnlineExamQuestion_Question_Ref != "0")
                    {
                        // Every option of the bank question becomes a new option row with its
                        // text, picture path, feedback and answer flag; the picture path is copied
                        // as text, not the file.
                        List<Exm_QuestionOption> Exm_QuestionOption = QuameTia.Exm_QuestionOption.SelectAllExm_QuestionOption(long.Parse(OnlineExamQuestion_Question_Ref));
                        foreach (Exm_QuestionOption option in Exm_QuestionOption)
                        {
                            Exm_OnlineExamQuestionOption obj_Exm_OnlineExamQuestionOption = new Exm_OnlineExamQuestionOption();
                            obj_Exm_OnlineExamQuestionOption.OnlineExamQuestionOption_Feedback = option.QuestionOption_Feedback;
                            obj_Exm_OnlineExamQuestionOption.OnlineExamQuestionOption_IsAnswer = option.QuestionOption_IsAnswer;
                            obj_Exm_OnlineExamQuestionOption.OnlineExamQuestionOption_OnlineExamQuestion_Ref = entity.OnlineExamQuestion_ID;
                            obj_Exm_OnlineExamQuestionOption.OnlineExamQuestionOption_Picture = option.QuestionOption_Picture;
                            obj_Exm_OnlineExamQuestionOption.OnlineExamQuestionOption_Text = option.QuestionOption_Text;
                            // Each option is inserted on its own; an exception part-way leaves the
                            // question and the options inserted so far in place.
                            Exm_OnlineExamQuestionOption.InsertExm_OnlineExamQuestionOption(ref obj_Exm_OnlineExamQuestionOption);
                        }
                    }
                }
                else
                    Exm_OnlineExamQuestion.UpdateExm_OnlineExamQuestion(entity);
                // Reached only when every step above finished without throwing.
                TempData["Message"] = "سوال ثبت شد.";

                #endregion Server Side Validation
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Lists the options of question ID. CanEdit is true only for questions with no bank
        /// reference, whose options were not copied from the bank.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult OptionData(long ID = 0)
        {
            List<Exm_OnlineExamQuestionOption> Exm_OnlineExamQuestionOption = new List<Exm_OnlineExamQuestionOption>();
            ViewBag.QuestionID = ID;
            // Stays false when the question lookup throws, so editing is off by default.
            ViewBag.CanEdit = false;
            try
            {
                #region Get Data

                Exm_OnlineExamQuestionOption = QuameTia.Exm_OnlineExamQuestionOption.SelectAllExm_OnlineExamQuestionOption(ID);
                // Question lookup happens after the option list loads, so a failure here still
                // leaves the loaded options in the model.
                ViewBag.CanEdit = Exm_OnlineExamQuestion.SelectExm_OnlineExamQuestion(ID).OnlineExamQuestion_Question_Ref == null;

                #endregion Get Data
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchOnlineExam/OnlineExam/Option.cshtml", Exm_OnlineExamQuestionOption);
        }

        /// <summary>
        /// Deletes one option after CanDeleteOnlineExamQuestionOption reports no dependent uses.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult OptionDelete(long ID = 0, string returnUrl = "")
        {
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = "/Branch/OnlineExam";
            try
            {
                #region Validation

                string CanToDelete = Exm_OnlineExamQuestionOption.CanDeleteOnlineExamQuestionOption(ID);
                if (!string.IsNullOrEmpty(CanToDelete))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + CanToDelete.Trim('-', ' ');
                    return Redirect(returnUrl);
                }

                #endregion Validation

                #region Delete

                // The option's picture file is removed when it exists on disk, before the record
                // itself is deleted.
                Exm_OnlineExamQuestionOption obj_Exm_OnlineExamQuestionOption = Exm_OnlineExamQuestionOption.SelectExm_OnlineExamQuestionOption(ID);
                if (System.IO.File.Exists(Server.MapPath("/Files/" + obj_Exm_OnlineExamQuestionOption.OnlineExamQuestionOption_Picture)))
                    System.IO.File.Delete(Server.MapPath("/Files/" + obj_Exm_OnlineExamQuestionOption.OnlineExamQuestionOption_Picture));

                Exm_OnlineExamQuestionOption.DeleteExm_OnlineExamQuestionOption(ID);
                TempData["Message"] = "گزینه حذف شد.";

                #endregion Delete
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Inserts or updates one option with the same load, normalize and remove, keep or replace
        /// picture steps that QuestionRegister uses for each media field.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult OptionRegister(string OnlineExamQuestionOption_ID = "0"
             , string OnlineExamQuestionOption_OnlineExamQuestion_Ref = "0"
             , string OnlineExamQuestionOption_Text = ""
             , string OnlineExamQuestionOption_IsAnswer = ""
             , string OnlineExamQuestionOption_Feedback = ""
             , string OldPicture = ""
             , HttpPostedFileBase OnlineExamQuestionOption_Picture = null
             , string returnUrl = "")
        {
            // Empty returnUrl is the default here, so without a local address posted the redirect
            // goes to /Branch/OnlineExam.
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = "/Branch/OnlineExam";
            try
            {
                #region Server Side Validation

                Exm_OnlineExamQuestionOption entity = new Exm_OnlineExamQuestionOption();
                // Loading the stored option keeps its question reference and picture path on
                // update.
                if (OnlineExamQuestionOption_ID != "0")
                    entity = Exm_OnlineExamQuestionOption.SelectExm_OnlineExamQuestionOption(long.Parse(OnlineExamQuestionOption_ID));
                entity.OnlineExamQuestionOption_Text = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(OnlineExamQuestionOption_Text));
                entity.OnlineExamQuestionOption_Feedback = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(OnlineExamQuestionOption_Feedback));
                entity.OnlineExamQuestionOption_IsAnswer = OnlineExamQuestionOption_IsAnswer == "on";
                // Checked before any file change, so a wrong image extension leaves the stored
                // picture and record as they were.
                if (OnlineExamQuestionOption_Picture != null && !new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" }.Contains(Path.GetExtension(OnlineExamQuestionOption_Picture.FileName).ToLower()))
                    throw new Exception("فرمت فایل تصویر مجاز نیست.");
                // Empty OldPicture means remove: the stored file is deleted at once.
                if (string.IsNullOrEmpty(OldPicture)
                    && !string.IsNullOrEmpty(entity.OnlineExamQuestionOption_Picture)
                    && System.IO.File.Exists(Server.MapPath("/Files/" + entity.OnlineExamQuestionOption_Picture)))
                    System.IO.File.Delete(Server.MapPath("/Files/" + entity.OnlineExamQuestionOption_Picture));
                // Non-empty OldPicture is replaced by the stored path, so the posted text itself
                // is never used as a path.
                OldPicture = string.IsNullOrEmpty(OldPicture) ? OldPicture : entity.OnlineExamQuestionOption_Picture;
                entity.OnlineExamQuestionOption_Picture = OldPicture;
                // New uploads are named with the Option prefix plus hour, minute, second and
                // millisecond, in the dated /Files/ folder.
                if (OnlineExamQuestionOption_Picture != null)
                {
                    string DatePath = DateTime.Now.Year.ToString()
                                + "/" + DateTime.Now.Month.ToString("00")
                                + "/" + DateTime.Now.Day.ToString("00");
                    string mapPath = "/Files/" + DatePath;
                    if (!Directory.Exists(Server.MapPath(mapPath)))
                        Directory.CreateDirectory(Server.MapPath(mapPath));
                    string FileName = "Option"
                                + DateTime.Now.Hour.ToString("00")
                                + DateTime.Now.Minute.ToString("00")
                                + DateTime.Now.Second.ToString("00")
                                + DateTime.Now.Millisecond.ToString("000")
                                + System.IO.Path.GetExtension(OnlineExamQuestionOption_Picture.FileName);

                    OnlineExamQuestionOption_Picture.SaveAs(Server.MapPath(mapPath + "/" + FileName));
                    entity.OnlineExamQuestionOption_Picture = DatePath + "/" + FileName;
                    // The earlier picture is removed only after the new file is saved.
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + OldPicture)))
                        System.IO.File.Delete(Server.MapPath("/Files/" + OldPicture));
                }
                if (OnlineExamQuestionOption_ID != "0")
                    Exm_OnlineExamQuestionOption.UpdateExm_OnlineExamQuestionOption(entity);
                else
                {
                    // The question reference is taken from the form only for new options.
                    entity.OnlineExamQuestionOption_OnlineExamQuestion_Ref = long.Parse(OnlineExamQuestionOption_OnlineExamQuestion_Ref);
                    Exm_OnlineExamQuestionOption.InsertExm_OnlineExamQuestionOption(ref entity);
                }
                TempData["Message"] = "گزینه ثبت شد.";

                #endregion Server Side Validation
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Lists the class links of holding ID; unlike the other lists, no default selected id is
        /// set.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult ClassData(long ID = 0)
        {
            List<Exm_HoldingClassRel> Exm_HoldingClassRel = new List<Exm_HoldingClassRel>();
            ViewBag.HoldingID = ID;
            try
            {

                #region Get Data

                // Any failure leaves the empty list and records the error.
                Exm_HoldingClassRel = QuameTia.Exm_HoldingClassRel.SelectAllExm_HoldingClassRel(ID);

                #endregion Get Data
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchOnlineExam/OnlineExam/Classes.cshtml", Exm_HoldingClassRel);
        }

        /// <summary>
        /// Removes a holding–class link directly, with no dependency check before the delete.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult ClassDelete(long ID = 0, string returnUrl = "")
        {
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = "/Branch/OnlineExam";
            try
            {
                #region Delete

                Exm_HoldingClassRel.DeleteExm_HoldingClassRel(ID);
                TempData["Message"] = "کلاس حذف شد.";

                #endregion Delete
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }

        /// <summary>
        /// Always inserts a new link between a holding and a class; there is no update path.
        /// Unparsable ids throw into the catch before anything is written.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult ClassRegister(string HoldingClassRel_OnlineExamHolding_Ref = "0"
             , string HoldingClassRel_Class_Ref = "0"
             , string returnUrl = "")
        {
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = "/Branch/OnlineExam";
            try
            {
                #region Insert

                Exm_HoldingClassRel entity = new Exm_HoldingClassRel();
                entity.HoldingClassRel_OnlineExamHolding_Ref = long.Parse(HoldingClassRel_OnlineExamHolding_Ref);
                entity.HoldingClassRel_Class_Ref = long.Parse(HoldingClassRel_Class_Ref);
                // Stored as given; this action does no check for an existing identical link.
                Exm_HoldingClassRel.InsertExm_HoldingClassRel(ref entity);
                TempData["Message"] = "کلاس ثبت شد.";

                #endregion Insert
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
    }
}
