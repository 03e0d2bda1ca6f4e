/*
 * Maps poll rows to Por_Poll objects and back through SQL Server stored procedures. Each static
 * method opens its own connection from the DefaultConnection string and runs the procedure named
 * like the method. Besides insert, update, delete and a select by ID, there is a filtered count
 * and a filtered, paged list with the same optional filters. There is also a filtered select that
 * maps a single row, plus three scalar checks that each read the first column of the first row. No
 * state is kept between calls, and Insert writes the new key back into the caller's object.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections.Generic;

namespace QuameTia
{
    /// <summary>
    /// Carries one poll's columns; all database access goes through the static methods, which copy
    /// data into and out of these properties.
    /// </summary>
    public class Por_Poll
    {
        #region Properties
        public long Poll_ID { get; set; }
        public long Poll_Company_Ref { get; set; }
        /// <summary>
        /// Nullable so that a NULL branch column read by the select methods stays null instead of
        /// becoming 0.
        /// </summary>
        public long? Poll_Branch_Ref { get; set; }
        public string Poll_Title { get; set; }
        public string Poll_Description { get; set; }
        public bool Poll_IsPublic { get; set; }
        public bool Poll_ForAdvice { get; set; }
        public bool Poll_Active { get; set; }
        #endregion

        #region Methods

        #region Delete
        /// <summary>
        /// Returns the procedure's affected-row count, or -1 when it reports none, and does not
        /// consult CanDeletePoll itself. The try/finally closes the connection even when
        /// ExecuteNonQuery throws. On success the finally runs after the count is computed but
        /// before it reaches the caller.
        /// </summary>
        public static int DeletePor_Poll(long Poll_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeletePor_Poll", conn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@Poll_ID", Poll_ID);
            conn.Open();
            try
            {
                return cmd.ExecuteNonQuery();
            }
            finally
            {
                conn.Close();
            }
        } 
        #endregion

        #region Insert
        /// <summary>
        /// Sends every field except Poll_ID and stores the procedure's RETURN value as Poll_ID on
        /// the caller's object. The ref means the caller must pass a variable, though the method
        /// only changes the object that variable already refers to.
        /// </summary>
        public static void InsertPor_Poll(ref Por_Poll poll)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertPor_Poll", conn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@Poll_Company_Ref", poll.Poll_Company_Ref);
            cmd.Parameters.AddWithValue("@Poll_Branch_Ref", poll.Poll_Branch_Ref);
            cmd.Parameters.AddWithValue("@Poll_Title", poll.Poll_Title);
            cmd.Parameters.AddWithValue("@Poll_Description", poll.Poll_Description);
            cmd.Parameters.AddWithValue("@Poll_IsPublic", poll.Poll_IsPublic);
            cmd.Parameters.AddWithValue("@Poll_ForAdvice", poll.Poll_ForAdvice);
            cmd.Parameters.AddWithValue("@Poll_Active", poll.Poll_Active);
            // ReturnValue-direction parameter; SQL Server fills it only when the procedure
            // completes, so it is read after ExecuteNonQuery inside the try.
            SqlParameter id = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
            id.Direction = System.Data.ParameterDirection.ReturnValue;
            cmd.Parameters.Add(id);
            conn.Open();
            try
            {
                cmd.ExecuteNonQuery();
                // Assigned before the finally closes the connection; if execution throws, this
                // line is skipped and Poll_ID keeps its previous value.
                poll.Poll_ID = Convert.ToInt64(id.Value);
            }
            finally
            {
                conn.Close();
            }
        }
        #endregion

        #region Update
        /// <summary>
        /// Updates by Poll_ID. Company and branch are not sent, so they cannot be changed through
        /// this method.
        /// </summary>
        public static void UpdatePor_Poll(Por_Poll poll)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdatePor_Poll", conn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@Poll_ID", poll.Poll_ID);
            cmd.Parameters.AddWithValue("@Poll_Title", poll.Poll_Title);
            cmd.Parameters.AddWithValue("@Poll_Description", poll.Poll_Description);
            cmd.Parameters.AddWithValue("@Poll_IsPublic", poll.Poll_IsPublic);
            cmd.Parameters.AddWithValue("@Poll_ForAdvice", poll.Poll_ForAdvice);
            cmd.Parameters.AddWithValue("@Poll_Active", poll.Poll_Active);
            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }
        #endregion

        #region SelectAllCount
        /// <summary>
        /// Counts a company's polls using the same optional filters, parameter names and null rules
        /// as SelectAllPor_Poll, minus paging. Matching arguments to both let a caller size its
        /// pages: for example, a count of 23 with RowCount 10 needs three pages by ceiling
        /// division.
        /// </summary>
        public static int SelectAllPor_PollCount(long Poll_Company_Ref, long? Poll_Branch_Ref = null, bool? Poll_IsPublic = null, bool? Poll_ForAdvice = null, bool? Poll_Active = null)
        {
            int Count = 0;
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllPor_PollCount", conn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Poll_Company_Ref", Poll_Company_Ref);
            // Each filter is added only when its argument is non-null, so null means no parameter
            // is sent rather than a DBNull value.
            if (Poll_Branch_Ref != null)
                cmd.Parameters.AddWithValue("@Poll_Branch_Ref", Poll_Branch_Ref);
            if (Poll_IsPublic != null)
                cmd.Parameters.AddWithValue("@Poll_IsPublic", Poll_IsPublic);
            if (Poll_ForAdvice != null)
                cmd.Parameters.AddWithValue("@Poll_ForAdvice", Poll_ForAdvice);
            if (Poll_Active != null)
                cmd.Parameters.AddWithValue("@Poll_Active", Poll_Active);
            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            // Only the first column of the first row is read, and with no row the count stays 0.
            // Convert.ToInt32 throws on a NULL value or on one beyond int range.
            if (reader.Read())
            {
                Count = Convert.ToInt32(reader[0]);
            }
            reader.Close();
            conn.Close();
            return Count;
        }
        #endregion

        #region SelectAll
        /// <summary>
        /// PageNo and RowCount are always sent after the optional filters, and how pages are
        /// numbered is decided by the procedure. The result holds one Por_Poll per row and is
        /// empty, not null, when nothing matches.
        /// </summary>
        public static List<Por_Poll> SelectAllPor_Poll(int PageNo, int RowCount, long Poll_Company_Ref, long? Poll_Branch_Ref = null, bool? Poll_IsPublic = null, bool? Poll_ForAdvice = null, bool? Poll_Active = null)
        {
            List<Por_Poll> List = new List<Por_Poll>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllPor_Poll", conn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Poll_Company_Ref", Poll_Company_Ref);
            if (Poll_Branch_Ref != null)
                cmd.Parameters.AddWithValue("@Poll_Branch_Ref", Poll_Branch_Ref);
            if (Poll_IsPublic != null)
                cmd.Parameters.AddWithValue("@Poll_IsPublic", Poll_IsPublic);
            if (Poll_ForAdvice != null)
                cmd.Parameters.AddWithValue("@Poll_ForAdvice", Poll_ForAdvice);
            if (Poll_Active != null)
                cmd.Parameters.AddWithValue("@Poll_Active", Poll_Active);
            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);
            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            // Every named column must be present in the result set, or the indexer throws. NULL
            // columns leave defaults: false for flags, 0 for IDs, and null for strings and the
            // branch reference.
            while (reader.Read())
            {
                Por_Poll poll = new Por_Poll();
                if (reader["Poll_Active"] != DBNull.Value)
                    poll.Poll_Active = Convert.ToBoolean(reader["Poll_Active"]);
                if (reader["Poll_IsPublic"] != DBNull.Value)
                    poll.Poll_IsPublic = Convert.ToBoolean(reader["Poll_IsPublic"]);
                if (reader["Poll_ForAdvice"] != DBNull.Value)
                    poll.Poll_ForAdvice = Convert.ToBoolean(reader["Poll_ForAdvice"]);
                if (reader["Poll_ID"] != DBNull.Value)
                    poll.Poll_ID = Convert.ToInt64(reader["Poll_ID"]);
                if (reader["Poll_Company_Ref"] != DBNull.Value)
                    poll.Poll_Company_Ref = Convert.ToInt64(reader["Poll_Company_Ref"]);
                if (reader["Poll_Branch_Ref"] != DBNull.Value)
                    poll.Poll_Branch_Ref = Convert.ToInt64(reader["Poll_Branch_Ref"]);
                if (reader["Poll_Title"] != DBNull.Value)
                    poll.Poll_Title = Convert.ToString(reader["Poll_Title"]);
                if (reader["Poll_Description"] != DBNull.Value)
                    poll.Poll_Description = Convert.ToString(reader["Poll_Description"]);
                List.Add(poll);
            }
            reader.Close();
            conn.Close();
            return List;
        } 
        #endregion

        #region Select
        /// <summary>
        /// Reads at most one row; with no match it returns an empty Por_Poll with Poll_ID 0 rather
        /// than null.
        /// </summary>
        public static Por_Poll SelectPor_Poll(long Poll_ID)
        {
            Por_Poll poll = new Por_Poll();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectPor_Poll", conn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@Poll_ID", Poll_ID);
            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                if (reader["Poll_Active"] != DBNull.Value)
                    poll.Poll_Active = Convert.ToBoolean(reader["Poll_Active"]);
                if (reader["Poll_IsPublic"] != DBNull.Value)
                    poll.Poll_IsPublic = Convert.ToBoolean(reader["Poll_IsPublic"]);
                if (reader["Poll_ForAdvice"] != DBNull.Value)
                    poll.Poll_ForAdvice = Convert.ToBoolean(reader["Poll_ForAdvice"]);
                if (reader["Poll_ID"] != DBNull.Value)
                    poll.Poll_ID = Convert.ToInt64(reader["Poll_ID"]);
                if (reader["Poll_Company_Ref"] != DBNull.Value)
                    poll.Poll_Company_Ref = Convert.ToInt64(reader["Poll_Company_Ref"]);
                if (reader["Poll_Branch_Ref"] != DBNull.Value)
                    poll.Poll_Branch_Ref = Convert.ToInt64(reader["Poll_Branch_Ref"]);
                if (reader["Poll_Title"] != DBNull.Value)
                    poll.Poll_Title = Convert.ToString(reader["Poll_Title"]);
                if (reader["Poll_Description"] != DBNull.Value)
                    poll.Poll_Description = Convert.ToString(reader["Poll_Description"]);
            }
            reader.Close();
            conn.Close();
            return poll;
        } 
        #endregion

        #region SelectLast
        /// <summary>
        /// Same filters as the count and list methods but no paging. Only the first row returned is
        /// mapped, so the procedure's ordering decides which poll comes back. With no row, an empty
        /// Por_Poll with Poll_ID 0 is returned.
        /// </summary>
        public static Por_Poll SelectPor_PollLast(long Poll_Company_Ref, long? Poll_Branch_Ref = null, bool? Poll_IsPublic = null, bool? Poll_ForAdvice = null, bool? Poll_Active = null)
        {
            Por_Poll poll = new Por_Poll();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectPor_PollLast", conn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Poll_Company_Ref", Poll_Company_Ref);
            if (Poll_Branch_Ref != null)
                cmd.Parameters.AddWithValue("@Poll_Branch_Ref", Poll_Branch_Ref);
            if (Poll_IsPublic != null)
                cmd.Parameters.AddWithValue("@Poll_IsPublic", Poll_IsPublic);
            if (Poll_ForAdvice != null)
                cmd.Parameters.AddWithValue("@Poll_ForAdvice", Poll_ForAdvice);
            if (Poll_Active != null)
                cmd.Parameters.AddWithValue("@Poll_Active", Poll_Active);
            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                if (reader["Poll_Active"] != DBNull.Value)
                    poll.Poll_Active = Convert.ToBoolean(reader["Poll_Active"]);
                if (reader["Poll_IsPublic"] != DBNull.Value)
                    poll.Poll_IsPublic = Convert.ToBoolean(reader["Poll_IsPublic"]);
                if (reader["Poll_ForAdvice"] != DBNull.Value)
                    poll.Poll_ForAdvice = Convert.ToBoolean(reader["Poll_ForAdvice"]);
                if (reader["Poll_ID"] != DBNull.Value)
                    poll.Poll_ID = Convert.ToInt64(reader["Poll_ID"]);
                if (reader["Poll_Company_Ref"] != DBNull.Value)
                    poll.Poll_Company_Ref = Convert.ToInt64(reader["Poll_Company_Ref"]);
                if (reader["Poll_Branch_Ref"] != DBNull.Value)
                    poll.Poll_Branch_Ref = Convert.ToInt64(reader["Poll_Branch_Ref"]);
                if (reader["Poll_Title"] != DBNull.Value)
                    poll.Poll_Title = Convert.ToString(reader["Poll_Title"]);
                if (reader["Poll_Description"] != DBNull.Value)
                    poll.Poll_Description = Convert.ToString(reader["Poll_Description"]);
            }
            reader.Close();
            conn.Close();
            return poll;
        } 
        #endregion

        #region

        /// <summary>
        /// Returns the first column of the first row as a string, or an empty string when no row
        /// comes back. Convert.ToString also turns a NULL column into an empty string, so the
        /// result does not tell those two cases apart.
        /// </summary>
        public static string CanDeletePoll(long Poll_ID)
        {
            string Result = "";
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("CanDeletePoll", conn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@Poll_ID", Poll_ID);
            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                Result = Convert.ToString(reader[0]);
            }
            reader.Close();
            conn.Close();
            return Result;
        }

        #endregion

        #region Portal_StudentVotedPoll

        /// <summary>
        /// Returns the first column of the first row as a bool, or false when no row comes back.
        /// Convert.ToBoolean maps a numeric 1 to true and 0 to false, and throws
        /// InvalidCastException on a NULL column.
        /// </summary>
        public static bool Portal_StudentVotedPoll(long Customer_ID, long Poll_ID)
        {
            bool Result = false;
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("Portal_StudentVotedPoll", conn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            cmd.Parameters.AddWithValue("@Poll_ID", Poll_ID);
            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                Result = Convert.ToBoolean(reader[0]);
            }
            reader.Close();
            conn.Close();
            return Result;
        }

        #endregion

        #region Portal_StudentVotedClassPoll
        /// <summary>
        /// Works like Portal_StudentVotedPoll but also sends ClassPollRel_ID as a third parameter.
        /// A missing row still yields false, and a NULL first column still throws.
        /// </summary>
        public static bool Portal_StudentVotedClassPoll(long Customer_ID, long Poll_ID, long ClassPollRel_ID)
        {
            bool Result = false;
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("Portal_StudentVotedClassPoll", conn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            cmd.Parameters.AddWithValue("@Poll_ID", Poll_ID);
            cmd.Parameters.AddWithValue("@ClassPollRel_ID", ClassPollRel_ID);
            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                Result = Convert.ToBoolean(reader[0]);
            }
            reader.Close();
            conn.Close();
            return Result;
        }
        #endregion

        #endregion
    }
}
