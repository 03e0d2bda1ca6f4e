/*
 * Holds transfer records for a registration and wraps two stored procedures, one to insert a
 * transfer and one to list the transfers of a registration. Each method opens its own connection
 * from "DefaultConnection" inside try/finally, so the connection is closed even when the command
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    public class Edu_Transfer
    {
        #region Properties

        public long Transfer_ID { get; set; }

        public long Transfer_Registration_Ref { get; set; }

        public long Transfer_Class_Ref { get; set; }

        public long Transfer_User_Ref { get; set; }

        public DateTime Transfer_Date { get; set; }

        /// <summary>
        /// Filled only by SelectAllEdu_Transfer from its result set; the insert never sends it.
        /// </summary>
        public long Class_Term_Ref { get; set; }
        #endregion

        #region Methods

        /// <summary>
        /// Writes the procedure's RETURN value into transfer.Transfer_ID after execution; it is
        /// read inside the try block so it happens before the finally block closes the connection.
        /// </summary>
        public static void InsertEdu_Transfer(ref Edu_Transfer transfer)
        {

            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("InsertEdu_Transfer", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
           
            cmd.Parameters.AddWithValue("@Transfer_Registration_Ref", transfer.Transfer_Registration_Ref);
            cmd.Parameters.AddWithValue("@Transfer_Class_Ref", transfer.Transfer_Class_Ref);
            cmd.Parameters.AddWithValue("@Transfer_User_Ref", transfer.Transfer_User_Ref);
            cmd.Parameters.AddWithValue("@Transfer_Date", transfer.Transfer_Date);
            SqlParameter RetSp = new SqlParameter("@RETURN_VALUE", System.Data.SqlDbType.BigInt);
            RetSp.Direction = ParameterDirection.ReturnValue;
            cmd.Parameters.Add(RetSp);
            try
            {
                cnn.Open();
                cmd.ExecuteNonQuery();
                transfer.Transfer_ID = Convert.ToInt64(RetSp.Value);
            }
            finally
            {
                cnn.Close();
            }
            
        }

        public static List<Edu_Transfer> SelectAllEdu_Transfer(long Transfer_Registration_Ref)
        {
            List<Edu_Transfer> transfers = new List<Edu_Transfer>();
            SqlConnection cnn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllEdu_Transfer", cnn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Transfer_Registration_Ref", Transfer_Registration_Ref);
           
            // Starts as null so the finally block can tell whether ExecuteReader succeeded before
            // closing the reader.
            SqlDataReader odr = null;
            try
            {
                cnn.Open();
                odr = cmd.ExecuteReader();
                while (odr.Read())
                {
                    Edu_Transfer transfer = new Edu_Transfer();
                    // Transfer_Date is a non-nullable DateTime, so a DBNull date leaves it at
                    // DateTime.MinValue.
                    if (odr["Transfer_Date"] != DBNull.Value) transfer.Transfer_Date = Convert.ToDateTime(odr["Transfer_Date"]);
                    if (odr["Transfer_ID"] != DBNull.Value) transfer.Transfer_ID = Convert.ToInt64(odr["Transfer_ID"]);
                    if (odr["Transfer_Registration_Ref"] != DBNull.Value) transfer.Transfer_Registration_Ref = Convert.ToInt64(odr["Transfer_Registration_Ref"]);
                    if (odr["Transfer_Class_Ref"] != DBNull.Value) transfer.Transfer_Class_Ref = Convert.ToInt64(odr["Transfer_Class_Ref"]);
                    if (odr["Transfer_User_Ref"] != DBNull.Value) transfer.Transfer_User_Ref = Convert.ToInt64(odr["Transfer_User_Ref"]);
                    if (odr["Class_Term_Ref"] != DBNull.Value) transfer.Class_Term_Ref = Convert.ToInt64(odr["Class_Term_Ref"]);
                    transfers.Add(transfer);
                }
            }
            finally
            {
                if (odr != null) odr.Close();
                cnn.Close();
            }
            return transfers;
        }
        #endregion
    }
}
