/*
 * Writes attendance records through stored procedures, each call opening and closing its own
 * connection from "DefaultConnection". Insert fills in the generated ID. The three update methods
 * each send a different subset of fields for the record named by Attendance_ID, so callers pick
 * the method that matches the fields they changed. Deletion is keyed by registration rather than
 * by record ID.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    public class Edu_Attendance
    {
        #region [ Properties ]

        public Int64 Attendance_ID { get; set; }
        public Int64 Attendance_Registration_Ref { get; set; }
        public Int64 Attendance_ClassSessions_Ref { get; set; }
        /// <summary>
        /// Status is a byte, so AddWithValue sends it as TinyInt; Deferment here is a string,
        /// unlike the integer deferment on payment-due rows.
        /// </summary>
        public byte Attendance_Status { get; set; }
        public string Attendance_Deferment { get; set; }
        public string Attendance_Description { get; set; }
        public string Attendance_SmallDesc { get; set; }

        #endregion

        #region [ CRUD Methods ]

        /// <summary>
        /// Deletes by registration reference, so one call can remove every attendance row for that
        /// registration; the returned count is the number of rows affected, or -1 if the procedure
        /// suppresses counts.
        /// </summary>
        public static int DeleteEdu_Attendance(Int64 Attendance_Registration_Ref)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeleteEdu_Attendance", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Attendance_Registration_Ref", Attendance_Registration_Ref);
            conn.Open();
            int result = cmd.ExecuteNonQuery();
            conn.Close();
            return result;
        }

        /// <summary>
        /// The generated ID comes back as the procedure's BigInt return value and is written onto
        /// the passed object once ExecuteNonQuery has finished.
        /// </summary>
        public static void InsertEdu_Attendance(ref Edu_Attendance attendance)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertEdu_Attendance", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Attendance_Registration_Ref", attendance.Attendance_Registration_Ref);
            cmd.Parameters.AddWithValue("@Attendance_ClassSessions_Ref", attendance.Attendance_ClassSessions_Ref);
            cmd.Parameters.AddWithValue("@Attendance_Status", attendance.Attendance_Status);
            cmd.Parameters.AddWithValue("@Attendance_Deferment", attendance.Attendance_Deferment);
            cmd.Parameters.AddWithValue("@Attendance_Description", attendance.Attendance_Description);
            cmd.Parameters.AddWithValue("@Attendance_SmallDesc", attendance.Attendance_SmallDesc);
            SqlParameter RETURN_VALUE = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            RETURN_VALUE.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(RETURN_VALUE);
            conn.Open();
            cmd.ExecuteNonQuery();
            attendance.Attendance_ID = Convert.ToInt64(RETURN_VALUE.Value);
            conn.Close();
        }

        /// <summary>
        /// Registration and class-session references are not sent, so only the status, the
        /// deferment and both descriptions can change for an existing row.
        /// </summary>
        public static void UpdateEdu_Attendance(Edu_Attendance attendance)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateEdu_Attendance", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Attendance_ID", attendance.Attendance_ID);
            cmd.Parameters.AddWithValue("@Attendance_Status", attendance.Attendance_Status);
            cmd.Parameters.AddWithValue("@Attendance_Deferment", attendance.Attendance_Deferment);
            cmd.Parameters.AddWithValue("@Attendance_Description", attendance.Attendance_Description);
            cmd.Parameters.AddWithValue("@Attendance_SmallDesc", attendance.Attendance_SmallDesc);
            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }

        /// <summary>
        /// Sends just the ID and the short description, leaving the other columns as stored.
        /// </summary>
        public static void UpdateEdu_Attendance_SmallDesc(Edu_Attendance attendance)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateEdu_Attendance_SmallDesc", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Attendance_ID", attendance.Attendance_ID);
            cmd.Parameters.AddWithValue("@Attendance_SmallDesc", attendance.Attendance_SmallDesc);
            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }

        /// <summary>
        /// Sends the status, the deferment and the long description but not the short one, so
        /// Attendance_SmallDesc on the object is ignored here.
        /// </summary>
        public static void UpdateEdu_Attendance_Status(Edu_Attendance attendance)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateEdu_Attendance_Status", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Attendance_ID", attendance.Attendance_ID);
            cmd.Parameters.AddWithValue("@Attendance_Status", attendance.Attendance_Status);
            cmd.Parameters.AddWithValue("@Attendance_Deferment", attendance.Attendance_Deferment);
            cmd.Parameters.AddWithValue("@Attendance_Description", attendance.Attendance_Description);
            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }

        #endregion
    }
}
