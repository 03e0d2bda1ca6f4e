/*
 * Maps access records between this class and SQL Server through stored procedures, with one static
 * method per procedure. Each call builds its own connection from the "DefaultConnection"
 * connection string, runs a single procedure, copies parameters in or columns out, and closes the
 * connection, so calls share no state. Inserting writes the new key back into the caller's object,
 * and that key then drives the update, single fetch, delete and can-delete calls. NULL columns
 * leave the matching property at its default value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
namespace QuameTia
{
    public class Pub_Access
    {

        /// <summary>
        /// Set by InsertPub_Access from the procedure's return value; update, single fetch and
        /// delete all use it to pick the row.
        /// </summary>
        public Int64 Access_ID { get; set; }
        public Int64 Access_Company_Ref { get; set; }
        /// <summary>
        /// The only nullable reference in the class, so a record can carry no branch; a NULL column
        /// leaves it null when read.
        /// </summary>
        public Int64? Access_Branch_Ref { get; set; }
        public string Access_Name { get; set; }
        public string Access_Permission { get; set; }
        public int Access_AttendancePrintCount { get; set; }
        public int Access_RegistrationPrintCount { get; set; }

        #region CRUD

        /// <summary>
        /// Returns what ExecuteNonQuery reports as rows affected; SQL Server reports -1 instead
        /// when the procedure sets NOCOUNT ON.
        /// </summary>
        public static int DeletePub_Access(Int64 Access_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeletePub_Access", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Access_ID", Access_ID);
            conn.Open();
            int result = cmd.ExecuteNonQuery();
            conn.Close();
            return result;
        }

        /// <summary>
        /// Sends every field except Access_ID, then stores the procedure's return value in
        /// access.Access_ID, so the caller's object holds the new key afterwards.
        /// </summary>
        public static void InsertPub_Access(ref Pub_Access access)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertPub_Access", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Access_Company_Ref", access.Access_Company_Ref);
            cmd.Parameters.AddWithValue("@Access_Branch_Ref", access.Access_Branch_Ref);
            cmd.Parameters.AddWithValue("@Access_Name", access.Access_Name);
            cmd.Parameters.AddWithValue("@Access_Permission", access.Access_Permission);
            cmd.Parameters.AddWithValue("@Access_AttendancePrintCount", access.Access_AttendancePrintCount);
            cmd.Parameters.AddWithValue("@Access_RegistrationPrintCount", access.Access_RegistrationPrintCount);
            SqlParameter parameterReturnvalue = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            parameterReturnvalue.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(parameterReturnvalue);
            conn.Open();
            cmd.ExecuteNonQuery();
            // The return-value parameter is filled only after ExecuteNonQuery finishes, so this
            // read must follow it; a procedure ending in RETURN 42 leaves Access_ID = 42.
            access.Access_ID = Convert.ToInt64(parameterReturnvalue.Value);
            conn.Close();
        }

        /// <summary>
        /// Company and branch references are not sent, so this call rewrites the name, permission
        /// text and both print counts but can never move a record to another company or branch.
        /// </summary>
        public static void UpdatePub_Access(Pub_Access access)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("UpdatePub_Access", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Access_ID", access.Access_ID);
            cmd.Parameters.AddWithValue("@Access_Name", access.Access_Name);
            cmd.Parameters.AddWithValue("@Access_Permission", access.Access_Permission);
            cmd.Parameters.AddWithValue("@Access_AttendancePrintCount", access.Access_AttendancePrintCount);
            cmd.Parameters.AddWithValue("@Access_RegistrationPrintCount", access.Access_RegistrationPrintCount);
            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
        }
        
        #endregion

        /// <summary>
        /// Returns one object per row the procedure yields for the company, in the procedure's
        /// order, and an empty list rather than null when there are none.
        /// </summary>
        public static List<Pub_Access> SelectAllPub_Access(Int64 Access_Company_Ref, long? Access_Branch_Ref = null)
        {
            List<Pub_Access> _Accesses = new List<Pub_Access>();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllPub_Access", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Access_Company_Ref", Access_Company_Ref);
            // The branch is added only when given: SelectAllPub_Access(5) sends just
            // @Access_Company_Ref = 5, while SelectAllPub_Access(5, 2) also sends
            // @Access_Branch_Ref = 2.
            if (Access_Branch_Ref.HasValue)
                cmd.Parameters.AddWithValue("@Access_Branch_Ref", Access_Branch_Ref);
            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                Pub_Access _access = new Pub_Access();
                // Columns are read by name, so each must be in the result set or the indexer
                // throws; a NULL keeps the default, 0 for counts and null for strings and the
                // branch.
                if (reader["Access_AttendancePrintCount"] != DBNull.Value) _access.Access_AttendancePrintCount = Convert.ToInt32(reader["Access_AttendancePrintCount"]);
                if (reader["Access_RegistrationPrintCount"] != DBNull.Value) _access.Access_RegistrationPrintCount = Convert.ToInt32(reader["Access_RegistrationPrintCount"]);
                if (reader["Access_ID"] != DBNull.Value) _access.Access_ID = Convert.ToInt64(reader["Access_ID"]);
                if (reader["Access_Company_Ref"] != DBNull.Value) _access.Access_Company_Ref = Convert.ToInt64(reader["Access_Company_Ref"]);
                if (reader["Access_Branch_Ref"] != DBNull.Value) _access.Access_Branch_Ref = Convert.ToInt64(reader["Access_Branch_Ref"]);
                if (reader["Access_Name"] != DBNull.Value) _access.Access_Name = Convert.ToString(reader["Access_Name"]);
                if (reader["Access_Permission"] != DBNull.Value) _access.Access_Permission = Convert.ToString(reader["Access_Permission"]);
                _Accesses.Add(_access);
            }
            reader.Close();
            conn.Close();
            return _Accesses;
        }

        /// <summary>
        /// Reads only the first row; when no row matches, it still returns a new object with all
        /// defaults, Access_ID 0, rather than null.
        /// </summary>
        public static Pub_Access SelectPub_Access(Int64 Access_ID)
        {
            Pub_Access _access = new Pub_Access();
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectPub_Access", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Access_ID", Access_ID);
            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();
            if (reader.Read())
            {
                if (reader["Access_AttendancePrintCount"] != DBNull.Value) _access.Access_AttendancePrintCount = Convert.ToInt32(reader["Access_AttendancePrintCount"]);
                if (reader["Access_RegistrationPrintCount"] != DBNull.Value) _access.Access_RegistrationPrintCount = Convert.ToInt32(reader["Access_RegistrationPrintCount"]);
                if (reader["Access_ID"] != DBNull.Value) _access.Access_ID = Convert.ToInt64(reader["Access_ID"]);
                if (reader["Access_Company_Ref"] != DBNull.Value) _access.Access_Company_Ref = Convert.ToInt64(reader["Access_Company_Ref"]);
                if (reader["Access_Branch_Ref"] != DBNull.Value) _access.Access_Branch_Ref = Convert.ToInt64(reader["Access_Branch_Ref"]);
                if (reader["Access_Name"] != DBNull.Value) _access.Access_Name = Convert.ToString(reader["Access_Name"]);
                if (reader["Access_Permission"] != DBNull.Value) _access.Access_Permission = Convert.ToString(reader["Access_Permission"]);
            }
            reader.Close();
            conn.Close();
            return _access;
        }

        /// <summary>
        /// Returns the first column of the first row as text; it yields an empty string when no row
        /// comes back or when that column is NULL.
        /// </summary>
        public static string CanDeleteAccess(Int64 Access_ID)
        {
            string result = "";
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("CanDeleteAccess", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Access_ID", Access_ID);

            conn.Open();
            SqlDataReader reader = cmd.ExecuteReader();

            if (reader.Read())
            {
                result = Convert.ToString(reader[0]);
            }

            reader.Close();
            conn.Close();
            return result;
        }
    }
}
