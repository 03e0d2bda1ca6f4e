/*
 * Stores and loads the branches a user is linked to, and each link may carry an access reference
 * and a permission string. Insert sends the link through a stored procedure and writes the
 * procedure's return value back as the new link ID. The loader returns every link of one user,
 * joined with the branch's code and names. Each call opens and closes its own connection.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;

namespace QuameTia
{
    public class UserBranches
    {
        public Int64 UserBranchRel_ID { get; set; }
        public Int64 UserBranchRel_User_Ref { get; set; }
        public Int64 UserBranchRel_Branch_Ref { get; set; }
        /// <summary>
        /// Nullable both ways: a NULL column stays null on load, and null is sent as NULL on
        /// insert.
        /// </summary>
        public Nullable<Int64> UserBranchRel_Access_Ref { get; set; }
        public string UserBranchRel_Permission { get; set; }
        public string Branch_Code { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }

        public bool isNew { get; set; }

        /// <summary>
        /// Writes the procedure's RETURN value into userBranch.UserBranchRel_ID; a procedure that
        /// ends without RETURN gives 0.
        /// </summary>
        public static void InsertPub_UserBranchRel(ref UserBranches userBranch)
        {
            SqlConnection sqlCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCmd = new SqlCommand("InsertPub_UserBranchRel", sqlCon);
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@UserBranchRel_User_Ref", userBranch.UserBranchRel_User_Ref);
            sqlCmd.Parameters.AddWithValue("@UserBranchRel_Branch_Ref", userBranch.UserBranchRel_Branch_Ref);
            // A null Access_Ref or Permission is sent as DBNull, so the procedure receives NULL
            // for that column.
            sqlCmd.Parameters.AddWithValue("@UserBranchRel_Access_Ref", (object)userBranch.UserBranchRel_Access_Ref ?? DBNull.Value);
            // The (object) casts give ?? a common type for a Nullable<Int64> or a string and
            // DBNull. A plain null as the value would make ADO.NET treat the parameter as not
            // supplied.
            sqlCmd.Parameters.AddWithValue("@UserBranchRel_Permission", (object)userBranch.UserBranchRel_Permission ?? DBNull.Value);
            SqlParameter parameter = new SqlParameter();
            parameter.ParameterName = "@RETURN_VALUE";
            parameter.SqlDbType = SqlDbType.BigInt;
            parameter.Direction = ParameterDirection.ReturnValue;
            sqlCmd.Parameters.Add(parameter);
            sqlCon.Open();
            sqlCmd.ExecuteNonQuery();
            // Read after execution has finished, when the return value is available.
            userBranch.UserBranchRel_ID = Convert.ToInt64(parameter.Value);
            sqlCon.Close();
        }

        /// <summary>
        /// Returns every link of one user in the procedure's order; a user with no links gives an
        /// empty list.
        /// </summary>
        public static List<UserBranches> SelectAllUserBranches(Int64 UserBranchRel_User_Ref)
        {
            List<UserBranches> UserBranchList = new List<UserBranches>();
            SqlConnection sqlCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCmd = new SqlCommand("SelectAllUserBranches", sqlCon);
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@UserBranchRel_User_Ref", UserBranchRel_User_Ref);
            sqlCon.Open();
            SqlDataReader dr = sqlCmd.ExecuteReader();
            while (dr.Read())
            {
                UserBranches userBranch = new UserBranches();
                if (dr["UserBranchRel_ID"] != DBNull.Value) { userBranch.UserBranchRel_ID = Convert.ToInt64(dr["UserBranchRel_ID"]); };
                if (dr["UserBranchRel_User_Ref"] != DBNull.Value) { userBranch.UserBranchRel_User_Ref = Convert.ToInt64(dr["UserBranchRel_User_Ref"]); };
                if (dr["UserBranchRel_Branch_Ref"] != DBNull.Value) { userBranch.UserBranchRel_Branch_Ref = Convert.ToInt64(dr["UserBranchRel_Branch_Ref"]); };
                if (dr["UserBranchRel_Access_Ref"] != DBNull.Value) { userBranch.UserBranchRel_Access_Ref = Convert.ToInt64(dr["UserBranchRel_Access_Ref"]); };
                if (dr["UserBranchRel_Permission"] != DBNull.Value) { userBranch.UserBranchRel_Permission = Convert.ToString(dr["UserBranchRel_Permission"]); };
                if (dr["Branch_Code"] != DBNull.Value) { userBranch.Branch_Code = Convert.ToString(dr["Branch_Code"]); };
                if (dr["Branch_Name"] != DBNull.Value) { userBranch.Branch_Name = Convert.ToString(dr["Branch_Name"]); };
                if (dr["Branch_LName"] != DBNull.Value) { userBranch.Branch_LName = Convert.ToString(dr["Branch_LName"]); };
                // Marks the row as loaded; nothing in this class sets isNew to true.
                userBranch.isNew = false;
                UserBranchList.Add(userBranch);
            }
            dr.Close();
            sqlCon.Close();
            return UserBranchList;
        }
    }
}
