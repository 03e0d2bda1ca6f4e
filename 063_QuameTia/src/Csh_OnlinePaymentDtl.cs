/*
 * Records the line items of an online payment, each naming a table and an item ID within it plus
 * an OK flag. Rows are created with InsertCsh_OnlinePaymentDtl, which writes the returned key into
 * the object. Later their OK flag is switched by key with UpdateCsh_OnlinePaymentDtl, and all rows
 * of one payment are listed with SelectAllCsh_OnlinePaymentDtl. Each method runs its own stored
 * procedure on a fresh connection from the DefaultConnection string.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;

namespace QuameTia
{
    /// <summary>
    /// One detail row: OnlinePaymentDtl_OnlinePayment_Ref holds the OnlinePayment_ID of its
    /// Csh_OnlinePayment header, and the table name and item ID are stored and returned as given.
    /// </summary>
    public class Csh_OnlinePaymentDtl
    {
        public long OnlinePaymentDtl_ID { get; set; }
        public long OnlinePaymentDtl_OnlinePayment_Ref { get; set; }
        public string OnlinePaymentDtl_TableName { get; set; }
        public long OnlinePaymentDtl_ItemID { get; set; }
        public bool OnlinePaymentDtl_OK { get; set; }

        /// <summary>
        /// The caller's object gets OnlinePaymentDtl_ID from the procedure's RETURN value after
        /// execution; the header key must already exist, so this follows InsertCsh_OnlinePayment.
        /// </summary>
        public static void InsertCsh_OnlinePaymentDtl(ref Csh_OnlinePaymentDtl onlinePaymentDtl)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("InsertCsh_OnlinePaymentDtl", con);
            com.CommandType = CommandType.StoredProcedure;

            com.Parameters.AddWithValue("@OnlinePaymentDtl_OnlinePayment_Ref", onlinePaymentDtl.OnlinePaymentDtl_OnlinePayment_Ref);
            com.Parameters.AddWithValue("@OnlinePaymentDtl_TableName", onlinePaymentDtl.OnlinePaymentDtl_TableName);
            com.Parameters.AddWithValue("@OnlinePaymentDtl_ItemID", onlinePaymentDtl.OnlinePaymentDtl_ItemID);
            com.Parameters.AddWithValue("@OnlinePaymentDtl_OK", onlinePaymentDtl.OnlinePaymentDtl_OK);
            
            SqlParameter sqlParameter = new SqlParameter("@RETURN_VALUE", SqlDbType.BigInt);
            sqlParameter.Direction = ParameterDirection.ReturnValue;

            com.Parameters.Add(sqlParameter);

            con.Open();
            com.ExecuteNonQuery();
           

            onlinePaymentDtl.OnlinePaymentDtl_ID = Convert.ToInt64(sqlParameter.Value);

            con.Close();
        }

        /// <summary>
        /// Reports success as at least one affected row. For example, a matching ID usually yields
        /// 1 and true, and an unknown ID yields 0 and false. If the procedure disables row counts,
        /// ADO.NET returns -1, so this is false even when the row changed.
        /// </summary>
        public static bool UpdateCsh_OnlinePaymentDtl(long OnlinePaymentDtl_ID, bool ok)
        {
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("UpdateCsh_OnlinePaymentDtl", con);
            com.CommandType = CommandType.StoredProcedure;


            com.Parameters.AddWithValue("@OnlinePaymentDtl_ID", OnlinePaymentDtl_ID);
            com.Parameters.AddWithValue("@OnlinePaymentDtl_OK", ok);
            
            con.Open();
            bool ret = com.ExecuteNonQuery() > 0;

            con.Close();

            return ret;
        }

        /// <summary>
        /// Returns all detail rows of one payment header, or an empty list when it has none.
        /// </summary>
        public static List<Csh_OnlinePaymentDtl> SelectAllCsh_OnlinePaymentDtl(long OnlinePaymentDtl_OnlinePayment_Ref)
        {
            List<Csh_OnlinePaymentDtl> lst = new List<Csh_OnlinePaymentDtl>();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectAllCsh_OnlinePaymentDtl", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@OnlinePaymentDtl_OnlinePayment_Ref", OnlinePaymentDtl_OnlinePayment_Ref);

            con.Open();

            SqlDataReader dr = com.ExecuteReader();

            while (dr.Read())
            {
                Csh_OnlinePaymentDtl onlinePaymentDtl = new Csh_OnlinePaymentDtl();

                // Columns that come back NULL are skipped, leaving false, 0 or null on the new
                // object.
                if (dr["OnlinePaymentDtl_OK"] != DBNull.Value)
                    onlinePaymentDtl.OnlinePaymentDtl_OK = Convert.ToBoolean(dr["OnlinePaymentDtl_OK"]);

                if (dr["OnlinePaymentDtl_ID"] != DBNull.Value)
                    onlinePaymentDtl.OnlinePaymentDtl_ID = Convert.ToInt64(dr["OnlinePaymentDtl_ID"]);

                if (dr["OnlinePaymentDtl_OnlinePayment_Ref"] != DBNull.Value)
                    onlinePaymentDtl.OnlinePaymentDtl_OnlinePayment_Ref = Convert.ToInt64(dr["OnlinePaymentDtl_OnlinePayment_Ref"]);

                if (dr["OnlinePaymentDtl_ItemID"] != DBNull.Value)
                    onlinePaymentDtl.OnlinePaymentDtl_ItemID = Convert.ToInt64(dr["OnlinePaymentDtl_ItemID"]);

                if (dr["OnlinePaymentDtl_TableName"] != DBNull.Value)
                    onlinePaymentDtl.OnlinePaymentDtl_TableName = Convert.ToString(dr["OnlinePaymentDtl_TableName"]);


                lst.Add(onlinePaymentDtl);

            }

            dr.Close();
            con.Close();

            return lst;

        }


    }
}
