/*
 * Keeps the links between a user, a department and a branch through stored procedures: insert,
 * update, a list for one user in one branch, and an existence check for one exact link. Insert
 * stores the procedure's return value on the passed object as the new link ID, and update rewrites
 * the row with that ID. The loader adds each department's name and account code to the link
 * columns and sets isNew to false on loaded rows. Each method opens its own connection, and the
 * two that read close the reader before the connection.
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
    /// Link columns plus the department's name and account code, which only the loader fills; a
    /// NULL column leaves the default 0 or null.
    /// </summary>
    public class UserDepartments
    {
        public Int64 UserDepartmentRel_ID { get; set; }
        public Int64 UserDepartmentRel_User_Ref { get; set; }
        public Int64 UserDepartmentRel_Department_Ref { get; set; }
        public Int64 UserDepartmentRel_Branch_Ref { get; set; }
        public string Department_Name { get; set; }
        /// <summary>
        /// Held as an int, so a column value outside the Int32 range makes Convert.ToInt32 throw
        /// OverflowException on load.
        /// </summary>
        public int Department_AccCode { get; set; }

        public bool isNew { get; set; }

        /// <summary>
        /// Only UserDepartmentRel_ID is written back, taken from the procedure's RETURN value. A
        /// procedure that ends without RETURN yields 0.
        /// </summary>
        public static void InsertPub_UserDepartmentRel(ref UserDepartments userDepartment)
        {
            SqlConnection sqlCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCmd = new SqlCommand("InsertPub_UserDepartmentRel", sqlCon);
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@UserDepartmentRel_User_Ref", userDepartment.UserDepartmentRel_User_Ref);
            sqlCmd.Parameters.AddWithValue("@UserDepartmentRel_Department_Ref", userDepartment.UserDepartmentRel_Department_Ref);
            sqlCmd.Parameters.AddWithValue("@UserDepartmentRel_Branch_Ref", userDepartment.UserDepartmentRel_Branch_Ref);
            SqlParameter parameter = new SqlParameter();
            parameter.ParameterName = "@RETURN_VALUE";
            parameter.SqlDbType = SqlDbType.BigInt;
            parameter.Direction = ParameterDirection.ReturnValue;
            sqlCmd.Parameters.Add(parameter);
            sqlCon.Open();
            sqlCmd.ExecuteNonQuery();
            // The return value is filled in only once ExecuteNonQuery has completed, so it is read
            // here and not earlier.
            userDepartment.UserDepartmentRel_ID = Convert.ToInt64(parameter.Value);
            sqlCon.Close();
        }

        /// <summary>
        /// UserDepartmentRel_ID picks the row. The user, department and branch references are all
        /// sent as the object holds them, even those left at 0.
        /// </summary>
        public static void UpdatePub_UserDepartmentRel(UserDepartments userDepartment)
        {
            SqlConnection sqlCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCmd = new SqlCommand("UpdatePub_UserDepartmentRel", sqlCon);
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@UserDepartmentRel_ID", userDepartment.UserDepartmentRel_ID);
            sqlCmd.Parameters.AddWithValue("@UserDepartmentRel_User_Ref", userDepartment.UserDepartmentRel_User_Ref);
            sqlCmd.Parameters.AddWithValue("@UserDepartmentRel_Department_Ref", userDepartment.UserDepartmentRel_Department_Ref);
            sqlCmd.Parameters.AddWithValue("@UserDepartmentRel_Branch_Ref", userDepartment.UserDepartmentRel_Branch_Ref);
            sqlCon.Open();
            sqlCmd.ExecuteNonQuery();
            sqlCon.Close();
        }

        /// <summary>
        /// Both filters are always sent, so only links of that user in that branch come back; with
        /// none, the list is empty rather than null.
        /// </summary>
        public static List<UserDepartments> SelectAllUserDepartments(Int64 UserDepartmentRel_User_Ref, Int64 UserDepartmentRel_Branch_Ref)
        {
            List<UserDepartments> UserDepartmentList = new List<UserDepartments>();
            SqlConnection sqlCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCmd = new SqlCommand("SelectAllUserDepartments", sqlCon);
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@UserDepartmentRel_User_Ref", UserDepartmentRel_User_Ref);
            sqlCmd.Parameters.AddWithValue("@UserDepartmentRel_Branch_Ref", UserDepartmentRel_Branch_Ref);
            sqlCon.Open();
            SqlDataReader dr = sqlCmd.ExecuteReader();
            while (dr.Read())
            {
                UserDepartments userDepartment = new UserDepartments();
                if (dr["UserDepartmentRel_ID"] != DBNull.Value) { userDepartment.UserDepartmentRel_ID = Convert.ToInt64(dr["UserDepartmentRel_ID"]); };
                if (dr["UserDepartmentRel_User_Ref"] != DBNull.Value) { userDepartment.UserDepartmentRel_User_Ref = Convert.ToInt64(dr["UserDepartmentRel_User_Ref"]); };
                if (dr["UserDepartmentRel_Department_Ref"] != DBNull.Value) { userDepartment.UserDepartmentRel_Department_Ref = Convert.ToInt64(dr["UserDepartmentRel_Department_Ref"]); };
                if (dr["UserDepartmentRel_Branch_Ref"] != DBNull.Value) { userDepartment.UserDepartmentRel_Branch_Ref = Convert.ToInt64(dr["UserDepartmentRel_Branch_Ref"]); };
                // Department columns come from the join in the procedure and are absent from
                // insert and update, so they are only informational on loaded rows.
                if (dr["Department_AccCode"] != DBNull.Value) { userDepartment.Department_AccCode = Convert.ToInt32(dr["Department_AccCode"]); };
                if (dr["Department_Name"] != DBNull.Value) { userDepartment.Department_Name = Convert.ToString(dr["Department_Name"]); };
                userDepartment.isNew = false;
                UserDepartmentList.Add(userDepartment);
            }
            dr.Close();
            sqlCon.Close();
            return UserDepartmentList;
        }

        /// <summary>
        /// Asks whether this exact user, department and branch triple is already stored.
        /// </summary>
        public static bool ExistsUserDepartment(Int64 UserDepartmentRel_User_Ref, Int64 UserDepartmentRel_Department_Ref, Int64 UserDepartmentRel_Branch_Ref)
        {
            bool result = false;
            SqlConnection sqlCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCmd = new SqlCommand("ExistsUserDepartment", sqlCon);
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@UserDepartmentRel_User_Ref", UserDepartmentRel_User_Ref);
            sqlCmd.Parameters.AddWithValue("@UserDepartmentRel_Department_Ref", UserDepartmentRel_Department_Ref);
            sqlCmd.Parameters.AddWithValue("@UserDepartmentRel_Branch_Ref", UserDepartmentRel_Branch_Ref);
            sqlCon.Open();
            SqlDataReader dr = sqlCmd.ExecuteReader();
            if (dr.Read())
            {
                // First column of the first row: 1 gives true, 0 gives false and no row leaves
                // false. A NULL value makes Convert.ToBoolean throw InvalidCastException.
                result = Convert.ToBoolean(dr[0]);
            }
            dr.Close();
            sqlCon.Close();
            return result;
        }
    }
}
