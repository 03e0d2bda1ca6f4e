/*
 * Maps one free-exam row to a plain object and provides static methods that delete, insert,
 * update, read and check the deletability of that row through named stored procedures. Each method
 * builds its own SqlConnection from the "DefaultConnection" connection string, opens it just
 * before executing and closes it afterwards, so calls share no connection or state. Insert writes
 * the key the procedure returns back into the caller's object. That key is what update and the
 * select methods use to address the same row later. A nullable date that is unset travels as
 * DBNull, and on read a NULL column leaves the property at its default.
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

    #region Edu_FreeExam Table

    /// <summary>
    /// In-memory copy of one free-exam row; the static methods below either fill it from the
    /// database or send its properties as stored procedure parameters.
    /// </summary>
    public class Edu_FreeExam
    {
        /// <summary>
        /// Primary key; stays 0 on a new object until InsertEdu_FreeExam sets it from the
        /// procedure's return value.
        /// </summary>
        public long FreeExam_ID { get; set; }
        /// <summary>
        /// Branch, term, exam and department keys are plain longs, so an unset reference is sent as
        /// 0 rather than NULL.
        /// </summary>
        public long FreeExam_Branch_Ref { get; set; }
        public long FreeExam_Term_Ref { get; set; }
        public long FreeExam_Exam_Ref { get; set; }
        public long FreeExam_Department_Ref { get; set; }
        public string FreeExam_Name { get; set; }
        public int FreeExam_Capacity { get; set; }
        /// <summary>
        /// Nullable so that an unset date can be sent as DBNull and a NULL column can be read back
        /// as null.
        /// </summary>
        public DateTime? FreeExam_Date { get; set; }
        /// <summary>
        /// The time of day is held as text, apart from the date, and is passed to the procedure
        /// unchanged.
        /// </summary>
        public string FreeExam_Time { get; set; }
        public DateTime? FreeExam_ResultDate { get; set; }
        public string FreeExam_ResultTime { get; set; }
        public string FreeExam_Address { get; set; }
        public decimal FreeExam_Price { get; set; }
        public int FreeExam_SessionCount { get; set; }
        public int FreeExam_SessionDuration { get; set; }
        #region Delete Method
        /// <summary>
        /// Deletes a row from the Edu_FreeExam table. 
        /// </summary>
        /// <param name="FreeExam_ID">FreeExam_ID (primary key)</param>
        /// <returns>Number of rows effected</returns>
        public static int DeleteEdu_FreeExam(Int64 FreeExam_ID)
        {
            // A new connection per call; it is closed at the end of the method rather than kept
            // for reuse.
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeleteEdu_FreeExam", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FreeExam_ID", FreeExam_ID);
            cnn.Open();
            // ExecuteNonQuery reports affected rows, e.g. 1 when the key matched one row and 0
            // when no row has that key; it gives -1 if the procedure suppresses row counts.
            int returnValue = cmd.ExecuteNonQuery();
            cnn.Close();
            return returnValue;
        }
        #endregion

        #region Insert Method
        /// <summary>
        /// Inserts a row in the Edu_FreeExam table. 
        /// </summary>
        /// <param name="exam">Edu_FreeExam object</param>
        public static void InsertEdu_FreeExam(ref Edu_FreeExam exam)
        {
            // The object comes in by ref, and its FreeExam_ID is overwritten once the procedure
            // has run.
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertEdu_FreeExam", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FreeExam_Term_Ref", exam.FreeExam_Term_Ref);
            cmd.Parameters.AddWithValue("@FreeExam_Branch_Ref", exam.FreeExam_Branch_Ref);
            cmd.Parameters.AddWithValue("@FreeExam_Department_Ref", exam.FreeExam_Department_Ref);
            cmd.Parameters.AddWithValue("@FreeExam_Exam_Ref", exam.FreeExam_Exam_Ref);
            cmd.Parameters.AddWithValue("@FreeExam_Name", exam.FreeExam_Name);
            cmd.Parameters.AddWithValue("@FreeExam_Capacity", exam.FreeExam_Capacity);
            // Casting to object lets ?? choose DBNull.Value; ADO.NET treats a parameter whose
            // value is plain null as not supplied, so the procedure would fail instead of storing
            // NULL.
            cmd.Parameters.AddWithValue("@FreeExam_Date", (object)exam.FreeExam_Date ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@FreeExam_Time", exam.FreeExam_Time);
            cmd.Parameters.AddWithValue("@FreeExam_ResultDate", (object)exam.FreeExam_ResultDate ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@FreeExam_ResultTime", exam.FreeExam_ResultTime);
            cmd.Parameters.AddWithValue("@FreeExam_Address", exam.FreeExam_Address);
            cmd.Parameters.AddWithValue("@FreeExam_Price", exam.FreeExam_Price);
            cmd.Parameters.AddWithValue("@FreeExam_SessionCount", exam.FreeExam_SessionCount);
            cmd.Parameters.AddWithValue("@FreeExam_SessionDuration", exam.FreeExam_SessionDuration);
            // A ReturnValue parameter captures the number the procedure hands back with RETURN,
            // here expected to be the new key.
            SqlParameter parReturn = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            parReturn.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(parReturn);
            cnn.Open();
            cmd.ExecuteNonQuery();
            // Read only after ExecuteNonQuery, because ADO.NET fills return parameters after
            // execution. For example, a procedure that returns 42 leaves exam.FreeExam_ID equal to
            // 42.
            exam.FreeExam_ID = Convert.ToInt64(parReturn.Value);
            cnn.Close();
        }
        #endregion

        #region Update Method
        /// <summary>
        /// Updates a row in the Edu_FreeExam table. 
        /// </summary>
        /// <param name="exam">Edu_FreeExam object</param>
        public static void UpdateEdu_FreeExam(Edu_FreeExam exam)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdateEdu_FreeExam", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            // The key picks the row to change, so the object must carry an ID from an earlier
            // insert or select.
            cmd.Parameters.AddWithValue("@FreeExam_ID", exam.FreeExam_ID);
            cmd.Parameters.AddWithValue("@FreeExam_Term_Ref", exam.FreeExam_Term_Ref);
            cmd.Parameters.AddWithValue("@FreeExam_Department_Ref", exam.FreeExam_Department_Ref);
            cmd.Parameters.AddWithValue("@FreeExam_Exam_Ref", exam.FreeExam_Exam_Ref);
            cmd.Parameters.AddWithValue("@FreeExam_Name", exam.FreeExam_Name);
            cmd.Parameters.AddWithValue("@FreeExam_Capacity", exam.FreeExam_Capacity);
            cmd.Parameters.AddWithValue("@FreeExam_Date", (object)exam.FreeExam_Date ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@FreeExam_Time", exam.FreeExam_Time);
            cmd.Parameters.AddWithValue("@FreeExam_ResultDate", (object)exam.FreeExam_ResultDate ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@FreeExam_ResultTime", exam.FreeExam_ResultTime);
            cmd.Parameters.AddWithValue("@FreeExam_Address", exam.FreeExam_Address);
            cmd.Parameters.AddWithValue("@FreeExam_Price", exam.FreeExam_Price);
            cmd.Parameters.AddWithValue("@FreeExam_SessionCount", exam.FreeExam_SessionCount);
            cmd.Parameters.AddWithValue("@FreeExam_SessionDuration", exam.FreeExam_SessionDuration);
            // The outcome of ExecuteNonQuery is ignored, so an ID that matches no row raises no
            // error.
            cnn.Open();
            cmd.ExecuteNonQuery();
            cnn.Close();
        }
        #endregion

        #region Select Method
        /// <summary>
        /// Retrieves information from the Edu_FreeExam table. 
        /// </summary>
        /// <param name="FreeExam_ID">FreeExam_ID (primary key)</param>
        /// <returns>Edu_FreeExam object</returns>
        public static Edu_FreeExam SelectEdu_FreeExam(Int64 FreeExam_ID)
        {
            // Created up front so that a key with no matching row still returns an object. Its ID
            // is 0, its numbers are 0 and its strings and dates are null.
            Edu_FreeExam exam = new Edu_FreeExam();
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectEdu_FreeExam", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FreeExam_ID", FreeExam_ID);
            cnn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            // Only the first row is read; any further rows the procedure returns are ignored.
            if (reader.Read())
            {
                // Each column is checked against DBNull before conversion, since Convert would
                // throw on DBNull; a NULL column keeps the property's default.
                if (reader["FreeExam_SessionCount"] != DBNull.Value) exam.FreeExam_SessionCount = Convert.ToInt32(reader["FreeExam_SessionCount"]);
                if (reader["FreeExam_SessionDuration"] != DBNull.Value) exam.FreeExam_SessionDuration = Convert.ToInt32(reader["FreeExam_SessionDuration"]);
                if (reader["FreeExam_Capacity"] != DBNull.Value) exam.FreeExam_Capacity = Convert.ToInt32(reader["FreeExam_Capacity"]);
                if (reader["FreeExam_Price"] != DBNull.Value) exam.FreeExam_Price = Convert.ToDecimal(reader["FreeExam_Price"]);
                // Convert.ToDateTime yields a DateTime that is implicitly wrapped into the
                // nullable property.
                if (reader["FreeExam_Date"] != DBNull.Value) exam.FreeExam_Date = Convert.ToDateTime(reader["FreeExam_Date"]);
                if (reader["FreeExam_ResultDate"] != DBNull.Value) exam.FreeExam_ResultDate = Convert.ToDateTime(reader["FreeExam_ResultDate"]);
                if (reader["FreeExam_ID"] != DBNull.Value) exam.FreeExam_ID = Convert.ToInt64(reader["FreeExam_ID"]);
                if (reader["FreeExam_Term_Ref"] != DBNull.Value) exam.FreeExam_Term_Ref = Convert.ToInt64(reader["FreeExam_Term_Ref"]);
                if (reader["FreeExam_Branch_Ref"] != DBNull.Value) exam.FreeExam_Branch_Ref = Convert.ToInt64(reader["FreeExam_Branch_Ref"]);
                if (reader["FreeExam_Department_Ref"] != DBNull.Value) exam.FreeExam_Department_Ref = Convert.ToInt64(reader["FreeExam_Department_Ref"]);
                if (reader["FreeExam_Exam_Ref"] != DBNull.Value) exam.FreeExam_Exam_Ref = Convert.ToInt64(reader["FreeExam_Exam_Ref"]);
                if (reader["FreeExam_Time"] != DBNull.Value) exam.FreeExam_Time = Convert.ToString(reader["FreeExam_Time"]);
                if (reader["FreeExam_ResultTime"] != DBNull.Value) exam.FreeExam_ResultTime = Convert.ToString(reader["FreeExam_ResultTime"]);
                if (reader["FreeExam_Name"] != DBNull.Value) exam.FreeExam_Name = Convert.ToString(reader["FreeExam_Name"]);
                if (reader["FreeExam_Address"] != DBNull.Value) exam.FreeExam_Address = Convert.ToString(reader["FreeExam_Address"]);
            }
            reader.Close();
            cnn.Close();
            return exam;
        }
        #endregion

        #region Select Method to datatable
        /// <summary>
        /// Retrieves information from the Edu_FreeExam table. 
        /// </summary>
        /// <param name="FreeExam_ID">FreeExam_ID (primary key)</param>
        /// <returns>DataTable</returns>
        public static DataTable SelectEdu_FreeExamDT(Int64 FreeExam_ID)
        {
            // The DataTable takes the procedure's name, and Fill creates its columns from whatever
            // the procedure returns.
            DataTable exam = new DataTable("SelectEdu_FreeExam");
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectEdu_FreeExam", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FreeExam_ID", FreeExam_ID);
            SqlDataAdapter da = new SqlDataAdapter(cmd);
            // Because the connection is opened explicitly, Fill leaves it open, and it is closed
            // on the next line.
            cnn.Open();
            da.Fill(exam);
            cnn.Close();
            return exam;
        }
        #endregion

        #region CanDelete Method
        /// <summary>
        /// return the can delete
        /// </summary>
        /// <param name="FreeExam_ID">FreeExam_ID (primary key)</param>
        /// <returns>string</returns>
        public static string CanDeleteFreeExam(Int64 FreeExam_ID)
        {
            // Stays empty when the procedure returns no row.
            string returnValue = "";
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("CanDeleteFreeExam", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@FreeExam_ID", FreeExam_ID);
            cnn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                // Only the first column of the first row is used. Convert.ToString turns DBNull
                // into an empty string, so a NULL result cannot be told apart from no row.
                returnValue = Convert.ToString(reader[0]);
            }
            reader.Close();
            cnn.Close();
            return returnValue;
        }
        #endregion

    }
    #endregion

    #endregion

}
