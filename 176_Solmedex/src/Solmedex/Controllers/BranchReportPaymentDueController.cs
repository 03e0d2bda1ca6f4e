/*
 * Builds a branch report of payment installments that are due, and lets branch users page through
 * it, export it to a spreadsheet, or send each matching row a text message or an in-app message.
 * Every action reads the company and branch IDs from the encrypted "Solmedex" cookie. Each action
 * also turns the same set of string filters into nullable values, where "0" or an empty string
 * means the filter is not applied. Index renders the page shell with SMS options, and Data returns
 * one page of rows as a partial view. Sms, Message and Excel rerun the same query for all rows at
 * once by asking for page 1 with int.MaxValue as the page size. Each action catches its own errors
 * and reports them either as returned text or through TempData["Error"].
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Net.Mail;
using System.Web;
using System.Web.Mvc;
using System.Data;
using QuameTia;
using System.Collections.Specialized;

namespace Solmedex.Controllers
{
    /// <summary>
    /// Every action is limited to the Branch role, and the rows are scoped to the company and
    /// branch taken from the cookie, never to a company or branch value in the request.
    /// </summary>
    public class BranchReportPaymentDueController : Controller
    {
        /// <summary>
        /// Rows per page for Data. The count query's page count is computed with this same value,
        /// so the two must stay in step.
        /// </summary>
        int pageSize = 10;
        /// <summary>
        /// Passed both to the field list loaded in Index and to ReplaceFields in Sms and Message,
        /// so the placeholders offered to the user are the same ones later substituted.
        /// </summary>
        int smsTypeId = 27;

        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string Class_Department_Ref = "0", string Class_Term_Ref = "0",
       string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Registration_Class_Ref = "0",
       string Registration_Student_Ref = "0", string PaymentDue_DateFrom = "", string PaymentDue_DateTo = "", string PaymentDue_Status = "")
        {
            List<PaymentDue> PaymentDueList = new List<PaymentDue>();

            // The incoming filter values are copied to ViewBag unchanged and before parsing, so
            // the partial view receives them even when parsing fails further down.
            ViewBag.Class_Department_Ref = Class_Department_Ref;
            ViewBag.Class_Term_Ref = Class_Term_Ref;
            ViewBag.Class_Course_Ref = Class_Course_Ref;
            ViewBag.Course_CourseGroup_Ref = Course_CourseGroup_Ref;
            ViewBag.Registration_Class_Ref = Registration_Class_Ref;
            ViewBag.Registration_Student_Ref = Registration_Student_Ref;
            ViewBag.PaymentDue_DateFrom = PaymentDue_DateFrom;
            ViewBag.PaymentDue_DateTo = PaymentDue_DateTo;
            ViewBag.PaymentDue_Status = PaymentDue_Status;

            // These zero defaults keep the view's paging values defined if the query below throws.
            ViewBag.PageCount = 0;
            ViewBag.PageIndex = 0;
            try
            {
                long BranchID = 0, CompanyID = 0;
                // Without the cookie, or with empty entries in it, both IDs stay 0 and the queries
                // run with those zeros.
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                }

                long? _Class_Department_Ref = null;
                // "0" is the no-selection value and becomes null. Any other non-numeric text makes
                // long.Parse throw, which lands in the catch and surfaces as TempData["Error"]
                // with an empty list.
                if (Class_Department_Ref != "0")
                {
                    _Class_Department_Ref = long.Parse(Class_Department_Ref);
                }

                long? _Class_Term_Ref = null;
                if (Class_Term_Ref != "0")
                {
                    _Class_Term_Ref = long.Parse(Class_Term_Ref);
                }

                long? _Course_CourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    _Course_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);
                }

                long? _Class_Course_Ref = null;
                if (Class_Course_Ref != "0")
                {
                    _Class_Course_Ref = long.Parse(Class_Course_Ref);
                }

                long? _Registration_Class_Ref = null;
                if (Registration_Class_Ref != "0")
                {
                    _Registration_Class_Ref = long.Parse(Registration_Class_Ref);
                }

                long? _Registration_Student_Ref = null;
                if (Registration_Student_Ref != "0")
                {
                    _Registration_Student_Ref = long.Parse(Registration_Student_Ref);
                }

                // Dates arrive as Persian calendar strings. An empty string leaves that bound of
                // the range open.
                DateTime? _PaymentDue_DateFrom = null;
                if (PaymentDue_DateFrom != "")
                {
                    _PaymentDue_DateFrom = GlobalFunctions.ConvertPersianDate(PaymentDue_DateFrom);
                }

                DateTime? _PaymentDue_DateTo = null;
                if (PaymentDue_DateTo != "")
                {
                    // The upper bound is moved to the end of its day, so due dates carrying any
                    // time on that day still match. A From and To of the same day therefore
                    // selects that whole day.
                    _PaymentDue_DateTo = GlobalFunctions.ConvertPersianDateTime(PaymentDue_DateTo, 23, 59, 59, 996);
                }

                // Status is parsed as a byte, so values outside 0–255 throw an OverflowException
                // and are reported like the other parse errors.
                byte? _PaymentDue_Status = null;
                if (PaymentDue_Status != "")
                {
                    _PaymentDue_Status = byte.Parse(PaymentDue_Status);
                }

                int _PageIndex = PageIndex;
                // The count query takes exactly the same filters as the row query below. The two
                // calls must be kept in sync, or the page count will not describe the rows shown.
                int pageCount = GlobalFunctions.GetPageCount(PaymentDue.SelectAllPaymentDueReportCount(CompanyID, BranchID,
                      _Class_Department_Ref, _Class_Term_Ref, _Course_CourseGroup_Ref, _Class_Course_Ref, _Registration_Class_Ref, _Registration_Student_Ref,
                      _PaymentDue_DateFrom, _PaymentDue_DateTo, _PaymentDue_Status), pageSize);
                // With a page count of 3 and a requested page of 7, page 3 is shown. When nothing
                // matches and the count is 0, the index first drops to 0 and the next check lifts
                // it to 1, so the row query always gets a positive page.
                if (_PageIndex > pageCount)
                {
                    _PageIndex = pageCount;
                }
                if (_PageIndex <= 0)
                {
                    _PageIndex = 1;
                }
                // Runs only after the page index has been clamped.
                PaymentDueList = PaymentDue.SelectAllPaymentDueReport(_PageIndex, pageSize, CompanyID, BranchID,
                    _Class_Department_Ref, _Class_Term_Ref, _Course_CourseGroup_Ref, _Class_Course_Ref, _Registration_Class_Ref, _Registration_Student_Ref,
                      _PaymentDue_DateFrom, _PaymentDue_DateTo, _PaymentDue_Status);

                // ViewBag receives the clamped index, not the requested one, so the paging values
                // match the page actually returned.
                ViewBag.PageCount = pageCount;
                ViewBag.PageIndex = _PageIndex;
            }
            catch (Exception ex)
            {
                // Only the exception message is kept. The partial view is still returned, with
                // whatever list was assigned before the failure, which is empty if the row query
                // did not complete.
                TempData["Error"] = ex.Message;
            }

            // The view is given by explicit path because it lives under BranchReport/PaymentDue,
            // not under a folder named after this controller.
            return PartialView("~/Views/BranchReport/PaymentDue/Data.cshtml", PaymentDueList);
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Index(int PageIndex = 1)
        {
            // Only the requested page number is passed on; the report rows themselves are fetched
            // later by Data.
            ViewBag.PageIndex = PageIndex;
            SmsModel sms = new SmsModel();
            try
            {
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                }
                // The phone types and the placeholder fields for this SMS type fill the SmsModel
                // that the page uses for its SMS options.
                sms.PhoneTypeList = Pub_PhoneType.SelectAllPub_PhoneType(CompanyID, true);
                sms.FieldList = QuameTia.Sms_Field.SelectAllSms_Field((long)smsTypeId);
            }
            catch (Exception ex)
            {
                // On failure the page still renders, with an SmsModel whose lists were left
                // unfilled.
                TempData["Error"] = ex.Message;
            }

            return View("~/Views/BranchReport/PaymentDue/Index.cshtml", sms);
        }

        [Authorize(Roles = "Branch")]
        public ContentResult Sms(string Class_Department_Ref = "0", string Class_Term_Ref = "0",
       string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Registration_Class_Ref = "0",
       string Registration_Student_Ref = "0", string PaymentDue_DateFrom = "", string PaymentDue_DateTo = "", string PaymentDue_Status = "",
       string Sms_Text = "", string PhoneTypeList = "[]")
        {
            try
            {
                // The array starts empty, so an empty PhoneTypeList matches no phone and no text
                // is sent.
                string[] PhoneTypeListArray = new string[] { };
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                }
                // The sender is created for the cookie's branch before any filters are parsed.
                QuameTia.Sms sms = new QuameTia.Sms(BranchID);

                // Phone type IDs arrive as one comma-separated string and are later matched as
                // text. For example, "2,5" becomes {"2","5"}, and a phone of type 5 matches.
                if (!string.IsNullOrEmpty(PhoneTypeList))
                {
                    PhoneTypeListArray = PhoneTypeList.Split(',');
                }

                long? _Class_Department_Ref = null;
                if (Class_Department_Ref != "0")
                {
                    _Class_Department_Ref = long.Parse(Class_Department_Ref);
                }

                long? _Class_Term_Ref = null;
                if (Class_Term_Ref != "0")
                {
                    _Class_Term_Ref = long.Parse(Class_Term_Ref);
                }

                long? _Course_CourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    _Course_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);
                }

                long? _Class_Course_Ref = null;
                if (Class_Course_Ref != "0")
                {
                    _Class_Course_Ref = long.Parse(Class_Course_Ref);
                }

                long? _Registration_Class_Ref = null;
                if (Registration_Class_Ref != "0")
                {
                    _Registration_Class_Ref = long.Parse(Registration_Class_Ref);
                }

                long? _Registration_Student_Ref = null;
                if (Registration_Student_Ref != "0")
                {
                    _Registration_Student_Ref = long.Parse(Registration_Student_Ref);
                }

                DateTime? _PaymentDue_DateFrom = null;
                if (PaymentDue_DateFrom != "")
                {
                    _PaymentDue_DateFrom = GlobalFunctions.ConvertPersianDate(PaymentDue_DateFrom);
                }

                DateTime? _PaymentDue_DateTo = null;
                if (PaymentDue_DateTo != "")
                {
                    _PaymentDue_DateTo = GlobalFunctions.ConvertPersianDateTime(PaymentDue_DateTo, 23, 59, 59, 996);
                }

                byte? _PaymentDue_Status = null;
                if (PaymentDue_Status != "")
                {
                    _PaymentDue_Status = byte.Parse(PaymentDue_Status);
                }

                // Page 1 with int.MaxValue as the page size returns every matching row in one
                // call. One SMS pass therefore covers the whole filtered report, not just the page
                // on screen.
                foreach (var item in PaymentDue.SelectAllPaymentDueReport(1, int.MaxValue, CompanyID, BranchID,
                  _Class_Department_Ref, _Class_Term_Ref, _Course_CourseGroup_Ref, _Class_Course_Ref, _Registration_Class_Ref, _Registration_Student_Ref,
                      _PaymentDue_DateFrom, _PaymentDue_DateTo, _PaymentDue_Status))
                {
                    // Fields known for this SMS type are substituted first. Then the two bracketed
                    // tokens are replaced with the installment amount, formatted with group
                    // separators and no decimals (N0, so 1500000 becomes 1,500,000 under a comma
                    // culture), and with the due date in Persian form.
                    var Text = QuameTia.Sms_Field.ReplaceFields((long)smsTypeId, Sms_Text, item);
                    Text = Text.Replace("[مبلغ قسط]", item.PaymentDue_Amount.ToString("N0"));
                    Text = Text.Replace("[تاریخ سررسید قسط]", GlobalFunctions.PersianDate(item.PaymentDue_Date));

                    // A student may have several phones. A phone receives the text only if its
                    // type is among the chosen ones and it is flagged for SMS. A student can
                    // therefore receive one text per matching installment for each matching phone.
                    foreach (var phone in CustomerPhone.SelectAllCustomerPhone(item.Registration_Student_Ref))
                    {
                        if (PhoneTypeListArray.Contains(phone.CustomerPhoneRel_PhoneType_Ref.ToString()) && phone.CustomerPhoneRel_Sms == true)
                        {
                            sms.SendSMS(phone.CustomerPhoneRel_Phone, Text);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception stops the loop where it occurs. Texts already sent stay sent, and
                // the exception message is returned in place of the success text.
                return Content(ex.Message);
            }
            return Content("پیامک فرستاده شد");
        }

        [Authorize(Roles = "Branch")]
        public ContentResult Message(string Class_Department_Ref = "0", string Class_Term_Ref = "0",
       string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Registration_Class_Ref = "0",
       string Registration_Student_Ref = "0", string PaymentDue_DateFrom = "", string PaymentDue_DateTo = "", string PaymentDue_Status = "",
       string Message_Body = "", string Message_Subject = "")
        {
            try
            {
                // UserID is read here as well because the outgoing message needs a sender.
                long BranchID = 0, CompanyID = 0, UserID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["UserID"]))
                    {
                        UserID = long.Parse(cookie["UserID"]);
                    }
                }

                // The sender's user identifier is looked up from the cookie's UserID before
                // anything is sent.
                var Message_FromUserID = QuameTia.Pub_User.SelectPub_User(UserID, null).User_UserID;
                string Message_Files_Attachments = "";
                // Uploaded files are stored once, and the resulting IDs in MessageArray are
                // attached to every message sent below. All recipients therefore share the same
                // attachments.
                long[] MessageArray = Messages.InsertMessageFiles(Request.Files, Server, CompanyID, ref Message_Files_Attachments);

                // Any text returned through the ref string is stored as an error for the next
                // request, but sending still goes ahead.
                if (!string.IsNullOrEmpty(Message_Files_Attachments))
                {
                    TempData["Error"] = Message_Files_Attachments;
                }

                long? _Class_Department_Ref = null;
                if (Class_Department_Ref != "0")
                {
                    _Class_Department_Ref = long.Parse(Class_Department_Ref);
                }

                long? _Class_Term_Ref = null;
                if (Class_Term_Ref != "0")
                {
                    _Class_Term_Ref = long.Parse(Class_Term_Ref);
                }

                long? _Course_CourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    _Course_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);
                }

                long? _Class_Course_Ref = null;
                if (Class_Course_Ref != "0")
                {
                    _Class_Course_Ref = long.Parse(Class_Course_Ref);
                }

                long? _Registration_Class_Ref = null;
                if (Registration_Class_Ref != "0")
                {
                    _Registration_Class_Ref = long.Parse(Registration_Class_Ref);
                }

                long? _Registration_Student_Ref = null;
                if (Registration_Student_Ref != "0")
                {
                    _Registration_Student_Ref = long.Parse(Registration_Student_Ref);
                }

                DateTime? _PaymentDue_DateFrom = null;
                if (PaymentDue_DateFrom != "")
                {
                    _PaymentDue_DateFrom = GlobalFunctions.ConvertPersianDate(PaymentDue_DateFrom);
                }

                DateTime? _PaymentDue_DateTo = null;
                if (PaymentDue_DateTo != "")
                {
                    _PaymentDue_DateTo = GlobalFunctions.ConvertPersianDateTime(PaymentDue_DateTo, 23, 59, 59, 996);
                }

                byte? _PaymentDue_Status = null;
                if (PaymentDue_Status != "")
                {
                    _PaymentDue_Status = byte.Parse(PaymentDue_Status);
                }

                foreach (var item in PaymentDue.SelectAllPaymentDueReport(1, int.MaxValue, CompanyID, BranchID,
                      _Class_Department_Ref, _Class_Term_Ref, _Course_CourseGroup_Ref, _Class_Course_Ref, _Registration_Class_Ref, _Registration_Student_Ref,
                      _PaymentDue_DateFrom, _PaymentDue_DateTo, _PaymentDue_Status))
                {
                    // Rows whose student has an empty Guid have no user to address, so they are
                    // skipped without notice. Unlike Sms, the recipient here is the student's user
                    // account, not a phone number.
                    if (item.Student_UserID != Guid.Empty)
                    {
                        // Placeholders use the same SMS type and the same two tokens as Sms, so
                        // one template text works for both.
                        var Text = QuameTia.Sms_Field.ReplaceFields((long)smsTypeId, Message_Body, item);
                        Text = Text.Replace("[مبلغ قسط]", item.PaymentDue_Amount.ToString("N0"));
                        Text = Text.Replace("[تاریخ سررسید قسط]", GlobalFunctions.PersianDate(item.PaymentDue_Date));

                        // One message is sent per matching installment row, so a student with
                        // three due installments gets three messages.
                        Messages.SendMessage(Text, CompanyID, BranchID, Message_Subject, Message_FromUserID, item.Student_UserID, MessageArray);
                    }
                }
            }
            catch (Exception ex)
            {
                // As in Sms, a failure stops sending partway through and returns the exception
                // text.
                return Content(ex.Message);
            }
            return Content("پیام فرستاده شد");
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Excel(string Class_Department_Ref = "0", string Class_Term_Ref = "0",
      string Course_CourseGroup_Ref = "0", string Class_Course_Ref = "0", string Registration_Class_Ref = "0",
      string Registration_Student_Ref = "0", string PaymentDue_DateFrom = "", string PaymentDue_DateTo = "", string PaymentDue_Status = "")
        {
            // If the export fails, the report page shows the error and no file is sent.
            MemoryStream stream = new MemoryStream();
            try
            {
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        CompanyID = long.Parse(cookie["CompanyID"]);
                    }
                    if (!string.IsNullOrEmpty(cookie["BranchID"]))
                    {
                        BranchID = long.Parse(cookie["BranchID"]);
                    }
                }
                long? _Class_Department_Ref = null;
                if (Class_Department_Ref != "0")
                {
                    _Class_Department_Ref = long.Parse(Class_Department_Ref);
                }

                long? _Class_Term_Ref = null;
                if (Class_Term_Ref != "0")
                {
                    _Class_Term_Ref = long.Parse(Class_Term_Ref);
                }

                long? _Course_CourseGroup_Ref = null;
                if (Course_CourseGroup_Ref != "0")
                {
                    _Course_CourseGroup_Ref = long.Parse(Course_CourseGroup_Ref);
                }

                long? _Class_Course_Ref = null;
                if (Class_Course_Ref != "0")
                {
                    _Class_Course_Ref = long.Parse(Class_Course_Ref);
                }

                long? _Registration_Class_Ref = null;
                if (Registration_Class_Ref != "0")
                {
                    _Registration_Class_Ref = long.Parse(Registration_Class_Ref);
                }

                long? _Registration_Student_Ref = null;
                if (Registration_Student_Ref != "0")
                {
                    _Registration_Student_Ref = long.Parse(Registration_Student_Ref);
                }

                DateTime? _PaymentDue_DateFrom = null;
                if (PaymentDue_DateFrom != "")
                {
                    _PaymentDue_DateFrom = GlobalFunctions.ConvertPersianDate(PaymentDue_DateFrom);
                }

                DateTime? _PaymentDue_DateTo = null;
                if (PaymentDue_DateTo != "")
                {
                    _PaymentDue_DateTo = GlobalFunctions.ConvertPersianDateTime(PaymentDue_DateTo, 23, 59, 59, 996);
                }

                byte? _PaymentDue_Status = null;
                if (PaymentDue_Status != "")
                {
                    _PaymentDue_Status = byte.Parse(PaymentDue_Status);
                }

                // Unlike Data, the export reads a DataTable version of the report query, with the
                // same filters and all matching rows.
                DataTable Education_Registrations = PaymentDue.SelectAllPaymentDueReportDT(1, int.MaxValue, CompanyID, BranchID,
                      _Class_Department_Ref, _Class_Term_Ref, _Course_CourseGroup_Ref, _Class_Course_Ref, _Registration_Class_Ref, _Registration_Student_Ref,
                      _PaymentDue_DateFrom, _PaymentDue_DateTo, _PaymentDue_Status);
                Education_Registrations.TableName = "PaymentDue";

                // These are added as string columns because the source date columns hold DateTime
                // values, while the export needs the Persian dates as text.
                Education_Registrations.Columns.Add("Date", System.Type.GetType("System.String"));
                Education_Registrations.Columns.Add("PaymentDate", System.Type.GetType("System.String"));
                Education_Registrations.Columns.Add("LastPaymentDate", System.Type.GetType("System.String"));
                foreach (DataRow item in Education_Registrations.Rows)
                {
                    // The DBNull checks leave the new cell empty for installments with no due,
                    // payment or last-payment date, instead of failing in Convert.ToDateTime.
                    if (item["PaymentDue_Date"] != DBNull.Value)
                    {
                        item["Date"] = GlobalFunctions.PersianDate(Convert.ToDateTime(item["PaymentDue_Date"]));
                    }

                    if (item["PaymentDue_PaymentDate"] != DBNull.Value)
                    {
                        item["PaymentDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(item["PaymentDue_PaymentDate"]));
                    }

                    if (item["PaymentDue_LastPaymentDate"] != DBNull.Value)
                    {
                        item["LastPaymentDate"] = GlobalFunctions.PersianDate(Convert.ToDateTime(item["PaymentDue_LastPaymentDate"]));
                    }
                }
                // Maps source column names to header text for DataTableToExcel.Convert. The three
                // new string date columns are aliased here, while the original DateTime columns
                // are not.
                NameValueCollection Alias = new NameValueCollection();
                Alias.Add("Student_Code", "کد پرونده");
                Alias.Add("Student_FName", "نام");
                Alias.Add("Student_LName", "نام خانوادگی");
                Alias.Add("Student_NCode", "کد ملی");
                Alias.Add("Term_Name", "ترم");
                Alias.Add("Registration_Class_Ref", "کد کلاس");
                Alias.Add("Course_Name", "دوره");
                Alias.Add("Class_Title", "عنوان");
                Alias.Add("Class_Property", "شناسه");
                Alias.Add("PaymentDue_Amount", "مبلغ قسط");
                Alias.Add("Date", "تاریخ سررسید");
                Alias.Add("PaymentDate", "تاریخ پرداخت");
                Alias.Add("Registration_FinalSalary", "قابل پرداخت");
                Alias.Add("Registration_Remain", "مانده");
                Alias.Add("LastPaymentDate", "آخرین پرداخت");
                Alias.Add("Student_Phone", "تلفن");
                Alias.Add("Student_Mobile", "موبایل");

                // The stream starts as an empty MemoryStream and is replaced here. It is returned
                // only when this conversion succeeds.
                stream = DataTableToExcel.Convert(Education_Registrations, Alias);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // The redirect carries the original query string along, so the filter values from
                // this request reappear in the Index URL.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }

            // The content type and file name are fixed, so every export downloads as
            // PaymentDue.xlsx.
            return File(stream, "application/ms-excel", "PaymentDue.xlsx");
        }
    }
}
