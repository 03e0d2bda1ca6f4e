/*
 * Serves a branch user's pages for managing question groups, the questions in each group and the
 * options of each question. The company and branch IDs come from a decrypted cookie, and groups
 * are listed and created under them. List actions fill a model or list and render a view. Write
 * actions parse form strings, insert when the ID is "0" and update otherwise, then redirect. Every
 * action catches all exceptions and puts the message in TempData["Error"], so a failure shows as a
 * message on the next page rather than as an HTTP error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class BranchPortalQuestionController : Controller
    {
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1) 
        {            
            BranchQuestionModel m = new BranchQuestionModel();
            // Set before the try so the view still gets a group ID when the lookups throw.
            ViewBag.GroupID = 0;
            try
            {
                // Both IDs stay 0 when the cookie is absent or a field is empty; a non-numeric
                // field makes long.Parse throw, which lands in the catch.
                long CompanyID = 0, BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"])) { CompanyID = long.Parse(cookie["CompanyID"]); }
                    if (!string.IsNullOrEmpty(cookie["BranchID"])) { BranchID = long.Parse(cookie["BranchID"]); }
                }
                m.QuestionGroupList = QuameTia.Por_QuestionGroup.SelectAllPor_QuestionGroup(CompanyID, BranchID);
                m.QuestionTypeList = QuameTia.Por_QuestionType.SelectAllPor_QuestionType();
                // Preselects the first group, so groups with IDs 7 and 9 give GroupID 7; an empty
                // list gives 0.
                ViewBag.GroupID = m.QuestionGroupList.Count > 0 ? m.QuestionGroupList.First().QuestionGroup_ID : 0;
            }
            catch (Exception exp) { TempData["Error"] = exp.Message; }
            return View("~/Views/BranchPortal/Question/Index.cshtml", m);
        }

        /// <summary>
        /// Reads the cookie the same way as Index and returns only the IDs of the groups listed for
        /// that company and branch; GroupRegister and OwnsQuestion use it for their checks.
        /// </summary>
        private List<long> BranchGroupIDs()
        {
            long CompanyID = 0, BranchID = 0;
            if (Request.Cookies["Solmedex"] != null)
            {
                HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                if (!string.IsNullOrEmpty(cookie["CompanyID"])) { CompanyID = long.Parse(cookie["CompanyID"]); }
                if (!string.IsNullOrEmpty(cookie["BranchID"])) { BranchID = long.Parse(cookie["BranchID"]); }
            }
            return QuameTia.Por_QuestionGroup.SelectAllPor_QuestionGroup(CompanyID, BranchID).Select(g => g.QuestionGroup_ID).ToList();
        }

        /// <summary>
        /// Runs one question query per branch group and returns on the first match; with groups 3
        /// and 5 and the question in group 5, two queries run and the result is true.
        /// </summary>
        private bool OwnsQuestion(long questionID)
        {
            foreach (long groupID in BranchGroupIDs())
            {
                if (QuameTia.Por_Question.SelectAllPor_Question(groupID).Any(q => q.Question_ID == questionID)) { return true; }
            }
            return false;
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult GroupDelete(long ID = 0) 
        {
            try
            {
                QuameTia.Por_QuestionGroup.DeletePor_QuestionGroup(ID);
                // TempData keeps the message across the redirect that follows.
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception exp) { TempData["Error"] = exp.Message; }
            return Redirect("/Branch/Portal/Question");
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult GroupRegister(string QuestionGroup_ID = "0", string QuestionGroup_Name = "")
        {
            try 
            {   
                QuameTia.Por_QuestionGroup QuestionGroup = new QuameTia.Por_QuestionGroup();
                // Parsed before the branch, so a non-numeric ID throws before any database call.
                QuestionGroup.QuestionGroup_ID = long.Parse(QuestionGroup_ID);
                QuestionGroup.QuestionGroup_Name = QuestionGroup_Name;

                // Compares the raw string, so "00" parses to 0 but takes the update path, where 0
                // is not a branch group and the check below throws.
                if (QuestionGroup_ID == "0")
                {
                    long CompanyID = 0, BranchID = 0;
                    if (Request.Cookies["Solmedex"] != null)
                    {
                        HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                        if (!string.IsNullOrEmpty(cookie["CompanyID"])) { CompanyID = long.Parse(cookie["CompanyID"]); }
                        if (!string.IsNullOrEmpty(cookie["BranchID"])) { BranchID = long.Parse(cookie["BranchID"]); }
                    }
                    // A new group is tied to the cookie's company and branch, or to 0 when the
                    // cookie is missing.
                    QuestionGroup.QuestionGroup_Company_Ref = CompanyID;
                    QuestionGroup.QuestionGroup_Branch_Ref = BranchID;

                    // Passed by ref, so the insert can update the caller's instance.
                    QuameTia.Por_QuestionGroup.InsertPor_QuestionGroup(ref QuestionGroup);
                }
                else
                {
                    // An update goes ahead only when the ID is among this branch's groups;
                    // otherwise the thrown exception's message reaches TempData["Error"].
                    if (!BranchGroupIDs().Contains(QuestionGroup.QuestionGroup_ID)) { throw new UnauthorizedAccessException(); }
                    QuameTia.Por_QuestionGroup.UpdatePor_QuestionGroup(QuestionGroup);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception exp) { TempData["Error"] = exp.Message; }
            return Redirect("/Branch/Portal/Question");
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Data(long ID = 0) 
        { 
            List<QuameTia.Por_Question> m = new List<QuameTia.Por_Question>();
            ViewBag.QuestionID = 0;
            // Echoed back so the view knows the group even when it has no questions.
            ViewBag.GroupID = ID;
            try
            {
                m = QuameTia.Por_Question.SelectAllPor_Question(ID);
                // Preselects the first question of the group for the view, or 0 when the group is
                // empty.
                ViewBag.QuestionID = m.Count > 0 ? m.First().Question_ID : 0;
            }
            catch (Exception exp) { TempData["Error"] = exp.Message; }
            return View("~/Views/BranchPortal/Question/Data.cshtml", m);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                // Checked before deleting, so the question must belong to one of this branch's
                // groups.
                if (!OwnsQuestion(ID)) { throw new UnauthorizedAccessException(); }
                QuameTia.Por_Question.DeletePor_Question(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception exp) { TempData["Error"] = exp.Message; }
            // Url.IsLocalUrl accepts only a local path; an empty or external returnUrl falls back
            // to the question page.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Portal/Question");
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Register(string Question_ID = "0", string Question_QuestionGroup_Ref = "0",string Question_Text ="", string Question_QuestionType_Ref = "0", string returnUrl = "")
        {
            try
            {
                QuameTia.Por_Question Question = new QuameTia.Por_Question();
                // Any non-numeric field throws here, and nothing is written.
                Question.Question_ID = long.Parse(Question_ID);
                Question.Question_QuestionGroup_Ref = long.Parse(Question_QuestionGroup_Ref);
                Question.Question_QuestionType_Ref = long.Parse(Question_QuestionType_Ref);
                Question.Question_Text = Question_Text;

                // Any ID string other than "0" is treated as an existing question to update.
                if (Question_ID != "0")
                {
                    QuameTia.Por_Question.UpdatePor_Question(Question);
                }
                else
                {
                    QuameTia.Por_Question.InsertPor_Question(ref Question);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception exp) { TempData["Error"] = exp.Message; }
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Portal/Question");
        }

        [Authorize(Roles = "Branch")]
        public ActionResult OptionData(long ID = 0)
        {
            List<QuameTia.Por_QuestionOption> m = new List<QuameTia.Por_QuestionOption>();
            // Echoed back so the option view can link new options to this question even when it
            // has none.
            ViewBag.QuestionID = ID;
            try
            {
                m = QuameTia.Por_QuestionOption.SelectAllPor_QuestionOption(ID);
            }
            catch (Exception exp) { TempData["Error"] = exp.Message; }
            return View("~/Views/BranchPortal/Question/Option.cshtml", m);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult OptionDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                QuameTia.Por_QuestionOption.DeletePor_QuestionOption(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception exp) { TempData["Error"] = exp.Message; }
            // Uses the same local-only return rule as Delete.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Portal/Question");
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult OptionRegister(string QuestionOption_ID = "0", string QuestionOption_Question_Ref = "0", string QuestionOption_Text = "", string returnUrl = "")
        {
            try
            {
                QuameTia.Por_QuestionOption QuestionOption = new QuameTia.Por_QuestionOption();
                QuestionOption.QuestionOption_ID = long.Parse(QuestionOption_ID);
                QuestionOption.QuestionOption_Question_Ref = long.Parse(QuestionOption_Question_Ref);
                QuestionOption.QuestionOption_Text = QuestionOption_Text;

                // As in Register, "0" inserts a new option and any other ID updates it.
                if (QuestionOption_ID != "0")
                {
                    QuameTia.Por_QuestionOption.UpdatePor_QuestionOption(QuestionOption);
                }
                else
                {
                    QuameTia.Por_QuestionOption.InsertPor_QuestionOption(ref QuestionOption);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception exp) { TempData["Error"] = exp.Message; }
            // Falls back to the question page when returnUrl is not a local path.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Portal/Question");
        }
    }
}
