/*
 * Fetches cash amounts through the "SelectCashPrice" stored procedure into one CashPrice object,
 * in the same way as BankPrice.SelectBankPrice. Filters become parameters only when they are set,
 * at most one row is read, and its four columns are copied onto the properties.
 */
using System;
using System.Web;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using System.Web.UI;

namespace QuameTia
{
    public class CashPrice
    {

        public decimal NPrice { get; set; }
        public decimal CheckPrice { get; set; }
        public decimal SumNPrice { get; set; }
        public decimal SumCheckPrice { get; set; }
        /// <summary>
        /// Uses the same filter rule as SelectBankPrice, with Cash_PaymentType_Ref in place of
        /// Account_Bank_Ref. A null argument leaves its parameter out of the call.
        /// </summary>
        public static CashPrice SelectCashPrice(long? Cash_Branch_Ref = null,
            long? Cash_Account_Ref = null,
            long? Cash_Department_Ref = null, long? Cash_Term_Ref = null,
            long? Cash_Customer_Ref = null, long? Cash_PaymentType_Ref = null)
        {
            CashPrice Ret = new CashPrice();

            SqlConnection scon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectCashPrice", scon);
            cmd.CommandType = CommandType.StoredProcedure;

            // These parameters are added in a different order from the signature. SqlClient binds
            // stored procedure parameters by name, so the order does not change the call.
            if (Cash_Branch_Ref.HasValue)
                cmd.Parameters.AddWithValue("@Cash_Branch_Ref", Cash_Branch_Ref);
            if (Cash_Department_Ref.HasValue)
                cmd.Parameters.AddWithValue("@Cash_Department_Ref", Cash_Department_Ref);
            if (Cash_Term_Ref.HasValue)
                cmd.Parameters.AddWithValue("@Cash_Term_Ref", Cash_Term_Ref);
            if (Cash_Account_Ref.HasValue)
                cmd.Parameters.AddWithValue("@Cash_Account_Ref", Cash_Account_Ref);
            if (Cash_Customer_Ref.HasValue)
                cmd.Parameters.AddWithValue("@Cash_Customer_Ref", Cash_Customer_Ref);
            if (Cash_PaymentType_Ref.HasValue)
                cmd.Parameters.AddWithValue("@Cash_PaymentType_Ref", Cash_PaymentType_Ref);
            scon.Open();

            SqlDataReader sdr = cmd.ExecuteReader();
            // If no row is returned, NPrice, CheckPrice, SumNPrice and SumCheckPrice all keep
            // their default of 0. A NULL column likewise leaves its property at 0.
            if (sdr.Read())
            {
                if (sdr["SumNPrice"] != DBNull.Value) Ret.SumNPrice = Convert.ToDecimal(sdr["SumNPrice"]);
                if (sdr["SumCheckPrice"] != DBNull.Value) Ret.SumCheckPrice = Convert.ToDecimal(sdr["SumCheckPrice"]);
                if (sdr["NPrice"] != DBNull.Value) Ret.NPrice = Convert.ToDecimal(sdr["NPrice"]);
                if (sdr["CheckPrice"] != DBNull.Value) Ret.CheckPrice = Convert.ToDecimal(sdr["CheckPrice"]);
            }
            sdr.Close();

            scon.Close();
            return Ret;
        }

    }
}
