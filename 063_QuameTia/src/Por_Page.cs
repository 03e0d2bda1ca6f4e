/*
 * Maps page rows to Por_Page objects and back through SQL Server stored procedures, one procedure
 * per operation. Every static method builds its own SqlConnection from the DefaultConnection
 * connection string and runs the procedure named like the method. It closes that connection once
 * the procedure finishes, so calls share no state and need no order. Insert writes the key from
 * the procedure's return value back into the caller's object. Both select methods copy each
 * non-NULL column into a fresh instance and leave defaults where a column is NULL.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections.Generic;

namespace QuameTia
{
    /// <summary>
    /// Holds one page's columns as settable properties with no behaviour of its own; all database
    /// work goes through the static methods, which copy values into and out of these properties.
    /// </summary>
    public class Por_Page
    {
        #region Properties
        public long Page_ID { get; set; }
        public long Page_Company_Ref { get; set; }
        /// <summary>
        /// Nullable so that a NULL branch column read by the select methods stays null instead of
        /// turning into 0.
        /// </summary>
        public long? Page_Branch_Ref { get; set; }
        public string Page_Title { get; set; }
        public string Page_Body { get; set; }
        public bool Page_Active { get; set; }
        public string Page_MetaDescription { get; set; }
        public string Page_MetaKeyword { get; set; }
        /// <summary>
        /// Value as last read or set in memory; VisitPor_Page reads nothing back, so it never
        /// changes this property on an object already loaded.
        /// </summary>
        public long Page_Visit { get; set; }
        public bool Page_IsStatic { get; set; }
        public string Page_Alias { get; set; }
        #endregion

        #region Methods

        #region Delete
        /// <summary>
        /// Runs DeletePor_Page for one ID and returns ExecuteNonQuery's result. That is the number
        /// of rows the procedure reports as affected, or -1 when it reports none, for example under
        /// SET NOCOUNT ON.
        /// </summary>
        public static int DeletePor_Page(long Page_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeletePor_Page", conn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@Page_ID", Page_ID);
            conn.Open();
            int x = cmd.ExecuteNonQuery();
            conn.Close();
            return x;
        } 
        #endregion

        #region Insert
        /// <summary>
        /// The page is passed by ref, so the caller must supply a variable, but the method never
        /// replaces it. It sends every field except Page_ID, then fills in Page_ID on that same
        /// object.
        /// </summary>
        public static void InsertPor_Page(ref Por_Page page)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertPor_Page", conn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@Page_Company_Ref", page.Page_Company_Ref);
            cmd.Parameters.AddWithValue("@Page_Branch_Ref", page.Page_Branch_Ref);
            cmd.Parameters.AddWithValue("@Page_Title", page.Page_Title);
            cmd.Parameters.AddWithValue("@Page_Body", page.Page_Body);
            cmd.Parameters.AddWithValue("@Page_Active", page.Page_Active);
            cmd.Parameters.AddWithValue("@Page_MetaDescription", page.Page_MetaDescription);
            cmd.Parameters.AddWithValue("@Page_MetaKeyword", page.Page_MetaKeyword);
            cmd.Parameters.AddWithValue("@Page_Visit", page.Page_Visit);
            cmd.Parameters.AddWithValue("@Page_IsStatic", page.Page_IsStatic);
            cmd.Parameters.AddWithValue("@Page_Alias", page.Page_Alias);
            // The procedure's RETURN value is captured through a ReturnValue-direction parameter;
            // SQL Server fills it only when execution completes, which is why Page_ID is read
            // after ExecuteNonQuery and not before.
            SqlParameter id = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
            id.Direction = System.Data.ParameterDirection.ReturnValue;
            cmd.Parameters.Add(id);
            conn.Open();
            cmd.ExecuteNonQuery();
            // Example: a procedure ending with RETURN 57 leaves page.Page_ID at 57 for the caller
            // to use in later Select, Update or Delete calls.
            page.Page_ID = Convert.ToInt64(id.Value);
            conn.Close();
        }
        #endregion

        #region Update
        /// <summary>
        /// Sends Page_ID as the key plus the editable fields. Page_Company_Ref and Page_Branch_Ref
        /// are not passed, so this call gives the procedure no new value for them.
        /// </summary>
        public static void UpdatePor_Page(Por_Page page)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdatePor_Page", conn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@Page_ID", page.Page_ID);
            cmd.Parameters.AddWithValue("@Page_Title", page.Page_Title);
            cmd.Parameters.AddWithValue("@Page_Body", page.Page_Body);
            cmd.Parameters.AddWithValue("@Page_Active", page.Page_Active);
            cmd.Parameters.AddWithValue("@Page_MetaDescription", page.Page_MetaDescription);
            cmd.Parameters.AddWithValue("@Page_MetaKeyword", page.Page_MetaKeyword);
            cmd.Parameters.AddWithValue("@Page_Visit", page.Page_Visit);
            cmd.Parameters.AddWithValue("@Page_IsStatic", page.Page_IsStatic);
            cmd.Parameters.AddWithValue("@Page_Alias", page.Page_Alias);
            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }
        #endregion

        #region SelectAll
        public static List<Por_Page> SelectAllPor_Page(long Page_Company_Ref, long? Page_Branch_Ref = null, string Page_Alias = null, long? Page_ID = null, bool? Page_Active = null)
        {
            List<Por_Page> List = new List<Por_Page>();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllPor_Page", conn);
            cmd.CommandType = System.Data.CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Page_Company_Ref", Page_Company_Ref);
            if (Page_Branch_Ref != null)
                cmd.Parameters.AddWithValue("@Page_Branch_Ref", Page_Branch_Ref);
            if (Page_Alias != null)
                cmd.Parameters.AddWithValue("@Page_Alias", Page_Alias);
            if (Page_ID != null)
                cmd.Parameters.AddWithValue("@Page_ID", Page_ID);
            if (Page_Active != null)
                cmd.Parameters.AddWithValue("@Page_Active", Page_Active);
            conn.Open();
            // The indexer lookups below throw IndexOutOfRangeException if the result set lacks any
            // of the eleven named columns, so the procedure must return all of them.
            SqlDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                // Each column is copied only when it is not DBNull, so a NULL leaves the property
                // at its default: false for flags, 0 for numbers, null for strings and
                // Page_Branch_Ref.
                Por_Page page = new Por_Page();
                if (reader["Page_Active"] != DBNull.Value)
                    page.Page_Active = Convert.ToBoolean(reader["Page_Active"]);
                if (reader["Page_IsStatic"] != DBNull.Value)
                    page.Page_IsStatic = Convert.ToBoolean(reader["Page_IsStatic"]);
                if (reader["Page_ID"] != DBNull.Value)
                    page.Page_ID = Convert.ToInt64(reader["Page_ID"]);
                if (reader["Page_Company_Ref"] != DBNull.Value)
                    page.Page_Company_Ref = Convert.ToInt64(reader["Page_Company_Ref"]);
                if (reader["Page_Branch_Ref"] != DBNull.Value)
                    page.Page_Branch_Ref = Convert.ToInt64(reader["Page_Branch_Ref"]);
                if (reader["Page_Visit"] != DBNull.Value)
                    page.Page_Visit = Convert.ToInt64(reader["Page_Visit"]);
                if (reader["Page_Title"] != DBNull.Value)
                    page.Page_Title = Convert.ToString(reader["Page_Title"]);
                if (reader["Page_Body"] != DBNull.Value)
                    page.Page_Body = Convert.ToString(reader["Page_Body"]);
                if (reader["Page_MetaDescription"] != DBNull.Value)
                    page.Page_MetaDescription = Convert.ToString(reader["Page_MetaDescription"]);
                if (reader["Page_MetaKeyword"] != DBNull.Value)
                    page.Page_MetaKeyword = Convert.ToString(reader["Page_MetaKeyword"]);
                if (reader["Page_Alias"] != DBNull.Value)
                    page.Page_Alias = Convert.ToString(reader["Page_Alias"]);
                List.Add(page);
            }
            // The reader is closed before its connection, and the list is fully built by then, so
            // no open reader leaves this method.
            reader.Close();
            conn.Close();
            return List;
        }
        #endregion

        #region Select
        /// <summary>
        /// Reads at most the first row. When no row matches, the new Por_Page comes back unfilled
        /// rather than null, with Page_ID 0, false flags and null strings. Callers must therefore
        /// test a field, not the reference.
        /// </summary>
        public static Por_Page SelectPor_Page(long Page_ID)
        {
            Por_Page page = new Por_Page();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectPor_Page", conn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@Page_ID", Page_ID);
            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                if (reader["Page_Active"] != DBNull.Value)
                    page.Page_Active = Convert.ToBoolean(reader["Page_Active"]);
                if (reader["Page_IsStatic"] != DBNull.Value)
                    page.Page_IsStatic = Convert.ToBoolean(reader["Page_IsStatic"]);
                if (reader["Page_ID"] != DBNull.Value)
                    page.Page_ID = Convert.ToInt64(reader["Page_ID"]);
                if (reader["Page_Company_Ref"] != DBNull.Value)
                    page.Page_Company_Ref = Convert.ToInt64(reader["Page_Company_Ref"]);
                if (reader["Page_Branch_Ref"] != DBNull.Value)
                    page.Page_Branch_Ref = Convert.ToInt64(reader["Page_Branch_Ref"]);
                if (reader["Page_Visit"] != DBNull.Value)
                    page.Page_Visit = Convert.ToInt64(reader["Page_Visit"]);
                if (reader["Page_Title"] != DBNull.Value)
                    page.Page_Title = Convert.ToString(reader["Page_Title"]);
                if (reader["Page_Body"] != DBNull.Value)
                    page.Page_Body = Convert.ToString(reader["Page_Body"]);
                if (reader["Page_MetaDescription"] != DBNull.Value)
                    page.Page_MetaDescription = Convert.ToString(reader["Page_MetaDescription"]);
                if (reader["Page_MetaKeyword"] != DBNull.Value)
                    page.Page_MetaKeyword = Convert.ToString(reader["Page_MetaKeyword"]);
                if (reader["Page_Alias"] != DBNull.Value)
                    page.Page_Alias = Convert.ToString(reader["Page_Alias"]);
            }
            reader.Close();
            conn.Close();
            return page;
        } 
        #endregion

        #region Visit
        /// <summary>
        /// Runs VisitPor_Page for the given ID and discards the result; a loaded page's Page_Visit
        /// stays as it was until the page is selected again.
        /// </summary>
        public static void VisitPor_Page(long Page_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("VisitPor_Page", conn) { CommandType = CommandType.StoredProcedure };
            cmd.Parameters.AddWithValue("@Page_ID", Page_ID);
            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }
        #endregion

        #endregion
    }
}
