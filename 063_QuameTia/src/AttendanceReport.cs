/*
 * Runs attendance report queries against SQL Server stored procedures, using the connection string
 * named DefaultConnection. Every call opens its own connection, so the methods share no state and
 * can be called in any order. Each method always sends the company reference and adds one more
 * parameter for each nullable filter that has a value. The count method returns a single integer.
 * The two paged methods both call SelectAllAttendanceReport with the same filters plus PageNo and
 * RowCount, and return either typed AttendanceReport objects or an untyped DataTable.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;
using System.Web;

namespace QuameTia
{
    /// <summary>
    /// One flat report row that combines attendance, class session, registration, class, course,
    /// term, branch and student columns. SelectAllAttendanceReport assigns every property below
    /// from the result column of exactly the same name.
    /// </summary>
    public class AttendanceReport
    {
        public long Attendance_ID { get; set; }
        public long Attendance_Registration_Ref { get; set; }
        public long Attendance_ClassSessions_Ref { get; set; }
        /// <summary>
        /// Held as a byte, so the reader accepts only column values from 0 to 255; Convert.ToByte
        /// throws on anything outside that range.
        /// </summary>
        public byte Attendance_Status { get; set; }
        public string Attendance_Deferment { get; set; }
        public string Attendance_Description { get; set; }
        public string Attendance_SmallDesc { get; set; }
        public long ClassSessions_ID { get; set; }
        public long ClassSessions_Class_Ref { get; set; }
        public long ClassSessions_Room_Ref { get; set; }
        public int ClassSessions_No { get; set; }
        /// <summary>
        /// Keeps DateTime.MinValue when the column is DBNull, because the mapping skips null
        /// columns instead of storing a marker.
        /// </summary>
        public DateTime ClassSessions_Date { get; set; }
        /// <summary>
        /// Begin and end times stay as the strings returned by the query and are not parsed, so
        /// their format is whatever the result set supplies.
        /// </summary>
        public string ClassSessions_BeginTime { get; set; }
        public string ClassSessions_EndTime { get; set; }
        public int ClassSessions_Day { get; set; }
        public int ClassSessions_Delay { get; set; }
        public int ClassSessions_Status { get; set; }
        public decimal ClassSessions_SessionSalary { get; set; }
        public string ClassSessions_Description { get; set; }
        public long Registration_Student_Ref { get; set; }
        public long Registration_Class_Ref { get; set; }
        public string Class_Title { get; set; }
        public string Class_Property { get; set; }
        public string Course_Name { get; set; }
        public string Course_LName { get; set; }
        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }
        /// <summary>
        /// Stays Guid.Empty when the column is null; otherwise it is filled by parsing the column's
        /// string form.
        /// </summary>
        public Guid Student_UserID { get; set; }
        public string Student_NCode { get; set; }
        public string Student_FName { get; set; }
        public string Student_LName { get; set; }
        public string Student_LFName { get; set; }
        public string Student_LLName { get; set; }
        public string Student_Picture { get; set; }
        public string Student_Father { get; set; }
        public string Student_Code { get; set; }
        public string Student_Phone { get; set; }
        public string Student_Mobile { get; set; }
        public string Student_FatherPhone { get; set; }

        #region Method

        /// <summary>
        /// Takes the same filter list as the paged methods, without PageNo and RowCount, and
        /// returns the first column of the first row that SelectAllAttendanceReportCount produces.
        /// </summary>
        public static int SelectAllAttendanceReportCount(long Branch_Company_Ref, long? Class_Branch_Ref = null, long? Class_Department_Ref = null, long? Class_Term_Ref = null, long? Course_CourseGroup_Ref = null, long? Class_Course_Ref = null, long? Class_ClassType_Ref = null, long? Registration_Class_Ref = null, long? Registration_Student_Ref = null, long? Class_Teacher_Ref = null, DateTime? ClassSessions_DateFrom = null, DateTime? ClassSessions_DateTo = null, byte? Attendance_Status = null, bool? Registration_Suspended = null)
        {
            // Stays 0 when the procedure returns no row at all.
            var result = 0;

            // ConfigurationManager returns null for a missing DefaultConnection entry, so this
            // line then throws before any query runs.
            var scon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            var scom = new SqlCommand("SelectAllAttendanceReportCount", scon);

            // With StoredProcedure set, the command text is taken as a procedure name, and the
            // parameters are bound by their @ names rather than by position.
            scom.CommandType = CommandType.StoredProcedure;
            // This is the only filter that is always sent; every later one is optional.
            scom.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            // A filter without a value is left out of the call instead of being sent as NULL. Its
            // meaning then comes from the procedure's declared default for that parameter.
            if (Class_Branch_Ref.HasValue)
                scom.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            if (Class_Department_Ref.HasValue)
                scom.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            if (Class_Term_Ref.HasValue)
                scom.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            if (Course_CourseGroup_Ref.HasValue)
                scom.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            if (Class_Course_Ref.HasValue)
                scom.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            if (Class_ClassType_Ref.HasValue)
                scom.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            if (Registration_Class_Ref.HasValue)
                scom.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            if (Registration_Student_Ref.HasValue)
                scom.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            if (Class_Teacher_Ref.HasValue)
                scom.Parameters.AddWithValue("@Class_Teacher_Ref", Class_Teacher_Ref);
            // The two date bounds are checked separately, so a caller can send only a start date,
            // only an end date, both, or neither.
            if (ClassSessions_DateFrom.HasValue)
                scom.Parameters.AddWithValue("@ClassSessions_DateFrom", ClassSessions_DateFrom);
            if (ClassSessions_DateTo.HasValue)
                scom.Parameters.AddWithValue("@ClassSessions_DateTo", ClassSessions_DateTo);
            if (Attendance_Status.HasValue)
                scom.Parameters.AddWithValue("@Attendance_Status", Attendance_Status);
            // Because the argument is a nullable bool, false is still sent as a filter; only null
            // leaves it out.
            if (Registration_Suspended.HasValue)
                scom.Parameters.AddWithValue("@Registration_Suspended", Registration_Suspended);

            scon.Open();
            var dr = scom.ExecuteReader();
            // Only one Read is done, so any further rows or columns in the result are ignored.
            if (dr.Read())
            {
                result = Convert.ToInt32(dr[0]);
            }
            // The reader is closed before the connection. The connection is closed explicitly
            // because nothing else here releases it.
            dr.Close();
            scon.Close();
            return result;
        }

        /// <summary>
        /// Applies the same optional filters as the count method. It adds PageNo and RowCount and
        /// maps each returned row into a new AttendanceReport.
        /// </summary>
        public static List<AttendanceReport> SelectAllAttendanceReport(int PageNo, int RowCount, long Branch_Company_Ref, long? Class_Branch_Ref = null, long? Class_Department_Ref = null, long? Class_Term_Ref = null, long? Course_CourseGroup_Ref = null, long? Class_Course_Ref = null, long? Class_ClassType_Ref = null, long? Registration_Class_Ref = null, long? Registration_Student_Ref = null, long? Class_Teacher_Ref = null, DateTime? ClassSessions_DateFrom = null, DateTime? ClassSessions_DateTo = null, byte? Attendance_Status = null, bool? Registration_Suspended = null)
        {
            var result = new List<AttendanceReport>();

            var scon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            var scom = new SqlCommand("SelectAllAttendanceReport", scon);

            scom.CommandType = CommandType.StoredProcedure;
            scom.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Class_Branch_Ref.HasValue)
                scom.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            if (Class_Department_Ref.HasValue)
                scom.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            if (Class_Term_Ref.HasValue)
                scom.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            if (Course_CourseGroup_Ref.HasValue)
                scom.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            if (Class_Course_Ref.HasValue)
                scom.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            if (Class_ClassType_Ref.HasValue)
                scom.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            if (Registration_Class_Ref.HasValue)
                scom.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            if (Registration_Student_Ref.HasValue)
                scom.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            if (Class_Teacher_Ref.HasValue)
                scom.Parameters.AddWithValue("@Class_Teacher_Ref", Class_Teacher_Ref);
            if (ClassSessions_DateFrom.HasValue)
                scom.Parameters.AddWithValue("@ClassSessions_DateFrom", ClassSessions_DateFrom);
            if (ClassSessions_DateTo.HasValue)
                scom.Parameters.AddWithValue("@ClassSessions_DateTo", ClassSessions_DateTo);
            if (Attendance_Status.HasValue)
                scom.Parameters.AddWithValue("@Attendance_Status", Attendance_Status);
            if (Registration_Suspended.HasValue)
                scom.Parameters.AddWithValue("@Registration_Suspended", Registration_Suspended);
            // Both paging values are always sent and passed through unchecked, so zero or negative
            // numbers reach the procedure as given.
            scom.Parameters.AddWithValue("@PageNo", PageNo);
            scom.Parameters.AddWithValue("@RowCount", RowCount);

            scon.Open();
            // The reader is read forward one row at a time while the connection stays open, so the
            // connection cannot be closed until the loop ends.
            var dr = scom.ExecuteReader();
            // Each row becomes exactly one object, in the order the procedure returns them. An
            // empty result gives an empty list, not null.
            while (dr.Read())
            {
                // A new instance is created for every row. A column that is DBNull is skipped, so
                // its property keeps the type default, such as 0, null, Guid.Empty or
                // DateTime.MinValue.
                var rt = new AttendanceReport();
                // The value goes through ToString and Guid.Parse, so it must convert to a valid
                // GUID string, or parsing throws FormatException. Accessing any column name that
                // is missing from the result set throws as well.
                if (dr["Student_UserID"] != DBNull.Value) rt.Student_UserID = Guid.Parse(dr["Student_UserID"].ToString());
                if (dr["Attendance_Status"] != DBNull.Value) rt.Attendance_Status = Convert.ToByte(dr["Attendance_Status"]);
                // Convert.ToInt32 widens smaller integer columns, but it throws OverflowException
                // for a value outside the Int32 range.
                if (dr["ClassSessions_No"] != DBNull.Value) rt.ClassSessions_No = Convert.ToInt32(dr["ClassSessions_No"]);
                if (dr["ClassSessions_Day"] != DBNull.Value) rt.ClassSessions_Day = Convert.ToInt32(dr["ClassSessions_Day"]);
                if (dr["ClassSessions_Delay"] != DBNull.Value) rt.ClassSessions_Delay = Convert.ToInt32(dr["ClassSessions_Delay"]);
                if (dr["ClassSessions_Status"] != DBNull.Value) rt.ClassSessions_Status = Convert.ToInt32(dr["ClassSessions_Status"]);
                // Read as decimal, so the salary keeps its exact value with no floating-point
                // rounding.
                if (dr["ClassSessions_SessionSalary"] != DBNull.Value) rt.ClassSessions_SessionSalary = Convert.ToDecimal(dr["ClassSessions_SessionSalary"]);
                if (dr["ClassSessions_Date"] != DBNull.Value) rt.ClassSessions_Date = Convert.ToDateTime(dr["ClassSessions_Date"]);
                // Identifiers and references use Convert.ToInt64, which accepts any integer column
                // type up to bigint.
                if (dr["Attendance_ID"] != DBNull.Value) rt.Attendance_ID = Convert.ToInt64(dr["Attendance_ID"]);
                if (dr["Attendance_Registration_Ref"] != DBNull.Value) rt.Attendance_Registration_Ref = Convert.ToInt64(dr["Attendance_Registration_Ref"]);
                if (dr["Attendance_ClassSessions_Ref"] != DBNull.Value) rt.Attendance_ClassSessions_Ref = Convert.ToInt64(dr["Attendance_ClassSessions_Ref"]);
                if (dr["ClassSessions_ID"] != DBNull.Value) rt.ClassSessions_ID = Convert.ToInt64(dr["ClassSessions_ID"]);
                if (dr["ClassSessions_Class_Ref"] != DBNull.Value) rt.ClassSessions_Class_Ref = Convert.ToInt64(dr["ClassSessions_Class_Ref"]);
                if (dr["ClassSessions_Room_Ref"] != DBNull.Value) rt.ClassSessions_Room_Ref = Convert.ToInt64(dr["ClassSessions_Room_Ref"]);
                if (dr["Registration_Student_Ref"] != DBNull.Value) rt.Registration_Student_Ref = Convert.ToInt64(dr["Registration_Student_Ref"]);
                if (dr["Registration_Class_Ref"] != DBNull.Value) rt.Registration_Class_Ref = Convert.ToInt64(dr["Registration_Class_Ref"]);
                // Text columns that are DBNull stay null rather than becoming empty strings, so
                // callers must check for null before using them.
                if (dr["Attendance_Deferment"] != DBNull.Value) rt.Attendance_Deferment = Convert.ToString(dr["Attendance_Deferment"]);
                if (dr["Attendance_Description"] != DBNull.Value) rt.Attendance_Description = Convert.ToString(dr["Attendance_Description"]);
                if (dr["Attendance_SmallDesc"] != DBNull.Value) rt.Attendance_SmallDesc = Convert.ToString(dr["Attendance_SmallDesc"]);
                if (dr["ClassSessions_BeginTime"] != DBNull.Value) rt.ClassSessions_BeginTime = Convert.ToString(dr["ClassSessions_BeginTime"]);
                if (dr["ClassSessions_EndTime"] != DBNull.Value) rt.ClassSessions_EndTime = Convert.ToString(dr["ClassSessions_EndTime"]);
                if (dr["ClassSessions_Description"] != DBNull.Value) rt.ClassSessions_Description = Convert.ToString(dr["ClassSessions_Description"]);
                if (dr["Student_FatherPhone"] != DBNull.Value) rt.Student_FatherPhone = Convert.ToString(dr["Student_FatherPhone"]);
                if (dr["Student_LLName"] != DBNull.Value) rt.Student_LLName = Convert.ToString(dr["Student_LLName"]);
                if (dr["Student_Picture"] != DBNull.Value) rt.Student_Picture = Convert.ToString(dr["Student_Picture"]);
                if (dr["Student_Father"] != DBNull.Value) rt.Student_Father = Convert.ToString(dr["Student_Father"]);
                if (dr["Student_Code"] != DBNull.Value) rt.Student_Code = Convert.ToString(dr["Student_Code"]);
                if (dr["Student_Phone"] != DBNull.Value) rt.Student_Phone = Convert.ToString(dr["Student_Phone"]);
                if (dr["Student_Mobile"] != DBNull.Value) rt.Student_Mobile = Convert.ToString(dr["Student_Mobile"]);
                if (dr["Branch_Name"] != DBNull.Value) rt.Branch_Name = Convert.ToString(dr["Branch_Name"]);
                if (dr["Branch_LName"] != DBNull.Value) rt.Branch_LName = Convert.ToString(dr["Branch_LName"]);
                if (dr["Student_NCode"] != DBNull.Value) rt.Student_NCode = Convert.ToString(dr["Student_NCode"]);
                if (dr["Student_FName"] != DBNull.Value) rt.Student_FName = Convert.ToString(dr["Student_FName"]);
                if (dr["Student_LName"] != DBNull.Value) rt.Student_LName = Convert.ToString(dr["Student_LName"]);
                if (dr["Student_LFName"] != DBNull.Value) rt.Student_LFName = Convert.ToString(dr["Student_LFName"]);
                if (dr["Class_Title"] != DBNull.Value) rt.Class_Title = Convert.ToString(dr["Class_Title"]);
                if (dr["Class_Property"] != DBNull.Value) rt.Class_Property = Convert.ToString(dr["Class_Property"]);
                if (dr["Course_Name"] != DBNull.Value) rt.Course_Name = Convert.ToString(dr["Course_Name"]);
                if (dr["Course_LName"] != DBNull.Value) rt.Course_LName = Convert.ToString(dr["Course_LName"]);
                if (dr["Term_Name"] != DBNull.Value) rt.Term_Name = Convert.ToString(dr["Term_Name"]);
                if (dr["Term_LName"] != DBNull.Value) rt.Term_LName = Convert.ToString(dr["Term_LName"]);
                // The object is added only after every column has been checked. A conversion that
                // throws stops the method before the list is returned.
                result.Add(rt);
            }
            dr.Close();
            scon.Close();
            return result;
        }

        /// <summary>
        /// Runs the same paged procedure with the same filters as SelectAllAttendanceReport, but
        /// keeps the raw result shape. It does no per-column mapping, and null cells stay
        /// DBNull.Value.
        /// </summary>
        public static DataTable SelectAllAttendanceReportDT(int PageNo, int RowCount, long Branch_Company_Ref, long? Class_Branch_Ref = null, long? Class_Department_Ref = null, long? Class_Term_Ref = null, long? Course_CourseGroup_Ref = null, long? Class_Course_Ref = null, long? Class_ClassType_Ref = null, long? Registration_Class_Ref = null, long? Registration_Student_Ref = null, long? Class_Teacher_Ref = null, DateTime? ClassSessions_DateFrom = null, DateTime? ClassSessions_DateTo = null, byte? Attendance_Status = null, bool? Registration_Suspended = null)
        {
            // The DataTable is named after the procedure. Its columns are created by Fill from the
            // result set, not from the properties of this class.
            var result = new DataTable("SelectAllAttendanceReport");

            var scon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            var scom = new SqlCommand("SelectAllAttendanceReport", scon);

            scom.CommandType = CommandType.StoredProcedure;
            scom.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            if (Class_Branch_Ref.HasValue)
                scom.Parameters.AddWithValue("@Class_Branch_Ref", Class_Branch_Ref);
            if (Class_Department_Ref.HasValue)
                scom.Parameters.AddWithValue("@Class_Department_Ref", Class_Department_Ref);
            if (Class_Term_Ref.HasValue)
                scom.Parameters.AddWithValue("@Class_Term_Ref", Class_Term_Ref);
            if (Course_CourseGroup_Ref.HasValue)
                scom.Parameters.AddWithValue("@Course_CourseGroup_Ref", Course_CourseGroup_Ref);
            if (Class_Course_Ref.HasValue)
                scom.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            if (Class_ClassType_Ref.HasValue)
                scom.Parameters.AddWithValue("@Class_ClassType_Ref", Class_ClassType_Ref);
            if (Registration_Class_Ref.HasValue)
                scom.Parameters.AddWithValue("@Registration_Class_Ref", Registration_Class_Ref);
            if (Registration_Student_Ref.HasValue)
                scom.Parameters.AddWithValue("@Registration_Student_Ref", Registration_Student_Ref);
            if (Class_Teacher_Ref.HasValue)
                scom.Parameters.AddWithValue("@Class_Teacher_Ref", Class_Teacher_Ref);
            if (ClassSessions_DateFrom.HasValue)
                scom.Parameters.AddWithValue("@ClassSessions_DateFrom", ClassSessions_DateFrom);
            if (ClassSessions_DateTo.HasValue)
                scom.Parameters.AddWithValue("@ClassSessions_DateTo", ClassSessions_DateTo);
            if (Attendance_Status.HasValue)
                scom.Parameters.AddWithValue("@Attendance_Status", Attendance_Status);
            if (Registration_Suspended.HasValue)
                scom.Parameters.AddWithValue("@Registration_Suspended", Registration_Suspended);
            scom.Parameters.AddWithValue("@PageNo", PageNo);
            scom.Parameters.AddWithValue("@RowCount", RowCount);

            // The adapter uses scom as its select command, so every parameter added above is
            // applied to the fill.
            var adp = new SqlDataAdapter(scom);
            // Fill leaves a connection in the state it found it. Because the connection is opened
            // here first, it is still open afterwards and must be closed on the next lines.
            scon.Open();
            // Adds one DataRow for each returned row. If no rows come back, the table is returned
            // empty but still has its columns.
            adp.Fill(result);
            scon.Close();
            return result;
        }
        #endregion
    }
}
