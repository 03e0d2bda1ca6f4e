/*
 * Builds the company attendance report from app check-ins, both as an on-screen partial (Data) and
 * as an Excel download (Excel), while Index only returns the host page. Both actions read the
 * company from the CompanyID in the encrypted Solmedex cookie and turn the same four query strings
 * into optional filters, so the two parsing blocks must change together. Data also totals the
 * durations. Excel rewrites dates and durations as text columns before handing the table to
 * DataTableToExcel. On error, Data still renders with an empty list, while Excel redirects back to
 * Index.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.Security;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using QuameTia;
using System.IO;
using Newtonsoft.Json;
using Stimulsoft.Report;
using System.Collections.Specialized;
using System.Web.Mvc;

namespace Solmedex.Controllers
{
    public class CompanyReportEnterExitAppController : Controller
    {
        [Authorize(Roles = "Company")]
        public PartialViewResult Data(string Attendance_Branch_Ref = "0", string Attendance_Customer_Ref = "0", string Attendance_BeginDate = "", string Attendance_EndDate = "")
        {
            List<App_Attendance> App_Attendance_List = new List<App_Attendance>();
            // The raw filter strings are echoed to the view so the form can show what was
            // searched, even when parsing later fails.
            ViewBag.Attendance_Branch_Ref = Attendance_Branch_Ref;
            ViewBag.Attendance_Customer_Ref = Attendance_Customer_Ref;
            ViewBag.Attendance_BeginDate = Attendance_BeginDate;
            ViewBag.Attendance_EndDate = Attendance_EndDate;
            ViewBag.Duration = 0;
            try
            {
                long Attendance_Company_Ref = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        Attendance_Company_Ref = long.Parse(cookie["CompanyID"]);
                    }
                }

                long? _Attendance_Branch_Ref = null;
                // "0" means no branch filter and becomes null; any other value must parse as a
                // number or the catch reports it. The customer filter below follows the same rule.
                if (Attendance_Branch_Ref != "0")
                {
                    _Attendance_Branch_Ref = long.Parse(Attendance_Branch_Ref);
                }

                long? _Attendance_Customer_Ref = null;
                if (Attendance_Customer_Ref != "0")
                {
                    _Attendance_Customer_Ref = long.Parse(Attendance_Customer_Ref);
                }

                DateTime? _Attendance_BeginDate = null;
                // An empty date leaves that side of the range open; otherwise the text is
                // converted by ConvertPersianDate.
                if (Attendance_BeginDate != "")
                {
                    _Attendance_BeginDate = GlobalFunctions.ConvertPersianDate(Attendance_BeginDate);
                }

                DateTime? _Attendance_EndDate = null;
                if (Attendance_EndDate != "")
                {
                    // The end date is taken at 23:59:59 plus 996 milliseconds, so attendance
                    // anywhere on the end day falls inside the range.
                    _Attendance_EndDate = GlobalFunctions.ConvertPersianDateTime(Attendance_EndDate, 23, 59, 59, 996);
                }

                App_Attendance_List = App_Attendance.SelectAllApp_AttendanceReport(Attendance_Company_Ref, _Attendance_Branch_Ref, _Attendance_Customer_Ref, _Attendance_BeginDate, _Attendance_EndDate);

                // Sums Attendance_Duration over the returned rows, in the same unit the Excel
                // export formats as seconds. It stays 0 when the query throws.
                ViewBag.Duration = App_Attendance_List.Sum(x => x.Attendance_Duration);

            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
            }
            return PartialView("~/Views/CompanyReport/EnterExitApp/Data.cshtml", App_Attendance_List);
        }

        [Authorize(Roles = "Company")]
        public ActionResult Index()
        {
            return View("~/Views/CompanyReport/EnterExitApp/Index.cshtml");
        }

        [Authorize(Roles = "Company")]
        public ActionResult Excel(string Attendance_Branch_Ref = "0", string Attendance_Customer_Ref = "0", string Attendance_BeginDate = "", string Attendance_EndDate = "")
        {
            // Created before the try so the success path always has a stream to return.
            MemoryStream stream = new MemoryStream();
            try
            {
                long Attendance_Company_Ref = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    var cookie = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(cookie["CompanyID"]))
                    {
                        Attendance_Company_Ref = long.Parse(cookie["CompanyID"]);
                    }
                }

                long? _Attendance_Branch_Ref = null;
                if (Attendance_Branch_Ref != "0")
                {
                    _Attendance_Branch_Ref = long.Parse(Attendance_Branch_Ref);
                }

                long? _Attendance_Customer_Ref = null;
                if (Attendance_Customer_Ref != "0")
                {
                    _Attendance_Customer_Ref = long.Parse(Attendance_Customer_Ref);
                }

                DateTime? _Attendance_BeginDate = null;
                if (Attendance_BeginDate != "")
                {
                    _Attendance_BeginDate = GlobalFunctions.ConvertPersianDate(Attendance_BeginDate);
                }

                DateTime? _Attendance_EndDate = null;
                if (Attendance_EndDate != "")
                {
                    _Attendance_EndDate = GlobalFunctions.ConvertPersianDateTime(Attendance_EndDate, 23, 59, 59, 996);
                }

                DataTable dt = App_Attendance.SelectAllApp_AttendanceReportDT(Attendance_Company_Ref, _Attendance_Branch_Ref, _Attendance_Customer_Ref, _Attendance_BeginDate, _Attendance_EndDate);
                // Names the table before it is extended and converted.
                dt.TableName = "Attendance";

                // Two text columns are added and filled per row; the original date and duration
                // columns stay beside them.
                dt.Columns.Add("Date", System.Type.GetType("System.String"));
                dt.Columns.Add("Duration", System.Type.GetType("System.String"));
                foreach (DataRow dr in dt.Rows)
                {
                    // Null dates and durations leave the new text cells empty instead of being
                    // converted.
                    if (dr["Attendance_Date"] != DBNull.Value)
                    {
                        dr["Date"] = GlobalFunctions.PersianDate(Convert.ToDateTime(dr["Attendance_Date"]));
                    }
                    if (dr["Attendance_Duration"] != DBNull.Value)
                    {
                        // Seconds become hh:mm:ss. For example, 3725 gives 3725/3600 = 1,
                        // 3725%3600/60 = 2 and 3725%60 = 5, so "01:02:05". Hours are only padded
                        // to at least two digits, so 100 hours or more print longer.
                        dr["Duration"] = (Convert.ToInt32(dr["Attendance_Duration"]) / 3600).ToString("00") + ":" + (Convert.ToInt32(dr["Attendance_Duration"]) % 3600 / 60).ToString("00") + ":" + (Convert.ToInt32(dr["Attendance_Duration"]) % 60).ToString("00");
                    }
                }

                // Pairs table column names with the header texts given to
                // DataTableToExcel.Convert. The added Date and Duration columns are listed here,
                // not Attendance_Date or Attendance_Duration.
                NameValueCollection nvc = new NameValueCollection();
                nvc.Add("Branch_Name", "شعبه");
                nvc.Add("Date", "تاریخ");
                nvc.Add("Customer_FName", "نام");
                nvc.Add("Customer_LName", "نام خانوادگی");
                nvc.Add("Customer_NCode", "کد ملی");
                nvc.Add("Duration", "مدت حضور");
                nvc.Add("Attendance_DurationText", "ساعات");

                stream = DataTableToExcel.Convert(dt, nvc);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // Redirecting with the original query string returns the user to Index with the
                // same filters, and TempData carries the error across the redirect.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }
            // On success the stream from DataTableToExcel.Convert is sent as the download
            // AppAttendance.xlsx.
            return File(stream, "application/ms-excel", "AppAttendance.xlsx");
        }
    }
}
