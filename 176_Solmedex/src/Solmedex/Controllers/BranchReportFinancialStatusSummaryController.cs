/*
 * Serves a branch's financial status summary report as a paged table, the page that hosts it, bulk
 * SMS, bulk in-app messages and an Excel export. Each action reads ids from the decrypted
 * "Solmedex" cookie and turns the same filter strings into nullable references, where "0" or an
 * empty date means no filter. It then queries FinancialStatus, either one page at a time or every
 * matching row at once. Sms and Message fill the same placeholder template for each customer row.
 * Failures are caught, and the message goes to TempData for pages or is returned as text for the
 * sending actions.
 */
using Solmedex.Models;
using QuameTia;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class BranchReportFinancialStatusSummaryController : Controller
    {
        /// <summary>
        /// Rows per page in Data, used both for the query and for working out the page count.
        /// </summary>
        private int pageSize = 20;
        /// <summary>
        /// Shared by Index, Sms and Message, so the template fields offered on the page are the
        /// same ones that Sms_Field.ReplaceFields fills.
        /// </summary>
        private int smsTypeId = 35;

        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1
            , string Department_ID = "0"
            , string Term_ID = "0"
            , string CustomerGroup_ID = "0"
            , string BeginDate = "", string EndDate = ""
            , string Status = "0")
        {
            List<FinancialStatus> model = new List<FinancialStatus>();
            // The filters are echoed back so the partial can rebuild paging links. PageCount and
            // PageIndex stay 0 if anything below throws.
            ViewBag.Department_ID = Department_ID;
            ViewBag.Term_ID = Term_ID;
            ViewBag.CustomerGroup_ID = CustomerGroup_ID;
            ViewBag.BeginDate = BeginDate;
            ViewBag.EndDate = EndDate;
            ViewBag.Status = Status;
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                long BranchID = 0;
                // If the cookie or its BranchID entry is missing, BranchID stays 0 and the query
                // still runs with 0.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookies["BranchID"])) { BranchID = long.Parse(cookies["BranchID"]); }
                }
                long? Department_Ref = null;
                // A non-numeric id throws here; the catch records the message and the partial is
                // rendered with the empty model.
                if (Department_ID != "0") { Department_Ref = long.Parse(Department_ID); }
                long? Term_Ref = null;
                if (Term_ID != "0") { Term_Ref = long.Parse(Term_ID); }
                long? CustomerGroup_Ref = null;
                if (CustomerGroup_ID != "0") { CustomerGroup_Ref = long.Parse(CustomerGroup_ID); }

                DateTime? BeginDateTime = null;
                if (BeginDate != "") { BeginDateTime = GlobalFunctions.ConvertPersianDate(BeginDate); }
                DateTime? EndDateTime = null;
                // The end date is given the time 23:59:59.996, so rows from any time on that last
                // day are still inside the range.
                if (EndDate != "") { EndDateTime = GlobalFunctions.ConvertPersianDateTime(EndDate, 23, 59, 59, 996); }

                int pageIndex = PageIndex;
                // Page numbers of zero or below are treated as the first page.
                if (pageIndex <= 0) { pageIndex = 1; }

                int rowCount = 0;
                // rowCount is filled by reference with the total number of matching rows, not only
                // those on this page.
                model = FinancialStatus.SelectAllFinancialStatusSummary(pageIndex, pageSize, ref rowCount, BranchID, Department_Ref, Term_Ref, CustomerGroup_Ref, BeginDateTime, EndDateTime, byte.Parse(Status));
                int pageCount = GlobalFunctions.GetPageCount(rowCount, pageSize);
                // A page past the end is pulled back to the last page and queried again. For
                // example, if 45 rows give a page count of 3, PageIndex 5 reloads page 3. With no
                // rows the page count is 0, no second query runs, and the requested index is kept.
                if (pageIndex > pageCount && pageCount > 0)
                {
                    pageIndex = pageCount;
                    model = FinancialStatus.SelectAllFinancialStatusSummary(pageIndex, pageSize, ref rowCount, BranchID, Department_Ref, Term_Ref, CustomerGroup_Ref, BeginDateTime, EndDateTime, byte.Parse(Status));
                }
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = pageIndex;
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            // The partial is returned even after an error, with whatever rows were loaded.
            return PartialView("~/Views/BranchReport/FinancialStatusSummary/Data.cshtml", model);
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            SmsModel model = new SmsModel();
            try
            {
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookies["CompanyID"])) { CompanyID = long.Parse(cookies["CompanyID"]); }
                }
                // The phone types for the company come from the cookie's CompanyID, which is 0
                // when the cookie is absent.
                model.PhoneTypeList = Pub_PhoneType.SelectAllPub_PhoneType(CompanyID, true);
                // These are the placeholder fields for the shared SMS type, shown so the user can
                // build Sms_Text or Message_Body.
                model.FieldList = Sms_Field.SelectAllSms_Field(smsTypeId);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/BranchReport/FinancialStatusSummary/Index.cshtml", model);
        }

        [Authorize(Roles = "Branch")]
        public ContentResult Sms(string Department_ID = "0"
            , string Term_ID = "0"
            , string CustomerGroup_ID = "0"
            , string BeginDate = "", string EndDate = ""
            , string Status = "0"
            , string Sms_Text = ""
            , string PhoneTypeList = "[]")
        {
            try
            {
                // Starts empty, so when no phone types are sent, no phone matches and nothing is
                // sent.
                string[] PhoneTypeIDs = new string[] { };
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookies["CompanyID"])) { long.Parse(cookies["CompanyID"]); }
                    if (!string.IsNullOrEmpty(cookies["BranchID"])) { BranchID = long.Parse(cookies["BranchID"]); }
                }
                // The sender is created with the branch id read from the cookie.
                Sms o = new Sms(BranchID);
                // Entries are compared below as exact strings against each phone type id. "1,3"
                // matches types 1 and 3, but the default "[]" becomes the single entry "[]", which
                // matches no numeric id.
                if (!string.IsNullOrEmpty(PhoneTypeList)) { PhoneTypeIDs = PhoneTypeList.Split(','); }
                long? Department_Ref = null;
                if (Department_ID != "0") { Department_Ref = long.Parse(Department_ID); }
                long? Term_Ref = null;
                if (Term_ID != "0") { Term_Ref = long.Parse(Term_ID); }
                long? CustomerGroup_Ref = null;
                if (CustomerGroup_ID != "0") { CustomerGroup_Ref = long.Parse(CustomerGroup_ID); }
                DateTime? BeginDateTime = null;
                if (BeginDate != "") { BeginDateTime = GlobalFunctions.ConvertPersianDate(BeginDate); }
                DateTime? EndDateTime = null;
                if (EndDate != "") { EndDateTime = GlobalFunctions.ConvertPersianDateTime(EndDate, 23, 59, 59, 996); }

                int rowCount = 0;
                // A page size of int.MaxValue on page 1 brings back every matching row in one
                // call. The row count is not used here.
                foreach (FinancialStatus model in FinancialStatus.SelectAllFinancialStatusSummary(1, int.MaxValue, ref rowCount, BranchID, Department_Ref, Term_Ref, CustomerGroup_Ref, BeginDateTime, EndDateTime, byte.Parse(Status)))
                {
                    // The field placeholders are filled first, then the debt and demand amounts as
                    // whole numbers with group separators (N0 format), and the remaining balance
                    // through GetStringMoney.
                    string messageBody = Sms_Field.ReplaceFields(smsTypeId, Sms_Text, model);
                    messageBody = messageBody.Replace("[بدهکاری]", model.Status_Debt.ToString("N0"));
                    messageBody = messageBody.Replace("[بستانکاری]", model.Status_Demand.ToString("N0"));
                    messageBody = messageBody.Replace("[مانده]", GlobalFunctions.GetStringMoney(model.Status_Remain));

                    IList<CustomerPhone> customerPhones = CustomerPhone.SelectAllCustomerPhone(model.Status_Customer_Ref);
                    foreach (CustomerPhone customerPhone in customerPhones)
                    {
                        // A phone gets the text only if its type was selected and its SMS flag is
                        // set. A customer with two such phones receives two messages.
                        if (PhoneTypeIDs.Contains(customerPhone.CustomerPhoneRel_PhoneType_Ref.ToString()) && customerPhone.CustomerPhoneRel_Sms)
                        {
                            o.SendSMS(customerPhone.CustomerPhoneRel_Phone, messageBody);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception part-way through stops the loop. Messages already sent stay sent,
                // and only the error text is returned.
                return Content(ex.Message);
            }
            return Content("پیامک فرستاده شد");
        }

        [Authorize(Roles = "Branch")]
        public ContentResult Message(string Department_ID = "0"
            , string Term_ID = "0"
            , string CustomerGroup_ID = "0"
            , string BeginDate = "", string EndDate = ""
            , string Status = "0"
            , string Message_Body = ""
            , string Message_Subject = "")
        {
            try
            {
                long CompanyID = 0, BranchID = 0, UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookies["CompanyID"])) { CompanyID = long.Parse(cookies["CompanyID"]); }
                    if (!string.IsNullOrEmpty(cookies["BranchID"])) { BranchID = long.Parse(cookies["BranchID"]); }
                    if (!string.IsNullOrEmpty(cookies["UserID"])) { UserID = long.Parse(cookies["UserID"]); }
                }
                // The sender's user Guid is looked up from the cookie's UserID and given as the
                // sender of every message.
                Guid UserGroupID = Pub_User.SelectPub_User(UserID).User_UserID;

                string fileError = "";
                // The uploaded request files are stored once, and the same file ids are attached
                // to every message. A file error is only noted in TempData, and sending goes on.
                long[] listFileID = Messages.InsertMessageFiles(Request.Files, Server, CompanyID, ref fileError);
                if (!string.IsNullOrEmpty(fileError))
                {
                    TempData["Error"] = fileError;
                }

                long? Department_Ref = null;
                if (Department_ID != "0") { Department_Ref = long.Parse(Department_ID); }
                long? Term_Ref = null;
                if (Term_ID != "0") { Term_Ref = long.Parse(Term_ID); }
                long? CustomerGroup_Ref = null;
                if (CustomerGroup_ID != "0") { CustomerGroup_Ref = long.Parse(CustomerGroup_ID); }

                DateTime? BeginDateTime = null;
                if (BeginDate != "") { BeginDateTime = GlobalFunctions.ConvertPersianDate(BeginDate); }
                DateTime? EndDateTime = null;
                if (EndDate != "") { EndDateTime = GlobalFunctions.ConvertPersianDateTime(EndDate, 23, 59, 59, 996); }

                int rowCount = 0;
                foreach (FinancialStatus model in FinancialStatus.SelectAllFinancialStatusSummary(1, int.MaxValue, ref rowCount, BranchID, Department_Ref, Term_Ref, CustomerGroup_Ref, BeginDateTime, EndDateTime, byte.Parse(Status)))
                {
                    // Customers without a linked user account cannot receive an in-app message, so
                    // they are skipped.
                    if (model.Customer_UserID == Guid.Empty)
                    {
                        continue;
                    }
                    // The placeholders are filled in the same order as in Sms, so the same
                    // template gives the same text in both channels.
                    string messageBody = Sms_Field.ReplaceFields(smsTypeId, Message_Body, model);
                    messageBody = messageBody.Replace("[بدهکاری]", model.Status_Debt.ToString("N0"));
                    messageBody = messageBody.Replace("[بستانکاری]", model.Status_Demand.ToString("N0"));
                    messageBody = messageBody.Replace("[مانده]", GlobalFunctions.GetStringMoney(model.Status_Remain));
                    // One message is sent to each remaining customer, with the subject and
                    // attachments shared by all of them.
                    Messages.SendMessage(messageBody, CompanyID, BranchID, Message_Subject, UserGroupID, model.Customer_UserID, listFileID); 
                }
            }
            catch (Exception ex)
            {
                return Content(ex.Message);
            }
            return Content("پیام فرستاده شد");
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Excel(string Department_ID = "0"
            , string Term_ID = "0"
            , string CustomerGroup_ID = "0"
            , string BeginDate = "", string EndDate = ""
            , string Status = "0")
        {
            // The stream is replaced by the converted sheet; if building it throws, the report page
            // shows the error.
            MemoryStream ms = new MemoryStream();
            try
            {
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookies = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookies["CompanyID"])) { long.Parse(cookies["CompanyID"]); }
                    if (!string.IsNullOrEmpty(cookies["BranchID"])) { BranchID = long.Parse(cookies["BranchID"]); }
                }
                long? Department_Ref = null;
                if (Department_ID != "0") { Department_Ref = long.Parse(Department_ID); }
                long? Term_Ref = null;
                if (Term_ID != "0") { Term_Ref = long.Parse(Term_ID); }
                long? CustomerGroup_Ref = null;
                if (CustomerGroup_ID != "0") { CustomerGroup_Ref = long.Parse(CustomerGroup_ID); }

                DateTime? BeginDateTime = null;
                if (BeginDate != "") { BeginDateTime = GlobalFunctions.ConvertPersianDate(BeginDate); }
                DateTime? EndDateTime = null;
                if (EndDate != "") { EndDateTime = GlobalFunctions.ConvertPersianDateTime(EndDate, 23, 59, 59, 996); }

                // The DataTable variant takes the same filters as the paged query but has no
                // paging, so it exports every matching row.
                DataTable dt = FinancialStatus.SelectAllFinancialStatusSummaryDT(BranchID, Department_Ref, Term_Ref, CustomerGroup_Ref, BeginDateTime, EndDateTime, byte.Parse(Status));
                dt.TableName = "FinancialStatus";

                // Pairs each result column name with the Persian header text and is passed to the
                // converter together with the table.
                NameValueCollection NameMatches = new NameValueCollection();
                NameMatches.Add("Customer_FName", "نام");
                NameMatches.Add("Customer_LName", "نام خانوادگی");
                NameMatches.Add("Customer_NCode", "کد ملی");
                NameMatches.Add("Customer_Phone", "تلفن");
                NameMatches.Add("Customer_Mobile", "موبایل");
                NameMatches.Add("Status_Debt", "بدهکاری");
                NameMatches.Add("Status_Demand", "بستانکاری");
                NameMatches.Add("Status_Remain", "مانده");

                ms = DataTableToExcel.Convert(dt, NameMatches);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // Redirects to Index and keeps the original query string, so the report page opens
                // with the same filters and shows the error.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // The sheet is returned as a download named FinancialStatus.xlsx with the ms-excel
            // content type.
            return File(ms, "application/ms-excel", "FinancialStatus.xlsx");
        }
    }
}
