/*
 * Reads customer financial-status rows through two stored procedures and returns them as lists of
 * FinancialStatus objects or as DataTables. SelectAllFinancialStatus and its DT twin send the same
 * parameters to the per-customer procedure. SelectAllFinancialStatusSummary and its DT twin call
 * the summary procedure. The list version asks for one page and reports the full row count through
 * a ref argument, while the DataTable version asks for a single page as large as an int allows.
 * Every method builds, opens and closes its own connection, so the methods share no state and can
 * be called in any order.
 */
using System;
using System.Collections.Generic;

namespace QuameTia
{
    /// <summary>
    /// A single class carries the columns of both procedures. Detail rows fill RowNumber and the
    /// Status_* values, while summary rows fill the debt totals and the Customer_* values. Whatever
    /// a query does not read stays at its default.
    /// </summary>
    public class FinancialStatus
    {
        #region Properties

        /// <summary>
        /// Only SelectAllFinancialStatus sets RowNumber. The summary list leaves it at 0.
        /// </summary>
        public long RowNumber { get; set; }
        public decimal Status_Debt { get; set; }
        public decimal Status_Demand { get; set; }
        public decimal Status_Remain { get; set; }
        /// <summary>
        /// A null Status_Date leaves DateTime.MinValue, not a null, because the property is not
        /// nullable.
        /// </summary>
        public DateTime Status_Date { get; set; }
        public long Status_Number { get; set; }
        public long Status_Customer_Ref { get; set; }
        public string Status_Title { get; set; }
        public string Status_Description { get; set; }
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Customer_NCode { get; set; }
        public string Customer_Phone { get; set; }
        public string Customer_Mobile { get; set; }
        /// <summary>
        /// A null or unread Customer_UserID stays Guid.Empty.
        /// </summary>
        public Guid Customer_UserID { get; set; }
        public decimal Status_Fee { get; set; }
        public int Status_Count { get; set; }

        #endregion

        #region FinancialStatus


        /// <summary>
        /// Branch_ID and Customer_ID are sent on every call. Department, term and the two dates are
        /// added only when given, so the procedure uses its own defaults for any that are missing.
        /// Each result row becomes one object, in the order the procedure returns the rows.
        /// </summary>
        public static List<FinancialStatus> SelectAllFinancialStatus(long Branch_ID,
                                                                      long Customer_ID,
                                                                      long? Department_ID = null,
                                                                      long? Term_ID = null,
                                                                    DateTime? BeginDate = null,
                                                                    DateTime? EndDate = null)
        {
            List<FinancialStatus> FinancialStatusList = new List<FinancialStatus>();

            // The connection string comes from the "DefaultConnection" entry. A missing entry
            // throws before the command is built.
            System.Data.SqlClient.SqlConnection Con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand Cmd = new System.Data.SqlClient.SqlCommand("SelectAllFinancialStatus", Con);
            Cmd.CommandType = System.Data.CommandType.StoredProcedure;

            Cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            Cmd.Parameters.AddWithValue("@Customer_ID", Customer_ID);

            if (Department_ID != null)
                Cmd.Parameters.AddWithValue("@Department_ID", Department_ID);

            if (Term_ID != null)
                Cmd.Parameters.AddWithValue("@Term_ID", Term_ID);

            // Each date bound is sent only when set, so a call with just EndDate leaves the start
            // of the range to the procedure's default.
            if (BeginDate != null)
                Cmd.Parameters.AddWithValue("@BeginDate", BeginDate);

            if (EndDate != null)
                Cmd.Parameters.AddWithValue("@EndDate", EndDate);


            System.Data.SqlClient.SqlDataReader reader;
            Con.Open();
            reader = Cmd.ExecuteReader();
            // An empty result yields an empty list.
            while (reader.Read())
            {
                FinancialStatus FinancialStatus = new FinancialStatus();

                // Each column is read by name, so the procedure must return every column read
                // below. The Customer_* columns are not read here, so those properties stay null.
                if (reader["RowNumber"] != DBNull.Value)
                    FinancialStatus.RowNumber = Convert.ToInt64(reader["RowNumber"]);

                // Convert.ToDecimal keeps money values exact, without the rounding a double would
                // bring.
                if (reader["Status_Debt"] != DBNull.Value)
                    FinancialStatus.Status_Debt = Convert.ToDecimal(reader["Status_Debt"]);

                if (reader["Status_Demand"] != DBNull.Value)
                    FinancialStatus.Status_Demand = Convert.ToDecimal(reader["Status_Demand"]);

                if (reader["Status_Remain"] != DBNull.Value)
                    FinancialStatus.Status_Remain = Convert.ToDecimal(reader["Status_Remain"]);

                if (reader["Status_Date"] != DBNull.Value)
                    FinancialStatus.Status_Date = Convert.ToDateTime(reader["Status_Date"]);

                if (reader["Status_Number"] != DBNull.Value)
                    FinancialStatus.Status_Number = Convert.ToInt64(reader["Status_Number"]);

                if (reader["Status_Customer_Ref"] != DBNull.Value)
                    FinancialStatus.Status_Customer_Ref = Convert.ToInt64(reader["Status_Customer_Ref"]);

                if (reader["Status_Title"] != DBNull.Value)
                    FinancialStatus.Status_Title = Convert.ToString(reader["Status_Title"]);

                if (reader["Status_Description"] != DBNull.Value)
                    FinancialStatus.Status_Description = Convert.ToString(reader["Status_Description"]);

                if (reader["Status_Fee"] != DBNull.Value)
                    FinancialStatus.Status_Fee = Convert.ToDecimal(reader["Status_Fee"]);

                // Convert.ToInt32 throws OverflowException if Status_Count is outside the int
                // range.
                if (reader["Status_Count"] != DBNull.Value)
                    FinancialStatus.Status_Count = Convert.ToInt32(reader["Status_Count"]);
                
                FinancialStatusList.Add(FinancialStatus);
            }
            // The reader is closed before the connection because it holds the connection while it
            // is open.
            reader.Close();
            Con.Close();

            return FinancialStatusList;
        }

        #endregion SelectAllFinancialStatus

        #region SelectAllFinancialStatusDT

        /// <summary>
        /// Runs the same procedure with the same parameter rules as SelectAllFinancialStatus. It
        /// returns the raw result as a DataTable whose columns are named and typed by the result
        /// set. Nothing is skipped or defaulted, so null values stay DBNull in the cells.
        /// </summary>
        public static System.Data.DataTable SelectAllFinancialStatusDT(long Branch_ID,
                                                                      long Customer_ID,
                                                                      long? Department_ID = null,
                                                                      long? Term_ID = null,
                                                                    DateTime? BeginDate = null,
                                                                    DateTime? EndDate = null)
        {
            // The table name only labels the DataTable and has no effect on the query.
            System.Data.DataTable DT = new System.Data.DataTable("SelectAllFinancialStatus");

            System.Data.SqlClient.SqlConnection Con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand Cmd = new System.Data.SqlClient.SqlCommand("SelectAllFinancialStatus", Con);
            Cmd.CommandType = System.Data.CommandType.StoredProcedure;

            Cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            Cmd.Parameters.AddWithValue("@Customer_ID", Customer_ID);

            if (Department_ID != null)
                Cmd.Parameters.AddWithValue("@Department_ID", Department_ID);

            if (Term_ID != null)
                Cmd.Parameters.AddWithValue("@Term_ID", Term_ID);

            if (BeginDate != null)
                Cmd.Parameters.AddWithValue("@BeginDate", BeginDate);

            if (EndDate != null)
                Cmd.Parameters.AddWithValue("@EndDate", EndDate);

            System.Data.SqlClient.SqlDataAdapter DA = new System.Data.SqlClient.SqlDataAdapter(Cmd);
            // The connection is opened before Fill, so Fill leaves it open, and Close below is
            // what ends it. If it were still closed, Fill would open and close it by itself.
            Con.Open();
            // DT starts with no columns, so Fill builds them from the result schema and then adds
            // one DataRow per result row.
            DA.Fill(DT);
            Con.Close();

            return DT;
        }

        #endregion SelectAllFinancialStatus
               

        #region SelectAllFinancialStatusSummary

        /// <summary>
        /// Asks the summary procedure for one page of rows. PageNo and RowCount are passed through
        /// unchanged, so the way pages are counted is set by the procedure. TotalCount is
        /// overwritten from the TotalCount column of every row, so the value in the last row is
        /// kept. If no rows come back, the caller's value stays as it was.
        /// </summary>
        public static List<FinancialStatus> SelectAllFinancialStatusSummary(int PageNo,
                                                                            int RowCount,
                                                                            ref int TotalCount,
                                                                            long Branch_ID,
                                                                            long? Department_ID = null,
                                                                            long? Term_ID = null,
                                                                            long? CustomerGroup_ID = null,
                                                                            DateTime? BeginDate = null,
                                                                            DateTime? EndDate = null, 
                                                                            byte Status =0)
        {
            List<FinancialStatus> FinancialStatusList = new List<FinancialStatus>();

            System.Data.SqlClient.SqlConnection Con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand Cmd = new System.Data.SqlClient.SqlCommand("SelectAllFinancialStatusSummary", Con);
            Cmd.CommandType = System.Data.CommandType.StoredProcedure;
            // Status is sent on every call, and 0 is used when the caller does not set it.
            // Branch_ID is also required, while the other filters are optional.
            Cmd.Parameters.AddWithValue("@Status", Status);
            Cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);

            if (Department_ID != null)
                Cmd.Parameters.AddWithValue("@Department_ID", Department_ID);

            if (Term_ID != null)
                Cmd.Parameters.AddWithValue("@Term_ID", Term_ID);

            if (CustomerGroup_ID != null)
                Cmd.Parameters.AddWithValue("@CustomerGroup_ID", CustomerGroup_ID);

            if (BeginDate != null)
                Cmd.Parameters.AddWithValue("@BeginDate", BeginDate);

            if (EndDate != null)
                Cmd.Parameters.AddWithValue("@EndDate", EndDate);
            
            // The paging parameters are added after the filters. Stored-procedure parameters are
            // matched by name, so this order does not matter.
            Cmd.Parameters.AddWithValue("@PageNo", PageNo);
            Cmd.Parameters.AddWithValue("@RowCount", RowCount);
            System.Data.SqlClient.SqlDataReader reader;
            Con.Open();
            reader = Cmd.ExecuteReader();
            while (reader.Read())
            {
                FinancialStatus FinancialStatus = new FinancialStatus();

                if (reader["Status_Debt"] != DBNull.Value)
                    FinancialStatus.Status_Debt = Convert.ToDecimal(reader["Status_Debt"]);

                if (reader["Status_Demand"] != DBNull.Value)
                    FinancialStatus.Status_Demand = Convert.ToDecimal(reader["Status_Demand"]);

                if (reader["Status_Remain"] != DBNull.Value)
                    FinancialStatus.Status_Remain = Convert.ToDecimal(reader["Status_Remain"]);
               
                // Status_Customer_Ref links each summary row to its customer. Status_Date,
                // Status_Number and the other detail columns are not read here.
                if (reader["Status_Customer_Ref"] != DBNull.Value)
                    FinancialStatus.Status_Customer_Ref = Convert.ToInt64(reader["Status_Customer_Ref"]);

                if (reader["Customer_FName"] != DBNull.Value)
                    FinancialStatus.Customer_FName = Convert.ToString(reader["Customer_FName"]);

                if (reader["Customer_LName"] != DBNull.Value)
                    FinancialStatus.Customer_LName = Convert.ToString(reader["Customer_LName"]);

                if (reader["Customer_NCode"] != DBNull.Value)
                    FinancialStatus.Customer_NCode = Convert.ToString(reader["Customer_NCode"]);

                if (reader["Customer_Phone"] != DBNull.Value)
                    FinancialStatus.Customer_Phone = Convert.ToString(reader["Customer_Phone"]);

                if (reader["Customer_Mobile"] != DBNull.Value)
                    FinancialStatus.Customer_Mobile = Convert.ToString(reader["Customer_Mobile"]);

                // The value is turned into text and parsed back into a Guid. Text that is not a
                // valid Guid throws FormatException and stops the loop.
                if (reader["Customer_UserID"] != DBNull.Value)
                    FinancialStatus.Customer_UserID = Guid.Parse(reader["Customer_UserID"].ToString());

                // Every row in a page is expected to repeat the same total. Reading it on each row
                // simply leaves the last row's value.
                if (reader["TotalCount"] != DBNull.Value)
                    TotalCount = Convert.ToInt32(reader["TotalCount"]);

                FinancialStatusList.Add(FinancialStatus);
            }
            reader.Close();
            Con.Close();

            // A total of 0 clears any rows that were read. For example, rows that all report
            // TotalCount 0 come back as an empty list. If the caller passed 0 and no rows arrived,
            // the list is already empty.
            if (TotalCount.Equals(0))
                FinancialStatusList.Clear();

            return FinancialStatusList;
        }

        #endregion SelectAllFinancialStatusSummary

        #region SelectAllFinancialStatusSummaryDT

        /// <summary>
        /// A summary export with no paging arguments and no total count. If the procedure returns a
        /// TotalCount column, it appears as an ordinary column in the table.
        /// </summary>
        public static System.Data.DataTable SelectAllFinancialStatusSummaryDT(long Branch_ID,
                                                                         
                                                                            long? Department_ID = null,
                                                                            long? Term_ID = null,
                                                                            long? CustomerGroup_ID = null,
                                                                            DateTime? BeginDate = null,
                                                                            DateTime? EndDate = null,
                                                                            byte Status =0)
        {
            System.Data.DataTable DT = new System.Data.DataTable("SelectAllFinancialStatusSummary");

            System.Data.SqlClient.SqlConnection Con = new System.Data.SqlClient.SqlConnection(System.Configuration.ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            System.Data.SqlClient.SqlCommand Cmd = new System.Data.SqlClient.SqlCommand("SelectAllFinancialStatusSummary", Con);
            Cmd.CommandType = System.Data.CommandType.StoredProcedure;
            Cmd.Parameters.AddWithValue("@Status", Status);
            Cmd.Parameters.AddWithValue("@Branch_ID", Branch_ID);

            if (Department_ID != null)
                Cmd.Parameters.AddWithValue("@Department_ID", Department_ID);

            if (Term_ID != null)
                Cmd.Parameters.AddWithValue("@Term_ID", Term_ID);

            if (CustomerGroup_ID != null)
                Cmd.Parameters.AddWithValue("@CustomerGroup_ID", CustomerGroup_ID);

            if (BeginDate != null)
                Cmd.Parameters.AddWithValue("@BeginDate", BeginDate);

            if (EndDate != null)
                Cmd.Parameters.AddWithValue("@EndDate", EndDate);


            // Page 1 with a RowCount of int.MaxValue (2,147,483,647) asks for a single page as
            // large as the int parameter can express.
            Cmd.Parameters.AddWithValue("@PageNo", 1);
            Cmd.Parameters.AddWithValue("@RowCount", int.MaxValue);

            System.Data.SqlClient.SqlDataAdapter DA = new System.Data.SqlClient.SqlDataAdapter(Cmd);
            Con.Open();
            // Fill builds the columns from the result schema and adds the rows, keeping null cells
            // as DBNull.
            DA.Fill(DT);
            Con.Close();

            return DT;
        }

        #endregion SelectAllFinancialStatusSummary
    }
}
