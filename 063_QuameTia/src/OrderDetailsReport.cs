/*
 * Reads order-detail report rows from SQL Server stored procedures. Each call is filtered by a
 * required company reference and year reference, plus optional filters that are added as
 * parameters only when the caller supplies a non-null value. The three static methods build the
 * same filter set and differ in what they return. One calls the count procedure and returns a
 * single number. One calls the report procedure for one page, maps each row into an instance of
 * this class and passes the total back through a ref argument. One calls the same report procedure
 * for every row and returns it as a DataTable. Each method opens its own connection from the
 * "DefaultConnection" entry and closes it before returning, so no state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// An instance holds one result row of the report procedure; only the list method creates and
    /// fills instances.
    /// </summary>
    public class OrderDetailsReport
    {
        /// <summary>
        /// Every property keeps its type default when its column is DBNull: 0 for numbers,
        /// DateTime.MinValue for Order_Date, null for strings. A zero here can therefore mean
        /// either a stored zero or a missing value.
        /// </summary>
        public int OrderDtl_Count { get; set; }
        /// <summary>
        /// Held as an int; the list method converts the column with Convert.ToInt32.
        /// </summary>
        public int OrderDtl_AddedTax { get; set; }
        public decimal OrderDtl_UnitPrice { get; set; }
        public decimal OrderDtl_Discount { get; set; }
        public decimal OrderDtl_FinalPrice { get; set; }
        public DateTime Order_Date { get; set; }
        public long OrderDtl_ID { get; set; }
        public long OrderDtl_Order_Ref { get; set; }
        public long OrderDtl_Stuff_Ref { get; set; }
        public long Order_Number { get; set; }
        public string OrderDtl_Description { get; set; }
        public string Stuff_Code { get; set; }
        public string Stuff_Name { get; set; }
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Branch_Name { get; set; }






        /// <summary>
        /// Returns the first column of the first row produced by the count procedure, or 0 when it
        /// returns no rows. Unlike the two methods below, it takes no Is_Sold filter, so it never
        /// narrows by that value.
        /// </summary>
        public static int SelectAllOrderDetailsReportCount(long Branch_Company_Ref,
                                    long Order_Year_Ref,
                                    long? Order_Branch_Ref = null,
                                    long? Order_Department_Ref = null,
                                    long? Order_Term_Ref = null,
                                    long? Class_Course_Ref = null,
                                    long? Stuff_StuffGroup_Ref = null,
                                    long? OrderDtl_Stuff_Ref = null,
                                    long? Order_Customer_Ref = null,
                                    DateTime? Order_DateFrom = null,
                                    DateTime? Order_DateTo = null,
                                    long? Order_NumberFrom = null,
                                    long? Order_NumberTo = null,
                                    string Order_Description = null,
                                    string Invoice_Variety = null)
        {
            int output = 0;
            // The connection-string lookup by name returns null when the entry is absent, and
            // reading ConnectionString then throws before any database work starts.
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectAllOrderDetailsReportCount", con);
            com.CommandType = CommandType.StoredProcedure;
            // Company and year are always sent. They are the only filters a caller cannot leave
            // out.
            com.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            com.Parameters.AddWithValue("@Order_Year_Ref", Order_Year_Ref);
            // A null filter is not sent as DBNull; the parameter is left off entirely. The
            // procedure then uses whatever default it declares for it. This pattern repeats for
            // each optional filter below.
            if (Order_Branch_Ref != null)
            {
                com.Parameters.AddWithValue("@Order_Branch_Ref", Order_Branch_Ref);
            }
            if (Order_Department_Ref != null)
            {
                com.Parameters.AddWithValue("@Order_Department_Ref", Order_Department_Ref);
            }
            if (Order_Term_Ref != null)
            {
                com.Parameters.AddWithValue("@Order_Term_Ref", Order_Term_Ref);
            }
            if (Class_Course_Ref != null)
            {
                com.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }
            if (Stuff_StuffGroup_Ref != null)
            {
                com.Parameters.AddWithValue("@Stuff_StuffGroup_Ref", Stuff_StuffGroup_Ref);
            }
            if (OrderDtl_Stuff_Ref != null)
            {
                com.Parameters.AddWithValue("@OrderDtl_Stuff_Ref", OrderDtl_Stuff_Ref);
            }
            if (Order_Customer_Ref != null)
            {
                com.Parameters.AddWithValue("@Order_Customer_Ref", Order_Customer_Ref);
            }
            if (Order_DateFrom != null)
            {
                // The nullable date is boxed to a plain DateTime when it has a value, so
                // AddWithValue infers a DateTime parameter type.
                com.Parameters.AddWithValue("@Order_DateFrom", Order_DateFrom);
            }
            if (Order_DateTo != null)
            {
                com.Parameters.AddWithValue("@Order_DateTo", Order_DateTo);
            }
            if (Order_NumberFrom != null)
            {
                com.Parameters.AddWithValue("@Order_NumberFrom", Order_NumberFrom);
            }
            if (Order_NumberTo != null)
            {
                com.Parameters.AddWithValue("@Order_NumberTo", Order_NumberTo);
            }
            if (Order_Description != null)
            {
                // Only null skips this filter. An empty string "" is not null, so it is still sent
                // as @Order_Description with an empty value.
                com.Parameters.AddWithValue("@Order_Description", Order_Description);
            }
            if (Invoice_Variety != null)
            {
                com.Parameters.AddWithValue("@Invoice_Variety", Invoice_Variety);
            }
            // The connection is opened only after every parameter is in place. Nothing touches the
            // database until this point.
            con.Open();
            SqlDataReader myReader = com.ExecuteReader();
            // When the procedure yields no row, Read returns false and output stays at its initial
            // 0.
            if (myReader.Read())
            {
                output = Convert.ToInt32(myReader[0]);
            }
            // The reader is closed before the connection, and both are closed before returning.
            myReader.Close();
            con.Close();
            return output;

        }

        /// <summary>
        /// Pages through the report procedure. PageNo and RowCount are passed straight through, so
        /// their meaning, such as whether pages start at 1, is decided by the procedure. TotalCount
        /// is updated from each row's TotalCount column. When no rows come back, it keeps whatever
        /// value the caller passed in.
        /// </summary>
        public static List<OrderDetailsReport> SelectAllOrderDetailsReport(int PageNo, int RowCount, ref int TotalCount, 
                                    long Branch_Company_Ref,
                                    long Order_Year_Ref,
                                    long? Order_Branch_Ref = null,
                                    long? Order_Department_Ref = null,
                                    long? Order_Term_Ref = null,
                                    long? Class_Course_Ref = null,
                                    long? Stuff_StuffGroup_Ref = null,
                                    long? OrderDtl_Stuff_Ref = null,
                                    long? Order_Customer_Ref = null,
                                    DateTime? Order_DateFrom = null,
                                    DateTime? Order_DateTo = null,
                                    long? Order_NumberFrom = null,
                                    long? Order_NumberTo = null,
                                    string Order_Description = null,
                                    string Invoice_Variety = null,
                                    bool? Is_Sold = null)
        {
            // Starts empty, so a result set with no rows yields an empty list, never null.
            List<OrderDetailsReport> output = new List<OrderDetailsReport>();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectAllOrderDetailsReport", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            com.Parameters.AddWithValue("@Order_Year_Ref", Order_Year_Ref);
            if (Order_Branch_Ref != null)
            {
                com.Parameters.AddWithValue("@Order_Branch_Ref", Order_Branch_Ref);
            }
            if (Order_Department_Ref != null)
            {
                com.Parameters.AddWithValue("@Order_Department_Ref", Order_Department_Ref);
            }
            if (Order_Term_Ref != null)
            {
                com.Parameters.AddWithValue("@Order_Term_Ref", Order_Term_Ref);
            }
            if (Class_Course_Ref != null)
            {
                com.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }
            if (Stuff_StuffGroup_Ref != null)
            {
                com.Parameters.AddWithValue("@Stuff_StuffGroup_Ref", Stuff_StuffGroup_Ref);
            }
            if (OrderDtl_Stuff_Ref != null)
            {
                com.Parameters.AddWithValue("@OrderDtl_Stuff_Ref", OrderDtl_Stuff_Ref);
            }
            if (Order_Customer_Ref != null)
            {
                com.Parameters.AddWithValue("@Order_Customer_Ref", Order_Customer_Ref);
            }
            if (Order_DateFrom != null)
            {
                com.Parameters.AddWithValue("@Order_DateFrom", Order_DateFrom);
            }
            if (Order_DateTo != null)
            {
                com.Parameters.AddWithValue("@Order_DateTo", Order_DateTo);
            }
            if (Order_NumberFrom != null)
            {
                com.Parameters.AddWithValue("@Order_NumberFrom", Order_NumberFrom);
            }
            if (Order_NumberTo != null)
            {
                com.Parameters.AddWithValue("@Order_NumberTo", Order_NumberTo);
            }
            if (Order_Description != null)
            {
                com.Parameters.AddWithValue("@Order_Description", Order_Description);
            }
            if (Invoice_Variety != null)
            {
                com.Parameters.AddWithValue("@Invoice_Variety", Invoice_Variety);
            }
            // Is_Sold is accepted here and in the DataTable method, but not by the count method.
            if (Is_Sold != null)
            {
                com.Parameters.AddWithValue("@Is_Sold", Is_Sold);
            }
            // Paging parameters are always sent, after the filters. Stored-procedure parameters
            // are bound by name, so their position in the collection has no effect.
            com.Parameters.AddWithValue("@PageNo", PageNo);
            com.Parameters.AddWithValue("@RowCount", RowCount);
            con.Open();
            // Each column lookup by name below throws if that column is missing from the result
            // set. The procedure must therefore return all seventeen named columns, even when
            // their values are null.
            SqlDataReader myReader = com.ExecuteReader();
            while (myReader.Read())
            {
                // A fresh object per row, so a DBNull column leaves only that row's property at
                // its default.
                OrderDetailsReport tempOrderDetailsReport = new OrderDetailsReport();
                if (myReader["OrderDtl_Count"] != DBNull.Value)
                {
                    tempOrderDetailsReport.OrderDtl_Count = Convert.ToInt32(myReader["OrderDtl_Count"]);
                }
                if (myReader["OrderDtl_AddedTax"] != DBNull.Value)
                {
                    // Convert.ToInt32 accepts any numeric column type and converts it to int.
                    tempOrderDetailsReport.OrderDtl_AddedTax = Convert.ToInt32(myReader["OrderDtl_AddedTax"]);
                }
                if (myReader["OrderDtl_UnitPrice"] != DBNull.Value)
                {
                    tempOrderDetailsReport.OrderDtl_UnitPrice = Convert.ToDecimal(myReader["OrderDtl_UnitPrice"]);
                }
                if (myReader["OrderDtl_Discount"] != DBNull.Value)
                {
                    tempOrderDetailsReport.OrderDtl_Discount = Convert.ToDecimal(myReader["OrderDtl_Discount"]);
                }
                if (myReader["OrderDtl_FinalPrice"] != DBNull.Value)
                {
                    tempOrderDetailsReport.OrderDtl_FinalPrice = Convert.ToDecimal(myReader["OrderDtl_FinalPrice"]);
                }
                if (myReader["Order_Date"] != DBNull.Value)
                {
                    // A null order date leaves DateTime.MinValue, not a null value, because the
                    // property is a non-nullable DateTime.
                    tempOrderDetailsReport.Order_Date = Convert.ToDateTime(myReader["Order_Date"]);
                }
                if (myReader["OrderDtl_ID"] != DBNull.Value)
                {
                    tempOrderDetailsReport.OrderDtl_ID = Convert.ToInt64(myReader["OrderDtl_ID"]);
                }
                if (myReader["OrderDtl_Order_Ref"] != DBNull.Value)
                {
                    tempOrderDetailsReport.OrderDtl_Order_Ref = Convert.ToInt64(myReader["OrderDtl_Order_Ref"]);
                }
                if (myReader["OrderDtl_Stuff_Ref"] != DBNull.Value)
                {
                    tempOrderDetailsReport.OrderDtl_Stuff_Ref = Convert.ToInt64(myReader["OrderDtl_Stuff_Ref"]);
                }
                if (myReader["Order_Number"] != DBNull.Value)
                {
                    tempOrderDetailsReport.Order_Number = Convert.ToInt64(myReader["Order_Number"]);
                }
                if (myReader["OrderDtl_Description"] != DBNull.Value)
                {
                    // The DBNull check keeps string properties null for missing values. Without
                    // it, Convert.ToString would turn DBNull into an empty string.
                    tempOrderDetailsReport.OrderDtl_Description = Convert.ToString(myReader["OrderDtl_Description"]);
                }
                if (myReader["Stuff_Code"] != DBNull.Value)
                {
                    tempOrderDetailsReport.Stuff_Code = Convert.ToString(myReader["Stuff_Code"]);
                }
                if (myReader["Stuff_Name"] != DBNull.Value)
                {
                    tempOrderDetailsReport.Stuff_Name = Convert.ToString(myReader["Stuff_Name"]);
                }
                if (myReader["Customer_FName"] != DBNull.Value)
                {
                    tempOrderDetailsReport.Customer_FName = Convert.ToString(myReader["Customer_FName"]);
                }
                if (myReader["Customer_LName"] != DBNull.Value)
                {
                    tempOrderDetailsReport.Customer_LName = Convert.ToString(myReader["Customer_LName"]);
                }
                if (myReader["Branch_Name"] != DBNull.Value)
                {
                    tempOrderDetailsReport.Branch_Name = Convert.ToString(myReader["Branch_Name"]);
                }

                // TotalCount is read on every row and overwritten each time, so the value left at
                // the end is the last non-null one seen. For example, rows carrying 42, 42, 42
                // leave 42.
                if (myReader["TotalCount"] != DBNull.Value)
                {
                    TotalCount = Convert.ToInt32(myReader["TotalCount"]);
                }


                // Rows are added in the order the reader yields them, so the procedure's ordering
                // carries through to the list.
                output.Add(tempOrderDetailsReport);
            }
            myReader.Close();
            con.Close();
            // A final TotalCount of 0 empties the list even if rows were read. For example, if the
            // caller passes 0 and every row's TotalCount is DBNull, TotalCount stays 0 and the
            // rows are discarded. If the caller passes 5 and no rows come back, TotalCount stays 5
            // and the list is empty.
            if (TotalCount == 0)
            {
                output.Clear();
            }
            return output;
        }

        /// <summary>
        /// Runs the same report procedure as the list method with the same filters, but returns the
        /// rows as a DataTable. Column names and types come from the result set, so a TotalCount
        /// column is included if the procedure returns one. Nothing is mapped to instances, and no
        /// DBNull values are replaced with defaults.
        /// </summary>
        public static DataTable SelectAllOrderDetailsReportDT(long Branch_Company_Ref,
                                    long Order_Year_Ref,
                                    long? Order_Branch_Ref = null,
                                    long? Order_Department_Ref = null,
                                    long? Order_Term_Ref = null,
                                    long? Class_Course_Ref = null,
                                    long? Stuff_StuffGroup_Ref = null,
                                    long? OrderDtl_Stuff_Ref = null,
                                    long? Order_Customer_Ref = null,
                                    DateTime? Order_DateFrom = null,
                                    DateTime? Order_DateTo = null,
                                    long? Order_NumberFrom = null,
                                    long? Order_NumberTo = null,
                                    string Order_Description = null,
                                    string Invoice_Variety = null,
                                    bool? Is_Sold = null)
        {
            // The table name is only a label on the returned DataTable. It does not affect which
            // procedure runs.
            DataTable output = new DataTable("SelectAllOrderDetailsReport");
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand com = new SqlCommand("SelectAllOrderDetailsReport", con);
            com.CommandType = CommandType.StoredProcedure;
            com.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            com.Parameters.AddWithValue("@Order_Year_Ref", Order_Year_Ref);
            if (Order_Branch_Ref != null)
            {
                com.Parameters.AddWithValue("@Order_Branch_Ref", Order_Branch_Ref);
            }
            if (Order_Department_Ref != null)
            {
                com.Parameters.AddWithValue("@Order_Department_Ref", Order_Department_Ref);
            }
            if (Order_Term_Ref != null)
            {
                com.Parameters.AddWithValue("@Order_Term_Ref", Order_Term_Ref);
            }
            if (Class_Course_Ref != null)
            {
                com.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }
            if (Stuff_StuffGroup_Ref != null)
            {
                com.Parameters.AddWithValue("@Stuff_StuffGroup_Ref", Stuff_StuffGroup_Ref);
            }
            if (OrderDtl_Stuff_Ref != null)
            {
                com.Parameters.AddWithValue("@OrderDtl_Stuff_Ref", OrderDtl_Stuff_Ref);
            }
            if (Order_Customer_Ref != null)
            {
                com.Parameters.AddWithValue("@Order_Customer_Ref", Order_Customer_Ref);
            }
            if (Order_DateFrom != null)
            {
                com.Parameters.AddWithValue("@Order_DateFrom", Order_DateFrom);
            }
            if (Order_DateTo != null)
            {
                com.Parameters.AddWithValue("@Order_DateTo", Order_DateTo);
            }
            if (Order_NumberFrom != null)
            {
                com.Parameters.AddWithValue("@Order_NumberFrom", Order_NumberFrom);
            }
            if (Order_NumberTo != null)
            {
                com.Parameters.AddWithValue("@Order_NumberTo", Order_NumberTo);
            }
            if (Order_Description != null)
            {
                com.Parameters.AddWithValue("@Order_Description", Order_Description);
            }
            if (Invoice_Variety != null)
            {
                com.Parameters.AddWithValue("@Invoice_Variety", Invoice_Variety);
            }
            if (Is_Sold != null)
            {
                com.Parameters.AddWithValue("@Is_Sold", Is_Sold);
            }
            // Page 1 with a page size of int.MaxValue (2,147,483,647) asks for the first and only
            // page, large enough to hold every row the filters match.
            com.Parameters.AddWithValue("@PageNo", 1);
            com.Parameters.AddWithValue("@RowCount", int.MaxValue);
            // The adapter reuses the command together with its connection and parameters. Fill
            // runs the command as a query and appends every returned row to output.
            SqlDataAdapter myAdapter = new SqlDataAdapter(com);
            // The connection is opened before Fill, and Fill leaves a connection open if it was
            // open when called. That is why the explicit Close after it is needed to release the
            // connection.
            con.Open();
            myAdapter.Fill(output);
            // The DataTable stays usable after the close, because Fill has already copied all rows
            // into memory.
            con.Close();
            return output;
        }

    }
}
