/*
 * Maps one free-exam detail row to an object and provides static methods around it. The row ties a
 * parent free exam and a customer to optional user, course, supervisor and session keys, plus
 * flags, dates and a salary. Besides full insert, update, select and delete, there are narrow
 * updates that change only the attend, ok or canceled flag by key. There are also two existence
 * checks, a remaining-amount query through a scalar SQL function, a deletability check and a
 * one-character condition code. Every call opens its own connection from "DefaultConnection" and
 * closes it before returning, so no state is shared between calls.
 */
using System.Data;
using System.Data.SqlClient;
using System;
using System.Linq;
using System.Web;
using System.Configuration;

namespace QuameTia
{
    #region Table

    #region Edu_FreeExamDtl Table

    /// <summary>
    /// In-memory copy of one detail row; its properties are what the static methods send to, or
    /// read back from, the stored procedures.
    /// </summary>
    public class Edu_FreeExamDtl
    {
        /// <summary>
        /// Primary key; 0 on a new object until InsertEdu_FreeExamDtl sets it from the procedure's
        /// return value.
        /// </summary>
        public long FreeExamDtl_ID { get; set; }
        /// <summary>
        /// Parent free-exam key; ExistsFreeExamDtl checks it together with a customer key.
        /// </summary>
        public long FreeExamDtl_FreeExam_Ref { get; set; }
        public long FreeExamDtl_Customer_Ref { get; set; }
        /// <summary>
        /// The nullable references are sent as DBNull when null and are left null on read when the
        /// column is NULL.
        /// </summary>
        public long? FreeExamDtl_User_Ref { get; set; }
        public long? FreeExamDtl_Course_Ref { get; set; }
        public long? FreeExamDtl_Supervisor_Ref { get; set; }
        public long? FreeExamDtl_FreeExamSession_Ref { get; set; }
        /// <summary>
        /// Not nullable, so it is always sent as-is; an object that never had it set sends
        /// DateTime.MinValue.
        /// </summary>
        public DateTime FreeExamDtl_Date { get; set; }
        public string FreeExamDtl_Description { get; set; }
        public bool FreeExamDtl_Attend { get; set; }
        /// <summary>
        /// Unlike FreeExamDtl_Date, this date may be null and is then sent as DBNull.
        /// </summary>
        public DateTime? FreeExamDtl_AssessmentDate { get; set; }
        /// <summary>
        /// A byte code (0–255). On read, Convert.ToByte throws OverflowException if the stored
        /// number is outside that range.
        /// </summary>
        public byte FreeExamDtl_Referral { get; set; }
        public bool FreeExamDtl_Canceled { get; set; }
        public bool FreeExamDtl_Ok { get; set; }
        /// <summary>
        /// Read back with Convert.ToDecimal and sent unchanged.
        /// </summary>
        public decimal FreeExamDtl_Salary { get; set; }
        #region Delete Method
        /// <summary>
        /// Deletes a row from the Edu_FreeExamDtl table. 
        /// </summary>
        /// <param name="FreeExamDtl_ID">FreeExamDtl_ID (primary key)</param>
        /// <returns>Number of rows effected</returns>
        public static int DeleteEdu_FreeExamDtl(Int64 FreeExamDtl_ID)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeleteEdu_FreeExamDtl", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FreeExamDtl_ID", FreeExamDtl_ID);
            cnn.Open();
            // Returns the affected-row count: 1 for a removed row, 0 when the key is unknown, or
            // -1 if the procedure suppresses counts.
            int returnValue = cmd.ExecuteNonQuery();
            cnn.Close();
            return returnValue;
        }
        #endregion

        #region Insert Method
        /// <summary>
        /// Inserts a row in the Edu_FreeExamDtl table. 
        /// </summary>
        /// <param name="examDetail">Edu_FreeExamDtl object</param>
        public static void InsertEdu_FreeExamDtl(ref Edu_FreeExamDtl examDetail)
        {
            // The object comes in by ref and gets its FreeExamDtl_ID filled in after the procedure
            // runs.
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertEdu_FreeExamDtl", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FreeExamDtl_FreeExam_Ref", examDetail.FreeExamDtl_FreeExam_Ref);
            cmd.Parameters.AddWithValue("@FreeExamDtl_Customer_Ref", examDetail.FreeExamDtl_Customer_Ref);
            // Each nullable key is cast to object so ?? can substitute DBNull.Value; a plain null
            // parameter would count as not supplied.
            cmd.Parameters.AddWithValue("@FreeExamDtl_User_Ref", (object)examDetail.FreeExamDtl_User_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@FreeExamDtl_Course_Ref", (object)examDetail.FreeExamDtl_Course_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@FreeExamDtl_Supervisor_Ref", (object)examDetail.FreeExamDtl_Supervisor_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@FreeExamDtl_FreeExamSession_Ref", (object)examDetail.FreeExamDtl_FreeExamSession_Ref ?? DBNull.Value);
            // The description is a reference type, so a null string is likewise replaced by DBNull
            // to store NULL.
            cmd.Parameters.AddWithValue("@FreeExamDtl_Description", (object)examDetail.FreeExamDtl_Description ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@FreeExamDtl_Attend", examDetail.FreeExamDtl_Attend);
            cmd.Parameters.AddWithValue("@FreeExamDtl_Date", examDetail.FreeExamDtl_Date);
            cmd.Parameters.AddWithValue("@FreeExamDtl_AssessmentDate", (object)examDetail.FreeExamDtl_AssessmentDate ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@FreeExamDtl_Referral", examDetail.FreeExamDtl_Referral);
            cmd.Parameters.AddWithValue("@FreeExamDtl_Canceled", examDetail.FreeExamDtl_Canceled);
            cmd.Parameters.AddWithValue("@FreeExamDtl_Ok", examDetail.FreeExamDtl_Ok);
            cmd.Parameters.AddWithValue("@FreeExamDtl_Salary", examDetail.FreeExamDtl_Salary);
            // Captures the procedure's RETURN value as a bigint; this is read as the new row's
            // key.
            SqlParameter parReturn = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            parReturn.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(parReturn);
            cnn.Open();
            cmd.ExecuteNonQuery();
            // Valid only after execution, since return parameters are filled once the command has
            // run. A RETURN of 15 sets FreeExamDtl_ID to 15.
            examDetail.FreeExamDtl_ID = Convert.ToInt64(parReturn.Value);
            cnn.Close();
        }
        #endregion

        #region Update Method
        /// <summary>
        /// Updates a row in the Edu_FreeExamDtl table. 
        /// </summary>
        /// <param name="examDetail">Edu_FreeExamDtl object</param>
        public static void UpdateEdu_FreeExamDtl(Edu_FreeExamDtl examDetail)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateEdu_FreeExamDtl", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            // Only this key selects the row. The parent, customer and user keys and the ok flag
            // are not parameters of this call, so changes to them on the object are not sent here.
            cmd.Parameters.AddWithValue("@FreeExamDtl_ID", examDetail.FreeExamDtl_ID);
            cmd.Parameters.AddWithValue("@FreeExamDtl_Course_Ref", (object)examDetail.FreeExamDtl_Course_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@FreeExamDtl_Supervisor_Ref", (object)examDetail.FreeExamDtl_Supervisor_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@FreeExamDtl_FreeExamSession_Ref", (object)examDetail.FreeExamDtl_FreeExamSession_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@FreeExamDtl_Description", (object)examDetail.FreeExamDtl_Description ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@FreeExamDtl_Attend", examDetail.FreeExamDtl_Attend);
            cmd.Parameters.AddWithValue("@FreeExamDtl_Date", examDetail.FreeExamDtl_Date);
            cmd.Parameters.AddWithValue("@FreeExamDtl_AssessmentDate", (object)examDetail.FreeExamDtl_AssessmentDate ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@FreeExamDtl_Referral", examDetail.FreeExamDtl_Referral);
            cmd.Parameters.AddWithValue("@FreeExamDtl_Canceled", examDetail.FreeExamDtl_Canceled);
            // The ok flag is written separately through UpdateEdu_FreeExamDtl_Ok.
            cmd.Parameters.AddWithValue("@FreeExamDtl_Salary", examDetail.FreeExamDtl_Salary);
            cnn.Open();
            cmd.ExecuteNonQuery();
            cnn.Close();
        }
        #endregion Update Method

        #region UpdateEdu_FreeExamDtl_Attend
        /// <summary>
        /// Updates attend in the Edu_FreeExamDtl table. 
        /// </summary>
        /// <param name="examDetail">Edu_FreeExamDtl object</param>
        public static void UpdateEdu_FreeExamDtl_Attend(Edu_FreeExamDtl examDetail)
        {
            // Sends just the key and the attend flag, so a caller can toggle attendance without
            // loading and resending the whole row.
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateEdu_FreeExamDtl_Attend", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FreeExamDtl_ID", examDetail.FreeExamDtl_ID);
            cmd.Parameters.AddWithValue("@FreeExamDtl_Attend", examDetail.FreeExamDtl_Attend);
            cnn.Open();
            cmd.ExecuteNonQuery();
            cnn.Close();
        }
        #endregion

        #region UpdateEdu_FreeExamDtl_Ok
        /// <summary>
        /// Updates ok in the Edu_FreeExamDtl table. 
        /// </summary>
        /// <param name="examDetail">Edu_FreeExamDtl object</param>
        public static void UpdateEdu_FreeExamDtl_Ok(Edu_FreeExamDtl examDetail)
        {
            // Takes the flag from the object; only its FreeExamDtl_ID and FreeExamDtl_Ok are read.
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateEdu_FreeExamDtl_Ok", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FreeExamDtl_ID", examDetail.FreeExamDtl_ID);
            cmd.Parameters.AddWithValue("@FreeExamDtl_Ok", examDetail.FreeExamDtl_Ok);
            cnn.Open();
            cmd.ExecuteNonQuery();
            cnn.Close();
        }
        /// <summary>
        /// Updates ok in the Edu_FreeExamDtl table. 
        /// </summary>
        /// <param name="FreeExamDtl_ID">FreeExamDtl_ID (primary key)</param>
        /// <param name="ok">ok value</param>
        public static void UpdateEdu_FreeExamDtl_Ok(Int64 FreeExamDtl_ID, bool ok)
        {
            // Overload for callers holding just a key and a value; it calls the same procedure
            // with the same two parameters as the object version.
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateEdu_FreeExamDtl_Ok", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FreeExamDtl_ID", FreeExamDtl_ID);
            cmd.Parameters.AddWithValue("@FreeExamDtl_Ok", ok);
            cnn.Open();
            cmd.ExecuteNonQuery();
            cnn.Close();
        }
        #endregion UpdateEdu_FreeExamDtl_Ok

        #region Select Method
        /// <summary>
        /// Retrieves information from the Edu_FreeExamDtl table. 
        /// </summary>
        /// <param name="FreeExamDtl_ID">FreeExamDtl_ID (primary key)</param>
        /// <returns>Edu_FreeExamDtl object</returns>
        public static Edu_FreeExamDtl SelectEdu_FreeExamDtl(Int64 FreeExamDtl_ID)
        {
            // Returned even when no row matches, so a caller sees ID 0 and default values rather
            // than null.
            Edu_FreeExamDtl examDetail = new Edu_FreeExamDtl();
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectEdu_FreeExamDtl", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FreeExamDtl_ID", FreeExamDtl_ID);
            cnn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            // Only the first row returned is used.
            if (reader.Read())
            {
                // Every column is checked for DBNull first, because Convert.ToBoolean and the
                // other conversions throw InvalidCastException on DBNull.
                if (reader["FreeExamDtl_Canceled"] != DBNull.Value) examDetail.FreeExamDtl_Canceled = Convert.ToBoolean(reader["FreeExamDtl_Canceled"]);
                if (reader["FreeExamDtl_Ok"] != DBNull.Value) examDetail.FreeExamDtl_Ok = Convert.ToBoolean(reader["FreeExamDtl_Ok"]);
                if (reader["FreeExamDtl_Referral"] != DBNull.Value) examDetail.FreeExamDtl_Referral = Convert.ToByte(reader["FreeExamDtl_Referral"]);
                if (reader["FreeExamDtl_Salary"] != DBNull.Value) examDetail.FreeExamDtl_Salary = Convert.ToDecimal(reader["FreeExamDtl_Salary"]);
                if (reader["FreeExamDtl_Date"] != DBNull.Value) examDetail.FreeExamDtl_Date = Convert.ToDateTime(reader["FreeExamDtl_Date"]);
                if (reader["FreeExamDtl_AssessmentDate"] != DBNull.Value) examDetail.FreeExamDtl_AssessmentDate = Convert.ToDateTime(reader["FreeExamDtl_AssessmentDate"]);
                // A non-null bit column converts directly; for a numeric column any nonzero value
                // becomes true.
                if (reader["FreeExamDtl_Attend"] != DBNull.Value) examDetail.FreeExamDtl_Attend = Convert.ToBoolean(reader["FreeExamDtl_Attend"]);
                if (reader["FreeExamDtl_ID"] != DBNull.Value) examDetail.FreeExamDtl_ID = Convert.ToInt64(reader["FreeExamDtl_ID"]);
                if (reader["FreeExamDtl_FreeExam_Ref"] != DBNull.Value) examDetail.FreeExamDtl_FreeExam_Ref = Convert.ToInt64(reader["FreeExamDtl_FreeExam_Ref"]);
                if (reader["FreeExamDtl_Customer_Ref"] != DBNull.Value) examDetail.FreeExamDtl_Customer_Ref = Convert.ToInt64(reader["FreeExamDtl_Customer_Ref"]);
                // Assigning a long to the nullable property wraps it, so only a NULL column leaves
                // it null.
                if (reader["FreeExamDtl_User_Ref"] != DBNull.Value) examDetail.FreeExamDtl_User_Ref = Convert.ToInt64(reader["FreeExamDtl_User_Ref"]);
                if (reader["FreeExamDtl_Course_Ref"] != DBNull.Value) examDetail.FreeExamDtl_Course_Ref = Convert.ToInt64(reader["FreeExamDtl_Course_Ref"]);
                if (reader["FreeExamDtl_Supervisor_Ref"] != DBNull.Value) examDetail.FreeExamDtl_Supervisor_Ref = Convert.ToInt64(reader["FreeExamDtl_Supervisor_Ref"]);
                if (reader["FreeExamDtl_FreeExamSession_Ref"] != DBNull.Value) examDetail.FreeExamDtl_FreeExamSession_Ref = Convert.ToInt64(reader["FreeExamDtl_FreeExamSession_Ref"]);
                if (reader["FreeExamDtl_Description"] != DBNull.Value) examDetail.FreeExamDtl_Description = Convert.ToString(reader["FreeExamDtl_Description"]);
            }
            reader.Close();
            cnn.Close();
            return examDetail;
        }
        #endregion

        #region Cancel Method
        /// <summary>
        /// Canceling a row in the Edu_FreeExamDtl table. 
        /// </summary>
        /// <param name="examDetail">Edu_FreeExamDtl object</param>
        public static void Cancel_FreeExamDtl(Edu_FreeExamDtl examDetail)
        {
            // Sends the key and the object's current Canceled value as they are, so the caller
            // sets the flag on the object before calling.
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("Cancel_FreeExamDtl", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FreeExamDtl_ID", examDetail.FreeExamDtl_ID);
            cmd.Parameters.AddWithValue("@FreeExamDtl_Canceled", examDetail.FreeExamDtl_Canceled);
            cnn.Open();
            cmd.ExecuteNonQuery();
            cnn.Close();
        }
        #endregion Cancel Method

        #region Exists FreeExamDtl
        /// <summary>
        /// Exists FreeExamDtl
        /// </summary>
        /// <param name="FreeExamDtl_FreeExam_Ref">FreeExamDtl_FreeExam_Ref</param>
        /// <returns>bool</returns>
        public static bool ExistsFreeExamDtl(Int64 FreeExamDtl_FreeExam_Ref, Int64 FreeExamDtl_Customer_Ref, Int64 FreeExamDtl_ID)
        {
            // Remains false when the procedure returns no row.
            bool returnValue = false;
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("ExistsFreeExamDtl", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FreeExamDtl_FreeExam_Ref", FreeExamDtl_FreeExam_Ref);
            cmd.Parameters.AddWithValue("@FreeExamDtl_Customer_Ref", FreeExamDtl_Customer_Ref);
            cmd.Parameters.AddWithValue("@FreeExamDtl_ID", FreeExamDtl_ID);
            cnn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                // Only the first column of the first row counts: a bit or any nonzero number gives
                // true, while DBNull would throw InvalidCastException.
                returnValue = Convert.ToBoolean(reader[0]);
            }
            reader.Close();
            cnn.Close();
            return returnValue;
        }
        #endregion

        #region ExistsFreeExamDtlSession
        /// <summary>
        /// Same pattern as ExistsFreeExamDtl but keyed by session reference instead of parent free
        /// exam: it sends the session, customer and detail keys and returns the first column of the
        /// first row as a bool. The result is false when there is no row, true for a nonzero or
        /// true bit value, and a NULL value throws.
        /// </summary>
        public static bool ExistsFreeExamDtlSession(Int64 FreeExamDtl_FreeExamSession_Ref, Int64 FreeExamDtl_Customer_Ref, Int64 FreeExamDtl_ID)
        {
            bool returnValue = false;
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("ExistsFreeExamDtlSession", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FreeExamDtl_FreeExamSession_Ref", FreeExamDtl_FreeExamSession_Ref);
            cmd.Parameters.AddWithValue("@FreeExamDtl_Customer_Ref", FreeExamDtl_Customer_Ref);
            cmd.Parameters.AddWithValue("@FreeExamDtl_ID", FreeExamDtl_ID);
            cnn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                returnValue = Convert.ToBoolean(reader[0]);
            }
            reader.Close();
            cnn.Close();
            return returnValue;
        }
        #endregion

        #region GetRemainFreeExamDtl
        /// <summary>
        /// Calls the scalar SQL function dbo.fncGetRemainFreeExamDtl through plain text rather than
        /// a stored procedure. It returns its value as a decimal, or 0 if nothing is read.
        /// </summary>
        public static decimal fncGetRemainFreeExamDtl(Int64 FreeExamDtl_ID)
        {
            decimal returnValue = 0;
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // The command type stays at the default Text, and the key still travels as a bound
            // parameter rather than being pasted into the SQL.
            SqlCommand cmd = new SqlCommand("Select dbo.fncGetRemainFreeExamDtl(@FreeExamDtl_ID)", cnn);
            cmd.Parameters.AddWithValue("@FreeExamDtl_ID", FreeExamDtl_ID);
            cnn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                // A SELECT of a scalar function returns one row. If the function yields NULL,
                // Convert.ToDecimal throws InvalidCastException rather than returning 0.
                returnValue = Convert.ToDecimal(reader[0]);
            }
            cnn.Close();
            return returnValue;
        }
        #endregion

        #region CanDelete Method
        /// <summary>
        /// return the can delete
        /// </summary>
        /// <param name="FreeExamDtl_ID">FreeExamDtl_ID (primary key)</param>
        /// <returns>string</returns>
        public static string CanDeleteFreeExamDtl(Int64 FreeExamDtl_ID)
        {
            // Stays empty when the procedure returns no row.
            string returnValue = "";
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("CanDeleteFreeExamDtl", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FreeExamDtl_ID", FreeExamDtl_ID);
            cnn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                // Convert.ToString maps DBNull to an empty string, so a NULL result looks the same
                // as no row.
                returnValue = Convert.ToString(reader[0]);
            }
            reader.Close();
            cnn.Close();
            return returnValue;
        }
        #endregion

        #region SelectEdu_FreeExamDtlCondition
        /// <summary>
        /// Reads a one-character code from the procedure's first column and returns a space when no
        /// row comes back. Convert.ToChar accepts a single-character string or a numeric code, e.g.
        /// "A" gives 'A' and 65 also gives 'A'. A longer or empty string throws FormatException,
        /// and DBNull throws InvalidCastException.
        /// </summary>
        public static char SelectEdu_FreeExamDtlCondition(long FreeExamDtl_ID)
        {
            char returnValue = ' ';
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectEdu_FreeExamDtlCondition", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FreeExamDtl_ID", FreeExamDtl_ID);
            cnn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                returnValue = Convert.ToChar(reader[0]);
            }
            // Closing the connection also closes the open reader.
            cnn.Close();
            return returnValue;
        }
        #endregion SelectEdu_FreeExamDtlCondition
    }
    #endregion

    #endregion

}
