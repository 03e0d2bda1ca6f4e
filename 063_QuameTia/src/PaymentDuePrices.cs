/*
 * Fetches the payment totals for one registration through the SelectPaymentDuePrices stored
 * procedure, either as a typed object or as a raw DataTable. Both methods build their own
 * connection from the DefaultConnection connection string and pass the registration ID as the only
 * parameter. Each closes the connection before returning, so no state is shared between calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;

namespace QuameTia
{
    public class PaymentDuePrices
    {
        #region Properties
        public long Registration_ID { get; set; }
        public decimal Paid { get; set; }
        public decimal Remain { get; set; }
        public decimal Penalty { get; set; }
        public DateTime NextDueDate { get; set; }

        #endregion

        #region Constructor

        #endregion

        #region Methods

        #region SelectPaymentDuePrices

        /// <summary>
        /// Maps only the first row the procedure returns, and any further rows are ignored. Each
        /// column is read by name, so the result set must contain all five columns or the indexer
        /// throws IndexOutOfRangeException.
        /// </summary>
        public static PaymentDuePrices SelectPaymentDuePrices(long Registration_ID)
        {
            PaymentDuePrices ci = new PaymentDuePrices();
            SqlConnection con=new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("SelectPaymentDuePrices", con);
            command.CommandType = CommandType.StoredProcedure;

            command.Parameters.AddWithValue("@Registration_ID", Registration_ID);
            con.Open();

            SqlDataReader dataReader = command.ExecuteReader();

            // When no row comes back, the new object is returned unchanged: the amounts are 0 and
            // NextDueDate is DateTime.MinValue, not null.
            if (dataReader.Read())
            {
                if (dataReader["Registration_ID"] != DBNull.Value)
                    ci.Registration_ID = Convert.ToInt64(dataReader["Registration_ID"]);

                if (dataReader["NextDueDate"] != DBNull.Value)
                    ci.NextDueDate = Convert.ToDateTime(dataReader["NextDueDate"]);

                if (dataReader["Paid"] != DBNull.Value)
                    ci.Paid = Convert.ToDecimal(dataReader["Paid"]);

                if (dataReader["Remain"] != DBNull.Value)
                    ci.Remain = Convert.ToDecimal(dataReader["Remain"]);

                if (dataReader["Penalty"] != DBNull.Value)
                    ci.Penalty = Convert.ToDecimal(dataReader["Penalty"]);

            }
            dataReader.Close();

            con.Close();

            return ci;

        }

        #endregion
        
        #region SelectPaymentDuePricesDT

        public static DataTable SelectPaymentDuePricesDT(long Registration_ID)
        {
            DataTable dt = new DataTable("SelectPaymentDuePrices");

            SqlConnection con=new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand command = new SqlCommand("SelectPaymentDuePrices", con);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@Registration_ID", Registration_ID);

            SqlDataAdapter adp = new SqlDataAdapter(command);

            con.Open();
            // Fill leaves an already-open connection open, which is why the connection is closed
            // explicitly after it. Every row the procedure returns is kept.
            adp.Fill(dt);
            con.Close();

            return dt;
        }

        #endregion
        

        #endregion

    }

}
