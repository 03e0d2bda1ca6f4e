/*
 * Fetches the money totals for one registration through the SelectRegistrationPrices stored
 * procedure. The result is either mapped into a single object or returned as a DataTable. Both
 * methods build the same one-parameter command on the DefaultConnection connection string and open
 * and close their own connection, so they share no state.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Configuration;
using System.Data;
namespace QuameTia
{
    /// <summary>
    /// Every amount is decimal and defaults to 0, so the object for a registration with no row
    /// looks like one whose amounts are all zero.
    /// </summary>
    public class RegistrationPrices
    {
        public long Registration_ID { get; set; }
        public decimal Registration_Salary { get; set; }
        public decimal Registration_FinalSalary { get; set; }
        public decimal Registration_Paid { get; set; }
        public decimal Registration_Return { get; set; }
        public decimal Registration_Remain { get; set; }
        public decimal ForceTax { get; set; }
        public decimal Tax { get; set; }
        public decimal Registration_Discount { get; set; }
        public decimal Registration_Stuff { get; set; }
        public decimal CancelWage { get; set; }
        /// <summary>
        /// Always returns an object, never null. When the procedure returns no row, every field,
        /// including Registration_ID, stays 0, which is how a caller can tell that case apart. Only
        /// the first row is read; any further rows are ignored.
        /// </summary>
        public static RegistrationPrices SelectRegistrationPrices(long Registration_ID)
        {
            RegistrationPrices RegistrationPricesSingle = new RegistrationPrices();
            SqlConnection DBConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand SelectCommand = new SqlCommand("SelectRegistrationPrices", DBConnection);
            SelectCommand.CommandType = CommandType.StoredProcedure;
            SelectCommand.Parameters.AddWithValue("@Registration_ID", Registration_ID);
            DBConnection.Open();
            SqlDataReader DataReader = SelectCommand.ExecuteReader();
            if (DataReader.Read())
            {
                // Registration_ID is copied from the argument rather than read from the result. It
                // is therefore set only when a row exists, and the result set needs no
                // Registration_ID column.
                RegistrationPricesSingle.Registration_ID = Registration_ID;
                // Each amount column is guarded against DBNull because Convert.ToDecimal throws on
                // it; a NULL amount leaves 0.
                if (DataReader["Registration_Salary"] != DBNull.Value)
                {
                    RegistrationPricesSingle.Registration_Salary = Convert.ToDecimal(DataReader["Registration_Salary"]);
                }
                if (DataReader["Registration_FinalSalary"] != DBNull.Value)
                {
                    RegistrationPricesSingle.Registration_FinalSalary = Convert.ToDecimal(DataReader["Registration_FinalSalary"]);
                }
                if (DataReader["Registration_Paid"] != DBNull.Value)
                {
                    RegistrationPricesSingle.Registration_Paid = Convert.ToDecimal(DataReader["Registration_Paid"]);
                }
                if (DataReader["Registration_Return"] != DBNull.Value)
                {
                    RegistrationPricesSingle.Registration_Return = Convert.ToDecimal(DataReader["Registration_Return"]);
                }
                if (DataReader["Registration_Remain"] != DBNull.Value)
                {
                    RegistrationPricesSingle.Registration_Remain = Convert.ToDecimal(DataReader["Registration_Remain"]);
                }
                if (DataReader["ForceTax"] != DBNull.Value)
                {
                    RegistrationPricesSingle.ForceTax = Convert.ToDecimal(DataReader["ForceTax"]);
                }
                if (DataReader["Tax"] != DBNull.Value)
                {
                    RegistrationPricesSingle.Tax = Convert.ToDecimal(DataReader["Tax"]);
                }
                if (DataReader["Registration_Discount"] != DBNull.Value)
                {
                    RegistrationPricesSingle.Registration_Discount = Convert.ToDecimal(DataReader["Registration_Discount"]);
                }
                if (DataReader["Registration_Stuff"] != DBNull.Value)
                {
                    RegistrationPricesSingle.Registration_Stuff = Convert.ToDecimal(DataReader["Registration_Stuff"]);
                }
                // CancelWage is read from a column named CancelWage, without the Registration_
                // prefix used by most other columns here.
                if (DataReader["CancelWage"] != DBNull.Value)
                {
                    RegistrationPricesSingle.CancelWage = Convert.ToDecimal(DataReader["CancelWage"]);
                }
            }
            DataReader.Close();
            DBConnection.Close();
            return RegistrationPricesSingle;
        }
        /// <summary>
        /// Makes the same procedure call but returns all rows and columns untyped in a DataTable
        /// named after the procedure, with NULLs kept as DBNull instead of turned into 0.
        /// </summary>
        public static DataTable SelectRegistrationPricesDT(long Registration_ID)
        {
            DataTable ResultDT = new DataTable("SelectRegistrationPrices");
            SqlConnection DBConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand SelectCommand = new SqlCommand("SelectRegistrationPrices", DBConnection);
            SelectCommand.CommandType = CommandType.StoredProcedure;
            SelectCommand.Parameters.AddWithValue("@Registration_ID", Registration_ID);
            SqlDataAdapter Adapter = new SqlDataAdapter(SelectCommand);
            DBConnection.Open();
            // Fill leaves the connection open because it was opened first, so the Close below is
            // what releases it.
            Adapter.Fill(ResultDT);
            DBConnection.Close();
            return ResultDT;
        }
    }
}
