/*
 * Serves a logged-in student's own profile: the main profile form, plus phone, education-history
 * and attachment lists with their save and delete actions. Every action reads the customer, branch
 * and company IDs from the SolmedexPortal cookie after CookieSecurityProvider.Decrypt, not from
 * form data, and each ID stays 0 when its cookie value is missing. List actions return partial
 * views. Save and delete actions put a result or error message into TempData and redirect to the
 * matching /Student page, which can show it after the redirect. Updates and deletes of child
 * records first check that the ID is in the cookie customer's own list, and uploads are stored
 * under /Files/ in year/month/day folders.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using QuameTia;

namespace Solmedex.Controllers
{
	public class StudentProfileController : Controller
	{
		/// <summary>
		/// Builds the full profile form: the cookie customer's record plus every lookup list the
		/// form offers. Each list is scoped by the cookie's company where its select method takes
		/// one.
		/// </summary>
		[Authorize(Roles = "Student")]
		public ActionResult Index()
		{
			// Created before the try, so a failure partway through still renders the view with
			// whatever was filled in before the exception.
			CustomerProfileModel model = new CustomerProfileModel();
			// Defaults are set before the try so the view always gets values, even when the cookie
			// is missing or a query throws.
			ViewBag.RootPath = "/Files/";
			ViewBag.CityID = 0;
			ViewBag.ReqAttachment = "";
			try
			{
				Int64 Customer_ID = 0;
				Int64 Branch_ID = 0;
				Int64 Company_ID = 0;
				// With no cookie all three IDs stay 0, and those zeros are passed to the selects
				// below unchanged.
				if (Request.Cookies["SolmedexPortal"] != null)
				{
					HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
					if (!string.IsNullOrEmpty(myCookie["Customer_ID"]))
						Customer_ID = Int64.Parse(myCookie["Customer_ID"]);
					if (!string.IsNullOrEmpty(myCookie["Branch_ID"]))
						Branch_ID = Int64.Parse(myCookie["Branch_ID"]);
					if (!string.IsNullOrEmpty(myCookie["Company_ID"]))
						Company_ID = Int64.Parse(myCookie["Company_ID"]);
					// A RootPath in the cookie replaces the "/Files/" default that the view uses
					// to build file links.
					if (!string.IsNullOrEmpty(myCookie["RootPath"]))
						ViewBag.RootPath = myCookie["RootPath"];
				}
				model.Data = Pub_Customer.SelectPub_Customer(string.Empty, null, Customer_ID, null);
				model.PhoneTypeList = Pub_PhoneType.SelectAllPub_PhoneType(Company_ID, true);
				model.AttachmentTypeList = Pub_AttachmentType.SelectAllPub_AttachmentType(Company_ID, true);
				model.CountryList = Pub_Country.SelectAllPub_Country();
				model.ProvinceList = Pub_Province.SelectAllPub_Province();
				model.CityList = Pub_City.SelectAllPub_City();
				model.DiplomaList = Pub_Diploma.SelectAllPub_Diploma(Company_ID);
				model.EducationList = Pub_Education.SelectAllPub_Education(Company_ID);
				model.JobList = Pub_Job.SelectAllPub_Job(Company_ID);
				model.ReligionList = Pub_Religion.SelectAllPub_Religion(Company_ID);
				model.RequiredFieldList = Pub_RequiredField.SelectAllPub_RequiredField(Company_ID, 1);
				// Customer_City_Ref is nullable, so a customer without a city gives the view 0
				// rather than null.
				ViewBag.CityID = model.Data.Customer_City_Ref ?? 0;
				// Joins the names of attachment types flagged AttachmentType_ForceForPersonnel
				// with " و ". For example, flagged types A and B give "A و B", one flagged type
				// gives just its name, and none gives "".
				string reqAttachment = "";
				foreach (var item in model.AttachmentTypeList)
				{
					string typeName = item.AttachmentType_Name;
					if (item.AttachmentType_ForceForPersonnel)
					{
						if (reqAttachment == "")
							reqAttachment = typeName;
						else
							reqAttachment += " و " + typeName;
					}
				}
				ViewBag.ReqAttachment = reqAttachment;
			}
			catch (Exception ex)
			{
				// Only the message is kept. The view is still returned with the partly filled
				// model.
				TempData["Error"] = ex.Message;
			}
			return View("~/Views/Student/Profile/Index.cshtml", model);
		}

		/// <summary>
		/// Lists the phone rows of the cookie customer. If no customer cookie is present, the
		/// lookup runs with ID 0.
		/// </summary>
		[Authorize(Roles = "Student")]
		public PartialViewResult Phone()
		{
			List<CustomerPhone> result = new List<CustomerPhone>();
			try
			{
				Int64 Customer_ID = 0;
				if (Request.Cookies["SolmedexPortal"] != null)
				{
					HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
					if (!string.IsNullOrEmpty(myCookie["Customer_ID"]))
						Customer_ID = Int64.Parse(myCookie["Customer_ID"]);
				}
				// On an exception the empty list created above is rendered instead.
				result = CustomerPhone.SelectAllCustomerPhone(Customer_ID);
			}
			catch (Exception ex)
			{
				TempData["Error"] = ex.Message;
			}
			return PartialView("~/Views/Student/Profile/Phone.cshtml", result);
		}

		/// <summary>
		/// Saves one phone row. An ID of "0" inserts a new row, and any other ID updates a row, but
		/// only if it already belongs to the cookie customer.
		/// </summary>
		[Authorize(Roles = "Student")]
		public RedirectResult PhoneRegister(
			string CustomerPhoneRel_ID = "0",
			string PhoneType_ID = "0",
			string CustomerPhoneRel_Phone = "",
			string CustomerPhoneRel_PhoneCaption = "",
			string CustomerPhoneRel_Sms = "")
		{
			try
			{
				Int64 Customer_ID = 0;
				if (Request.Cookies["SolmedexPortal"] != null)
				{
					HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
					if (!string.IsNullOrEmpty(myCookie["Customer_ID"]))
						Customer_ID = long.Parse(myCookie["Customer_ID"]);
				}

				CustomerPhone data = new CustomerPhone();
				// The owner always comes from the cookie, so a posted row cannot be attached to
				// another customer.
				data.CustomerPhoneRel_Customer_Ref = Customer_ID;
				// A non-numeric ID or phone type makes long.Parse throw. The catch below turns
				// that into the error message.
				data.CustomerPhoneRel_ID = long.Parse(CustomerPhoneRel_ID);
				// The phone text goes through PersianArabicNumberToEnglish first and then
				// ArabicToPersian before it is stored.
				data.CustomerPhoneRel_Phone = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(CustomerPhoneRel_Phone));
				data.CustomerPhoneRel_PhoneCaption = CustomerPhoneRel_PhoneCaption;
				data.CustomerPhoneRel_PhoneType_Ref = long.Parse(PhoneType_ID);
				// An HTML checkbox posts "on" when checked and nothing when unchecked, so any
				// other value means false.
				data.CustomerPhoneRel_Sms = CustomerPhoneRel_Sms == "on";
				// Inserts pass data by ref so the insert can write values back into it. Updates
				// require the ID to appear among SelectAllCustomerPhone(Customer_ID), otherwise
				// UnauthorizedAccessException is thrown and reported.
				if (CustomerPhoneRel_ID == "0")
					CustomerPhone.InsertPub_CustomerPhoneRel(ref data);
				else if (CustomerPhone.SelectAllCustomerPhone(Customer_ID).Exists(p => p.CustomerPhoneRel_ID == data.CustomerPhoneRel_ID))
					CustomerPhone.UpdatePub_CustomerPhoneRel(data);
				else
					throw new UnauthorizedAccessException("دسترسی مجاز نیست");
				// Reached only when the insert or update did not throw.
				TempData["Message"] = "تلفن ثبت شد";
			}
			catch (Exception ex)
			{
				TempData["Error"] = ex.Message;
			}

			return Redirect("/Student/Phone");
		}

		/// <summary>
		/// Deletes a phone row by ID after confirming it is in the cookie customer's list. The
		/// delete itself goes through Pub_CustomerPhoneRel rather than CustomerPhone.
		/// </summary>
		[Authorize(Roles = "Student")]
		public RedirectResult PhoneDelete(Int64 ID = 0)
		{
			try
			{
				Int64 Customer_ID = 0;
				if (Request.Cookies["SolmedexPortal"] != null)
				{
					HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
					if (!string.IsNullOrEmpty(myCookie["Customer_ID"]))
						Customer_ID = Int64.Parse(myCookie["Customer_ID"]);
				}
				// The ownership check must come before the delete. Without it any row ID posted
				// here would be removed.
				if (!CustomerPhone.SelectAllCustomerPhone(Customer_ID).Exists(p => p.CustomerPhoneRel_ID == ID))
					throw new UnauthorizedAccessException("دسترسی مجاز نیست");
				Pub_CustomerPhoneRel.DeletePub_CustomerPhoneRel(ID);
				TempData["Message"] = "تلفن حذف شد";
			}
			catch (Exception ex)
			{
				TempData["Error"] = ex.Message;
			}
			return Redirect("/Student/Phone");
		}

		/// <summary>
		/// Lists the education-history rows of the cookie customer for the History partial view.
		/// </summary>
		[Authorize(Roles = "Student")]
		public PartialViewResult History()
		{
			List<Pub_EducationHistory> result = new List<Pub_EducationHistory>();
			try
			{
				Int64 Customer_ID = 0;
				if (Request.Cookies["SolmedexPortal"] != null)
				{
					HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
					if (!string.IsNullOrEmpty(myCookie["Customer_ID"]))
						Customer_ID = Int64.Parse(myCookie["Customer_ID"]);
				}
				result = Pub_EducationHistory.SelectAllPub_EducationHistory(Customer_ID);
			}
			catch (Exception ex)
			{
				TempData["Error"] = ex.Message;
			}
			return PartialView("~/Views/Student/Profile/History.cshtml", result);
		}

		/// <summary>
		/// Saves one education-history row using the same insert-or-owned-update rule as
		/// PhoneRegister. Dates, score and duration are stored as the raw posted strings, without
		/// parsing.
		/// </summary>
		[Authorize(Roles = "Student")]
		public RedirectResult HistoryRegister(
			string EducationHistory_ID = "0",
			string EducationHistory_Course = "",
			string EducationHistory_University = "",
			string EducationHistory_Teacher = "",
			string EducationHistory_BeginDate = "",
			string EducationHistory_EndDate = "",
			string EducationHistory_Score = "",
			string EducationHistory_Diploma = "",
			string EducationHistory_Duration = "")
		{
			try
			{
				Int64 Customer_ID = 0;
				if (Request.Cookies["SolmedexPortal"] != null)
				{
					HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
					if (!string.IsNullOrEmpty(myCookie["Customer_ID"]))
						Customer_ID = long.Parse(myCookie["Customer_ID"]);
				}

				Pub_EducationHistory data = new Pub_EducationHistory();
				// A non-numeric ID throws here and is reported through TempData["Error"].
				data.EducationHistory_ID = long.Parse(EducationHistory_ID);
				data.EducationHistory_Customer_Ref = Customer_ID;
				data.EducationHistory_Course = EducationHistory_Course;
				data.EducationHistory_University = EducationHistory_University;
				data.EducationHistory_Teacher = EducationHistory_Teacher;
				data.EducationHistory_BeginDate = EducationHistory_BeginDate;
				data.EducationHistory_EndDate = EducationHistory_EndDate;
				data.EducationHistory_Score = EducationHistory_Score;
				data.EducationHistory_Diploma = EducationHistory_Diploma;
				data.EducationHistory_Duration = EducationHistory_Duration;
				// No success message is set on this path. The redirect happens with or without an
				// error.
				if (EducationHistory_ID == "0")
					Pub_EducationHistory.InsertPub_EducationHistory(ref data);
				else if (Pub_EducationHistory.SelectAllPub_EducationHistory(Customer_ID).Exists(h => h.EducationHistory_ID == data.EducationHistory_ID))
					Pub_EducationHistory.UpdatePub_EducationHistory(data);
				else
					throw new UnauthorizedAccessException("دسترسی مجاز نیست");
			}
			catch (Exception ex)
			{
				TempData["Error"] = ex.Message;
			}
			return Redirect("/Student/History");
		}

		/// <summary>
		/// Deletes a history row only if its ID is among the cookie customer's rows. Otherwise an
		/// UnauthorizedAccessException message is shown.
		/// </summary>
		[Authorize(Roles = "Student")]
		public RedirectResult HistoryDelete(Int64 ID = 0)
		{
			try
			{
				Int64 Customer_ID = 0;
				if (Request.Cookies["SolmedexPortal"] != null)
				{
					HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
					if (!string.IsNullOrEmpty(myCookie["Customer_ID"]))
						Customer_ID = Int64.Parse(myCookie["Customer_ID"]);
				}
				if (!Pub_EducationHistory.SelectAllPub_EducationHistory(Customer_ID).Exists(h => h.EducationHistory_ID == ID))
					throw new UnauthorizedAccessException("دسترسی مجاز نیست");
				Pub_EducationHistory.DeletePub_EducationHistory(ID);
				TempData["Message"] = "سابقه حذف شد";
			}
			catch (Exception ex)
			{
				TempData["Error"] = ex.Message;
			}
			return Redirect("/Student/History");
		}

		/// <summary>
		/// Saves an attachment record and an optional file. Size and type checks return early with
		/// their own error. The file is written to disk before the record is inserted or updated.
		/// </summary>
		[Authorize(Roles = "Student")]
		public RedirectResult AttachmentRegister(
			string Attachment_ID = "0",
			string Attachment_AttachmentType_Ref = "0",
			HttpPostedFileBase fileUpload = null)
		{
			try
			{
				Int64 Customer_ID = 0;
				Int64 Branch_ID = 0;
				if (Request.Cookies["SolmedexPortal"] != null)
				{
					HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
					if (!string.IsNullOrEmpty(myCookie["Customer_ID"]))
						Customer_ID = long.Parse(myCookie["Customer_ID"]);
					if (!string.IsNullOrEmpty(myCookie["Branch_ID"]))
						Branch_ID = long.Parse(myCookie["Branch_ID"]);
				}
				CustomerAttachment data = new CustomerAttachment();
				data.Attachment_ID = long.Parse(Attachment_ID);
				data.Attachment_AttachmentType_Ref = long.Parse(Attachment_AttachmentType_Ref);
				data.Attachment_Customer_Ref = Customer_ID;

				// The file is optional. Without one, an insert leaves Attachment_FileName at its
				// default, and an update keeps the stored name (see below).
				if (fileUpload != null)
				{
					// The size limit is per branch. Branch_ID comes from the cookie and is 0 when
					// it is absent.
					Pub_Branch dataBranch = Pub_Branch.SelectPub_Branch(Branch_ID);
					// Branch_MaxUploadSize is in megabytes, and 1048576 = 1024 × 1024 bytes. For
					// example, a limit of 5 allows up to 5,242,880 bytes.
					if (fileUpload.ContentLength > dataBranch.Branch_MaxUploadSize * 1048576)
					{
						TempData["Error"] = "حجم فایل " + fileUpload.FileName + " از " + dataBranch.Branch_MaxUploadSize + " مگابایت بیشتر است";
						return Redirect("/Student/Attachment");
					}
					// Files whose names ClassAttachment.IsServerExecutable flags are refused
					// before anything is written.
					if (ClassAttachment.IsServerExecutable(fileUpload.FileName))
					{
						TempData["Error"] = "نوع فایل " + fileUpload.FileName + " مجاز نیست";
						return Redirect("/Student/Attachment");
					}
					// Month and day are padded to two digits, so month 3 and day 7 give a folder
					// ending in "/03/07".
					string folderPath =
						DateTime.Now.Year + "/"
						+ DateTime.Now.Month.ToString("00") + "/"
						+ DateTime.Now.Day.ToString("00");
					string folder = "/Files/" + folderPath;
					// The dated folder is created on the first upload of each day.
					if (!Directory.Exists(Server.MapPath(folder)))
						Directory.CreateDirectory(Server.MapPath(folder));
					// The name comes from the current time only, keeping the uploaded extension.
					// For example, 14:05:09.123 with "cv.pdf" gives "140509123.pdf".
					string fileName =
						DateTime.Now.Hour.ToString("00")
						+ DateTime.Now.Minute.ToString("00")
						+ DateTime.Now.Second.ToString("00")
						+ DateTime.Now.Millisecond.ToString("000")
						+ Path.GetExtension(fileUpload.FileName);
					fileUpload.SaveAs(Server.MapPath(folder + "/" + fileName));
					// Stored without the "/Files/" prefix. Readers add RootPath in front when
					// building a link.
					data.Attachment_FileName = folderPath + "/" + fileName;
				}

				if (Attachment_ID == "0")
					CustomerAttachment.InsertPub_Attachment(ref data);
				else
				{
					// Find returns null when the ID is not among the cookie customer's
					// attachments, and that case is rejected as unauthorized.
					CustomerAttachment oldData = CustomerAttachment.SelectAllCustomerAttachment(Customer_ID).Find(a => a.Attachment_ID == data.Attachment_ID);
					if (oldData == null)
						throw new UnauthorizedAccessException("دسترسی مجاز نیست");
					// An update without a new upload keeps the existing file name instead of
					// clearing it.
					if (fileUpload == null)
						data.Attachment_FileName = oldData.Attachment_FileName;
					CustomerAttachment.UpdatePub_Attachment(data);
				}
			}
			catch (Exception ex)
			{
				TempData["Error"] = ex.Message;
			}

			return Redirect("/Student/Attachment");
		}

		/// <summary>
		/// Lists the cookie customer's attachments and passes the file root to the view, using the
		/// same cookie override as Index.
		/// </summary>
		[Authorize(Roles = "Student")]
		public PartialViewResult Attachment()
		{
			List<CustomerAttachment> result = new List<CustomerAttachment>();
			ViewBag.RootPath = "/Files/";
			try
			{
				Int64 Customer_ID = 0;
				if (Request.Cookies["SolmedexPortal"] != null)
				{
					HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
					if (!string.IsNullOrEmpty(myCookie["Customer_ID"]))
						Customer_ID = Int64.Parse(myCookie["Customer_ID"]);
					if (!string.IsNullOrEmpty(myCookie["RootPath"]))
						ViewBag.RootPath = myCookie["RootPath"];
				}
				result = CustomerAttachment.SelectAllCustomerAttachment(Customer_ID);
			}
			catch (Exception ex)
			{
				TempData["Error"] = ex.Message;
			}
			return PartialView("~/Views/Student/Profile/Attachment.cshtml", result);
		}

		/// <summary>
		/// Saves the main profile. It normalizes text fields, validates and de-duplicates the
		/// national code, and syncs the membership user matched by that code. It then maps form
		/// strings onto the stored record, optionally replaces the picture, and updates both the
		/// database and the online-class accounts.
		/// </summary>
		[Authorize(Roles = "Student")]
		public RedirectResult Register(
			string Customer_ID = "0",
			string Customer_FName = "",
			string Customer_LName = "",
			string Customer_LFName = "",
			string Customer_LLName = "",
			string Customer_Father = "",
			string Customer_NCode = "",
			string Customer_Shsh = "",
			string Customer_SerialSh = "",
			string Customer_BirthDay = "",
			string Customer_BirthLocation = "",
			string Customer_ExportFrom = "",
			string Customer_Sex = "",
			string Customer_MarriageType = "",
			string Customer_MarriageDate = "",
			string Customer_Description = "",
			string Customer_Address = "",
			string Customer_PostalCode = "",
			string Customer_Email = "",
			string Customer_Diploma_Ref = "0",
			string Customer_Education_Ref = "0",
			string Customer_Education_Status = "0",
			string Customer_University = "",
			string Customer_DiplomaYear = "",
			string Customer_Average = "0",
			string Customer_Job_Ref = "0",
			string Customer_JobPlaceName = "",
			string Customer_JobPlaceType = "",
			string Customer_JobUnit = "",
			string Customer_JobDeanery = "",
			string Customer_JobHistory = "",
			string Customer_JobEmail = "",
			string Customer_JobAddress = "",
			string Customer_Country_Ref = "0",
			string Customer_Religion_Ref = "0",
			string Customer_Province_Ref = "0",
			string Customer_City_Ref = "0",
			string OldPicture = "",
			HttpPostedFileBase Customer_Picture = null)
		{
			try
			{
				// Each text field goes through PersianArabicNumberToEnglish and then
				// ArabicToPersian, then Trim. This happens before the national code is validated
				// and compared, so those checks see the normalized form.
				Customer_FName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_FName)).Trim();
				Customer_LName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_LName)).Trim();
				Customer_NCode = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_NCode)).Trim();
				Customer_Father = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_Father)).Trim();
				Customer_LFName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_LFName)).Trim();
				Customer_LLName = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_LLName)).Trim();
				Customer_Description = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_Description)).Trim();
				Customer_Address = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_Address)).Trim();
				Customer_PostalCode = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_PostalCode)).Trim();
				Customer_Email = GlobalFunctions.ArabicToPersian(GlobalFunctions.PersianArabicNumberToEnglish(Customer_Email)).Trim();

				// The record to update is chosen by the cookie customer ID, kept separate from the
				// posted Customer_ID string.
				Int64 Customer_ID_Cookie = 0;
				Int64 Branch_ID = 0;
				Int64 Company_ID = 0;
				if (Request.Cookies["SolmedexPortal"] != null)
				{
					HttpCookie myCookie = CookieSecurityProvider.Decrypt(Request.Cookies["SolmedexPortal"]);
					if (!string.IsNullOrEmpty(myCookie["Customer_ID"]))
						Customer_ID_Cookie = Int64.Parse(myCookie["Customer_ID"]);
					if (!string.IsNullOrEmpty(myCookie["Branch_ID"]))
						Branch_ID = Int64.Parse(myCookie["Branch_ID"]);
					if (!string.IsNullOrEmpty(myCookie["Company_ID"]))
						Company_ID = Int64.Parse(myCookie["Company_ID"]);
				}
				// The branch is loaded once because both the picture size limit and
				// OnlineClassFunctions need it.
				Pub_Branch dataBranch = Pub_Branch.SelectPub_Branch(Branch_ID);

				// The national code is checked with CheckMelliCode only when the chosen country
				// has Country_IsMain set. Codes for other countries skip that check.
				if (Pub_Country.SelectPub_Country(long.Parse(Customer_Country_Ref)).Country_IsMain)
				{
					if (!GlobalFunctions.CheckMelliCode(Customer_NCode))
					{
						TempData["Error"] = "کد ملی نامعتبر است.";
						return Redirect("/Student/Profile");
					}
				}

				// Rejects a national code already held by another customer of the same company.
				// The cookie customer ID is passed so the customer's own current code does not
				// count as a clash.
				if (Pub_Customer.ExistsCustomerNCode(Company_ID, Customer_NCode, Customer_ID_Cookie))
				{
					TempData["Error"] = "کد ملی قبلاً استفاده شده است.";
					return Redirect("/Student/Profile");
				}

				// The membership user is looked up by the new national code as user name. Its
				// email is written back only when it differs, which avoids needless UpdateUser
				// calls.
				var membershipUser = Membership.GetUser(Customer_NCode);
				if (membershipUser.Email != Customer_Email)
				{
					membershipUser.Email = Customer_Email;
					Membership.UpdateUser(membershipUser);
				}
				Pub_Customer data = Pub_Customer.SelectPub_Customer(string.Empty, Company_ID, Customer_ID_Cookie, null);
				// When the stored national code differs from the new one, a separate membership
				// user exists under the old code. Its messages are moved to the new user, and it
				// is deleted only if CanDeleteAspnetUser allows it.
				if (data.Customer_ID != 0 && data.Customer_NCode != Customer_NCode)
				{
					var oldMembershipUser = Membership.GetUser(data.Customer_NCode);
					if (oldMembershipUser != null)
					{
						QuameTia.Pub_Message.UpdateMessageUserId(Guid.Parse(oldMembershipUser.ProviderUserKey.ToString()), Guid.Parse(membershipUser.ProviderUserKey.ToString()));
						if (QuameTia.Pub_Customer.CanDeleteAspnetUser(Guid.Parse(oldMembershipUser.ProviderUserKey.ToString())))
							Membership.DeleteUser(oldMembershipUser.UserName, true);
					}
				}
				// The customer record is linked to the membership user found under the new code.
				data.Customer_UserID = Guid.Parse(membershipUser.ProviderUserKey.ToString());
				data.Customer_Company_Ref = Company_ID;
				data.Customer_FName = Customer_FName;
				data.Customer_LName = Customer_LName;
				data.Customer_LFName = Customer_LFName;
				data.Customer_LLName = Customer_LLName;
				data.Customer_Father = Customer_Father;
				data.Customer_NCode = Customer_NCode;
				data.Customer_Shsh = Customer_Shsh;
				data.Customer_SerialSh = Customer_SerialSh;
				// An empty date is stored as null. Any other value is converted by
				// GlobalFunctions.ConvertPersianDate.
				if (Customer_BirthDay == "")
					data.Customer_BirthDay = null;
				else
					data.Customer_BirthDay = GlobalFunctions.ConvertPersianDate(Customer_BirthDay);
				data.Customer_BirthLocation = Customer_BirthLocation;
				data.Customer_ExportFrom = Customer_ExportFrom;
				// Sex and marriage type have no empty-value branch, so an empty or non-numeric
				// value makes byte.Parse throw. The catch then reports the error and nothing is
				// saved.
				data.Customer_Sex = byte.Parse(Customer_Sex);
				data.Customer_MarriageType = byte.Parse(Customer_MarriageType);
				if (Customer_MarriageDate == "")
					data.Customer_MarriageDate = null;
				else
					data.Customer_MarriageDate = GlobalFunctions.ConvertPersianDate(Customer_MarriageDate);
				data.Customer_Description = Customer_Description;
				data.Customer_Address = Customer_Address;
				data.Customer_PostalCode = Customer_PostalCode;
				data.Customer_Email = Customer_Email;
				// For each lookup reference, "0" means no choice and becomes null, and any other
				// value is parsed. For example, "0" gives null and "12" gives 12.
				if (Customer_Diploma_Ref == "0")
					data.Customer_Diploma_Ref = null;
				else
					data.Customer_Diploma_Ref = long.Parse(Customer_Diploma_Ref);
				if (Customer_Education_Ref == "0")
					data.Customer_Education_Ref = null;
				else
					data.Customer_Education_Ref = long.Parse(Customer_Education_Ref);
				if (Customer_Education_Status == "0")
					data.Customer_Education_Status = null;
				else
					data.Customer_Education_Status = byte.Parse(Customer_Education_Status);
				data.Customer_University = Customer_University;
				data.Customer_DiplomaYear = Customer_DiplomaYear;
				data.Customer_Average = Customer_Average;
				if (Customer_Job_Ref == "0")
					data.Customer_Job_Ref = null;
				else
					data.Customer_Job_Ref = long.Parse(Customer_Job_Ref);
				data.Customer_JobPlaceName = Customer_JobPlaceName;
				data.Customer_JobPlaceType = Customer_JobPlaceType;
				data.Customer_JobUnit = Customer_JobUnit;
				data.Customer_JobDeanery = Customer_JobDeanery;
				data.Customer_JobHistory = Customer_JobHistory;
				data.Customer_JobEmail = Customer_JobEmail;
				data.Customer_JobAddress = Customer_JobAddress;
				if (Customer_Country_Ref == "0")
					data.Customer_Country_Ref = null;
				else
					data.Customer_Country_Ref = long.Parse(Customer_Country_Ref);
				if (Customer_Religion_Ref == "0")
					data.Customer_Religion_Ref = null;
				else
					data.Customer_Religion_Ref = long.Parse(Customer_Religion_Ref);
				if (Customer_Province_Ref == "0")
					data.Customer_Province_Ref = null;
				else
					data.Customer_Province_Ref = long.Parse(Customer_Province_Ref);
				if (Customer_City_Ref == "0")
					data.Customer_City_Ref = null;
				else
					data.Customer_City_Ref = long.Parse(Customer_City_Ref);
				// A student profile is always saved with Customer_IsCompany set to false,
				// CompanyType.Noe_1 and an empty barcode, whatever the record held before.
				data.Customer_IsCompany = false;
				data.Customer_CompanyType = (byte)CompanyType.Noe_1;
				data.Customer_Barcode = "";
				// The previous picture path is taken from the stored record. It stays on the
				// record unless a new upload replaces it.
				OldPicture = data.Customer_Picture ?? "";
				data.Customer_Picture = OldPicture;
				if (Customer_Picture != null)
				{
					// The same megabyte limit as AttachmentRegister applies. For example, a branch
					// limit of 2 rejects anything over 2,097,152 bytes.
					if (Customer_Picture.ContentLength > dataBranch.Branch_MaxUploadSize * 1048576)
					{
						TempData["Error"] = "حجم فایل " + Customer_Picture.FileName + " از " + dataBranch.Branch_MaxUploadSize + " مگابایت بیشتر است";
						return Redirect("/Student/Profile");
					}
					// The extension is lowercased before the lookup, so "Photo.JPG" matches
					// ".jpg". Any extension not in the list is rejected.
					if (Array.IndexOf(new[] { ".jpg", ".jpeg", ".png", ".gif", ".bmp", ".webp" }, Path.GetExtension(Customer_Picture.FileName).ToLower()) < 0)
					{
						TempData["Error"] = "نوع فایل " + Customer_Picture.FileName + " مجاز نیست";
						return Redirect("/Student/Profile");
					}
					string folderPath =
						DateTime.Now.Year + "/"
						+ DateTime.Now.Month.ToString("00") + "/"
						+ DateTime.Now.Day.ToString("00");
					string folder = "/Files/" + folderPath;
					if (!Directory.Exists(Server.MapPath(folder)))
						Directory.CreateDirectory(Server.MapPath(folder));
					// Same dated folder and time-based name as attachments, with a "Student"
					// prefix.
					string fileName =
						"Student"
						+ DateTime.Now.Hour.ToString("00")
						+ DateTime.Now.Minute.ToString("00")
						+ DateTime.Now.Second.ToString("00")
						+ DateTime.Now.Millisecond.ToString("000")
						+ Path.GetExtension(Customer_Picture.FileName);
					Customer_Picture.SaveAs(Server.MapPath(folder + "/" + fileName));
					data.Customer_Picture = folderPath + "/" + fileName;
					// The root gets exactly one trailing separator so the prefix test matches only
					// paths inside the Files folder. A sibling such as a folder named FilesOld
					// does not match. With an empty OldPicture the path is the root folder itself,
					// File.Exists is false, and nothing is deleted.
					string filesRoot = Path.GetFullPath(Server.MapPath("/Files/")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
					string oldPicturePath = Path.GetFullPath(Server.MapPath("/Files/" + OldPicture));
					// The old picture is deleted only after the new one is saved, and only when
					// its full path lies under the Files root.
					if (oldPicturePath.StartsWith(filesRoot, StringComparison.OrdinalIgnoreCase) && System.IO.File.Exists(oldPicturePath))
						System.IO.File.Delete(oldPicturePath);
				}

				// The database is updated before the online-class sync, so a sync failure does not
				// undo the saved profile.
				Pub_Customer.UpdatePub_Customer(data);
				string skyroomError = "";
				string connectError = "";
				// UpdateCustomerData reports failures through the two ref strings rather than by
				// throwing. If both are set, the second assignment replaces the first in TempData.
				OnlineClassFunctions.UpdateCustomerData(dataBranch, data, ref skyroomError, ref connectError);
				if (!string.IsNullOrEmpty(skyroomError))
					TempData["Error"] = "خطا هنگام به روز رسانی کاربر اسکای روم: " + skyroomError;
				if (!string.IsNullOrEmpty(connectError))
					TempData["Error"] = "خطا هنگام به روز رسانی کاربر ادوبی کانکت: " + connectError;

				// The success message is set even when a sync error was stored above, so the page
				// can show both.
				TempData["Message"] = "اطلاعات ثبت شد.";
			}
			catch (Exception ex)
			{
				// Any exception before the update leaves the stored profile unchanged. Only its
				// message reaches the page.
				TempData["Error"] = ex.Message;
			}

			return Redirect("/Student/Profile");
		}
	}
}
