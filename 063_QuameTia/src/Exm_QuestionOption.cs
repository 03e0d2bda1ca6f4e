/*
 * Reads and writes the answer options of a question through SQL Server stored procedures, with one
 * static method for each operation. Each method opens its own connection from the
 * DefaultConnection string and closes it before returning. Insert takes the new key from the
 * procedure's return value and writes it into the passed object, so Update and Delete can then
 * address that row by ID. SelectAll fetches the options for one question reference and Select
 * fetches one option by ID; both copy a column into its property only when the column isn't NULL.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    /// <summary>
    /// Holds one option row. When an instance is built by the select methods, any property whose
    /// column was NULL keeps its default value.
    /// </summary>
    public class Exm_QuestionOption
    {
        /// <summary>
        /// Database key. On a new instance it is 0 until InsertExm_QuestionOption fills it from the
        /// procedure's return value.
        /// </summary>
        public long QuestionOption_ID { get; set; }
        /// <summary>
        /// Owning question reference. It is sent on insert and used as the filter by
        /// SelectAllExm_QuestionOption, but UpdateExm_QuestionOption does not send it, so an update
        /// leaves the stored reference unchanged.
        /// </summary>
        public long QuestionOption_Question_Ref { get; set; }
        public string QuestionOption_Text { get; set; }
        public string QuestionOption_Picture { get; set; }
        public bool QuestionOption_IsAnswer { get; set; }
        public string QuestionOption_Feedback { get; set; }

        /// <summary>
        /// Returns the count from ExecuteNonQuery: 0 when no row has that ID, and -1 if the
        /// procedure turns row counts off with NOCOUNT.
        /// </summary>
        public static int DeleteExm_QuestionOption(long QuestionOption_ID)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection connection = new SqlConnection(connectionString);

            SqlCommand command = new SqlCommand("DeleteExm_QuestionOption", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@QuestionOption_ID", QuestionOption_ID);
            int rowAffected;
            // The finally block closes the connection even when Open or the procedure throws; the
            // exception still reaches the caller.
            try
            {
                connection.Open();
                rowAffected = command.ExecuteNonQuery();
            }
            finally
            {
                connection.Close();
            }
            return rowAffected;
        }
        /// <summary>
        /// Sends every field except the ID, then writes the new key back into option so the caller
        /// sees it after the call.
        /// </summary>
        public static void InsertExm_QuestionOption(ref Exm_QuestionOption option)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection connection = new SqlConnection(connectionString);

            SqlCommand command = new SqlCommand("InsertExm_QuestionOption", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@QuestionOption_Question_Ref", option.QuestionOption_Question_Ref);
            command.Parameters.AddWithValue("@QuestionOption_Text", option.QuestionOption_Text);
            command.Parameters.AddWithValue("@QuestionOption_Picture", option.QuestionOption_Picture);
            command.Parameters.AddWithValue("@QuestionOption_IsAnswer", option.QuestionOption_IsAnswer);
            command.Parameters.AddWithValue("@QuestionOption_Feedback", option.QuestionOption_Feedback);
            // The key is read from the procedure's RETURN value, not from a result set or an
            // output parameter, so the procedure has to RETURN the new key.
            SqlParameter parameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            parameter.Direction = ParameterDirection.ReturnValue;
            command.Parameters.Add(parameter);
            try
            {
                connection.Open();
                command.ExecuteNonQuery();
                // The value is read only after ExecuteNonQuery has finished, because ADO.NET fills
                // return parameters when the command completes.
                option.QuestionOption_ID = Convert.ToInt64(parameter.Value);
            }
            finally
            {
                connection.Close();
            }
        }
        /// <summary>
        /// Returns an empty list, not null, when the question has no options. The rows come in
        /// whatever order the procedure returns them.
        /// </summary>
        public static List<Exm_QuestionOption> SelectAllExm_QuestionOption(long QuestionOption_Question_Ref)
        {
            List<Exm_QuestionOption> records = new List<Exm_QuestionOption>();
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection connection = new SqlConnection(connectionString);

            SqlCommand command = new SqlCommand("SelectAllExm_QuestionOption", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@QuestionOption_Question_Ref", QuestionOption_Question_Ref);
            connection.Open();
            SqlDataReader reader = command.ExecuteReader();
            // Each row becomes a new instance, and a NULL column leaves its property at the
            // default: a NULL QuestionOption_IsAnswer reads as false and a NULL text as null. A
            // column name the result set lacks makes the indexer throw IndexOutOfRangeException.
            while (reader.Read())
            {
                Exm_QuestionOption item = new Exm_QuestionOption();

                if (reader["QuestionOption_IsAnswer"] != DBNull.Value)
                    item.QuestionOption_IsAnswer = Convert.ToBoolean(reader["QuestionOption_IsAnswer"]);
                if (reader["QuestionOption_ID"] != DBNull.Value)
                    item.QuestionOption_ID = Convert.ToInt64(reader["QuestionOption_ID"]);
                if (reader["QuestionOption_Question_Ref"] != DBNull.Value)
                    item.QuestionOption_Question_Ref = Convert.ToInt64(reader["QuestionOption_Question_Ref"]);
                if (reader["QuestionOption_Text"] != DBNull.Value)
                    item.QuestionOption_Text = Convert.ToString(reader["QuestionOption_Text"]);
                if (reader["QuestionOption_Picture"] != DBNull.Value)
                    item.QuestionOption_Picture = Convert.ToString(reader["QuestionOption_Picture"]);
                if (reader["QuestionOption_Feedback"] != DBNull.Value)
                    item.QuestionOption_Feedback = Convert.ToString(reader["QuestionOption_Feedback"]);
                records.Add(item);
            }
            reader.Close();
            connection.Close();
            return records;
        }
        /// <summary>
        /// When no row matches, this returns a fresh instance with ID 0 rather than null, so
        /// callers tell a miss from a hit by checking QuestionOption_ID.
        /// </summary>
        public static Exm_QuestionOption SelectExm_QuestionOption(long QuestionOption_ID)
        {
            Exm_QuestionOption item = new Exm_QuestionOption();
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection connection = new SqlConnection(connectionString);

            SqlCommand command = new SqlCommand("SelectExm_QuestionOption", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@QuestionOption_ID", QuestionOption_ID);
            connection.Open();
            SqlDataReader reader = command.ExecuteReader();
            // Only the first row is read; any further rows are ignored.
            if (reader.Read())
            {

                if (reader["QuestionOption_IsAnswer"] != DBNull.Value)
                    item.QuestionOption_IsAnswer = Convert.ToBoolean(reader["QuestionOption_IsAnswer"]);
                if (reader["QuestionOption_ID"] != DBNull.Value)
                    item.QuestionOption_ID = Convert.ToInt64(reader["QuestionOption_ID"]);
                if (reader["QuestionOption_Question_Ref"] != DBNull.Value)
                    item.QuestionOption_Question_Ref = Convert.ToInt64(reader["QuestionOption_Question_Ref"]);
                if (reader["QuestionOption_Text"] != DBNull.Value)
                    item.QuestionOption_Text = Convert.ToString(reader["QuestionOption_Text"]);
                if (reader["QuestionOption_Picture"] != DBNull.Value)
                    item.QuestionOption_Picture = Convert.ToString(reader["QuestionOption_Picture"]);
                if (reader["QuestionOption_Feedback"] != DBNull.Value)
                    item.QuestionOption_Feedback = Convert.ToString(reader["QuestionOption_Feedback"]);
            }
            reader.Close();
            connection.Close();
            return item;
        }
        /// <summary>
        /// Writes the text, picture, answer flag and feedback for the row with option's ID. The row
        /// count is discarded, so an ID that matches no row raises no error.
        /// </summary>
        public static void UpdateExm_QuestionOption(Exm_QuestionOption option)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlConnection connection = new SqlConnection(connectionString);

            SqlCommand command = new SqlCommand("UpdateExm_QuestionOption", connection);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@QuestionOption_ID", option.QuestionOption_ID);
            command.Parameters.AddWithValue("@QuestionOption_Text", option.QuestionOption_Text);
            command.Parameters.AddWithValue("@QuestionOption_Picture", option.QuestionOption_Picture);
            command.Parameters.AddWithValue("@QuestionOption_IsAnswer", option.QuestionOption_IsAnswer);
            command.Parameters.AddWithValue("@QuestionOption_Feedback", option.QuestionOption_Feedback);
            connection.Open();
            command.ExecuteNonQuery();
            connection.Close();
        }
    }
}
