/*
 * Runs a filtered, paged document report through SQL Server stored procedures and hands back the
 * rows in one of three shapes: a single count, a list of DocumentReport objects, or a raw
 * DataTable. Each of the three static methods builds its own command against the
 * "DefaultConnection" connection string, opens a connection, reads, and closes it again, so no
 * state is shared between calls and they can be called in any order. The three required filters
 * are always sent, while every optional filter is added as a parameter only when the caller
 * supplies a non-null value. The list and DataTable methods call the same procedure with @PageNo
 * and @RowCount, and the list method also returns the overall match count through its ref
 * argument.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using System.Collections.Generic;

namespace QuameTia
{
    /// <summary>
    /// Row model for one report line; its property names match the result-set column names that
    /// SelectAllDocumentReport reads by name, and one instance is created per returned row.
    /// </summary>
    public class DocumentReport
    {
        /// <summary>
        /// When a column arrives as DBNull the property is simply not assigned, so value-typed
        /// fields keep their CLR defaults: 0 for byte, int, long and decimal, false for bool,
        /// DateTime.MinValue for dates.
        /// </summary>
        public byte Document_Kind { get; set; }
        public byte Document_ReceiveType { get; set; }
        public byte Document_ReceiveStatus { get; set; }
        /// <summary>
        /// Unlike the money fields below, this one is an int and is read with Convert.ToInt32.
        /// </summary>
        public int Document_PercDiscount { get; set; }
        /// <summary>
        /// Money amounts are decimal and read with Convert.ToDecimal; a DBNull amount leaves 0m, so
        /// a zero here cannot be told apart from a missing value.
        /// </summary>
        public decimal Document_Fare { get; set; }
        public decimal Document_Prepayment { get; set; }
        public decimal Document_Discount { get; set; }
        public decimal Document_DetailsDiscount { get; set; }
        public decimal Document_DetailsPrice { get; set; }
        public decimal Document_DetailsTax { get; set; }
        public decimal Document_DetailsReturn { get; set; }
        public decimal Document_FinalPrice { get; set; }
        public decimal Document_Paid { get; set; }
        public decimal Document_Remain { get; set; }
        public decimal Document_Return { get; set; }
        /// <summary>
        /// Non-nullable, so a row without a date shows DateTime.MinValue instead of null.
        /// </summary>
        public DateTime Document_Date { get; set; }
        public bool Document_Cancel { get; set; }
        public bool Document_Archive { get; set; }
        /// <summary>
        /// Non-nullable long references such as this one become 0 when the column is DBNull.
        /// </summary>
        public long Document_ID { get; set; }
        public long Document_Branch_Ref { get; set; }
        public long Document_Year_Ref { get; set; }
        /// <summary>
        /// Nullable references like this one stay null when the column is DBNull, which lets
        /// callers tell "no storage" from storage 0.
        /// </summary>
        public long? Document_Storage_Ref { get; set; }
        public long Document_DocumentKind_Ref { get; set; }
        public long Document_FNumber { get; set; }
        public long? Document_Customer_Ref { get; set; }
        public long? Document_Department_Ref { get; set; }
        public long? Document_Term_Ref { get; set; }
        public long? Document_Registration_Ref { get; set; }
        public long? Document_WaitingList_Ref { get; set; }
        public long Document_User_Ref { get; set; }
        public long? Document_Document_Ref { get; set; }
        public long? Document_Order_Ref { get; set; }
        public long Document_Number { get; set; }
        /// <summary>
        /// String fields stay null when the column is DBNull; Convert.ToString is applied only to
        /// non-null values.
        /// </summary>
        public string Document_Description { get; set; }
        public string Document_TrackingCode { get; set; }
        public bool Document_Ok { get; set; }
        public bool Document_FromWeb { get; set; }
        /// <summary>
        /// These joined fields come from columns with the same names in the procedure's result set;
        /// the name-based indexer throws IndexOutOfRangeException if the procedure stops returning
        /// any of them.
        /// </summary>
        public string Customer_FName { get; set; }
        public string Customer_LName { get; set; }
        public string Customer_Address { get; set; }
        public string Customer_Phone { get; set; }
        public string Term_Name { get; set; }
        public string Term_LName { get; set; }
        public string Department_Name { get; set; }
        public string Branch_Name { get; set; }

        /// <summary>
        /// Returns how many documents match the filters, with no paging parameters: it runs
        /// SelectAllDocumentReportCount and reads the first column of the first row, returning 0
        /// when the procedure yields no row.
        /// </summary>
        public static int SelectAllDocumentReportCount(long Branch_Company_Ref, long Document_Year_Ref, string Document_DocumentKind_Ref, long? Document_Branch_Ref = default(long?), long? Document_Department_Ref = default(long?), long? Document_Term_Ref = default(long?), long? Class_Course_Ref = default(long?), long? Document_Storage_Ref = default(long?), long? Stuff_StuffGroup_Ref = default(long?), long? DocumentDtl_Stuff_Ref = default(long?), long? Document_Customer_Ref = default(long?), DateTime? Document_DateFrom = default(DateTime?), DateTime? Document_DateTo = default(DateTime?), long? Document_NumberFrom = default(long?), long? Document_NumberTo = default(long?), string Document_Description = default(string), string Invoice_Remain = default(string))
        {
            int TotalCount = 0;
            // ConnectionStrings["DefaultConnection"] returns null when that entry is missing from
            // configuration, so the .ConnectionString access would then throw
            // NullReferenceException.
            SqlConnection sqlCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCom = new SqlCommand("SelectAllDocumentReportCount", sqlCon);
            sqlCom.CommandType = CommandType.StoredProcedure;
            // These three parameters are added on every call, whatever their values; only the ones
            // after them are conditional.
            sqlCom.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            sqlCom.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            // Passed as a string, unlike the long references, so it reaches the procedure exactly
            // as the caller formatted it.
            sqlCom.Parameters.AddWithValue("@Document_DocumentKind_Ref", Document_DocumentKind_Ref);
            // A null optional filter adds no parameter at all, so the procedure receives only the
            // filters the caller set; AddWithValue infers the SQL type from the boxed value (long
            // to bigint, DateTime to datetime, string to nvarchar).
            if (Document_Branch_Ref != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref);
            }
            if (Document_Department_Ref != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_Department_Ref", Document_Department_Ref);
            }
            if (Document_Term_Ref != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_Term_Ref", Document_Term_Ref);
            }
            if (Class_Course_Ref != null)
            {
                sqlCom.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }
            if (Document_Storage_Ref != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_Storage_Ref", Document_Storage_Ref);
            }
            if (Stuff_StuffGroup_Ref != null)
            {
                sqlCom.Parameters.AddWithValue("@Stuff_StuffGroup_Ref", Stuff_StuffGroup_Ref);
            }
            if (DocumentDtl_Stuff_Ref != null)
            {
                sqlCom.Parameters.AddWithValue("@DocumentDtl_Stuff_Ref", DocumentDtl_Stuff_Ref);
            }
            if (Document_Customer_Ref != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_Customer_Ref", Document_Customer_Ref);
            }
            // The two date bounds are independent: sending only DateFrom, for example, gives a
            // range with no upper end.
            if (Document_DateFrom != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_DateFrom", Document_DateFrom);
            }
            if (Document_DateTo != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_DateTo", Document_DateTo);
            }
            // The number bounds follow the same pattern as the dates, each sent only when
            // supplied.
            if (Document_NumberFrom != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_NumberFrom", Document_NumberFrom);
            }
            if (Document_NumberTo != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_NumberTo", Document_NumberTo);
            }
            if (Document_Description != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_Description", Document_Description);
            }
            // Sent as a string rather than a number.
            if (Invoice_Remain != null)
            {
                sqlCom.Parameters.AddWithValue("@Invoice_Remain", Invoice_Remain);
            }
            // The connection opens only after every parameter is in place, and the reader is
            // closed before the connection.
            sqlCon.Open();
            SqlDataReader dr = sqlCom.ExecuteReader();
            // Only one value is read; extra rows or columns are ignored, and with no row
            // TotalCount keeps its initial 0.
            if (dr.Read())
            {
                TotalCount = Convert.ToInt32(dr[0]);
            }
            dr.Close();
            sqlCon.Close();
            return TotalCount;
        }

        public static List<DocumentReport> SelectAllDocumentReport(int PageNo, int RowCount, ref int TotalCount, long Branch_Company_Ref, long Document_Year_Ref, string Document_DocumentKind_Ref, long? Document_Branch_Ref = default(long?), long? Document_Department_Ref = default(long?), long? Document_Term_Ref = default(long?), long? Class_Course_Ref = default(long?), long? Document_Storage_Ref = default(long?), long? Stuff_StuffGroup_Ref = default(long?), long? DocumentDtl_Stuff_Ref = default(long?), long? Document_Customer_Ref = default(long?), DateTime? Document_DateFrom = default(DateTime?), DateTime? Document_DateTo = default(DateTime?), long? Document_NumberFrom = default(long?), long? Document_NumberTo = default(long?), string Document_Description = default(string), string Invoice_Remain = default(string))
        {
            List<DocumentReport> lstDoc = new List<DocumentReport>();
            // Each call builds and opens its own connection, independent of the count method's.
            SqlConnection sqlCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCom = new SqlCommand("SelectAllDocumentReport", sqlCon);
            sqlCom.CommandType = CommandType.StoredProcedure;
            sqlCom.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            sqlCom.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            sqlCom.Parameters.AddWithValue("@Document_DocumentKind_Ref", Document_DocumentKind_Ref);
            if (Document_Branch_Ref != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref);
            }
            if (Document_Department_Ref != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_Department_Ref", Document_Department_Ref);
            }
            if (Document_Term_Ref != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_Term_Ref", Document_Term_Ref);
            }
            if (Class_Course_Ref != null)
            {
                sqlCom.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }
            if (Document_Storage_Ref != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_Storage_Ref", Document_Storage_Ref);
            }
            if (Stuff_StuffGroup_Ref != null)
            {
                sqlCom.Parameters.AddWithValue("@Stuff_StuffGroup_Ref", Stuff_StuffGroup_Ref);
            }
            if (DocumentDtl_Stuff_Ref != null)
            {
                sqlCom.Parameters.AddWithValue("@DocumentDtl_Stuff_Ref", DocumentDtl_Stuff_Ref);
            }
            if (Document_Customer_Ref != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_Customer_Ref", Document_Customer_Ref);
            }
            if (Document_DateFrom != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_DateFrom", Document_DateFrom);
            }
            if (Document_DateTo != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_DateTo", Document_DateTo);
            }
            if (Document_NumberFrom != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_NumberFrom", Document_NumberFrom);
            }
            if (Document_NumberTo != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_NumberTo", Document_NumberTo);
            }
            if (Document_Description != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_Description", Document_Description);
            }
            if (Invoice_Remain != null)
            {
                sqlCom.Parameters.AddWithValue("@Invoice_Remain", Invoice_Remain);
            }
            // Paging parameters are always sent, after the filters; how PageNo is numbered and how
            // RowCount limits the page is decided inside the procedure.
            sqlCom.Parameters.AddWithValue("@PageNo", PageNo);
            sqlCom.Parameters.AddWithValue("@RowCount", RowCount);
            sqlCon.Open();
            SqlDataReader dr = sqlCom.ExecuteReader();

            // Each row becomes a new object; every column is compared with DBNull.Value before
            // conversion because the Convert methods would throw on DBNull.
            while (dr.Read())
            {

                // A fresh instance per row keeps list entries independent of each other.
                DocumentReport doc = new DocumentReport();
                if (dr["Document_Kind"] != DBNull.Value)
                {
                    // Byte fields use Convert.ToByte, which throws OverflowException for a value
                    // outside 0 to 255.
                    doc.Document_Kind = Convert.ToByte(dr["Document_Kind"]);
                }
                if (dr["Document_ReceiveType"] != DBNull.Value)
                {
                    doc.Document_ReceiveType = Convert.ToByte(dr["Document_ReceiveType"]);
                }
                if (dr["Document_ReceiveStatus"] != DBNull.Value)
                {
                    doc.Document_ReceiveStatus = Convert.ToByte(dr["Document_ReceiveStatus"]);
                }
                if (dr["Document_PercDiscount"] != DBNull.Value)
                {
                    doc.Document_PercDiscount = Convert.ToInt32(dr["Document_PercDiscount"]);
                }
                if (dr["Document_Fare"] != DBNull.Value)
                {
                    doc.Document_Fare = Convert.ToDecimal(dr["Document_Fare"]);
                }
                if (dr["Document_Prepayment"] != DBNull.Value)
                {
                    doc.Document_Prepayment = Convert.ToDecimal(dr["Document_Prepayment"]);
                }
                if (dr["Document_Discount"] != DBNull.Value)
                {
                    doc.Document_Discount = Convert.ToDecimal(dr["Document_Discount"]);
                }
                if (dr["Document_DetailsDiscount"] != DBNull.Value)
                {
                    doc.Document_DetailsDiscount = Convert.ToDecimal(dr["Document_DetailsDiscount"]);
                }
                if (dr["Document_DetailsPrice"] != DBNull.Value)
                {
                    doc.Document_DetailsPrice = Convert.ToDecimal(dr["Document_DetailsPrice"]);
                }
                if (dr["Document_DetailsTax"] != DBNull.Value)
                {
                    doc.Document_DetailsTax = Convert.ToDecimal(dr["Document_DetailsTax"]);
                }
                if (dr["Document_DetailsReturn"] != DBNull.Value)
                {
                    doc.Document_DetailsReturn = Convert.ToDecimal(dr["Document_DetailsReturn"]);
                }
                if (dr["Document_FinalPrice"] != DBNull.Value)
                {
                    doc.Document_FinalPrice = Convert.ToDecimal(dr["Document_FinalPrice"]);
                }
                if (dr["Document_Paid"] != DBNull.Value)
                {
                    doc.Document_Paid = Convert.ToDecimal(dr["Document_Paid"]);
                }
                if (dr["Document_Remain"] != DBNull.Value)
                {
                    doc.Document_Remain = Convert.ToDecimal(dr["Document_Remain"]);
                }
                if (dr["Document_Return"] != DBNull.Value)
                {
                    doc.Document_Return = Convert.ToDecimal(dr["Document_Return"]);
                }
                if (dr["Document_Date"] != DBNull.Value)
                {
                    // Convert.ToDateTime takes the provider's datetime value as it is, with no
                    // time-zone adjustment.
                    doc.Document_Date = Convert.ToDateTime(dr["Document_Date"]);
                }
                if (dr["Document_Cancel"] != DBNull.Value)
                {
                    doc.Document_Cancel = Convert.ToBoolean(dr["Document_Cancel"]);
                }
                if (dr["Document_Archive"] != DBNull.Value)
                {
                    doc.Document_Archive = Convert.ToBoolean(dr["Document_Archive"]);
                }
                // Every reference column, including the nullable ones, is read through
                // Convert.ToInt64.
                if (dr["Document_ID"] != DBNull.Value)
                {
                    doc.Document_ID = Convert.ToInt64(dr["Document_ID"]);
                }
                if (dr["Document_Branch_Ref"] != DBNull.Value)
                {
                    doc.Document_Branch_Ref = Convert.ToInt64(dr["Document_Branch_Ref"]);
                }
                if (dr["Document_Year_Ref"] != DBNull.Value)
                {
                    doc.Document_Year_Ref = Convert.ToInt64(dr["Document_Year_Ref"]);
                }
                if (dr["Document_Storage_Ref"] != DBNull.Value)
                {
                    doc.Document_Storage_Ref = Convert.ToInt64(dr["Document_Storage_Ref"]);
                }
                if (dr["Document_DocumentKind_Ref"] != DBNull.Value)
                {
                    doc.Document_DocumentKind_Ref = Convert.ToInt64(dr["Document_DocumentKind_Ref"]);
                }
                if (dr["Document_FNumber"] != DBNull.Value)
                {
                    doc.Document_FNumber = Convert.ToInt64(dr["Document_FNumber"]);
                }
                if (dr["Document_Customer_Ref"] != DBNull.Value)
                {
                    doc.Document_Customer_Ref = Convert.ToInt64(dr["Document_Customer_Ref"]);
                }
                if (dr["Document_Department_Ref"] != DBNull.Value)
                {
                    doc.Document_Department_Ref = Convert.ToInt64(dr["Document_Department_Ref"]);
                }
                if (dr["Document_Term_Ref"] != DBNull.Value)
                {
                    doc.Document_Term_Ref = Convert.ToInt64(dr["Document_Term_Ref"]);
                }
                if (dr["Document_Registration_Ref"] != DBNull.Value)
                {
                    doc.Document_Registration_Ref = Convert.ToInt64(dr["Document_Registration_Ref"]);
                }
                if (dr["Document_WaitingList_Ref"] != DBNull.Value)
                {
                    doc.Document_WaitingList_Ref = Convert.ToInt64(dr["Document_WaitingList_Ref"]);
                }
                if (dr["Document_User_Ref"] != DBNull.Value)
                {
                    doc.Document_User_Ref = Convert.ToInt64(dr["Document_User_Ref"]);
                }
                if (dr["Document_Document_Ref"] != DBNull.Value)
                {
                    doc.Document_Document_Ref = Convert.ToInt64(dr["Document_Document_Ref"]);
                }
                if (dr["Document_Order_Ref"] != DBNull.Value)
                {
                    doc.Document_Order_Ref = Convert.ToInt64(dr["Document_Order_Ref"]);
                }
                if (dr["Document_Number"] != DBNull.Value)
                {
                    doc.Document_Number = Convert.ToInt64(dr["Document_Number"]);
                }
                if (dr["Document_Description"] != DBNull.Value)
                {
                    doc.Document_Description = Convert.ToString(dr["Document_Description"]);
                }
                if (dr["Document_TrackingCode"] != DBNull.Value)
                {
                    doc.Document_TrackingCode = Convert.ToString(dr["Document_TrackingCode"]);
                }
                if (dr["Document_Ok"] != DBNull.Value)
                {
                    doc.Document_Ok = Convert.ToBoolean(dr["Document_Ok"]);
                }
                if (dr["Document_FromWeb"] != DBNull.Value)
                {
                    doc.Document_FromWeb = Convert.ToBoolean(dr["Document_FromWeb"]);
                }

                // From here the fields come from joined customer, term, department and branch
                // columns rather than from the document itself.
                if (dr["Customer_FName"] != DBNull.Value)
                {
                    doc.Customer_FName = Convert.ToString(dr["Customer_FName"]);
                }
                if (dr["Customer_LName"] != DBNull.Value)
                {
                    doc.Customer_LName = Convert.ToString(dr["Customer_LName"]);
                }
                if (dr["Customer_Address"] != DBNull.Value)
                {
                    doc.Customer_Address = Convert.ToString(dr["Customer_Address"]);
                }
                if (dr["Customer_Phone"] != DBNull.Value)
                {
                    doc.Customer_Phone = Convert.ToString(dr["Customer_Phone"]);
                }
                if (dr["Term_Name"] != DBNull.Value)
                {
                    doc.Term_Name = Convert.ToString(dr["Term_Name"]);
                }
                if (dr["Term_LName"] != DBNull.Value)
                {
                    doc.Term_LName = Convert.ToString(dr["Term_LName"]);
                }
                if (dr["Department_Name"] != DBNull.Value)
                {
                    doc.Department_Name = Convert.ToString(dr["Department_Name"]);
                }
                if (dr["Branch_Name"] != DBNull.Value)
                {
                    doc.Branch_Name = Convert.ToString(dr["Branch_Name"]);
                }
                // TotalCount is overwritten on every row, so the last row's value wins; if every
                // row of a 10-row page carries 23, the caller receives 23, while with no rows or
                // only DBNull values the caller's incoming value is left unchanged.
                if (dr["TotalCount"] != DBNull.Value)
                {
                    TotalCount = Convert.ToInt32(dr["TotalCount"]);
                }
                // The object is added whether or not any of its columns held data.
                lstDoc.Add(doc);
            }
            dr.Close();
            sqlCon.Close();
            // The whole page is discarded when the count is 0; for instance, a caller passing 0
            // whose rows all carry a DBNull TotalCount gets an empty list even though rows were
            // read, while a caller passing 5 with no rows returned gets an empty list and keeps 5.
            if (TotalCount == 0)
            {
                lstDoc.Clear();
            }

            return lstDoc;
        }


        /// <summary>
        /// Runs the same SelectAllDocumentReport procedure with the same filters and paging but
        /// returns the raw result as a DataTable, so any TotalCount column stays a column instead
        /// of being copied to a ref argument; here the kind reference is optional too, defaulting
        /// to null.
        /// </summary>
        public static DataTable SelectAllDocumentReportDT(int PageNo, int RowCount, long Branch_Company_Ref, long Document_Year_Ref, string Document_DocumentKind_Ref = default(string), long? Document_Branch_Ref = default(long?), long? Document_Department_Ref = default(long?), long? Document_Term_Ref = default(long?), long? Class_Course_Ref = default(long?), long? Document_Storage_Ref = default(long?), long? Stuff_StuffGroup_Ref = default(long?), long? DocumentDtl_Stuff_Ref = default(long?), long? Document_Customer_Ref = default(long?), DateTime? Document_DateFrom = default(DateTime?), DateTime? Document_DateTo = default(DateTime?), long? Document_NumberFrom = default(long?), long? Document_NumberTo = default(long?), string Document_Description = default(string), string Invoice_Remain = default(string))
        {
            // The table's TableName is set to the procedure name; the columns are created by Fill
            // from the result schema.
            DataTable dt = new DataTable("SelectAllDocumentReport");

            SqlConnection sqlCon = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand sqlCom = new SqlCommand("SelectAllDocumentReport", sqlCon);
            sqlCom.CommandType = CommandType.StoredProcedure;
            sqlCom.Parameters.AddWithValue("@Branch_Company_Ref", Branch_Company_Ref);
            sqlCom.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            // Added even when the default null is used, since this line is not inside a null check
            // like the filters after it.
            sqlCom.Parameters.AddWithValue("@Document_DocumentKind_Ref", Document_DocumentKind_Ref);
            if (Document_Branch_Ref != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_Branch_Ref", Document_Branch_Ref);
            }
            if (Document_Department_Ref != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_Department_Ref", Document_Department_Ref);
            }
            if (Document_Term_Ref != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_Term_Ref", Document_Term_Ref);
            }
            if (Class_Course_Ref != null)
            {
                sqlCom.Parameters.AddWithValue("@Class_Course_Ref", Class_Course_Ref);
            }
            if (Document_Storage_Ref != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_Storage_Ref", Document_Storage_Ref);
            }
            if (Stuff_StuffGroup_Ref != null)
            {
                sqlCom.Parameters.AddWithValue("@Stuff_StuffGroup_Ref", Stuff_StuffGroup_Ref);
            }
            if (DocumentDtl_Stuff_Ref != null)
            {
                sqlCom.Parameters.AddWithValue("@DocumentDtl_Stuff_Ref", DocumentDtl_Stuff_Ref);
            }
            if (Document_Customer_Ref != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_Customer_Ref", Document_Customer_Ref);
            }
            if (Document_DateFrom != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_DateFrom", Document_DateFrom);
            }
            if (Document_DateTo != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_DateTo", Document_DateTo);
            }
            if (Document_NumberFrom != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_NumberFrom", Document_NumberFrom);
            }
            if (Document_NumberTo != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_NumberTo", Document_NumberTo);
            }
            if (Document_Description != null)
            {
                sqlCom.Parameters.AddWithValue("@Document_Description", Document_Description);
            }
            if (Invoice_Remain != null)
            {
                sqlCom.Parameters.AddWithValue("@Invoice_Remain", Invoice_Remain);
            }
            sqlCom.Parameters.AddWithValue("@PageNo", PageNo);
            sqlCom.Parameters.AddWithValue("@RowCount", RowCount);
            // The adapter wraps the same command, so the parameters built above are what Fill
            // executes.
            SqlDataAdapter sda = new SqlDataAdapter(sqlCom);
            // Fill would open and close a closed connection on its own; because it is opened here,
            // Fill leaves it open and the explicit Close below is what releases it.
            sqlCon.Open();
            // Unlike the object mapping, DBNull values stay in the cells as DBNull.Value and
            // columns keep the types the provider reports.
            sda.Fill(dt);
            sqlCon.Close();
            return dt;
        }
    }
}
