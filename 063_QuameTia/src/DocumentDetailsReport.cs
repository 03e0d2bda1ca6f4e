/*
 * Reads a filtered, paged report of document detail rows from SQL Server through stored
 * procedures, using the "DefaultConnection" connection string. Three static methods take the same
 * filter set. Three filters are always sent, and each optional filter is sent only when the caller
 * gives a value. One method returns only the count read from the first column of the first row.
 * The list method maps each row into an instance and passes a total back through a ref parameter,
 * while the DataTable method fills a table from the same procedure. Each call opens and closes its
 * own connection, and no state is shared between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// Each instance holds one row read by SelectAllDocumentDetailsReport. Property names match the
    /// column names the reader asks for, so renaming a property without changing the matching
    /// string leaves that property unfilled.
    /// </summary>
    public class DocumentDetailsReport
    {
        /// <summary>
        /// When a row's column is DBNull, its property is never assigned. Ints, longs and decimals
        /// then stay 0, the date stays DateTime.MinValue, strings stay null, and only the nullable
        /// refs can show that a value is absent.
        /// </summary>
        public int DocumentDtl_Count { get; set; }
        public int DocumentDtl_AddedTax { get; set; }
        public decimal DocumentDtl_UnitPrice { get; set; }
        public decimal DocumentDtl_Discount { get; set; }
        public decimal DocumentDtl_FinalPrice { get; set; }
        public DateTime Document_Date { get; set; }
        public long DocumentDtl_ID { get; set; }
        public long DocumentDtl_Document_Ref { get; set; }
        public long? DocumentDtl_Storage_Ref { get; set; }
        public long? DocumentDtl_DocumentDtl_Ref { get; set; }
        public long? DocumentDtl_OrderDtl_Ref { get; set; }
        public long DocumentDtl_Stuff_Ref { get; set; }
        public long Document_Number { get; set; }
        public string DocumentDtl_Description { get; set; }
        public string Stuff_Code { get; set; }
        public string Stuff_Name { get; set; }
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Branch_Name { get; set; }

        /// <summary>
        /// Runs the count procedure with the same filters as the paged methods but without PageNo
        /// and RowCount. The result can be compared with the list method's TotalCount.
        /// </summary>
        public static int SelectAllDocumentDetailsReportCount(
                                                                long Branch_Company_Ref, long Document_Year_Ref, string Document_DocumentKind_Ref,
                                                                long? Document_Branch_Ref = null, long? Document_Department_Ref = null, long? Document_Term_Ref = null,
                                                                long? Class_Course_Ref = null, long? Document_Storage_Ref = null, long? Stuff_StuffGroup_Ref = null,
                                                                long? DocumentDtl_Stuff_Ref = null, long? Document_Customer_Ref = null, DateTime? Document_DateFrom = null,
                                                                DateTime? Document_DateTo = null, long? Document_NumberFrom = null, long? Document_NumberTo = null,
                                                                string Document_Description = null
                                                                )
        {
            int result = 0;

            // The connection string is looked up on every call, so a change in configuration takes
            // effect on the next call without any caching here.
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllDocumentDetailsReportCount", con);
            cmd.CommandType = CommandType.StoredProcedure;

            // These three filters are sent on every call, even when they hold 0 or null, so the
            // procedure always receives them.
            cmd.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            cmd.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            cmd.Parameters.AddWithValue("@Document_DocumentKind_Ref", Document_DocumentKind_Ref);
            // Each optional filter becomes a parameter only when it has a value. A null filter is
            // left out of the call entirely instead of being sent as a database null.
            if (Document_Branch_Ref != null) { cmd.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref); }
            if (Document_Department_Ref != null) { cmd.Parameters.AddWithValue("@Document_Department_Ref", Document_Department_Ref); }
            if (Document_Term_Ref != null) { cmd.Parameters.AddWithValue("@Document_Term_Ref", Document_Term_Ref); }
            if (Class_Course_Ref != null) { cmd.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref); }
            if (Document_Storage_Ref != null) { cmd.Parameters.AddWithValue("@Document_Storage_Ref", Document_Storage_Ref); }
            if (Stuff_StuffGroup_Ref != null) { cmd.Parameters.AddWithValue("@Stuff_StuffGroup_Ref", Stuff_StuffGroup_Ref); }
            if (DocumentDtl_Stuff_Ref != null) { cmd.Parameters.AddWithValue("@DocumentDtl_Stuff_Ref", DocumentDtl_Stuff_Ref); }
            if (Document_Customer_Ref != null) { cmd.Parameters.AddWithValue("@Document_Customer_Ref", Document_Customer_Ref); }
            // The dates are sent as full DateTime values, including any time of day. The procedure
            // decides whether the ends of the range are inclusive.
            if (Document_DateFrom != null) { cmd.Parameters.AddWithValue("@Document_DateFrom", Document_DateFrom); }
            if (Document_DateTo != null) { cmd.Parameters.AddWithValue("@Document_DateTo", Document_DateTo); }
            if (Document_NumberFrom != null) { cmd.Parameters.AddWithValue("@Document_NumberFrom", Document_NumberFrom); }
            if (Document_NumberTo != null) { cmd.Parameters.AddWithValue("@Document_NumberTo", Document_NumberTo); }
            if (Document_Description != null) { cmd.Parameters.AddWithValue("@Document_Description", Document_Description); }


            con.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // Only the first column of the first row is read. If the procedure returns no row, the
            // method returns 0.
            if (dr.Read())
            {
                result = Convert.ToInt32(dr[0]);
            }

            // The reader is closed before the connection, because the reader holds the connection
            // while it is open.
            dr.Close();
            con.Close();

            return result;
        }


        /// <summary>
        /// PageNo and RowCount are passed straight to the procedure, which does the paging, so the
        /// list holds at most one page. The method does not set TotalCount from the count
        /// procedure. TotalCount is set from the TotalCount column of the returned rows, and if no
        /// rows come back it keeps whatever value the caller passed in.
        /// </summary>
        public static List<DocumentDetailsReport> SelectAllDocumentDetailsReport(
                                                                int PageNo, int RowCount, ref int TotalCount,
                                                                long Branch_Company_Ref, long Document_Year_Ref, string Document_DocumentKind_Ref,
                                                                long? Document_Branch_Ref = null, long? Document_Department_Ref = null, long? Document_Term_Ref = null,
                                                                long? Class_Course_Ref = null, long? Document_Storage_Ref = null, long? Stuff_StuffGroup_Ref = null,
                                                                long? DocumentDtl_Stuff_Ref = null, long? Document_Customer_Ref = null, DateTime? Document_DateFrom = null,
                                                                DateTime? Document_DateTo = null, long? Document_NumberFrom = null, long? Document_NumberTo = null,
                                                                string Document_Description = null
                                                                )
        {
            List<DocumentDetailsReport> result = new List<DocumentDetailsReport>();

            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllDocumentDetailsReport", con);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            cmd.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            cmd.Parameters.AddWithValue("@Document_DocumentKind_Ref", Document_DocumentKind_Ref);
            if (Document_Branch_Ref != null) { cmd.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref); }
            if (Document_Department_Ref != null) { cmd.Parameters.AddWithValue("@Document_Department_Ref", Document_Department_Ref); }
            if (Document_Term_Ref != null) { cmd.Parameters.AddWithValue("@Document_Term_Ref", Document_Term_Ref); }
            if (Class_Course_Ref != null) { cmd.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref); }
            if (Document_Storage_Ref != null) { cmd.Parameters.AddWithValue("@Document_Storage_Ref", Document_Storage_Ref); }
            if (Stuff_StuffGroup_Ref != null) { cmd.Parameters.AddWithValue("@Stuff_StuffGroup_Ref", Stuff_StuffGroup_Ref); }
            if (DocumentDtl_Stuff_Ref != null) { cmd.Parameters.AddWithValue("@DocumentDtl_Stuff_Ref", DocumentDtl_Stuff_Ref); }
            if (Document_Customer_Ref != null) { cmd.Parameters.AddWithValue("@Document_Customer_Ref", Document_Customer_Ref); }
            if (Document_DateFrom != null) { cmd.Parameters.AddWithValue("@Document_DateFrom", Document_DateFrom); }
            if (Document_DateTo != null) { cmd.Parameters.AddWithValue("@Document_DateTo", Document_DateTo); }
            if (Document_NumberFrom != null) { cmd.Parameters.AddWithValue("@Document_NumberFrom", Document_NumberFrom); }
            if (Document_NumberTo != null) { cmd.Parameters.AddWithValue("@Document_NumberTo", Document_NumberTo); }
            if (Document_Description != null) { cmd.Parameters.AddWithValue("@Document_Description", Document_Description); }

            // The paging values are added after the filters. For a stored procedure, parameters
            // are matched by name, so this order does not matter.
            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);


            con.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // One instance is created per returned row, in the order the procedure returns them.
            while (dr.Read())
            {
                DocumentDetailsReport temp = new DocumentDetailsReport();

                // Every column named below must be in the procedure's result set. If one is
                // missing, the reader's name indexer throws, even though a DBNull value in it
                // would be skipped.
                if (dr["DocumentDtl_Count"] != DBNull.Value) { temp.DocumentDtl_Count = Convert.ToInt32(dr["DocumentDtl_Count"]); }
                if (dr["DocumentDtl_AddedTax"] != DBNull.Value) { temp.DocumentDtl_AddedTax = Convert.ToInt32(dr["DocumentDtl_AddedTax"]); }
                if (dr["DocumentDtl_UnitPrice"] != DBNull.Value) { temp.DocumentDtl_UnitPrice = Convert.ToDecimal(dr["DocumentDtl_UnitPrice"]); }
                if (dr["DocumentDtl_FinalPrice"] != DBNull.Value) { temp.DocumentDtl_FinalPrice = Convert.ToDecimal(dr["DocumentDtl_FinalPrice"]); }
                if (dr["DocumentDtl_Discount"] != DBNull.Value) { temp.DocumentDtl_Discount = Convert.ToDecimal(dr["DocumentDtl_Discount"]); }
                if (dr["Document_Date"] != DBNull.Value) { temp.Document_Date = Convert.ToDateTime(dr["Document_Date"]); }
                if (dr["DocumentDtl_ID"] != DBNull.Value) { temp.DocumentDtl_ID = Convert.ToInt64(dr["DocumentDtl_ID"]); }
                if (dr["DocumentDtl_Document_Ref"] != DBNull.Value) { temp.DocumentDtl_Document_Ref = Convert.ToInt64(dr["DocumentDtl_Document_Ref"]); }
                // These three refs are nullable, so a DBNull column leaves them null. Non-nullable
                // refs such as DocumentDtl_Stuff_Ref stay 0 instead.
                if (dr["DocumentDtl_Storage_Ref"] != DBNull.Value) { temp.DocumentDtl_Storage_Ref = Convert.ToInt64(dr["DocumentDtl_Storage_Ref"]); }
                if (dr["DocumentDtl_DocumentDtl_Ref"] != DBNull.Value) { temp.DocumentDtl_DocumentDtl_Ref = Convert.ToInt64(dr["DocumentDtl_DocumentDtl_Ref"]); }
                if (dr["DocumentDtl_OrderDtl_Ref"] != DBNull.Value) { temp.DocumentDtl_OrderDtl_Ref = Convert.ToInt64(dr["DocumentDtl_OrderDtl_Ref"]); }
                if (dr["DocumentDtl_Stuff_Ref"] != DBNull.Value) { temp.DocumentDtl_Stuff_Ref = Convert.ToInt64(dr["DocumentDtl_Stuff_Ref"]); }
                if (dr["Document_Number"] != DBNull.Value) { temp.Document_Number = Convert.ToInt64(dr["Document_Number"]); }
                if (dr["DocumentDtl_Description"] != DBNull.Value) { temp.DocumentDtl_Description = Convert.ToString(dr["DocumentDtl_Description"]); }
                if (dr["Stuff_Code"] != DBNull.Value) { temp.Stuff_Code = Convert.ToString(dr["Stuff_Code"]); }
                if (dr["Stuff_Name"] != DBNull.Value) { temp.Stuff_Name = Convert.ToString(dr["Stuff_Name"]); }
                if (dr["Customer_FName"] != DBNull.Value) { temp.Customer_FName = Convert.ToString(dr["Customer_FName"]); }
                if (dr["Customer_LName"] != DBNull.Value) { temp.Customer_LName = Convert.ToString(dr["Customer_LName"]); }
                if (dr["Branch_Name"] != DBNull.Value) { temp.Branch_Name = Convert.ToString(dr["Branch_Name"]); }

                // The total is carried on every row and overwritten each time, so the value from
                // the last row read is the one returned. A DBNull total on a row leaves the
                // previous value in place.
                if (dr["TotalCount"] != DBNull.Value) { TotalCount = Convert.ToInt32(dr["TotalCount"]); }


                result.Add(temp);
            }

            dr.Close();
            con.Close();

            // An empty result is forced whenever the final total is 0. For example, if the caller
            // passes TotalCount = 0 and three rows come back with a DBNull TotalCount, the total
            // stays 0 and those three rows are dropped. If the caller passes 5 and no rows come
            // back, the list is empty and TotalCount stays 5.
            if (TotalCount == 0) { result.Clear(); }
            return result;
        }


        /// <summary>
        /// Calls the same procedure as the list method with the same filters and paging, but
        /// returns the raw rows for binding. There is no TotalCount parameter. The table keeps
        /// every column the procedure returns, including the TotalCount column the list method
        /// reads. Nulls stay as DBNull cells instead of being mapped to defaults.
        /// </summary>
        public static DataTable SelectAllDocumentDetailsReportDT(
                                                                int PageNo, int RowCount,
                                                                long Branch_Company_Ref, long Document_Year_Ref, string Document_DocumentKind_Ref,
                                                                long? Document_Branch_Ref = null, long? Document_Department_Ref = null, long? Document_Term_Ref = null,
                                                                long? Class_Course_Ref = null, long? Document_Storage_Ref = null, long? Stuff_StuffGroup_Ref = null,
                                                                long? DocumentDtl_Stuff_Ref = null, long? Document_Customer_Ref = null, DateTime? Document_DateFrom = null,
                                                                DateTime? Document_DateTo = null, long? Document_NumberFrom = null, long? Document_NumberTo = null,
                                                                string Document_Description = null
                                                                )
        {
            // The table is named after the procedure it is filled from.
            DataTable dt = new DataTable("SelectAllDocumentDetailsReport");

            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllDocumentDetailsReport", con);
            cmd.CommandType = CommandType.StoredProcedure;

            cmd.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            cmd.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            cmd.Parameters.AddWithValue("@Document_DocumentKind_Ref", Document_DocumentKind_Ref);
            // The optional filters follow the same rule as in the other two methods: a null value
            // leaves the parameter out of the call.
            if (Document_Branch_Ref != null) { cmd.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref); }
            if (Document_Department_Ref != null) { cmd.Parameters.AddWithValue("@Document_Department_Ref", Document_Department_Ref); }
            if (Document_Term_Ref != null) { cmd.Parameters.AddWithValue("@Document_Term_Ref", Document_Term_Ref); }
            if (Class_Course_Ref != null) { cmd.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref); }
            if (Document_Storage_Ref != null) { cmd.Parameters.AddWithValue("@Document_Storage_Ref", Document_Storage_Ref); }
            if (Stuff_StuffGroup_Ref != null) { cmd.Parameters.AddWithValue("@Stuff_StuffGroup_Ref", Stuff_StuffGroup_Ref); }
            if (DocumentDtl_Stuff_Ref != null) { cmd.Parameters.AddWithValue("@DocumentDtl_Stuff_Ref", DocumentDtl_Stuff_Ref); }
            if (Document_Customer_Ref != null) { cmd.Parameters.AddWithValue("@Document_Customer_Ref", Document_Customer_Ref); }
            if (Document_DateFrom != null) { cmd.Parameters.AddWithValue("@Document_DateFrom", Document_DateFrom); }
            if (Document_DateTo != null) { cmd.Parameters.AddWithValue("@Document_DateTo", Document_DateTo); }
            if (Document_NumberFrom != null) { cmd.Parameters.AddWithValue("@Document_NumberFrom", Document_NumberFrom); }
            if (Document_NumberTo != null) { cmd.Parameters.AddWithValue("@Document_NumberTo", Document_NumberTo); }
            if (Document_Description != null) { cmd.Parameters.AddWithValue("@Document_Description", Document_Description); }

            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);


            // The adapter runs the command through its select command, and Fill creates the
            // table's columns from the result set.
            SqlDataAdapter adapter = new SqlDataAdapter(cmd);
            con.Open();
            // Fill leaves a connection in the state it found it. Because the connection was opened
            // explicitly above, it stays open after Fill.
            adapter.Fill(dt);

            // This explicit Close is what releases the connection, since Fill does not close a
            // connection it did not open itself.
            con.Close();

            return dt;
        }
    }
}
