/*
 * Fetches credit rows from SQL Server stored procedures: one method returns a count and the other
 * returns one page of rows. Both take the same four optional filters and send only those that are
 * not null. Calling both with the same filter values therefore sends both procedures identical
 * filter parameters, and a caller can combine the count with the page size. Each call opens and
 * closes its own connection from "DefaultConnection". There is no shared state between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Configuration.Provider;
using System.Web;
using System.Web.Security;

namespace QuameTia
{
    /// <summary>
    /// One credit row, with display text columns (names and numbers) read from the same result row
    /// as the IDs.
    /// </summary>
    public class Credits
    {
        /// <summary>
        /// Filled from the "Row" column that the paged procedure returns, and 0 when that column is
        /// NULL.
        /// </summary>
        public Int64 Row { get; set; }
        public Decimal Credit_Price { get; set; }
        /// <summary>
        /// Stays DateTime.MinValue when the column is NULL.
        /// </summary>
        public DateTime Credit_Date { get; set; }
        public Int64 Credit_ID { get; set; }
        public Int64 Credit_Branch_Ref { get; set; }
        public Int64 Credit_Year_Ref { get; set; }
        /// <summary>
        /// The nullable references stay null when their columns are NULL, while the non-nullable
        /// ones fall back to 0.
        /// </summary>
        public Int64? Credit_Department_Ref { get; set; }
        public Int64? Credit_Term_Ref { get; set; }
        public Int64? Credit_User_Ref { get; set; }
        public Int64 Credit_Customer_Ref { get; set; }
        public Int64? Credit_ChargePlace_Ref { get; set; }
        public Int64? Credit_Cash_Ref { get; set; }
        public Int64? Credit_Credit_Ref { get; set; }
        /// <summary>
        /// A number stored as Int64, separate from the Credit_ID key.
        /// </summary>
        public Int64 Credit_Number { get; set; }
        public String Credit_Description { get; set; }
        public String Term_Name { get; set; }
        public String Department_Name { get; set; }
        public String ChargePlace_Name { get; set; }
        public String Customer_FName { get; set; }
        public String Customer_LName { get; set; }
        public String User_FName { get; set; }
        public String User_LName { get; set; }
        public String Branch_Name { get; set; }
        /// <summary>
        /// Read as a string with Convert.ToString, whatever the column's SQL type is.
        /// </summary>
        public String Cash_Number { get; set; }
        public String SourceCredit_Number { get; set; }

        /// <summary>
        /// Returns the first column of the first row the procedure produces, or 0 when it returns
        /// no row at all. The filters are the same as in SelectAllCredits.
        /// </summary>
        public static int SelectAllCreditsCount(Int64? Credit_Branch_Ref = null, Int64? Credit_Department_Ref = null, Int64? Credit_Term_Ref = null, Int64? Credit_Customer_Ref = null)
        {
            // This default is what is returned when Read finds no row.
            int Item = 0;

            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("SelectAllCreditsCount", Conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            // A null filter is left out rather than sent as NULL, so the procedure applies its own
            // handling for a missing parameter. A 0 value is still sent.
            if (Credit_Branch_Ref != null) Cmd.Parameters.AddWithValue("@Credit_Branch_Ref", Credit_Branch_Ref);
            if (Credit_Department_Ref != null) Cmd.Parameters.AddWithValue("@Credit_Department_Ref", Credit_Department_Ref);
            if (Credit_Term_Ref != null) Cmd.Parameters.AddWithValue("@Credit_Term_Ref", Credit_Term_Ref);
            if (Credit_Customer_Ref != null) Cmd.Parameters.AddWithValue("@Credit_Customer_Ref", Credit_Customer_Ref);
            Conn.Open();

            SqlDataReader Reader = Cmd.ExecuteReader();
            if (Reader.Read())
            {
                // The value is read by position, so the column name in the procedure's result does
                // not matter here, only its place.
                Item = Convert.ToInt32(Reader[0]);
            }
            Reader.Close();
            Conn.Close();

            return Item;
        }
        /// <summary>
        /// Returns one page of credits. PageNo and RowCount are always sent, while the four filters
        /// are sent only when they are not null, as in SelectAllCreditsCount. The procedure alone
        /// decides how the page arguments select rows. No matching rows gives an empty list.
        /// </summary>
        public static List<Credits> SelectAllCredits(int PageNo, int RowCount, Int64? Credit_Branch_Ref = null, Int64? Credit_Department_Ref = null, Int64? Credit_Term_Ref = null, Int64? Credit_Customer_Ref = null)
        {
            List<Credits> Items = new List<Credits>();

            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Cmd = new SqlCommand("SelectAllCredits", Conn);
            Cmd.CommandType = CommandType.StoredProcedure;
            if (Credit_Branch_Ref != null) Cmd.Parameters.AddWithValue("@Credit_Branch_Ref", Credit_Branch_Ref);
            if (Credit_Department_Ref != null) Cmd.Parameters.AddWithValue("@Credit_Department_Ref", Credit_Department_Ref);
            if (Credit_Term_Ref != null) Cmd.Parameters.AddWithValue("@Credit_Term_Ref", Credit_Term_Ref);
            if (Credit_Customer_Ref != null) Cmd.Parameters.AddWithValue("@Credit_Customer_Ref", Credit_Customer_Ref);
            // These two parameters are added unconditionally, unlike the filters above.
            Cmd.Parameters.AddWithValue("@PageNo", PageNo);
            Cmd.Parameters.AddWithValue("@RowCount", RowCount);
            Conn.Open();

            SqlDataReader Reader = Cmd.ExecuteReader();
            // A new Credits object is built for each row read, in the order the procedure returns
            // them.
            while (Reader.Read())
            {
                Credits Item = new Credits();
                // Every column is guarded against DBNull, so NULL values leave defaults. For
                // example, a NULL Credit_Term_Ref gives null, and a NULL Term_Name gives a null
                // string.
                if (Reader["Row"] != DBNull.Value) Item.Row = Convert.ToInt64(Reader["Row"]);
                if (Reader["Credit_Price"] != DBNull.Value) Item.Credit_Price = Convert.ToDecimal(Reader["Credit_Price"]);
                if (Reader["Credit_Date"] != DBNull.Value) Item.Credit_Date = Convert.ToDateTime(Reader["Credit_Date"]);
                if (Reader["Credit_ID"] != DBNull.Value) Item.Credit_ID = Convert.ToInt64(Reader["Credit_ID"]);
                if (Reader["Credit_Branch_Ref"] != DBNull.Value) Item.Credit_Branch_Ref = Convert.ToInt64(Reader["Credit_Branch_Ref"]);
                if (Reader["Credit_Year_Ref"] != DBNull.Value) Item.Credit_Year_Ref = Convert.ToInt64(Reader["Credit_Year_Ref"]);
                if (Reader["Credit_Department_Ref"] != DBNull.Value) Item.Credit_Department_Ref = Convert.ToInt64(Reader["Credit_Department_Ref"]);
                if (Reader["Credit_Term_Ref"] != DBNull.Value) Item.Credit_Term_Ref = Convert.ToInt64(Reader["Credit_Term_Ref"]);
                if (Reader["Credit_User_Ref"] != DBNull.Value) Item.Credit_User_Ref = Convert.ToInt64(Reader["Credit_User_Ref"]);
                if (Reader["Credit_Customer_Ref"] != DBNull.Value) Item.Credit_Customer_Ref = Convert.ToInt64(Reader["Credit_Customer_Ref"]);
                if (Reader["Credit_ChargePlace_Ref"] != DBNull.Value) Item.Credit_ChargePlace_Ref = Convert.ToInt64(Reader["Credit_ChargePlace_Ref"]);
                if (Reader["Credit_Cash_Ref"] != DBNull.Value) Item.Credit_Cash_Ref = Convert.ToInt64(Reader["Credit_Cash_Ref"]);
                if (Reader["Credit_Credit_Ref"] != DBNull.Value) Item.Credit_Credit_Ref = Convert.ToInt64(Reader["Credit_Credit_Ref"]);
                if (Reader["Credit_Number"] != DBNull.Value) Item.Credit_Number = Convert.ToInt64(Reader["Credit_Number"]);
                if (Reader["Credit_Description"] != DBNull.Value) Item.Credit_Description = Convert.ToString(Reader["Credit_Description"]);
                if (Reader["Term_Name"] != DBNull.Value) Item.Term_Name = Convert.ToString(Reader["Term_Name"]);
                if (Reader["Department_Name"] != DBNull.Value) Item.Department_Name = Convert.ToString(Reader["Department_Name"]);
                if (Reader["ChargePlace_Name"] != DBNull.Value) Item.ChargePlace_Name = Convert.ToString(Reader["ChargePlace_Name"]);
                if (Reader["Customer_FName"] != DBNull.Value) Item.Customer_FName = Convert.ToString(Reader["Customer_FName"]);
                if (Reader["Customer_LName"] != DBNull.Value) Item.Customer_LName = Convert.ToString(Reader["Customer_LName"]);
                if (Reader["User_FName"] != DBNull.Value) Item.User_FName = Convert.ToString(Reader["User_FName"]);
                if (Reader["User_LName"] != DBNull.Value) Item.User_LName = Convert.ToString(Reader["User_LName"]);
                if (Reader["Branch_Name"] != DBNull.Value) Item.Branch_Name = Convert.ToString(Reader["Branch_Name"]);
                if (Reader["Cash_Number"] != DBNull.Value) Item.Cash_Number = Convert.ToString(Reader["Cash_Number"]);
                // All 25 columns named here must be present in the procedure's result set, or the
                // name indexer throws.
                if (Reader["SourceCredit_Number"] != DBNull.Value) Item.SourceCredit_Number = Convert.ToString(Reader["SourceCredit_Number"]);
                Items.Add(Item);
            }
            // The reader is closed before the connection, and the list is complete before either
            // is closed.
            Reader.Close();
            Conn.Close();

            return Items;
        }
    }
}
