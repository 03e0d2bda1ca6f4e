/*
 * Keeps the links between a user, a discount type and a branch through stored procedures: insert,
 * update, a list for one user in one branch, and an existence check for one exact link. Insert
 * writes the procedure's return value back as the new link ID, and update rewrites the row with
 * that ID. The loader joins in each discount type's code and name and sets isNew to false on
 * loaded rows. Each method opens its own connection, and the two that read close the reader before
 * the connection.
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
    /// Link columns plus the discount type's code and name, which only the loader fills; a NULL
    /// column leaves the default 0 or null.
    /// </summary>
    public class UserDiscounts
    {
        public Int64 UserDiscountRel_ID { get; set; }
        public Int64 UserDiscountRel_User_Ref { get; set; }
        public Int64 UserDiscountRel_DiscountType_Ref { get; set; }
        public Int64 UserDiscountRel_Branch_Ref { get; set; }
        public string DiscountType_Code { get; set; }
        public string DiscountType_Name { get; set; }

        public bool isNew { get; set; }

        /// <summary>
        /// Only UserDiscountRel_ID is written back to the passed object, from the procedure's
        /// RETURN value.
        /// </summary>
        public static void InsertPub_UserDiscountRel(ref UserDiscounts userDiscount)
        {
            SqlConnection sqlCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCmd = new SqlCommand("InsertPub_UserDiscountRel", sqlCon);
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@UserDiscountRel_User_Ref", userDiscount.UserDiscountRel_User_Ref);
            sqlCmd.Parameters.AddWithValue("@UserDiscountRel_DiscountType_Ref", userDiscount.UserDiscountRel_DiscountType_Ref);
            sqlCmd.Parameters.AddWithValue("@UserDiscountRel_Branch_Ref", userDiscount.UserDiscountRel_Branch_Ref);
            // SQL Server return values are ints, and this BigInt parameter simply holds that int.
            // A procedure that ends without RETURN yields 0 as the ID.
            SqlParameter parameter = new SqlParameter();
            parameter.ParameterName = "@RETURN_VALUE";
            parameter.SqlDbType = SqlDbType.BigInt;
            parameter.Direction = ParameterDirection.ReturnValue;
            sqlCmd.Parameters.Add(parameter);
            sqlCon.Open();
            sqlCmd.ExecuteNonQuery();
            userDiscount.UserDiscountRel_ID = Convert.ToInt64(parameter.Value);
            sqlCon.Close();
        }

        /// <summary>
        /// UserDiscountRel_ID picks the row, and the user, discount type and branch references are
        /// sent exactly as the object holds them.
        /// </summary>
        public static void UpdatePub_UserDiscountRel(UserDiscounts userDiscount)
        {
            SqlConnection sqlCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCmd = new SqlCommand("UpdatePub_UserDiscountRel", sqlCon);
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@UserDiscountRel_ID", userDiscount.UserDiscountRel_ID);
            sqlCmd.Parameters.AddWithValue("@UserDiscountRel_User_Ref", userDiscount.UserDiscountRel_User_Ref);
            sqlCmd.Parameters.AddWithValue("@UserDiscountRel_DiscountType_Ref", userDiscount.UserDiscountRel_DiscountType_Ref);
            sqlCmd.Parameters.AddWithValue("@UserDiscountRel_Branch_Ref", userDiscount.UserDiscountRel_Branch_Ref);
            sqlCon.Open();
            sqlCmd.ExecuteNonQuery();
            sqlCon.Close();
        }

        /// <summary>
        /// Both filters are always sent. A user with no discount types in that branch gives an
        /// empty list.
        /// </summary>
        public static List<UserDiscounts> SelectAllUserDiscounts(Int64 UserDiscountRel_User_Ref, Int64 UserDiscountRel_Branch_Ref)
        {
            List<UserDiscounts> UserDiscountList = new List<UserDiscounts>();
            SqlConnection sqlCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCmd = new SqlCommand("SelectAllUserDiscounts", sqlCon);
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@UserDiscountRel_User_Ref", UserDiscountRel_User_Ref);
            sqlCmd.Parameters.AddWithValue("@UserDiscountRel_Branch_Ref", UserDiscountRel_Branch_Ref);
            sqlCon.Open();
            SqlDataReader dr = sqlCmd.ExecuteReader();
            while (dr.Read())
            {
                UserDiscounts userDiscount = new UserDiscounts();
                if (dr["UserDiscountRel_ID"] != DBNull.Value) { userDiscount.UserDiscountRel_ID = Convert.ToInt64(dr["UserDiscountRel_ID"]); };
                if (dr["UserDiscountRel_User_Ref"] != DBNull.Value) { userDiscount.UserDiscountRel_User_Ref = Convert.ToInt64(dr["UserDiscountRel_User_Ref"]); };
                if (dr["UserDiscountRel_DiscountType_Ref"] != DBNull.Value) { userDiscount.UserDiscountRel_DiscountType_Ref = Convert.ToInt64(dr["UserDiscountRel_DiscountType_Ref"]); };
                if (dr["UserDiscountRel_Branch_Ref"] != DBNull.Value) { userDiscount.UserDiscountRel_Branch_Ref = Convert.ToInt64(dr["UserDiscountRel_Branch_Ref"]); };
                // Code and name are copied as text, and a NULL leaves the property null rather
                // than an empty string.
                if (dr["DiscountType_Code"] != DBNull.Value) { userDiscount.DiscountType_Code = Convert.ToString(dr["DiscountType_Code"]); };
                if (dr["DiscountType_Name"] != DBNull.Value) { userDiscount.DiscountType_Name = Convert.ToString(dr["DiscountType_Name"]); };
                userDiscount.isNew = false;
                UserDiscountList.Add(userDiscount);
            }
            dr.Close();
            sqlCon.Close();
            return UserDiscountList;
        }

        /// <summary>
        /// Asks whether this exact user, discount type and branch triple is already stored.
        /// </summary>
        public static bool ExistsUserDiscount(Int64 UserDiscountRel_User_Ref, Int64 UserDiscountRel_DiscountType_Ref, Int64 UserDiscountRel_Branch_Ref)
        {
            bool result = false;
            SqlConnection sqlCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCmd = new SqlCommand("ExistsUserDiscount", sqlCon);
            sqlCmd.CommandType = CommandType.StoredProcedure;
            sqlCmd.Parameters.AddWithValue("@UserDiscountRel_User_Ref", UserDiscountRel_User_Ref);
            sqlCmd.Parameters.AddWithValue("@UserDiscountRel_DiscountType_Ref", UserDiscountRel_DiscountType_Ref);
            sqlCmd.Parameters.AddWithValue("@UserDiscountRel_Branch_Ref", UserDiscountRel_Branch_Ref);
            sqlCon.Open();
            SqlDataReader dr = sqlCmd.ExecuteReader();
            if (dr.Read())
            {
                // Only the first column of the first row counts: 1 gives true, 0 gives false and
                // no row leaves false. A NULL value makes Convert.ToBoolean throw
                // InvalidCastException.
                result = Convert.ToBoolean(dr[0]);
            }
            dr.Close();
            sqlCon.Close();
            return result;
        }
    }
}
