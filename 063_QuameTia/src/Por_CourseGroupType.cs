/*
 * Maps course group types to and from SQL Server through four stored procedures. Each static
 * method opens its own connection from the DefaultConnection string, runs one command and closes
 * the connection again. Insert writes the procedure's return value back into the passed object as
 * its ID. Update and Delete find a row by that ID, and SelectAll builds a new object for each
 * returned row. No connection or state is shared between calls, so the methods can be called in
 * any order.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Web;

namespace QuameTia
{
    /// <summary>
    /// CourseGroupType_Branch_Ref is the only nullable field. Insert sends it as database NULL when
    /// it is unset, and SelectAll leaves it null when the column comes back NULL.
    /// </summary>
    public class Por_CourseGroupType
    {
        public long CourseGroupType_ID
        {
            get;
            set;
        }

        public long CourseGroupType_Company_Ref
        {
            get;
            set;
        }

        public long? CourseGroupType_Branch_Ref
        {
            get;
            set;
        }

        public string CourseGroupType_Name
        {
            get;
            set;
        }

        public bool CourseGroupType_Active
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the affected-row count from ExecuteNonQuery, so 0 tells the caller that no row
        /// had this ID. ADO.NET reports -1 instead when the procedure turns row counts off.
        /// </summary>
        public static int DeletePor_CourseGroupType(long CourseGroupType_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ToString());
            SqlCommand com = new SqlCommand("DeletePor_CourseGroupType", conn);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@CourseGroupType_ID", CourseGroupType_ID);
            conn.Open();
            int i = com.ExecuteNonQuery();
            conn.Close();
            return i;
        }

        /// <summary>
        /// Sends every field except the ID, which comes back from the procedure through the return
        /// parameter.
        /// </summary>
        public static void InsertPor_CourseGroupType(ref Por_CourseGroupType type)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("InsertPor_CourseGroupType", conn);
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@CourseGroupType_Company_Ref", type.CourseGroupType_Company_Ref);
            // The cast to object lets ?? replace a null branch with DBNull.Value, the value
            // ADO.NET uses to pass SQL NULL.
            com.Parameters.AddWithValue("@CourseGroupType_Branch_Ref", (object)type.CourseGroupType_Branch_Ref ?? DBNull.Value);
            com.Parameters.AddWithValue("@CourseGroupType_Name", type.CourseGroupType_Name);
            com.Parameters.AddWithValue("@CourseGroupType_Active", type.CourseGroupType_Active);

            // This parameter captures the procedure's RETURN value. It only holds a value after
            // ExecuteNonQuery has run, which is why the ID is read after the call.
            SqlParameter parameter = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
            parameter.Direction = ParameterDirection.ReturnValue;
            com.Parameters.Add(parameter);

            conn.Open();
            com.ExecuteNonQuery();
            // Writes the new key into the caller's object, so the same object can then be passed
            // to Update or Delete.
            type.CourseGroupType_ID = Convert.ToInt64(parameter.Value);
            conn.Close();
        }

        /// <summary>
        /// Only the name and active flag are sent alongside the ID, so the company and branch
        /// references cannot be changed through this method.
        /// </summary>
        public static void UpdatePor_CourseGroupType(Por_CourseGroupType type)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("UpdatePor_CourseGroupType", conn);
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@CourseGroupType_ID", type.CourseGroupType_ID);
            com.Parameters.AddWithValue("@CourseGroupType_Name", type.CourseGroupType_Name);
            com.Parameters.AddWithValue("@CourseGroupType_Active", type.CourseGroupType_Active);

            conn.Open();
            com.ExecuteNonQuery();
            conn.Close();
        }

        public static List<Por_CourseGroupType> SelectAllPor_CourseGroupType(long CourseGroupType_Company_Ref, long? CourseGroupType_Branch_Ref = null, bool? CourseGroupType_Active = null)
        {
            List<Por_CourseGroupType> list = new List<Por_CourseGroupType>();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectAllPor_CourseGroupType", conn);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@CourseGroupType_Company_Ref", CourseGroupType_Company_Ref);
            if (CourseGroupType_Branch_Ref.HasValue)
                com.Parameters.AddWithValue("@CourseGroupType_Branch_Ref", CourseGroupType_Branch_Ref);
            if (CourseGroupType_Active.HasValue)
                com.Parameters.AddWithValue("@CourseGroupType_Active", CourseGroupType_Active);

            conn.Open();
            SqlDataReader reader = com.ExecuteReader();

            // Each column is checked for DBNull before converting, so a NULL leaves the property
            // at its default (0, false or null) instead of making Convert throw.
            while (reader.Read())
            {
                Por_CourseGroupType type = new Por_CourseGroupType();
                if (reader["CourseGroupType_Active"] != DBNull.Value)
                    type.CourseGroupType_Active = Convert.ToBoolean(reader["CourseGroupType_Active"]);
                if (reader["CourseGroupType_ID"] != DBNull.Value)
                    type.CourseGroupType_ID = Convert.ToInt64(reader["CourseGroupType_ID"]);
                if (reader["CourseGroupType_Branch_Ref"] != DBNull.Value)
                    type.CourseGroupType_Branch_Ref = Convert.ToInt64(reader["CourseGroupType_Branch_Ref"]);
                if (reader["CourseGroupType_Company_Ref"] != DBNull.Value)
                    type.CourseGroupType_Company_Ref = Convert.ToInt64(reader["CourseGroupType_Company_Ref"]);
                if (reader["CourseGroupType_Name"] != DBNull.Value)
                    type.CourseGroupType_Name = Convert.ToString(reader["CourseGroupType_Name"]);
                list.Add(type);
            }
            // The reader reads over this connection, so it is closed first.
            reader.Close();
            conn.Close();
            return list;
        }
    }
}
