/*
 * Serves the branch-role pages that manage exams, their score components, the departments linked
 * to them and the analysis bands for each score. Company and branch ids come from an encrypted
 * cookie that is decrypted on each request and parsed, and each id stays 0 when the cookie or its
 * key is absent. Listing actions return full or partial views. Changing actions put a message or
 * an error into TempData and redirect, either to the exam page or to a caller-given returnUrl that
 * RedirectToLocal filters. Exam-level writes first load the stored exam and check it with
 * IsOwnExam, and every action catches all exceptions and shows only their message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class BranchExamController : Controller
    {
        /// <summary>
        /// Lists the exams of the cookie's company and branch and preselects one for the view. If
        /// anything fails, the view still gets the empty list and ExamID 0, with the error in
        /// TempData.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            List<Edu_Exam> data = new List<Edu_Exam>();
            // Set before the try so the view always has a value, even when the query throws.
            ViewBag.ExamID = 0;
            try
            {
                long branchID = 0;
                long companyID = 0;
                // A missing cookie leaves both ids at 0. A non-numeric value makes long.Parse
                // throw, and the catch below handles it.
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookieVal = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookieVal["CompanyID"]))
                        companyID = long.Parse(cookieVal["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookieVal["BranchID"]))
                        branchID = long.Parse(cookieVal["BranchID"]);
                }
                data = Edu_Exam.SelectAllEdu_Exam(companyID, branchID);
                // The first item in the order the query returns is preselected, so rows with ids
                // [12, 7] give ExamID 12, and an empty list gives 0.
                ViewBag.ExamID = data.Count > 0 ? data.First().Exam_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Exam/Index.cshtml", data);
        }

        /// <summary>
        /// Returns the exams of department ID within the cookie's company and branch for a dropdown
        /// partial. All is handed to the view unchanged as a string flag and defaults to "No".
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult ComboBox(long ID = 0, string All = "No")
        {
            List<Edu_Exam> data = new List<Edu_Exam>();
            ViewBag.All = All;
            try
            {
                long branchID = 0;
                long companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookieVal = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookieVal["CompanyID"]))
                        companyID = long.Parse(cookieVal["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookieVal["BranchID"]))
                        branchID = long.Parse(cookieVal["BranchID"]);
                }
                data = Edu_Exam.SelectAllDepartmentExams(companyID, ID, branchID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Exam/ComboBox.cshtml", data);
        }

        /// <summary>
        /// Creates an exam when Exam_ID is "0"; any other value loads the stored exam, checks
        /// ownership and edits it. Ticked checkboxes arrive as "on", and unticked ones fall back to
        /// the empty default and become false.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Exam_ID = "0", string Exam_Name = "", string Exam_LName = "", string Exam_PassScore = "0", string Exam_FailScore = "0", string Exam_ShowFa = "", string Exam_ShowEn = "", string Exam_Archive = "")
        {
            try
            {
                long branchID = 0;
                long companyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookieVal = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookieVal["CompanyID"]))
                        companyID = long.Parse(cookieVal["CompanyID"]);
                    if (!string.IsNullOrEmpty(cookieVal["BranchID"]))
                        branchID = long.Parse(cookieVal["BranchID"]);
                }
                var data = new Edu_Exam();
                if (Exam_ID != "0")
                {
                    // long.Parse throws on a non-numeric id, and the catch turns that into an
                    // error message.
                    data = Edu_Exam.SelectEdu_Exam(long.Parse(Exam_ID));
                    if (!IsOwnExam(data))
                    {
                        TempData["Error"] = "دسترسی به این آزمون مجاز نیست.";
                        return Redirect("/Branch/Exam");
                    }
                }

                // Company and branch are always overwritten from the cookie. An edited exam whose
                // stored branch was null, which IsOwnExam accepts, is therefore saved with the
                // current branch id.
                data.Exam_Company_Ref = companyID;
                data.Exam_Branch_Ref = branchID;
                // Digits are converted to English before Arabic letters are mapped to Persian.
                // Persian digits in a name are stored as ASCII digits.
                data.Exam_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Exam_Name));
                data.Exam_LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Exam_LName));
                // float.Parse follows the current culture and throws on an empty string. The catch
                // reports that, and nothing is saved.
                data.Exam_PassScore = float.Parse(Exam_PassScore);
                data.Exam_FailScore = float.Parse(Exam_FailScore);
                data.Exam_ShowFa = Exam_ShowFa == "on";
                data.Exam_ShowEn = Exam_ShowEn == "on";
                data.Exam_Archive = Exam_Archive == "on";

                // New exams start with empty formula fields. Updates keep the formula already on
                // the loaded record, because only RegisterFormula changes it.
                if (Exam_ID == "0")
                {
                    data.Exam_Formula = "";
                    data.Exam_FormulaDesc = "";
                    // data is passed by ref, so the insert call can replace or modify the object
                    // it was given.
                    Edu_Exam.InsertEdu_Exam(ref data);
                }
                else
                {
                    Edu_Exam.UpdateEdu_Exam(data);
                }

                TempData["Message"] = "آزمون ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Exam");
        }

        /// <summary>
        /// Exam_ID must name an existing exam. If the load gives null, IsOwnExam returns false and
        /// the action redirects with the error. The formula and its description are stored as
        /// given, without the name normalization.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult RegisterFormula(string Exam_ID = "0", string Exam_Formula = "0", string Exam_FormulaDesc = "")
        {
            try
            {
                var data = Edu_Exam.SelectEdu_Exam(long.Parse(Exam_ID));
                if (!IsOwnExam(data))
                {
                    TempData["Error"] = "دسترسی به این آزمون مجاز نیست.";
                    return Redirect("/Branch/Exam");
                }
                data.Exam_Formula = Exam_Formula;
                data.Exam_FormulaDesc = Exam_FormulaDesc;
                Edu_Exam.UpdateEdu_Exam(data);
                TempData["Message"] = "آزمون ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Exam");
        }

        /// <summary>
        /// Deletes only after the ownership check and after CanDeleteExam returns an empty string.
        /// A non-empty result lists the blocking uses, and it is trimmed of spaces and dashes at
        /// both ends, so " - Scores - " is shown as "Scores".
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0)
        {
            try
            {
                if (!IsOwnExam(Edu_Exam.SelectEdu_Exam(ID)))
                {
                    TempData["Error"] = "دسترسی به این آزمون مجاز نیست.";
                    return Redirect("/Branch/Exam");
                }
                var ret = Edu_Exam.CanDeleteExam(ID);
                if (!string.IsNullOrEmpty(ret))
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + ret.Trim(new char[] { ' ', '-' });
                else
                {
                    Edu_Exam.DeleteEdu_Exam(ID);
                    TempData["Message"] = "اطلاعات حذف شد.";
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Branch/Exam");
        }

        /// <summary>
        /// Returns the score components of exam ID for a dropdown partial. No cookie or ownership
        /// data is used here.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult ScoreComboBox(long ID = 0, string All = "No")
        {
            List<Edu_ExamScore> data = new List<Edu_ExamScore>();
            ViewBag.All = All;
            try
            {
                data = Edu_ExamScore.SelectAllEdu_ExamScore(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Exam/Score/ComboBox.cshtml", data);
        }

        /// <summary>
        /// Loads the score components of exam ID. Summary "Yes" selects the summary view, and any
        /// other value selects the full one.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult ScoreData(long ID = 0, string Summary = "")
        {
            List<Edu_ExamScore> data = new List<Edu_ExamScore>();
            // Defaults to true so it has a value if the exam lookup throws. After a successful
            // lookup it is true only when the exam has a branch ref.
            ViewBag.ForBranch = true;
            ViewBag.ExamID = ID;
            ViewBag.ScoreID = 0;
            try
            {
                data = Edu_ExamScore.SelectAllEdu_ExamScore(ID);
                // Preselects the first score component, or 0 when the exam has none.
                ViewBag.ScoreID = data.Count > 0 ? data.First().ExamScore_ID : 0;
                var exam = Edu_Exam.SelectEdu_Exam(ID);
                ViewBag.ForBranch = exam.Exam_Branch_Ref.HasValue;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            if (Summary == "Yes")
                return PartialView("~/Views/Branch/Exam/Score/DataSummary.cshtml", data);
            return PartialView("~/Views/Branch/Exam/Score/Data.cshtml", data);
        }

        /// <summary>
        /// Ownership is checked through the score's parent exam. The null check on score runs
        /// first, so a missing score is rejected without being dereferenced.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult ScoreDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                var score = Edu_ExamScore.SelectEdu_ExamScore(ID);
                if (score == null || !IsOwnExam(Edu_Exam.SelectEdu_Exam(score.ExamScore_Exam_Ref)))
                {
                    TempData["Error"] = "دسترسی به این آزمون مجاز نیست.";
                    return RedirectToLocal(returnUrl);
                }
                var ret = Edu_ExamScore.CanDeleteExamScore(ID);
                if (!string.IsNullOrEmpty(ret))
                    TempData["Error"] = "امکان حذف اطلاعات به علت استفاده در عملیات های دیگر وجود ندارد: " + ret.Trim(new char[] { ' ', '-' });
                else
                {
                    Edu_ExamScore.DeleteEdu_ExamScore(ID);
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
        /// Creates a score component when ExamScore_ID is "0" and otherwise edits the loaded one.
        /// It then validates the calculation parameter and keeps a formula only for type "3".
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult ScoreRegister(string ExamScore_ID = "0", string ExamScore_Exam_Ref = "0", string ExamScore_Name = "", string ExamScore_LName = "", string ExamScore_TopOfScore = "0", string ExamScore_ShowFa = "", string ExamScore_ShowEn = "", string ExamScore_ShowTranscript = "", string ExamScore_FinalScore = "", string ExamScore_Type = "0", string ExamScore_Formula = "", string ExamScore_FormulaDesc = "", string ExamScore_CalcParamSign = "", string ExamScore_CalcParamNumber = "", string returnUrl = "")
        {
            try
            {
                var data = new Edu_ExamScore();
                if (ExamScore_ID != "0")
                    data = Edu_ExamScore.SelectEdu_ExamScore(long.Parse(ExamScore_ID));

                data.ExamScore_Exam_Ref = long.Parse(ExamScore_Exam_Ref);
                data.ExamScore_Name = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(ExamScore_Name));
                data.ExamScore_LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(ExamScore_LName));
                data.ExamScore_TopOfScore = float.Parse(ExamScore_TopOfScore);
                data.ExamScore_ShowFa = ExamScore_ShowFa == "on";
                data.ExamScore_ShowEn = ExamScore_ShowEn == "on";
                data.ExamScore_ShowTranscript = ExamScore_ShowTranscript == "on";
                data.ExamScore_FinalScore = ExamScore_FinalScore == "on";
                // byte.Parse throws for values outside 0–255 or for non-numeric text, and the
                // score is not saved.
                data.ExamScore_Type = byte.Parse(ExamScore_Type);
                // The sign and the number are concatenated, and the result is kept only when it is
                // exactly three characters long. "+" with "12" gives "+12", which is kept. "+"
                // with "5" gives "+5", which is cleared to an empty string.
                data.ExamScore_CalcParam = ExamScore_CalcParamSign + ExamScore_CalcParamNumber;
                if (data.ExamScore_CalcParam.Length != 3)
                    data.ExamScore_CalcParam = "";
                else
                {
                    // The uniqueness check receives this score's id (0 when new) and its exam id.
                    // On a clash it returns before any insert or update.
                    if (Edu_ExamScore.ExistsExamScoreCalcParam(data.ExamScore_CalcParam, long.Parse(ExamScore_ID), long.Parse(ExamScore_Exam_Ref)))
                    {
                        TempData["Error"] = "پارامتر محاسباتی قبلاً استفاده شده است.";
                        return RedirectToLocal(returnUrl);
                    }
                }                
                // The raw string is compared, so only the exact text "3" keeps the formula. Every
                // other type stores empty formula fields.
                if (ExamScore_Type == "3")
                {
                    data.ExamScore_Formula = ExamScore_Formula;
                    data.ExamScore_FormulaDesc = ExamScore_FormulaDesc;
                }
                else
                {
                    data.ExamScore_Formula = "";
                    data.ExamScore_FormulaDesc = "";
                }

                if (ExamScore_ID == "0")
                    Edu_ExamScore.InsertEdu_ExamScore(ref data);
                else
                    Edu_ExamScore.UpdateEdu_ExamScore(data);

                TempData["Message"] = "ریزنمره ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }

        /// <summary>
        /// Moves a score component one step in its ordering. Failures appear only as a TempData
        /// error, and the user returns to returnUrl either way.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult IncreaseOrder(long ID = 0, string returnUrl = "")
        {
            try
            {
                Edu_ExamScore.IncreaseEdu_ExamScoreOrder(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }

        /// <summary>
        /// The opposite of IncreaseOrder, with the same error handling and redirect.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult DecreaseOrder(long ID = 0, string returnUrl = "")
        {
            try
            {
                Edu_ExamScore.DecreaseEdu_ExamScoreOrder(ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }

        /// <summary>
        /// Lists the departments linked to exam ID. The query is filtered by the cookie's branch id
        /// alone, not by company.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult DepartmentData(long ID = 0)
        {
            List<Edu_ExamDepartmentRel> data = new List<Edu_ExamDepartmentRel>();
            ViewBag.ExamID = ID;
            try
            {
                long branchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookieVal = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookieVal["BranchID"]))
                        branchID = long.Parse(cookieVal["BranchID"]);
                }
                data = Edu_ExamDepartmentRel.SelectAllEdu_ExamDepartmentRel(ID, branchID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Exam/Department.cshtml", data);
        }

        /// <summary>
        /// Removes the exam-department link whose id is ID and reports success when the delete call
        /// does not throw.
        /// </summary>
        [Authorize(Roles = "Branch")]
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
        /// Always inserts a new link, with the exam and department refs parsed from the form and
        /// the branch ref taken from the cookie. A non-numeric ref makes long.Parse throw before
        /// the insert.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult DepartmentRegister(string ExamDepartmentRel_ID = "0", string ExamDepartmentRel_Exam_Ref = "0", string ExamDepartmentRel_Department_Ref = "0", string returnUrl = "")
        {
            try
            {
                long branchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookieVal = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookieVal["BranchID"]))
                        branchID = long.Parse(cookieVal["BranchID"]);
                }
                var data = new Edu_ExamDepartmentRel();
                data.ExamDepartmentRel_Exam_Ref = long.Parse(ExamDepartmentRel_Exam_Ref);
                data.ExamDepartmentRel_Department_Ref = long.Parse(ExamDepartmentRel_Department_Ref);
                data.ExamDepartmentRel_Branch_Ref = branchID;
                Edu_ExamDepartmentRel.InsertEdu_ExamDepartmentRel(ref data);
                TempData["Message"] = "دپارتمان ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }

        /// <summary>
        /// ID is a score component id. The code walks from the score to its exam to set ForBranch.
        /// If the score lookup gives null, the exception is caught: the list loaded already is
        /// still rendered, and ForBranch stays true.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult AnalyzeData(long ID = 0, string Summary = "")
        {
            List<Edu_ScoreAnalyze> data = new List<Edu_ScoreAnalyze>();
            ViewBag.ForBranch = true;
            ViewBag.ScoreID = ID;
            try
            {
                data = Edu_ScoreAnalyze.SelectAllEdu_ScoreAnalyze(ID);
                var examID = Edu_ExamScore.SelectEdu_ExamScore(ID).ExamScore_Exam_Ref;
                var exam = Edu_Exam.SelectEdu_Exam(examID);
                ViewBag.ForBranch = exam.Exam_Branch_Ref.HasValue;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Exam/Analyze.cshtml", data);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult AnalyzeDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                Edu_ScoreAnalyze.DeleteEdu_ScoreAnalyze(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }

        /// <summary>
        /// Builds the analysis band from scratch instead of loading it, even for updates, so the
        /// update writes exactly the fields set here. The From and To bounds are parsed with
        /// double.Parse under the current culture.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public RedirectResult AnalyzeRegister(string ScoreAnalyze_ID = "0", string ScoreAnalyze_ExamScore_Ref = "0", string ScoreAnalyze_Star = "0", string ScoreAnalyze_From = "0", string ScoreAnalyze_To = "0", string ScoreAnalyze_FaText = "", string ScoreAnalyze_EnText = "", string returnUrl = "")
        {
            try
            {
                var data = new Edu_ScoreAnalyze();
                data.ScoreAnalyze_ID = long.Parse(ScoreAnalyze_ID);
                data.ScoreAnalyze_ExamScore_Ref = long.Parse(ScoreAnalyze_ExamScore_Ref);
                data.ScoreAnalyze_Star = int.Parse(ScoreAnalyze_Star);
                data.ScoreAnalyze_From = double.Parse(ScoreAnalyze_From);
                data.ScoreAnalyze_To = double.Parse(ScoreAnalyze_To);
                data.ScoreAnalyze_FaText = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(ScoreAnalyze_FaText));
                // The English text goes through the same digit and letter normalization as the
                // Persian text.
                data.ScoreAnalyze_EnText = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(ScoreAnalyze_EnText));
                if(ScoreAnalyze_ID == "0")
                    Edu_ScoreAnalyze.InsertEdu_ScoreAnalyze(ref data);
                else
                    Edu_ScoreAnalyze.UpdateEdu_ScoreAnalyze(data);
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return RedirectToLocal(returnUrl);
        }

        /// <summary>
        /// Reads the cookie again and compares the given exam with it. A null exam fails, and the
        /// company must match. A null branch ref counts as company-wide and passes; otherwise the
        /// branch must equal the cookie's. With cookie company 5 and branch 9, an exam of company 5
        /// with a null branch passes, and one with branch 3 fails.
        /// </summary>
        private bool IsOwnExam(Edu_Exam exam)
        {
            long branchID = 0;
            long companyID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                var cookieVal = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookieVal["CompanyID"]))
                    companyID = long.Parse(cookieVal["CompanyID"]);
                if (!string.IsNullOrEmpty(cookieVal["BranchID"]))
                    branchID = long.Parse(cookieVal["BranchID"]);
            }
            return exam != null && exam.Exam_Company_Ref == companyID && (exam.Exam_Branch_Ref == null || exam.Exam_Branch_Ref == branchID);
        }

        /// <summary>
        /// Url.IsLocalUrl rejects null, empty and absolute URLs to other hosts. Those all fall back
        /// to the exam page, while a relative path like "/Branch/Exam" is followed as given.
        /// </summary>
        private RedirectResult RedirectToLocal(string returnUrl)
        {
            if (Url.IsLocalUrl(returnUrl))
                return Redirect(returnUrl);
            return Redirect("/Branch/Exam");
        }
    }
}
