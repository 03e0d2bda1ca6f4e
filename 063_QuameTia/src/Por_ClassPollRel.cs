/*
 * Keeps the rows that link a poll to a class, with two flags per link, through stored procedures
 * named after each method, and each call opens and closes its own connection from
 * DefaultConnection. Insert writes the procedure's return value back as the new ID. The two select
 * methods build objects column by column, one for a single ID and a list for a class, and also
 * fill Poll_Title, which no write method sends. ExistsClassPollRel reports whether a class and
 * poll pair already has a row, and no state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    /// <summary>
    /// One class-to-poll link and its two flags, plus Poll_Title, which comes only from the columns
    /// the select procedures return.
    /// </summary>
    public class Por_ClassPollRel
    {
        public long ClassPollRel_ID { get; set; }
        public long ClassPollRel_Class_Ref { get; set; }
        public long ClassPollRel_Poll_Ref { get; set; }
        public bool ClassPollRel_Transcript { get; set; }
        public bool ClassPollRel_Registration { get; set; }
        // Result
        public string Poll_Title { get; set; }



        /// <summary>
        /// Returns the affected-row count: 1 for a removed link, 0 when no row had this ID, and -1
        /// if the procedure reports no count.
        /// </summary>
        public static int DeletePor_ClassPollRel(long ClassPollRel_ID)
        {
            SqlConnection conn = new SqlConnection();
            conn.ConnectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlCommand cmnd = new SqlCommand("DeletePor_ClassPollRel", conn);
            cmnd.CommandType = CommandType.StoredProcedure;

            #region
            
            cmnd.Parameters.AddWithValue("@ClassPollRel_ID", ClassPollRel_ID);
            #endregion
            conn.Open();
            int result = cmnd.ExecuteNonQuery();
            conn.Close();
            
            return result;
        }


        /// <summary>
        /// rel is passed by ref and its ClassPollRel_ID is replaced by the procedure's return
        /// value; any ID it held before is not sent, and Poll_Title is ignored.
        /// </summary>
        public static void InsertPor_ClassPollRel(ref Por_ClassPollRel rel)
        {
            SqlConnection conn = new SqlConnection();
            conn.ConnectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlCommand cmnd = new SqlCommand("InsertPor_ClassPollRel", conn);
            cmnd.CommandType = CommandType.StoredProcedure;
            #region
            cmnd.Parameters.AddWithValue("@ClassPollRel_Class_Ref", rel.ClassPollRel_Class_Ref);
            cmnd.Parameters.AddWithValue("@ClassPollRel_Poll_Ref", rel.ClassPollRel_Poll_Ref);
            cmnd.Parameters.AddWithValue("@ClassPollRel_Transcript", rel.ClassPollRel_Transcript);
            cmnd.Parameters.AddWithValue("@ClassPollRel_Registration", rel.ClassPollRel_Registration);
            // Declared BigInt so the value converts straight into the long ID; it is read only
            // after ExecuteNonQuery because return values are filled in once the procedure has
            // finished.
            SqlParameter returnValue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            returnValue.Direction = ParameterDirection.ReturnValue;
            cmnd.Parameters.Add(returnValue);
            #endregion
            conn.Open();
            cmnd.ExecuteNonQuery();
            rel.ClassPollRel_ID = Convert.ToInt64(returnValue.Value);
            conn.Close();
        }

        /// <summary>
        /// Sends the ID, the poll reference and both flags but no class reference. The affected-row
        /// count is discarded, so the caller gets no sign of whether a row matched.
        /// </summary>
        public static void UpdatePor_ClassPollRel(Por_ClassPollRel rel)
        {
            SqlConnection conn = new SqlConnection();
            conn.ConnectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlCommand cmnd = new SqlCommand("UpdatePor_ClassPollRel", conn);
            cmnd.CommandType = CommandType.StoredProcedure;
            #region
            cmnd.Parameters.AddWithValue("@ClassPollRel_ID", rel.ClassPollRel_ID);
            cmnd.Parameters.AddWithValue("@ClassPollRel_Poll_Ref", rel.ClassPollRel_Poll_Ref);
            cmnd.Parameters.AddWithValue("@ClassPollRel_Transcript", rel.ClassPollRel_Transcript);
            cmnd.Parameters.AddWithValue("@ClassPollRel_Registration", rel.ClassPollRel_Registration);
            #endregion
            conn.Open();
            cmnd.ExecuteNonQuery();
            conn.Close();
        }

        /// <summary>
        /// Returns one new object per row the procedure yields for the class, in the procedure's
        /// order; no rows gives an empty list, never null.
        /// </summary>
        public static List<Por_ClassPollRel> SelectAllPor_ClassPollRel(long ClassPollRel_Class_Ref)
        {
            List<Por_ClassPollRel> output = new List<Por_ClassPollRel>();
            SqlConnection conn = new SqlConnection();
            conn.ConnectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlCommand cmnd = new SqlCommand("SelectAllPor_ClassPollRel", conn);
            cmnd.CommandType = CommandType.StoredProcedure;
            cmnd.Parameters.AddWithValue("@ClassPollRel_Class_Ref", ClassPollRel_Class_Ref);
            conn.Open();
            SqlDataReader reader = cmnd.ExecuteReader();
            while (reader.Read())
            {
                #region
                // A fresh object per row means a NULL column leaves that object's default (false,
                // 0 or null) rather than a value carried over from the previous row.
                Por_ClassPollRel item = new Por_ClassPollRel();
                if (reader["ClassPollRel_Transcript"] != DBNull.Value)
                {
                    item.ClassPollRel_Transcript = Convert.ToBoolean(reader["ClassPollRel_Transcript"]);
                }
                if (reader["ClassPollRel_Registration"] != DBNull.Value)
                {
                    item.ClassPollRel_Registration = Convert.ToBoolean(reader["ClassPollRel_Registration"]);
                }
                if (reader["ClassPollRel_ID"] != DBNull.Value)
                {
                    item.ClassPollRel_ID = Convert.ToInt64(reader["ClassPollRel_ID"]);
                }
                if (reader["ClassPollRel_Class_Ref"] != DBNull.Value)
                {
                    item.ClassPollRel_Class_Ref = Convert.ToInt64(reader["ClassPollRel_Class_Ref"]);
                }
                if (reader["ClassPollRel_Poll_Ref"] != DBNull.Value)
                {
                    item.ClassPollRel_Poll_Ref = Convert.ToInt64(reader["ClassPollRel_Poll_Ref"]);
                }
                // Poll_Title must be among the procedure's columns, because an absent column name
                // raises IndexOutOfRangeException; a NULL value leaves the title null.
                if (reader["Poll_Title"] != DBNull.Value)
                {
                    item.Poll_Title = Convert.ToString(reader["Poll_Title"]);
                }
                #endregion
                output.Add(item);
            }
            reader.Close();
            conn.Close();
            return output;
        }
        /// <summary>
        /// Uses the same column mapping as the list method but for one ID; when no row matches, the
        /// new object is returned untouched, with ClassPollRel_ID 0.
        /// </summary>
        public static Por_ClassPollRel SelectPor_ClassPollRel(long ClassPollRel_ID)
        {
            Por_ClassPollRel item = new Por_ClassPollRel();
            SqlConnection conn = new SqlConnection();
            conn.ConnectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlCommand cmnd = new SqlCommand("SelectPor_ClassPollRel", conn);
            cmnd.CommandType = CommandType.StoredProcedure;
            cmnd.Parameters.AddWithValue("@ClassPollRel_ID", ClassPollRel_ID);
            conn.Open();
            SqlDataReader reader = cmnd.ExecuteReader();
            if (reader.Read())
            {
                #region
                if (reader["ClassPollRel_Transcript"] != DBNull.Value)
                {
                    item.ClassPollRel_Transcript = Convert.ToBoolean(reader["ClassPollRel_Transcript"]);
                }
                if (reader["ClassPollRel_Registration"] != DBNull.Value)
                {
                    item.ClassPollRel_Registration = Convert.ToBoolean(reader["ClassPollRel_Registration"]);
                }
                if (reader["ClassPollRel_ID"] != DBNull.Value)
                {
                    item.ClassPollRel_ID = Convert.ToInt64(reader["ClassPollRel_ID"]);
                }
                if (reader["ClassPollRel_Class_Ref"] != DBNull.Value)
                {
                    item.ClassPollRel_Class_Ref = Convert.ToInt64(reader["ClassPollRel_Class_Ref"]);
                }
                if (reader["ClassPollRel_Poll_Ref"] != DBNull.Value)
                {
                    item.ClassPollRel_Poll_Ref = Convert.ToInt64(reader["ClassPollRel_Poll_Ref"]);
                }
                if (reader["Poll_Title"] != DBNull.Value)
                {
                    item.Poll_Title = Convert.ToString(reader["Poll_Title"]);
                }
                #endregion
            }
            reader.Close();
            conn.Close();
            return item;
        }
        #region
        /// <summary>
        /// Returns true only when the procedure yields a row whose first column converts to true,
        /// so 1 gives true and 0 gives false. No row gives false, and a NULL in that column makes
        /// Convert.ToBoolean raise InvalidCastException.
        /// </summary>
        public static bool ExistsClassPollRel(long ClassPollRel_Class_Ref, long ClassPollRel_Poll_Ref)
        {
            bool exist = false;
            SqlConnection conn = new SqlConnection();
            conn.ConnectionString = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            SqlCommand cmnd = new SqlCommand("ExistsClassPollRel", conn);
            cmnd.CommandType = CommandType.StoredProcedure;
            cmnd.Parameters.AddWithValue("@ClassPollRel_Class_Ref", ClassPollRel_Class_Ref);
            cmnd.Parameters.AddWithValue("@ClassPollRel_Poll_Ref", ClassPollRel_Poll_Ref);
            conn.Open();
            SqlDataReader reader = cmnd.ExecuteReader();
            if (reader.Read())
            {
                #region
                exist = Convert.ToBoolean(reader[0]);
                #endregion
            }
            reader.Close();
            conn.Close();
            return exist;
        }
        #endregion
    }
}
