/*
 * Manages the scheduled sessions of a free exam through stored procedures on the DefaultConnection
 * database. Each session has a date, begin and end times, a capacity, a status and an optional
 * room and teacher. Edu_FreeExamSession is both the row object and the holder of static methods,
 * each of which opens a connection, runs one procedure and closes it. InsertEdu_FreeExamSession
 * fills in the new key on the passed object. UpdateEdu_FreeExamSession rewrites every editable
 * column, while UpdateEdu_FreeExamSession_Status touches only the status. The two CanDelete
 * methods return text from the server, taking the same ID as the matching delete method.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    public class Edu_FreeExamSession
    {
        #region Properties

        public long FreeExamSession_ID { set; get; }
        public long FreeExamSession_FreeExam_Ref { set; get; }
        /// <summary>
        /// Nullable because a session may have no room or teacher. Null is sent as DBNull, and a
        /// NULL column leaves the property null when read back.
        /// </summary>
        public long? FreeExamSession_Room_Ref { set; get; }
        public long? FreeExamSession_Teacher_Ref { set; get; }
        public int FreeExamSession_Capacity { set; get; }
        public DateTime FreeExamSession_Date { set; get; }
        /// <summary>
        /// Begin and end times are held as text rather than a time type and pass through unchanged
        /// in both directions.
        /// </summary>
        public string FreeExamSession_BeginTime { set; get; }
        public string FreeExamSession_EndTime { set; get; }
        /// <summary>
        /// Numeric status code. Its values are given meaning by the database, and this class only
        /// copies them.
        /// </summary>
        public byte FreeExamSession_Status { set; get; }
        public string FreeExamSession_Description { set; get; }
        /// <summary>
        /// Filled only from the RegisteredCount column of the select procedures. It is never sent
        /// on insert or update.
        /// </summary>
        public int RegisteredCount { set; get; }

        /// <summary>
        /// Joined display fields, read only by SelectAllEdu_FreeExamSession.
        /// SelectEdu_FreeExamSession leaves them null.
        /// </summary>
        public string Room_Name { set; get; }
        public string Room_Number { set; get; }
        public string Customer_FName { set; get; }
        public string Customer_LName { set; get; }

        #endregion

        #region Public Methods
        /// <summary>
        /// Deletes one session by its key and returns the affected-row count reported by the
        /// server, or -1 if the procedure turns counts off.
        /// </summary>
        public static int DeleteEdu_FreeExamSession(long FreeExamSession_ID)
        {
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCommand = new SqlCommand("DeleteEdu_FreeExamSession", sqlConnection);
            sqlCommand.CommandType = CommandType.StoredProcedure;

            sqlCommand.Parameters.AddWithValue("@FreeExamSession_ID", FreeExamSession_ID);

            sqlConnection.Open();
            int ef = sqlCommand.ExecuteNonQuery();
            sqlConnection.Close();
            return ef;
        }
        /// <summary>
        /// Deletes every session belonging to one free exam, keyed by FreeExam_ID.
        /// CanDeleteFreeExamSessionAll takes the same ID.
        /// </summary>
        public static int DeleteEdu_FreeExamSessionAll(long FreeExam_ID)
        {
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCommand = new SqlCommand("DeleteEdu_FreeExamSessionAll", sqlConnection);
            sqlCommand.CommandType = CommandType.StoredProcedure;

            sqlCommand.Parameters.AddWithValue("@FreeExam_ID", FreeExam_ID);

            sqlConnection.Open();
            int ef = sqlCommand.ExecuteNonQuery();
            sqlConnection.Close();
            return ef;
        }
        /// <summary>
        /// Sends every field except the key, RegisteredCount and the joined display fields. It then
        /// copies the procedure's RETURN value into FreeExamSession_ID.
        /// </summary>
        public static void InsertEdu_FreeExamSession(ref Edu_FreeExamSession session)
        {
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCommand = new SqlCommand("InsertEdu_FreeExamSession", sqlConnection);
            sqlCommand.CommandType = CommandType.StoredProcedure;

            sqlCommand.Parameters.AddWithValue("@FreeExamSession_FreeExam_Ref", session.FreeExamSession_FreeExam_Ref);
            // Room and teacher are nullable. A null value is sent as DBNull.
            sqlCommand.Parameters.AddWithValue("@FreeExamSession_Room_Ref", (object)session.FreeExamSession_Room_Ref ?? DBNull.Value);
            // The cast to object lets the ?? operator choose between the boxed value and
            // DBNull.Value. A null long? boxes to null, which selects DBNull.
            sqlCommand.Parameters.AddWithValue("@FreeExamSession_Teacher_Ref", (object)session.FreeExamSession_Teacher_Ref ?? DBNull.Value);
            sqlCommand.Parameters.AddWithValue("@FreeExamSession_Capacity", session.FreeExamSession_Capacity);
            sqlCommand.Parameters.AddWithValue("@FreeExamSession_Date", session.FreeExamSession_Date);
            sqlCommand.Parameters.AddWithValue("@FreeExamSession_BeginTime", session.FreeExamSession_BeginTime);
            sqlCommand.Parameters.AddWithValue("@FreeExamSession_EndTime", session.FreeExamSession_EndTime);
            sqlCommand.Parameters.AddWithValue("@FreeExamSession_Status", session.FreeExamSession_Status);
            sqlCommand.Parameters.AddWithValue("@FreeExamSession_Description", (object)session.FreeExamSession_Description ?? DBNull.Value);
            // The return value is declared as BigInt, and Convert.ToInt64 turns the boxed result
            // into the long key once the call has run.
            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
            returnValue.Direction = ParameterDirection.ReturnValue;
            sqlCommand.Parameters.Add(returnValue);

            sqlConnection.Open();
            sqlCommand.ExecuteNonQuery();
            // The key is only set after ExecuteNonQuery has completed. For a new row numbered 15,
            // the caller's object then carries FreeExamSession_ID 15.
            session.FreeExamSession_ID = Convert.ToInt64(returnValue.Value);
            sqlConnection.Close();
        }
        /// <summary>
        /// Overwrites room, teacher, capacity, date, times, status and description of the session
        /// named by FreeExamSession_ID. The exam reference is not sent, so it cannot change here.
        /// Every other field is sent as it stands, so the object should be fully loaded, for
        /// example from SelectEdu_FreeExamSession, before being edited and passed in.
        /// </summary>
        public static void UpdateEdu_FreeExamSession(Edu_FreeExamSession session)
        {
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCommand = new SqlCommand("UpdateEdu_FreeExamSession", sqlConnection);
            sqlCommand.CommandType = CommandType.StoredProcedure;

            sqlCommand.Parameters.AddWithValue("@FreeExamSession_ID", session.FreeExamSession_ID);
            sqlCommand.Parameters.AddWithValue("@FreeExamSession_Room_Ref", (object)session.FreeExamSession_Room_Ref ?? DBNull.Value);
            sqlCommand.Parameters.AddWithValue("@FreeExamSession_Teacher_Ref", (object)session.FreeExamSession_Teacher_Ref ?? DBNull.Value);
            sqlCommand.Parameters.AddWithValue("@FreeExamSession_Capacity", session.FreeExamSession_Capacity);
            sqlCommand.Parameters.AddWithValue("@FreeExamSession_Date", session.FreeExamSession_Date);
            sqlCommand.Parameters.AddWithValue("@FreeExamSession_BeginTime", session.FreeExamSession_BeginTime);
            sqlCommand.Parameters.AddWithValue("@FreeExamSession_EndTime", session.FreeExamSession_EndTime);
            sqlCommand.Parameters.AddWithValue("@FreeExamSession_Status", session.FreeExamSession_Status);
            sqlCommand.Parameters.AddWithValue("@FreeExamSession_Description", (object)session.FreeExamSession_Description ?? DBNull.Value);

            sqlConnection.Open();
            sqlCommand.ExecuteNonQuery();
            sqlConnection.Close();
        }
        /// <summary>
        /// Sends only the key and the status, so the other columns are left untouched by this call,
        /// whatever else the object holds.
        /// </summary>
        public static void UpdateEdu_FreeExamSession_Status(Edu_FreeExamSession session)
        {
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCommand = new SqlCommand("UpdateEdu_FreeExamSession_Status", sqlConnection);
            sqlCommand.CommandType = CommandType.StoredProcedure;

            sqlCommand.Parameters.AddWithValue("@FreeExamSession_ID", session.FreeExamSession_ID);
            sqlCommand.Parameters.AddWithValue("@FreeExamSession_Status", session.FreeExamSession_Status);

            sqlConnection.Open();
            sqlCommand.ExecuteNonQuery();
            sqlConnection.Close();
        }
        /// <summary>
        /// Returns every session of one exam as a list, which is empty when the procedure yields no
        /// rows.
        /// </summary>
        public static List<Edu_FreeExamSession> SelectAllEdu_FreeExamSession(long FreeExamSession_FreeExam_Ref)
        {
            List<Edu_FreeExamSession> returnVal = new List<Edu_FreeExamSession>();
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCommand = new SqlCommand("SelectAllEdu_FreeExamSession", sqlConnection);
            sqlCommand.CommandType = CommandType.StoredProcedure;

            sqlCommand.Parameters.AddWithValue("@FreeExamSession_FreeExam_Ref", FreeExamSession_FreeExam_Ref);

            sqlConnection.Open();
            // The reader keeps the connection busy until it is closed after the loop.
            SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();

            // Every named column must appear in the result set, since the reader's name indexer
            // throws on an unknown name. A NULL value leaves the default, such as 0 capacity or a
            // null room reference.
            while (sqlDataReader.Read())
            {
                Edu_FreeExamSession current = new Edu_FreeExamSession();
                if (sqlDataReader["FreeExamSession_Status"] != System.DBNull.Value) { current.FreeExamSession_Status = Convert.ToByte(sqlDataReader["FreeExamSession_Status"]); }
                if (sqlDataReader["FreeExamSession_Capacity"] != System.DBNull.Value) { current.FreeExamSession_Capacity = Convert.ToInt32(sqlDataReader["FreeExamSession_Capacity"]); }
                if (sqlDataReader["FreeExamSession_Date"] != System.DBNull.Value) { current.FreeExamSession_Date = Convert.ToDateTime(sqlDataReader["FreeExamSession_Date"]); }
                if (sqlDataReader["FreeExamSession_ID"] != System.DBNull.Value) { current.FreeExamSession_ID = Convert.ToInt64(sqlDataReader["FreeExamSession_ID"]); }
                if (sqlDataReader["FreeExamSession_FreeExam_Ref"] != System.DBNull.Value) { current.FreeExamSession_FreeExam_Ref = Convert.ToInt64(sqlDataReader["FreeExamSession_FreeExam_Ref"]); }
                if (sqlDataReader["FreeExamSession_Room_Ref"] != System.DBNull.Value) { current.FreeExamSession_Room_Ref = Convert.ToInt64(sqlDataReader["FreeExamSession_Room_Ref"]); }
                if (sqlDataReader["FreeExamSession_Teacher_Ref"] != System.DBNull.Value) { current.FreeExamSession_Teacher_Ref = Convert.ToInt64(sqlDataReader["FreeExamSession_Teacher_Ref"]); }
                if (sqlDataReader["FreeExamSession_BeginTime"] != System.DBNull.Value) { current.FreeExamSession_BeginTime = Convert.ToString(sqlDataReader["FreeExamSession_BeginTime"]); }
                if (sqlDataReader["FreeExamSession_EndTime"] != System.DBNull.Value) { current.FreeExamSession_EndTime = Convert.ToString(sqlDataReader["FreeExamSession_EndTime"]); }
                if (sqlDataReader["FreeExamSession_Description"] != System.DBNull.Value) { current.FreeExamSession_Description = Convert.ToString(sqlDataReader["FreeExamSession_Description"]); }
                if (sqlDataReader["RegisteredCount"] != System.DBNull.Value) { current.RegisteredCount = Convert.ToInt32(sqlDataReader["RegisteredCount"]); }

                // Joined names are copied as text. A session with no matching room leaves
                // Room_Name and Room_Number null.
                if (sqlDataReader["Room_Name"] != System.DBNull.Value) { current.Room_Name = Convert.ToString(sqlDataReader["Room_Name"]); }
                if (sqlDataReader["Room_Number"] != System.DBNull.Value) { current.Room_Number = Convert.ToString(sqlDataReader["Room_Number"]); }
                if (sqlDataReader["Customer_FName"] != System.DBNull.Value) { current.Customer_FName = Convert.ToString(sqlDataReader["Customer_FName"]); }
                if (sqlDataReader["Customer_LName"] != System.DBNull.Value) { current.Customer_LName = Convert.ToString(sqlDataReader["Customer_LName"]); }

                returnVal.Add(current);
            }
            // The reader is closed before its connection.
            sqlDataReader.Close();
            sqlConnection.Close();
            return returnVal;
        }
        /// <summary>
        /// Returns a new object even when no row matches. An unknown ID therefore gives
        /// FreeExamSession_ID 0, null strings and DateTime.MinValue as the date, so a null test
        /// cannot detect a missing session.
        /// </summary>
        public static Edu_FreeExamSession SelectEdu_FreeExamSession(long FreeExamSession_ID)
        {
            Edu_FreeExamSession returnVal = new Edu_FreeExamSession();
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCommand = new SqlCommand("SelectEdu_FreeExamSession", sqlConnection);
            sqlCommand.CommandType = CommandType.StoredProcedure;

            sqlCommand.Parameters.AddWithValue("@FreeExamSession_ID", FreeExamSession_ID);

            sqlConnection.Open();
            SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();

            // Only the first row is read. Any further rows are dropped when the reader closes.
            if (sqlDataReader.Read())
            {
                if (sqlDataReader["FreeExamSession_Status"] != System.DBNull.Value) { returnVal.FreeExamSession_Status = Convert.ToByte(sqlDataReader["FreeExamSession_Status"]); }
                if (sqlDataReader["FreeExamSession_Capacity"] != System.DBNull.Value) { returnVal.FreeExamSession_Capacity = Convert.ToInt32(sqlDataReader["FreeExamSession_Capacity"]); }
                if (sqlDataReader["FreeExamSession_Date"] != System.DBNull.Value) { returnVal.FreeExamSession_Date = Convert.ToDateTime(sqlDataReader["FreeExamSession_Date"]); }
                if (sqlDataReader["FreeExamSession_ID"] != System.DBNull.Value) { returnVal.FreeExamSession_ID = Convert.ToInt64(sqlDataReader["FreeExamSession_ID"]); }
                if (sqlDataReader["FreeExamSession_FreeExam_Ref"] != System.DBNull.Value) { returnVal.FreeExamSession_FreeExam_Ref = Convert.ToInt64(sqlDataReader["FreeExamSession_FreeExam_Ref"]); }
                if (sqlDataReader["FreeExamSession_Room_Ref"] != System.DBNull.Value) { returnVal.FreeExamSession_Room_Ref = Convert.ToInt64(sqlDataReader["FreeExamSession_Room_Ref"]); }
                if (sqlDataReader["FreeExamSession_Teacher_Ref"] != System.DBNull.Value) { returnVal.FreeExamSession_Teacher_Ref = Convert.ToInt64(sqlDataReader["FreeExamSession_Teacher_Ref"]); }
                if (sqlDataReader["FreeExamSession_BeginTime"] != System.DBNull.Value) { returnVal.FreeExamSession_BeginTime = Convert.ToString(sqlDataReader["FreeExamSession_BeginTime"]); }
                if (sqlDataReader["FreeExamSession_EndTime"] != System.DBNull.Value) { returnVal.FreeExamSession_EndTime = Convert.ToString(sqlDataReader["FreeExamSession_EndTime"]); }
                if (sqlDataReader["FreeExamSession_Description"] != System.DBNull.Value) { returnVal.FreeExamSession_Description = Convert.ToString(sqlDataReader["FreeExamSession_Description"]); }
                // The joined room and teacher names are not read here, unlike in the list method.
                if (sqlDataReader["RegisteredCount"] != System.DBNull.Value) { returnVal.RegisteredCount = Convert.ToInt32(sqlDataReader["RegisteredCount"]); }
            }
            sqlDataReader.Close();
            sqlConnection.Close();
            return returnVal;
        }
        /// <summary>
        /// Returns the first column of the first row as text, or an empty string when there is no
        /// row. A NULL in that column also becomes an empty string through Convert.ToString. What
        /// the text means is decided by the procedure.
        /// </summary>
        public static string CanDeleteFreeExamSession(long FreeExamSession_ID)
        {
            string returnVal = "";
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCommand = new SqlCommand("CanDeleteFreeExamSession", sqlConnection);
            sqlCommand.CommandType = CommandType.StoredProcedure;

            sqlCommand.Parameters.AddWithValue("@FreeExamSession_ID", FreeExamSession_ID);

            sqlConnection.Open();
            SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();

            if (sqlDataReader.Read())
            {
                // The column is read by position, so the procedure's first column is what counts,
                // whatever its name.
                returnVal = Convert.ToString(sqlDataReader[0]);
            }
            sqlDataReader.Close();
            sqlConnection.Close();
            return returnVal;
        }
        /// <summary>
        /// Follows the same pattern for all sessions of one exam, keyed by FreeExam_ID to match
        /// DeleteEdu_FreeExamSessionAll. It returns an empty string when no row or a NULL value
        /// comes back.
        /// </summary>
        public static string CanDeleteFreeExamSessionAll(long FreeExam_ID)
        {
            string returnVal = "";
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCommand = new SqlCommand("CanDeleteFreeExamSessionAll", sqlConnection);
            sqlCommand.CommandType = CommandType.StoredProcedure;

            sqlCommand.Parameters.AddWithValue("@FreeExam_ID", FreeExam_ID);

            sqlConnection.Open();
            SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();

            if (sqlDataReader.Read())
            {
                returnVal = Convert.ToString(sqlDataReader[0]);
            }
            sqlDataReader.Close();
            sqlConnection.Close();
            return returnVal;
        }

        #endregion
    }
}
