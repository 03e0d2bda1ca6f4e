/*
 * Serves the branch pages for entering, clearing and announcing exam scores for one class. Index
 * builds the page with phone types and template fields, and Data loads the grid for a chosen exam
 * and class. Register takes the edited grid as JSON and saves every row before it runs any
 * calculations. Sms and Message share one pipeline: fill the template for each active
 * registration, append a score breakdown per item, then send it by text to opted-in phones or as
 * an internal message to the student's account. Company, branch and user IDs come from the
 * decrypted auth cookie and stay 0 when the cookie or a key is missing, and every action catches
 * exceptions instead of failing the request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web;
using System.Web.Mvc;
using QuameTia;
using Solmedex.Models.Branch;

namespace Solmedex.Controllers
{
    public class BranchScoreController : Controller
    {
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // The model is created outside the try, so the view always renders, with empty or
            // partly filled lists if a lookup throws.
            SmsModel model = new SmsModel();
            try
            {
                long CompanyID = 0;

                // With no cookie, CompanyID stays 0 and is passed unchanged to the phone-type
                // lookup.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(authCookie["CompanyID"]);
                    }
                }

                model.PhoneTypeList = Pub_PhoneType.SelectAllPub_PhoneType(CompanyID, true);
                // Sms and Message later pass this same argument to Sms_Field.ReplaceFields, so the
                // fields listed here are the ones their templates can use.
                model.FieldList = Sms_Field.SelectAllSms_Field(15);
            }
            catch (Exception ex)
            {
                // The error goes to TempData so the rendered view can show it next to whatever the
                // model already holds.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Branch/Score/Index.cshtml", model);
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(string ExamID = "0", string ClassID = "0")
        {
            BranchScoreDataModel model = new BranchScoreDataModel();
            try
            {
                long BranchID = 0;
                long CompanyID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    {
                        BranchID = long.Parse(authCookie["BranchID"]);
                    }

                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(authCookie["CompanyID"]);
                    }
                }

                model.ReportList = Pub_Report.SelectAllPub_Report(CompanyID, BranchID, null, true);
                // long.Parse throws on non-numeric IDs; the catch then leaves this list and the
                // ones after it as the model constructor set them.
                model.ScoreList = Edu_Score.SelectAllEdu_Score(Score_Exam_Ref: long.Parse(ExamID), Registration_Class_Ref: long.Parse(ClassID));
                model.ExamScoreList = Edu_ExamScore.SelectAllEdu_ExamScore(long.Parse(ExamID));
                // Page 1 with a page size of int.MaxValue fetches every confirmed, non-cancelled
                // registration of the class in one call.
                model.RegistrationList = Registration.SelectAllRegistration(1, int.MaxValue, Registration_Class_Ref: long.Parse(ClassID), Registration_Ok: true, Registration_Canceled: false);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Branch/Score/Data.cshtml", model);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(string ExamID = "0", string ClassID = "0")
        {
            try
            {
                // The class ID is passed first and the exam ID second, matching the order
                // DeleteEdu_Score takes.
                Edu_Score.DeleteEdu_Score(
                    long.Parse(ClassID),
                    long.Parse(ExamID));

                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // Goes back to Data with the same raw query values, so the refreshed grid shows the
            // result and any TempData message.
            return Redirect("/Branch/Score/Data?ExamID=" + ExamID + "&ClassID=" + ClassID);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string ScoreList = "", string returnUrl = "")
        {
            try
            {
                Encoding ENC = Encoding.UTF8;
                // ScoreList must be a JSON array of Edu_Score objects; an empty or malformed
                // string makes ReadObject throw, which ends in the catch below.
                MemoryStream DataStream = new MemoryStream(ENC.GetBytes(ScoreList));
                DataContractJsonSerializer dc = new DataContractJsonSerializer(typeof(List<Edu_Score>));
                List<Edu_Score> itemCollection = dc.ReadObject(DataStream) as List<Edu_Score>;
                foreach (var item in itemCollection)
                {
                    Edu_Score Score = item;
                    // A Score_ID of 0 marks a new row; any other value updates the stored row.
                    if (Score.Score_ID == 0)
                    {
                        // Score is passed by ref, and the second loop reads Score_ID from item,
                        // which is the same object.
                        Edu_Score.InsertEdu_Score(ref Score);
                    }
                    else
                    {
                        Edu_Score.UpdateEdu_Score(Score);
                    }
                }
                // The second pass starts only after the whole batch is saved, so calculations and
                // registration links run against stored rows.
                foreach (var item in itemCollection)
                {
                    // Rows whose ExamScore_Type is 0 skip Calculate_Score; any other type
                    // recalculates that row.
                    if (item.ExamScore_Type != 0)
                    {
                        Edu_Score.Calculate_Score(item.Score_ID);
                    }
                    // A row flagged as the final score is linked to its registration through
                    // Score_Registration_Ref.
                    if (item.ExamScore_FinalScore)
                    {
                        Edu_Registration.UpdateEdu_Registration_Score(
                            item.Score_Registration_Ref,
                            item.Score_ID);
                    }
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // returnUrl is used only when Url.IsLocalUrl accepts it; an empty or external value
            // redirects to the site root.
            if (!Url.IsLocalUrl(returnUrl))
            {
                returnUrl = "/";
            }
            return Redirect(returnUrl);
        }

        [Authorize(Roles = "Branch")]
        public ContentResult Sms(string ExamID = "0", string ClassID = "0", string Sms_Text = "", string PhoneTypeList = "[]")
        {
            try
            {
                // If PhoneTypeList is empty this array stays empty, so no phone matches and no
                // text is sent.
                string[] PhoneTypeItems = new string[0];
                long BranchID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    {
                        BranchID = long.Parse(authCookie["BranchID"]);
                    }
                }

                Sms SMS = new Sms(BranchID);
                if (!string.IsNullOrEmpty(PhoneTypeList))
                {
                    // Each comma-separated piece is compared as text with the phone type ID; for
                    // example, "1,3" selects phones of types 1 and 3.
                    PhoneTypeItems = PhoneTypeList.Split(',');
                }

                // The exam, its scores and its score items are loaded once and reused for every
                // registration below.
                Edu_Exam Exam = Edu_Exam.SelectEdu_Exam(long.Parse(ExamID));
                List<Edu_Score> ScoreList = Edu_Score.SelectAllEdu_Score(Score_Exam_Ref: long.Parse(ExamID), Registration_Class_Ref: long.Parse(ClassID));
                List<Edu_ExamScore> ExamScoreList = Edu_ExamScore.SelectAllEdu_ExamScore(long.Parse(ExamID));

                foreach (var Registration in Registration.SelectAllRegistration(1, int.MaxValue, Registration_Class_Ref: long.Parse(ClassID), Registration_Ok: true, Registration_Canceled: false))
                {
                    // Registration fields are substituted first, then exam fields, into the same
                    // text.
                    string Message = Sms_Field.ReplaceFields(15, Sms_Text, Registration);
                    Message = Sms_Field.ReplaceFields(15, Message, Exam);

                    string ScoreListText = "";
                    foreach (var ExamScore in ExamScoreList)
                    {
                        // Each score item adds a new line of the form "name: score"; for example,
                        // Math 17.5 and Physics 18 give a line "Math: 17.5" followed by "Physics:
                        // 18".
                        ScoreListText += Environment.NewLine + ExamScore.ExamScore_Name + ": ";
                        var ScoreItem = ScoreList.Where(x => x.Score_Registration_Ref == Registration.Registration_ID && x.Score_ExamScore_Ref == ExamScore.ExamScore_ID).FirstOrDefault();
                        // If the student has no score for this item, a fresh Edu_Score is used, so
                        // the line still appears with its default Score_Score.
                        if (ScoreItem == null)
                        {
                            ScoreItem = new Edu_Score();
                        }
                        ScoreListText += Convert.ToSingle(ScoreItem.Score_Score).ToString();
                    }

                    // The bracketed placeholder token is replaced by the breakdown; a template
                    // without that token sends no scores.
                    Message = Message.Replace("[ریز نمرات]", ScoreListText);

                    foreach (var customerPhone in CustomerPhone.SelectAllCustomerPhone(Registration.Registration_Student_Ref))
                    {
                        // A phone gets the text only if its type was selected and its Sms flag is
                        // set, so one registration can produce several texts.
                        if (PhoneTypeItems.Contains(customerPhone.CustomerPhoneRel_PhoneType_Ref.ToString()) && customerPhone.CustomerPhoneRel_Sms == true)
                        {
                            SMS.SendSMS(customerPhone.CustomerPhoneRel_Phone, Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception text is returned as plain content, and texts already sent before
                // the failure stay sent.
                return Content(ex.Message);
            }
            return Content("پیامک فرستاده شد");
        }

        [Authorize(Roles = "Branch")]
        public ContentResult Message(string ExamID = "0", string ClassID = "0", string Message_Body = "", string Message_Subject = "")
        {
            try
            {
                long CompanyID = 0;
                long BranchID = 0;
                long UserID = 0;

                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie authCookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);

                    if (!string.IsNullOrEmpty(authCookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(authCookie["CompanyID"]);
                    }

                    if (!string.IsNullOrEmpty(authCookie["BranchID"]))
                    {
                        BranchID = long.Parse(authCookie["BranchID"]);
                    }

                    if (!string.IsNullOrEmpty(authCookie["UserID"]))
                    {
                        UserID = long.Parse(authCookie["UserID"]);
                    }
                }

                // The sender's account Guid is looked up from the cookie UserID, and a missing
                // UserID passes 0 to this lookup.
                Guid FromUserID = Pub_User.SelectPub_User(UserID).User_UserID;

                string ErrorMessage = "";
                // Uploaded files are stored once, and the same IDs are attached to every message;
                // an upload error is put in TempData but sending continues.
                long[] File_IDs = Messages.InsertMessageFiles(Request.Files, Server, CompanyID, ref ErrorMessage);
                if (!string.IsNullOrEmpty(ErrorMessage))
                {
                    TempData["Error"] = ErrorMessage;
                }

                Edu_Exam Exam = Edu_Exam.SelectEdu_Exam(long.Parse(ExamID));
                List<Edu_Score> ScoreList = Edu_Score.SelectAllEdu_Score(Score_Exam_Ref: long.Parse(ExamID), Registration_Class_Ref: long.Parse(ClassID));
                List<Edu_ExamScore> ExamScoreList = Edu_ExamScore.SelectAllEdu_ExamScore(long.Parse(ExamID));

                foreach (var Registration in Registration.SelectAllRegistration(1, int.MaxValue, Registration_Class_Ref: long.Parse(ClassID), Registration_Ok: true, Registration_Canceled: false))
                {
                    // Students with no linked account are skipped; a null Guid? compares unequal
                    // to Guid.Empty, so null values reach the inner null check.
                    if (Registration.Student_UserID != Guid.Empty)
                    {
                        if (Registration.Student_UserID != null)
                        {
                            string Message = Sms_Field.ReplaceFields(15, Message_Body, Registration);
                            Message = Sms_Field.ReplaceFields(15, Message, Exam);

                            string ScoreListText = "";
                            foreach (var ExamScore in ExamScoreList)
                            {
                                ScoreListText += Environment.NewLine + ExamScore.ExamScore_Name + ": ";
                                var ScoreItem = ScoreList.Where(x => x.Score_Registration_Ref == Registration.Registration_ID && x.Score_ExamScore_Ref == ExamScore.ExamScore_ID).FirstOrDefault();
                                if (ScoreItem == null)
                                {
                                    ScoreItem = new Edu_Score();
                                }
                                ScoreListText += Convert.ToSingle(ScoreItem.Score_Score).ToString();
                            }

                            Message = Message.Replace("[ریز نمرات]", ScoreListText);

                            // Each student with an account gets one message, with the same subject
                            // and attachments.
                            Messages.SendMessage(
                                body: Message,
                                CompanyID: CompanyID,
                                BranchID: BranchID,
                                subject: Message_Subject,
                                FromUserID: FromUserID,
                                ToUserID: Registration.Student_UserID.Value,
                                File_IDs: File_IDs
                                );
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return Content(ex.Message);
            }
            return Content("پیام فرستاده شد");
        }
    }
}
