/*
 * Reads account review figures from SQL Server stored procedures and returns them either as
 * DocumentDetailReview objects or as raw DataTables. Every method is static, opens its own
 * connection from the "DefaultConnection" connection string, runs one of three procedures, and
 * closes the connection before returning, so no state is shared between calls. The Previous pair
 * sends a single date and reads one totals row, the Next pair sends a date range plus optional
 * search filters and reads detail rows, and the NextSum pair sends the same arguments as Next but
 * reads one totals row. Optional arguments become procedure parameters only when they are
 * non-null.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace QuameTia
{
    /// <summary>
    /// Instances are plain data holders: each one is either one detail row from the Next procedure
    /// or one totals row from the Previous or NextSum procedure. Properties not filled from the
    /// reader keep their type defaults: 0 for numbers, DateTime.MinValue for Document_Date, and
    /// null for strings and DocumentDtl_Date.
    /// </summary>
    public class DocumentDetailReview
    {
        public DateTime Document_Date { get; set; }
        public int Document_Number { get; set; }
        public decimal DocumentDtl_Debt { get; set; }
        public decimal DocumentDtl_Demand { get; set; }
        /// <summary>
        /// Read as returned by the procedure and never computed here, so nothing in this class ties
        /// it to Debt and Demand.
        /// </summary>
        public decimal DocumentDtl_Remain { get; set; }
        public double DocumentDtl_Number { get; set; }
        /// <summary>
        /// Nullable, unlike Document_Date, so a NULL detail date stays null instead of becoming
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? DocumentDtl_Date { get; set; }
        public string DocumentDtl_Des { get; set; }
        public int DocumentDtl_Row { get; set; }
        public string Branch_Name { get; set; }

        #region Select

        /// <summary>
        /// Returns a new object, never null. If the procedure yields no row, all three amounts stay
        /// 0. Only the first row is read and only the Debt, Demand and Remain columns are copied,
        /// so the date, number, description and branch properties are left at their defaults.
        /// </summary>
        public static DocumentDetailReview SelectAllDocumentDetailReviewPrevious(long Document_Year_Ref, DateTime Document_Date, long Coding_ID, long? Tafsily_ID = null, long? Branch_ID = null)
        {
            DocumentDetailReview newDoc_Dtl = new DocumentDetailReview();
            // The connection string is looked up on every call. If "DefaultConnection" is not
            // configured, the indexer returns null and reading ConnectionString throws a
            // NullReferenceException before any database work.
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllDocumentDetailReviewPrevious", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            myCommand.Parameters.AddWithValue("@Document_Date", Document_Date);
            myCommand.Parameters.AddWithValue("@Coding_ID", Coding_ID);
            // When Tafsily_ID is null, the parameter is left out entirely rather than sent as
            // DBNull. The procedure must then either declare a default for @Tafsily_ID or the call
            // fails with a missing-parameter error. Branch_ID below follows the same rule.
            if (Tafsily_ID != null)
            {
                myCommand.Parameters.AddWithValue("@Tafsily_ID", Tafsily_ID);
            }
            if (Branch_ID != null)
            {
                myCommand.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            }
            myConnection.Open();
            // The reader works while the connection is open; the values are copied into plain
            // properties so nothing returned depends on the open reader.
            SqlDataReader myReader = myCommand.ExecuteReader();
            // A single if instead of while, so any rows after the first are ignored.
            if (myReader.Read())
            {
                // Convert.ToDecimal throws on DBNull.Value, so each column is checked first. A
                // NULL debt simply leaves DocumentDtl_Debt at 0, which the caller cannot tell
                // apart from a real zero.
                if (myReader["DocumentDtl_Debt"] != DBNull.Value)
                {
                    newDoc_Dtl.DocumentDtl_Debt = Convert.ToDecimal(myReader["DocumentDtl_Debt"]);
                }
                if (myReader["DocumentDtl_Demand"] != DBNull.Value)
                {
                    newDoc_Dtl.DocumentDtl_Demand = Convert.ToDecimal(myReader["DocumentDtl_Demand"]);
                }
                if (myReader["DocumentDtl_Remain"] != DBNull.Value)
                {
                    newDoc_Dtl.DocumentDtl_Remain = Convert.ToDecimal(myReader["DocumentDtl_Remain"]);
                }
            }
            // The reader is closed before the connection, and the object returned holds only
            // copied values.
            myReader.Close();
            myConnection.Close();
            return newDoc_Dtl;
        }

        /// <summary>
        /// Same procedure and parameters as SelectAllDocumentDetailReviewPrevious, but every column
        /// and every row the procedure returns is kept. NULLs arrive as DBNull.Value in the cells
        /// instead of being replaced by 0, and the table is named after the procedure.
        /// </summary>
        public static DataTable SelectAllDocumentDetailReviewPreviousDT(long Document_Year_Ref, DateTime Document_Date, long Coding_ID, long? Tafsily_ID = null, long? Branch_ID = null)
        {
            DataTable myDataTable = new DataTable("SelectAllDocumentDetailReviewPrevious");
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllDocumentDetailReviewPrevious", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            myCommand.Parameters.AddWithValue("@Document_Date", Document_Date);
            myCommand.Parameters.AddWithValue("@Coding_ID", Coding_ID);
            if (Tafsily_ID != null)
            {
                myCommand.Parameters.AddWithValue("@Tafsily_ID", Tafsily_ID);
            }
            if (Branch_ID != null)
            {
                myCommand.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            }
            // The adapter wraps the same command, so the parameters added above are the ones Fill
            // sends.
            SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
            myConnection.Open();
            // Fill returns the connection to the state it found it in; because it was opened
            // explicitly above, it stays open after Fill and must be closed on the next line.
            myDataAdapter.Fill(myDataTable);
            myConnection.Close();
            return myDataTable;
        }

        /// <summary>
        /// Builds one object per row returned by the procedure for the given year, date range and
        /// coding, narrowed by whichever optional search values are supplied. An empty result gives
        /// an empty list, not null. Each column listed below is read by name, so the procedure's
        /// result must contain all ten columns or the reader indexer throws
        /// IndexOutOfRangeException on the first row.
        /// </summary>
        public static List<DocumentDetailReview> SelectAllDocumentDetailReviewNext(long Document_Year_Ref, DateTime Document_BeginDate, DateTime Document_EndDate, long Coding_ID, long? Tafsily_ID = null, long? Branch_ID = null, DateTime? SearchDate = null, string SearchDes = null, decimal? SearchDebt = null, decimal? SearchDemand = null, decimal? SearchRemain = null, int? SearchNumber = null, DateTime? SearchDtlDate = null)
        {
            List<DocumentDetailReview> Document_DtlList = new List<DocumentDetailReview>();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllDocumentDetailReviewNext", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            myCommand.Parameters.AddWithValue("@Document_BeginDate", Document_BeginDate);
            myCommand.Parameters.AddWithValue("@Document_EndDate", Document_EndDate);
            myCommand.Parameters.AddWithValue("@Coding_ID", Coding_ID);
            if (Tafsily_ID != null)
            {
                myCommand.Parameters.AddWithValue("@Tafsily_ID", Tafsily_ID);
            }
            if (Branch_ID != null)
            {
                myCommand.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            }
            // Each search filter is independent: any combination may be supplied, and only the
            // non-null ones reach the procedure. For example, giving SearchDebt and SearchDes
            // alone sends exactly those two search parameters alongside the four required ones.
            if (SearchDate != null)
            {
                myCommand.Parameters.AddWithValue("@SearchDate", SearchDate);
            }
            // Only null omits the parameter; an empty string is not null and is sent as an empty
            // @SearchDes value.
            if (SearchDes != null)
            {
                myCommand.Parameters.AddWithValue("@SearchDes", SearchDes);
            }
            if (SearchDebt != null)
            {
                myCommand.Parameters.AddWithValue("@SearchDebt", SearchDebt);
            }
            if (SearchDemand != null)
            {
                myCommand.Parameters.AddWithValue("@SearchDemand", SearchDemand);
            }
            if (SearchRemain != null)
            {
                myCommand.Parameters.AddWithValue("@SearchRemain", SearchRemain);
            }
            // SearchNumber is an int, while the DocumentDtl_Number property it presumably relates
            // to is a double; the value is passed to the procedure without conversion here.
            if (SearchNumber != null)
            {
                myCommand.Parameters.AddWithValue("@SearchNumber", SearchNumber);
            }
            if (SearchDtlDate != null)
            {
                myCommand.Parameters.AddWithValue("@SearchDtlDate", SearchDtlDate);
            }
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            // A fresh object per row, so rows never share property values from an earlier
            // iteration.
            while (myReader.Read())
            {
                DocumentDetailReview newDoc_Dtl = new DocumentDetailReview();
                // A NULL Document_Date leaves the non-nullable property at DateTime.MinValue,
                // which callers see as a real date.
                if (myReader["Document_Date"] != DBNull.Value)
                {
                    newDoc_Dtl.Document_Date = Convert.ToDateTime(myReader["Document_Date"]);
                }
                if (myReader["Document_Number"] != DBNull.Value)
                {
                    newDoc_Dtl.Document_Number = Convert.ToInt32(myReader["Document_Number"]);
                }
                if (myReader["DocumentDtl_Row"] != DBNull.Value)
                {
                    newDoc_Dtl.DocumentDtl_Row = Convert.ToInt32(myReader["DocumentDtl_Row"]);
                }
                // Left null when the column is NULL, thanks to the nullable property type.
                if (myReader["DocumentDtl_Date"] != DBNull.Value)
                {
                    newDoc_Dtl.DocumentDtl_Date = Convert.ToDateTime(myReader["DocumentDtl_Date"]);
                }
                if (myReader["DocumentDtl_Debt"] != DBNull.Value)
                {
                    newDoc_Dtl.DocumentDtl_Debt = Convert.ToDecimal(myReader["DocumentDtl_Debt"]);
                }
                if (myReader["DocumentDtl_Demand"] != DBNull.Value)
                {
                    newDoc_Dtl.DocumentDtl_Demand = Convert.ToDecimal(myReader["DocumentDtl_Demand"]);
                }
                if (myReader["DocumentDtl_Remain"] != DBNull.Value)
                {
                    newDoc_Dtl.DocumentDtl_Remain = Convert.ToDecimal(myReader["DocumentDtl_Remain"]);
                }
                if (myReader["DocumentDtl_Number"] != DBNull.Value)
                {
                    newDoc_Dtl.DocumentDtl_Number = Convert.ToSingle(myReader["DocumentDtl_Number"]);
                }
                // Convert.ToString is used even though the column is checked for DBNull first, so
                // a NULL description keeps the property null rather than an empty string.
                if (myReader["DocumentDtl_Des"] != DBNull.Value)
                {
                    newDoc_Dtl.DocumentDtl_Des = Convert.ToString(myReader["DocumentDtl_Des"]);
                }
                if (myReader["Branch_Name"] != DBNull.Value)
                {
                    newDoc_Dtl.Branch_Name = Convert.ToString(myReader["Branch_Name"]);
                }
                // Rows are added in reader order, so the list keeps whatever ordering the
                // procedure applies.
                Document_DtlList.Add(newDoc_Dtl);
            }
            // Closing happens only after every row is copied, so the returned list holds no link
            // to the database.
            myReader.Close();
            myConnection.Close();
            return Document_DtlList;
        }

        /// <summary>
        /// DataTable counterpart of SelectAllDocumentDetailReviewNext with identical parameter
        /// handling. It keeps all columns the procedure returns, including any not mapped to
        /// properties, and leaves NULLs as DBNull.Value.
        /// </summary>
        public static DataTable SelectAllDocumentDetailReviewNextDT(long Document_Year_Ref, DateTime Document_BeginDate, DateTime Document_EndDate, long Coding_ID, long? Tafsily_ID = null, long? Branch_ID = null, DateTime? SearchDate = null, string SearchDes = null, decimal? SearchDebt = null, decimal? SearchDemand = null, decimal? SearchRemain = null, int? SearchNumber = null, DateTime? SearchDtlDate = null)
        {
            DataTable myDataTable = new DataTable("SelectAllDocumentDetailReviewNext");
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllDocumentDetailReviewNext", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            myCommand.Parameters.AddWithValue("@Document_BeginDate", Document_BeginDate);
            myCommand.Parameters.AddWithValue("@Document_EndDate", Document_EndDate);
            myCommand.Parameters.AddWithValue("@Coding_ID", Coding_ID);
            if (Tafsily_ID != null)
            {
                myCommand.Parameters.AddWithValue("@Tafsily_ID", Tafsily_ID);
            }
            if (Branch_ID != null)
            {
                myCommand.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            }
            if (SearchDate != null)
            {
                myCommand.Parameters.AddWithValue("@SearchDate", SearchDate);
            }
            if (SearchDes != null)
            {
                myCommand.Parameters.AddWithValue("@SearchDes", SearchDes);
            }
            if (SearchDebt != null)
            {
                myCommand.Parameters.AddWithValue("@SearchDebt", SearchDebt);
            }
            if (SearchDemand != null)
            {
                myCommand.Parameters.AddWithValue("@SearchDemand", SearchDemand);
            }
            if (SearchRemain != null)
            {
                myCommand.Parameters.AddWithValue("@SearchRemain", SearchRemain);
            }
            if (SearchNumber != null)
            {
                myCommand.Parameters.AddWithValue("@SearchNumber", SearchNumber);
            }
            if (SearchDtlDate != null)
            {
                myCommand.Parameters.AddWithValue("@SearchDtlDate", SearchDtlDate);
            }
            SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
            myConnection.Open();
            myDataAdapter.Fill(myDataTable);
            myConnection.Close();
            return myDataTable;
        }

        /// <summary>
        /// Takes exactly the same arguments as SelectAllDocumentDetailReviewNext but calls a
        /// different procedure and reads a single totals row. Passing the same values to both
        /// methods applies the same filters to the rows and to the totals. Returns a new object,
        /// never null.
        /// </summary>
        public static DocumentDetailReview SelectAllDocumentDetailReviewNextSum(long Document_Year_Ref, DateTime Document_BeginDate, DateTime Document_EndDate, long Coding_ID, long? Tafsily_ID = null, long? Branch_ID = null, DateTime? SearchDate = null, string SearchDes = null, decimal? SearchDebt = null, decimal? SearchDemand = null, decimal? SearchRemain = null, int? SearchNumber = null, DateTime? SearchDtlDate = null)
        {
            DocumentDetailReview newDoc_Dtl = new DocumentDetailReview();
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            // The procedure name differs from the Next methods; the parameter set built below is
            // the same, so both procedures must accept every parameter that may be sent.
            SqlCommand myCommand = new SqlCommand("SelectAllDocumentDetailReviewNextSum", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            myCommand.Parameters.AddWithValue("@Document_BeginDate", Document_BeginDate);
            myCommand.Parameters.AddWithValue("@Document_EndDate", Document_EndDate);
            myCommand.Parameters.AddWithValue("@Coding_ID", Coding_ID);
            if (Tafsily_ID != null)
            {
                myCommand.Parameters.AddWithValue("@Tafsily_ID", Tafsily_ID);
            }
            if (Branch_ID != null)
            {
                myCommand.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            }
            if (SearchDate != null)
            {
                myCommand.Parameters.AddWithValue("@SearchDate", SearchDate);
            }
            if (SearchDes != null)
            {
                myCommand.Parameters.AddWithValue("@SearchDes", SearchDes);
            }
            if (SearchDebt != null)
            {
                myCommand.Parameters.AddWithValue("@SearchDebt", SearchDebt);
            }
            if (SearchDemand != null)
            {
                myCommand.Parameters.AddWithValue("@SearchDemand", SearchDemand);
            }
            if (SearchRemain != null)
            {
                myCommand.Parameters.AddWithValue("@SearchRemain", SearchRemain);
            }
            if (SearchNumber != null)
            {
                myCommand.Parameters.AddWithValue("@SearchNumber", SearchNumber);
            }
            if (SearchDtlDate != null)
            {
                myCommand.Parameters.AddWithValue("@SearchDtlDate", SearchDtlDate);
            }
            myConnection.Open();
            SqlDataReader myReader = myCommand.ExecuteReader();
            // With no row returned, the three amounts stay 0 rather than signalling an empty
            // result.
            if (myReader.Read())
            {
                // As in the Previous method, a NULL column is skipped, so a NULL total reads as 0.
                if (myReader["DocumentDtl_Debt"] != DBNull.Value)
                {
                    newDoc_Dtl.DocumentDtl_Debt = Convert.ToDecimal(myReader["DocumentDtl_Debt"]);
                }
                if (myReader["DocumentDtl_Demand"] != DBNull.Value)
                {
                    newDoc_Dtl.DocumentDtl_Demand = Convert.ToDecimal(myReader["DocumentDtl_Demand"]);
                }
                if (myReader["DocumentDtl_Remain"] != DBNull.Value)
                {
                    newDoc_Dtl.DocumentDtl_Remain = Convert.ToDecimal(myReader["DocumentDtl_Remain"]);
                }
            }
            // Reader first, then connection, matching the other reader-based methods.
            myReader.Close();
            myConnection.Close();
            return newDoc_Dtl;
        }

        /// <summary>
        /// DataTable form of SelectAllDocumentDetailReviewNextSum. It keeps every column and row
        /// the procedure returns with NULLs as DBNull.Value, and the table takes the procedure's
        /// name.
        /// </summary>
        public static DataTable SelectAllDocumentDetailReviewNextSumDT(long Document_Year_Ref, DateTime Document_BeginDate, DateTime Document_EndDate, long Coding_ID, long? Tafsily_ID = null, long? Branch_ID = null, DateTime? SearchDate = null, string SearchDes = null, decimal? SearchDebt = null, decimal? SearchDemand = null, decimal? SearchRemain = null, int? SearchNumber = null, DateTime? SearchDtlDate = null)
        {
            DataTable myDataTable = new DataTable("SelectAllDocumentDetailReviewNextSum");
            SqlConnection myConnection = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString);
            SqlCommand myCommand = new SqlCommand("SelectAllDocumentDetailReviewNextSum", myConnection);
            myCommand.CommandType = CommandType.StoredProcedure;
            myCommand.Parameters.AddWithValue("@Document_Year_Ref", Document_Year_Ref);
            myCommand.Parameters.AddWithValue("@Document_BeginDate", Document_BeginDate);
            myCommand.Parameters.AddWithValue("@Document_EndDate", Document_EndDate);
            myCommand.Parameters.AddWithValue("@Coding_ID", Coding_ID);
            if (Tafsily_ID != null)
            {
                myCommand.Parameters.AddWithValue("@Tafsily_ID", Tafsily_ID);
            }
            if (Branch_ID != null)
            {
                myCommand.Parameters.AddWithValue("@Branch_ID", Branch_ID);
            }
            if (SearchDate != null)
            {
                myCommand.Parameters.AddWithValue("@SearchDate", SearchDate);
            }
            if (SearchDes != null)
            {
                myCommand.Parameters.AddWithValue("@SearchDes", SearchDes);
            }
            if (SearchDebt != null)
            {
                myCommand.Parameters.AddWithValue("@SearchDebt", SearchDebt);
            }
            if (SearchDemand != null)
            {
                myCommand.Parameters.AddWithValue("@SearchDemand", SearchDemand);
            }
            if (SearchRemain != null)
            {
                myCommand.Parameters.AddWithValue("@SearchRemain", SearchRemain);
            }
            if (SearchNumber != null)
            {
                myCommand.Parameters.AddWithValue("@SearchNumber", SearchNumber);
            }
            if (SearchDtlDate != null)
            {
                myCommand.Parameters.AddWithValue("@SearchDtlDate", SearchDtlDate);
            }
            SqlDataAdapter myDataAdapter = new SqlDataAdapter(myCommand);
            myConnection.Open();
            // As in the other DataTable methods, the connection was opened explicitly, so Fill
            // leaves it open and the next line closes it.
            myDataAdapter.Fill(myDataTable);
            myConnection.Close();
            return myDataTable;
        }
        #endregion
    }
}
