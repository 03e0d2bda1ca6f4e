/*
 * Serves a branch user's attachment report, filtered by customer group, attachment type and a
 * customer registration date range. Index builds the filter page with attachment types, phone
 * types and message fields for the company. Data returns one page of matching rows. Sms, Message
 * and Excel run the same filter over every match to send texts to customer phones, send internal
 * messages to customer accounts, or export a spreadsheet. Each action reads its company, branch or
 * user IDs from the encrypted "Solmedex" cookie, falls back to 0 when a value is missing, and
 * reports exceptions through TempData or as the returned text.
 */
using QuameTia;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.IO;
using System.Web.UI.HtmlControls;
using System.Collections.Specialized;

namespace Solmedex.Controllers
{
    public class BranchReportAttachmentController : Controller
    {
        /// <summary>
        /// Rows per page, used only by Data when paging the report query.
        /// </summary>
        int pageSize = 20;
        /// <summary>
        /// The same value is used by Index to list the available fields and by Sms and Message when
        /// substituting fields, so the placeholders offered on the page are the ones that get
        /// filled in.
        /// </summary>
        int smsTypeId = 36;

        /// <summary>
        /// Filter values arrive as strings: "0" means no customer group, "0" or empty means no
        /// attachment type, and an empty date means that end of the range is open.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string CustomerBranchRel_CustomerGroup_Ref = "0", string Attachment_AttachmentType_Ref = "0", string Customer_RegDateFrom = "", string Customer_RegDateTo = "")
        {
            // Starts as an empty list so the partial view still gets a model when parsing or the
            // query throws.
            List<AttachmentReport> AttachmentReportList = new List<AttachmentReport>();

            // The raw filter strings go back to the view unchanged, so it can repeat them when it
            // asks for another page.
            ViewBag.CustomerBranchRel_CustomerGroup_Ref = CustomerBranchRel_CustomerGroup_Ref;
            ViewBag.Attachment_AttachmentType_Ref = Attachment_AttachmentType_Ref;
            ViewBag.Customer_RegDateFrom = Customer_RegDateFrom;
            ViewBag.Customer_RegDateTo = Customer_RegDateTo;

            // These defaults reach the view whenever an exception skips the assignments at the end
            // of the try block.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;

            try
            {
                //Retrieve Cookie
                long BranchID = 0;
                // Without the cookie, BranchID stays 0 and the query runs with branch 0.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        Int64.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = Int64.Parse(cookie["BranchID"]);
                    }
                }

                long? CustomerCustomerGroups_CustomerGroup_Ref = null;
                // Any value other than "0" must parse as Int64; otherwise the FormatException
                // lands in the catch and the list stays empty.
                if (CustomerBranchRel_CustomerGroup_Ref != "0")
                {
                    CustomerCustomerGroups_CustomerGroup_Ref = Int64.Parse(CustomerBranchRel_CustomerGroup_Ref);
                }

                string AttachmentType_Ref = null;
                // The attachment type is passed on as text, and both "0" and "" become null,
                // meaning no filter.
                if (Attachment_AttachmentType_Ref != "0" && Attachment_AttachmentType_Ref != "")
                {
                    AttachmentType_Ref = Attachment_AttachmentType_Ref;
                }

                DateTime? Customer_RegDateFrom_DT = null;
                // The From bound uses ConvertPersianDate with no time parts, while the To bound
                // below passes 23, 59, 59 and 996 along with the date.
                if (Customer_RegDateFrom != "")
                {
                    Customer_RegDateFrom_DT = GlobalFunctions.ConvertPersianDate(Customer_RegDateFrom);
                }

                DateTime? Customer_RegDateTo_DT = null;
                if (Customer_RegDateTo != "")
                {
                    Customer_RegDateTo_DT = GlobalFunctions.ConvertPersianDateTime(Customer_RegDateTo, 23, 59, 59, 996);
                }

                // A zero or negative page request is treated as the first page.
                if (PageIndex <= 0)
                {
                    PageIndex = 1;
                }

                int RecordCount = 0;

                AttachmentReportList = QuameTia.AttachmentReport.SelectAllAttachmentReport(PageIndex, pageSize, ref RecordCount, BranchID, CustomerCustomerGroups_CustomerGroup_Ref, AttachmentType_Ref, Customer_RegDateFrom_DT, Customer_RegDateTo_DT);

                // RecordCount is filled through the ref argument of the query above, so the page
                // count reflects the total number of matches, not only the rows returned.
                int PageCount = GlobalFunctions.GetPageCount(RecordCount, pageSize);

                // If the request is past the last page, the last page is fetched again. For
                // example, if GetPageCount returns 3 for a request for page 5, a second query
                // loads page 3. With no matches, PageCount is 0 and the first result stands.
                if (PageIndex > PageCount && PageCount > 0)
                {
                    PageIndex = PageCount;
                    AttachmentReportList = QuameTia.AttachmentReport.SelectAllAttachmentReport(PageIndex, pageSize, ref RecordCount, BranchID, CustomerCustomerGroups_CustomerGroup_Ref, AttachmentType_Ref, Customer_RegDateFrom_DT, Customer_RegDateTo_DT);
                }

                ViewBag.PageCount = PageCount;
                ViewBag.PageIndex = PageIndex;

            }
            catch (Exception ex)
            {
                // The exception text is left in TempData for the view to show; paging stays at 0.
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchReport/Attachment/Data.cshtml", AttachmentReportList);
        }

        /// <summary>
        /// Builds the filter page's lookup lists. Only CompanyID is taken from the cookie here, so
        /// with no cookie the lists are requested for company 0.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            AttachmentReportModel Model = new AttachmentReportModel();

            ViewBag.PageIndex = PageIndex;

            try
            {
                //Retrieve Cookie
                long CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        Int64.Parse(cookie["BranchID"]);
                    }
                }

                // Attachment types feed the filter dropdown; the four null arguments leave the
                // lookup's other criteria open.
                Model.AttachmentTypeList = QuameTia.Pub_AttachmentType.SelectAllPub_AttachmentType(CompanyID, null, null, null, null);

                Model.PhoneTypeList = QuameTia.Pub_PhoneType.SelectAllPub_PhoneType(CompanyID, true);

                // The listed fields are the placeholders users can put into SMS and message text.
                Model.FieldList = QuameTia.Sms_Field.SelectAllSms_Field(smsTypeId);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/BranchReport/Attachment/Index.cshtml", Model);
        }

        /// <summary>
        /// PhoneTypeList is a comma-separated list of phone type references. The default "[]" is
        /// not empty, so it is split too, giving a single entry "[]".
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Sms(string CustomerBranchRel_CustomerGroup_Ref = "0", string Attachment_AttachmentType_Ref = "0", string Customer_RegDateFrom = "", string Customer_RegDateTo = "", string Sms_Text = "", string PhoneTypeList = "[]")
        {
            try
            {

                // An empty array selects no phone types, so nothing is sent if the list stays
                // empty.
                string[] phoneType = new string[] { };

                //Retrieve Cookie
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = Int64.Parse(cookie["BranchID"]);
                    }
                }

                // The sender is created for the cookie's branch, which is 0 when the cookie is
                // missing.
                QuameTia.Sms Sms = new QuameTia.Sms(BranchID);

                // Matching later compares exact strings, so entries must equal the phone type
                // reference's ToString form, with no spaces around them.
                if (!string.IsNullOrEmpty(PhoneTypeList))
                {
                    phoneType = PhoneTypeList.Split(',');
                }

                long? CustomerCustomerGroups_CustomerGroup_Ref = null;
                if (CustomerBranchRel_CustomerGroup_Ref != "0")
                {
                    CustomerCustomerGroups_CustomerGroup_Ref = Int64.Parse(CustomerBranchRel_CustomerGroup_Ref);
                }

                string AttachmentType_Ref = null;
                if (Attachment_AttachmentType_Ref != "0" && Attachment_AttachmentType_Ref != "")
                {
                    AttachmentType_Ref = Attachment_AttachmentType_Ref;
                }

                DateTime? Customer_RegDateFrom_DT = null;
                if (Customer_RegDateFrom != "")
                {
                    Customer_RegDateFrom_DT = GlobalFunctions.ConvertPersianDate(Customer_RegDateFrom);
                }

                DateTime? Customer_RegDateTo_DT = null;
                if (Customer_RegDateTo != "")
                {
                    Customer_RegDateTo_DT = GlobalFunctions.ConvertPersianDateTime(Customer_RegDateTo, 23, 59, 59, 996);
                }


                int RecordCount = 0;

                // Page 1 with int.MaxValue as the page size fetches every match in one call.
                List<AttachmentReport> AttachmentReportList = QuameTia.AttachmentReport.SelectAllAttachmentReport(1, int.MaxValue, ref RecordCount, BranchID, CustomerCustomerGroups_CustomerGroup_Ref, AttachmentType_Ref, Customer_RegDateFrom_DT, Customer_RegDateTo_DT);

                foreach (AttachmentReport ar in AttachmentReportList)
                {
                    // The body is built once per report row, so placeholders take that row's
                    // values, and every selected phone of the customer gets the same text.
                    string SmsBody = Sms_Field.ReplaceFields(smsTypeId, Sms_Text, ar);

                    List<CustomerPhone> CustomerPhoneList = QuameTia.CustomerPhone.SelectAllCustomerPhone(ar.Customer_ID);

                    foreach (CustomerPhone cp in CustomerPhoneList)
                    {
                        // A phone gets a message only if its type is selected and its SMS flag is
                        // set; a customer with two such phones is texted twice.
                        if (phoneType.Contains(cp.CustomerPhoneRel_PhoneType_Ref.ToString()) && cp.CustomerPhoneRel_Sms)
                        {
                            Sms.SendSMS(cp.CustomerPhoneRel_Phone, SmsBody);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The first exception ends the loop and its text replaces the success text; rows
                // already handled are not revisited.
                return Content(ex.Message);
            }

            return Content("پیامک فرستاده شد");
        }

        /// <summary>
        /// Sends an internal message, with any uploaded files, to the user account of each customer
        /// matching the filter.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ContentResult Message(string CustomerBranchRel_CustomerGroup_Ref = "0", string Attachment_AttachmentType_Ref = "0", string Customer_RegDateFrom = "", string Customer_RegDateTo = "", string Message_Body = "", string Message_Subject = "")
        {
            try
            {
                //Retrieve Cookie
                long CompanyID = 0, BranchID = 0, UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = Int64.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = Int64.Parse(cookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                    {
                        UserID = Int64.Parse(cookie["UserID"]);
                    }
                }

                // The sender is the account of the user ID in the cookie.
                Guid SenderID = QuameTia.Pub_User.SelectPub_User(UserID, null).User_UserID;

                string OutputMessage = "";

                long[] nMessageFileIDs = new long[] { };

                // Uploaded files are stored once before the loop, and the same file IDs are
                // attached to every message.
                nMessageFileIDs = Messages.InsertMessageFiles(Request.Files, Server, CompanyID, ref OutputMessage);

                // A problem with the files is only noted in TempData; sending continues with
                // whatever IDs came back.
                if (!string.IsNullOrEmpty(OutputMessage))
                {
                    TempData["Error"] = OutputMessage;
                }


                long? CustomerCustomerGroups_CustomerGroup_Ref = null;
                if (CustomerBranchRel_CustomerGroup_Ref != "0")
                {
                    CustomerCustomerGroups_CustomerGroup_Ref = Int64.Parse(CustomerBranchRel_CustomerGroup_Ref);
                }

                string AttachmentType_Ref = null;
                if (Attachment_AttachmentType_Ref != "0" && Attachment_AttachmentType_Ref != "")
                {
                    AttachmentType_Ref = Attachment_AttachmentType_Ref;
                }

                DateTime? Customer_RegDateFrom_DT = null;
                if (Customer_RegDateFrom != "")
                {
                    Customer_RegDateFrom_DT = GlobalFunctions.ConvertPersianDate(Customer_RegDateFrom);
                }

                DateTime? Customer_RegDateTo_DT = null;
                if (Customer_RegDateTo != "")
                {
                    Customer_RegDateTo_DT = GlobalFunctions.ConvertPersianDateTime(Customer_RegDateTo, 23, 59, 59, 996);
                }


                int RecordCount = 0;

                List<AttachmentReport> AttachmentReportList = QuameTia.AttachmentReport.SelectAllAttachmentReport(1, int.MaxValue, ref RecordCount, BranchID, CustomerCustomerGroups_CustomerGroup_Ref, AttachmentType_Ref, Customer_RegDateFrom_DT, Customer_RegDateTo_DT);

                foreach (AttachmentReport ar in AttachmentReportList)
                {
                    // Customers with no linked user account (Guid.Empty) are skipped, because the
                    // message is addressed to that account.
                    if (ar.Customer_UserID != Guid.Empty)
                    {
                        string MessageBody = Sms_Field.ReplaceFields(smsTypeId, Message_Body, ar);

                        // Subject, sender and attachments are the same for every recipient; only
                        // the body changes per row.
                        Messages.SendMessage(MessageBody, CompanyID, BranchID, Message_Subject, SenderID, ar.Customer_UserID, nMessageFileIDs);
                    }
                }
            }
            catch (Exception ex)
            {
                return Content(ex.Message);
            }

            return Content("پیام فرستاده شد");
        }

        /// <summary>
        /// Exports every matching row without paging, using the DataTable form of the report query.
        /// </summary>
        [System.Web.Mvc.Authorize(Roles = "Branch")]
        public ActionResult Excel(string CustomerBranchRel_CustomerGroup_Ref = "0", string Attachment_AttachmentType_Ref = "0", string Customer_RegDateFrom = "", string Customer_RegDateTo = "")
        {
            // This stream is replaced by the converter's result on success; on any failure the report
            // page shows the error and no file is sent.
            MemoryStream ms = new MemoryStream();
            try
            {
                //Retrieve Cookie
                long BranchID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        Int64.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = Int64.Parse(cookie["BranchID"]);
                    }
                }

                long? CustomerCustomerGroups_CustomerGroup_Ref = null;
                if (CustomerBranchRel_CustomerGroup_Ref != "0")
                {
                    CustomerCustomerGroups_CustomerGroup_Ref = Int64.Parse(CustomerBranchRel_CustomerGroup_Ref);
                }

                string AttachmentType_Ref = null;
                if (Attachment_AttachmentType_Ref != "0" && Attachment_AttachmentType_Ref != "")
                {
                    AttachmentType_Ref = Attachment_AttachmentType_Ref;
                }

                DateTime? Customer_RegDateFrom_DT = null;
                if (Customer_RegDateFrom != "")
                {
                    Customer_RegDateFrom_DT = GlobalFunctions.ConvertPersianDate(Customer_RegDateFrom);
                }

                DateTime? Customer_RegDateTo_DT = null;
                if (Customer_RegDateTo != "")
                {
                    Customer_RegDateTo_DT = GlobalFunctions.ConvertPersianDateTime(Customer_RegDateTo, 23, 59, 59, 996);
                }

                // This query takes no RecordCount argument; the table is renamed before it is
                // converted.
                System.Data.DataTable dt = AttachmentReport.SelectAllAttachmentReportDT(1, int.MaxValue, BranchID, CustomerCustomerGroups_CustomerGroup_Ref, AttachmentType_Ref, Customer_RegDateFrom_DT, Customer_RegDateTo_DT);
                dt.TableName = "Attachment";

                // Keys are DataTable column names and values are the Persian headings; both are
                // passed to DataTableToExcel.Convert.
                NameValueCollection Columns = new NameValueCollection();
                Columns.Add("CustomerBranchRel_Code", "کد پرونده");
                Columns.Add("Customer_FName", "نام");
                Columns.Add("Customer_LName", "نام خانوادگی");
                Columns.Add("Customer_NCode", "کد ملی");
                Columns.Add("CustomerGroup_Name", "گروه");
                Columns.Add("AttachmentType_Name", "ضمیمه");
                Columns.Add("Customer_Phone", "تلفن");
                Columns.Add("Customer_Mobile", "موبایل");

                ms = DataTableToExcel.Convert(dt, Columns);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // The error message is kept in TempData across the redirect, and the original
                // query string is added to the Index URL so the filter values stay in the address.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // The stream from the converter is returned as a download named Attachment.xlsx.
            return File(ms, "application/ms-excel", "Attachment.xlsx");
        }
    }
}
