/*
 * Reads attendance records for one class from a stored procedure, with each row joined to the
 * class session it belongs to. Optional filters narrow the result to one session, a range of
 * session numbers or, in the list version, one registration. SelectAllAttendance maps rows into
 * objects, while SelectAllAttendanceDT fills a DataTable from the same procedure. Both open and
 * close their own connection within the call, including when an exception is thrown.
 */
namespace QuameTia
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;

    /// <summary>
    /// One object per row, holding both the attendance fields and the fields of the related class
    /// session.
    /// </summary>
    public class Attendance
    {
        public long Attendance_ID { get; set; }
        public long Attendance_Registration_Ref { get; set; }
        public long Attendance_ClassSessions_Ref { get; set; }
        /// <summary>
        /// Stored as a byte, so a database value outside 0 to 255 throws OverflowException during
        /// mapping.
        /// </summary>
        public byte Attendance_Status { get; set; }
        public string Attendance_Deferment { get; set; }
        public string Attendance_Description { get; set; }
        public string Attendance_SmallDesc { get; set; }

        public long ClassSessions_ID { get; set; }
        public long ClassSessions_Class_Ref { get; set; }
        public long ClassSessions_Room_Ref { get; set; }
        public int ClassSessions_No { get; set; }
        public DateTime ClassSessions_Date { get; set; }
        /// <summary>
        /// Begin and end times are kept as strings exactly as the procedure returns them; no time
        /// parsing happens here.
        /// </summary>
        public string ClassSessions_BeginTime { get; set; }
        public string ClassSessions_EndTime { get; set; }
        public int ClassSessions_Day { get; set; }
        public int ClassSessions_Delay { get; set; }
        public int ClassSessions_Status { get; set; }
        public decimal ClassSessions_SessionSalary { get; set; }
        public string ClassSessions_Description { get; set; }


        public static List<Attendance> SelectAllAttendance(long ClassSessions_Class_Ref, long? ClassSessions_ID = null, int? ClassSessions_BeginNo = null, int? ClassSessions_EndNo = null, long? Attendance_Registration_Ref = null)
        {
            List<Attendance> Attendances = new List<Attendance>();

            SqlConnection cn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllAttendance", cn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@ClassSessions_Class_Ref", ClassSessions_Class_Ref);
            // A null optional argument adds no parameter, so the procedure falls back to its own
            // handling for each missing filter.
            if (ClassSessions_ID != null) cmd.Parameters.AddWithValue("@ClassSessions_ID", ClassSessions_ID);
            if (ClassSessions_BeginNo != null) cmd.Parameters.AddWithValue("@ClassSessions_BeginNo", ClassSessions_BeginNo);
            if (ClassSessions_EndNo != null) cmd.Parameters.AddWithValue("@ClassSessions_EndNo", ClassSessions_EndNo);
            if (Attendance_Registration_Ref != null) cmd.Parameters.AddWithValue("@Attendance_Registration_Ref", Attendance_Registration_Ref);
            
            SqlDataReader reader = null;
            try
            {
            // Open is inside the try here, so the finally block still runs if Open fails; closing
            // a connection that never opened does not throw.
            cn.Open();
            reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                Attendance Attendance = new Attendance();
                if (reader["Attendance_ID"] != DBNull.Value) Attendance.Attendance_ID = Convert.ToInt64(reader["Attendance_ID"]);
                if (reader["Attendance_Registration_Ref"] != DBNull.Value) Attendance.Attendance_Registration_Ref = Convert.ToInt64(reader["Attendance_Registration_Ref"]);
                if (reader["Attendance_ClassSessions_Ref"] != DBNull.Value) Attendance.Attendance_ClassSessions_Ref = Convert.ToInt64(reader["Attendance_ClassSessions_Ref"]);
                if (reader["Attendance_Status"] != DBNull.Value) Attendance.Attendance_Status = Convert.ToByte(reader["Attendance_Status"]);
                if (reader["Attendance_Deferment"] != DBNull.Value) Attendance.Attendance_Deferment = Convert.ToString(reader["Attendance_Deferment"]);
                if (reader["Attendance_Description"] != DBNull.Value) Attendance.Attendance_Description = Convert.ToString(reader["Attendance_Description"]);
                if (reader["Attendance_SmallDesc"] != DBNull.Value) Attendance.Attendance_SmallDesc = Convert.ToString(reader["Attendance_SmallDesc"]);
                if (reader["ClassSessions_No"] != DBNull.Value) Attendance.ClassSessions_No = Convert.ToInt32(reader["ClassSessions_No"]);
                if (reader["ClassSessions_Day"] != DBNull.Value) Attendance.ClassSessions_Day = Convert.ToInt32(reader["ClassSessions_Day"]);
                if (reader["ClassSessions_Delay"] != DBNull.Value) Attendance.ClassSessions_Delay = Convert.ToInt32(reader["ClassSessions_Delay"]);
                if (reader["ClassSessions_Status"] != DBNull.Value) Attendance.ClassSessions_Status = Convert.ToInt32(reader["ClassSessions_Status"]);
                // A NULL salary leaves 0m. Decimal keeps the exact stored value without
                // floating-point rounding.
                if (reader["ClassSessions_SessionSalary"] != DBNull.Value) Attendance.ClassSessions_SessionSalary = Convert.ToDecimal(reader["ClassSessions_SessionSalary"]);
                if (reader["ClassSessions_Date"] != DBNull.Value) Attendance.ClassSessions_Date = Convert.ToDateTime(reader["ClassSessions_Date"]);
                if (reader["ClassSessions_ID"] != DBNull.Value) Attendance.ClassSessions_ID = Convert.ToInt64(reader["ClassSessions_ID"]);
                if (reader["ClassSessions_Class_Ref"] != DBNull.Value) Attendance.ClassSessions_Class_Ref = Convert.ToInt64(reader["ClassSessions_Class_Ref"]);
                if (reader["ClassSessions_Room_Ref"] != DBNull.Value) Attendance.ClassSessions_Room_Ref = Convert.ToInt64(reader["ClassSessions_Room_Ref"]);
                if (reader["ClassSessions_BeginTime"] != DBNull.Value) Attendance.ClassSessions_BeginTime = Convert.ToString(reader["ClassSessions_BeginTime"]);
                if (reader["ClassSessions_EndTime"] != DBNull.Value) Attendance.ClassSessions_EndTime = Convert.ToString(reader["ClassSessions_EndTime"]);
                if (reader["ClassSessions_Description"] != DBNull.Value) Attendance.ClassSessions_Description = Convert.ToString(reader["ClassSessions_Description"]);
                Attendances.Add(Attendance);
            }
            }
            finally
            {
                if (reader != null) reader.Close();
                cn.Close();
            }

            return Attendances;
        }

        public static DataTable SelectAllAttendanceDT(long ClassSessions_Class_Ref, long? ClassSessions_ID = null, int? ClassSessions_BeginNo = null, int? ClassSessions_EndNo = null)
        {
            DataTable Attendances = new DataTable("SelectAllAttendance");

            SqlConnection cn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllAttendance", cn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@ClassSessions_Class_Ref", ClassSessions_Class_Ref);
            if (ClassSessions_ID != null) cmd.Parameters.AddWithValue("@ClassSessions_ID", ClassSessions_ID);
            if (ClassSessions_BeginNo != null) cmd.Parameters.AddWithValue("@ClassSessions_BeginNo", ClassSessions_BeginNo);
            if (ClassSessions_EndNo != null) cmd.Parameters.AddWithValue("@ClassSessions_EndNo", ClassSessions_EndNo);

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            try
            {
                cn.Open();
                // With the connection opened explicitly above, Fill leaves it open; the finally
                // block is what closes it. With no rows, the table still gets the result set's
                // columns but holds no rows.
                da.Fill(Attendances);
            }
            finally
            {
                cn.Close();
            }

            return Attendances;
        }
    }
}
