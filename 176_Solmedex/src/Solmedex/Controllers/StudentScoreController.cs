/*
 * Serves a student's score pages as MVC actions open only to the Student role. The actions that
 * load data read the customer ID, and in places the branch ID, from the decrypted "SolmedexPortal"
 * cookie. The per-registration actions compare that customer with the registration's student
 * before loading anything, and throw UnauthorizedAccessException when they differ. Each action
 * catches its own exceptions into TempData["Error"] and still renders its view with whatever model
 * was built so far. Index returns the page shell, four actions return partial views, and
 * Transcript returns a full view chosen by language, with chart series passed as comma-separated
 * strings in ViewBag.
 */
using QuameTia;
using Stimulsoft.Report;
using Stimulsoft.Report.Export;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class StudentScoreController : Controller
    {
        /// <summary>
        /// Returns 0 when the cookie is absent or has no Customer_ID value. A non-numeric value
        /// makes long.Parse throw, and every caller catches that as an error.
        /// </summary>
        private long GetCookieCustomerID()
        {
            long Customer_ID = 0;
            if (Request.Cookies["SolmedexPortal"] != null)
            {
                HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                if (!string.IsNullOrEmpty(myCookie["Customer_ID"])) { Customer_ID = long.Parse(myCookie["Customer_ID"]); }
            }
            return Customer_ID;
        }

        #region Index
        [Authorize(Roles = "Student")]
        public ActionResult Index()
        {
            return View("~/Views/Student/Score/Index.cshtml");
        }
        #endregion

        #region Registrations
        /// <summary>
        /// A value of "0" for either filter becomes null, so that filter is not passed on. Any
        /// other value is parsed, so text such as "abc" throws and the empty list is rendered with
        /// the error message.
        /// </summary>
        [Authorize(Roles = "Student")]
        public PartialViewResult Registrations(string TermID = "0", string DepartmentID = "0")
        {
            List<RegistrationStudent> ListData = new List<RegistrationStudent>();
            ViewBag.TermID = 0;
            try
            {
                long Customer_ID = 0;
                long Branch_ID = 0;

                #region Get Cookies
                // Both IDs stay 0 when the cookie or the matching key is missing. The query still
                // runs with those zeros.
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(myCookie["Customer_ID"])) { Customer_ID = long.Parse(myCookie["Customer_ID"]); }
                    if (!string.IsNullOrEmpty(myCookie["Branch_ID"])) { Branch_ID = long.Parse(myCookie["Branch_ID"]); }
                }
                #endregion

                long? Term = null;
                if (TermID != "0") { Term = long.Parse(TermID); }
                long? Department = null;
                if (DepartmentID != "0") { Department = long.Parse(DepartmentID); }

                ListData = RegistrationStudent.Portal_SelectAllStudentRegistration(
                    Customer_ID: Customer_ID,
                    Branch_ID: Branch_ID,
                    Department_ID: Department,
                    Term_ID: Term);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Student/Score/Registration.cshtml", ListData);
        }
        #endregion

        #region FinalScore
        [Authorize(Roles = "Student")]
        public PartialViewResult FinalScore(long ID = 0)
        {
            StudentFinalScoreModel Data = new StudentFinalScoreModel();
            try
            {
                // Ownership check: the registration's student reference must equal the cookie's
                // customer. On a mismatch the throw skips both loads, and the view gets a model
                // whose members were never filled.
                if (Edu_Registration.SelectEdu_Registration(ID).Registration_Student_Ref != GetCookieCustomerID())
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                Data.Data = RegistrationStudent.Portal_SelectStudentRegistration(Registration_ID: ID);
                // Scores come from the exam referenced by the registration itself, so the page
                // shows only that exam's results.
                Data.ScoreList = ScoresStudent.Portal_SelectAllScores(
                    Score_Exam_Ref: Data.Data.Registration_Exam_Ref,
                    Score_ExamScore_Ref: null,
                    Score_Registration_Ref: ID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Student/Score/FinalScore.cshtml", Data);
        }
        #endregion

        #region AllScore
        [Authorize(Roles = "Student")]
        public PartialViewResult AllScore(long ID = 0)
        {
            StudentAllScoreModel Data = new StudentAllScoreModel();
            // These ViewBag values are set before the try block so the partial view still has them
            // when the check or a query fails.
            ViewBag.RegistrationID = ID;
            ViewBag.ExamID = 0;
            try
            {
                if (Edu_Registration.SelectEdu_Registration(ID).Registration_Student_Ref != GetCookieCustomerID())
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                Data.Data = RegistrationStudent.Portal_SelectStudentRegistration(Registration_ID: ID);
                // A registration without an exam reference passes 0 as Exam_ID instead of null.
                Data.ExamList = Edu_Exam.Portal_SelectAllOtherExam(Registration_ID: ID, Exam_ID: Data.Data.Registration_Exam_Ref.HasValue ? Data.Data.Registration_Exam_Ref.Value : 0);
                // Preselects the first listed exam, or 0 when the list is empty. For example, a
                // list holding exams 12 then 15 gives ExamID 12.
                ViewBag.ExamID = Data.ExamList.Count > 0 ? Data.ExamList.First().Exam_ID : 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Student/Score/AllScore.cshtml", Data);
        }
        #endregion

        #region Data
        [Authorize(Roles = "Student")]
        public PartialViewResult Data(long ID = 0, string ExamID = "0")
        {
            List<ScoresStudent> ListData = new List<ScoresStudent>();
            ViewBag.RegistrationID = ID;
            ViewBag.ExamID = ExamID;
            ViewBag.PassStatus = "";
            try
            {
                if (Edu_Registration.SelectEdu_Registration(ID).Registration_Student_Ref != GetCookieCustomerID())
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                ListData = ScoresStudent.Portal_SelectAllScores(
                    Score_Exam_Ref: long.Parse(ExamID),
                    Score_ExamScore_Ref: null,
                    Score_Registration_Ref: ID);

                // PassStatus stays "" if the ownership check or the score query throws first.
                ViewBag.PassStatus = Students.GetExamStatus(ID, long.Parse(ExamID));
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Student/Score/Data.cshtml", ListData);
        }
        #endregion

        #region Transcript
        [Authorize(Roles = "Student")]
        public ActionResult Transcript(long ID = 0, string ExamID = "0", string Language = "fa")
        {
            StudentTranscriptModel Data = new StudentTranscriptModel();
            // The default "/Files/" is replaced by the cookie's RootPath when that value is
            // non-empty.
            ViewBag.RootPath = "/Files/";
            ViewBag.RegistrationID = ID;
            ViewBag.ExamID = ExamID;
            ViewBag.PassStatus = "";
            ViewBag.Labels = "";
            ViewBag.Scores = "";
            ViewBag.TopOfScores = "";
            ViewBag.MaxScores = "";
            try
            {
                long Customer_ID = 0;
                long Branch_ID = 0;

                #region Get Cookies
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(myCookie["Customer_ID"])) { Customer_ID = long.Parse(myCookie["Customer_ID"]); }
                    if (!string.IsNullOrEmpty(myCookie["Branch_ID"])) { Branch_ID = long.Parse(myCookie["Branch_ID"]); }
                    if (!string.IsNullOrEmpty(myCookie["RootPath"]))
                    {
                        ViewBag.RootPath = myCookie["RootPath"];
                    }
                }
                #endregion

                // Uses the Customer_ID read just above rather than GetCookieCustomerID. A missing
                // cookie therefore compares against 0.
                if (Edu_Registration.SelectEdu_Registration(ID).Registration_Student_Ref != Customer_ID)
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");

                #region Settings
                var lstSettings = Por_RegSetting.SelectAllPor_RegSetting(RegSetting_Branch_Ref: Branch_ID);
                // Only the first settings record of the branch is consulted. When it forbids
                // report cards for debtors and the registration still has a positive remaining
                // amount, the user is redirected to /Student with a message. This return skips the
                // language-based view selection below.
                if (lstSettings.Count > 0 && lstSettings.First().RegSetting_PreventDebtorReportCard)
                {
                    var regPrice = RegistrationPrices.SelectRegistrationPrices(Registration_ID: ID);
                    if (regPrice.Registration_Remain > 0)
                    {
                        TempData["Error"] = "به علت عدم تسویه شهریه امکان مشاهده کارنامه وجود ندارد";
                        return Redirect("/Student");
                    }
                }
                #endregion

                #region Data
                Data.Data = RegistrationStudent.Portal_SelectStudentRegistration(Registration_ID: ID);
                // First() throws when no student relation exists for this customer and branch. The
                // catch below turns that into an error message.
                Data.Student = BranchCustomer.SelectBranchCustomer(Customer_ID: Customer_ID, Branch_ID: Branch_ID, CustomerBranchRel_Kind: Pub_CustomerBranchRel.Student).First();
                Data.Branch = Pub_Branch.SelectPub_Branch(Branch_ID: Branch_ID);
                Data.Exam = Edu_Exam.SelectEdu_Exam(Exam_ID: long.Parse(ExamID));
                Data.ScoreList = ScoresStudent.Portal_SelectAllScores(
                    Score_Exam_Ref: long.Parse(ExamID),
                    Score_ExamScore_Ref: null,
                    Score_Registration_Ref: ID);

                // Builds four parallel series in score-list order for the view's chart. For
                // example, two scores named A and B with values 15 and 18 give Labels 'A','B' and
                // Scores 15,18 after trimming. Labels use ExamScore_Name for "fa" and
                // ExamScore_LName for any other language.
                foreach (var score in Data.ScoreList)
                {
                    ViewBag.Labels += "'" + (Language == "fa" ? score.ExamScore_Name : score.ExamScore_LName) + "',";
                    ViewBag.Scores += score.Score_Score + ",";
                    ViewBag.TopOfScores += score.ExamScore_TopOfScore + ",";
                    ViewBag.MaxScores += score.MaxScore + ",";
                }
                // Removes the trailing comma left by the loop. With an empty score list all four
                // strings stay "".
                ViewBag.Labels = ViewBag.Labels.TrimEnd(',');
                ViewBag.Scores = ViewBag.Scores.TrimEnd(',');
                ViewBag.TopOfScores = ViewBag.TopOfScores.TrimEnd(',');
                ViewBag.MaxScores = ViewBag.MaxScores.TrimEnd(',');
                ViewBag.PassStatus = Students.GetExamStatus(ID, long.Parse(ExamID));
                #endregion
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Any Language other than "fa" gets the English template. This branch is also reached
            // after a caught error, with Data only partly filled.
            if (Language == "fa")
            {
                return View("~/Views/Student/Score/Transcript.cshtml", Data);
            }
            else
            {
                return View("~/Views/Student/Score/TranscriptEn.cshtml", Data);
            }
        } 
        #endregion
    }
}
