/*
 * Company-side management of online exams and the records hanging off them: holding sessions,
 * questions, question options and the links between holdings and classes. Every action needs the
 * Company role. Each list action fills ViewBag values and returns a partial view of rows from the
 * QuameTia data classes. Each register or delete action changes rows, and for questions and
 * options it also changes uploaded media under /Files. It then redirects to returnUrl with a
 * message in TempData. Any exception is caught inside the action, and its message is stored in
 * TempData["Error"] instead of being raised, so the view or redirect is still produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using QuameTia;

namespace Solmedex.Controllers
{
    /// <summary>
    /// All actions follow the same pattern: they turn posted strings into typed values with Parse
    /// calls and normalize text with the two GlobalFunctions conversions. They save through static
    /// Insert, Update or Delete methods on the entity classes. A posted ID of "0" means insert and
    /// any other ID means update.
    /// </summary>
    public class CompanyOnlineExamController : Controller
    {
        /// <summary>
        /// Rows per page for Data. The same value goes to both SelectAllExm_OnlineExam calls and to
        /// GetPageCount, so the page count and the page contents stay consistent.
        /// </summary>
        private int pageSize = 10;
        
        #region OnlineExam
        /// <summary>
        /// Returns the full page that hosts the exam list. It loads no data; the rows come from the
        /// Data partial.
        /// </summary>
        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            return View("~/Views/CompanyOnlineExam/OnlineExam/Index.cshtml");
        }
        
        /// <summary>
        /// Builds one page of the company's exams for department ID, optionally filtered by
        /// Keyword, and returns them as a partial view. If the requested page is past the end, it
        /// loads the last page again. The view receives the department, the keyword, the page
        /// count, the final page index and the first row's exam ID.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(long ID = 0, string PageIndex = "1", string Keyword = "")
        {
            List<Exm_OnlineExam> list = new List<Exm_OnlineExam>();
            ViewBag.DepartmentID = ID;
            ViewBag.Keyword = Keyword;
            // Set before the try so the view always has a value, even when the query below throws.
            ViewBag.OnlineExamID = 0;

            try
            {
                // CompanyID stays 0 when the cookie or its CompanyID entry is missing or empty.
                // The query then runs with 0.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    // The cookie is decrypted before reading, because its values are stored
                    // encrypted. long.Parse throws on a non-numeric value, and the catch below
                    // turns that into an error message.
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(authCookie["CompanyID"]);
                    }
                }

                // Stays null for an empty keyword, so the query gets null rather than an empty
                // string.
                string localKeyword = null;
                if (!string.IsNullOrEmpty(Keyword))
                {
                    // The keyword goes through the same two conversions that Register applies to
                    // saved text, so the search compares text normalized the same way.
                    localKeyword = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Keyword));
                }

                // A non-numeric PageIndex makes int.Parse throw, and the view then gets an empty
                // list plus an error. Zero or negative values are clamped to page 1.
                int localPageIndex = int.Parse(PageIndex);
                if (localPageIndex <= 0)
                {
                    localPageIndex = 1;
                }
                int totalRecords = 0;
                // totalRecords is filled through ref and gives the full match count, not just this
                // page's rows. It is needed to compute the page count.
                list = Exm_OnlineExam.SelectAllExm_OnlineExam(localPageIndex, pageSize, ref totalRecords, CompanyID, ID, null, null, localKeyword);
                int localPageCount = GlobalFunctions.GetPageCount(totalRecords, pageSize);
                // Example: PageIndex "7" with a page count of 3 reloads page 3. When nothing
                // matches, the page count is 0, the condition fails and the empty list is kept.
                if (localPageIndex > localPageCount && localPageCount > 0)
                {
                    localPageIndex = localPageCount;
                    list = Exm_OnlineExam.SelectAllExm_OnlineExam(localPageIndex, pageSize, ref totalRecords, CompanyID, ID, null, null, localKeyword);
                }
                ViewBag.PageCount = localPageCount;
                ViewBag.PageIndex = localPageIndex;
                // The first row's ID on the page, or 0 when the page is empty.
                ViewBag.OnlineExamID = list.Count > 0 ? list.First().OnlineExam_ID : 0;
            }
            catch (Exception ex)
            {
                // The partial view is still returned with whatever list exists, which is empty if
                // the first query failed.
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/CompanyOnlineExam/OnlineExam/Data.cshtml", list);
        }
        
        /// <summary>
        /// Deletes an exam only when CanDeleteOnlineExam returns no blocking message. In every case
        /// it redirects to returnUrl, which must be non-empty because MVC's Redirect rejects an
        /// empty URL.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // A non-empty result lists what still references the exam. The row is then kept
                // and the text is shown to the user.
                string message = Exm_OnlineExam.CanDeleteOnlineExam(ID);
                if (!string.IsNullOrEmpty(message))
                {
                    // The Trim removes leading and trailing dashes and spaces from the dependency
                    // text, so "- Holdings - " becomes "Holdings".
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + message.Trim(new char[] { '-', ' ' });
                    return Redirect(returnUrl);
                }
                // Reached only when nothing blocks the delete. Any failure here lands in the
                // catch, and no success message is set.
                Exm_OnlineExam.DeleteExm_OnlineExam(ID);
                TempData["Message"] = "آزمون آنلاین حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        
        /// <summary>
        /// Inserts or updates one exam from posted form fields. OnlineExam_ID "0" means insert; any
        /// other value updates that ID.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string OnlineExam_ID = "0", string OnlineExam_Department_Ref = "0", string OnlineExam_Type = "0", string OnlineExam_HoldingType = "0", string OnlineExam_Price = "0", string OnlineExam_Name = "", string OnlineExam_QuestionShowType = "", string OnlineExam_ReportType = "0", string OnlineExam_PassScore = "0", string OnlineExam_FailScore = "0", string OnlineExam_Description = "", string OnlineExam_HasPenalty = "", string OnlineExam_RandomQuestion = "", string OnlineExam_RandomOption = "", string OnlineExam_ShowParticipantsInReport = "", string OnlineExam_ShowTotalRankInReport = "", string OnlineExam_ShowLevelInReport = "", string OnlineExam_Archive = "", string returnUrl = "/Company/OnlineExam/Data")
        {
            try
            {
                // Same cookie read as in Data. CompanyID is used only on the insert path.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(authCookie["CompanyID"]);
                    }
                }

                Exm_OnlineExam localExm_OnlineExam = new Exm_OnlineExam();
                // The parsed ID carries the row's identity into UpdateExm_OnlineExam. On insert it
                // is 0.
                localExm_OnlineExam.OnlineExam_ID = long.Parse(OnlineExam_ID);
                localExm_OnlineExam.OnlineExam_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(OnlineExam_Name));
                localExm_OnlineExam.OnlineExam_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(OnlineExam_Description));
                // byte.Parse accepts only 0 to 255. OnlineExam_QuestionShowType defaults to "", so
                // a form that omits it throws a FormatException and the exam is not saved.
                localExm_OnlineExam.OnlineExam_Type = byte.Parse(OnlineExam_Type);
                localExm_OnlineExam.OnlineExam_HoldingType = byte.Parse(OnlineExam_HoldingType);
                // decimal.Parse and float.Parse use the server's current culture, so the decimal
                // separator in Price, PassScore and FailScore must match that culture.
                localExm_OnlineExam.OnlineExam_Price = decimal.Parse(OnlineExam_Price);
                localExm_OnlineExam.OnlineExam_QuestionShowType = byte.Parse(OnlineExam_QuestionShowType);
                localExm_OnlineExam.OnlineExam_ReportType = byte.Parse(OnlineExam_ReportType);
                localExm_OnlineExam.OnlineExam_PassScore = float.Parse(OnlineExam_PassScore);
                localExm_OnlineExam.OnlineExam_FailScore = float.Parse(OnlineExam_FailScore);
                // HTML checkboxes post "on" when checked and send nothing when unchecked. Any
                // other value, including the "" default, gives false.
                localExm_OnlineExam.OnlineExam_HasPenalty = OnlineExam_HasPenalty == "on" ? true : false;
                localExm_OnlineExam.OnlineExam_RandomQuestion = OnlineExam_RandomQuestion == "on" ? true : false;
                localExm_OnlineExam.OnlineExam_RandomOption = OnlineExam_RandomOption == "on" ? true : false;
                localExm_OnlineExam.OnlineExam_ShowParticipantsInReport = OnlineExam_ShowParticipantsInReport == "on" ? true : false;
                localExm_OnlineExam.OnlineExam_ShowTotalRankInReport = OnlineExam_ShowTotalRankInReport == "on" ? true : false;
                localExm_OnlineExam.OnlineExam_ShowLevelInReport = OnlineExam_ShowLevelInReport == "on" ? true : false;
                localExm_OnlineExam.OnlineExam_Archive = OnlineExam_Archive == "on" ? true : false;

                // The string is compared, not the parsed number, so "00" counts as an update of ID
                // 0.
                if (OnlineExam_ID != "0")
                {
                    // The update object never sets company, branch or department. Those values are
                    // not taken from this request.
                    Exm_OnlineExam.UpdateExm_OnlineExam(localExm_OnlineExam);
                }
                else
                {
                    // On insert, the owner is the company from the cookie, branch is left null,
                    // and department comes from the form.
                    localExm_OnlineExam.OnlineExam_Company_Ref = CompanyID;
                    localExm_OnlineExam.OnlineExam_Branch_Ref = null;
                    localExm_OnlineExam.OnlineExam_Department_Ref = long.Parse(OnlineExam_Department_Ref);
                    // The object is passed by ref to the insert call.
                    Exm_OnlineExam.InsertExm_OnlineExam(ref localExm_OnlineExam);
                }
                TempData["Message"] = "آزمون آنلاین ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        #endregion
        
        #region Holding
        /// <summary>
        /// Lists all holding sessions of exam ID as a partial view. It also exposes the first
        /// holding's ID, or 0 when there are none.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult HoldingData(long ID = 0)
        {
            List<Exm_OnlineExamHolding> list = new List<Exm_OnlineExamHolding>();

            ViewBag.OnlineExamID = ID;
            ViewBag.OnlineExamHoldingID = 0;

            try
            {
                // No paging is used here; every holding of the exam is loaded.
                list = Exm_OnlineExamHolding.SelectAllExm_OnlineExamHolding(ID);
                ViewBag.OnlineExamHoldingID = list.Count > 0 ? list.First().OnlineExamHolding_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/CompanyOnlineExam/OnlineExam/Holding.cshtml", list);
        }
        
        /// <summary>
        /// Deletes a holding after the same CanDelete check and dependency-message trimming as
        /// Delete. It then redirects to returnUrl.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult HoldingDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                string message = Exm_OnlineExamHolding.CanDeleteOnlineExamHolding(ID);
                if (!string.IsNullOrEmpty(message))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + message.Trim(new char[] { '-', ' ' });
                    return Redirect(returnUrl);
                }

                Exm_OnlineExamHolding.DeleteExm_OnlineExamHolding(ID);
                TempData["Message"] = "زمان برگزاری حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        
        /// <summary>
        /// Inserts or updates one holding session. One Persian calendar date is combined with a
        /// begin time and an end time, and an optional report date and time are added.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult HoldingRegister(string OnlineExamHolding_ID = "0", string OnlineExamHolding_OnlineExam_Ref = "0", string OnlineExamHolding_Date = "", string OnlineExamHolding_BeginTime = "", string OnlineExamHolding_EndTime = "", string OnlineExamHolding_ReportDate = "", string OnlineExamHolding_ReportTime = "", string OnlineExamHolding_Description = "", string returnUrl = "/Company/OnlineExam/Data")
        {
            try
            {
                // Times are expected as "HH:mm" with two-digit fields. Each "_" becomes "0" before
                // parsing, so "1_:3_" is read as "10:30".
                OnlineExamHolding_BeginTime = OnlineExamHolding_BeginTime.Replace("_", "0");
                OnlineExamHolding_EndTime = OnlineExamHolding_EndTime.Replace("_", "0");
                OnlineExamHolding_ReportTime = OnlineExamHolding_ReportTime.Replace("_", "0");

                Exm_OnlineExamHolding localExm_OnlineExamHolding = new Exm_OnlineExamHolding();
                localExm_OnlineExamHolding.OnlineExamHolding_ID = long.Parse(OnlineExamHolding_ID);
                // Fixed positions are read: for "09:30", Substring(0,2) is "09" (hour 9) and
                // Substring(3,2) is "30" (minute 30). A string shorter than five characters
                // throws, which happens with the "" default.
                int hour = int.Parse(OnlineExamHolding_BeginTime.Substring(0, 2));
                int minute = int.Parse(OnlineExamHolding_BeginTime.Substring(3, 2));
                // The Persian date string and the hour and minute become a DateTime through
                // GlobalFunctions.ConvertPersianDateTime.
                localExm_OnlineExamHolding.OnlineExamHolding_BeginDate = GlobalFunctions.ConvertPersianDateTime(OnlineExamHolding_Date, hour, minute);

                hour = int.Parse(OnlineExamHolding_EndTime.Substring(0, 2));
                minute = int.Parse(OnlineExamHolding_EndTime.Substring(3, 2));
                // The end uses the same OnlineExamHolding_Date as the begin, so a holding always
                // starts and ends on one calendar day.
                localExm_OnlineExamHolding.OnlineExamHolding_EndDate = GlobalFunctions.ConvertPersianDateTime(OnlineExamHolding_Date, hour, minute);

                // An empty report date stores null and leaves ReportTime unread. A non-empty
                // report date requires a well-formed ReportTime.
                if (string.IsNullOrEmpty(OnlineExamHolding_ReportDate))
                {
                    localExm_OnlineExamHolding.OnlineExamHolding_ReportDateTime = null;
                }
                else
                {
                    hour = int.Parse(OnlineExamHolding_ReportTime.Substring(0, 2));
                    minute = int.Parse(OnlineExamHolding_ReportTime.Substring(3, 2));
                    localExm_OnlineExamHolding.OnlineExamHolding_ReportDateTime = GlobalFunctions.ConvertPersianDateTime(OnlineExamHolding_ReportDate, hour, minute);
                }

                localExm_OnlineExamHolding.OnlineExamHolding_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(OnlineExamHolding_Description));

                // On update, the exam link is not set from the form. Only an insert attaches the
                // holding to OnlineExamHolding_OnlineExam_Ref.
                if (OnlineExamHolding_ID != "0")
                {
                    Exm_OnlineExamHolding.UpdateExm_OnlineExamHolding(localExm_OnlineExamHolding);
                }
                else
                {
                    localExm_OnlineExamHolding.OnlineExamHolding_OnlineExam_Ref = long.Parse(OnlineExamHolding_OnlineExam_Ref);
                    Exm_OnlineExamHolding.InsertExm_OnlineExamHolding(ref localExm_OnlineExamHolding);
                }
                TempData["Message"] = "زمان برگزاری ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        #endregion
        
        #region Question
        /// <summary>
        /// Lists all questions of exam ID as a partial view. It also exposes the first question's
        /// ID, or 0 when there are none.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult QuestionData(long ID = 0)
        {
            List<Exm_OnlineExamQuestion> list = new List<Exm_OnlineExamQuestion>();

            ViewBag.OnlineExamID = ID;
            ViewBag.QuestionID = 0;

            try
            {
                list = Exm_OnlineExamQuestion.SelectAllExm_OnlineExamQuestion(ID);
                ViewBag.QuestionID = list.Count > 0 ? list.First().OnlineExamQuestion_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/CompanyOnlineExam/OnlineExam/Question.cshtml", list);
        }
        
        /// <summary>
        /// Deletes a question after the dependency check. For a question not copied from the
        /// question bank, it first deletes its four media files from /Files.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult QuestionDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                string message = Exm_OnlineExamQuestion.CanDeleteOnlineExamQuestion(ID);
                if (!string.IsNullOrEmpty(message))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + message.Trim(new char[] { '-', ' ' });
                    return Redirect(returnUrl);
                }

                // The row is loaded before deleting so its media paths are known. Once the row is
                // gone, the paths cannot be recovered.
                Exm_OnlineExamQuestion localExm_OnlineExamQuestion = Exm_OnlineExamQuestion.SelectExm_OnlineExamQuestion(ID);

                // Media files are removed only for standalone questions. A question copied from
                // the bank holds the bank question's own file paths (see the copy in
                // QuestionRegister), so deleting them would remove the bank's files.
                if (localExm_OnlineExamQuestion.OnlineExamQuestion_Question_Ref == null)
                {
                    // Each stored path is relative to /Files. An empty path maps to the /Files
                    // folder itself, for which File.Exists is false, so nothing is deleted.
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + localExm_OnlineExamQuestion.OnlineExamQuestion_Picture)))
                    {
                        System.IO.File.Delete(Server.MapPath("/Files/" + localExm_OnlineExamQuestion.OnlineExamQuestion_Picture));
                    }
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + localExm_OnlineExamQuestion.OnlineExamQuestion_Video)))
                    {
                        System.IO.File.Delete(Server.MapPath("/Files/" + localExm_OnlineExamQuestion.OnlineExamQuestion_Video));
                    }
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + localExm_OnlineExamQuestion.OnlineExamQuestion_Audio)))
                    {
                        System.IO.File.Delete(Server.MapPath("/Files/" + localExm_OnlineExamQuestion.OnlineExamQuestion_Audio));
                    }
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + localExm_OnlineExamQuestion.OnlineExamQuestion_AnswerPic)))
                    {
                        System.IO.File.Delete(Server.MapPath("/Files/" + localExm_OnlineExamQuestion.OnlineExamQuestion_AnswerPic));
                    }
                }
                Exm_OnlineExamQuestion.DeleteExm_OnlineExamQuestion(ID);
                TempData["Message"] = "سوال حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        
        /// <summary>
        /// Inserts or updates one exam question, including four optional uploads: picture, video,
        /// audio and answer picture. A new question that references a bank question takes its
        /// content and options from the bank instead of the form.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult QuestionRegister(string OnlineExamQuestion_ID = "0", string OnlineExamQuestion_OnlineExam_Ref = "0", string OnlineExamQuestion_Question_Ref = "0", string OnlineExamQuestion_Type = "0", string OnlineExamQuestion_Hardness = "0", string OnlineExamQuestion_Text = "", string OnlineExamQuestion_AnswerText = "", string OnlineExamQuestion_NeedTime = "0", string OnlineExamQuestion_Grade = "0", string OnlineExamQuestion_Penalty = "0", string OnlineExamQuestion_IsLTR = "", string OldPicture = "", HttpPostedFileBase OnlineExamQuestion_Picture = null, string OldVideo = "", HttpPostedFileBase OnlineExamQuestion_Video = null, string OldAudio = "", HttpPostedFileBase OnlineExamQuestion_Audio = null, string OldAnswerPic = "", HttpPostedFileBase OnlineExamQuestion_AnswerPic = null, string returnUrl = "/Company/OnlineExam/Question/Data")
        {
            try
            {
                Exm_OnlineExamQuestion localExm_OnlineExamQuestion = new Exm_OnlineExamQuestion();

                // For an update, the existing row is loaded first. Fields that this form does not
                // post, such as Question_Ref and Course_Ref, keep their stored values, and the old
                // media paths are available to the steps below.
                if (OnlineExamQuestion_ID != "0")
                {
                    localExm_OnlineExamQuestion = Exm_OnlineExamQuestion.SelectExm_OnlineExamQuestion(long.Parse(OnlineExamQuestion_ID));
                }

                // The exam reference is parsed with int.Parse, so an ID above int.MaxValue throws
                // here.
                localExm_OnlineExamQuestion.OnlineExamQuestion_OnlineExam_Ref = int.Parse(OnlineExamQuestion_OnlineExam_Ref);
                localExm_OnlineExamQuestion.OnlineExamQuestion_Text = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(OnlineExamQuestion_Text));
                localExm_OnlineExamQuestion.OnlineExamQuestion_AnswerText = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(OnlineExamQuestion_AnswerText));
                localExm_OnlineExamQuestion.OnlineExamQuestion_Type = byte.Parse(OnlineExamQuestion_Type);
                localExm_OnlineExamQuestion.OnlineExamQuestion_Hardness = byte.Parse(OnlineExamQuestion_Hardness);
                localExm_OnlineExamQuestion.OnlineExamQuestion_NeedTime = int.Parse(OnlineExamQuestion_NeedTime);
                localExm_OnlineExamQuestion.OnlineExamQuestion_Grade = double.Parse(OnlineExamQuestion_Grade);
                localExm_OnlineExamQuestion.OnlineExamQuestion_Penalty = double.Parse(OnlineExamQuestion_Penalty);
                localExm_OnlineExamQuestion.OnlineExamQuestion_IsLTR = OnlineExamQuestion_IsLTR == "on" ? true : false;
                // The answer picture's extension is checked before any file is deleted or saved,
                // so a rejected upload changes nothing on disk. The check ignores case, since the
                // extension is lowercased: ".PNG" passes.
                if (OnlineExamQuestion_AnswerPic != null && !new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" }.Contains(System.IO.Path.GetExtension(OnlineExamQuestion_AnswerPic.FileName).ToLower()))
                    throw new Exception("فرمت فایل تصویر مجاز نیست.");
                // Video and audio files are rejected when ClassAttachment.IsServerExecutable
                // reports their file name as executable. A null upload is skipped.
                if (new[] { OnlineExamQuestion_Video, OnlineExamQuestion_Audio }.Any(f => f != null && ClassAttachment.IsServerExecutable(f.FileName)))
                    throw new Exception("فرمت فایل مجاز نیست.");

                // An empty OldPicture means the form cleared the picture. The stored file is
                // deleted from disk right away, whether or not a new file was uploaded.
                if (string.IsNullOrEmpty(OldPicture) && !string.IsNullOrEmpty(localExm_OnlineExamQuestion.OnlineExamQuestion_Picture))
                {
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + localExm_OnlineExamQuestion.OnlineExamQuestion_Picture)))
                    {
                        System.IO.File.Delete(Server.MapPath("/Files/" + localExm_OnlineExamQuestion.OnlineExamQuestion_Picture));
                    }
                }
                // The result is either "" (cleared) or the stored path (kept). The posted text
                // itself is never written to the row; it only decides between these two cases.
                OldPicture = string.IsNullOrEmpty(OldPicture) ? OldPicture : localExm_OnlineExamQuestion.OnlineExamQuestion_Picture;
                localExm_OnlineExamQuestion.OnlineExamQuestion_Picture = OldPicture;
                // A new upload replaces whatever the previous step left. The old file is removed
                // only after the new one is saved.
                if (OnlineExamQuestion_Picture != null)
                {
                    // Uploads go into a "year/MM/dd" subfolder of /Files, which is created on
                    // first use that day.
                    string folder = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string filePath = "/Files/" + folder;
                    if (!System.IO.Directory.Exists(Server.MapPath(filePath)))
                    {
                        System.IO.Directory.CreateDirectory(Server.MapPath(filePath));
                    }
                    // Picture uploads accept only common image extensions. Any other extension
                    // throws, and the catch turns it into the error message.
                    if (!new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" }.Contains(System.IO.Path.GetExtension(OnlineExamQuestion_Picture.FileName).ToLower()))
                    {
                        throw new Exception("فرمت فایل تصویر مجاز نیست.");
                    }
                    // The name is "Question" plus hour, minute, second and millisecond, plus the
                    // original extension. At 14:05:09.042, a .png upload becomes
                    // "Question140509042.png". Two uploads in the same millisecond would get the
                    // same name.
                    string fileName = "Question" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + System.IO.Path.GetExtension(OnlineExamQuestion_Picture.FileName);
                    OnlineExamQuestion_Picture.SaveAs(Server.MapPath(filePath + "/" + fileName));
                    // The row stores the path relative to /Files, such as
                    // "year/MM/dd/Question140509042.png". All the MapPath calls prefix "/Files/"
                    // back onto it.
                    localExm_OnlineExamQuestion.OnlineExamQuestion_Picture = folder + "/" + fileName;
                    // OldPicture here is the kept path or "". With "", the path maps to the /Files
                    // folder, File.Exists is false, and nothing is deleted.
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + OldPicture)))
                    {
                        System.IO.File.Delete(Server.MapPath("/Files/" + OldPicture));
                    }
                }

                // Same clear, keep and replace sequence as for the picture, applied to the video.
                // No extension whitelist applies beyond the executable check above.
                if (string.IsNullOrEmpty(OldVideo) && !string.IsNullOrEmpty(localExm_OnlineExamQuestion.OnlineExamQuestion_Video))
                {
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + localExm_OnlineExamQuestion.OnlineExamQuestion_Video)))
                    {
                        System.IO.File.Delete(Server.MapPath("/Files/" + localExm_OnlineExamQuestion.OnlineExamQuestion_Video));
                    }
                }
                OldVideo = string.IsNullOrEmpty(OldVideo) ? OldVideo : localExm_OnlineExamQuestion.OnlineExamQuestion_Video;
                localExm_OnlineExamQuestion.OnlineExamQuestion_Video = OldVideo;
                if (OnlineExamQuestion_Video != null)
                {
                    string folder = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string filePath = "/Files/" + folder;
                    if (!System.IO.Directory.Exists(Server.MapPath(filePath)))
                    {
                        System.IO.Directory.CreateDirectory(Server.MapPath(filePath));
                    }
                    // The "QuestionVideo" prefix keeps video names apart from pictures saved in
                    // the same millisecond.
                    string fileName = "QuestionVideo" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + System.IO.Path.GetExtension(OnlineExamQuestion_Video.FileName);
                    OnlineExamQuestion_Video.SaveAs(Server.MapPath(filePath + "/" + fileName));
                    localExm_OnlineExamQuestion.OnlineExamQuestion_Video = folder + "/" + fileName;
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + OldVideo)))
                    {
                        System.IO.File.Delete(Server.MapPath("/Files/" + OldVideo));
                    }
                }

                // Same sequence for the audio file, with the "QuestionAudio" prefix.
                if (string.IsNullOrEmpty(OldAudio) && !string.IsNullOrEmpty(localExm_OnlineExamQuestion.OnlineExamQuestion_Audio))
                {
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + localExm_OnlineExamQuestion.OnlineExamQuestion_Audio)))
                    {
                        System.IO.File.Delete(Server.MapPath("/Files/" + localExm_OnlineExamQuestion.OnlineExamQuestion_Audio));
                    }
                }
                OldAudio = string.IsNullOrEmpty(OldAudio) ? OldAudio : localExm_OnlineExamQuestion.OnlineExamQuestion_Audio;
                localExm_OnlineExamQuestion.OnlineExamQuestion_Audio = OldAudio;
                if (OnlineExamQuestion_Audio != null)
                {
                    string folder = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string filePath = "/Files/" + folder;
                    if (!System.IO.Directory.Exists(Server.MapPath(filePath)))
                    {
                        System.IO.Directory.CreateDirectory(Server.MapPath(filePath));
                    }
                    string fileName = "QuestionAudio" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + System.IO.Path.GetExtension(OnlineExamQuestion_Audio.FileName);
                    OnlineExamQuestion_Audio.SaveAs(Server.MapPath(filePath + "/" + fileName));
                    localExm_OnlineExamQuestion.OnlineExamQuestion_Audio = folder + "/" + fileName;
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + OldAudio)))
                    {
                        System.IO.File.Delete(Server.MapPath("/Files/" + OldAudio));
                    }
                }

                // Same sequence for the answer picture, whose extension was already checked before
                // any file work.
                if (string.IsNullOrEmpty(OldAnswerPic) && !string.IsNullOrEmpty(localExm_OnlineExamQuestion.OnlineExamQuestion_AnswerPic))
                {
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + localExm_OnlineExamQuestion.OnlineExamQuestion_AnswerPic)))
                    {
                        System.IO.File.Delete(Server.MapPath("/Files/" + localExm_OnlineExamQuestion.OnlineExamQuestion_AnswerPic));
                    }
                }
                OldAnswerPic = string.IsNullOrEmpty(OldAnswerPic) ? OldAnswerPic : localExm_OnlineExamQuestion.OnlineExamQuestion_AnswerPic;
                localExm_OnlineExamQuestion.OnlineExamQuestion_AnswerPic = OldAnswerPic;
                if (OnlineExamQuestion_AnswerPic != null)
                {
                    string folder = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string filePath = "/Files/" + folder;
                    if (!System.IO.Directory.Exists(Server.MapPath(filePath)))
                    {
                        System.IO.Directory.CreateDirectory(Server.MapPath(filePath));
                    }
                    string fileName = "QuestionAnswer" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + System.IO.Path.GetExtension(OnlineExamQuestion_AnswerPic.FileName);
                    OnlineExamQuestion_AnswerPic.SaveAs(Server.MapPath(filePath + "/" + fileName));
                    localExm_OnlineExamQuestion.OnlineExamQuestion_AnswerPic = folder + "/" + fileName;
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + OldAnswerPic)))
                    {
                        System.IO.File.Delete(Server.MapPath("/Files/" + OldAnswerPic));
                    }
                }

                // The copy from the bank happens only on insert. Updates save the merged form
                // values directly.
                if (OnlineExamQuestion_ID == "0")
                {
                    // A non-"0" bank reference overwrites the content, scoring and media paths set
                    // above with the bank question's values. The media paths are shared with the
                    // bank rather than duplicated.
                    if (OnlineExamQuestion_Question_Ref != "0")
                    {
                        Exm_Question localExm_Question = Exm_Question.SelectExm_Question(long.Parse(OnlineExamQuestion_Question_Ref));
                        localExm_OnlineExamQuestion.OnlineExamQuestion_AnswerPic = localExm_Question.Question_AnswerPic;
                        localExm_OnlineExamQuestion.OnlineExamQuestion_AnswerText = localExm_Question.Question_AnswerText;
                        localExm_OnlineExamQuestion.OnlineExamQuestion_Audio = localExm_Question.Question_Audio;
                        localExm_OnlineExamQuestion.OnlineExamQuestion_Course_Ref = localExm_Question.Question_Course_Ref;
                        localExm_OnlineExamQuestion.OnlineExamQuestion_Grade = localExm_Question.Question_Grade;
                        localExm_OnlineExamQuestion.OnlineExamQuestion_Hardness = localExm_Question.Question_Hardness;
                        localExm_OnlineExamQuestion.OnlineExamQuestion_IsLTR = localExm_Question.Question_IsLTR;
                        localExm_OnlineExamQuestion.OnlineExamQuestion_NeedTime = localExm_Question.Question_NeedTime;
                        localExm_OnlineExamQuestion.OnlineExamQuestion_Penalty = localExm_Question.Question_Penalty;
                        localExm_OnlineExamQuestion.OnlineExamQuestion_Picture = localExm_Question.Question_Picture;
                        localExm_OnlineExamQuestion.OnlineExamQuestion_Question_Ref = long.Parse(OnlineExamQuestion_Question_Ref);
                        localExm_OnlineExamQuestion.OnlineExamQuestion_Text = localExm_Question.Question_Text;
                        localExm_OnlineExamQuestion.OnlineExamQuestion_Type = localExm_Question.Question_Type;
                        localExm_OnlineExamQuestion.OnlineExamQuestion_Video = localExm_Question.Question_Video;
                    }
                    // The question is inserted before its options. The options below link to it
                    // through OnlineExamQuestion_ID as it stands after this by-ref call.
                    Exm_OnlineExamQuestion.InsertExm_OnlineExamQuestion(ref localExm_OnlineExamQuestion);

                    // Each option of the bank question is copied into a new exam option row. These
                    // options also reuse the bank's picture paths.
                    if (OnlineExamQuestion_Question_Ref != "0")
                    {
                        foreach (Exm_QuestionOption item in Exm_QuestionOption.SelectAllExm_QuestionOption(long.Parse(OnlineExamQuestion_Question_Ref)))
                        {
                            Exm_OnlineExamQuestionOption localExm_OnlineExamQuestionOption = new Exm_OnlineExamQuestionOption();
                            localExm_OnlineExamQuestionOption.OnlineExamQuestionOption_Feedback = item.QuestionOption_Feedback;
                            localExm_OnlineExamQuestionOption.OnlineExamQuestionOption_IsAnswer = item.QuestionOption_IsAnswer;
                            localExm_OnlineExamQuestionOption.OnlineExamQuestionOption_OnlineExamQuestion_Ref = localExm_OnlineExamQuestion.OnlineExamQuestion_ID;
                            localExm_OnlineExamQuestionOption.OnlineExamQuestionOption_Picture = item.QuestionOption_Picture;
                            localExm_OnlineExamQuestionOption.OnlineExamQuestionOption_Text = item.QuestionOption_Text;
                            Exm_OnlineExamQuestionOption.InsertExm_OnlineExamQuestionOption(ref localExm_OnlineExamQuestionOption);
                        }
                    }
                }
                else
                {
                    // An update never copies options. Options of an existing question change only
                    // through the option actions.
                    Exm_OnlineExamQuestion.UpdateExm_OnlineExamQuestion(localExm_OnlineExamQuestion);
                }
                TempData["Message"] = "سوال ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        #endregion
        
        #region OnlineExamQuestionOption
        /// <summary>
        /// Lists the options of question ID as a partial view. CanEdit tells the view whether the
        /// question is standalone, meaning it has a null Question_Ref.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult OptionData(long ID = 0)
        {
            List<Exm_OnlineExamQuestionOption> list = new List<Exm_OnlineExamQuestionOption>();
            ViewBag.QuestionID = ID;

            // Defaults to false, so a failed lookup below leaves the options read-only.
            ViewBag.CanEdit = false;
            try
            {
                list = Exm_OnlineExamQuestionOption.SelectAllExm_OnlineExamQuestionOption(ID);

                // A bank-copied question gives false, which matches QuestionDelete leaving
                // bank-owned files untouched for such questions.
                ViewBag.CanEdit = Exm_OnlineExamQuestion.SelectExm_OnlineExamQuestion(ID).OnlineExamQuestion_Question_Ref == null ? true : false;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/CompanyOnlineExam/OnlineExam/Option.cshtml", list);
        }
        
        /// <summary>
        /// Deletes an option after the dependency check, removing its picture file first. Unlike
        /// QuestionDelete, this does not check whether the picture path belongs to a bank option.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult OptionDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                string message = Exm_OnlineExamQuestionOption.CanDeleteOnlineExamQuestionOption(ID);
                if (!string.IsNullOrEmpty(message))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + message.Trim(new char[] { '-', ' ' });
                    return Redirect(returnUrl);
                }

                // The row is read before deleting so its picture path is still known.
                Exm_OnlineExamQuestionOption localExm_OnlineExamQuestionOption = Exm_OnlineExamQuestionOption.SelectExm_OnlineExamQuestionOption(ID);
                if (System.IO.File.Exists(Server.MapPath("/Files/" + localExm_OnlineExamQuestionOption.OnlineExamQuestionOption_Picture)))
                {
                    System.IO.File.Delete(Server.MapPath("/Files/" + localExm_OnlineExamQuestionOption.OnlineExamQuestionOption_Picture));
                }
                Exm_OnlineExamQuestionOption.DeleteExm_OnlineExamQuestionOption(ID);
                TempData["Message"] = "گزینه حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        
        /// <summary>
        /// Inserts or updates one option, with an optional picture. It uses the same clear, keep
        /// and replace file steps as the question picture.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult OptionRegister(string OnlineExamQuestionOption_ID = "0", string OnlineExamQuestionOption_OnlineExamQuestion_Ref = "0", string OnlineExamQuestionOption_Text = "", string OnlineExamQuestionOption_IsAnswer = "", string OnlineExamQuestionOption_Feedback = "", string OldPicture = "", HttpPostedFileBase OnlineExamQuestionOption_Picture = null, string returnUrl = "")
        {
            try
            {
                // For an update, the stored option is loaded so its current picture path and
                // question link are kept.
                Exm_OnlineExamQuestionOption localExm_OnlineExamQuestionOption = new Exm_OnlineExamQuestionOption();
                if (OnlineExamQuestionOption_ID != "0")
                {
                    localExm_OnlineExamQuestionOption = Exm_OnlineExamQuestionOption.SelectExm_OnlineExamQuestionOption(long.Parse(OnlineExamQuestionOption_ID));
                }

                localExm_OnlineExamQuestionOption.OnlineExamQuestionOption_Text = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(OnlineExamQuestionOption_Text));
                localExm_OnlineExamQuestionOption.OnlineExamQuestionOption_Feedback = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(OnlineExamQuestionOption_Feedback));
                localExm_OnlineExamQuestionOption.OnlineExamQuestionOption_IsAnswer = OnlineExamQuestionOption_IsAnswer == "on" ? true : false;

                // An empty OldPicture clears the option's picture and deletes the stored file.
                if (string.IsNullOrEmpty(OldPicture) && !string.IsNullOrEmpty(localExm_OnlineExamQuestionOption.OnlineExamQuestionOption_Picture))
                {
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + localExm_OnlineExamQuestionOption.OnlineExamQuestionOption_Picture)))
                    {
                        System.IO.File.Delete(Server.MapPath("/Files/" + localExm_OnlineExamQuestionOption.OnlineExamQuestionOption_Picture));
                    }
                }
                // Leaves "" when cleared, or the stored path when kept. The posted value is never
                // stored.
                OldPicture = string.IsNullOrEmpty(OldPicture) ? OldPicture : localExm_OnlineExamQuestionOption.OnlineExamQuestionOption_Picture;
                localExm_OnlineExamQuestionOption.OnlineExamQuestionOption_Picture = OldPicture;
                if (OnlineExamQuestionOption_Picture != null)
                {
                    string folder = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string filePath = "/Files/" + folder;
                    if (!System.IO.Directory.Exists(Server.MapPath(filePath)))
                    {
                        System.IO.Directory.CreateDirectory(Server.MapPath(filePath));
                    }
                    // Only image extensions pass, checked case-insensitively. Any other extension
                    // throws before the file is saved.
                    if (!new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" }.Contains(System.IO.Path.GetExtension(OnlineExamQuestionOption_Picture.FileName).ToLower()))
                    {
                        throw new Exception("فرمت فایل تصویر مجاز نیست.");
                    }
                    // The name is "Option" plus a time stamp down to the millisecond, plus the
                    // original extension. For example: "Option140509042.jpg".
                    string fileName = "Option" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + System.IO.Path.GetExtension(OnlineExamQuestionOption_Picture.FileName);
                    OnlineExamQuestionOption_Picture.SaveAs(Server.MapPath(filePath + "/" + fileName));
                    localExm_OnlineExamQuestionOption.OnlineExamQuestionOption_Picture = folder + "/" + fileName;
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + OldPicture)))
                    {
                        System.IO.File.Delete(Server.MapPath("/Files/" + OldPicture));
                    }
                }

                if (OnlineExamQuestionOption_ID != "0")
                {
                    Exm_OnlineExamQuestionOption.UpdateExm_OnlineExamQuestionOption(localExm_OnlineExamQuestionOption);
                }
                else
                {
                    // The parent question link is set only on insert. An update keeps the stored
                    // link.
                    localExm_OnlineExamQuestionOption.OnlineExamQuestionOption_OnlineExamQuestion_Ref = long.Parse(OnlineExamQuestionOption_OnlineExamQuestion_Ref);
                    Exm_OnlineExamQuestionOption.InsertExm_OnlineExamQuestionOption(ref localExm_OnlineExamQuestionOption);
                }
                TempData["Message"] = "گزینه ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        #endregion
        
        #region HoldingClassRel
        /// <summary>
        /// Lists the classes linked to holding ID as a partial view.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult ClassData(long ID = 0)
        {
            List<Exm_HoldingClassRel> list = new List<Exm_HoldingClassRel>();
            ViewBag.HoldingID = ID;

            try
            {
                list = Exm_HoldingClassRel.SelectAllExm_HoldingClassRel(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/CompanyOnlineExam/OnlineExam/Classes.cshtml", list);
        }
        
        /// <summary>
        /// Deletes the link row directly, with no dependency check, then redirects to returnUrl.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult ClassDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                Exm_HoldingClassRel.DeleteExm_HoldingClassRel(ID);
                TempData["Message"] = "کلاس حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        
        /// <summary>
        /// Creates one link between a holding and a class from two posted IDs. A missing or
        /// non-numeric ID fails long.Parse, and the catch reports the error.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult ClassRegister(string HoldingClassRel_OnlineExamHolding_Ref = "0", string HoldingClassRel_Class_Ref = "0", string returnUrl = "")
        {
            try
            {
                Exm_HoldingClassRel localExm_HoldingClassRel = new Exm_HoldingClassRel();
                localExm_HoldingClassRel.HoldingClassRel_OnlineExamHolding_Ref = long.Parse(HoldingClassRel_OnlineExamHolding_Ref);
                localExm_HoldingClassRel.HoldingClassRel_Class_Ref = long.Parse(HoldingClassRel_Class_Ref);
                // Only inserts are done here; an existing link can be changed only by deleting it
                // and adding a new one.
                Exm_HoldingClassRel.InsertExm_HoldingClassRel(ref localExm_HoldingClassRel);
                TempData["Message"] = "کلاس ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(returnUrl);
        }
        #endregion
    }
}
