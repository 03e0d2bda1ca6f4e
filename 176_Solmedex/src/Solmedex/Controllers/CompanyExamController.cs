/*
 * Serves the company back-office pages that manage exams and the records attached to them: score
 * items, department links and score-analysis bands. Every action requires the Company role. The
 * company ID comes from the encrypted site cookie, either inline or through GetCompanyID. Read
 * actions render full or partial views and fall back to an empty list on failure. Write actions
 * finish with a redirect and report the outcome through TempData, which survives that redirect.
 * Only the exam-level writes and ScoreDelete compare the record's company with the cookie's
 * company before changing anything.
 */
using ClosedXML.Excel;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Helpers;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Holds no fields, so all state per request lives in the cookie, the query or form values, and
    /// TempData or ViewBag.
    /// </summary>
    public class CompanyExamController : Controller
    {
        #region Exam

        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            // Starts as an empty list, so the view still gets a model when the lookup throws.
            List<QuameTia.Edu_Exam> Exams = new List<QuameTia.Edu_Exam>();

            // Set before the try so the view always finds an ExamID, even when reading the cookie
            // or the database fails.
            ViewBag.ExamID = 0;
            try
            {
                #region گرفتن کد شرکت
                // Stays 0 when the cookie is absent or its CompanyID entry is empty, and that 0 is
                // then passed to the query. A malformed entry makes Int64.Parse throw, and the
                // catch below turns it into an error message.
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie SolmedexCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(SolmedexCookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(SolmedexCookie["CompanyID"]);
                    }
                }
                #endregion

                // Lists the exams of the company taken from the cookie, not of one supplied by the
                // request.
                Exams = QuameTia.Edu_Exam.SelectAllEdu_Exam(CompanyID);
                // Picks the first exam's ID, or 0 for an empty list. For exams with IDs 7 and 9 in
                // that order, ExamID becomes 7.
                ViewBag.ExamID = Exams.Count > 0 ? Exams.First().Exam_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Uses an explicit view path, so the view does not have to sit under a folder named
            // after this controller.
            return View("~/Views/Company/Exam/Index.cshtml", Exams);
        }

        [Authorize(Roles = "Company")]
        public PartialViewResult ComboBox(long ID = 0, string All = "No")
        {
            List<QuameTia.Edu_Exam> Exams = new List<QuameTia.Edu_Exam>();
            
            // Passes the All flag through unchanged for the view to read; this action does not
            // interpret it.
            ViewBag.All = All;
            try
            {
                #region گرفتن کد شرکت
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie SolmedexCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(SolmedexCookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(SolmedexCookie["CompanyID"]);
                    }
                }
                #endregion

                // Narrows the company's exams by the requested ID. With the default ID of 0,
                // whatever the query does for 0 applies.
                Exams = QuameTia.Edu_Exam.SelectAllDepartmentExams(CompanyID, ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Exam/ComboBox.cshtml", Exams);
        }

        /// <summary>
        /// Every input arrives as a string. An Exam_ID of "0" means create, and any other value
        /// means edit an existing exam.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Register(string Exam_ID = "0", string Exam_Name = "", string Exam_LName = "", string Exam_PassScore = "0", string Exam_FailScore = "0", string Exam_ShowFa = "", string Exam_ShowEn = "", string Exam_Archive = "")
        {
            try
            {
                #region گرفتن کد شرکت
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie SolmedexCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(SolmedexCookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(SolmedexCookie["CompanyID"]);
                    }
                }
                #endregion

                var Exam = new QuameTia.Edu_Exam();
                // Loads the existing record so that fields not set below, such as the formula,
                // keep their stored values on update.
                if (Exam_ID != "0")
                {
                    Exam = QuameTia.Edu_Exam.SelectEdu_Exam(Int64.Parse(Exam_ID));
                    // Blocks edits to another company's exam. The exception is caught below and
                    // its message becomes the error text.
                    if (Exam.Exam_Company_Ref != CompanyID) throw new UnauthorizedAccessException();
                }

                // Always writes the cookie's company, even on update, so a record cannot be moved
                // to another company through this action.
                Exam.Exam_Company_Ref = CompanyID;
                Exam.Exam_Branch_Ref = null;
                Exam.Exam_Name = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Exam_Name));
                Exam.Exam_LName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Exam_LName));
                // float.Parse follows the server's current culture, and non-numeric text throws
                // into the catch before anything is saved.
                Exam.Exam_PassScore = float.Parse(Exam_PassScore);
                Exam.Exam_FailScore = float.Parse(Exam_FailScore);
                // HTML checkboxes post "on" when ticked and nothing when unticked. The
                // empty-string default therefore maps an unticked box to false.
                Exam.Exam_ShowFa = Exam_ShowFa == "on";
                Exam.Exam_ShowEn = Exam_ShowEn == "on";
                Exam.Exam_Archive = Exam_Archive == "on";

                // The formula fields are set only for new exams. Existing exams keep theirs, since
                // RegisterFormula is the action that edits them.
                if (Exam_ID == "0")
                {
                    Exam.Exam_Formula = "";
                    Exam.Exam_FormulaDesc = "";
                    // Passed by ref, so the insert can write generated values, such as the new ID,
                    // back into the object.
                    QuameTia.Edu_Exam.InsertEdu_Exam(ref Exam);
                }
                else
                {
                    QuameTia.Edu_Exam.UpdateEdu_Exam(Exam);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Returns to the fixed exam list page on success and on failure alike.
            return Redirect("/Company/Exam");
        }

        /// <summary>
        /// Edits only the formula pair of an existing exam. The default Exam_ID of "0" is looked up
        /// like any other ID.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult RegisterFormula(string Exam_ID = "0", string Exam_Formula = "0", string Exam_FormulaDesc = "")
        {
            try
            {
                var Exam = QuameTia.Edu_Exam.SelectEdu_Exam(Int64.Parse(Exam_ID));
                // Checks ownership through GetCompanyID before any field changes.
                if (Exam.Exam_Company_Ref != GetCompanyID()) throw new UnauthorizedAccessException();
                Exam.Exam_Formula = Exam_Formula;
                Exam.Exam_FormulaDesc = Exam_FormulaDesc;
                QuameTia.Edu_Exam.UpdateEdu_Exam(Exam);
                TempData["Message"] = "آزمون ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Exam");
        }

        /// <summary>
        /// Runs the ownership check first, then the dependency check, and deletes only when both
        /// pass.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                if (QuameTia.Edu_Exam.SelectEdu_Exam(ID).Exam_Company_Ref != GetCompanyID()) throw new UnauthorizedAccessException();
                // A non-empty result names the places where the exam is still used and blocks the
                // delete.
                string Description = QuameTia.Edu_Exam.CanDeleteExam(ID);
                if (!string.IsNullOrEmpty(Description))
                {
                    // Strips dashes and spaces from both ends only. For example, "-
                    // Students-Classes - " becomes "Students-Classes".
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Description.Trim(new[] { '-', ' ' });
                }
                else
                {
                    QuameTia.Edu_Exam.DeleteEdu_Exam(ID);
                    TempData["Message"] = "آزمون حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Company/Exam");
        }
        #endregion

        #region Score

        /// <summary>
        /// Here the ID is an exam ID, and the list holds that exam's score items.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult ScoreComboBox(long ID = 0, string All = "No")
        {
            var Scores = new List<QuameTia.Edu_ExamScore>();

            ViewBag.All = All;
            try
            {
                // Reads scores by the exam ID alone; the exam's company is not checked here.
                Scores = QuameTia.Edu_ExamScore.SelectAllEdu_ExamScore(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Exam/Score/ComboBox.cshtml", Scores);
        }

        /// <summary>
        /// Fills the score grid for one exam and preselects the first score, much as Index does for
        /// exams.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult ScoreData(long ID = 0, string Summary = "")
        {
            var Scores = new List<QuameTia.Edu_ExamScore>();

            ViewBag.ExamID = ID;
            // Defaults to 0 so the view has a value when the exam has no scores or the lookup
            // fails.
            ViewBag.ScoreID = 0;
            try
            {
                Scores = QuameTia.Edu_ExamScore.SelectAllEdu_ExamScore(ID);
                ViewBag.ScoreID = Scores.Count > 0 ? Scores.First().ExamScore_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // Only the exact value "Yes" chooses the summary view. Anything else, including the
            // empty default, renders the full grid.
            if (Summary == "Yes")
            {
                return PartialView("~/Views/Company/Exam/Score/DataSummary.cshtml", Scores);
            }
            else
            {
                return PartialView("~/Views/Company/Exam/Score/Data.cshtml", Scores);
            }
        }

        /// <summary>
        /// The caller supplies the returnUrl, and RedirectToLocal keeps it only when it is local.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult ScoreDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // Walks from the score to its exam and then to that exam's company, because a
                // score record holds no company reference itself.
                if (QuameTia.Edu_Exam.SelectEdu_Exam(Convert.ToInt64(QuameTia.Edu_ExamScore.SelectEdu_ExamScore(ID).ExamScore_Exam_Ref)).Exam_Company_Ref != GetCompanyID()) throw new UnauthorizedAccessException();
                string Description = QuameTia.Edu_ExamScore.CanDeleteExamScore(ID);
                if (!string.IsNullOrEmpty(Description))
                {
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + Description.Trim(new[] { '-', ' ' });
                }
                else
                {
                    QuameTia.Edu_ExamScore.DeleteEdu_ExamScore(ID);
                    TempData["Message"] = "ریزنمره حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }

        /// <summary>
        /// The score type comes in as text and is parsed to a byte. Only type "3" keeps the posted
        /// formula fields.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult ScoreRegister(string ExamScore_ID = "0", string ExamScore_Exam_Ref = "0", string ExamScore_Name = "", string ExamScore_LName = "", string ExamScore_TopOfScore = "0", string ExamScore_ShowFa = "", string ExamScore_ShowEn = "", string ExamScore_ShowTranscript = "", string ExamScore_FinalScore = "", string ExamScore_Type = "0", string ExamScore_Formula = "", string ExamScore_FormulaDesc = "", string ExamScore_CalcParamSign = "", string ExamScore_CalcParamNumber = "", string returnUrl = "")
        {
            try
            {
                var ExamScore = new QuameTia.Edu_ExamScore();
                // For an existing score, the stored record is loaded and then overwritten field by
                // field below.
                if (ExamScore_ID != "0")
                {
                    ExamScore = QuameTia.Edu_ExamScore.SelectEdu_ExamScore(Int64.Parse(ExamScore_ID));
                }

                // The exam link is always taken from the form, on both insert and update.
                ExamScore.ExamScore_Exam_Ref = Int64.Parse(ExamScore_Exam_Ref);
                ExamScore.ExamScore_Name = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(ExamScore_Name));
                ExamScore.ExamScore_LName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(ExamScore_LName));
                ExamScore.ExamScore_TopOfScore = float.Parse(ExamScore_TopOfScore);
                ExamScore.ExamScore_ShowFa = ExamScore_ShowFa == "on";
                ExamScore.ExamScore_ShowEn = ExamScore_ShowEn == "on";
                ExamScore.ExamScore_ShowTranscript = ExamScore_ShowTranscript == "on";
                ExamScore.ExamScore_FinalScore = ExamScore_FinalScore == "on";
                ExamScore.ExamScore_Type = Byte.Parse(ExamScore_Type);
                // Concatenates the sign and the number into one code. For example, "+" and "12"
                // give "+12".
                ExamScore.ExamScore_CalcParam = ExamScore_CalcParamSign + ExamScore_CalcParamNumber;
                // Any code that is not exactly three characters is cleared. For example, "+" and
                // "5" gives "+5", which has length 2 and is stored as empty. A three-character
                // code that ExistsExamScoreCalcParam reports for this score ID and exam returns
                // early with an error, and nothing is saved.
                if (ExamScore.ExamScore_CalcParam.Length != 3)
                {
                    ExamScore.ExamScore_CalcParam = "";
                }
                else if (QuameTia.Edu_ExamScore.ExistsExamScoreCalcParam(ExamScore.ExamScore_CalcParam, Int64.Parse(ExamScore_ID), Int64.Parse(ExamScore_Exam_Ref)))
                {
                    TempData["Error"] = "پارامتر محاسباتی قبلاً استفاده شده است.";
                    return RedirectToLocal(returnUrl);
                }

                // Other types store empty formula strings, so switching a score away from type 3
                // discards its formula.
                if (ExamScore_Type == "3")
                {
                    ExamScore.ExamScore_Formula = ExamScore_Formula;
                    ExamScore.ExamScore_FormulaDesc = ExamScore_FormulaDesc;
                }
                else
                {
                    ExamScore.ExamScore_Formula = "";
                    ExamScore.ExamScore_FormulaDesc = "";
                }

                // Save runs only after validation succeeds. A parse failure anywhere above lands
                // in the catch, and nothing is written.
                if (ExamScore_ID == "0")
                {
                    QuameTia.Edu_ExamScore.InsertEdu_ExamScore(ref ExamScore);
                }
                else
                {
                    QuameTia.Edu_ExamScore.UpdateEdu_ExamScore(ExamScore);
                }
                TempData["Message"] = "ریزنمره ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }

        /// <summary>
        /// Moves the score one step in its ordering. The stored procedure decides what happens at
        /// the end of the list.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult IncreaseOrder(long ID = 0, string returnUrl = "")
        {
            try
            {
                QuameTia.Edu_ExamScore.IncreaseEdu_ExamScoreOrder(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }

        /// <summary>
        /// The counterpart of IncreaseOrder, with the same redirect and error handling.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult DecreaseOrder(long ID = 0, string returnUrl = "")
        {
            try
            {
                QuameTia.Edu_ExamScore.DecreaseEdu_ExamScoreOrder(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }
        #endregion

        #region Department

        /// <summary>
        /// The ID is an exam ID, and the model lists the departments linked to that exam.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult DepartmentData(long ID = 0, string Summary = "")
        {
            var Departments = new List<Edu_ExamDepartmentRel>();

            ViewBag.ExamID = ID;
            try
            {
                Departments = Edu_ExamDepartmentRel.SelectAllEdu_ExamDepartmentRel(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Exam/Department.cshtml", Departments);
        }

        /// <summary>
        /// Deletes the link by its own ID. No dependency or ownership check runs first.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult DepartmentDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                Edu_ExamDepartmentRel.DeleteEdu_ExamDepartmentRel(ID);
                TempData["Message"] = "دپارتمان حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }

        /// <summary>
        /// Always builds a fresh relation and inserts it, so repeated submissions add repeated
        /// links unless the data layer refuses them.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult DepartmentRegister(string ExamDepartmentRel_ID = "0", string ExamDepartmentRel_Exam_Ref = "0", string ExamDepartmentRel_Department_Ref = "0", string returnUrl = "")
        {
            try
            {
                var ExamDepartmentRel = new Edu_ExamDepartmentRel();

                ExamDepartmentRel.ExamDepartmentRel_Exam_Ref = Int64.Parse(ExamDepartmentRel_Exam_Ref);
                ExamDepartmentRel.ExamDepartmentRel_Department_Ref = Int64.Parse(ExamDepartmentRel_Department_Ref);
                // Sets the branch to null here as well, the same as for exams.
                ExamDepartmentRel.ExamDepartmentRel_Branch_Ref = null;

                // Passed by ref so the insert can fill in generated values.
                Edu_ExamDepartmentRel.InsertEdu_ExamDepartmentRel(ref ExamDepartmentRel);
                TempData["Message"] = "دپارتمان ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }
        #endregion

        #region Exam Score Analyze

        /// <summary>
        /// The ID here is a score ID, and the rows are that score's analysis bands.
        /// </summary>
        [Authorize(Roles = "Company")]
        public PartialViewResult AnalyzeData(long ID = 0, string Summary = "")
        {
            var Analyzes = new List<QuameTia.Edu_ScoreAnalyze>();

            ViewBag.ScoreID = ID;
            try
            {
                Analyzes = QuameTia.Edu_ScoreAnalyze.SelectAllEdu_ScoreAnalyze(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Company/Exam/Analyze.cshtml", Analyzes);
        }

        [Authorize(Roles = "Company")]
        public RedirectResult AnalyzeDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                QuameTia.Edu_ScoreAnalyze.DeleteEdu_ScoreAnalyze(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }

        /// <summary>
        /// The From and To bounds are parsed as doubles in the current culture. The star value is
        /// parsed as an int.
        /// </summary>
        [Authorize(Roles = "Company")]
        public RedirectResult AnalyzeRegister(string ScoreAnalyze_ID = "0", string ScoreAnalyze_ExamScore_Ref = "0", string ScoreAnalyze_Star = "0", string ScoreAnalyze_From = "0", string ScoreAnalyze_To = "0", string ScoreAnalyze_FaText = "", string ScoreAnalyze_EnText = "", string returnUrl = "")
        {
            try
            {
                var ScoreAnalyze = new QuameTia.Edu_ScoreAnalyze();

                // Builds the object only from posted values. On update, every field is replaced by
                // the form's values, with nothing loaded from storage first.
                ScoreAnalyze.ScoreAnalyze_ID = Int64.Parse(ScoreAnalyze_ID);
                ScoreAnalyze.ScoreAnalyze_ExamScore_Ref = Int64.Parse(ScoreAnalyze_ExamScore_Ref);
                ScoreAnalyze.ScoreAnalyze_Star = int.Parse(ScoreAnalyze_Star);
                ScoreAnalyze.ScoreAnalyze_From = double.Parse(ScoreAnalyze_From);
                ScoreAnalyze.ScoreAnalyze_To = double.Parse(ScoreAnalyze_To);
                ScoreAnalyze.ScoreAnalyze_FaText = ScoreAnalyze_FaText;
                ScoreAnalyze.ScoreAnalyze_EnText = ScoreAnalyze_EnText;

                // An ID of "0" inserts. Any other value updates the row with that ID.
                if (ScoreAnalyze_ID == "0")
                {
                    QuameTia.Edu_ScoreAnalyze.InsertEdu_ScoreAnalyze(ref ScoreAnalyze);
                }
                else
                {
                    QuameTia.Edu_ScoreAnalyze.UpdateEdu_ScoreAnalyze(ScoreAnalyze);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }
        #endregion

        /// <summary>
        /// Same cookie logic as the inline blocks in Index, ComboBox and Register. Returns 0 when
        /// there is no cookie or no CompanyID entry.
        /// </summary>
        private long GetCompanyID()
        {
            long CompanyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie SolmedexCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(SolmedexCookie["CompanyID"]))
                {
                    // Throws on a non-numeric value. Every caller runs inside a try, so the
                    // message ends up in TempData.
                    CompanyID = Int64.Parse(SolmedexCookie["CompanyID"]);
                }
            }
            return CompanyID;
        }

        /// <summary>
        /// Shared by the sub-record actions so that their redirects can only target this site.
        /// </summary>
        private RedirectResult RedirectToLocal(string returnUrl)
        {
            // Url.IsLocalUrl rejects empty strings and URLs pointing at other hosts. For example,
            // "/Company/Exam/5" is kept, while an absolute URL on another host falls back to the
            // exam page.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Company/Exam");
        }
    }
}
