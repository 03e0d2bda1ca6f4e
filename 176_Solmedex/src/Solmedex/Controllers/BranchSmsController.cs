/*
 * Branch-role actions for SMS: showing and saving a branch's SMS gateway fields, sending one
 * message, saving the daily admin report settings, and listing, saving, deleting and loading
 * message templates. Every action first reads the branch id from the encrypted cookie and uses 0
 * when the cookie or its BranchID entry is missing. Loads and ownership checks are then scoped to
 * that id. Write actions put either a success message or the exception message into TempData and
 * redirect, so the result page shows whichever was set. View actions render whatever model was
 * built before any failure.
 */
using QuameTia;
using System;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class BranchSmsController : Controller
    {
        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            // Starts as an empty branch so the view still gets a model when the cookie parse or
            // the lookup throws.
            Pub_Branch pub_Branch = new Pub_Branch();
            try
            {
                // Stays 0 when the cookie or its BranchID entry is absent, and the lookup then
                // runs with 0.
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookies["BranchID"]))
                    {
                        // long.Parse throws on a non-numeric value such as "12a". The catch turns
                        // that into TempData["Error"], and the empty model is shown.
                        BranchID = long.Parse(cookies["BranchID"]);
                    }
                }
                pub_Branch = Pub_Branch.SelectPub_Branch(BranchID);
            }
            catch (Exception e) { TempData["Error"] = e.Message; }
            return View("~/Views/Branch/Sms/Index.cshtml", pub_Branch);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Register(
            string Branch_SmsUrl = "",
            string Branch_SmsUserNameParam = "",
            string Branch_SmsUserName = "",
            string Branch_SmsPasswordParam = "",
            string Branch_SmsPassword = "",
            string Branch_SmsFromParam = "",
            string Branch_SmsFrom = "",
            string Branch_SmsDomainParam = "",
            string Branch_SmsDomain = "",
            string Branch_SmsToParam = "",
            string Branch_SmsTextParam = "",
            string Branch_SmsOtherParams = ""
            )
        {
            // Every parameter defaults to an empty string, so a field missing from the posted form
            // overwrites the stored value with an empty one rather than leaving it as it was.
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookies["BranchID"]))
                    {
                        BranchID = long.Parse(cookies["BranchID"]);
                    }
                }
                // Loads the full branch record and changes only the SMS fields, so the update
                // writes back every other column exactly as it was read.
                Pub_Branch pub_Branch = Pub_Branch.SelectPub_Branch(BranchID);
                pub_Branch.Branch_SmsUrl = Branch_SmsUrl;
                pub_Branch.Branch_SmsUserNameParam = Branch_SmsUserNameParam;
                pub_Branch.Branch_SmsUserName = Branch_SmsUserName;
                pub_Branch.Branch_SmsPasswordParam = Branch_SmsPasswordParam;
                pub_Branch.Branch_SmsPassword = Branch_SmsPassword;
                pub_Branch.Branch_SmsFromParam = Branch_SmsFromParam;
                pub_Branch.Branch_SmsFrom = Branch_SmsFrom;
                pub_Branch.Branch_SmsDomainParam = Branch_SmsDomainParam;
                pub_Branch.Branch_SmsDomain = Branch_SmsDomain;
                pub_Branch.Branch_SmsToParam = Branch_SmsToParam;
                pub_Branch.Branch_SmsTextParam = Branch_SmsTextParam;
                pub_Branch.Branch_SmsOtherParams = Branch_SmsOtherParams;
                // Reached only when the lookup succeeded; if the lookup throws, nothing is updated
                // and the error text is shown instead of the message below.
                Pub_Branch.UpdatePub_Branch(pub_Branch);
                TempData["Message"] = "اطلاعات ثبت شد.";

            }
            catch (Exception e) { TempData["Error"] = e.Message; }
            return Redirect("/Branch/Result");
        }
        [Authorize(Roles = "Branch")]
        public RedirectResult Send(
            string Sms_Number = "",
            string Sms_Text = ""
            )
        {
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookies["BranchID"]))
                    {
                        BranchID = long.Parse(cookies["BranchID"]);
                    }
                }
                // Sms is built from the branch id alone, and the number and text are passed on
                // exactly as posted, empty strings included.
                var sms = new Sms(BranchID);
                sms.SendSMS(Sms_Number, Sms_Text);
                // Set only when SendSMS returns without throwing.
                TempData["Message"] = "پیامک فرستاده شد";
            }
            catch (Exception e) { TempData["Error"] = e.Message; }
            return Redirect("/Branch/Result");
        }
        [Authorize(Roles = "Branch")]
        public RedirectResult DailyReportRegister(
            string Branch_AdminSms = "",
            string Branch_AdminSmsTime = "",
            string Branch_AdminMobile = "",
            string Branch_AdminEmail = ""
            )
        {
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookies["BranchID"]))
                    {
                        BranchID = long.Parse(cookies["BranchID"]);
                    }
                }
                Pub_Branch pub_Branch = Pub_Branch.SelectPub_Branch(BranchID);
                // A checkbox posts "on" when ticked and nothing when not, so an unticked box
                // yields the default "" and therefore false.
                pub_Branch.Branch_AdminSms = Branch_AdminSms == "on";
                pub_Branch.Branch_AdminSmsTime = Branch_AdminSmsTime;
                pub_Branch.Branch_AdminMobile = Branch_AdminMobile;
                pub_Branch.Branch_AdminEmail = Branch_AdminEmail;
                Pub_Branch.UpdatePub_Branch(pub_Branch);
                // The scheduler is stopped and started only after the update succeeds. An
                // exception from either call replaces the success message with the error, even
                // though the branch is already saved.
                RaltaNia.JobScheduler.Shutdown();
                RaltaNia.JobScheduler.Start();
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception e) { TempData["Error"] = e.Message; }
            return Redirect("/Branch/Result");
        }
        [Authorize(Roles = "Branch")]
        public ActionResult Templates()
        {
            BranchSmsModel branchsms = new BranchSmsModel();
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookies["BranchID"]))
                    {
                        BranchID = long.Parse(cookies["BranchID"]);
                    }
                }
                // The three lists are filled in order. If one call throws, the lists after it keep
                // the model's initial values and the view still renders.
                branchsms.TypeList = Sms_Type.SelectAllSms_Type();
                branchsms.FieldList = Sms_Field.SelectAllSms_Field(null);
                branchsms.TemplateList = SmsTemplate.SelectAllSmsTemplate(null, BranchID, null, null);
            }
            catch (Exception e) { TempData["Error"] = e.Message; }
            return View("~/Views/Branch/Sms/Templates.cshtml", branchsms);
        }
        [Authorize(Roles = "Branch")]
        public RedirectResult TemplateDelete(
            long ID = 0,
            string returnUrl = "/Branch/Sms/Templates"
            )
        {
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookies["BranchID"]))
                    {
                        BranchID = long.Parse(cookies["BranchID"]);
                    }
                }
                // Ownership check: the ID must appear among the templates returned for this
                // branch. Otherwise nothing is deleted and "Access denied." reaches TempData.
                if (!SmsTemplate.SelectAllSmsTemplate(null, BranchID, null, null).Exists(t => t.Template_ID == ID))
                {
                    throw new Exception("Access denied.");
                }
                Sms_Template.DeleteSms_Template(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception e) { TempData["Error"] = e.Message; }
            // IsLocalUrl keeps the redirect on this site. A returnUrl pointing at another host
            // falls back to the templates page.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Sms/Templates");
        }
        [Authorize(Roles = "Branch")]
        public RedirectResult TemplateRegister(
            string Template_ID = "0",
            string Template_Type_Ref = "0",
            string Template_SmsEnabled = "",
            string Template_Text = "",
            string returnUrl = "/Branch/Sms/Templates"
            )
        {
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookies["BranchID"]))
                    {
                        BranchID = long.Parse(cookies["BranchID"]);
                    }
                }
                Sms_Template sms_Template = new Sms_Template();
                // Both ids are parsed before any write, so a non-numeric value aborts with an
                // error and no insert or update takes place.
                sms_Template.Template_ID = long.Parse(Template_ID);
                sms_Template.Template_Type_Ref = long.Parse(Template_Type_Ref);
                // The branch comes from the cookie, never from the form, so a saved template is
                // always tied to the caller's branch.
                sms_Template.Template_Branch_Ref = BranchID;
                sms_Template.Template_SmsEnabled = Template_SmsEnabled == "on";
                sms_Template.Template_Text = Template_Text;

                // Insert is chosen only when the raw string is exactly "0". For example, "5" takes
                // the update path and must pass the ownership check first.
                if (Template_ID == "0")
                {
                    // Passed by ref, so the call can replace the object held here.
                    Sms_Template.InsertSms_Template(ref sms_Template);
                }
                else
                {
                    // The same check as in TemplateDelete. It stops an update to a template id
                    // that is not listed for this branch.
                    if (!SmsTemplate.SelectAllSmsTemplate(null, BranchID, null, null).Exists(t => t.Template_ID == sms_Template.Template_ID))
                    {
                        throw new Exception("Access denied.");
                    }
                    Sms_Template.UpdateSms_Template(sms_Template);
                }
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception e) { TempData["Error"] = e.Message; }
            // Reached whether the save succeeded or failed; TempData tells the target page which
            // happened.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/Branch/Sms/Templates");
        }
        [Authorize(Roles = "Branch")]
        public PartialViewResult TemplateData(long ID = 0)
        {
            System.Collections.Generic.List<SmsTemplate> smsTemplates = new System.Collections.Generic.List<SmsTemplate>();
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookies["BranchID"]))
                    {
                        BranchID = long.Parse(cookies["BranchID"]);
                    }
                }
                // The query receives the requested ID, the cookie's branch id and true. On failure
                // the partial renders the empty list created above.
                smsTemplates = SmsTemplate.SelectAllSmsTemplate(ID, BranchID, true, null);
            }
            catch (Exception e) { TempData["Error"] = e.Message; }
            return PartialView("~/Views/Branch/Sms/Template.cshtml", smsTemplates);
        }
    }
}
