/*
 * Reads document records from SQL Server through stored procedures and maps each result row onto
 * the Documents class, which serves both as the row model and as the holder of the static query
 * methods. Every method builds its own SqlConnection from the DefaultConnection connection string,
 * runs one procedure, copies columns into a new object or DataTable, and closes the reader and
 * connection before returning. SelectAllDocuments and SelectAllDocumentsCount take the same
 * optional filters, so a page of rows and the total behind it come from matching criteria.
 * SelectDocuments and SelectDocumentsDT fetch one document by ID as an object or a DataTable.
 * SelectDocumentPrices fetches only the price amounts.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using QuameTia;

namespace QuameTia
{
    /// <summary>
    /// Holds one document row plus customer, term, department and branch names and a group of price
    /// amounts. Which groups are filled depends on the method that built the instance, and any
    /// property the method does not read stays at its default value.
    /// </summary>
    public class Documents
    {
        /// <summary>
        /// Read from the result row rather than copied from an argument, so it stays 0 on an object
        /// built when no row came back.
        /// </summary>
        public long Document_ID { get; set; }
        public long Document_Branch_Ref { get; set; }
        public long Document_Year_Ref { get; set; }
        /// <summary>
        /// Nullable references stay null when their column is DBNull, so a caller can tell a
        /// missing link from a stored 0. Non-nullable ones such as Document_Branch_Ref and
        /// Document_Year_Ref fall back to 0 instead.
        /// </summary>
        public long? Document_Storage_Ref { get; set; }
        public long Document_DocumentKind_Ref { get; set; }
        public long? Document_Customer_Ref { get; set; }
        public long? Document_Department_Ref { get; set; }
        public long? Document_Term_Ref { get; set; }
        public long? Document_Registration_Ref { get; set; }
        public long? Document_WaitingList_Ref { get; set; }
        public long? Document_User_Ref { get; set; }
        public long? Document_Document_Ref { get; set; }
        public long? Document_Order_Ref { get; set; }
        /// <summary>
        /// Read with Convert.ToByte, so a stored value above 255 throws OverflowException during
        /// mapping. The same holds for Document_ReceiveType and Document_ReceiveStatus.
        /// </summary>
        public byte Document_Kind { get; set; }
        public long Document_Number { get; set; }
        public long Document_FNumber { get; set; }
        /// <summary>
        /// Left as DateTime.MinValue when the column is DBNull, because the property is not
        /// nullable.
        /// </summary>
        public DateTime Document_Date { get; set; }
        public string Document_Description { get; set; }
        public bool Document_Cancel { get; set; }
        public bool Document_Archive { get; set; }
        public decimal Document_Fare { get; set; }
        public decimal Document_Prepayment { get; set; }
        public decimal Document_Discount { get; set; }
        /// <summary>
        /// An int read with Convert.ToInt32, kept apart from the decimal Document_Discount. No code
        /// here derives one from the other.
        /// </summary>
        public int Document_PercDiscount { get; set; }
        public byte Document_ReceiveType { get; set; }
        public byte Document_ReceiveStatus { get; set; }
        public string Document_TrackingCode { get; set; }
        public bool Document_Ok { get; set; }
        public bool Document_FromWeb { get; set; }
        /// <summary>
        /// Customer_FName and Customer_LName come from columns returned alongside the document by
        /// the list and single-row procedures. Neither one is a filter parameter.
        /// </summary>
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }


        #region Document's details
        /// <summary>
        /// Filled only by SelectDocumentPrices. The list and single-row mappers never read these
        /// columns, so the amounts stay 0 on objects from those methods.
        /// </summary>
        public decimal Document_FinalPrice { get; set; }
        public decimal Document_DetailsPrice { get; set; }
        public decimal Document_DetailsDiscount { get; set; }
        public decimal Document_DetailsTax { get; set; }
        public decimal Document_DetailsReturn { get; set; }
        public decimal Document_Remain { get; set; }
        public decimal Document_Paid { get; set; }
        public decimal Document_Return { get; set; }
        #endregion

        #region Other Linked Tables
        /// <summary>
        /// Filled from name columns returned with the document. Branch_Name is read only by
        /// SelectAllDocuments, so it remains null on objects from SelectDocuments.
        /// </summary>
        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
        
        public string Department_Name { get; set; }
        public string Branch_Name { get; set; }
        #endregion

        /// <summary>
        /// Returns one page of documents for a branch. The branch is always sent. Every other
        /// filter is sent only when it is non-null, so a null argument is simply not passed to the
        /// procedure. PageNo and RowCount are passed through unchanged, and the paging itself
        /// happens inside the procedure.
        /// </summary>
        public static List<Documents> SelectAllDocuments(int PageNo, int RowCount, long Document_Branch_Ref,
            bool? Document_Ok = null,
            long? Document_Customer_Ref = null,
            long? Document_Year_Ref = null,
            long? Document_Storage_Ref = null,
            long? Document_DocumentKind_Ref = null,
            byte? Document_Kind = null,
            long? Document_Department_Ref = null,
            long? Document_Term_Ref = null
            )
        {
            List<Documents> rptList = new List<Documents>();

            // A fresh connection is made per call and no connection is shared between the static
            // methods, so the methods need no particular call order.
            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllDocuments", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref);

            // Leaving the parameter out, rather than passing DBNull, keeps a null argument from
            // being read as a filter value. For example, Document_Ok null sends no @Document_Ok at
            // all, while false sends a bit value of false.
            if (Document_Ok != null)
                cmd.Parameters.AddWithValue("@Document_Ok", Document_Ok);

            if (Document_Customer_Ref != null)
                cmd.Parameters.AddWithValue("@Document_Customer_Ref", Document_Customer_Ref);
            
            if (Document_Year_Ref != null)
                cmd.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            
            if (Document_Storage_Ref != null)
                cmd.Parameters.AddWithValue("@Document_Storage_Ref", Document_Storage_Ref);

            if (Document_DocumentKind_Ref != null)
                cmd.Parameters.AddWithValue("@Document_DocumentKind_Ref", Document_DocumentKind_Ref);

            // Document_Kind is a byte?, so once it has a value AddWithValue types the parameter as
            // TinyInt.
            if (Document_Kind != null)
                cmd.Parameters.AddWithValue("@Document_Kind", Document_Kind);

            if (Document_Department_Ref != null)
                cmd.Parameters.AddWithValue("@Document_Department_Ref", Document_Department_Ref);

            if (Document_Term_Ref != null)
                cmd.Parameters.AddWithValue("@Document_Term_Ref", Document_Term_Ref);
            
            // The paging values come after the filters, but for a stored procedure call parameters
            // are matched by name, so their order here does not matter.
            cmd.Parameters.AddWithValue("@PageNo", PageNo);
            cmd.Parameters.AddWithValue("@RowCount", RowCount);

            conn.Open();
            // Rows are read forward-only. An empty result leaves the loop unentered and returns an
            // empty list, not null.
            SqlDataReader dr = cmd.ExecuteReader();
            while (dr.Read())
            {
                // A new instance is made per row. Every column below is looked up by name, so a
                // column missing from the procedure's result set throws IndexOutOfRangeException
                // instead of leaving the property unset.
                Documents rpt = new Documents();

                // Each DBNull check leaves the property at its default: 0 for numbers, false for
                // flags, null for strings and nullable references. For example, a row with
                // Document_Fare NULL and Document_Storage_Ref NULL yields Document_Fare 0 and
                // Document_Storage_Ref null.
                if (dr["Document_Kind"] != DBNull.Value)
                    rpt.Document_Kind = Convert.ToByte(dr["Document_Kind"]);

                if (dr["Document_ReceiveType"] != DBNull.Value)
                    rpt.Document_ReceiveType = Convert.ToByte(dr["Document_ReceiveType"]);

                if (dr["Document_ReceiveStatus"] != DBNull.Value)
                    rpt.Document_ReceiveStatus = Convert.ToByte(dr["Document_ReceiveStatus"]);

                if (dr["Document_PercDiscount"] != DBNull.Value)
                    rpt.Document_PercDiscount = Convert.ToInt32(dr["Document_PercDiscount"]);

                if (dr["Document_Fare"] != DBNull.Value)
                    rpt.Document_Fare = Convert.ToDecimal(dr["Document_Fare"]);

                if (dr["Document_Prepayment"] != DBNull.Value)
                    rpt.Document_Prepayment = Convert.ToDecimal(dr["Document_Prepayment"]);

                if (dr["Document_Discount"] != DBNull.Value)
                    rpt.Document_Discount = Convert.ToDecimal(dr["Document_Discount"]);

                if (dr["Document_Date"] != DBNull.Value)
                    rpt.Document_Date = Convert.ToDateTime(dr["Document_Date"]);

                if (dr["Document_Cancel"] != DBNull.Value)
                    rpt.Document_Cancel = Convert.ToBoolean(dr["Document_Cancel"]);

                if (dr["Document_Archive"] != DBNull.Value)
                    rpt.Document_Archive = Convert.ToBoolean(dr["Document_Archive"]);

                if (dr["Document_ID"] != DBNull.Value)
                    rpt.Document_ID = Convert.ToInt64(dr["Document_ID"]);

                if (dr["Document_Branch_Ref"] != DBNull.Value)
                    rpt.Document_Branch_Ref = Convert.ToInt64(dr["Document_Branch_Ref"]);

                if (dr["Document_Year_Ref"] != DBNull.Value)
                    rpt.Document_Year_Ref = Convert.ToInt64(dr["Document_Year_Ref"]);

                // Assigning the Int64 to the long? property gives it a value. Only the DBNull
                // branch keeps it null.
                if (dr["Document_Storage_Ref"] != DBNull.Value)
                    rpt.Document_Storage_Ref = Convert.ToInt64(dr["Document_Storage_Ref"]);

                if (dr["Document_DocumentKind_Ref"] != DBNull.Value)
                    rpt.Document_DocumentKind_Ref = Convert.ToInt64(dr["Document_DocumentKind_Ref"]);

                if (dr["Document_Customer_Ref"] != DBNull.Value)
                    rpt.Document_Customer_Ref = Convert.ToInt64(dr["Document_Customer_Ref"]);

                if (dr["Document_Department_Ref"] != DBNull.Value)
                    rpt.Document_Department_Ref = Convert.ToInt64(dr["Document_Department_Ref"]);

                if (dr["Document_Term_Ref"] != DBNull.Value)
                    rpt.Document_Term_Ref = Convert.ToInt64(dr["Document_Term_Ref"]);

                if (dr["Document_Registration_Ref"] != DBNull.Value)
                    rpt.Document_Registration_Ref = Convert.ToInt64(dr["Document_Registration_Ref"]);

                if (dr["Document_WaitingList_Ref"] != DBNull.Value)
                    rpt.Document_WaitingList_Ref = Convert.ToInt64(dr["Document_WaitingList_Ref"]);

                if (dr["Document_User_Ref"] != DBNull.Value)
                    rpt.Document_User_Ref = Convert.ToInt64(dr["Document_User_Ref"]);

                if (dr["Document_Document_Ref"] != DBNull.Value)
                    rpt.Document_Document_Ref = Convert.ToInt64(dr["Document_Document_Ref"]);

                if (dr["Document_Order_Ref"] != DBNull.Value)
                    rpt.Document_Order_Ref = Convert.ToInt64(dr["Document_Order_Ref"]);

                if (dr["Document_Number"] != DBNull.Value)
                    rpt.Document_Number = Convert.ToInt64(dr["Document_Number"]);

                if (dr["Document_FNumber"] != DBNull.Value)
                    rpt.Document_FNumber = Convert.ToInt64(dr["Document_FNumber"]);

                // A DBNull text column keeps the property null, not an empty string.
                if (dr["Document_Description"] != DBNull.Value)
                    rpt.Document_Description = Convert.ToString(dr["Document_Description"]);

                if (dr["Document_TrackingCode"] != DBNull.Value)
                    rpt.Document_TrackingCode = Convert.ToString(dr["Document_TrackingCode"]);

                if (dr["Document_Ok"] != DBNull.Value)
                    rpt.Document_Ok = Convert.ToBoolean(dr["Document_Ok"]);

                if (dr["Document_FromWeb"] != DBNull.Value)
                    rpt.Document_FromWeb = Convert.ToBoolean(dr["Document_FromWeb"]);

                if (dr["Customer_FName"] != DBNull.Value)
                    rpt.Customer_FName = Convert.ToString(dr["Customer_FName"]);

                if (dr["Customer_LName"] != DBNull.Value)
                    rpt.Customer_LName = Convert.ToString(dr["Customer_LName"]);

                if (dr["Term_Name"] != DBNull.Value)
                    rpt.Term_Name = Convert.ToString(dr["Term_Name"]);

                if (dr["Term_LName"] != DBNull.Value)
                    rpt.Term_LName = Convert.ToString(dr["Term_LName"]);

                if (dr["Department_Name"] != DBNull.Value)
                    rpt.Department_Name = Convert.ToString(dr["Department_Name"]);

                if (dr["Branch_Name"] != DBNull.Value)
                    rpt.Branch_Name = Convert.ToString(dr["Branch_Name"]);

                rptList.Add(rpt);
            }
            // The reader is closed before the connection because the reader holds it. The list is
            // complete by this point.
            dr.Close();
            conn.Close();

            return rptList;
        }

        /// <summary>
        /// Counts the rows matching the same filters as SelectAllDocuments but without PageNo or
        /// RowCount, so the total covers all pages. With a count of 45 and a RowCount of 20, a
        /// caller would need three pages holding 20, 20 and 5 rows.
        /// </summary>
        public static int SelectAllDocumentsCount(long Document_Branch_Ref,
            bool? Document_Ok = null,
            long? Document_Customer_Ref = null,
            long? Document_Year_Ref = null,
            long? Document_Storage_Ref = null,
            long? Document_DocumentKind_Ref = null,
            byte? Document_Kind = null,
            long? Document_Department_Ref = null,
            long? Document_Term_Ref = null
            )
        {
            // Stays 0 when the procedure returns no row.
            int Result = 0;

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectAllDocumentsCount", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref);

            if (Document_Ok != null)
                cmd.Parameters.AddWithValue("@Document_Ok", Document_Ok);

            if (Document_Customer_Ref != null)
                cmd.Parameters.AddWithValue("@Document_Customer_Ref", Document_Customer_Ref);

            if (Document_Year_Ref != null)
                cmd.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);

            if (Document_Storage_Ref != null)
                cmd.Parameters.AddWithValue("@Document_Storage_Ref", Document_Storage_Ref);

            if (Document_DocumentKind_Ref != null)
                cmd.Parameters.AddWithValue("@Document_DocumentKind_Ref", Document_DocumentKind_Ref);

            if (Document_Kind != null)
                cmd.Parameters.AddWithValue("@Document_Kind", Document_Kind);

            if (Document_Department_Ref != null)
                cmd.Parameters.AddWithValue("@Document_Department_Ref", Document_Department_Ref);

            if (Document_Term_Ref != null)
                cmd.Parameters.AddWithValue("@Document_Term_Ref", Document_Term_Ref);

            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                // Only the first column of the first row is read, whatever its name.
                // Convert.ToInt32 throws if that value is DBNull or lies outside the Int32 range.
                Result = Convert.ToInt32(dr[0]);
            }
            dr.Close();
            conn.Close();

            return Result;
        }


        /// <summary>
        /// Loads one document by ID. The result is never null. When no row matches, the caller gets
        /// a new object holding default values, with Document_ID left at 0.
        /// </summary>
        public static Documents SelectDocuments(long Document_ID)
        {
            Documents rpt = new Documents();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectDocuments", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Document_ID", Document_ID);

            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            // Only the first row is mapped. Any further rows returned for the ID are ignored.
            if (dr.Read())
            {
                if (dr["Document_Kind"] != DBNull.Value)
                    rpt.Document_Kind = Convert.ToByte(dr["Document_Kind"]);

                if (dr["Document_ReceiveType"] != DBNull.Value)
                    rpt.Document_ReceiveType = Convert.ToByte(dr["Document_ReceiveType"]);

                if (dr["Document_ReceiveStatus"] != DBNull.Value)
                    rpt.Document_ReceiveStatus = Convert.ToByte(dr["Document_ReceiveStatus"]);

                if (dr["Document_PercDiscount"] != DBNull.Value)
                    rpt.Document_PercDiscount = Convert.ToInt32(dr["Document_PercDiscount"]);

                if (dr["Document_Fare"] != DBNull.Value)
                    rpt.Document_Fare = Convert.ToDecimal(dr["Document_Fare"]);

                if (dr["Document_Prepayment"] != DBNull.Value)
                    rpt.Document_Prepayment = Convert.ToDecimal(dr["Document_Prepayment"]);

                if (dr["Document_Discount"] != DBNull.Value)
                    rpt.Document_Discount = Convert.ToDecimal(dr["Document_Discount"]);

                if (dr["Document_Date"] != DBNull.Value)
                    rpt.Document_Date = Convert.ToDateTime(dr["Document_Date"]);

                if (dr["Document_Cancel"] != DBNull.Value)
                    rpt.Document_Cancel = Convert.ToBoolean(dr["Document_Cancel"]);

                if (dr["Document_Archive"] != DBNull.Value)
                    rpt.Document_Archive = Convert.ToBoolean(dr["Document_Archive"]);

                if (dr["Document_ID"] != DBNull.Value)
                    rpt.Document_ID = Convert.ToInt64(dr["Document_ID"]);

                if (dr["Document_Branch_Ref"] != DBNull.Value)
                    rpt.Document_Branch_Ref = Convert.ToInt64(dr["Document_Branch_Ref"]);

                if (dr["Document_Year_Ref"] != DBNull.Value)
                    rpt.Document_Year_Ref = Convert.ToInt64(dr["Document_Year_Ref"]);

                if (dr["Document_Storage_Ref"] != DBNull.Value)
                    rpt.Document_Storage_Ref = Convert.ToInt64(dr["Document_Storage_Ref"]);

                if (dr["Document_DocumentKind_Ref"] != DBNull.Value)
                    rpt.Document_DocumentKind_Ref = Convert.ToInt64(dr["Document_DocumentKind_Ref"]);

                if (dr["Document_Customer_Ref"] != DBNull.Value)
                    rpt.Document_Customer_Ref = Convert.ToInt64(dr["Document_Customer_Ref"]);

                if (dr["Document_Department_Ref"] != DBNull.Value)
                    rpt.Document_Department_Ref = Convert.ToInt64(dr["Document_Department_Ref"]);

                if (dr["Document_Term_Ref"] != DBNull.Value)
                    rpt.Document_Term_Ref = Convert.ToInt64(dr["Document_Term_Ref"]);

                if (dr["Document_Registration_Ref"] != DBNull.Value)
                    rpt.Document_Registration_Ref = Convert.ToInt64(dr["Document_Registration_Ref"]);

                if (dr["Document_WaitingList_Ref"] != DBNull.Value)
                    rpt.Document_WaitingList_Ref = Convert.ToInt64(dr["Document_WaitingList_Ref"]);

                if (dr["Document_User_Ref"] != DBNull.Value)
                    rpt.Document_User_Ref = Convert.ToInt64(dr["Document_User_Ref"]);

                if (dr["Document_Document_Ref"] != DBNull.Value)
                    rpt.Document_Document_Ref = Convert.ToInt64(dr["Document_Document_Ref"]);

                if (dr["Document_Order_Ref"] != DBNull.Value)
                    rpt.Document_Order_Ref = Convert.ToInt64(dr["Document_Order_Ref"]);

                if (dr["Document_Number"] != DBNull.Value)
                    rpt.Document_Number = Convert.ToInt64(dr["Document_Number"]);

                if (dr["Document_FNumber"] != DBNull.Value)
                    rpt.Document_FNumber = Convert.ToInt64(dr["Document_FNumber"]);

                if (dr["Document_Description"] != DBNull.Value)
                    rpt.Document_Description = Convert.ToString(dr["Document_Description"]);

                if (dr["Document_TrackingCode"] != DBNull.Value)
                    rpt.Document_TrackingCode = Convert.ToString(dr["Document_TrackingCode"]);

                if (dr["Document_Ok"] != DBNull.Value)
                    rpt.Document_Ok = Convert.ToBoolean(dr["Document_Ok"]);

                if (dr["Document_FromWeb"] != DBNull.Value)
                    rpt.Document_FromWeb = Convert.ToBoolean(dr["Document_FromWeb"]);

                if (dr["Customer_FName"] != DBNull.Value)
                    rpt.Customer_FName = Convert.ToString(dr["Customer_FName"]);

                if (dr["Customer_LName"] != DBNull.Value)
                    rpt.Customer_LName = Convert.ToString(dr["Customer_LName"]);



                if (dr["Term_Name"] != DBNull.Value)
                    rpt.Term_Name = Convert.ToString(dr["Term_Name"]);

                if (dr["Term_LName"] != DBNull.Value)
                    rpt.Term_LName = Convert.ToString(dr["Term_LName"]);

                // Department_Name is the last column read here. Branch_Name is not mapped in this
                // method, unlike the list method.
                if (dr["Department_Name"] != DBNull.Value)
                    rpt.Department_Name = Convert.ToString(dr["Department_Name"]);
                

            }
            // The reader is closed first, then the connection, whether or not a row was found.
            dr.Close();
            conn.Close();

            return rpt;
        }


        /// <summary>
        /// Runs the same SelectDocuments procedure but returns the raw rows as a DataTable. Every
        /// column the procedure returns is therefore available, including ones with no matching
        /// property. An unmatched ID gives a table with no rows instead of a default object.
        /// </summary>
        public static DataTable SelectDocumentsDT(long Document_ID)
        {
            // The table name is fixed to the procedure name, whatever ID is requested.
            DataTable dt = new DataTable("SelectDocuments");

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectDocuments", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Document_ID", Document_ID);

            SqlDataAdapter da = new SqlDataAdapter(cmd);
            // Fill opens and closes a connection on its own when the connection starts closed.
            // Because the connection is opened here, Fill leaves it open, and the explicit Close
            // below is what releases it.
            conn.Open();
            da.Fill(dt);
            conn.Close();

            return dt;
        }


        /// <summary>
        /// Returns FinalPrice and Remain properties
        /// </summary>
        /// <param name="Document_ID"></param>
        /// <returns>Documents object</returns>
        public static Documents SelectDocumentPrices(long Document_ID)
        {
            // Only the eight amount properties and Document_ID are set from the procedure's row.
            // All other properties keep their defaults, and an unmatched ID yields every amount as
            // 0.
            Documents rpt = new Documents();

            SqlConnection conn = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand cmd = new SqlCommand("SelectDocumentPrices", conn);
            cmd.CommandType = CommandType.StoredProcedure;
            cmd.Parameters.AddWithValue("@Document_ID", Document_ID);

            conn.Open();
            SqlDataReader dr = cmd.ExecuteReader();
            if (dr.Read())
            {
                // Each amount is mapped on its own. A NULL Document_Paid, for example, becomes 0m,
                // the same as a stored zero.
                if (dr["Document_FinalPrice"] != DBNull.Value)
                    rpt.Document_FinalPrice = Convert.ToDecimal(dr["Document_FinalPrice"]);

                if (dr["Document_DetailsPrice"] != DBNull.Value)
                    rpt.Document_DetailsPrice = Convert.ToDecimal(dr["Document_DetailsPrice"]);

                if (dr["Document_DetailsDiscount"] != DBNull.Value)
                    rpt.Document_DetailsDiscount = Convert.ToDecimal(dr["Document_DetailsDiscount"]);

                if (dr["Document_DetailsTax"] != DBNull.Value)
                    rpt.Document_DetailsTax = Convert.ToDecimal(dr["Document_DetailsTax"]);

                if (dr["Document_DetailsReturn"] != DBNull.Value)
                    rpt.Document_DetailsReturn = Convert.ToDecimal(dr["Document_DetailsReturn"]);

                if (dr["Document_Paid"] != DBNull.Value)
                    rpt.Document_Paid = Convert.ToDecimal(dr["Document_Paid"]);

                if (dr["Document_Return"] != DBNull.Value)
                    rpt.Document_Return = Convert.ToDecimal(dr["Document_Return"]);

                if (dr["Document_Remain"] != DBNull.Value)
                    rpt.Document_Remain = Convert.ToDecimal(dr["Document_Remain"]);

                // Document_ID is read from the result instead of the argument, so it stays 0 when
                // no row is returned.
                if (dr["Document_ID"] != DBNull.Value)
                    rpt.Document_ID = Convert.ToInt64(dr["Document_ID"]);

            }
            // Closing happens after at most one row has been read. Any further rows the procedure
            // returned are discarded.
            dr.Close();
            conn.Close();

            return rpt;
        }
    }


}
