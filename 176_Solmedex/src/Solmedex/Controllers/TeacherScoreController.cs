/*
 * Handles the teacher score pages, and every action is limited to the Teacher role. Index loads a
 * class and its department ID for the main view. Data fills a partial view with an exam's scores,
 * its exam score entries and the class registrations filtered on Registration_Ok. Delete removes a
 * class's scores for one exam, and Register saves a JSON list of scores and then recalculates
 * them. Each action catches any exception into TempData["Error"] instead of failing the request.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.Mvc;
using Solmedex.Models.Branch;
using System.Data.Sql;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;

namespace Solmedex.Controllers
{
    public class TeacherScoreController : Controller
    {
        [Authorize(Roles = "Teacher")]
        public ActionResult Index(long ID = 0)
        {
            // If SelectClasses throws, the view still gets an empty Classes object and
            // DepartmentID stays 0.
            var Class = new Classes();
            ViewBag.DepartmentID = 0;
            try
            {
                Class = Classes.SelectClasses(ID);
                ViewBag.DepartmentID = Class.Class_Department_Ref;
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return View("~/Views/Teacher/Score/Index.cshtml", Class);
        }

        [Authorize(Roles = "Teacher")]
        public PartialViewResult Data(string ExamID = "0",string ClassID = "0")
        {
            var model = new BranchScoreDataModel();
            try
            {
                // long.Parse throws a FormatException on a non-numeric or empty ID. The catch then
                // leaves this list and the ones after it unset on the model.
                model.ScoreList = Edu_Score.SelectAllEdu_Score(Score_Exam_Ref: long.Parse(ExamID), Registration_Class_Ref: long.Parse(ClassID));
                model.ExamScoreList = Edu_ExamScore.SelectAllEdu_ExamScore(long.Parse(ExamID));
                model.RegistrationList = Registration.SelectAllRegistration(1, int.MaxValue, Registration_Class_Ref: long.Parse(ClassID), Registration_Ok: true);
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return PartialView("~/Views/Teacher/Score/Data.cshtml",model);
        }

        [Authorize(Roles = "Teacher")]
        public RedirectResult Delete(string ExamID = "0", string ClassID = "0")
        {
            try
            {
                // The class ID comes first and the exam ID second here, the reverse of this
                // action's parameter order.
                Edu_Score.DeleteEdu_Score(long.Parse(ClassID), long.Parse(ExamID));
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            // The redirect goes back to Data with the same IDs whether the delete succeeded or
            // not.
            return Redirect("/Teacher/Score/Data?ExamID=" + ExamID + "&ClassID=" + ClassID);
        }

        [Authorize(Roles = "Teacher")]
        public RedirectResult Register(string ScoreList ="", string returnUrl="")
        {
            try
            {
                // The scores arrive as a JSON array that DataContractJsonSerializer maps onto a
                // list of Edu_Score. Malformed or empty input throws inside the try and is
                // reported through TempData. A JSON null yields a null list, which fails at the
                // foreach before anything is saved.
                var stream = new MemoryStream(Encoding.UTF8.GetBytes(ScoreList));
                var data = new DataContractJsonSerializer(typeof(List<Edu_Score>)).ReadObject(stream) as List<Edu_Score>;

                foreach (var score in data)
                {
                    // A foreach variable is read-only and cannot be passed by ref, so this copy is
                    // what lets InsertEdu_Score write back through it.
                    var obj = score;
                    // A Score_ID of 0 marks a new row. Any other value is treated as an existing
                    // score to update.
                    if (obj.Score_ID == 0)
                    {
                        Edu_Score.InsertEdu_Score(ref obj);
                    }
                    else
                    {
                        Edu_Score.UpdateEdu_Score(obj);
                    }
                }
                // This loop runs only after every score is saved, so the calculations see the
                // whole batch. An exception partway through leaves the rows written before it in
                // place.
                foreach (var score in data)
                {
                    if (score.ExamScore_Type != 0)
                    {
                        Edu_Score.Calculate_Score(score.Score_ID);
                    }
                    // Only scores flagged with ExamScore_FinalScore are written onto the
                    // registration named by Score_Registration_Ref.
                    if (score.ExamScore_FinalScore == true)
                    {
                        Edu_Registration.UpdateEdu_Registration_Score(score.Score_Registration_Ref, score.Score_ID);
                    }
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            // A returnUrl that is empty or points off this site is replaced with the root path.
            if (!Url.IsLocalUrl(returnUrl))
            {
                returnUrl = "/";
            }
            return Redirect(returnUrl);
        }
    }
}
