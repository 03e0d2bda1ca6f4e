/*
 * Handles the student side of online exams. List shows the holdings open to the student's classes
 * and the student's takes. Take registers a take for a holding and opens it. Index loads the exam
 * for a take, Answer stores submitted answers, and Finish and FinishRegister confirm and close the
 * take. Each action except Finish reads the customer and branch IDs from the decrypted
 * "SolmedexPortal" cookie and uses them to filter or to check ownership. Exceptions are caught in
 * each action and passed on through TempData["Error"] to the page the action returns or redirects
 * to.
 */
using Solmedex.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class StudentOnlineExamController : Controller
    {
        #region Index
        [Authorize(Roles = "Student")]
        public ActionResult Index(long ID = 0)
        {
            // The model is created before the try, so the view still gets an empty model when any
            // lookup below throws.
            StudentOnlineExamModel smdl = new StudentOnlineExamModel();
            ViewBag.TakeID = ID;
            // Default of 60000 ms. The view keeps it only when loading fails before the real
            // remaining time is computed below.
            ViewBag.Timout = 60000;
            try
            {
                // Both IDs stay 0 when the cookie or a value is missing. A non-numeric value makes
                // long.Parse throw, which ends in the catch.
                long customerID = 0, branchID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie encryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(encryptedCookie["Customer_ID"]))
                    {
                        customerID = long.Parse(encryptedCookie["Customer_ID"]);
                    }
                    if (!string.IsNullOrEmpty(encryptedCookie["Branch_ID"]))
                    {
                        branchID = long.Parse(encryptedCookie["Branch_ID"]);
                    }
                }
                // A take owned by another customer or branch sends the student back to the list
                // without an error message.
                QuameTia.Exm_OnlineExamTake take = QuameTia.Exm_OnlineExamTake.SelectExm_OnlineExamTake(ID);
                if (take.OnlineExamTake_Customer_Ref != customerID || take.OnlineExamTake_Branch_Ref != branchID)
                {
                    return Redirect("/Student/OnlineExam/List");
                }
                // A finished take cannot be opened again. The message goes into TempData so the
                // list page can show it.
                if (take.OnlineExamTake_Finished)
                {
                    TempData["Error"] = "در این آزمون قبلاً شرکت کرده اید";
                    return Redirect("/Student/OnlineExam/List");
                }
                smdl.OnlineExamHolding = QuameTia.Exm_OnlineExamHolding.SelectExm_OnlineExamHolding(take.OnlineExamTake_OnlineExamHolding_Ref);
                // The exam is shown only inside the holding's window. For example, with BeginDate
                // 9:00, EndDate 10:00 and the time now 10:05, the student is redirected.
                if (smdl.OnlineExamHolding.OnlineExamHolding_BeginDate > DateTime.Now || smdl.OnlineExamHolding.OnlineExamHolding_EndDate < DateTime.Now)
                {
                    return Redirect("/Student/OnlineExam/List");
                }
                smdl.OnlineExam = QuameTia.Exm_OnlineExam.SelectExm_OnlineExam(smdl.OnlineExamHolding.OnlineExamHolding_OnlineExam_Ref);
                smdl.QuestionList = QuameTia.Exm_OnlineExamQuestion.SelectAllExm_OnlineExamQuestion(smdl.OnlineExam.OnlineExam_ID);
                // Gathers the options of all questions into one flat list. Concat needs the
                // model's OptionList to be non-null to begin with.
                foreach (QuameTia.Exm_OnlineExamQuestion item in smdl.QuestionList)
                {
                    smdl.OptionList = smdl.OptionList.Concat(QuameTia.Exm_OnlineExamQuestionOption.SelectAllExm_OnlineExamQuestionOption(item.OnlineExamQuestion_ID)).ToList();
                }
                if (smdl.OnlineExam.OnlineExam_RandomQuestion)
                {
                    // Ordering by a fresh Guid per element shuffles the list, so every load of the
                    // page gives a new order.
                    smdl.QuestionList = smdl.QuestionList.OrderBy(a => Guid.NewGuid()).ToList();
                }
                if (smdl.OnlineExam.OnlineExam_RandomOption)
                {
                    // The whole flat list is shuffled, so the options of each question also change
                    // their order among themselves.
                    smdl.OptionList = smdl.OptionList.OrderBy(a => Guid.NewGuid()).ToList();
                }
                // Milliseconds left until EndDate. For example, with 25 minutes left this is
                // 1,500,000.
                ViewBag.Timout = (smdl.OnlineExamHolding.OnlineExamHolding_EndDate - DateTime.Now).TotalMilliseconds;
                // Attendance is recorded only after everything above loaded. An exception earlier
                // leaves Attend unchanged.
                QuameTia.Exm_OnlineExamTake.UpdateExm_OnlineExamTake_Attend(ID, true);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Student/OnlineExam/Index.cshtml", smdl);
        }
        #endregion
        #region List
        [Authorize(Roles = "Student")]
        public ActionResult List()
        {
            StudentOnlineExamListModel smdl = new StudentOnlineExamListModel();
            try
            {
                long customerID = 0, branchID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie encryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(encryptedCookie["Customer_ID"]))
                    {
                        customerID = long.Parse(encryptedCookie["Customer_ID"]);
                    }
                    if (!string.IsNullOrEmpty(encryptedCookie["Branch_ID"]))
                    {
                        branchID = long.Parse(encryptedCookie["Branch_ID"]);
                    }
                }
                // Both lists are filtered by the cookie IDs. With no cookie, both IDs are 0.
                smdl.HoldingClassList = QuameTia.Exm_HoldingClassRel.SelectAllExm_HoldingClassRelForStudent(customerID, branchID);
                smdl.OnlineExamTakeList = QuameTia.Exm_OnlineExamTake.SelectAllExm_OnlineExamTake(null, branchID, customerID, null, false);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Student/OnlineExam/List.cshtml", smdl);
        }
        #endregion
        #region Take
        [Authorize(Roles = "Student")]
        public RedirectResult Take(long ID = 0)
        {
            // Used when anything below throws, so the error set in the catch is shown on the list
            // page.
            string redirectTo = "/Student/OnlineExam/List";
            try
            {
                long customerID = 0, branchID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie encryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(encryptedCookie["Customer_ID"]))
                    {
                        customerID = long.Parse(encryptedCookie["Customer_ID"]);
                    }
                    if (!string.IsNullOrEmpty(encryptedCookie["Branch_ID"]))
                    {
                        branchID = long.Parse(encryptedCookie["Branch_ID"]);
                    }
                }
                QuameTia.Exm_HoldingClassRel hold = QuameTia.Exm_HoldingClassRel.SelectExm_HoldingClassRel(ID);
                // Access is granted when any of the student's class relations points to the same
                // holding as the requested relation. Throwing here ends in the catch, which sends
                // the student to the list with the message.
                if (!QuameTia.Exm_HoldingClassRel.SelectAllExm_HoldingClassRelForStudent(customerID, branchID).Any(x => x.HoldingClassRel_OnlineExamHolding_Ref == hold.HoldingClassRel_OnlineExamHolding_Ref))
                    throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                // Takes the first earlier take of this holding. It is reused only when the exam
                // does not allow multiple registrations; otherwise a new take is always inserted.
                QuameTia.Exm_OnlineExamTake existing = QuameTia.Exm_OnlineExamTake.SelectAllExm_OnlineExamTake(null, branchID, customerID, null, false).FirstOrDefault(x => x.OnlineExamTake_OnlineExamHolding_Ref == hold.HoldingClassRel_OnlineExamHolding_Ref);
                if (existing != null && !QuameTia.Exm_OnlineExam.SelectExm_OnlineExam(QuameTia.Exm_OnlineExamHolding.SelectExm_OnlineExamHolding(hold.HoldingClassRel_OnlineExamHolding_Ref).OnlineExamHolding_OnlineExam_Ref).OnlineExam_MultiRegiteration)
                {
                    return Redirect("/Student/OnlineExam/" + existing.OnlineExamTake_ID);
                }
                // A new take starts not attended, not canceled and marked Ok. Salary copies the
                // price held on the relation row.
                QuameTia.Exm_OnlineExamTake take = new QuameTia.Exm_OnlineExamTake();
                take.OnlineExamTake_Attend = false;
                take.OnlineExamTake_Branch_Ref = branchID;
                take.OnlineExamTake_Canceled = false;
                take.OnlineExamTake_Customer_Ref = customerID;
                take.OnlineExamTake_Description = "";
                take.OnlineExamTake_Ok = true;
                take.OnlineExamTake_OnlineExamHolding_Ref = hold.HoldingClassRel_OnlineExamHolding_Ref;
                take.OnlineExamTake_RegisterDate = DateTime.Now;
                take.OnlineExamTake_Salary = hold.OnlineExam_Price;
                // The redirect below reads OnlineExamTake_ID from take after this insert by ref.
                QuameTia.Exm_OnlineExamTake.InsertExm_OnlineExamTake(ref take);
                redirectTo = "/Student/OnlineExam/" + take.OnlineExamTake_ID;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(redirectTo);
        }
        #endregion
        #region Answer
        [Authorize(Roles = "Student")]
        public RedirectResult Answer(string OnlineExamTake_ID = "0", string AnswerList = "[]", string Finished = "")
        {
            // By default the student returns to the exam page, which is also where an exception
            // sends them with the error.
            string redirectTo = "/Student/OnlineExam/" + OnlineExamTake_ID;
            try
            {
                long customerID = 0, branchID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie encryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(encryptedCookie["Customer_ID"]))
                    {
                        customerID = long.Parse(encryptedCookie["Customer_ID"]);
                    }
                    if (!string.IsNullOrEmpty(encryptedCookie["Branch_ID"]))
                    {
                        branchID = long.Parse(encryptedCookie["Branch_ID"]);
                    }
                }
                // The same ownership, finished and time-window checks as in Index run again before
                // any answers are written.
                QuameTia.Exm_OnlineExamTake take = QuameTia.Exm_OnlineExamTake.SelectExm_OnlineExamTake(long.Parse(OnlineExamTake_ID));
                if (take.OnlineExamTake_Customer_Ref != customerID || take.OnlineExamTake_Branch_Ref != branchID)
                {
                    return Redirect("/Student/OnlineExam/List");
                }
                if (take.OnlineExamTake_Finished)
                {
                    TempData["Error"] = "در این آزمون قبلاً شرکت کرده اید";
                    return Redirect("/Student/OnlineExam/List");
                }
                QuameTia.Exm_OnlineExamHolding holding = QuameTia.Exm_OnlineExamHolding.SelectExm_OnlineExamHolding(take.OnlineExamTake_OnlineExamHolding_Ref);
                if (holding.OnlineExamHolding_BeginDate > DateTime.Now || holding.OnlineExamHolding_EndDate < DateTime.Now)
                {
                    return Redirect("/Student/OnlineExam/List");
                }
                // Extract From json
                MemoryStream DTOStream = new MemoryStream(Encoding.UTF8.GetBytes(AnswerList));
                // AnswerList is a JSON array of answers. The default "[]" gives an empty list, so
                // nothing is deleted or inserted.
                DataContractJsonSerializer Data = new DataContractJsonSerializer(typeof(List<QuameTia.Exm_TakeAnswer>));
                List<QuameTia.Exm_TakeAnswer> Objlist = Data.ReadObject(DTOStream) as List<QuameTia.Exm_TakeAnswer>;
                // Grouping by question gives one delete per question, even when a question has
                // several answers. Questions missing from this submission keep their earlier
                // answers.
                var groupList = Objlist.GroupBy(x => x.TakeAnswer_OnlineExamQuestion_Ref);
                // Delete old answers
                foreach (var item in groupList)
                {
                    // Deleting before inserting stops a resubmission from duplicating the answers
                    // of the same question.
                    QuameTia.Exm_TakeAnswer.DeleteExm_TakeAnswer(item.Key, long.Parse(OnlineExamTake_ID));
                }
                // Insert new answers
                foreach (QuameTia.Exm_TakeAnswer item in Objlist)
                {
                    QuameTia.Exm_TakeAnswer answer = item;
                    // The take reference always comes from the request parameter, replacing
                    // whatever the JSON held.
                    answer.TakeAnswer_OnlineExamTake_Ref = long.Parse(OnlineExamTake_ID);
                    QuameTia.Exm_TakeAnswer.InsertExm_TakeAnswer(ref answer);
                }

                // "on" is what a checked HTML checkbox posts. When it is checked, the take is
                // closed at once and the student goes to the list. Otherwise the answers are only
                // saved and the student goes to the Finish page to confirm.
                if (Finished == "on")
                {
                    QuameTia.Exm_OnlineExamTake.UpdateExm_OnlineExamTake_Finished(long.Parse(OnlineExamTake_ID), true);
                    TempData["Message"] = "پاسخ شما ثبت شد";
                    redirectTo = "/Student/OnlineExam/List";
                }
                else
                {
                    redirectTo = "/Student/OnlineExam/Finish/" + OnlineExamTake_ID;
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(redirectTo);
        }
        #endregion
        #region Finish
        [Authorize(Roles = "Student")]
        public ActionResult Finish(long ID = 0)
        {
            // Set before the try, so the view renders with these values even when the lookup below
            // fails.
            ViewBag.TakeID = ID;
            ViewBag.OnlineExam_Name = "";
            try
            {
                QuameTia.Exm_OnlineExamTake take = QuameTia.Exm_OnlineExamTake.SelectExm_OnlineExamTake(ID);
                // Follows the take to its holding and then to the exam, to get the exam name for
                // the confirmation page.
                ViewBag.OnlineExam_Name = QuameTia.Exm_OnlineExam.SelectExm_OnlineExam(QuameTia.Exm_OnlineExamHolding.SelectExm_OnlineExamHolding(take.OnlineExamTake_OnlineExamHolding_Ref).OnlineExamHolding_OnlineExam_Ref).OnlineExam_Name;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Student/OnlineExam/Finish.cshtml");
        }
        #endregion
        #region FinishRegister
        [Authorize(Roles = "Student")]
        public RedirectResult FinishRegister(string OnlineExamTake_ID = "0")
        {
            try
            {
                long customerID = 0, branchID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    HttpCookie encryptedCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(encryptedCookie["Customer_ID"]))
                    {
                        customerID = long.Parse(encryptedCookie["Customer_ID"]);
                    }
                    if (!string.IsNullOrEmpty(encryptedCookie["Branch_ID"]))
                    {
                        branchID = long.Parse(encryptedCookie["Branch_ID"]);
                    }
                }
                QuameTia.Exm_OnlineExamTake take = QuameTia.Exm_OnlineExamTake.SelectExm_OnlineExamTake(long.Parse(OnlineExamTake_ID));
                // The take is marked finished only when the cookie IDs match it. A mismatch still
                // redirects to the list, with no message.
                if (take.OnlineExamTake_Customer_Ref == customerID && take.OnlineExamTake_Branch_Ref == branchID)
                {
                    QuameTia.Exm_OnlineExamTake.UpdateExm_OnlineExamTake_Finished(long.Parse(OnlineExamTake_ID), true);
                }
                return Redirect("/Student/OnlineExam/List");
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Reached only after an exception. It returns to the Finish page, where the error can
            // be shown.
            return Redirect("/Student/OnlineExam/Finish/" + OnlineExamTake_ID);
        }
        #endregion
    }
}
