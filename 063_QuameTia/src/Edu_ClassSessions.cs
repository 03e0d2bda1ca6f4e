/*
 * Reads and writes class session rows through stored procedures on the "DefaultConnection"
 * database, with one static method per procedure and a new connection for every call. Full insert
 * and update methods sit beside narrow updates that change one column by session ID. Separate
 * check methods return a text result or a short list of conflicting sessions, and these are meant
 * to be consulted before deleting or saving. The delete and save methods do not run those checks
 * themselves. Insert writes the generated ID back onto the instance. The readers copy only
 * non-NULL columns, so absent values stay at their type defaults.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.ApplicationServices;

namespace QuameTia
{
    /// <summary>
    /// One instance is one class session; all database access goes through the static methods,
    /// which share no state between calls.
    /// </summary>
    public class Edu_ClassSessions
    {
        //Properties
        public Int64 ClassSessions_ID { get; set; }
        /// <summary>
        /// Set only by Insert; Update does not send it, so a session stays with its class once
        /// saved.
        /// </summary>
        public Int64 ClassSessions_Class_Ref { get; set; }
        /// <summary>
        /// Sent by Insert, Update and ExistsClassSessionRoomConflict; the room check uses it
        /// together with the date and times.
        /// </summary>
        public Int64 ClassSessions_Room_Ref { get; set; }
        /// <summary>
        /// Like Class_Ref, sent on insert only and never changed by Update.
        /// </summary>
        public int ClassSessions_No { get; set; }
        public DateTime ClassSessions_Date { get; set; }
        /// <summary>
        /// Begin and end times are kept as strings both ways: sent as given and read back with
        /// Convert.ToString, so their format is whatever the procedures accept and return.
        /// </summary>
        public string ClassSessions_BeginTime { get; set; }
        public string ClassSessions_EndTime { get; set; }
        public int ClassSessions_Day { get; set; }
        public int ClassSessions_Delay { get; set; }
        /// <summary>
        /// Changed either by the full Update or alone through UpdateEdu_ClassSessions_Status.
        /// </summary>
        public int ClassSessions_Status { get; set; }
        public decimal ClassSessions_SessionSalary { get; set; }
        public string ClassSessions_Description { get; set; }
        /// <summary>
        /// Each flag can also be set on its own by ID through its dedicated update method, without
        /// loading the session first.
        /// </summary>
        public Boolean ClassSessions_TeacherConfirmed { get; set; }
        public Boolean ClassSessions_StudentConfirmed { get; set; }

        //Method
        public static int DeleteEdu_ClassSessions(Int64 ClassSessions_ID)
        {
            // Returns the procedure's row count, so 0 means no row matched the ID, or -1 if the
            // procedure turns row counts off.
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeleteEdu_ClassSessions", cnn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            //--------------------
            cmd.Parameters.AddWithValue("@ClassSessions_ID", ClassSessions_ID);
            cnn.Open();
            // The count comes straight from ExecuteNonQuery, so it covers rows the procedure
            // affects in all its statements.
            var res = cmd.ExecuteNonQuery();
            cnn.Close();
            return res;
        }

        /// <summary>
        /// Deletes by class rather than by session ID; CanDeleteClassSessionsAll takes the same
        /// Class_ID and is the matching check, which this method does not call.
        /// </summary>
        public static int DeleteEdu_ClassSessionsAll(Int64 Class_ID)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeleteEdu_ClassSessionsAll", cnn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            //--------------------
            cmd.Parameters.AddWithValue("@Class_ID", Class_ID);
            cnn.Open();
            var res = cmd.ExecuteNonQuery();
            cnn.Close();
            return res;
        }

        /// <summary>
        /// Every field except ClassSessions_ID is sent; the new identity comes back as the
        /// procedure's RETURN value and is set on the passed object.
        /// </summary>
        public static void InsertEdu_ClassSessions(ref Edu_ClassSessions session)
        {

            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertEdu_ClassSessions", cnn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            //--------------------
            cmd.Parameters.AddWithValue("@ClassSessions_Class_Ref", session.ClassSessions_Class_Ref);
            cmd.Parameters.AddWithValue("@ClassSessions_Room_Ref", session.ClassSessions_Room_Ref);
            cmd.Parameters.AddWithValue("@ClassSessions_No", session.ClassSessions_No);
            cmd.Parameters.AddWithValue("@ClassSessions_Date", session.ClassSessions_Date);
            cmd.Parameters.AddWithValue("@ClassSessions_BeginTime", session.ClassSessions_BeginTime);
            cmd.Parameters.AddWithValue("@ClassSessions_EndTime", session.ClassSessions_EndTime);
            cmd.Parameters.AddWithValue("@ClassSessions_Day", session.ClassSessions_Day);
            cmd.Parameters.AddWithValue("@ClassSessions_Delay", session.ClassSessions_Delay);
            cmd.Parameters.AddWithValue("@ClassSessions_Status", session.ClassSessions_Status);
            cmd.Parameters.AddWithValue("@ClassSessions_SessionSalary", session.ClassSessions_SessionSalary);
            cmd.Parameters.AddWithValue("@ClassSessions_Description", session.ClassSessions_Description);
            cmd.Parameters.AddWithValue("@ClassSessions_TeacherConfirmed", session.ClassSessions_TeacherConfirmed);
            cmd.Parameters.AddWithValue("@ClassSessions_StudentConfirmed", session.ClassSessions_StudentConfirmed);
            //parameter for Identity
            var returnParameter = cmd.Parameters.Add("@RETURN_VALUE", SqlDbType.BigInt);
            // ReturnValue parameters receive the procedure's RETURN status; BigInt lets it be
            // converted straight to the Int64 ID.
            returnParameter.Direction = ParameterDirection.ReturnValue;
            //--------------------
            try
            {
                // The finally block closes the connection whether Open, the procedure or the ID
                // conversion throws, and the exception still reaches the caller.
                cnn.Open();
                // The ID is assigned only after ExecuteNonQuery completes, since the return
                // parameter has no value before then; if the call throws, the object's ID is left
                // as it was.
                cmd.ExecuteNonQuery();
                //assing identity to return parameter
                session.ClassSessions_ID = Convert.ToInt64(returnParameter.Value);
            }
            finally
            {
                cnn.Close();
            }
        }

        /// <summary>
        /// Locates the row by ClassSessions_ID and overwrites the room, date, times, day, delay,
        /// status, salary, description and both confirmation flags; Class_Ref and No are not sent.
        /// </summary>
        public static void UpdateEdu_ClassSessions(Edu_ClassSessions session)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateEdu_ClassSessions", cnn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            //--------------------
            cmd.Parameters.AddWithValue("@ClassSessions_ID", session.ClassSessions_ID);
            cmd.Parameters.AddWithValue("@ClassSessions_Room_Ref", session.ClassSessions_Room_Ref);
            cmd.Parameters.AddWithValue("@ClassSessions_Date", session.ClassSessions_Date);
            cmd.Parameters.AddWithValue("@ClassSessions_BeginTime", session.ClassSessions_BeginTime);
            cmd.Parameters.AddWithValue("@ClassSessions_EndTime", session.ClassSessions_EndTime);
            cmd.Parameters.AddWithValue("@ClassSessions_Day", session.ClassSessions_Day);
            cmd.Parameters.AddWithValue("@ClassSessions_Delay", session.ClassSessions_Delay);
            cmd.Parameters.AddWithValue("@ClassSessions_Status", session.ClassSessions_Status);
            cmd.Parameters.AddWithValue("@ClassSessions_SessionSalary", session.ClassSessions_SessionSalary);
            cmd.Parameters.AddWithValue("@ClassSessions_Description", session.ClassSessions_Description);
            cmd.Parameters.AddWithValue("@ClassSessions_TeacherConfirmed", session.ClassSessions_TeacherConfirmed);
            cmd.Parameters.AddWithValue("@ClassSessions_StudentConfirmed", session.ClassSessions_StudentConfirmed);
            //--------------------
            try
            {
                cnn.Open();
                cmd.ExecuteNonQuery();
            }
            finally
            {
                cnn.Close();
            }
        }

        /// <summary>
        /// Only ID and Status are read from the object, so the other properties need not be loaded
        /// or correct.
        /// </summary>
        public static void UpdateEdu_ClassSessions_Status(Edu_ClassSessions session)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateEdu_ClassSessions_Status", cnn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            //--------------------
            cmd.Parameters.AddWithValue("@ClassSessions_ID", session.ClassSessions_ID);
            cmd.Parameters.AddWithValue("@ClassSessions_Status", session.ClassSessions_Status);
            //--------------------
            cnn.Open();
            cmd.ExecuteNonQuery();
            cnn.Close();
        }

        /// <summary>
        /// Takes the ID and text directly, so a caller can change the description without building
        /// a session object.
        /// </summary>
        public static void UpdateEdu_ClassSessions_Description(Int64 ClassSessions_ID, string ClassSessions_Description)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateEdu_ClassSessions_Description", cnn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            //--------------------
            cmd.Parameters.AddWithValue("@ClassSessions_ID", ClassSessions_ID);
            cmd.Parameters.AddWithValue("@ClassSessions_Description", ClassSessions_Description);
            //--------------------
            try
            {
                cnn.Open();
                cmd.ExecuteNonQuery();
            }
            finally
            {
                cnn.Close();
            }
        }

        /// <summary>
        /// Sets one flag by ID; the student flag and the rest of the row are left untouched.
        /// </summary>
        public static void UpdateEdu_ClassSessions_TeacherConfirmed(Int64 ClassSessions_ID, Boolean ClassSessions_TeacherConfirmed)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateEdu_ClassSessions_TeacherConfirmed", cnn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            //--------------------
            cmd.Parameters.AddWithValue("@ClassSessions_ID", ClassSessions_ID);
            cmd.Parameters.AddWithValue("@ClassSessions_TeacherConfirmed", ClassSessions_TeacherConfirmed);
            //--------------------
            cnn.Open();
            cmd.ExecuteNonQuery();
            cnn.Close();
        }

        /// <summary>
        /// Counterpart of the teacher method; only the student flag is sent.
        /// </summary>
        public static void UpdateEdu_ClassSessions_StudentConfirmed(Int64 ClassSessions_ID, Boolean ClassSessions_StudentConfirmed)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateEdu_ClassSessions_StudentConfirmed", cnn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            //--------------------
            cmd.Parameters.AddWithValue("@ClassSessions_ID", ClassSessions_ID);
            cmd.Parameters.AddWithValue("@ClassSessions_StudentConfirmed", ClassSessions_StudentConfirmed);
            //--------------------
            cnn.Open();
            cmd.ExecuteNonQuery();
            cnn.Close();
        }

        /// <summary>
        /// Always returns an instance: when no row matches, ClassSessions_ID stays 0 and every
        /// other property keeps its default.
        /// </summary>
        public static Edu_ClassSessions SelectEdu_ClassSessions(Int64 ClassSessions_ID)
        {
            Edu_ClassSessions result = new Edu_ClassSessions();
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectEdu_ClassSessions", cnn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            //--------------------
            cmd.Parameters.AddWithValue("@ClassSessions_ID", ClassSessions_ID);
            cnn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // Only the first row is used, and columns that are NULL leave their property at the
            // default, e.g. Salary 0 and Date DateTime.MinValue.
            if (dr.Read())
            {
                if (dr["ClassSessions_StudentConfirmed"] != DBNull.Value) result.ClassSessions_StudentConfirmed = Convert.ToBoolean(dr["ClassSessions_StudentConfirmed"]);
                if (dr["ClassSessions_TeacherConfirmed"] != DBNull.Value) result.ClassSessions_TeacherConfirmed = Convert.ToBoolean(dr["ClassSessions_TeacherConfirmed"]);
                if (dr["ClassSessions_No"] != DBNull.Value) result.ClassSessions_No = Convert.ToInt32(dr["ClassSessions_No"]); //int
                if (dr["ClassSessions_Day"] != DBNull.Value) result.ClassSessions_Day = Convert.ToInt32(dr["ClassSessions_Day"]); //int
                if (dr["ClassSessions_Delay"] != DBNull.Value) result.ClassSessions_Delay = Convert.ToInt32(dr["ClassSessions_Delay"]); //int
                if (dr["ClassSessions_Status"] != DBNull.Value) result.ClassSessions_Status = Convert.ToInt32(dr["ClassSessions_Status"]); //int
                if (dr["ClassSessions_SessionSalary"] != DBNull.Value) result.ClassSessions_SessionSalary = Convert.ToDecimal(dr["ClassSessions_SessionSalary"]);
                if (dr["ClassSessions_Date"] != DBNull.Value) result.ClassSessions_Date = Convert.ToDateTime(dr["ClassSessions_Date"]); //date
                if (dr["ClassSessions_ID"] != DBNull.Value) result.ClassSessions_ID = Convert.ToInt64(dr["ClassSessions_ID"]); //bigint
                if (dr["ClassSessions_Class_Ref"] != DBNull.Value) result.ClassSessions_Class_Ref = Convert.ToInt64(dr["ClassSessions_Class_Ref"]); //bigint
                if (dr["ClassSessions_Room_Ref"] != DBNull.Value) result.ClassSessions_Room_Ref = Convert.ToInt64(dr["ClassSessions_Room_Ref"]); //bigint
                if (dr["ClassSessions_BeginTime"] != DBNull.Value) result.ClassSessions_BeginTime = Convert.ToString(dr["ClassSessions_BeginTime"]);
                if (dr["ClassSessions_EndTime"] != DBNull.Value) result.ClassSessions_EndTime = Convert.ToString(dr["ClassSessions_EndTime"]);
                if (dr["ClassSessions_Description"] != DBNull.Value) result.ClassSessions_Description = Convert.ToString(dr["ClassSessions_Description"]);
            }
            dr.Close();
            cnn.Close();
            return result;
        }

        /// <summary>
        /// Runs a check procedure and returns the first column of its first row as text; how that
        /// text is judged is left to the caller.
        /// </summary>
        public static string CanDeleteClassSessions(Int64 ClassSessions_ID)
        {
            string result = "";
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("CanDeleteClassSessions", cnn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            //--------------------
            cmd.Parameters.AddWithValue("@ClassSessions_ID", ClassSessions_ID);
            cnn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                // Convert.ToString turns a DBNull into an empty string, so "" is returned both
                // when there is no row and when the value is NULL.
                result = Convert.ToString(dr[0]);
            }
            dr.Close();
            cnn.Close();
            return result;
        }

        /// <summary>
        /// Same pattern as CanDeleteClassSessions, but scoped to every session of a class via
        /// Class_ID.
        /// </summary>
        public static string CanDeleteClassSessionsAll(Int64 Class_ID)
        {
            string result = "";
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("CanDeleteClassSessionsAll", cnn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            //--------------------
            cmd.Parameters.AddWithValue("@Class_ID", Class_ID);
            cnn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                result = Convert.ToString(dr[0]);
            }
            dr.Close();
            cnn.Close();
            return result;
        }

        /// <summary>
        /// Returns one entry per row the procedure reports for the given session; an empty list
        /// means no rows came back.
        /// </summary>
        public static List<Edu_ClassSessions> CheckClassSessionRoomConflict(Int64 ClassSessions_ID)
        {
            List<Edu_ClassSessions> result = new List<Edu_ClassSessions>();
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("CheckClassSessionRoomConflict", cnn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            //--------------------
            cmd.Parameters.AddWithValue("@ClassSessions_ID", ClassSessions_ID);
            cnn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                Edu_ClassSessions session = new Edu_ClassSessions();
                // Only the session number and class reference are copied; every other property of
                // these entries is left at its default, so they are not full sessions.
                if (dr["ClassSessions_No"] != DBNull.Value) session.ClassSessions_No = Convert.ToInt32(dr["ClassSessions_No"]); //int
                if (dr["ClassSessions_Class_Ref"] != DBNull.Value) session.ClassSessions_Class_Ref = Convert.ToInt64(dr["ClassSessions_Class_Ref"]); //bigint
                result.Add(session);
            }
            dr.Close();
            cnn.Close();
            return result;
        }

        /// <summary>
        /// Looked up by ClassSessionTeacherRel_ID rather than a session ID, but returns the same
        /// partial shape as the room check.
        /// </summary>
        public static List<Edu_ClassSessions> CheckClassSessionTeacherConflict(Int64 ClassSessionTeacherRel_ID)
        {
            List<Edu_ClassSessions> result = new List<Edu_ClassSessions>();
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("CheckClassSessionTeacherConflict", cnn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            //--------------------
            cmd.Parameters.AddWithValue("@ClassSessionTeacherRel_ID", ClassSessionTeacherRel_ID);
            cnn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                Edu_ClassSessions session = new Edu_ClassSessions();
                if (dr["ClassSessions_No"] != DBNull.Value) session.ClassSessions_No = Convert.ToInt32(dr["ClassSessions_No"]); //int
                if (dr["ClassSessions_Class_Ref"] != DBNull.Value) session.ClassSessions_Class_Ref = Convert.ToInt64(dr["ClassSessions_Class_Ref"]); //bigint
                result.Add(session);
            }
            dr.Close();
            cnn.Close();
            return result;
        }

        /// <summary>
        /// Checks an unsaved or edited session without writing it: the room, date, times, class and
        /// ID are all sent from the object.
        /// </summary>
        public static string ExistsClassSessionRoomConflict(Edu_ClassSessions session)
        {
            string result = "";
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("ExistsClassSessionRoomConflict", cnn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            //--------------------
            cmd.Parameters.AddWithValue("@ClassSessions_ID", session.ClassSessions_ID);
            cmd.Parameters.AddWithValue("@ClassSessions_Class_Ref", session.ClassSessions_Class_Ref);
            cmd.Parameters.AddWithValue("@ClassSessions_Room_Ref", session.ClassSessions_Room_Ref);
            cmd.Parameters.AddWithValue("@ClassSessions_Date", session.ClassSessions_Date);
            cmd.Parameters.AddWithValue("@ClassSessions_BeginTime", session.ClassSessions_BeginTime);
            cmd.Parameters.AddWithValue("@ClassSessions_EndTime", session.ClassSessions_EndTime);
            cnn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                // First column of the first row as text; "" when there is no row or the value is
                // NULL.
                result = Convert.ToString(dr[0]);
            }
            dr.Close();
            cnn.Close();
            return result;
        }

    }
}
