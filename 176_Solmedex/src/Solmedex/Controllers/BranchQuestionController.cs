/*
 * Serves the Branch-role pages that manage exam questions, their categories and their answer
 * options. List actions return partial views, and write actions redirect back to a local return
 * URL with the outcome in TempData. Actions that scope data read BranchID, and for categories
 * CompanyID, from the "Solmedex" request cookie after CookieSecurityProvider.Decrypt; if the
 * cookie or value is missing they default to 0. Uploaded media go under /Files in year/month/day
 * folders, and the record stores the path relative to /Files. Any exception is caught and its
 * message put in TempData["Error"], so the view or redirect is still returned.
 */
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
    /// Holds no fields; each action rebuilds its branch and company context from the request
    /// cookie, so the actions don't depend on being called in any order.
    /// </summary>
    public class BranchQuestionController : Controller
    {
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // Renders the fixed view path with no model and runs no query.
            return View("~/Views/BranchOnlineExam/Question/Index.cshtml");
        }
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(long ID = 0)
        {
            List<Exm_Question> model = new List<Exm_Question>();
            // Echoes the requested category ID to the view; QuestionID is set to 0 first so the
            // view still has a value if the query below throws.
            ViewBag.QuestionCategoryID = ID;
            ViewBag.QuestionID = 0;
            try
            {
                long BranchID = 0;
                // With no cookie, BranchID stays 0 and is still passed to the query as the branch
                // filter.
                if (Request.Cookies["Solmedex"] != null && HttpContext.Request.Cookies.Get("Solmedex") != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(HttpContext.Request.Cookies.Get("Solmedex"));
                    // A non-numeric BranchID makes long.Parse throw; the catch then leaves model
                    // as the empty list created above.
                    if (!String.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }
                // Passes null as the third filter argument, where Select passes false for the same
                // parameter.
                model = Exm_Question.SelectAllExm_Question(ID, BranchID, null);
                // The view gets the first question's ID, or 0 for an empty list; for returned rows
                // with IDs 7 then 9 it gets 7.
                ViewBag.QuestionID = model.Count > 0 ? model.First().Question_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchOnlineExam/Question/Data.cshtml", model);
        }
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // A non-empty result means the question is still in use, so neither the row nor
                // its files are touched.
                string Error = Exm_Question.CanDeleteQuestion(ID);
                // Leading and trailing '-' and spaces are trimmed before appending, so "- Exam A
                // -" becomes "Exam A".
                if (!String.IsNullOrEmpty(Error))
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Error.Trim(new char[] { '-', ' ' });
                else
                {
                    // The row is loaded first because its stored relative paths are needed to find
                    // the four media files on disk.
                    Exm_Question model = Exm_Question.SelectExm_Question(ID);
                    // An empty stored path maps to the /Files folder itself, and File.Exists
                    // returns false for a directory, so no delete is attempted for an empty slot.
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + model.Question_Picture)))
                        System.IO.File.Delete(Server.MapPath("/Files/" + model.Question_Picture));
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + model.Question_Video)))
                        System.IO.File.Delete(Server.MapPath("/Files/" + model.Question_Video));
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + model.Question_Audio)))
                        System.IO.File.Delete(Server.MapPath("/Files/" + model.Question_Audio));
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + model.Question_AnswerPic)))
                        System.IO.File.Delete(Server.MapPath("/Files/" + model.Question_AnswerPic));
                    // Files are removed before the row, so if this call throws, the files are
                    // already gone and only the error message is shown.
                    Exm_Question.DeleteExm_Question(ID);
                    TempData["Message"] = "سوال حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Only a local URL is followed; an empty or external returnUrl goes to
            // /Branch/Question.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Question");
        }
        /// <summary>
        /// Creates a question when Question_ID is "0" and updates it otherwise. Numeric fields
        /// arrive as strings and are parsed here, and checkboxes count as ticked only when they
        /// equal "on". Each of the four media slots pairs an upload with an Old* field: an empty
        /// Old* value clears the stored file, a non-empty one keeps it, and a new upload replaces
        /// it.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Question_ID = "0",
            string Question_QuestionCategory_Ref = "0",
            string Question_Type = "0",
            string Question_Hardness = "0",
            string Question_Text = "",
            string Question_AnswerText = "",
            string Question_NeedTime = "0",
            string Question_IsLTR = "",
            string Question_Archive = "",
            string OldPicture = "",
            HttpPostedFileBase Question_Picture = null,
            string OldVideo = "",
            HttpPostedFileBase Question_Video = null,
            string OldAudio = "",
            HttpPostedFileBase Question_Audio = null,
            string OldAnswerPic = "",
            HttpPostedFileBase Question_AnswerPic = null,
            string returnUrl = "/Branch/Question/Data")
        {
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null && HttpContext.Request.Cookies.Get("Solmedex") != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(HttpContext.Request.Cookies.Get("Solmedex"));
                    if (!String.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }
                Exm_Question model = new Exm_Question();
                // For an edit, the same in-use check as Delete applies and returns early, so a
                // question that is already referenced can't be changed.
                if (Question_ID != "0")
                {
                    string Error = Exm_Question.CanDeleteQuestion(long.Parse(Question_ID));
                    if (!String.IsNullOrEmpty(Error))
                    {
                        TempData["Error"] = "امکان ویرایش اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Error.Trim(new char[] { '-', ' ' });
                        return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Question");
                    }
                    // Starting from the stored row keeps fields this form doesn't post, such as
                    // Question_Branch_Ref, and supplies the stored media paths that the Old* logic
                    // below relies on.
                    model = Exm_Question.SelectExm_Question(long.Parse(Question_ID));
                }
                // Any non-numeric field throws FormatException here or in the parses below; the
                // catch reports it, and nothing on disk or in the database has changed yet.
                model.Question_ID = long.Parse(Question_ID);
                model.Question_QuestionCategory_Ref = int.Parse(Question_QuestionCategory_Ref);
                // Text first goes through PersianArabicNumberToEnglish and then through
                // ArabicToPersian before it is stored.
                model.Question_Text = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Question_Text));
                model.Question_AnswerText = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Question_AnswerText));
                // byte.Parse limits Type and Hardness to 0–255, so "300" throws OverflowException.
                model.Question_Type = byte.Parse(Question_Type);
                model.Question_Hardness = byte.Parse(Question_Hardness);
                model.Question_NeedTime = int.Parse(Question_NeedTime);
                // A checkbox posts "on" only when ticked and nothing when clear, so the default ""
                // gives false.
                model.Question_Archive = Question_Archive == "on";
                model.Question_IsLTR = Question_IsLTR == "on";
                // Both image slots need one of the listed extensions, compared in lower case:
                // "A.PNG" passes, while "a.svg" or a name with no extension fails. Validation runs
                // before any file is deleted or saved, so a rejected upload leaves the disk and
                // the record unchanged.
                if (new[] { Question_Picture, Question_AnswerPic }.Any(f => f != null && !new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" }.Contains(Path.GetExtension(f.FileName).ToLower())))
                    throw new Exception("فرمت فایل تصویر مجاز نیست.");
                // Video and audio are checked only with ClassAttachment.IsServerExecutable, not
                // against a list of media extensions.
                if (new[] { Question_Video, Question_Audio }.Any(f => f != null && ClassAttachment.IsServerExecutable(f.FileName)))
                    throw new Exception("فرمت فایل مجاز نیست.");
                #region Picture
                // An empty OldPicture means the form cleared the picture, so the stored file is
                // deleted at once, even if no new upload follows.
                if (String.IsNullOrEmpty(OldPicture) && !String.IsNullOrEmpty(model.Question_Picture) && System.IO.File.Exists(Server.MapPath("/Files/" + model.Question_Picture)))
                    System.IO.File.Delete(Server.MapPath("/Files/" + model.Question_Picture));
                // A non-empty OldPicture is replaced by the stored path, so the client's text is
                // never used as a path. The result is the stored path when keeping and "" when
                // clearing.
                OldPicture = String.IsNullOrEmpty(OldPicture) ? OldPicture : model.Question_Picture;
                model.Question_Picture = OldPicture;
                // A new upload overrides the path chosen above, whether it was kept or cleared.
                if (Question_Picture != null)
                {
                    // The folder is built from the current date with month and day padded to two
                    // digits, so month 3, day 7 gives "/03/07" after the year.
                    string FolderForSaveFiles = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string AddressForSaveFiles = "/Files/" + FolderForSaveFiles;
                    if (!Directory.Exists(Server.MapPath(AddressForSaveFiles)))
                        Directory.CreateDirectory(Server.MapPath(AddressForSaveFiles));
                    // The name is the prefix, then hour, minute, second and millisecond, then the
                    // original extension, e.g. "Question" + "143005123" + ".png". The
                    // slot-specific prefixes keep files saved in the same request from sharing a
                    // name.
                    string name = "Question" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + Path.GetExtension(Question_Picture.FileName);
                    Question_Picture.SaveAs(Server.MapPath(AddressForSaveFiles + "/" + name));
                    // The stored path is relative to /Files, which is why every delete in this
                    // controller prepends "/Files/".
                    model.Question_Picture = FolderForSaveFiles + "/" + name;

                    // The previous file is deleted only after the new one is saved. When
                    // OldPicture is "", the path resolves to the /Files folder and File.Exists is
                    // false.
                    if (System.IO.File.Exists(Server.MapPath("/Files/" + OldPicture)))
                        System.IO.File.Delete(Server.MapPath("/Files/" + OldPicture));
                }
                #endregion
                #region Video
                // Video follows the same clear, keep or replace rules as the picture: an empty
                // OldVideo deletes the stored video now.
                if (String.IsNullOrEmpty(OldVideo) && !String.IsNullOrEmpty(model.Question_Video) && System.IO.File.Exists(Server.MapPath("/Files/" + model.Question_Video)))
                    System.IO.File.Delete(Server.MapPath("/Files/" + model.Question_Video));
                // Keeping yields the stored path and clearing yields "", just as for the picture.
                OldVideo = String.IsNullOrEmpty(OldVideo) ? OldVideo : model.Question_Video;
                model.Question_Video = OldVideo;
                if (Question_Video != null)
                {
                    string FolderForSaveFiles = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string AddressForSaveFiles = "/Files/" + FolderForSaveFiles;
                    if (!Directory.Exists(Server.MapPath(AddressForSaveFiles)))
                        Directory.CreateDirectory(Server.MapPath(AddressForSaveFiles));
                    // The "QuestionVideo" prefix keeps this name distinct from an image saved in
                    // the same millisecond.
                    string name = "QuestionVideo" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + Path.GetExtension(Question_Video.FileName);
                    Question_Video.SaveAs(Server.MapPath(AddressForSaveFiles + "/" + name));
                    model.Question_Video = FolderForSaveFiles + "/" + name;

                    if (System.IO.File.Exists(Server.MapPath("/Files/" + OldVideo)))
                        System.IO.File.Delete(Server.MapPath("/Files/" + OldVideo));
                }
                #endregion
                #region Audio
                // Audio follows the same clear, keep or replace rules; an empty OldAudio deletes
                // the stored audio file.
                if (String.IsNullOrEmpty(OldAudio) && !String.IsNullOrEmpty(model.Question_Audio) && System.IO.File.Exists(Server.MapPath("/Files/" + model.Question_Audio)))
                    System.IO.File.Delete(Server.MapPath("/Files/" + model.Question_Audio));
                // Keeping yields the stored path and clearing yields "".
                OldAudio = String.IsNullOrEmpty(OldAudio) ? OldAudio : model.Question_Audio;
                model.Question_Audio = OldAudio;
                if (Question_Audio != null)
                {
                    string FolderForSaveFiles = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string AddressForSaveFiles = "/Files/" + FolderForSaveFiles;
                    if (!Directory.Exists(Server.MapPath(AddressForSaveFiles)))
                        Directory.CreateDirectory(Server.MapPath(AddressForSaveFiles));
                    string name = "QuestionAudio" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + Path.GetExtension(Question_Audio.FileName);
                    Question_Audio.SaveAs(Server.MapPath(AddressForSaveFiles + "/" + name));
                    model.Question_Audio = FolderForSaveFiles + "/" + name;

                    if (System.IO.File.Exists(Server.MapPath("/Files/" + OldAudio)))
                        System.IO.File.Delete(Server.MapPath("/Files/" + OldAudio));
                }
                #endregion
                #region AnswerPicture
                // The answer picture follows the same rules; an empty OldAnswerPic deletes the
                // stored file.
                if (String.IsNullOrEmpty(OldAnswerPic) && !String.IsNullOrEmpty(model.Question_AnswerPic) && System.IO.File.Exists(Server.MapPath("/Files/" + model.Question_AnswerPic)))
                    System.IO.File.Delete(Server.MapPath("/Files/" + model.Question_AnswerPic));
                // Keeping yields the stored path and clearing yields "".
                OldAnswerPic = String.IsNullOrEmpty(OldAnswerPic) ? OldAnswerPic : model.Question_AnswerPic;
                model.Question_AnswerPic = OldAnswerPic;
                if (Question_AnswerPic != null)
                {
                    string FolderForSaveFiles = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string AddressForSaveFiles = "/Files/" + FolderForSaveFiles;
                    if (!Directory.Exists(Server.MapPath(AddressForSaveFiles)))
                        Directory.CreateDirectory(Server.MapPath(AddressForSaveFiles));
                    string name = "QuestionAnswer" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + Path.GetExtension(Question_AnswerPic.FileName);
                    Question_AnswerPic.SaveAs(Server.MapPath(AddressForSaveFiles + "/" + name));
                    model.Question_AnswerPic = FolderForSaveFiles + "/" + name;

                    if (System.IO.File.Exists(Server.MapPath("/Files/" + OldAnswerPic)))
                        System.IO.File.Delete(Server.MapPath("/Files/" + OldAnswerPic));
                }
                #endregion
                // The branch from the cookie is assigned only on insert; an update keeps the
                // branch of the loaded row.
                if (Question_ID == "0")
                {
                    model.Question_Branch_Ref = BranchID;
                    // The model is passed by ref, so the insert call can replace the caller's
                    // instance.
                    Exm_Question.InsertExm_Question(ref model);
                }
                else
                    Exm_Question.UpdateExm_Question(model);
                // The success message is set only after the database call returns; an exception
                // skips it and reports the error instead.
                TempData["Message"] = "سوال ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Question");
        }
        [Authorize(Roles = "Branch")]
        public PartialViewResult Select(long ID = 0)
        {
            List<Exm_Question> model = new List<Exm_Question>();
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null && HttpContext.Request.Cookies.Get("Solmedex") != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(HttpContext.Request.Cookies.Get("Solmedex"));
                    if (!String.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }
                // Same query as Data, but with false as the third filter argument.
                model = Exm_Question.SelectAllExm_Question(ID, BranchID, false);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchOnlineExam/Question/Select.cshtml", model);
        }
        [Authorize(Roles = "Branch")]
        public ActionResult CategoryData(long ID = 0)
        {
            List<Exm_QuestionCategory> DataModel = new List<Exm_QuestionCategory>();
            ViewBag.QuestionCategoryID = 0;
            try
            {
                // Categories are filtered by company as well as branch, so both IDs are read from
                // the cookie.
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null && HttpContext.Request.Cookies.Get("Solmedex") != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(HttpContext.Request.Cookies.Get("Solmedex"));
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }
                // The flat result is passed unfiltered into AddQuestionCategory, which sets the
                // display order.
                List<Exm_QuestionCategory> model = Exm_QuestionCategory.SelectAllExm_QuestionCategory(CompanyID, ID, BranchID, null, null);
                // Starts at the roots (null parent) and builds a depth-first order. For roots A(1)
                // and B(2), with C(3) a child of A, the result is A, C, B.
                AddQuestionCategory(ref DataModel, model, null);
                // This uses the first category in tree order, or 0 when nothing is found.
                ViewBag.QuestionCategoryID = DataModel.Count > 0 ? DataModel.First().QuestionCategory_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/BranchOnlineExam/Question/Category/Data.cshtml", DataModel);
        }
        /// <summary>
        /// Builds a pre-order list in which each category is followed by its whole subtree. A
        /// category whose parent is not in CategoryList is never reached and is left out of the
        /// result. Each call scans the whole list, so the work grows with the number of nodes
        /// visited times the list length.
        /// </summary>
        private void AddQuestionCategory(ref List<Exm_QuestionCategory> model, List<Exm_QuestionCategory> CategoryList, long? parentId)
        {
            //adds all children of a specific parent to the list, recursively
            foreach (Exm_QuestionCategory category in CategoryList.Where(x => x.QuestionCategory_Parent_Ref == parentId).ToList())
            {
                // Adding the node before recursing places each parent ahead of its children.
                model.Add(category);
                // The child lookup compares long? values, so only the root call with null matches
                // categories that have no parent.
                AddQuestionCategory(ref model, CategoryList, category.QuestionCategory_ID);
            }
        }
        [Authorize(Roles = "Branch")]
        public RedirectResult CategoryDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // The same in-use check as for questions; a category that is still referenced is
                // kept.
                string Error = Exm_QuestionCategory.CanDeleteQuestionCategory(ID);
                if (!String.IsNullOrEmpty(Error))
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Error.Trim(new char[] { '-', ' ' });
                else
                {
                    Exm_QuestionCategory.DeleteExm_QuestionCategory(ID);
                    TempData["Message"] = "دسته بندی حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Question");
        }
        /// <summary>
        /// For an update, the model carries only ID, name and archive. Parent, department, company
        /// and branch are assigned only on insert, so this form can't change them for an existing
        /// category.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult CategoryRegister(string QuestionCategory_ID = "0", string QuestionCategory_Parent_Ref = "0", string QuestionCategory_Department_Ref = "0", string QuestionCategory_Name = "", string QuestionCategory_Archive = "", string returnUrl = "")
        {
            try
            {
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null && HttpContext.Request.Cookies.Get("Solmedex") != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(HttpContext.Request.Cookies.Get("Solmedex"));
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }
                Exm_QuestionCategory model = new Exm_QuestionCategory();
                model.QuestionCategory_ID = long.Parse(QuestionCategory_ID);
                model.QuestionCategory_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(QuestionCategory_Name));
                // Only the exact value "on" counts as archived; an absent checkbox gives false.
                model.QuestionCategory_Archive = QuestionCategory_Archive == "on";
                if (QuestionCategory_ID != "0")
                    Exm_QuestionCategory.UpdateExm_QuestionCategory(model);
                else
                {
                    model.QuestionCategory_Company_Ref = CompanyID;
                    model.QuestionCategory_Branch_Ref = BranchID;
                    // The department is parsed only when inserting, so a non-numeric value fails
                    // only for new categories.
                    model.QuestionCategory_Department_Ref = long.Parse(QuestionCategory_Department_Ref);
                    // A parent of "0" leaves the parent unset, which makes the new category a
                    // root. The value is parsed with int.Parse, while the ID uses long.Parse.
                    if (QuestionCategory_Parent_Ref != "0")
                        model.QuestionCategory_Parent_Ref = int.Parse(QuestionCategory_Parent_Ref);
                    Exm_QuestionCategory.InsertExm_QuestionCategory(ref model);
                }
                TempData["Message"] = "دسته بندی ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Question");
        }
        /// <summary>
        /// All, AllText and ControlID go to the view unchanged, so the same partial can render
        /// different select controls.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult CategoryComboBox(long ID = 0, string All = "No", string AllText = "همه", string ControlID = "QuestionCategory")
        {
            List<Exm_QuestionCategory> model = new List<Exm_QuestionCategory>();
            ViewBag.CategoryID = 0;
            ViewBag.All = All;
            ViewBag.AllText = AllText;
            ViewBag.ControlID = ControlID;
            try
            {
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null && HttpContext.Request.Cookies.Get("Solmedex") != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(HttpContext.Request.Cookies.Get("Solmedex"));
                    if (!String.IsNullOrEmpty(cookie["CompanyID"]))
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    if (!String.IsNullOrEmpty(cookie["BranchID"]))
                        BranchID = long.Parse(cookie["BranchID"]);
                }
                // Unlike CategoryData, this passes false as the last filter and does not reorder
                // the flat list into tree order.
                model = Exm_QuestionCategory.SelectAllExm_QuestionCategory(CompanyID, ID, BranchID, null, false);
                // The first returned category ID, or 0 for an empty list, is what the view
                // receives.
                ViewBag.CategoryID = model.Count > 0 ? model.First().QuestionCategory_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchOnlineExam/Question/Category/ComboBox.cshtml", model);
        }
        [Authorize(Roles = "Branch")]
        public PartialViewResult OptionData(long ID = 0)
        {
            List<Exm_QuestionOption> model = new List<Exm_QuestionOption>();
            ViewBag.QuestionID = ID;
            ViewBag.CanEdit = false;
            try
            {
                model = Exm_QuestionOption.SelectAllExm_QuestionOption(ID);
                // CanEdit is true only when the parent question has a branch reference. If either
                // call throws, it stays false.
                ViewBag.CanEdit = Exm_Question.SelectExm_Question(ID).Question_Branch_Ref.HasValue;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/BranchOnlineExam/Question/Option.cshtml", model);
        }
        [Authorize(Roles = "Branch")]
        public RedirectResult OptionDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // The option is loaded so its stored picture path can be deleted. Unlike
                // questions, options have no in-use check before deletion.
                Exm_QuestionOption model = Exm_QuestionOption.SelectExm_QuestionOption(ID);
                if (System.IO.File.Exists(Server.MapPath("/Files/" + model.QuestionOption_Picture)))
                    System.IO.File.Delete(Server.MapPath("/Files/" + model.QuestionOption_Picture));
                // The picture is removed before the row, following the same order as question
                // deletion.
                Exm_QuestionOption.DeleteExm_QuestionOption(ID);
                TempData["Message"] = "گزینه حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Question");
        }
        /// <summary>
        /// Creates an option when QuestionOption_ID is "0" and updates it otherwise, using the same
        /// clear, keep or replace rules for its single picture as Register uses for question media.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult OptionRegister(string QuestionOption_ID = "0",
            string QuestionOption_Question_Ref = "0",
            string QuestionOption_Text = "",
            string QuestionOption_IsAnswer = "",
            string QuestionOption_Feedback = "",
            string OldPicture = "",
            HttpPostedFileBase QuestionOption_Picture = null,
            string returnUrl = "")
        {
            try
            {
                Exm_QuestionOption model = new Exm_QuestionOption();
                // Loading the stored option keeps its question reference and picture path for the
                // update.
                if (QuestionOption_ID != "0")
                    model = Exm_QuestionOption.SelectExm_QuestionOption(long.Parse(QuestionOption_ID));
                model.QuestionOption_Text = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(QuestionOption_Text));
                model.QuestionOption_Feedback = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(QuestionOption_Feedback));
                model.QuestionOption_IsAnswer = QuestionOption_IsAnswer == "on";
                // The extension check runs before any delete or save, so a rejected file leaves
                // the stored picture unchanged.
                if (QuestionOption_Picture != null && !new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" }.Contains(Path.GetExtension(QuestionOption_Picture.FileName).ToLower()))
                    throw new Exception("فرمت فایل تصویر مجاز نیست.");
                // An empty OldPicture means the picture was cleared, so the stored file is deleted
                // now.
                if (String.IsNullOrEmpty(OldPicture) && !String.IsNullOrEmpty(model.QuestionOption_Picture) && System.IO.File.Exists(Server.MapPath("/Files/" + model.QuestionOption_Picture)))
                    System.IO.File.Delete(Server.MapPath("/Files/" + model.QuestionOption_Picture));
                // Keeping yields the stored path rather than the posted text, and clearing yields
                // "".
                OldPicture = String.IsNullOrEmpty(OldPicture) ? OldPicture : model.QuestionOption_Picture;
                model.QuestionOption_Picture = OldPicture;
                if (QuestionOption_Picture != null)
                {
                    string FolderForSaveFiles = DateTime.Now.Year.ToString() + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                    string AddressForSaveFiles = "/Files/" + FolderForSaveFiles;
                    if (!Directory.Exists(Server.MapPath(AddressForSaveFiles)))
                        Directory.CreateDirectory(Server.MapPath(AddressForSaveFiles));
                    // The "Option" prefix sets these files apart from question media saved in the
                    // same folder.
                    string name = "Option" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") + DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + Path.GetExtension(QuestionOption_Picture.FileName);
                    QuestionOption_Picture.SaveAs(Server.MapPath(AddressForSaveFiles + "/" + name));
                    model.QuestionOption_Picture = FolderForSaveFiles + "/" + name;

                    if (System.IO.File.Exists(Server.MapPath("/Files/" + OldPicture)))
                        System.IO.File.Delete(Server.MapPath("/Files/" + OldPicture));
                }

                // Updates keep the loaded question reference; it is set only on insert, so an
                // existing option can't be moved to another question.
                if (QuestionOption_ID != "0")
                    Exm_QuestionOption.UpdateExm_QuestionOption(model);
                else
                {
                    // A non-numeric question reference throws here, after any picture changes on
                    // disk, and the catch reports the error.
                    model.QuestionOption_Question_Ref = long.Parse(QuestionOption_Question_Ref);
                    Exm_QuestionOption.InsertExm_QuestionOption(ref model);
                }
                TempData["Message"] = "گزینه ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Question");
        }
    }
}
