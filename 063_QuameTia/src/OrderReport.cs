/*
 * Reads an order report from SQL Server through stored procedures in three forms: a total count,
 * one page of rows mapped into OrderReport objects, and a DataTable holding every matching row.
 * Each method builds its own connection from the "DefaultConnection" connection string and opens
 * and closes it within the call, so no state is shared between calls. Each method always sends the
 * company and year references. Each optional filter is added only when the caller passes a
 * non-null value, so a filter that is left out never reaches the procedure. SelectAllOrderReport
 * and SelectAllOrderReportDT call the same procedure, and the DataTable version asks for one page
 * large enough to hold everything.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web; 
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// One instance holds one report row: order amounts, flags and references, plus customer, term,
    /// department and branch names from the same result row. SelectAllOrderReport fills it column
    /// by column.
    /// </summary>
    public class OrderReport
    {
        #region Properties
        
        /// <summary>
        /// Non-nullable properties keep their default (0, false or DateTime.MinValue) when the
        /// column is NULL, so a zero here can mean either a stored zero or no value.
        /// </summary>
        public Int32 Order_PercDiscount { get; set; }
        public decimal Order_Fare { get; set; }
        public decimal Order_Prepayment { get; set; }
        public decimal Order_Discount { get; set; }
        public decimal Order_DetailsDiscount { get; set; }
        public decimal Order_DetailsPrice { get; set; }
        public decimal Order_DetailsTax { get; set; }
        public decimal Order_FinalPrice { get; set; }
        public decimal Order_Paid { get; set; }
        public decimal Order_Remain { get; set; }
        public decimal Order_Return { get; set; }
        public DateTime Order_Date { get; set; }
        public bool Order_Cancel { get; set; }
        public bool Order_Archive { get; set; }
        public bool Order_Ok { get; set; }
        public Int64 Order_ID { get; set; }
        public Int64 Order_Branch_Ref { get; set; }
        public Int64 Order_Year_Ref { get; set; }
        public Int64 Order_Customer_Ref { get; set; }
        /// <summary>
        /// Nullable references, unlike Order_Customer_Ref or Order_User_Ref, stay null when the
        /// column is NULL, so a missing department, term, registration or waiting-list link can be
        /// told apart from a link with id 0.
        /// </summary>
        public Int64? Order_Department_Ref { get; set; }
        public Int64? Order_Term_Ref { get; set; }
        public Int64 Order_User_Ref { get; set; }
        public Int64? Order_Registration_Ref { get; set; }
        public Int64? Order_WaitingList_Ref { get; set; }
        public Int64 Order_Number { get; set; }
        public String Order_Description { get; set; }

        /// <summary>
        /// Text fields stay null, not empty, when their column is NULL, because the reader skips
        /// DBNull before calling Convert.ToString.
        /// </summary>
        public String Customer_FName { get; set; }
        public String Customer_LName { get; set; }
        public String Customer_Address { get; set; }
        public String Customer_Phone { get; set; }
        public String Term_Name { get; set; }
        public String Term_LName { get; set; }
        public String Department_Name { get; set; }
        public String Branch_Name { get; set; }
        #endregion

        /// <summary>
        /// Returns the number of orders matching the same filters that SelectAllOrderReport takes,
        /// without the paging arguments. It reads the first column of the first row and returns 0
        /// if the procedure returns no rows.
        /// </summary>
        public static Int32 SelectAllOrderReportCount(Int64 Branch_Company_Ref, Int64 Order_Year_Ref, Int64? Order_Branch_Ref = null, Int64? Order_Department_Ref = null, Int64? Order_Term_Ref = null, Int64? Class_Course_Ref = null, Int64? Stuff_StuffGroup_Ref = null, Int64? OrderDtl_Stuff_Ref = null, Int64? Order_Customer_Ref = null, DateTime? Order_DateFrom = null, DateTime? Order_DateTo = null, Int64? Order_NumberFrom = null, Int64? Order_NumberTo = null, String Order_Description = null, String Invoice_Variety = null, bool? Is_Sold = null)
        {
            Int32 TotalCount = 0;
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllOrderReportCount", con);
            cmd.CommandType = CommandType.StoredProcedure;
            // Company and year are sent on every call. The procedure therefore always filters
            // within one company and one year reference.
            cmd.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            cmd.Parameters.AddWithValue("@Order_Year_Ref", Order_Year_Ref);
            // A null argument adds no parameter at all, so the procedure's own handling of a
            // missing parameter applies. A non-null Int64? is boxed as its underlying long, and
            // AddWithValue infers a bigint parameter from it.
            if (Order_Branch_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Order_Branch_Ref", Order_Branch_Ref);
            }
            if (Order_Department_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Order_Department_Ref", Order_Department_Ref);
            }
            if (Order_Term_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Order_Term_Ref", Order_Term_Ref);
            }
            if (Class_Course_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }
            if (Stuff_StuffGroup_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Stuff_StuffGroup_Ref", Stuff_StuffGroup_Ref);
            }
            if (OrderDtl_Stuff_Ref != null)
            {
                cmd.Parameters.AddWithValue("@OrderDtl_Stuff_Ref", OrderDtl_Stuff_Ref);
            }
            if (Order_Customer_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Order_Customer_Ref", Order_Customer_Ref);
            }
            // Each end of the date range is sent independently. For example, passing only
            // Order_DateFrom sends @Order_DateFrom and no @Order_DateTo.
            if (Order_DateFrom != null)
            {
                cmd.Parameters.AddWithValue("@Order_DateFrom", Order_DateFrom);
            }
            if (Order_DateTo != null)
            {
                cmd.Parameters.AddWithValue("@Order_DateTo", Order_DateTo);
            }
            if (Order_NumberFrom != null)
            {
                cmd.Parameters.AddWithValue("@Order_NumberFrom", Order_NumberFrom);
            }
            if (Order_NumberTo != null)
            {
                cmd.Parameters.AddWithValue("@Order_NumberTo", Order_NumberTo);
            }
            // Only null omits the parameter. An empty string is non-null and is sent as an empty
            // value.
            if (Order_Description != null)
            {
                cmd.Parameters.AddWithValue("@Order_Description", Order_Description);
            }
            if (Invoice_Variety != null)
            {
                cmd.Parameters.AddWithValue("@Invoice_Variety", Invoice_Variety);
            }
            // For this bool?, false is sent as a real value. Only null leaves the parameter out,
            // so "not sold" and "no filter" are distinct.
            if (Is_Sold != null)
            {
                cmd.Parameters.AddWithValue("@Is_Sold", Is_Sold);
            }
            con.Open();
            // The count comes from the first result set only.
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                // dr[0] is taken as the count whatever its column name. A NULL there would make
                // Convert.ToInt32 throw InvalidCastException, because DBNull does not convert to
                // Int32.
                TotalCount = Convert.ToInt32(dr[0]);
            }
            // The reader is closed before the connection, which it holds open while reading.
            dr.Close();
            con.Close();
            return TotalCount;
        }

        /// <summary>
        /// Returns one page of rows and writes the overall match count into TotalCount. PageNo and
        /// RowCount pass straight to the procedure, and this code does not check their range.
        /// TotalCount is changed only when a returned row carries a non-null TotalCount column, so
        /// with no rows the caller's value is left as it was.
        /// </summary>
        public static List<OrderReport> SelectAllOrderReport(Int32 PageNo, Int32 RowCount, ref Int32 TotalCount, Int64 Branch_Company_Ref, Int64 Order_Year_Ref, Int64? Order_Branch_Ref = null, Int64? Order_Department_Ref = null, Int64? Order_Term_Ref = null, Int64? Class_Course_Ref = null, Int64? Stuff_StuffGroup_Ref = null, Int64? OrderDtl_Stuff_Ref = null, Int64? Order_Customer_Ref = null, DateTime? Order_DateFrom = null, DateTime? Order_DateTo = null, Int64? Order_NumberFrom = null, Int64? Order_NumberTo = null, String Order_Description = null, String Invoice_Variety = null, bool? Is_Sold = null)
        {
            List<OrderReport> List = new List<OrderReport>();
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // The filters below match SelectAllOrderReportCount and SelectAllOrderReportDT one for
            // one. When a filter is added to one of them, it must be added to all three for the
            // count, the page and the full table to agree.
            SqlCommand cmd = new SqlCommand("SelectAllOrderReport", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            cmd.Parameters.AddWithValue("@Order_Year_Ref", Order_Year_Ref);
            if (Order_Branch_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Order_Branch_Ref", Order_Branch_Ref);
            }
            if (Order_Department_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Order_Department_Ref", Order_Department_Ref);
            }
            if (Order_Term_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Order_Term_Ref", Order_Term_Ref);
            }
            if (Class_Course_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }
            if (Stuff_StuffGroup_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Stuff_StuffGroup_Ref", Stuff_StuffGroup_Ref);
            }
            if (OrderDtl_Stuff_Ref != null)
            {
                cmd.Parameters.AddWithValue("@OrderDtl_Stuff_Ref", OrderDtl_Stuff_Ref);
            }
            if (Order_Customer_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Order_Customer_Ref", Order_Customer_Ref);
            }
            if (Order_DateFrom != null)
            {
                cmd.Parameters.AddWithValue("@Order_DateFrom", Order_DateFrom);
            }
            if (Order_DateTo != null)
            {
                cmd.Parameters.AddWithValue("@Order_DateTo", Order_DateTo);
            }
            if (Order_NumberFrom != null)
            {
                cmd.Parameters.AddWithValue("@Order_NumberFrom", Order_NumberFrom);
            }
            if (Order_NumberTo != null)
            {
                cmd.Parameters.AddWithValue("@Order_NumberTo", Order_NumberTo);
            }
            if (Order_Description != null)
            {
                cmd.Parameters.AddWithValue("@Order_Description", Order_Description);
            }
            if (Invoice_Variety != null)
            {
                cmd.Parameters.AddWithValue("@Invoice_Variety", Invoice_Variety);
            }
            if (Is_Sold != null)
            {
                cmd.Parameters.AddWithValue("@Is_Sold", Is_Sold);
            }
            // With CommandType.StoredProcedure, parameters are matched by name. Adding the paging
            // values after the filters therefore does not affect how they bind.
            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);
            con.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // One OrderReport is built per result row, in the order the procedure returns them.
            while (dr.Read())
            {
                OrderReport NewRow = new OrderReport();
                
                // Each column is tested against DBNull.Value before conversion, because
                // Convert.ToInt32, ToDecimal, ToDateTime and ToBoolean throw InvalidCastException
                // on DBNull. Reading by name also throws IndexOutOfRangeException if the result
                // set lacks that column. The procedure must return every column read here,
                // including TotalCount.
                if (dr["Order_PercDiscount"] != DBNull.Value)
                {
                    // Order_PercDiscount is the only Int32 field, so Convert.ToInt32 overflows if
                    // the column ever holds a value beyond the Int32 range.
                    NewRow.Order_PercDiscount = Convert.ToInt32(dr["Order_PercDiscount"]);
                }
                if (dr["Order_Fare"] != DBNull.Value)
                {
                    NewRow.Order_Fare = Convert.ToDecimal(dr["Order_Fare"]);
                }
                if (dr["Order_Prepayment"] != DBNull.Value)
                {
                    NewRow.Order_Prepayment = Convert.ToDecimal(dr["Order_Prepayment"]);
                }
                if (dr["Order_Discount"] != DBNull.Value)
                {
                    NewRow.Order_Discount = Convert.ToDecimal(dr["Order_Discount"]);
                }
                if (dr["Order_DetailsDiscount"] != DBNull.Value)
                {
                    NewRow.Order_DetailsDiscount = Convert.ToDecimal(dr["Order_DetailsDiscount"]);
                }
                if (dr["Order_DetailsPrice"] != DBNull.Value)
                {
                    NewRow.Order_DetailsPrice = Convert.ToDecimal(dr["Order_DetailsPrice"]);
                }
                if (dr["Order_DetailsTax"] != DBNull.Value)
                {
                    NewRow.Order_DetailsTax = Convert.ToDecimal(dr["Order_DetailsTax"]);
                }
                if (dr["Order_FinalPrice"] != DBNull.Value)
                {
                    NewRow.Order_FinalPrice = Convert.ToDecimal(dr["Order_FinalPrice"]);
                }
                if (dr["Order_Paid"] != DBNull.Value)
                {
                    NewRow.Order_Paid = Convert.ToDecimal(dr["Order_Paid"]);
                }
                if (dr["Order_Remain"] != DBNull.Value)
                {
                    NewRow.Order_Remain = Convert.ToDecimal(dr["Order_Remain"]);
                }
                if (dr["Order_Return"] != DBNull.Value)
                {
                    NewRow.Order_Return = Convert.ToDecimal(dr["Order_Return"]);
                }
                // A NULL date leaves Order_Date at DateTime.MinValue.
                if (dr["Order_Date"] != DBNull.Value)
                {
                    NewRow.Order_Date = Convert.ToDateTime(dr["Order_Date"]);
                }
                // Convert.ToBoolean accepts a bit column's bool as is. A numeric column would map
                // 0 to false and any other value to true.
                if (dr["Order_Cancel"] != DBNull.Value)
                {
                    NewRow.Order_Cancel = Convert.ToBoolean(dr["Order_Cancel"]);
                }
                if (dr["Order_Archive"] != DBNull.Value)
                {
                    NewRow.Order_Archive = Convert.ToBoolean(dr["Order_Archive"]);
                }
                if (dr["Order_Ok"] != DBNull.Value)
                {
                    NewRow.Order_Ok = Convert.ToBoolean(dr["Order_Ok"]);
                }
                if (dr["Order_ID"] != DBNull.Value)
                {
                    NewRow.Order_ID = Convert.ToInt64(dr["Order_ID"]);
                }
                if (dr["Order_Branch_Ref"] != DBNull.Value)
                {
                    NewRow.Order_Branch_Ref = Convert.ToInt64(dr["Order_Branch_Ref"]);
                }
                if (dr["Order_Year_Ref"] != DBNull.Value)
                {
                    NewRow.Order_Year_Ref = Convert.ToInt64(dr["Order_Year_Ref"]);
                }
                if (dr["Order_Customer_Ref"] != DBNull.Value)
                {
                    NewRow.Order_Customer_Ref = Convert.ToInt64(dr["Order_Customer_Ref"]);
                }
                // Assigning the long to the Int64? property gives it a value. Skipping the
                // assignment leaves it null.
                if (dr["Order_Department_Ref"] != DBNull.Value)
                {
                    NewRow.Order_Department_Ref = Convert.ToInt64(dr["Order_Department_Ref"]);
                }
                if (dr["Order_Term_Ref"] != DBNull.Value)
                {
                    NewRow.Order_Term_Ref = Convert.ToInt64(dr["Order_Term_Ref"]);
                }
                if (dr["Order_User_Ref"] != DBNull.Value)
                {
                    NewRow.Order_User_Ref = Convert.ToInt64(dr["Order_User_Ref"]);
                }
                if (dr["Order_Registration_Ref"] != DBNull.Value)
                {
                    NewRow.Order_Registration_Ref = Convert.ToInt64(dr["Order_Registration_Ref"]);
                }
                if (dr["Order_WaitingList_Ref"] != DBNull.Value)
                {
                    NewRow.Order_WaitingList_Ref = Convert.ToInt64(dr["Order_WaitingList_Ref"]);
                }
                if (dr["Order_Number"] != DBNull.Value)
                {
                    NewRow.Order_Number = Convert.ToInt64(dr["Order_Number"]);
                }
                if (dr["Order_Description"] != DBNull.Value)
                {
                    NewRow.Order_Description = Convert.ToString(dr["Order_Description"]);
                }
                // The DBNull check matters for strings too, because Convert.ToString(DBNull.Value)
                // returns an empty string rather than null.
                if (dr["Customer_FName"] != DBNull.Value)
                {
                    NewRow.Customer_FName = Convert.ToString(dr["Customer_FName"]);
                }
                if (dr["Customer_LName"] != DBNull.Value)
                {
                    NewRow.Customer_LName = Convert.ToString(dr["Customer_LName"]);
                }
                if (dr["Customer_Address"] != DBNull.Value)
                {
                    NewRow.Customer_Address = Convert.ToString(dr["Customer_Address"]);
                }
                if (dr["Customer_Phone"] != DBNull.Value)
                {
                    NewRow.Customer_Phone = Convert.ToString(dr["Customer_Phone"]);
                }
                if (dr["Term_Name"] != DBNull.Value)
                {
                    NewRow.Term_Name = Convert.ToString(dr["Term_Name"]);
                }
                if (dr["Term_LName"] != DBNull.Value)
                {
                    NewRow.Term_LName = Convert.ToString(dr["Term_LName"]);
                }
                if (dr["Department_Name"] != DBNull.Value)
                {
                    NewRow.Department_Name = Convert.ToString(dr["Department_Name"]);
                }
                if (dr["Branch_Name"] != DBNull.Value)
                {
                    NewRow.Branch_Name = Convert.ToString(dr["Branch_Name"]);
                }
                // TotalCount is not stored on the row. Each row overwrites the by-ref count, so
                // the last row with a non-null TotalCount decides the value the caller sees.
                if (dr["TotalCount"] != DBNull.Value)
                {
                    TotalCount = Convert.ToInt32(dr["TotalCount"]);
                }
                // The row is added even when every column was NULL, in which case it holds only
                // defaults.
                List.Add(NewRow);
            }
            dr.Close();
            con.Close();
            // A final count of 0 discards any rows read. For example, if the caller passes
            // TotalCount as 0 and the procedure returns three rows whose TotalCount column is
            // NULL, the count stays 0 and an empty list is returned.
            if (TotalCount == 0) List.Clear();
            return List;
        }
        
        /// <summary>
        /// Returns every matching row as a DataTable named "SelectAllOrderReport", with one column
        /// per result column, TotalCount included. It uses the same filters as SelectAllOrderReport
        /// but has no paging arguments and no by-ref count.
        /// </summary>
        public static DataTable SelectAllOrderReportDT(Int64 Branch_Company_Ref, Int64 Order_Year_Ref, Int64? Order_Branch_Ref = null, Int64? Order_Department_Ref = null, Int64? Order_Term_Ref = null, Int64? Class_Course_Ref = null, Int64? Stuff_StuffGroup_Ref = null, Int64? OrderDtl_Stuff_Ref = null, Int64? Order_Customer_Ref = null, DateTime? Order_DateFrom = null, DateTime? Order_DateTo = null, Int64? Order_NumberFrom = null, Int64? Order_NumberTo = null, String Order_Description = null, String Invoice_Variety = null, bool? Is_Sold = null)
        {
            DataTable DataTable = new DataTable("SelectAllOrderReport");
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllOrderReport", con);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            cmd.Parameters.AddWithValue("@Order_Year_Ref", Order_Year_Ref);
            if (Order_Branch_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Order_Branch_Ref", Order_Branch_Ref);
            }
            if (Order_Department_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Order_Department_Ref", Order_Department_Ref);
            }
            if (Order_Term_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Order_Term_Ref", Order_Term_Ref);
            }
            if (Class_Course_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }
            if (Stuff_StuffGroup_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Stuff_StuffGroup_Ref", Stuff_StuffGroup_Ref);
            }
            if (OrderDtl_Stuff_Ref != null)
            {
                cmd.Parameters.AddWithValue("@OrderDtl_Stuff_Ref", OrderDtl_Stuff_Ref);
            }
            if (Order_Customer_Ref != null)
            {
                cmd.Parameters.AddWithValue("@Order_Customer_Ref", Order_Customer_Ref);
            }
            if (Order_DateFrom != null)
            {
                cmd.Parameters.AddWithValue("@Order_DateFrom", Order_DateFrom);
            }
            if (Order_DateTo != null)
            {
                cmd.Parameters.AddWithValue("@Order_DateTo", Order_DateTo);
            }
            if (Order_NumberFrom != null)
            {
                cmd.Parameters.AddWithValue("@Order_NumberFrom", Order_NumberFrom);
            }
            if (Order_NumberTo != null)
            {
                cmd.Parameters.AddWithValue("@Order_NumberTo", Order_NumberTo);
            }
            if (Order_Description != null)
            {
                cmd.Parameters.AddWithValue("@Order_Description", Order_Description);
            }
            if (Invoice_Variety != null)
            {
                cmd.Parameters.AddWithValue("@Invoice_Variety", Invoice_Variety);
            }
            if (Is_Sold != null)
            {
                cmd.Parameters.AddWithValue("@Is_Sold", Is_Sold);
            }
            // Page 1 with a page size of Int32.MaxValue, the largest Int32 value, so the requested
            // page spans all matching rows rather than a screenful.
            cmd.Parameters.AddWithValue("@PageNo", 1);
            cmd.Parameters.AddWithValue("@RowCount", Int32.MaxValue);
            // The adapter uses cmd as its select command, with all parameters already attached.
            SqlDataAdapter DataAdapter = new SqlDataAdapter(cmd);
            // Because the connection is opened before Fill, Fill leaves it open afterwards, and
            // the next line closes it. Had it been closed, Fill would open and close it by itself.
            con.Open();
            // Fill creates the table's columns from the result set's schema and appends one
            // DataRow per result row. NULL values arrive as DBNull.Value, not as defaults.
            DataAdapter.Fill(DataTable);
            con.Close();
            return DataTable;
        }
    }
}
