/*
 * Fetches one customer's money totals for one branch by running the SelectCustomerDebtDemand
 * stored procedure and copying the first returned row into a CustomerDebtDemand object. Each
 * column goes into the decimal property of the same name. Every figure, Result included, is taken
 * as the procedure returns it, and nothing is summed or derived here. Each call opens and closes
 * its own connection.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Configuration;


namespace QuameTia
{
    public class CustomerDebtDemand
    {       
        public decimal Registration { get; set; }      
        public decimal CancelRegistration { get; set; }       
        public decimal CancelWage { get; set; }      
        public decimal FreeExam { get; set; }     
        public decimal Sale { get; set; }       
        public decimal Purchase { get; set; }       
        public decimal Paid { get; set; }      
        public decimal Return { get; set; }      
        public decimal Credit { get; set; }       
        public decimal CreditTransfer { get; set; }      
        /// <summary>
        /// Result is read straight from the procedure's Result column and is not computed from the
        /// other properties.
        /// </summary>
        public decimal Result { get; set; }

        /// <summary>
        /// Both IDs are sent as parameters, so the totals belong to one customer within one branch.
        /// </summary>
        public static CustomerDebtDemand SelectCustomerDebtDemand(long Customer_ID, long Branch_ID)
        {
            CustomerDebtDemand customer = new CustomerDebtDemand();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);

            SqlCommand cmd = new SqlCommand("SelectCustomerDebtDemand", conn);

            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Customer_ID", Customer_ID);
            cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);

            conn.Open();

            SqlDataReader dr = cmd.ExecuteReader();

            // Only the first row is read. If the procedure returns no row, every property keeps
            // its default of 0, so a customer with no records looks the same as one whose totals
            // are all zero.
            if (dr.Read())
            {
                // A NULL column leaves its property at 0. For example, a row with Sale 500 and
                // Paid NULL yields Sale = 500 and Paid = 0.
                if (dr["Registration"] != DBNull.Value)
                {
                    customer.Registration = Convert.ToDecimal(dr["Registration"]);
                }
                if (dr["CancelRegistration"] != DBNull.Value)
                {
                    customer.CancelRegistration = Convert.ToDecimal(dr["CancelRegistration"]);
                }
                if (dr["CancelWage"] != DBNull.Value)
                {
                    customer.CancelWage = Convert.ToDecimal(dr["CancelWage"]);
                }
                if (dr["FreeExam"] != DBNull.Value)
                {
                    customer.FreeExam = Convert.ToDecimal(dr["FreeExam"]);
                }
                if (dr["Sale"] != DBNull.Value)
                {
                    customer.Sale = Convert.ToDecimal(dr["Sale"]);
                }
                if (dr["Purchase"] != DBNull.Value)
                {
                    customer.Purchase = Convert.ToDecimal(dr["Purchase"]);
                }
                if (dr["Paid"] != DBNull.Value)
                {
                    customer.Paid = Convert.ToDecimal(dr["Paid"]);
                }
                if (dr["Return"] != DBNull.Value)
                {
                    customer.Return = Convert.ToDecimal(dr["Return"]);
                }
                if (dr["Credit"] != DBNull.Value)
                {
                    customer.Credit = Convert.ToDecimal(dr["Credit"]);
                }
                if (dr["CreditTransfer"] != DBNull.Value)
                {
                    customer.CreditTransfer = Convert.ToDecimal(dr["CreditTransfer"]);
                }
                if (dr["Result"] != DBNull.Value)
                {
                    customer.Result = Convert.ToDecimal(dr["Result"]);
                }
            }
            dr.Close();
            conn.Close();

            return customer;
        }
    }
}
