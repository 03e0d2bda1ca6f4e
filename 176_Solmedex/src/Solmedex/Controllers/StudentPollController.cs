/*
 * Serves the student poll pages: lists of general and class polls, a voting page for one poll, and
 * the post that saves a student's answers. Every action reads its customer, company or branch IDs
 * from the "SolmedexPortal" cookie through CookieSecurityProvider.Decrypt. An ID stays 0 when the
 * cookie or its key is missing. Poll and PollClass set ViewBag.CanVote and TempData["Error"] so
 * the shared Index view can show why voting is blocked, and Register repeats the same checks
 * before it inserts a Por_PollAnswer header and then one question row per submitted answer, linked
 * to that header's ID. Each action catches any exception, puts its message in TempData["Error"],
 * and still returns its view or redirect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class StudentPollController : Controller
    {
        /// <summary>
        /// Lists the general polls for the company and branch found in the cookie, and only for
        /// users in the Student role.
        /// </summary>
        [Authorize(Roles = "Student")]
        public ActionResult PollList()
        {
            // Starts empty, so the view gets an empty list when the lookup throws before the
            // assignment.
            var PollData = new List<QuameTia.Por_Poll>();
            try
            {
                // Zero means the cookie or key was absent, and it is passed to the query as it is;
                // long.Parse throws on a non-numeric value, and the catch below handles it.
                long CompanyID = 0;
                long BranchID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var CookiePanel = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(CookiePanel["Company_ID"])) { CompanyID = long.Parse(CookiePanel["Company_ID"]); }
                    if (!string.IsNullOrEmpty(CookiePanel["Branch_ID"])) { BranchID = long.Parse(CookiePanel["Branch_ID"]); }
                }

                // Page 1 with a page size of int.MaxValue returns every matching poll in one call;
                // the three flags are passed unchanged.
                PollData = QuameTia.Por_Poll.SelectAllPor_Poll(1, int.MaxValue, CompanyID, BranchID, true, false, true);
            }
            catch (Exception ex)
            {
                // Only the message is kept, and the view is still rendered with the empty list.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Student/Poll/List.cshtml", PollData);
        }

        /// <summary>
        /// ID is a poll ID and defaults to 0 when the request omits it; the generic title is
        /// replaced by the poll's own title only when the poll is active.
        /// </summary>
        public ActionResult Poll(long ID = 0)
        {
            var Model = new StudentPollModel();
            ViewBag.Title = "نظرسنجی عمومی";
            // Each rejecting branch below clears this flag, so it stays true only when the student
            // has not voted and the poll is active.
            ViewBag.CanVote = true;
            try
            {
                long CustomerID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var CookiePanel = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(CookiePanel["Customer_ID"])) { CustomerID = long.Parse(CookiePanel["Customer_ID"]); }
                }

                // The prior-vote check runs before the poll is loaded, so a student who already
                // voted gets the model as constructed, with no poll, questions or options.
                if (QuameTia.Por_Poll.Portal_StudentVotedPoll(CustomerID, ID))
                {
                    ViewBag.CanVote = false;
                    TempData["Error"] = "شما قبلا در این نظرسنجی شرکت کرده اید.";
                }
                else
                {
                    Model.PollData = QuameTia.Por_Poll.SelectPor_Poll(ID);
                    // Questions and options are loaded only for an active poll.
                    if (Model.PollData.Poll_Active)
                    {
                        Model.PollQuestionList = QuameTia.Por_PollQuestion.SelectAllPor_PollQuestion(ID, true);
                        // The class-poll argument is null here, while PollClass passes its
                        // ClassPollRel ID in the same position.
                        Model.PollQuestionOptionList = QuameTia.Por_PollQuestionOption.SelectAllPor_PollQuestionOption(null, ID, null, null, null, true);
                        ViewBag.Title = Model.PollData.Poll_Title;
                    }
                    else
                    {
                        ViewBag.CanVote = false;
                        TempData["Error"] = "این نظرسنجی غیرفعال شده است.";
                    }
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Student/Poll/Index.cshtml", Model);
        }

        /// <summary>
        /// Lists the class polls for the cookie's customer and branch, again only for Students.
        /// </summary>
        [Authorize(Roles = "Student")]
        public ActionResult ClassList()
        {
            var ClassPollData = new List<QuameTia.ClassPoll>();
            try
            {
                long CustomerID = 0;
                long Branch_ID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var CookiePanel = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(CookiePanel["Customer_ID"])) { CustomerID = long.Parse(CookiePanel["Customer_ID"]); }
                    if (!string.IsNullOrEmpty(CookiePanel["Branch_ID"])) { Branch_ID = long.Parse(CookiePanel["Branch_ID"]); }
                }

                // The false flag and the three nulls are passed unchanged.
                ClassPollData = QuameTia.ClassPoll.Portal_SelectStudentClassPolls(CustomerID, Branch_ID, false, null, null, null);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Student/Poll/Class/List.cshtml", ClassPollData);
        }

        /// <summary>
        /// ID here is a ClassPollRel ID, not a poll ID. It is put in ViewBag.ClassPollRelID so the
        /// view can send it back to Register.
        /// </summary>
        public ActionResult PollClass(long ID = 0)
        {
            var Model = new StudentPollModel();
            ViewBag.Title = "نظرسنجی کلاسی";
            ViewBag.ClassPollRelID = ID;
            ViewBag.CanVote = true;
            try
            {
                long CustomerID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var CookiePanel = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(CookiePanel["Customer_ID"])) { CustomerID = long.Parse(CookiePanel["Customer_ID"]); }
                }

                // The relation row supplies both the poll (ClassPollRel_Poll_Ref) and the class
                // (ClassPollRel_Class_Ref) that the later checks use.
                var data = QuameTia.Por_ClassPollRel.SelectPor_ClassPollRel(ID);
                // The vote check is scoped to this relation, so one poll can be answered once for
                // each class relation.
                if (QuameTia.Por_Poll.Portal_StudentVotedClassPoll(CustomerID, data.ClassPollRel_Poll_Ref, ID))
                {
                    ViewBag.CanVote = false;
                    TempData["Error"] = "شما قبلا در این نظرسنجی شرکت کرده اید.";
                }
                else
                {
                    Model.PollData = QuameTia.Por_Poll.SelectPor_Poll(data.ClassPollRel_Poll_Ref);
                    if (Model.PollData.Poll_Active)
                    {
                        // Filtering by class and customer tests enrolment: any returned row counts
                        // as registered.
                        var RegistrationList = QuameTia.Registration.SelectAllRegistration(1, int.MaxValue, null, data.ClassPollRel_Class_Ref, null, null, null, CustomerID);
                        if (RegistrationList.Count > 0)
                        {
                            // When several registrations match, the first one is used.
                            Model.RegistrationData = RegistrationList.First();
                            Model.PollQuestionList = QuameTia.Por_PollQuestion.SelectAllPor_PollQuestion(data.ClassPollRel_Poll_Ref, true);
                            Model.PollQuestionOptionList = QuameTia.Por_PollQuestionOption.SelectAllPor_PollQuestionOption(null, data.ClassPollRel_Poll_Ref, ID, null, null, true);
                            ViewBag.Title = Model.PollData.Poll_Title;
                        }
                        else
                        {
                            ViewBag.CanVote = false;
                            TempData["Error"] = "ثبت نام یافت نشد.";
                        }
                    }
                    else
                    {
                        ViewBag.CanVote = false;
                        TempData["Error"] = "این نظرسنجی غیرفعال شده است.";
                    }
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Student/Poll/Index.cshtml", Model);
        }

        /// <summary>
        /// ClassPollRel_ID "0" marks a general poll; any other value marks a class poll.
        /// PollAnswerQuestionList is a JSON array of answer rows.
        /// </summary>
        [Authorize(Roles = "Student")]
        public RedirectResult Register(string Poll_ID = "0", string ClassPollRel_ID = "0", string PollAnswerQuestionList = "[]")
        {

            // The redirect target is chosen before the try block, so success, rejection and
            // exception all return to the matching list.
            string redirectAddress = "/Student/Poll/List";
            if (ClassPollRel_ID != "0")
            {
                redirectAddress = "/Student/Poll/Class/List";
            }
            try
            {
                long CustomerID = 0;
                long BranchID = 0;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var CookiePanel = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(CookiePanel["Customer_ID"])) { CustomerID = long.Parse(CookiePanel["Customer_ID"]); }
                    if (!string.IsNullOrEmpty(CookiePanel["Branch_ID"])) { BranchID = long.Parse(CookiePanel["Branch_ID"]); }
                }

                // The poll ID is parsed for both kinds of poll, and the class branch then checks
                // it against the relation.
                long PollID = long.Parse(Poll_ID);
                string RejectMessage = null;
                if (ClassPollRel_ID == "0")
                {
                    if (QuameTia.Por_Poll.Portal_StudentVotedPoll(CustomerID, PollID))
                    {
                        RejectMessage = "شما قبلا در این نظرسنجی شرکت کرده اید.";
                    }
                    else if (!QuameTia.Por_Poll.SelectPor_Poll(PollID).Poll_Active)
                    {
                        RejectMessage = "این نظرسنجی غیرفعال شده است.";
                    }
                }
                else
                {
                    long ClassPollRelID = long.Parse(ClassPollRel_ID);
                    var ClassPollRelData = QuameTia.Por_ClassPollRel.SelectPor_ClassPollRel(ClassPollRelID);
                    // A posted poll ID that differs from the relation's poll is rejected, so a
                    // class relation cannot be used to answer another poll. The same message as a
                    // missing registration is reused here.
                    if (ClassPollRelData.ClassPollRel_Poll_Ref != PollID)
                    {
                        RejectMessage = "ثبت نام یافت نشد.";
                    }
                    else if (QuameTia.Por_Poll.Portal_StudentVotedClassPoll(CustomerID, ClassPollRelData.ClassPollRel_Poll_Ref, ClassPollRelID))
                    {
                        RejectMessage = "شما قبلا در این نظرسنجی شرکت کرده اید.";
                    }
                    else if (!QuameTia.Por_Poll.SelectPor_Poll(ClassPollRelData.ClassPollRel_Poll_Ref).Poll_Active)
                    {
                        RejectMessage = "این نظرسنجی غیرفعال شده است.";
                    }
                    else if (QuameTia.Registration.SelectAllRegistration(1, int.MaxValue, null, ClassPollRelData.ClassPollRel_Class_Ref, null, null, null, CustomerID).Count == 0)
                    {
                        RejectMessage = "ثبت نام یافت نشد.";
                    }
                }
                // Returning here skips every insert.
                if (RejectMessage != null)
                {
                    TempData["Error"] = RejectMessage;
                    return Redirect(redirectAddress);
                }

                var PollAnswer = new QuameTia.Por_PollAnswer();
                PollAnswer.PollAnswer_Customer_Ref = CustomerID;
                // The answer is stamped with the server's local time.
                PollAnswer.PollAnswer_Date = DateTime.Now;
                PollAnswer.PollAnswer_Poll_Ref = PollID;
                PollAnswer.PollAnswer_Branch_Ref = BranchID;
                if (ClassPollRel_ID == "0")
                {
                    PollAnswer.PollAnswer_ClassPollRel_Ref = null;
                }
                else
                {
                    PollAnswer.PollAnswer_ClassPollRel_Ref = long.Parse(ClassPollRel_ID);
                }
                // The answer is passed by ref, and its PollAnswer_ID is read afterwards to link
                // the question rows.
                QuameTia.Por_PollAnswer.InsertPor_PollAnswer(ref PollAnswer);

                // The JSON text is read as UTF-8 bytes. The default "[]" gives an empty list, so
                // the header is saved without any question rows.
                var Stream = new System.IO.MemoryStream(System.Text.Encoding.UTF8.GetBytes(PollAnswerQuestionList));
                var PollAnswerQuestions = new System.Runtime.Serialization.Json.DataContractJsonSerializer(typeof(List<QuameTia.Por_PollAnswerQuestion>)).ReadObject(Stream) as List<QuameTia.Por_PollAnswerQuestion>;
                foreach (var pollAnswerQuestion in PollAnswerQuestions)
                {
                    // A local copy is needed because C# does not allow a foreach iteration
                    // variable to be passed by ref.
                    var AnswerQuestion = pollAnswerQuestion;
                    // The header link is overwritten with the new ID, whatever value the client
                    // sent for it.
                    AnswerQuestion.PollAnswerQuestion_PollAnswer_Ref = PollAnswer.PollAnswer_ID;
                    QuameTia.Por_PollAnswerQuestion.InsertPor_PollAnswerQuestion(ref AnswerQuestion);
                }
                // The success message is set only after the header and all question rows are
                // inserted.
                TempData["Message"] = "پاسخ ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect(redirectAddress);
        }
    }
}
