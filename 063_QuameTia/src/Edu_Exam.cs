/*
 * Maps exam rows to plain objects and moves them to and from SQL Server through stored procedures.
 * Each static method builds its own connection from the "DefaultConnection" connection string,
 * runs exactly one procedure by name, copies the results into Edu_Exam instances, a DataTable or a
 * string, and then closes the connection. The insert method writes the database-assigned key back
 * into the object it was given. The update method sends the same fields as the insert, except that
 * it sends the key in place of the company and branch references. The readers copy a column only
 * when it is not DBNull, so absent values keep the property defaults.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
   /// <summary>
   /// One exam record; the properties mirror the column names that the readers below look up by
   /// string, so renaming a property does not change what is read or written.
   /// </summary>
   public class Edu_Exam
    {
        public Edu_Exam() { }

        #region Members
        public long Exam_ID { get; set; }
        public long Exam_Company_Ref { get; set; }
        /// <summary>
        /// Nullable because an exam may have no branch; the insert sends DBNull for null, and the
        /// readers leave it null when the column is DBNull.
        /// </summary>
        public long? Exam_Branch_Ref { get; set; }
        public string Exam_Name { get; set; }
        public string Exam_LName { get; set; }
        public bool Exam_ShowFa { get; set; }
        public bool Exam_ShowEn { get; set; }
        public string Exam_Formula { get; set; }
        public string Exam_FormulaDesc { get; set; }
        /// <summary>
        /// Read back with Convert.ToSingle, so a database decimal such as 12.75 arrives as the
        /// float 12.75f, and values with more digits are rounded to single precision.
        /// </summary>
        public float Exam_PassScore { get; set; }
        public float Exam_FailScore { get; set; }
        public bool Exam_Archive { get; set; }
        #endregion Members

        #region Methods
        /// <summary>
        /// Returns whatever count ExecuteNonQuery reports for the procedure, which is the number of
        /// affected rows, or -1 when the procedure suppresses row counts.
        /// </summary>
        public static int DeleteEdu_Exam(long Exam_ID)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand(@"DeleteEdu_Exam", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Exam_ID", Exam_ID);
            cnn.Open();
            int result = cmd.ExecuteNonQuery();
            cnn.Close();
            return result;
        }

        /// <summary>
        /// Exam_ID on the incoming object is ignored; after the call it holds the procedure's
        /// return value, which the caller uses as the new key.
        /// </summary>
        public static void InsertEdu_Exam(ref Edu_Exam exam)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand(@"InsertEdu_Exam", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Exam_Company_Ref", exam.Exam_Company_Ref);
            // The cast to object is what lets ?? work: a null long? boxes to null, which is
            // replaced with DBNull.Value so ADO.NET sends SQL NULL instead of omitting the
            // parameter.
            cmd.Parameters.AddWithValue("@Exam_Branch_Ref", (object)exam.Exam_Branch_Ref ?? DBNull.Value);
            cmd.Parameters.AddWithValue("@Exam_Name", exam.Exam_Name);
            cmd.Parameters.AddWithValue("@Exam_LName", exam.Exam_LName);
            cmd.Parameters.AddWithValue("@Exam_ShowFa", exam.Exam_ShowFa);
            cmd.Parameters.AddWithValue("@Exam_ShowEn", exam.Exam_ShowEn);
            cmd.Parameters.AddWithValue("@Exam_Formula", exam.Exam_Formula);
            cmd.Parameters.AddWithValue("@Exam_FormulaDesc", exam.Exam_FormulaDesc);
            cmd.Parameters.AddWithValue("@Exam_PassScore", exam.Exam_PassScore);
            cmd.Parameters.AddWithValue("@Exam_FailScore", exam.Exam_FailScore);
            cmd.Parameters.AddWithValue("@Exam_Archive", exam.Exam_Archive);
            // A ReturnValue-direction parameter receives the value of the procedure's RETURN
            // statement, and that value is the only way the new key comes back here.
            SqlParameter param = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            param.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(param);
            cnn.Open();
            cmd.ExecuteNonQuery();
            // This read has to follow ExecuteNonQuery, because the return value is populated only
            // after execution; Convert.ToInt64 throws if the value is still DBNull.
            exam.Exam_ID = Convert.ToInt64(param.Value);
            cnn.Close();
        }

        /// <summary>
        /// Exam_ID picks the row, and the company and branch references are not sent, so this
        /// method cannot move an exam to another company or branch.
        /// </summary>
        public static void UpdateEdu_Exam(Edu_Exam exam)
        {
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand(@"UpdateEdu_Exam", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Exam_ID", exam.Exam_ID);
            cmd.Parameters.AddWithValue("@Exam_Name", exam.Exam_Name);
            cmd.Parameters.AddWithValue("@Exam_LName", exam.Exam_LName);
            cmd.Parameters.AddWithValue("@Exam_ShowFa", exam.Exam_ShowFa);
            cmd.Parameters.AddWithValue("@Exam_ShowEn", exam.Exam_ShowEn);
            cmd.Parameters.AddWithValue("@Exam_Formula", exam.Exam_Formula);
            cmd.Parameters.AddWithValue("@Exam_FormulaDesc", exam.Exam_FormulaDesc);
            cmd.Parameters.AddWithValue("@Exam_PassScore", exam.Exam_PassScore);
            cmd.Parameters.AddWithValue("@Exam_FailScore", exam.Exam_FailScore);
            cmd.Parameters.AddWithValue("@Exam_Archive", exam.Exam_Archive);
            cnn.Open();
            cmd.ExecuteNonQuery();
            cnn.Close();
        }

        /// <summary>
        /// Only the company filter is required; a null branch or archive argument leaves that
        /// parameter out of the call entirely rather than sending NULL, so the procedure falls back
        /// to its own handling for the missing parameter.
        /// </summary>
        public static List<Edu_Exam> SelectAllEdu_Exam(long Exam_Company_Ref, long? Exam_Branch_Ref = null, bool? Exam_Archive = null)
        {
            List<Edu_Exam> Source = new List<Edu_Exam>();
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand(@"SelectAllEdu_Exam", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Exam_Company_Ref", Exam_Company_Ref);
            // For example, SelectAllEdu_Exam(5, null, false) sends @Exam_Company_Ref=5 and
            // @Exam_Archive=false, and no @Exam_Branch_Ref.
            if (Exam_Branch_Ref != null)
            { cmd.Parameters.AddWithValue("@Exam_Branch_Ref", Exam_Branch_Ref); }
            if (Exam_Archive != null)
            { cmd.Parameters.AddWithValue("@Exam_Archive", Exam_Archive); }
            cnn.Open();
            // The reader keeps the connection busy until it is closed, so each row is materialized
            // inside the loop before the next Read.
            SqlDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                Edu_Exam newExam = new Edu_Exam();
                // Each DBNull guard leaves the default in place: false for the flags, 0 for the
                // scores and IDs, and null for the strings and the branch reference.
                if (reader["Exam_Archive"] != DBNull.Value)
                { newExam.Exam_Archive = Convert.ToBoolean(reader["Exam_Archive"]); }
                if (reader["Exam_PassScore"] != DBNull.Value)
                { newExam.Exam_PassScore = Convert.ToSingle(reader["Exam_PassScore"]); }
                if (reader["Exam_FailScore"] != DBNull.Value)
                { newExam.Exam_FailScore = Convert.ToSingle(reader["Exam_FailScore"]); }
                if (reader["Exam_ShowFa"] != DBNull.Value)
                { newExam.Exam_ShowFa = Convert.ToBoolean(reader["Exam_ShowFa"]); }
                if (reader["Exam_ShowEn"] != DBNull.Value)
                { newExam.Exam_ShowEn = Convert.ToBoolean(reader["Exam_ShowEn"]); }
                if (reader["Exam_ID"] != DBNull.Value)
                { newExam.Exam_ID = Convert.ToInt64(reader["Exam_ID"]); }
                if (reader["Exam_Company_Ref"] != DBNull.Value)
                { newExam.Exam_Company_Ref = Convert.ToInt64(reader["Exam_Company_Ref"]); }
                // When this column is null, Exam_Branch_Ref stays null and is not set to 0, so
                // callers can still tell a missing branch from a branch with key 0.
                if (reader["Exam_Branch_Ref"] != DBNull.Value)
                { newExam.Exam_Branch_Ref = Convert.ToInt64(reader["Exam_Branch_Ref"]); }
                if (reader["Exam_Name"] != DBNull.Value)
                { newExam.Exam_Name = Convert.ToString(reader["Exam_Name"]); }
                if (reader["Exam_LName"] != DBNull.Value)
                { newExam.Exam_LName = Convert.ToString(reader["Exam_LName"]); }
                if (reader["Exam_Formula"] != DBNull.Value)
                { newExam.Exam_Formula = Convert.ToString(reader["Exam_Formula"]); }
                if (reader["Exam_FormulaDesc"] != DBNull.Value)
                { newExam.Exam_FormulaDesc = Convert.ToString(reader["Exam_FormulaDesc"]); }
                Source.Add(newExam);
            }
            reader.Close();
            cnn.Close();
            return Source;
        }
        /// <summary>
        /// Same row-to-object mapping as SelectAllEdu_Exam, but the results are selected by company
        /// and department, with the branch added as a parameter only when it is not null.
        /// </summary>
        public static List<Edu_Exam> SelectAllDepartmentExams(long Company_ID, long Department_ID, long? Branch_ID = null)
        {
            List<Edu_Exam> Source = new List<Edu_Exam>();
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand(@"SelectAllDepartmentExams", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Company_ID", Company_ID);
            cmd.Parameters.AddWithValue("@Department_ID", Department_ID);
            // The parameter is named @Branch_ID here, not @Exam_Branch_Ref as in the other list
            // method, because the name has to match this procedure's signature.
            if (Branch_ID != null)
            { cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID); }
            cnn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                Edu_Exam newExam = new Edu_Exam();
                if (reader["Exam_PassScore"] != DBNull.Value)
                { newExam.Exam_PassScore = Convert.ToSingle(reader["Exam_PassScore"]); }
                if (reader["Exam_FailScore"] != DBNull.Value)
                { newExam.Exam_FailScore = Convert.ToSingle(reader["Exam_FailScore"]); }
                if (reader["Exam_ShowFa"] != DBNull.Value)
                { newExam.Exam_ShowFa = Convert.ToBoolean(reader["Exam_ShowFa"]); }
                if (reader["Exam_ShowEn"] != DBNull.Value)
                { newExam.Exam_ShowEn = Convert.ToBoolean(reader["Exam_ShowEn"]); }
                if (reader["Exam_Archive"] != DBNull.Value)
                { newExam.Exam_Archive = Convert.ToBoolean(reader["Exam_Archive"]); }
                if (reader["Exam_ID"] != DBNull.Value)
                { newExam.Exam_ID = Convert.ToInt64(reader["Exam_ID"]); }
                if (reader["Exam_Company_Ref"] != DBNull.Value)
                { newExam.Exam_Company_Ref = Convert.ToInt64(reader["Exam_Company_Ref"]); }
                if (reader["Exam_Branch_Ref"] != DBNull.Value)
                { newExam.Exam_Branch_Ref = Convert.ToInt64(reader["Exam_Branch_Ref"]); }
                if (reader["Exam_Name"] != DBNull.Value)
                { newExam.Exam_Name = Convert.ToString(reader["Exam_Name"]); }
                if (reader["Exam_LName"] != DBNull.Value)
                { newExam.Exam_LName = Convert.ToString(reader["Exam_LName"]); }
                if (reader["Exam_Formula"] != DBNull.Value)
                { newExam.Exam_Formula = Convert.ToString(reader["Exam_Formula"]); }
                if (reader["Exam_FormulaDesc"] != DBNull.Value)
                { newExam.Exam_FormulaDesc = Convert.ToString(reader["Exam_FormulaDesc"]); }
                Source.Add(newExam);
            }
            reader.Close();
            cnn.Close();
            return Source;
        }

        /// <summary>
        /// Only Exam_ID and Exam_Name are copied from each row. The other properties keep their
        /// defaults, such as 0 scores and false flags, so these objects are suitable only for lists
        /// of names and not for editing.
        /// </summary>
        public static List<Edu_Exam> Portal_SelectAllOtherExam(long Registration_ID, long Exam_ID)
        {
            List<Edu_Exam> Source = new List<Edu_Exam>();
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand(@"Portal_SelectAllOtherExam", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Registration_ID", Registration_ID);
            cmd.Parameters.AddWithValue("@Exam_ID", Exam_ID);
            cnn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                Edu_Exam newExam = new Edu_Exam();
                if (reader["Exam_ID"] != DBNull.Value)
                { newExam.Exam_ID = Convert.ToInt64(reader["Exam_ID"]); }
                if (reader["Exam_Name"] != DBNull.Value)
                { newExam.Exam_Name = Convert.ToString(reader["Exam_Name"]); }
                Source.Add(newExam);
            }
            reader.Close();
            cnn.Close();
            return Source;
        }

        /// <summary>
        /// Never returns null: if the procedure yields no row, the result is a fresh Edu_Exam whose
        /// Exam_ID is 0, and callers can check for that to detect a missing exam.
        /// </summary>
        public static Edu_Exam SelectEdu_Exam(long Exam_ID)
        {
            Edu_Exam newExam = new Edu_Exam();
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand(@"SelectEdu_Exam", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Exam_ID", Exam_ID);
            cnn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            // Uses if instead of while, so only the first row is mapped, even if the procedure
            // returns more than one.
            if (reader.Read())
            {
                if (reader["Exam_Archive"] != DBNull.Value)
                { newExam.Exam_Archive = Convert.ToBoolean(reader["Exam_Archive"]); }
                if (reader["Exam_PassScore"] != DBNull.Value)
                { newExam.Exam_PassScore = Convert.ToSingle(reader["Exam_PassScore"]); }
                if (reader["Exam_FailScore"] != DBNull.Value)
                { newExam.Exam_FailScore = Convert.ToSingle(reader["Exam_FailScore"]); }
                if (reader["Exam_ShowFa"] != DBNull.Value)
                { newExam.Exam_ShowFa = Convert.ToBoolean(reader["Exam_ShowFa"]); }
                if (reader["Exam_ShowEn"] != DBNull.Value)
                { newExam.Exam_ShowEn = Convert.ToBoolean(reader["Exam_ShowEn"]); }
                if (reader["Exam_ID"] != DBNull.Value)
                { newExam.Exam_ID = Convert.ToInt64(reader["Exam_ID"]); }
                if (reader["Exam_Company_Ref"] != DBNull.Value)
                { newExam.Exam_Company_Ref = Convert.ToInt64(reader["Exam_Company_Ref"]); }
                if (reader["Exam_Branch_Ref"] != DBNull.Value)
                { newExam.Exam_Branch_Ref = Convert.ToInt64(reader["Exam_Branch_Ref"]); }
                if (reader["Exam_Name"] != DBNull.Value)
                { newExam.Exam_Name = Convert.ToString(reader["Exam_Name"]); }
                if (reader["Exam_LName"] != DBNull.Value)
                { newExam.Exam_LName = Convert.ToString(reader["Exam_LName"]); }
                if (reader["Exam_Formula"] != DBNull.Value)
                { newExam.Exam_Formula = Convert.ToString(reader["Exam_Formula"]); }
                if (reader["Exam_FormulaDesc"] != DBNull.Value)
                { newExam.Exam_FormulaDesc = Convert.ToString(reader["Exam_FormulaDesc"]); }
            }
            reader.Close();
            cnn.Close();
            return newExam;
        }

        /// <summary>
        /// Runs the same procedure as SelectEdu_Exam but returns the raw columns in a DataTable
        /// named "SelectEdu_Exam", which suits data binding where column names, not properties, are
        /// needed.
        /// </summary>
        public static DataTable SelectEdu_ExamDT(long Exam_ID)
        {
            DataTable table = new DataTable("SelectEdu_Exam");
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand(@"SelectEdu_Exam", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Exam_ID", Exam_ID);
            SqlDataAdapter adapter = new SqlDataAdapter(cmd);
            cnn.Open();
            // Because the connection is already open, Fill leaves it open, so the explicit Close
            // after it is what releases the connection.
            adapter.Fill(table);
            cnn.Close();
            return table;
        }

        /// <summary>
        /// Returns the first column of the first row as text, and the meaning of that text is set
        /// by the procedure. It returns an empty string when there is no row or when the value is
        /// DBNull, since Convert.ToString turns DBNull into an empty string.
        /// </summary>
        public static string CanDeleteExam(long Exam_ID)
        {
            string Result = "";
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand(@"CanDeleteExam", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Exam_ID", Exam_ID);
            cnn.Open();
            SqlDataReader myReader = cmd.ExecuteReader();
            if (myReader.Read())
            {
                // Reads by position rather than by name, so the result depends on the procedure's
                // column order and not on the column alias.
                Result = Convert.ToString(myReader[0]);
            }
            myReader.Close();
            cnn.Close();
            return Result;
        }
        #endregion Methods
    }
}
