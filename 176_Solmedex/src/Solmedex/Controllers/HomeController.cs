/*
 * Serves the public portal pages and the sign-in flow for staff, teachers and students. Read-only
 * pages load the single portal company, fill a view model or ViewBag, and fall back to defaults
 * plus a TempData error when a database call throws. The form posts (FAQ, contact, complaint,
 * employment, agency request) check a BotDetect captcha through ModelState, insert one record, and
 * redirect back so TempData carries the result message. Login checks the membership password. For
 * Company or Branch users it also checks an RSA license signature. It then writes encrypted
 * cookies with company, feature-flag and branch/customer data, and redirects by role. SelectBranch
 * finishes the same cookie setup when a user belongs to several branches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using System.Web.Configuration;
using System.Configuration;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;
using QuameTia;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Actions share no fields; they share state only through cookies written here (company info,
    /// feature flags, branch/customer portal data, and visit markers named after page aliases) and
    /// through TempData keys "Error" and "Message", which survive exactly one redirect.
    /// </summary>
    public class HomeController : Controller
    {
        /// <summary>
        /// Renders the landing page only when its view file exists on disk; otherwise every visitor
        /// is sent to the login page, so removing the view turns the site into a login-only site.
        /// </summary>
        public ActionResult Index()
        {
            // Server.MapPath turns the virtual path into a physical one, so this checks the
            // deployed file and does not ask the view engine.
            if (System.IO.File.Exists(Server.MapPath("~/Views/Home/Index.cshtml")))
            {
                CompanyPortalIndexModel Model = new CompanyPortalIndexModel();
                // Defaults are set before the try block so the view still gets usable values (a
                // /Files/ root, empty About text, group 0) when any database call below throws.
                ViewBag.RootPath = "/Files/";
                ViewBag.PageContent = "";
                ViewBag.CourseGroupID = 0;
                try
                {
                    Model.Data = Pub_Company.Portal_GetCompany();
                    // Every list below is scoped by the company returned from Portal_GetCompany,
                    // so that call must succeed first; if it throws, Model.Data stays unset and
                    // the lists stay at their initial values.
                    Model.SliderList = Por_Slider.SelectAllPor_Slider(Model.Data.Company_ID, null, true);
                    Model.CourseGroupList = Por_CourseGroup.Portal_SelectAllCompanyCourseGroup(Model.Data.Company_ID);
                    Model.CourseGroupTypeList = Por_CourseGroupType.SelectAllPor_CourseGroupType(Model.Data.Company_ID, null, true);

                    // Only the first page whose alias is "AboutUS" is used; an empty result leaves
                    // the empty PageContent default in place.
                    List<Por_Page> PageList = Por_Page.SelectAllPor_Page(Model.Data.Company_ID, null, "AboutUS", null, true);
                    if (PageList.Count > 0) ViewBag.PageContent = PageList.First().Page_Body;

                    // The statistics come back as a separate company object, and only its four
                    // counters are copied onto Model.Data, so the portal company's other fields
                    // are not replaced.
                    Pub_Company CompStat = Pub_Company.Portal_CompanyStatistic(Model.Data.Company_ID, null);
                    Model.Data.BranchCount = CompStat.BranchCount;
                    Model.Data.CourseCount = CompStat.CourseCount;
                    Model.Data.TeacherCount = CompStat.TeacherCount;
                    Model.Data.StudentCount = CompStat.StudentCount;

                    // The first course group becomes the preselected group in the view; with no
                    // groups the ID stays 0.
                    if (Model.CourseGroupList.Count > 0) ViewBag.CourseGroupID = Model.CourseGroupList.First().CourseGroup_ID;

                    // The configured RootPath replaces the /Files/ default only after every query
                    // above succeeded, because an exception skips this line.
                    ViewBag.RootPath = WebConfigurationManager.AppSettings["RootPath"];
                }
                catch (System.Data.SqlClient.SqlException)
                {
                    TempData["Error"] = "Database Error";
                }
                catch (Exception e)
                {
                    TempData["Error"] = e.Message;
                }
                // The view is returned even after an error, using whatever parts of the model were
                // filled before the exception.
                return View("~/Views/Home/Index.cshtml", Model);
            }
            else
            {
                return Redirect("/Home/Login");
            }
        }
        /// <summary>
        /// Builds the two links shown to a user who holds both the Company and Branch roles,
        /// forwarding returnUrl only to the area it belongs to.
        /// </summary>
        public ActionResult Select(string returnUrl = "")
        {
            ViewBag.BranchUrl = "/Branch/Default";
            // The prefix test is case-insensitive here: "/Branch/Reports" lowercases to
            // "/branch/reports" and is forwarded, while "/Company/X" only changes the company
            // link. A null returnUrl would throw on ToLower; the default only covers a missing
            // parameter.
            if (returnUrl.ToLower().StartsWith("/branch"))
                ViewBag.BranchUrl = "/Branch/Default?returnUrl=" + returnUrl;

            ViewBag.CompanyUrl = "/Company/Default";
            if (returnUrl.ToLower().StartsWith("/company"))
                ViewBag.CompanyUrl = "/Company/Default?returnUrl=" + returnUrl;
            return View("~/Views/Home/Login/Select.cshtml");
        }
        #region "Test"
        public ActionResult Test(long ID = 0)
        {
            return View();
        }
        #endregion
        #region "Access"
        /// <summary>
        /// Only signed-in users get this partial view; the Authorize filter blocks anonymous
        /// requests before the body runs.
        /// </summary>
        [Authorize]
        public PartialViewResult Access()
        {
            return PartialView();
        }
        #endregion
        #region "Login"
        /// <summary>
        /// Shows the login form. When the database holds exactly one company, its name replaces the
        /// default welcome text; with zero or several companies the default stays.
        /// </summary>
        public ActionResult Login(string returnUrl)
        {
            ViewBag.ReturnUrl = returnUrl;
            ViewBag.WelcomeMessage = "ورود به سامانه";
            try
            {
                List<Pub_Company> CompList = Pub_Company.SelectAllPub_Company();
                if (CompList.Count == 1)
                    ViewBag.WelcomeMessage = CompList.First().Company_Name;
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return View("~/Views/Home/Login/Index.cshtml");
        }
        /// <summary>
        /// The captcha filter runs first and records a failed captcha in ModelState, which is why
        /// the body checks ModelState.IsValid before touching membership.
        /// </summary>
        [BotDetect.Web.Mvc.CaptchaValidationActionFilter(CaptchaId = "LoginCaptchaCode", ValidationFailedCaptchaId = "LoginCaptcha", ValidationFailedErrorMessage = "Wrong Captcha!")]
        [HttpPost]
        public ActionResult Login(string UserName, string Password, string RememberMe, string returnUrl)
        {
            // Holds branch counts for the Teacher and Student routes; the Teacher and Student
            // branches below overwrite it before reading it.
            int CompanyCount = 0;
            ViewBag.ReturnUrl = returnUrl;
            ViewBag.WelcomeMessage = "ورود به سامانه";
            // Persian or Arabic digits are turned into ASCII digits before lookup, so a user who
            // types the password on a Persian keyboard still matches the stored value.
            UserName = GlobalFunctions.PersianArabicNumberToEnglish(UserName);
            Password = GlobalFunctions.PersianArabicNumberToEnglish(Password);
            try
            {
                List<Pub_Company> CompList = Pub_Company.SelectAllPub_Company();
                if (CompList.Count == 1)
                    ViewBag.WelcomeMessage = CompList.First().Company_Name;

                if (ModelState.IsValid)
                {
                    // A missing user gets the same message as a wrong password, so the response
                    // does not reveal which part was wrong.
                    MembershipUser user = Membership.GetUser(UserName);
                    if (user == null)
                    {
                        TempData["Error"] = "ورود ناموفق! نام کاربری یا رمز اشتباه است";
                    }
                    else
                    {
                        // ValidateUser checks the password against the membership store; it
                        // returns false both for a wrong password and for accounts the provider
                        // refuses, and all of these reach the same failure message.
                        if (Membership.ValidateUser(UserName, Password))
                        {
                            long CompanyID = 0;
                            // Every redirect below depends on this role array, and a user can hold
                            // several roles at once.
                            string[] Role = Roles.GetRolesForUser(user.UserName);
                            // Company and Branch users must pass a machine license check and get a
                            // company cookie; all other roles only get the feature-flag cookie.
                            if (Role.Contains("Company") || Role.Contains("Branch"))
                            {
                                Pub_Company CompInfo = Pub_Company.SelectUser_Company(UserName);
                                //--------------validate LicenseKey
                                System.Security.Cryptography.RSACryptoServiceProvider RSAalg = new System.Security.Cryptography.RSACryptoServiceProvider();
                                // The company's RSA public key is stored as XML; a malformed key
                                // throws here and ends in the general catch with the exception
                                // message.
                                RSAalg.FromXmlString(CompInfo.Company_PublicKey);
                                bool Validate = false;
                                // The license is valid if any network adapter's MAC address
                                // matches. Each candidate message is "MAC;CustomerNo"; for
                                // example, adapter 001A2B3C4D5E with customer number 77 signs
                                // "001A2B3C4D5E;77" as ASCII. PhysicalAddress.ToString gives
                                // uppercase hex with no separators, so the signature must have
                                // been made over that form.
                                foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
                                {
                                    string MacAddress = ni.GetPhysicalAddress().ToString();
                                    byte[] tmpSource = Encoding.ASCII.GetBytes(MacAddress + ";" + CompInfo.Company_CustomerNo);
                                    // The stored signature is Base64; invalid Base64 throws
                                    // FormatException, which the general catch reports.
                                    byte[] tmpSignature = Convert.FromBase64String(CompInfo.Company_SignatureH);
                                    if (RSAalg.VerifyData(tmpSource, "SHA1", tmpSignature))
                                    {
                                        Validate = true;
                                        break;
                                    }
                                }
                                // This return comes before SetAuthCookie, so a failed license
                                // check leaves the user signed out and shows the login form again
                                // with no error text.
                                if (Validate == false)
                                    return View("~/Views/Home/Login/Index.cshtml");

                                //--------------validate LicenseKey
                                HttpCookie CompCookie = new HttpCookie("Solmedex");
                                // The company cookie carries the IDs and display names that the
                                // company and branch areas read after login.
                                CompCookie["CompanyID"] = CompInfo.Company_ID.ToString();
                                CompCookie["CompanyName"] = CompInfo.Company_Name;
                                CompCookie["CompanyPicture"] = CompInfo.Company_Picture;
                                // A second lookup by user name supplies the numeric user ID and
                                // full name; the membership user object has neither.
                                Users user1 = Users.SelectUser(UserName);
                                CompCookie["UserID"] = user1.User_ID.ToString();
                                CompCookie["UserFullName"] = user1.User_FName + " " + user1.User_LName;

                                // Encryption produces the cookie that is actually sent, and its
                                // expiry is set on that returned object: seven days from now,
                                // independent of RememberMe.
                                HttpCookie myCookie = CookieSecurityProvider.Encrypt(CompCookie);
                                myCookie.Expires = DateTime.Now.AddDays(7);
                                Response.Cookies.Add(myCookie);
                                // Feature flags are derived from the company's module signature on
                                // every successful login, both here and in the else branch.
                                SetModalCookie(CompInfo.Company_PublicKey, CompInfo.Company_SignatureM);
                            }
                            else
                            {
                                // Non-company users get their company ID from the membership
                                // provider key. The Teacher and Student routes below reuse this
                                // ID, and on the Company/Branch path it stays 0.
                                CompanyID = users.getUserCompanyID(user.ProviderUserKey.ToString());
                                Pub_Company CompInfo = Pub_Company.SelectPub_Company(CompanyID);
                                SetModalCookie(CompInfo.Company_PublicKey, CompInfo.Company_SignatureM);
                            }
                                
                            // The authentication cookie is persistent only when the RememberMe
                            // checkbox posted "on", which is what an HTML checkbox sends when
                            // checked; anything else gives a session cookie.
                            FormsAuthentication.SetAuthCookie(user.UserName, (RememberMe == "on"));
                            CompanyCount = users.getUserCompanyCount(user.ProviderUserKey.ToString());
                            // The order of these tests decides the target when roles overlap.
                            // Company plus Branch goes to the chooser. A Company plus Teacher user
                            // lands on the company area, because Company is tested before Teacher.
                            if (Role.Contains("Branch") && Role.Contains("Company"))
                            {
                                string redirectUrl = "/Home/Select";
                                if (!string.IsNullOrEmpty(returnUrl))
                                {
                                    redirectUrl = redirectUrl + "?returnUrl=" + returnUrl;
                                }
                                return Redirect(redirectUrl);
                            }
                            else if (Role.Contains("Branch"))
                            {
                                string redirectUrl = "/Branch/Default";
                                // Unlike Select, these prefix tests are case-sensitive and need
                                // the trailing slash: "/Branch/X" is forwarded, "/branch/x" is
                                // dropped and the user lands on the default page.
                                if (!string.IsNullOrEmpty(returnUrl) && returnUrl.StartsWith("/Branch/"))
                                {
                                    redirectUrl = redirectUrl + "?returnUrl=" + returnUrl;
                                }
                                return Redirect(redirectUrl);
                            }
                            else if (Role.Contains("Company"))
                            {
                                string redirectUrl = "/Company/Default";
                                if (!string.IsNullOrEmpty(returnUrl) && returnUrl.StartsWith("/Company/"))
                                {
                                    redirectUrl = redirectUrl + "?returnUrl=" + returnUrl;
                                }
                                return Redirect(redirectUrl);
                            }
                            else if (Role.Contains("Teacher") && Role.Contains("Student"))
                            {
                                // A user who is both teacher and student always chooses a branch
                                // first, whatever their branch count.
                                return Redirect("/Home/SelectBranch");
                            }
                            else if (Role.Contains("Teacher"))
                            {
                                // The branch count decides the route: more than one branch goes to
                                // the chooser, none shows an error, and exactly one builds the
                                // portal cookie directly.
                                CompanyCount = users.getUserBranchCount(user.ProviderUserKey.ToString(), CompanyID);
                                if (CompanyCount > 1)
                                {
                                    return Redirect("/Home/SelectBranch");
                                }
                                else if (CompanyCount == 0)
                                {
                                    // With no branch the code falls through to the login view, so
                                    // this message is shown there. The authentication cookie set
                                    // above is still issued.
                                    TempData["Error"] = "مشخصات شما در هیچ شعبه ای ثبت نشده است";
                                }
                                else
                                {
                                    // The portal cookie gathers company, branch and customer IDs
                                    // and names so the teacher area can work without further
                                    // lookups; SelectBranch POST builds the same keys.
                                    HttpCookie myCookie = new HttpCookie("SolmedexPortal");
                                    myCookie["Company_ID"] = CompanyID.ToString();
                                    long BranchID = users.getUserBranchID(user.ProviderUserKey.ToString(), CompanyID);
                                    myCookie["Branch_ID"] = BranchID.ToString();
                                    Pub_Branch Branch = Pub_Branch.SelectPub_Branch(BranchID);
                                    myCookie["Branch_Name"] = Branch.Branch_Name;
                                    myCookie["Branch_Logo"] = Branch.Branch_Logo;
                                    long CustomerID = users.getUserCustomerID(user.ProviderUserKey.ToString(), CompanyID);
                                    myCookie["Customer_ID"] = CustomerID.ToString();
                                    Pub_Customer Customer = Pub_Customer.SelectPub_Customer(string.Empty, null, CustomerID, null);
                                    myCookie["Customer_FullName"] = Customer.Customer_FName + " " + Customer.Customer_LName;
                                    myCookie["RootPath"] = WebConfigurationManager.AppSettings["RootPath"];
                                    myCookie["App_Name"] = "SolmedexIMS";
                                    // The portal cookie lasts thirty days, unlike the seven-day
                                    // company and feature cookies. Its expiry is set before the
                                    // cookie is passed to Encrypt.
                                    myCookie.Expires = DateTime.Now.AddDays(30);
                                    //---------- Encrypte cookie ------------------
                                    HttpCookie encCookie = CookieSecurityProvider.Encrypt(myCookie);
                                    Response.Cookies.Add(encCookie);
                                    //---------------------------------------------
                                    return Redirect("/Teacher/");
                                }
                            }
                            else if (Role.Contains("Student"))
                            {
                                // Same flow as the Teacher branch; only the final redirect target
                                // differs.
                                CompanyCount = users.getUserBranchCount(user.ProviderUserKey.ToString(), CompanyID);
                                if (CompanyCount > 1)
                                {
                                    return Redirect("/Home/SelectBranch");
                                }
                                else if (CompanyCount == 0)
                                {
                                    TempData["Error"] = "مشخصات شما در هیچ شعبه ای ثبت نشده است";
                                }
                                else
                                {
                                    HttpCookie myCookie = new HttpCookie("SolmedexPortal");
                                    myCookie["Company_ID"] = CompanyID.ToString();
                                    long BranchID = users.getUserBranchID(user.ProviderUserKey.ToString(), CompanyID);
                                    myCookie["Branch_ID"] = BranchID.ToString();
                                    Pub_Branch Branch = Pub_Branch.SelectPub_Branch(BranchID);
                                    myCookie["Branch_Name"] = Branch.Branch_Name;
                                    myCookie["Branch_Logo"] = Branch.Branch_Logo;
                                    long CustomerID = users.getUserCustomerID(user.ProviderUserKey.ToString(), CompanyID);
                                    myCookie["Customer_ID"] = CustomerID.ToString();
                                    Pub_Customer Customer = Pub_Customer.SelectPub_Customer(string.Empty, null, CustomerID, null);
                                    myCookie["Customer_FullName"] = Customer.Customer_FName + " " + Customer.Customer_LName;
                                    myCookie["RootPath"] = WebConfigurationManager.AppSettings["RootPath"];
                                    myCookie["App_Name"] = "SolmedexIMS";
                                    myCookie.Expires = DateTime.Now.AddDays(30);
                                    //---------- Encrypte cookie ------------------
                                    HttpCookie encCookie = CookieSecurityProvider.Encrypt(myCookie);
                                    Response.Cookies.Add(encCookie);
                                    //---------------------------------------------
                                    return Redirect("/Student/");
                                }
                            }
                        }
                        else
                        {
                            // Reached when the password check fails for an existing user; the text
                            // matches the unknown-user message.
                            TempData["Error"] = "ورود ناموفق! نام کاربری یا رمز اشتباه است";
                        }
                    }
                }
                else
                {
                    // A failed captcha resets the BotDetect instance so the form shows a new
                    // image, and the user sees a prompt to re-check the image text.
                    BotDetect.Web.Mvc.MvcCaptcha.ResetCaptcha("LoginCaptcha");
                    TempData["Error"] = "متن تصویر را بررسی نمایید";
                }
            }
            catch (System.Data.SqlClient.SqlException)
            {
                // Any database exception anywhere in the login, including the license and cookie
                // lookups, becomes the fixed database message and the login view.
                TempData["Error"] = "Database Error";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            // Every path that did not redirect ends here. TempData["Error"] tells the view why,
            // except after a failed license check, which sets no error.
            return View("~/Views/Home/Login/Index.cshtml");
        }
        /// <summary>
        /// Finds which module flags the company's signature covers by trying every combination. The
        /// result is written to an encrypted cookie that always exists after login, with "0" for
        /// each module not found.
        /// </summary>
        private void SetModalCookie(string Company_PublicKey, string Company_SignatureM)
        {
            System.Security.Cryptography.RSACryptoServiceProvider RSAalg = new System.Security.Cryptography.RSACryptoServiceProvider();
            RSAalg.FromXmlString(Company_PublicKey);

            // All flags start at "0", so if no combination verifies, or the key is wrong, the user
            // gets a cookie with every module off and no error.
            HttpCookie ModalCookie = new HttpCookie("SolmedexM");
            ModalCookie["Pay"] = "0";
            ModalCookie["Accounting"] = "0";
            ModalCookie["OnlineClass"] = "0";
            ModalCookie["OnlineExam"] = "0";
            ModalCookie["CallerID"] = "0";
            ModalCookie["Pos"] = "0";
            ModalCookie["Asset"] = "0";
            ModalCookie["Report"] = "0";
            ModalCookie["Portal"] = "0";
            ModalCookie["Apps"] = "0";
            ModalCookie["RFID"] = "0";
            ModalCookie["Website"] = "0";
            ModalCookie["App_Name"] = "SolmedexIMS";
            // The signed message is twenty ASCII characters of '0' or '1'. The loops below set
            // positions 0 to 15, and positions 16 to 19 are always '0'.
            StringBuilder SourceStr = new StringBuilder("00000000000000000000");
            bool Validate = false;
            // Sixteen nested loops walk all 65,536 patterns, Pay being the most significant
            // position and Website the least. Each loop condition also tests Validate, so the
            // search stops right after the first pattern whose SHA-1 RSA signature verifies.
            for (int Pay = 0; Pay <= 1 && Validate == false; Pay++)
            {
                SourceStr[0] = Pay.ToString()[0];
                for (int Accounting = 0; Accounting <= 1 && Validate == false; Accounting++)
                {
                    SourceStr[1] = Accounting.ToString()[0];
                    for (int OnlineClass = 0; OnlineClass <= 1 && Validate == false; OnlineClass++)
                    {
                        SourceStr[2] = OnlineClass.ToString()[0];
                        for (int OnlineExam = 0; OnlineExam <= 1 && Validate == false; OnlineExam++)
                        {
                            SourceStr[3] = OnlineExam.ToString()[0];
                            for (int CallerID = 0; CallerID <= 1 && Validate == false; CallerID++)
                            {
                                SourceStr[4] = CallerID.ToString()[0];
                                for (int Pos = 0; Pos <= 1 && Validate == false; Pos++)
                                {
                                    SourceStr[5] = Pos.ToString()[0];
                                    for (int Asset = 0; Asset <= 1 && Validate == false; Asset++)
                                    {
                                        SourceStr[6] = Asset.ToString()[0];
                                        for (int Report = 0; Report <= 1 && Validate == false; Report++)
                                        {
                                            SourceStr[7] = Report.ToString()[0];
                                            for (int Portal = 0; Portal <= 1 && Validate == false; Portal++)
                                            {
                                                SourceStr[8] = Portal.ToString()[0];
                                                for (int Apps = 0; Apps <= 1 && Validate == false; Apps++)
                                                {
                                                    SourceStr[9] = Apps.ToString()[0];
                                                    for (int RFID = 0; RFID <= 1 && Validate == false; RFID++)
                                                    {
                                                        SourceStr[10] = RFID.ToString()[0];
                                                        // Positions 11 to 14 take part in the signed string
                                                        // like the others, but the cookie below records only
                                                        // twelve of the sixteen flags.
                                                        for (int Building = 0; Building <= 1 && Validate == false; Building++)
                                                        {
                                                            SourceStr[11] = Building.ToString()[0];
                                                            for (int Marketing = 0; Marketing <= 1 && Validate == false; Marketing++)
                                                            {
                                                                SourceStr[12] = Marketing.ToString()[0];
                                                                for (int WhatsApp = 0; WhatsApp <= 1 && Validate == false; WhatsApp++)
                                                                {
                                                                    SourceStr[13] = WhatsApp.ToString()[0];
                                                                    for (int Aboland = 0; Aboland <= 1 && Validate == false; Aboland++)
                                                                    {
                                                                        SourceStr[14] = Aboland.ToString()[0];
                                                                        for (int Website = 0; Website <= 1 && Validate == false; Website++)
                                                                        {
                                                                            SourceStr[15] = Website.ToString()[0];
                                                                            // Example: if the signature was made over
                                                                            // "10000000000000010000", it verifies when Pay is 1,
                                                                            // Website is 1 and every other loop is 0, so the
                                                                            // cookie ends with Pay="1" and Website="1".
                                                                            byte[] tmpSource = Encoding.ASCII.GetBytes(SourceStr.ToString());
                                                                            // The signature is decoded again for every pattern;
                                                                            // invalid Base64 throws on the first attempt and is
                                                                            // handled by the caller's catch blocks.
                                                                            byte[] tmpSignature = Convert.FromBase64String(Company_SignatureM);
                                                                            if (RSAalg.VerifyData(tmpSource, "SHA1", tmpSignature))
                                                                            {
                                                                                ModalCookie["Pay"] = Pay.ToString();
                                                                                ModalCookie["Accounting"] = Accounting.ToString();
                                                                                ModalCookie["OnlineClass"] = OnlineClass.ToString();
                                                                                ModalCookie["OnlineExam"] = OnlineExam.ToString();
                                                                                ModalCookie["CallerID"] = CallerID.ToString();
                                                                                ModalCookie["Pos"] = Pos.ToString();
                                                                                ModalCookie["Asset"] = Asset.ToString();
                                                                                ModalCookie["Report"] = Report.ToString();
                                                                                ModalCookie["Portal"] = Portal.ToString();
                                                                                ModalCookie["Apps"] = Apps.ToString();
                                                                                ModalCookie["RFID"] = RFID.ToString();
                                                                                ModalCookie["Website"] = Website.ToString();
                                                                                // Setting Validate makes every enclosing loop
                                                                                // condition fail, so the flags written above are not
                                                                                // overwritten by later patterns.
                                                                                Validate = true;
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Like the company cookie, the feature cookie expires seven days after login, and the
            // encrypted copy is what reaches the browser.
            HttpCookie myCookie = CookieSecurityProvider.Encrypt(ModalCookie);
            myCookie.Expires = DateTime.Now.AddDays(7);
            Response.Cookies.Add(myCookie);
        }
        #endregion
        #region "LogOut"
        [Authorize]
        public RedirectToRouteResult LogOut()
        {
            // SignOut removes only the forms authentication cookie; the company, feature and
            // portal cookies written at login are not touched here.
            FormsAuthentication.SignOut();
            return RedirectToAction("Login", "Home");
        }

        #endregion
        #region "ChangePassword"
        [Authorize]
        public ActionResult ChangePassword()
        {
            return View();
        }
        /// <summary>
        /// Changes the signed-in user's password after normalizing all three inputs to ASCII
        /// digits, so typed Persian digits compare equal to stored ASCII ones.
        /// </summary>
        [Authorize]
        [HttpPost]
        public ActionResult ChangePassword(string OldPassword, string NewPassword, string ConfirmPassword)
        {
            OldPassword = GlobalFunctions.PersianArabicNumberToEnglish(OldPassword);
            NewPassword = GlobalFunctions.PersianArabicNumberToEnglish(NewPassword);
            ConfirmPassword = GlobalFunctions.PersianArabicNumberToEnglish(ConfirmPassword);
            try
            {
                // The mismatch check comes before any membership call, so a typo in the
                // confirmation never reaches the store.
                if (NewPassword != ConfirmPassword)
                {
                    TempData["Error"] = "تائید رمز نامعتبر";
                }
                else
                {
                    MembershipUser currentUser;
                    currentUser = Membership.GetUser();
                    // The old password is compared with the stored one through GetPassword. The
                    // provider must allow password retrieval; otherwise GetPassword throws, and
                    // the general catch shows that exception's message.
                    if (currentUser.GetPassword() != OldPassword)
                    {
                        TempData["Error"] = "رمز فعلی اشتباه وارد شده است";
                    }
                    else
                    {
                        // ChangePassword checks the old password again inside the provider; a
                        // false result is not read here, so the success message follows any call
                        // that does not throw.
                        currentUser.ChangePassword(OldPassword, NewPassword);
                        TempData["Message"] = "رمز عبور تغییر کرد";
                    }
                }
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return View();
        }
        #endregion
        #region "RememberPassword"
        /// <summary>
        /// Sends the user's stored password by email and SMS through both the staff-user record and
        /// the customer record, then redirects to login with a combined message.
        /// </summary>
        [BotDetect.Web.Mvc.CaptchaValidationActionFilter(CaptchaId = "RememberCaptchaCode", ValidationFailedCaptchaId = "RememberCaptcha", ValidationFailedErrorMessage = "Wrong Captcha!")]
        [HttpPost]
        public ActionResult RememberPassword(string UserName)
        {
            // Starting with an empty string means the later ToString calls never see null, and an
            // empty message at the end means nothing was sent.
            TempData["Message"] = "";
            UserName = GlobalFunctions.PersianArabicNumberToEnglish(UserName);
            try
            {
                if (ModelState.IsValid)
                {
                    MembershipUser user;
                    user = Membership.GetUser(UserName);
                    if (user == null)
                    {
                        TempData["Error"] = "نام کاربری وارد شده در سیستم موجود نیست";
                    }
                    else
                    {
                        string Body = "";
                        // Staff users are looked up by the membership provider key; User_ID 0
                        // means no staff record. Such a record is used only when it also has a
                        // mobile number.
                        Pub_User UserInfo = Pub_User.SelectPub_User(null, Guid.Parse(user.ProviderUserKey.ToString()));
                        if (UserInfo.User_ID > 0 && !string.IsNullOrEmpty(UserInfo.User_Mobile))
                        {
                            Pub_Company CompanyInfo = Pub_Company.SelectPub_Company(UserInfo.User_Company_Ref);
                            // Body embeds the company name and the retrieved password; the
                            // customer branch below rebuilds it for the customer's company.
                            Body = "رمز عبور شما در " + CompanyInfo.Company_Name + ": " + user.GetPassword();
                            if (!string.IsNullOrEmpty(user.Email))
                            {
                                Email email = new Email();
                                email.SendEmail(user.Email, Body, "رمز عبور");
                                // An email send replaces the message, so after both branches send
                                // email, only one email notice remains.
                                TempData["Message"] = "رمز عبور به آدرس ایمیل شما فرستاده شد";
                            }
                            // SMS goes through the company's default branch; a branch without an
                            // SMS URL skips sending with no error.
                            Sms MySms = new Sms(Pub_Branch.SelectPub_BranchDefault(CompanyInfo.Company_ID).Branch_ID);
                            if (!string.IsNullOrEmpty(MySms.branch.Branch_SmsUrl))
                            {
                                MySms.SendSMS(UserInfo.User_Mobile, Body);
                                // Each SMS appends a line break plus notice. When no email was
                                // sent, the message therefore starts with "<br />", which is
                                // trimmed below.
                                TempData["Message"] = TempData["Message"] + "<br />" + "رمز عبور پیامک شد";
                            }
                        }
                        // The same user may also be a customer, possibly of another company; that
                        // record is checked independently and can send a second set of messages.
                        Pub_Customer CustomerInfo = Pub_Customer.SelectPub_Customer(string.Empty, null, null, Guid.Parse(user.ProviderUserKey.ToString()));
                        if (CustomerInfo.Customer_ID > 0)
                        {
                            Pub_Company CompanyInfo = Pub_Company.SelectPub_Company(CustomerInfo.Customer_Company_Ref);
                            Body = "رمز عبور شما در " + CompanyInfo.Company_Name + ": " + user.GetPassword();
                            if (!string.IsNullOrEmpty(CustomerInfo.Customer_Email))
                            {
                                Email email = new Email();
                                email.SendEmail(CustomerInfo.Customer_Email, Body, "رمز عبور");
                                TempData["Message"] = "رمز عبور به آدرس ایمیل شما فرستاده شد";
                            }
                            Sms MySms = new Sms(Pub_Branch.SelectPub_BranchDefault(CompanyInfo.Company_ID).Branch_ID);
                            if (!string.IsNullOrEmpty(MySms.branch.Branch_SmsUrl))
                            {
                                // Only phones flagged for SMS get the message, and each one sent
                                // adds its own notice line.
                                foreach (CustomerPhone CustomerPhoneInfo in CustomerPhone.SelectAllCustomerPhone(CustomerInfo.Customer_ID))
                                {
                                    if (CustomerPhoneInfo.CustomerPhoneRel_Sms == true)
                                    {
                                        MySms.SendSMS(CustomerPhoneInfo.CustomerPhoneRel_Phone, Body);
                                        TempData["Message"] = TempData["Message"] + "<br />" + "رمز عبور پیامک شد";
                                    }
                                }
                            }
                        }
                    }
                    // An existing user who got nothing sent gets an error instead. An unknown user
                    // already has its own error and an empty message, so neither branch changes
                    // it.
                    if (user != null && string.IsNullOrEmpty(TempData["Message"].ToString()))
                    {
                        TempData["Message"] = null;
                        TempData["Error"] = "رمز ارسال نشد";
                    }
                    else if (TempData["Message"].ToString().StartsWith("<br />"))
                    {
                        // "<br />" is six characters, so Substring(6) drops exactly the leading
                        // break; for example "<br />X" becomes "X".
                        TempData["Message"] = TempData["Message"].ToString().Substring(6);
                    }
                }
                else
                {
                    BotDetect.Web.Mvc.MvcCaptcha.ResetCaptcha("RememberCaptcha");
                    TempData["Error"] = "متن تصویر را بررسی نمایید";
                }
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            // The result is always shown on the login page, carried through the redirect in
            // TempData.
            return Redirect("/Home/Login");
        }
        #endregion
        #region "SelectBranch"
        /// <summary>
        /// Lists the branches where the signed-in user is a student and where they are a teacher,
        /// inside the company found from their membership key.
        /// </summary>
        [Authorize]
        public ActionResult SelectBranch(string returnUrl = "")
        {
            ViewBag.CompanyID = 0;
            SelectBranchModel Model = new SelectBranchModel();
            try
            {
                Guid UserID = Guid.Parse(Membership.GetUser().ProviderUserKey.ToString());
                long CompanyID = users.getUserCompanyID(UserID.ToString());
                // The third argument picks the list: 1 fills the student list and 2 the teacher
                // list. The view posts the chosen branch and login type back to the POST action.
                Model.StudentBranchList = Pub_Branch.Portal_SelectCustomerBranch(UserID, CompanyID, 1);
                Model.TeacherBranchList = Pub_Branch.Portal_SelectCustomerBranch(UserID, CompanyID, 2);
                ViewBag.CompanyID = CompanyID;
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return View("~/Views/Home/Login/SelectBranch.cshtml", Model);
        }
        /// <summary>
        /// Builds the same portal cookie as the single-branch login path, from the branch the user
        /// picked, then sends them to the student or teacher area.
        /// </summary>
        [Authorize]
        [HttpPost]
        public ActionResult SelectBranch(string Company_ID = "0", string Branch_ID = "0", string LoginType = "Student", string returnUrl = "")
        {
            try
            {
                // An empty or "0" branch ID means nothing was chosen; the user returns to the
                // chooser with an error before any cookie is written.
                if (Branch_ID == "0" || Branch_ID == "")
                {
                    TempData["Error"] = "شعبه ای انتخاب نشده است";
                    return Redirect("/Home/SelectBranch");
                }
                HttpCookie myCookie = new HttpCookie("SolmedexPortal");
                myCookie["Company_ID"] = Company_ID;
                // long.Parse throws FormatException for non-numeric input, which the general catch
                // turns into an error and a redirect back to the chooser.
                long BranchID = long.Parse(Branch_ID);
                myCookie["Branch_ID"] = BranchID.ToString();
                Pub_Branch Branch = Pub_Branch.SelectPub_Branch(BranchID);
                myCookie["Branch_Name"] = Branch.Branch_Name;
                myCookie["Branch_Logo"] = Branch.Branch_Logo;
                // The customer ID is resolved for the posted company ID, so the company and branch
                // must belong together for the customer lookup to match.
                long CustomerID = users.getUserCustomerID(Membership.GetUser().ProviderUserKey.ToString(), long.Parse(Company_ID));
                myCookie["Customer_ID"] = CustomerID.ToString();
                Pub_Customer Customer = Pub_Customer.SelectPub_Customer(string.Empty, null, CustomerID, null);
                myCookie["Customer_FullName"] = Customer.Customer_FName + " " + Customer.Customer_LName;
                myCookie["RootPath"] = WebConfigurationManager.AppSettings["RootPath"];
                myCookie["App_Name"] = "SolmedexIMS";
                myCookie.Expires = DateTime.Now.AddDays(30);
                //---------- Encrypte cookie ------------------
                HttpCookie encCookie = CookieSecurityProvider.Encrypt(myCookie);
                // Any value of LoginType other than "Student" leads to the teacher area.
                Response.Cookies.Add(encCookie);
                //---------------------------------------------
                if (LoginType == "Student")
                    return Redirect("/Student/");
                else
                    return Redirect("/Teacher/");
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            // Only reached after an exception; the chooser shows the TempData error.
            return Redirect("/Home/SelectBranch");
        }
        #endregion
        #region "Law"
        /// <summary>
        /// Fills five policy texts from portal pages by alias. Empty defaults are set first, so
        /// after an error any policy not yet loaded renders blank.
        /// </summary>
        public ActionResult Law()
        {
            ViewBag.Law_Dicipline = "";
            ViewBag.Law_Register = "";
            ViewBag.Law_Cancel = "";
            ViewBag.Law_Discount = "";
            ViewBag.Law_Exam = "";
            try
            {
                Pub_Company Company = Pub_Company.Portal_GetCompany();

                ViewBag.Law_Dicipline = GetPageContent(Company.Company_ID, "Law_Dicipline");
                ViewBag.Law_Register = GetPageContent(Company.Company_ID, "Law_Register");
                ViewBag.Law_Cancel = GetPageContent(Company.Company_ID, "Law_Cancel");
                ViewBag.Law_Discount = GetPageContent(Company.Company_ID, "Law_Discount");
                ViewBag.Law_Exam = GetPageContent(Company.Company_ID, "Law_Exam");
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return View();
        }
        /// <summary>
        /// Returns the body of the first page with the given alias, or an empty string. As a side
        /// effect it counts a visit, at most once per browser every seven days.
        /// </summary>
        private string GetPageContent(long companyId, string pageAlias)
        {
            string PageContent = "";
            List<Por_Page> PageList = Por_Page.SelectAllPor_Page(companyId, null, pageAlias, null, true);
            if (PageList.Count > 0)
            {
                Por_Page Info = PageList.First();
                PageContent = Info.Page_Body;
                // A cookie named after the alias marks the page as visited; the visit counter runs
                // only when that cookie is absent, and the cookie is written at the same time.
                if (Request.Cookies[pageAlias] == null)
                {
                    HttpCookie myCookie = new HttpCookie(pageAlias, "Visited");
                    myCookie.Expires = DateTime.Now.AddDays(7);
                    Response.Cookies.Add(myCookie);
                    Por_Page.VisitPor_Page(Info.Page_ID);
                }
            }
            return PageContent;
        }
        #endregion
        #region "Faq"
        /// <summary>
        /// Shows the company's FAQ list and preselects the first entry's ID, or 0 when the list is
        /// empty or the query failed.
        /// </summary>
        public ActionResult Faq()
        {
            ViewBag.FaqID = 0;
            List<Por_Faq> List = new List<Por_Faq>();
            try
            {
                long CompanyID = Pub_Company.Portal_GetCompany().Company_ID;
                // int.MaxValue is passed as the second argument so the list is not cut short by a
                // small limit.
                List = Por_Faq.SelectAllPor_Faq(1, int.MaxValue, CompanyID, null, true);
                ViewBag.FaqID = List.Count > 0 ? List.First().Faq_ID : 0;
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return View(List);
        }
        /// <summary>
        /// Stores a visitor question as an unconfirmed FAQ entry with an empty answer; a failed
        /// captcha only sets an error. Both outcomes redirect to the FAQ page.
        /// </summary>
        [BotDetect.Web.Mvc.CaptchaValidationActionFilter(CaptchaId = "SolmedexCaptchaCode", ValidationFailedCaptchaId = "SolmedexCaptcha", ValidationFailedErrorMessage = "Wrong Captcha!")]
        [HttpPost]
        public RedirectResult FaqRegister
        (
            string Faq_FullName = "",
            string Faq_Email = "",
            string Faq_Question = ""
        )
        {
            try
            {
                if (ModelState.IsValid)
                {
                    long CompanyID = Pub_Company.Portal_GetCompany().Company_ID;
                    Por_Faq Model = new Por_Faq();
                    Model.Faq_Answer = "";
                    Model.Faq_Branch_Ref = null;
                    Model.Faq_Company_Ref = CompanyID;
                    // New questions start unconfirmed with no branch, so they belong to the
                    // company as a whole until handled.
                    Model.Faq_Confirmed = false;
                    Model.Faq_Date = DateTime.Now;
                    Model.Faq_Email = Faq_Email;
                    Model.Faq_FullName = Faq_FullName;
                    Model.Faq_Question = Faq_Question;
                    Por_Faq.InsertPor_Faq(ref Model);
                    TempData["Message"] = "سوال شما ثبت شد، بزودی پاسخ خواهیم داد.";
                }
                else
                {
                    TempData["Error"] = "متن تصویر را بررسی نمایید";
                }
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return Redirect("/home/faq");
        }
        #endregion
        #region "Contact"
        /// <summary>
        /// Loads the portal company for the contact page; on error the view gets an empty company
        /// object instead of null.
        /// </summary>
        public ActionResult Contact()
        {
            Pub_Company Data = new Pub_Company();
            try
            {
                Data = Pub_Company.Portal_GetCompany();
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return View(Data);
        }
        /// <summary>
        /// Saves a contact message as a Por_Contact record; complaints use the same table and
        /// differ only in Contact_Type.
        /// </summary>
        [BotDetect.Web.Mvc.CaptchaValidationActionFilter(CaptchaId = "SolmedexCaptchaCode", ValidationFailedCaptchaId = "SolmedexCaptcha", ValidationFailedErrorMessage = "Wrong Captcha!")]
        [HttpPost]
        public RedirectResult ContactRegister
        (
            string Contact_FullName = "",
            string Contact_Email = "",
            string Contact_Phone = "",
            string Contact_Subject = "",
            string Contact_Text = ""
        )
        {
            try
            {
                if (ModelState.IsValid)
                {
                    long CompanyID = Pub_Company.Portal_GetCompany().Company_ID;
                    Por_Contact Model = new Por_Contact();
                    Model.Contact_Branch_Ref = null;
                    Model.Contact_Company_Ref = CompanyID;
                    // Type 0 marks a contact message, and ComplaintRegister writes 1; new records
                    // start unanswered with no answer date.
                    Model.Contact_Type = 0;
                    Model.Contact_Date = DateTime.Now;
                    Model.Contact_Text = Contact_Text;
                    Model.Contact_Subject = Contact_Subject;
                    Model.Contact_Phone = Contact_Phone;
                    Model.Contact_Email = Contact_Email;
                    Model.Contact_FullName = Contact_FullName;
                    Model.Contact_AnswerDate = null;
                    Model.Contact_Answered = false;
                    Model.Contact_AnswerText = "";
                    Por_Contact.InsertPor_Contact(ref Model);
                    TempData["Message"] = "پیام شما با موفقیت ارسال شد";
                }
                else
                {
                    TempData["Error"] = "متن تصویر را بررسی نمایید";
                }
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return Redirect("/home/contact");
        }
        #endregion
        #region "Complaint"
        /// <summary>
        /// Shows the complaint form; it posts to ComplaintRegister.
        /// </summary>
        public ActionResult Complaint()
        {
            return View();
        }
        /// <summary>
        /// Same storage as ContactRegister, with Contact_Type 1 marking the record as a complaint.
        /// </summary>
        [BotDetect.Web.Mvc.CaptchaValidationActionFilter(CaptchaId = "SolmedexCaptchaCode", ValidationFailedCaptchaId = "SolmedexCaptcha", ValidationFailedErrorMessage = "Wrong Captcha!")]
        [HttpPost]
        public RedirectResult ComplaintRegister
        (
            string Contact_FullName = "",
            string Contact_Email = "",
            string Contact_Phone = "",
            string Contact_Subject = "",
            string Contact_Text = ""
        )
        {
            try
            {
                if (ModelState.IsValid)
                {
                    long CompanyID = Pub_Company.Portal_GetCompany().Company_ID;
                    Por_Contact Model = new Por_Contact();
                    Model.Contact_Branch_Ref = null;
                    Model.Contact_Company_Ref = CompanyID;
                    Model.Contact_Type = 1;
                    Model.Contact_Date = DateTime.Now;
                    Model.Contact_Text = Contact_Text;
                    Model.Contact_Subject = Contact_Subject;
                    Model.Contact_Phone = Contact_Phone;
                    Model.Contact_Email = Contact_Email;
                    Model.Contact_FullName = Contact_FullName;
                    Model.Contact_AnswerDate = null;
                    Model.Contact_Answered = false;
                    Model.Contact_AnswerText = "";
                    Por_Contact.InsertPor_Contact(ref Model);
                    TempData["Message"] = "شکایت شما ثبت شد";
                }
                else
                {
                    TempData["Error"] = "متن تصویر را بررسی نمایید";
                }
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return Redirect("/home/complaint");
        }
        #endregion
        #region "Employment"
        /// <summary>
        /// ID selects the hiring page: "1" for administrative staff and "2" for teachers, each with
        /// its own title and page alias. Any other ID renders a view file named after the ID.
        /// </summary>
        public ActionResult Employment(string ID = "1")
        {
            PortalEmploymentModel Model = new PortalEmploymentModel();
            ViewBag.EmploymentType = ID;
            ViewBag.PageContent = "";
            try
            {
                long CompanyID = Pub_Company.Portal_GetCompany().Company_ID;
                Model.DiplomaList = Pub_Diploma.SelectAllPub_Diploma(CompanyID);
                Model.CountryList = Pub_Country.SelectAllPub_Country();
                // Both known cases break out and render the default Employment view with the same
                // model, so only the title and page text differ.
                switch (ID)
                {
                    case "1":
                        ViewBag.Title = "جذب پرسنل اداری";
                        ViewBag.PageContent = GetPageContent(CompanyID, "Personnel_Employment");
                        break;
                    case "2":
                        ViewBag.Title = "جذب مدرس";
                        ViewBag.PageContent = GetPageContent(CompanyID, "Teacher_Employment");
                        break;
                    default:
                        // Other IDs return at once with a view built from the ID. Such a view gets
                        // the diploma and country lists but no title or page content.
                        return View("~/Views/Home/Employment/" + ID + ".cshtml", Model);
                }
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return View(Model);
        }
        /// <summary>
        /// Saves a job application with an optional résumé file. Text fields are normalized, the
        /// upload is checked against configured extensions and size, and the visitor is redirected
        /// with a message.
        /// </summary>
        [BotDetect.Web.Mvc.CaptchaValidationActionFilter(CaptchaId = "SolmedexCaptchaCode", ValidationFailedCaptchaId = "SolmedexCaptcha", ValidationFailedErrorMessage = "Wrong Captcha!")]
        [HttpPost]
        public RedirectResult EmploymentRegister
        (
            string Employment_Type = "1",
            string Employment_FName = "",
            string Employment_LName = "",
            string Employment_Country_Ref = "0",
            string Employment_NCode = "",
            string Employment_Email = "",
            string Employment_Sex = "",
            string Employment_Single = "",
            string Employment_Phone = "",
            string Employment_Mobile = "",
            string Employment_BirthDate = "",
            string Employment_BirthLocation = "",
            string Employment_Diploma_Ref = "0",
            string Employment_Degree = "",
            string Employment_Tendency = "",
            string Employment_Address = "",
            string Employment_Courses = "",
            string Employment_Description = "",
            HttpPostedFileBase Employment_ResumePath = null,
            string returnUrl = ""
        )
        {
            try
            {
                if (ModelState.IsValid)
                {
                    // Digits become ASCII and Arabic letters become their Persian forms before
                    // storage; email and description are stored as typed.
                    Employment_FName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Employment_FName));
                    Employment_LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Employment_LName));
                    Employment_NCode = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Employment_NCode));
                    Employment_Phone = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Employment_Phone));
                    Employment_Mobile = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Employment_Mobile));
                    Employment_BirthLocation = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Employment_BirthLocation));
                    Employment_Degree = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Employment_Degree));
                    Employment_Tendency = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Employment_Tendency));
                    Employment_Address = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Employment_Address));
                    Employment_Courses = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Employment_Courses));
                    long CompanyID = Pub_Company.Portal_GetCompany().Company_ID;

                    string ResumePath = "";
                    if (Employment_ResumePath != null)
                    {
                        // AllowUploadResume is a comma-separated list compared exactly with
                        // Path.GetExtension, which includes the dot and keeps case. With
                        // ".doc,.docx,.pdf", "cv.pdf" passes but "CV.PDF" is rejected.
                        string[] AllowUploadResume = ConfigurationManager.AppSettings["AllowUploadResume"].Split(',');
                        long FileSize = Convert.ToInt64(ConfigurationManager.AppSettings["FileSize"]);
                        // A file with no extension is rejected explicitly, so an empty entry in
                        // the setting cannot let it through.
                        if (!AllowUploadResume.Contains(System.IO.Path.GetExtension(Employment_ResumePath.FileName)) || System.IO.Path.GetExtension(Employment_ResumePath.FileName) == "")
                        {
                            TempData["Error"] = "فرمت فایل انتخاب شده صحیح نمی باشد و می بایست یکی از انواع Doc یا Docx و یا pdf باشد";
                            return Redirect("/home/employment");
                        }
                        // FileSize is in megabytes: a setting of 2 allows up to 2 × 1024² =
                        // 2,097,152 bytes, and anything larger is rejected before saving.
                        if (Employment_ResumePath.ContentLength > FileSize * Math.Pow(1024, 2))
                        {
                            TempData["Error"] = "حجم فایل بیشتر از " + FileSize + " مگابایت است";
                            return Redirect("/home/employment");
                        }
                        // Uploads go into year/month/day folders, for example 2024/03/07 in the
                        // format this builds, and the folder is created on first use.
                        string SubPath = DateTime.Now.Year + "/" + DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00");
                        // The local name Path hides System.IO.Path, which is why the extension and
                        // file calls here use the full name.
                        string Path = "/Files/" + SubPath;
                        if (System.IO.Directory.Exists(Server.MapPath(Path)) == false)
                        {
                            System.IO.Directory.CreateDirectory(Server.MapPath(Path));
                        }
                        // The file name is "Employment" plus hour, minute, second and milliseconds
                        // plus the original extension: a 14:05:09.042 upload of a .pdf becomes
                        // Employment140509042.pdf.
                        string Filename = "Employment" + DateTime.Now.Hour.ToString("00") + DateTime.Now.Minute.ToString("00") +
                               DateTime.Now.Second.ToString("00") + DateTime.Now.Millisecond.ToString("000") + System.IO.Path.GetExtension(Employment_ResumePath.FileName);
                        Employment_ResumePath.SaveAs(Server.MapPath(Path + "/" + Filename));
                        // The stored path is relative to /Files/, so code that reads it must add
                        // that prefix again.
                        ResumePath = SubPath + "/" + Filename;
                    }

                    Por_Employment Model = new Por_Employment();
                    // Applications are always attached to the company's default branch.
                    Model.Employment_Branch_Ref = Pub_Branch.SelectPub_BranchDefault(CompanyID).Branch_ID;
                    Model.Employment_Company_Ref = CompanyID;
                    // "0" from the dropdown means no choice and is stored as null. Other values go
                    // through long.Parse, which throws on non-numeric input and ends in the
                    // general catch.
                    if (Employment_Country_Ref == "0")
                    {
                        Model.Employment_Country_Ref = null;
                    }
                    else
                    {
                        Model.Employment_Country_Ref = long.Parse(Employment_Country_Ref);
                    }
                    // int.Parse throws for a non-numeric type; the form's default is "1".
                    Model.Employment_Type = int.Parse(Employment_Type);
                    Model.Employment_Date = DateTime.Now;
                    Model.Employment_Address = Employment_Address;
                    Model.Employment_BirthDate = GlobalFunctions.ConvertPersianDate(Employment_BirthDate);
                    Model.Employment_BirthLocation = Employment_BirthLocation;
                    Model.Employment_Confirmed = false;
                    Model.Employment_Courses = Employment_Courses;
                    Model.Employment_Degree = Employment_Degree;
                    Model.Employment_Description = Employment_Description;
                    if (Employment_Diploma_Ref == "0")
                    {
                        Model.Employment_Diploma_Ref = null;
                    }
                    else
                    {
                        Model.Employment_Diploma_Ref = long.Parse(Employment_Diploma_Ref);
                    }
                    Model.Employment_Email = Employment_Email;
                    Model.Employment_FName = Employment_FName;
                    Model.Employment_LName = Employment_LName;
                    Model.Employment_Mobile = Employment_Mobile;
                    Model.Employment_NCode = Employment_NCode;
                    Model.Employment_Phone = Employment_Phone;
                    Model.Employment_Read = false;
                    Model.Employment_ResumePath = ResumePath;
                    // The sex checkbox maps "on" to 2 and anything else, including unchecked, to
                    // 1.
                    Model.Employment_Sex = Employment_Sex == "on" ? (byte)2 : (byte)1;
                    // The single checkbox is inverted: "on" stores false and unchecked stores
                    // true.
                    Model.Employment_Single = Employment_Single == "on" ? false : true;
                    Model.Employment_Tendency = Employment_Tendency;
                    Por_Employment.InsertPor_Employment(ref Model);
                    TempData["Message"] = "درخواست شما با موفقیت ثبت شد";
                }
                else
                {
                    TempData["Error"] = "متن تصویر را بررسی نمایید";
                }
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            // The redirect goes to returnUrl only when Url.IsLocalUrl accepts it; otherwise to the
            // employment page.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/home/employment");
        }
        #endregion
        #region "RequestAgency"
        /// <summary>
        /// Loads all provinces and all cities (null filter) for the agency request form, plus the
        /// company's Agency_Request page text and its visit count.
        /// </summary>
        public ActionResult RequestAgency()
        {
            ProvinceCityModel Model = new ProvinceCityModel();
            ViewBag.PageContent = "";
            try
            {
                long CompanyID = Pub_Company.Portal_GetCompany().Company_ID;
                Model.ProvinceList = Pub_Province.SelectAllPub_Province();
                Model.CityList = Pub_City.SelectAllPub_City(null);
                ViewBag.PageContent = GetPageContent(CompanyID, "Agency_Request");
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return View(Model);
        }
        /// <summary>
        /// Stores an agency request as unread and unconfirmed for the portal company, then
        /// redirects back to the form with the result in TempData.
        /// </summary>
        [BotDetect.Web.Mvc.CaptchaValidationActionFilter(CaptchaId = "SolmedexCaptchaCode", ValidationFailedCaptchaId = "SolmedexCaptcha", ValidationFailedErrorMessage = "Wrong Captcha!")]
        [HttpPost]
        public RedirectResult RequestAgencyRegister
        (
            string RequestAgency_City_Ref = "0",
            string RequestAgency_FName = "",
            string RequestAgency_LName = "",
            string RequestAgency_NCode = "",
            string RequestAgency_Email = "",
            string RequestAgency_AgencyName = "",
            string RequestAgency_JobPosition = "",
            string RequestAgency_Phone = "",
            string RequestAgency_Mobile = "",
            string RequestAgency_Address = "",
            string RequestAgency_Description = ""
        )
        {
            try
            {
                if (ModelState.IsValid)
                {
                    long CompanyID = Pub_Company.Portal_GetCompany().Company_ID;
                    Por_RequestAgency Model = new Por_RequestAgency();
                    Model.RequestAgency_Company_Ref = CompanyID;
                    Model.RequestAgency_Address = RequestAgency_Address;
                    Model.RequestAgency_Date = DateTime.Now;
                    Model.RequestAgency_AgencyName = RequestAgency_AgencyName;
                    // The city is parsed without a "0" check, so the default "0" is stored as city
                    // 0, not null; non-numeric input throws and ends in the general catch.
                    Model.RequestAgency_City_Ref = long.Parse(RequestAgency_City_Ref);
                    Model.RequestAgency_Confirmed = false;
                    Model.RequestAgency_Description = RequestAgency_Description;
                    Model.RequestAgency_Email = RequestAgency_Email;
                    Model.RequestAgency_FName = RequestAgency_FName;
                    Model.RequestAgency_JobPosition = RequestAgency_JobPosition;
                    Model.RequestAgency_LName = RequestAgency_LName;
                    Model.RequestAgency_Mobile = RequestAgency_Mobile;
                    Model.RequestAgency_NCode = RequestAgency_NCode;
                    Model.RequestAgency_Phone = RequestAgency_Phone;
                    Model.RequestAgency_Read = false;
                    Por_RequestAgency.Portal_InsertRequestAgency(ref Model);
                    TempData["Message"] = "درخواست شما با موفقیت ثبت شد";
                }
                else
                {
                    TempData["Error"] = "متن تصویر را بررسی نمایید";
                }
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return Redirect("/home/requestagency");
        }
        #endregion
        #region "CPage"
        /// <summary>
        /// Shows a content page chosen by alias, counting one visit per browser per seven days as
        /// GetPageContent does. An unknown alias renders an empty page object.
        /// </summary>
        public ActionResult CPage(string ID = "")
        {
            Por_Page Info = new Por_Page();
            try
            {
                List<Por_Page> InfoList = Por_Page.SelectAllPor_Page(Pub_Company.Portal_GetCompany().Company_ID, null, ID, null, true);
                if (InfoList.Count > 0)
                {
                    Info = InfoList.First();
                    // ID is also the cookie name, so pages sharing an alias with a Law or
                    // employment page share one visit marker.
                    if (Request.Cookies[ID] == null)
                    {
                        HttpCookie myCookie = new HttpCookie(ID, "Visited");
                        myCookie.Expires = DateTime.Now.AddDays(7);
                        Response.Cookies.Add(myCookie);
                        Por_Page.VisitPor_Page(Info.Page_ID);
                    }
                }
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return View(Info);
        }
        #endregion
        #region "Branches & Map"
        /// <summary>
        /// Lists all provinces and every branch of the portal company for the branches and map
        /// page; RootPath falls back to /Files/ when a query fails.
        /// </summary>
        public ActionResult Branches()
        {
            PortalBranchesModel Model = new PortalBranchesModel();
            ViewBag.RootPath = "/Files/";
            try
            {
                long CompanyID = Pub_Company.Portal_GetCompany().Company_ID;
                Model.ProvinceList = Pub_Province.Portal_SelectAllProvince();
                // Passes 1 and int.MaxValue before the company ID so the whole branch list comes
                // back in one call.
                Model.BranchList = Pub_Branch.SelectAllPub_Branch(1, int.MaxValue, CompanyID);
                ViewBag.RootPath = WebConfigurationManager.AppSettings["RootPath"];
            }
            catch (System.Data.SqlClient.SqlException)
            {
                TempData["Error"] = "Database Error";
            }
            catch (Exception e)
            {
                TempData["Error"] = e.Message;
            }
            return View(Model);
        }
        #endregion
    }
}
