/*
 * Reads a filtered, paged report of cash entries from SQL Server through stored procedures.
 * SelectAllAccountReportCount and the two page readers take the same company id and the same
 * optional filters. One call can give the total number of matching rows, and the other returns one
 * page of them, either as AccountReport objects or as a DataTable. Each method opens its own
 * connection from the DefaultConnection string, runs one procedure and closes the connection
 * before returning, so no state is shared between calls. AccountReport is a flat row holder whose
 * property names match the result columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace QuameTia
{
    /// <summary>
    /// One report row. Every property is filled by SelectAllAccountReport from the result column of
    /// the same name. A column that comes back NULL leaves its property at the default: 0, null or
    /// DateTime.MinValue.
    /// </summary>
    public class AccountReport
    {
        /// <summary>
        /// Position of the row as numbered by the procedure. It is read from the RowNumber column,
        /// not counted in the loop.
        /// </summary>
        public int RowNumber { get; set; }

        public long Cash_ID { get; set; }
        public long Cash_Number { get; set; }
        public string Cash_Description { get; set; }
        public decimal Cash_Debt { get; set; }
        public decimal Cash_Demand { get; set; }
        public decimal Cash_Remain { get; set; }

        public DateTime CashDtl_Date { get; set; }


        public string PaymentType_Name { get; set; }
        public string Customer_Name { get; set; }
        public string Account_Name { get; set; }
        public string Department_Name { get; set; }
        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
        public string Branch_Name { get; set; }
        public string Branch_LName { get; set; }


        /// <summary>
        /// Returns the total number of rows the filters match, taken from the first column of the
        /// first row the procedure yields; an empty result gives 0. The filter list is the same as
        /// SelectAllAccountReport without PageNo and RowCount, so passing the same arguments to
        /// both keeps the count in line with the pages.
        /// </summary>
        public static int SelectAllAccountReportCount(long Branch_Company_Ref, long? Cash_Branch_Ref = null, long? Cash_Department_Ref = null, long? Cash_Term_Ref = null, long? Cash_Account_Ref = null, long? Cash_Customer_Ref = null, string Cash_PaymentType_Ref = null, DateTime? CashDtl_DateFrom = null, DateTime? CashDtl_DateTo = null, long? Cash_NumberFrom = null, long? Cash_NumberTo = null)
        {
            int count = 0;

            SqlConnection Conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("SelectAllAccountReportCount", Conn);
            Cmd.CommandType = System.Data.CommandType.StoredProcedure;
            // The company is the only required filter.
            Cmd.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);

            // A null filter is left off the command entirely, not sent as DBNull, so the procedure
            // receives only the filters the caller set. For example, passing only
            // Cash_Customer_Ref gives a command with two parameters: the company and the customer.
            if (Cash_Branch_Ref != null) Cmd.Parameters.AddWithValue("@Cash_Branch_Ref", Cash_Branch_Ref);
            if (Cash_Department_Ref != null) Cmd.Parameters.AddWithValue("@Cash_Department_Ref", Cash_Department_Ref);
            if (Cash_Term_Ref != null) Cmd.Parameters.AddWithValue("@Cash_Term_Ref", Cash_Term_Ref);
            if (Cash_Account_Ref != null) Cmd.Parameters.AddWithValue("@Cash_Account_Ref", Cash_Account_Ref);
            if (Cash_Customer_Ref != null) Cmd.Parameters.AddWithValue("@Cash_Customer_Ref", Cash_Customer_Ref);
            if (Cash_PaymentType_Ref != null) Cmd.Parameters.AddWithValue("@Cash_PaymentType_Ref", Cash_PaymentType_Ref);

            // The date bounds and number bounds are each added on their own, so either end of a
            // range can be given alone.
            if (CashDtl_DateFrom != null) Cmd.Parameters.AddWithValue("@CashDtl_DateFrom", CashDtl_DateFrom);
            if (CashDtl_DateTo != null) Cmd.Parameters.AddWithValue("@CashDtl_DateTo", CashDtl_DateTo);
            if (Cash_NumberFrom != null) Cmd.Parameters.AddWithValue("@Cash_NumberFrom", Cash_NumberFrom);
            if (Cash_NumberTo != null) Cmd.Parameters.AddWithValue("@Cash_NumberTo", Cash_NumberTo);


            Conn.Open();
            SqlDataReader dr = Cmd.ExecuteReader();

            // Only the first row is read. A NULL in that cell would make Convert.ToInt32 throw
            // InvalidCastException instead of returning 0.
            if (dr.Read())
                count = Convert.ToInt32(dr[0]);

            dr.Close();
            Conn.Close();

            return count;
        }
        /// <summary>
        /// Fetches one page of matching rows and maps each one to an AccountReport, in the order
        /// the reader yields them. PageNo and RowCount are passed through unchanged, so the
        /// procedure decides how they select the page.
        /// </summary>
        public static List<AccountReport> SelectAllAccountReport(int PageNo, int RowCount, long Branch_Company_Ref, long? Cash_Branch_Ref = null, long? Cash_Department_Ref = null, long? Cash_Term_Ref = null, long? Cash_Account_Ref = null, long? Cash_Customer_Ref = null, string Cash_PaymentType_Ref = null, DateTime? CashDtl_DateFrom = null, DateTime? CashDtl_DateTo = null, long? Cash_NumberFrom = null, long? Cash_NumberTo = null)
        {
            List<AccountReport> accounts = new List<AccountReport>();

            SqlConnection Conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("SelectAllAccountReport", Conn);
            Cmd.CommandType = System.Data.CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);

            if (Cash_Branch_Ref != null) Cmd.Parameters.AddWithValue("@Cash_Branch_Ref", Cash_Branch_Ref);
            if (Cash_Department_Ref != null) Cmd.Parameters.AddWithValue("@Cash_Department_Ref", Cash_Department_Ref);
            if (Cash_Term_Ref != null) Cmd.Parameters.AddWithValue("@Cash_Term_Ref", Cash_Term_Ref);
            if (Cash_Account_Ref != null) Cmd.Parameters.AddWithValue("@Cash_Account_Ref", Cash_Account_Ref);
            if (Cash_Customer_Ref != null) Cmd.Parameters.AddWithValue("@Cash_Customer_Ref", Cash_Customer_Ref);
            if (Cash_PaymentType_Ref != null) Cmd.Parameters.AddWithValue("@Cash_PaymentType_Ref", Cash_PaymentType_Ref);

            if (CashDtl_DateFrom != null) Cmd.Parameters.AddWithValue("@CashDtl_DateFrom", CashDtl_DateFrom);
            if (CashDtl_DateTo != null) Cmd.Parameters.AddWithValue("@CashDtl_DateTo", CashDtl_DateTo);
            if (Cash_NumberFrom != null) Cmd.Parameters.AddWithValue("@Cash_NumberFrom", Cash_NumberFrom);
            if (Cash_NumberTo != null) Cmd.Parameters.AddWithValue("@Cash_NumberTo", Cash_NumberTo);


            // Unlike the filters, the paging parameters are always sent.
            Cmd.Parameters.AddWithValue("@PageNo", PageNo);
            Cmd.Parameters.AddWithValue("@RowCount", RowCount);


            Conn.Open();
            SqlDataReader dr = Cmd.ExecuteReader();

            while (dr.Read())
            {
                AccountReport account = new AccountReport();

                // Each column is looked up by name, and each one twice: once for the NULL check
                // and once to convert it. The result must therefore contain all sixteen columns
                // read here, because a missing one makes the reader's indexer throw
                // IndexOutOfRangeException.
                if (dr["RowNumber"] != DBNull.Value) account.RowNumber = Convert.ToInt32(dr["RowNumber"]);
                if (dr["CashDtl_Date"] != DBNull.Value) account.CashDtl_Date = Convert.ToDateTime(dr["CashDtl_Date"]);
                if (dr["Cash_Debt"] != DBNull.Value) account.Cash_Debt = Convert.ToDecimal(dr["Cash_Debt"]);
                if (dr["Cash_Demand"] != DBNull.Value) account.Cash_Demand = Convert.ToDecimal(dr["Cash_Demand"]);
                if (dr["Cash_Remain"] != DBNull.Value) account.Cash_Remain = Convert.ToDecimal(dr["Cash_Remain"]);


                if (dr["Cash_ID"] != DBNull.Value) account.Cash_ID = Convert.ToInt64(dr["Cash_ID"]);
                if (dr["Cash_Number"] != DBNull.Value) account.Cash_Number = Convert.ToInt64(dr["Cash_Number"]);
                if (dr["Cash_Description"] != DBNull.Value) account.Cash_Description = Convert.ToString(dr["Cash_Description"]);
           
                if (dr["PaymentType_Name"] != DBNull.Value) account.PaymentType_Name = Convert.ToString(dr["PaymentType_Name"]);
                if (dr["Customer_Name"] != DBNull.Value) account.Customer_Name = Convert.ToString(dr["Customer_Name"]);
                if (dr["Account_Name"] != DBNull.Value) account.Account_Name = Convert.ToString(dr["Account_Name"]);
                if (dr["Department_Name"] != DBNull.Value) account.Department_Name = Convert.ToString(dr["Department_Name"]);
                if (dr["Term_Name"] != DBNull.Value) account.Term_Name = Convert.ToString(dr["Term_Name"]);
                if (dr["Term_LName"] != DBNull.Value) account.Term_LName = Convert.ToString(dr["Term_LName"]);
                if (dr["Branch_Name"] != DBNull.Value) account.Branch_Name = Convert.ToString(dr["Branch_Name"]);
                if (dr["Branch_LName"] != DBNull.Value) account.Branch_LName = Convert.ToString(dr["Branch_LName"]);

                accounts.Add(account);
            }
            dr.Close();
            Conn.Close();

            return accounts;
        }
        /// <summary>
        /// Runs the same procedure with the same parameters as SelectAllAccountReport, but returns
        /// the raw result as a DataTable named after the procedure. The table keeps every column
        /// the procedure returns, including any that AccountReport has no property for.
        /// </summary>
        public static DataTable SelectAllAccountReportDT(int PageNo, int RowCount, long Branch_Company_Ref, long? Cash_Branch_Ref = null, long? Cash_Department_Ref = null, long? Cash_Term_Ref = null, long? Cash_Account_Ref = null, long? Cash_Customer_Ref = null, string Cash_PaymentType_Ref = null, DateTime? CashDtl_DateFrom = null, DateTime? CashDtl_DateTo = null, long? Cash_NumberFrom = null, long? Cash_NumberTo = null)
        {
            DataTable dt = new DataTable("SelectAllAccountReport");

            SqlConnection Conn = new SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("SelectAllAccountReport", Conn);
            Cmd.CommandType = System.Data.CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);

            if (Cash_Branch_Ref != null) Cmd.Parameters.AddWithValue("@Cash_Branch_Ref", Cash_Branch_Ref);
            if (Cash_Department_Ref != null) Cmd.Parameters.AddWithValue("@Cash_Department_Ref", Cash_Department_Ref);
            if (Cash_Term_Ref != null) Cmd.Parameters.AddWithValue("@Cash_Term_Ref", Cash_Term_Ref);
            if (Cash_Account_Ref != null) Cmd.Parameters.AddWithValue("@Cash_Account_Ref", Cash_Account_Ref);
            if (Cash_Customer_Ref != null) Cmd.Parameters.AddWithValue("@Cash_Customer_Ref", Cash_Customer_Ref);
            if (Cash_PaymentType_Ref != null) Cmd.Parameters.AddWithValue("@Cash_PaymentType_Ref", Cash_PaymentType_Ref);

            if (CashDtl_DateFrom != null) Cmd.Parameters.AddWithValue("@CashDtl_DateFrom", CashDtl_DateFrom);
            if (CashDtl_DateTo != null) Cmd.Parameters.AddWithValue("@CashDtl_DateTo", CashDtl_DateTo);
            if (Cash_NumberFrom != null) Cmd.Parameters.AddWithValue("@Cash_NumberFrom", Cash_NumberFrom);
            if (Cash_NumberTo != null) Cmd.Parameters.AddWithValue("@Cash_NumberTo", Cash_NumberTo);


            Cmd.Parameters.AddWithValue("@PageNo", PageNo);
            Cmd.Parameters.AddWithValue("@RowCount", RowCount);


            SqlDataAdapter Adpt = new SqlDataAdapter(Cmd);
            Conn.Open();
            // The connection is opened before Fill, so Fill leaves it open afterward, and the
            // explicit Close is what releases it.
            Adpt.Fill(dt);
            Conn.Close();

            return dt;
        }
    }
}
