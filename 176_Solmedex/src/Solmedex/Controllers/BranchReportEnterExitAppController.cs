/*
 * Serves the branch attendance report in two forms: an HTML partial with the matching rows and
 * their total duration, and an .xlsx download of the same rows. Data and Excel follow the same
 * steps. They read company and branch IDs from the decrypted cookie, turn the optional customer
 * and Persian date filters into nullable values, then call an App_Attendance report query. Data
 * works on typed objects. Excel works on a DataTable, to which it adds text columns for the
 * Persian date and an hh:mm:ss duration before conversion. Both actions put errors into
 * TempData["Error"].
 */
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
    /// <summary>
    /// Attendance report for the signed-in branch. Company and branch come from the encrypted
    /// "Solmedex" cookie, not from the request, so a caller can only narrow the report by customer
    /// and date range.
    /// </summary>
    public class BranchReportEnterExitAppController : Controller
    {
        /// <summary>
        /// The model list and the ViewBag filter values are set before the try. When parsing or the
        /// query throws, the partial still renders with an empty list, a Duration of 0 and the
        /// filters as they were sent.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public PartialViewResult Data(int PageIndex = 1, string Attendance_Customer_Ref = "0", string Attendance_BeginDate = "", string Attendance_EndDate = "")
        {
            List<App_Attendance> ListofApp_Attendance = new List<App_Attendance>();
            ViewBag.Attendance_Customer_Ref = Attendance_Customer_Ref;
            ViewBag.Attendance_BeginDate = Attendance_BeginDate;
            ViewBag.Attendance_EndDate = Attendance_EndDate;
            ViewBag.Duration = 0;
            try
            {
                // Both IDs stay 0 when the cookie is absent or a key in it is empty; long.Parse
                // throws on any other non-numeric text, which ends in the catch.
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Record = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);


                    if (!string.IsNullOrEmpty(Record["CompanyID"]))
                    {
                        CompanyID = long.Parse(Record["CompanyID"]);
                    }

                    if (!string.IsNullOrEmpty(Record["BranchID"]))
                    {
                        BranchID = long.Parse(Record["BranchID"]);
                    }

                }

                long? Attendance_Customer_RefX = null;
                // "0" is the sentinel for no customer filter and maps to null; any other value
                // must parse as a long or the catch is reached.
                if (Attendance_Customer_Ref != "0")
                {
                    Attendance_Customer_RefX = long.Parse(Attendance_Customer_Ref);
                }

                DateTime? Attendance_BeginDateX = null;
                // An empty string leaves the lower bound null; the begin date is converted with no
                // time part.
                if (Attendance_BeginDate != "")
                {
                    Attendance_BeginDateX = GlobalFunctions.ConvertPersianDate(Attendance_BeginDate);
                }

                DateTime? Attendance_EndDateX = null;
                if (Attendance_EndDate != "")
                {
                    // The end bound is built at 23:59:59.996 of the chosen day, so rows stamped
                    // later that same day still fall inside the range.
                    Attendance_EndDateX = GlobalFunctions.ConvertPersianDateTime(Attendance_EndDate, 23, 59, 59, 996);
                }

                ListofApp_Attendance = App_Attendance.SelectAllApp_AttendanceReport(CompanyID,
                    BranchID, Attendance_Customer_RefX,
                        Attendance_BeginDateX, Attendance_EndDateX);

                // Sums Attendance_Duration over every returned row; an empty result gives 0.
                ViewBag.Duration = ListofApp_Attendance.Sum(x => x.Attendance_Duration);

            }
            catch (Exception ex)
            {
                // Only the message is kept; the partial below is still returned, so the view can
                // show it next to whatever list was built.
                TempData["Error"] = ex.Message;
            }

            return PartialView("~/Views/BranchReport/EnterExitApp/Data.cshtml", ListofApp_Attendance);
        }

        [Authorize(Roles = "Branch")]
        public ActionResult Index()
        {
            return View("~/Views/BranchReport/EnterExitApp/Index.cshtml");
        }

        /// <summary>
        /// Same filters as Data, but the rows are written to a spreadsheet. Any exception is
        /// shown on the report page, and no file is sent.
        /// </summary>
        [Authorize(Roles = "Branch")]
        public ActionResult Excel(
            string Attendance_Customer_Ref = "0", string Attendance_BeginDate = "", string Attendance_EndDate = ""
            )
        {
            // The stream created here is replaced by the one DataTableToExcel.Convert returns on
            // success; on failure the action redirects before it is used.
            MemoryStream memoryStream = new MemoryStream();

            try
            {
                long BranchID = 0, CompanyID = 0;
                if (Request.Cookies["Solmedex"] != null)
                {
                    HttpCookie Record = CookieSecurityProvider.Decrypt(Request.Cookies["Solmedex"]);
                    if (!string.IsNullOrEmpty(Record["CompanyID"]))
                    {
                        CompanyID = long.Parse(Record["CompanyID"]);
                    }

                    if (!string.IsNullOrEmpty(Record["BranchID"]))
                    {
                        BranchID = long.Parse(Record["BranchID"]);
                    }
                }

                long? Attendance_Customer_RefX = null;
                if (Attendance_Customer_Ref != "0")
                {
                    Attendance_Customer_RefX = long.Parse(Attendance_Customer_Ref);
                }

                DateTime? Attendance_BeginDateX = null;
                if (Attendance_BeginDate != "")
                {
                    Attendance_BeginDateX = GlobalFunctions.ConvertPersianDate(Attendance_BeginDate);
                }

                DateTime? Attendance_EndDateX = null;
                if (Attendance_EndDate != "")
                {
                    Attendance_EndDateX = GlobalFunctions.ConvertPersianDateTime(Attendance_EndDate, 23, 59, 59, 996);
                }

                DataTable DT = App_Attendance.SelectAllApp_AttendanceReportDT(CompanyID,
                    BranchID, Attendance_Customer_RefX,
                        Attendance_BeginDateX, Attendance_EndDateX);

                // The table is named and gets two extra string columns, Date and Duration, which
                // hold display text beside the raw Attendance_Date and Attendance_Duration values.
                DT.TableName = "Attendance";
                DT.Columns.Add("Date", Type.GetType("System.String"));
                DT.Columns.Add("Duration", Type.GetType("System.String"));

                foreach (DataRow item in DT.Rows)
                {

                    if (item["Attendance_Date"] != DBNull.Value)
                    {
                        // The date is turned into a Persian calendar string; rows with a null date
                        // keep a null Date cell.
                        item["Date"] = GlobalFunctions.PersianDate(Convert.ToDateTime(item["Attendance_Date"]));
                    }
                    // This tests Attendance_Duration, so a null duration leaves the Duration text
                    // empty.
                    if (item["Attendance_Duration"] != DBNull.Value)
                    {
                        // Seconds are split into hh:mm:ss. For 3725, 3725/3600 = 1, 3725%3600/60 =
                        // 2 and 3725%60 = 5, giving "01:02:05". The "00" format pads but does not
                        // cap, so 360000 seconds gives "100:00:00".
                        item["Duration"] = (Convert.ToInt32(item["Attendance_Duration"]) / 3600).ToString("00") + ":" +
                            (Convert.ToInt32(item["Attendance_Duration"]) % 3600 / 60).ToString("00") + ":" +
                            (Convert.ToInt32(item["Attendance_Duration"]) % 60).ToString("00");
                    }
                }

                // Pairs each column name to export with the header text written for it. Date and
                // Duration are the formatted columns added above, while Attendance_DurationText
                // comes straight from the query.
                NameValueCollection Columns = new NameValueCollection();
                Columns.Add("Date", "تاریخ");

                Columns.Add("Customer_FName", "نام");
                Columns.Add("Customer_LName", "نام خانوادگی");
                Columns.Add("Customer_NCode", "کد ملی");

                Columns.Add("Duration", "مدت حضور");
                Columns.Add("Attendance_DurationText", "ساعات");

                memoryStream = DataTableToExcel.Convert(DT, Columns);
            }
            catch (Exception ex)
            {
                TempData["Error"] = ex.Message;
                // Redirects to Index with the same query string, so the page reopens with the
                // filters that were used; TempData keeps the message through that redirect.
                return Redirect(Url.Action("Index") + Request.Url.Query);
            }

            // The converter's stream is sent as AppAttendance.xlsx under the application/ms-excel
            // content type.
            return File(memoryStream, "application/ms-excel", "AppAttendance.xlsx");
        }

    }
}
