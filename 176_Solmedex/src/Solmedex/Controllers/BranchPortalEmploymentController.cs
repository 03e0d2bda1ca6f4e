/*
 * Serves the branch portal's employment records: listing them by page, deleting them, marking them
 * read or confirmed, and walking each through a company-defined sequence of trend steps. Actions
 * that need context read company, branch and user IDs from the encrypted "Solmedex" cookie and
 * pass them to the QuameTia data classes. ConfirmData works out the next step from the latest
 * stored confirmation and the caller's org levels, while ConfirmRegister and ConfirmDelete change
 * those confirmations. TeacherRegister turns an employment record into a membership user, a
 * teacher customer, a branch relation and phone entries. Results go through TempData, and
 * redirects pass through RedirectLocal.
 */
using BotDetect.Web;
using BotDetect.Web.Mvc;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Data.Odbc;
using QuameTia;
using System.Web.Security;
using System.Net.Mail;
using System.Configuration;
using Stimulsoft.Report;
using ClosedXML.Excel;
using System.Text.RegularExpressions;
using System.Web.Configuration;

namespace Solmedex.Controllers
{
    public class BranchPortalEmploymentController : Controller
    {
        /// <summary>
        /// Rows per page, used both for the page count and for the page fetch, so both stay
        /// consistent.
        /// </summary>
        int pageSize = 10;

        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            // The page number is accepted but unused here; the listing itself is loaded by Data.
            return View("~/Views/BranchPortal/Employment/Index.cshtml");
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Data(int PageIndex = 1, string Type = "0")
        {
            // The view defaults are set before the try block, so a failure still renders the view
            // with an empty list and zero paging.
            var dt = new List<Por_Employment>();
            ViewBag.RootPath = "/Files/";
            ViewBag.ExistsTrend = false;
            ViewBag.Type = Type;
            ViewBag.EmploymentID = 0;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                long Company_ID = 0, Branch_ID = 0;
                // A missing cookie or missing keys leave both IDs at 0, and the queries then run
                // with those zeros. A malformed number makes long.Parse throw, and the catch block
                // below reports it.
                if (Request.Cookies["Solmedex"] != null)
                {
                    var http = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(http["CompanyID"])) Company_ID = long.Parse(http["CompanyID"]);
                    if (!string.IsNullOrEmpty(http["BranchID"])) Branch_ID = long.Parse(http["BranchID"]);
                }

                int pageIndex = PageIndex;
                // A Type that is not a byte, such as "abc" or "300", makes byte.Parse throw here
                // before any query runs, and the error reaches TempData.
                int pageCount = QuameTia.GlobalFunctions.GetPageCount(pageCount: QuameTia.Por_Employment.SelectAllPor_EmploymentCount(Employment_Company_Ref: Company_ID, Employment_Branch_Ref: Branch_ID, Employment_Type: byte.Parse(Type)), pageSize: pageSize);

                // The order of these two clamps matters. With no rows, pageCount is 0: the first
                // clamp sets pageIndex to 0 and the second lifts it to 1. With 3 pages, a request
                // for page 7 becomes page 3.
                if (pageIndex > pageCount) pageIndex = pageCount;
                if (pageIndex <= 0) pageIndex = 1;

                dt = QuameTia.Por_Employment.SelectAllPor_Employment(PageNo: pageIndex, RowCount: pageSize, Employment_Company_Ref: Company_ID, Employment_Branch_Ref: Branch_ID, Employment_Type: byte.Parse(Type));

                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
                // The ID of the first row on the page, or 0 when the page is empty.
                ViewBag.EmploymentID = dt.Count > 0 ? dt.First().Employment_ID : 0;
                ViewBag.RootPath = System.Web.Configuration.WebConfigurationManager.AppSettings["RootPath"];
                // True when the company has at least one trend step defined, which is the same
                // list ConfirmData walks.
                ViewBag.ExistsTrend = Pub_EmploymentTrend.SelectAllPub_EmploymentTrend(Company_ID, false).Count > 0;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/BranchPortal/Employment/Data.cshtml", dt);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Delete(long ID = 0, string returnUrl = "")
        {
            try
            {
                QuameTia.Por_Employment.DeletePor_Employment(ID);
                TempData["Message"] = "اطلاعات حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // Every outcome, success or error, returns through RedirectLocal, so the message or
            // error set above is shown on the page it lands on.
            return RedirectLocal(returnUrl);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult Confirmed(long ID = 0, bool Employment_Confirmed = false, string returnUrl = "")
        {
            try
            {
                // Only the ID and flag are set on this object, so only the confirmed state is
                // passed to the update.
                QuameTia.Por_Employment.UpdatePor_Employment_Confirmed(new QuameTia.Por_Employment { Employment_ID = ID, Employment_Confirmed = Employment_Confirmed });
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return RedirectLocal(returnUrl);
        }

        [Authorize(Roles = "Branch")]
        public ContentResult Read(long ID = 0)
        {
            // The body is "1" on success and the exception message otherwise, so a caller can
            // compare the text with "1" to detect failure.
            string result = "1";
            try
            {
                QuameTia.Por_Employment.UpdatePor_Employment_Read(new QuameTia.Por_Employment { Employment_ID = ID, Employment_Read = true });
            }
            catch (Exception ex)
            {
                result = ex.Message;
            }
            return Content(result);
        }

        [Authorize(Roles = "Branch")]
        public PartialViewResult ConfirmData(long ID = 0)
        {
            var dt = new List<Pub_EmploymentConfirm>();
            ViewBag.Add = false;
            ViewBag.Confirm = false;
            ViewBag.MaxID = 0;
            ViewBag.UserID = 0;
            ViewBag.EmploymentTrendID = 0;
            // The default status text is kept when the company has no trend steps.
            ViewBag.Status = "تائید شده";

            try
            {
                long Branch_ID = 0, Company_ID = 0, User_ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var http = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(http["BranchID"])) Branch_ID = long.Parse(http["BranchID"]);
                    if (!string.IsNullOrEmpty(http["CompanyID"])) Company_ID = long.Parse(http["CompanyID"]);
                    if (!string.IsNullOrEmpty(http["UserID"])) User_ID = long.Parse(http["UserID"]);
                }
                ViewBag.UserID = User_ID;

                // All confirmations recorded so far for this employment record.
                dt = Pub_EmploymentConfirm.SelectAllPub_EmploymentConfirm(EmploymentConfirm_Employment_Ref: ID);

                long lastConfirmTrendOrder = 0;

                if (dt.Count > 0)
                {
                    // The latest confirmation by date decides progress. ConfirmRegister stamps
                    // DateTime.Now on every save, so an edited confirmation counts as the newest.
                    var item = dt.OrderBy(x => x.EmploymentConfirm_Date).Last();
                    ViewBag.MaxID = item.EmploymentConfirm_ID;
                    // Stays 0 when nothing is confirmed, so every step with an order above 0 is
                    // still waiting.
                    lastConfirmTrendOrder = item.EmploymentTrend_Order;
                }

                var alltrend = Pub_EmploymentTrend.SelectAllPub_EmploymentTrend(Company_ID, false);
                if (alltrend.Count > 0)
                {
                    // Steps ordered after the last confirmed step. With orders 1, 2 and 3 and a
                    // last confirmation at order 2, only step 3 is waiting. After order 3, none
                    // is.
                    var waiting = alltrend.Where(x => x.EmploymentTrend_Order > lastConfirmTrendOrder);


                    if (waiting.Count() > 0)
                    {
                        var nextStep = waiting.OrderBy(x => x.EmploymentTrend_Order).First();
                        ViewBag.EmploymentTrendID = nextStep.EmploymentTrend_ID;
                        ViewBag.Status = "در انتظار: " + nextStep.EmploymentTrend_Title;
                        // The Confirm flag is set only if one of the user's org levels in this
                        // branch matches the org level assigned to the next step.
                        if (QuameTia.Pub_CustomerOrgLevelRel.SelectAllUserOrgLevel(User_ID, Branch_ID).Where(x => x.CustomerOrgLevelRel_OrgLevel_Ref == nextStep.EmploymentTrend_OrgLevel_Ref).Count() > 0) ViewBag.Confirm = true;
                    }
                    else
                    {
                        // When all steps are passed, Add is set to true.
                        ViewBag.Add = true;
                    }

                    // Reading this view also writes state: the record is marked confirmed exactly
                    // when no step is waiting (Add) and unconfirmed otherwise. This only happens
                    // when the company has steps.
                    QuameTia.Por_Employment.UpdatePor_Employment_Confirmed(new QuameTia.Por_Employment
                    {
                        Employment_ID = ID,
                        Employment_Confirmed = ViewBag.Add
                    });
                }

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchPortal/Employment/Confirm.cshtml", dt);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult ConfirmRegister(string EmploymentConfirm_ID = "0", string EmploymentConfirm_Employment_Ref = "0", string EmploymentConfirm_EmploymentTrend_Ref = "0", string EmploymentConfirm_Description = "", string returnUrl = "")
        {
            try
            {
                long User_ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var http = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(http["UserID"])) User_ID = long.Parse(http["UserID"]);
                }

                // The record is loaded by ID, then each field is overwritten from the form. An ID
                // of "0" leads to an insert below and any other ID to an update. Non-numeric IDs
                // make long.Parse throw, and the error is caught.
                Pub_EmploymentConfirm item = Pub_EmploymentConfirm.SelectPub_EmploymentConfirm(long.Parse(EmploymentConfirm_ID));
                item.EmploymentConfirm_Employment_Ref = long.Parse(EmploymentConfirm_Employment_Ref);
                item.EmploymentConfirm_EmploymentTrend_Ref = long.Parse(EmploymentConfirm_EmploymentTrend_Ref);
                item.EmploymentConfirm_Date = DateTime.Now;
                item.EmploymentConfirm_Description = EmploymentConfirm_Description;
                // The confirming user comes from the cookie, not from the form; without the cookie
                // it is 0.
                item.EmploymentConfirm_User_Ref = User_ID;

                if (EmploymentConfirm_ID == "0")
                {
                    Pub_EmploymentConfirm.InsertPub_EmploymentConfirm(ref item);
                }
                else
                {
                    Pub_EmploymentConfirm.UpdatePub_EmploymentConfirm(item);
                }

                TempData["Message"] = "تائید ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return RedirectLocal(returnUrl);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult ConfirmDelete(long ID = 0, string returnUrl = "")
        {
            try
            {
                Pub_EmploymentConfirm.DeletePub_EmploymentConfirm(ID);
                TempData["Message"] = "تائید حذف شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return RedirectLocal(returnUrl);
        }

        [Authorize(Roles = "Branch")]
        public RedirectResult TeacherRegister(long ID = 0)
        {
            try
            {
                long Branch_ID = 0, Company_ID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var http = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(http["BranchID"])) Branch_ID = long.Parse(http["BranchID"]);
                    if (!string.IsNullOrEmpty(http["CompanyID"])) Company_ID = long.Parse(http["CompanyID"]);
                }
                var employment = QuameTia.Por_Employment.SelectPor_Employment(ID);

                // The national code check runs only when a country is set and that country is
                // flagged main. Records with no country skip it.
                if (employment.Employment_Country_Ref != null && QuameTia.Pub_Country.SelectPub_Country(employment.Employment_Country_Ref.Value).Country_IsMain && !QuameTia.GlobalFunctions.CheckMelliCode(employment.Employment_NCode))
                {
                    TempData["Error"] = "کد ملی نامعتبر است.";
                    return Redirect("/Branch/Portal/Employment/Confirm/Data/" + ID);
                }

                // A Customer_ID of 0 means every customer in the company is checked, so the same
                // national code cannot become a second customer here.
                if (QuameTia.Pub_Customer.ExistsCustomerNCode(Customer_Company_Ref: Company_ID, Customer_NCode: employment.Employment_NCode, Customer_ID: 0))
                {
                    TempData["Error"] = "کد ملی قبلاً استفاده شده است.";
                    return Redirect("/Branch/Portal/Employment/Confirm/Data/" + ID);
                }

                // The national code doubles as the membership user name. An existing user is
                // reused, and a new one gets a generated password meeting the provider's minimum
                // length and non-alphanumeric count.
                var user = Membership.GetUser(employment.Employment_NCode);

                if (user == null)
                {
                    user = Membership.CreateUser(employment.Employment_NCode, Membership.GeneratePassword(Membership.MinRequiredPasswordLength, Membership.MinRequiredNonAlphanumericCharacters));
                }

                if (!string.IsNullOrEmpty(user.Email))
                {
                    user.Email = employment.Employment_Email;
                    Membership.UpdateUser(user);
                }

                // The Teacher role is added only when missing.
                if (!Roles.IsUserInRole(user.UserName, "Teacher"))
                {
                    Roles.AddUserToRole(user.UserName, "Teacher");
                }

                var customer = new QuameTia.Pub_Customer();
                // The membership provider key is converted to the Guid that links the customer to
                // the login.
                customer.Customer_UserID = Guid.Parse(user.ProviderUserKey.ToString());
                customer.Customer_Company_Ref = Company_ID;
                customer.Customer_FName = employment.Employment_FName;
                customer.Customer_LName = employment.Employment_LName;
                customer.Customer_LFName = "";
                customer.Customer_LLName = "";
                customer.Customer_Father = "";
                customer.Customer_NCode = employment.Employment_NCode;
                customer.Customer_Shsh = "";
                customer.Customer_SerialSh = "";
                customer.Customer_BirthDay = employment.Employment_BirthDate;
                customer.Customer_BirthLocation = employment.Employment_BirthLocation;
                customer.Customer_ExportFrom = "";
                customer.Customer_Sex = (byte)employment.Employment_Sex;
                // Single maps to 2 and otherwise to 1.
                customer.Customer_MarriageType = (byte)(employment.Employment_Single ? 2 : 1);
                customer.Customer_MarriageDate = null;
                customer.Customer_Description = employment.Employment_Description;
                customer.Customer_Address = employment.Employment_Address;
                customer.Customer_PostalCode = "";
                customer.Customer_Email = employment.Employment_Email;
                customer.Customer_Diploma_Ref = employment.Employment_Diploma_Ref;
                customer.Customer_Education_Ref = null;
                customer.Customer_Education_Status = null;
                customer.Customer_University = "";
                customer.Customer_DiplomaYear = "";
                customer.Customer_Average = "";
                customer.Customer_Job_Ref = null;
                customer.Customer_JobPlaceName = "";
                customer.Customer_JobPlaceType = "";
                customer.Customer_JobUnit = "";
                customer.Customer_JobDeanery = "";
                customer.Customer_JobHistory = "";
                customer.Customer_JobPhone = "";
                customer.Customer_JobEmail = "";
                customer.Customer_JobAddress = "";
                customer.Customer_Country_Ref = employment.Employment_Country_Ref;
                customer.Customer_IsTeacher = true;
                customer.Customer_RegDate = DateTime.Now;
                customer.Customer_IsCompany = false;
                customer.Customer_Active = true;
                customer.Customer_CompanyType = (byte)CompanyType.Noe_1;
                customer.Customer_RFID = "";
                customer.Customer_Barcode = "";
                customer.Customer_Picture = "";
                customer.Customer_Bank = "";
                customer.Customer_AccountNo = "";
                customer.Customer_CardNo = "";
                customer.Customer_Sheba = "";
                customer.Customer_InsuranceNo = "";

                // Passed by ref so that Customer_ID is available afterwards for the branch
                // relation and phone rows.
                QuameTia.Pub_Customer.InsertPub_Customer(ref customer);

                // First throws when the branch has no customer group of kind 2. The catch block
                // then reports that exception.
                long CustomerGroup_ID = QuameTia.Pub_CustomerGroup.SelectAllPub_CustomerGroup(Company_ID, Branch_ID, null).Where(x => x.CustomerGroup_Kind == 2).First().CustomerGroup_ID;

                string code = QuameTia.Pub_CustomerBranchRel.SelectCustomerMaxCode(CustomerBranchRel_Branch_Ref: Branch_ID, CustomerBranchRel_Kind: 2);
                // Each run of digits in the branch's highest kind-2 code is incremented: "T099"
                // becomes "T100", "A9B9" becomes "A10B10", and "T007" becomes "T8" because leading
                // zeros are lost. Decimal parsing allows runs longer than a long can hold. A null
                // or empty code is stored unchanged.
                if (!string.IsNullOrEmpty(code))
                    code = Regex.Replace(code, @"\d+", m => (decimal.Parse(m.Value) + 1).ToString("F0"));

                var item = new QuameTia.Pub_CustomerBranchRel();
                item.CustomerBranchRel_ID = 0;
                item.CustomerBranchRel_CustomerGroup_Ref = CustomerGroup_ID;
                item.CustomerBranchRel_Customer_Ref = customer.Customer_ID;
                item.CustomerBranchRel_Branch_Ref = Branch_ID;
                item.CustomerBranchRel_Kind = (byte)CustomerBranchRelationKind.Teacher;
                item.CustomerBranchRel_Code = code;
                item.CustomerBranchRel_AccCode = 0;
                item.CustomerBranchRel_Reagent_Ref = null;
                item.CustomerBranchRel_Visitor_Ref = null;
                item.CustomerBranchRel_MarketingType_Ref = null;
                item.CustomerBranchRel_Ok = true;
                item.CustomerBranchRel_FromWeb = false;

                QuameTia.Pub_CustomerBranchRel.InsertPub_CustomerBranchRel(ref item);

                // A landline is stored with phone type 1 and a mobile with type 2. Only the mobile
                // entry is flagged for SMS. Empty numbers are skipped.
                if (!string.IsNullOrEmpty(employment.Employment_Phone))
                {
                    var phone = new CustomerPhone();
                    phone.CustomerPhoneRel_Customer_Ref = customer.Customer_ID;
                    phone.CustomerPhoneRel_Phone = employment.Employment_Phone;
                    phone.CustomerPhoneRel_PhoneType_Ref = 1;
                    phone.CustomerPhoneRel_PhoneCaption = "";

                    CustomerPhone.InsertPub_CustomerPhoneRel(ref phone);
                }

                if (!string.IsNullOrEmpty(employment.Employment_Mobile))
                {
                    var phone = new CustomerPhone();
                    phone.CustomerPhoneRel_Customer_Ref = customer.Customer_ID;
                    phone.CustomerPhoneRel_Phone = employment.Employment_Mobile;
                    phone.CustomerPhoneRel_PhoneType_Ref = 2;
                    phone.CustomerPhoneRel_Sms = true;
                    phone.CustomerPhoneRel_PhoneCaption = "";

                    CustomerPhone.InsertPub_CustomerPhoneRel(ref phone);
                }

                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            // Both success and failure return to the confirmation page of the same employment
            // record.
            return Redirect("/Branch/Portal/Employment/Confirm/Data/" + ID);
        }

        private RedirectResult RedirectLocal(string returnUrl)
        {
            // Any URL that is not local to this application, including an empty one, is replaced
            // with this controller's Index action.
            if (!Url.IsLocalUrl(returnUrl)) returnUrl = Url.Action("Index");
            return Redirect(returnUrl);
        }
    }
}
