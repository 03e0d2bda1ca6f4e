/*
 * Serves a teacher's own profile pages. Each action first reads the customer, branch and company
 * IDs from the encrypted "SolmedexPortal" cookie, and any missing cookie or key leaves the ID at
 * 0. It then calls QuameTia data classes. Read actions return a view or partial view, while write
 * actions (phone, education history, attachment, profile) save and always redirect to the matching
 * /Teacher page, reporting the outcome through TempData "Message" or "Error". Every action catches
 * all exceptions into TempData["Error"], so a failure still gives the same view or redirect.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using QuameTia;

namespace Solmedex.Controllers
{
    public class TeacherProfileController : Controller
    {
        #region Profile
        /// <summary>
        /// Builds the full profile form: the customer record plus every lookup list the view needs,
        /// with company-scoped lists filtered by the company ID from the cookie.
        /// </summary>
        [Authorize(Roles = "Teacher")]
        public ActionResult Index()
        {
            CustomerProfileModel model = new CustomerProfileModel();
            // These ViewBag defaults are set before the try block so the view still receives
            // usable values when a lookup below throws and the catch is taken.
            ViewBag.RootPath = "/Files/";
            ViewBag.CityID = 0;
            ViewBag.ReqAttachment = "";
            try
            {
                // Both IDs stay 0 when the cookie or its key is absent, so the queries below then
                // run with 0 rather than failing on a missing user.
                long iCustomerID = 0L;
                long iCompanyID = 0L;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var userInfo = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(userInfo["Customer_ID"])) iCustomerID = long.Parse(userInfo["Customer_ID"]);
                    if (!string.IsNullOrEmpty(userInfo["Branch_ID"])) long.Parse(userInfo["Branch_ID"]);
                    if (!string.IsNullOrEmpty(userInfo["Company_ID"])) iCompanyID = long.Parse(userInfo["Company_ID"]);
                    // A RootPath in the cookie replaces the default "/Files/" base the view uses
                    // to build file links.
                    if (!string.IsNullOrEmpty(userInfo["RootPath"])) ViewBag.RootPath = userInfo["RootPath"];
                }

                model.Data = QuameTia.Pub_Customer.SelectPub_Customer(string.Empty, null, iCustomerID, null);
                model.PhoneTypeList = QuameTia.Pub_PhoneType.SelectAllPub_PhoneType(iCompanyID, true);
                model.AttachmentTypeList = QuameTia.Pub_AttachmentType.SelectAllPub_AttachmentType(iCompanyID, null, true, null, null);
                model.CountryList = QuameTia.Pub_Country.SelectAllPub_Country();
                model.ProvinceList = QuameTia.Pub_Province.SelectAllPub_Province();
                model.CityList = QuameTia.Pub_City.SelectAllPub_City(null);
                model.DiplomaList = QuameTia.Pub_Diploma.SelectAllPub_Diploma(iCompanyID);
                model.EducationList = QuameTia.Pub_Education.SelectAllPub_Education(iCompanyID);
                model.JobList = QuameTia.Pub_Job.SelectAllPub_Job(iCompanyID);
                model.ReligionList = QuameTia.Pub_Religion.SelectAllPub_Religion(iCompanyID);
                // The second argument 2 is passed as given to select which required-field set
                // applies to this form.
                model.RequiredFieldList = QuameTia.Pub_RequiredField.SelectAllPub_RequiredField(iCompanyID, 2);

                // A customer with no city gets 0, so the view can treat 0 as "nothing selected".
                ViewBag.CityID = model.Data.Customer_City_Ref ?? 0;

                // Collects the names of attachment types flagged ForceForPersonnel into one
                // display string; with forced types A, B and C it becomes "A و B و C", and with
                // none it stays empty.
                var sReqAttachment = "";
                foreach (QuameTia.Pub_AttachmentType l_AttachmentType in model.AttachmentTypeList)
                {
                    string cn_AttachmentType_Name = l_AttachmentType.AttachmentType_Name;
                    if (l_AttachmentType.AttachmentType_ForceForPersonnel)
                    {
                        // The first name is assigned bare so the separator appears only between
                        // names, never before the first one.
                        if (sReqAttachment == "") sReqAttachment = cn_AttachmentType_Name;
                        else sReqAttachment += " و " + cn_AttachmentType_Name;
                    }
                }
                ViewBag.ReqAttachment = sReqAttachment;
            }
            catch (Exception ex)
            {
                // On failure the partly filled model is still rendered below, and the error is
                // carried in TempData for display.
                TempData["Error"] = ex.Message;
            }
            return View("~/Views/Teacher/Profile/Index.cshtml", model);
        }

        /// <summary>
        /// Lists the current customer's phone records for the Phone partial; on error an empty list
        /// is rendered.
        /// </summary>
        [Authorize(Roles = "Teacher")]
        public PartialViewResult Phone()
        {
            List<QuameTia.CustomerPhone> Data = new List<QuameTia.CustomerPhone>();
            try
            {
                long iCustomerID = 0L;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var userInfo = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(userInfo["Customer_ID"])) iCustomerID = long.Parse(userInfo["Customer_ID"]);
                }

                Data = QuameTia.CustomerPhone.SelectAllCustomerPhone(iCustomerID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Teacher/Profile/Phone.cshtml", Data);
        }

        /// <summary>
        /// Adds or edits one phone of the logged-in customer. A CustomerPhoneRel_ID of "0" means a
        /// new record, and any other value must belong to this customer.
        /// </summary>
        [Authorize(Roles = "Teacher")]
        public RedirectResult PhoneRegister(string CustomerPhoneRel_ID = "0" /*افزودن*/, string PhoneType_ID = "0", string CustomerPhoneRel_Phone = "", string CustomerPhoneRel_PhoneCaption = "", string CustomerPhoneRel_Sms = "" /*به این فرد پیامک ارسال شود؟*/)
        {
            try
            {
                long iCustomer_ID = 0L;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var userInfo = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(userInfo["Customer_ID"])) iCustomer_ID = long.Parse(userInfo["Customer_ID"]);
                }

                QuameTia.CustomerPhone Data = new QuameTia.CustomerPhone();
                Data.CustomerPhoneRel_Customer_Ref = iCustomer_ID;
                // long.Parse throws on a non-numeric ID or phone type; the catch turns that into
                // TempData["Error"] and nothing is saved.
                Data.CustomerPhoneRel_ID = long.Parse(CustomerPhoneRel_ID);
                // The phone text goes through the same two GlobalFunctions conversions used for
                // the profile fields in Register before it is stored.
                Data.CustomerPhoneRel_Phone = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(CustomerPhoneRel_Phone));
                Data.CustomerPhoneRel_PhoneCaption = CustomerPhoneRel_PhoneCaption;
                Data.CustomerPhoneRel_PhoneType_Ref = long.Parse(PhoneType_ID);
                // An HTML checkbox posts "on" only when it is ticked, so any other value,
                // including the empty default, stores false.
                Data.CustomerPhoneRel_Sms = CustomerPhoneRel_Sms == "on";
                if (CustomerPhoneRel_ID == "0")
                {
                    // Passed by ref so the insert can write values such as the new ID back into
                    // Data.
                    QuameTia.CustomerPhone.InsertPub_CustomerPhoneRel(ref Data);
                }
                else
                {
                    // Before updating, the posted ID must appear among this customer's own phones;
                    // otherwise the thrown exception is caught below and only its message reaches
                    // the user.
                    if (!QuameTia.CustomerPhone.SelectAllCustomerPhone(iCustomer_ID).Exists(p => p.CustomerPhoneRel_ID == Data.CustomerPhoneRel_ID))
                        throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                    QuameTia.CustomerPhone.UpdatePub_CustomerPhoneRel(Data);
                }

                TempData["Message"] = "تلفن ثبت شد";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Teacher/Phone");
        }

        /// <summary>
        /// Deletes a phone only after confirming that the ID is in the current customer's phone
        /// list; an unknown or foreign ID sets an error and redirects without deleting.
        /// </summary>
        [Authorize(Roles = "Teacher")]
        public RedirectResult PhoneDelete(long ID = 0L)
        {
            try
            {
                long iCustomerID = 0L;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var userInfo = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(userInfo["Customer_ID"])) iCustomerID = long.Parse(userInfo["Customer_ID"]);
                }
                if (!QuameTia.CustomerPhone.SelectAllCustomerPhone(iCustomerID).Exists(p => p.CustomerPhoneRel_ID == ID))
                {
                    TempData["Error"] = "تلفن یافت نشد";
                    // This early return skips the success message. The outer try still catches
                    // exceptions from the lookup itself.
                    return Redirect("/Teacher/Phone");
                }
                // The delete goes through Pub_CustomerPhoneRel, while the listing and ownership
                // check above use CustomerPhone.
                QuameTia.Pub_CustomerPhoneRel.DeletePub_CustomerPhoneRel(ID);
                TempData["Message"] = "تلفن حذف شد";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Teacher/Phone");
        }

        /// <summary>
        /// Lists the current customer's education history records for the History partial, falling
        /// back to an empty list on error.
        /// </summary>
        [Authorize(Roles = "Teacher")]
        public PartialViewResult History()
        {
            List<QuameTia.Pub_EducationHistory> Data = new List<QuameTia.Pub_EducationHistory>();
            try
            {
                long iCustomerID = 0L;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var userInfo = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(userInfo["Customer_ID"])) iCustomerID = long.Parse(userInfo["Customer_ID"]);
                }

                Data = QuameTia.Pub_EducationHistory.SelectAllPub_EducationHistory(iCustomerID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Teacher/Profile/History.cshtml", Data);
        }

        /// <summary>
        /// Adds or edits an education history entry. Dates, score and duration are stored as the
        /// raw posted strings, with no parsing or conversion.
        /// </summary>
        [Authorize(Roles = "Teacher")]
        public RedirectResult HistoryRegister(string EducationHistory_ID = "0" /*افزودن*/, string EducationHistory_Course = "" /*نام دوره*/, string EducationHistory_University = "" /*موسسه برگزار کننده*/,
            string EducationHistory_Teacher = "" /*مدرس دوره*/, string EducationHistory_BeginDate = "" /*از تاریخ*/, string EducationHistory_EndDate = "" /*تا تاریخ*/, string EducationHistory_Score = "" /*امتیاز*/,
            string EducationHistory_Diploma = "" /*در صورت اخذ مدرک، عنوان مدرک*/, string EducationHistory_Duration = "" /*مدت زمان دوره (بر حسب ساعت)*/)
        {
            try
            {
                long iCustomerID = 0L;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var userInfo = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(userInfo["Customer_ID"])) iCustomerID = long.Parse(userInfo["Customer_ID"]);
                }

                QuameTia.Pub_EducationHistory Data = new QuameTia.Pub_EducationHistory();
                Data.EducationHistory_ID = long.Parse(EducationHistory_ID);
                // The customer reference always comes from the cookie, never from the form.
                Data.EducationHistory_Customer_Ref = iCustomerID;
                Data.EducationHistory_Course = EducationHistory_Course;
                Data.EducationHistory_University = EducationHistory_University;
                Data.EducationHistory_Teacher = EducationHistory_Teacher;
                Data.EducationHistory_BeginDate = EducationHistory_BeginDate;
                Data.EducationHistory_EndDate = EducationHistory_EndDate;
                Data.EducationHistory_Score = EducationHistory_Score;
                Data.EducationHistory_Diploma = EducationHistory_Diploma;
                Data.EducationHistory_Duration = EducationHistory_Duration;
                // The choice between insert and update rests on the posted string being exactly
                // "0".
                if (EducationHistory_ID == "0")
                {
                    QuameTia.Pub_EducationHistory.InsertPub_EducationHistory(ref Data);
                }
                else
                {
                    QuameTia.Pub_EducationHistory.UpdatePub_EducationHistory(Data);
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Teacher/History");
        }

        /// <summary>
        /// Deletes a history entry only after checking that the ID is in the current customer's
        /// history list, in the same pattern as PhoneDelete.
        /// </summary>
        [Authorize(Roles = "Teacher")]
        public RedirectResult HistoryDelete(long ID = 0L)
        {
            try
            {
                long iCustomerID = 0L;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var userInfo = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(userInfo["Customer_ID"])) iCustomerID = long.Parse(userInfo["Customer_ID"]);
                }
                if (!QuameTia.Pub_EducationHistory.SelectAllPub_EducationHistory(iCustomerID).Exists(h => h.EducationHistory_ID == ID))
                {
                    TempData["Error"] = "سابقه یافت نشد";
                    return Redirect("/Teacher/History");
                }
                QuameTia.Pub_EducationHistory.DeletePub_EducationHistory(ID);
                TempData["Message"] = "سابقه حذف شد";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Teacher/History");
        }

        /// <summary>
        /// Adds or edits an attachment of the current customer and optionally stores a new uploaded
        /// file. Size and type are checked before anything is written to disk.
        /// </summary>
        [Authorize(Roles = "Teacher")]
        public RedirectResult AttachmentRegister(string Attachment_ID = "0", string Attachment_AttachmentType_Ref = "0", HttpPostedFileBase fileUpload = null)
        {
            try
            {
                long iCustomerID = 0L;
                long iBranchID = 0L;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var userInfo = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(userInfo["Customer_ID"])) iCustomerID = long.Parse(userInfo["Customer_ID"]);
                    if (!string.IsNullOrEmpty(userInfo["Branch_ID"])) iBranchID = long.Parse(userInfo["Branch_ID"]);
                }

                QuameTia.CustomerAttachment Data = new QuameTia.CustomerAttachment();
                Data.Attachment_ID = long.Parse(Attachment_ID);
                Data.Attachment_AttachmentType_Ref = long.Parse(Attachment_AttachmentType_Ref);
                Data.Attachment_Customer_Ref = iCustomerID;
                if (fileUpload != null)
                {
                    // The size limit comes from the branch in the cookie; Branch_MaxUploadSize is
                    // in megabytes.
                    QuameTia.Pub_Branch l_Branch = QuameTia.Pub_Branch.SelectPub_Branch(iBranchID);
                    // Converts megabytes to bytes (1048576 = 1024 × 1024). With a limit of 5, any
                    // file over 5,242,880 bytes is rejected before it is saved.
                    if (fileUpload.ContentLength > l_Branch.Branch_MaxUploadSize * 1048576)
                    {
                        TempData["Error"] = "حجم فایل " + fileUpload.FileName + " از " + l_Branch.Branch_MaxUploadSize + " مگابایت بیشتر است";
                        return Redirect("/Teacher/Attachment");
                    }
                    // Rejects file names that ClassAttachment.IsServerExecutable flags, before any
                    // file is written.
                    if (ClassAttachment.IsServerExecutable(fileUpload.FileName))
                    {
                        TempData["Error"] = "نوع فایل " + fileUpload.FileName + " مجاز نیست";
                        return Redirect("/Teacher/Attachment");
                    }

                    // Files are grouped into one folder per day as Year/MM/DD with zero-padded
                    // month and day, under the site's /Files/ root.
                    var sPath = System.DateTime.Now.Year + "/" + System.DateTime.Now.Month.ToString("00") + "/" + System.DateTime.Now.Day.ToString("00");
                    var sMapPath = "/Files/" + sPath;
                    // The day folder is created on the first upload of that day; later uploads
                    // reuse it.
                    if (!System.IO.Directory.Exists(Server.MapPath(sMapPath)))
                    {
                        System.IO.Directory.CreateDirectory(Server.MapPath(sMapPath));
                    }

                    // The stored name is the upload time as HHmmssfff plus the original extension,
                    // so "cv.pdf" saved at 14:05:09.123 becomes "140509123.pdf". The client's file
                    // name itself is not kept.
                    var sFileName = System.DateTime.Now.Hour.ToString("00") + System.DateTime.Now.Minute.ToString("00") + System.DateTime.Now.Second.ToString("00") + System.DateTime.Now.Millisecond.ToString("000") + System.IO.Path.GetExtension(fileUpload.FileName);
                    fileUpload.SaveAs(Server.MapPath(sMapPath + "/" + sFileName));
                    // The stored value is relative to /Files/, which the Attachment view combines
                    // with its RootPath.
                    Data.Attachment_FileName = sPath + "/" + sFileName;
                }
                if (Attachment_ID == "0")
                {
                    QuameTia.CustomerAttachment.InsertPub_Attachment(ref Data);
                }
                else
                {
                    // On update the record must exist in this customer's attachment list. The
                    // stored copy also supplies the current file name when no new file was sent.
                    QuameTia.CustomerAttachment Stored = QuameTia.CustomerAttachment.SelectAllCustomerAttachment(iCustomerID).Find(a => a.Attachment_ID == Data.Attachment_ID);
                    if (Stored == null)
                        throw new UnauthorizedAccessException("دسترسی مجاز نیست");
                    if (fileUpload == null)
                        Data.Attachment_FileName = Stored.Attachment_FileName;
                    QuameTia.CustomerAttachment.UpdatePub_Attachment(Data);
                }
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Teacher/Attachment");
        }

        /// <summary>
        /// Lists the current customer's attachments for the Attachment partial; RootPath defaults
        /// to "/Files/" unless the cookie supplies another base for file links.
        /// </summary>
        [Authorize(Roles = "Teacher")]
        public PartialViewResult Attachment()
        {
            List<QuameTia.CustomerAttachment> Data = new List<QuameTia.CustomerAttachment>();
            ViewBag.RootPath = "/Files/";
            try
            {
                long iCustomerID = 0L;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var userInfo = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(userInfo["Customer_ID"])) iCustomerID = long.Parse(userInfo["Customer_ID"]);
                    if (!string.IsNullOrEmpty(userInfo["RootPath"])) ViewBag.RootPath = userInfo["RootPath"];
                }

                Data = QuameTia.CustomerAttachment.SelectAllCustomerAttachment(iCustomerID);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/Teacher/Profile/Attachment.cshtml", Data);
        }

        /// <summary>
        /// Saves the whole profile form for the logged-in teacher. It validates the national code,
        /// keeps the membership user tied to that code, maps form strings onto the stored customer,
        /// stores an optional new picture, then pushes the data to the online class services. Any
        /// validation failure redirects to /Teacher/Profile with an error before anything is saved.
        /// </summary>
        [Authorize(Roles = "Teacher")]
        public RedirectResult Register(string Customer_ID = "0", string Customer_FName = "", string Customer_LName = "" /*به انگلیسی*/,
            string Customer_LFName = "" /*به فارسی*/, string Customer_LLName = "" /*به فارسی*/,
            string Customer_Father = "", string Customer_NCode = "", string Customer_Shsh = "", string Customer_SerialSh = "", string Customer_BirthDay = "",
            string Customer_BirthLocation = "", string Customer_ExportFrom = "",
            string Customer_Sex = "", string Customer_MarriageType = "", string Customer_MarriageDate = "",
            string Customer_Description = "" /*توضيحات*/, string Customer_Address = "" /*آدرس پستي*/, string Customer_PostalCode = "" /*کد پستي*/, string Customer_Email = "" /*ایمیل*/,
            string Customer_Diploma_Ref = "0" /*آخرين مدرک تحصيلي*/, string Customer_Education_Ref = "0" /*رشته تحصيلي*/,
            string Customer_Education_Status = "0" /*حد آموزش*/, string Customer_University = "" /*دانشگاه محل تحصيل*/, string Customer_DiplomaYear = "" /*سال صدور مدرک*/, string Customer_Average = "0" /*معدل*/,
            string Customer_Job_Ref = "0" /*شغل*/, string Customer_JobPlaceName = "" /*نام محل كار*/, string Customer_JobPlaceType = "" /*نوع محل كار*/,
            string Customer_JobUnit = "" /*عنوان واحد محل کار*/, string Customer_JobDeanery = "", string Customer_JobHistory = "", string Customer_JobEmail = "", string Customer_JobAddress = "",
            string Customer_Country_Ref = "0", string Customer_Religion_Ref = "0" /*مذهب*/, string Customer_Province_Ref = "0" /*استان*/, string Customer_City_Ref = "0" /*شهر*/,
            string Customer_Bank = "", string Customer_AccountNo = "", string Customer_CardNo = "", string Customer_Sheba = "", string Customer_InsuranceNo = "",
            string Customer_Children = "0" /*تعداد فرزندان*/, string OldPicture = "" /*قبلاً انتخاب شده*/, HttpPostedFileBase Customer_Picture = null)
        {
            try
            {
                // These free-text and identity fields are run through the GlobalFunctions digit
                // and character conversions and trimmed first, so the checks and lookups below see
                // the converted values.
                Customer_FName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Customer_FName)).Trim();
                Customer_LName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Customer_LName)).Trim();
                Customer_NCode = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Customer_NCode)).Trim();
                Customer_Father = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Customer_Father)).Trim();
                Customer_LFName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Customer_LFName)).Trim();
                Customer_LLName = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Customer_LLName)).Trim();
                Customer_Description = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Customer_Description)).Trim();
                Customer_Address = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Customer_Address)).Trim();
                Customer_PostalCode = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Customer_PostalCode)).Trim();
                Customer_Email = QuameTia.GlobalFunctions.ArabicToPersian(QuameTia.GlobalFunctions.PersianArabicNumberToEnglish(Customer_Email)).Trim();

                long iCustomerID = 0L;
                long iBranchID = 0L;
                long iCompanyID = 0L;
                if (Request.Cookies["SolmedexPortal"] != null)
                {
                    var userInfo = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
                    if (!string.IsNullOrEmpty(userInfo["Customer_ID"])) iCustomerID = long.Parse(userInfo["Customer_ID"]);
                    if (!string.IsNullOrEmpty(userInfo["Branch_ID"])) iBranchID = long.Parse(userInfo["Branch_ID"]);
                    if (!string.IsNullOrEmpty(userInfo["Company_ID"])) iCompanyID = long.Parse(userInfo["Company_ID"]);
                }

                QuameTia.Pub_Branch l_Branch = QuameTia.Pub_Branch.SelectPub_Branch(iBranchID);

                // The national code checksum is enforced only when the selected country is marked
                // Country_IsMain; other countries skip it. A country ref of "0" still reaches
                // SelectPub_Country here.
                if (QuameTia.Pub_Country.SelectPub_Country(long.Parse(Customer_Country_Ref)).Country_IsMain
                    && !QuameTia.GlobalFunctions.CheckMelliCode(Customer_NCode))
                {
                    TempData["Error"] = "کد ملی نامعتبر است.";
                    return Redirect("/Teacher/Profile");
                }

                // Fails if another customer in the same company already has this national code;
                // the current customer's ID is passed so that their own record does not count.
                if (QuameTia.Pub_Customer.ExistsCustomerNCode(iCompanyID, Customer_NCode, iCustomerID))
                {
                    TempData["Error"] = "کد ملی قبلاً استفاده شده است.";
                    return Redirect("/Teacher/Profile");
                }

                // The membership user is looked up by the national code, so the code serves as the
                // login name. Its email is updated only when it differs from the form.
                System.Web.Security.MembershipUser user = System.Web.Security.Membership.GetUser(Customer_NCode);
                if (user.Email != Customer_Email)
                {
                    user.Email = Customer_Email;
                    System.Web.Security.Membership.UpdateUser(user);
                }

                QuameTia.Pub_Customer Data = QuameTia.Pub_Customer.SelectPub_Customer(string.Empty, iCompanyID, iCustomerID, null);
                // When the stored customer exists and the posted national code differs from the
                // stored one, the account under the old code is retired in favour of the one found
                // above.
                if (Data.Customer_ID != 0 && Data.Customer_NCode != Customer_NCode)
                {
                    //چون کد ملی آپدیت شده بود، یوزر قبلی را حذف می کنیم
                    System.Web.Security.MembershipUser oldUser = System.Web.Security.Membership.GetUser(Data.Customer_NCode);
                    if (oldUser != null)
                    {
                        //ابتدا پیغام هایی که ارسال یا دریافت نموده را ویرایش می کنیم تا به کاربر جدید تخصیص یابند
                        QuameTia.Pub_Message.UpdateMessageUserId(Guid.Parse(oldUser.ProviderUserKey.ToString()), Guid.Parse(user.ProviderUserKey.ToString()));

                        // The old user is deleted only when CanDeleteAspnetUser allows it, and the
                        // true argument also removes its related membership data.
                        if (QuameTia.Pub_Customer.CanDeleteAspnetUser(Guid.Parse(oldUser.ProviderUserKey.ToString())))
                        {
                            System.Web.Security.Membership.DeleteUser(oldUser.UserName, true);
                        }
                    }
                }
                // Links the customer record to the membership user found by the current national
                // code.
                Data.Customer_UserID = Guid.Parse(user.ProviderUserKey.ToString());
                Data.Customer_Company_Ref = iCompanyID;
                Data.Customer_FName = Customer_FName;
                Data.Customer_LName = Customer_LName;
                Data.Customer_LFName = Customer_LFName;
                Data.Customer_LLName = Customer_LLName;
                Data.Customer_Father = Customer_Father;
                Data.Customer_NCode = Customer_NCode;
                Data.Customer_Shsh = Customer_Shsh;
                Data.Customer_SerialSh = Customer_SerialSh;
                // An empty date posts as "" and is stored as null; any other text is converted by
                // ConvertPersianDate.
                if (Customer_BirthDay == "") Data.Customer_BirthDay = null;
                else Data.Customer_BirthDay = QuameTia.GlobalFunctions.ConvertPersianDate(Customer_BirthDay);
                Data.Customer_BirthLocation = Customer_BirthLocation;
                Data.Customer_ExportFrom = Customer_ExportFrom;
                // byte.Parse throws on an empty or non-numeric value, which aborts the save
                // through the catch below.
                Data.Customer_Sex = byte.Parse(Customer_Sex);
                Data.Customer_MarriageType = byte.Parse(Customer_MarriageType);
                if (Customer_MarriageDate == "") Data.Customer_MarriageDate = null;
                else Data.Customer_MarriageDate = QuameTia.GlobalFunctions.ConvertPersianDate(Customer_MarriageDate);
                Data.Customer_Description = Customer_Description;
                Data.Customer_Address = Customer_Address;
                Data.Customer_PostalCode = Customer_PostalCode;
                Data.Customer_Email = Customer_Email;
                // For each lookup reference, "0" means "none selected" and becomes null rather
                // than a reference to ID 0.
                if (Customer_Diploma_Ref == "0") Data.Customer_Diploma_Ref = null;
                else Data.Customer_Diploma_Ref = long.Parse(Customer_Diploma_Ref);
                if (Customer_Education_Ref == "0") Data.Customer_Education_Ref = null;
                else Data.Customer_Education_Ref = long.Parse(Customer_Education_Ref);
                if (Customer_Education_Status == "0") Data.Customer_Education_Status = null;
                else Data.Customer_Education_Status = byte.Parse(Customer_Education_Status);
                Data.Customer_University = Customer_University;
                Data.Customer_DiplomaYear = Customer_DiplomaYear;
                Data.Customer_Average = Customer_Average;
                if (Customer_Job_Ref == "0") Data.Customer_Job_Ref = null;
                else Data.Customer_Job_Ref = long.Parse(Customer_Job_Ref);
                Data.Customer_JobPlaceName = Customer_JobPlaceName;
                Data.Customer_JobPlaceType = Customer_JobPlaceType;
                Data.Customer_JobUnit = Customer_JobUnit;
                Data.Customer_JobDeanery = Customer_JobDeanery;
                Data.Customer_JobHistory = Customer_JobHistory;
                Data.Customer_JobEmail = Customer_JobEmail;
                Data.Customer_JobAddress = Customer_JobAddress;
                if (Customer_Country_Ref == "0") Data.Customer_Country_Ref = null;
                else Data.Customer_Country_Ref = long.Parse(Customer_Country_Ref);
                if (Customer_Religion_Ref == "0") Data.Customer_Religion_Ref = null;
                else Data.Customer_Religion_Ref = long.Parse(Customer_Religion_Ref);
                if (Customer_Province_Ref == "0") Data.Customer_Province_Ref = null;
                else Data.Customer_Province_Ref = long.Parse(Customer_Province_Ref);
                if (Customer_City_Ref == "0") Data.Customer_City_Ref = null;
                else Data.Customer_City_Ref = long.Parse(Customer_City_Ref);
                Data.Customer_IsCompany = false;
                Data.Customer_CompanyType = (byte)CompanyType.Noe_1; //شخصيت حقیقی
                Data.Customer_Bank = Customer_Bank;
                Data.Customer_AccountNo = Customer_AccountNo;
                Data.Customer_CardNo = Customer_CardNo;
                Data.Customer_Sheba = Customer_Sheba;
                Data.Customer_InsuranceNo = Customer_InsuranceNo;
                Data.Customer_Children = byte.Parse(Customer_Children);
                Data.Customer_Barcode = "";
                // The picture path currently in the database is kept aside, and the field falls
                // back to the posted OldPicture so an edit without a new upload keeps the shown
                // picture.
                string sStoredPicture = Data.Customer_Picture;
                Data.Customer_Picture = OldPicture;

                if (Customer_Picture != null)
                {
                    if (Customer_Picture.ContentLength > l_Branch.Branch_MaxUploadSize * 1048576)
                    {
                        TempData["Error"] = "حجم فایل " + Customer_Picture.FileName + " از " + l_Branch.Branch_MaxUploadSize + " مگابایت بیشتر است";
                        return Redirect("/Teacher/Profile");
                    }
                    // Only these image extensions are accepted, compared in lower case, so
                    // "Photo.JPG" passes and "photo.pdf" is rejected.
                    if (Array.IndexOf(new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" }, System.IO.Path.GetExtension(Customer_Picture.FileName).ToLower()) < 0)
                    {
                        TempData["Error"] = "نوع فایل " + Customer_Picture.FileName + " مجاز نیست";
                        return Redirect("/Teacher/Profile");
                    }

                    var sPath = System.DateTime.Now.Year + "/" + System.DateTime.Now.Month.ToString("00") + "/" + System.DateTime.Now.Day.ToString("00");
                    var sMapPath = "/Files/" + sPath;
                    if (!System.IO.Directory.Exists(Server.MapPath(sMapPath)))
                    {
                        System.IO.Directory.CreateDirectory(Server.MapPath(sMapPath));
                    }

                    // Same day-folder and time-based naming as attachments, with a "Teacher"
                    // prefix, for example "Teacher140509123.png".
                    var sFileName = "Teacher" + System.DateTime.Now.Hour.ToString("00") + System.DateTime.Now.Minute.ToString("00") + System.DateTime.Now.Second.ToString("00") + System.DateTime.Now.Millisecond.ToString("000") + System.IO.Path.GetExtension(Customer_Picture.FileName);
                    Customer_Picture.SaveAs(Server.MapPath(sMapPath + "/" + sFileName));
                    Data.Customer_Picture = sPath + "/" + sFileName;

                    // The previous file is removed only when the posted OldPicture equals the path
                    // stored in the database, so a posted value that differs from the record never
                    // leads to a delete.
                    if (!string.IsNullOrEmpty(OldPicture) && OldPicture == sStoredPicture)
                    {
                        // Builds the absolute /Files/ root with exactly one trailing separator, so
                        // the prefix test below cannot match a sibling folder whose name merely
                        // starts the same way.
                        var sFilesRoot = System.IO.Path.GetFullPath(Server.MapPath("/Files/")).TrimEnd('\\', '/') + System.IO.Path.DirectorySeparatorChar;
                        // Resolves the stored relative path against that root. "a/b.jpg" becomes
                        // root plus a\b.jpg, while a path with ".." segments may resolve outside
                        // it.
                        var sOldPicturePath = System.IO.Path.GetFullPath(System.IO.Path.Combine(sFilesRoot, OldPicture.TrimStart('/', '\\')));
                        // The file is deleted only when the resolved path still lies under the
                        // /Files/ root and the file exists; otherwise it is left in place.
                        if (sOldPicturePath.StartsWith(sFilesRoot, StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(sOldPicturePath))
                        {
                            System.IO.File.Delete(sOldPicturePath);
                        }
                    }
                }

                // The database update comes before the online class sync, so the profile stays
                // saved even when that sync reports errors.
                QuameTia.Pub_Customer.UpdatePub_Customer(Data);

                //OnLine Class
                var l_SkyroomErrorMessage = "";
                var l_AdobeConnectErrorMessage = "";
                // Both services report problems through the ref strings instead of throwing. Each
                // non-empty message is written to TempData["Error"], and the Adobe Connect message
                // is written last.
                OnlineClassFunctions.UpdateCustomerData(l_Branch, Data, ref l_SkyroomErrorMessage, ref l_AdobeConnectErrorMessage);
                if (!string.IsNullOrEmpty(l_SkyroomErrorMessage))
                {
                    TempData["Error"] = "خطا هنگام به روز رسانی کاربر اسکای روم: " + l_SkyroomErrorMessage;
                }
                if (!string.IsNullOrEmpty(l_AdobeConnectErrorMessage))
                {
                    TempData["Error"] = "خطا هنگام به روز رسانی کاربر ادوبی کانکت: " + l_AdobeConnectErrorMessage;
                }

                // The success message is set even when an online class error was recorded above,
                // so the page can show both.
                TempData["Message"] = "اطلاعات ثبت شد.";
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return Redirect("/Teacher/Profile");
        }
        #endregion Profile
    }
}
