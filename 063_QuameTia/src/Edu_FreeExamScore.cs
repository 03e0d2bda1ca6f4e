/*
 * Stores and reads the score rows linked to free exam detail records, using named stored
 * procedures on the DefaultConnection database. Edu_FreeExamScore is both the row object and the
 * holder of static methods. Each method opens its own connection, runs one procedure and closes
 * the connection in a finally block, so no connection outlives a call. InsertEdu_FreeExamScore
 * writes the new key back onto the passed object, which can then be passed to
 * UpdateEdu_FreeExamScore or whose key can be passed to Calculate_FreeExamScore. Reads come back
 * either as typed objects or as a DataTable from the same procedure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    public class Edu_FreeExamScore
    {
        #region Properties

        public long FreeExamScore_ID { set; get; }
        public long FreeExamScore_FreeExamDtl_Ref { set; get; }
        public long FreeExamScore_ExamScore_Ref { set; get; }
        public float FreeExamScore_Score { set; get; }
        /// <summary>
        /// ExamScore_Type and ExamScore_FinalScore are not read by SelectAllEdu_FreeExamScore, so
        /// objects built there keep 0 and false in them.
        /// </summary>
        public byte ExamScore_Type { set; get; }
        public bool ExamScore_FinalScore { set; get; }
        /// <summary>
        /// The ExamScore_ fields hold joined data that is only read, never sent to the database by
        /// any method here.
        /// </summary>
        public string ExamScore_Name { set; get; }
        public string ExamScore_LName { set; get; }
        public float ExamScore_TopOfScore { set; get; }

        #endregion

        #region Public Methods
        /// <summary>
        /// Removes score rows by the exam's ID, not by a score ID. It returns ExecuteNonQuery's
        /// count, which is the rows the server reports as affected, or -1 when the procedure turns
        /// row counts off.
        /// </summary>
        public static int DeleteEdu_FreeExamScore(long FreeExam_ID)
        {
            // If the DefaultConnection entry is absent, the indexer yields null and reading
            // ConnectionString throws before any database work starts.
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCommand = new SqlCommand("DeleteEdu_FreeExamScore", sqlConnection);
            sqlCommand.CommandType = CommandType.StoredProcedure;

            sqlCommand.Parameters.AddWithValue("@FreeExam_ID", FreeExam_ID);

            sqlConnection.Open();
            try
            {
                return sqlCommand.ExecuteNonQuery();
            }
            finally
            {
                sqlConnection.Close();
            }
        }
        /// <summary>
        /// Only the two references and the score are sent. Any ID or ExamScore_ values already on
        /// the object are ignored.
        /// </summary>
        public static void InsertEdu_FreeExamScore(ref Edu_FreeExamScore score)
        {
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCommand = new SqlCommand("InsertEdu_FreeExamScore", sqlConnection);
            sqlCommand.CommandType = CommandType.StoredProcedure;

            sqlCommand.Parameters.AddWithValue("@FreeExamScore_FreeExamDtl_Ref", score.FreeExamScore_FreeExamDtl_Ref);
            sqlCommand.Parameters.AddWithValue("@FreeExamScore_ExamScore_Ref", score.FreeExamScore_ExamScore_Ref);
            sqlCommand.Parameters.AddWithValue("@FreeExamScore_Score", score.FreeExamScore_Score);
            // The procedure's RETURN value is taken as the new key. It is only filled in once
            // ExecuteNonQuery has finished, so reading it must stay after that call.
            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
            returnValue.Direction = ParameterDirection.ReturnValue;
            sqlCommand.Parameters.Add(returnValue);

            sqlConnection.Open();
            try
            {
                sqlCommand.ExecuteNonQuery();
                // The key is written onto the caller's object. If the procedure returns 42,
                // score.FreeExamScore_ID becomes 42.
                score.FreeExamScore_ID = Convert.ToInt64(returnValue.Value);
            }
            finally
            {
                sqlConnection.Close();
            }
        }
        /// <summary>
        /// Changes only the score value of the row named by FreeExamScore_ID. Both references stay
        /// as they are, whatever the object holds.
        /// </summary>
        public static void UpdateEdu_FreeExamScore(Edu_FreeExamScore score)
        {
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCommand = new SqlCommand("UpdateEdu_FreeExamScore", sqlConnection);
            sqlCommand.CommandType = CommandType.StoredProcedure;

            sqlCommand.Parameters.AddWithValue("@FreeExamScore_ID", score.FreeExamScore_ID);
            sqlCommand.Parameters.AddWithValue("@FreeExamScore_Score", score.FreeExamScore_Score);

            sqlConnection.Open();
            try
            {
                sqlCommand.ExecuteNonQuery();
            }
            finally
            {
                sqlConnection.Close();
            }
        }
        /// <summary>
        /// All three filters are optional and can be combined. A filter left null is not sent at
        /// all, rather than sent as NULL. For example, passing only FreeExamScore_ExamScore_Ref = 7
        /// adds just that one parameter to the call.
        /// </summary>
        public static List<Edu_FreeExamScore> SelectAllEdu_FreeExamScore(long? FreeExamDtl_FreeExam_Ref = null, long? FreeExamScore_FreeExamDtl_Ref = null, long? FreeExamScore_ExamScore_Ref = null)
        {
            List<Edu_FreeExamScore> returnVal = new List<Edu_FreeExamScore>();
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCommand = new SqlCommand("SelectAllEdu_FreeExamScore", sqlConnection);
            sqlCommand.CommandType = CommandType.StoredProcedure;

            if (FreeExamDtl_FreeExam_Ref != null) { sqlCommand.Parameters.AddWithValue("@FreeExamDtl_FreeExam_Ref", FreeExamDtl_FreeExam_Ref); }
            if (FreeExamScore_FreeExamDtl_Ref != null) { sqlCommand.Parameters.AddWithValue("@FreeExamScore_FreeExamDtl_Ref", FreeExamScore_FreeExamDtl_Ref); }
            if (FreeExamScore_ExamScore_Ref != null) { sqlCommand.Parameters.AddWithValue("@FreeExamScore_ExamScore_Ref", FreeExamScore_ExamScore_Ref); }

            sqlConnection.Open();
            SqlDataReader sqlDataReader = null;
            try
            {
            sqlDataReader = sqlCommand.ExecuteReader();

            // Every listed column must exist in the result set, because the reader's name indexer
            // throws for an unknown name. A NULL column leaves the property at its default, 0 or
            // null.
            while (sqlDataReader.Read())
            {
                Edu_FreeExamScore current = new Edu_FreeExamScore();
                if (sqlDataReader["FreeExamScore_Score"] != System.DBNull.Value) { current.FreeExamScore_Score = Convert.ToSingle(sqlDataReader["FreeExamScore_Score"]); }
                if (sqlDataReader["FreeExamScore_ID"] != System.DBNull.Value) { current.FreeExamScore_ID = Convert.ToInt64(sqlDataReader["FreeExamScore_ID"]); }
                if (sqlDataReader["FreeExamScore_FreeExamDtl_Ref"] != System.DBNull.Value) { current.FreeExamScore_FreeExamDtl_Ref = Convert.ToInt64(sqlDataReader["FreeExamScore_FreeExamDtl_Ref"]); }
                if (sqlDataReader["FreeExamScore_ExamScore_Ref"] != System.DBNull.Value) { current.FreeExamScore_ExamScore_Ref = Convert.ToInt64(sqlDataReader["FreeExamScore_ExamScore_Ref"]); }
                if (sqlDataReader["ExamScore_Name"] != System.DBNull.Value) { current.ExamScore_Name = Convert.ToString(sqlDataReader["ExamScore_Name"]); }
                if (sqlDataReader["ExamScore_LName"] != System.DBNull.Value) { current.ExamScore_LName = Convert.ToString(sqlDataReader["ExamScore_LName"]); }
                if (sqlDataReader["ExamScore_TopOfScore"] != System.DBNull.Value) { current.ExamScore_TopOfScore = Convert.ToSingle(sqlDataReader["ExamScore_TopOfScore"]); }
                returnVal.Add(current);
            }
            }
            finally
            {
                // The reader is closed before the connection. The null check covers the case where
                // ExecuteReader threw before the variable was assigned.
                if (sqlDataReader != null) { sqlDataReader.Close(); }
                sqlConnection.Close();
            }
            return returnVal;
        }
        /// <summary>
        /// Runs the same procedure with the same filters as SelectAllEdu_FreeExamScore. The columns
        /// are kept as the server returns them, with no per-column NULL handling or conversion.
        /// </summary>
        public static DataTable SelectAllEdu_FreeExamScoreDT(long? FreeExamDtl_FreeExam_Ref = null, long? FreeExamScore_FreeExamDtl_Ref = null, long? FreeExamScore_ExamScore_Ref = null)
        {
            DataTable returnVal = new DataTable("SelectAllEdu_FreeExamScore");
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCommand = new SqlCommand("SelectAllEdu_FreeExamScore", sqlConnection);
            sqlCommand.CommandType = CommandType.StoredProcedure;
            if (FreeExamDtl_FreeExam_Ref != null) { sqlCommand.Parameters.AddWithValue("@FreeExamDtl_FreeExam_Ref", FreeExamDtl_FreeExam_Ref); }
            if (FreeExamScore_FreeExamDtl_Ref != null) { sqlCommand.Parameters.AddWithValue("@FreeExamScore_FreeExamDtl_Ref", FreeExamScore_FreeExamDtl_Ref); }
            if (FreeExamScore_ExamScore_Ref != null) { sqlCommand.Parameters.AddWithValue("@FreeExamScore_ExamScore_Ref", FreeExamScore_ExamScore_Ref); }
            SqlDataAdapter sqlDataAdapter = new SqlDataAdapter(sqlCommand);
            // The connection is opened here, so Fill leaves it open and the finally block is what
            // closes it.
            sqlConnection.Open();
            try
            {
                sqlDataAdapter.Fill(returnVal);
            }
            finally
            {
                sqlConnection.Close();
            }
            return returnVal;
        }
        /// <summary>
        /// Runs the calculation procedure for one score row and returns the affected-row count in
        /// the same way as DeleteEdu_FreeExamScore. What gets computed is decided inside the
        /// procedure.
        /// </summary>
        public static int Calculate_FreeExamScore(long FreeExamScore_ID)
        {
            SqlConnection sqlConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCommand = new SqlCommand("Calculate_FreeExamScore", sqlConnection);
            sqlCommand.CommandType = CommandType.StoredProcedure;
            
            sqlCommand.Parameters.AddWithValue("@FreeExamScore_ID", FreeExamScore_ID);
            
            sqlConnection.Open();
            try
            {
                return sqlCommand.ExecuteNonQuery();
            }
            finally
            {
                sqlConnection.Close();
            }
        }

        #endregion
    }
}
