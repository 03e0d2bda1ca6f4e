/*
 * Maps rows from four stored procedures on DefaultConnection into UsersInRoles objects: a page of
 * branch users, a page of company users in a role, and a count for each. Each public method builds
 * an SqlCommand with only its own parameters. Open attaches a new connection and sets the
 * stored-procedure type, then Read or Count runs the command inside using blocks that close the
 * connection. The list and count methods take the same filters, so a pager can pair one page with
 * its total. Null optional filters are never sent as parameters.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    /// <summary>
    /// A back-office user (Pub_User joined with the membership user) of a branch or of a company in
    /// a role, paged and filtered by a keyword on the names.
    /// </summary>
    public class UsersInRoles
    {
        public long User_ID { get; set; }
        public Guid User_UserID { get; set; }
        public string User_FName { get; set; }
        public string User_LName { get; set; }
        public string UserName { get; set; }

        /// <summary>
        /// PageNo and RowCount go straight to the procedure, which decides how they select a page.
        /// An empty Keyword is sent as is, and the procedure treats it as no name filter or not.
        /// </summary>
        public static List<UsersInRoles> SelectAllBranchUsersInRoles(int PageNo, int RowCount, long Branch_ID, string Keyword = "", bool? IsApproved = null)
        {
            SqlCommand cmd = new SqlCommand("SelectAllBranchUsersInRoles");
            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);
            cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            cmd.Parameters.AddWithValue("@Keyword", Keyword);
            if (IsApproved != null)
                cmd.Parameters.AddWithValue("@IsApproved", IsApproved);
            return Read(cmd);
        }

        public static int SelectAllBranchUsersInRolesCount(long Branch_ID, string Keyword = "", bool? IsApproved = null)
        {
            SqlCommand cmd = new SqlCommand("SelectAllBranchUsersInRolesCount");
            cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            cmd.Parameters.AddWithValue("@Keyword", Keyword);
            if (IsApproved != null)
                cmd.Parameters.AddWithValue("@IsApproved", IsApproved);
            return Count(cmd);
        }

        public static List<UsersInRoles> SelectAllCompanyUsersInRoles(int PageNo, int RowCount, long Company_ID, string RoleName, string Keyword = "", long? User_ID = null, bool? _IsApproved = null)
        {
            SqlCommand cmd = new SqlCommand("SelectAllCompanyUsersInRoles");
            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);
            AddCompanyFilters(cmd, Company_ID, RoleName, Keyword, User_ID, _IsApproved);
            return Read(cmd);
        }

        public static int SelectAllCompanyUsersInRolesCount(long Company_ID, string RoleName, string Keyword = "", long? User_ID = null, bool? _IsApproved = null)
        {
            SqlCommand cmd = new SqlCommand("SelectAllCompanyUsersInRolesCount");
            AddCompanyFilters(cmd, Company_ID, RoleName, Keyword, User_ID, _IsApproved);
            return Count(cmd);
        }

        /// <summary>
        /// The company list and its count both use this method, so they always send identical
        /// filters and a page stays consistent with its total.
        /// </summary>
        private static void AddCompanyFilters(SqlCommand cmd, long Company_ID, string RoleName, string Keyword, long? User_ID, bool? IsApproved)
        {
            cmd.Parameters.AddWithValue("@Company_ID", Company_ID);
            cmd.Parameters.AddWithValue("@RoleName", RoleName);
            cmd.Parameters.AddWithValue("@Keyword", Keyword);
            if (User_ID != null)
                cmd.Parameters.AddWithValue("@User_ID", User_ID);
            if (IsApproved != null)
                cmd.Parameters.AddWithValue("@IsApproved", IsApproved);
        }

        private static List<UsersInRoles> Read(SqlCommand cmd)
        {
            List<UsersInRoles> list = new List<UsersInRoles>();
            using (SqlConnection conn = Open(cmd))
            using (SqlDataReader dr = cmd.ExecuteReader())
            {
                while (dr.Read())
                {
                    UsersInRoles user = new UsersInRoles();
                    // A NULL column leaves the property at its default, so a missing id reads as 0
                    // and a missing name as null.
                    if (dr["User_ID"] != DBNull.Value) { user.User_ID = Convert.ToInt64(dr["User_ID"]); }
                    // The Guid is parsed from the column's string form, so a value that is not a
                    // Guid string throws FormatException.
                    if (dr["User_UserID"] != DBNull.Value) { user.User_UserID = Guid.Parse(dr["User_UserID"].ToString()); }
                    if (dr["User_FName"] != DBNull.Value) { user.User_FName = Convert.ToString(dr["User_FName"]); }
                    if (dr["User_LName"] != DBNull.Value) { user.User_LName = Convert.ToString(dr["User_LName"]); }
                    if (dr["UserName"] != DBNull.Value) { user.UserName = Convert.ToString(dr["UserName"]); }
                    list.Add(user);
                }
            }
            return list;
        }

        private static int Count(SqlCommand cmd)
        {
            // ExecuteScalar returns the first column of the first row. Convert.ToInt32 of a null
            // result, meaning no rows, gives 0.
            using (SqlConnection conn = Open(cmd))
                return Convert.ToInt32(cmd.ExecuteScalar());
        }

        /// <summary>
        /// Must run before ExecuteReader or ExecuteScalar, and it is the only place CommandType is
        /// set. It returns the command's own connection, so the caller's using block closes exactly
        /// the connection the command ran on.
        /// </summary>
        private static SqlConnection Open(SqlCommand cmd)
        {
            cmd.Connection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Connection.Open();
            return cmd.Connection;
        }
    }
}
