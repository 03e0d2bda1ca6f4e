/*
 * Maps rows describing one scoring component of an exam onto a plain property object and pairs it
 * with static methods that each call one stored procedure. Every method reads the
 * "DefaultConnection" connection string from configuration, binds its arguments by parameter name
 * and opens a connection for that single call, so no connection or transaction is shared between
 * methods. Row readers copy each column into the matching property only when it is not DBNull, so
 * a null column leaves the property at its CLR default. InsertEdu_ExamScore writes the new key
 * back into the object it was given. A check such as CanDeleteExamScore and the delete it guards
 * run on separate connections, so nothing here makes such a pair atomic.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    /// <summary>
    /// Data holder for one scoring component of an exam plus static wrappers that each open their
    /// own connection, run one stored procedure and close it. The non-query wrappers close in a
    /// finally block; the reader wrappers close only on the success path, so an exception from
    /// Open or Execute there skips Close.
    /// </summary>
    public class Edu_ExamScore
    {
        /// <summary>
        /// Key of the row; stays 0 on a new object until InsertEdu_ExamScore fills it, and is the
        /// key UpdateEdu_ExamScore sends to pick the row.
        /// </summary>
        public long ExamScore_ID { get; set; }

        /// <summary>
        /// Key of the owning exam; SelectAllEdu_ExamScore and SelectAllEdu_ExamScoreDT pass their
        /// argument under this parameter name.
        /// </summary>
        public long ExamScore_Exam_Ref { get; set; }

        public string ExamScore_Name { get; set; }

        public string ExamScore_LName { get; set; }

        public bool ExamScore_ShowFa { get; set; }

        public bool ExamScore_ShowEn { get; set; }

        /// <summary>
        /// Held as a 32-bit float; the readers convert the column with Convert.ToSingle, so a wider
        /// numeric column loses precision here.
        /// </summary>
        public float ExamScore_TopOfScore { get; set; }

        /// <summary>
        /// A byte, so the readers' Convert.ToByte throws OverflowException for a stored value
        /// outside 0 to 255.
        /// </summary>
        public byte ExamScore_Type { get; set; }

        /// <summary>
        /// Sent on insert and update; ExistsExamScoreCalcParam takes a value of the same name along
        /// with a score ID and an exam ID.
        /// </summary>
        public string ExamScore_CalcParam { get; set; }

        public string ExamScore_Formula { get; set; }
        
        public string ExamScore_FormulaDesc { get; set; }

        /// <summary>
        /// Sent on insert and update; IncreaseEdu_ExamScoreOrder and DecreaseEdu_ExamScoreOrder
        /// change it on the server from the ID alone, so a loaded object holds a stale value after
        /// either call until it is read again.
        /// </summary>
        public int ExamScore_Order { get; set; }

        public bool ExamScore_FinalScore { get; set; }

        public bool ExamScore_ShowTranscript { get; set; }

        /// <summary>
        /// Returns ExecuteNonQuery's count: 0 when no row matched, and -1 if the procedure turns
        /// row counts off with SET NOCOUNT ON.
        /// </summary>
        public static int DeleteEdu_ExamScore(long ExamScore_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeleteEdu_ExamScore", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@ExamScore_ID", ExamScore_ID);
            try
            {
                myConnection.Open();
                return myCommand.ExecuteNonQuery();
            }
            finally
            {
                myConnection.Close();
            }
        }

        /// <summary>
        /// Sends every property except the ID, then copies the procedure's return value into
        /// score.ExamScore_ID, so the same object can be passed straight to UpdateEdu_ExamScore
        /// afterwards.
        /// </summary>
        public static void InsertEdu_ExamScore(ref Edu_ExamScore score)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertEdu_ExamScore", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@ExamScore_Exam_Ref", score.ExamScore_Exam_Ref);
            // A string property left null is sent as a C# null, which SqlClient treats as a
            // parameter not supplied rather than as DBNull, so the call fails unless the procedure
            // declares a default for it.
            myCommand.Parameters.AddWithValue("@ExamScore_Name", score.ExamScore_Name);
            myCommand.Parameters.AddWithValue("@ExamScore_LName", score.ExamScore_LName);
            myCommand.Parameters.AddWithValue("@ExamScore_ShowFa", score.ExamScore_ShowFa);
            myCommand.Parameters.AddWithValue("@ExamScore_ShowEn", score.ExamScore_ShowEn);
            myCommand.Parameters.AddWithValue("@ExamScore_TopOfScore", score.ExamScore_TopOfScore);
            myCommand.Parameters.AddWithValue("@ExamScore_Type", score.ExamScore_Type);
            myCommand.Parameters.AddWithValue("@ExamScore_CalcParam", score.ExamScore_CalcParam);
            myCommand.Parameters.AddWithValue("@ExamScore_Formula", score.ExamScore_Formula);
            myCommand.Parameters.AddWithValue("@ExamScore_FormulaDesc", score.ExamScore_FormulaDesc);
            myCommand.Parameters.AddWithValue("@ExamScore_Order", score.ExamScore_Order);
            myCommand.Parameters.AddWithValue("@ExamScore_FinalScore", score.ExamScore_FinalScore);
            myCommand.Parameters.AddWithValue("@ExamScore_ShowTranscript", score.ExamScore_ShowTranscript);
            // The key comes back through the procedure's RETURN value, which SQL Server limits to
            // int, so this BigInt parameter never holds more than a 32-bit key.
            SqlParameter outPutParameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            outPutParameter.Direction = ParameterDirection.ReturnValue;
            myCommand.Parameters.Add(outPutParameter);
            try
            {
                myConnection.Open();
                myCommand.ExecuteNonQuery();
                // Read only after ExecuteNonQuery, since a ReturnValue parameter is filled when
                // the call completes; a procedure that ends without an explicit RETURN yields 0,
                // which then becomes the ID.
                score.ExamScore_ID = Convert.ToInt64(outPutParameter.Value);
            }
            finally
            {
                myConnection.Close();
            }
        }

        /// <summary>
        /// Sends every property, so one that was never set on the object overwrites its column with
        /// the default, for example an unset ExamScore_Order writes 0; load the row with
        /// SelectEdu_ExamScore before changing a few fields.
        /// </summary>
        public static void UpdateEdu_ExamScore(Edu_ExamScore score)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdateEdu_ExamScore", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@ExamScore_ID", score.ExamScore_ID);
            myCommand.Parameters.AddWithValue("@ExamScore_Exam_Ref", score.ExamScore_Exam_Ref);
            myCommand.Parameters.AddWithValue("@ExamScore_Name", score.ExamScore_Name);
            myCommand.Parameters.AddWithValue("@ExamScore_LName", score.ExamScore_LName);
            myCommand.Parameters.AddWithValue("@ExamScore_ShowFa", score.ExamScore_ShowFa);
            myCommand.Parameters.AddWithValue("@ExamScore_ShowEn", score.ExamScore_ShowEn);
            myCommand.Parameters.AddWithValue("@ExamScore_TopOfScore", score.ExamScore_TopOfScore);
            myCommand.Parameters.AddWithValue("@ExamScore_Type", score.ExamScore_Type);
            myCommand.Parameters.AddWithValue("@ExamScore_CalcParam", score.ExamScore_CalcParam);
            myCommand.Parameters.AddWithValue("@ExamScore_Formula", score.ExamScore_Formula);
            myCommand.Parameters.AddWithValue("@ExamScore_FormulaDesc", score.ExamScore_FormulaDesc);
            myCommand.Parameters.AddWithValue("@ExamScore_Order", score.ExamScore_Order);
            myCommand.Parameters.AddWithValue("@ExamScore_FinalScore", score.ExamScore_FinalScore);
            myCommand.Parameters.AddWithValue("@ExamScore_ShowTranscript", score.ExamScore_ShowTranscript);
            try
            {
                myConnection.Open();
                myCommand.ExecuteNonQuery();
            }
            finally
            {
                myConnection.Close();
            }
        }

        /// <summary>
        /// Builds a new object per row in the order the procedure returns them; an exam with no
        /// scores gives an empty list, never null.
        /// </summary>
        public static List<Edu_ExamScore> SelectAllEdu_ExamScore(long ExamScore_Exam_Ref)
        {
            List<Edu_ExamScore> EdulExamScoreList = new List<Edu_ExamScore>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllEdu_ExamScore", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@ExamScore_Exam_Ref", ExamScore_Exam_Ref);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            while (myReader.Read())
            {
                Edu_ExamScore edu_ExamScore = new Edu_ExamScore();
                // Columns are looked up by name, so a result set missing any of these columns
                // makes the indexer throw IndexOutOfRangeException before the row is added.
                if (myReader["ExamScore_Type"] != DBNull.Value)
                    edu_ExamScore.ExamScore_Type = Convert.ToByte(myReader["ExamScore_Type"]);
                if (myReader["ExamScore_Order"] != DBNull.Value)
                    edu_ExamScore.ExamScore_Order = Convert.ToInt32(myReader["ExamScore_Order"]);
                if (myReader["ExamScore_TopOfScore"] != DBNull.Value)
                    edu_ExamScore.ExamScore_TopOfScore = Convert.ToSingle(myReader["ExamScore_TopOfScore"]);
                if (myReader["ExamScore_ShowFa"] != DBNull.Value)
                    edu_ExamScore.ExamScore_ShowFa = Convert.ToBoolean(myReader["ExamScore_ShowFa"]);
                if (myReader["ExamScore_ShowEn"] != DBNull.Value)
                    edu_ExamScore.ExamScore_ShowEn = Convert.ToBoolean(myReader["ExamScore_ShowEn"]);
                if (myReader["ExamScore_ShowTranscript"] != DBNull.Value)
                    edu_ExamScore.ExamScore_ShowTranscript = Convert.ToBoolean(myReader["ExamScore_ShowTranscript"]);
                if (myReader["ExamScore_FinalScore"] != DBNull.Value)
                    edu_ExamScore.ExamScore_FinalScore = Convert.ToBoolean(myReader["ExamScore_FinalScore"]);
                
                if (myReader["ExamScore_ID"] != DBNull.Value)
                    edu_ExamScore.ExamScore_ID = Convert.ToInt64(myReader["ExamScore_ID"]);
                if (myReader["ExamScore_Exam_Ref"] != DBNull.Value)
                    edu_ExamScore.ExamScore_Exam_Ref = Convert.ToInt64(myReader["ExamScore_Exam_Ref"]);
                if (myReader["ExamScore_Name"] != DBNull.Value)
                    edu_ExamScore.ExamScore_Name = Convert.ToString(myReader["ExamScore_Name"]);
                if (myReader["ExamScore_LName"] != DBNull.Value)
                    edu_ExamScore.ExamScore_LName = Convert.ToString(myReader["ExamScore_LName"]);
                if (myReader["ExamScore_CalcParam"] != DBNull.Value)
                    edu_ExamScore.ExamScore_CalcParam = Convert.ToString(myReader["ExamScore_CalcParam"]);
                if (myReader["ExamScore_Formula"] != DBNull.Value)
                    edu_ExamScore.ExamScore_Formula = Convert.ToString(myReader["ExamScore_Formula"]);
                if (myReader["ExamScore_FormulaDesc"] != DBNull.Value)
                    edu_ExamScore.ExamScore_FormulaDesc = Convert.ToString(myReader["ExamScore_FormulaDesc"]);

                EdulExamScoreList.Add(edu_ExamScore);
            }
            // The reader is closed before the connection that carries it.
            myReader.Close();
            myConnection.Close();
            return EdulExamScoreList;
        }

        /// <summary>
        /// Runs the same procedure as SelectAllEdu_ExamScore but returns the raw result set, with
        /// columns named and typed as the procedure returns them instead of converted into
        /// properties.
        /// </summary>
        public static System.Data.DataTable SelectAllEdu_ExamScoreDT(long ExamScore_Exam_Ref)
        {
            System.Data.DataTable EdulExamScoreList = new System.Data.DataTable("SelectAllEdu_ExamScore");
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllEdu_ExamScore", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@ExamScore_Exam_Ref", ExamScore_Exam_Ref);
            SqlDataAdapter myAdapter = new SqlDataAdapter(myCommand);
            // SqlDataAdapter.Fill opens and closes a closed connection itself but leaves an
            // already open one open, so this explicit Open is why the Close below is needed.
            myConnection.Open();
            myAdapter.Fill(EdulExamScoreList);
            myConnection.Close();
            return EdulExamScoreList;
        }

        /// <summary>
        /// When no row matches, returns a new object with every property at its default,
        /// ExamScore_ID 0 included, rather than null.
        /// </summary>
        public static Edu_ExamScore SelectEdu_ExamScore(long ExamScore_ID)
        {
            Edu_ExamScore edu_ExamScore = new Edu_ExamScore();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectEdu_ExamScore", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@ExamScore_ID", ExamScore_ID);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                // Same by-name, DBNull-guarded copy as in SelectAllEdu_ExamScore, applied to the
                // first row only; any further rows are ignored.
                if (myReader["ExamScore_Type"] != DBNull.Value)
                    edu_ExamScore.ExamScore_Type = Convert.ToByte(myReader["ExamScore_Type"]);
                if (myReader["ExamScore_Order"] != DBNull.Value)
                    edu_ExamScore.ExamScore_Order = Convert.ToInt32(myReader["ExamScore_Order"]);
                if (myReader["ExamScore_TopOfScore"] != DBNull.Value)
                    edu_ExamScore.ExamScore_TopOfScore = Convert.ToSingle(myReader["ExamScore_TopOfScore"]);
                if (myReader["ExamScore_ShowFa"] != DBNull.Value)
                    edu_ExamScore.ExamScore_ShowFa = Convert.ToBoolean(myReader["ExamScore_ShowFa"]);
                if (myReader["ExamScore_ShowEn"] != DBNull.Value)
                    edu_ExamScore.ExamScore_ShowEn = Convert.ToBoolean(myReader["ExamScore_ShowEn"]);
                if (myReader["ExamScore_ShowTranscript"] != DBNull.Value)
                    edu_ExamScore.ExamScore_ShowTranscript = Convert.ToBoolean(myReader["ExamScore_ShowTranscript"]);
                if (myReader["ExamScore_FinalScore"] != DBNull.Value)
                    edu_ExamScore.ExamScore_FinalScore = Convert.ToBoolean(myReader["ExamScore_FinalScore"]);

                if (myReader["ExamScore_ID"] != DBNull.Value)
                    edu_ExamScore.ExamScore_ID = Convert.ToInt64(myReader["ExamScore_ID"]);
                if (myReader["ExamScore_Exam_Ref"] != DBNull.Value)
                    edu_ExamScore.ExamScore_Exam_Ref = Convert.ToInt64(myReader["ExamScore_Exam_Ref"]);
                if (myReader["ExamScore_Name"] != DBNull.Value)
                    edu_ExamScore.ExamScore_Name = Convert.ToString(myReader["ExamScore_Name"]);
                if (myReader["ExamScore_LName"] != DBNull.Value)
                    edu_ExamScore.ExamScore_LName = Convert.ToString(myReader["ExamScore_LName"]);
                if (myReader["ExamScore_CalcParam"] != DBNull.Value)
                    edu_ExamScore.ExamScore_CalcParam = Convert.ToString(myReader["ExamScore_CalcParam"]);
                if (myReader["ExamScore_Formula"] != DBNull.Value)
                    edu_ExamScore.ExamScore_Formula = Convert.ToString(myReader["ExamScore_Formula"]);
                if (myReader["ExamScore_FormulaDesc"] != DBNull.Value)
                    edu_ExamScore.ExamScore_FormulaDesc = Convert.ToString(myReader["ExamScore_FormulaDesc"]);
            }
            myReader.Close();
            myConnection.Close();
            return edu_ExamScore;
        }

        /// <summary>
        /// Passes only the ID; how the order moves and which neighbouring rows change is decided by
        /// the procedure, and the returned count covers every row it changes.
        /// </summary>
        public static int DecreaseEdu_ExamScoreOrder(long ExamScore_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DecreaseEdu_ExamScoreOrder", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@ExamScore_ID", ExamScore_ID);
            try
            {
                myConnection.Open();
                return myCommand.ExecuteNonQuery();
            }
            finally
            {
                myConnection.Close();
            }
        }

        /// <summary>
        /// Mirrors DecreaseEdu_ExamScoreOrder with the opposite procedure; the result is again
        /// ExecuteNonQuery's affected-row count.
        /// </summary>
        public static int IncreaseEdu_ExamScoreOrder(long ExamScore_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("IncreaseEdu_ExamScoreOrder", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@ExamScore_ID", ExamScore_ID);
            try
            {
                myConnection.Open();
                return myCommand.ExecuteNonQuery();
            }
            finally
            {
                myConnection.Close();
            }
        }

        /// <summary>
        /// Reads column 0 of the first row: no row gives false, a bit or number converts as nonzero
        /// true, and a DBNull value makes Convert.ToBoolean throw InvalidCastException.
        /// </summary>
        public static bool ExistsExamScoreCalcParam(string ExamScore_CalcParam, long ExamScore_ID, long Exam_ID)
        {
            bool b = false;
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("ExistsExamScoreCalcParam", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@ExamScore_CalcParam", ExamScore_CalcParam);
            myCommand.Parameters.AddWithValue("@ExamScore_ID", ExamScore_ID);
            myCommand.Parameters.AddWithValue("@Exam_ID", Exam_ID);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                b = Convert.ToBoolean(myReader[0]);
            }
            myReader.Close();
            myConnection.Close();
            return b;
        }

        /// <summary>
        /// Returns column 0 of the first row as text; both an empty result and a DBNull value give
        /// "", since Convert.ToString of DBNull.Value is the empty string, and the meaning of a
        /// non-empty string is set by the procedure.
        /// </summary>
        public static string CanDeleteExamScore(long ExamScore_ID){
            string s = "";
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("CanDeleteExamScore", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@ExamScore_ID", ExamScore_ID);
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            if (myReader.Read())
            {
                s = Convert.ToString(myReader[0]);
            }
            myReader.Close();
            myConnection.Close();
            return s;
        }
    }
}
