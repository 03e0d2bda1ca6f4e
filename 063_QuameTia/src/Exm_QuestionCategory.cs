/*
 * Maps a question category row, with its company, optional branch, department and optional parent
 * keys, and reads and writes it through stored procedures named after each static method. Each
 * call opens its own connection from the DefaultConnection string and closes it before returning,
 * so calls share no state. Insert writes the procedure's return value back as the new key.
 * SelectAll always filters by company and department and adds the other filters only when they are
 * given. Update sends only the key, name and archive flag.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace QuameTia
{
    /// <summary>
    /// After a read, a NULL column leaves a nullable ref null and a non-nullable ref or the flag at
    /// 0 or false.
    /// </summary>
    public class Exm_QuestionCategory
    {
        public long QuestionCategory_ID { get; set; }
        public long QuestionCategory_Company_Ref { get; set; }
        public long? QuestionCategory_Branch_Ref { get; set; }
        public long QuestionCategory_Department_Ref { get; set; }
        /// <summary>
        /// In SelectAllExm_QuestionCategory, a null here means the parent filter is not sent at
        /// all, not that rows with no parent are matched.
        /// </summary>
        public long? QuestionCategory_Parent_Ref { get; set; }
        public string QuestionCategory_Name { get; set; }
        public bool QuestionCategory_Archive { get; set; }

        /// <summary>
        /// Open sits outside the try, so a failed Open throws before the finally runs. Once the
        /// connection is open, it is closed even if the command throws. The method returns
        /// ExecuteNonQuery's count, or -1 when the procedure turns row counts off.
        /// </summary>
        public static int DeleteExm_QuestionCategory(long QuestionCategory_ID)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("DeleteExm_QuestionCategory", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@QuestionCategory_ID", QuestionCategory_ID);
            myConnection.Open();
            int lineCount;
            try
            {
                lineCount = myCommand.ExecuteNonQuery();
            }
            finally
            {
                myConnection.Close();
            }
            return lineCount;
        }

        /// <summary>
        /// Sends every column but the key. The key is then taken from the procedure's RETURN value,
        /// which is an int in SQL Server and is widened by Convert.ToInt64.
        /// </summary>
        public static void InsertExm_QuestionCategory(ref Exm_QuestionCategory category)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("InsertExm_QuestionCategory", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@QuestionCategory_Company_Ref", category.QuestionCategory_Company_Ref);
            myCommand.Parameters.AddWithValue("@QuestionCategory_Branch_Ref", category.QuestionCategory_Branch_Ref);
            myCommand.Parameters.AddWithValue("@QuestionCategory_Department_Ref", category.QuestionCategory_Department_Ref);
            myCommand.Parameters.AddWithValue("@QuestionCategory_Parent_Ref", category.QuestionCategory_Parent_Ref);
            myCommand.Parameters.AddWithValue("@QuestionCategory_Name", category.QuestionCategory_Name);
            myCommand.Parameters.AddWithValue("@QuestionCategory_Archive", category.QuestionCategory_Archive);

            SqlParameter _category_ID = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            _category_ID.Direction = ParameterDirection.ReturnValue;

            myCommand.Parameters.Add(_category_ID);

            myConnection.Open();
            try
            {
                myCommand.ExecuteNonQuery();
                // Kept after ExecuteNonQuery and inside the try, because the return parameter is
                // filled only once the command has run. For example, a RETURN of 17 sets
                // QuestionCategory_ID to 17.
                category.QuestionCategory_ID = Convert.ToInt64(_category_ID.Value);
            }
            finally
            {
                myConnection.Close();
            }
        }

        /// <summary>
        /// Company and department are always sent, and branch, parent and archive are sent only
        /// when non-null. For example, (1, 2, null, 9) sends company 1, department 2 and parent 9,
        /// with no branch or archive parameter.
        /// </summary>
        public static List<Exm_QuestionCategory> SelectAllExm_QuestionCategory(long QuestionCategory_Company_Ref, long QuestionCategory_Department_Ref, long? QuestionCategory_Branch_Ref = null, long? QuestionCategory_Parent_Ref = null, bool? QuestionCategory_Archive = null)
        {
            List<Exm_QuestionCategory> list = new List<Exm_QuestionCategory>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllExm_QuestionCategory", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@QuestionCategory_Company_Ref", QuestionCategory_Company_Ref);
            if (QuestionCategory_Branch_Ref != null) { myCommand.Parameters.AddWithValue("@QuestionCategory_Branch_Ref", QuestionCategory_Branch_Ref); }
            myCommand.Parameters.AddWithValue("@QuestionCategory_Department_Ref", QuestionCategory_Department_Ref);
            if (QuestionCategory_Parent_Ref != null) { myCommand.Parameters.AddWithValue("@QuestionCategory_Parent_Ref", QuestionCategory_Parent_Ref); }
            if (QuestionCategory_Archive != null) { myCommand.Parameters.AddWithValue("@QuestionCategory_Archive", QuestionCategory_Archive); }
            myConnection.Open();
            // Columns are read by name, so the result set must carry all seven names or the
            // indexer throws IndexOutOfRangeException.
            SqlDataReader reader = myCommand.ExecuteReader();
            while (reader.Read())
            {
                Exm_QuestionCategory category = new Exm_QuestionCategory();

                if (reader["QuestionCategory_Archive"] != DBNull.Value) category.QuestionCategory_Archive = Convert.ToBoolean(reader["QuestionCategory_Archive"]);
                if (reader["QuestionCategory_ID"] != DBNull.Value) category.QuestionCategory_ID = Convert.ToInt64(reader["QuestionCategory_ID"]);
                if (reader["QuestionCategory_Company_Ref"] != DBNull.Value) category.QuestionCategory_Company_Ref = Convert.ToInt64(reader["QuestionCategory_Company_Ref"]);
                if (reader["QuestionCategory_Branch_Ref"] != DBNull.Value) category.QuestionCategory_Branch_Ref = Convert.ToInt64(reader["QuestionCategory_Branch_Ref"]);
                if (reader["QuestionCategory_Department_Ref"] != DBNull.Value) category.QuestionCategory_Department_Ref = Convert.ToInt64(reader["QuestionCategory_Department_Ref"]);
                if (reader["QuestionCategory_Parent_Ref"] != DBNull.Value) category.QuestionCategory_Parent_Ref = Convert.ToInt64(reader["QuestionCategory_Parent_Ref"]);
                if (reader["QuestionCategory_Name"] != DBNull.Value) category.QuestionCategory_Name = Convert.ToString(reader["QuestionCategory_Name"]);
                list.Add(category);
            }
            reader.Close();
            myConnection.Close();
            // When nothing matches, the list is empty, not null.
            return list;
        }

        /// <summary>
        /// Only the key, name and archive flag are sent, so company, branch, department and parent
        /// cannot be changed through this method.
        /// </summary>
        public static void UpdateExm_QuestionCategory(Exm_QuestionCategory category)
        {
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("UpdateExm_QuestionCategory", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@QuestionCategory_ID", category.QuestionCategory_ID);
            myCommand.Parameters.AddWithValue("@QuestionCategory_Name", category.QuestionCategory_Name);
            myCommand.Parameters.AddWithValue("@QuestionCategory_Archive", category.QuestionCategory_Archive);

            myConnection.Open();
            try
            {
                myCommand.ExecuteNonQuery();
            }
            finally
            {
                myConnection.Close();
            }
        }

        /// <summary>
        /// Returns the first column of the first row as text. The result is an empty string when
        /// there is no row or when that value is NULL.
        /// </summary>
        public static string CanDeleteQuestionCategory(long QuestionCategory_ID)
        {
            string status = "";
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("CanDeleteQuestionCategory", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@QuestionCategory_ID", QuestionCategory_ID);

            myConnection.Open();
            SqlDataReader reader = myCommand.ExecuteReader();
            if (reader.Read())
            {
                status = Convert.ToString(reader[0]);
            }
            reader.Close();
            myConnection.Close();
            return status;
        }
    }
}
