/*
 * Data access for poll question options: each instance carries one row's values, and the static
 * methods call stored procedures through the "DefaultConnection" connection string to delete,
 * insert, update, list, fetch one, and ask whether an option can be deleted. Each method builds
 * its own SqlConnection and command, opens the connection, runs one command, and closes the
 * connection in a finally block, so the methods share no state and can be called in any order.
 * Insert writes the new identifier back into the object it was given. The select methods copy
 * reader columns into new instances, and any column that is DBNull keeps the property's default
 * value.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

namespace QuameTia
{
    public class Por_PollQuestionOption
    {
        /// <summary>
        /// Zero on a fresh instance until InsertPor_PollQuestionOption sets it from the procedure's
        /// return value or a select method reads it from a row.
        /// </summary>
        public long PollQuestionOption_ID
        {
            get
            {
                return _PollQuestionOption_ID;
            }
            set
            {
                _PollQuestionOption_ID = value;
            }
        }
        long _PollQuestionOption_ID;

        /// <summary>
        /// Sent by InsertPor_PollQuestionOption but not by UpdatePor_PollQuestionOption, so
        /// changing it on an existing option and then calling update leaves the stored value
        /// unchanged.
        /// </summary>
        public long PollQuestionOption_PollQuestion_Ref
        {
            get
            {
                return _PollQuestionOption_PollQuestion_Ref;
            }
            set
            {
                _PollQuestionOption_PollQuestion_Ref = value;
            }
        }
        long _PollQuestionOption_PollQuestion_Ref;

        public string PollQuestionOption_Title
        {
            get
            {
                return _PollQuestionOption_Title;
            }
            set
            {
                _PollQuestionOption_Title = value;
            }
        }
        string _PollQuestionOption_Title;

        public bool PollQuestionOption_Active
        {
            get
            {
                return _PollQuestionOption_Active;
            }
            set
            {
                _PollQuestionOption_Active = value;
            }
        }
        bool _PollQuestionOption_Active;

        /// <summary>
        /// Never sent to the database. Only SelectAllPor_PollQuestionOption fills it, so an object
        /// from SelectPor_PollQuestionOption or from a new instance has zero here.
        /// </summary>
        public int PollQuestionOption_Count
        {
            get
            {
                return _PollQuestionOption_Count;
            }
            set
            {
                _PollQuestionOption_Count = value;
            }
        }
        int _PollQuestionOption_Count;

        /// <summary>
        /// Returns the row count that ExecuteNonQuery reports for the procedure, so a caller can
        /// see zero when no row matched the ID.
        /// </summary>
        public static int DeletePor_PollQuestionOption(long PollQuestionOption_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeletePor_PollQuestionOption", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@PollQuestionOption_ID", PollQuestionOption_ID);

            // If ExecuteNonQuery throws, the finally below still closes the connection.
            int count;
            // Open sits outside the try, so if Open fails there is no open connection for the
            // finally to close.
            conn.Open();
            try
            {
                count = cmd.ExecuteNonQuery();
            }
            finally
            {
                conn.Close();
            }

            return count;
        }

        /// <summary>
        /// The object's ID is overwritten with the value the procedure returns. Count is not sent.
        /// </summary>
        public static void InsertPor_PollQuestionOption(ref Por_PollQuestionOption option)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertPor_PollQuestionOption", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@PollQuestionOption_PollQuestion_Ref", option.PollQuestionOption_PollQuestion_Ref);
            cmd.Parameters.AddWithValue("@PollQuestionOption_Title", option.PollQuestionOption_Title);
            cmd.Parameters.AddWithValue("@PollQuestionOption_Active", option.PollQuestionOption_Active);

            // A ReturnValue parameter captures the procedure's RETURN value. BigInt matches the
            // long ID.
            SqlParameter retval = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            retval.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(retval);

            conn.Open();
            try
            {
                cmd.ExecuteNonQuery();
                // The return value can only be read after ExecuteNonQuery has finished, which is
                // why this line comes after the execute call.
                option.PollQuestionOption_ID = Convert.ToInt64(retval.Value);
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Only ID, Title and Active are sent. The question reference and Count stay as stored.
        /// </summary>
        public static void UpdatePor_PollQuestionOption(Por_PollQuestionOption option)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdatePor_PollQuestionOption", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@PollQuestionOption_ID", option.PollQuestionOption_ID);
            cmd.Parameters.AddWithValue("@PollQuestionOption_Title", option.PollQuestionOption_Title);
            cmd.Parameters.AddWithValue("@PollQuestionOption_Active", option.PollQuestionOption_Active);

            conn.Open();
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                conn.Close();
            }
        }

        public static List<Por_PollQuestionOption> SelectAllPor_PollQuestionOption(long? PollQuestionOption_PollQuestion_Ref = null, long? PollQuestion_Poll_Ref = null, long? ClassPollRel_ID = null, bool? PollQuestionOption_Count = null, long? Branch_ID = null, bool? PollQuestionOption_Active = null)
        {
            List<Por_PollQuestionOption> options = new List<Por_PollQuestionOption>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllPor_PollQuestionOption", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            // These checks build the parameter list one filter at a time. Their order does not
            // matter, because SqlClient matches stored procedure parameters by name.
            if (PollQuestionOption_PollQuestion_Ref != null)
            {
                cmd.Parameters.AddWithValue("@PollQuestionOption_PollQuestion_Ref", PollQuestionOption_PollQuestion_Ref);
            }
            
            if (PollQuestion_Poll_Ref != null)
            {
                cmd.Parameters.AddWithValue("@PollQuestion_Poll_Ref", PollQuestion_Poll_Ref);
            }
            if (ClassPollRel_ID != null)
            {
                cmd.Parameters.AddWithValue("@ClassPollRel_ID", ClassPollRel_ID);
            }
            if (PollQuestionOption_Count != null)
            {
                cmd.Parameters.AddWithValue("@PollQuestionOption_Count", PollQuestionOption_Count);
            }
            if (Branch_ID != null)
            {
                cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            }
            if (PollQuestionOption_Active != null)
            {
                cmd.Parameters.AddWithValue("@PollQuestionOption_Active", PollQuestionOption_Active);
            }

            conn.Open();
            SqlDataReader dr = null;
            try
            {
                dr = cmd.ExecuteReader();
                // Each row becomes a new instance. A DBNull column leaves the default: 0 for
                // numbers, false for Active, null for Title.
                while (dr.Read())
                {
                    Por_PollQuestionOption option = new Por_PollQuestionOption();
                    // Every column named here must be in the result set, because the reader's name
                    // indexer throws when a column is absent.
                    if (dr["PollQuestionOption_Active"] != DBNull.Value)
                        option.PollQuestionOption_Active = Convert.ToBoolean(dr["PollQuestionOption_Active"]);
                    if (dr["PollQuestionOption_ID"] != DBNull.Value)
                        option.PollQuestionOption_ID = Convert.ToInt64(dr["PollQuestionOption_ID"]);
                    if (dr["PollQuestionOption_PollQuestion_Ref"] != DBNull.Value)
                        option.PollQuestionOption_PollQuestion_Ref = Convert.ToInt64(dr["PollQuestionOption_PollQuestion_Ref"]);
                    if (dr["PollQuestionOption_Title"] != DBNull.Value)
                        option.PollQuestionOption_Title = Convert.ToString(dr["PollQuestionOption_Title"]);
                    // This is the only place Count is read, so the list procedure must return a
                    // PollQuestionOption_Count column.
                    if (dr["PollQuestionOption_Count"] != DBNull.Value)
                        option.PollQuestionOption_Count = Convert.ToInt32(dr["PollQuestionOption_Count"]);
                    options.Add(option);
                }
            }
            finally
            {
                // dr is still null if ExecuteReader threw, hence the check before closing it.
                if (dr != null)
                    dr.Close();
                conn.Close();
            }

            return options;
        }

        /// <summary>
        /// Always returns an instance. When no row matches, the result has ID 0, a null Title and
        /// Active false, and Count is never read here.
        /// </summary>
        public static Por_PollQuestionOption SelectPor_PollQuestionOption(long PollQuestionOption_ID)
        {
            Por_PollQuestionOption option = new Por_PollQuestionOption();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectPor_PollQuestionOption", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@PollQuestionOption_ID", PollQuestionOption_ID);

            conn.Open();
            SqlDataReader dr = null;
            try
            {
                dr = cmd.ExecuteReader();
                // Only the first row is used. Any further rows are ignored.
                if (dr.Read())
                {
                    if (dr["PollQuestionOption_Active"] != DBNull.Value)
                        option.PollQuestionOption_Active = Convert.ToBoolean(dr["PollQuestionOption_Active"]);
                    if (dr["PollQuestionOption_ID"] != DBNull.Value)
                        option.PollQuestionOption_ID = Convert.ToInt64(dr["PollQuestionOption_ID"]);
                    if (dr["PollQuestionOption_PollQuestion_Ref"] != DBNull.Value)
                        option.PollQuestionOption_PollQuestion_Ref = Convert.ToInt64(dr["PollQuestionOption_PollQuestion_Ref"]);
                    if (dr["PollQuestionOption_Title"] != DBNull.Value)
                        option.PollQuestionOption_Title = Convert.ToString(dr["PollQuestionOption_Title"]);
                }
            }
            finally
            {
                if (dr != null)
                    dr.Close();
                conn.Close();
            }

            return option;
        }

        /// <summary>
        /// Returns the first column of the first row as a string. The string stays empty when the
        /// procedure returns no row.
        /// </summary>
        public static string CanDeletePollQuestionOption(long PollQuestionOption_ID)
        {
            string output = "";

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("CanDeletePollQuestionOption", conn);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@PollQuestionOption_ID", PollQuestionOption_ID);

            conn.Open();
            SqlDataReader dr = null;
            try
            {
                dr = cmd.ExecuteReader();
                if (dr.Read())
                {
                    // Convert.ToString turns a DBNull value into an empty string rather than null.
                    output = Convert.ToString(dr[0]);
                }
            }
            finally
            {
                if (dr != null)
                    dr.Close();
                conn.Close();
            }

            return output;
        }
    }
}
