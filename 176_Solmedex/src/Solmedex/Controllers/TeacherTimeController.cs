/*
 * Lets a teacher manage their own timetables. Each timetable is a header (Edu_TeacherTime) with
 * begin and end dates, and each header has detail rows giving a day, a begin time and an end time.
 * The current customer ID comes from the decrypted SolmedexPortal cookie, either through
 * CurrentCustomerID or through the same steps inline, and is 0 when the cookie or key is missing.
 * Ownership of a header is checked by comparing its teacher reference with that ID. Ownership of a
 * detail is checked by OwnsDetail, which walks all of the teacher's headers and their details.
 * Each write action stores its outcome in TempData and redirects back to a listing.
 */
#region USINGS

using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using System.Web.Configuration;
using QuameTia;
using Stimulsoft.Report;
using Stimulsoft.Report.Mvc;
using System.ServiceModel;
using System.Web.Security;
using BotDetect.Web.Mvc;
using System.Web.WebPages;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Net;
using ClosedXML.Excel;

#endregion

namespace Solmedex.Controllers
{
	public class TeacherTimeController : Controller
	{
		#region Methods ::

		[AuthorizeAttribute(Roles = "Teacher")]
		public ActionResult Index()
		{
			// The empty list is the model whenever the lookup throws.
			List<Edu_TeacherTime> Model = new List<Edu_TeacherTime>();
			try
			{
				Int64 Customer_ID = 0;
				if (this.Request.Cookies["SolmedexPortal"] != null)
				{
					HttpCookie Cookie = CookieSecurityProvider.Decrypt(this.Request.Cookies["SolmedexPortal"]);
					if (!String.IsNullOrEmpty(Cookie["Customer_ID"]))
					{
						Customer_ID = Int64.Parse(Cookie["Customer_ID"]);
					}
				}
				Model = Edu_TeacherTime.SelectAllEdu_TeacherTime(Customer_ID);
			}
			catch (Exception Exp)
			{
				this.TempData["Error"] = Exp.Message;
			}
			return PartialView("~/Views/Teacher/Time/Index.cshtml", Model);
		}
		[AuthorizeAttribute(Roles = "Teacher")]
		public RedirectResult Register(String TeacherTime_ID = "0", String TeacherTime_BeginDate = "", String TeacherTime_EndDate = "")
		{
			try
			{
				Int64 Customer_ID = 0;
				if (this.Request.Cookies["SolmedexPortal"] != null)
				{
					HttpCookie Cookie = CookieSecurityProvider.Decrypt(this.Request.Cookies["SolmedexPortal"]);
					if (!String.IsNullOrEmpty(Cookie["Customer_ID"]))
					{
						Customer_ID = Int64.Parse(Cookie["Customer_ID"]);
					}
				}

				Edu_TeacherTime TeacherTime = new Edu_TeacherTime();
				TeacherTime.TeacherTime_ID = Int64.Parse(TeacherTime_ID);
				TeacherTime.TeacherTime_BeginDate = QuameTia.GlobalFunctions.ConvertPersianDate(TeacherTime_BeginDate);
				TeacherTime.TeacherTime_EndDate = QuameTia.GlobalFunctions.ConvertPersianDate(TeacherTime_EndDate);
				// The teacher reference always comes from the cookie, never from the form.
				TeacherTime.TeacherTime_Teacher_Ref = Customer_ID;
				if (TeacherTime_ID == "0")
				{
					Edu_TeacherTime.InsertEdu_TeacherTime(ref TeacherTime);
				}
				else
				{
					// Ownership is read from the stored record before the update overwrites it, so
					// a teacher cannot update a header that belongs to someone else.
					if (Edu_TeacherTime.SelectEdu_TeacherTime(TeacherTime.TeacherTime_ID).TeacherTime_Teacher_Ref != Customer_ID)
					{
						throw new UnauthorizedAccessException("دسترسی مجاز نیست");
					}
					Edu_TeacherTime.UpdateEdu_TeacherTime(TeacherTime);
				}
                this.TempData["Message"] = "برنامه زمانی ثبت شد";
			}
			catch (Exception Exp)
			{
				this.TempData["Error"] = Exp.Message;
			}

			return Redirect("/Teacher/Time");
		}
		[AuthorizeAttribute(Roles = "Teacher")]
		public RedirectResult Delete(Int64 ID = 0)
		{
			try
			{
				// The header is loaded by ID and its stored teacher reference is compared with the
				// cookie's customer ID. A mismatch throws, and the catch block turns it into an
				// error message.
				if (Edu_TeacherTime.SelectEdu_TeacherTime(ID).TeacherTime_Teacher_Ref != CurrentCustomerID())
				{
					throw new UnauthorizedAccessException("دسترسی مجاز نیست");
				}
				Edu_TeacherTime.DeleteEdu_TeacherTime(ID);
				this.TempData["Message"] = "برنامه زمانی حذف شد";
			}
			catch (Exception Exp)
			{
				this.TempData["Error"] = Exp.Message;
			}
			return Redirect("/Teacher/Time");
		}
		[AuthorizeAttribute(Roles = "Teacher")]
		public ActionResult Details(Int64 ID = 0)
		{
			// This is set before the try block so the view has the header ID even when loading
			// fails.
			ViewBag.TeacherTimeID = ID;
			List<Edu_TeacherTimeDtl> Model = new List<Edu_TeacherTimeDtl>();
			ViewBag.Title = "برنامه زمانی";
			try
			{
				Int64 Customer_ID = 0;
				if (this.Request.Cookies["SolmedexPortal"] != null)
				{
					HttpCookie Cookie = CookieSecurityProvider.Decrypt(this.Request.Cookies["SolmedexPortal"]);
					if (!String.IsNullOrEmpty(Cookie["Customer_ID"]))
					{
						Customer_ID = Int64.Parse(Cookie["Customer_ID"]);
					}
				}
				Edu_TeacherTime TeacherTime = Edu_TeacherTime.SelectEdu_TeacherTime(ID);
				// A header owned by someone else redirects to the list without setting any error
				// message.
				if (TeacherTime.TeacherTime_Teacher_Ref != Customer_ID)
				{
					return Redirect("/Teacher/Time");
				}
				Model = Edu_TeacherTimeDtl.SelectAllEdu_TeacherTimeDtl(ID);
				// The title is built from the stored header dates, not from request input.
				ViewBag.Title = "برنامه زمانی از " + QuameTia.GlobalFunctions.PersianDate(TeacherTime.TeacherTime_BeginDate) + " تا " + QuameTia.GlobalFunctions.PersianDate(TeacherTime.TeacherTime_EndDate);
			}
			catch (Exception Exp)
			{
				this.TempData["Error"] = Exp.Message;
			}
			return PartialView("~/Views/Teacher/Time/Details.cshtml", Model);
		}
		[AuthorizeAttribute(Roles = "Teacher")]
		public RedirectResult DetailsDelete(Int64 ID = 0, String returnUrl = "")
		{
			try
			{
				if (!OwnsDetail(ID, CurrentCustomerID()))
				{
					throw new UnauthorizedAccessException("دسترسی مجاز نیست");
				}
				Edu_TeacherTimeDtl.DeleteEdu_TeacherTimeDtl(ID);
				this.TempData["Message"] = "برنامه زمانی حذف شد";
			}
			catch (Exception Exp)
			{
				this.TempData["Error"] = Exp.Message;
			}
			if (String.IsNullOrEmpty(returnUrl) || !Url.IsLocalUrl(returnUrl))
			{
				returnUrl = "/Teacher/Time";
			}
			return Redirect(returnUrl);
		}
		[AuthorizeAttribute(Roles = "Teacher")]
		public RedirectResult DetailsRegister(String TeacherTimeDtl_ID = "0", String TeacherTimeDtl_TeacherTime_Ref="0", String TeacherTimeDtl_Day = "", String TeacherTimeDtl_BeginTime = "", String TeacherTimeDtl_EndTime = "")
		{
			try
			{
				Edu_TeacherTimeDtl TeacherTimeDtl = new Edu_TeacherTimeDtl();
				TeacherTimeDtl.TeacherTimeDtl_ID = Int64.Parse(TeacherTimeDtl_ID);
				TeacherTimeDtl.TeacherTimeDtl_BeginTime = TeacherTimeDtl_BeginTime;
				TeacherTimeDtl.TeacherTimeDtl_EndTime = TeacherTimeDtl_EndTime;
				TeacherTimeDtl.TeacherTimeDtl_Day = byte.Parse(TeacherTimeDtl_Day);
				TeacherTimeDtl.TeacherTimeDtl_TeacherTime_Ref = Int64.Parse(TeacherTimeDtl_TeacherTime_Ref);
				Int64 Customer_ID = CurrentCustomerID();
				// The target header must belong to the teacher. This holds for inserts and updates
				// alike.
				if (Edu_TeacherTime.SelectEdu_TeacherTime(TeacherTimeDtl.TeacherTimeDtl_TeacherTime_Ref).TeacherTime_Teacher_Ref != Customer_ID)
				{
					throw new UnauthorizedAccessException("دسترسی مجاز نیست");
				}
				if (TeacherTimeDtl_ID == "0")
				{
					Edu_TeacherTimeDtl.InsertEdu_TeacherTimeDtl(ref TeacherTimeDtl);
				}
				else
				{
					// An update also needs the existing detail to be among the teacher's own
					// details. This blocks editing another teacher's detail by posting it under
					// one of your own headers.
					if (!OwnsDetail(TeacherTimeDtl.TeacherTimeDtl_ID, Customer_ID))
					{
						throw new UnauthorizedAccessException("دسترسی مجاز نیست");
					}
					Edu_TeacherTimeDtl.UpdateEdu_TeacherTimeDtl(TeacherTimeDtl);
				}
                this.TempData["Message"] = "برنامه زمانی ثبت شد";
			}
			catch (Exception Exp)
			{
				this.TempData["Error"] = Exp.Message;
			}

			// The redirect uses the posted header reference string as it stands, including after
			// an error.
			return Redirect("/Teacher/Time/Details/"+ TeacherTimeDtl_TeacherTime_Ref);
		}
		/// <summary>
		/// Uses the same cookie logic as the inline copies in the other actions and returns 0 when
		/// no customer ID can be read.
		/// </summary>
		private Int64 CurrentCustomerID()
		{
			if (this.Request.Cookies["SolmedexPortal"] != null)
			{
				HttpCookie Cookie = CookieSecurityProvider.Decrypt(this.Request.Cookies["SolmedexPortal"]);
				if (!String.IsNullOrEmpty(Cookie["Customer_ID"]))
				{
					return Int64.Parse(Cookie["Customer_ID"]);
				}
			}
			return 0;
		}
		/// <summary>
		/// Runs one query for the teacher's headers, then one query per header, and stops at the
		/// first matching detail ID. Example: with three headers and the detail under the second,
		/// it runs three queries in total.
		/// </summary>
		private Boolean OwnsDetail(Int64 Dtl_ID, Int64 Customer_ID)
		{
			foreach (Edu_TeacherTime Time in Edu_TeacherTime.SelectAllEdu_TeacherTime(Customer_ID))
			{
				foreach (Edu_TeacherTimeDtl Dtl in Edu_TeacherTimeDtl.SelectAllEdu_TeacherTimeDtl(Time.TeacherTime_ID))
				{
					if (Dtl.TeacherTimeDtl_ID == Dtl_ID)
					{
						return true;
					}
				}
			}
			return false;
		}

		#endregion
	}
}
