/*
 * Represents a link row between a user and an account. It can delete one such link through the
 * DeletePub_UserAccountRel stored procedure on the DefaultConnection database.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;

namespace QuameTia
{
    public class Pub_UserAccountRel
    {
        #region -----------------------------  Properties  ----------------------------

        public Int64 UserAccountRel_ID { set; get; }
        public Int64 UserAccountRel_User_Ref { set; get; }
        public Int64 UserAccountRel_Account_Ref { set; get; }

        #endregion

        #region ---------------------------  Methods   ----------------------------

        /// <summary>
        /// Opens its own connection and returns the affected-row count, for example 1 when the link
        /// existed and 0 when it did not.
        /// </summary>
        public static int DeletePub_UserAccountRel(Int64 UserAccountRel_ID)
        {
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("DeletePub_UserAccountRel", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@UserAccountRel_ID", UserAccountRel_ID);
            conn.Open();
            int nr = cmd.ExecuteNonQuery();
            conn.Close();
            return nr;
        }
        #endregion
    }
}
