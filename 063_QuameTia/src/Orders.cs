/*
 * Loads order records from SQL Server through stored procedures and maps them onto Orders objects.
 * Each static method opens its own connection from the DefaultConnection string, runs one
 * procedure, copies each non-NULL column into the property of the same name, and closes the
 * connection before returning, so no connection or state is shared between calls. SelectAllOrders
 * and SelectAllOrdersCount take the same optional filters; the first returns one page of rows and
 * the second a single number. SelectOrders and SelectOrdersDT fetch one order as an object or as a
 * raw DataTable, while SelectOrderPrices fills only the computed price and payment properties.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Configuration;
using System.Data.SqlClient;
using System.Data;

namespace QuameTia
{
    /// <summary>
    /// Serves as both the row type and the data-access entry point. One instance can hold stored
    /// order columns, joined customer, term, department and branch names, and computed price
    /// totals, but no single method fills all three groups: the joined names come only from
    /// SelectAllOrders and SelectOrders.
    /// </summary>
    public class Orders
    {
        public Int64 Order_ID { get; set; }
        public Int64 Order_Branch_Ref { get; set; }
        public Int64 Order_Year_Ref { get; set; }
        public Int64 Order_Customer_Ref { get; set; }
        /// <summary>
        /// The nullable references (department, term, registration, waiting list) stay null when
        /// the database returns NULL, whereas non-nullable ones such as Order_Branch_Ref fall back
        /// to 0.
        /// </summary>
        public Int64? Order_Department_Ref { get; set; }
        public Int64? Order_Term_Ref { get; set; }
        public Int64 Order_User_Ref { get; set; }
        public Int64? Order_Registration_Ref { get; set; }
        public Int64? Order_WaitingList_Ref { get; set; }
        public Int64 Order_Number { get; set; }
        /// <summary>
        /// Left at DateTime.MinValue when the Order_Date column is NULL, since the mapping code
        /// assigns only non-NULL values.
        /// </summary>
        public DateTime Order_Date { get; set; }
        public string Order_Description { get; set; }
        public bool Order_Cancel { get; set; }
        public bool Order_Archive { get; set; }
        public decimal Order_Fare { get; set; }
        public decimal Order_Prepayment { get; set; }
        public decimal Order_Discount { get; set; }
        /// <summary>
        /// A whole number, unlike the decimal money fields; a fractional column value such as 12.5
        /// would become 12 under Convert.ToInt32's round-half-to-even rule.
        /// </summary>
        public int Order_PercDiscount { get; set; }
        public bool Order_Ok { get; set; }

        // Joined Fields
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
        public string Department_Name { get; set; }
        public string Branch_Name { get; set; }

        /// <summary>
        /// Filled only by SelectOrderPrices; SelectAllOrders and SelectOrders never read these
        /// columns, so they leave them at 0.
        /// </summary>
        public decimal Order_FinalPrice { get; set; }
        public decimal Order_DetailsPrice { get; set; }
        public decimal Order_DetailsDiscount { get; set; }
        public decimal Order_DetailsTax { get; set; }

        /// <summary>
        /// Remain, paid and return are likewise read only by SelectOrderPrices and stay 0
        /// elsewhere, and also when that procedure returns NULL for them.
        /// </summary>
        public decimal Order_Remain { get; set; }
        public decimal Order_Paid { get; set; }
        public decimal Order_Return { get; set; }
        public static List<Orders> SelectAllOrders(
            int PageNo,
            int RowCount,
            Int64? Order_Branch_Ref = null,
            Int64? Order_Year_Ref = null,
            Int64? Order_Customer_Ref = null,
            Int64? Order_Department_Ref = null,
            Int64? Order_Term_Ref = null
            )
        {
            // Stays empty if the procedure returns no rows, so callers get an empty list rather
            // than null.
            List<Orders> lst = new List<Orders>();

            // Conn and Reader are closed in the finally block below, whether or not reading
            // succeeds.
            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // The command text is a procedure name, not SQL, which only works because CommandType
            // is switched to StoredProcedure.
            SqlCommand Command = new SqlCommand("SelectAllOrders", Conn);
            Command.CommandType = CommandType.StoredProcedure;
            Command.Parameters.AddWithValue("@PageNo", PageNo);
            Command.Parameters.AddWithValue("@RowCount", RowCount);
            // AddWithValue infers the SQL type from the boxed Int64, so each filter reaches the
            // procedure as a bigint.
            if (Order_Branch_Ref != null)
            {
                Command.Parameters.AddWithValue("@Order_Branch_Ref", Order_Branch_Ref);
            }
            if (Order_Year_Ref != null)
            {
                Command.Parameters.AddWithValue("@Order_Year_Ref", Order_Year_Ref);
            }
            if (Order_Customer_Ref != null)
            {
                Command.Parameters.AddWithValue("@Order_Customer_Ref", Order_Customer_Ref);
            }
            if (Order_Department_Ref != null)
            {
                Command.Parameters.AddWithValue("@Order_Department_Ref", Order_Department_Ref);
            }
            if (Order_Term_Ref != null)
            {
                Command.Parameters.AddWithValue("@Order_Term_Ref", Order_Term_Ref);
            }
            // The connection is opened before the try, so a failure to open throws straight to the
            // caller without running the finally block.
            Conn.Open();

            // Starts as null so the finally block can tell whether ExecuteReader returned a
            // reader; if it threw, only the connection is closed.
            SqlDataReader Reader = null;
            try
            {
                Reader = Command.ExecuteReader();

            // Each pass builds a fresh Orders. A NULL column leaves its property at the type
            // default (0, false, DateTime.MinValue or null), so a NULL Order_Fare reads as 0 and a
            // NULL Order_Term_Ref stays null.
            while (Reader.Read())
            {
                Orders r = new Orders();

                // Columns are looked up by name, so the result set must contain every column read
                // below. A missing name makes the reader indexer throw IndexOutOfRangeException,
                // and the finally block still closes both objects.
                if (Reader["Order_PercDiscount"] != DBNull.Value)
                {
                    r.Order_PercDiscount = Convert.ToInt32(Reader["Order_PercDiscount"]);
                }
                if (Reader["Order_Fare"] != DBNull.Value)
                {
                    r.Order_Fare = Convert.ToDecimal(Reader["Order_Fare"]);
                }
                if (Reader["Order_Prepayment"] != DBNull.Value)
                {
                    r.Order_Prepayment = Convert.ToDecimal(Reader["Order_Prepayment"]);
                }
                if (Reader["Order_Discount"] != DBNull.Value)
                {
                    r.Order_Discount = Convert.ToDecimal(Reader["Order_Discount"]);
                }
                if (Reader["Order_Date"] != DBNull.Value)
                {
                    r.Order_Date = Convert.ToDateTime(Reader["Order_Date"]);
                }
                if (Reader["Order_Cancel"] != DBNull.Value)
                {
                    r.Order_Cancel = Convert.ToBoolean(Reader["Order_Cancel"]);
                }
                if (Reader["Order_Archive"] != DBNull.Value)
                {
                    r.Order_Archive = Convert.ToBoolean(Reader["Order_Archive"]);
                }
                if (Reader["Order_Ok"] != DBNull.Value)
                {
                    r.Order_Ok = Convert.ToBoolean(Reader["Order_Ok"]);
                }
                if (Reader["Order_ID"] != DBNull.Value)
                {
                    r.Order_ID = Convert.ToInt64(Reader["Order_ID"]);
                }
                if (Reader["Order_Branch_Ref"] != DBNull.Value)
                {
                    r.Order_Branch_Ref = Convert.ToInt64(Reader["Order_Branch_Ref"]);
                }
                if (Reader["Order_Year_Ref"] != DBNull.Value)
                {
                    r.Order_Year_Ref = Convert.ToInt64(Reader["Order_Year_Ref"]);
                }
                if (Reader["Order_Customer_Ref"] != DBNull.Value)
                {
                    r.Order_Customer_Ref = Convert.ToInt64(Reader["Order_Customer_Ref"]);
                }
                if (Reader["Order_Department_Ref"] != DBNull.Value)
                {
                    r.Order_Department_Ref = Convert.ToInt64(Reader["Order_Department_Ref"]);
                }
                if (Reader["Order_Term_Ref"] != DBNull.Value)
                {
                    r.Order_Term_Ref = Convert.ToInt64(Reader["Order_Term_Ref"]);
                }
                if (Reader["Order_User_Ref"] != DBNull.Value)
                {
                    r.Order_User_Ref = Convert.ToInt64(Reader["Order_User_Ref"]);
                }
                if (Reader["Order_Registration_Ref"] != DBNull.Value)
                {
                    r.Order_Registration_Ref = Convert.ToInt64(Reader["Order_Registration_Ref"]);
                }
                if (Reader["Order_WaitingList_Ref"] != DBNull.Value)
                {
                    r.Order_WaitingList_Ref = Convert.ToInt64(Reader["Order_WaitingList_Ref"]);
                }
                if (Reader["Order_Number"] != DBNull.Value)
                {
                    r.Order_Number = Convert.ToInt64(Reader["Order_Number"]);
                }
                if (Reader["Order_Description"] != DBNull.Value)
                {
                    r.Order_Description = Convert.ToString(Reader["Order_Description"]);
                }

                // Joined Fields
                if (Reader["Customer_FName"] != DBNull.Value)
                {
                    r.Customer_FName = Convert.ToString(Reader["Customer_FName"]);
                }
                if (Reader["Customer_LName"] != DBNull.Value)
                {
                    r.Customer_LName = Convert.ToString(Reader["Customer_LName"]);
                }
                if (Reader["Term_Name"] != DBNull.Value)
                {
                    r.Term_Name = Convert.ToString(Reader["Term_Name"]);
                }
                if (Reader["Term_LName"] != DBNull.Value)
                {
                    r.Term_LName = Convert.ToString(Reader["Term_LName"]);
                }
                if (Reader["Department_Name"] != DBNull.Value)
                {
                    r.Department_Name = Convert.ToString(Reader["Department_Name"]);
                }
                if (Reader["Branch_Name"] != DBNull.Value)
                {
                    r.Branch_Name = Convert.ToString(Reader["Branch_Name"]);
                }

                // Rows are added in the order the procedure returns them; nothing here sorts them
                // or removes duplicates.
                lst.Add(r);
            }

            }
            finally
            {
                if (Reader != null)
                {
                    Reader.Close();
                }
                Conn.Close();
            }

            return lst;
        }

        /// <summary>
        /// Counts orders through the SelectAllOrdersCount procedure using the same five optional
        /// filters as SelectAllOrders, but with no paging values. Null filters are left out of the
        /// parameter list in the same way, so calling both methods with identical filter arguments
        /// sends identical filter parameters.
        /// </summary>
        public static int SelectAllOrdersCount(
            Int64? Order_Branch_Ref = null,
            Int64? Order_Year_Ref = null,
            Int64? Order_Customer_Ref = null,
            Int64? Order_Department_Ref = null,
            Int64? Order_Term_Ref = null
            )
        {
            // Stays 0 when the procedure returns no rows.
            int Count = 0;

            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Command = new SqlCommand("SelectAllOrdersCount", Conn);
            Command.CommandType = CommandType.StoredProcedure;
            if (Order_Branch_Ref != null)
            {
                Command.Parameters.AddWithValue("@Order_Branch_Ref", Order_Branch_Ref);
            }
            if (Order_Year_Ref != null)
            {
                Command.Parameters.AddWithValue("@Order_Year_Ref", Order_Year_Ref);
            }
            if (Order_Customer_Ref != null)
            {
                Command.Parameters.AddWithValue("@Order_Customer_Ref", Order_Customer_Ref);
            }
            if (Order_Department_Ref != null)
            {
                Command.Parameters.AddWithValue("@Order_Department_Ref", Order_Department_Ref);
            }
            if (Order_Term_Ref != null)
            {
                Command.Parameters.AddWithValue("@Order_Term_Ref", Order_Term_Ref);
            }
            Conn.Open();

            SqlDataReader Reader = null;
            try
            {
                Reader = Command.ExecuteReader();

            // Only the first column of the first row is read, and any further rows or columns are
            // ignored. A NULL in that cell would make Convert.ToInt32 throw InvalidCastException
            // instead of yielding 0.
            if (Reader.Read())
            {
                Count = Convert.ToInt32(Reader[0]);
            }

            }
            finally
            {
                if (Reader != null)
                {
                    Reader.Close();
                }
                Conn.Close();
            }

            return Count;
        }

        /// <summary>
        /// Returns the SelectOrders procedure result as it comes, in a DataTable named SelectOrders
        /// with whatever columns the procedure produces. Unlike SelectOrders, it applies no DBNull
        /// checks or type conversions, so NULL cells remain DBNull.Value, and an unknown Order_ID
        /// gives a table with no rows.
        /// </summary>
        public static DataTable SelectOrdersDT(Int64 Order_ID)
        {
            DataTable dt = new DataTable("SelectOrders");

            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Command = new SqlCommand("SelectOrders", Conn);
            Command.CommandType = CommandType.StoredProcedure;
            Command.Parameters.AddWithValue("@Order_ID", Order_ID);
            SqlDataAdapter da = new SqlDataAdapter(Command);

            // da.Fill would open and close the connection itself. Because it is opened here, the
            // explicit Close is needed, and it runs in a finally block even if Fill throws.
            Conn.Open();
            try
            {
                da.Fill(dt);
            }
            finally
            {
                Conn.Close();
            }
            return dt;
        }

        /// <summary>
        /// Reads the first row of the SelectOrders procedure into an Orders object. When no row
        /// matches, it still returns a new Orders with every property at its default, so a missing
        /// order shows up as Order_ID 0 instead of a null result. The price properties stay 0 here
        /// because only SelectOrderPrices reads them.
        /// </summary>
        public static Orders SelectOrders(Int64 Order_ID)
        {
            Orders r = new Orders();

            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Command = new SqlCommand("SelectOrders", Conn);
            Command.CommandType = CommandType.StoredProcedure;
            Command.Parameters.AddWithValue("@Order_ID", Order_ID);
            Conn.Open();

            SqlDataReader Reader = null;
            try
            {
                Reader = Command.ExecuteReader();

            // If the procedure returns a second row, it is never read.
            if (Reader.Read())
            {

                // Uses the same name-based, NULL-skipping mapping as SelectAllOrders, so a column
                // added to the procedure needs a matching block in both methods before it reaches
                // the object.
                if (Reader["Order_PercDiscount"] != DBNull.Value)
                {
                    r.Order_PercDiscount = Convert.ToInt32(Reader["Order_PercDiscount"]);
                }
                if (Reader["Order_Fare"] != DBNull.Value)
                {
                    r.Order_Fare = Convert.ToDecimal(Reader["Order_Fare"]);
                }
                if (Reader["Order_Prepayment"] != DBNull.Value)
                {
                    r.Order_Prepayment = Convert.ToDecimal(Reader["Order_Prepayment"]);
                }
                if (Reader["Order_Discount"] != DBNull.Value)
                {
                    r.Order_Discount = Convert.ToDecimal(Reader["Order_Discount"]);
                }
                if (Reader["Order_Date"] != DBNull.Value)
                {
                    r.Order_Date = Convert.ToDateTime(Reader["Order_Date"]);
                }
                if (Reader["Order_Cancel"] != DBNull.Value)
                {
                    r.Order_Cancel = Convert.ToBoolean(Reader["Order_Cancel"]);
                }
                if (Reader["Order_Archive"] != DBNull.Value)
                {
                    r.Order_Archive = Convert.ToBoolean(Reader["Order_Archive"]);
                }
                if (Reader["Order_Ok"] != DBNull.Value)
                {
                    r.Order_Ok = Convert.ToBoolean(Reader["Order_Ok"]);
                }
                if (Reader["Order_ID"] != DBNull.Value)
                {
                    r.Order_ID = Convert.ToInt64(Reader["Order_ID"]);
                }
                if (Reader["Order_Branch_Ref"] != DBNull.Value)
                {
                    r.Order_Branch_Ref = Convert.ToInt64(Reader["Order_Branch_Ref"]);
                }
                if (Reader["Order_Year_Ref"] != DBNull.Value)
                {
                    r.Order_Year_Ref = Convert.ToInt64(Reader["Order_Year_Ref"]);
                }
                if (Reader["Order_Customer_Ref"] != DBNull.Value)
                {
                    r.Order_Customer_Ref = Convert.ToInt64(Reader["Order_Customer_Ref"]);
                }
                if (Reader["Order_Department_Ref"] != DBNull.Value)
                {
                    r.Order_Department_Ref = Convert.ToInt64(Reader["Order_Department_Ref"]);
                }
                if (Reader["Order_Term_Ref"] != DBNull.Value)
                {
                    r.Order_Term_Ref = Convert.ToInt64(Reader["Order_Term_Ref"]);
                }
                if (Reader["Order_User_Ref"] != DBNull.Value)
                {
                    r.Order_User_Ref = Convert.ToInt64(Reader["Order_User_Ref"]);
                }
                if (Reader["Order_Registration_Ref"] != DBNull.Value)
                {
                    r.Order_Registration_Ref = Convert.ToInt64(Reader["Order_Registration_Ref"]);
                }
                if (Reader["Order_WaitingList_Ref"] != DBNull.Value)
                {
                    r.Order_WaitingList_Ref = Convert.ToInt64(Reader["Order_WaitingList_Ref"]);
                }
                if (Reader["Order_Number"] != DBNull.Value)
                {
                    r.Order_Number = Convert.ToInt64(Reader["Order_Number"]);
                }
                if (Reader["Order_Description"] != DBNull.Value)
                {
                    r.Order_Description = Convert.ToString(Reader["Order_Description"]);
                }

                // Joined Fields
                if (Reader["Customer_FName"] != DBNull.Value)
                {
                    r.Customer_FName = Convert.ToString(Reader["Customer_FName"]);
                }
                if (Reader["Customer_LName"] != DBNull.Value)
                {
                    r.Customer_LName = Convert.ToString(Reader["Customer_LName"]);
                }
                if (Reader["Term_Name"] != DBNull.Value)
                {
                    r.Term_Name = Convert.ToString(Reader["Term_Name"]);
                }
                if (Reader["Term_LName"] != DBNull.Value)
                {
                    r.Term_LName = Convert.ToString(Reader["Term_LName"]);
                }
                if (Reader["Department_Name"] != DBNull.Value)
                {
                    r.Department_Name = Convert.ToString(Reader["Department_Name"]);
                }
                if (Reader["Branch_Name"] != DBNull.Value)
                {
                    r.Branch_Name = Convert.ToString(Reader["Branch_Name"]);
                }
            }
            }
            finally
            {
                if (Reader != null)
                {
                    Reader.Close();
                }
                Conn.Close();
            }

            return r;
        }

        /// <summary>
        /// Fills only the computed money properties and Order_ID from the SelectOrderPrices
        /// procedure; dates, references and names stay at their defaults. Getting both the order
        /// details and its prices therefore takes this call plus SelectOrders, each on its own
        /// connection.
        /// </summary>
        public static Orders SelectOrderPrices(Int64 Order_ID)
        {
            Orders r = new Orders();

            SqlConnection Conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand Command = new SqlCommand("SelectOrderPrices", Conn);
            Command.CommandType = CommandType.StoredProcedure;
            Command.Parameters.AddWithValue("@Order_ID", Order_ID);
            Conn.Open();

            SqlDataReader Reader = null;
            try
            {
                Reader = Command.ExecuteReader();

            if (Reader.Read())
            {

                if (Reader["Order_FinalPrice"] != DBNull.Value)
                {
                    r.Order_FinalPrice = Convert.ToDecimal(Reader["Order_FinalPrice"]);
                }
                if (Reader["Order_DetailsPrice"] != DBNull.Value)
                {
                    r.Order_DetailsPrice = Convert.ToDecimal(Reader["Order_DetailsPrice"]);
                }
                if (Reader["Order_DetailsDiscount"] != DBNull.Value)
                {
                    r.Order_DetailsDiscount = Convert.ToDecimal(Reader["Order_DetailsDiscount"]);
                }
                if (Reader["Order_DetailsTax"] != DBNull.Value)
                {
                    r.Order_DetailsTax = Convert.ToDecimal(Reader["Order_DetailsTax"]);
                }
                if (Reader["Order_Remain"] != DBNull.Value)
                {
                    r.Order_Remain = Convert.ToDecimal(Reader["Order_Remain"]);
                }
                if (Reader["Order_Paid"] != DBNull.Value)
                {
                    r.Order_Paid = Convert.ToDecimal(Reader["Order_Paid"]);
                }
                if (Reader["Order_Return"] != DBNull.Value)
                {
                    r.Order_Return = Convert.ToDecimal(Reader["Order_Return"]);
                }
                // When the procedure returns no row, Order_ID stays 0 along with every price, just
                // as in SelectOrders.
                if (Reader["Order_ID"] != DBNull.Value)
                {
                    r.Order_ID = Convert.ToInt64(Reader["Order_ID"]);
                }
            }
            }
            finally
            {
                if (Reader != null)
                {
                    Reader.Close();
                }
                Conn.Close();
            }

            return r;
        }

    }
}
