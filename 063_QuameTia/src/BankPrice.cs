/*
 * Fetches bank amounts through the "SelectBankPrice" stored procedure and returns them as one
 * BankPrice object. SelectBankPrice builds the command, adds only the filters the caller supplied,
 * opens the connection, reads at most one row and copies its six columns onto the properties. Each
 * call opens and closes its own connection, so calls share no state.
 */
using System;
using System.Web;
using System.Data;
using System.Configuration;
using System.Data.SqlClient;
using System.Web.UI;

namespace QuameTia
{
    public class BankPrice
    {

        /// <summary>
        /// Copied from the RealPrice column; it stays 0 when that column is NULL or no row comes
        /// back, and the other five properties behave the same way.
        /// </summary>
        public decimal RealPrice { get; set; }
        public decimal LogicalPrice { get; set; }
        public decimal DuringPrice { get; set; }
        public decimal SumRealPrice { get; set; }
        public decimal SumLogicalPrice { get; set; }
        public decimal SumDuringPrice { get; set; }

        /// <summary>
        /// Each argument is an optional filter. A null argument leaves its parameter out of the
        /// call entirely rather than sending a database NULL, so a call with no arguments sends no
        /// parameters.
        /// </summary>
        public static BankPrice SelectBankPrice(long? Cash_Branch_Ref = null,
            long? Cash_Account_Ref = null, long? Account_Bank_Ref = null,
            long? Cash_Department_Ref = null, long? Cash_Term_Ref = null,
            long? Cash_Customer_Ref = null)
        {
            BankPrice Ret = new BankPrice();

            SqlConnection scon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectBankPrice", scon);
            cmd.CommandType = CommandType.StoredProcedure;

            // For example, SelectBankPrice(Cash_Branch_Ref: 5) adds only @Cash_Branch_Ref = 5, and
            // the other five checks add nothing.
            if (Cash_Branch_Ref.HasValue)
                cmd.Parameters.AddWithValue("@Cash_Branch_Ref", Cash_Branch_Ref);
            if (Cash_Account_Ref.HasValue)
                cmd.Parameters.AddWithValue("@Cash_Account_Ref", Cash_Account_Ref);
            if (Account_Bank_Ref.HasValue)
                cmd.Parameters.AddWithValue("@Account_Bank_Ref", Account_Bank_Ref);
            if (Cash_Department_Ref.HasValue)
                cmd.Parameters.AddWithValue("@Cash_Department_Ref", Cash_Department_Ref);
            if (Cash_Term_Ref.HasValue)
                cmd.Parameters.AddWithValue("@Cash_Term_Ref", Cash_Term_Ref);
            if (Cash_Customer_Ref.HasValue)
                cmd.Parameters.AddWithValue("@Cash_Customer_Ref", Cash_Customer_Ref);
            
            scon.Open();

            SqlDataReader sdr = cmd.ExecuteReader();
            // Only the first row is read and any later rows are ignored. An empty result returns
            // an object whose six properties are all 0.
            if (sdr.Read())
            {
                if (sdr["SumRealPrice"] != DBNull.Value) Ret.SumRealPrice = Convert.ToDecimal(sdr["SumRealPrice"]);
                if (sdr["SumLogicalPrice"] != DBNull.Value) Ret.SumLogicalPrice = Convert.ToDecimal(sdr["SumLogicalPrice"]);
                if (sdr["SumDuringPrice"] != DBNull.Value) Ret.SumDuringPrice = Convert.ToDecimal(sdr["SumDuringPrice"]);
                if (sdr["RealPrice"] != DBNull.Value) Ret.RealPrice = Convert.ToDecimal(sdr["RealPrice"]);
                if (sdr["LogicalPrice"] != DBNull.Value) Ret.LogicalPrice = Convert.ToDecimal(sdr["LogicalPrice"]);
                if (sdr["DuringPrice"] != DBNull.Value) Ret.DuringPrice = Convert.ToDecimal(sdr["DuringPrice"]);
            }
            sdr.Close();

            scon.Close();
            return Ret;
        }

    }
}
